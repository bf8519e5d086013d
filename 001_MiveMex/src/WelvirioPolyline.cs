/*
 * Builds and keeps up a drawable that places clones of a point marker's data at evenly spaced
 * parameter values along a path transform. The points can be joined either through the shared
 * polygon or by one two-point polygon per consecutive pair, and a marker clone can be drawn at
 * each point. SendMessage hands each message type to a handler. High-intensity setup (plHICreate)
 * builds pt_array, drawn_obj and the combined xform_obj, and interactive-display setup
 * (plDICreate) then moves each instance by driving the path's factor and copying the resulting
 * matrix. plChange picks the rebuild needed through hi_valid and a006, plReset drops all built
 * state, and plReadWrite streams only the saved parts in a fixed order.
 */
using System;
using System.Diagnostics;

namespace MiveMex
{
  /// <summary>
  ///	A polyline drawable object.
  ///	<p/>
  ///   The polyline places copies of its point marker along a path
  ///   and may connect the points with a polygon or with individual
  ///   line segments.
  /// </summary>

  public class WelvirioPolyline : WelvirioDrawable, WelvirioInterface
  {
    // Object type of a reference.
    // Open types of a polygon's outline (WelvirioOpenType): closed, open, and the continuous tail.
    internal const int CLOSED = 0, OPEN = 1, CONTINUOUS = 2;
    private const int REFERENCE_OBJ_TYPE = 3;
    // Object type of a list.
    private const int LIST_OBJ_TYPE = 10;
    // Type of a concatenated xform.
    private const int CONCATENATE_XF_TYPE = 18;
    // Stream mode used when writing.
    private const int WRITE_MODE = 36;
    // Message type used when reading.
    private const int READ_MSG = 37;
    // Setup message type and its cache type.
    private const int SETUP_MSG = 6;
    private const int SETUP_MSG_CACHE = 14;

    // Attribute identifiers handled by the polyline itself.
    private const int ATTR_PATH_XFORM = 52;
    private const int ATTR_PATH_FACTOR = 53;
    private const int ATTR_POLYGON = 60;
    private const int ATTR_POS_TYPE = 71;
    private const int ATTR_DONT_USE_PATH = 76;
    private const int ATTR_DRAW_MARKERS = 77;
    private const int ATTR_POINT = 78;
    private const int ATTR_INTEGER_RANGE = 107;
    private const int ATTR_CLONE_TYPE = 108;
    private const int ATTR_DRAW_LINES = 124;
    private const int ATTR_SEGMENTS = 125;
    private const int ATTR_STATE = 126;
    private const int ATTR_INVERSED = 129;
    private const int ATTR_DRAWN_OBJ = 142;

    /// <summary>
    /// When set, plHICreate builds no translate by origin_obj, so instances are placed by the path
    /// transform alone.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool dont_use_origin;
    /// <summary>
    /// When set, plHICreate leaves xform_obj null and gives instances no per-point matrix, so
    /// plDICreate returns before moving anything; the origin translate, if any, goes onto the
    /// polygon and drawn container instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool dont_use_path;
    /// <summary>
    /// Within this class it is only streamed and read or written as an attribute.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool integer_range;
    /// <summary>
    /// Passed to every obCloneTop call in plHICreate; streams older than version 23 do not carry it
    /// and read it as 1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte clone_type;
    /// <summary>
    /// Its value selects spacing in plDICreate: 2 adds one extra point and starts at zero, 1 starts
    /// half a step in, 3 and 5 start one step in, 4 and 6 start at zero; other values reach
    /// ErrorHandler.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject pos_type_obj;
    /// <summary>
    /// A nonzero value makes plHICreate clone the marker once per point into a "Markers" array
    /// inside drawn_obj.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject draw_markers_obj;
    /// <summary>
    /// A nonzero value joins the points with lines, either through polygon_obj or through per-pair
    /// polygons, as segments_obj decides.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject draw_lines_obj;
    /// <summary>
    /// A nonzero value, with lines on, builds one two-point polygon per consecutive pair of points
    /// instead of filling polygon_obj.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject segments_obj;
    /// <summary>
    /// Its value, normally between 0 and 1, is read by plSetSegmentsVis to pick the single segment
    /// to hide.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject state_obj;
    /// <summary>
    /// Index in the segment array of the polygon that plSetSegmentsVis has hidden, or -1 when none
    /// is hidden.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int last_invisible;
    /// <summary>
    /// Cast to WelvirioMarker in plHICreate; the data object held by its pdata_obj is the prototype
    /// cloned for every point.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject point_obj;
    /// <summary>
    /// Its value is the point count n; plHICreate derives the number of instances from it and
    /// plDICreate divides by it to space the parameter.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject path_factor_obj;
    /// <summary>
    /// After the public constructor this is a PATH_XF xform; plDICreate sets its factor once per
    /// point and reads back its matrix.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject path_xform;
    /// <summary>
    /// Starts at the path's first point; used as the translate source when dont_use_origin is
    /// clear.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject origin_obj;
    /// <summary>
    /// Prototype for per-pair segment clones, and without segments the polygon that receives
    /// references to the points directly.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject polygon_obj;
    /// <summary>
    /// Built by plHICreate: the path xform alone, or the origin translate concatenated with it;
    /// null when the path is not used, which makes plDICreate skip moving.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject xform_obj;
    /// <summary>
    /// Instances built by plHICreate: n_factor entries, plus two more when the polygon's
    /// tail_number is 2; null when nothing was built.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject pt_array;
    /// <summary>
    /// Container built by plHICreate that holds a "Polygons" array first, when segments are drawn,
    /// and then a "Markers" array; plSetSegmentsVis relies on that order.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject drawn_obj;
    /// <summary>
    /// A nonzero value mirrors each parameter to 1 - value, both for point placement and for the
    /// hidden segment.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject inversed_obj;

    /*-------------------------------------------------------------------
    * Creates a polyline instance.
    *
    * A point marker, a polygon and a path xform can be specified.
    * If null is passed, a default object is created instead.
    *
    * A supplied path xform is used as is; a translate or matrix
    * xform is wrapped into a new path xform; any other xform
    * generates an error.
    *
    *------------------------------------------------------------------*/
    public WelvirioPolyline(WelvirioObject point_obj_p, WelvirioObject polygon_obj_p,
      WelvirioObject pt_array_p)
    {
      // The same type and flag codes are set by all three constructors.
      object_type = 24;
      obj_flags = 3;

      obCreate();

      // Default clone type, the same value assigned when reading an old stream.
      clone_type = 1;

      point_obj = point_obj_p;
      path_xform = pt_array_p;
      polygon_obj = polygon_obj_p;

      // Path factor, draw markers, draw lines and position type data points start at 1.0; segments
      // and state keep whatever value a new data point holds.
      path_factor_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)path_factor_obj).data_obj).value = 1.0;

      draw_markers_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)draw_markers_obj).
       data_obj).value = 1.0;

      draw_lines_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)draw_lines_obj).
       data_obj).value = 1.0;

      segments_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);

      state_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);

      pos_type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
      ((WelvirioDDataValue)((WelvirioDataPoint)pos_type_obj).data_obj).
       value = 1.0;

      // The default marker's data is named "Point", so plHICreate names instances "Point0",
      // "Point1" and so on.
      if(point_obj == null)
      {
        point_obj = new WelvirioMarker();
        WelvirioObject pdat_obj = ((WelvirioMarker)point_obj).pdata_obj;
        ((WelvirioDataPoint)pdat_obj).data_obj.name = "Point";
      }

      // A supplied polygon is emptied, because plHICreate appends references to the generated
      // points to it.
      if(polygon_obj == null)
      {
        polygon_obj = new WelvirioPolygon(-1, (WelvirioObject)null);
      }
      else
      {
        WelvirioPolygon polygon = (WelvirioPolygon)polygon_obj;

        if(((WelvirioDynArray)polygon.pt_array).size != 0)
          ((WelvirioBasicContainer)polygon.pt_array).Flush(0);
      }

      if(path_xform == null)
      {
        path_xform = new WelvirioXform(WelvirioRole.GEOM_XR,
                         WelvirioXformType.PATH_XF, (WelvirioObject)null, (WelvirioObject)null);
      }
      else
      {
        // Object type 6 is kept as is; 9 and 10 become the first operand of a new PATH_XF; any
        // other type is reported through ErrorHandler.
        switch(path_xform.object_type)
        {
          case 6:
          break;

          case 9:
          case 10:
          path_xform = new WelvirioXform(WelvirioRole.GEOM_XR,
                        WelvirioXformType.PATH_XF, path_xform, (WelvirioObject)null);
          break;

          default:
          WelvirioGlobal.ErrorHandler("Invalid path xform.", 0, null);
          break;
        }
      }

      // The origin is taken from the path's first point, so with the defaults the translate starts
      // where the path starts.
      origin_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR,
                  ((WelvirioXform)path_xform).xfGetFirstPoint());

      inversed_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);

      WelvirioDynArray polygon_ptarr =
        (WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array;

      // The references in the polygon's point array are rebuilt by plHICreate, so they are not
      // streamed; -1 means no segment is hidden yet.
      polygon_ptarr.not_saveable = true;
      last_invisible = -1;
    }

    /************************************************************************
    * Method used internally by Clone().
    ************************************************************************/

    public WelvirioObject Clone(WelvirioMessage msg)
    {
      // The copy constructor does the deep copy, with msg passed through to every part's obClone.
      return new WelvirioPolyline(this, msg);
    }

    /************************************************************************
    * Constructor to create a copy of the original object.
    * The created object will have the same attributes.
    ************************************************************************/

    private WelvirioPolyline(WelvirioObject orig_obj, WelvirioMessage msg)
    {
      object_type = 24;
      obj_flags = 3;

      // Flags are copied by value and each part is cloned with obClone(msg), with null parts
      // staying null. drawn_obj, xform_obj and pt_array are not copied, so the copy builds its own
      // on its next setup.
      dont_use_path = ((WelvirioPolyline)orig_obj).dont_use_path;
      dont_use_origin = ((WelvirioPolyline)orig_obj).dont_use_origin;
      integer_range = ((WelvirioPolyline)orig_obj).integer_range;
      clone_type = ((WelvirioPolyline)orig_obj).clone_type;
      draw_markers_obj = (((WelvirioPolyline)orig_obj).
                 draw_markers_obj == null) ? null :
       ((WelvirioPolyline)orig_obj).draw_markers_obj.obClone(msg);
      draw_lines_obj = (((WelvirioPolyline)orig_obj).
               draw_lines_obj == null) ? null :
       ((WelvirioPolyline)orig_obj).draw_lines_obj.obClone(msg);
      segments_obj = (((WelvirioPolyline)orig_obj).segments_obj == null)
      ? null : ((WelvirioPolyline)orig_obj).segments_obj.obClone(msg);
      state_obj = (((WelvirioPolyline)orig_obj).state_obj == null) ? null :
       ((WelvirioPolyline)orig_obj).state_obj.obClone(msg);
      pos_type_obj = (((WelvirioPolyline)orig_obj).pos_type_obj == null) ? null :
       ((WelvirioPolyline)orig_obj).pos_type_obj.obClone(msg);
      path_factor_obj = (((WelvirioPolyline)orig_obj).path_factor_obj == null) ?
      null : ((WelvirioPolyline)orig_obj).path_factor_obj.obClone(msg);
      point_obj = (((WelvirioPolyline)orig_obj).point_obj == null) ? null :
        ((WelvirioPolyline)orig_obj).point_obj.obClone(msg);
      path_xform = (((WelvirioPolyline)orig_obj).path_xform == null) ? null :
        ((WelvirioPolyline)orig_obj).path_xform.obClone(msg);
      polygon_obj = (((WelvirioPolyline)orig_obj).polygon_obj == null) ? null :
        ((WelvirioPolyline)orig_obj).polygon_obj.obClone(msg);
      origin_obj = (((WelvirioPolyline)orig_obj).origin_obj == null) ? null :
        ((WelvirioPolyline)orig_obj).origin_obj.obClone(msg);
      inversed_obj = (((WelvirioPolyline)orig_obj).inversed_obj == null) ? null :
        ((WelvirioPolyline)orig_obj).inversed_obj.obClone(msg);

      // Applied again to the cloned polygon's own point array, so its rebuilt references are not
      // streamed either.
      WelvirioDynArray polygon_ptarr =
        (WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array;

      polygon_ptarr.not_saveable = true;
      last_invisible = -1;
    }

    /*---------------------------------------------------------------------
    * Constructor used when reading the object from a stream.
    */
    [DebuggerHidden]
    internal WelvirioPolyline(WelvirioMessage msg)
    {
      object_type = 24;
      obj_flags = 3;

      // plReadWrite sets every streamed part, including polygon_obj, which the next line
      // dereferences.
      plReadWrite(msg);

      WelvirioDynArray polygon_ptarr =
        (WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array;

      polygon_ptarr.not_saveable = true;
      last_invisible = -1;
    }

    /*---------------------------------------------------------------------
    *
    */
    private int plReadWrite(WelvirioMessage msg)
    {
      // One routine serves both directions: each field is written or read at the same position, so
      // the order of the blocks below is the stream layout. Flags are one byte each, and any
      // nonzero byte reads as true.
      WelvirioStream s = ((WelvirioSLMessage)msg).stream;

      if(s.open_mode == WRITE_MODE)
        s.WriteByte((dont_use_origin)?(byte)1:(byte)0);
      else
        dont_use_origin = (s.ReadByte() == 0) ? false : true;

      if(s.open_mode == WRITE_MODE)
        s.WriteByte((dont_use_path)?(byte)1:(byte)0);
      else
        dont_use_path = (s.ReadByte() == 0) ? false : true;

      if(s.open_mode == WRITE_MODE)
        s.WriteByte((integer_range) ? (byte)1 : (byte)0);
      else
        integer_range = (s.ReadByte() == 0) ? false : true;

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(draw_markers_obj);
      else
        draw_markers_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(draw_lines_obj);
      else
        draw_lines_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(segments_obj);
      else
        segments_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(state_obj);
      else
        state_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(pos_type_obj);
      else
        pos_type_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(path_factor_obj);
      else
        path_factor_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(path_xform);
      else
        path_xform = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(origin_obj);
      else
        origin_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(inversed_obj);
      else
        inversed_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(point_obj);
      else
        point_obj = s.ReadObject();

      if(s.open_mode == WRITE_MODE)
        s.WriteObject(polygon_obj);
      else
        polygon_obj = s.ReadObject();

      // Older versions do not store the clone type.
      if(msg.type == READ_MSG &&
       ((WelvirioSLMessage)msg).version < 23)
      {
        clone_type = 1;
      }
      else
      {
        // Writes, and reads from version 23 on, carry clone_type as the final byte.
        if(s.open_mode == WRITE_MODE)
          s.WriteByte(clone_type);
        else
          clone_type = s.ReadByte();
      }
      return 0;
    }

    /*---------------------------------------------------------------------
    * High Intensity mode setup
    *
    */
    private int plHISetup(WelvirioMessage msg)
    {
      // The parts are sent first so their values are current when plHICreate reads them;
      // afterwards the built objects get the message. xform_obj already contains path_xform when
      // set, so only one of the two is sent.
      plTraversePart(msg);
      plHICreate(msg);

      polygon_obj.obSendMessage(msg);

      if(drawn_obj != null)
        drawn_obj.obSendMessage(msg);

      if(xform_obj != null)
        xform_obj.obSendMessage(msg);
      else
        path_xform.obSendMessage(msg);

      point_obj.obSendMessage(msg);

      return 0;
    }

    /*
    * Reset handler.
    */
    private int plReset(WelvirioMessage msg)
    {
      // Reset goes to the same objects as high-intensity setup, before the built state is dropped
      // below.
      plTraversePart(msg);
      polygon_obj.obSendMessage(msg);

      if(drawn_obj != null)
        drawn_obj.obSendMessage(msg);

      if(xform_obj != null)
        xform_obj.obSendMessage(msg);
      else
        path_xform.obSendMessage(msg);

      point_obj.obSendMessage(msg);

      // Built objects are released and the polygon is flushed, since plHICreate appended
      // references to it and would append them again on the next build. a030b is cleared because
      // plHICreate may have placed the origin translate there.
      xform_obj = null;
      drawn_obj = null;
      pt_array = null;
      polygon_obj.a030b = null;
      ((WelvirioBasicContainer)((WelvirioPolygon)polygon_obj).pt_array).Flush(0);
      last_invisible = -1;
      return 0;
    }

    /*
    * Infrequent traversals handler.
    * Traverses the saved parts and the created internal objects.
    */
    private int plTravereseAll(WelvirioMessage msg)
    {
      // Besides the saved parts, this also visits the built point array and drawn container when
      // they exist.
      plTraverseSaved(msg);

      if(pt_array != null)
        pt_array.obSendMessage(msg);

      if(drawn_obj != null)
        drawn_obj.obSendMessage(msg);

     return 0;
    }

    /*---------------------------------------------------------------------
    * Interactive Display mode setup
    *
    * Creates the point positions once, then updates the object.
    */
    private int plDISetup(WelvirioMessage msg)
    {
      // a006 starts clear and is cleared again by plChange on any geometry change, so plDICreate
      // runs once per build or change and not on every setup.
      plTraversePart(msg);

      if(!a006)
      {
        plDICreate(msg);
        a006 = true;
      }

      // Segment visibility is refreshed on every setup, so a state change takes effect without a
      // rebuild, which is why plChange ignores state_obj.
      plSetSegmentsVis();

      // The polygon only has points when lines are drawn without segments, so an empty one gets no
      // message.
      if(((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).size != 0)
        polygon_obj.obSendMessage(msg);

      if(drawn_obj != null)
        drawn_obj.obSendMessage(msg);

      // Points are moved by plDICreate. The path xform is sent only when setup_valid is clear on it.
      if(!path_xform.setup_valid)
      {
        if(xform_obj != null)
          xform_obj.obSendMessage(msg);
        else
          path_xform.obSendMessage(msg);
      }
      return 0;
    }

    [DebuggerHidden]
    internal void plSetSegmentsVis()
    {
      // Both flags are read from the current transformed values; without both, or without a built
      // container, no segment array exists to hide from.
      bool segments_vis = ((int)((WelvirioDDataValue)((WelvirioDataPoint)
       draw_lines_obj).data_obj).xf_value != 0);
      bool draw_segments = ((int)((WelvirioDDataValue)((WelvirioDataPoint)
       segments_obj).data_obj).xf_value != 0);

      WelvirioObject draw_obj = drawn_obj;

      if(draw_obj == null || !segments_vis || !draw_segments)
        return;

      // The first element is fetched from either a list or a dynamic array; plHICreate adds the
      // "Polygons" array first when segments are built.
      if(draw_obj.object_type == LIST_OBJ_TYPE)
        ((WelvirioList)draw_obj).current_index = ((WelvirioList)draw_obj).start;
      else
        ((WelvirioDynArray)draw_obj).current_index = -1;

      WelvirioObject polygons;

      if(draw_obj.object_type == LIST_OBJ_TYPE)
        polygons = (WelvirioObject)((WelvirioList)draw_obj).lsGetElemSetNext();
      else
        polygons = (WelvirioObject)((WelvirioDynArray)draw_obj).array[
          ++((WelvirioDynArray)draw_obj).current_index];

      WelvirioObject dynarr;

      // The state value picks the segment and is mirrored when inversed_obj is nonzero.
      double value = ((WelvirioDDataValue)((WelvirioDataPoint)state_obj).
       data_obj).xf_value;
      int inversed_value = (int)((WelvirioDDataPoint)inversed_obj).xf_value;
      if(inversed_value != 0)
        value = 1.0 - value;

      int n_drawn = ((WelvirioDynArray)polygons).size;
      int prev_index = last_invisible;
      // With 4 segments and value 0.5: (5 * 0.5 + 1e-6) truncates to 2, minus 1 gives index 1.
      // Value 0 gives -1 and value 1 gives 4, and both hide nothing. The 1e-6 lifts a product that
      // falls just below a whole number through rounding.
      int invis_index = (int)((n_drawn + 1)*value + 1e-6) - 1;

      // Same index as last time, so the visibility flags are already right.
      if(invis_index == prev_index)
        return;

      // The previously hidden segment is shown again, if it lies within the current array.
      if(prev_index >= 0 && prev_index <= n_drawn-1)
      {
        dynarr = (WelvirioObject)((WelvirioDynArray)polygons).array[prev_index];
        WelvirioUtil.obSetVisibility(dynarr, 1, this);
      }

      // Only an index inside the array is hidden; -1 or n_drawn leaves every segment shown.
      if(invis_index >=0 && invis_index <= n_drawn-1)
      {
        dynarr = (WelvirioObject)((WelvirioDynArray)polygons).array[invis_index];
        WelvirioUtil.obSetVisibility(dynarr, 0, this);
      }

      last_invisible = invis_index;
    }

    /*-------------------------------------------------------------------
    * Control point query
    */
    private int plTraverseCP(WelvirioMessage msg)
    {
      // Control points are only the origin and the path, not the generated instances.
      origin_obj.obSendMessage(msg);
      path_xform.obSendMessage(msg);

      return 0;
    }

    /*-------------------------------------------------------------------
    * Traverses the path and all drawn points.
    */
    private int plTraverseAllPoints(WelvirioMessage msg)
    {
      // The polygon is only visited when it holds references, and the drawn container only when it
      // was built.
      origin_obj.obSendMessage(msg);
      path_xform.obSendMessage(msg);

      if(((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).size != 0)
        polygon_obj.obSendMessage(msg);

      if(drawn_obj != null)
        drawn_obj.obSendMessage(msg);

      return 0;
    }

    /*----------------------------------------------------------------------
    * Common traversal routines.
    *
    * These routines are not handlers, they are called by
    * appropriate handlers.
    */
    private int plTraversePart(WelvirioMessage msg)
    {
      // Sends the message to the data parts shared by every handler, but not to the path, point or
      // polygon, which each handler sends to separately.
      path_factor_obj.obSendMessage(msg);
      draw_markers_obj.obSendMessage(msg);
      draw_lines_obj.obSendMessage(msg);
      segments_obj.obSendMessage(msg);
      state_obj.obSendMessage(msg);
      pos_type_obj.obSendMessage(msg);
      origin_obj.obSendMessage(msg);
      inversed_obj.obSendMessage(msg);

      return 0;
    }

    private int plTraverseSaved(WelvirioMessage msg)
    {
      // The path, point and polygon are the remaining streamed parts, so together with
      // plTraversePart this covers what plReadWrite streams.
      plTraversePart(msg);

      /* Main parts of the polyline */
      path_xform.obSendMessage(msg);
      point_obj.obSendMessage(msg);
      polygon_obj.obSendMessage(msg);

      return 0;
    }

    /*-----------------------------------------------------------------------
    */
    private int plTraverseAllDrawnRevUntil(WelvirioMessage msg)
    {
      // Drawn objects are tried first; the polygon is only asked when the container returned 0, so
      // the first nonzero result wins.
      int result = 0;

      if(drawn_obj != null)
        result = drawn_obj.obSendMessage(msg);

      if(result == 0 && ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).
       pt_array).size != 0)
        result = polygon_obj.obSendMessage(msg);

      return result;
    }

    /*-----------------------------------------------------------------------
    */
    private int plTraverseAllDrawnRevRval(WelvirioMessage msg)
    {
      // Unlike the Until variant, both are always asked when present and their results are ORed
      // together.
      int result = 0;

      if(drawn_obj != null)
        result = drawn_obj.obSendMessage(msg);

      if(((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).size != 0)
        result |= polygon_obj.obSendMessage(msg);

      return result;
    }

    /*-----------------------------------------------------------------------
    * Change handler
    *
    * Individual part changed
    */
    private int plChange(WelvirioMessage msg)
    {
      // The change message names the part that changed; the branches below decide which rebuild it
      // needs.
      WelvirioObject changed_obj = ((WelvirioBaseChangeMessage)msg).selected_object;

      // Polygon, drawn container and state changes need no rebuild; state is applied through
      // plSetSegmentsVis on the next interactive setup.
      if(changed_obj == polygon_obj || changed_obj == drawn_obj ||
       changed_obj == state_obj)
        return 0;
      else if(changed_obj == path_factor_obj ||
       changed_obj == draw_markers_obj ||
       changed_obj == draw_lines_obj ||
       changed_obj == segments_obj)
        hi_valid = false;
      else if(changed_obj == pos_type_obj)
      {
        // The position type can add a point (type 2), so besides invalidating high-intensity mode,
        // the path factor's data is also flagged as changed.
        hi_valid = false;
        ((WelvirioDataPoint)path_factor_obj).data_obj.
         obChangeUntilGen(null, this);
      }
      else
      {
        // Any other part (path, origin, point, inversed) moves the points, so geometry is flagged
        // and plDICreate reruns on the next interactive setup.
        geom_changed = true;
        a006 = false;
      }

      return 0;
    }


    /*----------------------------------------------------------------------
    *
    * High Intensity mode creation
    */
    [DebuggerHidden]
    internal void plHICreate(WelvirioMessage msg)
    {
      WelvirioObject polygon, point, path_xf;
      WelvirioObject inst_obj, child_obj, copy_obj, points, drawn;
      WelvirioObject point_data_obj, original_data_obj, g0_dp, inst_xform;
      WelvirioObject[] g0;
      int i, j, n, n_factor, num, num_polygons;
      byte save;
      bool use_path, use_origin, segments_vis, draw_markers, draw_segments;
      string save_name;

      // Tells plDICreate to call SetMultipliedResource once for the arrays built below.
      a020 = true;

      // A setup message is sent so the data values are computed before xf_value is read; the
      // cached message is freed right after.
      WelvirioMessage pmsg = WelvirioUtil.NewMessage(SETUP_MSG);

      ((WelvirioDataPoint)path_factor_obj).data_obj.obSendMessage(pmsg);
      ((WelvirioDataPoint)pos_type_obj).data_obj.obSendMessage(pmsg);

      ((WelvirioDataPoint)draw_markers_obj).data_obj.obSendMessage(pmsg);
      ((WelvirioDataPoint)draw_lines_obj).data_obj.obSendMessage(pmsg);
      ((WelvirioDataPoint)segments_obj).data_obj.obSendMessage(pmsg);

      WelvirioUtil.FreeCacheObject(pmsg, SETUP_MSG_CACHE);
      pmsg = null;

      n = (int)((WelvirioDDataValue)((WelvirioDataPoint)path_factor_obj).
       data_obj).xf_value;
      num = (int)((WelvirioDDataValue)((WelvirioDataPoint)pos_type_obj).
       data_obj).xf_value;

      draw_markers = (int)((WelvirioDDataValue)((WelvirioDataPoint)draw_markers_obj).
       data_obj).xf_value != 0;
      segments_vis = (int)((WelvirioDDataValue)((WelvirioDataPoint)draw_lines_obj).
       data_obj).xf_value != 0;
      draw_segments = (int)((WelvirioDDataValue)((WelvirioDataPoint)segments_obj).
       data_obj).xf_value != 0;

      // Examples: n = 4 with type 2 gives 5 points, with type 1 gives 4; n = -3 with type 2 gives
      // -2, which is clamped to 0.
      n_factor = n;
      if(num == 2 && n_factor != 0)
        n_factor += 1;
      n_factor = (n_factor > 0)? n_factor : 0;

      // Nothing is built with no points, with a single point when lines are on, or when neither
      // lines nor markers are drawn.
      if(n_factor < 1 || n_factor < 2 && segments_vis != false ||
          !segments_vis && !draw_markers)
      {
        drawn_obj = null;
        pt_array = null;
        return;
      }

      polygon = polygon_obj;
      point = point_obj;
      path_xf = path_xform;

      use_path = !dont_use_path;
      use_origin = !dont_use_origin;

      // Capacity n_factor + 2 leaves room for the two tail points added when the polygon's
      // tail_number is 2.
      points = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT,
                               n_factor + 2, 0);
      points.name = "Points";
      points.has_resources = true;

      pt_array = points;

      // The container is only needed for markers or per-pair segments; lines without segments use
      // polygon_obj itself.
      if(draw_markers || segments_vis && draw_segments != false)
      {
        drawn = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT, 2, 0);
        drawn.a024 = a024;
        drawn_obj = drawn;
      }
      else
      {
        drawn = null;
        drawn_obj = null;
      }

      WelvirioObject origin_xform = origin_obj;

      // The origin translate wraps origin_obj without an operand of its own.
      if(use_origin)
        inst_xform = new WelvirioXform(WelvirioRole.GEOM_XR,
                                  WelvirioXformType.TRANSLATE_XF,
                                  (WelvirioObject)null, origin_xform);
      else
        inst_xform = null;

      // With the path in use, instances get their position through xform_obj, with the translate
      // concatenated first when there is one.
      if(use_path)
      {
        if(inst_xform != null)
          xform_obj = new WelvirioXform(WelvirioRole.GEOM_XR,
                                   WelvirioXformType.CONCATENATE_XF,
                                   inst_xform, path_xf);
        else
          xform_obj = path_xf;
      }
      else
      {
        // Without the path, the translate, if any, is attached to the polygon used for plain lines
        // and to the drawn container instead.
        xform_obj = null;
        if(segments_vis && !draw_segments)
          polygon_obj.a030b = inst_xform;
        if(drawn != null)
          drawn.a030b = inst_xform;
      }

      point_data_obj = ((WelvirioMarker)point).pdata_obj;
      original_data_obj = ((WelvirioDataPoint)point_data_obj).data_obj;

      // The point's data is cloned once per position. Its dynamic_flag and name are cleared for the
      // cloning and restored after the loop, so the shared original is left as it was.
      save = original_data_obj.dynamic_flag;
      original_data_obj.dynamic_flag = 0;

      save_name = original_data_obj.name;
      original_data_obj.name = null;

      // Each clone receives its own MATRIX_XF; plDICreate copies the path matrix into it,
      // unwrapping a concatenation to reach this matrix as obj2.
      for(i = 0; i < n_factor; i++)
      {
        inst_obj = original_data_obj.obCloneTop(clone_type, null);

        if(use_path)
        {
          copy_obj = new WelvirioXform(WelvirioRole.GEOM_XR,
                    WelvirioXformType.MATRIX_XF, (WelvirioObject)null, (WelvirioObject)null);

          if(inst_obj.a030b != null)
            copy_obj = new WelvirioXform(WelvirioRole.GEOM_XR,
                    WelvirioXformType.CONCATENATE_XF, inst_obj.a030b, copy_obj);

          inst_obj.a030b = copy_obj;
        }

        // Names get the index appended, e.g. "Point0", "Point1".
        if(save_name != null)
          inst_obj.name = save_name + i;

        ((WelvirioContainer)points).Add(inst_obj, 0, 0, null, null);
      }

      /* Restore parameters */
      original_data_obj.name = save_name;
      original_data_obj.dynamic_flag = save;

      /* Create polygons */
      if(segments_vis)
      {
        // One two-point polygon per consecutive pair; n_factor points give n_factor - 1 polygons
        // in an array sized n_factor.
        if(draw_segments)
        {
          num_polygons = n_factor;
          child_obj = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT,
                        num_polygons, 0);
          child_obj.a024 = 3;
          child_obj.name = "Polygons";
          child_obj.has_resources = true;
          ((WelvirioContainer)drawn).Add(child_obj, 0, 0, null, null);

          save_name = polygon.name;
          polygon.name = null;

          // g0 slides along the points: with 3 points the pairs are (0,1) and (1,2), and the
          // clones are named with suffixes 0 and 1.
          g0 = new WelvirioObject[2];
          g0[1] = (WelvirioObject)((WelvirioDynArray)points).array[0];
          for(i = 1; i < n_factor; i++)
          {
            g0[0] = g0[1];
            g0[1] = (WelvirioObject)((WelvirioDynArray)points).array[i];

            copy_obj = polygon.obCloneTop(clone_type, null);

            if(save_name != null)
              copy_obj.name = save_name + (i-1);

            ((WelvirioContainer)child_obj).Add(copy_obj, 0, 0, null, null);

            for(j = 0; j < 2; j++)
            {
              g0_dp = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, g0[j]);
              ((WelvirioContainer)((WelvirioPolygon)copy_obj).pt_array).
               Add(g0_dp, 0, 0, null, null);
            }
          }
          polygon.name = save_name;
        }
        else
        {
          // Without segments, every point is referenced directly from the prototype polygon's
          // point array, which plReset flushes again.
          for(i = 0; i < n_factor; i++)
          {
            inst_obj = (WelvirioObject)((WelvirioDynArray)points).array[i];

            g0_dp = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, inst_obj);
            ((WelvirioContainer)((WelvirioPolygon)polygon).
             pt_array).Add(g0_dp, 0, 0, null, null);
          }

          // For tail_number 2, two extra points with their own matrix xforms go into both the
          // polygon and pt_array; plDICreate places them at the last and first positions.
          if(((WelvirioPolygon)polygon).tail_number == 2)
          {
            for(i = 0; i < 2; i++)
            {
              g0_dp = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
              inst_obj = ((WelvirioDataPoint)g0_dp).data_obj;
              inst_obj.a030b = new WelvirioXform(WelvirioRole.GEOM_XR,
                                 WelvirioXformType.MATRIX_XF,
                                 (WelvirioObject)null, (WelvirioObject)null);
              ((WelvirioContainer)((WelvirioPolygon)polygon).pt_array).
               Add(g0_dp, 0, 0, null, null);
              ((WelvirioContainer)points).
               Add(inst_obj, 0, 0, null, null);
            }
          }
        }
      }

      /* Create markers */
      if(draw_markers)
      {
        // The marker is cloned once per point into a "Markers" array, which is added after any
        // "Polygons" array.
        child_obj = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT,
                     n_factor, 0);
        child_obj.name = "Markers";
        child_obj.has_resources = true;
        child_obj.a024 = 3;
        ((WelvirioContainer)drawn).Add(child_obj, 0, 0, null, null);

        save_name = point.name;
        point.name = null;

        for(i = 0; i < n_factor; i++)
        {
          // The marker's data point is pointed at this instance before cloning, so the clone
          // refers to it; after the loop it is pointed back at the original.
          inst_obj = (WelvirioObject)((WelvirioDynArray)points).array[i];

          ((WelvirioDataPoint)point_data_obj).data_obj = inst_obj;

          save = inst_obj.dynamic_flag;
          // dynamic_flag is set to 2 while the marker is cloned and restored right after, so the clone of
          // the point is affected only during that step.
          inst_obj.dynamic_flag = 2;

          copy_obj = point.obCloneTop(clone_type, null);

          if(save_name != null)
            copy_obj.name = save_name + i;

          inst_obj.dynamic_flag = save;

          ((WelvirioContainer)child_obj).Add(copy_obj, 0, 0, null, null);
        }
        point.name = save_name;
        ((WelvirioDataPoint)point_data_obj).data_obj = original_data_obj;
      }
    }

    /*----------------------------------------------------------------------
    *
    * Interactive Display mode creation
    *
    */
    [DebuggerHidden]
    internal void plDICreate(WelvirioMessage msg)
    {
      // Moves the instances built by plHICreate along the path; it does nothing unless that build
      // produced points.
      WelvirioObject child_obj, obj, pt_array, path_xf, path_factor;
      WelvirioMessage path_msg;
      int i, n_factor, num, n, to_pt;
      bool inversed;
      double start_value = 0.0;
      double value = 0.0;

      pt_array = this.pt_array;
      if(pt_array == null)
        return;

      path_xf = xform_obj;
      // Even without a path xform, a fresh build still needs the resource step below, so the
      // method only returns early when there is neither.
      if(path_xf == null && !a020)
        return;

      n = (int)((WelvirioDDataValue)((WelvirioDataPoint)path_factor_obj).
       data_obj).xf_value;
      num = (int)((WelvirioDDataValue)((WelvirioDataPoint)pos_type_obj).
       data_obj).xf_value;

      n_factor = n;
      if(num == 2 && n_factor != 0)
        n_factor += 1;
      n_factor = (n_factor > 0)? n_factor : 0;

      // For n = 4: type 1 starts at 0.125, giving 0.125, 0.375, 0.625, 0.875; type 2 (5 points)
      // gives 0, 0.25, 0.5, 0.75, 1; type 3 gives 0.25 to 1.0.
      switch(num)
      {
        case 2:
        case 4:
        case 6:
          start_value = 0.0;
        break;

        case 1:
          start_value = 0.5/(double)n;
        break;

        case 3:
        case 5:
          start_value = 1.0/(double)n;
        break;

        default:
          WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
        break;
      }

      // Runs once after each high-intensity build, which set a020.
      if(a020)
      {
        a020 = false;

        WelvirioSeries.SetMultipliedResource(this, this.pt_array, start_value);
      }

      // Without a path there is nothing to move; the instances keep their positions.
      if(path_xf == null)
        return;

      /*--------------------------------------------------
      * Move the points to their new positions
      */

      WelvirioObject path_parameter = ((WelvirioXform)path_xform).xfGetFactor();
      path_factor = ((WelvirioDataPoint)path_parameter).data_obj;

      inversed = (int)((WelvirioDDataPoint)inversed_obj).xf_value != 0;

      path_msg = WelvirioUtil.NewMessage(SETUP_MSG);
      ((WelvirioSetupMessage)path_msg).parent = this;

      // A filled polygon also covers the two tail points; otherwise only the n_factor instances
      // are moved.
      to_pt = ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).size;
      if(to_pt == 0)
        to_pt = n_factor;

      for(i = 0; i < to_pt; i++)
      {
        child_obj = (WelvirioObject)((WelvirioDynArray)pt_array).array[i];

        if(i < n_factor)
        {
          // The per-point matrix is the second operand when plHICreate concatenated it after an
          // existing xform.
          obj = child_obj.a030b;
          if(((WelvirioXform)obj).type == CONCATENATE_XF_TYPE)
            obj = ((WelvirioXform)obj).obj2;

          switch(num)
          {
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
              // A single point takes the start value directly.
              if(n_factor == 1)
                value = start_value;
              else
                value = (double)i/(double)n + start_value;
            break;

            case 1:
              value = (double)i/(double)n + start_value;
            break;

            default:
              WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
            break;
          }

        } /*if(i < n_factor)*/
        else // Extra points past the last point of the trace
        {
          // Tail points hold a bare MATRIX_XF. The first is placed at the last point's parameter
          // and the second at the first point's, e.g. 0.75 and 0 for type 4 with n = 4.
          obj = child_obj.a030b;
          if(i == n_factor)
            value = (double)(n_factor-1)/(double)n + start_value;
          else
            value = start_value;
        } /* else - if(i >= n_factor) */

        if(inversed)
          value = 1.0 - value;

        ((WelvirioDDataValue)path_factor).value = value;

        // The factor must change before the setup message is sent, or the path matrix copied below
        // would still hold the previous point's position.
        if(path_factor.setup_valid)
          path_factor.obChangeUntilGen(null, this);

        path_xf.obSendMessage(path_msg);

        ((WelvirioMatrix)((WelvirioXform)obj).obj1).CopyMatrix(
          ((WelvirioXform)path_xf).matrix);

        // The copied matrix is announced as changed only when the xform's setup is valid.
        if(obj.setup_valid)
          obj.obChangeUntilGen(null, this);
      }

      WelvirioUtil.FreeCacheObject(path_msg, SETUP_MSG_CACHE);
      path_msg = null;
    }

    /*----------------------------------------------------------------------
    *
    * Draw Mode
    */
    private int plDraw(WelvirioMessage msg)
    {
      // The polygon is drawn only when it holds references, and the drawn container only when it
      // was built.
      if(((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).size != 0 &&
       polygon_obj != null)
        polygon_obj.obSendMessage(msg);

      if(drawn_obj != null)
        drawn_obj.obSendMessage(msg);

      return 0;
    }


    /*----------------------------------------------------------------------
    * WelvirioInterface
    *
    * Get/Set special attributes.
    */

    public object GetSpecAttribute(int attribute)
    {
      // Parts are returned as the objects themselves, so changes to them affect this polyline.
      switch(attribute)
      {
      case ATTR_POS_TYPE:
      return pos_type_obj;

      case ATTR_DRAW_MARKERS:
      return draw_markers_obj;

      case ATTR_PATH_XFORM:
      return path_xform;

      case ATTR_PATH_FACTOR:
      return path_factor_obj;

      case ATTR_CLONE_TYPE:
      // Byte and flag fields are returned as new double values; flags become 0 or 1.
      return WelvirioUtil.NewDoubleValue((double)clone_type);

      case ATTR_DONT_USE_PATH:
      return WelvirioUtil.NewDoubleValue((double)(dont_use_path? 1: 0));

      case ATTR_INTEGER_RANGE:
      return WelvirioUtil.NewDoubleValue((double)(integer_range? 1: 0));

      case ATTR_POLYGON:
      return polygon_obj;

      case ATTR_POINT:
      return point_obj;

      case ATTR_DRAW_LINES:
      return draw_lines_obj;

      case ATTR_SEGMENTS:
      return segments_obj;

      case ATTR_STATE:
      return state_obj;

      case ATTR_INVERSED:
      return inversed_obj;

      case ATTR_DRAWN_OBJ:
      return drawn_obj;

      /* Attributes held by the polygon */
      case 32:
      case 34:
      case 35:
      case 36:
      case 37:
      case 38:
      case 67:
      case 128:
      case 236:
      case 238:
        // These identifiers belong to the polygon and are forwarded to polygon_obj unchanged.
        return ((WelvirioInterface)polygon_obj).GetSpecAttribute(attribute);
      }

      // Unknown identifiers are reported and yield null.
      WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
      return null;
    }

    public bool SetSpecAttribute(int attribute, object attr)
    {
      switch(attribute)
      {
        case ATTR_POS_TYPE:
        // When the current part is a reference object, the value is written through it; otherwise
        // the field is replaced, and the result tells whether the new object is non-null.
        if(pos_type_obj != null && pos_type_obj.object_type == REFERENCE_OBJ_TYPE)
          return WelvirioAttribute.SetAttr(pos_type_obj, attr);

        return (this.pos_type_obj = (WelvirioObject)attr) != null;

        case ATTR_DRAW_MARKERS:
        if(draw_markers_obj != null && draw_markers_obj.object_type == REFERENCE_OBJ_TYPE)
          return WelvirioAttribute.SetAttr(draw_markers_obj, attr);

        return (this.draw_markers_obj = (WelvirioObject)attr) != null;

        case ATTR_PATH_XFORM:
        this.path_xform = (WelvirioObject)attr;
        return true;

        case ATTR_PATH_FACTOR:
        if(path_factor_obj != null && path_factor_obj.object_type == REFERENCE_OBJ_TYPE)
          return WelvirioAttribute.SetAttr(path_factor_obj, attr);

        return (this.path_factor_obj = (WelvirioObject)attr) != null;

        case ATTR_CLONE_TYPE:
        // The double is truncated to a byte; flag attributes count any nonzero integer part as
        // true.
        clone_type = (byte)((WelvirioDouble)attr).dvalue;
        return true;

        case ATTR_DONT_USE_PATH:
        dont_use_path = ((int)((WelvirioDouble)attr).dvalue) != 0;
        return true;

        case ATTR_INTEGER_RANGE:
        integer_range = ((int)((WelvirioDouble)attr).dvalue) != 0;
        return true;

        case ATTR_POLYGON:
        polygon_obj = (WelvirioObject)attr;
        return true;

        case ATTR_POINT:
        point_obj = (WelvirioObject)attr;
        return true;

        case ATTR_DRAW_LINES:
        if(draw_lines_obj != null && draw_lines_obj.object_type == REFERENCE_OBJ_TYPE)
          return WelvirioAttribute.SetAttr(draw_lines_obj, attr);

        return (this.draw_lines_obj = (WelvirioObject)attr) != null;

        case ATTR_SEGMENTS:
        if(segments_obj != null && segments_obj.object_type == REFERENCE_OBJ_TYPE)
          return WelvirioAttribute.SetAttr(segments_obj, attr);

        return (this.segments_obj = (WelvirioObject)attr) != null;

        case ATTR_STATE:
        if(state_obj != null && state_obj.object_type == REFERENCE_OBJ_TYPE)
          return WelvirioAttribute.SetAttr(state_obj, attr);

        return (this.state_obj = (WelvirioObject)attr) != null;

        case ATTR_INVERSED:
        if(inversed_obj != null && inversed_obj.object_type == REFERENCE_OBJ_TYPE)
          return WelvirioAttribute.SetAttr(inversed_obj, attr);

        return (this.inversed_obj = (WelvirioObject)attr) != null;

        case ATTR_DRAWN_OBJ:
        drawn_obj = (WelvirioObject)attr;
        return true;

        /* Attributes held by the polygon */
        case 32:
        case 34:
        case 35:
        case 36:
        case 37:
        case 38:
        case 67:
        case 128:
        case 236:
        case 238:
          // Forwarded to the polygon, whose result is returned.
          return ((WelvirioInterface)polygon_obj).SetSpecAttribute(attribute,
           attr);
      }

      // Unknown identifiers are reported and return false.
      WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
      return false;
    }

    public int SendMessage(WelvirioMessage msg)
    {
      // Dispatches by message type; several types share a handler.
      switch(msg.type)
      {
        /* High Intensity mode */

        case 5:
        return plHISetup(msg);

        /* Interactive Display mode */

        case 6:
        return plDISetup(msg);

        /* Reset */

        case 7:
        return plReset(msg);

        /* Reverse traversal of drawn objects */

        case 22:
        return plTraverseAllDrawnRevUntil(msg);

        case 23:
        return plTraverseAllDrawnRevRval(msg);

        /* Change Handling */

        case 19:
        return plChange(msg);

        /*-----------------------------------------
        * Special messages
        */
        case WRITE_MODE:
        // A message whose type equals WRITE_MODE is streamed by the same routine used for reading.
        return plReadWrite(msg);

        case 26:
        return plTraverseAllPoints(msg);

        case 33:
        case 34:
        case 35:
        case 41:
        return plTravereseAll(msg);

        /* Draw Mode */
        case 38:
        case 39:
        return plDraw(msg);

        /* Add/Delete */
        case 16:
        return obAddToDrawList(msg);

        case 17:
        return obDeleteFromDrawList(msg);

        /* Control point query */
        case 24:
        case 25:
        return plTraverseCP(msg);

        /* Infrequent traversals */
        case 29:
        case 30:
        case 31:
        case 32:
        return plTraverseSaved(msg);
      }

      // Message types not listed are ignored and return 0.
      return 0;
    }
  }
}
