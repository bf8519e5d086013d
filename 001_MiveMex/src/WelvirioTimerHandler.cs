/*
 * Produces a periodic value on a viewport. On reset, it reads Interval, Value, Low, High, Period,
 * ActiveState and TimerType, pairing each with a default (1, 0, 0, 1, 2, 1, "SawTooth"), adds a
 * TimerState counter, and stores them with a Windows Forms timer in a message object held in the
 * viewport's hdata. Each tick calls actionPerformed, which runs TimerAddTimeOut to advance the
 * counter, compute the waveform value between Low and High, and return the next delay in
 * milliseconds. The viewport and timer_object fields are shared by EntryPoint and the tick
 * callback, and Clone returns a fresh instance so each viewport gets its own. Release stops and
 * disposes the timer and clears hdata.
 */
using System;

namespace MiveMex
{
	class WelvirioTimerHandler : WelvirioHandler, ActionListener
	{
		/// <summary>
		/// Set on reset and cleared on release; the tick callback uses it to find the message.
		/// </summary>
		WelvirioObject viewport;
		/// <summary>
		/// Kept so actionPerformed can change the delay without looking up the TimeOut vector.
		/// </summary>
		Object    timer_object;
		
	    public WelvirioHandler Clone()
	    {
	        return new WelvirioTimerHandler();
	    }

        public void EntryPoint( WelvirioCallEvent call_event )
        {
            switch( call_event.type )
            {
            case WelvirioGlobal.RESET_HANDLER:  
            {
		viewport = call_event.welvirio_object;

		if( viewport.type != WelvirioObject.VIEWPORT )
		{
		    WelvirioGlobal.ErrorHandler( "Invalid viewport of the handler.", 
						      0, null );
		    return;
		}

		WelvirioObject interval_obj, value_obj, low_obj, high_obj, period_obj, 
		        active_state_obj, timer_type_obj, timer_state_obj;

		interval_obj     = WelvirioResUtil.obGetTypedResource( viewport, "Interval", 
						 WelvirioObject.DOUBLE, 
						 WelvirioObject.DOUBLE, false, true );

		value_obj        = WelvirioResUtil.obGetTypedResource( viewport, "Value", 
						 WelvirioObject.DOUBLE, 
						 WelvirioObject.DOUBLE, false, true );

		low_obj          = WelvirioResUtil.obGetTypedResource( viewport, "Low", 
						 WelvirioObject.DOUBLE, 
						 WelvirioObject.DOUBLE, false, true );

		high_obj         = WelvirioResUtil.obGetTypedResource( viewport, "High", 
						 WelvirioObject.DOUBLE, 
						 WelvirioObject.DOUBLE, false, true );

		period_obj       = WelvirioResUtil.obGetTypedResource( viewport, "Period", 
						 WelvirioObject.DOUBLE, 
						 WelvirioObject.DOUBLE, false, true );

		active_state_obj = WelvirioResUtil.obGetTypedResource( viewport, 
						 "ActiveState", WelvirioObject.DOUBLE, 
						 WelvirioObject.DOUBLE, false, true );

		timer_type_obj   = WelvirioResUtil.obGetTypedResource( viewport, 
						 "TimerType", WelvirioObject.DOUBLE, 
						 WelvirioObject.STRING, false, true );

		interval_obj = WelvirioIHUtil.CreateDefaultDObject( interval_obj, 
							 "Interval",    1.0 );
		value_obj    = WelvirioIHUtil.CreateDefaultDObject( value_obj, 
							 "Value",       0.0 );
		low_obj      = WelvirioIHUtil.CreateDefaultDObject( low_obj, 
							 "Low",         0.0 );
		high_obj     = WelvirioIHUtil.CreateDefaultDObject( high_obj, 
							 "High",        1.0 );
		period_obj   = WelvirioIHUtil.CreateDefaultDObject( period_obj, 
							 "Period",      2.0 );
		active_state_obj = WelvirioIHUtil.CreateDefaultDObject( active_state_obj, 
							 "ActiveState", 
							 1.0 );

		timer_type_obj    = WelvirioIHUtil.CreateDefaultSObject( timer_type_obj, 
							 "TimerType", 
						         "SawTooth" );
		// TimerState is always paired with a null existing object and 0.0.
		timer_state_obj  = WelvirioIHUtil.CreateDefaultDObject( null, "TimerState", 
							 0.0 );

		// A one-slot vector named "TimeOut" holds the timer inside the message, which is how
		// RELEASE_HANDLER finds it again.
		WelvirioObject callback_vector = new WelvirioVector( WelvirioContainerType.NATIVE_OBJECT, 1 );

		callback_vector.name = "TimeOut";

                Object timer = WelvirioUtilTimer.CreateTimer( 10, 
							 true, 
							 this );

		timer_object = timer;

		((WelvirioVector)callback_vector).array[0] = timer;

		WelvirioObject message_obj = WelvirioIHUtil.CreateMessage( viewport );

		((WelvirioViewport)viewport).hdata = message_obj;

		WelvirioResUtil.obSetTypedResourceGen( message_obj, "Format", 
			      WelvirioObject.STRING, "Timer", false, false );

		WelvirioResUtil.obSetTypedResourceGen( message_obj, "Origin", 
			      WelvirioObject.STRING, viewport.name, false, false );

		if( interval_obj != null )
		    ((WelvirioContainer)message_obj).Add( interval_obj, 0, 0, null, null ); 

		if( value_obj != null )
		    ((WelvirioContainer)message_obj).Add( value_obj, 0, 0, null, null ); 

		if( low_obj != null )
		    ((WelvirioContainer)message_obj).Add( low_obj, 0, 0, null, null ); 

		if( high_obj != null )
		    ((WelvirioContainer)message_obj).Add( high_obj, 0, 0, null, null ); 

		if( period_obj != null )
		    ((WelvirioContainer)message_obj).Add( period_obj, 0, 0, null, null ); 

		if( active_state_obj != null )
		    ((WelvirioContainer)message_obj).Add( active_state_obj, 0, 0, null, null ); 

		if( timer_type_obj != null )
		    ((WelvirioContainer)message_obj).Add( timer_type_obj, 0, 0, null, null ); 

		if( timer_state_obj != null )
		    ((WelvirioContainer)message_obj).Add( timer_state_obj, 0, 0, null, null ); 

		if( callback_vector != null )
		    ((WelvirioContainer)message_obj).Add( callback_vector, 0, 0, null, null ); 

		// Runs one step before the timer starts, without an Update message, moving TimerState from
		// 0 to 1 and computing the first Value.
		TimerAddTimeOut( viewport, false );

		WelvirioUtilTimer.StartTimer( timer, 0, false );

                break;
            }

            case WelvirioGlobal.RELEASE_HANDLER:
            {
		WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;

		if( message_obj == null )
		    break;

		WelvirioObject callback_vector=(WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( 
			     message_obj, "TimeOut", 4, true, false, 
			     false ); 

		// The timer is stopped before being disposed as a Windows Forms timer.
		Object timer = ((WelvirioVector)callback_vector).array[0];

		WelvirioUtilTimer.StopTimer( timer );
		((System.Windows.Forms.Timer)timer).Dispose();

		((WelvirioViewport)viewport).hdata = null;
		viewport = null;

                break;
            }

            case WelvirioGlobal.RECEIVE_MESSAGE:

		// This handler consumes no messages; each one is passed to the parent.
		WelvirioIHUtil.SendParentMessage( viewport, call_event.message );

                break;
	    }
        }

	/// <summary>
	/// Advances the timer one step and returns the next delay in milliseconds; it returns 1000 when
	/// hdata is null, when any resource is missing, or on an invalid period.
	/// </summary>
	private int TimerAddTimeOut( WelvirioObject viewport, bool update )
	{
		WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;

		if( message_obj == null )
		    return 1000;

		WelvirioObject interval_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( 
					 message_obj, "Interval", 4, 
					 true /* mandatory */, false, false ); 

		WelvirioObject value_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( 
				      message_obj,"Value", 4,
				      true /* mandatory */, false, false );

		WelvirioObject low_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( 
				    message_obj, "Low", 4, 
				    true /* mandatory */, false, false ); 

		WelvirioObject high_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( 
				     message_obj, "High", 4, 
				     true/* mandatory */, false, false ); 

		WelvirioObject period_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
				       message_obj, "Period", 4,
				       true/* mandatory */, false, false ); 

		WelvirioObject active_state_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
				       message_obj, "ActiveState", 
				       4,
				       true/* mandatory */, false, false ); 

		WelvirioObject timer_type_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
				       message_obj, "TimerType", 
				       4,
				       true/* mandatory */, false, false ); 

		WelvirioObject timer_state_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
				       message_obj, "TimerState", 
				       4, 
				       true /* mandatory */, false, false ); 

		if( interval_obj == null || value_obj == null || low_obj == null || 
		    high_obj == null || period_obj == null || 
		    active_state_obj == null || timer_type_obj == null || 
		    timer_state_obj == null )

		    return 1000;

		// display_setup_done chooses the xf_value form over the plain value for each resource.
		double interval  = interval_obj.display_setup_done ? 
	                            ((WelvirioDDataValue)interval_obj).xf_value :
	                            ((WelvirioDDataValue)interval_obj).value;

		double low       = low_obj.display_setup_done ? ((WelvirioDDataValue)low_obj).xf_value : 
	                                          ((WelvirioDDataValue)low_obj).value;

		double high      = high_obj.display_setup_done ? ((WelvirioDDataValue)high_obj).xf_value :
	                                          ((WelvirioDDataValue)high_obj).value;

		int period       = (int)( period_obj.display_setup_done ? 
		                           ((WelvirioDDataValue)period_obj).xf_value :
	                                   ((WelvirioDDataValue)period_obj).value );

		double active_state=active_state_obj.display_setup_done ? 
			            ((WelvirioDDataValue)active_state_obj).xf_value :
	                            ((WelvirioDDataValue)active_state_obj).value;

		String timer_type= timer_type_obj.display_setup_done ? 
			           ((WelvirioSDataValue)timer_type_obj).xf_value :
	                           ((WelvirioSDataValue)timer_type_obj).value;

		// The counter is read from its plain value, never from xf_value.
		int timer_state  = (int)((WelvirioDDataValue)timer_state_obj).value;

		// A negative Interval is clamped to 0, which gives a 0 ms delay.
		interval = ( interval < 0.0 ) ? 0.0 : interval;

		// Enabled when the absolute ActiveState exceeds 0.5: -1 enables, 0.3 does not.
		bool is_enabled  = ( active_state >= 0 ? active_state: -active_state ) > 
				                               0.5;

		// Period is truncated to an int before this floor; 2.9 becomes 2.
		if( period < 2 )
		    period = 2;

		// The counter advances before wrapping. With Period 4, Circular cycles 1, 2, 0 while every
		// other type cycles 1, 2, 3, 0.
		timer_state += 1;

	        // String == compares contents, so any type other than the named ones falls through to
	        // the SawTooth formula.
	        if( timer_type == "Circular" )
	        {
		    if( timer_state >= period - 1 )
		        timer_state = 0;
	        }

	        else if( period > 0 && timer_state >= period )
                    timer_state = 0;

		double value = 0.0;

		if( is_enabled )
		{
		    if( timer_type == "Sine" )
		    {
			if( period == 0 )
			{
			    WelvirioGlobal.ErrorHandler( "Invalid period.", 2, null );
			    return 1000; 
			}

			// Cosine wave from Low to High: with Low 0, High 1, Period 4, state 0 gives 0, state 1
			// gives 0.5 and state 2 gives 1.
			value = ( high + low ) / 2.0 - ( high - low ) / 2.0 * 
				Math.Cos( 2.0*Math.PI*timer_state / period );
		    }

		    else if( timer_type == "Increment2" || 
			     timer_type == "Triangle" )
		    {
			double ip_2 = period / 2.0;

			if( ip_2 == 0.0 )
			{
			    WelvirioGlobal.ErrorHandler( "Invalid period.", 2, null );
			    return 1000; 
			}

			// Rises for the first half-period, then falls back. With Low 0, High 10, Period 4,
			// states 1, 2, 3, 0 give 5, 10, 5, 0.
			if( timer_state < ip_2 )
			    value = low + ( high-low ) * timer_state / ip_2;

			else
			    value = 2 * high - ( low + ( high-low ) * 
							     timer_state / ip_2 );
		    }

		    else // SawTooth case
		    {
			if( period-1 == 0 )
			{
			    WelvirioGlobal.ErrorHandler( "Invalid period.", 2, null );
			    return 1000; 
			}

			// Linear ramp reaching High at state period-1. With Low 0, High 3, Period 4, states 1,
			// 2, 3, 0 give 1, 2, 3, 0.
			value = low + ( high-low ) * timer_state / ( period-1 );
		    }
		}
	
		((WelvirioDDataValue)timer_state_obj).value = timer_state;

		if( is_enabled )
		{
		    ((WelvirioDDataValue)value_obj).value = value;
		    // Value is written and applied only when enabled; the Update message goes out only on
		    // ticks, where update is true.
		    value_obj.obChangeLocalVP( viewport );

		    if( update )
			WelvirioIHUtil.UpdateSendMessage( viewport, message_obj, 
					     "Update", null, true );
		}

		// Converts seconds to rounded milliseconds: 1.0 gives 1000, 0.25 gives 250, 0.0004 gives
		// 0.
		return (int)( interval * 1000 + 0.5 );
	}

	/// <summary>
	/// Each tick recomputes the value and resets the delay, so an Interval change takes effect at
	/// the next tick.
	/// </summary>
	public void actionPerformed( Object e )
	{
	    int delay = TimerAddTimeOut( viewport, true );

	    WelvirioUtilTimer.SetTimerDelay( timer_object, delay );
	}
    }
}
