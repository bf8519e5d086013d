using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MiveMex
{
/// <summary>
/// State values of a slider's State resource: 1 while grabbed or after a successful step, 2 after
/// a page step (so a stateless slider is re-centred).
/// </summary>
internal enum WelvirioSliderState
{
  NONE = 0,
  SUCCESS = 1,
  SHIFT = 2
}

/// <summary>
/// The graphical slider handler (registered as "WelvirioSlider") and the slider helpers the knob,
/// spinner, menu, palette and native slider handlers share: grab and ungrab, value steps with
/// auto-repeat, key bindings, centring of stateless sliders and the slider messages.
/// Written from its callers.
/// </summary>
internal class WelvirioSliderHandler : WelvirioHandler
{
  internal const int NO_CHANGE = 0;
  internal const int CHANGE = 1;

  const int REPEAT_DELAY = 300;
  const int REPEAT_INTERVAL = 100;

  static readonly Dictionary<WelvirioObject, Timer> repeat_timers = new Dictionary<WelvirioObject, Timer>();
  static readonly Dictionary<WelvirioObject, Timer> center_timers = new Dictionary<WelvirioObject, Timer>();

  public WelvirioHandler Clone()
  {
    return new WelvirioSliderHandler();
  }

  public void EntryPoint( WelvirioCallEvent call_event )
  {
    WelvirioObject viewport = call_event.welvirio_object;
    WelvirioObject hdata;

    switch( call_event.type )
    {
      case WelvirioCallEvent.WELVIRIO_CALL_INITIALIZE:
        if( ((WelvirioViewport)viewport).hdata == null )
          ((WelvirioViewport)viewport).hdata = WelvirioIHUtil.CreateMessage( viewport );
        break;

      case WelvirioCallEvent.WELVIRIO_CALL_DESTROY:
        ((WelvirioViewport)viewport).hdata = null;
        StopSliderRepeatTimer( viewport );
        StopCenterSliderTimer( viewport );
        break;

      case WelvirioCallEvent.WELVIRIO_CALL_EVENT:
        hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
        if( hdata == null || call_event.event_cs == null )
          break;
        switch( call_event.event_cs.getID() )
        {
          case WelvirioEvent.BUTTON_PRESS:
            if( WelvirioXScreen.GetButton( call_event.event_cs ) == 1 && !WelvirioIHUtil.IsDisabled( hdata ) )
              SliderGrab( viewport, hdata );
            break;
          case WelvirioEvent.BUTTON_RELEASE:
            SliderUngrab( viewport, hdata );
            break;
          case WelvirioEvent.KEY_PRESS:
          case WelvirioEvent.WELVIRIO_BINDING_EVENT:
            ProcessBindings( viewport, hdata, call_event.event_cs );
            break;
        }
        break;

      case WelvirioCallEvent.WELVIRIO_CALL_ACTION:
      {
        hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
        if( hdata == null || call_event.message_name == null )
          break;
        string name = call_event.message_name;
        bool page = name.StartsWith( "Page", StringComparison.Ordinal );
        double delta;
        if( name == "Increase" || name == "PageIncrease" )
          delta = 1.0;
        else if( name == "Decrease" || name == "PageDecrease" )
          delta = -1.0;
        else
          break;
        ProcessIncreaseAction( viewport, hdata, 'n', delta, page, false, name, false, 0.0 );
        call_event.used = true;
        break;
      }
    }
  }

  static WelvirioObject GetStateObj( WelvirioObject hdata )
  {
    return (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata, "State", 4, false, false, false );
  }

  /// <summary>Marks the slider grabbed (State 1) so motion events move its value.</summary>
  internal static void SliderGrab( WelvirioObject viewport, WelvirioObject hdata )
  {
    StopCenterSliderTimer( viewport );
    WelvirioObject state_obj = GetStateObj( hdata );
    if( state_obj != null )
      ((WelvirioDDataValue)state_obj).value = (double)WelvirioSliderState.SUCCESS;
  }

  /// <summary>Releases the slider: stops auto-repeat and re-centres a stateless slider.</summary>
  internal static void SliderUngrab( WelvirioObject viewport, WelvirioObject hdata )
  {
    StopSliderRepeatTimer( viewport );
    WelvirioObject state_obj = GetStateObj( hdata );
    if( state_obj != null )
      ((WelvirioDDataValue)state_obj).value = (double)WelvirioSliderState.NONE;
    if( WelvirioIHUtil.IsStateless( hdata ) != 0 )
      CenterSlider( viewport, true, 0 );
  }

  /// <summary>Sends the slider's ValueChanged message with sub_action (Click, Motion, ...).</summary>
  internal static void SendSliderMessage( WelvirioObject viewport, string sub_action )
  {
    WelvirioObject hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
    if( hdata != null )
      WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "ValueChanged", sub_action, true );
  }

  /// <summary>
  /// One value step: value_type 'x', 'y', 'n' or 'u' (0 means 'n'), direction +1 or -1, a page or
  /// a unit step, limited to limit when use_limit. Sends ValueChanged with action as sub-action
  /// when the value moved; returns whether it moved (more steps possible).
  /// </summary>
  internal static bool ProcessIncreaseAction( WelvirioObject viewport, WelvirioObject hdata, int value_type,
                                              double direction, bool page, bool spinner, string action,
                                              bool use_limit, double limit )
  {
    char type = value_type == 0 ? 'n' : (char)value_type;
    bool changed = WelvirioIHUtil.IncrementValue( hdata, type, direction, page, spinner, use_limit, limit );
    if( changed )
      WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "ValueChanged", action, true );
    return changed;
  }

  /// <summary>Repeats the step while the button is held, first after a delay, then at a steady rate.</summary>
  internal static void StartSliderRepeat( WelvirioObject viewport, WelvirioObject hdata, int value_type,
                                          double direction, bool use_limit, double limit, bool page )
  {
    StopSliderRepeatTimer( viewport );
    Timer timer = new Timer();
    timer.Interval = REPEAT_DELAY;
    timer.Tick += delegate
    {
      timer.Interval = REPEAT_INTERVAL;
      if( !ProcessIncreaseAction( viewport, hdata, value_type, direction, page, false,
                                  direction > 0 ? ( page ? "PageIncrease" : "Increase" ) : ( page ? "PageDecrease" : "Decrease" ),
                                  use_limit, limit ) )
        StopSliderRepeatTimer( viewport );
    };
    repeat_timers[ viewport ] = timer;
    timer.Start();
  }

  internal static void StopSliderRepeatTimer( WelvirioObject viewport )
  {
    StopTimer( repeat_timers, viewport );
  }

  internal static void StopCenterSliderTimer( WelvirioObject viewport )
  {
    StopTimer( center_timers, viewport );
  }

  static void StopTimer( Dictionary<WelvirioObject, Timer> timers, WelvirioObject viewport )
  {
    Timer timer;
    if( viewport != null && timers.TryGetValue( viewport, out timer ) )
    {
      timer.Stop();
      timer.Dispose();
      timers.Remove( viewport );
    }
  }

  /// <summary>
  /// Puts the slider's value (ValueX, ValueY or Value) back to the middle, 0.5, at once or after
  /// delay milliseconds; update redraws the viewport.
  /// </summary>
  internal static void CenterSlider( WelvirioObject viewport, bool update, int delay )
  {
    StopCenterSliderTimer( viewport );
    if( delay > 0 )
    {
      Timer timer = new Timer();
      timer.Interval = delay;
      timer.Tick += delegate { StopCenterSliderTimer( viewport ); CenterSlider( viewport, update, 0 ); };
      center_timers[ viewport ] = timer;
      timer.Start();
      return;
    }

    WelvirioObject hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
    if( hdata == null )
      return;
    bool changed = false;
    foreach( string res_name in new string[] { "ValueX", "ValueY", "Value" } )
    {
      WelvirioObject value_obj = WelvirioIHUtil.GetHandlerDValueObj( hdata, res_name );
      if( value_obj != null && ((WelvirioDDataValue)value_obj).value != 0.5 )
      {
        ((WelvirioDDataValue)value_obj).value = 0.5;
        WelvirioMessage.msChange( value_obj );
        changed = true;
      }
    }
    if( changed && update )
      ((WelvirioViewport)viewport).vpUpdateDraw();
  }

  /// <summary>Arrow keys step the value, Page Up / Page Down page it.</summary>
  internal static void ProcessBindings( WelvirioObject viewport, WelvirioObject hdata, WelvirioEvent event_cs )
  {
    KeyEventArgs key = event_cs == null ? null : event_cs.event_args as KeyEventArgs;
    if( key == null )
      return;
    switch( key.KeyCode )
    {
      case Keys.Right: case Keys.Up:
        ProcessIncreaseAction( viewport, hdata, 'n', 1.0, false, false, "Increase", false, 0.0 ); break;
      case Keys.Left: case Keys.Down:
        ProcessIncreaseAction( viewport, hdata, 'n', -1.0, false, false, "Decrease", false, 0.0 ); break;
      case Keys.PageUp:
        ProcessIncreaseAction( viewport, hdata, 'n', 1.0, true, false, "PageIncrease", false, 0.0 ); break;
      case Keys.PageDown:
        ProcessIncreaseAction( viewport, hdata, 'n', -1.0, true, false, "PageDecrease", false, 0.0 ); break;
    }
  }

  /// <summary>The value object of a slider or scrollbar viewport (ValueX, ValueY or Value), or null.</summary>
  internal static WelvirioObject GetSliderValueObj( WelvirioObject slider )
  {
    if( slider == null )
      return null;
    foreach( string res_name in new string[] { "ValueX", "ValueY", "Value" } )
    {
      WelvirioObject value_obj = WelvirioIHUtil.GetHandlerDValueObj( slider, res_name );
      if( value_obj != null )
        return value_obj;
    }
    return null;
  }
}
}
