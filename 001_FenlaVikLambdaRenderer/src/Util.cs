/*
 * Small static helpers that build a file path beside the running executable or beside this
 * assembly, and pack a color into an integer.
 */
using System.Diagnostics;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// some misc. utilities
	/// </summary>
	public class Util
	{
		static public string GetPathInExeFolder(string strFileName)
		{
			string strPath = Process.GetCurrentProcess().MainModule.FileName;
			return System.IO.Path.Combine(
				System.IO.Path.GetDirectoryName(strPath),
				strFileName);
		}

        static public string GetPathInDllFolder(string strFileName)
        {
            // This takes the folder of the assembly holding this code, which can differ from the
            // executable's folder used above.
            string strPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            return System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(strPath), strFileName);
        }

		static public int ToRGB(System.Drawing.Color col)
		{
			// Red fills the low byte, green the next and blue the third, so R 1, G 2, B 3 gives
			// 0x030201; alpha is dropped.
			int nValue = col.R + (col.G << 8) + (col.B << 16);
			return nValue;
		}
	}
}
