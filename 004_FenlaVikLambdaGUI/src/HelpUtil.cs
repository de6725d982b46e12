using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace FenlaVik.Lambda.GUI
{
/// <summary>
/// This class provides help functionality.
/// </summary>
internal class HelpUtil
{
	/// <summary>
	/// Static constructor for HelpUtil.
	/// </summary>
	static HelpUtil()
	{
		// If building the help path fails, the error goes to the crash reporter and m_strHelpPath
		// stays null.
		try
		{
			string strAssemblyPath = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
			m_strHelpPath = Path.Combine(Path.GetDirectoryName(strAssemblyPath), "UserGuide.chm");
		}
		catch (Exception ex)
		{
			ErrorUtil.ReportBug(ex);
		}
	}

	/// <summary>
	/// ALinks are packed two bytes per char first; for example, the bytes 0x41 0x42 become the
	/// single char 0x4241.
	/// </summary>
	public static void ShowTopic(Form formParent, string strALink)
	{
		// Note: we use linking by ALink at this point. PDL topic crossreference links are stored in ALink fields.
		Help.ShowHelp(formParent, m_strHelpPath, HelpNavigator.AssociateIndex, ToAsciiString(strALink));
	}


	/// <summary>
	/// Convert a string that may contain characters > 255 to an (ascii) string
	///  where the low byte contains the first byte of the coded character and
	///  the high byte contains the second byte of the coded character.
	/// The HTML Help control expects ALink strings to be coded this way.
	/// </summary>
	private static string ToAsciiString(string strToConvert)
	{
		// Convert the string to an array of bytes in windows code page 1252
		//  (Western European -- should include accented characters)
		byte[] anUnicodeBuffer = Encoding.GetEncoding(1252).GetBytes(strToConvert);

		// start with empty string
		StringBuilder strbResult = new StringBuilder();


		// For each 2-byte pair in the byte array
		for (int nOut = 0; nOut < (anUnicodeBuffer.Length + 1) / 2; nOut++)
		{
			// Put the first byte in the low byte, and the second (if there is one)
			//  in the high byte, then store the result in the string using the
			//  standard windows ASCII code page (ANSI_CHARSET, windows code page 1252)
			int wc = anUnicodeBuffer[nOut * 2];
			// An odd byte count leaves the last byte alone, so 3 bytes give 2 chars and the second
			// holds only the third byte.
			if ((2 * nOut + 1) < anUnicodeBuffer.Length)
			{
				wc += 256 * anUnicodeBuffer[2 * nOut + 1];
			}

			// The result has half as many chars as the code page 1252 bytes, rounded up.
			strbResult.Append((char)wc);
		}

		return strbResult.ToString();
	}


	private static string m_strHelpPath;
}

}
