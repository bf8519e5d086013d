/*
 * Timer action that marks its timer data as locked, stamps it with the current time and processes
 * it only in runtime mode. It then unlocks the data and restarts the timer whenever glPurgeTimer
 * returns false.
 */
using System.Diagnostics;

namespace MiveMex
{
	internal class WelvirioTimerCallback : ActionListener
	{
	  private WelvirioTimerData timer_data;

	  [DebuggerHidden]
	  internal WelvirioTimerCallback(WelvirioTimerData timer_data_p)
	  {
		 timer_data = timer_data_p;
	  }

	  public void  actionPerformed(object e)
	  {
		 timer_data.lock_cs = true;
		 timer_data.time = WelvirioCS.CurrentTimeMillis();

		 if (WelvirioGlobal.run_mode == WelvirioRunMode.WELVIRIO_RUNTIME)
		 {
			WelvirioXScreen.glProcessTimer(timer_data, false);
		 }

		 timer_data.lock_cs = false;

		 if (!WelvirioXScreen.glPurgeTimer(timer_data))
		 {
			 WelvirioXScreen.glStartTimer(timer_data, true);
		 }
	  }
	}
}
