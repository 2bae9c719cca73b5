/*
 * The tests drive frmMain as a user would. Each builds a SQLite file in a fresh folder, sets the
 * shared statics through NewMain, shows the form and clicks menu items by their text. It then
 * checks the grid's DataTable, the list contents, frmMain's statics, or the file read back with
 * Query. A click that opens a modal dialog returns only after the dialog closes, so the dialog's
 * steps are queued with WhenShown before the click.
 */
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
	/// The program's jobs, through frmMain as it joins the forms, each on a database of its own.
	/// </summary>
	public class MainTests
	{
		/// <summary>
		/// The grid's current page is the DataTable bound to dgdRecords; the cast fails if
		/// DataSource holds any other type.
		/// </summary>
		static DataTable Page(frmMain frm)
		{
			return (DataTable)Find<DataGrid>(frm, "dgdRecords").DataSource;
		}

		/// <summary>
		/// ListBox and ComboBox keep separate item collections, so both are read here and returned
		/// as strings for Assert.Equal.
		/// </summary>
		static string[] Items(ListControl lst)
		{
			IList items = lst is ListBox ? (IList)((ListBox)lst).Items : ((ComboBox)lst).Items;
			return items.Cast<object>().Select(o => o.ToString()).ToArray();
		}

		[Fact]
		public void StartListsTablesAndShowsThePickedTable()
		{
			frmMain frm = NewMain(MakeDatabase(NewFolder(), "a.sdf", sOrders));
			frm.Show();
			ComboBox cbo = Find<ComboBox>(frm, "cboTables");
			Assert.Equal(new[] { "Customers", "Orders" }, Items(cbo));
			cbo.SelectedItem = "Orders";
			Assert.Equal(new[] { "Id", "Item", "Qty", "Paid", "OrderDate", "CustomerId" }, Items(Find<ListBox>(frm, "lstFields")));
			Assert.Equal("Paper", Page(frm).Rows[1]["Item"]);
			Assert.Equal("SELECT * FROM [Orders]", frmMain.sSQL);
			frm.Close();
		}

		[Fact]
		public void PagesThroughATableAndOpensOnItsLastPage()
		{
			// With 25 rows and the 10 rows per page that NewMain sets, pages start at 1, 11 and
			// 21. The last page holds 21 to 25, so a further Next Page leaves it in place, and row
			// index 4 is its last row.
			string sFile = MakeDatabase(NewFolder(), "a.sdf", "CREATE TABLE T (Id INTEGER PRIMARY KEY); WITH RECURSIVE c(x) AS (SELECT 1 UNION ALL SELECT x + 1 FROM c WHERE x < 25) INSERT INTO T SELECT x FROM c;");
			frmMain frm = NewMain(sFile);
			frm.Show();
			Click(frm, "Next Page");
			Assert.Equal(11, Page(frm).Rows[0]["Id"]);
			Click(frm, "Next Page");
			Click(frm, "Next Page");
			Assert.Equal(new object[] { 21, 22, 23, 24, 25 }, Page(frm).Rows.Cast<DataRow>().Select(r => r["Id"]));
			Click(frm, "Previous Page");
			Assert.Equal(11, Page(frm).Rows[0]["Id"]);
			frm.Close();

			frm = NewMain(sFile);
			frmMain.bAutoLastRec = true;
			frm.Show();
			Assert.Equal(21, Page(frm).Rows[0]["Id"]);
			Assert.Equal(4, Find<DataGrid>(frm, "dgdRecords").CurrentRowIndex);
			frm.Close();
		}

		[Fact]
		public void EditWritesTheChangedRow()
		{
			string sFile = MakeDatabase(NewFolder(), "a.sdf", sOrders);
			frmMain frm = NewMain(sFile, "Orders");
			frm.Show();
			Find<DataGrid>(frm, "dgdRecords").CurrentRowIndex = 1;
			// The apostrophe checks that the edited value reaches the file unchanged, and Qty
			// still reading 2 shows that the other fields were kept.
			WhenShown("frmRecordView", f => { frmRecordView.TextBoxes[1].Text = "O'Brien"; Click(f, "Update"); });
			Click(frm, "Edit");
			Assert.Equal("O'Brien|2", Query(sFile, "SELECT Item || '|' || Qty FROM Orders WHERE Id = 2"));
			Assert.Equal("O'Brien", Page(frm).Rows[1]["Item"]);
			frm.Close();
		}

		[Fact]
		public void NewRecordIsInsertedWithoutItsKey()
		{
			string sFile = MakeDatabase(NewFolder(), "a.sdf", sOrders);
			frmMain frm = NewMain(sFile, "Orders");
			frm.Show();
			// Box 0 is left empty, yet the row is written with Id 3 and Paid 0.
			WhenShown("frmRecordView", f =>
			{
				frmRecordView.TextBoxes[1].Text = "Ink";
				frmRecordView.TextBoxes[2].Text = "4";
				frmRecordView.TextBoxes[3].Text = "12/13/2026";
				frmRecordView.TextBoxes[4].Text = "2";
				Click(f, "Update");
			});
			Click(frm, "New");
			Assert.Equal("3|Ink|4|0|2", Query(sFile, "SELECT Id || '|' || Item || '|' || Qty || '|' || Paid || '|' || CustomerId FROM Orders WHERE Item = 'Ink'"));
			Assert.Equal(3, Page(frm).Rows.Count);
			frm.Close();
		}

		[Fact]
		public void LinkedNewRecordWritesTheKeyOfTheChosenRow()
		{
			string sFile = MakeDatabase(NewFolder(), "a.sdf", sOrders);
			frmMain frm = NewMain(sFile, "Orders");
			frm.Show();
			ListBox lst = Find<ListBox>(frm, "lstFields");
			// Index 5 is CustomerId, the field that the schema dialog links.
			lst.SelectedIndex = 5;
			WhenShown("frmSchema", f =>
			{
				TreeView trv = Find<TreeView>(f, "trvSchema");
				// One of the two node picks shows a message box, so it is awaited first; otherwise
				// NewMain's timer would fail the test.
				WhenShown("MessageBoxForm", mb => mb.Close());
				trv.SelectedNode = trv.Nodes[0].Nodes[0];
				trv.SelectedNode = trv.Nodes[0].Nodes[1];
			});
			Click(frm, "Link Field");
			Assert.Equal("CustomerId ->Customers.Name", lst.Items[5]);
			// The link also leaves frmMain.nOpMode at 2, the state the following New runs in.
			Assert.Equal(2, frmMain.nOpMode);

			WhenShown("frmRecordView", f =>
			{
				// The linked combo lists Customers as Name|Id, so picking index 1, Bob|2, writes
				// CustomerId 2 while Id comes from box 0.
				Assert.Equal(new[] { "Alice|1", "Bob|2" }, Items(frmRecordView.ComboBoxes[0]));
				frmRecordView.TextBoxes[0].Text = "3";
				frmRecordView.TextBoxes[1].Text = "Ink";
				frmRecordView.TextBoxes[2].Text = "4";
				frmRecordView.TextBoxes[3].Text = "12/13/2026";
				frmRecordView.ComboBoxes[0].SelectedIndex = 1;
				Click(f, "Update");
			});
			Click(frm, "New");
			Assert.Equal("Ink|4|2", Query(sFile, "SELECT Item || '|' || Qty || '|' || CustomerId FROM Orders WHERE Id = 3"));
			frm.Close();
		}

		/// <summary>
		/// The file name box is taken as the first plain ComboBox with DropDown style on
		/// DialogForm; Open then closes the dialog.
		/// </summary>
		static void OpenQuery(frmMain frm, string sFileName)
		{
			WhenShown("DialogForm", f =>
			{
				f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = sFileName;
				f.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
			});
			Click(frm, "Open Query");
		}

		[Fact]
		public void QueryFileRunsAndRunsAgainAtStartWhenAutoRunIsOn()
		{
			string sFolder = NewFolder();
			string sFile = MakeDatabase(sFolder, "a.sdf", sOrders);
			// bad.sql names a missing table, so running it shows a PocketDB message box and leaves
			// the two Orders rows on the grid.
			File.WriteAllText(Path.Combine(sFolder, "bad.sql"), "SELECT * FROM [Nowhere]");
			File.WriteAllText(Path.Combine(sFolder, "big.sql"), "SELECT * FROM [Orders] WHERE Qty > 5");
			frmMain frm = NewMain(sFile, "Orders");
			frm.Show();

			string sCaption = null;
			WhenShown("MessageBoxForm", mb => { sCaption = mb.Text; mb.Close(); });
			OpenQuery(frm, "bad.sql");
			Assert.Equal("PocketDB", sCaption);
			Assert.Equal(2, Page(frm).Rows.Count);

			OpenQuery(frm, "big.sql");
			Assert.Equal("Pens", Page(frm).Rows.Cast<DataRow>().Single()["Item"]);
			frmMain.bAutoRunLastQuery = true;
			frm.Close();

			// A bare frmMain keeps the statics of the run before, so big.sql runs again at start.
			// bAutoRunLastQuery is reset afterward because the statics outlive the test.
			frm = new frmMain();
			frm.Show();
			Assert.Equal("Pens", Page(frm).Rows.Cast<DataRow>().Single()["Item"]);
			frmMain.bAutoRunLastQuery = false;
			frm.Close();
		}

		[Fact]
		public void StartWithoutDatabaseOpensOptionsWhereChangeDatabaseOpensAnother()
		{
			string sFolder = NewFolder();
			MakeDatabase(sFolder, "a.sdf", sOrders);
			MakeDatabase(sFolder, "b.sdf", "CREATE TABLE Other (Id int)");
			// The missing file shows a message box first. frmOptions is awaited from inside that
			// box's step, so its timer starts only once the box is up, and it opens on the Data
			// tab after mb.Close.
			frmMain frm = NewMain(sFolder + "\\missing.sdf");
			string sTab = null;
			WhenShown("MessageBoxForm", mb =>
			{
				WhenShown("frmOptions", f =>
				{
					sTab = Find<TabControl>(f, "tabControl1").SelectedTab.Text;
					Find<ComboBox>(f, "cboDBFile").SelectedItem = "a.sdf";
					Find<Button>(f, "btnChangeDB").PerformClick();
				});
				mb.Close();
			});
			frm.Show();
			Assert.Equal("Data", sTab);
			Assert.Equal(new[] { "Customers", "Orders" }, Items(Find<ComboBox>(frm, "cboTables")));

			WhenShown("frmOptions", f =>
			{
				Find<ComboBox>(f, "cboDBFile").SelectedItem = "b.sdf";
				Find<Button>(f, "btnChangeDB").PerformClick();
			});
			Click(frm, "Options");
			Assert.Equal(new[] { "Other" }, Items(Find<ComboBox>(frm, "cboTables")));
			frm.Close();
		}

		[Fact]
		public void AboutShowsTheProgramVersion()
		{
			frmMain frm = NewMain(MakeDatabase(NewFolder(), "a.sdf", sOrders));
			frm.Show();
			string sShown = null;
			WhenShown("frmAbout", f => { sShown = Find<Label>(f, "lblVersion").Text; f.Close(); });
			Click(frm, "About");
			// The label must match the assembly version of frmMain exactly, prefixed with "Version
			// ".
			Assert.Equal("Version " + typeof(frmMain).Assembly.GetName().Version, sShown);
			frm.Close();
		}
	}
}
