/*
 * Shows a geographic map image inside a screen rectangle spanned by two control points, and draws
 * user geometry from an inner dynamic array on top of it in map coordinates. The image comes by
 * URL from a map server, or from a static callback. Work arrives as messages through SendMessage.
 * Hierarchy setup builds the image and matrix. giDISetup clips the rectangle to the screen,
 * derives the visible geo center and extent, requests the image and fits the matrix, and drawing
 * then paints the image and the clipped holder. The clip fields stored by giSetupCoords are shared
 * state that later image, elevation and selection requests, giConvert and giPanZoom all rely on.
 * Coordinates convert between screen pixels and lon/lat in a rectangular (linear) or normalized
 * (orthographic-style) projection, and pan/zoom works by rewriting the center and extent
 * attributes.
 */
namespace MiveMex
{
using System;
using System.Diagnostics;

/// <summary>
/// The container interface is met only by forwarding to holder_obj, so Add, Delete, Find, FindBy
/// and GetSizeI act on the user geometry and not on the attributes.
/// </summary>
public class WelvirioGIS: WelvirioDrawable, WelvirioInterface, WelvirioContainer
{
// This file's names for inherited state: object class, setup flag, regeneration flag (a006) and bounds.
byte obDType { get => obj_flags; set => obj_flags = value; }
bool obIsSetup { get => is_setup; set => is_setup = value; }
bool obDISetupDone { get => a006; set => a006 = value; }
/// <summary>
/// obCacheValid and obDISetupDone both read and write a006, so clearing either one makes the next
/// giDISetup call giSetupCoords and giGetMapImage again.
/// </summary>
bool obCacheValid { get => a006; set => a006 = value; }
WelvirioCube obBox { get => bounds; set => bounds = value; }
    /// <summary>
    /// Static, so every instance shares it. When set, giGetElevation and giCreateSelection return
    /// its answer directly, while giGetMapImage falls back to building a URL when it returns null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static WelvirioCustomGISCallback GetMapCallback;

    // GIS attributes
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject disabled_obj;
    /// <summary>
    /// Value 2 selects the normalized projection in the switches below; 1 and any other value take
    /// the rectangular branch.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject projection_obj;
    /// <summary>
    /// Geo center of the whole control-point rectangle, which giPanZoom edits in place; the center
    /// field instead holds the center of the part actually on screen.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject center_obj;
    /// <summary>
    /// Geo width and height covered by the whole control-point rectangle, 360 by 180 by default;
    /// giPanZoom scales it to zoom.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject extent_obj;
    /// <summary>
    /// Rotation in degrees, since giRotatePoint converts it to radians; streams older than version
    /// 50 get a fresh point here instead of a stored one.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject angle_obj;
    /// <summary>
    /// When its integer value is 0, giAdjustMapExtent widens the extent to match the pixel aspect
    /// ratio; any other value lets the map stretch, and the built URLs then send STRETCH=1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject stretch_obj;
    /// <summary>
    /// Color whose components are used as fractions; giGetMapImage multiplies each by 255 and
    /// clamps it for BGCOLOR.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject fill_color_obj;
    /// <summary>
    /// Passed to the callback along with the server URL; none of the URLs built in this class
    /// include it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject data_file_obj;
    /// <summary>
    /// Base of every built request; a '?' is appended before the query string.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject map_server_url_obj;
    /// <summary>
    /// Layer list sent as LAYERS in the map request, "default" unless changed; elevation and
    /// selection queries take their layers as arguments instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject layers_obj;
    /// <summary>
    /// Passed to the callback only; a change to it forces coordinate re-setup in giChange.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject verbosity_obj;
    /// <summary>
    /// Screen corner of the map rectangle; giSetupCoords and giConvert sort the two corners, so
    /// either one may be the upper left.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject point1_obj;
    /// <summary>
    /// Second corner. It and point1_obj are traversed apart from the other attributes, by
    /// giTraverseUsedCP.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject point2_obj;
    /// <summary>
    /// Traversed with the other attributes, and when changed it invalidates the cached image; its
    /// value is not read anywhere in this class.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject discard_data_obj;

    // Holder that hold user's geometry
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject holder_obj;    // Array of Drawables

    // Internal state
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject matrix;
    /// <summary>
    /// Fixed image created in giHISetup that displays the fetched map; giReset drops it, and
    /// changes reported for it are ignored.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject image_obj;
    /// <summary>
    /// Integer top-left pixel of the on-screen part of the rectangle, written by giSetupCoords and
    /// used to place the image and clip the holder.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int x_offset, y_offset;    // For clipping
    /// <summary>
    /// Pixel size of the on-screen part: at least 1 on each axis when not clipped out, 0 when
    /// clipped out; sent as WIDTH and HEIGHT.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int width, height;
    /// <summary>
    /// On-screen bounds in fractional pixels, clamped to the range 0.5 to size-0.5; giConvert and
    /// giCreateSelection measure positions against them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double min_x, max_x, min_y, max_y;
    /// <summary>
    /// Geo extent of the on-screen part: a copy of extent_obj when not clipped, otherwise the share
    /// cut out in giSetupCoords, possibly widened for aspect afterwards.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioPoint extent;
    /// <summary>
    /// Geo center of the on-screen part, computed alongside extent.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioPoint center;
    /// <summary>
    /// True when giSetupCoords had to pull any edge of the rectangle onto the screen, so center and
    /// extent differ from the attributes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool clipped;
    /// <summary>
    /// True when none of the rectangle is on screen; drawing then does nothing, and requests and
    /// conversions report an error instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool clipped_out;

/*
// Container functions, forwarded to the holder
*/

public bool Add( object add_object, int position, int modifier, Object index,
 Object dummy )
{  return ((WelvirioContainer)holder_obj).Add( add_object, position, modifier, index, dummy );  }

public bool Delete( int position, int modifier, Object index, bool Replace,
 object replace_object, Object dummy )
{
    return ((WelvirioContainer)holder_obj).Delete( position, modifier, index,
     Replace, replace_object, dummy );
}

public Object Find( Object find_object, int start_pos, int direction,
 Object index, int find_by, int search_tag_type )
{
    return ((WelvirioContainer)holder_obj).Find( find_object, start_pos, direction,
     index, find_by, search_tag_type );
}

public object FindBy( int count, int start, Object index )
{
    return ((WelvirioContainer)holder_obj).FindBy( count, start, index );
}

public int GetSizeI()
{
    return ((WelvirioContainer)holder_obj).GetSizeI();
}

/// <summary>
/// Creates the attribute points with their defaults and an empty holder. A null map_server_url or
/// data_file leaves that string as the data point creates it.
/// </summary>
public WelvirioGIS( string map_server_url, string data_file )
{
obType = 35;
obDType = 3;

// create empty cc object
obCreate();

    // create GIS attributes

disabled_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

// Projection defaults to 1, the rectangular branch.
projection_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
((WelvirioDDataValue)( ((WelvirioDataPoint)projection_obj).data_obj ) ).value = 1;

center_obj = new WelvirioGDataPoint( WelvirioRole.UNDEFINED_XR, null );

extent_obj = new WelvirioGDataPoint( WelvirioRole.UNDEFINED_XR, null );
((WelvirioGDataValue)( ((WelvirioDataPoint)extent_obj ).data_obj) ).value.x = 360;
((WelvirioGDataValue)( ((WelvirioDataPoint)extent_obj ).data_obj) ).value.y = 180;

angle_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

// Stretch defaults to 1, so the extent is not fitted to the pixel aspect ratio unless the
// attribute is set to 0.
stretch_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
((WelvirioDDataValue)( ((WelvirioDataPoint)stretch_obj).data_obj ) ).value = 1;

fill_color_obj = new WelvirioGDataPoint( WelvirioRole.COLOR_XR, null );

data_file_obj = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
if( data_file != null )
    ((WelvirioSDataValue)( ((WelvirioDataPoint)data_file_obj).data_obj ) ).value = data_file;
map_server_url_obj = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
if( map_server_url != null )
    ((WelvirioSDataValue)( ((WelvirioDataPoint)map_server_url_obj).data_obj ) ).value  = map_server_url;

// The built map URL sends LAYERS=default until this is changed.
layers_obj = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
((WelvirioSDataValue)( ((WelvirioDataPoint)layers_obj).data_obj ) ).value = "default";

verbosity_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

discard_data_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

point1_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );

point2_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );

    // create internal arrays
holder_obj = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );
// The same holder settings are repeated in giReadWrite for older streams that carry no holder; the
// two places must stay alike.
holder_obj.obMaxLength = 7;
holder_obj.obHasResources = true;
holder_obj.obName = "GISArray";

// Filled by giSetupCoords; allocated in every constructor so the points exist before the first
// setup.
center = new WelvirioPoint();
extent = new WelvirioPoint();
}

/// <summary>
/// Each attribute and the holder are cloned through obClone with the same message, and a null stays
/// null. The matrix, image and clip fields are not copied; giHISetup and giDISetup rebuild them.
/// </summary>
private WelvirioGIS( WelvirioObject orig_obj, WelvirioMessage msg )
{
obType = 35;
obDType = 3;

disabled_obj = ((WelvirioGIS)orig_obj).disabled_obj == null ?
 null : ((WelvirioGIS)orig_obj).disabled_obj.obClone( msg );

projection_obj = ((WelvirioGIS)orig_obj).projection_obj == null ?
 null : ((WelvirioGIS)orig_obj).projection_obj.obClone( msg );

center_obj = ((WelvirioGIS)orig_obj).center_obj == null ?
 null : ((WelvirioGIS)orig_obj).center_obj.obClone( msg );

extent_obj = ((WelvirioGIS)orig_obj).extent_obj == null ?
 null : ((WelvirioGIS)orig_obj).extent_obj.obClone( msg );

angle_obj = ((WelvirioGIS)orig_obj).angle_obj == null ?
 null : ((WelvirioGIS)orig_obj).angle_obj.obClone( msg );

stretch_obj = ((WelvirioGIS)orig_obj).stretch_obj == null ?
 null : ((WelvirioGIS)orig_obj).stretch_obj.obClone( msg );

fill_color_obj = ((WelvirioGIS)orig_obj).fill_color_obj == null ?
 null : ((WelvirioGIS)orig_obj).fill_color_obj.obClone( msg );

data_file_obj = ((WelvirioGIS)orig_obj).data_file_obj == null ?
 null : ((WelvirioGIS)orig_obj).data_file_obj.obClone( msg );

map_server_url_obj = ((WelvirioGIS)orig_obj).map_server_url_obj == null ?
 null : ((WelvirioGIS)orig_obj).map_server_url_obj.obClone( msg );

layers_obj = ((WelvirioGIS)orig_obj).layers_obj == null ?
 null : ((WelvirioGIS)orig_obj).layers_obj.obClone( msg );

verbosity_obj = ((WelvirioGIS)orig_obj).verbosity_obj == null ?
 null : ((WelvirioGIS)orig_obj).verbosity_obj.obClone( msg );

discard_data_obj = ((WelvirioGIS)orig_obj).discard_data_obj == null ?
 null : ((WelvirioGIS)orig_obj).discard_data_obj.obClone( msg );

holder_obj = ((WelvirioGIS)orig_obj).holder_obj == null ?
 null : ((WelvirioGIS)orig_obj).holder_obj.obClone( msg );

point1_obj = ((WelvirioGIS)orig_obj).point1_obj == null ?
 null : ((WelvirioGIS)orig_obj).point1_obj.obClone( msg );

point2_obj = ((WelvirioGIS)orig_obj).point2_obj == null ?
 null : ((WelvirioGIS)orig_obj).point2_obj.obClone( msg );

center = new WelvirioPoint();
extent = new WelvirioPoint();
}

//Clone
public WelvirioObject Clone( WelvirioMessage msg )
{  return new WelvirioGIS( this, msg );  }

/*
// Constructor for restore
*/
[DebuggerHidden]
internal WelvirioGIS( WelvirioMessage msg )
{
// Fields come from the stream through giReadWrite, in the order they were written.
obType = 35;
obDType = 3;

giReadWrite( msg );

center = new WelvirioPoint();
extent = new WelvirioPoint();
}

/*
// GIS methods
*/

private int giReadWrite( WelvirioMessage msg )
{
// One routine serves both directions: with stream.mode 36 each field is written, otherwise each is
// read back into its field. The order of the blocks below is therefore the stream format, and
// reading and writing must stay in step.
WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

if( stream.mode == 36 )
{
 stream.WriteObject( disabled_obj );
}
else
{
 disabled_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( projection_obj );
}
else
{
 projection_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( center_obj );
}
else
{
 center_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( extent_obj );
}
else
{
 extent_obj = stream.ReadObject();
}

// For msType 37 messages with version below 50 no angle is in the stream, so a new point is made
// and nothing is read or written for it.
if(  msg.msType == 37
  && ((WelvirioSLMessage)msg).version < 50
)
{
// Set safe defaults
angle_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
}
else
{
 if( stream.mode == 36 )
 {
  stream.WriteObject( angle_obj );
 }
 else
 {
  angle_obj = stream.ReadObject();
 }
}

if( stream.mode == 36 )
{
 stream.WriteObject( stretch_obj );
}
else
{
 stretch_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( fill_color_obj );
}
else
{
 fill_color_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( data_file_obj );
}
else
{
 data_file_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( map_server_url_obj );
}
else
{
 map_server_url_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( layers_obj );
}
else
{
 layers_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( verbosity_obj );
}
else
{
 verbosity_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( discard_data_obj );
}
else
{
 discard_data_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( point1_obj );
}
else
{
 point1_obj = stream.ReadObject();
}

if( stream.mode == 36 )
{
 stream.WriteObject( point2_obj );
}
else
{
 point2_obj = stream.ReadObject();
}

// For msType 37 messages with version below 68 the holder is not streamed; an empty one is built
// with the same settings as in the public constructor.
if(  msg.msType == 37
  && ((WelvirioSLMessage)msg).version < 68
)
{
// Older files don't store the holder: create a new one.
holder_obj = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );
holder_obj.obMaxLength = 7;
holder_obj.obHasResources = true;
holder_obj.obName = "GISArray";
}
else
{
 if( stream.mode == 36 )
 {
  stream.WriteObject( holder_obj );
 }
 else
 {
  holder_obj = stream.ReadObject();
 }
}

return 0;
}

/// <summary>
/// Traverses all attributes, creates the matrix and the fixed image, then forwards the message to
/// the image and to the holder. giDISetup, giDraw and giGetMapImage use the matrix and image
/// directly, so this must run before them.
/// </summary>
private int giHISetup( WelvirioMessage msg )
{
// Set cashed reference pointers used, traverse all used resources
giTraverseUsedNoCP( msg );
giTraverseUsedCP( msg );

matrix = WelvirioMatrix.CreateMatrix( 38, null, null, null );

// The image gets anchoring value 17 and is switched to a custom image, whose URL and placement
// giGetMapImage sets before each send.
image_obj = new WelvirioImage( WelvirioImageType.FIXED_IMAGE, (String)null, (String)null );

((WelvirioDDataValue)(((WelvirioDataPoint)((WelvirioImage)image_obj).anchoring_obj).data_obj)).value = 17;

((WelvirioImage)image_obj).gis_use = true;
((WelvirioImage)image_obj).imSetCustomImage( true, true );

// Traverse image to set cashed pointers
image_obj.obSendMessage( msg );

holder_obj.obSendMessage( msg );

return 0;
}

/// <summary>
/// Undoes giHISetup: after passing the message on, the image is dropped and the matrix goes back to
/// the cache, so a later giHISetup builds both again.
/// </summary>
private int giReset( WelvirioMessage msg )
{
// Set cashed reference pointers used, traverse all used resources
giTraverseUsedNoCP( msg );
giTraverseUsedCP( msg );

image_obj.obSendMessage( msg );
image_obj = null;

holder_obj.obSendMessage( msg );

// The matrix is returned to the cache under type 12 and the field cleared, so a repeated reset
// skips the free.
if( matrix != null )
{
 WelvirioUtil.FreeCacheObject( matrix, 12 );
 matrix = null;
}

return 0;
}

/// <summary>
/// Traverses the attributes on every call. Clipping and the image request are redone only when the
/// a006 flag is clear. The matrix is then refitted to the current center, and the holder is set up.
/// </summary>
private int giDISetup( WelvirioMessage msg )
{
// Set cashed reference pointers used, traverse all used resources
giTraverseUsedNoCP( msg );

// Set the flag to 1 while traversing the control points, then restore it.
int saved_snap = ((WelvirioDISetupMessage)msg).snap_to_pixel;
((WelvirioDISetupMessage)msg).snap_to_pixel = 1;

giTraverseUsedCP( msg );

((WelvirioDISetupMessage)msg).snap_to_pixel = saved_snap;

// giSetupCoords must come before giGetMapImage, because the request uses the clipped size,
// offsets, center and extent that it stores.
if( !obDISetupDone )
{
 // Setup clipping state
 giSetupCoords();

 // Send image request
 giGetMapImage( msg );

 obDISetupDone = true;
}

double dx, dy;
WelvirioPoint p_c, x1, y1, y2;

// Pooled points from the cache, type 3, serve as scratch for the three conversions below.
p_c = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
x1 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
y1 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
y2 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );

// Set up the matrix from the screen positions of the center and unit offsets
giConvert( 0, false, center, p_c );

// Geo points one unit along x and one unit along y from the center are converted to learn the
// screen step per geo unit. y1 receives the x-offset result and x1 is reused for the y-offset one.
x1.x = center.x + 1;
x1.y = center.y;
x1.z = 0;

giConvert( 0, false, x1, y1 );

y2.x = center.x;
y2.y = center.y + 1;
y2.z = 0;

giConvert( 0, false, y2, x1 );

// dx is the screen x change per geo x unit, and dy is the screen y change per geo y unit.
dx = y1.x - p_c.x;
dy = x1.y - p_c.y;

// dx is made positive and dy negative, so a growing geo y moves toward smaller screen y whatever
// sign the measured step had.
dx = dx >= 0 ? dx : -dx;
dy = -( dy >= 0 ? dy : -dy );

// A zero step would make the scale degenerate, so it is replaced by a tiny value.
if( dx == 0 )
 dx = 0.000001;

if( dy == 0 )
 dy = 0.000001;

// The translation puts the geo center on p_c. With p_c (100, 50), center (10, 20), dx 2 and dy -3:
// tx = 100 - 20 = 80 and ty = 50 + 60 = 110. Check: 10*2 + 80 = 100 and 20*(-3) + 110 = 50.
double tx = p_c.x - center.x * dx;
double ty = p_c.y - center.y * dy;

((WelvirioMatrix)matrix).mtSetTranslationAndScale( tx, ty, 0.0, dx, dy, -1.0 );

// Proceed down (preserving the box)
WelvirioCube saved_cube = (WelvirioCube)WelvirioUtil.GetCacheObject( 2 );
// Whatever the holder traversal leaves in obBox is replaced by this saved copy afterwards, so the
// GIS object keeps its own bounds.
saved_cube.CopyFrom( obBox );

// Traverse holder_obj to set cashed pointers
holder_obj.obSendMessage( msg );

obBox.CopyFrom( saved_cube );

WelvirioUtil.FreeCacheObject( saved_cube, 2 );
saved_cube = null;

return 0;
}

// Traverse all used resources
private int giTraverseUsedNoCP( WelvirioMessage msg )
{
 // GIS attributes
disabled_obj.obSendMessage( msg );
// The control points are left out of this list so that callers such as giDISetup can traverse them
// separately, with message settings of their own.
projection_obj.obSendMessage( msg );
center_obj.obSendMessage( msg );
extent_obj.obSendMessage( msg );
angle_obj.obSendMessage( msg );
stretch_obj.obSendMessage( msg );
fill_color_obj.obSendMessage( msg );
data_file_obj.obSendMessage( msg );
map_server_url_obj.obSendMessage( msg );
layers_obj.obSendMessage( msg );
verbosity_obj.obSendMessage( msg );
discard_data_obj.obSendMessage( msg );

return 0;
}

// Traverse all used resources
private int giTraverseUsedCP( WelvirioMessage msg )
{
 // GIS attributes
point1_obj.obSendMessage( msg );
point2_obj.obSendMessage( msg );

return 0;
}

// Traverse all used resources
private int giCreateCPSelection( WelvirioMessage msg )
{
 // GIS attributes
giTraverseUsedCP( msg );

// Control-point selection messages reach only point1_obj and point2_obj.
return 0;
}

//Traverse holder_obj
private int giTraverseHolder( WelvirioMessage msg )
{
// Returns 1 where the other traversals return 0; SendMessage passes the value back to the sender.
holder_obj.obSendMessage( msg );

return 1;
}

//Traverse all saved resources
private int giTraverseSaved( WelvirioMessage msg )
{
 // Set cashed reference pointers used, traverse all used resources
giTraverseUsedNoCP( msg );
giTraverseUsedCP( msg );

// Messages routed here by SendMessage reach every attribute, then both control points, then the
// holder.
holder_obj.obSendMessage( msg );

return 0;
}

/// <summary>
/// Decides what a reported attribute change invalidates: coordinate setup, the matrix and holder,
/// the viewport zoom flag, or the cached image.
/// </summary>
private int giChange( WelvirioMessage msg )
{
WelvirioObject attr = ((WelvirioBaseChangeMessage)msg).attr;

// Returning 1 here skips all of the handling below.
if( attr == image_obj )  return 1;    // Ignore change

// A verbosity change only forces re-setup, and returns before the viewport and cache handling.
if( attr == verbosity_obj )
{
    obDISetupDone = false;       // Re-setup coordinates
    return 0;
}

WelvirioObject holder_array = holder_obj;

if( attr == holder_array )
{
        // Ignore matrix change
        if( ((WelvirioBaseChangeMessage)msg).changed_obj == matrix )  return 1;
        // Changes inside the holder need no re-setup; those coming from the matrix return 1, all
        // others return 0.
        return 0;
}
else if( WelvirioAttribute.obIsParentAttr( attr, this ) )
{
    // For any attribute of this object, coordinates are redone and the matrix regenerated, and the
    // holder is flagged changed so its contents redraw with the new matrix.
    obDISetupDone = false;       // Re-setup coordinates

    // Renew matrix to re-draw contents
    matrix.obChangeUntilGen( null, this );

    // matrix is independent of holder_array, so also mark it as changed
    holder_array.obUpToDate = false;
    holder_array.obChanged = true;
    holder_array.obChangedOutside = true;
}

WelvirioObject viewport = this.viewport;

// When this object is the viewport's zoom object and a pan hint is set, the viewport is told its
// zoom changed.
if( ((WelvirioViewport)viewport).zoom_obj == this
 && ((WelvirioViewport)viewport).pan_hint != 0
)
{
    // Set viewport's zoom change flag
    ((WelvirioViewport)viewport).zoom_change = true;
}

// A control-point move marks the object changed. Server, file, disabled and discard changes clear
// a006, which is also the setup flag, so the next giDISetup redoes clipping and the image request.
if( attr == point1_obj || attr == point2_obj ) obChanged = true;
else // Redraw image and place in cache
if( attr == map_server_url_obj
 || attr == data_file_obj
 || attr == disabled_obj
 || attr == discard_data_obj
)
{
    obCacheValid = false;       // Invalidate cache
}

return 0;
}

/// <summary>
/// Answers 1 for every selection test, without checking the position.
/// </summary>
private int giIsSelected(WelvirioMessage msg)
{
return 1;
}

/// <summary>
/// Draws the image first and the holder on top, clipped to the on-screen rectangle; returns 0 only
/// when clipped out, otherwise 1.
/// </summary>
private int giDraw( WelvirioMessage msg )
{
if( clipped_out ) return 0;

image_obj.obSendMessage( msg );

// If holder_obj is empty, do not waste clipping and traverse
if(    ((WelvirioDynArray)holder_obj).size != 0
    || holder_obj == null )
{
WelvirioObject screen = ((WelvirioViewport)viewport).screen;

// The clip rectangle is the integer pixel rectangle from giSetupCoords; a null clipinfo skips the
// holder.
WelvirioClipInfo clipinfo = WelvirioXDraw.scSetClipToRect( screen, msg, x_offset,
 y_offset, width, height );

if( clipinfo != null )
{
// Disable parent selection and highlight while drawing the holder
bool saved_parent_select = false;
byte saved_parent_highlight = 0;

// Only draw_type 0 messages are treated as carrying parent select and highlight; they are saved
// here and restored after the holder is drawn, so the caller gets its values back.
if( ((WelvirioBaseDrawMessage)msg).draw_type == 0 )
{
 saved_parent_select = ((WelvirioDrawMessage)msg).parent_select;
 saved_parent_highlight = ((WelvirioDrawMessage)msg).parent_highlight;
 ((WelvirioDrawMessage)msg).parent_select = false;
 ((WelvirioDrawMessage)msg).parent_highlight = (byte) 0;
}

holder_obj.obSendMessage( msg );

WelvirioXDraw.scResetClipToRect( screen, msg, clipinfo );

// Restore parent selection and highlight
if( ((WelvirioBaseDrawMessage)msg).draw_type == 0 )
{
 ((WelvirioDrawMessage)msg).parent_select = saved_parent_select;
 ((WelvirioDrawMessage)msg).parent_highlight = saved_parent_highlight;
}
}

} // Not empty

return 1;
}

//Setup internal arrays
[DebuggerHidden]
internal void giSetupCoords()
{
    // Sorts the control points into a screen rectangle and clamps it to the usable screen. It then
    // stores the integer offsets and size and the fractional bounds, and derives the geo center
    // and extent of the visible part. If nothing is visible, it sets clipped_out instead.
    WelvirioPoint p1, p2, coord_holder;
    bool adjusted = false;

    p1 = ((WelvirioGDataPoint)point1_obj).xf_value;
    p2 = ((WelvirioGDataPoint)point2_obj).xf_value;

    double min_x, max_x;

    // The corners are sorted, so the rectangle is valid for either corner order.
    if( p1.x <= p2.x )
    {
     min_x = p1.x;
     max_x = p2.x;
    }
    else
    {
     min_x =  p2.x;
     max_x =  p1.x;
    }

    double min_y, max_y;

    if( p1.y <= p2.y )
    {
     min_y =  p1.y;
     max_y =  p2.y;
    }
    else
    {
     min_y =  p2.y;
     max_y =  p1.y;
    }

    // Usable screen size: a scrollbar width is taken off the width when pan bit 2 is set, and off
    // the height when pan bit 1 is set.
    int width = ( ( ((WelvirioViewport)viewport).pan & 2 ) != 0 ?
                  ((WelvirioScreen)((WelvirioViewport)viewport).screen).width -
                   (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
                  ((WelvirioScreen)((WelvirioViewport)viewport).screen).width );

    int height = ( ( ((WelvirioViewport)viewport).pan & 1 ) != 0 ?
                   ((WelvirioScreen)((WelvirioViewport)viewport).screen).height -
                   (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
                   ((WelvirioScreen)((WelvirioViewport)viewport).screen).height );

    // If clipped outside of the window - return
    if( width <= 0 || height <= 0
     || min_x > width-1 || max_x < 0
     || min_y > height-1 || max_y < 0 )
    {
 // Entirely off screen, or no screen space: the object is marked clipped out with zero size, and
 // center, extent and clipped are left as they were.
 clipped_out = true;
 this.width = 0;
 this.height = 0;
 return;
    }

    // Adjust clip region if it partially extends outside of the screen
    double c_min_x, c_min_y, c_max_x, c_max_y;

    // Set coodinate system's viewport rectangle
    if( min_x < 0.5 )
    {
     // Edges are clamped to the pixel centers 0.5 and size-0.5. For example, min_x -100 and max_x
     // 300 on a 200-pixel screen give 0.5 and 199.5, with adjusted set.
     c_min_x = 0.5;
     adjusted = true;
    }
    else c_min_x = min_x;

    if( min_y < 0.5 )
    {
     c_min_y = 0.5;
     adjusted = true;
    }
    else c_min_y = min_y;

    if( max_x > width - 1 + 0.5 )
    {
     c_max_x = width - 1 + 0.5;
     adjusted = true;
    }
    else c_max_x = max_x;

    if( max_y > height-1+0.5 )
    {
     c_max_y = height - 1 + 0.5;
     adjusted = true;
    }
    else c_max_y = max_y;

    clipped = adjusted;

    this.min_x = c_min_x;
    this.min_y = c_min_y;
    this.max_x = c_max_x;
    this.max_y = c_max_y;

    // Calculate resolution clip rectangle
    x_offset = c_min_x >= 0 ? (int)c_min_x : (int)Math.Floor( c_min_x );
    y_offset = c_min_y >= 0 ? (int)c_min_y : (int)Math.Floor( c_min_y );

    // The sizes round the clamped span and count both end pixels: 199.5 - 0.5 + 0.5 = 199.5
    // truncates to 199, giving width 200, and x_offset from 0.5 is 0.
    int ax = (int)( c_max_x - c_min_x + 0.5 );
    int ay = (int)( c_max_y - c_min_y + 0.5 );

    this.width  = ax + 1;
    this.height = ay + 1;

    if( this.width <= 0 || this.height <= 0 )
    {
 clipped_out = true;
 this.width = 0;
 this.height = 0;
        return;
    }

    WelvirioPoint gis_center = ((WelvirioGDataPoint)center_obj).xf_value;
    WelvirioPoint gis_extent = ((WelvirioGDataPoint)extent_obj).xf_value;

    // Adjust center and extent if clipped
    if( adjusted )
    {
// Calculate the new cener and extent
int this_projection = (int)((WelvirioDDataPoint)projection_obj).xf_value;

// Only the on-screen share of the geo area is kept, so center and extent are recomputed per
// projection.
switch( this_projection )
{
 default:
 case 1:    // Rectangular projection
  extent.CopyFrom( gis_extent );

  // With stretch 0, the full extent is first widened for the whole rectangle's pixel aspect, and
  // the visible share is cut from that.
  if( (int)((WelvirioDDataPoint)stretch_obj).xf_value == 0 )
      giAdjustMapExtent( max_x - min_x + 1, max_y - min_y + 1, extent );

  double x1 = gis_center.x - extent.x / 2.0;
  double x2 = gis_center.x + extent.x / 2.0;
  double y1 = gis_center.y - extent.y / 2.0;
  double y2 = gis_center.y + extent.y / 2.0;

            // x is cut in proportion to the pixel fractions. With min_x -100, max_x 300, center 0
            // and extent 360, the clamped 0.5 and 199.5 give ex1 = -180 + 360*100.5/400 = -89.55
            // and ex2 = 89.55, so center 0 and extent 179.1.
            double ex1 = x1 + ( x2 - x1 ) * ( max_x - min_x != 0
             ? ( c_min_x - min_x ) / ( max_x - min_x ) : 0.0 );
            double ex2 = x1 + ( x2 - x1 ) * ( max_x - min_x != 0
             ? ( c_max_x - min_x ) / ( max_x - min_x ) : 0.0 );

            // y is mirrored because screen y grows downward: the bottom pixel edge maps toward y1,
            // the smaller geo y, so ey1 stays below ey2.
            double ey1 = y2 + ( y1 - y2 ) * ( max_y - min_y != 0
             ? ( c_max_y - min_y ) / ( max_y - min_y ) : 0.0 );
            double ey2 = y2 + ( y1 - y2 ) * ( max_y - min_y != 0
             ? ( c_min_y - min_y ) / ( max_y - min_y ) : 0.0 );

            center.x = ( ex1 + ex2 ) / 2.0;
            center.y = ( ey1 + ey2 ) / 2.0;
            center.z = 0.0;

            extent.x = ex2 - ex1;
            extent.y = ey2 - ey1;
            extent.z = 0.0;
            break;

 case 2:    // Normalized projection
  // For the normalized projection, the new center is the lon/lat under the middle of the clamped
  // rectangle. It is converted with the full rectangle's bounds, with the y bounds swapped for the
  // downward screen axis.
  coord_holder = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );

  coord_holder.x = ( c_min_x + c_max_x ) / 2;
  coord_holder.y = ( c_min_y + c_max_y ) / 2;
  coord_holder.z = 0;

  giGetLatLon( this_projection, 0, gis_center, gis_extent,
 ((WelvirioDDataPoint)angle_obj).xf_value, min_x, max_x,
 max_y, min_y, coord_holder, center );

  if( coord_holder != null )
  {
   WelvirioUtil.FreeCacheObject( coord_holder, 3 );
   coord_holder = null;
  }

  // The extent scales linearly with the kept pixel share; 200 of 400 pixels halves it.
  extent.x = this.width / ( max_x - min_x + 1 ) * gis_extent.x;
  extent.y = this.height / ( max_y - min_y + 1 ) * gis_extent.y;
  extent.z = 0;

  break;
}
    }
    else
    {
 // Nothing was clamped, so the visible area is the attribute area.
 center.CopyFrom( gis_center );
 extent.CopyFrom( gis_extent );
    }

    // This runs after clipping too, fitting the extent to the final pixel width and height;
    // giAdjustMapExtent only ever enlarges one dimension.
    if( (int)((WelvirioDDataPoint)stretch_obj).xf_value == 0 )
 giAdjustMapExtent( this.width, this.height, extent );

    clipped_out = false;
}

// Send image request
[DebuggerHidden]
internal void giGetMapImage( WelvirioMessage msg )
{
    // A disabled object whose holder is not empty keeps selections on: the last flag given to
    // imSetCustomImageData below is true only when disabled and the holder is empty.
    bool disable_request = (int)((WelvirioDDataPoint)disabled_obj).xf_value != 0;
    bool disable_selections = disable_request && ((WelvirioDynArray)holder_obj).size != 0;

    // Nothing is fetched when disabled or clipped out; both cases drop to the no-URL send at the
    // end.
    if( !disable_request && !clipped_out )
    {
String url = null;

// Try polymorphic interface first
if( WelvirioGIS.GetMapCallback != null )
{
 // The callback gets the visible size, center and extent. A null answer falls back to the URL
 // built below, and an empty string disables the request.
 url = GetMapCallback.GetMapURL( (WelvirioObject)this, width, height,
  ((WelvirioSDataValue)(((WelvirioDataPoint)map_server_url_obj).data_obj)).xf_value,
  ((WelvirioSDataValue)(((WelvirioDataPoint)data_file_obj).data_obj)).xf_value,
  ((WelvirioSDataValue)(((WelvirioDataPoint)layers_obj).data_obj)).xf_value,
  center.x, center.y, extent.x, extent.y,
  ((WelvirioDDataPoint)angle_obj).xf_value,
  (int)((WelvirioDDataPoint)projection_obj).xf_value,
  (int)((WelvirioDDataPoint)stretch_obj).xf_value != 0,
  (int)((WelvirioDDataPoint)verbosity_obj).xf_value, 
  ((WelvirioGDataPoint)fill_color_obj).xf_value, null );

 // An empty URL disables the request
 if( url != null && url.Length == 0 )
  disable_request = true;
}

if( !disable_request )
{
if( url == null )
{
 // Builds a query of key=value pairs joined by '&' after the server URL and '?', in this order:
 // version, SRS, size, BBOX, ANGLE, BGCOLOR, styles with format, LAYERS, STRETCH.
 String map_server_url = ((WelvirioSDataValue)(((WelvirioDataPoint)map_server_url_obj).data_obj)).xf_value + '?';
 String version = "VERSION=1.3.0&REQUEST=GetMap&";

 String srs; // SRS=AUTO:42003,9001,-121.0867,47.663&

 int this_projection = (int)((WelvirioDDataPoint)projection_obj).xf_value;
 switch( this_projection )
 {
  default:
  case 1:
   srs = "SRS=EPSG:4326&";
   break;

  // The normalized projection sends an SRS ending in the visible center, formatted with the
  // invariant culture so decimals use '.'.
  case 2:
   srs = "SRS=AUTO:42003,9001," + center.x.ToString( System.Globalization.CultureInfo.InvariantCulture ) + ","
   + center.y.ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';
   break;
 }

 String width  = "WIDTH=" + this.width + "&HEIGHT=" + this.height + '&';

 // BBOX=-121.149658,47.581158,-120.585542,47.744842
 String bbox;
 // The rectangular BBOX is minx,miny,maxx,maxy around the visible center: center (10, 20) with
 // extent (40, 20) gives BBOX=-10,10,30,30. The normalized BBOX is the same extent around 0,0.
 switch( (int)((WelvirioDDataPoint)projection_obj).xf_value )
 {
  default:
  case 1:
   bbox = "BBOX=" + (center.x - extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
   + (center.y - extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
   + (center.x + extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
   + (center.y + extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';
   break;

  case 2:
   bbox = "BBOX=" + (-extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
   + (-extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
   + (extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
   + (extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';
   break;
 }

 String angle = "ANGLE=" + ((WelvirioDDataPoint)angle_obj).xf_value.ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';

 WelvirioPoint color = ((WelvirioGDataPoint)fill_color_obj).xf_value;

 // Color fractions scale to 0..255 and are clamped. (1.0, 0.5, 0.0) gives 255, 127 and 0, so
 // BGCOLOR=ff7f00; a component of 1.2 would give 306 and clamp to 255.
 int r = (int)(color.x * 0xFF);
 int g = (int)(color.y * 0xFF);
 int b = (int)(color.z * 0xFF);

 r = r > 0 ? r : 0; r = r < 0xFF ? r : 0xFF;
 g = g > 0 ? g : 0; g = g < 0xFF ? g : 0xFF;
 b = b > 0 ? b : 0; b = b < 0xFF ? b : 0xFF;

 String bgcolor = "BGCOLOR="
  + r.ToString( "x2", System.Globalization.CultureInfo.InvariantCulture )
  + g.ToString( "x2", System.Globalization.CultureInfo.InvariantCulture )
  + b.ToString( "x2", System.Globalization.CultureInfo.InvariantCulture ) + '&';

 // The map is requested as JPEG, and a null layers value becomes an empty LAYERS entry.
 String style = "STYLES=default&FORMAT=image/jpeg&";
 String layers = "LAYERS=" + ( ((WelvirioSDataValue)(((WelvirioDataPoint)layers_obj).data_obj)).xf_value == null ? ""
             : ((WelvirioSDataValue)(((WelvirioDataPoint)layers_obj).data_obj)).xf_value ) + '&';

 // Pass stretch in the URL.
 String stretch = "STRETCH=" + ((int)((WelvirioDDataPoint)stretch_obj).xf_value != 0 ? "1" : "0")
        + '&';

 // The URL, the pixel placement and this object are set on the image only for the one send below,
 // and reset right after it.
 url = map_server_url + version + srs + width + bbox + angle + bgcolor + style + layers + stretch;
}

     ((WelvirioImage)image_obj).imSetCustomImageData( url, 0, x_offset,
         y_offset, width, height, this, false );

     // Send the image request now
     image_obj.obSendMessage( msg );

     ((WelvirioImage)image_obj).imResetCustomImageData();
     // Returning here keeps the fallback below, which clears the URL, from running after a
     // request.
     return;
}
    }

     ((WelvirioImage)image_obj).imSetCustomImageData( null, 0, x_offset,
         y_offset, width, height, this, disable_request && !disable_selections );

// Reached when disabled, when clipped out, or when the callback gave an empty URL; the image is
// sent with no URL.
image_obj.obSendMessage( msg );
}

/*
// Return an elevation value in the given location
*/
[DebuggerHidden]
internal WelvirioDouble giGetElevation( String layer, double lon, double lat )
{
    // Asks for the elevation at lon/lat in the named layer, by callback or server query. Returns
    // null when setup has not run, when disabled or clipped out, when the URL is malformed, when
    // the stream cannot open, or when the response gives no usable value.
    WelvirioDouble elevation = null;

    if( !obIsSetup )
    {
 WelvirioGlobal.ErrorHandler( "GIS object has not been setup yet.",
              2, null );
 return null;
    }

    // Check if the request is disabled
    bool disable_request = (int)((WelvirioDDataPoint)disabled_obj).xf_value != 0;

    if( disable_request || clipped_out )
    {
 WelvirioGlobal.ErrorHandler( "GIS object is disabled or clipped out.",
              2, null );
 return null;
    }

    // The callback's answer is returned as is; note that it takes lat before lon.
    if( GetMapCallback != null )
    {
elevation = (WelvirioDouble)GetMapCallback.GetMapData( (WelvirioObject)this,
  ((WelvirioSDataValue)(((WelvirioDataPoint)map_server_url_obj).data_obj)).xf_value,
  ((WelvirioSDataValue)(((WelvirioDataPoint)data_file_obj).data_obj)).xf_value,
  layer,
  (int)((WelvirioDDataPoint)verbosity_obj).xf_value, null, lat, lon, "elevation" );

return elevation;
    }

    String map_server_url = ((WelvirioSDataValue)(((WelvirioDataPoint)map_server_url_obj).data_obj)).xf_value + '?';
    String service = "VERSION=1.3.0&REQUEST=GetLocationInfo&INFO_TYPE=elevation&FORMAT=text/xml&";
    // LON_LAT lists longitude before latitude, and QUERY_LAYERS names the single layer.
    String point = "LON_LAT=" + lon + ',' + lat + "&QUERY_LAYERS=" + layer;

    String url = map_server_url + service + point;

    System.Uri uri;
    // A malformed URL is reported and returns null before any connection is made.
    try {
        uri = new System.Uri( url );
    }
    catch( System.UriFormatException ex )
    {
 WelvirioGlobal.ErrorHandler( "Malformed URL: " + url, 2, null );
 return null;
    }

    System.IO.Stream in_stream = WelvirioUtil.OpenURLStream( uri, "map server URL", url, false );

    // A null stream from OpenURLStream ends the query with null.
    if( in_stream == null )  return null;

    System.IO.StreamReader stream_reader = new System.IO.StreamReader( in_stream );

    String exception = null;
    WelvirioXMLTag xml_tag = new WelvirioXMLTag();
    String data_line = null;
    bool no_data_exception = false;

    // Reads one tag per line with ReadSTag. The loop ends at end of stream, on a parse or read
    // failure, or on a QueryException other than None.
    while( true )
    {
 try {
  data_line = stream_reader.ReadLine();
 }
 catch( System.IO.IOException e )
 {
      WelvirioGlobal.ErrorHandler( "Error reading MapServerURL.", 2, null );
      break;
 }

 // At end of stream, a missing Elevation or QueryException is reported, but an elevation already
 // parsed is still returned.
 if( data_line == null )
 {
     if( elevation == null )
     {
WelvirioGlobal.ErrorHandler( "No elevation data found in map server response.", 2, null );
break;
     }

     if( exception == null )
     {
WelvirioGlobal.ErrorHandler( "Missing exception data in map server response.", 2, null );
break;
     }

     break;
 }

 // ReadSTag has already reported its own syntax error.
 if( !ReadSTag( data_line, xml_tag ) )
 {
     break;
 }

// Elevation data is bracketed inside <tag></tag> tags. Last tag is an exception (could be None)
if( xml_tag.type == 3 )
{
 // QueryException None lets reading go on to the end. NoDataException means there is no elevation
 // here and returns null without dumping the response. Any other text is an error.
 if( xml_tag.tag_name.Equals( "QueryException", System.StringComparison.Ordinal ) )
 {
     exception = xml_tag.value;

     if( exception.Equals( "None", System.StringComparison.Ordinal ) )
  continue;

     if( exception.Equals( "NoDataException", System.StringComparison.Ordinal ) )
     {
  // Elevation is unavailable in this location
  elevation = null;
  no_data_exception = true;
  break;
     }

     WelvirioGlobal.ErrorHandler( "Unknown elevation data exception.", 2, null );
     elevation = null;
     break;
 }

 // Elevation text is parsed with the invariant culture, and a later Elevation tag replaces an
 // earlier value.
 if( xml_tag.tag_name.Equals( "Elevation", System.StringComparison.Ordinal ) )
 {
     try {
  double ed = Double.Parse( xml_tag.value, System.Globalization.CultureInfo.InvariantCulture );
  elevation = WelvirioUtil.NewDoubleValue( ed );
     }
     catch( System.Exception ex )
     {
         WelvirioGlobal.ErrorHandler( "Syntax error in elevation data <" + xml_tag.value + '>', 2, null );
  elevation = null;
  break;
     }
 }
}
    }

    // On any failure other than NoDataException, the line that stopped parsing and the rest of the
    // response go to the error handler at level 3.
    if( elevation == null && !no_data_exception )
    {
 String unprocessed_data = data_line;

 try {
     while( true )
     {
  String line = stream_reader.ReadLine();
  if( line == null )  break;

  unprocessed_data += "\n" + line;
     }
 }
 catch( System.IO.IOException e ) {}

 WelvirioGlobal.ErrorHandler( "Unprocessed Map Server Responce:\n" + unprocessed_data, 3, null );
    }

    // Close stream
    try {
 stream_reader.Close( );
    }
    catch( System.IO.IOException e ) {}

    return elevation;
}

/*
// Requests selection data at the given position and parses it.
// Expected format, one item per line:

GlmSelectionData
Layer: <layer name>
Selection
SelectionType: <type>
Feature
FeatureType: <type>
FeatureID: <id>
Location: <lon lat>
Attributes
NumAttributes: <number>
S attribute <name> = <value>     // D, G or S type
Attributes End
Feature End
Selection End
Layer End
GlmSelectionData End
*/

[DebuggerHidden]
internal WelvirioObject giCreateSelection( String layers, double x, double y,
 int select_labels )
{
    // Asks the callback or the server what lies under screen point (x, y) and returns a tree of
    // named arrays. The holder has one array per layer, and each layer has Selection arrays. Each
    // Selection holds its type and one Feature with type, id, location and optional Attributes.
    // Returns null on any precondition failure or parse error.
    WelvirioObject holder = null;

    String data_line = null;
    String error = null;
    int state;
    int line_number = 0;
    bool finished = false;
    int r;               // Tokenized attribute record length

    if( !obIsSetup )
    {
 WelvirioGlobal.ErrorHandler( "GIS object has not been setup yet.",
  2, null );
 return null;
    }

    // Check if the request is disabled
    bool disable_request = (int)((WelvirioDDataPoint)disabled_obj).xf_value != 0;

    if( disable_request || clipped_out )
    {
 WelvirioGlobal.ErrorHandler( "GIS object is disabled or clipped out.",
  2, null );
 return null;
    }

    // Positions outside the visible fractional bounds return null without an error.
    if( x < min_x || x > max_x || y < min_y || y > max_y )  return null;

    // Try polymorphic interface first
    if( WelvirioGIS.GetMapCallback != null )
    {
// The callback receives integer pixel offsets from the truncated origin of the visible rectangle,
// plus the global pick resolution, and its answer is returned as is.
holder = GetMapCallback.GetMapSelection( (WelvirioObject)this, width, height,
  ((WelvirioSDataValue)(((WelvirioDataPoint)map_server_url_obj).data_obj)).xf_value,
  ((WelvirioSDataValue)(((WelvirioDataPoint)data_file_obj).data_obj)).xf_value,
  layers,
  center.x, center.y, extent.x, extent.y,
  ((WelvirioDDataPoint)angle_obj).xf_value,
  (int)((WelvirioDDataPoint)projection_obj).xf_value,
  (int)((WelvirioDDataPoint)stretch_obj).xf_value != 0,
  (int)((WelvirioDDataPoint)verbosity_obj).xf_value, null, 
  x - (int)min_x >= 0 ? (int)x-(int)min_x : (int)Math.Floor( x-(int)min_x ),
  y - (int)min_y >= 0 ? (int)y-(int)min_y : (int)Math.Floor( y-(int)min_y ),
  (int)((WelvirioDDataValue)WelvirioGlobal.gis_pick_resolution).value,
  select_labels );

return holder;
    }

    String map_server_url = ((WelvirioSDataValue)(((WelvirioDataPoint)map_server_url_obj).data_obj)).xf_value + '?';

    String version = "VERSION=1.3.0&REQUEST=GetSelection&";

    String srs; // SRS=AUTO:42003,9001,-121.0867,47.663&

    int this_projection = (int)((WelvirioDDataPoint)projection_obj).xf_value;
    switch( this_projection )
    {
 default:
 case 1:
     srs = "SRS=EPSG:4326&";
     break;

 case 2:
     srs = "SRS=AUTO:42003,9001," + center.x.ToString( System.Globalization.CultureInfo.InvariantCulture ) + ","
      + center.y.ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';
     break;
    }

    String size  = "WIDTH=" + this.width + "&HEIGHT=" + this.height + '&';

    // BBOX=-121.149658,47.581158,-120.585542,47.744842
    String bbox;
    switch( (int)((WelvirioDDataPoint)projection_obj).xf_value )
    {
 default:
 case 1:
     bbox = "BBOX=" + (center.x - extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
      + (center.y - extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
      + (center.x + extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
      + (center.y + extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';
     break;

 case 2:
     bbox = "BBOX=" + (-extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
      + (-extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
      + (extent.x/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + ','
      + (extent.y/2.0).ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';
     break;
    }

    String angle = "ANGLE=" + ((WelvirioDDataPoint)angle_obj).xf_value.ToString( System.Globalization.CultureInfo.InvariantCulture ) + '&';

    // Selection answers are requested as plain text and parsed line by line below.
    String style = "STYLES=default&FORMAT=text/plain&";

    // Pass stretch in the URL.
    String stretch = "STRETCH=" + ((int)((WelvirioDDataPoint)stretch_obj).xf_value != 0 ? "1" : "0")
           + '&';

    // Selection options
    String str_select_labels = null;
    // select_labels 0, 1 and 2 map to NONE, INTILE and YES; any other value is reported and sent
    // as NONE.
    switch( select_labels )
    {
 case 0: str_select_labels = "NONE"; break;
 case 1: str_select_labels = "INTILE"; break;
 case 2: str_select_labels = "YES"; break;
 default:
     WelvirioGlobal.ErrorHandler( "Invalid select_labels",
       0, null );
     str_select_labels = "NONE";
     break;
    }
    String sel_options = "I=" + (x - (int)min_x).ToString( System.Globalization.CultureInfo.InvariantCulture ) + "&J=" + (y - (int)min_y).ToString( System.Globalization.CultureInfo.InvariantCulture )
        + "&LAYERS=" + layers
        + "&SELECT_LABELS=" + str_select_labels
        + "&PICK_RESOLUTION="
        + (int)((WelvirioDDataValue)WelvirioGlobal.gis_pick_resolution).value;

    String url = map_server_url + version + srs + size + bbox + angle + style
         + stretch + sel_options;

    System.Uri uri;
    try {
        uri = new System.Uri( url );
    }
    catch( System.UriFormatException ex )
    {
 WelvirioGlobal.ErrorHandler( "Malformed URL: " + url, 2, null );
 return null;
    }

    System.IO.Stream in_stream = WelvirioUtil.OpenURLStream( uri, "map server URL", url, false );

    if( in_stream == null )  return null;

    System.IO.StreamReader stream_reader = new System.IO.StreamReader(in_stream);

    // The parser is a state machine over the line format described above. Each state names the
    // line it expects, and the tree grows as layers, selections, features and attributes appear.
    state = 0;
    line_number = 0;
    r = 0;

    // Current parents for new nodes; each is replaced when its opening line arrives, and later
    // nodes attach to the latest one.
    WelvirioObject layer_array = null;
    WelvirioObject sel_array = null;
    WelvirioObject feature_array = null;
    WelvirioObject attr_array = null;
    WelvirioObject var = null;

    while( true )
    {
 try {
     data_line = stream_reader.ReadLine();
     if( data_line != null )
     {
  line_number++;
  // Lines are trimmed at both ends, so indentation is allowed, and r holds the trimmed length.
  data_line = data_line.TrimEnd(null).TrimStart(null);
  r = data_line.Length;
     }
 }
 catch( System.IO.IOException e )
 {
     data_line = null;
 }

 // End of stream before "GlmSelectionData End" is an error; so is a read failure, which is turned
 // into a null line.
 if( data_line == null )
 {
     error = "Error reading selection request: null line.";
     break;
 }

 // Blank lines are not allowed anywhere in the response.
 if( r == 0 )
 {
     error = "Error reading selection request: empty line.";
     break;
 }

 // Inside this switch, a plain break with error set leaves the switch, and the check after it ends
 // the loop; continue skips that check and reads the next line.
 switch( state )
 {
     case 0:    // Expecting "GlmSelectionData"
  if( !data_line.Equals( "GlmSelectionData", System.StringComparison.Ordinal ) )
  {
      error = "Invalid selection data.";
      break;
  }

  state = 1;
  holder = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT , 0, 0 );
  holder.obHasResources = true;
  continue;

     case 1:    // Expecting "Layer: <name>" or "GlmSelectionData End"
  if( data_line.Equals( "GlmSelectionData End", System.StringComparison.Ordinal ) )
  {
      finished = true;
      break;
  }

  // GetBracketedToken returns the text between '<' and '>' after the header, so "Layer: <roads>"
  // gives "roads", which becomes the layer array's name.
  String layer_name = GetBracketedToken( data_line, "Layer:", 0 );
  if( layer_name == null )
  {
      error = "Invalid selection layer.";
      break;
  }

  layer_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT , 0, 0 );
  layer_array.obName = layer_name;
  layer_array.obHasResources = true;
  ((WelvirioContainer)holder).Add( layer_array, 0, 0, null, null );

  state = 2;
  continue;

     // After a layer opens, the layer either closes, going back to state 1 for the next layer, or
     // a Selection opens.
     case 2:    // Expecting "Selection"
  if( data_line.Equals( "Layer End", System.StringComparison.Ordinal ) )
  {
      state = 1;
      continue;
  }

  if( !data_line.Equals( "Selection", System.StringComparison.Ordinal ) )
  {
      error = "Invalid selection.";
      break;
  }

  sel_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT , 0, 0 );
  sel_array.obName = "Selection";
  sel_array.obHasResources = true;
  ((WelvirioContainer)layer_array).Add( sel_array, 0, 0, null, null );

  state = 3;
  continue;

     case 3:    // Expecting "SelectionType"
  String sel_type = GetBracketedToken( data_line, "SelectionType:", 0 );
  if( sel_type == null )
  {
      error = "Invalid selection type.";
      break;
  }

  // Each scalar field becomes a named string data point; SelectionType, FeatureType and FeatureID
  // are all kept as text.
  var = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
  var.obName = "SelectionType";
  ((WelvirioSDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value = sel_type;
  ((WelvirioContainer)sel_array).Add( var, 0, 0, null, null );

  state = 4;
  continue;

     case 4:    // Expecting "Feature"
  if( !data_line.Equals( "Feature", System.StringComparison.Ordinal ) )
  {
      error = "Invalid selection feature.";
      break;
  }

  feature_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
  feature_array.obName = "Feature";
  feature_array.obHasResources = true;
  ((WelvirioContainer)sel_array).Add( feature_array, 0, 0, null, null );

  state = 5;
  continue;

     case 5:    // Expecting "FeatureType"
  String feature_type = GetBracketedToken( data_line, "FeatureType:", 0 );
  if( feature_type == null )
  {
      error = "Invalid feature type.";
      break;
  }

  var = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
  var.obName = "FeatureType";
  ((WelvirioSDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value = feature_type;
  ((WelvirioContainer)feature_array).Add( var, 0, 0, null, null );

  state = 6;
  continue;

     case 6:    // Expecting "FeatureID"
  String feature_id = GetBracketedToken( data_line, "FeatureID:", 0 );
  if( feature_id == null )
  {
      error = "Invalid feature id.";
      break;
  }

  var = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
  var.obName = "FeatureID";
  ((WelvirioSDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value = feature_id;
  ((WelvirioContainer)feature_array).Add( var, 0, 0, null, null );

  state = 7;
  continue;

     case 7:    // Expecting "Location"
  String location = GetBracketedToken( data_line, "Location:", 0 );
  if( location == null )
  {
      error = "Invalid selection location.";
      break;
  }

  // Location needs two numbers separated by spaces, as in "<-121.08 47.66>". Extra spaces are
  // dropped by the split, but any count other than two is an error.
  location = location.TrimEnd(null).TrimStart(null);
  int blank = location.IndexOf( ' ' );

  if( blank == -1 )
  {
      error = "Invalid selection location format.";
      break;
  }

  string[] location_arr = location.Split( new char[1] { ' ' },
         StringSplitOptions.RemoveEmptyEntries );

  if( location_arr.Length != 2 )
  {
      error = "Invalid selection location format2.";
      break;
  }

  var = new WelvirioGDataPoint( WelvirioRole.UNDEFINED_XR, null );
  var.obName = "Location";

  // Numbers are parsed with the invariant culture, so decimals use '.'; a parse failure becomes an
  // error.
  try {
      ((WelvirioGDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value.x =
          Double.Parse( location_arr[0],
           System.Globalization.CultureInfo.InvariantCulture );
      ((WelvirioGDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value.y =
          Double.Parse( location_arr[1],
           System.Globalization.CultureInfo.InvariantCulture );
  }
  catch( System.Exception ex ) {
      error = "Invalid selection location lon/lat.";
      break;
  }

  ((WelvirioContainer)feature_array).Add( var, 0, 0, null, null );

  state = 8;
  attr_array = null;
  continue;

     // Attributes are optional: Feature End here skips straight to state 12.
     case 8:    // Expecting "Attributes" for 1st feature, or "Feature End"
  if( data_line.Equals( "Feature End", System.StringComparison.Ordinal ) )
  {
      state = 12;
      continue;
  }

  if( !data_line.Equals( "Attributes", System.StringComparison.Ordinal ) )
  {
      error = "Invalid selection attributes.";
      break;
  }

  attr_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
  attr_array.obName = "Attributes";
  attr_array.obHasResources = true;
  ((WelvirioContainer)feature_array).Add( attr_array, 0, 0, null, null );

  state = 9;
  continue;

     // After a feature closes, only Selection End is accepted, so each Selection holds one
     // Feature; state 2 then accepts another Selection or Layer End.
     case 12:   // Expecting "Selection End"
  if( !data_line.Equals( "Selection End", System.StringComparison.Ordinal ) )
  {
      error = "Invalid selection: missing Selection End.";
      break;
  }

  state = 2;
  continue;

     case 11:   // Expecting "Feature End"
  if( !data_line.Equals( "Feature End", System.StringComparison.Ordinal ) )
  {
      error = "Invalid selection: missing Feature End.";
      break;
  }

  state = 12;
  continue;

     // NumAttributes must be present, but its number is not used; the list ends at Attributes End
     // instead.
     case 9:
  // Expecting "NumAttributes"
  String num_atts = GetBracketedToken( data_line, "NumAttributes:", 0 );
  if( num_atts == null )
  {
      error = "Invalid selection NumAttributes.";
      break;
  }

  state = 10;
  continue;

     // State 10 repeats for each attribute line until Attributes End moves on to state 11.
     case 10:
  // Expecting "<type> attribute <attname> = <attval>" or "Attributes End".
  if( data_line.Equals( "Attributes End", System.StringComparison.Ordinal ) )
  {
      state = 11;
  }
  else
  {
      char c = data_line[0];

      // For the line "D attribute <height> = <12.5>": the first char gives type D, the token after
      // "attribute" searched from index 1 is "height", and the token after '=' is "12.5".
      string attr_name = GetBracketedToken( data_line, "attribute", 1 );

      if( attr_name == null )
      {
   error = "Invalid selection attribute (missing attr name).";
   break;
      }

      int equals = data_line.IndexOf('=');
      if( equals == -1 )
      {
   error = "Invalid selection attribute format (missing =).";
   break;
      }

      String attr_value = GetBracketedToken( data_line, "=", equals );

      if( attr_value == null )
      {
   error = "Invalid selection attribute (missing value).";
   break;
      }

      // D becomes a double point, G a point built from exactly three space-separated numbers, S a
      // string; any other letter is an error.
      switch( c )
      {
   case 'D':
       var = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
       try {
    ((WelvirioDDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value =
        Double.Parse( attr_value,
         System.Globalization.CultureInfo.InvariantCulture );
       }
       catch( System.Exception ex )
       {
    error = "Invalid selection D attribute value.";
    break;
       }
       break;

   case 'G':
       string[] gv = attr_value.Split( new char[1] { ' ' },
        StringSplitOptions.RemoveEmptyEntries );

       if( gv.Length != 3 )
       {
    error = "Invalid selection G attribute value.";
    break;
       }
       var = new WelvirioGDataPoint( WelvirioRole.UNDEFINED_XR, null );
       try {
    ((WelvirioGDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value.x =
        Double.Parse( gv[0],
         System.Globalization.CultureInfo.InvariantCulture );
    ((WelvirioGDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value.y =
        Double.Parse( gv[1],
         System.Globalization.CultureInfo.InvariantCulture );
    ((WelvirioGDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value.z =
        Double.Parse( gv[2],
         System.Globalization.CultureInfo.InvariantCulture );
       }
       catch( System.Exception ex )
       {
    error = "Invalid selection G attribute values.";
    break;
       }
       break;

   case 'S':
       var = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
       ((WelvirioSDataValue)( ((WelvirioDataPoint)var).data_obj ) ).value = attr_value;
       break;

   default:
       error = "Invalid attribute type: " + c;
       break;
      }

      // The breaks inside the type switch only leave that switch, so the error is checked here to
      // leave the outer switch as well.
      if( error != null ) break;

      // Insert attr_name and var into attr_array
      var.obName = attr_name;
      ((WelvirioContainer)attr_array).Add( var, 0, 0, null, null );
  }
  continue;

     default:
  error = "Selection logic failure";
  break;
 }  // After switch

 // A finished parse ends the loop without an error, keeping the holder.
 if( error != null || finished ) break;
    }

    // Any error discards the partial tree, so the caller gets either a complete parse or null. The
    // failing line, its number and the rest of the response are logged at level 3.
    if( error != null )
    {
 holder = null;
 WelvirioGlobal.ErrorHandler( error, 3, null );
 WelvirioGlobal.ErrorHandler( "  Line #" + line_number + " = <"
  + ( data_line == null ? "null" : data_line ) + ">" , 3, null );

 String unprocessed_data = data_line;

 try {
     while( true )
     {
  String line = stream_reader.ReadLine( );
  if( line == null )  break;

  unprocessed_data += "\n" + line;
     }
 }
 catch( System.IO.IOException e ) {}

 WelvirioGlobal.ErrorHandler( "Unprocessed Map Server Responce:\n" + unprocessed_data,
   3, null );
    }

    // Close stream
    try {
 stream_reader.Close( );
    }
    catch( System.IO.IOException e ) {}

    return holder;
}

/*
// Return bracketed header token (without brackets) if it has specified format,
// otherwise return null.
//
// Header <token>
*/
[DebuggerHidden]
internal static string GetBracketedToken( String string_cs, String header, int start_index )
{
 // Expects optional spaces from start_index, the exact header, optional spaces, then '<'. The text
 // up to the next '>' is returned and may be empty, as "<>" gives "". Any mismatch returns null.
 int length = string_cs.Length;

 start_index = WelvirioUtil.SkipWhiteSpaces( string_cs, start_index, length );

 if( start_index == length
  || string.Compare( string_cs, start_index, header, 0, header.Length,
   System.StringComparison.Ordinal ) != 0
)
  return null;

 start_index += header.Length;

 start_index = WelvirioUtil.SkipWhiteSpaces( string_cs, start_index, length );

 // At least two characters must remain: the '<' and something after it.
 if( start_index >= length - 1  // Need at least 2 chars to proceed
  || string_cs[start_index] != '<' )  // Incorrect format
  return null;

 start_index++;

 int r_ab = string_cs.IndexOf('>', start_index );
 if( r_ab == -1 )          // Incorrect format
  return null;

 return string_cs.Substring( start_index, r_ab - start_index );
}

/*
// Parse one tag line of XML data
// Returns false on unrecoverable error, true on success with xml_tag filled in
//
// Examples of data lines:
 <xml ...>                          - single tag
 <Data>                             - single tag
 <ElevationDataList>                - single tag
 <ElevationData>                    - single tag
 <Layer>SRTM-M_Shaded_Relief</Layer>      - bracketed tag
 <XPosition>-23</XPosition>         - bracketed tag
 <YPosition>28</YPosition>          - bracketed tag
 <QueryException>None</QueryException>    - bracketed tag
 <Elevation>734</Elevation>         - bracketed tag
 </ElevationDataList>               - end tag
 </Data>                            - end tag
*/

[DebuggerHidden]
internal static bool ReadSTag( String line, WelvirioXMLTag xml_tag )
{
 // Handles one element per line. Type 1 is an opening or lone tag, type 2 an end tag, and type 3
 // is <name>text</name>. So "<Elevation>734</Elevation>" gives type 3, name Elevation and value
 // 734.
 int start_index = 0;
 String tag_name, tag_content;
 int length;

 /* Find opening '<' */
 int lt = line.IndexOf( '<' );
 if( lt < 0 )
 {
     WelvirioGlobal.ErrorHandler( "Syntax error OBR1 on line <" + line + '>',
          2, null );
     return false;
 }

 lt++;   /* Skip '<' */

 // start_index 2 only marks an end tag here.
 if( line[lt] == '/' )
 {
     start_index = 2;    /* End tag */
     lt++; /* Skip '/' */
 }

 /* Find closing '>' */
 int lt_end = line.IndexOf( '>', lt );
 if( lt_end < 0 )
 {
     WelvirioGlobal.ErrorHandler( "Syntax error CBR1 on line <" + line + '>',
          2, null );
     return false;
 }

 /* Prepare the tag name */
 tag_name = line.Substring( lt, lt_end-lt );
 // The name is everything between '<' and '>', so "<xml version=...>" yields the whole inner text
 // as its name.
 length = tag_name.Length;

 /* Check if it is a single '<>' tag */
 lt_end++;   /* Skip '>' */
 int lt2 = line.IndexOf( '<', lt_end );

 // No second '<' means a lone tag, with a null value; any text after its '>' is ignored.
 if( lt2 < 0 )
 {
     xml_tag.type = start_index == 2 ? 2 : 1;
     xml_tag.tag_name = tag_name;
     xml_tag.value = null;

     return true;
 }

 // An end tag followed by more markup is rejected.
 if( start_index == 2 )
 {
     WelvirioGlobal.ErrorHandler( "Syntax error SLH1 on line <" + line + '>' , 2, null );
     return false;
 }

 /* Prepare the tag content */
 tag_content = line.Substring( lt_end, lt2 - lt_end );
 lt2++;
 if( line[lt2] != '/' )
 {
     WelvirioGlobal.ErrorHandler( "Syntax error SLH2 on line <" + line + '>' , 2, null );
     return false;
 }

 lt2++;  /* Skip '/' */

 // The closing name must match the opening one exactly and be followed by '>'.
 if( string.Compare( line, lt2, tag_name, 0, length, System.StringComparison.Ordinal ) != 0 )
 {
     WelvirioGlobal.ErrorHandler( "Syntax error TNAME2 on line <" + line + '>' , 2, null );
     return false;
 }

 int lt3 = lt2 + length;
 if( line[lt3] != '>' )
 {
     WelvirioGlobal.ErrorHandler( "Syntax error CBR2 on line <" + line + '>' , 2, null );
     return false;
 }

 xml_tag.type = 3;    /* Bracketed tag */
 xml_tag.tag_name = tag_name;
 xml_tag.value = tag_content;

 return true;
}

/*
// Adjusts the map extent to the aspect ratio of the image.
// Inputs: width, height, extent
// Outputs: extent
*/
[DebuggerHidden]
internal static bool giAdjustMapExtent( double width, double height, WelvirioPoint extent )
{
// Image width to height ratio
double ir_x_h = width / (double)height;

// Extent width to height ratio
double gis_r_x_h = extent.x / extent.y;

// Widens one dimension of the extent so its width/height ratio equals the pixel ratio. For
// example, 400x100 pixels (ratio 4) with an extent of 360x180 (ratio 2) sets extent.x to 720.
// Returns false when the ratios already match.
if( ir_x_h > gis_r_x_h )
{
    extent.x = extent.y * ir_x_h;
    return true;
}

if( gis_r_x_h > ir_x_h )
{
    extent.y = extent.x / ir_x_h;
    return true;
}

return false;
}

/*
// Converts geo space lat/lon coordinates to screen coordinates
// or screen coordinates to lat/lon coordinates.
// Inputs:  center, extent, angle, screen area
//   projection - 1 (rectangular) or 2 (normalized)
//   coord_to_lat_lon - direction of the conversion
// Outputs: out_point
*/
[DebuggerHidden]
internal static void XgiConvert( int projection, int coord_type,
 bool coord_to_lat_lon, WelvirioPoint center, WelvirioPoint extent,
 double angle, double min_x, double max_x, double min_y, double max_y,
 WelvirioPoint in_point, WelvirioPoint out_point )
{
    // Only picks the direction; both helpers take the same bounds and angle.
    if( coord_to_lat_lon )
    {
 // Convert screen to lat/lon
 giGetLatLon( projection, coord_type, center, extent, angle, min_x,
   max_x, min_y, max_y, in_point, out_point );
    }
    else // from lat/lon to screen
    {
 giGetCoords( projection, coord_type, center, extent, angle, min_x,
   max_x, min_y, max_y, in_point, out_point );
    }
}


/*
// Convert any lat/lon coordinates to screen coordinates (in pixels)
// (but in a doubles, retaining the fractional part)
*/
[DebuggerHidden]
internal static void giGetCoords( int projection, int coord_type,
 WelvirioPoint center, WelvirioPoint extent, double angle, double min_x, double max_x,
 double min_y, double max_y, WelvirioPoint lat_lon, WelvirioPoint coord )
{
    // Maps a lon/lat point into the given screen bounds, keeping fractions. z is 0 for the
    // rectangular projection; for the normalized projection it is the visibility value.
    double lat_mid, lat, delta, cos_angle, sin_angle;
    double cos_delta, sin_delta, cos_lat, sin_lat;
    double x, rel;

    switch( projection )
    {
 default:
 case 1:    // Rectangular projection
   {
     double xmin, xmax, new_min_x, new_max_x;
     xmin = center.x - extent.x/2.0;
     xmax = center.x + extent.x/2.0;

     // Rectangular: the lon fraction across the extent maps linearly onto min_x..max_x. With
     // center 0, extent 360, bounds 0..400 and lon 90, rel is 0.75 and x is 300. A zero-width
     // extent maps everything to min_x.
     rel = xmax - xmin == 0 ? 0.0 : ( lat_lon.x - xmin ) / (double)( xmax - xmin );

     // Convert relative x to screen coords
     new_min_x = min_x;                 // These values are doubles as well
     new_max_x = max_x;

     coord.x = new_min_x + (new_max_x - new_min_x)*rel;

     xmin = center.y - extent.y/2.0;
     xmax = center.y + extent.y/2.0;

     // The same mapping applies to y; giConvert passes the y bounds swapped for screen
     // coordinates, so a larger geo y lands higher on screen.
     rel = xmax - xmin == 0 ? 0.0 : ( lat_lon.y - xmin ) / (double)( xmax - xmin );

     // Convert relative y to screen coords
     new_min_x = min_y;    // These values are doubles
     new_max_x = max_y;

     coord.y = new_min_x + (new_max_x - new_min_x)*rel;
     coord.z = 0;
   }
   // Rotation is about the middle of the bounds: by angle for coord_type 0, and by -angle
   // otherwise.
   if( angle != 0 )
       giRotatePoint( (min_x + max_x)/2.0, (min_y + max_y)/2.0,
          coord_type != 0 ? -angle : angle, coord );
   break;

 case 2:    // Normalized projection

   // Normalized: lat_mid is the point's latitude, lat the center's latitude, and delta the
   // longitude difference, all in radians.
   lat_mid = lat_lon.y / 180.0 * Math.PI;
   lat = center.y / 180.0 * Math.PI;
   delta= ( lat_lon.x - center.x) / 180.0 * Math.PI;

   cos_angle = Math.Cos( lat_mid );
   sin_angle = Math.Sin( lat_mid );

   cos_lat = Math.Cos( lat );
   sin_lat = Math.Sin( lat );

   cos_delta = Math.Cos( delta );
   sin_delta = Math.Sin( delta );

   // x and tangent follow the orthographic formulas cos(lat)*sin(dlon) and cos(lat0)*sin(lat) -
   // sin(lat0)*cos(lat)*cos(dlon), then are scaled by the two radii.
   x = cos_angle * sin_delta;

   double x_dist = x * EQUATOR_RADIUS;

   // Distances map from -extent/2..extent/2 onto the screen bounds, so the view center sits at
   // their middle.
   rel = extent.x/2.0-(-extent.x/2.0) == 0 ? 0.0 : ( x_dist - ( -extent.x/2.0 ))/ (double)(extent.x/2.0 - ( -extent.x/2.0 ) );

   // Convert relative x to screen coords
   coord.x = min_x + (max_x - min_x)*rel;

   // Angle b/w radius towards the center and the y axis in the ViewPoint plane
   double tangent = ( cos_lat * sin_angle - sin_lat * cos_angle * cos_delta );

   double y_dist = tangent  * POLAR_RADIUS;

   rel = extent.y/2.0-(-extent.y/2.0)== 0 ? 0.0 : ( y_dist - ( -extent.y/2.0 ))/ (double)(extent.y/2.0- ( -extent.y/2.0 ));

   // Convert relative y to screen coords
   coord.y = min_y + (max_y - min_y)*rel;

   // dot_product is the cosine of the angular distance from the center; below zero the point is on
   // the far side, and z gets GIS_OUTSIDE_VALUE.
   double dot_product = cos_delta * cos_lat * cos_angle + sin_angle * sin_lat;
   if( dot_product < 0 )
   {
       coord.z = GIS_OUTSIDE_VALUE;
   }
   else
       coord.z = dot_product;
   break;
    }
}

/*
// Convert screen (pixel) coordinates to lat/lon.
*/
[DebuggerHidden]
internal static void giGetLatLon( int projection, int coord_type, WelvirioPoint center,
 WelvirioPoint extent, double angle, double min_x, double max_x, double min_y,
 double max_y, WelvirioPoint coord, WelvirioPoint lat_lon  )
{
    // Inverse of giGetCoords: maps a screen point within the given bounds back to lon/lat. For the
    // normalized projection, z also reports whether the point falls outside the visible disc.
    WelvirioPoint coord_holder;
    double rel;

    switch( projection )
    {
 default:
 case 1:    // Rectangular projection
      {
        // With a rotation, the input is copied into a pooled point and rotated back (by -angle for
        // coord_type 0), so the caller's point is not changed; the copy is freed after use.
        if( angle != 0 )
        {
     coord_holder = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
     coord_holder.CopyFrom( coord );

     giRotatePoint( (min_x + max_x)/2.0, (min_y + max_y)/2.0,
     coord_type != 0 ? angle : -angle, coord_holder );

     coord = coord_holder;
        }

        // Inverse of the linear map in giGetCoords: a point at min_x gives center.x - extent.x/2.
        rel = max_x - min_x == 0 ? 0.0 : ( coord.x - min_x ) / (double)( max_x - min_x );
        lat_lon.x = center.x - extent.x/2.0 + ( center.x + extent.x/2.0 - ( center.x - extent.x/2.0 ) )*rel;

        rel = max_y - min_y == 0 ? 0.0 : ( coord.y - min_y ) / (double)( max_y - min_y );
        lat_lon.y = center.y - extent.y/2.0 + ( center.y + extent.y/2.0 - ( center.y - extent.y/2.0 ) )*rel;
        lat_lon.z = 0;
        if( angle != 0 && coord != null )
        {
     WelvirioUtil.FreeCacheObject( coord, 3 );
     coord = null;
        }
      }
      break;

 case 2:    // Normalized projection

   double lat;

   // Normalized: the screen point becomes unit-plane coordinates first, then the inverse
   // orthographic formulas apply.
   coord_holder = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );

   giGetNormalizedXY( extent, min_x, max_x, min_y, max_y, coord,
             coord_holder );

   double angle_rad;
   double radius = Math.Sqrt( coord_holder.x * coord_holder.x +
                 coord_holder.y * coord_holder.y );

   // The exact middle maps to the center.
   if( radius == 0 )
   {
       lat_lon.x = center.x;
       lat_lon.y = center.y;
       lat_lon.z = 0;
       break;
   }

   // Beyond the disc edge the point is marked outside, but the radius is clamped to 1, so a
   // lon/lat on the rim is still produced.
   if( radius > 1 + 0.000001 )
   {
       lat_lon.z = GIS_OUTSIDE_VALUE;
   }
   else
       lat_lon.z = coord_holder.z;

   if( radius <= -1 )      radius = -1;
   else if( radius > 1 )   radius =  1;

   // radius_angle is the angular distance c with sin c = radius, and sin_radius_angle holds cos c.
   double radius_angle = Math.Asin( radius );

   double sin_radius_angle = Math.Cos( radius_angle );

   angle = center.y/180.0 * Math.PI;

   double sin_angle = Math.Sin( angle );
   double cos_angle = Math.Cos( angle );

   // sin_delta is radius*(cos(lat0)*cos c - y*sin(lat0)), the denominator of the longitude
   // arctangent.
   double sin_delta = radius * ( cos_angle * sin_radius_angle -
           coord_holder.y * sin_angle );

   if( coord_holder.x == 0 )
   {
       angle_rad = 0;
   }
   else if( sin_delta == 0 )
   {
       lat_lon.z = coord_holder.z;
       angle_rad = Math.PI / 2;
       if( coord_holder.x < 0 )  angle_rad = -angle_rad;
   }
   else
   {
       // Adding pi when the denominator is negative puts the longitude in the right half-plane, as
       // atan2 would.
       angle_rad = Math.Atan( coord_holder.x * radius / sin_delta );
       if( sin_delta < 0 )  angle_rad += Math.PI;
   }

   // lat holds the longitude before wrapping into -180..180; 190 becomes -170.
   lat = center.x + angle_rad / Math.PI * 180;
   if( lat < -180 )  lat_lon.x = lat + 360;     // beyond -180 degree
   else if( lat > 180 )  lat_lon.x = lat - 360;  // beyond 180 degree
   else lat_lon.x  = lat;

   // Latitude is asin(cos c*sin(lat0) + y*cos(lat0)), clamped to -1..1 before the asin.
   double cos_delta = sin_radius_angle * sin_angle +
    coord_holder.y * cos_angle;

   if( cos_delta <= -1 )      cos_delta = -1;  // beyond 90 degrees
   else if( cos_delta > 1 )
       cos_delta = 1;   // beyond -90 degree

   angle_rad = Math.Asin( cos_delta );

   lat_lon.y = angle_rad / Math.PI * 180;

   if( coord_holder != null )
   {
       WelvirioUtil.FreeCacheObject( coord_holder, 3 );
    coord_holder = null;
   }
   break;
    }
}

/*
// Convert screen (pixel) coordinates to normalized coords.
*/
[DebuggerHidden]
internal static void giGetNormalizedXY( WelvirioPoint extent, double min_x, double max_x,
 double min_y, double max_y, WelvirioPoint in_coord, WelvirioPoint out_coord )
{
    // Maps the middle of the bounds to 0 and their edges to plus or minus extent/2, then divides
    // by the radii; in_coord.x = max_x gives extent.x/2/EQUATOR_RADIUS.
    double x, y;

    x = max_x - (min_x+max_x)/2.0 != 0 ? ( in_coord.x - (min_x+max_x)/2.0) / (double)( max_x - (min_x+max_x)/2.0) : 0.0;

    // Convert rel x to center origin
    x = 0 + ( extent.x/2.0 - 0 ) * x;

    // Convert angle to lat/lon
    double x_rad = ( x - 0 ) / EQUATOR_RADIUS;

    y = max_y - (min_y+max_y)/2.0 != 0.0 ? ( in_coord.y - (min_y+max_y)/2.0) / ( max_y - (min_y+max_y)/2.0) : 0.0;

    // Convert rel y to center origin
    y = 0 + ( extent.y/2.0 - 0 ) * y;

    // Convert angle to lat/lon
    double y_rad = ( y - 0 ) / POLAR_RADIUS;

    // Make sure radius is within the ViewPoint rect
    double radius = Math.Sqrt( x_rad*x_rad + y_rad*y_rad );

    // A radius just above 1, by at most 1e-6, is scaled back inside. Farther out, z gets
    // GIS_OUTSIDE_VALUE and the values are left as they are.
    if( radius > 1 ) // Correction required
    {
 if( radius - 1 > 0.000001 )
     out_coord.z = GIS_OUTSIDE_VALUE; // Outside of ViewPoint rectangle
 else
 {
            x_rad = x_rad / ( radius + 0.000001 );
            y_rad = y_rad / ( radius + 0.000001 );
     out_coord.z = 0;
 }
    }
    else out_coord.z = 0;

    out_coord.x = x_rad;
    out_coord.y = y_rad;
}

/// <summary>
/// Rotates coord in place about (center_x, center_y) by angle degrees, so 90 turns (center_x+1,
/// center_y) into (center_x, center_y+1); z is untouched.
/// </summary>
[DebuggerHidden]
internal static void giRotatePoint( double center_x, double center_y, double angle,
    WelvirioPoint coord )
{
    angle = angle / 180.0 * Math.PI;

    double cos_angle = Math.Cos( angle );
    double sin_angle = Math.Sin( angle );

    // Translate coordinates so that the image center is in the origin
    double tx = coord.x - center_x;
    double ty = coord.y - center_y;

    // Rotate
    coord.x = tx * cos_angle - ty * sin_angle + center_x;
    coord.y = ty * cos_angle + tx * sin_angle + center_y;
}

/*
// Perform coordintate translation between geo and screen coordinates.
*/
[DebuggerHidden]
internal bool giConvert( int coord_type, bool coord_to_lat_lon, WelvirioPoint in_point,
        WelvirioPoint out_point )
{
    // Converts between geo and screen for coord_type 0 (screen pixels) or 4 (measured against the
    // control points). Returns false with an error when setup has not run, when clipped out, or
    // for any other type.
    WelvirioPoint p1, p2;
    double new_min_x, new_min_y, new_max_x, new_max_y;

    if( !obIsSetup )
    {
 WelvirioGlobal.ErrorHandler( "GIS object has not been setup yet.",
              2, null );
 return false;
    }

    if( clipped_out )
    {
 WelvirioGlobal.ErrorHandler( "GIS object is disabled or clipped out.",
              2, null );
 return false;
    }

    switch( coord_type )
    {
 // Type 0 uses the visible center, extent and clamped bounds, with the angle negated and the y
 // bounds swapped; type 4 passes the angle unchanged, which giGetCoords negates for a non-zero
 // coord_type, so both rotate by the same amount.
 case 0:    // Screen coordinates
     XgiConvert( (int)((WelvirioDDataPoint)projection_obj).xf_value,
    coord_type, coord_to_lat_lon, center, extent,
    -((WelvirioDDataPoint)angle_obj).xf_value, min_x, max_x, max_y, min_y,
    in_point, out_point );
     break;

 case 4:

   // When not clipped, the visible center and extent cover the whole control rectangle, so the
   // sorted control points serve as bounds directly, without swapping y.
   if( !clipped ) // No adjustment for center and extent
   {
       // Get max span from point1, point2
       p1 = ((WelvirioGDataValue)( ((WelvirioDataPoint)point1_obj).data_obj) ).xf_value;
       p2 = ((WelvirioGDataValue)( ((WelvirioDataPoint)point2_obj).data_obj) ).xf_value;

       if( p1.x <= p2.x )
       {
    new_min_x = p1.x;
    new_max_x = p2.x;
       }
       else
       {
    new_min_x = p2.x;
    new_max_x = p1.x;
       }

       if( p1.y <= p2.y )
       {
    new_min_y = p1.y;
    new_max_y = p2.y;
       }
       else
       {
    new_min_y = p2.y;
    new_max_y = p1.y;
       }

       XgiConvert( (int)((WelvirioDDataPoint)projection_obj).xf_value,
          coord_type, coord_to_lat_lon, center, extent,
    ((WelvirioDDataPoint)angle_obj).xf_value,
   new_min_x, new_max_x, new_min_y,
   new_max_y, in_point, out_point );
   }
   else  // Adjust for center and extent calculated for the clipped area
   {
     // When clipped, type 4 goes through type 0 using WorldToScreenInternal and
     // ScreenToWorldInternal, with a pooled point that is freed before returning.
     WelvirioPoint p_src = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
     bool result;

     if( coord_to_lat_lon )  // Source is clipped screen coordinates
     {
      // Translate from clipped to non-clipped screen coordinates first
      WorldToScreenInternal( true, in_point, p_src );

      // Then convert non-clipped screen to geo coordinates
      result = giConvert( 0, coord_to_lat_lon, p_src, out_point );
     }
     else  // Source is geo coordinates
     {
      // First convert into non-clipped screen coordinates
      result = giConvert( 0, coord_to_lat_lon, in_point, p_src );

      if( result )
      {
       // z carries the conversion's visibility value and is copied back over whatever
       // ScreenToWorldInternal leaves in it.
       double z2 = p_src.z;

       // Then translate into clipped coordinates
       ScreenToWorldInternal( true, p_src, out_point );

       out_point.z = z2;
      }
     }

     if( p_src != null )
     {
      WelvirioUtil.FreeCacheObject( p_src, 3 );
      p_src = null;
     }

     return result;
   }
   break;

 default:
   WelvirioGlobal.ErrorHandler( "Invalid coord type.", 0, null );
   return false;
    }

    return true; // successful completion
}

/*
// Pan and zoom by the specified amount.
//
// Inputs:
//  pan_x, pan_y - pixel offsets for screen panning
//  zoom_x, zoom_y - relative amount of zooming
*/
[DebuggerHidden]
internal void giPanZoom( double pan_x, double pan_y, double zoom_x, double zoom_y )
{
    // Pans by a pixel offset and zooms by factors by writing new values into the center and extent
    // attributes, announcing each change with msChange.
    WelvirioPoint coord1, coord2, extent_v, center_v, center_geo;
    WelvirioPoint extent_geo = null;
    WelvirioPoint center_origin = null;
    double angle;
    double min_x, min_y, max_x, max_y, new_min_x, new_min_y, new_max_x, new_max_y;
    double new_center_x, new_center_y;

    coord1 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
    coord2 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );

    int this_projection = (int)((WelvirioDDataPoint)projection_obj).xf_value;
    angle = ((WelvirioDDataPoint)angle_obj).xf_value;

    // These are the current on-screen pixel bounds, and coord1 is set to the pixel at their
    // middle.
    min_x = x_offset;
    max_x = x_offset + width - 1;
    min_y = y_offset;
    max_y = y_offset + height - 1;

    extent_v = ((WelvirioGDataValue)( ((WelvirioDataPoint)extent_obj).data_obj) ).value;
    center_v = ((WelvirioGDataValue)( ((WelvirioDataPoint)center_obj).data_obj)).value;

    // Rectangular conversions use the visible center and extent; normalized ones use the attribute
    // values.
    if( this_projection == 1 )
    {
 extent_geo = extent;
 center_origin = center;
    }

    coord1.x = x_offset + (width-1) / 2.0;
    coord1.y = y_offset + (height-1) / 2.0;
    coord1.z = 0;

    switch( this_projection )
    {
 default:
 case 1:    // Rectangular projection

   center_geo = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );

   bool center_known = false;

   // Pan first
   if( pan_x != 0 || pan_y != 0 )
   {
     // Get the current center
     giGetLatLon( this_projection, 0,
       center_origin, extent_geo, angle,
       min_x, max_x, min_y, max_y, coord1, center_geo );

     // Select new coordinates relative to the stored coordinates
     coord1.x += pan_x;
     coord1.y += pan_y;

     // Get new geo coords
     giGetLatLon( this_projection, 0,
        center_origin, extent_geo, angle,
        min_x, max_x, min_y, max_y, coord1, coord2 );

     // Pan shifts the center attribute by the geo distance between the middle pixel and the middle
     // moved by the pan. With 101 visible pixels covering extent 100 and no angle, pan_x 10 adds
     // 10.
     center_v.x = center_v.x+(coord2.x-center_geo.x);
     center_v.y = center_v.y+(coord2.y-center_geo.y);

     WelvirioMessage.msChange( ((WelvirioDataPoint)center_obj).
        data_obj );

     // If a zoom follows, the moved middle becomes the zoom's fixed point.
     if( zoom_x != 1 || zoom_y != 1 )
     {
  center_geo.CopyFrom( coord2 );
  center_known = true;
     }
   }

   // Zoom
   if( zoom_x != 1 || zoom_y != 1 )
   {
     // When clipped, the full attribute area is rescaled around the visible center. With
     // center_v.x 0, extent_v.x 100, fixed point 20 and zoom 0.5, the bounds become -15..35 and
     // the new center 10; the extent below then becomes 50.
     if( clipped )
     {
  if( !center_known )
  {
      // Get the current center
      giGetLatLon( this_projection, 0,
        center_origin, extent_geo, angle,
        min_x, max_x, min_y, max_y, coord1, center_geo );
  }

  min_x = center_v.x - extent_v.x/2.0;
  max_x = center_v.x + extent_v.x/2.0;
  min_y = center_v.y - extent_v.y/2.0;
  max_y = center_v.y + extent_v.y/2.0;

  // Rescale by multiplying by the new span
  new_min_x = center_geo.x - ( center_geo.x - min_x ) * zoom_x;
  new_max_x = center_geo.x + ( max_x - center_geo.x ) * zoom_x;

  new_min_y = center_geo.y - ( center_geo.y - min_y ) * zoom_y;
  new_max_y = center_geo.y + ( max_y - center_geo.y ) * zoom_y;

  new_center_x = ( new_min_x + new_max_x ) / 2.0;
  new_center_y = ( new_min_y + new_max_y ) / 2.0;

  // Set center properly, since the upper left corner changed
  center_v.x = new_center_x;
  center_v.y = new_center_y;

  WelvirioMessage.msChange( ((WelvirioDataPoint)center_obj).
              data_obj );
     }

           // Without clipping, the center attribute is kept and only the extent is scaled.
           extent_v.x *= zoom_x;
           extent_v.y *= zoom_y;

           WelvirioMessage.msChange( ((WelvirioDataPoint)extent_obj).
          data_obj );
   }

   if( center_geo != null )
   {
       WelvirioUtil.FreeCacheObject( center_geo, 3 );
       center_geo = null;
   }
   break;

 case 2:    // Normalized projection
   if( pan_x != 0 || pan_y != 0 )
   {
     coord1.x +=  pan_x;
     coord1.y += pan_y;

     // Get new geo coords
     giGetLatLon( this_projection, 0,
        center_v, extent_v, angle,
        min_x, max_x, min_y, max_y, coord1, coord2 );

     // A normalized pan moves the center attribute to the lon/lat under the shifted middle, and
     // zoom just scales the extent.
     center_v.x = coord2.x;
     center_v.y = coord2.y;

     WelvirioMessage.msChange( ((WelvirioDataPoint)center_obj).
        data_obj );
   }

   if( zoom_x != 1 || zoom_y != 1 )
   {
     // Zoom of normalized projection is linear. No need to find new center first.
     extent_v.x *= zoom_x;
     extent_v.y *= zoom_y;

     WelvirioMessage.msChange( ((WelvirioDataPoint)extent_obj).
        data_obj );
   }
   break;
    }

    // Both scratch points go back to the cache under type 3.
    WelvirioUtil.FreeCacheObject( coord1, 3 );
    coord1 = null;

    WelvirioUtil.FreeCacheObject( coord2, 3 );
    coord2 = null;
}

/*
// Adjust delta_y depending on whether the current scroll center is in
// the upper polar region or lower polar region.
*/
[DebuggerHidden]
internal double giAdjustDeltaY( double click_y, double delta_y )
{
    /* Only adjust for normalized projections */
    switch( (int)( ((WelvirioDDataPoint)projection_obj).xf_value ) )
    {
 // For the normalized projection only, flips the sign of delta_y depending on which pole is taken
 // as on screen and where the click lies relative to it.
 default:
     return delta_y;

 case 2:
     break;
    }

    WelvirioPoint lat_lon, coord1;
    double c_y;
    bool north;

    // Determine whether the center is in the upper polar region (making
    // delta_y > 0 the correct direction), or in the lower polar region
    // (making it < 0)

    lat_lon = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
    coord1 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );

    // The north pole's screen position is found first; if z is at least 0, a click above the pole
    // counts as north.
    lat_lon.x = 0;
    lat_lon.y = 90;       // Upper polar region
    lat_lon.z = 0;

    giConvert( 0, false, lat_lon, coord1 );

    if( coord1.z >= 0 )  // upper polar
    {
                c_y = coord1.y;
                north = click_y < c_y;
    }
    else            // lower polar
    {
 // Otherwise the south pole is used, and a click below it counts as north.
 lat_lon.x = 0;
 lat_lon.y = -90;
 lat_lon.z = 0;

 giConvert( 0, false, lat_lon, coord1 );

 c_y = coord1.y;

 north = click_y > c_y;
    }

    if( coord1 != null )
    {
 WelvirioUtil.FreeCacheObject( coord1, 3 );
 coord1 = null;
    }

    if( lat_lon != null )
    {
 WelvirioUtil.FreeCacheObject( lat_lon, 3 );
 lat_lon = null;
    }

    // North clicks get delta_y negated; other projections already returned delta_y unchanged at
    // the top.
    if( north )  return -delta_y;
    else         return delta_y;
}

// WelvirioInterface
public object GetSpecAttribute( int attr_type )
{
    // Codes 281 and 282 return the computed visible center and extent, which SetSpecAttribute has
    // no case for; unknown codes are reported and give null.
    switch( attr_type )
    {
 // GIS attributes
 case 35: return fill_color_obj;
 case 29: return point1_obj;
 case 30: return point2_obj;
 case 208: return disabled_obj;
 case 209: return projection_obj;
 case 210: return center_obj;
 case 211: return extent_obj;
 case 221: return angle_obj;
 case 212: return stretch_obj;
 case 213: return data_file_obj;
 case 214: return map_server_url_obj;
 case 215: return layers_obj;
 case 216: return verbosity_obj;
 case 217: return discard_data_obj;
 case 246: return holder_obj;
 case 146: return matrix;
 case 281: return center;
 case 282: return extent;

 default:
     WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
     return null;
    }
}

// WelvirioInterface
public bool SetSpecAttribute( int attr_type, object attr )
{
    // Codes 281 and 282 for the computed center and extent are not accepted and fall to the
    // invalid default.
    switch( attr_type )
    {
 // GIS attributes
 case 35:
   // When the current value has obType 3, SetAttr updates it; otherwise the field is replaced by
   // attr, and the result tells whether attr was not null.
   return fill_color_obj != null && fill_color_obj.obType == 3
  ? WelvirioAttribute.SetAttr( fill_color_obj, attr )
  : ( ( fill_color_obj = (WelvirioObject)attr ) != null );
 case 29:
   return point1_obj != null && point1_obj.obType == 3
  ? WelvirioAttribute.SetAttr( point1_obj, attr )
  : ( ( point1_obj = (WelvirioObject)attr ) != null );
 case 30:
   return point2_obj != null && point2_obj.obType == 3
  ? WelvirioAttribute.SetAttr( point2_obj, attr )
  : ( ( point2_obj = (WelvirioObject)attr ) != null );
 case 208:
   return disabled_obj != null && disabled_obj.obType == 3
  ? WelvirioAttribute.SetAttr( disabled_obj, attr )
  : ( ( disabled_obj = (WelvirioObject)attr ) != null );
 case 209:
   return projection_obj != null && projection_obj.obType == 3
  ? WelvirioAttribute.SetAttr( projection_obj, attr )
  : ( ( projection_obj = (WelvirioObject)attr ) != null );
 case 210:
   return center_obj != null && center_obj.obType == 3
  ? WelvirioAttribute.SetAttr( center_obj, attr )
  : ( ( center_obj = (WelvirioObject)attr ) != null );
 case 211:
   return extent_obj != null && extent_obj.obType == 3
  ? WelvirioAttribute.SetAttr( extent_obj, attr )
  : ( ( extent_obj = (WelvirioObject)attr ) != null );
 case 221:
   return angle_obj != null && angle_obj.obType == 3
  ? WelvirioAttribute.SetAttr( angle_obj, attr )
  : ( ( angle_obj = (WelvirioObject)attr ) != null );
 case 212:
   return stretch_obj != null && stretch_obj.obType == 3
  ? WelvirioAttribute.SetAttr( stretch_obj, attr )
  : ( ( stretch_obj = (WelvirioObject)attr ) != null );
 case 213:
   return data_file_obj != null && data_file_obj.obType == 3
  ? WelvirioAttribute.SetAttr( data_file_obj, attr )
  : ( ( data_file_obj = (WelvirioObject)attr ) != null );
 case 214:
   return map_server_url_obj != null && map_server_url_obj.obType == 3
  ? WelvirioAttribute.SetAttr( map_server_url_obj, attr )
  : ( ( map_server_url_obj = (WelvirioObject)attr ) != null );
 case 215:
   return layers_obj != null && layers_obj.obType == 3
  ? WelvirioAttribute.SetAttr( layers_obj, attr )
  : ( ( layers_obj = (WelvirioObject)attr ) != null );
 case 216:
   return verbosity_obj != null && verbosity_obj.obType == 3
  ? WelvirioAttribute.SetAttr( verbosity_obj, attr )
  : ( ( verbosity_obj = (WelvirioObject)attr ) != null );
 case 217:
   return discard_data_obj != null && discard_data_obj.obType == 3
  ? WelvirioAttribute.SetAttr( discard_data_obj, attr )
  : ( ( discard_data_obj = (WelvirioObject)attr ) != null );
 case 246:
   return holder_obj != null && holder_obj.obType == 3
  ? WelvirioAttribute.SetAttr( holder_obj, attr )
  : ( ( holder_obj = (WelvirioObject)attr ) != null );
 case 146:
   return matrix != null && matrix.obType == 3
  ? WelvirioAttribute.SetAttr( matrix, attr )
  : ( ( matrix = (WelvirioObject)attr ) != null );

 default:
     WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
     return false;
    }
}

// WelvirioInterface
public int SendMessage( WelvirioMessage msg )
{
    // Dispatches by message type, with several types sharing one handler; types not listed return
    // 0 without action.
    switch( msg.msType )
    {
/*
GIS method override
*/

 case 5:
     return giHISetup( msg );

 case 6:
     return giDISetup( msg );

 case 7:
     return giReset( msg );

/*
Change method override
*/

 case 19:
     return giChange( msg );

/*
ReadWrite method override
*/

 case 36:
     return giReadWrite( msg );

/*
Other methods
*/

 case 38:
 case 39:
     return giDraw( msg );

 case 16:
     return obAddToDrawList( msg );

 case 17:
     return obDeleteFromDrawList( msg );

 case 22:
     return giIsSelected( msg );

 case 23:
 case 40:
     return giTraverseHolder( msg );

 case 24:
 case 25:
 case 26:
     return giCreateCPSelection( msg );

 case 29:
 case 30:
 case 31:
 case 32:
 case 33:
 case 34:
 case 35:
 case 41:
     return giTraverseSaved( msg );
    }

    return 0;
}
}
}
