/*
 * Drives a Windows Forms ListBox as an item selection list for a viewport and keeps a data
 * exchange message, stored in the viewport's hdata, in step with the widget. EntryPoint dispatches
 * on the call event type. Init builds the message with an ItemList plus either SelectedIndex and
 * SelectedItem links (single selection) or an ItemStateList (multiple selection), fills the widget
 * through UpdateList and subscribes the ListBox callbacks. Named messages read or change these
 * lists and route selection changes through SelectListItem to SelectSingleListItem or
 * SelectMultiListItem, which finish in SetListItemsState. User clicks come back through
 * SelectionChangedCS and MouseDoubleClickCS into ListSelection, which copies the widget state into
 * the message and sends a Select message upward, unless the suspend field is raised around a
 * programmatic change.
 */
using System;

namespace MiveMex {
    // This handler manages a list widget that can be used as an object
    // selection list.
    //
    // The list can be a single or multiple selection list.
    //
    // This handler has the following inputs:
    //    InitItemList - A dynamic array containing the initial item list;
    // and the following outputs:
    //    SelectedIndex - For single selection mode only - Index of the
    //    currently highlighted item.
    //    SelectedItem - A string containing a name of the highlighted
    //    object.
    //    ItemList - A WelvirioDynamicArray of objects in the list.
    //    ItemStateList - For multiple selection mode only - A WelvirioDynamicArray
    //    of object states: true (nonzero) if the item is highlighted,
    //    false (0) otherwise.

    internal class WelvirioNListHandler : WelvirioHandler {
        /// <summary>
        /// Returns a fresh handler, so none of the viewport, list widget or suspend state is
        /// carried over to the copy.
        /// </summary>
        public WelvirioHandler Clone() {
            return new WelvirioNListHandler();
        }

        /// <summary>
        /// The event's object is stored as the handler's viewport before the switch, so the helpers
        /// and widget callbacks work on the viewport from the most recent call.
        /// </summary>
        public void EntryPoint(WelvirioCallEvent call_event) {
            viewport = call_event.welvirio_object;

            switch (call_event.type) {
            case 1: { // Init.
                // Init requires a viewport whose object_type value is 13 and a screen widget of type 25,
                // 27 or 28; any other combination is reported and leaves hdata unset, so later
                // calls return early.
                if (viewport.object_type != 13) {
                    WelvirioGlobal.ErrorHandler("Invalid viewport of the handler.",
                                           0,
                                           null);
                    return;
                }

                switch (((WelvirioScreen)((WelvirioViewport)viewport).screen).widget_type) {
                case 25:
                case 27:
                case 28:
                    break;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid widget type for " +
                                           "WelvirioNList handler.",
                                           2,
                                           null);
                    return;
                }

                // Cleared here so the first user selection after Init is not swallowed by
                // ListSelection's suspend check.
                suspend = false;

                // The initial list is read from the viewport's own resources and may be null; in
                // that case the message gets no InitItemList child, and UpdateList is later called
                // with null, which gives an empty state list.
                WelvirioObject init_item_list = WelvirioResUtil.obGetTypedResource
                    (viewport, "InitItemList", 9,
                     1, false, true);

                // Create a data exchange message.
                WelvirioObject message = WelvirioIHUtil.CreateMessage(viewport);
                ((WelvirioViewport)viewport).hdata = message;

                // Send format and origin with the setup message.
                WelvirioResUtil.obSetTypedResourceGen
                    (message, "Format", 1,
                     "List", false, false);
                WelvirioResUtil.obSetTypedResourceGen(message, "Origin",
                                                 1,
                                                 viewport.name, false, false);

                // Pass init_item_list on setup.
                if (init_item_list != null)
                    ((WelvirioContainer)message).Add(init_item_list, 0, 0, null, null);

                // The selection mode decides which resources go into the message; every later
                // lookup of SelectedIndex, SelectedItem or ItemStateList finds them by name and
                // reports "Reset the handler" when they are missing.
                bool multi_selection = WelvirioAWT.ListMultipleSelection(viewport);
                if (!multi_selection) {
                    WelvirioObject selected_index_res = WelvirioResUtil.obGetTypedResource
                        (viewport, "SelectedIndex",
                         2, 2, false,
                         true);

                    // Without a SelectedIndex resource on the viewport, a standalone value is
                    // created and given the same name, so the message still carries a
                    // SelectedIndex link that the lookups can find.
                    if (selected_index_res == null) {
                        selected_index_res = new WelvirioDDataValue((WelvirioObject)null);
                        selected_index_res.name = "SelectedIndex";
                    }

                    WelvirioObject res_ref = WelvirioResourceReference.obCreateHardLink
                        (selected_index_res, "SelectedIndex", null);
                    ((WelvirioContainer)message).Add(res_ref, 0, 0, null, null);

                    // Setting index to -1 - no selected states.
                    ((WelvirioDDataValue)selected_index_res).value = -1.0;
                    // Each write to a data value resource in this handler is followed by msChange,
                    // so listeners see the reset to no selection.
                    WelvirioMessage.msChange(selected_index_res);

                    WelvirioObject obj_res = WelvirioResUtil.obGetTypedResource
                        (viewport, "SelectedItem",
                         2, 1, false, true);

                    // With no SelectedItem resource on the viewport, a standalone string value is
                    // created under the looked-up name; an existing one is cleared to an empty
                    // string and announced.
                    if (obj_res == null) {
                        obj_res = new WelvirioSDataValue((string)null);
                        obj_res.name = "SelectedItem";
                    }
                    else {
                        ((WelvirioSDataValue)obj_res).value = "";
                        WelvirioMessage.msChange(obj_res);
                    }

                    res_ref = WelvirioResourceReference.obCreateHardLink(obj_res, "SelectedItem", null);
                    ((WelvirioContainer)message).Add(res_ref, 0, 0, null, null);
                }
                else { // Multiple selection in the list.
                    // Starts empty; UpdateList later sizes it to the item count and fills every
                    // slot with an integer 0.
                    WelvirioObject item_state_list_res = new WelvirioDynArray(WelvirioContainerType.INT_VALUE, 0, 0);
                    item_state_list_res.name = "ItemStateList";
                    ((WelvirioContainer)message).Add(item_state_list_res, 0, 0, null, null);
                }

                // ItemList starts empty and is the list that UpdateList compares against and the
                // named messages read and edit; the InitItemList child stays a separate object.
                WelvirioObject item_list_res = new WelvirioDynArray(WelvirioContainerType.STRING, 0, 0);
                item_list_res.name = "ItemList";
                ((WelvirioContainer)message).Add(item_list_res, 0, 0, null, null);

                // Must run after ItemList and the selection resources are in the message, because
                // UpdateList looks them up by name and fails without them; the ListBox callbacks
                // and the list field are set only afterwards, so filling the widget here cannot
                // call ListSelection.
                UpdateList(viewport, init_item_list);

                // Attach list callbacks.
                list = WelvirioAWT.GetMotifListWidget(viewport);
                ((System.Windows.Forms.ListBox)list).SelectedIndexChanged += new EventHandler(SelectionChangedCS);
                ((System.Windows.Forms.ListBox)list).MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(MouseDoubleClickCS);

                break; // Init.
            }
            // With hdata cleared, Editor init, Message, the named messages, UpdateList, the
            // selection helpers and ListSelection all find the handler unset and return at their
            // hdata checks.
            case 4: // Term.
                ((WelvirioViewport)viewport).hdata = null; // Un-register.
                break;

            case 2: { // Editor init.
                WelvirioObject message = (WelvirioObject)((WelvirioViewport)viewport).hdata;
                if (message == null)
                    return; // Unset.

                if (!WelvirioAWT.ListMultipleSelection(viewport)) {
                    // Restore selected state in single selection mode if there is
                    // a selected item.
                    suspend = true;
                    // Mode 's' reapplies the stored SelectedIndex to the widget; suspend makes
                    // ListSelection ignore any SelectedIndexChanged raised meanwhile, so no Select
                    // message is sent for this restore.
                    SelectSingleListItem(viewport, 's', 0, 0);
                    suspend = false;
                }
                break;
            }
            case 3: // Editor term.
                ((WelvirioViewport)viewport).handler.setup_valid = false;
                break;

            case 6: { // Message.
                WelvirioObject message = (WelvirioObject)((WelvirioViewport)viewport).hdata;
                if (message == null)
                    return; // Unset.

                WelvirioObject data = call_event.message;
                // Action is read as a string from the incoming message; when
                // ProcessStandardActions returns true the event is finished, otherwise the whole
                // incoming message is forwarded to the parent.
                string action = (string)WelvirioResUtil.obGetTypedResourceGen(data, "Action",
                                                                          1, true, false, false);

                if (WelvirioIHUtil.ProcessStandardActions(action, viewport, message))
                    return;
                else
                    WelvirioIHUtil.SendParentMessage(viewport, data); // Other messages - forward to PH.

                break;
            }
            // These event types need no work in this handler.
            case 5:
            case 7:
                break;

            case 8: {
                WelvirioObject message = (WelvirioObject)((WelvirioViewport)viewport).hdata;
                // Named messages need a completed Init; without hdata the error is reported and
                // call_event.used is left as it was.
                if (message == null) {
                    WelvirioGlobal.ErrorHandler("Can't handle message: setup hierarchy first.",
                                           2, null);
                    return;
                }

                /* List message */
                if (call_event.message_name.Equals("SetInitItemList", StringComparison.Ordinal)) {
                    // Takes the InitItemList child that Init added to the message, which is null
                    // when there was none, and rebuilds the widget from it; used carries
                    // UpdateList's result.
                    WelvirioObject new_item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "InitItemList", 4,
                         true, false, false);
                    call_event.used = UpdateList(viewport, new_item_list);
                }
                // Scripting messages.
                else if (call_event.message_name.Equals("SetItemList", StringComparison.Ordinal)) {
                    // data1 is the new item array or null; UpdateList resets the selection state
                    // for it and refills the widget.
                    WelvirioObject new_item_list = (WelvirioObject)call_event.data1;
                    call_event.used = UpdateList(viewport, new_item_list);
                }
                else if (call_event.message_name.Equals("GetItemList", StringComparison.Ordinal)) {
                    // The ItemList object held in the message is returned itself, so a caller that
                    // edits it edits the handler's list; UpdateItemList then pushes those edits to
                    // the widget.
                    WelvirioObject rval = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemList", 4,
                         true, false, false);

                    if (rval != null) {
                        call_event.rval = rval;
                        call_event.used = true;
                    }
                }
                else if (call_event.message_name.Equals("UpdateItemList", StringComparison.Ordinal)) {
                    // Passing the stored ItemList as the new list makes UpdateList see the same
                    // object as the current one, so it refreshes the widget from it with no
                    // previous list to compare.
                    WelvirioObject new_item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemList", 4,
                         true, false, false);
                    call_event.used = UpdateList(viewport, new_item_list);
                }
                else if (call_event.message_name.Equals("AddItem", StringComparison.Ordinal)) {
                    // data1 goes into ItemList at position data2, or at 0 when data2 is null; this
                    // branch calls no UpdateList and leaves ItemStateList unchanged, so
                    // UpdateItemList is what brings the widget up to date.
                    WelvirioObject item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemList", 4,
                         true, false, false);
                    if (item_list == null)
                        return;

                    ((WelvirioContainer)item_list).Add(call_event.data1, (call_event.data2 != null ?
                                                                     ((WelvirioInteger)call_event.data2).intValue() : 0), 0, null, null);
                    call_event.used = true;
                }
                else if (call_event.message_name.Equals("DeleteItem", StringComparison.Ordinal)) {
                    // Deletes the item at index data1, or at 0 when data1 is null; like AddItem,
                    // this branch changes only the ItemList array.
                    WelvirioObject item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemList", 4,
                         true, false, false);
                    if (item_list == null)
                        return;

                    ((WelvirioContainer)item_list).Delete((call_event.data1 != null ?
                                                      ((WelvirioInteger)call_event.data1).intValue() : 0), 0, null, false, null, null);
                    call_event.used = true;
                }
                else if (call_event.message_name.Equals("ResetAllItemsState", StringComparison.Ordinal)) {
                    // SelectListItem picks the single or multiple selection path by the widget's
                    // mode; 'r' clears every highlight, and suspend keeps the resulting widget
                    // events from sending Select.
                    suspend = true;
                    call_event.used = SelectListItem(viewport, 'r', 0, 0);
                    suspend = false;
                }
                else if (call_event.message_name.Equals("SetItemStateList", StringComparison.Ordinal)) {
                    // Integer value array.
                    WelvirioObject item_state_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemStateList", 4,
                         true, false, false);
                    if (item_state_list == null)
                        return;

                    // The new array must have the same size as the stored state list; a null or
                    // mismatched array is reported and nothing changes, so 3 states sent to a
                    // 4-item list are rejected.
                    WelvirioObject new_state_obj = (WelvirioObject)call_event.data1;
                    if (new_state_obj == null ||
                        ((WelvirioDynArray)new_state_obj).size != ((WelvirioDynArray)item_state_list).size) {
                        WelvirioGlobal.ErrorHandler("Null or invalid size of the list item state array.",
                                               2, null);
                        return;
                    }

                    // Element objects are copied into the stored list slot by slot, then the
                    // widget is cleared and set from the new array, with suspend raised so these
                    // changes do not reach ListSelection.
                    for (int i = 0, size = ((WelvirioDynArray)item_state_list).size;
                         i < size; i++) {
                        ((WelvirioDynArray)item_state_list).array[i] = ((WelvirioDynArray)new_state_obj).array[i];
                    }
                    suspend = true;
                    SetListItemsState(viewport, new_state_obj, 0, 0);
                    call_event.used = true;
                    suspend = false;
                }
                else if (call_event.message_name.Equals("GetItemStateList", StringComparison.Ordinal)) {
                    WelvirioObject item_state_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemStateList", 4,
                         true, false, false);
                    if (item_state_list == null)
                        return;

                    call_event.rval = item_state_list;
                    call_event.used = true;
                }
                else if (call_event.message_name.Equals("GetItemState", StringComparison.Ordinal)) {
                    WelvirioObject item_state_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemStateList", 4,
                         true, false, false);
                    if (item_state_list == null)
                        return;

                    // data1 is the item index; the stored integer element itself is returned, not
                    // a new value.
                    call_event.rval = ((WelvirioDynArray)item_state_list).array[((WelvirioInteger)call_event.data1).intValue()];
                    call_event.used = true;
                }
                else if (call_event.message_name.Equals("SetItemState", StringComparison.Ordinal)) {
                    suspend = true;
                    // data1 is the position and data2 the state; in single selection a zero state
                    // clears the whole selection, whatever position is given.
                    call_event.used = SelectListItem(viewport, 'd', ((WelvirioInteger)call_event.data1).intValue(),
                                                     ((WelvirioInteger)call_event.data2).intValue());
                    suspend = false;
                }
                else if (call_event.message_name.Equals("GetItemCount", StringComparison.Ordinal)) {
                    WelvirioObject item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemList", 4,
                         true, false, false);
                    if (item_list == null)
                        return;

                    // The item count is wrapped in a new integer value for the caller.
                    call_event.rval = WelvirioUtil.NewIntegerValue(((WelvirioDynArray)item_list).size);
                    call_event.used = true;
                }
                else if (call_event.message_name.Equals("GetSelectedItemList", StringComparison.Ordinal)) {
                    WelvirioObject rval;
                    // Integer value array.
                    WelvirioObject item_state_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemStateList", 4,
                         true, false, false);
                    // String array.
                    WelvirioObject item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemList", 4,
                         true, false, false);
                    if (item_state_list == null || item_list == null)
                        return;

                    // The result array is attached to the event before it is filled; each nonzero
                    // state picks the item at the same index in ItemList, which relies on
                    // UpdateList keeping both arrays the same length, so states [0,1,1] with items
                    // [a,b,c] give [b,c].
                    rval = new WelvirioDynArray(WelvirioContainerType.STRING, 0, 0);
                    call_event.rval = rval;
                    call_event.used = true;

                    for (int i = 0, size = ((WelvirioDynArray)item_state_list).size;
                         i < size; i++) {
                        if (((WelvirioInteger)((WelvirioDynArray)item_state_list).array[i]).ivalue != 0)
                            ((WelvirioContainer)rval).Add(((WelvirioDynArray)item_list).array[i], 0, 0, null, null);
                    }
                }

                break;
            }
            }
        }

        [System.Diagnostics.DebuggerHidden]
        internal void ListSelection(bool selected, bool double_click) {
            // Selection changes made by this handler itself set suspend, so their widget events
            // end here with no Select message.
            if (suspend)
                return;

            WelvirioObject message = (WelvirioObject)((WelvirioViewport)viewport).hdata;
            if (message == null)
                return;

            // Selections made on the main drawing area viewport or its children are ignored in
            // these modes, so no Select message is sent.
            if ((WelvirioGlobal.run_mode == 1 ||
                 WelvirioGlobal.api_edit_mode) &&
                WelvirioHUtil.obIsChildOf(viewport, WelvirioGlobal.main_drawing_area_vp, false))
                return; // Do not start PH program if the message is from Editor's DrawingArea.

            bool multi_selection = WelvirioAWT.ListMultipleSelection(viewport);
            WelvirioObject item_state_list;
            if (multi_selection) {
                item_state_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                    (message, "ItemStateList", 4,
                     true, false, false);
                if (item_state_list == null) {
                    WelvirioGlobal.ErrorHandler("Reset the handler before running if resource "
                                           + "names changed!", 2, null);
                    return;
                }

                // Multiple selection copies the widget's per-item highlight into the stored state
                // list, then falls through to the Select message below.
                for (int i = 0, size = ((WelvirioDynArray)item_state_list).size;
                     i < size; i++) {
                    bool state = WelvirioAWT.MotifIsListItemSelected(list, i);
                    // True when the stored flag and the widget disagree: stored 0 while the item
                    // is selected, or stored nonzero while it is not. Example: stored [1,0] with
                    // both items selected changes only index 1, to 1.
                    bool state_changed = ((((WelvirioInteger)((WelvirioDynArray)item_state_list).array[i]).ivalue == 0) == state);
                    if (state_changed) // Update state only if it has changed.
                        ((WelvirioInteger)((WelvirioDynArray)item_state_list).array[i]).ivalue = state ? 1 : 0;
                }
            }
            else { // Single selection.
                // Both callbacks in this class pass true, so this return is reached only by other
                // callers of ListSelection.
                if (!selected) // Nothing is selected - don't send messages.
                    return;

                WelvirioObject selected_index_res = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                    (message, "SelectedIndex", 4,
                     true, false, false);
                WelvirioObject obj_name_res = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                    (message, "SelectedItem", 4,
                     true, false, false);

                if (selected_index_res == null || obj_name_res == null) {
                    WelvirioGlobal.ErrorHandler("Reset the handler before running if " +
                                           "resource names changed!", 2, null);
                    return;
                }

                // The widget's current index goes into SelectedIndex; index -1 means no current
                // item and gives an empty SelectedItem instead of a string read from the widget.
                int index = WelvirioAWT.MotifGetListCurrIndex(list);
                ((WelvirioDDataValue)selected_index_res).value = index;
                WelvirioMessage.msChange(selected_index_res);

                string rval;
                if (index == -1)
                    rval = "";
                else
                    rval = WelvirioAWT.MotifGetListCurrString(list);
                ((WelvirioSDataValue)obj_name_res).value = rval;
                WelvirioMessage.msChange(obj_name_res);
            }
            // Notify parent PH program.
            WelvirioIHUtil.UpdateSendMessage(viewport, message, "Select",
                                        double_click ? "DoubleClick" : null, true);
        }

        /// <summary>
        /// Resets all selection state for a new item list and refills the widget, returning false
        /// after reporting an error when the handler is unset or a named resource is missing; a
        /// null new_item_list counts as zero items.
        /// </summary>
        bool UpdateList(WelvirioObject viewport, WelvirioObject new_item_list) {
            WelvirioObject message = (WelvirioObject)((WelvirioViewport)viewport).hdata;
            if (message == null) {
                WelvirioGlobal.ErrorHandler("Unset list handler.", 2,
                                       null);
                return false;
            }
            WelvirioObject item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                (message, "ItemList", 4,
                 true, false, false);
            if (item_list != null) {
                if (item_list == new_item_list) // Refresh.
                    item_list = null; // Force refresh by passing no prev list.

                // Selection state is reset before the widget is refilled, so no stored index or
                // state can point past the end of the new list.
                bool multi_selection = WelvirioAWT.ListMultipleSelection(viewport);

                if (multi_selection) {
                    WelvirioObject item_state_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "ItemStateList", 4,
                         true, false, false);
                    if (item_state_list == null) {
                        WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names " +
                                               "changed!", 2, null);
                        return false;
                    }

                    // Example: a new list of 3 items leaves the states as [0,0,0], reusing integer
                    // objects already in the array and creating new ones only for empty slots.
                    int new_length = (new_item_list != null ?
                                      ((WelvirioDynArray)new_item_list).size : 0);

                    ((WelvirioBasicContainer)item_state_list).Flush(new_length);

                    for (int j = 0; j < new_length; j++) {
                        WelvirioInteger item = (WelvirioInteger)((WelvirioDynArray)item_state_list).array[j];
                        if (item == null) {
                            item = WelvirioUtil.NewIntegerValue(0);
                            ((WelvirioDynArray)item_state_list).array[j] = item;
                        }
                        else
                            item.ivalue = 0;
                    }
                }
                else { // Single selection.
                    // Single selection drops back to index -1 and an empty SelectedItem, each
                    // announced with msChange.
                    WelvirioObject selected_index_res = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "SelectedIndex", 4,
                         true, false, false);
                    WelvirioObject obj_res = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                        (message, "SelectedItem", 4,
                         true, false, false);
                    if (selected_index_res == null || obj_res == null) {
                        WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names " +
                                               "changed!", 2, null);
                        return false;
                    }

                    // Set initial index to -1 - no selected items.
                    ((WelvirioDDataValue)selected_index_res).value = -1.0;
                    WelvirioMessage.msChange(selected_index_res);

                    ((WelvirioSDataValue)obj_res).value = "";
                    WelvirioMessage.msChange(obj_res);
                }

                // item_list is the previously stored list, or null when the caller passed that
                // same list to force a refresh.
                WelvirioAWT.MotifListAddItems(viewport,
                                          0, new_item_list, item_list, null, null, 0, false, 0);
                return true;
            }

            // Reached only when ItemList is missing from the message.
            WelvirioGlobal.ErrorHandler("Reset the handler before running if resource names " +
                                   "changed!", 2, null);
            return false;
        }

        /// <summary>
        /// Chooses the single or multiple selection path from the widget's mode; the char mode is
        /// passed on as an int and compared with the same character literals there.
        /// </summary>
        bool SelectListItem
            (WelvirioObject viewport, char mode, int position, int state) {
            if (WelvirioAWT.ListMultipleSelection(viewport))
                return SelectMultiListItem(viewport, mode, position, state);
            else
                return SelectSingleListItem(viewport, mode, position, state);
        }

        // mode can be = restore selection, 's', ResetAllItemsState, 'r',
        // or SetItemState, 'd'
        bool SelectSingleListItem
            (WelvirioObject viewport, int mode, int position, int state) {
            // Works out a new index from the mode, checks it against ItemList, updates
            // SelectedItem and SelectedIndex, then mirrors the result on the widget.
            WelvirioObject message = (WelvirioObject)((WelvirioViewport)viewport).hdata;
            if (message == null) {
                WelvirioGlobal.ErrorHandler("Unset list handler.", 2,
                                       null);
                return false;
            }

            WelvirioObject selected_index_res = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                (message, "SelectedIndex", 4,
                 true, false, false);
            WelvirioObject obj_name_res = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                (message, "SelectedItem", 4,
                 true, false, false);
            if (obj_name_res == null || selected_index_res == null)
                return false;

            // Example: 'd' with position 2 and state 1 gives new_index 2, while state 0 gives -1
            // whatever the position is, clearing the whole selection.
            int new_index;
            switch (mode) {
            case 's': // Restore highlight from selected_index_res.
                new_index = (int)((WelvirioDDataValue)selected_index_res).value;
                break;
            case 'r': // Reset all items state.
                new_index = -1; // De-highlight all.
                break;
            default: // SetItemState.
                if (state == 0)
                    new_index = -1;
                else
                    new_index = position;
                break;
            }

            string new_obj;
            if (new_index == -1) // Special symbol means no selection.
                new_obj = "";
            else {
                WelvirioObject new_item_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                    (message, "ItemList", 4,
                     true, false, false);
                if (new_item_list == null) {
                    WelvirioGlobal.ErrorHandler("Reset the handler before running if resource "
                                           + "names changed!", 2, null);
                    return false;
                }
                // Example: a stored SelectedIndex of 5 with 3 items is reported, and in mode 's'
                // it is reset to no selection; the 'r' call sets new_index to -1 and never reaches
                // this check, so it recurses only once.
                if (new_index < 0 || new_index >=
                    ((WelvirioDynArray)new_item_list).size) {
                    WelvirioGlobal.ErrorHandler("List index out of range.",
                                           2, null);
                    if (mode == 's')
                        SelectSingleListItem(viewport, 'r', 0, 0);
                    return false;
                }

                // ItemList elements are read as strings, matching the string array created in
                // Init.
                new_obj = (string)((WelvirioDynArray)new_item_list).array[new_index];
            }

            // The resources are written and announced only when they differ, so selecting the
            // current item again sends no change notification.
            if (!string.Equals(((WelvirioSDataValue)obj_name_res).value, new_obj, StringComparison.Ordinal)) {
                ((WelvirioSDataValue)obj_name_res).value = new_obj;
                WelvirioMessage.msChange(obj_name_res);
            }

            if (((WelvirioDDataValue)selected_index_res).value != new_index) {
                ((WelvirioDDataValue)selected_index_res).value = new_index;
                WelvirioMessage.msChange(selected_index_res);
            }

            // A null state list sends SetListItemsState down its single-item path: -1 clears the
            // whole widget selection, any other index is highlighted.
            if (new_index == -1)
                SetListItemsState(viewport, null, -1, 0); // Deselect all.
            else
                SetListItemsState(viewport, null, new_index, 1); // Select new index.

            return true;
        }

        bool SelectMultiListItem
            (WelvirioObject viewport, int mode, int position, int state) {
            // Only modes 'r' and 'd' act here; any other mode leaves the state list and widget as
            // they are and still returns true.
            WelvirioObject message = (WelvirioObject)((WelvirioViewport)viewport).hdata;
            if (message == null) {
                WelvirioGlobal.ErrorHandler("Unset list handler.", 2,
                                       null);
                return false;
            }

            WelvirioObject item_state_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen
                (message, "ItemStateList", 4,
                 true, false, false);
            if (item_state_list == null) {
                WelvirioGlobal.ErrorHandler("Reset the handler before running if resource "
                                       + "names changed!", 2, null);
                return false;
            }

            int size;
            switch (mode) {
            case 'r':
                // Every slot is assumed to hold an integer object, which UpdateList's fill loop
                // ensures for each item.
                size = ((WelvirioDynArray)item_state_list).size;
                for (int j = 0; j < size; j++)
                    ((WelvirioInteger)((WelvirioDynArray)item_state_list).array[j]).ivalue = 0;

                // Reset state of all items in the widget.
                SetListItemsState(viewport, item_state_list, 0, 0);
                break;
            case 'd':
                // A position outside the state list is reported and nothing changes; for 4 items,
                // the valid positions are 0 to 3.
                if (position < 0 || position >=
                    ((WelvirioDynArray)item_state_list).size) {
                    WelvirioGlobal.ErrorHandler("List index out of range.",
                                           2, null);
                    return false;
                }

                ((WelvirioInteger)((WelvirioDynArray)item_state_list).array[position]).ivalue = state;

                // Reset state of just one item in the widget.
                SetListItemsState(viewport, null, position, state);
                break;
            }
            return true;
        }

        [System.Diagnostics.DebuggerHidden]
        internal void SetListItemsState
            (WelvirioObject viewport, WelvirioObject item_state_list, int item_index, int item_state) {
            // Three paths: a state list clears the widget and then applies each stored flag by
            // index; otherwise a nonzero item_state highlights one item without clearing the
            // others; a zero state clears everything when item_index is -1, or else unhighlights
            // that one item.
            object list_widget = WelvirioAWT.GetMotifListWidget(viewport);
            bool multi_selection = WelvirioAWT.ListMultipleSelection(viewport);

            if (item_state_list != null) {
                WelvirioAWT.ListClearSelection(list_widget, multi_selection);
                for (int i = 0, size = ((WelvirioDynArray)item_state_list).size;
                     i < size; i++) {
                    WelvirioAWT.ListSetItemState(list_widget, multi_selection,
                                            i, ((WelvirioInteger)((WelvirioDynArray)item_state_list).array[i]).ivalue);
                }
            }
            else if (item_state != 0)
                WelvirioAWT.ListSetItemState(list_widget, multi_selection, item_index, 1);
            else {
                if (item_index == -1)
                    WelvirioAWT.ListClearSelection(list_widget, multi_selection);
                else
                    WelvirioAWT.ListSetItemState(list_widget, multi_selection, item_index, 0);
            }
        }

        [System.Diagnostics.DebuggerHidden]
        internal void SelectionChangedCS(object source, EventArgs e) {
            // A selection change is always reported as a selection and never as a double click.
            ListSelection(true, false);
        }

        [System.Diagnostics.DebuggerHidden]
        internal void MouseDoubleClickCS(object sender, System.Windows.Forms.MouseEventArgs e) {
            // IndexFromPoint returns NoMatches when the click lands outside any item, so double
            // clicks on empty space send nothing.
            var index = ((System.Windows.Forms.ListBox)list).IndexFromPoint(e.Location);
            if (index != System.Windows.Forms.ListBox.NoMatches)
                ListSelection(true, true);
        }

        /// <summary>
        /// Set on every EntryPoint call and read by the widget callbacks, which receive no viewport
        /// of their own.
        /// </summary>
        WelvirioObject viewport;
        /// <summary>
        /// Set during Init from the viewport's list widget and used as a ListBox by the callbacks
        /// and the state queries in ListSelection.
        /// </summary>
        object list;

        /// <summary>
        /// Raised around programmatic selection changes and checked first in ListSelection; it is
        /// always cleared again within the same branch.
        /// </summary>
        bool suspend;
    }
}
