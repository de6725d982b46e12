namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// The About box of a trial: adds the evaluation day and period.
	/// </summary>
	internal class AboutForm_Trial : AboutFormBase
	{
		public AboutForm_Trial(VersionInfo vi, LicenseInfo li) : base(vi)
		{
			m_lblLicense.Text = System.String.Format(Resources.GetString("strAbout_Trial"), li.EvalDay, li.EvalPeriod);
		}
	}
}
