/*
 * Wraps a Scintilla text control as an equation editor whose text and per-character styles are
 * mirrored in an EqDocument. Scintilla's Modified event feeds each insert or delete into the
 * document, and StyleNeeded writes the document's style array back into Scintilla. UpdateUI tracks
 * the selection and the style that the next typed text will get. Edits only set a dirty flag,
 * which a timer polls before raising EqChanged, so several edits between ticks produce a single
 * event. Undo and redo come from the document, which then reloads its whole text into Scintilla
 * with modification events muted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using FenlaVik.Lambda.Semantics;
using FenlaVik.Lambda.Renderer;

namespace FenlaVik.Lambda.GUI
{
  [Guid("822DB916-40D4-4abc-BED1-0459FE7F04E6")]
  public class EquationEditorCtrl : System.Windows.Forms.UserControl, IEqEditorCtrl
  {
    private System.ComponentModel.IContainer components;
    private Scintilla.ScintillaControl m_scEq;
    private System.Windows.Forms.Timer m_timerEqChanged;
    private System.Windows.Forms.Panel m_panEquation;
    /// <summary>
    /// Holds the text, the styles and the undo history; the Document property replaces it.
    /// </summary>
    private EqDocument m_doc               = new EqDocument();
    /// <summary>
    /// Dirty flag set by edits and style changes, and cleared by a timer tick or by LoadDocument;
    /// because of it EqChanged fires at most once per tick.
    /// </summary>
    private bool m_fEqChanged              = false;
    /// <summary>
    /// Style given to text typed at the caret; recomputed on each selection update and adjusted by
    /// Bold or Italic while nothing is selected.
    /// </summary>
    private Style m_styleCur               = (Style) 0;
    /// <summary>
    /// Selection start seen at the last UI update, starting at -1; OnModified compares each insert
    /// position against it to decide whether the pending style still applies.
    /// </summary>
    private int m_nSelStartPos             = -1;

    public EquationEditorCtrl()
    {
      // Designer setup failures are reported rather than thrown, so the control is still
      // constructed.
      try
      {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();
      }
      catch(Exception exp)
      {
        ErrorUtil.ReportBug(exp);
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        // The timer is stopped first so no tick runs the change handler while the control is being
        // torn down.
        m_timerEqChanged.Stop();
        if (disposing && components != null)
        {
          components.Dispose();
        }
        base.Dispose(disposing);
      }
      catch(Exception exp)
      {
        ErrorUtil.ReportBug(exp);
      }
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_scEq = new Scintilla.ScintillaControl();
      this.m_timerEqChanged = new System.Windows.Forms.Timer(this.components);
      this.m_panEquation = new System.Windows.Forms.Panel();
      this.m_panEquation.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_scEq
      // 
      this.m_scEq.AnchorPosition = 0;
      this.m_scEq.AutoCSeparator = 32;
      this.m_scEq.AutoCTypeSeparator = 63;
      this.m_scEq.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(229)), ((System.Byte)(238)), ((System.Byte)(251)));
      this.m_scEq.CaretFore = 0;
      this.m_scEq.CaretLineBack = 65535;
      this.m_scEq.CaretPeriod = 500;
      this.m_scEq.CaretWidth = 1;
      this.m_scEq.CodePage = 0;
      this.m_scEq.Configuration = null;
      this.m_scEq.ControlCharSymbol = 0;
      this.m_scEq.CurrentPos = 0;
      this.m_scEq.CursorType = -1;
      this.m_scEq.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_scEq.DocPointer = 209492608;
      this.m_scEq.EdgeColour = 12632256;
      this.m_scEq.EdgeColumn = 0;
      this.m_scEq.EdgeMode = 0;
      this.m_scEq.EndAtLastLine = 1;
      this.m_scEq.EndOfLineMode = Scintilla.Enums.EndOfLine.CrLf;
      this.m_scEq.EOLMode = 0;
      this.m_scEq.HighlightGuide = 0;
      this.m_scEq.Indent = 0;
      this.m_scEq.IsAutoCGetAutoHide = true;
      this.m_scEq.IsAutoCGetCancelAtStart = true;
      this.m_scEq.IsAutoCGetChooseSingle = false;
      this.m_scEq.IsAutoCGetDropRestOfWord = false;
      this.m_scEq.IsAutoCGetIgnoreCase = false;
      this.m_scEq.IsBackSpaceUnIndents = false;
      this.m_scEq.IsBufferedDraw = true;
      this.m_scEq.IsCaretLineVisible = false;
      this.m_scEq.IsFocus = false;
      this.m_scEq.IsHScrollBar = true;
      this.m_scEq.IsIndentationGuides = false;
      this.m_scEq.IsMouseDownCaptures = true;
      this.m_scEq.IsOvertype = false;
      this.m_scEq.IsReadOnly = false;
      this.m_scEq.IsTabIndents = true;
      this.m_scEq.IsTwoPhaseDraw = true;
      this.m_scEq.IsUndoCollection = true;
      this.m_scEq.IsUsePalette = false;
      this.m_scEq.IsUseTabs = true;
      this.m_scEq.IsViewEOL = false;
      this.m_scEq.IsVScrollBar = true;
      this.m_scEq.LayoutCache = 1;
      this.m_scEq.Lexer = 0;
      this.m_scEq.Location = new System.Drawing.Point(0, 0);
      this.m_scEq.MarginLeft = 2;
      this.m_scEq.MarginRight = 2;
      this.m_scEq.ModEventMask = 3959;
      this.m_scEq.MouseDwellTime = 10000000;
      this.m_scEq.Name = "m_scEq";
      this.m_scEq.PrintColourMode = 0;
      this.m_scEq.PrintMagnification = 0;
      this.m_scEq.PrintWrapMode = 1;
      this.m_scEq.ScrollWidth = 2000;
      this.m_scEq.SearchFlags = 0;
      this.m_scEq.SelectionEnd = 0;
      this.m_scEq.SelectionMode = 0;
      this.m_scEq.SelectionStart = 0;
      this.m_scEq.Size = new System.Drawing.Size(498, 454);
      this.m_scEq.Status = 0;
      this.m_scEq.StyleBits = 5;
      this.m_scEq.TabIndex = 0;
      this.m_scEq.TabWidth = 8;
      this.m_scEq.TargetEnd = 0;
      this.m_scEq.TargetStart = 0;
      this.m_scEq.ViewWhitespace = Scintilla.Enums.WhiteSpace.Invisible;
      this.m_scEq.ViewWS = 0;
      this.m_scEq.WrapMode = 1;
      this.m_scEq.WrapStartIndent = 0;
      this.m_scEq.WrapVisualFlags = 1;
      this.m_scEq.WrapVisualFlagsLocation = 0;
      this.m_scEq.XOffset = 0;
      this.m_scEq.ZoomLevel = 0;
      this.m_scEq.UpdateUI += new Scintilla.UpdateUIHandler(this.OnUpdateUI);
      this.m_scEq.Modified += new Scintilla.ModifiedHandler(this.OnModified);
      this.m_scEq.StyleNeeded += new Scintilla.StyleNeededHandler(this.OnStyleNeeded);
      // 
      // m_timerEqChanged
      // 
      this.m_timerEqChanged.Enabled = true;
      this.m_timerEqChanged.Tick += new System.EventHandler(this.OnEqChangedTimer);
      // 
      // m_panEquation
      // 
      this.m_panEquation.BackColor = System.Drawing.Color.White;
      this.m_panEquation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_panEquation.Controls.Add(this.m_scEq);
      this.m_panEquation.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_panEquation.Location = new System.Drawing.Point(0, 0);
      this.m_panEquation.Name = "m_panEquation";
      this.m_panEquation.Size = new System.Drawing.Size(500, 456);
      this.m_panEquation.TabIndex = 3;
      // 
      // EquationEditorCtrl
      // 
      this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(229)), ((System.Byte)(255)));
      this.Controls.Add(this.m_panEquation);
      this.Name = "EquationEditorCtrl";
      this.Size = new System.Drawing.Size(500, 456);
      this.Load += new System.EventHandler(this.OnLoad);
      this.m_panEquation.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    private void OnUpdateUI(Scintilla.ScintillaControl pSender)
    {
      try
      {
        // Recorded before any edit arrives so OnModified can tell typing at the caret from inserts
        // elsewhere.
        m_nSelStartPos = m_scEq.SelectionStart;

        // With an empty selection the caret style is taken from the character before it.
        if(m_scEq.SelectionEnd == m_scEq.SelectionStart)
          m_styleCur = StyleAtPos(m_scEq.SelectionEnd);
        else
        {
          // The current style is the common style among the selection
          
          m_styleCur = (Style) 0;

          // Example: characters styled Bold|Italic and Bold, both with the 0x01 bit, leave Bold
          // after the final mask; if no character carries that bit the style stays 0.
          for(int i = m_scEq.SelectionStart; i < m_scEq.SelectionEnd; i++)
            if((m_doc.Styles[i] & (Style) 0x01) != 0)
            {
              // Only real characters count
              
              if(0 == m_styleCur)
                m_styleCur = m_doc.Styles[i];
              else
                m_styleCur &= m_doc.Styles[i];
            }
          
          // Only the bold, italic and custom bits are kept, so other per-character bits do not
          // enter the current style.
          m_styleCur &= Style.BoldBit | Style.ItalicBit | Style.CustomBit;
        }
        
        // Raised on every UI update, including the direct calls made after loads, undo, redo and
        // style changes.
        if(null != SelChanged)
          SelChanged();
      }
      catch(Exception exp)
      {
        ErrorUtil.ReportBug(exp);
      }
    }

    private void OnEqChangedTimer(object sender, System.EventArgs e)
    {
      try
      {
        // Skipped until the window handle exists; the flag stays set, so the event is raised on a
        // later tick.
        if(m_fEqChanged && IsHandleCreated)
        {
          m_fEqChanged = false;

          // Refreshes the current style from the edited text before listeners are told of the
          // change.
          OnUpdateUI(null);

          if(null != EqChanged)
            EqChanged();
        }
      }
      catch(Exception exp)
      {
        ErrorUtil.ReportBug(exp);
      }
    }

    private void OnModified(Scintilla.ScintillaControl pSender, int position, int modificationType, string text, int length, int linesAdded, int line, int foldLevelNow, int foldLevelPrev)
    {
      try
      {
        // Only insert and delete notifications arrive, since OnLoad and LoadDocument narrow the
        // event mask to these two flags.
        if((modificationType & (int) Scintilla.Enums.ModifyFlags.InsertText) != 0)
        {
          // An insert at the tracked selection start keeps any style chosen with Bold or Italic at
          // the caret; an insert anywhere else takes the style of the character before it.
          if(m_nSelStartPos != position)
            m_styleCur = StyleAtPos(position);
          
          // The document receives Scintilla's text after the edit, together with the inserted span
          // and the style to give it.
          m_doc.InsertText(m_scEq.Text, position, length, m_styleCur);
        }
        else if((modificationType & (int) Scintilla.Enums.ModifyFlags.DeleteText) != 0)
        {
          m_doc.DeleteText(m_scEq.Text, position, length);
        }

        // Any notification sets the dirty flag; the timer raises EqChanged later.
        m_fEqChanged = true;
      }
      catch(Exception exp)
      {
        ErrorUtil.ReportBug(exp);
      }
    }

    private void OnStyleNeeded(Scintilla.ScintillaControl pSender, int position)
    {
      try
      {
        // The position argument is ignored; the whole style array is brought up to date and
        // written out.
        m_doc.Styles.Update();

        // Styling restarts at offset 0 with mask 255, so every byte from the document's style
        // array is applied as given.
        m_scEq.StartStyling(0, 255);
        m_scEq.SetStylingEx(m_doc.Styles.Count, m_doc.Styles.ToByteArray(0, m_doc.Styles.Count));
      }
      catch(Exception exp)
      {
        ErrorUtil.ReportBug(exp);
      }
    }

    private void OnLoad(object sender, System.EventArgs e)
    {
      try
      {
        // The designer skips the Scintilla setup below.
        if(DesignMode)
          return;
        
        // Margins 0 to 2 get zero width, so no margin is shown.
        m_scEq.SetMarginWidthN(0, 0);
        m_scEq.SetMarginWidthN(1, 0);
        m_scEq.SetMarginWidthN(2, 0);

        m_scEq.Lexer = 0;
        // Limits Modified notifications to inserts and deletes, the only kinds OnModified handles.
        m_scEq.ModEventMask = (int) Scintilla.Enums.ModifyFlags.DeleteText | (int) Scintilla.Enums.ModifyFlags.InsertText;
        m_scEq.StyleBits = 5;
        // Scintilla keeps no undo history; CanUndo, Undo and Redo go through the document instead.
        m_scEq.IsUndoCollection = false;
        m_scEq.UsePopUp(false);
        m_scEq.ControlCharSymbol = 63;
        
        // Style 32 is Scintilla's default style and StyleClearAll copies it to every style, so
        // these settings form the baseline before the individual styles below are changed.
        m_scEq.StyleSetItalic(32, false);
        m_scEq.StyleSetBold(32, false);
        m_scEq.StyleSetSize(32, 10);
        m_scEq.StyleClearAll();
        
        m_scEq.StyleSetBold(3, true);
        m_scEq.StyleSetBold(7, true);
        m_scEq.StyleSetItalic(5, true);
        m_scEq.StyleSetItalic(7, true);
        m_scEq.StyleSetFore(8, 0x00008000);
        m_scEq.StyleSetFore(16, 0x00FF0000);
        
        // Indicator 0 is hidden, while indicator 1 draws a squiggle in the colour set next.
        m_scEq.IndicatorStyle[0] = Scintilla.Enums.IndicatorStyle.Hidden;
        m_scEq.IndicatorStyle[1] = Scintilla.Enums.IndicatorStyle.Squiggle;
        m_scEq.SetIndicFore(1, 0x000000FF);
        
        // Fills Scintilla from the document only after the setup above, so the text is shown under
        // the new event mask and styles.
        LoadDocument();
      }
      catch(Exception exp)
      {
        ErrorUtil.ReportBug(exp);
      }
    }

    public Style StyleAtPos(int nPos)
    {
      // Position 0 has no character before it, so plain style 0 is returned.
      if(0 == nPos)
        return 0;
      
      // Example: a caret at 3 takes the style of the character at index 2.
      Style style = m_doc.Styles[nPos - 1];
      
      style &= Style.BoldBit | Style.ItalicBit | Style.CustomBit;
      
      return style;
    }

    private void ApplyTextStyle(Style style, bool fApply)
    {
      // Keeps only the bits of the requested style that fall under mask 0x06.
      style &= (Style) 0x06;

      // Empty selection: only the pending style changes, and the custom bit is set so the next
      // inserted text carries it.
      if(m_scEq.SelectionStart == m_scEq.SelectionEnd)
      {
        // Do not actually do it now, wait till text is inserted
        
        if(fApply)
          m_styleCur |= style;
        else
          m_styleCur &= ~style;
        m_styleCur |= Style.CustomBit;
      }
      else
      {
        // Set Extra because only one character may have been missing it
        
        style |= Style.CustomBit;

        // Non-empty selection: the selected range, given as start and length, is restyled in the
        // document at once; the last value passed is the style when applying and only the custom
        // bit when clearing.
        m_doc.Styles.ApplyStyle(m_scEq.SelectionStart, m_scEq.SelectionEnd - m_scEq.SelectionStart, style, fApply ? style : Style.CustomBit, (Style) 0x00);
        
        m_fEqChanged = true;
        
        // Writes the new styles into Scintilla and recomputes the current style, so SelChanged
        // listeners see the change at once.
        OnStyleNeeded(null, 0);
        OnUpdateUI(null);
      }
    }

    public void DoUndoRedo(bool fUndo)
    {
      int nPos;

      // Both calls return the position where the caret is placed after the reload.
      if(fUndo)
        nPos = m_doc.Undo();
      else
        nPos = m_doc.Redo();

      // LoadDocument clears the dirty flag, so the flag must be set again afterwards for the timer
      // to raise EqChanged.
      LoadDocument();
      m_fEqChanged         = true;
      m_scEq.SelectionStart = nPos;
    }

    private void LoadDocument()
    {
      m_fEqChanged          = false;
      // Mask 0 mutes Modified while Text is replaced, so the document's own text is not fed back
      // to it as an insert.
      m_scEq.ModEventMask = 0;
      m_scEq.Text           = m_doc.Text;
      // Restores the insert and delete mask set in OnLoad.
      m_scEq.ModEventMask = (int) Scintilla.Enums.ModifyFlags.DeleteText | (int) Scintilla.Enums.ModifyFlags.InsertText ;
      OnUpdateUI(null);
    }

    public int SelStart
    {
      get
      {
        try
        {
          return m_scEq.SelectionStart;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return -1;
        }
      }
      set
      {
        try
        {
          // Values past the end are clamped; for example, 50 on a 10-character text sets 10.
          m_scEq.SelectionStart = Math.Min(value, m_scEq.TextLength);
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
        }
      }
    }

    public int SelEnd
    {
      get
      {
        try
        {
          return m_scEq.SelectionEnd;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return -1;
        }
      }
      set
      {
        try
        {
          m_scEq.SelectionEnd = Math.Min(value, m_scEq.TextLength);
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
        }
      }
    }

    public string SelectedText
    {
      get
      {
        try
        {
          return m_scEq.SelText;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return "";
        }
      }
      set
      {
        try
        {
          // Removes the selected text first, so the value replaces it.
          if(m_scEq.SelectionStart != m_scEq.SelectionEnd)
            m_scEq.DeleteBack();
          // The insert raises Modified, which records the text in the document with the current
          // style.
          m_scEq.InsertText(m_scEq.SelectionStart, value);
          // Moves the caret past the inserted text and leaves the selection empty; for example,
          // caret 4 and "ab" give caret 6.
          m_scEq.SelectionStart = m_scEq.SelectionStart + value.Length;
          m_scEq.SelectionEnd   = m_scEq.SelectionStart;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
        }
      }
    }

    /// <summary>
    /// Get the current style, the common style of the
    /// selection or the style of the position before the caret.
    /// </summary>
    
    public EqTextStyle CurrentStyle
    {
      get
      {
        try
        {
          EqTextStyle textstyle = EqTextStyle.None;
          
          // Maps style bits to the public flags; the custom bit has no counterpart and is dropped.
          if((m_styleCur & Style.BoldBit) == Style.BoldBit)
            textstyle |= EqTextStyle.Bold;
          
          if((m_styleCur & Style.ItalicBit) == Style.ItalicBit)
            textstyle |= EqTextStyle.Italic;

          return textstyle;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return EqTextStyle.None;
        }
      }
    }

    public bool CanUndo
    {
      get
      {
        try
        {
          // Undo state comes from the document because Scintilla's own undo collection is off.
          return m_doc.CanUndo;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
        }
        return false;
      }
    }

    public bool CanRedo
    {
      get
      {
        try
        {
          return m_doc.CanRedo;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
        }
        return false;
      }
    }

    public bool CanPaste
    {
      get
      {
        try
        {
          return m_scEq.CanPaste;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
        }
        return false;
      }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public EqDocument Document
    {
      get
      {
        return m_doc;
      }
      set
      {
        // The new document's text is loaded at once and the dirty flag is cleared, so this setter
        // alone raises no EqChanged.
        m_doc = value;
          
        LoadDocument();
      }
    }

    /// <summary>
    /// The event raised whenever the contents of the editor changes.
    /// </summary>
    public event EqEventHandler EqChanged;
    
    /// <summary>
    /// The event raised whenever the selection changes.
    /// </summary>
    public event EqEventHandler SelChanged;

    #region IEqEditorCtrl Members

    void IEqEditorCtrl.Focus()
    {
      try
      {
        m_scEq.Focus();
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    public void Bold(bool fBold)
    {
      try
      {
        ApplyTextStyle(Style.BoldBit, fBold);
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    public void Italic(bool fItalic)
    {
      try
      {
        ApplyTextStyle(Style.ItalicBit, fItalic);
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    public void Undo()
    {
      try
      {
        if(m_doc.CanUndo)
          DoUndoRedo(true);
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    public void Redo()
    {
      try
      {
        if(m_doc.CanRedo)
          DoUndoRedo(false);
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }
    
    public void Cut()
    {
      try
      {
        m_scEq.Cut();
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    public void Copy()
    {
      try
      {
        m_scEq.Copy();
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    public void Paste()
    {
      try
      {
        m_scEq.Paste();
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    /// <summary>
    /// x and y are screen coordinates, as the conversion to client coordinates below shows.
    /// </summary>
    public int PositionFromCoord(int x, int y)
    {
      try
      {
        // Convert to local coordinates
        
        Point pt = m_scEq.PointToClient(new Point(x,y));

        // Return -1 if is not in window's client rectangle

        if(!m_scEq.ClientRectangle.Contains(pt))
          return -1;

        return m_scEq.PositionFromPoint(pt.X, pt.Y);
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
        return -1;
      }
    }

    public void CoordFromPosition(int nTextPos, out int x, out int y)
    {
      try
      {
        // Does the reverse of PositionFromCoord: the client point of the text position is returned
        // in screen coordinates, or -1 and -1 on failure.
        Point pt = new Point();
        pt.X = m_scEq.PointXFromPosition(nTextPos);
        pt.Y = m_scEq.PointYFromPosition(nTextPos);

        // pt contains the client coordinates of the position.

        Point ptScreen = m_scEq.PointToScreen(pt);
        x = ptScreen.X;
        y = ptScreen.Y;
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
        x = -1;
        y = -1;
      }
    }

    public bool KeywordFromPosition(int nTextPos, out int nSymbolID, out int nStartPos, out int nEndPos, out string strKeyword)
    {
      EqNode nodeT = null;
      bool fFound = false;
      int nKeywordLen = 0;
      string strText = m_scEq.Text;
      nSymbolID = 0;
      nStartPos = 0;
      nEndPos = 0;
      strKeyword = "";

      // Get node to left

      if(nTextPos > 0)
      {
        // Example: at position 5 the node covering index 4 is tried first, and the node at index 5
        // only if that one holds no keyword.
        nodeT = m_doc.RootNode.FindNodeByPosition(nTextPos-1);

        if(GetKeywordNodeInfo(nodeT, out nSymbolID, out nKeywordLen))
          fFound = true;
      }

      if(!fFound)
      {
        // Get node to right
        
        nodeT = m_doc.RootNode.FindNodeByPosition(nTextPos);

        if(GetKeywordNodeInfo(nodeT, out nSymbolID, out nKeywordLen))
          fFound = true;
      }

      if(!fFound)
        return false;

      nStartPos = nodeT.StartPos;
      // The span starts at the node's start and has the reported length; for example, start 3 and
      // length 4 give end 7.
      nEndPos = nodeT.StartPos + nKeywordLen;

      // Spans outside the current text, or of zero length, are rejected before the substring is
      // taken.
      if(nStartPos < 0 || nEndPos > strText.Length || nKeywordLen <= 0)
        return false;
      
      strKeyword = strText.Substring(nStartPos, nKeywordLen);
      return true;
    }

    /// <summary>
    /// Adapter method for Keyword.
    /// </summary>

    private bool GetKeywordNodeInfo(EqNode node, out int nSymbolID, out int nKeywordLen)
    {
      EqSymbol symbol = null;
      EqCompound compound = null;
      
      nSymbolID = 0;
      nKeywordLen = 0;
      
      // Compound nodes with a positive symbol ID report their own keyword length.
      if(node is EqCompound)
      {
        compound = (EqCompound) node;

        if(compound.SymbolID > 0)
        {
          nSymbolID = compound.SymbolID;
          nKeywordLen = compound.KeywordLen;
          return true;
        }
      }
      
      // Symbol nodes report their whole span, either with their positive symbol ID or, for an
      // unknown type, with ID 0.
      if(node is EqSymbol)
      {
        symbol = (EqSymbol) node;

        if(symbol.SymbolID > 0)
        {
          nSymbolID = symbol.SymbolID;
          nKeywordLen = symbol.EndPos - symbol.StartPos;
          return true;
        }
        else if(symbol.Type == SymbolType.Unknown)
        {
          nSymbolID = 0;
          nKeywordLen = symbol.EndPos - symbol.StartPos;
          return true;
        }
      }

      // Any other node, including null, yields no keyword.
      return false;
    }

    #endregion
  }
}
