/*
 * Builds a rectangle from its top-left corner, width and height.
 */
namespace FenlaVik.Lambda.Renderer
{
	public partial struct RectTw
	{
		public RectTw(Twips twLeft, Twips twTop, Twips twWidth, Twips twHeight)
		{
			m_ptTopLeft = new PointTw(twLeft, twTop);
			m_size = new SizeTw(twWidth, twHeight);
		}
	}
}
