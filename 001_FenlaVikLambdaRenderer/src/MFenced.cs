using System;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// Class representing expression in fences. Components are ordered by the enumerated constants:
	///     Idx.FencedExp
	///     Idx.HeadFence
	///     Idx.TailFence
	///     Idx.OverlayFence
	/// </summary>
	public class MFenced : MCompoundElement
	{
		public MFenced(MTree treeEq) : base(treeEq, 4)
		{
		}

		public MStretchySymbol HeadFence
		{
			get { return (MStretchySymbol)m_arrComponents[Idx.HeadFence];}
			// Every component setter clears m_fLayoutOk so the next layout pass recomputes this
			// node.
			set { m_arrComponents[Idx.HeadFence] = (MNode)value;
				m_fLayoutOk = false;}
		}

		public MStretchySymbol TailFence
		{
			get { return (MStretchySymbol)m_arrComponents[Idx.TailFence];}
			set { m_arrComponents[Idx.TailFence] = (MNode)value;
				m_fLayoutOk = false;}
		}

		public MStretchySymbol OverlayFence
		{
			get { return (MStretchySymbol)m_arrComponents[Idx.OverlayFence];}
			set { m_arrComponents[Idx.OverlayFence] = (MNode)value;
				m_fLayoutOk = false;}
		}

		public MExpression FencedExp
		{
			get { return (MExpression)m_arrComponents[Idx.FencedExp];}
			set { m_arrComponents[Idx.FencedExp] = (MExpression)value;
				m_fLayoutOk = false;}
		}

		/// <seealso cref="MNode.CalcLayout"/>
		public override void	CalcLayout(LayoutContext lcontext)
		{
			Position = new PointTw((Twips)0, (Twips)0);

			bool	fHorizontal;
			PointTw	ptPos;
			Twips	twHeightDiff;
			Twips	twAxis = lcontext.Scale(c_utwBaseToCentre);

			// Either fHorizontal is set for all fences, or none of them.
			if (HeadFence != null)
				fHorizontal = HeadFence.Horizontal;
			else if (TailFence != null)
				fHorizontal = TailFence.Horizontal;
			else	// can be set on  OverlayFence only
				fHorizontal = OverlayFence.Horizontal;

			// First calculate layout of the fenced expression.
			FencedExp.CalcLayout(lcontext);
			// Turn FencedExp in direction of fences: How fences are stretched depends
			// on FencedExp.BlackBox, not .Cell, *even* in width direction.
			FencedExp.IsBlackBoxMode = true;

			if (fHorizontal)
			{
				// Now calculate layout of the fences.
				if (HeadFence != null)
				{
					HeadFence.Length = FencedExp.BlackBox.Width;
					HeadFence.CalcLayout(lcontext);
				}
				if (TailFence != null)
				{
					TailFence.Length = FencedExp.BlackBox.Width;
					TailFence.CalcLayout(lcontext);
				}
				if (OverlayFence != null)
				{
					OverlayFence.Length = FencedExp.BlackBox.Width;
					OverlayFence.CalcLayout(lcontext);
				}

				// Second adjust position of fenced expression and the fences.
				// Horizontal fences are placed above and below the fenced expression.
				// We set the fences' BoundingBox (and Cell), *not* the fences' component positions.
				ptPos = new PointTw(0, 0);
				if (HeadFence != null)
				{
					HeadFence.Position = ptPos;
					ptPos.Y = HeadFence.Cell.Bottom;
				}

				FencedExp.Position = ptPos;
				// TailFence starts at the black box bottom, not the cell bottom, so the
				// expression's margins do not open a gap.
				ptPos.Y = FencedExp.BlackBox.Bottom;

				if (TailFence != null)
					TailFence.Position = ptPos;
			}
			else	// vertical
			{
				// Now calculate layout of the fences.
				if (HeadFence != null)
				{
					HeadFence.Length = FencedExp.BlackBox.Height;
					HeadFence.CalcLayout(lcontext);
				}
				if (TailFence != null)
				{
					TailFence.Length = FencedExp.BlackBox.Height;
					TailFence.CalcLayout(lcontext);
				}
				if (OverlayFence != null)
				{
					OverlayFence.Length = FencedExp.BlackBox.Height;
					OverlayFence.CalcLayout(lcontext);
				}

				// Second adjust position of fenced expression and the fences.
				// Vertical fences are placed left and right of the fenced expression.
				// Twips twHeightDiff - what about the fences' height is to be cut-off.
				Twips twOverrun = FencedExp.BlackBox.Height;
				ptPos = new PointTw(0, 0);
				if (HeadFence != null)
				{
					twOverrun = System.Math.Min(twOverrun, (Twips)(HeadFence.BlackBox.Height - HeadFence.Cell.Height));
					HeadFence.Position = ptPos;
					ptPos.X = HeadFence.Cell.Right;
				}
				FencedExp.Position = ptPos;
				ptPos.X = FencedExp.BlackBox.Right;
				if (TailFence != null)
				{
					twOverrun = System.Math.Min(twOverrun, (Twips)(TailFence.BlackBox.Height - TailFence.Cell.Height));
					TailFence.Position = ptPos;
				}
				// The offset between the expression's black box centre and its math axis. A black
				// box 400 high with AscentBB 300 and axis 100 gives 200 - 200 = 0, so no move.
				twHeightDiff = FencedExp.BlackBox.Height/2 - (FencedExp.AscentBB - twAxis);
				// The expression is recentred on the fences only when the shift fits within the
				// overrun of every fence.
				if (System.Math.Abs(twHeightDiff) <= twOverrun)
				{
					ptPos = FencedExp.Position;
					ptPos.Y += twHeightDiff;
					FencedExp.Position = ptPos;
				}
			}

			// Third any overlays should be centered around the BlackBox - only
			// purpose of fences is to not throw off any calculations in any possible
			// way - any scaling due to overlay is ultimately ignored and has no 
			// dependency. If the overlay is stretchy, it should not be changed.
			if (OverlayFence != null)
			{
				// The overlay is centred on the final black box of the expression, after any
				// vertical shift above.
				ptPos.X = FencedExp.BlackBox.Left+(FencedExp.BlackBox.Width-OverlayFence.BlackBox.Width)/2;
				ptPos.Y = FencedExp.BlackBox.Top+(FencedExp.BlackBox.Height-OverlayFence.BlackBox.Height)/2;
				OverlayFence.IsBlackBoxMode = true;
				OverlayFence.Position = ptPos;
			}

			// Forth adjust BoundingBox and Cell of this node to include margins and
			// children bounding boxes.
			AdjustLayout(lcontext, c_utwMarginX, c_utwMarginY);

			// ...this is "descent" from the bounding box so descent is measured downwards...
			if ((HeadFence != null && HeadFence.IsCentred) || (TailFence != null && TailFence.IsCentred))
				m_metrics.Descent = m_metrics.Cell.Height / 2 - twAxis;
			else
				m_metrics.Descent = FencedExp.Descent + (m_metrics.Cell.Height - FencedExp.Cell.Bottom);

			m_fLayoutOk = true;
		}

		private struct Idx 
		{	// Note: *must* match constructor param nComponents in base
			internal const int FencedExp = 0;
			internal const int HeadFence = 1;
			internal const int TailFence = 2;
			internal const int OverlayFence = 3;
		}
	}
}
