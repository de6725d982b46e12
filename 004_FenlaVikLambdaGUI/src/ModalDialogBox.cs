using System;
using System.Windows.Forms;

using FenlaVik;

namespace FenlaVik.Lambda.GUI
{
    /// <summary>
    /// This class represents an Modal Dialog Box of WinForms, it disables the owner window
    /// while the dialog is shown modally and re-enables it when the dialog closes.
    /// </summary>
    internal class ModalDialogBox : System.Windows.Forms.Form
    {
        // Owner window which will be disabled when this window is displayed (Modal)
        IntPtr m_hwndOwner = IntPtr.Zero;

        // Constructor
        public ModalDialogBox()
        {
            try
            {
                // Load does the owner disabling and Closed undoes it, so the two handlers work as
                // a pair.
                this.Load += new EventHandler(Form_Load);
                this.Closed += new EventHandler(Form_Closed);
            }
            catch (Exception e)
            {
                ErrorUtil.ReportBug(e);
            }
        }

        // Form Load event
        public void Form_Load(Object sender, EventArgs e)
        {
            // Clearing the handle first keeps a value from an earlier showing from being
            // re-enabled after a non-modal one.
            try
            {
                // Set the Owner to NULL
                m_hwndOwner = IntPtr.Zero;

                // Handle Modal Dialogs specially
                if (this.Modal)
                {
                    // Get and Verify the owner window
                    m_hwndOwner = Win32.GetWindow(this.Handle, Win32.GW_OWNER);
                    // An owner that is already disabled is dropped, so Form_Closed will not enable
                    // a window this dialog never disabled; only an owner this form turned off is
                    // turned back on.
                    if (m_hwndOwner != IntPtr.Zero && Win32.IsWindowEnabled(m_hwndOwner) == 0)
                        m_hwndOwner = IntPtr.Zero;

                    // Set this window as a modal window, by disabling it's owner
                    if (m_hwndOwner != IntPtr.Zero)
                        Win32.EnableWindow(m_hwndOwner, 0);
                }
            }
            catch (Exception f)
            {
                ErrorUtil.ReportBug(f);
            }
        }

        // Form Closed event
        public void Form_Closed(Object sender, EventArgs e)
        {
            // Runs only when Form_Load recorded an owner, which happens only for a modal showing
            // with an enabled owner; otherwise the handle stays zero and nothing is re-enabled.
            try
            {
                // Recover from Modal by re-enabling it's owner
                if (m_hwndOwner != IntPtr.Zero)
                    Win32.EnableWindow(m_hwndOwner, 1);
            }
            catch (Exception f)
            {
                ErrorUtil.ReportBug(f);
            }
        }
    }
}
