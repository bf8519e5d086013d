/*
 * Routes interaction messages and input events between viewports, their handlers, their parents
 * and a global input callback, and builds the message objects whose named child resources carry
 * the data. Each sending method borrows a WelvirioCallEvent from a shared cache, fills it, passes
 * it to a handler's fnCall or to RootHandler, and frees it back to the cache before returning.
 * Messages outside the drawing area climb the hierarchy: ProcessParentEvent finds the nearest
 * viewport with a handler, and RootHandler is the fallback. The Send*Message helpers build a
 * message with CreateMessage, set Format and Origin, and finish in UpdateSendMessage, which sets
 * Action and SubAction and picks the route. The other helpers read and write typed resources, for
 * stepping values with limits, wrap and granularity, and for tokens, labels and active state.
 */
using WelvirioTextHandler = MiveMex.WelvirioNTextHandler;
namespace MiveMex
{
    using System;

    /// <summary>
    /// Internal class WelvirioIHUtil contains a number of static methods used internally to the
    /// Widget library for message processing.
    /// </summary>

    internal class WelvirioIHUtil
    {
        /* Cache object types. */
        const int DOUBLE_CACHE = 4;
        /// <summary>
        /// Cache slot for WelvirioCallEvent objects. Every method here that takes an event from
        /// this slot frees it back to the same slot before it returns.
        /// </summary>
        const int CALL_EVENT_CACHE = 11;

        /* Call event types. */
        const int X_MESSAGE_EVENT = 5;
        /// <summary>
        /// MESSAGE_EVENT events carry a message object in call_event.message. X_MESSAGE_EVENT
        /// events carry raw input in event_cs. ACTION_EVENT events carry a message name and up to
        /// four data parameters.
        /// </summary>
        const int MESSAGE_EVENT = 6;
        const int ACTION_EVENT = 8;

        /* Resource data types. */
        const int S_TYPE = 1;
        /// <summary>
        /// These type codes tell obGetTypedResourceGen and obSetTypedResourceGen how to read or
        /// write a resource. S_TYPE results are cast to String, D_TYPE results to WelvirioDouble,
        /// and OBJECT_TYPE returns the resource object itself.
        /// </summary>
        const int D_TYPE = 2;
        const int OBJECT_TYPE = 4;

        /* Object types of typed resource queries. */
        const int DATA_OBJECT = 2;
        /// <summary>
        /// Object-type filters for obGetTypedResource. DATA_OBJECT is used for data values and
        /// VIEWPORT_OBJECT for subviewport lookups in SetSubTextString.
        /// </summary>
        const int VIEWPORT_OBJECT = 13;

        /// <summary>
        /// Compared with WelvirioGlobal.run_mode. In draw mode, or when api_edit_mode is set,
        /// objects under main_drawing_area_vp take a separate branch in the sending methods.
        /// </summary>
        const int DRAW_MODE = 1;

        /* Event ids. */
        const int BUTTON_EVENT = 9;
        /// <summary>
        /// Compared with xevent.getID() to pick out button and key-press input in SendObjXMessage
        /// and ProcessAbortButton.
        /// </summary>
        const int KEY_PRESS_EVENT = 12;

        // Resource names of the handlers' message objects, and the option handler's selection modes
        // (select by the stored index, or by the given position).
        internal const string FORMAT_RNAME = "Format", ORIGIN_RNAME = "Origin", ACTION_RNAME = "Action";
        internal const string ITEM_LIST_RNAME = "ItemList", INIT_ITEM_LIST_RNAME = "InitItemList";
        internal const string SELECTED_INDEX_RNAME = "SelectedIndex", INIT_SELECTED_INDEX_RNAME = "InitSelectedIndex";
        internal const string SELECTED_ITEM_RNAME = "SelectedItem", OPTION_FORMAT = "Option";
        internal const char SELECT = 's', DATA = 'd';

        /* Widget types. */
        const int MOTIF_WIDGET = 1;
        /// <summary>
        /// Compared with the screen's widget_type in SetButtonLabel to select the special label
        /// path.
        /// </summary>
        const int SGIGL_WIDGET = 3;

        public WelvirioIHUtil() { }

        /// <summary>
        /// Sends the action message to the recipient specified by the resource name,
        /// or to the object itself if no resource name is given.
        /// This is an app API function.
        /// </summary>

        internal static Object SendActionMessage( WelvirioObject object_cs, String recipient_res, String message, Object param1, Object param2, Object param3,
            Object param4 )
        {
            Object rval = null;
            byte ttobj_type;
            WelvirioObject recipient;

            // When a resource name is given, it is resolved relative to object_cs as an
            // OBJECT_TYPE resource. Without one, object_cs receives the message itself.
            if( recipient_res != null )
            {
                recipient = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( object_cs, recipient_res, OBJECT_TYPE, true, false, false );
            }
            else
                recipient = object_cs;

            if( recipient == null )
            {
                // A missing recipient is reported and null is returned. An unsupported message
                // also returns null, so callers cannot tell the two cases apart from the return
                // value.
                WelvirioGlobal.ErrorHandler( "Null message recipient.", 2, null );
                return null;
            }

            ttobj_type = recipient.object_type;
            // Only interaction handler objects can take action messages. The cast to
            // WelvirioFunction below depends on this check.
            if( ttobj_type != WelvirioUtil.ObType.HANDLER )
            {
                WelvirioGlobal.ErrorHandler( "Invalid message recipient: not an interaction handler.", 2, null );
                return null;
            }

            // A null message name returns null with no error. No event has been taken from the
            // cache yet, so there is nothing to release.
            if( message == null ) return null;
            // Every field the handler can read is assigned below, so nothing from an earlier use
            // of the cached event carries into this call.
            WelvirioCallEvent call_event = (WelvirioCallEvent) WelvirioUtil.GetCacheObject( CALL_EVENT_CACHE );
            call_event.type = ACTION_EVENT;
            call_event.message = null;
            // The event's object is the recipient's parent, as returned by obGetParent, not the
            // recipient itself.
            call_event.welvirio_object = WelvirioHUtil.obGetParent(recipient);
            call_event.message_name = message;
            call_event.data1 = param1;
            call_event.data2 = param2;
            call_event.data3 = param3;
            call_event.data4 = param4;
            call_event.rval = null;
            // used starts false. fnCall is expected to set it when the handler accepts the
            // message, and the check after the call depends on that.
            call_event.used = false;

            ((WelvirioFunction) recipient).fnCall( call_event );
            // If the handler left used false, an error is reported and rval stays null. Otherwise
            // the handler's rval becomes the result.
            if( !call_event.used )
                WelvirioGlobal.ErrorHandler( "Message is not supported by the recipient or unset handler.", 2, null );
            else
                rval = call_event.rval;

            // rval was copied out above, before the event goes back to the cache for reuse.
            if( call_event != null ) { WelvirioUtil.FreeCacheObject( call_event, CALL_EVENT_CACHE ); call_event = null; }

            return rval;
        }

        /// <summary>
        /// Send message message_obj to the handler in viewport.
        /// </summary>

        internal static void SendObjMessage( WelvirioObject object_cs, WelvirioObject message_obj )
        {
            // The event is taken before the branch so that both paths share the single release at
            // the end.
            WelvirioCallEvent call_event = (WelvirioCallEvent) WelvirioUtil.GetCacheObject( CALL_EVENT_CACHE );

            // Objects inside the main drawing area, while in draw mode or API edit mode, take this
            // branch. No handler is called here; in draw mode the event fields are only filled in.
            if( ( WelvirioGlobal.run_mode == DRAW_MODE || WelvirioGlobal.api_edit_mode ) &&
                    WelvirioHUtil.obIsChildOf( object_cs, WelvirioGlobal.main_drawing_area_vp, false ) )
            {
                if( WelvirioGlobal.run_mode == DRAW_MODE )
                {
                    call_event.type = MESSAGE_EVENT;
                    call_event.message = message_obj;
                    call_event.welvirio_object = object_cs;
                }
            }
            /* send message to the handler in the viewport */
            else if( object_cs.object_type == WelvirioUtil.ObType.VIEWPORT && ((WelvirioViewport)object_cs).handler != null &&
                     (int) ((WelvirioDDataPoint)((WelvirioViewport)object_cs).handler_disabled).xf_value == 0 )
            {
                // Reached only for a viewport that has a handler whose handler_disabled xf_value
                // truncates to 0. For example, 0.4 becomes (int) 0, so that handler still counts
                // as enabled.
                call_event.type = MESSAGE_EVENT;
                call_event.message = message_obj;
                call_event.welvirio_object = object_cs;
                ((WelvirioFunction)((WelvirioViewport)object_cs).handler).fnCall( call_event );
            }

            if( call_event != null ) { WelvirioUtil.FreeCacheObject( call_event, CALL_EVENT_CACHE ); call_event = null; }
        }

        /// <summary>
        /// Send message message_obj to the parent of an object_cs, where
        /// object_cs is a viewport.
        /// </summary>

        internal static void SendParentMessage( WelvirioObject object_cs, WelvirioObject message_obj )
        {
            WelvirioObject parent;

            WelvirioCallEvent call_event = (WelvirioCallEvent) WelvirioUtil.GetCacheObject( CALL_EVENT_CACHE );

            // The parent may be null. The first branch checks for that, and ProcessParentEvent
            // returns false for it.
            parent = WelvirioHUtil.obGetParent(object_cs);
            // Inside the drawing area, the parent's viewport is set only in draw mode, and only
            // when obj_flags is at least 2 so that the parent is a viewported object. Nothing is
            // dispatched on this path.
            if( parent != null && ( WelvirioGlobal.run_mode == DRAW_MODE || WelvirioGlobal.api_edit_mode ) &&
                    WelvirioHUtil.obIsChildOf( parent, WelvirioGlobal.main_drawing_area_vp, false ) )
            {
                if( WelvirioGlobal.run_mode == DRAW_MODE && parent.obj_flags >= 2 && ((WelvirioViewported)parent).viewport != null)
                {
                    call_event.type = MESSAGE_EVENT;
                    call_event.message = message_obj;
                    call_event.welvirio_object = ((WelvirioViewported)parent).viewport;
                }
            }
            else
            {
                // Outside the drawing area, the message first climbs the parents. A viewport that
                // is its own input_callback_vp skips the climb and goes straight to RootHandler.
                // object_cs is cast to WelvirioViewport here, so it must be a viewport.
                call_event.type = MESSAGE_EVENT;
                call_event.message = message_obj;
                if( ((WelvirioViewport)object_cs).input_callback_vp == object_cs || !ProcessParentEvent( parent, call_event ) )
                {
                    // RootHandler reads the viewport from welvirio_object, so it is set here. On
                    // this path no parent handler accepted the message.
                    call_event.welvirio_object = object_cs;
                    RootHandler( call_event );
                }
            }

            if( call_event != null ) { WelvirioUtil.FreeCacheObject( call_event, CALL_EVENT_CACHE ); call_event = null; }
        }

        /// <summary>
        /// Determines if any parents of an object process
        /// the event based on the following heuristic:
        /// if a parent contains handler, then the
        /// event is always passed to that handler;
        /// otherwise, continue passing the event to the
        /// parents of that viewport until a parent that
        /// has a handler is found, or there are no more
        /// parents.
        /// </summary>

        internal static bool ProcessParentEvent( WelvirioObject parent, WelvirioCallEvent call_event )
        {
            // A null parent means the chain ran out without finding a handler, and the caller then
            // falls back to RootHandler.
            if( parent == null ) return false;
            // The first viewport with a handler ends the climb. If its handler_disabled value
            // truncates to nonzero, true is still returned without calling anything, so the event
            // is absorbed and never reaches RootHandler.
            if( parent.object_type == WelvirioUtil.ObType.VIEWPORT )
            {
                if( ((WelvirioViewport) parent).handler != null )
                {
                    if( (int) ((WelvirioDDataPoint)((WelvirioViewport)parent).handler_disabled).xf_value != 0 ) return true;
                    call_event.welvirio_object = parent;
                    ((WelvirioFunction)((WelvirioViewport)parent).handler).fnCall( call_event );
                    return true;
                }
                // A viewport marked as its own input_callback_vp stops the search with false,
                // which sends the caller to RootHandler.
                if( ((WelvirioViewport)parent).input_callback_vp == parent ) return false;
                // A viewport without a handler passes the event on to its own parent.
                return ProcessParentEvent( WelvirioHUtil.obGetParent(parent), call_event );
            }

            // A non-viewport parent is treated as WelvirioViewported, and the search continues at
            // its viewport. For example, a group inside viewport V, where V has a handler, leads
            // to V's handler being called with welvirio_object set to V. A group with no viewport
            // ends the search with false.
            WelvirioObject viewport = ((WelvirioViewported)parent).viewport;
            if( viewport == null) return false;
            return ProcessParentEvent( viewport, call_event );
        }

        /// <summary>
        /// Send message xevent to the event handler in viewport.
        /// </summary>

        internal static void SendObjXMessage( WelvirioObject object_cs, WelvirioEvent xevent )
        {
            // Both fields start as object_cs. ProcessParentEvent may replace welvirio_object with
            // the parent that handles the event, but event_viewport still names the viewport where
            // the input occurred.
            WelvirioCallEvent call_event = (WelvirioCallEvent) WelvirioUtil.GetCacheObject( CALL_EVENT_CACHE );
            call_event.type = X_MESSAGE_EVENT;
            call_event.event_cs = xevent;
            call_event.welvirio_object = object_cs;
            call_event.event_viewport = object_cs;

            // This uses the same drawing-area test as the other senders. Inside the drawing area
            // the event is not dispatched at all and is only released.
            bool in_drawing_area = ( WelvirioGlobal.run_mode == DRAW_MODE || WelvirioGlobal.api_edit_mode ) &&
                WelvirioHUtil.obIsChildOf( object_cs, WelvirioGlobal.main_drawing_area_vp, false );

            // Keyboard zoom is tried first, then the viewport's own handler, then the parents.
            // vpSetZoom runs only for key presses on zoom-enabled viewports. When it reports a
            // zoom change, the viewport is redrawn and no handler sees the event.
            if( !in_drawing_area )
            {
                /* process keyboard zoom */
                if( ((WelvirioViewport)object_cs).zoom_enabled &&
                        xevent.getID() == KEY_PRESS_EVENT &&
                        WelvirioXScreen.vpSetZoom( object_cs, ((System.Windows.Forms.KeyPressEventArgs)xevent.event_args).KeyChar, 0.0, xevent ) )
                {
                    ((WelvirioViewport)object_cs).vpUpdateDraw();
                }
                else if( ((WelvirioViewport)object_cs).handler != null )
                {
                    // Having any handler selects this branch. A disabled handler therefore absorbs
                    // the event, because the else-if chain never reaches the parent search.
                    if( (int) ((WelvirioDDataPoint)((WelvirioViewport)object_cs).handler_disabled).xf_value == 0 )
                        ((WelvirioFunction)((WelvirioViewport)object_cs).handler).fnCall( call_event );
                }

                /* No handler: send X message to parent;
                 * convert releases of buttons 2 and 3 into Abort messages. */
                else if( !ProcessParentEvent( WelvirioHUtil.obGetParent(object_cs), call_event ) &&
                         xevent.getID() == BUTTON_EVENT )
                {
                    // This is reached only when no parent accepted the raw event and it is a
                    // button event. Buttons 2 and 3 map to Abort2 and Abort3. Any other button
                    // leaves set_abort false, and nothing is sent.
                    String abort_action = null;
                    bool set_abort = false;
                    switch( WelvirioXScreen.GetButton( xevent ) )
                    {
                      case 2:
                        abort_action = "Abort2";
                        set_abort = true;
                        break;
                      case 3:
                        abort_action = "Abort3";
                        set_abort = true;
                        break;
                    }
                    if( set_abort )
                    {
                        // The abort is sent as a new message through SendParentMessage, so it
                        // climbs the parents again as a MESSAGE_EVENT. Format, Origin and
                        // SubAction stay unset here.
                        WelvirioObject message_obj = CreateMessage( object_cs );
                        WelvirioResUtil.obSetTypedResourceGen( message_obj, "Action", S_TYPE,
                            abort_action, false, false );
                        SendParentMessage( object_cs, message_obj );
                    }
                }
            }

            // The event is released on every path, including the drawing-area path where it was
            // never dispatched.
            if( call_event != null ) { WelvirioUtil.FreeCacheObject( call_event, CALL_EVENT_CACHE ); call_event = null; }
        }

        /// <summary>
        /// Root object handler.
        /// </summary>

        internal static void RootHandler( WelvirioCallEvent call_event )
        {
            // Input activity is flagged before the callback check, so it is recorded even when no
            // callback is installed.
            WelvirioGlobal.input_activity = true; /* Indicate user activity. */
            // welvirio_object is cast to WelvirioViewport below, so callers must put a viewport in
            // that field.
            WelvirioObject viewport = call_event.welvirio_object;

            // The global callback runs only when it is installed and the viewport has an
            // input_callback_vp. It receives the viewport, the message object and 0.
            if( WelvirioGlobal.input_cb != null && ((WelvirioViewport)viewport).input_callback_vp != null )
                WelvirioGlobal.input_cb.Callback( viewport, call_event.message, 0 );
        }

        /// <summary>
        /// Creates Message object.
        /// </summary>

        internal static WelvirioObject CreateMessage( WelvirioObject viewport )
        {
            WelvirioObject message_obj, res_obj, token_res, obj_ref;

            String name_str = null;

            // The message is a non-drawable dynamic array marked has_resources. The helpers later
            // read and write its children by resource name.
            message_obj = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
            message_obj.has_resources = true;

            /* Format, Action, parent chain origin, full object origin path */
            for( int i = 0; i < 5; i++ )
            {
                // Five string resources are created with null values and named by loop index: 0
                // Format, 1 Action, 2 SubAction, 3 Origin, 4 FullOrigin.
                res_obj = new WelvirioSDataValue( (String) null );
                switch( i )
                {
                  case 0 :
                    name_str = "Format";
                    break;
                  case 1 :
                    name_str = "Action";
                    break;
                  case 2 :
                    name_str = "SubAction";
                    break;
                  case 3 :
                    name_str = "Origin";
                    break;
                  case 4:
                    name_str = "FullOrigin";
                    break;
                  default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    break;
                }
                res_obj.name = name_str;
                ((WelvirioContainer)message_obj).Add( res_obj, 0, 0, null, null );
            }

            /* token val */
            res_obj = new WelvirioDDataValue( (WelvirioObject) null );
            // Token is a double resource created with no value. It is separate from TokenValue,
            // which is added next.
            res_obj.name = "Token";
            ((WelvirioContainer)message_obj).Add( res_obj, 0, 0, null, null );

            // If the viewport has its own TokenValue data object, that object returned by the
            // lookup is added. If the viewport is null or has no TokenValue, a new unset
            // TokenValue is added, so the message always has one.
            if( viewport != null )
                token_res = WelvirioResUtil.obGetTypedResource( viewport, "TokenValue", DATA_OBJECT, D_TYPE, false, true );
            else
                token_res = null;
            if( token_res == null )
            {
                token_res = new WelvirioDDataValue( (WelvirioObject) null );
                token_res.name = "TokenValue";
            }
            ((WelvirioContainer)message_obj).Add( token_res, 0, 0, null, null );

            /* object reference */
            obj_ref = WelvirioResourceReference.obCreateHardLink( viewport, "Object", "ObjectRef" );
            ((WelvirioContainer)message_obj).Add( obj_ref, 0, 0, null, null );
            // The finished message has eight children: five strings, Token, TokenValue and an
            // Object hard link to the viewport. The viewport may be null.
            return(message_obj);
        }

        /// <summary>
        /// Creates a Selection message in the chart's Message resource.
        /// </summary>

        internal static WelvirioObject CreateChartSelectionMessage( WelvirioObject chart_area )
        {
            WelvirioObject message_obj, res_obj, obj_ref;
            int i;
            String name_str = null;

            // The selection message is built once per chart area and kept in selection_message.
            // Later calls return that same object without resetting its contents.
            if( ((WelvirioChartArea) chart_area).selection_message != null )
                return ((WelvirioChartArea) chart_area).selection_message;

            message_obj = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
            message_obj.has_resources = true;

            for( i=0; i<8; i++ )
            {
                // Indices 0 to 5 become doubles (InputX, InputY, SampleX, SampleY, SampleValid,
                // SampleDeviation). Indices 6 and 7 become strings (InputXString, SampleXString).
                if( i < 6 )
                    res_obj = new WelvirioDDataValue( (WelvirioObject) null );
                else
                    res_obj = new WelvirioSDataValue( (String) null );

                switch( i )
                {
                  case 0 :
                    name_str = "InputX";
                    break;
                  case 1 :
                    name_str = "InputY";
                    break;
                  case 2 :
                    name_str = "SampleX";
                    break;
                  case 3 :
                    name_str = "SampleY";
                    break;
                  case 4 :
                    name_str = "SampleValid";
                    break;
                  case 5 :
                    name_str = "SampleDeviation";
                    break;
                  case 6 :
                    name_str = "InputXString";
                    break;
                  case 7 :
                    name_str = "SampleXString";
                    break;
                  default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    break;
                }
                res_obj.name = name_str;
                ((WelvirioContainer)message_obj).Add( res_obj, 0, 0, null, null );
            }

            /* object reference */
            obj_ref = WelvirioResourceReference.obCreateHardLink( null, "SelectedPlot", "ObjectRef" );
            ((WelvirioContainer)message_obj).Add( obj_ref, 0, 0, null, null );
            ((WelvirioChartArea) chart_area).selection_message = message_obj;

            // The cached message has nine children: six doubles, two strings and the SelectedPlot
            // link, which is created with no target object.
            return message_obj;
        }

        /// <summary>
        /// Sends zoom message to the parent.
        /// </summary>

        internal static void SendZoomMessage( WelvirioObject object_cs, String action, String sub_action, WelvirioObject rect )
        {
            String name_str;
            // A new message is built on every call. An optional rect is added as an extra child
            // after the eight standard ones.
            WelvirioObject message_obj = CreateMessage( object_cs );
            if( rect != null )
                ((WelvirioContainer)message_obj).Add( rect, 0, 0, null, null );
            // A null object or a null name gives an empty Origin string rather than a null one.
            if( object_cs != null && object_cs.name != null )
                name_str = object_cs.name;
            else name_str = "";
            WelvirioResUtil.obSetTypedResourceGen( message_obj, "Origin", S_TYPE, name_str, false, false );
            WelvirioResUtil.obSetTypedResourceGen( message_obj, "Format", S_TYPE, "Zoom", false, false );
            // No redraw is requested. The message is sent from object_cs itself through the parent
            // route, unless the action is Update or DeleteWindow.
            UpdateSendMessage( object_cs, message_obj, action, sub_action, false );
        }

        /// <summary>
        /// Sends Chart message to the parent.
        /// </summary>

        internal static void SendChartMessage( WelvirioObject object_cs, String action, String sub_action )
        {
            WelvirioObject message_obj;
            String name_str;

            // An existing chart_message is reused with its Format and Origin unchanged. Otherwise
            // a new message is built on each call and is not stored on the chart here.
            if( ((WelvirioChart)object_cs).chart_message != null )
                message_obj = ((WelvirioChart)object_cs).chart_message;
            else
            {
                message_obj = CreateMessage( object_cs );
                WelvirioResUtil.obSetTypedResourceGen( message_obj, "Format", S_TYPE, "Chart", false, false );
                if( object_cs != null && object_cs.name != null )
                    name_str = object_cs.name;
                else name_str = "";
                WelvirioResUtil.obSetTypedResourceGen( message_obj, "Origin", S_TYPE, name_str, false, false );
            }
            // The message is sent from the chart's viewport, not from the chart, so object_cs must
            // be a WelvirioViewported.
            UpdateSendMessage( ((WelvirioViewported)object_cs).viewport, message_obj, action, sub_action, false );
        }

        /// <summary>
        /// Set menu button's token value.
        /// </summary>

        internal static void SetMenuButtonToken( WelvirioObject menu, int button_index, int token_val )
        {
            // When GetMenuButton returns null for the index, the call does nothing.
            WelvirioObject menu_button = WelvirioMenuHandler.GetMenuButton( menu, button_index );
            if( menu_button != null )
                SetButtonToken( menu_button, token_val );
        }

        /// <summary>
        /// Switch menu button visibility by setting its Visibility resource.
        /// </summary>

        internal static bool SetMenuButtonVis( WelvirioObject menu, int button_index, int state )
        {
            WelvirioObject menu_button = WelvirioMenuHandler.GetMenuButton( menu, button_index );
            // Returns false when the button is not found. Otherwise it returns whatever
            // obSetVisibility reports.
            if( menu_button == null ) return false;
            return WelvirioUtil.obSetVisibility( menu_button, state, null );
        }

        /// <summary>
        /// Returns the object's polygon through WelvirioUtil.obPolygon. If that lookup gives null,
        /// an error naming res_name is reported. A null object yields null without any error.
        /// </summary>
        internal static WelvirioObject obPolygon( WelvirioObject object_cs, String res_name )
        {
            WelvirioObject polygon;
            if( object_cs != null )
            {
                polygon = WelvirioUtil.obPolygon( object_cs );
                if( polygon == null )
                    WelvirioGlobal.ErrorHandler( "Invalid type of the " + res_name + " resource.", 2, null );
            }
            else polygon = null;
            return polygon;
        }

        /// <summary>
        /// Send a message with the specified format and action/sub_action.
        /// </summary>

        internal static void SendMessage( WelvirioObject viewport, String format, String action, String subaction )
        {
            // viewport must not be null, because its name is read next. A null name leaves Origin
            // unset, whereas SendZoomMessage uses an empty string in that case.
            WelvirioObject message_obj = CreateMessage( viewport );
            if( viewport.name != null )
                WelvirioResUtil.obSetTypedResourceGen( message_obj, "Origin", S_TYPE, viewport.name, false, false );
            WelvirioResUtil.obSetTypedResourceGen( message_obj, "Format", S_TYPE, format, false, false );
            UpdateSendMessage( viewport, message_obj, action, subaction, false );
        }

        /// <summary>
        /// Update Action and SubAction resources in the message, and send the message to the parent.
        /// </summary>

        internal static void UpdateSendMessage( WelvirioObject viewport, WelvirioObject message_obj, String action, String sub_action, bool update )
        {
            // Every call in this class passes false, so no redraw happens before sending from
            // here.
            if( update )
            {
                ((WelvirioViewport)viewport).vpUpdateDraw();
            }

            // Action is written as given, even when null. A null SubAction is written as an empty
            // string.
            WelvirioResUtil.obSetTypedResourceGen( message_obj, "Action", S_TYPE, action , false, false );
            if( sub_action == null ) sub_action = "";
            WelvirioResUtil.obSetTypedResourceGen( message_obj, "SubAction", S_TYPE, sub_action , false, false );

            String vp_name = viewport.name;

            // The integrated scrollbars named WelvirioPanX and WelvirioPanY also pan their parent
            // viewport directly on ValueChanged. The message is still routed afterwards. The value
            // is looked up as Value first, then as ValueX or ValueY according to the scrollbar
            // name.
            if( (vp_name != null && vp_name.Equals( "WelvirioPanX", System.StringComparison.Ordinal )) ||
                    (vp_name != null && vp_name.Equals( "WelvirioPanY", System.StringComparison.Ordinal )) )
            {
                if( (action != null && action.Equals( "ValueChanged", System.StringComparison.Ordinal )) )
                {
                    WelvirioDouble val = (WelvirioDouble) WelvirioResUtil.obGetTypedResourceGen( message_obj, "Value", D_TYPE, false, false, false );
                    if( val == null )
                    {
                        if( vp_name.Equals( "WelvirioPanX", System.StringComparison.Ordinal ) )
                            val = (WelvirioDouble) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueX", D_TYPE, false, false, false );
                        else
                            val = (WelvirioDouble) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueY", D_TYPE, false, false, false );
                    }
                    if( val != null )
                    {
                        // The D_TYPE read returns a cached WelvirioDouble. Its number is copied
                        // out, and the object is freed to DOUBLE_CACHE before panning.
                        double value = val.dvalue;
                        if( val != null )
                        {
                            WelvirioUtil.FreeCacheObject( val, DOUBLE_CACHE );
                            val = null;
                        }
                        // obGetViewport supplies the viewport to pan. vpSetPan receives the
                        // scrollbar name together with the value.
                        WelvirioObject parent_vp = WelvirioViewport.obGetViewport( viewport );
                        if( parent_vp != null )
                            WelvirioXScreen.vpSetPan( parent_vp, vp_name, value );
                        else
                            WelvirioGlobal.ErrorHandler( "Missing parent vp of the integrated scrollbar.", 0, null );
                    }
                    else
                        WelvirioGlobal.ErrorHandler( "Missing Value resource of the integrated scrollbar.", 0, null );
                }
            }

            // Update and DeleteWindow skip the parent chain and go straight to RootHandler with
            // the viewport as the event object. Every other action goes through SendParentMessage.
            if( (action != null && action.Equals( "Update", System.StringComparison.Ordinal )) || (action != null && action.Equals( "DeleteWindow", System.StringComparison.Ordinal )) )
            {
                WelvirioCallEvent call_event = (WelvirioCallEvent) WelvirioUtil.GetCacheObject( CALL_EVENT_CACHE );
                {
                    call_event.type = MESSAGE_EVENT;
                    call_event.message = message_obj;
                    call_event.welvirio_object = viewport;
                    RootHandler( call_event );
                }
                if( call_event != null ) { WelvirioUtil.FreeCacheObject( call_event, CALL_EVENT_CACHE ); call_event = null; }
            }
            else
                SendParentMessage( viewport, message_obj );
        }

        /// <summary>
        /// Checks for pressing buttons 2 or 3 in the viewport and sends the appropriate
        /// Abort message.
        /// </summary>

        internal static bool ProcessAbortButton( WelvirioEvent xevent, WelvirioObject viewport, WelvirioObject message_obj )
        {
            String action = null;
            bool done;
            // Only button events are examined. Buttons 2 and 3 send Abort2 or Abort3 with an empty
            // SubAction and return true, so the caller knows the event was used. Everything else
            // returns false and sends nothing.
            int xevent_id = xevent.getID();

            if( xevent_id == BUTTON_EVENT )
            {
                int button_pressed = WelvirioXScreen.GetButton( xevent );
                done = false;
                switch( button_pressed )
                {
                  case 2:
                    action = "Abort2";
                    done = true;
                    break;
                  case 3:
                    action = "Abort3";
                    done = true;
                    break;
                }
                if( done )
                {
                    UpdateSendMessage( viewport, message_obj, action, null, false );
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Process standard actions.
        /// </summary>

        internal static bool ProcessStandardActions( String action, WelvirioObject viewport, WelvirioObject message_obj )
        {
            // This has the same outcome as ProcessAbortButton, but the decision is based on an
            // action string that has already been derived. Any other action returns false.
            if( (action != null && action.Equals( "Abort2", System.StringComparison.Ordinal )) ||
                (action != null && action.Equals( "Abort3", System.StringComparison.Ordinal )) )
            {
                UpdateSendMessage( viewport, message_obj, action, null, false );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Process standard origins (Done/Cancel).
        /// </summary>

        internal static bool ProcessStandardOrigins( String action, String origin, WelvirioObject viewport, WelvirioObject message_obj )
        {
            // Only Activate actions are considered. Origin Done is forwarded as Activate, and
            // origin Cancel becomes action Cancel, with the origin placed in SubAction. For
            // example, Activate from origin Cancel sends Action Cancel and SubAction Cancel and
            // returns true.
            if( !(action != null && action.Equals( "Activate", System.StringComparison.Ordinal)) )
                return false;
            if( origin == null )
                return false;

            if( origin != null && origin.Equals( "Done", System.StringComparison.Ordinal ) )
                UpdateSendMessage( viewport, message_obj, "Activate", origin, false );
            else if( origin != null && origin.Equals( "Cancel", System.StringComparison.Ordinal ) )
                UpdateSendMessage( viewport, message_obj, "Cancel", origin, false );
            else
                return false;

            return true;
        }

        /// <summary>
        /// Utility to increment or decrement value in a message object.
        /// value_type can be 'n' = horizontal or vertical, 'x' = hor only, 'y' = vert only
        /// or 'u' = whichever of x or y is present.
        /// When false is returned, the value didn't change (remained limit).
        /// </summary>

        internal static bool IncrementValue( WelvirioObject message_obj, char value_type,
          double direction, bool increment_page, bool spinner, bool use_limit, double limit )
        {
            WelvirioObject value_param, inc_obj, wrap_obj, minval_obj, maxval_obj, granul_obj;
            double increment, minval = 0, maxval = 0, value;
            bool wrap = false;

            // Each axis first looks for a "...Param" resource and then for the plain value name.
            // 'u' uses x if either x resource exists and otherwise switches to y. value_type is
            // rewritten so that SetLastValue later receives 'x' or 'y'. An unknown value_type is
            // reported and leaves value_param null.
            value_param = null;
            switch( value_type )
            {
              case 'x':  /* horizontal dimension */
                value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueXParam", OBJECT_TYPE, false, false, false );
                if( value_param == null )
                    value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueX", OBJECT_TYPE, false, false, false );
                break;

              case 'y':  /* vertical dimension */
                value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueYParam", OBJECT_TYPE, false, false, false );
                if( value_param == null )
                    value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueY", OBJECT_TYPE, false, false, false );
                break;

              case 'n':
                value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueParam", OBJECT_TYPE, false, false, false );
                if( value_param == null )
                    value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "Value", OBJECT_TYPE, false, false, false );
                break;

              case 'u':
                value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueXParam", OBJECT_TYPE, false, false, false );
                if( value_param == null )
                    value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueX", OBJECT_TYPE, false, false, false );
                if( value_param != null )
                    value_type = 'x';
                else
                {
                    value_type = 'y';
                    value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueYParam", OBJECT_TYPE, false, false, false );
                    if( value_param == null )
                        value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueY", OBJECT_TYPE, false, false, false );
                }
                break;

            default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    break;
            }

            // A missing value resource returns false, meaning no change.
            if( value_param == null )
            {
                WelvirioGlobal.ErrorHandler( "Reset the handler before running if resource names changed!", 2, null );
                return(false);
            }

            // Without an increment resource, the defaults are 1 per step and 10 per page for
            // spinners, and 0.02 and 0.1 on the 0 to 1 scale otherwise. When the resource exists,
            // its xf_value is used once it is set up and display setup is done; otherwise its raw
            // value is used. Wrap, MinValue and MaxValue follow the same rule.
            inc_obj = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, increment_page ? "PageIncrement" : "Increment", OBJECT_TYPE, false, false, false );
            if( inc_obj == null )
            {
                if( spinner )
                    increment = increment_page ? 10.0 : 1.0;
                else
                    increment = increment_page ? 0.1 : 0.02;
            }
            else increment = inc_obj.is_setup && inc_obj.display_setup_done ? ((WelvirioDDataValue)inc_obj).xf_value : ((WelvirioDDataValue)inc_obj).value;

            // The step is added to the current transformed value. direction is a signed
            // multiplier; for example, 0.5 + 0.02 * -1 gives 0.48.
            value = ((WelvirioDDataValue)value_param).xf_value + increment * direction;

            // The limit clamps only in the direction of travel. Moving up from 0.49 by 0.04 with
            // limit 0.5 gives 0.5. A value below the limit while moving up is left alone.
            if( use_limit )
            {
                if( direction > 0 && value > limit || direction < 0 && value < limit )
                    value = limit;
            }

            // Wrap counts as on only when its value truncates to a nonzero int, so 0.7 counts as
            // off.
            wrap_obj = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "Wrap", OBJECT_TYPE, false, false, false );
            if( wrap_obj == null ) wrap = false;
            else wrap = (int)(wrap_obj.is_setup && wrap_obj.display_setup_done ? ((WelvirioDDataValue)wrap_obj).xf_value : ((WelvirioDDataValue)wrap_obj).value) != 0;

            // For spinners, bounds are applied only when both exist and min <= max. With min 0,
            // max 10 and value -1, the result is 10 with wrap and 0 without. If min > max, no
            // bounds are applied.
            if( spinner ) /* spinner value type */
            {
                minval_obj = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "MinValue", OBJECT_TYPE, false, false, false );
                if( minval_obj != null )
                    minval = minval_obj.is_setup && minval_obj.display_setup_done ? ((WelvirioDDataValue)minval_obj).xf_value : ((WelvirioDDataValue)minval_obj).value;

                maxval_obj = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "MaxValue", OBJECT_TYPE, false, false, false );
                if( maxval_obj != null )
                    maxval = maxval_obj.is_setup && maxval_obj.display_setup_done ? ((WelvirioDDataValue)maxval_obj).xf_value : ((WelvirioDDataValue)maxval_obj).value;

                if( minval_obj != null && maxval_obj != null )
                {
                    if( minval <= maxval )
                    {
                        if( wrap )
                        {
                            if( value < minval ) value = maxval;
                            else if( value > maxval ) value = minval;
                        }
                        else
                        {
                            if( value <= minval ) value = minval;
                            else if( value > maxval ) value = maxval;
                        }
                    }
                }
                else
                {
                    // With only one bound present, wrap is reported and ignored, and that single
                    // bound clamps the value.
                    if( wrap ) WelvirioGlobal.ErrorHandler( "Wrap with missing MinValue or MaxValue.", 4, null );
                    if( minval_obj != null && value <= minval ) value = minval;
                    else if( maxval_obj != null && value > maxval ) value = maxval;
                }
            }
            else /* incrementing 0.0-1.0 */
            {
                // Slider values live in 0 to 1. With wrap, 1.02 becomes 0.0 and -0.02 becomes 1.0.
                // Without wrap, both are clamped to the nearer end.
                if( wrap )
                {
                    if( value < 0.0 ) value = 1.0;
                    else if( value > 1.0 ) value = 0.0;
                }
                else
                {
                    if( value <= 0.0 ) value = 0.0;
                    else if( value > 1.0 ) value = 1.0;
                }

                // Snapping to granularity happens after the clamp. The cached WelvirioDouble
                // result is freed back to DOUBLE_CACHE once its number is taken.
                granul_obj = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "Granularity", OBJECT_TYPE, false, false, false );
                WelvirioDouble new_val = GranulateValue( granul_obj, value );
                if( new_val != null )
                {
                    value = new_val.dvalue;
                    if( new_val != null )
                    {
                        WelvirioUtil.FreeCacheObject( new_val, DOUBLE_CACHE );
                        new_val = null;
                    }
                }
            }

            // When use_limit is set, changes of 0.001 or less count as none, so a step clamped
            // back almost onto the current value returns false. Otherwise the comparison is exact.
            bool value_changed;
            if( use_limit )
                value_changed = (Math.Abs(((WelvirioDDataValue)value_param).xf_value - value) > 1.0/1000.0);
            else
                value_changed = ((WelvirioDDataValue)value_param).xf_value != value;

            if( value_changed )
            {
                // Only non-spinner values update the Change and Last resources, using the resolved
                // axis. SetInversedValue then writes the new value, and true signals that a
                // recalculation is needed.
                if( !spinner ) SetLastValue( message_obj, value_type, value );

                WelvirioUtil.SetInversedValue( value_param, value, true );
                return(true); /* recalc is needed */
            }
            return false;
        }

        /// <summary>
        /// Set ValueChange resource. The change value will be
        /// computed by subtructing a value in resource ValueLast.
        /// </summary>

        internal static void SetLastValue( WelvirioObject message_obj, char value_type, double value )
        {
            WelvirioObject change = null, prev_value = null;

            // The Change and Last resources are chosen by axis: 'x', 'y' or 'n'. Any other code,
            // including 'u', is reported as an error and leaves both null.
            switch( value_type )
            {
              case 'x':  /* horizontal dimension */
                change = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueXChange", OBJECT_TYPE, true, false, false );
                prev_value = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueXLast", OBJECT_TYPE, true, false, false );
                break;

              case 'y':  /* vertical dimension */
                change = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueYChange", OBJECT_TYPE, true, false, false );
                prev_value = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueYLast", OBJECT_TYPE, true, false, false );
                break;

              case 'n':
                change = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueChange", OBJECT_TYPE, true, false, false );
                prev_value = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( message_obj, "ValueLast", OBJECT_TYPE, true, false, false );
                break;

            default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    break;
            }

            // Change receives the new value minus the raw Last value, and then Last takes the new
            // value. For example, Last 0.40 and new 0.42 give Change 0.02 and Last 0.42.
            if( change != null && prev_value != null )
            {
                ((WelvirioDDataValue)change).value = value - ((WelvirioDDataValue)prev_value).value;
                ((WelvirioDDataValue)prev_value).value = value;
            }
            else
                WelvirioGlobal.ErrorHandler( "Reset the handler before running if resource names changed!", 2, null );
        }

        /*
          Granularity can be 0 to 1, with 1.0 corresponding to the least
          detailed value, and 0 representing most detailed value.

          The function uses the value in the obj granularity resource to
          transform the value to the most "granulated",
          e.g. 0.26 with granularity of 0.333 will become 0.669

          Return the transformed value.
        */

        internal static WelvirioDouble GranulateValue( WelvirioObject granularity_obj, double value )
        {
            // A missing granularity object, or a value of 0, returns null, and the caller keeps
            // its unsnapped value.
            if( granularity_obj == null || ((WelvirioDDataValue)granularity_obj).value == 0.0 )
                return null;

            // Dividing by the step 1/g is the same as multiplying by the resource value g. With g
            // = 4, 0.26 * 4 + 0.5 = 1.54 truncates to 1, and 1 / 4 gives 0.25.
            double granularity = 1.0 / ((WelvirioDDataValue)granularity_obj).value;
            int granular_val;
            // Subtracting 0.5 for negative values makes the int truncation round away from zero.
            // For example, -1.54 truncates to -1, giving -0.25 when g = 4.
            if( value < 0.0 )
                granular_val = (int)( value / granularity - 0.5 );
            else
                granular_val = (int)( value / granularity + 0.5 );

            value = (double)granular_val / ((WelvirioDDataValue)granularity_obj).value;

            // The result comes back as a cached WelvirioDouble, and IncrementValue frees it to
            // DOUBLE_CACHE after reading it.
            return WelvirioUtil.NewDoubleValue( value );
        }

        /// <summary>
        /// Set computed value into the specified handler resource.
        /// </summary>

        internal static bool SetHandlerDValue( WelvirioObject viewport, String res_name, double value, WelvirioObject change_obj, bool mand )
        {
            // Returns false when the double data resource is not found; mand is passed through to
            // the lookup.
            WelvirioObject value_obj = WelvirioResUtil.obGetTypedResource( viewport, res_name, DATA_OBJECT, D_TYPE, mand, false );
            if( value_obj == null )
                return false;

            // The value is written and obChangeLocalVP is called only when the value really
            // differs. Setting an equal value changes nothing but still returns true.
            if( ((WelvirioDDataValue)value_obj).value != value )
            {
                ((WelvirioDDataValue)value_obj).value = value;
                value_obj.obChangeLocalVP( change_obj );
            }
            return true;
        }

        /// <summary>
        /// Set specified string into the computed resource, convert to empty string if null.
        /// </summary>

        internal static bool SetHandlerSValue( WelvirioObject viewport, String res_name, String value, WelvirioObject change_obj )
        {
            // Returns false when the string data resource is not found.
            WelvirioObject value_obj = WelvirioResUtil.obGetTypedResource( viewport, res_name, DATA_OBJECT, S_TYPE, false, false );
            if( value_obj == null )
                return false;

            // Null input becomes an empty string before the ordinal comparison, so a stored null
            // is replaced by "" and the change is signalled.
            if( value == null ) value = "";
            if( ((WelvirioSDataValue)value_obj).value == null || value == null || !(((WelvirioSDataValue)value_obj).value.Equals( value, System.StringComparison.Ordinal )) )
            {
                ((WelvirioSDataValue)value_obj).value = value;
                value_obj.obChangeLocalVP( change_obj );
            }
            return true;
        }

        /// <summary>
        /// Set button's label string.
        /// </summary>

        internal static bool SetButtonLabel( WelvirioObject button, String value, WelvirioObject change_obj )
        {
            // Motif and SGIGL viewports that have no LabelString object resource get their label
            // through SetMotifLabel. LabelString is then set through SetHandlerSValue in every
            // case.
            if( button.object_type == WelvirioUtil.ObType.VIEWPORT )
            {
                int widget_type = ((WelvirioScreen)((WelvirioViewport)button).screen).widget_type;
                if( widget_type == MOTIF_WIDGET || widget_type == SGIGL_WIDGET )
                {
                    /* Special case: Motif-style buttons might already
                        contain a _MOTIF_Label object with label string.
                        Set its string instead of computed resource.
                    */
                    if( (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( button, "LabelString", OBJECT_TYPE, false, false, false ) == null )
                    {
                        WelvirioAWT.SetMotifLabel( button, value );
                    }
                }
            }
            // The result reflects only whether a LabelString string data resource exists on the
            // button.
            return SetHandlerSValue( button, "LabelString", value, change_obj );
        }

        /// <summary>
        /// Set button's token value.
        /// </summary>

        internal static void SetButtonToken( WelvirioObject button, int value )
        {
            // When is_setup is set and handler data exists, the token is stored in that data, not in
            // the button.
            if( button.is_setup && ((WelvirioViewport)button).hdata != null )
                SetHandlerDValue( (WelvirioObject) ((WelvirioViewport)button).hdata, "TokenValue", value, button, true );
            else
                SetHandlerDValue( button, "TokenValue", value, button, true );
        }

        /// <summary>
        /// Gets the specified resource from the viewport.
        /// </summary>

        internal static WelvirioObject GetHandlerDValueObj( WelvirioObject viewport, String res_name )
        {
            // Returns the data object rather than its number, or null when the viewport has no
            // such double resource.
            return WelvirioResUtil.obGetTypedResource( viewport, res_name, DATA_OBJECT, D_TYPE, false, false );
        }

        /// <summary>
        /// Get double value of a specified resource.
        /// </summary>

        internal static double GetHandlerDValue( WelvirioObject viewport, String res_name, double def_value )
        {
            // Reads the raw value, not xf_value. def_value is returned only when the resource is
            // missing.
            WelvirioObject value_obj = WelvirioResUtil.obGetTypedResource( viewport, res_name, DATA_OBJECT, D_TYPE, false, false );
            if( value_obj == null )
                return def_value;

            return ((WelvirioDDataValue)value_obj).value;
        }

        /// <summary>
        /// Set string into the subviewport text resource with the name specified
        /// in the third argument.
        /// </summary>

        internal static void SetSubTextString( WelvirioObject main_obj, String string_cs, String res_name, WelvirioObject change_obj, bool mand )
        {
            // The named resource is looked up as a viewport object, and the string is passed to
            // WelvirioNTextHandler through the WelvirioTextHandler alias.
            WelvirioObject text_obj = WelvirioResUtil.obGetTypedResource( main_obj, res_name, VIEWPORT_OBJECT, 0, mand, true );
            if( text_obj != null )
                WelvirioTextHandler.SetTextString( text_obj, string_cs, change_obj );
        }

        /// <summary>
        /// Create full object origin path and place info in the message object.
        /// Path is a delimitted list of all the parent viewports from top-level
        /// viewport to this viewport; elements delimitted by '/').
        /// </summary>

        internal static void SetFullOrigin( WelvirioObject message_obj, WelvirioObject viewport, WelvirioObject top_viewport )
        {
            // A non-empty FullOrigin is kept, so only the first call on a message computes the
            // path. A null path is stored as an empty string.
            String origin = (String) WelvirioResUtil.obGetTypedResourceGen( message_obj, "FullOrigin", S_TYPE, true, false, false );
            if( origin != null && origin.Length != 0 ) return;   /* already set */

            origin = WelvirioHUtil.obCreateHIPathName( viewport, top_viewport );
            WelvirioResUtil.obSetTypedResourceGen( message_obj, "FullOrigin", S_TYPE, ( origin != null ? origin : "" ), false, false );
        }

        /// <summary>
        /// Determines if the specified object is disabled.
        /// </summary>

        internal static bool IsDisabled( WelvirioObject object_cs )
        {
            // An object counts as disabled only when ActiveState exists and is exactly 0. A
            // missing ActiveState means enabled.
            WelvirioObject state_obj = WelvirioResUtil.obGetTypedResource( object_cs, "ActiveState", DATA_OBJECT, D_TYPE, false, false );
            return state_obj != null && ((WelvirioDDataValue)state_obj).value == 0.0;
        }

        /// <summary>
        /// Set the ActiveState resource of the object to the specified value.
        /// </summary>

        internal static void SetActiveState( WelvirioObject object_cs, int state )
        {
            // After the new state is written, msChange is called on the ActiveState object.
            WelvirioObject state_obj = WelvirioResUtil.obGetTypedResource( object_cs, "ActiveState", DATA_OBJECT, D_TYPE, true, false );
            if( state_obj != null )
            {
                ((WelvirioDDataValue)state_obj).value = state;
                WelvirioMessage.msChange( state_obj );
            }
        }

        /// <summary>
        /// Determines if the object is stateless.
        /// </summary>

        internal static int IsStateless( WelvirioObject object_cs )
        {
            // Returns 0 when there is no Stateless resource. Otherwise the value is truncated, so
            // 1.9 gives 1.
            WelvirioObject state_obj = WelvirioResUtil.obGetTypedResource( object_cs, "Stateless", DATA_OBJECT, D_TYPE, false, false );
            return state_obj == null ? 0 : (int) ((WelvirioDDataValue)state_obj).value;
        }

        /// <summary>
        /// If object_cs is null, creates a data value object with
        /// the specified name and value.
        /// </summary>

        internal static WelvirioObject CreateDefaultDObject( WelvirioObject object_cs, String res_name, double value )
        {
            // A non-null object is returned unchanged, with res_name and value ignored.
            if( object_cs == null )
            {
                object_cs = new WelvirioDDataValue( value );
                object_cs.name = res_name;
            }
            return object_cs;
        }

        /// <summary>
        /// If object_cs is null, creates a string value object with
        /// the specified name and string.
        /// </summary>

        internal static WelvirioObject CreateDefaultSObject( WelvirioObject object_cs, String res_name, String value )
        {
            // Same rule as CreateDefaultDObject, but the new object holds a string value.
            if( object_cs == null )
            {
                object_cs = new WelvirioSDataValue( value );
                object_cs.name = res_name;
            }
            return object_cs;
        }
    }
}
