using System;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>Numerator over a bar, numerator / denominator in a row, or set diagonally</summary>
	public enum MFractionStyle
	{
		Vertical,
		Solidus,
		Diagonal
	}

	/// <summary>
	/// Class representing fraction expressions. Components are ordered by the enumerated constants:
	///     Idx.Numerator
	///     Idx.Denominator
	///     Idx.FractionBar
	/// </summary>
	public class MFraction : MCompoundElement
	{
		public MFraction(MTree treeEq) : base(treeEq, 3)
		{
		}

		public MExpression Numerator
		{
			get { return (MExpression)m_arrComponents[Idx.Numerator];}
			set { m_arrComponents[Idx.Numerator] = (MExpression)value;
				m_fLayoutOk = false;}
		}

		public MExpression Denominator
		{
			get { return (MExpression)m_arrComponents[Idx.Denominator];}
			set { m_arrComponents[Idx.Denominator] = (MExpression)value;
				m_fLayoutOk = false;}
		}

		public MFractionStyle Style
		{
			get { return m_style;}
			set { m_style = value;
				m_fLayoutOk = false;}
		}

		public override void CalcLayout(LayoutContext lcontext)
		{
			Position = new PointTw((Twips)0, (Twips)0);

			Twips twDescent = (Twips)0;
			Twips twMarginY = lcontext.Scale(c_utwMarginY);

			// this is fraction context impacts denominator/numerator/bar only, as documented
			// in MathML standard.
			lcontext = lcontext.IncFractionLevel();

			// Arrange horizontally: center denominator and numerator.
			Numerator.CalcLayout(lcontext);
			Denominator.CalcLayout(lcontext);
			Numerator.IsBlackBoxMode = true;
			Denominator.IsBlackBoxMode = true;

			switch (m_style)
			{
				case MFractionStyle.Vertical:	
					twDescent = CalcVerticalLayout(lcontext);
					break;
				case MFractionStyle.Solidus:
					twDescent = CalcSolidusLayout(lcontext);
					break;
				case MFractionStyle.Diagonal:
					twDescent = CalcDiagLayout(lcontext);
					break;
			}

			AdjustLayout(lcontext, c_utwMarginX, c_utwMarginY);
			m_metrics.Descent = twDescent + twMarginY;
			m_fLayoutOk = true;
		}

		/// <summary>
		/// Calculates neccessary Position-properties of the components.
		/// </summary>
		#region CalcVerticalLayout
		private Twips CalcVerticalLayout(LayoutContext lcontext)
		{
			Twips twNumeratorShift = (Twips)(0.7 * lcontext.Scale(MTextChar.DefHeight));
			Twips twDenominatorShift = (Twips)(2.0 * lcontext.Scale(MTextChar.DefHeight));
			Twips twMinSpaceAboveBar = lcontext.Scale((UnscaledTw)(2*Twips.Pixel));
			Twips twMinSpaceBelowBar = lcontext.Scale((UnscaledTw)(2*Twips.Pixel));
			Twips twHorzBarExtra = lcontext.Scale(c_utwLineExtra);
			Twips twAxis = lcontext.Scale(c_utwBaseToCentre);

			// Create an auxiliary stretchy "horizontal bar" first - it is used in positioning
			// as well as rendering.
			m_symbBar = new MStretchySymbol(m_treeEq, "HorzBar");
			m_symbBar.IsBlackBoxMode = true;
			// The bar is placed in the component array so it is aligned, adjusted and rendered
			// like any other component. Each layout pass replaces it.
			m_arrComponents[Idx.FractionBar] = m_symbBar;
			m_symbBar.Length = twHorzBarExtra +
				System.Math.Max(Numerator.BlackBox.Width, Denominator.BlackBox.Width);
			m_symbBar.CalcLayout(lcontext); // but do not adjust its position...

			// ...because it will be repositioned after aligning columns horizontally.
			AlignColumnX(m_arrComponents, (Twips)0, AlignX.Centre);

			// position the components in a vertical fraction layout

			// Next align bar with respect to numerator: use min. distance
			PointTw ptPos = m_symbBar.Position;
			// The bar goes below the numerator baseline by a shift of 0.7 of the default height,
			// but never closer than the minimum gap to the numerator.
			ptPos.Y = System.Math.Max(Numerator.BlackBox.Top + Numerator.AscentBB + twNumeratorShift,
				Numerator.BlackBox.Bottom + twMinSpaceAboveBar);
			m_symbBar.Position = ptPos;

			// Finally align denominator with respect to bar: use min. distance
			ptPos = Denominator.Position;
			ptPos.Y = m_symbBar.BlackBox.Bottom + System.Math.Max(twMinSpaceBelowBar,
				twDenominatorShift - Denominator.AscentBB);
			Denominator.Position = ptPos;

			// Descent is measured from the bar, then the axis height is taken off, so the bar sits
			// on the math axis.
			return Denominator.BlackBox.Bottom - m_symbBar.BlackBox.Bottom-twAxis;
		}
		#endregion
		#region CalcSolidusLayout
		private Twips CalcSolidusLayout(LayoutContext lcontext)
		{
			PointTw ptPos = new PointTw(0, 0);
			Twips twAscent, twDescent;
			m_symbBar = new MStretchySymbol(m_treeEq, "FwSlash");
			m_arrComponents[Idx.FractionBar] = m_symbBar;

			// Use the max ascent/descent so that the result looks better.
			twAscent = (Twips)System.Math.Max(Numerator.AscentBB, Denominator.AscentBB);
			twDescent = (Twips)System.Math.Max(Numerator.DescentBB, Denominator.DescentBB);
			m_symbBar.Length = twAscent + twDescent;
			m_symbBar.CalcLayout(lcontext);
			ptPos.X = 0;
			ptPos.Y = twAscent - Numerator.AscentBB;
			Numerator.Position = ptPos;
			ptPos.X = Numerator.Cell.Right;
			ptPos.Y = 0;
			m_symbBar.Position = ptPos;
			// The denominator's black box offset is added to its X because it is in black box mode
			// and its cell would start at the slash right edge.
			ptPos.X = m_symbBar.Cell.Right + Denominator.Metrics.BlackBox.Left;
			ptPos.Y = twAscent - Denominator.AscentBB;
			Denominator.Position = ptPos;

			return twDescent;
		}
		#endregion
		#region CalcDiagLayout
		private Twips CalcDiagLayout(LayoutContext lcontext)
		{
			Twips twOverShoot = lcontext.Scale((UnscaledTw)(2 * Twips.Pixel));
			// This value is negative, so the diagonal bar is shorter than twice the taller
			// operand.
			Twips twHorzBarReduce = lcontext.Scale((UnscaledTw)(-4 * 2 * Twips.Pixel));
			Twips twAxis = lcontext.Scale(c_utwBaseToCentre);

			PointTw ptPos = new PointTw(0, 0);
			m_symbBar = new MStretchySymbol(m_treeEq, "DiagSlash");
			m_arrComponents[Idx.FractionBar] = m_symbBar;
			m_symbBar.Length = 2 * System.Math.Max(Numerator.BlackBox.Height, Denominator.BlackBox.Height)
				+ twHorzBarReduce;
			m_symbBar.CalcLayout(lcontext);
			m_symbBar.IsBlackBoxMode = true;

			Numerator.Position = ptPos;
			// Positioning of the slash bar is very poor at the moment (0.6.9) for long
			// fractions.
			ptPos.Y = Numerator.BlackBox.Bottom + twOverShoot - m_symbBar.BlackBox.Height/2;
			ptPos.X = Numerator.BlackBox.Right - m_symbBar.BlackBox.Width/2 + twOverShoot;
			m_symbBar.Position = ptPos;
			ptPos.Y = Numerator.BlackBox.Bottom + 2 * twOverShoot;
			ptPos.X = Numerator.BlackBox.Right + 2 * twOverShoot;
			Denominator.Position = ptPos;

			return m_symbBar.BlackBox.Height/2 - twAxis;
		}
		#endregion

		#region Constants
		private static readonly UnscaledTw c_utwUp			= (UnscaledTw)30; // 30u, Ch. C.31 p. 151, Th. Sect. IV p. 184/186 (13/36)
		private static readonly UnscaledTw c_utwDown		= (UnscaledTw)0; //0u, Ch. C.31 p. 151, Th. Sect. IV p. 184/186 (14/36)
		private static readonly UnscaledTw c_utwLineExtra	= (UnscaledTw)30; // 30u, Ch. C.29, p.119, Th. Sect. IV, p. 185 (25/36)
		private static readonly UnscaledTw c_utwLineThickness= (UnscaledTw)15; // 15u, Ch. C.29, p.119, Th. Sect. IV, p. 185 (24/36)
		#endregion

		// This is the fraction style to use -- really your renderer should take care of
		// editing/viewing/printing or other output formats.
		private MStretchySymbol		m_symbBar = null;
		private MFractionStyle		m_style	= MFractionStyle.Vertical;

		private struct Idx 
		{	// Note: *must* match constructor param nComponents in base
			internal const int Numerator = 0;
			internal const int Denominator = 1;
			internal const int FractionBar = 2;
		}
	}
}
