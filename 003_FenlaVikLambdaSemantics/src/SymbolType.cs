/*
 * Numbers the predefined symbols as small integers: three fixed markers, then Greek letters, set
 * letters, bracket pairs, relational, arithmetic, set and logical operators, arrows and large
 * operators, all in one implicit run. Only the first three members have explicit values, and each
 * later member is one more than the one before it. The inline number comments therefore hold only
 * while the order is unchanged: inserting, removing or reordering a member shifts every value
 * after it. The run ends at 165, below CompoundType's first value of 1000, so a symbol code and a
 * compound code with the same name, such as Integral or Sum, never share a number. Bracket members
 * come in open/close pairs where each close value is one more than its open value, e.g.
 * OpenBracket 72 and CloseBracket 73.
 */
namespace FenlaVik.Lambda.Semantics
{
	//-----------------------------------------------------------------------
	/// <summary>	Predefined symbol set for Equation 3. These values
	///				correspond to Equation 2 values. Note that some
	///				names are have been shortened and (on list.data
	///				at least) have since been changed.
	/// </summary>
	//-----------------------------------------------------------------------
	public enum SymbolType
    {
	    /// <summary>
	    /// Starting at 1 means no named member has the value 0, which is what default(SymbolType)
	    /// and an unassigned field of this type hold.
	    /// </summary>
	    Unknown = 1,
	    Error = 2,
	    /// <summary>
	    /// Space = 3 fixes where the implicit run begins: Alpha follows as 4, capital Omega ends
	    /// the 24 capitals at 27, and lowercase alpha starts at 28.
	    /// </summary>
	    Space = 3,
	    // CapithGreek
	    /* 4 */ Alpha,
	    /* 5 */ Beta,
	    /* 6 */ Gamma,
	    /* 7 */ Delta,
	    /* 8 */ Epsilon,
	    /* 9 */ Zeta,
	    /* 10  */ Eta,
	    /* 11  */ Theta,
	    /* 12  */ Iota,
	    /* 13  */ Kappa,
	    /* 14  */ Lambda,
	    /* 15  */ Mu,
	    /* 16  */ Nu,
	    /* 17  */ Xi,
	    /* 18  */ Omicron,
	    /* 19  */ Pi,
	    /* 20  */ Rho,
	    /* 21  */ Sigma,
	    /* 22  */ Tau,
	    /* 23  */ Upsilon,
	    /* 24  */ Phi,
	    /* 25  */ Chi,
	    /* 26  */ Psi,
	    /* 27  */ Omega,
	    // LCGreek
	    /* 28  */ alpha,
	    /* 29  */ beta,
	    /* 30  */ gamma,
	    /* 31  */ delta,
	    /* 32  */ epsilon,
	    /* 33  */ zeta,
	    /* 34  */ eta,
	    /* 35  */ theta,
	    /* 36  */ thetaAlt,
	    /* 37  */ iota,
	    /* 38  */ kappa,
	    /* 39  */ lambda,
	    /* 40  */ mu,
	    /* 41  */ nu,
	    /* 42  */ xi,
	    /* 43  */ omicron,
	    /* 44  */ pi,
	    /* 45  */ rho,
	    /* 46  */ sigma,
	    /* 47  */ sigmaAlt,
	    /* 48  */ tau,
	    /* 49  */ upsilon,
	    /* 50  */ phi,
	    /* 51  */ phiAlt,
	    /* 52  */ chi,
	    /* 53  */ psi,
	    /* 54  */ omega,
	    /* 55  */ omegaAlt,
	    // FrktKurlsetB
	    // SansSerf
	    /* 56  */ FrakturI,
	    /* 57  */ FrakturR,
	    /* 58  */ Aleph,
	    /* 59  */ ScriptL,
	    /* 60  */ LambdaBar,
	    /* 61  */ HBar,
	    /* 62  */ SetB,
	    /* 63  */ SetC,
	    /* 64  */ SetH,
	    /* 65  */ SetI,
	    /* 66  */ SetJ,
	    /* 67  */ SetN,
	    /* 68  */ SetP,
	    /* 69  */ SetQ,
	    /* 70  */ SetR,
	    /* 71  */ SetZ,
	    // Bracket (L/R pairs)
	    /* 72  */ OpenBracket,
	    /* 73  */ CloseBracket,		//	")"
	    /* 74  */ OpenSqBracket,
	    /* 75  */ CloseSqBracket,		//	"]"
	    /* 76  */ OpenBrace,
	    /* 77  */ CloseBrace,			//	"}"
	    /* 78  */ OpenAngBracket,
	    /* 79  */ CloseAngBracket,		//	">"
	    /* 80  */ OpenModulus,
	    /* 81  */ CloseModulus,		//	"|"
	    /* 82  */ OpenDblModulus,
	    /* 83  */ CloseDblModulus,	//	"||"
	    // Relational
	    /* 84  */ AppEq,
	    /* 85  */ LTE,			//	"<="
	    /* 86  */ GTE,			//	">="
	    /* 87  */ Eq,			//	"="
	    // Relational2
	    /* 88  */ Neq,				//	"!="
	    /* 89  */ Proportional,	//	Proportional
	    /* 90  */ Equiv,			//	Equivalent
	    /* 91  */ NotEquiv,		//	Not equivalent
	    /* 92  */ CongruentTo,	//	Congruent to
	    /* 93  */ MapsTo,
	    /* 94  */ NormSubgroupL,	//	Normal Subgroup Left <|
	    /* 95  */ NormSubgroupR,	//	Normal Subgroup Right |>
	    /* 96  */ Precedes,		//	Precedes
	    /* 97  */ Follows,		//	Follows

	    // Primes
	    /* 98  */ Prime,			//	"'"
	    /* 99 */ Prime2,		//	"''"
	    /* 100 */ Prime3,		//	"'''"
	    /* 101 */ BackPrime,		//	"`"

	    // ArithOps
	    /* 102 */ Minus,
	    /* 103 */ Plus,
	    /* 104 */ PlusMinus,
	    /* 105 */ MinusPlus,
	    /* 106 */ CircleMult,
	    /* 107 */ CirclePlus,

	    // SetOps
	    /* 108 */ Belongs,
	    /* 109 */ NBelongs,
	    /* 110 */ SetLT,			//	"<"
	    /* 111 */ SetGT,			//	">"
	    /* 112 */ SetLTE,		//	"<="
	    /* 113 */ SetGTE,		//	">="
	    /* 114 */ SetNLTE,		//	"<|"
	    /* 115 */ SetNGTE,		//	">|"
	    /* 116 */ SetNLT,		//	"<!"
	    /* 117 */ SetNGT,		//	">!"
	    /* 118 */ SetEmpty,

	    // SpecialPunc
	    /* 119 */ Degree,			//	degree sign
	    /* 120 */ Lozenge,		//	Lozenge
	    /* 121 */ Weierstrass,
	    /* 122 */ Ellipsis,
	    /* 123 */ EllipsisHor,
	    /* 124 */ EllipsisVer,
	    /* 125 */ EllipsisDiagUp,
	    /* 126 */ EllipsisDiagDown,
	    /* 127 */ Infinity,
	    /* 128 */ Dot,
	    /* 129 */ Cross,
	    /* 130 */ Divide,
	    /* 131 */ BigDot,
	    /* 132 */ HollowDot,
	    /* 133 */ Star,
	    /* 134 */ Therefore,
	    /* 135 */ Because,
	    /* 136 */ SuchThat,
	    /* 137 */ Exists,
	    /* 138 */ ForAll,
	    /* 139 */ Not,
	    /* 140 */ And,
	    /* 141 */ Or,
	    /* 142 */ Implies,		//	"=>"
	    /* 143 */ ImpliedBy,		//	"<="
	    /* 144 */ Iff,			//	"<=>"

	    // Arrows
	    /* 145 */ ArrowRight,
	    /* 146 */ ArrowLeft,
	    /* 147 */ ArrowLeftRight,
	    /* 148 */ ArrowUp,
	    /* 149 */ ArrowDown,
	    /* 150 */ ArrowUpDown,
	    /* 151 */ ArrowDblUp,
	    /* 152 */ ArrowDblDown,
	    /* 153 */ ArrowDblUpDown,

	    // ||Science
	    /* 154 */ Gradient,
	    /* 155 */ Perpend,
	    /* 156 */ Angle,

	    // Display only
	    /* 157 */ CR,

	    /* 158 */ Integral,
	    /* 159 */ IntegralCont,
	    /* 160 */ Sum,
	    /* 161 */ Product,
	    /* 162 */ CoProduct,

	    /* 163 */ PartD,
	    /* 164 */ Union,
	    /* 165 */ Interesction
    }
}
