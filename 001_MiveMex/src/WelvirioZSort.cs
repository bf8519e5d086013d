using System.Windows;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Debug = System.Diagnostics.Debug;
using StackTrace = System.Diagnostics.StackTrace;

#pragma warning disable 164, 414, 219  //warning CS0164: This label has not been referenced

namespace MiveMex

{
/// <summary>
/// Class WelvirioZSort. Used for polygon Z-sorting.
/// </summary>
   internal class WelvirioZSort
   {
/*----------------------------------------------------------------------
* Check if 2 polygons intersect and their relative position.
* Return: 1 if polygon1 is in front of polygon2, -1 if polygon2 is
* in front, 0 if their XY-projections don't overlap or the polygons
* are even.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int PolygonInFrontOfPolygonSymm(WelvirioObject
 object1, WelvirioObject object2)
	{
	  WelvirioObject pt_array1 = null;
	  WelvirioObject pt_array2 = null;
	  WelvirioObject GDataPoint = null;
	  WelvirioCube box1;
	  WelvirioCube box2;
	  WelvirioSegment segment1 = null;
	  WelvirioSegment segment2 = null;
	  int i1;
	  int i2;
	  int n1;
	  int n2;
	  int size1;
	  int size2;
	  bool segment_intersects;
	  int z_overlap;
	  // Shapes that are drawn through an inner polygon are swapped for that polygon, so the later
	  // code can always cast to WelvirioPolygon. An edge whose drawn object is an arc needs a
	  // second step to reach the arc's polygon.
	  switch(object1.object_type)
	  {
		case 37:
		object1 = ((WelvirioRounded)(object1)).polygon_obj;
		break;
		case 31:
		object1 = ((WelvirioSpline)(object1)).polygon_obj;
		break;
		case 18:
		object1 = ((WelvirioArc)(object1)).polygon_obj;
		break;
		case 19:
		object1 = ((WelvirioParallelogram)(object1)).polygon_obj;
		break;
		case 24:
		object1 = ((WelvirioPolyline)(object1)).polygon_obj;
		break;
		case 30:
		object1 = ((WelvirioEdge)(object1)).drawn_obj;
		if(object1.object_type == 18)
		object1 = ((WelvirioArc)(object1)).polygon_obj;
		break;
		case 8:
		break;
		default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  break;
	  }
	  switch(object2.object_type)
	  {
		case 37:
		object2 = ((WelvirioRounded)(object2)).polygon_obj;
		break;
		case 31:
		object2 = ((WelvirioSpline)(object2)).polygon_obj;
		break;
		case 18:
		object2 = ((WelvirioArc)(object2)).polygon_obj;
		break;
		case 19:
		object2 = ((WelvirioParallelogram)(object2)).polygon_obj;
		break;
		case 24:
		object2 = ((WelvirioPolyline)(object2)).polygon_obj;
		break;
		case 30:
		object2 = ((WelvirioEdge)(object2)).drawn_obj;
		if(object2.object_type == 18)
		object2 = ((WelvirioArc)(object2)).polygon_obj;
		break;
		case 8:
		break;
		default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  break;
	  }
	  box1 = ((WelvirioDrawable)(object1)).bounds;
	  box2 = ((WelvirioDrawable)(object2)).bounds;
	  // No overlap of the XY bounding boxes means neither polygon can hide the other.
	  if(!(box1.p1.x <= box2.p2.x) || 
	       !(box1.p2.x >= box2.p1.x) || 
	       !(box1.p1.y <= box2.p2.y) || 
	       !(box1.p2.y >= box2.p1.y))
	  return 0;
	  pt_array1 = ((WelvirioPolygon)(object1)).pt_array;
	  size1 = ((WelvirioDynArray)(pt_array1)).size;
	  pt_array2 = ((WelvirioPolygon)(object2)).pt_array;
	  size2 = ((WelvirioDynArray)(pt_array2)).size;
	  // A polygon with three or more points whose normal has almost no Z part is seen edge-on, so
	  // its depth over its area cannot be used for ordering.
	  if((size1 > 2 && (((WelvirioPolygon)(object1)).normal_vector.z < 0.0 ? 
		 -((WelvirioPolygon)(object1)).normal_vector.z : 
		 ((WelvirioPolygon)(object1)).normal_vector.z) <= .000001) ||
	       (size2 > 2 && (((WelvirioPolygon)(object2)).normal_vector.z < 0.0 ? 
		 -((WelvirioPolygon)(object2)).normal_vector.z : 
		 ((WelvirioPolygon)(object2)).normal_vector.z) <= .000001))
	  return 0;
	  // Bit 2 of this value decides below whether a polygon's interior counts for the point-inside
	  // tests.
	  n1 = (int)((WelvirioDDataPoint)(((WelvirioPolygon)(object1)).fill_type)).xf_value;
	  n2 = (int)((WelvirioDDataPoint)(((WelvirioPolygon)(object2)).fill_type)).xf_value;
	  segment_intersects = false;
	  ((WelvirioDynArray)(pt_array1)).current_index = -1;
	  // Both segments come from cache 6, so every return below must give them back first.
	  segment1 = (WelvirioSegment)WelvirioUtil.GetCacheObject(6);
	  segment2 = (WelvirioSegment)WelvirioUtil.GetCacheObject(6);
	  // The first point is read before the loop, so each pass only moves p2 forward. When i1
	  // reaches size1 the index wraps to 0, which closes the outline with the last-to-first edge.
	  // For example, size 4 gives edges 0-1, 1-2, 2-3 and 3-0.
	  segment1.p2 = (WelvirioObject)
		((WelvirioDynArray)(pt_array1)).array[((WelvirioDynArray)(pt_array1)).current_index += 1];
	  for(i1 = 1; i1 <= size1; i1++)
	  {
		segment1.p1 = segment1.p2;
		if(i1 == size1)
		((WelvirioDynArray)(pt_array1)).current_index = -1;
		segment1.p2 = (WelvirioObject)((WelvirioDynArray)(pt_array1)).
			array[((WelvirioDynArray)(pt_array1)).current_index += 1];
	    ((WelvirioDynArray)(pt_array2)).current_index = -1;
	    segment2.p2 = (WelvirioObject)((WelvirioDynArray)(pt_array2)).
			array[((WelvirioDynArray)(pt_array2)).current_index += 1];
	    for(i2 = 1; i2 <= size2; i2++)
	    {
		segment2.p1 = segment2.p2;
		if(i2 == size2)
		((WelvirioDynArray)(pt_array2)).current_index = -1;
		segment2.p2 = (WelvirioObject)((WelvirioDynArray)(pt_array2)).
			array[((WelvirioDynArray)(pt_array2)).current_index += 1];
		/* Check if these segments change their relative position: if they 
		* do - this means that one of the segments pierces the plane of
		* another polygon. In this case the polygons cannot overlap with
		* obscuring visibility: their positions in space may be undefined.
		*/
		switch(SegmentInFrontOfSegment(segment1, segment2))
		{
		  case 0:
		  /* They don't intersect-continue. */
		  break;
		  // A crossing is only recorded here; the loop goes on because a later pair of edges may
		  // still give a clear order.
		  case 1:
		  /* They intersect directly- the positions in space
		  * may be undefined.
		  */
		  segment_intersects = true;
		  break;
		  case 2:
		  if(segment1 != null)
		  {WelvirioUtil.FreeCacheObject(segment1, 6);segment1 = null;}

	          if(segment2 != null)
		  {WelvirioUtil.FreeCacheObject(segment2, 6);segment2 = null;}

		  return 1;
		  case 3:
		  if(segment1 != null)
		  {WelvirioUtil.FreeCacheObject(segment1, 6);segment1 = null;}

	          if(segment2 != null)
		  {WelvirioUtil.FreeCacheObject(segment2, 6);segment2 = null;}

		  return -1;
		  default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  break;
		}
	    }
	  }
	  if(segment1 != null)
	  {WelvirioUtil.FreeCacheObject(segment1, 6);segment1 = null;}

          if(segment2 != null)
	  {WelvirioUtil.FreeCacheObject(segment2, 6);segment2 = null;}

	  // No edges cross in 3D, so each polygon is tested against the other through their points.
	  if(!segment_intersects)
	  {
	  /* The edges of these polygons don't intersect: test whether the
	  * middle part of one polygon is in front of another. This is
	  * definitely the case if the points of inner polygon are inside 
	  * the outer polygon's projection.
	  */
	  if((n2 & 2) != 0 && size2 > 2)
		z_overlap = InsidePolygonInFrontOfPolygon(object1, object2);
	  else
		z_overlap = 0;
	  // A result of 0 or 1 from the first test decides nothing, so the reverse test is tried. Its
	  // 2 and 3 are negated because the polygons' roles are swapped.
	  switch(z_overlap)
	  {
		case 0:
		case 1:
		if((n1 & 2) != 0 && size1 > 2)
		{
		z_overlap = InsidePolygonInFrontOfPolygon(object2, object1);
		switch(z_overlap)
		{
		    case 2:
		    return -1;
		    case 3:
		    return 1;
		    case 0:
		    return 0;
		    // No point decided the order. Boxes whose Z depths differ by no more than .001 count
		    // as even. Otherwise the polygon whose box has the smaller middle Z is in front, as
		    // smaller Z is nearer everywhere in this file.
		    case 1:
		    {
		    double d;
		    d = box1.p2.z - box1.p1.z - 
		  (box2.p2.z - box2.p1.z);
		    if(((d < 0) ? -d : d) <= .001)
		    return 0;
	    	    if((box1.p1.z + box1.p2.z)/2 <= 
		  (box2.p1.z + box2.p2.z)/2)
		    return 1;
		    return -1;
		    }
		    default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  return 0;
		}
		}
		return 0;
		case 2:
		return 1;/* Polygon1 is in front of polygon2 */
		case 3:
		return -1;
		default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  return 0;
	  }
	  }
	  else
	  {
	  /* The edges of these polygons do intersect. Check some or
	  * all interior points of one polygon relative to another.
	  */
	  if((n2 & 2) != 0 && size2 > 2)
	  {
	  ((WelvirioDynArray)(pt_array1)).current_index = -1;
	  // The edges cross, so the first vertex that is clearly in front of or behind the other
	  // polygon decides. Results from object2's points are negated because the roles are swapped.
	  for(i1=0; i1 < size1; i1++)
	  {
	    GDataPoint = (WelvirioObject)((WelvirioDynArray)(pt_array1)).
		array[((WelvirioDynArray)(pt_array1)).current_index += 1];
	    z_overlap = PointInFrontOfPolygonSymm(
		((WelvirioGDataPoint)(GDataPoint)).xf_value, object2);
	    if(z_overlap != 0)
	    return z_overlap;
	  }
	  }
	  if((n1 & 2) != 0 && size1 > 2)
	  {
	  ((WelvirioDynArray)(pt_array2)).current_index = -1;
	  for(i2=0; i2 < size2; i2++)
	  {
	    GDataPoint = (WelvirioObject)((WelvirioDynArray)(pt_array2)).
		array[((WelvirioDynArray)(pt_array2)).current_index += 1];
	    z_overlap = -PointInFrontOfPolygonSymm(((WelvirioGDataPoint)(GDataPoint)).xf_value, 
		object1);
	    if(z_overlap != 0)
	    return z_overlap;
	  }
	  }
      /* Default- all points for one polygon are inside another. Use
	  * bounding boxes to test what is in front.
	  */
	  {
	  double d;
	  d = box1.p2.z - box1.p1.z - 
		  (box2.p2.z - box2.p1.z);
	  if(((d < 0) ? -d : d) <= .001)
	  return 0;
	  if((box1.p1.z + box1.p2.z)/2 <= 
		  (box2.p1.z + box2.p2.z)/2)
	  return 1;
	  return -1;
	  }
	  }
	}
/*----------------------------------------------------------------------
* Check the points of object1 against object2.
* Return: 0 if a point is outside object2's XY-extent, 2 if a point is
* in front of object2, 3 if a point is behind it, 1 if no point decides.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int InsidePolygonInFrontOfPolygon(WelvirioObject object1, 
		WelvirioObject object2)
	{
	  WelvirioObject pt_array1 = ((WelvirioPolygon)(object1)).pt_array;
	  int i, size = ((WelvirioDynArray)(pt_array1)).size;
	  int result;
	  WelvirioObject GDataPoint;
	  ((WelvirioDynArray)(pt_array1)).current_index = -1;
	  // One point outside the other polygon's XY box ends the test with 0. Points inside the
	  // outline but on the plane are skipped.
	  for(i = 0; i < size; i++)
	  {
	    GDataPoint = (WelvirioObject)((WelvirioDynArray)(pt_array1)).
		array[((WelvirioDynArray)(pt_array1)).current_index += 1];
	    result = PointInFrontOfPolygon(((WelvirioGDataPoint)(GDataPoint)).xf_value, 
		object2, true);
	    switch(result)
	    {
	    case 0:
		return 0;
	    case 2:
	    case 3:
		return result;
	    case 1:
		break;
	    default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  return 1;
	    }
	  }
	  return 1;
	}
/*----------------------------------------------------------------------
* Return: 1 if point is in front of polygon, -1 if behind the polygon,
* 0 if on the same plane - assuming that the point is in polygon XY-extent.
* This function is symmetric, unlike PointInFrontOfPolygon().
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int PointInFrontOfPolygonSymm(WelvirioPoint point, 
		WelvirioObject polygon)
	{
	  // Being outside the XY box and being undecided both map to 0, so the sign alone gives the
	  // answer.
	  switch(PointInFrontOfPolygon(point, polygon, false))
	  {
	    case 0:
	    case 1:
	    return 0;
	    case 2:
	    return 1;
	    case 3:
	    return -1;
	    default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  break;
	  }
	  return 0;
	}
/*----------------------------------------------------------------------
* See if a point is inside polygon and in front of it.
* Return: 0 if point is outside of the polygon's XY-extent,
* 1 if point is not inside the polygon's projection or on its plane,
* 2 if point is in front of the polygon, 3 if point is behind the polygon.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int PointInFrontOfPolygon(WelvirioPoint point, 
		WelvirioObject polygon, bool exact_intersect)
	{
	  WelvirioCube box;
	  switch(polygon.object_type)
	  {
		case 37:
		polygon = ((WelvirioRounded)(polygon)).polygon_obj;
		break;
		case 31:
		polygon = ((WelvirioSpline)(polygon)).polygon_obj;
		break;
		case 18:
		polygon = ((WelvirioArc)(polygon)).polygon_obj;
		break;
		case 19:
		polygon = ((WelvirioParallelogram)(polygon)).polygon_obj;
		break;
		case 24:
		polygon = ((WelvirioPolyline)(polygon)).polygon_obj;
		break;
		case 30:
		polygon = ((WelvirioEdge)(polygon)).drawn_obj;
		if(polygon.object_type == 18)
		polygon = ((WelvirioArc)(polygon)).polygon_obj;
		break;
		case 8:
		break;
		default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  break;
	  }
	  box = ((WelvirioDrawable)(polygon)).bounds;
	  if(!(point.x >= box.p1.x) || 
		 !(point.x <= box.p2.x) || 
		 !(point.y >= box.p1.y) || 
		 !(point.y <= box.p2.y))
	  return 0;
	  // A point outside the outline, or on its border, gives 1 and not 0, so callers go on to test
	  // further points.
	  if(!((WelvirioPolygon)(polygon)).PointInsidePolygonNoBorder(point))
	  return 1;
	  // Z outside the box settles the order at once without the plane test. A smaller Z means the
	  // point is in front.
	  if(point.z < box.p1.z)
	  return 2;
	  if(point.z > box.p2.z)
	  return 3;
	  switch(((WelvirioPolygon)(polygon)).PointInFrontOfPolygonPlaneSymm(point))
	  {
		case -1:
		return 3;
		case 0:
		return 1;
		case 1:
		return 2;
		default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  break;
	  }
	  return 0;
	}
/*----------------------------------------------------------------------
* See if 2 segments are in front of each other: If segments cross in
* their XY-plane projection there are 2 possibilities: (1) 2 segments
* cross each other in 3D space, or (2) the segments are correctly
* Z-oriented and one of them is in front.
* Return: 0 if the projections don't cross, 1 if segment1 and segment2
* intersect in 3D space, 2 if segment1 is in front, 3 if segment2 is
* in front.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int SegmentInFrontOfSegment(WelvirioSegment segment1, 
		WelvirioSegment segment2)
	{
	  WelvirioCube box1, box2;
	  segment1.point1 = ((WelvirioGDataPoint)(segment1.p1)).xf_value;
	  segment1.point2 = ((WelvirioGDataPoint)(segment1.p2)).xf_value;
	  segment2.point1 = ((WelvirioGDataPoint)(segment2.p1)).xf_value;
	  segment2.point2 = ((WelvirioGDataPoint)(segment2.p2)).xf_value;
	  box1 = segment1.bbox;
	  box2 = segment2.bbox;
	  // The pooled bbox is rewritten in place to hold the XY extent of each segment. Its Z parts
	  // are not used here.
	  if(segment1.point1.x < segment1.point2.x)
	  {
		box1.p1.x = segment1.point1.x;
		box1.p2.x = segment1.point2.x;
	  } 
	  else
	  {
		box1.p1.x = segment1.point2.x;
		box1.p2.x = segment1.point1.x;
	  }
	  if(segment1.point1.y < segment1.point2.y)
	  {
		box1.p1.y = segment1.point1.y;
		box1.p2.y = segment1.point2.y;
	  }
	  else
	  {
		box1.p1.y = segment1.point2.y;
		box1.p2.y = segment1.point1.y;
	  }
	  if(segment2.point1.x < segment2.point2.x)
	  {
		box2.p1.x = segment2.point1.x;
		box2.p2.x = segment2.point2.x;
	  }
	  else
	  {
		box2.p1.x = segment2.point2.x;
		box2.p2.x = segment2.point1.x;
	  }
	  if(segment2.point1.y < segment2.point2.y)
	  {
		box2.p1.y = segment2.point1.y;
		box2.p2.y = segment2.point2.y;
	  }
	  else
	  {
		box2.p1.y = segment2.point2.y;
		box2.p2.y = segment2.point1.y;
	  }
	  if(!(box1.p1.x <= box2.p2.x) || 
	       !(box1.p2.x >= box2.p1.x) || 
	       !(box1.p1.y <= box2.p2.y) || 
	       !(box1.p2.y >= box2.p1.y))
	  return 0;
	  // This call also sets factor on both segments, which is read just below.
	  if(!SegmentIntersectSegmentProject(segment1, segment2))
	  return 0;
	  {
	  // Z at the crossing point is found by linear interpolation. For example, Z 2 to 6 with
	  // factor .25 gives 3.
	  double z1 = segment1.point1.z + 
		  (segment1.point2.z - 
		  segment1.point1.z) * segment1.factor;
	  double z2 = segment2.point1.z + 
		  (segment2.point2.z - 
		  segment2.point1.z) * segment2.factor;
	  // The Z difference is scaled by the mean of the two absolute depths. It is only made relative
	  // when |z1| + |z2| is not near 0, and otherwise stays as the raw sum. A difference of .1% or
	  // less counts as a true 3D crossing.
	  double quotient = ((z1 < 0) ? -z1 : z1) + ((z2 < 0) ? -z2 : z2);
	  quotient = (quotient < 0) ? -quotient : quotient;
	  if(quotient > .000001)
	  {
	  quotient = (z1 - z2)/quotient*2;
	  quotient = (quotient < 0) ? -quotient : quotient;
	  }
	  if(quotient <= .001)
	  return 1;
	  if(z1 < z2)
	  return 2;
	  else
	  return 3;
	  }
	}
/*----------------------------------------------------------------------
* See if the XY-projections of 2 segments intersect and store the
* intersection factors in the segments.
* Return: true or false.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static bool SegmentIntersectSegmentProject(
		WelvirioSegment segment1, WelvirioSegment segment2)
	{
	  bool q_infinite, s_infinite;
	  double quotient;
	  double b1 = 0.0, b2 = 0.0, z1 = 0.0, z2 = 0.0;
	  // Each segment is put in the form y = b*x + z. For a vertical or near-vertical line, with
	  // |slope| of 1e6 or more, z holds the x position instead. After the negation below, the
	  // "infinite" flag is true exactly for those vertical lines.
	  if(segment1.point1.x == segment1.point2.x)
	  {
		b1 = 1000000.0;
		z1 = segment1.point1.x;
		q_infinite = false;
	  }
	  else
	  {
		b1 = (segment1.point2.y - segment1.point1.y)/
		  (segment1.point2.x - segment1.point1.x);
		if(((b1 < 0) ? -b1 : b1) < 1000000.0)
		{
		  z1 = segment1.point1.y - b1 * segment1.point1.x;
		  q_infinite = true;
		}
		else
		{
		  z1 = segment1.point1.x;
		  q_infinite = false;
		} 
	  }
	  q_infinite = !q_infinite;
	  if(segment2.point1.x == segment2.point2.x)
	  {
		b2 = 1000000.0;
		z2 = segment2.point1.x;
		s_infinite = false;
	  }
	  else
	  {
		b2 = (segment2.point2.y - segment2.point1.y)/
		  (segment2.point2.x - segment2.point1.x);
		if(((b2 < 0) ? -b2 : b2) < 1000000.0)
		{
		  z2 = segment2.point1.y - b2 * segment2.point1.x;
		  s_infinite = true;
		}
		else
		{
		  z2 = segment2.point1.x;
		  s_infinite = false;
		}
	  }
	  s_infinite = !s_infinite;
	  // Two vertical lines never give a single crossing point.
	  if(q_infinite && s_infinite)
	  return false;
	  // Slopes within .1% of each other, by relative difference, count as parallel, so there is no
	  // crossing.
	  quotient = ((b1 < 0) ? -b1 : b1) + ((b2 < 0) ? -b2 : b2);
	  quotient = (quotient < 0) ? -quotient : quotient;
	  if(quotient > .000001)
	  {
	  quotient = (b1 - b2)/quotient*2;
	  quotient = (quotient < 0) ? -quotient : quotient;
	  }
	  if(quotient < .001)
	  return false;
	  // The vertical segment's factor comes from y, since its x does not change. If its y does not
	  // change either, factor is 0 and the range check below rejects it.
	  if(q_infinite)
	  {
	  double x, y;
	  x = segment1.point1.x;
	  y = b2*x + z2;
	  segment1.factor = (segment1.point2.y - segment1.point1.y != 0) ?
	   	  (y - segment1.point1.y)/
	  	(segment1.point2.y - segment1.point1.y) : 0.0;
	  segment2.factor = (segment2.point2.x - segment2.point1.x != 0) ?
	  	(x - segment2.point1.x)/
	  	(segment2.point2.x - segment2.point1.x) : 0.0;
	  }
	  else if(s_infinite)
	  {
	  double x, y;
	  x = segment2.point1.x;
	  y = b1*x + z1;
	  segment2.factor = (segment2.point2.y - segment2.point1.y != 0) ? 
	 	(y - segment2.point1.y)/
	 	(segment2.point2.y - segment2.point1.y) : 0.0;
	  segment1.factor = (segment1.point2.x - segment1.point1.x != 0) ? 
	 	(x - segment1.point1.x)/
	 	(segment1.point2.x - segment1.point1.x) : 0.0;
	  }
	  else
	  {
	  double x = (z2 - z1)/(b1 - b2);
	  segment1.factor = (segment1.point2.x - segment1.point1.x != 0) ?  
	  	(x - segment1.point1.x)/
	  	(segment1.point2.x - segment1.point1.x) : 0.0;
	  segment2.factor = (segment2.point2.x - segment2.point1.x != 0) ?  
	  	(x - segment2.point1.x)/
	  	(segment2.point2.x - segment2.point1.x) : 0.0;
	  }
	  // A crossing counts only strictly inside both segments. Touching at an end within .1% is
	  // ignored, so neighbouring edges that share a vertex never count as crossing.
	  if(segment1.factor >= .001 && segment1.factor <= .999 &&
	     segment2.factor >= .001 && segment2.factor <= .999)
	  return true;
	  return false;
	}

/*----------------------------------------------------------------------
* See if 2 objects are in front of each other. Branches into the
* polygon, point, container or default checks depending on the
* object types.
* Return: -1 if object2 is in front, 0 if objects are equal assuming 
* symmetric penetration, 1 if object1 is in front.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int ObjectInFrontOfObjectSymm(
	WelvirioObject object1, 
	WelvirioObject object2)
	{
	  // The result is symmetric: swapping the arguments negates it. The code relies on this when
	  // it swaps roles and negates, as in the branch below.
	  switch(object1.object_type)
	  {
	    case 8:/* Polygon */
	    case 18:/* Arc */
	    case 19:/* Parallelogram */
	    case 24:/* Polyline */
	    case 30:/* Edge */
	    case 31:/* Spline */
	    case 37:/* Rounded */
	    switch(object2.object_type)
	    {
		case 8:
		case 18:
		case 19:
		case 24:
		case 30:
		case 31:
		case 37:
		return PolygonInFrontOfPolygonSymm(object1, object2);
		case 14:/* Marker */
		return -PointInFrontOfPolygonSymm(
		((WelvirioGDataPoint)(((WelvirioMarker)(object2)).pdata_obj)).xf_value, 
		object1);
		case 1:
		case 9:
		case 10:
		case 20:
		case 21:
		case 25:
		return ObjectInFrontOfContainerSymm(object1, object2);
		default:
		{
		// Other object types are reduced to the centre of their bounding box. For example, x from
		// 2 to 6 gives 4.
		WelvirioPoint p3 = new WelvirioPoint();
		int answer;
		p3.x = (((WelvirioDrawable)(object2)).bounds.p1.x +
		   ((WelvirioDrawable)(object2)).bounds.p2.x)/2;
		p3.y = (((WelvirioDrawable)(object2)).bounds.p1.y +
		   ((WelvirioDrawable)(object2)).bounds.p2.y)/2;
		p3.z = (((WelvirioDrawable)(object2)).bounds.p1.z +
		   ((WelvirioDrawable)(object2)).bounds.p2.z)/2;
		answer = -PointInFrontOfPolygonSymm(p3, object1);
		if(p3 != null)
		{WelvirioUtil.FreeCacheObject(p3, 3);p3 = null;}

		return answer;
		}
	    }
	    case 1:/* Reference */
	    case 9:
	    case 10:
	    case 20:/* Square Series */
	    case 21:/* Series */
	    case 25:/* Poly Surface */
	    switch(object2.object_type)
	    {
		case 1:
		case 9:
		case 10:
		case 20:
		case 21:
		case 25:
		return ObjectInFrontOfContainerSymm(object1, object2);
		default:
		// The non-container object is put first so the container code runs once, and the answer is
		// negated to match the swap.
		return -ObjectInFrontOfContainerSymm(object2, object1);
	    }
	    default:
	    break;
	  }
	  switch(object2.object_type)
	  {
	    case 8:
	    case 18:
	    case 19:
	    case 24:
	    case 30:
	    case 31:
	    case 37:
		// A polygon-like object2 with an object1 of another type is handled by the polygon branch
		// with the arguments swapped.
		return -ObjectInFrontOfObjectSymm(object2, object1);
	    case 1:
	    case 9:
	    case 10:
	    case 20:
	    case 21:
	    case 25:
		return ObjectInFrontOfContainerSymm(object1, object2);
	    default:
	    break;
	  }
	  return DefObjectInFrontOfObjectSymm(object1, object2);
	}
/*----------------------------------------------------------------------
* See if an object is in front of any object in the container,
* where container is assumed to be symmetric (for the purposes of
* Z-sorting).
* Return: -1 if container is in front at least partially, 0 if even,
* 1 if object is infront.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int ObjectInFrontOfContainerSymm(
	WelvirioObject object_cs, 
	WelvirioObject container)
	{
	  WelvirioCube box1, box2;
	  WelvirioObject element;
	  int n;
	  int i;
	  int result;
	  switch(container.object_type)
	  {
           // A reference is handled through the object it holds.
           case 1:
	   return ObjectInFrontOfObjectSymm(object_cs, 
		((WelvirioReference)(container)).holder_obj);
	   case 9:
	   case 10:
	   break;
	   case 25:
	   container = ((WelvirioPolySurface)(container)).drawn_obj;
	   break;
	   case 20:
	   container = ((WelvirioSquareSeries)(container)).drawn_obj;
	   break;
	   case 21:
	   container = ((WelvirioSeries)(container)).drawn_obj;
	   break;
	   default:
	  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	  break;
	  }
	  box1 = ((WelvirioDrawable)(object_cs)).bounds;
	  box2 = ((WelvirioDrawable)(container)).bounds;
	  if(!(box1.p1.x <= box2.p2.x) || 
	       !(box1.p2.x >= box2.p1.x) || 
	       !(box1.p1.y <= box2.p2.y) || 
	       !(box1.p2.y >= box2.p1.y))
	  return 0;
	  // Type 10 is a linked list that is walked from start; the other types are arrays walked by
	  // index.
	  n = (container.object_type == 10) ? 
	      ((WelvirioList)(container)).size : ((WelvirioDynArray)(container)).size;
	  if(container.object_type == 10)
	  ((WelvirioList)(container)).current_index = ((WelvirioList)(container)).start;
	  else ((WelvirioDynArray)(container)).current_index = -1;
	  for(i = 0; i < n; i++)
	  {
	    if(container.object_type != 10)
	    element = (WelvirioObject)((WelvirioDynArray)(container)).
		array[((WelvirioDynArray)(container)).current_index += 1];
	    else 
	    element = (WelvirioObject)((WelvirioList)(container)).lsGetElemSetNext();
	    result = ObjectInFrontOfObjectSymm(object_cs, element);
	    // The first element that decides anything gives the answer, so the order of the elements
	    // can change the result.
	    if(result != 0)
		return result;
	  }
	  return 0;
	}
/*----------------------------------------------------------------------
* Default Z-sorting using object bounding boxes only.
* Return: -1 if object2 is in front, 0 if objects are even, 1 if
* object1 is in front.
*/
	[System.Diagnostics.DebuggerHidden]
	internal static int DefObjectInFrontOfObjectSymm(WelvirioObject
 object1, 
	WelvirioObject object2)
	{
	  WelvirioCube box1 = ((WelvirioDrawable)(object1)).bounds;
	  WelvirioCube box2 = ((WelvirioDrawable)(object2)).bounds;
	  if(!(box1.p1.x <= box2.p2.x) || 
	       !(box1.p2.x >= box2.p1.x) || 
	       !(box1.p1.y <= box2.p2.y) || 
	       !(box1.p2.y >= box2.p1.y))
	  return 0;
	  // Boxes that do not overlap in Z are ordered by their near faces. Boxes that do overlap are
	  // ordered by their middle Z, and a tie goes to object1.
	  if(!(box1.p1.z <= box2.p2.z) || 
	     !(box1.p2.z >= box2.p1.z))
	  {
	  if(box1.p1.z <= box2.p1.z)
	  return 1;
	  else
	  return -1;
	  }
	  if((box1.p1.z + box1.p2.z)/2  <= 
	      (box2.p1.z + box2.p2.z)/2)
	  return 1;
	  return -1;
	}
   }
}
