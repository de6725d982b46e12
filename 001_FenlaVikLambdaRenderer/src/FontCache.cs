using System.Collections;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>Hash table of <see cref="GdiFont"/> objects indexed by
	/// <see cref="FontInfoTw"/> objects</summary>
	/// <remarks>There is one font cache</remarks>
	public class FontCache
	{
		///<summary>Gets a system font corresponding with the given description</summary>
		/// <param name ="fontinfo">font description</param>
		/// <returns>The cached or newly created font</returns>
		public static GdiFont GetFont(FontInfoTw fontinfo)
		{
			GdiFont font;
			// Keys compare by name, style, anti-aliasing and size. Entries are never removed, so
			// each distinct description keeps its font handle for the life of the process.
			if (m_hashFonts.ContainsKey(fontinfo))
			{
				font = (GdiFont)m_hashFonts[fontinfo];
			}
			else
			{
				font = new GdiFont(fontinfo);
				m_hashFonts[fontinfo] = font;
			}
			return font;
		}

		private static Hashtable m_hashFonts = new Hashtable(50);
	}
}
