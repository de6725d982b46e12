/*
 * Declares user32 functions for finding a window's owner and for enabling, disabling or querying a
 * window. GW_OWNER is the GetWindow command that returns the owner.
 */
using System;
using System.Runtime.InteropServices;

namespace FenlaVik.Lambda.GUI
{
    /// <summary>
    /// Win32 window API imports.
    /// </summary>
    public class Win32
    {
        internal const int GW_OWNER = 4;

        [DllImport("user32", CharSet = CharSet.Auto)]
        internal extern static IntPtr GetWindow(IntPtr hwnd, int wCmd);

        [DllImport("user32", CharSet = CharSet.Auto)]
        internal extern static int EnableWindow(IntPtr hwnd, int fEnable);

        [DllImport("user32", CharSet = CharSet.Auto)]
        internal extern static int IsWindowEnabled(IntPtr hwnd);
    }
}
