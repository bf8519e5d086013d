/*
 * Plain data holder for a timer's state: a Windows Forms timer, an interval, an object, a long
 * time value and a flag, with no behavior of its own and every field hidden from debugger
 * browsing.
 */
using System.Windows;
using Microsoft.Win32;
using Debug = System.Diagnostics.Debug;
using StackTrace = System.Diagnostics.StackTrace;

#pragma warning disable 164, 414, 219  //warning CS0164: This label has not been referenced

namespace MiveMex

{
/// <summary>
/// Class WelvirioTimerData. Used in WELVIRIO timer management code.
/// </summary>
   internal class WelvirioTimerData
   {
	/// <summary>
	/// Holds the Windows Forms timer object itself, not a numeric identifier.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal System.Windows.Forms.Timer timer_id;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal int interval;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal WelvirioObject xform_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal long time;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal bool lock_cs;
	/// <summary>
	/// Leaves every field at its default (null, zero or false) until other code sets it.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal WelvirioTimerData()
	{
	}
   }
}
