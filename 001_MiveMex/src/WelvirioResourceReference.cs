/*
 * Implements a named alias that stands in for another resource during lookups. SendMessage routes
 * hierarchy setup, reset, resource search, traversal and streaming to the rr handlers. For
 * WELVIRIO_ALWAYS links, the target in object_cs is found by name at setup, cleared at reset and
 * left out of object saves. WELVIRIO_ONCE links keep the target they were given and pass traversal
 * messages on to it. A resource search either returns the target when the searched name equals
 * from_name or, in listing mode, records the alias name.
 */
using System;

using System.Diagnostics;

namespace MiveMex
{
	/// <summary>
	/// Named alias that resolves from_name to the resource at to_name; WELVIRIO_ONCE keeps a fixed
	/// target, WELVIRIO_ALWAYS resolves it again on each hierarchy setup.
	/// </summary>
	public class WelvirioResourceReference : WelvirioObject, WelvirioInterface
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string from_name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string to_name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte link_type; // WELVIRIO_ALWAYS or WELVIRIO_ONCE

        /// <summary>
        /// Resolved target. For WELVIRIO_ONCE it is fixed; for WELVIRIO_ALWAYS it is looked up from
        /// to_name at each hierarchy setup and stays null until then.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject object_cs;

		// Link types, and the attribute ids of ResRefAttrTable.
		internal const int WELVIRIO_ALWAYS = 0, WELVIRIO_ONCE = 1;
		const int WELVIRIO_FROM_NAME_TYPE = 165, WELVIRIO_TO_NAME_TYPE = 166, WELVIRIO_LINK_TYPE_TYPE = 167,
			WELVIRIO_OBJECT_CS_TYPE = 168;

		public WelvirioResourceReference(string from_name_p, string to_name_p, WelvirioObject object_p)
		{
			object_type = (byte)WelvirioObjectType.WELVIRIO_RESOURCE_REFERENCE;
			obj_flags = 0;
			obCreate();

			from_name = from_name_p;
			to_name = to_name_p;
			object_cs = object_p;

			// Supplying a target object makes the link WELVIRIO_ONCE; without one it is WELVIRIO_ALWAYS.
			link_type = (byte)((object_p == null) ? WELVIRIO_ALWAYS : WELVIRIO_ONCE);
		}


        public WelvirioObject Clone(WelvirioMessage msg)
        {
            // Only WELVIRIO_ONCE clones keep the target; WELVIRIO_ALWAYS clones resolve it again.
            return new WelvirioResourceReference(from_name, to_name, link_type == WELVIRIO_ONCE ? object_cs : null);
        }

		/// <summary>
		/// Builds a reference while loading: the header is set, then every field comes from the
		/// stream through rrReadWrite.
		/// </summary>
		[DebuggerHidden]
		internal WelvirioResourceReference(WelvirioMessage msg)
		{
			object_type = (byte)WelvirioObjectType.WELVIRIO_RESOURCE_REFERENCE;
			obj_flags = 0;

			rrReadWrite(msg);

			// An WELVIRIO_ALWAYS target loaded from a stream is dropped so it is resolved again at
			// setup.
			if (link_type == WELVIRIO_ALWAYS)
			{
				object_cs = null;
			}
		}

		/// <summary>
		/// The first three fields go in the fixed order from_name, to_name, link_type. link_type
		/// must be known before the last slot because it decides whether that slot carries the
		/// target or a placeholder.
		/// </summary>
		private int rrReadWrite(WelvirioMessage msg)
		{
            if (((WelvirioSLMessage)msg).stream.open_mode == 36)
                ((WelvirioSLMessage)msg).stream.WriteString(from_name, null);
            else from_name = ((WelvirioSLMessage)msg).stream.ReadString(null);
            
            if (((WelvirioSLMessage)msg).stream.open_mode == 36)
                ((WelvirioSLMessage)msg).stream.WriteString(to_name, null);
            else to_name = ((WelvirioSLMessage)msg).stream.ReadString(null);

            if (((WelvirioSLMessage)msg).stream.open_mode == 36)
                ((WelvirioSLMessage)msg).stream.WriteByte(link_type);
            else link_type = ((WelvirioSLMessage)msg).stream.ReadByte();

            // For object saves with WELVIRIO_ALWAYS links a null placeholder is written, or read and
            // dropped, so the stream layout matches that of a WELVIRIO_ONCE link.
            if (msg.type == WelvirioMessage.SM_READ_WRITE_OBJECT && link_type == WELVIRIO_ALWAYS)
            {
                WelvirioObject tmp = null;

                if (((WelvirioSLMessage)msg).stream.open_mode == 36)
                    ((WelvirioSLMessage)msg).stream.WriteObject(tmp);
                else tmp = ((WelvirioSLMessage)msg).stream.ReadObject();
            }
            else
            {
                if (((WelvirioSLMessage)msg).stream.open_mode == 36)
                    ((WelvirioSLMessage)msg).stream.WriteObject(object_cs);
                else object_cs = ((WelvirioSLMessage)msg).stream.ReadObject();
            }

			return 0;
		}

		/// <summary>
		/// Only WELVIRIO_ALWAYS links are resolved here, by looking up to_name starting from this
		/// object's parent. An alias that names itself, such as from and to both "speed", or one
		/// with both names null, reports recursive alias use and leaves object_cs as it was.
		/// </summary>
		private int rrHISetup(WelvirioMessage msg)
		{
			if (link_type == WELVIRIO_ALWAYS)
			{
				if ((from_name == null || to_name == null) ? from_name == to_name : from_name.Equals(to_name, StringComparison.Ordinal))
				{
					WelvirioGlobal.ErrorHandler("Recursive alias usage!", 0x2, null);
					return 0;
				}
				object_cs = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(WelvirioHUtil.obGetParent(this), to_name, (int)WelvirioObjectType.WELVIRIO_RESOURCE_OBJECT, true, false, false);
			}

			return 0;
		}

		/// <summary>
		/// Clearing a WELVIRIO_ALWAYS target makes the next hierarchy setup look it up again;
		/// WELVIRIO_ONCE targets survive a reset.
		/// </summary>
		private int rrReset(WelvirioMessage msg)
		{
			if (link_type == WELVIRIO_ALWAYS)
			{
				object_cs = null;
			}
			return 0;
		}

		/// <summary>
		/// Traversal messages reach the target only for a WELVIRIO_ONCE link that has a target set.
		/// </summary>
		private int rrTraverse(WelvirioMessage msg)
		{
			if (link_type == WELVIRIO_ONCE && object_cs != null)
			{
				object_cs.obSendMessage(msg);
			}
			return 0;
		}

		/// <summary>
		/// A search either names one resource, or uses a null name with exact_name set to ask for a
		/// listing. On an ordinal match with from_name, the stored target is returned if there is
		/// one; otherwise to_name is looked up from the message's a069 object. The handler returns
		/// 1 on every path.
		/// </summary>
		private int rrFindResource(WelvirioMessage msg)
		{
			if (from_name != null)
			{
				if (((WelvirioFindResMessage)msg).name != null)
				{
					if (from_name.Equals(((WelvirioFindResMessage)msg).name, StringComparison.Ordinal))
					{
						if (object_cs != null)
						{
							((WelvirioFindResMessage)msg).result = object_cs;
						}
						else
						{
							// Stops an alias from resolving through itself. With from_name "a", a
							// to_name of "a" or "a/b" reports recursion, while "ab" is looked up
							// normally.
							if (to_name != null && to_name.StartsWith(from_name, StringComparison.Ordinal))
							{
								int len = from_name.Length;
								char next_char = len < to_name.Length ? to_name[len] : '\0';

								if (next_char == '\0' || next_char == '/')
								{
									WelvirioGlobal.ErrorHandler("Recursive alias usage!", 0x2, null);
									return 0;
								}
							}

							((WelvirioFindResMessage)msg).result = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(((WelvirioFindResMessage)msg).a069, to_name, (int)WelvirioObjectType.WELVIRIO_RESOURCE_OBJECT, false, false, false);
						}
					}
				}
				else if (((WelvirioFindResMessage)msg).exact_name)
				{
					// Listing mode records the alias name and marks the entry when its target is
					// not a constant attribute or has the has_resources flag.
					if (((WelvirioFindResMessage)msg).unselectable_cp == null)
						((WelvirioFindResMessage)msg).unselectable_cp = new WelvirioList(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT);

					// The alias name is added to unselectable_cp as a default attribute, and the
					// has_resources flag set below belongs to that entry.
					WelvirioObject children_array = WelvirioAttribute.AddDefAttribute(((WelvirioFindResMessage)msg).unselectable_cp, from_name, false);

					WelvirioObject to_obj;

					if (object_cs != null)
						to_obj = object_cs;
					else to_obj =
						(WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(((WelvirioFindResMessage)msg).a069, to_name,
					  (int)WelvirioObjectType.WELVIRIO_RESOURCE_OBJECT, false, false, false);

					// to_obj is null if the object is not found in local hierarchy.
					if (to_obj != null)
					{
						// A data point target is judged by its value object.
						if (to_obj.object_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT)
							to_obj = ((WelvirioDataPoint)to_obj).data_obj;

						if (to_obj.object_type != (byte)WelvirioObjectType.WELVIRIO_CONST_ATTRIBUTE || to_obj.has_resources)
							children_array.has_resources = true;
					}
				}
			}

			return 1;
		}
        /// <summary>
        /// The link maps access_name with no to_name and takes link_name as its object name.
        /// </summary>
        [DebuggerHidden]
        internal static WelvirioObject obCreateHardLink(WelvirioObject object_cs, string access_name, string link_name)
        {
            // A config array is passed to make the link WELVIRIO_ONCE, then the target is cleared when
            // none was given.
            WelvirioObject g = new WelvirioResourceReference(access_name, null, object_cs != null ? object_cs : WelvirioGlobal.config_array);
            if (object_cs == null)
                ((WelvirioResourceReference)g).object_cs = null;
            g.name = link_name;
            return g;
        }


        /********************************/
        // messages

        public object GetSpecAttribute(int attr_id)
        {
            int attr_type = attr_id;

            // link_type is returned wrapped as a double, and names and target are returned as
            // stored.
            switch (attr_type)
            {
                case WELVIRIO_FROM_NAME_TYPE:
                    return from_name;
                case WELVIRIO_TO_NAME_TYPE:
                    return to_name;
                case WELVIRIO_LINK_TYPE_TYPE:
                    return WelvirioUtil.NewDoubleValue(link_type);
                case WELVIRIO_OBJECT_CS_TYPE:
                    return object_cs;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return null;
            }
        }

        public bool SetSpecAttribute(int attr_id, object attr)
        {
            int attr_type = attr_id;

            // Each id sets one field and leaves the others alone, so changing link_type does not
            // touch object_cs until the next setup or reset. The double for link_type is cast to a
            // byte, so 1.0 stores WELVIRIO_ONCE.
            switch (attr_type)
            {
                case WELVIRIO_FROM_NAME_TYPE:
                    from_name = (string)attr;
                    break;
                case WELVIRIO_TO_NAME_TYPE:
                    to_name = (string)attr;
                    break;
                case WELVIRIO_LINK_TYPE_TYPE:
                    link_type = (byte)((WelvirioDouble)attr).dvalue;
                    break;
                case WELVIRIO_OBJECT_CS_TYPE:
                    object_cs = (WelvirioObject)attr;
                    break;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return false;
            }
            return true;
        }

        public int SendMessage(WelvirioMessage msg)
        {
            int m = msg.type;
            // SM_FIND_TAGS and message 35 stop here and are not passed to the target, while
            // messages 29 to 32 and 41 go through rrTraverse.
            switch (m)
            {
                case WelvirioMessage.SM_HIERARCHY_SETUP:
                    return rrHISetup(msg);

                case WelvirioMessage.SM_RESET:
                    return rrReset(msg);


                case WelvirioMessage.SM_FIND_TAGS:
                case 35:
                    return 0;
                case WelvirioMessage.SM_FIND_RESOURCE:
                    return rrFindResource(msg);

                case 29:
                case 30:
                case 31:
                case 32:
                case 41:
                    return rrTraverse(msg);

                case WelvirioMessage.SM_READ_WRITE_OBJECT:
                    return rrReadWrite(msg);

                default:
                    return 0;
            }
        }

	}

}
