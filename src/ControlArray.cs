using System;
using System.Collections;
using System.Windows.Forms;

namespace PocketDB
{
	/// <summary>
	/// Keeps text boxes in creation order so callers can index them by position. Each new box is
	/// also placed on the host form, which owns its display.
	/// </summary>
	public class ControlArray : CollectionBase
	{	
		private readonly System.Windows.Forms.Form HostForm;
		/// <summary>
		/// The Tag of the text box that last got focus, read as it gets focus.
		/// </summary>
		public static string CurrentControl;
	 
		public ControlArray (System.Windows.Forms.Form host) : base()
		{
			this.HostForm = host;
		}
 
		public TextBox this[int Index]	
		{
			get
			{
				return (TextBox)List[Index];
			}
		}
	 
		public TextBox AddNewTextBox (string sValue, int nLeft, int nTop, int nWidth)
		{
			System.Windows.Forms.TextBox objNewTextBox = new System.Windows.Forms.TextBox();
			this.List.Add(objNewTextBox);
			HostForm.Controls.Add(objNewTextBox);
			objNewTextBox.Top = nTop;
			objNewTextBox.Left = nLeft;
			objNewTextBox.Width = nWidth;
			objNewTextBox.Tag = this.Count;
			objNewTextBox.Text = sValue;
			objNewTextBox.GotFocus += new System.EventHandler(this.TextBox_GotFocus);
			return (objNewTextBox);
		}

		private void TextBox_GotFocus(object sender, System.EventArgs e)
		{
			CurrentControl = ((TextBox)sender).Tag.ToString();
		}

		/// <summary>
		/// Removes only the most recently added box, from both the list and the form. Does nothing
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
