using System;
using System.Collections;
using System.Drawing;

namespace FenlaVik.Lambda.Renderer
{
    /// <summary>
    /// Implement most of the complex layout of a stretchy symbol. The symbol
    /// can be split into 3 components. Either single glyph or composite glyph. The primary
    /// use of stretchy symbols being delimiters for inside standard brackets, (parenthesis
    /// square braces and curly braces).
    /// </summary>
    public class MStretchySymbol : MNode
    {
        private StretchySymbInfo m_symbinfo;
        private Twips m_twLength;

        private MGlyph[] m_arrSimpleGlyphs = null;
        private MGlyph m_glyphStretch = null;
        private MGlyph m_glyphStart = null;
        private MGlyph m_glyphEnd = null;
        private MGlyph m_glyphFiller = null;
        private MGlyph m_glyphMiddle = null;

        private MGlyph[] m_arrSubGlyphs = null;

        /// <summary>
        /// Glyphs for every size and piece are created once, here. CalcLayout only picks one of
        /// them and positions it.
        /// </summary>
        public MStretchySymbol(MTree treeEq, string strSymbol) : base(treeEq)
        {            
            int i = 0;
            m_symbinfo = GlyphMap.GetStretchySymbInfo(strSymbol);
            m_arrSimpleGlyphs = new MGlyph[m_symbinfo.SimpleGlyphs.Length];

            foreach (ushort codepoint in m_symbinfo.SimpleGlyphs)
            {
                m_arrSimpleGlyphs[i++] = new MGlyph(treeEq, codepoint, m_symbinfo.Font);
            }

            FontInfoUtw fui = new FontInfoUtw(m_symbinfo.Font);

            // Joins between pieces won't be pretty if anti-aliased
            fui.AntiAlias = false;

            // A non-zero StretchChar means the symbol scales as one glyph. Otherwise it is built
            // from start, filler and end pieces, plus a middle piece when MiddleChar is non-zero.
            if (m_symbinfo.StretchChar != 0)
            {
                m_glyphStretch = new MGlyph(treeEq, m_symbinfo.StretchChar, fui);
            }
            else
            {
                m_glyphStart = new MGlyph(treeEq, m_symbinfo.StartChar, fui);
                m_glyphFiller = new MGlyph(treeEq, m_symbinfo.FillerChar, fui);
                m_glyphEnd = new MGlyph(treeEq, m_symbinfo.EndChar, fui);
                if (m_symbinfo.MiddleChar != 0)
                    m_glyphMiddle = new MGlyph(treeEq, m_symbinfo.MiddleChar, fui);
            }

            m_fLayoutOk = true;
        }

        #region Exposed layout control methods

        public bool Horizontal
        {
            get { return m_symbinfo.Horizontal; }
        }

        public bool IsCentred
        {
            get
            {
                return (m_glyphMiddle != null);
            }
        }

        // Set/Get length of symbol
        public Twips Length
        {
            get { return m_twLength; }
            set { m_twLength = value; }
        }

        public override IEnumerable Children
        {
            // Null until CalcLayout has run.
            get { return m_arrSubGlyphs; }
        }

        public override void CalcLayout(LayoutContext lcontext)
        {
            // Just start at zero, will be made relative to the baseline later
            Position = new PointTw(0, 0);

            Twips twWidth = 0;
            MGlyph glyphFit = null;
            Twips twMinFit = (Twips)Double.MaxValue;
            // The target covers the requested Length plus the symbol's own scaled extra length.
            Twips twMinLength = m_twLength +
                                lcontext.Scale(m_symbinfo.LengthExtra);
            Twips twSpaceExtra = lcontext.Scale(m_symbinfo.SpaceExtra);

            //
            // Determine suitable single-piece glyph with minimum extra coverage
            // beyond the required length.
            //

            foreach (MGlyph glyphSimple in m_arrSimpleGlyphs)
            {
                glyphSimple.CalcLayout(lcontext);

                if (Horizontal)
                    twWidth = glyphSimple.BlackBox.Width;
                else
                    twWidth = glyphSimple.BlackBox.Height;

                // Chooses the shortest single-piece glyph that still reaches the target. Glyphs
                // that are too short are never picked, even when they come close.
                if (twWidth >= twMinLength && twWidth < twMinFit)
                {
                    twMinFit = twWidth;
                    glyphFit = glyphSimple;
                }
            }


            if (glyphFit != null)
            {
                // Scaled single piece glyph fit best
                m_arrSubGlyphs = new MGlyph[] { glyphFit };
                twWidth = twMinFit;
            }
            else if (m_glyphStretch == null)
            {
                // Try to use a variable number of pieces for compound glyph
                twWidth = CalcCompoundLayout(lcontext, twMinLength);
            }
            else
            {
                // Use single piece (stretchable) glyph
                twWidth = CalcStretchedLayout(lcontext, twMinLength);
            }


            //
            // Position the calculated parts
            //
            if (Horizontal)
                AdjustLayout((Length - twWidth)/2, twSpaceExtra);
            else
                AdjustLayout(twSpaceExtra, (Length - twWidth)/2);

            // Just set this to zero since everything is sitting on the baseline
            m_metrics.Descent = (Twips)0;
            
            m_fLayoutOk = true;
        }


        private Twips CalcCompoundLayout(LayoutContext lcontext, Twips twMinLength)
        {
            Twips twGlyphLength, twFillerLength;
            int iFillerCount, iPartCount;
            PointTw ptCurrent = new PointTw((Twips)0, (Twips)0);

            //
            // Determine amount to overlap each filler glyph to avoid joins 
            // which are visible even at high resolution.
            //
            Twips twOverlapX = Twips.FromInches(2.0 / GdiDC.MetricsDC.DpiX);
            Twips twOverlapY = Twips.FromInches(2.0 / GdiDC.MetricsDC.DpiY);

            //
            // Calculate scaled versions of each component glyph
            //
            
            m_glyphStart.CalcLayout(lcontext);
            m_glyphFiller.CalcLayout(lcontext);
            m_glyphEnd.CalcLayout(lcontext);
            if (m_glyphMiddle != null)
                m_glyphMiddle.CalcLayout(lcontext);

            // Make sure the overlap doesn't exceed half the piece size
            twOverlapX = Math.Min(twOverlapX, m_glyphFiller.BlackBox.Width / 2);
            twOverlapY = Math.Min(twOverlapY, m_glyphFiller.BlackBox.Height / 2);

            // Determine component size and minimum length from first component
            if (Horizontal)
            {
                // The start piece counts in full. Each piece after it adds its length minus one
                // overlap.
                twGlyphLength = m_glyphStart.BlackBox.Width;
                twGlyphLength += m_glyphEnd.BlackBox.Width - twOverlapX;
                if (m_glyphMiddle != null)
                    twGlyphLength += (m_glyphMiddle.BlackBox.Width - twOverlapX);
                // The floor of 1 keeps the division below from using a zero or negative step when
                // a filler is tiny.
                twFillerLength = Math.Max(1,
                    m_glyphFiller.BlackBox.Width - twOverlapX);
            }
            else
            {
                twGlyphLength = m_glyphStart.BlackBox.Height;
                twGlyphLength += m_glyphEnd.BlackBox.Height - twOverlapY;
                if (m_glyphMiddle != null)
                    twGlyphLength += (m_glyphMiddle.BlackBox.Height - twOverlapY);
                twFillerLength = Math.Max(1,
                    m_glyphFiller.BlackBox.Height - twOverlapY);
            }

            // Calculate number of filler pieces required to meet min length
            iFillerCount = (int)Math.Max(0, Math.Ceiling(
                (twMinLength - twGlyphLength) / twFillerLength));

            if (m_glyphMiddle == null)
            {
                // Total parts includes start, end and all filler
                iPartCount = iFillerCount + 2;
            }
            else
            {
                // Force an even number of filler pieces to keep the
                // middle piece centered.
                iFillerCount += iFillerCount%2 == 0 ? 0 : 1;
                iPartCount = iFillerCount + 3;
            }

            // Calculate amount of actual overlap and refine length estimate
            twGlyphLength += iFillerCount * twFillerLength;

            // Create array to hold all subordinate glyph pieces
            m_arrSubGlyphs = new MGlyph[iPartCount];

            m_arrSubGlyphs[0] = m_glyphStart;
            m_arrSubGlyphs[iPartCount-1] = m_glyphEnd;

            // If required, insert the middle piece at the center of the array
            if (m_glyphMiddle != null)
                m_arrSubGlyphs[iPartCount / 2] = m_glyphMiddle;

            // Fill the remaining parts with copies of the filler
            for (int i=0; i<iPartCount; ++i)
                if (m_arrSubGlyphs[i] == null)
                {
                    // Each filler slot gets its own copy so that it can hold its own position.
                    m_arrSubGlyphs[i] = new MGlyph(m_glyphFiller);
                    m_arrSubGlyphs[i].CalcLayout(lcontext);
                }

            // Position the component pieces so that the adjacent components
            // overlap appropriately
            foreach (MGlyph mGlyph in m_arrSubGlyphs)
            {
                if (Horizontal)
                {
                    // Removes the piece's own left bearing so its ink starts where the previous
                    // ink stopped, less the overlap.
                    ptCurrent.X -= mGlyph.BlackBox.Left;
                    mGlyph.Position = ptCurrent;
                    ptCurrent.X = mGlyph.BlackBox.Right - twOverlapX;
                }
                else
                {
                    ptCurrent.Y -= mGlyph.BlackBox.Top;
                    mGlyph.Position = ptCurrent;
                    ptCurrent.Y = mGlyph.BlackBox.Bottom - twOverlapY;
                }
            }

            return twGlyphLength;
        }

        
        private Twips CalcStretchedLayout(LayoutContext lcontext, Twips twMinLength)
        {
            Twips twScaledLength;

            // Scales up by at least 1 percent on each pass so the loop moves forward even when
            // rounding leaves the ratio near 1.
            while (true)
            {
                m_glyphStretch.CalcLayout(lcontext);
                if (Horizontal)
                    twScaledLength = m_glyphStretch.BlackBox.Width;
                else
                    twScaledLength = m_glyphStretch.BlackBox.Height;

                // Terminate loop once scaled glyph is long enough
                if (twScaledLength >= twMinLength)
                    break;

                // Increase scale to accommodate minimum length
                double dblFactor = Math.Max(1.01, twMinLength/(double)twScaledLength);
                lcontext = lcontext.AdjustBy(dblFactor);
            }

            m_arrSubGlyphs = new MGlyph[1] { m_glyphStretch };
            return twScaledLength;
        }

        #endregion

    }
}
