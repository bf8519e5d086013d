/*
 * Turns mouse input, key bindings and action messages on a viewport into changes of a rotary
 * value. On CALLBACK_INIT it collects the viewport's named resources into a new hdata message
 * stored on the viewport. Every later event reads its configuration back from that hdata by name,
 * so a renamed resource takes effect only after reinitialising. A button-1 press, or motion while
 * State is 1.0, calls SetKnobValueFromEvent. That method turns the pick into an angle around a
 * center, maps the angle onto the StartAngle to EndAngle range as a fraction from 0 to 1, and
 * either writes it to the value or pages toward it. Grabbing, repeat timers, centering and
 * increase actions go to the slider handler's static methods.
 */
using WelvirioSliderHandler = MiveMex.WelvirioNSliderHandler;
using WelvirioObjectCS = MiveMex.WelvirioEvent;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MiveMex
{
/*----------------------------------------------------------------------
* This class is used as a prototype for handler objects that
* provide interactive behavior.
*
* To attach this handler to an object, call WelvirioObject.SetCallback(),
* and pass an instance of this class as an argument. SetCallbcak()
* makes a copy of the handler.
*
* Note: a class used as a prototype for handler objects doesn't have
* to be derived from WelvirioHandler: what matters is that it has a method
* with the same signature as WelvirioHandler.EntryPoint, i.e.:
*
* void EntryPoint(WelvirioCallEvent call_event);
*/
  internal class WelvirioKnobHandler : WelvirioHandler
  {
    /* Clone this handler, and return the new handler object. This function is called
     * when the handler is attached to a new viewport by SetCallback. The implementation of
     * this method must make an independent copy of the handler object, so this instance
     * of a handler and the new one can have different internal data members.
     */
    public WelvirioHandler Clone()
    {
      // Returns this same instance. The class has no fields of its own, and all per-viewport state
      // is kept in each viewport's hdata.
      return this;
    }

    /* Entry point for this handler object. This function is assigned to a viewport by
     * WelvirioObject.SetCallback.    It is automatically called by the viewport in response
     * to events, such as mouse motion and clicking. The current viewport
     * is passed in the call_event argument. Referenced events have types defined in the
     * WelvirioEventsE enumeration.
     */
    public void EntryPoint(WelvirioCallEvent call_event)
    {
      // Each branch below casts this object to WelvirioViewport to reach its hdata.
      WelvirioObject viewport = call_event.welvirio_object;

      switch(call_event.type)
      {
        case WelvirioEventsE.CALLBACK_INIT: // SetCallback called for this handler
          // Only a viewport can host the handler. Otherwise hdata is never created, and the RESET,
          // EVENT and ACTIVATE cases exit early on its null value.
          if(viewport.object_type != WelvirioObject.VIEWPORT)
          {
            WelvirioGlobal.ErrorHandler("Invalid viewport of the handler.");
            break;
          }

          // Each lookup fetches a named resource of the viewport with a given role and data type.
          // Geometry resources such as Center use GEOM_XR with GDATA_POINT, and numeric ones use
          // DDATA_XR with DDATA_POINT.
          WelvirioObject center = WelvirioResUtil.obGetTypedResource(viewport, "Center",
                              (int)WelvirioRole.GEOM_XR, WelvirioObject.GDATA_POINT, false, true);
          WelvirioObject start_angle = WelvirioResUtil.obGetTypedResource(viewport, "StartAngle",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);
          WelvirioObject end_angle = WelvirioResUtil.obGetTypedResource(viewport, "EndAngle",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);
          WelvirioObject rotate_angle = WelvirioResUtil.obGetTypedResource(viewport, "RotateAngle",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);

          WelvirioObject value_param = WelvirioResUtil.obGetTypedResource(viewport, "ValueParam",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);
          // The fifth argument is true only when ValueParam was not found, so the Value lookup
          // runs differently depending on whether an indirect parameter exists.
          WelvirioObject value = WelvirioResUtil.obGetTypedResource(viewport, "Value",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, value_param == null,
                              true);

          WelvirioObject plane =
                       WelvirioResUtil.obGetTypedResource(viewport, "Plane",
                              (int)WelvirioRole.GEOM_XR, WelvirioObject.GDATA_POINT, false, true);
          WelvirioObject active_area =
                       WelvirioResUtil.obGetTypedResource(viewport, "ActiveArea",
                              (int)WelvirioRole.GEOM_XR, WelvirioObject.GDATA_POINT, false, true);

        /* Need these two to implement Tab-key motion. */
          WelvirioObject increment = WelvirioResUtil.obGetTypedResource(viewport, "Increment",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);
          WelvirioObject page_increment = WelvirioResUtil.obGetTypedResource(viewport, "PageIncrement",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);

        /* Increase/decrease keys. */
          WelvirioObject increase_keys = WelvirioResUtil.obGetTypedResource(viewport, "IncreaseKeys",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.STRING, false, true);
          WelvirioObject decrease_keys = WelvirioResUtil.obGetTypedResource(viewport, "DecreaseKeys",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.STRING, false, true);

          WelvirioObject wrap = WelvirioResUtil.obGetTypedResource(viewport, "Wrap",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);

          WelvirioObject granularity = WelvirioResUtil.obGetTypedResource(viewport, "Granularity",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);
          // A Granularity of exactly 0, or of 1 or more, is kept. Any other value, such as 0.5 or
          // -2, is reported at debug level and dropped, so it never reaches hdata.
          if(granularity != null && ((WelvirioDDataValue)granularity).value != 0.0 &&
              ((WelvirioDDataValue)granularity).value < 1.0)
          {
            WelvirioGlobal.ErrorHandler("Invalid granularity.", WelvirioMessage.DEBUG);
            granularity = null;
          }

          WelvirioObject disable_motion = WelvirioResUtil.obGetTypedResource(viewport,
                       "DisableMotion", (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false,
                       true);
          WelvirioObject increment_on_click =

            WelvirioResUtil.obGetTypedResource(viewport, "IncrementOnClick",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);

        /* Need this for repeat timing */
          WelvirioObject repeat_timeout = null, repeat_interval = null;
          WelvirioObject active_element = null;
          // RepeatTimeout, RepeatInterval and ActiveElement are looked up only when
          // IncrementOnClick exists, because only the click-paging path uses them.
          if(increment_on_click != null)
          {
            repeat_timeout =
               WelvirioResUtil.obGetTypedResource(viewport, "RepeatTimeout",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);
            repeat_interval =
               WelvirioResUtil.obGetTypedResource(viewport, "RepeatInterval",
                              (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);

            active_element =
               WelvirioResUtil.obGetTypedResource(viewport, "ActiveElement",
                              (int)WelvirioRole.GEOM_XR, WelvirioObject.GDATA_POINT, false, true);
            // ActiveElement must be drawable, because SetKnobValueFromEvent hit-tests it with a
            // selection message.
            if(active_element != null && active_element.obj_flags < WelvirioObjectFlag.DRAWABLE)
            {
              WelvirioGlobal.ErrorHandler("Non-drawable ActiveElement object.", WelvirioMessage.DEBUG);
              active_element = null;
            }
          }

          WelvirioObject active_state_obj = WelvirioResUtil.obGetTypedResource(viewport,
                       "ActiveState", (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false,
                       true);
          // State is created fresh at 0.0 on each init. Mouse motion changes the value only while
          // State reads exactly 1.0, and click paging sets it to SHIFT.
          WelvirioObject state_obj = new WelvirioDDataValue(0.0);
          state_obj.name = "State";

          WelvirioObject stateless    = WelvirioResUtil.obGetTypedResource(viewport, "Stateless",
                         (int)WelvirioRole.DDATA_XR, WelvirioObject.DDATA_POINT, false, true);
          /* default for knob is stateless = true */

          WelvirioObject last_value_obj = new WelvirioDDataValue((WelvirioObject)null);
          // ValueLast and ValueChange belong to the handler. On each direct set,
          // SetKnobValueFromEvent stores the new fraction in ValueLast and the difference from the
          // previous fraction in ValueChange.
          last_value_obj.name = "ValueLast";

          WelvirioObject change_obj     = new WelvirioDDataValue((WelvirioObject)null);
          change_obj.name = "ValueChange";

          // Plane and ActiveArea go through obPolygon before being stored. Later, Plane is cast to
          // WelvirioPolygon for its normal and depth projection, and ActiveArea is used for a
          // point-in-polygon test.
          plane = WelvirioIHUtil.obPolygon(plane, "Plane");
          active_area = WelvirioIHUtil.obPolygon(active_area, "ActiveArea");

          // A non-drawable Center is discarded. The knob then pivots on the middle of the
          // viewport's screen instead of the middle of the Center's bounds.
          if(center != null && center.obj_flags < WelvirioObjectFlag.DRAWABLE)
            center = null;


        /* Value parameter that is to be changed. If 'ValueParam' is not specified,
         * use 'Value' directly. Create a hard link with a resource in the submodel to
         * enable indirect selection of the value to change.
         */
          if(value_param != null && value == null)
            value =(value_param.a030b != null && ((WelvirioXform)value_param.a030b).type == WelvirioXform.CONVERSION_XFORM) ?
                      ((WelvirioXform)value_param.a030b).obj6 : value_param;

          // If neither Value nor ValueParam gave an object, a standalone Value is created, so
          // hdata always has an entry under "Value" for SetKnobValueFromEvent to find.
          if(value == null)
          {
            value = new WelvirioDDataValue((WelvirioObject)null);
            value.name = "Value";
          }

          // The hard link, not value itself, is what gets added to hdata.
          WelvirioObject value_hlink= WelvirioResourceReference.obCreateHardLink(value, "Value", null);

        // Create the HData message for this handler
          WelvirioObject hdata = WelvirioIHUtil.CreateMessage(viewport);
          ((WelvirioViewport)viewport).hdata = hdata;

          // The message is tagged with a Format of "Knob" and an Origin equal to the viewport's
          // name.
          WelvirioResUtil.obSetTypedResourceGen(hdata, "Format", WelvirioObject.STRING, "Knob",
                                             false, false);
          WelvirioResUtil.obSetTypedResourceGen(hdata, "Origin", WelvirioObject.STRING,
                            viewport.name, false, false);
          // Only resources that were found are added. Lookups that fail later fall back to
          // defaults: StartAngle 0, EndAngle 360, no ActiveArea test, and the viewport center in
          // place of Center.
          if(value_param != null)
            ((WelvirioContainer)hdata).Add(value_param);

          if(value_hlink != null)
            ((WelvirioContainer)hdata).Add(value_hlink);

          if(start_angle != null)
            ((WelvirioContainer)hdata).Add(start_angle);

          if(end_angle != null)
            ((WelvirioContainer)hdata).Add(end_angle);

          if(rotate_angle != null)
            ((WelvirioContainer)hdata).Add(rotate_angle);

          if(center != null)
            ((WelvirioContainer)hdata).Add(center);

          // state_obj, last_value_obj and change_obj were created just above, so all three are
          // always added.
          if(state_obj != null)
            ((WelvirioContainer)hdata).Add(state_obj);

          if(increment != null)
            ((WelvirioContainer)hdata).Add(increment);

          if(page_increment != null)
            ((WelvirioContainer)hdata).Add(page_increment);

          if(increase_keys != null)
            ((WelvirioContainer)hdata).Add(increase_keys);

          if(decrease_keys != null)
            ((WelvirioContainer)hdata).Add(decrease_keys);

          if(wrap != null)
            ((WelvirioContainer)hdata).Add(wrap);

          if(granularity != null)
            ((WelvirioContainer)hdata).Add(granularity);

          if(disable_motion != null)
            ((WelvirioContainer)hdata).Add(disable_motion);

          if(increment_on_click != null)
            ((WelvirioContainer)hdata).Add(increment_on_click);

          if(repeat_timeout != null)
            ((WelvirioContainer)hdata).Add(repeat_timeout);

          if(repeat_interval != null)
            ((WelvirioContainer)hdata).Add(repeat_interval);

          if(active_element != null)
            ((WelvirioContainer)hdata).Add(active_element);

          if(active_state_obj != null)
            ((WelvirioContainer)hdata).Add(active_state_obj);

          if(plane != null)
            ((WelvirioContainer)hdata).Add(plane);

          if(active_area != null)
            ((WelvirioContainer)hdata).Add(active_area);

          if(stateless != null)
            ((WelvirioContainer)hdata).Add(stateless);

          if(last_value_obj != null)
            ((WelvirioContainer)hdata).Add(last_value_obj);

          if(change_obj != null)
            ((WelvirioContainer)hdata).Add(change_obj);

          break; /* CALLBACK_INIT */

      case WelvirioEventsE.CALLBACK_RESET:
        // A reset before a successful init has nothing to act on.
        if(((WelvirioViewport)viewport).hdata == null)
          break;

        // When the viewport's a004a flag is set and IsStateless returns nonzero for hdata, the
        // knob is recentred through CenterSlider.
        if(viewport.a004a &&
           WelvirioIHUtil.IsStateless((WelvirioObject)((WelvirioViewport)viewport).hdata) != 0)
          WelvirioSliderHandler.CenterSlider(viewport, false, 0);

        break;

      case WelvirioEventsE.CALLBACK_DESTROY:

        ((WelvirioViewport)viewport).hdata = null;
        // hdata is cleared first so that later event, action and activate calls exit early. Both
        // timers are then stopped so that no repeat or centering tick runs for this viewport.
        WelvirioSliderHandler.StopSliderRepeatTimer(viewport);
        WelvirioSliderHandler.StopCenterSliderTimer(viewport);
        break; /* CALLBACK_DESTROY */

// The following 3 cases are called only if external events are being intercepted
//   for this pick object
      case WelvirioEventsE.CALLBACK_EVENT:
      {
        if(viewport == null)
          break;

        // This reuses the hdata variable declared in the CALLBACK_INIT section, which C# allows
        // because all switch sections share one scope. It is assigned here before use.
        hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
        if(hdata == null)
          break;

        WelvirioObjectCS event_cs = call_event.event_cs;

        switch(event_cs.getID())
        {
          case WelvirioObjectCS.MOUSE_DOWN:
            if(viewport.is_visible == false)
              break;

            if(WelvirioIHUtil.IsDisabled(hdata))
              return;

            // Buttons 2 and 3 abort the interaction. Only button 1 changes the value, and any
            // other button number does nothing.
            switch(WelvirioXScreen.GetButton(event_cs))
            {
              case 2: case 3:
                WelvirioIHUtil.ProcessAbortButton(event_cs, viewport, hdata);
                return;

              case 1:
                // The pick point is borrowed from the object cache and returned below. Its z
                // starts at 0 and may be replaced by a projection onto Plane.
                WelvirioPoint pick = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioCTypeE.POINT);
                pick.x = ((MouseEventArgs)event_cs.event_args).X;
                pick.y = ((MouseEventArgs)event_cs.event_args).Y;
                pick.z = 0;

                WelvirioObject disable_mtn_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata,
                               "DisableMotion", 4, false, false, false);
                // Only the integer part of DisableMotion counts. For example, 0.5 truncates to 0,
                // so motion stays enabled.
                bool motion_disabled = (disable_mtn_ref != null &&
                             ((int)((WelvirioDDataValue)disable_mtn_ref).value != 0)) ?
                            true : false;

                WelvirioObject inc_click_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata,
                       "IncrementOnClick", 4, false, false, false);
                // IncrementOnClick is also truncated to an int. Any nonzero result switches
                // SetKnobValueFromEvent from setting the value to paging toward the click.
                int click_increment = inc_click_ref != null ?
                                (int)((WelvirioDDataValue)inc_click_ref).value : 0;

                // The slider is grabbed unless motion is disabled and there is no click increment.
                // The click still sets the value in either case.
                if(!motion_disabled || click_increment != 0)
                  WelvirioSliderHandler.SliderGrab(viewport, hdata);

              /* Set value for the single-click motion */
                int set_value_result =
                SetKnobValueFromEvent(viewport, pick, click_increment);

                // A "Click" message is sent only when SetKnobValueFromEvent returns CHANGE.
                if(set_value_result == WelvirioSliderHandler.CHANGE)
                     WelvirioSliderHandler.SendSliderMessage(viewport, "Click");

                if(pick != null)
                {
                  WelvirioUtil.FreeCacheObject(pick, WelvirioCTypeE.POINT);
                  pick = null;
                }
                break;
            }
            break;

          case WelvirioObjectCS.MOUSE_UP:
            // Release with any button ungrabs, but leaving the viewport ungrabs only while button
            // 1 is reported.
            WelvirioSliderHandler.SliderUngrab(viewport, hdata);
            break;

          case WelvirioObjectCS.MOUSE_EXIT:
            if(WelvirioXScreen.GetButton(event_cs) != 1)
              break;
            WelvirioSliderHandler.SliderUngrab(viewport, hdata);
            break;

          case WelvirioObjectCS.MOUSE_MOTION:
          case WelvirioObjectCS.MOUSE_SHIFT:
          {
            if(viewport.is_visible == false)
              break;

            // Dragging updates the value only while State is exactly 1.0. The initial 0.0, and the
            // SHIFT set after click paging, both cause motion to be ignored.
            WelvirioObject sh_state = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "State",
                            4, true, false, false);
            if(sh_state == null || ((WelvirioDDataValue)sh_state).value != 1.0)
              break;

            if(WelvirioIHUtil.IsDisabled(hdata))
              return;

            WelvirioPoint pick = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioCTypeE.POINT);
            pick.x = ((MouseEventArgs)event_cs.event_args).X;
            pick.y = ((MouseEventArgs)event_cs.event_args).Y;
            pick.z = 0;

            // The click increment passed here is 0, so dragging always sets the value directly and
            // never pages.
            if(SetKnobValueFromEvent(viewport, pick, 0) ==WelvirioSliderHandler.CHANGE)
              WelvirioSliderHandler.SendSliderMessage(viewport, "Motion");

            if(pick != null)
            {
              WelvirioUtil.FreeCacheObject(pick, WelvirioCTypeE.POINT);
              pick = null;
            }
            break;
          }

          // Events with ID 12 are passed, together with hdata, to the slider's ProcessBindings.
          case 12:
            WelvirioSliderHandler.ProcessBindings(viewport, hdata, event_cs);
            break;
         } /* switch(call_event.event_cs.getID()) */

         break;
      } /* WelvirioEvents.CALLBACK_EVENT */

      case WelvirioEventsE.CALLBACK_ACTION: // 'Action' message has been received for this hierarchy

        // Unlike the other cases, an action on an uninitialised handler is reported at debug
        // level.
        hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
        if(hdata == null)
        {
          WelvirioGlobal.ErrorHandler("Can't handle message: setup hierarchy first.", WelvirioMessage.DEBUG);
          return;
        }

        /* Process increases and decreases: this works even if motion is disabled
         * or slider handler is stateless.
         */
        double increment_step;
        bool page = false;
        String message_name = call_event.message_name;
        // The message name selects a step of +1 or -1 and whether to page. For example,
        // "PageDecrease" gives a step of -1 with page set. Any other name leaves the case without
        // setting call_event.used.
        if(message_name.Equals("Increase"))
        {
          increment_step = 1;
        }
        else if(message_name.Equals("Decrease"))
        {
          increment_step = -1;
        }
        else if(message_name.Equals("PageIncrease"))
        {
          increment_step = 1;
          page =   true;
        }
        else if(message_name.Equals("PageDecrease"))
        {
          increment_step = -1;
          page =   true;
        }
        else
        {
          break;
        }

        // ProcessIncreaseAction applies the step. Setting used marks the message as consumed by
        // this handler.
        WelvirioSliderHandler.ProcessIncreaseAction(viewport, hdata, WelvirioMessage.ORIGIN_NORMAL,
            increment_step, page, false, message_name, false, 0.0);
        call_event.used =   true;
        break;

      case WelvirioEventsE.CALLBACK_ACTIVATE: // 'Activate' message has been received
        hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;

        if(hdata == null)
          break;

        WelvirioObject action_msg = call_event.message;
        // ProcessStandardActions gets the first chance at the Action string. Only actions it does
        // not handle go on to the disabled check and the origin logic.
        String action = (String)WelvirioResUtil.obGetTypedResourceGen(action_msg, "Action",
                                        WelvirioObject.STRING, true, false, false);

        if(WelvirioIHUtil.ProcessStandardActions(action, viewport, hdata))
          break;

        if(WelvirioIHUtil.IsDisabled(hdata))
          break;

        // By default the message is forwarded to the parent hierarchy. The branches below either
        // break before forwarding or turn forwarding off.
        bool send_parent_message = true;
        String origin = (String)WelvirioResUtil.obGetTypedResourceGen(action_msg, "Origin",
                                        WelvirioObject.STRING, true, false, false);
        if(origin != null)
        {
          if(action.Equals("Activate"))
          {
            // For "Activate" from a known origin, GetOriginAction gives a message name, which is
            // sent through the viewport's handler without forwarding. For other origins,
            // forwarding happens only when ProcessStandardOrigins did not handle the message.
            message_name = WelvirioHUtil.GetOriginAction(origin, /* enabled = */ false);
            if(message_name != null)
            {
              WelvirioIHUtil.SendActionMessage(((WelvirioViewport)viewport).handler, null, message_name, null,  null, null, null);
              break;
            }
            send_parent_message = ! WelvirioIHUtil.ProcessStandardOrigins(action,
                   origin, viewport, hdata);
          } /* if action == "Activate" */
          else if(action.Equals("RepeatStart") || action.Equals("RepeatEnd"))
          {
            // RepeatStart and RepeatEnd from a mapped origin update the send message and stop.
            // From an unmapped origin they are forwarded to the parent.
            message_name = WelvirioHUtil.GetOriginAction(origin, /* enabled = */ false);
            if(message_name != null)
            {
              /* Don't pass these messages to a parent hierarchy. */
              WelvirioIHUtil.UpdateSendMessage(viewport, hdata, action, origin,
                      false /* update_code */);
              break;
            }
          }
        }
        if(send_parent_message)
          WelvirioIHUtil.SendParentMessage(viewport, action_msg);

        break;

      default:
        break;
      } /* switch */
    } /* end of EntryPoint */

/*----------------------------------------------------------------------*/
[DebuggerHidden]
    internal static int SetKnobValueFromEvent(WelvirioObject viewport, WelvirioPoint pick,
                      int increment_on_click)
    {
      // Converts a pick in screen coordinates into a fraction of the knob's angular range. It then
      // either writes that fraction to the value and returns CHANGE or NO_CHANGE, or pages toward
      // it when increment_on_click is nonzero. It returns 0 when setup is missing, when the pick
      // is outside ActiveArea, and after paging.
      WelvirioObject hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;

      // ValueParam takes priority. Without it, the "Value" hard link added at init is used.
      WelvirioObject value_param = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "ValueParam",
                       4, false, false, false);
      if(value_param == null)
        value_param = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "Value",
                       4, true, false, false);

      WelvirioObject change_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "ValueChange",
                                        4, true, false, false);
      WelvirioObject last_value_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "ValueLast",
                                        4, true, false, false);
      // These three entries are added at init, so if one is missing the hdata was built with
      // different resource names.
      if(value_param == null ||  change_ref == null || last_value_ref == null)
      {
        WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", WelvirioMessage.DEBUG);
        return 0;
      }

      WelvirioObject start_angle = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "StartAngle",
                                        4, false, false, false);

      WelvirioObject end_angle =  (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "EndAngle",
                                        4, false, false, false);
      WelvirioObject rotate_angle = null;
      // RotateAngle is consulted only when EndAngle is absent, so EndAngle wins when both exist.
      if(end_angle == null)
        rotate_angle = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "RotateAngle",
                                        4, false, false, false);

      WelvirioObject center =  (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata,
                                        "Center", 4, false, false, false);

      WelvirioObject plane =  (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata,
                                        "Plane", 4, false, false, false);

      WelvirioObject active_area =  (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata,
                                        "ActiveArea", 4, false, false,
                                        false);

      WelvirioPolygon active_area_pl = active_area != null ?
                                    (WelvirioPolygon)WelvirioUtil.obPolygon(active_area) : null;

      // A pick outside ActiveArea, or on its border, changes nothing.
      if(active_area_pl != null &&
          !active_area_pl.PointInsidePolygonNoBorder(pick))
      {
        return 0;
      }

    /* Clicking on the active element doesn't page. */
      if(increment_on_click != 0)
      {
        WelvirioObject active_element =  (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata,
                                        "ActiveElement", 4, false, false,
                                        false);
        if(active_element != null)
        {
          WelvirioCube cube = (WelvirioCube)WelvirioUtil.GetCacheObject(WelvirioCTypeE.CUBE);
          // A square of half-width pick_resolution around the pick is sent to the active element
          // as a selection. For example, resolution 3 at (100,50) gives (97,47) to (103,53). A
          // nonzero reply means the element was hit, so the click sets the value directly instead
          // of paging.
          int value = (int) ((WelvirioDDataValue)WelvirioGlobal.pick_resolution).value;
          cube.p1.x = pick.x - value;
          cube.p1.y = pick.y - value;
          cube.p2.x = pick.x + value;
          cube.p2.y = pick.y + value;

          WelvirioMessage msg = WelvirioUtil.NewMessage(WelvirioMessage.SELECTION);
          ((WelvirioBaseSelectionMessage) msg).selection_rect = cube;

          if(active_element.obSendMessage(msg)!= 0)
            increment_on_click = 0;

          WelvirioUtil.FreeCacheObject(msg, WelvirioCTypeE.MESSAGE);
          msg = null;

          if(cube != null)
          {
            WelvirioUtil.FreeCacheObject(cube, WelvirioCTypeE.CUBE);
            cube = null;
          }
        }
      }

      WelvirioPoint center_point = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioCTypeE.POINT);
      // The pivot is the middle of Center's bounds. For example, bounds (0,0) to (40,20) give
      // (20,10).
      if(center != null && center.obj_flags >= WelvirioObjectFlag.DRAWABLE)
      {
        center_point.x = (((WelvirioDrawable)center).bounds.p1.x + ((WelvirioDrawable)center).bounds.p2.x)/2;
        center_point.y = (((WelvirioDrawable)center).bounds.p1.y + ((WelvirioDrawable)center).bounds.p2.y)/2;
        center_point.z = (((WelvirioDrawable)center).bounds.p1.z + ((WelvirioDrawable)center).bounds.p2.z)/2;
      }
      else /* Else center the parent viewport */
      {
        // Without a Center, the pivot is the middle of the screen, less the scrollbar width on
        // each axis the viewport scrolls. For example, a width of 400 with HSCROLL and a scrollbar
        // width of 16 gives x = 192.
        center_point.x = ((((WelvirioViewport)viewport).pan & WelvirioViewport.HSCROLL) != 0 ?
                           ((WelvirioScreen)((WelvirioViewport)viewport).screen).width -
                           (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
                           ((WelvirioScreen)((WelvirioViewport)viewport).screen).width) / 2;

        center_point.y = ((((WelvirioViewport)viewport).pan & WelvirioViewport.VSCROLL) != 0 ?
                        ((WelvirioScreen)((WelvirioViewport)viewport).screen).height -
                        (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
                        ((WelvirioScreen)((WelvirioViewport)viewport).screen).height) / 2;
        center_point.z = 0;
      }

      double start_angle_value;
      if(start_angle != null)
        start_angle_value = ((WelvirioDDataValue)start_angle).xf_value;
      else
        start_angle_value = 0.0;

      double end_angle_value;
      // The range defaults to 0 to 360. RotateAngle is added to the start, so a start of 30 with a
      // rotation of 270 gives an end of 300.
      if(end_angle != null)
        end_angle_value = ((WelvirioDDataValue)end_angle).xf_value;
      else if(rotate_angle!= null)
        end_angle_value = start_angle_value + ((WelvirioDDataValue)rotate_angle).xf_value;
      else
        end_angle_value = 360.0;

      // pick.z becomes the depth of the Plane polygon at the pick's x and y, or 0 if the
      // projection gives nothing. The inverse drawing matrix then maps the pick onto that plane.
      if(plane != null)
      {
        WelvirioUtil.GetPolygonNormalVector(plane, ((WelvirioPolygon)plane).normal_vector);

        WelvirioDouble dvalue = ((WelvirioPolygon)plane).pyProjectPointZ(pick);
        if(dvalue != null)
         pick.z =   dvalue.dvalue;
        else
          pick.z = 0;
        if(dvalue != null)
        {
          WelvirioUtil.FreeCacheObject(dvalue, WelvirioCTypeE.DOUBLE);
          dvalue = null;
        }
      }

      // The center and the pick are both passed through the inverse drawing matrix before the
      // angle between them is measured.
      WelvirioMatrix change_matrix = (WelvirioMatrix)WelvirioUtil.CreateDrawingInversedMatrix(viewport);
      WelvirioPoint pick1 = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioCTypeE.POINT);
      WelvirioPoint point = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioCTypeE.POINT);
      change_matrix.mtTransformGPoint(center_point, pick1);
      change_matrix.mtTransformGPoint(pick ,point);

      if(change_matrix != null)
      {
        WelvirioUtil.FreeCacheObject(change_matrix, WelvirioCTypeE.MATRIX);
        change_matrix = null;
      }

      double new_value = WelvirioUtil.GetFlatAngle1(pick1, point);

      // a1 and a2 order the range from low to high. A reversed range is flipped back after
      // normalising.
      double a1, a2;
      if(start_angle_value <= end_angle_value)
      {
        a1 = start_angle_value;
        a2 = end_angle_value;
      }
      else
      {
        a1 = end_angle_value;
        a2 = start_angle_value;
      }

      if(center_point != null)
      {
        WelvirioUtil.FreeCacheObject(center_point, WelvirioCTypeE.POINT);
        center_point = null;
      }
      if(pick1 != null)
      {
        WelvirioUtil.FreeCacheObject(pick1, WelvirioCTypeE.POINT);
        pick1 = null;
      }
      if(point != null)
      {
        WelvirioUtil.FreeCacheObject(point, WelvirioCTypeE.POINT);
        point = null;
      }

      // An angle outside the range is first shifted by 360 in either direction. For example, with
      // a range of -30 to 210, an angle of 340 becomes -20.
      if(new_value >= a1 && new_value <= a2) {}
      else if(new_value + 360 >= a1 && new_value + 360 <= a2)
      {
        new_value = new_value + 360;
      }
      else if(new_value - 360 >= a1 && new_value - 360 <= a2)
      {
        new_value = new_value - 360;
      }
      else
      {
        // If shifting fails, the angle falls in the gap outside the range. Half the gap is
        // assigned to each end, and the angle is moved by 360 if that puts it beside an end. For
        // example, with a range of 0 to 300 the offset is 30, and 340 becomes -20, which clamps to
        // 0.
        double offset = (360.0 - (a2 - a1))/2.0;
        if(offset != 0.0)
        {
          double t1, t2;
          t1 = a1 < a1 - offset ? a1 : a1 - offset;
          t2 = a1 > a1 - offset ? a1 : a1 - offset;
          if(new_value + 360 >= t1 && new_value + 360 <= t2)
          {
            new_value = new_value + 360;
          }
          else if(new_value - 360 >= t1 && new_value - 360 <= t2)
          {
            new_value = new_value - 360;
          }
          else
          {
            t1 = a2 < a2 + offset ? a2 : a2 + offset;
            t2 = a2 > a2 + offset ? a2 : a2 + offset;
            if(new_value + 360 >= t1 && new_value + 360 <= t2)
            {
              new_value = new_value + 360;
            }
            else if(new_value - 360 >= t1 && new_value - 360 <= t2)
            {
              new_value = new_value - 360;
            }
          }
        }
      }

      // The fraction is the angle's position within the range. For example, 150 in 0 to 300 gives
      // 0.5. A zero-width range gives 0, and results are clamped to between 0 and 1.
      double nvalue = a2 - a1 != 0 ? ((new_value - a1)/(a2 - a1)) : 0;
      if(nvalue <= 0.0)
        nvalue = 0.0;
      else if(nvalue > 1.0)
        nvalue = 1.0;

      // When the start is above the end, the fraction runs the other way. For example, a start of
      // 300 and an end of 0 turn an angle of 75 into 0.75.
      if(start_angle_value > end_angle_value)
        nvalue = 1 - nvalue;

      WelvirioObject granularity = (WelvirioObject)WelvirioResUtil.
          obGetTypedResourceGen(hdata, "Granularity", 4, false, false,
                                      false);

      // GranulateValue may hand back a cached double. Its value is taken and the double is
      // returned to the cache.
      WelvirioDouble value_dvalue = WelvirioIHUtil.GranulateValue(granularity, nvalue);
      if(value_dvalue != null)
      {
        nvalue = value_dvalue.dvalue;
        if(value_dvalue != null)
        {
          WelvirioUtil.FreeCacheObject(value_dvalue, WelvirioCTypeE.DOUBLE);
          value_dvalue = null;
        }
      }

      // Paging moves only in the direction of the click relative to the current value, and no
      // movement is needed when they are equal. The succeeded flag is true only for an increment
      // of exactly 1, and the clicked fraction is passed as the target.
      if(increment_on_click != 0) /* Page increase or decrease ? */
      {
        double increment;
        if(nvalue > ((WelvirioDDataValue)value_param).xf_value)
          increment = 1.0;
        else if(nvalue < ((WelvirioDDataValue)value_param).xf_value)
          increment = -1.0;
        else
          return WelvirioSliderHandler.NO_CHANGE;

        bool more_steps;
        bool succeeded = (increment_on_click == 1);
        more_steps = WelvirioSliderHandler.ProcessIncreaseAction(viewport, hdata, WelvirioMessage.ORIGIN_NORMAL,
                         increment, /* page */ true, /* repeating */ false,
                         increment == 1.0? "PageIncrease":"PageDecrease", succeeded, nvalue);

      /* WelvirioIHUtil.ProcessIncrease only sets the state to SUCCESS(1),
       * while for page increase
       * we need to set the state to SHIFT(2) for the center_slider to work.
       */
        WelvirioObject state_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(hdata, "State",
                                        4, true, false, false);
        if(state_obj != null)
          ((WelvirioDDataValue)state_obj).value = (double)WelvirioSliderState.SHIFT;
        else
           WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", WelvirioMessage.DEBUG);

        // A repeat starts only when ProcessIncreaseAction reports more steps to go.
        if(more_steps == true)
          WelvirioSliderHandler.StartSliderRepeat(viewport, hdata, WelvirioMessage.ORIGIN_NORMAL,
                             increment, succeeded, nvalue, true);
        return 0;
      }

      ((WelvirioDDataValue)change_ref).value = nvalue - (double)((WelvirioDDataValue)last_value_ref).value;
      ((WelvirioDDataValue)last_value_ref).value = nvalue;

      // ValueChange and ValueLast were updated just above on every direct set, even when the value
      // ends up unchanged. For example, a last value of 0.25 and a new value of 0.4 give a change
      // of 0.15.
      if(((WelvirioDDataValue)value_param).xf_value != nvalue)
      {
        WelvirioUtil.SetInversedValue(value_param, nvalue, /* notify=*/ true);
        return WelvirioSliderHandler.CHANGE;
      }
      return WelvirioSliderHandler.NO_CHANGE;

    } /* end of SetKnobValueFromEvent */

} /* class WelvirioKnobHandler */

} // end of namespace MiveMex
