/*
 * Builds and owns a formula tree. LoadXml checks for an "mtree" element, reads the font name and a
 * font scale relative to 12 points, and turns the nested XML into element objects through
 * ProcessSequence, which sends each child tag to a Process method that calls back into
 * ProcessSequence for its parts. CalcLayout first fills MTextChar's shared default metrics and
 * then lays out the root with the product of ScaleFactor and the font scale; Size and Descent read
 * the root's laid-out box. Setting Root or ScaleFactor clears the layout flag.
 */
using System;
using System.Xml;
using GdiPlus = System.Drawing.Drawing2D;

namespace FenlaVik.Lambda.Renderer
{
	public class MTree
	{
		private const string c_strDefFontName = "Times New Roman";
		private const double c_dDefFontSize = 12.0;
		
		MExpression m_mexRoot = null;
		bool m_fLayoutOk = false;

		bool m_fEditMode = false;

		double m_dScaleFactor = 1.0;
		double m_dFontScale = 1.0;

		string m_strFontName = c_strDefFontName;
		double m_dFontSize = c_dDefFontSize;


		//for new documents
		public MTree()
		{
			// A new tree starts with an empty element as its root, so a root exists before any
			// load, layout or render.
			Root = new MEmpty(this);
		}


		//******************** Properties *****************
		#region Properties

		public MExpression Root
		{
			get { return m_mexRoot; }
			set {
				m_mexRoot = value;
				// Whatever becomes the root is laid out as a black box, and any earlier layout no
				// longer applies.
				m_mexRoot.IsBlackBoxMode = true;
				m_fLayoutOk = false;
			}
		}

		public bool IsEditMode
		{
			get {	return m_fEditMode;		}
			set {	m_fEditMode = value;}
		}
		#endregion

		//********************* Functions ***********************
		#region Functions
		public void CalcLayout()
		{
			// The defaults must be filled first because layouts such as MTable's read
			// MTextChar.DefHeight; they are recomputed on every call from this tree's font name
			// and size.
			MTextChar.CalcDefaultDimensions(m_strFontName, m_dFontSize);
			// The context scale is the product of both factors: ScaleFactor 2 with a font size of
			// 18 (font scale 1.5) gives 3.0.
			m_mexRoot.CalcLayout(new LayoutContext(m_dScaleFactor * m_dFontScale));
			m_fLayoutOk = true;
		}

		public void Render(Twips twLeftMargin, Twips twTopMargin, GdiDC dc)
		{
			//the base point to put the formula (twips)
			m_mexRoot.Render(dc, new PointTw(twLeftMargin, twTopMargin));
		}

		public SizeTw Size
		{
			get { return m_mexRoot.BlackBox.Size; }
		}

		public Twips Descent
		{
			get { return m_mexRoot.DescentBB; }
		}

		public double ScaleFactor
		{
			get { return m_dScaleFactor; }
			set { m_dScaleFactor = value; m_fLayoutOk = false; }
		}
		#endregion

        #region XML loading
        public void LoadXml(XmlElement xelEq)
        {
			// A LoadXmlException raised by the checks below passes through; any other failure,
			// such as a bad number, an unknown enum name, a missing attribute or a child node that
			// is not an element, is wrapped in a LoadXmlException, so callers catch a single type.
			try
			{
				//check that the XML block is right
				if (xelEq.Name != "mtree")
					throw new LoadXmlException(xelEq);

				//get attribute values
				XmlAttribute attr;
				attr = xelEq.Attributes["fontName"];
				if (attr != null)
					m_strFontName = attr.Value;
				else
					m_strFontName = c_strDefFontName;
				attr = xelEq.Attributes["fontSize"];
				double dFontSize;
				// The size is parsed with the invariant culture, so the decimal separator in the XML
				// is a period whatever the user's locale.
				if (attr != null)
					dFontSize = double.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
				else
					dFontSize = c_dDefFontSize;

				// Only the ratio to the 12-point default is kept: fontSize 18 gives a font scale
				// of 1.5, and a missing attribute gives 1.0.
				m_dFontScale = dFontSize / c_dDefFontSize;

				//construct object
				Root = ProcessSequence(xelEq);
			}
			catch (LoadXmlException lxe)
			{
				throw lxe;
			}
			catch (Exception e)
			{
				throw new LoadXmlException(e);
			}
        }

		MExpression ProcessSequence(XmlElement xelParent)
		{
            MSequence mseqResult = null;
			XmlElement xel;
			MElement mel = null;

			// More than one child gives a sequence, no children give an empty element, and exactly
			// one child leaves both null so that child's element is returned by itself.
			if (xelParent.ChildNodes.Count > 1)
				mseqResult = new MSequence(this);
			else if (xelParent.ChildNodes.Count == 0)
				mel = new MEmpty(this);

			foreach (XmlNode xn in xelParent.ChildNodes)
			{
				// Every child node is cast to an element, so a text or comment node here makes the
				// load fail.
				xel = (XmlElement)xn;
				switch (xel.Name)
				{
					case "c":
					case "cb":
					case "ci":
					case "cbi":
						mel = ProcessTextChar(xel);
						break;
					case "frac":
						mel = ProcessFrac(xel);
						break;
					case "root":
						mel = ProcessRoot(xel);
						break;
					case "scripted":
						mel = ProcessScript(xel);
						break;
					case "fenced":
						mel = ProcessFenced(xel);
						break;
					case "symb":
						mel = ProcessSymb(xel);
						break;
					case "table":
						mel = ProcessTable(xel);
						break;
					case "space":
						mel = ProcessSpace(xel);
						break;
					case "subseq":
						// A nested sequence is flattened: its elements are appended to this
						// result, which is created here when this parent has only this one child,
						// and continue skips the position parsing and adding below for it.
						MExpression mex = ProcessSequence(xel);
                        if (mex is MSequence)
                        {
                            if (mseqResult == null)
                                mseqResult = new MSequence(this);
                            MSequence mseqInner = (MSequence)mex;
                            foreach (MElement melInner in mseqInner.Elements)
                                mseqResult.Elements.Add(melInner);
                            continue;
                        }
                        else if (mex is MElement)
                            mel = (MElement)mex;
                        else
                            throw new LoadXmlException(xel);
						break;
					default:
						throw new LoadXmlException(xel);
				}

				// The child's own S and E range is read here; for a single child the parent's
				// range is applied afterwards and so replaces it when present.
				ParsePositionRange(mel, xel);

				//add to the result sequence
				if (mseqResult != null)
					mseqResult.Elements.Add(mel);
			}

			if (mseqResult != null)
			{
				ParsePositionRange(mseqResult, xelParent);
				return mseqResult;
			}
			else
			{
				ParsePositionRange(mel, xelParent);
				return mel;
			}
		}

		MTextChar ProcessTextChar(XmlElement xelChar)
		{
			//process the attributes
			GdiFont.Style style = GdiFont.Style.Regular;
			//get the character value as a string
			string str = xelChar.InnerText;
			// A one-character text is used directly; anything longer is read as a hexadecimal
			// code, so "20AC" becomes 0x20AC, and an empty text makes the parse fail.
			char ch;
			//if it's a one-character string - get the character
			if (str.Length == 1)
				ch = str[0];
			else	//otherwise - get the hex number
				ch = (char)UInt16.Parse(str, System.Globalization.NumberStyles.HexNumber);

			// The tag only picks the style: c stays regular, cb is bold, ci italic, and cbi both.
			switch (xelChar.Name)
			{
				case "cb":
					style = GdiFont.Style.Bold;
					break;
				case "ci":
					style = GdiFont.Style.Italic;
					break;
				case "cbi":
					style = GdiFont.Style.Bold | GdiFont.Style.Italic;
					break;
			}

			return new MTextChar(this, ch, style, m_strFontName, m_dFontSize);
		}

		MFraction ProcessFrac(XmlElement xelFrac)
		{
			MFraction mfrac = new MFraction(this);

			// The optional style attribute must name an MFractionStyle member; num and denom may
			// come in either order, a repeated one replaces the earlier one, and both must be
			// present.
			if (xelFrac.Attributes["style"] != null)
				mfrac.Style = (MFractionStyle) Enum.Parse(typeof(MFractionStyle), xelFrac.Attributes["style"].InnerText);
			foreach (XmlNode xn in xelFrac.ChildNodes)
			{
				XmlElement xel = (XmlElement)xn;
				switch (xn.Name)
				{
					case "num":
						mfrac.Numerator = ProcessSequence(xel);
						break;
					case "denom":
						mfrac.Denominator = ProcessSequence(xel);
						break;
					default:
						throw new LoadXmlException(xel);
				}
			}
			//check that both numerator and denominator exist
			//these exceptions are not really informative, but we do not need the 'info' anyway
			//rather the exception type itself is necessary to inform about the error
			if (mfrac.Numerator == null || mfrac.Denominator == null)
				throw new LoadXmlException(xelFrac);

			return mfrac;
		}

		MSpace ProcessSpace(XmlElement xelSpace)
		{
			MSpace mspace = new MSpace(this);
			// The type attribute is optional, but when given it must name an MSpaceType member.
			if (xelSpace.Attributes["type"] != null)
				mspace.Type = (MSpaceType) Enum.Parse(typeof(MSpaceType), xelSpace.Attributes["type"].InnerText);
			return mspace;
		}

		MRoot ProcessRoot(XmlElement xelRoot)
		{
			MRoot mroot = new MRoot(this);
			// Only rooted is required; power is optional, and a repeated child replaces the
			// earlier one.
			foreach (XmlNode xn in xelRoot.ChildNodes)
			{
				XmlElement xel = (XmlElement)xn;
				switch (xn.Name)
				{
					case "rooted":
						mroot.RootedExp = ProcessSequence(xel);
						break;
					case "power":
						mroot.Power = ProcessSequence(xel);
						break;
					default:
						throw new LoadXmlException(xel);
				}
			}
			//check that the main part of the root symbol exists
			if (mroot.RootedExp == null)
				throw new LoadXmlException(xelRoot);

			return mroot;
		}

		MScripted ProcessScript(XmlElement xelScript)
		{
			MScripted mscrp = new MScripted(this);
			// fullscripts goes through bool.Parse, so it must be true or false in any letter case;
			// of the child parts only base is required.
			if (xelScript.Attributes["fullscripts"] != null)
				mscrp.FullSizedScripts = bool.Parse(xelScript.Attributes["fullscripts"].InnerText);
			foreach (XmlNode xn in xelScript.ChildNodes)
			{
				XmlElement xel = (XmlElement)xn;
				switch (xn.Name)
				{
					case "base":
						mscrp.Base = ProcessSequence(xel);
						break;
					case "sub":
						mscrp.Sub = ProcessSequence(xel);
						break;
					case "super":
						mscrp.Super = ProcessSequence(xel);
						break;
					case "subl":
						mscrp.SubLeft = ProcessSequence(xel);
						break;
					case "superl":
						mscrp.SuperLeft = ProcessSequence(xel);
						break;
					case "under":
						mscrp.Under = ProcessSequence(xel);
						break;
					case "over":
						mscrp.Over = ProcessSequence(xel);
						break;
					default:
						throw new LoadXmlException(xel);
				}
			}
			if (mscrp.Base == null)
				throw new LoadXmlException(xelScript);
			return mscrp;
		}

		MSymbol ProcessSymb(XmlElement xelSymb)
		{
			return new MSymbol(this, xelSymb.InnerText);
		}

		MFenced ProcessFenced(XmlElement xelFenced)
		{
			MFenced mfncd = new MFenced(this);
			// A fence is set only when the attribute is not empty; an empty value leaves that
			// fence unset.
			if (xelFenced.Attributes["head"] != null && xelFenced.Attributes["head"].InnerText.Length > 0)
				mfncd.HeadFence = new MStretchySymbol(this, xelFenced.Attributes["head"].InnerText);
			if (xelFenced.Attributes["tail"] != null && xelFenced.Attributes["tail"].InnerText.Length > 0)
				mfncd.TailFence = new MStretchySymbol(this, xelFenced.Attributes["tail"].InnerText);
			if (xelFenced.Attributes["over"] != null && xelFenced.Attributes["over"].InnerText.Length > 0)
				mfncd.OverlayFence = new MStretchySymbol(this, xelFenced.Attributes["over"].InnerText);

			// The fences come from attributes, so the content is the element's own children, read
			// like any sequence.
			mfncd.FencedExp = ProcessSequence(xelFenced);
			return mfncd;
		}

		MTable ProcessTable(XmlElement xelTable)
		{
			//create table of exact size
			int nRows, nCols;
			// Rows, Cols and Type are required attributes; a missing one fails and is wrapped by
			// LoadXml.
			nRows = int.Parse(xelTable.Attributes["Rows"].InnerText);
			nCols = int.Parse(xelTable.Attributes["Cols"].InnerText);

			//get the type
			MTable.TableType type = (MTable.TableType)Enum.Parse(
				typeof(MTable.TableType), xelTable.Attributes["Type"].InnerText);

			//the ChildNodes property returns all the child nodes, not only elements!
			if (nRows < 0 || nCols < 0 || (long)xelTable.ChildNodes.Count != (long)nRows * (long)nCols)
				throw new LoadXmlException(xelTable);

			// The size check multiplies as long so a product such as 70000 by 70000 cannot
			// overflow, and a zero row or column count demands zero children, so the loop below
			// never divides by a zero column count.
			MTable mtable = new MTable(this, type, nRows, nCols);
			int nCell = 0;

			//why not to use XmlElement.GetElementsByTagName() instead of 'new' forEach()? -- GC optimization
			foreach (XmlNode xn in xelTable.ChildNodes)
			{
				XmlElement xel = (XmlElement)xn;
				MExpression mexCell;

				switch (xn.Name)
				{
					case "cell":
						mexCell = ProcessSequence(xel);
						break;
					default:
						throw new LoadXmlException(xel);
				}
				// Cells are filled row by row: with 3 columns, the fifth cell (nCell 4) goes to
				// row 1, column 1.
				mtable.Cells[nCell / nCols, nCell % nCols] = mexCell;
				nCell++;
			}
			return mtable;
		}

		void ParsePositionRange(MNode mnode, XmlElement xel)
		{
			// The range is optional, but once S is present E must be too; both are parsed as
			// integers.
			if (xel.Attributes["S"] != null)
			{
				mnode.StartPos = int.Parse(xel.Attributes["S"].InnerText);
				mnode.EndPos = int.Parse(xel.Attributes["E"].InnerText);
			}
		}
		#endregion
    }//class MTree
}//namespace
