/*
 * Drives the pointer, modifier and message behavior of button viewports through five static state
 * tables, one per button type. The initialize call gathers the viewport's button resources into a
 * message object, stores it as the viewport's hdata, and records a ButtonType chosen from OnState,
 * ActOnPress and RepeatTimeout. Every later call reads that hdata and returns early once wind-down
 * has cleared it. Pointer events, user messages and announced actions become event labels for
 * TreatEvent, which applies the first matching table row to InState, PressedState, ArmedState and
 * the on state, then redraws and sends Update, RepeatStart, ValueChanged or Activate messages. The
 * static ActiveButton and PressedButton fields are shared by all buttons, and FixStuckButton
 * resets a previously active button before another one takes a pointer event.
 */
using System;

namespace MiveMex {
/// <summary>
/// Instances keep no fields of their own; per-button state lives in each viewport's hdata and
/// shared state in the static fields below.
/// </summary>
class WelvirioButtonHandler : WelvirioHandler
{
  /// <summary>
  /// TreatEvent sets this when a non-suppressed row makes PressedState nonzero and clears it when
  /// PressedState becomes zero; FixStuckButton also clears it.
  /// </summary>
  internal static WelvirioObject PressedButton = null;
  /// <summary>
  /// Shared by all buttons: TreatEvent sets it to the viewport whose InState or PressedState
  /// becomes nonzero. It clears it when InState drops to zero, except for a PPYRT button while
  /// WelvirioXTooltip.ButtonRepeatObject is non-null.
  /// </summary>
  internal static WelvirioObject ActiveButton = null;
  /// <summary>
  /// Set to true only for the span in which TreatEvent redraws the viewport and sends its Update
  /// messages.
  /// </summary>
  internal static bool ButtonLock = false;

  // Handler call types
  const int INITIALIZE_CALL = 1;
  /// <summary>
  /// Values of call_event.type dispatched by EntryPoint; any other type matches no case and does
  /// nothing.
  /// </summary>
  const int RESET_CALL = 2;
  const int WIND_DOWN_CALL = 4;
  const int HANDLE_EVENT_CALL = 5;
  const int USER_MESSAGE_CALL = 6;
  const int ANNOUNCE_ACTION_CALL = 8;

  // Event ids
  const int POINTER_ENTER = 6;
  /// <summary>
  /// Ids returned by getID() on a pointer event, also used as table row labels; POINTER_MOTION
  /// reaches only the tooltip logic, since EntryPoint's inner switch has no case for it.
  /// </summary>
  const int POINTER_LEAVE = 7;
  const int POINTER_MOTION = 8;
  const int POINTER_PRESS = 9;
  const int POINTER_RELEASE = 10;
  const int MODIFIER_STATE = 12;

  // Internal button events
  const int SET_EVENT = 2000;
  /// <summary>
  /// These labels are only table row keys; the methods of this class pass them straight to
  /// TreatEvent for messages, actions, repeat end, stuck-button reset and modifier changes.
  /// </summary>
  const int RESET_EVENT = 2001;
  const int ACTIVATE_SET = 2002;
  const int ACTIVATE_RESET = 2003;
  const int ACTIVATE_EVENT = 2004;
  const int END_REPEAT = 2005;
  const int RESET_BUTTON_STATE = 2006;
  const int MODIFIER_ON = 2007;
  const int MODIFIER_OFF = 2008;

  // Button types
  const int TPT_TYPE = 1;
  /// <summary>
  /// Values stored in the ButtonType resource at initialization and mapped by GetButtonTable to the
  /// table with the same name.
  /// </summary>
  const int TRT_TYPE = 2;
  const int PPNRT_TYPE = 3;
  const int PPYRT_TYPE = 4;
  const int PRT_TYPE = 5;

  // Table values
  const int DNR = 19;  // Any value / no change
  /// <summary>
  /// A DNR cell matches every current value and, in a new-state column, leaves that state
  /// unchanged. TreatEvent also uses DNR as the on value when the button has no on-state resource,
  /// so then only rows whose on-state cell is DNR can match. The row loop ends at the first row
  /// whose on-state cell is EOT.
  /// </summary>
  const int EOT = -1;  // End of table

  /// <summary>
  /// Compared with viewport.object_type at initialization, and with the xform type of OnStateParam
  /// to find the underlying OnState object.
  /// </summary>
  const int VIEWPORT_TYPE = 13;
  const int INVERSE_XFORM_TYPE = 51;

  /// <summary>
  /// Toggle acting on press, chosen for an on-state button whose ActOnPress is absent or nonzero:
  /// its POINTER_PRESS rows carry a true final flag, while TRT puts that flag on its
  /// POINTER_RELEASE rows. Row order matters, since TreatEvent applies only the first row that
  /// matches the label and the current states.
  /// </summary>
  internal static WelvirioTableEntry[] TPT = new WelvirioTableEntry[] {
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_ENTER, DNR, 1, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_LEAVE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_ON, DNR, DNR, 0, 1, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_OFF, DNR, DNR, 0, 0, false),
    new WelvirioTableEntry(0, DNR, DNR, 1, POINTER_PRESS, 1, 1, 1, DNR, true),
    new WelvirioTableEntry(1, DNR, DNR, 1, POINTER_PRESS, 0, 1, 1, DNR, true),
    new WelvirioTableEntry(DNR, 1, 1, DNR, POINTER_RELEASE, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(0, DNR, DNR, DNR, SET_EVENT, 1, DNR, DNR, DNR, false),
    new WelvirioTableEntry(1, DNR, DNR, DNR, RESET_EVENT, 0, DNR, DNR, DNR, false),
    new WelvirioTableEntry(0, DNR, DNR, DNR, ACTIVATE_SET, 1, DNR, DNR, DNR, true),
    new WelvirioTableEntry(1, DNR, DNR, DNR, ACTIVATE_RESET, 0, DNR, DNR, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, RESET_BUTTON_STATE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, false)
  };

  /// <summary>
  /// Toggle acting on release, chosen when ActOnPress is 0. The two conditional POINTER_RELEASE
  /// rows must stay ahead of the catch-all POINTER_RELEASE row, which would otherwise always be the
  /// one applied.
  /// </summary>
  internal static WelvirioTableEntry[] TRT = new WelvirioTableEntry[] {
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_ENTER, DNR, 1, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_LEAVE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_ON, DNR, DNR, 0, 1, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_OFF, DNR, DNR, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, 1, POINTER_PRESS, DNR, 1, 1, DNR, false),
    new WelvirioTableEntry(0, 1, 1, 1, POINTER_RELEASE, 1, DNR, 0, DNR, true),
    new WelvirioTableEntry(1, 1, 1, 1, POINTER_RELEASE, 0, DNR, 0, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_RELEASE, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(0, DNR, DNR, DNR, SET_EVENT, 1, DNR, DNR, DNR, false),
    new WelvirioTableEntry(1, DNR, DNR, DNR, RESET_EVENT, 0, DNR, DNR, DNR, false),
    new WelvirioTableEntry(0, DNR, DNR, DNR, ACTIVATE_SET, 1, DNR, DNR, DNR, true),
    new WelvirioTableEntry(1, DNR, DNR, DNR, ACTIVATE_RESET, 0, DNR, DNR, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, RESET_BUTTON_STATE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, false)
  };

  /// <summary>
  /// Push button acting on press without repeat; it has no SET or RESET rows, so only pointer,
  /// modifier, ACTIVATE_EVENT, END_REPEAT and RESET_BUTTON_STATE labels change anything.
  /// </summary>
  internal static WelvirioTableEntry[] PPNRT = new WelvirioTableEntry[] {
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_ENTER, DNR, 1, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_LEAVE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_ON, DNR, DNR, 0, 1, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_OFF, DNR, DNR, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, 1, POINTER_PRESS, DNR, 1, 1, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_RELEASE, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, ACTIVATE_EVENT, DNR, DNR, DNR, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, END_REPEAT, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, RESET_BUTTON_STATE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, false)
  };

  /// <summary>
  /// Repeating push button, chosen when ActOnPress is nonzero and RepeatTimeout is above zero;
  /// TreatEvent asks for a start timeout on its POINTER_PRESS row. Its POINTER_LEAVE rows are tried
  /// in order, the first one carrying a state condition.
  /// </summary>
  internal static WelvirioTableEntry[] PPYRT = new WelvirioTableEntry[] {
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_ENTER, DNR, 1, DNR, DNR, false),
    new WelvirioTableEntry(DNR, DNR, 0, DNR, POINTER_LEAVE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_LEAVE, DNR, 0, DNR, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_LEAVE, DNR, 0, DNR, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_ON, DNR, DNR, 0, 1, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_OFF, DNR, DNR, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, 1, POINTER_PRESS, DNR, 1, 1, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_RELEASE, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, ACTIVATE_EVENT, DNR, DNR, DNR, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, END_REPEAT, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, RESET_BUTTON_STATE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, false)
  };

  /// <summary>
  /// Push button acting on release, the type used when there is no on state and ActOnPress is
  /// absent or 0. Its flagged POINTER_RELEASE row requires three state cells to be 1 and is
  /// followed by a catch-all release row with a false final flag.
  /// </summary>
  internal static WelvirioTableEntry[] PRT = new WelvirioTableEntry[] {
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_ENTER, DNR, 1, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_LEAVE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_ON, DNR, DNR, 0, 1, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, MODIFIER_OFF, DNR, DNR, 0, 0, false),
    new WelvirioTableEntry(DNR, DNR, DNR, 1, POINTER_PRESS, DNR, 1, 1, DNR, false),
    new WelvirioTableEntry(DNR, 1, 1, 1, POINTER_RELEASE, DNR, DNR, 0, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, POINTER_RELEASE, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, ACTIVATE_EVENT, DNR, DNR, DNR, DNR, true),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, END_REPEAT, DNR, DNR, 0, DNR, false),
    new WelvirioTableEntry(DNR, DNR, DNR, DNR, RESET_BUTTON_STATE, DNR, 0, 0, 0, false),
    new WelvirioTableEntry(EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, EOT, false)
  };

 /*******************************************************************/
 /* Event treating functions                                        */
 /*******************************************************************/
  internal static void
  TreatEvent
    (
     WelvirioObject viewport,
     int ev_label,
     bool suppress_msg
    )
  {
    // hdata is the message object built by the initialize call; it is null until then and is
    // cleared again at wind-down.
    WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
    if (hdata == null)
      return; // Not initialized

    // ButtonType is the value written at initialization; its integer is taken before the cached
    // double is released with FreeCacheObject.
    WelvirioDouble button_type_rc = (WelvirioDouble) WelvirioResUtil.obGetTypedResourceGen(hdata, "ButtonType", 2, true, false, false);
    if (button_type_rc == null)
      return;

    int button_type = (int)button_type_rc.dvalue;
    if (button_type_rc != null)
    {
      WelvirioUtil.FreeCacheObject(button_type_rc, 4);
      button_type_rc = null;
    }

    // Only the two toggle types apply a row's new on state; push buttons ignore that column.
    bool is_check_button = button_type == TPT_TYPE || button_type == TRT_TYPE;
    WelvirioTableEntry[] table = GetButtonTable(button_type);

    // Initialization always adds PressedState and InState to hdata, creating them when missing, so
    // a failed lookup here means the resource names changed after setup.
    WelvirioObject pressed_rc = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "PressedState", 4, true, false, false);

    WelvirioObject in_state_rc = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "InState", 4, true, false, false);

    if (pressed_rc == null || in_state_rc == null)
    {
      WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", 2, null);
      return;
    }

    // ArmedState is present only when the viewport defined it with a value other than -1; without
    // it the armed cells of every row are ignored and modifier events are dropped.
    WelvirioObject armed_rc = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "ArmedState", 4, false, false, false);

    int armed = 0;
    if (armed_rc != null)
    {
      armed = (int)((WelvirioDDataValue) armed_rc).value;

      // When the armed value disagrees with WelvirioGlobal.ControlMod on enter or press, a nested
      // MODIFIER_ON or MODIFIER_OFF pass runs first, so the modifier rows update ArmedState and
      // send their messages before this event is processed.
      if (((armed != 0) != WelvirioGlobal.ControlMod) && 
          (ev_label == POINTER_ENTER || ev_label == POINTER_PRESS))
        // Update the armed state if the modifier state changed.
        TreatEvent(viewport, WelvirioGlobal.ControlMod ? MODIFIER_ON : MODIFIER_OFF, suppress_msg);
    }
    else if (ev_label == MODIFIER_ON || ev_label == MODIFIER_OFF)
      return; // This button doesn't support modifiers

    // OnStateParam takes precedence over OnState; it counts as inverted when its a030b object is
    // set, and then xf_value is read instead of value.
    WelvirioObject on_rc = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "OnStateParam", 4, false, false, false);

    bool inverted = false;
    if (on_rc != null)
      inverted = on_rc.a030b != null;
    else
    {
      on_rc = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata, "OnState", 4, false, false, false);

      inverted = false;
    }
    // The pressed and in states are truncated to int so they can be compared with the integer
    // table cells.
    int ons = (int)((WelvirioDDataValue) pressed_rc).value;
    int ins = (int)((WelvirioDDataValue) in_state_rc).value;

    int on;
    // The on value is thresholded at 0.5: 0.7 gives 1, and 0.5 gives 0.
    if (on_rc != null)
    {
      if (inverted)
        on = ((WelvirioDDataValue) on_rc).xf_value > 0.5 ? 1 : 0;
      else
        on = ((WelvirioDDataValue) on_rc).value > 0.5 ? 1 : 0;
    }
    else
      on = DNR;

    // These flags and names collect what the matched row changed, so the redraw and the Update
    // messages happen once, after all state writes.
    bool gotoSomeState = false;
    bool send_message = false;

    string changed_state = null, changed_state2 = null, changed_state3 = null;
    int timeout = 0;
    // At most one row is applied: every path after a match ends in break or return, so the first
    // row whose label and state cells match wins.
    for (int i = 0; table[i].on_state != EOT; ++i)
    {
      WelvirioTableEntry entry = table[i];
      if (entry.ev_label != ev_label)
        continue;

      // DNR in a condition cell accepts any current value; the armed cell is checked only when
      // ArmedState exists.
      if (entry.on_state != DNR && entry.on_state != on)
        continue;
      if (entry.in_state != DNR && entry.in_state != ins)
        continue;
      if (entry.pressed_state != DNR && entry.pressed_state != ons)
        continue;
      if (armed_rc != null && entry.armed_state != DNR && entry.armed_state != armed)
        continue;

      // The new value is compared with the live resource value, so a row that would write the
      // value already held causes no change notification.
      if (entry.in_state_new != DNR && entry.in_state_new != ((WelvirioDDataValue) in_state_rc).value)
      {
        ((WelvirioDDataValue) in_state_rc).value = entry.in_state_new;

        // Entering sets ActiveButton; dropping InState to 0 clears it, unless this is a PPYRT
        // button whose repeat object is still set.
        if (entry.in_state_new != 0)
          ActiveButton = viewport;
        else if (button_type != PPYRT_TYPE || WelvirioXTooltip.ButtonRepeatObject == null) 
          ActiveButton = null;

        // With suppress_msg the values still change, but no change notification, redraw or message
        // follows.
        if (!suppress_msg)
          in_state_rc.obChangeLocalVP(viewport);

        changed_state = "InState";
        gotoSomeState = true;
      }

      // The armed value is written even when suppressed, but its name is recorded for an Update
      // message only when messages are allowed.
      if (armed_rc != null && entry.armed_state_new != DNR && entry.armed_state_new != armed)
      {
        ((WelvirioDDataValue) armed_rc).value = entry.armed_state_new;
        if (!suppress_msg)
        {
          armed_rc.obChangeLocalVP(viewport);
          changed_state2 = "ArmedState";
          gotoSomeState = true;
        }
      }

      // PressedButton and ActiveButton are touched only when messages are not suppressed; on a
      // suppressed reset, callers such as FixStuckButton clear them themselves.
      if (entry.pressed_state_new != DNR && entry.pressed_state_new != ((WelvirioDDataValue) pressed_rc).value)
      {
        ((WelvirioDDataValue) pressed_rc).value = entry.pressed_state_new;
        if (!suppress_msg)
        {
          pressed_rc.obChangeLocalVP(viewport);

          if (entry.pressed_state_new != 0)
          {
            PressedButton = viewport;
            ActiveButton = viewport;
          }
          else
            PressedButton = null;

          // For a screen whose widget_type is 2, the whole viewport is marked and a change message
          // is sent in addition to the local change.
          if (((WelvirioScreen) ((WelvirioViewport) viewport).screen).widget_type == 2)
          {
            ((WelvirioViewport) viewport).vpMarkWholeVP(false);
            WelvirioMessage.msChange(viewport);
          }

          changed_state3 = "PressedState";
          gotoSomeState = true;
        }
      }

      // A toggle's new on state goes through SetInversedValue for an inverted OnStateParam,
      // otherwise straight into value; the object returned by SetInversedValue is the one
      // notified.
      if (entry.on_state_new != DNR)
      {
        if (is_check_button)
        {
          WelvirioObject target;

          // Change visually:

          if (inverted)
            target = WelvirioUtil.SetInversedValue(on_rc, entry.on_state_new, false);
          else
          {
            ((WelvirioDDataValue) on_rc).value = entry.on_state_new;
            target = on_rc;
          }
          if (!suppress_msg)
            target.obChangeLocalVP(viewport);

          gotoSomeState = true;
        }
      }

      // A suppressed pass stops here, so it neither redraws nor sends Update, Activate or repeat
      // messages.
      if (suppress_msg)
        break;

      if (entry.send_message)
      {
        send_message = true;
        // Only a PPYRT press row asks for a start timeout; a zero timeout means no repeat is
        // started.
        if (button_type == PPYRT_TYPE && entry.ev_label == POINTER_PRESS)
          timeout = WelvirioXTooltip.GetStartRepeatTimeout(viewport);
      }

      // Message order is a redraw, then one Update per changed state (InState, ArmedState,
      // PressedState), then RepeatStart, then ValueChanged for toggles or Activate for push
      // buttons. An on-state change alone triggers the redraw but no Update message.
      if (gotoSomeState)
      {
        ButtonLock = true;
        ((WelvirioViewport) viewport).vpUpdateDraw();
        if (changed_state != null)
          WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "Update", changed_state, false);

        if (changed_state2 != null)
          WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "Update", changed_state2, false);

        if (changed_state3 != null)
          WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "Update", changed_state3, false);
        ButtonLock = false;
      }

      if (timeout != 0)
        WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "RepeatStart", null, false);

      if (send_message)
        WelvirioIHUtil.UpdateSendMessage(viewport, hdata, is_check_button ? "ValueChanged" : "Activate", null, false);
      // Without a timeout the loop ends here; otherwise the repeat timer starts with that timeout
      // and the method returns.
      if (timeout == 0)
        break;

      WelvirioXTooltip.StartButtonRepeatTimer(viewport, timeout);
      return;
    } // for (i ..)
  } // TreatEvent

  // Returns true if the state of the active button has been reset.
  internal static bool
  FixStuckButton
    (
     WelvirioObject viewport,
     bool check_parent,
     bool suppress_update
    )
  {
    // The global is copied first because it is cleared below while the old button still has to be
    // reset.
    WelvirioObject active_button = ActiveButton;
    // Nothing is reset when no button is active or when the given viewport is the active one.
    // Nothing is reset either when check_parent is set and the viewport is a child of the active
    // button. Any other viewport, or a null viewport, clears the active
    // button.
    if (active_button == null || viewport != null &&
        (viewport == active_button || check_parent && WelvirioHUtil.obIsChildOf(viewport, active_button, false)))
      return false;

    // Clear the global state before TreatEvent, which may trigger
    // a re-entrant callback.

    ActiveButton = null;
    PressedButton = null;

    // The reset table event is sent only when the display_setup_done flag of the old button is set; the global
    // references are cleared either way.
    if (active_button.display_setup_done)
      TreatEvent(active_button, RESET_BUTTON_STATE, suppress_update);
    // True is returned whenever the globals were cleared, even if no reset row ran.
    return true;
  }

  /*******************************************************************/
  /* Common handler service routines                                 */
  /*******************************************************************/
  public WelvirioHandler Clone()
  {
    // The same instance is returned because the handler keeps no per-button fields.
    return this;
  } // Clone

  public void EntryPoint
    (
     WelvirioCallEvent call_event
    )
  {
    // This is the viewport carrying the handler; only the HANDLE_EVENT_CALL case checks it for
    // null.
    WelvirioObject viewport = call_event.welvirio_object;
    switch (call_event.type)
    {
    case INITIALIZE_CALL ://________________________________________
      {
        // Only objects of viewport type can carry this handler, and hdata is cast from
        // WelvirioViewport everywhere else.
        if (viewport.object_type != VIEWPORT_TYPE)
        {
          WelvirioGlobal.ErrorHandler("Invalid viewport of the handler.", 0, null);
          return;
        }

        // OnStateParam and OnState are read before any default resource is created, because their
        // presence decides the button type below.
        WelvirioObject on_state_param_rc = WelvirioResUtil.obGetTypedResource(viewport, "OnStateParam", 2, 2, false, true);

        WelvirioObject on_state_rc = WelvirioResUtil.obGetTypedResource(viewport, "OnState", 2, 2, false, true);

        // For an OnStateParam with an inverse xform, the xform's obj6 becomes the OnState source;
        // otherwise the parameter itself does.
        if (on_state_rc == null && on_state_param_rc != null)
          // If OnStateParam is inversed value, initialize OnState from it as well.
          on_state_rc = on_state_param_rc.a030b != null && ((WelvirioXform) on_state_param_rc.a030b).type == INVERSE_XFORM_TYPE ? ((WelvirioXform) on_state_param_rc.a030b).obj6 : on_state_param_rc;

        WelvirioObject on_state_res;
 
        // The hard link is named OnState so that TreatEvent's OnState lookup on hdata finds it
        // when no OnStateParam is stored.
        if (on_state_rc != null)
          on_state_res = WelvirioResourceReference.obCreateHardLink(on_state_rc, "OnState", null);
        else
          on_state_res = null;

        WelvirioObject in_state_rc = WelvirioResUtil.obGetTypedResource(viewport, "InState", 2, 2, false, true);

        WelvirioObject armed_state_rc = WelvirioResUtil.obGetTypedResource(viewport, "ArmedState", 2, 2, false, true);

        // If ArmedState is -1, ignore it:
        if (armed_state_rc != null)
        {
          // A value of -1 opts the button out of arming: the resource is then not added to hdata,
          // which makes TreatEvent ignore modifiers.
          if (((WelvirioDDataValue) armed_state_rc).value == -1.0)
            armed_state_rc = null;
          else
            // Clear the 'armed' state for armable buttons
            ((WelvirioDDataValue) armed_state_rc).value = 0;
        }

        WelvirioObject pressed_rc = WelvirioResUtil.obGetTypedResource(viewport, "PressedState", 2, 2, false, true);

        WelvirioObject label_rc = WelvirioResUtil.obGetTypedResource(viewport, "LabelString", 2, 1, false, true);

        WelvirioObject act_on_press_rc = WelvirioResUtil.obGetTypedResource(viewport, "ActOnPress", 2, 2, false, true);

        WelvirioObject actv_state_rc = WelvirioResUtil.obGetTypedResource(viewport, "ActiveState", 2, 2, false, true);

        WelvirioObject tip_rc = WelvirioResUtil.obGetTypedResource(viewport, "TooltipString", 2, 1, false, true);

        WelvirioObject timeout_rc = WelvirioResUtil.obGetTypedResource(viewport, "RepeatTimeout", 2, 2, false, true);

        // RepeatInterval is looked up only when RepeatTimeout exists.
        WelvirioObject interval_rc = null;
        if (timeout_rc != null)
          interval_rc = WelvirioResUtil.obGetTypedResource(viewport, "RepeatInterval", 2, 2, false, true);

        // Missing LabelString, InState, PressedState and TooltipString resources are created empty
        // so hdata always carries them; InState and PressedState start at 0 whether found or
        // created.
        if (label_rc == null) // This resource is mandatory
        {
          label_rc = new WelvirioSDataValue((string) null);
          label_rc.name = "LabelString";
        }
 
        if (in_state_rc == null)
        {
          in_state_rc = new WelvirioDDataValue((WelvirioObject) null);
          in_state_rc.name = "InState";
        }
        ((WelvirioDDataValue) in_state_rc).value = 0;

        if (pressed_rc == null)
        {
          pressed_rc = new WelvirioDDataValue((WelvirioObject) null);
          pressed_rc.name = "PressedState";
        }
        ((WelvirioDDataValue) pressed_rc).value = 0;

        // Example: no OnState, ActOnPress 1 and RepeatTimeout 0.5 give PPYRT, and RepeatTimeout 0
        // gives PPNRT. An OnState with ActOnPress 0 gives TRT; an OnState without ActOnPress gives
        // TPT.
        int button_type;
        if (on_state_rc != null)
        {
          if (act_on_press_rc != null && (int)((WelvirioDDataValue) act_on_press_rc).value == 0)
            button_type = TRT_TYPE;
          else
            button_type = TPT_TYPE;
        }
        else if (act_on_press_rc != null && (int)((WelvirioDDataValue) act_on_press_rc).value != 0)
        {
          if (timeout_rc != null && ((WelvirioDDataValue) timeout_rc).value > 0)
            button_type = PPYRT_TYPE; // Repeater
          else
            button_type = PPNRT_TYPE;
        }
        else
          button_type = PRT_TYPE;

        // The type is decided before this default exists, and the default agrees with it: 1 for
        // toggles, which became TPT, and 0 for push buttons, which became PRT.
        if (act_on_press_rc == null)
        {
          act_on_press_rc = new WelvirioDDataValue((WelvirioObject) null);
          act_on_press_rc.name = "ActOnPress";
          if (on_state_rc != null)
            // A toggle button acts on press by default.
            ((WelvirioDDataValue) act_on_press_rc).value = 1;
          else
            ((WelvirioDDataValue) act_on_press_rc).value = 0;
        }

        if (tip_rc == null)
        {
          tip_rc = new WelvirioSDataValue((String) null);
          tip_rc.name = "TooltipString";
        }

        // ButtonType is stored in hdata so TreatEvent and the message cases can pick the table and
        // the toggle behavior without recomputing it.
        WelvirioObject button_type_rc = new WelvirioDDataValue((WelvirioObject) null);
        button_type_rc.name = "ButtonType";
        ((WelvirioDDataValue) button_type_rc).value = button_type;

        // The message becomes hdata before resources are added; Format, Origin and Action are set
        // as string resources on it.
        WelvirioObject message = WelvirioIHUtil.CreateMessage(viewport);
        ((WelvirioViewport) viewport).hdata = message;

        WelvirioResUtil.obSetTypedResourceGen(message, "Format", 1, "Button", false, false);

        WelvirioResUtil.obSetTypedResourceGen(message, "Origin", 1, viewport.name, false, false);

        WelvirioResUtil.obSetTypedResourceGen(message, "Action", 1, "Activate", false, false);

        // Optional resources are added only when present, so TreatEvent finds ArmedState,
        // OnStateParam and OnState only on buttons that defined them.
        if (tip_rc != null)
          ((WelvirioContainer) message).Add(tip_rc, 0, 0, null, null);

        if (button_type_rc != null)
          ((WelvirioContainer) message).Add(button_type_rc, 0, 0, null, null);

        if (label_rc != null)
          ((WelvirioContainer) message).Add(label_rc, 0, 0, null, null);

        if (on_state_param_rc != null)
          ((WelvirioContainer) message).Add(on_state_param_rc, 0, 0, null, null);

        if (on_state_res != null)
          ((WelvirioContainer) message).Add(on_state_res, 0, 0, null, null);

        if (in_state_rc != null)
          ((WelvirioContainer) message).Add(in_state_rc, 0, 0, null, null);

        if (armed_state_rc != null)
          ((WelvirioContainer) message).Add(armed_state_rc, 0, 0, null, null);

        if (pressed_rc != null)
          ((WelvirioContainer) message).Add(pressed_rc, 0, 0, null, null);

        if (act_on_press_rc != null)
          ((WelvirioContainer) message).Add(act_on_press_rc, 0, 0, null, null);

        if (actv_state_rc != null)
          ((WelvirioContainer) message).Add(actv_state_rc, 0, 0, null, null);

        if (timeout_rc != null)
          ((WelvirioContainer) message).Add(timeout_rc, 0, 0, null, null);

        if (interval_rc != null)
          ((WelvirioContainer) message).Add(interval_rc, 0, 0, null, null);

        break;
      } // case INITIALIZE

    // Reset reinstalls the tooltip when the viewport's a004a flag is set and changes no button
    // state.
    case RESET_CALL ://_________________________________________
      {
        WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
        if (hdata == null) // No info (initialize not called)
          return;

        if (viewport.a004a)
          WelvirioXTooltip.SetTooltip(viewport, hdata);

        break;
      } // RESET

    // FixStuckButton with a null viewport always clears the globals and, with suppress_update
    // true, resets this button's states without messages. The repeat timer is stopped only if this
    // viewport owns it, and clearing hdata makes every later call return early.
    case WIND_DOWN_CALL :///______________________________________
      {
        WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
        if (hdata == null) // No info 
          return;

        if (viewport == ActiveButton)
          // Clean up the global state
          FixStuckButton(null, false, true);

        if (viewport == WelvirioXTooltip.ButtonRepeatObject)
          WelvirioXTooltip.StopButtonRepeatTimer(false);

        WelvirioXTooltip.UnsetTooltip(viewport, hdata);
        ((WelvirioViewport) viewport).hdata = null;

        break;
      } // case WIND_DOWN

    // Tooltip handling runs for every event before the pointer switch, including motion events
    // that have no case below.
    case HANDLE_EVENT_CALL ://__________________________________
      {
        if (viewport == null)
          break;

        WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
        if (hdata == null)
          return;

        HandleTooltip(viewport, hdata, call_event.event_cs);

        int evType = call_event.event_cs.getID();
        switch (evType)
        {
        case POINTER_ENTER :///_________________________________
          {
            if (!viewport.is_visible)
              return; // viewport is insensitive
            if (WelvirioIHUtil.IsDisabled(hdata))
              return; // disabled

            // Any other button still recorded as active is reset before this one handles the
            // enter, so at most one button holds the active state.
            FixStuckButton(viewport, false, false);
            TreatEvent(viewport, evType, false);
            break;
          } // case POINTER_ENTER :

        case POINTER_LEAVE :///_________________________________
          {
            // Leave has no visibility or disabled check, so a hidden or disabled button can still
            // lose its pointer state.
            FixStuckButton(viewport, false, false);
            TreatEvent(viewport, evType, false);
            break;
          } // case POINTER_LEAVE :
 
        case POINTER_PRESS :///_________________________________
          {
            if (!viewport.is_visible)
              return; // viewport is insensitive

            if (WelvirioIHUtil.IsDisabled(hdata))
              return; // disabled

            // Button 1 drives the table, buttons 2 and 3 go to ProcessAbortButton, and any other
            // button is ignored.
            switch (WelvirioXScreen.GetButton(call_event.event_cs))
            {
            case 1 :///________________________
              FixStuckButton(viewport, false, false);
              TreatEvent(viewport, evType, false);
              break;

            case 2 : case 3 :///____________
              WelvirioIHUtil.ProcessAbortButton(call_event.event_cs, viewport, hdata);
              break;
            } // switch BUTTON
            break;
          } // case POINTER_PRESS :
 
        case POINTER_RELEASE :///_______________________________
          {
            if (WelvirioXScreen.GetButton(call_event.event_cs) != 1)
              break; // Only handle left button

            // Any running repeat is stopped before the release row is applied.
            WelvirioXTooltip.StopButtonRepeatTimer(true);
 
            TreatEvent(viewport, evType, false);
            break;
          } // case POINTER_RELEASE :

        case MODIFIER_STATE ://_________________________________
          {
            // Modifier state events are forwarded through ProcessParentEvent to the parent from
            // obGetParent instead of being handled here.
            WelvirioIHUtil.ProcessParentEvent(WelvirioHUtil.obGetParent(viewport), call_event);
            break;
          } // case MODIFIER_STATE :

        } // switch event.type

        break;
      } // case HANDLE_EVENT

    // Standard actions are tried first; only toggles accept Set and Reset, and every other action
    // goes to the parent. The SET_EVENT and RESET_EVENT rows differ from the ACTIVATE_SET and
    // ACTIVATE_RESET rows only in label and in their final flag, which is false.
    case USER_MESSAGE_CALL ://__________________________________
      {
        WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
        if (hdata == null)  // Not initialized
          break;

        WelvirioObject message = call_event.message;

        String action = (String) WelvirioResUtil.obGetTypedResourceGen(message, "Action", 1, true, false, false);

        if (WelvirioIHUtil.ProcessStandardActions(action, viewport, hdata))
          break;

        WelvirioDouble button_type_rc = (WelvirioDouble) WelvirioResUtil.obGetTypedResourceGen(hdata, "ButtonType", 2, true, false, false);

        if (button_type_rc == null)
          return;

        int button_type = (int)button_type_rc.dvalue;

        if (button_type_rc != null)
        {
          WelvirioUtil.FreeCacheObject(button_type_rc, 4);
          button_type_rc = null;
        }

        bool is_check_button = button_type == TPT_TYPE || button_type == TRT_TYPE;
        if (is_check_button)
        {
          // String == compares contents in C#, so any action string equal to Set matches.
          if (action == "Set")
          {
            TreatEvent(viewport, SET_EVENT, false);
            break;
          }
          else if (action == "Reset")
          {
            TreatEvent(viewport, RESET_EVENT, false);
            break;
          }
        }

        // Else this button doesn't understand this action - propagate
        WelvirioIHUtil.SendParentMessage(viewport, message);
        break;
      } // case USER_MESSAGE

    // Announced Set and Reset on toggles, and Activate on push buttons, become table events and
    // are marked used; any other name leaves used unchanged. Unlike the user message case, a
    // missing hdata is reported as an error.
    case ANNOUNCE_ACTION_CALL ://_______________________________
      {
        WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
        if (hdata == null)
        {
          WelvirioGlobal.ErrorHandler("Can't handle message: setup hierarchy first.", 2, null);
          return;
        }

        WelvirioDouble button_type_rc = (WelvirioDouble) WelvirioResUtil.obGetTypedResourceGen(hdata, "ButtonType", 2, true, false, false);

        if (button_type_rc == null)
          return;

        int button_type = (int)button_type_rc.dvalue;
        if (button_type_rc != null)
        {
          WelvirioUtil.FreeCacheObject(button_type_rc, 4);
          button_type_rc = null;
        }

        bool is_check_button = button_type == TPT_TYPE || button_type == TRT_TYPE;
        if (is_check_button)
        {
          if (call_event.message_name == "Set")
          {
            TreatEvent(viewport, ACTIVATE_SET, false);
            call_event.used = true;
            break;
          }
          else if (call_event.message_name == "Reset")
          {
            TreatEvent(viewport, ACTIVATE_RESET, false);
            call_event.used = true;
            break;
          }
        }// if check button
        else if (call_event.message_name == "Activate")
        {
          TreatEvent(viewport, ACTIVATE_EVENT, false);
          call_event.used = true;
        }
        break;
      } // case ANNOUNCE_ACTION

    } // switch (event.type)
  } // Handler

  /*******************************************************************/
  /* Various utils                                                   */
  /*******************************************************************/ 
  internal static void
  ProcessModifierEvent
    (
     bool state
    )
  {
    // Fire a special event for the currently active button.
    if (ActiveButton != null)
      TreatEvent(ActiveButton, state ? MODIFIER_ON : MODIFIER_OFF, false);
  }

  /*******************************************************************/
  /* Button state tables                                             */
  /*******************************************************************/ 
  internal static WelvirioTableEntry[]
  GetButtonTable
    (
     int button_type
    )
  {
    switch (button_type)
    {
    case TPT_TYPE : return TPT;
    case TRT_TYPE : return TRT;
    case PPNRT_TYPE : return PPNRT;
    case PPYRT_TYPE : return PPYRT;
    case PRT_TYPE : return PRT;
    }

    // Unknown types report an error and yield null.
    WelvirioGlobal.ErrorHandler("Invalid button type.", 0, null);
    return null;
  } // GetButtonTable

  internal static string
  GetTooltip
    (
     WelvirioObject message_obj
    )
  {
    // TooltipString is read from the message object passed in, which for buttons is their hdata.
    WelvirioObject tip_rc = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(message_obj, "TooltipString", 4, true, false, false);

    if (tip_rc == null)
      // No Tooltip resource
      return null;

    string tip;
    // When the display_setup_done flag of the tooltip resource is set, the transformed string is shown instead
    // of the raw value.
    if (tip_rc.display_setup_done)
      tip = ((WelvirioSDataValue) tip_rc).xf_value;
    else
      tip = ((WelvirioSDataValue) tip_rc).value;

    // A null or empty string both count as no tooltip, so callers only test for null.
    if (tip == null || tip.Length == 0)
      return null; // Empty string

    return tip;
  } // GetTooltip

  static internal void
  HandleTooltip
    (
     WelvirioObject viewport,
     WelvirioObject message_obj,
     WelvirioEvent xevent
    )
  {
    // Nothing happens until the tooltip timer exists.
    if (WelvirioXTooltip.TooltipTimer == null) // Not initialized
      return;
    int evType = xevent.getID();
    switch (evType)
    {
    // Motion, or event id 999, restarts the tooltip timer only when the button has a tooltip and
    // no type-1 tooltip is already up for this viewport; any previous tooltip is aborted first.
    case POINTER_MOTION : case 999 ://______________________
      {
        if (WelvirioXTooltip.TooltipType == 1
            && viewport == WelvirioXTooltip.TooltipVP)
          break; // Tooltip for this viewport is up - don't restart the timer

        if (GetTooltip(message_obj) != null) // Need to display tooltip
        {
          WelvirioXTooltip.AbortTooltip(null, false, false, false); 
          WelvirioXTooltip.RestartTooltipTimer(viewport, 1, xevent);
        }
        break;
      } // POINTER_MOTION:

    // Entering or releasing over a button that has a tooltip aborts whatever tooltip is shown.
    case POINTER_ENTER : case POINTER_RELEASE ://____________________
      {
        if (GetTooltip(message_obj) != null) // Need to turn off tooltip
          WelvirioXTooltip.AbortTooltip(null, true, true, false); 
        break;
      } // POINTER_ENTER:

    default :
      return;
    } // switch event type
  } // HandleTooltip

  static internal void
  SendEndRepeatMessage
    (
     WelvirioObject viewport
    )
  {
    // Nothing happens for a null viewport or one without hdata.
    if (viewport == null)
      return;
    WelvirioObject hdata = (WelvirioObject) ((WelvirioViewport) viewport).hdata;
    if (hdata == null) // No info (initialize not called)
      return;

    // The END_REPEAT row is applied only when the display_setup_done flag of the viewport is set, but RepeatEnd
    // is sent either way.
    if (viewport.display_setup_done)
      TreatEvent(viewport, END_REPEAT, false);

    // RepeatEnd is sent even for types whose tables have no END_REPEAT row, such as TPT and TRT.
    WelvirioIHUtil.UpdateSendMessage(viewport, hdata, "RepeatEnd", null, false);
  }
} // class WelvirioButtonHandler

} // namespace MiveMex
