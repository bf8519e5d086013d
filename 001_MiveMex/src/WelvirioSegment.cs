using System.Windows;
using Microsoft.Win32;
using Debug = System.Diagnostics.Debug;
using StackTrace = System.Diagnostics.StackTrace;

#pragma warning disable 164, 414, 219  //warning CS0164: This label has not been referenced

namespace MiveMex

{
/// <summary>
/// Class WelvirioSegment. Used in polygon Z-sorting code.
/// </summary>
   internal class WelvirioSegment
   {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal WelvirioObject p1; /* first point of a segment */
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal WelvirioObject p2; /* second point of a segment */
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal WelvirioPoint point1; /* xformed point1 */
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal WelvirioPoint point2; /* xformed point2 */
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal WelvirioCube bbox; /* bounding box for this segment */
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal double factor; /* intersection position along the segment:
		   * 0 at point1, 1 at point2. */
	[System.Diagnostics.DebuggerHidden]
	internal WelvirioSegment init()
	{
	  // Reset drops the point references so a pooled segment holds no stale points; the bounding
	  // box object is kept and reset in place, not replaced.
	  this.p1 = null;
	  this.p2 = null;
	  this.point1 = null;
	  this.point2 = null;
	  bbox.init();
	  return this;
	}
	/// <summary>
	/// The box is created once here, because init() and the sorting code write into bbox without
	/// allocating one.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal WelvirioSegment()
	{
	bbox = new WelvirioCube();
	}
   }
}
