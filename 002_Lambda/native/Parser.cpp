// Native half of the equation parser: reads the linear equation text into a tree of LambdaEq nodes,
// which Module.fd..fn (src/Module.cs) walk through the extern "C" functions at the end of this file
// and convert into Semantics objects. Positions count UTF-16 characters of the managed text, which
// arrives here as UTF-8 (Module.MarshalString).
#include <cstring>
#include <map>
#include <memory>
#include <mutex>
#include <new>
#include <string>
#include <vector>

namespace LambdaEq
{
	// Node types as Module.ff and Module.fn switch on them; a sequence is never an element.
	enum { Sequence = 0, Literal = 1, SimpleSymbol = 2, CompoundSymbol = 3 };

	// Each node covers [start, end). Single inheritance keeps every node at its EqNode address,
	// which Module's pointer casts rely on.
	struct EqNode
	{
		EqNode(int type, int start, int end) : type(type), start(start), end(end) {}
		virtual ~EqNode() {}
		int type, start, end;
	};

	struct EqElement : EqNode
	{
		using EqNode::EqNode;
	};

	struct EqSequence : EqNode
	{
		EqSequence(int start, int end) : EqNode(Sequence, start, end) {}
		std::vector<EqElement*> elements;
		size_t cursor = 0;		// ij and ii walk the elements with it
	};

	struct EqLiteral : EqElement
	{
		EqLiteral(const std::string& text, int start, int end) : EqElement(Literal, start, end), text(text) {}
		std::string text;
	};

	struct EqSimpleSymbol : EqElement
	{
		EqSimpleSymbol(int symbol, int start, int end) : EqElement(SimpleSymbol, start, end), symbol(symbol) {}
		int symbol;				// SymbolType value
	};

	struct EqCompoundSymbol : EqElement
	{
		EqCompoundSymbol(int code, int start, int end, int keywordLen)
			: EqElement(CompoundSymbol, start, end), code(code), keywordLen(keywordLen) {}
		int code;				// CompoundType value, or a table code
		int keywordLen;
		std::vector<EqSequence*> params;
	};
}

using namespace LambdaEq;

namespace
{
	// SymbolType's members in declaration order from Unknown = 1 (Semantics' SymbolType.cs).
	const char* const s_symbols[] = {
		"Unknown", "Error", "Space",
		"Alpha", "Beta", "Gamma", "Delta", "Epsilon", "Zeta", "Eta", "Theta", "Iota", "Kappa", "Lambda",
		"Mu", "Nu", "Xi", "Omicron", "Pi", "Rho", "Sigma", "Tau", "Upsilon", "Phi", "Chi", "Psi", "Omega",
		"alpha", "beta", "gamma", "delta", "epsilon", "zeta", "eta", "theta", "thetaAlt", "iota", "kappa",
		"lambda", "mu", "nu", "xi", "omicron", "pi", "rho", "sigma", "sigmaAlt", "tau", "upsilon", "phi",
		"phiAlt", "chi", "psi", "omega", "omegaAlt",
		"FrakturI", "FrakturR", "Aleph", "ScriptL", "LambdaBar", "HBar",
		"SetB", "SetC", "SetH", "SetI", "SetJ", "SetN", "SetP", "SetQ", "SetR", "SetZ",
		"OpenBracket", "CloseBracket", "OpenSqBracket", "CloseSqBracket", "OpenBrace", "CloseBrace",
		"OpenAngBracket", "CloseAngBracket", "OpenModulus", "CloseModulus", "OpenDblModulus", "CloseDblModulus",
		"AppEq", "LTE", "GTE", "Eq", "Neq", "Proportional", "Equiv", "NotEquiv", "CongruentTo", "MapsTo",
		"NormSubgroupL", "NormSubgroupR", "Precedes", "Follows", "Prime", "Prime2", "Prime3", "BackPrime",
		"Minus", "Plus", "PlusMinus", "MinusPlus", "CircleMult", "CirclePlus",
		"Belongs", "NBelongs", "SetLT", "SetGT", "SetLTE", "SetGTE", "SetNLTE", "SetNGTE", "SetNLT", "SetNGT",
		"SetEmpty", "Degree", "Lozenge", "Weierstrass", "Ellipsis", "EllipsisHor", "EllipsisVer",
		"EllipsisDiagUp", "EllipsisDiagDown", "Infinity", "Dot", "Cross", "Divide", "BigDot", "HollowDot",
		"Star", "Therefore", "Because", "SuchThat", "Exists", "ForAll", "Not", "And", "Or",
		"Implies", "ImpliedBy", "Iff", "ArrowRight", "ArrowLeft", "ArrowLeftRight", "ArrowUp", "ArrowDown",
		"ArrowUpDown", "ArrowDblUp", "ArrowDblDown", "ArrowDblUpDown", "Gradient", "Perpend", "Angle",
		"CR", "Integral", "IntegralCont", "Sum", "Product", "CoProduct", "PartD", "Union", "Interesction" };

	// CompoundType's members in declaration order from DiffD = 1000, each with the parameter count
	// that SymbolData gives it.
	const struct { const char* name; int params; } s_compounds[] = {
		{ "DiffD", 1 }, { "PartD", 1 }, { "Limit", 2 }, { "Integral", 2 }, { "IntegralI", 2 },
		{ "Integral2", 1 }, { "Integral2i", 1 }, { "Integral3", 1 }, { "Integral3i", 1 },
		{ "ContourIntegral", 1 }, { "AreaIntegral", 1 }, { "VolumeIntegral", 1 }, { "Sum", 2 }, { "SumI", 2 },
		{ "Product", 2 }, { "ProductI", 2 }, { "CoProduct", 2 }, { "CoProductI", 2 }, { "Union", 2 },
		{ "UnionI", 2 }, { "Intersection", 2 }, { "IntersectionI", 2 }, { "OverBar", 1 },
		{ "OverBarDouble", 1 }, { "UnderBar", 1 }, { "UnderBarDouble", 1 }, { "OverDot", 1 },
		{ "OverDot2", 1 }, { "OverDot3", 1 }, { "OverRightOver", 1 }, { "OverLeftOver", 1 },
		{ "OverLeftRightOver", 1 }, { "OverLeftRightUnder", 1 }, { "OverRightUnder", 1 },
		{ "OverLeftUnder", 1 }, { "TildeOver", 1 }, { "TildeUnder", 1 }, { "Hat", 1 }, { "SqRoot", 1 },
		{ "Root", 2 }, { "Ceiling", 1 }, { "Floor", 1 }, { "BraceUp", 2 }, { "BraceDown", 2 },
		{ "ArrowRightA", 1 }, { "ArrowRightB", 1 }, { "ArrowLeftRightA", 1 }, { "ArrowLeftRightB", 1 },
		{ "ArrowLeftA", 1 }, { "ArrowLeftB", 1 }, { "HarpoonLeftA", 1 }, { "HarpoonRightA", 1 },
		{ "StrikeThrough", 1 }, { "CrossOut", 1 }, { "Script", 7 }, { "UnderScript", 2 },
		{ "OverScript", 2 }, { "LeftSubscript", 2 }, { "LeftSuperscript", 2 }, { "FractionDiag", 2 },
		{ "FractionSolidus", 2 }, { "nCr", 2 }, { "nPr", 2 }, { "Smile", 1 }, { "Frown", 1 },
		{ "LongDiv", 2 }, { "Fraction", 2 }, { "Brackets", 3 }, { "Subscript", 2 }, { "Superscript", 2 },
		{ "SubSuperscript", 3 }, { "VectorSmall", 1 }, { "VectorLarge", 1 }, { "LoneCbr", 1 },
		{ "Quoted", 1 }, { "Number", 1 } };

	// Table codes that Module.fi converts; a table takes any number of parameter groups.
	enum { TableRow = 2000, TableColumn = 2001, TableMatrix = 2002, TableLines = 2007 };
	const struct { const char* name; int code; } s_tables[] = {
		{ "Row", TableRow }, { "Column", TableColumn }, { "Matrix", TableMatrix }, { "Lines", TableLines } };

	// Operators, longest spelling first, as SymbolType's comments spell them.
	const struct { const char* text; const char* symbol; } s_operators[] = {
		{ "<=>", "Iff" }, { "<=", "LTE" }, { ">=", "GTE" }, { "!=", "Neq" }, { "=>", "Implies" },
		{ "<|", "SetNLTE" }, { ">|", "SetNGTE" }, { "<!", "SetNLT" }, { ">!", "SetNGT" },
		{ "'''", "Prime3" }, { "''", "Prime2" }, { "'", "Prime" }, { "`", "BackPrime" },
		{ "<", "SetLT" }, { ">", "SetGT" }, { "=", "Eq" }, { "+", "Plus" }, { "-", "Minus" } };

	int SymbolCode(const char* name)
	{
		for (size_t i = 0; i < sizeof(s_symbols) / sizeof(s_symbols[0]); ++i)
			if (strcmp(s_symbols[i], name) == 0) return (int)i + 1;
		return 0;
	}

	int CompoundCode(const char* name)
	{
		for (size_t i = 0; i < sizeof(s_compounds) / sizeof(s_compounds[0]); ++i)
			if (strcmp(s_compounds[i].name, name) == 0) return (int)i + 1000;
		return 0;
	}

	// What a name means: a simple symbol, a compound (with its parameter count) or both.
	struct Keyword
	{
		int symbol = 0;
		int compound = 0;
		int params = 0;
	};

	// The keyword tables live from __crt_dll_initialize to __crt_dll_terminate; without them every
	// name reads as a literal. The mutex keeps a parse and a terminate from overlapping.
	std::map<std::string, Keyword>* s_keywords = nullptr;
	std::mutex s_mutex;

	enum TokenKind { Blank, Word, Digits, Quote, Operator, Open, Close, Bar, Other };

	struct Token
	{
		TokenKind kind;
		size_t b, e;			// bytes of the UTF-8 text
		int start, end;			// character positions
		int symbol;				// an operator's or bracket's own SymbolType
		int match;				// partner bracket or quote, -1 for none
	};

	bool IsBlank(char c) { return c == ' ' || (c >= '\t' && c <= '\r'); }
	bool IsLetter(char c) { return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == ','; }
	bool IsDigit(char c) { return c >= '0' && c <= '9'; }

	class EqParser
	{
	public:
		explicit EqParser(const std::string& text) : m_text(text)
		{
			Tokenize();
			Match();
			int end = m_tokens.empty() ? 0 : m_tokens.back().end;
			m_root = Parse(0, (int)m_tokens.size(), 0, end);
		}

		EqSequence* Root() { return m_root; }

	private:
		template <class T> T* Add(T* node)
		{
			m_nodes.emplace_back(node);
			return node;
		}

		void Tokenize()
		{
			size_t b = 0, n = m_text.size();
			int pos = 0;
			while (b < n)
			{
				Token t = { Other, b, b, pos, pos, 0, -1 };
				char c = m_text[b];
				size_t len = 1;
				if (IsBlank(c))
				{
					t.kind = Blank;
					while (b + len < n && IsBlank(m_text[b + len])) ++len;
				}
				else if (IsLetter(c))
				{
					t.kind = Word;
					size_t name = 0;
					while (b + name < n && (IsDigit(m_text[b + name]) || (IsLetter(m_text[b + name]) && m_text[b + name] != ','))) ++name;
					while (b + len < n && IsLetter(m_text[b + len])) ++len;
					// letters and digits make one word where they spell a keyword (Prime2, Integral2i)
					if (name > len && s_keywords && s_keywords->count(m_text.substr(b, name))) len = name;
				}
				else if (IsDigit(c))
				{
					// a decimal point or comma belongs to the number when a digit follows it
					t.kind = Digits;
					while (b + len < n && (IsDigit(m_text[b + len]) || ((m_text[b + len] == '.' || m_text[b + len] == ',')
						&& b + len + 1 < n && IsDigit(m_text[b + len + 1])))) ++len;
				}
				else if (c == '"')
					t.kind = Quote;
				else if (c == '|')
				{
					t.kind = Bar;
					len = b + 1 < n && m_text[b + 1] == '|' ? 2 : 1;
					t.symbol = SymbolCode(len == 2 ? "OpenDblModulus" : "OpenModulus");
				}
				else if (strchr("([{", c))
				{
					t.kind = Open;
					t.symbol = SymbolCode(c == '(' ? "OpenBracket" : c == '[' ? "OpenSqBracket" : "OpenBrace");
				}
				else if (strchr(")]}", c))
				{
					t.kind = Close;
					t.symbol = SymbolCode(c == ')' ? "CloseBracket" : c == ']' ? "CloseSqBracket" : "CloseBrace");
				}
				else
				{
					for (const auto& op : s_operators)
						if (m_text.compare(b, strlen(op.text), op.text) == 0)
						{
							t.kind = Operator;
							t.symbol = SymbolCode(op.symbol);
							len = strlen(op.text);
							break;
						}
					if (t.kind == Other)
					{
						// one character: a UTF-8 lead byte and its continuation bytes
						unsigned char u = (unsigned char)c;
						size_t want = u >= 0xF0 ? 4 : u >= 0xE0 ? 3 : u >= 0xC0 ? 2 : 1;
						while (len < want && b + len < n && ((unsigned char)m_text[b + len] & 0xC0) == 0x80) ++len;
					}
				}
				b += len;
				// ASCII tokens count a position a byte; a four-byte character is a UTF-16 pair
				pos += t.kind == Other ? (len == 4 ? 2 : 1) : (int)len;
				t.e = b;
				t.end = pos;
				m_tokens.push_back(t);
			}
		}

		const Keyword* Find(const Token& t) const
		{
			if (t.kind != Word || !s_keywords) return nullptr;
			auto it = s_keywords->find(m_text.substr(t.b, t.e - t.b));
			return it == s_keywords->end() ? nullptr : &it->second;
		}

		// The SymbolType a token opens or closes a pair with (angle brackets are typed by name),
		// or 0. A bar opens and closes alike.
		int OpenCode(const Token& t) const
		{
			if (t.kind == Open || t.kind == Bar) return t.symbol;
			const Keyword* k = Find(t);
			return k && k->symbol == SymbolCode("OpenAngBracket") ? k->symbol : 0;
		}

		int CloseCode(const Token& t) const
		{
			if (t.kind == Close) return t.symbol;
			if (t.kind == Bar) return t.symbol + 1;
			const Keyword* k = Find(t);
			return k && k->symbol == SymbolCode("CloseAngBracket") ? k->symbol : 0;
		}

		// Pairs quotes and brackets over the whole text before parsing. A quote pairs with the next
		// quote and hides what lies between; a closing bracket pairs with the nearest open one of
		// its kind, leaving those opened after it without a partner; a bar closes only the bar on
		// top, else it opens.
		void Match()
		{
			std::vector<int> open;
			for (int k = 0; k < (int)m_tokens.size(); ++k)
			{
				Token& t = m_tokens[k];
				if (t.kind == Quote)
				{
					for (int q = k + 1; q < (int)m_tokens.size(); ++q)
						if (m_tokens[q].kind == Quote)
						{
							t.match = q;
							m_tokens[q].match = k;
							k = q;
							break;
						}
					continue;
				}
				int close = CloseCode(t);
				if (close)
				{
					size_t i = open.size();
					if (t.kind == Bar)
						i = i > 0 && OpenCode(m_tokens[open[i - 1]]) + 1 == close ? i : 0;
					else
						while (i > 0 && OpenCode(m_tokens[open[i - 1]]) + 1 != close) --i;
					if (i > 0)
					{
						t.match = open[i - 1];
						m_tokens[open[i - 1]].match = k;
						open.resize(i - 1);
						continue;
					}
				}
				if (OpenCode(t)) open.push_back(k);
			}
		}

		bool IsGroup(int k, int kEnd) const
		{
			return k < kEnd && m_tokens[k].kind == Open && m_tokens[k].symbol == SymbolCode("OpenBracket")
				&& m_tokens[k].match > k;
		}

		EqSequence* Parse(int k, int kEnd, int start, int end)
		{
			EqSequence* seq = Add(new EqSequence(start, end));
			while (k < kEnd) k = Element(k, kEnd, seq);
			return seq;
		}

		EqSequence* Holding(EqElement* element)
		{
			EqSequence* seq = Add(new EqSequence(element->start, element->end));
			seq->elements.push_back(element);
			return seq;
		}

		EqElement* Symbol(int symbol, const Token& t)
		{
			return Add(new EqSimpleSymbol(symbol, t.start, t.end));
		}

		EqElement* Text(size_t b, size_t e, int start, int end)
		{
			return Add(new EqLiteral(m_text.substr(b, e - b), start, end));
		}

		// Reads the element at token k into seq and returns the token after it.
		int Element(int k, int kEnd, EqSequence* seq)
		{
			const Token& t = m_tokens[k];
			const Keyword* word = Find(t);
			EqElement* element;
			if (t.match > k && t.kind == Quote)
			{
				const Token& q = m_tokens[t.match];
				auto* quoted = Add(new EqCompoundSymbol(CompoundCode("Quoted"), t.start, q.end, 1));
				quoted->params.push_back(Add(new EqSequence(t.end, q.start)));
				if (q.start > t.end) quoted->params[0]->elements.push_back(Text(t.e, q.b, t.end, q.start));
				seq->elements.push_back(quoted);
				return t.match + 1;
			}
			if (t.match > k)
			{
				// a bracket pair: the content, then the opening and closing symbols
				const Token& c = m_tokens[t.match];
				auto* brackets = Add(new EqCompoundSymbol(CompoundCode("Brackets"), t.start, c.end, 0));
				brackets->params.push_back(Parse(k + 1, t.match, t.end, c.start));
				brackets->params.push_back(Holding(Symbol(OpenCode(t), t)));
				brackets->params.push_back(Holding(Symbol(CloseCode(c), c)));
				seq->elements.push_back(brackets);
				return t.match + 1;
			}
			if (word && word->compound && (!word->symbol || IsGroup(k + 1, kEnd)))
				return Compound(k, kEnd, *word, seq);
			switch (t.kind)
			{
			case Blank:
				element = Symbol(SymbolCode("Space"), t);
				break;
			case Digits:
				element = Add(new EqCompoundSymbol(CompoundCode("Number"), t.start, t.end, 0));
				static_cast<EqCompoundSymbol*>(element)->params.push_back(Holding(Text(t.b, t.e, t.start, t.end)));
				break;
			case Operator:
				element = Symbol(t.symbol, t);
				break;
			case Word:
				if (!word || word->symbol < SymbolCode("OpenBracket") || word->symbol > SymbolCode("CloseDblModulus"))
				{
					element = word ? Symbol(word->symbol, t) : Text(t.b, t.e, t.start, t.end);
					break;
				}
				[[fallthrough]];	// a bracket typed by name, without a partner
			case Open:
			case Close:
				if (int symbol = t.kind == Word ? word->symbol : t.symbol;
					symbol == SymbolCode("OpenBrace") || symbol == SymbolCode("CloseBrace"))
				{
					element = Add(new EqCompoundSymbol(CompoundCode("LoneCbr"), t.start, t.end, 0));
					static_cast<EqCompoundSymbol*>(element)->params.push_back(Holding(Symbol(symbol, t)));
					break;
				}
				[[fallthrough]];	// any other bracket without a partner
			case Quote:
			case Bar:
				element = Symbol(SymbolCode("Error"), t);
				break;
			default:
				element = Symbol(SymbolCode("Unknown"), t);
				break;
			}
			seq->elements.push_back(element);
			return k + 1;
		}

		// A compound keyword and the parameter groups that follow it directly; missing groups
		// become empty parameters where the next group would start, extra groups stay.
		int Compound(int k, int kEnd, const Keyword& word, EqSequence* seq)
		{
			const Token& t = m_tokens[k];
			auto* compound = Add(new EqCompoundSymbol(word.compound, t.start, t.end, t.end - t.start));
			while (IsGroup(++k, kEnd))
			{
				const Token& open = m_tokens[k];
				const Token& close = m_tokens[open.match];
				if (word.compound == TableMatrix)
					compound->params.push_back(MatrixRow(k + 1, open.match, open.end, close.start));
				else
					compound->params.push_back(Parse(k + 1, open.match, open.end, close.start));
				compound->end = close.end;
				k = open.match;
			}
			while ((int)compound->params.size() < word.params)
				compound->params.push_back(Add(new EqSequence(compound->end, compound->end)));
			seq->elements.push_back(compound);
			return k;
		}

		// A Matrix group holds one row compound: each cell group that opens the content is a cell,
		// and whatever follows them (or the whole content, if it opens with no group) one more.
		EqSequence* MatrixRow(int k, int kEnd, int start, int end)
		{
			auto* row = Add(new EqCompoundSymbol(TableRow, start, end, 0));
			for (; IsGroup(k, kEnd); k = m_tokens[k].match + 1)
				row->params.push_back(Parse(k + 1, m_tokens[k].match, m_tokens[k].end, m_tokens[m_tokens[k].match].start));
			if (k < kEnd)
				row->params.push_back(Parse(k, kEnd, m_tokens[k].start, end));
			return Holding(row);
		}

		std::string m_text;
		std::vector<Token> m_tokens;
		std::vector<std::unique_ptr<EqNode>> m_nodes;
		EqSequence* m_root;
	};

	EqElement* At(EqSequence* seq)
	{
		return seq->cursor < seq->elements.size() ? seq->elements[seq->cursor] : nullptr;
	}
}

extern "C"
{
	int __crt_dll_initialize()
	{
		std::lock_guard<std::mutex> lock(s_mutex);
		if (s_keywords) return 1;
		s_keywords = new std::map<std::string, Keyword>;
		// Unknown, Error, Space and CR are not typed
		for (size_t i = 3; i < sizeof(s_symbols) / sizeof(s_symbols[0]); ++i)
			if (strcmp(s_symbols[i], "CR") != 0) (*s_keywords)[s_symbols[i]].symbol = (int)i + 1;
		// Brackets and LoneCbr come from bracket characters only: their parameters are symbols
		// whose names SymbolData writes into the XML as fence names
		for (size_t i = 0; i < sizeof(s_compounds) / sizeof(s_compounds[0]); ++i)
			if (strcmp(s_compounds[i].name, "Brackets") != 0 && strcmp(s_compounds[i].name, "LoneCbr") != 0)
			{
				Keyword& k = (*s_keywords)[s_compounds[i].name];
				k.compound = (int)i + 1000;
				k.params = s_compounds[i].params;
			}
		for (const auto& table : s_tables) (*s_keywords)[table.name].compound = table.code;
		return 1;
	}

	int __crt_dll_terminate()
	{
		std::lock_guard<std::mutex> lock(s_mutex);
		delete s_keywords;
		s_keywords = nullptr;
		return 1;
	}

	std::string* ih(std::string* s, const char* text) { return &s->assign(text ? text : ""); }
	const char* io(std::string* s) { return s->c_str(); }
	std::string* ip(EqLiteral* literal, std::string* s) { return new (s) std::string(literal->text); }
	std::string* gf(std::string* s) { return new (s) std::string(); }
	void gd(std::string* s) { s->~basic_string(); }

	void* ParseEquation(std::string* text)
	{
		std::lock_guard<std::mutex> lock(s_mutex);
		return new EqParser(*text);
	}

	EqSequence* GetRootNode(void* parser) { return static_cast<EqParser*>(parser)->Root(); }
	void DestroyParser(void* parser) { delete static_cast<EqParser*>(parser); }

	EqElement* ij(EqSequence* seq) { seq->cursor = 0; return At(seq); }
	EqElement* ii(EqSequence* seq) { ++seq->cursor; return At(seq); }
	int ik(EqSequence* seq) { return (int)seq->elements.size(); }
	int im(EqNode* node) { return node->start; }
	int il(EqNode* node) { return node->end; }
	int iw(EqNode* node) { return node->type; }
	int iq(EqSimpleSymbol* symbol) { return symbol->symbol; }
	int iv(EqCompoundSymbol* compound) { return compound->code; }
	int it(EqCompoundSymbol* compound) { return (int)compound->params.size(); }
	EqSequence* ir(EqCompoundSymbol* compound, int i) { return compound->params[i]; }
	int iu(EqCompoundSymbol* compound) { return compound->keywordLen; }
}
