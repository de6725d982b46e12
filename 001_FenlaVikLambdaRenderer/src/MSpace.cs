/*
 * Produces an invisible element whose size depends on its MSpaceType. Thin, Normal and Thick are
 * one, two and four scaled pixels wide and one pixel tall with no descent. Letter is zero wide but
 * as tall and deep as a default text character, so it lifts a row to text height without taking
 * width. The cell and ink box are the same rectangle.
 */
using System;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>The kinds of space (see MSpace)</summary>
	public enum MSpaceType
	{
		Normal,
		Thin,
		Thick,
		Letter
	}

    public class MSpace : MSimpleElement
    {
        private MSpaceType m_type        = MSpaceType.Normal;

        private readonly UnscaledTw
            c_utwHeight             = (UnscaledTw)Twips.Pixel,
            c_utwWidthThin          = (UnscaledTw)Twips.Pixel,
            c_utwWidthNormal        = (UnscaledTw)2 * Twips.Pixel,
            c_utwWidthThick         = (UnscaledTw)4 * Twips.Pixel;

        public MSpace(MTree treeEq)
            : base(treeEq)
        {}

        public MSpaceType Type
        {
            get { return m_type; }
            // Changing the type clears m_fLayoutOk so the next pass recomputes the size.
            set
            {
                m_type = value;
                m_fLayoutOk = false;
            }
        }

        public override void CalcLayout(LayoutContext lcontext)
        {
            // Set our position, default is top left
            Position = new PointTw(0, 0);

            Twips
                twHeight = lcontext.Scale(c_utwHeight),
                twWidth,
                twDescent = 0
                ;

            switch (m_type)
            {
                case MSpaceType.Thick:
                    twWidth = lcontext.Scale(c_utwWidthThick);
                    break;

                case MSpaceType.Thin:
                    twWidth = lcontext.Scale(c_utwWidthThin);
                    break;

                case MSpaceType.Letter:
                    twHeight  = lcontext.Scale(MTextChar.DefHeight);
                    twDescent = lcontext.Scale(MTextChar.DefDescent);
                    twWidth  = 0;
                    break;

                // Normal, and any value not matched above, gets the two-pixel width.
                default:
                    twWidth = lcontext.Scale(c_utwWidthNormal);
                    break;
            }

            // Set the allocation box overall size
            m_metrics.Cell = new SizeTw(twWidth, twHeight);
			m_metrics.BlackBox = new RectTw(0, 0, twWidth, twHeight);
            m_metrics.Descent = twDescent;

            m_fLayoutOk = true;
        }

        internal override KernType KernTypeLeft
        {
            get
            {
                return KernType.Normal;
            }
        }


    }
}
