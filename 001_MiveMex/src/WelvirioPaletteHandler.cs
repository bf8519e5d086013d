/*
 * Handles palette input for a viewport. On setup it builds a dynamic message container holding the
 * palette object, pick point, state and selection references and stores it in the viewport's
 * hdata; cleanup drops it. Mouse events read that container back, grab or release the slider, and
 * call ProcessPaletteSelection, which picks the palette element under the cursor and sends
 * Activate on a click or ValueChanged during motion. Incoming messages go through the standard
 * action and origin handling, and any message still unhandled is passed to the parent. Event and
 * message handling return at once while hdata is null.
 */
using WelvirioSliderHandler = MiveMex.WelvirioNSliderHandler;
using System;

namespace MiveMex
{
    /** @cond INTERNAL */
    // Palette handler.
    internal class WelvirioPaletteHandler: WelvirioHandler
    {
	/// <summary>
	/// Returns this same instance, not a copy, so every holder of the clone shares one handler.
	/// </summary>
	public WelvirioHandler Clone()
	{
	    return(WelvirioHandler)this;
	}
	    
	public void EntryPoint(WelvirioCallEvent call_event)
	{
	    WelvirioObject viewport = call_event.welvirio_object;

	    switch(call_event.type)
	    {
	    case 1:   // Viewport setup
		// Only objects of type 13 are accepted; any other object reports an error, and no dynamic
		// data is created for it.
		if(viewport.object_type != 13)
		{
		    WelvirioGlobal.ErrorHandler("Invalid viewport of the handler.",0,null);
		    return;
		}
		
		WelvirioObject palette_obj;
		WelvirioObject active_state;
		WelvirioObject disable_motion;
		
		palette_obj = WelvirioResUtil.obGetTypedResource(viewport,
			"PaletteObject",0,
			0,true,true);

		// Without a PaletteObject resource, setup stops here and hdata is not assigned in this
		// call.
		if(palette_obj == null)
		    return;
	    
		active_state = WelvirioResUtil.obGetTypedResource(viewport,
			"ActiveState",2,
			2,false, true);

		disable_motion = WelvirioResUtil.obGetTypedResource(viewport,
			"DisableMotion",2,
			2, false, true);

		// State starts at 0, and the motion case does no picking while State is 0.
		WelvirioObject state = new WelvirioDDataValue( 0 );
		state.name = "State";
		    
		WelvirioSDataValue selected_name = new WelvirioSDataValue((string)null);
		selected_name.name = "SelectedName";
		// The two hard links are created with SelectedRefName and LastSelectedRefName as their
		// last arguments, the names ProcessPaletteSelection later looks up.
		WelvirioObject selected_ref =
		    WelvirioResourceReference.obCreateHardLink(selected_name,
			"SelectedObject",
			"SelectedRefName");

		WelvirioObject last_selected_ref = 
                   WelvirioResourceReference.obCreateHardLink(null,
			"LastSelectedObject",
			"LastSelectedRefName");
	    
		// dyn_data is stored in hdata before it is filled; it is the same object, so the resources
		// added below are visible through hdata.
		WelvirioObject dyn_data = WelvirioIHUtil.CreateMessage(viewport);
		((WelvirioViewport)viewport).hdata = dyn_data;
                            
		// The rest of the resources must be present in any dynamic message
		WelvirioResUtil.obSetTypedResourceGen(dyn_data,"Format",
			1,"Palette",false, false);

		// So it can be reported through the
		// ActionOrigin resource by the handler.
		WelvirioResUtil.obSetTypedResourceGen(dyn_data,
			"Origin",1, 
			viewport.name, false, false);

		WelvirioGDataValue pick = new WelvirioGDataValue( (WelvirioObject) null );
		pick.name = "Pick";
            
		if(palette_obj != null)
		    ((WelvirioContainer)dyn_data).Add(palette_obj,0,0,null,null);

		if(active_state != null)
		    ((WelvirioContainer)dyn_data).Add(active_state,0,0,null,null);

		if(disable_motion != null)
		    ((WelvirioContainer)dyn_data).Add(disable_motion,0,0,null,null);

		if(state != null)
		    ((WelvirioContainer)dyn_data).Add(state,0,0,null,null);

		if(pick != null)
		    ((WelvirioContainer)dyn_data).Add(pick,0,0,null,null);

		if(last_selected_ref != null)
		    ((WelvirioContainer)dyn_data).Add(last_selected_ref,0,0,null,null);

		if(selected_name != null)
		    ((WelvirioContainer)dyn_data).Add(selected_name,0,0,null,null);

		if(selected_ref != null)
		    ((WelvirioContainer)dyn_data).Add(selected_ref,0,0,null,null);
		break;

	    case 4:   // Cleanup
		((WelvirioViewport)viewport).hdata = null;
		break;

	    case 5:   // Event callback
		if(viewport == null)
		    return;

		// dyn_data, state and disable_motion are declared in case 1 but share the scope of the
		// whole switch block, so this case and the later ones reuse them and must assign them
		// before use.
		dyn_data = (WelvirioObject) ((WelvirioViewport)viewport).hdata;
		
		if(dyn_data == null)
		    return;

		int event_type = call_event.event_cs.getID();
		switch(event_type)
		{
		case 9:   // Mouse down
		    if(viewport.hi_active)
		    {
			if(WelvirioIHUtil.IsDisabled(dyn_data))
			    return;

			// Buttons 2 and 3 abort through ProcessAbortButton. Button 1 grabs the slider unless
			// DisableMotion exists and is nonzero, and makes a selection in either case. Other
			// buttons do nothing.
			switch(WelvirioXScreen.GetButton(call_event.event_cs))
			{
			case 2:
			case 3:
			    WelvirioIHUtil.ProcessAbortButton
				(call_event.event_cs, viewport, dyn_data);
			    break;

			case 1:
			    disable_motion = (WelvirioObject)
				WelvirioResUtil.obGetTypedResourceGen
				    (dyn_data, "DisableMotion",
				     4,
				     false, false, false);
			    
			    if(disable_motion == null ||
			       ((WelvirioDDataValue)disable_motion).value == 0)
			    {
				WelvirioSliderHandler.SliderGrab(viewport, dyn_data);
			    }
			    
			    ProcessPaletteSelection(call_event,
						    dyn_data, false);
			    break;
			}
		    }
		    break;

		case 3:   // Mouse up
		    WelvirioSliderHandler.SliderUngrab(viewport, dyn_data);
		    break;

		// Event 10 releases the slider only for button 1; any other button returns without action.
		case 10:
		    int button = WelvirioXScreen.GetButton(call_event.event_cs);

		    if(button != 1)
			return;

		    WelvirioSliderHandler.SliderUngrab(viewport, dyn_data);
		    break;

		case 8:   // Motion
		case 999:
		    if(viewport.hi_active)
		    {
			// Motion picks only while State exists and is nonzero. It passes motion = true, so
			// picking the same element again sends nothing.
			state = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(dyn_data, 
				"State", 4,
				true, false, false);
			    
			if(state == null || ((WelvirioDDataValue)state).value == 0)
			    break;
			

			if(WelvirioIHUtil.IsDisabled(dyn_data))
			    return;
		
			ProcessPaletteSelection(call_event, dyn_data, true);
		    }
		    break;
		default:
		    break;
		} // switch(event.getID())
		break;

	    case 6:
		dyn_data = (WelvirioObject) ((WelvirioViewport)viewport).hdata;
		if(dyn_data == null)
		    return;

		WelvirioObject message_obj = call_event.message;

		String action = (string) WelvirioResUtil.obGetTypedResourceGen(message_obj,
			"Action", 1,
			true, false, false);

		// Standard actions are tried first. If none applies and the handler is enabled, standard
		// origins are tried, and only a message neither of them handles is forwarded to the
		// parent.
		if( ! WelvirioIHUtil.ProcessStandardActions(action, viewport, dyn_data))
		{
		    if(WelvirioIHUtil.IsDisabled(dyn_data))
			return;

		    String origin =  (string) WelvirioResUtil.obGetTypedResourceGen(message_obj,
			    "Origin", 1,
			     true, false, false);
		
		    if( ! WelvirioIHUtil.ProcessStandardOrigins(action, origin,
			    viewport, dyn_data))
			WelvirioIHUtil.SendParentMessage(viewport, message_obj);
		} // if standard action
		break;
	    default:
	    break;
	    } // switch(call_event.type)
	    return;
	} // EntryPoint()

	/// <summary>
	/// message_obj receives the viewport's dynamic data container from EntryPoint; PaletteObject,
	/// Pick and both reference resources are read from it.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal void ProcessPaletteSelection(WelvirioCallEvent call_event, 
			WelvirioObject message_obj, bool motion)
	{
	    WelvirioCube pick_rect;
	    WelvirioObject viewport = call_event.welvirio_object;

	    WelvirioObject palette_obj = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(message_obj,
			"PaletteObject", 
			4,
			true, false, false);

	    // Pick could be a WelvirioGDataValue, or an expression, so don't need to
	    // check the type.
	    WelvirioObject pick = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(message_obj,
			   "Pick",
			   4,
			   true, false, false);

	    // Stops if either resource is missing. Otherwise the cursor X and Y from the event's
	    // MouseEventArgs become the pick point, and that point is copied into xf_value as well.
	    if(palette_obj == null || pick == null)
	    {
		WelvirioGlobal.ErrorHandler(
		    "Reset the handler before running if resource names changed!",
		  2, null);
		return;
	    }

	    ((WelvirioGDataValue)pick).value.x = ((System.Windows.Forms.MouseEventArgs)
			call_event.event_cs.event_args).X;

	    ((WelvirioGDataValue)pick).value.y = ((System.Windows.Forms.MouseEventArgs)
			call_event.event_cs.event_args).Y;
	    
	    ((WelvirioGDataValue)pick).xf_value.CopyFrom(((WelvirioGDataValue)pick).value);

	    WelvirioObject selection = null;

	    int pick_radius;

	    pick_rect = (WelvirioCube)WelvirioUtil.GetCacheObject(2);
	    
	    // Widens the pick radius until a selection is found, in steps of 1 up to 10 and then 1 +
	    // radius/10. That gives 0 to 10, 12, 14, ..., 20, 23, 26, ... up to 93, thirty tries in
	    // all; the next step, 103, ends the loop, so the smallest radius that hits wins.
	    for(pick_radius = 0; pick_radius <= 100;
		pick_radius += 1 + pick_radius/10)
	    {
		WelvirioUtil.GetPickRectangle(pick, pick_rect, pick_radius);
		
		selection = WelvirioUtil.obCreateSelection(palette_obj,pick_rect,
			call_event.event_viewport);
		
		if(selection != null)
		    break;
	    }
	    
	    // The rectangle goes back to the cache under the same number it was taken with, whether or
	    // not anything was found.
	    if(pick_rect != null)
	    {
		WelvirioUtil.FreeCacheObject(pick_rect,2);
		pick_rect = null;
	    }
	    
	    if(selection == null)
		return;

	    // Only the first element of the selection array is used.
	    WelvirioObject sel_obj = (WelvirioObject) ((WelvirioDynArray)selection).array[0];

	    WelvirioObject selected_name = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(message_obj, 
			"SelectedRefName",
			4,
			true, false, false);

	     WelvirioObject last_selected_name = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(message_obj, 
			"LastSelectedRefName",
			4,
			true, false, false);

	    if(selected_name == null || last_selected_name == null)
	    {
		WelvirioGlobal.ErrorHandler(
		    "Reset the handler before running if resource names changed!",
		  2, null);
		return;
	    }
	    
	    ((WelvirioResourceReference)selected_name).object_cs = sel_obj;
	    WelvirioResUtil.obSetTypedResourceGen(message_obj, "SelectedName", 1,
		sel_obj.name, false, false);


	    // In motion, a pick equal to the last selected element returns without sending anything or
	    // updating the last selection. A click always sends Activate, even when the same element
	    // is picked again.
	    if(motion)
	    {
		// Avoid generating "ValueChanged" when in motion, unless the new
		// value is actually different from the last_selected_value.

		if( ((WelvirioResourceReference)selected_name).object_cs ==
		    ((WelvirioResourceReference)last_selected_name).object_cs)
		    return;

		WelvirioIHUtil.UpdateSendMessage(viewport, message_obj,
		  "ValueChanged", "Motion", false);
	    }
	    else
		WelvirioIHUtil.UpdateSendMessage(viewport, message_obj,  "Activate", "Click",false);
	
	    // Remember the current selection. Update only after the message was sent.
	    ((WelvirioResourceReference)last_selected_name).object_cs = sel_obj;

	} // ProcessPaletteSelection()
    } // class WelvirioPaletteHandler
    /** @endcond */
} // namespace
