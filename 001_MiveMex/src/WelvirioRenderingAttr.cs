/*
 * Holds the twelve rendering settings of a special attribute, covering resolution, gradient,
 * arrow, shadow and fill, each kept as its own WelvirioObject, and answers messages for them. An
 * instance comes from one of three paths. The public constructor builds data points with defaults,
 * the private one deep-clones another instance field by field, and the message constructor fills
 * every field through RA_read_write. SendMessage sends CHANGE to RA_change, the eleven listed
 * message types to RA_traverse, which forwards them to each child, and WRITE to RA_read_write.
 * GetSpecAttribute and SetSpecAttribute map attribute codes to the fields.
 */
using System;
using System.Diagnostics;

namespace MiveMex
{
  public class WelvirioRenderingAttr : WelvirioObject, WelvirioInterface
  {
    /// <summary>
    /// Each setting is a child object rather than a raw value, so it can be cloned, streamed and
    /// sent messages. The order in which RA_read_write handles these fields is the stream layout.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal WelvirioObject grad_type_obj, grad_color_obj, 
      resolution_obj, grad_center_obj, grad_length_obj, grad_angle_obj,
      arrow_type_obj, arrow_shape_obj, shadow_offset_obj, shadow_color_obj,
      fill_direction_obj, fill_amount_obj;

    public WelvirioRenderingAttr()
      : base()
    {
      type = SPECIAL_ATTR;
      selector = 0;

      obCreate ();
      // Defaults set here are resolution 30.0, gradient center x and y 0.5, gradient length 1.0,
      // fill direction 90.0 and fill amount 1.0. The other children keep what their constructors
      // give. The two color children use role COLOR_XR and the rest use UNDEFINED_XR.
      resolution_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value = 30.0;
      grad_type_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      grad_color_obj = new WelvirioGDataPoint (WelvirioRole.COLOR_XR, null);
      grad_center_obj = new WelvirioGDataPoint (WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioGDataValue)((WelvirioDataPoint)grad_center_obj).data_obj).value.x = 0.5;
      ((WelvirioGDataValue)((WelvirioDataPoint)grad_center_obj).data_obj).value.y = 0.5;
      ((WelvirioGDataValue)((WelvirioDataPoint)grad_center_obj).data_obj).value.y = 0.5;
      grad_length_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)grad_length_obj).data_obj).value = 1.0;
      grad_angle_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      arrow_type_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      arrow_shape_obj = new WelvirioGDataPoint (WelvirioRole.UNDEFINED_XR, null);
      shadow_offset_obj = new WelvirioGDataPoint (WelvirioRole.UNDEFINED_XR, null);
      shadow_color_obj = new WelvirioGDataPoint (WelvirioRole.COLOR_XR, null);
      fill_direction_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)fill_direction_obj).data_obj).value = 90.0;
      fill_amount_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)fill_amount_obj).data_obj).value = 1.0;
    }

    /// <summary>
    /// Deep copy used by Clone: each child is cloned with the same message, and a null child stays
    /// null instead of failing. orig_obj must be a WelvirioRenderingAttr, or the cast throws
    /// InvalidCastException.
    /// </summary>
    WelvirioRenderingAttr (WelvirioObject orig_obj, WelvirioMessage msg)
      : base()
    {
      type = SPECIAL_ATTR;
      selector = 0;

      resolution_obj = ((WelvirioRenderingAttr)orig_obj).resolution_obj == null ? null
	: ((WelvirioRenderingAttr)orig_obj).resolution_obj.obClone (msg);
      grad_type_obj = ((WelvirioRenderingAttr)orig_obj).grad_type_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).grad_type_obj.obClone (msg);
      grad_color_obj = ((WelvirioRenderingAttr)orig_obj).grad_color_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).grad_color_obj.obClone (msg);
      grad_center_obj = ((WelvirioRenderingAttr)orig_obj).grad_center_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).grad_center_obj.obClone (msg);
      grad_length_obj = ((WelvirioRenderingAttr)orig_obj).grad_length_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).grad_length_obj.obClone (msg);
      grad_angle_obj = ((WelvirioRenderingAttr)orig_obj).grad_angle_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).grad_angle_obj.obClone (msg);
      arrow_type_obj = ((WelvirioRenderingAttr)orig_obj).arrow_type_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).arrow_type_obj.obClone (msg);
      arrow_shape_obj = ((WelvirioRenderingAttr)orig_obj).arrow_shape_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).arrow_shape_obj.obClone (msg);
      shadow_offset_obj = ((WelvirioRenderingAttr)orig_obj).shadow_offset_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).shadow_offset_obj.obClone (msg);
      shadow_color_obj = ((WelvirioRenderingAttr)orig_obj).shadow_color_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).shadow_color_obj.obClone (msg);
      fill_direction_obj = ((WelvirioRenderingAttr)orig_obj).fill_direction_obj == null ? null 
	: ((WelvirioRenderingAttr)orig_obj).fill_direction_obj.obClone (msg);
      fill_amount_obj = ((WelvirioRenderingAttr)orig_obj).fill_amount_obj == null ? null 
        : ((WelvirioRenderingAttr)orig_obj).fill_amount_obj.obClone (msg);
    }

    /// <summary>
    /// Returns a new instance whose children are clones, not shared references.
    /// </summary>
    public WelvirioObject Clone (WelvirioMessage msg)
    {
      return new WelvirioRenderingAttr (this, msg);
    }

    /// <summary>
    /// Builds an instance straight from a stream. The fields start null and are all assigned by
    /// RA_read_write, so msg must be a WelvirioSLMessage.
    /// </summary>
    [DebuggerHidden]
    internal WelvirioRenderingAttr (WelvirioMessage msg) : base()
    {
      type = SPECIAL_ATTR;
      selector = 0;

      RA_read_write (msg);
    }

    /// <summary>
    /// One method serves both directions: for each field, the stream's own type decides whether the
    /// field is written or replaced by the next object read. Because both directions share this
    /// sequence, the field order here is the stream format. Moving, adding or removing a field
    /// shifts every later field for any stream already written. A msg that is not a
    /// WelvirioSLMessage makes the cast throw. The method always returns 0.
    /// </summary>
    int RA_read_write (WelvirioMessage msg)
    {
      WelvirioSLMessage sl_msg = (WelvirioSLMessage)msg;

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (resolution_obj);
      else 
	resolution_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (grad_type_obj);
      else 
	grad_type_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (grad_color_obj);
      else 
	grad_color_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (grad_center_obj);
      else
	grad_center_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (grad_length_obj);
      else 
	grad_length_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (grad_angle_obj);
      else 
	grad_angle_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (arrow_type_obj);
      else 
	arrow_type_obj = sl_msg.data_stream.ReadObject ();

      // When a READ_GGO message reads a stream below version 60, arrow shape is not read. A
      // default data point is created instead, and the next object read goes to shadow offset. In
      // every other case the field is streamed like the others.
      if (msg.type == WelvirioMessage.READ_GGO && sl_msg.stream_version < 60)
	arrow_shape_obj = new WelvirioGDataPoint (WelvirioRole.UNDEFINED_XR, null);
      else if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (arrow_shape_obj);
      else 
	arrow_shape_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (shadow_offset_obj);
      else 
	shadow_offset_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (shadow_color_obj);
      else 
	shadow_color_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (fill_direction_obj);
      else 
	fill_direction_obj = sl_msg.data_stream.ReadObject ();

      if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
	sl_msg.data_stream.WriteObject (fill_amount_obj);
      else 
	fill_amount_obj = sl_msg.data_stream.ReadObject ();

      return 0;
    }

    /// <summary>
    /// Forwards the message to all twelve children in field order and returns 0. Each child is
    /// called directly, so every field must be non-null when a traversed message arrives.
    /// </summary>
    int RA_traverse (WelvirioMessage msg)
    {
      resolution_obj.obSendMessage (msg);
      grad_type_obj.obSendMessage (msg);
      grad_color_obj.obSendMessage (msg);
      grad_center_obj.obSendMessage (msg);
      grad_length_obj.obSendMessage (msg);
      grad_angle_obj.obSendMessage (msg);
      arrow_type_obj.obSendMessage (msg);
      arrow_shape_obj.obSendMessage (msg);
      shadow_offset_obj.obSendMessage (msg);
      shadow_color_obj.obSendMessage (msg);
      fill_direction_obj.obSendMessage (msg);
      fill_amount_obj.obSendMessage (msg);

      return 0;
    }

    /// <summary>
    /// Only a change to the shadow offset, arrow type or arrow shape child has an effect, and any
    /// other affected object returns 0 untouched. The check compares references, so a clone of one
    /// of those children does not match.
    /// </summary>
    int RA_change (WelvirioMessage msg)
    {
      WelvirioBaseChangeMessage change_msg = (WelvirioBaseChangeMessage)msg;
      Object change_obj = change_msg.affected_object;

      if (change_obj == shadow_offset_obj || 
	  change_obj == arrow_type_obj ||
	  change_obj == arrow_shape_obj)
	{
	  WelvirioObject parent = this;

	  // Walks up the parent chain from this attribute. It skips ancestors whose selector is below
	  // POINT, sets recalc on the first one at or above POINT, and stops there. If the chain ends
	  // first, nothing is marked. For example, with ancestors A (below POINT), then B (at or
	  // above), then C, only B gets recalc set.
	  while (true)
	    {
	      parent = WelvirioHUtil.obGetParent (parent);

	      if (parent == null)
		break;

	      if (parent.selector < WelvirioObject.POINT)
		continue;

	      parent.recalc = true;
	      break;
	    }
	}

      return 0;
    }

    /// <summary>
    /// Returns the child object itself, not a copy, so changes made to it act on this attribute. An
    /// unknown code is reported through ErrorHandler and yields null.
    /// </summary>
    public Object GetSpecAttribute (int attribute_name)
    {
      switch (attribute_name)
	{
	case WelvirioObject.RENDERING_RESOLUTION:
	  return resolution_obj;
	case WelvirioObject.RENDERING_GRADIENT_TYPE:
	  return grad_type_obj;
	case WelvirioObject.RENDERING_GRADIENT_COLOR:
	  return grad_color_obj;
	case WelvirioObject.RENDERING_GRADIENT_CENTER:
	  return grad_center_obj;
	case WelvirioObject.RENDERING_GRADIENT_LENGTH:
	  return grad_length_obj;
	case WelvirioObject.RENDERING_GRADIENT_ANGLE:
	  return grad_angle_obj;
	case WelvirioObject.RENDERING_ARROW_TYPE:
	  return arrow_type_obj;
	case WelvirioObject.RENDERING_ARROW_SHAPE:
	  return arrow_shape_obj;
	case WelvirioObject.RENDERING_SHADOW_OFFSET:
	  return shadow_offset_obj;
	case WelvirioObject.RENDERING_SHADOW_COLOR:
	  return shadow_color_obj;
	case WelvirioObject.RENDERING_FILL_DIRECTION:
	  return fill_direction_obj;
	case WelvirioObject.RENDERING_FILL_AMOUNT:
	  return fill_amount_obj;
	}

      WelvirioGlobal.ErrorHandler ("Invalid default case.", 0, null);
      return null;
    }

    /// <summary>
    /// For each code, if the current child exists and is a DATA_POINT, the new value goes into it
    /// through WelvirioAttribute.SetAttr, and that call's result is returned. Otherwise attr
    /// replaces the field outright, and the result is true only when attr is non-null. For example,
    /// a null field given a null attr stays null and returns false. On the replace path attr must
    /// be a WelvirioObject or the cast throws. An unknown code is reported and returns false.
    /// </summary>
    public bool SetSpecAttribute (int attribute_name, Object attr)
    {
      switch (attribute_name)
        {
	case WelvirioObject.RENDERING_RESOLUTION:
	  return resolution_obj != null && resolution_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (resolution_obj, attr)
	    : (resolution_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_GRADIENT_TYPE:
	  return grad_type_obj != null && grad_type_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (grad_type_obj, attr)
	    : (grad_type_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_GRADIENT_COLOR:
	  return grad_color_obj != null && grad_color_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (grad_color_obj, attr)
	    : (grad_color_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_GRADIENT_CENTER:
	  return grad_center_obj != null && grad_center_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (grad_center_obj, attr)
	    : (grad_center_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_GRADIENT_LENGTH:
	  return grad_length_obj != null && grad_length_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (grad_length_obj, attr)
	    : (grad_length_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_GRADIENT_ANGLE:
	  return grad_angle_obj != null && grad_angle_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (grad_angle_obj, attr)
	    : (grad_angle_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_ARROW_TYPE:
	  return arrow_type_obj != null && arrow_type_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (arrow_type_obj, attr)
	    : (arrow_type_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_ARROW_SHAPE:
	  return arrow_shape_obj != null && arrow_shape_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (arrow_shape_obj, attr)
	    : (arrow_shape_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_SHADOW_OFFSET:
	  return shadow_offset_obj != null && shadow_offset_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (shadow_offset_obj, attr)
	    : (shadow_offset_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_SHADOW_COLOR:
	  return shadow_color_obj != null && shadow_color_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (shadow_color_obj, attr)
	    : (shadow_color_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_FILL_DIRECTION:
	  return fill_direction_obj != null && fill_direction_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (fill_direction_obj, attr)
	    : (fill_direction_obj = (WelvirioObject)attr) != null;
	case WelvirioObject.RENDERING_FILL_AMOUNT:
	  return fill_amount_obj != null && fill_amount_obj.type == WelvirioObject.DATA_POINT ?
	    WelvirioAttribute.SetAttr (fill_amount_obj, attr)
	    : (fill_amount_obj = (WelvirioObject)attr) != null;
	}

      WelvirioGlobal.ErrorHandler ("Invalid default case.", 0, null);
      return false;
    }

    /// <summary>
    /// For WRITE, RA_read_write takes its direction from the stream's own type, not the message
    /// type. Message types not listed return 0 without reaching the children.
    /// </summary>
    public int SendMessage (WelvirioMessage msg)
    {
      switch (msg.type)
        {
	case WelvirioMessage.CHANGE:
	  return RA_change (msg);

	case WelvirioMessage.GET_GGO:
	case WelvirioMessage.PUT_GGO:
	case WelvirioMessage.POST_GGO:
	case WelvirioMessage.FIND_PROTO:
	case WelvirioMessage.GET_BOUNDARY_BOX:
	case WelvirioMessage.HIT_TEST:
	case WelvirioMessage.SET_FENCE:
	case WelvirioMessage.SET_COLORMAP:
	case WelvirioMessage.SET_PALETTE:
	case WelvirioMessage.CLEANUP:
	case WelvirioMessage.QUERY:
	  return RA_traverse (msg);

	case WelvirioMessage.WRITE:
	  return RA_read_write (msg);
	}

      return 0;
    }
  }
}
