/*
 * Writes an Encapsulated PostScript file from drawing calls given in window coordinates, where Y
 * grows downward, by negating every Y value on output. PSCreate opens the file, writes the header,
 * a prolog of short procedure names and the setup defaults, and returns a stack of stream data
 * entries whose top entry holds the writer and a cache of the current line width, cap, join,
 * dashes, color and font. Each setter compares its argument with that cache and writes only on a
 * change. PSPush and PSPop add and remove entries in step with gsave and grestore, so the cache
 * follows the PostScript graphics state. A page is opened by PSMapPrimaryWindowToPage after
 * PSCreate, closed by PSUnmapPrimaryWindow, and the file is closed by PSDestroy. The shape methods
 * put coordinates and a count on the PostScript operand stack and end with the prolog procedure
 * for the DRAW, FILL or CLIP mode.
 */
using XDraw = MiveMex.WelvirioXDraw;
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Security;
using System.Globalization;
using System.Diagnostics;

namespace MiveMex
{
/// <summary>
/// Holds only static members. The saved_* fields below form one shared slot used by PSSave and
/// PSRestore; every other piece of state lives in the stream stack passed to each method.
/// </summary>
internal class WelvirioPostScript
{
/// <summary>
/// Font name copied from the top entry by PSSave and put back by PSRestore, which then sets this
/// field to null. There is one slot for all streams, so a second PSSave before PSRestore replaces
/// the first saved values.
/// </summary>
static private string   saved_font_name;
/// <summary>
/// Red component of the cached color at the last PSSave, written back into the top entry by
/// PSRestore.
/// </summary>
static private double    saved_red;
/// <summary>
/// Green component saved by PSSave and restored by PSRestore.
/// </summary>
static private double    saved_green;
/// <summary>
/// Blue component saved by PSSave and restored by PSRestore.
/// </summary>
static private double    saved_blue;
/// <summary>
/// Font size saved by PSSave; PSRestore writes it back so a later PSSetFont with the same size can
/// be skipped by the cache check.
/// </summary>
static private int     saved_font_size;

/// <summary>
/// Returns the writer held by the top stack entry, so callers can add raw PostScript at the current
/// nesting depth.
/// </summary>
[DebuggerHidden]
static internal StreamWriter PSGetFile( WelvirioObject ps_stream )
{
  // The stream state is a stack. The top entry (size-1) is the current graphics state, and
  // PSPush/PSPop keep it in step with gsave/grestore in the output.
  return ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file;
}

/* Illustrators methods */
[DebuggerHidden]
static internal void PSDrawFillRectD( WelvirioObject ps_stream, double x, double y, double width, double height,
                 int mode )
{
  // The corner opposite (x, y), in window units before Y is negated.
  double  x2, y2;

  // The cap cached in the top entry when the call starts. PSSetLineCap only writes when the new
  // value differs, so restoring it at the end writes one more setlinecap only if PROJECTING was
  // actually emitted.
  int     curr_cap;

  // Saved so the caller's cap can be put back after the rectangle. Otherwise PSSetLineCap's cache
  // would keep PROJECTING and later lines would get wrong ends.
  curr_cap = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_cap;

/*
* PostScript rectangles are drawn with butt end points.
* Temporarily set the cap to PROJECTING to function like XLib rectangles.
*/

  PSSetLineCap( ps_stream, ( int ) XDraw.PROJECTING_CAP );

  // Opposite corner. For example x=10, width=5 gives x2=15. Y is negated on output because window
  // Y grows downward and PostScript Y grows upward.
  x2 = x + width;
  // For example, y=20 and height=10 give y2=30, which is written as -30, ten units below -20 on
  // the page.
  y2 = y + height;

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
         WelvirioUtil.printf_std( "%.3f ", x ) +
         WelvirioUtil.printf_std( "%.3f ", -y ) );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
         WelvirioUtil.printf_std( "%.3f ", x ) +
         WelvirioUtil.printf_std( "%.3f" , -y2 ) );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
         WelvirioUtil.printf_std( "%.3f ", x2 ) +
         WelvirioUtil.printf_std( "%.3f ", -y2 ) );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
         WelvirioUtil.printf_std( "%.3f ", x2 ) +
         WelvirioUtil.printf_std( "%.3f", -y ) );


  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
                WelvirioUtil.printf_std( "4 %.3f ", x ) +
                WelvirioUtil.printf_std( "%.3f ", -y ) );

  // The stack now holds four corners, the count 4, and the start point. The prolog procedures move
  // to the start and run lineto four times, which returns to (x, -y) and closes the outline.
  switch( mode )
  {
     // dp runs newpath, moveto and lineto four times, then stroke, giving the outline with the
     // projecting cap set above.
     case XDraw.DRAW:
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "dp" );
        break;
     // fp builds the same path and fills it; fill closes the path on its own.
     case XDraw.FILL:
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "fp" );
        break;
     // cp makes the rectangle the new clip, intersected with the current clip.
     case XDraw.CLIP:
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "cp" );
        break;
     // An unknown mode is reported through ErrorHandler and no procedure name follows the
     // coordinates written above.
     default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
         ( int ) WelvirioError.INVALID_GL_SET, null );
        break;
  }

/*
* Reset the cap to the old value.
*/
  
  PSSetLineCap( ps_stream, curr_cap );
}

/* Illustrators methods */
[DebuggerHidden]
static internal void PSDrawFillArcD( WelvirioObject ps_stream, double x, double y, double width, double height,
                      double angle1, double angle2, int mode )
{
  // Circle center in window units and a radius taken from width; height only enters through the Y
  // scale factor.
  double  center_x, center_y, radius;

  // For example, x=10 and width=40 give center_x=30, the middle of the bounding box.
  center_x = ( x + width / 2.0 );
  // Same for Y. For example, y=0 and height=20 give center_y=10, written as -10 in the translate
  // below.
  center_y = ( y + height / 2.0 );
  // The radius comes from width only. The height is applied through the vertical scale below,
  // which turns the circle into an ellipse.
  radius   = width / 2.0;

  // A zero height with a nonzero width has no area and its scale can't be reversed, so nothing is
  // drawn.
  if( width != 0.0 && height == 0.0 )
     return;

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
         WelvirioUtil.printf_std( "%.3f ", center_x ) +
         WelvirioUtil.printf_std( "%.3f ", -center_y ) + "translate" );

  // Skipped when width is 0, to avoid dividing by zero, and when the box is square. The factor
  // only stretches Y. For example width 40 and height 20 give "1 0.5
  // scale".
  if( width != 0.0 && height != width )
  {
     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
             WelvirioUtil.printf_std( "%.3f ", 1.0 ) +
             WelvirioUtil.printf_std( "%.3f ", height / width ) + "scale" );
  }
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
                "0.0 0.0 " +
                WelvirioUtil.printf_std( "%.3f ", radius ) +
                WelvirioUtil.printf_std( "%.3f ", angle1 / 64.0 ) +
                WelvirioUtil.printf_std( "%.3f ", angle2 / 64.0 ) );

  // The values written just above are center 0 0 (the origin now sits at the center), the radius,
  // and the two angles divided by 64, so an input of 5760 is written as 90.000. The procedure name
  // chosen here consumes them with arc.
  switch( mode )
  {
     // da builds the arc as a fresh path and strokes it.
     case XDraw.DRAW:
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "da" );
        break;
     // fa builds the arc path and fills it; fill closes the arc back to its start with a straight
     // edge.
     case XDraw.FILL:
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "fa" );
        break;
     // ca makes the arc path the clip region.
     case XDraw.CLIP:
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "ca" );
        break;
     // An unknown mode is reported through ErrorHandler and leaves the five arc operands unused on
     // the stack.
     default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
         ( int ) WelvirioError.INVALID_GL_SET, null );
        break;
     }
    
  // Reverses the earlier scale. width/height is the inverse of height/width, so applying both
  // gives the identity. This must run before the translate back, because the translate below is in
  // unscaled units.
  if( width != 0.0 && height != width )
  {
     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
             WelvirioUtil.printf_std( "%.3f ", 1.0 ) +
             WelvirioUtil.printf_std( "%.3f ", width / height ) + "scale" );
  }

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
         WelvirioUtil.printf_std( "%.3f ", -center_x ) +
         WelvirioUtil.printf_std( "%.3f ", -(-center_y) ) + "translate" );
}

/* Illustrators methods */
[DebuggerHidden]
static internal void PSDrawLineD( WelvirioObject ps_stream, double x1,  double y1, double x2,  double y2 )
{
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
                WelvirioUtil.printf_std( "%.3f ", x1 ) +
                WelvirioUtil.printf_std( "%.3f ", -y1 ) +
                WelvirioUtil.printf_std( "%.3f ", x2 ) +
                WelvirioUtil.printf_std( "%.3f 1 dl", -y2 ) );
}

/* fills poly if mode = FILL, draws an edge(open stroke polyline) if DRAW,
 * sets clipping only if CLIP */
[DebuggerHidden]
static internal void  PSpyDrawEdgeFill( WelvirioObject ps_stream, WelvirioObject polygon, int x_offset, int y_offset, int mode )
{
  // point holds the vertex being written; pt_array is the polygon's point list, indexed with % end
  // so indices past the last point wrap to 0.
  WelvirioObject    point, pt_array;
  // i counts written points and j counts pairs, so a line break can be written after every fourth
  // pair.
  int          i, j;
  // The index range to emit: start is inclusive and stop is exclusive, and stop may be end+1 to
  // revisit point 0.
  int          start = 0, stop = 0;
  // -1 means no segment is left out. Only DRAW mode reads the polygon's exclude_segment; FILL and
  // CLIP reset this to -1.
  int          excl_segment = -1;
  // How many trailing points OPEN leaves out, or how far back CONTINUOUS starts. Clamped below
  // before use.
  int          tail_number;
  // The outline kind, compared with WelvirioPolyline.CLOSED, OPEN and CONTINUOUS.
  int          start_type;
  // -1 means the cap was not changed; any other value is the cap to put back at the end.
  int          line_cap = -1;
  // The number of points. It is also the modulus used to wrap indices back to the start.
  int	       end;

  // The open kind is stored as a data point, and its xf_value is cast to int for the switch below.
  start_type = ( int ) ( ( WelvirioDDataPoint )( ( WelvirioPolygon )polygon ).open_type ).xf_value;

  // The point list is read directly, and each point's xf_value is used as the coordinate pair.
  pt_array  = ( ( WelvirioPolygon )polygon ).pt_array;
  // For a closed square with four points, end is 4.
  end = ( ( WelvirioDynArray )pt_array ).size;

  // Fewer than 3 points cannot enclose an area, so the shape is drawn as an open polyline instead.
  if( end < 3 && mode == XDraw.FILL )
  {
    mode = XDraw.DRAW;
    // Forcing OPEN makes the DRAW branch use stop = end - tail_number, so the one or two points
    // become a plain line.
    start_type = ( int )WelvirioPolyline.OPEN;
  }

  // Sets start, stop and excl_segment for the chosen mode; DRAW may also change the line cap.
  switch( mode )
  {
  // Only DRAW uses tail_number and exclude_segment.
  case XDraw.DRAW:          /* Draw edge as polyline */
    // The index of the segment to leave out, from point excl_segment to excl_segment+1; it is
    // checked against the range after the switch.
    excl_segment = ( ( WelvirioPolygon )polygon ).exclude_segment;
    // Read here and clamped just below before it is used in start or stop.
    tail_number  = ( ( WelvirioPolygon )polygon ).tail_number;

    // Clamped to 0..end-2 so at least two points stay to stroke.
    if( tail_number <= 0 )
       tail_number = 0;
    else if( tail_number > end-2 )
       tail_number = end-2;

    // Values that are not CLOSED, OPEN or CONTINUOUS take the OPEN path through default.
    switch( start_type )
    {
    // stop = end + 1 adds index end, and end % end = 0 visits the first point again, which closes
    // the outline. For example end=4 visits 0,1,2,3,0.
    case ( int )WelvirioPolyline.CLOSED:
       start = 0;
       stop = end + 1;
       break;
    // For example, end=5 and tail_number=1 give stop=4, so points 0 to 3 are drawn and the last
    // point is left out.
    case ( int )WelvirioPolyline.OPEN:
    default:
       start = 0;
       stop = end - tail_number;
       break;
    // For example, end=5 and tail_number=0 give start=4 and stop=6, so the path visits 4 and 0:
    // one segment from the last point back to the first.
    case ( int )WelvirioPolyline.CONTINUOUS:
       // CONTINUOUS starts tail_number points before the last one and wraps around through index
       // 0.
       start = end-1 - tail_number;
       // With end=5 and tail_number=2, start=2 and stop=6, so indices 2, 3, 4 and then 5%5=0 are
       // visited.
       stop = end + 1;
       break;
    }

    // When the path closes on itself, or the first and last points coincide, a butt cap is used so
    // the meeting ends do not overlap with projecting caps. The old cap is restored at the end.
    if( start_type == ( int )WelvirioPolyline.CLOSED ||
     WelvirioXDraw.PointsCoincide( ( ( WelvirioPolygon )polygon ).pt_array, start %
                        end, ( stop-1 ) % end ) == true )
    {
       // Saved before the change so the restore at the end of the method puts back the caller's
       // cap.
       line_cap = (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_cap;
       // Butt caps end exactly at each point, so the two ends that meet do not overlap.
       PSSetLineCap( ps_stream, ( int ) XDraw.BUTT_CAP );
    }
    break;
  // Fill and clip close the path themselves, so each point is written once with no repeat of point
  // 0.
  case XDraw.FILL:
  case XDraw.CLIP:
     // All points 0 to end-1 are written, and the count end-1 gives end-1 lineto calls after the
     // moveto.
     start = 0;
     stop = end;
     excl_segment = -1;
     break;
  // An unknown mode is reported, and the write below then uses start=0 and stop=0.
  default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
         ( int ) WelvirioError.INVALID_GL_SET, null );
    break;
  }

  // The segment split is used only when exclude_segment lies strictly inside the drawn range.
  // Otherwise the whole path is emitted in one go.
  if( excl_segment <  0 || excl_segment < start ||
      excl_segment + 1 >= stop )
  {
     // Pushes points from stop-1 down to start+1, with a line break after every fourth pair. The
     // first point is written last, together with the count, so it ends up on top of the
     // PostScript stack for moveto.
     for( i=0, j=1; i < stop-1 - start; i++, j++ )
     {
        // For a CLOSED square (end=4, start=0, stop=5), the loop writes indices 0, 3, 2, 1. Then
        // index 0 is written with count 4, and dp moves to p0 and draws lines to p1, p2, p3 and
        // back to p0.
        point = ( WelvirioObject ) ((WelvirioDynArray)pt_array).array[(stop-1 - i) % end];

        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
                        WelvirioUtil.printf_std("%.3f ",
                                           ((WelvirioGDataPoint)point).xf_value.x + x_offset) +
                        WelvirioUtil.printf_std("%.3f ",
                                           -(((WelvirioGDataPoint)point).xf_value.y  + y_offset)));
        // Breaks the text line after every fourth pair to keep output lines short; PostScript
        // treats the newline as a plain separator.
        if( j % 4 == 0 )
        {
           (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine();
        }
     }
     // When the loop ran zero times (stop-1-start <= 0), i is 0. The fallback covers a negative
     // index, so % never sees a negative value.
     if( stop-1 - i < 0 )
        point = ( WelvirioObject ) ( ( WelvirioDynArray )pt_array ).array[ ( ( WelvirioDynArray )pt_array ).size-1 ];
     else
        point = ( WelvirioObject ) ( ( WelvirioDynArray )pt_array ).array[ ( stop-1 - i ) % end ];

     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
                   ( stop - start - 1 ).ToString( CultureInfo.InvariantCulture ) +
                   WelvirioUtil.printf_std( " %.3f ", ( ( WelvirioGDataPoint )point ).xf_value.x + x_offset ) +
                   WelvirioUtil.printf_std( "%.3f ", -( ( ( WelvirioGDataPoint )point ).xf_value.y  + y_offset ) ) );
     // The count and start point are now on the stack above the other points, ready for the prolog
     // procedure.
     switch( mode )
     {
        // dp strokes the open or closed polyline.
        case XDraw.DRAW:
           (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "dp" );
           break;
        // fp fills the polygon, closing it between the last and first point.
        case XDraw.FILL:
           (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "fp" );
           break;
        // cp sets the polygon as the clip path; PSSetClipToObject reaches this case.
        case XDraw.CLIP:
           (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "cp" );
           break;
	// An unknown mode is reported and no procedure consumes the written points.
	default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
	   ( int ) WelvirioError.INVALID_GL_SET, null );
           break;
     }
  }
  else
  {
     // First stroke: points start..excl_segment. When excl_segment is 0 this stroke would be a
     // single point, so it is skipped.
     if( excl_segment > 0 )
     {
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "newpath" );
        // No modulo is needed here because the split condition keeps excl_segment below stop-1,
        // which is at most end.
        for( i = start;  i <= excl_segment;  i++ )
        {
           // Points up to and including excl_segment, so this stroke ends at the start of the
           // left-out segment.
           point = ( WelvirioObject ) ( ( WelvirioDynArray )pt_array ).array[ i ];

           (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
                             WelvirioUtil.printf_std( "%.3f ", ( ( WelvirioGDataPoint )point ).xf_value.x + x_offset ) +
                             WelvirioUtil.printf_std(
                             ( i == start ) ? "%.3f moveto\n" : "%.3f lineto\n",
                             -( ( ( WelvirioGDataPoint )point ).xf_value.y  + y_offset ) ) );
        }
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "stroke" );
     }

     // Second stroke: from excl_segment+1 to stop-1, written only when it has at least two points.
     // i % end wraps the closing index back to 0.
     if( stop - ( excl_segment + 1 ) >= 2 )
     {
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "newpath" );
        // Starts at the far end of the left-out segment. For example, with excl_segment=1, stop=5
        // and end=4, it visits 2, 3 and then 4%4=0.
        for( i=excl_segment+1;  i < stop;  i++ )
        {
           // The modulo matters only in the CLOSED and CONTINUOUS cases, where stop is end+1.
           point = ( WelvirioObject ) ( ( WelvirioDynArray )pt_array ).array[ i % end ];

           (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
               WelvirioUtil.printf_std( "%.3f ", ( ( WelvirioGDataPoint )point).xf_value.x  + x_offset ) +
                                 WelvirioUtil.printf_std( (i == excl_segment + 1) ? "%.3f moveto\n" : "%.3f lineto\n",
                                  -( ((WelvirioGDataPoint)point).xf_value.y  + y_offset ) ) );

        }
        (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "stroke" );
     }
  }

  // -1 means the cap was not changed above.
  if( line_cap != -1 )
     PSSetLineCap( ps_stream, line_cap );
}

/// <summary>
/// Begins an empty current path. The rectangle case of PSSetClipToObject writes only clip, which
/// uses whatever path is current at that point.
/// </summary>
[DebuggerHidden]
static internal void PSNewClipPath( WelvirioObject ps_stream )
{
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "newpath" );
}

[DebuggerHidden]
static internal void PSSetClipToObject( WelvirioObject ps_stream, WelvirioObject object_cs )
{
  // The clip comes from the object type. For rectangles, the path is assumed to have been built by
  // the caller already, so only "clip" is emitted. Arcs add nothing here.
  switch( object_cs.object_type )
  {
  // Zero offsets, so the polygon's stored points are used as they are. CLIP mode writes the points
  // and cp.
  case ( int ) WelvirioObjectType.GL_POLYGON:            /* draw filled area */
    PSpyDrawEdgeFill( ps_stream, object_cs, 0, 0, XDraw.CLIP );
    break;
  // Writes only the clip operator and relies on the current path for the shape.
  case ( int ) WelvirioObjectType.GL_RECTANGLE:         /* draw filled rectangle */
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "clip" );
    break;
  case ( int ) WelvirioObjectType.GL_ARC:            /* draw filled arc */
    break;
  // Any other object type is reported through ErrorHandler and nothing is written.
  default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
         ( int ) WelvirioError.INVALID_GL_SET, null );
    break;
  }
}

/* Draw poly edge */
[DebuggerHidden]
static internal void PSpyDrawEdge( WelvirioObject ps_stream, WelvirioObject polygon, int x_offset, int y_offset )
{
  // DRAW mode, so the polygon's open kind, tail_number and exclude_segment decide what is stroked.
  PSpyDrawEdgeFill( ps_stream, polygon, x_offset, y_offset, XDraw.DRAW );
}

/* Draw poly fill */
[DebuggerHidden]
static internal void PSpyDrawFill( WelvirioObject ps_stream, WelvirioObject polygon, int x_offset, int y_offset )
{
  // FILL mode; polygons with fewer than three points become an open stroke inside
  // PSpyDrawEdgeFill.
  PSpyDrawEdgeFill( ps_stream, polygon, x_offset, y_offset, XDraw.FILL );
}

/// <summary>
/// Writes the characters offset to offset+length-1 of string_cs as a PostScript string at (x, y).
/// Setting clip adds the glyph outlines to the current path instead of painting them.
/// </summary>
[DebuggerHidden]
static internal void PSDrawString( WelvirioObject ps_stream, double x, double y, char[] string_cs,
                           int offset, int length, int direction, bool clip )
{
  // 0 for horizontal text, otherwise the rotate angle in degrees applied after translating to the
  // anchor.
  double angle;
  int start, stop;     // limits of the region of interest in string
  int esc_index;        // index of the control character in string
  // Holds the last run of characters after the final escaped one.
  String str;

  // Horizontal text only needs a moveto. Rotated text moves the origin to the anchor point
  // instead, so the rotation turns around that point.
  switch( direction )
  {
    // Every direction other than UP and DOWN is drawn horizontally.
    default:
      // Zero skips the gsave block below, so nothing changes the graphics state.
      angle = 0.0;

      (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( WelvirioUtil.printf_std( "%.3f ", x ) +
                                   WelvirioUtil.printf_std( "%.3f moveto", -y ) );
      break;

    // UP rotates the coordinate system by -90 degrees around the anchor.
    case ( int ) WelvirioTextDirection.UP:
      angle = -90.0;
      break;

    // DOWN rotates by +90 degrees around the anchor.
    case ( int ) WelvirioTextDirection.DOWN:
      angle = 90.0;
      break;
  }
  // The gsave here is matched by the grestore in the second switch below. Both switches must treat
  // the same directions as rotated.
  if( angle != 0.0 )
  {
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "gsave" );

    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
                WelvirioUtil.printf_std( "%.3f ", x ) +
                WelvirioUtil.printf_std( "%.3f translate", -y ) );

    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
             WelvirioUtil.printf_std( "%.3f rotate", angle ) );

    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "0.0 0.0 moveto" );
  }

// Escape the special characters in the range specified in string for PostScript.

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write( "(" );
	
  // Copies the text in chunks. Each '(', ')' or '\' gets a backslash in front so the PostScript
  // string literal ends only at the closing parenthesis written at the end.
  start = offset;
  // Each pass writes the run before the next special character plus its escaped form; the last
  // pass writes the rest and the closing parenthesis.
  while( true )
  {
     // The search runs from start up to offset+length and looks for any of '(', ')' or '\'; -1 is
     // read as none left. For example, "a(b" writes "a\(" on the first pass and "b) show" on the
     // second, giving (a\(b) show.
     esc_index = WelvirioUtil.array_index_of( string_cs, start, offset + length, "()\\" );
     if( esc_index == -1 )
     {
       // The remaining characters from start to the end of the range; this is empty when the last
       // character was escaped.
       str = (new String( string_cs, start,
                          offset + length - start ) );
       // show paints the string at the current point; true charpath adds its outlines to the path
       // for a later clip.
       if( clip == false )
          (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( str + ") show");
       else
          (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( str + ") true charpath");
       break;
     }
     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
		   new String( string_cs, start,
                               esc_index - start ) + "\\" );
     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write( string_cs[ esc_index ] );
     // Continue after the escaped character. When length is 0 the first search finds nothing and
     // an empty string is shown.
     start = esc_index + 1;
   }
   // Matches the first switch: only UP and DOWN opened a gsave, so only they write grestore.
   switch( direction )
   {
     // Horizontal text changed no state, so there is nothing to undo.
     default:
       return;

     // Undoes the translate and rotate and gives back the graphics state from before the gsave.
     case ( int ) WelvirioTextDirection.UP:
     case ( int ) WelvirioTextDirection.DOWN:
       (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "grestore" );
       break;
   }
}

/// <summary>
/// Sets the clip to the integer rectangle x1..x2 by y1..y2, with Y negated. PostScript clip
/// intersects with the current clip, so the region can only shrink until a grestore.
/// PSMapPrimaryWindowToPage and PSMapSecondaryWindow call this after a PSPush for that reason.
/// </summary>
[DebuggerHidden]
static internal void PSSetClipping( WelvirioObject ps_stream, int x1, int y1, int x2, int y2 )
{
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "newpath" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( x1.ToString( CultureInfo.InvariantCulture ) + " " +
                    ( -y1 ).ToString( CultureInfo.InvariantCulture ) + " moveto" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( x1.ToString( CultureInfo.InvariantCulture ) + " " +
                    ( -y2 ).ToString( CultureInfo.InvariantCulture ) + " lineto" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( x2.ToString( CultureInfo.InvariantCulture ) + " " +
                    ( -y2 ).ToString( CultureInfo.InvariantCulture ) + " lineto" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( x2.ToString( CultureInfo.InvariantCulture ) + " " +
                    ( -y1 ).ToString( CultureInfo.InvariantCulture ) + " lineto" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( x1.ToString( CultureInfo.InvariantCulture ) + " " +
                    ( -y1 ).ToString( CultureInfo.InvariantCulture ) + " lineto" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "closepath" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "clip" );
}

/// <summary>
/// Sets the stroke width and also chooses the cap that goes with it.
/// </summary>
[DebuggerHidden]
static internal void PSSetLineWidth( WelvirioObject ps_stream, int line_width )
{
  // A zero width is treated as 1, so 0 and 1 count as the same value in the cache.
  if( line_width == 0 )
     line_width = 1;

  // No output when the cached width already matches. PSCreate and PSRestore set the cache to -1 so
  // the next call always writes.
  if( ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_width
      == line_width )
     return;

  // The cap depends on the width: below 3 or even uses NOT_LAST, and odd widths of 3 or more use
  // BUTT_CAP. For example width 4 gives NOT_LAST and width 5 gives BUTT_CAP.
  PSSetLineCap( ps_stream, ( line_width < 3 || line_width % 2 == 0 ) ?
                  ( int )XDraw.NOT_LAST : ( int )XDraw.BUTT_CAP );

 (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( line_width.ToString( CultureInfo.InvariantCulture ) + " sw" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_width = line_width;
}

/// <summary>
/// Writes setlinecap with the XDraw constant as the operand, unchanged, and records it in the top
/// entry's cache.
/// </summary>
[DebuggerHidden]
static internal void PSSetLineCap( WelvirioObject ps_stream, int type )
{
  // The cache check lets callers set the cap often and still write one line per real change.
  if( ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_cap == type )
    return;

  // Only the three XDraw cap constants are accepted; any other value is reported through
  // ErrorHandler.
  switch( type )
  {
    case ( int ) XDraw.NOT_LAST:
    case ( int ) XDraw.BUTT_CAP:
    case ( int ) XDraw.PROJECTING_CAP:
      break;
    default:
      WelvirioGlobal.ErrorHandler( "Invalid line cap.", ( int ) WelvirioError.INVALID_GL_SET, null );
      break;
  }
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( type.ToString( CultureInfo.InvariantCulture ) + " setlinecap" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_cap = type;
}

/// <summary>
/// Writes setlinejoin with the XDraw join constant as the operand and caches it in the top entry.
/// </summary>
[DebuggerHidden]
static internal void PSSetLineJoin( WelvirioObject ps_stream, int type )
{
  // Skipped when the cached join matches; PSCreate and PSRestore set the cache to -1 so the next
  // call writes.
  if( ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_join == type )
     return;

  // Only the three XDraw join constants are accepted; others are reported through ErrorHandler.
  switch( type )
  {
    case ( int ) XDraw.MITER_JOIN:
    case ( int ) XDraw.ROUND_JOIN:
    case ( int ) XDraw.BEVEL_JOIN:
      break;
    default:
      WelvirioGlobal.ErrorHandler(	"Invalid line join.", ( int ) WelvirioError.INVALID_GL_SET, null );
      break;
  }
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( type.ToString( CultureInfo.InvariantCulture ) + " setlinejoin" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_join = type;
}


// From WELVIRIO user's manual:
// Line type = <DashStylesList size> * 32 + <Pattern index>
// List of line types
[DebuggerHidden]
static internal void PSSetLineType( WelvirioObject ps_stream, int line_type )
{
  // The pattern number, 1 to 31, that selects an entry in WelvirioGlobal.dash_array.
  int index;
  // Which of the 24 lists the type fell into; it is written as the setdash phase.
  int list_offset;

  // Wraps into 24 lists of 32 entries. line_type / 32 becomes the dash phase and the remainder
  // picks the pattern. For example 70 gives offset 2 and pattern 6. Pattern 0 means a solid line.
  line_type %= ( 24 * 32 );
  // For example, 800 first wraps to 800 % 768 = 32, so list_offset is 1.
  list_offset = line_type / 32;

  // Continuing that example, 32 % 32 = 0, which selects the solid line below.
  line_type  %= 32;
  // Pattern 0 means solid, whatever the list offset.
  if( line_type == 0 )
  {
    // The null list with length 0 writes "[] 0 sd", the solid setting.
    PSSetDashes( ps_stream, null, 0, 0 );
  }
  else
  {
    // Nonzero patterns index dash_array directly.
    index = line_type;
    // The dash array's own length is passed along, so every entry of the pattern is written.
    PSSetDashes( ps_stream, WelvirioGlobal.dash_array[index], WelvirioGlobal.dash_array[index].Length, list_offset );
  }
}

/// <summary>
/// Writes setdash through the sd procedure when the list, length or offset differs from the top
/// entry's cache, then updates that cache.
/// </summary>
[DebuggerHidden]
static internal void PSSetDashes( WelvirioObject ps_stream, float[] dash_list, int length, int offset )
{
  int i;
  String dash_string;

  // PSDashesDifferent compares length and offset first, so the -1 sentinels from PSCreate and
  // PSRestore always differ from a real request.
  if( PSDashesDifferent( ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_list,
              ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_length,
              ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_offset,
              dash_list, length, offset ) == false )
     return;

  // A null list gives a solid line, "[] 0". This relies on length being 0 so the copy loop below
  // does not read dash_list.
  if( dash_list == null )
    dash_string = "[] 0";
  else
  {
    // For example, the list {4, 2} with offset 3 builds "[4 2]3", written as "[4 2]3 sd".
    dash_string = "[";
    for( i=0;  i < length;  i++ )
    {
      // The float is cast to int, so a dash of 2.5 is written as 2.
      dash_string += ( int ) dash_list[i];
      if( i < length-1)
        dash_string += " ";
    }
    // The offset is appended right after the closing bracket. PostScript splits the bracket from
    // the number, so no space is needed.
    dash_string += "]" + offset;
  }
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( dash_string + " sd" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_offset = offset;
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_length = length;
  // The copy goes into the existing cached array, so that array must hold at least length entries.
  for( i=0;  i < length;  i++ )
     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_list[i] = dash_list[i];
}

/// <summary>
/// Writes setrgbcolor through the sr procedure with three decimals, for example 1.000 0.500 0.000
/// sr, and copies the color into the top entry's cache.
/// </summary>
[DebuggerHidden]
static internal void PSSetColor( WelvirioObject ps_stream, WelvirioPoint color )
{
  // Skips output when the RGB components equal the cached color. The components are written as
  // 0..1 values to setrgbcolor.
  if( ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.x == color.x &&
      ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.y == color.y &&
      ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.z == color.z )
     return;

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write(
              WelvirioUtil.printf_std( "%.3f ", color.x ) +
              WelvirioUtil.printf_std( "%.3f ", color.y ) +
              WelvirioUtil.printf_std( "%.3f ", color.z ) );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "sr" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.CopyFrom( color );
}

/// <summary>
/// Selects a PostScript font by name and point size. The operator form depends on ps_level to match
/// the procedure PSCreate defined.
/// </summary>
[DebuggerHidden]
static internal void PSSetFont( WelvirioObject ps_stream, String full_name, String font_name, int size )
{
  // A missing name is reported and replaced with Courier-Bold, so output always names a font.
  if( font_name == null || font_name.Length == 0 )
  {
    WelvirioGlobal.ErrorHandler( "Invalid PS font.", ( int ) WelvirioError.INVALID_VALUE, null );
    font_name = "Courier-Bold";
  }
  // A size of zero or less is reported and replaced with 12.
  if( size <= 0 )
  {
    WelvirioGlobal.ErrorHandler( "Invalid PS font size.", ( int ) WelvirioError.INVALID_VALUE, null );
    size = 12;
  }

  // C# string == compares contents, so the same name passed as a different string instance still
  // hits the cache.
  if( ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_name == font_name &&
      ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_size == size )
  return;

  // Must match the procedure the prolog defined for the same ps_level: slf for level 2 and above,
  // sf otherwise. The arguments are in a different order for each.
  if( ( ( WelvirioDDataValue ) WelvirioGlobal.ps_level ).value >= 2.0 )
  {
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/" + font_name + " " +
                          size.ToString( CultureInfo.InvariantCulture ) + " slf" );
  }
  else
  {
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( size.ToString( CultureInfo.InvariantCulture ) + " /" + font_name + " sf" );
  }
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_name = font_name;
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_size = size;
}

/// <summary>
/// Fills rval with scale factors and offsets that map a window of window_width by window_height
/// units into the print area of the page. The print area's position and size arrive in rval as
/// fractions of the page and leave as page units.
/// </summary>
[DebuggerHidden]
static internal void PSMapPage( int window_width, int window_height, int page_width, int page_height,
                        WelvirioPSPageInfo rval )
{
  // parameter PSPageInfo is changed
  // parameter PSPageInfo.print* is used

  double  rx;
  // Factor by which x_scale must be divided when the target area is relatively wider than the
  // window.
  double  ry;
  // Page width over page height.
  double  aspect1;
  // Print-area fraction width over fraction height.
  double  aspect2;
  // Aspect of the real print area in page units, the product of the two ratios above.
  double  aspect_ratio;
  // Window width over height, compared with aspect_ratio to pick which scale to shrink.
  double  window_aspect;

  // A zero window size is raised to 1 to avoid dividing by zero.
  if( window_width == 0 )
     window_width = 1;

  // Also keeps window_aspect below finite.
  if( window_height == 0 )
     window_height = 1;

  // Page units per window unit across. For example, page_width=612 with print_width=1 and
  // window_width=800 give 0.765.
  rval.x_scale = ( page_width * rval.print_width ) / window_width;
  // Page units per window unit down. For example, 792 and 600 give 1.32.
  rval.y_scale = ( page_height * rval.print_height ) / window_height;

  // When stretching is off, the larger of the two scales is reduced so both axes use the same
  // factor and circles stay round.
  if( WelvirioGlobal.ps_stretch == false )
  {
    // Cast to double so integer page sizes do not truncate the ratio.
    aspect1 = ( double ) page_width / ( double ) page_height;
    aspect2 = rval.print_width / rval.print_height;
    aspect_ratio = ( aspect1 * aspect2 );
    window_aspect = ( double ) window_width / ( double ) window_height;

    // Example: window 800x600 on a 612x792 page with fractions 1,1 gives scales 0.765 and 1.32.
    // The target aspect 0.773 is below the window's 1.333, so y_scale becomes 1.32*0.5795 = 0.765.
    if( aspect_ratio > window_aspect )
    {
       // For example, a 400x800 window on a 612x792 page has aspect 0.5 < 0.773, so rx=1.545 and
       // x_scale drops from 1.53 to 0.99, equal to y_scale.
       rx = aspect_ratio / window_aspect;
       rval.x_scale /= rx;
    }
    else if( aspect_ratio < window_aspect )
    {
       // ry is below 1 here, so multiplying shrinks y_scale to match x_scale.
       ry = aspect_ratio / window_aspect;
       rval.y_scale *= ry;
    }
  }
  // From here on the print fields are in page units rather than fractions.
  rval.print_width  *= page_width;
  rval.print_height *= page_height;
  rval.print_x      *= page_width;
  // print_x and print_y are converted the same way and used by the caller's translate.
  rval.print_y      *= page_height;

  // Centers the drawing in the print area. In the example above, delta_x = 0 and delta_y =
  // (792-459)/2 = 166.5.
  rval.delta_x = ( rval.print_width - rval.x_scale * window_width ) / 2.0;
  // Half the unused height, so the drawing sits vertically centered in the print area.
  rval.delta_y = ( rval.print_height - rval.y_scale * window_height ) / 2.0;
}

// Generate EPS code for initial coordinate transformation:
// Map on a page
[DebuggerHidden]
static internal void PSMapPrimaryWindowToPage( WelvirioObject ps_stream, int window_width, int window_height,
   int border_width, WelvirioPoint fill_color,
   WelvirioPoint border_color, int page_width, int page_height,
   double print_x, double print_y,
   double print_width, double print_height )
{
  // Filled from PSMapPage; written into the scale command below.
  double  x_scale = 0.0;
  double  y_scale = 0.0;
  double  delta_x = 0.0;
  double  delta_y = 0.0;
  // Used only to swap page width and height in landscape mode.
  int    temp;

  // Turns the page a quarter turn and shifts it back into view. Width and height are then swapped
  // so the rest of the mapping works in landscape terms.
  if( WelvirioGlobal.ps_portrait == false )          // landscape
  {  // transform into landscape representation
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "90 rotate" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "0 " + ( -page_width ).ToString( CultureInfo.InvariantCulture ) + " translate" );
    // After the swap, PSMapPage sees the page as wider than tall.
    temp = page_width;
    page_width = page_height;
    page_height = temp;
  }

  // The four trailing zeros are the scales and offsets PSMapPage computes.
  WelvirioPSPageInfo  PSPageInfo = new WelvirioPSPageInfo( print_x, print_y,
                                         print_width, print_height,
                                         0.0, 0.0, 0.0, 0.0 );
  // Changes the fields of PSPageInfo in place.
  PSMapPage( window_width, window_height, page_width, page_height, PSPageInfo );

  print_x           = PSPageInfo.print_x;
  print_y           = PSPageInfo.print_y;
  print_width       = PSPageInfo.print_width;
  print_height      = PSPageInfo.print_height;
  x_scale           = PSPageInfo.x_scale;
  y_scale           = PSPageInfo.y_scale;
  delta_x           = PSPageInfo.delta_x;
  // The translate that follows places the origin at the top of the print area, at page_height - 1
  // - (print_y + delta_y), because Y is negated for all later drawing.
  delta_y           = PSPageInfo.delta_y;

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( ( ( double )print_x + delta_x ).ToString( CultureInfo.InvariantCulture )
                    + " " + ( page_height - 1 - ( print_y + delta_y ) ).ToString( CultureInfo.InvariantCulture ) + " translate" );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine(
                     ( ( double )x_scale ).ToString( CultureInfo.InvariantCulture ) + " " +
                     ( ( double )y_scale ).ToString( CultureInfo.InvariantCulture ) + " scale" );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%EndSetup" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine();

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%Page: main 1" );

  // This push is undone by the PSPop in PSUnmapPrimaryWindow.
  PSPush( ps_stream, 0, 0 );

  // Paints the window background and border inside its own push, so it leaves the stack depth
  // unchanged.
  PSDrawWindow( ps_stream, window_width, window_height, border_width, fill_color, border_color );
  // Clips all later drawing to the inside of the border. For example, width 800 with border 2
  // clips x from 2 to 798.
  PSSetClipping( ps_stream, border_width, border_width,
                       window_width - border_width, window_height - border_width );
}

/// <summary>
/// Ends the page opened by PSMapPrimaryWindowToPage. It must be called once the drawing is done and
/// before PSDestroy.
/// </summary>
[DebuggerHidden]
static internal void PSUnmapPrimaryWindow( WelvirioObject ps_stream )
{
  // Pops the entry pushed in PSMapPrimaryWindowToPage, so the stack is back to the single entry
  // PSDestroy checks for.
  PSPop( ps_stream );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "showpage" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%Trailer" );
}

/// <summary>
/// Draws a nested window at (x, y) relative to the current origin, then clips to its inside. Every
/// call needs a matching PSUnmapSecondaryWindow so the push and its clip are undone.
/// </summary>
[DebuggerHidden]
static internal void PSMapSecondaryWindow( WelvirioObject ps_stream, int x, int y, int width,
   int height, int border_width, WelvirioPoint fill_color, WelvirioPoint border_color
   )
{
  // The offset is pushed with negated Y because all drawing negates Y. Pair this with
  // PSUnmapSecondaryWindow.
  PSPush( ps_stream, x, -y ); // secondary windows are opposite the Y direction

  // Drawn after the translate, so the window's own corner is at the new origin.
  PSDrawWindow( ps_stream, width, height, border_width, fill_color, border_color );
  // This clip is undone by the grestore in PSUnmapSecondaryWindow.
  PSSetClipping( ps_stream, border_width, border_width,
                       width - border_width, height - border_width );
}

/// <summary>
/// Undoes PSMapSecondaryWindow: translates back, drops the stack entry and writes grestore.
/// </summary>
[DebuggerHidden]
static internal void PSUnmapSecondaryWindow( WelvirioObject ps_stream )
{
  // Also ends the clip set by PSMapSecondaryWindow.
  PSPop( ps_stream );
}

/// <summary>
/// Fills the window rectangle with fill_color and strokes its border in border_color, all inside a
/// push and pop so the width, dash and color changes do not outlast the call.
/// </summary>
[DebuggerHidden]
static internal void PSDrawWindow( WelvirioObject ps_stream, int width, int height,
   int border_width, WelvirioPoint fill_color, WelvirioPoint border_color )
{
  int x, y;
  int fx, fy, fwidth, fheight;

  // A zero translation: this pair only brackets the state changes with gsave and grestore.
  PSPush( ps_stream, 0, 0 );

  // A stroke is centered on its path, so insetting by half the border keeps the whole border
  // inside the window. For example, width 100 and border 4 give x=2 and fwidth=96, and the 4-unit
  // stroke then covers 0 to 100.
  x = border_width / 2;
  y = border_width / 2;
  fx = x;
  fy = y;
  fwidth = width  - border_width;
  fheight = height - border_width;

  // Miter joins give square outer corners on the border.
  PSSetLineJoin( ps_stream, ( int ) XDraw.MITER_JOIN );
  PSSetColor( ps_stream, fill_color );
  // The fill covers the area up to the border's centerline; the border stroke then paints over its
  // outer half.
  PSDrawFillRectD( ps_stream, fx, fy, fwidth, fheight, XDraw.FILL );

  // A zero border is neither set as width nor stroked.
  if( border_width != 0 )
  {
    // Also picks the cap through PSSetLineWidth, although PSDrawFillRectD sets its own projecting
    // cap for the rectangle.
    PSSetLineWidth( ps_stream, border_width );
    // Forces a solid border whatever dash was active.
    PSSetDashes( ps_stream, null, 0, 0 );
    PSSetColor( ps_stream, border_color );
    PSDrawFillRectD( ps_stream, fx, fy, fwidth, fheight, XDraw.DRAW );
  }
  // Writes grestore, so the caller's width, dash, join and color come back in the PostScript
  // output and in the cache.
  PSPop( ps_stream );
}

/// <summary>
/// Creates the output file and returns the stream stack with one entry, or null when the file
/// cannot be opened. The header, prolog and setup defaults are written before returning, so drawing
/// can begin right after PSMapPrimaryWindowToPage.
/// </summary>
[DebuggerHidden]
static internal WelvirioObject PSCreate( String file_name )
{
  WelvirioObject    ps_stream;
  StreamWriter  file;
  FileStream    ps_file_stream;
  Encoding  ascii_encoding;

  try
  {
    // FileMode.Create replaces any existing file of the same name.
    ps_file_stream = new FileStream( file_name, FileMode.Create );
  }
  catch( IOException )
  {
    // The open failure is reported, and the caller gets null instead of a stream.
    WelvirioGlobal.ErrorHandler( "Can't open file <" + file_name + "> for writing.", ( int ) WelvirioError.INVALID_VALUE, null);
    return null;
  }

  // A UTF-8 default gets an encoder without a byte order mark, so the file begins exactly with
  // "%!PS".
  if( Encoding.Default is System.Text.UTF8Encoding )
  {
     // No character is > 127. UTF8 will not be used if the following flag is false.
     ascii_encoding = new System.Text.UTF8Encoding( false );
  }
  else
     ascii_encoding = Encoding.Default;

  // All output goes through this writer, which PSDestroy closes.
  file = new StreamWriter( ps_file_stream, ascii_encoding );

  if( file == null )
     return null;

  // The stack's first entry is the base state that PSPush copies from and PSDestroy expects to be
  // the only one left.
  ps_stream = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );
  ( ( WelvirioContainer )ps_stream ).Add( new WelvirioPSStreamData(), 0, 0, null, null );

  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file = file;

  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).ps_exception_handler =
     new UnhandledExceptionEventHandler( PSExceptionHandler );
  // Kept in the entry so PSDestroy can remove the same delegate instance.
  AppDomain.CurrentDomain.UnhandledException += ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).ps_exception_handler;

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%!PS-Adobe-2.0 EPSF-2.0" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%Creator: Lumen Charts" );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%BoundingBox: 0 0 612 792" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%Orientation: Portrait" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%Pages: 1" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%EndComments" );
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine();

  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_width  = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_cap    = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_join   = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_offset = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_length = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.x = -1.0;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.y = -1.0;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.z = -1.0;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_name = null;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_size = -1;

  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).translate_x = 0;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).translate_y = 0;

  // The short procedure names are defined only when ps_debug is false. All drawing calls depend on
  // them.
  if( WelvirioGlobal.ps_debug == false )
  {
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%BeginProlog" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/dp { newpath moveto {lineto} repeat stroke } def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/fp { newpath moveto {lineto} repeat fill } def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/cp { newpath moveto {lineto} repeat clip } def" );


    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/dl { { newpath moveto lineto stroke } repeat } def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/da { newpath arc stroke } def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/fa { newpath arc fill } def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/ca { newpath arc clip } def" );

    // The font procedure must match the form PSSetFont writes for the same ps_level.
    if( ( ( WelvirioDDataValue ) WelvirioGlobal.ps_level ).value >= 2.0 )
    {
      (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/slf {selectfont} def" );
    }
    else
    {
      (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/sf  { findfont exch scalefont setfont } def" );
    }

    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/sr {setrgbcolor} def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/sg {setgray} def" );

    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/sd {setdash} def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/sw {setlinewidth} def" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%EndProlog" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine();
  }
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "%%BeginSetup" );

  // Setup defaults, written after the cache sentinels so each one is actually emitted.
  PSSetLineWidth( ps_stream, 1 );
  // Round joins are the default until PSDrawWindow or a caller sets another join.
  PSSetLineJoin( ps_stream, ( int ) XDraw.ROUND_JOIN );

  // Writes "[] 0 sd" because the cached length is still -1.
  PSSetDashes( ps_stream, null, 0, 0 );

  // A temporary black point, used only to seed the color cache.
  WelvirioPoint init_color = ( WelvirioPoint ) WelvirioUtil.NewPointValue( 0.0, 0.0, 0.0 );
  // Writes "0.000 0.000 0.000 sr" because the cached color is still -1.
  PSSetColor( ps_stream, init_color );
  if( init_color != null )
  {
    // Handed back to the object cache after PSSetColor has copied its values.
    WelvirioUtil.FreeCacheObject( init_color, 3 );
    init_color = null;
  }

  // full_name is passed as null here.
  PSSetFont( ps_stream, null, "Times-Roman", 15 );

  // The stream now holds one entry, and its setup section stays open until
  // PSMapPrimaryWindowToPage writes %%EndSetup.
  return ps_stream;
}

/// <summary>
/// Closes the file and removes the unhandled-exception handler. It reports an error when the stack
/// depth is not 1, which means a push was left without its pop.
/// </summary>
[DebuggerHidden]
static internal bool PSDestroy( WelvirioObject ps_stream )
{
  bool     rval = true;

  // Depth 1 means every PSPush since PSCreate has had its PSPop.
  if( ( ( WelvirioDynArray )ps_stream ).size != 1 )
     WelvirioGlobal.ErrorHandler( "Invalid stream depth.", ( int ) WelvirioError.INVALID_GL_SET, null );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Close();

  // Removing the handler ends the ErrorHandler report for later unhandled exceptions in the
  // AppDomain.
  AppDomain.CurrentDomain.UnhandledException -= ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).ps_exception_handler;

  ps_stream = null;

  return rval;
}

/// <summary>
/// Registered on the AppDomain by PSCreate while the stream is open. Any unhandled exception in
/// that time is reported as a PostScript write error.
/// </summary>
static private void PSExceptionHandler( object sender, UnhandledExceptionEventArgs e )
{
  // Only reports the error; the event cannot stop the process from ending.
  WelvirioGlobal.ErrorHandler( "Error writing PostScript file.", ( int )WelvirioError.INVALID_VALUE, null );
}

/// <summary>
/// Stores the viewport on the top entry only, so it is dropped by the next PSPop of that entry.
/// </summary>
[DebuggerHidden]
static internal void PSSetViewport( WelvirioObject   ps_stream, WelvirioObject viewport )
{
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).viewport = viewport;
}

/// <summary>
/// Writes gsave and adds a new top entry copied from the one below, then applies the translation
/// (x, y) and records it for PSPop.
/// </summary>
[DebuggerHidden]
static internal void PSPush(  WelvirioObject   ps_stream, int x, int y )
{

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "gsave" );

// Copy the previous stream data:

  ( ( WelvirioContainer )ps_stream ).Add( new WelvirioPSStreamData(), 0, 0, null, null );
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).CopyFrom(
                   ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-2 ] );



// Apply current translation:

  if( x != 0 || y != 0 )
  {
     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( x.ToString( CultureInfo.InvariantCulture ) + " " + y.ToString( CultureInfo.InvariantCulture ) +
                       " translate" );
  }

  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).translate_x = x;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).translate_y = y;

}

/// <summary>
/// Undoes the top entry's translation, removes that entry and writes grestore, so the cache falls
/// back to the state from before the matching PSPush.
/// </summary>
[DebuggerHidden]
static internal void PSPop( WelvirioObject   ps_stream )
{
  // The translation recorded by the matching PSPush.
  int dx, dy;

// Take into account current translation:

  dx = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).translate_x;
  // For example, a secondary window at y=50 was pushed with -50, so the pop writes "... 50
  // translate".
  dy = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).translate_y;

  // Zero translations wrote nothing at push time and write nothing here.
  if( dx != 0 || dy != 0 )
  {
     (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( ( -dx ).ToString( CultureInfo.InvariantCulture ) + " " +
                       ( -dy ).ToString( CultureInfo.InvariantCulture ) +
                       " translate" );
  }

// Delete the previous stream data:

  ( ( WelvirioContainer )ps_stream ).Delete( 0, 0, null, false, null, null );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "grestore" );
}

/// <summary>
/// Returns true when the two dash settings differ in length, offset or any entry. The lists are
/// read only up to the shared length.
/// </summary>
static bool    PSDashesDifferent( float[]  dash_list_1, int  length1, int  offset1,
                                  float[]  dash_list_2, int  length2, int  offset2 )
{
  // A length of -1, the sentinel, never equals a real length, so the loop never indexes with it.
  if( length1 != length2 || offset1 != offset2 )
     return true;

  // Both lists must hold at least length1 entries by this point.
  for( int i = 0;  i < length1;  i++ )
     if( dash_list_1[i] != dash_list_2[i] )
         return true;

  // Equal settings let PSSetDashes skip the write.
  return false;
}

/// <summary>
/// Writes an RGB bitmap as hex image data with its top-left corner at (x_coord, y_coord). For
/// PostScript level 3 and above, a transparent color is emitted as a MaskColor so those pixels are
/// not painted.
/// </summary>
[DebuggerHidden]
static internal void PSDrawPixmap( WelvirioObject ps_stream, WelvirioObject image_obj, System.Drawing.Bitmap image_pixmap,
                           int width, int height, double x_coord, double y_coord )
{
  // i is the row, j the column, and k the count of hex characters on the current output line.
  int i, j, k, l, red, green, blue, alpha;
  Color color;
  bool    transparency = false;
  int     t_red = 0;
  int     t_green = 0;
  // The mask color defaults to 0, 0, 0 and is written only when transparency is true.
  int     t_blue = 0;
  // Type 4 images with MaskColor need language level 3, so lower levels always use colorimage.
  bool    new_transp = ((( WelvirioDDataValue )WelvirioGlobal.ps_level ).value >= 3.0);
  
  // An image object takes priority over the width, height and bitmap arguments.
  if( image_obj != null )
  {
    width  = ( ( WelvirioImage )image_obj ).width;
    height = ( ( WelvirioImage )image_obj ).height;

    image_pixmap  = ( ( WelvirioImage )image_obj ).pixmap;
  }

  if( image_obj != null )
  {
    if( new_transp == true )
    {
      // A three-value point from the object cache, returned at the end of this block.
      WelvirioPoint transp_color = ( WelvirioPoint ) WelvirioUtil.GetCacheObject( 3 );
      // Fills transp_color and returns true when the image has a transparent color.
      transparency = WelvirioXImage.imGetTransparentColor( image_obj, transp_color );
      if( transparency == true )
      {
        t_red = ( int ) transp_color.x;
        t_green = ( int ) transp_color.y;
        t_blue = ( int ) transp_color.z;
      }
      else // get Original image transparency
      {
        // Used when the image itself has no transparent color set. The color then comes from the
        // image that real_image points to.
        WelvirioPoint color_transp = ((WelvirioImage)((WelvirioImage)image_obj).real_image).transparent_color;
        // A null transparent color leaves transparency false, so the plain colorimage form is
        // used.
        if( color_transp != null )
        {
          transparency = true;
          t_red = (int) color_transp.x;
          t_green = (int) color_transp.y;
          t_blue = (int)color_transp.z;
        }
      }
      // Frees the cached point on both branches.
      if( transp_color != null )
      {
        WelvirioUtil.FreeCacheObject( transp_color, 3 );
        transp_color = null;
      }
    }
  }

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "gsave" );

  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/picstr " + ( width * 3 ) +" string def" );


  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( x_coord.ToString( CultureInfo.InvariantCulture ) +" "+
                    ( -(y_coord + height) ).ToString( CultureInfo.InvariantCulture ) +" translate" );
    
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( width +" "+ height +" scale" );

  // Plain path: 8 bits per component and 3 components, read one row of width*3 bytes at a time
  // into picstr. The matrix [w 0 0 -h 0 h] makes the first row the top of the image.
  if( transparency == false )
  {
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( width +" "+ height +" "+ 8 );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "["+ width +" 0 0 "+ (-height) +" 0 "+ height + "]" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "{currentfile picstr readhexstring pop}" );

    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "false 3 colorimage" );
  }
  else
  {
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/DeviceRGB setcolorspace\n" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "<<" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/ImageType 4" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/Width "+ width );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/Height "+ height );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/BitsPerComponent 8" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/Decode [0 1 0 1 0 1]" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/ImageMatrix ["+ width +" 0 0 "+ (-height) +" 0 "+ height + "]");
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/DataSource {currentfile picstr readhexstring pop}" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "/MaskColor ["+ t_red +" "+ t_green +" "+ t_blue +" ]" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( ">>" );
    (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "image" ); 
  }
  // The line counter runs across rows, so line breaks do not have to fall at row ends.
  k = 0;
  // Rows from top to bottom, matching the flipped image matrix above.
  for( i = 0; i < height; i++ )
  {
    for( j = 0; j < width; j++ )
    {
      // GetPixel takes the column first, then the row.
      color=image_pixmap.GetPixel(j,i);
      red = color.R;
      green = color.G;
      blue = color.B;
      // Alpha is used only to swap fully transparent pixels to the mask color.
      alpha = color.A;

      // Fully transparent pixels are painted in the mask color so MaskColor hides them.
      if( transparency == true && alpha == 0 )
      { red = t_red; green = t_green; blue = t_blue; }

      (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write( "" +
                      ( red/16 < 10 ? ( char )( '0' + red/16 ) : ( char )( 'a' + red/16 - 10 ) ) + 
                      ( red%16 < 10 ? ( char )( '0' + red%16 ) : ( char )( 'a' + red%16 - 10 ) ) + 
                      ( green/16 < 10 ? ( char )( '0' + green/16 ) : ( char )( 'a' + green/16 - 10 ) ) + 
                      ( green%16 < 10 ? ( char )( '0' + green%16 ) : ( char )( 'a' + green%16 - 10 ) ) + 
                      ( blue/16 < 10 ? ( char )( '0' + blue/16 ) : ( char )( 'a' + blue/16 - 10 ) ) + 
                      ( blue%16 < 10 ? ( char )( '0' + blue%16 ) : ( char )( 'a' + blue%16 - 10 ) ) );
           // A line break is added after the pixel that reaches 70 characters. Six characters per
           // pixel means lines of 72 hex digits.
           k += 6;
           // For example, after 12 pixels k reaches 72, a line break is written and k starts again
           // at 0.
           if (k >= 70)
           {
               // readhexstring skips the newlines, so the breaks only shorten the lines.
               k = 0;
                   ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine();
           }
    }
  }
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine();
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "grestore" );
}

/// <summary>
/// Writes gsave and copies the cached color and font into the static saved_* fields for PSRestore.
/// The stack depth does not change.
/// </summary>
[DebuggerHidden]
static internal void PSSave(  WelvirioObject  ps_stream )
{
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "gsave" );

  // Only color and font are saved; PSRestore resets the line settings instead of saving them.
  saved_red        = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.x;
  saved_green      = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.y;
  saved_blue       = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.z;
  saved_font_size  = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_size;
  // Saved as a reference, so PSRestore puts the same name back.
  saved_font_name  = ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_name;
}


/// <summary>
/// Writes grestore and restores the cached color and font from the PSSave fields. The width, cap,
/// join and dash caches are set to -1, so the next setter of each writes its value again.
/// </summary>
[DebuggerHidden]
static internal void PSRestore(  WelvirioObject  ps_stream )
{
  (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "grestore" );

  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.x     = saved_red;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.y     = saved_green;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).color.z     = saved_blue;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_size = saved_font_size;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).font_name = saved_font_name;
  // Cleared so the saved name is held only between a PSSave and its PSRestore.
  saved_font_name = null;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_width  = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_cap    = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).line_join   = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_offset = -1;
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).dash_length = -1;
}

/// <summary>
/// Writes the points of x_point_array, Y negated, as a path for dp, fp or cp. Drawing is not closed
/// back to the first point; filling and clipping close it on their own.
/// </summary>
[DebuggerHidden]
static internal void PSDrawFillPolygon( WelvirioObject ps_stream, PointF[] x_point_array,
                                        int[] y_point_array, int npoints, int mode )
{
  // i walks the points from the last down to index 1, and j counts them for line breaks.
  int i, j;

  // A path needs at least one lineto, so fewer than two points write nothing.
  if( npoints < 2 )
     return;

  // For example, npoints=3 writes p2 and p1, then "2 p0", so the procedure moves to p0 and draws
  // lines to p1 and then p2.
  for( i = npoints-1,  j=1;  i > 0; i--, j++ )
  {
     ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write( x_point_array[ i ].X.ToString( CultureInfo.InvariantCulture ) + " " +
                       ( -x_point_array[ i ].Y ).ToString( CultureInfo.InvariantCulture ) + " " );
     // A line break after every fourth point, but not before the final point.
     if( j % 4 == 0 && i != 1 )
     {
         (( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine();
     }
  }
  ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.Write( ( npoints - 1 ) + " " + x_point_array[ 0 ].X.ToString( CultureInfo.InvariantCulture ) + " " +
                       ( -x_point_array[ 0 ].Y ).ToString( CultureInfo.InvariantCulture ) + " " );

  // The count and first point were written last, so they are on top of the PostScript stack for
  // moveto and repeat.
  switch( mode )
  {
     // dp strokes the open polyline through the points in order.
     case  XDraw.DRAW:
        ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "dp" );
        break;
     // fp fills the polygon, with fill closing it from the last point back to p0.
     case  XDraw.FILL:
        ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "fp" );
        break;
     // cp makes the polygon the clip, intersected with the current clip.
     case  XDraw.CLIP:
        ( ( WelvirioPSStreamData )( ( WelvirioDynArray )ps_stream ).array[ ( ( WelvirioDynArray )ps_stream ).size-1 ] ).file.WriteLine( "cp" );
        break;
     // An unknown mode is reported through ErrorHandler and the written points stay on the operand
     // stack.
     default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
         ( int ) WelvirioError.INVALID_GL_SET, null );
        break;
  }
}

}  // WelvirioPostScript
}  // namespace MiveMex
