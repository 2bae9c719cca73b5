using System;
using System.Collections;
using System.Windows.Forms;

namespace PocketDB
{
	/// <summary>
	/// Keeps drop-down lists in creation order so callers can index them by position. Each new list
	/// is also placed on the host form, which owns its display.
	/// </summary>
	public class cboControlArray : CollectionBase
	{	
		private readonly System.Windows.Forms.Form HostForm;
	 
		public cboControlArray (System.Windows.Forms.Form host) : base()
		{
			this.HostForm = host;
		}
 
		public ComboBox this[int Index]	
		{
			get
			{
				return (ComboBox)List[Index];
			}
		}
	 
		/// <summary>
		/// The items keep their order, so SelectedIndex indexes the caller's array. The save
		/// methods index with SelectedIndex, so an item is always selected: the one equal to sValue
		/// or whose part after "|" equals it (a stored key), else the first.
		/// </summary>
		public ComboBox AddNewComboBox (int nLeft, int nTop, string[] sItems, string sValue, int nWidth)
		{
			System.Windows.Forms.ComboBox objNewComboBox = new System.Windows.Forms.ComboBox();
			this.List.Add(objNewComboBox);
			HostForm.Controls.Add(objNewComboBox);
			objNewComboBox.Top = nTop;
			objNewComboBox.Left = nLeft;
			objNewComboBox.Width = nWidth;
			objNewComboBox.Tag = this.Count;
			objNewComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			objNewComboBox.Items.AddRange(sItems);
			int nSelected = 0;
			for(int i=0; i<sItems.Length; i++)
			{
				if(sItems[i] == sValue || sItems[i].Substring(sItems[i].IndexOf("|") + 1) == sValue)
				{
					nSelected = i;
					break;
				}
			}
			if(sItems.Length > 0)
				objNewComboBox.SelectedIndex = nSelected;
			return (objNewComboBox);
		}

		/// <summary>
		/// Removes only the most recently added list, from both the list and the form. Does nothing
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
