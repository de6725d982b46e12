/*
 * Supplies the product's fixed web addresses and builds a personalised order URL. Buy combines the
 * license's evaluation day, the assembly's major.minor version and optional affiliate values from
 * the machine-wide registry, then passes them to LaRegLib.GetOrderUrl.
 */
using Microsoft.Win32;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenlaVik.Lambda.GUI
{
    [ComVisible(false)]
    public class URLs
    {
        public static string Prices
        {
            get
            {
                return "http://www.eqeditor.example/pricing.aspx";
            }
        }

        public static string Home
        {
            get
            {
                return "http://www.eqeditor.example/";
            }
        }

        public static string Support
        {
            get
            {
                return "http://www.eqeditor.example/support.aspx";
            }
        }

        public static string LicenseConditions
        {
            get
            {
                return "http://www.eqeditor.example/LicConditions.aspx";
            }
        }

        public static string Buy
        {
            get
            {
                const string strKeyName = "SOFTWARE\\FenlaVik\\Rapid-Pi";

                LicenseInfo lic = LicenseHelper.GetLicenseInfo();

                // determine the eval days remaining
                string strEvalDays;
                // Only a trial license sends its evaluation day; every other license type sends
                // "0".
                if (lic.LicenseType == LicenseType.Trial)
                    strEvalDays = lic.EvalDay.ToString();
                else
                    strEvalDays = "0";

                // get version
                var ver = Assembly.GetExecutingAssembly().GetName().Version;
                string strVersion = ver.Major.ToString() + "." + ver.Minor.ToString();

                // read affiliate info from registry
                string strAffNetwork = "";
                string strAffID = "";
                // A missing key leaves both affiliate strings empty, and registry errors are
                // swallowed so the URL is still built.
                try
                {
                    var reg = Registry.LocalMachine.OpenSubKey(strKeyName);
                    if (reg != null)
                    {
                        // GetValue returns null for an absent value, so either string may reach
                        // GetOrderUrl as null rather than empty.
                        strAffID = (string)reg.GetValue("AffId");
                        strAffNetwork = (string)reg.GetValue("AffNetwork");
                        reg.Close();
                    }
                }
                catch (Exception) { }

                return LaRegLib.GetOrderUrl(strAffNetwork, strAffID, strVersion, strEvalDays);
            }
        }
    }
}
