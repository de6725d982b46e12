using System;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// A scalar size - in arbitrary measurement system.
	/// </summary>
	public struct Twips
	{
		//we can use either point or twips as a unit
		//but for cross-medium support Twips is required. Points are not enough
		private double m_dValue;

		//************************* Construction ***********************
		public Twips(double dValue)
		{
			m_dValue = dValue;
		}

		//************************* Conversion methods ***********************
		public static Twips FromPoints(double dPoints)
		{
			// One point is 20 twips and one inch is 72 points, so one inch is 1440 twips.
			return new Twips(dPoints * 20);
		}

		public static Twips FromInches(double dInches)
		{
			return FromPoints(dInches * 72);
		}

		public static Twips Pixel
		{
			// A fixed 15 twips is one pixel at 96 dpi (1440 / 96); it does not follow the real
			// device resolution.
			get { return (Twips)15; }
		}

		public double ToPoints()
		{
			return m_dValue / 20;
		}

		public double ToInches()
		{
			return ToPoints() / 72;
		}

		public double ToMMs()
		{
			return ToInches() * 25.4;
		}

		//************** Other functions ************
		public override string ToString()
		{
			return m_dValue.ToString();
		}

		//************************* Operators ***********************
		public static implicit operator Twips(int nValue)
		{
			return new Twips(nValue);
		}

		public static implicit operator Twips(double dValue)
		{
			return new Twips(dValue);
		}

		public static explicit operator int(Twips twValue)
		{
			// Rounds half up toward positive infinity: 2.5 gives 3 and -2.5 gives -2.
			return (int)System.Math.Floor(twValue.m_dValue + 0.5);
		}

		public static implicit operator double(Twips twValue)
		{
			return twValue.m_dValue;
		}
	}//struct Twips

	/// <summary>
	/// A length before any scale factor is applied; Scale turns it into real twips.
	/// </summary>
	public struct UnscaledTw
	{
		//Unscaled Twips -- relative to self
		//for fonts it is usually defined as an Em - but that's too implementation-specific
		//we use points and '1/20' constant internally

		//relative to self
		private Twips m_twValue;

		public UnscaledTw(double dValue)
		{
			m_twValue = dValue;
		}

		//translation routines
		public static implicit operator UnscaledTw(double dValue)
		{
			return new UnscaledTw(dValue);
		}

		public static explicit operator UnscaledTw(Twips twValue)
		{
			return new UnscaledTw(twValue);
		}

		public static UnscaledTw operator *(UnscaledTw utwValue, double dFactor)
		{
			return new UnscaledTw(utwValue.m_twValue * dFactor);
		}

		public static UnscaledTw FromPoints(double dPoints)
		{
			return new UnscaledTw(dPoints * 20);
		}

		public Twips Scale(double dScaleFactor)
		{
			// For example 240 unscaled twips at a factor of 1.5 becomes 360 twips.
			return m_twValue * dScaleFactor;
		}
	}//struct UnscaledTw
}//namespace
