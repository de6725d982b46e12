/*
 * Hosts the editor and a live display in one window and joins them through a coordinator that also
 * holds the renderer, then loads any text given on the command line. Menu items call the
 * coordinator, the editor or the display directly. Open and Save move the document as bytes
 * through the coordinator's Deserialize and Serialize, and closing the form shuts the coordinator
 * down. Main sets where the glyph map is found and runs the startup licence check before any
 * window is created.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FenlaVik.Lambda.GUI;
using FenlaVik.Lambda.Renderer;

namespace FenlaVik.Lambda.Example
{
	/// <summary>
	/// A host of the library: one form with the editor above the display, joined by a
	/// coordinator, and a menu of the operations a host offers its user.
	/// </summary>
	public class MainForm : Form
	{
		private EquationEditorCtrl m_editor = new EquationEditorCtrl();
		private EquationCtrl m_display = new EquationCtrl();
		private EquationCoordinator m_coordinator = new EquationCoordinator();

		public MainForm(string strText)
		{
			Text = "Lambda example";
			ClientSize = new System.Drawing.Size(640, 480);
			m_editor.Dock = DockStyle.Top;
			m_editor.Height = 120;
			m_display.Dock = DockStyle.Fill;
			m_display.IsLive = true;
			m_display.IsAutoScroll = true;
			// Docking is laid out from the last added control: the menu docks first at the top,
			// the editor under it, and the display fills the rest.
			Controls.Add(m_display);
			Controls.Add(m_editor);

			m_coordinator.EditorControl = m_editor;
			m_coordinator.EqControl = m_display;
			m_coordinator.Renderer = new EquationRenderer();
			if (strText != null)
				m_coordinator.LoadFromText(strText);

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem file = (ToolStripMenuItem)menu.Items.Add("&File");
			file.DropDownItems.Add("&New", null, (s, e) => m_coordinator.ResetDocument());
			file.DropDownItems.Add("&Open...", null, (s, e) => Open());
			file.DropDownItems.Add("&Save...", null, (s, e) => Save());
			file.DropDownItems.Add("&Export image...", null, (s, e) => m_coordinator.ExportAsImage());
			file.DropDownItems.Add("&Font...", null, (s, e) => m_coordinator.ChangeFont());
			ToolStripMenuItem edit = (ToolStripMenuItem)menu.Items.Add("&Edit");
			edit.DropDownItems.Add("&Undo", null, (s, e) => m_editor.Undo());
			edit.DropDownItems.Add("&Redo", null, (s, e) => m_editor.Redo());
			edit.DropDownItems.Add("Cu&t", null, (s, e) => m_editor.Cut());
			edit.DropDownItems.Add("&Copy", null, (s, e) => m_editor.Copy());
			edit.DropDownItems.Add("&Paste", null, (s, e) => m_editor.Paste());
			// The flag is true when the current style lacks bold, so each click toggles it.
			edit.DropDownItems.Add("&Bold", null, (s, e) => m_editor.Bold((m_editor.CurrentStyle & EqTextStyle.Bold) == 0));
			edit.DropDownItems.Add("&Italic", null, (s, e) => m_editor.Italic((m_editor.CurrentStyle & EqTextStyle.Italic) == 0));
			ToolStripMenuItem view = (ToolStripMenuItem)menu.Items.Add("&View");
			// Zooming in and then out multiplies and divides by 1.25, for example 1.0 to 1.25 and
			// back to 1.0.
			view.DropDownItems.Add("Zoom &in", null, (s, e) => m_display.Zoom *= 1.25);
			view.DropDownItems.Add("Zoom &out", null, (s, e) => m_display.Zoom /= 1.25);
			ToolStripMenuItem help = (ToolStripMenuItem)menu.Items.Add("&Help");
			help.DropDownItems.Add("&About", null, (s, e) => new LicenseHelper().DoAboutBox("Lambda example", "1.0", 1));
			MainMenuStrip = menu;
			Controls.Add(menu);

			FormClosed += (s, e) => m_coordinator.ShutDown();
		}

		private void Open()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			try
			{
				m_coordinator.Deserialize(File.ReadAllBytes(dlg.FileName));
			}
			catch (LaException ex)
			{
				// Only the message text before the first carriage return is shown.
				MessageBox.Show(ex.Message.Split('\r')[0]);
			}
		}

		private void Save()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			if (dlg.ShowDialog() == DialogResult.OK)
				File.WriteAllBytes(dlg.FileName, m_coordinator.Serialize());
		}

		[STAThread]
		public static void Main(string[] args)
		{
			// Under Mono the process's main module is the mono binary, so the glyph map is looked
			// for beside the renderer's DLL.
			GlyphMap.ConfigInDllDir = true;
			// When the check fails, Main returns before visual styles are enabled or the form
			// runs.
			if (!new LicenseHelper().DoStartupCheck())
				return;
			Application.EnableVisualStyles();
			Application.Run(new MainForm(args.Length > 0 ? args[0] : null));
		}
	}
}
