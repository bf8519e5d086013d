/*
 * Implements a chart area: a rectangle inside a parent chart that holds its configuration as small
 * data-point sub-objects (axis range, grid, background, cross-hair, marker, level lines and plots)
 * and reacts to messages routed through SendMessage. Change notifications in caChange only raise
 * dirty flags such as attr_change, drawing_change, geom_change and di_created. The next display
 * setup (caDISetup) consumes those flags: it refreshes the attributes, caches the axis-mode flags,
 * and rebuilds the screen rectangle and pixel scales in caDICreate. caDraw then paints the
 * background, grid, plots, level lines, cross-hair and selection marker from that cached state.
 * caHISetup must run first, because later change handling reads the parent chart it stores.
 * caReadWrite streams every sub-object in one fixed order, and the clone constructor copies each
 * one.
 */
using System;
using System.Diagnostics;

namespace MiveMex
{
	/// <summary>
	/// A drawable whose runtime geometry (scr_*, *_pix_per_unit, *_grid_interval_d) is derived from
	/// the data-point fields below and stays valid only until a change clears di_created.
	/// </summary>
	internal class WelvirioChartArea : WelvirioDrawable, WelvirioInterface
	{
		// Resources
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject point1_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject point2_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject background_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject auto_scroll;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject sort_input;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject shared_range;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject grid_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject marker_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject cross_hair_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject draw_grid;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject draw_cross_hair;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject tooltip_mode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject tooltip_format;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject num_plots;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject num_levels;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject plot_array, level_array;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_axis_type;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_grid_interval,y_grid_interval;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_grid_offset,y_grid_offset;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_round_pos,y_round_pos;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_fix_leap_years;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_start, x_length;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_low, x_high;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_ruler_scale;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject y_low,y_high;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject x_inversed_obj,y_inversed_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject keep_interval,keep_samples;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject chart;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject selection_message;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioDataSample selected_sample;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double selected_x, selected_y;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int scr_x, scr_y;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int scr_width, scr_height;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double scr_xd_low, scr_xd_high, scr_yd_low, scr_yd_high;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double scr_width_d, scr_height_d;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double x_pix_center;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double x_pix_per_unit, y_pix_per_unit;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double x_grid_interval_d, y_grid_interval_d;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double cross_hair_x, cross_hair_y;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int x_axis_type_flag;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte draw_order;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool draw_selected, drawing_change, ep_change, range_change, attr_change, factor_change, inversed_x, inversed_y, inversed_range_y;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool trim_flag, scroll_axis_flag, sort_input_flag, ruler_flag, shared_range_flag, selected_visible, cross_hair_drawn;

// Object creation and destruction

		public WelvirioChartArea()
		{ 
			// Builds a default area: background, grid and cross-hair line attributes with fixed
			// use types and anti-aliasing off, a marker, the two corners, and one data point per
			// scalar setting.
			WelvirioObject obj;

			obj_type = 44;
			obj_class = 3;
			obCreate();

			obj = new WelvirioLineAttr(WelvirioLineAttrType.LINE_AND_FILL);
			((WelvirioLineAttr)obj).use_type = 2;
			((WelvirioLineAttr)obj).anti_aliasing = 0;
			background_obj = obj;

			obj = new WelvirioLineAttr(WelvirioLineAttrType.LINE_NO_FILL);
			((WelvirioLineAttr)obj).use_type = 3;
			((WelvirioLineAttr)obj).anti_aliasing = 0;
			grid_obj = obj;

			obj = new WelvirioMarker();
			((WelvirioMarker)obj).erased = 1;
			// Gives the marker a draw type of 8 and an edge colour whose x component is 1.
			WelvirioDDataValue  dpd = (WelvirioDDataValue)((WelvirioDataPoint)((WelvirioMarker)obj).draw_type_obj).data_obj;
			dpd.value = 8;
			WelvirioGDataValue  dpp = (WelvirioGDataValue)((WelvirioDataPoint)((WelvirioMarker)obj).edge_color_obj).data_obj;
			dpp.value.x = 1;
			marker_obj = obj;


			obj = new WelvirioLineAttr( WelvirioLineAttrType.LINE_NO_FILL );
			((WelvirioLineAttr)obj).use_type = 6;
			((WelvirioLineAttr)obj).anti_aliasing = 0;
			cross_hair_obj = obj;

			// Default corners span from -1000 to 1000 on both axes, so the area is 2001 pixels
			// square until they are set.
			point1_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
			dpp = (WelvirioGDataValue)((WelvirioDataPoint)point1_obj).data_obj;
			dpp.value.x = -1000;
			dpp.value.y = -1000;
			point2_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
			dpp = (WelvirioGDataValue)((WelvirioDataPoint)point2_obj).data_obj;
			dpp.value.x = 1000;
			dpp.value.y = 1000;
			x_axis_type = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			draw_grid = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			dpd = (WelvirioDDataValue)((WelvirioDataPoint)draw_grid).data_obj;
			// Grid and cross-hair both start with lines on both axes.
			dpd.value = WelvirioDraw.XGRID_XAXIS|WelvirioDraw.XGRID_YAXIS;
			draw_cross_hair = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			dpd = (WelvirioDDataValue)((WelvirioDataPoint)draw_cross_hair).data_obj;
			dpd.value = WelvirioDraw.XGRID_XAXIS|WelvirioDraw.XGRID_YAXIS;
			tooltip_mode = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			dpd = (WelvirioDDataValue)((WelvirioDataPoint)tooltip_mode).data_obj;
			// Plot count and tooltip mode both start at 1; all the other scalar data points keep
			// the value that new data points start with.
			dpd.value = 1;
			tooltip_format = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
			auto_scroll = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			dpd = (WelvirioDDataValue)((WelvirioDataPoint)auto_scroll).data_obj;
			dpd.value = WelvirioUtil.TRUE;
			sort_input = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			num_plots = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			dpd = (WelvirioDDataValue)((WelvirioDataPoint)num_plots).data_obj;
			dpd.value = 1;
			num_levels = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			shared_range = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			dpd = (WelvirioDDataValue)((WelvirioDataPoint)shared_range).data_obj;
			dpd.value = WelvirioUtil.TRUE;
			keep_interval = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			keep_samples = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_grid_interval = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			y_grid_interval = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_grid_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			y_grid_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_round_pos = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			y_round_pos = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_fix_leap_years = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_start = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_length = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_high = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_low = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_ruler_scale = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			y_high = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			y_low = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			x_inversed_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			y_inversed_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

			// No selection marker and no cross-hair are drawn until they are turned on.
			draw_selected = false;
			cross_hair_drawn = false; // Reset the cursor.
		}

		/// <summary>
		/// Copy constructor behind Clone: each non-null sub-object of the source is cloned with the
		/// same message, null fields stay null, and draw_order is copied by value.
		/// </summary>
		private WelvirioChartArea( WelvirioObject orig_obj, WelvirioMessage msg )
		{
			obj_type = 44;
			obj_class = 3;
			point1_obj = ((WelvirioChartArea)orig_obj).point1_obj == null ? null : ((WelvirioChartArea)orig_obj).point1_obj.obClone(msg);
			point2_obj = ((WelvirioChartArea)orig_obj).point2_obj == null ? null : ((WelvirioChartArea)orig_obj).point2_obj.obClone(msg);
			background_obj = ((WelvirioChartArea)orig_obj).background_obj == null ? null : ((WelvirioChartArea)orig_obj).background_obj.obClone(msg);
			grid_obj = ((WelvirioChartArea)orig_obj).grid_obj == null ? null : ((WelvirioChartArea)orig_obj).grid_obj.obClone(msg);
			marker_obj = ((WelvirioChartArea)orig_obj).marker_obj == null ? null : ((WelvirioChartArea)orig_obj).marker_obj.obClone(msg);
			cross_hair_obj = ((WelvirioChartArea)orig_obj).cross_hair_obj == null ? null : ((WelvirioChartArea)orig_obj).cross_hair_obj.obClone(msg);
			auto_scroll = ((WelvirioChartArea)orig_obj).auto_scroll == null ? null : ((WelvirioChartArea)orig_obj).auto_scroll.obClone(msg);
			sort_input = ((WelvirioChartArea)orig_obj).sort_input == null ? null : ((WelvirioChartArea)orig_obj).sort_input.obClone(msg);
			plot_array = ((WelvirioChartArea)orig_obj).plot_array == null ? null : ((WelvirioChartArea)orig_obj).plot_array.obClone(msg);
			level_array = ((WelvirioChartArea)orig_obj).level_array == null ? null : ((WelvirioChartArea)orig_obj).level_array.obClone(msg);
			shared_range = ((WelvirioChartArea)orig_obj).shared_range == null ? null : ((WelvirioChartArea)orig_obj).shared_range.obClone(msg);
			keep_interval = ((WelvirioChartArea)orig_obj).keep_interval == null ? null : ((WelvirioChartArea)orig_obj).keep_interval.obClone(msg);
			keep_samples = ((WelvirioChartArea)orig_obj).keep_samples == null ? null : ((WelvirioChartArea)orig_obj).keep_samples.obClone(msg);
			draw_grid = ((WelvirioChartArea)orig_obj).draw_grid == null ? null : ((WelvirioChartArea)orig_obj).draw_grid.obClone(msg);
			draw_cross_hair = ((WelvirioChartArea)orig_obj).draw_cross_hair == null ? null : ((WelvirioChartArea)orig_obj).draw_cross_hair.obClone(msg);
			tooltip_mode = ((WelvirioChartArea)orig_obj).tooltip_mode == null ? null : ((WelvirioChartArea)orig_obj).tooltip_mode.obClone(msg);
			tooltip_format = ((WelvirioChartArea)orig_obj).tooltip_format == null ? null : ((WelvirioChartArea)orig_obj).tooltip_format.obClone(msg);
			num_plots = ((WelvirioChartArea)orig_obj).num_plots == null ? null : ((WelvirioChartArea)orig_obj).num_plots.obClone(msg);
			num_levels = ((WelvirioChartArea)orig_obj).num_levels == null ? null : ((WelvirioChartArea)orig_obj).num_levels.obClone(msg);
		
			// draw_order is a plain byte, so it is copied instead of cloned; runtime fields such
			// as chart, the scr_* geometry and the dirty flags start unset in the copy.
			draw_order = ((WelvirioChartArea)orig_obj).draw_order;

			x_axis_type = ((WelvirioChartArea)orig_obj).x_axis_type == null ? null : ((WelvirioChartArea)orig_obj).x_axis_type.obClone(msg);
			x_grid_interval = ((WelvirioChartArea)orig_obj).x_grid_interval == null ? null : ((WelvirioChartArea)orig_obj).x_grid_interval.obClone(msg);
			y_grid_interval = ((WelvirioChartArea)orig_obj).y_grid_interval == null ? null : ((WelvirioChartArea)orig_obj).y_grid_interval.obClone(msg);
			x_grid_offset = ((WelvirioChartArea)orig_obj).x_grid_offset == null ? null : ((WelvirioChartArea)orig_obj).x_grid_offset.obClone(msg);
			y_grid_offset = ((WelvirioChartArea)orig_obj).y_grid_offset == null ? null : ((WelvirioChartArea)orig_obj).y_grid_offset.obClone(msg);
			x_round_pos = ((WelvirioChartArea)orig_obj).x_round_pos == null ? null : ((WelvirioChartArea)orig_obj).x_round_pos.obClone(msg);
			y_round_pos = ((WelvirioChartArea)orig_obj).y_round_pos == null ? null : ((WelvirioChartArea)orig_obj).y_round_pos.obClone(msg);
		x_fix_leap_years = ((WelvirioChartArea)orig_obj).x_fix_leap_years == null ? null : ((WelvirioChartArea)orig_obj).x_fix_leap_years.obClone(msg);
			x_start = ((WelvirioChartArea)orig_obj).x_start == null ? null : ((WelvirioChartArea)orig_obj).x_start.obClone(msg);
			x_length = ((WelvirioChartArea)orig_obj).x_length == null ? null : ((WelvirioChartArea)orig_obj).x_length.obClone(msg);
			x_high = ((WelvirioChartArea)orig_obj).x_high == null ? null : ((WelvirioChartArea)orig_obj).x_high.obClone(msg);
			x_low = ((WelvirioChartArea)orig_obj).x_low == null ? null : ((WelvirioChartArea)orig_obj).x_low.obClone(msg);
			y_high = ((WelvirioChartArea)orig_obj).y_high == null ? null : ((WelvirioChartArea)orig_obj).y_high.obClone(msg);
			y_low = ((WelvirioChartArea)orig_obj).y_low == null ? null : ((WelvirioChartArea)orig_obj).y_low.obClone(msg);
			x_ruler_scale = ((WelvirioChartArea)orig_obj).x_ruler_scale == null ? null : ((WelvirioChartArea)orig_obj).x_ruler_scale.obClone(msg);
			x_inversed_obj = ((WelvirioChartArea)orig_obj).x_inversed_obj == null ? null : ((WelvirioChartArea)orig_obj).x_inversed_obj.obClone(msg);
			y_inversed_obj = ((WelvirioChartArea)orig_obj).y_inversed_obj == null ? null : ((WelvirioChartArea)orig_obj).y_inversed_obj.obClone(msg);

			// The copy starts with no selection marker and no cross-hair.
			draw_selected = false;
			cross_hair_drawn = false; // Reset the cursor.
		}

		/// <summary>
		/// Public cloning entry point; the result is a separate area with cloned sub-objects.
		/// </summary>
		public WelvirioObject Clone( WelvirioMessage msg )
		{
			return new WelvirioChartArea( this, msg );
		}

		[DebuggerHidden()]
		internal WelvirioChartArea( WelvirioMessage msg )
		{
			obj_type = 44;
			obj_class = 3;
			// Reads the fields in the stream's fixed order.
			caReadWrite( msg );

			draw_selected = false;
			cross_hair_drawn = false; // Reset the cursor.
		}

		/// <summary>
		/// Reads and writes with one routine: stream mode 36 writes each field, and any other mode
		/// reads it into the same field. Both directions therefore visit fields in the same order,
		/// and a new field has to be added to both branches at the same position.
		/// </summary>
		int caReadWrite( WelvirioMessage msg )
		{
			WelvirioStream  stream = ((WelvirioSLMessage)msg).stream;
	
			// The corners come first, then the attributes, the arrays and the scalar settings;
			// reordering breaks existing streams.
			if( stream.mode == 36 )
			{
				stream.WriteObject( point1_obj ); // Data
			}
			else point1_obj = stream.ReadObject(); // Data
	
			if( stream.mode == 36 )
			{
				stream.WriteObject( point2_obj ); // Data
			}
			else point2_obj = stream.ReadObject(); // Data
	
			if( stream.mode == 36 )
			{
				stream.WriteObject( background_obj ); // Data
			}
			else background_obj = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( grid_obj ); // Data
			}
			else grid_obj = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( marker_obj ); // Data
			}
			else marker_obj = stream.ReadObject(); // Data
	
			if( stream.mode == 36 )
			{
				stream.WriteObject( cross_hair_obj ); // Data
			}
			else cross_hair_obj = stream.ReadObject(); // Data

			// Arrays may be null; they are written and read as objects like the rest.
			if( stream.mode == 36 )
			{
				stream.WriteObject( plot_array ); // Data
			}
			else plot_array = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( level_array ); // Data
			}
			else level_array = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_axis_type ); // Data
			}
			else x_axis_type = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( draw_grid ); // Data
			}
			else draw_grid = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( draw_cross_hair ); // Data
			}
			else draw_cross_hair = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( tooltip_mode ); // Data
			}
			else tooltip_mode = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( tooltip_format ); // Data
			}
			else tooltip_format = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_grid_interval ); // Data
			}
			else x_grid_interval = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( y_grid_interval ); // Data
			}
			else y_grid_interval = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_grid_offset ); // Data
			}
			else x_grid_offset = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( y_grid_offset ); // Data
			}
			else y_grid_offset = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_round_pos ); // Data
			}
			else x_round_pos = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( y_round_pos ); // Data
			}
			else y_round_pos = stream.ReadObject(); // Data

			// For message type 37 with a stream version below 93 this slot is skipped in both
			// directions and a fresh data point is assigned, so older streams still line up with
			// the fields that follow.
			if( msg.msg_type == 37 &&
				((WelvirioSLMessage)msg).version < 93 )
			{
				x_fix_leap_years = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			}
			else if( stream.mode == 36 )
			{
				stream.WriteObject( x_fix_leap_years ); // Data
			}
			else x_fix_leap_years = stream.ReadObject(); // Data

			// The only field stored as a raw byte rather than an object.
			if( stream.mode == 36 )
			{
				stream.WriteByte( draw_order );
			} else draw_order = stream.ReadByte();

			if( stream.mode == 36 )
			{
				stream.WriteObject( auto_scroll );
			} else auto_scroll = stream.ReadObject();

			if( stream.mode == 36 )
			{
				stream.WriteObject( sort_input );
			} else sort_input = stream.ReadObject();

			if( stream.mode == 36 )
			{
				stream.WriteObject( num_plots );
			} else num_plots = stream.ReadObject();

			if( stream.mode == 36 )
			{
				stream.WriteObject( num_levels );
			} else num_levels = stream.ReadObject();

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_start );
			} else x_start = stream.ReadObject();

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_length ); // Data
			}
			else x_length = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_high ); // Data
			}
			else x_high = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_low ); // Data
			}
			else x_low = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_ruler_scale ); // Data
			}
			else x_ruler_scale = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( y_high ); // Data
			}
			else y_high = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( y_low ); // Data
			}
			else y_low = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( x_inversed_obj ); // Data
			}
			else x_inversed_obj = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( y_inversed_obj ); // Data
			}
			else y_inversed_obj = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( keep_interval ); // Data
			}
			else keep_interval = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( keep_samples ); // Data
			}
			else keep_samples = stream.ReadObject(); // Data

			if( stream.mode == 36 )
			{
				stream.WriteObject( shared_range ); // Data
			}
			else shared_range = stream.ReadObject(); // Data

			// Always reports 0, whether reading or writing.
			return 0;
		}

		/// <summary>
		/// Forwards a message only to the two corner points and returns 1; it serves message types
		/// 24 to 26 and is the first step of every setup; a null corner would throw here.
		/// </summary>
		int  caTraverseCP( WelvirioMessage  msg )
		{
			point1_obj.obSendMessage( msg );
			point2_obj.obSendMessage( msg );
		
			return 1;
		}

		/// <summary>
		/// Forwards a message to every scalar attribute object, but not the corners or the arrays.
		/// x_start is included only when traverse_start is true. Each field is dereferenced without
		/// a null check.
		/// </summary>
		int  caTraverseNoCPGen( WelvirioMessage msg, bool  traverse_start )
		{
			background_obj.obSendMessage( msg );
			grid_obj.obSendMessage( msg );
			marker_obj.obSendMessage( msg );
			cross_hair_obj.obSendMessage( msg );
			num_plots.obSendMessage( msg );
			num_levels.obSendMessage( msg );
			draw_grid.obSendMessage( msg );
			draw_cross_hair.obSendMessage( msg );
			tooltip_mode.obSendMessage( msg );
			tooltip_format.obSendMessage( msg );
			auto_scroll.obSendMessage( msg );
			sort_input.obSendMessage( msg );
			shared_range.obSendMessage( msg );
			keep_interval.obSendMessage( msg );
			keep_samples.obSendMessage( msg );
			x_axis_type.obSendMessage( msg );
			x_grid_interval.obSendMessage( msg );
			y_grid_interval.obSendMessage( msg );
			x_grid_offset.obSendMessage( msg );
			y_grid_offset.obSendMessage( msg );
			x_round_pos.obSendMessage( msg );
			y_round_pos.obSendMessage( msg );
			x_fix_leap_years.obSendMessage( msg );
			x_length.obSendMessage( msg );
			x_high.obSendMessage( msg );
			x_low.obSendMessage( msg );
			y_high.obSendMessage( msg );
			y_low.obSendMessage( msg );
			x_ruler_scale.obSendMessage( msg );
			x_inversed_obj.obSendMessage( msg );
			y_inversed_obj.obSendMessage( msg );
			// Display setup passes false here and sends to x_start separately, after the plots.
			if( traverse_start )
				x_start.obSendMessage( msg );
		
			return 0;
		}

		/// <summary>
		/// Handles message types 29 to 35 and 41: corners, then attributes including x_start, then
		/// plots and level lines through direct sends.
		/// </summary>
		int caTraverseSaved( WelvirioMessage msg )
		{
			caTraverseCP( msg );
			caTraverseNoCPGen( msg, true );

			if( plot_array != null )
				plot_array.obSendMessage( msg );
			if( level_array != null )
				level_array.obSendMessage( msg );
			return 0;
		}

		/// <summary>
		/// Reset: the same traversal, but the arrays go through WelvirioMessage.Traverse;
		/// afterwards the selection, cross-hair and parent link are dropped, so caHISetup must run
		/// again before caChange can use chart.
		/// </summary>
		int  caReset( WelvirioMessage msg )
		{
			caTraverseCP( msg );
			caTraverseNoCPGen( msg, true );

			if( plot_array != null )
				WelvirioMessage.Traverse( plot_array, msg );
			if( level_array != null )
				WelvirioMessage.Traverse( level_array, msg );

			// Clearing these prevents a stale sample or message from being drawn after the reset.
			selection_message = null;
			selected_sample = null;
			draw_selected = false;
			cross_hair_drawn = false; // Reset the cursor.
			chart = null;
			return 0;
		}

		/// <summary>
		/// Hierarchy setup: it links to the parent chart, refreshes the sub-objects, fills the
		/// chart arrays for codes 112 and 108, and marks everything dirty so the next display setup
		/// rebuilds fully.
		/// </summary>
		int caHISetup( WelvirioMessage msg )
		{
			chart = WelvirioHUtil.obGetParent( this );
			// A missing parent is reported; execution continues with chart null.
			if( chart == null )
				WelvirioGlobal.ErrorHandler( "ChartArea with no Chart parent.", 0, null );

			caTraverseCP( msg );
			caTraverseNoCPGen( msg, true );

			WelvirioChart.FillChartArray( this, 112, true );
			WelvirioChart.FillChartArray( this, 108, true );

			// These flags guarantee that the next caDISetup reprocesses attributes and ranges.
			factor_change = false;
			drawing_change = true;
			attr_change = true;
			trim_flag = false;
			range_change = true;

			// Plots and level lines are set up after the flags, so they see the area in its dirty
			// state.
			if( plot_array != null )
				WelvirioMessage.Traverse( plot_array, msg );
			if( level_array != null )
				WelvirioMessage.Traverse( level_array, msg );

			return 0;
		}

		/// <summary>
		/// Display setup: it refreshes the attributes and caches the flags when attr_change is set,
		/// rebuilds the corners' border when the geometry changed, recomputes the geometry when
		/// needed, sets up the plots, x_start and the level lines, and then clears the change
		/// flags.
		/// </summary>
		int caDISetup( WelvirioMessage msg )
		{
			WelvirioObject obj;
			int type, flag1, flag2;

			if( attr_change )
			{
				attr_change = false;

				bool b1, b2;
				
				/* Make sure all attributes are up-to-date */
				bool  flag = ((WelvirioDISetupMessage)msg).force_setup;
				((WelvirioDISetupMessage)msg).force_setup = true;
				caTraverseNoCPGen( msg, false );
				((WelvirioDISetupMessage)msg).force_setup = flag;

				// The axis type is read as an integer from the raw data value, not xf_value.
				type = (int)((WelvirioDDataValue)((WelvirioDataPoint)x_axis_type).data_obj).value;
				x_axis_type_flag = type;
						
				sort_input_flag = ( (int)((WelvirioDDataValue)((WelvirioDataPoint)sort_input).data_obj).value != 0 );
				shared_range_flag = ( (int)((WelvirioDDataValue)((WelvirioDataPoint)shared_range).data_obj).value != 0 );

				// Axis type table: 0 and unknown values give neither flag, 1 and 2 give a ruler
				// only, 3 to 7 give scrolling only, and 8 to 13 give both.
				switch( type )
				{
				case 0:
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
				} /* switch */

				// A scrolling axis counts as inverted exactly when the inversion setting is zero;
				// otherwise the setting is XOR'ed with a reversed range, so x_low 10 and x_high 0
				// with the setting 0 gives inverted, and with the setting 1 gives not inverted.
				b1 = ( (int)((WelvirioDDataPoint)x_inversed_obj).xf_value != 0 );
				if( scroll_axis_flag )
				    inversed_x = ( b1 == false );
				else
				{
				    b2 = ( ((WelvirioDDataPoint)x_high).xf_value < 
					   ((WelvirioDDataPoint)x_low).xf_value );
				    inversed_x = ( b1 == b2 ? false : true );
				}

				// Y uses the same XOR; the raw range direction is also kept for grid and
				// level-line baselines.
				b1 = ( (int)((WelvirioDDataPoint)y_inversed_obj).xf_value != 0 );
				b2 = ( ((WelvirioDDataPoint)y_high).xf_value < 
				       ((WelvirioDDataPoint)y_low).xf_value );
				inversed_range_y = b2;
				inversed_y = ( b1 == b2 ? false : true );

				// A change in plot or level count refills the chart arrays, this time with false.
				if( factor_change )
				{
				    factor_change = false;
				    WelvirioChart.FillChartArray( this, 112, false );
				    WelvirioChart.FillChartArray( this, 108, false );
				}
			} // if( attr_change )
		
		// Geometry rebuild: the border width handed to the corners depends on the background. It
		// applies when the attribute type is 0 or bit 0 of the fill type is set; a line width
		// above 1 becomes width+1 (3 becomes 4), and otherwise the border is 1.
		if( geom_change || ((WelvirioDISetupMessage)msg).redo_geom )
		    {
			di_created = false;
			flag1 = ((WelvirioDISetupMessage)msg).border_width;
			obj = background_obj;
			if( ( (int)((( ((WelvirioLineAttr)obj).type == 0 ) ?
				 1.0 : ((WelvirioDDataPoint)((WelvirioLineAttr)obj).fill_type_obj).xf_value)) 
				  & 1 ) != 0 )
			{
			    flag2 = (int)((WelvirioDDataPoint)((WelvirioLineAttr)obj).line_width_obj).xf_value;

			    if( flag2 > 1 )
				flag2++;
			    else flag2 = 1;
			}
			else flag2 = 1;

			((WelvirioDISetupMessage)msg).border_width = flag2;
			
			// The corners see the computed border width only for this call, and the message's
			// value is put back for other receivers.
			caTraverseCP( msg );
			
			((WelvirioDISetupMessage)msg).border_width = flag1;
		    }
		 
		// The geometry is recomputed only when it has been invalidated, by a geometry change or by
		// caChange clearing di_created.
		if( ! di_created )
		    { caDICreate( msg ); di_created = true; }
		 
		 // Plots are set up before x_start and the level lines are handled; this ordering of the
		 // x_start send relative to the plots is what the attribute pass above leaves out.
		 if( plot_array != null )
		    WelvirioMessage.Traverse( plot_array, msg );
		 x_start.obSendMessage( msg );
		 if( level_array != null )
		    WelvirioMessage.Traverse( level_array, msg );

		// These flags are cleared only after plots and level lines have been set up, so they can
		// still see the change during this pass.
		drawing_change = false;
		range_change = false;
		ep_change = false;
		 
		 return 0;
		}

		/// <summary>
		/// Derives the screen rectangle and per-axis pixel scales from the corners and the cached
		/// axis flags, so it must run after caDISetup has set x_axis_type_flag and ruler_flag.
		/// </summary>
		[DebuggerHidden()]
		internal void caDICreate( WelvirioMessage msg )
		{
			WelvirioPoint pt1 = ((WelvirioGDataPoint)point1_obj).xf_value;
			WelvirioPoint pt2 = ((WelvirioGDataPoint)point2_obj).xf_value;
			double d1;
			double x1, x2, y1, y2;
		
			x1 = pt1.x;
			x2 = pt2.x;
			y1 = pt1.y;
			y2 = pt2.y;

			// Corners may be given in any order; min and max give the extents.
			scr_xd_low = (x1 < x2 ) ? x1 : x2;
			scr_yd_low = (y1 < y2 ) ? y1 : y2;

			scr_xd_high = ( x1 > x2 ) ? x1 : x2;
			scr_yd_high = ( y1 > y2 ) ? y1 : y2;

			// Inclusive size: corners at x 10.6 and -3.2 give 10.6 + 3.2 + 1 = 14.8.
			scr_width_d = scr_xd_high - scr_xd_low + 1.0;
			scr_height_d = scr_yd_high - scr_yd_low + 1.0;

			scr_width_d = scr_width_d > 1.0 ? scr_width_d : 1.0;
			scr_height_d = scr_height_d > 1.0 ? scr_height_d : 1.0;

			// Negative coordinates use Floor because an int cast truncates toward zero: -3.2
			// becomes -4, not -3.
			int  sx1 = ( x1 >= 0 ) ? ((int)x1) : ((int)Math.Floor( x1 ));
			int  sx2 = ( x2 >= 0 ) ? ((int)x2) : ((int)Math.Floor( x2 ));
			int  sy1 = ( y1 >= 0 ) ? ((int)y1) : ((int)Math.Floor( y1 ));
			int  sy2 = ( y2 >= 0 ) ? ((int)y2) : ((int)Math.Floor( y2 ));

			// With sx values 10 and -4 the rectangle starts at -4 and is |10 - (-4)| + 1 = 15
			// pixels wide.
			scr_x = ( sx1 < sx2 ) ? sx1 : sx2; 
			scr_y = ( sy1 < sy2 ) ? sy1 : sy2;
			scr_width = Math.Abs( sx1 - sx2 ) + 1;
			scr_height = Math.Abs( sy1 - sy2 ) + 1;
		
			scr_width = scr_width > 1 ? scr_width : 1;
			scr_height = scr_height > 1 ? scr_height : 1;

			// d1 becomes the visible X span in data units: |high - low| for type 0, x_length for
			// types 3 to 7, and for the ruler types the pixel width over the ruler scale (401
			// pixels at scale 4 gives 100).
			int  type = x_axis_type_flag;
			switch( type )
			{
			case 0:
			default:
			   // An out-of-range type is reported and then handled like type 0.
			   if( type != 0 )
				   WelvirioGlobal.ErrorHandler( "Invalid axis type.", 2, null);
			   d1 = ((WelvirioDDataPoint)x_high).xf_value - 
			      ((WelvirioDDataPoint)x_low).xf_value;
			   d1 = ( d1 >= 0 ) ? d1 : -d1;
			   break;
			  
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			   d1 = ((WelvirioDDataPoint)x_length).xf_value;
			   break;
			  
			case 1:
			case 2:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			   x_pix_per_unit = ((WelvirioDDataPoint)x_ruler_scale).xf_value;
			   d1 = ( scr_width_d - 1.0 )/x_pix_per_unit;
			   break;
			}

			// An empty or negative span disables the X scale, and with it the X grid.
			if( d1 <= 0.0 )
			{
				x_pix_per_unit = 0.0;
				x_grid_interval_d = 0.0;
			}
			else
			{
				// Ruler modes already set the scale; otherwise it is pixels over span, for example
				// (401 - 1) / 100 = 4.
				if( ! ruler_flag )
					x_pix_per_unit = ( scr_width_d - 1.0 )/d1;

				x_grid_interval_d = ((WelvirioDDataPoint)x_grid_interval).xf_value;
				// A negative interval is a count: -5 over a span of 100 gives an interval of 20.
				if( x_grid_interval_d < 0 )
					x_grid_interval_d = d1/( -x_grid_interval_d );

				// These types shift grid lines by half a unit, so they fall between unit positions
				// instead of on them.
				switch( type )
				{
				case 2:
				case 6:
				case 9:
				case 13:
					x_pix_center = - x_pix_per_unit/2.0;
					break;
				default:
					x_pix_center = 0.0;
					break;
				} /* switch */
			}
		
			// Y always uses |high - low| as its span, with the same rules for empty range, scale
			// and negative interval counts.
			d1 = ((WelvirioDDataPoint)y_high).xf_value - 
			   ((WelvirioDDataPoint)y_low).xf_value;
			d1 = ( d1 >= 0 ) ? d1 : -d1;
		
			if( d1 <= 0 )
			{
				y_pix_per_unit = 0.0;
				y_grid_interval_d = 0.0;
			}
			else
			{
				y_pix_per_unit = ( scr_height_d - 1.0 )/d1;

				y_grid_interval_d = ((WelvirioDDataPoint)y_grid_interval).xf_value;
				if( y_grid_interval_d < 0 )
					y_grid_interval_d = d1/( -y_grid_interval_d );
			}
		}

		/// <summary>
		/// Message dispatcher: each handled type goes to one handler, and unknown types return 0
		/// without doing anything.
		/// </summary>
		public int SendMessage( WelvirioMessage msg )
		{
			switch( msg.msg_type )
			{
			case 6:
				return caDISetup( msg );
			  
			case 5:
				return caHISetup( msg );
			 
			case 19:
				return caChange( msg );
			  
			case 36:
				return caReadWrite( msg );
			  
			case 7:
				return caReset( msg );
			  
			case 29:
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 35:
			case 41:
				// Save and traversal message types share one walk over all sub-objects.
				return caTraverseSaved( msg );
			  
			case 22:
			case 23:
				return caIsSelected( msg );

			case 24:
			case 25:
			case 26:
				return caTraverseCP( msg );
			  
			case 16:
				return obAddToDrawList( msg );
			  
			case 17:
				return obDeleteFromDrawList( msg );

			case 38:
			case 39:
				return caDraw( msg );
			} /* switch */

			return 0;
		}
				
		/// <summary>
		/// Change handler: it works out which sub-object changed and raises the matching dirty
		/// flags; the work itself happens in the next display setup. Returning 1 means the change
		/// was absorbed early.
		/// </summary>
		int caChange( WelvirioMessage msg )
		{
			WelvirioObject orig_res = ((WelvirioBaseChangeMessage)msg).orig_res; 
			bool zoom_flag = false;

			// Objects of type 39 and x_start take the first path; every other change is treated as
			// an attribute change.
			if( orig_res !=  null &&
				( orig_res.obj_type == 39 || orig_res == x_start ) )
			{
				// The first x_start change only marks drawing as pending, so the new start value
				// is not used until the new range becomes visible and scrolls the chart.
				if( orig_res == x_start && ! drawing_change )
				{
					/* Do not use new x_start until the new X or 
					 * Y range is visible, which will cause 
					 * chart scrolling 
					 */
					drawing_change = true;
				}
				else if( ep_change && ! force_change )
				{
					// With a change already pending and no forced change, another one is absorbed
					// and returns 1 unless drawing is pending and no update is in progress.
					if( ! drawing_change || in_update )
						return 1;
				}

				ep_change = true;
				zoom_flag = true;
			}
			else
			{
				// The previous flags are saved so some branches below can undo the unconditional
				// setting of attr_change and drawing_change.
				bool  attr_flag = attr_change;
				bool  drawing_flag = drawing_change;
				attr_change = true;
				drawing_change = true;

				if( orig_res == num_plots )
				{
					WelvirioObject obj;
					
					factor_change = true;
					obj = chart;
					// Reads the parent chart, so it relies on caHISetup having run.
					if( ((WelvirioChart)obj).legend != null )
						WelvirioLegend.lgRedoLegend( ((WelvirioChart)obj).legend );
				}
				else if( orig_res == num_levels )
				{
					factor_change = true;
				}
				else if( orig_res == point1_obj ||
						   orig_res == point2_obj )
				{
					// A corner move is geometry only, so attr_change keeps its earlier value while
					// the geometry, bounds and chart axes are invalidated.
					if( ! attr_flag ) attr_change = false;
					di_created = false;
					geom_change = true;
					bounds_change = true;
					{
					WelvirioObject obj = chart;
					((WelvirioChart)obj).axes_change = true;
					// The Y axis layout is redone only when the chart has more than one Y axis,
					// counted through either array type.
					if( ((WelvirioChart)obj).y_axis_array != null )
						{
						if( ( ((WelvirioChart)obj).y_axis_array.obj_type == 10 ?
							((WelvirioList)((WelvirioChart)obj).y_axis_array).size :
							((WelvirioDynArray)((WelvirioChart)obj).y_axis_array).size ) > 1 )
							((WelvirioChart)obj).redo_y_axis_layout = true;
						}
					}
				}
				else if( orig_res == x_length ||
						   orig_res == x_axis_type ||
						   orig_res == x_low ||
						   orig_res == x_high ||
						   orig_res == x_ruler_scale ||
						   orig_res == x_inversed_obj ||
						   orig_res == y_inversed_obj )
				{
					// Range and direction changes need new pixel scales, so the geometry is
					// rebuilt and a zoom update may follow.
					di_created = false;
					bounds_change = true;
					zoom_flag = true;
				}
				else if( orig_res == x_round_pos ||
						   orig_res == y_round_pos ||
						   orig_res == x_fix_leap_years ||
						   orig_res == x_grid_interval ||
						   orig_res == y_grid_interval)
				{
					// Rounding, leap-year and interval settings only affect the cached grid
					// values, so only a rebuild is requested.
					di_created = false;
				}
				else if( orig_res == keep_interval ||
						   orig_res == keep_samples )
				{
					trim_flag = true;
					// Keep settings request trimming and do not by themselves mark drawing as
					// pending.
					if( ! drawing_flag ) drawing_change = false;
					zoom_flag = true;
				}
				else if( orig_res == background_obj )
				{
					WelvirioObject  obj = ((WelvirioBaseChangeMessage)msg).changed_res;
					// Only line width and fill type of the background feed the border computation
					// in caDISetup, so only those count as a geometry change.
					if( obj == ((WelvirioLineAttr)background_obj).line_width_obj ||
						obj == ((WelvirioLineAttr)background_obj).fill_type_obj )
						geom_change = true;
				}
				else if( orig_res == y_low ||
						  orig_res == y_high )
				{
					di_created = false;
					// A Y range change moves the chart-wide range only when the range is shared.
					if( shared_range_flag )
					{
						range_change = true;
						bounds_change = true;
					}	
					zoom_flag = true;
				}
				else if( orig_res == shared_range )
				{
					range_change = true;
					bounds_change = true;
					zoom_flag = true;
				}
				else if( orig_res == auto_scroll )
				{
					if( ! drawing_flag ) drawing_change = false;
				}
				else drawing_change = true;
			}
	
			// The viewport's zoom is refreshed only when this chart is its zoom object and a pan
			// hint is set.
			if( zoom_flag )
			{
				WelvirioObject obj = viewport;
				if( ((WelvirioViewport)obj).zoom_obj == chart &&
					((WelvirioViewport)obj).pan_hint != 0 )
					((WelvirioViewport)obj).zoom_change = true;
			}
			return 0;
		}

		/// <summary>
		/// Trims every plot to the visible X range stored in the shared global pan_info; it returns
		/// at once when there are no plots.
		/// </summary>
		[DebuggerHidden()]
		internal void caTrimSamples()
		{
			WelvirioObject plot_array = this.plot_array;
			if( plot_array == null ) return;

			/* trim the samples */
		
			if( drawing_change == true ||
				((WelvirioChart)chart).chGetVisMinMax( WelvirioGlobal.pan_info, true ) == false )
			{
				// With drawing pending or no visible range available, min 1 and max -1 (min above
				// max) are passed instead of a real range.
				WelvirioGlobal.pan_info.vis_min = 1.0;
				WelvirioGlobal.pan_info.vis_max = -1.0;
			}

			
			// List arrays iterate from start through lsGetElemSetNext; dynamic arrays
			// pre-increment from -1, so the first element read is index 0.
			int n_plots = plot_array.obj_type == 10 ? ((WelvirioList)plot_array).size : ((WelvirioDynArray)plot_array).size;
			if( plot_array.obj_type == 10 )
				((WelvirioList)plot_array).current_index = ((WelvirioList)plot_array).start;
			else
				((WelvirioDynArray)plot_array).current_index = - 1;
			for( int k=0; k<n_plots; k++)
			{
				WelvirioObject plot_obj = plot_array.obj_type == 10 ? (WelvirioObject)(((WelvirioList)plot_array).lsGetElemSetNext()) : (WelvirioObject)(((WelvirioDynArray)plot_array).array[++((WelvirioDynArray)plot_array).current_index]);
				((WelvirioPlot)plot_obj).dgTrimSamples( WelvirioGlobal.pan_info.vis_min, WelvirioGlobal.pan_info.vis_max, true );
			} /* for */
		}

		/// <summary>
		/// Selection tests for message types 22 and 23 always answer 1.
		/// </summary>
		int  caIsSelected( WelvirioMessage msg )
		{
			return 1;
		}

		/// <summary>
		/// Paints the area in layers. The background outline goes before or after everything else
		/// depending on XORDER_BKG_ON_TOP, the grid goes below or above the plots depending on
		/// XORDER_GRID_ON_TOP, and level lines, cross-hair and marker always come after the plots.
		/// </summary>
		int  caDraw( WelvirioMessage msg )
		{
			WelvirioObject scr_obj = ((WelvirioViewport)viewport).screen;
			WelvirioObject obj, plot_array;
			WelvirioClipInfo  clip_info;
			bool  flag;
		
			int order = draw_order;
		
			// With the background not on top, its outline is drawn before clipping, so it is not
			// cut by the area's own rectangle.
			if( ( order & WelvirioDraw.XORDER_BKG_ON_TOP ) == 0 )
		        WelvirioXDraw.DrawRectWithAttrs( scr_obj, msg, scr_x, scr_y, 
			          scr_width, scr_height, background_obj, 
					  WelvirioXDraw.DRAW_LINE );
		
			clip_info = WelvirioXDraw.scSetClipToRect( scr_obj, msg, scr_x, scr_y, 
						scr_width, scr_height );
			// No clip means nothing more is drawn, and no clip reset is needed.
			if( clip_info == null ) return 0; /* Sample is outside of the clip rect */
		
			// Cleared before plots draw; the marker is drawn later only if this is true again by
			// then.
			selected_visible = false;
			WelvirioXDraw.DrawRectWithAttrs( scr_obj, msg , scr_x, scr_y, 
			     scr_width, scr_height,
			     background_obj, WelvirioXDraw.DRAW_FILL );
		
			// Zero sizes occur only before caDICreate has run; in that case only the fill and a
			// final outline are drawn.
			if( scr_width_d > 0.0 && scr_height_d > 0.0 )
			{
				if( ( order & WelvirioDraw.XORDER_GRID_ON_TOP ) == 0 )
					GXcaDrawGrid( msg );
		
				if( ( order & WelvirioDraw.XORDER_BKG_ON_TOP ) == 0 )
				   WelvirioXDraw.DrawRectWithAttrs( scr_obj, msg , scr_x, scr_y, 
				        scr_width, scr_height,
				        background_obj, WelvirioXDraw.DRAW_LINE );
		
				plot_array = this.plot_array;
				if( plot_array != null )
				{
					int n_plots = plot_array.obj_type == 10 ? ((WelvirioList)plot_array).size : ((WelvirioDynArray)plot_array).size;
					if( plot_array.obj_type == 10 )
						((WelvirioList)plot_array).current_index = ((WelvirioList)plot_array).start;
					else
						((WelvirioDynArray)plot_array).current_index = - 1;
					for( int k=0; k<n_plots; k++)
					{
					    obj = plot_array.obj_type == 10 ? (WelvirioObject)(((WelvirioList)plot_array).lsGetElemSetNext()) : (WelvirioObject)(((WelvirioDynArray)plot_array).array[++((WelvirioDynArray)plot_array).current_index]);
					    ((WelvirioPlot)obj).dgDraw( msg );
					} /* for */
				}

				// With XORDER_GRID_ON_TOP set the grid is drawn over the plots instead of under
				// them.
				if( ( order & WelvirioDraw.XORDER_GRID_ON_TOP ) != 0 )
					GXcaDrawGrid( msg );
		
				GXcaDrawLevels( msg );
		
				// With the background on top, its outline is drawn last, after the clip is reset.
				flag = ( (order & WelvirioDraw.XORDER_BKG_ON_TOP) != 0 );
			}
			else
				flag = true;

			
			int flag2;
			byte aa;
		
			if( cross_hair_drawn )
			{
				// Cross-hair lines span the full unrounded area; an anti-aliasing value of 15
				// takes the screen's setting instead.
				flag2 = (int)((WelvirioDDataPoint)draw_cross_hair).xf_value;
				aa = ((WelvirioLineAttr)cross_hair_obj).anti_aliasing;
				if( aa == 15 ) aa = ((WelvirioScreen)scr_obj).anti_aliasing;
			
				if( ( flag2 & WelvirioDraw.XGRID_XAXIS ) != 0 )
				    WelvirioXDraw.DrawLineWithAttrs( scr_obj, msg, 
					     (float)cross_hair_x, (float)scr_yd_low,
					     (float)cross_hair_x, (float)scr_yd_high,
					     cross_hair_obj, WelvirioXDraw.DRAW_LINE, aa );
			
				if( ( flag2 & WelvirioDraw.XGRID_YAXIS ) != 0 )
	  			    WelvirioXDraw.DrawLineWithAttrs( scr_obj, msg, 
					     (float)scr_xd_low, (float)cross_hair_y,
					     (float)scr_xd_high, (float)cross_hair_y,
					     cross_hair_obj, WelvirioXDraw.DRAW_LINE, aa );
			}
		
			if( selected_sample != null
				&& draw_selected
				&& selected_visible
				&& marker_obj.is_visible )
			{
				WelvirioObject res;
				double x, y;

				// The marker is placed half a pixel up and left of the sample position.
				x = selected_x - 0.5;
				y = selected_y - 0.5;
				res = ((WelvirioDataPoint)((WelvirioMarker)marker_obj).pdata_obj).data_obj;
				// The marker's point is changed, the change propagated and the marker set up again
				// only when the position differs, so redraws at the same position skip this work.
				if( ( (WelvirioGDataValue)res).value.x != x ||
					  ((WelvirioGDataValue)res).value.y != y )
				{
					((WelvirioGDataValue)res).value.x = x;
					((WelvirioGDataValue)res).value.y = y;
					res.obChangeUntilGen( null, this );
					WelvirioMessage.msDISetup( marker_obj );
				}
				marker_obj.obSendMessage( msg );
			} /* if data->selected_sample... */
		
			// The clip must be reset before the final outline so that outline is not clipped.
			WelvirioXDraw.scResetClipToRect( scr_obj, msg, clip_info );
		
			if( flag )
				WelvirioXDraw.DrawRectWithAttrs( scr_obj, msg , scr_x, scr_y, 
					  scr_width, scr_height,
					  background_obj, WelvirioXDraw.DRAW_LINE );
		
			return 0;
		}
		
		/// <summary>
		/// Draws evenly spaced vertical and horizontal grid lines aligned to a data origin,
		/// extending 5 pixels past each edge so partly visible lines are not lost at the borders.
		/// </summary>
		[DebuggerHidden()]
		internal void GXcaDrawGrid( WelvirioMessage msg )
		{
			int  i;
			double d1, d2, d3, d4, d5, x, y, x_max, y_max;
			double interval, pos, vis_min, vis_max, line1, line2;
		
			i = (int)((WelvirioDDataPoint)draw_grid).xf_value;
			if( ( i & ( WelvirioDraw.XGRID_XAXIS | WelvirioDraw.XGRID_YAXIS ) ) == 0 )
				return; /* Nothing to do */
		
			WelvirioObject obj = grid_obj;

			// Opacity 0 or below hides the grid; anything other than TRUE pushes alpha here and
			// pops it at the end.
			d1 = ((WelvirioDDataPoint)((WelvirioLineAttr)obj).opacity_obj).xf_value;
			if( d1 <= 0 ) return; /* Invisible */
		
			WelvirioObject scr_obj = ((WelvirioViewport)viewport).screen;
			
			double alpha_value = 0.0;
			object alpha_stack = null;
			if( d1 != (double)WelvirioUtil.TRUE )
			{
				/* Half-transparent color */
				WelvirioDouble  alpha_out = (WelvirioDouble)WelvirioUtil.GetCacheObject( 4 );
				alpha_stack = WelvirioObject.PushAlpha( scr_obj, msg, d1, alpha_out );
				alpha_value = alpha_out.dvalue;
				if( alpha_out != null )
				{
				    // The cached double is returned once its value has been read.
				    WelvirioUtil.FreeCacheObject( alpha_out, 4 );
				    alpha_out = null;
				}
			}

			WelvirioXDraw.SetLineAttrs( scr_obj, obj, 0 );
			byte aa = ((WelvirioLineAttr)obj).anti_aliasing;
			if( aa == 15 ) aa = ((WelvirioScreen)scr_obj).anti_aliasing;

			x = scr_xd_low;
			y = scr_yd_low;


			if( ( i & WelvirioDraw.XGRID_XAXIS ) != 0 &&
				x_pix_per_unit > 0 )
			{
				int  type = x_axis_type_flag;

				double value;
				
				interval = x_grid_interval_d;
				// Pixel spacing between lines, never below 1 pixel so the loops always advance.
				d5 = interval * x_pix_per_unit;
				if( d5 > 0.0 )
				{
					if( d5 < 1.0 ) d5 = 1.0; /* Minimum 1 pix */
				
					line1 = scr_y;
					line2 = line1 + ( scr_height - 1 );
					// The origin value: the smaller of x_low and x_high for type 0, x_start's
					// xf_value for types 1 and 2, and x_start's raw data value for types 3 to 13.
					switch( type )
					{
					case 0:
					default:
						value = ((WelvirioDDataPoint)x_low).xf_value <
							  ((WelvirioDDataPoint)x_high).xf_value ?
							((WelvirioDDataPoint)x_low).xf_value :
							((WelvirioDDataPoint)x_high).xf_value;
						break;
					case 1:
					case 2:
						value = ((WelvirioDDataPoint)x_start).xf_value;
						break;
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
						value = ((WelvirioDDataValue)((WelvirioDataPoint)x_start).data_obj).value;
						break;
					} /* switch */

					/* Align grid with time */
					d4 = ((WelvirioDDataPoint)x_grid_offset).xf_value;
					// When rounding is on, the nearest multiple of the interval plus the offset is
					// used, for example value 103 and interval 10 give 100, then adjusted for GMT
					// and optionally for leap days.
					if( (int)((WelvirioDDataPoint)x_round_pos).xf_value != 0 )
					{
						d2 = Math.Floor( value/interval + 0.5)*interval + d4;
						d2 = WelvirioAxis.AdjustStartByGMT( type, d2, interval );
						if( (int)((WelvirioDDataPoint)x_fix_leap_years).xf_value != 0 ) // Fix leap years
							d2 += WelvirioAxis.GetLeapDaysSecs( type, value );
					}
					else d2 = value + d4;

					// Pixel distance from the origin to the first grid line; with a scale of 4,
					// (103 - 100) * 4 = 12, negated to -12 for non-scrolling axes, so the line for
					// 100 lands 12 pixels left of the edge.
					d3 = ( value - d2 )*x_pix_per_unit;
					if( ! scroll_axis_flag ) d3 = - d3;
					x_max = scr_width_d;
					vis_min = x - 5.0;
					vis_max = scr_xd_high + 5.0;

					// Inverted axes count from the right edge; the first loop steps pos forward to
					// the last line within the margin, and the second walks left across the area.
					if( inversed_x )
					{
						pos = x + x_max - 1.0 - d3 + x_pix_center;
						for( ; pos + d5 < x + x_max - 1.0 + 5.0; pos += d5 ) ;

						for( ; pos >= x - 5.0; pos -= d5 )
						{
							// Only lines within the rectangle plus 5 pixels are drawn.
							if( pos >= vis_min && pos <= vis_max ) // Visible
								WelvirioXDraw.DrawLine( scr_obj, (float)pos, (float)line1,
												   (float)pos, (float)line2, aa, true );
						}
					}
					else
					{
						// A normal axis starts at the left edge; the first loop steps back to the
						// first line inside the margin, and the second walks right.
						pos = x + d3 - x_pix_center;
						for( ; pos - d5 > x - 5.0; pos -= d5 ) ;

						for( ; pos <= x + x_max - 1.0 + 5.0; pos += d5 )
						{
							if( pos >= vis_min && pos <= vis_max ) // Visible
								WelvirioXDraw.DrawLine( scr_obj, (float)pos, (float)line1,
												   (float)pos, (float)line2, aa, true );
						}
					}
				}
			} /* if x grid */
		
			if( ( i & WelvirioDraw.XGRID_YAXIS ) != 0 &&
				y_pix_per_unit > 0 )
			{
				// Y uses the same spacing rule, with line ends at the integer rectangle's left and
				// right edges.
				interval = y_grid_interval_d;
				d5 = interval * y_pix_per_unit;
				if( d5 > 0.0 )
				{
					if( d5 < 1.0 ) d5 = 1.0; /* Minimum 1 pix */
		
					line1 = scr_x;
					line2 = line1 + ( scr_width - 1 );

					d4 = ((WelvirioDDataPoint)y_grid_offset).xf_value;
					// The Y baseline is whichever range end is drawn at the bottom, y_high when
					// the range is reversed.
					if( inversed_range_y )
						d2 = ((WelvirioDDataPoint)y_high).xf_value;
					else
						d2 = ((WelvirioDDataPoint)y_low).xf_value;
					if( (int)((WelvirioDDataPoint)y_round_pos).xf_value != 0 )
						d3 = Math.Floor( d2/interval + 0.5)*interval + d4;
					else d3 = d2 + d4;

					// With baseline 3 and interval 5, rounding gives 5, so d3 = -2 units in pixels
					// and the first line sits 2 units above the bottom edge.
					d3 = ( d2 - d3 )*y_pix_per_unit;
					y_max = scr_height_d;
					vis_min = y - 5.0;
					vis_max = scr_yd_high + 5.0;

					// Inverted Y counts down from the top edge; otherwise lines are placed upward
					// from the bottom edge.
					if( inversed_y )
					{
						pos = y - d3;
						for( ; pos - d5 > y - 5.0; pos -= d5 ) ;

						for( ; pos <= y + y_max - 1.0 + 5.0; pos += d5 )
						{
							if( pos >= vis_min && pos <= vis_max ) // Visible
								WelvirioXDraw.DrawLine( scr_obj, (float)line1, (float)pos,
												   (float)line2, (float)pos, aa, true );
						}
					}
					else
					{
						pos = y + y_max - 1.0 + d3;
						for( ; pos + d5 < y + y_max - 1.0 + 5.0; pos += d5 ) ;

						for( ; pos >= y - 5.0; pos -= d5 )
						{
							if( pos >= vis_min && pos <= vis_max ) // Visible
								WelvirioXDraw.DrawLine( scr_obj, (float)line1, (float)pos,
												   (float)line2, (float)pos, aa, true );
						}
					}
				}
			} /* if y grid */
		
			// Pops alpha only when the same test pushed it above.
			if( d1 != (double)WelvirioUtil.TRUE )
				WelvirioObject.PopAlpha( scr_obj, msg, alpha_value, alpha_stack );
		}

		/// <summary>
		/// Draws one horizontal line per level line. With a shared range the area's own Y scale and
		/// baseline are used; otherwise each line's own range is used and lines with a zero range
		/// are skipped.
		/// </summary>
		[DebuggerHidden()]
		internal void GXcaDrawLevels( WelvirioMessage msg )
		{
			WelvirioObject array, obj, line_obj;
			int n_lines;
			int i;
			bool inversed_range_local = false;
			double val;

			double r_scale = 0.0;
			object alpha_stack = null;
			double alpha_value = 0.0;

			double y_scale = 0.0, y0 = 0.0, y, v, y_max, y1, x1, x2, d3, d4;

			array = level_array;

			if( array == null ) return;

			n_lines = array.obj_type == 10 ? ((WelvirioList)array).size : ((WelvirioDynArray)array).size;
			// Nothing is drawn for a null or empty array.
			if( n_lines == 0 ) return;
		
			if( shared_range_flag )
			{
				y_scale = y_pix_per_unit;
				// A shared range with no valid Y scale draws no level lines at all.
				if( y_scale <= 0 ) return;
				
				if( inversed_range_y )
					y0 = ((WelvirioDDataPoint)y_high).xf_value;
				else
					y0 = ((WelvirioDDataPoint)y_low).xf_value;

				inversed_range_local = inversed_y;
			}
		
			WelvirioObject scr_obj = ((WelvirioViewport)viewport).screen;
			y_max = scr_height_d;
			y1 = scr_yd_low;
			x1 = scr_x;
			x2 = x1 + ( scr_width - 1 );
		
			// Sets the area's baseline; in per-line mode each line replaces it with its own.
			if( inversed_range_y )
				y0 = ((WelvirioDDataPoint)y_high).xf_value;
			else
				y0 = ((WelvirioDDataPoint)y_low).xf_value;

			if( array.obj_type == 10 )
				((WelvirioList)array).current_index = ((WelvirioList)array).start;
			else
				((WelvirioDynArray)array).current_index = - 1;
			for( i=0; i<n_lines; i++)
			{
				obj = array.obj_type == 10 ? (WelvirioObject)(((WelvirioList)array).lsGetElemSetNext()) : (WelvirioObject)(((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index]);

				v = ((WelvirioDDataPoint)((WelvirioLevelLine)obj).level_obj).xf_value;

				if( ! shared_range_flag )
				{
					if( ((WelvirioLevelLine)obj).inversed_range )
					{
						y0 = ((WelvirioDDataPoint)((WelvirioLevelLine)obj).y_high).xf_value;
						y = ((WelvirioDDataPoint)((WelvirioLevelLine)obj).y_low).xf_value;
						inversed_range_local = true;
					}
					else
					{
						y0 = ((WelvirioDDataPoint)((WelvirioLevelLine)obj).y_low).xf_value;
						y = ((WelvirioDDataPoint)((WelvirioLevelLine)obj).y_high).xf_value;
						inversed_range_local = false;
					}

					// Per-line scale is (height - 1) / |range|; a range of 0 to 100 in 201 pixels
					// gives 2 pixels per unit.
					val = y - y0;
					val = val >= 0 ? val : -val;
					if( val == 0 ) continue; /* Invalid Y range */
					y_scale = ( y_max-1 )/val;
				}
				
				line_obj = ((WelvirioLevelLine)obj).line_obj;
				r_scale = ((WelvirioDDataPoint)((WelvirioLineAttr)line_obj).opacity_obj).xf_value;
				// Invisible lines are skipped before any alpha push, so no pop is needed for them.
				if( r_scale <= 0 ) continue;
			
				if( r_scale != (double)WelvirioUtil.TRUE )
				{
					/* Half-transparent color */
					WelvirioDouble  alpha_out = (WelvirioDouble)WelvirioUtil.GetCacheObject( 4 );

					alpha_stack = WelvirioObject.PushAlpha( scr_obj, msg, r_scale, 
										    alpha_out );
					alpha_value = alpha_out.dvalue;
					if( alpha_out != null )
					{
					    WelvirioUtil.FreeCacheObject( alpha_out, 4 );
					    alpha_out = null;
					}
				}

				WelvirioXDraw.SetLineAttrs( scr_obj, line_obj, 0 );
				byte aa = ((WelvirioLineAttr)line_obj).anti_aliasing;
				if( aa == 15 ) aa = ((WelvirioScreen)scr_obj).anti_aliasing;
				
				// With a scale of 2, level 25 lies 50 pixels from the baseline, so in normal
				// direction it is drawn at top + 200 - 50.
				d3 = (v - y0)*y_scale;
				if( inversed_range_local )
					d4 = y1 + d3;
				else
					d4 = y1 + y_max - 1.0 - d3;

				WelvirioXDraw.DrawLine( scr_obj, (float)x1, (float)d4,
						   (float)x2, (float)d4, aa, true );

				// Alpha is popped per line, matching the push in the same iteration.
				if( r_scale != (double)WelvirioUtil.TRUE )
					WelvirioObject.PopAlpha( scr_obj, msg, alpha_value, alpha_stack );
			} /* for */
		}

		/// <summary>
		/// Maps attribute codes to fields; codes 35, 34, 32, 37 and 38 all return the background
		/// attributes, and draw order and the selection flag are returned as new double values.
		/// </summary>
		public object GetSpecAttribute( int  attr)
		{
			switch( attr )
			{
			case 29:
				return point1_obj;
			case 30:
				return point2_obj;
			
			case 287:
				return plot_array;
			
			case 292:
				return level_array;
			
			case 284:
				return num_plots;
			
			case 286:
				return num_levels;
			
			case 293:
				return background_obj;
			
			case 294:
				return grid_obj;
			
			case 295:
				return marker_obj;
			
			case 296:
				return cross_hair_obj;
			
			case 312:
				return auto_scroll;
			
			case 313:
				return sort_input;
			
			case 303:
				return draw_grid;

			case 304:
				return draw_cross_hair;

			case 305:
				return tooltip_mode;

			case 359:
				return tooltip_format;

			case 331:
				return shared_range;

			case 348:
				return x_axis_type;

			case 306:
				return x_grid_interval;
		
			case 307:
				return y_grid_interval;
			
			case 308:
				return x_grid_offset;
			
			case 309:
				return y_grid_offset;
			
			case 354:
				return x_round_pos;
			
			case 355:
				return y_round_pos;
			
			case 393:
				return x_fix_leap_years;
			
			case 328:
				return keep_samples;
			
			case 316:
				return keep_interval;
			
			case 367:
				return x_start;

			case 368:
				return x_length;

			case 363:
				return x_high;

			case 362:
				return x_low;

			case 369:
				return x_start;
			
			case 370:
				return x_ruler_scale;

			case 365:
				return y_high;

			case 364:
				return y_low;

			case 350:
				return x_inversed_obj;

			case 351:
				return y_inversed_obj;

			case 35:
			case 34:
			case 32:
			case 37:
			case 38:
				return background_obj;

			case 288:
				return selected_sample;

			case 311:
				return WelvirioUtil.NewDoubleValue((double)draw_order);

			case 289:
				return WelvirioUtil.NewDoubleValue((double)( draw_selected ? WelvirioUtil.TRUE : WelvirioUtil.FALSE ));

			default:
				// Unknown codes are reported and yield null.
				WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
				return null;
			} /* switch */
		}


		/// <summary>
		/// Sets an attribute by code: if the current field is a type 3 object the value is applied
		/// into it through SetAttr; otherwise the field is replaced by val, and the result is true
		/// only when val is non-null.
		/// </summary>
		public bool SetSpecAttribute( int attr, object val )
		{
			switch( attr )
			{
			case 29:
				if( point1_obj != null &&
					point1_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( point1_obj, val );
				else
				return ( null == (point1_obj = (WelvirioObject)val) ) ? false : true;

			case 30:
				if( point2_obj != null &&
					point2_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( point2_obj, val );
				else
				return ( null == (point2_obj = (WelvirioObject)val) ) ? false : true;
			
			case 287:
				if( plot_array != null &&
					plot_array.obj_type == 3 )
					return WelvirioAttribute.SetAttr( plot_array, val );
				else
					return ( null == (plot_array = (WelvirioObject)val) ) ? false : true;
			
			case 292:
				if( level_array != null &&
					level_array.obj_type == 3 )
					return WelvirioAttribute.SetAttr( level_array, val );
				else
					return ( null == (level_array = (WelvirioObject)val) ) ? false : true;
			
			case 284:
				if( num_plots != null &&
					num_plots.obj_type == 3 )
					return WelvirioAttribute.SetAttr( num_plots, val );
				else
					return ( null == (num_plots = (WelvirioObject)val) ) ? false : true;
			
			case 286:
				if( num_levels != null &&
					num_levels.obj_type == 3 )
					return WelvirioAttribute.SetAttr( num_levels, val );
				else
					return ( null == (num_levels = (WelvirioObject)val) ) ? false : true;

			case 293:
				if( background_obj != null &&
					background_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( background_obj, val );
				else
					return ( null == (background_obj = (WelvirioObject)val) ) ? false : true;
			
			case 294:
				if( grid_obj != null &&
					grid_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( grid_obj, val );
				else
					return ( null == (grid_obj = (WelvirioObject)val) ) ? false : true;
			
			case 295:
				if( marker_obj != null &&
					marker_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( marker_obj, val );
				else
					return ( null == (marker_obj = (WelvirioObject)val) ) ? false : true;
			
			case 296:
				if( cross_hair_obj != null &&
					cross_hair_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( cross_hair_obj, val );
				else
					return ( null == (cross_hair_obj = (WelvirioObject)val) ) ? false : true;
			
			case 312:
				if( auto_scroll != null &&
					auto_scroll.obj_type == 3 )
					return WelvirioAttribute.SetAttr( auto_scroll, val );
				else
					return ( null == (auto_scroll = (WelvirioObject)val) ) ? false : true;
			
			case 313:
				if( sort_input != null &&
					sort_input.obj_type == 3 )
					return WelvirioAttribute.SetAttr( sort_input, val );
				else 
					return ( null == (sort_input = (WelvirioObject)val) ) ? false : true;

			case 303:
				if( draw_grid != null &&
					draw_grid.obj_type == 3 )
					return WelvirioAttribute.SetAttr( draw_grid, val );
				else 
					return ( null == (draw_grid = (WelvirioObject)val) ) ? false : true;

			case 304:
				if( draw_cross_hair != null &&
					draw_cross_hair.obj_type == 3 )
					return WelvirioAttribute.SetAttr( draw_cross_hair, val );
				else 
					return ( null == (draw_cross_hair = (WelvirioObject)val) ) ? false : true;

			case 305:
				if( tooltip_mode != null &&
					tooltip_mode.obj_type == 3 )
					return WelvirioAttribute.SetAttr( tooltip_mode, val );
				else 
					return ( null == (tooltip_mode = (WelvirioObject)val) ) ? false : true;

			case 359:
				if( tooltip_format != null &&
					tooltip_format.obj_type == 3 )
					return WelvirioAttribute.SetAttr( tooltip_format, val );
				else 
					return ( null == (tooltip_format = (WelvirioObject)val) ) ? false : true;

			case 331:
				if( shared_range != null &&
					shared_range.obj_type == 3 )
					return WelvirioAttribute.SetAttr( shared_range, val );
				else
					return ( null == (shared_range = (WelvirioObject)val) ) ? false : true;

			case 348:
				if( x_axis_type != null &&
					x_axis_type.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_axis_type, val );
				else 
					return ( null == (x_axis_type = (WelvirioObject)val) ) ? false : true;

			case 306:
				if( x_grid_interval != null &&
					x_grid_interval.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_grid_interval, val );
				else 
					return ( null == (x_grid_interval = (WelvirioObject)val) ) ? false : true;
		
			case 307:
				if( y_grid_interval != null &&
					y_grid_interval.obj_type == 3 )
					return WelvirioAttribute.SetAttr( y_grid_interval, val );
				else 
					return ( null == (y_grid_interval = (WelvirioObject)val) ) ? false : true;

			case 308:
				if( x_grid_offset != null &&
					x_grid_offset.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_grid_offset, val );
				else 
					return ( null == (x_grid_offset = (WelvirioObject)val) ) ? false : true;

			case 309:
				if( y_grid_offset != null &&
					y_grid_offset.obj_type == 3 )
					return WelvirioAttribute.SetAttr( y_grid_offset, val );
				else 
					return ( null == (y_grid_offset = (WelvirioObject)val) ) ? false : true;

			case 354:
				if( x_round_pos != null &&
					x_round_pos.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_round_pos, val );
				else 
					return ( null == (x_round_pos = (WelvirioObject)val) ) ? false : true;

			case 355:
				if( y_round_pos != null &&
					y_round_pos.obj_type == 3 )
					return WelvirioAttribute.SetAttr( y_round_pos, val );
				else 
					return ( null == (y_round_pos = (WelvirioObject)val) ) ? false : true;

			case 393:
				if( x_fix_leap_years != null &&
					x_fix_leap_years.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_fix_leap_years, val );
				else 
					return ( null == (x_fix_leap_years = (WelvirioObject)val) ) ? false : true;
			
			case 328:
				if( keep_samples != null &&
					keep_samples.obj_type == 3 )
					return WelvirioAttribute.SetAttr( keep_samples, val );
				else
					return ( null == (keep_samples = (WelvirioObject)val) ) ? false : true;
			
			case 316:
				if( keep_interval != null &&
					keep_interval.obj_type == 3 )
					return WelvirioAttribute.SetAttr( keep_interval, val );
				else
					return ( null == (keep_interval = (WelvirioObject)val) ) ? false : true;
			
			case 367:
				if( x_start != null &&
					x_start.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_start, val );
				else
					return ( null == (x_start = (WelvirioObject)val) ) ? false : true;

			 case 368:
				if( x_length != null &&
					x_length.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_length, val );
				else 
					return ( null == (x_length = (WelvirioObject)val) ) ? false : true;

			 case 363:
				if( x_high != null &&
					x_high.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_high, val );
				else 
					return ( null == (x_high = (WelvirioObject)val) ) ? false : true;

			 case 362:
				if( x_low != null &&
					x_low.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_low, val );
				else 
					return ( null == (x_low = (WelvirioObject)val) ) ? false : true;

			 case 369:
				if( x_start != null &&
					x_start.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_start, val );
				else
					return ( null == (x_start = (WelvirioObject)val) ) ? false : true;

			 case 370:
				if( x_ruler_scale != null &&
					x_ruler_scale.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_ruler_scale, val );
				else 
					return ( null == (x_ruler_scale = (WelvirioObject)val) ) ? false : true;

			 case 365:
				if( y_high != null &&
					y_high.obj_type == 3 )
					return WelvirioAttribute.SetAttr( y_high, val );
				else 
					return ( null == (y_high = (WelvirioObject)val) ) ? false : true;

			 case 364:
				if( y_low != null &&
					y_low.obj_type == 3 )
					return WelvirioAttribute.SetAttr( y_low, val );
				else 
					return ( null == (y_low = (WelvirioObject)val) ) ? false : true;

			 case 350:
				if( x_inversed_obj != null &&
					x_inversed_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( x_inversed_obj, val );
				else 
					return ( null == (x_inversed_obj = (WelvirioObject)val) ) ? false : true;

			 case 351:
				if( y_inversed_obj != null &&
					y_inversed_obj.obj_type == 3 )
					return WelvirioAttribute.SetAttr( y_inversed_obj, val );
				else 
					return ( null == (y_inversed_obj = (WelvirioObject)val) ) ? false : true;

			 case 35:
			 case 34:
			 case 32:
			 case 37:
			 case 38:
				  if( background_obj != null &&
				   background_obj.obj_type == 3 )
				    return WelvirioAttribute.SetAttr( background_obj, val );
				   else 
					return ( null == (background_obj = (WelvirioObject)val) ) ? false : true;

			 case 288:
				// Anything other than a data sample is reported and rejected, and the previous
				// selection is kept.
				if( val is WelvirioDataSample )
				{
					selected_sample = (WelvirioDataSample)val;
					return true;
				}
				WelvirioGlobal.ErrorHandler("Invalid data sample.", 2, null);
				return false;
				
			 case 311:
				{
					// The value is truncated to a byte, so 3.7 becomes draw order 3.
					WelvirioDouble  dp = (WelvirioDouble )val;
					draw_order = (byte)dp.dvalue;
				}
				return true; 

			 case 289:
				{
					WelvirioDouble  dp = (WelvirioDouble )val;
					// Any non-zero value turns on drawing of the selection marker.
					draw_selected = ( (int)dp.dvalue != 0 );
					return true;
				}

			default:
			   // Unknown codes are reported and return false.
			   WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
				return false;
			} /* switch */

		}
	} /* WelvirioChartArea */
} /* namespace MiveMex */
