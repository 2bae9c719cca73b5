using System;
using System.Windows.Forms;
using System.Collections;

namespace PocketDB
{
	public class dtpControlArray : System.Collections.CollectionBase
	{
		// In this class, we create dynamic 
		// DateTimePicker(DTP) controls

		// The host form of this control array
		private readonly System.Windows.Forms.Form HostForm;

		public dtpControlArray(System.Windows.Forms.Form host)
		{
			// Save the host form
			HostForm = host;
		}

		// Expose the control array as an Indexed type
		public DateTimePicker this[int Index] 
		{
			get 
			{
				// Get the control from the collection list
				return (DateTimePicker)List[Index];
			}
		}

		public DateTimePicker AddNewDTPickerBox(int nLeft, int nTop, string sValue)
		{
			// Add a new DateTimePicker control to the form
			DateTimePicker DTPickerBox = new DateTimePicker();

			// Add a reference to the new control in the internal list
			List.Add(DTPickerBox);

			// Add the new control to the form
			HostForm.Controls.Add(DTPickerBox);

			// Set the position of the new control
			DTPickerBox.Top = nTop;
			DTPickerBox.Left = nLeft;
			DTPickerBox.Width = 90;

			// Give the new control a number
			DTPickerBox.Tag = Count;
			DTPickerBox.CustomFormat = "M/d/yyyy";
			DTPickerBox.Format = DateTimePickerFormat.Custom;
			// A null or empty value falls back to 1/1/1900; Convert.ToDateTime parses any other
			// string with the current culture and throws on text it cannot read.
			sValue = (sValue == "" || sValue == null) ? "1/1/1900" : sValue;
			DTPickerBox.Value = Convert.ToDateTime(sValue);
			return DTPickerBox;
		}

		/// <summary>
		/// Removes only the newest picker, taking it off the form before dropping it from the list;
		/// an empty list does nothing.
		/// </summary>
		public void Remove()
		{
			// Anything to remove?
			if (this.Count > 0)
			{
				// Remove the last one from the form
				this.HostForm.Controls.Remove(this[Count - 1]);

				// Remove it from the collection
				this.List.RemoveAt(this.Count - 1);
			}
		}
	}
}
