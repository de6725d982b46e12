/*
 * Lays out hand-written <mtree> XML with MTree and checks the geometry and pixels it produces.
 * Layout wraps a body in a fixed root and runs CalcLayout, Box turns a twips rectangle into pixels
 * through GdiDC.MetricsDC, and Ink looks for dark pixels in a rectangle. The static constructor
 * points GlyphMap at the config beside the assembly for every test; the one test that turns this
 * off restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using System.Xml;
using FenlaVik.Lambda.Renderer;
using Xunit;

public class RendererTests
{
	static RendererTests()
	{
		GlyphMap.ConfigInDllDir = true;
	}

	// An <mtree> document as EqDocument.RootNodeXml gives it, laid out
	static MTree Layout(string strBody)
	{
		XmlDocument xdoc = new XmlDocument();
		xdoc.LoadXml("<mtree S='0' E='1' fontName=\"Times New Roman\" fontSize='12' >" + strBody + "</mtree>");
		MTree tree = new MTree();
		tree.LoadXml(xdoc.DocumentElement);
		tree.CalcLayout();
		return tree;
	}

	static RectangleF Box(RectTw rect)
	{
		return rect.ToPixels(GdiDC.MetricsDC);
	}

	static bool Ink(Bitmap bmp, RectangleF rect, int nDarkerThan)
	{
		// Scans the rectangle widened by one pixel on each side and clamped to the bitmap,
		// stopping at the first pixel whose red channel is below nDarkerThan.
		for (int y = Math.Max(0, (int)rect.Top - 1); y <= Math.Min(bmp.Height - 1, (int)rect.Bottom + 1); y++)
			for (int x = Math.Max(0, (int)rect.Left - 1); x <= Math.Min(bmp.Width - 1, (int)rect.Right + 1); x++)
				if (bmp.GetPixel(x, y).R < nDarkerThan)
					return true;
		return false;
	}

	[Fact]
	public void EveryNameInTheGlyphMapDrawsInsideItsBox()
	{
		string strConfig = File.ReadAllText(Path.Combine(
			Path.GetDirectoryName(new Uri(typeof(MTree).Assembly.CodeBase).LocalPath), "glyphmap.config"));
		List<string> listSymbs = new List<string>(), listStretchy = new List<string>();
		foreach (Match m in Regex.Matches(strConfig, "<Symb Name=\"(\\w+)\""))
			listSymbs.Add(m.Groups[1].Value);
		foreach (Match m in Regex.Matches(strConfig, "<StretchySymb Type=\"(\\w+)\""))
			listStretchy.Add(m.Groups[1].Value);
		// Every symbol the semantics can name, as <symb> or as a bracket's fence
		foreach (string strName in Enum.GetNames(typeof(FenlaVik.Lambda.Semantics.SymbolType)))
			Assert.True(strName == "Space" || listSymbs.Contains(strName) || listStretchy.Contains(strName), strName);

		string strBody = "";
		foreach (string strName in listSymbs)
			strBody += "<symb>" + strName + "</symb>";
		foreach (string strName in listStretchy)
			strBody += "<fenced head='" + strName + "'><space type='Letter'/></fenced>";
		MTree tree = Layout(strBody);
		SizeF size = tree.Size.ToPixels(GdiDC.MetricsDC);
		Bitmap bmp = new Bitmap((int)size.Width + 8, (int)size.Height + 8);
		Twips twMargin = 4 * Twips.Pixel;
		using (Graphics g = Graphics.FromImage(bmp))
		{
			g.Clear(Color.White);
			using (GdiDC dc = new GdiDC(g))
			{
				dc.SetTwipsMode();
				tree.Render(twMargin, twMargin, dc);
			}
		}

		// Each element has ink in its black box, and nothing is drawn outside the boxes.
		PointTw ptOrigin = new PointTw(tree.Root.Cell.Left + twMargin, tree.Root.Cell.Top + twMargin);
		List<RectangleF> listBoxes = new List<RectangleF>();
		int i = 0;
		foreach (MNode node in tree.Root.Children)
		{
			// BlackBox is relative to the root's cell, so it is offset by the cell and the margin
			// to reach bitmap coordinates.
			RectangleF rect = Box(node.BlackBox.OffsetBy(ptOrigin));
			// Children come in body order, symbols then fences, so i names the failing glyph in
			// the message.
			Assert.True(Ink(bmp, rect, 160), i < listSymbs.Count ? listSymbs[i] : listStretchy[i - listSymbs.Count]);
			listBoxes.Add(rect);
			i++;
		}
		// Only pixels darker than 96 count here, while the check inside a box accepts anything
		// below 160; each such pixel must lie within a pixel of some black box.
		for (int y = 0; y < bmp.Height; y++)
			for (int x = 0; x < bmp.Width; x++)
				if (bmp.GetPixel(x, y).R < 96)
					Assert.True(listBoxes.Exists(r => r.Left - 1 <= x && x <= r.Right + 1 && r.Top - 1 <= y && y <= r.Bottom + 1),
						"ink at " + x + "," + y);
	}

	/// <summary>
	/// Each case gives the expected gap in pixels between the two cells; S and E are the
	/// characters' source positions.
	/// </summary>
	[Theory]
	[InlineData("<c S='0' E='1'>a</c><c S='3' E='4'>b</c>", 3)] // text left out in between
	[InlineData("<c S='0' E='1'>a</c><c S='1' E='2'>b</c>", 0)]
	[InlineData("<c>a</c><c S='3' E='4'>b</c>", 0)] // no source position: no gap to kern
	public void TextKernsForAGapInTheSourceOnly(string strBody, int nPixels)
	{
		MTree tree = Layout(strBody);
		List<MNode> list = new List<MNode>();
		foreach (MNode node in tree.Root.Children)
			list.Add(node);
		Assert.Equal(nPixels * Twips.Pixel, list[1].Cell.Left - list[0].Cell.Right, 3);
	}

	[Fact]
	public void FractionBarSitsOnTheAxisOfThePlusSign()
	{
		MTree tree = Layout("<c>x</c><symb>Plus</symb><frac><num><c>a</c></num><denom><c>b</c></denom></frac>");
		List<MNode> list = new List<MNode>();
		foreach (MNode node in tree.Root.Children)
			list.Add(node);
		MNode nodeBar = null;
		// The last child of the fraction is taken as its bar.
		foreach (MNode node in list[2].Children)
			nodeBar = node;
		double dPlus = list[1].BlackBox.Top + list[1].BlackBox.Height / 2;
		// The bar's box is relative to the fraction, so the fraction's Cell.Top is added; the two
		// centres may differ by up to a pixel either way.
		double dBar = list[2].Cell.Top + nodeBar.BlackBox.Top + nodeBar.BlackBox.Height / 2;
		Assert.InRange<double>(dBar - dPlus, -Twips.Pixel, Twips.Pixel);
	}

	// A load that fails (here: no glyphmap.config beside mono) leaves no empty tables behind: the
	// next lookup reports the config error again, and loads once the file is found.
	[Fact]
	public void AFailedGlyphMapLoadIsTriedAgain()
	{
		// Clearing GlyphMap's static tables by reflection forces the next lookup to load the
		// config again.
		foreach (string strField in new[] { "m_hashSymbs", "m_hashStrechySymbs" })
			typeof(GlyphMap).GetField(strField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GlyphMap.ConfigInDllDir = false;
		try
		{
			// The check runs twice; the error surfaces as a GlyphMapException inside
			// LoadXmlException.
			for (int i = 0; i < 2; i++)
				Assert.IsType<GlyphMapException>(Assert.Throws<LoadXmlException>(() => Layout("<symb>Alpha</symb>")).InnerException);
		}
		finally
		{
			GlyphMap.ConfigInDllDir = true;
		}
		Layout("<symb>Alpha</symb>");
	}

	[Fact]
	public void LoadXmlReadsTheFontSizeInAnyCulture()
	{
		double dWidth = Layout("<c>x</c>").Size.Width;
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		// German uses a comma as the decimal separator, so a culture-dependent read of '24.0'
		// would not give 24.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			XmlDocument xdoc = new XmlDocument();
			xdoc.LoadXml("<mtree fontSize='24.0'><c>x</c></mtree>");
			MTree tree = new MTree();
			tree.LoadXml(xdoc.DocumentElement);
			tree.CalcLayout();
			// Twice the 12 in Layout's root gives twice its width, to no decimal places.
			Assert.Equal(2 * dWidth, tree.Size.Width, 0);
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	// Fence names are the glyph map's stretchy names; an unknown one fails the load.
	[Theory]
	[InlineData("head")]
	[InlineData("tail")]
	[InlineData("over")]
	public void AnUnknownOneCharacterFenceIsRefused(string strAttribute)
	{
		Assert.Throws<LoadXmlException>(() => Layout("<fenced " + strAttribute + "='('><c>x</c></fenced>"));
	}

	[Fact]
	public void AnEmptySequenceHasAnEmptyCell()
	{
		MTree tree = new MTree();
		tree.Root = new MSequence(tree);
		tree.CalcLayout();
		Assert.Equal(0.0, (double)tree.Root.Cell.Height);
		Assert.Equal(0.0, (double)tree.Root.Descent);
	}

	// The pieces of a brace with a middle piece fill the length asked for, whatever the number
	// of fillers.
	[Fact]
	public void AStretchedBraceFillsItsLength()
	{
		MTree tree = new MTree();
		// Sixty lengths from 1000 to 3950 twips in steps of 50, each of which must come within one
		// twip of the cell height.
		for (int nLength = 1000; nLength < 4000; nLength += 50)
		{
			MStretchySymbol symb = new MStretchySymbol(tree, "OpenBrace");
			symb.Length = (Twips)nLength;
			symb.CalcLayout(new LayoutContext(1.0));
			Assert.InRange((double)symb.Cell.Height, nLength - 1.0, nLength + 1.0);
		}
	}
}
