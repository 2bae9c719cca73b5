/*
 * Picker that shows tables with their fields in a tree and returns the user's choices through
 * public fields. The caller fills the tree with PopulateTreeView. The first field clicked sets
 * sTbl and sFld, and the second sets sFldtD and closes the form with bOK true. The caller reads
 * these fields and bOK after the form closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace PocketDB
{
    /// <summary>
    /// Summary description for frmSchema.
    /// </summary>
    public class frmSchema : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TreeView trvSchema;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Null until the first field pick. trvSchema_AfterSelect tests it to tell a first pick
        /// from a second.
        /// </summary>
        public string sTbl;
        public string sFld;
        public string sFldtD;
        public bool bCancelflag;
        public bool bOK;

        public frmSchema()
        {
            InitializeComponent();
        }
        private void frmSchema_Load(object sender, System.EventArgs e)
        {
        }

        private void trvSchema_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            string s;
            s = trvSchema.SelectedNode.FullPath;
            // FullPath joins node texts with the tree's PathSeparator, "\" by default, so only
            // field nodes contain it. For example, "Orders\Qty" gives table "Orders" and field
            // "Qty". Clicks on table nodes are ignored.
            if(s.IndexOf("\\")>0)
            {
                if(sTbl==null)
                {
                    sTbl = s.Substring(0,s.IndexOf("\\"));
                    sFld = s.Substring(s.IndexOf("\\")+1);
                    MessageBox.Show("Select Field To Display.", "DISPLAY NAME");
                    bCancelflag = false;
                }
                else
                {
                    // The second pick may lie under any table. Only its field part is kept, and
                    // sTbl stays as set by the first pick.
                    sFldtD = s.Substring(s.IndexOf("\\")+1);
                    bOK = true;
                    this.Close();
                }
            }
        }
        public void PopulateTreeView(SortedList sltTablesFields)
        {
            // SortedList enumerates in key order, so tables appear sorted. Nodes are only added,
            // so a second call adds the tables again.
            foreach (DictionaryEntry de in sltTablesFields)
            {
                string sTable = (string)de.Key;
                string sFields = (string)de.Value;
                // Each comma-separated entry must contain "|", and only the text before it is
                // shown, so "Qty|int" gives "Qty". For an entry without "|", IndexOf returns -1
                // and Substring throws.
                string[] sFls = sFields.Split(',');
                short nMax = Convert.ToInt16(sFls.GetLength(0));
                TreeNode tnSchemaTable=trvSchema.Nodes.Add(sTable);
                short nIdy;
                for(nIdy=0; nIdy<nMax; nIdy++)
                {
                    string sTemp=sFls[nIdy];
                    tnSchemaTable.Nodes.Add(sTemp.Substring(0,sTemp.IndexOf("|")));
                }
            }
        }

        /// <summary>
        /// Closing here does not set sFldtD, so it can still be null when bOK is true.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            bOK = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            bOK = false;
            this.Close();
        }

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
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.trvSchema = new System.Windows.Forms.TreeView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.trvSchema.Location = new System.Drawing.Point(0, 0);
            this.trvSchema.Name = "trvSchema";
            this.trvSchema.Size = new System.Drawing.Size(240, 152);
            this.trvSchema.TabIndex = 0;
            this.trvSchema.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvSchema_AfterSelect);

            this.btnOK.Location = new System.Drawing.Point(181, 158);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(47, 20);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            this.btnCancel.Location = new System.Drawing.Point(111, 158);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(64, 20);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 188);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.trvSchema);
            this.Menu = this.mainMenu1;
            this.Name = "frmSchema";
            this.Text = "Database Schema";
            this.Load += new System.EventHandler(this.frmSchema_Load);
            this.ResumeLayout(false);
        }
    }
}
