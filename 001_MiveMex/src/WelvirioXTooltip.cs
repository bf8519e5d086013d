/*
 * Drives hover and click feedback for viewports: tooltips, highlight states, MouseOver/MouseClick
 * events and button auto-repeat, all kept in static fields shared by every viewport. A shared
 * tooltip timer runs TooltipCallback. For object tooltips it finds an ancestor viewport that
 * accepts tooltips and calls ProcessMouseOver. That method picks objects at the last pointer
 * position and sends a MouseMove selection message, then hands the picks to obProcessSelection,
 * which passes each one to obProcessTooltip, where each mask bit is handled once while climbing
 * the parent chain. Each Popup* method records its object and viewport, and the matching Erase*
 * undoes it, so AbortTooltip can clear feedback for one viewport or for all. Button repeat uses a
 * second timer that its callback restarts while Activate messages keep being sent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace MiveMex
{
/// Internal class
partial class WelvirioXTooltip
{
/// <summary>
/// Created on the first CreateTooltipTimer call and shared by all viewports; TooltipTimerRefCount
/// counts SetTooltip requests minus DestroyTooltipTimer calls, and the timer is disposed when the
/// count returns to zero.
/// </summary>
internal static object TooltipTimer = null;
internal static int TooltipTimerRefCount = 0;
/// <summary>
/// Set to 1 when RestartTooltipTimer starts the timer, and back to 0 when it is stopped or when
/// TooltipCallback runs, so a nonzero value means a callback is pending.
/// </summary>
internal static long TooltipTimerID = 0;
/// <summary>
/// Viewport of the top screen whose widget holds the tooltip control; EraseTooltip sends its
/// clearing message here and removes the control from this widget.
/// </summary>
internal static WelvirioObject TooltipTopVP = null;
/// <summary>
/// Chart that produced the shown tooltip text; EraseTooltip turns off its chart area's
/// draw_selected flag and redraws it.
/// </summary>
internal static WelvirioObject TooltipChart = null;
internal static Label TooltipLabel = null;
internal static System.Windows.Forms.ToolTip TooltipNative = null;
/// <summary>
/// Set when a tooltip is shown and cleared when it is erased.
/// </summary>
internal static bool FirstTooltipMotion = false;
/// <summary>
/// Created on the first PopupTooltip call and started again on every popup.
/// </summary>
internal static object TooltipDoneTimer = null;
/// <summary>
/// True after a MouseMove selection message that carried a non-empty pick, so the next empty pick
/// still sends one message with a null selection before sending stops.
/// </summary>
internal static bool was_sent = false;
/// <summary>
/// When set, this formatter is asked for the label first, and the TooltipString value is used only
/// if it returns null.
/// </summary>
internal static WelvirioTooltipFormatter TooltipFunc;
/// <summary>
/// Last pointer position in window coordinates, recorded by RestartTooltipTimer; ProcessMouseOver
/// uses it when no mouse event is passed in.
/// </summary>
internal static int WelvirioTooltipLastWinX = 0;
internal static int WelvirioTooltipLastWinY = 0;
/// <summary>
/// Same position in root coordinates (window origin plus window position); PopupTooltip places the
/// tooltip from it and chart hit tests convert it back to screen coordinates.
/// </summary>
internal static int WelvirioTooltipLastRootX = 0;
internal static int WelvirioTooltipLastRootY = 0;
/// <summary>
/// Kind of pending timer request: 1 makes TooltipCallback show a button tooltip, 2 an object
/// tooltip, 0 means none.
/// </summary>
internal static int TimerType = 0;
/// <summary>
/// Type passed to the PopupTooltip call that produced the shown tooltip, 0 when none is shown; it
/// picks the action name that EraseTooltip sends.
/// </summary>
internal static int TooltipType = 0;
internal static WelvirioObject TooltipVP = null;
internal static WelvirioObject TimerVP = null;
/// <summary>
/// State resource currently set to 1 by PopupMoveHighlight, and the viewport that is redrawn when
/// it is reset to 0.
/// </summary>
internal static WelvirioObject MoveHighlightObj = null;
internal static WelvirioObject MoveHighlightVP = null;
/// <summary>
/// Object and viewport of the last MouseOver event sent, so hovering the same object again sends
/// nothing until EraseMoveEvent clears them.
/// </summary>
internal static WelvirioObject MoveEventObj = null;
internal static WelvirioObject MoveEventVP = null;
/// <summary>
/// Click highlight state and its viewport, kept the same way as the move highlight pair.
/// </summary>
internal static WelvirioObject ClickHighlightObj = null;
internal static WelvirioObject ClickHighlightVP = null;
internal static WelvirioObject ClickEventVP = null;
/// <summary>
/// Holds the repeat timer returned by WelvirioUtilTimer.CreateTimer; created on the first
/// StartButtonRepeatTimer call.
/// </summary>
internal static object ButtonRepeatThread = null;
internal static WelvirioObject ButtonRepeatObject = null;
internal static WelvirioObject ButtonRepeatVP = null;
/// <summary>
/// 1 while the repeat timer is pending, 0 once it is stopped or its callback has run.
/// </summary>
internal static long ButtonRepeatTimerID = 0;
internal static int ButtonRepeatTimeout = 0;

/// Internal method
internal static int ProcessMouseOver(
WelvirioObject top_viewport, WelvirioObject viewport,
int mask, MouseEventArgs motion_event)
/* mask is combination of WELVIRIO_TOOLTIP and WELVIRIO_MOUSE_HIGHLIGHT|EVENT */
{
// With a null motion_event (the timer path) the pick uses the recorded window position;
// pick_resolution is truncated to an int pick radius.
WelvirioObject selection_array = WelvirioHUtil.XCreateSelection(motion_event != null ?
motion_event.X : WelvirioTooltipLastWinX,
motion_event != null ? motion_event.Y : WelvirioTooltipLastWinY,
(int)((WelvirioDDataValue) WelvirioGlobal.pick_resolution).value,
top_viewport, viewport);

// The message goes out when something was picked, or once more after an earlier send, so listeners
// also see the selection become empty.
if (selection_array != null || was_sent)
    {
    // The cached shared message is reused, so every field is reset here; earlier uses may have
    // left other values in it.
    WelvirioObject msg_obj = GetEventMessage(false);

    WelvirioResUtil.obSetTypedResourceGen(msg_obj, "ButtonIndex", 2, 0.0, false, false);

    WelvirioResUtil.obSetTypedResourceGen(msg_obj, "EventLabel", 1,
                                     "", false, false);
    WelvirioResUtil.obSetTypedResourceGen(msg_obj, "Format", 1,
                                     "ObjectSelection", false, false);

    WelvirioResUtil.obSetTypedResourceGen(msg_obj, "FullOrigin", 1,
                                     "", false, false);

    if (viewport.name != null)
        {
        WelvirioResUtil.obSetTypedResourceGen(msg_obj, "Origin", 1, 
                                         viewport.name, false, false);

        if (((WelvirioViewport) viewport).input_callback_vp != null)
            WelvirioIHUtil.SetFullOrigin(msg_obj, viewport,
                                    ((WelvirioViewport) viewport).input_callback_vp);
        }
    else
        WelvirioResUtil.obSetTypedResourceGen(msg_obj, "Origin", 1,
                                         "", false, false);

    // The ObjectRef reference is pointed at the selection array only for this send, and its object
    // and from_name are restored afterwards so the cached message does not keep the array.
    WelvirioResourceReference ref_obj = (WelvirioResourceReference)
            WelvirioResUtil.obGetTypedResourceGen(msg_obj, "ObjectRef",
                                             4,
                                             true, false, false);

    ref_obj.object_cs = selection_array;

    string from_name = ref_obj.from_name; /* Set By obGetTypedResourceGen.*/
    ref_obj.from_name = "SelectionArray";

    WelvirioIHUtil.UpdateSendMessage(viewport, msg_obj, "MouseMove", null, false);

    ref_obj.object_cs = null;
    ref_obj.from_name = from_name;
    // An empty pick sets this false, so later empty picks send nothing until something is picked
    // again.
    was_sent = selection_array != null;
    }

if (selection_array == null)
    return 0;

// The selection is processed against the top viewport with button 0 and no returned message, so
// any events are sent right away.
return obProcessSelection(selection_array, mask, top_viewport, (int) 0, null);
}



/// Internal method
internal static int obProcessSelection(
WelvirioObject obj_array, int mask, WelvirioObject viewport,
int button, /* button_index for WELVIRIO_MOUSE_CLICK */
WelvirioObjectRef returned_message)
/* If not null, returns Event Message instead of sending it. */
{
WelvirioObject object_cs, object_cs_parent;
int i = 0;

// Cleared first, so the caller sees null if no object produces a message.
if (returned_message != null)
    returned_message.ptr = null;

// An array of type 10 is walked as a WelvirioList from its start element; any other array is
// walked as a WelvirioDynArray whose current_index starts at -1 and is pre-incremented, so the
// first read is element 0.
int num_objs = obj_array.object_type == 10 ?
               ((WelvirioList) obj_array).size : ((WelvirioDynArray) obj_array).size;

if (obj_array.object_type == 10)
    ((WelvirioList) obj_array).current_index = ((WelvirioList) obj_array).start;
else
    ((WelvirioDynArray) obj_array).current_index = -1;

for (int index = 0; index < num_objs; index++)
        {
        if (obj_array.object_type != 10)
            object_cs = (WelvirioObject)
                        ((WelvirioDynArray) obj_array).array[++
                                    ((WelvirioDynArray) obj_array).current_index];
        else
            object_cs = (WelvirioObject) ((WelvirioList) obj_array).lsGetElemSetNext();
        
        // Objects that are not set up are skipped entirely.
        if (! object_cs.is_setup) /* used */
                continue;

        int curr_mask;
        bool obj_visible = object_cs.is_visible; /* visible */
        object_cs_parent = WelvirioHUtil.obGetParent(object_cs);
        bool parent_visible = obIsVisible(object_cs_parent);

        // A visible object whose ancestors are visible gets the full mask, unless its viewport's
        // screen is hidden. An invisible object under visible ancestors keeps only bit 4 (the
        // MouseOverState highlight). For example, mask 6 becomes 4. Anything else is skipped.
        if (obj_visible && parent_visible != false)
            {
            WelvirioObject vp = object_cs.object_type == 13 ?
                           object_cs : ((WelvirioViewported) object_cs).viewport;

            if (! ((WelvirioScreen) ((WelvirioViewport) vp).screen).visible)
                continue;

            curr_mask = mask;
            }
        else if (parent_visible != false) 
                 curr_mask = mask & 4;
        else
            continue;

        if (curr_mask != 0)
            {
            i = obProcessTooltip(object_cs, object_cs, curr_mask,
                                 viewport, button, returned_message);

            // The first object that handles any bit ends the loop, and its result is returned; if
            // none does, the result is 0.
            if (i != 0)
                break;
            }
        }

return i;
}



/// Internal method
/* Internal methods */
internal static int obProcessTooltip(
WelvirioObject object_cs, WelvirioObject orig_obj, int mask,
WelvirioObject viewport,
int button, /* button index for WELVIRIO_MOUSE_CLICK */
WelvirioObjectRef returned_message)
/* If not null, returns Event Message instead of sending it. */
{
string label_string = null;
WelvirioObject sel_obj;
WelvirioObject tooltip;
int ret_mask = 0;

// This null check also ends the parent recursion below when the chain runs out.
if (object_cs == null || mask == 0)
    return 0;

// Bit 2 asks for a tooltip label.
if ((mask & 2) != 0)
    {
    string tooltip_s = "ObjectTooltip";

    // When the viewport's tooltip flags include bit 8, the object name is the label and the
    // TooltipString resource is not read.
    if ((((WelvirioViewport) viewport).tooltip & 8) != 0)
        label_string = object_cs.name; /* name */
    else
        if (object_cs.has_resources) /* pickable */
            {
            tooltip = WelvirioResUtil.obGetTypedResource(object_cs, "TooltipString",
                                                    2, 1,
                                                    false, false);
            if (tooltip != null)
                {
                if (TooltipFunc != null)
                    label_string = TooltipFunc.GetString(viewport, object_cs,
                                                         tooltip, 
                                                         WelvirioTooltipLastRootX,
                                                         WelvirioTooltipLastRootY);

                // Once display setup is done the xf_value of the string resource is used,
                // otherwise its plain value.
                if (label_string == null)
                    label_string = tooltip.display_setup_done ?
                            ((WelvirioSDataValue) tooltip).xf_value : 
                            ((WelvirioSDataValue) tooltip).value; /* value */

                if (label_string != null && label_string.Length > 0)
                    {
                    int chart_type = 0;

                    /* Check if the user selected the tooltip or a selected
                     * axis in the Chart/Axis Tooltip Mode. */
                    if (label_string.StartsWith("$ChartTooltip", StringComparison.Ordinal))
                        chart_type = 38; 
                    else if (label_string.StartsWith("$AxisTooltip", StringComparison.Ordinal))
                        chart_type = 41;

                    // A label starting with one of these prefixes is not shown as text. Its text
                    // is dropped and replaced by a string computed from the chart or axis under
                    // the pointer, and the event action becomes SpecialTooltip.
                    if (chart_type != 0)
                        {
                        tooltip_s = "SpecialTooltip";
                        label_string = null;

                        // The chart or axis is either the object itself, if it has the matching
                        // type, or the nearest parent of that type above the tooltip resource
                        // within the viewport.
                        if (object_cs.object_type == chart_type)
                            sel_obj = object_cs;
                        else
                            sel_obj = WelvirioHUtil.obGetTypedParent(tooltip, viewport,
                                                                chart_type);
                        if (sel_obj != null && sel_obj.display_setup_done)
                            {
                            // For a type 38 object, a chart area tooltip_mode xf_value of 0 means
                            // no tooltip string is produced.
                            if (! (sel_obj.object_type == 38 &&
                                ((WelvirioDDataPoint) ((WelvirioChartArea) ((WelvirioChart) sel_obj).chart_area).tooltip_mode).xf_value == 0))
                                {
                                // The root pointer position plus 0.5, the centre of the pixel, is
                                // converted into the object's screen coordinates and tested
                                // against its bounds, with both edges included.
                                WelvirioPoint pp = (WelvirioPoint) WelvirioUtil.GetCacheObject(3);
                                pp.x = WelvirioTooltipLastRootX + 0.5;
                                pp.y = WelvirioTooltipLastRootY + 0.5;
                        
                                WelvirioXScreen.scRootToScreen(((WelvirioViewport) ((WelvirioViewported) sel_obj).viewport).screen, pp);

                                if (pp.x >= ((WelvirioDrawable) sel_obj).bounds.p1.x && 
                                    pp.x <= ((WelvirioDrawable) sel_obj).bounds.p2.x &&
                                    pp.y >= ((WelvirioDrawable) sel_obj).bounds.p1.y && 
                                        pp.y <= ((WelvirioDrawable) sel_obj).bounds.p2.y)
                                    {
                                    if (chart_type == 38)
                                        {
                                        label_string = 
                                        ((WelvirioChart) sel_obj).chGetTooltipString(
                                                                    pp.x, pp.y,
                                                                    20, 20, null,
                                                                    true);
                                        // The chart is remembered only when it returns a non-empty
                                        // string, so EraseTooltip later clears its selection
                                        // drawing.
                                        if (label_string != null &&
                                            label_string.Length > 0)
                                            TooltipChart = sel_obj;
                                        }
                                    else
                                        label_string = ((WelvirioAxis) sel_obj).axGetTooltipString(pp.x, pp.y, null);
                                    }
                                
                                if (pp != null)
                                    {
                                    // The point came from the type 3 object cache and goes back to
                                    // it.
                                    WelvirioUtil.FreeCacheObject(pp, 3);
                                    pp = null;
                                    }
                                }
                            }
                        } /* Special chart tooltip */
                    } /* Non-null */
                }
            } /* Pickable */
        
        // Bit 2 is reported as handled whenever a label exists. Bit 64 in the mask skips the popup
        // and only sends the tooltip event; otherwise the event is sent once the popup is shown.
        if (label_string != null && label_string.Length > 0)
            {
            ret_mask |= 2;
            if ((mask & 64) != 0 ||
                PopupTooltip(label_string, viewport, 2))
                {
                SendMouseEvent(viewport, object_cs, orig_obj, tooltip_s,
                               label_string, 0, returned_message);
                }
            }
        }

// All remaining bits read resources, so objects without resources only pass the unhandled bits to
// their parent.
if (object_cs.has_resources) /* pickable */
    {
    string event_label;

    if ((mask & 4) != 0)
        {
        WelvirioObject state_obj = WelvirioResUtil.obGetTypedResource(object_cs,
                                                            "MouseOverState",
                                                            2, 2,
                                                            false, false);
        if (state_obj != null)
            {
            ret_mask |= 4;

            // The redraw target is the object itself when it is of type 13, otherwise the viewport
            // it belongs to.
            PopupMoveHighlight(state_obj, object_cs.object_type == 13 ?
                               object_cs : ((WelvirioViewported) object_cs).viewport);
            }
        }

    if ((mask & 8) != 0)
        {
        event_label = (string) WelvirioResUtil.obGetTypedResourceGen(object_cs,
                                                                "MouseOverEvent",
                                                                1,
                                                                false, false, false);
        if (event_label != null)
            {
            ret_mask |= 8;

            PopupMoveEvent(viewport, object_cs, orig_obj, event_label,
                           returned_message);
            }
        }

    // Bit 32 covers both the MouseClickState highlight and the MouseClickToggle state, and either
    // one marks the bit as handled.
    if ((mask & 32) != 0)
        {
        WelvirioObject state_obj = WelvirioResUtil.obGetTypedResource(object_cs,
                                                            "MouseClickState",
                                                            2, 2,
                                                            false, false);
        if (state_obj != null)
            {
            ret_mask |= 32;

            PopupClickHighlight(state_obj, object_cs.object_type == 13 ?
                                object_cs : ((WelvirioViewported) object_cs).viewport);
            }

        state_obj = WelvirioResUtil.obGetTypedResource(object_cs,
                                                  "MouseClickToggle",
                                                  2, 2,
                                                  false, false);
        if (state_obj != null)
            {
            ret_mask |= 32;
            
            ToggleClick(state_obj, object_cs.object_type == 13 ?
                        object_cs : ((WelvirioViewported) object_cs).viewport);
            }
        }

    // Bit 16 sends the MouseClickEvent label with the button index.
    if ((mask & 16) != 0)
        {
        event_label = (string) WelvirioResUtil.obGetTypedResourceGen(object_cs,
                                                                "MouseClickEvent",
                                                                1,
                                                                false, false, false);
        if (event_label != null)
            {
            ret_mask |= 16;

            PopupClickEvent(viewport, object_cs, orig_obj, event_label, button,
                            returned_message);
            }
        }
    } /* Check pickable */

/* Abort if found all masks, or is the top viewport,
 * or is not visible.
 */
if (ret_mask != mask && object_cs != viewport && object_cs.is_setup) /* used */
    {
    // Only the bits not yet handled are passed up, with orig_obj kept. For example, mask 6 on an
    // object that has only a tooltip returns 2 and asks its parent for 4. The climb stops at the
    // viewport, at an object that is not set up, or when the parent is null.
    WelvirioObject parent = WelvirioHUtil.obGetParent(object_cs);

    ret_mask |= obProcessTooltip(parent, orig_obj, mask & ~ret_mask,
                                 viewport, button, returned_message);
    }

return ret_mask;
}

internal static void StopTooltipTimer()
/* Stop and destroy the tooltip timer */
{
// Only a pending timer is stopped; the fields are then reset so TooltipCallback sees no request.
if (TooltipTimerID != 0)
    {
    WelvirioUtilTimer.StopTimer(TooltipTimer);
    TooltipTimerID = 0;
    TimerVP = null;
    TimerType = 0;
    }
}



internal static void RestartTooltipTimer(WelvirioObject viewport,
int type, WelvirioEvent event_cs)
{
// Any pending request is dropped first, so only the latest hover or press is timed.
StopTooltipTimer();

// Only mouse events update the recorded pointer; the root position is the screen's root origin
// plus the window position.
if (event_cs != null && event_cs.event_args is MouseEventArgs)
    {
    Point rp = WelvirioCS.GetRootOrigin(((WelvirioViewport) viewport).screen, true);

    WelvirioTooltipLastWinX = ((MouseEventArgs) event_cs.event_args).X;
    WelvirioTooltipLastWinY = ((MouseEventArgs) event_cs.event_args).Y;
    WelvirioTooltipLastRootX = rp.X + WelvirioTooltipLastWinX;
    WelvirioTooltipLastRootY = rp.Y + WelvirioTooltipLastWinY;
    }

int timeout_msec;
// Type 2 uses the mouse timeout and other types use the button timeout, both in seconds. The added
// 0.000001 keeps a value stored just below a whole millisecond from truncating one lower; 0.5 s
// gives 500 ms.
if (type == 2)
    timeout_msec = (int) (1000 *
                          (((WelvirioDDataValue) WelvirioGlobal.mouse_timeout).value +
                           0.000001));
else
    timeout_msec = (int) (1000 *
                          (((WelvirioDDataValue) WelvirioGlobal.button_timeout).value +
                           0.000001));

WelvirioUtilTimer.StartTimer(TooltipTimer, timeout_msec, true);

// Recorded after starting, so TooltipCallback knows which viewport and tooltip kind to handle.
TooltipTimerID = 1;
TimerVP = viewport;
TimerType = type;
}


internal static void AbortTooltip(WelvirioObject viewport,
bool abort_highlight, bool abort_move_event, bool abort_click)
{
// A null viewport clears every kind of feedback. The tooltip timer and the shown tooltip are
// always considered, while highlights and events are cleared only when their flags ask for it.
if (viewport == null || viewport == TimerVP)
    StopTooltipTimer();

if (viewport == null || viewport == TooltipVP)
    EraseTooltip();

if (abort_highlight)
    {
    if (viewport == null || viewport == MoveHighlightVP)
        EraseMoveHighlight();
    }
if (abort_move_event)
    {
    if (viewport == null || viewport == MoveEventVP)
        EraseMoveEvent();
    }
if (abort_click)
    {
    if (viewport == null || viewport == ClickHighlightVP)
        EraseClickHighlight();
    if (viewport == null || viewport == ClickEventVP)
        EraseClickEvent();
    }
}



internal static void TooltipCallback()
{
WelvirioObject top_viewport, object_cs;
int timer_type;
WelvirioObject viewport;

// The request is copied and cleared before any work, so the handlers below can start a new timer
// without that request being lost.
timer_type = TimerType;
viewport = TimerVP;
TooltipTimerID = 0; /* indicate that the timer callback had happened. */
TimerType = 0;
TimerVP = null;

if (timer_type == 0 || viewport == null)
    return;

switch (timer_type)
   {
    // A button tooltip is not shown again if one is already up for this viewport; its label comes
    // from the message object held in the viewport's hdata.
    case 1:

        /* Don't pop up the button tooltip if it is already shown. */
        if (TooltipType == 1 && TooltipVP == viewport)
            return;
        object_cs = (WelvirioObject) ((WelvirioViewport) viewport).hdata;

        if (object_cs == null)
            return;

        string label_string = WelvirioButtonHandler.GetTooltip(object_cs);

        if (label_string == null)
            return;

        if (PopupTooltip(label_string, viewport, 1))
            SendMouseEvent(viewport, viewport, viewport, "ButtonTooltip",
                           label_string, 0, null);
        break;

    case 2:

        // An object tooltip is processed only if some viewport from here upward accepts tooltips.
        top_viewport = GetTooltipViewport(viewport, 2);
        
        if (top_viewport != null)
            ProcessMouseOver(top_viewport, viewport, 2, null);
        break;

    default:
        WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
        break;
    }
}



internal static void EraseMoveHighlight()
{
// The highlight state goes back to 0; the redraw is skipped while the viewport is not
// display-set-up or is resetting.
if (MoveHighlightObj != null)
    {
    WelvirioResUtil.obSetTypedResourceGen(MoveHighlightObj, null, 2, 0.0, false, false);

    if (MoveHighlightVP.display_setup_done && !((WelvirioViewport) MoveHighlightVP).resetting) /* added */
        ((WelvirioViewport) MoveHighlightVP).vpUpdateDraw();

    MoveHighlightObj = null;
    MoveHighlightVP = null;
    }

}


internal static void PopupMoveHighlight(WelvirioObject state_obj, WelvirioObject viewport)
{
// Hovering the same state object again does nothing, which avoids a redundant erase and redraw.
if (state_obj == MoveHighlightObj) /* state the same */
    return;

EraseMoveHighlight();

// The previous highlight is erased first, so at most one move highlight is active.
WelvirioResUtil.obSetTypedResourceGen(state_obj, null, 2, 1.0, false, false); /* Highlight */
((WelvirioViewport) viewport).vpUpdateDraw();

MoveHighlightObj = state_obj;
MoveHighlightVP = viewport;
}




internal static void EraseClickHighlight()
{
if (ClickHighlightObj != null)
    {
    WelvirioResUtil.obSetTypedResourceGen(ClickHighlightObj, null, 2, 0.0, false, false);

    if (ClickHighlightVP.display_setup_done && !((WelvirioViewport) ClickHighlightVP).resetting) /* added */
        ((WelvirioViewport) ClickHighlightVP).vpUpdateDraw();

    ClickHighlightObj = null;
    ClickHighlightVP = null;
    }
}



internal static void ToggleClick(WelvirioObject state_obj, WelvirioObject viewport)
{
// The current value is read into a cached double, which is returned to the type 4 cache before the
// new value is written.
WelvirioDouble ds = (WelvirioDouble) WelvirioResUtil.obGetTypedResourceGen(state_obj, null,
                                                            2,
                                                            true, false, false);

if (ds != null)
    {
    double value = ds.dvalue;
    
    if (ds != null)
        {
        WelvirioUtil.FreeCacheObject(ds, 4);
        ds = null;
        }
    
    // A value of exactly 1 becomes 0, and any other value becomes 1; for example, 0.5 becomes 1.
    if (value == 1)
        value = 0; /* Toggle */
    else
        value = 1; /* Toggle */
    
    WelvirioResUtil.obSetTypedResourceGen(state_obj, null, 2,
                                     value, false, false);
    
    ((WelvirioViewport) viewport).vpUpdateDraw();
    }
}



internal static void PopupClickHighlight(WelvirioObject state_obj, WelvirioObject viewport)
{
// Unlike the move highlight there is no same-object check, so each click erases and sets the
// highlight again.
EraseClickHighlight();

WelvirioResUtil.obSetTypedResourceGen(state_obj, null, 2, 1.0, false, false); /* Highlight */
((WelvirioViewport) viewport).vpUpdateDraw();

ClickHighlightObj = state_obj;
ClickHighlightVP = viewport;
}



internal static void PopupMoveEvent(WelvirioObject viewport, WelvirioObject object_cs,
WelvirioObject orig_obj, string event_label, WelvirioObjectRef returned_message)
{
// Moving over the same object sends no further MouseOver event.
if (object_cs == MoveEventObj) /* object the same */
    return;

SendMouseEvent(viewport, object_cs, orig_obj, "MouseOver", event_label, 0,
               returned_message);

// State is recorded only for a message that was actually sent, so a message returned to the caller
// is never cleared later by EraseMoveEvent.
if (returned_message == null)
    {
    MoveEventObj = object_cs;
    MoveEventVP = viewport;
    }
}



internal static void EraseMoveEvent()
{
// The clearing MouseOver message has no object and an empty label and origin.
if (MoveEventVP != null)
    {
    /* Send message to the original viewport whose callback is called. */
    SendMouseEvent(MoveEventVP, null, null, "MouseOver", null, 0, null);

    MoveEventObj = null;
    MoveEventVP = null;
    }
}



internal static void PopupClickEvent(WelvirioObject viewport, WelvirioObject object_cs,
WelvirioObject orig_obj, string event_label, int button,
WelvirioObjectRef returned_message)
{
SendMouseEvent(viewport, object_cs, orig_obj, "MouseClick", event_label,
               button, returned_message);

// As with move events, only a sent click is remembered for the later MouseRelease.
if (returned_message == null)
    ClickEventVP = viewport;
}



internal static void EraseClickEvent()
{
if (ClickEventVP != null)
    {
    // Sends MouseRelease with no object to the viewport that got the click.
    SendMouseEvent(ClickEventVP, null, null, "MouseRelease", null, 0, null);
    ClickEventVP = null;
    }
}




internal static void SendMouseEvent(WelvirioObject viewport,
WelvirioObject object_cs /* may be null */,
WelvirioObject orig_obj /* may be null */, string action,
string event_label, int button,
WelvirioObjectRef returned_message)
{
/* For MouseClick, object_cs identifies selected object. */

WelvirioObject msg = GetEventMessage(returned_message != null);
// A returned message is created fresh so the caller owns it; a sent one reuses the cached shared
// message.
WelvirioResUtil.obSetTypedResourceGen(msg, "Format", 1,
                                 "CustomEvent",
                                 false, false);
WelvirioResUtil.obSetTypedResourceGen(msg, "ButtonIndex", 2, (double) button, false, false);
WelvirioResUtil.obSetTypedResourceGen(msg, "EventLabel", 1,
                                 event_label != null ? event_label : "",
                                 false, false);
WelvirioResUtil.obSetTypedResourceGen(msg, "FullOrigin", 1,
                                 "", false, false);
                    
// FullOrigin is filled only when the message is sent and the viewport has an input callback
// viewport. An unnamed object leaves it empty.
if (((WelvirioViewport) viewport).input_callback_vp != null && returned_message == null)
    {
    if (object_cs == null)
        WelvirioIHUtil.SetFullOrigin(msg, viewport,
                                ((WelvirioViewport) viewport).input_callback_vp);
    else
        if (object_cs.name != null) /* name */
            WelvirioIHUtil.SetFullOrigin(msg, object_cs,
                                    ((WelvirioViewport) viewport).input_callback_vp);
    }

string origin_name;

if (object_cs != null && object_cs.name != null)
    origin_name = object_cs.name;
else
    origin_name = "";

WelvirioResUtil.obSetTypedResourceGen(msg, "Origin", 1, origin_name,
                                 false, false);

// Both references point at the objects for this message. After a send they are cleared so the
// cached message does not keep them; a returned message keeps them and stores the action, because
// no UpdateSendMessage call supplies it.
WelvirioResourceReference rf1 = (WelvirioResourceReference)
                           WelvirioResUtil.obGetTypedResourceGen(msg, "ObjectRef",
                                                            4,
                                                            true, false, false);
WelvirioResourceReference rf2 = (WelvirioResourceReference)
                           WelvirioResUtil.obGetTypedResourceGen(msg, "OrigObjectRef",
                                                            4,
                                                            true, false, false);
rf1.object_cs = object_cs;
rf2.object_cs = orig_obj;

if (returned_message != null)
    {
    WelvirioResUtil.obSetTypedResourceGen(msg, "Action", 1,
                                     action,
                                     false, false);
    returned_message.ptr = msg;
    }
else
    {
    WelvirioIHUtil.UpdateSendMessage(viewport, msg, action, null, false);
    rf1.object_cs = null;
    rf2.object_cs = null;
    }
}


internal static WelvirioObject GetEventMessage(bool create_new)
/* Return the cached Event Message object. */
{
/* Set MessageObject to a static variable. Generate a new one
 * if returning it. */
if (WelvirioGlobal.MessageObject != null && ! create_new)
    return WelvirioGlobal.MessageObject;

// The message gets an OrigObject hard link, an EventLabel string and a ButtonIndex double. Only
// the message built with create_new false is cached, so every create_new true call builds a new
// one.
WelvirioObject msg_ref = WelvirioIHUtil.CreateMessage(null);

WelvirioObject orig_object_link =
WelvirioResourceReference.obCreateHardLink(null, "OrigObject", "OrigObjectRef");
((WelvirioContainer) msg_ref).Add(orig_object_link, 0, 0, null, null);

WelvirioObject eventlabel_string = new WelvirioSDataValue((string) null);
eventlabel_string.name = "EventLabel";
((WelvirioContainer) msg_ref).Add(eventlabel_string, 0, 0, null, null);

WelvirioObject buttonindex_double = new WelvirioDDataValue(0.0);
buttonindex_double.name = "ButtonIndex";
((WelvirioContainer) msg_ref).Add(buttonindex_double, 0, 0, null, null);

if (! create_new)
    WelvirioGlobal.MessageObject = msg_ref;

return msg_ref;
}



internal static void obProcessSelectionEvent(WelvirioObject viewport,
WelvirioObject obj_array, int button)
{
// The same reset-and-restore steps as in ProcessMouseOver send one MouseClick selection message
// for the whole pick.
WelvirioObject msg_obj = GetEventMessage(false);
                    
WelvirioResUtil.obSetTypedResourceGen(msg_obj, "ButtonIndex", 2,
                                 (double) button, false, false);
WelvirioResUtil.obSetTypedResourceGen(msg_obj, "Origin", 1,
                                 "", false, false);
WelvirioResUtil.obSetTypedResourceGen(msg_obj, "EventLabel",
                                 1, "",
                                 false, false);
WelvirioResUtil.obSetTypedResourceGen(msg_obj, "Format", 1,
                                 "ObjectSelection",
                                 false, false);
                    
WelvirioResourceReference ref_obj = (WelvirioResourceReference)
                               WelvirioResUtil.obGetTypedResourceGen(msg_obj, "ObjectRef",
                                                                4,
                                                                true, false, false);
ref_obj.object_cs = obj_array;
string from_name = ref_obj.from_name; /* Set By obGetTypedResourceGen. */
ref_obj.from_name = "SelectionArray";

WelvirioIHUtil.UpdateSendMessage(viewport, msg_obj, "MouseClick", null, false);

ref_obj.object_cs = null;
ref_obj.from_name = from_name;

// Button 1 uses mask 48 (click event plus click state and toggle); any other button uses mask 16,
// the click event only.
obProcessSelection(obj_array,
                   button == 1 ?
                   48 :
                   16,
                   viewport, button, null);
}

internal static void EraseTooltip()
/* Destroy the currently displayed tooltip */
{
// Nothing happens when no tooltip is shown; otherwise the clearing message names ButtonTooltip or
// ObjectTooltip according to TooltipType.
if (TooltipType != 0)
    {
    /* Send message to the original viewport whose callback is called. */
    SendMouseEvent(TooltipTopVP, null, null,
                   TooltipType == 1 ? 
                   "ButtonTooltip" : "ObjectTooltip",
                   null, 0, null);

    // The native tooltip is hidden, deactivated and disposed; the label tooltip is removed from
    // the top screen widget and disposed.
    if (WelvirioGlobal.native_tooltip != 0)
        {
        TooltipNative.Hide(((WelvirioScreen) ((WelvirioViewport) TooltipTopVP).screen).widget);
        TooltipNative.Active = false;
        TooltipNative.RemoveAll();
        TooltipNative.Dispose();
        TooltipNative = null;
        }
    else
        {
        Control parent =
            ((WelvirioScreen) ((WelvirioViewport) TooltipTopVP).screen).widget;

        parent.Controls.Remove(TooltipLabel);
        TooltipLabel.Dispose();
        TooltipLabel = null;
        }

    FirstTooltipMotion = false;
    TooltipType = 0;
    TooltipVP = null;
    TooltipTopVP = null;
    
    if (TooltipChart != null)
        {
        WelvirioObject chart_area = ((WelvirioChart) TooltipChart).chart_area;

        ((WelvirioChartArea) chart_area).draw_selected = false;
        
        // The chart is redrawn only if it is still in use and both it and its viewport are
        // display-set-up and not resetting.
        if (TooltipChart.is_setup) /* used */
            {
            WelvirioObject viewport = ((WelvirioViewported) TooltipChart).viewport;

            if (viewport.display_setup_done && /* added */
                ! ((WelvirioViewport) viewport).resetting &&
                TooltipChart.display_setup_done) /* added */
                {
                WelvirioMessage.msChange(chart_area);
                ((WelvirioViewport) viewport).vpUpdateDraw();
                }
            }
        TooltipChart = null;
        }
    }
}



internal static bool PopupTooltip(string label_string, WelvirioObject viewport, int type)
{
Control widget = null;

if (viewport == null) 
    return false;

// The previous tooltip is erased first, so at most one tooltip exists at a time.
EraseTooltip();

if (WelvirioGlobal.native_tooltip != 0)
    TooltipNative = new ToolTip();
else
    {
    TooltipLabel = new WelvirioCSTooltipLabel();
    TooltipLabel.Text = label_string;
    }

Color label_color;
// A negative first colour component selects the system tooltip colours instead of the configured
// colour.
if (((WelvirioGDataValue) WelvirioGlobal.tooltip_label_color).value.x >= 0)
    label_color = WelvirioCS.NewColor((float) (((WelvirioGDataValue) WelvirioGlobal.tooltip_label_color).value.x),
                                 (float) (((WelvirioGDataValue) WelvirioGlobal.tooltip_label_color).value.y),
                                 (float) (((WelvirioGDataValue) WelvirioGlobal.tooltip_label_color).value.z));
else 
    label_color = Color.FromKnownColor(KnownColor.InfoText);

Color bg_color;
if (((WelvirioGDataValue) WelvirioGlobal.tooltip_bg_color).value.x >= 0)
    bg_color = WelvirioCS.NewColor((float) (((WelvirioGDataValue) WelvirioGlobal.tooltip_bg_color).value.x),
                              (float) (((WelvirioGDataValue) WelvirioGlobal.tooltip_bg_color).value.y),
                              (float) (((WelvirioGDataValue) WelvirioGlobal.tooltip_bg_color).value.z));
else
    bg_color = Color.FromKnownColor(KnownColor.Info);

if (WelvirioGlobal.native_tooltip != 0)
    {
    TooltipNative.ForeColor = label_color;
    TooltipNative.BackColor = bg_color;
    }
else
    {
    TooltipLabel.ForeColor = label_color;
    TooltipLabel.BackColor = bg_color;
    }

// The tooltip lives on the top screen's widget, so its position is the root pointer position minus
// that screen's root origin.
TooltipTopVP = ((WelvirioViewported) WelvirioXScreen.GetTopScreen(((WelvirioViewport) viewport).screen)).viewport;

int x, y;
Point origin = WelvirioCS.GetRootOrigin(((WelvirioViewport) TooltipTopVP).screen, true);

x = WelvirioTooltipLastRootX - origin.X;
y = WelvirioTooltipLastRootY - origin.Y;

// Native balloon tips (mode 2, not on Mono) are moved up and left to sit above the cursor. Other
// native tips go 12 right and 18 (Mono) or 54 pixels down.
if (WelvirioGlobal.native_tooltip != 0)
    {
    if (WelvirioGlobal.native_tooltip == 2 && ! WelvirioGlobal.is_mono_real) // balloon tip
        {
        // Shift the balloon tip to hover above the cursor.
        x -= 12;
        y -= 18;
        }
    else
        {
        /* Put the origin of the tooltip below the cursor. */
        x += 12;

        if (WelvirioGlobal.is_mono_real)
            y += 18;
        else
            y += 54;
        }
    }
else
    {
    // The label tooltip starts 12 right and 18 below the cursor and is then kept inside the
    // visible part of the window.
    x += 12;
    y += 18;

    widget = 
        ((WelvirioScreen) ((WelvirioViewport) TooltipTopVP).screen).widget;
    Size tt_size = new Size(TooltipLabel.PreferredWidth,
                            TooltipLabel.PreferredHeight);

    Size ssize = widget.ClientSize;

    /* Constrain the tooltip to the window area. */
    Size screen_size = WelvirioCS.getScreenSize();
    
    Point location = origin;
    
    /* Corners of the visible region of the screen window
     * in the full screen coordinates.
     */
    int scr_x1 = (location.X > 0) ? location.X : 0;
    int scr_y1 = (location.Y > 0) ? location.Y : 0;
    int scr_x2 = (screen_size.Width < location.X +
                  ssize.Width) ?
                    screen_size.Width : location.X + ssize.Width;
    int scr_y2 = (screen_size.Height < location.Y +
                  ssize.Height) ?
                    screen_size.Height : location.Y + ssize.Height;
    
    /* Size of the visible region of the screen. */
    int win_width = scr_x2 - scr_x1;
    int win_height = scr_y2 - scr_y1;
    
    /* Check if there is enough space to show the tooltip within
     * the screen area.
     */
    int tt_x2 = WelvirioTooltipLastRootX + 12 + tt_size.Width;
    int tt_y2 = WelvirioTooltipLastRootY + 18 + tt_size.Height;
    
    // No adjustment is made when the window has no visible area.
    if (win_width > 0 && win_height > 0)
        {
        // Example: screen and window both 1920 wide at origin 0, pointer at 1850, tooltip 200
        // wide. tt_x2 is 2062 > 1920, so x becomes 1850 - 200 - 5 = 1645, left of the cursor. If
        // that would cross the left edge, the tooltip starts at the visible edge instead.
        if (tt_x2 > scr_x2)
            {
            /* Requested x2 doesn't fit to the screen. */
            if (tt_size.Width >= win_width)
                /* Tooltip too big. Shift it into visible region,
                 * where its beginning will be visible.
                 */
                x = scr_x1 - origin.X;
            else
                {
                /* Shift left of the cursor. */
                int new_tt_x = WelvirioTooltipLastRootX - origin.X - tt_size.Width - 5;
                if (new_tt_x + origin.X >= scr_x1)
                    x = new_tt_x; /* Falls into the window. */
                else
                    x = scr_x1 - origin.X;
                }
            }
        
        // The vertical check mirrors the horizontal one, moving the tooltip above the cursor or to
        // the top visible edge.
        if (tt_y2 >= scr_y2)
            {
            /* Requested y2 doesn't fit to the screen. */
            if (tt_size.Height >= win_height)
                /* Tooltip too big. Shift it into visible region,
                 * where its beginning will be visible.
                 */
                y = scr_y1 - origin.Y;
            else
                {
                /* Shift above the cursor. */
                int new_tt_y = WelvirioTooltipLastRootY - origin.Y - tt_size.Height - 5;
                if (new_tt_y + origin.Y >= scr_y1)
                    y = new_tt_y; /* Falls into the window. */
                else
                    y = scr_y1 - origin.Y;
                }
            }
        }
    TooltipLabel.SetBounds(x, y, tt_size.Width, tt_size.Height);
    }

// These are recorded before showing, so EraseTooltip and AbortTooltip can find the tooltip.
TooltipType = type;
TooltipVP = viewport;
FirstTooltipMotion = true;

if (WelvirioGlobal.native_tooltip != 0)
    {
    TooltipNative.IsBalloon = WelvirioGlobal.native_tooltip == 2;
    TooltipNative.Show(label_string,
                       ((WelvirioScreen) ((WelvirioViewport) TooltipTopVP).screen).widget,
                       x, y);
    }
else
    {
    widget.Controls.Add(TooltipLabel);
    // Index 0 puts the label at the front of the widget's child controls.
    widget.Controls.SetChildIndex(TooltipLabel, 0);
    TooltipLabel.Show();
    }

// The done timer is created once and started again on every popup.
if (TooltipDoneTimer == null)
    TooltipDoneTimer = WelvirioUtilTimer.CreateTimer(1, false,
                                                new WelvirioTooltipTimerDoneClass());

WelvirioUtilTimer.StartTimer(TooltipDoneTimer, 0, false);

return true;
}



internal static WelvirioObject GetTooltipViewport(WelvirioObject viewport, int mask)
{
// In run mode 1 no tooltip viewport is returned for viewports inside the main drawing area
// viewport.
if (WelvirioGlobal.run_mode == 1 &&
    WelvirioHUtil.obIsChildOf(viewport, WelvirioGlobal.main_drawing_area_vp, false))
    return null;

WelvirioObject evp = viewport;
// Walks up parent viewports until one's tooltip flags share a bit with the mask. It returns null
// at a screen whose top_shell_type is nonzero, or when the chain ends.
while (evp != null && (((WelvirioViewport) evp).tooltip & mask) == 0)
    {
    if (((WelvirioScreen) ((WelvirioViewport) evp).screen).top_shell_type !=
        0)
        /* Stop at a non-normal top shell. */
        return null;

    evp = ((WelvirioViewported) evp).viewport;
    }

return evp;
}



internal static WelvirioObject vpGetTopVP(WelvirioObject viewport)
{
WelvirioObject parent_screen;
WelvirioObject tp_viewport = viewport;

// Climbs through parent screens, returning the viewport whose screen has a nonzero top_shell_type
// or has no parent screen.
while (true)
    {
    if (((WelvirioScreen) ((WelvirioViewport) tp_viewport).screen).top_shell_type !=
        0)
        return tp_viewport; /* Floating or embedded shell */

    parent_screen = ((WelvirioScreen) ((WelvirioViewport) tp_viewport).screen).parent_screen;

    if (parent_screen == null)
        return tp_viewport; /* Top normal viewport */

    tp_viewport = ((WelvirioViewported) parent_screen).viewport; /* Continue traversal */
    }
}



internal static bool obIsVisible(WelvirioObject object_cs)
{
while (true)
    {
    // Reaching a null parent means every object above was visible and in use.
    if (object_cs == null)
        return true;

    if (! object_cs.is_visible) /* visible */
        return false;
    
    if (! object_cs.is_setup) /* used */
        return false;
    
    // The walk stops with true at a type 13 viewport whose screen has a nonzero top_shell_type.
    if (object_cs.object_type == 13
        && ((WelvirioScreen) ((WelvirioViewport) object_cs).screen).top_shell_type !=
           0)
    /* Stop at the top or embedded viewport. */
        return true;
    
    object_cs = WelvirioHUtil.obGetParent(object_cs);
    }
}




internal static void SetTooltip(WelvirioObject viewport, WelvirioObject message_obj)
/* Create the tooltip timeout if there are is a tooltipped object. */
{
// Only message objects with a tooltip take a timer reference; UnsetTooltip checks the same
// condition, so the counts balance.
string label_string = WelvirioButtonHandler.GetTooltip(message_obj);

if (label_string == null)
    return;

CreateTooltipTimer();
}



internal static void UnsetTooltip(WelvirioObject viewport, WelvirioObject message_obj)
/* If there are no more tooltipped objects, destroy the tooltip
 * timeout.
 */
{
if (WelvirioButtonHandler.GetTooltip(message_obj) != null) // is tooltipped
    DestroyTooltipTimer(viewport);
}



internal static void CreateTooltipTimer()
/* Create the shared timeout, if not created. Count number of
 * viewports which have tooltipped objects.*/
{
// Every request is counted, but the timer is created only once.
TooltipTimerRefCount++;

if (TooltipTimer == null) // Not created yet
    TooltipTimer = WelvirioUtilTimer.CreateTimer(500, false,
                                            new WelvirioTooltipTimerClass());
}



internal static void DestroyTooltipTimer(WelvirioObject viewport)
/* If it was the last viewport with a tooltipped object,
 * destroy the tooltip timeout when the last request is handled
 * and set cancel the currently pending tooltip.
 */
{
TooltipTimerRefCount--;

if (TooltipTimer != null) // Created
    {
    // Any request or tooltip tied to this viewport is cancelled even while other references
    // remain.
    AbortTooltip(viewport, false, false, false);

    // When the last reference goes, all tooltips are aborted and the timer is stopped and
    // disposed; the next CreateTooltipTimer builds a new one.
    if (TooltipTimerRefCount == 0)
        {
        AbortTooltip(null, false, false, false);
        WelvirioUtilTimer.StopTimer(TooltipTimer);
        ((System.Windows.Forms.Timer) TooltipTimer).Dispose();
        TooltipTimer = null;
        }
    }
}

internal static int GetStartRepeatTimeout(WelvirioObject viewport)
/* Get TimeoutBeforeRepeat resource in seconds. Return in milliseconds. */
{
// The result is read from the RepeatTimeout resource of the message object in hdata.
WelvirioObject message_obj = (WelvirioObject) ((WelvirioViewport) viewport).hdata;

if (message_obj == null)
    return 0;

WelvirioObject ds = (WelvirioObject)
               WelvirioResUtil.obGetTypedResourceGen(message_obj, "RepeatTimeout",
                                                4,
                                                false, false, false);

// A missing or non-positive value gives 0, which StartButtonRepeatTimer treats as "use
// RepeatInterval"; 0.4 s gives 400 ms.
if (ds == null || ((WelvirioDDataValue) ds).value <= 0)
    return 0;

return (int) (1000 * (((WelvirioDDataValue) ds).value +
                      0.000001));
}

/// Internal route
internal static void StartButtonRepeatTimer(WelvirioObject viewport,
int start_timeout)
/* start_timeout is in milliseconds.
 * If nonzero, overrides the RepeatInterval resource.
 */
{
// Any earlier repeat is stopped without sending EndRepeat.
StopButtonRepeatTimer(false);

int timeout_msec;

if (start_timeout != 0)
    timeout_msec = start_timeout;
else
    {
    WelvirioObject message_obj = (WelvirioObject) ((WelvirioViewport) viewport).hdata;

    if (message_obj == null)
        return;
    
    WelvirioObject ds = (WelvirioObject)
                   WelvirioResUtil.obGetTypedResourceGen(message_obj,
                                                    "RepeatInterval",
                                                    4,
                                                    false, false, false);
    // A missing or non-positive RepeatInterval falls back to 100 ms.
    if (ds == null || ((WelvirioDDataValue) ds).value <= 0)
        timeout_msec = 100;
    else
        timeout_msec = (int) (1000 *
                              (((WelvirioDDataValue) ds).value +
                              0.000001));
    }

// The repeat timer is created on first use and reused afterwards.
if (ButtonRepeatThread == null)
    CreateButtonRepeatTimer();

WelvirioUtilTimer.StartTimer(ButtonRepeatThread, timeout_msec, true);

ButtonRepeatTimerID = 1;
ButtonRepeatObject = viewport;
ButtonRepeatVP = viewport;
}


/// Internal method
internal static void StopButtonRepeatTimer(bool send_message)
{
// The object is cleared even when no timer is pending, so a later callback finds nothing to
// repeat.
WelvirioObject repeat_object = ButtonRepeatObject;

ButtonRepeatObject = null;

if (ButtonRepeatTimerID != 0)
    {
    WelvirioUtilTimer.StopTimer(ButtonRepeatThread);
    ButtonRepeatTimerID = 0;
    ButtonRepeatVP = null;
    }

/* Generate an EndRepeat message. */
if (repeat_object != null)
    {
    // EndRepeat goes out only if a repeat object existed and the caller asked for it.
    if (send_message)
        WelvirioButtonHandler.SendEndRepeatMessage(repeat_object);
    }
}



internal static void CreateButtonRepeatTimer()
{
ButtonRepeatThread = WelvirioUtilTimer.CreateTimer(500, false,
                                              new WelvirioButtonRepeatThreadClass());
}



internal static void ButtonRepeatCallback()
{
if (ButtonRepeatObject == null || ButtonRepeatTimerID == 0)
    return;

// Marks the timer as fired before any message goes out; StartButtonRepeatTimer sets it again when
// the repeat continues.
ButtonRepeatTimerID = 0;

// When the recorded object and viewport differ, the repeat ends with EndRepeat instead of another
// Activate.
if (ButtonRepeatVP != ButtonRepeatObject)
    {
    WelvirioButtonHandler.SendEndRepeatMessage(ButtonRepeatObject);
    ButtonRepeatObject = null;
    return;
    }

WelvirioObject viewport = ButtonRepeatVP;
WelvirioObject message_obj = (WelvirioObject) ((WelvirioViewport) viewport).hdata;

if (message_obj == null)
    return;

// The repeat continues only while the message object has no ArmedState resource or ControlMod is
// set.
WelvirioObject ds = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(message_obj,
                                                            "ArmedState", 4,
                                                            false, false, false);

/* If no ArmedState is specified, or ControlMod is present, send
 * Activate and restart the timer.
 */
if (ds == null || WelvirioGlobal.ControlMod)
    {
    // Activate is sent, and the timer restarts with the RepeatInterval (start timeout 0), so
    // presses repeat until a stop.
    WelvirioIHUtil.UpdateSendMessage(viewport, message_obj, "Activate", null, false);
    StartButtonRepeatTimer(viewport, 0);
    return;
    }

// Otherwise the repeat ends here with an EndRepeat message.
WelvirioButtonHandler.SendEndRepeatMessage(ButtonRepeatObject);
ButtonRepeatObject = null;
}

} // End of WelvirioXTooltip class
} // End of namespace
