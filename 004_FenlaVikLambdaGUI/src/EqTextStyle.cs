using System;

namespace FenlaVik.Lambda.GUI
{
    /// <summary>
    /// Bitfield-flags for possible styles
    /// </summary>
    [Flags]
    public enum EqTextStyle : byte
    {
        /// <summary>
        /// The values are bits, so Bold | Italic is 3.
        /// </summary>
        None = 0, Bold = 1, Italic = 2
    }
}
