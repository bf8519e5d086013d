/*
 * Wraps a handler that is found by name. On setup (message 5) the name is looked up in the global
 * link table, and the handler of the matching entry is cloned into func. Messages 6, 7, 19 and 20
 * then build a cached WelvirioCallEvent and pass it to func.EntryPoint. Message 36 streams only
 * the name. Clones copy the name, share args and clone the handler.
 */
using WelvirioNButtonHandler = MiveMex.WelvirioButtonHandler;
using System;
using System.Runtime.CompilerServices;

namespace MiveMex
{
    // WelvirioFunction holds either a handler pointer or a handler name (or both).
    public class WelvirioFunction : WelvirioObject, WelvirioInterface, WelvirioNameInterface
    {
        /// <summary>
        /// Key that fnSetup looks up in the link table; GetSearchName returns it, so Find mode 3
        /// matches on it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal String function_name;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal WelvirioHandler func;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal object args;

        public String GetSearchName() { return function_name; }

        public WelvirioFunction(String name_p, WelvirioHandler func_p, object args_p)
        {
            object_type = 5;
            obj_flags = 0;

            function_name = name_p;
            func = func_p;
            args = args_p;
        }

        public WelvirioObject Clone(WelvirioMessage msg)
        {
            // Each clone gets its own handler copy, while args is passed on as the same reference.
            return new WelvirioFunction(function_name, func == null ? null : (WelvirioHandler)func.Clone(), args);
        }

        // internal
        [System.Diagnostics.DebuggerHidden]
        internal WelvirioFunction(WelvirioMessage msg)
        {
            object_type = 5;
            obj_flags = 0;

            // Only the name is loaded, so func stays null until setup links it.
            fnReadWrite(msg);
        }

        private int fnReadWrite(WelvirioMessage msg)
        {
            if (((WelvirioSLMessage)msg).stream.open_mode == 36)
                ((WelvirioSLMessage)msg).stream.WriteString(function_name, null);
            else
            {
                function_name = ((WelvirioSLMessage)msg).stream.ReadString(null);
            }

            // Streams with a024 below 24 may carry names with the old "MH" prefix; these are
            // renamed so they match the current link table names, for example "MHButton" becomes
            // "WelvirioButton".
            if (msg.type == 37 && ((WelvirioSLMessage)msg).version < 24 &&
                function_name != null && function_name.StartsWith("MH", System.StringComparison.Ordinal))
            {
                // Only message type 37 with a version below 24 is renamed; saving never changes
                // the name.
                function_name = "Welvirio" + function_name.Substring(2);
            }
            return 0;
        }

        [System.Diagnostics.DebuggerHidden]
        internal void fnChangeCall(WelvirioMessage msg)
        {
            SendMessage(msg);
        }

        [System.Diagnostics.DebuggerHidden]
        internal int fnCall(WelvirioMessage msg)
        {
            // The event comes from cache key 11 and goes back to it on every return path.
            WelvirioCallEvent call_event = (WelvirioCallEvent)WelvirioUtil.GetCacheObject(11);

            // Setup links the handler first and, if that fails, returns 0 without calling. On
            // success the event has type 1 and carries the visual object.
            if (msg.type == 5)
            {
                if (fnSetup(((WelvirioHISetupMessage)msg).pi_visual) == 0)
                {
                    if (call_event != null) { WelvirioUtil.FreeCacheObject(call_event, 11); call_event = null; }
                    return 0;
                }
                call_event.type = 1;
                call_event.welvirio_object = ((WelvirioHISetupMessage)msg).pi_visual;
            } else
            {
                // Other messages need a linked handler. They map to event types 2 (message 6), 3
                // (19 and 20) and 4 (7), and carry this object's parent.
                if (func == null)
                {
                    if (call_event != null) { WelvirioUtil.FreeCacheObject(call_event, 11); call_event = null; }
                    return 0;
                }

                switch (msg.type)
                {
                    case 6:
                        call_event.type = 2;
                        break;

                    case 19:
                    case 20:
                        call_event.type = 3;
                        break;

                    case 7:
                        call_event.type = 4;
                        break;

                    default:
                        WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
                }

                call_event.welvirio_object = WelvirioHUtil.obGetParent(this);
            }

            call_event.msg = msg;

            // The overload returns 1 once the handler has run and 0 when func is null.
            int retval = fnCall(call_event);
            if (call_event != null) { WelvirioUtil.FreeCacheObject(call_event, 11); call_event = null; }
            return retval;
        }

        private int fnSetup(WelvirioObject setup_obj)
        {
            if (function_name != null)
            {
                string mapped_name = function_name;

                // "WelvirioNButton" is looked up as "WelvirioButton" when the setup object has
                // type 13 and its screen has widget_type 2; every other name is looked up as it
                // is.
                if (mapped_name == "WelvirioNButton" && setup_obj.object_type == 13 && ((WelvirioScreen)((WelvirioViewport)setup_obj).screen).widget_type == 2)
                    mapped_name = "WelvirioButton";

                Object found = ((WelvirioContainer)WelvirioGlobal.link_table).Find(mapped_name, 0, 0, null,
                    3, 0);
                if (found != null)
                {
                    // The function will point to the actual callback from the link table
                    func = (WelvirioHandler)((WelvirioFunction)found).func.Clone();
                    return 1;
                }
            }

            // Error will be reported by WELVIRIO for empty or invalid callback. The function may be NULL
            // if not found in the link table. If no initial callback is expected, this error can be ignored.

            WelvirioGlobal.ErrorHandler("Can't link function " + function_name, 2, null);

            // On failure the error is reported and func keeps its previous value.
            return 0;
        }

        [System.Diagnostics.DebuggerHidden]
        internal int fnCall(WelvirioCallEvent call_event)
        {
            if (func == null)
                return 0;  // Unregister callback.

            func.EntryPoint(call_event);
            return 1;
        }

        [System.Diagnostics.DebuggerHidden]
        internal bool IsNativeHandler() { return function_name != null && function_name.StartsWith("WelvirioN", System.StringComparison.Ordinal); }
        [System.Diagnostics.DebuggerHidden]
        internal bool IsButtonHandler() { return func is WelvirioButtonHandler || func is WelvirioNButtonHandler; }

        public Object GetSpecAttribute(int attr_type)
        {
            switch (attr_type)
            {
                case 228: return function_name;
                case 229: return func;
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); return null;
            }
        }

        public bool SetSpecAttribute(int attr_type, Object attr)
        {
            switch (attr_type)
            {
                // Setting the name does not relink func; that happens only in fnSetup.
                case 228: function_name = (String)attr; return true;
                case 229: func = (WelvirioHandler)attr; return true;
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); return false;
            }
        }

        public int SendMessage(WelvirioMessage msg)
        {
            switch (msg.type)
            {
                case 5:
                case 6:
                case 7:
                case 19:
                case 20:
                    return fnCall(msg);

                case 36:
                    return fnReadWrite(msg);
            }
            return 0;
        }
    }
}
