/*
 * Holds a light's five parameter objects (type, position, direction, light coefficient and ambient
 * coefficient) and a world-shading flag, and routes messages to them. SendMessage dispatches on
 * the message type. A change to a parameter object sets a010 on the parent, and WRITE messages
 * serialise the five objects in a fixed order followed by the flag byte. DI setup traverses the
 * parameter objects, then caches their numeric values and a light vector. HI setup traverses them
 * as well, with the visual cleared while world shading is on. DI setup casts the parent to
 * WelvirioViewport, so a light expects a viewport parent.
 */
using System;
using System.Diagnostics;

namespace MiveMex
{
internal class WelvirioLight : WelvirioObject, WelvirioInterface
{
  /// <summary>
  /// The *_obj fields are the parameter objects that get serialised and cloned. The plain fields
  /// further down are caches that ltDISetup fills from them.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject light_type_obj;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject light_coeff_obj;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject ambient_coeff_obj;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject light_point_obj;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject light_direction_obj;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool      world_shading;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal int       light_type;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal double    light_coeff;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal double    ambient_coeff;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioPoint   light_vector;

  /// <summary>
  /// Defaults are a light point at z = 1000, a light coefficient of 1.0 and an ambient coefficient
  /// of 0.0. world_shading starts as false.
  /// </summary>
  public WelvirioLight()
  {
    object_type = WelvirioObject.LIGHT;
    obj_flags = WelvirioObjectFlag.NONE;
    
    // initialize attributes to defaults
    obCreate();

    light_type_obj   = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
    light_point_obj  = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
    ((WelvirioGDataValue)((WelvirioGDataPoint)light_point_obj).data_obj).value.z = 1000.0;
    light_direction_obj  = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
    light_coeff_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
    ((WelvirioDDataValue)((WelvirioDDataPoint)light_coeff_obj).data_obj).value = 1.0;
    ambient_coeff_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
    ((WelvirioDDataValue)((WelvirioDDataPoint)ambient_coeff_obj).data_obj).value = 0.0;
  }

  private WelvirioLight(WelvirioObject orig_obj, WelvirioMessage msg)
  {
    // Each parameter object is cloned with the same message, and a null stays null. The cached
    // values are not copied, so they stay empty until the next DI setup.
    object_type = WelvirioObject.LIGHT;
    obj_flags = WelvirioObjectFlag.NONE;

    // clone component objects
    light_type_obj   = ((WelvirioLight)orig_obj).light_type_obj == null? null : ((WelvirioLight)orig_obj).light_type_obj.obClone(msg);
    light_point_obj  = ((WelvirioLight)orig_obj).light_point_obj == null? null : ((WelvirioLight)orig_obj).light_point_obj.obClone(msg);
    light_direction_obj  = ((WelvirioLight)orig_obj).light_direction_obj == null?
                                          null : ((WelvirioLight)orig_obj).light_direction_obj.obClone(msg);
    light_coeff_obj  = ((WelvirioLight)orig_obj).light_coeff_obj == null?
                                          null : ((WelvirioLight)orig_obj).light_coeff_obj.obClone(msg);
    ambient_coeff_obj  = ((WelvirioLight)orig_obj).ambient_coeff_obj == null?
                                          null : ((WelvirioLight)orig_obj).ambient_coeff_obj.obClone(msg);
    world_shading    = ((WelvirioLight)orig_obj).world_shading;
  }

  public WelvirioObject Clone(WelvirioMessage msg) // overload Clone
  {
    return new WelvirioLight(this, msg);
  }

/*---------------------- Object-specific functions ---------------------------*/
  [DebuggerHidden]
  internal WelvirioLight(WelvirioMessage msg)
  {
    // Fills a new light from a stream through the same routine that writes it.
    object_type = WelvirioObject.LIGHT;
    obj_flags = WelvirioObjectFlag.NONE;

    ltReadWrite(msg);
  }

  /// <summary>
  /// Reading and writing share one sequence chosen by the stream's open mode, so the field order is
  /// the same in both directions.
  /// </summary>
  int ltReadWrite(WelvirioMessage msg)
  {
    WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

    if(stream.open_mode == WelvirioMessage.WRITE)
      stream.WriteObject(light_type_obj);
    else
      light_type_obj = stream.ReadObject();

    if(stream.open_mode == WelvirioMessage.WRITE)
      stream.WriteObject(light_point_obj);
    else
      light_point_obj = stream.ReadObject();

    if(stream.open_mode == WelvirioMessage.WRITE)
      stream.WriteObject(light_direction_obj);
    else
      light_direction_obj = stream.ReadObject();

    if(stream.open_mode == WelvirioMessage.WRITE)
      stream.WriteObject(light_coeff_obj);
    else
      light_coeff_obj = stream.ReadObject();

    if(stream.open_mode == WelvirioMessage.WRITE)
      stream.WriteObject(ambient_coeff_obj);
    else
      ambient_coeff_obj = stream.ReadObject();

    // A READ_V3 stream older than version 44 carries no shading byte, so nothing is read and
    // world_shading is false. Newer streams, and every write, carry one byte, where any nonzero
    // value reads as true.
    if(msg.type == WelvirioMessage.READ_V3 && ((WelvirioSLMessage)msg).version < 44)
    {
      world_shading = false;
    }
    else
    {
      if(stream.open_mode == WelvirioMessage.WRITE)
        stream.WriteByte((byte)(world_shading ? 1 : 0));
      else
        world_shading = stream.ReadByte() == 0 ? false : true;
    }
    return 0;
  }

/*----------------------------------------------------------------------*/
  int ltDISetup(WelvirioMessage msg)
  {
WelvirioObject light_group = parent;
    ltTraverse(msg);

    // The light type is truncated to an int.
    light_type    = (int)((WelvirioDDataPoint)light_type_obj).xf_value;
    light_coeff   = ((WelvirioDDataPoint)light_coeff_obj).xf_value;
    ambient_coeff = ((WelvirioDDataPoint)ambient_coeff_obj).xf_value;

    // The vector is recomputed only when the parent reports attr_change and a light type is set;
    // otherwise the previous vector is kept. For example, a point of (0,0,1000) with a direction
    // of (0,0,0) gives (0,0,1000).
    if(((WelvirioViewport)light_group).attr_change && light_type != WelvirioLightTypeEnum.GL_NO_LIGHT)
    {
      if(light_vector == null)
        light_vector = new WelvirioPoint();

      light_vector.x = ((WelvirioGDataPoint)light_point_obj).xf_value.x;
      light_vector.y = ((WelvirioGDataPoint)light_point_obj).xf_value.y;
      light_vector.z = ((WelvirioGDataPoint)light_point_obj).xf_value.z;
      light_vector.x -= ((WelvirioGDataPoint)light_direction_obj).xf_value.x;
      light_vector.y -= ((WelvirioGDataPoint)light_direction_obj).xf_value.y;
      light_vector.z -= ((WelvirioGDataPoint)light_direction_obj).xf_value.z;
    }
    return 0;
  }

/*----------------------------------------------------------------------*/
  int ltHISetup(WelvirioMessage msg)
  {
    // With world shading on, hi_visual is cleared for the traversal and then restored, so the
    // caller gets its message back unchanged.
    if(world_shading)
    {
// Need to set up the viewport to mask out anything under it
WelvirioObject saved_viewport = ((WelvirioHISetupMessage)msg).hi_visual;

      ((WelvirioHISetupMessage)msg).hi_visual = null;
      ltTraverse(msg);
      ((WelvirioHISetupMessage)msg).hi_visual = saved_viewport;
    }
    else
    {
      ltTraverse(msg);
    }
    return 0;
  }

/*----------------------------------------------------------------------*/
  int ltTraverse(WelvirioMessage msg)
  {
    // The parameter objects always receive the message in the same order as they are serialised.
    light_type_obj.obSendMessage(msg);
    light_point_obj.obSendMessage(msg);
    light_direction_obj.obSendMessage(msg);
    light_coeff_obj.obSendMessage(msg);
    ambient_coeff_obj.obSendMessage(msg);
    return 0;
  }

/*----------------------------------------------------------------------*/
  int ltChange(WelvirioMessage msg)
  {
WelvirioObject changed_obj = ((WelvirioBaseChangeMessage)msg).selected_object;
WelvirioObject light_group = parent;

    // A change to any other object leaves a010 untouched.
    if(changed_obj == light_type_obj ||
       changed_obj == light_point_obj ||
       changed_obj == light_direction_obj)
    {
      light_group.a010 = true; // re-compute drawing matrix for light position change
    }
    else if(changed_obj == light_coeff_obj ||
            changed_obj == ambient_coeff_obj)
    {
      light_group.a010 = true; // renormalize for light coefficient change
    }

    return 0;
  }

/*----------------------------------------------------------------------*/
  public object GetSpecAttribute(int attr_id)
  {
    // Returns the parameter object itself, not a copy of its value. An unknown id is reported and
    // gives null.
    switch(attr_id)
    {
      case WelvirioAttribute.LIGHT_TYPE_REF:
        return light_type_obj;
      case WelvirioAttribute.LIGHT_POINT_REF:
        return light_point_obj;
      case WelvirioAttribute.LIGHT_DIRECTION_REF:
        return light_direction_obj;
      case WelvirioAttribute.LIGHT_COEFF_REF:
        return light_coeff_obj;
      case WelvirioAttribute.AMBIENT_COEFF_REF:
        return ambient_coeff_obj;
      default:
        WelvirioGlobal.ErrorHandler("Invalid default case.");
        break;
    }
    return null;
  }

/*----------------------------------------------------------------------*/
  public bool SetSpecAttribute(int attr_id, object attr)
  {
    switch(attr_id)
    {
      case WelvirioAttribute.LIGHT_TYPE_REF:
        // When the current object's object_type is 3, the new value is set into it through
        // SetAttr. Otherwise the field is replaced by attr, and the result is false only when attr
        // is null, which leaves the field null.
        if(light_type_obj != null && light_type_obj.object_type == 3)
          return WelvirioAttribute.SetAttr(light_type_obj, attr);
        else
          return (light_type_obj = (WelvirioObject)attr) == null? false:true;

      case WelvirioAttribute.LIGHT_POINT_REF:
        if(light_point_obj != null && light_point_obj.object_type == 3)
          return WelvirioAttribute.SetAttr(light_point_obj, attr);
        else
          return (light_point_obj = (WelvirioObject)attr) == null? false:true;

      case WelvirioAttribute.LIGHT_DIRECTION_REF:
        if(light_direction_obj != null && light_direction_obj.object_type == 3)
          return WelvirioAttribute.SetAttr(light_direction_obj, attr);
        else
          return (light_direction_obj = (WelvirioObject)attr) == null? false:true;

      case WelvirioAttribute.LIGHT_COEFF_REF:
        if(light_coeff_obj != null && light_coeff_obj.object_type == 3)
          return WelvirioAttribute.SetAttr(light_coeff_obj, attr);
        else
          return (light_coeff_obj = (WelvirioObject)attr) == null? false:true;

      case WelvirioAttribute.AMBIENT_COEFF_REF:
        if(ambient_coeff_obj != null && ambient_coeff_obj.object_type == 3)
          return WelvirioAttribute.SetAttr(ambient_coeff_obj, attr);
        else
          return (ambient_coeff_obj = (WelvirioObject)attr) == null? false:true;

      default:
        WelvirioGlobal.ErrorHandler("Invalid default case.");
        break;
    }
    return false;
  }

/*-------------------------- Handlers ------------------------------*/
  public int SendMessage(WelvirioMessage msg)
  {
    switch(msg.type) // message type
    {
      case WelvirioMessage.CHANGE:
        return ltChange(msg);

      case WelvirioMessage.WRITE:
        return ltReadWrite(msg);

      case WelvirioMessage.DI_SETUP:
        return ltDISetup(msg);

      case WelvirioMessage.HI_SETUP:
        return ltHISetup(msg);

      // Message types 7, 29 to 35 and 41 are passed on to all five parameter objects. Any type not
      // listed returns 0 without traversal.
      case 7:
      case 29:
      case 30:
      case 31:
      case 32:
      case 33:
      case 34:
      case 35:
      case 41:
        return ltTraverse(msg);

      default:
        return 0;
    }
  } /* end of SendMessage */
} /* end of WelvirioLight class */

} // end of namespace
