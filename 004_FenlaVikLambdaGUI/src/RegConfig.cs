/*
 * Persists a few user settings as named values under one per-user registry key, through typed
 * helpers that swallow every exception. Each get or save opens the key, acts on one value and
 * closes the key again, so nothing is cached between calls. A failure makes a read return the
 * supplied default and silently drops a write.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FenlaVik.Lambda.GUI
{
    internal class RegConfig
    {  
        private static RegistryKey OpenKey()
        {           
            const string strKeyName = "SOFTWARE\\FenlaVik\\Rapid-Pi\\Settings.Net";
            
            // CreateSubKey opens the key or creates it if it is absent, so reads on a fresh
            // profile still get a key and fall back to each value's default.
            return Registry.CurrentUser.CreateSubKey(strKeyName);
        }

        private static int GetInt(string strSetting, int nDefault)
        {
            RegistryKey key = null;
            try
            {
                key = OpenKey();
                // If the stored value is of another type, the cast throws, and the catch then
                // falls through to return nDefault.
                return (int)key.GetValue(strSetting, nDefault);
            }
            catch (Exception) { }
            finally
            {
                // The finally block also runs after the return inside try, so the key is closed on
                // every path.
                if (key != null)
                    key.Close();
            }
            return nDefault;
        }

        private static void SaveInt(string strSetting, int nValue)
        {
            RegistryKey key = null;
            try
            {
                key = OpenKey();
                key.SetValue(strSetting, nValue);
            }
            catch (Exception) { }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        private static string GetStr(string strSetting, string strDefault)
        {
            RegistryKey key = null;
            try
            {
                key = OpenKey();
                return (string)key.GetValue(strSetting, strDefault);
            }
            catch (Exception) { }
            finally
            {
                if (key != null)
                    key.Close();
            }
            return strDefault;
        }

        private static void SaveStr(string strSetting, string strValue)
        {
            RegistryKey key = null;
            try
            {
                key = OpenKey();
                key.SetValue(strSetting, strValue);
            }
            catch (Exception) { }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        public static int ExportImage_FilterIndex
        {
            // The defaults used when a value is unset or unreadable are filter index 0, font Times
            // New Roman and size 12.
            get { return GetInt("ExportImage_FilterIndex", 0); }
            set { SaveInt("ExportImage_FilterIndex", value); }
        }

        public static string EqDefaults_FontName
        {
            get { return GetStr("EqDefaults_FontName", "Times New Roman"); }
            set { SaveStr("EqDefaults_FontName", value); }
        }
        
        public static int EqDefaults_FontSize
        {
            get { return GetInt("EqDefaults_FontSize", 12); }
            set { SaveInt ("EqDefaults_FontSize", value); }
        }
    }
}
