using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using Win32;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>This class encapsulates a Windows Device Context handle and related GDI functionality</summary>
	/// <remarks>This class is a "soft" wrapper for <c>HDC</c>: there are implicit conversion
	/// operators between an <c>HDC</c> and a <c>GdiDC</c>, so that it may be used
	/// interchangeably with the native handle. Sometimes an <c>HDC</c> must be passed to P/Invoke,
	/// and this is most easily accomplished using the conversion operator:
	/// <example>Win32.GDI.TextOut(dc, 0, 0, arrText, 1);</example>
	/// <br>GdiDC contains a static member, <code>MetricsDC</code>, a memory DC in twips mode
	/// that is used only for measuring glyphs, not for drawing.</br>
	/// <br><see cref="DpiX"/> and <see cref="DpiY"/> can be used to determine the number
	/// of pixels per inch on the device. <see cref="SetTwipsMode"/> and
	/// <see cref="SetScaledMode"/> set up the mapping mode of the DC.</br>
	/// <br>Brushes and pens selected through this class are cached per DC and deleted
	/// when the GdiDC is disposed.</br>
	/// </remarks>
	public class GdiDC : IDisposable
	{
		#region members
		/// <summary>
		/// This is the shared memory DC for all glyph measuring. It is created once in the static
		/// constructor and never drawn into.
		/// </summary>
		private static GdiDC m_dcMeasure;

		IntPtr m_hdc;
		bool m_fDeleteDC = false;
		Graphics m_graphics = null;
		Hashtable m_hashBrushCache = new Hashtable();
		Hashtable m_hashPenCache = new Hashtable();
		// The brush and pen that the DC held before this class first selected its own
		IntPtr? m_hbrushOld = null;
		IntPtr? m_hpenOld = null;
		GdiFont m_fontCur = null;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="hdc">A <a href="Win32GDI.HDC.htm">HDC</a> obtained from
		/// the GDI functions
		/// <see cref="User.GetDC">GetDC</see> or
		/// <see cref="GDI.CreateCompatibleDC">CreateCompatibleDC</see>.
		/// </param>
		public GdiDC(IntPtr hdc)
		{
			// The handle is not owned: m_fDeleteDC stays false, so Dispose leaves it alive.
			m_hdc = hdc;
			PrepareDC();
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="g">A <a href="System.Drawing.Graphics.htm">Graphics</a>
		/// object</param>
		public GdiDC(Graphics g)
		{
			m_graphics = g;
			// The HDC stays borrowed from the Graphics until Dispose returns it through
			// ReleaseHdc. The Graphics cannot be drawn on in the meantime.
			m_hdc = g.GetHdc();
			PrepareDC();
		}

		/// <summary>
		/// Finalizer
		/// </summary>
		~GdiDC()
		{
			// The Graphics may have been finalized already, so its HDC is not released here.
			m_graphics = null;
			Dispose();
		}

		/// <summary>
		/// Release resources
		/// </summary>
		/// <remarks>Release resources</remarks>
		public void Dispose()
		{
			// Brushes and pens are cached per DC, so they are deleted here and never shared with
			// another wrapper. The DC's own brush and pen are selected back first, as GDI deletes
			// no object that is still selected.
			if (m_hbrushOld != null)
				GDI.SelectObject(m_hdc, m_hbrushOld.Value);
			if (m_hpenOld != null)
				GDI.SelectObject(m_hdc, m_hpenOld.Value);
			m_hbrushOld = m_hpenOld = null;
			foreach (IntPtr hbrush in m_hashBrushCache.Values)
			{
				GDI.DeleteObject(hbrush);
			}
			m_hashBrushCache.Clear();
			foreach (IntPtr hpen in m_hashPenCache.Values)
			{
				GDI.DeleteObject(hpen);
			}
			m_hashPenCache.Clear();

			if (m_fDeleteDC)
			{
				GDI.DeleteDC(m_hdc);
				m_fDeleteDC = false;
				m_hdc = Ptr.Null;
			}

			if (m_graphics != null)
			{
				m_graphics.ReleaseHdc(m_hdc);
				m_graphics = null;
			}
		}
		#endregion

		#region Casts and conversions
		static GdiDC()
		{
			IntPtr hdcScreen = User.GetDC(Ptr.Null);
			// The implicit conversion wraps the new handle and runs PrepareDC on it.
			m_dcMeasure = GDI.CreateCompatibleDC(hdcScreen);
			m_dcMeasure.m_fDeleteDC = true;// The memory DC must be deleted
			// A bitmap compatible with the screen gives the memory DC the screen's format. One
			// pixel is enough because the DC is only used for measuring.
			IntPtr hbmp = GDI.CreateCompatibleBitmap(hdcScreen, 1, 1);
			GDI.SelectObject(m_dcMeasure, hbmp);
			((GdiDC)m_dcMeasure).SetTwipsMode();
			// The screen DC was needed only as a template for the memory DC and its bitmap, so it
			// is released once both exist.
			User.ReleaseDC(Ptr.Null, hdcScreen);
		}

		/// <summary>Cast operator</summary>
		/// <remarks>Direct conversion between a native HDC and a GdiDC.</remarks>
		/// <param name="hdc">The HDC to convert to a GdiDC instance</param>
		/// <returns>The GdiDC wrapper</returns>
		public static implicit operator GdiDC(IntPtr hdc)
		{
			// Each conversion creates a new, non-owning wrapper and applies PrepareDC's settings
			// to the handle again.
			return new GdiDC(hdc);
		}

		/// <summary>Cast operator</summary>
		/// <remarks>Direct conversion between a native HDC and a GdiDC.</remarks>
		/// <param name="dc">A GdiDC instance to convert to an HDC</param>
		/// <returns>The HDC that is wrapped by the GdiDC</returns>
		public static implicit operator IntPtr(GdiDC dc)
		{
			return dc.m_hdc;
		}
		#endregion

		#region CreateCompatibleDC
		/// <summary>
		/// A GDI "memory DC"
		/// </summary>
		/// <remarks>DON'T try to draw into a GdiDC obtained in this fashion: it 
		/// is a memory-only dc!</remarks>
		/// <returns>A GdiDC whose m_fDeleteDC flag is set, so the HDC held
		/// by the GdiDC will be destroyed when the GdiDC is destroyed.</returns>
		public GdiDC CreateCompatibleDC()
		{
			GdiDC dc = GDI.CreateCompatibleDC(this);
			// This flag makes Dispose delete the HDC.
			dc.m_fDeleteDC = true;
			return dc;
		}
		#endregion

		#region DC Preparation

		private void PrepareDC()
		{
			// Every wrapped DC gets a transparent background, black text and left/baseline
			// alignment, so TextOut coordinates mark the start of the baseline.
			GDI.SetBkMode(this, BackgroundMode.TRANSPARENT);
			GDI.SetTextColor(this, 0);
			GDI.SetTextAlign(this, TextAlignModes.TA_LEFT + TextAlignModes.TA_BASELINE);
		}

		/// <summary>
		/// A GDI "metrics device context" exclusively for determining dimensions
		/// of glyphs
		/// </summary>
		public static GdiDC MetricsDC
		{
			get {return m_dcMeasure;}
		}
		/// <summary>
		/// Uses the
		/// <see href="GDI.SetMapMode.htm">GDI.SetMapMode</see>
		/// function to set the MM_ANISOTROPIC map mode.  Additionally sets the window
		/// and viewport extents so that logical units are twips
		/// </summary>
		public void SetTwipsMode()
		{
			// Units per inch factors
            SIZE size = new SIZE();
            // For example, HORZRES 1920 pixels at 96 dpi is 20 inches, or 28800 twips. A window
            // extent of 28800 against a viewport of 1920 makes one logical unit one twip.
            double ux = GDI.GetDeviceCaps(m_hdc, (int)DisplayPropertiesNumber.HORZRES);
			double uy = GDI.GetDeviceCaps(m_hdc, (int)DisplayPropertiesNumber.VERTRES);
			Twips twx = Twips.FromInches(ux/DpiX);
			Twips twy = Twips.FromInches(uy/DpiY);
			GDI.SetMapMode(this, MappingModes.MM_TEXT);
			GDI.SetMapMode(this, MappingModes.MM_ANISOTROPIC);
			GDI.SetWindowExtEx(this, (int)twx, (int)twy, ref size);
			GDI.SetViewportExtEx(this, (int)ux, (int)uy, ref size);
		}

		/// <summary>Sets up an anisotropic mapping mode</summary>
		/// <remarks>The window extents are set to <paramref name="sizeTw"/> and the
		/// viewport extents to <paramref name="sizePx"/>, so that the given area in twips
		/// is mapped onto the given area in pixels.</remarks>
		/// <param name="sizeTw">The logical size of the drawing area in twips</param>
		/// <param name="sizePx">The size of the surface to be drawn in pixels</param>
		public void SetScaledMode(SizeTw sizeTw, Size sizePx)
		{
			SIZE size = new SIZE();// Return parameter
			// The window extent is in twips and the viewport extent in pixels. For example, a 2880
			// x 1440 twip area mapped onto 192 x 96 pixels gives 15 twips per pixel on both axes.
			GDI.SetMapMode(this, MappingModes.MM_ANISOTROPIC);
			GDI.SetWindowExtEx(this, (int)sizeTw.Width, (int)sizeTw.Height, ref size);
			GDI.SetViewportExtEx(this, sizePx.Width, sizePx.Height, ref size);
		}
		#endregion

		#region Units
		/// <summary>
		/// The horizontal units per inch of the device represented by this dc
		/// </summary>
		public double DpiX
		{
			get {return GDI.GetDeviceCaps(m_hdc, (int)DisplayPropertiesNumber.LOGPIXELSX);}
		}
		
		/// <summary>
		/// The vertical units per inch of the device represented by this dc
		/// </summary>
		public double DpiY
		{
			get {return GDI.GetDeviceCaps(m_hdc, (int)DisplayPropertiesNumber.LOGPIXELSY);}
		}
		
		/// <summary>
		/// Converts horizontal units in native units to units in <c>Twips</c>
		/// </summary>
		/// <param name="dPixels">Native units to convert</param>
		/// <returns></returns>
		public Twips PixelsToTwipsX(double dPixels)
		{
			// For example, 96 pixels at 96 dpi is 1 inch, or 1440 twips.
			return Twips.FromInches(dPixels / DpiX);
		}

		/// <summary>
		/// Converts vertical units in native units to units in <c>Twips</c>
		/// </summary>
		/// <param name="dPixels">Native units to convert</param>
		/// <returns></returns>
		public Twips PixelsToTwipsY(double dPixels)
		{
			return Twips.FromInches(dPixels / DpiY);
		}

		/// <summary>
		/// Converts horizontal units in <c>Twips</c> to native units
		/// </summary>
		/// <param name="twX">Number of <c>Twips</c> to convert to device units</param>
		/// <returns></returns>
		public Twips TwipsToPixelsX(Twips twX)
		{
			// The result is a pixel count held in a Twips value: 1440 twips at 96 dpi gives 96.
			return (Twips)(twX.ToInches() * DpiX);
		}

		/// <summary>
		/// Converts vertical units in <c>Twips</c> to native units
		/// </summary>
		/// <param name="twY">Number of <c>Twips</c> to convert to device units</param>
		/// <returns></returns>
		public Twips TwipsToPixelsY(Twips twY)
		{
			return (Twips)(twY.ToInches() * DpiY);
		}

		/// <summary>
		/// Converts a screen point from logical units to pixels
		/// </summary>
		/// <remarks>Converts a screen point from logical units to pixels
		/// on the device represented by the HDC by performing a  coordinate
		/// transformation on each axis of the given point using the current
		/// transformations and mapping modes. For more information, see
		/// <a href="GDI.LPtoDP.htm">LPtoDP</a>.</remarks>
		/// <param name="ptIn">A <a href="System.Drawing.Point.htm">Point</a>
		/// with dimensions in the current logical units of <i>dc</i> that
		/// is to be converted to pixels.</param>
		/// <returns>A <a href="System.Drawing.Point.htm">Point</a> with
		/// dimensions in pixels.</returns>
		public Point LogicalUnitsToPixels(Point ptIn)
		{
			POINT pt = new POINT();
			pt.x = ptIn.X; pt.y = ptIn.Y;
			// The result depends on the mapping mode and extents currently in effect, so set up
			// the mode before converting.
			GDI.LPtoDP(this, ref pt, 1);
			return new Point(pt.x, pt.y);
		}
		#endregion

		#region Text
		/// <summary>
		/// Gets the A-, B- and C- shifts of the specified <i>glyph</i>
		/// </summary>
		/// <param name="usChar">Character to measure</param>
		/// <param name="font">Font to use in measuring the glyph</param>
		/// <param name="twA">Returns the shift of the glyph relative to the cell</param>
		/// <param name="twB">Returns the width of the glyph black box relative to the cell</param>
		/// <param name="twC">Returns the shift of the glyph relative to the cell</param>
		public static void GetCharWidthsABC(ushort usChar, GdiFont font,
			out Twips twA, out Twips twB, out Twips twC)
		{
			ABC abc = new ABC();
			// The metrics DC is in twips mode, so the ABC widths come back in twips and are cast
			// without conversion.
			m_dcMeasure.SelectFont(font);
			if (GDI.GetCharABCWidths(m_dcMeasure, (int)usChar, (int)usChar, ref abc) == 0)
				throw new GdiException("GetCharABCWidthsFloat");
			twA = (Twips)abc.abcA;
			twB = (Twips)abc.abcB;
			twC = (Twips)abc.abcC;
		}

		/// <summary>
		/// Draws the specified <i>glyph</i> on the device represented by the supplied
		/// GdiDC.
		/// </summary>
		/// <param name="ptTopLeft">Location for the top left corner of the target cell</param>
		/// <param name="font">Font to use in displaying and measuring the glyph</param>
		/// <param name="usChar">Character to display</param>
		public void DrawChar(PointTw ptTopLeft, GdiFont font, ushort usChar)
		{
			// Only the low byte of usChar reaches TextOut, matching the ANSI charset the fonts are
			// created with. Codes above 0xFF lose their high byte.
			byte[] arrText = new byte[1] {(byte)usChar};
			SelectFont(font);
			// Because PrepareDC sets TA_BASELINE, the Y coordinate positions the baseline.
			if (GDI.TextOut(this, (int)ptTopLeft.X, (int)ptTopLeft.Y,
				arrText, 1) == 0)
				throw new GdiException("TextOut");
		}
		#endregion

		#region Rectangles
		/// <summary>
		/// Draws a rectangle on the <i>Device Context</i>.
		/// </summary>
		/// <param name="rect">Co-ordinates of the rectangle</param>
		/// <param name="col">Color of the rectangle lines</param>
		/// <param name="twWidth">Thickness of the rectangle lines</param>
		public void DrawRect(RectTw rect, Color col, Twips twWidth)
		{
			// The null stock brush leaves the interior unpainted, so only the pen outline is
			// drawn.
			SelectBrush(Color.Transparent);
			SelectPen(col, twWidth, (int)PenStyle.PS_SOLID);
			GDI.Rectangle(this, (int)rect.Left, (int)rect.Top, (int)rect.Right, (int)rect.Bottom);
		}
		/// <summary>
		/// Draws a filled rectangle on the <i>Device Context</i>.
		/// </summary>
		/// <param name="rect">Co-ordinates of the rectangle</param>
		/// <param name="col">Color of the rectangle fill and lines</param>
		public void FillRect(RectTw rect, Color col)
		{
			// A pen one twip wide in the fill colour keeps the outline the same colour as the
			// fill.
			SelectBrush(col); SelectPen(col, (Twips)1, (int)PenStyle.PS_SOLID);
			GDI.Rectangle(this, (int)rect.Left, (int)rect.Top, (int)rect.Right, (int)rect.Bottom);
		}
		#endregion

		#region Object selection
		// SelectFont
		internal void SelectFont(GdiFont font)
		{
			if (m_fontCur != font)
				GDI.SelectObject(m_hdc, font);
		}

		// SelectBrush
		internal void SelectBrush(Color colBrush)
		{
			IntPtr hBrush;
			if (colBrush == Color.Transparent)
			{
				// Stock objects are neither created nor cached here, so nothing in this branch
				// needs deleting.
				hBrush = GDI.GetStockObject(StockObject.NULL_BRUSH);
				KeepOld(ref m_hbrushOld, GDI.SelectObject(this, hBrush));
				return;
			}
			// Brushes are keyed by Color, so a repeated colour reuses one handle for the life of
			// this DC.
			if (m_hashBrushCache.Contains(colBrush))
			{
				hBrush = (IntPtr)m_hashBrushCache[colBrush];
			}
			else
			{
				hBrush = GDI.CreateSolidBrush(Util.ToRGB(colBrush));
				if (hBrush == Ptr.Null)
					throw new GdiException("CreateSolidBrush");
				m_hashBrushCache[colBrush] = hBrush;
			}
			KeepOld(ref m_hbrushOld, GDI.SelectObject(this, hBrush));
		}

		// SelectPen
		internal void SelectPen(Color colPen, Twips twWidth, int nPenStyle)
		{
			LOGPEN logpen = new LOGPEN();
			logpen.lopnColor = Util.ToRGB(colPen);
			logpen.lopnStyle = nPenStyle;
			// Only the x member of lopnWidth sets the width. It is in logical units, so in twips
			// mode twWidth applies directly.
			logpen.lopnWidth.x = (int)twWidth;
			IntPtr hPen;
			// LOGPEN is a value-type key, so a cached pen matches only when colour, style and
			// width are all equal.
			if (m_hashPenCache.Contains(logpen))
			{
				hPen = (IntPtr)m_hashPenCache[logpen];
			}
			else
			{
				hPen = GDI.CreatePenIndirect(ref logpen);
				if (hPen == Ptr.Null)
					throw new GdiException("CreatePenIndirect");
				m_hashPenCache[logpen] = hPen;
			}
			KeepOld(ref m_hpenOld, GDI.SelectObject(this, hPen));
		}

		// Remembers the object that the first selection replaced
		private static void KeepOld(ref IntPtr? hOld, IntPtr hReplaced)
		{
			if (hOld == null)
				hOld = hReplaced;
		}
		#endregion
	}
}
