using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using GCOM = System.Runtime.InteropServices.ComTypes;

namespace FenlaVik.Lambda.GUI
{
[Guid("3F81F302-2E8D-45b0-9C55-92E4A4A80586")]
public class LicenseHelper : IEqLicenseHelper
{
	private const string c_strKey = @"SOFTWARE\FenlaVik\Rapid-Pi";
	private const string c_strKeyTrial = @"SOFTWARE\FenlaVik\Rapid-Pi.Trial";

	// Note: if this number changes is should also change in
	//  LaLicManager.exe's license helper.
	private const int c_nEvalPeriod = 60;

	// Note: if this number changes is should also change in
	//  LaLicManager.exe's license helper.
	private const int c_nInitialNagDelay = 2;


	/// <summary>
	/// Returns false only when the program must exit: trial expired, or the nag closed without OK.
	/// Errors reach HandleUnexpected, which throws rather than returning.
	/// </summary>
	public bool DoStartupCheck()
	{
		// Never fail the startup check because of an error
		//  in this code.
		try
		{
			LicenseInfo li = GetLicenseInfo();
			if (li.LicenseType != LicenseType.Trial)
				return true;

			using (NagForm formNag = new NagForm(li))
			{
				// Evaluation period is over, so show nag and return false,
				//  which will cause program to exit.
				if (li.EvalDay > li.EvalPeriod)
				{
					formNag.ShowDialog();
					return false;
				}

				// In the evaluation period, so check the Next Nag Time, and
				//  if expired show the nag.
				else if (li.NextNagTime < DateTime.Now)
				{
					if (formNag.ShowDialog() == DialogResult.OK)
					{
						// The next nag is set relative to now, and only when the user chose OK.
						SnoozeBy(formNag.SnoozeTime);
						return true;
					}
					else
					{
						return false;
					}
				}
			}
		}
		catch (Exception ex)
		{
			ErrorUtil.HandleUnexpected(ex);
		}

		return true;
	}


	public void DoAboutBox(string strVersionName, string strVersion, int nBuildNum)
	{
		try
		{
			AboutFormBase dialog;

			VersionInfo vi;
			vi = new VersionInfo();
			
			// If this method fails, but doesn't throw an exception.
			//  Then default licensing info (i.e. trial) is returned.
			LicenseInfo li = GetLicenseInfo();

			vi.VersionName = strVersionName;
			vi.Version = strVersion;
			vi.BuildNumber = nBuildNum;

			if (li.LicenseType == LicenseType.Trial)
			{
				dialog = new AboutForm_Trial(vi, li);
			}
			else
			{
				dialog = new AboutForm_License(vi, li);
			}

			dialog.ShowDialog();
		}
		// If any Lambda exceptions are thrown, don't catch them because the expected
		//  user action is to crash and report the crash (the developer might want
		//  to see the trace - if its a bug or uncatchable exception).
		catch (LaException)
		{
			throw;
		}
		catch (Exception ex)
		{
			ErrorUtil.HandleUnexpected(ex);
		}
	}


	/// <summary>
	/// The URL where users should go to order the product. The URL contains the Domain that identifies their activated license.
	/// </summary>
	public string OrderURL
	{
		get
		{
			return URLs.Buy;
		}
	}


	public bool IsLicensed()
	{
		try
		{
			LicenseInfo li = GetLicenseInfo();
			return li.LicenseType != LicenseType.Trial;
		}
		catch (Exception ex)
		{
			ErrorUtil.HandleUnexpected(ex);
		}

		return false;
	}


	/// <summary>
	/// A licence needs both RegNum and Name and a successful parse; the product code is cast
	/// straight to LicenseType. Otherwise the trial values under the current user are read and may
	/// be written.
	/// </summary>
	internal static LicenseInfo GetLicenseInfo()
	{
		RegistryKey hKey = null;
		LicenseInfo li = new LicenseInfo();

		// Try to read license.
		try
		{
			// A missing machine key leaves hKey null, so every read returns its default.
			hKey = Registry.LocalMachine.OpenSubKey(c_strKey);
			li.RegNum = RegReadString(hKey, "RegNum", null);
			li.Name = RegReadString(hKey, "Name", null);
			li.Company = RegReadString(hKey, "Company", "");
		}
		catch (Exception ex)
		{
		}
		finally
		{
			if (hKey != null) hKey.Close();
		}


		// If license read fails, use a trial license.
		ushort numInstallations;
		ushort nProductCode;
		if (li.RegNum != null
			&& li.Name != null
			&& LaRegLib.ParseRegNum(li.RegNum, out nProductCode, out numInstallations))
		{
			li.Quantity = numInstallations;
			li.LicenseType = (LicenseType)nProductCode;
			return li;
		}
		
		// If we get here, we havn't returned a license, because we have no license.
		// So return/create trial information.
		return GetTrialInfo();
	}
	

	internal static void RunLicenseManager()
	{
		string strPath = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
		string strLicMgrEXE = Path.Combine(Path.GetDirectoryName(strPath), "LaLicManager.exe");

		ProcessStartInfo psi;
		psi = new ProcessStartInfo(strLicMgrEXE);

		Process.Start(psi);
	}


	private static LicenseInfo GetTrialInfo()
	{
		LicenseInfo li = new LicenseInfo();
		RegistryKey hKey = null;
		DateTime licDay = new DateTime(0);
		DateTime lastDay = new DateTime(0);
		DateTime nagTime = new DateTime(0);
		string strDay = null;

		li.RegNum = null;
		li.Name = null;
		li.Company = null;
		li.EvalPeriod = c_nEvalPeriod;
		li.LicenseType = LicenseType.Trial;

		try
		{
			try
			{
				// CreateSubKey opens or creates the key; on failure hKey stays null, reads give
				// defaults and writes are skipped.
				hKey = Registry.CurrentUser.CreateSubKey(c_strKeyTrial);
			}
			catch (Exception ex)
			{
			}

			// S is the trial start day, L the last use, N the next nag time. Missing L or N
			// default to now.
			strDay = RegReadString(hKey, "S", null);
			string strLast = RegReadString(hKey, "L", DateTime.Now.ToString());
			string strNag = RegReadString(hKey, "N", DateTime.Now.ToString());

			if (strDay != null)
			{
				try
				{
					licDay = DateTime.Parse(strDay);
					lastDay = DateTime.Parse(strLast);
					nagTime = DateTime.Parse(strNag);
				}
				catch (Exception ex)
				{
					// If any of the above fails, blow it away completely and start over.
					strDay = null;
				}
			}
			
			// A new trial starts today with the first nag after c_nInitialNagDelay (2) days; L is
			// written further down.
			if (strDay == null)
			{
				// Create a new trial license key.
				licDay = DateTime.Today;
				lastDay = DateTime.Now;
				nagTime = DateTime.Now.AddDays(c_nInitialNagDelay);
				RegWriteObject(hKey, "S", licDay);
				RegWriteObject(hKey, "N", nagTime);
			}
			
			// Check the 'last used' date to see if it has been tampered with.
			// Adding a day to the check may never be quite accurate, but we should give
			//  a pretty good guess (only -24 hours).
			if ((DateTime.Now - lastDay).TotalHours < -24)
			{
				// Expire the eval license.
				licDay = DateTime.Now.AddDays(-c_nEvalPeriod - 1);
			}
			

			// If the time is good, update the 'last used' date.
			if (DateTime.Now >= lastDay)
			{
				if (hKey != null) RegWriteObject(hKey, "L", DateTime.Now);
			}
		}
		finally
		{
			if (hKey != null) hKey.Close();
		}

		li.NextNagTime = nagTime;

		// Rounds up and is at least 1. For example, 0.4 days elapsed gives day 1, and 60.5 days
		// gives day 61, which is expired.
		li.EvalDay = Math.Max(1, (int)Math.Ceiling((DateTime.Now - licDay).TotalDays));

		return li;
	}


	private void SnoozeBy(TimeSpan tspanSnooze)
	{
		RegistryKey hKey = null;

		// The snooze is measured from now, not from the previous nag time; write failures are
		// ignored.
		DateTime nagTime = DateTime.Now.Add(tspanSnooze);

		try
		{
			hKey = Registry.CurrentUser.CreateSubKey(c_strKeyTrial);
			RegWriteObject(hKey, "N", nagTime);
		}
		catch (Exception ex)
		{
		}
		finally
		{
			if (hKey != null) hKey.Close();
		}
	}


	/// <summary>
	/// Read a string value from a registry key. Return
	///  a default value if the read fails.
	/// </summary>
	private static string RegReadString(RegistryKey key, string strValue, string strDefault)
	{
		try
		{
			if (key != null)
			{
				return (string)key.GetValue(strValue, strDefault);
			}
		}
		catch (Exception ex)
		{
		}

		return strDefault;
	}
	

	/// <summary>
	/// Attempts to write an object value to a registry key. Failure
	///  is never an error.
	/// </summary>
	private static void RegWriteObject(RegistryKey key, string strValue, object obj)
	{
		try
		{
			if (key != null)
			{
				key.SetValue(strValue, obj);
			}
		}
		catch (Exception ex)
		{
		}
	}
			
}
}
