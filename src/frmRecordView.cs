/*
 * Builds a record editor at runtime and turns the edits into SQL text. PopulateFields, which is
 * static, adds a label and then a text box, check box or combo box for each field to the static
 * control arrays, noting each control's kind in arlControlTypes. When the form closes after
 * Update, one of three builders walks cboItems in that same field order, reads the controls back,
 * and leaves a statement in sUPDATE or sINSERT without running it. The form's constructor must run
 * before PopulateFields, because it creates the arrays that PopulateFields fills.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace PocketDB
{
	public class frmRecordView : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuShowMore;
		private System.Windows.Forms.MenuItem mnuUpdate;
		/// <summary>
		/// These arrays are static and the constructor replaces them, so the static methods always
		/// act on the most recently built form.
		/// </summary>
		public static ControlArray TextBoxes;
		public static cboControlArray ComboBoxes;
		public static lblControlArray Labels;
		public static chkControlArray CheckBoxes;
		/// <summary>
		/// PopulateFields sets these counters to the number of controls of each kind; each builder
		/// resets them and reuses them as read cursors.
		/// </summary>
		static short nLblCnt, nTbCnt, nCbCnt, nChkCnt;
		/// <summary>
		/// Holds one row per field in field order; the text before "-&gt;" in a row's first entry
		/// is the column name, and combo entries carry their stored value after "|".
		/// </summary>
		public static string[][] cboItems;
		/// <summary>
		/// Set by the caller to the key column's name; PopulateFields rewrites it into a WHERE
		/// condition.
		/// </summary>
		public static string sPrimaryKey;
		public static string sUPDATE, sINSERT;
		static SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand();
		SqlCeConnection cn = new System.Data.SqlServerCe.SqlCeConnection();
		SqlCeDataAdapter da = new System.Data.SqlServerCe.SqlCeDataAdapter();
		/// <summary>
		/// Keeps the bare key column name, which the builders compare against to leave the key out
		/// of updates and plain inserts.
		/// </summary>
		static string sPK = null;
		/// <summary>
		/// nB is the index of the text box enlarged by Show More, and the fields after it save that
		/// box's top, left, width and height.
		/// </summary>
		int nB;
		int nOt;
		int nOl;
		int nOw;
		int nOh;
		public static bool bUpdate;
		/// <summary>
		/// Holds one "CheckBox", "TextBox" or "ComboBox" entry per field, indexed by the builders
		/// in parallel with cboItems.
		/// </summary>
		static System.Collections.ArrayList arlControlTypes = new ArrayList();

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuShowMore = new System.Windows.Forms.MenuItem();
			this.mnuUpdate = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuShowMore);
			this.mainMenu1.MenuItems.Add(this.mnuUpdate);
			// 
			// mnuShowMore
			// 
			this.mnuShowMore.Text = "Show More";
			this.mnuShowMore.Click += new System.EventHandler(this.mnuShowMore_Click);
			// 
			// mnuUpdate
			// 
			this.mnuUpdate.Text = "Update";
			this.mnuUpdate.Click += new System.EventHandler(this.mnuUpdate_Click);
			// 
			// frmRecordView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 188);
			this.Menu = this.mainMenu1;
			this.Name = "frmRecordView";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmRecordView_Closing);
			this.Load += new System.EventHandler(this.frmRecordView_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public frmRecordView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Labels = new lblControlArray(this);
			TextBoxes = new ControlArray(this);
			ComboBoxes = new cboControlArray(this);
			CheckBoxes = new chkControlArray(this);
		}
		private void frmRecordView_Load(object sender, System.EventArgs e)
		{
					
		}
		
		/// <summary>
		/// Field i uses table column i and list box item i, so the list box items must match the
		/// first columns in order.
		/// </summary>
		public static void PopulateFields(System.Data.DataSet ds, int nRow, System.Windows.Forms.ListBox lstBox, System.Collections.Hashtable hshFldsType, bool bUpdate, bool bTableMode)
		{
			int nFldCtrl = lstBox.Items.Count;
			// The bare name is saved before being rewritten; with no rows, sPrimaryKey stays as
			// the bare name.
			sPK = sPrimaryKey;

			if(ds.Tables[frmMain.sTableName].Rows.Count > 0)
			{
				// A string key is quoted with doubled single quotes, so key Code with the value
				// O'Neil becomes [Code]='O''Neil'; a numeric key ID with 7 becomes [ID]=7.
				if(ds.Tables[frmMain.sTableName].Columns[sPrimaryKey].DataType.Name == "String")
					sPrimaryKey = "[" + sPrimaryKey + "]='" + ds.Tables[frmMain.sTableName].Rows[nRow][sPrimaryKey].ToString().Replace("'", "''") + "'";
				else
					sPrimaryKey = "[" + sPrimaryKey + "]=" + ds.Tables[frmMain.sTableName].Rows[nRow][sPrimaryKey].ToString();
			}
			 
			bool bLink = false;

			// Labels go at x 3 and editors at x 85, and the rows step 22 pixels apart, so field 0
			// sits at y 5 and field 1 at y 27.
			int nLeft = 3;
			int nLeft2 = 85;
			int nTop = 5;

			string sCtrlName = null;

			nLblCnt = 0;
			nTbCnt = 0;
			nCbCnt = 0;
			nChkCnt = 0;
			arlControlTypes.Clear();
			for(short i=0; i<nFldCtrl; i++)
			{
				string sFieldName = ds.Tables[frmMain.sTableName].Columns[i].ColumnName;

				string sFieldValue;
				// A non-null sUPDATE means an existing row is being edited; otherwise a new record
				// is being added, and datetime fields get today's date when frmMain.bAutoDate is
				// set.
				if(sUPDATE!=null)
					sFieldValue = ds.Tables[frmMain.sTableName].Rows[nRow][i].ToString();
				else if(frmMain.bAutoDate && hshFldsType[sFieldName].ToString().IndexOf("datetime")!=-1) // are we inserting a new rec? autodate on?
					sFieldValue = System.DateTime.Today.ToString("M/dd/yyyy");
				else
					sFieldValue = null;
				
				Labels.AddNewLabel(nLeft, nTop, sFieldName, 80);nLblCnt++;

				sCtrlName = lstBox.Items[i].ToString();
				// In table mode bLink is never recomputed and stays false, so every field gets a
				// check box or text box.
				if(!bTableMode) bLink = sCtrlName.IndexOf("->")>-1; 
				if(!bLink)
				{
					if(hshFldsType[sCtrlName].ToString().IndexOf("bit") != -1)
					{
						// An empty value gives an unchecked box; a null value on insert also gives
						// false, because Convert.ToBoolean returns false for a null string.
						if(sFieldValue == "")
							CheckBoxes.AddNewCheckBox(nLeft2, nTop, false);
						else
							CheckBoxes.AddNewCheckBox(nLeft2, nTop, Convert.ToBoolean(sFieldValue));

						// The tag holds the column type plus "-" and the control's index within
						// its kind, for example "int-0"; the builders test the type part.
						CheckBoxes[nChkCnt].Tag = hshFldsType[sFieldName].ToString() + "-" + nChkCnt.ToString();
						arlControlTypes.Add("CheckBox"); nChkCnt++;
					}
					else
					{
						TextBoxes.AddNewTextBox(sFieldValue, nLeft2, nTop, 136);
						TextBoxes[nTbCnt].Tag = hshFldsType[sFieldName].ToString() + "-" + nTbCnt.ToString();
						arlControlTypes.Add("TextBox"); nTbCnt++;
					}

				}
				else
				{
					// The length stops one character short of "->", so the character just before
					// it is dropped, for example "Cat ->Books" gives "Cat".
					string sLable = sCtrlName.Substring(0, sCtrlName.IndexOf("->") - 1);

					int nLength = (cboItems[i]).GetLength(0);
					string[] s = new String[nLength];
					string slbl_;
					for(short j=0; j<nLength; j++)
					{
						slbl_ = cboItems[i][j];
						// Each entry shows only the text after "->", so "Cat->Books|3" displays as
						// "Books|3".
						slbl_ = slbl_.Substring(slbl_.IndexOf("->")+2);
						s[j] = slbl_;
					}
					ComboBoxes.AddNewComboBox(nLeft2, nTop, s, sFieldValue, 136);
					// Combo tags hold only the column type, with no index suffix.
					ComboBoxes[nCbCnt].Tag = hshFldsType[sLable].ToString();
					arlControlTypes.Add("ComboBox"); nCbCnt++;
				}
				
				nTop += 22;
			}
		}

		/// <summary>
		/// Appends "[field]=value, " pairs to the text already in sUPDATE, which is non-null
		/// whenever the closing handler calls this.
		/// </summary>
		private void Execute_UpdateRecord()
		{
			string listBoxItem = null, sFieldName = null, sFieldValue = null, sFldVal=null;
			int i = 0;
			nTbCnt = 0; nCbCnt = 0; nChkCnt = 0;

			for(short j=0; j<cboItems.GetLength(0); j++)
			{
				listBoxItem = cboItems[j][0];
				i = listBoxItem.IndexOf("->");
				sFieldName = listBoxItem.Substring(0, i); 

				switch(arlControlTypes[j].ToString())
				{
					case "CheckBox":
						sFieldValue = Convert.ToInt16(CheckBoxes[nChkCnt].Checked).ToString();
						nChkCnt++;
						break;
					case "TextBox":
						// A type containing "char" or "text" gets its value quoted; all other
						// types use the raw text.
						if(	TextBoxes[nTbCnt].Tag.ToString().IndexOf("datetime") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("nvarchar") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("varchar") != -1  ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("char") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("ntext") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("text") != -1)
						{
							sFieldValue = "'" + TextBoxes[nTbCnt].Text.Replace("'", "''") + "'";
						}
						else
						{
							sFieldValue = TextBoxes[nTbCnt].Text;
						}
						// An empty box becomes SQL null whether it was quoted or not, because
						// empty text quotes to "''".
						if(sFieldValue == "" || sFieldValue == "''")
							sFieldValue = "null";
						nTbCnt++;
						break;
					case "ComboBox":
						// The selected index picks the matching cboItems entry, and only the text
						// after "|" is written, so "Books|3" gives 3 or '3'.
						sFldVal = cboItems[j][ComboBoxes[nCbCnt].SelectedIndex];
						if(	ComboBoxes[nCbCnt].Tag.ToString().IndexOf("datetime") != -1 ||
							ComboBoxes[nCbCnt].Tag.ToString().IndexOf("nvarchar") != -1 ||
							ComboBoxes[nCbCnt].Tag.ToString().IndexOf("varchar") != -1  ||
							ComboBoxes[nCbCnt].Tag.ToString().IndexOf("char") != -1 ||
							ComboBoxes[nCbCnt].Tag.ToString().IndexOf("ntext") != -1 ||
							ComboBoxes[nCbCnt].Tag.ToString().IndexOf("text") != -1)
						{
							sFieldValue = "'" + sFldVal.Substring(sFldVal.IndexOf("|") + 1).Replace("'", "''") + "'";
						}
						else
						{
							sFieldValue = sFldVal.Substring(sFldVal.IndexOf("|") + 1);
						}
						nCbCnt++;
						break;
				}
				
				// The key column is left out of SET, because the WHERE clause already names the
				// row.
				if(sFieldName != sPK)
					sUPDATE += "[" + sFieldName + "]=" + sFieldValue + ", ";
			}
			// Drops the trailing ", " and then appends the condition built in PopulateFields.
			sUPDATE = sUPDATE.Remove(sUPDATE.Length-2, 2) + " WHERE " + sPrimaryKey; // remove last 2 char from string
		}
		
		/// <summary>
		/// Builds INSERT text from check boxes and text boxes only, skipping the key column, for
		/// example INSERT [T] ([a],[b]) VALUES (1,'x').
		/// </summary>
		private void Execute_InsertNewRecord()
		{
			string listBoxItem = null, sFieldName = null, sFieldValue = null, sFields = null, sValues=null;
			int i = 0;
			nTbCnt = 0; nChkCnt = 0;
			
			for(short j=0; j<cboItems.GetLength(0); j++)
			{
				listBoxItem = cboItems[j][0];
				i = listBoxItem.IndexOf("->");
				sFieldName = listBoxItem.Substring(0, i); 

				switch(arlControlTypes[j].ToString())
				{
					case "CheckBox":
						sFieldValue = Convert.ToInt16(CheckBoxes[nChkCnt].Checked).ToString();
						nChkCnt++;
						break;
					case "TextBox":
						if(	TextBoxes[nTbCnt].Tag.ToString().IndexOf("datetime") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("nvarchar") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("varchar") != -1  ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("char") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("ntext") != -1 ||
							TextBoxes[nTbCnt].Tag.ToString().IndexOf("text") != -1)
						{
							sFieldValue = "'" + TextBoxes[nTbCnt].Text.Replace("'", "''") + "'";
						}
						else
						{
							sFieldValue = TextBoxes[nTbCnt].Text;
						}
						if(sFieldValue == "" || sFieldValue == "''")
							sFieldValue = "null";
						nTbCnt++;
						break;
				}

				if(sFieldName != sPK)
				{
					// The lists start as null, and concatenating onto null treats it as empty, so
					// the first append needs no special case.
					sFields +=		 "[" + sFieldName + "],";
					sValues+= sFieldValue + ",";
				}
			}
			sFields = sFields.Substring(0, sFields.Length-1);
			sValues= sValues.Substring(0, sValues.Length-1);
						
			sINSERT = "INSERT [" + frmMain.sTableName + "] (" + sFields + ") VALUES (" + sValues + ")";
		}

		/// <summary>
		/// Like the plain insert, but here the key column is included, and a row is treated as a
		/// combo when its first entry contains "|" rather than by arlControlTypes.
		/// </summary>
		private void Execute_InsertNewLinkRecord()
		{
			string listBoxItem = null, sFieldName = null, sFieldValue = null, sFields = null, sValues=null, sFldVal=null;
			int i = 0, n = 0;
			nTbCnt = 0; nCbCnt = 0; nChkCnt = 0;
			
			for(short j=0; j<cboItems.GetLength(0); j++)
			{
				listBoxItem = cboItems[j][0];
				
				i = listBoxItem.IndexOf("->");
				n = listBoxItem.IndexOf("|");
				sFieldName = listBoxItem.Substring(0, i); 

				if(n == -1)
				{
					switch(arlControlTypes[j].ToString())
					{
						case "CheckBox":
							sFieldValue = Convert.ToInt16(CheckBoxes[nChkCnt].Checked).ToString();
							nChkCnt++;
							break;
						case "TextBox":
							if(	TextBoxes[nTbCnt].Tag.ToString().IndexOf("datetime") != -1 ||
								TextBoxes[nTbCnt].Tag.ToString().IndexOf("nvarchar") != -1 ||
								TextBoxes[nTbCnt].Tag.ToString().IndexOf("varchar") != -1  ||
								TextBoxes[nTbCnt].Tag.ToString().IndexOf("char") != -1 ||
								TextBoxes[nTbCnt].Tag.ToString().IndexOf("ntext") != -1 ||
								TextBoxes[nTbCnt].Tag.ToString().IndexOf("text") != -1)
							{
								sFieldValue = "'" + TextBoxes[nTbCnt].Text.Replace("'", "''") + "'";
							}
							else
							{
								sFieldValue = TextBoxes[nTbCnt].Text;
							}
							if(sFieldValue == "" || sFieldValue == "''")
								sFieldValue = "null";
							nTbCnt++;
							break;
					}
				}
				else
				{
					sFldVal = cboItems[j][ComboBoxes[nCbCnt].SelectedIndex];
					if(	ComboBoxes[nCbCnt].Tag.ToString().IndexOf("datetime") != -1 ||
						ComboBoxes[nCbCnt].Tag.ToString().IndexOf("nvarchar") != -1 ||
						ComboBoxes[nCbCnt].Tag.ToString().IndexOf("varchar") != -1  ||
						ComboBoxes[nCbCnt].Tag.ToString().IndexOf("char") != -1 ||
						ComboBoxes[nCbCnt].Tag.ToString().IndexOf("ntext") != -1 ||
						ComboBoxes[nCbCnt].Tag.ToString().IndexOf("text") != -1)
					{
						sFieldValue = "'" + sFldVal.Substring(sFldVal.IndexOf("|") + 1).Replace("'", "''") + "'";
					}
					else
					{
						sFieldValue = sFldVal.Substring(sFldVal.IndexOf("|") + 1);
					}
					nCbCnt++;
				}
				sFields +=	 "[" + sFieldName + "],";
				sValues+= sFieldValue + ",";				
			}
			sFields = sFields.Substring(0, sFields.Length-1);
			sValues= sValues.Substring(0, sValues.Length-1);
						
			sINSERT = "INSERT [" + frmMain.sTableName + "] (" + sFields + ") VALUES (" + sValues + ")";
		}
		
		/// <summary>
		/// Toggles between a zoom view that shows one enlarged multiline text box and the normal
		/// view of all fields, with the menu text tracking the current mode.
		/// </summary>
		private void mnuShowMore_Click(object sender, System.EventArgs e)
		{
			if(mnuShowMore.Text == "Normal")
			{
				mnuShowMore.Text = "Show More";

				TextBoxes[nB].Width = nOw;
				TextBoxes[nB].Height = nOh;

				for(int i=0; i<nLblCnt; i++)
					Labels[i].Visible = true;
				for(int i=0; i<nTbCnt; i++)
				{
					TextBoxes[i].Visible = true;
					TextBoxes[i].Multiline = false;
				}
				for(int i=0; i<nCbCnt; i++)
					ComboBoxes[i].Visible = true;
				for(int i=0; i<nChkCnt; i++)
					CheckBoxes[i].Visible = true;
			}
			else
			{
				string s1 = ControlArray.CurrentControl;
				// The text box index is the number after the first "-" in
				// ControlArray.CurrentControl, so "ntext-2" zooms text box 2.
				nB = Convert.ToInt32(s1.Substring(s1.IndexOf("-") + 1));
				
				for(int i=0; i<nLblCnt; i++)
					Labels[i].Visible = false;

				for(int i=0; i<nTbCnt; i++)
				{
					if(i == nB)
					{
						nOt = TextBoxes[nB].Top;
						nOl = TextBoxes[nB].Left;
						nOw = TextBoxes[nB].Width;
						nOh = TextBoxes[nB].Height;

						// 226 by 180 fills most of the 240 by 188 client area.
						TextBoxes[nB].Width = 226;
						TextBoxes[nB].Height = 180;
						TextBoxes[nB].Multiline = true;
					}
					else
						TextBoxes[i].Visible = false;
				}
				for(int i=0; i<nCbCnt; i++)
					ComboBoxes[i].Visible = false;

				for(int i=0; i<nChkCnt; i++)
					CheckBoxes[i].Visible = false;

				mnuShowMore.Text = "Normal";
			}
		}

		private void frmRecordView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{						
			// SQL text is built only after the Update menu is used; sUPDATE picks update over
			// insert, and an nOpMode other than 1 or 2 builds nothing.
			if(bUpdate)
			{
				if(sUPDATE != null)
					Execute_UpdateRecord();
				else
				{
					switch(frmMain.nOpMode)
					{
						case 1:
							Execute_InsertNewRecord();
							break;
						case 2:
							Execute_InsertNewLinkRecord();
							break;
					}
				}
			}	

			// Runs whether or not anything was built.
			Labels.Remove();
			TextBoxes.Remove();
			ComboBoxes.Remove();
			CheckBoxes.Remove();
		}

		private void mnuUpdate_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing, where this flag makes frmRecordView_Closing build the SQL
			// text.
			bUpdate = true;
			this.Close();
		}
	}
}
