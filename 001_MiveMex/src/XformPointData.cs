using System.Diagnostics;
using System.Security;

namespace MiveMex {
/// <summary>
/// Transformation mapping between the points in two graphical environments.
/// </summary>

internal class XformPointData
{
    /// <summary>
    /// Hidden from debugger variable windows; the fields stay accessible to code in the MiveMex
    /// assembly, since they are internal.
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    internal WelvirioObject reset_array; // Currently active resource array
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    internal bool got_offset_xform; // Got offset_xform
    /// <summary>
    /// Defaults to zero until set.
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    internal int pass_number; // Current pass
}

} // MiveMex namespace
