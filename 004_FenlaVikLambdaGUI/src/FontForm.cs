/*
 * Lists the installed font family names in a drop-down, next to a size box limited to 1 to 500.
 * FontName and FontSize read and write those two controls.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// Lets the user choose the equation's font from the installed fonts, and its size.
	/// </summary>
	internal class FontForm : ModalDialogBox
	{
		private System.Windows.Forms.Label m_lblFont;
		private System.Windows.Forms.ComboBox m_cmbFont;
		private System.Windows.Forms.Label m_lblSize;
		private System.Windows.Forms.NumericUpDown m_numSize;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Button m_btnCancel;

		// The name given in; it is kept when it is not among the installed fonts and the user
		// picks none.
		private string m_strFontName;

		public FontForm()
		{
			InitializeComponent();

			using (InstalledFontCollection fonts = new InstalledFontCollection())
			{
				foreach (FontFamily ff in fonts.Families)
					m_cmbFont.Items.Add(ff.Name);
			}
		}

		public string FontName
		{
			get
			{
				// A name that FindStringExact did not find leaves no selection, so the name given
				// in is returned unchanged.
				if (m_cmbFont.SelectedIndex < 0)
					return m_strFontName;
				return (string)m_cmbFont.SelectedItem;
			}
			set
			{
				m_strFontName = value;
				m_cmbFont.SelectedIndex = m_cmbFont.FindStringExact(value);
			}
		}

		public int FontSize
		{
			get { return (int)m_numSize.Value; }
			// NumericUpDown throws for any value outside its range of 1 to 500.
			set { m_numSize.Value = value; }
		}

		private void InitializeComponent()
		{
			this.m_lblFont = new System.Windows.Forms.Label();
			this.m_cmbFont = new System.Windows.Forms.ComboBox();
			this.m_lblSize = new System.Windows.Forms.Label();
			this.m_numSize = new System.Windows.Forms.NumericUpDown();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblFont
			// 
			this.m_lblFont.Location = new System.Drawing.Point(8, 8);
			this.m_lblFont.Name = "m_lblFont";
			this.m_lblFont.Size = new System.Drawing.Size(200, 16);
			this.m_lblFont.Text = Resources.GetString("strFont_Name");
			// 
			// m_cmbFont
			// 
			this.m_cmbFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbFont.Location = new System.Drawing.Point(8, 26);
			this.m_cmbFont.Name = "m_cmbFont";
			this.m_cmbFont.Size = new System.Drawing.Size(200, 21);
			this.m_cmbFont.TabIndex = 0;
			// 
			// m_lblSize
			// 
			this.m_lblSize.Location = new System.Drawing.Point(216, 8);
			this.m_lblSize.Name = "m_lblSize";
			this.m_lblSize.Size = new System.Drawing.Size(64, 16);
			this.m_lblSize.Text = Resources.GetString("strFont_Size");
			// 
			// m_numSize
			// 
			this.m_numSize.Location = new System.Drawing.Point(216, 26);
			this.m_numSize.Minimum = 1;
			this.m_numSize.Maximum = 500;
			this.m_numSize.Name = "m_numSize";
			this.m_numSize.Size = new System.Drawing.Size(64, 20);
			this.m_numSize.TabIndex = 1;
			// 
			// m_btnOK
			// 
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(124, 60);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(75, 23);
			this.m_btnOK.TabIndex = 2;
			this.m_btnOK.Text = Resources.GetString("strOK");
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(205, 60);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 3;
			this.m_btnCancel.Text = Resources.GetString("strCancel");
			// 
			// FontForm
			// 
			this.AcceptButton = this.m_btnOK;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(288, 92);
			this.Controls.Add(this.m_lblFont);
			this.Controls.Add(this.m_cmbFont);
			this.Controls.Add(this.m_lblSize);
			this.Controls.Add(this.m_numSize);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FontForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Resources.GetString("strFont_Title");
			this.ResumeLayout(false);
		}
	}
}
