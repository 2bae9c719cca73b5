/*
 * Keeps an ordered list of check boxes created at runtime on one host form. Adding puts each new
 * box in both the list and the form's controls, and Remove takes the newest one out of both; the
 * indexer casts list entries back to CheckBox.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace PocketDB
{
	public class chkControlArray : CollectionBase
	{	
		private readonly System.Windows.Forms.Form HostForm;
	 
		public chkControlArray (System.Windows.Forms.Form host) : base()
		{
			this.HostForm = host;
		}
 
		public CheckBox this[int Index]	
		{
			get
			{
				return (CheckBox)List[Index];
			}
		}
	 
		public CheckBox AddNewCheckBox (int nLeft, int nTop, bool bState)
		{
			System.Windows.Forms.CheckBox objNewCheckBox = new System.Windows.Forms.CheckBox();
			this.List.Add(objNewCheckBox);
			HostForm.Controls.Add(objNewCheckBox);
			objNewCheckBox.Top = nTop;
			objNewCheckBox.Left = nLeft;
			// Count is read after the box is added, so the first box is tagged 1 and the second 2.
			objNewCheckBox.Tag = this.Count;
			objNewCheckBox.Checked = bState;
			return (objNewCheckBox);
		}

		public void Remove()
		{			
			if(this.Count > 0)
			{
				// Only the newest box is removed; it leaves the form before the list, because the
				// lookup reads the list.
				HostForm.Controls.Remove(this[this.Count-1]);
				List.RemoveAt(this.Count-1);
			}
		} 

	}
}
