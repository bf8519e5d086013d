/*
 * Wraps a Windows Forms timer so that callers can run an ActionListener callback once or
 * repeatedly while handling the timer only as a plain object. CreateTimer builds the timer with
 * its interval, repeat flag and callback. The start, stop and delay helpers cast the object back,
 * so anything not made by CreateTimer throws InvalidCastException. As with any Windows Forms
 * timer, ticks are raised on the thread running the message loop.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
  /// <summary>
  /// A utility class that interfaces WELVIRIO environment to Timer used to 
  /// schedule function execution at regular interval or after a delay.
  /// </summary>
  /// 
  internal class WelvirioUtilTimer : Timer
  {
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal ActionListener callback;
    private bool repeat;

    private WelvirioUtilTimer( int timeout_p, bool repeat_p, ActionListener callback_p )
    {
      Interval = timeout_p;
      repeat = repeat_p;
      callback = callback_p;
      this.Tick += new EventHandler( TickEventHandler );
    }

    [DebuggerHidden]
    internal static void TickEventHandler( object source, EventArgs e )
    {
      // A one-shot timer stops before its callback runs, so the callback can restart it with
      // StartTimer.
      WelvirioUtilTimer timer = ( WelvirioUtilTimer ) source;
      if( !timer.repeat )
      {  timer.Stop();  }

      // The callback always receives null as its event argument.
      timer.callback.actionPerformed( null );
    }


    ///////////////////////////////////////////////////////////////////////
    //                       PRIVATE UTILITIES                           //
    ///////////////////////////////////////////////////////////////////////

    [DebuggerHidden]
    internal static Timer CreateTimer( int interval, bool repeat, ActionListener callback )
    { return new WelvirioUtilTimer( interval, repeat, callback ); }

    [DebuggerHidden]
    internal static void StartTimer( object timer_object, int delay, bool set_delay )
    {
      WelvirioUtilTimer timer = ( WelvirioUtilTimer ) timer_object;

      // Stopping first makes the countdown restart from the full interval, even if the timer was
      // already running.
      timer.Stop();
      // The interval changes only when set_delay is true, and the Timer setter rejects any delay
      // below 1.
      if( set_delay )
	{  timer.Interval = delay;  }
      timer.Start();
    }

    [DebuggerHidden]
    internal static void StopTimer( object timer_object )
    {
      WelvirioUtilTimer timer = ( WelvirioUtilTimer ) timer_object;
      timer.Stop();
    }

    [DebuggerHidden]
    internal static void SetTimerDelay( object timer_object, int delay )
    {
      WelvirioUtilTimer timer = ( WelvirioUtilTimer ) timer_object;
      timer.Interval = delay;
    }
  }

}
