/*
 * Shows read-only rich text, loaded from an embedded RTF resource, inside a borderless, docked
 * RichTextBox made to look like label text. Whenever the inner box is entered or its selection
 * moves, the handlers collapse the selection to position 0 and hide the caret, so no selection
 * stays visible. Clicked links are opened through MiscUtil.OpenURL.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MiscUtil = FenlaVik.Lambda.GUI.MiscUtil;

namespace FenlaVik.Lambda.GUI
{
    /// <summary>
    /// Read-only rich text label backed by RichTextBox.
    /// RTF is specified via the RtfResource property.
    /// </summary>
    class RichTextLabel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// This Win32 call hides the inner box's caret after each selection reset.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);
        private System.Windows.Forms.RichTextBox m_richtxtLabel;

        private System.ComponentModel.Container components = null;
        private string m_strRtfResource = null;

        public RichTextLabel()
        {
            // the label itself is not selectable
            SetStyle(ControlStyles.Selectable, false);

            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        public string RtfResource
        {
            get { return m_strRtfResource; }
            set
            {
                // Null clears the text and the stored name without any resource lookup.
                if(value == null)
                {
                    m_richtxtLabel.Rtf = "";
                    m_strRtfResource = null;
                    return;
                }

                System.Reflection.Assembly asm = this.GetType().Assembly;
                // The value must be a full manifest resource name of this assembly. A missing one
                // throws before any state changes, so the previous text and name stay in place.
                System.IO.Stream stream = asm.GetManifestResourceStream(value);
                if(stream == null)
                    throw new ArgumentException("RTF resource '" + value + "' doesn't exist.");

                m_strRtfResource = value;

                m_richtxtLabel.LoadFile(stream, RichTextBoxStreamType.RichText);
                stream.Close();
            }
        }

        private void InitializeComponent()
        {
            this.m_richtxtLabel = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // m_richtxtLabel
            // 
            this.m_richtxtLabel.BackColor = System.Drawing.SystemColors.Control;
            this.m_richtxtLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_richtxtLabel.CausesValidation = false;
            this.m_richtxtLabel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_richtxtLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_richtxtLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_richtxtLabel.Location = new System.Drawing.Point(0, 0);
            this.m_richtxtLabel.Name = "m_richtxtLabel";
            this.m_richtxtLabel.ReadOnly = true;
            this.m_richtxtLabel.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.m_richtxtLabel.Size = new System.Drawing.Size(160, 24);
            this.m_richtxtLabel.TabIndex = 0;
            this.m_richtxtLabel.TabStop = false;
            this.m_richtxtLabel.Text = "";
            this.m_richtxtLabel.LinkClicked += new LinkClickedEventHandler(OnLinkClicked);
            this.m_richtxtLabel.SelectionChanged += new EventHandler(OnLabelSelChanged);
            this.m_richtxtLabel.Enter += new EventHandler(OnLabelEnter);
            // 
            // RichTextLabel
            // 
            this.Controls.Add(this.m_richtxtLabel);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "RichTextLabel";
            this.Size = new System.Drawing.Size(160, 24);
            this.ResumeLayout(false);
        }

        private void OnLinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                MiscUtil.OpenURL(e.LinkText);
            } catch(Exception ex)
            {
                // A failure to open the link is reported rather than thrown out of the event
                // handler.
                ErrorUtil.ReportBug(ex);
            }
        }

        private void OnLabelEnter(object sender, EventArgs e)
        {
            try
            {
                m_richtxtLabel.SelectionStart = 0;
                m_richtxtLabel.SelectionLength = 0;
                HideCaret(m_richtxtLabel.Handle);
            } catch(Exception ex)
            {
                ErrorUtil.ReportBug(ex);
            }
        }

        private void OnLabelSelChanged(object sender, EventArgs e)
        {
            try
            {
                m_richtxtLabel.SelectionStart = 0;
                m_richtxtLabel.SelectionLength = 0;
                HideCaret(m_richtxtLabel.Handle);
            } catch(Exception ex)
            {
                ErrorUtil.ReportBug(ex);
            }
        }
    }
}
