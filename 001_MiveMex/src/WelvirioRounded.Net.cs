/*
 * Builds a parallelogram spanned from point2 toward point1 and point3, with each corner rounded
 * into a quarter arc, and stores the outline as a polygon. All work goes through SendMessage,
 * which routes each message type to a handler. HI setup fills the polygon's point array with
 * clones of first_point_obj, and DI setup then overwrites those points' coordinates, so HI setup
 * must come first. rpChange clears a006, which makes the next DI setup recompute the outline, and
 * reset empties the array. Drawing is left to the polygon, and attribute ids give access to the
 * sub-objects or are forwarded to the polygon.
 */
using System;
using System.Diagnostics;

namespace MiveMex {

public class WelvirioRounded: WelvirioDrawable, WelvirioInterface {
/// <summary>
/// Far end of the first edge; the vector from point2 to it is scaled by radius1.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject point1_obj;
/// <summary>
/// Shared corner of both edges, mapped to parametric (0,0) in rpDICreate.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject point2_obj;
/// <summary>
/// Far end of the second edge, paired with radius2.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject point3_obj;
/// <summary>
/// Rounding along the point1 edge; relative decides whether it is a fraction or a length.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject radius1_obj;
/// <summary>
/// Rounding along the point3 edge; a negative value makes rpDICreate derive it from radius1.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject radius2_obj;
/// <summary>
/// Arc steps per corner; values below 1 are treated as 1.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject resolution_obj;
/// <summary>
/// Holds the generated outline and does the drawing.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject polygon_obj;
/// <summary>
/// First entry of the polygon's point array; rpHICreate clones the remaining entries from it.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject first_point_obj;
/// <summary>
/// 0 means radii are fractions of the edges; 1 means lengths measured on the data values' xf_value;
/// any other value means lengths measured on each point object's own xf_value.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte relative;


public WelvirioRounded ()
{
// Type code and obj_flags are set before obCreate so that it sees them.
object_type = 37;
obj_flags = 3;
obCreate ();
// With relative 1, radius1 50 and radius2 -1 give both corners a rounding length of 50, because
// rpDICreate copies radius1 into a negative radius2.
relative = (byte)1;

point1_obj = new WelvirioGDataPoint (WelvirioRole.GEOM_XR, null);
point2_obj = new WelvirioGDataPoint (WelvirioRole.GEOM_XR, null);
point3_obj = new WelvirioGDataPoint (WelvirioRole.GEOM_XR, null);
radius1_obj = new WelvirioDDataPoint (WelvirioRole.DDATA_XR, null);
radius2_obj = new WelvirioDDataPoint (WelvirioRole.DDATA_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)radius1_obj).data_obj).value = (double)50;
((WelvirioDDataValue)((WelvirioDataPoint)radius2_obj).data_obj).value = (double)-1;
// Resolution 7 gives 8+(7-1)*4 = 32 outline points.
resolution_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value = (double)7;
first_point_obj = new WelvirioGDataPoint (WelvirioRole.GEOM_XR, null);
((WelvirioDataPoint)first_point_obj).data_obj.dynamic_flag = 3;

// The array is marked not_saveable; its content comes from rpHICreate and rpDICreate.
polygon_obj = new WelvirioPolygon (-1, (WelvirioObject)null);
((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
((WelvirioPolygon)polygon_obj).anti_aliasing = 2;

// obCreate runs again now that all sub-objects exist.
obCreate ();
}

public WelvirioObject Clone (WelvirioMessage msg)
{
return new WelvirioRounded (this, msg);
}

/// <summary>
/// object_cs must be a WelvirioRounded; each sub-object is copied with obClone(msg), and null
/// fields stay null.
/// </summary>
private WelvirioRounded (WelvirioObject object_cs, WelvirioMessage msg)
{
object_type = 37;
obj_flags = 3;
point1_obj = ((WelvirioRounded)object_cs).point1_obj == null ? null: ((WelvirioRounded)object_cs).point1_obj.obClone (msg);
point2_obj = ((WelvirioRounded)object_cs).point2_obj == null ? null: ((WelvirioRounded)object_cs).point2_obj.obClone (msg);
point3_obj = ((WelvirioRounded)object_cs).point3_obj == null ? null: ((WelvirioRounded)object_cs).point3_obj.obClone (msg);
radius1_obj = ((WelvirioRounded)object_cs).radius1_obj == null ? null: ((WelvirioRounded)object_cs).radius1_obj.obClone (msg);
radius2_obj = ((WelvirioRounded)object_cs).radius2_obj == null ? null: ((WelvirioRounded)object_cs).radius2_obj.obClone (msg);
resolution_obj = ((WelvirioRounded)object_cs).resolution_obj == null ? null: ((WelvirioRounded)object_cs).resolution_obj.obClone (msg);
first_point_obj = ((WelvirioRounded)object_cs).first_point_obj == null ? null: ((WelvirioRounded)object_cs).first_point_obj.obClone (msg);
relative = ((WelvirioRounded)object_cs).relative;
// The polygon is cloned last, and not_saveable is then set again on the clone's own array.
polygon_obj = ((WelvirioRounded)object_cs).polygon_obj == null ? null: ((WelvirioRounded)object_cs).polygon_obj.obClone (msg);

((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
}


/// <summary>
/// Fills every field from the stream; this only reads when the stream's open_mode is not 36, and
/// the polygon read must be a WelvirioPolygon.
/// </summary>
[DebuggerHidden]
internal WelvirioRounded (WelvirioMessage msg)
{
object_type = 37;
obj_flags = 3;
rpReadWrite (msg);
((WelvirioDynArray)((WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
}

/// <summary>
/// Writes when open_mode is 36 and reads otherwise, always in the same order: three points, two
/// radii, resolution, first point, polygon, then relative as a byte, so both directions stay in
/// step.
/// </summary>
private int rpReadWrite (WelvirioMessage msg)
{
WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

if (stream.open_mode == 36)
{
  stream.WriteObject (point1_obj);
}
else
{
  point1_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteObject (point2_obj);
}
else
{
  point2_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteObject (point3_obj);
}
else
{
  point3_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteObject (radius1_obj);
}
else
{
  radius1_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteObject (radius2_obj);
}
else
{
  radius2_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteObject (resolution_obj);
}
else
{
  resolution_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteObject (first_point_obj);
}
else
{
  first_point_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteObject (polygon_obj);
}
else
{
  polygon_obj = stream.ReadObject ();
}

if (stream.open_mode == 36)
{
  stream.WriteByte (relative);
}
else
{
  relative = (byte)stream.ReadByte ();
}

return 0;
}

/// <summary>
/// The sub-objects are set up before the point array is built, and the polygon receives the message
/// after its points exist.
/// </summary>
private int rpHISetup (WelvirioMessage msg)
{
rpTraversePart (msg);
rpHICreate (msg);
polygon_obj.obSendMessage (msg);
return 0;
}

private int rpDISetup (WelvirioMessage msg)
{
rpTraversePart (msg);
// a006 keeps the outline from being recomputed until rpChange clears it.
if (!a006)
{
  rpDICreate (msg);
  a006 = true;
}

polygon_obj.obSendMessage (msg);
return 0;
}

/// <summary>
/// The polygon gets the message before its point array is flushed to empty.
/// </summary>
private int rpReset (WelvirioMessage msg)
{
rpTraversePart (msg);
polygon_obj.obSendMessage (msg);
((WelvirioBasicContainer)((WelvirioPolygon)polygon_obj).pt_array).Flush (0);
return 0;
}

private int rpTraversePart (WelvirioMessage msg)
{
resolution_obj.obSendMessage (msg);
radius1_obj.obSendMessage (msg);
radius2_obj.obSendMessage (msg);
point1_obj.obSendMessage (msg);
point2_obj.obSendMessage (msg);
point3_obj.obSendMessage (msg);
return 0;
}

/// <summary>
/// Visits only the three control points; rpTraverseAllPoints adds the polygon.
/// </summary>
private int rpTraverseCP (WelvirioMessage msg)
{
point1_obj.obSendMessage (msg);
point2_obj.obSendMessage (msg);
point3_obj.obSendMessage (msg);
return 0;
}

private int rpTraverseAllPoints (WelvirioMessage msg)
{
rpTraverseCP (msg);
polygon_obj.obSendMessage (msg);
return 0;
}

/// <summary>
/// Like rpTraversePart, but also visits first_point_obj and the polygon.
/// </summary>
private int rpTraverseSaved (WelvirioMessage msg)
{
rpTraversePart (msg);
first_point_obj.obSendMessage (msg);
polygon_obj.obSendMessage (msg);
return 0;
}

private int rpChange (WelvirioMessage msg)
{
// A resolution change only clears hi_valid and returns. Any other change, except one to the polygon,
// forces the outline to be recomputed on the next DI setup.
WelvirioObject subpart = ((WelvirioBaseChangeMessage)msg).selected_object;

if (subpart == resolution_obj)
{
  hi_valid = false;
  return 0;
}

// geom_changed and a006 are set for changes to any sub-object other than the polygon and the
// resolution.
if (subpart != polygon_obj)
{
  geom_changed = true;
  a006 = false;
}

return 0;
}

/// <summary>
/// Appends max_pts entries: first_point_obj itself, and then each entry cloned with obCloneTop from
/// the one before, so a null first point adds only nulls.
/// </summary>
private int rpHICreate (WelvirioMessage msg)
{
WelvirioObject index, pt_array;

int resolution;
int index_1;
int max_pts;

resolution=(int)((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value;
resolution=resolution>1?resolution:1;
max_pts=8+(resolution-1)*4;

pt_array=((WelvirioPolygon)polygon_obj).pt_array;
index=first_point_obj;
((WelvirioContainer)pt_array).Add (index,0,0,null,null);
for (index_1=1; index_1<max_pts; index_1++)
{
  index=index==null?null:index.obCloneTop (1,null);
  ((WelvirioContainer)pt_array).Add (index,0,0,null,null);
}

return 0;
}

/// <summary>
/// Overwrites the coordinates of the entries rpHICreate added, so the array must already hold
/// max_pts of them.
/// </summary>
private int rpDICreate (WelvirioMessage msg)
{
WelvirioObject pt_array, pt_ob;
WelvirioPoint pt1,pt2,pt3;
double x;

double cos_angle,sin_angle;
double x1=0,y1=0;
double xo=0,yo=0,zo=0;

double radius1,radius2;
double l_radius1,l_radius2;
double len1,len2;
int resolution;
double d_angle;
double angle1;

double mx1,mx2;
double my1,my2;
double mz1,mz2;
int index,max_pts;
int i;

// Set to -1 because the loop pre-increments it, which makes the first write go to index 0.
pt_array=((WelvirioPolygon)polygon_obj).pt_array;
((WelvirioDynArray)pt_array).current_index = -1;

resolution=(int)((WelvirioDDataValue)((WelvirioDataPoint)resolution_obj).data_obj).value;
resolution=resolution>1?resolution:1;
max_pts=8+(resolution-1)*4;

radius1=((WelvirioDDataPoint)radius1_obj).xf_value;
radius2=((WelvirioDDataPoint)radius2_obj).xf_value;

// pt1 is point2, the shared corner, and pt2 is point1.
pt1=((WelvirioGDataValue)((WelvirioDataPoint)point2_obj).data_obj).xf_value;
pt2=((WelvirioGDataValue)((WelvirioDataPoint)point1_obj).data_obj).xf_value;
pt3=((WelvirioGDataValue)((WelvirioDataPoint)point3_obj).data_obj).xf_value;

// mx1..mz1 is the edge toward point1 and mx2..mz2 the edge toward point3; each outline point is
// pt1 + u*edge1 + v*edge2.
mx1=pt2.x-pt1.x;
my1=pt2.y-pt1.y;
mz1=pt2.z-pt1.z;

mx2=pt3.x-pt1.x;
my2=pt3.y-pt1.y;
mz2=pt3.z-pt1.z;

if (relative==0)
{
  // Keeps the two roundings equal in length: with radius1 0.2, a half-edge of 100 toward point1
  // and a half-edge of 50 toward point3, radius2 becomes 0.2*100/50 = 0.4.
  if (radius2<0&&radius1>=0)
  {
    len1=WelvirioUtil.GetPointDistance (((WelvirioGDataPoint)point2_obj).xf_value,((WelvirioGDataPoint)point1_obj).xf_value)/2.0;
    len2=WelvirioUtil.GetPointDistance (((WelvirioGDataPoint)point2_obj).xf_value,((WelvirioGDataPoint)point3_obj).xf_value)/2.0;
    x=radius1*len1;
    radius2=x/len2;
  }
  radius1 = radius1 <= 0 ? 0 : radius1 > 1 ? 1 : radius1;
  radius2 = radius2 <= 0 ? 0 : radius2 > 1 ? 1 : radius2;
  l_radius1=radius1;
  l_radius2=radius2;
}
else
{
  if (radius2<0) radius2=radius1;
  if (radius1<0) radius1=0;
  if (radius2<0) radius2=0;

  if (relative!=1)
  {
    len1=WelvirioUtil.GetPointDistance (((WelvirioGDataPoint)point2_obj).xf_value,((WelvirioGDataPoint)point1_obj).xf_value)/2;
    len2=WelvirioUtil.GetPointDistance (((WelvirioGDataPoint)point2_obj).xf_value,((WelvirioGDataPoint)point3_obj).xf_value)/2;
  }
  else
  {
    len1=WelvirioUtil.GetPointDistance (pt1,pt2)/2;
    len2=WelvirioUtil.GetPointDistance (pt1,pt3)/2;
  }

  // A radius at or above half its edge caps at 1: a radius of 50 on a 400-long edge gives 50/200 =
  // 0.25, and a radius of 50 on an 80-long edge gives 1.
  l_radius1 = radius1 >= len1 ? 1 : radius1 / len1;
  l_radius2 = radius2 >= len2 ? 1 : radius2 / len2;
}

// Halving turns the value into a fraction of the full edge, at most 0.5, so 0.25 becomes 0.125,
// which is 50 of 400.
l_radius1 /= 2.0;
l_radius2 /= 2.0;
// Each corner sweeps 90 degrees in resolution steps.
d_angle=90.0/resolution;
var corner_type=0;
var orig_index=0;
i=0;

// Each corner gets resolution+1 points with corner_type running from 0 to resolution. i does not
// advance when a corner ends, so the next corner starts at the same angle. With resolution 1 the
// angles are 0, 90, 90, 180, 180, 270, 270 and 360.
for (index=0; index<max_pts; index++)
{
  if (corner_type==0)
  {
    // Arc centres in (u,v) are inset by the halved radii from the four corners of the unit square,
    // and the outline runs counterclockwise starting at (1,1).
    switch (orig_index)
    {
      case 0:
          x1=1.0-l_radius1;
          y1=1.0-l_radius2;
          break;

      case 1:
          x1=l_radius1;
          y1=1.0-l_radius2;
          break;

      case 2:
          x1=l_radius1;
          y1=l_radius2;
          break;

      case 3:
          x1=1.0-l_radius1;
          y1=l_radius2;
          break;

      default:
        WelvirioGlobal.ErrorHandler ("Invalid default case.",0,null);break;
    }

    xo=pt1.x+mx1*x1+mx2*y1;
    yo=pt1.y+my1*x1+my2*y1;
    zo=pt1.z+mz1*x1+mz2*y1;
  }

  pt_ob= ((WelvirioDataPoint)((WelvirioDynArray)pt_array).array[
    (((WelvirioDynArray)pt_array).current_index = ((WelvirioDynArray)pt_array).current_index+1)]).data_obj;

  angle1=d_angle*i/180.0*Math.PI;
  cos_angle=Math.Cos (angle1);
  sin_angle=Math.Sin (angle1);

  ((WelvirioGDataValue)pt_ob).value.x=(xo+mx1*l_radius1*cos_angle+mx2*l_radius2*sin_angle);
  ((WelvirioGDataValue)pt_ob).value.y=(yo+my1*l_radius1*cos_angle+my2*l_radius2*sin_angle);
  ((WelvirioGDataValue)pt_ob).value.z=(zo+mz1*l_radius1*cos_angle+mz2*l_radius2*sin_angle);

  // Only points whose setup is valid are notified through obChangeUntilGen, with this object as
  // the source.
  if (pt_ob.setup_valid) pt_ob.obChangeUntilGen (null,this);

  corner_type++;
  if (corner_type>resolution)
  {
    corner_type=0;
    orig_index++;
  }
  else
  {
    i++;
  }
}

return 0;
}

/// <summary>
/// Every draw message type is passed straight to the polygon.
/// </summary>
private int rpDraw (WelvirioMessage msg)
{
return polygon_obj.obSendMessage (msg);
}

public Object GetSpecAttribute (int attr_id)
{
switch (attr_id)
{
  case 29:
    return (Object) point1_obj;

  case 30:
    return (Object) point2_obj;

  case 31:
    return (Object) point3_obj;

  // relative is returned as a new double value, not as a stored object.
  case 277:
    return (Object) WelvirioUtil.NewDoubleValue ((double) relative);

  case 275:
    return (Object) radius1_obj;

  case 276:
    return (Object) radius2_obj;

  case 219:
    return (Object) first_point_obj;

  // Both ids map to the resolution.
  case 278:
  case 279:
    return (Object) resolution_obj;

  case 60:
    return (Object) polygon_obj;

  // These ids belong to the polygon and are answered by it.
  case 32:
  case 34:
  case 35:
  case 37:
  case 38:
  case 67:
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
  case 240:
  case 242:
    return ((WelvirioInterface)polygon_obj).GetSpecAttribute (attr_id);
  
  // Unknown ids are reported to the error handler and return null.
  default:
    WelvirioGlobal.ErrorHandler ("Invalid default case.",0,null);
    return null;
}
}

public bool SetSpecAttribute (int attr_id, Object attr)
{
switch (attr_id)
{
  case 29:
    // If the current value is a data object with object_type 3, the new value is written into it;
    // otherwise the field is replaced, and a null attr leaves it null and returns false.
    if (point1_obj != null && point1_obj.object_type == 3)
    {
      return WelvirioAttribute.SetAttr (point1_obj, attr);
    }
    return (point1_obj = (WelvirioObject) attr) != null;

  case 30:
    if (point2_obj != null && point2_obj.object_type == 3)
    {
      return WelvirioAttribute.SetAttr (point2_obj, attr);
    }
    return (point2_obj = (WelvirioObject) attr) != null;

  case 31:
    if (point3_obj != null && point3_obj.object_type == 3)
    {
      return WelvirioAttribute.SetAttr (point3_obj, attr);
    }
    return (point3_obj = (WelvirioObject) attr) != null;

  // attr must be a WelvirioDouble; its dvalue is cast to byte.
  case 277:
    relative = (byte)((WelvirioDouble)attr).dvalue;
    return true;

  case 275:
    if (radius1_obj != null && radius1_obj.object_type == 3)
    {
      return WelvirioAttribute.SetAttr (radius1_obj, attr);
    }
    return (radius1_obj = (WelvirioObject) attr) != null;

  case 276:
    if (radius2_obj != null && radius2_obj.object_type == 3)
    {
      return WelvirioAttribute.SetAttr (radius2_obj, attr);
    }
    return (radius2_obj = (WelvirioObject) attr) != null;

  case 219:
    if (first_point_obj != null && first_point_obj.object_type == 3)
    {
      return WelvirioAttribute.SetAttr (first_point_obj, attr);
    }
    return (first_point_obj = (WelvirioObject) attr) != null;

  case 278:
  case 279:
    if (resolution_obj != null && resolution_obj.object_type == 3)
    {
      return WelvirioAttribute.SetAttr (resolution_obj, attr);
    }
    return (resolution_obj = (WelvirioObject) attr) != null;

  // Replaces the polygon without type checks and returns true through the final return.
  case 60:
    polygon_obj = (WelvirioObject) attr;
    break;

  case 32:
  case 34:
  case 35:
  case 37:
  case 38:
  case 67:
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
  case 240:
  case 242:
    return ((WelvirioInterface)polygon_obj).SetSpecAttribute (attr_id,attr);

  default:
    WelvirioGlobal.ErrorHandler ("Invalid default case.",0,null);
    return false;
}

return true;
}

/// <summary>
/// Routes each message type to its handler; types not listed return 0 and do nothing.
/// </summary>
public int SendMessage (WelvirioMessage msg)
{
switch (msg.type)
{
  case 5:
    return rpHISetup (msg);

  case 6:
    return rpDISetup (msg);

  case 7:
    return rpReset (msg);

  case 19:
    return rpChange (msg);

  case 36:
    return rpReadWrite (msg);

  case 26:
    return rpTraverseAllPoints (msg);

  case 22:
  case 23:
  case 38:
  case 39:
    return rpDraw (msg);

  case 16:
    return obAddToDrawList (msg);

  case 17:
    return obDeleteFromDrawList (msg);

  case 24:
  case 25:
    return rpTraverseCP (msg);

  case 29:
  case 30:
  case 31:
  case 32:
  case 33:
  case 34:
  case 35:
  case 41:
    return rpTraverseSaved (msg);
  
  default:
    return 0;
}
}

} // class WelvirioRounded
} // namespace MiveMex
