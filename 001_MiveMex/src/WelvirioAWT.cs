/*
 * Connects object-model viewports to Windows Forms controls: it switches sensitivity on or off,
 * sets button and check box labels, and fills and queries combo boxes and list boxes. The
 * named-sensitivity helpers look up a child object with WelvirioResUtil.obGetTypedResource and
 * pass it to an object-level setter. For objects with a handler, that setter also updates their
 * ActiveState and InState resources before vpSetSensitivity reaches the screen widget. The list
 * helpers first resolve the widget through GetMotifListWidget, which accepts only three
 * widget_type values, and return null or -1 when it fails. MotifListAddItems clears the list,
 * builds every label into a string vector, and only then adds the non-null entries to the ListBox.
 */
using System;
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
    /// <summary>
    /// Apart from the constant, the class holds no fields, so no state carries over between calls;
    /// every helper works only on the objects and widgets passed in.
    /// </summary>
    internal class WelvirioAWT
    {
        // The option menu widget type, shown as a combo box.
        internal const byte AWT_TYPE_COMBO_BOX = (byte)WelvirioWidgetType.OPTION_MENU_WIDGET;
        /// <summary>
        /// Looks up resource_name under viewport as a type-13 resource; a null result leaves
        /// everything unchanged. Unlike SetNamedObjectSensitivity, this path skips the ActiveState
        /// and InState updates and only switches the widget.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal void vpSetNamedSensitivity(WelvirioObject viewport, string resource_name, bool state, bool optional)
        {
            WelvirioObject a = WelvirioResUtil.obGetTypedResource(viewport, resource_name, 13, 0, optional, false);
            if (a != null)
            {
                vpSetSensitivity(a, state);
            }
        }

        /// <summary>
        /// Casts the object to WelvirioViewport and its screen to WelvirioScreen, so callers must
        /// pass viewports whose screen is a WelvirioScreen. A null object is reported through
        /// ErrorHandler and then ignored.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void vpSetSensitivity(WelvirioObject viewport, bool state)
        {
            if (viewport == null)
            {
                WelvirioGlobal.ErrorHandler("Null object.", 0, null);
                return;
            }

            // Only objects whose is_setup flag is set have a screen widget to update; others are left
            // unchanged with no error.
            if (viewport.is_setup && ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget != null)
            {
                WelvirioXScreen.SetSensitive(((WelvirioScreen)((WelvirioViewport)viewport).screen).widget, state);
            }
        }

        /// <summary>
        /// Uses the same lookup as vpSetNamedSensitivity but sends the found object through
        /// SetObjectSensitivity, so the resources driven by the handler are updated as well.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void SetNamedObjectSensitivity(WelvirioObject panel, string resource_name, bool state, bool optional)
        {
            WelvirioObject a = WelvirioResUtil.obGetTypedResource(panel, resource_name, 13, 0, optional, false);
            if (a != null)
            {
                SetObjectSensitivity(a, state);
            }
        }

        [System.Diagnostics.DebuggerHidden]
        internal static void SetObjectSensitivity(WelvirioObject button, bool state)
        {
            // Unlike vpSetSensitivity, a null object is ignored here without an error report.
            if (button == null)
            {
                return;
            }

            // Any object whose object_type is not 13 is reported as an invalid button viewport and
            // left unchanged.
            if (button.object_type != 13)
            {
                WelvirioGlobal.ErrorHandler("Invalid button viewport.", 0, null);
                return;
            }

            // Only objects with a handler get their ActiveState and InState resources written; the
            // widget sensitivity is set at the end either way.
            if (((WelvirioViewport)button).handler != null)
            {
                // ActiveState mirrors state as a number: true writes 1.0 and false writes 0.0.
                WelvirioObject a = WelvirioResUtil.obGetTypedResource(button, "ActiveState", 2, 2, false, false);
                if (a != null)
                {
                    WelvirioResUtil.obSetTypedResourceGen(a, (string)null, 2, (double)(state ? 1 : 0), true, false);
                }

                // Disabling also forces InState to 0, so a disabled object does not keep reporting
                // an in state; enabling leaves InState as it was.
                if (!state)
                {
                    WelvirioObject b = WelvirioResUtil.obGetTypedResource(button, "InState", 2, 2, false, false);
                    if (b != null)
                    {
                        WelvirioResUtil.obSetTypedResourceGen(b, (string)null, 2, 0.0, true, false);
                    }
                }
            }

            vpSetSensitivity(button, state);
        }

        /// <summary>
        /// Option widgets are handled as ComboBoxes and the object is cast directly, so passing a
        /// widget of another type throws InvalidCastException.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void AddOptionItem(object widget, string item_string)
        {
            ((System.Windows.Forms.ComboBox)widget).Items.Add(item_string);
        }

        [System.Diagnostics.DebuggerHidden]
        internal static void RemoveAllOptionItems(object widget)
        {
            ((System.Windows.Forms.ComboBox)widget).Items.Clear();
        }

        /// <summary>
        /// The index follows ComboBox.SelectedIndex rules: -1 clears the selection, and a value
        /// outside -1..Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void SetMotifOptionHistory(object widget, int index)
        {
            ((System.Windows.Forms.ComboBox)widget).SelectedIndex = index;
        }

        /// <summary>
        /// Returns -1 when no item is selected.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static int GetOptionSelectedIndex(object widget)
        {
            return ((System.Windows.Forms.ComboBox)widget).SelectedIndex;
        }

        /// <summary>
        /// A null label becomes the empty string, so the control text is never set to null. Before
        /// setup nothing happens. After setup, only Button and CheckBox widgets take the text, and
        /// any other widget type is reported.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void SetMotifLabel(WelvirioObject viewport, string label)
        {
            if (label == null)
            {
                label = "";
            }

            if (viewport.is_setup)
            {
                Object a = ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget;
                if (a is System.Windows.Forms.Button)
                {
                    ((System.Windows.Forms.Button)a).Text = label;
                }
                else if (a is System.Windows.Forms.CheckBox)
                {
                    ((System.Windows.Forms.CheckBox)a).Text = label;
                }
                else
                {
                    WelvirioGlobal.ErrorHandler("Invalid widget type setting a label.", 0, null);
                }
            }
        }

        /// <summary>
        /// Acts as the gate for the object-level list helpers. It returns the raw screen widget
        /// only for widget_type 25, 27 or 28; a null object or any other type is reported as an
        /// invalid list object and yields null.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static Object GetMotifListWidget(WelvirioObject list_obj)
        {
            if (list_obj == null)
            {
                WelvirioGlobal.ErrorHandler("Invalid list object.", 0, null);
                return null;
            }

            switch (((WelvirioScreen)((WelvirioViewport)list_obj).screen).widget_type)
            {
                case 25:
                case 27:
                case 28:
                    break;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid list object.", 0, null);
                    return null;
            }

            return ((WelvirioScreen)((WelvirioViewport)list_obj).screen).widget;
        }

        /// <summary>
        /// Returns null both for an invalid list object and for a list with nothing selected, so
        /// callers cannot tell the two cases apart from the result.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static string MotifGetListObjCurrString(WelvirioObject list_obj)
        {
            Object list = GetMotifListWidget(list_obj);
            if (list == null)
            {
                return null;
            }
            return MotifGetListCurrString(list);
        }

        [System.Diagnostics.DebuggerHidden]
        internal static string MotifGetListCurrString(Object list)
        {
            if (list == null)
            {
                return null;
            }

            // SelectedItem is null when nothing is selected, and checking it first avoids calling
            // ToString on null.
            if (((System.Windows.Forms.ListBox)list).SelectedItem == null)
            {
                return null;
            }

            return ((System.Windows.Forms.ListBox)list).SelectedItem.ToString();
        }

        /// <summary>
        /// Mirrors MotifGetListObjCurrString: it returns -1 for an invalid list object as well as
        /// for no selection.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static int MotifGetListObjCurrIndex(WelvirioObject list_obj)
        {
            Object list = GetMotifListWidget(list_obj);
            if (list == null)
            {
                return -1;
            }
            return MotifGetListCurrIndex(list);
        }

        [System.Diagnostics.DebuggerHidden]
        internal static int MotifGetListCurrIndex(Object list)
        {
            if (list == null)
            {
                return -1;
            }
            return ((System.Windows.Forms.ListBox)list).SelectedIndex;
        }

        [System.Diagnostics.DebuggerHidden]
        internal static bool MotifIsListItemSelected(Object list, int index)
        {
            // Checks every selected index, so in a multi-select list each selected item reports
            // true.
            return ((System.Windows.Forms.ListBox)list).SelectedIndices.Contains(index);
        }

        /// <summary>
        /// Widget types 27 and 28 count as multi-select; 25, 26 and any other value count as
        /// single-select.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static bool ListMultipleSelection(WelvirioObject viewport)
        {
            switch (((WelvirioScreen)((WelvirioViewport)viewport).screen).widget_type)
            {
                case 25:
                case 26:
                    return false;
                case 27:
                case 28:
                    return true;
                default:
                    return false;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        internal static void ListClearSelection(Object list, bool multiselect)
        {
            ((System.Windows.Forms.ListBox)list).ClearSelected();
        }

        /// <summary>
        /// Treats state as a flag: 0 deselects and any other value selects. In multi-select mode
        /// only the item at position changes. In single-select mode, a zero state clears the whole
        /// selection whatever position is, and a non-zero state moves the single selection to
        /// position.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void ListSetItemState(Object list, bool multiselect, int position, int state)
        {
            if (multiselect)
            {
                ((System.Windows.Forms.ListBox)list).SetSelected(position, state == 0 ? false : true);
            }
            else if (state == 0)
            {
                ListClearSelection(list, false);
            }
            else
            {
                ((System.Windows.Forms.ListBox)list).SelectedIndex = position;
            }
        }

        /// <summary>
        /// Refills the list widget from array. Each element becomes a label, which is optionally
        /// recorded in stored_array, optionally suffixed with highlight_tail, and then shown. For
        /// array type 1 (objects), type chooses the label source: 4 is the element's tag, 5 is its
        /// alarm object, 2 is the object name, and any other value is a string data value or point.
        /// Array type 2 holds strings that are used as they are.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void MotifListAddItems(
            WelvirioObject list_obj,
            int type,
            WelvirioObject array,
            WelvirioObject stored_array,
            WelvirioObject highlight_array,
            string highlight_tail,
            int sort_type,
            bool display_both,
            int tag_type)
        {
            string label_string = null;
            string text = null;
            Object widget = GetMotifListWidget(list_obj);
            if (widget == null)
            {
                return;
            }

            if (GetItemCount(widget) != 0)
            {
                ((System.Windows.Forms.ListBox)widget).Items.Clear();
            }

            // The widget and stored_array are emptied before the early returns below, so a null or
            // empty array still leaves both of them empty.
            if (stored_array != null)
            {
                ((WelvirioBasicContainer)stored_array).Flush(0);
            }

            if (array == null)
            {
                return;
            }

            // object_type 10 marks a linked list; anything else is read as a dynamic array.
            int num = (array.object_type == 10) ? ((WelvirioList)array).size : ((WelvirioDynArray)array).size;
            if (num == 0)
            {
                return;
            }

            // Labels are gathered into num slots first. A skipped element leaves its slot null,
            // and the final loop drops null slots, so the widget can end up with fewer than num
            // items.
            WelvirioObject arr_vector = new WelvirioVector(WelvirioContainerType.STRING, num);
            // Resets the iteration cursor. A list starts at its start node and is advanced by
            // lsGetElemSetNext. A dynamic array starts at -1, so the pre-increment below reads
            // index 0 first.
            if (array.object_type == 10)
            {
                ((WelvirioList)array).current_index = ((WelvirioList)array).start;
            }
            else
            {
                ((WelvirioDynArray)array).current_index = -1;
            }

            for (int i = 0; i < num; i++)
            {
                Object obj;
                if (array.object_type != 10)
                {
                    obj = ((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];
                }
                else
                {
                    obj = ((WelvirioList)array).lsGetElemSetNext();
                }

                Object elem = obj;
                int array_type = (array.object_type == 10) ? ((WelvirioList)array).type : ((WelvirioDynArray)array).type;
                switch (array_type)
                {
                    case 1:
                        switch (type)
                        {
                            case 4:
                                {
                                    // Elements without a tag of tag_type are skipped silently,
                                    // leaving their slot null.
                                    WelvirioObject a = WelvirioBrowserHandler.obGetTag((WelvirioObject)elem, tag_type, false);
                                    if (a == null)
                                    {
                                        continue;
                                    }

                                    label_string = CreateTagDisplayString(a, sort_type, display_both);
                                    break;
                                }

                            case 5:
                                {
                                    // Null elements and elements without an alarm object are
                                    // skipped; only a missing alarm object is reported.
                                    if (elem == null)
                                    {
                                        continue;
                                    }

                                    WelvirioObject alarm_obj = ((WelvirioDataValue)elem).alarm_obj;
                                    if (alarm_obj == null)
                                    {
                                        WelvirioGlobal.ErrorHandler("Null alarm object.", 0, null);
                                        continue;
                                    }
                                    // The label is the string value of the data point referenced
                                    // by the alarm transform's obj1; a null or empty value is
                                    // shown as $unnamed.
                                    label_string = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)alarm_obj).obj1).data_obj).value;
                                    if (label_string == null || label_string.Length == 0)
                                    {
                                        label_string = "$unnamed";
                                    }

                                    break;
                                }

                            case 2:
                                label_string = ((WelvirioObject)elem).name;
                                break;

                            default:
                                // Only elements whose object_type is neither 2 nor 3 have their data type
                                // checked; those must have type 1 or they are reported and
                                // skipped.
                                if (((WelvirioObject)elem).object_type != 2 && ((WelvirioObject)elem).object_type != 3)
                                {
                                    int data_type = (elem is WelvirioDataPoint) ? ((WelvirioDataPoint)elem).type : ((WelvirioDataValue)elem).type;
                                    if (data_type != 1)
                                    {
                                        WelvirioGlobal.ErrorHandler("Invalid data type (SDATA expected)", 0, null);
                                        continue;
                                    }
                                }

                                // An element with object_type 2 is taken as a string data value itself;
                                // any other is taken as a data point and its data_obj gives the
                                // string.
                                label_string = (((WelvirioObject)elem).object_type == 2) ?
                                    ((WelvirioSDataValue)elem).value :
                                    ((WelvirioSDataValue)((WelvirioDataPoint)elem).data_obj).value;
                                break;
                        }

                        break;

                    case 2:
                        label_string = (string)elem;
                        break;

                    default:
                        WelvirioGlobal.ErrorHandler("Invalid type of the labels array.", 0, null);
                        break;
                }

                // stored_array receives the plain label without highlight_tail, and only for
                // elements that were not skipped above.
                if (stored_array != null)
                {
                    ((WelvirioContainer)stored_array).Add(label_string, 0, 0, null, null);
                }

                // An element is highlighted when highlight_array contains it. For example, label
                // "Pump" with highlight_tail " *" is shown as "Pump *".
                if (highlight_array != null &&
                    ((WelvirioContainer)highlight_array).Find(elem, 0, 0, null, 0, 0) != null)
                {
                    text = (label_string + highlight_tail);
                }
                else
                {
                    text = null;
                }

                ((WelvirioVector)arr_vector).array[i] = (text != null) ? text : label_string;
            }

            // Items are added only after all labels are built, in array order, and null slots from
            // skipped elements are left out.
            for (int i = 0; i < num; i++)
            {
                if (((WelvirioVector)arr_vector).array[i] != null)
                {
                    ((System.Windows.Forms.ListBox)widget).Items.Add(((WelvirioVector)arr_vector).array[i]);
                }
            }
        }

        /// <summary>
        /// A missing tag name or source is shown as $unnamed. For tag_type 1, sort_type 6 puts the
        /// name first and any other sort_type puts the source first; with display_both the two are
        /// joined by two spaces, a slash and two spaces. For example, name "T1" and source "S" with
        /// sort_type 6 give "T1  /  S". Other tag types support only sort_type 6, which shows the
        /// name; any other sort_type is reported and yields "error  /  " followed by the name.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static string CreateTagDisplayString(WelvirioObject tag_obj, int sort_type, bool display_both)
        {
            string text = ((WelvirioTag)tag_obj).tag_name;
            string text2 = ((WelvirioTag)tag_obj).tag_source;
            if (text == null || text.Length == 0)
            {
                text = "$unnamed";
            }

            if (text2 == null || text2.Length == 0)
            {
                text2 = "$unnamed";
            }

            if (((WelvirioTag)tag_obj).tag_type == 1)
            {
                if (sort_type == 6)
                {
                    if (display_both)
                    {
                        return text + "  /  " + text2;
                    }

                    return text;
                }
                else
                {
                    if (display_both)
                    {
                        return text2 + "  /  " + text;
                    }

                    return text2;
                }
            }
            else
            {
                if (sort_type == 6)
                {
                    return text;
                }

                WelvirioGlobal.ErrorHandler("Invalid BY_SOURCE display for non-data tag!", 2, null);
                return "error  /  " + text;
            }
        }

        /// <summary>
        /// Casts to ListBox, so it counts items only in list widgets, not in the combo boxes used
        /// for option menus.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static int GetItemCount(Object list)
        {
            return ((System.Windows.Forms.ListBox)list).Items.Count;
        }
    }
}
