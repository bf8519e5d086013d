/*
 * Holds a line's drawing attributes and, when type is nonzero, its fill attributes. Each attribute
 * is a separate sub-object, apart from raw bytes for type, anti-aliasing and use type. The public
 * constructor builds default sub-objects, the private constructor copies another instance by
 * cloning its sub-objects, and the message constructor loads the fields from a stream. SendMessage
 * routes edits to laChange, save and load to laReadWrite, and a set of other message types to
 * laTraverse, which forwards them to the sub-objects. GetSpecAttribute and SetSpecAttribute map
 * integer attribute ids onto the same fields, and the copy and load paths set the fill fields to
 * null whenever type is 0.
 */
using System;
using System.Diagnostics;

namespace MiveMex {

    /// <summary>
    /// Every constructor sets object_type to 40 and obj_flags to 0 before doing any other work.
    /// </summary>
    public class
        WelvirioLineAttr
          : WelvirioObject, WelvirioInterface {

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioObject edge_color_obj;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioObject line_width_obj;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioObject line_type_obj;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioObject fill_color_obj;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioObject fill_type_obj;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioObject fill_rule_obj;

        /// <summary>
        /// Only attribute id 326 reads or writes this field. laReadWrite does not save it and the
        /// copy constructor does not copy it, so loaded and cloned instances start at 0.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal byte use_type;

        /// <summary>
        /// A value of 0 means no fill: copy, load and traverse then skip fill_type_obj and
        /// fill_color_obj. Any other value includes both.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal byte type;

        /// <summary>
        /// Defaults to 2 when type is 0 and to 15 otherwise. It is saved as one byte, and id 242
        /// exposes it as a double.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal byte anti_aliasing;

        // Visibility and opacity of the lines: not part of the stream; both start at 1 (shown,
        // opaque) and are made on first use.
        WelvirioObject visibility_dp, opacity_dp;
        /// <summary>
        /// The getter creates the unit point on first use, so it returns null only until that
        /// happens. Assigning null makes the next get build a fresh point.
        /// </summary>
        internal WelvirioObject visibility_obj { get { return visibility_dp ?? ( visibility_dp = NewUnitPoint() ); } set { visibility_dp = value; } }
        internal WelvirioObject visibility { get => visibility_obj; set => visibility_obj = value; }
        internal WelvirioObject opacity_obj { get { return opacity_dp ?? ( opacity_dp = NewUnitPoint() ); } set { opacity_dp = value; } }
        internal WelvirioObject line_alpha_obj { get => opacity_obj; set => opacity_obj = value; }
        /// <summary>
        /// Builds the default value shared by visibility and opacity: a double data point with an
        /// undefined role, whose data value and xf_value are both 1.0.
        /// </summary>
        static WelvirioObject NewUnitPoint() {
            WelvirioDDataPoint point = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
            ( (WelvirioDDataValue)point.data_obj ).value = 1.0;
            point.xf_value = 1.0;
            return point;
        }

        /// <summary>
        /// Defaults: width 1.0, fill rule 1.0, fill type 3.0 and a fill color with all three
        /// components 1.0. The edge color and line type keep their points' initial values. The fill
        /// objects are created even when type is 0.
        /// </summary>
        public WelvirioLineAttr( WelvirioLineAttrType type ) {
            object_type = 40;
            obj_flags = 0;
            obCreate();
            // The enum goes through int before byte, so only the low 8 bits of its value are kept.
            this.type = (byte)(int)type;
            anti_aliasing = (byte)( ( this.type == 0 ) ? 2 : 15 );
            edge_color_obj = new WelvirioGDataPoint( WelvirioRole.COLOR_XR, null );

            line_width_obj = new WelvirioDDataPoint( WelvirioRole.THICKNESS_XR, null );
            ( (WelvirioDDataValue)( (WelvirioDataPoint)line_width_obj ).data_obj ).value = 1.0;

            line_type_obj = new WelvirioDDataPoint( WelvirioRole.LINE_TYPE_XR, null );

            // set defaults
            fill_rule_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
            ( (WelvirioDDataValue)( (WelvirioDataPoint)fill_rule_obj ).data_obj ).value = 1.0;

            fill_type_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
            ( (WelvirioDDataValue)( (WelvirioDataPoint)fill_type_obj ).data_obj ).value = 3.0;

            fill_color_obj = new WelvirioGDataPoint( WelvirioRole.COLOR_XR, null );
            ( (WelvirioGDataValue)( (WelvirioDataPoint)fill_color_obj ).data_obj ).value.x = 1.0;
            ( (WelvirioGDataValue)( (WelvirioDataPoint)fill_color_obj ).data_obj ).value.y = 1.0;
            ( (WelvirioGDataValue)( (WelvirioDataPoint)fill_color_obj ).data_obj ).value.z = 1.0;
        }

        /// <summary>
        /// Used only by Clone. Each non-null sub-object is cloned with the same message, and a null
        /// one stays null. use_type and the visibility and opacity points are not copied, so the
        /// copy starts with use_type 0 and fresh unit points.
        /// </summary>
        WelvirioLineAttr( WelvirioObject orig_obj, WelvirioMessage msg ) {
            object_type = 40;
            obj_flags = 0;

            WelvirioLineAttr orig = (WelvirioLineAttr)orig_obj;
            type = orig.type;
            anti_aliasing = orig.anti_aliasing;

            edge_color_obj = orig.edge_color_obj == null ? null : orig.edge_color_obj.obClone( msg );
            line_width_obj = orig.line_width_obj == null ? null : orig.line_width_obj.obClone( msg );
            line_type_obj = orig.line_type_obj == null ? null : orig.line_type_obj.obClone( msg );
            fill_rule_obj = orig.fill_rule_obj == null ? null : orig.fill_rule_obj.obClone( msg );

            // When type is 0 the original's fill objects are dropped instead of cloned.
            if( type != 0 ) {
                fill_type_obj = orig.fill_type_obj == null ? null : orig.fill_type_obj.obClone( msg );
                fill_color_obj = orig.fill_color_obj == null ? null : orig.fill_color_obj.obClone( msg );
            }
            else {
                fill_type_obj = null;
                fill_color_obj = null;
            }
        }

        public WelvirioObject Clone( WelvirioMessage msg ) {
            return new WelvirioLineAttr( this, msg );
        }

        /// <summary>
        /// Load constructor: when the stream's open_mode is not 36, laReadWrite assigns every
        /// stored field. Fields not in the stream (use_type, visibility, opacity) keep their
        /// unassigned or lazily made values.
        /// </summary>
        [DebuggerHidden]
        internal WelvirioLineAttr( WelvirioMessage msg ) {
            object_type = 40;
            obj_flags = 0;
            laReadWrite( msg );
        }

        /// <summary>
        /// One method both saves and loads: open_mode equal to 36 writes, anything else reads. The field
        /// order must stay the same in both directions, or saved data will not load.
        /// </summary>
        int laReadWrite( WelvirioMessage msg ) {
            // The message must be a WelvirioSLMessage; any other type throws InvalidCastException
            // here.
            WelvirioStream stream = ( (WelvirioSLMessage)msg ).stream;

            // Stream order: type byte, edge color, width, line type, fill rule, anti-aliasing
            // byte, then fill color and fill type only when type is nonzero.
            if( stream.open_mode == 36 ) {
                stream.WriteByte( type );
            }
            else {
                type = stream.ReadByte();
            }

            if( stream.open_mode == 36 ) {
                stream.WriteObject( edge_color_obj );
            }
            else {
                edge_color_obj = stream.ReadObject();
            }

            if( stream.open_mode == 36 ) {
                stream.WriteObject( line_width_obj );
            }
            else {
                line_width_obj = stream.ReadObject();
            }

            if( stream.open_mode == 36 ) {
                stream.WriteObject( line_type_obj );
            }
            else {
                line_type_obj = stream.ReadObject();
            }

            if( stream.open_mode == 36 ) {
                stream.WriteObject( fill_rule_obj );
            }
            else {
                fill_rule_obj = stream.ReadObject();
            }

            if( stream.open_mode == 36 ) {
                stream.WriteByte( anti_aliasing );
            }
            else {
                anti_aliasing = stream.ReadByte();
            }

            // type is handled first, so on load this test already uses the value just read. Here
            // fill color comes before fill type.
            if( type != 0 ) {
                if( stream.open_mode == 36 ) {
                    stream.WriteObject( fill_color_obj );
                }
                else {
                    fill_color_obj = stream.ReadObject();
                }

                if( stream.open_mode == 36 ) {
                    stream.WriteObject( fill_type_obj );
                }
                else {
                    fill_type_obj = stream.ReadObject();
                }
            }
            else {
                // Loading a type 0 record discards any fill objects the instance held before.
                fill_type_obj = null;
                fill_color_obj = null;
            }

            return 0;
        }

        /// <summary>
        /// Forwards the message in stream order. Precondition: the four line sub-objects, plus both
        /// fill sub-objects when type is nonzero, must be non-null, because none is checked.
        /// </summary>
        int laTraverse( WelvirioMessage msg ) {
            edge_color_obj.obSendMessage( msg );
            line_width_obj.obSendMessage( msg );
            line_type_obj.obSendMessage( msg );
            fill_rule_obj.obSendMessage( msg );
            if( type != 0 ) {
                fill_type_obj.obSendMessage( msg );
                fill_color_obj.obSendMessage( msg );
            }

            return 0;
        }

        int laChange( WelvirioMessage msg ) {
            // The edited sub-object is matched against the fields by reference.
            WelvirioObject obj = ( (WelvirioBaseChangeMessage)msg ).selected_object;

            // A change to the width, or to the fill type when fill exists, marks the first
            // ancestor whose obj_flags is at least 3 by setting its geom_changed flag; ancestors below 3 are
            // passed over.
            if( ( obj == line_width_obj ) || ( obj == fill_type_obj && type != 0 ) ) {

                // The walk stops at the first ancestor whose obj_flags is 3 or more. If
                // obGetParent returns null first, no flag is set.
                for( WelvirioObject par_grp = this; ; ) {
                    par_grp = WelvirioHUtil.obGetParent( par_grp );
                    if( par_grp == null ) break;
                    if( par_grp.obj_flags < 3 ) continue;

                    par_grp.geom_changed = true;
                    break;
                }
            }

            return 0;
        }

        /// <summary>
        /// Ids 32 and 269 both return fill_type_obj. Sub-objects are returned as the stored
        /// references, while the byte fields come back wrapped in new double values. An unknown id
        /// reports an internal error and returns null.
        /// </summary>
        public object GetSpecAttribute( int attr_id )
        {
            switch( attr_id ) {
                case 32: return fill_type_obj;

                case 34: return edge_color_obj;

                case 37: return line_width_obj;

                case 38: return line_type_obj;

                case 35: return fill_color_obj;

                case 242: return WelvirioUtil.NewDoubleValue( anti_aliasing );

                case 269: return fill_type_obj;

                case 371: return fill_rule_obj;

                case 325: return WelvirioUtil.NewDoubleValue( type );

                case 326: return WelvirioUtil.NewDoubleValue( use_type );
            }

            WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_INTERNAL_ERROR, null );
            return null;
        }

        /// <summary>
        /// Ids 242, 325 and 326 expect a WelvirioDouble and cast its dvalue to byte; any other
        /// argument type throws InvalidCastException. Setting 325 changes type without creating or
        /// dropping fill objects.
        /// </summary>
        public bool SetSpecAttribute( int attr_id, Object attr )
        {
            switch( attr_id ) {
                case 32:
                    // If the current sub-object has object_type equal to 3, the value is set inside it;
                    // otherwise the argument replaces it and a null argument reports failure.
                    if( fill_type_obj != null && fill_type_obj.object_type == 3 )
                        return WelvirioAttribute.SetAttr( fill_type_obj, attr );
                    // The cast throws for arguments that are not WelvirioObject. A null argument
                    // is still stored, leaving the field null.
                    return ( fill_type_obj = (WelvirioObject)attr ) != null;

                case 34:
                    if( edge_color_obj != null && edge_color_obj.object_type == 3 )
                        return WelvirioAttribute.SetAttr( edge_color_obj, attr );
                    return ( edge_color_obj = (WelvirioObject)attr ) != null;

                case 37:
                    if( line_width_obj != null && line_width_obj.object_type == 3 )
                        return WelvirioAttribute.SetAttr( line_width_obj, attr );
                    return ( line_width_obj = (WelvirioObject)attr ) != null;

                case 38:
                    if( line_type_obj != null && line_type_obj.object_type == 3 )
                        return WelvirioAttribute.SetAttr( line_type_obj, attr );
                    return ( line_type_obj = (WelvirioObject)attr ) != null;

                case 35:
                    if( fill_color_obj != null && fill_color_obj.object_type == 3 )
                        return WelvirioAttribute.SetAttr( fill_color_obj, attr );
                    return ( fill_color_obj = (WelvirioObject)attr ) != null;

                case 242:
                    anti_aliasing = (byte)( (WelvirioDouble)attr ).dvalue;
                    return true;

                case 269:
                    if( fill_type_obj != null && fill_type_obj.object_type == 3 )
                        return WelvirioAttribute.SetAttr( fill_type_obj, attr );
                    return ( fill_type_obj = (WelvirioObject)attr ) != null;

                case 371:
                    if( fill_rule_obj != null && fill_rule_obj.object_type == 3 )
                        return WelvirioAttribute.SetAttr( fill_rule_obj, attr );
                    return ( fill_rule_obj = (WelvirioObject)attr ) != null;

                case 325:
                    type = (byte)( (WelvirioDouble)attr ).dvalue;
                    return true;

                case 326:
                    use_type = (byte)( (WelvirioDouble)attr ).dvalue;
                    return true;
            }

            WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_INTERNAL_ERROR, null );
            return false;
        }

        /// <summary>
        /// Type 19 goes to laChange, 36 to laReadWrite, and the eleven listed types to laTraverse.
        /// Any other type is ignored, and every path returns 0.
        /// </summary>
        public int SendMessage( WelvirioMessage msg ) {
            switch( msg.type ) {
                case 19:
                    return laChange( msg );

                case 36:
                    return laReadWrite( msg );


                case 5:
                case 6:
                case 7:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 41:
                    return laTraverse( msg );
            }

            return 0;
        }
    }
}
