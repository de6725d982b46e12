namespace FenlaVik.Lambda.Renderer
{
	public abstract partial class MNode
	{
		/// <summary>
		/// Base constructor: every node belongs to a tree. The constants are unscaled, for the
		/// 12 pt default; each layout scales them with its context.
		/// </summary>
		protected MNode(MTree treeEq)
		{
			m_treeEq = treeEq;
			// Height of the math axis above the baseline: about half the height of an 'x' at
			// 12 pt. Fraction bars sit on it, and symbols, tables and fences are centred on it.
			c_utwBaseToCentre = (UnscaledTw)(4 * Twips.Pixel);
			// Space left and right of the ink of a compound element or a symbol, and the left
			// margin of a table.
			c_utwMarginX = (UnscaledTw)(2 * Twips.Pixel);
			// Space above and below the ink of a compound element or a symbol.
			c_utwMarginY = (UnscaledTw)(1 * Twips.Pixel);
			// No layout shifts nodes by a bias, so it is zero.
			m_twBias = (Twips)0;
			// A node built by the renderer itself (a bar, a glyph of a symbol) stands for no
			// source text; LoadXml sets the positions of nodes that have them.
			m_nStartPos = -1;
			m_nEndPos = -1;
		}
	}
}
