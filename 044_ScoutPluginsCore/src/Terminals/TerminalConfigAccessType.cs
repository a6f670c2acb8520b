using System;

namespace Scout.Plugins.Core.Terminals
{
    /// <summary>
    /// These are bit flags: Any (31) is all five roles combined, and AdministratorOwner is 8 | 16 =
    /// 24.
    /// </summary>
    [Flags]
    public enum TerminalConfigAccessType : byte
    {
        Unknown        = 00,
        Reader         = 01,
        Member         = 02,
        Editor         = 04,
        Owner          = 08,
        Administrator  = 16,
        Any            = 31, //Reader + Member + Editor + Owner + Administrator
        AdministratorOwner = 24, //Owner + Administrator
        /// <summary>
        /// NotChange (32) sits above every role bit, so it never overlaps a real access
        /// combination.
        /// </summary>
        NotChange      = 32,
        /// <summary>
        /// Configuration both ways; a bit of its own above the role bits, like NotChange. Terminals
        /// added in the manager without a chosen access get it.
        /// </summary>
        BIDirectional  = 64
    }
}
