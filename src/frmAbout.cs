/*
 * Shows an about dialog whose labels are laid out in InitializeComponent. On Load, the version,
 * customer name and license number labels are filled from the public static strings, so callers
 * must set those strings before the form loads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PocketDB
{
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label lblCustomerName;
		public System.Windows.Forms.Label lblProgramName;
		private System.Windows.Forms.Label lblLicenseNumber;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// These static values are shared by every instance and are read only in frmAbout_Load.
		/// </summary>
		public static string sVersion;
		public static string sCustomerName;
		public static string sLicenseNumber;

		#region Windows Form Designer generated code
		/// <summary>
		/// Disposes the designer container when disposing is true, then lets the base form release
		/// its own resources.
		/// </summary>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblProgramName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblCompany = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.lblCustomerName = new System.Windows.Forms.Label();
			this.lblLicenseNumber = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(19, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 64);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// lblProgramName
			// 
			this.lblProgramName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			this.lblProgramName.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lblProgramName.Location = new System.Drawing.Point(68, 10);
			this.lblProgramName.Name = "lblProgramName";
			this.lblProgramName.Size = new System.Drawing.Size(169, 32);
			this.lblProgramName.Text = "Pocket DB";
			this.lblProgramName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblVersion
			// 
			this.lblVersion.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lblVersion.Location = new System.Drawing.Point(68, 42);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(169, 25);
			this.lblVersion.Text = "Version";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.label3.Location = new System.Drawing.Point(1, 69);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(237, 17);
			this.label3.Text = "Designed For WM5 Square Screen Devices";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblCompany
			// 
			this.lblCompany.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblCompany.ForeColor = System.Drawing.Color.Green;
			this.lblCompany.Location = new System.Drawing.Point(1, 90);
			this.lblCompany.Name = "lblCompany";
			this.lblCompany.Size = new System.Drawing.Size(238, 17);
			this.lblCompany.Text = "Contoso Mobile Works";
			this.lblCompany.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label5.ForeColor = System.Drawing.Color.Green;
			this.label5.Location = new System.Drawing.Point(1, 126);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(238, 17);
			this.label5.Text = "info@contoso-mobile.example";
			this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label6.ForeColor = System.Drawing.Color.Green;
			this.label6.Location = new System.Drawing.Point(1, 110);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(238, 17);
			this.label6.Text = "www.contoso-mobile.example";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblCustomerName
			// 
			this.lblCustomerName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblCustomerName.ForeColor = System.Drawing.Color.Purple;
			this.lblCustomerName.Location = new System.Drawing.Point(80, 154);
			this.lblCustomerName.Name = "lblCustomerName";
			this.lblCustomerName.Size = new System.Drawing.Size(158, 17);
			this.lblCustomerName.Text = "Sample User";
			// 
			// lblLicenseNumber
			// 
			this.lblLicenseNumber.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblLicenseNumber.ForeColor = System.Drawing.Color.Purple;
			this.lblLicenseNumber.Location = new System.Drawing.Point(80, 171);
			this.lblLicenseNumber.Name = "lblLicenseNumber";
			this.lblLicenseNumber.Size = new System.Drawing.Size(158, 17);
			this.lblLicenseNumber.Text = "License Number";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label1.ForeColor = System.Drawing.Color.Green;
			this.label1.Location = new System.Drawing.Point(3, 154);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 17);
			this.label1.Text = "Registered to:";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label2.ForeColor = System.Drawing.Color.Green;
			this.label2.Location = new System.Drawing.Point(3, 171);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 17);
			this.label2.Text = "Serial Number:";
			// 
			// frmAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 188);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblLicenseNumber);
			this.Controls.Add(this.lblCustomerName);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.lblCompany);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblProgramName);
			this.Controls.Add(this.pictureBox1);
			this.Menu = this.mainMenu1;
			this.Name = "frmAbout";
			this.Text = "About Pocket DB";
			this.Load += new System.EventHandler(this.frmAbout_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public frmAbout()
		{
			InitializeComponent();
		}

		private void frmAbout_Load(object sender, System.EventArgs e)
		{
			// Appends to the current label text rather than replacing it, so a version of "2.1"
			// shows "Version 2.1"; a null version leaves a trailing space.
			lblVersion.Text = lblVersion.Text +  " " + sVersion;
			lblCustomerName.Text = sCustomerName;
			lblLicenseNumber.Text = sLicenseNumber;
		}
	}
}
