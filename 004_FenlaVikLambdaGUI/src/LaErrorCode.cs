/*
 * Lists the error codes the equation components report as negative int values. The unchecked cast
 * lets each hex literal above int.MaxValue wrap into this int-based enum.
 */
using System.Runtime.InteropServices;

namespace FenlaVik.Lambda.GUI
{
    /// <summary>
    /// Error codes reported by the equation components.
    /// </summary>
    [ComVisible(true)]
    public enum LaErrorCode
    {
        Assert				   = unchecked((int)0x80040220),
        Internal			   = unchecked((int)0x80040221),
        WrongVersion		   = unchecked((int)0x80040222),
        CorruptData			   = unchecked((int)0x80040223),
        FontMissing			   = unchecked((int)0x80040224),
        OutOfMemroy			   = unchecked((int)0x8007000E)
    }
}
