using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenlaVik.Lambda.GUI
{
/// <summary>
/// Helpful static functions. Eventually many of the routines will
///  be moved to their own classes.
/// </summary>
[ComVisible(false)]
public class MiscUtil
{
	/// <summary>
	/// Open the URL in the default web browser.
	/// </summary>
	public static void OpenURL(string strURL)
	{
		ProcessStartInfo psi;
		psi = new ProcessStartInfo(strURL);
		// With UseShellExecute the string is opened by its registered handler, so a URL goes to
		// the default browser.
		psi.UseShellExecute = true;
		Process.Start(psi);
	}


	public static void ShowError(string strErrorMsg)
	{
		// The title comes from the "strTitle" resource; the box has only an OK button and a
		// warning icon.
		MessageBox.Show(strErrorMsg, Resources.GetString("strTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}

}
}
