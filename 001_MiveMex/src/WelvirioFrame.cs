/*
 * Builds a frame object that derives a set of computed points (cn_pt_array) from a few control
 * points (cp_pt_array), either by linear, bilinear or trilinear interpolation along edges from the
 * first control point, or by copying each control point in the arbitrary case. The public
 * constructor sizes both arrays from the frame type and factor, and SendMessage routes numeric
 * message types to handlers for traversal, setup, change, persistence, selection and drawing.
 * fmChange clears a006, and the next fmDISetup runs fmDICreate and sets a006 again, so the
 * computed points are rebuilt once per change rather than on every setup. Persistence reads and
 * writes type, factor and both arrays in one fixed order.
 */
using System;
using System.Diagnostics;

using MiveMex;

namespace MiveMex
{
	/// <summary>
	/// This class describes the Frame object.
	/// </summary>
	public class WelvirioFrame: WelvirioDrawable, WelvirioInterface
	{
		#region Internal Data

		/// <summary>
		/// Frame kind, one of the FRAME_ constants, stored as a byte cast from WelvirioFrameType.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte type;

		/// <summary>
		/// Subdivision count per axis; the public constructor clamps it to at least 1, and the grid
		/// has factor+1 points along each axis.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int factor;

        /// <summary>
        /// Control points the computed points are derived from; each entry is a WelvirioDataPoint
        /// whose data_obj holds the geometry.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject cp_pt_array;

        /// <summary>
        /// Computed points that fmDICreate writes; their count is fixed when the array is created,
        /// and fmDICreate walks it by its own size.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject cn_pt_array;

		#endregion Internal Data

        #region Constants

        /// <summary>
        /// These four values match the byte cast of WelvirioFrameType and choose both the default
        /// control-point count in the constructor and the interpolation branch in fmDICreate.
        /// </summary>
        private const byte FRAME_LINEAR = 1;
        private const byte FRAME_BILINEAR = 2;
        private const byte FRAME_TRILINEAR = 3;
        private const byte FRAME_ARBITRARY = 4;

        /// <summary>
        /// Attribute ids accepted by GetSpecAttribute and SetSpecAttribute; any other id goes to
        /// ErrorHandler.
        /// </summary>
        private const int FACTOR_ATTR = 85;
        private const int FRAME_TYPE_ATTR = 86;
        private const int CP_PT_ARRAY_ATTR = 87;
        private const int CN_PT_ARRAY_ATTR = 88;

        #endregion Constants
        
        /// <summary>
        /// Constructs a Frame object.
        /// </summary>
        /// <param name="subtype_p">Frame type.</param>
        /// <param name="factor_p">Factor.</param>
        /// <param name="pt_array_p">Control points array.</param>
		public WelvirioFrame( WelvirioFrameType subtype_p, int factor_p, WelvirioObject pt_array_p )
        {
            int pt_array_size = 0;
            int n_cnt = 0;
            int factor_plus_1 = 0;

            object_type = 26;
            obj_flags = 3;
            
            type = (byte)subtype_p;
            factor = factor_p;
            cp_pt_array = pt_array_p;
            // Clamped because fmDICreate divides by factor and factor+1 sets the grid size; e.g.
            // factor 0 or -3 becomes 1, giving 2 points per axis.
            if( factor <= 0 )
                factor = 1;

            // With no control array supplied, one is created with as many default points as the
            // type needs: 2, 3 or 4 for linear, bilinear and trilinear, and 2 for arbitrary.
            if( cp_pt_array == null )
            {
                /* Create default points and point array
                */
                switch( type )
                {
                case FRAME_LINEAR:
                    pt_array_size = 2;
                    break;
                    
                case FRAME_BILINEAR:
                    pt_array_size = 3;
                    break;
                    
                case FRAME_TRILINEAR:
                    pt_array_size = 4;
                    break;
                    
                case FRAME_ARBITRARY:
                    pt_array_size = 2;
                    break;
                    
                default:
                    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
                    break;

                }
                // The arguments 9, 3, 1 are the same as in the later call that creates the
                // computed array, so both arrays are built the same way and differ only in length.
                cp_pt_array = WelvirioUtil.CreateDefPtArray( 9, 3, 1, pt_array_size );
            }
            else if( cp_pt_array.obj_flags == 3 )
				WelvirioUtil.cpStripToSimple( cp_pt_array );
            	
            // Worked example: factor 2 gives 3 points per axis, so n_cnt is 3 for linear, 9 for
            // bilinear and 27 for trilinear.
            factor_plus_1 = factor+1;
            
            switch( type )
            {
            case FRAME_LINEAR:
                n_cnt = factor_plus_1; 
                break;
                
            case FRAME_BILINEAR:
                n_cnt = factor_plus_1 * factor_plus_1;
                break;
                
            case FRAME_TRILINEAR:
                n_cnt = factor_plus_1 * factor_plus_1 * factor_plus_1;
                break;

            case FRAME_ARBITRARY:
                // Arbitrary frames get one computed point per control point, which fmDICreate
                // relies on when it walks both arrays in step.
                n_cnt = ((WelvirioDynArray)cp_pt_array).size;
                break;

            default:
                WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
                break;

            }

            cn_pt_array = WelvirioUtil.CreateDefPtArray( 9, 3, 1, n_cnt );

            // Marks the new computed array unconstrained with the same call fmReadWrite makes for
            // data below version 26; until fmDICreate runs the points hold only default values.
            WelvirioUtil.MarkArrayUnconstrained( cn_pt_array, 3 );
        }

        /// <summary>
        /// Cloning goes through the private copy constructor with the same message, so nested
        /// obClone calls see its clone settings.
        /// </summary>
        public WelvirioObject Clone( WelvirioMessage msg )
        {
            return new WelvirioFrame( this, msg );
        }
        

        /// <summary>
        /// Copies type and factor by value and clones each point array through obClone, keeping a
        /// null array null.
        /// </summary>
        private WelvirioFrame( WelvirioObject orig_obj, WelvirioMessage msg )
        {
            object_type = 26;
            obj_flags = 3;

		    type = ((WelvirioFrame)orig_obj).type;
		    factor = ((WelvirioFrame)orig_obj).factor;
		
            cp_pt_array = ( ((WelvirioFrame)orig_obj).cp_pt_array == null ) ? null :
                ((WelvirioFrame)orig_obj).cp_pt_array.obClone( msg );
        
            // clone_type is saved, forced to 2 only while the computed array is cloned, then
            // restored so the caller's message is unchanged for later clones; the control array
            // above is cloned with the caller's own clone_type.
            int flag = ((WelvirioCloneMessage)msg).clone_type;
            ((WelvirioCloneMessage)msg).clone_type = 2;
            cn_pt_array = ( ((WelvirioFrame)orig_obj).cn_pt_array == null ) ? null :
                ((WelvirioFrame)orig_obj).cn_pt_array.obClone( msg );
            ((WelvirioCloneMessage)msg).clone_type = flag;
        }

        /// <summary>
        /// Loading constructor: every field after the fixed type and flags comes from fmReadWrite,
        /// so msg must be a WelvirioSLMessage carrying an open stream.
        /// </summary>
        [DebuggerHidden]
		internal WelvirioFrame( WelvirioMessage msg )
        {
            object_type = 26;
            obj_flags = 3;

            fmReadWrite( msg );
        }

        #region Message Handlers

        /// <summary>
        /// Each field is written when open_mode is 36 and read otherwise, always in the order type,
        /// factor, control array, computed array; a new field must go at the same spot for both
        /// directions or saved data will no longer line up.
        /// </summary>
        int fmReadWrite( WelvirioMessage msg )
        {
            WelvirioStream stream = ((WelvirioSLMessage)msg).stream;
            if( stream.open_mode == 36 )
                stream.WriteByte( type );
            else
                type = stream.ReadByte();

            if( stream.open_mode == 36 )
                stream.WriteInt( factor );
            else
                factor = stream.ReadInt();

			if( stream.open_mode == 36 )
				stream.WriteObject( cp_pt_array );
            else
				cp_pt_array = stream.ReadObject();

			if( stream.open_mode == 36 )
				stream.WriteObject( cn_pt_array );
            else
				cn_pt_array = stream.ReadObject();

            if( msg.type == 37 &&
                ((WelvirioSLMessage)msg).version < 26 )
		    {
			    /* Set it as unconstrained, so that it gets updated once
                after everything is inited.
                */
			    WelvirioUtil.MarkArrayUnconstrained( cn_pt_array, 3 );
		    }
            return 0;
        }

		int fmTraverseCPPoints( WelvirioMessage msg )
		{
			WelvirioMessage.Traverse( cp_pt_array, msg );
            return 0;

		}

		int fmTraverseCNPoints( WelvirioMessage msg )
		{
			WelvirioMessage.Traverse( cn_pt_array, msg );
            return 0;

		}

		/// <summary>
		/// Control points are traversed before computed points, each through
		/// WelvirioMessage.Traverse with the message unchanged.
		/// </summary>
		int fmTraverse( WelvirioMessage msg )
        {
			fmTraverseCPPoints( msg );
			fmTraverseCNPoints( msg );
            return 0;

        }

        /// <summary>
        /// Unlike fmTraverse, this sends the message straight to each array through obSendMessage
        /// rather than WelvirioMessage.Traverse; both arrays are dereferenced directly, so neither
        /// may be null here.
        /// </summary>
        int fmTraverseSaved( WelvirioMessage msg )
        {
            cp_pt_array.obSendMessage( msg );
            cn_pt_array.obSendMessage( msg );
            return 0;
        }

        /// <summary>
        /// Only the control points are visited; the computed points are skipped for the message
        /// types routed here.
        /// </summary>
        int fmTraverseCP( WelvirioMessage msg )
        {
			fmTraverseCPPoints( msg );
            return 0;
        }

        int fmDISetup( WelvirioMessage msg  )
        {
			/* Set up the control points, recreate the frame points if
            needed, then set up the frame points as dependencies.
			*/
			fmTraverseCPPoints( msg );
			// a006 gates recomputation: fmChange clears it, so the points are rebuilt after a
			// change and later setups leave them alone until the next change.
			if( !a006 )
            {
				fmDICreate( msg );
                a006 = true;
            }

			// current_state is set to 6 only for the computed-points traversal and then restored,
			// so the control-point traversal above and the caller both see the original state.
			int traverse_flag = ((WelvirioDISetupMessage)msg).current_state;
			((WelvirioDISetupMessage)msg).current_state = 6;
			fmTraverseCNPoints( msg );
			((WelvirioDISetupMessage)msg).current_state = traverse_flag;
            return 0;
        }

		/* (Re)Create the frame data points.
		*/
		int fmDICreate( WelvirioMessage msg  )
		{
			WelvirioObject cp_array = cp_pt_array, n_array = cn_pt_array;
			WelvirioObject pt0_data_obj, pt1_data_obj, pt2_data_obj;
			WelvirioObject pt3_data_obj;
			WelvirioObject data_pt, data_pt1;
			int n_cnt;
			int i, j;
			int i_1, i2, i3;
			double xn, yn, zn;
			double f, f1, f2;
			int factor;
			WelvirioPoint[] ppts;

			// n_cnt is the computed array's own size, so loop length follows that array even if
			// factor was loaded from a stream rather than set by the constructor.
			n_cnt = ((WelvirioDynArray)n_array).size;

            switch( type )
            {
            case FRAME_LINEAR:
                ppts = new WelvirioPoint[2];
                for( j = 0; j < 2; ++j )
                    ppts[j] = new WelvirioPoint();

                ((WelvirioDynArray)cp_array).current_index = -1;
                // current_index is reset to -1 and pre-incremented inside each index expression,
                // so these reads take entries 0 and 1 in order and leave current_index on the last
                // entry read.
                pt0_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];
                pt1_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];

                // Entries are WelvirioDataPoint wrappers; geometry is read from their data_obj
                // through xf_value, while results below are written to the computed points' value.
                pt0_data_obj =  ((WelvirioDataPoint)pt0_data_obj).data_obj;
                pt1_data_obj = ((WelvirioDataPoint)pt1_data_obj).data_obj;

                ppts[0].CopyFrom(  ((WelvirioGDataValue)pt0_data_obj).xf_value );
                ppts[1].CopyFrom( ((WelvirioGDataValue)pt1_data_obj).xf_value );

                // ppts[1] becomes the edge vector from the first control point to the second, so
                // each computed point is p0 plus a fraction of that vector.
                ppts[1].x -=  ppts[0].x;
                ppts[1].y -=  ppts[0].y;
                ppts[1].z -=  ppts[0].z;

                factor = this.factor;

			    ((WelvirioDynArray)n_array).current_index = -1;
                for( i = 0;  i < n_cnt;  ++i )
                {
                    data_pt = (WelvirioObject) ((WelvirioDynArray)n_array).array[ ((WelvirioDynArray)n_array).current_index =  ((WelvirioDynArray)n_array).current_index + 1 ];
                    data_pt =  ((WelvirioDataPoint)data_pt).data_obj;

                    // Worked example: factor 2 gives f = 0, 0.5 and 1 for i = 0, 1, 2, placing the
                    // points at p0, the midpoint and the second control point.
                    f = (double)i / factor;

                    xn = ppts[0].x +  ( ppts[1].x * f );
                    yn = ppts[0].y +  ( ppts[1].y * f );
                    zn = ppts[0].z +  ( ppts[1].z * f );

                    // A point is written only when a coordinate differs, and obChangeUntilGen is
                    // called only for a changed point whose setup_valid is set, so recomputing
                    // unchanged geometry sends no change notices.
                    if(  ( ((WelvirioGDataValue)data_pt).value.x != xn ) || ( ((WelvirioGDataValue)data_pt).value.y != yn ) || ( ((WelvirioGDataValue)data_pt).value.z != zn ) )
                    {
                        ((WelvirioGDataValue)data_pt).value.x = xn;
                        ((WelvirioGDataValue)data_pt).value.y = yn;
                        ((WelvirioGDataValue)data_pt).value.z = zn;

                        if( data_pt.setup_valid )
                            data_pt.obChangeUntilGen( null, this );
                    }
                }
                break;


            // Bilinear: p0 is the origin and the second and third control points give two edge
            // vectors from it.
            case FRAME_BILINEAR:
                ppts = new WelvirioPoint[3];
                for( j = 0; j < 3; ++j )
                    ppts[j] = new WelvirioPoint();

                ((WelvirioDynArray)cp_array).current_index = -1;
                pt0_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];
                pt1_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];
                pt2_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];

                pt0_data_obj = ((WelvirioDataPoint)pt0_data_obj).data_obj;
                pt1_data_obj = ((WelvirioDataPoint)pt1_data_obj).data_obj;
                pt2_data_obj = ((WelvirioDataPoint)pt2_data_obj).data_obj;

                ppts[0].CopyFrom( ((WelvirioGDataValue)pt0_data_obj).xf_value );
                ppts[1].CopyFrom( ((WelvirioGDataValue)pt1_data_obj).xf_value );
                ppts[2].CopyFrom( ((WelvirioGDataValue)pt2_data_obj).xf_value );

                ppts[1].x -=  ppts[0].x;
                ppts[1].y -=  ppts[0].y;
                ppts[1].z -=  ppts[0].z;

                ppts[2].x -=  ppts[0].x;
                ppts[2].y -=  ppts[0].y;
                ppts[2].z -=  ppts[0].z;


                factor = this.factor;


			    ((WelvirioDynArray)n_array).current_index = -1;

                // i_1 is the fast index along the first edge and i2 the slow index along the
                // second; i_1 wraps after reaching factor, so with factor 1 the order is (0,0),
                // (1,0), (0,1), (1,1).
                i_1 = 0;
			    i2 = 0;
                for( i = 0;  i < n_cnt;  ++i )
			    {
                    data_pt = (WelvirioObject) ((WelvirioDynArray)n_array).array[ ((WelvirioDynArray)n_array).current_index =  ((WelvirioDynArray)n_array).current_index + 1 ];
                    data_pt =  ((WelvirioDataPoint)data_pt).data_obj;

				    f2 = (double) i2 / factor;
				    f1 = (double) i_1 / factor;

				    xn = ppts[0].x +  ( ppts[1].x * f1 ) +  ( ppts[2].x * f2 );
				    yn = ppts[0].y +  ( ppts[1].y * f1 ) +  ( ppts[2].y * f2 );
				    zn = ppts[0].z +  ( ppts[1].z * f1 ) +  ( ppts[2].z * f2 );

				    if(  ( ((WelvirioGDataValue)data_pt).value.x != xn ) || ( ((WelvirioGDataValue)data_pt).value.y != yn ) || ( ((WelvirioGDataValue)data_pt).value.z != zn ) )
				    {
                        ((WelvirioGDataValue)data_pt).value.x = xn;
                        ((WelvirioGDataValue)data_pt).value.y = yn;
                        ((WelvirioGDataValue)data_pt).value.z = zn;

                        if( data_pt.setup_valid )
                            data_pt.obChangeUntilGen( null, this );
				    }

				    i_1++;
				    if( i_1 > factor )
				    {
					    i_1 = 0;
					    i2++;
				    }
                }
                break;


            // Trilinear adds a third edge vector from p0 to the fourth control point, with i3 as
            // the slowest index.
            case FRAME_TRILINEAR:
                ppts = new WelvirioPoint[4];
                for( j = 0; j < 4; ++j )
                    ppts[j] = new WelvirioPoint();

                ((WelvirioDynArray)cp_array).current_index = -1;
                pt0_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];
                pt1_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];
                pt2_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];
                pt3_data_obj = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];

                pt0_data_obj = ((WelvirioDataPoint)pt0_data_obj).data_obj;
                pt1_data_obj = ((WelvirioDataPoint)pt1_data_obj).data_obj;
                pt2_data_obj = ((WelvirioDataPoint)pt2_data_obj).data_obj;
                pt3_data_obj = ((WelvirioDataPoint)pt3_data_obj).data_obj;

                ppts[0].CopyFrom( ((WelvirioGDataValue)pt0_data_obj).xf_value );
                ppts[1].CopyFrom( ((WelvirioGDataValue)pt1_data_obj).xf_value );
                ppts[2].CopyFrom( ((WelvirioGDataValue)pt2_data_obj).xf_value );
                ppts[3].CopyFrom( ((WelvirioGDataValue)pt3_data_obj).xf_value );

                ppts[1].x -=  ppts[0].x;
                ppts[1].y -=  ppts[0].y;
                ppts[1].z -=  ppts[0].z;

                ppts[2].x -=  ppts[0].x;
                ppts[2].y -=  ppts[0].y;
                ppts[2].z -=  ppts[0].z;

                ppts[3].x -=  ppts[0].x;
                ppts[3].y -=  ppts[0].y;
                ppts[3].z -=  ppts[0].z;


                factor = this.factor;

                ((WelvirioDynArray)n_array).current_index = -1;


                i_1 = 0;
			    i2 = 0;
			    i3 = 0;
                for( i = 0;  i < n_cnt;  ++i )
			    {
                    data_pt = (WelvirioObject) ((WelvirioDynArray)n_array).array[ ((WelvirioDynArray)n_array).current_index =  ((WelvirioDynArray)n_array).current_index + 1 ];
                    data_pt =  ((WelvirioDataPoint)data_pt).data_obj;

				    f1 = (double) i_1 / factor;
				    f2 = (double) i2 / factor;
				    f = (double) i3 / factor;

				    xn = ppts[0].x +  ( ppts[1].x * f1 ) +  ( ppts[2].x * f2 ) +  ( ppts[3].x * f );
				    yn = ppts[0].y +  ( ppts[1].y * f1 ) +  ( ppts[2].y * f2 ) +  ( ppts[3].y * f );
				    zn = ppts[0].z +  ( ppts[1].z * f1 ) +  ( ppts[2].z * f2 ) +  ( ppts[3].z * f );

				    if(   ( ((WelvirioGDataValue)data_pt).value.x != xn ) || ( ((WelvirioGDataValue)data_pt).value.y != yn ) || ( ((WelvirioGDataValue)data_pt).value.z != zn ) )
				    {
                        ((WelvirioGDataValue)data_pt).value.x = xn;
                        ((WelvirioGDataValue)data_pt).value.y = yn;
                        ((WelvirioGDataValue)data_pt).value.z = zn;

                        if( data_pt.setup_valid )
                            data_pt.obChangeUntilGen( null, this );
				    }

				    // Nested carries: i_1 wraps into i2 and i2 into i3; with factor 1 the eighth
				    // point (i = 7) has all three indices at 1, which is p0 plus all three edge
				    // vectors.
				    i_1++;
				    if( i_1 > factor )
				    {
					    i_1 = 0;
					    i2++;
					    if( i2 > factor )
					    {
						    i2 = 0;
						    i3++;
					    }
				    }
                }
                break;


            // Arbitrary: no interpolation; each computed point copies the xf_value of the control
            // point at the same index, so the control array must hold at least n_cnt entries.
            case FRAME_ARBITRARY:
                ((WelvirioDynArray)cp_array).current_index = -1;
                ((WelvirioDynArray)n_array).current_index = -1;

                for( i = 0;  i < n_cnt;  ++i )
                {
                    data_pt1 = (WelvirioObject) ((WelvirioDynArray)cp_array).array[ ((WelvirioDynArray)cp_array).current_index =  ((WelvirioDynArray)cp_array).current_index + 1 ];
                    data_pt1 =  ((WelvirioDataPoint)data_pt1).data_obj;

                    data_pt = (WelvirioObject) ((WelvirioDynArray)n_array).array[ ((WelvirioDynArray)n_array).current_index =  ((WelvirioDynArray)n_array).current_index + 1 ];
                    data_pt =  ((WelvirioDataPoint)data_pt).data_obj;

                    // Same rule as the other branches: copy and notify only when some coordinate
                    // differs.
                    if(  ( ((WelvirioGDataValue)data_pt).value.x !=  ((WelvirioGDataValue)data_pt1).xf_value.x ) || ( ((WelvirioGDataValue)data_pt).value.y !=  ((WelvirioGDataValue)data_pt1).xf_value.y ) || ( ((WelvirioGDataValue)data_pt).value.z !=  ((WelvirioGDataValue)data_pt1).xf_value.z ) )
                    {
                        ((WelvirioGDataValue)data_pt).value.CopyFrom( ((WelvirioGDataValue)data_pt1).xf_value );
                        if( data_pt.setup_valid )
                            data_pt.obChangeUntilGen( null, this );
                    }
                }
                break;


            default:
                WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
                break;
            }
            return 0;
		}

        /// <summary>
        /// Handles the change message: geom_changed is set and a006 cleared, which makes the next
        /// fmDISetup run fmDICreate again.
        /// </summary>
        int fmChange( WelvirioMessage msg )
        {
            // geom_changed is only set here; it is never cleared in this class.
            geom_changed = true;
            a006 = false;
            return 0;
        }

		/* Draws a marker at each frame point.
		*/
		int fmDraw( WelvirioMessage msg  )
		{
			/* Allocate the Marker object used to draw the points.
			*/
			WelvirioObject marker = new WelvirioMarker();

			((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioMarker)marker).size_obj).data_obj).value = 5.0;
			((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioMarker)marker).draw_type_obj).data_obj).value = 4.0;

			// The marker is given size value 5.0 before setup, and msHISetup runs both before and
			// after its viewport is taken from this frame.
			WelvirioMessage.msHISetup( marker );

			((WelvirioViewported)marker).viewport = viewport;
			setup_valid = true;
			WelvirioMessage.msHISetup( marker );

			/* iterate over all n_array
			*/
			WelvirioObject n_array = cn_pt_array;
			WelvirioObject data_pt;
			// The same marker is reused for every computed point; only pdata_obj changes between
			// ptDraw calls, so its size and draw type apply to all points.
			int data_pt_size = ((WelvirioDynArray)n_array).size;

			((WelvirioDynArray)n_array).current_index = -1;
            for( int i = 0;  i < data_pt_size;  ++i )
            {
                data_pt = (WelvirioObject) ((WelvirioDynArray)n_array).array[ ((WelvirioDynArray)n_array).current_index =  ((WelvirioDynArray)n_array).current_index + 1 ];
                ((WelvirioMarker)marker).pdata_obj = data_pt;

                WelvirioXDraw.ptDraw( marker, msg  );
            }

			return 0;
        }

        /// <summary>
        /// Returns 1 as soon as any computed point's 10-by-10 box, centred on its transformed x and
        /// y, overlaps the selection rectangle, and 0 otherwise; z is not tested.
        /// </summary>
        int fmIsSelected( WelvirioMessage msg )
        {
            WelvirioObject n_array, data_pt;
            // extent comes from a cache pool under key 2 and is handed back through
            // FreeCacheObject on both the hit and the miss path, so any new exit must free it too.
            WelvirioCube extent = (WelvirioCube)WelvirioUtil.GetCacheObject( 2 );

            WelvirioCube pick_extent = ((WelvirioBaseSelectionMessage)msg).selection_rect;

            n_array = cn_pt_array;
            int data_pt_size = ((WelvirioDynArray)n_array).size;

            ((WelvirioDynArray)n_array).current_index = -1;
		    for( int i = 0;  i < data_pt_size;  ++i )
		    {
                data_pt = (WelvirioObject) ((WelvirioDynArray)n_array).array[ ((WelvirioDynArray)n_array).current_index =  ((WelvirioDynArray)n_array).current_index + 1 ];

			    extent.p1.x =  ((WelvirioGDataPoint)data_pt).xf_value.x - 5.0;
			    extent.p1.y =  ((WelvirioGDataPoint)data_pt).xf_value.y - 5.0;
			    extent.p2.x =  ((WelvirioGDataPoint)data_pt).xf_value.x + 5.0;
			    extent.p2.y =  ((WelvirioGDataPoint)data_pt).xf_value.y + 5.0;

			    // Inclusive overlap test: a point at x 10 covers 5 to 15, so a pick rectangle from
			    // 15 to 20 still counts as a hit.
			    if( pick_extent.p1.x <= extent.p2.x && pick_extent.p2.x >= extent.p1.x
                 && pick_extent.p1.y <= extent.p2.y && pick_extent.p2.y >= extent.p1.y )
			    {
				    WelvirioUtil.FreeCacheObject( extent, 2 );
                    extent = null;
				    return 1;
			    }
            }
		    WelvirioUtil.FreeCacheObject( extent, 2 );
            extent = null;
            return 0;
        }

		#endregion Message Handlers

		#region Interface
        /// <summary>
        /// Type and factor come back as new double values; the arrays are returned as this object's
        /// own references.
        /// </summary>
        public Object GetSpecAttribute( int attr_type )
        {
            switch( attr_type )
            {
            case FRAME_TYPE_ATTR:
                return WelvirioUtil.NewDoubleValue( (double)type );

            case FACTOR_ATTR:
                return WelvirioUtil.NewDoubleValue( (double)factor );

			case CP_PT_ARRAY_ATTR:
				return cp_pt_array;

            case CN_PT_ARRAY_ATTR:
                return cn_pt_array;

            default:
                WelvirioGlobal.ErrorHandler( "Invalid default case.", 0,
                    null );
                return null;
            }

        }

        /// <summary>
        /// Type and factor cannot be changed and return false; the arrays are replaced as given,
        /// with no size check, and the points are not recomputed until a006 is cleared.
        /// </summary>
        public bool SetSpecAttribute( int attr_type, Object attr )
        {
            switch( attr_type )
            {
            case FRAME_TYPE_ATTR:
            case FACTOR_ATTR:
                return false;

            case CP_PT_ARRAY_ATTR:
                cp_pt_array = (WelvirioObject) attr;
                return true;

            case CN_PT_ARRAY_ATTR:
                cn_pt_array = (WelvirioObject) attr;
                return true;

            default:
                WelvirioGlobal.ErrorHandler( "Invalid default case.", 0,
                    null );
                return false;
            }
        }

        /// <summary>
        /// Message types without a case return 0; read and write share one case because fmReadWrite
        /// picks the direction from the stream's open_mode.
        /// </summary>
        public int SendMessage( WelvirioMessage msg )
        {
            switch( msg.type )
            {
			case 5:
			case 7:
				return fmTraverse( msg );
			case 6:
				return fmDISetup( msg );
            case 19:
				return fmChange( msg );
            case 36:
                return fmReadWrite( msg );
            case 22:
            case 23:
                return fmIsSelected( msg );
            case 38:
            case 39:
                return fmDraw( msg );
			case 16:
				return obAddToDrawList( msg );
            case 17:
                return obDeleteFromDrawList( msg );
			case 24:
			case 25:
			case 26:
				return fmTraverseCP( msg );
			case 29:
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 35:
			case 41:
				// All these types go through fmTraverseSaved, which sends the message to both
				// arrays.
				return fmTraverseSaved( msg );
			default:
				return 0;
            }
        }
		#endregion Interface
    }
}
