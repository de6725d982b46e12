// Stand-in for the Windows GDI, User and Kernel declarations (structs, constants and enums) that
// the renderer passes to the device layer. Only the members the renderer uses are declared.
using System;

namespace Win32
{
	/// <summary>The null handle</summary>
	public class Ptr
	{
		public static readonly IntPtr Null = IntPtr.Zero;
	}

	/// <summary>Font weights</summary>
	public class Const
	{
		public const int FW_BOLD = 700;
	}

	/// <summary>Text alignment flags; they are added together, so they are plain integers</summary>
	public class TextAlignModes
	{
		public const int TA_LEFT = 0;
		public const int TA_TOP = 0;
		public const int TA_BASELINE = 24;
	}

	public enum BackgroundMode
	{
		TRANSPARENT = 1,
		OPAQUE = 2
	}

	public enum MappingModes
	{
		MM_TEXT = 1,
		MM_ANISOTROPIC = 8
	}

	public enum DisplayPropertiesNumber
	{
		HORZRES = 8,
		VERTRES = 10,
		LOGPIXELSX = 88,
		LOGPIXELSY = 90
	}

	public enum PenStyle
	{
		PS_SOLID = 0
	}

	public enum StockObject
	{
		NULL_BRUSH = 5
	}

	public enum GlyphOutlineBuffers
	{
		GGO_METRICS = 0
	}

	public enum FontQuality : byte
	{
		NONANTIALIASED_QUALITY = 3,
		ANTIALIASED_QUALITY = 4
	}

	public struct POINT
	{
		public int x;
		public int y;
	}

	public struct SIZE
	{
		public int cx;
		public int cy;
	}

	/// <summary>A font description; lfHeight is in logical units of the DC the font is used on
	/// (negative: character height, positive: cell height)</summary>
	public struct LOGFONT
	{
		public int lfHeight;
		public int lfWeight;
		public byte lfItalic;
		public byte lfCharSet;
		public byte lfQuality;
		/// <summary>ANSI face name, null-terminated</summary>
		public byte[] lfFaceName;
	}

	/// <summary>Font metrics in logical units</summary>
	public struct TEXTMETRIC
	{
		public int tmAscent;
		public int tmDescent;
	}

	/// <summary>Glyph metrics in device pixels; the origin's y counts up from the baseline</summary>
	public struct GLYPHMETRICS
	{
		public int gmBlackBoxX;
		public int gmBlackBoxY;
		public POINT gmptGlyphOrigin;
		public short gmCellIncX;
		public short gmCellIncY;
	}

	/// <summary>A 16.16 fixed-point number</summary>
	public struct FIXED
	{
		public ushort Fract;
		public short Value;
	}

	/// <summary>A transformation matrix for GetGlyphOutline</summary>
	public struct MAT2
	{
		public FIXED eM11;
		public FIXED eM12;
		public FIXED eM21;
		public FIXED eM22;
	}

	/// <summary>A, B and C widths of a character in logical units</summary>
	public struct ABC
	{
		public int abcA;
		public int abcB;
		public int abcC;
	}

	/// <summary>A pen description; only lopnWidth.x counts, in logical units</summary>
	public struct LOGPEN
	{
		public int lopnStyle;
		public POINT lopnWidth;
		public int lopnColor;
	}
}
