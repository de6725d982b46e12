namespace FenlaVik.Lambda.Semantics
{
	//-----------------------------------------------------------------------
	/// <summary>Values used to distinguish compound structures from symbols
	///			 and leaves. The values are arranged to preserve Rom.
	/// </summary>
	//-----------------------------------------------------------------------
	public enum CompoundType
	{
		/// <summary>
		/// Starting at 1000 keeps every compound value above the highest symbol value, so the two
		/// enums can share one numeric range without overlap.
		/// </summary>
		DiffD = 1000,
		PartD,
		Limit,
		Integral,
		IntegralI,
		Integral2,
		Integral2i,
		Integral3,
		Integral3i,
		ContourIntegral,
		AreaIntegral,
		VolumeIntegral,
		Sum,
		SumI,
		/// <summary>
		/// Lowercase Greek starts 24 after the capitals, but only up to theta, because thetaAlt
		/// breaks the offset.
		/// </summary>
		Product,
		ProductI,
		CoProduct,
		CoProductI,
		Union,
		UnionI,
		Intersection,
		IntersectionI,
		/// <summary>
		/// Alternate lowercase forms sit right after their base letter, so lowercase values do not
		/// line up with the capitals by a fixed offset.
		/// </summary>
		OverBar,
		OverBarDouble,
		UnderBar,
		UnderBarDouble,
		OverDot,
		OverDot2,
		OverDot3,
		OverRightOver,
		OverLeftOver,
		OverLeftRightOver,
		OverLeftRightUnder,
		OverRightUnder,
		OverLeftUnder,
		TildeOver,
		TildeUnder,
		Hat,
		SqRoot,
		Root,
		Ceiling,
		Floor,
		BraceUp,
		BraceDown,
		ArrowRightA,
		ArrowRightB,		//	Single head
		ArrowLeftRightA,
		ArrowLeftRightB,	//	Single head
		ArrowLeftA,
		ArrowLeftB,			//	Single head
		HarpoonLeftA,
		HarpoonRightA,
		StrikeThrough,
		CrossOut,
		Script,
		UnderScript,
		OverScript,
		LeftSubscript,
		/// <summary>
		/// Open and close brackets alternate with the open one on the even value, so the matching
		/// close is always the open value plus one.
		/// </summary>
		LeftSuperscript,
		FractionDiag,
		FractionSolidus,
		nCr,
		nPr,
		Smile,
		Frown,
		LongDiv,
		Fraction,
		Brackets,
		Subscript,
		Superscript,
		SubSuperscript,
		/// <summary>
		/// LTE and GTE duplicate the text of SetLTE and SetGTE, and ImpliedBy shares "&lt;=" too,
		/// so the value, not the text, tells them apart.
		/// </summary>
		VectorSmall,
		VectorLarge,
		LoneCbr,			//	Lone curly brace
		Quoted,				//	Symbolic quoted word
		/// <summary>
		/// New members go at the end, since inserting earlier shifts every later value and breaks
		/// stored or mapped numbers.
		/// </summary>
		Number,				//	Dead number verbatim
		Array,				//	Native codes 0x7d4 to 0x7d6 (Module.fi)
	}
}
