/*
 * Lays out a row of elements left to right on a shared baseline. A first pass lays out every
 * element and finds the largest ascent and descent. A second pass places each element's top at the
 * maximum ascent minus its own ascent, inserts kerning between consecutive non-space elements,
 * advances by each cell width and unions the ink boxes. The cell is the total advance by maximum
 * ascent plus maximum descent; the kern types come from the first and last elements.
 */
using System;
using System.Collections;

namespace FenlaVik.Lambda.Renderer
{
    public class MSequence : MExpression
    {
        protected MElementCollection m_Elements = new MElementCollection();

        public MSequence(MTree treeEq) : base(treeEq)
        {}

        public MElementCollection Elements
        {
            get { return m_Elements; }
        }

        public override IEnumerable Children
        {
            get { return m_Elements; }
        }

        public override void CalcLayout(LayoutContext lcontext)
        {
            // Set our position, default is top left
            Position = new PointTw(0, 0);

            // MinValue sentinels. With no elements they are set to zero below, so an empty
            // sequence has an empty cell.
            Twips twMaxAscent  = (Twips) Double.MinValue;
            Twips twMaxDescent = (Twips) Double.MinValue;

            PointTw     ptChild = new PointTw(0, 0);
            RectTw      rctBBox = RectTw.Empty;

            MElement elePrev = null;

            // Ask all our sub-elements to layout and calc total metrics
            foreach (MElement e in m_Elements)
            {
                e.CalcLayout(lcontext);

                if (e.Ascent > twMaxAscent)
                    twMaxAscent = e.Ascent;

                if (e.Descent > twMaxDescent)
                    twMaxDescent = e.Descent;
            }
            if (m_Elements.Count == 0)
                twMaxAscent = twMaxDescent = (Twips)0;


            // Position them in a row
            foreach (MElement e in m_Elements)
            {
                // Aligns baselines: with a maximum ascent of 300, an element of ascent 200 starts
                // at Y 100.
                ptChild.Y  = twMaxAscent - e.Ascent;

                // Apply kerning?
                if (!(e is MSpace))
                {
                    // elePrev only advances on non-space elements, so a kern is still looked up
                    // between the elements on either side of an MSpace.
                    if (elePrev != null)
                        ptChild.X += lcontext.Scale(
                            KerningManager.GetKern(elePrev, e));

                    elePrev = e;                    
                }

                e.Position = ptChild;

                ptChild.X += e.Cell.Width;
                rctBBox = RectTw.Combine(rctBBox, e.BlackBox);
            }

            // Set the allocation box overall size
            m_metrics.BlackBox = rctBBox;
            // Width is the final X: the sum of all cell widths plus kerns.
            m_metrics.Cell = new SizeTw(ptChild.X, twMaxAscent + twMaxDescent);
            m_metrics.Descent = twMaxDescent;
            
            m_fLayoutOk = true;
        }

        internal override KernType KernTypeLeft
        {
            get
            {
                // An empty sequence kerns as Normal; otherwise the first element's left kern type
                // passes through, even when that element is an MSpace.
                return m_Elements.Count == 0 ? KernType.Normal : m_Elements[0].KernTypeLeft;
            }
        }

        internal override KernType KernTypeRight
        {
            get
            {
                return m_Elements.Count == 0 ? KernType.Normal : m_Elements[m_Elements.Count - 1].KernTypeRight;
            }
        }



    }
}
