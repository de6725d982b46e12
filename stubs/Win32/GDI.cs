// Stand-in for Windows GDI, User and Kernel (gdi32, user32, kernel32): device contexts, mapping
// modes, fonts, glyph metrics and drawing of text and rectangles, done over System.Drawing
// (libgdiplus under Mono). Only the functions the renderer calls are here.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace Win32
{
	/// <summary>The state GDI keeps for one device context</summary>
	internal class DeviceContext
	{
		/// <summary>For a DC made here: the Graphics whose GetHdc gave the handle, its bitmap and
		/// the Graphics drawn on (over the bitmap selected into the DC)</summary>
		public Graphics m_graphicsHandle;
		public Bitmap m_bitmap;
		public Graphics m_graphicsSurface;
		public bool m_fOwn;

		public MappingModes m_mode = MappingModes.MM_TEXT;
		public int m_nWindowX = 1, m_nWindowY = 1, m_nViewportX = 1, m_nViewportY = 1;
		public BackgroundMode m_bkmode = BackgroundMode.OPAQUE;
		public int m_nTextColor = 0;
		public int m_nTextAlign = TextAlignModes.TA_LEFT + TextAlignModes.TA_TOP;
		public IntPtr m_hFont = IntPtr.Zero, m_hBrush = IntPtr.Zero, m_hPen = IntPtr.Zero, m_hBitmap = IntPtr.Zero;

		/// <summary>Device pixels per logical unit; MM_TEXT maps one to one</summary>
		public double ScaleX
		{
			get {return m_mode == MappingModes.MM_TEXT ? 1.0 : (double)m_nViewportX / m_nWindowX;}
		}
		public double ScaleY
		{
			get {return m_mode == MappingModes.MM_TEXT ? 1.0 : (double)m_nViewportY / m_nWindowY;}
		}
	}

	/// <summary>A font object: the LOGFONT and what it resolves to</summary>
	internal class FontObject
	{
		public LOGFONT m_lf;
		public string m_strFace;
		public FontStyle m_style;
		public bool m_fAntiAlias;
		/// <summary>The Windows "Symbol" face: its codes go through the Symbol encoding</summary>
		public bool m_fSymbol;
	}

	/// <summary>Where a glyph's ink lies, in device pixels from the pen origin on the baseline</summary>
	internal class GlyphInk
	{
		public int m_nLeft, m_nTop, m_nWidth, m_nHeight;
		public double m_dAdvance;
		/// <summary>From the top of the drawn line down to the baseline</summary>
		public int m_nBaseline;
	}

	public class GDI
	{
		private const int ERROR_INVALID_HANDLE = 6;
		private const int ERROR_INVALID_PARAMETER = 87;
		/// <summary>The screen the stand-in's own DCs stand for</summary>
		private const int c_nScreenWidth = 1920, c_nScreenHeight = 1080, c_nScreenDpi = 96;

		internal static readonly object s_lock = new object();
		private static Hashtable s_hashDCs = new Hashtable();
		private static Hashtable s_hashObjects = new Hashtable();
		private static long s_nNextObject = 0x100;
		private static IntPtr s_hNullBrush = IntPtr.Zero;
		private static Hashtable s_hashFonts = new Hashtable();
		private static Hashtable s_hashInk = new Hashtable();
		private static StringFormat s_format;
		private static Graphics s_graphicsMeasure = Graphics.FromImage(new Bitmap(1, 1));

		/// <summary>Windows-1252 characters for the bytes 0x80 to 0x9F; the other bytes are
		/// Latin-1</summary>
		private const string c_strCp1252 =
			"\u20AC\u0081\u201A\u0192\u201E\u2026\u2020\u2021\u02C6\u2030\u0160\u2039\u0152\u008D\u017D\u008F" +
			"\u0090\u2018\u2019\u201C\u201D\u2022\u2013\u2014\u02DC\u2122\u0161\u203A\u0153\u009D\u017E\u0178";
		/// <summary>The Symbol encoding, codes 0x20 to 0xFF; undefined codes keep their own value</summary>
		private const string c_strSymbol =
			" !\u2200#\u2203%&\u220B()\u2217+,\u2212./" +
			"0123456789:;<=>?" +
			"\u2245\u0391\u0392\u03A7\u0394\u0395\u03A6\u0393\u0397\u0399\u03D1\u039A\u039B\u039C\u039D\u039F" +
			"\u03A0\u0398\u03A1\u03A3\u03A4\u03A5\u03C2\u03A9\u039E\u03A8\u0396[\u2234]\u22A5_" +
			"\u203E\u03B1\u03B2\u03C7\u03B4\u03B5\u03C6\u03B3\u03B7\u03B9\u03D5\u03BA\u03BB\u03BC\u03BD\u03BF" +
			"\u03C0\u03B8\u03C1\u03C3\u03C4\u03C5\u03D6\u03C9\u03BE\u03C8\u03B6{|}\u223C\u007F" +
			"\u0080\u0081\u0082\u0083\u0084\u0085\u0086\u0087\u0088\u0089\u008A\u008B\u008C\u008D\u008E\u008F" +
			"\u0090\u0091\u0092\u0093\u0094\u0095\u0096\u0097\u0098\u0099\u009A\u009B\u009C\u009D\u009E\u009F" +
			"\u20AC\u03D2\u2032\u2264\u2044\u221E\u0192\u2663\u2666\u2665\u2660\u2194\u2190\u2191\u2192\u2193" +
			"\u00B0\u00B1\u2033\u2265\u00D7\u221D\u2202\u2022\u00F7\u2260\u2261\u2248\u2026\u23D0\u23AF\u21B5" +
			"\u2135\u2111\u211C\u2118\u2297\u2295\u2205\u2229\u222A\u2283\u2287\u2284\u2282\u2286\u2208\u2209" +
			"\u2220\u2207\u00AE\u00A9\u2122\u220F\u221A\u22C5\u00AC\u2227\u2228\u21D4\u21D0\u21D1\u21D2\u21D3" +
			"\u25CA\u27E8\u00AE\u00A9\u2122\u2211\u239B\u239C\u239D\u23A1\u23A2\u23A3\u23A7\u23A8\u23A9\u23AA" +
			"\u00F0\u27E9\u222B\u2320\u23AE\u2321\u239E\u239F\u23A0\u23A4\u23A5\u23A6\u23AB\u23AC\u23AD\u00FF";

		static GDI()
		{
			// Typographic: no padding around the text, and a space still has its advance.
			s_format = (StringFormat)StringFormat.GenericTypographic.Clone();
			s_format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		}

		#region Handles
		internal static IntPtr NewDC()
		{
			// The handle is what Graphics.GetHdc gives for a bitmap's Graphics, so System.Drawing
			// accepts it (Graphics.FromHdc, a Metafile's reference DC). It is released at once,
			// because Graphics refuses to be finalized while its HDC is out; the Graphics is kept
			// alive with the DC, which keeps the handle valid.
			DeviceContext dc = new DeviceContext();
			dc.m_fOwn = true;
			dc.m_bitmap = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
			dc.m_graphicsHandle = Graphics.FromImage(dc.m_bitmap);
			IntPtr hdc = dc.m_graphicsHandle.GetHdc();
			dc.m_graphicsHandle.ReleaseHdc(hdc);
			dc.m_graphicsSurface = Graphics.FromImage(dc.m_bitmap);
			s_hashDCs[hdc] = dc;
			return hdc;
		}

		internal static bool FreeDC(IntPtr hdc)
		{
			DeviceContext dc = (DeviceContext)s_hashDCs[hdc];
			if (dc == null)
				return Fail(ERROR_INVALID_HANDLE);
			s_hashDCs.Remove(hdc);
			if (dc.m_fOwn)
			{
				dc.m_graphicsSurface.Dispose();
				dc.m_graphicsHandle.Dispose();
				dc.m_bitmap.Dispose();
			}
			return true;
		}

		/// <summary>The state of a DC; a handle not made here (from Graphics.GetHdc) gets a fresh
		/// state the first time it is seen</summary>
		private static DeviceContext DC(IntPtr hdc)
		{
			if (hdc == IntPtr.Zero)
			{
				Fail(ERROR_INVALID_HANDLE);
				return null;
			}
			DeviceContext dc = (DeviceContext)s_hashDCs[hdc];
			if (dc == null)
			{
				dc = new DeviceContext();
				s_hashDCs[hdc] = dc;
			}
			return dc;
		}

		private static IntPtr NewObject(object obj)
		{
			IntPtr h = new IntPtr(s_nNextObject++);
			s_hashObjects[h] = obj;
			return h;
		}

		private static bool Fail(int nError)
		{
			Kernel.s_nLastError = nError;
			return false;
		}

		/// <summary>Runs a drawing on the DC's surface: a DC made here draws into its selected
		/// bitmap, another handle into the surface that Graphics.FromHdc opens for it</summary>
		private static bool Draw(IntPtr hdc, DeviceContext dc, Action<Graphics> draw)
		{
			if (dc.m_fOwn)
			{
				draw(dc.m_graphicsSurface);
				return true;
			}
			// libgdiplus gives out its Graphics object as the HDC. A metafile's (backend 1) records
			// nothing there, and FromHdc would take it for a window and crash: it is refused.
			if (Marshal.ReadInt32(hdc) == 1)
				return Fail(ERROR_INVALID_HANDLE);
			Graphics g;
			try
			{
				g = Graphics.FromHdc(hdc);
			}
			catch (Exception)
			{
				return Fail(ERROR_INVALID_HANDLE);
			}
			using (g)
			{
				draw(g);
			}
			return true;
		}

		private static Color FromRGB(int nColor)
		{
			// 0x00BBGGRR
			return Color.FromArgb(nColor & 0xFF, (nColor >> 8) & 0xFF, (nColor >> 16) & 0xFF);
		}
		#endregion

		#region Device contexts
		public static IntPtr CreateCompatibleDC(IntPtr hdc)
		{
			lock (s_lock)
			{
				return NewDC();
			}
		}

		public static bool DeleteDC(IntPtr hdc)
		{
			lock (s_lock)
			{
				return FreeDC(hdc);
			}
		}

		public static IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight)
		{
			lock (s_lock)
			{
				if (nWidth <= 0 || nHeight <= 0)
				{
					Fail(ERROR_INVALID_PARAMETER);
					return IntPtr.Zero;
				}
				return NewObject(new Bitmap(nWidth, nHeight, PixelFormat.Format32bppArgb));
			}
		}

		public static IntPtr GetStockObject(StockObject obj)
		{
			lock (s_lock)
			{
				// NULL_BRUSH paints nothing, so it is a transparent brush; stock objects are
				// never deleted.
				if (s_hNullBrush == IntPtr.Zero)
					s_hNullBrush = NewObject(new SolidBrush(Color.Transparent));
				return s_hNullBrush;
			}
		}

		public static IntPtr CreateSolidBrush(int nColor)
		{
			lock (s_lock)
			{
				return NewObject(new SolidBrush(FromRGB(nColor)));
			}
		}

		public static IntPtr CreatePenIndirect(ref LOGPEN logpen)
		{
			lock (s_lock)
			{
				return NewObject(logpen);
			}
		}

		public static IntPtr CreateFontIndirect(ref LOGFONT lf)
		{
			lock (s_lock)
			{
				if (lf.lfFaceName == null)
				{
					Fail(ERROR_INVALID_PARAMETER);
					return IntPtr.Zero;
				}
				FontObject font = new FontObject();
				font.m_lf = lf;
				int nLen = Array.IndexOf(lf.lfFaceName, (byte)0);
				font.m_strFace = System.Text.Encoding.ASCII.GetString(lf.lfFaceName, 0,
					nLen < 0 ? lf.lfFaceName.Length : nLen);
				font.m_style = (lf.lfWeight >= 600 ? FontStyle.Bold : FontStyle.Regular) |
					(lf.lfItalic != 0 ? FontStyle.Italic : FontStyle.Regular);
				font.m_fAntiAlias = lf.lfQuality != (byte)FontQuality.NONANTIALIASED_QUALITY;
				font.m_fSymbol = String.Compare(font.m_strFace, "Symbol", true) == 0;
				return NewObject(font);
			}
		}

		public static IntPtr SelectObject(IntPtr hdc, IntPtr hObject)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				object obj = s_hashObjects[hObject];
				if (dc == null || obj == null)
				{
					Fail(ERROR_INVALID_HANDLE);
					return IntPtr.Zero;
				}
				IntPtr hOld;
				if (obj is FontObject)
				{
					hOld = dc.m_hFont; dc.m_hFont = hObject;
				}
				else if (obj is Brush)
				{
					hOld = dc.m_hBrush; dc.m_hBrush = hObject;
				}
				else if (obj is LOGPEN)
				{
					hOld = dc.m_hPen; dc.m_hPen = hObject;
				}
				else
				{
					// A bitmap: a memory DC draws into it from now on.
					hOld = dc.m_hBitmap; dc.m_hBitmap = hObject;
					if (dc.m_fOwn)
					{
						dc.m_graphicsSurface.Dispose();
						dc.m_graphicsSurface = Graphics.FromImage((Bitmap)obj);
					}
				}
				return hOld;
			}
		}

		public static bool DeleteObject(IntPtr hObject)
		{
			lock (s_lock)
			{
				object obj = s_hashObjects[hObject];
				if (obj == null)
					return Fail(ERROR_INVALID_HANDLE);
				if (hObject == s_hNullBrush)
					return true;
				s_hashObjects.Remove(hObject);
				if (obj is IDisposable)
					((IDisposable)obj).Dispose();
				return true;
			}
		}

		public static int GetDeviceCaps(IntPtr hdc, int nIndex)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return 0;
				switch ((DisplayPropertiesNumber)nIndex)
				{
					case DisplayPropertiesNumber.HORZRES:
						return c_nScreenWidth;
					case DisplayPropertiesNumber.VERTRES:
						return c_nScreenHeight;
					case DisplayPropertiesNumber.LOGPIXELSX:
					case DisplayPropertiesNumber.LOGPIXELSY:
						if (dc.m_fOwn)
							return c_nScreenDpi;
						int nDpi = c_nScreenDpi;
						Draw(hdc, dc, delegate(Graphics g)
						{
							nDpi = (int)Math.Round(nIndex == (int)DisplayPropertiesNumber.LOGPIXELSX ? g.DpiX : g.DpiY);
						});
						return nDpi;
				}
				Fail(ERROR_INVALID_PARAMETER);
				return 0;
			}
		}
		#endregion

		#region Mapping modes
		public static int SetMapMode(IntPtr hdc, MappingModes mode)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return 0;
				MappingModes modeOld = dc.m_mode;
				// Leaving MM_TEXT starts from the one-to-one extents it had.
				if (mode == MappingModes.MM_TEXT || modeOld == MappingModes.MM_TEXT)
					dc.m_nWindowX = dc.m_nWindowY = dc.m_nViewportX = dc.m_nViewportY = 1;
				dc.m_mode = mode;
				return (int)modeOld;
			}
		}

		public static bool SetWindowExtEx(IntPtr hdc, int nX, int nY, ref SIZE size)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return false;
				if (nX == 0 || nY == 0)
					return Fail(ERROR_INVALID_PARAMETER);
				size.cx = dc.m_nWindowX; size.cy = dc.m_nWindowY;
				// MM_TEXT has fixed extents and ignores the call.
				if (dc.m_mode != MappingModes.MM_TEXT)
				{
					dc.m_nWindowX = nX; dc.m_nWindowY = nY;
				}
				return true;
			}
		}

		public static bool SetViewportExtEx(IntPtr hdc, int nX, int nY, ref SIZE size)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return false;
				if (nX == 0 || nY == 0)
					return Fail(ERROR_INVALID_PARAMETER);
				size.cx = dc.m_nViewportX; size.cy = dc.m_nViewportY;
				if (dc.m_mode != MappingModes.MM_TEXT)
				{
					dc.m_nViewportX = nX; dc.m_nViewportY = nY;
				}
				return true;
			}
		}

		public static bool LPtoDP(IntPtr hdc, ref POINT pt, int nCount)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return false;
				pt.x = (int)Math.Round(pt.x * dc.ScaleX);
				pt.y = (int)Math.Round(pt.y * dc.ScaleY);
				return true;
			}
		}
		#endregion

		#region Fonts
		/// <summary>The font's em height in device pixels on this DC</summary>
		private static int EmPixels(DeviceContext dc, FontObject font, FontFamily family)
		{
			double dHeight = Math.Abs(font.m_lf.lfHeight * dc.ScaleY);
			// A positive height is the cell height (ascent plus descent), a negative one the
			// character (em) height.
			if (font.m_lf.lfHeight > 0)
				dHeight = dHeight * family.GetEmHeight(font.m_style) /
					(family.GetCellAscent(font.m_style) + family.GetCellDescent(font.m_style));
			return Math.Max(1, (int)Math.Round(dHeight));
		}

		private static FontFamily Family(FontObject font)
		{
			// fontconfig answers every name, with its nearest match (DejaVu here). The Symbol
			// face's codes are already decoded to Unicode, so they are drawn with a Unicode
			// font (and the fonts it falls back on), not with a symbol-encoded match for
			// "Symbol" that would map the characters below 0x100 a second time.
			string strKey = "family:" + font.m_strFace;
			FontFamily family = (FontFamily)s_hashFonts[strKey];
			if (family == null)
			{
				try
				{
					family = font.m_fSymbol ? FontFamily.GenericSansSerif : new FontFamily(font.m_strFace);
				}
				catch (ArgumentException)
				{
					family = FontFamily.GenericSansSerif;
				}
				s_hashFonts[strKey] = family;
			}
			return family;
		}

		private static Font DrawingFont(FontObject font, FontFamily family, int nEm)
		{
			string strKey = font.m_strFace + "|" + (int)font.m_style + "|" + nEm;
			Font f = (Font)s_hashFonts[strKey];
			if (f == null)
			{
				f = new Font(family, nEm, font.m_style, GraphicsUnit.Pixel);
				s_hashFonts[strKey] = f;
			}
			return f;
		}

		/// <summary>The Unicode text for character codes of this font: Windows-1252 for a text
		/// font, the Symbol encoding for the Symbol face (also at 0xF020 to 0xF0FF)</summary>
		private static string Decode(FontObject font, int nCode)
		{
			if (font.m_fSymbol)
			{
				if ((nCode & 0xFF00) == 0xF000)
					nCode &= 0xFF;
				if (nCode >= 0x20 && nCode <= 0xFF)
					return c_strSymbol[nCode - 0x20].ToString();
			}
			else if (nCode >= 0x80 && nCode <= 0x9F)
				return c_strCp1252[nCode - 0x80].ToString();
			return ((char)nCode).ToString();
		}

		/// <summary>Draws text with its pen origin (left end of the baseline) at x, y</summary>
		private static void DrawText(Graphics g, FontObject font, int nEm, string str, Color col,
			double dX, double dY)
		{
			Paint(g, font, nEm, str, col, dX, dY - Ink(font, nEm, str).m_nBaseline);
		}

		/// <summary>Draws a string from the top left of its line</summary>
		private static void Paint(Graphics g, FontObject font, int nEm, string str, Color col,
			double dX, double dY)
		{
			g.TextRenderingHint = font.m_fAntiAlias ? TextRenderingHint.AntiAlias :
				TextRenderingHint.SingleBitPerPixel;
			using (SolidBrush brush = new SolidBrush(col))
			{
				g.DrawString(str, DrawingFont(font, Family(font), nEm), brush, (float)dX, (float)dY, s_format);
			}
		}

		/// <summary>Draws a string from the top left of its line at (nOrigin, nOrigin) of a new
		/// bitmap and returns the boxes of its ink (left, top, right, bottom) in the columns up to
		/// nSplitX and in those right of it; null where there is none</summary>
		private static int[][] InkBoxes(FontObject font, int nEm, string str, int nOrigin, int nSplitX)
		{
			int nWidth = 5 * nEm + 8, nHeight = 4 * nEm + 8;
			int[][] arrBoxes = new int[2][];
			using (Bitmap bmp = new Bitmap(nWidth, nHeight, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					Paint(g, font, nEm, str, Color.Black, nOrigin, nOrigin);
				}
				BitmapData data = bmp.LockBits(new Rectangle(0, 0, nWidth, nHeight),
					ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				int[] arrPixels = new int[data.Stride / 4 * nHeight];
				Marshal.Copy(data.Scan0, arrPixels, 0, arrPixels.Length);
				bmp.UnlockBits(data);
				for (int y = 0; y < nHeight; y++)
				{
					for (int x = 0; x < nWidth; x++)
					{
						if ((arrPixels[y * data.Stride / 4 + x] >> 24) == 0)
							continue;
						int i = x <= nSplitX ? 0 : 1;
						if (arrBoxes[i] == null)
							arrBoxes[i] = new int[] {x, y, x, y};
						arrBoxes[i][0] = Math.Min(arrBoxes[i][0], x);
						arrBoxes[i][2] = Math.Max(arrBoxes[i][2], x);
						arrBoxes[i][3] = y;
					}
				}
			}
			return arrBoxes;
		}

		/// <summary>Measures a string by drawing it and finding its ink</summary>
		/// <remarks>Where the text engine puts the baseline depends on the fonts a string is
		/// drawn with (a glyph the face lacks comes from another font), so it is found for each
		/// string: the bottom of a period of the face marks the baseline of ".   " + str, and
		/// str lies as much lower there than alone as that baseline lies below its own.</remarks>
		private static GlyphInk Ink(FontObject font, int nEm, string str)
		{
			string strKey = font.m_strFace + "|" + (int)font.m_style + "|" + font.m_fAntiAlias + "|" + nEm + "|" + str;
			GlyphInk ink = (GlyphInk)s_hashInk[strKey];
			if (ink != null)
				return ink;
			ink = new GlyphInk();
			int nOrigin = nEm + 4;
			int[] arrDot = InkBoxes(font, nEm, ".", nOrigin, -1)[1];
			int[] arrAlone = InkBoxes(font, nEm, str, nOrigin, -1)[1];
			// From the top of the line to the baseline of the face's own glyphs
			ink.m_nBaseline = (arrDot == null ? nEm : arrDot[3] + 1 - nOrigin);
			if (arrAlone == null)
			{
				// No ink (a space): GDI reports a one pixel box at the origin.
				arrAlone = new int[] {nOrigin, nOrigin + ink.m_nBaseline, nOrigin, nOrigin + ink.m_nBaseline};
			}
			else if (arrDot != null)
			{
				int[][] arrDotted = InkBoxes(font, nEm, ".   " + str, nOrigin, arrDot[2]);
				if (arrDotted[0] != null && arrDotted[1] != null)
					ink.m_nBaseline = arrDotted[0][3] + 1 - nOrigin - (arrDotted[1][1] - arrAlone[1]);
			}
			ink.m_nLeft = arrAlone[0] - nOrigin;
			ink.m_nTop = nOrigin + ink.m_nBaseline - arrAlone[1];
			ink.m_nWidth = arrAlone[2] - arrAlone[0] + 1;
			ink.m_nHeight = arrAlone[3] - arrAlone[1] + 1;
			ink.m_dAdvance = s_graphicsMeasure.MeasureString(str, DrawingFont(font, Family(font), nEm),
				PointF.Empty, s_format).Width;
			s_hashInk[strKey] = ink;
			return ink;
		}

		private static FontObject SelectedFont(DeviceContext dc)
		{
			FontObject font = dc == null ? null : s_hashObjects[dc.m_hFont] as FontObject;
			if (font == null)
				Fail(ERROR_INVALID_HANDLE);
			return font;
		}

		public static bool GetTextMetrics(IntPtr hdc, ref TEXTMETRIC tm)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				FontObject font = SelectedFont(dc);
				if (font == null)
					return false;
				FontFamily family = Family(font);
				int nEm = EmPixels(dc, font, family);
				// Whole device pixels, given back in logical units.
				int nAscent = Ink(font, nEm, ".").m_nBaseline;
				int nDescent = (int)Math.Round((double)nEm * family.GetCellDescent(font.m_style) /
					family.GetEmHeight(font.m_style));
				tm.tmAscent = (int)Math.Round(nAscent / dc.ScaleY);
				tm.tmDescent = (int)Math.Round(nDescent / dc.ScaleY);
				return true;
			}
		}

		/// <summary>GGO_METRICS in device pixels; the renderer passes the identity matrix, and
		/// no other is applied. On failure it returns 0xFFFF, the low word of GDI_ERROR</summary>
		public static ushort GetGlyphOutline(IntPtr hdc, uint uChar, GlyphOutlineBuffers format,
			ref GLYPHMETRICS gm, int cbBuffer, IntPtr lpBuffer, ref MAT2 mat2)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				FontObject font = SelectedFont(dc);
				if (font == null)
					return 0xFFFF;
				GlyphInk ink = Ink(font, EmPixels(dc, font, Family(font)), Decode(font, (int)uChar));
				gm.gmBlackBoxX = ink.m_nWidth;
				gm.gmBlackBoxY = ink.m_nHeight;
				gm.gmptGlyphOrigin.x = ink.m_nLeft;
				gm.gmptGlyphOrigin.y = ink.m_nTop;
				gm.gmCellIncX = (short)Math.Round(ink.m_dAdvance);
				gm.gmCellIncY = 0;
				return 1;
			}
		}

		/// <summary>A, B and C widths in logical units, of the first character asked for</summary>
		public static int GetCharABCWidths(IntPtr hdc, int nFirst, int nLast, ref ABC abc)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				FontObject font = SelectedFont(dc);
				if (font == null)
					return 0;
				GlyphInk ink = Ink(font, EmPixels(dc, font, Family(font)), Decode(font, nFirst));
				abc.abcA = (int)Math.Round(ink.m_nLeft / dc.ScaleX);
				abc.abcB = (int)Math.Round(ink.m_nWidth / dc.ScaleX);
				abc.abcC = (int)Math.Round(ink.m_dAdvance / dc.ScaleX) - abc.abcA - abc.abcB;
				return 1;
			}
		}
		#endregion

		#region Drawing
		public static int SetBkMode(IntPtr hdc, BackgroundMode mode)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return 0;
				BackgroundMode modeOld = dc.m_bkmode;
				dc.m_bkmode = mode;
				return (int)modeOld;
			}
		}

		public static int SetTextColor(IntPtr hdc, int nColor)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return -1;
				int nOld = dc.m_nTextColor;
				dc.m_nTextColor = nColor;
				return nOld;
			}
		}

		public static int SetTextAlign(IntPtr hdc, int nAlign)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return -1;
				int nOld = dc.m_nTextAlign;
				dc.m_nTextAlign = nAlign;
				return nOld;
			}
		}

		/// <summary>Draws the bytes, as characters of the selected font, from x, y: the baseline
		/// with TA_BASELINE, else the top of the cell; the background is left as it is</summary>
		public static int TextOut(IntPtr hdc, int nX, int nY, byte[] arrText, int nCount)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				FontObject font = SelectedFont(dc);
				if (font == null)
					return 0;
				FontFamily family = Family(font);
				int nEm = EmPixels(dc, font, family);
				string str = "";
				for (int i = 0; i < nCount; i++)
					str += Decode(font, arrText[i]);
				double dX = nX * dc.ScaleX, dY = nY * dc.ScaleY;
				if ((dc.m_nTextAlign & TextAlignModes.TA_BASELINE) != TextAlignModes.TA_BASELINE)
					dY += Ink(font, nEm, ".").m_nBaseline;
				return Draw(hdc, dc, delegate(Graphics g)
				{
					DrawText(g, font, nEm, str, FromRGB(dc.m_nTextColor), dX, dY);
				}) ? 1 : 0;
			}
		}

		/// <summary>Fills with the selected brush and outlines with the selected pen; right and
		/// bottom are outside the rectangle</summary>
		public static int Rectangle(IntPtr hdc, int nLeft, int nTop, int nRight, int nBottom)
		{
			lock (s_lock)
			{
				DeviceContext dc = DC(hdc);
				if (dc == null)
					return 0;
				Brush brush = s_hashObjects[dc.m_hBrush] as Brush;
				object objPen = s_hashObjects[dc.m_hPen];
				float fLeft = (float)(nLeft * dc.ScaleX), fTop = (float)(nTop * dc.ScaleY);
				float fWidth = (float)((nRight - nLeft) * dc.ScaleX), fHeight = (float)((nBottom - nTop) * dc.ScaleY);
				return Draw(hdc, dc, delegate(Graphics g)
				{
					if (brush != null)
						g.FillRectangle(brush, fLeft, fTop, fWidth, fHeight);
					if (objPen != null)
					{
						LOGPEN logpen = (LOGPEN)objPen;
						// A pen thinner than a pixel draws one pixel wide.
						float fPen = (float)Math.Max(1.0, logpen.lopnWidth.x * dc.ScaleX);
						using (Pen pen = new Pen(FromRGB(logpen.lopnColor), fPen))
						{
							g.DrawRectangle(pen, fLeft, fTop, fWidth - 1, fHeight - 1);
						}
					}
				}) ? 1 : 0;
			}
		}
		#endregion
	}

	public class User
	{
		/// <summary>A DC for the screen (the renderer asks for no other window)</summary>
		public static IntPtr GetDC(IntPtr hwnd)
		{
			lock (GDI.s_lock)
			{
				return GDI.NewDC();
			}
		}

		public static int ReleaseDC(IntPtr hwnd, IntPtr hdc)
		{
			lock (GDI.s_lock)
			{
				return GDI.FreeDC(hdc) ? 1 : 0;
			}
		}
	}

	public class Kernel
	{
		internal static int s_nLastError = 0;

		/// <summary>The last failure a GDI call recorded</summary>
		public static int GetLastError()
		{
			return s_nLastError;
		}
	}
}
