/*
 * Drives a clock or stopwatch display on a viewport of object_type 13. EntryPoint dispatches on
 * call_event.type: type 1 gathers the viewport's clock resources into a container stored in the
 * viewport's hdata and starts a Windows Forms timer, and type 4 stops and disposes that timer.
 * Types 6 and 8 turn Start, Stop and Reset requests into postwrite_op, which the code after the
 * switch applies to the stopwatch values. On each tick actionPerformed calls AddTimeOut, which
 * picks wall-clock or elapsed time, has SetTime write it into the resources, and returns the next
 * timer delay. Type 1 must run first, because the other paths rely on the viewport and hdata it
 * sets.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace MiveMex
{
internal class WelvirioClockHandler : WelvirioHandler, ActionListener
{
/// <summary>
/// Set by the type 1 event and cleared by type 4; types 4, 6 and 8 and actionPerformed cast it
/// without a null check.
/// </summary>
private WelvirioObject viewport;
/// <summary>
/// Kept so actionPerformed can change the delay of the running timer; EntryPoint declares a local
/// of the same name, which is why setup copies it here explicitly.
/// </summary>
private object timer_object;

/// <summary>
/// The copy carries no viewport or timer, so it has to be set up again through a type 1 event.
/// </summary>
public WelvirioHandler Clone ()
{
return new WelvirioClockHandler ();
}

public void EntryPoint ( WelvirioCallEvent call_event )
{
WelvirioObject hname = null;
WelvirioObject value_sec,value_min,value_hour,sec,min,hour,time_string,timer_state;
// 0 means nothing to do, 1 Start, 2 Stop, 3 Reset; the code after the switch applies it.
int postwrite_op = 0;
WelvirioObject msg = null;
 WelvirioObject timer_start,stop_time,last_stop_time;
 long cur_time;
 object timer_object;
 WelvirioObject timer_out;
 string action,origin;
bool changed;

switch ( call_event.type )
{
case 1:
 viewport = call_event.welvirio_object;

 // Any other object type gets an error and a break, so no container or timer is created.
 if ( viewport.object_type != 13 )
 {
  WelvirioGlobal.ErrorHandler ( "Invalid viewport of the handler.",0,
                            null );
  break;
 }

 value_hour = WelvirioResUtil.obGetTypedResource ( viewport,"ValueHour",
  2,2,false,true );
 value_min = WelvirioResUtil.obGetTypedResource ( viewport,"ValueMin",
  2,2,false,true );
 value_sec = WelvirioResUtil.obGetTypedResource ( viewport,"ValueSec",
  2,2,false,true );
 hour = WelvirioResUtil.obGetTypedResource ( viewport,"Hour",2,
  2,false,true );
 min = WelvirioResUtil.obGetTypedResource ( viewport,"Min",2,
  2,false,true );
 sec = WelvirioResUtil.obGetTypedResource ( viewport,"Sec",2,
  2,false,true );
 time_string = WelvirioResUtil.obGetTypedResource ( viewport,"TimeString",
  2,1,false,true );
 timer_state = WelvirioResUtil.obGetTypedResource ( viewport,"TimerState",
  2,2,false,true );

 // Having no display element at all is only reported; setup still goes on and starts the timer.
 if ( value_hour == null && value_min == null && value_sec == null &&
      hour == null && min == null && sec == null && time_string == null )
  WelvirioGlobal.ErrorHandler ( "No clock elements are found.",
                            2,null );

 // A TimerState resource switches the handler into stopwatch mode. The stopwatch starts stopped
 // (0), with TimerStart and LastStopTime at the current time and StopTime at 0, so the first Start
 // adds the idle gap to StopTime and elapsed time starts at zero.
 if ( timer_state != null )
 {
  ((WelvirioDDataValue)timer_state).value = 0;
  WelvirioMessage.msChange ( timer_state );

  timer_start = new WelvirioDDataValue ( null );
  timer_start.name = "TimerStart";
  stop_time = new WelvirioDDataValue ( null );
  stop_time.name = "StopTime";
  last_stop_time = new WelvirioDDataValue ( null );
  last_stop_time.name = "LastStopTime";

  cur_time = WelvirioCS.CurrentTimeMillis ();
  ((WelvirioDDataValue)timer_start).value = cur_time;
  ((WelvirioDDataValue)stop_time).value = 0;
  ((WelvirioDDataValue)last_stop_time).value = cur_time;
 }
 else
 {
  timer_start = null;
  stop_time = null;
  last_stop_time = null;
 }

 // The timer is stored inside the container so that the type 4 teardown can find it again through
 // hdata.
 timer_out = new WelvirioVector ( WelvirioContainerType.NATIVE_OBJECT,2 );
 timer_out.name = "TimeOut";
 timer_object = WelvirioUtilTimer.CreateTimer ( 10,true,this );
 this.timer_object = timer_object;
 ((WelvirioVector)timer_out).array[0] = timer_object;

 // This container becomes the single store that AddTimeOut, SetTime and the Start/Stop/Reset code
 // look resources up in, so it must be attached to hdata before AddTimeOut runs below.
 hname = WelvirioIHUtil.CreateMessage ( viewport );
 ((WelvirioViewport)viewport).hdata = hname;

 WelvirioResUtil.obSetTypedResourceGen ( hname,"Format",1,
  "Clock",false,false );
 WelvirioResUtil.obSetTypedResourceGen ( hname,"Origin",1,
  viewport.name,false,false );

 if ( value_hour != null )
  ((WelvirioContainer)hname).Add ( value_hour,0,0,null,null );
 if ( value_min != null )
  ((WelvirioContainer)hname).Add ( value_min,0,0,null,null );
 if ( value_sec != null )
  ((WelvirioContainer)hname).Add ( value_sec,0,0,null,null );
 if ( hour != null )
  ((WelvirioContainer)hname).Add ( hour,0,0,null,null );
 if ( min != null )
  ((WelvirioContainer)hname).Add ( min,0,0,null,null );
 if ( sec != null )
  ((WelvirioContainer)hname).Add ( sec,0,0,null,null );
 if ( time_string != null )
  ((WelvirioContainer)hname).Add ( time_string,0,0,null,null );

 if ( timer_state != null )
 {
  ((WelvirioContainer)hname).Add ( timer_state,0,0,null,null );
  ((WelvirioContainer)hname).Add ( timer_start,0,0,null,null );
  ((WelvirioContainer)hname).Add ( stop_time,0,0,null,null );
  ((WelvirioContainer)hname).Add ( last_stop_time,0,0,null,null );
 }

 ((WelvirioContainer)hname).Add ( timer_out,0,0,null,null );

 // Fills the display once without sending an update; the returned delay is not used here.
 AddTimeOut ( viewport,false );

 // AddTimeOut leaves a stopped stopwatch untouched, so this sets its display to 0:0:0.
 if ( timer_state != null )
  SetTime ( viewport,0,0,0,false );

 WelvirioUtilTimer.StartTimer ( timer_object,0,false );
 break;
// Teardown: stops and disposes the timer found through hdata, then detaches the container and the
// viewport.
case 4:
 hname = (WelvirioObject)((WelvirioViewport)viewport).hdata;
 if ( hname != null )
 {
  timer_out =
   (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( hname,"TimeOut",
    4,true,false,false );
  timer_object = ((WelvirioVector)timer_out).array[0];
  WelvirioUtilTimer.StopTimer ( timer_object );
  ((System.Windows.Forms.Timer)timer_object).Dispose ();
  ((WelvirioViewport)viewport).hdata = null;
  viewport = null;
 }
 break;
// Only this case checks viewport for null before reading hdata.
case 5:
 if ( viewport != null )
 {
  hname = (WelvirioObject)((WelvirioViewport)viewport).hdata;
  if ( hname != null )
   WelvirioIHUtil.ProcessAbortButton ( call_event.event_cs,viewport,hname );
 }
 break;
case 6:
 hname = (WelvirioObject)((WelvirioViewport)viewport).hdata;
 if ( hname == null ) break;

 msg = call_event.message;
 action = (string)WelvirioResUtil.obGetTypedResourceGen ( msg,"Action",
  1,true,false,false );
 // Standard actions are handled first; only actions left over reach the Start/Stop/Reset mapping.
 if ( !WelvirioIHUtil.ProcessStandardActions ( action,viewport,hname ) )
 {
  origin = (string)WelvirioResUtil.obGetTypedResourceGen ( msg,"Origin",
   1,true,false,false );

  // Only an Activate action whose Origin is Start, Stop or Reset becomes a command; every other
  // message goes to the parent.
  if ( origin == null || !"Activate".Equals ( action ) )
   WelvirioIHUtil.SendParentMessage ( viewport,msg );
  else if ( origin.Equals ( "Start" ) )
   postwrite_op = 1;
  else if ( origin.Equals ( "Stop" ) )
   postwrite_op = 2;
  else if ( origin.Equals ( "Reset" ) )
   postwrite_op = 3;
  else
   WelvirioIHUtil.SendParentMessage ( viewport,msg );
 }
 break;
case 8:
 hname = (WelvirioObject)((WelvirioViewport)viewport).hdata;
 if ( hname == null )
  WelvirioGlobal.ErrorHandler ( "Can't handle message: setup hierarchy first.",
                            2,null );
 else
 {
  // The event is marked used first and unmarked when the message name matches none of the three
  // commands.
  call_event.used = true;
  if ( "Start".Equals ( call_event.message_name ) )
   postwrite_op = 1;
  else if ( "Stop".Equals ( call_event.message_name ) )
   postwrite_op = 2;
  else if ( "Reset".Equals ( call_event.message_name ) )
   postwrite_op = 3;
  else
   call_event.used = false;
 }
 break;
}

if ( postwrite_op == 0 )
 return;

// Both values exist only in stopwatch mode, so a missing one means a plain clock that cannot take
// these commands.
timer_state = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( hname,
 "TimerState",4,false,false,false );
timer_start = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( hname,
 "TimerStart",4,false,false,false );

if ( timer_state == null || timer_start == null )
{
 // A named message is reported as unused; an action message is passed on to the parent instead.
 if ( call_event.type == 8 )
  call_event.used = false;
 else
  WelvirioIHUtil.SendParentMessage ( viewport,msg );
 return;
}

stop_time = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( hname,"StopTime",
 4,true,false,false );
last_stop_time =
 (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( hname,"LastStopTime",
  4,true,false,false );

// Both lookups are made with true where TimerState and TimerStart used false, and a failure here
// is reported as an error rather than passed on.
if ( stop_time == null || last_stop_time == null )
{
 WelvirioGlobal.ErrorHandler ( "Reset the handler before running if resource names changed!",
                           2,null );
 return;
}
else switch ( postwrite_op )
{
case 1:
 // Start only acts when stopped. StopTime collects all paused time: stopped at 5000 ms and started
 // again at 8000 ms adds 3000 to it.
 if ( ((WelvirioDDataValue)timer_state).value == 0 )
 {
  cur_time = WelvirioCS.CurrentTimeMillis ();
  ((WelvirioDDataValue)stop_time).value += cur_time - ((WelvirioDDataValue) 
                                                  last_stop_time).value;
  ((WelvirioDDataValue)timer_state).value = 1;
  timer_state.obChangeLocalVP ( viewport );
  changed = true;
 }
 else
  changed = false;

 WelvirioIHUtil.UpdateSendMessage ( viewport,hname,"Start",null,
                               changed );
 break;
case 2:
 // Stop only acts when running and records the stop moment for the next Start; changed tells
 // UpdateSendMessage whether the state moved.
 if ( ((WelvirioDDataValue)timer_state).value == 1 )
 {
  cur_time = WelvirioCS.CurrentTimeMillis ();
  ((WelvirioDDataValue)last_stop_time).value = cur_time;
  ((WelvirioDDataValue)timer_state).value = 0;
  timer_state.obChangeLocalVP ( viewport );
  changed = true;
 }
 else
  changed = false;

 WelvirioIHUtil.UpdateSendMessage ( viewport,hname,"Stop",null,
  changed );
 break;
case 3:
 // Reset restarts counting from now without changing TimerState, so a running stopwatch keeps
 // running from zero and a stopped one shows zero until the next Start.
 cur_time = WelvirioCS.CurrentTimeMillis ();
 ((WelvirioDDataValue)timer_start).value = cur_time;
 ((WelvirioDDataValue)last_stop_time).value = cur_time;
 ((WelvirioDDataValue)stop_time).value = 0;

 SetTime ( viewport,0,0,0,true );

 WelvirioIHUtil.UpdateSendMessage ( viewport,hname,"Reset",null,false );
 break;
}

}

/// <summary>
/// Called on each tick and once during setup. It returns the delay before the next tick, and 1000
/// when no container is attached.
/// </summary>
private int AddTimeOut ( WelvirioObject viewport, bool update )
{
WelvirioObject format = (WelvirioObject)((WelvirioViewport)viewport).hdata;
WelvirioObject value_sec,sec,timer_state,timer_start,stop_time;
int delay;
 long time,start,stop,total;
 int h,m,s;

if ( format == null ) return 1000;

time = WelvirioCS.CurrentTimeMillis ();

value_sec = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( format,"ValueSec",
 4,false,false,false );
sec = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( format,"Sec",
 4,false,false,false );
timer_state = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( format,
 "TimerState",4,false,false,false );

 DateTime now = DateTime.Now;
 int hour_num = now.Hour;
 int min_num = now.Minute;
 int sec_num = now.Second;

// With seconds on display it ticks every second; otherwise it waits for the next minute boundary,
// so at 45 seconds the delay is 15000 ms. The delay always follows the wall-clock second, in
// stopwatch mode too.
if ( value_sec != null || sec != null )
 delay = 1000;
else
 delay = (60 - sec_num)*1000;

// With no TimerState the wall-clock time is shown; a stopwatch display changes only while running
// (value 1), and a stopped one keeps its last value.
if ( timer_state == null )
 SetTime ( viewport,hour_num,min_num,sec_num,update );
else if ( ((WelvirioDDataValue)timer_state).value == 1 )
{
 timer_start =
  (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( format,"TimerStart",
   4,true,false,false );
 start = (long)((WelvirioDDataValue)timer_start).value;

 stop_time = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( format,"StopTime",
  4,true,false,false );
 stop = (long)((WelvirioDDataValue)stop_time).value;

 // Elapsed whole seconds exclude paused time. With start 0, stop 5000 and time 3728000: total
 // 3723, h 1, m 2, s 3.
 total = (time - start - stop)/1000;
 h = (int)total/(60*60);
 m = (int)(total - h*60*60)/60;
 s = (int)(total - h*60*60 - m*60);

 SetTime ( viewport,h,m,s,update );
}

return delay;
}

/// <summary>
/// Writes one time into every clock resource found in the container and sends an Update message
/// only if update_draw is set and some value changed.
/// </summary>
internal static void SetTime ( WelvirioObject viewport, int hour_num,
                               int min_num, int sec_num, 
                               bool update_draw )
{
int i;
WelvirioObject resource;
WelvirioObject drawing,time_string;
 string res_name = null;
 double value = 0.0;
bool changed;
 double hour_factor,min_factor,sec_factor;

drawing = (WelvirioObject)((WelvirioViewport)viewport).hdata;
if ( drawing == null ) return;

// Folds the hour onto a 12-hour dial by subtracting 12 once, so 15 becomes 3.
if ( hour_num >= 12 ) hour_num -= 12;

 // These are dial fractions. At 3:30:15 the seconds give 0.25 and the minutes 0.5, and the hour
 // gives (3 + 0.5) / 12, about 0.29, so the hour hand sits between marks.
 sec_factor = (double) sec_num/60.0;
 min_factor = (double) min_num/60.0;
 hour_factor = ((double) hour_num + min_factor)/12.0;

 int total_min_num = min_num;
 int total_sec_num = sec_num;

changed = false;

// The order matters: Hour is handled before Min, and Min before Sec, so an absent unit can be
// folded into the next one before that one is written.
for ( i = 0; i < 6; i++ )
{
switch ( i )
{
case 0:
 res_name = "ValueHour";
 value = hour_factor;
 break;
case 1:
 res_name = "ValueMin";
 value = min_factor;
 break;
case 2:
 res_name = "ValueSec";
 value = sec_factor;
 break;
case 3:
 res_name = "Hour";
 value = hour_num;
 break;
case 4:
 res_name = "Min";
 value = total_min_num;
 break;
case 5:
 res_name = "Sec";
 value = total_sec_num;
 break;
default:
 WelvirioGlobal.ErrorHandler ( "Invalid default case.",0,null );
 break;
}

resource = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( drawing,res_name,
 4,false,false,false );
if ( resource != null )
{
 // Only values that differ are written and marked changed, which keeps redraw messages to real
 // changes.
 if ( ((WelvirioDDataValue)resource).value != value )
 {
  ((WelvirioDDataValue)resource).value = value;
  resource.obChangeLocalVP ( viewport );
  changed = true;
 }
}
else switch ( i )
{
// With no Hour resource, Min shows total minutes, and with no Min, Sec shows total seconds:
// 1:02:03 gives Min 62, or Sec 3723 when Sec is the only one present.
case 3:
 total_min_num += 60 * hour_num;
 break;
case 4:
 total_sec_num += 60 * total_min_num;
 break;
default:
 break;
}
}

time_string = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen ( drawing,
 "TimeString",4,false,false,false );
if ( time_string != null )
{
 // The text uses the folded hour and the plain minute without zero padding, so 15:05 shows as 3:5.
 string string_value = hour_num.ToString ( CultureInfo.InvariantCulture );
 string_value += ":";
 string_value += min_num.ToString ( CultureInfo.InvariantCulture );

 if ( ((WelvirioSDataValue)time_string).value == null ||
      !((WelvirioSDataValue)time_string).value.Equals ( string_value ) )
 {
  ((WelvirioSDataValue)time_string).value = string_value;
  time_string.obChangeLocalVP ( viewport );
  changed = true;
 }
}

if ( changed )
{
 if ( update_draw )
  WelvirioIHUtil.UpdateSendMessage ( viewport,drawing,"Update",null,
                                 true );
}
return;
}

/// <summary>
/// Each tick refreshes the display with update enabled, then reprograms the timer with the delay
/// AddTimeOut returned.
/// </summary>
public void actionPerformed ( object e )
{
int delay;

delay = AddTimeOut ( viewport,true );
WelvirioUtilTimer.SetTimerDelay ( timer_object,delay );
return;
}
}
}
