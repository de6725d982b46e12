using System.Collections;
using System.Drawing;

namespace FenlaVik.Lambda.Renderer
{
    /// <summary>
    /// Represents a symbol from the PUA as well as defining the physical
    /// layout of the relevant symbol. For instance it defines how it should be
    /// positioned releative to the prostition of the relevant italicized
    /// glyph.
    /// </summary>
    public class MSymbol : MElement
    {
        private SymbInfo    m_symbinfo;
        /// <summary>
        /// Slot 1 stays null unless the symbol has an overlay character.
        /// </summary>
        private MGlyph[]    m_arrGlyphs = new MGlyph[2];
        private bool        m_fOverlay = false;

        public MSymbol(MTree treeEq, string strSymbol) : base(treeEq)
        {
            m_symbinfo = GlyphMap.GetSymbInfo(strSymbol);

            m_arrGlyphs[0] = new MGlyph(treeEq, m_symbinfo.MainChar);
            m_arrGlyphs[0].Font = m_symbinfo.Font;
            if (m_symbinfo.OverlayChar > 0)
            {
                m_arrGlyphs[1] = new MGlyph(treeEq, m_symbinfo.OverlayChar);
                m_arrGlyphs[1].Font = m_symbinfo.Font;
                m_fOverlay = true;
            }
        }


        public override IEnumerable Children
        {
            get
            {
                return m_arrGlyphs;
            }
        }

        public override void CalcLayout(LayoutContext lcontext)
        {
            // Set our position, default is top left
            Position = new PointTw(0, 0);

            Twips
                twShiftY = lcontext.Scale(c_utwBaseToCentre),
                twMarginX = lcontext.Scale(c_utwMarginX);

            PointTw ptOffset = new PointTw(0, 0);

            m_arrGlyphs[0].CalcLayout(lcontext);

            // Position base glyph at the origin
            m_arrGlyphs[0].Position = new PointTw(0, 0);

            if (m_fOverlay)
            {
                m_arrGlyphs[1].CalcLayout(lcontext);
                m_arrGlyphs[1].Position = new PointTw(0, 0);
            }

            switch (m_symbinfo.UseFontMetrics)
            {
                //
                // This font contains entirely custom glyphs that don't even
                // appropriately fill their EM (like greek glyphs).
                // Typesetting these in the line of math we want them vertically 
                // centred (as if they were plain text), and we want surrounding
                // space to produce appropriate layout.
                //
                case FontMetrics.None:
                    AdjustLayout(lcontext, c_utwMarginX, c_utwMarginY);
                    // Puts the cell's vertical centre at the base-to-centre height above the
                    // baseline, as for ordinary text.
                    m_metrics.Descent = (Twips)(m_metrics.Cell.Height/2-twShiftY);
                    break;

                //
                // Vertical should be fine as a default since that's how most
                // custom PUA math symbols will be setup (ie pretty much fit 
                // into normal horizontal space, but extend above/below as
                // necessary).
                //
                case FontMetrics.Vertical:
                    //
                    // Set the blackbox's vertical to be roughly the same
                    // as usual and leave the horizontal as is.
                    //
                    ptOffset.Y = 0;
                    // Moves the ink so it starts exactly one margin in from the left edge,
                    // whatever the glyph's bearing.
                    ptOffset.X = (Twips) (twMarginX - m_arrGlyphs[0].Metrics.BlackBox.Left);

                    m_arrGlyphs[0].Position = ptOffset;

                    // Let bounding box be determined from glyph rendering
                    RectTw rctBBox = m_arrGlyphs[0].BlackBox;

                    if (m_fOverlay)
                    {
                        // Force overlay to same position as base glyph
                        m_arrGlyphs[1].Position = m_arrGlyphs[0].Position;
                        // recalc
                        rctBBox = RectTw.Combine(rctBBox, m_arrGlyphs[1].BlackBox);
                    }


                    m_metrics.BlackBox = rctBBox;
                    // The width comes from the ink plus margins on both sides. The height and
                    // descent come from the base glyph alone, even when an overlay is taller.
                    m_metrics.Cell = new SizeTw(rctBBox.Width + 2 * twMarginX,
                        m_arrGlyphs[0].Cell.Height);
                    m_metrics.Descent = m_arrGlyphs[0].Metrics.Descent;

                    break;

                //
                // This is a symbol that has been specifically designed to sit
                // as a mathematical symbol (like a summation symbol), maybe even
                // at a particular size (a large virtually standalone summation
                // symbol for instance). In this dream event fonts would provide 
                // adequate symbols, but there appears to be no fonts available
                // that have them.
                //
                case FontMetrics.Full:
                    RectTw rctGlyphs = m_arrGlyphs[0].BlackBox;
                    RectTw rctCell = m_arrGlyphs[0].Cell;

                    if (m_fOverlay)
                    {
                        // Force overlay to same position as base glyph
                        m_arrGlyphs[1].Position = m_arrGlyphs[0].Position;
                        rctGlyphs = RectTw.Combine(rctGlyphs, m_arrGlyphs[1].BlackBox);
                        rctCell = RectTw.Combine(rctCell, m_arrGlyphs[1].Cell);
                    }

                    m_metrics.BlackBox = rctGlyphs;
                    m_metrics.Cell = rctCell.Size;
                    m_metrics.Descent = m_arrGlyphs[0].Metrics.Descent;

                    break;
            }

            m_fLayoutOk = true;
        }

        internal override KernType KernTypeLeft
        {
            get
            {

                // Only symbols that use full font metrics take text-symbol kerning on the left,
                // and their right side keeps the inherited behaviour.
                if (m_symbinfo.UseFontMetrics == FontMetrics.Full)
				{
                    return KernType.TextSymbol;
				}

                return KernType.Normal;
            }
        }
    }
}
