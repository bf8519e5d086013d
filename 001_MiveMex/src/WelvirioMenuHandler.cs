/*
 * The handler turns the child objects named Button0, Button1 and so on of a viewport into a menu,
 * shows a scrolling window of LabelList and TooltipList entries on them, and lets them act as a
 * radio group. They act as a radio group only when the first button has an OnState resource and at
 * least one of the SelectedIndex, SelectedString or SelectedValue resources exists. EntryPoint
 * switches on the event type. Type 1 builds the WelvirioMenuData kept in the viewport's hdata, and
 * the other types read it and stop while it is missing or not valid. SetStartIndex and
 * GetScrollAmount map the scroll object's value to a start index, and SetButtons then relabels the
 * buttons from that index. SetMenuState copies SelectedIndex into the OnState of each button.
 */
using WelvirioSliderHandler = MiveMex.WelvirioNSliderHandler;
using System;

namespace MiveMex {
    class WelvirioMenuHandler : WelvirioHandler {
    /// <summary>
    /// Returns the same instance, so every caller shares one handler object. Per-viewport state
    /// therefore lives in the viewport's hdata and not in the handler.
    /// </summary>
    public WelvirioHandler Clone() {
        return this;
    }

    /// <summary>
    /// Handles every event for the menu viewport. Setup (type 1) must run first, because the other
    /// cases cast and read the hdata it stores.
    /// </summary>
    public void EntryPoint(WelvirioCallEvent call_event) {
    WelvirioObject viewport, label_list, tooltip_list, arr, obj;
    WelvirioMenuData hdata;
    String action, origin, label_string = null;
    bool is_radiobox = false;
    int index_n, init_index = -1;
    WelvirioDouble value_d;
    double radiobox_label_value = -1;
    
    viewport = call_event.welvirio_object;

    switch(call_event.type) {
    case 1:
	hdata = new WelvirioMenuData();
	((WelvirioViewport)viewport).hdata = hdata;
	// valid stays false until the whole setup succeeds, so an early return leaves a record that
	// the later cases skip.
	hdata.valid = false;
	hdata.is_radiobox = false;
	hdata.message_obj = null;
	hdata.child_message_obj = null;
	hdata.previous_index = -1;

	WelvirioObject init_obj = null;

	// Only object type 13 is accepted as the menu's viewport. Anything else reports an error and
	// keeps hdata invalid.
	if(viewport.object_type != 13) {
	    WelvirioGlobal.ErrorHandler("Invalid viewport of the handler.", 0, null);
	    return;
	}
	
	tooltip_list = label_list = null;
	// Each of these lookups returns null when the resource is absent, and later code checks for
	// null before using the result.
	arr = WelvirioResUtil.obGetTypedResource(viewport, "InitStateList",
		9, 2, false, true);

	hdata.selected_index = WelvirioResUtil.obGetTypedResource(viewport, "SelectedIndex", 2, 2, false, true);
	hdata.selected_string = WelvirioResUtil.obGetTypedResource(viewport, "SelectedString", 2, 1, false, true);
	hdata.selected_value = WelvirioResUtil.obGetTypedResource(viewport, "SelectedValue", 2, 2, false, true);

	label_list = WelvirioResUtil.obGetTypedResource(viewport, "LabelList", 46, 1, false, true);

	tooltip_list = WelvirioResUtil.obGetTypedResource(viewport, "TooltipList", 46, 1, false, true);

	hdata.scroll_object = WelvirioResUtil.obGetTypedResource(viewport,
		"ScrollObject", 13, 0, false, true);

	obj = WelvirioResUtil.obGetTypedResource(viewport, "InitSelectedIndex",
		2, 2, false, true);
		
	// Without an InitSelectedIndex resource, the menu starts with no selection (-1).
	if(obj != null)
	    init_index = (int)((WelvirioDDataValue)obj).value;
	else
	    init_index = -1;

	hdata.button_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
	hdata.button_array.name = "ButtonArray";

	label_string = "";
	radiobox_label_value = -1;
	
	// Collects Button0, Button1 and so on in order until the first missing name. The buttons must
	// therefore be numbered without gaps, and the array index of each equals the number in its
	// name.
	for(index_n=0; ; index_n++) {
	    String obj_name = "Button" + index_n;
	    obj = WelvirioResUtil.obGetTypedResource(viewport, obj_name,
			13, 0, false, true);
	    if(obj == null) 
		break;

	    ((WelvirioContainer)hdata.button_array).Add(obj, 0, 0, null, null);

	    // Only the first button decides radio-group mode. An OnState on it alone is not enough: at
	    // least one selection resource must also exist.
	    if(index_n == 0) {
	        if(WelvirioResUtil.obGetTypedResource(obj, "OnState",
		    2, 2, false, true) != null)
	            is_radiobox = true;
		if(is_radiobox && (hdata.selected_index != null || hdata.selected_string != null ||
		       hdata.selected_value != null))
		{
		    hdata.is_radiobox = true;
		}
	    }

	    if(is_radiobox) {
		if(hdata.is_radiobox) {
		    // In radio mode, only the button at the initial index is switched on and all the
		    // others are forced off. Its label and TokenValue seed the selection outputs.
		    if(index_n == init_index) {
			init_obj = obj;
		        WelvirioResUtil.obSetTypedResourceGen(obj, "OnState", 2, 1.0, true, false);

			if(hdata.selected_string != null)
			    label_string = (String) WelvirioResUtil.obGetTypedResourceGen(obj, "LabelString", 1, true, false, false);
			if(hdata.selected_value != null) {
			    value_d = (WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen(obj, "TokenValue", 2, true, false, false);
			    if(value_d != null) {
			      radiobox_label_value = value_d.dvalue;
			      // The TokenValue result is released to the cache once its double has been
			      // copied.
			      if(value_d != null) {WelvirioUtil.FreeCacheObject(value_d, 4); value_d = null;} 
			    }
			}
		    }
		    else
			WelvirioResUtil.obSetTypedResourceGen(obj, "OnState", 2, 0.0, true, false);
		}
		else if(arr != null) {
		    // Without radio mode, InitStateList supplies each button's OnState by position.
		    // Buttons past the end of the list keep their state, and an element that is not of
		    // type 2 is reported and skipped.
		    if(index_n < (arr.object_type == 10 ? ((WelvirioList) arr).size : ((WelvirioDynArray) arr).size)) {
			WelvirioObject vector = (WelvirioObject) ((WelvirioContainer)arr).FindBy(index_n, 0, null);
			if(vector == null || ((WelvirioDataPoint) vector).type != 2) {
			    WelvirioGlobal.ErrorHandler("Invalid data type of InitStateList element:" + index_n, 2, null);
			}
			else {
		            WelvirioResUtil.obSetTypedResourceGen(obj, "OnState", 2, ((WelvirioDDataValue)((WelvirioDataPoint) vector).data_obj).value, true, false);

			}
		    }
		}
	    }
	}

	// After the loop, index_n holds the button count. With 4 buttons, an InitSelectedIndex of 7 or
	// -3 becomes -1, meaning no selection.
	if(init_index >= index_n || init_index < -1)
	    init_index = -1;
	hdata.previous_index = init_index;

	// Missing selection resources are replaced by private values, so the message always carries
	// all three outputs.
	if(hdata.selected_index == null) {
	    hdata.selected_index = new WelvirioDDataValue((WelvirioObject) null);
	    hdata.selected_index.name = "SelectedIndex";
	}

	((WelvirioDDataValue)hdata.selected_index).value = init_index;


	if(hdata.selected_string == null) {
	    hdata.selected_string = new WelvirioSDataValue((String) null);
	    hdata.selected_string.name = "SelectedString";
	}

	if(hdata.selected_value == null) {
	    hdata.selected_value = new WelvirioDDataValue((WelvirioObject) null);
	    hdata.selected_value.name = "SelectedValue";
	}

	((WelvirioDDataValue)hdata.selected_value).value = radiobox_label_value;

	// Hard links expose the selection values under fixed names inside the outgoing message.
	WelvirioObject selected_index_res = WelvirioResourceReference.obCreateHardLink(hdata.selected_index, "SelectedIndex", null);
	WelvirioObject selected_string_res = WelvirioResourceReference.obCreateHardLink(hdata.selected_string, "SelectedString", null);
	WelvirioObject selected_value_res = WelvirioResourceReference.obCreateHardLink(hdata.selected_value, "SelectedValue", null);

	// The main message carries the Format, Origin and Action fields, the three selection links,
	// the button array and the label and tooltip lists. GetScrollAmount and SetButtons later read
	// LabelList and TooltipList back from it.
	hdata.message_obj = WelvirioIHUtil.CreateMessage(viewport);
	WelvirioResUtil.obSetTypedResourceGen(hdata.message_obj, "Format", 1, "Menu", false, false);
	WelvirioResUtil.obSetTypedResourceGen(hdata.message_obj, "Origin", 1, viewport.name, false, false);
	WelvirioResUtil.obSetTypedResourceGen(hdata.message_obj, "Action", 1, "Activate", false, false);


	if(selected_string_res != null)
	    ((WelvirioContainer)hdata.message_obj).Add(selected_string_res, 0, 0, null, null);
	if(selected_value_res != null)
	    ((WelvirioContainer)hdata.message_obj).Add(selected_value_res, 0, 0, null, null);
	if(selected_index_res != null)
	    ((WelvirioContainer)hdata.message_obj).Add(selected_index_res, 0, 0, null, null);

	if(hdata.button_array != null) ((WelvirioContainer)hdata.message_obj).Add(hdata.button_array, 0, 0, null, null);
	if(label_list != null) ((WelvirioContainer)hdata.message_obj).Add(label_list, 0, 0, null, null);
	if(tooltip_list != null) ((WelvirioContainer)hdata.message_obj).Add(tooltip_list, 0, 0, null, null);
	
	// A separate message is reused to send Set and Reset commands to single buttons.
	hdata.child_message_obj = WelvirioIHUtil.CreateMessage(viewport);
	WelvirioResUtil.obSetTypedResourceGen(hdata.child_message_obj, "Origin", 1, viewport.name, false, false);

	// valid is set before SetStartIndex and SetButtons because both read hdata.
	hdata.valid = true;

	if(hdata.scroll_object != null) {
	    SetStartIndex(viewport, null, viewport);
	}
	else
	    hdata.start_index = 0;
	
	SetButtons(viewport);

	// The label is read after SetButtons, so SelectedString gets the label that is now shown on
	// the initial button.
	if(init_obj != null) {
	    label_string = (String) WelvirioResUtil.obGetTypedResourceGen(init_obj, "LabelString", 1, true, false, false);
	    ((WelvirioSDataValue)hdata.selected_string).value = label_string;
	}

	break;

    case 2:
	// Type 2 resynchronises the toggle states with SelectedIndex, but only after setup has
	// succeeded.
	hdata = (WelvirioMenuData) ((WelvirioViewport)viewport).hdata;

	if(hdata == null)
	    break;
	
	if(!hdata.valid)
	    return;
	
	/* Update the button state of the toggle button. */
	SetMenuState(viewport);

	break;

    case 3:
	((WelvirioViewport)viewport).handler.setup_valid = false;
	break;

    case 4:
	((WelvirioViewport)viewport).hdata = null;
	break;

    case 5:
	// Type 5 passes the abort-button processing to the shared helper, together with the menu's
	// message.
	if(viewport == null)
	    break;

	hdata = (WelvirioMenuData) ((WelvirioViewport)viewport).hdata;

	if(hdata == null)
	    break;

	if(!hdata.valid)
	    return;

	WelvirioIHUtil.ProcessAbortButton(call_event.event_cs, viewport, hdata.message_obj);

	break;

    case 6:
	// Type 6 handles messages from child objects. Standard actions are tried first, and a message
	// without an Origin goes up to the parent.
	hdata = (WelvirioMenuData) ((WelvirioViewport)viewport).hdata;

	if(hdata == null)
	    break;

	if(!hdata.valid)
	    return;

	obj = call_event.message;
	action = (String) WelvirioResUtil.obGetTypedResourceGen(obj, "Action", 1, true, false, false);

	if(WelvirioIHUtil.ProcessStandardActions(action, viewport, hdata.message_obj))
	   break;

	origin = (String) WelvirioResUtil.obGetTypedResourceGen(obj, "Origin", 1, true, false, false);

	if(origin == null) {
	    WelvirioIHUtil.SendParentMessage(viewport, obj);
	    break;
	}

	// Only ValueChanged from the scroll object moves the window. Buttons are relabelled only when
	// the start index really changed, but an Update is sent either way.
	if(origin == "ScrollObject" || origin.Equals("ScrollObject")) {
	    if(!(action == "ValueChanged"))
		break;
	    
	    if(SetStartIndex(viewport, null, viewport))
		SetButtons(viewport);

	    WelvirioIHUtil.UpdateSendMessage(viewport, hdata.message_obj, "Update", null, true);
	    break;
	}

	// Any origin that starts with "Button" is a menu item. Both Activate and ValueChanged select
	// it.
	if(origin.StartsWith("Button", StringComparison.Ordinal)) {
	    if(!(action == "Activate")) {
	        if(!(action == "ValueChanged"))
		    break;
	    }

	    // The offset 6 equals the length of the "Button" prefix, so it skips that prefix in origin
	    // when the index is taken.
	    index_n = WelvirioUtil.ScanInt(origin, 6);
	    ((WelvirioDDataValue) hdata.selected_index).value = index_n;

	    label_string = (String) WelvirioResUtil.obGetTypedResourceGen(obj, "LabelString", 1, true, false, false);
	    ((WelvirioSDataValue)hdata.selected_string).value = label_string;

	    // An item without a TokenValue sets SelectedValue to -1.
	    value_d = (WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen(obj, "TokenValue", 2, true, false, false);
	    if(value_d != null) {
	      radiobox_label_value = value_d.dvalue;
	      if(value_d != null) {WelvirioUtil.FreeCacheObject(value_d, 4); value_d = null;} 
	    } else
	      radiobox_label_value = -1;
	    ((WelvirioDDataValue)hdata.selected_value).value = radiobox_label_value;

	    // All three outputs are changed before any message is sent, so receivers see a consistent
	    // selection.
	    hdata.selected_index.obChangeLocalVP(viewport);
	    hdata.selected_value.obChangeLocalVP(viewport);
	    hdata.selected_string.obChangeLocalVP(viewport);


	    if(hdata.is_radiobox) {
		// A radio-group button must have OnState. Without it, the error is reported and no message
		// goes out.
		value_d = (WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen(obj, "OnState", 2, true, false, false);
		
		if(value_d == null) {
		    WelvirioGlobal.ErrorHandler("Button of a radiobox is not a toggle button.", 2, null);

		    break;
		}

		double state_d = value_d.dvalue;
		if(value_d != null) {WelvirioUtil.FreeCacheObject(value_d, 4); value_d = null;}

		// When a button turns on, the previously selected button gets a Reset message and
		// previous_index moves to the new one. For example, going from 1 to 3 resets Button1 and
		// stores 3.
		if(state_d != 0) {
		    /* A button was pressed. Untoggle the currently selected button, if any. */
		   if(hdata.previous_index != -1) {
			// Button arrays are indexed directly here, and previous_index was already clamped to
			// the button range.
			obj = (WelvirioObject) ((WelvirioDynArray)hdata.button_array).array[hdata.previous_index];
			WelvirioResUtil.obSetTypedResourceGen(hdata.child_message_obj, "Format", 1, "Set", false, false);
			WelvirioResUtil.obSetTypedResourceGen(hdata.child_message_obj, "Action", 1, "Reset", false, false);
			WelvirioIHUtil.SendObjMessage(obj, hdata.child_message_obj);
		    }
		    hdata.previous_index = index_n;

		    WelvirioIHUtil.UpdateSendMessage(viewport, hdata.message_obj, "Activate", null, false);
		} else {
		    // When a selected button is turned off by the user, it receives a Set command, so
		    // clicking it again cannot clear a radio group. Only an Update is sent, not an
		    // Activate.
		    obj = (WelvirioObject) ((WelvirioDynArray)hdata.button_array).array[index_n];

		    WelvirioResUtil.obSetTypedResourceGen(hdata.child_message_obj, "Format", 1, "Set", false, false);
		    WelvirioResUtil.obSetTypedResourceGen(hdata.child_message_obj, "Action", 1, "Set", false, false);

		    WelvirioIHUtil.SendObjMessage(obj, hdata.child_message_obj);
		    WelvirioIHUtil.UpdateSendMessage(viewport, hdata.message_obj, "Update", null, true);
		}
	    } else {
		// Outside radio mode, each press or change is sent straight out as Activate.
		WelvirioIHUtil.UpdateSendMessage(viewport, hdata.message_obj, "Activate", null, false);
	    }
	    break;
	}

	// Origins that are neither the scroll object nor a button go to the standard handling, and
	// anything left over goes to the parent.
	if(WelvirioIHUtil.ProcessStandardOrigins(action, origin, viewport, hdata.message_obj))
	    break;

	WelvirioIHUtil.SendParentMessage(viewport, obj);
	break;

    case 8:
	hdata = (WelvirioMenuData) ((WelvirioViewport)viewport).hdata;

	// Type 8 answers named requests. GetItemCount returns the number of buttons, not the number of
	// labels.
	if(hdata == null || !hdata.valid) {
	    WelvirioGlobal.ErrorHandler("Can't handle message: setup hierarchy first.", 2, null);
	    break;
	}

	if(call_event.message_name.Equals("GetItemCount")) {
	    int count = 0;
	    if(hdata.button_array != null)
		count = ((WelvirioDynArray)hdata.button_array).size;
	    call_event.rval = WelvirioUtil.NewIntegerValue(count);
	    call_event.used = true;
	    break;
	}
	break;
    }
    } /* entryPoint */

    /* Recalculates the values of the ScrollObject (scrollbar or slider) value
       and the menu's StartIndex values using the former. If both
       calculated values are the same, doesn't do anything.
       Returns true if the StartIndex value was changed.
     */

    internal static bool SetStartIndex(WelvirioObject viewport, WelvirioObject scroll_value_obj, WelvirioObject notify_viewport) {
	// The start index is computed from scroll_value_obj when one is given, and otherwise from the
	// scroll object's own value.
	WelvirioObject menu = viewport;
	WelvirioMenuData hdata = (WelvirioMenuData) ((WelvirioViewport)menu).hdata;
	WelvirioObject scroll_value_obj2;
	int scroll_amount;
	bool changed, changed2;
	double tmp_d, tmp_f;

	/* If ScrollObject (scrollbar or slider) is connected, sets the value
	   of slider accordingly .*/

	if(hdata.scroll_object != null)
	    scroll_value_obj2 = WelvirioSliderHandler.GetSliderValueObj(hdata.scroll_object);
	else
	    scroll_value_obj2 = null;

	// Without a usable scroll value, the error is reported and false is returned, so no
	// relabelling follows.
	if(scroll_value_obj == null) {
	    scroll_value_obj = scroll_value_obj2;
	    if(scroll_value_obj == null) {
		WelvirioGlobal.ErrorHandler("Can't find scroll value in the scroll object.", 2, null);
		return false;
	    }
	}

	// The value is inverted, so a scroll value of 1.0 gives the first entry and 0.0 gives the
	// last.
	tmp_d = 1.0 - ((WelvirioDDataValue)scroll_value_obj).value;
	
	scroll_amount = GetScrollAmount(viewport);

	// The fraction is rounded to the nearest step. With scroll value 0.25 and scroll_amount 4,
	// tmp_d = 0.75, 0.75 / 0.25 = 3, 3 + 0.5 = 3.5, and the truncation gives start_index 3.
	if(scroll_amount != 0)
	    tmp_d = tmp_d < 0 ? (int)(tmp_d / (1.0 / scroll_amount) - 0.5) : (int)(tmp_d / (1.0 / scroll_amount) + 0.5);
	else
	    tmp_d = 0;

	// The small epsilon guards the int conversion against a value stored just below a whole
	// number.
	if(hdata.start_index != (int)(tmp_d + 1e-06)) {
	    hdata.start_index = (int)(tmp_d + 1e-06);
	    changed2 = true;
	}
	else
	    changed2 = false;

	// Moves the connected scroll object to the exact position of the chosen index. With
	// start_index 3 of 4 it is set to 1 - 0.75 = 0.25, and it is notified only when it differs.
	if(scroll_value_obj2 != null) {
	    tmp_f = 1.0 - ((WelvirioDDataValue)scroll_value_obj2).value;

	    /* Make sure that tmp_f corresponds to an integer start_index. */
	    if(scroll_amount != 0) {
		tmp_f = tmp_f < 0 ? (int)(tmp_f / (1.0 / scroll_amount) - 0.5) : (int)(tmp_f / (1.0 / scroll_amount) + 0.5);
	
		changed = tmp_f != hdata.start_index;
		/* Correct the scroll amount. */
		tmp_f = hdata.start_index / (double)scroll_amount;
	    } else {
		changed = tmp_f != 0;
		tmp_f = 0;
	    }

	    // The update is limited to real changes so that no needless ValueChanged messages are
	    // produced.
	    if(changed) {
		((WelvirioDDataValue)scroll_value_obj2).value = 1.0 - tmp_f;
		scroll_value_obj2.obChangeLocalVP(notify_viewport);
	    }
	}

	// Only a change of start_index is reported. A mere correction of the slider is not.
	return changed2;
    }

    /* This function computes the number of entries in the control by
       subtracting (menu_entries -1) from the total number of entries in the
       menu (as specified by the LabelList size). It's called every time the 
       scrollbar is moved to make sure that the scroll amount is correct. */

    internal static int GetScrollAmount(WelvirioObject viewport) {
	WelvirioObject list;
	WelvirioMenuData hdata = (WelvirioMenuData) ((WelvirioViewport)viewport).hdata;
	int menu_entries, n_entries, size;

	// The number of visible buttons is the window size.
	menu_entries = hdata.button_array.object_type == 10 ? ((WelvirioList) hdata.button_array).size : ((WelvirioDynArray) hdata.button_array).size;

	list = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata.message_obj, "LabelList", 4, false, false, false);

	if(list != null)
	    size = list.object_type == 10 ? ((WelvirioList) list).size : ((WelvirioDynArray) list).size;
	else
	    size = 0;

	// The count of scroll steps is the number of labels minus the number of buttons, plus one. For
	// example, 7 labels and 4 buttons give 4 steps.
	n_entries = size - menu_entries + 1;

	// When there are more buttons than labels, the result would be negative, and it is clamped to
	// 0.
	n_entries = 0 > n_entries ? 0 : n_entries;
	return n_entries;
    }

    /* Sets button labels using the LabelList and TooltipList objects
       starting at the StartIndex button position.
       If the LabelList is found in the message, it is expected to be the string list to
       use for labels.
       If the TooltipList is found in the message, it is expected to be the list of strings
       to use for tooltips. */

    internal static void SetButtons(WelvirioObject viewport) {
	WelvirioObject label_list, tooltip_list;
	WelvirioObject label_obj, tooltip_obj, button_obj;
	WelvirioMenuData hdata = (WelvirioMenuData) ((WelvirioViewport)viewport).hdata;
	int button_entries;
	int label_size, tooltip_size;
	String item_string, item_tooltip;
	int n, index_n;
	Object he_cnvar_n = null;

	// The lists are taken from the message, so lists added to it at setup are used here.
	label_list = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata.message_obj, "LabelList", 4, false, false, false);
	tooltip_list = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(hdata.message_obj, "TooltipList", 4, false, false, false);

	// With neither list present, the buttons keep their existing labels and tooltips.
	if(label_list == null && tooltip_list == null)
	    return;
	    
	button_entries = hdata.button_array.object_type == 10 ? ((WelvirioList) hdata.button_array).size : ((WelvirioDynArray) hdata.button_array).size;
	
	// Each list's cursor is reset before reading, because elements are read sequentially by
	// advancing it.
	if(label_list != null) {
	    label_size = label_list.object_type == 10 ? ((WelvirioList) label_list).size : ((WelvirioDynArray) label_list).size; 
	    /* Reposition the list to the first item */
	    if(label_list.object_type == 10)
		((WelvirioList) label_list).current_index = ((WelvirioList) label_list).start;
	    else
		((WelvirioDynArray) label_list).current_index = -1;
	}
	else
	    label_size = 0;

	if(tooltip_list != null) {
	    tooltip_size = tooltip_list.object_type == 10 ? ((WelvirioList) tooltip_list).size : ((WelvirioDynArray) tooltip_list).size;
	    /* Reposition the list to the first item */

	    if(tooltip_list.object_type == 10)
		((WelvirioList) tooltip_list).current_index = ((WelvirioList) tooltip_list).start;
	    else
		((WelvirioDynArray) tooltip_list).current_index = -1;
	}
	else
	    tooltip_size = 0;

	/* Skip the first start_index elements in both lists */
	if(hdata.start_index >= 0 && hdata.start_index < label_size) {
	    // Advances both cursors past the first start_index entries, so that reading continues at
	    // the entry for Button0.
	    for(index_n=0; index_n<hdata.start_index; index_n++) {
		if(hdata.start_index < label_size)
		    he_cnvar_n = label_list.object_type == 10? (((WelvirioList) label_list).lsGetElemSetNext()) : (((WelvirioDynArray) label_list).array[++((WelvirioDynArray) label_list).current_index]);
		if(hdata.start_index < tooltip_size)
		    he_cnvar_n = tooltip_list.object_type == 10? (((WelvirioList) tooltip_list).lsGetElemSetNext()) : (((WelvirioDynArray) tooltip_list).array[++((WelvirioDynArray) tooltip_list).current_index]);
	    }
	}

	for(n=0; n<button_entries; n++) {
	    label_obj = tooltip_obj = null;
	    item_string = item_tooltip = null;

	    index_n = n + hdata.start_index;
	    // Button n shows entry n + start_index. Entries past the end of a list leave that label or
	    // tooltip null.
	    if(index_n >= 0) {
		if(index_n < label_size)
		    label_obj = label_list.object_type == 10 ? ((WelvirioObject)((WelvirioList) label_list).lsGetElemSetNext()) : ((WelvirioObject)((WelvirioDynArray) label_list).array[++((WelvirioDynArray) label_list).current_index]);
		if(index_n < tooltip_size)
		    tooltip_obj = tooltip_list.object_type == 10 ? ((WelvirioObject) ((WelvirioList) tooltip_list).lsGetElemSetNext()) : ((WelvirioObject) ((WelvirioDynArray) tooltip_list).array[++((WelvirioDynArray) tooltip_list).current_index]);
	    }

	    button_obj = (WelvirioObject) ((WelvirioDynArray)hdata.button_array).array[n];

	    if(label_obj != null) {
		// A label can be a string value (type 2), a data point (type 3) holding a string, or an
		// object whose LabelString resource is used.
		if(label_obj.object_type == 2 || label_obj.object_type == 3) {
		    if((label_obj is WelvirioDataPoint ? ((WelvirioDataPoint)label_obj).type : ((WelvirioDataValue) label_obj).type) != 1) {
			WelvirioGlobal.ErrorHandler("Invalid data type of the label string.", 2, null);
			item_string = null;
		    } else
			item_string = label_obj.object_type == 2 ? ((WelvirioSDataValue)label_obj).value : ((WelvirioSDataValue)((WelvirioDataPoint)label_obj).data_obj).value;
		} else {
		    label_obj = WelvirioResUtil.obGetTypedResource(label_obj, "LabelString", 2, 1, false, false);
		    if(label_obj != null)
			item_string = label_obj.object_type == 2 ? ((WelvirioSDataValue)label_obj).value : ((WelvirioSDataValue)((WelvirioDataPoint)label_obj).data_obj).value;
		}
	    }

	    if(tooltip_obj != null) {
		// A tooltip element must have data type 1. Otherwise an error is reported and the tooltip
		// is cleared.
		if((tooltip_obj is WelvirioDataPoint ? ((WelvirioDataPoint)tooltip_obj).type : ((WelvirioDataValue) tooltip_obj).type) != 1) {
		    WelvirioGlobal.ErrorHandler("Invalid data type of the tooltip string.", 2, null);
		    item_tooltip = null;
		    
		} else
		    item_tooltip = tooltip_obj.object_type == 2 ? ((WelvirioSDataValue)tooltip_obj).value : ((WelvirioSDataValue)((WelvirioDataPoint)tooltip_obj).data_obj).value;
	    }


	    // Each button is written even when its entry is null, which blanks the buttons past the
	    // end of a non-empty list.
	    if(label_size != 0)
		WelvirioIHUtil.SetButtonLabel(button_obj, item_string, viewport);
	    if(tooltip_size != 0)
		WelvirioIHUtil.SetHandlerSValue(button_obj, "TooltipString", item_tooltip, viewport);
	}
    }

    /* Positions the menu according to the given scroll value, updating
       the connected scroll object if needed.
       Returns true if the menu's StartIndex was changed.
     */

    internal static bool SetMenuStartIndex(WelvirioObject menu, double value, WelvirioObject notify_viewport) {
	WelvirioObject scroll_value_obj;

	// The value is inverted here because SetStartIndex inverts it again. A value of 0.25 is stored
	// as 0.75 and read back as 0.25.
	scroll_value_obj = new WelvirioDDataValue((WelvirioObject)null);
	((WelvirioDDataValue)scroll_value_obj).value = 1.0 - value;

	return SetStartIndex(menu, scroll_value_obj, notify_viewport);
    }

    /*
     * Returns a given menu button as a WelvirioObject.
     */

    internal static WelvirioObject GetMenuButton(WelvirioObject menu, int index_n) {
	String s2;

	// The button is looked up by the same naming scheme that setup used.
	s2 = "Button" + index_n;
	return WelvirioResUtil.obGetTypedResource(menu, s2, 13, 0, true, false);
    }

    /* Updates the selected toggle button state based on the current value 
       of SelectedIndex (which specifies which of the buttons should be 
       pressed). Buttons must have an OnState wrapper in order for this routine
       to work.
    */

    internal static void SetMenuState(WelvirioObject viewport){
	WelvirioObject obj;
	WelvirioMenuData hdata;
	int menu_size, selected_index, n;

	// Nothing happens while the button lock is set.
	if(WelvirioButtonHandler.ButtonLock)
	    return;
	
	hdata = (WelvirioMenuData) ((WelvirioViewport)viewport).hdata;

	if(hdata == null || !hdata.valid)
	    return;

	// Only radio-group menus with at least one button are updated.
	if(!hdata.is_radiobox || hdata.selected_index == null || hdata.button_array == null)
	    return;

	menu_size = hdata.button_array.object_type == 10 ? ((WelvirioList) hdata.button_array).size : ((WelvirioDynArray) hdata.button_array).size;

	if(menu_size == 0)
	    return;

	selected_index = (int)((WelvirioDDataValue)hdata.selected_index).value;
	// previous_index follows SelectedIndex, and an out-of-range value such as 9 with 4 buttons
	// gives -1.
	hdata.previous_index = (selected_index >= 0 && selected_index < menu_size) ? selected_index : -1;


	if(hdata.button_array.object_type == 10)
	    ((WelvirioList) hdata.button_array).current_index = ((WelvirioList) hdata.button_array).start;
	else
	    ((WelvirioDynArray) hdata.button_array).current_index = -1;


	for(n=0; n< menu_size; n++) {
	    obj = hdata.button_array.object_type == 10 ? ((WelvirioObject)((WelvirioList) hdata.button_array).lsGetElemSetNext()) : ((WelvirioObject) ((WelvirioDynArray) hdata.button_array).array[++((WelvirioDynArray) hdata.button_array).current_index]);
	    
	    // Exactly the button at SelectedIndex is switched on and every other button is switched
	    // off, so an out-of-range index clears all of them.
	    WelvirioResUtil.obSetTypedResourceGen(obj, "OnState", 2, n == selected_index ? 1.0 :0.0, true, false);
	}
	  	
    }

    } /* class */
}
