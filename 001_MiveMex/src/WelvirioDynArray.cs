/*
 * Keeps objects or values in an Object array whose slot count grows on demand, with a
 * current_index cursor that the insert, delete, resize and search methods all move. The element
 * type byte decides how CloneGroupElement copies elements when the array is cloned, and whether
 * traversal forwards messages to them. SendMessage routes message types to private handlers. These
 * handlers stream the array, forward messages to elements in forward or reverse order, and build,
 * sort or tear down the draw list kept in first; how they treat that list depends on a024. Clone
 * and the stream constructor build new arrays from an existing array or from a stream.
 */
using System;

namespace MiveMex
{
    // A dynamically growing array of Welvirio objects. 
    // Can be used as a drawing container or as a container of objects without
    // the ordering logic. 
    public class WelvirioDynArray : WelvirioDrawable, WelvirioInterface, WelvirioContainer, WelvirioBasicContainer
    {
        /// <summary>
        /// Element type code, as CloneGroupElement uses it: 1 holds WelvirioObject elements and is
        /// the only type that traversal forwards messages to; 2 shares elements by reference; 3 and
        /// 4 hold integer and double values that are copied into new value objects.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal byte type;
        /// <summary>
        /// When set, a clone gets no elements and a save writes a zero count instead of the
        /// contents. daTraverseSaved also skips the elements.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool not_saveable;
        /// <summary>
        /// Length of array; Add grows it once size reaches it, so size never exceeds n_slots.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int n_slots;
        /// <summary>
        /// Minimum growth step for Add, which grows by the larger of increment and n_slots / 3.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int increment;
        /// <summary>
        /// Number of used slots; elements live in array[0] to array[size - 1].
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int size;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Object[] array;

        /// <summary>
        /// Draw list built by daBuildDrawList, a WelvirioList or a WelvirioDynArray as daReset
        /// checks; null while no list exists.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal WelvirioObject first;

        /// <summary>
        /// Cursor written by Add, Delete, Find, FindBy and Flush; cpCreateList starts it at -1 and
        /// advances it while it copies elements.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int current_index;

        public WelvirioDynArray(WelvirioContainerType type_p, int n_slots_p, int increment_p)
        {
            switch (type_p)
            {
                // Clone-ref containers keep element type 1, the same as copy-ref ones; the
                // copy-ref type is also changed to WELVIRIO_OBJECT so that the obj_flags step below
                // sets 3.
                case WelvirioContainerType.WELVIRIO_CLONE_REF: type = 1; break;
                case WelvirioContainerType.WELVIRIO_COPY_REF: type = 1; type_p = WelvirioContainerType.WELVIRIO_OBJECT; break;
                default: type = (byte)type_p; break;
            }

            // A non-positive slot count becomes 10. An increment of exactly 0 becomes 10, and any
            // other increment is kept as given.
            if (n_slots_p <= 0) n_slots_p = 10;
            if (increment_p == 0) increment_p = 10;

            object_type = 9;
            n_slots = n_slots_p;
            increment = increment_p;
            array = new Object[n_slots];
            not_saveable = false;

            // Example: WELVIRIO_CLONE_REF gives type 1 with obj_flags 0, while WELVIRIO_COPY_REF
            // gives type 1 with obj_flags 3.
            if (type_p == WelvirioContainerType.WELVIRIO_OBJECT)
                obj_flags = 3;
            else
                obj_flags = 0;

            obCreate();
        }

        private WelvirioDynArray(WelvirioDynArray object_cs, WelvirioMessage msg)
        {
            object_type = 9;
            // A type 1 array cloned with mode 4 shares its elements, so the copy is marked with
            // obj_flags = 0 rather than taking the source's value.
            if (object_cs.type == 1 &&
                ((WelvirioCloneMessage)msg).clone_type == 4)
                obj_flags = 0;
            else
                obj_flags = object_cs.obj_flags;
            type = object_cs.type;
            n_slots = object_cs.n_slots;
            increment = object_cs.increment;
            not_saveable = object_cs.not_saveable;

            // A not_saveable source leaves size at 0, so its clone has the same slot count but no
            // elements.
            if (!object_cs.not_saveable) size = object_cs.size;
            // The new array has as many slots as the source, so the copy loop below always fits.
            array = new Object[object_cs.n_slots];

            int i;

            Object obj = null;

            // With clone_type 4 each slot keeps the same reference; otherwise each element passes
            // through CloneGroupElement using the source's element type.
            for (i = 0; i < size; i++)
            {
                obj = object_cs.array[i];

                if (((WelvirioCloneMessage)msg).clone_type != 4)
                    obj = CloneGroupElement(obj, (int)object_cs.type, msg);

                array[i] = obj;
            }
        }

        /// <summary>
        /// Copies one element by group type. Null elements return null. Type 1 clones the object,
        /// with obClone when a message is given and obCloneTop(1, null) when it is not. Type 2
        /// returns the same reference, and types 3 and 4 wrap the value in a new integer or double
        /// object. Any other type goes to ErrorHandler and returns null.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static Object CloneGroupElement(Object elem, int group_type, WelvirioMessage msg)
        {
            if (elem != null)
            switch (group_type)
            {
                case 1: return msg != null ? ((WelvirioObject)elem).obClone(msg) : ((WelvirioObject)elem).obCloneTop(1, null);
                case 2: return elem;
                case 3: return WelvirioUtil.NewIntegerValue(((WelvirioInteger)elem).ivalue);
                case 4: return WelvirioUtil.NewDoubleValue(((WelvirioDouble)elem).dvalue);
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }
            return null;
        }

        public WelvirioObject Clone(WelvirioMessage msg)
        {
            return new WelvirioDynArray(this, msg);
        }

        // Loadable

        [System.Diagnostics.DebuggerHidden]
        internal WelvirioDynArray(WelvirioMessage msg)
        {
            // Streams in the order type byte, increment, size, then elements, which is the same
            // order daReadWrite uses. Whether a field is written or read depends on whether the
            // stream's open_mode is 36.
            object_type = 9;

            WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

            if (stream.open_mode == 36)
                stream.WriteByte(type);
            else
            {
                type = stream.ReadByte();
            }

            // Stored type 6 stands for a type 1 array saved with obj_flags = 0; on load it becomes type
            // 1 again with obj_flags = 0.
            switch (type)
            {
                case 1: obj_flags = 3; break;
                case 6: type = 1; obj_flags = 0; break;
                default: obj_flags = 0; break;
            }

            if (stream.open_mode == 36)
                stream.WriteInt(increment);
            else
            {
                increment = stream.ReadInt();
            }

            if (stream.open_mode == 36)
                stream.WriteInt(size);
            else
            {
                size = stream.ReadInt();
            }
            
            // The loaded array starts full: a stored size of 5 gives 5 slots, so the next Add
            // grows it by max(increment, 5 / 3 = 1) slots.
            n_slots = size;
            if (n_slots == 0) n_slots = 10;

            array = new Object[n_slots];

            // Like the public constructor, a stored increment of 0 becomes 10.
            if (increment == 0) increment = 10;

            // Only element types 1 to 4 can be streamed; any other type with a nonzero size is
            // reported as an error.
            if (size != 0)
            switch (type)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    if (stream.open_mode == 36)
                        stream.WriteArray(array, size, type);
                    else
                        array = stream.ReadArray(array, size, type);
                    break;

                default: WelvirioGlobal.ErrorHandler("Invalid data type for the load op.", 0, null); break;
            }
        }

        /// <summary>
        /// Reads or writes the array for message 36, using the same field order as the stream
        /// constructor; the stream's open_mode decides the direction. Always returns 0.
        /// </summary>
        private int daReadWrite(WelvirioMessage msg)
        {
            int i = 0;
            WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

            // Save it as ordinary DynArrays
            if (msg.type == 36 && type == 1 &&
                obj_flags == 0)
            {
                Byte new_type = 6;

                if (stream.open_mode == 36)
                    stream.WriteByte(new_type);
                else
                    new_type = stream.ReadByte();
            }
            else
            {
                if (stream.open_mode == 36)
                    stream.WriteByte(type);
                else
                    type = stream.ReadByte();
            }

            if (stream.open_mode == 36)
                stream.WriteInt(increment);
            else
                increment = stream.ReadInt();

            // A not_saveable array is saved with the local i, which is still 0, as its count and
            // with no elements, so loading it gives an empty array.
            if (not_saveable && msg.type == 36)
            {
                if (stream.open_mode == 36)
                    stream.WriteInt(i);
                else
                    i = stream.ReadInt();
            }
            else
            {
                if (stream.open_mode == 36)
                    stream.WriteInt(size);
                else
                {
                    size = stream.ReadInt();
                }

                // How each element is encoded depends on the type byte passed to WriteArray and
                // ReadArray.
                if (stream.open_mode == 36)
                    stream.WriteArray(array, size, type);
                else
                {
                    array = stream.ReadArray(array, size, type);
                }
            }
            return 0;
        }

        // WelvirioContainer

        public bool Add(Object object_cs, int position, int modifier, Object index, Object dummy)
        {
            int i;
            int new_n_slots = 0;
            int position_index = 0;
            Object[] new_array;

            switch (position)
            {
                case 0: position_index = size; break;
                case 1: position_index = size; break;
                case 2: position_index = 0; break;
                case 3: position_index = current_index; break;
                case 4: position_index = ((WelvirioInteger)index).ivalue; break;
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }

            switch (position)
            {
                case 3:
                case 4:
                    switch (modifier)
                    {
                        case 0:
                        case 1:
                            break;

                        case 2:
                            position_index++;
                            break;
                        default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
                    }
                    break;
            }

            // Expand pointers buffer if necessary
            if (size == n_slots)
            {
                i = increment > n_slots / 3 ? increment : n_slots / 3;
                new_n_slots = n_slots + i;
                new_array = new Object[new_n_slots];
            }
            else
                new_array = array;

            // Only a new buffer needs the prefix copied; in place, the elements before the
            // insertion point stay where they are.
            if (new_array != array)
            {
                for (i = 0; i < position_index; i++)
                    new_array[i] = array[i];
            }

            // Shifting from the top down moves each element before its slot is overwritten, so
            // this also works when both arrays are the same.
            if (size - position_index > 0)
            {
                for (i = size - 1; i >= position_index; i--)
                    new_array[i + 1] = array[i];
            }


            new_array[position_index] = object_cs;

            if (array != new_array)
            {
                array = new_array;
                n_slots = new_n_slots;
            }

            current_index = position_index;
            size++;

            return true;
        }

        /// <summary>
        /// With Replace false, removes the element at the chosen position. A non-null
        /// dont_keep_order moves the last element into the gap: deleting index 1 from [A,B,C,D]
        /// gives [A,D,C]. Otherwise the later elements shift down, giving [A,C,D]. With Replace
        /// true, the slot is overwritten and size is unchanged. Positions are chosen as in Add,
        /// except that 0 and 1 pick the last element.
        /// </summary>
        public bool Delete(int position, int modifier, Object index, bool Replace, Object replace_object, Object dont_keep_order)
        {
            int i;
            int position_index = 0;

            switch (position)
            {
                case 0: position_index = size - 1; break;
                case 1: position_index = size - 1; break;
                case 2: position_index = 0; break;
                case 3: position_index = current_index; break;
                case 4: position_index = ((WelvirioInteger)index).ivalue; break;
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }

            if (!Replace)
            {
                size--;

                if (dont_keep_order != null)
                {
                    if (size == position_index)
                        array[position_index] = null;
                    else
                    {
                        array[position_index] = array[size];
                    }
                }
                else
                {
                    array[position_index] = null;
                    for (i = position_index; i < size; i++) array[i] = array[i + 1];
                }
                // Modifier 1 moves the cursor one before the removed slot; modifiers 0 and 2 leave
                // it on that slot, which now holds the following element.
                switch (modifier)
                {
                    case 1: current_index = position_index - 1; break;
                    case 0: case 2: current_index = position_index; break;
                    default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
                }
            }
            else
            {
                array[position_index] = replace_object;
                // After a replace, modifier 1 moves the cursor before the slot and modifiers 0 and
                // 2 move it just past the slot.
                switch (modifier)
                {
                    case 1: current_index = position_index - 1; break;
                    case 0: case 2: current_index = position_index + 1; break;
                    default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
                }
            }

            return true;
        }

        // Flush to new size.
        public void Flush(int new_size)
        {
            Object last_object, clone_object;
            int i;
            int count = size;

            if (count == new_size)
                return;

            if (count > new_size)
            {
                for (i = new_size; i < count; i++)
                    array[i] = null;
                size = current_index = new_size;
                return;
            }

            if (count == 0)
                last_object = null;
            else
                last_object = array[size - 1];

            for (i = 0; i < new_size - count; i++)
            {
                clone_object = CloneGroupElement(last_object, type, null);
                Add(clone_object, 0, 0, null, null);
            }
        }

        /// <summary>
        /// Start positions 0 and 2 scan forward from index 0, and 1 scans backward from the last
        /// element; direction is ignored for these. Positions 3 and 4 start at the cursor or the
        /// given index, which must lie inside 0 to size - 1, and then direction 0 or 2 scans
        /// forward and 1 backward. A match moves the cursor to it and returns the element; a miss
        /// returns null and leaves the cursor unchanged.
        /// </summary>
        public Object Find(Object find_object, int start_pos, int direction, Object index,
                                int search_by, int search_tag_type)
        {
            WelvirioObject tmp_obj;
            int start_index = 0;
            int end_index = 0;
            int inc_index = 0;
            int cond_index = 0;
            bool found = false;

            switch (start_pos)
            {
                case 0: case 2:
                    start_index = 0; end_index = size; inc_index = 1; break;
                case 1: 
                    start_index = size - 1; end_index = -1; inc_index = -1; break;
                case 4: start_index = ((WelvirioInteger)index).ivalue; break;
                case 3: start_index = current_index; break;
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }

            switch (start_pos)
            {
                case 3: case 4:
                    if (start_index < 0 || start_index > size - 1)
                    {
                        WelvirioGlobal.ErrorHandler("Not a valid dynarray index in FIND.", 0, null);
                        return null;
                    }

                    switch (direction)
                    {
                        case 0: case 2:
                            end_index = size; inc_index = 1; break;
                        case 1:
                            end_index = -1; inc_index = -1; break;
                        default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
                    }
                    break;
            }


            found = false;

            switch (search_by)
            {
                // Modes 0 and 1 compare references, not contents.
                case 0: case 1:
                    for (cond_index = start_index; cond_index != end_index; cond_index += inc_index)
                    {
                        if (array[cond_index] == find_object)
                        {
                            found = true;
                            break;
                        }
                    }
                    break;

                case 2:
                    for (cond_index = start_index; cond_index != end_index; cond_index += inc_index)
                    {
                        tmp_obj = (WelvirioObject)array[cond_index];

                        // A type 3 entry matches on its own name first. If has_resources is set its data
                        // object is not searched; otherwise the name of its data object is tested.
                        if (tmp_obj.object_type == 3)
                        {
                            if (tmp_obj.name != null)
                            {
                                // When either side is null the strings are compared as references,
                                // so null matches only null; otherwise the comparison is ordinal
                                // and case-sensitive. The later string searches use the same rule.
                                if (tmp_obj.name == null || find_object == null ? tmp_obj.name == (string)find_object : tmp_obj.name.Equals((string)find_object, System.StringComparison.Ordinal))
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (tmp_obj.has_resources)
                                continue;

                            tmp_obj = ((WelvirioDataPoint)tmp_obj).data_obj;
                        }

                        string str = tmp_obj.name;
                        if (str == null || find_object == null ? str == (string)find_object : str.Equals((string)find_object, System.StringComparison.Ordinal))
                        {
                            found = true;
                            break;
                        }
                    }
                    break;

                case 6: case 7:
                    for (cond_index = start_index; cond_index != end_index; cond_index += inc_index)
                    {
                        WelvirioObject tmp_tag;

                        tmp_obj = (WelvirioObject)array[cond_index];
                        tmp_tag = null;

                        // Tag type 1 reads the tag of the data value, unwrapping type 3 entries
                        // first. Other tag types read only the tag_obj of type 3 entries, so any
                        // other entry is skipped.
                        if (search_tag_type == 1)
                        {
                            if (tmp_obj.object_type == 3)
                                tmp_obj = ((WelvirioDataPoint)tmp_obj).data_obj;
                            tmp_tag = ((WelvirioDataValue)tmp_obj).tag_obj;
                        } else
                        {
                            if (tmp_obj.object_type == 3)
                                tmp_tag = ((WelvirioDataPoint)tmp_obj).tag_obj;
                        }

                        if (tmp_tag != null)
                        {
                            string tag;

                            if (search_by == 6)
                                tag = ((WelvirioTag)tmp_tag).tag_name;
                            else
                                tag = ((WelvirioTag)tmp_tag).tag_source;

                            // A missing tag string counts as "", so searching for "" matches it,
                            // while a null search string matches no tag.
                            if (tag == null)
                                tag = "";

                            if (tag == null || find_object == null ? tag == (string)find_object : tag.Equals((string)find_object, System.StringComparison.Ordinal))
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    break;

                case 8:
                    for (cond_index = start_index; cond_index != end_index; cond_index += inc_index)
                    {
                        WelvirioObject alarm_obj = null;

                        string svalue;

                        tmp_obj = (WelvirioObject)array[cond_index];
                        // This search unwraps type 3 entries, the same as the tag search above.
                        if (tmp_obj.object_type == 3)
                            tmp_obj = ((WelvirioDataPoint)tmp_obj).data_obj;

                        alarm_obj = ((WelvirioDataValue)tmp_obj).alarm_obj;

                        if (alarm_obj != null)
                        {
                            // The alarm object is read as a WelvirioXform whose obj1 is a data
                            // point holding a string data value; that value is what is compared.
                            svalue = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)alarm_obj).obj1).data_obj).value;
                            if (svalue == null)
                                svalue = "";

                            if (svalue == null || find_object == null ? svalue == (string)find_object : svalue.Equals((string)find_object, System.StringComparison.Ordinal))
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    break;

                // Every element must implement WelvirioNameInterface; fnSetup uses this mode to
                // look up function names in the link table.
                case 3:
                    for (cond_index = start_index; cond_index != end_index; cond_index += inc_index)
                    {
                        string str = ((WelvirioNameInterface)array[cond_index]).GetSearchName();

                        if (str == null || find_object == null ? str == (string)find_object : str.Equals((string)find_object, System.StringComparison.Ordinal))
                        {
                            found = true;
                            break;
                        }
                    }
                    break;

                // Every element in this mode must be a string.
                case 4:
                    for (cond_index = start_index; cond_index != end_index; cond_index += inc_index)
                    {
                        string str = (String)array[cond_index];
                        if (str == null || find_object == null ? str == (string)find_object : str.Equals((string)find_object, System.StringComparison.Ordinal))
                        {
                            found = true;
                            break;
                        }
                    }
                    break;

                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }

            if (found)
            {
                current_index = cond_index;
                return array[cond_index];
            }
            return null;
        }

        /// <summary>
        /// A given index wins. Otherwise start 0 or 2 counts from the front and 1 counts from the
        /// back: with size 5 and count 1, start 1 gives index 3. The cursor is moved to that index.
        /// </summary>
        public Object FindBy(int count, int start, Object index)
        {
            int i = 0;

            if (index != null)
                i = ((WelvirioInteger)index).ivalue;
            else
            {
                switch (start)
                {
                    case 0: case 2: i = count; break;
                    case 1: i = size - count - 1; break;
                    default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
                }
            }

            current_index = i;
            return array[i];
        }

        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject cpFindTag(WelvirioObject object_cs, string search_string, bool by_source, int start_position, int tag_type)
        {
            // Tag sources can be searched only for tag type 1. The search always scans forward,
            // using Find mode 7 for sources and mode 6 for names.
            if (by_source && tag_type != 1)
            {
                WelvirioGlobal.ErrorHandler("Can't search tag sources for non-DATA tag types.", 2, null);
                return null;
            }

            return (WelvirioObject)((WelvirioContainer)object_cs).Find(search_string, start_position, 0, null,
                by_source ? 7 : 6, tag_type);
        }

        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject cpFindAlarm(WelvirioObject object_cs, string search_string, int start_position)
        {
            // Uses Find mode 8, which matches the string value under each element's alarm object.
            return (WelvirioObject)((WelvirioContainer)object_cs).Find(search_string, start_position, 0, null,
                8, 0);
        }

        public int GetSizeI() { return size; }

        // WelvirioDrawable item traverse
        private int daTraverseElem(WelvirioMessage msg)
        {
            // Only type 1 arrays forward messages; null slots are skipped. Returns 1 if the
            // elements were visited and 0 otherwise.
            if (type != 1) return 0;

            for (int i = 0; i < size; i++)
            {
                Object obj = array[i];

                if (obj != null)
                    ((WelvirioObject)obj).obSendMessage(msg);
            }
            return 1;
        }

        private int daTraverseSaved(WelvirioMessage msg)
        {
            // not_saveable arrays keep their elements out of the messages routed here.
            if (not_saveable) return 0;
            return (daTraverseElem(msg));
        }

        /// <summary>
        /// Forwards the setup first, then drops any old draw list. With a024 1 or 4 and obj_flags
        /// above 0, it sends itself a type 16 message, the type that SendMessage routes to
        /// daBuildDrawList.
        /// </summary>
        private int daHISetup(WelvirioMessage msg)
        {
            daTraverseElem(msg);
            first = null;

            if (a024 == 1 || a024 == 4)
                if (obj_flags > 0)
                {
                    WelvirioMessage msg2 = WelvirioUtil.NewMessage(16);
                    obSendMessage(msg2);
                    WelvirioUtil.FreeCacheObject(msg2, 14);
                    msg2 = null;
                }

            return 1;
        }

        private int daReset(WelvirioMessage msg)
        {
            // After forwarding, the draw list is emptied with Flush(0) and dropped; a list that
            // was not already empty is reported on the console.
            daTraverseElem(msg);

            if (first != null)
            {
                if ((first.object_type == 10 ? (((WelvirioList)first).size) : (((WelvirioDynArray)first).size)) != 0)
                    System.Console.WriteLine("Non-empty draw list.");
                ((WelvirioBasicContainer)first).Flush(0);
            }

            first = null;
            return 1;
        }

       private int daDISetup(WelvirioMessage msg)
        {
            daTraverseElem(msg);

            // An empty array with obj_flags above 0 gets zero bounds and skips sorting.
            if (size == 0 && obj_flags > 0)
            {
                bounds.p1.x = 0.0; bounds.p1.y = 0.0; bounds.p1.z = 0.0;
                bounds.p2.x = 0.0; bounds.p2.y = 0.0; bounds.p2.z = 0.0;
                return 1;
            }

            // The draw list is z-sorted with a024 as the mode, except when a024 is 2.
            if (first != null && a024 != 2)
                WelvirioList.lsZSort((WelvirioList)first, a024);

            return 1;
        }

        private int daBuildDrawList(WelvirioMessage msg)
        {
            // With a024 0, 1 or 4, the draw list is built only once: a new list is made and this
            // array is traversed with a type 16 message whose viewport is that list. Then this
            // array adds itself to the caller's list if one is given. With a024 3 the message goes
            // to the elements instead, and with a024 2 the array only adds itself. Always returns
            // 0.
            switch (a024)
            {
                case 0:
                case 1: case 4:

                    if (first == null)
                    {
                        first = new WelvirioList(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT);

                        WelvirioMessage msg2 = WelvirioUtil.NewMessage(16);
                        ((WelvirioDrawListMessage)msg2).viewport = first;
                        WelvirioMessage.Traverse(this, msg2);

                        WelvirioUtil.FreeCacheObject(msg2, 14);
                        msg2 = null;
                    }

                    if (((WelvirioDrawListMessage)msg).viewport != null)
                        obAddToDrawList(msg);

                    break;

                case 3:
                    daTraverseElem(msg);

                    break;

                case 2:
                    if (((WelvirioDrawListMessage)msg).viewport != null)
                        obAddToDrawList(msg);
                    break;

                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }
            return 0;
        }

        private int daDestroyDrawList(WelvirioMessage msg)
        {
            // This does not clear first; daReset empties and drops the list.
            switch (a024)
            {
                case 0:
                case 1:
                case 2:
                case 4:
                    obDeleteFromDrawList(msg);
                    break;

                case 3:
                    daTraverseElem(msg);
                    break;

                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }

            return 0;
        }

        [System.Diagnostics.DebuggerHidden]
        internal WelvirioObject daGetDrawList()
        {
            // Returns the array's own list for a024 0, 1 or 4. With a024 3 it asks the parent,
            // which is cast to WelvirioDynArray. With a024 2 there is no list.
            if (object_type != 9) return null;

            switch (a024)
            {
                case 0:
                case 1:
                case 4:
                    return first;

                case 3:
                    WelvirioObject obj = WelvirioHUtil.obGetParent(this);
                    if (obj != null)
                        return ((WelvirioDynArray)obj).daGetDrawList();
                    return null;

                case 2:
                    return null;

                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
            }
            return null;
        }

        private int daDrawTraverseElem(WelvirioMessage msg)
        {
            // With a draw list the message follows the list's order; without one it follows
            // element order.
            if (first != null)
                WelvirioMessage.Traverse(first, msg);
            else
                daTraverseElem(msg);

            return 1;
        }

        private int daTraverseElemUntil(WelvirioMessage msg)
        {
            if (type != 1) return 0;

            int i;

            int retval = 0;

            for (i = 0; i < size; i++)
            {
                Object obj = array[i];

                if (obj != null)
                {
                    retval = ((WelvirioObject)obj).obSendMessage(msg);
                    // Stops at the first nonzero result and returns it; returns 0 if every result
                    // is 0 or nothing was sent.
                    if (retval != 0) break;
                }
            }
            return retval;
        }

        private int daTraverseElemUntilArg4(WelvirioMessage msg)
        {
            if (type != 1) return 0;

            int i;

            for (i = 0; i < size; i++)
            {
                Object obj = array[i];

                if (obj != null)
                {
                    ((WelvirioObject)obj).obSendMessage(msg);
                    // Stops once an element has set result on the WelvirioFindResMessage; always
                    // returns 1 for a type 1 array.
                    if (((WelvirioFindResMessage)msg).result != null) break;
                }
            }
            return 1;
        }

        private int daTraverseElemRev(WelvirioMessage msg)
        {
            if (type != 1) return 0;

            for (int i = size - 1; i >= 0; i--)
            {
                Object obj = array[i];

                if (obj != null) ((WelvirioObject)obj).obSendMessage(msg);
            }

            return 1;
        }

        private int daTraverseElemRevUntil(WelvirioMessage msg)
        {
            if (type != 1) return 0;

            int i;

            int retval = 0;

            for (i = size - 1; i >= 0; i--)
            {
                Object obj = array[i];

                if (obj != null)
                {
                    retval = ((WelvirioObject)obj).obSendMessage(msg);
                    // Returns the first nonzero result from the back. If there is none it returns
                    // 1, whereas the forward version returns 0.
                    if (retval != 0) return retval;
                }
            }
            return 1;
        }

        private int daTraverseElemRevRval(WelvirioMessage msg)
        {
            if (type != 1) return 0;

            int i, retval;

            // With a draw list the whole message goes to it. Otherwise the results from the back
            // are OR-ed together: results 1 and 2 give 3.
            if (first != null)
            {
                retval = ((WelvirioInterface)first).SendMessage(msg);
            } else
            {
                retval = 0;

                for (i = size - 1; i >= 0; i--)
                {
                    Object obj = array[i];

                    if (obj != null) retval |= ((WelvirioObject)obj).obSendMessage(msg);
                }
            }
            return retval;
        }

        private int daTraverse(WelvirioMessage msg)
        {
            // a099 chooses stop-on-nonzero traversal and a100 chooses reverse order; the wrapped
            // client_msg is what the elements receive.
            if (!((WelvirioTraverseMessage)msg).a099)
            {
                if (!((WelvirioTraverseMessage)msg).a100)
                    return daTraverseElem(((WelvirioTraverseMessage)msg).client_msg);
                else
                    return daTraverseElemRev(((WelvirioTraverseMessage)msg).client_msg);
            }

            if (!((WelvirioTraverseMessage)msg).a100)
                return daTraverseElemUntil(((WelvirioTraverseMessage)msg).client_msg);
            else
                return daTraverseElemRevUntil(((WelvirioTraverseMessage)msg).client_msg);
        }

        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject cpConvertToArray(WelvirioObject list, bool deref)
        {
            // The new array holds references to the source's elements. With deref set, the source
            // is then emptied with Flush(0).
            WelvirioObject new_array = cpCreateList(list, 9, true);
            if (deref && list != null)
                ((WelvirioBasicContainer)list).Flush(0);

            return new_array;
        }

        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject cpCreateList(WelvirioObject array, int type, bool ref_elem)
        {
            // A null source gives null, and a source that is already of the wanted type is cloned
            // with obCloneTop(4, null). Otherwise a list (type 10) or an array is made, using
            // container type 6 when ref_elem is set and 10 otherwise. Its size is set to the
            // source's element count, which is held in search_by.
            if (array == null) return null;

            if (array.object_type == type) return array.obCloneTop(4, null);

            WelvirioObject new_ra;
            WelvirioObject src_elem;

            int search_by = array.object_type == 10 ? (((WelvirioList)array).size) : (((WelvirioDynArray)array).size);
            int search_type = ref_elem ? 6 : 10;

            if (type == 10)
                new_ra = new WelvirioList((WelvirioContainerType)search_type);
            else
                new_ra = new WelvirioDynArray((WelvirioContainerType)search_type, search_by, 0);

            // An array's cursor starts at -1 and is pre-incremented for each element, so it ends
            // on the last element; a list is walked from start.
            if (array.object_type == 10)
                ((WelvirioList)array).current_index = ((WelvirioList)array).start;
            else
                ((WelvirioDynArray)array).current_index = -1;

            for (int i = 0; i < search_by; i++)
            {
                if (array.object_type == 10)
                    src_elem = (WelvirioObject)((WelvirioList)array).lsGetElemSetNext();
                else
                    src_elem = (WelvirioObject)((WelvirioDynArray)array).array[++(((WelvirioDynArray)array).current_index)];

                ((WelvirioContainer)new_ra).Add(src_elem, 0, 0, null, null);
            }

            return new_ra;
        }

        // WelvirioObject*
        public Object GetSpecAttribute(int attr_type)
        {
            switch (attr_type)
            {
                case 66: return WelvirioUtil.NewDoubleValue((double)a024);
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); return null;
            }
        }

        public bool SetSpecAttribute(int attr_type, Object attr)
        {
            switch (attr_type)
            {
                // The double is truncated to a byte, so 4.7 stores 4.
                case 66: a024 = (byte)((WelvirioDouble)attr).dvalue; return true;
                default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); return false;
            }
        }

        // WelvirioObject virtual
        public int SendMessage(WelvirioMessage msg)
        {
            // Message types not listed return 0 without reaching the elements.
            switch (msg.type)
            {
                case 36:
                    return daReadWrite(msg);

                case 5:
                    return daHISetup(msg);

                case 7:
                    return daReset(msg);

                case 6:
                    return daDISetup(msg);

                case 24:
                case 25:
                case 26:
                case 40:
                case 41:
                    return daTraverseElem(msg);

                case 29:
                case 30:
                case 31:
                case 32:
                    return daTraverseSaved(msg);

                case 38:
                case 39:
                    return daDrawTraverseElem(msg);

                case 33:
                case 34:
                case 35:
                    return daTraverseElemUntilArg4(msg);

                case 16:
                    return daBuildDrawList(msg);

                case 17:
                    return daDestroyDrawList(msg);

                case 22:
                    return daTraverseElemRevUntil(msg);

                case 23:
                    return daTraverseElemRevRval(msg);

                case 21:
                    return daTraverse(msg);

                default:
                    break;
            }
            return 0;
        }
    }
}
