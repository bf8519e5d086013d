/*
 * Builds a marker from five component objects (a point, a draw type, a size, an edge color and a
 * fill color) and routes framework messages to them by type in SendMessage. The default path
 * creates defaults: a Marker_Plus draw type and a size of 9. The clone path clones each non-null
 * component. The stream path fills all five from a stream in one fixed order. When an absolute
 * transform is present, hierarchy setup wraps the transform's object in a new concat vector kept
 * in xform, and the point is set up under it. Attribute codes map either to components or to the
 * selection object in rendering_attr.
 */
using System;

namespace MiveMex
{
/** This class implements the Marker object.
*  The Marker draws a symbol at a given point location.
 */

public class WelvirioMarker: WelvirioDrawable, WelvirioInterface
{
 /// <summary>
 /// Passing null makes MarkerCreate build a default point, so pdata_obj is not left null.
 /// </summary>
 public WelvirioMarker() { MarkerCreate(null); }

 public WelvirioMarker(WelvirioObject point)
    { MarkerCreate(point); }

 /// <summary>
 /// Sets the type and flags and runs obCreate, then attaches every component; a null point is
 /// replaced by a new geometry data point.
 /// </summary>
 internal void MarkerCreate(WelvirioObject point)
 {
  object_type = WelvirioObject.MARKER;
  obj_flags = 3;

  obCreate();

  if(point != null)
   pdata_obj = point;
  else
   pdata_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);

  // Both colors start as new color data points with no source object.
  edge_color_obj = new WelvirioGDataPoint(WelvirioRole.COLOR_XR, null);
  fill_color_obj = new WelvirioGDataPoint(WelvirioRole.COLOR_XR, null);

  // The draw type is kept in the value of the data point's data_obj; ptDISetup later reads the
  // point's xf_value as flag bits.
  draw_type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
  ((WelvirioDDataValue) ((WelvirioDataPoint) draw_type_obj).data_obj).value = WelvirioB.Marker_Plus;

  // The default size of 9 is stored the same way; ptDISetup passes its xf_value plus one to the
  // point.
  size_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
  ((WelvirioDDataValue) ((WelvirioDataPoint) size_obj).data_obj).value = 9;
 }

 /// <summary>
 /// Copy constructor used by Clone: every non-null component is cloned with the same message, and
 /// null components stay null. abs_xform and cp are assigned as references, not cloned, so the copy
 /// shares them with the original.
 /// </summary>
 private WelvirioMarker(WelvirioObject orig_obj, WelvirioMessage msg)
 {
  object_type = WelvirioObject.MARKER;
  obj_flags = 3;

  pdata_obj = (((WelvirioMarker) orig_obj).pdata_obj == null) ? null :
               ((WelvirioMarker) orig_obj).pdata_obj.obClone(msg);

  draw_type_obj = (((WelvirioMarker) orig_obj).draw_type_obj == null) ? null :
               ((WelvirioMarker) orig_obj).draw_type_obj.obClone(msg);

  size_obj = (((WelvirioMarker) orig_obj).size_obj == null) ? null :
               ((WelvirioMarker) orig_obj).size_obj.obClone(msg);

  edge_color_obj = (((WelvirioMarker) orig_obj).edge_color_obj == null) ? null :
               ((WelvirioMarker) orig_obj).edge_color_obj.obClone(msg);

  fill_color_obj = (((WelvirioMarker) orig_obj).fill_color_obj == null) ? null :
               ((WelvirioMarker) orig_obj).fill_color_obj.obClone(msg);

  abs_xform = ((WelvirioMarker) orig_obj).abs_xform;
  cp = ((WelvirioMarker) orig_obj).cp;
 }

 /// <summary>
 /// Returns a new marker built by the private copy constructor.
 /// </summary>
 public WelvirioObject Clone(WelvirioMessage msg)
    { return new WelvirioMarker(this, msg); }

  // Stream constructor
 internal WelvirioMarker(WelvirioMessage msg)
 {
  // No components are created here; ptReadWrite fills all five from the stream.
  object_type = WelvirioObject.MARKER;
  obj_flags = 3;

  ptReadWrite(msg);
 }

 /// <summary>
 /// Reads or writes the components in one shared order: draw type, size, edge color, fill color,
 /// point. This order is the stream layout, so both directions must change together. Always returns
 /// 0.
 /// </summary>
 private int ptReadWrite(WelvirioMessage msg)
 {
 // The cast needs a save/load message; open_mode picks read or write for each field.
 WelvirioStream stream = ((WelvirioSLMessage) msg).stream;

  if(stream.open_mode == (byte) WelvirioMessage.OB_WRITE)
    stream.WriteObject(draw_type_obj);
  else
    draw_type_obj = stream.ReadObject();

  if(stream.open_mode == (byte) WelvirioMessage.OB_WRITE)
    stream.WriteObject(size_obj);
  else
    size_obj = stream.ReadObject();

  if(stream.open_mode == (byte) WelvirioMessage.OB_WRITE)
    stream.WriteObject(edge_color_obj);
  else
    edge_color_obj = stream.ReadObject();

  if(stream.open_mode == (byte) WelvirioMessage.OB_WRITE)
    stream.WriteObject(fill_color_obj);
  else
    fill_color_obj = stream.ReadObject();

  if(stream.open_mode == (byte) WelvirioMessage.OB_WRITE)
    stream.WriteObject(pdata_obj);
  else
    pdata_obj = stream.ReadObject();

  // Runs only after a read. If the file is older than version 4, the size data value has no name,
  // and its xf_value is not -1, the size is raised by one and xf_value is set to -1. For example,
  // a stored size of 8 becomes 9.
  if(msg.type == (byte) WelvirioMessage.OB_READ)
  {
   // backward compatibility with older file versions
   if(((WelvirioSLMessage) msg).version < WelvirioFile.WELVIRIO_OBJ_VERSION_4 &&
      ((WelvirioDataPoint) size_obj).data_obj.name == null &&
      ((WelvirioDDataValue) ((WelvirioDataPoint) size_obj).data_obj).xf_value != -1)
   {
    ((WelvirioDDataValue) ((WelvirioDataPoint) size_obj).data_obj).value++;
    ((WelvirioDDataValue) ((WelvirioDataPoint) size_obj).data_obj).xf_value = -1;
   }
  }

  return 0;
 }

 /// <summary>
 /// With an absolute transform, the transform's object is wrapped in a new concat vector that
 /// becomes xform. When that object is a PT, its element 1 is used instead. The vector is set up
 /// with no gprogram, then the point is set up under the vector. The caller's gprogram is restored
 /// at the end.
 /// </summary>
 private int ptHISetup(WelvirioMessage msg)
 {
  // The four non-point components get the unchanged message first.
  ptTraverseNoCP(msg);

  WelvirioObject abs_xform = this.abs_xform;

  if(abs_xform != null)
  {
   // This object, or element 1 of it when it is a PT, becomes the content of the new vector.
   WelvirioObject obj = ((WelvirioXformed) abs_xform).xform;
   if(obj.object_type == WelvirioObject.PT)
       obj = (WelvirioObject) (((WelvirioVector) obj).array[1]);

   // pos is a cached integer holding 1 that the container call takes as its index; it goes back to
   // the cache right after the call.
   WelvirioObject vec = WelvirioVector.vcCreateConcat(null, null, 0, null);
   WelvirioInteger pos = WelvirioUtil.NewIntegerValue(1);
    ((WelvirioContainer) vec).Delete(4 /* at the index pos */, 0, pos, true, obj, null);

   if(pos != null)
   {
     WelvirioUtil.FreeCacheObject(pos, WelvirioObj.INTEGER);
     pos = null;
   }

   // The vector goes into the xform field, not abs_xform; ptReset and ptChange use xform.
   xform = vec;

   // hi_visual is null while the vector is set up and is the vector while the point is set up.
   // Restoring the saved value lets later receivers of this message see the caller's value.
   WelvirioObject saved_gprogram = ((WelvirioHISetupMessage) msg).hi_visual;
   ((WelvirioHISetupMessage) msg).hi_visual = null;
   xform.obSendMessage(msg);
   ((WelvirioHISetupMessage) msg).hi_visual = vec;
   pdata_obj.obSendMessage(msg);
   ((WelvirioHISetupMessage) msg).hi_visual = saved_gprogram;
  }
  else
   pdata_obj.obSendMessage(msg);

  return 0;
 }

 /// <summary>
 /// Resets the non-point components, then the point. Only with an absolute transform does it also
 /// reset the vector that ptHISetup built and drop it, so the next setup builds a fresh one.
 /// </summary>
 private int ptReset(WelvirioMessage msg)
 {
  ptTraverseNoCP(msg);
  pdata_obj.obSendMessage(msg);

  if(abs_xform != null)
  {
   xform.obSendMessage(msg);
   xform = null;
  }

  return 0;
 }

 /// <summary>
 /// Draw type and size are set up first because their transformed values decide what else is set
 /// up.
 /// </summary>
 private int ptDISetup(WelvirioMessage msg)
 {
  draw_type_obj.obSendMessage(msg);
  size_obj.obSendMessage(msg);
  int dtype = (int) ((WelvirioDDataPoint) draw_type_obj).xf_value;

  // Fill color is set up only if a fill or arrow flag is set; edge color only if any other bit is
  // set. For example, a draw type with only Marker_Flag_FILL set sets up fill color but not edge
  // color.
  if((dtype & WelvirioB.Marker_Flag_FILL) != 0 ||
     (dtype & WelvirioB.Marker_Flag_ARROW_SYMBOL) != 0 ||
     (dtype & WelvirioB.Marker_Flag_ARROW_COLOR) != 0)
    fill_color_obj.obSendMessage(msg);

  if((dtype & ~(WelvirioB.Marker_Flag_FILL | WelvirioB.Marker_Flag_ARROW_SYMBOL | WelvirioB.Marker_Flag_ARROW_COLOR)) != 0)
    edge_color_obj.obSendMessage(msg);

 // pass the valid size_obj
  int saved_ssize = ((WelvirioDISetupMessage) msg).current_state;
  ((WelvirioDISetupMessage) msg).current_state = (int) ((WelvirioDDataPoint) size_obj).xf_value+1;
  // The point receives the size plus one in current_state, so a size of 9 gives 10. The caller's
  // value is restored afterwards.
  pdata_obj.obSendMessage(msg);

  ((WelvirioDISetupMessage) msg).current_state = saved_ssize;

  return 0;
 }

 /// <summary>
 /// Sends the message to draw type, size, edge color and fill color, leaving out the point.
 /// </summary>
 private int ptTraverseNoCP(WelvirioMessage msg)
 {
  draw_type_obj.obSendMessage(msg);
  size_obj.obSendMessage(msg);
  edge_color_obj.obSendMessage(msg);
  fill_color_obj.obSendMessage(msg);

  return 0;
 }

 /// <summary>
 /// Sends the message only to the point.
 /// </summary>
 private int ptTraverseCP(WelvirioMessage msg)
 {
  pdata_obj.obSendMessage(msg);
  return 0;
 }

 /// <summary>
 /// Sends to the four non-point components, then to the point last.
 /// </summary>
 private int ptTraverseSaved(WelvirioMessage msg)
 {
  ptTraverseNoCP(msg);
  ptTraverseCP(msg);

  return 0;
 }

 /// <summary>
 /// geom_changed marks this object as changed. a010 is also set when a transform is present, because the
 /// cached absolute data depends on the point or the vector.
 /// </summary>
 private int ptChange(WelvirioMessage msg)
 {
  // Only the first matching branch runs. A change in either color or in any other object leaves
  // both flags untouched.
  if(((WelvirioBaseChangeMessage) msg).selected_object == pdata_obj)
  {
   geom_changed = true;
   if(abs_xform != null)
    a010 = true;   // notify the parent - cached attr changed
  }
  else if(((WelvirioBaseChangeMessage) msg).selected_object == draw_type_obj ||
          ((WelvirioBaseChangeMessage) msg).selected_object == size_obj)
             geom_changed = true;
  else if(abs_xform != null && ((WelvirioBaseChangeMessage) msg).selected_object == xform)
   { geom_changed = true; a010 = true; }

  return 0;
 }

 /// <summary>
 /// Reports 1 for both the query and the set message.
 /// </summary>
 private int ptIsSelected(WelvirioMessage msg)
  { return 1; }

 /// <summary>
 /// Returns the component for a marker code and passes the listed numeric codes to rendering_attr.
 /// Any other code is reported through ErrorHandler and returns null.
 /// </summary>
 public Object GetSpecAttribute(int att)
 {
  switch(att)
  {
   case WelvirioB.GS_MARKER_DRAW_TYPE:
    return draw_type_obj;
   case WelvirioB.GS_MARKER_SIZE:
    return size_obj;
   case WelvirioB.GS_MARKER_POINT:
    return pdata_obj;
   case WelvirioB.GS_MARKER_EDGE_COLOR:
    return edge_color_obj;
   case WelvirioB.GS_MARKER_FILL_COLOR:
    return fill_color_obj;

   // These codes are passed through to the selection object held in rendering_attr, and yield null when
   // there is none.
   case 173:
   case 174:
   case 175:
   case 176:
   case 177:
   case 178:
   case 180:
   case 181:
   case 182:
   case 183:
    if(rendering_attr == null)
      return null;
    return ((WelvirioInterface) rendering_attr).GetSpecAttribute(att);

   // GS_SEL_OBJ returns the selection object itself.
   case WelvirioB.GS_SEL_OBJ:
    return rendering_attr;

   default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
    return null;
  }
 }

 /// <summary>
 /// For each component code, a current component that is an ATTRIBUTE object keeps its identity and
 /// gets the new value through WelvirioAttribute.SetAttr. Otherwise the field is replaced by attr,
 /// and the result is false when attr is null, though the field is still set to null.
 /// </summary>
 public bool SetSpecAttribute(int att, Object attr)
 {
  switch(att)
  {
   case WelvirioB.GS_MARKER_DRAW_TYPE:
    if(draw_type_obj != null && draw_type_obj.object_type == WelvirioObject.ATTRIBUTE)
      return WelvirioAttribute.SetAttr(draw_type_obj, attr);

    return ((draw_type_obj = (WelvirioObject) attr) != null);

   case WelvirioB.GS_MARKER_SIZE:
    if(size_obj != null && size_obj.object_type == WelvirioObject.ATTRIBUTE)
      return WelvirioAttribute.SetAttr(size_obj, attr);

    return ((size_obj = (WelvirioObject) attr) != null);

   case WelvirioB.GS_MARKER_POINT:
    if(pdata_obj != null && pdata_obj.object_type == WelvirioObject.ATTRIBUTE)
      return WelvirioAttribute.SetAttr(pdata_obj, attr);

    return ((pdata_obj = (WelvirioObject) attr) != null);

   case WelvirioB.GS_MARKER_EDGE_COLOR:
    if(edge_color_obj != null && edge_color_obj.object_type == WelvirioObject.ATTRIBUTE)
      return WelvirioAttribute.SetAttr(edge_color_obj, attr);

    return ((edge_color_obj = (WelvirioObject) attr) != null);

   case WelvirioB.GS_MARKER_FILL_COLOR:
    if(fill_color_obj != null && fill_color_obj.object_type == WelvirioObject.ATTRIBUTE)
      return WelvirioAttribute.SetAttr(fill_color_obj, attr);

    return ((fill_color_obj = (WelvirioObject) attr) != null);

   // Without a selection object these codes are accepted and ignored with true, while
   // GetSpecAttribute returns null for them.
   case 173:
   case 174:
   case 175:
   case 176:
   case 177:
   case 178:
   case 180:
   case 181:
   case 182:
   case 183:
    if(rendering_attr == null)
      return true; // unsupported PGO attribuite - ignore
    else
    return ((WelvirioInterface) rendering_attr).SetSpecAttribute(att, attr);

   // Stores attr as the selection object without checking its type; the pass-through codes go to
   // it from then on.
   case WelvirioB.GS_SEL_OBJ:
    rendering_attr = (WelvirioObject) attr;
    return true;

   default:
    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
    return false;
  }
 }

 /// <summary>
 /// Dispatches by message type; any type not listed does nothing and returns 0. OB_WRITE goes to
 /// ptReadWrite, where the stream's open mode picks reading or writing.
 /// </summary>
 public int SendMessage(WelvirioMessage msg)
 {
  switch(msg.type)
  {
   case WelvirioMessage.WELVIRIO_HI_SETUP:
    return ptHISetup(msg);

   case WelvirioMessage.WELVIRIO_DI_SETUP:
    return ptDISetup(msg);

   case WelvirioMessage.WELVIRIO_RESET:
    return ptReset(msg);

   case WelvirioMessage.WELVIRIO_CHANGE:
    return ptChange(msg);

   case WelvirioMessage.OB_WRITE:
    return ptReadWrite(msg);

   // Bounding-box and mask messages are drawn by WelvirioXDraw.ptDraw with this marker.
   case WelvirioMessage.WELVIRIO_XFORM_BBOX:
   case WelvirioMessage.WELVIRIO_DI_MASK:
    return WelvirioXDraw.ptDraw(this, msg);

   case WelvirioMessage.WELVIRIO_ADD_TO_DRAW_LIST:
    return obAddToDrawList(msg);

   case WelvirioMessage.WELVIRIO_DELETE_FROM_DRAW_LIST:
    return obDeleteFromDrawList(msg);

   case WelvirioMessage.WELVIRIO_IS_SELECTED:
   case WelvirioMessage.WELVIRIO_SET_SELECTED:
    return ptIsSelected(msg);

   // Translate and absolute-transform messages reach only the point.
   case WelvirioMessage.WELVIRIO_TRANSLATE:
   case WelvirioMessage.WELVIRIO_GET_ABS_XFORM:
   case WelvirioMessage.WELVIRIO_SET_ABS_XFORM:
    return ptTraverseCP(msg);

   // These message types go to every component, the point last.
   case 29:
   case 30:
   case 31:
   case 32:
   case 33:
   case 34:
   case 35:
   case 41:
    return ptTraverseSaved(msg);

   default:
    return 0;
  }
 }

 /// <summary>
 /// Draw type component, read as flag bits in ptDISetup.
 /// </summary>
 [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal WelvirioObject draw_type_obj;
 [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal WelvirioObject size_obj;
 /// <summary>
 /// Point component; MarkerCreate never leaves it null, but SetSpecAttribute or a stream read can
 /// replace it.
 /// </summary>
 [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal WelvirioObject pdata_obj;

 /// <summary>
 /// Edge and fill colors; ptDISetup sets up each only when the draw type bits ask for it.
 /// </summary>
 [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal WelvirioObject edge_color_obj;
 [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal WelvirioObject fill_color_obj;

 /// <summary>
 /// When non-null, hierarchy setup builds a vector from this object's xform, and changes to the
 /// point or that vector also set a010.
 /// </summary>
 [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal WelvirioObject abs_xform;
 [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal WelvirioObject cp;
 // Set to 1 for a marker drawn only while its sample is selected (the chart area's marker).
 internal int erased;
}

/// <summary>
/// Plain holder of a min and max pair; the default constructor leaves both at 0.
/// </summary>
public class WelvirioMinMax
{
 public WelvirioMinMax() { }

 public WelvirioMinMax(double min_p, double max_p)
 {
  min = min_p;
  max = max_p;
 }

 public double min, max;
}

}
