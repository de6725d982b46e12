using System;
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>Which of a symbol's font metrics place it (see MSymbol.CalcLayout): none (the
	/// ink is centred on the axis), the vertical ones, or the full cell</summary>
	internal enum FontMetrics
	{
		None,
		Vertical,
		Full
	}

	#region class SymbInfo
	/// <summary>Contains information about a symbol from glyphmap.config</summary>
	internal class SymbInfo
	{
		private ushort m_usCharOverlay;
		private ushort m_usChar;
		private FontInfoUtw m_fontinfo;
		private FontMetrics m_fontmetrics;

		#region Properties
		/// <summary>Main symbol character</summary>
		public ushort MainChar
		{
			get {return m_usChar;}
			set {m_usChar = value;}
		}
		/// <summary>Overlay character</summary>
		public ushort OverlayChar
		{
			get {return m_usCharOverlay;}
			set {m_usCharOverlay = value;}
		}
		/// <summary>Font to use for rendering this character</summary>
		public FontInfoUtw Font
		{
			get {return m_fontinfo;}
			set {m_fontinfo = value;}
		}
		/// <summary>When <see cref="LatexBox.Render.RespectFontMetrics"/> is <c>true</c>
		/// this flag determines which font metrics should be used to position
		/// the glyph when sizing the expression</summary>
		public FontMetrics UseFontMetrics
		{
			get {return m_fontmetrics;}
			set {m_fontmetrics = value;}
		}
		#endregion
	}
	#endregion class SymbInfo

	#region class StretchySymbInfo
	/// <summary>Contains information about a class of symbols from glyphmap.config</summary>
	internal class StretchySymbInfo
	{
		private FontInfoUtw m_fontinfo;
		private ushort m_usStartChar = 0;
		private ushort m_usFillerChar = 0;
		private ushort m_usMidChar = 0;
		private ushort m_usEndChar = 0;
		private ushort m_usStretchChar = 0;
		/// <summary>
		/// The defaults are 1 pixel of extra space and 4 pixels of extra length, stored in twips
		/// through Twips.Pixel.
		/// </summary>
		private UnscaledTw m_utwSpaceExtra = (UnscaledTw)(1.0 * Twips.Pixel);
		private UnscaledTw m_utwLengthExtra = (UnscaledTw)(4.0 * Twips.Pixel);
		/// <summary>
		/// This array is filled from the Simple child nodes in document order.
		/// </summary>
		private ushort[] m_arrSimpleGlyphs;
		private bool m_fHorizontal;


		#region Properties
		/// <summary>Font that may be used for character stretching</summary>
		public FontInfoUtw Font
		{
			get {return m_fontinfo;}
			set {m_fontinfo = value;}
		}
		/// <summary>Indicates whether symbol will stretch horizontally (TRUE)
		/// or vertically (FALSE)</summary>
		public bool Horizontal
		{
			get {return m_fHorizontal;}
			set {m_fHorizontal = value;}
		}
		/// <summary>Glyphs that are most likely to approximate the desired appearance
		/// in the absence of character stretching</summary>
		public ushort[] SimpleGlyphs
		{
			get {return m_arrSimpleGlyphs;}
			set {m_arrSimpleGlyphs = value;}
		}
		/// <summary>Character to use for stretching the given symbol</summary>
		public ushort StretchChar
		{
			get {return m_usStretchChar;}
			set {m_usStretchChar = value;}
		}
		/// <summary>Starting character to use for stretching the given symbol if the symbol
		/// is composed of 3 parts</summary>
		public ushort StartChar
		{
			get {return m_usStartChar;}
			set {m_usStartChar = value;}
		}
		/// <summary>Filler character to use for stretching the given symbol if the symbol
		/// is composed of 3 or 4 parts</summary>
		public ushort FillerChar
		{
			get {return m_usFillerChar;}
			set {m_usFillerChar = value;}
		}
		/// <summary>Middle character to use for stretching the given symbol if the symbol
		/// is composed of 4 parts</summary>
		public ushort MiddleChar
		{
			get {return m_usMidChar;}
			set {m_usMidChar = value;}
		}
		/// <summary>Ending character to use for stretching the given symbol if the symbol
		/// is composed of 3 or 4 parts</summary>
		public ushort EndChar
		{
			get {return m_usEndChar;}
			set {m_usEndChar = value;}
		}
		/// <summary>Distance to add to space allocated for stretching</summary>
		public UnscaledTw SpaceExtra
		{
			get {return m_utwSpaceExtra;}
			set {m_utwSpaceExtra = value;}
		}
		/// <summary>Distance to add to length at each step of stretching a symbol</summary>
		public UnscaledTw LengthExtra
		{
			get {return m_utwLengthExtra;}
			set {m_utwLengthExtra = value;}
		}
		#endregion
	}
	#endregion class StretchySymbInfo

	/// <summary>
	/// Class that contains a symbol map.  Configuration file is
	/// glyphmap.config found in the folder of the executable or of the DLL
	/// (see <see cref="ConfigInDllDir"/>)
	/// </summary>
	/// <remarks>The class contains a <c>Hashtable</c> for quick lookup of
	/// <c>string</c> glyph names as indices in the hashtable.</remarks>
	public class GlyphMap
	{
		/// <summary>
		/// Both tables are built together on the first lookup and reused afterwards, so later edits
		/// to the config file are not seen.
		/// </summary>
		private static Hashtable m_hashSymbs = null;
		private static Hashtable m_hashStrechySymbs = null;
		private static bool m_fAntiAliasAll = false;
		private static bool m_fConfigInDllDir = false;

		///<summary>Set to <c>true</c> to enable anti-aliased font display</summary>
		public static bool AntiAliasAll
		{
			get {return m_fAntiAliasAll;}
			set {m_fAntiAliasAll = value;}
		}

		///<summary>Set to <c>true</c> to have glyphmap.config file loaded from
		/// the directory containing the current mgd ssembly</summary>
		/// <remarks>This is for the case when the DLL that incorporates this
		/// renderer requires a specific version of glyphmap.config that needs
		/// to stay with a specific version of the DLL. The alternative (ConfigInDllDir == false)
		/// is to load the glyphmap.config from the .exe assembly that is the
		/// entry point for the exection of the managed code</remarks>
		public static bool ConfigInDllDir
		{
			get {return m_fConfigInDllDir;}
			set {m_fConfigInDllDir = value;}
		}
		#region Glyph retrieval
		internal static SymbInfo GetSymbInfo(string strSymbol)
		{
			// Every lookup calls LoadMap, which returns immediately after the first successful load.
			LoadMap();
			// Symbol names are case-sensitive keys.
			if (m_hashSymbs.Contains(strSymbol) == false)
				throw new UnknownGlyphException(strSymbol);
			return (SymbInfo)m_hashSymbs[strSymbol];
		}

		internal static StretchySymbInfo GetStretchySymbInfo(string strSymbol)
		{
			LoadMap();
			if (m_hashStrechySymbs.Contains(strSymbol) == false)
				throw new UnknownGlyphException(strSymbol);
			return (StretchySymbInfo)m_hashStrechySymbs[strSymbol];
		}
		#endregion

		#region Loading XML
		[MethodImpl(MethodImplOptions.Synchronized)]
		private static void LoadMap()
		{
			try
			{
				XmlDocument xmldoc = new XmlDocument();
				// A null resolver stops the load from fetching external DTDs or entities.
				xmldoc.XmlResolver = null;
				if ((m_hashSymbs != null) && (m_hashStrechySymbs != null))
					return;
				m_hashSymbs = new Hashtable(300);
				m_hashStrechySymbs = new Hashtable(50);
				// The path is read only during the first load, so ConfigInDllDir must be set
				// before the first lookup.
				string strPath = m_fConfigInDllDir ?
					Util.GetPathInDllFolder("glyphmap.config") :
					Util.GetPathInExeFolder("glyphmap.config");
				xmldoc.Load(strPath);
				// Whitespace nodes are dropped by default. Any other node under the root that is
				// not FontInfo, including a comment, fails the load.
				foreach (XmlNode xnode in xmldoc.DocumentElement.ChildNodes)
				{
					// IsInterned returns null for a name that matches no interned string, and that
					// case falls through to default.
					switch (String.IsInterned(xnode.Name))
					{
						case "FontInfo":
							ProcessFontNode(xnode);
							break;
						default:
							throw new GlyphMapException(xnode);
					}
				}
			}
			catch (GlyphMapException ex)
			{
				// A GlyphMapException passes through as is. Anything else, such as a missing
				// attribute or a parse error, is wrapped in one. Either way the tables are dropped,
				// so the next lookup loads again.
				m_hashSymbs = m_hashStrechySymbs = null;
				throw (ex);
			}
			catch (Exception ex)
			{
				m_hashSymbs = m_hashStrechySymbs = null;
				throw new GlyphMapException(ex);
			}
		}

		private static void ProcessFontNode(XmlNode xnodeFont)
		{
			FontInfoUtw fontinfo;
			double dSizePt;
			bool fBold = false, fItalic = false;
			GdiFont.Style style = GdiFont.Style.Regular;
			// Name and SizePt are required. If either is missing, the result is a
			// NullReferenceException, which LoadMap wraps.
			fontinfo = new FontInfoUtw(((XmlNode)xnodeFont.Attributes["Name"]).InnerText);
			if (xnodeFont.Attributes["Bold"] != null)
			{
				fBold = GetAttribBool(xnodeFont, "Bold");
			}
			if (xnodeFont.Attributes["Italic"] != null)
			{
				fItalic = GetAttribBool(xnodeFont, "Italic");
			}
			// Compute the font style
			style |= (fBold ? GdiFont.Style.Bold : GdiFont.Style.Regular);
			style |= (fItalic ? GdiFont.Style.Italic : GdiFont.Style.Regular);
			fontinfo.Style = style;
			// Font size
			dSizePt= double.Parse(((XmlNode)xnodeFont.Attributes["SizePt"]).InnerText, CultureInfo.InvariantCulture);
			// SizePt is parsed with the invariant culture, so its decimal separator is a period
			// whatever the user's locale.
			fontinfo.Size = UnscaledTw.FromPoints(dSizePt);
			// Anti-aliasing
			if (xnodeFont.Attributes["AntiAlias"] != null)
			{
				fontinfo.AntiAlias = GetAttribBool(xnodeFont, "AntiAlias");
			}
			// AntiAliasAll overrides the per-font attribute, but only for maps loaded after it is
			// set, so set it before the first lookup.
			if (m_fAntiAliasAll)
				fontinfo.AntiAlias = true;
			// Process subnodes
			foreach(XmlNode xnode in xnodeFont.ChildNodes)
			{
				switch (String.IsInterned(xnode.Name))
				{
					case "Symb":
						// Every symbol under this node shares the same fontinfo instance.
						ProcessSymbNode(xnode, fontinfo);
						break;
					case "StretchySymb":
						ProcessStretchySymbNode(xnode, fontinfo);
						break;
					default:
						throw new GlyphMapException(xnode);
				}
			}
		}

		private static void ProcessSymbNode(XmlNode xnodeSymb, FontInfoUtw fontinfo)
		{
			SymbInfo symbinfo = new SymbInfo();
			string strSymbName = ((XmlNode)xnodeSymb.Attributes["Name"]).InnerText;
			symbinfo.Font = fontinfo;
			// Char is required.
			symbinfo.MainChar = GetAttribUInt16(xnodeSymb, "Char");
			if (xnodeSymb.Attributes["Overlay"] != null)
			{
				// When Overlay is absent, OverlayChar stays 0.
				symbinfo.OverlayChar = GetAttribUInt16(xnodeSymb, "Overlay");
			}
			if (xnodeSymb.Attributes["UseFontMetrics"] != null)
			{
				// The value must exactly match a FontMetrics member name, including case.
				symbinfo.UseFontMetrics = (FontMetrics)Enum.Parse(
					typeof(FontMetrics), 
					((XmlNode)xnodeSymb.Attributes["UseFontMetrics"]).InnerText);
			}
			// A repeated Name replaces the earlier entry, so the last one in the file wins.
			m_hashSymbs[strSymbName] = symbinfo;
		}

		private static void ProcessStretchySymbNode(XmlNode xnodeSymb, FontInfoUtw fontinfo)
		{
			StretchySymbInfo symbinfo = new StretchySymbInfo();
			string strSymbName = ((XmlNode)xnodeSymb.Attributes["Type"]).InnerText;
			// The array is sized by the number of child nodes. Every child must be Simple, so the
			// array ends up completely filled.
			ushort[] arrSimpleGlyphs = new ushort[xnodeSymb.ChildNodes.Count];
			int nGlyphCount = 0;
			symbinfo.Font = fontinfo;
			symbinfo.SimpleGlyphs = arrSimpleGlyphs;
			if (xnodeSymb.Attributes["Horizontal"] != null)
				symbinfo.Horizontal = GetAttribBool(xnodeSymb, "Horizontal");
			// A symbol gives either a single Stretch character, or the required Start, Filler and
			// End with an optional Middle. Characters not given stay 0.
			if (xnodeSymb.Attributes["Stretch"] != null)
				symbinfo.StretchChar = GetAttribUInt16(xnodeSymb, "Stretch");
			else
			{
				symbinfo.StartChar = GetAttribUInt16(xnodeSymb, "Start");
				symbinfo.FillerChar = GetAttribUInt16(xnodeSymb, "Filler");
				symbinfo.EndChar = GetAttribUInt16(xnodeSymb, "End");
				if (xnodeSymb.Attributes["Middle"] != null)
					symbinfo.MiddleChar = GetAttribUInt16(xnodeSymb, "Middle");
			}
			// SpaceExtra and LenExtra are given in pixels: "2" becomes 2 * Twips.Pixel twips.
			if (xnodeSymb.Attributes["SpaceExtra"] != null)
				symbinfo.SpaceExtra = (UnscaledTw)GetAttribTwips(xnodeSymb, "SpaceExtra");
			if (xnodeSymb.Attributes["LenExtra"] != null)
				symbinfo.LengthExtra = (UnscaledTw)GetAttribTwips(xnodeSymb, "LenExtra");
			foreach (XmlNode xnodeSimple in xnodeSymb.ChildNodes)
			{
				if (xnodeSimple.Name != "Simple")
				    throw new GlyphMapException(xnodeSimple);
				arrSimpleGlyphs[nGlyphCount++] = GetAttribUInt16(xnodeSimple, "CharCode");
			}
			m_hashStrechySymbs[strSymbName] = symbinfo;
		}
		#endregion
		#region Attribute-getter helpers
		private static bool GetAttribBool(XmlNode xnode, string strAttribute)
		{
			bool f = bool.Parse(((XmlNode)xnode.Attributes[strAttribute]).InnerText);
			return f;
		}
        private static ushort GetAttribUInt16(XmlNode xnode, string strAttribute)
        {
			// Codes are hexadecimal, with no 0x prefix or sign: "41" gives 65. Values above FFFF
			// overflow and fail the load.
			ushort us = ushort.Parse(((XmlNode)xnode.Attributes[strAttribute]).InnerText,
				NumberStyles.HexNumber);
			return us;
        }
		private static double GetAttribTwips(XmlNode xnode, string strAttribute)
		{
			// The attribute is a pixel count, parsed with the invariant culture and converted
			// through Twips.Pixel.
			double dTwips = Twips.Pixel * double.Parse(((XmlNode)xnode.Attributes[strAttribute]).InnerText,
				CultureInfo.InvariantCulture);
			return dTwips;
		}
		#endregion
	}
}
