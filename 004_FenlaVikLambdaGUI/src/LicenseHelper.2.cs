/*
 * Declares the license and version records and the license-type flags; sequential layout keeps the
 * struct fields in their declared order when marshalled.
 */
using System;
using System.Runtime.InteropServices;

namespace FenlaVik.Lambda.GUI
{
    [StructLayout(LayoutKind.Sequential)]
    struct LicenseInfo
    {
        public string Name;
        public string Company;
        public string RegNum;
        public LicenseType LicenseType;
        public int Quantity;
        public int EvalDay;
        public int EvalPeriod;
        public DateTime NextNagTime;
    }

    [Flags]
    enum LicenseType : ushort
    {
        /// <summary>
        /// Trial sets no bit, so a license equals Trial only when every flag is clear; each other
        /// member is a single bit, with bit 3 for AcademicBit.
        /// </summary>
        Trial = 0x0000,
        Student = 0x0001 << 0,
        HomeOffice = 0x0001 << 1,
        Volume = 0x0001 << 2,
        Promotional = 0x0001 << 4,
        AcademicBit = 0x0001 << 3
    }

    /// <summary>
    /// Structure for passing version info
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct VersionInfo
    {
        public string VersionName;
        public string Version;
        public int BuildNumber;
    }
}
