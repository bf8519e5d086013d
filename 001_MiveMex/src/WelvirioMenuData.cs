using System.Diagnostics;

namespace MiveMex
{
    // WelvirioMenuData - internal classes holds the data needed to
    // implement menu behavior 
    internal class WelvirioMenuData
	{
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal bool valid = false; // TRUE if initialized
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal bool is_radiobox = false; // TRUE if is RadioBox
	    /// <summary>
	    /// The index of the first menu entry.
	    /// </summary>
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal int start_index;
	    /// <summary>
	    /// In radio-box mode this holds the symbol array rather than buttons.
	    /// </summary>
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal WelvirioObject button_array; // button_array or Radiobox symbol array
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal WelvirioObject selected_index; // $menu_selected_index or $rb_selected_index
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal WelvirioObject selected_string; // $menu_selected_string
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal WelvirioObject selected_value; // $menu_selected_value
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal WelvirioObject scroll_object; // $menu_scroll_object
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal WelvirioObject message_obj; // Menu_Message
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal WelvirioObject child_message_obj; // Menu_Child_Message

	    /// <summary>
	    /// This holds the last selection in encoded form, not a plain index. It starts at 0.
	    /// </summary>
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal int previous_index = 0; // Previous selection, encoded
	}
}
