/*
 * Parses text with Parser.Parse or through EqDocument and prints each EqNode tree as one compact
 * string with Dump, so that whole trees are compared at once. Other tests check EqDocument's style
 * bytes and root span, the node found at a caret position, and that every typable symbol and
 * compound gives a tree MTree accepts. Classes in the "Parser" collection run one test at a time,
 * because the keyword tables are global and TerminateParser switches them off for all.
 */
using System;
using System.Collections;
using System.Linq;
using FenlaVik.Lambda.GUI;
using FenlaVik.Lambda.Renderer;
using FenlaVik.Lambda.Semantics;
using Xunit;

namespace FenlaVik.Lambda.Tests
{
	// TerminateParser frees the keyword tables for everyone, so these tests run on their own.
	[CollectionDefinition("Parser", DisableParallelization = true)]
	public class ParserCollection { }

	[Collection("Parser")]
	public class ParserTests
	{
		public ParserTests()
		{
			// xUnit builds a new instance for each test, so the keyword tables are set up before
			// every test, even after one that terminated them.
			Parser.InitParser();
		}

		// A node as type, [start, end), keyword length and children, e.g. SqRoot[0,9)k6('x'[7,8)).
		static string Dump(EqNode n)
		{
			string r = "[" + n.StartPos + "," + n.EndPos + ")";
			if (n is EqLiteral l) return "'" + l.Text + "'" + r;
			if (n is EqSymbol s) return s.Type + r;
			if (n is EqCompound c) return c.Type + r + "k" + c.KeywordLen + List(c.Components);
			if (n is EqTable t) return t.Type + r + List(t.Rows);
			// Any other node, such as the root or a group, shows only its span and children, e.g.
			// [0,0)() for empty text.
			return r + List(n.Children);
		}

		static string List(IEnumerable e) => "(" + string.Join(" ", e.Cast<EqNode>().Select(Dump)) + ")";

		/// <summary>
		/// Spans count UTF-16 units, so the astral character in the last case spans [2,4); a
		/// compound missing a group gets an empty component such as [11,11)().
		/// </summary>
		[Theory]
		[InlineData("", "[0,0)()")]
		[InlineData("ab,c", "'ab,c'[0,4)")]
		[InlineData("Alpha alpha Alphax", "[0,18)(Alpha[0,5) Space[5,6) alpha[6,11) Space[11,12) 'Alphax'[12,18))")]
		[InlineData("a<=>b'''-", "[0,9)('a'[0,1) Iff[1,4) 'b'[4,5) Prime3[5,8) Minus[8,9))")]
		[InlineData("SqRoot(x+1)", "SqRoot[0,11)k6([7,10)('x'[7,8) Plus[8,9) Number[9,10)k0('1'[9,10))))")]
		[InlineData("Fraction(a)", "Fraction[0,11)k8('a'[9,10) [11,11)())")]
		[InlineData("Fraction(a)(b)(c)", "Fraction[0,17)k8('a'[9,10) 'b'[12,13) 'c'[15,16))")]
		[InlineData("Sum x", "[0,5)(Sum[0,3) Space[3,4) 'x'[4,5))")]
		[InlineData("Sum(i)", "Sum[0,6)k3('i'[4,5) [6,6)())")]
		[InlineData("(x)", "Brackets[0,3)k0('x'[1,2) OpenBracket[0,1) CloseBracket[2,3))")]
		[InlineData("|a|+||b", "[0,7)(Brackets[0,3)k0('a'[1,2) OpenModulus[0,1) CloseModulus[2,3)) Plus[3,4) Error[4,6) 'b'[6,7))")]
		[InlineData("a(b]", "[0,4)('a'[0,1) Error[1,2) 'b'[2,3) Error[3,4))")]
		[InlineData("}", "LoneCbr[0,1)k0(CloseBrace[0,1))")]
		[InlineData("\"a (b\"", "Quoted[0,6)k1('a (b'[1,5))")]
		[InlineData("\"a", "[0,2)(Error[0,1) 'a'[1,2))")]
		[InlineData("3.14", "Number[0,4)k0('3.14'[0,4))")]
		[InlineData("Row(a)(b)", "Matrix[0,9)([0,9)([4,5)('a'[4,5)) [7,8)('b'[7,8))))")]
		[InlineData("Column(a)(b)", "Matrix[0,12)([7,8)([7,8)('a'[7,8))) [10,11)([10,11)('b'[10,11))))")]
		[InlineData("Matrix((a)(b))((c))", "Matrix[0,19)([7,13)([8,9)('a'[8,9)) [11,12)('b'[11,12))) [15,18)([16,17)('c'[16,17))))")]
		[InlineData("Lines(a)(b)", "Lines[0,11)([6,7)([6,7)('a'[6,7))) [9,10)([9,10)('b'[9,10))))")]
		[InlineData("\u00e9!\U0001F600", "[0,4)(Unknown[0,1) Unknown[1,2) Unknown[2,4))")]
		public void ParseGivesTheTree(string text, string tree)
		{
			Assert.Equal(tree, Dump(Parser.Parse(text)));
		}

		// The host's path: the editor's text into an EqDocument, which styles it from the tree.
		[Theory]
		[InlineData("Fraction(a)(b)(c)", "10-10-10-10-10-10-10-10-00-05-00-00-05-40-40-40-00")]
		[InlineData("(x)]\"\u00e9\"", "08-05-08-40-10-01-00")]
		public void DocumentStylesTheTextFromItsTree(string text, string styles)
		{
			var doc = new EqDocument();
			doc.InsertText(text, 0, text.Length, Style.None);
			doc.Styles.Update();
			Assert.Equal(styles, BitConverter.ToString(doc.Styles.ToByteArray(0, text.Length)));
			// Update fills one style byte per character, compared as a hyphenated hex string; the
			// root's E attribute is the end of the text, its length.
			Assert.Equal(text.Length.ToString(), doc.RootNodeXml.GetAttribute("E"));
		}

		// What KeywordFromPosition finds: the compound over its keyword, the symbol over a bracket.
		[Theory]
		[InlineData("a+SqRoot(x)", 2, "SqRoot[2,11)k6('x'[9,10))")]
		[InlineData("a+SqRoot(x)", 7, "SqRoot[2,11)k6('x'[9,10))")]
		[InlineData("a+SqRoot(x)", 9, "'x'[9,10)")]
		[InlineData("a+(b)", 2, "OpenBracket[2,3)")]
		[InlineData("a+(b)", 1, "Plus[1,2)")]
		public void FindNodeByPositionFindsTheKeyword(string text, int pos, string node)
		{
			var doc = new EqDocument();
			doc.InsertText(text, 0, text.Length, Style.None);
			// InsertText alone builds RootNode; position 7 lies inside the keyword "SqRoot" and 9
			// inside its group.
			Assert.Equal(node, Dump(doc.RootNode.FindNodeByPosition(pos)));
		}

		// Each name typed alone or with its groups, through EqDocument to a laid-out MTree; a
		// bracket typed by name has no partner, so it is an error (a brace: LoneCbr).
		[Fact]
		public void EveryTypableTypeParsesStylesAndRenders()
		{
			GlyphMap.ConfigInDllDir = true;
			var names = Enum.GetNames(typeof(SymbolType)).Except(new[] { "Unknown", "Error", "Space", "CR" });
			var brackets = names.Where(n => n.EndsWith("Bracket") || n.EndsWith("Brace") || n.EndsWith("Modulus"));
			var symbols = names.Except(brackets);
			var compounds = Enum.GetNames(typeof(CompoundType)).Except(new[] { "Brackets", "LoneCbr", "Array" });
			// Each symbol name alone, each compound with a single group, and literal forms for a
			// bracket pair, a brace, a quote, a number, the table compounds and an unknown
			// character.
			var texts = names.Concat(compounds.Select(n => n + "(x)"))
				.Concat(new[] { "(x)", "{", "\"x\"", "1", "Row(x)", "Column(x)", "Matrix((x))", "Lines(x)", "?" });
			// the parameter count each compound's XML template needs
			var count = typeof(EqCompound).Assembly.GetType("FenlaVik.Lambda.Semantics.SymbolData").GetMethod("GetNumComponents");
			foreach (string text in texts)
			{
				var doc = new EqDocument();
				doc.InsertText(text, 0, text.Length, Style.None);
				EqNode node = doc.RootNode;
				// Loading into MTree checks that each tree's XML is accepted; texts in none of the
				// three lists only need to get this far.
				new MTree().LoadXml(doc.RootNodeXml);
				if (symbols.Contains(text))
					Assert.Equal(text, ((EqSymbol)node).Type.ToString());
				else if (brackets.Contains(text))
					Assert.True(node is EqCompound || ((EqSymbol)node).Type == SymbolType.Error, text);
				else if (compounds.Contains(text.Replace("(x)", "")))
				{
					var compound = (EqCompound)node;
					Assert.Equal(text, compound.Type + "(x)");
					// A compound typed with one group still has as many components as
					// GetNumComponents gives its type, read by reflection.
					Assert.Equal(count.Invoke(null, new object[] { compound.Type }), compound.Components.Count);
				}
			}
		}

		[Fact]
		public void TerminateParserFreesTheKeywordsAndInitParserRestoresThem()
		{
			Parser.TerminateParser();
			try
			{
				// With the tables freed, the name is no longer a keyword and parses as plain text.
				Assert.IsType<EqLiteral>(Parser.Parse("Alpha"));
			}
			finally
			{
				// Restored in finally so that a failed assertion does not leave later tests
				// without keywords.
				Parser.InitParser();
			}
			Assert.IsType<EqSymbol>(Parser.Parse("Alpha"));
		}
	}
}
