/*
 * Options dialog whose controls read and write settings held as static fields on frmMain. The
 * constructor fills the controls from those fields. The change handlers then write each edit
 * straight back, so changes take effect as they are made and there is no separate save step. The
 * Data tab lists the .sdf files in the database folder, and btnOpenDB_Click stores the chosen file
 * and reports it through bReStart. OptionTabIndex must be set before the form is created to choose
 * which tab opens.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.IO;

namespace PocketDB
{
    /// <summary>
    /// Summary description for frmOptions.
    /// </summary>
    public class frmOptions : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TabPage Record;
        private System.Windows.Forms.TabPage Grid;
        private System.Windows.Forms.Label lblRowsPerPage;
        private System.Windows.Forms.TextBox txtRowsPerPage;
        private System.Windows.Forms.TabPage Data;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage SQL1;
        private System.Windows.Forms.TextBox txtSQL;
        private System.Windows.Forms.Label lblDatabaseName;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox chkAutoDate;
        private System.Windows.Forms.Label lblQueryFilesLocation;
        private System.Windows.Forms.TextBox txtQryFilesLocation;
        private System.Windows.Forms.Button btnChangeDB;
        private System.Windows.Forms.CheckBox chkAutoLastRec;
        private System.Windows.Forms.CheckBox chkAutoRunLastQuery;
        private System.Windows.Forms.TextBox txtDBFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboDBFile;
        public static bool bRefreshTablesFields;
        /// <summary>
        /// Set by btnOpenDB_Click: true only after an existing file path was stored in
        /// frmMain.sDatabaseFile, otherwise false.
        /// </summary>
        public static bool bReStart;
        /// <summary>
        /// Static, so a value set through OptionTabIndex before construction is applied by the
        /// constructor. It keeps its value across instances and defaults to 0, the Data tab, since
        /// Data is the first page added to tabControl1.
        /// </summary>
        private static short nTabIdx;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.Record = new System.Windows.Forms.TabPage();
            this.chkAutoDate = new System.Windows.Forms.CheckBox();
            this.Grid = new System.Windows.Forms.TabPage();
            this.chkAutoLastRec = new System.Windows.Forms.CheckBox();
            this.chkAutoRunLastQuery = new System.Windows.Forms.CheckBox();
            this.lblRowsPerPage = new System.Windows.Forms.Label();
            this.txtRowsPerPage = new System.Windows.Forms.TextBox();
            this.Data = new System.Windows.Forms.TabPage();
            this.cboDBFile = new System.Windows.Forms.ComboBox();
            this.txtDBFolder = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnChangeDB = new System.Windows.Forms.Button();
            this.lblQueryFilesLocation = new System.Windows.Forms.Label();
            this.txtQryFilesLocation = new System.Windows.Forms.TextBox();
            this.lblDatabaseName = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.SQL1 = new System.Windows.Forms.TabPage();
            this.txtSQL = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.Record.SuspendLayout();
            this.Grid.SuspendLayout();
            this.Data.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SQL1.SuspendLayout();
            this.SuspendLayout();

            this.Record.Controls.Add(this.chkAutoDate);
            this.Record.Location = new System.Drawing.Point(0, 0);
            this.Record.Name = "Record";
            this.Record.Size = new System.Drawing.Size(232, 162);
            this.Record.Text = "Record";

            this.chkAutoDate.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.chkAutoDate.Location = new System.Drawing.Point(7, 17);
            this.chkAutoDate.Name = "chkAutoDate";
            this.chkAutoDate.Size = new System.Drawing.Size(226, 20);
            this.chkAutoDate.TabIndex = 25;
            this.chkAutoDate.Text = "Auto Fill Date Fields With Today's Date";
            this.chkAutoDate.CheckStateChanged += new System.EventHandler(this.chkAutoDate_CheckStateChanged);

            this.Grid.Controls.Add(this.chkAutoLastRec);
            this.Grid.Controls.Add(this.chkAutoRunLastQuery);
            this.Grid.Controls.Add(this.lblRowsPerPage);
            this.Grid.Controls.Add(this.txtRowsPerPage);
            this.Grid.Location = new System.Drawing.Point(0, 0);
            this.Grid.Name = "Grid";
            this.Grid.Size = new System.Drawing.Size(232, 162);
            this.Grid.Text = "Grid";

            this.chkAutoLastRec.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.chkAutoLastRec.Location = new System.Drawing.Point(3, 70);
            this.chkAutoLastRec.Name = "chkAutoLastRec";
            this.chkAutoLastRec.Size = new System.Drawing.Size(226, 20);
            this.chkAutoLastRec.TabIndex = 26;
            this.chkAutoLastRec.Text = "Go To Last Record Automatically";
            this.chkAutoLastRec.CheckStateChanged += new System.EventHandler(this.chkAutoLastRec_CheckStateChanged);

            this.chkAutoRunLastQuery.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.chkAutoRunLastQuery.Location = new System.Drawing.Point(3, 44);
            this.chkAutoRunLastQuery.Name = "chkAutoRunLastQuery";
            this.chkAutoRunLastQuery.Size = new System.Drawing.Size(226, 20);
            this.chkAutoRunLastQuery.TabIndex = 25;
            this.chkAutoRunLastQuery.Text = "Auto Run Last Query On StartUp";
            this.chkAutoRunLastQuery.CheckStateChanged += new System.EventHandler(this.chkAutoRunLastQuery_CheckStateChanged);

            this.lblRowsPerPage.Location = new System.Drawing.Point(7, 17);
            this.lblRowsPerPage.Name = "lblRowsPerPage";
            this.lblRowsPerPage.Size = new System.Drawing.Size(92, 20);
            this.lblRowsPerPage.Text = "Rows Per Page:";

            this.txtRowsPerPage.Location = new System.Drawing.Point(99, 17);
            this.txtRowsPerPage.Name = "txtRowsPerPage";
            this.txtRowsPerPage.Size = new System.Drawing.Size(40, 21);
            this.txtRowsPerPage.TabIndex = 21;
            this.txtRowsPerPage.TextChanged += new System.EventHandler(this.txtRowsPerPage_TextChanged);

            this.Data.Controls.Add(this.cboDBFile);
            this.Data.Controls.Add(this.txtDBFolder);
            this.Data.Controls.Add(this.label1);
            this.Data.Controls.Add(this.btnChangeDB);
            this.Data.Controls.Add(this.lblQueryFilesLocation);
            this.Data.Controls.Add(this.txtQryFilesLocation);
            this.Data.Controls.Add(this.lblDatabaseName);
            this.Data.Location = new System.Drawing.Point(0, 0);
            this.Data.Name = "Data";
            this.Data.Size = new System.Drawing.Size(240, 165);
            this.Data.Text = "Data";

            this.cboDBFile.Location = new System.Drawing.Point(7, 63);
            this.cboDBFile.Name = "cboDBFile";
            this.cboDBFile.Size = new System.Drawing.Size(224, 22);
            this.cboDBFile.TabIndex = 34;

            this.txtDBFolder.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtDBFolder.Location = new System.Drawing.Point(7, 24);
            this.txtDBFolder.Name = "txtDBFolder";
            this.txtDBFolder.Size = new System.Drawing.Size(226, 19);
            this.txtDBFolder.TabIndex = 33;
            this.txtDBFolder.TextChanged += new System.EventHandler(this.txtDBFolder_TextChanged);

            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(7, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(226, 17);
            this.label1.Text = "Database Location:";

            this.btnChangeDB.Location = new System.Drawing.Point(106, 89);
            this.btnChangeDB.Name = "btnChangeDB";
            this.btnChangeDB.Size = new System.Drawing.Size(126, 20);
            this.btnChangeDB.TabIndex = 28;
            this.btnChangeDB.Text = "Change Database";
            this.btnChangeDB.Click += new System.EventHandler(this.btnOpenDB_Click);

            this.lblQueryFilesLocation.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblQueryFilesLocation.Location = new System.Drawing.Point(7, 112);
            this.lblQueryFilesLocation.Name = "lblQueryFilesLocation";
            this.lblQueryFilesLocation.Size = new System.Drawing.Size(226, 16);
            this.lblQueryFilesLocation.Text = "Query Files Location:";

            this.txtQryFilesLocation.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtQryFilesLocation.Location = new System.Drawing.Point(7, 131);
            this.txtQryFilesLocation.Name = "txtQryFilesLocation";
            this.txtQryFilesLocation.Size = new System.Drawing.Size(226, 19);
            this.txtQryFilesLocation.TabIndex = 26;
            this.txtQryFilesLocation.TextChanged += new System.EventHandler(this.txtQryFilesLocation_TextChanged);

            this.lblDatabaseName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblDatabaseName.Location = new System.Drawing.Point(7, 46);
            this.lblDatabaseName.Name = "lblDatabaseName";
            this.lblDatabaseName.Size = new System.Drawing.Size(226, 17);
            this.lblDatabaseName.Text = "Database Name:";

            this.tabControl1.Controls.Add(this.Data);
            this.tabControl1.Controls.Add(this.Grid);
            this.tabControl1.Controls.Add(this.Record);
            this.tabControl1.Controls.Add(this.SQL1);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(240, 188);
            this.tabControl1.TabIndex = 18;

            this.SQL1.Controls.Add(this.txtSQL);
            this.SQL1.Location = new System.Drawing.Point(0, 0);
            this.SQL1.Name = "SQL1";
            this.SQL1.Size = new System.Drawing.Size(232, 162);
            this.SQL1.Text = "SQL";

            this.txtSQL.AcceptsReturn = true;
            this.txtSQL.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.txtSQL.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
            this.txtSQL.Location = new System.Drawing.Point(7, 7);
            this.txtSQL.Multiline = true;
            this.txtSQL.Name = "txtSQL";
            this.txtSQL.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSQL.Size = new System.Drawing.Size(226, 155);
            this.txtSQL.TabIndex = 0;

            this.openFileDialog1.FileName = "openFileDialog1";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 188);
            this.Controls.Add(this.tabControl1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.Text = "Options";
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.Record.ResumeLayout(false);
            this.Grid.ResumeLayout(false);
            this.Data.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.SQL1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Lists the .sdf files in the database folder and preselects the one that
        /// frmMain.sDatabaseFile ends with. A missing folder lists no files.
        /// </summary>
        public frmOptions()
        {
            InitializeComponent();

            int nIdx=0;
            int nJdx=0;
            System.IO.DirectoryInfo myDir = new System.IO.DirectoryInfo(frmMain.sDatabaseFolder);
            System.IO.FileInfo[] myFi = myDir.Exists ? myDir.GetFiles("*.sdf") : new System.IO.FileInfo[0];
            this.cboDBFile.Items.Clear();
            foreach (System.IO.FileInfo fi in myFi) 
            {
                this.cboDBFile.Items.Add(fi.Name);
                // With no match the first file is preselected. The name must follow a "\", so that
                // "\db\data.sdf" does not match "a.sdf".
                if(frmMain.sDatabaseFile.EndsWith("\\"+fi.Name))
                {
                    // nIdx counts the files added so far, so it equals this item's combo index. If
                    // several names match, the last one wins.
                    nJdx=nIdx;
                }
                nIdx++;
            }
            // The handlers are already wired in InitializeComponent, so setting these controls
            // raises their change events, which write back to frmMain the same values just read.
            this.txtRowsPerPage.Text = frmMain.nRowsPerPage.ToString();
            this.chkAutoRunLastQuery.Checked = frmMain.bAutoRunLastQuery;
            this.chkAutoLastRec.Checked = frmMain.bAutoLastRec;
            this.chkAutoDate.Checked = frmMain.bAutoDate;
            this.txtSQL.Text = frmMain.sSQL;
            // Setting SelectedIndex 0 on an empty combo throws, so the selection is skipped when
            // the folder held no .sdf files.
            if(this.cboDBFile.Items.Count>0)
                this.cboDBFile.SelectedIndex=nJdx;
            this.txtQryFilesLocation.Text = frmMain.sQryFilesLocation;
            this.txtDBFolder.Text = frmMain.sDatabaseFolder;
            tabControl1.SelectedIndex=nTabIdx;
        }

        private void txtRowsPerPage_TextChanged(object sender, System.EventArgs e)
        {
            short nRows;
            // Only text that parses as a short (-32768 to 32767) is stored. For example "abc" or
            // "40000" leave frmMain.nRowsPerPage at its last good value, even though the box shows
            // the new text.
            if(this.txtRowsPerPage.Text!="" && short.TryParse(this.txtRowsPerPage.Text, out nRows)) 
                frmMain.nRowsPerPage= nRows;
        }

        private void frmOptions_Load(object sender, System.EventArgs e)
        {
        }

        private void chkAutoRunLastQuery_CheckStateChanged(object sender, System.EventArgs e)
        {
            frmMain.bAutoRunLastQuery = this.chkAutoRunLastQuery.Checked;
        }

        private void chkAutoLastRec_CheckStateChanged(object sender, System.EventArgs e)
        {
            frmMain.bAutoLastRec = this.chkAutoLastRec.Checked;
        }

        private void chkAutoDate_CheckStateChanged(object sender, System.EventArgs e)
        {
            frmMain.bAutoDate = this.chkAutoDate.Checked;
        }
        /// <summary>
        /// Write-only, and only the constructor reads nTabIdx, so the value affects the next
        /// frmOptions created, not one already open.
        /// </summary>
        public static short OptionTabIndex
        {
            set {nTabIdx=value;}
        }

        private void txtQryFilesLocation_TextChanged(object sender, System.EventArgs e)
        {
            frmMain.sQryFilesLocation = this.txtQryFilesLocation.Text;
        }

        private void txtDBFolder_TextChanged(object sender, System.EventArgs e)
        {
            // The combo list is not rebuilt when the folder changes. btnOpenDB_Click joins the new
            // folder with whatever name the combo holds.
            frmMain.sDatabaseFolder = this.txtDBFolder.Text;
        }

        /// <summary>
        /// Existence is checked and the path stored with the combo text, which may be typed.
        /// bReStart tells the caller that a new database was chosen.
        /// </summary>
        private void btnOpenDB_Click(object sender, System.EventArgs e)
        {
            // The path is folder + "\" + combo text. For example, folder "\db" and "a.sdf" give
            // "\db\a.sdf".
            if(File.Exists(frmMain.sDatabaseFolder+"\\"+this.cboDBFile.Text))
            {
                frmMain.sDatabaseFile = frmMain.sDatabaseFolder+"\\"+this.cboDBFile.Text;
                bReStart=true;
                this.Close();
            }
            else
            {
                bReStart=false;
                // Char 34 is a double quote, used to wrap the file name in the message.
                MessageBox.Show(Convert.ToChar(34)+this.cboDBFile.Text+Convert.ToChar(34)+" doesn't exist!.", "WARNING");
            }
        }
    }
}
