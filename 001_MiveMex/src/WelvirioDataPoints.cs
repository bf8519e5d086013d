/*
 * Holds one data point: a type byte that picks the string, double or geometric subclass, a role
 * byte, a data value object and an optional tag object. Streaming goes through dpLoad, which
 * handles type and role before dpCreate builds the matching subclass, or through dpReadWrite on an
 * existing point. Both handle the fields in the same order, so saving and loading must agree on
 * that order. SendMessage passes most messages to the data object and then to the tag. On
 * transform it fills the subclass's own xf_value, either by copying from the data object or
 * through the xform object.
 */
using System;

using System.Diagnostics;

namespace MiveMex
{
	public abstract partial class WelvirioDataPoint : WelvirioXformed, WelvirioInterface
	{
        /// <summary>
        /// Holds WELVIRIO_GDATA, WELVIRIO_DDATA or WELVIRIO_SDATA as set by the subclass
        /// constructors. dpCreate and SendMessage switch on it, and the transform path casts this
        /// to the subclass that the value names, so it must match the real class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte role; // Source or sink

		// Source and sink objects
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject data_obj;

		//Optional tag object
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject tag_obj;

        /// <summary>
        /// Builds a new point of the same type and role through dpCreate, handing it a clone of the
        /// data object made with the same message, and then clones the tag when there is one. A
        /// null data object passes null, which makes the constructor create a fresh empty value.
        /// </summary>
        public WelvirioObject Clone(WelvirioMessage msg)
        {
            WelvirioObject tmptr;
            WelvirioObject dv = data_obj == null ? null : data_obj.obClone(msg);

            tmptr = dpCreate(type, role, dv);

            if (tag_obj != null)
                ((WelvirioDataPoint)tmptr).tag_obj = tag_obj == null ? null : tag_obj.obClone(msg);

            return tmptr;
        }

        /// <summary>
        /// Static factory used while streaming. The type, role and data object come first because
        /// dpCreate needs them to choose the subclass, and the tag can only be attached once the
        /// point exists. Each step writes when open_mode is 36 and reads otherwise.
        /// </summary>
        [DebuggerHidden]
        internal static WelvirioObject dpLoad(WelvirioMessage msg)
        {
            byte data_type = 0;
            byte data_role = 0;
            WelvirioObject dv = null;
            WelvirioObject point;
            WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

            if (stream.open_mode == 36)
                stream.WriteByte(data_type);
            else data_type = stream.ReadByte();

            if (stream.open_mode == 36)
                stream.WriteByte(data_role);
            else data_role = stream.ReadByte();

            if (stream.open_mode == 36)
                stream.WriteObject(dv);
            else dv = stream.ReadObject();

            point = dpCreate(data_type, data_role, dv);

            // The tag slot is part of the stream only when the message version is 77 or higher, so
            // older streams load with no tag.
            if (((WelvirioSLMessage)msg).version >= 77)
            {
                if (stream.open_mode == 36)
                    stream.WriteObject(((WelvirioDataPoint)point).tag_obj);
                else ((WelvirioDataPoint)point).tag_obj = stream.ReadObject();
            }

            return point;
        }

		/// <summary>
		/// Maps the type byte to its subclass and passes role and value to that constructor. Any
		/// byte other than the three type constants reports an error and yields null.
		/// </summary>
		[DebuggerHidden]
		internal static WelvirioObject dpCreate(int data_type, int data_role, WelvirioObject dv)
		{
		  switch (data_type)
		  {
			  case WELVIRIO_GDATA:
				  return new WelvirioGDataPoint((WelvirioRole)data_role, dv);
			  case WELVIRIO_DDATA:
				  return new WelvirioDDataPoint((WelvirioRole)data_role, dv);
			  case WELVIRIO_SDATA:
				  return new WelvirioSDataPoint((WelvirioRole)data_role, dv);
			  default:
				  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
				  return null;
		  }
		}

		/// <summary>
		/// Streams an existing point in place, in the order type, role, data object, tag. Unlike
		/// dpLoad it always includes the tag slot and does not look at the message version.
		/// </summary>
		private int dpReadWrite(WelvirioMessage msg)
		{
			WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

            if (stream.open_mode == 36)
                stream.WriteByte(type);
            else type = stream.ReadByte();

            if (stream.open_mode == 36)
                stream.WriteByte(role);
            else role = stream.ReadByte();

            if (stream.open_mode == 36)
                stream.WriteObject(data_obj);
            else data_obj = stream.ReadObject();

            if (stream.open_mode == 36)
                stream.WriteObject(tag_obj);
            else tag_obj = stream.ReadObject();

			return 0;
		}

		/// <summary>
		/// Adds this point when its tag type matches the requested mask, unless WELVIRIO_ANY_TAG was
		/// asked for; a null requested name matches any tag name.
		/// </summary>
		private int dpFindTag(WelvirioMessage msg)
		{
			// The search goes into the tag before the data object, so tags nested under either one
			// are also visited.
			WelvirioObject tag_obj_local = tag_obj;

			if (tag_obj_local != null)
			{
				// The level is a bit mask. For example, a tag_level of 6 and a tag_type of 2 share
				// a bit, so the tag qualifies, while a tag_type of 1 shares none and is skipped.
				if (((WelvirioFindTagsMessage)msg).tag_level != WelvirioFindTagsMessage.WELVIRIO_ANY_TAG &&
					(((WelvirioFindTagsMessage)msg).tag_level & ((WelvirioTag)tag_obj_local).tag_type) != 0)
				{
                    // A requested name is compared ordinally and is case-sensitive, and a tag with
                    // a null name never matches a non-null request.
                    if (((WelvirioFindResMessage)msg).name == null || ((((WelvirioFindResMessage)msg).name == null || ((WelvirioTag)tag_obj_local).tag_name == null) ? ((WelvirioFindResMessage)msg).name == ((WelvirioTag)tag_obj_local).tag_name : ((WelvirioFindResMessage)msg).name.Equals(((WelvirioTag)tag_obj_local).tag_name, StringComparison.Ordinal)))
						obAddTag(msg);
				}

				tag_obj_local.obSendMessage(msg);
			}

			// The data object is searched whether or not a tag is present.
			data_obj.obSendMessage(msg);

			return 0;
		}

		// Utility functions to be used by subclasses
		[DebuggerHidden]
		internal bool dpSetValueIf(double value)
		{
			WelvirioObject data_obj_local = data_obj;

			if (((WelvirioDDataValue)data_obj_local).value != value)
			{
				((WelvirioDDataValue)data_obj_local).value = value;
				WelvirioMessage.msChange(data_obj_local);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the type and role bytes wrapped as double values and the data and tag objects as
		/// the stored references. Any other id reports an error and returns null.
		/// </summary>
		public object GetSpecAttribute(int attr_id)
		{
			int attr_type = attr_id;
            switch (attr_type)
            {

                case WelvirioObject.WELVIRIO_NUM_DATA_TYPE:
                    return WelvirioUtil.NewDoubleValue(type);
                case WelvirioObject.WELVIRIO_NUM_DATA_ROLE_TYPE:
                    return WelvirioUtil.NewDoubleValue(role);
                case WelvirioObject.WELVIRIO_DATA_OBJECT_TYPE:
                    return data_obj;
                case WelvirioObject.WELVIRIO_TAG_OBJECT_TYPE:
                    return tag_obj;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return null;
            }
		}

		/// <summary>
		/// Type and role cannot be set here and return false. For the data and tag slots, when the
		/// current occupant is itself a data point, the new value is passed on to it through
		/// WelvirioAttribute.SetAttr rather than replacing it. Otherwise attr replaces the slot.
		/// </summary>
		public bool SetSpecAttribute(int attr_id, object attr)
		{
			int attr_type = attr_id;
            switch (attr_type)
            {
                case WelvirioObject.WELVIRIO_NUM_DATA_TYPE:
                case WelvirioObject.WELVIRIO_NUM_DATA_ROLE_TYPE:
                    return false; // Ignore


                case WelvirioObject.WELVIRIO_DATA_OBJECT_TYPE:

                    if (data_obj != null && data_obj.object_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT)
                        return WelvirioAttribute.SetAttr(data_obj, attr);
                    // The assignment and the null test happen in one expression, so a null attr
                    // still empties the slot before false is returned.
                    if ((data_obj = (WelvirioObject)attr) == null)
                        return false;
                    break;


                case WelvirioObject.WELVIRIO_TAG_OBJECT_TYPE:


                    if (tag_obj != null && tag_obj.object_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT)
                        return WelvirioAttribute.SetAttr(tag_obj, attr);
                    if ((tag_obj = (WelvirioObject)attr) == null)
                        return false;
                    break;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return false;
            }
            return true;
		}

		/********************************/
		// messages

		public int SendMessage(WelvirioMessage msg)
		{
			// Dispatches by message type. Streaming and tag search have their own handlers, and a
			// group of traversal messages goes to the data object and then to the tag if present.
			// Transform and reset also update this point's own state, and any other type is
			// ignored with 0.
			switch (msg.type)
			{
                case WelvirioMessage.SM_READ_WRITE_OBJECT:
                    return dpReadWrite(msg);

                case WelvirioMessage.SM_HIERARCHY_SETUP:
                case 29:
                case 30:
                case 31:
                case 32:
                case WelvirioMessage.SM_FIND_RESOURCE:
                case 35:
                case 41:
                    // The data object gets the message without a null check, so these messages
                    // expect one to be set.
                    data_obj.obSendMessage(msg);
                    if (tag_obj != null)
                        tag_obj.obSendMessage(msg);
                    return 0;

                case WelvirioMessage.SM_FIND_TAGS:
                    return dpFindTag(msg);

                case WelvirioMessage.SM_TRANSFORM:
                    {
                        WelvirioObject data_local = data_obj;

                        // Data and tag are transformed first so that the data object's xf_value is
                        // current before it is copied or transformed below.
                        data_local.obSendMessage(msg);
                        if (tag_obj != null)
                            tag_obj.obSendMessage(msg);

                        WelvirioObject xform_obj_local = xform;
                        // With no transform, the display value is the data object's transformed
                        // value; a geometric point copies x, y and z into its own WelvirioPoint.
                        if (xform_obj_local == null)
                        {
                            {
                                switch (type)
                                {
                                    case WELVIRIO_DDATA:
                                        {
                                            ((WelvirioDDataPoint)this).xf_value =
                                               ((WelvirioDDataValue)data_local).xf_value;
                                            break;
                                        }

                                    case WELVIRIO_SDATA:
                                        {
                                            ((WelvirioSDataPoint)this).xf_value =
                                               ((WelvirioSDataValue)data_local).xf_value;
                                            break;
                                        }

                                    // The components are copied one by one, so this point keeps
                                    // the WelvirioPoint allocated in its constructor instead of
                                    // sharing the data object's.
                                    case WELVIRIO_GDATA:
                                        {
                                            ((WelvirioGDataPoint)this).xf_value.x =
                                               ((WelvirioGDataValue)data_local).xf_value.x;
                                            ((WelvirioGDataPoint)this).xf_value.y =
                                               ((WelvirioGDataValue)data_local).xf_value.y;
                                            ((WelvirioGDataPoint)this).xf_value.z =
                                               ((WelvirioGDataValue)data_local).xf_value.z;
                                            break;
                                        }

                                    default:
                                        WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                                        break;
                                }
                                return 0;
                            }
                        }

                        // With a transform, double and string points hand the whole point to the
                        // xform. A geometric point passes the data object's transformed point as
                        // the source and its own xf_value as the destination.
                        switch (type)
                        {
                            case WELVIRIO_DDATA:
                                {
                                    ((WelvirioXform)xform_obj_local).xfTransformDData(this);
                                    break;
                                }

                            case WELVIRIO_SDATA:
                                {
                                    ((WelvirioXform)xform_obj_local).xfTransformSData(this);
                                    break;
                                }

                            case WELVIRIO_GDATA:
                                {
                                    ((WelvirioXform)xform_obj_local).
                                       xfTransformGPoint(((WelvirioGDataValue)data_local).xf_value, ((WelvirioGDataPoint)this).xf_value);
                                    break;
                                }

                            default:
                                WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                                break;
                        }

                        return 0;
                    }
                case WelvirioMessage.SM_RESET:
                    {
                        data_obj.obSendMessage(msg);

                        if (tag_obj != null)
                            tag_obj.obSendMessage(msg);

                        // After passing the reset on, only a string point drops its display value,
                        // while double and geometric points keep theirs. Unlike the other messages
                        // handled here, a reset returns 1.
                        switch (type)
                        {
                            case WELVIRIO_DDATA:
                                {
                                    break;
                                }

                            case WELVIRIO_SDATA:
                                {
                                    ((WelvirioSDataPoint)this).xf_value = null;
                                    break;
                                }

                            case WELVIRIO_GDATA:
                                {
                                    break;
                                }
                        }

                        return 1;
                    }

                default:
                    return 0;

            }
		}

	}


    /// <summary>
    /// The debugger shows the stored value, the data object's transformed value and this point's
    /// own display value.
    /// </summary>
    [DebuggerDisplay("WelvirioType={(WelvirioObjectType)object_type} Value={((WelvirioSDataValue)data_obj).value} XfValue={((WelvirioSDataValue)data_obj).xf_value} DisplayXfValue={xf_value}")]
    public class WelvirioSDataPoint : WelvirioDataPoint
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string xf_value;

        /// <summary>
        /// Sets the common object header and calls obCreate before filling the point's fields. type
        /// is fixed to WELVIRIO_SDATA so the base class switches reach the string branches, and
        /// xf_value stays null until a transform fills it.
        /// </summary>
        public WelvirioSDataPoint(WelvirioRole role, WelvirioObject dv)
        {
            object_type = (byte)WelvirioObjectType.WELVIRIO_DATA_POINT;
            obj_flags = 1;
            obCreate();

            this.role = (byte)role;
            type = WelvirioDataPoint.WELVIRIO_SDATA;

            // A null value creates an empty string value; a constant attribute is used as is; any
            // other object is taken as a data point whose value object is shared, along with its
            // has_resources flag.
            if (dv == null)
            {
                data_obj = new WelvirioSDataValue((string)null);
            }
            else if (dv.object_type == (byte)WelvirioObjectType.WELVIRIO_CONST_ATTRIBUTE)
            {
                data_obj = dv;
            }
            else
            {
                data_obj = ((WelvirioDataPoint)dv).data_obj;
                has_resources = dv.has_resources;
            }
        }
    }

    [DebuggerDisplay("WelvirioType={(WelvirioObjectType)object_type} Value=({((WelvirioGDataValue)data_obj).value.x}; {((WelvirioGDataValue)data_obj).value.y}; {((WelvirioGDataValue)data_obj).value.z}) XfValue=({((WelvirioGDataValue)data_obj).xf_value.x}; {((WelvirioGDataValue)data_obj).xf_value.y}; {((WelvirioGDataValue)data_obj).xf_value.z}) DisplayXfValue=({xf_value.x}; {xf_value.y}; {xf_value.z})")]
    public class WelvirioGDataPoint : WelvirioDataPoint
    {
        /// <summary>
        /// Allocated once in the constructor and then updated in place by the transform path, which
        /// writes x, y and z into it instead of replacing it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioPoint xf_value;

        /// <summary>
        /// Overload that gets a new empty geometric value.
        /// </summary>
        public WelvirioGDataPoint(WelvirioRole role) : this(role, null) { }

        public WelvirioGDataPoint(WelvirioRole role, WelvirioObject dv)
        {
            object_type = (byte)WelvirioObjectType.WELVIRIO_DATA_POINT;
            obj_flags = 1;
            obCreate();

            this.role = (byte)role;
            type = WelvirioDataPoint.WELVIRIO_GDATA;
            xf_value = new WelvirioPoint();

            // Uses the same three cases as the string point. Null gets a new empty value, a
            // constant attribute is kept as is, and any other object is read as a data point whose
            // value object and has_resources flag are shared.
            if (dv == null)
            {
                data_obj = new WelvirioGDataValue((WelvirioObject)null);
            }
            else if (dv.object_type == (byte)WelvirioObjectType.WELVIRIO_CONST_ATTRIBUTE)
            {
                data_obj = dv;
            }
            else
            {
                data_obj = ((WelvirioDataPoint)dv).data_obj;
                has_resources = dv.has_resources;
            }
        }
    }
    [DebuggerDisplay("WelvirioType={(WelvirioObjectType)object_type} Value={((WelvirioDDataValue)data_obj).value} XfValue={((WelvirioDDataValue)data_obj).xf_value} DisplayXfValue={xf_value}")]
    public class WelvirioDDataPoint : WelvirioDataPoint
    {
        /// <summary>
        /// Display value for a double point, set by the transform path; it keeps its last value
        /// across a reset.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double xf_value;

        public WelvirioDDataPoint(WelvirioRole role) : this(role, null) { }

        public WelvirioDDataPoint(WelvirioRole role, WelvirioObject dv)
        {
            object_type = (byte)WelvirioObjectType.WELVIRIO_DATA_POINT;
            obj_flags = 1;
            obCreate();

            this.role = (byte)role;
            type = WelvirioDataPoint.WELVIRIO_DDATA;

            // Chooses the value object in the same way as the geometric point above.
            if (dv == null)
            {
                data_obj = new WelvirioDDataValue((WelvirioObject)null);
            }
            else if (dv.object_type == (byte)WelvirioObjectType.WELVIRIO_CONST_ATTRIBUTE)
            {
                data_obj = dv;
            }
            else
            {
                data_obj = ((WelvirioDataPoint)dv).data_obj;
                has_resources = dv.has_resources;
            }
        }

    }
}
