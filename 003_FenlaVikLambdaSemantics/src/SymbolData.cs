using System;
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	/// <summary>
	/// Static lookup tables that map compound and symbol types to numeric IDs, XML templates,
	/// parameter counts and text styles, plus a list of function names; the static constructor
	/// fills them and the public static methods only read them.
	/// </summary>
	internal class SymbolData
	{
		// Data repository:
		private struct CompoundData
		{
			/// <summary>
			/// Number of {n} placeholders in strXml that the caller must fill, e.g. Limit has 2 and
			/// its template uses {0} and {1}, while Script has 7 and uses {0} through {6};
			/// GetNumComponents returns this value.
			/// </summary>
			public int   nParamCount;
			public string strXml;

			/// <summary>
			/// Returned as is by GetCompoundTextStyle; most entries hold -1, and only the entries
			/// at the end of LoadCompoundData hold other values (6, 2 and 0).
			/// </summary>
			public int   nTextStyle;
			/// <summary>
			/// Returned by GetSymbolID for compound nodes; built-in compounds use values from 1000
			/// upward, while Brackets and the entries at the end of LoadCompoundData use 0.
			/// </summary>
			public int   nSymbolID;

			/// <summary>
			/// The parameter order (ID, count, XML, style) differs from the field declaration
			/// order, so new table rows must follow this signature.
			/// </summary>
			public CompoundData( int nSymbolID, int nParamCount, string strXml, int nTextStyle )
			{
				this.nSymbolID    = nSymbolID;
				this.nParamCount = nParamCount;
				this.strXml       = strXml;
				this.nTextStyle   = nTextStyle;
			}
		}

		/// <summary>
		/// Keyed by boxed CompoundType values; the initial capacity of 50 is below the number of
		/// entries added, so the Hashtable grows during loading. A type with no entry makes the
		/// indexer return null, and the unboxing casts in the accessors then throw.
		/// </summary>
		private static Hashtable m_hashCompData;

		/// <summary>
		/// Per-symbol entry in m_hashSimpleData: the ID and an optional XML template.
		/// </summary>
		private struct SimpleData
		{
			/// <summary>
			/// An empty string makes GetSymbolXml build a default "&lt;symb
			/// @@&gt;Name&lt;/symb&gt;" element from the enum name; a non-empty value is used as
			/// is, after "@@" replacement.
			/// </summary>
			public string strXml;
			
			/// <summary>
			/// Returned by GetSymbolID for symbol nodes; several entries (Unknown, Error, Space,
			/// Prime2, Prime3, Minus, Plus) share 0.
			/// </summary>
			public int   nSymbolID;

			public SimpleData( int nSymbolID, string strXml )
			{
				this.nSymbolID = nSymbolID;
				this.strXml    = strXml;
			}
		}

		/// <summary>
		/// Keyed by boxed SymbolType values. As with m_hashCompData, looking up a type that was
		/// never added yields null and the cast to SimpleData throws.
		/// </summary>
		private static Hashtable m_hashSimpleData;

		/// <summary>
		/// Plain list of strings searched linearly and case-sensitively by IsMathFunc.
		/// </summary>
		private static ArrayList m_arrMathFuncs;

		/// <summary>
		/// Runs once before the first static member is used. The three collections must exist
		/// before the Load methods run because those methods call Add on them. Hashtable.Add throws
		/// on a duplicate key, so each enum value may be listed only once; a throw here fails type
		/// initialization and every later use of the class.
		/// </summary>
		static SymbolData()
		{
			m_hashCompData    = new Hashtable(50);
			m_hashSimpleData  = new Hashtable(50);
			m_arrMathFuncs    = new ArrayList();
			LoadCompoundData();
			LoadSymbolData();
			LoadMathFuncs();
		}

		// Accessor method for all clients
		public static int GetSymbolID( EqNode node )
		{
			// Any node that is not an EqCompound is cast to EqSymbol. A node of another EqNode
			// subtype throws InvalidCastException. A null node fails the "is" test, casts to null
			// and then throws when Type is read.
			if( node is EqCompound )
			{
				CompoundType type = ((EqCompound)node).Type;
				// For Brackets this returns 0, the ID stored for that entry.
				return ((CompoundData)m_hashCompData[type]).nSymbolID;
			}

			SymbolType symbType = ((EqSymbol)node).Type;
			return ((SimpleData)m_hashSimpleData[symbType]).nSymbolID;
		}
		/// <summary>
		/// Looks up the parameter count by type alone, with no node needed, so a caller can size
		/// its component list before building XML.
		/// </summary>
		public static int GetNumComponents( CompoundType type )
		{
			return ((CompoundData)m_hashCompData[type]).nParamCount;
		}
		public static string GetCompoundXml( EqCompound compound )
		{
			// Example: a Fraction node with StartPos 3 and EndPos 7 yields "<frac S='3' E='7'><num
			// @0>{0}</num><denom @1>{1}</denom></frac>", and the caller still has to fill {0} and
			// {1}.
			string strCompoundXml = ((CompoundData)m_hashCompData[compound.Type]).strXml;
			// String.Replace replaces every occurrence, so BraceUp and BraceDown, which contain
			// "@@" twice, get the same range on both the outer and the inner element. Templates
			// with no "@@", such as Quoted and Number, come back with no range.
			return strCompoundXml.Replace( "@@", SymbolData.FormatRangeXml(compound) );
		}
		/// <summary>
		/// Reads nTextStyle for the compound's type; -1 is the value stored for most types.
		/// </summary>
		public static int GetCompoundTextStyle( EqCompound compound )
		{
			return ((CompoundData)m_hashCompData[compound.Type]).nTextStyle;
		}
		public static string GetSymbolXml( EqSymbol symbol )
		{
			string str;
			// The type must have been added in LoadSymbolData, or the unboxing cast throws.
			SimpleData data = (SimpleData)m_hashSimpleData[symbol.Type];
			// Empty template case: example, an Alpha symbol at positions 0 to 1 becomes "<symb
			// S='0' E='1'>Alpha</symb>". The element text is the enum name as written, so renaming
			// an enum member changes the output.
			if( data.strXml.Length == 0 )
			{
				str = "<symb @@>" + symbol.Type.ToString() + "</symb>";
			}
			else
			{
				// The bracket templates such as "OpenBracket" contain no "@@", so they are
				// returned as the bare name with no range; Space and PartD do contain "@@" and get
				// one.
				str = data.strXml;
			}
			return str.Replace( "@@", SymbolData.FormatRangeXml(symbol) );
		}
		/// <summary>
		/// Exact, case-sensitive match against the list: "cos" and "Cos" both match, "COS" does
		/// not, and "csc" matches while "Csc" does not. Null returns false because the list holds
		/// no null entry.
		/// </summary>
		public static bool IsMathFunc(string strText)
		{
			return m_arrMathFuncs.Contains( strText );
		}
		/// <summary>
		/// Convenience overload that takes the range from the node's StartPos and EndPos.
		/// </summary>
		public static string FormatRangeXml(EqNode node)
		{
			return SymbolData.FormatRangeXml(node.StartPos, node.EndPos);
		}
		/// <summary>
		/// Values are written as given, with no check that start is at most end. Example: 12 and 15
		/// give "S='12' E='15'", which the templates insert where "@@" stands, e.g. "&lt;space
		/// S='12' E='15' /&gt;".
		/// </summary>
		public static string FormatRangeXml(int nStartPos, int nEndPos)
		{
			return "S='" + nStartPos.ToString() + "' E='" + nEndPos.ToString() + "'";
		}

		// Initializers:
		private static void LoadCompoundData()
		{
			m_hashCompData.Add( CompoundType.DiffD, new CompoundData( 1000, 1, "<c @@>d</c>{0}", -1 ) );
			m_hashCompData.Add( CompoundType.PartD, new CompoundData( 1001, 1, "<symb @@>PartD</symb><space type='Thin' />{0}", -1 ) );
			// Limit puts argument {0} before the arrow and argument {1} after it, both in the
			// under-script of the "lim" base.
			m_hashCompData.Add( CompoundType.Limit, new CompoundData( 1002, 2, "<scripted @@><base><c>l</c><c>i</c><c>m</c></base> <under><subseq>{0}</subseq><space/><symb @0>ArrowRight</symb><space/><subseq @1>{1}</subseq></under></scripted>", -1 ) );
			// Integral places argument {0} under the sign and {1} over it, each preceded by
			// spacing elements.
			m_hashCompData.Add( CompoundType.Integral, new CompoundData( 1003, 2, "<scripted @@><base><symb>BigIntegral</symb></base> <under><subseq @0>{0}</subseq><space/></under> <over><space type='Thick'/><space type='Thick'/><subseq @1>{1}</subseq></over></scripted>", -1 ) );
			// IntegralI uses super/sub slots instead of over/under, with {1} in the superscript
			// and {0} in the subscript.
			m_hashCompData.Add( CompoundType.IntegralI, new CompoundData( 1004, 2, "<scripted @@><base><symb>BigIntegral</symb></base> <super><space type='Thin' /><subseq @1>{1}</subseq></super> <sub><subseq @0>{0}</subseq></sub></scripted>", -1 ) );
			// The double and triple integral rows take a single argument, placed under the sign or
			// in its subscript.
			m_hashCompData.Add( CompoundType.Integral2, new CompoundData( 1005, 1, "<scripted @@><base><symb>BigIntegral</symb><symb>BigIntegral</symb></base> <under @0>{0}</under></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Integral2i, new CompoundData( 1006, 1, "<scripted @@><base><symb>BigIntegral</symb><symb>BigIntegral</symb></base> <sub @0>{0}</sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Integral3, new CompoundData( 1007, 1, "<scripted @@><base><symb>BigIntegral</symb><symb>BigIntegral</symb><symb>BigIntegral</symb></base> <under @0>{0}</under></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Integral3i, new CompoundData( 1008, 1, "<scripted @@><base><symb>BigIntegral</symb><symb>BigIntegral</symb><symb>BigIntegral</symb></base> <sub @0>{0}</sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.ContourIntegral, new CompoundData( 1009, 1, "<scripted @@><base><symb>BigContIntegral</symb></base> <under><subseq @0>{0}</subseq><space/></under> </scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.AreaIntegral, new CompoundData( 1010, 1, "<scripted @@><base><symb>BigAreaIntegral</symb></base> <under @0>{0}</under></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.VolumeIntegral, new CompoundData( 1011, 1, "<scripted @@><base><symb>BigVolumeIntegral</symb></base> <under @0>{0}</under></scripted>", -1 ) );
			// Sum, Product, CoProduct, Union and Intersection follow one pattern: {0} under and
			// {1} over, while their "I" variants put {1} in super and {0} in sub.
			m_hashCompData.Add( CompoundType.Sum, new CompoundData( 1012, 2, "<scripted @@><base><symb>BigSum</symb></base> <under @0>{0}</under> <over><subseq @1>{1}</subseq></over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.SumI, new CompoundData( 1013, 2, "<scripted @@><base><symb>BigSum</symb></base> <super @1>{1}</super> <sub><space type='Thin'/><subseq  @0>{0}</subseq></sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Product, new CompoundData( 1014, 2, "<scripted @@><base><symb>BigProduct</symb></base> <under @0>{0}</under> <over @1>{1}</over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.ProductI, new CompoundData( 1015, 2, "<scripted @@><base><symb>BigProduct</symb></base> <super @1>{1}</super> <sub><space type='Thin'/><subseq  @0>{0}</subseq></sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.CoProduct, new CompoundData( 1016, 2, "<scripted @@><base><symb>BigCoproduct</symb></base> <under @0>{0}</under> <over @1>{1}</over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.CoProductI, new CompoundData( 1017, 2, "<scripted @@><base><symb>BigCoproduct</symb></base> <super @1>{1}</super> <sub><space type='Thin'/><subseq  @0>{0}</subseq></sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Union, new CompoundData( 1018, 2, "<scripted @@><base><symb>BigUnion</symb></base> <under @0>{0}</under> <over @1>{1}</over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.UnionI, new CompoundData( 1019, 2, "<scripted @@><base><symb>BigUnion</symb></base> <super><space type='Thin' /><subseq @1>{1}</subseq></super> <sub><space /><subseq  @0>{0}</subseq></sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Intersection, new CompoundData( 1020, 2, "<scripted @@><base><symb>BigIntersect</symb></base> <under @0>{0}</under> <over @1>{1}</over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.IntersectionI, new CompoundData( 1021, 2, "<scripted @@><base><symb>BigIntersect</symb></base> <super><space type='Thin' /><subseq @1>{1}</subseq></super> <sub><space /><subseq  @0>{0}</subseq></sub></scripted>", -1 ) );
			// Bar, arrow and tilde decorations use one argument; "head" places the mark above and
			// "tail" below, judging by the Over/Under pairs that share a mark.
			m_hashCompData.Add( CompoundType.OverBar, new CompoundData( 1022, 1, "<fenced head='HorzBar' @@><subseq @0>{0}</subseq><space type='Thin' /></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.OverBarDouble, new CompoundData( 1023, 1, "<fenced head='HorzDblBar' @@><subseq @0>{0}</subseq><space type='Thin' /></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.UnderBar, new CompoundData( 1024, 1, "<fenced tail='HorzBar' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.UnderBarDouble, new CompoundData( 1025, 1, "<fenced tail='HorzDblBar' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.OverDot, new CompoundData( 1026, 1, "<scripted fullscripts='true' @@><base><subseq @0>{0}</subseq></base> <over><symb>Dot</symb></over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.OverDot2, new CompoundData( 1027, 1, "<scripted fullscripts='true' @@><base @0>{0}</base> <over><symb>Dot</symb><symb>Dot</symb></over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.OverDot3, new CompoundData( 1028, 1, "<scripted fullscripts='true' @@><base @0>{0}</base> <over><symb>Dot</symb><symb>Dot</symb><symb>Dot</symb></over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.OverRightOver, new CompoundData( 1029, 1, "<fenced head='ArrowRight' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.OverLeftOver, new CompoundData( 1030, 1, "<fenced head='ArrowLeft' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.OverLeftRightOver, new CompoundData( 1031, 1, "<fenced head='ArrowLeftRight' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.OverLeftRightUnder, new CompoundData( 1032, 1, "<fenced tail='ArrowLeftRight' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.OverRightUnder, new CompoundData( 1033, 1, "<fenced tail='ArrowRight' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.OverLeftUnder, new CompoundData( 1034, 1, "<fenced tail='ArrowLeft' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.TildeOver, new CompoundData( 1035, 1, "<fenced head='Tilde' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.TildeUnder, new CompoundData( 1036, 1, "<fenced tail='Tilde' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.Hat, new CompoundData( 1037, 1, "<scripted fullscripts='true' @@><base><subseq @0>{0}</subseq></base> <over><symb>Hat</symb></over></scripted>", -1 ) );
			// SqRoot takes only the radicand, in {0}.
			m_hashCompData.Add( CompoundType.SqRoot, new CompoundData( 1038, 1, "<root @@><rooted><subseq @0>{0}</subseq><space /></rooted></root>", -1 ) );
			// Argument order differs from position: {0} is placed in the power slot and {1} under
			// the root sign, so callers must pass the index first.
			m_hashCompData.Add( CompoundType.Root, new CompoundData( 1039, 2, "<root @@><rooted><subseq @1>{1}</subseq><space /></rooted><power @0>{0}</power></root>", -1 ) );
			m_hashCompData.Add( CompoundType.Ceiling, new CompoundData( 1040, 1, "<fenced head='OpenCeil' tail='CloseCeil' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.Floor, new CompoundData( 1041, 1, "<fenced head='OpenFloor' tail='CloseFloor' @@>{0}</fenced>", -1 ) );
			// Two arguments: {0} inside the brace and {1} as its over-script; BraceDown mirrors
			// this with a tail brace and an under-script.
			m_hashCompData.Add( CompoundType.BraceUp, new CompoundData( 1042, 2, "<scripted @@><base><fenced head='UpBrace' @@><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/></fenced></base> <over @1>{1}</over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.BraceDown, new CompoundData( 1043, 2, "<scripted @@><base><fenced tail='DownBrace' @@><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/></fenced></base> <under @1>{1}</under></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.ArrowRightA, new CompoundData( 1044, 1, "<fenced tail='BigArrowRight' @@><space type='Thick'/><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/><space type='Thick'/></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.ArrowRightB, new CompoundData( 1045, 1, "<fenced head='BigArrowRight' @@><space type='Thick'/><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/><space type='Thick'/></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.ArrowLeftRightA, new CompoundData( 1046, 1, "<fenced tail='BigArrowLeftRight' @@><space type='Thick'/><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/><space type='Thick'/></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.ArrowLeftRightB, new CompoundData( 1047, 1, "<fenced head='BigArrowLeftRight' @@><space type='Thick'/><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/><space type='Thick'/></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.ArrowLeftA, new CompoundData( 1048, 1, "<fenced tail='BigArrowLeft' @@><space type='Thick'/><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/><space type='Thick'/></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.ArrowLeftB, new CompoundData( 1049, 1, "<fenced head='BigArrowLeft' @@><space type='Thick'/><space type='Thick'/><subseq @0>{0}</subseq><space type='Thick'/><space type='Thick'/></fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.HarpoonLeftA, new CompoundData( 1050, 1, "<fenced head='HarpLeft' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.HarpoonRightA, new CompoundData( 1051, 1, "<fenced head='HarpRight' @@>{0}</fenced>", -1 ) );
			// StrikeThrough and CrossOut use an "over" attribute rather than head or tail.
			m_hashCompData.Add( CompoundType.StrikeThrough, new CompoundData( 1052, 1, "<fenced over='HorzBar' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.CrossOut, new CompoundData( 1053, 1, "<fenced over='FwSlash' @@>{0}</fenced>", -1 ) );
			// Script fills all seven script positions in this fixed order: base, sub, super,
			// under, over, left sub, left super; the count of 7 must stay in step with the highest
			// slot index.
			m_hashCompData.Add( CompoundType.Script, new CompoundData( 1054, 7, "<scripted @@><base @0>{0}</base> <sub @1>{1}</sub> <super @2>{2}</super> <under @3>{3}</under> <over @4>{4}</over> <subl @5>{5}</subl> <superl @6>{6}</superl></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.UnderScript, new CompoundData( 1055, 2, "<scripted @@><base @0>{0}</base> <under @1>{1}</under></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.OverScript, new CompoundData( 1056, 2, "<scripted @@><base @0>{0}</base> <over @1>{1}</over> </scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.LeftSubscript, new CompoundData( 1057, 2, "<scripted @@><base @0>{0}</base> <subl @1>{1}</subl></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.LeftSuperscript, new CompoundData( 1058, 2, "<scripted @@><base @0>{0}</base> <superl @1>{1}</superl></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.FractionDiag, new CompoundData( 1059, 2, "<frac style='Diagonal' @@><num @0>{0}</num><denom @1>{1}</denom></frac>", -1 ) );
			m_hashCompData.Add( CompoundType.FractionSolidus, new CompoundData( 1060, 2, "<frac style='Solidus' @@><num @0>{0}</num><denom @1>{1}</denom></frac>", -1 ) );
			// nCr and nPr place {0} as a left superscript and {1} as a subscript around a fixed
			// letter base.
			m_hashCompData.Add( CompoundType.nCr, new CompoundData( 1092, 2, "<scripted @@><base><c>C</c></base> <superl @0>{0}</superl> <sub @1>{1}</sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.nPr, new CompoundData( 1093, 2, "<scripted @@><base><c>P</c></base> <superl @0>{0}</superl> <sub @1>{1}</sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Smile, new CompoundData( 1094, 1, "<scripted @@><base @0>{0}</base> <over><symb>Smile</symb></over> </scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Frown, new CompoundData( 1095, 1, "<scripted @@><base @0>{0}</base> <over><symb>Frown</symb></over> </scripted>", -1 ) );
			// Only the outer scripted element carries "@@"; the two nested fenced elements get no
			// range.
			m_hashCompData.Add( CompoundType.LongDiv, new CompoundData( 1096, 2, "<scripted fullscripts='true' @@><base><fenced head='LongDivBar'><fenced head='LongDivBracket'><space /><subseq @0>{0}</subseq></fenced></fenced></base><over @1>{1}</over></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Fraction, new CompoundData( 1061, 2, "<frac @@><num @0>{0}</num><denom @1>{1}</denom></frac>", -1 ) );
			// Three arguments, two of them inside attribute values: {0} is the body, {1} the head
			// and {2} the tail, so the caller must supply strings valid inside single-quoted
			// attributes.
			m_hashCompData.Add( CompoundType.Brackets, new CompoundData( 0, 3, "<fenced head='{1}' tail='{2}' @@>{0}</fenced>", -1 ) );
			m_hashCompData.Add( CompoundType.Subscript, new CompoundData( 1063, 2, "<scripted @@><base @0>{0}</base> <sub @1>{1}</sub></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.Superscript, new CompoundData( 1064, 2, "<scripted @@><base @0>{0}</base> <super @1>{1}</super></scripted>", -1 ) );
			m_hashCompData.Add( CompoundType.SubSuperscript, new CompoundData( 1065, 3, "<scripted @@><base @0>{0}</base> <sub @1>{1}</sub> <super @2>{2}</super></scripted>", -1 ) );

			// Stuff specific to this project:
			m_hashCompData.Add( CompoundType.VectorSmall, new CompoundData( 0, 1, "<fenced tail='Tilde' @@>{0}</fenced>", 6 ) );
			m_hashCompData.Add( CompoundType.VectorLarge, new CompoundData( 0, 1, "<fenced head='ArrowRight' @@>{0}</fenced>", 2 ) );
			// The single argument fills the tail attribute, and the body is just a letter-wide
			// space.
			m_hashCompData.Add( CompoundType.LoneCbr, new CompoundData( 0, 1, "<fenced tail='{0}' @@><space type='Letter' /></fenced>", -1 ) );
			// Quoted and Number use a bare "{0}" template with no "@@", so GetCompoundXml returns
			// "{0}" and the output carries no range for these nodes.
			m_hashCompData.Add( CompoundType.Quoted, new CompoundData( 0, 1, "{0}", 0 ) );
			m_hashCompData.Add( CompoundType.Number, new CompoundData( 0, 1, "{0}", 0 ) );
		}

		// Initializers:
		private static void LoadSymbolData()
		{
			// Unknown and Error are stored like any other symbol, so they render as "<symb
			// ...>Unknown</symb>" and "<symb ...>Error</symb>" rather than failing.
			m_hashSimpleData.Add( SymbolType.Unknown, new SimpleData( 0, "" ) );
			m_hashSimpleData.Add( SymbolType.Error, new SimpleData( 0, "" ) );
			// The only row whose template is a self-closing element; it receives the range through
			// "@@".
			m_hashSimpleData.Add( SymbolType.Space, new SimpleData( 0, "<space @@ />" ) );
			m_hashSimpleData.Add( SymbolType.Alpha, new SimpleData( 2, "" ) );
			m_hashSimpleData.Add( SymbolType.Beta, new SimpleData( 3, "" ) );
			m_hashSimpleData.Add( SymbolType.Gamma, new SimpleData( 4, "" ) );
			m_hashSimpleData.Add( SymbolType.Delta, new SimpleData( 5, "" ) );
			m_hashSimpleData.Add( SymbolType.Epsilon, new SimpleData( 6, "" ) );
			m_hashSimpleData.Add( SymbolType.Zeta, new SimpleData( 7, "" ) );
			m_hashSimpleData.Add( SymbolType.Eta, new SimpleData( 8, "" ) );
			m_hashSimpleData.Add( SymbolType.Theta, new SimpleData( 9, "" ) );
			m_hashSimpleData.Add( SymbolType.Iota, new SimpleData( 10, "" ) );
			m_hashSimpleData.Add( SymbolType.Kappa, new SimpleData( 11, "" ) );
			m_hashSimpleData.Add( SymbolType.Lambda, new SimpleData( 12, "" ) );
			m_hashSimpleData.Add( SymbolType.Mu, new SimpleData( 13, "" ) );
			m_hashSimpleData.Add( SymbolType.Nu, new SimpleData( 14, "" ) );
			m_hashSimpleData.Add( SymbolType.Xi, new SimpleData( 15, "" ) );
			m_hashSimpleData.Add( SymbolType.Omicron, new SimpleData( 16, "" ) );
			m_hashSimpleData.Add( SymbolType.Pi, new SimpleData( 17, "" ) );
			m_hashSimpleData.Add( SymbolType.Rho, new SimpleData( 18, "" ) );
			m_hashSimpleData.Add( SymbolType.Sigma, new SimpleData( 19, "" ) );
			m_hashSimpleData.Add( SymbolType.Tau, new SimpleData( 20, "" ) );
			m_hashSimpleData.Add( SymbolType.Upsilon, new SimpleData( 21, "" ) );
			m_hashSimpleData.Add( SymbolType.Phi, new SimpleData( 22, "" ) );
			m_hashSimpleData.Add( SymbolType.Chi, new SimpleData( 23, "" ) );
			m_hashSimpleData.Add( SymbolType.Psi, new SimpleData( 24, "" ) );
			m_hashSimpleData.Add( SymbolType.Omega, new SimpleData( 25, "" ) );
			// Lowercase enum members such as alpha are distinct keys from Alpha, with IDs
			// continuing from 26.
			m_hashSimpleData.Add( SymbolType.alpha, new SimpleData( 26, "" ) );
			m_hashSimpleData.Add( SymbolType.beta, new SimpleData( 27, "" ) );
			m_hashSimpleData.Add( SymbolType.gamma, new SimpleData( 28, "" ) );
			m_hashSimpleData.Add( SymbolType.delta, new SimpleData( 29, "" ) );
			m_hashSimpleData.Add( SymbolType.epsilon, new SimpleData( 30, "" ) );
			m_hashSimpleData.Add( SymbolType.zeta, new SimpleData( 31, "" ) );
			m_hashSimpleData.Add( SymbolType.eta, new SimpleData( 32, "" ) );
			m_hashSimpleData.Add( SymbolType.theta, new SimpleData( 33, "" ) );
			m_hashSimpleData.Add( SymbolType.thetaAlt, new SimpleData( 34, "" ) );
			m_hashSimpleData.Add( SymbolType.iota, new SimpleData( 35, "" ) );
			m_hashSimpleData.Add( SymbolType.kappa, new SimpleData( 36, "" ) );
			m_hashSimpleData.Add( SymbolType.lambda, new SimpleData( 37, "" ) );
			m_hashSimpleData.Add( SymbolType.mu, new SimpleData( 38, "" ) );
			m_hashSimpleData.Add( SymbolType.nu, new SimpleData( 39, "" ) );
			m_hashSimpleData.Add( SymbolType.xi, new SimpleData( 40, "" ) );
			m_hashSimpleData.Add( SymbolType.omicron, new SimpleData( 41, "" ) );
			m_hashSimpleData.Add( SymbolType.pi, new SimpleData( 42, "" ) );
			m_hashSimpleData.Add( SymbolType.rho, new SimpleData( 43, "" ) );
			m_hashSimpleData.Add( SymbolType.sigma, new SimpleData( 44, "" ) );
			m_hashSimpleData.Add( SymbolType.sigmaAlt, new SimpleData( 45, "" ) );
			m_hashSimpleData.Add( SymbolType.tau, new SimpleData( 46, "" ) );
			m_hashSimpleData.Add( SymbolType.upsilon, new SimpleData( 47, "" ) );
			m_hashSimpleData.Add( SymbolType.phi, new SimpleData( 48, "" ) );
			m_hashSimpleData.Add( SymbolType.phiAlt, new SimpleData( 49, "" ) );
			m_hashSimpleData.Add( SymbolType.chi, new SimpleData( 50, "" ) );
			m_hashSimpleData.Add( SymbolType.psi, new SimpleData( 51, "" ) );
			m_hashSimpleData.Add( SymbolType.omega, new SimpleData( 52, "" ) );
			m_hashSimpleData.Add( SymbolType.omegaAlt, new SimpleData( 53, "" ) );
			// IDs here are not in row order, e.g. HBar holds 54 while the rows before it hold 55
			// to 59; lookup is by key, so this has no effect.
			m_hashSimpleData.Add( SymbolType.FrakturI, new SimpleData( 55, "" ) );
			m_hashSimpleData.Add( SymbolType.FrakturR, new SimpleData( 56, "" ) );
			m_hashSimpleData.Add( SymbolType.Aleph, new SimpleData( 57, "" ) );
			m_hashSimpleData.Add( SymbolType.ScriptL, new SimpleData( 58, "" ) );
			m_hashSimpleData.Add( SymbolType.LambdaBar, new SimpleData( 59, "" ) );
			m_hashSimpleData.Add( SymbolType.HBar, new SimpleData( 54, "" ) );
			m_hashSimpleData.Add( SymbolType.SetB, new SimpleData( 154, "" ) );
			m_hashSimpleData.Add( SymbolType.SetC, new SimpleData( 155, "" ) );
			m_hashSimpleData.Add( SymbolType.SetH, new SimpleData( 156, "" ) );
			m_hashSimpleData.Add( SymbolType.SetI, new SimpleData( 157, "" ) );
			m_hashSimpleData.Add( SymbolType.SetJ, new SimpleData( 158, "" ) );
			m_hashSimpleData.Add( SymbolType.SetN, new SimpleData( 159, "" ) );
			m_hashSimpleData.Add( SymbolType.SetP, new SimpleData( 160, "" ) );
			m_hashSimpleData.Add( SymbolType.SetQ, new SimpleData( 161, "" ) );
			m_hashSimpleData.Add( SymbolType.SetR, new SimpleData( 162, "" ) );
			m_hashSimpleData.Add( SymbolType.SetZ, new SimpleData( 163, "" ) );
			// The bracket rows hold just the name, with no element markup and no "@@", so
			// GetSymbolXml returns the plain name.
			m_hashSimpleData.Add( SymbolType.OpenBracket, new SimpleData( 60, "OpenBracket" ) );
			m_hashSimpleData.Add( SymbolType.CloseBracket, new SimpleData( 61, "CloseBracket" ) );
			m_hashSimpleData.Add( SymbolType.OpenSqBracket, new SimpleData( 62, "OpenSqBracket" ) );
			m_hashSimpleData.Add( SymbolType.CloseSqBracket, new SimpleData( 63, "CloseSqBracket" ) );
			m_hashSimpleData.Add( SymbolType.OpenBrace, new SimpleData( 64, "OpenBrace" ) );
			m_hashSimpleData.Add( SymbolType.CloseBrace, new SimpleData( 65, "CloseBrace" ) );
			m_hashSimpleData.Add( SymbolType.OpenAngBracket, new SimpleData( 66, "OpenAngBracket" ) );
			m_hashSimpleData.Add( SymbolType.CloseAngBracket, new SimpleData( 67, "CloseAngBracket" ) );
			m_hashSimpleData.Add( SymbolType.OpenModulus, new SimpleData( 68, "OpenModulus" ) );
			m_hashSimpleData.Add( SymbolType.CloseModulus, new SimpleData( 69, "CloseModulus" ) );
			m_hashSimpleData.Add( SymbolType.OpenDblModulus, new SimpleData( 70, "OpenDblModulus" ) );
			m_hashSimpleData.Add( SymbolType.CloseDblModulus, new SimpleData( 71, "CloseDblModulus" ) );
			m_hashSimpleData.Add( SymbolType.AppEq, new SimpleData( 74, "" ) );
			m_hashSimpleData.Add( SymbolType.LTE, new SimpleData( 75, "" ) );
			m_hashSimpleData.Add( SymbolType.GTE, new SimpleData( 76, "" ) );
			// Eq holds 151, outside the run of its neighbours; IDs need not be contiguous or
			// ordered.
			m_hashSimpleData.Add( SymbolType.Eq, new SimpleData( 151, "" ) );
			m_hashSimpleData.Add( SymbolType.Neq, new SimpleData( 77, "" ) );
			m_hashSimpleData.Add( SymbolType.Proportional, new SimpleData( 78, "" ) );
			m_hashSimpleData.Add( SymbolType.Equiv, new SimpleData( 72, "" ) );
			m_hashSimpleData.Add( SymbolType.NotEquiv, new SimpleData( 73, "" ) );
			m_hashSimpleData.Add( SymbolType.CongruentTo, new SimpleData( 79, "" ) );
			m_hashSimpleData.Add( SymbolType.MapsTo, new SimpleData( 80, "" ) );
			m_hashSimpleData.Add( SymbolType.NormSubgroupL, new SimpleData( 81, "" ) );
			m_hashSimpleData.Add( SymbolType.NormSubgroupR, new SimpleData( 82, "" ) );
			m_hashSimpleData.Add( SymbolType.Precedes, new SimpleData( 83, "" ) );
			m_hashSimpleData.Add( SymbolType.Follows, new SimpleData( 84, "" ) );
			m_hashSimpleData.Add( SymbolType.Prime, new SimpleData( 85, "" ) );
			// Prime2, Prime3, Minus and Plus hold ID 0, the same value as Unknown and Error, so
			// GetSymbolID cannot tell these types apart.
			m_hashSimpleData.Add( SymbolType.Prime2, new SimpleData( 0, "" ) );
			m_hashSimpleData.Add( SymbolType.Prime3, new SimpleData( 0, "" ) );
			m_hashSimpleData.Add( SymbolType.BackPrime, new SimpleData( 86, "" ) );
			m_hashSimpleData.Add( SymbolType.Minus, new SimpleData( 0, "" ) );
			m_hashSimpleData.Add( SymbolType.Plus, new SimpleData( 0, "" ) );
			m_hashSimpleData.Add( SymbolType.PlusMinus, new SimpleData( 89, "" ) );
			m_hashSimpleData.Add( SymbolType.MinusPlus, new SimpleData( 90, "" ) );
			m_hashSimpleData.Add( SymbolType.CircleMult, new SimpleData( 91, "" ) );
			m_hashSimpleData.Add( SymbolType.CirclePlus, new SimpleData( 92, "" ) );
			m_hashSimpleData.Add( SymbolType.Belongs, new SimpleData( 93, "" ) );
			m_hashSimpleData.Add( SymbolType.NBelongs, new SimpleData( 94, "" ) );
			m_hashSimpleData.Add( SymbolType.SetLT, new SimpleData( 95, "" ) );
			m_hashSimpleData.Add( SymbolType.SetGT, new SimpleData( 96, "" ) );
			m_hashSimpleData.Add( SymbolType.SetLTE, new SimpleData( 97, "" ) );
			m_hashSimpleData.Add( SymbolType.SetGTE, new SimpleData( 98, "" ) );
			m_hashSimpleData.Add( SymbolType.SetNLTE, new SimpleData( 99, "" ) );
			m_hashSimpleData.Add( SymbolType.SetNGTE, new SimpleData( 100, "" ) );
			m_hashSimpleData.Add( SymbolType.SetNLT, new SimpleData( 101, "" ) );
			m_hashSimpleData.Add( SymbolType.SetNGT, new SimpleData( 102, "" ) );
			m_hashSimpleData.Add( SymbolType.SetEmpty, new SimpleData( 103, "" ) );
			m_hashSimpleData.Add( SymbolType.Degree, new SimpleData( 104, "" ) );
			m_hashSimpleData.Add( SymbolType.Lozenge, new SimpleData( 105, "" ) );
			m_hashSimpleData.Add( SymbolType.Weierstrass, new SimpleData( 106, "" ) );
			m_hashSimpleData.Add( SymbolType.Ellipsis, new SimpleData( 107, "" ) );
			m_hashSimpleData.Add( SymbolType.EllipsisHor, new SimpleData( 108, "" ) );
			m_hashSimpleData.Add( SymbolType.EllipsisVer, new SimpleData( 109, "" ) );
			m_hashSimpleData.Add( SymbolType.EllipsisDiagUp, new SimpleData( 110, "" ) );
			m_hashSimpleData.Add( SymbolType.EllipsisDiagDown, new SimpleData( 111, "" ) );
			m_hashSimpleData.Add( SymbolType.Infinity, new SimpleData( 112, "" ) );
			m_hashSimpleData.Add( SymbolType.Dot, new SimpleData( 113, "" ) );
			m_hashSimpleData.Add( SymbolType.Cross, new SimpleData( 114, "" ) );
			m_hashSimpleData.Add( SymbolType.Divide, new SimpleData( 115, "" ) );
			m_hashSimpleData.Add( SymbolType.BigDot, new SimpleData( 116, "" ) );
			m_hashSimpleData.Add( SymbolType.HollowDot, new SimpleData( 117, "" ) );
			m_hashSimpleData.Add( SymbolType.Star, new SimpleData( 118, "" ) );
			m_hashSimpleData.Add( SymbolType.Therefore, new SimpleData( 119, "" ) );
			m_hashSimpleData.Add( SymbolType.Because, new SimpleData( 120, "" ) );
			m_hashSimpleData.Add( SymbolType.SuchThat, new SimpleData( 121, "" ) );
			m_hashSimpleData.Add( SymbolType.Exists, new SimpleData( 122, "" ) );
			m_hashSimpleData.Add( SymbolType.ForAll, new SimpleData( 123, "" ) );
			m_hashSimpleData.Add( SymbolType.Not, new SimpleData( 124, "" ) );
			m_hashSimpleData.Add( SymbolType.And, new SimpleData( 125, "" ) );
			m_hashSimpleData.Add( SymbolType.Or, new SimpleData( 126, "" ) );
			m_hashSimpleData.Add( SymbolType.Implies, new SimpleData( 127, "" ) );
			m_hashSimpleData.Add( SymbolType.ImpliedBy, new SimpleData( 128, "" ) );
			m_hashSimpleData.Add( SymbolType.Iff, new SimpleData( 129, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowRight, new SimpleData( 130, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowLeft, new SimpleData( 131, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowLeftRight, new SimpleData( 132, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowUp, new SimpleData( 133, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowDown, new SimpleData( 134, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowUpDown, new SimpleData( 135, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowDblUp, new SimpleData( 136, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowDblDown, new SimpleData( 137, "" ) );
			m_hashSimpleData.Add( SymbolType.ArrowDblUpDown, new SimpleData( 138, "" ) );
			m_hashSimpleData.Add( SymbolType.Gradient, new SimpleData( 139, "" ) );
			m_hashSimpleData.Add( SymbolType.Perpend, new SimpleData( 140, "" ) );
			m_hashSimpleData.Add( SymbolType.Angle, new SimpleData( 141, "" ) );
			m_hashSimpleData.Add( SymbolType.CR, new SimpleData( 142, "" ) );
			m_hashSimpleData.Add( SymbolType.Integral, new SimpleData( 143, "" ) );
			m_hashSimpleData.Add( SymbolType.IntegralCont, new SimpleData( 144, "" ) );
			m_hashSimpleData.Add( SymbolType.Sum, new SimpleData( 145, "" ) );
			m_hashSimpleData.Add( SymbolType.Product, new SimpleData( 146, "" ) );
			m_hashSimpleData.Add( SymbolType.CoProduct, new SimpleData( 147, "" ) );
			// Same markup as the PartD compound's template minus its trailing {0}, so a lone PartD
			// symbol and a PartD compound start with identical output.
			m_hashSimpleData.Add( SymbolType.PartD, new SimpleData( 148, "<symb @@>PartD</symb><space type='Thin' />" ) );
			m_hashSimpleData.Add( SymbolType.Union, new SimpleData( 149, "" ) );
			// The key is spelled as the enum member stands, "Interesction"; the default XML uses
			// that spelling too.
			m_hashSimpleData.Add( SymbolType.Interesction, new SimpleData( 150, "" ) );
		}

		/// <summary>
		/// Called last by the static constructor. Entries are exact strings, and a few names appear
		/// in two casings, e.g. "sin" and "Sin".
		/// </summary>
		private static void LoadMathFuncs()
		{
			m_arrMathFuncs.Add( "arccos" );
			m_arrMathFuncs.Add( "arcsin" );
			m_arrMathFuncs.Add( "arctan" );
			m_arrMathFuncs.Add( "arg" );
			m_arrMathFuncs.Add( "cis" );
			m_arrMathFuncs.Add( "cos" );
			m_arrMathFuncs.Add( "Cos" );
			m_arrMathFuncs.Add( "cosh" );
			m_arrMathFuncs.Add( "Cosec" );
			m_arrMathFuncs.Add( "cosec" );
			m_arrMathFuncs.Add( "cot" );
			m_arrMathFuncs.Add( "Cot" );
			m_arrMathFuncs.Add( "coth" );
			m_arrMathFuncs.Add( "csc" );
			m_arrMathFuncs.Add( "deg" );
			m_arrMathFuncs.Add( "det" );
			m_arrMathFuncs.Add( "dim" );
			m_arrMathFuncs.Add( "exp" );
			m_arrMathFuncs.Add( "gcd" );
			m_arrMathFuncs.Add( "ker" );
			m_arrMathFuncs.Add( "lg" );
			m_arrMathFuncs.Add( "ln" );
			m_arrMathFuncs.Add( "log" );
			m_arrMathFuncs.Add( "max" );
			m_arrMathFuncs.Add( "min" );
			m_arrMathFuncs.Add( "sec" );
			m_arrMathFuncs.Add( "Sec" );
			m_arrMathFuncs.Add( "sin" );
			m_arrMathFuncs.Add( "Sin" );
			m_arrMathFuncs.Add( "sinh" );
			m_arrMathFuncs.Add( "tan" );
			m_arrMathFuncs.Add( "Tan" );
			m_arrMathFuncs.Add( "tanh" );
		}
	}
}
