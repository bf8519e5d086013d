/*
 * Holds a plain record of pan values: a current value, slider size, two increments, a pan
 * distance, visible and sample ranges and an inversion flag.
 */
using System.Diagnostics;

namespace MiveMex
{
public class WelvirioPanInfo
{
/// <summary>
/// @GMSummary Pan limit information
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double value;
/// <summary>
/// Each field is hidden from debugger variable views, and the class has no methods, so code
/// elsewhere in the assembly reads and writes these fields directly.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double slider_size;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double page_increment;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double increment;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double pan_distance;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double vis_min;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double vis_max;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double samples_min;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal double samples_max;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool inversed;
} // WelvirioPanInfo

} // MiveMex
