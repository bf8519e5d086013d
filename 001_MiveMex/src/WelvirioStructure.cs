/*
 * Collects string data values or their tags from a traversed object tree and later rewrites them
 * from a replacement list, and defines a spline drawable that turns control points into a
 * generated polygon. The export and import functions share one WelvirioExportStruct: export fills
 * its array, a caller supplies new_array in the same order, and import looks each value up in
 * array and takes the replacement at the same index from new_array. The spline owns its control
 * point array and a polygon whose points it builds in two steps. The HI setup step adds
 * placeholder points, and the DI setup step computes their positions one curve segment at a time.
 * Change messages clear the validity flags that decide when that work runs again.
 */
using System;
using System.Drawing.Drawing2D;

namespace MiveMex {
/// <summary>
/// State passed as the data argument to both traverse functions; an export pass and a later import
/// pass can share one instance.
/// </summary>
internal class WelvirioExportStruct
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal int type;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal WelvirioObject array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal WelvirioObject new_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal int counter;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal bool verbose;
}


/// <summary>
/// Traverse function that appends matching objects to the shared array.
/// </summary>
internal class WelvirioExportStringObject : WelvirioTraverseFunction
{
    
    /// <summary>
    /// Non-data objects (object_type other than 2) are skipped. Every path returns true, so the
    /// traversal goes on for the whole tree.
    /// </summary>
    public bool Action(WelvirioObject object_cs, Object data, WelvirioMessage msg)
    {    
	WelvirioExportStruct data_ptr;
	WelvirioObject tag_ptr;

	if(object_cs.object_type != 2) return true;
	data_ptr = (WelvirioExportStruct)data;

	// The array is created lazily on the first data object, so one struct can collect across
	// several traversals.
	if(data_ptr.array ==  null)
	  data_ptr.array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT,0,0);

	switch(data_ptr.type)
	{
	  // Only data values whose own type is 1 are added; other data values are passed over.
	  case 0:
	    if(((WelvirioDataValue)object_cs).type != 1)
	      return true;

	    ((WelvirioContainer)data_ptr.array).Add(object_cs,0,0,null,null);
	    break;

	  // Adds the tag object itself, not a copy, and skips values that carry no tag.
	  case 1:
	    tag_ptr = ((WelvirioDataValue)object_cs).tag_obj;

	    if(tag_ptr == null)
	      return true;

	    ((WelvirioContainer)data_ptr.array).Add(tag_ptr,0,0,null,null);
	    break;

	  default:
	    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	    break;

	}/*switch*/

	return true;

    }
} /*WelvirioExportStringObject*/


/// <summary>
/// Traverse function that rewrites string values or tags in place, using the lists built by export.
/// </summary>
internal class WelvirioImportStringObject : WelvirioTraverseFunction 
{
    
    /// <summary>
    /// As in export, only objects with object_type 2 are handled, and every path returns true.
    /// </summary>
    public bool Action(WelvirioObject object_cs, Object data, WelvirioMessage msg)
    {
	WelvirioExportStruct data_ptr;
	WelvirioObject tag_ptr, new_tag_ptr;
	string new_str;

	if(object_cs.object_type != 2) return true;
	data_ptr = (WelvirioExportStruct)data;

	switch(data_ptr.type)
	{
	  // A value found in array gets the string stored at the matching position in new_array.
	  case 0:
	    if(((WelvirioDataValue)object_cs).type != 1)
	      return true;

	    else if(WelvirioUtil.cpFindMatchingSDV(data_ptr.array,object_cs) == null)
	    {
		// A missing entry leaves the value unchanged and, in verbose mode, is reported at level 2.
		if(data_ptr.verbose) {
		    WelvirioGlobal.ErrorHandler("Can't find conversion entry for <"
		     + object_cs.name + ">:" + "<" + ((WelvirioSDataValue)object_cs).value + ">", 
		    2, null);
		}

	    }/*else*/
	    else 
	    {
		// Relies on the lookup above leaving array's current_index on the match. The Delete below
		// must come after this read because it changes array.
		new_str = (string)((WelvirioDynArray)data_ptr.new_array).array[((WelvirioDynArray)data_ptr.array).current_index];	

		((WelvirioSDataValue)object_cs).value =  new_str;
		// Announces the new value so dependents of the object see the change.
		WelvirioMessage.msChange(object_cs);

		data_ptr.counter++;

		((WelvirioContainer)data_ptr.array).Delete(3, 0, null, true, null, null);
	    }
	    break;

	  // Same flow for tags: the tag is matched in array, and its name and source are copied from
	  // the tag at that index in new_array.
	  case 1:
	    tag_ptr = ((WelvirioDataValue)object_cs).tag_obj;

	    if(tag_ptr == null)
	      return true;

	    else if(WelvirioUtil.cpFindMatchingTag(data_ptr.array,tag_ptr) == null)
	    {
		if(data_ptr.verbose) {
		    WelvirioGlobal.ErrorHandler("Can't find conversion entry for tag: <"
		     + ((WelvirioTag)tag_ptr).tag_name + ">:" + "<" + ((WelvirioTag)tag_ptr).tag_source + ">", 
		    2, null);
		}
	    }/*else*/
	    else 
	    {
		new_tag_ptr = (WelvirioObject)((WelvirioDynArray)data_ptr.new_array).array[((WelvirioDynArray)data_ptr.array).current_index];	

		// Both resources are set through the resource helper rather than by plain assignment to
		// the tag's fields.
		WelvirioResUtil.obSetTypedResourceGen(tag_ptr, "TagName", 1, 
		 ((WelvirioTag)new_tag_ptr).tag_name, false, true);
		WelvirioResUtil.obSetTypedResourceGen(tag_ptr, "TagSource", 1, 
		 ((WelvirioTag)new_tag_ptr).tag_source, false, true);

		data_ptr.counter++;

		((WelvirioContainer)data_ptr.array).Delete(3, 0, null, true, null, null);
	    }
	    break;

	  default:
	    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	    break;

	}/*switch*/

	return true;

    }/*Action*/

} /*WelvirioImportStringObject*/


/// <summary>
/// Drawable spline: container calls go to the control point array, and drawing goes to the
/// generated polygon.
/// </summary>
public class WelvirioSpline : WelvirioDrawable, WelvirioInterface, WelvirioContainer
{
    /// <summary>
    /// Holds the curve type read by bzDICreate: 1 uses the first coefficient set, 2 or any other
    /// value uses the second.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 	
    	internal WelvirioObject type_obj;	
    /// <summary>
    /// Stored value plus one is the number of generated points per segment; the default 10 gives
    /// 11.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal WelvirioObject resolution_obj;
    /// <summary>
    /// Polygon that receives the generated points; its own point array is marked not saveable
    /// because it is rebuilt from pt_array.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal WelvirioObject polygon_obj;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal WelvirioObject pt_array;	/* a WelvirioPoint array */
    /// <summary>
    /// Template for generated points: bzHICreate adds it as the first polygon point and clones
    /// later points from it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    	internal WelvirioObject first_point_obj;

    /// <summary>
    /// Shared by every spline: the ordered, padded control point values for the segment being
    /// evaluated. It is created once, sized by the first call.
    /// </summary>
    private static WelvirioObject gcont_points;
    /// <summary>
    /// Concatenation of bz_xform with a second matrix that holds the current segment's control
    /// points; it is rebuilt on each bzDICreate.
    /// </summary>
    private static WelvirioObject bz_concat_xform;
    /// <summary>
    /// Transform whose matrix holds the coefficient set chosen by type_obj.
    /// </summary>
    private static WelvirioObject bz_xform;

    /* VTable Implementation */
    public bool Add(Object add_object, int position, int modifier, Object index, Object dummy)
    {
	// Each container method forwards to pt_array, so adding or deleting spline points edits the
	// control points only.
	return ((WelvirioContainer)pt_array).Add(add_object, position, modifier, index, dummy);
    }
    public bool Delete(int position, int modifier, Object index, bool Replace, Object replace_object, Object dummy)
    {
	return ((WelvirioContainer)pt_array).Delete(position, modifier, index, Replace, replace_object, dummy);
    }
    public Object Find(Object find_object, int start_pos, int direction, Object index, int search_type, int search_tag_type)
    {
	return ((WelvirioContainer)pt_array).Find(find_object, start_pos, direction, index, search_type, search_tag_type);
    }
    public Object FindBy(int count, int start, Object index)
    {
	return ((WelvirioContainer)pt_array).FindBy(count, start, index);
    }
    public int GetSizeI()
    {
	return ((WelvirioContainer)pt_array).GetSizeI();
    }


  /// <summary>
  /// Type defaults to 2, resolution to 10 and anti-aliasing to 2. A supplied point array is used as
  /// given, otherwise a default one is built.
  /// </summary>
  public WelvirioSpline(int size, WelvirioObject pt_array_p)  /* size - an initial # of points in the point array */
  {
    object_type = 31;
    obj_flags = 3;

    type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
    ((WelvirioDDataValue)((WelvirioDataPoint)type_obj).data_obj).value = 2;

    resolution_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
    ((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value = 10;

    first_point_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
    ((WelvirioDataPoint)first_point_obj).data_obj.dynamic_flag = 3;
    
    // The -1 and null arguments ask for a polygon without its own initial points; they are added
    // later by bzHICreate.
    polygon_obj = new WelvirioPolygon(-1, (WelvirioObject)  null);

    ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;

    if (pt_array_p != null)
    {

      pt_array = pt_array_p;

      // A supplied array with obj_flags 3 is first reduced with cpStripToSimple.
      if (pt_array.obj_flags == 3) /* for previous versions support */
        WelvirioUtil.cpStripToSimple(pt_array);
    }
    else
    {
	/* create a default point array */

      if (size < 3) size = 3;  /* at least 3 points */
  
      // A size below 3 has already been raised to 3, so a default spline always starts with at
      // least 3 control points.
      pt_array = WelvirioUtil.CreateDefPtArray(9, 3, 1, size);

    }

    ((WelvirioPolygon)polygon_obj).anti_aliasing = 2;

    // Called only after every part exists.
    obCreate();

  }

  /// <summary>
  /// Deep copy through the private constructor below, which clones each part.
  /// </summary>
  public WelvirioObject Clone(WelvirioMessage msg)
  {
      return new WelvirioSpline(this, msg);
  }

  /// <summary>
  /// A null part in the source stays null in the copy. The polygon's points are marked not saveable
  /// again after cloning.
  /// </summary>
  private WelvirioSpline(WelvirioObject object_cs, WelvirioMessage msg) 
  {
      object_type = 31;
      obj_flags = 3;
	
      type_obj = ((WelvirioSpline)object_cs).type_obj != null ? 
		  ((WelvirioSpline)object_cs).type_obj.obClone(msg) : null;
      resolution_obj = ((WelvirioSpline)object_cs).resolution_obj != null ? 
		    ((WelvirioSpline)object_cs).resolution_obj.obClone(msg) :null;
      first_point_obj = ((WelvirioSpline)object_cs).first_point_obj != null ? 
		    ((WelvirioSpline)object_cs).first_point_obj.obClone(msg) : null;
      polygon_obj = ((WelvirioSpline)object_cs).polygon_obj != null ? 
		    ((WelvirioSpline)object_cs).polygon_obj.obClone(msg) : null;

      pt_array = ((WelvirioSpline)object_cs).pt_array != null ? 
	  	    ((WelvirioSpline)object_cs).pt_array.obClone(msg) : null;

      ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
  }

  /// <summary>
  /// Constructs a spline from a stream: bzReadWrite fills every part.
  /// </summary>
  [System.Diagnostics.DebuggerHidden]
  internal WelvirioSpline(WelvirioMessage msg) 
  {
      object_type = 31;
      obj_flags = 3;

      bzReadWrite(msg);

      ((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;

  }
  

    /// <summary>
    /// Writes in open mode 36 and reads otherwise. The field order of type, resolution, polygon,
    /// points and first point must be the same for both directions.
    /// </summary>
    private int bzReadWrite(WelvirioMessage msg)
    {
      WelvirioStream stream_cs;

      stream_cs = ((WelvirioSLMessage)msg).stream;  /* stream_cs handle */

      // Message type 37 below version 49 has no stored type, so type is set to 1, unlike the
      // default of 2 for new splines.
      if(msg.type == 37 && ((WelvirioSLMessage)msg).version < 49)
      {
	type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
	((WelvirioDDataValue)((WelvirioDataPoint)type_obj).data_obj).value = 1;
      }
      else if(stream_cs.open_mode ==  36)
      {
	stream_cs.WriteObject(type_obj);
      }
      else
      {
	type_obj = stream_cs.ReadObject();
      }

      if(stream_cs.open_mode == 36)
      {
	stream_cs.WriteObject(resolution_obj);
      }
      else
      {
	resolution_obj = stream_cs.ReadObject();
      }

      if(stream_cs.open_mode == 36)
      {
	stream_cs.WriteObject(polygon_obj);
      }
      else
      {
	polygon_obj = stream_cs.ReadObject();
      }

      if(stream_cs.open_mode == 36)
      {
	stream_cs.WriteObject(pt_array);
      }
      else
      {
	pt_array = stream_cs.ReadObject();
      }

      // Below version 48 nothing is stored for the first point, so a new geometry point is made
      // instead.
      if(msg.type == 37 && ((WelvirioSLMessage)msg).version < 48)
      {
	first_point_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
      }
      else if(stream_cs.open_mode == 36)
      {
	stream_cs.WriteObject(first_point_obj);
      }
      else
      {
	first_point_obj = stream_cs.ReadObject();
      }

      return  0;

    }/*bzReadWrite*/

    /// <summary>
    /// Updates the type, resolution and control points before bzHICreate, so the point count uses
    /// current values; the polygon then gets the same message.
    /// </summary>
    private int bzHISetup(WelvirioMessage msg)
    {
      bzTraversePart(msg);
      bzTraverseCPPoints(msg);

      bzHICreate(msg);

      polygon_obj.obSendMessage(msg);
    
      return 0;
    
    }/*bzHISetup*/

   /// <summary>
   /// Points are recomputed only while a006 is false; bzChange clears it when the geometry changes.
   /// </summary>
   private int bzDISetup(WelvirioMessage msg)
   {

      bzTraversePart(msg);
      bzTraverseCPPoints(msg);

      if(!a006)  /* regeneration flag is not set */
      {	
	  bzDICreate(msg);
	  a006 = true; /* set the generation flag */
      }

      polygon_obj.obSendMessage(msg);

      return 0;

   }/*bzDISetup*/

  /// <summary>
  /// The polygon is reset first, and its generated points are flushed afterwards so the next HI
  /// setup rebuilds them.
  /// </summary>
  private int bzReset(WelvirioMessage msg)
  {
    bzTraversePart(msg);
    bzTraverseCPPoints(msg);
    polygon_obj.obSendMessage(msg);

    ((WelvirioBasicContainer)((WelvirioPolygon)polygon_obj).pt_array).Flush(0);

    return 0;

  }/*bzReset*/

  /// <summary>
  /// Passes the message to the type and resolution objects only.
  /// </summary>
  private int bzTraversePart(WelvirioMessage msg)
  {

    type_obj.obSendMessage(msg);

    resolution_obj.obSendMessage(msg);

    return 0;

  }/*bzTraversePart*/

  /// <summary>
  /// Only the array object receives the message.
  /// </summary>
  private int bzTraverseCP(WelvirioMessage msg)
  {
    pt_array.obSendMessage(msg);
    return 0;

  }/*bzTraverseCP*/

  /// <summary>
  /// Walks the array's members, unlike bzTraverseCP.
  /// </summary>
  private int bzTraverseCPPoints(WelvirioMessage msg)
  {

    WelvirioMessage.Traverse(pt_array, msg);

    return 0;
  }/*bzTraverseCPPoints*/

  /// <summary>
  /// Reaches both the control points and the generated points.
  /// </summary>
  private int bzTraverseAllPoints(WelvirioMessage msg)
  {
    pt_array.obSendMessage(msg);
    polygon_obj.obSendMessage(msg);
    return 0;

  }/*bzTraverseAllPoints*/

  /// <summary>
  /// Used for the saving and traversal messages; adds the type, resolution and first point objects.
  /// </summary>
  private int bzTraverseSaved(WelvirioMessage msg)
  {
    bzTraversePart(msg);
    bzTraverseAllPoints(msg);
    first_point_obj.obSendMessage(msg);

    return 0;
  }/*bzTraverseSaved*/

  /// <summary>
  /// Decides which flags to clear from the object that changed.
  /// </summary>
  private int bzChange(WelvirioMessage msg)
  {

      WelvirioObject o;

      o = ((WelvirioBaseChangeMessage)msg).selected_object;
      // A resolution change only clears hi_valid and does not clear the generation flag.
      if(o == resolution_obj)
      {
	  hi_valid = false;
	  return 0;
      }/*if*/
      else if(o == polygon_obj)
      {
	    // For a polygon change, only a change to its open type counts. Opening or closing the
	    // curve changes how many points are needed.
	    if(((WelvirioBaseChangeMessage)msg).origin == ((WelvirioDataPoint)((WelvirioPolygon)polygon_obj).open_type).data_obj)
	    {
		geom_changed = true;
		hi_valid = false;
	    }
	    return 0;
      }

      // Any other change, such as a moved control point, marks the geometry changed and clears
      // a006 so the next DI setup recomputes positions.
      geom_changed = true;
      a006 = false;

      return 0;

  }/*bzChange*/

  /// <summary>
  /// Fills the polygon with enough placeholder points for bzDICreate to write into.
  /// </summary>
  private int bzHICreate(WelvirioMessage msg)
  {
    WelvirioObject pt_ptr, open_type_ptr;
    WelvirioObject first_point_ptr;
    int open_type_val;
    int num_pts;
    WelvirioObject poly_compxf_ptr;

    poly_compxf_ptr = polygon_obj;

    open_type_ptr = ((WelvirioPolygon)poly_compxf_ptr).open_type;

    open_type_val = (int)((WelvirioDDataValue)((WelvirioDataPoint)open_type_ptr).data_obj).value;

    // Each segment gives resolution+1 points. With 3 control points and resolution 10, a closed
    // curve needs 3*11=33 and an open one needs (3-1)*11+2=24, including both fixed end points.
    num_pts = (((WelvirioDynArray)pt_array).size - 
	       (open_type_val == 1 ? 1 : 0)) * 
	       ((int)((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value+1) + 
	       (open_type_val == 1 ? 2 : 0);

    // There are never fewer than 2 points.
    if(num_pts < 2)
      num_pts = 2;

    pt_ptr = ((WelvirioPolygon)poly_compxf_ptr).pt_array;
    // The template itself becomes polygon point 0, not a copy.
    first_point_ptr = first_point_obj;

    ((WelvirioContainer)pt_ptr).Add(first_point_ptr,0,0,null,null);

    // Runs num_pts-1 times, so the total is num_pts. Each new point is cloned from the one added
    // just before it.
    for(; --num_pts > 0; )
      ((WelvirioContainer)pt_ptr).Add(first_point_ptr = (first_point_ptr == null ? null : 
			first_point_ptr.obCloneTop(1, null)), 0,0,null,null);

    return 0;

  }/*bzHICreate*/

  /// <summary>
  /// Computes every generated point from four consecutive padded control points and the chosen
  /// coefficient set.
  /// </summary>
  private int bzDICreate(WelvirioMessage msg)
  {
    WelvirioObject o1;
    WelvirioObject item_ptr = null;	
    WelvirioPoint value = null;
    WelvirioObject pt_ptr, open_type_ptr, pt_array_ptr;
    WelvirioObject poly_compxf_ptr;
    int num_pts, open_type_val, num_of_cpoints;
    double resolution;
    int type; /* type of preprocessing - Bezier or Catmull-Rom */
    WelvirioObject transform;
    WelvirioObject xform_matrix;
    int i,j;
    int pt_index = 0;

    poly_compxf_ptr = polygon_obj;

    pt_ptr = pt_array;
    pt_array_ptr = ((WelvirioPolygon)poly_compxf_ptr).pt_array;

    num_pts = ((WelvirioDynArray)pt_ptr).size;
    // Per-segment point count; the stored 10 gives 11.
    resolution = ((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value+1;

    open_type_ptr = ((WelvirioPolygon)poly_compxf_ptr).open_type;

    open_type_val = (int)((WelvirioDDataValue)((WelvirioDataPoint)open_type_ptr).data_obj).value;

    // Open curves (open type 1) add 2 padding entries, closed curves add 3.
    if(open_type_val == 1)
        num_of_cpoints = 2;
    else
        num_of_cpoints = 3;

    // Reads the transformed value of the type object to choose the coefficient set.
    type = (int)((WelvirioDDataPoint)type_obj).xf_value;

    // Sized only on the first call; the Flush below is given the count needed this time.
    if(gcont_points ==  null)
       gcont_points = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 
	  	num_pts + num_of_cpoints, 0);

    // The same matrix transform type is used for the coefficients and for the control point
    // matrix.
    bz_xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, null, null);

    o1 = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, null, null);
    ((WelvirioMatrix)((WelvirioXform)o1).obj1).type = 5; /*WELVIRIO_DOUBLE*/

    bz_concat_xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF, 
			bz_xform,o1);

    // The concatenation must be set up before its first matrix is filled.
    WelvirioMessage.msHISetup(bz_concat_xform);

    bzSetupBZMatrix(((WelvirioXform)bz_xform).obj1, type);

    ((WelvirioBasicContainer)gcont_points).Flush(num_pts+num_of_cpoints);

    transform = ((WelvirioPolygon)poly_compxf_ptr).pt_array;

    // Only object_type 9 is computed. 10 reports an error, and any other type leaves the points as
    // they are.
    switch(transform.object_type)
    {
      case 9:
	// Builds the padded list. Open with 3 points gives p0,p0,p1,p2,p2. Closed gives
	// p2,p0,p1,p2,p0,p1.
	for(i=0;i<num_pts+num_of_cpoints;i++)
	{
	  switch(open_type_val)
	  {
	     case 1:
		if(i == 0)
 		    item_ptr = 
			(WelvirioObject)((WelvirioDynArray)pt_ptr).array[0];
		else if(i>= num_pts)
		    item_ptr = 
			(WelvirioObject)((WelvirioDynArray)pt_ptr).array[
			((WelvirioDynArray)pt_ptr).size-1];
		else
		    item_ptr = 
			(WelvirioObject)((WelvirioDynArray)pt_ptr).array[i-1];
		break;

	     // Closed padding wraps around: the last point goes in front, and the first two points are
	     // repeated at the end.
	     case 0:
		if(i == num_pts+1)
		    item_ptr = 
			(WelvirioObject)((WelvirioDynArray)pt_ptr).array[0];
		else if(i == num_pts+2)
		    item_ptr = 
			(WelvirioObject)((WelvirioDynArray)pt_ptr).array[1];
		else if(i == 0 || i == num_pts)
		    item_ptr = 
			(WelvirioObject)((WelvirioDynArray)pt_ptr).array[
			((WelvirioDynArray)pt_ptr).size-1];
		else
		    item_ptr = 
			(WelvirioObject)((WelvirioDynArray)pt_ptr).array[i-1];
		break;
	    default:
	      WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	      break;

	   }/*switch(open_type_val)*/

	    ((WelvirioDynArray)gcont_points).array[i] = 
		((WelvirioDataPoint)item_ptr).data_obj;

	}/*for(i=0;i<num_pts+num_of_cpoints;i++)*/
	
	// An open curve pins polygon points 0 and last to the first and last control points.
	if(open_type_val == 1)
	{
	    item_ptr = ((WelvirioDataPoint)((WelvirioDynArray)pt_array_ptr).array[0]).data_obj;
	    ((WelvirioGDataValue)item_ptr).value = ((WelvirioGDataValue)((WelvirioDynArray)gcont_points).array[0]).xf_value;

	    if(item_ptr.setup_valid)
		item_ptr.obChangeUntilGen(null, this);

	    item_ptr = ((WelvirioDataPoint)((WelvirioDynArray)pt_array_ptr).array[((WelvirioDynArray)pt_array_ptr).size-1]).data_obj;
	    ((WelvirioGDataValue)item_ptr).value = ((WelvirioGDataValue)((WelvirioDynArray)gcont_points).array[((WelvirioDynArray)gcont_points).size-1]).xf_value;

	    if(item_ptr.setup_valid)
		item_ptr.obChangeUntilGen(null, this);
			
	    ((WelvirioDynArray)pt_array_ptr).current_index = -1;

	    // Writing then starts at index 1 for open curves, or 0 for closed, because the loop
	    // pre-increments.
	    ++((WelvirioDynArray)pt_array_ptr).current_index;
	} /*(open_type_val == 1)*/		     
	else
	    ((WelvirioDynArray)pt_array_ptr).current_index = -1;

	// Cached point reused for every parameter value and returned to the cache after the loop.
	value = (WelvirioPoint)WelvirioUtil.GetCacheObject(3);

	// Open with 3 points runs 2 segments, and closed runs 3. With 11 points each, that gives 22
	// and 33, matching bzHICreate.
	for(i=0; i < num_pts+(num_of_cpoints-3);i++)
	for(j=0; j < resolution; j++, pt_index++)
	{ 
	  item_ptr = (WelvirioObject)((WelvirioDynArray)pt_array_ptr).array[++((WelvirioDynArray)pt_array_ptr).current_index];
	  item_ptr = ((WelvirioDataPoint)item_ptr).data_obj;
	  
	  // The parameter runs from 0 to 1. With resolution 11 it goes 0, 0.1, …, 1.0, so each segment
	  // includes both ends.
	  double j1 = (double)(j / (resolution-1.0));
		  	  
	  value.x = j1*j1*j1; value.y = j1*j1; value.z = j1;

	  // Second matrix of the concatenation; its columns get the four control points of this
	  // segment.
	  xform_matrix = ((WelvirioXform)((WelvirioXform)bz_concat_xform).obj2).obj1;

	  // Column ii holds x, y and z of padded entry i+ii, with 1 in the last row.
	  for(int ii = 0; ii < 4; ii++)
	  {
		((WelvirioMatrix)xform_matrix).array[0][ii] = ((WelvirioGDataValue)((WelvirioDynArray)gcont_points).array[ii+i]).xf_value.x;
		((WelvirioMatrix)xform_matrix).array[1][ii] = ((WelvirioGDataValue)((WelvirioDynArray)gcont_points).array[ii+i]).xf_value.y;
		((WelvirioMatrix)xform_matrix).array[2][ii] = ((WelvirioGDataValue)((WelvirioDynArray)gcont_points).array[ii+i]).xf_value.z;
		((WelvirioMatrix)xform_matrix).array[3][ii] = 1;
	  }		

	  // The change, then the DI setup, make the concatenated matrix current before the point is
	  // transformed.
	  WelvirioMessage.msChange(xform_matrix);
	  WelvirioMessage.msDISetup(bz_concat_xform);

	  ((WelvirioMatrix)((WelvirioXform)bz_concat_xform).matrix).mtTransformGPoint(value, 
				  			((WelvirioGDataValue)item_ptr).value);

	  // Only points already set up propagate the change.
	  if(item_ptr.setup_valid)
  	      item_ptr.obChangeUntilGen(null, this);

	}/*for(j=0; j < resolution; j++)*/

	if(value != null) 
	{
	    WelvirioUtil.FreeCacheObject(value, 3);
	    value = null;
	}
      break;	/* (transform.object_type == WELVIRIO_ARRAY) */

      // Not computed for this array type; only the error is reported.
      case 10:
   	  WelvirioGlobal.ErrorHandler("Bezier with list array is not yet implemented.", 0, null);

      break; /* (transform.object_type == WELVIRIO_LIST) */
 
    }/*switch(transform.object_type)*/

    return 0;

  }/*bzDICreate*/

  private int bzDraw(WelvirioMessage msg) 
  { 

    return polygon_obj.obSendMessage(msg);

  }/*bzDraw*/

  /// <summary>
  /// The spline's own parts are returned directly, the listed polygon attributes come from the
  /// polygon, and any other code reports an error and returns null.
  /// </summary>
  public Object GetSpecAttribute(int attr_name)
  {
    switch(attr_name)
      {
    case 27:
	return pt_array;

    case 219:
    return first_point_obj;

    case 60: 
	return polygon_obj;

    case 220:
	return type_obj;

    case 171:
    case 279:
	return resolution_obj;

    case 32:
    case 34:
    case 35:
    case 36:
    case 37:
    case 38:
    case 67:
    case 128:
    case 173:
    case 174:
    case 175:
    case 176:
    case 177:
    case 178:
    case 179:
    case 180:
    case 181:
    case 182:
    case 183:
    case 184:
    case 236:
    case 238:
    case 240:
        return ((WelvirioInterface)polygon_obj).GetSpecAttribute(attr_name);

    default:
        break;
 
      }/*switch(attr_name)*/

    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
    return null;

  }/*GetSpecAttribute*/

  /// <summary>
  /// For the type, resolution and first point, an existing object of type 3 keeps its identity and
  /// takes the value through SetAttr. Otherwise the reference is replaced, and the result is
  /// whether the new one is non-null.
  /// </summary>
  public bool SetSpecAttribute(int attr_name, Object attr)
  {
    switch(attr_name)
      {
          case 27:
		pt_array = (WelvirioObject)attr;
		return true;

          // Setting the type to null returns false, yet the field is still cleared.
          case 220:
		return type_obj == null || type_obj.object_type != 3  ?
	    		    ((type_obj = (WelvirioObject)attr) != null) : 
			    WelvirioAttribute.SetAttr(type_obj, attr);

          case 171:
          case 279:
		return resolution_obj == null || 
		    resolution_obj.object_type != 3  ?
	    		((resolution_obj = (WelvirioObject)attr) != null)
			 : WelvirioAttribute.SetAttr(resolution_obj, attr);

          case 219:
		return first_point_obj == null || first_point_obj.object_type != 3  ?
	    		    ((first_point_obj = (WelvirioObject)attr) != null) : 
			    WelvirioAttribute.SetAttr(first_point_obj, attr);

          case 60:
		polygon_obj = (WelvirioObject)attr;
		return true;

          case 32:
          case 34:
          case 35:
          case 36:
          case 37:
          case 38:
          case 67:
          case 128:
          case 173:
          case 174:
          case 175:
          case 176:
          case 177:
          case 178:
          case 179:
          case 180:
          case 181:
          case 182:
          case 183:
          case 184:
          case 236:
          case 238:
          case 240:
		return ((WelvirioInterface)polygon_obj).SetSpecAttribute(attr_name, attr);

            default:
		break;
	
    }/*switch(attr_name)*/
 
    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
    return false;

  }/*SetSpecAttribute*/


  /// <summary>
  /// Dispatches by message type; any type not listed is ignored and returns 0.
  /// </summary>
  public int SendMessage(WelvirioMessage msg)
  {
	switch(msg.type)
	{
	  case 5:
	    return bzHISetup(msg);

	  case 6:
	    return bzDISetup(msg);

	  case 7:
	    return bzReset(msg);

          case 19:  /* WelvirioMessage */
	      return bzChange(msg);

	  // The same routine reads or writes, depending on the stream's open mode.
	  case 36:
	    return bzReadWrite(msg);

	  case 26:
	    return bzTraverseAllPoints(msg);

	  case 22:
	  case 23:
	  case 38:
	  case 39:
	    return bzDraw(msg);

	  case 16:

	    return  obAddToDrawList(msg);

	  case 17:

	    return  obDeleteFromDrawList(msg);

	  case 24:
	  case 25:
	    return bzTraverseCP(msg);

	  case 29:
	  case 30:
	  case 31:
	  case 32:
	  case 33:
	  case 34:
	  case 35:
	  case 41:
	    return bzTraverseSaved(msg);

	  default:
        return 0;
        }

  }/*bzPMsg*/


/********************* local functions *************************************/

  [System.Diagnostics.DebuggerHidden]
  internal void bzSetupBZMatrix(WelvirioObject object_cs, int type)
  {
      // Fills a 4x4 coefficient matrix with one of two fixed sets: type 1 selects the first, 2 and
      // any other value the second. The matrix type is then set to 5.
      switch(type)
      {
	  case 1:
	    ((WelvirioMatrix)object_cs).array[0][0] = -1.0 / 6.0;
	    ((WelvirioMatrix)object_cs).array[0][1] = 1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[0][2] = -1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[0][3] = 1.0 / 6.0;
	    ((WelvirioMatrix)object_cs).array[1][0] = 1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[1][1] = -1.0;
	    ((WelvirioMatrix)object_cs).array[1][2] = 0.0;
	    ((WelvirioMatrix)object_cs).array[1][3] = 2.0 / 3.0;
	    ((WelvirioMatrix)object_cs).array[2][0] = -1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[2][1] = 1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[2][2] = 1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[2][3] = 1.0 / 6.0;
	    ((WelvirioMatrix)object_cs).array[3][0] = 1.0 / 6.0;
	    ((WelvirioMatrix)object_cs).array[3][1] = 0.0;
	    ((WelvirioMatrix)object_cs).array[3][2] = 0.0;
	    ((WelvirioMatrix)object_cs).array[3][3] = 0.0;
	    break;
          case 2:
          default:
	    ((WelvirioMatrix)object_cs).array[0][0] = -1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[0][1] = 1.0;
	    ((WelvirioMatrix)object_cs).array[0][2] = -1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[0][3] = 0.0;
	    ((WelvirioMatrix)object_cs).array[1][0] = 3.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[1][1] = -5.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[1][2] = 0.0;
	    ((WelvirioMatrix)object_cs).array[1][3] = 1.0;
	    ((WelvirioMatrix)object_cs).array[2][0] = -3.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[2][1] = 2.0;
	    ((WelvirioMatrix)object_cs).array[2][2] = 1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[2][3] = 0.0;
	    ((WelvirioMatrix)object_cs).array[3][0] = 1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[3][1] = -1.0 / 2.0;
	    ((WelvirioMatrix)object_cs).array[3][2] = 0.0;
	    ((WelvirioMatrix)object_cs).array[3][3] = 0.0;
	    break;

      }/*switch(type)*/

      ((WelvirioMatrix)object_cs).type = 5;
      
  }/*bzSetupBZMatrix*/

}/*WelvirioSpline*/
} /* namespace */
