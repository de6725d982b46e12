/*
 * Lays out a base expression with up to six optional annotations: right sub and superscript, under
 * and over scripts, and left sub and superscript. They are held in the seven slots of the
 * inherited component array. CalcLayout lays out every non-null child, pins the base at the
 * origin, and then calls PositionUnderOver before PositionSubSuper, because the latter reads the
 * placed Over and Under boxes to push scripts clear of them. CalcSubSuperVertOffsets supplies the
 * vertical targets for all four corner scripts. IsBaseLeftExposed and IsBaseRightExposed decide
 * whether outer margins are added and whether kerning sees the base's own edge.
 */
using System;

namespace FenlaVik.Lambda.Renderer
{
    public class MScripted : MCompoundElement
    {
        /// <summary>
        /// Seven component slots, one per Idx constant. Any slot but Base may be null, while
        /// CalcLayout dereferences Base without a check.
        /// </summary>
        public MScripted(MTree treeEq)
            : base(treeEq, 7) 
        { }

        /// <summary>
        /// Slot indices into m_arrComponents; they must stay below the seven slots passed to the
        /// base constructor.
        /// </summary>
        private struct Idx
        {
            internal const int Base = 0;
            internal const int Sub = 1;
            internal const int Super = 2;
            internal const int Under = 3;
            internal const int Over = 4;
            internal const int SubLeft = 5;
            internal const int SuperLeft = 6;
        }

        public MExpression Base
        {
            get { return (MExpression) m_arrComponents[Idx.Base]; }
            set
            {
                // Every slot setter clears m_fLayoutOk so the next layout pass recomputes
                // positions.
                m_arrComponents[Idx.Base] = value;
                m_fLayoutOk = false;
            }
        }
        public MExpression Sub
        {
            get { return (MExpression)m_arrComponents[Idx.Sub]; }

            set
            {
                m_arrComponents[Idx.Sub] = value;
                m_fLayoutOk = false;
            }
        }
        public MExpression Super
        {
            get { return (MExpression) m_arrComponents[Idx.Super]; }
            set
            {
                m_arrComponents[Idx.Super] = value;
                m_fLayoutOk = false;
            }
        }
        public MExpression Under
        {
            get { return (MExpression)m_arrComponents[Idx.Under]; }
            set
            {
                m_arrComponents[Idx.Under] = value;
                m_fLayoutOk = false;
            }
        }
        public MExpression Over
        {
            get { return (MExpression) m_arrComponents[Idx.Over]; }
            set
            {
                m_arrComponents[Idx.Over] = value;
                m_fLayoutOk = false;
            }
        }
        public MExpression SubLeft
        {
            get { return (MExpression) m_arrComponents[Idx.SubLeft];  }
            set
            {
                m_arrComponents[Idx.SubLeft] = value;
                m_fLayoutOk = false;
            }
        }
        public MExpression SuperLeft
        {
            get
            {
                return (MExpression) m_arrComponents[Idx.SuperLeft];                    
            }
            set
            {
                m_arrComponents[Idx.SuperLeft] = value;
                m_fLayoutOk = false;
            }
        }

        /// <summary>
        /// When true, scripts are laid out with the same context as the base instead of one script
        /// level smaller.
        /// </summary>
        private bool m_fFullSizedScripts = false;
        public bool FullSizedScripts
        {
            get { return m_fFullSizedScripts; }
            set { m_fFullSizedScripts = value; }
        }

        public override void CalcLayout(LayoutContext lcontext)
        {
            Twips twMarginX = lcontext.Scale(c_utwMarginX);
            Twips twMarginY = lcontext.Scale(c_utwMarginY);

            // Set our position, default is top left
            Position = new PointTw(0, 0);

            // Ask all our sub-elements to layout
            foreach (MExpression e in this.Children)
            {
                if (e != null)
                {
                    // The base always keeps the current script level; annotations drop one level
                    // unless FullSizedScripts is set.
                    if (e == this.Base || this.FullSizedScripts)
                        e.CalcLayout(lcontext);
                    else
                        e.CalcLayout(lcontext.IncScriptLevel());

                    e.IsBlackBoxMode = true;
                }
            }

            // always position the base at the origin
            Base.Position = new PointTw(0, 0);

            //
            // Position the various annotations.
            //

            // positions the under overscripts
            PositionUnderOver(lcontext);

            // positions the sub superscripts
            PositionSubSuper(lcontext);

            // With nothing overhanging on the left, the left edge is taken from the base's own
            // ink, so no left margin is added; the right still gets twMarginX beyond the ink.
            if (IsBaseLeftExposed) 
            {
                // Set the allocation box overall size
                AdjustLayout(Base.BlackBox.Left, twMarginY);
                m_metrics.Cell = new SizeTw(m_metrics.BlackBox.Right + twMarginX, m_metrics.Cell.Height);
            }
            else
            {
                AdjustLayout(lcontext, c_utwMarginX, c_utwMarginY);                                            
            }
    
            // With nothing past the base on the right, the cell ends where the base's cell ends,
            // so any right margin from AdjustLayout is dropped.
            if (IsBaseRightExposed)
            {
                m_metrics.Cell = new SizeTw(Base.Cell.Right, m_metrics.Cell.Height);
            }

            // Base descent plus the height added below the base cell: base descent 60, cell height
            // 400 and base cell bottom 360 give 100, keeping the base's baseline as the element's
            // baseline.
            m_metrics.Descent = Base.Descent + (m_metrics.Cell.Height - Base.Cell.Bottom);
            m_fLayoutOk = true;
        }

        /// <summary>
        /// False when a left script exists or when Over or Under ink starts left of the base's ink.
        /// It reads positioned boxes, so it is only meaningful after the positioning steps of
        /// CalcLayout.
        /// </summary>
        private bool IsBaseLeftExposed
        {
            get
            {
                if (SubLeft != null || SuperLeft != null)
                    return false;

                // if Over isn't aligned with the left of the base.
                if (Over != null)
                {
                    if (Over.BlackBox.Left < Base.BlackBox.Left)
                        return false;
                }

                if (Under != null)
                {
                    if (Under.BlackBox.Left < Base.BlackBox.Left)
                        return false;
                }

                return true;    
            }        
        }

        /// <summary>
        /// Mirror of IsBaseLeftExposed for the right edge: it checks Sub and Super, and whether
        /// Over or Under ink extends past the base's right.
        /// </summary>
        private bool IsBaseRightExposed
        {
            get
            {
                if (Sub != null || Super != null)
                    return false;

                // if Over isn't aligned with the right of the base.
                if (Over != null)
                {
                    if (Over.BlackBox.Right > Base.BlackBox.Right)
                        return false;
                }

                if (Under != null)
                {
                    if (Under.BlackBox.Right > Base.BlackBox.Right)
                        return false;
                }

                return true;
            }
        }


        private void PositionUnderOver(LayoutContext lcontext)
        {
            // One pixel scaled to the current context; over and under scripts sit two of these
            // away from the base.
            Twips twOutOfBase = lcontext.Scale((UnscaledTw)Twips.Pixel);
            PointTw pt = new PointTw();

            if (Over != null)
            {
                // Centres the over script's cell across the base's ink width, corrected by its own
                // ink left. For example, base ink 600 wide, over cell 400 wide and ink left 0 give
                // X 100. Y lifts it by its ink height plus two pixels above the origin.
                pt.X = ((Base.BlackBox.Width - Over.Cell.Width) / 2 + Over.Metrics.BlackBox.Left);
                pt.Y = (Twips)(-Over.BlackBox.Height - 2 * twOutOfBase);

                Over.Position = pt;
            }

            if (Under != null)
            {
                pt.X = ((Base.BlackBox.Width - Under.Cell.Width) / 2 + Under.Metrics.BlackBox.Left);
                // The under script starts two pixels below the base's ink height, measured from
                // the origin where the base sits.
                pt.Y = (Twips)(Base.BlackBox.Height + 2 * twOutOfBase);

                Under.Position = pt;
            }
        }

        private void PositionSubSuper(LayoutContext lcontext)
        {
            Twips twSuperDy;
            Twips twSubDy;
            PointTw pt = new PointTw();

            // twExtra shifts only the superscript. It defaults to one pixel, and the next check
            // zeroes it when the base's ink reaches the right edge of its cell.
            Twips twExtra = lcontext.Scale((UnscaledTw)(1 * Twips.Pixel)), twExtraUnder=0;
            Twips twOutOfBase = lcontext.Scale((UnscaledTw)Twips.Pixel);

            if (Base.Cell.Right == Base.BlackBox.Right)
                twExtra = (Twips) 0;

            // nothing to position, return
            if ((Sub == null) && (Super == null) && (SubLeft == null) && (SuperLeft == null))
                return;

            // Calculate the offset of the Super and Sub components, assume
            // Base is positioned at the origin (0,0)
            CalcSubSuperVertOffsets(lcontext, out twSuperDy, out twSubDy);

            // Over replaces twExtra with how far its ink sticks out right of the base (never
            // negative) and sets twExtraUnder to its ink left when that is left of the origin
            // (never positive). Under then widens twExtra via Max and supplies twExtraUnder itself
            // when present.
            if (Over != null)
            {
                twExtra = (Twips)Math.Max(0, Over.BlackBox.Right - Base.BlackBox.Right);
                twExtraUnder = (Twips) Math.Min(0, Over.BlackBox.Left);
            }

            if (Under != null)
            {
                twExtra = (Twips)Math.Max(twExtra, Under.BlackBox.Right - Base.BlackBox.Right);
                twExtraUnder = (Twips) Math.Min(0, Under.BlackBox.Left);
            }

            if (Sub != null)
            {
                // Subscripts start one pixel right of the base's ink and ignore twExtra, so only
                // the superscript is pushed clear of an over or under overhang.
                pt.X = Base.BlackBox.Right + twOutOfBase;
                pt.Y = twSubDy - Sub.AscentBB;
                Sub.Position = pt;
            }

            if (Super != null)
            {
                pt.X = Base.BlackBox.Right + twOutOfBase + twExtra;
                pt.Y = twSuperDy - Super.AscentBB;
                Super.Position = pt;
            }

            if (SuperLeft != null)
            {
                // Left scripts end one pixel left of the origin and move further left by
                // twExtraUnder. For example, width 200, pixel 15 and overhang -40 give X -255.
                pt.X = -SuperLeft.BlackBox.Width - twOutOfBase + twExtraUnder;
                pt.Y = twSuperDy - SuperLeft.AscentBB;
                SuperLeft.Position = pt;
            }

            if (SubLeft != null)
            {
                pt.X = -SubLeft.BlackBox.Width - twOutOfBase + twExtraUnder;
                pt.Y = twSubDy - SubLeft.AscentBB;
                SubLeft.Position = pt;
            }

        }


        /// <summary>
        /// Computes both offsets first relative to the base's ink top, then adds Base.AscentBB at
        /// the end. twSupHeight is the largest DescentBB among the superscripts and twSubHeight the
        /// largest AscentBB among the subscripts; each stays 0 when its scripts are absent.
        /// </summary>
        private void CalcSubSuperVertOffsets(LayoutContext lcontext,
            out Twips twSuperDy, out Twips twSubDy)
        {
            Twips twCapHt   = lcontext.Scale(MTextChar.DefHeight);
            Twips twBaseToCentre = lcontext.IncScriptLevel().Scale(c_utwBaseToCentre);
            // Rise and base-to-centre are scaled one script level down since they measure
            // script-sized gaps; cap height uses the current level.
            Twips twScriptRise  = lcontext.IncScriptLevel().Scale((UnscaledTw)Twips.Pixel),
                twScriptHalfRise = (Twips) (twScriptRise*0.5),
                twScriptDrop = -twCapHt*0.9,
                twMidDrop =  twScriptRise;

            Twips twSupHeight = 0, twSubHeight = 0;

            if (Sub != null)
                twSubHeight = Math.Max(Sub.AscentBB, twSubHeight);

            if (SubLeft != null)
                twSubHeight = Math.Max(SubLeft.AscentBB, twSubHeight);

            if (Super != null)
                twSupHeight = Math.Max(Super.DescentBB, twSupHeight);

            if (SuperLeft != null)
                twSupHeight = Math.Max(SuperLeft.DescentBB, twSupHeight);

            // If we fit into middle, do so
            if (Base.Ascent - lcontext.Scale(MTextChar.DefAscent) < twMidDrop &&
                Base.Descent - lcontext.Scale(MTextChar.DefDescent) < twMidDrop &&
                Base.AscentBB - twCapHt < twCapHt * 0.5)
            {
                twSuperDy = twScriptDrop;
                twSubDy   = twScriptHalfRise;
            }
            else
            {
                twSuperDy = Math.Min(-0.5*twCapHt, -Base.AscentBB + twBaseToCentre);
                twSubDy   = Math.Max(twBaseToCentre, Base.DescentBB + twBaseToCentre);
            }

            if ((Super == null) && (SuperLeft == null))
            {
                // With only subscripts, twSubDy is at least the subscript AscentBB minus 0.4 cap
                // height; for example, cap 300 and AscentBB 200 force at least 80.
                twSubDy = Math.Max(twSubDy, twSubHeight - twCapHt * 0.4);
            }
            else
            {
                // Raises the superscript so that twSuperDy plus its DescentBB stays at least 0.4
                // cap height above the base's ink top.
                twSuperDy = Math.Min(twSuperDy, -twSupHeight - twCapHt*0.4);

                // we have Sub and Super scripts, make sure they are not too close
                if ((Sub != null) || (SubLeft != null))
                {
                    // When the two clearances together are under five script pixels, the subscript
                    // moves down to make them exactly five. For example, twSuperDy -100,
                    // twSupHeight 20, twSubDy 30, twSubHeight 60 and pixel 15 give 50, so twSubDy
                    // becomes 55.
                    if (-twSuperDy - twSupHeight + (twSubDy - twSubHeight) < (5 * twScriptRise))
                    {
                        twSubDy = 5 * twScriptRise + twSuperDy + twSupHeight + twSubHeight;

                        // and likely too far below to work correctly
                        Twips twReFine = (Twips) (twCapHt*0.4 - (-twSuperDy - twSupHeight));
                        if (twReFine > 0)
                        {
                            twSubDy -= twReFine;
                            twSuperDy -= twReFine;
                        }
                    }
                }
            }

            // Now move relative to the baseline
            twSubDy += Base.AscentBB;
            twSuperDy += Base.AscentBB;
        }

        /// <summary>
        /// Kerning looks through to the base only when nothing sits beside that edge; otherwise the
        /// scripted element kerns as Normal.
        /// </summary>
        internal override KernType KernTypeLeft
        {
            get
            {
                if (IsBaseLeftExposed)
                    return Base.KernTypeLeft;

                return KernType.Normal;
            }
        }

        internal override KernType KernTypeRight
        {
            get
            {
                if (IsBaseRightExposed)
                    return Base.KernTypeRight;

                return KernType.Normal;
            }
        }

    }
}
