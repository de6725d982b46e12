// This file has the C# mapping of the exported functions of LaRegLib.dll

using System.Runtime.InteropServices;

[ComVisible(false)]
public class LaRegLib
{
    /// <summary>
    /// Each entry point is bound from LaRegLib.dll on its first call, and the call throws
    /// DllNotFoundException if the DLL cannot be loaded.
    /// </summary>
    [DllImport("LaRegLib.dll", CharSet=CharSet.Unicode)]
    public static extern bool ParseRegNum(string strRegNo, out ushort uLicType, out ushort uQty);

    [DllImport("LaRegLib.dll", CharSet=CharSet.Unicode)]
    public static extern string FormatRegNum(string strRegNo);

    [DllImport("LaRegLib.dll", CharSet=CharSet.Unicode)]
    public static extern string ScrambleRegNum(string strRegNo);

    /// <summary>
    /// Unlike the other three, this one marshals its strings as ANSI.
    /// </summary>
    [DllImport("LaRegLib.dll", CharSet=CharSet.Ansi)]
    public static extern string GetOrderUrl(string strAffNetwork, string strAffId, string strVersion, string strEvalDay);
}
