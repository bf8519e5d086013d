/*
 * A text graphic keeps its string, font, color, anchoring, direction and up to three control
 * points as child data objects, and lays out its inherited bounds in one of four layout kinds.
 * SendMessage routes numbered messages: writes go to txReadWrite, traversals fan out to the child
 * objects, and draws go to WelvirioXText.txDraw. Data-instance setup (txDISetup) traverses the
 * children and then calls txDICreate. txDICreate reads the font table from the viewport's screen
 * and clamps the font indices, and for every kind except fixed text it steps the font size down
 * until the text fits, with TreatConstrains reconciling that size with a constrained size value.
 * GetSpecAttribute and SetSpecAttribute map numeric attribute codes to fields, or forward them to
 * the box or rendering attribute objects.
 */
using System;

namespace MiveMex {
	public class WelvirioText : WelvirioDrawable, WelvirioInterface {
		// This file's names for inherited fields: subtype, redraw-queued flag, set-up flag, rendering attribute.
		byte obj_subtype { get => obj_flags; set => obj_flags = value; }
		bool redraw { get => a013; set => a013 = value; }
		/// <summary>
		/// Read-only view of the inherited set-up flag; txInitScroll returns at once while it is
		/// false.
		/// </summary>
		bool is_initialized { get => is_setup; }
		WelvirioObject render_attr { get => rendering_attr; set => rendering_attr = value; }

		/// <summary>
		/// Layout kinds kept in type. txDICreate, txTraverseUsedCP and txTraverseUsedNoCP branch on
		/// these values, and the public constructor turns the default enum value into
		/// FIT_TO_BOX_TEXT.
		/// </summary>
		private const byte FIXED_TEXT = 1;
		private const byte FIT_TO_BOX_TEXT = 2;
		private const byte SCROLLED_TEXT = 3;
		private const byte SPACED_TEXT = 4;

		/// <summary>
		/// Object type codes. OBJ_TYPE_DATA marks a plain data object that SetSpecAttribute updates
		/// in place, ARRAY and LIST mark multi-line text data for scrolled text, and OBJ_TYPE_TEXT
		/// is this object's own type.
		/// </summary>
		private const int OBJ_TYPE_DATA = 3;
		private const int OBJ_TYPE_ARRAY = 9;
		private const int OBJ_TYPE_LIST = 10;
		private const int OBJ_TYPE_TEXT = 15;
		private const int TEXT_SUBTYPE = 3;

		/// <summary>
		/// Message ids matched by SendMessage; an id not listed here reaches no handler and returns
		/// 0.
		/// </summary>
		private const int MSG_HI_TRAVERSE = 5;
		private const int MSG_DI_SETUP = 6;
		private const int MSG_RESET = 7;
		private const int MSG_ADD_TO_DRAW_LIST = 16;
		private const int MSG_DELETE_FROM_DRAW_LIST = 17;
		private const int MSG_CHANGE = 19;
		private const int MSG_ISSELECTED = 22;
		private const int MSG_ISSELECTED_ACT = 23;
		private const int MSG_ITRAVERSE = 24;
		private const int MSG_FTRAVERSE_ACT = 25;
		private const int MSG_RESET_DYN_FD = 26;
		private const int MSG_SAVE_TRAVERSE = 29;
		private const int MSG_GET_SPEC_ATTRIBUTE = 30;
		private const int MSG_SET_SPEC_ATTRIBUTE = 31;
		private const int MSG_COPY_ARRAY = 32;
		private const int MSG_READWRITE_COPY_ARRAY = 33;
		private const int MSG_READWRITE_COPY_OFFSET = 34;
		private const int MSG_INSTANCE_CLONE = 35;
		private const int MSG_WRITE = 36;
		private const int MSG_LOAD = 37;
		private const int MSG_DRAW = 38;
		private const int MSG_DRAW_CONT = 39;
		private const int MSG_TRAVERSE_USED = 41;

		/// <summary>
		/// One of the four layout kinds; it is the first byte written to the stream and can also be
		/// set through attribute code 24.
		/// </summary>
		internal byte type;
		internal byte cursor_type;
		internal byte use_type;
		/// <summary>
		/// Each child is a data point wrapping a value object. txDICreate casts font size, font
		/// type, direction, anchoring and minimum size to numeric points, and points 1 to 3 to
		/// geometric points.
		/// </summary>
		internal WelvirioObject color_obj;
		internal WelvirioObject anchoring_obj;
		internal WelvirioObject direction_obj;
		internal WelvirioObject text_data_obj;
		internal WelvirioObject point1_obj;
		internal WelvirioObject point2_obj;
		internal WelvirioObject point3_obj;
		internal WelvirioObject font_type_obj;
		internal WelvirioObject font_size_obj;
		internal WelvirioObject min_font_size_obj;
		/// <summary>
		/// The font table entry picked by the last txDICreate; txReset clears it, and txDICreate
		/// sets it to null when no font size is usable.
		/// </summary>
		internal WelvirioObject used_font;

		/// <summary>
		/// cursor_pos_obj and text_start_obj count as used data only for scrolled text. The data
		/// value inside font_size_cn_obj holds the font size chosen under constraints and carries
		/// the is_constrained flag.
		/// </summary>
		internal WelvirioObject cursor_pos_obj;
		internal WelvirioObject text_start_obj;
		internal WelvirioObject font_size_cn_obj;

		/// <summary>
		/// May be null: every traversal and attribute forward checks for that, and loads from
		/// streams older than version 38 set it to null.
		/// </summary>
		internal WelvirioObject box_attr;

		/// <summary>
		/// Character buffer that txDICreate grows to the text length and never shrinks, so
		/// char_array_length is its capacity and can exceed the current text length.
		/// </summary>
		internal char[] char_array;
		internal int char_array_length;

		/// <summary>
		/// Builds a text of the given kind with default children: font size 2, and anchoring,
		/// direction and minimum font size 0; the color and geometric points are created from null.
		/// </summary>
		public WelvirioText( string string_p, WelvirioTextType type_p ) {
			obj_type = OBJ_TYPE_TEXT;
			obj_subtype = TEXT_SUBTYPE;
			obCreate();
        
			if  ( type_p == WelvirioTextType.TEXT_TYPE_DEFAULT )
				type = FIT_TO_BOX_TEXT;
			else
				type = (byte)type_p;

			// With a null string, text_data_obj is still null on the next line, so the data point
			// is created around null.
			if  ( string_p != null )
				text_data_obj = new WelvirioSDataValue( string_p );

			// The string value is wrapped in a data point; later code reaches the string through
			// its data_obj.
			text_data_obj = new WelvirioSDataPoint( WelvirioRole.SDATA_XR, text_data_obj );
 
			// The next line casts data_obj to a numeric value and sets it to 0, so a DDataPoint
			// created from null must already hold such a value object.
			anchoring_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			((WelvirioDDataValue)((WelvirioDataPoint)anchoring_obj).data_obj).value = 0;

			direction_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
			((WelvirioDDataValue)((WelvirioDataPoint)direction_obj).data_obj).value = 0;

			font_type_obj = new WelvirioDDataPoint( WelvirioRole.FONT_TYPE_XR, null );
			// The default size 2 is an index into the font table's size list; txDICreate clamps it
			// to the sizes that exist.
			font_size_obj = new WelvirioDDataPoint( WelvirioRole.FONT_SIZE_XR, null );
			((WelvirioDDataValue)((WelvirioDataPoint)font_size_obj).data_obj).value = 2;
            
			min_font_size_obj = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
			((WelvirioDDataValue)((WelvirioDataPoint)min_font_size_obj).data_obj).value = 0;

			color_obj = new WelvirioGDataPoint( WelvirioRole.COLOR_XR, null );

			// The switch only checks type. A value outside 1 to 4, such as a cast enum value of 5,
			// is reported through the error handler, but construction goes on with that type kept.
			switch  ( type )
				{
				case FIXED_TEXT: 
					break;
				
				case FIT_TO_BOX_TEXT: break;
				case SCROLLED_TEXT: break;
				case SPACED_TEXT: break;
				default:
					WelvirioGlobal.ErrorHandler( "Invalid text type in txCreate",
						0, null );
				break;
				}

			text_start_obj = new WelvirioGDataPoint( WelvirioRole.GDATA_XR, null );
			cursor_pos_obj = new WelvirioGDataPoint( WelvirioRole.GDATA_XR, null );
  
			point1_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
			point2_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
			point3_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );

			font_size_cn_obj = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
		}


		/// <summary>
		/// Copy constructor used by Clone. It copies type and cursor_type and clones each child
		/// with the same message, leaving null children null. used_font and the character buffer
		/// start empty and are filled on the clone's next txDICreate.
		/// </summary>
		private WelvirioText( WelvirioObject orig_obj, WelvirioMessage msg ) {
			obj_type = OBJ_TYPE_TEXT;
			obj_subtype = TEXT_SUBTYPE;
   
			text_data_obj = ((WelvirioText)orig_obj).text_data_obj == null
				? null : ((WelvirioText)orig_obj).text_data_obj.obClone( msg );
   
			type = ((WelvirioText)orig_obj).type;

			anchoring_obj = ((WelvirioText)orig_obj).anchoring_obj == null
				? null : ((WelvirioText)orig_obj).anchoring_obj.obClone( msg );
			direction_obj = ((WelvirioText)orig_obj).direction_obj == null
				? null : ((WelvirioText)orig_obj).direction_obj.obClone( msg );
			cursor_type = ((WelvirioText)orig_obj).cursor_type;
			font_type_obj = ((WelvirioText)orig_obj).font_type_obj == null
				? null : ((WelvirioText)orig_obj).font_type_obj.obClone( msg );
			font_size_obj = ((WelvirioText)orig_obj).font_size_obj == null
				? null : ((WelvirioText)orig_obj).font_size_obj.obClone( msg );
			min_font_size_obj = ((WelvirioText)orig_obj).min_font_size_obj == null
				? null : ((WelvirioText)orig_obj).min_font_size_obj.obClone( msg );
			color_obj = ((WelvirioText)orig_obj).color_obj == null
				? null : ((WelvirioText)orig_obj).color_obj.obClone( msg );

			point1_obj = ((WelvirioText)orig_obj).point1_obj == null
				? null : ((WelvirioText)orig_obj).point1_obj.obClone( msg );
			point2_obj = ((WelvirioText)orig_obj).point2_obj == null
				? null : ((WelvirioText)orig_obj).point2_obj.obClone( msg );
			point3_obj = ((WelvirioText)orig_obj).point3_obj == null
				? null : ((WelvirioText)orig_obj).point3_obj.obClone( msg );
			text_start_obj = ((WelvirioText)orig_obj).text_start_obj == null
				? null : ((WelvirioText)orig_obj).text_start_obj.obClone( msg );
			cursor_pos_obj = ((WelvirioText)orig_obj).cursor_pos_obj == null
				? null : ((WelvirioText)orig_obj).cursor_pos_obj.obClone( msg );
			font_size_cn_obj = ((WelvirioText)orig_obj).font_size_cn_obj == null
				? null : ((WelvirioText)orig_obj).font_size_cn_obj.obClone( msg );
   
			box_attr = ((WelvirioText)orig_obj).box_attr == null
				? null : ((WelvirioText)orig_obj).box_attr.obClone( msg );
		}


		/// <summary>
		/// Clone delegates to the private copy constructor, passing the clone message on to every
		/// child's obClone.
		/// </summary>
		public WelvirioObject Clone( WelvirioMessage msg ) {
			return new WelvirioText( this, msg );
		}


		/// <summary>
		/// Rebuilds a text from a stream message; txReadWrite reads here unless the stream's mode
		/// is MSG_WRITE.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal WelvirioText( WelvirioMessage msg ) {
			obj_type = OBJ_TYPE_TEXT;
			obj_subtype = TEXT_SUBTYPE;
			txReadWrite( msg );
		}

		/// <summary>
		/// Writes or reads the fields in one fixed order, and the read branch must mirror the write
		/// order exactly because nothing in the stream tags the fields. Loads from older streams
		/// skip fields they lack: a version 36 load reads min_font_size_obj but sets box_attr to
		/// null, and a version 30 load also defaults the minimum size to 0.
		/// </summary>
		private int txReadWrite( WelvirioMessage msg ) {
		  WelvirioSLMessage typed_msg = (WelvirioSLMessage)msg;

		  WelvirioStream stream_p = typed_msg.msg_stream;
		  // Direction is decided by the stream's orig_mode_cnt, not by the message id; any mode
		  // other than MSG_WRITE reads.
		  if  ( stream_p.orig_mode_cnt == MSG_WRITE ) {
				  stream_p.WriteByte( type );
				  stream_p.WriteObject( anchoring_obj );
				  stream_p.WriteObject( direction_obj );
				  stream_p.WriteByte( cursor_type );

				  stream_p.WriteObject( text_data_obj );
				  stream_p.WriteObject( font_type_obj );
				  stream_p.WriteObject( font_size_obj );
				  stream_p.WriteObject( min_font_size_obj );
      
				  stream_p.WriteObject( color_obj );

				  stream_p.WriteObject( point1_obj );
				  stream_p.WriteObject( point2_obj );
				  stream_p.WriteObject( point3_obj );

				  stream_p.WriteObject( text_start_obj );
				  stream_p.WriteObject( cursor_pos_obj );
				  stream_p.WriteObject( font_size_cn_obj );

				  stream_p.WriteObject( box_attr );

				  return 0;
				}

		  type = stream_p.ReadByte();
		  anchoring_obj = stream_p.ReadObject();
		  direction_obj = stream_p.ReadObject();

		  cursor_type = stream_p.ReadByte();

		  text_data_obj = stream_p.ReadObject();
		  font_type_obj = stream_p.ReadObject();
		  font_size_obj = stream_p.ReadObject();

		  // The version gate applies only to MSG_LOAD; under any other message id this branch
		  // reads min_font_size_obj from the stream.
		  if  ( msg.msg_id == MSG_LOAD &&
				typed_msg.msg_stream_ver < 35 ) {
				  min_font_size_obj = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
				  ((WelvirioDDataValue)((WelvirioDataPoint)min_font_size_obj).data_obj).value = 0;
				}
		  else {
				  min_font_size_obj = stream_p.ReadObject();
				}
       	  
		  color_obj = stream_p.ReadObject();
      
		  point1_obj = stream_p.ReadObject();
		  point2_obj = stream_p.ReadObject();
		  point3_obj = stream_p.ReadObject();

		  text_start_obj = stream_p.ReadObject();
		  cursor_pos_obj = stream_p.ReadObject();
		  font_size_cn_obj = stream_p.ReadObject();

		  // Same rule as for the minimum size: only a MSG_LOAD from a stream older than version 38
		  // skips reading box_attr.
		  if  ( msg.msg_id == MSG_LOAD && typed_msg.msg_stream_ver < 38 )
				{
				  box_attr = null;
				}
		  else
				{
				  box_attr = stream_p.ReadObject();
				}
 
		  return 0;
		}
	    

		/// <summary>
		/// Routes each message id to its handler and returns that handler's result. Both draw ids
		/// go to WelvirioXText.txDraw. MSG_ITRAVERSE, MSG_FTRAVERSE_ACT and MSG_RESET_DYN_FD reach
		/// only the control points, while the group from MSG_SAVE_TRAVERSE onward reaches every
		/// child.
		/// </summary>
		public int SendMessage(WelvirioMessage msg)
		{
		    switch( msg.msg_id )
		    {
		      case MSG_WRITE:
		      {
		        return txReadWrite( msg );
		      }
		    
		      case MSG_HI_TRAVERSE:
		      {
		        return txHITraverse( msg );
		      }

		      case MSG_RESET:
		      {
		        return txReset( msg );
		      }
		    
		      case MSG_DI_SETUP:
		      {   
		        return txDISetup( msg );
		      }
		      
		      case MSG_CHANGE:
		      {   
		        return txChange( msg );
		      }

		      case MSG_DRAW:
		      case MSG_DRAW_CONT:
		      {
		        return WelvirioXText.txDraw( this, msg );
		      }
		    
		      case MSG_ADD_TO_DRAW_LIST:
		      {
		        return obAddToDrawList( msg );
		      }
		    
		      case MSG_DELETE_FROM_DRAW_LIST:
		      {
		        return obDeleteFromDrawList( msg );
		      }
		    
		      case MSG_ISSELECTED:
		      case MSG_ISSELECTED_ACT:
		      {
		        // Both selection queries get 1 from txIsSelected, whatever the message holds.
		        return txIsSelected( msg );
		      }
		    
		      case MSG_ITRAVERSE:
		      case MSG_FTRAVERSE_ACT:
		      case MSG_RESET_DYN_FD:
		      {
		        return txTraverseUsedCP( msg );
		      }
		      
		      case MSG_SAVE_TRAVERSE:
		      case MSG_GET_SPEC_ATTRIBUTE:
		      case MSG_SET_SPEC_ATTRIBUTE:
		      case MSG_COPY_ARRAY:
		      case MSG_READWRITE_COPY_ARRAY:
		      case MSG_READWRITE_COPY_OFFSET:
		      case MSG_INSTANCE_CLONE:
		      case MSG_TRAVERSE_USED: 
		      { 
		       return txTraverseSaved( msg );
		      }
		    }

		    return 0;
		}


		/// <summary>
		/// Passes the reset to every used child first, then drops the cached font and the character
		/// buffer so that the next txDICreate reloads them.
		/// </summary>
		private int txReset( WelvirioMessage msg ) {
			txHITraverse( msg );

			used_font = null;
			char_array = null;
			char_array_length = 0;

			return 0;
		}


		/// <summary>
		/// Sets up the non-geometric children first, then the control points with di_setup_flag
		/// forced to 1, and only then computes the layout. The flag is restored afterward because
		/// the caller's message object is shared and reused.
		/// </summary>
		private int txDISetup( WelvirioMessage msg ) {
			txTraverseUsedNoCP( msg );

			int saved_di_setup_flag = ((WelvirioDISetupMessage)msg).di_setup_flag;
			((WelvirioDISetupMessage)msg).di_setup_flag = 1;
			txTraverseUsedCP( msg );
			((WelvirioDISetupMessage)msg).di_setup_flag = saved_di_setup_flag;

			txDICreate( msg );
			return 0;
		}


		/// <summary>
		/// Forwards the message to all thirteen children and to box_attr when present. Only
		/// box_attr is null-checked, so each of the thirteen fields must be set before these
		/// messages arrive.
		/// </summary>
		private int txTraverseSaved( WelvirioMessage msg ) {
			text_data_obj.obSendMessage( msg );
			font_type_obj.obSendMessage( msg );
			font_size_obj.obSendMessage( msg );
			min_font_size_obj.obSendMessage( msg );
			font_size_cn_obj.obSendMessage( msg );
			color_obj.obSendMessage( msg );
			direction_obj.obSendMessage( msg );
			anchoring_obj.obSendMessage( msg );
			text_start_obj.obSendMessage( msg );
			cursor_pos_obj.obSendMessage( msg );
			point1_obj.obSendMessage( msg );
			point2_obj.obSendMessage( msg );
			point3_obj.obSendMessage( msg );
			if  ( box_attr != null )
				box_attr.obSendMessage( msg );
			return 0;
		}


		/// <summary>
		/// Reaches the children that the layout reads, other than the control points; the scroll
		/// start and cursor position count only for scrolled text.
		/// </summary>
		private int txTraverseUsedNoCP( WelvirioMessage msg ) {
			text_data_obj.obSendMessage( msg );
			font_type_obj.obSendMessage( msg );
			font_size_obj.obSendMessage( msg );
			color_obj.obSendMessage( msg );
			direction_obj.obSendMessage( msg );
			anchoring_obj.obSendMessage( msg );
			min_font_size_obj.obSendMessage( msg );
			font_size_cn_obj.obSendMessage( msg );
			if  ( type == SCROLLED_TEXT ) {
				text_start_obj.obSendMessage( msg );
				cursor_pos_obj.obSendMessage( msg );
			}
			if  ( box_attr != null )
				box_attr.obSendMessage( msg );
			return 0;
		}


		/// <summary>
		/// point1 is always visited, point2 for fit-to-box, scrolled and spaced text, and point3
		/// only for spaced text. For example, fixed text sends the message only to point1.
		/// </summary>
		private int txTraverseUsedCP( WelvirioMessage msg ) {
			point1_obj.obSendMessage( msg );
			switch  ( type ) {
				case FIT_TO_BOX_TEXT:
				case SCROLLED_TEXT:
					point2_obj.obSendMessage( msg );
					break;

				case SPACED_TEXT:
					point2_obj.obSendMessage( msg );
					point3_obj.obSendMessage( msg );
					break;

				case FIXED_TEXT:
					break;
			}
			return 0;
		}


		/// <summary>
		/// Computes the layout and returns 0 on every path. It returns early when nothing changed
		/// and no constraint check is due. Otherwise it clamps the font indices, copies the text
		/// into char_array, measures columns and lines, and adjusts the bounds for the layout kind.
		/// When no font size is usable it leaves used_font null.
		/// </summary>
		private int txDICreate( WelvirioMessage msg ) {
			WelvirioObject screen, font_table, fonts, font;
			WelvirioCube bound_rect;
			WelvirioPoint corner, first_point, second_point, third_point;
			WelvirioPoint origin, far_corner, last_line_start, first_line_end;
			int clen, direction, anchoring, h_anchor, v_anchor, fs, constrained_fs;
			int min_fs = 0;
			int num_lines, num_columns, text_width, text_height;
			int box_width, box_height, char_width, char_height;
			int max_char_width, max_char_height, dx, dy;
			int num_visible_lines, num_visible_columns;
			int char_space_width, char_space_height, line_space_width, line_space_height;
			int swap = 0;
			double p2_x, p2_y, p3_x, p3_y, char_dx, char_dy, line_dx, line_dy;
			bool char_step_vertical, line_step_vertical;

			int type1 = type;
			// The value inside font_size_cn_obj; it carries the is_constrained flag and receives
			// the font size that was chosen.
			WelvirioObject real_font_size_obj = ((WelvirioDataPoint)font_size_cn_obj).data_obj;
			bool constrain_fs = real_font_size_obj.is_constrained;
			bool check_constraints;
			// Fixed text never changes its font size, so it skips constraints. Other kinds check
			// them when the size value is constrained or when the setup message forces setup.
			if  ( type1 == FIXED_TEXT ) {
				constrain_fs = false;
				check_constraints = false;
			}
			else {
				constrain_fs = real_font_size_obj.is_constrained;
				check_constraints = constrain_fs || ((WelvirioDISetupMessage)msg).force_setup;
			}

			// changed is the inherited dirty flag. When a constraint check is still needed on an
			// unchanged object, the object is marked changed and for redraw, and its control
			// points are set up with di_setup_flag 1, as in txDISetup.
			if  ( !changed )
				{
				if  ( !check_constraints ) {
					return 0;
					}  

				changed = true;
				redraw = true;

				int saved_di_setup_flag = ((WelvirioDISetupMessage)msg).di_setup_flag;
				((WelvirioDISetupMessage)msg).di_setup_flag = 1;
				txTraverseUsedCP( msg );
				((WelvirioDISetupMessage)msg).di_setup_flag = saved_di_setup_flag;
				}

			// The font table comes from the screen of the inherited viewport.
			screen = ((WelvirioViewport)viewport).screen;
			font_table = ((WelvirioScreen)screen).fonttable;

			// Both indices are clamped into the table. With 4 sizes, a requested size of 7 becomes
			// 3 and -2 becomes 0; the font type is clamped the same way against num_font_types.
			int fs_value = (int)((WelvirioDDataPoint)font_size_obj).xf_value;
			int ft = (int)((WelvirioDDataPoint)font_type_obj).xf_value; 
			if  ( fs_value <= 0 ) fs_value = 0;
			else if  ( fs_value >= ((WelvirioFontTable)font_table).num_font_sizes )
				fs_value = ((WelvirioFontTable)font_table).num_font_sizes - 1;
			if  ( ft <= 0 ) ft = 0;
			else if  ( ft >= ((WelvirioFontTable)font_table).num_font_types )
				ft = ((WelvirioFontTable)font_table).num_font_types - 1;
			
			// min_fs is clamped to the range -1 to num_font_sizes-1 and then to at most fs_value.
			// A value of -1 lets the size loops below step past size 0 and exit with fs at -1,
			// which means that no size fits.
			if  ( type1 != FIXED_TEXT ) {
				min_fs = (int)((WelvirioDDataPoint)min_font_size_obj).xf_value;
				
				if  ( min_fs <= -1 ) min_fs = -1;
				else if  ( min_fs >= ((WelvirioFontTable)font_table).num_font_sizes )
					min_fs = ((WelvirioFontTable)font_table).num_font_sizes-1;

				if  ( min_fs > fs_value ) min_fs = fs_value;
				}

			// The table holds a list of sizes for each font type; an entry's real_font is loaded
			// through foLoad when it is not yet present.
			fonts = (WelvirioObject)
				((WelvirioDynArray)
				(((WelvirioDynArray)((WelvirioFontTable)font_table).font_array).array[ft])).array[fs_value];

			font = ((WelvirioFont)fonts).real_font != null
				? ((WelvirioFont)fonts).real_font : WelvirioXText.foLoad( fonts, screen );

			used_font = fonts;

			string cs = ((WelvirioSDataValue)((WelvirioDataPoint)text_data_obj).data_obj).xf_value;
			clen = cs.Length;

			// The buffer only grows: text of 5 characters after text of 12 reuses the 12-slot
			// array.
			if  ( char_array_length < clen ) {
				char_array_length = clen;
				char_array = new char[clen];
				}

			if  ( clen != 0 )    
				WelvirioCS.GetChars( cs, 0, clen, char_array, 0 );

			// x is the column count and y the line count. dim comes from cache pool 0 and is
			// handed back as soon as both values are read.
			WelvirioJPoint dim = WelvirioXText.GetTextDimension( cs );
			num_columns = dim.x;
			num_lines = dim.y;

			if  ( dim != null ) {
				WelvirioUtil.FreeCacheObject( dim, 0 );
				dim = null;
				}

			// From here on, p1 holds the low corner of the rectangle and p2 the high corner.
			bound_rect = bounds;

			switch  ( type1 ) {
				// Fixed text keeps its font and grows the rectangle by the measured text size on
				// the sides that the anchoring selects.
				case FIXED_TEXT:
					char_width = ((WelvirioFont)font).width;
					char_height = ((WelvirioFont)font).height;
					direction = (int)((WelvirioDDataPoint)direction_obj).xf_value;
					anchoring = (int)((WelvirioDDataPoint)anchoring_obj).xf_value;
					// The low nibble of anchoring is the horizontal anchor and the next nibble the
					// vertical one; 0x21 gives h_anchor 1 and v_anchor 2.
					h_anchor = anchoring & 0xF;
					v_anchor = ( anchoring & 0xF0 ) >> 4;

					// Any non-zero direction swaps the two counts, so that num_columns now counts
					// lines and num_lines counts characters.
					if  ( direction != 0 ) {
						swap = num_lines;
						num_lines = num_columns;
						num_columns = swap;
						}

					// Direction 1 spaces characters out: a monospaced font takes (2n-1) widths, so
					// 3 columns of width 10 need 50, and a proportional font takes 1.5 widths per
					// column less half a width, giving 40. Directions 2 and 3 exchange the roles
					// of height and width. Proportional or anti-aliased fonts are measured with
					// QueryTextExtent.
					switch  ( direction ) {
						case 1:
							text_height = num_lines * char_height;
							if  ( ((WelvirioFont)font).is_monospaced )
								text_width = ( 2 * num_columns - 1 ) * char_width;
							else
								text_width = (int)( 1.5 * char_width ) * num_columns - (int)( 0.5 * char_width );
							break;

						case 2:
						case 3:
							if  ( ((WelvirioFont)font).is_monospaced && ((WelvirioScreen)screen).anti_aliasing == 0 )
								text_height = num_lines * char_width;
							else
								text_height = WelvirioXText.QueryTextExtent( this, font );
							text_width = num_columns * char_height;
							break;

						default:
							text_height = num_lines * char_height;
							if  ( ((WelvirioFont)font).is_monospaced && ((WelvirioScreen)screen).anti_aliasing == 0 )
								text_width = num_columns * char_width;
							else
								text_width = WelvirioXText.QueryTextExtent( this, font );
							break;
						}

					// Anchor 1 extends the right edge, anchor 2 the left edge, and any other value
					// splits the width over both sides, rounding up: a width of 9 moves each side
					// by 5.
					switch  ( h_anchor ) {
						case 1:
							bound_rect.p2.x += text_width;
							break;
						case 2:
							bound_rect.p1.x -= text_width;
							break;
						default:
							bound_rect.p1.x -= ( text_width + 1 ) / 2;
							bound_rect.p2.x += ( text_width + 1 ) / 2;
							break;
						}

					// Same rule vertically: anchor 1 moves p2.y, anchor 2 moves p1.y, and other
					// values split the height, rounding up.
					switch  ( v_anchor ) {
						case 1:
							bound_rect.p2.y += text_height;
							break;
						case 2:
							bound_rect.p1.y -= text_height;
							break;
						default:
							bound_rect.p1.y -= ( text_height + 1 ) / 2;
							bound_rect.p2.y += ( text_height + 1 ) / 2;
							break;
						}
					break;

				// Fit-to-box text treats the current rectangle as the box. It picks the largest
				// font size that fits, computes the space left over as dx and dy, and shrinks the
				// rectangle by that space toward the anchor.
				case FIT_TO_BOX_TEXT:
					box_width = (int)( bound_rect.p2.x - bound_rect.p1.x );
					box_height = (int)( bound_rect.p2.y - bound_rect.p1.y );
					direction = (int)((WelvirioDDataPoint)direction_obj).xf_value;
					anchoring = (int)((WelvirioDDataPoint)anchoring_obj).xf_value;
					h_anchor = anchoring & 0xF;
					v_anchor = ( anchoring & 0xF0 ) >> 4;

					// Empty text leaves the whole box as leftover space and skips the font search,
					// so centred anchoring collapses the box: a width of 100 becomes 101, and each
					// side then moves 50.
					if  ( num_columns == 0 || num_lines == 0 ) {
						dx = box_width;
						dy = box_height;
						}
					else {
						if  ( direction != 0 ) {
							swap = num_lines;
							num_lines = num_columns;
							num_columns = swap;
							}

						// These are per-character limits. For direction 1 the width is divided by
						// the spaced-out column count, so a box 100 wide with 4 monospaced columns
						// allows 100/7 = 14.
						max_char_height = box_height / num_lines;
						if  ( direction != 1 )
							max_char_width = box_width / num_columns;
						else if  ( ((WelvirioFont)font).is_monospaced )
							max_char_width = box_width / ( 2 * num_columns - 1 );
						else
							max_char_width = (int)( box_width / ( 1.5 * num_columns - 0.5 ) );

						// Sizes are tried from the requested size downward. The size equal to
						// min_fs is accepted without a fit test, so it is used even when it
						// overflows the box.
						for  ( fs = fs_value; fs >= min_fs; fs-- ) {
							if  ( fs < 0 ) break;

							fonts = (WelvirioObject)
								((WelvirioDynArray)
								(((WelvirioDynArray)((WelvirioFontTable)font_table).font_array).array[ft])).array[fs];
							font = ((WelvirioFont)fonts).real_font != null
								? ((WelvirioFont)fonts).real_font : WelvirioXText.foLoad( fonts, screen );
							used_font = fonts;

							if  ( fs == min_fs ) break;

							bool fits;
							// In directions 2 and 3 the font height is compared with the
							// per-column width and the font width with the per-line height.
							// Proportional or anti-aliased fonts are measured whole and must be
							// strictly smaller than the box side.
							switch  ( direction ) {
								case 1:
									fits = ((WelvirioFont)font).height <= max_char_height &&
										((WelvirioFont)font).width <= max_char_width;
									break;

								case 2:
								case 3:
									fits = ((WelvirioFont)font).height <= max_char_width &&
										( ( ((WelvirioFont)font).is_monospaced && ((WelvirioScreen)screen).anti_aliasing == 0 )
										  ? ((WelvirioFont)font).width <= max_char_height
										  : WelvirioXText.QueryTextExtent( this, font ) < box_height );
									break;

								default:
									fits = ((WelvirioFont)font).height <= max_char_height &&
										( ( ((WelvirioFont)font).is_monospaced && ((WelvirioScreen)screen).anti_aliasing == 0 )
										  ? ((WelvirioFont)font).width <= max_char_width
										  : WelvirioXText.QueryTextExtent( this, font ) < box_width );
									break;
								}

							if  ( fits ) break;
							}

						// With constraints, TreatConstrains may return another size and the font
						// is reloaded for it. Without constraints, the chosen size is stored
						// directly into the constrained size value.
						if  ( check_constraints ) {
							constrained_fs = TreatConstrains( real_font_size_obj, fs, min_fs, constrain_fs );
							if  ( constrained_fs != fs ) {
								fs = constrained_fs;
								if  ( fs >= 0 ) {
									fonts = (WelvirioObject)
										((WelvirioDynArray)
										(((WelvirioDynArray)((WelvirioFontTable)font_table).font_array).array[ft])).array[fs];
									font = ((WelvirioFont)fonts).real_font != null
										? ((WelvirioFont)fonts).real_font : WelvirioXText.foLoad( fonts, screen );
									used_font = fonts;
									}
								}
							}
						else
							((WelvirioDDataValue)real_font_size_obj).value = fs;

						// A negative size means nothing is usable; the layout stops with used_font
						// null and the bounds left as they are.
						if  ( fs < 0 ) {
							used_font = null;
							return 0;
							}

						char_width = ((WelvirioFont)font).width;
						char_height = ((WelvirioFont)font).height;

						// The leftover space goes negative when the chosen font overflows the box,
						// and the anchoring step below then grows the rectangle instead of
						// shrinking it.
						switch  ( direction ) {
							case 1:
								if  ( ((WelvirioFont)font).is_monospaced )
									dx = box_width - ( 2 * num_columns - 1 ) * ((WelvirioFont)font).width;
								else
									dx = box_width - (int)( 1.5 * ((WelvirioFont)font).width ) * num_columns +
										(int)( 0.5 * ((WelvirioFont)font).width );
								dy = box_height - num_lines * ((WelvirioFont)font).height;
								break;

							case 2:
							case 3:
								dx = box_width - num_columns * char_height;
								if  ( ((WelvirioFont)font).is_monospaced && ((WelvirioScreen)screen).anti_aliasing == 0 )
									dy = box_height - num_lines * char_width;
								else
									dy = box_height - WelvirioXText.QueryTextExtent( this, font );
								break;

							default:
								if  ( ((WelvirioFont)font).is_monospaced && ((WelvirioScreen)screen).anti_aliasing == 0 )
									dx = box_width - num_columns * ((WelvirioFont)font).width;
								else
									dx = box_width - WelvirioXText.QueryTextExtent( this, font );
								dy = box_height - num_lines * ((WelvirioFont)font).height;
								break;
							}
						}

					// Centring moves dx one step away from zero so that the halves round outward:
					// dx 7 becomes 8 and each side moves in by 4, while dx -3 becomes -4 and each
					// side moves out by 2. Anchor values above 2 leave the horizontal bounds
					// unchanged.
					switch  ( h_anchor ) {
						case 0:
							if  ( dx > 0 ) dx++;
							else dx--;
							bound_rect.p1.x += dx / 2;
							bound_rect.p2.x -= dx / 2;
							break;
						case 1:
							bound_rect.p2.x -= dx;
							break;
						case 2:
							bound_rect.p1.x += dx;
							break;
						}

					// Same rule vertically, using dy: anchor 0 centres, 1 moves p2.y, 2 moves
					// p1.y, and other values change nothing.
					switch  ( v_anchor ) {
						case 0:
							if  ( dy > 0 ) dy++;
							else dy--;
							bound_rect.p1.y += dy / 2;
							bound_rect.p2.y -= dy / 2;
							break;
						case 1:
							bound_rect.p2.y -= dy;
							break;
						case 2:
							bound_rect.p1.y += dy;
							break;
						}
					break;

				// Scrolled text truncates the corners toward zero and counts the box inclusively:
				// corners at 10.7 and 50.2 become 10 and 50, giving a width of 41.
				case SCROLLED_TEXT:
					bound_rect.p1.x = (int)bound_rect.p1.x;
					bound_rect.p1.y = (int)bound_rect.p1.y;
					bound_rect.p2.x = (int)bound_rect.p2.x;
					bound_rect.p2.y = (int)bound_rect.p2.y;
					box_width = (int)( bound_rect.p2.x - bound_rect.p1.x ) + 1;
					box_height = (int)( bound_rect.p2.y - bound_rect.p1.y ) + 1;

					// Accepts the largest size whose height fits the box and for which five
					// characters fit across it, or else min_fs.
					for  ( fs = fs_value; fs >= min_fs; fs-- ) {
						if  ( fs < 0 ) break;

						fonts = (WelvirioObject)
							((WelvirioDynArray)
							(((WelvirioDynArray)((WelvirioFontTable)font_table).font_array).array[ft])).array[fs];
						font = ((WelvirioFont)fonts).real_font != null
							? ((WelvirioFont)fonts).real_font : WelvirioXText.foLoad( fonts, screen );
						used_font = fonts;

						if  ( fs == min_fs ||
						      ((WelvirioFont)font).height <= box_height && ((WelvirioFont)font).width * 5 <= box_width )
							break;
						}

					if  ( check_constraints ) {
						constrained_fs = TreatConstrains( real_font_size_obj, fs, min_fs, constrain_fs );
						if  ( constrained_fs != fs ) {
							fs = constrained_fs;
							if  ( fs >= 0 ) {
								fonts = (WelvirioObject)
									((WelvirioDynArray)
									(((WelvirioDynArray)((WelvirioFontTable)font_table).font_array).array[ft])).array[fs];
								font = ((WelvirioFont)fonts).real_font != null
									? ((WelvirioFont)fonts).real_font : WelvirioXText.foLoad( fonts, screen );
								used_font = fonts;
								}
							}
						}
					else
						((WelvirioDDataValue)real_font_size_obj).value = fs;

					if  ( fs < 0 ) {
						used_font = null;
						return 0;
						}

					char_width = ((WelvirioFont)font).width;
					char_height = ((WelvirioFont)font).height;

					// Array or list text shows as many whole lines as fit, at least one; any other
					// text data shows exactly one line.
					if  ( text_data_obj.obj_type == OBJ_TYPE_ARRAY || text_data_obj.obj_type == OBJ_TYPE_LIST )
						num_visible_lines = 1 > box_height / char_height ? 1 : box_height / char_height;
					else
						num_visible_lines = 1;

					dy = box_height - num_visible_lines * char_height;

					// Only monospaced fonts without anti-aliasing trim the width to whole columns;
					// otherwise no horizontal leftover space is used.
					if  ( ((WelvirioFont)font).is_monospaced && ((WelvirioScreen)screen).anti_aliasing == 0 ) {
						num_visible_columns = 1 > box_width / char_width ? 1 : box_width / char_width;
						dx = box_width - num_visible_columns * char_width;
						}
					else
						dx = 0;

					// An odd leftover is made even by moving p2 one unit, so both sides then move
					// equally: dx 5 moves p2.x in by one and each side by 2.
					if  ( dx % 2 != 0 ) {
						if  ( dx > 0 ) {
							dx--;
							bound_rect.p2.x--;
							}
						else {
							dx++;
							bound_rect.p2.x++;
							}
						}

					if  ( dy % 2 != 0 ) {
						if  ( dy > 0 ) {
							dy--;
							bound_rect.p2.y--;
							}
						else {
							dy++;
							bound_rect.p2.y++;
							}
						}

					bound_rect.p1.x += dx / 2;
					bound_rect.p2.x -= dx / 2;
					bound_rect.p1.y += dy / 2;
					bound_rect.p2.y -= dy / 2;
					// After centring, the bottom edge is extended by two more units.
					bound_rect.p2.y += 2;

					// Runs after the bounds are final, so that WelvirioXText.txMakeCursorVisible
					// works with the finished rectangle.
					WelvirioXText.txMakeCursorVisible( this );
					break;

				// Spaced text lays characters out along point1 to point2 and lines along point1 to
				// point3. The corner equals point2 + point3 - point1, the fourth corner of that
				// parallelogram: p1 (0,0), p2 (10,0) and p3 (0,20) give (10,20), and the rectangle
				// grows to include it.
				case SPACED_TEXT:
					corner = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
					first_point = ((WelvirioGDataPoint)point1_obj).xf_value;
					second_point = ((WelvirioGDataPoint)point2_obj).xf_value;
					third_point = ((WelvirioGDataPoint)point3_obj).xf_value;
					corner.x = first_point.x + third_point.x - first_point.x + second_point.x - first_point.x;
					corner.y = first_point.y + third_point.y - first_point.y + second_point.y - first_point.y;
					corner.z = first_point.z + third_point.z - first_point.z + second_point.z - first_point.z;
					if(corner.x < bound_rect.p1.x) bound_rect.p1.x = corner.x;
					if(corner.y < bound_rect.p1.y) bound_rect.p1.y = corner.y;
					if(corner.z < bound_rect.p1.z) bound_rect.p1.z = corner.z;
					if(corner.x > bound_rect.p2.x) bound_rect.p2.x = corner.x;
					if(corner.y > bound_rect.p2.y) bound_rect.p2.y = corner.y;
					if(corner.z > bound_rect.p2.z) bound_rect.p2.z = corner.z;
					if  ( corner != null ) {
						WelvirioUtil.FreeCacheObject( corner, 3 );
						corner = null;
						}

					// The steps divide each vector by the count minus one: 3 lines with point3 20
					// below the origin give line_dy = 10. A single line or column uses the whole
					// vector as its step.
					origin = ((WelvirioGDataPoint)point1_obj).xf_value;
					p2_x = ((WelvirioGDataPoint)point2_obj).xf_value.x;
					p2_y = ((WelvirioGDataPoint)point2_obj).xf_value.y;
					p3_x = ((WelvirioGDataPoint)point3_obj).xf_value.x;
					p3_y = ((WelvirioGDataPoint)point3_obj).xf_value.y;

					if  ( num_lines > 1 ) {
						line_dx = ( p3_x - origin.x ) / ( num_lines - 1 );
						line_dy = ( p3_y - origin.y ) / ( num_lines - 1 );
						}
					else {
						line_dx = p3_x - origin.x;
						line_dy = p3_y - origin.y;
						}

					if  ( num_columns > 1 ) {
						char_dx = ( p2_x - origin.x ) / ( num_columns - 1 );
						char_dy = ( p2_y - origin.y ) / ( num_columns - 1 );
						}
					else {
						char_dx = p2_x - origin.x;
						char_dy = p2_y - origin.y;
						}

					char_width = ((WelvirioFont)font).width;
					char_height = ((WelvirioFont)font).height;

					// A step counts as vertical when |dx/dy| is at most the font's width-to-height
					// ratio. With width 8 and height 16 the ratio is 0.5, so a step of (3,10),
					// whose ratio is 0.3, is vertical.
					if  ( char_dy == 0 || Math.Abs( char_dx / char_dy ) > (double)char_width / (double)char_height )
						char_step_vertical = false;
					else
						char_step_vertical = true;

					if  ( line_dy == 0 || Math.Abs( line_dx / line_dy ) > (double)char_width / (double)char_height )
						line_step_vertical = false;
					else
						line_step_vertical = true;

					// A horizontal step limits only the character width and a vertical step only
					// the height, and int.MaxValue stands for no limit. Each limit is the smaller
					// of the character spacing and the line spacing.
					if  ( !char_step_vertical ) {
						char_space_width = (int)Math.Abs( char_dx );
						char_space_height = int.MaxValue;
						}
					else {
						char_space_width = int.MaxValue;
						char_space_height = (int)Math.Abs( char_dy );
						}

					if  ( !line_step_vertical ) {
						line_space_width = (int)Math.Abs( line_dx );
						line_space_height = int.MaxValue;
						}
					else {
						line_space_width = int.MaxValue;
						line_space_height = (int)Math.Abs( line_dy );
						}

					max_char_width = line_space_width < char_space_width ? line_space_width : char_space_width;
					max_char_height = line_space_height < char_space_height ? line_space_height : char_space_height;

					// Same downward search as the other kinds, accepting min_fs without a test.
					for  ( fs = fs_value; fs >= min_fs; fs-- ) {
						if  ( fs < 0 ) break;

						fonts = (WelvirioObject)
							((WelvirioDynArray)
							(((WelvirioDynArray)((WelvirioFontTable)font_table).font_array).array[ft])).array[fs];
						font = ((WelvirioFont)fonts).real_font != null
							? ((WelvirioFont)fonts).real_font : WelvirioXText.foLoad( fonts, screen );
						used_font = fonts;

						if  ( fs == min_fs ||
						      ((WelvirioFont)font).width <= max_char_width && ((WelvirioFont)font).height <= max_char_height )
							break;
						}

					if  ( check_constraints ) {
						constrained_fs = TreatConstrains( real_font_size_obj, fs, min_fs, constrain_fs );
						if  ( constrained_fs != fs ) {
							fs = constrained_fs;
							if  ( fs >= 0 ) {
								fonts = (WelvirioObject)
									((WelvirioDynArray)
									(((WelvirioDynArray)((WelvirioFontTable)font_table).font_array).array[ft])).array[fs];
								font = ((WelvirioFont)fonts).real_font != null
									? ((WelvirioFont)fonts).real_font : WelvirioXText.foLoad( fonts, screen );
								used_font = fonts;
								}
							}
						}
					else
						((WelvirioDDataValue)real_font_size_obj).value = fs;

					if  ( fs < 0 ) {
						used_font = null;
						return 0;
						}

					// With at most one line or column, empty text collapses the rectangle onto p1,
					// and other text resets it to the origin and extends it over the three other
					// text corners.
					if  ( num_columns <= 1 || num_lines <= 1 ) {
						if  ( num_columns == 0 || num_lines == 0 ) {
							bound_rect.p2.x = bound_rect.p1.x;
							bound_rect.p2.y = bound_rect.p1.y;
							bound_rect.p2.z = bound_rect.p1.z;
							}
						else {
							far_corner = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
							last_line_start = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
							first_line_end = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );

							// The three points are the origin moved by whole character steps, by
							// whole line steps, or by both; all of them keep the origin's z.
							far_corner.x = origin.x + char_dx * ( num_columns - 1 ) + line_dx * ( num_lines - 1 );
							far_corner.y = origin.y + char_dy * ( num_columns - 1 ) + line_dy * ( num_lines - 1 );
							far_corner.z = origin.z;
							first_line_end.x = origin.x + char_dx * ( num_columns - 1 );
							first_line_end.y = origin.y + char_dy * ( num_columns - 1 );
							first_line_end.z = origin.z;
							last_line_start.x = origin.x + line_dx * ( num_lines - 1 );
							last_line_start.y = origin.y + line_dy * ( num_lines - 1 );
							last_line_start.z = origin.z;

							bound_rect.p1.x = origin.x;
							bound_rect.p1.y = origin.y;
							bound_rect.p1.z = origin.z;
							bound_rect.p2.x = origin.x;
							bound_rect.p2.y = origin.y;
							bound_rect.p2.z = origin.z;

							if(far_corner.x < bound_rect.p1.x) bound_rect.p1.x = far_corner.x;
							if(far_corner.y < bound_rect.p1.y) bound_rect.p1.y = far_corner.y;
							if(far_corner.z < bound_rect.p1.z) bound_rect.p1.z = far_corner.z;
							if(far_corner.x > bound_rect.p2.x) bound_rect.p2.x = far_corner.x;
							if(far_corner.y > bound_rect.p2.y) bound_rect.p2.y = far_corner.y;
							if(far_corner.z > bound_rect.p2.z) bound_rect.p2.z = far_corner.z;

							if(last_line_start.x < bound_rect.p1.x) bound_rect.p1.x = last_line_start.x;
							if(last_line_start.y < bound_rect.p1.y) bound_rect.p1.y = last_line_start.y;
							if(last_line_start.z < bound_rect.p1.z) bound_rect.p1.z = last_line_start.z;
							if(last_line_start.x > bound_rect.p2.x) bound_rect.p2.x = last_line_start.x;
							if(last_line_start.y > bound_rect.p2.y) bound_rect.p2.y = last_line_start.y;
							if(last_line_start.z > bound_rect.p2.z) bound_rect.p2.z = last_line_start.z;

							if(first_line_end.x < bound_rect.p1.x) bound_rect.p1.x = first_line_end.x;
							if(first_line_end.y < bound_rect.p1.y) bound_rect.p1.y = first_line_end.y;
							if(first_line_end.z < bound_rect.p1.z) bound_rect.p1.z = first_line_end.z;
							if(first_line_end.x > bound_rect.p2.x) bound_rect.p2.x = first_line_end.x;
							if(first_line_end.y > bound_rect.p2.y) bound_rect.p2.y = first_line_end.y;
							if(first_line_end.z > bound_rect.p2.z) bound_rect.p2.z = first_line_end.z;

							// Returns the three temporary points to cache pool 3, the pool they
							// were taken from.
							if  ( far_corner != null ) {
								WelvirioUtil.FreeCacheObject( far_corner, 3 );
								far_corner = null;
								}
							if  ( last_line_start != null ) {
								WelvirioUtil.FreeCacheObject( last_line_start, 3 );
								last_line_start = null;
								}
							if  ( first_line_end != null ) {
								WelvirioUtil.FreeCacheObject( first_line_end, 3 );
								first_line_end = null;
								}
							}
						}

					// Pads every side by half a character plus a margin: a width of 8 pads each
					// side by (8+3)/2 = 5.
					bound_rect.p1.x -= ( ((WelvirioFont)font).width + 3 ) / 2;
					bound_rect.p2.x += ( ((WelvirioFont)font).width + 3 ) / 2;
					bound_rect.p1.y -= ( ((WelvirioFont)font).height + 3 ) / 2;
					bound_rect.p2.y += ( ((WelvirioFont)font).height + 3 ) / 2;
					break;
				}

			return 0;
		}


		/// <summary>
		/// Full traversal: the used non-geometric children first, then the control points that the
		/// layout kind uses.
		/// </summary>
		private int txHITraverse( WelvirioMessage msg ) {
		  txTraverseUsedNoCP( msg );
		  txTraverseUsedCP( msg );
		  return 0;
		}


		/// <summary>
		/// Returns zero without a box attribute. Otherwise it returns the box offset plus half the
		/// outline thickness when bit 0 of the fill type is set: a line width of 3 becomes 4 and
		/// adds 2, while a width of 1 or less adds 0.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal void txGetBoxOffset( WelvirioJPoint offset ) {
		int fill_type;
		int sl;

		if  ( box_attr == null ) {
			offset.x = 0;
			offset.y = 0;
			return;
			}
		WelvirioObject gp = box_attr;
		WelvirioObject pp;

		fill_type = (int)((WelvirioDDataPoint)(((WelvirioBoxAttr)gp).fill_type_obj)).xf_value;
		if  ( (fill_type & 1) != 0 ) {
					sl = (int)((WelvirioDDataPoint)
					(((WelvirioBoxAttr)gp).line_width_obj)).xf_value;
					if  ( sl > 1 )
						sl++;
					else sl = 1;
					}
		else sl = 1;

		sl /= 2;

		pp = ((WelvirioBoxAttr)gp).box_offset_obj;

		offset.x = (int)((WelvirioGDataPoint)pp).xf_value.x + sl;
		offset.y = (int)((WelvirioGDataPoint)pp).xf_value.y + sl;
		}


		/// <summary>
		/// On the first call it marks the value initialized and stores font_size, passing the
		/// change on through obChangeUntilGen when shared_constraints is set. On later calls a
		/// stored size smaller than the computed one wins, raised to at least min_font_size and
		/// capped at font_size: stored 1, computed 3 and minimum 2 return 2. A larger stored size
		/// is lowered to font_size.
		/// </summary>
		private int TreatConstrains( WelvirioObject real_font_size_obj, int font_size, int min_font_size, bool shared_constraints ) {
			int current_size = (int)((WelvirioDDataValue)real_font_size_obj).value;

			if  ( !real_font_size_obj.cn_initialized ) {
				real_font_size_obj.cn_initialized = true;
				if  ( current_size != font_size ) {
					((WelvirioDDataValue)real_font_size_obj).value = font_size;
					if  ( shared_constraints )
						real_font_size_obj.obChangeUntilGen( null, font_size_cn_obj );
					}
				}
			else {
				if  ( current_size < font_size ) {
					if  ( current_size < min_font_size )
						current_size = min_font_size;
					if  ( current_size >= font_size )
						return font_size;
					return current_size;
					}

				if  ( current_size > font_size ) {
					((WelvirioDDataValue)real_font_size_obj).value = font_size;
					if  ( shared_constraints )
						real_font_size_obj.obChangeUntilGen( null, font_size_cn_obj );
					}
				}
			return font_size;
		}


		private int txChange( WelvirioMessage msg ) {
		WelvirioObject change_obj = ((WelvirioBaseChangeMessage)msg).change_obj;

		// Changes to the color or the box attribute leave changed alone, while other changed
		// objects set it; txDICreate reads changed to decide whether to recompute the layout.
		if  ( change_obj != color_obj && change_obj != box_attr ) {
			byte legacy_type = type;
			if  ( legacy_type == SCROLLED_TEXT ) {
				if  ( change_obj != text_start_obj ||
						change_obj != cursor_pos_obj ||
						change_obj != text_data_obj ) {
					changed = true;
					}
				}
			else 
				changed = true;
			}
		return 0;
		}


		/// <summary>
		/// Every selection query is answered with 1.
		/// </summary>
		private int txIsSelected( WelvirioMessage msg ) {
		return 1;
		}


		/// <summary>
		/// Moves the scroll start back to (0,0) and puts the cursor after the text's last column on
		/// its last line. Each update notifies either through msChange or through obChangeUntilGen
		/// followed by msDISetup, as call_change selects, and only a value that differs is
		/// rewritten.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal void txInitScroll( bool call_change ) {
		if  ( !is_initialized ) return;
	
		WelvirioObject tso = ((WelvirioDataPoint)text_start_obj).data_obj;
		if  (((WelvirioGDataValue)tso).value.x != 0 ||
				((WelvirioGDataValue)tso).value.y != 0) {

			((WelvirioGDataValue)tso).value.x = 0;
			((WelvirioGDataValue)tso).value.y = 0;

			if  ( call_change )
				WelvirioMessage.msChange( tso );
			else {
				tso.obChangeUntilGen( null, this );
				WelvirioMessage.msDISetup( text_start_obj );
				}
			}

		WelvirioObject ccvp = ((WelvirioDataPoint)cursor_pos_obj).data_obj;
		WelvirioObject sp;
		sp = ((WelvirioDataPoint)text_data_obj).data_obj;
		// The text data is set up first so that the string measured below is current.
		if  ( !sp.is_set_up )
			WelvirioMessage.msDISetup( sp );

		int x, y;
		WelvirioJPoint j = WelvirioXText.GetTextDimension( ((WelvirioSDataValue)sp).xf_value );
		x = j.x;
		y = j.y;
		if  ( j != null ) {
			WelvirioUtil.FreeCacheObject( j, 0 );
			j = null;
			}

		// The list or array size is used only in the comparison below; any other text data counts
		// as one item.
		int num_items = ( sp.obj_type == OBJ_TYPE_ARRAY || sp.obj_type == OBJ_TYPE_LIST ) ?
			( sp.obj_type == OBJ_TYPE_LIST ? ((WelvirioList)sp).size : ((WelvirioDynArray)sp).size ) : 1;

		if  ( ((WelvirioGDataValue)ccvp).value.x != x ||
		      ((WelvirioGDataValue)ccvp).value.y != ( num_items - 1 > 0 ? num_items - 1 : 0 ) ) {
			((WelvirioGDataValue)ccvp).value.x = x;
			((WelvirioGDataValue)ccvp).value.y = y - 1 > 0 ? y - 1 : 0;
			if  ( call_change )
				WelvirioMessage.msChange( ccvp );
			else {
				ccvp.obChangeUntilGen( null, this );
				WelvirioMessage.msDISetup( cursor_pos_obj );
				}
			}
		}


		/// <summary>
		/// Maps attribute codes to fields. type and cursor_type are returned as new double values,
		/// box codes are forwarded to box_attr or give null without one, and rendering codes go to
		/// the rendering attribute. Code 34 stands for color (235) when the compatibility mode is 0
		/// or less. Unknown codes are reported and give null.
		/// </summary>
		public object GetSpecAttribute( int attr_type ) {
			switch  ( attr_type ) {
				case 24:
					return WelvirioUtil.NewDoubleValue( (double)type );

				case 29:
					return point1_obj;

				case 30:
					return point2_obj;

				case 31:
					return point3_obj;

				case 34:
					if  ( ((WelvirioDDataValue)WelvirioGlobal.compatibility_mode).value <= 0 )
						return GetSpecAttribute( 235 );
					if  ( box_attr == null )
						return null;
					return ((WelvirioInterface)box_attr).GetSpecAttribute( attr_type );

				case 32:
				case 35:
				case 37:
				case 38:
				case 186:
				case 187:
				case 237:
				case 269:
				case 270:
				case 271:
					if  ( box_attr == null )
						return null;
					return ((WelvirioInterface)box_attr).GetSpecAttribute( attr_type );

				case 40:
					return text_data_obj;

				case 41:
					return font_type_obj;

				case 42:
					return font_size_obj;

				case 43:
					return direction_obj;

				case 44:
				case 337:
					return anchoring_obj;

				case 45:
					return WelvirioUtil.NewDoubleValue( (double)cursor_type );

				case 46:
					return cursor_pos_obj;

				case 47:
					return text_start_obj;

				case 110:
					return font_size_cn_obj;

				case 170:
					return min_font_size_obj;

				case 173:
				case 174:
				case 175:
				case 176:
				case 177:
				case 178:
				case 180:
				case 181:
				case 182:
				case 183:
					if  ( render_attr == null )
						return null;
					return ((WelvirioInterface)render_attr).GetSpecAttribute( attr_type );

				case 184:
					return render_attr;

				case 185:
					return box_attr;

				case 235:
					return color_obj;

				default:
					WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
					return null;
			}
		}


		/// <summary>
		/// For object-valued codes, an existing plain data object is updated in place through
		/// WelvirioAttribute.SetAttr. Otherwise attr replaces the field, and the result says
		/// whether the new value is non-null. Box and rendering codes report success when there is
		/// no object to forward to.
		/// </summary>
		public bool SetSpecAttribute( int attr_type, object attr ) {
			switch  ( attr_type ) {
				case 24:
					// attr must be a WelvirioDouble, whose dvalue is cast to a byte: 3.0 selects
					// SCROLLED_TEXT. The new kind is not checked against the four defined values.
					type = (byte)((WelvirioDouble)attr).dvalue;
					return true;

				case 29:
					if  ( point1_obj != null && point1_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( point1_obj, attr );
					point1_obj = (WelvirioObject)attr;
					return point1_obj != null;

				case 30:
					if  ( point2_obj != null && point2_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( point2_obj, attr );
					point2_obj = (WelvirioObject)attr;
					return point2_obj != null;

				case 31:
					if  ( point3_obj != null && point3_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( point3_obj, attr );
					point3_obj = (WelvirioObject)attr;
					return point3_obj != null;

				case 34:
					if  ( ((WelvirioDDataValue)WelvirioGlobal.compatibility_mode).value <= 0 )
						return SetSpecAttribute( 235, attr );
					if  ( box_attr == null )
						return true;
					return ((WelvirioInterface)box_attr).SetSpecAttribute( attr_type, attr );

				case 32:
				case 35:
				case 37:
				case 38:
				case 186:
				case 187:
				case 237:
				case 269:
				case 270:
				case 271:
					if  ( box_attr == null )
						return true;
					return ((WelvirioInterface)box_attr).SetSpecAttribute( attr_type, attr );

				case 40:
					if  ( text_data_obj != null && text_data_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( text_data_obj, attr );
					text_data_obj = (WelvirioObject)attr;
					return text_data_obj != null;

				case 41:
					if  ( font_type_obj != null && font_type_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( font_type_obj, attr );
					font_type_obj = (WelvirioObject)attr;
					return font_type_obj != null;

				case 42:
					if  ( font_size_obj != null && font_size_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( font_size_obj, attr );
					font_size_obj = (WelvirioObject)attr;
					return font_size_obj != null;

				case 43:
					if  ( direction_obj != null && direction_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( direction_obj, attr );
					direction_obj = (WelvirioObject)attr;
					return direction_obj != null;

				case 44:
				case 337:
					if  ( anchoring_obj != null && anchoring_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( anchoring_obj, attr );
					anchoring_obj = (WelvirioObject)attr;
					return anchoring_obj != null;

				case 45:
					cursor_type = (byte)((WelvirioDouble)attr).dvalue;
					return true;

				case 46:
					if  ( cursor_pos_obj != null && cursor_pos_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( cursor_pos_obj, attr );
					cursor_pos_obj = (WelvirioObject)attr;
					return cursor_pos_obj != null;

				case 47:
					if  ( text_start_obj != null && text_start_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( text_start_obj, attr );
					text_start_obj = (WelvirioObject)attr;
					return text_start_obj != null;

				case 110:
					if  ( font_size_cn_obj != null && font_size_cn_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( font_size_cn_obj, attr );
					font_size_cn_obj = (WelvirioObject)attr;
					return font_size_cn_obj != null;

				case 170:
					if  ( min_font_size_obj != null && min_font_size_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( min_font_size_obj, attr );
					min_font_size_obj = (WelvirioObject)attr;
					return min_font_size_obj != null;

				case 173:
				case 174:
				case 175:
				case 176:
				case 177:
				case 178:
				case 180:
				case 181:
				case 182:
				case 183:
					if  ( render_attr == null )
						return true;
					return ((WelvirioInterface)render_attr).SetSpecAttribute( attr_type, attr );

				case 184:
					// Codes 184 and 185 replace the attribute object directly and report success,
					// even for null.
					render_attr = (WelvirioObject)attr;
					return true;

				case 185:
					box_attr = (WelvirioObject)attr;
					return true;

				case 235:
					if  ( color_obj != null && color_obj.obj_type == OBJ_TYPE_DATA )
						return WelvirioAttribute.SetAttr( color_obj, attr );
					color_obj = (WelvirioObject)attr;
					return color_obj != null;

				default:
					WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
					return false;
			}
		}
	}
}
