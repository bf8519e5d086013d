/*
 * Answers, reads and writes numbered attributes on WelvirioObject instances through record tables,
 * and builds the name lists the attribute browser shows. Each request first passes a routing step:
 * a WelvirioDataPoint (object_type 3) hands most requests on to its data_obj, then types below 22
 * and type 257 go to GenericAttrTable and the fields every object carries, while other types go to
 * the table obAttrTable picks by object_type and to the object's own WelvirioInterface methods.
 * Every getter and setter first asks the matching obHas method, so the tables decide what exists.
 * Names come from obAttrNameTable, indexed by attribute type, and GOobGetAttrTable rewrites browse
 * flags of some shared static tables in place before handing them out.
 */
using System;
using System.Runtime.CompilerServices;

namespace MiveMex
{
	/* $nodoc$ */
	//##begin WelvirioAttribute$$
	//## Use obHasGenAttribute and obHasSpecAttribute to find out whether an attribute
	//## exists for a given object. Special attributes cannot be accessed via 
	//## obGetGenAttribute and obSetGenAttribute.
	//## Generic attributes cannot be accessed via
	//## obGetSpecAttribute and obSetSpecAttribute.
	//##end$$
    internal partial class WelvirioAttribute
    {
        /// <summary>
        /// Types 399 and 400 exist on every object without a table lookup. Below 22, and for 257,
        /// the generic table decides; otherwise the object type's own table decides.
        /// </summary>
        internal static bool obHasAttribute(WelvirioObject object_cs, int attr_type, int attr_data_type)
        {
            // Worked example: type 35 on a text object (object_type 15) is not 399 or 400, not
            // below 22 and not 257, so obHasSpecAttribute scans obAttrTable[15], which is
            // TextAttrTable, and finds record 35. Type 1 instead goes to GenericAttrTable, and 399
            // returns true before any table is read or the data type is looked at.
            switch (attr_type)
            {
              case 399:
              case 400:
                return true;
              default:
                // The split at 22 sends every type of 22 or more to the special-attribute path,
                // except 257, which is listed in GenericAttrTable.
                if (attr_type < 22 || attr_type == 257)
                  return obHasGenAttribute(object_cs, attr_type, attr_data_type);
                return obHasSpecAttribute(object_cs, attr_type, attr_data_type);
            }
        }

        /// <summary>
        /// Returns an attribute that is expected to be an object, with mand set so a missing
        /// attribute is reported through ErrorHandler before null comes back. The result of
        /// obGetAttributeGen is cast to WelvirioObject, so a value of another class, such as the
        /// string read for type 1, makes the cast throw instead of being returned.
        /// </summary>
        internal static WelvirioObject obGetAttributeDP(WelvirioObject object_cs, int attr_type, int attr_data_type)
        {
            switch (attr_type)
            {
              // Types 145 and 399 skip both the table check and the data-point forwarding, so on a
              // WelvirioDataPoint both return the point itself, never its data_obj.
              case 145:
              case 399:
                return object_cs;
              default:
                return (WelvirioObject)obGetAttributeGen(object_cs, attr_type, attr_data_type, true, false);
            }
        }

        /// <summary>
        /// Central read path. mand chooses whether a missing attribute is reported through
        /// ErrorHandler or only answered with null; suppress_skip lets a data point's own
        /// attributes be read. Numeric results arrive as fresh WelvirioDouble objects from
        /// WelvirioUtil.NewDoubleValue, object-valued ones as the stored reference, and type 1 as
        /// the name string.
        /// </summary>
        internal static object obGetAttributeGen(WelvirioObject object_cs, int attr_type, int attr_data_type, bool mand, bool suppress_skip)
        {
            // Type 3 objects (WelvirioDataPoint) forward most attribute reads to their data_obj.
            // The attribute types in the first case list stay on the point itself. suppress_skip
            // turns the forwarding off so the point's own attributes can be read.
            if (object_cs.object_type == 3 && !suppress_skip)
            {
                switch (attr_type)
                {
                  case 12:
                  case 145:
                  case 259:
                  case 399:
                  case 400:
                    break;
                  default:
                    // From here on object_cs is the payload, so every later check, including the
                    // object_class test in obHasGenAttribute, runs against data_obj, which
                    // therefore has to be set. Worked example: reading type 1 on a point returns
                    // data_obj.name, while type 12 read with data type 3 returns 3.0, the point's
                    // own object_type.
                    object_cs = ((WelvirioDataPoint)object_cs).data_obj;
                    break;
                }
            }

            // 399 and 400 come back with no table lookup and no data type check; both are in the
            // kept list above, so a data point returns itself here too.
            switch (attr_type)
            {
              case 399:
              case 400:
                return object_cs;
              default:
                // Same split as obHasAttribute. attr_data_type travels on and must match the table
                // record exactly on the generic path, while the special path also accepts 0 as any
                // data type.
                if (attr_type < 22 || attr_type == 257)
                  return obGetGenAttribute(object_cs, attr_type, attr_data_type, mand);
                return obGetSpecAttribute(object_cs, attr_type, attr_data_type, mand);
            }
        }

        /// <summary>
        /// Convenience overload for numeric values. The double is wrapped in a WelvirioDouble from
        /// the utility cache, passed to the object overload, and the wrapper is handed back with
        /// FreeCacheObject (kind 4) once the set returns.
        /// </summary>
        internal static bool obSetAttributeGen(WelvirioObject object_cs, int attr_type, int attr_data_type, double new_attr, bool suppress_skip)
        {
            WelvirioDouble value = WelvirioUtil.NewDoubleValue(new_attr);
            bool result = obSetAttributeGen(object_cs, attr_type, attr_data_type, (object)value, suppress_skip);
            // The wrapper is handed back whether the set succeeded or failed, and the bool from
            // the object overload is returned unchanged.
            if (value != null)
              WelvirioUtil.FreeCacheObject(value, 4);
            return result;
        }

        /// <summary>
        /// Write counterpart of obGetAttributeGen. The kept list for data points has only 12, 145
        /// and 259, so 399 and 400 are forwarded to data_obj and, being neither below 22 nor 257,
        /// reach obSetSpecAttribute, which accepts them only when the target's own table lists
        /// them. There is no mand flag: a missing attribute is always reported through
        /// ErrorHandler.
        /// </summary>
        internal static bool obSetAttributeGen(WelvirioObject object_cs, int attr_type, int attr_data_type, object new_attr, bool suppress_skip)
        {
            if (object_cs.object_type == 3 && !suppress_skip)
            {
                switch (attr_type)
                {
                  case 12:
                  case 145:
                  case 259:
                    break;
                  default:
                    object_cs = ((WelvirioDataPoint)object_cs).data_obj;
                    break;
                }
            }

            if (attr_type < 22 || attr_type == 257)
              return obSetGenAttribute(object_cs, attr_type, attr_data_type, new_attr);
            return obSetSpecAttribute(object_cs, attr_type, attr_data_type, new_attr);
        }

        /// <summary>
        /// Checks the generic table first and then the object itself. Worked example: type 2 with
        /// data type 1 finds record (2, 1) in GenericAttrTable; on an object with object_class 0
        /// and object_type 5 it still returns false, while object_type 2 alone is enough to pass.
        /// </summary>
        internal static bool obHasGenAttribute(WelvirioObject object_cs, int attr_type, int attr_data_type)
        {
            WelvirioAttributeRecord [] table = GenericAttrTable;
            int i = 0;
            // Linear scan that stops at the first record of the wanted type or at the closing
            // record of type 0; when the type is absent, i ends on that closing record and the
            // test below fails.
            while (table[i].attr_type != 0 && table[i].attr_type != attr_type)
              ++i;

            // The data type must match exactly here. Worked example: type 1 is listed with data
            // type 2, so asking for type 1 with data type 1 returns false, and so does asking with
            // 0, which obHasSpecAttribute would accept as any data type.
            if (table[i].attr_type != attr_type || table[i].attr_data_type != attr_data_type)
              return false;

            // Past the table check, some generic attributes also depend on the object. Attribute 2
            // needs object_class above 0 or object_type 2. 6, 9, 17, 18, 19 and 20 need
            // object_class of at least 3, which is also what the getters and setters below rely on
            // before casting to WelvirioDrawable.
            switch (attr_type)
            {
              case 2:
                return object_cs.object_class > 0 || object_cs.object_type == 2;
              case 6:
              case 9:
              case 17:
              case 18:
              case 19:
              case 20:
                return object_cs.object_class >= 3;
              default:
                return true;
            }
        }

        /// <summary>
        /// Reads one of the fields every WelvirioObject carries, or a WelvirioDrawable field for
        /// classes 3 and up. In GenericAttrTable the records with data type 3 are exactly the cases
        /// below that build a WelvirioDouble, type 1 with data type 2 returns the name string, type
        /// 20 returns data_slot as a plain object, and the data type 1 records return stored object
        /// references, which may be null.
        /// </summary>
        internal static object obGetGenAttribute(WelvirioObject object_cs, int attr_type, int attr_data_type, bool mand)
        {
            // With mand false a missing attribute returns null silently, the same null an empty
            // reference field returns, so a caller that must tell the two apart has to ask
            // obHasGenAttribute first.
            if (!obHasGenAttribute(object_cs, attr_type, attr_data_type))
            {
                if (mand)
                  WelvirioGlobal.ErrorHandler("Can't find attribute or invalid attribute type assumption.", 2, null);
                return null;
            }

            switch (attr_type)
            {
              case 1:
                return object_cs.name;
              case 12:
                // Numeric and flag attributes are returned as new WelvirioDouble values. Booleans
                // come back as 1.0 or 0.0, and the byte fields are widened unchanged.
                return WelvirioUtil.NewDoubleValue(object_cs.object_type);
              case 2:
                return object_cs.xform;
              case 9:
                return ((WelvirioDrawable)object_cs).history;
              case 17:
                return ((WelvirioDrawable)object_cs).custom_data;
              case 20:
                return ((WelvirioDrawable)object_cs).data_slot;
              case 18:
                return ((WelvirioDrawable)object_cs).aliases;
              case 19:
                return WelvirioUtil.NewDoubleValue(((WelvirioDrawable)object_cs).no_custom_data_setup ? 1.0 : 0.0);
              case 6:
                return ((WelvirioDrawable)object_cs).visibility;
              case 4:
                return WelvirioUtil.NewDoubleValue(object_cs.has_resources ? 1.0 : 0.0);
              case 5:
                return WelvirioUtil.NewDoubleValue(object_cs.not_resource ? 1.0 : 0.0);
              case 7:
                return WelvirioUtil.NewDoubleValue(object_cs.not_selectable);
              case 8:
                return WelvirioUtil.NewDoubleValue(object_cs.global_flag);
              // Types 10 and 11 are two entries for one move_mode field, so writing either changes
              // what both read.
              case 10:
              case 11:
                return WelvirioUtil.NewDoubleValue(object_cs.move_mode);
              case 21:
                return WelvirioUtil.NewDoubleValue(object_cs.coord_flag);
              // 257 is not below 22, but obGetAttributeGen still sends it to the generic path.
              case 257:
                return WelvirioUtil.NewDoubleValue(object_cs.hmi_flag ? 1.0 : 0.0);
              case 13:
                return WelvirioUtil.NewDoubleValue(object_cs.hi_setup ? 1.0 : 0.0);
              case 14:
                return WelvirioUtil.NewDoubleValue(object_cs.hi_valid ? 1.0 : 0.0);
              case 15:
                return WelvirioUtil.NewDoubleValue(object_cs.di_setup ? 1.0 : 0.0);
              case 16:
                return WelvirioUtil.NewDoubleValue(object_cs.setup_valid ? 1.0 : 0.0);
              // Reached by types that pass the table check but have no case, which here means 399
              // and 400; obGetAttributeGen answers those before calling this method, so only a
              // direct call lands here, and the error is raised whatever mand says.
              default:
                WelvirioGlobal.ErrorHandler("Can't find attribute or invalid attribute type assumption.", 2, null);
                return null;
            }
        }

        /// <summary>
        /// Writes the generic fields. The value arrives boxed: a string for type 1, a
        /// WelvirioObject reference for object-valued types, and a WelvirioDouble whose dvalue is
        /// read for numeric types, so a value of another class makes the cast throw. 399 and 400
        /// pass the table check but fall to the default case and fail.
        /// </summary>
        internal static bool obSetGenAttribute(WelvirioObject object_cs, int attr_type, int attr_data_type, object new_attr)
        {
            if (!obHasGenAttribute(object_cs, attr_type, attr_data_type))
            {
                WelvirioGlobal.ErrorHandler("Can't find attribute or invalid attribute type assumption.", 2, null);
                return false;
            }

            switch (attr_type)
            {
              // A null value clears the name; a non-null value that is not a string makes the cast
              // throw.
              case 1:
                object_cs.name = (string)new_attr;
                return true;

              // All five read-only types fail with the same message and return false without
              // touching the object.
              case 12:
              case 13:
              case 14:
              case 15:
              case 16:
                WelvirioGlobal.ErrorHandler("Can't change object type: read-only attribute.", 2, null);
                return false;

              // Visibility is replaced by payload, not by reference: the WelvirioDataPoint held in
              // the visibility field stays in place and only its data_obj is swapped, so anything
              // else holding that point sees the new value.
              case 6:
                if (new_attr == null)
                {
                    WelvirioGlobal.ErrorHandler("Can't use null as an attribute.", 0, null);
                    return false;
                }
                // A data point passed in is unwrapped to its data_obj first, so handing over
                // another drawable's visibility point shares that point's current data_obj, not
                // the point itself.
                if (((WelvirioObject)new_attr).object_type == 3)
                  new_attr = ((WelvirioDataPoint)new_attr).data_obj;

                // The visibility field is cast to WelvirioDataPoint and its data_obj read without
                // a null check, so a drawable must already hold a point with a payload before this
                // set can run.
                WelvirioDataPoint visibility = (WelvirioDataPoint)((WelvirioDrawable)object_cs).visibility;
                // The new value must match the current data_obj in both object_type and
                // WelvirioDataValue.type. Worked example: a value whose type differs from the
                // existing one is refused even if object_type agrees.
                if (((WelvirioObject)new_attr).object_type != visibility.data_obj.object_type)
                {
                    WelvirioGlobal.ErrorHandler("New attribute object is not of the correct type.", 0, null);
                    return false;
                }
                // The WelvirioDataValue casts run only after object_type agrees, so the new value
                // must be castable to WelvirioDataValue whenever it has the same object_type as
                // the current payload; the current data_obj is cast the same way.
                if (((WelvirioDataValue)new_attr).type != ((WelvirioDataValue)visibility.data_obj).type)
                {
                    WelvirioGlobal.ErrorHandler("New attribute object is not of the correct data type.", 0, null);
                    return false;
                }
                visibility.data_obj = (WelvirioObject)new_attr;
                return true;

              // Null removes the transform. Any other value must have object_type 6, the slot
              // whose obAttrTable entry is XformAttrTable; unlike type 6, a data point passed here
              // is not unwrapped.
              case 2:
                if (new_attr != null && ((WelvirioObject)new_attr).object_type != 6)
                {
                    WelvirioGlobal.ErrorHandler("New attribute object is not of the correct type.", 0, null);
                    return false;
                }
                object_cs.xform = (WelvirioObject)new_attr;
                return true;

              // History, custom data and aliases take any WelvirioObject or null with no type
              // check; a value of another class makes the cast throw.
              case 9:
                ((WelvirioDrawable)object_cs).history = (WelvirioObject)new_attr;
                return true;
              case 17:
                ((WelvirioDrawable)object_cs).custom_data = (WelvirioObject)new_attr;
                return true;
              // data_slot stores whatever object arrives, with no cast and no check, matching its
              // data type 10 record in GenericAttrTable.
              case 20:
                ((WelvirioDrawable)object_cs).data_slot = new_attr;
                return true;
              // The double is truncated to an int before the zero test. Worked example: 0.9
              // truncates to 0 and stores false, 1.5 stores true, and -1.0 stores true.
              case 19:
                ((WelvirioDrawable)object_cs).no_custom_data_setup = (int)((WelvirioDouble)new_attr).dvalue != 0;
                return true;
              case 18:
                ((WelvirioDrawable)object_cs).aliases = (WelvirioObject)new_attr;
                return true;
              case 4:
                object_cs.has_resources = (int)((WelvirioDouble)new_attr).dvalue != 0;
                return true;
              case 5:
                object_cs.not_resource = (int)((WelvirioDouble)new_attr).dvalue != 0;
                return true;
              // Byte fields take the double cast straight to byte, dropping the fraction, so 3.7
              // stores 3. The field can only hold 0 through 255, and the getter widens the stored
              // byte back into a double.
              case 7:
                object_cs.not_selectable = (byte)((WelvirioDouble)new_attr).dvalue;
                return true;
              case 8:
                object_cs.global_flag = (byte)((WelvirioDouble)new_attr).dvalue;
                return true;
              case 10:
              case 11:
                object_cs.move_mode = (byte)((WelvirioDouble)new_attr).dvalue;
                return true;
              case 21:
                object_cs.coord_flag = (byte)((WelvirioDouble)new_attr).dvalue;
                return true;
              // hmi_flag follows the same truncate-then-test rule as the boolean fields above; 257
              // is in GenericAttrTable although it is not below 22, which is why every routing
              // check names it on its own.
              case 257:
                object_cs.hmi_flag = (int)((WelvirioDouble)new_attr).dvalue != 0;
                return true;
              default:
                WelvirioGlobal.ErrorHandler("Can't find attribute or invalid attribute type assumption.", 2, null);
                return false;
            }
        }

        /// <summary>
        /// Checks the table chosen by object_type. Unlike obGetParentAttrType and
        /// obGetBrowseAttrList, it always reads obAttrTable directly and never the substitute
        /// tables GOobGetAttrTable can return, such as ContainerAttrTable or LineOnlyAttrTable.
        /// </summary>
        internal static bool obHasSpecAttribute(WelvirioObject object_cs, int attr_type, int attr_data_type)
        {
            // object_type is used as an index into obAttrTable, whose 45 entries cover types 0
            // through 44; a type outside that range throws, and the null entries at 4, 7 and 28
            // report every special attribute as absent.
            WelvirioAttributeRecord [] table = obAttrTable[object_cs.object_type];
            if (table == null)
              return false;

            int i = 0;
            while (table[i].attr_type != 0 && table[i].attr_type != attr_type)
              ++i;

            // Unlike obHasGenAttribute, a requested data type of 0 matches any record, since &&
            // binds tighter than ||. Worked example: ViewportAttrTable lists 255 with data type 2;
            // asking with 2 or 0 passes, asking with 1 fails.
            if (table[i].attr_type != attr_type ||
                table[i].attr_data_type != attr_data_type && attr_data_type != 0)
              return false;

            // Attribute 267 is listed in DvAttrTable, but it only exists for an object of type 2
            // whose WelvirioDataValue.type is 1. Other values of that type report it as absent
            // even though the table has it.
            if (attr_type == 267 &&
                (object_cs.object_type != 2 || ((WelvirioDataValue)object_cs).type != 1))
              return false;

            return true;
        }

        /// <summary>
        /// Read side of the special path: once the table says the type exists, the object's own
        /// GetSpecAttribute supplies the value, so the table decides existence and the object class
        /// decides content. mand only controls whether a missing attribute is reported.
        /// </summary>
        internal static object obGetSpecAttribute(WelvirioObject object_cs, int attr_type, int attr_data_type, bool mand)
        {
            if (!obHasSpecAttribute(object_cs, attr_type, attr_data_type))
            {
                if (mand)
                  WelvirioGlobal.ErrorHandler("Can't find attribute or invalid attribute type assumption.", 2, null);
                return null;
            }
            // The object must implement WelvirioInterface once the table check has passed; the
            // cast throws otherwise.
            return ((WelvirioInterface)object_cs).GetSpecAttribute(attr_type);
        }

        /// <summary>
        /// Write side of the special path; after the table check the object's SetSpecAttribute
        /// decides, and its bool is returned as is.
        /// </summary>
        internal static bool obSetSpecAttribute(WelvirioObject object_cs, int attr_type, int attr_data_type, object new_attr)
        {
            if (!obHasSpecAttribute(object_cs, attr_type, attr_data_type))
            {
                WelvirioGlobal.ErrorHandler("Can't find attribute or invalid attribute type assumption", 2, null);
                return false;
            }
            return ((WelvirioInterface)object_cs).SetSpecAttribute(attr_type, new_attr);
        }

        /// <summary>
        /// Maps an attribute name to its type and writes the matching record's data type into
        /// attr_data_type.lvalue. The object's own table is searched before GenericAttrTable, and
        /// within a table the first record whose obAttrNameTable entry equals attr_name wins;
        /// string equality here is ordinal and case-sensitive. Worked example on a text object:
        /// "FillColor" finds record 35 in TextAttrTable and sets lvalue to 1, while "Name" misses
        /// there and is found in GenericAttrTable as type 1 with data type 2.
        /// </summary>
        internal static int obGetAttrTypeByName(WelvirioObject object_cs, string attr_name, WelvirioObjectRef attr_data_type, bool suppress_skip)
        {
            // A data point keeps these four names on itself and sends every other name to its
            // data_obj, so most names are looked up in the payload's tables.
            if (object_cs.object_type == 3 && !suppress_skip &&
                attr_name != "Type" && attr_name != "Data" &&
                attr_name != "ExportTag" && attr_name != "$Self")
              object_cs = ((WelvirioDataPoint)object_cs).data_obj;

            // For object_type 0, obAttrTable[0] is GenericAttrTable, so both passes scan the same
            // table; the second pass repeats work but cannot change the answer.
            for (int pass = 0; pass < 2; ++pass)
            {
                WelvirioAttributeRecord [] table =
                  (pass == 0 ? obAttrTable[object_cs.object_type] : GenericAttrTable);
                // A null table, as for object types 4, 7 and 28, skips straight to the generic
                // pass.
                if (table == null)
                  continue;

                int attr_type;
                // The closing record of type 0 ends the loop; obAttrNameTable must have an entry
                // for every type the tables list, or the index throws.
                for (int i = 0; (attr_type = table[i].attr_type) != 0; ++i)
                {
                    string name = obAttrNameTable[attr_type];
                    // Null entries in obAttrNameTable, such as indexes 0 and 22, never match, and
                    // a null attr_name matches nothing.
                    if (name != null && name == attr_name)
                    {
                        attr_data_type.lvalue = table[i].attr_data_type;
                        return attr_type;
                    }
                }
            }
            // 0 means no name matched; attr_data_type is then left as it was, so callers should
            // test the returned type rather than lvalue.
            return 0;
        }

        /// <summary>
        /// Finds which attribute of parent holds object_cs, by reference identity. With
        /// special_attrs_only false the generic slots are tried first: xform, then for classes 3
        /// and up visibility, history, custom_data and aliases in that order; data_slot is never
        /// checked. Then each data type 1 record of the parent's table is read and compared, the
        /// first hit wins, and 0 means none.
        /// </summary>
        internal static int obGetParentAttrType(WelvirioObject object_cs, WelvirioObject parent, bool special_attrs_only)
        {
            if (object_cs == null || parent == null)
              return 0;

            if (!special_attrs_only)
            {
                // Every slot compare is by reference; an empty slot cannot match because object_cs
                // was checked for null above.
                if (object_cs == parent.xform)
                  return 2;

                // The WelvirioDrawable slots exist only from object_class 3, the same bound
                // obHasGenAttribute uses for types 6, 9, 17 and 18.
                if (parent.object_class >= 3)
                {
                    WelvirioDrawable drawable = (WelvirioDrawable)parent;
                    if (object_cs == drawable.visibility)
                      return 6;
                    if (object_cs == drawable.history)
                      return 9;
                    if (object_cs == drawable.custom_data)
                      return 17;
                    if (object_cs == drawable.aliases)
                      return 18;
                }
            }

            // The non-browse table is used, so a type 1 reference whose WelvirioReference.type is
            // neither 1 nor 3 is searched with ContainerAttrTable, and a type 40 object whose
            // WelvirioLineAttr.type is 0 with LineOnlyAttrTable.
            WelvirioAttributeRecord [] table = GOobGetAttrTable(parent, false);
            if (table == null)
              return 0;

            // Each data type 1 record costs one obGetSpecAttribute call with mand true until a
            // match. Records from the substitute tables are all listed in the parent's obAttrTable
            // entry with the same data type, so they pass the existence check there.
            // Object.ReferenceEquals compares identity, so an equal but separate object does not
            // count.
            for (int i = 0; table[i].attr_type != 0; ++i)
              if (table[i].attr_data_type == 1 &&
                  Object.ReferenceEquals(object_cs,
                    obGetSpecAttribute(parent, table[i].attr_type, table[i].attr_data_type, true)))
                return table[i].attr_type;

            return 0;
        }

        /// <summary>
        /// Special attributes only: an object that is merely the parent's xform, visibility,
        /// history, custom data or aliases gives false here, though obGetParentAttrType with
        /// special_attrs_only false would return its type.
        /// </summary>
        internal static bool obIsParentAttr(WelvirioObject object_cs, WelvirioObject parent)
        {
            return obGetParentAttrType(object_cs, parent, true) != 0;
        }

        /// <summary>
        /// Builds the attribute list shown by the attribute browser. Each browsed record with data
        /// type 1 becomes a named WelvirioDDataValue entry, in table order.
        /// </summary>
        internal static WelvirioObject obGetBrowseAttrList(WelvirioObject object_cs, bool add_tail)
        {
            if (object_cs == null)
              return null;

            // GOobGetAttrTable with browse true may first rewrite browse flags in the shared
            // table, so the filter below reads flags fitted to this object; a null table gives
            // null, not an empty list.
            WelvirioAttributeRecord [] table = GOobGetAttrTable(object_cs, true);
            if (table == null)
              return null;

            WelvirioObject list = null;
            for (int i = 0; table[i].attr_type != 0; ++i)
            {
                // Hidden records, and records whose data type is not 1, the type that holds object
                // references in GenericAttrTable, are skipped; the result carries names only, in
                // table order.
                if (!table[i].browse || table[i].attr_data_type != 1)
                  continue;

                string attr_name = obAttrNameTable[table[i].attr_type];
                bool tail = false;
                // The attribute value is read with mand true and suppress_skip false, so for a
                // data point it comes from data_obj, and the cast requires the value to be a
                // WelvirioObject or null.
                if (add_tail)
                  tail = obAddTail((WelvirioObject)obGetAttributeGen(object_cs, table[i].attr_type, 1, true, false));
                // AddDefAttribute returns the list it added to, creating it on the first call, so
                // its result must be kept; if no record qualifies and the object is below class 3,
                // list stays null and null is returned.
                list = AddDefAttribute(list, attr_name, tail);
            }

            // Visibility lives in a WelvirioDrawable field rather than in the special tables, so
            // drawables get it appended after the table entries, with its tail mark computed by
            // the same obAddTail test.
            if (object_cs.object_class >= 3)
            {
                WelvirioObject visibility = ((WelvirioDrawable)object_cs).visibility;
                list = AddDefAttribute(list, "Visibility", add_tail && obAddTail(visibility));
            }
            return list;
        }

        /// <summary>
        /// Decides the tail mark for a browse entry. Worked example: a value of object_type 2 with
        /// has_resources false gives false; a data point gives its data_obj's has_resources; an
        /// object of any other type always gives true, and null gives false.
        /// </summary>
        internal static bool obAddTail(WelvirioObject attr_obj)
        {
            if (attr_obj == null)
              return false;

            switch (attr_obj.object_type)
            {
              case 2:
                return attr_obj.has_resources;
              // The point's data_obj is read without a null check, so it must be set.
              case 3:
                return ((WelvirioDataPoint)attr_obj).data_obj.has_resources;
              default:
                return true;
            }
        }

        /// <summary>
        /// Picks the table to present for an object; browse true also tunes browse flags. The
        /// tables are shared statics, so flags written here stay until the next call rewrites them,
        /// and a later call with browse false for the same type returns the same array with those
        /// flags.
        /// </summary>
        internal static WelvirioAttributeRecord [] GOobGetAttrTable(WelvirioObject object_cs, bool browse)
        {
            WelvirioObject parent;
            int num_points;

            switch (object_cs.object_type)
            {
              // For references, WelvirioReference.type 1 gives one point and 3 gives two; any
              // other type gets ContainerAttrTable, browsed or not. Worked example: with type 1,
              // records 28 and 29 become browsable and 30 hidden; with type 3 all three are
              // browsable.
              case 1:
                switch (((WelvirioReference)object_cs).type)
                {
                  case 1:
                    num_points = 1;
                    break;
                  case 3:
                    num_points = 2;
                    break;
                  default:
                    return ContainerAttrTable;
                }
                if (browse)
                  return GOSetAttrTableNumPoints(ReferenceAttrTable, num_points);
                // Without browse, a type 1 or 3 reference falls through to obAttrTable[1], which
                // is the same ReferenceAttrTable, carrying whatever flags the last browse call
                // left.
                break;

              // A point under a parent of object_type 44, the ChartAreaAttrTable slot, gets
              // PointAttrTable with num_points 0, which hides record 28, the only one of 28 to 31
              // that table lists; in every other case the table comes back with its current flags.
              case 14:
                if (browse && object_cs.hi_setup)
                {
                    parent = WelvirioHUtil.obGetParent(object_cs);
                    if (parent != null && parent.object_type == 44)
                      return GOSetAttrTableNumPoints(PointAttrTable, 0);
                }
                break;

              // Text under a parent of object_type 41 or 43, the AxisAttrTable and LegendAttrTable
              // slots, gets records 29 to 31 hidden. Otherwise WelvirioText.type sets the count: 2
              // or 3 gives two points, 4 gives three, anything else one.
              case 15:
                if (browse)
                {
                    if (object_cs.hi_setup)
                    {
                        parent = WelvirioHUtil.obGetParent(object_cs);
                        if (parent != null &&
                            (parent.object_type == 41 || parent.object_type == 43))
                          return GOSetAttrTableNumPoints(TextAttrTable, 0);
                    }

                    // Worked example: type 2 makes 29 and 30 browsable and hides 31; type 4 makes
                    // all three browsable; type 1 leaves only 29 shown.
                    switch (((WelvirioText)object_cs).type)
                    {
                      case 2:
                      case 3:
                        num_points = 2;
                        break;
                      case 4:
                        num_points = 3;
                        break;
                      default:
                        num_points = 1;
                        break;
                    }
                    return GOSetAttrTableNumPoints(TextAttrTable, num_points);
                }
                break;

              // Images of WelvirioImage.type 2 show records 29 and 30; every other image type
              // shows 29 and hides 30.
              case 29:
                if (browse)
                  return GOSetAttrTableNumPoints(ImageAttrTable,
                                                 ((WelvirioImage)object_cs).type == 2 ? 2 : 1);
                break;

              case 40:
                // A type 40 object whose WelvirioLineAttr.type is 0 uses the shorter
                // LineOnlyAttrTable whether or not it is browsed.
                if (((WelvirioLineAttr)object_cs).type == 0)
                  return LineOnlyAttrTable;
                break;

              // Axes get flags computed from their settings by GOaxGetAttrTable; the non-browse
              // path returns the same AxisAttrTable through obAttrTable[41].
              case 41:
                if (browse)
                  return GOaxGetAttrTable(object_cs);
                break;
            }
            // Every case that did not return falls back on the object_type slot, with the same
            // index range as obHasSpecAttribute.
            return obAttrTable[object_cs.object_type];
        }

        /// <summary>
        /// Sets the browse flag of each data type 1 record in AxisAttrTable from two inputs: the
        /// axis type held in axis_type_obj, turned into five booleans by the first switch, and
        /// graph_use. The shared table is changed in place and returned. Worked example: axis type
        /// 3 sets time_axis and span_axis, so 314, 315, 361 and 394 are shown while 310, 356, 357,
        /// 358 and 360 are hidden.
        /// </summary>
        internal static WelvirioAttributeRecord [] GOaxGetAttrTable(WelvirioObject object_cs)
        {
            bool time_axis = false;
            bool fixed_range = false;
            bool ruler = false;
            bool span_axis = false;
            bool time_origin = false;

            WelvirioAxis axis = (WelvirioAxis)object_cs;
            // The axis type is read through two casts: axis_type_obj must be a WelvirioDataPoint
            // whose data_obj is a WelvirioDDataValue. Its double value is truncated to an int, so
            // 3.9 selects case 3.
            int axis_type =
              (int)((WelvirioDDataValue)((WelvirioDataPoint)axis.axis_type_obj).data_obj).value;
            int graph_use = axis.graph_use;

            // Any axis type not listed, including 0 and negative values, sets only fixed_range,
            // which shows 317, 318 and 321 and, since time_axis stays false, 357.
            switch (axis_type)
            {
              // Worked example: types 1 and 2 set only ruler, so 310, 356 and 357 are shown while
              // 314, 315, 361 and the fixed-range records 317, 318 and 321 are hidden.
              case 1:
              case 2:
                ruler = true;
                break;
              case 3:
                time_axis = true;
                span_axis = true;
                break;
              case 4:
                time_origin = true;
                time_axis = true;
                span_axis = true;
                break;
              case 5:
              case 6:
              case 7:
                span_axis = true;
                break;
              case 8:
              case 9:
              case 12:
              case 13:
                ruler = true;
                span_axis = true;
                break;
              case 10:
                time_axis = true;
                ruler = true;
                span_axis = true;
                break;
              // Type 11 is the only case that sets all four of ruler, span_axis, time_axis and
              // time_origin; 310 is then hidden because span_axis is set, 315 because ruler is,
              // and 394 because time_origin is.
              case 11:
                time_origin = true;
                time_axis = true;
                ruler = true;
                span_axis = true;
                break;
              default:
                fixed_range = true;
                break;
            }

            // The loop runs to the closing record. Records not named in the switch get true, and
            // 319, 320, 339 and 340 are always hidden.
            for (int i = 0; AxisAttrTable[i].attr_type != 0; ++i)
            {
                bool browse;
                switch (AxisAttrTable[i].attr_type)
                {
                  // graph_use rules: 29 and 30 only for 0; 129 for anything but 2; 344 and 347 for
                  // anything but 1 or 2; 345 and 348 only for 1; 346 and 349 only for 2. Worked
                  // example: graph_use 1 hides 29 and 30, shows 129, hides 344 and 347, shows 345
                  // and 348, and hides 346 and 349.
                  case 29:
                  case 30:
                    browse = graph_use == 0;
                    break;
                  case 129:
                    browse = graph_use != 2;
                    break;
                  case 310:
                    browse = ruler && !span_axis;
                    break;
                  case 314:
                    browse = span_axis;
                    break;
                  case 315:
                    browse = span_axis && !ruler;
                    break;
                  case 317:
                  case 318:
                  case 321:
                    browse = fixed_range;
                    break;
                  case 319:
                  case 320:
                  case 339:
                  case 340:
                    browse = false;
                    break;
                  case 344:
                  case 347:
                    browse = graph_use != 1 && graph_use != 2;
                    break;
                  case 345:
                  case 348:
                    browse = graph_use == 1;
                    break;
                  case 346:
                  case 349:
                    browse = graph_use == 2;
                    break;
                  case 356:
                    browse = ruler;
                    break;
                  case 357:
                    browse = !time_axis;
                    break;
                  case 358:
                    browse = time_axis && time_origin;
                    break;
                  case 360:
                    browse = time_origin;
                    break;
                  case 361:
                    browse = time_axis;
                    break;
                  case 394:
                    browse = time_axis && !time_origin;
                    break;
                  default:
                    browse = true;
                    break;
                }

                // Only data type 1 records take the flag, so 290, with data type 10, and 326, with
                // data type 3, keep whatever flag they had.
                if (AxisAttrTable[i].attr_data_type == 1)
                  AxisAttrTable[i].browse = browse;
            }
            return AxisAttrTable;
        }

        /// <summary>
        /// Shows or hides the point records by count: 28 and 29 need at least one point, 30 at
        /// least two, 31 at least three, and every other record keeps its flag. It works in place
        /// and returns the array it was given, so for most callers that is the same object
        /// obAttrTable holds.
        /// </summary>
        private static WelvirioAttributeRecord [] GOSetAttrTableNumPoints(WelvirioAttributeRecord [] attr_table, int num_points)
        {
            for (int i = 0; attr_table[i].attr_type != 0; ++i)
            {
                switch (attr_table[i].attr_type)
                {
                  case 28:
                  case 29:
                    attr_table[i].browse = num_points >= 1;
                    break;
                  case 30:
                    attr_table[i].browse = num_points >= 2;
                    break;
                  case 31:
                    attr_table[i].browse = num_points >= 3;
                    break;
                }
            }
            return attr_table;
        }

        /// <summary>
        /// Appends one named entry to array and returns the list, creating a WelvirioList on the
        /// first call. Each entry is a new WelvirioDDataValue whose name is the attribute name and
        /// whose has_resources carries the tail mark; array is cast to WelvirioContainer, so a
        /// non-null argument must be one.
        /// </summary>
        internal static WelvirioObject AddDefAttribute(WelvirioObject array, string attr_name, bool add_tail)
        {
            if (array == null)
              array = new WelvirioList(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT);

            WelvirioObject attr = new WelvirioDDataValue((WelvirioObject)null);
            attr.name = attr_name;
            if (add_tail)
              attr.has_resources = true;

            ((WelvirioContainer)array).Add(attr, 0, 0, null, null);
            return array;
        }

        /// <summary>
        /// Records read (attribute type, data type, a third value, browse flag). Every table ends
        /// with a type 0 record that all scans in this class use as their stop mark, so new records
        /// go above it. This table sits at obAttrTable[8]; within a table the first record of a
        /// type wins, and record order is also the order of browse list entries.
        /// </summary>
        internal static WelvirioAttributeRecord [] PolygonAttrTable
                                                           = new WelvirioAttributeRecord []
		{
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(32, 1, 1, true),
		    new WelvirioAttributeRecord(36, 1, 1, false),
		    new WelvirioAttributeRecord(67, 3, 1, false),
		    new WelvirioAttributeRecord(234, 3, 1, false),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(128, 3, 1, false),
		    new WelvirioAttributeRecord(238, 3, 1, false),
		    new WelvirioAttributeRecord(27, 1, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(179, 1, 1, false),
		    new WelvirioAttributeRecord(240, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
	 	    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[5]. Record 229 is browsable but has data type 10, and obGetBrowseAttrList
        /// lists only data type 1, so neither record here ever reaches the browse list.
        /// </summary>
        internal static WelvirioAttributeRecord [] FuncAttrTable
													= new WelvirioAttributeRecord[]
		{
	 	    new WelvirioAttributeRecord(228, 2, 1, false),
	 	    new WelvirioAttributeRecord(229, 10, 1, true),
	 	    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[14]. Record 28 is the flag GOobGetAttrTable writes false into for a point
        /// under an object_type 44 parent; the array is shared, so the flag stays as written for
        /// later callers.
        /// </summary>
        internal static WelvirioAttributeRecord [] PointAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(25, 1, 1, true),
		    new WelvirioAttributeRecord(26, 1, 1, true),
		    new WelvirioAttributeRecord(28, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
	 	    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[29]. Records 29 and 30 have their flags rewritten on each browse request for
        /// an image; the data type 3 records 152, 169 and 274 never reach the browse list.
        /// </summary>
        internal static WelvirioAttributeRecord [] ImageAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(152, 3, 1, false),
		    new WelvirioAttributeRecord(153, 1, 1, true),
		    new WelvirioAttributeRecord(44, 1, 1, true),
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, false),
		    new WelvirioAttributeRecord(266, 1, 1, false),
		    new WelvirioAttributeRecord(169, 3, 1, false),
		    new WelvirioAttributeRecord(274, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[35]. Records 281 and 282 are the only ones with data type 7, so a name
        /// lookup reports 7 for them and a later existence check must pass 7 or 0.
        /// </summary>
        internal static WelvirioAttributeRecord [] GISAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(208, 1, 1, true),
		    new WelvirioAttributeRecord(209, 1, 1, true),
		    new WelvirioAttributeRecord(210, 1, 1, true),
		    new WelvirioAttributeRecord(211, 1, 1, true),
		    new WelvirioAttributeRecord(281, 7, 1, false),
		    new WelvirioAttributeRecord(282, 7, 1, false),
		    new WelvirioAttributeRecord(221, 1, 1, true),
		    new WelvirioAttributeRecord(212, 1, 1, true),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(213, 1, 1, true),
		    new WelvirioAttributeRecord(214, 1, 1, true),
		    new WelvirioAttributeRecord(215, 1, 1, true),
		    new WelvirioAttributeRecord(216, 1, 1, true),
		    new WelvirioAttributeRecord(217, 1, 1, true),
		    new WelvirioAttributeRecord(246, 1, 1, true),
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(146, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[30]. GOobGetAttrTable has no case for this object type, so the table is
        /// handed out as is and its flags change only where written here.
        /// </summary>
        internal static WelvirioAttributeRecord [] EdgeAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(156, 3, 1, false),
		    new WelvirioAttributeRecord(158, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(87, 1, 1, false),
		    new WelvirioAttributeRecord(157, 1, 1, false),
		    new WelvirioAttributeRecord(219, 1, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(179, 1, 1, false),
		    new WelvirioAttributeRecord(240, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// Shared by obAttrTable[9] and obAttrTable[10], so both object types see one record, 66
        /// with data type 3, which contributes no browse entries.
        /// </summary>
        internal static WelvirioAttributeRecord [] GroupAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(66, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[13], the largest table. Many of its records also appear in ScreenAttrTable,
        /// and the run 173 to 184 closes several other tables as well; each copy is separate, so a
        /// change to a shared attribute must be made in every table that lists it.
        /// </summary>
        internal static WelvirioAttributeRecord [] ViewportAttrTable 
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(39, 1, 1, false),
		    new WelvirioAttributeRecord(27, 1, 1, false),
		    new WelvirioAttributeRecord(23, 1, 1, false),
		    new WelvirioAttributeRecord(66, 3, 1, false),
		    new WelvirioAttributeRecord(89, 3, 1, false),
		    new WelvirioAttributeRecord(90, 3, 1, false),
		    new WelvirioAttributeRecord(91, 3, 1, false),
		    new WelvirioAttributeRecord(169, 3, 1, false),
		    new WelvirioAttributeRecord(116, 3, 1, false),
		    new WelvirioAttributeRecord(117, 3, 1, false),
		    new WelvirioAttributeRecord(102, 3, 1, false),
		    new WelvirioAttributeRecord(149, 3, 1, false),
		    new WelvirioAttributeRecord(130, 3, 1, false),
		    new WelvirioAttributeRecord(137, 3, 1, false),
		    new WelvirioAttributeRecord(139, 1, 1, true),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(243, 3, 1, false),
		    new WelvirioAttributeRecord(92, 1, 1, true),
		    new WelvirioAttributeRecord(93, 1, 1, false),
		    new WelvirioAttributeRecord(111, 1, 1, false),
		    new WelvirioAttributeRecord(112, 1, 1, true),
		    new WelvirioAttributeRecord(94, 1, 1, true),
		    new WelvirioAttributeRecord(99, 1, 1, false),
		    new WelvirioAttributeRecord(100, 1, 1, false),
		    new WelvirioAttributeRecord(255, 2, 1, false),
		    new WelvirioAttributeRecord(96, 1, 1, false),
		    new WelvirioAttributeRecord(97, 1, 1, false),
		    new WelvirioAttributeRecord(134, 3, 1, false),
		    new WelvirioAttributeRecord(98, 1, 1, false),
		    new WelvirioAttributeRecord(136, 3, 1, false),
		    new WelvirioAttributeRecord(95, 1, 1, false),
		    new WelvirioAttributeRecord(135, 3, 1, false),
		    new WelvirioAttributeRecord(33, 1, 1, false),
		    new WelvirioAttributeRecord(101, 1, 1, false),
		    new WelvirioAttributeRecord(280, 1, 1, false),
		    new WelvirioAttributeRecord(113, 3, 1, false),
		    new WelvirioAttributeRecord(127, 2, 1, false),
		    new WelvirioAttributeRecord(114, 3, 1, false),
		    new WelvirioAttributeRecord(115, 1, 1, false),
		    new WelvirioAttributeRecord(396, 1, 1, false),
		    new WelvirioAttributeRecord(3, 1, 1, false),
		    new WelvirioAttributeRecord(133, 2, 1, false),
		    new WelvirioAttributeRecord(140, 3, 1, false),
		    new WelvirioAttributeRecord(141, 3, 1, false),
		    new WelvirioAttributeRecord(143, 10, 1, false),
		    new WelvirioAttributeRecord(144, 10, 1, false),
		    new WelvirioAttributeRecord(147, 2, 1, false),
		    new WelvirioAttributeRecord(196, 3, 1, false),
		    new WelvirioAttributeRecord(197, 3, 1, false),
		    new WelvirioAttributeRecord(191, 3, 1, false),
		    new WelvirioAttributeRecord(386, 3, 1, false),
		    new WelvirioAttributeRecord(199, 3, 1, false),
		    new WelvirioAttributeRecord(192, 1, 1, false),
		    new WelvirioAttributeRecord(193, 1, 1, false),
		    new WelvirioAttributeRecord(194, 1, 1, false),
		    new WelvirioAttributeRecord(195, 3, 1, false),
		    new WelvirioAttributeRecord(200, 3, 1, false),
		    new WelvirioAttributeRecord(201, 1, 1, true),
		    new WelvirioAttributeRecord(241, 1, 1, true),
		    new WelvirioAttributeRecord(387, 1, 1, false),
		    new WelvirioAttributeRecord(218, 1, 1, false),
		    new WelvirioAttributeRecord(225, 1, 1, false),
		    new WelvirioAttributeRecord(395, 3, 1, false),
		    new WelvirioAttributeRecord(265, 3, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(179, 1, 1, false),
		    new WelvirioAttributeRecord(240, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[34]. Every record has browse false, so obGetBrowseAttrList adds nothing from
        /// this table.
        /// </summary>
        internal static WelvirioAttributeRecord [] LightAttrTable
													= new WelvirioAttributeRecord[]
		{
	 	    new WelvirioAttributeRecord(92, 1, 1, false),
	 	    new WelvirioAttributeRecord(93, 1, 1, false),
	 	    new WelvirioAttributeRecord(111, 1, 1, false),
	 	    new WelvirioAttributeRecord(112, 1, 1, false),
	 	    new WelvirioAttributeRecord(94, 1, 1, false),
	 	    new WelvirioAttributeRecord(114, 3, 1, false),
	 	    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[11]. Only record 139 is browsable, and it has data type 1, so it is the
        /// single entry this table contributes to a browse list.
        /// </summary>
        internal static WelvirioAttributeRecord [] ScreenAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(89, 3, 1, false),
		    new WelvirioAttributeRecord(90, 3, 1, false),
		    new WelvirioAttributeRecord(91, 3, 1, false),
		    new WelvirioAttributeRecord(169, 3, 1, false),
		    new WelvirioAttributeRecord(116, 3, 1, false),
		    new WelvirioAttributeRecord(117, 3, 1, false),
		    new WelvirioAttributeRecord(102, 3, 1, false),
		    new WelvirioAttributeRecord(149, 3, 1, false),
		    new WelvirioAttributeRecord(130, 3, 1, false),
		    new WelvirioAttributeRecord(137, 3, 1, false),
		    new WelvirioAttributeRecord(139, 1, 1, true),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(243, 3, 1, false),
		    new WelvirioAttributeRecord(96, 1, 1, false),
		    new WelvirioAttributeRecord(97, 1, 1, false),
		    new WelvirioAttributeRecord(134, 3, 1, false),
		    new WelvirioAttributeRecord(98, 1, 1, false),
		    new WelvirioAttributeRecord(136, 3, 1, false),
		    new WelvirioAttributeRecord(95, 1, 1, false),
		    new WelvirioAttributeRecord(135, 3, 1, false),
		    new WelvirioAttributeRecord(33, 1, 1, false),
		    new WelvirioAttributeRecord(101, 1, 1, false),
		    new WelvirioAttributeRecord(280, 1, 1, false),
		    new WelvirioAttributeRecord(99, 1, 1, false),
		    new WelvirioAttributeRecord(100, 1, 1, false),
		    new WelvirioAttributeRecord(255, 2, 1, false),
		    new WelvirioAttributeRecord(133, 2, 1, false),
		    new WelvirioAttributeRecord(140, 3, 1, false),
		    new WelvirioAttributeRecord(141, 3, 1, false),
		    new WelvirioAttributeRecord(143, 10, 1, false),
		    new WelvirioAttributeRecord(144, 10, 1, false),
		    new WelvirioAttributeRecord(151, 10, 1, false),
		    new WelvirioAttributeRecord(148, 1, 1, false),
		    new WelvirioAttributeRecord(147, 2, 1, false),
		    new WelvirioAttributeRecord(196, 3, 1, false),
		    new WelvirioAttributeRecord(197, 3, 1, false),
		    new WelvirioAttributeRecord(202, 3, 1, false),
		    new WelvirioAttributeRecord(203, 3, 1, false),
		    new WelvirioAttributeRecord(204, 3, 1, false),
		    new WelvirioAttributeRecord(205, 3, 1, false),
		    new WelvirioAttributeRecord(206, 3, 1, false),
		    new WelvirioAttributeRecord(207, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[12]. Its only record, 147, has data type 2, so obGetParentAttrType and
        /// obGetBrowseAttrList find nothing in it.
        /// </summary>
        internal static WelvirioAttributeRecord [] ConnectionAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(147, 2, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[22]. All records are hidden; the same types, in the same order, also sit
        /// inside ScreenAttrTable and ViewportAttrTable.
        /// </summary>
        internal static WelvirioAttributeRecord [] ColortableAttrTable 
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(96, 1, 1, false),
		    new WelvirioAttributeRecord(97, 1, 1, false),
		    new WelvirioAttributeRecord(134, 3, 1, false),
		    new WelvirioAttributeRecord(98, 1, 1, false),
		    new WelvirioAttributeRecord(136, 3, 1, false),
		    new WelvirioAttributeRecord(95, 1, 1, false),
		    new WelvirioAttributeRecord(135, 3, 1, false),
		    new WelvirioAttributeRecord(33, 1, 1, false),
		    new WelvirioAttributeRecord(101, 1, 1, false),
		    new WelvirioAttributeRecord(280, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[16]. Three hidden data type 1 records; GOobGetAttrTable returns the table
        /// unchanged.
        /// </summary>
        internal static WelvirioAttributeRecord [] FonttableAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(120, 1, 1, false),
		    new WelvirioAttributeRecord(121, 1, 1, false),
		    new WelvirioAttributeRecord(122, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[27]. The first five records are browsable and 227 and 226 are hidden.
        /// </summary>
        internal static WelvirioAttributeRecord [] FontAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(104, 1, 1, true),
		    new WelvirioAttributeRecord(188, 1, 1, true),
		    new WelvirioAttributeRecord(189, 1, 1, true),
		    new WelvirioAttributeRecord(190, 1, 1, true),
		    new WelvirioAttributeRecord(105, 1, 1, true),
		    new WelvirioAttributeRecord(227, 1, 1, false),
		    new WelvirioAttributeRecord(226, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[32]. Here 173 to 183 and 240 are browsable, while the tables that embed the
        /// same run keep them hidden; record 184, which those tables add, is absent here.
        /// </summary>
        internal static WelvirioAttributeRecord [] RenderingAttrAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(173, 1, 1, true),
		    new WelvirioAttributeRecord(174, 1, 1, true),
		    new WelvirioAttributeRecord(175, 1, 1, true),
		    new WelvirioAttributeRecord(176, 1, 1, true),
		    new WelvirioAttributeRecord(177, 1, 1, true),
		    new WelvirioAttributeRecord(178, 1, 1, true),
		    new WelvirioAttributeRecord(179, 1, 1, true),
		    new WelvirioAttributeRecord(240, 1, 1, true),
		    new WelvirioAttributeRecord(180, 1, 1, true),
		    new WelvirioAttributeRecord(181, 1, 1, true),
		    new WelvirioAttributeRecord(182, 1, 1, true),
		    new WelvirioAttributeRecord(183, 1, 1, true),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[33]. Records 187 and 237 are the only hidden ones; TextAttrTable carries the
        /// same eleven types with every flag off.
        /// </summary>
        internal static WelvirioAttributeRecord [] BoxAttrAttrTable = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(186, 1, 1, true),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(187, 1, 1, false),
		    new WelvirioAttributeRecord(237, 1, 1, false),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(271, 1, 1, true),
		    new WelvirioAttributeRecord(270, 1, 1, true),
		    new WelvirioAttributeRecord(269, 1, 1, true),
		    new WelvirioAttributeRecord(32, 1, 1, true),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[40]. obHasSpecAttribute always checks against this table for object_type 40,
        /// even for a line whose WelvirioLineAttr.type is 0 and which GOobGetAttrTable shows with
        /// LineOnlyAttrTable.
        /// </summary>
        internal static WelvirioAttributeRecord [] LineAttrTable = new WelvirioAttributeRecord[]
         {
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(32, 1, 1, true),
		    new WelvirioAttributeRecord(269, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(371, 1, 1, true),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(325, 3, 1, false),
		    new WelvirioAttributeRecord(326, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// Not in obAttrTable; only GOobGetAttrTable returns it, for object_type 40 with
        /// WelvirioLineAttr.type 0. Each of its five records is also in LineAttrTable with the same
        /// data type, so existence checks made against LineAttrTable agree with it.
        /// </summary>
        internal static WelvirioAttributeRecord [] LineOnlyAttrTable
													= new WelvirioAttributeRecord[]
		{
	 	    new WelvirioAttributeRecord(34, 1, 1, true),
	 	    new WelvirioAttributeRecord(37, 1, 1, true),
	 	    new WelvirioAttributeRecord(38, 1, 1, true),
	 	    new WelvirioAttributeRecord(371, 1, 1, true),
	 	    new WelvirioAttributeRecord(242, 3, 1, false),
	 	    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[15]. Records 29, 30 and 31 get their flags from GOSetAttrTableNumPoints on
        /// every browse request for text, so the values written here only hold until the first one;
        /// 28 is absent, so its rule never applies.
        /// </summary>
        internal static WelvirioAttributeRecord [] TextAttrTable = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(40, 1, 1, true),
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, false),
		    new WelvirioAttributeRecord(31, 1, 1, false),
		    new WelvirioAttributeRecord(235, 1, 1, true),
		    new WelvirioAttributeRecord(41, 1, 1, true),
		    new WelvirioAttributeRecord(42, 1, 1, true),
		    new WelvirioAttributeRecord(170, 1, 1, true),
		    new WelvirioAttributeRecord(44, 1, 1, true),
		    new WelvirioAttributeRecord(43, 1, 1, true),
		    new WelvirioAttributeRecord(46, 1, 1, false),
		    new WelvirioAttributeRecord(47, 1, 1, false),
		    new WelvirioAttributeRecord(24, 3, 1, false),
		    new WelvirioAttributeRecord(45, 3, 1, false),
		    new WelvirioAttributeRecord(110, 1, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
		    new WelvirioAttributeRecord(185, 1, 1, false),
		    new WelvirioAttributeRecord(186, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, false),
		    new WelvirioAttributeRecord(34, 1, 1, false),
		    new WelvirioAttributeRecord(237, 1, 1, false),
		    new WelvirioAttributeRecord(187, 1, 1, false),
		    new WelvirioAttributeRecord(37, 1, 1, false),
		    new WelvirioAttributeRecord(38, 1, 1, false),
		    new WelvirioAttributeRecord(271, 1, 1, false),
		    new WelvirioAttributeRecord(270, 1, 1, false),
		    new WelvirioAttributeRecord(269, 1, 1, false),
		    new WelvirioAttributeRecord(32, 1, 1, false),
		    new WelvirioAttributeRecord(337, 1, 1, false),
		    new WelvirioAttributeRecord(338, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[18]. GOobGetAttrTable has no case for this object type, so these flags are
        /// used unchanged; none of the point records 28 to 31 is listed.
        /// </summary>
        internal static WelvirioAttributeRecord [] ArcAttrTable = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(48, 1, 1, true),
		    new WelvirioAttributeRecord(58, 1, 1, true),
		    new WelvirioAttributeRecord(49, 1, 1, true),
		    new WelvirioAttributeRecord(272, 1, 1, true),
		    new WelvirioAttributeRecord(50, 1, 1, true),
		    new WelvirioAttributeRecord(51, 1, 1, true),
		    new WelvirioAttributeRecord(279, 1, 1, true),
		    new WelvirioAttributeRecord(61, 1, 1, false),
		    new WelvirioAttributeRecord(59, 1, 1, true),
		    new WelvirioAttributeRecord(32, 1, 1, true),
		    new WelvirioAttributeRecord(36, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(67, 3, 1, false),
		    new WelvirioAttributeRecord(128, 3, 1, false),
		    new WelvirioAttributeRecord(238, 3, 1, false),
		    new WelvirioAttributeRecord(60, 1, 1, false),
		    new WelvirioAttributeRecord(164, 3, 1, false),
		    new WelvirioAttributeRecord(219, 1, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(179, 1, 1, false),
		    new WelvirioAttributeRecord(240, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[37]. Records 29, 30 and 31 are browsable as written, since no rule adjusts
        /// them for this object type.
        /// </summary>
        internal static WelvirioAttributeRecord [] RoundedAttrTable
		                                            = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(31, 1, 1, true),
		    new WelvirioAttributeRecord(275, 1, 1, true),
		    new WelvirioAttributeRecord(276, 1, 1, true),
		    new WelvirioAttributeRecord(279, 1, 1, true),
		    new WelvirioAttributeRecord(278, 1, 1, false),
		    new WelvirioAttributeRecord(277, 3, 1, false),
		    new WelvirioAttributeRecord(32, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(67, 3, 1, false),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(60, 1, 1, false),
		    new WelvirioAttributeRecord(219, 1, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(179, 1, 1, false),
		    new WelvirioAttributeRecord(240, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[19]. The trailing comma after the closing record is allowed by C# array
        /// initializers and adds no element.
        /// </summary>
        internal static WelvirioAttributeRecord [] ParallelogramAttrTable
		                                            = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(32, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(67, 3, 1, false),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(60, 1, 1, false),
		    new WelvirioAttributeRecord(283, 3, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(179, 1, 1, false),
		    new WelvirioAttributeRecord(240, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false),
		};

        /// <summary>
        /// obAttrTable[31]. Record 87 also appears in EdgeAttrTable and FrameAttrTable, each copy
        /// with data type 1 and its own flag.
        /// </summary>
        internal static WelvirioAttributeRecord [] SplineAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(220, 1, 1, true),
		    new WelvirioAttributeRecord(279, 1, 1, true),
		    new WelvirioAttributeRecord(171, 1, 1, false),
		    new WelvirioAttributeRecord(87, 1, 1, false),
		    new WelvirioAttributeRecord(32, 1, 1, true),
		    new WelvirioAttributeRecord(36, 1, 1, true),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(67, 3, 1, false),
		    new WelvirioAttributeRecord(128, 3, 1, false),
		    new WelvirioAttributeRecord(238, 3, 1, false),
		    new WelvirioAttributeRecord(60, 1, 1, false),
		    new WelvirioAttributeRecord(219, 1, 1, false),
		    new WelvirioAttributeRecord(173, 1, 1, false),
		    new WelvirioAttributeRecord(174, 1, 1, false),
		    new WelvirioAttributeRecord(175, 1, 1, false),
		    new WelvirioAttributeRecord(176, 1, 1, false),
		    new WelvirioAttributeRecord(177, 1, 1, false),
		    new WelvirioAttributeRecord(178, 1, 1, false),
		    new WelvirioAttributeRecord(179, 1, 1, false),
		    new WelvirioAttributeRecord(240, 1, 1, false),
		    new WelvirioAttributeRecord(180, 1, 1, false),
		    new WelvirioAttributeRecord(181, 1, 1, false),
		    new WelvirioAttributeRecord(182, 1, 1, false),
		    new WelvirioAttributeRecord(183, 1, 1, false),
		    new WelvirioAttributeRecord(184, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[26]. Two data type 3 records and two data type 1 records, all hidden, so
        /// nothing from it reaches the browse list.
        /// </summary>
        internal static WelvirioAttributeRecord [] FrameAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(86, 3, 1, false),
		    new WelvirioAttributeRecord(85, 3, 1, false),
		    new WelvirioAttributeRecord(87, 1, 1, false),
		    new WelvirioAttributeRecord(88, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[20]. Records 29 to 31, 54 and 55 are browsable and untouched by
        /// GOobGetAttrTable, which has no case for this object type.
        /// </summary>
        internal static WelvirioAttributeRecord [] SmultAttrTable = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(31, 1, 1, true),
		    new WelvirioAttributeRecord(54, 1, 1, true),
		    new WelvirioAttributeRecord(55, 1, 1, true),
		    new WelvirioAttributeRecord(56, 1, 1, false),
		    new WelvirioAttributeRecord(66, 3, 1, false),
		    new WelvirioAttributeRecord(109, 3, 1, false),
		    new WelvirioAttributeRecord(142, 1, 1, false),
		    new WelvirioAttributeRecord(108, 3, 1, false),
		    new WelvirioAttributeRecord(261, 1, 1, false),
		    new WelvirioAttributeRecord(150, 3, 1, false),
		    new WelvirioAttributeRecord(395, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[21]. Record 129 is browsable here; in AxisAttrTable the same type is
        /// switched by graph_use, but that rule only ever writes AxisAttrTable.
        /// </summary>
        internal static WelvirioAttributeRecord [] PmultAttrTable = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(71, 1, 1, false),
		    new WelvirioAttributeRecord(72, 3, 1, false),
		    new WelvirioAttributeRecord(73, 3, 1, false),
		    new WelvirioAttributeRecord(74, 3, 1, false),
		    new WelvirioAttributeRecord(75, 3, 1, false),
		    new WelvirioAttributeRecord(123, 1, 1, false),
		    new WelvirioAttributeRecord(76, 3, 1, false),
		    new WelvirioAttributeRecord(106, 3, 1, false),
		    new WelvirioAttributeRecord(107, 3, 1, false),
		    new WelvirioAttributeRecord(261, 1, 1, false),
		    new WelvirioAttributeRecord(103, 1, 1, true),
		    new WelvirioAttributeRecord(108, 3, 1, false),
		    new WelvirioAttributeRecord(52, 1, 1, false),
		    new WelvirioAttributeRecord(53, 1, 1, true),
		    new WelvirioAttributeRecord(81, 1, 1, true),
		    new WelvirioAttributeRecord(56, 1, 1, false),
		    new WelvirioAttributeRecord(82, 1, 1, false),
		    new WelvirioAttributeRecord(129, 1, 1, true),
		    new WelvirioAttributeRecord(66, 3, 1, false),
		    new WelvirioAttributeRecord(142, 1, 1, false),
		    new WelvirioAttributeRecord(150, 3, 1, false),
		    new WelvirioAttributeRecord(161, 1, 1, false),
		    new WelvirioAttributeRecord(162, 1, 1, true),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[24]. Record 60 is browsable here, while ArcAttrTable, SplineAttrTable and
        /// others list it hidden; each table's flag is independent.
        /// </summary>
        internal static WelvirioAttributeRecord [] PolylineAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(71, 1, 1, false),
		    new WelvirioAttributeRecord(77, 1, 1, true),
		    new WelvirioAttributeRecord(124, 1, 1, true),
		    new WelvirioAttributeRecord(125, 1, 1, true),
		    new WelvirioAttributeRecord(126, 1, 1, true),
		    new WelvirioAttributeRecord(52, 1, 1, false),
		    new WelvirioAttributeRecord(53, 1, 1, true),
		    new WelvirioAttributeRecord(108, 3, 1, false),
		    new WelvirioAttributeRecord(76, 3, 1, false),
		    new WelvirioAttributeRecord(107, 3, 1, false),
		    new WelvirioAttributeRecord(60, 1, 1, true),
		    new WelvirioAttributeRecord(78, 1, 1, true),
		    new WelvirioAttributeRecord(129, 1, 1, true),
		    new WelvirioAttributeRecord(142, 1, 1, false),
		    new WelvirioAttributeRecord(32, 1, 1, false),
		    new WelvirioAttributeRecord(36, 1, 1, false),
		    new WelvirioAttributeRecord(34, 1, 1, false),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, false),
		    new WelvirioAttributeRecord(37, 1, 1, false),
		    new WelvirioAttributeRecord(38, 1, 1, false),
		    new WelvirioAttributeRecord(67, 3, 1, false),
		    new WelvirioAttributeRecord(128, 3, 1, false),
		    new WelvirioAttributeRecord(238, 3, 1, false),
		    new WelvirioAttributeRecord(161, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[25]. Like SmultAttrTable it lists 29 to 31, 54 and 55 as browsable, and no
        /// rule here rewrites them.
        /// </summary>
        internal static WelvirioAttributeRecord [] PolysurfaceAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(77, 1, 1, true),
		    new WelvirioAttributeRecord(124, 1, 1, true),
		    new WelvirioAttributeRecord(78, 1, 1, true),
		    new WelvirioAttributeRecord(60, 1, 1, true),
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(31, 1, 1, true),
		    new WelvirioAttributeRecord(54, 1, 1, true),
		    new WelvirioAttributeRecord(55, 1, 1, true),
		    new WelvirioAttributeRecord(142, 1, 1, false),
		    new WelvirioAttributeRecord(32, 1, 1, false),
		    new WelvirioAttributeRecord(36, 1, 1, false),
		    new WelvirioAttributeRecord(34, 1, 1, false),
		    new WelvirioAttributeRecord(236, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, false),
		    new WelvirioAttributeRecord(37, 1, 1, false),
		    new WelvirioAttributeRecord(38, 1, 1, false),
		    new WelvirioAttributeRecord(67, 3, 1, false),
		    new WelvirioAttributeRecord(66, 3, 1, false),
		    new WelvirioAttributeRecord(108, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[6]. obSetGenAttribute accepts a new xform only when its object_type is 6,
        /// the slot of this table, and obGetParentAttrType reports such an object as type 2 when
        /// special_attrs_only is false.
        /// </summary>
        internal static WelvirioAttributeRecord [] XformAttrTable = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(62, 1, 1, false),
		    new WelvirioAttributeRecord(63, 1, 1, false),
		    new WelvirioAttributeRecord(64, 1, 1, false),
		    new WelvirioAttributeRecord(65, 1, 1, false),
		    new WelvirioAttributeRecord(118, 1, 1, false),
		    new WelvirioAttributeRecord(119, 1, 1, false),
		    new WelvirioAttributeRecord(264, 1, 1, false),
		    new WelvirioAttributeRecord(132, 3, 1, false),
		    new WelvirioAttributeRecord(146, 1, 1, false),
		    new WelvirioAttributeRecord(224, 1, 1, false),
		    new WelvirioAttributeRecord(258, 2, 1, false),
		    new WelvirioAttributeRecord(260, 3, 1, false),
		    new WelvirioAttributeRecord(263, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[1]. GOobGetAttrTable rewrites the flags of 28, 29 and 30 for browsed
        /// references of WelvirioReference.type 1 or 3; other references are shown with
        /// ContainerAttrTable.
        /// </summary>
        internal static WelvirioAttributeRecord [] ReferenceAttrTable
		                                            = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(56, 1, 1, true),
		    new WelvirioAttributeRecord(57, 1, 1, false),
		    new WelvirioAttributeRecord(28, 1, 1, true),
		    new WelvirioAttributeRecord(29, 1, 1, false),
		    new WelvirioAttributeRecord(30, 1, 1, false),
		    new WelvirioAttributeRecord(154, 3, 1, false),
		    new WelvirioAttributeRecord(159, 1, 1, true),
		    new WelvirioAttributeRecord(232, 1, 1, false),
		    new WelvirioAttributeRecord(230, 1, 1, true),
		    new WelvirioAttributeRecord(160, 1, 1, true),
		    new WelvirioAttributeRecord(162, 1, 1, true),
		    new WelvirioAttributeRecord(233, 1, 1, false),
		    new WelvirioAttributeRecord(108, 3, 1, false),
		    new WelvirioAttributeRecord(247, 3, 1, false),
		    new WelvirioAttributeRecord(274, 3, 1, false),
		    new WelvirioAttributeRecord(395, 3, 1, false),
		    new WelvirioAttributeRecord(231, 1, 1, true),
		    new WelvirioAttributeRecord(142, 1, 1, false),
		    new WelvirioAttributeRecord(163, 1, 1, false),
		    new WelvirioAttributeRecord(223, 1, 1, true),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// Not in obAttrTable; returned by GOobGetAttrTable for a reference whose type is neither 1
        /// nor 3. Every record is also in ReferenceAttrTable with the same data type, which keeps
        /// it consistent with obHasSpecAttribute, but its flags are its own: fewer records are
        /// browsable and 29 and 30 are absent.
        /// </summary>
        internal static WelvirioAttributeRecord [] ContainerAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(56, 1, 1, true),
		    new WelvirioAttributeRecord(57, 1, 1, false),
		    new WelvirioAttributeRecord(28, 1, 1, true),
		    new WelvirioAttributeRecord(154, 3, 1, false),
		    new WelvirioAttributeRecord(159, 1, 1, false),
		    new WelvirioAttributeRecord(230, 1, 1, false),
		    new WelvirioAttributeRecord(160, 1, 1, false),
		    new WelvirioAttributeRecord(162, 1, 1, true),
		    new WelvirioAttributeRecord(233, 1, 1, false),
		    new WelvirioAttributeRecord(108, 3, 1, false),
		    new WelvirioAttributeRecord(247, 3, 1, false),
		    new WelvirioAttributeRecord(231, 1, 1, false),
		    new WelvirioAttributeRecord(142, 1, 1, false),
		    new WelvirioAttributeRecord(163, 1, 1, false),
		    new WelvirioAttributeRecord(223, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[17]. Two data type 2 records, one data type 3 and one data type 1, all
        /// hidden.
        /// </summary>
        internal static WelvirioAttributeRecord [] ResRefAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(165, 2, 1, false),
		    new WelvirioAttributeRecord(166, 2, 1, false),
		    new WelvirioAttributeRecord(167, 3, 1, false),
		    new WelvirioAttributeRecord(168, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[23]. Record 69 is browsable but has data type 2, so obGetBrowseAttrList
        /// skips it; 70, 68, 129 and 245 are the entries it lists.
        /// </summary>
        internal static WelvirioAttributeRecord [] HistoryAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(70, 1, 1, true),
		    new WelvirioAttributeRecord(79, 1, 1, false),
		    new WelvirioAttributeRecord(80, 1, 1, false),
		    new WelvirioAttributeRecord(81, 1, 1, false),
		    new WelvirioAttributeRecord(69, 2, 1, true),
		    new WelvirioAttributeRecord(68, 1, 1, true),
		    new WelvirioAttributeRecord(83, 1, 1, false),
		    new WelvirioAttributeRecord(84, 1, 1, false),
		    new WelvirioAttributeRecord(129, 1, 1, true),
		    new WelvirioAttributeRecord(245, 1, 1, true),
		    new WelvirioAttributeRecord(155, 3, 1, false),
		    new WelvirioAttributeRecord(239, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[38]. Every ChartAreaAttrTable record appears here with the same data type
        /// and flag; the additions are 285, 291, 297, 298 and 390 to 392.
        /// </summary>
        internal static WelvirioAttributeRecord [] ChartAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(285, 1, 1, true),
		    new WelvirioAttributeRecord(291, 1, 1, true),
		    new WelvirioAttributeRecord(297, 1, 1, true),
		    new WelvirioAttributeRecord(298, 1, 1, true),
		    new WelvirioAttributeRecord(390, 1, 1, true),
		    new WelvirioAttributeRecord(391, 1, 1, false),
		    new WelvirioAttributeRecord(392, 1, 1, false),
		    new WelvirioAttributeRecord(287, 1, 1, true),
		    new WelvirioAttributeRecord(292, 1, 1, true),
		    new WelvirioAttributeRecord(284, 1, 1, true),
		    new WelvirioAttributeRecord(286, 1, 1, true),
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(293, 1, 1, true),
		    new WelvirioAttributeRecord(294, 1, 1, true),
		    new WelvirioAttributeRecord(295, 1, 1, true),
		    new WelvirioAttributeRecord(296, 1, 1, true),
		    new WelvirioAttributeRecord(312, 1, 1, true),
		    new WelvirioAttributeRecord(313, 1, 1, true),
		    new WelvirioAttributeRecord(303, 1, 1, true),
		    new WelvirioAttributeRecord(304, 1, 1, true),
		    new WelvirioAttributeRecord(305, 1, 1, true),
		    new WelvirioAttributeRecord(359, 1, 1, true),
		    new WelvirioAttributeRecord(331, 1, 1, true),
		    new WelvirioAttributeRecord(311, 3, 1, false),
		    new WelvirioAttributeRecord(348, 1, 1, false),
		    new WelvirioAttributeRecord(306, 1, 1, false),
		    new WelvirioAttributeRecord(307, 1, 1, false),
		    new WelvirioAttributeRecord(308, 1, 1, false),
		    new WelvirioAttributeRecord(309, 1, 1, false),
		    new WelvirioAttributeRecord(354, 1, 1, false),
		    new WelvirioAttributeRecord(355, 1, 1, false),
		    new WelvirioAttributeRecord(393, 1, 1, false),
		    new WelvirioAttributeRecord(328, 1, 1, true),
		    new WelvirioAttributeRecord(316, 1, 1, true),
		    new WelvirioAttributeRecord(367, 1, 1, false),
		    new WelvirioAttributeRecord(368, 1, 1, false),
		    new WelvirioAttributeRecord(363, 1, 1, false),
		    new WelvirioAttributeRecord(362, 1, 1, false),
		    new WelvirioAttributeRecord(369, 1, 1, false),
		    new WelvirioAttributeRecord(370, 1, 1, false),
		    new WelvirioAttributeRecord(365, 1, 1, false),
		    new WelvirioAttributeRecord(364, 1, 1, false),
		    new WelvirioAttributeRecord(350, 1, 1, false),
		    new WelvirioAttributeRecord(351, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, false),
		    new WelvirioAttributeRecord(34, 1, 1, false),
		    new WelvirioAttributeRecord(32, 1, 1, false),
		    new WelvirioAttributeRecord(37, 1, 1, false),
		    new WelvirioAttributeRecord(38, 1, 1, false),
		    new WelvirioAttributeRecord(288, 10, 1, false),
		    new WelvirioAttributeRecord(289, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[44]. A point whose parent has this object type is shown by GOobGetAttrTable
        /// with PointAttrTable and num_points 0.
        /// </summary>
        internal static WelvirioAttributeRecord [] ChartAreaAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(287, 1, 1, true),
		    new WelvirioAttributeRecord(292, 1, 1, true),
		    new WelvirioAttributeRecord(284, 1, 1, true),
		    new WelvirioAttributeRecord(286, 1, 1, true),
		    new WelvirioAttributeRecord(293, 1, 1, true),
		    new WelvirioAttributeRecord(294, 1, 1, true),
		    new WelvirioAttributeRecord(295, 1, 1, true),
		    new WelvirioAttributeRecord(296, 1, 1, true),
		    new WelvirioAttributeRecord(312, 1, 1, true),
		    new WelvirioAttributeRecord(313, 1, 1, true),
		    new WelvirioAttributeRecord(303, 1, 1, true),
		    new WelvirioAttributeRecord(304, 1, 1, true),
		    new WelvirioAttributeRecord(305, 1, 1, true),
		    new WelvirioAttributeRecord(359, 1, 1, true),
		    new WelvirioAttributeRecord(331, 1, 1, true),
		    new WelvirioAttributeRecord(311, 3, 1, false),
		    new WelvirioAttributeRecord(348, 1, 1, false),
		    new WelvirioAttributeRecord(306, 1, 1, false),
		    new WelvirioAttributeRecord(307, 1, 1, false),
		    new WelvirioAttributeRecord(308, 1, 1, false),
		    new WelvirioAttributeRecord(309, 1, 1, false),
		    new WelvirioAttributeRecord(354, 1, 1, false),
		    new WelvirioAttributeRecord(355, 1, 1, false),
		    new WelvirioAttributeRecord(393, 1, 1, false),
		    new WelvirioAttributeRecord(328, 1, 1, true),
		    new WelvirioAttributeRecord(316, 1, 1, true),
		    new WelvirioAttributeRecord(367, 1, 1, false),
		    new WelvirioAttributeRecord(368, 1, 1, false),
		    new WelvirioAttributeRecord(363, 1, 1, false),
		    new WelvirioAttributeRecord(362, 1, 1, false),
		    new WelvirioAttributeRecord(369, 1, 1, false),
		    new WelvirioAttributeRecord(370, 1, 1, false),
		    new WelvirioAttributeRecord(365, 1, 1, false),
		    new WelvirioAttributeRecord(364, 1, 1, false),
		    new WelvirioAttributeRecord(350, 1, 1, false),
		    new WelvirioAttributeRecord(351, 1, 1, false),
		    new WelvirioAttributeRecord(35, 1, 1, false),
		    new WelvirioAttributeRecord(34, 1, 1, false),
		    new WelvirioAttributeRecord(32, 1, 1, false),
		    new WelvirioAttributeRecord(37, 1, 1, false),
		    new WelvirioAttributeRecord(38, 1, 1, false),
		    new WelvirioAttributeRecord(288, 10, 1, false),
		    new WelvirioAttributeRecord(289, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[39]. Record 330 is the only record with data type 4.
        /// </summary>
        internal static WelvirioAttributeRecord [] DataGroupAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(322, 1, 1, true),
		    new WelvirioAttributeRecord(323, 1, 1, true),
		    new WelvirioAttributeRecord(324, 1, 1, true),
		    new WelvirioAttributeRecord(385, 1, 1, true),
		    new WelvirioAttributeRecord(364, 1, 1, true),
		    new WelvirioAttributeRecord(365, 1, 1, true),
		    new WelvirioAttributeRecord(388, 1, 1, true),
		    new WelvirioAttributeRecord(389, 1, 1, true),
		    new WelvirioAttributeRecord(321, 1, 1, true),
		    new WelvirioAttributeRecord(327, 1, 1, false),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(371, 1, 1, true),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(27, 1, 1, false),
		    new WelvirioAttributeRecord(329, 3, 1, false),
		    new WelvirioAttributeRecord(330, 4, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[42]. Shares 364, 365, 321 and 327 with DataGroupAttrTable; 366 is its own.
        /// </summary>
        internal static WelvirioAttributeRecord [] LevelLineAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(364, 1, 1, true),
		    new WelvirioAttributeRecord(365, 1, 1, true),
		    new WelvirioAttributeRecord(321, 1, 1, true),
		    new WelvirioAttributeRecord(366, 1, 1, true),
		    new WelvirioAttributeRecord(327, 1, 1, false),
		    new WelvirioAttributeRecord(34, 1, 1, true),
		    new WelvirioAttributeRecord(38, 1, 1, true),
		    new WelvirioAttributeRecord(37, 1, 1, true),
		    new WelvirioAttributeRecord(371, 1, 1, true),
		    new WelvirioAttributeRecord(242, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};
 
        /// <summary>
        /// obAttrTable[43]. Text under a parent of this object type has records 29 to 31 hidden by
        /// GOobGetAttrTable.
        /// </summary>
        internal static WelvirioAttributeRecord [] LegendAttrTable
		                                            = new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(372, 1, 1, true),
		    new WelvirioAttributeRecord(373, 1, 1, true),
		    new WelvirioAttributeRecord(374, 1, 1, true),
		    new WelvirioAttributeRecord(378, 1, 1, true),
		    new WelvirioAttributeRecord(379, 1, 1, true),
		    new WelvirioAttributeRecord(375, 1, 1, true),
		    new WelvirioAttributeRecord(376, 1, 1, true),
		    new WelvirioAttributeRecord(377, 1, 1, true),
		    new WelvirioAttributeRecord(397, 1, 1, false),
		    new WelvirioAttributeRecord(398, 1, 1, false),
		    new WelvirioAttributeRecord(44, 1, 1, true),
		    new WelvirioAttributeRecord(380, 1, 1, true),
		    new WelvirioAttributeRecord(381, 1, 1, true),
		    new WelvirioAttributeRecord(382, 1, 1, true),
		    new WelvirioAttributeRecord(383, 1, 1, true),
		    new WelvirioAttributeRecord(384, 1, 1, true),
		    new WelvirioAttributeRecord(300, 1, 1, true),
		    new WelvirioAttributeRecord(293, 1, 1, true),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[41]. On each browse request GOaxGetAttrTable overwrites the flag of every
        /// data type 1 record here, so the literal flags only hold until the first such request.
        /// </summary>
        internal static WelvirioAttributeRecord [] AxisAttrTable
													= new WelvirioAttributeRecord[]
			{
		    new WelvirioAttributeRecord(29, 1, 1, true),
		    new WelvirioAttributeRecord(30, 1, 1, true),
		    new WelvirioAttributeRecord(299, 1, 1, true),
		    new WelvirioAttributeRecord(301, 1, 1, true),
		    new WelvirioAttributeRecord(302, 1, 1, true),
		    new WelvirioAttributeRecord(129, 1, 1, true),
		    new WelvirioAttributeRecord(314, 1, 1, true),
		    new WelvirioAttributeRecord(315, 1, 1, true),
		    new WelvirioAttributeRecord(317, 1, 1, true),
		    new WelvirioAttributeRecord(318, 1, 1, true),
		    new WelvirioAttributeRecord(319, 1, 1, false),
		    new WelvirioAttributeRecord(320, 1, 1, false),
		    new WelvirioAttributeRecord(321, 1, 1, true),
		    new WelvirioAttributeRecord(332, 1, 1, true),
		    new WelvirioAttributeRecord(333, 1, 1, true),
		    new WelvirioAttributeRecord(334, 1, 1, true),
		    new WelvirioAttributeRecord(335, 1, 1, true),
		    new WelvirioAttributeRecord(336, 1, 1, true),
		    new WelvirioAttributeRecord(337, 1, 1, true),
		    new WelvirioAttributeRecord(338, 1, 1, true),
		    new WelvirioAttributeRecord(339, 1, 1, false),
		    new WelvirioAttributeRecord(340, 1, 1, false),
		    new WelvirioAttributeRecord(341, 1, 1, true),
		    new WelvirioAttributeRecord(342, 1, 1, true),
		    new WelvirioAttributeRecord(343, 1, 1, true),
		    new WelvirioAttributeRecord(344, 1, 1, true),
		    new WelvirioAttributeRecord(345, 1, 1, false),
		    new WelvirioAttributeRecord(346, 1, 1, false),
		    new WelvirioAttributeRecord(347, 1, 1, true),
		    new WelvirioAttributeRecord(348, 1, 1, false),
		    new WelvirioAttributeRecord(349, 1, 1, false),
		    new WelvirioAttributeRecord(352, 1, 1, true),
		    new WelvirioAttributeRecord(353, 1, 1, true),
		    new WelvirioAttributeRecord(394, 1, 1, true),
		    new WelvirioAttributeRecord(310, 1, 1, true),
		    new WelvirioAttributeRecord(356, 1, 1, true),
		    new WelvirioAttributeRecord(360, 1, 1, true),
		    new WelvirioAttributeRecord(357, 1, 1, true),
		    new WelvirioAttributeRecord(361, 1, 1, true),
		    new WelvirioAttributeRecord(358, 1, 1, true),
		    new WelvirioAttributeRecord(359, 1, 1, true),
		    new WelvirioAttributeRecord(290, 10, 1, false),
		    new WelvirioAttributeRecord(326, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[2]. Removing 131, 248, 262 and 267 leaves the same eight types TagAttrTable
        /// lists, in another order.
        /// </summary>
        internal static WelvirioAttributeRecord [] DvAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(131, 3, 1, false),
		    new WelvirioAttributeRecord(248, 1, 1, false),
		    new WelvirioAttributeRecord(250, 2, 1, false),
		    new WelvirioAttributeRecord(222, 2, 1, false),
		    new WelvirioAttributeRecord(249, 2, 1, false),
		    new WelvirioAttributeRecord(273, 3, 1, false),
		    new WelvirioAttributeRecord(256, 3, 1, false),
		    new WelvirioAttributeRecord(251, 2, 1, false),
		    new WelvirioAttributeRecord(253, 1, 1, false),
		    new WelvirioAttributeRecord(252, 3, 1, false),
		    new WelvirioAttributeRecord(262, 1, 1, false),
		    new WelvirioAttributeRecord(267, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[36]. All eight records are also in DvAttrTable with the same data types.
        /// </summary>
        internal static WelvirioAttributeRecord [] TagAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(249, 2, 1, false),
		    new WelvirioAttributeRecord(256, 3, 1, false),
		    new WelvirioAttributeRecord(250, 2, 1, false),
		    new WelvirioAttributeRecord(222, 2, 1, false),
		    new WelvirioAttributeRecord(273, 3, 1, false),
		    new WelvirioAttributeRecord(251, 2, 1, false),
		    new WelvirioAttributeRecord(253, 1, 1, false),
		    new WelvirioAttributeRecord(252, 3, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[3], read for a WelvirioDataPoint's own special attributes. 145 and 259 are
        /// in the kept lists of obGetAttributeGen and obSetAttributeGen, so on those paths they are
        /// answered from this table; 131 and 254 are reached only with suppress_skip set.
        /// </summary>
        internal static WelvirioAttributeRecord [] DpAttrTable
													= new WelvirioAttributeRecord[]
		{
		    new WelvirioAttributeRecord(131, 3, 1, false),
		    new WelvirioAttributeRecord(254, 3, 1, false),
		    new WelvirioAttributeRecord(145, 1, 1, false),
		    new WelvirioAttributeRecord(259, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false)
		};

        /// <summary>
        /// obAttrTable[0], and the table obHasGenAttribute always scans. The routing split must
        /// agree with it: every type here is below 22 except 257, 399 and 400, and the last two are
        /// answered early by obHasAttribute and obGetAttributeGen.
        /// </summary>
        internal static WelvirioAttributeRecord [] GenericAttrTable
													= new WelvirioAttributeRecord[]
         {
		    new WelvirioAttributeRecord(1, 2, 1, false),
		    new WelvirioAttributeRecord(12, 3, 1, false),
		    new WelvirioAttributeRecord(4, 3, 1, false),
		    new WelvirioAttributeRecord(2, 1, 1, true),
		    new WelvirioAttributeRecord(9, 1, 1, true),
		    new WelvirioAttributeRecord(6, 1, 1, true),
		    new WelvirioAttributeRecord(17, 1, 1, false),
		    new WelvirioAttributeRecord(19, 3, 1, false),
		    new WelvirioAttributeRecord(18, 1, 1, false),
		    new WelvirioAttributeRecord(20, 10, 1, false),
		    new WelvirioAttributeRecord(5, 3, 1, false),
		    new WelvirioAttributeRecord(7, 3, 1, false),
		    new WelvirioAttributeRecord(8, 3, 1, false),
		    new WelvirioAttributeRecord(10, 3, 1, false),
		    new WelvirioAttributeRecord(11, 3, 1, false),
		    new WelvirioAttributeRecord(21, 3, 1, false),
		    new WelvirioAttributeRecord(257, 3, 1, false),
		    new WelvirioAttributeRecord(13, 3, 1, false),
		    new WelvirioAttributeRecord(14, 3, 1, false),
		    new WelvirioAttributeRecord(15, 3, 1, false),
		    new WelvirioAttributeRecord(16, 3, 1, false),
		    new WelvirioAttributeRecord(399, 1, 1, false),
		    new WelvirioAttributeRecord(400, 1, 1, false),
		    new WelvirioAttributeRecord(0, 0, 0, false )
		};

        /// <summary>
        /// Indexed by object_type, so each entry's position is its object type: 45 entries cover
        /// types 0 to 44, with null at 4, 7 and 28 and GroupAttrTable at both 9 and 10. Static
        /// field initializers run in textual order, so this array must stay below every table it
        /// names, or it would capture nulls.
        /// </summary>
        internal static WelvirioAttributeRecord [][] obAttrTable
													= new WelvirioAttributeRecord[][]
		{
		    GenericAttrTable,
		    ReferenceAttrTable,
		    DvAttrTable,
		    DpAttrTable,
		    null,
		    FuncAttrTable,
		    XformAttrTable,
		    null,
		    PolygonAttrTable,
		    GroupAttrTable,
		    GroupAttrTable,
		    ScreenAttrTable,
		    ConnectionAttrTable,
		    ViewportAttrTable,
		    PointAttrTable,
		    TextAttrTable,
		    FonttableAttrTable,
		    ResRefAttrTable,
		    ArcAttrTable,
		    ParallelogramAttrTable,
		    SmultAttrTable,
		    PmultAttrTable,
		    ColortableAttrTable,
		    HistoryAttrTable,
		    PolylineAttrTable,
		    PolysurfaceAttrTable,
		    FrameAttrTable,
		    FontAttrTable,
		    null,
		    ImageAttrTable,
		    EdgeAttrTable,
		    SplineAttrTable,
		    RenderingAttrAttrTable,
		    BoxAttrAttrTable,
		    LightAttrTable,
		    GISAttrTable,
		    TagAttrTable,
		    RoundedAttrTable,
		    ChartAttrTable,
		    DataGroupAttrTable,
		    LineAttrTable,
		    AxisAttrTable,
		    LevelLineAttrTable,
		    LegendAttrTable,
		    ChartAreaAttrTable
		};

		/// <summary>
		/// Indexed by attribute type: entry n is the name of type n, so inserting or removing an
		/// entry shifts every name after it. Null entries are never matched by obGetAttrTypeByName.
		/// Worked example: index 12 is "Type", the type obGetGenAttribute answers with object_type.
		/// </summary>
		internal static String [] obAttrNameTable
													= new String[]
		{
		    null,
		    "Name",
		    "Xform",
		    "ObjectData",
		    "HasResources",
		    "IsNotResource",
		    "Visibility",
		    "IsNotSelectable",
		    "Global",
		    "History",
		    "MoveMode",
		    "MoveByXform",
		    "Type",
		    "HISetup",
		    "HIValid",
		    "DISetup",
		    "SetupValid",
		    "CustomData",
		    "Aliases",
		    "NoCustomDataSetup",
		    "DataSlot",
		    "CoordFlag",
		    null,
		    "Handler",
		    "TextType",
		    "MarkerType",
		    "MarkerSize",
		    "Array",
		    "Point",
		    "Point1",
		    "Point2",
		    "Point3",
		    "FillType",
		    "RenderColor",
		    "EdgeColor",
		    "FillColor",
		    "OpenType",
		    "LineWidth",
		    "LineType",
		    "Screen",
		    "String",
		    "FontType",
		    "FontSize",
		    "TextDirection",
		    "Anchoring",
		    "CursorType",
		    "CursorPosition",
		    "TextStart",
		    "Center",
		    "Radius",
		    "StartAngle",
		    "EndAngle",
		    "Path",
		    "Factor",
		    "Rows",
		    "Columns",
		    "Template",
		    "Reference",
		    "Vector",
		    "ArcFillType",
		    "Polygon",
		    "ArcResolution",
		    "XformAttr1",
		    "XformAttr2",
		    "XformAttr3",
		    "XformAttr4",
		    "ZSort",
		    "Shading",
		    "EntryPoint",
		    "VarName",
		    "ScrollType",
		    "PositionType",
		    "MapCoord",
		    "ScaleX",
		    "ScaleY",
		    "ScaleZ",
		    "PathUsage",
		    "DrawMarkers",
		    "Marker",
		    "PackFactor",
		    "MajorFactor",
		    "MinorFactor",
		    "Shift",
		    "MajorIndex",
		    "MinorIndex",
		    "FrameFactor",
		    "FrameType",
		    "CPArray",
		    "CNArray",
		    "DoubleBuffering",
		    "Stretch",
		    "PushIn",
		    "LightType",
		    "LightPoint",
		    "AmbientCoefficient",
		    "PatternFactor",
		    "ColortableType",
		    "ColorFactor",
		    "GradeHint",
		    "Colortable",
		    "Fonttable",
		    "ColorCorrection",
		    "PrivateColormap",
		    "LogType",
		    "FontName",
		    "FontPSName",
		    "OriginUsage",
		    "IntegerRange",
		    "CloneType",
		    "ColumnsFirst",
		    "FontSizeCN",
		    "LightDirection",
		    "LightCoefficient",
		    "ServerEnabled",
		    "WorldShading",
		    "DisableInput",
		    "ScreenScaleZ",
		    "CoordSystem",
		    "XformAttr5",
		    "XformAttr6",
		    "NumFontTypes",
		    "NumFontSizes",
		    "FontArray",
		    "PmScale",
		    "DrawLines",
		    "Segments",
		    "State",
		    "ServerName",
		    "TailNum",
		    "Inversed",
		    "ShellType",
		    "DataType",
		    "XformType",
		    "ScreenName",
		    "NumColors",
		    "NumPatterns",
		    "NumGrades",
		    "WidgetType",
		    null,
		    "ShadowWidth",
		    "ExactColor",
		    "GridInterval",
		    "InstanceArray",
		    "Widget",
		    "Shell",
		    "Data",
		    "Matrix",
		    "DisplayName",
		    "Display",
		    "NoGeometry",
		    "Limit",
		    "Drawable",
		    "ImageType",
		    "ImageFile",
		    "ReferenceType",
		    "HistoryIndex",
		    "EdgeType",
		    "Rendering",
		    "EdgeDirection",
		    "SourcePath",
		    "Source",
		    "StartOrigin",
		    "Origin",
		    "ContainerXform",
		    "AngleType",
		    "Alias",
		    "ResPath",
		    "LinkType",
		    "ResObj",
		    "PreciseSize",
		    "MinFontSize",
		    "SplineResolution",
		    "TrueColor",
		    "GradientResolution",
		    "GradientType",
		    "GradientColor",
		    "GradientCenter",
		    "GradientLength",
		    "GradientAngle",
		    "ArrowType",
		    "ShadowOffset",
		    "ShadowColor",
		    "FillDirection",
		    "FillAmount",
		    "RenderingAttr",
		    "BoxAttr",
		    "BoxOffset",
		    "BoxEdgeColor",
		    "XFontName",
		    "WinFontName",
		    "JavaFontName",
		    "Pan",
		    "PanX",
		    "PanY",
		    "PanSpacer",
		    "ZoomEnabled",
		    "SpanX",
		    "SpanY",
		    "Light",
		    "ProcessMouse",
		    "ZoomToMode",
		    "ZoomFactor",
		    "XHint",
		    "YHint",
		    "WidthHint",
		    "HeightHint",
		    "Width",
		    "Height",
		    "GISDisabled",
		    "GISProjection",
		    "GISCenter",
		    "GISExtent",
		    "GISStretch",
		    "GISDataFile",
		    "GISMapServerURL",
		    "GISLayers",
		    "GISVerbosity",
		    "GISDiscardData",
		    "GISObject",
		    "FirstPoint",
		    "SplineType",
		    "GISAngle",
		    "Tag",
		    "Bindings",
		    "TimerState",
		    "Message",
		    "MBFlag",
		    "FontCharset",
		    "FunctionName",
		    "FunctionInstance",
		    "ObjectPath",
		    "Instance",
		    "DrawingFile",
		    "CoordOrigin",
		    "ConvexType",
		    "TextColor",
		    "LineColor",
		    "BoxFillColor",
		    "ExcludeSegment",
		    "LineHistory",
		    "ArrowShape",
		    "XYRatio",
		    "AntiAliasing",
		    "OpenGLHint",
		    "OpenGL",
		    "RollBack",
		    "GISArray",
		    "FixedSize",
		    "TagObject",
		    "TagName",
		    "TagSource",
		    "TagComment",
		    "NoTagDataSetup",
		    "TagData",
		    "DataRole",
		    "FonttableFile",
		    "TagType",
		    "HMIFlag",
		    "CustomLabel",
		    "ExportTag",
		    "HasDynProperties",
		    "Persistent",
		    "Alarm",
		    "AlarmState",
		    "XformAttr7",
		    "PanDisabled",
		    "TransparentColor",
		    "UTF8Encoding",
		    "XfUTF8Encoding",
		    "BoxFillType",
		    "BoxLineType",
		    "BoxLineWidth",
		    "MinRadius",
		    "TagEnabled",
		    "EnableCache",
		    "Radius1",
		    "Radius2",
		    "UnitType",
		    "CornerResolution",
		    "Resolution",
		    "PastelLevel",
		    "GISUsedCenter",
		    "GISUsedExtent",
		    "RectType",
		    "NumPlots",
		    "NumYAxes",
		    "NumLevels",
		    "Plots",
		    "SelectedDataSample",
		    "DrawSelected",
		    "LabelFormatter",
		    "YAxisGroup",
		    "Levels",
		    "Background",
		    "Grid",
		    "SelectionMarker",
		    "CrossHair",
		    "XAxis",
		    "YAxis",
		    "Tick",
		    "Label",
		    "TickLabel",
		    "AxisLabel",
		    "DrawGrid",
		    "DrawCrossHair",
		    "TooltipMode",
		    "XGridNum",
		    "YGridNum",
		    "XGridOffset",
		    "YGridOffset",
		    "RulerStart",
		    "DrawOrder",
		    "AutoScroll",
		    "SortInput",
		    "EndValue",
		    "Span",
		    "BufferXSpan",
		    "Low",
		    "High",
		    "LowOffset",
		    "HighOffset",
		    "RangeLock",
		    "ValueEntryPoint",
		    "TimeEntryPoint",
		    "ValidEntryPoint",
		    "SubType",
		    "UseType",
		    "LineAttr",
		    "BufferSize",
		    "NumSamples",
		    "Counter",
		    "CommonRange",
		    "MinorTickSize",
		    "MajorTickSize",
		    "LabelOffset",
		    "AxisLabelOffset",
		    "AxisLabelPosition",
		    "AxisLabelAnchoring",
		    "AxisLabelString",
		    "LabelExtentRel",
		    "LabelExtentAbs",
		    "MajorInterval",
		    "MinorInterval",
		    "MajorOffset",
		    "AxisPosition",
		    "XAxisPosition",
		    "YAxisPosition",
		    "AxisType",
		    "XAxisType",
		    "YAxisType",
		    "XInversed",
		    "YInversed",
		    "DrawOutline",
		    "RoundedPlacement",
		    "XRoundedPlacement",
		    "YRoundedPlacement",
		    "RulerScale",
		    "LabelFormat",
		    "MilliSecFormat",
		    "TooltipFormat",
		    "TimeOrigin",
		    "TimeFormat",
		    "XLow",
		    "XHigh",
		    "YLow",
		    "YHigh",
		    "Level",
		    "XEnd",
		    "XSpan",
		    "XRulerStart",
		    "XRulerScale",
		    "Opacity",
		    "LayoutType",
		    "XOffset",
		    "YOffset",
		    "LineLength",
		    "LabelXOffset",
		    "LabelYOffset",
		    "XSpacing",
		    "YSpacing",
		    "RowAnchoring",
		    "MinRowSize",
		    "MaxRowSize",
		    "AutoLayout",
		    "MinLineWidth",
		    "Annotation",
		    "ActivePan",
		    "ZoomModeObject",
		    "PlotType",
		    "IncludeZero",
		    "YAxesOffset",
		    "LegendContainer",
		    "ChartArea",
		    "XFixLeapYears",
		    "FixLeapYears",
		    "KeepEditRatio",
		    "HandlerDisabled",
		    "LabelMaxWidth",
		    "LabelMaxHeight",
		    "Self",
		    "$Self",
		    null
		};
    }
}
