using System;
using System.Collections;
using System.Windows.Forms;

namespace PocketDB
{
	/// <summary>
	/// Keeps labels in creation order so callers can index them by position. Each new label is
	/// also placed on the host form, which owns its display.
	/// </summary>
	public class lblControlArray : CollectionBase
	{	
		private readonly System.Windows.Forms.Form HostForm;
	 
		public lblControlArray (System.Windows.Forms.Form host) : base()
		{
			this.HostForm = host;
		}
 
		public Label this[int Index]	
		{
			get
			{
				return (Label)List[Index];
			}
		}
	 
		public Label AddNewLabel (int nLeft, int nTop, string sText, int nWidth)
		{
			System.Windows.Forms.Label objNewLabel = new System.Windows.Forms.Label();
			this.List.Add(objNewLabel);
			HostForm.Controls.Add(objNewLabel);
			objNewLabel.Top = nTop;
			objNewLabel.Left = nLeft;
			objNewLabel.Width = nWidth;
			objNewLabel.Tag = this.Count;
			objNewLabel.Text = sText;
			return (objNewLabel);
		}

		/// <summary>
		/// Removes only the most recently added label, from both the list and the form. Does nothing
		/// when empty.
		/// </summary>
		public void Remove()
		{			
			if(this.Count > 0)
			{
				HostForm.Controls.Remove(this[this.Count-1]);
				List.RemoveAt(this.Count-1);
			}
		} 

	}
}
