/*
 * Models a 4x4 affine or projective transform stored row by row, with the translation in column 3,
 * plus a type tag. Multiplication, point mapping, determinant and inversion use the tag to skip
 * cells it says are fixed. Matrices are normally drawn from a shared object pool by CreateMatrix
 * or LoadMatrix and then filled by CreateMatrix2, which first unpacks operands from an xform's obj
 * slots where the subtype calls for it and then builds the cells for that subtype. Scale, rotate
 * and shear subtypes are built about the origin and then moved to a fixed point by AroundPoint,
 * which conjugates them with two translations held in temporary pooled matrices. The tag has to
 * agree with the cells, because mtTransformGPoint and the product helpers trust it without
 * checking.
 */
using System;
using System.Diagnostics;

namespace MiveMex

	{
	/// <summary>
	///  WelvirioMatrix is a WELVIRIO's internal class defining a 4x4 matrix object used 
	///  for transformations: rotation, scaling and translation, see also WelvirioMatrixData.cs
	/// </summary>
	public class WelvirioMatrix : WelvirioObject, WelvirioInterface
		{
		/// <summary>
		/// Static switch shared by every matrix and read only in the projective default branch of
		/// mtTransformGPoint. While it is true, x and y are divided by the homogeneous w but z
		/// keeps its undivided value; setting it false divides z as well, for all matrices at once.
		/// </summary>
		public static bool KeepZ = true;

		/// <summary>
		/// Pool slot for WelvirioMatrix objects. Every matrix taken with GetCacheObject under this index
		/// must go back through FreeCacheObject under the same index.
		/// </summary>
		const int MATRIX_CACHE_INDEX = 12;
		/// <summary>
		/// Pool slot for WelvirioPoint scratch vectors used by GetRotationMatrix; points are freed back
		/// under this index.
		/// </summary>
		const int POINT_CACHE_INDEX = 3;

		/// <summary>
		/// MatrixTypes tag that selects the fast path in mtTransformGPoint, GOmtDeterminant,
		/// GOmtAMinor and mtCreateInversed, and also serves directly as a row or column index into
		/// mt_mult_array, so its value must stay within that 6x6 table. Code that writes cells by
		/// hand, such as mtSetTranslationAndScale, must keep this tag consistent with the cells it
		/// writes.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal byte type;
		/// <summary>
		/// Jagged 4x4 array addressed as array[row][column]; rows 0 to 2 hold the linear part in
		/// columns 0 to 2 and the translation in column 3, and row 3 is the projective row.
		/// mtReadWrite may replace the reference with the array returned by the stream when
		/// reading.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal double[][] array;
		// How the matrix was made: DERIVED for one computed by the toolkit rather than loaded.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal byte format;
		/*                              1           2           3           4           5
		                                0           1           2           3           4           5
		    */
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static int[][] mt_mult_array =
			{
			new int[]{0,        0,          0,          0,          0,          0},
			new int[]{0,        1,          2,          2,          2,          2},
			new int[]{0,        1,          3,          3,          3,          3},
			new int[]{0,        1,          4,          5,          6,         10},
			new int[]{0,        1,          7,          8,          9,         10},
			new int[]{0,        1,         10,         10,         10,         10},
			};

		/// <summary>
		/// Sets the object kind and format and allocates the cell array, but writes neither the
		/// type tag nor the cells. A caller must run InitMatrix, CreateMatrix2 or mtReadWrite
		/// before the matrix is used.
		/// </summary>
		internal WelvirioMatrix()
			{
			obType = ObTypes.TMATRIX;
			format = ObFormats.DERIVED;
			array = WelvirioMatrixData.CreateMatrix();
			}

		/// <summary>
		/// Returns the same instance unchanged; it does not reset the type tag or any cell.
		/// </summary>
		[DebuggerHidden]
		internal WelvirioMatrix init()
			{
			return this;
			}

		/// <summary>
		/// Writes all 16 cells as the identity and tags the matrix UNIT. Most creation subtypes
		/// call this first so that every cell they do not set afterwards holds its identity value.
		/// </summary>
		[DebuggerHidden]
		internal void InitMatrix()
			{
			type = MatrixTypes.UNIT;
			array[0][0] = array[1][1] = array[2][2] = array[3][3] = 1.0;
			array[0][1] = array[0][2] = array[0][3] =
				array[1][0] = array[1][2] = array[1][3] =
				array[2][0] = array[2][1] = array[2][3] =
				array[3][0] = array[3][1] = array[3][2] =
				0.0;
			}

		/// <summary>
		/// Sets the diagonal to (1, -1, -1, 1) and zeroes the other linear and projective cells,
		/// but leaves array[0][3], array[1][3] and array[2][3] untouched, so callers set the
		/// translation afterwards, as TMATRIX_INIT_SCREEN and mtSetScreenXform both do.
		/// </summary>
		[DebuggerHidden]
		internal void InitScreenMatrix()  // Inverts Y and Z axes.
			{
			type = MatrixTypes.SHEAR_SCA;
			array[0][0] = array[3][3] = 1.0;
			array[1][1] =
				array[2][2] = -1.0;
			array[0][1] = array[0][2] =
				array[1][0] = array[1][2] =
				array[2][0] = array[2][1] =
				array[3][0] = array[3][1] = array[3][2] =
				0.0;
			}

		[DebuggerHidden]
		internal void CopyMatrix(WelvirioObject matrix)
			{
			// Copies all 16 cells and the type. The argument must be a WelvirioMatrix; any other
			// WelvirioObject fails the cast.
			for (int i = 0; i < 4; ++i)
				for (int j = 0; j < 4; ++j)
					array[i][j] = ((WelvirioMatrix)matrix).array[i][j];
			// The tag is copied together with the cells so the fast paths chosen later match what
			// was copied.
			type = ((WelvirioMatrix)matrix).type;
			}

		/// <summary>
		/// Returns a new pooled matrix holding this matrix's cells and tag through the
		/// TMATRIX_CLONE subtype; msg is not read. The caller owns the result and hands it back
		/// under MATRIX_CACHE_INDEX when done.
		/// </summary>
		public WelvirioObject Clone(WelvirioMessage msg)
			{
			return
				CreateMatrix(ObTypes.TMATRIX_CLONE, this, null, null);
			}

		/// <summary>
		/// Takes a matrix from the pool and fills its tag and cells from the message's stream
		/// through mtReadWrite. The status code returned by mtReadWrite is not examined here.
		/// </summary>
		[DebuggerHidden]
		internal static WelvirioMatrix LoadMatrix(WelvirioMessage msg)
			{
			WelvirioMatrix matrix =
				(WelvirioMatrix)WelvirioUtil.GetCacheObject(MATRIX_CACHE_INDEX);

			matrix.mtReadWrite(msg);

			return matrix;
			}

		/// <summary>
		/// One routine serves both directions: when the stream's own msg_type is LS_StreamEncodeObj
		/// it writes, otherwise it reads. Both directions handle the type byte first and then the
		/// 4x4 array, so a saved matrix can only be read back by keeping that order. The message
		/// must be a WelvirioSLMessage, or the cast throws.
		/// </summary>
		int mtReadWrite(WelvirioMessage msg)
			{
			WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

			if (stream.msg_type == LoadSaveMsgTypes.LS_StreamEncodeObj)
				stream.WriteByte(type);
			else
				type = stream.ReadByte();

			// On read, the array returned by ReadArray2 replaces the field, so any reference
			// another object held to the old array no longer sees this matrix's cells.
			if (stream.msg_type == LoadSaveMsgTypes.LS_StreamEncodeObj)
				stream.WriteArray2(array, 4,4, 4);
			else
				array = (double[][])stream.ReadArray2(array, 4, 4, 4);

			// Both directions report SUCCESS; errors raised by the stream are not turned into a
			// status here.
			return GlobalEnums.SUCCESS;
			}
		
		/// <summary>
		/// Public constructor that builds a matrix outside the pool: it sets kind, format and cell
		/// storage as the internal constructor does and then fills the cells through CreateMatrix2
		/// with the same operand rules.
		/// </summary>
		public WelvirioMatrix(int create_type,
			WelvirioObject     obj1,
			WelvirioObject     obj2,
			WelvirioObject     obj3)
			{
			obType = ObTypes.TMATRIX;
			format = ObFormats.DERIVED;
			array = WelvirioMatrixData.CreateMatrix();

			CreateMatrix2(create_type, obj1, obj2, obj3);
			}

		/// <summary>
		/// Pooled factory: takes a matrix from slot MATRIX_CACHE_INDEX and rebuilds it for
		/// create_type through CreateMatrix2. The caller owns the result and must free it to the
		/// same slot.
		/// </summary>
		[DebuggerHidden]
		internal static WelvirioMatrix 
		CreateMatrix( 
			int create_type,
			WelvirioObject     obj1,
			WelvirioObject     obj2,
			WelvirioObject     obj3)
			{
			WelvirioMatrix matrix =
				(WelvirioMatrix)WelvirioUtil.GetCacheObject(MATRIX_CACHE_INDEX);

			matrix.CreateMatrix2(create_type, obj1, obj2, obj3);

			return matrix;
			}
		
		/// <summary>
		/// Rebuilds this matrix for one creation subtype. A first switch decides whether obj1 is an
		/// xform whose obj1..obj4 slots should replace the arguments; a second switch computes the
		/// cells and tag. Operands are read through casts to WelvirioDataPoint and then
		/// WelvirioDDataValue for scalars or WelvirioGDataValue for 3D points, so a wrong operand
		/// kind throws an invalid cast rather than producing a value.
		/// </summary>
		[DebuggerHidden]
		internal void CreateMatrix2(
			int create_type,
			WelvirioObject     obj1,
			WelvirioObject     obj2,
			WelvirioObject     obj3)
			{
			double        d, d2, angle, scale_x, scale_z, ftemp;
			WelvirioObject     obj4 = null;
			bool          use_xform_points;

			// Runs the inherited object setup before any cell is written, each time the matrix is
			// rebuilt.
			obCreate();

			// Operand normalization only; no cell is written in this switch.
			switch (create_type)
				{
				case ObTypes.TMATRIX_WIDTH_AND_HEIGHT_RESIZE_XF:
				case ObTypes.TMATRIX_HEIGHT_DEPTH_RESIZE_XF:
				case ObTypes.TMATRIX_DEPTH_WIDTH_RESIZE_XF:
				case ObTypes.TMATRIX_RATIO_RESIZE_XF:
				case ObTypes.TMATRIX_X_AXIS_ROTATE:
				case ObTypes.TMATRIX_Y_AXIS_ROTATE:
				case ObTypes.TMATRIX_Z_AXIS_ROTATE:
					// For these subtypes, a null obj2 means obj1 is a WelvirioXform whose points supply
					// all operands. A non-null obj2 means the caller already passed the points.
					use_xform_points = obj2 == null;
					break;

				// These subtypes always take their operands from the xform in obj1, whatever is
				// passed in obj2 and obj3.
				case ObTypes.TMATRIX_SCALE_AROUND_POINT_PATH:
				case ObTypes.TMATRIX_X_AXIS_SHEAR_XF:
				case ObTypes.TMATRIX_Y_AXIS_SHEAR_XF:
				case ObTypes.TMATRIX_Z_AXIS_SHEAR_XF:
					use_xform_points = true;
					break;

				default:
					use_xform_points = false;
					break;
				}

			// obj1 is reassigned last because the three lines before it still read their slots
			// through the original xform in obj1. For example, an xform whose obj1..obj4 are P, a,
			// b, c ends with obj1=P, obj2=a, obj3=b, obj4=c.
			if (use_xform_points)
				{
				obj2 = ((WelvirioXform)obj1).obj2;
				obj3 =  ((WelvirioXform)obj1).obj3;
				obj4 =  ((WelvirioXform)obj1).obj4;
				obj1 =  ((WelvirioXform)obj1).obj1;
				}

			switch (create_type)
				{
				// The product is obj2 times obj1 in matrix order, so obj1 acts on a point first
				// and obj2 second. The receiver must be a different object from both operands,
				// because SC_RT, RT_SC, RT_RT and SH_SH write cells that later terms still read.
				// With both operands null the result is the identity, and with one null it is a
				// copy of the other.
				case ObTypes.TMATRIX_MULT:
					if (obj1 != null && obj2 != null)
						{
						// The table is indexed by obj2's type, then obj1's type, and yields the
						// helper to call, with obj2 always passed as A. For example,
						// mt_mult_array[3][4] is 6, so an obj2 of type 3 and an obj1 of type 4 go
						// to SC_RT. Entry 0 runs no helper, and column 1 of rows 1 to 5 yields
						// X_U, which copies A and ignores B.
						int index =
							0 + mt_mult_array[((WelvirioMatrix)obj2).type][((WelvirioMatrix)obj1).type];
						switch (index)
							{
							case 0:  break; // Dummy case.
							case 1: X_U(obj2, obj1); break;
							case 2: U_X(obj2, obj1); break;
							case 3: TR_X(obj2, obj1); break;
							case 4: SC_TR(obj2, obj1); break;
							case 5: SC_SC(obj2, obj1); break;
							case 6: SC_RT(obj2, obj1); break;
							case 7: RT_TR(obj2, obj1); break;
							case 8: RT_SC(obj2, obj1); break;
							case 9: RT_RT(obj2, obj1); break;
							case 10: SH_SH(obj2, obj1); break;
							default: WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
							}
						}
					else  if (obj1 == null && obj2 == null)
						InitMatrix();
					else if (obj1 == null)
						CopyMatrix(obj2);
					else
						CopyMatrix(obj1);
					break;
				
				// With obj1 null this yields the identity, which GetRotationMatrix relies on to
				// start from a unit matrix.
				case ObTypes.TMATRIX_CLONE:
					if (obj1 != null)
						CopyMatrix(obj1);
					else
						InitMatrix();
					break;

				case ObTypes.TMATRIX_INIT:    /* obj ignored. */
					InitMatrix();
					break;

				// InitScreenMatrix leaves the translation column alone, so this subtype zeroes it
				// here to get a pure axis flip.
				case ObTypes.TMATRIX_INIT_SCREEN:    /* obj ignored. */
					InitScreenMatrix();
					type = MatrixTypes.SHEAR_SCA; array[0][3] = array[1][3] = array[2][3] = 0.0;
					break;

				// obj2 is the target point, obj1 an optional start point and obj3 an optional
				// scalar factor (1 when null). The translation is (obj2 - obj1) * d, or obj2 * d
				// when obj1 is null. For example, start (1, 2, 3), target (4, 6, 3) and factor 0.5
				// give a translation of (1.5, 2, 0).
				case ObTypes.TMATRIX_TRANSLATE:
					InitMatrix();
					if (obj3 != null)
						d = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value;
					else
						d = 1.0;

					// With obj1 null the target point's own coordinates become the translation;
					// move_xf_move_back uses this form to translate by a point.
					if (obj1 != null)
						{
						array[0][3] = (((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.x -
							((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.x) *
							d;
						array[1][3] = (((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.y -
							((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.y) *
							d;
						array[2][3] = (((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.z -
							((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.z) *
							d;
						}
					else
						{
						array[0][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.x *  d;
						array[1][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.y *  d;
						array[2][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.z *  d;
						}
					type = MatrixTypes.TRANSLATE;
					break;

				// Unpacks obj1..obj5 from the xform, saving obj5 before obj1 is overwritten, and
				// builds a translation of (obj2 + obj5 - obj1 - obj4) * d, with d from obj3 or 1.
				// For example, with obj2 (5,0,0), obj5 (1,0,0), obj1 (2,0,0), obj4 (1,0,0) and d
				// 2, x becomes (5 + 1 - 2 - 1) * 2 = 6.
				case ObTypes.TMATRIX_RATIO_PRESERVING_XF_PATH:
					obj2 = ((WelvirioXform)obj1).obj2;
					obj3 =  ((WelvirioXform)obj1).obj3;
					obj4 =  ((WelvirioXform)obj1).obj4;
					WelvirioObject flip_point =  ((WelvirioXform)obj1).obj5;
					obj1 =  ((WelvirioXform)obj1).obj1;

					if (obj3 != null)
						d = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value;
					else
						d = 1.0;

					InitMatrix();
					array[0][3] = (((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.x +
							((WelvirioGDataValue)((WelvirioDataPoint)flip_point).data_obj).xf_value.x -
							((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.x -
							((WelvirioGDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value.x) * d;
					array[1][3] = (((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.y +
							((WelvirioGDataValue)((WelvirioDataPoint)flip_point).data_obj).xf_value.y -
							((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.y -
							((WelvirioGDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value.y) * d;
					array[2][3] = (((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.z +
							((WelvirioGDataValue)((WelvirioDataPoint)flip_point).data_obj).xf_value.z -
							((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.z -
							((WelvirioGDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value.z) * d;
					type = MatrixTypes.TRANSLATE;
					break;


				// Both subtypes start the translation at the 3D point in the xform's obj1 and then
				// add the scalars in obj2, obj3 and obj4 along x, y and z, each divided by an
				// anchor scale that is 1 unless the resize branch below overrides it. For example,
				// obj1 (10, 0, 0), obj2 4 and a horizontal anchor scale of 2 give an x translation
				// of 12.
				case ObTypes.TMATRIX_INITIAL_DOCK_XF_PATH:
				case ObTypes.TMATRIX_RESIZE_XF_PATH:
					InitMatrix();
					// The xform is kept in its own variable because obj1 is overwritten next,
					// while the resize branch still needs the xform's obj5..obj7 and path_array.
					WelvirioObject xform_path = obj1;
					obj1 = ((WelvirioXform)xform_path).obj1;
					obj2 = ((WelvirioXform)xform_path).obj2;
					obj3 = ((WelvirioXform)xform_path).obj3;
					obj4 = ((WelvirioXform)xform_path).obj4;

					array[0][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.x;
					array[1][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.y;
					array[2][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.z;
					double h_anchor_scale = 1.0;
					double v_anchor_scale = 1.0;
					double d_anchor_scale = 1.0;
					
					// obj5, obj6 and obj7 hold numbers used only as on/off flags: each nonzero one
					// makes the matching obj2, obj3 or obj4 scalar of path_array the divisor for
					// that axis. A divisor read as 0.0 is replaced by 1.0, so the division below
					// cannot be by zero; with path_array null, all three divisors stay 1.
					if (create_type == ObTypes.TMATRIX_RESIZE_XF_PATH)
						{
						int array_index, interp_mode, depth_mode;
						WelvirioObject path;
							
						array_index =(int)((WelvirioDDataValue)((WelvirioDataPoint)
								((WelvirioXform)xform_path).obj5).data_obj).xf_value;
							
						interp_mode = (int)((WelvirioDDataValue)((WelvirioDataPoint)
							((WelvirioXform)xform_path).obj6).data_obj).xf_value;

						depth_mode = (int)((WelvirioDDataValue)((WelvirioDataPoint)
							((WelvirioXform)xform_path).obj7).data_obj).xf_value;

						path = ((WelvirioXform)xform_path).path_array;
						if (path != null)
							{
							if (array_index != 0)
								{
								h_anchor_scale = ((WelvirioDDataValue)(((WelvirioDataPoint)
									((WelvirioXform)path).obj2).data_obj)).xf_value;
								if (h_anchor_scale == 0.0)
									h_anchor_scale = 1.0;
								}
							if (interp_mode != 0)
								{
								v_anchor_scale = ((WelvirioDDataValue)((WelvirioDataPoint)
								((WelvirioXform)path).obj3).data_obj).xf_value;
								if (v_anchor_scale == 0.0)
									v_anchor_scale = 1.0;
								}
							if (depth_mode != 0)
								{
								d_anchor_scale = ((WelvirioDDataValue)((WelvirioDataPoint)
									((WelvirioXform)path).obj4).data_obj).xf_value;
								if (d_anchor_scale == 0.0)
									d_anchor_scale = 1.0;

								}
							}
						}
						
					
					array[0][3] += ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value / h_anchor_scale;
					array[1][3] += ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value / v_anchor_scale;
					array[2][3] += ((WelvirioDDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value / d_anchor_scale;
					type = MatrixTypes.TRANSLATE;
					break;

				// All three subtypes produce a TRANSLATE-tagged matrix with a single translation
				// cell: TMATRIX_TRANSLATE_XF writes x, TMATRIX_SCALE_XF writes y and
				// TMATRIX_SHEAR_XF writes z. The value is obj1 * obj2, or obj1 alone when obj2 is
				// null; for example obj1 3 and obj2 2 under TMATRIX_SCALE_XF set array[1][3] to 6.
				case ObTypes.TMATRIX_TRANSLATE_XF:
				case ObTypes.TMATRIX_SCALE_XF:
				case ObTypes.TMATRIX_SHEAR_XF:
					InitMatrix();
					if (obj2 != null)
						d =
							((WelvirioDDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value *
							((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value;
						else
						d = ((WelvirioDDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value;
						switch (create_type)
						{
						case ObTypes.TMATRIX_TRANSLATE_XF: array[0][3] =
							d; break;
						case ObTypes.TMATRIX_SCALE_XF: array[1][3] =
							d; break;
						case ObTypes.TMATRIX_SHEAR_XF: array[2][3] =
							d; break;
						default: WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
					}
					type = MatrixTypes.TRANSLATE;
					break;

				// Unpacks six scalars from the xform, reading obj5 and obj6 before obj1 is
				// overwritten, and builds a translation from three pairwise products: x = obj1 *
				// obj4, y = obj2 * obj5, z = obj3 * obj6. For example, 2 and 3 in obj1 and obj4
				// give an x translation of 6.
				case ObTypes.TMATRIX_RESIZE_XF2:
					obj2 =  ((WelvirioXform)obj1).obj2;
					obj3 =  ((WelvirioXform)obj1).obj3;
					obj4 =  ((WelvirioXform)obj1).obj4;
					WelvirioObject obj5 =  ((WelvirioXform)obj1).obj5;
					WelvirioObject obj6 =  ((WelvirioXform)obj1).obj6;
					obj1 =  ((WelvirioXform)obj1).obj1;

					InitMatrix();
					array[0][3] = ((WelvirioDDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value * ((WelvirioDDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value;
					array[1][3] = ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value * ((WelvirioDDataValue)((WelvirioDataPoint)obj5).data_obj).xf_value;
					array[2][3] = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value * ((WelvirioDDataValue)((WelvirioDataPoint)obj6).data_obj).xf_value;
					type = MatrixTypes.TRANSLATE;
					break;


				// Builds p' = s * p + t directly, with t from the 3D point obj1 and one uniform
				// scale s from obj2 on all three diagonal cells. AroundPoint is not applied, so
				// the scale acts about the origin before t is added.
				case ObTypes.TMATRIX_INITIAL_POINT_XF_PATH:
					InitMatrix();
					array[0][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.x;
					array[1][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.y;
					array[2][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.z;
					array[0][0] = array[1][1] = array[2][2] = ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value;  /* Scale, around point. */
					type = MatrixTypes.SHEAR_SCA;
					break;

				// Operands were unpacked from the xform in the first switch. Per-axis scales come
				// from the scalars obj2, obj3 and obj4, and the translation from point obj1; as in
				// the previous subtype, no AroundPoint is applied.
				case ObTypes.TMATRIX_SCALE_AROUND_POINT_PATH:
					InitMatrix();
					array[0][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.x;
					array[1][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.y;
					array[2][3] = ((WelvirioGDataValue)((WelvirioDataPoint)obj1).data_obj).xf_value.z;
					array[0][0] = ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value;
					array[1][1] = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value;
					array[2][2] = ((WelvirioDDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value;
					type = MatrixTypes.SHEAR_SCA;
					break;

				// Per-axis scale factors come from the components of point obj2, each multiplied
				// by the optional scalar obj3 (1 when null); AroundPoint then keeps obj1 fixed.
				// For example, scales (2, 2, 1) about (1, 0, 0) give x' = 2(x - 1) + 1, so
				// array[0][3] ends as -1.
				case ObTypes.TMATRIX_SCALE:
					InitMatrix();
					if (obj3 != null)
						d = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value;
					else
						d = 1.0;
					array[0][0] = ((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.x * d;
					array[1][1] = ((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.y * d;
					array[2][2] = ((WelvirioGDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value.z * d;
					type = MatrixTypes.SHEAR_SCA;

					AroundPoint(obj1);
					break;

				// The divisor d comes from path_array's scalar, or is 1 when there is no path or
				// the scalar is 0; for height and depth it is negated. The scale is obj2 (or 1
				// when null) divided by d, or 1 when obj2 is 0. For example, a path value of 4 and
				// obj2 of 8 under TMATRIX_HEIGHT_RESIZE_XF give d = -4 and array[1][1] = -2,
				// applied about the xform's obj1.
				case ObTypes.TMATRIX_WIDTH_RESIZE_XF:
				case ObTypes.TMATRIX_HEIGHT_RESIZE_XF:
				case ObTypes.TMATRIX_DEPTH_RESIZE_XF:
					{
					WelvirioObject path = ((WelvirioXform)obj1).path_array;
					obj2 =  ((WelvirioXform)obj1).obj2;
					obj1 =  ((WelvirioXform)obj1).obj1;

					InitMatrix();
					type = MatrixTypes.SHEAR_SCA;

					// The assignment sits inside the condition so the path's data is read only
					// after path is known to be non-null.
					if (path == null || (d = ((WelvirioDDataValue)((WelvirioDataPoint)path).data_obj).xf_value) == 0.0)
						d = 1.0;
					else
						if (create_type != ObTypes.TMATRIX_WIDTH_RESIZE_XF)
							d = -d;

					if (obj2 != null)
						d2 = ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value;
					else
						d2 = 1.0;
					if (d2 != 0.0)
						scale_x = d2 / d;
					else
						scale_x = 1.0;

					switch (create_type)
						{
						case ObTypes.TMATRIX_WIDTH_RESIZE_XF: array[0][0] = scale_x; break;
						case ObTypes.TMATRIX_HEIGHT_RESIZE_XF: array[1][1] = scale_x; break;
						case ObTypes.TMATRIX_DEPTH_RESIZE_XF: array[2][2] = scale_x; break;
						default: WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
					}

					AroundPoint(obj1);
					break;
					}


				// The scale is interpolated as obj4 + (obj2 - obj4) * obj3, with obj4 the lower
				// limit, obj2 the upper limit and obj3 the fraction. For example, limits 1 and 3
				// with fraction 0.5 give 2. TMATRIX_RATIO_RESIZE_XF writes it to all three
				// diagonal cells and each other subtype writes it to one cell, leaving the others
				// at 1, before AroundPoint keeps obj1 fixed.
				case ObTypes.TMATRIX_WIDTH_AND_HEIGHT_RESIZE_XF:
				case ObTypes.TMATRIX_HEIGHT_DEPTH_RESIZE_XF:
				case ObTypes.TMATRIX_DEPTH_WIDTH_RESIZE_XF:
				case ObTypes.TMATRIX_RATIO_RESIZE_XF:
					InitMatrix();
					type = MatrixTypes.SHEAR_SCA;

					d = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value;
					scale_z = ((WelvirioDDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value;  /* Min depth limit. */
					d2 = ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value;    /* Max depth limit. */
					d2 = scale_z + (d2 - scale_z) * d;

					switch (create_type)
						{
						case ObTypes.TMATRIX_RATIO_RESIZE_XF: array[0][0] = d2; array[1][1] = d2; array[2][2] = d2; break;
						case ObTypes.TMATRIX_WIDTH_AND_HEIGHT_RESIZE_XF: array[0][0] = d2; array[1][1] = 1.0; array[2][2] = 1.0; break;
						case ObTypes.TMATRIX_HEIGHT_DEPTH_RESIZE_XF: array[0][0] = 1.0; array[1][1] = d2; array[2][2] = 1.0; break;
						case ObTypes.TMATRIX_DEPTH_WIDTH_RESIZE_XF: array[0][0] = 1.0; array[1][1] = 1.0; array[2][2] = d2; break;
						default: WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
					}
					AroundPoint(obj1);
					break;


				// The angle in degrees is obj4 + obj2 * obj3, that is, an initial angle plus a
				// maximum angle times a fraction, and it is then converted to radians. For
				// example, 30 + 90 * 0.5 = 75 degrees. Each case fills the standard right-handed
				// rotation block for its axis, so a positive angle about Z gives x' = x cos - y
				// sin.
				case ObTypes.TMATRIX_X_AXIS_ROTATE:
				case ObTypes.TMATRIX_Y_AXIS_ROTATE:
				case ObTypes.TMATRIX_Z_AXIS_ROTATE:
					InitMatrix();
					type = MatrixTypes.ROT_SCA;

					d = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value;
					ftemp = ((WelvirioDDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value;   /* Initial angle. */
					angle = ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value;   /* Max angle. */
					angle = ftemp + angle * d;

					angle = angle / 180.0 * Math.PI;

					switch (create_type)
					{
						case ObTypes.TMATRIX_Z_AXIS_ROTATE:
							array[0][0] = array[1][1] = Math.Cos(angle);
							array[0][1] = -Math.Sin(angle);
							// The opposite cell is set by negating the one just written rather
							// than calling Math.Sin again, which keeps the block antisymmetric.
							array[1][0] = -array[0][1];
							break;

						case ObTypes.TMATRIX_Y_AXIS_ROTATE:
							array[0][0] = array[2][2] = Math.Cos(angle);
							array[0][2] = Math.Sin(angle);
							array[2][0] = -array[0][2];
							break;

						case ObTypes.TMATRIX_X_AXIS_ROTATE:
							array[1][1] = array[2][2] = Math.Cos(angle);
							array[1][2] = -Math.Sin(angle);
							array[2][1] = -array[1][2];
							break;

							default:
								WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null);
								break;
					}
					
					AroundPoint(obj1);
					break;

				// Both shear factors are scaled by obj4: d = obj2 * obj4 and d2 = obj3 * obj4.
				// Each subtype writes one column, so under TMATRIX_Z_AXIS_SHEAR_XF y gains d * x
				// and z gains d2 * x. For example, obj2 0.5, obj3 0 and obj4 2 give y' = y + x.
				case ObTypes.TMATRIX_X_AXIS_SHEAR_XF:
				case ObTypes.TMATRIX_Y_AXIS_SHEAR_XF:
				case ObTypes.TMATRIX_Z_AXIS_SHEAR_XF:
					InitMatrix();
					type = MatrixTypes.ROT_SCA;

					d = ((WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj).xf_value;
					d2 = ((WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj).xf_value;
					ftemp = ((WelvirioDDataValue)((WelvirioDataPoint)obj4).data_obj).xf_value;
					d *= ftemp;
					d2 *= ftemp;

					switch (create_type)
						{
						case ObTypes.TMATRIX_Z_AXIS_SHEAR_XF: array[1][0] = d; array[2][0] = d2; break;
						case ObTypes.TMATRIX_Y_AXIS_SHEAR_XF: array[0][1] = d; array[2][1] = d2; break;
						case ObTypes.TMATRIX_X_AXIS_SHEAR_XF: array[0][2] = d; array[1][2] = d2; break;
						default: WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
						}

					AroundPoint(obj1);

					break;

				// Builds a rotation that takes the Z axis direction onto the direction from obj1
				// toward obj2, with obj1 also serving as the rotation origin. The result is copied
				// in and its pooled matrix is freed right away.
				case ObTypes.TMATRIX_ROTATE:
					WelvirioObject rotation_matrix =
						GetRotationMatrix(obj1, obj2, obj1, ObTypes.GZ_AXIS);
					CopyMatrix(rotation_matrix);
					if (rotation_matrix != null)
						{
						WelvirioUtil.FreeCacheObject(rotation_matrix,
							MATRIX_CACHE_INDEX);
						rotation_matrix = null;
						}
					break;

				// An unknown subtype is reported as severe and the matrix is left as the identity,
				// so callers still get a usable transform.
				default:
					WelvirioGlobal.ErrorHandler("Invalid matrix creation subtype", ErrorLevels.LEV_SEVERE, null);
					InitMatrix();
					break;
				}
			}

		/// <summary>
		/// Turns a transform built about the origin into the same transform about point, that is
		/// T(p) * M * T(-p). A null point, or a point at the origin, leaves the matrix as it is.
		/// Otherwise the product is computed into a new pooled matrix, copied back into this one
		/// and then freed.
		/// </summary>
		[DebuggerHidden]
		internal void AroundPoint(WelvirioObject point)
			{
			if (point != null)
				{
				WelvirioObject new_xform = move_xf_move_back(point);
				if (new_xform != this)
					{
					this.CopyMatrix(new_xform);
					if (new_xform != null)
						{
						WelvirioUtil.FreeCacheObject(new_xform, MATRIX_CACHE_INDEX);
						new_xform = null;
						}
					}
				}
			}

		/// <summary>
		/// Reads the point's transformed coordinates from its data object. When they are all zero
		/// the matrix already acts about that point and the method returns this, which AroundPoint
		/// checks for before copying. Otherwise it returns a new pooled matrix that the caller must
		/// free.
		/// </summary>
		private WelvirioObject move_xf_move_back(WelvirioObject point)
			{
			WelvirioObject new_xform;

			if(((WelvirioGDataValue)((WelvirioDataPoint)point).data_obj).xf_value.x != 0.0 ||
				((WelvirioGDataValue)((WelvirioDataPoint)point).data_obj).xf_value.y != 0.0 ||
				((WelvirioGDataValue)((WelvirioDataPoint)point).data_obj).xf_value.z != 0.0)
				{
				// With no start point and no factor, TMATRIX_TRANSLATE gives T(p); negating the
				// translation cells turns it into T(-p), which is applied first.
				WelvirioObject tmp = CreateMatrix(ObTypes.TMATRIX_TRANSLATE, null, point, null);
				((WelvirioMatrix)tmp).array[0][3] = -((WelvirioMatrix)tmp).array[0][3];
				((WelvirioMatrix)tmp).array[1][3] = -((WelvirioMatrix)tmp).array[1][3];
				((WelvirioMatrix)tmp).array[2][3] = -((WelvirioMatrix)tmp).array[2][3];

				// TMATRIX_MULT with obj1 = tmp and obj2 = this gives M * T(-p).
				WelvirioObject tmp2 = CreateMatrix(ObTypes.TMATRIX_MULT, tmp, this, null);

				((WelvirioMatrix)tmp).array[0][3] = -((WelvirioMatrix)tmp).array[0][3];
				((WelvirioMatrix)tmp).array[1][3] = -((WelvirioMatrix)tmp).array[1][3];
				((WelvirioMatrix)tmp).array[2][3] = -((WelvirioMatrix)tmp).array[2][3];

				// Left-multiplying by T(p) completes the conjugation. For example, a uniform scale
				// by 2 about (1, 0, 0) ends with a translation of (-1, 0, 0), because the point
				// (1, 0, 0) maps to 2 - 1 = 1.
				new_xform = CreateMatrix(ObTypes.TMATRIX_MULT, tmp2, tmp, null);

				if(tmp != null)
					{
					WelvirioUtil.FreeCacheObject(tmp, MATRIX_CACHE_INDEX);
					tmp = null;
					}
				if(tmp2 != null)
					{
					WelvirioUtil.FreeCacheObject(tmp2, MATRIX_CACHE_INDEX);
					tmp2 = null;
					}
				return new_xform;
				}
			else
				{
				return this;
				}
			}

		/// <summary>
		/// Maps point into xformed_point using only the cells the type tag says can differ from the
		/// identity, so a tag that understates the cells silently drops them. For ROT_SCA and the
		/// default branch, point and xformed_point must be different objects, because x is
		/// overwritten before it is used for y and z.
		/// </summary>
		[DebuggerHidden]
		internal void mtTransformGPoint(WelvirioPoint point, WelvirioPoint xformed_point)
			{
			switch (type)
				{
				case MatrixTypes.UNIT:
					xformed_point.x = point.x;
					xformed_point.y = point.y;
					xformed_point.z = point.z;
					break;

				// A TRANSLATE tag ignores the linear block entirely and only adds column 3.
				case MatrixTypes.TRANSLATE:
			    xformed_point.x = point.x + array[0][3];
     			xformed_point.y = point.y + array[1][3];
	     		xformed_point.z = point.z + array[2][3];
     			break;

				// A SHEAR_SCA tag reads only the diagonal and column 3; off-diagonal cells are not
				// used.
				case MatrixTypes.SHEAR_SCA:
		    xformed_point.x = point.x * array[0][0] + array[0][3];
     			xformed_point.y = point.y * array[1][1] + array[1][3];
     			xformed_point.z = point.z * array[2][2] + array[2][3];
     			break;

				case MatrixTypes.ROT_SCA:
     		xformed_point.x = point.x * array[0][0] +
     			point.y * array[0][1] +
     			point.z * array[0][2] + array[0][3];
	
     		xformed_point.y = point.x * array[1][0] +
     			point.y * array[1][1] +
     			point.z * array[1][2] + array[1][3];
	
     		xformed_point.z = point.x * array[2][0] +
     			point.y * array[2][1] +
     			point.z * array[2][2] + array[2][3];
     			break;

				// Full projective mapping: w is computed from row 3 and, when it differs from 1, x
				// and y are divided by it, and z as well unless KeepZ is set. For example, w = 2
				// turns an intermediate x of 6 into 3.
				default:
     		xformed_point.x = point.x * array[0][0] +
     			point.y * array[0][1] +
     			point.z * array[0][2] + array[0][3];
	
     		xformed_point.y = point.x * array[1][0] +
     			point.y * array[1][1] +
     			point.z * array[1][2] + array[1][3];
	
     		xformed_point.z = point.x * array[2][0] +
     			point.y * array[2][1] +
     			point.z * array[2][2] + array[2][3];
     		double d = point.x * array[3][0] +
     			point.y * array[3][1] +
     			point.z * array[3][2] + array[3][3];
     		if(d != 1.0)
     			{
     			xformed_point.x /= d;
	     		xformed_point.y /= d;
     			if (!KeepZ)         /* No need to re-calc when keeping Z. */
	     			xformed_point.z /= d;
     			}
				break;
				}

			// Components within 1e-10 of zero are snapped to exactly 0.0 after every branch, so
			// rounding residue such as cos(90 degrees) does not leave tiny nonzero coordinates.
			if (xformed_point.x < 1E-10 && xformed_point.x > -1E-10)
				xformed_point.x = 0.0;
			if (xformed_point.y < 1E-10 && xformed_point.y > -1E-10)
				xformed_point.y = 0.0;
			if (xformed_point.z < 1E-10 && xformed_point.z > -1E-10)
				xformed_point.z = 0.0;
			}

		/// <summary>
		/// For a DDATA_POINT the source is its data object's transformed value and the result goes
		/// into the point's own xf_value; for any other object the source is the object's own value
		/// and the result goes into its own xf_value.
		/// </summary>
		[DebuggerHidden]
		internal void mtTransformGData(WelvirioObject data_obj)
			{
			if (data_obj.obType == ObTypes.DDATA_POINT)  
				mtTransformGPoint(((WelvirioGDataValue)((WelvirioDataPoint)data_obj).data_obj).xf_value,
					((WelvirioGDataPoint)data_obj).xf_value);
			else
				mtTransformGPoint(((WelvirioGDataValue)data_obj).value,
					((WelvirioGDataValue)data_obj).xf_value);
			}

		/// <summary>
		/// Called when A's tag makes its table entry 2, which treats A as the identity, so the
		/// product is just B.
		/// </summary>
		[DebuggerHidden]
		internal void U_X(WelvirioObject A, WelvirioObject B)
			{
			CopyMatrix(B);
			}

		/// <summary>
		/// Called for table entry 1, which treats B as the identity, so the product is just A.
		/// </summary>
		[DebuggerHidden]
		internal void X_U(WelvirioObject A, WelvirioObject B)
			{
			CopyMatrix(A);
			}

		/// <summary>
		/// A is a pure translation, so A * B keeps B's linear part and adds A's translation to B's.
		/// For example, B translating by (1, 0, 0) and A by (2, 0, 0) give (3, 0, 0); the tag comes
		/// from B through CopyMatrix.
		/// </summary>
		[DebuggerHidden]
		internal void TR_X(WelvirioObject A, WelvirioObject B)
			{
			CopyMatrix(B);

			array[0][3] += ((WelvirioMatrix)A).array[0][3];
			array[1][3] += ((WelvirioMatrix)A).array[1][3];
			array[2][3] += ((WelvirioMatrix)A).array[2][3];
			}

		/// <summary>
		/// A is a diagonal scale with translation and B a pure translation, so the result keeps A's
		/// scale and its translation is A.t + diag(A) * B.t. For example, A scaling by 2 with t (1,
		/// 0, 0) and B translating by (3, 0, 0) give a translation of 7 in x.
		/// </summary>
		[DebuggerHidden]
		internal void SC_TR(WelvirioObject A, WelvirioObject B)
			{
			CopyMatrix(A);

			array[0][3] += ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][3];
			array[1][3] += ((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][3];
			array[2][3] += ((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][3];
			}

		/// <summary>
		/// Both operands are diagonal scale plus translation: the diagonals multiply and the
		/// translation is A.t + diag(A) * B.t. The translation reads A's diagonal from A rather
		/// than from this matrix, so it is not affected by the diagonal already having been
		/// multiplied.
		/// </summary>
		[DebuggerHidden]
		internal void SC_SC(WelvirioObject A, WelvirioObject B)
			{
			CopyMatrix(A);

			array[0][0] *= ((WelvirioMatrix)B).array[0][0];
			array[1][1] *= ((WelvirioMatrix)B).array[1][1];
			array[2][2] *= ((WelvirioMatrix)B).array[2][2];

			array[0][3] += ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][3];
			array[1][3] += ((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][3];
			array[2][3] += ((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][3];
			}

		/// <summary>
		/// A has a full 3x3 linear block and B is a pure translation, so the linear part is A's and
		/// the translation is A's linear block applied to B.t, plus A.t. Row 3 is reset to (0, 0,
		/// 0, 1) and the tag is taken from A.
		/// </summary>
		[DebuggerHidden]
		internal void RT_TR(WelvirioObject A, WelvirioObject B)
			{
			array[0][0] = ((WelvirioMatrix)A).array[0][0];  array[0][1] = ((WelvirioMatrix)A).array[0][1];  array[0][2] = ((WelvirioMatrix)A).array[0][2];
			array[0][3] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[0][3];

			array[1][0] = ((WelvirioMatrix)A).array[1][0];  array[1][1] = ((WelvirioMatrix)A).array[1][1];  array[1][2] = ((WelvirioMatrix)A).array[1][2];
			array[1][3] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[1][3];

			array[2][0] = ((WelvirioMatrix)A).array[2][0];  array[2][1] = ((WelvirioMatrix)A).array[2][1];  array[2][2] = ((WelvirioMatrix)A).array[2][2];
			array[2][3] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[2][3];

			array[3][0] = 0.0;  array[3][1] = 0.0;  array[3][2] = 0.0;  array[3][3] = 1.0;

			type = ((WelvirioMatrix)A).type;
			}

		/// <summary>
		/// A is a diagonal scale with translation and B has a full 3x3 block, so row r of B is
		/// scaled by A's diagonal entry r, and A's translation is added afterwards. Only A's
		/// diagonal and column 3 are read; the tag is taken from B.
		/// </summary>
		[DebuggerHidden]
		internal void SC_RT(WelvirioObject A, WelvirioObject B)
			{
			array[0][0] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][0];
			array[0][1] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][1];
			array[0][2] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][2];
			array[0][3] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][3] +
							((WelvirioMatrix)A).array[0][3];

			array[1][0] = ((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][0];
			array[1][1] = ((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][1];
			array[1][2] = ((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][2];
			array[1][3] = ((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][3] +
							((WelvirioMatrix)A).array[1][3];

			array[2][0] = ((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][0];
			array[2][1] = ((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][1];
			array[2][2] = ((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][2];
			array[2][3] = ((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][3] +
							((WelvirioMatrix)A).array[2][3];

			array[3][0] = 0.0;  array[3][1] = 0.0;  array[3][2] = 0.0;  array[3][3] = 1.0;

			type = ((WelvirioMatrix)B).type;
			}

		/// <summary>
		/// A has a full 3x3 block and B is a diagonal scale, so column c of A's block is scaled by
		/// B's diagonal entry c, while the translation is A's block applied to B.t, plus A.t. Row 3
		/// is reset and the tag is taken from A.
		/// </summary>
		[DebuggerHidden]
		internal void RT_SC(WelvirioObject A, WelvirioObject B)
			{
			array[0][0] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][0];
			array[0][1] = ((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][1];
			array[0][2] = ((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][2];
			array[0][3] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][3] +
							((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][3] +
							((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][3] +
							((WelvirioMatrix)A).array[0][3];

			array[1][0] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][0];
			array[1][1] = ((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][1];
			array[1][2] = ((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][2];
			array[1][3] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][3] +
							((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][3] +
							((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][3] +
							((WelvirioMatrix)A).array[1][3];

			array[2][0] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][0];
			array[2][1] = ((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][1];
			array[2][2] = ((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][2];
			array[2][3] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][3] +
							((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][3] +
							((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][3] +
							((WelvirioMatrix)A).array[2][3];

			array[3][0] = 0.0;  array[3][1] = 0.0;  array[3][2] = 0.0;  array[3][3] = 1.0;

			type = ((WelvirioMatrix)A).type;
			}

		/// <summary>
		/// Affine product of two full 3x4 blocks: each linear cell is a row-by-column dot product,
		/// and each translation cell adds A's own translation to A's block applied to B's
		/// translation. Row 3 is forced to (0, 0, 0, 1) rather than computed, so projective terms
		/// in either operand are dropped.
		/// </summary>
		[DebuggerHidden]
		internal void RT_RT(WelvirioObject A, WelvirioObject B)
			{
			array[0][0] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][0] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][0] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][0];

			array[0][1] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][1] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][1] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][1];

			array[0][2] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][2] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][2] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][2];

			array[0][3] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[0][3];

			array[1][0] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][0] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][0] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][0];

			array[1][1] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][1] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][1] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][1];

			array[1][2] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][2] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][2] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][2];

			array[1][3] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[1][3];

			array[2][0] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][0] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][0] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][0];

			array[2][1] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][1] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][1] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][1];

			array[2][2] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][2] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][2] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][2];

			array[2][3] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[2][3];

			array[3][0] = 0.0;  array[3][1] = 0.0;  array[3][2] = 0.0;  array[3][3] = 1.0;

			type = ((WelvirioMatrix)A).type;
			}

		/// <summary>
		/// Full 4x4 product including row 3. The result is tagged NON_AFFINE, so mtTransformGPoint
		/// and the inversion use their general branches for it.
		/// </summary>
		[DebuggerHidden]
		internal void SH_SH(WelvirioObject A, WelvirioObject B)
			{
			array[0][0] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][0] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][0] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][0] +
						((WelvirioMatrix)A).array[0][3] * ((WelvirioMatrix)B).array[3][0];

			array[0][1] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][1] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][1] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][1] +
						((WelvirioMatrix)A).array[0][3] * ((WelvirioMatrix)B).array[3][1];

			array[0][2] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][2] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][2] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][2] +
						((WelvirioMatrix)A).array[0][3] * ((WelvirioMatrix)B).array[3][2];

			array[0][3] = ((WelvirioMatrix)A).array[0][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[0][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[0][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[0][3] * ((WelvirioMatrix)B).array[3][3];

			array[1][0] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][0] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][0] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][0] +
						((WelvirioMatrix)A).array[1][3] * ((WelvirioMatrix)B).array[3][0];

			array[1][1] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][1] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][1] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][1] +
						((WelvirioMatrix)A).array[1][3] * ((WelvirioMatrix)B).array[3][1];

			array[1][2] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][2] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][2] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][2] +
						((WelvirioMatrix)A).array[1][3] * ((WelvirioMatrix)B).array[3][2];

			array[1][3] = ((WelvirioMatrix)A).array[1][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[1][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[1][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[1][3] * ((WelvirioMatrix)B).array[3][3];

			array[2][0] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][0] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][0] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][0] +
						((WelvirioMatrix)A).array[2][3] * ((WelvirioMatrix)B).array[3][0];

			array[2][1] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][1] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][1] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][1] +
						((WelvirioMatrix)A).array[2][3] * ((WelvirioMatrix)B).array[3][1];

			array[2][2] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][2] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][2] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][2] +
						((WelvirioMatrix)A).array[2][3] * ((WelvirioMatrix)B).array[3][2];

			array[2][3] = ((WelvirioMatrix)A).array[2][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[2][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[2][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[2][3] * ((WelvirioMatrix)B).array[3][3];

			array[3][0] = ((WelvirioMatrix)A).array[3][0] * ((WelvirioMatrix)B).array[0][0] +
						((WelvirioMatrix)A).array[3][1] * ((WelvirioMatrix)B).array[1][0] +
						((WelvirioMatrix)A).array[3][2] * ((WelvirioMatrix)B).array[2][0] +
						((WelvirioMatrix)A).array[3][3] * ((WelvirioMatrix)B).array[3][0];

			array[3][1] = ((WelvirioMatrix)A).array[3][0] * ((WelvirioMatrix)B).array[0][1] +
						((WelvirioMatrix)A).array[3][1] * ((WelvirioMatrix)B).array[1][1] +
						((WelvirioMatrix)A).array[3][2] * ((WelvirioMatrix)B).array[2][1] +
						((WelvirioMatrix)A).array[3][3] * ((WelvirioMatrix)B).array[3][1];

			array[3][2] = ((WelvirioMatrix)A).array[3][0] * ((WelvirioMatrix)B).array[0][2] +
						((WelvirioMatrix)A).array[3][1] * ((WelvirioMatrix)B).array[1][2] +
						((WelvirioMatrix)A).array[3][2] * ((WelvirioMatrix)B).array[2][2] +
						((WelvirioMatrix)A).array[3][3] * ((WelvirioMatrix)B).array[3][2];

			array[3][3] = ((WelvirioMatrix)A).array[3][0] * ((WelvirioMatrix)B).array[0][3] +
						((WelvirioMatrix)A).array[3][1] * ((WelvirioMatrix)B).array[1][3] +
						((WelvirioMatrix)A).array[3][2] * ((WelvirioMatrix)B).array[2][3] +
						((WelvirioMatrix)A).array[3][3] * ((WelvirioMatrix)B).array[3][3];

			type = MatrixTypes.NON_AFFINE;
			}

		/// <summary>
		/// Returns a new pooled inverse, which the caller must free under MATRIX_CACHE_INDEX. Each
		/// cell is the cofactor of the transposed position divided by the determinant, with
		/// type-specific shortcuts. For example, SHEAR_SCA with diagonal (2, 4, 1) and translation
		/// (6, 0, 0) has det 8, giving array[0][0] = 4 / 8 = 0.5 and array[0][3] = -24 / 8 = -3,
		/// the inverse of x' = 2x + 6.
		/// </summary>
		[DebuggerHidden]
		internal WelvirioObject mtCreateInversed()
			{
			WelvirioObject xformed = CreateMatrix(ObTypes.TMATRIX_CLONE, this, null, null);
			// A zero determinant is reported as a warning and replaced by 1e-6 inside
			// GOmtDeterminant, so the divisions below never see zero.
			double det = GOmtDeterminant();

			switch (type)
				{
				// A pure translation is inverted by negating its offset; the linear cells copied
				// by the clone are left as they are.
				case MatrixTypes.TRANSLATE:
					((WelvirioMatrix)xformed).array[0][3] = -array[0][3];
					((WelvirioMatrix)xformed).array[1][3] = -array[1][3];
					((WelvirioMatrix)xformed).array[2][3] = -array[2][3];
					break;

				case MatrixTypes.SHEAR_SCA:
					((WelvirioMatrix)xformed).array[0][0] = GOmtAMinor(0, 0) / det;
					((WelvirioMatrix)xformed).array[0][1] = 0.0;
					((WelvirioMatrix)xformed).array[0][2] = 0.0;
					((WelvirioMatrix)xformed).array[0][3] = GOmtAMinor(3, 0) / det;

					((WelvirioMatrix)xformed).array[1][0] = 0.0;
					((WelvirioMatrix)xformed).array[1][1] = GOmtAMinor(1, 1) / det;
					((WelvirioMatrix)xformed).array[1][2] = 0.0;
					((WelvirioMatrix)xformed).array[1][3] = GOmtAMinor(3, 1) / det;
	
					((WelvirioMatrix)xformed).array[2][0] = 0.0;
					((WelvirioMatrix)xformed).array[2][1] = 0.0;
					((WelvirioMatrix)xformed).array[2][2] = GOmtAMinor(2, 2) / det;
					((WelvirioMatrix)xformed).array[2][3] = GOmtAMinor(3, 2) / det;

					((WelvirioMatrix)xformed).array[3][0] = 0.0;
					((WelvirioMatrix)xformed).array[3][1] = 0.0;
					((WelvirioMatrix)xformed).array[3][2] = 0.0;
					((WelvirioMatrix)xformed).array[3][3] = 1.0;
					break;

				case MatrixTypes.ROT_SCA:
					((WelvirioMatrix)xformed).array[0][0] = GOmtAMinor(0, 0) / det;
					((WelvirioMatrix)xformed).array[0][1] = GOmtAMinor(1, 0) / det;
					((WelvirioMatrix)xformed).array[0][2] = GOmtAMinor(2, 0) / det;
					((WelvirioMatrix)xformed).array[0][3] = GOmtAMinor(3, 0) / det;

					((WelvirioMatrix)xformed).array[1][0] = GOmtAMinor(0, 1) / det;
					((WelvirioMatrix)xformed).array[1][1] = GOmtAMinor(1, 1) / det;
					((WelvirioMatrix)xformed).array[1][2] = GOmtAMinor(2, 1) / det;
					((WelvirioMatrix)xformed).array[1][3] = GOmtAMinor(3, 1) / det;
	
					((WelvirioMatrix)xformed).array[2][0] = GOmtAMinor(0, 2) / det;
					((WelvirioMatrix)xformed).array[2][1] = GOmtAMinor(1, 2) / det;
					((WelvirioMatrix)xformed).array[2][2] = GOmtAMinor(2, 2) / det;
					((WelvirioMatrix)xformed).array[2][3] = GOmtAMinor(3, 2) / det;

					((WelvirioMatrix)xformed).array[3][0] = 0.0;
					((WelvirioMatrix)xformed).array[3][1] = 0.0;
					((WelvirioMatrix)xformed).array[3][2] = 0.0;
					((WelvirioMatrix)xformed).array[3][3] = 1.0;
					break;

				// A UNIT matrix is its own inverse, so the clone is returned unchanged.
				case MatrixTypes.UNIT:
					break;

				default:
					((WelvirioMatrix)xformed).array[0][0] = GOmtAMinor(0, 0) / det;
					((WelvirioMatrix)xformed).array[0][1] = GOmtAMinor(1, 0) / det;
					((WelvirioMatrix)xformed).array[0][2] = GOmtAMinor(2, 0) / det;
					((WelvirioMatrix)xformed).array[0][3] = GOmtAMinor(3, 0) / det;

					((WelvirioMatrix)xformed).array[1][0] = GOmtAMinor(0, 1) / det;
					((WelvirioMatrix)xformed).array[1][1] = GOmtAMinor(1, 1) / det;
					((WelvirioMatrix)xformed).array[1][2] = GOmtAMinor(2, 1) / det;
					((WelvirioMatrix)xformed).array[1][3] = GOmtAMinor(3, 1) / det;
	
					((WelvirioMatrix)xformed).array[2][0] = GOmtAMinor(0, 2) / det;
					((WelvirioMatrix)xformed).array[2][1] = GOmtAMinor(1, 2) / det;
					((WelvirioMatrix)xformed).array[2][2] = GOmtAMinor(2, 2) / det;
					((WelvirioMatrix)xformed).array[2][3] = GOmtAMinor(3, 2) / det;

					((WelvirioMatrix)xformed).array[3][0] = GOmtAMinor(0, 3) / det;
					((WelvirioMatrix)xformed).array[3][1] = GOmtAMinor(1, 3) / det;
					((WelvirioMatrix)xformed).array[3][2] = GOmtAMinor(2, 3) / det;
					((WelvirioMatrix)xformed).array[3][3] = GOmtAMinor(3, 3) / det;
					break;
				}

			return xformed;
			}

		/// <summary>
		/// UNIT and TRANSLATE have determinant 1. SHEAR_SCA and ROT_SCA use the (3, 3) cofactor,
		/// the determinant of the upper-left 3x3 block, which equals the full determinant when row
		/// 3 is (0, 0, 0, 1). Other tags expand along column 3 with signed cofactors.
		/// </summary>
		double GOmtDeterminant()
			{
			double d;

			switch (type)
				{
				case MatrixTypes.UNIT: case MatrixTypes.TRANSLATE:  return 1.0; /* Determinant is 1. */

				case MatrixTypes.SHEAR_SCA: case MatrixTypes.ROT_SCA:
					d = GOmtAMinor(3, 3); break;

				default:
					d = GOmtAMinor(0, 3) * this.array[0][3] +
						GOmtAMinor(1, 3) * this.array[1][3] +
						GOmtAMinor(2, 3) * this.array[2][3] +
						GOmtAMinor(3, 3) * this.array[3][3];
					break;
				}

			// A zero result is replaced by 1e-6 after a warning, so callers always get a nonzero
			// divisor even for a singular matrix.
			if (d == 0.0)
				{
				WelvirioGlobal.ErrorHandler("Xform matrix has determinant equal to 0!", ErrorLevels.LEV_WARNING, null);
				d = 1E-6;
				}
			return d;
			}

		/// <summary>
		/// Returns the signed cofactor at (i, j), the determinant of the 3x3 left after removing
		/// row i and column j, multiplied by (-1)^(i+j). Indices outside 0 to 3 fall into the case
		/// for 3. The SHEAR_SCA and ROT_SCA shortcuts assume row 3 is (0, 0, 0, 1) and the other
		/// cells the tag implies are zero.
		/// </summary>
		double GOmtAMinor(int i, int j)
			{
			double d;
			int row1, row2, row3;
			int column1, column2, column3;

			switch (i)
				{
				case 0: row1 = 1; row2 = 2; row3 = 3; break;
				case 1: row1 = 0; row2 = 2; row3 = 3; break;
				case 2: row1 = 0; row2 = 1; row3 = 3; break;
				case 3: default: row1 = 0; row2 = 1; row3 = 2; break;
				}

			switch (j)
				{
				case 0: column1 = 1; column2 = 2; column3 = 3;  break;
				case 1: column1 = 0; column2 = 2; column3 = 3;  break;
				case 2: column1 = 0; column2 = 1; column3 = 3;  break;
				case 3: default: column1 = 0; column2 = 1; column3 = 2; break;
				}

			switch (type)
				{
				// For a diagonal matrix, a diagonal cofactor is the product of the other three
				// diagonal cells. Any other position is treated as a translation cofactor chosen
				// by j. For example, j = 0 gives t.x * s.y * s.z, which becomes negative after the
				// sign step when i is 3.
				case MatrixTypes.SHEAR_SCA:
					if (i == j)          /* On the diagonal. */
						d = array[row1][column1] * array[row2][column2] * array[row3][column3];
					else                 /* Translation. */
						switch (j)
							{
							case 0: d = this.array[0][3] * this.array[1][1] * this.array[2][2]; break;
							case 1: d = -this.array[1][3] * this.array[0][0] * this.array[2][2]; break;
							case 2: default: d = this.array[2][3] * this.array[0][0] * this.array[1][1]; break;
						}
					break;

				// j = 3 gives the 3x3 determinant of the linear block. i = 3 gives the cofactor of
				// a translation row built from columns column1, column2 and the translation
				// column. Any other position is a 2x2 minor of the linear block scaled by
				// array[3][3].
				case MatrixTypes.ROT_SCA:
					if (j == 3)    /* Determinant. */
						d = this.array[0][0] * this.array[1][1] * this.array[2][2] +
							this.array[0][1] * this.array[1][2] * this.array[2][0] +
							this.array[0][2] * this.array[1][0] * this.array[2][1] -
							this.array[0][0] * this.array[1][2] * this.array[2][1] -
							this.array[0][1] * this.array[1][0] * this.array[2][2] -
							this.array[0][2] * this.array[1][1] * this.array[2][0];
					else if (i == 3)  /* Translation. */
						d = this.array[0][column1] * this.array[1][column2] * this.array[2][3] +
							this.array[0][column2] * this.array[1][3] * this.array[2][column1] +
							this.array[0][3] * this.array[1][column1] * this.array[2][column2] -
							this.array[0][column1] * this.array[1][3] * this.array[2][column2] -
							this.array[0][column2] * this.array[1][column1] * this.array[2][3] -
							this.array[0][3] * this.array[1][column2] * this.array[2][column1];
					else
						d = this.array[row1][column1] * this.array[row2][column2] * this.array[3][3] -
							this.array[row1][column2] * this.array[row2][column1] * this.array[3][3];
					break;

				// General case: the rule of Sarrus over the three kept rows and columns.
				default:
					d = this.array[row1][column1] * this.array[row2][column2] * this.array[row3][column3] +
						this.array[row1][column2] * this.array[row2][column3] * this.array[row3][column1] +
						this.array[row1][column3] * this.array[row2][column1] * this.array[row3][column2] -
						this.array[row1][column1] * this.array[row2][column3] * this.array[row3][column2] -
						this.array[row1][column2] * this.array[row2][column1] * this.array[row3][column3] -
						this.array[row1][column3] * this.array[row2][column2] * this.array[row3][column1];
					break;
				}

			// Applies (-1)^(i+j). For example, (3, 0) has odd index sum and is negated, while (1,
			// 1) is not.
			if ((i + j) % 2 != 0)
				d = -d;                           /* This is for (-1)^(i + j) in minor definition. */
			return d;
			}

		/// <summary>
		/// Compares all 16 cells against A and fails as soon as one differs by more than epsilon,
		/// so a difference exactly equal to epsilon still counts as equal. The type tags are not
		/// compared, and A must be a WelvirioMatrix.
		/// </summary>
		[DebuggerHidden]
		internal bool mtEqual(WelvirioObject A, double epsilon)
			{
			for(int i = 0; i < 4;++i)
				for(int j = 0; j < 4;++j)
					if(Math.Abs(array[i][j] - ((WelvirioMatrix)A).array[i][j]) > epsilon)
						return false;

			return true;
			}

		[DebuggerHidden]
		internal bool GOmtIsUnit()
			{
			// Trusts the UNIT tag without looking at cells; for any other tag every cell must
			// match the identity exactly, with no tolerance.
			if (type == MatrixTypes.UNIT)  return true;
	
			return
				array[0][0] == 1.0 && array[0][1] == 0.0 && array[0][2] == 0.0 && array[0][3] == 0.0 &&
				array[1][0] == 0.0 && array[1][1] == 1.0 && array[1][2] == 0.0 && array[1][3] == 0.0 &&
				array[2][0] == 0.0 && array[2][1] == 0.0 && array[2][2] == 1.0 && array[2][3] == 0.0 &&
				array[3][0] == 0.0 && array[3][1] == 0.0 && array[3][2] == 0.0 && array[3][3] == 1.0;
			}

		/* Check if matrix is a pure translate. */
		[DebuggerHidden]
		internal bool mtIsTranslate(double epsilon)
			{
			// TRANSLATE is accepted outright and any other tag not listed, UNIT included, returns
			// false. For SHEAR_SCA only the diagonal is checked against 1 within epsilon; for
			// ROT_SCA the whole 3x3 block must be within epsilon of the identity. Translation
			// cells are never checked.
			switch (type)
				{
				case MatrixTypes.TRANSLATE : return true;

				case MatrixTypes.SHEAR_SCA:
					return 
					Math.Abs(array[0][0] - 1.0) < epsilon &&
					Math.Abs(array[1][1] - 1.0) < epsilon &&
					Math.Abs(array[2][2] - 1.0) < epsilon &&
					Math.Abs(array[2][2] - 1.0) < epsilon;

				case MatrixTypes.ROT_SCA:
					return Math.Abs(array[0][0] - 1.0) < epsilon && Math.Abs(array[1][1] - 1.0) < epsilon &&
						Math.Abs(array[2][2] - 1.0) < epsilon && Math.Abs(array[2][2] - 1.0) < epsilon &&
						Math.Abs(array[0][1] - 0.0) < epsilon && Math.Abs(array[0][2] - 0.0) < epsilon &&
						Math.Abs(array[1][0] - 0.0) < epsilon && Math.Abs(array[1][2] - 0.0) < epsilon &&
						Math.Abs(array[2][0] - 0.0) < epsilon && Math.Abs(array[2][1] - 0.0) < epsilon;

				default : return false;
				}
			}

		/// <summary>
		/// Copies this matrix's translation into the point's untransformed value, reached through
		/// the data object for a DDATA_POINT or directly for a TGDATA_POINT. Other kinds are
		/// reported as severe and left unchanged. With set_to_unit true the matrix is then reset to
		/// the identity, which moves the offset out of the matrix and into the point.
		/// </summary>
		[DebuggerHidden]
		internal void mtSetPointToTranslate(WelvirioObject point, bool set_to_unit)
			{
			switch(point.obType)
				{
				case ObTypes.DDATA_POINT:
					((WelvirioGDataValue)((WelvirioDataPoint)point).data_obj).value.x = array[0][3];
					((WelvirioGDataValue)((WelvirioDataPoint)point).data_obj).value.y = array[1][3];
					((WelvirioGDataValue)((WelvirioDataPoint)point).data_obj).value.z = array[2][3];
					break;

				case ObTypes.TGDATA_POINT:
					((WelvirioGDataValue)point).value.x = array[0][3];
					((WelvirioGDataValue)point).value.y = array[1][3];
					((WelvirioGDataValue)point).value.z = array[2][3];
					break;

				default : WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
				}

			if(set_to_unit)
				InitMatrix();
			}

		/* Get rotation matrix2:  returns matrix that transforms points or vectors along
		vector A into vector B.  If rotation_origin is not NULL, the XYZ coords specified  
		by this point are used as the rotation origin and preceed the XY/YZ/XZXform. */
		[DebuggerHidden]
		internal static WelvirioObject GetRotationMatrix(WelvirioObject dp1, WelvirioObject dp2, 
				WelvirioObject rotation_origin, int base_axis)
			{
			// Finds the rotation axis as the normal of the plane through dp1, dp2 and dp1 nudged
			// along base_axis, measures the angle between the base axis and the vector from dp1 to
			// dp2, and builds an axis-angle rotation about rotation_origin. The result is a pooled
			// matrix owned by the caller.
			WelvirioMatrix rotation_matrix;
			WelvirioPoint  temp_v3 =
				(WelvirioPoint)WelvirioUtil.GetCacheObject(POINT_CACHE_INDEX);
			rotation_matrix =
				CreateMatrix(ObTypes.TMATRIX_CLONE, null, null, null);

			// A second point one unit from dp1 along the base axis, so the three points span the
			// plane containing both the base direction and the direction toward dp2.
			WelvirioPoint temp_v1 = WelvirioUtil.NewPointCopy(
				((WelvirioGDataValue)((WelvirioDataPoint)dp1).data_obj).xf_value);

			/* Figure out normal for rotation plane, right hand rule defines sign. */
			switch (base_axis)
				{
				case ObTypes.GX_AXIS : temp_v1.x += 1.0; break;
				case ObTypes.GY_AXIS : temp_v1.y += 1.0; break;
				case ObTypes.GZ_AXIS : temp_v1.z += 1.0; break;
				default : WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
				}

			// When no normal is found and dp2 is not below dp1 in z, the identity is returned
			// after the scratch points are freed. When dp2 is below, a fixed axis is used instead:
			// Z for the X and Y base axes, and Y for the Z base axis.
			if (!WelvirioUtil.GetPlaneNormalVector(((WelvirioGDataValue)((WelvirioDataPoint)dp1).data_obj).xf_value, 
					((WelvirioGDataValue)((WelvirioDataPoint)dp2).data_obj).xf_value, temp_v1, temp_v3, true))
				{
				if (((WelvirioGDataValue)((WelvirioDataPoint)dp2).data_obj).xf_value.z -
						((WelvirioGDataValue)((WelvirioDataPoint)dp1).data_obj).xf_value.z >= 0.0)
					{
					if (temp_v3 != null)
						{
						WelvirioUtil.FreeCacheObject(temp_v3, POINT_CACHE_INDEX);
						temp_v3 = null;
						}
					if (temp_v1 != null)
						{
						WelvirioUtil.FreeCacheObject(temp_v1, POINT_CACHE_INDEX);
						temp_v1 = null;
						}
					return rotation_matrix;
					}

				temp_v3.x = 0.0;
				temp_v3.y = 0.0;
				temp_v3.z = 0.0;
				switch (base_axis)
					{
					case ObTypes.GX_AXIS: case ObTypes.GY_AXIS:
						temp_v3.z = 1.0; break;
					case ObTypes.GZ_AXIS:
						temp_v3.y = 1.0; break;
					default: WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
					}
				}

			// Tagged ROT_SCA because only the 3x3 block and, after AroundPoint, the translation
			// can differ from the identity.
			rotation_matrix.type = MatrixTypes.ROT_SCA;

			// The data points' own xf_values are saved because the angle measurement temporarily
			// overwrites them, dp2 with the vector from dp1 and dp1 with the unit base axis, and
			// they are restored right after the angle is read.
			WelvirioPoint save_v1 = WelvirioUtil.NewPointCopy(
				((WelvirioGDataPoint)dp1).xf_value);

			WelvirioPoint save_v2 = WelvirioUtil.NewPointCopy(
				((WelvirioGDataPoint)dp2).xf_value);

			/* Will get around rotation matrix origin, so move points to origin. */
			((WelvirioGDataPoint)dp2).xf_value.x = ((WelvirioGDataValue)((WelvirioDataPoint)dp2).data_obj).xf_value.x - 
				((WelvirioGDataValue)((WelvirioDataPoint)dp1).data_obj).xf_value.x;
			((WelvirioGDataPoint)dp2).xf_value.y = ((WelvirioGDataValue)((WelvirioDataPoint)dp2).data_obj).xf_value.y - 
				((WelvirioGDataValue)((WelvirioDataPoint)dp1).data_obj).xf_value.y;
			((WelvirioGDataPoint)dp2).xf_value.z = ((WelvirioGDataValue)((WelvirioDataPoint)dp2).data_obj).xf_value.z - 
				((WelvirioGDataValue)((WelvirioDataPoint)dp1).data_obj).xf_value.z;

			switch (base_axis)
				{
				case ObTypes.GX_AXIS: 
					((WelvirioGDataPoint)dp1).xf_value.x = 1.0; 
					((WelvirioGDataPoint)dp1).xf_value.y = 0.0; 
					((WelvirioGDataPoint)dp1).xf_value.z = 0.0; 
					break;
				case ObTypes.GY_AXIS: 
					((WelvirioGDataPoint)dp1).xf_value.x = 0.0; 
					((WelvirioGDataPoint)dp1).xf_value.y = 1.0; 
					((WelvirioGDataPoint)dp1).xf_value.z = 0.0; 
					break;
				case ObTypes.GZ_AXIS: 
					((WelvirioGDataPoint)dp1).xf_value.x = 0.0; 
					((WelvirioGDataPoint)dp1).xf_value.y = 0.0; 
					((WelvirioGDataPoint)dp1).xf_value.z = 1.0; 
					break;
				default: WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null); break;
				}

			// The angle comes back in degrees and is negated so that, combined with the normal's
			// direction, the rotation turns the base axis toward dp2.
			double angle = -WelvirioUtil.GetVectorsAngle2(dp1, dp2);

			((WelvirioGDataPoint)dp1).xf_value.CopyFrom(save_v1);
			((WelvirioGDataPoint)dp2).xf_value.CopyFrom(save_v2);
			if (save_v1 != null)
				{
				WelvirioUtil.FreeCacheObject(save_v1, POINT_CACHE_INDEX);
				save_v1 = null;
				}
			if (save_v2 != null)
				{
				WelvirioUtil.FreeCacheObject(save_v2, POINT_CACHE_INDEX);
				save_v2 = null;
				}

			angle = angle / 180.0 * Math.PI;            /* Go from degrees to radians. */

			/* rotation vector should have magnitude 1. */

			double cos_angle = Math.Cos(angle);
			double sin_angle = Math.Sin(angle);
			double one_minus_cos_angle = 1.0 - cos_angle;

			// Axis-angle rotation by Rodrigues' formula: cos on the diagonal, plus (1 - cos) times
			// the outer product of the axis, plus sin times the cross-product matrix. For example,
			// axis (0, 0, 1) at 90 degrees gives array[0][0] = 0, array[0][1] = -1 and array[1][0]
			// = 1.
			rotation_matrix.array[0][0] = cos_angle + one_minus_cos_angle * temp_v3.x * temp_v3.x;
			rotation_matrix.array[0][1] = one_minus_cos_angle * temp_v3.x * temp_v3.y - temp_v3.z * sin_angle;
			rotation_matrix.array[0][2] = one_minus_cos_angle * temp_v3.x * temp_v3.z + temp_v3.y * sin_angle;

			rotation_matrix.array[1][0] = one_minus_cos_angle * temp_v3.y * temp_v3.x + temp_v3.z * sin_angle;
			rotation_matrix.array[1][1] = cos_angle + one_minus_cos_angle * temp_v3.y * temp_v3.y;
			rotation_matrix.array[1][2] = one_minus_cos_angle * temp_v3.y * temp_v3.z - temp_v3.x * sin_angle;
					
			rotation_matrix.array[2][0] = one_minus_cos_angle * temp_v3.z * temp_v3.x - temp_v3.y * sin_angle;
			rotation_matrix.array[2][1] = one_minus_cos_angle * temp_v3.z * temp_v3.y + temp_v3.x * sin_angle;
			rotation_matrix.array[2][2] = cos_angle + one_minus_cos_angle * temp_v3.z * temp_v3.z;

			// Moves the rotation about the given origin; a null origin leaves it about the world
			// origin.
			rotation_matrix.AroundPoint(rotation_origin);
			if (temp_v3 != null)
				{
				WelvirioUtil.FreeCacheObject(temp_v3, POINT_CACHE_INDEX);
				temp_v3 = null;
				}
			if (temp_v1 != null)
				{
				WelvirioUtil.FreeCacheObject(temp_v1, POINT_CACHE_INDEX);
				temp_v1 = null;
				}

			return rotation_matrix;
			}

		/// <summary>
		/// Writes only the translation column and the three diagonal cells; the off-diagonal cells
		/// and the type tag are left as they were. Under a TRANSLATE or UNIT tag the new scale
		/// would be ignored by mtTransformGPoint, so the caller must set a tag that covers the
		/// diagonal.
		/// </summary>
		[DebuggerHidden]
		internal void mtSetTranslationAndScale(
			double       x,
			double       y,
			double       z,
			double       scale_x,
			double       scale_y,
			double       scale_z)
			{
			array[0][3] = x;
			array[1][3] = y;
			array[2][3] = z;

			array[0][0] = scale_x;
			array[1][1] = scale_y;
			array[2][2] = scale_z;
			}

		/// <summary>
		/// Selector values for mtSetScreenXform; any other value is reported as a severe error and
		/// leaves the matrix unchanged.
		/// </summary>
		const int GL_SCREEN_PIXEL_COORDINATES =  1;
		const int GL_SCREEN_VIEW_COORDINATES  =  2;

		/* Sets the matrix to a screen transform for pixel or view coordinates. */
		[DebuggerHidden]
		internal void mtSetScreenXform(int type)
			{
			// The parameter named type hides the field, so the field is written through this.type
			// in both branches.
			switch (type)
				{
				// Pixel mode: identity with x and y shifted by 0.5, tagged TRANSLATE.
				case GL_SCREEN_PIXEL_COORDINATES:
					this.InitMatrix();
					this.array[0][3] = 0.50;
					this.array[1][3] = 0.50;
					this.type = MatrixTypes.TRANSLATE;
					break;

				// View mode: y and z axes flipped, x and y shifted by 0.5 and z left unshifted,
				// tagged SHEAR_SCA so the diagonal flip is applied.
				case GL_SCREEN_VIEW_COORDINATES:
					this.InitScreenMatrix();
					this.array[0][3] = 0.50;
					this.array[1][3] = 0.50;
					this.array[2][3] = 0.0;
					this.type = MatrixTypes.SHEAR_SCA;
					break;

				default:
					WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null);
					break;
				}
			}

        /// <summary>
        /// Writes the label, or "matrix" when it is null, followed by one console line per row,
        /// with cells separated by " : ".
        /// </summary>
        public void PrintMatrix(string label)
            {
            System.Console.WriteLine((label != null ? label: "matrix") + ":");

            System.Console.WriteLine(
				array[0][0] + " : " +
                array[0][1] + " : " +
                array[0][2] + " : " +

                array[0][3]);
            System.Console.WriteLine(
				array[1][0] + " : " +
                array[1][1] + " : " +
                array[1][2] + " : " +
                array[1][3]);
            System.Console.WriteLine(
			   array[2][0] + " : " +
                array[2][1] + " : " +
                array[2][2] + " : " +
                array[2][3]);
            System.Console.WriteLine(
			    array[3][0] + " : " +
                array[3][1] + " : " +
                array[3][2] + " : " +
                array[3][3]);
            }

        /// <summary>
        /// No attributes are defined for matrices: every id is reported as a severe error and null
        /// is returned.
        /// </summary>
        public Object GetSpecAttribute(int attr_id)
            {
            WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null);
            return null;
            }

        /// <summary>
        /// Mirrors GetSpecAttribute: every id is reported as a severe error and false is returned
        /// without changing the matrix.
        /// </summary>
        public bool SetSpecAttribute(int attr_id, Object attr)
            {
            WelvirioGlobal.ErrorHandler("Invalid default case.", ErrorLevels.LEV_SEVERE, null);
            return false;
            }
        
        /// <summary>
        /// Only LS_StreamEncodeObj on the message is handled, and it is passed to mtReadWrite,
        /// which then picks read or write from the stream's own msg_type. Every other message type
        /// returns FAILURE without touching the matrix.
        /// </summary>
        public int SendMessage(WelvirioMessage msg)
            {
            switch (msg.msg_type)
                {
                case LoadSaveMsgTypes.LS_StreamEncodeObj:
                    return this.mtReadWrite(msg);

                default:
                    return GlobalEnums.FAILURE;
                }

            }

        }
}
