using System;
using System.Drawing;
using Win32;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>This class encapsulates a native GDI font handle and associated
	/// information</summary>
	public class GdiFont : IDisposable
	{
		///<summary>Bitmask flags for font attributes</summary>
		[Flags]
		public enum Style : byte
		{
			///<summary>No bitmask</summary>
			Regular = 0,
			///<summary>Bit to indicate boldface</summary>
			Bold = 1,
			///<summary>Bit to indicate italic</summary>
			Italic = 2
		}
		#region Members
		private Twips m_twMaxAscent;
		private Twips m_twMaxDescent;
		private int m_nMaxAscentPx;

		IntPtr m_hFont = Ptr.Null;
		/// <summary>
		/// A font built from a FontInfoTw owns its handle. A font wrapping an existing HFONT does
		/// not.
		/// </summary>
		bool m_fDestroyFont = true;
		#endregion

		#region Properties
		///<summary><c>true</c> if the font handle is not null</summary>
		public bool IsValid {get {return m_hFont != Ptr.Null;}}
		#endregion

		#region Constructors
		///<summary>Constructor</summary>
		public GdiFont(IntPtr hFont)
		{
			m_hFont = hFont;
			// A wrapped handle is never deleted here, so ownership stays with whoever created it.
			m_fDestroyFont = false;
		}

		///<summary>Constructor</summary>
		public GdiFont(FontInfoTw fontinfo)
		{
			LOGFONT lf = new LOGFONT();
			TEXTMETRIC tm = new TEXTMETRIC();
			GdiDC dc = GdiDC.MetricsDC;
			// A negative height asks GDI to match the character height rather than the cell
			// height. Because the metrics DC is in twips mode, the size is in twips.
			lf.lfHeight = -(int)fontinfo.Size;
			// A weight of 0 leaves the weight to GDI's default.
			lf.lfWeight = (((byte)fontinfo.Style & (byte)Style.Bold) != (byte)0 ? Const.FW_BOLD : 0);
			lf.lfItalic = (((byte)fontinfo.Style & (byte)Style.Italic) != (byte)0 ? (byte)1 : (byte)0);
			lf.lfCharSet = 0;// ANSI_CHARSET
			lf.lfFaceName = new byte[32];
			lf.lfQuality = (byte)(fontinfo.AntiAlias ? Win32.FontQuality.ANTIALIASED_QUALITY :
				Win32.FontQuality.NONANTIALIASED_QUALITY);
			// The face name is written as ASCII bytes and null-terminated inside the 32-byte
			// LOGFONT field.
			System.Text.Encoding.ASCII.GetBytes(fontinfo.Name).CopyTo(lf.lfFaceName, 0);
			lf.lfFaceName[fontinfo.Name.Length] = 0;
			m_hFont = GDI.CreateFontIndirect(ref lf);
			if (m_hFont == Ptr.Null)
				throw new FontException(fontinfo.Name);
			// The metrics DC is shared, so selecting the font and reading its metrics must not
			// interleave with another thread.
			lock (dc)
			{
				dc.SelectFont(this);
				GDI.GetTextMetrics(dc, ref tm);
				m_twMaxAscent = (Twips)tm.tmAscent;
				m_twMaxDescent = (Twips)tm.tmDescent;
				// The ascent in pixels lets GetGlyphMetrics turn the baseline-relative glyph
				// origin into an offset from the top of the cell.
				m_nMaxAscentPx = (int)dc.TwipsToPixelsX((Twips)tm.tmAscent);
			}
		}
		///<summary>Destructor</summary>
		~GdiFont()
		{
			Dispose();
		}
		///<summary>Deletes the font handle if necessary</summary>
		public void Dispose()
		{
			if (m_fDestroyFont && m_hFont != Ptr.Null)
			{
				GDI.DeleteObject(m_hFont);
				m_hFont = Ptr.Null;
			}
		}
		#endregion

		#region Conversions and comparisons
		///<summary>For implicit conversion of an HFONT to a GdiFont</summary>
		public static implicit operator GdiFont(IntPtr hFont)
		{
			return new GdiFont(hFont);
		}

		///<summary>For implicit conversion of a GdiFont to an HFONT</summary>
		public static implicit operator IntPtr(GdiFont font)
		{
			return font.m_hFont;
		}
		
		///<summary>Overrides Object.Equals</summary>
		public override bool Equals(object obj)
		{
			if ((obj as GdiFont) == null)
				return false;
			return (((GdiFont)obj).m_hFont == this.m_hFont);
		}
		///<summary>Overrides Object.GetHashCode</summary>
		public override int GetHashCode()
		{
			// Equality and hash use only the handle, so two wrappers of the same HFONT are equal.
			return (int)m_hFont;
		}
		///<summary>Compares two GdiFont instances, returning <c>true</c> of
		/// they have the same m_hFont member</summary>
		public static bool operator ==(GdiFont font1, GdiFont font2)
		{
			if (Object.Equals(font1, font2))
				return true;
			if (Object.Equals(font1, null) || Object.Equals(font2, null))
				return false;
			return font1.Equals(font2);
		}
		///<summary>Compares two GdiFont instances, returning <c>true</c> of
		/// they have different m_hFont members</summary>
		public static bool operator !=(GdiFont font1, GdiFont font2)
		{
			return (font1 == font2) ? false : true;
		}
		#endregion

		#region Glyph metrics
		/// <summary>
		/// Gets the glyph metrics
		/// </summary>
		/// <param name="usChar">Character to measure</param>
		/// <returns>Black box, cell size and descent of the glyph</returns>
		public MetricsTw GetGlyphMetrics(ushort usChar)
		{
			// http://support.microsoft.com/?scid=kb%3Ben-us%3Bq241191&x=11&y=21
			GLYPHMETRICS gm = new GLYPHMETRICS();
			MAT2 mat2 = new MAT2();
			MetricsTw metricsTw = new MetricsTw();
			RectangleF blackbox;
			GdiDC dc = GdiDC.MetricsDC;
			lock (dc)
			{
				// The other matrix entries stay zero, giving an identity transform, so the metrics
				// describe the unrotated, unscaled glyph.
				mat2.eM11.Value = 1; mat2.eM22.Value = 1;
				Twips twCellWidth;
				dc.SelectFont(this);
				if (GDI.GetGlyphOutline(dc, usChar, GlyphOutlineBuffers.GGO_METRICS,
					ref gm, 0, Ptr.Null, ref mat2) == 65535)
					throw new GdiException("GetGlyphOutline");

				// Pixel-based metrics first
				blackbox = new RectangleF(gm.gmptGlyphOrigin.x,
					m_nMaxAscentPx - gm.gmptGlyphOrigin.y,// gmptGlyphOrigin.y is a top
					gm.gmBlackBoxX, gm.gmBlackBoxY);
				// The black box above is built in pixels. The origin's y counts up from the
				// baseline, so subtracting it from the pixel ascent gives the top offset: ascent
				// 12 and origin y 9 put the top 3 pixels below the cell top.
				metricsTw.BlackBox = RectTw.FromPixels(blackbox, dc);
				twCellWidth = Twips.FromInches(gm.gmCellIncX / dc.DpiY);
				// Cell height is the font's full ascent plus descent, the same for every glyph.
				metricsTw.Cell = new SizeTw(twCellWidth, (Twips)(m_twMaxAscent + m_twMaxDescent));
				metricsTw.Descent = m_twMaxDescent;
			}
			return metricsTw;
		}
		#endregion
	}
}
