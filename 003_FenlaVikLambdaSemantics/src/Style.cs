namespace FenlaVik.Lambda.Semantics
{
	//-----------------------------------------------------------------------
	/// <summary>	Style bits, these can can be or'ed approaximately as
	///				per a style sheet. Note that style and size are
	///				independent.
	/// <remarks>	Currently available styles in Equation 2
	///				| 38 42-48 | 86 87 94-97 98-101 104- |
	/// </remarks>
	/// </summary>
	//-----------------------------------------------------------------------
	public enum Style : byte
	{
		/// <summary>Default style</summary>
		None        = 0,
		/// <summary>
		/// Bits 0 to 2 describe text appearance and can be combined with each other.
		/// </summary>
		TextBit     = 0x01,
		BoldBit     = 0x02,
		ItalicBit   = 0x04,
		BoldText    = TextBit | BoldBit,
		ItalicText  = TextBit | ItalicBit,
		/// <summary>
		/// Symbol, Compound and Custom take separate bits so each can be tested with a single mask.
		/// </summary>
		Symbol      = 1 << 3,
		Compound    = 1 << 4,
		CustomBit   = 1 << 5,
		CustomText  = TextBit | CustomBit,
		ErrorBit    = 1 << 6,
		/// <summary>
		/// Covers all eight bits of the byte, including the unnamed top bit.
		/// </summary>
		AllBits     = 0xFF
	}
}
