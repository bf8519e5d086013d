/*
 * Holds one attribute's type code, data type, level and browse flag, with the fields hidden from
 * debugger variable views.
 */
using System.Diagnostics;

namespace MiveMex
{
/**
 * A helper class to store dynamic object attribute information.
 */
internal class WelvirioAttributeRecord
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal int attr_type;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte attr_data_type;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte level;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool browse;

[DebuggerHidden]
internal WelvirioAttributeRecord( int attr_type_p, int attr_data_type_p,
				  int level_p, bool browse_p )
{
    attr_type = attr_type_p;
    // The cast keeps only the low eight bits in an unchecked context, so 300 becomes 44; level is
    // narrowed the same way.
    attr_data_type = (byte) attr_data_type_p;
    level = (byte) level_p;
    browse = browse_p;
}
}
}
