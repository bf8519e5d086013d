/*
 * Holds every setting of a chart axis as a child data point and turns those settings into drawn
 * ticks, tick labels and an axis label. Construction, cloning and stream loading each fill the
 * child fields and then call axInit. SendMessage routes framework messages to reset, setup,
 * change, read/write, traversal and draw handlers. axHISetup creates the label cache; axDISetup
 * rebuilds the bounding box and calls axDICreate to cache screen positions and pixels per unit,
 * which axDraw and axPositionToValue then read. axChange sets the flags that decide how much the
 * next display setup redoes.
 */
using System;
using System.Diagnostics;

namespace MiveMex {

/// <summary>
/// WelvirioAxis keeps every axis setting as a child data point so that the settings can be cloned,
/// saved, loaded and traversed together. It also caches screen-space values computed during display
/// setup for use by drawing and position lookup.
/// </summary>
public class WelvirioAxis: WelvirioDrawable, WelvirioInterface {
  /// <summary>
  /// Axis type as a number; most switches below choose their behavior from its integer value, and a
  /// change of it resets formats, start time and tick intervals in axChange.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject axis_type_obj;
  /// <summary>
  /// Numeric direction code. Bit value 8 makes the axis vertical and bit value 1 chooses the side
  /// ticks grow toward. Codes 2, 3, 10 and 11 place the axis at the midpoint between the end
  /// points, and 4, 5, 12 and 13 place it at the larger coordinate.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject direction;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject inversed_obj;
  /// <summary>
  /// Bit set read by GXaxDrawTicks: 1 draws a line along the axis base, 4 and 8 draw lines along
  /// the minor and major tick ends, and 2 draws end caps with an optional filled rectangle between
  /// them.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject draw_outline;
  /// <summary>
  /// When nonzero, the first major tick is snapped to a multiple of the major interval instead of
  /// starting at the axis start value.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject round_pos;
  /// <summary>
  /// Read only when round_pos is set; it adds GetLeapDaysSecs to the snapped first tick, which is
  /// nonzero only for types 3 and 10.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject fix_leap_years;

  /// <summary>
  /// Start value of the visible range for the numbered axis types; the default branch of the type
  /// switches uses low_d or high_d instead.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject start;
  /// <summary>
  /// Visible span in axis units for types 3 through 7; axDICreate derives pix_per_unit from it.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject length;
  /// <summary>
  /// Range ends used by axis types that fall into the default branch of axDICreate; a high below
  /// low sets inversed_range_flag.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject low;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject high;
  /// <summary>
  /// Fractions of the axis length, each clamped to at least 0, that axDICreate trims from the low
  /// and high ends; a sum of 1 or more leaves no ticks.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject low_offset;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject high_offset;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject range_lock;
  /// <summary>
  /// Pixels per unit for ruler types, and the divisor GOaxGetTickInterval uses to pick default tick
  /// spacing.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject ruler_scale;
  /// <summary>
  /// Reference time subtracted from start for types 4 and 11, so their tick values are relative to
  /// it.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject rel_start;

  /// <summary>
  /// Axis end points in screen coordinates; the constructor sets them to (-500,-500) and (500,500).
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject point1_obj;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject point2_obj;
  /// <summary>
  /// Line attributes shared by ticks and outline: visibility, width, fill type and anti-aliasing.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject tick_obj;
  /// <summary>
  /// One text object reused for every tick label; DrawText rewrites its text and points for each
  /// label.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject tick_label_obj;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject axis_label_obj;
  /// <summary>
  /// Packed position for the axis label. The low nibble picks x: 1 is the smaller edge minus the
  /// offset, 2 the larger edge plus it, anything else the center. The high nibble picks y: 0 is the
  /// center, 2 the larger edge plus the offset, and 1 or anything else the smaller edge minus it.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject axis_label_position;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject axis_label_offset;

  /// <summary>
  /// Gap in pixels between the major tick end and the tick labels; GXaxDrawTicks negates it when
  /// major ticks have a negative length.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject label_offset;
  /// <summary>
  /// Label box size for label types 2 and 4. The width is this factor times the major spacing in
  /// pixels (0.8 by default); the height is in pixels.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject label_width;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject label_height;
  /// <summary>
  /// Signed tick lengths in pixels. The sign chooses the side of the axis base, and a magnitude
  /// below 1 hides that kind of tick.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject minor_tick_length;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject major_tick_length;

  /// <summary>
  /// Cache of WelvirioLabelData entries, one for each tick label inside the limits, indexed in
  /// drawing order; it is created in axHISetup.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject label_array;

  /// <summary>
  /// Tick spacing in axis units. A negative value -n means the range split into n parts for major
  /// ticks, or the major interval split into n parts for minor ticks.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject major_tick_interval;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject minor_tick_interval;
  /// <summary>
  /// Shift added to tick values; before use it is brought into the range from 0 up to, but not
  /// including, the major interval.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject major_tick_offset;

  /// <summary>
  /// printf-style format for numeric tick labels.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject label_format;
  /// <summary>
  /// Percent-code time format; it is converted to a .NET format and cached in parsed_format.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject time_format;
  /// <summary>
  /// printf-style suffix that formats the millisecond part of time labels; an empty value adds
  /// nothing.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject ms_format;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioObject tooltip_format;

  /// <summary>
  /// Optional callback that axGetLabelString consults first; a null result falls back to the format
  /// strings.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioLabelFormatter label_func;

  /// <summary>
  /// Range ends after the low and high offsets are applied in axDICreate; only default-branch axis
  /// types set them.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double low_d;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double high_d;

  /// <summary>
  /// Screen coordinate of the axis base across the axis, x for vertical axes and y for horizontal
  /// ones; ticks start here.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double scr_start_aux_d;
  /// <summary>
  /// Pixel range along the axis, start not above end, with length end - start + 1, never below 1.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double scr_start_d;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double scr_end_d;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double scr_length_d;

  /// <summary>
  /// Half of pix_per_unit for types 2, 6, 9 and 13, otherwise 0; it shifts ticks and position
  /// lookups by half a unit.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double pix_center;

  /// <summary>
  /// Pixels per axis unit; a value of 0 disables drawing and position lookup.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double pix_per_unit;
  /// <summary>
  /// Major tick spacing in axis units, after a negative count has been resolved.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double major_interval;

  /// <summary>
  /// Copy of bbox taken after tick labels are set up; GXaxDrawAxisLabel places the axis label
  /// relative to it.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal WelvirioCube exclusive_box;
  /// <summary>
  /// Anchor and box size of the axis label, computed in a setup pass and reused when drawing.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double axis_label_x;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double axis_label_y;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double axis_label_width;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal double axis_label_height;

  /// <summary>
  /// Cached .NET form of time_format; it is set to null wherever the format may change, so it is
  /// rebuilt on next use.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal string parsed_format;
  
  /// <summary>
  /// Set through attribute 326. A nonzero value makes time types 4 and 11 start from the current
  /// time, and the value 2 forces the axis type back to 0.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal byte graph_use;

  /// <summary>
  /// Set by axChange and axHISetup; it makes the next axDISetup retraverse attributes and recompute
  /// the flags below.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool attr_change; 
  /// <summary>
  /// Set by the first change of start after a setup and cleared in axDISetup.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool start_change; 
  /// <summary>
  /// Effective inversion: the inversed attribute, combined by XOR with a high-below-low range for
  /// axis type 0.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool inversed_flag;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool inversed_range_flag;
  /// <summary>
  /// Derived from the axis type in axDISetup; on scroll axes label values step downward and
  /// pixel_pos is mirrored.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool scroll_axis_flag; 
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool ruler_flag;       
  /// <summary>
  /// Whether the last setup found the axis label visible with nonempty text; axDraw draws the label
  /// only then.
  /// </summary>
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool axis_label_drawn;
  [DebuggerBrowsable( DebuggerBrowsableState.Never )]
  internal bool include_axis_label_box;

  /// <summary>
  /// Builds every child setting with its default value. The order matters: axSetDefaultFormat reads
  /// axis_type_obj and writes the format points, and axInit reads axis_type_obj, rel_start, length
  /// and start.
  /// </summary>
  public WelvirioAxis( WelvirioAxisType axis_type ) {
    ob_type = 41;
    ob_group = 3;
    
    obCreate();

    // A zero axis type is replaced by VALUE_AXIS before it is stored.
    if( (int)axis_type == 0 )
      axis_type = WelvirioAxisType.VALUE_AXIS;

    point1_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
    ((WelvirioGDataValue)((WelvirioDataPoint)point1_obj).data_obj).value.x = -500.0;
    ((WelvirioGDataValue)((WelvirioDataPoint)point1_obj).data_obj).value.y = -500.0;

    point2_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
    ((WelvirioGDataValue)((WelvirioDataPoint)point2_obj).data_obj).value.x = 500.0;
    ((WelvirioGDataValue)((WelvirioDataPoint)point2_obj).data_obj).value.y = 500.0;

    direction = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)direction).data_obj).value = 5;

    axis_type_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value = (int)axis_type;

    inversed_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    // A ruler axis starts with outline bits 0xf, which draws all four outline kinds; other types
    // start with 1, the base line only.
    draw_outline = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)draw_outline).data_obj).value = axis_type == 
      WelvirioAxisType.RULER_AXIS ? 0xf : 1.0;

    round_pos = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)round_pos).data_obj).value = 1.0;

    fix_leap_years = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    start = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    length = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)length).data_obj).value = 100.0;

    low = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    high = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)high).data_obj).value = 100.0;

    ruler_scale = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)ruler_scale).data_obj).value = 1.0;

    rel_start = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    minor_tick_length = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)minor_tick_length).data_obj).value = 5.0;
    major_tick_length = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)major_tick_length).data_obj).value = 8.0;

    label_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)label_offset).data_obj).value = 2.0;
    axis_label_offset = new WelvirioGDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioGDataValue)((WelvirioDataPoint)axis_label_offset).data_obj).value.x = 5.0;
    ((WelvirioGDataValue)((WelvirioDataPoint)axis_label_offset).data_obj).value.y = 5.0;
    axis_label_position = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    label_width = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)label_width).data_obj).value = 0.8;
    label_height = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)label_height).data_obj).value = 100.0;

    // Default intervals depend on the type and on the ruler scale set just above;
    // GOaxGetTickInterval gives the values.
    major_tick_interval = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)major_tick_interval).data_obj).value = GOaxGetTickInterval
      ( (int)axis_type, ruler_scale, true );

    minor_tick_interval = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)minor_tick_interval).data_obj).value = GOaxGetTickInterval
      ( (int)axis_type, ruler_scale, false );

    major_tick_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    low_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    high_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    range_lock = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    label_format = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
    // creation_time true gives even unlisted axis types a default and sends no change message.
    axSetDefaultFormat( 108, true );

    time_format = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
    axSetDefaultFormat( 116, true );
    
    ms_format = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
    axSetDefaultFormat( 109, true );

    tooltip_format = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );

    tick_obj = new WelvirioLineAttr( WelvirioLineAttrType.LINE_AND_FILL );
    ((WelvirioLineAttr)tick_obj).anti_aliasing = 2;
    tick_label_obj = new WelvirioText( (string)null, WelvirioTextType.FIXED_TEXT );
    tick_label_obj.rotatable = 1;

    axis_label_obj = new WelvirioText( (string)null, WelvirioTextType.FIXED_TEXT );
    axis_label_obj.rotatable = 1;

    axInit();
  }

  [DebuggerHidden]
  internal void axInit() {
    // Called as neither a type change nor a reset, so only types with a fixed start, and types 4
    // and 11 with graph_use set, receive a start value here.
    axInitStartTime( false, false );
    
    ((WelvirioLineAttr)tick_obj).use_type = 4;

    var text_obj = tick_label_obj;
    ((WelvirioDataPoint)((WelvirioText)text_obj).text_data_obj).data_obj.draw_type = 3;
    ((WelvirioDataPoint)((WelvirioText)text_obj).anchoring_obj).data_obj.draw_type = 3;
    ((WelvirioText)text_obj).use_type = 1;

    text_obj = axis_label_obj;
    ((WelvirioDataPoint)((WelvirioText)text_obj).text_data_obj).data_obj.draw_type = 3;
    ((WelvirioText)text_obj).use_type = 3;
  }
  
  /// <summary>
  /// Copy constructor used by Clone. Each child setting is cloned with the same message and a null
  /// child stays null. label_func is assigned rather than cloned. Caches such as label_array,
  /// exclusive_box and the screen values keep their defaults until setup runs.
  /// </summary>
  WelvirioAxis( WelvirioObject orig_obj, WelvirioMessage msg ) {
    ob_type = 41;
    ob_group = 3;
    
    graph_use = ((WelvirioAxis)orig_obj).graph_use;
    direction = ((WelvirioAxis)orig_obj).direction == null ? null
      : ((WelvirioAxis)orig_obj).direction.obClone( msg );
    axis_type_obj = ((WelvirioAxis)orig_obj).axis_type_obj == null ? null
      : ((WelvirioAxis)orig_obj).axis_type_obj.obClone( msg );
    inversed_obj =
	     ((WelvirioAxis)orig_obj).inversed_obj == null ? null
	     : ((WelvirioAxis)orig_obj).inversed_obj.obClone( msg );
    draw_outline =
      ((WelvirioAxis)orig_obj).draw_outline == null ? null
      : ((WelvirioAxis)orig_obj).draw_outline.obClone( msg );
    round_pos =
      ((WelvirioAxis)orig_obj).round_pos == null ? null
      : ((WelvirioAxis)orig_obj).round_pos.obClone( msg );
    fix_leap_years =
      ((WelvirioAxis)orig_obj).fix_leap_years == null ? null
      : ((WelvirioAxis)orig_obj).fix_leap_years.obClone( msg );
    start =
	     ((WelvirioAxis)orig_obj).start == null ? null
	     : ((WelvirioAxis)orig_obj).start.obClone( msg );
    length =
      ((WelvirioAxis)orig_obj).length == null ? null
      : ((WelvirioAxis)orig_obj).length.obClone( msg );
    low =
	     ((WelvirioAxis)orig_obj).low == null ? null
	     : ((WelvirioAxis)orig_obj).low.obClone( msg );
    high =
	     ((WelvirioAxis)orig_obj).high == null ? null
	     : ((WelvirioAxis)orig_obj).high.obClone( msg );
    ruler_scale =
	     ((WelvirioAxis)orig_obj).ruler_scale == null ? null
	     : ((WelvirioAxis)orig_obj).ruler_scale.obClone( msg );
    rel_start =
	     ((WelvirioAxis)orig_obj).rel_start == null ? null
	     : ((WelvirioAxis)orig_obj).rel_start.obClone( msg );
    point1_obj =
	     ((WelvirioAxis)orig_obj).point1_obj == null ? null
	     : ((WelvirioAxis)orig_obj).point1_obj.obClone( msg );
    point2_obj =
	     ((WelvirioAxis)orig_obj).point2_obj == null ? null
	     : ((WelvirioAxis)orig_obj).point2_obj.obClone( msg );
    tick_obj =
	     ((WelvirioAxis)orig_obj).tick_obj == null ? null
	     : ((WelvirioAxis)orig_obj).tick_obj.obClone( msg );
    tick_label_obj =
	     ((WelvirioAxis)orig_obj).tick_label_obj == null ? null
	     : ((WelvirioAxis)orig_obj).tick_label_obj.obClone( msg );
    axis_label_obj =
	     ((WelvirioAxis)orig_obj).axis_label_obj == null ? null
	     : ((WelvirioAxis)orig_obj).axis_label_obj.obClone( msg );
    minor_tick_length =
	     ((WelvirioAxis)orig_obj).minor_tick_length == null ? null
	     : ((WelvirioAxis)orig_obj).minor_tick_length.obClone( msg );
    major_tick_length =
	     ((WelvirioAxis)orig_obj).major_tick_length == null ? null
	     : ((WelvirioAxis)orig_obj).major_tick_length.obClone( msg );
    label_offset =
      ((WelvirioAxis)orig_obj).label_offset == null ? null
      : ((WelvirioAxis)orig_obj).label_offset.obClone( msg );
    axis_label_offset =
      ((WelvirioAxis)orig_obj).axis_label_offset == null ? null
      : ((WelvirioAxis)orig_obj).axis_label_offset.obClone( msg );
    axis_label_position =
      ((WelvirioAxis)orig_obj).axis_label_position == null ? null
      : ((WelvirioAxis)orig_obj).axis_label_position.obClone( msg );
    label_width =
	     ((WelvirioAxis)orig_obj).label_width == null ? null
	     : ((WelvirioAxis)orig_obj).label_width.obClone( msg );
    label_height =
      ((WelvirioAxis)orig_obj).label_height == null ? null
      : ((WelvirioAxis)orig_obj).label_height.obClone( msg );
    major_tick_interval =
	     ((WelvirioAxis)orig_obj).major_tick_interval == null ? null
	     : ((WelvirioAxis)orig_obj).major_tick_interval.obClone( msg );
    minor_tick_interval =
	     ((WelvirioAxis)orig_obj).minor_tick_interval == null ? null
	     : ((WelvirioAxis)orig_obj).minor_tick_interval.obClone( msg );
    major_tick_offset =
	     ((WelvirioAxis)orig_obj).major_tick_offset == null ? null
	     : ((WelvirioAxis)orig_obj).major_tick_offset.obClone( msg );
    low_offset =
	     ((WelvirioAxis)orig_obj).low_offset == null ? null
	     : ((WelvirioAxis)orig_obj).low_offset.obClone( msg );
    high_offset =
	     ((WelvirioAxis)orig_obj).high_offset == null ? null
	     : ((WelvirioAxis)orig_obj).high_offset.obClone( msg );
    range_lock =
      ((WelvirioAxis)orig_obj).range_lock == null ? null
      : ((WelvirioAxis)orig_obj).range_lock.obClone( msg );
    label_format =
	     ((WelvirioAxis)orig_obj).label_format == null ? null
	     : ((WelvirioAxis)orig_obj).label_format.obClone( msg );
    time_format =
	     ((WelvirioAxis)orig_obj).time_format == null ? null
	     : ((WelvirioAxis)orig_obj).time_format.obClone( msg );
    ms_format =
      ((WelvirioAxis)orig_obj).ms_format == null ? null
      : ((WelvirioAxis)orig_obj).ms_format.obClone( msg );
    tooltip_format =
	     ((WelvirioAxis)orig_obj).tooltip_format == null ? null
	     : ((WelvirioAxis)orig_obj).tooltip_format.obClone( msg );
    label_func = ((WelvirioAxis)orig_obj).label_func;

    axInit();
  }

  public WelvirioObject Clone( WelvirioMessage msg ) {
    return new WelvirioAxis( this, msg );
  }

  [DebuggerHidden]
  internal WelvirioAxis( WelvirioMessage msg ) {
    ob_type = 41;
    ob_group = 3;
    
    axReadWrite( msg );
    axInit();
  }

  /// <summary>
  /// Writes the fields when the stream's io_mode is 36 and reads them otherwise. Reading and
  /// writing share this one sequence, so its order is the stream layout, and a new field must go in
  /// the same place for both directions.
  /// </summary>
  int axReadWrite( WelvirioMessage msg ) {
    WelvirioStream obStream = ((WelvirioSLMessage)msg).stream;

    if( obStream.io_mode == 36 )
      obStream.WriteByte( graph_use );
    else
      graph_use = obStream.ReadByte();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( direction );
    else 
      direction = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( axis_type_obj );
    else 
      axis_type_obj = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( point1_obj );
    else 
      point1_obj = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( point2_obj );
    else 
      point2_obj = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( inversed_obj );
    else 
      inversed_obj = obStream.ReadObject();
  
    if( obStream.io_mode == 36 )
      obStream.WriteObject( draw_outline );
    else 
      draw_outline = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( round_pos );
    else 
      round_pos = obStream.ReadObject();

    // A message of type 37 with a stream version below 93 carries no fix_leap_years entry, so a
    // default point is made and nothing is read or written for it.
    if( msg.msg_type == 37 &&
        ((WelvirioSLMessage)msg).version < 93 ) {
      fix_leap_years = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    }
    else if( obStream.io_mode == 36 )
      obStream.WriteObject( fix_leap_years );
    else 
      fix_leap_years = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( start );
    else 
      start = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( length );
    else 
      length = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( low );
    else 
      low = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( high );
    else 
      high = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( ruler_scale );
    else 
      ruler_scale = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( rel_start );
    else 
      rel_start = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( tick_obj );
    else 
      tick_obj = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( tick_label_obj );
    else 
      tick_label_obj = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( axis_label_obj );
    else 
      axis_label_obj = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( minor_tick_length );
    else 
      minor_tick_length = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( major_tick_length );
    else 
      major_tick_length = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( label_offset );
    else 
      label_offset = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( axis_label_offset );
    else 
      axis_label_offset = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( axis_label_position );
    else 
      axis_label_position = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( label_width );
    else 
      label_width = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( label_height );
    else 
      label_height = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( major_tick_interval );
    else 
      major_tick_interval = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( minor_tick_interval );
    else 
      minor_tick_interval = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( major_tick_offset );
    else 
      major_tick_offset = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( low_offset );
    else 
      low_offset = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( high_offset );
    else 
      high_offset = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( range_lock );
    else 
      range_lock = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( label_format );
    else 
      label_format = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( time_format );
    else 
      time_format = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( ms_format );
    else 
      ms_format = obStream.ReadObject();

    if( obStream.io_mode == 36 )
      obStream.WriteObject( tooltip_format );
    else 
      tooltip_format = obStream.ReadObject();
      
    return 0;
  }

  [DebuggerHidden]
  internal void axSetDefaultFormat( int format_type, bool creation_time ) {
    WelvirioObject format_obj = null;
    int axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;
    string format_string = null;

    switch( format_type ) { 
    case 108:
      {
        // Types 0 and 7 get one decimal and the listed types none; with creation_time false, an
        // unlisted type keeps its existing format.
        switch( axis_type ) {
        case 0:
        case 7:
          format_string = "%.1f"; 
          break;

        case 1:
        case 2:
        case 5:
        case 6:
        case 8:
        case 9:
        case 12:
        case 13:
          format_string = "%.0f"; 
          break;

        default:
          if( creation_time )
            format_string = "%.1f"; 
          break;
        }
      }
      format_obj = ((WelvirioDataPoint)label_format).data_obj;
      break;

    case 116:
      {
        switch( axis_type ) {
        case 3:
        case 10:
          format_string = "%X%n%x"; 
          break;
        case 4:
        case 11:
          format_string = "%T"; 
          break;
        default:
          if( creation_time )
            format_string = "%T"; 
          break;
        }
      }
      format_obj = ((WelvirioDataPoint)time_format).data_obj;
      // The cached conversion of the old time format is dropped so axGetLabelString rebuilds it.
      parsed_format = null;
      break;

    case 109:
      {
        // Types 4 and 11 print milliseconds as a dot and three digits, so half a second gives
        // .500; types 3 and 10 print none.
        switch( axis_type ) {
        case 3:
        case 10:
          format_string = "";
          break;
        case 4:
        case 11:
          format_string = ".%03.0f";
          break;
        default:
          if( creation_time )
            format_string = "";
          break;
        }
      }
      format_obj = ((WelvirioDataPoint)ms_format).data_obj;
      break;

    default:
      WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
      break;
    }

    // Only a chosen default is stored; outside construction the change is announced so dependents
    // update.
    if( format_string != null ) {
      ((WelvirioSDataValue)format_obj).value = format_string;
      if( !creation_time )
        WelvirioMessage.msChange( format_obj );
    }
  }

  [DebuggerHidden]
  internal void axInitStartTime( bool axis_type_change, bool reset ) {
    long timeCurrent = -1;
    WelvirioObject start_obj; 
    int axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;
    switch( axis_type ) {
    case 4: 
    case 11: 
      // Types 4 and 11 change nothing unless graph_use is set or the type just changed. For
      // example, graph_use 0 after a type change with length 100 gives rel_start 0 and start 100.
      if( graph_use != 0 || axis_type_change ) {
        if( graph_use != 0 )
          timeCurrent = WelvirioCS.CurrentTimeMillis() / 1000L;
        else
          timeCurrent = 0;
      }
      else
        return;
      start_obj = ((WelvirioDataPoint)rel_start).data_obj;
      ((WelvirioDDataValue)start_obj).value = timeCurrent;
      if( reset )
        start_obj.obChangeUntilGen( null, this );
      else 
        WelvirioMessage.msChange( start_obj );
      if( graph_use == 0 )
        timeCurrent += (int)((WelvirioDDataValue)((WelvirioDataPoint)length).data_obj).value;
      break;
	  
    case 3: 
    case 10: 
      // timeCurrent is still -1 here, so types 3 and 10 always take the current time in whole
      // seconds.
      if( timeCurrent == -1 )
        timeCurrent = WelvirioCS.CurrentTimeMillis() / 1000L;
      break; 
	      
    case 1: 
    case 2: 
      // Types 1 and 2 reset to 0 only on a type change and otherwise keep their start.
      if( axis_type_change )
        timeCurrent = 0;
      else
        return;
      break;
	
    case 5: 
    case 6: 
    case 7: 
    case 8: 
    case 9: 
    case 12: 
    case 13: 
      timeCurrent = 0;
      break;

    default:
      // Type 0 and unknown types keep their start.
      return;
    }

    start_obj = ((WelvirioDataPoint)start).data_obj;
    ((WelvirioDDataValue)start_obj).value = timeCurrent; 
    if( reset )
      start_obj.obChangeUntilGen( null, this );
    else 
      WelvirioMessage.msChange( start_obj );
  }

  [DebuggerHidden]
  static internal double GOaxGetTickInterval( int axis_type, WelvirioObject ruler_scale_obj, bool major ) {
    bool is_ruler, is_time;
    double scale_value;

    switch( axis_type ) {
    default:
      is_ruler = false;
      is_time = false;
      break;
    case 1:
    case 2:
    case 8:
    case 9:
    case 12:
    case 13:
      is_ruler = true;
      is_time = false;
      break;
    case 3:
    case 4:
      is_ruler = false;
      is_time = true;
      break;
    case 10:
    case 11:
      is_ruler = true;
      is_time = true;
      break;
    }

    if( is_ruler && !is_time ) {
      ruler_scale_obj = ((WelvirioDataPoint)ruler_scale_obj).data_obj;
      // A valid transformed ruler scale takes precedence over the stored value.
      if( ruler_scale_obj.xform != null &&
          ruler_scale_obj.xf_valid )
        scale_value = ((WelvirioDDataValue)ruler_scale_obj).xf_value;
      else
        scale_value = ((WelvirioDDataValue)ruler_scale_obj).value;
    }
    else
      scale_value = 0.0;

    double tick_interval;

    if( major ) { 
      if( is_ruler && !is_time ) {
        tick_interval = 50.0/scale_value;
        tick_interval = Math.Floor( tick_interval );
        if( tick_interval <= 0 )
          tick_interval = 1;
      }
      else
        tick_interval = is_time ? -3.0 : -5.0;
    }
    else {
      if( is_ruler && !is_time ) {
        tick_interval = 10.0/scale_value;
        tick_interval = Math.Floor( tick_interval );
        if( tick_interval <= 0 )
          tick_interval = 0.5;
      }
      else
        tick_interval = -4.0;
    }

    return tick_interval;
  }

  [DebuggerHidden]
  internal static void InitTickIntervals( WelvirioObject object_cs ) { 
    WelvirioObject axis_type_obj, major_tick_int_obj, minor_tick_int_obj;
    WelvirioObject ruler_scale_obj;
    switch( object_cs.ob_type ) {
    case 38:  
      WelvirioObject chart_area_cs = ((WelvirioChart)object_cs).chart_area;
      axis_type_obj = ((WelvirioChartArea)chart_area_cs).x_axis_type;
      major_tick_int_obj = ((WelvirioChartArea)chart_area_cs).x_grid_interval;
      minor_tick_int_obj = null;
      ruler_scale_obj = ((WelvirioChartArea)chart_area_cs).x_ruler_scale;
      break;
    case 41: 
      axis_type_obj = ((WelvirioAxis)object_cs).axis_type_obj;
      major_tick_int_obj = ((WelvirioAxis)object_cs).major_tick_interval;
      minor_tick_int_obj = ((WelvirioAxis)object_cs).minor_tick_interval;
      ruler_scale_obj = ((WelvirioAxis)object_cs).ruler_scale;
      break;
    default: 
      WelvirioGlobal.ErrorHandler( "Invalid axis or graph", 0, null );
      return;
    }
    int axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;

    major_tick_int_obj = ((WelvirioDataPoint)major_tick_int_obj).data_obj;
    ((WelvirioDDataValue)major_tick_int_obj).value =
      GOaxGetTickInterval( axis_type, ruler_scale_obj, true );
    WelvirioMessage.msChange( major_tick_int_obj );

    if( minor_tick_int_obj != null ) {
      minor_tick_int_obj = ((WelvirioDataPoint)minor_tick_int_obj).data_obj;
      ((WelvirioDDataValue)minor_tick_int_obj).value =
        GOaxGetTickInterval( axis_type, ruler_scale_obj, false );
      WelvirioMessage.msChange( minor_tick_int_obj );
    }
  }

  [DebuggerHidden]
  internal static void axSetDefaultFormats( WelvirioObject object_cs ) {
    if( object_cs.ob_type != 41 ) return;

    ((WelvirioAxis)object_cs).axSetDefaultFormat( 108, false );
    ((WelvirioAxis)object_cs).axSetDefaultFormat( 116, false );
    ((WelvirioAxis)object_cs).axSetDefaultFormat( 109, false );
  }

  int axTraverseCP( WelvirioMessage msg ) {
    point1_obj.obSendMessage( msg );
    point2_obj.obSendMessage( msg );
    return 1;
  }

  /// <summary>
  /// Sends the message to every child except the end points. With traverse_all false it also skips
  /// start and both text objects, which axDISetup handles separately afterward.
  /// </summary>
  int axTraverseNoCPGen( WelvirioMessage msg, bool traverse_all ) {
    direction.obSendMessage( msg );
    axis_type_obj.obSendMessage( msg );
    inversed_obj.obSendMessage( msg );
    draw_outline.obSendMessage( msg );
    round_pos.obSendMessage( msg );
    fix_leap_years.obSendMessage( msg );
    if( traverse_all )
      start.obSendMessage( msg );
    length.obSendMessage( msg );
    low.obSendMessage( msg );
    high.obSendMessage( msg );
    ruler_scale.obSendMessage( msg );
    rel_start.obSendMessage( msg );
    tick_obj.obSendMessage( msg );
    if( traverse_all ) {
      tick_label_obj.obSendMessage( msg );
      axis_label_obj.obSendMessage( msg );
    }
    minor_tick_length.obSendMessage( msg );
    major_tick_length.obSendMessage( msg );
    label_offset.obSendMessage( msg );
    axis_label_offset.obSendMessage( msg );
    axis_label_position.obSendMessage( msg );
    label_width.obSendMessage( msg );
    label_height.obSendMessage( msg );
    major_tick_interval.obSendMessage( msg );
    minor_tick_interval.obSendMessage( msg );
    major_tick_offset.obSendMessage( msg );
    low_offset.obSendMessage( msg );
    high_offset.obSendMessage( msg );
    range_lock.obSendMessage( msg );
    label_format.obSendMessage( msg );
    time_format.obSendMessage( msg );
    ms_format.obSendMessage( msg );
    tooltip_format.obSendMessage( msg );
    return 0;
  }

  int axTraverse( WelvirioMessage msg ) {
    axTraverseCP( msg );
    axTraverseNoCPGen( msg, true );
    return 0;
  }

  /// <summary>
  /// Resets the children, then destroys the label cache, re-seeds start times with reset
  /// notification and clears the parsed time format. label_array stays null until the next
  /// axHISetup.
  /// </summary>
  int axReset( WelvirioMessage msg ) {
    axTraverseCP( msg );
    axTraverseNoCPGen( msg, true );
    axFreeLabelArray( true );
    axInitStartTime( false, true );
    parsed_format = null;

    return 0;
  }

  /// <summary>
  /// Creates the empty label cache and exclusive_box, traverses all children, and sets attr_change
  /// so the first display setup recomputes the derived flags.
  /// </summary>
  int axHISetup( WelvirioMessage msg ) {
    tick_label_obj.rotatable = 1;
    axis_label_obj.rotatable = 1;

    label_array = new WelvirioDynArray( WelvirioContainerType.NATIVE_OBJECT, 0, 0 );

    axTraverseCP( msg );
    axTraverseNoCPGen( msg, true );

    attr_change = true; 

    exclusive_box = new WelvirioCube();

    return 0;
  }

  /// <summary>
  /// Display setup. It recomputes derived flags after attribute changes and the bounding box after
  /// geometry changes, rebuilds screen caches through axDICreate when they are stale, and then sets
  /// up the tick labels and the axis label.
  /// </summary>
  int axDISetup( WelvirioMessage msg ) {
    WelvirioObject obj_cs;
    WelvirioPoint point1;
    WelvirioPoint point2;
    int line_width;
    double tick_length, second_length, len;
    bool update_box = false;

    int axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;

    // An axis counts as standalone when it is displayed, or when it has no parent or a parent
    // other than type 38. Only standalone axes get tick padding and labels.
    bool standalone;
    if( displayed )
      standalone = true;
    else {
      WelvirioObject parent = WelvirioHUtil.obGetParent( this );
      standalone = parent == null ||
                   parent.ob_type != 38;
    }

    if( attr_change ) {
      update_box = true;
      attr_change = false;
      axTraverseNoCPGen( msg, false );

      switch( axis_type ) { 
      default:
        scroll_axis_flag = false;
        ruler_flag = false;
        break; 
      case 1:
      case 2:
        scroll_axis_flag = false;
        ruler_flag = true;
        break; 
      case 3:
      case 4:
      case 5:
      case 6:
      case 7:
        scroll_axis_flag = true;
        ruler_flag = false;
        break; 
      case 8:
      case 9:
      case 10:
      case 11:
      case 12:
      case 13:
        scroll_axis_flag = true;
        ruler_flag = true;
        break; 
      }

      // For axis type 0, a high below low inverts the range, and the effective inversion is the
      // XOR of attribute and range: inversed attribute 1 with low 100 and high 0 gives
      // inversed_flag false.
      bool inversed_attr = (int)((WelvirioDDataPoint)inversed_obj).xf_value != 0;

      if( axis_type == 0 ) {
        inversed_range_flag = ((WelvirioDDataPoint)high).xf_value <
          ((WelvirioDDataPoint)low).xf_value;
        inversed_flag = inversed_attr != inversed_range_flag;
      }
      else {
        inversed_flag = inversed_attr;
        inversed_range_flag = false;
      }
    }

    // Geometry pass: bbox is rebuilt from the transformed end points, and di_created is cleared so
    // axDICreate runs below.
    if( geom_changed || ((WelvirioDISetupMessage)msg).force_setup ) {
      di_created = false;

      update_box = true;

      axTraverseCP( msg );

      int direction_value = (int)((WelvirioDDataPoint)direction).xf_value;

      WelvirioCube box = this.bbox;

      point1 = ((WelvirioGDataPoint)point1_obj).xf_value;
      point2 = ((WelvirioGDataPoint)point2_obj).xf_value;

      box.p1.z = point1.z;
      box.p2.z = point2.z;

      // x extent: directions 8 to 13 collapse it to the minimum, midpoint or maximum x; all other
      // directions span both points.
      switch( direction_value ) {
      default: 
        box.p1.x = point1.x < point2.x ? point1.x : point2.x; 
        box.p2.x = point1.x > point2.x ? point1.x : point2.x; 
        break;
      case 8: 
      case 9: 
        box.p1.x = point1.x < point2.x ? point1.x : point2.x; 
        box.p2.x = box.p1.x;
        break;
      case 10: 
      case 11: 
        box.p1.x = (point1.x + point2.x) / 2.0; 
        box.p2.x = box.p1.x; 
        break;
      case 12: 
      case 13: 
        box.p1.x = point1.x > point2.x ? point1.x : point2.x; 
        box.p2.x = box.p1.x; 
        break;
      } 

      // y extent: the default, 2 and 3, and 4 and 5 collapse it to the minimum, midpoint or
      // maximum y; directions 8 to 13 span both points. With direction 5 and end points
      // (-500,-500) and (500,500), the box runs from x -500 to 500 at y 500.
      switch( direction_value ) {
      default: 
        box.p1.y = point1.y < point2.y ? point1.y : point2.y; 
        box.p2.y = box.p1.y; 
        break;
      case 2:
      case 3:
        box.p1.y = (point1.y + point2.y) / 2.0; 
        box.p2.y = box.p1.y; 
        break;
      case 4:
      case 5:
        box.p1.y =  point1.y > point2.y ? point1.y : point2.y; 
        box.p2.y = box.p1.y; 
        break;
      case 8: 
      case 9: 
      case 10: 
      case 11: 
      case 12: 
      case 13: 
        box.p1.y = point1.y < point2.y ? point1.y : point2.y; 
        box.p2.y =  point1.y > point2.y ? point1.y : point2.y; 
        break;
      }
 
      extent_flag = false;

      if( standalone ) {
        tick_length = ((WelvirioDDataPoint)major_tick_length).xf_value;
        second_length = ((WelvirioDDataPoint)minor_tick_length).xf_value;
        // The longer positive tick length pads the side the ticks grow toward. With lengths 8 and
        // 5 and direction 5, p2.y grows by 8 to 508.
        len = tick_length > second_length ? tick_length : second_length; 

        if( len > 0 ) {
          switch( direction_value ) {
          default:
            box.p1.y -= len;
            break;
          case 1:
          case 3:
          case 5:
            box.p2.y += len;
            break;
          case 8: 
          case 10:
          case 12:
            box.p1.x -= len;
            break;
          case 9: 
          case 11:
          case 13:
            box.p2.x += len;
            break;
          }
        }

        // A negative shorter length means ticks on the opposite side, so that side is padded by
        // its magnitude.
        len = tick_length < second_length ? tick_length : second_length; 

        if( len < 0 ) {
          len *= -1.0; 
          switch( direction_value ) {
          default:
            box.p2.y += len;
            break;
          case 1:
          case 3:
          case 5:
            box.p1.y -= len;
            break;
          case 8: 
          case 10:
          case 12:
            box.p2.x += len;
            break;
          case 9: 
          case 11:
          case 13:
            box.p1.x -= len;
            break;
          }
        }

        obj_cs = tick_obj;
        // A tick attribute of type 0 counts as having fill bit 1. A width above 1 gets one extra
        // pixel, and half of it pads every side: width 3 becomes 4 and pads 2, while width 1 pads
        // 0 after integer division.
        int fill_type_value = ((WelvirioLineAttr)obj_cs).type == 0 ?
          1 : (int)((WelvirioDDataPoint)((WelvirioLineAttr)obj_cs).fill_type_obj).xf_value;

        if( (fill_type_value & 1) != 0 ) {
          line_width = (int)((WelvirioDDataPoint)((WelvirioLineAttr)obj_cs).line_width_obj).xf_value;
          if( line_width > 1 )
            line_width++;
          else
            line_width = 1;
        } else
          line_width = 1;

        line_width /= 2;
        box.p1.x -= line_width;
        box.p2.x += line_width;
        box.p1.y -= line_width;
        box.p2.y += line_width; 
      }
    }

    // start is traversed here because axTraverseNoCPGen skipped it.
    start.obSendMessage( msg );

    if( !di_created ) {
      axDICreate( msg ); 
      di_created = true;
      update_box = true;
    }

    // Clearing start_change lets the next change of start set geom_changed again.
    start_change = false; 

    if( update_box ) { 
      WelvirioMessage axis_op_msg = null;
      WelvirioObject attr_obj = tick_label_obj;

      bool display_tick_labels;
      if( standalone ) {
        WelvirioObject display_obj = ((WelvirioDataPoint)((WelvirioDrawable)attr_obj).visibility).data_obj;
        // A fresh message of type 6 evaluates the visibility value before it is read; the same
        // message is reused for the axis label and returned to cache 14 at the end.
        axis_op_msg = WelvirioUtil.NewMessage( 6 );
        display_obj.obSendMessage( axis_op_msg );
        display_tick_labels = ((WelvirioDDataValue)display_obj).xf_value != 0;
      }
      else
        display_tick_labels = false;

      if( display_tick_labels ) {
        bool save_traverse_all = ((WelvirioDISetupMessage)msg).traverse_all;
        if( ((WelvirioText)attr_obj).type != 1 )
          // Need both L/R and C to be iterated over; L/R uses C: 
          ((WelvirioDISetupMessage)msg).traverse_all = true;
        // In setup mode GXaxDrawTicks builds and measures every tick label. When it reports that a
        // later label's size came out smaller than the first label's, the pass runs once more.
        if( GXaxDrawTicks( msg, true ) ) {
          GXaxDrawTicks( msg, true );
        }
        ((WelvirioDISetupMessage)msg).traverse_all = save_traverse_all;
      } else {
        // Hidden labels still receive the setup message, with local_only set; the flag is restored
        // afterward.
        bool save_local_only = ((WelvirioDISetupMessage)msg).local_only;
        ((WelvirioDISetupMessage)msg).local_only = true;
        attr_obj.obSendMessage( msg );
        ((WelvirioDISetupMessage)msg).local_only = save_local_only;
      }

      // exclusive_box records bbox as it stands after tick label setup, for axis label placement.
      if( geom_changed || ((WelvirioDISetupMessage)msg).force_setup )
        exclusive_box.CopyFrom( this.bbox ); 

      attr_obj = axis_label_obj;
      bool display_axis_label = false;
      if( attr_obj != null ) {
        if( standalone ) {
          WelvirioObject display_obj = ((WelvirioDataPoint)((WelvirioDrawable)attr_obj).visibility).data_obj;

          display_obj.obSendMessage( axis_op_msg );
          if( ((WelvirioDDataValue)display_obj).xf_value != 0 ) {
            display_obj = ((WelvirioDataPoint)((WelvirioText)attr_obj).text_data_obj).data_obj;
            display_obj.obSendMessage( axis_op_msg );
            // The axis label counts as shown only when it is visible and its transformed text is
            // non-null and nonempty.
            display_axis_label = ((WelvirioSDataValue)display_obj).xf_value != null &&
                         ((WelvirioSDataValue)display_obj).xf_value.Length != 0;
          }
        }

        if( display_axis_label )
          GXaxDrawAxisLabel( msg, true );
        else {
          bool save_local_only = ((WelvirioDISetupMessage)msg).local_only;
          ((WelvirioDISetupMessage)msg).local_only = true;
          attr_obj.obSendMessage( msg );
          ((WelvirioDISetupMessage)msg).local_only = save_local_only;
        }
      }

      axis_label_drawn = display_axis_label;

      WelvirioUtil.FreeCacheObject( axis_op_msg, 14 );
      axis_op_msg = null;
    }

    return 0;
  }

  [DebuggerHidden]
  internal void GXaxDrawAxisLabel( WelvirioMessage msg, bool setup )  {
    WelvirioObject attr_obj = axis_label_obj;
    int direction_bits;
    int location_bits, text_location;
    int anchor_bits;
    bool vertical;

    WelvirioPoint label_offset = ((WelvirioGDataPoint)axis_label_offset).xf_value;

    vertical = ((WelvirioDDataPoint)direction).xf_value >= 8;
    
    direction_bits = (int)((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioText)attr_obj).direction_obj).data_obj).value;

    // axis_label_position packs two nibbles. For example, 0x21 gives location_bits 1, putting x at
    // the smaller edge minus the x offset, and text_location 2, putting y at the larger edge plus
    // the y offset.
    text_location = (int)((WelvirioDDataPoint)axis_label_position).xf_value;
    location_bits = text_location & 0xf;
    text_location = (text_location & 0xf0) >> 4;

    anchor_bits = (int)((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioText)attr_obj).anchoring_obj).data_obj).value;
    anchor_bits = anchor_bits & 0xf;

    // True only for a vertical axis with nonzero text direction, position 0x01 and anchoring other
    // than 1.
    include_axis_label_box = vertical && direction_bits != 0 && 
      location_bits == 1 && text_location == 0 &&
      anchor_bits != 1;

    if( setup ) {
      WelvirioPoint a, b;
      a = ((WelvirioGDataPoint)point1_obj).xf_value;
      b = ((WelvirioGDataPoint)point2_obj).xf_value;

      // Text direction 0 takes the width from the axis or exclusive_box extent and a height of
      // 1000; any other direction swaps these roles.
      if( direction_bits == 0 ) {
        if( vertical )
	  axis_label_width = exclusive_box.p2.x - exclusive_box.p1.x;
	else
          axis_label_width = a.x - b.x >= 0 ? a.x - b.x : -(a.x - b.x);
        axis_label_height = 1000.0;  
      }
      else {
        axis_label_width = 1000.0;
	if( vertical )
          axis_label_height = a.y - b.y >= 0 ? a.y - b.y : -(a.y - b.y);
	else
	  axis_label_height = exclusive_box.p2.y - exclusive_box.p1.y;
      }

      switch( text_location ) {
      case 0: 
        if( vertical )
          axis_label_y = (a.y + b.y) / 2.0; 
        else
	  axis_label_y = (exclusive_box.p1.y + exclusive_box.p2.y) / 2.0;
        break;
      case 2:              
        if( vertical )
          axis_label_y = a.y > b.y ? a.y : b.y; 
        else
	  axis_label_y = exclusive_box.p2.y;
	axis_label_y += label_offset.y;
        break;
      case 1:
      default:
        if( vertical )
          axis_label_y = a.y < b.y ? a.y : b.y; 
        else
	  axis_label_y = exclusive_box.p1.y;
	axis_label_y -= label_offset.y;
        break;
      }

      switch( location_bits ) {
      case 1:
        if( vertical )
	  axis_label_x = exclusive_box.p1.x;
	else
          axis_label_x = a.x < b.x ? a.x : b.x;
	axis_label_x -= label_offset.x;
        break;
      case 2: 
        if( vertical )
	  axis_label_x = exclusive_box.p2.x;
	else
          axis_label_x = a.x > b.x ? a.x : b.x;
	axis_label_x += label_offset.x;
        break;
      default: 
        if( vertical )
	  axis_label_x = (exclusive_box.p1.x + exclusive_box.p2.x) / 2.0;
	else
          axis_label_x = (a.x + b.x) / 2.0;
        break;
      } 
    }

    DrawText( msg, attr_obj, null, axis_label_width, axis_label_height,
      axis_label_x, axis_label_y, true, setup );
  }
      
  [DebuggerHidden]
  internal void axDICreate( WelvirioMessage msg ) { 
    WelvirioPoint point1, point2;
    int direction_value;
    double pixel_start, pixel_end, pixel_aux_start;
    int axis_type;
    double interval;

    direction_value = (int)((WelvirioDDataPoint)direction).xf_value;
    bool vertical = (direction_value & 8) != 0;

    point1 = ((WelvirioGDataPoint)point1_obj).xf_value;
    point2 = ((WelvirioGDataPoint)point2_obj).xf_value;

    // Vertical axes run along y and pick their base x by direction: the midpoint for 10 and 11,
    // the larger x for 12 and 13, otherwise the smaller. Horizontal axes do the same with y.
    if( vertical) {
      pixel_start = point1.y;
      pixel_end = point2.y; 
      switch( direction_value ) {
      case 10: 
      case 11: 
	pixel_aux_start = (point1.x + point2.x) / 2.0;
        break;
      case 12: 
      case 13: 
	pixel_aux_start = point1.x > point2.x ? point1.x : point2.x;
        break;
      default:
        pixel_aux_start = point1.x < point2.x ? point1.x : point2.x;
        break;
      }
    }
    else {
      pixel_start = point1.x;
      pixel_end = point2.x;
      switch( direction_value ) {
      case 2:
      case 3: 
        pixel_aux_start = (point1.y + point2.y) / 2.0;
        break;
      case 4:
      case 5: 
        pixel_aux_start = point1.y > point2.y ? point1.y : point2.y;
        break;
      default:
        pixel_aux_start = point1.y < point2.y ? point1.y : point2.y;
        break;
      }
    }

    scr_start_d = pixel_start < pixel_end ? pixel_start : pixel_end; 
    scr_end_d = pixel_start > pixel_end ? pixel_start : pixel_end; 

    scr_start_aux_d = pixel_aux_start;

    // For example, x from -500 to 500 gives scr_start_d -500, scr_end_d 500 and scr_length_d 1001,
    // since the +1 counts both end pixels.
    scr_length_d = scr_end_d - scr_start_d + 1.0;
    scr_length_d = scr_length_d > 1 ? scr_length_d : 1;

    axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;
    switch( axis_type ) { 
    case 1:
    case 2:
    case 8:
    case 9:
    case 10:
    case 11:
    case 12:
    case 13:
      // Ruler types take pixels per unit from the scale and derive the visible span from it: 1000
      // pixels at scale 2 span 500 units.
      pix_per_unit = ((WelvirioDDataPoint)ruler_scale).xf_value;
      interval = ( scr_length_d - 1 ) / pix_per_unit;
      break;

    case 3:
    case 4:
    case 5:
    case 6:
    case 7:
      // Types 3 to 7 derive pixels per unit from length: 1000 pixels over length 100 give 10. A
      // length of 0 leaves interval at 0, and the check below then clears pix_per_unit.
      interval = ((WelvirioDDataPoint)length).xf_value;
      if( interval != 0 )
        pix_per_unit = ( scr_length_d - 1 ) / interval;
      break;

    default:
      if( axis_type != 0 )
        WelvirioGlobal.ErrorHandler( "Invalid axis type.", 2, null );

      // Other types use the absolute range: low 0 and high 100 over 1000 pixels give 10 pixels per
      // unit.
      interval = ((WelvirioDDataPoint)high).xf_value - ((WelvirioDDataPoint)low).xf_value;
      interval = interval >= 0 ? interval : -interval;
      if( interval == 0 )
	break;

      pix_per_unit = ( scr_length_d - 1 ) / interval;

      low_d = ((WelvirioDDataPoint)low).xf_value;
      high_d = ((WelvirioDDataPoint)high).xf_value;

      double low_ofs = ((WelvirioDDataPoint)low_offset).xf_value;
      low_ofs = low_ofs < 0.0 ? 0.0 : low_ofs;
      double high_ofs = ((WelvirioDDataPoint)high_offset).xf_value;
      high_ofs = high_ofs < 0.0 ? 0.0 : high_ofs;
      // Offsets that sum to 1 or more leave no room, so interval is zeroed and the caches are
      // cleared below.
      if( (low_ofs + high_ofs) >= 1.0 ) {
	interval = 0.0;
	break;
      }

      if( (low_ofs + high_ofs) > 0.0 ) {
	// up_down is false for a horizontal axis without inversion or a vertical one with it. In that
	// case the low offset trims the pixel start and the high offset the end; otherwise the
	// reverse. For example, low offset 0.1 on a 1001-pixel axis from 0 to 100 moves scr_start_d by
	// 100 and low_d to 10.
	bool up_down = !vertical !=
          ( (int)((WelvirioDDataPoint)inversed_obj).xf_value == 0 );

	// With an inverted range the value offsets move the other way.
	double direction_factor = inversed_range_flag ? 
	  -1.0 : 1.0;
	double len = scr_length_d - 1.0;
	if( low_ofs > 0 ) {
	  if( up_down == false )
	    scr_start_d += low_ofs * len;
          else
	    scr_end_d -= low_ofs * len;
	  low_d += low_ofs * interval * direction_factor;
	}

	if( high_ofs > 0 ) {
	  if( up_down == false )
	    scr_end_d -= high_ofs * len;
          else
	    scr_start_d += high_ofs * len;
	  high_d -= high_ofs * interval * direction_factor;
	}

	scr_length_d = scr_end_d - scr_start_d + 1.0;
        scr_length_d = scr_length_d > 1 ? scr_length_d : 1;
      }
      break;
    }

    if( interval <= 0 ) { // Clean and restore:
      pix_per_unit = 0; 
      major_interval = 0;
      return; 
    }

    major_interval = ((WelvirioDDataPoint)major_tick_interval).xf_value;
    // A negative major interval is a count: range 100 with -5 gives 20 units per major tick.
    if( major_interval < 0 ) {
      major_interval = interval / -major_interval;
    }

    // Types 2, 6, 9 and 13 shift ticks by half a unit, which is 5 pixels at 10 pixels per unit.
    switch( axis_type ) { 
    case 2:
    case 6:
    case 9:
    case 13:
      pix_center = pix_per_unit/2;
      break;
    default:
      pix_center = 0;
      break;
    }
  }

  /// <summary>
  /// Reacts to a change of one child by setting flags for the next display setup and dropping the
  /// caches that the change makes stale. It returns 0, or 1 for a repeated start change outside
  /// in_change.
  /// </summary>
  int axChange( WelvirioMessage msg ) {
    WelvirioObject obj_cs = ((WelvirioBaseChangeMessage)msg).changed_obj;

    // The first change of start after a setup only marks geometry. Further changes before
    // axDISetup clears start_change return 1, unless in_change is set.
    if( obj_cs == start ) {
      if( start_change ) {
        if( in_change ) return 0;
        return 1; 
      }
      start_change = true; 
      geom_changed = true; 
      return 0;
    }

    // Any other child change makes the next axDISetup retraverse attributes.
    attr_change = true;

    // Changes that move the end points or rescale values make the screen caches stale; value
    // changes also drop the cached label strings.
    if( obj_cs == point1_obj || obj_cs == point2_obj ) {
      geom_changed = true;
      di_created = false;
      ResetLabelSize( this );
    }
    else if( obj_cs == length || obj_cs == low || obj_cs == high ||
        obj_cs == low_offset || obj_cs == high_offset ||
        obj_cs == major_tick_interval ||
        obj_cs == round_pos || obj_cs == fix_leap_years ||
        obj_cs == ruler_scale ) {
      geom_changed = true;
      di_created = false;
      axFreeLabelArray( false );
      ResetLabelSize( this );
    }
    else if( obj_cs == axis_type_obj ) {
      // With graph_use 2 a nonzero type is reported and forced back to 0 before the dependent
      // defaults are recomputed.
      if( graph_use == 2 ) {
        WelvirioObject attr_cs = ((WelvirioDataPoint)axis_type_obj).data_obj;
        if( ((WelvirioDDataValue)attr_cs).value != 0 ) {
          WelvirioGlobal.ErrorHandler( "Can't change axis type for Y axis.",
            2, null ); 
          ((WelvirioDDataValue)attr_cs).value = 0;
          attr_cs.obChangeUntilGen( null, this );
        }
      }
      // Formats, start values and tick intervals are then reset for the new type, in that order.
      WelvirioAxis.axSetDefaultFormats( this );
      axInitStartTime( true, false );
      WelvirioAxis.InitTickIntervals( this );
      geom_changed = true;
      di_created = false;
      axFreeLabelArray( false );
      ResetLabelSize( this );
    }
    else if( obj_cs == direction ) {
      geom_changed = true;
      di_created = false;
      ResetLabelSize( this );
    }
    else if( obj_cs == tick_obj ||
      obj_cs == minor_tick_length || obj_cs == major_tick_length ||
      obj_cs == label_offset ) {
      geom_changed = true; 
    }
    else if( obj_cs == label_width || obj_cs == label_height ) {
      geom_changed = true; 
      ResetLabelSize( this );
    }
    else if( (obj_cs == label_format || 
	      obj_cs == time_format || obj_cs == ms_format) &&
              label_func == null || obj_cs == rel_start) {
      geom_changed = true; 
      axFreeLabelArray( false );
      ResetLabelSize( this );
      if( obj_cs == time_format )
        parsed_format = null;
    }
    else if( obj_cs == tick_label_obj ) {
      // A tick label change marks geometry when the text object reports a geometry change, and
      // also resets label sizing when the changed attribute is its font size or visibility.
      WelvirioObject attr_obj = ((WelvirioBaseChangeMessage)msg).changed_attr;
      if( !geom_changed ) 
        geom_changed = obj_cs.geom_changed;
      if( attr_obj != null && 
          (attr_obj == ((WelvirioDataPoint)((WelvirioText)obj_cs).font_size_obj).data_obj ||
           attr_obj == ((WelvirioDataPoint)((WelvirioDrawable)obj_cs).visibility).data_obj) ) {
        geom_changed = true; 
        ResetLabelSize( this );
      }
    }
    else if( obj_cs == axis_label_offset || obj_cs == axis_label_position) {
      geom_changed = true; 
    }
    else if( obj_cs == axis_label_obj ) {
      WelvirioObject attr_obj = ((WelvirioBaseChangeMessage)msg).changed_attr;
      if( obj_cs.geom_changed ||
          attr_obj != null &&
          attr_obj == ((WelvirioDataPoint)((WelvirioDrawable)obj_cs).visibility).data_obj )
        geom_changed = true;
    }

    return 0;
  }

  [DebuggerHidden]
  internal static void axRedoLabels( WelvirioObject object_cs ) {
    if( object_cs.ob_type != 41 ) {
      WelvirioGlobal.ErrorHandler( "Invalid axis object.", 2, null );
      return;
    }
    ((WelvirioAxis)object_cs).axFreeLabelArray( false );
    WelvirioAxis.ResetLabelSize( object_cs );
  }

  [DebuggerHidden]
  internal static void ResetLabelSize( WelvirioObject object_cs ) {
    WelvirioObject label_obj_cs;
    switch( object_cs.ob_type ) {
    case 41: 
      label_obj_cs = ((WelvirioAxis)object_cs).tick_label_obj;
      break;
    case 43:
      label_obj_cs = ((WelvirioLegend)object_cs).label_obj;
      break;
    case 42: 
      return;
    default:
      return;
    }

    WelvirioObject attr_cs = ((WelvirioDataPoint)((WelvirioText)label_obj_cs).font_size_cn_obj).data_obj;
    if( attr_cs.size_cached ) {
      attr_cs.size_cached = false;
      attr_cs.obChangeLocalVP( label_obj_cs );
    }
  }

  int axIsSelected( WelvirioMessage msg ) {
    return 1;
  }

  /// <summary>
  /// Draws ticks only when display setup produced a positive length and scale, and draws the axis
  /// label only when the last setup found it shown.
  /// </summary>
  int axDraw( WelvirioMessage msg ) {
    if( scr_length_d > 0 && pix_per_unit > 0 )
      GXaxDrawTicks( msg, false );

    if( axis_label_drawn )
      GXaxDrawAxisLabel( msg, false );
  
    return 0;
  }

  /// <summary>
  /// Walks the major tick positions along the axis. With setup_labels true it draws nothing and
  /// only builds, measures and caches the tick labels. Otherwise it draws, in order, the outline
  /// fill, minor and major ticks, cached labels and outline lines. It returns true only in setup,
  /// when a later label's size value is smaller than the first label's.
  /// </summary>
  bool GXaxDrawTicks( WelvirioMessage msg, bool setup_labels ) {
    WelvirioObject scr;
    WelvirioObject tick_attr = null;
    WelvirioObject label_draw_cs;
    WelvirioObject label_size_cs = null;
    WelvirioObject anchoring_obj;
    int axis_type;
    int direction_value;
    int major_length;
    int minor_length = 0;
    int outline;
    int label_index;
    int first_label_size = 0;
    int anchoring_bits;
    int anti_aliasing = 0;
    bool draw_major, draw_minor, display_tick_labels, vertical;
    bool reverse_increment, scroll_axis, normal_direction, is_long_major;
    bool positive_only = false;
    bool size_changed, use_alpha;
    double start_st, end_st, length_st, start_limit, end_limit;
    double pos, first_pos, last_pos, interval;
    double minor_interval = 0.0;
    double center, offset_val;
    double aux_start = 0.0, major_end = 0.0, minor_end = 0.0;
    double anchor_interval = 0.0;
    double major_interval_t, minor_tick_int;
    double val_start, first_val, pixel_pos, label_val, offset;
    double outline_start = 0.0, outline_end = 0.0;
    double visibility = 0.0;
    WelvirioDouble alpha = null;
    object alpha_cs = null;
    double save_alpha = 0.0;

    if( pix_per_unit <= 0 ) 
      return false; 

    major_interval_t = major_interval;

    // interval is the major spacing in pixels, at least 1: 20 units at 10 pixels per unit give
    // 200.
    interval = major_interval_t * pix_per_unit; 
    if( interval <= 0 )
      return false; 
    if( interval < 1.0 )
      interval = 1.0; 

    scr = ((WelvirioViewport)viewport).screen;

    size_changed = false;

    direction_value = (int)((WelvirioDDataPoint)direction).xf_value;
    vertical = (direction_value & 8) != 0;
    normal_direction = (direction_value & 1) != 0;

    start_st = scr_start_d;
    end_st = scr_end_d;
    length_st = scr_length_d;
    // The limits are widened by 1e-10 so ticks exactly on the ends survive rounding.
    start_limit = start_st - 1e-10;
    end_limit = end_st + 1e-10;

    scroll_axis = scroll_axis_flag;

    axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;

    major_length = (int)((WelvirioDDataPoint)major_tick_length).xf_value;
    is_long_major = major_length >= 0;

    label_draw_cs = tick_label_obj;

    if( setup_labels )
      display_tick_labels = true;
    else
      display_tick_labels = label_draw_cs.displayed;

    if( display_tick_labels ) {
      positive_only = false;
      // Types 4, 5, 6, 11, 12 and 13 label only nonnegative values.
      switch( axis_type ) {
      case 4:
      case 5:
      case 6:
      case 11:
      case 12:
      case 13:
        positive_only = true;
        break;
      }

      offset = ((WelvirioDDataPoint)label_offset).xf_value;
      if( !is_long_major )
        offset *= -1;

      // Labels sit past the major tick end plus label_offset, on the side chosen by direction bit
      // 1.
      anchor_interval = scr_start_aux_d;
      if( normal_direction )
        anchor_interval += major_length + offset;
      else
        anchor_interval -= major_length + offset;
    }

    if( setup_labels ) { 
      draw_major = false;
      draw_minor = false;
      outline = 0;
      use_alpha = false;

      // Labels are anchored by direction and tick side: vertical axes use the low-nibble codes 1
      // or 2, horizontal ones the high-nibble codes 16 or 32. The text is notified only when the
      // code changes.
      if( vertical ) {
        if( normal_direction == is_long_major )
          anchoring_bits = 1;
        else
          anchoring_bits = 2;
      } else {
        if( normal_direction == is_long_major )
          anchoring_bits = 16;
        else
          anchoring_bits = 32;
      }

      label_size_cs = ((WelvirioDataPoint)((WelvirioText)label_draw_cs).font_size_cn_obj).data_obj;
      anchoring_obj = ((WelvirioDataPoint)((WelvirioText)label_draw_cs).anchoring_obj).data_obj;
      if( ((WelvirioDDataValue)anchoring_obj).value != anchoring_bits ) {
        ((WelvirioDDataValue)anchoring_obj).value = anchoring_bits;
        anchoring_obj.obChangeLocalVP( label_draw_cs );
      }
    }
    else {
      minor_length = (int)((WelvirioDDataPoint)minor_tick_length).xf_value;

      tick_attr = tick_obj;
      // Zero or negative visibility turns off all tick and outline drawing; any value other than 1
      // draws through an alpha layer.
      visibility = ((WelvirioDDataPoint)((WelvirioLineAttr)tick_attr).visibility).xf_value;
      if( visibility <= 0 ) {
	draw_major = false;
	draw_minor = false;
	outline = 0;
	use_alpha = false;
      }
      else {
	draw_major = ( major_length >= 0 ? major_length : -major_length ) >= 1;
	draw_minor = ( minor_length >= 0 ? minor_length : -minor_length ) >= 1;
	outline = (int)((WelvirioDDataPoint)draw_outline).xf_value;
	use_alpha = visibility != 1.0;
      }

      if( draw_major || draw_minor || outline != 0 ) {
	if( draw_minor ) {
          minor_tick_int = ((WelvirioDDataPoint)minor_tick_interval).xf_value;
          // A negative minor interval divides the major interval: 20 units with -4 give 5 units,
          // or 50 pixels at 10 pixels per unit.
          if( minor_tick_int < 0 ) {
            minor_tick_int = major_interval_t / (-minor_tick_int);
          }
          minor_interval = minor_tick_int * pix_per_unit;
          if( minor_interval <= 0 ) 
            draw_minor = false; 
	  else if( minor_interval <= 1.0 )
            minor_interval = 1.0; 
        }

        aux_start = scr_start_aux_d; 
        if( normal_direction ) {
	  // Tick end coordinates include the base pixel: length 8 from base 500 ends at 507, or at 493
	  // in the other direction.
	  major_end = aux_start + (major_length - 1);
          minor_end = aux_start + (minor_length - 1);
        }
        else {
	  major_end = aux_start - (major_length - 1);
	  minor_end = aux_start - (minor_length - 1);
        }

        anti_aliasing = ((WelvirioLineAttr)tick_attr).anti_aliasing;
        // Anti-aliasing 15 defers to the screen's setting.
        if( anti_aliasing == 15 )
          anti_aliasing = ((WelvirioScreen)scr).anti_aliasing;
      }
      else if( !display_tick_labels )
        return false;
    }

    // val_start is the value at the start pixel. It is start for most types, start minus rel_start
    // for types 4 and 11, and high_d or low_d for the default branch.
    switch( axis_type ) { 
    case 1:
    case 2:
      val_start = ((WelvirioDDataPoint)start).xf_value;
      break;
    case 4:
    case 11:
      val_start = ((WelvirioDDataValue)((WelvirioDataPoint)start).data_obj).value - 
              ((WelvirioDDataPoint)rel_start).xf_value;
      break;
    case 3:
    case 5:
    case 6:
    case 7:
    case 8:
    case 9:
    case 10:
    case 12:
    case 13:
      val_start = ((WelvirioDDataValue)((WelvirioDataPoint)start).data_obj).value;
      break;
    default:
      val_start = inversed_range_flag ? high_d : low_d;
      break;
    }

    center = pix_center; 

    offset_val = ((WelvirioDDataPoint)major_tick_offset).xf_value;
    // For example, -2 with major interval 5 becomes 3, and 12 becomes 2.
    while( offset_val < 0 )
      offset_val += major_interval_t;
    while( offset_val >= major_interval_t )
      offset_val -= major_interval_t;

    if( (int)((WelvirioDDataPoint)round_pos).xf_value != 0 ) {
      // Example: start 13 with major interval 5 and offset 0 rounds to 15, which lies past the
      // start. first_val therefore steps back to 10, and pixel_pos becomes -20 + 50 = 30 at 10
      // pixels per unit. That puts the first tick 30 pixels before the start, where the limits
      // skip it.
      first_val = Math.Floor( val_start/major_interval_t + 0.5 ) * major_interval_t + offset_val;

      first_val = WelvirioAxis.AdjustStartByGMT( axis_type, first_val, major_interval_t );

      if( (int)((WelvirioDDataPoint)fix_leap_years).xf_value != 0 )
        first_val += WelvirioAxis.GetLeapDaysSecs( axis_type, val_start );
    }
    else
      first_val = val_start + offset_val;

    pixel_pos = ( val_start - first_val ) * pix_per_unit;
    if( pixel_pos < 0 ) {
      pixel_pos += interval;
      first_val -= major_interval_t;
    }

    reverse_increment = inversed_flag;
    // Scroll axes run their values the other way, so the stepping direction flips and pixel_pos
    // changes sign.
    if( scroll_axis ) {
      reverse_increment = !reverse_increment;
      pixel_pos *= -1;
    }

    label_index = 0;
    label_val = first_val;

    if( use_alpha ) {
      alpha = (WelvirioDouble) WelvirioUtil.GetCacheObject( 4 );
      alpha_cs = WelvirioObject.PushAlpha( scr, msg, visibility, alpha );  
      save_alpha = alpha.dvalue;
    }

    // The outline caps reach the major end, the minor end or only the base. They start at the
    // minor end when both tick kinds are drawn and lie on opposite sides.
    if( (outline & 2) != 0 ) {
      if( (outline & 8) != 0 )
        outline_end = major_end;
      else if( (outline & 4) != 0 ) 
        outline_end = minor_end;
      else
        outline_end = aux_start;
	
      if( (outline & 8) != 0 && (outline & 4) != 0 &&
          (major_length >= 0) != (minor_length >= 0) )
        outline_start = minor_end;
      else
        outline_start = aux_start;

      // Fill bit 2 of the tick attribute fills the rectangle between the caps first, so the ticks
      // draw on top of it.
      if( ((int)((WelvirioDDataPoint)((WelvirioLineAttr)tick_attr).fill_type_obj).xf_value & 2) != 0 ) {
        int rect_start, rect_aux, rect_length, rect_width;
        rect_start = (int)(start_limit < end_limit ? start_limit : end_limit);
        rect_aux = (int)(outline_start < outline_end ? outline_start : outline_end);
        rect_length = (int)(end_limit - start_limit >= 0 ?
          end_limit - start_limit : -(end_limit - start_limit)) + 1;
        rect_width = (int)(outline_end - outline_start >= 0 ?
          outline_end - outline_start : -(outline_end - outline_start)) + 1;
        WelvirioXDraw.SetLineAttrs( scr, tick_attr, 1 );
        if( vertical )
          WelvirioXDraw.DrawRect( scr, rect_aux, rect_start, rect_width,
            rect_length, 1, true );
        else
          WelvirioXDraw.DrawRect( scr, rect_start, rect_aux, rect_length, 
            rect_width, 1, true );
      }
    }

    if( draw_major || draw_minor )
      WelvirioXDraw.SetLineAttrs( scr, tick_attr, 0 ); 

    // The walk runs forward from the start pixel for horizontal unreversed or vertical reversed
    // axes, and otherwise backward from the end pixel.
    if( !vertical && !reverse_increment ||
        vertical && reverse_increment ) {
      first_pos = start_st - pixel_pos + center; 
      last_pos = start_st + length_st - 1 + 1e-6; 
      if( draw_major || draw_minor ) {
        // Minor ticks before the first major position are drawn as a separate span, because the
        // first major tick may lie before the start.
        if( draw_minor )
          GXDrawMinorTicks( scr, first_pos - interval, first_pos, aux_start, minor_end,
            start_limit, end_limit, minor_interval, vertical, false, anti_aliasing );
	for( pos = first_pos; pos <= last_pos; pos += interval ) {
	  if( draw_minor )
	    GXDrawMinorTicks( scr, pos, pos + interval, aux_start, minor_end,
              start_limit, end_limit, minor_interval, vertical, false, anti_aliasing );
	  if( draw_major && pos >= start_limit && pos <= end_limit ) {
	    if( vertical )
              WelvirioXDraw.DrawLine( scr, (float)aux_start, (float)pos, (float)major_end, (float)pos,
                anti_aliasing, true );
	    else
	      WelvirioXDraw.DrawLine( scr, (float)pos, (float)aux_start, (float)pos, (float)major_end,
                anti_aliasing, true );
	  }
	}
      }
      // The alpha layer is popped before the labels are drawn.
      if( use_alpha )
	WelvirioObject.PopAlpha( scr, msg, save_alpha, alpha_cs );  

      if( display_tick_labels ) {
	for( pos = first_pos; pos <= last_pos; pos += interval ) {
	  // label_index counts only labels inside the limits, so setup and draw address the same
	  // label_array entries as long as the positions match.
	  if( !positive_only || label_val >= 0.0 ) { 
            if( pos >= start_limit && pos <= end_limit ) {
              GXaxDrawLabel( msg, label_index, anchor_interval, pos, label_val,
                             vertical, interval, setup_labels );
              // When every label is traversed, a later label whose size value is below the first
              // label's sets size_changed.
              if( setup_labels && ((WelvirioDISetupMessage)msg).traverse_all ) {
                if( label_index == 0 )
                  first_label_size = (int)((WelvirioDDataValue)label_size_cs).value;
                else if( (int)((WelvirioDDataValue)label_size_cs).value < first_label_size )
                  size_changed = true;  
              }
              label_index++;
            }
          }

          // label_val advances even for skipped positions, so it stays in step with pos.
          if( scroll_axis )
	    label_val -= major_interval_t;
          else
	    label_val += major_interval_t;
	}
      }
    } else {
      first_pos = start_st + length_st - 1 + pixel_pos - center;
      last_pos = start_st - 1e-6; 
      if( draw_major || draw_minor ) {
        if( draw_minor )
          GXDrawMinorTicks( scr, first_pos + interval, first_pos, aux_start, minor_end,
            start_limit, end_limit, minor_interval, vertical, true, anti_aliasing );
	for( pos = first_pos; pos >= last_pos; pos -= interval ) {
	  if( draw_minor )
	    GXDrawMinorTicks( scr, pos, pos - interval, aux_start, minor_end,
              start_limit, end_limit, minor_interval, vertical, true, anti_aliasing );
	  if( draw_major && pos >= start_limit && pos <= end_limit ) {
	    if( vertical )
              WelvirioXDraw.DrawLine( scr, (float)aux_start, (float)pos, (float)major_end, (float)pos,
                anti_aliasing, true );
	    else
	      WelvirioXDraw.DrawLine( scr, (float)pos, (float)aux_start, (float)pos, (float)major_end,
                anti_aliasing, true );
	  }
	}
      }
      if( use_alpha )
	WelvirioObject.PopAlpha( scr, msg, save_alpha, alpha_cs );  

      if( display_tick_labels ) {
	for( pos = first_pos; pos >= last_pos; pos -= interval ) {
	  if( !positive_only || label_val >= 0.0 ) { 
            if( pos >= start_limit && pos <= end_limit ) {
              GXaxDrawLabel( msg, label_index, anchor_interval, pos, label_val,
                             vertical, interval, setup_labels );
              if( setup_labels && ((WelvirioDISetupMessage)msg).traverse_all ) {
                if( label_index == 0 )
                  first_label_size = (int)((WelvirioDDataValue)label_size_cs).value;
                else if( (int)((WelvirioDDataValue)label_size_cs).value < first_label_size )
                  size_changed = true;  
              }
              label_index++;
            }
          }

          if( scroll_axis )
	    label_val -= major_interval_t;
          else
	    label_val += major_interval_t;
	}
      }
    }

    // Outline lines are drawn last, under their own alpha layer.
    if( outline != 0 ) {
      if( use_alpha ) {
	alpha_cs = WelvirioObject.PushAlpha( scr, msg, visibility, alpha );  
        save_alpha = alpha.dvalue;
      }

      WelvirioXDraw.SetLineAttrs( scr, tick_attr, 0 );

      if( vertical ) {
        if( ( outline & 1 ) != 0 )
          WelvirioXDraw.DrawLine( scr, (float)aux_start, (float)start_limit, (float)aux_start,
            (float)end_limit, anti_aliasing, true );
        if( ( outline & 4 ) != 0 )
          WelvirioXDraw.DrawLine( scr, (float)minor_end, (float)start_limit, (float)minor_end,
            (float)end_limit, anti_aliasing, true );
        if( ( outline & 8 ) != 0 )
          WelvirioXDraw.DrawLine( scr, (float)major_end, (float)start_limit, (float)major_end,
            (float)end_limit, anti_aliasing, true );
        if( ( outline & 2 ) != 0 ) {
          WelvirioXDraw.DrawLine( scr, (float)outline_start, (float)start_limit, (float)outline_end,
            (float)start_limit, anti_aliasing, true );
          WelvirioXDraw.DrawLine( scr, (float)outline_start, (float)end_limit, (float)outline_end,
            (float)end_limit, anti_aliasing, true );
        }
      }
      else {
        if( ( outline & 1 ) != 0 )
          WelvirioXDraw.DrawLine( scr, (float)start_limit, (float)aux_start, (float)end_limit,
            (float)aux_start, anti_aliasing, true );
        if( ( outline & 4 ) != 0 )
          WelvirioXDraw.DrawLine( scr, (float)start_limit, (float)minor_end, (float)end_limit,
            (float)minor_end, anti_aliasing, true );
        if( ( outline & 8 ) != 0 )
          WelvirioXDraw.DrawLine( scr, (float)start_limit, (float)major_end, (float)end_limit,
            (float)major_end, anti_aliasing, true );
        if( ( outline & 2 ) != 0 ) {
          WelvirioXDraw.DrawLine( scr, (float)start_limit, (float)outline_start, (float)start_limit,
            (float)outline_end, anti_aliasing, true );
          WelvirioXDraw.DrawLine( scr, (float)end_limit, (float)outline_start, (float)end_limit,
            (float)outline_end, anti_aliasing, true );
        }
      }
  
      if( use_alpha )
	WelvirioObject.PopAlpha( scr, msg, save_alpha, alpha_cs );  
    }

    if( alpha != null ) {
      WelvirioUtil.FreeCacheObject( alpha, 4 );
      alpha = null;
    }
  
    return size_changed;
  }

  [DebuggerHidden]
  static internal double AdjustStartByGMT( int axis_type, double start_value_round, double major_interval ) {
    if( axis_type == 3 || axis_type == 10 ) {
      double gmt_offset = TimeZoneInfo.Local.GetUtcOffset(
        WelvirioCS.epoch_time.AddSeconds( start_value_round ) ).TotalSeconds;

      double gmt_offset_remainder;
      if( major_interval != 0 )
        gmt_offset_remainder = gmt_offset % major_interval;
      else
        gmt_offset_remainder = gmt_offset;

      start_value_round -= gmt_offset_remainder;
    }
    return start_value_round;
  }

  [DebuggerHidden]
  static internal double GetLeapDaysSecs( int axis_type, double base_time ) {
    switch( axis_type ) {
    case 3: 
    case 10:
      break;
    default:
      return 0;
    }

    DateTime d = WelvirioCS.epoch_time.AddSeconds( base_time );
    d = new DateTime( d.Year, 1, 1, 0, 0, 0, DateTimeKind.Local ).ToUniversalTime();
    long d_ticks = ( d.Ticks - WelvirioCS.epoch_offset )/(long)10000000;
    int gmt_offset_local = (int)TimeZoneInfo.Local.GetUtcOffset( d ).TotalSeconds;

    double leap_days = d_ticks % 31536000L + gmt_offset_local;

    return leap_days;
  }

  [DebuggerHidden]
  internal void GXaxDrawLabel( WelvirioMessage msg, int label_index, double aux_pixel_coord,
    double main_pixel_coord, double time_pos, bool vertical, double interval,
    bool setup_labels ) {
    WelvirioObject label_obj;
    WelvirioLabelData text_struct;
    double width, height;

    text_struct = axGetLabelStruct( label_index, setup_labels );
    if( text_struct == null ) 
      return;

    label_obj = tick_label_obj;

    int label_type = ((WelvirioText)label_obj).type;

    if( setup_labels ) {
      // In setup the label string is rebuilt only when the entry is new or holds another value.
      // Its transformed text is cleared so DrawText refills it.
      if( !text_struct.filled ||
          text_struct.time != time_pos ) { // label changed since last draw
        text_struct.text_draw.Sval = axGetLabelString( time_pos, 0 );
        text_struct.text_draw.SXfval = null;    
        text_struct.time = time_pos;
        text_struct.filled = true;
      }
    }

    // Label types 4, and type 2 during setup, get a box. Its width is label_width times the pixel
    // spacing, e.g. 0.8 × 50 = 40, and its height is label_height. Vertical axes swap the two
    // before calling DrawText.
    if( label_type == 4 || label_type == 2 && setup_labels ) {
      width = ((WelvirioDDataPoint)label_width).xf_value * interval;
      height = ((WelvirioDDataPoint)label_height).xf_value;
    }
    else {
      width = 0;  
      height = 0;
    }

    if( vertical )
      DrawText( msg, label_obj, text_struct.text_draw, height, width,
        aux_pixel_coord, main_pixel_coord, vertical, setup_labels );
    else
      DrawText( msg, label_obj, text_struct.text_draw, width, height,
        aux_pixel_coord, main_pixel_coord, vertical, setup_labels );
  }

  [DebuggerHidden]
  internal string axGetLabelString( double time_pos, int label_type ) {
    string format;
    int axis_type;
    bool abs_time;

    axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;
    
    // Check callback formatter:
    
    if( label_func != null ) {
      bool is_time;
      switch( axis_type ) {
      case 3:
      case 4:
      case 10:
      case 11:
        is_time = true;
        break;
      default:
        is_time = false;
        break;
      }
      // The callback gets the value, its truncated whole part and the remaining fraction.
      long xi = (long)time_pos;
      string callback_format = label_func.GetString( this, (WelvirioLabelType)label_type,
        is_time ? WelvirioValueType.TIME_VALUE : WelvirioValueType.NUMERIC_VALUE,
        time_pos, xi, time_pos - xi, null );  
      if( callback_format != null )
        return callback_format;
    }

    switch( axis_type ) {
    case 3: 
    case 4: 
    case 10: 
    case 11: {
      abs_time = axis_type == 3 || axis_type == 10;

      string ms_fmt = ((WelvirioSDataValue)((WelvirioDataPoint)ms_format).data_obj).xf_value;

      if( parsed_format == null ) {
        format = ((WelvirioSDataValue)((WelvirioDataPoint)time_format).data_obj).xf_value;
        parsed_format = ConvertTimeFormat( format );
      }

      return GetTimeLabel( time_pos, null, parsed_format, ms_fmt, abs_time );
    }

    default: {
      format = ((WelvirioSDataValue)((WelvirioDataPoint)label_format).data_obj).xf_value;
      return WelvirioUtil.printf( format, time_pos );
    }
    }
  }

  [DebuggerHidden]
  internal static string GetTimeLabel( double time_pos, string format,
    string parsed_format, string ms_format, bool abs_time ) {
    if( parsed_format == null && format != null) {
      parsed_format = ConvertTimeFormat( format );
    }
    if( parsed_format == null || parsed_format.Length == 0 ) {
      WelvirioGlobal.ErrorHandler( "No date/time format specified.", 2, null );
      return "";
    }

    string ltime_format;
    long xi = (long) time_pos;
    // Milliseconds come from the fraction: 12.5 gives 500, which ms format .%03.0f turns into
    // .500, appended to the time text.
    long millisecs = (long)( (time_pos - xi) * 1000.0 );
    DateTime d = WelvirioCS.epoch_time.AddSeconds( time_pos );

    // Absolute times are converted to local time; relative ones stay as offsets from the epoch.
    if( abs_time )
      d = d.ToLocalTime();

    ltime_format = d.ToString( parsed_format );

    if( ms_format == null || ms_format.Length == 0 )
      return ltime_format;
    
    string after_ms_format = WelvirioUtil.printf( ms_format, (double)millisecs );
    return ltime_format + after_ms_format;
  }

  [DebuggerHidden]
  internal static string ConvertTimeFormat( string format ) {
    format = ExtractTimeFormat( format );

    if( format == null || format.Length == 0 ) 
      return "";

    int i, len = format.Length;
    char c;
    bool format_flag;
    // Three times the input length covers the common growth of one character into a backslash plus
    // the character.
    System.Text.StringBuilder output_format = new System.Text.StringBuilder( len * 3 );
    
    format_flag = false;
    for( i = 0; i < len; i++ ) {
      c = format[i];
      switch( c ) {
      case '%':
	if( format_flag ) {
	  output_format.Append( "\\%" );
	  format_flag = false;
	  continue;
        }
	else {
	  format_flag = true;
	  continue;
	}
      
      case 'a': 
      case 'A': 
      case 'b': 
      case 'B': 
      case 'c': 
      case 'C': 
      case 'd': 
      case 'D': 
      case 'e': 
      case 'F': 
      case 'h': 
      case 'H': 
      case 'I': 
      case 'j': 
      case 'k': 
      case 'l': 
      case 'm': 
      case 'M': 
      case 'r': 
      case 'R': 
      case 's': 
      case 'S':
      case 'T':
      case 'y': 
      case 'Y': 
      case 'z': 
      case 'Z': 
	if( format_flag ) {      
          switch( c ) {
          case 'a': 
            output_format.Append( "ddd" );
            break;
          case 'A': 
            output_format.Append( "dddd" );
            break;
          case 'b': 
            output_format.Append( "MMM" );
            break;
          case 'B': 
            output_format.Append( "MMMM" );
            break;
          case 'c': 
            // %c, %s, %x and %X follow WelvirioGlobal.us_locale for 12- or 24-hour time and for
            // date order.
            if( WelvirioGlobal.us_locale )
              output_format.Append( "ddd MMM dd hh:mm:ss tt yyyy" );
            else
              output_format.Append( "ddd MMM dd HH:mm:ss yyyy" );
            break;
          case 'd': 
            output_format.Append( "dd" );
            break;
          case 'D': 
            output_format.Append( "MM/dd/yy" );
            break;
          case 'e': 
            output_format.Append( "d" );
            break;
          case 'F': 
            output_format.Append( "yyyy-MM-dd" );
            break;
          case 'h': 
            output_format.Append( "MMM" );
            break;
          case 'H': 
            output_format.Append( "HH" );
            break;
          case 'I': 
            output_format.Append( "hh" );
            break;
          case 'k': 
            output_format.Append( "H" );
            break;
          case 'l': 
            output_format.Append( "h" );
            break;
          case 'm': 
            output_format.Append( "MM" );
            break;
          case 'M': 
            output_format.Append( "mm" );
            break;
          case 'r': 
            output_format.Append( "hh:mm:ss tt" );
            break;
          case 'R': 
            output_format.Append( "HH:mm" );
            break;
          case 's': 
            if( WelvirioGlobal.us_locale )
              output_format.Append( "ddd MMM dd hh:mm:ss tt yyyy" );
            else
              output_format.Append( "ddd MMM dd HH:mm:ss yyyy" );
            break;
          case 'S':             
            output_format.Append( "ss" );
            break;
          case 'T': 
            output_format.Append( "HH:mm:ss" );
            break;
          case 'y':             
            output_format.Append( "yy" );
            break;
          case 'Y': 
            output_format.Append( "yyyy" );
            break;
          case 'z': 
            output_format.Append( "zzz" );
            break;
          case 'Z': 
            output_format.Append( "K" );
            break;

          case 'C':             
          case 'j':             
            WelvirioGlobal.ErrorHandler( "Skipping not supported time format: <%" + c + ">", 
              2, null );
            break;

          default:
            WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
            break;
          }

          format_flag = false;
          continue;
        }
	else 
	  break;

      case 'p': 
      case 'P': 
	if( format_flag ) {      
	  output_format.Append( "tt" );
	  format_flag = false;
	  continue;
        }
	else 
	  break;

      case 't': 
	if( format_flag ) {      
	  output_format.Append( '\t' );
	  format_flag = false;
	  continue;
        }
	else 
	  break;

      case 'n': 
	if( format_flag ) {      
	  output_format.Append( '\n' );
	  format_flag = false;
	  continue;
        }
	else 
	  break;

      case 'x': 
	if( format_flag ) {      
          if( WelvirioGlobal.us_locale )
            output_format.Append( "MM/dd/yyyy" );
          else
            output_format.Append( "dd/MM/yyyy" );
	  format_flag = false;
	  continue;
        }
	else 
	  break;

      case 'X': 
	if( format_flag ) {      
          if( WelvirioGlobal.us_locale )
            output_format.Append( "hh:mm:ss tt" );
          else
            output_format.Append( "HH:mm:ss" );
	  format_flag = false;
	  continue;
        }
	else 
	  break;

      default:
	if( format_flag ) {
          WelvirioGlobal.ErrorHandler( "Skipping not supported time format: <%" + c + ">", 
            2, null );
	  format_flag = false;
	  continue;
        }
	else 
	  break;
      }

      if( format_flag ) {
	WelvirioGlobal.ErrorHandler( "Skipping a stray % in the time format.",
          2, null );
        format_flag = false;
      }

      output_format.Append( '\\' );
      output_format.Append( c );
    }

    // A trailing % is reported and dropped.
    if( format_flag ) {
      WelvirioGlobal.ErrorHandler( "Skipping a stray % at the end of the time format.",
        2, null );
    }

    return output_format.ToString();
  }

  [DebuggerHidden]
  internal static string ExtractTimeFormat( string format ) {
    if( format == null || format.Length == 0 )
      return format;

    if( format[0] != '$' ) // No special chars.
      return format;

    int index = format.IndexOf( "<c#>" ); 
    if( index != -1 ) {
      int end_index = format.IndexOf( "</c#>" ); 
      if( end_index != -1 ) {
        return format.Substring( index + "<c#>".Length,
            end_index - (index + "<c#>".Length) );
      } else {
        WelvirioGlobal.ErrorHandler( "Missing </c#> in C# time format.", 2, null );
        return "%x%n%X"; 
      }
    } else if( format.IndexOf( "<java>" ) != -1 ||
        format.IndexOf( "<c_unix>" ) != -1 ||
        format.IndexOf( "<c_windows>" ) != -1 ) {
        WelvirioGlobal.ErrorHandler( "Missing C# time format.", 2, null );
        return "%x%n%X"; 
    }

    return format;
  }

  [DebuggerHidden]
  internal static void DrawText( WelvirioMessage msg, WelvirioObject label_obj, WelvirioTextDrawData text_struct,
    double label_width, double label_height, double aux_pixel_coord, double main_pixel_coord,
    bool left_right, bool setup ) {

    WelvirioObject text_data_obj, point1_obj_cs = null, point2_obj_cs = null, point3_obj_cs = null;
    int type;
    int text_location_bits = 0, anchoring_bits = 0;

    text_data_obj = ((WelvirioDataPoint)((WelvirioText)label_obj).text_data_obj).data_obj;

    type = ((WelvirioText)label_obj).type;

    if( setup ) {
      if( text_struct != null ) {
        ((WelvirioSDataValue)text_data_obj).value = text_struct.Sval;
        text_data_obj.obChangeLocalVP( label_obj );
      }

      // Type 4 text uses three points and type 2 uses two; only these types get a box from the
      // label width and height.
      if( type == 4 ) { // Setup loc points too.    
        point3_obj_cs = ((WelvirioDataPoint)((WelvirioText)label_obj).point3_obj).data_obj;
        point3_obj_cs.obChangeLocalVP( label_obj );
      }

      if( type == 4 || type == 2 ) { // Setup loc points:
	point2_obj_cs = ((WelvirioDataPoint)((WelvirioText)label_obj).point2_obj).data_obj;
	point2_obj_cs.obChangeLocalVP( label_obj );

	int value = (int)((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioText)label_obj).anchoring_obj).data_obj).value;
	text_location_bits = value & 0xf; // Least significant nibble.
	anchoring_bits = (value & 0xf0 ) >> 4; // Most significant nibble.
      }

      point1_obj_cs = ((WelvirioDataPoint)((WelvirioText)label_obj).point1_obj).data_obj;
      point1_obj_cs.obChangeLocalVP( label_obj );

    } else {
      if( type == 4 ) {
        point1_obj_cs = ((WelvirioDataPoint)((WelvirioText)label_obj).point1_obj).data_obj;
        point2_obj_cs = ((WelvirioDataPoint)((WelvirioText)label_obj).point2_obj).data_obj;
        point3_obj_cs = ((WelvirioDataPoint)((WelvirioText)label_obj).point3_obj).data_obj;

        int value = (int)((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioText)label_obj).anchoring_obj).data_obj).value;
        text_location_bits = value & 0xf; // Least significant nibble.
        anchoring_bits = (value & 0xf0 ) >> 4; // Most significant nibble.
      }
    }

    if( setup || type == 4 ) {
      // left_right puts the aux coordinate on x and the main coordinate on y, as vertical axes
      // need.
      if( left_right) { // Left to right for y axes.
        ((WelvirioGDataValue)point1_obj_cs).value.x = aux_pixel_coord;
        ((WelvirioGDataValue)point1_obj_cs).value.y = main_pixel_coord;
      } else {
        ((WelvirioGDataValue)point1_obj_cs).value.x = main_pixel_coord;
        ((WelvirioGDataValue)point1_obj_cs).value.y = aux_pixel_coord;
      }

      switch( type ) {
      case 2: {
	((WelvirioGDataValue)point2_obj_cs).value.CopyFrom( ((WelvirioGDataValue)point1_obj_cs).value );
        // For type 2, point2 starts at point1, grows by the height per anchoring_bits and then by
        // the width per text_location_bits. Example: anchor 0 and location 0 with width 40 and
        // height 100 at (200,500) give (180,450) to (220,550).
        switch( anchoring_bits ) {
	case 1: // bottom, top of label
	  ((WelvirioGDataValue)point2_obj_cs).value.y += label_height;
	  break;
        case 2: // top, bottom
	  ((WelvirioGDataValue)point2_obj_cs).value.y -= label_height;
	  break;
        default: // middle
	  ((WelvirioGDataValue)point1_obj_cs).value.y -= label_height/2;
	  ((WelvirioGDataValue)point2_obj_cs).value.y += label_height/2;
	  break;
        }
        switch( text_location_bits ) {
	case 1: // Right (second) and left (first) 
	  ((WelvirioGDataValue)point2_obj_cs).value.x += label_width;
	  break;
        case 2: 
	  ((WelvirioGDataValue)point2_obj_cs).value.x -= label_width;          
	  break;
        default:
	  ((WelvirioGDataValue)point1_obj_cs).value.x -= label_width/2;
	  ((WelvirioGDataValue)point2_obj_cs).value.x += label_width/2;          
	  break;
        }
	break;
      }

      case 4: 
	((WelvirioGDataValue)point2_obj_cs).value.CopyFrom( ((WelvirioGDataValue)point1_obj_cs).value );
        ((WelvirioGDataValue)point3_obj_cs).value.CopyFrom( ((WelvirioGDataValue)point1_obj_cs).value );
        // Type 4 follows the same scheme with point3 taking the height; codes outside the listed
        // cases leave the points stacked.
        switch( anchoring_bits ) {
	case 1: // bottom, top
	  ((WelvirioGDataValue)point3_obj_cs).value.y += label_height;
	  break;             
        case 2: // top, bottom
	  ((WelvirioGDataValue)point3_obj_cs).value.y -= label_height;
	  break;
        case 0: // middle
	  ((WelvirioGDataValue)point1_obj_cs).value.y -= label_height/2;
	  ((WelvirioGDataValue)point2_obj_cs).value.y -= label_height/2;
	  ((WelvirioGDataValue)point3_obj_cs).value.y += label_height/2;
	  break;
        }
        switch( text_location_bits ) {
	case 1: // Right (second) and left (first) 
	  ((WelvirioGDataValue)point2_obj_cs).value.x += label_width;
	  break;
        case 2: 
	  ((WelvirioGDataValue)point1_obj_cs).value.x -= label_width;          
	  ((WelvirioGDataValue)point3_obj_cs).value.x -= label_width;          
	  break;
        case 0: 
	  ((WelvirioGDataValue)point1_obj_cs).value.x -= label_width/2;
	  ((WelvirioGDataValue)point2_obj_cs).value.x += label_width/2;          
	  ((WelvirioGDataValue)point3_obj_cs).value.x -= label_width/2;          
	  break;
        }
        break;
      }
    }

    if( !setup && type == 4 ) { 
      // Update location points for display:
      point1_obj_cs = ((WelvirioText)label_obj).point1_obj;
      point2_obj_cs = ((WelvirioText)label_obj).point2_obj;
      point3_obj_cs = ((WelvirioText)label_obj).point3_obj;

      ((WelvirioGDataPoint)point1_obj_cs).xf_value.CopyFrom( ((WelvirioGDataValue)((WelvirioDataPoint)point1_obj_cs).data_obj).value );
      ((WelvirioGDataPoint)point2_obj_cs).xf_value.CopyFrom( ((WelvirioGDataValue)((WelvirioDataPoint)point2_obj_cs).data_obj).value );
      ((WelvirioGDataPoint)point3_obj_cs).xf_value.CopyFrom( ((WelvirioGDataValue)((WelvirioDataPoint)point3_obj_cs).data_obj).value );
    }
     
    // Without a cache entry the text is sent as is. In setup, the resulting text and bbox are
    // stored in the entry; in draw, they are restored, the cached text is swapped in for the send
    // and the old one put back.
    if( text_struct == null ) {
      label_obj.obSendMessage( msg );
    }
    else if( setup ) {
      label_obj.obSendMessage( msg );
      text_struct.SXfval = ((WelvirioSDataValue)text_data_obj).xf_value;
      text_struct.bbox.CopyFrom( ((WelvirioDrawable)label_obj).bbox );
    } else { 
      ((WelvirioDrawable)label_obj).bbox.CopyFrom( text_struct.bbox );

      string save_value = ((WelvirioSDataValue)text_data_obj).xf_value;
      string value = text_struct.SXfval;
      int len = value.Length;
      ((WelvirioSDataValue)text_data_obj).xf_value = value;
      if( len != 0 )
        WelvirioCS.GetChars( value, 0, len, ((WelvirioText)label_obj).char_array, 0 );

      label_obj.obSendMessage( msg );

      ((WelvirioSDataValue)text_data_obj).xf_value = save_value;
    }
  }

  /// <summary>
  /// Returns the cache entry at label_index. Only during setup is a new entry from cache type 16
  /// added; in draw mode a missing entry is reported and null is returned.
  /// </summary>
  WelvirioLabelData axGetLabelStruct( int label_index, bool setup_labels ) {
    WelvirioObject array_cs = label_array;
    if( label_index < ((WelvirioDynArray)array_cs).size ) {
      return (WelvirioLabelData)((WelvirioDynArray)array_cs).array[label_index];
    }

    if( !setup_labels ) {
      WelvirioGlobal.ErrorHandler( "Missing label struct.", 0, null );
      return null;
    }

    WelvirioLabelData new_label = (WelvirioLabelData)WelvirioUtil.GetCacheObject( 16 );
    ((WelvirioContainer)array_cs).Add( new_label, 0, 0, null, null ); 

    return new_label;
  }

  [DebuggerHidden]
  internal void axFreeLabelArray( bool destroy_array ) {
    WelvirioObject array_cs = label_array;
    if( array_cs == null ) return;

    for( int i = 0, count = ((WelvirioDynArray)array_cs).size; i < count; i ++ ) {
      WelvirioLabelData obj = (WelvirioLabelData) ((WelvirioDynArray)array_cs).array[i];
      if( obj == null ) continue;

      WelvirioUtil.FreeCacheObject( obj, 16 );
      obj = null;
    }
    
    if( destroy_array ) {
      label_array = null;
    }
    else {
      ( (WelvirioBasicContainer)array_cs ).Flush( 0 );
    }
  }

  [DebuggerHidden]
  internal void GXDrawMinorTicks( WelvirioObject scr, double ticks_start, double ticks_end, double fixed_start,
    double fixed_end, double start_limit, double end_limit, double minor_interval, bool vertical,
    bool inversed_direction, int anti_aliasing ) {

    double start_st;

    if( !inversed_direction ) {
      ticks_start += minor_interval;
      ticks_end -= 0.9;
      for( start_st = ticks_start; start_st <= ticks_end;
				     start_st += minor_interval ) {
        if( start_st < start_limit ) 
          continue;
        if( start_st > end_limit ) 
          break;

        if( vertical ) 
	  WelvirioXDraw.DrawLine( scr, (float)fixed_start, (float)start_st, (float)fixed_end, 
	    (float)start_st, anti_aliasing, true );
        else 
	  WelvirioXDraw.DrawLine( scr, (float)start_st, (float)fixed_start, (float)start_st,
            (float)fixed_end, anti_aliasing, true );
      }
    }
    else {
      ticks_start -= minor_interval;
      ticks_end += 0.9;
      for( start_st = ticks_start; start_st >= ticks_end;
				     start_st -= minor_interval ) {
        if( start_st > end_limit ) 
          continue;
        if( start_st < start_limit ) 
          break;

        if( vertical ) 
	  WelvirioXDraw.DrawLine( scr, (float)fixed_start, (float)start_st, (float)fixed_end, 
	    (float)start_st, anti_aliasing, true );
        else 
	  WelvirioXDraw.DrawLine( scr, (float)start_st, (float)fixed_start, (float)start_st,
            (float)fixed_end, anti_aliasing, true );
      }
    }
  }

  [DebuggerHidden]
  internal WelvirioDouble axPositionToValue( double coord ) {
    double cmp_val;
    double dval;

    int direction_value = (int)((WelvirioDDataPoint)direction).xf_value;
    bool vertical = (direction_value & 8) != 0;
    // reverse_direction is true for a vertical axis or an inverted one, but not both. Types 1 and
    // 2 measure from the pixel end when it is set; types 3 to 13 do so when it is clear.
    bool reverse_direction = vertical != inversed_flag;
    bool relative_time;
    bool inverse;
    bool negate = false;

    int axis_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)axis_type_obj).data_obj).value;
    switch( axis_type ) { 
    case 1:
    case 2:
      cmp_val = ((WelvirioDDataPoint)start).xf_value;
      relative_time = false;
      inverse = reverse_direction;
      break;
    case 4:
    case 11:
      cmp_val = ((WelvirioDDataValue)((WelvirioDataPoint)start).data_obj).value - 
                ((WelvirioDDataPoint)rel_start).xf_value;
      relative_time = true;
      inverse = !reverse_direction;
      break;
    case 3:
    case 5:
    case 6:
    case 7:
    case 8:
    case 9:
    case 10:
    case 12:
    case 13:
      cmp_val = ((WelvirioDDataValue)((WelvirioDataPoint)start).data_obj).value;
      relative_time = true;
      inverse = !reverse_direction;
      break;
    default:
      // For default types, an inverted range negates the distance and flips the direction. The
      // result is then subtracted from high_d or added to low_d.
      if( inversed_range_flag ) {
        negate = true;
        reverse_direction = !reverse_direction;
      }
      
      if( reverse_direction ) {
        cmp_val = high_d;
        relative_time = true;
      } else {
        cmp_val = low_d;
        relative_time = false;
      }

      inverse = false;
      break;
    }

    if( inverse ) {
      coord += pix_center;
      dval = scr_end_d - coord;
    } else {
      coord -= pix_center;
      dval = coord - scr_start_d;
    }

    if( pix_per_unit == 0 ) 
      return null;
    dval /= pix_per_unit;

    if( negate ) 
      dval *= -1.0;

    if( relative_time )
      dval = cmp_val - dval;
    else
      dval += cmp_val;

    return WelvirioUtil.NewDoubleValue( dval );
  }

  [DebuggerHidden]
  internal String axGetTooltipString( double x, double y, string format ) {
    WelvirioDouble value = PositionToValueInternal( null, x, y, false, false ); 
    if( value == null )
      return null;

    string label =
      WelvirioChart.ProcessTooltipFormat( this, null, format, value.dvalue );

    if( value != null ) {
      WelvirioUtil.FreeCacheObject( value, 4 );  
      value = null;
    }

    return label;
  }

  /// <summary>
  /// Maps attribute ids to child settings, with several ids sharing one child: 310 and 314 give
  /// start, 344 to 346 direction, and 347 to 349 the type. Ids 337 and 338 go to the axis label and
  /// 326 returns graph_use as a new double. An unknown id is reported and yields null.
  /// </summary>
  public object GetSpecAttribute( int attr_id ) {
    switch( attr_id ) {
    case 29:
      return point1_obj;

    case 30:
      return point2_obj;

    case 129:
      return inversed_obj;

    case 299:
      return tick_obj;

    case 301: 
      return tick_label_obj;

    case 302: 
      return axis_label_obj;

    case 310:
    case 314:
      return start;

    case 315:
      return length;

    case 317:
      return low;

    case 318:
      return high;

    case 319:
      return low_offset;

    case 320:
      return high_offset;

    case 321:
      return range_lock;

    case 332:
      return minor_tick_length;

    case 333:
      return major_tick_length;

    case 334:
      return label_offset;

    case 335:
      return axis_label_offset;

    case 336:
      return axis_label_position;

    case 339:
      return label_width;

    case 340:
      return label_height;

    case 341:
      return major_tick_interval;

    case 342:
      return minor_tick_interval;

    case 343:
      return major_tick_offset;

    case 344:
    case 345:
    case 346:
      return direction;

    case 347:
    case 348:
    case 349:
      return axis_type_obj;

    case 352:
      return draw_outline;

    case 353:
      return round_pos;

    case 394:
      return fix_leap_years;

    case 356:
      return ruler_scale;

    case 360:
      return rel_start;

    case 357:
      return label_format;

    case 361:
      return time_format;

    case 358:
      return ms_format;

    case 359:
      return tooltip_format;

    case 290:
      return label_func;

    case 326:
      return WelvirioUtil.NewDoubleValue( graph_use );

    case 337:
    case 338:
      return ((WelvirioInterface)axis_label_obj).GetSpecAttribute( attr_id );
    }

    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    return null;
  }

  /// <summary>
  /// For each child id, a current child of ob_type 3 takes the new value through
  /// WelvirioAttribute.SetAttr; otherwise attr replaces the child, and the result says whether it
  /// was non-null. Id 290 accepts only a WelvirioLabelFormatter, and 326 truncates the double to a
  /// byte, so 2.7 becomes 2. Ids 337 and 338 go to the axis label; unknown ids are reported and
  /// return false.
  /// </summary>
  public bool SetSpecAttribute( int attr_id, object attr ) {
    switch( attr_id ) {
    case 29:
      if( point1_obj != null &&
	point1_obj.ob_type == 3 )
	return WelvirioAttribute.SetAttr( point1_obj, attr );
      else
        return ( point1_obj = (WelvirioObject)attr) != null;

    case 30:
      if( point2_obj != null &&
	point2_obj.ob_type == 3 )
	return WelvirioAttribute.SetAttr( point2_obj, attr );
      else
        return ( point2_obj = (WelvirioObject)attr) != null;

    case 129:
      if( inversed_obj != null &&
	inversed_obj.ob_type == 3 )
	return WelvirioAttribute.SetAttr( inversed_obj, attr );
      else
        return ( inversed_obj = (WelvirioObject)attr) != null;

    case 299:
      if( tick_obj != null &&
	tick_obj.ob_type == 3 )
	return WelvirioAttribute.SetAttr( tick_obj, attr );
      else
	return ( tick_obj = (WelvirioObject)attr) != null;

    case 301: 
      if( tick_label_obj != null &&
	tick_label_obj.ob_type == 3 )
	return WelvirioAttribute.SetAttr( tick_label_obj, attr );
      else
        return ( tick_label_obj = (WelvirioObject)attr) != null;

    case 302: 
      if( axis_label_obj != null &&
	axis_label_obj.ob_type == 3 )
	return WelvirioAttribute.SetAttr( axis_label_obj, attr );
      else
        return ( axis_label_obj = (WelvirioObject)attr) != null;

    case 310:
    case 314:
      if( start != null &&
	start.ob_type == 3 )
	return WelvirioAttribute.SetAttr( start, attr );
      else
        return ( start = (WelvirioObject)attr) != null;

    case 315:
      if( length != null &&
	length.ob_type == 3 )
	return WelvirioAttribute.SetAttr( length, attr );
      else
        return ( length = (WelvirioObject)attr) != null;

    case 317:
      if( low != null &&
	low.ob_type == 3 )
	return WelvirioAttribute.SetAttr( low, attr );
      else
        return ( low = (WelvirioObject)attr) != null;

    case 318:
      if( high != null &&
	high.ob_type == 3 )
	return WelvirioAttribute.SetAttr( high, attr );
      else
        return ( high = (WelvirioObject)attr) != null;

    case 319:
      if( low_offset != null &&
	low_offset.ob_type == 3 )
	return WelvirioAttribute.SetAttr( low_offset, attr );
      else
        return ( low_offset = (WelvirioObject)attr) != null;

    case 320:
      if( high_offset != null &&
	high_offset.ob_type == 3 )
	return WelvirioAttribute.SetAttr( high_offset, attr );
      else
        return ( high_offset = (WelvirioObject)attr) != null;

    case 321:
      if( range_lock != null &&
	range_lock.ob_type == 3 )
	return WelvirioAttribute.SetAttr( range_lock, attr );
      else
        return ( range_lock = (WelvirioObject)attr) != null;

    case 332:
      if( minor_tick_length != null &&
	minor_tick_length.ob_type == 3 )
	return WelvirioAttribute.SetAttr( minor_tick_length, attr );
      else
        return ( minor_tick_length = (WelvirioObject)attr) != null;

    case 333:
      if( major_tick_length != null &&
	major_tick_length.ob_type == 3 )
	return WelvirioAttribute.SetAttr( major_tick_length, attr );
      else
        return ( major_tick_length = (WelvirioObject)attr) != null;

    case 334:
      if( label_offset != null &&
	label_offset.ob_type == 3 )
	return WelvirioAttribute.SetAttr( label_offset, attr );
      else
        return ( label_offset = (WelvirioObject)attr) != null;

    case 335:
      if( axis_label_offset != null &&
	axis_label_offset.ob_type == 3 )
	return WelvirioAttribute.SetAttr( axis_label_offset, attr );
      else
        return ( axis_label_offset = (WelvirioObject)attr) != null;

    case 336:
      if( axis_label_position != null &&
	axis_label_position.ob_type == 3 )
	return WelvirioAttribute.SetAttr( axis_label_position, attr );
      else
        return ( axis_label_position = (WelvirioObject)attr) != null;

    case 339:
      if( label_width != null &&
	label_width.ob_type == 3 )
	return WelvirioAttribute.SetAttr( label_width, attr );
      else
        return ( label_width = (WelvirioObject)attr) != null;

    case 340:
      if( label_height != null &&
	label_height.ob_type == 3 )
	return WelvirioAttribute.SetAttr( label_height, attr );
      else
        return ( label_height = (WelvirioObject)attr) != null;

    case 341:
      if( major_tick_interval != null &&
	major_tick_interval.ob_type == 3 )
	return WelvirioAttribute.SetAttr( major_tick_interval, attr );
      else
        return ( major_tick_interval = (WelvirioObject)attr) != null;

    case 342:
      if( minor_tick_interval != null &&
	minor_tick_interval.ob_type == 3 )
	return WelvirioAttribute.SetAttr( minor_tick_interval, attr );
      else
        return ( minor_tick_interval = (WelvirioObject)attr) != null;

    case 343:
      if( major_tick_offset != null &&
	major_tick_offset.ob_type == 3 )
	return WelvirioAttribute.SetAttr( major_tick_offset, attr );
      else
        return ( major_tick_offset = (WelvirioObject)attr) != null;

    case 344:
    case 345:
    case 346:
      if( direction != null &&
	direction.ob_type == 3 )
	return WelvirioAttribute.SetAttr( direction, attr );
      else
        return ( direction = (WelvirioObject)attr) != null;

    case 347:
    case 348:
    case 349:
      if( axis_type_obj != null &&
	axis_type_obj.ob_type == 3 )
	return WelvirioAttribute.SetAttr( axis_type_obj, attr );
      else
        return ( axis_type_obj = (WelvirioObject)attr) != null;

    case 352:
      if( draw_outline != null &&
	draw_outline.ob_type == 3 )
	return WelvirioAttribute.SetAttr( draw_outline, attr );
      else
        return ( draw_outline = (WelvirioObject)attr) != null;

    case 353:
      if( round_pos != null &&
	round_pos.ob_type == 3 )
	return WelvirioAttribute.SetAttr( round_pos, attr );
      else
        return ( round_pos = (WelvirioObject)attr) != null;

    case 394:
      if( fix_leap_years != null &&
	fix_leap_years.ob_type == 3 )
	return WelvirioAttribute.SetAttr( fix_leap_years, attr );
      else
        return ( fix_leap_years = (WelvirioObject)attr) != null;

    case 356:
      if( ruler_scale != null &&
	ruler_scale.ob_type == 3 )
	return WelvirioAttribute.SetAttr( ruler_scale, attr );
      else
        return ( ruler_scale = (WelvirioObject)attr) != null;

    case 360:
      if( rel_start != null &&
	rel_start.ob_type == 3 )
	return WelvirioAttribute.SetAttr( rel_start, attr );
      else
        return ( rel_start = (WelvirioObject)attr) != null;

    case 357:
      if( label_format != null &&
	label_format.ob_type == 3 )
	return WelvirioAttribute.SetAttr( label_format, attr );
      else
        return ( label_format = (WelvirioObject)attr) != null;

    case 361:
      if( time_format != null &&
	time_format.ob_type == 3 )
	return WelvirioAttribute.SetAttr( time_format, attr );
      else
        return ( time_format = (WelvirioObject)attr) != null;

    case 358:
      if( ms_format != null &&
	ms_format.ob_type == 3 )
	return WelvirioAttribute.SetAttr( ms_format, attr );
      else
        return ( ms_format = (WelvirioObject)attr) != null;

    case 359:
      if( tooltip_format != null &&
	tooltip_format.ob_type == 3 )
	return WelvirioAttribute.SetAttr( tooltip_format, attr );
      else
        return ( tooltip_format = (WelvirioObject)attr) != null;

    case 290:
      if( attr is WelvirioLabelFormatter ) {
        label_func = (WelvirioLabelFormatter)attr;
        return true;
      }
      WelvirioGlobal.ErrorHandler( "Invalid label formatter.", 2, null );
      return false;

    case 326:
      graph_use = (byte)( (WelvirioDouble)attr ).dvalue;
      return true;

    case 337:
    case 338:
      return ((WelvirioInterface)axis_label_obj).SetSpecAttribute( attr_id, attr );
    }

    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    return false;
  }

  /// <summary>
  /// Routes each message type to its handler, and unlisted types return 0 without action. Traversal
  /// types reach every child, types 24 to 26 reach only the end points, and 38 and 39 draw.
  /// </summary>
  public int SendMessage( WelvirioMessage msg ) {
    switch( msg.msg_type ) {
    case 7: 
      return axReset( msg );
    case 5:
      return axHISetup( msg );
    case 6:
      return axDISetup( msg );
    case 19:
      return axChange( msg );
    case 36:
      return axReadWrite( msg );
    case 29:
    case 30:
    case 31:
    case 32:
    case 33:
    case 34:
    case 35:
    case 41:
      return axTraverse( msg ); 
    case 22: 
    case 23: 
      return axIsSelected( msg );
    case 24: 
    case 25: 
    case 26: 
      return axTraverseCP( msg );
    case 16: 
      return obAddToDrawList( msg );
    case 17: 
      return obDeleteFromDrawList( msg );
    case 38: 
    case 39:
      return axDraw( msg );
    }
    return 0;
  }
  
}
}
