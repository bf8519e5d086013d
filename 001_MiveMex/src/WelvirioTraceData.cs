using System;
using System.Collections;		// ArrayList, etc.
using System.Diagnostics;		// Debugger annotatioins.

namespace MiveMex
{
public class WelvirioTraceData
{
  /// <summary>
  /// These are the viewport, widget and event that the trace callback receives.
  /// </summary>
  public WelvirioObject viewport;
  public Object widget;
  public WelvirioEvent welvirio_event;
  public bool trace2;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool busy;
}

} // End of namespace
