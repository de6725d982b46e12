using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using FenlaVik.Lambda.GUI;
using FenlaVik.Lambda.Semantics;
using Xunit;

namespace FenlaVik.Lambda.Tests
{
	// The editor parses with the shared keyword tables, so it shares the parser tests' collection and never runs alongside them.
	[Collection("Parser")]
	public class EditorTests : IDisposable
	{
		readonly Form m_form = new Form();
		readonly EquationEditorCtrl m_editor = new EquationEditorCtrl();
		readonly EquationCoordinator m_coordinator = new EquationCoordinator();
		int m_nChanged;

		public EditorTests()
		{
			m_editor.Dock = DockStyle.Fill;
			m_form.Controls.Add(m_editor);
			m_coordinator.EditorControl = m_editor;
			m_coordinator.EqChanged += () => m_nChanged++;
			m_form.Show();
			Application.DoEvents();
		}

		// No ShutDown: it stops the parser that every later document needs.
		public void Dispose()
		{
			m_form.Dispose();
		}

		// Types as the keyboard does: a WM_CHAR message per character to the editor's text control.
		void Type(string str)
		{
			Control sc = m_editor.Controls[0].Controls[0];
			foreach (char c in str)
			{
				Message m = Message.Create(sc.Handle, 0x0102, (IntPtr)c, IntPtr.Zero);
				sc.WindowTarget.OnMessage(ref m);
			}
		}

		string Text => m_editor.Document.Text;

		// Puts the caret at nPos as a host does, setting both ends of the selection.
		void Caret(int nPos)
		{
			m_editor.SelStart = nPos;
			m_editor.SelEnd = nPos;
		}

		[Fact]
		public void TypedAndInsertedTextReachesTheDocumentAndRaisesEqChanged()
		{
			Type("a+b");
			Caret(1);
			m_editor.SelectedText = "xy";
			for (int i = 0; i < 100 && m_nChanged == 0; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.NotEqual(0, m_nChanged);
			Assert.Equal("axy+b", Text);
			Assert.Equal(5, m_editor.Document.Styles.Count);
			Assert.Equal(3, m_editor.SelStart);
		}

		// Text loaded before the form is shown takes its styles once the editor is shown, with no
		// edit: the keyword Sum takes style 16's colour.
		[Fact]
		public void TextLoadedBeforeShowingIsStyledWhenShown()
		{
			using (Form form = new Form())
			using (EquationEditorCtrl editor = new EquationEditorCtrl())
			{
				form.Controls.Add(editor);
				new EquationCoordinator { EditorControl = editor }.LoadFromText("Sum(i)(n)");
				form.Show();
				Application.DoEvents();
				RichTextBox sc = (RichTextBox)editor.Controls[0].Controls[0];
				sc.Select(1, 1);
				Assert.Equal(Color.Blue.ToArgb(), sc.SelectionColor.ToArgb());
			}
		}

		[Fact]
		public void BoldOnASelectionMarksThoseCharactersInTheXml()
		{
			Type("ab+cd");
			m_editor.SelStart = 3;
			m_editor.SelEnd = 5;
			m_editor.Bold(true);
			Assert.Equal(new[] { "c", "d" }, m_editor.Document.RootNodeXml.SelectNodes("//*[starts-with(name(), 'cb')]").Cast<XmlNode>().Select(n => n.InnerText));
		}

		[Fact]
		public void UndoAndRedoRestoreTextAndCaret()
		{
			Type("ab");
			Caret(1);
			Type("x");
			m_editor.Undo();
			Assert.Equal(("ab", "ab", 1), (Text, m_editor.Controls[0].Controls[0].Text, m_editor.SelStart));
			m_editor.Redo();
			Assert.Equal(("axb", "axb", 1), (Text, m_editor.Controls[0].Controls[0].Text, m_editor.SelStart));
		}

		[Fact]
		public void CutAndPasteMoveText()
		{
			Type("ab+cd");
			m_editor.SelStart = 0;
			m_editor.SelEnd = 2;
			m_editor.Cut();
			Assert.Equal("+cd", Text);
			Assert.True(m_editor.CanPaste);
			Caret(3);
			m_editor.Paste();
			Assert.Equal(("+cdab", 5), (Text, m_editor.SelStart));
		}

		[Fact]
		public void KeywordFromPositionFindsTheKeywordAtTheCaret()
		{
			Type("x+SqRoot(y)");
			Caret(5);
			Assert.True(m_editor.KeywordFromPosition(m_editor.SelStart, out int nSymbolID, out int nStart, out int nEnd, out string strKeyword));
			Assert.Equal(("SqRoot", 2, 8), (strKeyword, nStart, nEnd));
			Assert.NotEqual(0, nSymbolID);
		}

		// Bold with no selection is held, over the italic of the text before the caret, for the next
		// typed character; a position and its screen coordinates map onto each other.
		[Fact]
		public void CaretStyleAndCoordinatesFollowTheText()
		{
			int nSelChanged = 0;
			m_editor.SelChanged += () => nSelChanged++;
			Type("ab");
			Caret(1);
			m_editor.Bold(true);
			Assert.Equal(EqTextStyle.Bold | EqTextStyle.Italic, m_editor.CurrentStyle);
			Type("x");
			Assert.Equal((Style)0x27, m_editor.Document.Styles[1]);
			Assert.NotEqual(0, nSelChanged);
			m_editor.CoordFromPosition(2, out int x, out int y);
			Assert.Equal(2, m_editor.PositionFromCoord(x + 1, y + 2));
		}
	}
}
