/*
 * Drives the record view, schema picker, options form and date-picker array through their static
 * fields and public members as frmMain does, then asserts on the SQL text and settings they leave
 * behind. ShowRecord builds the one-row table T, the type map, the field list and the drop-down
 * entries from a "name|type" string, much as frmMain's table picker and LinkItems produce them.
 * The forms share static state, so tests put nOpMode and the auto options back before returning.
 * Click, Find, WhenShown and NewFolder come from Helpers.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static PocketDB.Tests.Helpers;

namespace PocketDB.Tests
{
	/// <summary>
	/// The rules of the record view, schema picker, options and control arrays, each form used as
	/// frmMain uses it.
	/// </summary>
	public class FormTests
	{
		/// <summary>
		/// Shows table T's row 0 in a record view as frmMain does. sFields is "name|type,...";
		/// a linked field's list item and drop-down entries come in hshLinks.
		/// </summary>
		static frmRecordView ShowRecord(string sFields, object[] aRow, string sKey, string sUpdate, Hashtable hshLinks = null)
		{
			DataTable dt = new DataTable("T");
			Hashtable hshFldsType = new Hashtable();
			ListBox lst = new ListBox();
			// Per field this records its type, adds a column typed int, bool or string (every
			// other type becomes string) and a list entry; a linked field's entry gets " ->C.Name"
			// as Link Field writes it. For example "Id|int" gives an int column Id, list item "Id"
			// and entries { "Id->" }.
			string[][] cboItems = sFields.Split(',').Select(s => s.Split('|')).Select((a, i) =>
			{
				hshFldsType[a[0]] = a[1];
				dt.Columns.Add(a[0], a[1] == "int" ? typeof(int) : a[1] == "bit" ? typeof(bool) : typeof(string));
				bool bLinked = hshLinks != null && hshLinks.Contains(a[0]);
				lst.Items.Add(bLinked ? a[0] + " ->C.Name" : a[0]);
				return bLinked ? (string[])hshLinks[a[0]] : new[] { a[0] + "->" };
			}).ToArray();
			dt.Rows.Add(aRow);
			DataSet ds = new DataSet();
			ds.Tables.Add(dt);
			frmMain.sTableName = "T";

			frmRecordView frm = new frmRecordView();
			frmRecordView.sPrimaryKey = sKey;
			frmRecordView.sUPDATE = sUpdate;
			frmRecordView.cboItems = cboItems;
			frmRecordView.bUpdate = false;
			// The last argument is true only without links, as frmMain passes true only outside
			// link mode.
			frmRecordView.PopulateFields(ds, 0, lst, hshFldsType, true, hshLinks == null);
			frm.Show();
			return frm;
		}

		/// <summary>
		/// Entries shaped as LinkItems builds them, "Field-&gt;display|key": Alice has key 1 and
		/// Bob key 2.
		/// </summary>
		static readonly Hashtable hshCustLink = new Hashtable { { "CustId", new[] { "CustId->Alice|1", "CustId->Bob|2" } } };

		[Fact]
		public void UpdateLeavesOutTheKeyQuotesTextAndWritesNullsBitsAndLinks()
		{
			frmRecordView frm = ShowRecord("Id|int,Name|nvarchar,Note|ntext,Flag|bit,Qty|int", new object[] { 7, "x", "y", false, 3 }, "Id", "UPDATE [T] SET ");
			frmRecordView.TextBoxes[1].Text = "O'Brien";
			frmRecordView.TextBoxes[2].Text = "";
			frmRecordView.CheckBoxes[0].Checked = true;
			Click(frm, "Update");
			// The key Id stays out of SET and goes to WHERE, the apostrophe is doubled, empty text
			// becomes null, the checked bit 1, and ints go unquoted.
			Assert.Equal("UPDATE [T] SET [Name]='O''Brien', [Note]=null, [Flag]=1, [Qty]=3 WHERE [Id]=7", frmRecordView.sUPDATE);

			frm = ShowRecord("Code|nvarchar,Qty|int", new object[] { "A'1", 2 }, "Code", "UPDATE [T] SET ");
			Click(frm, "Update");
			// A text key is quoted in WHERE, with its apostrophe doubled too.
			Assert.Equal("UPDATE [T] SET [Qty]=2 WHERE [Code]='A''1'", frmRecordView.sUPDATE);

			// A linked field's drop-down starts on the row's stored key.
			frm = ShowRecord("Id|int,CustId|int", new object[] { 7, 2 }, "Id", "UPDATE [T] SET ", hshCustLink);
			// The stored 2 matches the part after "|" in "CustId->Bob|2", and the shown text lacks
			// the "CustId->" prefix.
			Assert.Equal("Bob|2", frmRecordView.ComboBoxes[0].Text);
			Click(frm, "Update");
			Assert.Equal("UPDATE [T] SET [CustId]=2 WHERE [Id]=7", frmRecordView.sUPDATE);
		}

		[Fact]
		public void PlainInsertLeavesOutTheKeyAndLinkedInsertWritesKeyNumbersNullsAndChosenEntry()
		{
			frmMain.nOpMode = 1;
			frmRecordView frm = ShowRecord("Id|int,Name|nvarchar,Qty|int", new object[] { 1, "a", 2 }, "Id", null);
			frmRecordView.TextBoxes[1].Text = "Bob";
			frmRecordView.TextBoxes[2].Text = "5";
			Click(frm, "Update");
			// Plain insert leaves out the key and writes INSERT without INTO.
			Assert.Equal("INSERT [T] ([Name],[Qty]) VALUES ('Bob',5)", frmRecordView.sINSERT);

			frmMain.nOpMode = 2;
			frm = ShowRecord("Id|int,Qty|int,Spare|int,CustId|int", new object[] { 1, 2, 3, 1 }, "Id", null, hshCustLink);
			// Stored CustId 1 matches Alice's entry, so the first entry is selected.
			Assert.Equal(0, frmRecordView.ComboBoxes[0].SelectedIndex);
			// In link mode the key gets a text box, so TextBoxes[0] is Id here.
			frmRecordView.TextBoxes[0].Text = "9";
			frmRecordView.TextBoxes[1].Text = "5";
			frmRecordView.TextBoxes[2].Text = "";
			frmRecordView.ComboBoxes[0].SelectedIndex = 1;
			Click(frm, "Update");
			// Spare's empty text gives null, and entry 1 writes Bob's key 2.
			Assert.Equal("INSERT [T] ([Id],[Qty],[Spare],[CustId]) VALUES (9,5,null,2)", frmRecordView.sINSERT);
			frmMain.nOpMode = 1;
		}

		[Fact]
		public void ShowMoreEnlargesTheFocusedBoxAndNormalBringsTheRestBack()
		{
			frmRecordView frm = ShowRecord("Id|int,Note|ntext,Flag|bit", new object[] { 1, "long", true }, "Id", "UPDATE [T] SET ");
			frmRecordView.TextBoxes[1].Focus();
			Click(frm, "Show More");
			Assert.True(frmRecordView.TextBoxes[1].Multiline);
			// 226 is the enlarged width and 136 the normal width asserted below.
			Assert.Equal(226, frmRecordView.TextBoxes[1].Width);
			Assert.False(frmRecordView.TextBoxes[0].Visible || frmRecordView.Labels[0].Visible || frmRecordView.CheckBoxes[0].Visible);
			Click(frm, "Normal");
			Assert.Equal(136, frmRecordView.TextBoxes[1].Width);
			Assert.True(frmRecordView.TextBoxes[0].Visible && frmRecordView.Labels[0].Visible && frmRecordView.CheckBoxes[0].Visible);
			frm.Close();
		}

		[Fact]
		public void SchemaPickerTakesTheKeyThenTheDisplayFieldOrCancels()
		{
			frmSchema frm = new frmSchema();
			frm.PopulateTreeView(new SortedList { { "C", "Id|int,Name|nvarchar" }, { "T", "Id|int" } });
			frm.Show();
			TreeView trv = Find<TreeView>(frm, "trvSchema");
			Assert.Equal(new[] { "Id", "Name" }, trv.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			trv.SelectedNode = trv.Nodes[1];
			// Picking the table node T itself sets no table.
			Assert.Null(frm.sTbl);
			// A message box shown during the two field picks is closed as soon as it appears, so
			// the test does not block.
			WhenShown("MessageBoxForm", mb => mb.Close());
			trv.SelectedNode = trv.Nodes[0].Nodes[0];
			trv.SelectedNode = trv.Nodes[0].Nodes[1];
			Assert.True(frm.bOK);
			Assert.Equal(new[] { "C", "Id", "Name" }, new[] { frm.sTbl, frm.sFld, frm.sFldtD });

			frm = new frmSchema();
			frm.Show();
			Find<Button>(frm, "btnCancel").PerformClick();
			Assert.False(frm.bOK);
		}

		[Fact]
		public void OptionsSetTheAutoOptionsRowsPerPageAndAnExistingDatabase()
		{
			string sFolder = NewFolder();
			// The files stay empty; the options form lists them by name.
			File.WriteAllText(Path.Combine(sFolder, "a.sdf"), "");
			File.WriteAllText(Path.Combine(sFolder, "b.sdf"), "");
			frmMain.sDatabaseFolder = frmMain.sQryFilesLocation = sFolder;
			frmMain.sDatabaseFile = sFolder + "\\a.sdf";
			frmMain.nRowsPerPage = 12;
			frmMain.bAutoRunLastQuery = frmMain.bAutoLastRec = false;
			frmMain.sDatabaseFolder = Path.Combine(sFolder, "missing");
			// A missing database folder leaves the file list empty.
			Assert.Empty(Find<ComboBox>(new frmOptions(), "cboDBFile").Items);
			frmMain.sDatabaseFolder = sFolder;
			frmOptions.bReStart = false;
			frmOptions frm = new frmOptions();
			frm.Show();

			Find<CheckBox>(frm, "chkAutoRunLastQuery").CheckState = CheckState.Checked;
			Find<CheckBox>(frm, "chkAutoLastRec").CheckState = CheckState.Checked;
			Assert.True(frmMain.bAutoRunLastQuery && frmMain.bAutoLastRec);

			TextBox txt = Find<TextBox>(frm, "txtRowsPerPage");
			txt.Text = "40000";
			txt.Text = "abc";
			// 40000 is beyond a short's range and "abc" is no number, so both leave the setting at
			// 12.
			Assert.Equal(12, frmMain.nRowsPerPage);
			txt.Text = "20";
			Assert.Equal(20, frmMain.nRowsPerPage);

			ComboBox cbo = Find<ComboBox>(frm, "cboDBFile");
			cbo.Text = "missing.sdf";
			WhenShown("MessageBoxForm", mb => mb.Close());
			Find<Button>(frm, "btnChangeDB").PerformClick();
			// A file name not in the folder shows a message and changes nothing.
			Assert.False(frmOptions.bReStart);
			Assert.Equal(sFolder + "\\a.sdf", frmMain.sDatabaseFile);
			cbo.SelectedItem = "b.sdf";
			Find<Button>(frm, "btnChangeDB").PerformClick();
			Assert.True(frmOptions.bReStart);
			Assert.Equal(sFolder + "\\b.sdf", frmMain.sDatabaseFile);
			frmMain.bAutoRunLastQuery = frmMain.bAutoLastRec = false;
		}

		[Fact]
		public void DatePickerStartsAt1900WhenEmptyAndRemoveTakesOffTheNewestOnly()
		{
			Form frmHost = new Form();
			dtpControlArray dtps = new dtpControlArray(frmHost);
			// An empty value starts the picker at 1 January 1900.
			Assert.Equal(new DateTime(1900, 1, 1), dtps.AddNewDTPickerBox(0, 0, "").Value);
			DateTimePicker dtpNewest = dtps.AddNewDTPickerBox(0, 22, "12/13/2026");
			// Remove takes off only the newest picker, from both the array and the host form.
			dtps.Remove();
			Assert.Single(dtps);
			Assert.False(frmHost.Controls.Contains(dtpNewest));
			Assert.True(frmHost.Controls.Contains(dtps[0]));
		}
	}
}
