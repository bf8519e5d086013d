/*
 * Turns a Windows Forms ScrollBar, held as the widget of a viewport's screen, into a slider bound
 * to a data value. Initialize checks the viewport and widget type, gathers slider resources into a
 * new hdata object stored on the viewport, and hooks the Scroll event. Update pushes the value and
 * increments into the scrollbar. User scrolling runs ValueChanged, which maps the position back to
 * a fraction from 0 to 1, stores it and sends messages. The suspend flag blocks that path while
 * the handler changes things itself, and the alias makes WelvirioSliderHandler name this class.
 */
using WelvirioSliderHandler = MiveMex.WelvirioNSliderHandler;
using System;
using System.Windows.Forms;

namespace MiveMex
{
/// <summary>
/// One instance serves one viewport, set at initialize and cleared at reset.
/// </summary>
internal class WelvirioNSliderHandler: WelvirioHandler
{
 /// <summary>
 /// True between the GrabPointer and UngrabPointer messages sent around thumb tracking.
 /// </summary>
 private bool grab_active;
 /// <summary>
 /// Set while the handler itself updates the scrollbar or handles a change, so ValueChanged returns
 /// at once instead of re-entering.
 /// </summary>
 private bool suspend;

 private WelvirioObject viewport;

 /// <summary>
 /// Returns a fresh handler with no viewport or flags copied; it must be initialized on its own.
 /// </summary>
 public WelvirioHandler Clone()
 {
    return new WelvirioNSliderHandler();
 }

 /// <summary>
 /// Dispatches handler calls by type; initialize has to run first, since the other calls read the
 /// viewport and its hdata.
 /// </summary>
 public void EntryPoint(WelvirioCallEvent call_event)
 {

  switch(call_event.type)
  {
   case WelvirioCallEvent.WELVIRIO_CALL_INITIALIZE:
    // Each failure below returns before hdata is created, so later calls that need hdata return
    // early or report an error.
    viewport = call_event.welvirio_object;

    if(viewport.object_type != WelvirioObject.VIEWPORT)
    {
      WelvirioGlobal.ErrorHandler("Invalid viewport of the handler.", 0, null);
      return;
    }

    // Only the four scrollbar widget types pass; any other is reported and initialization stops.
    switch(((WelvirioScreen)(((WelvirioViewport) viewport).screen)).widget_type)
    {
     case WelvirioScreen.WELVIRIO_SCROLLBAR:
     case WelvirioScreen.WELVIRIO_SCROLLBAR_R:
     case WelvirioScreen.WELVIRIO_SCROLLBAR_BR:
     case WelvirioScreen.WELVIRIO_SCROLLBAR_BL:
      break;
     default:
      WelvirioGlobal.ErrorHandler("Invalid widget type for WelvirioNslider handler.", 2, null);

      return;
    }

    grab_active = false;
    suspend = false;

    // Each resource is looked up by name on the viewport; any may be null, and only the ones found
    // are added to hdata.
    WelvirioObject value_param = WelvirioResUtil.obGetTypedResource(viewport, "ValueParam", (int)WelvirioRole.DDATA_XR, 2, false, true);
    WelvirioObject value = WelvirioResUtil.obGetTypedResource(viewport, "Value", (int)WelvirioRole.DDATA_XR, 2, false, true);
    WelvirioObject increment = WelvirioResUtil.obGetTypedResource(viewport, "Increment", (int)WelvirioRole.DDATA_XR, 2, false, true);
    WelvirioObject page_increment = WelvirioResUtil.obGetTypedResource(viewport, "PageIncrement", (int)WelvirioRole.DDATA_XR, 2, false, true);
    WelvirioObject slider_size = WelvirioResUtil.obGetTypedResource(viewport, "SliderSize", (int)WelvirioRole.DDATA_XR, 2, false, true);
    WelvirioObject stateless = WelvirioResUtil.obGetTypedResource(viewport, "Stateless", (int)WelvirioRole.DDATA_XR, 2, false, true);
    WelvirioObject granularity = WelvirioResUtil.obGetTypedResource(viewport, "Granularity", (int)WelvirioRole.DDATA_XR, 2, false, true);

    // ValueLast and ValueChange are always created new here; ValueChanged updates them on each
    // user change.
    WelvirioObject value_last = new WelvirioDDataValue(null);
    value_last.name = "ValueLast";

    WelvirioObject value_change = new WelvirioDDataValue(null);
    value_change.name = "ValueChange";
    
    // Without a Value resource, ValueParam serves as the value; when its a030b is a CP transform,
    // that transform's obj6 is used instead.
    if(value_param != null && value == null)
      value = (value_param.a030b != null && ((WelvirioXform) value_param.a030b).type == WelvirioObject.CP) ?
            ((WelvirioXform) value_param.a030b).obj6 : value_param;

    // With neither resource present, a new data value named Value is created, so the link below
    // always has a target.
    if(value == null)
    {
      value = new WelvirioDDataValue(null);
      value.name = "Value";
    }

    // hdata gets a hard link named Value to the chosen value, not the value itself.
    WelvirioObject value_link = WelvirioResourceReference.obCreateHardLink(value, "Value", null);

    // The new hdata is stored on the viewport; every later call reads its state from there.
    WelvirioObject hdata = WelvirioIHUtil.CreateMessage(viewport);
    ((WelvirioViewport) viewport).hdata = hdata;

    WelvirioResUtil.obSetTypedResourceGen(hdata, "Format", (int)WelvirioRole.STRING_XR, "Slider", false, false);
    WelvirioResUtil.obSetTypedResourceGen(hdata, "Origin", (int)WelvirioRole.STRING_XR, viewport.name, false, false);

    if(value_param != null)
      ((WelvirioContainer) hdata).Add(value_param, 0, 0, null, null);
    if(value_link != null)
      ((WelvirioContainer) hdata).Add(value_link, 0, 0, null, null);
    if(increment != null)
      ((WelvirioContainer) hdata).Add(increment, 0, 0, null, null);
    if(page_increment != null)
      ((WelvirioContainer) hdata).Add(page_increment, 0, 0, null, null);
    if(slider_size != null)
      ((WelvirioContainer) hdata).Add(slider_size, 0, 0, null, null);
    if(stateless != null)
      ((WelvirioContainer) hdata).Add(stateless, 0, 0, null, null);
    if(granularity != null)
      ((WelvirioContainer) hdata).Add(granularity, 0, 0, null, null);
    if(value_last != null)
      ((WelvirioContainer) hdata).Add(value_last, 0, 0, null, null);
    if(value_change != null)
      ((WelvirioContainer) hdata).Add(value_change, 0, 0, null, null);

    object widget = ((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget;

    bool use_broadcast = true;

    // The range becomes 0 to 10000 when Increment, PageIncrement or SliderSize is present;
    // otherwise the widget keeps its own range. use_broadcast is always true here, so
    // PageIncrement alone is enough.
    if(increment != null || (use_broadcast && page_increment != null) || slider_size != null)
      SetRange(widget, 0, 10000);

    ((ScrollBar) widget).Scroll += new ScrollEventHandler(adjustmentValueChangedCS);

    break;

   case WelvirioCallEvent.WELVIRIO_CALL_UPDATE:
    hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
    if(hdata == null) return;

    // For stateless hdata with a004a set on the viewport, the scrollbar is recentered first,
    // without an update.
    if(viewport.a004a == true && WelvirioIHUtil.IsStateless(hdata) != 0)
      CenterScale(viewport, false, 0);

    // suspend is held around UpdateSlider so any ValueChanged call made meanwhile returns at once.
    suspend = true;
    UpdateSlider(viewport);
    suspend = false;

    break;

   // Destroy only marks the handler setup as invalid; hdata and the viewport stay until reset.
   case WelvirioCallEvent.WELVIRIO_CALL_DESTROY:
    ((WelvirioViewport) viewport).handler.setup_valid = false;
    break;

   // Reset clears hdata on the viewport and forgets the viewport, so a new initialize is needed
   // before use.
   case WelvirioCallEvent.WELVIRIO_CALL_RESET:
    ((WelvirioViewport) viewport).hdata = null;
    viewport = null;

    break;

   // Only binding events are passed on; other event kinds are ignored.
   case WelvirioCallEvent.WELVIRIO_CALL_EVENT:
    if(viewport == null) return;

    hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
    if(hdata == null) return;

    if(call_event.event_cs.getID() != WelvirioEvent.WELVIRIO_BINDING_EVENT)
      break;

    WelvirioSliderHandler.ProcessBindings(viewport, hdata, call_event.event_cs);
    break;

   case WelvirioCallEvent.WELVIRIO_CALL_ACTION:
   {
    hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
    if(hdata == null)
    {
      WelvirioGlobal.ErrorHandler("Can't handle message: setup hierarchy first.", WelvirioGlobal.ERROR,
                        null);
      return;
    }

    double delta;
    bool page;

    // Each action name maps to a direction and a page flag; for example, PageDecrease gives delta
    // -1 with page true. Any other name is ignored and call_event.used stays unchanged.
    if(call_event.message_name.Equals("Increase", StringComparison.Ordinal))
    {
      delta = 1.0;
      page = false;
    }
    else if(call_event.message_name.Equals("PageIncrease", StringComparison.Ordinal))
    {
      delta = 1.0;
      page = true;
    }
    else if(call_event.message_name.Equals("Decrease", StringComparison.Ordinal))
    {
      delta = -1.0;
      page = false;
    }
    else if(call_event.message_name.Equals("PageDecrease", StringComparison.Ordinal))
    {
      delta = -1.0;
      page = true;
    }
    else
      break;

    WelvirioSliderHandler.ProcessIncreaseAction(viewport, hdata, 'n', delta, page, false,

                                        call_event.message_name, false, 0.0);
    call_event.used = true;
    break;
   }

   // The message's Action string is handled as a standard action if possible; otherwise the whole
   // message is sent on to the parent.
   case WelvirioCallEvent.WELVIRIO_CALL_MESSAGE:
    hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;

    if(hdata == null) return;

    WelvirioObject msg = call_event.message;

    string action =
       (string) WelvirioResUtil.obGetTypedResourceGen(msg, "Action", (int)WelvirioRole.STRING_XR, true, false, false);

    if(!WelvirioIHUtil.ProcessStandardActions(action, viewport, hdata))
      WelvirioIHUtil.SendParentMessage(viewport, msg);

    break;
  }
 }

 /// <summary>
 /// Stores the new position in the widget first, because ValueChanged reads it from there. It then
 /// writes the possibly granulated value back into NewValue, since ScrollBar applies NewValue after
 /// this handler returns.
 /// </summary>
 internal void adjustmentValueChangedCS(object source, ScrollEventArgs event_cs)
 {
  SetValue(source, event_cs.NewValue);
  ValueChanged(event_cs.Type == ScrollEventType.ThumbTrack, false);
  event_cs.NewValue = GetValue(source);
 }

 /// <summary>
 /// Maps the scrollbar position to a fraction, granulates it, stores it in the value parameter and
 /// sends messages. It does nothing while suspended, or in either edit mode for a viewport inside
 /// the main drawing area.
 /// </summary>
 public void ValueChanged(bool is_track_event, bool check_widget_for_track_event)
 {
  if(suspend == true || (WelvirioGlobal.run_mode == WelvirioConst.ST_EDIT_MODE || WelvirioGlobal.api_edit_mode == true) &&
      WelvirioHUtil.obIsChildOf(viewport, WelvirioGlobal.main_drawing_area_vp, WelvirioGlobal.api_edit_mode))
    return;

  WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;

  if(hdata == null) return;
  suspend = true;

  // ValueParam is preferred, with Value as the fallback, as in UpdateSlider.
  WelvirioObject value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "ValueParam",
                     (int)WelvirioRole.XFORMED_DDATA_XR, false, false, false);
  if(value_param == null)
    value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "Value", (int)WelvirioRole.XFORMED_DDATA_XR, true,
                     false, false);

  WelvirioObject value_last = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "ValueLast",
                     (int)WelvirioRole.XFORMED_DDATA_XR, true, false, false);

  WelvirioObject value_change = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "ValueChange",
                     (int)WelvirioRole.XFORMED_DDATA_XR, true, false, false);

  if(value_param == null || value_last == null || value_change == null)
  {
    WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", WelvirioGlobal.ERROR,
                      null);
    return;
  }

  double val;

  // get val from scrollbar.
  object widget = ((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget;

  int min = GetMinimum(widget);
  int max = GetMaximum(widget);
  int value = GetValue(widget);
  int visible_amount = GetVisibleAmount(widget);

  // wmax is the highest value a user can scroll to, because the thumb spans visible_amount units.
  // For example, min 0, max 10000 and visible 1001 give wmax 9000, and a value of 4500 gives val
  // 0.5.
  int wmax = max - visible_amount + 1;

  // A zero span gives 0 instead of a division by zero.
  val = wmax - min != 0 ? ((((double) value) - min) / (wmax - min)) : 0.0;

  // The reversed widget types flip the fraction, so 0.2 becomes 0.8; UpdateSlider flips it back
  // the same way.
  if(((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget_type == WelvirioScreen.WELVIRIO_SCROLLBAR_R ||
     ((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget_type == WelvirioScreen.WELVIRIO_SCROLLBAR_BR)
    val = 1 - val;

    // granulate
  WelvirioObject granularity = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "Granularity",
                    (int)WelvirioRole.XFORMED_DDATA_XR, false, false, false);

  // Without a Granularity resource, the global scrollbar granularity is used.
  if(granularity == null)
    granularity = WelvirioGlobal.ScrollbarGranularity;

  // When granulation returns a value, it replaces val, its cached object is released, and the
  // widget moves to the granulated position.
  WelvirioDouble num_val = WelvirioIHUtil.GranulateValue(granularity, val);

  if(num_val != null)
  {
    val = num_val.dvalue;

    if(num_val != null)
    {
      WelvirioUtil.FreeCacheObject(num_val, (int)WelvirioRole.XFORMED_DDATA_XR);
      num_val = null;
    }

    // Rounds half away from zero; for example, min 0, wmax 9000 and a granulated val of 0.25 give
    // nv 2250.0, set as 2250.
    double nv = min + (wmax - min)*val;
    SetValue(widget, (int) (nv < 0 ? nv-0.5 : nv+0.5));
  }

   // update last val
  ((WelvirioDDataValue) value_change).value = val - ((WelvirioDDataValue) value_last).value;
  ((WelvirioDDataValue) value_last).value = val;

   // send GrabPointer
  if(is_track_event && !grab_active)
  {
   // GrabPointer is sent once when tracking starts; grab_active stops repeats on later track
   // events.
   WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "GrabPointer", null, false);
   grab_active = true;
  }

  // ValueChange and ValueLast were updated before this test, so ValueChange is the difference from
  // the previous call's val. The value is written and ValueChanged sent only when val differs from
  // the parameter's transformed value, with Motion while tracking and Click otherwise.
  if(((WelvirioDDataValue) value_param).xf_value != val)
  {
    WelvirioUtil.SetInversedValue(value_param, val, true);

    WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "ValueChanged", is_track_event ? "Motion" : "Click", false);
  }

  // A non-track event ends any grab, so UngrabPointer pairs with the earlier GrabPointer.
  if(!is_track_event && grab_active)
  {
   WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "UngrabPointer", null, false);
   grab_active = false;
  }

   // center scale in the stateless mode
  if(!is_track_event && WelvirioIHUtil.IsStateless(hdata) != 0)
      CenterScale(viewport, true, 0);
  // After a non-track change, stateless sliders have been recentered just above; suspend is
  // cleared last.
  suspend = false;

 }

 /// <summary>
 /// Moves the scrollbar to match the data. It sets the block and unit increments from the resources
 /// and, unless the slider is stateless, places the thumb at the stored fraction.
 /// </summary>
 internal static void UpdateSlider(WelvirioObject viewport)
 {
  WelvirioObject hdata, sizeval, min_val, max_val, increment, page_increment;

  double val = 0.0;

  hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
  if(hdata == null) return;

  bool is_stateless = WelvirioIHUtil.IsStateless(hdata) != 0;

  if(is_stateless == false)
  {
   WelvirioObject value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "ValueParam",
                      (int)WelvirioRole.XFORMED_DDATA_XR, false, false, false);
   if(value_param == null)
     value_param = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "Value", (int)WelvirioRole.XFORMED_DDATA_XR,
                      true, false, false);

   if(value_param == null)
   {
     WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", WelvirioGlobal.ERROR,
                       null);
     return;
   }

   // The transformed value is used as the fraction, flipped for reversed types.
   val = ((WelvirioDDataValue) value_param).xf_value;

   if(((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget_type == WelvirioScreen.WELVIRIO_SCROLLBAR_R ||
      ((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget_type == WelvirioScreen.WELVIRIO_SCROLLBAR_BR)
    val = 1 - val;
  }

  object widget = ((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget;
  int min = GetMinimum(widget);
  int max = GetMaximum(widget);

  int diff = max - min;

   // set unit increment
  increment = WelvirioResUtil.obGetTypedResource(hdata, "Increment", (int)WelvirioRole.DDATA_XR, 2, false, false);
   // get scrollbar int increments
  page_increment = WelvirioResUtil.obGetTypedResource(hdata, "PageIncrement", (int)WelvirioRole.DDATA_XR, 2, false,
                  false);
  // A positive PageIncrement takes precedence over SliderSize for the thumb size; inc_decimal
  // records which one was chosen.
  bool inc_decimal = page_increment != null && ((WelvirioDDataValue) page_increment).value > 0.0;
  if(inc_decimal)
    sizeval = page_increment;
  else
    sizeval = WelvirioResUtil.obGetTypedResource(hdata, "SliderSize", (int)WelvirioRole.DDATA_XR, 2, false, false);

  int vis;

  // With neither resource, the widget's current LargeChange is kept.
  if(sizeval == null)
    vis = GetVisibleAmount(widget);
  else
  {
   double psize = ((WelvirioDDataValue) sizeval).value;
    // iterate since the formula works better with other slider sizes
   int old_vis = -1;
   vis = 0;
   // Solves vis = (diff - vis) * psize by repeating until vis stops changing, at most 100 times;
   // for SliderSize only one pass runs. For example, diff 10000 and psize 0.1 give 1000, 900, 910,
   // 909, 909, so vis ends at 909.
   for(int i = 0; old_vis != vis && i < 100; i++)
   {
     old_vis = vis;
     vis = (int) ((diff - vis)*psize);
     // vis is clamped to the range 1 to diff.
     if(vis <= 1) vis = 1;
     else if(vis > diff) vis = diff;

     if(!inc_decimal)
       break;
   }

   SetBlockIncrement(widget, vis); // block increment matches integer page inc
  }

  if(increment != null)
  {
   // The unit step is Increment times the range left after the thumb, at least 1. For example,
   // diff 10000, vis 909 and Increment 0.01 give 90.
   int inc = (int) ((diff - vis)*((WelvirioDDataValue) increment).value);
   if(inc <= 0) inc = 1;
   SetUnitIncrement(widget, inc);
  }

  if(!is_stateless)
  {
   // The fraction maps onto min to wmax, is clamped there, and is rounded half away from zero.
   int wmax = max - vis + 1;

   val = min + (wmax - min)*val;

   if(val <= min) val = min;
   else if(val > wmax) val = wmax;

   SetValue(widget, (int) ((val < 0) ? val-0.5 : val+0.5));
  }
 }

  // Center scale and slider in the widget
 internal static void CenterScale(WelvirioObject viewport, bool update, int delay)
 {
  // Does nothing before initialize has created hdata.
  if(((WelvirioViewport) viewport).hdata == null)
   return;

  object widget = ((WelvirioScreen) (((WelvirioViewport) viewport).screen)).widget;

  int min = GetMinimum(widget);
  int max = GetMaximum(widget);

  int vis = GetVisibleAmount(widget);

  int wmax = max - vis + 1;
  // Midpoint of the reachable range; min 0, max 10000 and visible 1001 give 4500.
  int val = (min + wmax)/2;

  SetValue(widget, val);

  WelvirioSliderHandler.CenterSlider(viewport, update, delay);
 }

 /// <summary>
 /// Thin accessors over ScrollBar properties; a widget of any other type throws
 /// InvalidCastException.
 /// </summary>
 internal static int GetMinimum(object widget)
  { return ((ScrollBar) widget).Minimum; }

 internal static int GetMaximum(object widget)
  { return ((ScrollBar) widget).Maximum; }

 internal static int GetValue(object widget)
  { return ((ScrollBar) widget).Value; }

 /// <summary>
 /// The visible amount is LargeChange, which also sets the thumb size and so the highest reachable
 /// value.
 /// </summary>
 internal static int GetVisibleAmount(object widget)
  { return ((ScrollBar) widget).LargeChange; }

 internal static void SetRange(object widget, int min, int max)
 {
  ((ScrollBar) widget).Minimum = min;
  ((ScrollBar) widget).Maximum = max;
 }

 /// <summary>
 /// ScrollBar.Value throws ArgumentOutOfRangeException for a value outside Minimum to Maximum.
 /// </summary>
 internal static void SetValue(object widget, int value)
  { ((ScrollBar) widget).Value = value; }

 internal static void SetBlockIncrement(object widget, int value)
  { ((ScrollBar) widget).LargeChange = value; }

 internal static void SetUnitIncrement(object widget, int value)
  { ((ScrollBar) widget).SmallChange = value; }

}
}
