/*
 * Wraps a raw window handle as an IWin32Window so WinForms calls that take a window can use it;
 * the handle can be replaced later.
 */
namespace FenlaVik.Lambda.GUI {
    internal class HwndWrapper : System.Windows.Forms.IWin32Window {
        public HwndWrapper(System.IntPtr hwnd) {
            this.m_hwnd = hwnd;
        }

        public System.IntPtr Handle {
            get {
                return this.m_hwnd;
            }
            set {
                this.m_hwnd = value;
            }
        }

        private System.IntPtr m_hwnd = System.IntPtr.Zero;
    }
}
