using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using Microsoft.Win32;

namespace PocketDB
{
	/// <summary>
	/// The program's start and main window: a table picker, one page of rows and the table's fields.
	/// Its menus open the other screens. The statics are the settings that every form reads.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuRecord;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuNew;
		private System.Windows.Forms.MenuItem mnuNextPage;
		private System.Windows.Forms.MenuItem mnuPreviousPage;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem mnuOpenQuery;
		private System.Windows.Forms.MenuItem mnuLinkField;
		private System.Windows.Forms.MenuItem mnuOptions;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.ComboBox cboTables;
		private System.Windows.Forms.DataGrid dgdRecords;
		private System.Windows.Forms.ListBox lstFields;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		public static string sDatabaseFolder, sDatabaseFile, sQryFilesLocation, sSQL, sTableName;
		public static short nRowsPerPage;
		public static bool bAutoRunLastQuery, bAutoLastRec, bAutoDate;
		/// <summary>
		/// 1: table mode and plain insert. 2: link mode, with drop-downs for linked fields, and
		/// linked insert.
		/// </summary>
		public static int nOpMode = 1;
		private const string sRegistryKey = "Software\\PocketDB";
		private SqlCeConnection cn;
		private DataSet ds;
		private int nStartRecord;
		// Table name to "field|type,field|type", and table name to key column.
		private SortedList sltTablesFields;
		private Hashtable hshKeys;
		// For the current table: field to type, the fields in column order, its key, and each
		// linked field to { table, key field, display field }.
		private Hashtable hshFldsType;
		private string[] sFields;
		private string sPrimaryKey;
		private Hashtable hshLinks = new Hashtable();

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuRecord = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuNextPage = new System.Windows.Forms.MenuItem();
			this.mnuPreviousPage = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuOpenQuery = new System.Windows.Forms.MenuItem();
			this.mnuLinkField = new System.Windows.Forms.MenuItem();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.cboTables = new System.Windows.Forms.ComboBox();
			this.dgdRecords = new System.Windows.Forms.DataGrid();
			this.lstFields = new System.Windows.Forms.ListBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuRecord);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			// 
			// mnuRecord
			// 
			this.mnuRecord.MenuItems.Add(this.mnuEdit);
			this.mnuRecord.MenuItems.Add(this.mnuNew);
			this.mnuRecord.MenuItems.Add(this.mnuNextPage);
			this.mnuRecord.MenuItems.Add(this.mnuPreviousPage);
			this.mnuRecord.Text = "Record";
			this.mnuEdit.Text = "Edit";
			this.mnuEdit.Click += new System.EventHandler(this.mnuEdit_Click);
			this.mnuNew.Text = "New";
			this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
			this.mnuNextPage.Text = "Next Page";
			this.mnuNextPage.Click += new System.EventHandler(this.mnuNextPage_Click);
			this.mnuPreviousPage.Text = "Previous Page";
			this.mnuPreviousPage.Click += new System.EventHandler(this.mnuPreviousPage_Click);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mnuOpenQuery);
			this.mnuMenu.MenuItems.Add(this.mnuLinkField);
			this.mnuMenu.MenuItems.Add(this.mnuOptions);
			this.mnuMenu.MenuItems.Add(this.mnuAbout);
			this.mnuMenu.MenuItems.Add(this.mnuExit);
			this.mnuMenu.Text = "Menu";
			this.mnuOpenQuery.Text = "Open Query";
			this.mnuOpenQuery.Click += new System.EventHandler(this.mnuOpenQuery_Click);
			this.mnuLinkField.Text = "Link Field";
			this.mnuLinkField.Click += new System.EventHandler(this.mnuLinkField_Click);
			this.mnuOptions.Text = "Options";
			this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// cboTables
			// 
			this.cboTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTables.Location = new System.Drawing.Point(0, 0);
			this.cboTables.Name = "cboTables";
			this.cboTables.Size = new System.Drawing.Size(240, 22);
			this.cboTables.TabIndex = 0;
			this.cboTables.SelectedIndexChanged += new System.EventHandler(this.cboTables_SelectedIndexChanged);
			// 
			// dgdRecords
			// 
			this.dgdRecords.AllowSorting = false;
			this.dgdRecords.Location = new System.Drawing.Point(0, 24);
			this.dgdRecords.Name = "dgdRecords";
			this.dgdRecords.ReadOnly = true;
			this.dgdRecords.Size = new System.Drawing.Size(240, 112);
			this.dgdRecords.TabIndex = 1;
			// 
			// lstFields
			// 
			this.lstFields.Location = new System.Drawing.Point(0, 138);
			this.lstFields.Name = "lstFields";
			this.lstFields.Size = new System.Drawing.Size(240, 50);
			this.lstFields.TabIndex = 2;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Query Files (*.sql)|*.sql";
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 188);
			this.Controls.Add(this.lstFields);
			this.Controls.Add(this.dgdRecords);
			this.Controls.Add(this.cboTables);
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "Pocket DB";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.ResumeLayout(false);
		}
		#endregion

		public frmMain()
		{
			InitializeComponent();
			LoadSettings();
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new frmMain());
		}

		/// <summary>
		/// Reads the settings from HKEY_CURRENT_USER\Software\PocketDB. The first run finds none:
		/// the database and query files are looked for in the program's folder, a page has 10
		/// rows and the options are off.
		/// </summary>
		private static void LoadSettings()
		{
			string sAppFolder = Path.GetDirectoryName(Application.ExecutablePath);
			RegistryKey key = Registry.CurrentUser.CreateSubKey(sRegistryKey);
			sDatabaseFolder = (string)key.GetValue("DatabaseFolder", sAppFolder);
			sDatabaseFile = (string)key.GetValue("DatabaseFile", "");
			sQryFilesLocation = (string)key.GetValue("QryFilesLocation", sAppFolder);
			sTableName = (string)key.GetValue("TableName", "");
			sSQL = (string)key.GetValue("SQL", "");
			nRowsPerPage = Convert.ToInt16(key.GetValue("RowsPerPage", 10));
			bAutoRunLastQuery = Convert.ToBoolean(key.GetValue("AutoRunLastQuery", false));
			bAutoLastRec = Convert.ToBoolean(key.GetValue("AutoLastRec", false));
			bAutoDate = Convert.ToBoolean(key.GetValue("AutoDate", false));
			key.Close();
			// Without Auto Run Last Query the last table opens with all its rows.
			if(!bAutoRunLastQuery)
				sSQL = "";
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(sRegistryKey);
			key.SetValue("DatabaseFolder", sDatabaseFolder);
			key.SetValue("DatabaseFile", sDatabaseFile);
			key.SetValue("QryFilesLocation", sQryFilesLocation);
			key.SetValue("TableName", sTableName);
			key.SetValue("SQL", sSQL);
			key.SetValue("RowsPerPage", nRowsPerPage);
			key.SetValue("AutoRunLastQuery", bAutoRunLastQuery);
			key.SetValue("AutoLastRec", bAutoLastRec);
			key.SetValue("AutoDate", bAutoDate);
			key.Close();
			if(cn != null)
				cn.Close();
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			OpenDatabase();
		}

		/// <summary>
		/// Opens sDatabaseFile and lists its tables. When it can't be opened, the engine's message
		/// is shown and Options opens on its Data tab, where Change Database picks another file.
		/// </summary>
		private void OpenDatabase()
		{
			try
			{
				SqlCeConnection cnNew = new SqlCeConnection("Data Source=" + sDatabaseFile);
				cnNew.Open();
				if(cn != null)
					cn.Close();
				cn = cnNew;
				ReadSchema();
			}
			catch(SqlCeException ex)
			{
				MessageBox.Show(ex.Message, "PocketDB");
				frmOptions.OptionTabIndex = 0;
				ShowOptions();
			}
		}

		/// <summary>
		/// Reads each table's fields in ordinal order from SQL CE's catalog, and its key: the
		/// primary key, else the first column. Then lists the tables and shows the last one used.
		/// </summary>
		private void ReadSchema()
		{
			DataSet dsSchema = new DataSet();
			new SqlCeDataAdapter("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS ORDER BY TABLE_NAME, ORDINAL_POSITION", cn).Fill(dsSchema, "COLUMNS");
			new SqlCeDataAdapter("SELECT TABLE_NAME, COLUMN_NAME FROM INFORMATION_SCHEMA.INDEXES WHERE PRIMARY_KEY = 1", cn).Fill(dsSchema, "INDEXES");
			sltTablesFields = new SortedList();
			hshKeys = new Hashtable();
			foreach(DataRow dr in dsSchema.Tables["COLUMNS"].Rows)
			{
				string sTable = dr["TABLE_NAME"].ToString();
				string sField = dr["COLUMN_NAME"] + "|" + dr["DATA_TYPE"];
				if(sltTablesFields.Contains(sTable))
					sltTablesFields[sTable] = sltTablesFields[sTable] + "," + sField;
				else
				{
					sltTablesFields.Add(sTable, sField);
					hshKeys[sTable] = dr["COLUMN_NAME"].ToString();
				}
			}
			foreach(DataRow dr in dsSchema.Tables["INDEXES"].Rows)
				hshKeys[dr["TABLE_NAME"].ToString()] = dr["COLUMN_NAME"].ToString();

			cboTables.Items.Clear();
			foreach(string sTable in sltTablesFields.Keys)
				cboTables.Items.Add(sTable);
			int nIdx = cboTables.Items.IndexOf(sTableName);
			if(cboTables.Items.Count > 0)
				cboTables.SelectedIndex = nIdx > -1 ? nIdx : 0;
		}

		/// <summary>
		/// Shows the picked table from its first page, in table mode with no links. The query stays
		/// when its table was already the current one: the last query at start with Auto Run Last
		/// Query on, or the query in use when Options reopens the database.
		/// </summary>
		private void cboTables_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cboTables.SelectedIndex < 0)
				return;
			string sTable = cboTables.SelectedItem.ToString();
			if(sTable != sTableName || sSQL == "")
				sSQL = "SELECT * FROM [" + sTable + "]";
			sTableName = sTable;
			nOpMode = 1;
			hshLinks.Clear();
			sPrimaryKey = hshKeys[sTableName].ToString();
			hshFldsType = new Hashtable();
			sFields = sltTablesFields[sTableName].ToString().Split(',');
			lstFields.Items.Clear();
			for(int i=0; i<sFields.Length; i++)
			{
				string[] sFieldType = sFields[i].Split('|');
				sFields[i] = sFieldType[0];
				hshFldsType[sFields[i]] = sFieldType[1];
				lstFields.Items.Add(sFields[i]);
			}
			nStartRecord = 0;
			FillGrid(bAutoLastRec);
		}

		/// <summary>
		/// Shows the page of sSQL's rows that starts at nStartRecord, or with bLastPage the last
		/// page, with its last row selected.
		/// </summary>
		private void FillGrid(bool bLastPage)
		{
			try
			{
				SqlCeDataAdapter da = new SqlCeDataAdapter(sSQL, cn);
				if(bLastPage && nRowsPerPage > 0)
					nStartRecord = (da.Fill(new DataSet(), sTableName) - 1) / nRowsPerPage * nRowsPerPage;
				DataSet dsPage = new DataSet();
				da.Fill(dsPage, nStartRecord, nRowsPerPage, sTableName);
				ds = dsPage;
				dgdRecords.DataSource = ds.Tables[sTableName];
				int nLast = ds.Tables[sTableName].Rows.Count - 1;
				if(bLastPage && nLast > -1)
				{
					dgdRecords.CurrentRowIndex = nLast;
					dgdRecords.Select(nLast);
				}
			}
			catch(SqlCeException ex)
			{
				MessageBox.Show(ex.Message, "PocketDB");
			}
		}

		private void mnuNextPage_Click(object sender, System.EventArgs e)
		{
			// A page that is not full is the last one.
			if(ds != null && ds.Tables[sTableName].Rows.Count == nRowsPerPage)
			{
				nStartRecord += nRowsPerPage;
				FillGrid(false);
			}
		}

		private void mnuPreviousPage_Click(object sender, System.EventArgs e)
		{
			if(ds != null && nStartRecord > 0)
			{
				nStartRecord = Math.Max(0, nStartRecord - nRowsPerPage);
				FillGrid(false);
			}
		}

		/// <summary>
		/// Runs a query file: one SELECT over the current table that keeps its columns, since the
		/// record view reads fields by position.
		/// </summary>
		private void mnuOpenQuery_Click(object sender, System.EventArgs e)
		{
			if(cboTables.SelectedIndex < 0)
				return;
			openFileDialog1.InitialDirectory = sQryFilesLocation;
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				sSQL = File.ReadAllText(openFileDialog1.FileName);
				nStartRecord = 0;
				FillGrid(bAutoLastRec);
			}
		}

		private void mnuEdit_Click(object sender, System.EventArgs e)
		{
			if(ds != null && ds.Tables[sTableName].Rows.Count > 0)
				ShowRecord(dgdRecords.CurrentRowIndex, "UPDATE [" + sTableName + "] SET ");
		}

		private void mnuNew_Click(object sender, System.EventArgs e)
		{
			if(ds != null)
				ShowRecord(0, null);
		}

		/// <summary>
		/// Opens the record view on row nRow: an edit when sUpdate holds the start of the UPDATE,
		/// else a new record. When it closes through Update, the command that it built runs.
		/// </summary>
		private void ShowRecord(int nRow, string sUpdate)
		{
			// The constructor makes the control arrays that PopulateFields fills.
			frmRecordView frm = new frmRecordView();
			frmRecordView.sPrimaryKey = sPrimaryKey;
			frmRecordView.sUPDATE = sUpdate;
			frmRecordView.cboItems = LinkItems();
			frmRecordView.bUpdate = false;
			frmRecordView.PopulateFields(ds, nRow, lstFields, hshFldsType, true, nOpMode != 2);
			frm.ShowDialog();
			frm.Dispose();
			if(frmRecordView.bUpdate)
			{
				try
				{
					new SqlCeCommand(sUpdate != null ? frmRecordView.sUPDATE : frmRecordView.sINSERT, cn).ExecuteNonQuery();
				}
				catch(SqlCeException ex)
				{
					MessageBox.Show(ex.Message, "PocketDB");
				}
				FillGrid(false);
			}
		}

		/// <summary>
		/// One array per field, in field order: { "Field->" } for a field with no link, and for a
		/// linked field "Field->display|key" for each row of the linked table.
		/// </summary>
		private string[][] LinkItems()
		{
			string[][] sItems = new string[sFields.Length][];
			for(int i=0; i<sFields.Length; i++)
			{
				string[] sLink = (string[])hshLinks[sFields[i]];
				if(sLink == null)
					sItems[i] = new string[] { sFields[i] + "->" };
				else
				{
					DataSet dsLink = new DataSet();
					new SqlCeDataAdapter("SELECT * FROM [" + sLink[0] + "]", cn).Fill(dsLink, sLink[0]);
					DataRowCollection drcLink = dsLink.Tables[sLink[0]].Rows;
					sItems[i] = new string[drcLink.Count];
					for(int j=0; j<drcLink.Count; j++)
						sItems[i][j] = sFields[i] + "->" + drcLink[j][sLink[2]] + "|" + drcLink[j][sLink[1]];
				}
			}
			return sItems;
		}

		/// <summary>
		/// Links the field picked in the list to another table: in the schema picker the user
		/// picks that table's key field, then the field to display for it. Edit and New then run
		/// in link mode, with a drop-down for the field.
		/// </summary>
		private void mnuLinkField_Click(object sender, System.EventArgs e)
		{
			int nIdx = lstFields.SelectedIndex;
			if(nIdx < 0)
				return;
			frmSchema frm = new frmSchema();
			frm.PopulateTreeView(sltTablesFields);
			frm.ShowDialog();
			frm.Dispose();
			// OK before any pick closes with bOK and no table.
			if(frm.bOK && frm.sTbl != null)
			{
				// With no display field picked, the key is displayed.
				string sDisplay = frm.sFldtD != null ? frm.sFldtD : frm.sFld;
				hshLinks[sFields[nIdx]] = new string[] { frm.sTbl, frm.sFld, sDisplay };
				lstFields.Items[nIdx] = sFields[nIdx] + " ->" + frm.sTbl + "." + sDisplay;
				nOpMode = 2;
			}
		}

		private void mnuOptions_Click(object sender, System.EventArgs e)
		{
			ShowOptions();
		}

		/// <summary>
		/// After Change Database the database at sDatabaseFile is reopened; otherwise the page is
		/// filled again, since rows per page may have changed.
		/// </summary>
		private void ShowOptions()
		{
			frmOptions.bReStart = false;
			frmOptions frm = new frmOptions();
			frm.ShowDialog();
			frm.Dispose();
			if(frmOptions.bReStart)
				OpenDatabase();
			else if(ds != null)
				FillGrid(false);
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout.sVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			frmAbout frm = new frmAbout();
			frm.ShowDialog();
			frm.Dispose();
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
