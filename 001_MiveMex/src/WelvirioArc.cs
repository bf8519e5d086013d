/*
 * Models a circular arc as a WelvirioPolygon whose points are computed from parameter objects for
 * the center, radius, inner radius, start and end angle, resolution and fill mode. SendMessage
 * routes each message type to one handler. Type 5 forwards to the parameters and then fills the
 * polygon's point array with the right number of point objects. Type 6 writes coordinates into
 * those points whenever the shared a006 flag is clear, and type 19 clears that flag when a
 * parameter reports a change. Persistence reads or writes one fixed field sequence, cloning copies
 * each parameter through obClone, and attribute calls address the parameters by id, passing a set
 * of ids through to the polygon.
 */
using WelvirioBasicDataValue = MiveMex.WelvirioDataValue;
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

namespace MiveMex
{
public class WelvirioArc: WelvirioDrawable, WelvirioInterface
{
  // This file's names for inherited state: the object class, and the regeneration flag (a006).
  byte props { get => obj_flags; set => obj_flags = value; }
  /// <summary>
  /// created, not_created and visible all read and write the same a006 bit, with not_created as its
  /// negation, so clearing any one of them changes all three.
  /// </summary>
  bool created { get => a006; set => a006 = value; }
  bool not_created { get => !a006; set => a006 = !value; }
  bool visible { get => a006; set => a006 = value; }
  /// <summary>
  /// The ten parameter objects forwarded to by the traversal methods; arTraverseSaved reaches all
  /// ten, arTraversePart all but first_point_obj and polygon_obj.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal WelvirioObject center_obj, vector_obj, radius_obj, min_radius_obj, start_obj, end_obj,
                     resolution_obj, polygon_obj, arc_fill_obj, first_point_obj;
  /// <summary>
  /// arDICreate compares this with WELVIRIO_ARC_DELTA_ANGLE. When they are equal, end_obj is used
  /// as the end angle. Otherwise its value is added to the start, so start 30 and end 90 end the
  /// arc at 120 degrees.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal byte angle_type;

  /// <summary>
  /// Sets default parameters: resolution 100, end angle 360, fill 0 (WELVIRIO_ARC_OPEN) and
  /// WELVIRIO_ARC_DELTA_ANGLE. obCreate is called last, after every field has been set.
  /// </summary>
  public WelvirioArc()
  {
    type = 18; // WELVIRIO_ARC;
    props = 3;

    radius_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR);
    min_radius_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR);
    center_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR);
    // vector_obj starts as a copy of the center's value, then is raised by 100 in z.
    vector_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR);
    ((WelvirioGDataValue)((WelvirioDataPoint)vector_obj).data_obj).value.CopyFrom(((WelvirioGDataValue)((WelvirioDataPoint)center_obj).data_obj).value);
    ((WelvirioGDataValue)((WelvirioDataPoint)vector_obj).data_obj).value.z += 100;

    resolution_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR);
    ((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value = 100.0;

    start_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR);
    end_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR);
    ((WelvirioDDataValue)((WelvirioDataPoint)end_obj).data_obj).value = 360.0;

    arc_fill_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR);
    ((WelvirioDDataValue)((WelvirioDataPoint)arc_fill_obj).data_obj).value = 0.0;

    first_point_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR);
    ((WelvirioDataPoint)first_point_obj).data_obj.type = 3;

    // The point array is marked not_saveable. The clone and reading constructors set this flag
    // again on whichever polygon they end up holding.
    polygon_obj = new WelvirioPolygon(-1);
    ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
      
    // Only needed for WELVIRIO_ARC_DELTA arcs, which is deprecated
    polygon_obj.xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX, null, null);

    angle_type = WelvirioArc.WELVIRIO_ARC_DELTA_ANGLE;
    ((WelvirioPolygon)polygon_obj).anti_aliasing = 2;

    obCreate(); // Do architectural setup
  }

  // For use by obClone, obCloneTop.
  public WelvirioObject Clone(WelvirioMessage msg)
  {
    return new WelvirioArc(this, msg);
  }

  // Inside, will clone argument objects if msg was a clone message.

  WelvirioArc(WelvirioObject object_cs, WelvirioMessage msg)
  {
    type = 18; // WELVIRIO_ARC;
    props = 3;

    // Every parameter is cloned with the same message; a null field in the source stays null in
    // the copy.
    center_obj = ((WelvirioArc)object_cs).center_obj == null ? null : ((WelvirioArc)object_cs).center_obj.obClone(msg);
    vector_obj = ((WelvirioArc)object_cs).vector_obj == null ? null : ((WelvirioArc)object_cs).vector_obj.obClone(msg);
    radius_obj = ((WelvirioArc)object_cs).radius_obj == null ? null : ((WelvirioArc)object_cs).radius_obj.obClone(msg);
    min_radius_obj = ((WelvirioArc)object_cs).min_radius_obj == null ? null : ((WelvirioArc)object_cs).min_radius_obj.obClone(msg);
    start_obj = ((WelvirioArc)object_cs).start_obj == null ? null : ((WelvirioArc)object_cs).start_obj.obClone(msg);
    end_obj = ((WelvirioArc)object_cs).end_obj == null ? null : ((WelvirioArc)object_cs).end_obj.obClone(msg);
    arc_fill_obj = ((WelvirioArc)object_cs).arc_fill_obj == null ? null : ((WelvirioArc)object_cs).arc_fill_obj.obClone(msg);

    // At level 3 the source polygon's xform is detached so the polygon clones without it. The
    // xform is then cloned alone at level 2, the message is put back to level 3 and the xform is
    // reattached, leaving the source arc as it was.
    if (((WelvirioCloneMessage)msg).level == 3)
    { // Need to ignore clone message to clone polygon differently for performance reasons.

      // Only needed for WELVIRIO_ARC_DELTA arcs, which is deprecated.
      WelvirioObject save_polygon_xform = ((WelvirioArc)object_cs).polygon_obj.xform;
      ((WelvirioArc)object_cs).polygon_obj.xform = null;

      polygon_obj = ((WelvirioArc)object_cs).polygon_obj == null ? null : ((WelvirioArc)object_cs).polygon_obj.obClone(msg);

      ((WelvirioCloneMessage)msg).level = 2;

      polygon_obj.xform = save_polygon_xform == null ? null : save_polygon_xform.obClone(msg);

      ((WelvirioCloneMessage)msg).level = 3;

      ((WelvirioArc)object_cs).polygon_obj.xform = save_polygon_xform;

      // End: Only needed for WELVIRIO_ARC_DELTA arcs, which is deprecated.
    }
    else
      polygon_obj = ((WelvirioArc)object_cs).polygon_obj == null ? null : ((WelvirioArc)object_cs).polygon_obj.obClone(msg);

    resolution_obj = ((WelvirioArc)object_cs).resolution_obj == null ? null : ((WelvirioArc)object_cs).resolution_obj.obClone(msg);
    angle_type = ((WelvirioArc)object_cs).angle_type;
    first_point_obj = ((WelvirioArc)object_cs).first_point_obj == null ? null : ((WelvirioArc)object_cs).first_point_obj.obClone(msg);
    ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
  }

  // For use by obReadData.
  [System.Diagnostics.DebuggerHidden()]
  internal WelvirioArc(WelvirioMessage msg)
  {
    type = 18; // WELVIRIO_ARC;
    props = 3;

    // Fills every field from the stream. This must come before the not_saveable line, which needs
    // polygon_obj to have been read.
    arReadWrite(msg);
    ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
  }

  /// <summary>
  /// Writes when the stream's obj_type is 36 and reads otherwise, always in the same field order,
  /// so reading and writing stay aligned. Fields that type-37 messages with an older file_version
  /// never stored get defaults instead of stream data.
  /// </summary>
  int arReadWrite(WelvirioMessage msg)
  {
    WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

    if (stream.obj_type == 36)
      stream.WriteObject(resolution_obj);
    else
      resolution_obj = stream.ReadObject();

    if (stream.obj_type == 36)
      stream.WriteObject(arc_fill_obj);
    else
      arc_fill_obj = stream.ReadObject();

    if (stream.obj_type == 36)
      stream.WriteObject(center_obj);
    else
      center_obj = stream.ReadObject();

    if (stream.obj_type == 36)
      stream.WriteObject(vector_obj);
    else
      vector_obj = stream.ReadObject();

    if (stream.obj_type == 36)
      stream.WriteObject(radius_obj);
    else
      radius_obj = stream.ReadObject();

    // For type-37 messages with a file_version below 87, min_radius_obj is not in the stream and
    // becomes a new default point.
    if (msg.type == 37 &&
        ((WelvirioSLMessage)msg).file_version < 87)
      min_radius_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR);
    else if (stream.obj_type == 36)
      stream.WriteObject(min_radius_obj);
    else
      min_radius_obj = stream.ReadObject();

    if (stream.obj_type == 36)
      stream.WriteObject(start_obj);
    else
      start_obj = stream.ReadObject();

    if (stream.obj_type == 36)
      stream.WriteObject(end_obj);
    else
      end_obj = stream.ReadObject();

    // Below version 48 first_point_obj is not in the stream and a fresh geometric point is created
    // instead.
    if (msg.type == 37 && ((WelvirioSLMessage)msg).file_version < 48)
      first_point_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR);
    else if (stream.obj_type == 36)
      stream.WriteObject(first_point_obj);
    else
      first_point_obj = stream.ReadObject();

    if (stream.obj_type == 36)
      stream.WriteObject(polygon_obj);
    else
      polygon_obj = stream.ReadObject();

    // Below version 19, a fill value equal to WELVIRIO_ARC_SEGMENT is read back as
    // WELVIRIO_ARC_OPEN. This check needs arc_fill_obj, which was read earlier.
    if (msg.type == 37 && ((WelvirioSLMessage)msg).file_version < 19 &&
        ((WelvirioDDataValue)((WelvirioDataPoint)arc_fill_obj).data_obj).value == WELVIRIO_ARC_SEGMENT)
      ((WelvirioDDataValue)((WelvirioDataPoint)arc_fill_obj).data_obj).value = WELVIRIO_ARC_OPEN;

    // Below version 30 no angle-type byte is stored and WELVIRIO_ARC_DELTA_ANGLE is assumed.
    if (msg.type == 37 &&
        ((WelvirioSLMessage)msg).file_version < 30)
      angle_type = WELVIRIO_ARC_DELTA_ANGLE;
    else if (stream.obj_type == 36)
      stream.WriteByte(angle_type);
    else
      angle_type = stream.ReadByte();

    // Below version 25 the polygon gets a new matrix xform, which arDICreate later expects to find
    // on it.
    if (msg.type == 37 &&
        ((WelvirioSLMessage)msg).file_version < 25)
    {
      WelvirioXform xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX, null, null );
      polygon_obj.xform = xform;
    }

    return 0;
  }

  /// <summary>
  /// The parameters get the message before arHICreate builds the point array from their values; the
  /// polygon gets it last.
  /// </summary>
  int arHISetup(WelvirioMessage msg)
  {
    arTraversePart(msg);
    arHICreate(msg);
    polygon_obj.obSendMessage(msg);    

    return 0;
  }

  /// <summary>
  /// Coordinates are recomputed only while a006 is clear, which arChange causes, and the flag is
  /// set again afterwards.
  /// </summary>
  int arDISetup(WelvirioMessage msg)
  {
    arTraversePart(msg);
    
    WelvirioObject polygon = polygon_obj;

    if (!created)
    {
      arDICreate(msg);
      created = true;
    }

    int fill = (int)((WelvirioDDataValue)((WelvirioDataPoint)arc_fill_obj).data_obj).value;

    if (fill == WELVIRIO_ARC_SEGMENT)
    {
      // For segment fill, a polygon open_type of 0 gives -1. Otherwise the resolution value is
      // used, e.g. 100, which is the index of the last outer-arc point arDICreate writes before
      // the inner arc starts at 101.
      if ((int)((WelvirioDDataPoint)((WelvirioPolygon)polygon).open_type).xf_value == 0)
        ((WelvirioPolygon)polygon).exclude_segment = -1;
      else
      {
        int num_pts = (int)((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value;
        ((WelvirioPolygon)polygon).exclude_segment = num_pts;
      }
    }

    polygon_obj.obSendMessage(msg);

    return 0;
  }

  /// <summary>
  /// The polygon handles the message before its point array is flushed.
  /// </summary>
  int arReset(WelvirioMessage msg)
  {
    arTraversePart(msg);
    polygon_obj.obSendMessage(msg);
    ((WelvirioBasicContainer)((WelvirioPolygon)polygon_obj).pt_array).Flush(0);  // Do not array_traverse on data objects
    return 0;
  }

  /// <summary>
  /// None of these eight fields is null-checked, so each must be set whenever a message arrives
  /// here.
  /// </summary>
  int arTraversePart(WelvirioMessage msg)
  {
    resolution_obj.obSendMessage(msg);
    arc_fill_obj.obSendMessage(msg);
    radius_obj.obSendMessage(msg);
    min_radius_obj.obSendMessage(msg);
    start_obj.obSendMessage(msg);
    end_obj.obSendMessage(msg);
    center_obj.obSendMessage(msg);
    vector_obj.obSendMessage(msg);
    return 0;
  }

  int arTraverseCP(WelvirioMessage msg)
  {
    center_obj.obSendMessage(msg);
    vector_obj.obSendMessage(msg);
    return 0;
  }

  /// <summary>
  /// Forwards to the center and vector, then to the polygon with its points.
  /// </summary>
  int arTraverseAllPoints(WelvirioMessage msg)
  {
    arTraverseCP(msg);
    polygon_obj.obSendMessage(msg);
    return 0;
  }

  /// <summary>
  /// Reaches all ten parameter objects: the eight from arTraversePart plus first_point_obj and
  /// polygon_obj.
  /// </summary>
  int arTraverseSaved(WelvirioMessage msg)
  {
    arTraversePart(msg);
    first_point_obj.obSendMessage(msg);
    polygon_obj.obSendMessage(msg);
    return 0;
  }

  /// <summary>
  /// A change from resolution_obj or arc_fill_obj, or from any sender other than polygon_obj,
  /// clears a006, so the next arDISetup recomputes coordinates. A change reported by polygon_obj
  /// leaves the flag as it is.
  /// </summary>
  int arChange(WelvirioMessage msg)
  {
    WelvirioObject sender = ((WelvirioBaseChangeMessage)msg).sender;

    if (sender == resolution_obj || sender == arc_fill_obj)
      visible = false;
    else if (sender != polygon_obj)
    {
      not_created = true;
      created = false;
    }
    return 0;
  }

  /// <summary>
  /// Sizes the point array to match what arDICreate will write. The first slot receives
  /// first_point_obj and each later slot an obCloneTop of the previous point, so a null first point
  /// leaves every slot null.
  /// </summary>
  int arHICreate(WelvirioMessage msg)
  {
    WelvirioObject polygon = polygon_obj;
    WelvirioObject pt, pt_array;
    int num_pts, j;

    num_pts = (int)((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value;
    // The resolution is clamped to at least 1, plus one point to close the sweep. Resolution 100
    // gives 101 points, and 0 or a negative value gives 2.
    num_pts = (num_pts > 1 ? num_pts : 1) + 1;

    int fill = (int)((WelvirioDDataValue)((WelvirioDataPoint)arc_fill_obj).data_obj).value;

    // The fill value is truncated to int. With resolution 100, open fill gives 101 points, closed
    // and any unknown value give 102 (one extra for the center), and segment gives 202 (an outer
    // and an inner arc).
    switch (fill)
    {
      case WELVIRIO_ARC_OPEN:
        ((WelvirioPolygon)polygon).tail_number = 0;
        break;

      case WELVIRIO_ARC_CLOSED:
      default:
        ((WelvirioPolygon)polygon).tail_number = 1;
        num_pts++;
        break;

      case WELVIRIO_ARC_SEGMENT:
        ((WelvirioPolygon)polygon).tail_number = 0;
        num_pts *= 2;
        break;
    }
    pt_array = ((WelvirioPolygon)polygon).pt_array;
    pt = first_point_obj;
    ((WelvirioContainer)pt_array).Add(pt, 0, 0, null, null);
      
    for (j = 1; j < num_pts; j++)
    {
      pt = pt == null ? null : pt.obCloneTop(1, null);
      ((WelvirioContainer)pt_array).Add(pt, 0, 0, null, null);
    }
    return 0;
  }

  /// <summary>
  /// Writes coordinates into the existing point array in order, using current_index as a cursor.
  /// The array must already hold as many points as arHICreate sized it for with the same resolution
  /// and fill.
  /// </summary>
  int arDICreate(WelvirioMessage msg)
  {
    WelvirioObject elt;
    WelvirioObject polygon = polygon_obj;
    WelvirioObject center, vector, xform, obj1, obj2, pt_array;
    WelvirioObject data1, data2;
    double start_angle, end_angle, step, angle, x, y, z, radius;
    int num_pts, j;

    num_pts = (int)((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value;
    // Clamped to at least 1 but without arHICreate's +1; the inclusive loop below supplies the
    // extra point.
    num_pts = (num_pts > 1 ? num_pts : 1);
      
    start_angle = ((WelvirioDDataPoint)start_obj).xf_value;
    end_angle = ((WelvirioDDataPoint)end_obj).xf_value;
    if (angle_type != WelvirioArc.WELVIRIO_ARC_DELTA_ANGLE)
      end_angle += start_angle;

    radius = ((WelvirioDDataPoint)radius_obj).xf_value;
    center = center_obj;
    vector = vector_obj;
    x = ((WelvirioGDataValue)((WelvirioDataPoint)center).data_obj).xf_value.x;
    y = ((WelvirioGDataValue)((WelvirioDataPoint)center).data_obj).xf_value.y;
    z = ((WelvirioGDataValue)((WelvirioDataPoint)center).data_obj).xf_value.z;
      
    // Example: start 0, end 90 and resolution 2 give a step of 45. With center (0,0,0) and radius
    // 10, the points fall at 0, 45 and 90 degrees: (10,0), (7.07,7.07) and (0,10).
    step = (end_angle - start_angle) / num_pts;
    pt_array = ((WelvirioPolygon)polygon).pt_array;
    ((WelvirioDynArray)pt_array).current_index = -1;
    
    for (j = 0; j <= num_pts; j++)
    {
      elt = (WelvirioObject)((WelvirioDynArray)pt_array).array[++((WelvirioDynArray)pt_array).current_index];
      elt = ((WelvirioDataPoint)elt).data_obj;
      // Angles are in degrees and converted to radians. Every point lies in the xy plane at the
      // center's z.
      angle = (start_angle + (step*j)) / 180.0 * Math.PI;
      ((WelvirioGDataValue)elt).value.x = x + radius * Math.Cos(angle);
      ((WelvirioGDataValue)elt).value.y = y + radius * Math.Sin(angle);
      ((WelvirioGDataValue)elt).value.z = z;
      
      // Points whose value is still marked not_defined are pushed through obChangeUntilGen with
      // this arc as the source.
      if (((WelvirioBasicDataValue)elt).not_defined)
        ((WelvirioBasicDataValue)elt).obChangeUntilGen(null, this);
    }

    switch ((int)((WelvirioDDataValue)((WelvirioDataPoint)arc_fill_obj).data_obj).value)
    {
      case WELVIRIO_ARC_OPEN:
        ((WelvirioPolygon)polygon).convex = 1;
        break;

      case WELVIRIO_ARC_CLOSED:
      default:
        // The point after the arc is the center itself, which turns the arc into a pie shape.
        elt = (WelvirioObject)((WelvirioDynArray)pt_array).array[++((WelvirioDynArray)pt_array).current_index];
        elt = ((WelvirioDataPoint)elt).data_obj;
        ((WelvirioGDataValue)elt).value.CopyFrom(((WelvirioGDataValue)((WelvirioDataPoint)center).data_obj).xf_value);

        if (((WelvirioBasicDataValue)elt).not_defined)
          ((WelvirioBasicDataValue)elt).obChangeUntilGen(null, this);

        // The pie is flagged convex 1 when the sweep is under 180 degrees and 2 otherwise, e.g. a
        // 0 to 270 sweep gives 2.
        if (Math.Abs(start_angle - end_angle) < 180.0)
          ((WelvirioPolygon)polygon).convex = 1;
        else
          ((WelvirioPolygon)polygon).convex = 2;
        break;

      case WELVIRIO_ARC_SEGMENT:
        ((WelvirioPolygon)polygon).convex = 2;
        // The inner arc uses min_radius_obj and runs from the end angle back to the start, so the
        // outline continues without crossing itself.
        radius = ((WelvirioDDataPoint)min_radius_obj).xf_value;
        for (j = 0; j <= num_pts; j++)
        {
          elt = (WelvirioObject)((WelvirioDynArray)pt_array).array[++((WelvirioDynArray)pt_array).current_index];
          elt = ((WelvirioDataPoint)elt).data_obj;
          angle = (end_angle - step*j) / 180.0 * Math.PI;
          ((WelvirioGDataValue)elt).value.x = x + radius * Math.Cos(angle);
          ((WelvirioGDataValue)elt).value.y = y + radius * Math.Sin(angle);
          ((WelvirioGDataValue)elt).value.z = z;
      
          if (((WelvirioBasicDataValue)elt).not_defined)
            ((WelvirioBasicDataValue)elt).obChangeUntilGen(null, this);
        }
        break;
    }

    // Only needed for WELVIRIO_ARC_DELTA arcs, which is deprecated.
    xform = ((WelvirioPolygon)polygon).xform;
    // The xform's two points receive the center and vector values.
    obj1 = ((WelvirioXform)xform).obj1;
    obj2 = ((WelvirioXform)xform).obj2;

    ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).value = ((WelvirioGDataValue)((WelvirioDataPoint)center).data_obj).xf_value;
    ((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).value = ((WelvirioGDataValue)((WelvirioDataPoint)vector).data_obj).xf_value;

    data1 = ((WelvirioDataPoint)obj1).data_obj;
    data2 = ((WelvirioDataPoint)obj2).data_obj;

    if (((WelvirioBasicDataValue)data1).not_defined)
      ((WelvirioBasicDataValue)data1).obChangeUntilGen(null, this);

    if (((WelvirioBasicDataValue)data2).not_defined)
      ((WelvirioBasicDataValue)data2).obChangeUntilGen(null, this);

    // End: ONLY POSSIBLY NEEDED FOR DELTA ARCS

    return 0;
  }

  /// <summary>
  /// Returns the polygon's own result for the draw message.
  /// </summary>
  int arDraw(WelvirioMessage msg)
  {
    return polygon_obj.obSendMessage(msg);
  }

  [System.Diagnostics.DebuggerHidden()]
  internal int arSizeAdjust()
  {
    return 0;
  }

  // Interface functions

  public object GetSpecAttribute(int attr)
  {
    // Each id returns the parameter object itself, so callers can change it in place.
    switch (attr)
    {
      case WELVIRIO_CENTER_ATTR: return center_obj;
      case WELVIRIO_VECTOR_ATTR: return vector_obj;
      case WELVIRIO_RADIUS_ATTR: return radius_obj;
      case WELVIRIO_MIN_RADIUS_ATTR: return min_radius_obj;
      case WELVIRIO_START_ANGLE_ATTR: return start_obj;
      case WELVIRIO_END_ANGLE_ATTR: return end_obj;
      // angle_type is the only value returned as a new double instead of a field.
      case WELVIRIO_ANGLE_TYPE_ATTR: return WelvirioUtil.NewDoubleValue((double)angle_type);
      case WELVIRIO_RESOLUTION_ATTR:
      case WELVIRIO_ALT_RESOLUTION_ATTR: return resolution_obj;
      case WELVIRIO_ARC_FILL_ATTR: return arc_fill_obj;
      case WELVIRIO_FIRST_POINT_ATTR: return first_point_obj;
      case WELVIRIO_POLYGON_ATTR: return polygon_obj;

      // These ids belong to the polygon and are answered by it.
      case 32: case 34: case 35: case 36: case 37: case 38:
      case 67: case 128:
      case 173: case 174: case 175: case 176: case 177: case 178:
      case 179: case 180: case 181: case 182: case 183: case 184:
      case 236: case 238: case 240:
        return ((WelvirioInterface)polygon_obj).GetSpecAttribute(attr);

      // Unknown ids are reported through ErrorHandler and yield null.
      default:
        WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
        return null;
    }
  }

  /// <summary>
  /// For each parameter, a current object of type 3 is updated in place through SetAttr. Otherwise
  /// the field is replaced by attr_val, and the result tells whether the new value is non-null.
  /// </summary>
  public bool SetSpecAttribute(int attr, object attr_val)
  {
    switch (attr)
    {
      case WELVIRIO_MIN_RADIUS_ATTR:
        if (min_radius_obj != null && min_radius_obj.type == 3)
          return WelvirioAttribute.SetAttr(min_radius_obj, attr_val);
        return (min_radius_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_CENTER_ATTR:
        if (center_obj != null && center_obj.type == 3)
          return WelvirioAttribute.SetAttr(center_obj, attr_val);
        return (center_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_VECTOR_ATTR:
        if (vector_obj != null && vector_obj.type == 3)
          return WelvirioAttribute.SetAttr(vector_obj, attr_val);
        return (vector_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_RADIUS_ATTR:
        if (radius_obj != null && radius_obj.type == 3)
          return WelvirioAttribute.SetAttr(radius_obj, attr_val);
        return (radius_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_START_ANGLE_ATTR:
        if (start_obj != null && start_obj.type == 3)
          return WelvirioAttribute.SetAttr(start_obj, attr_val);
        return (start_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_END_ANGLE_ATTR:
        if (end_obj != null && end_obj.type == 3)
          return WelvirioAttribute.SetAttr(end_obj, attr_val);
        return (end_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_RESOLUTION_ATTR:
      case WELVIRIO_ALT_RESOLUTION_ATTR:
        if (resolution_obj != null && resolution_obj.type == 3)
          return WelvirioAttribute.SetAttr(resolution_obj, attr_val);
        return (resolution_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_ARC_FILL_ATTR:
        if (arc_fill_obj != null && arc_fill_obj.type == 3)
          return WelvirioAttribute.SetAttr(arc_fill_obj, attr_val);
        return (arc_fill_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_FIRST_POINT_ATTR:
        if (first_point_obj != null && first_point_obj.type == 3)
          return WelvirioAttribute.SetAttr(first_point_obj, attr_val);
        return (first_point_obj = (WelvirioObject)attr_val) != null;

      case WELVIRIO_POLYGON_ATTR:
        // The polygon is replaced outright and true is returned even for null.
        polygon_obj = (WelvirioObject)attr_val;
        return true;

      case WELVIRIO_ANGLE_TYPE_ATTR:
        // The double value is truncated to a byte, so 1.9 becomes 1 (WELVIRIO_ARC_DELTA_ANGLE).
        angle_type = (byte)((WelvirioDouble)(attr_val)).dvalue;
        return true;

      case 32: case 34: case 35: case 36: case 37: case 38:
      case 67: case 128:
      case 173: case 174: case 175: case 176: case 177: case 178:
      case 179: case 180: case 181: case 182: case 183: case 184:
      case 236: case 238: case 240:
        return ((WelvirioInterface)polygon_obj).SetSpecAttribute(attr, attr_val);

      default:
        WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
        return false;
    }
  }

  /// <summary>
  /// Dispatches on msg.type. Types 24 and 25 reach only the center and vector, the types sent to
  /// arTraverseSaved reach all ten parameters, and type 26 reaches the center, the vector and the
  /// polygon.
  /// </summary>
  public int SendMessage(WelvirioMessage msg)
  {
    switch (msg.type)
    {
      // High-level messages
      case 5:
        return arHISetup(msg);
      case 6:
        return arDISetup(msg);
      case 7:
        return arReset(msg);
      case 19:
        return arChange(msg);

      // Persistence messages
      case 36:
        // Within arReadWrite, the stream's own obj_type decides whether it writes or reads.
        return arReadWrite(msg);

      case 26:
        return arTraverseAllPoints(msg);

      // Other messages
      case 22:
      case 23:
      case 38:
      case 39:
        return arDraw(msg);

      case 16:
        return obAddToDrawList(msg);
      case 17:
        return obDeleteFromDrawList(msg);

      case 24:
      case 25:
        return arTraverseCP(msg);

      case 29:
      case 30:
      case 31:
      case 32:
      case 33:
      case 34:
      case 35:
      case 41:
        return arTraverseSaved(msg);

      default:
        // Any other message type returns 0 without reaching the parameters or the polygon.
        return 0; // Ignore unknown messages
    }
  }

    /// <summary>
    /// Attribute ids handled by GetSpecAttribute and SetSpecAttribute; 61 and 279 both address
    /// resolution_obj.
    /// </summary>
    internal const int WELVIRIO_CENTER_ATTR = 48;
    internal const int WELVIRIO_VECTOR_ATTR = 58;
    internal const int WELVIRIO_RADIUS_ATTR = 49;
    internal const int WELVIRIO_START_ANGLE_ATTR = 50;
    internal const int WELVIRIO_END_ANGLE_ATTR = 51;
    internal const int WELVIRIO_RESOLUTION_ATTR = 61;
    internal const int WELVIRIO_ALT_RESOLUTION_ATTR = 279;
    internal const int WELVIRIO_ARC_FILL_ATTR = 59;
    internal const int WELVIRIO_FIRST_POINT_ATTR = 219;
    internal const int WELVIRIO_ANGLE_TYPE_ATTR = 164;
    internal const int WELVIRIO_POLYGON_ATTR = 60;
    internal const int WELVIRIO_MIN_RADIUS_ATTR = 272;
    internal const byte WELVIRIO_ARC_DELTA_ANGLE = 1;
    /// <summary>
    /// Fill modes read from arc_fill_obj after truncation to int. arHICreate and arDICreate treat
    /// any other value like WELVIRIO_ARC_CLOSED.
    /// </summary>
    internal const int WELVIRIO_ARC_OPEN = 0;
    internal const int WELVIRIO_ARC_CLOSED = 1;
    internal const int WELVIRIO_ARC_SEGMENT = 2;
}
}
