/*
 * Text character glyph whose constructor fixes the font name, size, style and anti-aliasing,
 * together with static default character metrics. CalcDefaultDimensions lays out an 'x' in a
 * throwaway tree at scale 1.0 and keeps its height, ascent and descent as unscaled values, so
 * layouts can scale them later. These statics are shared by every tree and hold the values from
 * the most recent call.
 */
using GdiPlus = System.Drawing.Drawing2D;

namespace FenlaVik.Lambda.Renderer
{
	public class MTextChar : MGlyph
	{
		private static UnscaledTw m_utwDefHeight;
		private static UnscaledTw m_utwDefAscent;
		private static UnscaledTw m_utwDefDescent;

		//********************** Construction *****************
		#region Construction
		public MTextChar(MTree treeEq, char cChar, GdiFont.Style style, string strFontName, double dFontSize)
			: base(treeEq, (ushort)cChar)
		{
			m_fontinfo = new FontInfoUtw(strFontName);
			// The size arrives in points, and UnscaledTw.FromPoints multiplies by 20, so 12 points
			// gives 240.
			m_fontinfo.Size = UnscaledTw.FromPoints(dFontSize);
			m_fontinfo.Style = style;
			m_fontinfo.AntiAlias = true;
		}

		//Precalculate the "typical" dimensions of a character
		public static void CalcDefaultDimensions(string strFontName, double dFontSize)
		{
			MTree tree = new MTree();
			MTextChar mtch = new MTextChar(tree, 'x', GdiFont.Style.Regular, strFontName, dFontSize);
			// Laying out at scale 1.0 keeps the stored metrics unscaled, so each LayoutContext can
			// apply its own factor to them.
			mtch.CalcLayout(new LayoutContext(1.0));//do scaling in here
			m_utwDefHeight = new UnscaledTw(mtch.BlackBox.Height);
			m_utwDefAscent = new UnscaledTw(mtch.Ascent);
			m_utwDefDescent = new UnscaledTw(mtch.Descent);
		}
		#endregion

		//********************** Properties ******************
		#region Properties
		public static UnscaledTw DefHeight
		{
			get { return m_utwDefHeight; }
		}

		public static UnscaledTw DefAscent
		{
			get { return m_utwDefAscent; }
		}

		public static UnscaledTw DefDescent
		{
			get { return m_utwDefDescent; }
		}
		#endregion

		//******************* Layout ******************
		#region Layout
		internal override KernType KernTypeLeft
		{
			get { return FenlaVik.Lambda.Renderer.KernType.Text; }
		}
		#endregion

	}//class MTextChar
}//namespace
