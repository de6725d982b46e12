/*
 * Shows a version line filled from VersionInfo, and a licence label that the base leaves empty for
 * derived forms to fill. OK is both the accept and the cancel button, so Enter and Escape both
 * close the box.
 */
using System;
using System.Windows.Forms;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// The About box: version name, version and build number. The derived forms fill the licence
	/// line.
	/// </summary>
	internal class AboutFormBase : ModalDialogBox
	{
		private System.Windows.Forms.Label m_lblVersion;
		protected System.Windows.Forms.Label m_lblLicense;
		private System.Windows.Forms.Button m_btnOK;

		public AboutFormBase(VersionInfo vi)
		{
			InitializeComponent();

			m_lblVersion.Text = String.Format(Resources.GetString("strAbout_Version"), vi.VersionName, vi.Version, vi.BuildNumber);
		}

		private void InitializeComponent()
		{
			this.m_lblVersion = new System.Windows.Forms.Label();
			this.m_lblLicense = new System.Windows.Forms.Label();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblVersion
			// 
			this.m_lblVersion.Location = new System.Drawing.Point(8, 8);
			this.m_lblVersion.Name = "m_lblVersion";
			this.m_lblVersion.Size = new System.Drawing.Size(304, 16);
			// 
			// m_lblLicense
			// 
			this.m_lblLicense.Location = new System.Drawing.Point(8, 32);
			this.m_lblLicense.Name = "m_lblLicense";
			this.m_lblLicense.Size = new System.Drawing.Size(304, 48);
			// 
			// m_btnOK
			// 
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(237, 88);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(75, 23);
			this.m_btnOK.TabIndex = 0;
			this.m_btnOK.Text = Resources.GetString("strOK");
			// 
			// AboutFormBase
			// 
			this.AcceptButton = this.m_btnOK;
			this.CancelButton = this.m_btnOK;
			this.ClientSize = new System.Drawing.Size(320, 120);
			this.Controls.Add(this.m_lblVersion);
			this.Controls.Add(this.m_lblLicense);
			this.Controls.Add(this.m_btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutFormBase";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Resources.GetString("strAbout_Title");
			this.ResumeLayout(false);
		}
	}
}
