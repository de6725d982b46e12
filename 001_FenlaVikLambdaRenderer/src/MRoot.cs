// Temporary class - most hideous example of a pseudo class known to man!

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// Class representing roots. Components are ordered by the enumerated constants:
	///     Idx.RootedExp
	///     Idx.Power
	///     Idx.Radical
	///     Idx.HorzBar
	/// </summary>
	public class MRoot : MCompoundElement
	{
		private readonly UnscaledTw c_utwPowerDx = (UnscaledTw)(5*Twips.Pixel);
		private readonly UnscaledTw c_utwPowerDy = (UnscaledTw)(4*Twips.Pixel);

		public MRoot(MTree treeEq) : base(treeEq, 4)
		{
			// item 0 and 1 are where the rooted expression and "power" are to go
			m_symbRadical = new MStretchySymbol(treeEq, "Root");
			m_symbHorzBar = new MStretchySymbol(treeEq, "RootHBar");
			m_arrComponents[Idx.Radical] = m_symbRadical;
			m_arrComponents[Idx.HorzBar] = m_symbHorzBar;
		}

		public MExpression RootedExp
		{
			get { return (MExpression)m_arrComponents[Idx.RootedExp];}
			set { m_arrComponents[Idx.RootedExp] = (MExpression)value;
				m_fLayoutOk = false;}
		}

		public MExpression Power
		{
			get { return (MExpression)m_arrComponents[Idx.Power];}
			set { m_arrComponents[Idx.Power] = (MExpression)value;
				m_fLayoutOk = false;}
		}

		public override void	CalcLayout(LayoutContext lcontext)
		{
			Position = new PointTw((Twips)0, (Twips)0);

			Twips twAxis = lcontext.Scale(c_utwBaseToCentre);
			Twips twPowerDx = lcontext.Scale(c_utwPowerDx);
			Twips twPowerDy = lcontext.Scale(c_utwPowerDy);

			PointTw	ptPos = new PointTw(0, 0);
			MGlyph	glyphLastOfSymb = null;

			RootedExp.CalcLayout(lcontext);
			RootedExp.IsBlackBoxMode = true;

			m_symbRadical.Length = RootedExp.BlackBox.Height;
			m_symbHorzBar.Length = RootedExp.BlackBox.Width;
			m_symbRadical.CalcLayout(lcontext);
			m_symbRadical.IsBlackBoxMode = true;
			m_symbRadical.Position = new PointTw(0, 0);

			m_symbHorzBar.CalcLayout(lcontext);
			m_symbHorzBar.IsBlackBoxMode = true;
			m_symbHorzBar.Position = new PointTw(m_symbRadical.BlackBox.Right, 0);

			// The expression is centred under the bar, which starts at the right edge of the
			// radical.
			ptPos.X = m_symbHorzBar.BlackBox.Left + (m_symbHorzBar.BlackBox.Width - RootedExp.BlackBox.Width)/2;
			ptPos.Y = (m_symbRadical.BlackBox.Height - RootedExp.BlackBox.Height)/2;
			RootedExp.Position = ptPos;

			// Obtain last symbol.
			foreach (MGlyph node in m_symbRadical.Children)
				glyphLastOfSymb = node;

			if (Power != null)
			{
				Power.CalcLayout(lcontext.IncScriptLevel());
				Power.IsBlackBoxMode = true;
				// The power starts to the left of zero, reaching back into the radical by
				// twPowerDx. AdjustLayout then moves everything right.
				ptPos.X = -Power.BlackBox.Width + twPowerDx;
				ptPos.Y = -twPowerDy - Power.BlackBox.Height
					+ (m_symbRadical.BlackBox.Bottom - glyphLastOfSymb.DescentBB);
				Power.Position = ptPos;
			}

			AdjustLayout(lcontext, c_utwMarginX, c_utwMarginY);

			//..this is "descent" from the bounding box so descent is measured downwards...
			m_metrics.Descent = RootedExp.Descent + (m_metrics.Cell.Height - RootedExp.Cell.Bottom);

			m_fLayoutOk = true;
		}

		private MStretchySymbol m_symbRadical;
		private MStretchySymbol m_symbHorzBar;

		private struct Idx 
		{	// Note: *must* match constructor param nComponents in base
			internal const int RootedExp = 0;
			internal const int Power = 1;
			internal const int Radical = 2;
			internal const int HorzBar = 3;
		}
	}
}
