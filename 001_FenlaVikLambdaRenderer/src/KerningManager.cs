using System.Collections;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>How an element's side kerns against its neighbour: ordinary elements, text
	/// characters, and symbols that use full font metrics</summary>
	internal enum KernType
	{
		Normal,
		Text,
		TextSymbol
	}

	#region KerningManager class
	internal class KerningManager
	{
		/// <summary>
		/// Because this is a struct, Hashtable matches pairs by field values, so a new pair with
		/// the same types finds the stored entry.
		/// </summary>
		private struct KerningPair
		{
			public KernType m_ktype1; public KernType m_ktype2;
			public KerningPair(KernType ktype1, KernType ktype2)
			{
				m_ktype1 = ktype1;
				m_ktype2 = ktype2;
			}
		}

		private static Hashtable m_hashKerningPairs;

		static KerningManager()
		{
			m_hashKerningPairs = new Hashtable();
			double dPt = Twips.Pixel;
			KerningManager.KerningPair kpair = new KerningPair(KernType.Normal, KernType.Text);
			// Normal next to Text or TextSymbol, in either order, gets 2 pixels. Every other pair
			// gets none.
			m_hashKerningPairs[kpair] = 2 * dPt;
			kpair = new KerningPair(KernType.Text, KernType.Normal);
			m_hashKerningPairs[kpair] = 2 * dPt;
			kpair = new KerningPair(KernType.Normal, KernType.TextSymbol);
			m_hashKerningPairs[kpair] = 2 * dPt;
			kpair = new KerningPair(KernType.TextSymbol, KernType.Normal);
			m_hashKerningPairs[kpair] = 2 * dPt;
		}

		/// <summary>Gets kerning pair for the boxes as given</summary>
		/// <param name="el1">MElement to kern
		///  against el2.</param>
		/// <param name="el2">MElement to kern against el1.</param>
		public static UnscaledTw GetKern(MElement el1, MElement el2)
		{
			KernType kt1 = el1.KernTypeRight;
			KernType kt2 = el2.KernTypeLeft;
			KerningManager.KerningPair kpair;
			double dPt = 0, dEx = Twips.Pixel;
			// First get the kerning pair information
			kpair = new KerningPair(kt1, kt2);
			if (m_hashKerningPairs.ContainsKey(kpair))
				dPt = (double)m_hashKerningPairs[kpair];
			// Second: see if there is a missing text element in between
			// the relevant elements. If yes, adds 3 * extra kern
			if ((kt1 == KernType.Text) && (kt2 == KernType.Text) &&
				(el1.EndPos >= 0) && (el2.StartPos >= 0))
			{
				// Both positions must be non-negative. A gap between two text elements adds 3
				// pixels: EndPos 4 and StartPos 5 give 0 + 3 pixels.
				if (el1.EndPos < el2.StartPos)
					dPt += 3 * dEx;
			}
			return (UnscaledTw)dPt;
		}
	}
	#endregion
}
