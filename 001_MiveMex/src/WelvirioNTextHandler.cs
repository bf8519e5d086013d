/*
 * Keeps the Windows Forms TextBox behind a text or password viewport in step with the viewport's
 * resources, all reached through a message object that INIT builds and stores in the viewport's
 * hdata. That object holds the TextString link and, for the integer and double input formats,
 * Value, InputInvalid, NewInput and the optional range and format resources. Typing flows through
 * TextChanged and KeyPressCS into TextString and, for numeric fields, a parsed Value; Enter and
 * focus loss run a full validation that may clamp Value and rewrite the box. Resource changes
 * arrive through EntryPoint's CHANGE and GET_CHANGE calls and are pushed back into the box. The
 * suspend and entered flags keep the two directions from re-triggering each other.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;
using MiveMex;

namespace MiveMex
{

/* 
   WelvirioNTextHandler message formats:

   The handler keeps the text box of a text or password widget in sync with
   its "TextString" resource or, for the "integer" and "double" InputFormat,
   with its "Value" resource checked against "MinValue" and "MaxValue".

   "Message": { "Format": "Text", "Origin": object, "Action": action_cs } - send some action

   "Action" can be:
        -"ValueChanged" - send value changed message
        -"Update" - update when a text field is changing
        -"Activate" - send activate message
        -"LosingFocus" - focus lost
        -"Focus" - focus acquired

   A single line text widget shows the text up to the first line break.
*/    
    internal class WelvirioNTextHandler : WelvirioHandler
    {
        /// <summary>
        /// Type code passed to the resource lookups for data-value resources; STRING_TYPE below is
        /// used for the string resources Format, Origin and Action.
        /// </summary>
        private const int DATA_VALUE_TYPE = 2;
        private const int STRING_TYPE = 1;
        /// <summary>
        /// Search modes for obGetTypedResource: SEARCH_RESOURCES is used only for TextObject,
        /// SEARCH_ALL for resources that may come from beyond the viewport's own local set, such as
        /// ActiveState, MaxLength, Value and the range resources.
        /// </summary>
        private const int SEARCH_RESOURCES = 0;
        private const int SEARCH_ALL = 2;
        /// <summary>
        /// Passed as validate_from so that NValidateText takes the number from Value instead of
        /// parsing a string; any value other than IFMT_STRING has that effect.
        /// </summary>
        private const int VALIDATE_FROM_VALUE = 118;
        /// <summary>
        /// Returned by GetTextInputFormat for an unrecognised InputFormat string; since callers
        /// only test for IFMT_INTEGER and IFMT_DOUBLE, such a field then behaves like a plain text
        /// field everywhere.
        /// </summary>
        private const int IFMT_INVALID = 48;
        /// <summary>
        /// Values written to InputInvalid: 0 means valid, INVALID_STRING means the text could not
        /// be parsed, INVALID_RANGE means it parsed but lies outside MinValue..MaxValue without
        /// range enforcement.
        /// </summary>
        private const double INVALID_STRING = 1;
        private const double INVALID_RANGE = 2;

        /// <summary>
        /// True while this handler writes into its own box (SetMotifTextString) or sends Activate
        /// in MODESDK; TextChanged and EnterKey return at once while it is set, so programmatic
        /// writes are not taken as user input.
        /// </summary>
        private bool suspend;
        /// <summary>
        /// True while TextChanged or EnterKey is updating resources; a CHANGE call that arrives
        /// meanwhile returns immediately so the box is not rewritten while its own edit is being
        /// processed.
        /// </summary>
        private bool entered;
        /// <summary>
        /// Set only around the Value write in NValidateText when full_check is false; GET_CHANGE
        /// copies its inverse into update_string_from_value, so a Value change caused by typing
        /// does not reformat the text being typed.
        /// </summary>
        private bool SuppressStringUpdate;
        /// <summary>
        /// When true, the next CHANGE call formats Value into the box; set at INIT for numeric
        /// formats and by GET_CHANGE, cleared by NUpdateStringFromValue once the text has been
        /// rewritten.
        /// </summary>
        private bool update_string_from_value;
        /// <summary>
        /// Assigned from the call event on every EntryPoint call and cleared on DELETE; the TextBox
        /// event handlers KeyPressCS, EnterKey and TextChanged read it.
        /// </summary>
        private WelvirioObject viewport;

        /// <summary>
        /// Decimal and group separators of the current culture, read once when the type
        /// initialises; AcceptInputChar lets either one through in double fields.
        /// </summary>
        private static char dot = System.Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        private static char comma = System.Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator);

        /// <summary>
        /// Returns a new handler with all fields at their defaults; nothing is copied, so each
        /// clone gets its own flags and viewport, set up when INIT runs on it.
        /// </summary>
        public WelvirioHandler Clone()
        {
            return new WelvirioNTextHandler();
        }

        /// <summary>
        /// Single dispatcher for the viewport's callbacks; viewport is taken from the event first,
        /// so every branch and every later TextBox event works on the viewport last serviced.
        /// </summary>
        public void EntryPoint(WelvirioCallEvent call_event)
        {
            WelvirioObject text_string_obj, text_obj, ref_obj, value_ref_obj, message_obj;
            WelvirioObject input_format_obj, invalid_input_obj, value_obj = null, new_value_obj, vformat_obj;
            WelvirioObject min_val_obj, max_val_obj, enforce_range_obj, active_state_obj, max_length_obj;
            string input_format_cs, temp_string, value_string;
            int input_format;

            viewport = call_event.welvirio_object;

            switch (call_event.type)
            {

            // INIT validates the viewport and widget type, resolves resources, builds the message
            // object into hdata and attaches the TextBox event handlers, in that order.
            case WelvirioCB.INIT:
                
                if (viewport.object_type != (byte)WelvirioObjectType.VIEWPORT)
                {
                    WelvirioGlobal.ErrorHandler("Invalid viewport of the handler.", 0, null);
                    return;
                }

                // Only text and password widgets are accepted; on any failure INIT returns without
                // setting hdata or hooking TextBox events, so later CHANGE, GET_CHANGE, user-event
                // and server-message calls find no message object and return.
                if (((WelvirioScreen)(((WelvirioViewport)viewport).screen)).widget_type != (byte)WelvirioWidgetType.TEXT_WIDGET &&
                    ((WelvirioScreen)(((WelvirioViewport)viewport).screen)).widget_type != (byte)WelvirioWidgetType.PASSWORD_WIDGET)
                {
                    WelvirioGlobal.ErrorHandler("Invalid widget type for WelvirioNText handler.", 2, null);
                    return;
                }

                // Reset on every INIT so a re-initialised handler starts with no pending suspend,
                // entry or reformat state.
                suspend = false;
                entered = false;
                SuppressStringUpdate = false;
                update_string_from_value = false;

                // TextString is resolved in order: the viewport's local TextString resource, else
                // the string data of a TextObject renamed to "TextString", else a new null string
                // value.
                text_string_obj =
                    WelvirioResUtil.obGetTypedResource(viewport, "TextString",
                                                  DATA_VALUE_TYPE, WelvirioResUtil.LOCAL, false, true);

                if (text_string_obj != null)
                    text_obj = null;
                else
                {
                    text_obj =
                        WelvirioResUtil.obGetTypedResource(viewport, "TextObject",
                                                      (int)WelvirioObjectType.TEXT, SEARCH_RESOURCES, false, true);
                    if (text_obj != null) // Init text_string_obj from it.
                    {
                        // Renaming the TextObject's data object to "TextString" lets the hard link
                        // below and every later lookup find it under the same name as a real
                        // TextString resource.
                        text_string_obj = ((WelvirioDataPoint)(((WelvirioText)(text_obj)).text_data_obj)).data_obj;
                        text_string_obj.name = "TextString";
                    }
                    else
                    {
                        if (text_string_obj == null)
                        {
                            text_string_obj = new WelvirioSDataValue((string)null);
                            text_string_obj.name = "TextString";
                        }
                    }
                }

                // TextString is reached through this hard link in the message object, which is how
                // NSetTextString (once set up), NUpdateTextString and NUpdateStringFromValue read
                // and write it.
                ref_obj = WelvirioResourceReference.obCreateHardLink(text_string_obj, "TextString", null);

                active_state_obj =
                    WelvirioResUtil.obGetTypedResource(viewport, "ActiveState",
                                                    DATA_VALUE_TYPE, SEARCH_ALL, false, true);

                max_length_obj =
                    WelvirioResUtil.obGetTypedResource(viewport, "MaxLength",
                                                    DATA_VALUE_TYPE, SEARCH_ALL, false, true);

                // InputFormat is looked up among local resources only; if it is missing or its
                // value is null, the field stays in string mode and none of the numeric resources
                // are created.
                input_format_obj =
                    WelvirioResUtil.obGetTypedResource(viewport, "InputFormat",
                                                  DATA_VALUE_TYPE, WelvirioResUtil.LOCAL, false, true);

                // Cleared first so that the Add sequence further down skips every resource the
                // chosen format does not need.
                invalid_input_obj = null;
                value_obj = null;
                value_ref_obj = null;
                new_value_obj = null;
                min_val_obj = null;
                max_val_obj = null;
                enforce_range_obj = null;
                vformat_obj = null;

                if (input_format_obj != null)
                {
                    input_format_cs = ((WelvirioSDataValue)(input_format_obj)).value;

                    // If not specified - leave text input format.

                    if (input_format_cs != null)
                    {
                        // For numeric formats InputInvalid and Value are created when missing,
                        // because later lookups for them are required; MinValue, MaxValue,
                        // EnforceRange and ValueFormat stay optional and simply absent if not
                        // found.
                        if (input_format_cs.Equals(WelvirioDefs.IFMT_INTEGER_STRING, StringComparison.Ordinal)
                            || input_format_cs.Equals(WelvirioDefs.IFMT_DOUBLE_STRING, StringComparison.Ordinal))
                        {
                            invalid_input_obj =
                                WelvirioResUtil.obGetTypedResource(viewport, "InputInvalid",
                                                              DATA_VALUE_TYPE, SEARCH_ALL, false, true);
                            if (invalid_input_obj == null)
                            {
                                invalid_input_obj = new WelvirioDDataValue((WelvirioObject)null);
                                invalid_input_obj.name = "InputInvalid";
                            }

                            value_obj =
                                WelvirioResUtil.obGetTypedResource(viewport, "Value",
                                                              DATA_VALUE_TYPE, SEARCH_ALL, false, true);
                            if (value_obj == null)
                            {
                                value_obj = new WelvirioDDataValue((WelvirioObject)null);
                                value_obj.name = "Value";
                            }

                            // Value is linked the same way as TextString; GET_CHANGE compares a
                            // change's origin against what the message object returns for "Value".
                            value_ref_obj = WelvirioResourceReference.obCreateHardLink(value_obj, "Value", null);

                            // NewInput lives only in the message object; TextChanged sets it to 1
                            // and focus-loss validation runs only while it is non-zero.
                            new_value_obj = new WelvirioDDataValue((WelvirioObject)null);
                            new_value_obj.name = "NewInput";

                            min_val_obj =
                                WelvirioResUtil.obGetTypedResource(viewport, "MinValue",
                                                              DATA_VALUE_TYPE, SEARCH_ALL, false, true);

                            max_val_obj =
                                WelvirioResUtil.obGetTypedResource(viewport, "MaxValue",
                                                              DATA_VALUE_TYPE, SEARCH_ALL, false, true);

                            enforce_range_obj =
                                WelvirioResUtil.obGetTypedResource(viewport, "EnforceRange",
                                                              DATA_VALUE_TYPE, SEARCH_ALL, false, true);

                            vformat_obj =
                                WelvirioResUtil.obGetTypedResource(viewport, "ValueFormat",
                                                              DATA_VALUE_TYPE, WelvirioResUtil.LOCAL, false, true);

                            // Makes the first CHANGE call write the formatted Value into the box.
                            update_string_from_value = true;
                        }
                        else if (!input_format_cs.Equals(WelvirioDefs.IFMT_STRING_STRING, StringComparison.Ordinal))
                            WelvirioGlobal.ErrorHandler("Invalid InputFormat value.", 2, null);
                    }
                }

                // Every other callback, event handler and static helper reaches the resources
                // through this object in hdata, and treats a null hdata as "not initialised".
                message_obj = WelvirioIHUtil.CreateMessage(viewport);
                ((WelvirioViewport)viewport).hdata = message_obj;

                // Format and Origin identify messages built from this object as Text messages from
                // this viewport.
                WelvirioResUtil.obSetTypedResourceGen(message_obj, "Format", STRING_TYPE, "Text", false, false);
                WelvirioResUtil.obSetTypedResourceGen(message_obj, "Origin", STRING_TYPE, viewport.name, false, false);

                // Each resolved resource is added to the message object so later by-name lookups
                // on message_obj find it; a resource not found at INIT is not looked up on the
                // viewport again.
                if (ref_obj != null)
                    ((WelvirioContainer)message_obj).Add(ref_obj, 0, 0, null, null); // hard link

                if (text_obj != null) // TextObject
                    ((WelvirioContainer)message_obj).Add(text_obj, 0, 0, null, null);

                if (active_state_obj != null)
                    ((WelvirioContainer)message_obj).Add(active_state_obj, 0, 0, null, null);

                if (max_length_obj != null)
                    ((WelvirioContainer)message_obj).Add(max_length_obj, 0, 0, null, null);

                if (input_format_obj != null)
                {
                    if (input_format_obj != null)
                        ((WelvirioContainer)message_obj).Add(input_format_obj, 0, 0, null, null);

                    if (invalid_input_obj != null)
                        ((WelvirioContainer)message_obj).Add(invalid_input_obj, 0, 0, null, null);

                    if (value_ref_obj != null)
                        ((WelvirioContainer)message_obj).Add(value_ref_obj, 0, 0, null, null);

                    if (new_value_obj != null)
                        ((WelvirioContainer)message_obj).Add(new_value_obj, 0, 0, null, null);

                    if (min_val_obj != null)
                        ((WelvirioContainer)message_obj).Add(min_val_obj, 0, 0, null, null);

                    if (max_val_obj != null)
                        ((WelvirioContainer)message_obj).Add(max_val_obj, 0, 0, null, null);

                    if (enforce_range_obj != null)
                        ((WelvirioContainer)message_obj).Add(enforce_range_obj, 0, 0, null, null);

                    if (vformat_obj != null)
                        ((WelvirioContainer)message_obj).Add(vformat_obj, 0, 0, null, null);
                }

                // The native widget is taken to be a TextBox; the handlers attached below keep
                // this handler instance reachable from the box.
                object widget_native = ((WelvirioScreen)(((WelvirioViewport)viewport).screen)).widget;

                System.Windows.Forms.TextBox t = (TextBox)widget_native;

                // TextChanged fires for typed and programmatic changes alike; programmatic writes
                // from SetMotifTextString are filtered out through suspend.
                t.TextChanged += new EventHandler(TextChangedCS);

                // Only single-line text widgets get the KeyPress hook, so password widgets have
                // neither Enter activation nor the numeric character filter.
                if (((WelvirioScreen)(((WelvirioViewport)viewport).screen)).widget_type == (byte)WelvirioWidgetType.TEXT_WIDGET)
                    t.KeyPress += new System.Windows.Forms.KeyPressEventHandler(KeyPressCS);

                /*
                 * Set the max length after the initial string (if any) has been entered.
                 */
                if (max_length_obj != null && ((WelvirioDDataValue)(max_length_obj)).value >= 1)
                    t.MaxLength = (int)((WelvirioDDataValue)(max_length_obj)).value;

                break;

            // CHANGE: a resource of the viewport changed. Numeric fields check Value against the
            // range with a full check (possibly clamping it), format it into the box, then
            // validate the shown text so InputInvalid matches what is displayed; string fields
            // copy TextString into the box.
            case WelvirioCB.CHANGE:

                message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
                if (message_obj == null)
                    return;

                /*
                 * Prevent unnecessary processing if action was generated
                 * by this callback.
                 */
                if (entered)
                    return;

                input_format = GetTextInputFormat(message_obj);

                if (input_format == WelvirioDefs.IFMT_INTEGER || input_format == WelvirioDefs.IFMT_DOUBLE)
                {
                    // With the flag clear a numeric field leaves the box exactly as typed, for
                    // example after a Value change that GET_CHANGE saw while SuppressStringUpdate
                    // was set.
                    if (update_string_from_value)
                    {
                        NValidateText(viewport, message_obj, input_format,
                                      null, true, VALIDATE_FROM_VALUE);
                        // A non-null result is the string now in TextString; null means Value or
                        // the format was missing and the second validation is skipped.
                        value_string = NUpdateStringFromValue(viewport, message_obj, input_format, true);

                        if (value_string != null)
                            NValidateText(viewport, message_obj, input_format,
                                          value_string, true, WelvirioDefs.IFMT_STRING);
                    }
                }
                else
                    NUpdateTextString(viewport);
                break;

            // GET_CHANGE marks the handler setup invalid and, for numeric formats, records whether
            // a change that came from Value should reformat the box on the next CHANGE.
            case WelvirioCB.GET_CHANGE:

                message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
                if (message_obj == null)
                    return;

                ((WelvirioViewport)viewport).handler.setup_valid = false;
                input_format = GetTextInputFormat(message_obj);

                if (input_format == WelvirioDefs.IFMT_INTEGER || input_format == WelvirioDefs.IFMT_DOUBLE)
                {
                    value_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj, "Value",
                                                                            (int)WelvirioObjectType.RESOURCE_REFERENCE, true, false, false);

                    // Only a change whose origin is the Value resource affects the flag; changes
                    // to TextString or the range resources leave it as it was.
                    if (((WelvirioBaseChangeMessage)(call_event.msg)).origin == value_obj)
                    {
                        if (SuppressStringUpdate)
                            update_string_from_value = false;
                        else
                            update_string_from_value = true;
                    }
                }
                break;

            // Clearing hdata makes CHANGE, GET_CHANGE and SERVER_MESSAGE calls that still arrive
            // return at once, since each checks for a null message object.
            case WelvirioCB.DELETE:
                ((WelvirioViewport)viewport).hdata = null;
                viewport = null; // Clear ref
                break;

            case WelvirioCB.USER_EVENT:

                if (viewport == null)
                    return;

                message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
                if (message_obj == null)
                    return; // Prevents crash because input handler is shared

                // IsDisabled is checked before the event ID, so a disabled field sends neither
                // focus messages nor focus-loss validation.
                if (WelvirioIHUtil.IsDisabled(message_obj)) //No response if disabled
                    return;

                int evtId = call_event.event_cs.getID();

                switch (evtId)
                {
                case WelvirioEventID.FocusLost:
                    // NValidateActivate with false returns true only for numeric fields whose
                    // NewInput is non-zero, that is, after the text was edited; then ValueChanged
                    // goes out before LosingFocus, even if the text turned out invalid.
                    if (NValidateActivate(viewport, message_obj, false))
                        WelvirioIHUtil.UpdateSendMessage(viewport,
                                                    message_obj, "ValueChanged", null, false);
                    WelvirioIHUtil.UpdateSendMessage(viewport,
                                                message_obj, "LosingFocus", null, true);
                    break;

                case WelvirioEventID.FocusEntered:
                    WelvirioIHUtil.UpdateSendMessage(viewport,
                                                message_obj, "Focus", null, true);
                    break;

                default: /* Not interested in other events */
                    break;
                } // switch evtId
                break;

            case WelvirioCB.SERVER_MESSAGE:

                message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
                if (message_obj == null)
                    return;

                // The server message's Action string is required here; standard actions are
                // handled locally and anything else is forwarded to the parent.
                temp_string = (string)WelvirioResUtil.obGetTypedResourceGen(call_event.message, "Action",
                                                                       STRING_TYPE,
                                                                       true, false, false);

                if (!WelvirioIHUtil.ProcessStandardActions(temp_string, viewport, message_obj))
                    WelvirioIHUtil.SendParentMessage(viewport, call_event.message);
                break;

            default:
                break;
            } // switch
        } // EntryPoint

        /// <summary>
        /// Works on any text viewport. The new string is written only when it differs from the
        /// current one, then the change is announced with change_vp as its origin; the box is
        /// rewritten only when update_widget is true and the viewport is set up.
        /// </summary>
        [DebuggerHidden]
        internal static void NSetTextString(WelvirioObject text_vp, string string_cs, WelvirioObject change_vp, bool update_widget)
        {
            WelvirioObject text_string_obj;

            // When is_setup is set, TextString is taken through the handler's message object and may
            // update the widget. Otherwise the viewport's local resource is used and the widget is
            // not touched.
            if (text_vp.is_setup)
                text_string_obj =
                    (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen((WelvirioObject)((WelvirioViewport)text_vp).hdata, "TextString",
                                                                (int)WelvirioObjectType.RESOURCE_REFERENCE, true, false, false);
            else
                text_string_obj =
                    WelvirioResUtil.obGetTypedResource(text_vp, "TextString",
                                                  DATA_VALUE_TYPE, WelvirioResUtil.LOCAL, false, true);

            if (text_string_obj != null)
            {
                // Null-aware ordinal equality: the conditional binds looser than ||, so if either
                // side is null the two are compared by reference (both null counts as equal),
                // otherwise by ordinal Equals; for example null versus "" counts as a change and
                // is written.
                if (!(((WelvirioSDataValue)(text_string_obj)).value == null ||
                       string_cs == null ? ((WelvirioSDataValue)(text_string_obj)).value == string_cs
                                         : ((WelvirioSDataValue)(text_string_obj)).value.Equals(string_cs, StringComparison.Ordinal)))
                {
                    ((WelvirioSDataValue)(text_string_obj)).value = string_cs;
                    // TextChanged passes its own viewport and update_widget false, so text that
                    // was just typed is stored without being written back into the box.
                    text_string_obj.obChangeLocalVP(change_vp);

                    if (update_widget && text_vp.is_setup)
                        SetMotifTextString(text_vp, string_cs);
                }
            }
        } // NSetTextString

        /// <summary>
        /// Reads the live TextBox text, not the TextString resource; the two differ until
        /// TextChanged or NUpdateTextString syncs them.
        /// </summary>
        [DebuggerHidden]
        internal static string NGetTextString(WelvirioObject text_vp) // Text widget value of text_vp.
        {
            return GetText(((WelvirioScreen)(((WelvirioViewport)text_vp).screen)).widget);
        }

        /// <summary>
        /// Same as NGetTextString, under the name other callers use.
        /// </summary>
        internal static string GetTextString(WelvirioObject text_vp) { return NGetTextString(text_vp); }

        // The text viewport that last got the keyboard focus through SetFocus (null: none).
        static WelvirioObject focus_vp;
        /// <summary>
        /// Static, so it is shared by every handler; in this class only SetFocus assigns it, and a
        /// FocusEntered event does not change it.
        /// </summary>
        internal static WelvirioObject GetFocus() { return focus_vp; }
        internal static WelvirioObject FocusObject { get { return focus_vp; } }
        // A press in a viewport gives it the keyboard focus (set_focus true).
        internal static void XSetFocus(WelvirioObject vp, bool set_focus) { if (set_focus) SetFocus(vp); }
        /// <summary>
        /// Public form of NSetTextString that always asks for the box to be updated, which happens
        /// only if the viewport is set up.
        /// </summary>
        internal static void SetTextString(WelvirioObject text_vp, string string_cs, WelvirioObject change_vp)
        {
            NSetTextString(text_vp, string_cs, change_vp, true);
        }
        /// <summary>
        /// Records the viewport before moving keyboard focus to its control; passing null clears
        /// the record and leaves focus where it is.
        /// </summary>
        internal static void SetFocus(WelvirioObject text_vp)
        {
            focus_vp = text_vp;
            if (text_vp != null)
                ((Control)((WelvirioScreen)(((WelvirioViewport)text_vp).screen)).widget).Focus();
        }

        /// <summary>
        /// Pushes the TextString value into the box when they differ and returns the resource
        /// value; returns null if the handler has no message object or the TextString link cannot
        /// be found.
        /// </summary>
        [DebuggerHidden]
        internal static string NUpdateTextString(WelvirioObject viewport)
        {
            WelvirioObject message_obj; 
            WelvirioObject text_string_obj;
            string ts1, ts2;

            message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;

            if (message_obj == null)
                return null;

            text_string_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj, "TextString",
                                                            (int)WelvirioObjectType.RESOURCE_REFERENCE, true, false, false);

            if (text_string_obj == null)
            {
                WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", 2, null);
                return null;
            }

            ts1 = ((WelvirioSDataValue)(text_string_obj)).value; // Internal representation

            ts2 = NGetTextString(viewport);

            // Same null-aware comparison as in NSetTextString; an equal box is left alone, so no
            // TextChanged event is raised, e.g. ts1 "42" with box "42" does nothing.
            if (!(ts1 == null || ts2 == null ? ts1 == ts2 : ts1.Equals(ts2, StringComparison.Ordinal)))
                SetMotifTextString(viewport, ts1);

            return ts1;
        }

        /// <summary>
        /// Writes into the box; for single-line text widgets the string is cut at the first line
        /// break, so "ab\r\ncd" becomes "ab" (the '\r' before index 3 moves the cut to 2) and
        /// "\nxyz" becomes "". Password widgets get the full string.
        /// </summary>
        [DebuggerHidden]
        internal static void SetMotifTextString(WelvirioObject text_vp, string string_cs)
        {
            int i;
            WelvirioObject h;

            if (string_cs != null &&
                ((WelvirioScreen)(((WelvirioViewport)text_vp).screen)).widget_type == (byte)WelvirioWidgetType.TEXT_WIDGET) // exclude \n \r 
            {
                i = string_cs.IndexOf('\n');

                if (i != -1)
                {
                    if (i != 0 && string_cs[i - 1] == '\r')
                        i--;
                    string_cs = string_cs.Substring(0, i);
                }
            }

            // suspend stops TextChanged and EnterKey from treating this write to the box as user
            // input. It is set only when the viewport's handler is a WelvirioNTextHandler.
            h = ((WelvirioViewport)text_vp).handler;
            // suspend is set on the handler that owns text_vp, which need not be the handler
            // calling this static method; that is the instance whose TextChanged the write will
            // raise.
            if (h != null && ((WelvirioFunction)h).func is WelvirioNTextHandler)
            {
                ((WelvirioNTextHandler)(((WelvirioFunction)h).func)).suspend = true;
                SetText(((WelvirioScreen)(((WelvirioViewport)text_vp).screen)).widget, string_cs);
                ((WelvirioNTextHandler)(((WelvirioFunction)h).func)).suspend = false;
            }
            else
                SetText(((WelvirioScreen)(((WelvirioViewport)text_vp).screen)).widget, string_cs);
        }

        /// <summary>
        /// The widget is cast directly to TextBox, as INIT does.
        /// </summary>
        [DebuggerHidden]
        internal static string GetText(object widget)
        {
            return ((TextBox)widget).Text;
        }

        [DebuggerHidden]
        internal static void SetText(object widget, string string_cs)
        {
            ((TextBox)widget).Text = string_cs;
        }

        /// <summary>
        /// Enter ('\r') triggers EnterKey before filtering; every key, Enter included, then goes
        /// through AcceptInputChar, which passes control characters, so Enter itself is never
        /// suppressed. A rejected character sends an Update message and is marked handled so the
        /// TextBox does not insert it.
        /// </summary>
        [DebuggerHidden]
        internal void KeyPressCS(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') EnterKey(); //translate event

            // All characters
            WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
            if (message_obj != null && !AcceptInputChar(message_obj, e.KeyChar))
            {
                WelvirioIHUtil.UpdateSendMessage(viewport, message_obj, "Update", null, false);
                e.Handled = true; // Suppress char 
            }
        }

        /// <summary>
        /// Only integer and double fields restrict input, one character at a time; signs and digits
        /// are accepted at any position, so text like "1-2" can be typed and is caught later when
        /// NValidateText parses it.
        /// </summary>
        private bool AcceptInputChar(WelvirioObject message_obj, char ch)
        {
            int input_format = GetTextInputFormat(message_obj);

            if (!(input_format == WelvirioDefs.IFMT_INTEGER || input_format == WelvirioDefs.IFMT_DOUBLE))
                return true; // no restrictions.

            int c = ch;
            // Codes below 32 and 127 pass, which keeps Backspace (8) and Enter (13) working in
            // numeric fields.
            if (c < ' ' || c == 127) // control chars pass through
                return true;

            // Char.IsDigit also accepts decimal digits from other scripts, not only '0' to '9'.
            if (ch == '-' || ch == '+' || Char.IsDigit(ch))
                return true;

            if (input_format == WelvirioDefs.IFMT_DOUBLE)
            {
                if (ch == dot || ch == comma) // allow ",", ".", not portable but works in all cultures !!!
                    return true;
            }

            // The rejected character beeps before KeyPressCS suppresses it.
            WelvirioObject.Bell(); // Signal the error

            return false;
        } // AcceptInputChar

        /// <summary>
        /// Handles Enter: validates numeric text with range enforcement, announces any change, then
        /// sends Activate. It does nothing while suspend is set, or in SDK or API edit mode for
        /// viewports inside the main drawing area.
        /// </summary>
        [DebuggerHidden]
        internal void EnterKey()
        {
            if (suspend || ((WelvirioGlobal.run_mode == WelvirioRun.MODESDK ||
                            WelvirioGlobal.api_edit_mode) &&
                            WelvirioHUtil.obIsChildOf(viewport, WelvirioGlobal.main_drawing_area_vp, false)))
                return;

            WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata; // get objects
            if (message_obj == null)
                return;

            // entered brackets the validation so CHANGE calls raised by its resource writes return
            // without touching the box.
            entered = true;

            // With activate_action true the check does not depend on NewInput, so every numeric
            // field reports true here and sends ValueChanged on Enter; string fields report false
            // and only send Activate.
            bool changed = NValidateActivate(viewport, message_obj, true); // release validation

            entered = false;

            if (changed)
                WelvirioIHUtil.UpdateSendMessage(viewport, message_obj, "ValueChanged", null, false); // validation changed the value

            // In MODESDK suspend is held while Activate is sent, so text changes made by whatever
            // handles Activate are not processed as typing.
            if (WelvirioGlobal.run_mode == WelvirioRun.MODESDK)
            {
                suspend = true;
                WelvirioIHUtil.UpdateSendMessage(viewport, message_obj, "Activate", null, false);
                suspend = false;
            }
            else
                WelvirioIHUtil.UpdateSendMessage(viewport, message_obj, "Activate", null, false);
        }

        [DebuggerHidden]
        internal void TextChangedCS(object sender, EventArgs e)
        {
            TextChanged();
        }

        /// <summary>
        /// Processes every change of the box text: numeric fields mark NewInput, parse without
        /// range enforcement and send Update; other fields send ValueChanged. Both store the text
        /// in TextString without rewriting the box. The same skip rules as EnterKey apply.
        /// </summary>
        [DebuggerHidden]
        internal void TextChanged()
        {
            if (suspend || ((WelvirioGlobal.run_mode == WelvirioRun.MODESDK ||
                            WelvirioGlobal.api_edit_mode) &&
                            WelvirioHUtil.obIsChildOf(viewport, WelvirioGlobal.main_drawing_area_vp, false)))
                return;

            WelvirioObject message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata; // get objects

            if (message_obj == null)
                return;

            entered = true;
            string string_cs = NGetTextString(viewport);  // update TextString value from widget

            string updMsg;

            int format = GetTextInputFormat(message_obj);
            if (format == WelvirioDefs.IFMT_INTEGER || format == WelvirioDefs.IFMT_DOUBLE)
            {
                // Focus loss later sees NewInput non-zero and runs the full validation for this
                // edit.
                NSetNewInput(message_obj, 1); // Update->NValidateText->Attach NewInput
                // full_check false means no clamping and no substitution of 0 for bad text, so
                // partial input such as "-" only sets InputInvalid and the box is not rewritten.
                NValidateText(viewport, message_obj, format,
                              string_cs, false, WelvirioDefs.IFMT_STRING);
                updMsg = "Update";
            }
            else
                updMsg = "ValueChanged";

            // Must come after parsing; TextString is written with this viewport as origin and
            // update_widget false.
            NSetTextString(viewport, string_cs, viewport, false);
            entered = false;

            WelvirioIHUtil.UpdateSendMessage(viewport, message_obj, updMsg, null, false);
        }

        /// <summary>
        /// Maps the InputFormat string in the message object to a format constant; missing resource
        /// or null value gives 0, an unknown string reports an error and gives IFMT_INVALID. The
        /// lookup is not required, unlike those for Value or NewInput.
        /// </summary>
        [DebuggerHidden]
        internal static int GetTextInputFormat(WelvirioObject message_obj)
        {
            string format_string;
            WelvirioObject input_format_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj, "InputFormat",
                                                            (int)WelvirioObjectType.RESOURCE_REFERENCE, false, false, false);

            if (input_format_obj == null || (format_string = ((WelvirioSDataValue)(input_format_obj)).value) == null)
                return 0;

            if (format_string.Equals(WelvirioDefs.IFMT_INTEGER_STRING, StringComparison.Ordinal))
                return WelvirioDefs.IFMT_INTEGER;

            if (format_string.Equals(WelvirioDefs.IFMT_DOUBLE_STRING, StringComparison.Ordinal))
                return WelvirioDefs.IFMT_DOUBLE;

            if (format_string.Equals(WelvirioDefs.IFMT_STRING_STRING, StringComparison.Ordinal))
                return WelvirioDefs.IFMT_STRING;

            WelvirioGlobal.ErrorHandler("Invalid InputFormat value.", 2, null);
            return    IFMT_INVALID;
        } // GetTextInputFormat

        /// <summary>
        /// Formats Value into text, stores it in TextString and pushes it into the box, returning
        /// the box's new content. Without ValueFormat a double uses the current culture while an
        /// integer is truncated toward zero and uses the invariant culture, e.g. 3.9 gives "3" and
        /// -3.9 gives "-3".
        /// </summary>
        private string NUpdateStringFromValue(WelvirioObject viewport,
                                      WelvirioObject message_obj,
                                      int format,
                                      bool force_update)
        {
            WelvirioObject value_obj;
            WelvirioObject vformat_obj;
            string vformat_cs;
            string result = null;

            value_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj,
                             "Value",
                             (int)WelvirioObjectType.RESOURCE_REFERENCE,
                             true, /* required */
                             false, /* server */
                             false /* local */);

            if (value_obj == null)
            {
                WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", 2, null);
                return null;
            }

            // Value's link is checked even when no update is due; without force_update, formatting
            // only happens while update_string_from_value is set.
            if (!force_update && !update_string_from_value)
                return null;

            vformat_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj, "ValueFormat",
                                                            (int)WelvirioObjectType.RESOURCE_REFERENCE,
                                                            false, /* required */
                                                            false, /* server */
                                                            false /* local */);

            if (vformat_obj != null)
                vformat_cs = ((WelvirioSDataValue)(vformat_obj)).value;
            else
                vformat_cs = null;

            switch (format)
            {
            // Double text is written in the current culture and parsed by NValidateText in the
            // current culture, and integer text uses the invariant culture both ways, so formatted
            // text parses back to the same value.
            case WelvirioDefs.IFMT_DOUBLE:
                if (vformat_cs == null)
                    result = ((double)((WelvirioDDataValue)(value_obj)).value).ToString();
                else
                    result = WelvirioUtil.printf(vformat_cs, ((WelvirioDDataValue)(value_obj)).value);
                break;

            case WelvirioDefs.IFMT_INTEGER:
                if (vformat_cs == null)
                    result =
                        ((int)(((WelvirioDDataValue)(value_obj)).value)).ToString(CultureInfo.InvariantCulture);
                else
                    result = WelvirioUtil.printf(vformat_cs, (int)((WelvirioDDataValue)(value_obj)).value);
                break;

            default:
                WelvirioGlobal.ErrorHandler("Invalid InputFormat value.", 0, null);
                return null;
            }

            // TextString is set first without touching the box, then NUpdateTextString compares it
            // with the box and rewrites the box only when they differ.
            NSetTextString(viewport, result, viewport, false);
            update_string_from_value = false;

            return NUpdateTextString(viewport);
        }

        /// <summary>
        /// Full validation for Enter and focus loss: returns false for non-numeric fields, and on
        /// focus loss also when NewInput is zero. Otherwise it validates the box text with a full
        /// check and, only if valid, reformats the box from Value, so " 007" becomes "7"; it
        /// returns true even when the text is invalid.
        /// </summary>
        [DebuggerHidden]
        internal bool NValidateActivate(WelvirioObject viewport, WelvirioObject message_obj, bool activate_action)
        {
            int format;
            String string_cs;

            format = GetTextInputFormat(message_obj);

            if (!(format == WelvirioDefs.IFMT_INTEGER || format == WelvirioDefs.IFMT_DOUBLE))
                return false;

            if (!activate_action && NGetNewInput(message_obj) == 0)
                return false;

            string_cs = NGetTextString(viewport);

            // With EnforceRange on and MaxValue 100, "150" clamps Value to 100, stays valid and
            // the box is rewritten to "100".
            if (NValidateText(viewport, message_obj, format,
                              string_cs, true, WelvirioDefs.IFMT_STRING))
                NUpdateStringFromValue(viewport, message_obj, format, true);

            return true;
        }

        /// <summary>
        /// Produces Value and InputInvalid from either the given text or the current Value, applies
        /// the range, writes each resource only when it changes, beeps when range enforcement
        /// altered the value, and returns true exactly when the result is valid. A non-numeric
        /// format is reported and treated as valid.
        /// </summary>
        private bool NValidateText(WelvirioObject viewport, WelvirioObject message_obj, int format,
                                   string string_cs, bool full_check, int validate_from)
        {
            WelvirioObject invalid_obj;
            WelvirioObject value_obj;
            WelvirioObject min_val_obj;
            WelvirioObject max_val_obj;

            double min_val = 0, max_val = 0, val;
            double invalid_val;

            bool enforce_range = false;

            if (format != WelvirioDefs.IFMT_INTEGER && format != WelvirioDefs.IFMT_DOUBLE)
            {
                WelvirioGlobal.ErrorHandler("Invalid format.", 2, null);
                return true;
            }

            invalid_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj,
                                             "InputInvalid",
                                             (int)WelvirioObjectType.RESOURCE_REFERENCE,
                                             true, /* required */
                                             false, /* server */
                                             false /* local */);

            value_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj,
                                             "Value",
                                             (int)WelvirioObjectType.RESOURCE_REFERENCE,
                                             true, /* required */
                                             false, /* server */
                                             false /* local */);

            if (invalid_obj == null || value_obj == null)
            {
                WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", 2, null);
                return true;
            }

            val = 0;

            // From text, invalid_val starts at INVALID_STRING and is cleared only by a successful
            // parse; a null, empty or all-blank string stays invalid with val 0.
            if (validate_from == WelvirioDefs.IFMT_STRING)
            {
                invalid_val = INVALID_STRING;

                if (string_cs != null)
                {
                    /*
                     * Trim enclosing blanks and a leading "+";
                     * "++" and "+-" are invalid.
                     */
                    int len = string_cs.Length;
                    int i = 0;
                    int j = len - 1;
                    bool skip = (len == 0);

                    // i and j close in on the first and last non-blank characters; "  +5 " gives
                    // i=2 and j=3, the '+' moves i to 3, and the substring is "5". A lone "+"
                    // moves i past j and is invalid.
                    while (!skip && string_cs[i] == ' ')
                    {
                        if (++i == len)
                            skip = true;
                    }
                    while (!skip && string_cs[j] == ' ')
                    {
                        if (--j < i)
                            skip = true;
                    }

                    if (!skip && string_cs[i] == '+')
                    {
                        i++;
                        if (i > j || string_cs[i] == '+' || string_cs[i] == '-')
                            skip = true;
                    }

                    if (!skip)
                    {
                        string_cs = string_cs.Substring(i, j + 1 - i);

                        len = string_cs.Length;
                        if (len != 0)
                        {
                            switch (format)
                            {
                            case WelvirioDefs.IFMT_DOUBLE:
                                // Float style accepts surrounding white space, a leading sign, a
                                // decimal point and an exponent such as "1e3", but no group
                                // separators.
                                if (Double.TryParse(string_cs, NumberStyles.Float, CultureInfo.CurrentCulture, out val))
                                    invalid_val = 0;
                                break;

                            case WelvirioDefs.IFMT_INTEGER:
                                // Int32.Parse accepts only an optionally signed integer; "1.0"
                                // fails, and "3000000000" overflows, so both leave the text
                                // invalid.
                                try
                                {
                                    val = Int32.Parse(string_cs, CultureInfo.InvariantCulture);
                                    invalid_val = 0;
                                }
                                catch (Exception) { }
                                break;

                            default:
                                WelvirioGlobal.ErrorHandler("Invalid InputFormat value.", 0, null);
                                return true;
                            } // switch(format)
                        } // len != 0
                    } // !skip
                } // str != 0
            } // From string
            else
            {
                // From Value the number is taken as it stands and counted as valid, so only the
                // range checks below can mark it invalid.
                invalid_val = 0;
                val = ((WelvirioDDataValue)(value_obj)).value;
            } // else !from_string

            min_val_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj,
                                             "MinValue",
                                             (int)WelvirioObjectType.RESOURCE_REFERENCE,
                                             false, /* required */
                                             false, /* server */
                                             false /* local */);

            // When a range resource is flagged by is_setup and display_setup_done, xf_value is read instead of
            // value. GetEnforceRange uses the same rule.
            if (min_val_obj != null)
                min_val = min_val_obj.is_setup && min_val_obj.display_setup_done ? ((WelvirioDDataValue)(min_val_obj)).xf_value
                                                               : ((WelvirioDDataValue)(min_val_obj)).value;

            max_val_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj,
                                             "MaxValue",
                                             (int)WelvirioObjectType.RESOURCE_REFERENCE,
                                             false, /* required */
                                             false, /* server */
                                             false /* local */);

            if (max_val_obj != null)
                max_val = max_val_obj.is_setup && max_val_obj.display_setup_done ? ((WelvirioDDataValue)(max_val_obj)).xf_value
                                                               : ((WelvirioDDataValue)(max_val_obj)).value;

            // On a full check with EnforceRange on (the default when the resource is missing),
            // unparsable text becomes value 0 and then passes the range check: "abc" with MinValue
            // 5 ends as 5, without a range as 0, and beeps either way.
            if (invalid_val != 0 && full_check && GetEnforceRange(message_obj))
            {
                invalid_val = 0;
                val = 0;
                enforce_range = true;
            }

            if (invalid_val == 0)
            {
                // When both limits exist and MinValue is above MaxValue, every value is accepted,
                // e.g. MinValue 10 and MaxValue 5 let 7 and 100 through.
                if (min_val_obj != null && max_val_obj != null && min_val > max_val)
                { /* Do nothing */ }
                else if (min_val_obj != null && val < min_val)
                {
                    if (full_check && GetEnforceRange(message_obj))
                    {
                        enforce_range = true;
                        val = min_val;
                    }
                    else
                        invalid_val = INVALID_RANGE;
                }
                else if (max_val_obj != null && val > max_val)
                {
                    if (full_check && GetEnforceRange(message_obj))
                    {
                        enforce_range = true;
                        val = max_val;
                    }
                    else
                        invalid_val = INVALID_RANGE;
                }
            } // 0 invalid_type

            // Value is rewritten even for invalid text: unparsable text without enforcement writes
            // 0, an out-of-range number is written as parsed (150) with InputInvalid set to 2.
            if (((WelvirioDDataValue)(value_obj)).value != val)
            {
                // The flag is raised only for the duration of the change notice, so GET_CHANGE can
                // tell a typing-driven write (no later reformat) from a full-check write
                // (reformat).
                if (!full_check)
                    SuppressStringUpdate = true;
                else
                    SuppressStringUpdate = false;

                ((WelvirioDDataValue)(value_obj)).value = val;
                value_obj.obChangeLocalVP(viewport);
                SuppressStringUpdate = false;
            }

            // InputInvalid is rewritten and announced only when its state changes, e.g. from 1 to
            // 0 once "12" parses.
            if (((WelvirioDDataValue)(invalid_obj)).value != invalid_val)
            {
                ((WelvirioDDataValue)(invalid_obj)).value = invalid_val;
                invalid_obj.obChangeLocalVP(viewport);
            }

            if (enforce_range)
                WelvirioObject.Bell();

            return invalid_val == 0;
        } // NValidateText

        /// <summary>
        /// Reads EnforceRange from the message object; a missing resource means enforcement is on,
        /// and the value is truncated to int, so 0.5 counts as off and 1.5 as on.
        /// </summary>
        private bool GetEnforceRange(WelvirioObject message_obj) // NValidateText
        {
            WelvirioObject enforce_range_obj;
            int enforce_range;

            enforce_range_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj,
                                             "EnforceRange",
                                             (int)WelvirioObjectType.RESOURCE_REFERENCE,
                                             false, /* required */
                                             false, /* server */
                                             false /* local */);
            if (enforce_range_obj != null)
                enforce_range = (int)(enforce_range_obj.is_setup && enforce_range_obj.display_setup_done ?
                                                                  ((WelvirioDDataValue)(enforce_range_obj)).xf_value :
                                                                  ((WelvirioDDataValue)(enforce_range_obj)).value);
            else
                enforce_range = 1;

            return enforce_range != 0;
        } // GetEnforceRange

        /// <summary>
        /// Writes NewInput directly; unlike Value and InputInvalid, no change notice is sent for
        /// it.
        /// </summary>
        [DebuggerHidden]
        internal void NSetNewInput(WelvirioObject message_obj, int value)
        {
            WelvirioObject new_value_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj, "NewInput",
                                                            (int)WelvirioObjectType.RESOURCE_REFERENCE,
                                                            true, /* required */
                                                            false, /* server */
                                                            false /* local */);

            if (new_value_obj == null)
            {
                WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", 2, null);
                return;
            }

            ((WelvirioDDataValue)(new_value_obj)).value = value;
        } // NSetNewInput

        /// <summary>
        /// Reads NewInput truncated to int; if the resource cannot be found it reports an error and
        /// returns 1, so focus-loss validation still runs.
        /// </summary>
        private int NGetNewInput(WelvirioObject message_obj)
        {
            WelvirioObject new_value_obj =
                (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(message_obj, "NewInput",
                                                            (int)WelvirioObjectType.RESOURCE_REFERENCE, true, false, false);

            if (new_value_obj == null)
            {
                WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names changed!", 2, null);
                return 1;
            }

            return ((int)((WelvirioDDataValue)(new_value_obj)).value);
        } // NGetNewInput
    } // class WelvirioNTextHandler
} // namespace MiveMex
