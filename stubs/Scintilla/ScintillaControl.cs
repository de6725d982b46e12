// Stand-in for Scintilla.ScintillaControl, the Windows Forms wrapper of the Scintilla editing
// component, whose native editor is a Windows DLL. A RichTextBox does the editing; this class reports
// each insertion and deletion through Modified, asks the container for styles through StyleNeeded,
// shows each style byte as a font and colour and draws indicators. Positions count characters of Text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Scintilla
{
	public delegate void ModifiedHandler(ScintillaControl pSender, int position, int modificationType, string text, int length, int linesAdded, int line, int foldLevelNow, int foldLevelPrev);
	public delegate void UpdateUIHandler(ScintillaControl pSender);
	public delegate void StyleNeededHandler(ScintillaControl pSender, int position);

	public class ScintillaControl : RichTextBox
	{
		private const int WM_PAINT = 0x000F;

		// Font settings of one style number; style 32 is the default that StyleClearAll copies.
		private struct StyleDef
		{
			public bool Bold;
			public bool Italic;
			public int Size;
			public int Fore;
		}

		private readonly StyleDef[] m_aStyle = new StyleDef[128];
		private readonly Font[] m_aFont = new Font[128];
		private readonly int[] m_anIndicFore = new int[3];
		// One style byte per character of m_strText.
		private readonly List<byte> m_abStyle = new List<byte>();
		// The text and the selection as last reported through Modified and UpdateUI.
		private string m_strText = "";
		private int m_nSelStart;
		private int m_nSelEnd;
		// Set while the control moves its own selection or changes its own text or formats, so that the
		// RichTextBox events this raises are not taken for the user's.
		private bool m_fBusy;
		// Set while Modified is raised, so that handlers read Text as far as the change has been reported.
		private bool m_fReporting;
		private int m_nStylingPos;
		private int m_nStylingMask;
		// How far the text has been styled; a change before this point moves it back.
		private int m_nEndStyled;

		public event ModifiedHandler Modified;
		public event UpdateUIHandler UpdateUI;
		public event StyleNeededHandler StyleNeeded;

		public ScintillaControl()
		{
			IndicatorStyle = new Enums.IndicatorStyle[3];
			DetectUrls = false;
		}

		// Settings the stand-in accepts and holds without acting on them.
		public int AnchorPosition { get; set; }
		public int AutoCSeparator { get; set; }
		public int AutoCTypeSeparator { get; set; }
		public int CaretFore { get; set; }
		public int CaretLineBack { get; set; }
		public int CaretPeriod { get; set; }
		public int CaretWidth { get; set; }
		public int CodePage { get; set; }
		public object Configuration { get; set; }
		public int ControlCharSymbol { get; set; }
		public int CursorType { get; set; }
		public int DocPointer { get; set; }
		public int EdgeColour { get; set; }
		public int EdgeColumn { get; set; }
		public int EdgeMode { get; set; }
		public int EndAtLastLine { get; set; }
		public Enums.EndOfLine EndOfLineMode { get; set; }
		public int EOLMode { get; set; }
		public int HighlightGuide { get; set; }
		public int Indent { get; set; }
		public bool IsAutoCGetAutoHide { get; set; }
		public bool IsAutoCGetCancelAtStart { get; set; }
		public bool IsAutoCGetChooseSingle { get; set; }
		public bool IsAutoCGetDropRestOfWord { get; set; }
		public bool IsAutoCGetIgnoreCase { get; set; }
		public bool IsBackSpaceUnIndents { get; set; }
		public bool IsBufferedDraw { get; set; }
		public bool IsCaretLineVisible { get; set; }
		public bool IsFocus { get; set; }
		public bool IsHScrollBar { get; set; }
		public bool IsIndentationGuides { get; set; }
		public bool IsMouseDownCaptures { get; set; }
		public bool IsOvertype { get; set; }
		public bool IsReadOnly { get; set; }
		public bool IsTabIndents { get; set; }
		public bool IsTwoPhaseDraw { get; set; }
		public bool IsUsePalette { get; set; }
		public bool IsUseTabs { get; set; }
		public bool IsViewEOL { get; set; }
		public bool IsVScrollBar { get; set; }
		public int LayoutCache { get; set; }
		public int MarginLeft { get; set; }
		public int MarginRight { get; set; }
		public int MouseDwellTime { get; set; }
		public int PrintColourMode { get; set; }
		public int PrintMagnification { get; set; }
		public int PrintWrapMode { get; set; }
		public int ScrollWidth { get; set; }
		public int SearchFlags { get; set; }
		public int SelectionMode { get; set; }
		public int Status { get; set; }
		public int TabWidth { get; set; }
		public int TargetEnd { get; set; }
		public int TargetStart { get; set; }
		public Enums.WhiteSpace ViewWhitespace { get; set; }
		public int ViewWS { get; set; }
		public int WrapMode { get; set; }
		public int WrapStartIndent { get; set; }
		public int WrapVisualFlags { get; set; }
		public int WrapVisualFlagsLocation { get; set; }
		public int XOffset { get; set; }
		public int ZoomLevel { get; set; }

		/// <summary>0 is the container lexer: StyleNeeded asks the owner to style changed text.</summary>
		public int Lexer { get; set; }
		/// <summary>The Enums.ModifyFlags kinds that Modified reports.</summary>
		public int ModEventMask { get; set; }
		/// <summary>The low StyleBits bits of a style byte pick the style; the bits above are indicators.</summary>
		public int StyleBits { get; set; }
		/// <summary>When false, no undo history is kept, so the text box's own undo has nothing to undo.</summary>
		public bool IsUndoCollection { get; set; }
		public Enums.IndicatorStyle[] IndicatorStyle { get; private set; }

		public override string Text
		{
			get
			{
				return m_fReporting ? m_strText : base.Text;
			}
			set
			{
				// Replacing the text is reported as the deletion of all the old text and the insertion
				// of the new, and leaves the caret at the start.
				m_fBusy = true;
				base.Text = value;
				Select(0, 0);
				m_fBusy = false;
				Sync(0, m_strText.Length);
			}
		}

		public new int SelectionStart
		{
			get
			{
				return base.SelectionStart;
			}
			set
			{
				// The start is the anchor; the end follows when the start passes it.
				SetSel(value, Math.Max(value, SelectionEnd));
			}
		}

		public int SelectionEnd
		{
			get
			{
				return base.SelectionStart + SelectionLength;
			}
			set
			{
				SetSel(Math.Min(SelectionStart, value), value);
			}
		}

		public int CurrentPos
		{
			get
			{
				return SelectionEnd;
			}
			set
			{
				SelectionEnd = value;
			}
		}

		public string SelText
		{
			get
			{
				return SelectedText;
			}
		}

		public new bool CanPaste
		{
			get
			{
				return Clipboard.ContainsText();
			}
		}

		/// <summary>Inserts text at nPos; a caret or anchor after nPos moves along with the text after it.</summary>
		public void InsertText(int nPos, string text)
		{
			int nStart = SelectionStart, nEnd = SelectionEnd;
			Replace(nPos, 0, text, nStart > nPos ? nStart + text.Length : nStart, nEnd > nPos ? nEnd + text.Length : nEnd);
		}

		/// <summary>Deletes the selection, or else the character before the caret.</summary>
		public void DeleteBack()
		{
			int nStart = SelectionStart, nEnd = SelectionEnd;
			if(nStart == nEnd && nStart > 0)
				nStart--;
			if(nStart < nEnd)
				Replace(nStart, nEnd - nStart, "", nStart, nStart);
		}

		public new void Cut()
		{
			if(SelectionStart < SelectionEnd)
			{
				Copy();
				DeleteBack();
			}
		}

		public new void Paste()
		{
			string str = Clipboard.GetText();
			int nStart = SelectionStart;
			Replace(nStart, SelectionEnd - nStart, str, nStart + str.Length, nStart + str.Length);
		}

		/// <summary>The position nearest to a point in client coordinates.</summary>
		public int PositionFromPoint(int x, int y)
		{
			int nPos = GetCharIndexFromPosition(new Point(x, y));
			Point pt0 = GetPositionFromCharIndex(nPos), pt1 = GetPositionFromCharIndex(nPos + 1);
			// Past the middle of a character the position after it is nearer.
			if(nPos < TextLength && pt1.Y == pt0.Y && x > (pt0.X + pt1.X) / 2)
				nPos++;
			return nPos;
		}

		public int PointXFromPosition(int nPos)
		{
			return GetPositionFromCharIndex(nPos).X;
		}

		public int PointYFromPosition(int nPos)
		{
			return GetPositionFromCharIndex(nPos).Y;
		}

		/// <summary>The stand-in has no margins, so their widths are accepted and ignored.</summary>
		public void SetMarginWidthN(int nMargin, int nPixelWidth)
		{
		}

		/// <summary>The stand-in has no popup menu of its own, so there is none to switch.</summary>
		public void UsePopUp(bool fAllowPopUp)
		{
		}

		public void SetIndicFore(int nIndicator, int nColour)
		{
			m_anIndicFore[nIndicator] = nColour;
			Invalidate();
		}

		public void StyleSetBold(int nStyle, bool fBold)
		{
			m_aStyle[nStyle].Bold = fBold;
			m_aFont[nStyle] = null;
		}

		public void StyleSetItalic(int nStyle, bool fItalic)
		{
			m_aStyle[nStyle].Italic = fItalic;
			m_aFont[nStyle] = null;
		}

		public void StyleSetSize(int nStyle, int nSizePoints)
		{
			m_aStyle[nStyle].Size = nSizePoints;
			m_aFont[nStyle] = null;
		}

		/// <summary>Sets the text colour of a style, given as 0x00BBGGRR.</summary>
		public void StyleSetFore(int nStyle, int nColour)
		{
			m_aStyle[nStyle].Fore = nColour;
		}

		/// <summary>Copies style 32 to every style.</summary>
		public void StyleClearAll()
		{
			for(int i = 0; i < m_aStyle.Length; i++)
			{
				m_aStyle[i] = m_aStyle[32];
				m_aFont[i] = null;
			}
		}

		/// <summary>Styling starts at nPos and changes only the bits of each style byte in nMask.</summary>
		public void StartStyling(int nPos, int nMask)
		{
			m_nStylingPos = nPos;
			m_nStylingMask = nMask;
		}

		/// <summary>Styles nLength characters from the styling position with abStyles and moves past them.</summary>
		public void SetStylingEx(int nLength, byte[] abStyles)
		{
			int nStart = m_nStylingPos, nEnd = Math.Min(nStart + nLength, m_abStyle.Count);
			for(int i = nStart; i < nEnd; i++)
				m_abStyle[i] = (byte) (m_abStyle[i] & ~m_nStylingMask | abStyles[i - nStart] & m_nStylingMask);
			m_nStylingPos = m_nEndStyled = nEnd;

			// Each run of characters with the same style gets that style's font and colour; the
			// selection is put back afterwards.
			int nStyleMask = (1 << StyleBits) - 1, nSelStart = SelectionStart, nSelLength = SelectionLength;
			m_fBusy = true;
			for(int i = nStart, j; i < nEnd; i = j)
			{
				int nStyle = m_abStyle[i] & nStyleMask;
				for(j = i + 1; j < nEnd && (m_abStyle[j] & nStyleMask) == nStyle; j++)
					;
				Select(i, j - i);
				SelectionFont = StyleFont(nStyle);
				SelectionColor = ColorTranslator.FromWin32(m_aStyle[nStyle].Fore);
			}
			Select(nSelStart, nSelLength);
			if(!IsUndoCollection)
				ClearUndo();
			m_fBusy = false;
			Invalidate();
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			// While typing, the caret moves before TextChanged; the change is then reported from
			// OnTextChanged, before the new selection.
			if(!m_fBusy && base.Text == m_strText)
				Sync(m_nSelStart, m_nSelEnd - m_nSelStart);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if(!m_fBusy)
			{
				// A change made by the user replaced the selection, or else deleted before or after
				// the caret; Sync finds which.
				Sync(m_nSelStart, m_nSelEnd - m_nSelStart);
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// The text box recolours all its text when it is disabled or enabled again (a modal
			// dialog over the host does both), so the styles are put back.
			StartStyling(0, 0);
			SetStylingEx(m_abStyle.Count, new byte[m_abStyle.Count]);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(base.ProcessCmdKey(ref msg, keyData))
				return true;
			// Keys not taken by the host paste plain text through Paste: the text box's own paste
			// prefers rich text and sets the caret after raising TextChanged, which styling moves.
			if((Keys.Control | Keys.V) != keyData && (Keys.Shift | Keys.Insert) != keyData)
				return false;
			Paste();
			return true;
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// Indicators are drawn over the text once the text box has painted it.
			if(WM_PAINT == m.Msg)
			{
				StyleIfShown(false);
				DrawIndicators();
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			StyleIfShown(false);
		}

		// As Scintilla does before it shows text, asks the container lexer for styles when the text
		// changed or is not styled to its end; text that is not shown is styled once it is.
		private void StyleIfShown(bool fChanged)
		{
			if(Visible && 0 == Lexer && null != StyleNeeded && (fChanged || m_nEndStyled < m_strText.Length))
				StyleNeeded(this, m_strText.Length);
		}

		private Font StyleFont(int nStyle)
		{
			StyleDef style = m_aStyle[nStyle];
			if(null == m_aFont[nStyle])
				m_aFont[nStyle] = new Font(Font.FontFamily, style.Size > 0 ? style.Size : Font.Size, (style.Bold ? FontStyle.Bold : FontStyle.Regular) | (style.Italic ? FontStyle.Italic : FontStyle.Regular));
			return m_aFont[nStyle];
		}

		private void SetSel(int nStart, int nEnd)
		{
			nStart = Math.Max(0, Math.Min(nStart, TextLength));
			nEnd = Math.Max(nStart, Math.Min(nEnd, TextLength));
			m_fBusy = true;
			Select(nStart, nEnd - nStart);
			m_fBusy = false;
			Sync(nStart, 0);
		}

		// Replaces nLength characters at nPos with str, sets the selection and reports the change.
		private void Replace(int nPos, int nLength, string str, int nSelStart, int nSelEnd)
		{
			m_fBusy = true;
			Select(nPos, nLength);
			SelectedText = str;
			Select(nSelStart, nSelEnd - nSelStart);
			m_fBusy = false;
			Sync(nPos, nLength);
		}

		// Reports a change of the text since the last report as a deletion and an insertion, then asks
		// for styles, then reports a moved selection. The change is taken to replace nLength characters
		// at nPos when the texts allow it, else to delete before or after nPos, else to span the
		// characters where the old and new texts differ.
		private void Sync(int nPos, int nLength)
		{
			string strOld = m_strText, strNew = base.Text;
			bool fChanged = strNew != strOld;
			if(fChanged)
			{
				int nShrink = strOld.Length - strNew.Length;
				int[] anTry = { nPos, nLength, nPos - nShrink, nShrink, nPos, nShrink };
				int i = 0;
				while(i < anTry.Length && !Fits(strOld, strNew, anTry[i], anTry[i + 1]))
					i += 2;
				if(i < anTry.Length)
				{
					nPos = anTry[i];
					nLength = anTry[i + 1];
				}
				else
				{
					int nMin = Math.Min(strOld.Length, strNew.Length), nSuffix = 0;
					for(nPos = 0; nPos < nMin && strOld[nPos] == strNew[nPos]; nPos++)
						;
					while(nSuffix < nMin - nPos && strOld[strOld.Length - 1 - nSuffix] == strNew[strNew.Length - 1 - nSuffix])
						nSuffix++;
					nLength = strOld.Length - nPos - nSuffix;
				}
				if(nLength > 0)
					Report(Enums.ModifyFlags.DeleteText, nPos, strOld.Substring(nPos, nLength), strOld.Remove(nPos, nLength));
				if(nLength > nShrink)
					Report(Enums.ModifyFlags.InsertText, nPos, strNew.Substring(nPos, nLength - nShrink), strNew);
				if(!IsUndoCollection)
					ClearUndo();
				StyleIfShown(true);
			}
			if(fChanged || SelectionStart != m_nSelStart || SelectionEnd != m_nSelEnd)
			{
				m_nSelStart = SelectionStart;
				m_nSelEnd = SelectionEnd;
				if(null != UpdateUI)
					UpdateUI(this);
			}
		}

		// Whether strNew is strOld with nLength characters at nPos replaced.
		private static bool Fits(string strOld, string strNew, int nPos, int nLength)
		{
			int nTail = strOld.Length - nPos - nLength;
			return nPos >= 0 && nLength >= 0 && nTail >= 0 && strNew.Length - nTail >= nPos
				&& 0 == string.CompareOrdinal(strOld, 0, strNew, 0, nPos)
				&& 0 == string.CompareOrdinal(strOld, nPos + nLength, strNew, strNew.Length - nTail, nTail);
		}

		private void Report(Enums.ModifyFlags flag, int nPos, string str, string strTextAfter)
		{
			// Style bytes move with their characters; inserted characters start with style 0.
			m_nEndStyled = Math.Min(m_nEndStyled, nPos);
			if(Enums.ModifyFlags.InsertText == flag)
				m_abStyle.InsertRange(nPos, new byte[str.Length]);
			else
				m_abStyle.RemoveRange(nPos, str.Length);
			m_strText = strTextAfter;
			if(null != Modified && 0 != (ModEventMask & (int) flag))
			{
				int nLines = str.Split('\n').Length - 1;
				m_fReporting = true;
				try
				{
					Modified(this, nPos, (int) flag, str, str.Length, Enums.ModifyFlags.InsertText == flag ? nLines : -nLines, strTextAfter.Substring(0, nPos).Split('\n').Length - 1, 0, 0);
				}
				finally
				{
					m_fReporting = false;
				}
			}
		}

		private void DrawIndicators()
		{
			int nStyleMask = (1 << StyleBits) - 1;
			string str = m_strText;
			using(Graphics g = CreateGraphics())
			{
				for(int n = 0; n < m_anIndicFore.Length; n++)
				{
					if(Enums.IndicatorStyle.Squiggle != IndicatorStyle[n])
						continue;
					using(Pen pen = new Pen(ColorTranslator.FromWin32(m_anIndicFore[n])))
					{
						for(int i = 0; i < m_abStyle.Count; i++)
						{
							if(0 == ((m_abStyle[i] >> (StyleBits + n)) & 1) || '\n' == str[i])
								continue;
							// A zigzag under the character, 2 pixels high, in phase across characters.
							Font font = StyleFont(m_abStyle[i] & nStyleMask);
							Point pt0 = GetPositionFromCharIndex(i), pt1 = GetPositionFromCharIndex(i + 1);
							int nRight = pt1.Y == pt0.Y ? pt1.X : pt0.X + (int) g.MeasureString(str.Substring(i, 1), font).Width;
							int y = pt0.Y + font.Height;
							List<Point> apt = new List<Point>();
							for(int x = pt0.X; x <= nRight; x++)
								apt.Add(new Point(x, y - Math.Abs(x % 4 - 2)));
							if(apt.Count > 1)
								g.DrawLines(pen, apt.ToArray());
						}
					}
				}
			}
		}
	}
}
