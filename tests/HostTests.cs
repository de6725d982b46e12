/*
 * Each test gets its own form that joins an editor, a live display, a renderer and an
 * EquationCoordinator, and drives them only through the coordinator. LoadFromText, Serialize,
 * Deserialize and ResetDocument feed the editor's EqDocument, the display and the renderer.
 * Results are read where each part exposes them: the document text and layout XML, the display's
 * size, clicks and painted pixels, and the renderer's metrics, drawing and bytes. m_nChanges
 * counts the coordinator's own EqChanged event, which the COM sink test compares with the sink's
 * count.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FenlaVik.Lambda.GUI;
using FenlaVik.Lambda.Renderer;
using FenlaVik.Lambda.Semantics;
using Xunit;

namespace FenlaVik.Lambda.Tests
{
	// The parts joined as the example host joins them: an editor and a display on a form, an
	// EquationCoordinator and an EquationRenderer.
	public class HostTests : IDisposable
	{
		readonly Form m_form = new Form();
		readonly EquationEditorCtrl m_editor = new EquationEditorCtrl();
		readonly EquationCtrl m_display = new EquationCtrl();
		readonly EquationRenderer m_renderer = new EquationRenderer();
		readonly EquationCoordinator m_coordinator = new EquationCoordinator();
		int m_nChanges;

		public HostTests()
		{
			// Layouts look glyph names up through GlyphMap; this makes it read glyphmap.config
			// beside the assembly, the setting under which RendererTests shows the load
			// succeeding.
			GlyphMap.ConfigInDllDir = true;
			m_form.Controls.Add(m_editor);
			m_form.Controls.Add(m_display);
			m_display.IsLive = true;
			m_coordinator.EditorControl = m_editor;
			m_coordinator.EqControl = m_display;
			m_coordinator.Renderer = m_renderer;
			m_coordinator.EqChanged += () => m_nChanges++;
		}

		public void Dispose()
		{
			m_form.Dispose();
		}

		class Sink : IEqEvents
		{
			public int Count;
			public void EqChanged() { Count++; }
		}

		[Fact]
		public void LayoutXmlCarriesTheDocumentFont()
		{
			var doc = new EqDocument();
			doc.InsertText("x", 0, 1, Style.None);
			doc.FontName = "DejaVu Sans";
			doc.FontSize = 20;
			Assert.Equal("DejaVu Sans", doc.RootNodeXml.GetAttribute("fontName"));
			Assert.Equal("20", doc.RootNodeXml.GetAttribute("fontSize"));
		}

		// A re-parse keeps only what the new tree writes plus the user's bold: "si" typed italic
		// becomes the upright function name "sin", while the bold "s" stays bold.
		[Fact]
		public void ReparseClearsTheOldTreesStyles()
		{
			var doc = new EqDocument();
			doc.InsertText("si", 0, 2, Style.None);
			// Bold plus the custom bit on character 0 only: the user's style that the re-parse
			// must keep.
			doc.Styles.ApplyStyle(0, 1, Style.BoldBit | Style.CustomBit, Style.BoldBit | Style.CustomBit, 0);
			doc.Styles.Update();
			// InsertText takes the whole new text and the inserted span, here "n" at 2 with length
			// 1, just as the other calls pass the full text from 0.
			doc.InsertText("sin", 2, 1, Style.None);
			doc.Styles.Update();
			Assert.Equal("23-01-01", BitConverter.ToString(doc.Styles.ToByteArray(0, 3)));
		}

		[Fact]
		public void DisplayZoomsAndReportsAClickToTheEditor()
		{
			m_coordinator.LoadFromText("x+y");
			// With scroll bars on, the display does not scale the equation to the control, so
			// WidthPx measures the equation itself.
			m_display.IsAutoScroll = true;
			int nWidth = m_display.WidthPx;
			Assert.True(nWidth > 20 && m_display.HeightPx > 10);
			Assert.Equal(nWidth * 25.4 / 96, m_display.WidthMM, 0);
			m_display.Zoom = 2;
			// Zoom 2 may come up to 8 pixels short of an exact doubling.
			Assert.InRange(m_display.WidthPx, 2 * nWidth - 8, 2 * nWidth);

			MElement melClicked = null;
			m_display.ElementClicked += mel => melClicked = mel;
			Control panel = m_display.Controls[0];
			var args = new MouseEventArgs(MouseButtons.Right, 1, m_display.WidthPx - 10, m_display.HeightPx / 2, 0);
			// OnMouseDown is protected, so it is invoked by reflection on the display's inner
			// panel instead of sending a mouse message.
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { args });
			Assert.Equal(2, melClicked.StartPos);
			Assert.Equal(2, m_editor.SelStart);
		}

		/// <summary>
		/// Paints the display's inner panel into a new bitmap of the panel's size by invoking its
		/// protected OnPaint; the caller disposes the bitmap.
		/// </summary>
		Bitmap PaintDisplay()
		{
			Control panel = m_display.Controls[0];
			var bmp = new Bitmap(panel.Width, panel.Height);
			using (Graphics g = Graphics.FromImage(bmp))
				typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel,
					new object[] { new PaintEventArgs(g, new Rectangle(Point.Empty, bmp.Size)) });
			return bmp;
		}

		// Without scroll bars the display scales the equation to its size: a new equation is
		// scaled for its own size, as after a resize.
		[Fact]
		public void DisplayScalesEachNewEquationToItsSize()
		{
			m_display.IsAutoScroll = false;
			m_display.Size = new Size(200, 60);
			m_coordinator.LoadFromText("x");
			PaintDisplay().Dispose();
			m_coordinator.LoadFromText("x+y+z");
			using (Bitmap bmpLoaded = PaintDisplay())
			{
				// Resizing by a pixel and back makes the display rescale as a real resize does;
				// the result must match the post-load paint pixel for pixel.
				m_display.Size = new Size(201, 60);
				m_display.Size = new Size(200, 60);
				using (Bitmap bmpResized = PaintDisplay())
					for (int y = 0; y < bmpLoaded.Height; y++)
						for (int x = 0; x < bmpLoaded.Width; x++)
							Assert.Equal(bmpResized.GetPixel(x, y), bmpLoaded.GetPixel(x, y));
			}
		}

		[Fact]
		public void RendererDrawsIntoTheHostsDC()
		{
			m_coordinator.LoadFromText("Fraction(a)(b)");
			Assert.True(m_renderer.Width > 0 && m_renderer.Height > m_renderer.Descent && m_renderer.Descent > 0);
			using (var bmp = new Bitmap(200, 200))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					IntPtr hdc = g.GetHdc();
					// The host's DC is put into twips mode before Render draws into it.
					new GdiDC(hdc).SetTwipsMode();
					m_renderer.Render(hdc);
					g.ReleaseHdc(hdc);
				}
				int nInk = 0;
				for (int y = 0; y < bmp.Height; y++)
					for (int x = 0; x < bmp.Width; x++)
						if (bmp.GetPixel(x, y).R < 128) nInk++;
				Assert.True(nInk > 20);
			}

			var copy = new EquationRenderer();
			copy.Deserialize(m_renderer.Serialize());
			Assert.Equal(m_renderer.RootNodeXml.OuterXml, copy.RootNodeXml.OuterXml);
			Assert.Equal(m_renderer.Width, copy.Width);
			copy.Deserialize(new EquationRenderer().Serialize());
			Assert.Null(copy.RootNodeXml);
			// A leading byte the renderer does not accept is a version error; with a leading 1 the
			// rest is read, and the bad bytes count as corrupt data.
			Assert.Throws<LaWrongVersionException>(() => copy.Deserialize(new byte[] { 2, 0, 0 }));
			Assert.Throws<LaCorruptDataException>(() => copy.Deserialize(new byte[] { 1, 0, 9 }));
		}

		[Fact]
		public void DocumentSavesAndLoads()
		{
			m_coordinator.LoadFromText("SqRoot(x)");
			byte[] arr = m_coordinator.Serialize();
			m_coordinator.ResetDocument();
			Assert.Equal("", m_editor.Document.Text);
			m_coordinator.Deserialize(arr);
			Assert.Equal("SqRoot(x)", m_editor.Document.Text);
			Assert.Contains("<root", m_display.RootNodeXml.OuterXml);

			arr[0] = 3;
			Assert.Throws<LaWrongVersionException>(() => m_coordinator.Deserialize(arr));
			// Both start with 2, pass the version check and fail as corrupt; the second ends after
			// three bytes.
			Assert.Throws<LaCorruptDataException>(() => m_coordinator.Deserialize(new byte[] { 2, 2, 1, 65, 5, 0, 0, 0 }));
			Assert.Throws<LaCorruptDataException>(() => m_coordinator.Deserialize(new byte[] { 2, 2, 1 }));
			Assert.Equal("SqRoot(x)", m_editor.Document.Text);
		}

		[Fact]
		public void ComSinkHearsEachChangeUntilUnadvised()
		{
			var sink = new Sink();
			m_coordinator.ComEventAdvise(sink);
			m_coordinator.LoadFromText("a");
			m_coordinator.LoadFromText("b");
			m_coordinator.ComEventUnadvise();
			m_coordinator.LoadFromText("c");
			// The sink hears only "a" and "b", while the coordinator's own event fires once for
			// each of the three loads.
			Assert.Equal(2, sink.Count);
			Assert.Equal(3, m_nChanges);
		}
	}
}
