/*
 * Fills drawable objects with colour gradients on a WelvirioScreen, and builds, applies and
 * restores clip regions for such fills. GradientFill reads an object's gradient attributes and
 * draws one of four kinds of fill: a solid fill, a linear one-way or two-way band, a radial fan of
 * wedges, or concentric circles or ellipses. Each gradient kind uses either a GDI+
 * LinearGradientBrush or PathGradientBrush, or many solid polygons. All methods share static
 * scratch boxes and points and the global FillPtArray, FillPtArray1, FillPtArrayX and grad_xform,
 * and each call overwrites them. The clip helpers are meant to run in order: InitClip saves the
 * clip and empties the path, DrawClip adds the outline, SetClipToObject intersects, and ResetClip
 * restores.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace MiveMex
{
internal class WelvirioXGradient 
{
/// <summary>
/// Scratch box. It holds the object's bounds after rotation into gradient-aligned space, and the
/// concentric-circle loop reuses it as each ring's square bounds.
/// </summary>
static WelvirioCube	box1 = new WelvirioCube();
/// <summary>
/// Scratch box for a rectangular band in gradient-aligned space, before XformBoxToPolygon maps it
/// to screen points.
/// </summary>
static WelvirioCube	box2 = new WelvirioCube();
/// <summary>
/// Scratch point used for two jobs. In the colour steps it holds an interpolated RGB colour. In the
/// radial case it first holds an angle in x and an arc end point in y and z, and is then
/// overwritten with the wedge colour.
/// </summary>
static WelvirioPoint	color = new WelvirioPoint();

/// <summary>
/// Gradient center, in whatever space the current case computes it.
/// </summary>
static WelvirioPoint	center_point1 = new WelvirioPoint();
/// <summary>
/// in_point and out_point are the input and output scratch points for every matrix transform in
/// this class.
/// </summary>
static WelvirioPoint	in_point = new WelvirioPoint();
static WelvirioPoint	out_point = new WelvirioPoint();

/****/

static Color[] gradient_colors = null;

/// <summary>
/// Makes the global FillPtArrayX hold exactly size points. It reallocates only when the length
/// differs, so repeated calls with the same size reuse the array. The exact length matters because
/// SetPathToPoints and the brush clips pass the whole array to AddPolygon.
/// </summary>
internal static void AdjustFillPtArrayX( int size )
{
    if( WelvirioGlobal.FillPtArrayX != null && WelvirioGlobal.FillPtArrayX.Length != size )
    {
	WelvirioUtil.FreeCSPointArray( WelvirioGlobal.FillPtArrayX );
	WelvirioGlobal.FillPtArrayX = null;
    }
    if( WelvirioGlobal.FillPtArrayX == null )
	WelvirioGlobal.FillPtArrayX = WelvirioUtil.NewCSPointArray( size );
}

/*
* Set up gradient fill and return the previous user brush if any.
* If size == -1, don't draw the object -- only set up gradient fill.
*/
internal static Brush GradientFill( WelvirioObject scr, WelvirioObject object_cs,
  WelvirioCube vp_box, bool use_box, float box_x, float box_y,
  int size, int type, int anti_aliasing )

/* Caller must make sure it's actually a gradient fill */
{
// Returns null in every case except one. When size is -1 and a native brush path runs, the brush
// is left installed as curr_brush with supress_brush_set true, and the previous brush is returned
// so the caller can fill later and restore it. Otherwise the object is drawn here, and any brush
// swap is undone before returning.
WelvirioObject 	attr, m;
WelvirioCube		box = null;
WelvirioPoint	fill_color = null, x;
double		y, z;

int 		grad_type;
int		resolution;

// The gradient type comes from the object's rendering attribute. Masking with 255 keeps only the
// low byte, so a value of 258 acts as type 2.
grad_type = (int)((WelvirioDDataPoint)((WelvirioRenderingAttr)(attr = ((WelvirioDrawable)object_cs).rendering_attr)).grad_type_obj).xf_value;
grad_type &= 255;

// Picks the base fill colour and the reference box. Types 8, 14 and 15 use the object's own
// bounds, while type 13 uses the vp_box passed in.
switch( object_cs.object_type )
{
  case 8:
    fill_color = ((WelvirioGDataPoint)((WelvirioPolygon)object_cs).fill_color).xf_value;
    box = ((WelvirioDrawable)object_cs).bounds; break;

  case 14:
    fill_color = ((WelvirioGDataPoint)((WelvirioMarker)object_cs).fill_color_obj).xf_value;
    box = ((WelvirioDrawable)object_cs).bounds; break;

  case 15:
    fill_color = ((WelvirioGDataPoint)((WelvirioText)object_cs).color_obj).xf_value;
    box = ((WelvirioDrawable)object_cs).bounds; break;

  case 13:
    fill_color = ((WelvirioGDataPoint)((WelvirioViewport)object_cs).fill_color_obj).xf_value;
    box = vp_box; break;

  default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
}

/* If grad_type is 0 or 1, it's a normal solid fill */
if( grad_type <= 1 )
{
    // Types 0 and 1 draw fill_color over the box with no gradient.
    WelvirioXScreen.scChangeColor( scr, fill_color, 1.0, object_cs );
    WelvirioXDraw.FillBox( scr, object_cs, box );
    return null;
}

WelvirioPoint	grad_color = ((WelvirioGDataPoint)((WelvirioRenderingAttr)attr).grad_color_obj).xf_value;
WelvirioPoint	swap_color;

// resolution is the requested number of colour steps.
resolution = (int)((WelvirioDDataPoint)((WelvirioRenderingAttr)attr).resolution_obj).xf_value;
/* If the highest resolution or light/dark colors are the same, treat
* as solid fill.
*/
x = ((WelvirioGDataPoint)((WelvirioRenderingAttr)attr).grad_center_obj).xf_value;
y = ((WelvirioDDataPoint)((WelvirioRenderingAttr)attr).grad_angle_obj).xf_value;
z = ((WelvirioDDataPoint)((WelvirioRenderingAttr)attr).grad_length_obj).xf_value;
// z scales the gradient's extent relative to the box and is clamped to at least 0.
z = z > 0.0 ? z : 0.0;

// A negative resolution, or identical light and dark colours, forces resolution to 0, which the
// cases below draw as a single colour.
if( resolution < 0 ||
    fill_color.x == grad_color.x && fill_color.y == grad_color.y && 
    fill_color.z == grad_color.z )
{
    resolution = 0;
}

// Without true colour, resolution is capped at 10 steps, or 20 for types 4, 5, 6, 7, 12 and 13.
// For example, 50 steps on type 5 becomes 20.
if( !WelvirioGlobal.is_true_color && resolution > 10 ) 
{
int	res;

    res = 10;
    switch( grad_type )
    {
    case 4: case 5: case 6: case 7:
    case 12: case 13:
	res *= 2; break;
    }
    if( resolution > res ) 
	resolution = res;
}

m = null; /* Compiler warning */
// Odd types swap the two colours, so each odd type draws its even partner's pattern with the
// colours reversed.
if( grad_type % 2 != 0 )
{
    /* For odd grad_types, swap light and dark colors */
    swap_color = fill_color;
    fill_color = grad_color;
    grad_color = swap_color;
}

int	i, j, k;
Color	col1, col2;

/* Set to true to use native gradient polygon; doesn't work when stream=POSTSCRIPT */
bool	native_gradient = 
    WelvirioGlobal.native_gradient && ((WelvirioScreen)scr).stream_type != 2;

// native_gradient is false for stream type 2, so that stream always takes the polygon-drawing
// branches.
switch( grad_type )
{
case 2: /* Linear Horizontal Fills */
case 3: /* Linear Vertical Fills */
case 4: /* Linear Horizontal Bidirectional Fills */
case 5: /* Linear Vertical Bidirectional Fills */

    // A zero length leaves no band to interpolate across, so only one colour is used.
    if( z == 0.0 )
	resolution = 0; /* One color only */

    // First pass: the transform gets the box center in obj1 and angle y in obj2, and is rebuilt.
    // GOobGetXformedBox then gives box1, the object's bounds in the rotated space where the
    // gradient runs along x.
    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj1).data_obj;
    ((WelvirioGDataValue)m).value.x = 
	( box.p1.x + box.p2.x )/2.0;
    ((WelvirioGDataValue)m).value.y = 
	( box.p1.y + box.p2.y )/2.0;
    WelvirioMessage.msChange( m );

    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj2).data_obj;
    ((WelvirioDDataValue)m).value = y;
    WelvirioMessage.msChange( m );

    WelvirioUtil.SetupObject( WelvirioGlobal.grad_xform );

    GOobGetXformedBox( object_cs, box, ((WelvirioXform)WelvirioGlobal.grad_xform).matrix, box1 );

    // Second pass: with obj1 at 0.5,0.5,0.5 and the same angle, the normalized center x is carried
    // into center_point1. Its x is later used as a fraction of box1's width.
    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj1).data_obj;
    ((WelvirioGDataValue)m).value.x = 0.5;
    ((WelvirioGDataValue)m).value.y = 0.5;
    ((WelvirioGDataValue)m).value.z = 0.5;
    WelvirioMessage.msChange( m );

    WelvirioUtil.SetupObject( WelvirioGlobal.grad_xform );

    {
    /* Flip y to account for a reverse object y axis */

    double	sxc;
    
	// x is the attribute's own stored value, so the flipped y is restored right after the
	// transform. Otherwise the attribute itself would change on every draw.
	sxc = x.y;
	x.y = 1.0 - x.y;
	((WelvirioMatrix)((WelvirioXform)WelvirioGlobal.grad_xform).matrix).mtTransformGPoint(
	    x, center_point1 );
	x.y = sxc;
    }
    // Third pass: the box center with angle -y is left in grad_xform. The points built below in
    // box1's space are carried back through this matrix by XformBoxToPolygon and
    // DrawXformedPolygon.
    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj1).data_obj;
    ((WelvirioGDataValue)m).value.x = (box.p1.x+box.p2.x) / 2.0;
    ((WelvirioGDataValue)m).value.y = (box.p1.y+box.p2.y) / 2.0;
    WelvirioMessage.msChange( m );

    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj2).data_obj;
    ((WelvirioDDataValue)m).value = -y;
    WelvirioMessage.msChange( m );

    WelvirioUtil.SetupObject( WelvirioGlobal.grad_xform );

/***** Calculate the left and right positions of the white regions *****/

double lft, rgt, cpx, tmp;

    // With no steps, lft and rgt sit 5 past the right edge. The left region then covers the whole
    // box in fill_color, and the right-region tests fail.
    if( resolution == 0 )
    {
	lft = box1.p2.x + 5;
	rgt = lft;
    }
    else
    {
	/* In fact, the lft and rgt could be calculated without transforming
	* box1 - directly as xformed 'box', but it's more clear the
	* way it's done. 
	*/
	tmp = (box1.p2.x - box1.p1.x) * z/2;
	// Band center and half-width. Example: box1.x from 0 to 200, center 0.5 and z 0.5 give cpx 100
	// and tmp 50, so lft is 50 and rgt is 150.
	cpx = box1.p1.x + (box1.p2.x - box1.p1.x) * center_point1.x;
	lft = cpx-tmp;
	rgt = cpx+tmp;
	// Rounds the band outward, flooring lft and ceiling rgt, for both signs.
	lft = lft >= 0.0 ? (int)lft : (int)Math.Floor( lft );
	rgt = rgt <= 0.0 ? (int)rgt : (int)Math.Ceiling( rgt );

	/* If too many polygons, decrease the resolution */
	if( native_gradient == false )
	{
	  int diff;

	    diff = (int)( rgt - lft );
	    if( diff < resolution )
		resolution = diff;
	}
    }

    if( native_gradient )
    {
    /* Fill isn't constant */

    bool	bidirectional;

	// A setup-only call with a single colour needs no brush, so it returns null and leaves
	// curr_brush untouched.
	if( resolution == 0 && size == -1 ) 
	    return null; 		/* Done */

	WelvirioXScreen.scChangeColor( scr, fill_color, 1.0, object_cs );

	if( resolution == 0 )
	{
	    FillObject( scr, object_cs, box, use_box, box_x, box_y, size, 
		type );
	    return null;
	}

	// Types 4 and 5 run from fill_color to grad_color and back to fill_color across the band.
	bidirectional = grad_type == 4 || grad_type == 5;

	// The whole object is first filled with fill_color, so everything outside the band already has
	// its final colour.
	FillObject( scr, object_cs, box, use_box, box_x, box_y,
	    size, type );

	/* Fill regions to the right and left of the white gradient */
	if( !bidirectional && (int)rgt <= (int)box1.p2.x )
	{
	    // For one-way types, the area from just left of rgt to past the right edge gets
	    // grad_color. The rectangle is padded by 5, mapped to screen, used as a clip, filled, and
	    // the clip is then restored without disposing saved_clip.
	    box2.p1.x = rgt - 5;
	    box2.p1.y = box1.p1.y - 5;
	    box2.p1.z = 0.0;
	    box2.p2.x = box1.p2.x + 5;
	    box2.p2.y = box1.p2.y + 5;
	    box2.p2.z = 0.0;
	    XformBoxToPolygon( box2, 
		((WelvirioXform)WelvirioGlobal.grad_xform).matrix );
	    ((WelvirioScreen)scr).path.Reset();
	    SetPathToPoints( ((WelvirioScreen)scr).path, 
		WelvirioGlobal.FillPtArrayX, null, 4 ); 
	     ((WelvirioScreen)scr).drawable.SetClip( ((WelvirioScreen)scr).path, CombineMode.Intersect ); 
	    WelvirioXScreen.scChangeColor( scr, grad_color, 1.0, object_cs );
	    FillObject( scr, object_cs, box, use_box, box_x, box_y,
		size, type );
	    ResetClip( scr, false, false );
	}
	
	// Clips to the band from lft to rgt, padded 5 above and below, for the brush fill.
	box2.p1.x = lft;
	box2.p1.y = box1.p1.y - 5;
	box2.p1.z = 0.0;
	box2.p2.x = rgt;
	box2.p2.y = box1.p2.y + 5;
	box2.p2.z = 0.0;
	XformBoxToPolygon( box2, 
	    ((WelvirioXform)WelvirioGlobal.grad_xform).matrix );
	((WelvirioScreen)scr).path.Reset();
	SetPathToPoints( ((WelvirioScreen)scr).path, 
	    WelvirioGlobal.FillPtArrayX, null, 4 ); 
	((WelvirioScreen)scr).drawable.SetClip( ((WelvirioScreen)scr).path, CombineMode.Intersect ); 

	// The brush axis runs from lft to rgt along the gradient x-axis. For one-way types it is
	// widened by 1.5 or 1 at each end before being mapped to screen points.
	WelvirioGlobal.FillPtArray[0].x = lft;
	WelvirioGlobal.FillPtArray[0].y = 0.0;
	WelvirioGlobal.FillPtArray[0].z = 0.0;
	WelvirioGlobal.FillPtArray[1].x = rgt;
	WelvirioGlobal.FillPtArray[1].y = 0.0;
	WelvirioGlobal.FillPtArray[1].z = 0.0;	
	if( !bidirectional )
	{
	    if( WelvirioGlobal.fill_pixel_offset_is_null )
	    {
		WelvirioGlobal.FillPtArray[0].x -= 1.5;
		WelvirioGlobal.FillPtArray[1].x += 1.5; 
	    }
	    else
	    {
		WelvirioGlobal.FillPtArray[0].x -= 1; 
		WelvirioGlobal.FillPtArray[1].x += 1; 
	    }
	}

	((WelvirioMatrix)((WelvirioXform)WelvirioGlobal.grad_xform).matrix).mtTransformGPoint(
	    WelvirioGlobal.FillPtArray[0], WelvirioGlobal.FillPtArray1[0] );	
	((WelvirioMatrix)((WelvirioXform)WelvirioGlobal.grad_xform).matrix).mtTransformGPoint(
	    WelvirioGlobal.FillPtArray[1], WelvirioGlobal.FillPtArray1[1] );	

	// A triangular blend at 0.5 makes the two-way brush reach col2 at the middle and return to
	// col1 at both ends.
	col1 = WelvirioXScreen.scCreateColor( scr, fill_color, 1.0, object_cs, Color.Empty );
	col2 = WelvirioXScreen.scCreateColor( scr, grad_color, 1.0, object_cs, Color.Empty );
	LinearGradientBrush	lgb =
	    new LinearGradientBrush( new PointF( (float)WelvirioGlobal.FillPtArray1[0].x,
		(float)WelvirioGlobal.FillPtArray1[0].y ), 
			     new PointF( (float)WelvirioGlobal.FillPtArray1[1].x,
		(float)WelvirioGlobal.FillPtArray1[1].y ), 
					     col1, col2 );
	if( bidirectional )
	    lgb.SetBlendTriangularShape( 0.5F ); 
	// The brush is swapped in with supress_brush_set raised, so FillObject fills with lgb instead
	// of the screen's own brush.
	Brush	user_brush;
	user_brush = ((WelvirioScreen)scr).curr_brush;
	((WelvirioScreen)scr).curr_brush = lgb;
	((WelvirioScreen)scr).supress_brush_set = true;
	// In setup-only mode lgb stays installed and is not disposed here. The band clip also remains
	// in effect.
	if( size == -1 )
	{
	    /* Return the (possibly) previous user brush */
	    return user_brush;
	}
	// Fills with the gradient brush, then restores the saved brush and disposes lgb.
	FillObject( scr, object_cs, box, use_box, box_x, box_y, size, type );
	((WelvirioScreen)scr).supress_brush_set = false;
	((WelvirioScreen)scr).curr_brush = user_brush;
	lgb.Dispose();
	return null;
    }

    // FillPtArray holds a rectangle in gradient-aligned space: 0 top-left, 1 bottom-left, 2
    // bottom-right, 3 top-right. The y range is box1 padded by 5, so every stripe spans the
    // object's full height after mapping.
    WelvirioGlobal.FillPtArray[0].y = (int)box1.p1.y-5;
    WelvirioGlobal.FillPtArray[1].y = (int)box1.p2.y+5;
    WelvirioGlobal.FillPtArray[2].y = (int)box1.p2.y+5;
    WelvirioGlobal.FillPtArray[3].y = (int)box1.p1.y-5;

    /* Left region */

    if( (int)lft >= (int)box1.p1.x )
    {
	// The left region runs from past the left edge to lft+5 in fill_color. It is drawn only when
	// the band starts inside the box.
	WelvirioGlobal.FillPtArray[0].x = (int)box1.p1.x-5;
	WelvirioGlobal.FillPtArray[1].x = (int)box1.p1.x-5;
	WelvirioGlobal.FillPtArray[2].x = (int)lft+5;
	WelvirioGlobal.FillPtArray[3].x = (int)lft+5;
	WelvirioXScreen.scChangeColor( scr, fill_color, 1.0, object_cs );

	DrawXformedPolygon( scr, 
	    ((WelvirioXform)WelvirioGlobal.grad_xform).matrix, 4, 1, anti_aliasing, false );
    }

    int xstart;

  /* Insert polygons between (resolution) polygons */  

    xstart = (int)lft;
    // Splits lft..rgt into equal stripes, each running from the previous end to x_end+5 so
    // neighbours overlap. Example: lft 50, rgt 150 and 4 steps give ends at 75, 100, 125 and 150.
    for( i = 0; i < resolution; ++i )
    {
    int x_end = (int)( lft + ( ((rgt - lft) / resolution) * (i+1) ) );

	// Stops once a stripe would start past the right edge. Stripes that end left of the box are
	// skipped, but xstart still advances.
	if( xstart > (int)box1.p2.x ) 
	    break;
	if( x_end < (int)box1.p1.x )
	{
	    xstart = x_end;
	    continue;
	}

	WelvirioGlobal.FillPtArray[0].x = xstart;
	WelvirioGlobal.FillPtArray[1].x = xstart;
	WelvirioGlobal.FillPtArray[2].x = x_end+5;
	WelvirioGlobal.FillPtArray[3].x = x_end+5;
	xstart = x_end;

	// A single step uses grad_color alone.
	if( resolution == 1 )
	{
	    color.CopyFrom( grad_color );
  	}
  	else
  	{
	    switch( grad_type )
	    {
	    case 2:
	    case 3:
	    {
		double	ratio;

		/* Upper bound  is grad_color*/
		ratio = i/(resolution-1.0);
		color.x = fill_color.x + 
		    (grad_color.x-fill_color.x)*ratio;
		color.y = fill_color.y + 
		    (grad_color.y-fill_color.y)*ratio;
		color.z = fill_color.z + 
		    (grad_color.z-fill_color.z)*ratio;	
	    }
		break;
	    case 4:
	    case 5:
	    {
	    // k rises and then falls. With 5 steps, half_res is 3 and k is 0,1,2,1,0, giving ratios 0,
	    // .5, 1, .5, 0. With 4 steps, k is 0,1,1,0.
	    int half_res = (resolution+1)/2;  /* Ciel */

		if( i < half_res )
		    k = i;
		else
		    /* Flip */
		    k = resolution-1-i; /* Assumes center element is odd */

		if( half_res == 1 )
		{
		    color.CopyFrom( grad_color );
		}
		else
		{
		double	ratio;

		    ratio = k/(half_res-1.0);

		    color.x = fill_color.x + 
			(grad_color.x-fill_color.x)*ratio;
		    color.y = fill_color.y + 
			(grad_color.y-fill_color.y)*ratio;
		    color.z = fill_color.z + 
			(grad_color.z-fill_color.z)*ratio;
		}
	    }
	    break;

	    default:
		WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
		break;

	    } 
    	} /* End */

	WelvirioXScreen.scChangeColor( scr, color, 1.0, object_cs );

  	DrawXformedPolygon( scr, 
  	    ((WelvirioXform)WelvirioGlobal.grad_xform).matrix, 4, 1, anti_aliasing, false );
    } /* End of for( i = 0; i < resolution; ++i ) */

    /* Right region */

    if( (int)rgt <= (int)box1.p2.x )
    {
	WelvirioGlobal.FillPtArray[0].x = rgt;
	WelvirioGlobal.FillPtArray[1].x = rgt;
	WelvirioGlobal.FillPtArray[2].x = (int)box1.p2.x+5;
	WelvirioGlobal.FillPtArray[3].x = (int)box1.p2.x+5;

	WelvirioXScreen.scChangeColor( scr, (grad_type == 2 || 
	    grad_type == 3) ? grad_color : fill_color, 1.0, 
	    object_cs );

	DrawXformedPolygon( scr, 
	    ((WelvirioXform)WelvirioGlobal.grad_xform).matrix, 4, 1, anti_aliasing, false );
    }
    break;

case 6: /* Radial Fills */
case 7:
case 12:
case 13:

// Falls back to a solid fill with no steps, zero length, or fewer than 6 steps per unit of z; for
// example 10 steps with z 2 gives 5. Odd types had their colours swapped, so this always picks the
// attribute's original fill colour.
if( resolution < 1 || z == 0.0 || ( (double)resolution/z ) < 6.0 )
{
    WelvirioXScreen.scChangeColor( scr, grad_type % 2 == 0 ? fill_color : grad_color, 1.0, object_cs );
    WelvirioXDraw.FillBox( scr, object_cs, box );
    return null;
}

// With z below 1 the wedges cover less than a full turn, so the rest of the box is filled with
// fill_color first.
if( z < 1.0 ) 
{
    WelvirioXScreen.scChangeColor( scr, fill_color, 1.0, object_cs );
    WelvirioXDraw.FillBox( scr, object_cs, box );
}

{
/* Center in normalized coordinates */
WelvirioObject	matrix;

    // Types 12 and 13 treat x as a point mapped by the object's xform. A type 7 xform contributes
    // element 1, and with no xform x is used unchanged. Other types read x as fractions of the box
    // with y flipped. For box 0,0 to 100,50, x 0.25,0.2 gives 25,40.
    if( grad_type == 12 || grad_type == 13 )
    {
	if( (matrix = ((WelvirioXformed)object_cs).xform) != null )
	{
	    if( matrix.object_type == 7 )
		matrix = (WelvirioObject)((WelvirioVector)matrix).array[1];
	    ((WelvirioXform)matrix).xfTransformGPoint( x, center_point1 );
	}
	else
	    center_point1.CopyFrom( x );
    }
    else
    {
	center_point1.x = box.p1.x +
	    ( box.p2.x - box.p1.x ) * x.x;
	center_point1.y = box.p1.y +
	    ( box.p2.y - box.p1.y ) * ( 1.0 - x.y );
    }
}

/* This info may be needed for anti-aliasing */
double	v_spot_r = 1.3 * WelvirioUtil.GetFlatPointDistance( box.p1, box.p2 );
/* Make sure it extends enough to go beyond the static poly edges */
if( center_point1.x < box.p1.x || 
    center_point1.x > box.p2.x || 
    center_point1.y < box.p1.y || 
    center_point1.y > box.p2.y )
{
// When the center lies outside the box, the wedge radius grows to reach both corners, so the
// wedges still cover the whole box.
double	r1 = 1.3 * WelvirioUtil.GetFlatPointDistance( center_point1, box.p1 );
double	r2 = 1.3 * WelvirioUtil.GetFlatPointDistance( center_point1, box.p2 );
    v_spot_r = v_spot_r > r1 ? v_spot_r : r1;
    v_spot_r = v_spot_r > r2 ? v_spot_r : r2;
}

// Each wedge is a triangle: point 0 is the floored center, and points 1 and 2 are the ends of its
// arc.
AdjustFillPtArrayX( 3 );
WelvirioGlobal.FillPtArrayX[0].X = (float)Math.Floor( center_point1.x );
WelvirioGlobal.FillPtArrayX[0].Y = (float)Math.Floor( center_point1.y );

double start_angle, end_angle, arc_angle, arc_extent, a1, s_angle;

   /* Increase curve accuracy for 100% gradients */
    arc_extent = 360.0 * z;
    // Wedges start at y minus half the extent, and each spans a1 degrees. Example: z 0.5, y 90 and
    // 12 steps give an extent of 180, a start of 0, wedges of 15 and an end of 180.
    arc_angle = arc_extent < 360 ? arc_extent : 360;

    start_angle = y - arc_extent/2.0;
    a1 = arc_extent / resolution;
    s_angle = y - arc_angle/2.0;
    end_angle = y + arc_angle/2.0;

    for( i = 0; i < resolution; ++i ) 
    {
	/* Produce a few segments beyond the arc extent to cover aliasing.
	* Needed to anti-alias the edges
	*/
	color.x = start_angle + ((double)i)*a1;
	// When z exceeds 1, wedges before s_angle are skipped or trimmed, and the method returns once
	// a wedge starts at end_angle. Example: z 2, y 0 and 24 steps give wedges of 30 from -360.
	// Steps 0 to 5 are skipped, and step 18 returns.
	if( z > 1.0 )
	{
	    if( color.x < s_angle )
	    {
		if( color.x + a1 > s_angle )
		    color.x = s_angle;
		else continue;
	    }
	    else if( color.x >= end_angle )
		return null;
	}
	// A full circle's first wedge starts 5 degrees early, and every wedge but the last reaches 5
	// degrees into the next one. The end is capped at end_angle, so neighbours overlap without
	// gaps.
	color.x += ( i == 0 && z == 1.0 ) ? -5.0 : 0.0;
	// Converts degrees to radians and negates them.
	color.x = -(color.x/180.0*Math.PI);
	color.y = center_point1.x + 
	    v_spot_r * Math.Cos( color.x ); 
	color.z = center_point1.y + 
	    v_spot_r * Math.Sin( color.x );
	WelvirioGlobal.FillPtArrayX[1].X = (float)Math.Floor( color.y );
	WelvirioGlobal.FillPtArrayX[1].Y = (float)Math.Floor( color.z );

	color.x = start_angle + ((double)i+1.0)*a1;
	color.x += ( i != resolution-1 ) ? 5.0 : 0.0;
	color.x = color.x < end_angle ? color.x : end_angle;
	color.x = -(color.x/180.0*Math.PI);
	color.y = center_point1.x + 
	     v_spot_r * Math.Cos( color.x );
	color.z = center_point1.y + 
	    v_spot_r * Math.Sin( color.x );
	WelvirioGlobal.FillPtArrayX[2].X = (float)Math.Floor( color.y );
	WelvirioGlobal.FillPtArrayX[2].Y = (float)Math.Floor( color.z );

	/* If color is linear, assumes resolution is odd, midrange
	* fillered from the center
	*/
	k = (resolution + 1)/2;  /* Ciel */
	// The colour rises and falls by wedge index. With 7 steps, k is 4 and j runs 0,1,2,3,2,1,0,
	// giving ratios of 0 to 1 and back.
	if( i < k )
	    j = i;
	else
	    /* Flip */
	    j = resolution-1-i; /* Assumes center element is odd */

	if( k == 1 )
	{
	    color.CopyFrom( grad_color );
	}
	else 
	{ /* It's same here for all radial grad_types */
	double	ratio;

	    ratio = j/(k-1.0);
	    color.x = fill_color.x + (grad_color.x-fill_color.x)*ratio;
	    color.y = fill_color.y + (grad_color.y-fill_color.y)*ratio;
	    color.z = fill_color.z + (grad_color.z-fill_color.z)*ratio;	
	}    

	WelvirioXScreen.scChangeColor( scr, color, 1.0, object_cs );

	WelvirioXDraw.XDrawPolygon( scr, 
	    WelvirioGlobal.FillPtArrayX, null, 3, 1, anti_aliasing, false );

    } /* End of for i < resolution */
break;

case 8: /* Square Radial Fills */
case 9:
case 10:
case 11:
{
double	a, x_range, y_range;

    // a is half the box diagonal times z; for example a 300 by 400 box gives 250 times z.
    a = Math.Sqrt( (box.p2.x-box.p1.x) * (box.p2.x-box.p1.x) +
	(box.p2.y-box.p1.y) * (box.p2.y-box.p1.y) )/2 * z;

    switch( grad_type )
    {
    // Types 10 and 11 use ellipse semi-axes of the half-width and half-height times 1.414 times z.
    // A 100 by 60 box at z 1 gives 70.7 and 42.42.
    case 10: case 11:
	/* Calculate radius for an inscribed rectangle */
	x_range = (box.p2.x-box.p1.x) * 1.414 / 2.0 * z;
	y_range = (box.p2.y-box.p1.y) * 1.414 / 2.0 * z;
	break;

    default: 
	x_range = a; y_range = a;
	break;
    }

    bool	native_radial;

    // The native brush is skipped for types 10 and 11 when fill_pixel_offset_is_null is set.
    native_radial = native_gradient && ( !WelvirioGlobal.fill_pixel_offset_is_null ||
	(grad_type != 10 && grad_type != 11) );

    // With no steps or no size, the object gets one solid colour. A setup-only call then returns
    // null without changing the brush.
    if( resolution <= 0 || x_range <= 0.0 || y_range <= 0.0 )
    {
	/* One color only */
	if( size == -1 ) 
	    return null; 		/* Done */
	WelvirioXScreen.scChangeColor( scr, fill_color, 1.0, object_cs );

	if( native_radial )
	    FillObject( scr, object_cs, box, use_box, box_x, box_y, size, type );
	else
	    WelvirioXDraw.FillBox( scr, object_cs, box );
 
	return null;
    }

    // The center comes from fractions of the box, with y flipped.
    center_point1.x = box.p1.x +
	( box.p2.x - box.p1.x ) * x.x;
    center_point1.y = box.p1.y +
	( box.p2.y - box.p1.y ) * ( 1.0 - x.y );

    if( native_radial )
    {
	// The object is first filled with fill_color. The ellipse brush then fades from col2 at the
	// center to col1 at the edge, so the area outside the ellipse stays fill_color.
	col1 = WelvirioXScreen.scCreateColor( scr, fill_color, 1.0, object_cs, Color.Empty );
	col2 = WelvirioXScreen.scCreateColor( scr, grad_color, 1.0, object_cs, Color.Empty );

	WelvirioXScreen.scChangeColor( scr, fill_color, 1.0, object_cs );
	FillObject( scr, object_cs, box, use_box, box_x, box_y, size, type );

	RectangleF bbox = new RectangleF( (float)( center_point1.x-x_range ),
				      (float)( center_point1.y-y_range ), 
				      (float)(2*x_range),
				      (float)(2*y_range) );

	((WelvirioScreen)scr).path.Reset();
	((WelvirioScreen)scr).path.AddEllipse( bbox );
	PathGradientBrush	pgb = 
	    new PathGradientBrush( ((WelvirioScreen)scr).path );
	pgb.CenterPoint = new PointF( (float)center_point1.x,
				      (float)center_point1.y );

	// A single reused array holds the one surround colour.
	if( gradient_colors == null ) 
	    gradient_colors = new Color[1];
	gradient_colors[0] = col1;
	    
	pgb.SurroundColors = gradient_colors;

	pgb.CenterColor = col2;

	// The triangular blend at focus 1.0 is applied only when is_mono_real is false.
	if( !WelvirioGlobal.is_mono_real )
	    pgb.SetBlendTriangularShape( 1.0F );
	   

	// Same brush swap and setup-only return as the linear brush path.
	Brush user_brush;
	user_brush = ((WelvirioScreen)scr).curr_brush;
	((WelvirioScreen)scr).curr_brush = pgb;
		((WelvirioScreen)scr).supress_brush_set = true;
	if( size == -1 )
	{
	    /* Return the (possibly) previous user brush */
	    return user_brush;
	}
	FillObject( scr, object_cs, box, use_box, box_x, box_y, size, type );
	((WelvirioScreen)scr).supress_brush_set = false;
	((WelvirioScreen)scr).curr_brush = user_brush;
	pgb.Dispose();
	return null;
    }

    // Draws from the largest ring inward over a fill_color background, so each smaller shape
    // paints over the larger one.
    WelvirioXScreen.scChangeColor( scr, fill_color, 1.0, object_cs );
    WelvirioXDraw.FillBox( scr, object_cs, box );

    // Keeps ring spacing at one unit or more. For example, a of 30 with 100 steps becomes 30
    // steps.
    if( a/resolution < 1.0 ) 
	resolution = (int)a;

/* Produce concentric circles */
    for( i = resolution-1; i >= 0; --i )
    {
    // The ring's radius is s. box1 holds its square bounds, and rings that miss the box entirely
    // are skipped.
    double	s = a/resolution * (i+1);

	box1.p1.x = center_point1.x - s;
	box1.p1.y = center_point1.y - s;
	box1.p2.x = center_point1.x + s;
	box1.p2.y = center_point1.y + s;
	if( box1.p1.x > box.p2.x || box1.p2.x < box.p1.x ||
	    box1.p1.y > box.p2.y || box1.p2.y < box.p1.y )
	    continue;	/* Outside the object */

	if( resolution == 1 )
	{
	    color.CopyFrom( grad_color );
	}
	else
	{
	/* Linear interpolation */
	    color.x = grad_color.x + (fill_color.x - 
		grad_color.x)/( resolution-1 )*i;
	    color.y = grad_color.y + (fill_color.y - 
	 	grad_color.y)/( resolution-1 )*i;
	    color.z = grad_color.z + (fill_color.z - 
		grad_color.z)/( resolution-1 )*i;
	}

	WelvirioXScreen.scChangeColor( scr, color, 1.0, object_cs );

	switch( grad_type )
	{
	case 10: case 11:
	    double x_radius, y_radius;

	    // Ellipse types scale each axis separately by the same step fraction.
	    x_radius = x_range/resolution*(i+1);
	    y_radius = y_range/resolution*(i+1);
	    WelvirioXDraw.FillEllipse( scr, center_point1, x_radius, y_radius );
	    break;

	default:
	    WelvirioXDraw.FillCircle( scr, center_point1, s ); 
	    break;
	}
    }
} /* End of case 8- */
break;
} /* End of switch( attr.grad_type ) */

return null;
}

/// <summary>
/// Fills the object's shape with the screen's current brush, which may be a gradient brush swapped
/// in by GradientFill. With use_box, the box is filled instead. Type 8 fills cs_ptf_array, type 14
/// draws a marker chosen by type, and type 15 draws nothing.
/// </summary>
internal static void FillObject( WelvirioObject scr, WelvirioObject object_cs,
WelvirioCube box, bool use_box, float x, float y, int size, int type )
{

if( use_box )
{
    WelvirioXDraw.FillBox( scr, object_cs, box );
    return;
}

switch( object_cs.object_type )
{
case 8:
    // Polygon fills run with smoothing off. SmoothingMode is set only when it is on or has never
    // been set.
    if( ((WelvirioScreen)scr).curr_anti_aliasing != false || ((WelvirioScreen)scr).curr_anti_aliasing_set == false )
    {
	((WelvirioScreen)scr).curr_anti_aliasing_set = true;
	((WelvirioScreen)scr).curr_anti_aliasing = false;
	((WelvirioScreen)scr).drawable.SmoothingMode = SmoothingMode.None;
    }
    // A size mismatch is reported, but the polygon is still filled from cs_ptf_array.
    if( size != WelvirioXDraw.cs_ptf_array.Length )
	WelvirioGlobal.ErrorHandler( "Invalid polygon size", 0, null );

    ((WelvirioScreen)scr).drawable.FillPolygon( WelvirioXScreen.scCurrBrushSet( scr ),
					   WelvirioXDraw.cs_ptf_array );
    break;

case 14:
{
float	a;
byte	aa;

    switch( type )
    {
    case 98:
    default:
	WelvirioXDraw.DrawRect( scr, x, y, size, size, 1, true );
	break;

    case 99:
	WelvirioXDraw.DrawCircle( scr, x, y, size, 1 );
	break;

    case 100:

    // The smoothing mode is brought in line with the screen's anti_aliasing setting only when the
    // cached flag disagrees with it or has never been set.
    if( ((WelvirioScreen)scr).curr_anti_aliasing == (((WelvirioScreen)scr).anti_aliasing == 0) || 
	((WelvirioScreen)scr).curr_anti_aliasing_set == false )
    {
	((WelvirioScreen)scr).curr_anti_aliasing_set = true;
	((WelvirioScreen)scr).curr_anti_aliasing = !(((WelvirioScreen)scr).anti_aliasing == 0);
	((WelvirioScreen)scr).drawable.SmoothingMode = ((WelvirioScreen)scr).anti_aliasing == 0 
	    ? SmoothingMode.None : SmoothingMode.HighQuality;
    }

    /* Anti-aliasing should prevent vertices from edging gaps like in OpenGL */

    aa = ((WelvirioScreen)scr).anti_aliasing;
    // Mode 2 keeps half sizes fractional, while other modes use integer division; a size of 7
    // gives 3.5 or 3.
    if( aa == 2 )
	a = (float)(size/2.0);
    else
	a = size/2;

    int draw_type;
    // Bit 0x40 of the marker's draw type becomes the diamond's final flag.
    draw_type = (int)((WelvirioDDataPoint)((WelvirioMarker)object_cs).draw_type_obj).xf_value;

	WelvirioXDraw.DrawDiamond( scr, x + a, y + a, a, a, 1, (((draw_type&0x40) == 0) ? false : true ));

	break;
    }
    break;
    }

case 15:
    break;

default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
} /* End of switch */
}


/// <summary>
/// Writes into out_box the bounds of the object after transforming it by matrix. Polygons use every
/// vertex, and other objects use four corners of box. A polygon with no points leaves out_box
/// unchanged.
/// </summary>
internal static void GOobGetXformedBox( WelvirioObject object_cs, WelvirioCube box,
				WelvirioObject matrix, WelvirioCube out_box )
{
WelvirioObject	points;
int		i, num_points;
WelvirioObject	pptr;
bool		first = true;

if( object_cs.object_type == 8 )
{
    points = ((WelvirioPolygon)object_cs).pt_array;

    num_points = ((WelvirioDynArray)points).size;
    for( i = 0; i < num_points; ++i )
    {
	pptr = (WelvirioObject)((WelvirioDynArray)points).array[i];
	((WelvirioMatrix)matrix).mtTransformGPoint( 
	    ((WelvirioGDataPoint)pptr).xf_value, out_point );
	if( first )
	{
	    first = false;
	    out_box.p1.x = out_point.x;
	    out_box.p1.y = out_point.y;
	    out_box.p1.z = out_point.z;
	    out_box.p2.x = out_point.x;
	    out_box.p2.y = out_point.y;
	    out_box.p2.z = out_point.z;
	}
	else
	{
	    if( out_point.x < out_box.p1.x )
		out_box.p1.x = out_point.x;
	    if( out_point.y < out_box.p1.y )
		out_box.p1.y = out_point.y;
	    if( out_point.z < out_box.p1.z )
		out_box.p1.z = out_point.z;
	    if( out_point.x > out_box.p2.x )
		out_box.p2.x = out_point.x;
	    if( out_point.y > out_box.p2.y )
		out_box.p2.y = out_point.y;
	    if( out_point.z > out_box.p2.z )
		out_box.p2.z = out_point.z;
	}
    }
    return;
}

// The corners taken are p1, p2.x with p1.y, p1.x with p2.y, and p2. Each pair of corners shares
// one z value.
in_point.x = box.p1.x;
in_point.y = box.p1.y;
in_point.z = box.p1.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
out_box.p1.x = out_point.x;
out_box.p1.y = out_point.y;
out_box.p1.z = out_point.z;
out_box.p2.x = out_point.x;
out_box.p2.y = out_point.y;
out_box.p2.z = out_point.z;

in_point.x = box.p2.x;
in_point.y = box.p1.y;
in_point.z = box.p1.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
if( out_point.x < out_box.p1.x )
    out_box.p1.x = out_point.x;
if( out_point.y < out_box.p1.y )
    out_box.p1.y = out_point.y;
if( out_point.z < out_box.p1.z )
    out_box.p1.z = out_point.z;
if( out_point.x > out_box.p2.x )
    out_box.p2.x = out_point.x;
if( out_point.y > out_box.p2.y )
    out_box.p2.y = out_point.y;
if( out_point.z > out_box.p2.z )
    out_box.p2.z = out_point.z;

in_point.x = box.p1.x;
in_point.y = box.p2.y;
in_point.z = box.p2.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
if( out_point.x < out_box.p1.x )
    out_box.p1.x = out_point.x;
if( out_point.y < out_box.p1.y )
    out_box.p1.y = out_point.y;
if( out_point.z < out_box.p1.z )
    out_box.p1.z = out_point.z;
if( out_point.x > out_box.p2.x )
    out_box.p2.x = out_point.x;
if( out_point.y > out_box.p2.y )
    out_box.p2.y = out_point.y;
if( out_point.z > out_box.p2.z )
    out_box.p2.z = out_point.z;

in_point.x = box.p2.x;
in_point.y = box.p2.y;
in_point.z = box.p2.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
if( out_point.x < out_box.p1.x )
    out_box.p1.x = out_point.x;
if( out_point.y < out_box.p1.y )
    out_box.p1.y = out_point.y;
if( out_point.z < out_box.p1.z )
    out_box.p1.z = out_point.z;
if( out_point.x > out_box.p2.x )
    out_box.p2.x = out_point.x;
if( out_point.y > out_box.p2.y )
    out_box.p2.y = out_point.y;
if( out_point.z > out_box.p2.z )
    out_box.p2.z = out_point.z;
}

/// <summary>
/// Maps the box's four corners through matrix into FillPtArrayX, which is resized to 4. The order
/// is p1, then p2.x with p1.y, then p2, then p1.x with p2.y, and each point is floored to whole
/// units.
/// </summary>
internal static void XformBoxToPolygon( WelvirioCube in_box, WelvirioObject matrix )
{
AdjustFillPtArrayX( 4 );
in_point.x = in_box.p1.x;
in_point.y = in_box.p1.y;
in_point.z = in_box.p1.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
WelvirioGlobal.FillPtArrayX[0].X = (float)Math.Floor( out_point.x );
WelvirioGlobal.FillPtArrayX[0].Y = (float)Math.Floor( out_point.y );

in_point.x = in_box.p2.x;
in_point.y = in_box.p1.y;
in_point.z = in_box.p1.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
WelvirioGlobal.FillPtArrayX[1].X = (float)Math.Floor( out_point.x );
WelvirioGlobal.FillPtArrayX[1].Y = (float)Math.Floor( out_point.y );

in_point.x = in_box.p2.x;
in_point.y = in_box.p2.y;
in_point.z = in_box.p2.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
WelvirioGlobal.FillPtArrayX[2].X = (float)Math.Floor( out_point.x );
WelvirioGlobal.FillPtArrayX[2].Y = (float)Math.Floor( out_point.y );

in_point.x = in_box.p1.x;
in_point.y = in_box.p2.y;
in_point.z = in_box.p2.z;
((WelvirioMatrix)matrix).mtTransformGPoint( in_point, out_point );
WelvirioGlobal.FillPtArrayX[3].X = (float)Math.Floor( out_point.x );
WelvirioGlobal.FillPtArrayX[3].Y = (float)Math.Floor( out_point.y );
}

/// <summary>
/// Prepares for clipping. Stream 2 saves the PostScript state, while streams 0 and 1 save the
/// current clip and start with an empty path.
/// </summary>
internal static void InitClip( WelvirioObject scr, WelvirioObject object_cs, bool flag )
{
switch( ((WelvirioScreen)scr).stream_type )
{
case 2: 
    WelvirioPostScript.PSSave( ((WelvirioScreen)scr).ps_draw );
    break;

case 0:
case 1:
    // Disposes any earlier saved clip before it is replaced, so only one saved region is held at a
    // time.
    if( ((WelvirioScreen)scr).saved_clip != null ) 
    {
	((WelvirioScreen)scr).saved_clip.Dispose();
	((WelvirioScreen)scr).saved_clip = null;
    }
    ((WelvirioScreen)scr).saved_clip = ((WelvirioScreen)scr).drawable.Clip;
    if( ((WelvirioScreen)scr).path == null )
	((WelvirioScreen)scr).path = new GraphicsPath();
    else  ((WelvirioScreen)scr).path.Reset();
    break;

default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
}
}

/// <summary>
/// Adds the object's outline to the screen path for streams 0 and 1, or draws markers directly in
/// mode 3 for stream 2. For markers, offset selects the shape (98, 99 or 100), while for text it is
/// the start index into string_cs.
/// </summary>
internal static void DrawClip( WelvirioObject scr,
WelvirioObject object_cs, PointF[] x_pt_array, int[] y_pt_array, int size,
float x, float y, char[] string_cs, int offset, int length, int anti_aliasing )
{
switch( ((WelvirioScreen)scr).stream_type )
{
case 2: 
    switch( object_cs.object_type )
    {
    case 8:
    case 15:
	break;

    case 14:
    	{
     	int	half_size;
	
	    half_size = size/2;
    	    switch( offset )
            {
            case 98:
            default:
		/* x, y will not be converted to ints for PS, use as is */
		WelvirioXDraw.DrawRect( scr, x-half_size, y-half_size, size, size, 3, 
		    true );
       		break;
    
    	    case 99:
	    	/* x, y will not be converted to ints for PS, use as is */
	   	WelvirioXDraw.DrawCircle( scr, x-half_size, y-half_size, size, 3 );
        	break;
    
    	    case 100:
	   	/* x, y will not be converted to ints for PS, use as is */
	    	WelvirioXDraw.DrawDiamond( scr, x, y, half_size, half_size, 3, false );
		break;
	    }
	}
	break;

    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
	break;
    } /* End of switch */
    break;

case 0: case 1:

    switch( object_cs.object_type )
    {
    case 8:
	// When fill_pixel_offset_is_null is set, the points are copied into a temporary array and
	// shifted by 1,1 before being added to the path.
	if( WelvirioGlobal.fill_pixel_offset_is_null ) 
	{
	    PointF[] ptmp;
	    int	j;

	    ptmp = WelvirioUtil.NewCSPointArray( size );
	    Array.Copy( x_pt_array, ptmp, size );
	    for( j = 0; j < size; ++j )
	    {
		ptmp[j].X += 1f; 
		ptmp[j].Y += 1f; 
	    }

	    SetPathToPoints( ((WelvirioScreen)scr).path, ptmp, null, size );
	    if( ptmp != null )
	    { 
		WelvirioUtil.FreeCSPointArray( ptmp );
		ptmp = null;
	    }
	}
	else
	    SetPathToPoints( ((WelvirioScreen)scr).path, x_pt_array, y_pt_array, size ); 
 	break;

    case 14:
	int	halfsize;
	
	halfsize = size/2;
	// Mode 2 shifts the marker center by half a unit, while other modes floor it.
	if( anti_aliasing == 2) x -= 0.5f;
	else x = (float)Math.Floor((double)x );
	if( anti_aliasing == 2) y -= 0.5f;
	else y = (float)Math.Floor((double)y );
    	switch( offset )
        {
        case 98:
        default:
	    ((WelvirioScreen)scr).path.AddRectangle( new RectangleF( x - halfsize, y - halfsize,
				size, size ) );
	    break;
    
        case 99:
	    // Circles are shrunk by 1 on each side in this mode, so a size of 10 becomes an 8 by 8
	    // ellipse at +1,+1.
	    if( WelvirioGlobal.fill_pixel_offset_is_null )
	    {
		((WelvirioScreen)scr).path.AddEllipse(
				  x - halfsize + 1.00f,
				  y - halfsize + 1.00f,
				  size - 2.00f,
				  size - 2.00f );
	    }
	    else
		((WelvirioScreen)scr).path.AddEllipse( x - halfsize, y - halfsize,
						  size, size );
	    break;
    
    	case 100:
	    // Diamond vertices are left, bottom, right and top around the center.
	    WelvirioXDraw.pt_array_x[0] = new PointF( x - halfsize, y );
	    WelvirioXDraw.pt_array_x[1] = new PointF( x, y + halfsize );
	    WelvirioXDraw.pt_array_x[2] = new PointF( x + halfsize, y );
	    WelvirioXDraw.pt_array_x[3] = new PointF( x, y - halfsize );
	    
	    ((WelvirioScreen)scr).path.AddPolygon( WelvirioXDraw.pt_array_x );
	    break;
    	}
    	break;

    case 15:
    {
    	WelvirioObject	text_font;
    	WelvirioFont		font;
    	WelvirioObject	rfont;

    	text_font = ((WelvirioText)object_cs).used_font;
    	// Text with no font adds nothing to the path. A font whose real font is missing is loaded
    	// first.
    	if( text_font == null ) 
	    return;
    	if( ((WelvirioFont)text_font).real_font != null )
	    rfont = ((WelvirioFont)text_font).real_font;
    	else
            rfont = WelvirioXText.foLoad( text_font, scr );
    	font = (WelvirioFont)rfont;

	((WelvirioScreen)scr).path.AddString( new String( string_cs, offset, length ),
	    font.font_object.FontFamily,
	    (int)font.font_object.Style,
	    font.font_object.Size,
	    new PointF( x, (float)(y - font.ascent) ),
	    StringFormat.GenericDefault );
    }
    break;

    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
	break;
    } /* End of switch object_cs.object_type */

    break;

default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
} /* End of switch stream type */
}

/// <summary>
/// Sets the clip for streams 0 and 1 by intersecting it with the path built by DrawClip. When
/// fill_amount is below 1 and the object is not type 13, that outline is applied first. The path is
/// then replaced by a band covering the first fill_amount of the object along fill_direction, and
/// that band is intersected too.
/// </summary>
internal static void SetClipToObject( WelvirioObject scr, WelvirioObject object_cs )
{
WelvirioObject	attr, m;
WelvirioCube		box;

attr = ((WelvirioDrawable)object_cs).rendering_attr;
double fill_amount;

fill_amount = ((WelvirioDDataPoint)((WelvirioRenderingAttr)attr).fill_amount_obj).xf_value;
if( fill_amount < 1.0 && object_cs.object_type != 13 )
{
double direction;

    // A negative amount becomes 0, which leaves only the 1-unit padding.
    fill_amount = fill_amount < 0.0 ? 0.0 : fill_amount;

    box = ((WelvirioDrawable)object_cs).bounds;
    direction = ((WelvirioDDataPoint)((WelvirioRenderingAttr)attr).fill_direction_obj).xf_value;

    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj1).data_obj;
    ((WelvirioGDataValue)m).value.x = ( box.p1.x + box.p2.x )/2.0;
    ((WelvirioGDataValue)m).value.y = ( box.p1.y + box.p2.y )/2.0;
    WelvirioMessage.msChange( m );

    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj2).data_obj;
    ((WelvirioDDataValue)m).value = direction;
    WelvirioMessage.msChange( m );

    WelvirioUtil.SetupObject( WelvirioGlobal.grad_xform );

    GOobGetXformedBox( object_cs, ((WelvirioDrawable)object_cs).bounds, ((WelvirioXform)WelvirioGlobal.grad_xform).matrix,  box1 );
    // Keeps the first fill_amount of the rotated width. For example, 0.25 of 0 to 200 keeps 0 to
    // 50, padded to -1.
    box1.p2.x = box1.p1.x + ( box1.p2.x - box1.p1.x ) * fill_amount;

    box1.p1.x -= 1.0;
    box1.p1.y -= 1.0;
    box1.p2.y += 1.0;

    // The direction is reversed, so XformBoxToPolygon maps the band back to the object's
    // orientation.
    m = ((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj2).data_obj;
    ((WelvirioDDataValue)m).value = -direction;
    WelvirioMessage.msChange( m );

    WelvirioUtil.SetupObject( WelvirioGlobal.grad_xform );

    XformBoxToPolygon( box1, ((WelvirioXform)WelvirioGlobal.grad_xform).matrix );
    switch( ((WelvirioScreen)scr).stream_type )
    {
    case 0: 
    case 1:
	((WelvirioScreen)scr).drawable.SetClip( ((WelvirioScreen)scr).path, CombineMode.Intersect ); 

	((WelvirioScreen)scr).path.Reset();
	SetPathToPoints( ((WelvirioScreen)scr).path, WelvirioGlobal.FillPtArrayX, null, 4 ); 
	break;

    // Stream 2 clips text to the object first and then draws the band polygon in mode 3.
    case 2:
	if( object_cs.object_type == 15 )
	    WelvirioPostScript.PSSetClipToObject( ((WelvirioScreen)scr).ps_draw, object_cs );

	WelvirioPostScript.PSDrawFillPolygon( ((WelvirioScreen)scr).ps_draw,
					 WelvirioGlobal.FillPtArrayX, null, 4, 3 );
	break;

    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
	break;
    }
} /* End of if( fill_amount */

switch( ((WelvirioScreen)scr).stream_type )
{
case 2: 
    WelvirioPostScript.PSSetClipToObject( ((WelvirioScreen)scr).ps_draw, object_cs );
    break;

case 0:
case 1:

    ((WelvirioScreen)scr).drawable.SetClip( ((WelvirioScreen)scr).path, CombineMode.Intersect ); 

    break;

default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
}
}

/// <summary>
/// Undoes a clip. Stream 2 restores the PostScript state, while streams 0 and 1 replace the clip
/// with saved_clip and empty the path. saved_clip is disposed only when dispose is true, so it can
/// be restored again after a false call.
/// </summary>
internal static void ResetClip( WelvirioObject scr, bool flag, bool dispose )
{
switch( ((WelvirioScreen)scr).stream_type )
{
case 2:
    WelvirioPostScript.PSRestore( ((WelvirioScreen)scr).ps_draw );
    break;

case 0:
case 1:
    ((WelvirioScreen)scr).drawable.SetClip( ((WelvirioScreen)scr).saved_clip, CombineMode.Replace ); 

    if( dispose && ((WelvirioScreen)scr).saved_clip != null )
    {
	((WelvirioScreen)scr).saved_clip.Dispose();
	((WelvirioScreen)scr).saved_clip = null;
    }
    ((WelvirioScreen)scr).path.Reset();
    break;

default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
}
}

/// <summary>
/// Adds the whole x_pt_array as one closed figure, so callers must size the array to the wanted
/// point count. A size of zero or less adds nothing.
/// </summary>
internal static void SetPathToPoints( GraphicsPath path, PointF[] x_pt_array, int[] y_pt_array, int size )
{
if( size <= 0 ) 
    return;
path.StartFigure();
path.AddPolygon( x_pt_array );
path.CloseFigure();
}

/// <summary>
/// Maps the first num_points of FillPtArray through matrix, also overwriting FillPtArray1, or
/// copies them when matrix is null. For streams other than 2 it shifts by -0.5 in mode 2 and floors
/// otherwise, then draws the polygon from FillPtArrayX.
/// </summary>
internal static void DrawXformedPolygon( WelvirioObject scr, 
WelvirioObject matrix, int num_points, int fill, int anti_aliasing, bool draw_edge )
{
int	i;

AdjustFillPtArrayX( num_points );

int stream_type = ((WelvirioScreen)scr).stream_type;
for( i = 0; i < num_points; ++i )
{
    if( matrix == null )
    {
	WelvirioGlobal.FillPtArrayX[i].X = (float)WelvirioGlobal.FillPtArray[i].x;
	WelvirioGlobal.FillPtArrayX[i].Y = (float)WelvirioGlobal.FillPtArray[i].y;
    }
    else
    {
	((WelvirioMatrix)matrix).mtTransformGPoint( WelvirioGlobal.FillPtArray[i], WelvirioGlobal.FillPtArray1[i] );
	WelvirioGlobal.FillPtArrayX[i].X = (float)WelvirioGlobal.FillPtArray1[i].x; 
	WelvirioGlobal.FillPtArrayX[i].Y = (float)WelvirioGlobal.FillPtArray1[i].y;
    }

    if( stream_type != 2 )
    {
    ref PointF p0 = ref WelvirioGlobal.FillPtArrayX[i];
    p0.X = anti_aliasing == 2 ? WelvirioGlobal.FillPtArrayX[i].X - 0.5f : (float)Math.Floor((double)WelvirioGlobal.FillPtArrayX[i].X); 
    ref PointF p1 = ref WelvirioGlobal.FillPtArrayX[i];
    p1.Y = anti_aliasing == 2 ? WelvirioGlobal.FillPtArrayX[i].Y - 0.5f : (float)Math.Floor((double)WelvirioGlobal.FillPtArrayX[i].Y); 
    }
}

WelvirioXDraw.XDrawPolygon( scr, WelvirioGlobal.FillPtArrayX, null, num_points, fill, anti_aliasing, draw_edge );
}
} /* End of class WelvirioXGradient */
} /* End of namespace */
