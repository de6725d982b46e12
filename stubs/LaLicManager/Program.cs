// Stand-in for LaLicManager.exe, the licence manager of the licence system, where a user enters a
// registration number; that program is not part of this repository. This one says that a licence
// cannot be registered here, then exits: it takes no number and writes nothing.
using System;
using System.Windows.Forms;

namespace LaLicManager
{
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			MessageBox.Show("A licence cannot be registered here.", "Licence manager");
		}
	}
}
