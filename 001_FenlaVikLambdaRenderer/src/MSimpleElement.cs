using System.Drawing;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// A base class for other simple equation types to inherit form, like symbols, icons, graphics
	/// or matrices.
	/// </summary>
	public abstract class MSimpleElement : MElement
	{
		#region MSimpleElement

		protected MSimpleElement(MTree treeEq) : base(treeEq)
		{
		}

		#endregion
	}
	#region MGlyph
	/// <summary>-
	/// Class representing symbols in an equation. Many symbols have a very
	/// similar behavior, so we keep the code in this one class instead of
	/// subdividing it further (simpler and straightforward).
	/// </summary>
	public class MGlyph : MSimpleElement
	{
		/// <summary>
		/// Instantiate a glyph (character symbol) component.
		/// Derived classes may wish to call other constructors
		/// with fixed font style parameters, for example..
		/// </summary>
		/// <param name="treeEq">Root component of the tree</param>
		/// <param name="usChar">Unicode character value to use as glyph</param>
		internal MGlyph(MTree treeEq, ushort usChar) : base(treeEq)
		{
			// A glyph made without font info keeps the default FontInfoUtw until Font is set.
			m_usChar = usChar;
		}

		/// <summary>
		/// Create a copy of the given glyph.
		/// </summary>
		internal MGlyph(MGlyph glyph) : this(glyph.m_treeEq, glyph.m_usChar, glyph.m_fontinfo)
		{}

		/// <summary>
		/// Instantiate a glyph (character symbol) component.
		/// Derived classes may wish to call other constructors
		/// with fixed font style parameters, for example..
		/// </summary>
		/// <param name="treeEq">Root component of the tree</param>
		/// <param name="usChar">Unicode character value to use as glyph</param>
		/// <param name="fontinfo">Untransformed (unscaled) font attributes for rendering</param>
		internal MGlyph(MTree treeEq, ushort usChar, FontInfoUtw fontinfo) : this(treeEq, usChar)
		{
			m_fontinfo = fontinfo;
		}

		/// <summary>
		/// Return the font attributes for this glyph.
		/// </summary>
		public FontInfoUtw	Font
		{
			get
			{
				return m_fontinfo;
			}
			set
			{
				m_fontinfo = value;
			}
		}

		/// <seealso cref="MNode.CalcLayout"/>
		public override void	CalcLayout(LayoutContext lcontext)
		{
			Position = new PointTw((Twips)0, (Twips)0);
			// The font is picked by the scaled size at layout time, so Render relies on CalcLayout
			// having run first.
			m_font = FontCache.GetFont(m_fontinfo.Scale(lcontext.ScaleFactor));
			// Glyph metrics replace this node's metrics entirely, including descent.
			m_metrics = m_font.GetGlyphMetrics(m_usChar);
			m_fLayoutOk = true;
		}

		/// <seealso cref="MNode.Render"/>
		public override void	Render(GdiDC dc, PointTw ptParent)
		{
			// DrawChar takes a baseline origin, so the ascent is added to the cell top.
			PointTw ptRelOrigin = new PointTw(Cell.Left, Cell.Top + Ascent);
			ptRelOrigin = ptRelOrigin.OffsetBy(ptParent);
			dc.DrawChar(ptRelOrigin, m_font, m_usChar);
		}
		protected ushort	m_usChar;
		protected FontInfoUtw		m_fontinfo;
		private GdiFont		m_font;
	}
	#endregion
}
