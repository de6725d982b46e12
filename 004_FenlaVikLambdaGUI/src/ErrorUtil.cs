/*
 * Converts failures into the program's typed exceptions; for a bug, it writes the exception text
 * to a temp file, starts a crash reporter beside the executable, and exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace FenlaVik.Lambda.GUI
{
/// <summary>
/// This class provides static methods for dealing with errors.
/// </summary>
[ComVisible(false)]
public class ErrorUtil
{
	public static void Assert(bool condition)
	{
		if (!condition)
		{
			throw new LaAssertException();
		}
	}

	/// <summary>
	/// Always throws: a LaOutOfMemoryException is rethrown, a plain OutOfMemoryException is wrapped
	/// in one, and anything else becomes a LaInternalException.
	/// </summary>
	public static void HandleUnexpected(Exception ex)
	{
		if (ex is LaOutOfMemoryException)
		{
			throw ex;
		}
		else if (ex is OutOfMemoryException)
		{
			throw new LaOutOfMemoryException(ex);
		}

		throw new LaInternalException(ex);
	}


	public static void ReportBug(Exception ex)
	{
		try
		{
			string strPath = Process.GetCurrentProcess().MainModule.FileName;
			string strBugReportEXE = Path.Combine(Path.GetDirectoryName(strPath), "XCrashReport.exe");
			string strCrashInfo = Path.Combine(Path.GetTempPath(), "Rapid-Pi_CrashInfo.txt");

			StreamWriter stw = new StreamWriter(strCrashInfo);
			stw.WriteLine(ex.ToString());
			stw.Close();
		
			Process.Start(strBugReportEXE, Path.GetFileName(strPath));

			Environment.Exit(1);
		}
		catch (Exception ex2)
		{
			// If writing the file or starting the reporter fails, the error is only shown and the
			// process keeps running.
			MessageBox.Show(ex2.ToString());
		}
	}
}
}
