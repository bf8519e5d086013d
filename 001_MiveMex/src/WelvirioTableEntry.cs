/*
 * Holds one table row: four current state values and an event label, four new state values, and a
 * send_message flag. Every field is set once by the constructor and read directly elsewhere in the
 * assembly.
 */
using System.Diagnostics;

namespace MiveMex
{
    class WelvirioTableEntry
    {
        #region Internal Data
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte on_state;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte in_state;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte pressed_state;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte armed_state;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  int ev_label;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte on_state_new;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte in_state_new;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte pressed_state_new;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  sbyte armed_state_new;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal  bool send_message;
        #endregion Internal Data


        /// <summary>
        /// The eight state arguments are narrowed from int to sbyte while ev_label stays int;
        /// values outside -128 to 127 do not fit, and in an unchecked context 200 becomes -56.
        /// </summary>
        internal WelvirioTableEntry( int on_state_p, int in_state_p,
            int pressed_state_p, int armed_state_p, int ev_label_p,
            int on_state_new_p, int in_state_new_p, int pressed_state_new_p,
            int armed_state_new_p, bool send_message_p )
        {
            on_state = (sbyte)on_state_p;
            in_state = (sbyte)in_state_p;
            pressed_state = (sbyte)pressed_state_p;
            armed_state = (sbyte)armed_state_p;
            ev_label = ev_label_p;
            on_state_new =  (sbyte)  on_state_new_p;
            in_state_new =  (sbyte)  in_state_new_p;
            pressed_state_new = (sbyte)  pressed_state_new_p;
            armed_state_new = (sbyte)  armed_state_new_p;

            send_message = send_message_p;
        }
    }
}
