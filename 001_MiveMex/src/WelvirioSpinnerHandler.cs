/*
 * Drives a spinner viewport through one message object kept in the viewport's hdata. On reset, it
 * collects the Value, range, step, key and wrap resources and attaches them to that message,
 * adding an optional Slider and default steps when Increment or PageIncrement are absent. The
 * other events read that same message back, so RESET_HANDLER has to run first; until it has, they
 * do nothing, and TRANSLATE_MESSAGE also reports an error. Increase and Decrease transport
 * messages are handed to the slider handler's increase logic. SyncSpinnerValues copies the value
 * between spinner and slider in whichever direction the caller asks, and messages that are not
 * consumed are passed to the parent.
 */
using WelvirioSliderHandler = MiveMex.WelvirioNSliderHandler;
//  A handler for WelvirioSpinner object used to adjust a data value over a given range.
//  Used in conjunction with WelvirioSlider.

using System;


namespace MiveMex
{
    class WelvirioSpinnerHandler : WelvirioHandler
    {
	/// <summary>
	/// Returns the same instance rather than a copy; the class has no fields, so all per-viewport
	/// state lives in each viewport's hdata.
	/// </summary>
	public WelvirioHandler Clone()
	{
	    return this;
	}

        /// <summary>
        /// Dispatches on call_event.type; the viewport is always taken from the event, not stored.
        /// </summary>
        public void EntryPoint( WelvirioCallEvent call_event )
        {
	    WelvirioObject viewport = call_event.welvirio_object;

            switch( call_event.type )
            {
            case WelvirioGlobal.RESET_HANDLER:  
            {
		// Setup only proceeds on a viewport; any other object is reported at level 0 and hdata is
		// left untouched.
		if( viewport.type != WelvirioObject.VIEWPORT )
		{
		    WelvirioGlobal.ErrorHandler( "Invalid viewport of the handler.", 0, null );
		    return;
		}

		WelvirioObject value_obj = WelvirioResUtil.obGetTypedResource( viewport,
				      "Value", WelvirioObject.DOUBLE, WelvirioObject.DOUBLE,
				      true, true );

		WelvirioObject data_obj;

		// The message gets a hard link named "Value" rather than value_obj itself; a missing Value
		// is the only resource absence reported here (level 2), and setup continues without it.
		if( value_obj != null )
    		    data_obj = WelvirioResourceReference.obCreateHardLink( 
				value_obj, "Value", null );
		else
		{
		    WelvirioGlobal.ErrorHandler( 
				"No Value resource in WelvirioSpinner handler.", 2, null );
		    data_obj = null;
		}

		WelvirioObject min_value_obj = WelvirioResUtil.obGetTypedResource( viewport,
					  "MinValue", WelvirioObject.DOUBLE, 
					  WelvirioObject.DOUBLE, false, true );

		WelvirioObject max_value_obj = WelvirioResUtil.obGetTypedResource( viewport,
					  "MaxValue", WelvirioObject.DOUBLE, 
					  WelvirioObject.DOUBLE, false, true );

		WelvirioObject increment_obj = WelvirioResUtil.obGetTypedResource( viewport,
					  "Increment", WelvirioObject.DOUBLE, 
					  WelvirioObject.DOUBLE, false, true );
		// With no Increment resource, a standalone value of 1.0 with no parent is created so the
		// message still carries a step.
		if( increment_obj == null )
		{
		    increment_obj = new WelvirioDDataValue( (WelvirioObject)null );

		    increment_obj.name = "Increment";
		    ((WelvirioDDataValue)increment_obj).value =  1.0;
		}

		WelvirioObject page_increment_obj = WelvirioResUtil.obGetTypedResource( viewport,
					       "PageIncrement", WelvirioObject.DOUBLE, 
					       WelvirioObject.DOUBLE, false, true );
		// Same fallback for the page step, with a default of 10.0.
		if( page_increment_obj == null )
		{
		    page_increment_obj = new WelvirioDDataValue( (WelvirioObject)null );

		    page_increment_obj.name = "PageIncrement";
		    ((WelvirioDDataValue)page_increment_obj).value =  10.0;
		}

		WelvirioObject increase_keys_obj = WelvirioResUtil.obGetTypedResource( viewport,
					      "IncreaseKeys", WelvirioObject.DOUBLE, 
					      WelvirioObject.STRING, false, true );

		WelvirioObject decrease_keys_obj = WelvirioResUtil.obGetTypedResource( viewport,
					      "DecreaseKeys", WelvirioObject.DOUBLE, 
					      WelvirioObject.STRING, false, true );

		WelvirioObject wrap_obj = WelvirioResUtil.obGetTypedResource( viewport, "Wrap", 
					  WelvirioObject.DOUBLE, WelvirioObject.DOUBLE, 
					  false, true );

		// Slider is optional; when present it is attached to the message so SyncSpinnerValues can
		// later find it by the name "Slider".
		WelvirioObject slider_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( 
					  viewport, "Slider", 4, 
					  false, false, false ); 

		// This message object is what every other case reads back from hdata.
		WelvirioObject message_obj = WelvirioIHUtil.CreateMessage( viewport );

		((WelvirioViewport)viewport).hdata = message_obj;

		WelvirioResUtil.obSetTypedResourceGen( message_obj, "Format", 
			      WelvirioObject.STRING, "Spinner", false, false );

		WelvirioResUtil.obSetTypedResourceGen( message_obj, "Origin", 
			      WelvirioObject.STRING, viewport.name, false, false );

		WelvirioResUtil.obSetTypedResourceGen( message_obj, "Action", 
			      WelvirioObject.STRING, "Activate", false, false );

		// Only resources that were found or defaulted are attached, so later mandatory lookups on
		// the message can fail if Value or Slider was missing at reset.
		if( data_obj != null )
		    ((WelvirioContainer)message_obj).Add( data_obj, 0, 0, null, null ); 

		if( min_value_obj != null )
		    ((WelvirioContainer)message_obj).Add( min_value_obj, 0, 0, null, null );

		if( max_value_obj != null )
		    ((WelvirioContainer)message_obj).Add( max_value_obj, 0, 0, null, null );

		if( increment_obj != null )
		    ((WelvirioContainer)message_obj).Add( increment_obj, 0, 0, null, null );

		if( page_increment_obj != null )
		    ((WelvirioContainer)message_obj).Add( page_increment_obj, 0, 0, null, null );

		if( increase_keys_obj != null )
		    ((WelvirioContainer)message_obj).Add( increase_keys_obj, 0, 0, null, null );

		if( decrease_keys_obj != null )
		    ((WelvirioContainer)message_obj).Add( decrease_keys_obj, 0, 0, null, null );

		if( wrap_obj != null )
		    ((WelvirioContainer)message_obj).Add( wrap_obj, 0, 0, null, null );

		if( slider_obj != null ) 
		    ((WelvirioContainer)message_obj).Add( slider_obj, 0, 0, null, null ); // for Sync

                break;
            }

            case WelvirioGlobal.POST_DRAW:
            {
	        WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
	        if( message_obj == null )
		    break;

		// After drawing, pushes the spinner value into the slider; the lookup is not mandatory, so
		// a spinner without a slider stays silent.
		SyncSpinnerValues( message_obj, true, false );

                break;
            }

            case WelvirioGlobal.PRE_TRAVERSE:

		// Clear max_priority so that handlers of the parent object 
		// may process this message. Otherwise, as long as this handler
		// exists, no other handlers would get this message
		((WelvirioViewport)viewport).handler.setup_valid = false;

                break;

            case WelvirioGlobal.RELEASE_HANDLER:

		// Message object is part of viewport's hierarchy and will be 
		// deallocated by the viewport
		((WelvirioViewport)viewport).hdata = null;

                break;

            case WelvirioGlobal.PROCESS_ACTION:
            {
		// The PROCESS_ACTION case returns from EntryPoint after its inner switch in every path.
		if( viewport == null )
		    break;

		WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;

		if( message_obj == null )
		    break;

		switch( call_event.event_cs.getID() )
		{
		case WelvirioCallbackNames.ABORT_ID:

		    // is_visible must be set for an abort to be handled here.
		    if( !viewport.is_visible )
			break;

		    // When disabled, the abort is ignored; visibility is checked first, so invisible
		    // spinners never reach this test.
		    if( WelvirioIHUtil.IsDisabled( message_obj ) )
			return;

		    WelvirioIHUtil.ProcessAbortButton( call_event.event_cs, viewport, 
						  message_obj );

		    break;

		case WelvirioCallbackNames.VALUE_CHANGED_ID:

		    // VALUE_CHANGED_ID callback is sent directly to slider hierarchy

		    WelvirioSliderHandler.ProcessBindings( viewport, message_obj, 
						      call_event.event_cs );

		    break;
	        }

                return;
            }

            case WelvirioGlobal.RECEIVE_MESSAGE:
            {
		WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;

		if( message_obj == null )
		    break;

		WelvirioObject message = call_event.message;
		// Action and SubAction are both fetched as mandatory; SubAction is read only in the slider
		// "Update" branch.
		String action     = (String) WelvirioResUtil.obGetTypedResourceGen( 
				    message, "Action", WelvirioObject.STRING, 
				    true /* mandatory */, false, false );
		String sub_action = (String) WelvirioResUtil.obGetTypedResourceGen( 
				    message, "SubAction", WelvirioObject.STRING, 
				    true /* mandatory */, false, false );


		// A standard action ends handling here, which also skips the retransmission to the parent
		// at the end of this case.
		if( WelvirioIHUtil.ProcessStandardActions( action, viewport, 
				      	      message_obj ) )
		    break;

		// A disabled spinner swallows every non-standard message without retransmitting it.
		if( WelvirioIHUtil.IsDisabled( message_obj ) )
		    return;

		bool re_transmit = true;

		String origin = (String)WelvirioResUtil.obGetTypedResourceGen( 
			message, "Origin", WelvirioObject.STRING, 
			true /* mandatory */, false, false );

		if( origin != null )
		{
		    if( origin.Equals( "TextInput" ) )
		    {
		        // Typed input that activates or changes the value is copied spinner-to-slider
		        // before the update message goes out, and the message is not passed to the parent.
		        if( action.Equals( "Activate" ) || 
			    action.Equals( "ValueChanged" ) )
		        {
			    SyncSpinnerValues( message_obj, true, false );

			    WelvirioIHUtil.UpdateSendMessage( viewport, message_obj,
					 action, origin, false );
			    return;
		        }
		    }

		    else if( origin.Equals( "Slider" ) )
		    {
			// Update is a transition message from the slider

			if( action.Equals( "ValueChanged" ) )
			{
		            // A slider value change is copied slider-to-spinner; the lookup is mandatory,
		            // so a missing slider is reported, and the update message is forced.
		            SyncSpinnerValues( message_obj, false, true ); // mandatory
			    WelvirioIHUtil.UpdateSendMessage( viewport, message_obj,
					 action, origin, true ); // forced update

			    return;
			} 

			else if( action.Equals( "Update" ) && 
				 sub_action.Equals( "Motion" ) )
			{
		            SyncSpinnerValues( message_obj, false, true ); // mandatory
			    // For slider motion, sub_action ("Motion") is passed in the position origin takes
			    // in the other calls.
			    WelvirioIHUtil.UpdateSendMessage( viewport, message_obj,
					 action, sub_action, true ); // forced update

			    return;
			} 

			else if( action.Equals( "RepeatStart" ) || 
				 action.Equals( "RepeatEnd" ) )
			{
			    // Repeat start and end are forwarded without syncing, since they carry no new
			    // value.
			    WelvirioIHUtil.UpdateSendMessage( viewport, message_obj,
					 action, origin, false );
			    return;
			}
		    }

		    else if( action.Equals("Activate") )
		    {
			// For other origins, an Activate that maps to an origin action sends that action and
			// stops.
			String action_cs = WelvirioHUtil.GetOriginAction( origin, false );

			if( action_cs != null )
			{
			    WelvirioIHUtil.SendActionMessage( ((WelvirioViewport)viewport).handler, null,
	                                 action_cs, null, null, null, null );
			    return;
			}

			// Otherwise the message goes to the parent only if ProcessStandardOrigins did not
			// handle it.
			re_transmit = !WelvirioIHUtil.ProcessStandardOrigins( action,
					  origin, viewport, message_obj );
		    }
		}

		// Reached when origin is null, when a TextInput or Slider message has an unmatched action,
		// or when another origin's action is not Activate.
		if( re_transmit )
		    WelvirioIHUtil.SendParentMessage( viewport, message );
		
                break;
            }

            case WelvirioGlobal.TRANSLATE_MESSAGE:
            {
	        WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
	        if( message_obj == null )
		{
		    WelvirioGlobal.ErrorHandler( 
			      "Can't handle message: setup hierarchy first.", 2, null );
		    break;
		}

		double direction;
		bool page_increment;

		// Use transport messages (virtual actions) Increase, Decrease,
		// PageIncrease, and PageDecrease to increment and decrement value.
		if( call_event.message_name.Equals( "Increase" ) )
		{
		    direction = 1.0;
		    page_increment = false;
		}

		else if( call_event.message_name.Equals( "Decrease" ) )
		{
		    direction = -1.0;
		    page_increment = false;
		}

		else if( call_event.message_name.Equals( "PageIncrease" ) )
		{
		    direction = 1.0;
		    page_increment = true;
		}

		else if( call_event.message_name.Equals( "PageDecrease" ) )
		{
		    direction = -1.0;
		    page_increment = true;
		}

		else
		    return;

		// The step is delegated to the slider handler with this spinner's message object, whose
		// resources were attached in RESET_HANDLER.
		WelvirioSliderHandler.ProcessIncreaseAction( viewport, message_obj, 
			'n', direction, page_increment, true, 
			call_event.message_name, false, 0.0 );

		// Marks the transport message as consumed.
		call_event.used = true;

		break;
            }
	    }

	}


	/// <summary>
	/// direction true copies spinner to slider, false copies slider to spinner; is_mandatory
	/// controls only whether a missing Slider is reported.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal static void SyncSpinnerValues( WelvirioObject message_obj, 
					       bool direction, bool is_mandatory )
	{
	    WelvirioObject slider_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( 
				   message_obj, "Slider", 4, 
				   is_mandatory, false, false );

	    if( slider_obj == null )
	    {
		if( is_mandatory )
		    WelvirioGlobal.ErrorHandler( 
			 "Reset the handler before running if resource names changed!", 2, null );

		return;
	    }

	    WelvirioObject s_value_obj, value_obj;

	    // s_value_obj is the spinner's hard-linked Value on the message; value_obj is the slider's
	    // own Value.
	    s_value_obj = WelvirioResUtil.obGetTypedResource( message_obj, "Value",
                          WelvirioObject.DOUBLE, WelvirioObject.DOUBLE, true, true );

	    value_obj = WelvirioResUtil.obGetTypedResource( slider_obj, "Value",
                        WelvirioObject.DOUBLE, WelvirioObject.DOUBLE, true, true ); 

	    if( value_obj == null || s_value_obj == null )
	    {
		WelvirioGlobal.ErrorHandler( 
			   "Reset the handler before running if resource names changed!", 2, null );
		return;
	    }


	    // Nothing is written when the values already match, so no change notice or redraw follows.
	    // Example: spinner 5, slider 3, direction false sets the spinner to 3 and calls msChange.
	    if( ((WelvirioDDataValue)s_value_obj).value != 
		((WelvirioDDataValue)value_obj).value )
	    {
		if( !direction ) // Slider to spinner
		{
		    ((WelvirioDDataValue)s_value_obj).value = 
						((WelvirioDDataValue)value_obj).value;
		    WelvirioMessage.msChange( s_value_obj );
		}

		else // Spinner to slider
		{
		    ((WelvirioDDataValue)value_obj).value = 
						((WelvirioDDataValue)s_value_obj).value;

		    // After the slider value is written, the change is applied to the slider viewport and
		    // it is redrawn so the thumb moves.
		    value_obj.obChangeLocalVP( slider_obj );
		    
		    ((WelvirioViewport)slider_obj).vpUpdateDraw();
		}
	    }
        }
    }
}
