namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// The About box of a licence: adds the licensee's name, company and quantity.
	/// </summary>
	internal class AboutForm_License : AboutFormBase
	{
		public AboutForm_License(VersionInfo vi, LicenseInfo li) : base(vi)
		{
			m_lblLicense.Text = System.String.Format(Resources.GetString("strAbout_License"), li.Name, li.Company, li.Quantity);
		}
	}
}
