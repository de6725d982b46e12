using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using FenlaVik.Lambda.GUI;
using Xunit;

namespace FenlaVik.Lambda.Tests
{
	// The licence check runs as written; each test sets the trial's own values (S start day, L last
	// use, N next nag) to reach a branch and puts back what was there before. ChangeFont parses, so
	// the class shares the parser tests' collection.
	[Collection("Parser")]
	public class LicenseTests : IDisposable
	{
		const string c_strKeyTrial = @"SOFTWARE\FenlaVik\Rapid-Pi.Trial";
		static readonly string[] s_arrValues = { "S", "L", "N" };
		readonly object[] m_arrSaved = new object[3];
		string m_strShown;
		Timer m_timer;

		public LicenseTests()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(c_strKeyTrial))
				for (int i = 0; i < 3 && key != null; i++)
					m_arrSaved[i] = key.GetValue(s_arrValues[i]);
		}

		// The values are deleted rather than the key: Mono writes a deleted key's pending values
		// back later.
		public void Dispose()
		{
			if (m_timer != null) m_timer.Dispose();
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(c_strKeyTrial))
				for (int i = 0; i < 3; i++)
					if (m_arrSaved[i] != null) key.SetValue(s_arrValues[i], m_arrSaved[i]);
					else key.DeleteValue(s_arrValues[i], false);
		}

		static void SetTrial(double dStartDays, double dLastDays, double dNagDays)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(c_strKeyTrial))
			{
				key.SetValue("S", DateTime.Today.AddDays(dStartDays).ToString());
				key.SetValue("L", DateTime.Now.AddDays(dLastDays).ToString());
				key.SetValue("N", DateTime.Now.AddDays(dNagDays).ToString());
			}
		}

		static DateTime NextNag()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(c_strKeyTrial))
				return DateTime.Parse((string)key.GetValue("N"));
		}

		// Closes the modal form named strForm with dr when it opens, after act has run on it.
		void CloseWhenShown(string strForm, DialogResult dr, Action<Form> act = null)
		{
			m_timer = new Timer { Interval = 100 };
			m_timer.Tick += (o, e) => {
				foreach (Form f in Application.OpenForms)
					if (f.GetType().Name == strForm && f.Modal)
					{
						m_timer.Stop();
						m_strShown = strForm;
						if (act != null) act(f);
						f.DialogResult = dr;
						return;
					}
			};
			m_timer.Start();
		}

		[Fact]
		public void FreshTrialPassesWithoutNag()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(c_strKeyTrial))
				key.DeleteValue("S", false);
			CloseWhenShown("NagForm", DialogResult.OK);
			LicenseHelper lh = new LicenseHelper();
			Assert.True(lh.DoStartupCheck());
			Assert.Null(m_strShown);
			Assert.False(lh.IsLicensed());
			Assert.InRange(NextNag(), DateTime.Now.AddDays(2).AddMinutes(-1), DateTime.Now.AddDays(2));
		}

		// Day 60 is the last day; past it, or with the last use over a day ahead of the clock, the
		// nag shows and the check fails even when the nag returns OK.
		[Theory]
		[InlineData(-59, 0, false)]
		[InlineData(-60, 0, true)]
		[InlineData(-5, 2, true)]
		public void TrialExpiresAfterDay60OrClockSetBack(double dStartDays, double dLastDays, bool fExpired)
		{
			SetTrial(dStartDays, dLastDays, 1);
			CloseWhenShown("NagForm", DialogResult.OK);
			Assert.Equal(!fExpired, new LicenseHelper().DoStartupCheck());
			Assert.Equal(fExpired ? "NagForm" : null, m_strShown);
		}

		// The user picks "3 days" in the nag; OK moves the next nag to three days from now and
		// passes, closing it otherwise fails and leaves the nag time as it was.
		[Theory]
		[InlineData(DialogResult.OK)]
		[InlineData(DialogResult.Cancel)]
		public void NagTimeShowsNagAndOkSnoozes(DialogResult dr)
		{
			SetTrial(-5, 0, -0.1);
			DateTime nagBefore = NextNag();
			CloseWhenShown("NagForm", dr, f => f.Controls.OfType<ComboBox>().Single().SelectedIndex = 3);
			DateTime now = DateTime.Now;
			Assert.Equal(dr == DialogResult.OK, new LicenseHelper().DoStartupCheck());
			Assert.Equal("NagForm", m_strShown);
			if (dr == DialogResult.OK)
				Assert.InRange(NextNag(), now.AddDays(3).AddSeconds(-1), DateTime.Now.AddDays(3));
			else
				Assert.Equal(nagBefore, NextNag());
		}

		// The nag's licence button starts the licence manager beside the GUI assembly (under Mono a
		// process of mono whose command line names it); the nag stays open and OK still snoozes.
		[Fact]
		public void NagLicenceButtonStartsTheLicenceManager()
		{
			SetTrial(-5, 0, -0.1);
			DialogResult drAfterClick = DialogResult.Abort;
			CloseWhenShown("NagForm", DialogResult.OK, f => {
				f.Controls.OfType<Button>().Single(b => b.Name == "m_btnLicense").PerformClick();
				drAfterClick = f.DialogResult;
			});
			Assert.True(new LicenseHelper().DoStartupCheck());
			Assert.Equal(DialogResult.None, drAfterClick);
			Process[] arrStarted = { };
			for (int i = 0; i < 100 && arrStarted.Length == 0; i++, System.Threading.Thread.Sleep(100))
				arrStarted = Process.GetProcesses().Where(p => {
					try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains("LaLicManager.exe"); }
					catch (IOException) { return false; }
				}).ToArray();
			foreach (Process p in arrStarted)
				p.Kill();
			Assert.NotEmpty(arrStarted);
		}

		[Fact]
		public void OrderUrlCarriesEvalDayAndVersion()
		{
			SetTrial(-5, 0, 1);
			Version ver = typeof(LicenseHelper).Assembly.GetName().Version;
			string strUrl = new LicenseHelper().OrderURL;
			Assert.Contains("evalday=6", strUrl);
			Assert.Contains("ver=" + ver.Major + "." + ver.Minor, strUrl);
		}

		[Fact]
		public void AboutBoxShowsTrialForm()
		{
			SetTrial(-5, 0, 1);
			CloseWhenShown("AboutForm_Trial", DialogResult.OK);
			new LicenseHelper().DoAboutBox("Lambda", "1.0", 7);
			Assert.Equal("AboutForm_Trial", m_strShown);
		}

		// The font chosen in FontForm reaches the layout XML the coordinator hands its renderer;
		// Cancel leaves the font as it was.
		[Theory]
		[InlineData(DialogResult.OK)]
		[InlineData(DialogResult.Cancel)]
		public void ChangeFontReachesTheLayoutXml(DialogResult dr)
		{
			using (Form form = new Form())
			using (EquationEditorCtrl editor = new EquationEditorCtrl())
			{
				EquationCoordinator coordinator = new EquationCoordinator();
				EquationRenderer renderer = new EquationRenderer();
				form.Controls.Add(editor);
				coordinator.EditorControl = editor;
				coordinator.Renderer = renderer;
				coordinator.LoadFromText("x");
				string strFont = editor.Document.FontName == "DejaVu Serif" ? "DejaVu Sans" : "DejaVu Serif";
				XmlElement xelBefore = renderer.RootNodeXml;
				CloseWhenShown("FontForm", dr, f => {
					f.Controls.OfType<ComboBox>().Single().SelectedItem = strFont;
					f.Controls.OfType<NumericUpDown>().Single().Value = 31;
				});
				coordinator.ChangeFont();
				Assert.Equal("FontForm", m_strShown);
				XmlElement xel = renderer.RootNodeXml;
				Assert.Equal(dr == DialogResult.OK ? strFont : xelBefore.GetAttribute("fontName"), xel.GetAttribute("fontName"));
				Assert.Equal(dr == DialogResult.OK ? "31" : xelBefore.GetAttribute("fontSize"), xel.GetAttribute("fontSize"));
			}
		}
	}
}
