/*
 * Lays out a grid of clones of one template object (mult_obj) across the region spanned by three
 * geometry points, with the column and row counts read from two data points. On HI setup,
 * smHICreate builds or resizes a dynamic array of clones, each with its own matrix transform, plus
 * a shared scale-then-translate transform. On DI setup, smDICreate writes each cell's scale and
 * centre into that shared transform and copies the resulting matrix into the element's matrix
 * transform. A persistent flag decides whether the array and shared transform survive reset and go
 * into clones and the stream. SendMessage routes every incoming message to one of the handlers.
 */
namespace MiveMex
{
	using System;
	using System.Diagnostics;

	public class WelvirioSquareSeries : WelvirioDrawable, WelvirioInterface
	{
		/// <summary>
		/// The three corner points: pt1 is the grid origin, pt2 sets the column extent and pt3 the
		/// row extent. mult_obj is the template that every cell is cloned from.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject pt1_obj, pt2_obj, pt3_obj, mult_obj;
		/// <summary>
		/// The two factors hold the column and row counts, truncated to int and clamped at zero
		/// when read. A nonzero value in persistent_obj keeps xform_obj and drawn_obj across reset,
		/// clone and serialization.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject row_factor_obj, col_factor_obj, persistent_obj;
		/// <summary>
		/// xform_obj is the concatenated scale/translate transform that smHICreate builds and
		/// smDICreate drives. drawn_obj is the dynamic array of cloned cells.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject xform_obj, drawn_obj;
		/// <summary>
		/// Upper bound on the number of cells; 0 means no cap. For example, 4 columns by 3 rows
		/// with limit 10 gives 10 cells.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int limit;
		/// <summary>
		/// Passed to obCloneTop for each cell; reading a stream with gv_version below 23 sets it to
		/// 1.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte copy_mode;
		/// <summary>
		/// col_first fills the array column by column instead of row by row. recreate makes the
		/// next reset drop the built array even when persistent.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool col_first, keep_edit_ratio, recreate;

		private const int SQUARE_SERIES_TYPE = 20;
		private const int OBJECT_CATEGORY = 3;
		private const int A_ARRAY = 3;

		private const int OBJECT_WRITE = 36;
		private const int READ = 37;
		private const int P_CLONE = 3;
		private const int V_CLONE = 1;
		private const int UPDATE_BBOXES = 6;
		private const int C_GENERAL_MESSAGE = 14;

		private const int A_PT1_P = 29;
		private const int A_PT2_P = 30;
		private const int A_PT3_P = 31;
		private const int A_ROW_FACTOR_P = 54;
		private const int A_COL_FACTOR_P = 55;
		private const int A_MULT_P = 56;
		private const int A_ID = 66;
		private const int A_COPY_MODE = 108;
		private const int A_COL_FIRST = 109;
		private const int A_DRAWN_OBJ_P = 142;
		private const int A_LIMIT = 150;
		private const int A_KEEP_EDIT_RATIO = 395;

		private const int HI_SETUP = 5;
		private const int DI_SETUP = 6;
		private const int RESET = 7;
		private const int ADD_TO_DRAWLIST = 16;
		private const int DELETE_FROM_DRAWLIST = 17;
		private const int CHANGE = 19;
		private const int TIME_NOTIFY = 22;
		private const int TERMINATE_INTERACT = 23;
		private const int HANDLE_EVENT = 24;
		private const int HANDLE_FOCUS_EVENT = 25;
		private const int TRAVERSE_ALL_POINTS = 26;
		private const int CLONE = 29;
		private const int PARTIAL_CLONE = 30;
		private const int PRINT = 31;
		private const int GET_SCREEN_EXTENT = 32;
		private const int TRAVERSE_ALL = 33;
		private const int FIND_TAG = 34;
		private const int RETRIEVE = 35;
		private const int READ_WRITE = 36;
		private const int INTERPOLATE = 38;
		private const int EMIT_DATA = 39;
		private const int RENDER = 40;
		private const int INITIALIZE_INTERACT = 41;

		/// <summary>
		/// Starts with one column, one row and copy_mode 1. Both factors are set to 1.0, and the
		/// three points are fresh geometry data points. A null template is reported through
		/// ErrorHandler, but construction still goes on.
		/// </summary>
		public WelvirioSquareSeries(WelvirioObject mult_obj_p) : base()
		{
			type = SQUARE_SERIES_TYPE;
			category = OBJECT_CATEGORY;
			base.obCreate();

			col_first = false;
			copy_mode = 1;
			keep_edit_ratio = true;

			mult_obj = mult_obj_p;
			if (mult_obj == null)
			{
				WelvirioGlobal.ErrorHandler("No MultObj specified creating GD_SMULT_OT.", 0, null);
			}

			col_factor_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
			((WelvirioDDataValue)((WelvirioDataPoint)col_factor_obj).data_obj).value = 1.0;

			row_factor_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
			((WelvirioDDataValue)((WelvirioDataPoint)row_factor_obj).data_obj).value = 1.0;

			persistent_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);

			pt1_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			pt2_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			pt3_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
		}

		/// <summary>
		/// Delegates to the copying constructor below, passing the same message to every child
		/// clone.
		/// </summary>
		public WelvirioObject Clone(WelvirioMessage msg)
		{
			return new WelvirioSquareSeries(this, msg);
		}

		/// <summary>
		/// Copies the scalar settings and clones each non-null child through the same message.
		/// xform_obj and drawn_obj are copied only when the copy's persistent value is nonzero,
		/// which matches what smTraverseSaved visits.
		/// </summary>
		WelvirioSquareSeries(WelvirioObject orig_obj, WelvirioMessage msg)
		{
			type = SQUARE_SERIES_TYPE;
			category = OBJECT_CATEGORY;
			limit = ((WelvirioSquareSeries)orig_obj).limit;

			row_factor_obj = ((WelvirioSquareSeries)orig_obj).row_factor_obj == null ? null : ((WelvirioSquareSeries)orig_obj).row_factor_obj.obClone(msg);
			col_factor_obj = ((WelvirioSquareSeries)orig_obj).col_factor_obj == null ? null : ((WelvirioSquareSeries)orig_obj).col_factor_obj.obClone(msg);
			persistent_obj = ((WelvirioSquareSeries)orig_obj).persistent_obj == null ? null : ((WelvirioSquareSeries)orig_obj).persistent_obj.obClone(msg);
			col_first = ((WelvirioSquareSeries)orig_obj).col_first;
			copy_mode = ((WelvirioSquareSeries)orig_obj).copy_mode;
			keep_edit_ratio = ((WelvirioSquareSeries)orig_obj).keep_edit_ratio;
			mult_obj = ((WelvirioSquareSeries)orig_obj).mult_obj == null ? null : ((WelvirioSquareSeries)orig_obj).mult_obj.obClone(msg);
			pt1_obj = ((WelvirioSquareSeries)orig_obj).pt1_obj == null ? null : ((WelvirioSquareSeries)orig_obj).pt1_obj.obClone(msg);
			pt2_obj = ((WelvirioSquareSeries)orig_obj).pt2_obj == null ? null : ((WelvirioSquareSeries)orig_obj).pt2_obj.obClone(msg);
			pt3_obj = ((WelvirioSquareSeries)orig_obj).pt3_obj == null ? null : ((WelvirioSquareSeries)orig_obj).pt3_obj.obClone(msg);


			if (((WelvirioDDataValue)((WelvirioDataPoint)persistent_obj).data_obj).value != 0)
			{
				int mode = -1;

				// While the built parts are being cloned, a P_CLONE request is switched to
				// V_CLONE. The caller's original mode is then put back, so the message leaves
				// unchanged for its later users.
				if (((WelvirioCloneMessage)msg).copy_mode == P_CLONE)
				{
					mode = P_CLONE;
					((WelvirioCloneMessage)msg).copy_mode = V_CLONE;
				}

				xform_obj = ((WelvirioSquareSeries)orig_obj).xform_obj == null ? null : ((WelvirioSquareSeries)orig_obj).xform_obj.obClone(msg);
				drawn_obj = ((WelvirioSquareSeries)orig_obj).drawn_obj == null ? null : ((WelvirioSquareSeries)orig_obj).drawn_obj.obClone(msg);

				if (mode != -1)
				{
					((WelvirioCloneMessage)msg).copy_mode = mode;
				}
			}
		}

		[DebuggerHidden]
		internal WelvirioSquareSeries(WelvirioMessage msg) : base()
		{
			type = SQUARE_SERIES_TYPE;
			category = OBJECT_CATEGORY;
			smReadWrite(msg);
		}

		/// <summary>
		/// A single routine handles both directions: io_type decides whether each field is written
		/// or read. The field order must stay the same in both directions, or a saved object reads
		/// back shifted.
		/// </summary>
		int smReadWrite(WelvirioMessage msg)
		{
			WelvirioStream stream = ((WelvirioSLMessage)msg).stream;
			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteObject(row_factor_obj);
			}
			else
			{
				row_factor_obj = stream.ReadObject();
			}

			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteObject(col_factor_obj);
			}
			else
			{
				col_factor_obj = stream.ReadObject();
			}

			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteByte(col_first ? (byte)1 : (byte)0);
			}
			else
			{
				col_first = stream.ReadByte() != 0 ? true : false;
			}

			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteInt(limit);
			}
			else
			{
				limit = stream.ReadInt();
			}

			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteObject(mult_obj);
			}
			else
			{
				mult_obj = stream.ReadObject();
			}

			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteObject(pt1_obj);
			}
			else
			{
				pt1_obj = stream.ReadObject();
			}

			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteObject(pt2_obj);
			}
			else
			{
				pt2_obj = stream.ReadObject();
			}

			if (stream.io_type == OBJECT_WRITE)
			{
				stream.WriteObject(pt3_obj);
			}
			else
			{
				pt3_obj = stream.ReadObject();
			}

			// Older streams lack copy_mode, so a READ below gv_version 23 takes the default 1 and
			// consumes no byte.
			if (msg.msg_type == READ && ((WelvirioSLMessage)msg).gv_version < 23)
			{
				copy_mode = 1;
			}
			else
				if (stream.io_type == OBJECT_WRITE)
				{
					stream.WriteByte(copy_mode);
				}
				else
				{
					copy_mode = stream.ReadByte();
				}

			// Streams below gv_version 95 carry no keep_edit_ratio byte, so it defaults to true.
			if (msg.msg_type == READ && ((WelvirioSLMessage)msg).gv_version < 95)
			{
				keep_edit_ratio = true;
			}
			else
				if (stream.io_type == OBJECT_WRITE)
				{
					stream.WriteByte(keep_edit_ratio ? (byte)1 : (byte)0);
				}
				else
				{
					keep_edit_ratio = stream.ReadByte() != 0 ? true : false;
				}

			// Streams below gv_version 79 have no persistent point; a fresh one is made, as in the
			// main constructor.
			if (msg.msg_type == READ && ((WelvirioSLMessage)msg).gv_version < 79)
			{
				persistent_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
			}
			else
				if (stream.io_type == OBJECT_WRITE)
				{
					stream.WriteObject(persistent_obj);
				}
				else
				{
					persistent_obj = stream.ReadObject();
				}

			// The built transform and array appear in the stream only when persistent is nonzero,
			// so a reader must have read persistent_obj before this test.
			if (((WelvirioDDataValue)((WelvirioDataPoint)persistent_obj).data_obj).value != 0)
			{
				if (stream.io_type == OBJECT_WRITE)
				{
					stream.WriteObject(xform_obj);
				}
				else
				{
					xform_obj = stream.ReadObject();
				}

				if (stream.io_type == OBJECT_WRITE)
				{
					stream.WriteObject(drawn_obj);
				}
				else
				{
					drawn_obj = stream.ReadObject();
				}
			}

			return 0;
		}

		/// <summary>
		/// Order matters here: the parameters and template are set up first, smHICreate then builds
		/// or resizes the cells, and the shared transform and the cells are then set up. When the
		/// template is inside a multiplier, the multiplied resource is attached to the built array.
		/// </summary>
		int smHISetup(WelvirioMessage msg)
		{
			smTraverseSavedPart(msg);
			smHICreate(msg);
			WelvirioMessage.msHISetup(xform_obj);
			if (drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}

			if (mult_obj.inside_mult)
			{
				WelvirioSeries.SetMultipliedResource(this, drawn_obj, 0.0);
			}

			return 0;
		}

		/// <summary>
		/// After forwarding the reset, the built transform and array are dropped when recreate is
		/// set or persistent is zero. The next HI setup then rebuilds them from scratch. recreate
		/// is cleared so only one reset is affected.
		/// </summary>
		int smReset(WelvirioMessage msg)
		{
			smTraverseSavedPart(msg);
			if (drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}

			if (xform_obj != null)
			{
				WelvirioMessage.msReset(xform_obj);
			}

			if (recreate || ((WelvirioDDataValue)((WelvirioDataPoint)persistent_obj).data_obj).value == 0)
			{
				recreate = false;
				drawn_obj = xform_obj = null;
			}

			return 0;
		}

		/// <summary>
		/// Shared by TRAVERSE_ALL, RETRIEVE and INITIALIZE_INTERACT: parameters, template and then
		/// the built cells.
		/// </summary>
		int smTraverseAll(WelvirioMessage msg)
		{
			smTraverseSavedPart(msg);
			if (drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}

			return 0;
		}

		/// <summary>
		/// Visits the parameters and template, then passes the search on to the built cells.
		/// </summary>
		int smFindTag(WelvirioMessage msg)
		{
			smTraverseSavedPart(msg);
			if (drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}
			if (((WelvirioFindTagsMessage)msg).search_containers == 1 && drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}

			return 0;
		}

		/// <summary>
		/// Cell placement is recomputed only when display_setup_done is false. smChange clears it
		/// when a corner point changes, so moving a point repositions the cells on the next DI
		/// setup.
		/// </summary>
		int smDISetup(WelvirioMessage msg)
		{
			smTraversePart(msg);

			if (!display_setup_done)
			{
				smDICreate(msg);
				display_setup_done = true;
			}

			if (drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}

			return 0;
		}

		/// <summary>
		/// Visits the six parameter objects but not the template or the built parts.
		/// </summary>
		int smTraversePart(WelvirioMessage msg)
		{
			col_factor_obj.obSendMessage(msg);
			row_factor_obj.obSendMessage(msg);
			persistent_obj.obSendMessage(msg);
			pt1_obj.obSendMessage(msg);
			pt2_obj.obSendMessage(msg);
			pt3_obj.obSendMessage(msg);

			return 0;
		}

		/// <summary>
		/// Only the three corner points receive event messages, so the grid is edited through them
		/// alone.
		/// </summary>
		int smTraverseCP(WelvirioMessage msg)
		{
			pt1_obj.obSendMessage(msg);
			pt2_obj.obSendMessage(msg);
			pt3_obj.obSendMessage(msg);

			return 0;
		}

		int smTraverseDrawnObj(WelvirioMessage msg)
		{
			return drawn_obj != null ? drawn_obj.obSendMessage(msg) : 0;
		}

		int smTraverseAllPoints(WelvirioMessage msg)
		{
			smTraverseCP(msg);
			if (drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}

			return 0;
		}

		/// <summary>
		/// The parameters plus the template, the part that is always stored.
		/// </summary>
		int smTraverseSavedPart(WelvirioMessage msg)
		{
			smTraversePart(msg);
			mult_obj.obSendMessage(msg);

			return 0;
		}

		/// <summary>
		/// Used for clone, partial clone, print and screen extent. The built transform and cells
		/// are included only when persistent is nonzero.
		/// </summary>
		int smTraverseSaved(WelvirioMessage msg)
		{
			smTraverseSavedPart(msg);

			if (((WelvirioDDataValue)((WelvirioDataPoint)persistent_obj).data_obj).value == 0)
			{
				return 0;
			}

			if (xform_obj != null)
			{
				xform_obj.obSendMessage(msg);
			}
			if (drawn_obj != null)
			{
				drawn_obj.obSendMessage(msg);
			}

			return 0;
		}

		/// <summary>
		/// A count change invalidates geometry, and a point change forces a new DI setup. A change
		/// to persistent_obj is deliberately ignored, and any other object leaves the state as it
		/// is.
		/// </summary>
		int smChange(WelvirioMessage msg)
		{
			WelvirioObject changed_obj = ((WelvirioBaseChangeMessage)msg).obj;

			if (changed_obj == col_factor_obj || changed_obj == row_factor_obj)
			{
				geometry_valid = false;
			}
			else if (changed_obj == persistent_obj) {}
			else
				if (changed_obj == pt1_obj || changed_obj == pt2_obj || changed_obj == pt3_obj)
				{
					new_data_point = true;
					display_setup_done = false;
				}

			return 0;
		}

		/// <summary>
		/// Sizes the cell array. UPDATE_BBOXES is sent to both factor values first so that their
		/// xf_value is current before the counts are read from it.
		/// </summary>
		[DebuggerHidden]
		internal void smHICreate(WelvirioMessage msg)
		{
			WelvirioObject mult_obj = this.mult_obj;
			WelvirioObject drawn_parent;
			WelvirioObject xf1, xf2;

			WelvirioMessage msg1 = WelvirioUtil.NewMessage(UPDATE_BBOXES);
			((WelvirioDataPoint)col_factor_obj).data_obj.obSendMessage(msg1);
			((WelvirioDataPoint)row_factor_obj).data_obj.obSendMessage(msg1);
			WelvirioUtil.FreeCacheObject(msg1, C_GENERAL_MESSAGE);
			msg1 = null;

			int col_count, row_count, count, new_size;
			bool persistent;

			col_count = (int)((WelvirioDDataValue)((WelvirioDataPoint)col_factor_obj).data_obj).xf_value;
			col_count = col_count > 0 ? col_count : 0;

			row_count = (int)((WelvirioDDataValue)((WelvirioDataPoint)row_factor_obj).data_obj).xf_value;
			row_count = row_count > 0 ? row_count : 0;

			persistent = ((WelvirioDDataValue)((WelvirioDataPoint)persistent_obj).data_obj).value != 0 ? true : false;

			// For example, 3 columns by 2 rows gives 6 cells; a limit of 4 lowers that to 4.
			count = col_count * row_count;
			new_size = limit;
			if (new_size != 0)
			{
				count = count < new_size ? count : new_size;
			}

			// Create the drawn obj.
			if (count == 0 && drawn_obj != null)
			{
				xform_obj = drawn_obj = null;
				return;
			}

			// Without persistence, or on a first build, everything is made fresh and filling
			// starts at index 0. The shared transform is a scale followed by a translate, which
			// smDICreate later drives.
			if (!persistent || drawn_obj == null)
			{
				WelvirioObject drawn = drawn_parent = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT, count, 0);
				drawn.smoothing = smoothing;
				drawn_obj = drawn;

				xf1 = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.SCALE_XF, (WelvirioObject)null, (WelvirioObject)null);
				xf2 = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.TRANSLATE_XF, (WelvirioObject)null, (WelvirioObject)null);
				xform_obj = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF, xf1, xf2);

				new_size = 0;
			}
			else
			{
				// A persistent array is reused. Extra cells beyond count are flushed, and missing
				// ones are appended from the current size onward.
				drawn_parent = drawn_obj;
				new_size = ((WelvirioDynArray)drawn_parent).size;
				if (new_size >= count)
				{
					if (new_size > count)
					{
						((WelvirioBasicContainer)drawn_parent).Flush(count);
					}
					return;
				}                 // Done
			}

			// The template's name is cleared while cloning and restored afterwards; each clone is
			// named instead as the name followed by its index, so "Box" gives "Box0", "Box1" and
			// so on.
			WelvirioObject template = mult_obj;
			string temp_str = template.name;
			template.name = null;
			for (int row = new_size; row < count; row++)
			{
				WelvirioObject element_parent;

				if (template == null)
				{
					element_parent = null;
				}
				else
				{
					element_parent = template.obCloneTop(copy_mode, null);
				}

				// Each cell gets its own matrix transform, placed after any transform the clone
				// already carries. smDICreate relies on this layout when it takes obj2 of a
				// concatenation.
				xf2 = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, (WelvirioObject)null, (WelvirioObject)null);
				if (element_parent.xform != null)
				{
					xf2 = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF, element_parent.xform, xf2);
				}

				element_parent.xform = xf2;

				if (temp_str != null)
				{
					element_parent.name = temp_str + row;
				}

				((WelvirioContainer)drawn_parent).Add(element_parent, 0, 0, null, null);
			}

			template.name = temp_str;
		}

		/// <summary>
		/// Places the cells already built by smHICreate, using the same count rule. Along each axis
		/// the span is padded by 1e-6 in its own sign before dividing; a span within 1e-6 is kept
		/// undivided.
		/// </summary>
		[DebuggerHidden]
		internal void smDICreate(WelvirioMessage msg)
		{
			WelvirioObject drawn_obj = this.drawn_obj;
			WelvirioObject mult_obj = this.mult_obj;
			WelvirioObject pt1_obj, pt2_obj, pt3_obj, dp_p;
			WelvirioObject element, xf2, xform_obj11, xform_obj12;
			double step_x, step_y, step_z, row_step_x, row_step_y, row_step_z;
			double col_count, row_count, row, col;
			double x_val, y_val;

			col_count = (int)((WelvirioDDataValue)((WelvirioDataPoint)col_factor_obj).data_obj).xf_value;
			col_count = col_count > 0 ? col_count : 0;
			row_count = (int)((WelvirioDDataValue)((WelvirioDataPoint)row_factor_obj).data_obj).xf_value;
			row_count = row_count > 0 ? row_count : 0;

			int count, new_size;

			new_size = limit;
			count = (int)row_count * (int)col_count;
			if (new_size != 0)
			{
				count = count < new_size ? count : new_size;
			}

			WelvirioDynArray drawn = (WelvirioDynArray)drawn_obj;
			pt1_obj = this.pt1_obj;
			pt2_obj = this.pt2_obj;
			pt3_obj = this.pt3_obj;

			// The column step along x divides the whole pt1-to-pt2 span by the column count, so
			// that cells can be centred at step*(col+0.5). For example, x from 0 to 10 over 5
			// columns gives a step of about 2 and centres 1, 3, 5, 7, 9.
			double x1 = (((WelvirioGDataValue)((WelvirioDataPoint)pt2_obj).data_obj).xf_value).x - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).x;
			if (Math.Abs(x1) > 1E-6)
			{
				x1 = (x1 + (x1 >= 0 ? 1E-6 : -1E-6)) / col_count;
			}

			step_x = x1;

			// The y and z drift across columns divides by col_count-1, so the last column reaches
			// pt2's y and z exactly. With one column there is no drift.
			if (col_count > 1)
			{
				step_y = (((WelvirioGDataValue)((WelvirioDataPoint)pt2_obj).data_obj).xf_value).y - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).y;
				if (Math.Abs(step_y) > 1E-6)
				{
					step_y = (step_y + (step_y >= 0 ? 1E-6 : -1E-6)) / (col_count - 1);
				}

				step_z = (((WelvirioGDataValue)((WelvirioDataPoint)pt2_obj).data_obj).xf_value).z - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).z;
				if (Math.Abs(step_z) > 1E-6)
				{
					step_z = (step_z + (step_z >= 0 ? 1E-6 : -1E-6)) / (col_count - 1);
				}
			}
			else
			{
				step_y = step_z = 0;
			}

			// The rows mirror the columns: y spans pt1 to pt3 over row_count with half-step
			// centring, while x and z drift over row_count-1.
			double y1 = (((WelvirioGDataValue)((WelvirioDataPoint)pt3_obj).data_obj).xf_value).y - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).y;
			if (Math.Abs(y1) > 1E-6)
			{
				y1 = (y1 + (y1 >= 0 ? 1E-6 : -1E-6)) / row_count;
			}
			row_step_y = y1;

			if (row_count > 1)
			{
				row_step_x = (((WelvirioGDataValue)((WelvirioDataPoint)pt3_obj).data_obj).xf_value).x - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).x;
				if (Math.Abs(row_step_x) > 1E-6)
				{
					row_step_x = (row_step_x + (row_step_x >= 0 ? 1E-6 : -1E-6)) / (row_count - 1);
				}

				row_step_z = (((WelvirioGDataValue)((WelvirioDataPoint)pt3_obj).data_obj).xf_value).z - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).z;
				if (Math.Abs(row_step_z) > 1E-6)
				{
					row_step_z = (row_step_z + (row_step_z >= 0 ? 1E-6 : -1E-6)) / (row_count - 1);
				}
			}
			else
			{
				row_step_x = row_step_z = 0;
			}

			WelvirioObject xf1;
			WelvirioObject template_xform_obj = mult_obj.xform;

			// With no built transform, for example after a count of zero, nothing is placed.
			WelvirioObject xform_obj = this.xform_obj;
			if (xform_obj == null)
			{
				return;
			}
			xform_obj11 = ((WelvirioXform)xform_obj).obj1;
			xform_obj12 = ((WelvirioXform)xform_obj).obj2;

			xf2 = ((WelvirioXform)xform_obj11).obj2;
			dp_p = ((WelvirioDataPoint)xf2).data_obj;

			// The cell scale is half the corner span divided by the screen coordinate span, split
			// per cell. For example, a span of 10 with coord_span_x 5 gives 1, and over 5 columns
			// a scale of 0.2.
			x_val = ((((WelvirioGDataValue)((WelvirioDataPoint)pt2_obj).data_obj).xf_value).x - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).x) / (2.0 * ((WelvirioScreen)((WelvirioViewport)viewport).screen).coord_span_x);
			x_val = Math.Abs(x_val);

			y_val = ((((WelvirioGDataValue)((WelvirioDataPoint)pt3_obj).data_obj).xf_value).y - (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).y) / (2.0 * ((WelvirioScreen)((WelvirioViewport)viewport).screen).coord_span_y);
			y_val = Math.Abs(y_val);

			((WelvirioGDataValue)dp_p).value.x = 1.0 / col_count * x_val;
			((WelvirioGDataValue)dp_p).value.y = 1.0 / row_count * y_val;
			((WelvirioGDataValue)dp_p).value.z = 1.0;

			if (dp_p.changed)
			{
				dp_p.obChangeUntilGen(null, this);
			}

			new_size = 0;

			WelvirioMessage msg1 = WelvirioUtil.NewMessage(UPDATE_BBOXES);

			// The loops run over every cell, but new_size stops them at count placements.
			// Row-major order takes the array slots in sequence.
			for (row = 0; row < row_count; row++)
			{
				for (col = 0; col < col_count; col++)
				{
					if (new_size == count) break;

					int index;

					// In column-first order the element index is col*row_count+row. Cells whose
					// index falls beyond count are skipped, since the array holds only count
					// elements.
					if (col_first)
					{
						index = (int)col * (int)row_count + (int)row;
						if (index >= count)
						{
							continue;
						}
						element = (WelvirioObject)drawn.array[index];
					}
					else
					{
						element = (WelvirioObject)drawn.array[new_size];
					}

					xf1 = element.xform;
					// When the template has a transform, the cell transform is a concatenation,
					// and its obj2 is the matrix transform added by smHICreate.
					if (template_xform_obj != null)
					{
						xf1 = ((WelvirioXform)xf1).obj2;
					}

					// The translate value becomes the cell centre. Each changed value is
					// propagated before the shared matrix is updated and read.
					dp_p = ((WelvirioDataPoint)((WelvirioXform)xform_obj12).obj2).data_obj;
					((WelvirioGDataValue)dp_p).value.x = (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).x + (step_x * (col + 0.5)) + (row_step_x * row);
					((WelvirioGDataValue)dp_p).value.y = (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).y + (step_y * col) + (row_step_y * (row + 0.5));
					((WelvirioGDataValue)dp_p).value.z = (((WelvirioGDataValue)((WelvirioDataPoint)pt1_obj).data_obj).xf_value).z + (step_z * col) + (row_step_z * row);

					if (dp_p.changed)
					{
						dp_p.obChangeUntilGen(null, this);
					}

					// The update runs after the translate and scale values are written and before
					// CopyMatrix reads the matrix, so each cell receives its own placement.
					xform_obj.obSendMessage(msg1);

					((WelvirioMatrix)((WelvirioXform)xf1).obj1).CopyMatrix(((WelvirioXform)xform_obj).matrix);
					if (xf1.changed)
					{
						xf1.obChangeUntilGen(null, this);
					}

					new_size++;
				}
			}
			WelvirioUtil.FreeCacheObject(msg1, C_GENERAL_MESSAGE);
			msg1 = null;
		}

		/// <summary>
		/// Object-valued attributes come back as the stored objects themselves, and numeric ones as
		/// new double values; A_ID reports the smoothing setting. Unknown ids go to ErrorHandler
		/// and return null.
		/// </summary>
		public object GetSpecAttribute(int attribute)
		{
			switch (attribute)
			{
				default:
					WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
					return null;

				case A_PT1_P:
					return pt1_obj;

				case A_PT2_P:
					return pt2_obj;

				case A_PT3_P:
					return pt3_obj;

				case A_ROW_FACTOR_P:
					return row_factor_obj;

				case A_COL_FACTOR_P:
					return col_factor_obj;

				case A_MULT_P:
					return mult_obj;

				case A_ID:
					return WelvirioUtil.NewDoubleValue(smoothing);

				case A_COL_FIRST:
					return WelvirioUtil.NewDoubleValue(col_first ? 1 : 0);

				case A_DRAWN_OBJ_P:
					return drawn_obj;

				case A_COPY_MODE:
					return WelvirioUtil.NewDoubleValue(copy_mode);

				case A_KEEP_EDIT_RATIO:
					return WelvirioUtil.NewDoubleValue(keep_edit_ratio ? 1 : 0);

				case A_LIMIT:
					return WelvirioUtil.NewDoubleValue(limit);
			}
		}

		/// <summary>
		/// For points and factors, when the current object has type A_ARRAY the value is set into
		/// it through SetAttr. Otherwise the field is replaced and the result is false for null.
		/// Numeric attributes arrive as WelvirioDouble and are truncated.
		/// </summary>
		public bool SetSpecAttribute(int attribute, object attr)
		{
			switch (attribute)
			{
				default:
					WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
					return false;

				case A_PT1_P:
					if (pt1_obj != null && pt1_obj.type == A_ARRAY)
					{
						return WelvirioAttribute.SetAttr(pt1_obj, attr);
					}
					else
					{
						return ((pt1_obj = (WelvirioObject)attr) != null) ? true : false;
					}

				case A_PT2_P:
					if (pt2_obj != null && pt2_obj.type == A_ARRAY)
					{
						return WelvirioAttribute.SetAttr(pt2_obj, attr);
					}
					else
					{
						return ((pt2_obj = (WelvirioObject)attr) != null) ? true : false;
					}

				case A_PT3_P:
					if (pt3_obj != null && pt3_obj.type == A_ARRAY)
					{
						return WelvirioAttribute.SetAttr(pt3_obj, attr);
					}
					else
					{
						return ((pt3_obj = (WelvirioObject)attr) != null) ? true : false;
					}

				case A_ROW_FACTOR_P:
					if (row_factor_obj != null && row_factor_obj.type == A_ARRAY)
					{
						return WelvirioAttribute.SetAttr(row_factor_obj, attr);
					}
					else
					{
						return ((row_factor_obj = (WelvirioObject)attr) != null) ? true : false;
					}

				case A_COL_FACTOR_P:
					if (col_factor_obj != null && col_factor_obj.type == A_ARRAY)
					{
						return WelvirioAttribute.SetAttr(col_factor_obj, attr);
					}
					else
					{
						return ((col_factor_obj = (WelvirioObject)attr) != null) ? true : false;
					}

				case A_MULT_P:
					mult_obj = (WelvirioObject)attr;
					return true;

				case A_ID:
					smoothing = (byte)((WelvirioDouble)attr).dvalue;
					return true;

				case A_COL_FIRST:
					col_first = (int)((WelvirioDouble)attr).dvalue != 0 ? true : false;
					return true;

				case A_DRAWN_OBJ_P:
					drawn_obj = (WelvirioObject)attr;
					return true;

				case A_COPY_MODE:
					copy_mode = (byte)((WelvirioDouble)attr).dvalue;
					return true;

				case A_KEEP_EDIT_RATIO:
					keep_edit_ratio = (int)((WelvirioDouble)attr).dvalue != 0 ? true : false;
					return true;

				case A_LIMIT:
					limit = (int)((WelvirioDouble)attr).dvalue;
					return true;
			}
		}

		/// <summary>
		/// Message types not listed fall through and return 0. Time, render, interpolate and emit
		/// messages reach only the built cells, events reach only the corner points, and clone and
		/// print go through smTraverseSaved.
		/// </summary>
		public int SendMessage(WelvirioMessage msg)
		{
			switch (msg.msg_type)
			{
				case HI_SETUP:
					return smHISetup(msg);

				case DI_SETUP:
					return smDISetup(msg);

				case RESET:
					return smReset(msg);

				case CHANGE:
					return smChange(msg);

				case READ_WRITE:
					return smReadWrite(msg);

				case TRAVERSE_ALL_POINTS:
					return smTraverseAllPoints(msg);

				case FIND_TAG:
					return smFindTag(msg);

				case TRAVERSE_ALL:
				case RETRIEVE:
				case INITIALIZE_INTERACT:
					return smTraverseAll(msg);

				case HANDLE_EVENT:
				case HANDLE_FOCUS_EVENT:
					return smTraverseCP(msg);

				case CLONE:
				case PARTIAL_CLONE:
				case PRINT:
				case GET_SCREEN_EXTENT:
					return smTraverseSaved(msg);

				case ADD_TO_DRAWLIST:
					return obAddToDrawList(msg);

				case DELETE_FROM_DRAWLIST:
					return obDeleteFromDrawList(msg);

				case TIME_NOTIFY:
				case TERMINATE_INTERACT:
				case INTERPOLATE:
				case EMIT_DATA:
				case RENDER:
					return smTraverseDrawnObj(msg);
			}

			return 0;
		}
	}// WelvirioSquareSeries
}
