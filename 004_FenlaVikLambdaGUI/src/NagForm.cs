/*
 * Shows the evaluation reminder in one of two states, chosen once in the constructor from the
 * licence's day and period. While running, the snooze list is filled from SnoozeBy, and SnoozeTime
 * maps the chosen entry to a span. Once expired, the snooze controls and OK are hidden. The
 * licence button reports any exception from the licence manager rather than letting it leave the
 * click handler.
 */
using System;
using System.Windows.Forms;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// Reminds the user of the evaluation. While days remain, OK snoozes the reminder by the
	/// chosen time; once the period is over only Close is offered. In both states the user can
	/// start the licence manager.
	/// </summary>
	internal class NagForm : ModalDialogBox
	{
		// Indexed by SnoozeBy, whose members take the values 0 to 6 in this order.
		private static readonly TimeSpan[] s_arrSnooze = {
			TimeSpan.FromHours(1),
			TimeSpan.FromDays(1),
			TimeSpan.FromDays(2),
			TimeSpan.FromDays(3),
			TimeSpan.FromDays(5),
			TimeSpan.FromDays(7),
			TimeSpan.FromDays(10)
		};

		private System.Windows.Forms.Label m_lblDay;
		private System.Windows.Forms.Label m_lblSnooze;
		private System.Windows.Forms.ComboBox m_cmbSnooze;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnClose;
		private System.Windows.Forms.Button m_btnLicense;

		public NagForm(LicenseInfo li)
		{
			InitializeComponent();

			// Day 31 of a 30-day period counts as expired, while day 30 of 30 still offers a
			// snooze.
			if (li.EvalDay > li.EvalPeriod)
			{
				m_lblDay.Text = String.Format(Resources.GetString("strNag_Expired"), li.EvalPeriod);
				m_lblSnooze.Visible = false;
				m_cmbSnooze.Visible = false;
				m_btnOK.Visible = false;
			}
			else
			{
				m_lblDay.Text = String.Format(Resources.GetString("strNag_Day"), li.EvalDay, li.EvalPeriod);
				// Enum.GetValues returns the members ordered by value, so each list index equals
				// its SnoozeBy value and its index in s_arrSnooze.
				foreach (SnoozeBy sb in Enum.GetValues(typeof(SnoozeBy)))
					m_cmbSnooze.Items.Add(Resources.GetString("strSnoozeBy_" + sb.ToString()));
				m_cmbSnooze.SelectedIndex = (int)SnoozeBy.OneDay;
			}
		}

		/// <summary>
		/// The time chosen for the next reminder, measured from when the user chose OK.
		/// </summary>
		public TimeSpan SnoozeTime
		{
			get { return s_arrSnooze[m_cmbSnooze.SelectedIndex]; }
		}

		// The licence manager runs on its own; the reminder stays open.
		private void OnLicense(object sender, EventArgs e)
		{
			try
			{
				LicenseHelper.RunLicenseManager();
			}
			catch (Exception exp)
			{
				ErrorUtil.ReportBug(exp);
			}
		}

		private void InitializeComponent()
		{
			this.m_lblDay = new System.Windows.Forms.Label();
			this.m_lblSnooze = new System.Windows.Forms.Label();
			this.m_cmbSnooze = new System.Windows.Forms.ComboBox();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnClose = new System.Windows.Forms.Button();
			this.m_btnLicense = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblDay
			// 
			this.m_lblDay.Location = new System.Drawing.Point(8, 8);
			this.m_lblDay.Name = "m_lblDay";
			this.m_lblDay.Size = new System.Drawing.Size(304, 32);
			// 
			// m_lblSnooze
			// 
			this.m_lblSnooze.Location = new System.Drawing.Point(8, 51);
			this.m_lblSnooze.Name = "m_lblSnooze";
			this.m_lblSnooze.Size = new System.Drawing.Size(140, 16);
			this.m_lblSnooze.Text = Resources.GetString("strNag_Snooze");
			// 
			// m_cmbSnooze
			// 
			this.m_cmbSnooze.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbSnooze.Location = new System.Drawing.Point(152, 48);
			this.m_cmbSnooze.Name = "m_cmbSnooze";
			this.m_cmbSnooze.Size = new System.Drawing.Size(160, 21);
			this.m_cmbSnooze.TabIndex = 0;
			// 
			// m_btnOK
			// 
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(156, 80);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(75, 23);
			this.m_btnOK.TabIndex = 1;
			this.m_btnOK.Text = Resources.GetString("strOK");
			// 
			// m_btnClose
			// 
			this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnClose.Location = new System.Drawing.Point(237, 80);
			this.m_btnClose.Name = "m_btnClose";
			this.m_btnClose.Size = new System.Drawing.Size(75, 23);
			this.m_btnClose.TabIndex = 2;
			this.m_btnClose.Text = Resources.GetString("strClose");
			// 
			// m_btnLicense
			// 
			this.m_btnLicense.Location = new System.Drawing.Point(8, 80);
			this.m_btnLicense.Name = "m_btnLicense";
			this.m_btnLicense.Size = new System.Drawing.Size(100, 23);
			this.m_btnLicense.TabIndex = 3;
			this.m_btnLicense.Text = Resources.GetString("strNag_License");
			this.m_btnLicense.Click += new System.EventHandler(this.OnLicense);
			// 
			// NagForm
			// 
			this.AcceptButton = this.m_btnOK;
			this.CancelButton = this.m_btnClose;
			this.ClientSize = new System.Drawing.Size(320, 112);
			this.Controls.Add(this.m_lblDay);
			this.Controls.Add(this.m_lblSnooze);
			this.Controls.Add(this.m_cmbSnooze);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnClose);
			this.Controls.Add(this.m_btnLicense);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NagForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Resources.GetString("strTitle");
			this.ResumeLayout(false);
		}
	}
}
