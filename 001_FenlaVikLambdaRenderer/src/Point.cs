/*
 * Value types for positions, rectangles and sizes measured in twips, each converting to and from
 * GDI+ pixel values by way of inches and the device DPI. RectTw stores a top-left point and a
 * size, with y growing downward, and derives its bottom and right edges from them. The offset and
 * combine methods return new values instead of changing the receiver.
 */
using System;
using System.Drawing;
using GdiPlus = System.Drawing.Drawing2D;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// A point -- in an arbitrary measurement system.
	/// </summary>
	public struct PointTw
	{
		private Twips m_twX;
		private Twips m_twY;

		public PointTw(Twips twX, Twips twY)
		{
			m_twX = twX;
			m_twY = twY;
		}

		public PointF ToPixels(GdiDC dc)
		{
			// Twips become inches and then pixels: 1440 twips is one inch, which is 96 pixels at
			// 96 DPI.
			float fX = (float)(m_twX.ToInches() * dc.DpiX);
			float fY = (float)(m_twY.ToInches() * dc.DpiY);

			return new PointF(fX, fY);
		}

		public static PointTw FromPixels(PointF ptPixels, GdiDC dc)
		{
			// The inverse of ToPixels: 48 pixels at 96 DPI is half an inch, so 720 twips.
			Twips twX = Twips.FromInches(ptPixels.X / dc.DpiX);
			Twips twY = Twips.FromInches(ptPixels.Y / dc.DpiY);

			return new PointTw(twX, twY);
		}

	    public Twips X
	    {
		    get { return m_twX;}
		    set {m_twX = value;}
	    }

	    public Twips Y
	    {
		    get { return m_twY;}
		    set {m_twY = value;}
	    }

		public PointTw OffsetBy(PointTw ptOffset)
		{
			return new PointTw(m_twX + ptOffset.X, m_twY + ptOffset.Y);
		}

		public PointTw OffsetBy(Twips twX, Twips twY)
		{
			return new PointTw(m_twX + twX, m_twY + twY);
		}
	}//struct PointTw

	//rectangle
	/// <summary>
	/// A rectangle -- in an arbitrary measurement system.
	/// </summary>
	public partial struct RectTw
	{
		private PointTw m_ptTopLeft; //as in the screen coordinate system (y-axis from top to bottom)
		private SizeTw m_size;

		public RectTw(PointTw ptTopLeft, SizeTw size)
		{
			m_ptTopLeft = ptTopLeft;
			m_size = size;
		}

		public RectangleF ToPixels(GdiDC dc)
		{
			return new RectangleF(m_ptTopLeft.ToPixels(dc), m_size.ToPixels(dc));
		}

		public static RectTw FromPixels(RectangleF rectPixels, GdiDC dc)
		{
			PointTw ptTopLeft = PointTw.FromPixels(rectPixels.Location, dc);
			SizeTw size = SizeTw.FromPixels(rectPixels.Size, dc);
			return new RectTw(ptTopLeft, size);
		}

	    public SizeTw Size
	    {
		    get { return m_size;}
	    }

	    public bool IsEmpty
	    {
		    // A rectangle counts as empty by its size alone; its position is ignored.
		    get { return m_size.IsNil;}
	    }

	    public static RectTw Empty
	    {
		    get { return new RectTw(new PointTw(0,0), SizeTw.Nil);}
	    }

		public Twips Top
		{
			get { return m_ptTopLeft.Y; }
			set { m_ptTopLeft.Y = value; }
		}

		public Twips Bottom
		{
			get { return m_ptTopLeft.Y + m_size.Height; }
			set
			{
				// Setting Bottom moves the rectangle and keeps its height: a top of 100 and a
				// height of 50 set to bottom 200 gives a top of 150.
				Twips twDelta = value - Bottom;
				m_ptTopLeft.Y += twDelta;
			}
		}

		public Twips Left
		{
			get { return m_ptTopLeft.X; }
			set { m_ptTopLeft.X = value; }
		}

		public Twips Right
		{
			get { return m_ptTopLeft.X + m_size.Width; }
			set
			{
				// Setting Right likewise shifts the left edge and keeps the width.
				Twips twDelta = value - Right;
				m_ptTopLeft.X += twDelta;
			}
		}

		public Twips Height
		{
			get { return m_size.Height; }
			set { m_size.Height = value; }
		}

		public Twips Width
		{
			get { return m_size.Width; }
			set { m_size.Width = value; }
		}
		/// <summary>
		/// Move - create offsetted rectangle
		/// </summary>
		/// <param name="ptOffset"></param>
		/// <returns></returns>
		public RectTw OffsetBy(PointTw ptOffset)
		{
			return new RectTw(m_ptTopLeft.OffsetBy(ptOffset), m_size);
		}
		/// <summary>
		/// Move - create offsetted rectangle
		/// </summary>
		/// <param name="twX"></param>
		/// <param name="twY"></param>
		/// <returns></returns>
		public RectTw OffsetBy(Twips twX, Twips twY)
		{
			return new RectTw(m_ptTopLeft.OffsetBy(twX,twY), m_size);
		}
		
		public static RectTw Combine(RectTw rect1, RectTw rect2)
		{
			// An empty first rectangle yields the second one unchanged; otherwise the result spans
			// the smaller left and top and the larger right and bottom of the two.
			if (rect1.IsEmpty)
				return rect2;

			Twips twLeft = Math.Min(rect1.Left, rect2.Left);
			Twips twTop  = Math.Min(rect1.Top,  rect2.Top);
			Twips twRight= Math.Max(rect1.Right,rect2.Right);
			Twips twBottom=Math.Max(rect1.Bottom,rect2.Bottom);

			return new RectTw(twLeft, twTop, twRight-twLeft, twBottom-twTop);
		}

	}//struct RectTw

	//size
	/// <summary>
	/// A size -- in an arbitrary measurement system.
	/// </summary>
	public struct SizeTw
	{
		//Width, Height in Twips
		private Twips m_twWidth;
		private Twips m_twHeight;

		//******************** Construction *******************
		public SizeTw(Twips twWidth, Twips twHeight)
		{
			m_twWidth = twWidth;
			m_twHeight = twHeight;
		}

		//******************** Conversion *******************
		public SizeF ToPixels(GdiDC dc)
		{
			float fWidth = (float)(m_twWidth.ToInches() * dc.DpiX);
			float fHeight = (float)(m_twHeight.ToInches() * dc.DpiY);
			return new SizeF(fWidth, fHeight);
		}

		public static SizeTw FromPixels(SizeF sizePixels, GdiDC dc)
		{
			Twips twWidth = Twips.FromInches(sizePixels.Width / dc.DpiX);
			Twips twHeight = Twips.FromInches(sizePixels.Height / dc.DpiY);
			return new SizeTw(twWidth, twHeight);
		}

		//******************** Properties *******************
	    public bool IsNil
	    {
		    get
		    {
				// A size is nil only when both sides have an absolute value no greater than
				// double.Epsilon, that is zero or the smallest positive double.
				if (Math.Abs(m_twWidth) > double.Epsilon)
					return false;
				if (Math.Abs(m_twHeight) > double.Epsilon)
					return false;
				return true;
			}
	    }

	    public static SizeTw Nil
	    {
			get { return new SizeTw(0,0);}
	    }

	    public Twips Width
	    {
		    get { return m_twWidth;}
		    set {m_twWidth = value;}
	    }

	    public Twips Height
	    {
		    get { return m_twHeight;}
		    set {m_twHeight = value;}
	    }
	}//struct SizeTw
}//namespace
