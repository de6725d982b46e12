using System;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// Context for calculating a layout: script level, fraction level and the
	/// resulting scale factor.
	/// </summary>
	public struct LayoutContext
	{
		/// <summary>
		/// Script levels shrink the scale: the first level by 7/12, each further level by 5/7.
		/// Level 2 at adjust 1.0 gives 7/12 * 5/7 = 5/12.
		/// </summary>
		private const double c_dFirstScriptFactor = 7.0 / 12.0;
		private const double c_dNextScriptFactor = 5.0 / 7.0;
		/// <summary>
		/// Each fraction level beyond the first shrinks by 5/6, so level 1 keeps full size and
		/// level 3 gives 25/36.
		/// </summary>
		private const double c_dFractionFactor = 5.0 / 6.0;

		private int m_nScriptLevel;
		private int m_nFracLevel;
		private double m_dAdjustFactor;
		private double m_dScaleFactor;

		internal LayoutContext(int nScriptLevel, int nFracLevel, double dAdjustFactor)
		{
			m_nScriptLevel = nScriptLevel;
			m_nFracLevel = nFracLevel;
			m_dAdjustFactor = dAdjustFactor;
			// The adjust factor is kept apart from the scale factor so that derived contexts
			// rebuild the scale from the levels and never compound it.
			m_dScaleFactor = dAdjustFactor;

			// each script level reduces the scale
			if (m_nScriptLevel > 0)
			{
				m_dScaleFactor *= c_dFirstScriptFactor;
				m_dScaleFactor *= System.Math.Pow(c_dNextScriptFactor, m_nScriptLevel - 1);
			}
			// nested fractions reduce the scale
			if (m_nFracLevel > 1)
				m_dScaleFactor *= System.Math.Pow(c_dFractionFactor, m_nFracLevel - 1);
		}

		public LayoutContext(double dAdjustFactor) : this(0, 0, dAdjustFactor)
		{
		}

		/// <summary>
		/// Return a context one fraction level deeper.
		/// </summary>
		public LayoutContext IncFractionLevel()
		{
			return new LayoutContext(m_nScriptLevel, m_nFracLevel + 1, m_dAdjustFactor);
		}

		/// <summary>
		/// Return a context one script level deeper.
		/// </summary>
		public LayoutContext IncScriptLevel()
		{
			return new LayoutContext(m_nScriptLevel + 1, m_nFracLevel, m_dAdjustFactor);
		}

		/// <summary>
		/// Return a context with the adjust factor multiplied by the given value.
		/// </summary>
		public LayoutContext AdjustBy(double dAdjustBy)
		{
			return new LayoutContext(m_nScriptLevel, m_nFracLevel, m_dAdjustFactor * dAdjustBy);
		}

		public double ScaleFactor
		{
			get
			{
				return m_dScaleFactor;
			}
		}

		/// <summary>
		/// Scale an unscaled measurement by the scale factor of this context.
		/// </summary>
		public Twips Scale(UnscaledTw utwToBeScaled)
		{
			return utwToBeScaled.Scale(ScaleFactor);
		}
	}
}
