/*
 * Implements a single object class that stands for every kind of transformation. A one-byte type
 * code picks the behaviour, the slots obj1 to obj7 hold its inputs, and the fields matrix and
 * path_array hold working results. The public constructor fills the slots with data points whose
 * kinds depend on the type. SendMessage routes save, setup, reset, change, tag and control-point
 * messages to the private handlers and simply forwards drawing and input events to the slots.
 * Draw-init setup (xfDISetup) rebuilds matrix from the current slot values, and the xfTransform*
 * methods apply the xform to string, double or geometry values on demand. Static helpers walk
 * concatenate and link chains to find offset xforms, build pre-matrices, invert values back to
 * their sources and switch geometry xforms on or off.
 */
namespace MiveMex
{
using System;

    /// <summary>
	/// Transformation Xforms.
	/// All transformations are represented by one type of an object (WelvirioXform object).
    /// When the object is created, specific xform type must be set and
    /// some number of specific attributes is created.
	/// </summary>

public class WelvirioXform : WelvirioXformed, WelvirioInterface
{
    // Xform types.
    private const byte GENERIC_XF = 1;
    private const byte TRANSLATE_XF = 2;
    private const byte SCALE_XF = 3;
    private const byte ROTATE_XY_XF = 4;
    private const byte MATRIX_XF = 5;
    private const byte PATH_XF = 6;
    private const byte MOVE_X_XF = 7;
    private const byte MOVE_Y_XF = 8;
    private const byte MOVE_Z_XF = 9;
    private const byte MOVE_XYZ_XF = 10;
    private const byte SCALE_X_XF = 11;
    private const byte SCALE_Y_XF = 12;
    private const byte SCALE_Z_XF = 13;
    private const byte SCALE_XYZ_XF = 14;
    private const byte ROTATE_X_XF = 15;
    private const byte ROTATE_Y_XF = 16;
    private const byte ROTATE_Z_XF = 17;
    private const byte CONCATENATE_XF = 18;
    private const byte LINEAR_XF = 19;
    private const byte FORMAT_XF = 20;
    private const byte STRING_FORMAT_XF = 21;
    private const byte LIST_XF = 22;
    private const byte DIVIDE_XF = 23;
    private const byte TRANSFER_XF = 24;
    private const byte RANGE_XF = 25;
    /// <summary>
    /// Shares the value 25 with RANGE_XF and is the only type code here that is not private.
    /// </summary>
    internal const byte CONVERSION_XFORM = RANGE_XF; // the range conversion of a handler's value
    private const byte THRESHOLD_XF = 26;
    private const byte SIMPLE_SCALE_XF = 27;
    private const byte SCALE_XY_XF = 28;
    private const byte MULTIPLY_XF = 29;
    private const byte SHEAR_X_XF = 30;
    private const byte SHEAR_Y_XF = 31;
    private const byte SHEAR_Z_XF = 32;
    private const byte TIMER_XF = 33;
    private const byte FOUR_POINT_XF = 34;
    private const byte BOOLEAN_XF = 35;
    private const byte SLIST_XF = 36;
    private const byte STRING_CONCAT_XF = 37;
    private const byte GIS_XF = 38;
    private const byte LINK_XF = 39;
    private const byte RANGE_CHECK_XF = 40;
    private const byte ALARM_1_XF = 41;
    private const byte ALARM_2_XF = 42;
    private const byte ALARM_3_XF = 43;
    private const byte OFFSET_TRANSLATE_XF = 44;
    private const byte OFFSET_TRANSLATE_XFPOS_XF = 45;
    private const byte SCREEN_SCALE_X_XF = 46;
    private const byte SCREEN_SCALE_Y_XF = 47;
    private const byte SCREEN_SCALE_Z_XF = 48;
    private const byte TIME_FORMAT_XF = 49;
    private const byte RANGE_INPUT_XF = 51;
    private const byte VALUE_XF = 52;
    private const byte WEIGHTED_SUM_XF = 53;

    // Object types.
    private const byte OBJ_DATA_VALUE = 2;
    private const byte OBJ_DATA_POINT = 3;
    private const byte OBJ_XFORM = 6;
    private const byte OBJ_POLYGON = 8;
    private const byte OBJ_ARRAY = 9;
    private const byte OBJ_LIST = 10;
    private const byte OBJ_SCREEN = 13;
    private const byte OBJ_ARC = 18;
    private const byte OBJ_EDGE = 30;
    private const byte OBJ_SPLINE = 31;
    private const byte OBJ_GIS = 35;
    private const byte OBJ_ROUNDED = 37;

    // Object kinds.
    private const byte KIND_CONTROL = 1;
    private const byte KIND_DRAWABLE = 2;
    private const byte KIND_COMPOSITE = 3;

    // Data types.
    private const byte S_DATA = 1;
    private const byte D_DATA = 2;
    private const byte G_DATA = 3;

    /// <summary>
    /// Written into a value's dynamic_flag for a transfer target, and compared with the first path
    /// point's flag during path setup.
    /// </summary>
    private const int DATA_UNCONSTRAINED = 3;

    // Roles.
    private const byte ROLE_NONE = 0;
    private const byte ROLE_GEOMETRY = 1;
    private const byte ROLE_COLOR = 2;
    private const byte ROLE_GDATA = 7;
    private const byte ROLE_DDATA = 8;
    private const byte ROLE_SDATA = 9;

    // Matrix types.
    private const int MATRIX_IDENTITY = 1;
    private const int MATRIX_TRANSLATE = 2;
    /// <summary>
    /// These matrix type codes equal the matching xform type codes (18 for concatenate, 38 for
    /// GIS). That lets xfDISetup pass an xform type straight to CreateMatrix as the matrix type.
    /// </summary>
    private const int MATRIX_CONCATENATE = 18;
    private const int MATRIX_GIS = 38;
    private const int PATH_ROTATION_MODE = 120;

    // Cached object types.
    private const int CACHE_POINT = 3;
    private const int CACHE_OBJECT_REF = 7;
    private const int CACHE_MATRIX = 12;

    // Clone types and modes.
    private const int STRONG_CLONE = 2;
    private const int FULL_CLONE = 3;
    private const int CLONE_MODE_NEW = 1;
    private const int CLONE_MODE_AS_IS = 3;
    private const int CLONE_MODE_EXTERNAL = 5;

    // Messages.
    private const int MSG_HI_SETUP = 5;
    private const int MSG_DI_SETUP = 6;
    private const int MSG_RESET = 7;
    private const int MSG_CHANGE = 19;
    private const int MSG_CREATE_CP = 24;
    private const int MSG_UPDATE_CP = 25;
    private const int MSG_MOVE_CP = 26;
    private const int MSG_DRAW = 29;
    private const int MSG_UPDATE_BOUNDS = 30;
    private const int MSG_CLICK = 31;
    private const int MSG_BUTTON_PRESS = 32;
    private const int MSG_BUTTON_RELEASE = 33;
    private const int MSG_FIND_TAG = 34;
    private const int MSG_KEY_PRESS = 35;
    /// <summary>
    /// Only MSG_SAVE reaches SendMessage. Loading runs through the deserialization constructor,
    /// which calls xfReadWrite directly with a MSG_LOAD message.
    /// </summary>
    private const int MSG_SAVE = 36;
    private const int MSG_LOAD = 37;
    private const int MSG_PRESELECT = 41;
    private const int STREAM_OUTPUT = 36;
    private const int EXPORT_TAGS_MODE = 4;

    // Attribute ids.
    private const int ATTR_OBJ1 = 62;
    /// <summary>
    /// Ids accepted by GetSpecAttribute and SetSpecAttribute. They are not consecutive: obj5 and
    /// obj6 use 118 and 119, and obj7 uses 264.
    /// </summary>
    private const int ATTR_OBJ2 = 63;
    private const int ATTR_OBJ3 = 64;
    private const int ATTR_OBJ4 = 65;
    private const int ATTR_OBJ5 = 118;
    private const int ATTR_OBJ6 = 119;
    private const int ATTR_TYPE = 132;
    private const int ATTR_MATRIX = 146;
    private const int ATTR_PATH_ARRAY = 224;
    private const int ATTR_CUSTOM_LABEL = 258;
    private const int ATTR_PROPERTIES = 260;
    private const int ATTR_STATE = 263;
    private const int ATTR_OBJ7 = 264;

    // Alarm states.
    private const byte ALARM_OFF = 0;
    /// <summary>
    /// Levels kept in state by xfProcessAlarm. xfGetAlarmLabel gives a label for every level except
    /// ALARM_OFF, which maps to null.
    /// </summary>
    private const byte ALARM_LOW_LOW = 1;
    private const byte ALARM_LOW = 2;
    private const byte ALARM_HIGH = 3;
    private const byte ALARM_HIGH_HIGH = 4;

    /// <summary>
    /// INTEGER_FORMAT is compared with the format-mode slot. The timer modes select the triangle
    /// and cosine curves, and any other timer mode gives a linear ramp. PATH_TRANSLATE_ONLY and
    /// PATH_ABSOLUTE are path modes, and any other path mode is relative with rotation. The scroll
    /// values are bits tested in a viewport's pan field.
    /// </summary>
    private const int INTEGER_FORMAT = 1;
    private const int TIMER_TRIANGLE = 1;
    private const int TIMER_SINE = 3;
    private const int PATH_TRANSLATE_ONLY = 0;
    private const int PATH_ABSOLUTE = 2;
    private const int SCROLL_HORIZONTAL = 1;
    private const int SCROLL_VERTICAL = 2;
    private const int XGI_PROJECTION = 1;
    private const int GIS_CONVERT_XY = 0;

    /// <summary>
    /// Type code from the list above. It is set by the constructors and rewritten in place when a
    /// concatenate absorbs a GIS or link xform, or when a loaded rotate-xy xform is split.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal byte type;
    /// <summary>
    /// Role code. Only ROLE_GEOMETRY xforms take part in control-point traversal and in
    /// xfSetStateInternal.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal byte role;
    /// <summary>
    /// Alarm level last reached by ALARM_1 and ALARM_2 xforms. It goes back to ALARM_OFF at
    /// hierarchy setup and whenever obj2 reads zero.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal byte state;
    /// <summary>
    /// Saved as a single byte (1 or 0) and copied on clone.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal bool special;
    /// <summary>
    /// When set, draw-init setup gives the xform an identity matrix and skips all type-specific
    /// work. xfSetStateInternal toggles it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal bool disabled;
    /// <summary>
    /// When set, an export-mode tag search stops at this xform if it sits inside another xform.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal bool has_properties;
    /// <summary>
    /// Slot meanings depend on type. For RANGE_XF, obj1 to obj5 are input min, input max, output
    /// min, output max and the clamp flag. For concatenate and link xforms the slots hold child
    /// xforms themselves.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject obj1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject obj2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject obj3;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject obj4;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject obj5;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject obj6;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject obj7;
    /// <summary>
    /// Working matrix built at draw-init setup. It is returned to the matrix cache before each
    /// rebuild in most branches and set to null at reset. A GIS xform borrows its GIS object's
    /// matrix here.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject matrix;
    /// <summary>
    /// Scratch slot whose content depends on type: the cloned point array of a path xform, a
    /// timer's tick counter, a cloned screen xform or scale slot for screen-scale and offset
    /// xforms, the viewport source of a GIS xform, or a time-format xform's converted format
    /// string.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject path_array;
    /// <summary>
    /// Timer handle from glAddTimer. It is non-null while a timer is registered and is removed and
    /// cleared at reset.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioTimerData timer_data;
    /// <summary>
    /// Stored only from format level 77 onward. Loading an older file leaves it null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string custom_label;

    /// <summary>
    /// Creates an xform of the specified type and role.
    /// </summary>
    public WelvirioXform( WelvirioRole role, WelvirioXformType type, WelvirioObject obj1_p, WelvirioObject obj2_p )
    {
	// Per-slot data kind and role chosen by the type switch. A kind of 0 leaves that slot exactly
	// as it is. new_data says whether the slots get wrapped in data points after the switch.
	int elem_type = 0;
	int obj1_type = 0;
	int obj2_type = 0;
	int obj3_type = 0;
	int obj4_type = 0;
	int obj5_type = 0;
	int obj6_type = 0;
	int obj7_type = 0;
	int obj1_role = 0;
	int obj2_role = 0;
	int obj3_role = 0;
	int obj4_role = 0;
	int obj5_role = 0;
	int obj6_role = 0;
	int obj7_role = 0;
	bool new_data = false;

	// Marks the object as an xform with control kind before obCreate runs.
	object_type = OBJ_XFORM;
	obj_flags = KIND_CONTROL;
	obCreate();

	this.role = (byte)role;
	this.type = (byte)type;

	// obj1_p and obj2_p keep what the caller passed. The default-value step at the end checks them
	// so that values the caller supplied are not overwritten with defaults.
	this.obj1 = obj1_p;
	this.obj2 = obj2_p;

    switch( this.type ) {
    // A concatenation whose second part is a GIS or link xform is rewritten as a LINK_XF, so that
    // the GIS xform ends up as obj2 of a link. Example: A with GIS G becomes link(A, G), and A
    // with link(B, G) becomes link(concat(A, B), G). obj2_p is cast to an xform here.
    case CONCATENATE_XF:
	if( obj2_p != null && 
	    ( ((WelvirioXform)obj2_p).type == GIS_XF || ((WelvirioXform)obj2_p).type == LINK_XF ) ) {
		WelvirioObject first_xf, last_xf, next_xf;
		first_xf = obj1;
		last_xf = obj2_p;
		next_xf = null;

		switch( ((WelvirioXform)last_xf).type ) {
		case GIS_XF:
		    next_xf = null;
		    break;
		case LINK_XF:
		    next_xf = ((WelvirioXform)last_xf).obj1;
		    last_xf = ((WelvirioXform)last_xf).obj2;
		    break;
		default:
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
		    break;
		}

		// With no inner pre-xform, the first xform alone becomes the link's pre-xform. When both
		// exist, a new concatenation of the two is built and used instead.
		if( next_xf == null )
		    next_xf = first_xf;
		else if( first_xf != null )
		    next_xf = new WelvirioXform( (WelvirioRole)(this.role), 
					 WelvirioXformType.CONCATENATE_XF, first_xf, next_xf );

		this.type = LINK_XF;
		this.obj1 = next_xf;
		this.obj2 = last_xf;
	    }
	// Concatenate and link xforms leave new_data false, so their slots keep the child xforms and
	// no data points are created.
	break;

    // With no matrix given, an identity matrix is created. Because new_data stays false, obj1
    // holds the matrix object itself, and xfDISetup later uses it directly as matrix.
    case MATRIX_XF:
	if( obj1 == null )
	    obj1 = WelvirioMatrix.CreateMatrix( MATRIX_IDENTITY, null, null, null );
	break;
	
    // obj1 is the path: a default two-point geometry array when none is given, and a composite
    // array or list is stripped to simple form. The other slots become, as xfDISetup reads them,
    // obj2 the factor, obj3 the mode, obj4 the anchor, obj5 the discrete flag, obj6 the factor
    // offset and obj7 the wrap flag.
    case PATH_XF:
	if( obj1 == null )
	    obj1 = WelvirioUtil.CreateDefPtArray( OBJ_ARRAY, G_DATA, ROLE_GEOMETRY, 2 );
	else if( this.type != PATH_XF || obj1.object_type == OBJ_ARRAY || obj1.object_type == OBJ_LIST ) {
	    if( obj1.obj_flags == KIND_COMPOSITE )
		WelvirioUtil.cpStripToSimple( obj1 );
	}

	obj2 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj2_p );
	obj3 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
	
	// The anchor starts from the first point of the path, and that point is then handed to a new
	// geometry data point in the xform's geometry role.
	if( obj4 == null )
	    obj4 = GOobGetFirstPathPoint( obj1 );

	obj4 = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, obj4 );

	obj5 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj5 );
	obj6 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj6 );
	obj7 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj7 );
	break;

   // The value list defaults to a two-element array whose element kind follows the role. Geometry,
   // color and G-data roles get geometry values, the S-data role gets strings, and every other
   // role gets doubles. obj2 becomes the index read by GetCurrListObject.
   case LIST_XF:
	if( obj1 == null ) {
	    switch( this.role ) {
	    case ROLE_GEOMETRY:
	    case ROLE_COLOR:
	    case ROLE_GDATA:
		elem_type = G_DATA;
		break;
	    case ROLE_SDATA:
		elem_type = S_DATA;
		break;
	    default:
		elem_type = D_DATA;
		break;
	    }
	    obj1 = WelvirioUtil.CreateDefPtArray( OBJ_ARRAY, elem_type, 
					     this.role, 2 );
	}

	obj2 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj2_p );
	break;

    // Uses the same value list as LIST_XF. obj2 defaults to a one-element string array of match
    // keys, and obj3 is the string that GetCurrListObject looks up among them.
    case SLIST_XF:
	if( obj1 == null ) {
	    switch( this.role ) {
	    case ROLE_GEOMETRY:
	    case ROLE_COLOR:
	    case ROLE_GDATA:
		elem_type = G_DATA;
		break;
	    case ROLE_SDATA:
		elem_type = S_DATA;
		break;
	    default:
		elem_type = D_DATA;
		break;
	    }
	    obj1 = WelvirioUtil.CreateDefPtArray( OBJ_ARRAY, elem_type, 
					     this.role, 2 );
	}
    
	if( obj2 == null ) {
	    obj2 = WelvirioUtil.CreateDefPtArray( OBJ_ARRAY, S_DATA, ROLE_SDATA, 1 );
	}

	obj3 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj3);
	break;

    // obj2 defaults to a one-element array of thresholds whose only entry is set to 1.0. obj3 is
    // the input and obj4 the trend flag compared by GetCurrListObject.
    case THRESHOLD_XF:
	if( obj1 == null ) {
	    switch( this.role ) {
	    case ROLE_GEOMETRY:
	    case ROLE_COLOR:
	    case ROLE_GDATA:
		elem_type = G_DATA;
		break;
	    case ROLE_SDATA:
		elem_type = S_DATA;
		break;
	    default:
		elem_type = D_DATA;
		break;
	    }
	    obj1 = WelvirioUtil.CreateDefPtArray( OBJ_ARRAY, elem_type, 
					     this.role, 2 );
	}

	if( obj2 == null ) {
	    obj2 = WelvirioUtil.CreateDefPtArray( OBJ_ARRAY, D_DATA, ROLE_DDATA, 1 );

	    WelvirioObject val = (WelvirioObject) ( (WelvirioDynArray)obj2 ).array[0];
	    ( (WelvirioDDataValue )((WelvirioDataPoint)val).data_obj ).value = 1.0;
	}

	obj3 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj3);
	obj4 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, obj4);
	break;
	
    // Each branch from here assigns kinds and roles to the slots; a slot given kind 0 is not
    // touched. Geometry slots usually take the xform's own role, so a color xform gets color
    // points.
    case TRANSLATE_XF:
	obj1_type = G_DATA;
	obj1_role = (int)role;
	obj2_type = G_DATA;
	obj2_role = (int)role;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;
	
    case FOUR_POINT_XF:
	obj1_type = G_DATA;
	obj1_role = (int)role;
	obj2_type = G_DATA;
	obj2_role = (int)role;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = G_DATA;
	obj4_role = (int)role;
	obj5_type = G_DATA;
	obj5_role = (int)role;
	obj6_type = 0;
	new_data = true;
	break;

    // The factor point obj2 has the G-data role rather than the xform's own role, unlike the
    // center point obj1.
    case SCALE_XF:
	obj1_type = G_DATA;
	obj1_role = (int)role;
	obj2_type = G_DATA;
	obj2_role = ROLE_GDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // One geometry point followed by one double, which is the factor returned by xfGetFactor for
    // the screen-scale types.
    case SIMPLE_SCALE_XF:
    case SCREEN_SCALE_X_XF:
    case SCREEN_SCALE_Y_XF:
    case SCREEN_SCALE_Z_XF:
	obj1_type = G_DATA;
	obj1_role = (int)role;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = 0;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    case SCALE_XY_XF:
	obj1_type = G_DATA;
	obj1_role = (int)role;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    case ROTATE_XY_XF:
	obj1_type = G_DATA;
	obj1_role = (int)role;
	obj2_type = G_DATA;
	obj2_role = (int)role;
	obj3_type = 0;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // obj1 always has the geometry role, whatever the xform's role. The next three doubles are the
    // x, y and z offsets that xfSetOffsetPointToPos adjusts.
    case OFFSET_TRANSLATE_XF:
	obj1_type = G_DATA;
	obj1_role = ROLE_GEOMETRY;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // Adds obj5 to obj7, the per-axis enable flags that xfAdjustByScreenScale reads before it
    // applies screen scale factors.
    case OFFSET_TRANSLATE_XFPOS_XF:
	obj1_type = G_DATA;
	obj1_role = ROLE_GEOMETRY;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = D_DATA;
	obj5_role = ROLE_DDATA;
	obj6_type = D_DATA;
	obj6_role = ROLE_DDATA;
	obj7_type = D_DATA;
	obj7_role = ROLE_DDATA;
	new_data = true;
	break;

    // Five string slots, which xfTransformSData joins in order.
    case STRING_CONCAT_XF:
	obj1_type = S_DATA;
	obj1_role = ROLE_SDATA;
	obj2_type = S_DATA;
	obj2_role = ROLE_SDATA;
	obj3_type = S_DATA;
	obj3_role = ROLE_SDATA;
	obj4_type = S_DATA;
	obj4_role = ROLE_SDATA;
	obj5_type = S_DATA;
	obj5_role = ROLE_SDATA;
	obj6_type = 0;
	new_data = true;
	break;

    // The same layout serves single-axis scale, rotate and shear: a center point and three
    // doubles. The default step sets obj3 to 1 for scales and rotations, and obj4 to 1 for shears.
    case SCALE_X_XF:
    case SCALE_Y_XF:
    case SCALE_Z_XF:
    case SCALE_XYZ_XF:
    case ROTATE_X_XF:
    case ROTATE_Y_XF:
    case ROTATE_Z_XF:
    case SHEAR_X_XF:
    case SHEAR_Y_XF:
    case SHEAR_Z_XF:
	obj1_type = G_DATA;
	obj1_role = (int)role;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // offset, scale, factor and divisor, combined by xfTransformDData as input times (offset +
    // scale × factor) / divisor.
    case MULTIPLY_XF:
	obj1_type = D_DATA;
	obj1_role = ROLE_DDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // Five doubles. RANGE_XF reads them as input range, output range and clamp flag. BOOLEAN_XF
    // reads them as operation, three operands and conversion kind.
    case RANGE_XF:
    case BOOLEAN_XF:
	obj1_type = D_DATA;
	obj1_role = ROLE_DDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = D_DATA;
	obj5_role = ROLE_DDATA;
	obj6_type = 0;
	new_data = true;
	break;

    // Six doubles. TIMER_XF reads mode, count period, timer interval, start, end and enable.
    // RANGE_CHECK_XF reads high-high, high, low, low-low, input and inclusive. RANGE_INPUT_XF
    // takes its input from obj6. WEIGHTED_SUM_XF reads scale, value1, weight1, value2, weight2 and
    // divisor.
    case MOVE_XYZ_XF:
    case TIMER_XF:
    case RANGE_CHECK_XF:
    case RANGE_INPUT_XF:
    case WEIGHTED_SUM_XF:
	obj1_type = D_DATA;
	obj1_role = ROLE_DDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = D_DATA;
	obj5_role = ROLE_DDATA;
	obj6_type = D_DATA;
	obj6_role = ROLE_DDATA;
	new_data = true;
	break;

    // Only the divisor slot is created; the value being divided is the object the xform is applied
    // to.
    case DIVIDE_XF:
	obj1_type = D_DATA;
	obj1_role = ROLE_DDATA;
	obj2_type = 0;
	obj3_type = 0;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // Format string, value and integer-mode flag, in that order.
    case FORMAT_XF:
	obj1_type = S_DATA;
	obj1_role = ROLE_SDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    case STRING_FORMAT_XF:
	obj1_type = S_DATA;
	obj1_role = ROLE_SDATA;
	obj2_type = S_DATA;
	obj2_role = ROLE_SDATA;
	obj3_type = 0;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // Format, time type, time, relative-time flag and start time, all created with ROLE_NONE.
    case TIME_FORMAT_XF:
	obj1_type = S_DATA;
	obj1_role = ROLE_NONE;
	obj2_type = S_DATA;
	obj2_role = ROLE_NONE;
	obj3_type = D_DATA;
	obj3_role = ROLE_NONE;
	obj4_type = D_DATA;
	obj4_role = ROLE_NONE;
	obj5_type = D_DATA;
	obj5_role = ROLE_NONE;
	obj6_type = 0;
	new_data = true;
	break;

    // The source kind is read from obj1, which may be a data point or a bare value, and mapped to
    // the matching role. TRANSFER_XF also gets a target of the same kind in obj2 and a double in
    // obj3 that chooses between raw and transformed copying.
    case TRANSFER_XF:
    case VALUE_XF:
	if( obj1 == null ) {
	    WelvirioGlobal.ErrorHandler( "No source of data.", 0, null );
	    obj1_type = ROLE_DDATA;
	}
	else {
	    obj1_type = obj1 is WelvirioDataPoint ? ((WelvirioDataPoint)obj1).type :
		((WelvirioDataValue)obj1).type;
	}
	switch( obj1_type ) {
	case D_DATA:
	    obj1_role = ROLE_DDATA;
	    break;
	case S_DATA:
	    obj1_role = ROLE_SDATA;
	    break;
	case G_DATA:
	    obj1_role = ROLE_GDATA;
	    break;
	default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
	    break;
	}

	if( this.type == TRANSFER_XF ) {
	    obj2_type = obj1_type;
	    obj2_role = obj1_role;
	    obj3_type = D_DATA;
	    obj3_role = ROLE_DDATA;
	}
	else {
	    obj2_type = 0;
	    obj3_type = 0;
	}

	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // Label, enable flag, raw-or-transformed selector, high limit and low limit, as read by
    // xfProcessAlarm.
    case ALARM_1_XF:
	obj1_type = S_DATA;
	obj1_role = ROLE_SDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = D_DATA;
	obj5_role = ROLE_DDATA;
	obj6_type = 0;
	new_data = true;
	break;

    // Same as ALARM_1_XF, but obj4 to obj7 are high-high, high, low and low-low limits.
    case ALARM_2_XF:
	obj1_type = S_DATA;
	obj1_role = ROLE_SDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = D_DATA;
	obj3_role = ROLE_DDATA;
	obj4_type = D_DATA;
	obj4_role = ROLE_DDATA;
	obj5_type = D_DATA;
	obj5_role = ROLE_DDATA;
	obj6_type = D_DATA;
	obj6_role = ROLE_DDATA;
	obj7_type = D_DATA;
	obj7_role = ROLE_DDATA;
	new_data = true;
	break;

    // Only the label and the enable flag. This kind reports every value change while enabled.
    case ALARM_3_XF:
	obj1_type = S_DATA;
	obj1_role = ROLE_SDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = 0;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;

    // Nothing is wrapped. A GIS xform keeps its GIS object in obj1; a link keeps the pre-xform in
    // obj1 and the GIS xform in obj2.
    case GIS_XF:
    case LINK_XF:
	break;

    // Every other type, including LINEAR_XF and the single-axis moves, gets two doubles.
    default:
	obj1_type = D_DATA;
	obj1_role = ROLE_DDATA;
	obj2_type = D_DATA;
	obj2_role = ROLE_DDATA;
	obj3_type = 0;
	obj4_type = 0;
	obj5_type = 0;
	obj6_type = 0;
	new_data = true;
	break;
    }

    // dpCreate receives the current slot content, so an object the caller supplied is passed into
    // the new data point. obj1 is always created; the other slots only when their kind is
    // non-zero.
    if( new_data ) {
	obj1 = WelvirioDataPoint.dpCreate( obj1_type, obj1_role, obj1 );

	if( obj2_type != 0 )
	    obj2 = WelvirioDataPoint.dpCreate( obj2_type, obj2_role, obj2 );

	if( obj3_type != 0 )
	    obj3 = WelvirioDataPoint.dpCreate( obj3_type, obj3_role, obj3 );

	if( obj4_type != 0 )
	    obj4 = WelvirioDataPoint.dpCreate( obj4_type, obj4_role, obj4 );

	if( obj5_type != 0 )
	    obj5 = WelvirioDataPoint.dpCreate( obj5_type, obj5_role, obj5 );

	if( obj6_type != 0 )
	    obj6 = WelvirioDataPoint.dpCreate( obj6_type, obj6_role, obj6 );

	if( obj7_type != 0 )
	    obj7 = WelvirioDataPoint.dpCreate( obj7_type, obj7_role, obj7 );

	WelvirioObject point_cs;

	// Writes starting values into the fresh data points, mostly factors of 1. Where obj1_p or
	// obj2_p is checked, a value the caller supplied is kept; the other defaults are always
	// written.
	switch( this.type ) {
	case MOVE_X_XF:
	case MOVE_Y_XF:
	case MOVE_Z_XF:
	case SCREEN_SCALE_X_XF:
	case SCREEN_SCALE_Y_XF:
	case SCREEN_SCALE_Z_XF:
	case SIMPLE_SCALE_XF:
	    if( obj2_p == null )
		( ( WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    break;

	case MOVE_XYZ_XF:
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj4).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj5).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj6).data_obj ).value = 1.0;
	    break;

	case TRANSLATE_XF:
	case FOUR_POINT_XF:
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 1.0;
	    break;

	// The second point of a rotate-xy xform starts at (0, 0, 1).
	case ROTATE_XY_XF:
	    point_cs = ((WelvirioDataPoint)obj2).data_obj;
	    ( ( WelvirioGDataValue )point_cs ).value.x = 0.0;
	    ( ( WelvirioGDataValue )point_cs ).value.y = 0.0;
	    ( ( WelvirioGDataValue )point_cs ).value.z = 1.0;
	    break;

	case SCALE_XF:
	    if( obj2_p == null ) {
		point_cs = ((WelvirioDataPoint)obj2).data_obj;
		( ( WelvirioGDataValue )point_cs ).value.x = 1.0;
		( ( WelvirioGDataValue )point_cs ).value.y = 1.0;
		( ( WelvirioGDataValue )point_cs ).value.z = 1.0;
	    }
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 1.0;
	    break;

	case SCALE_XY_XF:
	    if( obj2_p == null ) {
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    }
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj4).data_obj).value = 1.0;
	    break;

	case SCALE_X_XF:
	case SCALE_Y_XF:
	case SCALE_Z_XF:
	case SCALE_XYZ_XF:
	    if( obj2_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 1.0;
	    break;

	case ROTATE_X_XF:
	case ROTATE_Y_XF:
	case ROTATE_Z_XF:
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 1.0;
	    break;

	case SHEAR_X_XF:
	case SHEAR_Y_XF:
	case SHEAR_Z_XF:
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj4).data_obj ).value = 1.0;
	    break;
	    
	case LINEAR_XF:
	    if( obj1_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj1).data_obj ).value = 1.0;
	    break;

	case MULTIPLY_XF:
	    if( obj2_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj4).data_obj ).value = 1.0;
	    break;

	case WEIGHTED_SUM_XF:
	    if( obj1_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj1).data_obj ).value = 1.0;
	    if( obj2_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj4).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj6).data_obj ).value = 1.0;
	    break;

	case DIVIDE_XF:
	    if( obj1_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj1).data_obj ).value = 1.0;
	    break;

	case RANGE_XF:
	case RANGE_INPUT_XF:
	    if( obj2_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj4).data_obj ).value = 1.0;
	    break;

	// Example defaults: high 80, low 20, input 50. The high-high and low-low limits stay 0, which
	// skips that band, so a fresh check sits between the limits and yields level 0.
	case RANGE_CHECK_XF:
	    if( obj2_p == null )
		( ( WelvirioDDataValue )((WelvirioDataPoint)obj2).data_obj ).value = 80.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 20.0;
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj5).data_obj ).value = 50.0;
	    break;

	// Mode 0 makes xfSetDefaultFormats write "%.2f" into obj1. It does this without a change
	// broadcast, whether or not a format was passed.
	case FORMAT_XF:
	    ( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 0.0;
	    xfSetDefaultFormats( false, false );
	    break;

	case STRING_FORMAT_XF:
	    if( obj1_p == null )
		((WelvirioSDataValue)((WelvirioDataPoint)obj1).data_obj ).value = "%s";
	    if( obj2_p == null )
		( (WelvirioSDataValue)((WelvirioDataPoint)obj2).data_obj ).value = "Hello";
	    break;

	case TIME_FORMAT_XF:
	    if( obj1_p == null ) 
		((WelvirioSDataValue)((WelvirioDataPoint)obj1).data_obj ).value = "%X %x";
	    break;

	// Count period 2 unless one is given, timer interval 1, end value 1 and enabled. start_val in
	// obj4 keeps whatever the data point starts with.
	case TIMER_XF:
	    if( obj2_p == null )
		( (WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj ).value = 2.0;
	    ( (WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj ).value = 1.0;
	    ( (WelvirioDDataValue)((WelvirioDataPoint)obj5).data_obj ).value = 1.0;
	    ( (WelvirioDDataValue)((WelvirioDataPoint)obj6).data_obj ).value = 1.0;
	    break;

	// The target value is marked unconstrained; loading an older file does the same thing.
	case TRANSFER_XF:			  
	    ( (WelvirioDataPoint)obj2).data_obj.dynamic_flag = DATA_UNCONSTRAINED;
	    break;

	// A fresh alarm is labelled "unset" and enabled, and obj3 = 1 makes it compare the transformed
	// value rather than the raw one.
	case ALARM_1_XF:
	case ALARM_2_XF:
	    if( obj1_p == null )
		( (WelvirioSDataValue) ((WelvirioDataPoint)obj1).data_obj ).value = "unset";
	    if( obj2_p == null )
		( (WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    ( (WelvirioDDataValue)((WelvirioDataPoint)obj3).data_obj ).value = 1.0;
	    break;

	case ALARM_3_XF:
	    if( obj1_p == null )
		( (WelvirioSDataValue)((WelvirioDataPoint)obj1).data_obj ).value = "unset";
	    if( obj2_p == null ) {
		( (WelvirioDDataValue)((WelvirioDataPoint)obj2).data_obj ).value = 1.0;
	    }
	    break;
	}
    }
    }

		/// <summary>
		/// Copy constructor, should be called only from Clone.
		/// </summary>
	private WelvirioXform( WelvirioObject orig_obj, WelvirioMessage msg )
	{
	// msg must be a clone message. Slots are cloned one by one through obClone with the same
	// message, so every child sees the same clone mode.
	WelvirioXform orig_xf = (WelvirioXform) orig_obj;

	object_type = OBJ_XFORM; 
	obj_flags = KIND_CONTROL;
   
	type = orig_xf.type;
	role = orig_xf.role;

	// An external clone of an object whose hmi_flag is set is switched to CLONE_MODE_NEW while
	// this xform's parts are cloned. The caller's mode is written back at the end.
	int clone_type = ( (WelvirioCloneMessage) msg).clone_type;
	if( clone_type == CLONE_MODE_EXTERNAL && orig_obj.hmi_flag )
	    ( (WelvirioCloneMessage) msg).clone_type = CLONE_MODE_NEW;

	// A path xform whose path is a separate geometry object is collected in msg.res_object, so
	// xfFixComplexPath can fix its path and anchor once all objects are cloned.
	if( orig_xf.type == PATH_XF &&
	    orig_xf.obj1.object_type != OBJ_ARRAY && orig_xf.obj1.object_type != OBJ_LIST ) {
	    // An unmarked path object is shared, not cloned, and the xform is queued in res_object.
	    // That array is created on first use, so the static pass run after all objects are cloned
	    // can handle path and anchor. A marked path is cloned right away instead.
	    if( ! orig_xf.obj1.marked ) {
		if( ( (WelvirioCloneMessage) msg).res_object == null )
		    ( (WelvirioCloneMessage) msg).res_object = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 
							     0, 0 );
		( (WelvirioContainer) ( (WelvirioCloneMessage) msg).res_object ).Add( this, 0, 0, null, null );

		obj1 = orig_xf.obj1;
		obj4 = orig_xf.obj4;
	    }
	    else {
		// EnableSharing points at the path only during its own clone and is cleared straight
		// after, so later clones are not affected.
		WelvirioGlobal.EnableSharing = orig_xf.obj1;
		obj1 = ( orig_xf.obj1 == null) ? null : orig_xf.obj1.obClone(msg);
		WelvirioGlobal.EnableSharing = null;
		
		obj4 = ( orig_xf.obj4 == null) ? null : orig_xf.obj4.obClone(msg);
	    }
	}
	else {
	    obj1 = ( orig_xf.obj1 == null) ? null : orig_xf.obj1.obClone(msg);
	    obj4 = ( orig_xf.obj4 == null) ? null : orig_xf.obj4.obClone(msg);
	}

	obj2 = ( orig_xf.obj2 == null) ? null : orig_xf.obj2.obClone(msg);
	obj3 = ( orig_xf.obj3 == null) ? null : orig_xf.obj3.obClone(msg);
	obj5 = ( orig_xf.obj5 == null) ? null : orig_xf.obj5.obClone(msg);
	obj6 = ( orig_xf.obj6 == null) ? null : orig_xf.obj6.obClone(msg);
	obj7 = ( orig_xf.obj7 == null) ? null : orig_xf.obj7.obClone(msg);

	// Only these plain fields are copied. matrix, path_array, state, disabled and timer_data start
	// at their defaults in the clone and are rebuilt by setup.
	special = orig_xf.special;

	custom_label = orig_xf.custom_label;
	has_properties = orig_xf.has_properties;

	( (WelvirioCloneMessage) msg).clone_type = clone_type;
    }

		/// <summary>
		/// Clones the path arrays of the path xforms collected
		/// during a clone operation.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
    internal static void xfFixComplexPath( WelvirioMessage msg)
    {
	// res_object holds the path xforms queued by the copy constructor. It is read either as a list
	// or as a dynamic array.
	WelvirioObject complex_obj = ( ( WelvirioCloneMessage) msg).res_object;
	WelvirioObject geom_p, pt_array, cloned_pt_array;
	WelvirioXform xform_p;
	int limit = (complex_obj.object_type == OBJ_LIST) ? ( (WelvirioList) complex_obj).size :
	    ( (WelvirioDynArray) complex_obj ).size;
	int mode;
	int i;

	// The container is rewound: a list to its start node, an array to -1 so that the pre-increment
	// below reads index 0 first.
	if( complex_obj.object_type == OBJ_LIST )
	    ( (WelvirioList) complex_obj).current_index = ( (WelvirioList) complex_obj).start;
	else
	    ( (WelvirioDynArray) complex_obj).current_index = -1;

	for( i=0; i<limit; i++ ) {
	    geom_p = (WelvirioObject) ( ( complex_obj.object_type != OBJ_LIST) ?
				     ( (WelvirioDynArray) complex_obj).array[ ++( (WelvirioDynArray) complex_obj).current_index ] :
				     ( (WelvirioList) complex_obj).lsGetElemSetNext() );
	    xform_p = (WelvirioXform) geom_p;

	    // For a path still unmarked, the shared path stays in obj1 and only the anchor obj4 is
	    // cloned. When the anchor shares its value object with the path's first point, the anchor
	    // is cloned with CLONE_MODE_AS_IS and the message's mode is restored afterwards.
	    if( ! xform_p.obj1.marked ) {
		WelvirioObject first_pt = GOobGetFirstPathPoint( xform_p.obj1 );
		if( ((WelvirioDataPoint)first_pt).data_obj == ((WelvirioDataPoint)xform_p.obj4).data_obj ) {
		    mode = ( (WelvirioCloneMessage) msg).clone_type;

		    ( ( WelvirioCloneMessage) msg).clone_type = CLONE_MODE_AS_IS;
		    pt_array = ( ( xform_p.obj4 == null) ? null : xform_p.obj4.obClone( msg ) );
		    ( ( WelvirioCloneMessage) msg).clone_type = mode;
		}
		else
		    pt_array = ( ( xform_p.obj4 == null) ? null : xform_p.obj4.obClone( msg ) );
		xform_p.obj4 = pt_array;
	    }
	    else {
		// For a path marked by now, the path is cloned with sharing enabled for it, then the
		// anchor is cloned, and both slots are replaced.
		WelvirioGlobal.EnableSharing = xform_p.obj1;
		cloned_pt_array = ( xform_p.obj1 == null) ? null : xform_p.obj1.obClone( msg );
		WelvirioGlobal.EnableSharing = null;

		pt_array = ( ( xform_p.obj4 == null) ? null : xform_p.obj4.obClone( msg ) );

		xform_p.obj1 = cloned_pt_array;
		xform_p.obj4 = pt_array;
	    }
	}
    }
	
    /// <summary>
    /// msg must be a clone message; the private copy constructor does the work.
    /// </summary>
    public WelvirioObject Clone( WelvirioMessage msg )
    {
	return new WelvirioXform( (WelvirioObject) this, msg );
    }

		/// <summary>
		/// De-serialization constructor.
		/// </summary>
    [System.Diagnostics.DebuggerHidden]
	internal WelvirioXform( WelvirioMessage msg )
    {
	object_type = OBJ_XFORM; 
	obj_flags = KIND_CONTROL;
	// The same routine serves both directions, so fields are read in exactly the order they are
	// written.
	xfReadWrite( msg );
    }

		/// <summary>
		/// Reads/writes instance objects for an associated xform.
		/// </summary>
    private int xfReadWrite( WelvirioMessage msg )
    {
	// For each field, open_mode decides between writing and reading. The order is type, role, obj1
	// to obj7, special, has_properties and custom_label, and it must stay the same in both
	// branches.
	WelvirioStream stream = ( (WelvirioSLMessage) msg).stream;

	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteByte(type);
	else
	    type = stream.ReadByte();

	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteByte(role);
	else
	    role = stream.ReadByte();
	
	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteObject( obj1 );
	else
	    obj1 = stream.ReadObject( );

	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteObject( obj2 );
	else
	    obj2 = stream.ReadObject( );

	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteObject( obj3 );
	else
	    obj3 = stream.ReadObject( );

	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteObject( obj4 );
	else
	    obj4 = stream.ReadObject( );

	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteObject( obj5 );
	else
	    obj5 = stream.ReadObject( );

	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteObject( obj6 );
	else
	    obj6 = stream.ReadObject( );

	// The format level (version) decides which fields exist. Fields added in later levels are
	// skipped, and get defaults, when older files are loaded.
	if( msg.type == MSG_LOAD && ( (WelvirioSLMessage) msg).version < 81 )
	    obj7 = null;
	else if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteObject( obj7 );
	else
	    obj7 = stream.ReadObject( );

	// The flag is written as one byte, and any non-zero byte reads back as true.
	if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteByte(special ? (byte)1 : (byte)0);
	else
            special = stream.ReadByte() != 0;

	// Files below level 78 have no properties byte, and files below 77 no label, so nothing is
	// read for them and defaults are set.
	if( msg.type == MSG_LOAD && ( (WelvirioSLMessage) msg).version < 78 )
	    has_properties = false;
	else if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteByte(has_properties ? (byte)1 : (byte)0);
	else
            has_properties = stream.ReadByte() != 0;

	if( msg.type == MSG_LOAD && ( (WelvirioSLMessage) msg).version < 77 )
	    custom_label = null;
	else if( stream.open_mode == STREAM_OUTPUT )
	    stream.WriteString( custom_label, null );
	else
	    custom_label = stream.ReadString( null );

	// Upgrades run only on load. Levels are checked from newest to oldest, and the method returns
	// at the first one the file already meets, so a file gets every upgrade newer than its level.
	// Example: level 90 gets the level-99 and level-97 upgrades and returns at the level-88 check.
	if( msg.type == MSG_LOAD ) {
	// Upgrading xforms saved by older versions.
	if( ( (WelvirioSLMessage) msg).version < 99 ) {
		// A zero conversion kind in the new obj5 selects the default non-zero test in GetBoolean.
		if( type == BOOLEAN_XF ) {
			obj5 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
			((WelvirioDDataValue)((WelvirioDataPoint)obj5).data_obj ).value = 0.0;
		}
	}
	else
	    return 0;

	if( ( (WelvirioSLMessage) msg).version < 97 ) {
		// The added mode 0 means non-integer formatting in xfTransformSData.
		if( type == FORMAT_XF ) {
			obj3 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
			( ( WelvirioDDataValue )((WelvirioDataPoint)obj3).data_obj ).value = 0.0;
		}
	    }
	else
	    return 0;

	// Path xforms gain the factor offset (obj6) and wrap flag (obj7) that xfDISetup reads.
	if( ( (WelvirioSLMessage) msg).version < 88 ) {
		if( type == PATH_XF )
		    { 
			obj6 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
			obj7 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
		    }
 	    }
	else
	    return 0;

	// Adds the discrete flag that xfDISetup reads from obj5.
	if( ( (WelvirioSLMessage) msg).version < 83 ) {
		if( this.type == PATH_XF )
		    obj5 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
	    }
	else
	    return 0;

	// Adds the clamp flag in obj5; a zero flag leaves range results unclamped.
	if( ( (WelvirioSLMessage) msg).version < 79 ) {
		if( this.type == RANGE_XF )
			obj5 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
	    }
	else
	    return 0;

	// Transfer targets get the same unconstrained mark that the constructor sets on new ones.
	if( ( (WelvirioSLMessage) msg).version < 61 ) {
		if( this.type == TRANSFER_XF )
			((WelvirioDataPoint)obj2).data_obj.dynamic_flag = DATA_UNCONSTRAINED;
		}
	else
	    return 0;

	// The new obj3 reads as zero, so xfDISetup copies the source's transformed xf_value into the
	// target.
	if( ( (WelvirioSLMessage) msg).version < 48 ) {
		if( this.type == TRANSFER_XF )
			obj3 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
	    }
	else
	    return 0;

	// Adds obj4, so these types match the four-slot layout the constructor gives them.
	if( ( (WelvirioSLMessage) msg).version < 29 ) {
		switch( this.type ) {
		case SCALE_X_XF:
		case SCALE_Y_XF:
		case SCALE_Z_XF:
		case SCALE_XYZ_XF:
		case ROTATE_X_XF:
		case ROTATE_Y_XF:
		case ROTATE_Z_XF:
			obj4 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
			break;
		default:
				break;
	    }
	    }
	else
	    return 0;

	// Very old path xforms get any missing mode and anchor slots. Rotate-xy xforms are replaced by
	// two single-axis rotations.
	if( ( (WelvirioSLMessage) msg).version < 25 ) {
	    WelvirioObject xf_p, next_xf_p; 
	    
	    switch( this.type ) {
			case PATH_XF:
				if( this.obj3 == null )
					this.obj3 = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null);
				
				if( this.obj4 == null )
					this.obj4 = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
				break;

			case ROTATE_XY_XF:
				//Split into x and y rotation xforms.

				xf_p = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.ROTATE_X_XF, this.obj1, null );
				( (WelvirioDDataValue)((WelvirioDataPoint)( (WelvirioXform)xf_p ).obj2 ).data_obj ).value = 
					( (WelvirioGDataValue)((WelvirioDataPoint)this.obj2).data_obj ).value.x;

				next_xf_p = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.ROTATE_Y_XF, this.obj1, null );
				( (WelvirioDDataValue)((WelvirioDataPoint)( (WelvirioXform)next_xf_p ).obj2 ).data_obj ).value = 
					( (WelvirioGDataValue)((WelvirioDataPoint)this.obj2).data_obj ).value.y;

				// The old xform becomes a concatenation with the x rotation in obj1 and the y
				// rotation in obj2. Both are built on the same center point, and their obj2 takes
				// the old obj2's x and y.
				this.type = CONCATENATE_XF;
				this.obj1 = xf_p;
				this.obj2 = next_xf_p;
				break;
	    }

	    }

	    }
	return 0;
    }


    private int xfReset( WelvirioMessage msg )
    {
		switch( this.type ) {
				case PATH_XF:
	    // A path over a drawing object skips obj1 and resets path_array, the cloned points,
	    // instead. A path over an array or list traverses all slots.
	    if( obj1.object_type != OBJ_ARRAY && obj1.object_type != OBJ_LIST )
		xfTraversePath( msg );
	    else
		xfTraverse( msg );
	    break;

				case TIMER_XF:
	    // The registered timer is removed before the counter and slots get the reset, so no tick
	    // arrives for a half-reset xform.
	    if( timer_data != null ) {
		WelvirioXScreen.glDeleteTimer( timer_data, this);
		timer_data = null;
	    }

	    path_array.obSendMessage( msg );
	    xfTraverse( msg );
	    break;

				// Only the matrix gets the reset. For a GIS xform it is the GIS object's matrix,
				// set at hierarchy setup.
				case GIS_XF:
		this.matrix.obSendMessage( msg );
	    break;

				case ALARM_1_XF:
				case ALARM_2_XF:
				case ALARM_3_XF:
		xfTraverse( msg );
		// After the slots are reset, the alarm handler is told "Disarm", with the parent object
		// and this xform's label.
		SendAlarmMessage( WelvirioHUtil.obGetParent( this ), this, 
				  ((WelvirioSDataValue)((WelvirioDataPoint)this.obj1).data_obj).value, "Disarm", null);
		break;

				case OFFSET_TRANSLATE_XFPOS_XF:
				case SCREEN_SCALE_X_XF:
				case SCREEN_SCALE_Y_XF:
				case SCREEN_SCALE_Z_XF:
	    // These types also reset the clone kept in path_array, when there is one.
	    xfTraverse( msg );
	    if( this.path_array != null )
		this.path_array.obSendMessage( msg );
	    break;

				default:
	    xfTraverse( msg );
	    break;
	}

		//The timer counter is kept if requested by the reset.
		if( !(this.type == TIMER_XF && ((WelvirioResetMessage)msg).recreate_path_set ) )
			this.path_array = null;

	// matrix is always dropped here, so draw-init setup has to rebuild it before xfTransformGPoint
	// can use this xform again.
	this.matrix = null;

	return 1;
    }


    private int xfHISetup(WelvirioMessage msg)
    {
		switch( this.type ) {
				case ALARM_1_XF:
				case ALARM_2_XF:
				case ALARM_3_XF:
	    xfTraverse( msg );
	    // Alarm level goes back to off, then the handler is told "Arm" with the parent object and
	    // the label.
	    this.state = ALARM_OFF;
	    SendAlarmMessage( WelvirioHUtil.obGetParent(this), this,
			      ((WelvirioSDataValue)((WelvirioDataPoint)this.obj1).data_obj).value, "Arm", null);
	    break;

				case GIS_XF:
	    {
		WelvirioObject gis_obj = this.obj1;

		// Without a GIS object, one is looked for as the zoom object of the viewport reached
		// through path_array: the screen itself, or a composite's viewport. If found, it is kept
		// in obj1. path_array must be set beforehand in this case.
		if( gis_obj == null ) {
		    WelvirioObject pa = this.path_array;
		    WelvirioObject viewport;
		    if( pa.object_type == OBJ_SCREEN )
			viewport = pa;
		    else if( pa.obj_flags >= KIND_COMPOSITE )
			viewport = ( ( WelvirioViewported ) pa ).viewport;
		    else
			viewport = null;

		    if( viewport != null && ( (WelvirioViewport )viewport).zoom_obj != null &&
				( (WelvirioViewport )viewport).zoom_obj.object_type == OBJ_GIS ) {
				gis_obj = ( (WelvirioViewport )viewport).zoom_obj;
				this.obj1 = gis_obj;
		    }
		}

		// matrix is the GIS object's own matrix, not a copy, or a new GIS matrix when no GIS
		// object exists.
		if( gis_obj != null ) {
		    this.matrix = ( (WelvirioGIS) gis_obj).matrix;
		}
		else {
		    this.matrix = WelvirioMatrix.CreateMatrix( MATRIX_GIS, null, null, null );
		}
		this.matrix.obSendMessage( msg );
	    }
	    break;

				case TIMER_XF:
	    xfTraverse( msg );
	    // The tick counter is created once as a double data point. It survives resets that request
	    // recreate_path_set, so counting continues.
	    if( this.path_array == null)
			this.path_array = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
	    this.path_array.obSendMessage( msg );
	    break;

				case PATH_XF:
	    if( obj1.object_type != OBJ_ARRAY && obj1.object_type != OBJ_LIST ) {
		xfTraversePath( msg );
		break;
	    }
	    // For an array or list path, path_array refers to obj1 itself; for a drawing object it is
	    // cloned at draw-init instead.
	    path_array = obj1;
	    xfTraverse( msg );
	    break;

				case OFFSET_TRANSLATE_XFPOS_XF:
				case SCREEN_SCALE_X_XF:
				case SCREEN_SCALE_Y_XF:
				case SCREEN_SCALE_Z_XF:
	    xfTraverse( msg );

	    // The parent viewport is looked up once and stored on the message, so later xforms in the
	    // same setup reuse it.
	    if( ((WelvirioHISetupMessage)msg).pi_visual == null )
		((WelvirioHISetupMessage)msg).pi_visual = WelvirioHUtil.obGetParentVP( this, null, true );

	    if( ((WelvirioHISetupMessage)msg).pi_visual != null ) {
		WelvirioObject scale_attr = null;
		// Screen-scale xforms take a full clone of the screen xform's obj2, obj3 or obj4 (x, y or
		// z). The offset xform clones the whole screen xform, so xfAdjustByScreenScale can read
		// all three factors from path_array.
		WelvirioObject screen_xform = 
		    ((WelvirioScreen)((WelvirioViewport)((WelvirioHISetupMessage)msg).pi_visual).screen).screen_xform;

		switch( this.type ) {
		case SCREEN_SCALE_X_XF:
		    scale_attr = ((WelvirioXform)screen_xform).obj2;
		    break;
		case SCREEN_SCALE_Y_XF:
		    scale_attr = ((WelvirioXform)screen_xform).obj3;
		    break;
		case SCREEN_SCALE_Z_XF:
		    scale_attr = ((WelvirioXform)screen_xform).obj4;
		    break;
		case OFFSET_TRANSLATE_XFPOS_XF:
		    scale_attr = null;
		    break;
		default:
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
		    break;
		}

		if( scale_attr != null )
		    path_array = scale_attr.obCloneTop( FULL_CLONE, null );
		else
		    path_array = ( screen_xform == null ) ? null : screen_xform.obCloneTop( FULL_CLONE, null );

		path_array.obSendMessage( msg );
	    }
	    else {
		// Without a parent viewport the error is reported and path_array stays null;
		// xfAdjustByScreenScale then uses factors of 1.
		WelvirioGlobal.ErrorHandler( "No parent viewport info for Screen Offset/Scale xform.", 2, null );
		path_array = null;
	    }
	    break;

			case TRANSFER_XF:
	    xfTraverse( msg );

	    // Runs only when the global DetectLoops value is 1 or more. The target value's parent is
	    // checked for being another transfer xform, which counts as a loop and is reported.
	    if( ((WelvirioDDataValue)WelvirioGlobal.DetectLoops).value >= 1.0 ) {
		WelvirioObject dv = ( ( WelvirioDataPoint ) this.obj2 ).data_obj;
		WelvirioObject link = dv.parent;
		if( link != null) {
		    bool found_loop;
		    
		    // With a018 clear, the parent is checked directly. Otherwise the parent is treated as
		    // a container, and each data point in it is checked through its own parent; the first
		    // match ends the scan.
		    if( !dv.a018 )
			found_loop = ( link != this ) && link.object_type == OBJ_XFORM 
			    && ( ( WelvirioXform) link).type == TRANSFER_XF;
		    else {
			found_loop = false;
			int size = (link.object_type == OBJ_LIST) ? ( (WelvirioList)link ).size :
			    ( (WelvirioDynArray) link).size;
			if( link.object_type == OBJ_LIST )
			    ( ( WelvirioList) link).current_index = ( ( WelvirioList) link).start;
			else
			    ( ( WelvirioDynArray) link ).current_index = -1;
			
			for( int j=0; j<size; j++) {
			    dv = (WelvirioObject) ( (link.object_type != OBJ_LIST) ?
						 ( (WelvirioDynArray) link ).array[++( (WelvirioDynArray) link).current_index] :
						 ( ( WelvirioList) link).lsGetElemSetNext() );
			    
			    if( dv.object_type == OBJ_DATA_POINT ) {
				dv = WelvirioHUtil.obGetParent(dv);

				found_loop = ( dv != this ) && dv.object_type == OBJ_XFORM &&
				    ( (WelvirioXform) dv ).type == TRANSFER_XF;

				if( found_loop )
				    break;
			    }
			}
		    }

		    if( found_loop ) {
			WelvirioGlobal.ErrorHandler( "Constrained Buffer of Transfer Xform is detected!",
						4, null );
		    }
		}
	    }
	    break;

			default:
	    xfTraverse( msg );
	    break;
		}

	return 1;
    }

    private int xfFindTag( WelvirioMessage msg )
    {
	// In export mode, an xform with properties nested inside another xform (xf_tag_level above
	// zero) hides its slots from the search. Example: a top xform traverses at level 1, so a
	// nested xform with properties returns without traversing.
	if( ((WelvirioFindTagsMessage)msg).tag_level == EXPORT_TAGS_MODE &&
	    ((WelvirioFindTagsMessage)msg).xf_tag_level != 0 && has_properties )
	    return 0;

	((WelvirioFindTagsMessage)msg).xf_tag_level++;
	// The level is raised only for the duration of this traversal and lowered afterwards, so
	// siblings see the caller's level.
	xfTraverse( msg );
	((WelvirioFindTagsMessage)msg).xf_tag_level--;

	return 0;
    }

    private int xfTraverse( WelvirioMessage msg )
    {
	// Sends the message to each non-null slot in the order obj1 to obj7. matrix and path_array are
	// not visited here.
	if( obj1 != null )
	    obj1.obSendMessage( msg );
	if( obj2 != null )
	    obj2.obSendMessage( msg );
	if( obj3 != null )
	    obj3.obSendMessage( msg );
	if( obj4 != null )
	    obj4.obSendMessage( msg );
	if( obj5 != null )
	    obj5.obSendMessage( msg );
	if( obj6 != null )
	    obj6.obSendMessage( msg );
	if( obj7 != null )
	    obj7.obSendMessage( msg );
	return 1;
    }

    /// <summary>
    /// Same as xfTraverse without obj1. It is used for path xforms whose obj1 is a drawing object
    /// rather than an array or list.
    /// </summary>
    private int xfTraverseBut1( WelvirioMessage msg )
    {
	if( obj2 != null )
	    obj2.obSendMessage( msg );
	if( obj3 != null )
	    obj3.obSendMessage( msg );
	if( obj4 != null )
	    obj4.obSendMessage( msg );
	if( obj5 != null )
	    obj5.obSendMessage( msg );
	if( obj6 != null )
	    obj6.obSendMessage( msg );
	if( obj7 != null )
	    obj7.obSendMessage( msg );
	return 1;
    }

    /// <summary>
    /// Adds path_array, the path's cloned point array, after the other slots.
    /// </summary>
    private int xfTraversePath( WelvirioMessage msg )
    {
	xfTraverseBut1( msg );
	if( path_array != null )
	    path_array.obSendMessage( msg );
	return 1;
    }

		private int xfDISetup(WelvirioMessage msg)
		{
			// The first switch sets up the slots; the second computes matrix or performs the
			// xform's effect from the values just set up.
			int xf_type = this.type;

			switch( xf_type )
			{			
				case PATH_XF:
	    if( this.obj1.object_type == OBJ_ARRAY || this.obj1.object_type == OBJ_LIST )
			xfTraverse( msg );
	    else
			xfTraversePath( msg );
	    break;

				case GIS_XF:
	    break;

				case ALARM_1_XF:
				case ALARM_2_XF:
				case ALARM_3_XF:
	    {
		// notify is read before traversal. If obj2 was not set up yet, the handler hears "Enabled"
		// or "Disabled" once setup has produced obj2's value.
		bool notify = !obj2.setup_valid;
		xfTraverse( msg );
		if( notify )
		    SendAlarmMessage( WelvirioHUtil.obGetParent( this ), this,
				      ((WelvirioSDataValue)((WelvirioDataPoint)obj1).data_obj).value,
				      ((WelvirioDDataPoint)obj2).xf_value != 0 ? "Enabled" : "Disabled", null );
	    }
	    break;

				case OFFSET_TRANSLATE_XFPOS_XF:
				case SCREEN_SCALE_X_XF:
				case SCREEN_SCALE_Y_XF:
				case SCREEN_SCALE_Z_XF:
	    xfTraverse( msg );
	    if( path_array != null )
		path_array.obSendMessage( msg );
	    break;

				default:
	    xfTraverse( msg );
	    break;
			}

	// A disabled xform gets an identity matrix, reinitialized in place when one exists, and
	// returns before any type-specific work, so transfers and timers do nothing.
	if( disabled ) {
	    if( matrix != null )
		( (WelvirioMatrix) matrix).InitMatrix();
	    else
			matrix = WelvirioMatrix.CreateMatrix( MATRIX_IDENTITY, null, null, null );
		
	    return 1;
	}

	switch( xf_type ) {
				// matrix refers to obj1 itself rather than a copy.
				case MATRIX_XF:
	    matrix = obj1;
	    break;

				case PATH_XF:
	    {
	    // The path's points are cloned once per setup cycle, because path_array is null after
	    // reset. When no point array can be found, matrix becomes identity and the path step ends.
	    if( this.path_array == null) {
		this.path_array = GOobGetPathArray( obj1 );

		if( this.path_array != null ) {
		    // not_saveable is cleared on the source array for the clone and restored right after.
		    // An unconstrained first point makes MarkArrayUnconstrained run on the source array
		    // before and after the clone.
		    bool not_saveable = ( ( WelvirioDynArray) path_array).not_saveable;
		    ( ( WelvirioDynArray) path_array).not_saveable = false;
			
		    WelvirioObject val = (WelvirioObject) ( ( WelvirioDynArray)path_array).array[0];
		    int mode = ( (WelvirioDataPoint) val).data_obj.dynamic_flag;
			
		    if( mode == DATA_UNCONSTRAINED)
				WelvirioUtil.MarkArrayUnconstrained( path_array, 0 );
								
		    WelvirioObject cloned_pt_array = ( path_array == null) ? null :
				path_array.obCloneTop( FULL_CLONE, null );

		    ( ( WelvirioDynArray)path_array).not_saveable = not_saveable;

		    if( mode == DATA_UNCONSTRAINED)
				WelvirioUtil.MarkArrayUnconstrained( path_array, 0 );

		    this.path_array = cloned_pt_array;

		    // The clone gets a partial hierarchy setup with this xform as parent before it
		    // receives the draw-init message.
		    WelvirioHUtil.obPartialHISetup( this.path_array, this);
		    this.path_array.obSendMessage(msg);
		}
		else {
		    if( ( this.matrix != null) ) {
				WelvirioUtil.FreeCacheObject( this.matrix, CACHE_MATRIX );
				this.matrix=null;
			}
		    this.matrix = WelvirioMatrix.CreateMatrix( MATRIX_IDENTITY, null, null, null);
		    return 1;
		}
	    }

	    WelvirioObject path_obj = obj1;
	    bool closed = false;
	    int size_adjust = 0;

	    // closed and size_adjust tell GetPathVector whether the last point joins back to the
	    // first, and how many points to leave out. A polygon is closed when open_type is 0. An arc
	    // with bit 1 set in fill_type and open_type 1 is open and drops a point, and other arcs
	    // are closed with arSizeAdjust. Edges drawn as arcs drop a point.
	    switch( path_obj.object_type ) {
			case OBJ_ARRAY:
			case OBJ_LIST:
		closed = false;
		size_adjust = 0;
		break;

			case OBJ_POLYGON:
		closed = (int) ( ( WelvirioDDataPoint ) ( ( WelvirioPolygon ) path_obj ).open_type ).xf_value == 0;
		size_adjust = 0;
		break;

			case OBJ_ARC:
		{
		    int fill_type = (int) ( ( WelvirioDDataPoint ) ( ( WelvirioPolygon ) ( ( WelvirioArc) path_obj).polygon_obj ).fill_type).xf_value;
		    if( ( fill_type & 1 ) != 0 && 
			(int) ( ( WelvirioDDataPoint ) ( ( WelvirioPolygon )( ( WelvirioArc) path_obj).polygon_obj ).open_type ).xf_value == 1 ) {
			closed = false;
			size_adjust = -1;
		    }
		    else {
			closed = true;
			size_adjust = ( ( WelvirioArc) path_obj).arSizeAdjust();
		    }
		}
		break;

			case OBJ_SPLINE:
			case OBJ_ROUNDED:
		closed = false;
		size_adjust = 0;
		break;

			case OBJ_EDGE:
		switch( ( ( WelvirioEdge) path_obj ).drawn_obj.object_type ) {
				case OBJ_POLYGON:
		    closed = false;
		    size_adjust = 0;
		    break;

				case OBJ_ARC:
		    closed = false;
		    size_adjust = -1;
		    break;

				default:
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
		    break;
		}
		break;

			default:
		WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
		break;
	    }

	    WelvirioObject pt_array = this.path_array;
	    WelvirioObject factor_attr = this.obj2;
	    WelvirioObject mode_attr = this.obj3;
	    WelvirioObject anchor_attr = this.obj4;
	    WelvirioObject discrete_attr = this.obj5;
	    WelvirioObject offset_attr = this.obj6;
	    WelvirioObject wrap_attr = this.obj7;

	    // PATH_ABSOLUTE places the object at the path position; any other mode is relative, and
	    // PATH_TRANSLATE_ONLY also skips rotation. The factor is obj2 plus the obj6 offset, for
	    // example 0.3 + 0.1 = 0.4 of the way along the path.
	    int path_mode = ( int ) ( (WelvirioDDataValue) ((WelvirioDataPoint) mode_attr).data_obj).xf_value;
	    bool relative = path_mode != PATH_ABSOLUTE;
	    bool translate_only = path_mode == PATH_TRANSLATE_ONLY;
	    bool discrete = ( ( int ) ( (WelvirioDDataValue )((WelvirioDataPoint) discrete_attr).data_obj).xf_value) != 0;
	    bool wrap = ( ( int ) ( (WelvirioDDataValue )((WelvirioDataPoint) wrap_attr).data_obj).xf_value) != 0;

	    double factor = ( (WelvirioDDataValue) ((WelvirioDataPoint) factor_attr).data_obj ).xf_value +
			( (WelvirioDDataValue) ((WelvirioDataPoint) offset_attr).data_obj ).xf_value;

	    WelvirioPoint center = (WelvirioPoint) WelvirioUtil.GetCacheObject( CACHE_POINT );
			
	    WelvirioObjectRef rval;
	    // The stopping segment's end points are only needed for the rotation, so no reference
	    // object is borrowed in translate-only mode.
	    if( !translate_only )
		rval = (WelvirioObjectRef) WelvirioUtil.GetCacheObject( CACHE_OBJECT_REF );
	    else
		rval = null;

	    GetPathVector( pt_array, size_adjust, closed ? 1 : 0, 
			   factor, relative, false, 
			   discrete, wrap, center, rval );

	    WelvirioObject point1, point2;
	    if( rval != null) {
		point1 = (WelvirioObject) rval.ptr;
		point2 = (WelvirioObject) rval.ptr2;
		WelvirioUtil.FreeCacheObject( rval, CACHE_OBJECT_REF );
		rval = null;
	    }
	    else {
		point1 = null;
		point2 = null;
	    }
    
	    // In relative mode the anchor is subtracted. Example: path position (12, 8) with anchor
	    // (2, 3) gives a move of (10, 5).
	    if( relative ) {
		center.x -= ( ( WelvirioGDataValue) ( (WelvirioDataPoint) anchor_attr).data_obj).xf_value.x;
		center.y -= ( ( WelvirioGDataValue) ( (WelvirioDataPoint) anchor_attr).data_obj).xf_value.y;
		center.z -= ( ( WelvirioGDataValue) ( (WelvirioDataPoint) anchor_attr).data_obj).xf_value.z;
	    }
			
	    // The cloned array is rewound so that the read below returns its first point.
	    if( pt_array.object_type == OBJ_LIST)
		( ( WelvirioList) pt_array).current_index = ( ( WelvirioList) pt_array).start;
	    else
		( ( WelvirioDynArray) pt_array).current_index = -1;

	    WelvirioObject first_pt = (WelvirioObject) ( ( pt_array.object_type != OBJ_LIST) ?
		    ( ( WelvirioDynArray) pt_array).array[++( ( WelvirioDynArray)pt_array).current_index] :
		    ( (WelvirioList) pt_array).lsGetElemSetNext() );

	    // saved_point keeps the first point's value so it can be written back as soon as
	    // CreateMatrix has read the point. center and saved_point both go back to the point cache.
	    WelvirioPoint saved_point = WelvirioUtil.NewPointCopy( ( (WelvirioGDataValue ) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value );
	    ( (WelvirioGDataValue ) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.CopyFrom( center );
	    if( center != null) {
		WelvirioUtil.FreeCacheObject( center, CACHE_POINT );
		center = null;
	    }

			//The translation matrix uses the first point temporarily
			//set to the translation vector.

	    WelvirioObject translate_matrix = WelvirioMatrix.CreateMatrix( MATRIX_TRANSLATE, null,
						   first_pt, null );

	    ( ( WelvirioGDataValue ) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.CopyFrom( saved_point );

	    if( saved_point != null ) {
		WelvirioUtil.FreeCacheObject( saved_point, CACHE_POINT );
		saved_point = null;
	    }

	    // The previous matrix goes back to the cache only after the new translation exists, so
	    // nothing reads a freed matrix.
	    if( ( this.matrix != null) ) {
		WelvirioUtil.FreeCacheObject( this.matrix, CACHE_MATRIX );
		this.matrix=null;
	    }

	    if( translate_only ) {
		this.matrix = translate_matrix;
		break;
	    }
			
	    // The rotation is built from the stopping segment's end points and the anchor. After
	    // concatenation, both part matrices go back to the cache, and only the combined matrix is
	    // kept.
	    WelvirioObject rotate_matrix = WelvirioMatrix.GetRotationMatrix( point1, point2, anchor_attr, PATH_ROTATION_MODE );
	    
	    this.matrix = WelvirioMatrix.CreateMatrix( MATRIX_CONCATENATE, rotate_matrix, translate_matrix, null );

	    if( translate_matrix != null ) {
		WelvirioUtil.FreeCacheObject( translate_matrix, CACHE_MATRIX );
		translate_matrix = null;
	    }

	    if( rotate_matrix != null ) {
		WelvirioUtil.FreeCacheObject( rotate_matrix, CACHE_MATRIX );
		rotate_matrix = null;
	    }
	    }
	    break;

				case LIST_XF:
				case THRESHOLD_XF:
				case SLIST_XF:
	    {
	    // Only a geometry list value yields a matrix: the chosen element becomes a translation.
	    // For double and string values setup stops here, and xfTransformDData or xfTransformSData
	    // read the value later.
	    WelvirioObject list_elem = this.GetCurrListObject();
	    if( list_elem == null || 
		( list_elem.object_type != OBJ_DATA_VALUE && list_elem.object_type != OBJ_DATA_POINT) ) {
		WelvirioGlobal.ErrorHandler( "Invalid list element.", 0, null);
		break;
	    }

	    if( ( ( list_elem is WelvirioDataPoint ) ? ( (WelvirioDataPoint)list_elem).type :
		  ((WelvirioDataValue)list_elem).type) != G_DATA )
		break;
	    
	    if( ( this.matrix != null) ) {
			WelvirioUtil.FreeCacheObject( this.matrix, CACHE_MATRIX );
			this.matrix=null;
		}

	    this.matrix = WelvirioMatrix.CreateMatrix( MATRIX_TRANSLATE, null,
						   list_elem, null );
	    }
	    break;

				case CONCATENATE_XF:
				case LINK_XF:
		{
			// The first switch already sent this message to obj1 and obj2, so the child matrices
			// read here are current. A missing child passes a null matrix, and a link combines its
			// parts as a plain concatenation.
			WelvirioObject matrix1 = this.obj1;
			WelvirioObject matrix2 = this.obj2;
			if( matrix1 != null )
				matrix1 = ( ( WelvirioXform)matrix1).matrix;
			if( matrix2 != null )
				matrix2 = ( ( WelvirioXform)matrix2).matrix;

			if( ( this.matrix != null) ) {
				WelvirioUtil.FreeCacheObject( this.matrix, CACHE_MATRIX );
				this.matrix=null;
			}
			this.matrix = WelvirioMatrix.CreateMatrix( 
				( xf_type == LINK_XF) ? MATRIX_CONCATENATE : xf_type, 
				matrix1, matrix2, null );
		}
		break;

				case TRANSFER_XF:
	    {
	    WelvirioObject source_cs = ( (WelvirioDataPoint) this.obj1).data_obj;
	    WelvirioObject target_cs = ( (WelvirioDataPoint) this.obj2).data_obj;

	    // A non-zero obj3 copies the source's raw value, and zero copies its transformed xf_value.
	    // Either way the target's raw value is set, matching the kind of the source.
	    if( ( int ) ( (WelvirioDDataValue) ((WelvirioDataPoint) this.obj3).data_obj).xf_value != 0 ) {
		switch( ( (WelvirioDataValue) source_cs).type ) {
				case D_DATA:
		    ( (WelvirioDDataValue) target_cs ).value = 
			( (WelvirioDDataValue) source_cs ).value;
		    break;

				case S_DATA:
		    ( (WelvirioSDataValue) target_cs ).value = 
			( (WelvirioSDataValue) source_cs ).value;
		    break;

				case G_DATA:
		    ( (WelvirioGDataValue) target_cs ).value.CopyFrom( 
			 ( (WelvirioGDataValue) source_cs ).value );
		    break;

				default:
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
		    break;
		}
	    }
	    else {
		switch( ( (WelvirioDataValue) source_cs).type ) {
				case D_DATA:
		    ( (WelvirioDDataValue) target_cs ).value = 
			( (WelvirioDDataValue) source_cs ).xf_value;
		    break;

				case S_DATA:
		    ( (WelvirioSDataValue) target_cs ).value = 
			( (WelvirioSDataValue) source_cs ).xf_value;
		    break;

				case G_DATA:
		    ( (WelvirioGDataValue) target_cs ).value.CopyFrom( 
			 ( (WelvirioGDataValue) source_cs ).xf_value );
		    break;

				default:
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
		    break;
		}
	    }

	    // The change is propagated from the target, and obj2 is set up again so its own xf_value
	    // follows the new raw value.
	    target_cs.obChangeUntilGen( null, this);

	    this.obj2.obSendMessage( msg);
	    }
	    break;

				case MOVE_XYZ_XF:
				case SCALE_X_XF:
				case SCALE_Y_XF:
				case SCALE_Z_XF:
				case SCALE_XYZ_XF:
				case ROTATE_X_XF:
				case ROTATE_Y_XF:
				case ROTATE_Z_XF:
				case SCALE_XY_XF:
				case SHEAR_X_XF:
				case SHEAR_Y_XF:
				case SHEAR_Z_XF:
				case FOUR_POINT_XF:
				case OFFSET_TRANSLATE_XF:
				case OFFSET_TRANSLATE_XFPOS_XF:
				case SCREEN_SCALE_X_XF:
				case SCREEN_SCALE_Y_XF:
				case SCREEN_SCALE_Z_XF:
	    if( ( this.matrix != null) ) {
			WelvirioUtil.FreeCacheObject( this.matrix, CACHE_MATRIX );
			this.matrix=null;
		}

	    // These types give the xform itself to CreateMatrix, which reads their slots directly.
	    this.matrix = WelvirioMatrix.CreateMatrix( xf_type, this, null, null );
	    break;

			case TIME_FORMAT_XF:
	    // The start time is set only once, at draw-init time and when obj4 (absolute flag) is
	    // non-zero, so relative times count from setup.
	    if( !a004a || ( int ) ( (WelvirioDDataPoint) this.obj4).xf_value == 0)
		break;

		//Set the start time now.
	    {
		// Seconds as a fraction: milliseconds from CurrentTimeMillis divided by 1000. The value is
		// written into obj5 and set up at once so it can be read later.
		double start_time = WelvirioCS.CurrentTimeMillis() / 1000.0;
		WelvirioObject start_time_cs = ( (WelvirioDataPoint) this.obj5).data_obj;
		( (WelvirioDDataValue) start_time_cs ).value = start_time;

		start_time_cs.obChangeUntilGen( null, this);

		WelvirioMessage.msDISetup( start_time_cs );
	    }
	    break;

			case TIMER_XF:
		// The timer is registered once, with an interval of obj3 × 1000, and zero or negative
		// values become 0; for example, 0.5 gives 500. Reset removes it and clears timer_data, so
		// a new interval takes effect on the next setup.
		if( this.timer_data == null ) {
		    int period = ( int ) ( 1000 *
					   ( (WelvirioDDataValue) ((WelvirioDataPoint) this.obj3).data_obj ).xf_value );

		    this.timer_data = WelvirioXScreen.glAddTimer( this, 
						period > 0 ? period : 0 );
		}
	    this.path_array.obSendMessage( msg );
	    break;

			// Value and string xforms keep no matrix; their results are computed on demand by the
			// xfTransform* methods.
			case LINEAR_XF:
			case FORMAT_XF:
			case STRING_FORMAT_XF:
			case DIVIDE_XF:
			case RANGE_XF:
			case MULTIPLY_XF:
			case BOOLEAN_XF:
			case STRING_CONCAT_XF:
			case GIS_XF:
			case RANGE_CHECK_XF:
			case ALARM_1_XF:
			case ALARM_2_XF:
			case ALARM_3_XF:
			case RANGE_INPUT_XF:
			case VALUE_XF:
			case WEIGHTED_SUM_XF:
	    break;

			default:
	    // The remaining types give their type code and first three slots to CreateMatrix, relying
	    // on the shared type codes.
	    if( ( this.matrix != null) ) {
			WelvirioUtil.FreeCacheObject( this.matrix, CACHE_MATRIX );
			this.matrix=null;
		}

	    this.matrix = WelvirioMatrix.CreateMatrix( xf_type, this.obj1, this.obj2, this.obj3 );
	    break;
	}

	return 1;
    }

		/// <summary>
		/// Returns the point array underlying a drawing object and follows an edge to the object it
		/// draws. Objects that are not set up are refused, except polygons.
		/// </summary>
		private WelvirioObject GOobGetPathArray( WelvirioObject object_cs ) {
			if(object_cs == null ) {
				WelvirioGlobal.ErrorHandler( "Null path object.", 0, null);
				return null;
			}

			if(!object_cs.is_setup && object_cs.object_type != OBJ_POLYGON) {
				WelvirioGlobal.ErrorHandler( "Geometry object of the path xform is not in the drawing.", 2,
							null );
				return null;
			}
		
			switch( object_cs.object_type ) {
		case OBJ_POLYGON:
			return( (WelvirioPolygon) object_cs ).pt_array;	
		case OBJ_ARC:
			return( (WelvirioPolygon) ((WelvirioArc) object_cs ).polygon_obj ).pt_array;
		case OBJ_ROUNDED:
			return( (WelvirioPolygon) ((WelvirioRounded) object_cs ).polygon_obj ).pt_array;
		case OBJ_SPLINE:
			return( (WelvirioPolygon) ((WelvirioSpline) object_cs ).polygon_obj ).pt_array;
		case OBJ_EDGE:
			return GOobGetPathArray( ( (WelvirioEdge) object_cs ).drawn_obj );
		default:
			WelvirioGlobal.ErrorHandler( "Invalid type of the path object.", 0, null );
			break;
		}

		return null;
    }
    
		/// <summary>
		/// Returns the first point object without any setup check: element 0 of an array, the node
		/// after start in a list, or first_point_obj for arcs, rounded shapes and splines. Unknown
		/// kinds and null give null.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal static WelvirioObject GOobGetFirstPathPoint( WelvirioObject object_cs ) {
			if( object_cs == null )
				return null;
			switch( object_cs.object_type ) {
		case OBJ_POLYGON:
			return (WelvirioObject) ( (WelvirioDynArray) ( (WelvirioPolygon) object_cs ).pt_array ).array[0];
		case OBJ_ARRAY:
			return (WelvirioObject) ( ( WelvirioDynArray ) object_cs ).array[0];
		case OBJ_LIST:
			return (WelvirioObject) ( (WelvirioList) object_cs ).start.next.data;
		case OBJ_ARC:
			return ( ( WelvirioArc ) object_cs ).first_point_obj;
		case OBJ_ROUNDED:
			return ( ( WelvirioRounded ) object_cs ).first_point_obj;
		case OBJ_SPLINE:
			return ( ( WelvirioSpline ) object_cs ).first_point_obj;
		case OBJ_EDGE:
			return GOobGetFirstPathPoint( ( ( WelvirioEdge ) object_cs ).drawn_obj );
		default:
			return null;
		}
    }

		/// <summary>
		/// Computes the offset along a path for a factor and stores it in vector. When rval is
		/// given, it receives the end points of the segment reached.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
	internal static void GetPathVector(
			WelvirioObject pt_array, int size_adjust, 
			int closed, double factor, 
			bool relative, bool adjust,
			bool discrete, bool wrap, 
			WelvirioPoint vector,
			WelvirioObjectRef rval ) {
	WelvirioObject first_pt;
	WelvirioObject obj1;
	WelvirioObject obj2 = null;
	WelvirioPoint p1, p2;
	double xdiff2, ydiff2, zdiff2;
	double total_length, len;
	double segment_length = 0;
	int i;

	// limit is the point count plus size_adjust. Fewer than two points fails, unless a discrete
	// lookup has one point. On failure vector is zeroed, an error is reported and rval is left
	// untouched.
	int limit = ( pt_array.object_type == OBJ_LIST ? 
			( (WelvirioList) pt_array).size : ( (WelvirioDynArray) pt_array).size ) + size_adjust;

	if( limit < 2 ) {
	    if( !discrete || limit < 1) {
		vector.x = 0;
		vector.y = 0;
		vector.z = 0;
		WelvirioGlobal.ErrorHandler("Incorrect path: need at least two points.", 0, null);
		return;
	    }
	}

	if( discrete ) { // the factor is an index of the point in the array
		WelvirioObject pt1_p, pt2_p;
		
		// The index truncates toward zero, so 2.9 selects point 2.
		int index = ( int ) factor;

		obj1 = (WelvirioObject) ( (WelvirioDynArray) pt_array).array[0];

		// Wrapping folds the index into range. When the path is closed, or its last point equals
		// its first, the repeated end point is not counted. Example: 5 points with last equal to
		// first give a step of 4, so index 6 becomes 2 and index -1 becomes 3.
		if( wrap ) {

		    bool closed_p;

		    if( closed == 0 ) {
			obj2 = (WelvirioObject) ( (WelvirioDynArray) pt_array).array[( (WelvirioDynArray) pt_array).size - 1];
			pt1_p = ( ( WelvirioDataPoint ) obj1).data_obj;
			pt2_p = ( ( WelvirioDataPoint ) obj2).data_obj;
			
			if( pt1_p == pt2_p) {
			    closed_p = true;
			}
			else {
			    WelvirioPoint val1 = ((WelvirioGDataValue) pt1_p).value;
			    WelvirioPoint val2 = ((WelvirioGDataValue) pt2_p).value; 

			    closed_p = val1.x == val2.x && val1.y == val2.y && val1.z == val2.z;
			}
		    }
		    else
				closed_p = true;

			int limit2 = ( closed_p && limit > 1 ) ? limit - 1 : limit;

			while( index > limit - 1)
			    index -= limit2;

			while( index < 0)
			    index += limit2;
		}

		// After any wrapping, the index is clamped to the range 0 to limit - 1.
		if( index <= 0 )
		    index = 0;
		else if( index > limit - 1 )
		    index = limit - 1;

		obj2 = (WelvirioObject) ( (WelvirioDynArray) pt_array).array[index];
			
		first_pt = obj1;

		p1 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj1).data_obj ).xf_value;
		p2 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj2).data_obj ).xf_value;
		// The offset runs from point 0 to the selected point.
		vector.x = p2.x - p1.x;
		vector.y = p2.y - p1.y;
		vector.z = p2.z - p1.z;

		// For index 0 the second point is reported as the segment end, so that the rotation still
		// has a segment to work with.
		if( index == 0 && limit > 1) {
		    obj2 = (WelvirioObject) ( (WelvirioDynArray) pt_array).array[1];
		}
	}
	else {
		// Wrapping keeps the fractional part: 1.25 becomes 0.25, -0.25 becomes 0.75, and exactly 1
		// is kept.
		if( wrap ) {
		    if( factor > 1)
			factor = factor - (int) factor;
		    else if( factor < 0)
			factor = factor + ( 1 - (int) factor );
		}

		if( factor <= 0 )
		    factor = 0;
		else if( factor > 1 )
		    factor = 1;

		//Optimization for the most common case: segment of 2
		if( limit == 2) {
		    // With two points the offset is the segment scaled by the factor. Example: (0, 0) to
		    // (10, 4) at factor 0.5 gives (5, 2).
		    if( pt_array.object_type == OBJ_LIST) {
				( (WelvirioList) pt_array).current_index = ( (WelvirioList) pt_array).start;
		    }
		    else {
				( (WelvirioDynArray) pt_array).current_index = -1;
		    }

		    obj1 = (WelvirioObject) ( ( pt_array.object_type != OBJ_LIST ) ?
	    				( (WelvirioDynArray) pt_array).array[ ++( (WelvirioDynArray) pt_array).current_index] :
						( (WelvirioList) pt_array).lsGetElemSetNext() );

		    obj2 = (WelvirioObject) ( ( pt_array.object_type != OBJ_LIST ) ?
					 ( (WelvirioDynArray) pt_array).array[ ++( (WelvirioDynArray) pt_array).current_index] :
					 ( (WelvirioList) pt_array).lsGetElemSetNext() );

		    p1 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj1).data_obj ).xf_value;
		    p2 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj2).data_obj ).xf_value;

		    xdiff2 = p2.x - p1.x;
		    ydiff2 = p2.y - p1.y;
		    zdiff2 = p2.z - p1.z;

		    first_pt = obj1;
			
		    vector.x = xdiff2 * factor;
		    vector.y = ydiff2 * factor;
		    vector.z = zdiff2 * factor;
		}
		else {
		    // The first pass sums segment lengths. For a closed path, one extra step adds the
		    // segment from the last point back to point 0.
		    total_length = 0;

		    if( pt_array.object_type == OBJ_LIST) {
				( (WelvirioList) pt_array).current_index = ( (WelvirioList) pt_array).start;
		    }
		    else {
				( (WelvirioDynArray) pt_array).current_index = -1;
		    }

		    obj1 = (WelvirioObject) ( ( pt_array.object_type != OBJ_LIST ) ?
	    				( (WelvirioDynArray) pt_array).array[ ++( (WelvirioDynArray) pt_array).current_index] :
						( (WelvirioList) pt_array).lsGetElemSetNext() );
		    first_pt = obj1;

		    for( i=1; i<limit + closed; i++ ) {

				if( closed != 0 && i == limit + closed - 1) {
				    obj2 = (WelvirioObject) ( (WelvirioDynArray) pt_array).array[0];
				}
				else {
				    obj2 = (WelvirioObject) ( ( (WelvirioDynArray) pt_array).array[ ++( (WelvirioDynArray) pt_array).current_index]);
				}

				p1 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj1).data_obj ).xf_value;
				p2 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj2).data_obj ).xf_value;
				    
				xdiff2 = p2.x - p1.x;
				ydiff2 = p2.y - p1.y;
				zdiff2 = p2.z - p1.z;

				total_length += System.Math.Sqrt( xdiff2 * xdiff2 + ydiff2 * ydiff2 + 
												zdiff2 * zdiff2 );
				obj1 = obj2;
		    }
				    
		    // A path whose points all coincide gives a zero offset.
		    if( total_length == 0.0) {
				vector.x = 0;
				vector.y = 0;
				vector.z = 0;
		    }
		    else {
				// The second pass walks segments with lengths as fractions of the total. It stops
				// at the segment where the running sum reaches the factor, or at the last segment.
				len = 0;
				
				if( pt_array.object_type == OBJ_LIST) {
			    ( (WelvirioList) pt_array).current_index = ( (WelvirioList) pt_array).start;
				}
				else {
				    ( (WelvirioDynArray) pt_array ).current_index = -1;
				}

				obj1 = (WelvirioObject) ( ( pt_array.object_type != OBJ_LIST ) ?
	    				( (WelvirioDynArray) pt_array).array[ ++( (WelvirioDynArray) pt_array).current_index] :
						( (WelvirioList) pt_array).lsGetElemSetNext() );

				for( i=1; i<limit + closed; i++ ) {

					if( closed != 0 && i == limit + closed - 1) {
				    	obj2 = (WelvirioObject)( (WelvirioDynArray) pt_array).array[0];
					}
					else {
					    obj2 = (WelvirioObject) ((WelvirioDynArray) pt_array).array[ ++( (WelvirioDynArray) pt_array).current_index];
					}

					p1 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj1).data_obj ).xf_value;
					p2 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj2).data_obj ).xf_value;

					xdiff2 = p2.x - p1.x;
					ydiff2 = p2.y - p1.y;
					zdiff2 = p2.z - p1.z;

					//Relative length of the segment.
					segment_length = System.Math.Sqrt( xdiff2 * xdiff2 + ydiff2 * ydiff2 + 
													 zdiff2 * zdiff2 ) / total_length;

					// Example: points (0, 0), (10, 0), (10, 10) give total 20 and fractions 0.5
					// and 0.5. At factor 0.75 the first segment reaches only 0.5, so the walk
					// stops on the second with len = 0.5.
					if( len + segment_length >= factor || i == limit + closed - 1)
					    break;

					len += segment_length;
					obj1 = obj2;
				}

				p1 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj1).data_obj ).xf_value;
				p2 = ( ( WelvirioGDataValue) ( (WelvirioDataPoint) obj2).data_obj ).xf_value;
				    
				// With adjust set and the factor exactly 0.5, the stopping segment's midpoint is
				// used instead of the length-based position.
				if( factor == 0.5 && adjust != false )
				{
				    xdiff2 = ( p2.x - p1.x ) / 2;
				    ydiff2 = ( p2.y - p1.y ) / 2;
				    zdiff2 = ( p2.z - p1.z ) / 2;

				    vector.x = p1.x + xdiff2;
				    vector.y = p1.y + ydiff2;
				    vector.z = p1.z + zdiff2;
				}
				else if( len + segment_length <= factor ) {
				    // At a segment end or at factor 0 an end point is used as is, which avoids the
				    // division.
				    vector.x = p2.x;
				    vector.y = p2.y;
				    vector.z = p2.z;
				}
				else if( factor <= 0 ) {
				    vector.x = p1.x;
				    vector.y = p1.y;
				    vector.z = p1.z;
				}
				else
					{
				    // The position is interpolated within the segment: in the example, (0.75 −
				    // 0.5) / 0.5 = 0.5 of the way from (10, 0) to (10, 10) gives (10, 5).
				    xdiff2 = ( p2.x - p1.x ) * ( factor - len ) / segment_length;
				    ydiff2 = ( p2.y - p1.y ) * ( factor - len ) / segment_length;
				    zdiff2 = ( p2.z - p1.z ) * ( factor - len ) / segment_length;

				    vector.x = p1.x + xdiff2;
				    vector.y = p1.y + ydiff2;
				    vector.z = p1.z + zdiff2;
				}
				
				// Subtracting the first point makes every branch return an offset from the path's
				// first point.
				vector.x -= ( ( WelvirioGDataValue) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.x;
				vector.y -= ( ( WelvirioGDataValue) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.y;
				vector.z -= ( ( WelvirioGDataValue) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.z;
		    }
		}
	}

	// Relative mode adds the first point back, giving the path position. Example: first point (2,
	// 3) plus offset (10, 5) gives (12, 8), from which xfDISetup subtracts the anchor.
	if( relative ) {
	    vector.x += ( ( WelvirioGDataValue) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.x;
	    vector.y += ( ( WelvirioGDataValue) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.y;
	    vector.z += ( ( WelvirioGDataValue) ( (WelvirioDataPoint) first_pt).data_obj ).xf_value.z;
	}

	// The segment end points go out through rval for the rotation step in xfDISetup.
	if( rval != null ) {
		rval.ptr = obj1;
		rval.ptr2 = obj2;
	}
    }
		
		[System.Diagnostics.DebuggerHidden]
    internal static void obScreenToWorld( WelvirioObject object_cs,
					  WelvirioPoint point1, WelvirioPoint point2 )
    {
        // The object's xform field is a vector whose element 1 holds the view xform, and that
        // xform's matrix maps point1 into point2. A null at any step ends in an error report with
        // point2 untouched.
        WelvirioObject view_matrix = ( (WelvirioXformed) object_cs ).xform;

	if( view_matrix != null) {
	    view_matrix = (WelvirioObject) ((WelvirioVector) view_matrix).array[1];
	    if( view_matrix != null ) {
	        view_matrix = ( (WelvirioXform) view_matrix).matrix;
		if( view_matrix != null) {
		    ( (WelvirioMatrix) view_matrix).mtTransformGPoint( point1, point2);
		    return;
		}
	    }
	}

	WelvirioGlobal.ErrorHandler("ScreenToWord: NULL xform.",0,null);
    }

//
// Update constraint points in a composite object.
//
    private int xfTraverseCP( WelvirioMessage msg )
    {
	// Only geometry xforms take part in control-point messages. display_update is set for the nested sends
	// and restored afterward.
	if( role != ROLE_GEOMETRY )
	    return 1;

	bool prev_done = ((WelvirioCreateCPSelectionMessage)msg).display_update;
	((WelvirioCreateCPSelectionMessage)msg).display_update = true;

	 switch( type ) {
	    // A path over a drawing object takes no part. For an array or list, the anchor gets the
	    // message first, then the points.
	    case PATH_XF:
		if( obj1.object_type != OBJ_ARRAY && obj1.object_type != OBJ_LIST ) 
			break;

		obj4.obSendMessage( msg );
		obj1.obSendMessage( msg );
		break;

	    case SCALE_XF:
	    case SCALE_X_XF:
	    case SCALE_Y_XF:
	    case SCALE_Z_XF:
	    case SCALE_XYZ_XF:
	    case ROTATE_X_XF:
	    case ROTATE_Y_XF:
	    case ROTATE_Z_XF:
	    case SIMPLE_SCALE_XF:
	    case SCALE_XY_XF:
	    case SHEAR_X_XF:
	    case SHEAR_Y_XF:
	    case SHEAR_Z_XF:
	    case SCREEN_SCALE_X_XF:
	    case SCREEN_SCALE_Y_XF:
	    case SCREEN_SCALE_Z_XF:
		obj1.obSendMessage( msg );
		break;

	    case OFFSET_TRANSLATE_XF:
	    case OFFSET_TRANSLATE_XFPOS_XF:
		// In exact 2-D pick mode an offset xform sets pick_contained_viewport and sends nothing. A
		// concatenation seen later then stops its walk.
		if( ( ( WelvirioCreateCPSelectionMessage) msg).exact_2d_pick_mode == true) {
		    ( ( WelvirioCreateCPSelectionMessage) msg).pick_contained_viewport = true;
		    break;
		}

		obj1.obSendMessage( msg );
		break;

	    // Both points are editable, so both get the message.
	    case TRANSLATE_XF:
	    case ROTATE_XY_XF:
		obj1.obSendMessage( msg );
		obj2.obSendMessage( msg );
		break;

	    case CONCATENATE_XF:
	    case LINK_XF:
		// For a concatenation the second xform is visited first, and the walk stops once pick_contained_viewport is
		// set by an offset xform, so points before an offset translate are not edited.
		if( type == CONCATENATE_XF && ( ( WelvirioCreateCPSelectionMessage) msg).exact_2d_pick_mode == true) {
		    if( ( ( WelvirioCreateCPSelectionMessage) msg).pick_contained_viewport == false && obj2 != null)
			obj2.obSendMessage( msg);
		    
		    if( ( ( WelvirioCreateCPSelectionMessage) msg).pick_contained_viewport == false && obj1 != null)
			obj1.obSendMessage( msg);
		}
		else {
		    if( obj1 != null)
			obj1.obSendMessage( msg);
			
		    if( obj2 != null)
			obj2.obSendMessage( msg);
		}

		break;

	    // The four geometry slots get the message in slot order; obj3, the factor, is skipped.
	    case FOUR_POINT_XF:
		obj1.obSendMessage( msg );
		obj2.obSendMessage( msg);
		obj4.obSendMessage( msg );
		obj5.obSendMessage( msg );
		break;
	}

	((WelvirioCreateCPSelectionMessage)msg).display_update = prev_done;

	// display_update is put back to its value before this call, so the caller's setting survives.
	return 1;
    }

    private int xfChange( WelvirioMessage msg )
    {
	WelvirioObject attr;

	switch( this.type ) {
	// Changing the interval slot obj3 clears hi_valid for the xform.
	case TIMER_XF:
	    attr = ( (WelvirioBaseChangeMessage) msg).selected_object;
	    if( attr == this.obj3)
		hi_valid = false;
	    break;

	case FORMAT_XF:
	    attr = ( (WelvirioBaseChangeMessage) msg).selected_object;
	    // Set defaults only if the format mode changed.
	    if( attr == this.obj3)
		xfSetDefaultFormats( true, true);
	    break;
	}

	return 0;
    }

		[System.Diagnostics.DebuggerHidden]
		internal void xfSetDefaultFormats( bool call_ob_change, bool update_dialogs ) {
		WelvirioObject fstr_cs = ( (WelvirioDataPoint) obj1 ).data_obj;
			
		// Mode 1 gives "%d" and any other mode gives "%.2f", overwriting the current format in
		// obj1. With call_ob_change set, the change to the string is broadcast.
		string fstr = (int) ( (WelvirioDDataValue) ((WelvirioDataPoint) obj3 ).data_obj ).value == INTEGER_FORMAT ? 
			"%d" : "%.2f";

		( (WelvirioSDataValue) fstr_cs ).value = fstr;

		if( call_ob_change)
		    WelvirioMessage.msChange( fstr_cs );
    }

    /// <summary>
    /// Picks one element of obj1's value array according to type.
    /// </summary>
    private WelvirioObject GetCurrListObject()
    {
	WelvirioObject vector, val_cs, points;
	double vector_element, element_val;
	string vector_element_str, element_val_str;
	int i = 0;
	int size;

	vector = this.obj1;
	int vector_size = ((WelvirioDynArray)vector).size;

	switch( this.type ) {
	case LIST_XF:
	    // LIST_XF uses obj2's value truncated to an int as the index; for example, 1.7 selects
	    // element 1.
	    i = ( int ) ( (WelvirioDDataValue ) ( (WelvirioDataPoint) this.obj2 ).data_obj ).xf_value;
	    break;

	case SLIST_XF:
	    points = this.obj2;
	    vector_element_str = ( (WelvirioSDataValue) ( (WelvirioDataPoint) this.obj3 ).data_obj ).xf_value;

	    size = ( (WelvirioDynArray) points).size;
	    // At most vector_size - 1 keys are compared, and the loop ends with i equal to size when
	    // nothing matches. With the right sizes that selects the value after the last key, for
	    // example the third value of three for two unmatched keys.
	    if( size > vector_size - 1 )
		size = vector_size - 1;

	    for( i = 0; i<size; i++ ) {
		val_cs = (WelvirioObject) ( (WelvirioDynArray)points).array[i];
		element_val_str = ( (WelvirioSDataValue) ( (WelvirioDataPoint) val_cs).data_obj ).xf_value;

		// Keys match by ordinal comparison, and a null lookup string matches only a null key.
		if( ( ( vector_element_str == null) && ( element_val_str == null) ) || 
		    ( ( vector_element_str != null) && vector_element_str.Equals( element_val_str, StringComparison.Ordinal) ) )
		    break;
	    }
	    break;

	case THRESHOLD_XF:
	    points = this.obj2;
	    vector_element = ( (WelvirioDDataValue) ( (WelvirioDataPoint)this.obj3 ).data_obj ).xf_value;
	    // Example: thresholds [10, 20] over values [A, B, C]. With the trend flag clear, input 15
	    // gives B and 25 gives C. With it set, input 10 gives A, because equality counts as
	    // reaching the threshold.
	    bool up_trend = ( ( int ) ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj4 ).data_obj ).xf_value != 0 );

	    size = ( (WelvirioDynArray) points).size;
	    if( size > vector_size - 1 ) 
		size = vector_size - 1;

	    for( i = 0; i<size; i++) {
		val_cs = (WelvirioObject) ( (WelvirioDynArray) points).array[i];
		element_val = ( (WelvirioDDataValue) ( (WelvirioDataPoint) val_cs ).data_obj ).xf_value;

		if( up_trend ) {
		    if( vector_element <= element_val )
			break;
		}
		else {
		    if( vector_element < element_val)
			break;
		}
	    }
	    break;

	default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
	    break;
	}

	switch( vector.object_type ) {
	case OBJ_ARRAY:
	    // Out-of-range indexes are clamped: -3 becomes 0, and 7 in a three-value array becomes 2.
	    // An empty array gives null after an error report.
	    if( i < 0 ) i = 0;

	    if( i >= ( (WelvirioDynArray) vector).size)
		i = ( ( WelvirioDynArray) vector).size - 1;

	    if( i < 0) {
		WelvirioGlobal.ErrorHandler( "Empty transformation list.", 2, null);
		return null;
	    }

	    return (WelvirioObject) ( (WelvirioDynArray) vector).array[i];

	case OBJ_LIST:
	    WelvirioGlobal.ErrorHandler( "Not implemented yet: list array for LIST, SLIST and THRESHOLD xforms",
				    0, null );
	    return null;

	default:
		    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	    return null;
	}
    }

		[System.Diagnostics.DebuggerHidden]
    internal void xfTransformSData( WelvirioObject object_cs )
    {
	// Computes the string result for string-valued types and writes it into object_cs's xf_value.
	string text = null;
	string form_str;
	    
	switch( this.type ) {
	case FORMAT_XF:
	    {
	    double value = ( ( WelvirioDDataValue) ( (WelvirioDataPoint)this.obj2).data_obj).xf_value;

	    form_str = ( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj1).data_obj).xf_value;
	    int mode = ( int ) ( ( WelvirioDDataValue ) ( (WelvirioDataPoint) this.obj3 ).data_obj).value;

	    // Integer mode passes the value truncated to an int, so a "%d" format receives an integer;
	    // 3.7 prints as 3.
	    if( mode == INTEGER_FORMAT )
		text = WelvirioUtil.printf( form_str, ( int ) value );
	    else
		text = WelvirioUtil.printf( form_str, value );
	    }
	    break;

	case STRING_FORMAT_XF:
	    form_str = ( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj1).data_obj).xf_value;

	    text = WelvirioUtil.printf( form_str, (object) ( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj2).data_obj).xf_value );
	    break;

	case STRING_CONCAT_XF:
	    // The five parts are joined in slot order, and in C# a null part adds nothing.
	    text = 
		( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj1 ).data_obj ).xf_value +
		( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj2 ).data_obj ).xf_value + 
		( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj3 ).data_obj ).xf_value +
		( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj4 ).data_obj ).xf_value +
		( ( WelvirioSDataValue ) ( (WelvirioDataPoint) this.obj5 ).data_obj ).xf_value;
	    break;

	case LIST_XF:
	case THRESHOLD_XF:
	case SLIST_XF:
	    WelvirioObject val_cs = this.GetCurrListObject();

	    if( val_cs != null) {
		text = ( (WelvirioSDataValue) ( (WelvirioDataPoint) val_cs).data_obj ).xf_value;
		break;
	    }

	    // With no list element, the target's own raw value is used as the result.
	    if( object_cs.object_type == OBJ_DATA_VALUE)
		text = ( (WelvirioSDataValue) object_cs).value;
	    else
		text = ( (WelvirioSDataValue) ( (WelvirioDataPoint) object_cs).data_obj ).value;
	    break;

	case TRANSFER_XF:
	    text = ( (WelvirioSDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj ).xf_value;
	    break;

	case TIME_FORMAT_XF:
	    {
	    WelvirioObject format_cs = ( (WelvirioDataPoint) obj1 ).data_obj;
	    WelvirioObject time_type_cs = ( (WelvirioDataPoint) obj2 ).data_obj;
	    WelvirioObject time_cs = ( (WelvirioDataPoint) obj3 ).data_obj;
	    WelvirioObject absolute_cs = ( (WelvirioDataPoint) obj4 ).data_obj;

	    // A negative time is replaced with the current time in seconds.
	    string time_type = ( (WelvirioSDataValue) time_type_cs ).xf_value;
	    double time = ( (WelvirioDDataValue) time_cs ).xf_value;
	    if( time < 0 )
		time = WelvirioCS.CurrentTimeMillis() / 1000.0;

	    // absolute is true when obj4 is zero. A non-zero obj4 subtracts the start time stored at
	    // draw-init: started at 1000 s and now at 1090 s gives 90 s.
	    bool absolute = ( int ) ( (WelvirioDDataValue) absolute_cs ).xf_value == 0;
	    if( !absolute ) {
		WelvirioObject start_time_cs = ( (WelvirioDataPoint) obj5 ).data_obj;
		time -= ( (WelvirioDDataValue) start_time_cs ).xf_value;
	    }

	    // The converted format is computed once and cached in path_array. Reset clears it, so a
	    // changed format is converted again after the next reset.
	    if( path_array == null ) {
		form_str = ( (WelvirioSDataValue) format_cs ).xf_value;
		form_str = WelvirioAxis.ConvertTimeFormat( form_str );
		path_array = new WelvirioSDataValue( form_str );
	    }

	    text = WelvirioAxis.GetTimeLabel( time, null, ( (WelvirioSDataValue) path_array ).value, time_type, absolute );
	    }
	    break;

	case VALUE_XF:
	    text = ( (WelvirioSDataValue) ( (WelvirioDataPoint) this.obj1 ).data_obj ).xf_value;
	    break;

	default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
	    return;
	}

	// A null result becomes an empty string, and it is written to the transformed value of the
	// data point or value.
	if( text == null)
	    text = "";

	if( object_cs.object_type == OBJ_DATA_POINT)
	    ( (WelvirioSDataPoint) object_cs).xf_value = text;
	else
	    ( (WelvirioSDataValue) object_cs).xf_value = text;
    }
    
		/// <summary>
		/// Computes the double result for value types and writes it into object_cs's xf_value. Many
		/// branches read the input as the point's transformed value or the bare value's raw value.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal void xfTransformDData( WelvirioObject object_cs )
    {
	double dvalue, input;
	double scale, offset, factor, divisor;
	    
	switch( this.type ) {
	case LINEAR_XF:
	    scale = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj1 ).data_obj).xf_value;
	    offset = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj).xf_value;

	    if( object_cs.object_type == OBJ_DATA_POINT)
		input = ( (WelvirioDDataValue) ( (WelvirioDataPoint) object_cs ).data_obj ).xf_value;
	    else
		input = ( (WelvirioDDataValue) object_cs).value;

	    // Example: scale 2, offset 1 and input 3 give 7.
	    dvalue = scale * input + offset;
	    break;
	    
	case MULTIPLY_XF:
	    offset = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj1 ).data_obj).xf_value;
	    scale = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj).xf_value;
	    factor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj3 ).data_obj).xf_value;
	    divisor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj4 ).data_obj).xf_value;

	    if( object_cs.object_type == OBJ_DATA_POINT)
		input = ( (WelvirioDDataValue) ( (WelvirioDataPoint) object_cs ).data_obj ).xf_value;
	    else
		input = ( (WelvirioDDataValue)  object_cs).value;

	    // Example: input 4, offset 1, scale 2, factor 3 and divisor 2 give 4 × 7 / 2 = 14. A zero
	    // divisor gives 0 without an error report.
	    if( divisor != 0)
		dvalue = input * ( offset + scale * factor ) / divisor;
	    else
		dvalue = 0;
	    break;

	case WEIGHTED_SUM_XF:
	    {
	    // The result depends only on the slots: scale1 × (value1 × weight1 + value2 × weight2) /
	    // divisor. A zero divisor gives 0.
	    double scale1 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj1 ).data_obj).xf_value;
	    double value1 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj).xf_value;
	    double weight1 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj3 ).data_obj).xf_value;
	    double value2 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj4 ).data_obj).xf_value;
	    double weight2 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj5 ).data_obj).xf_value;
	    divisor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj6 ).data_obj).xf_value;
				
	    if( divisor == 0.0)
		dvalue = 0.0;
	    else
		dvalue = scale1 * ( value1 * weight1 + value2 * weight2 ) / divisor;
	    }
	    break;

	case RANGE_XF:
	case RANGE_INPUT_XF:
	    {
	    // RANGE_XF maps the target's own value; RANGE_INPUT_XF maps obj6 instead.
	    if( this.type == RANGE_XF ) {
		if( object_cs.object_type == OBJ_DATA_POINT)
		    input = ( (WelvirioDDataValue) ( (WelvirioDataPoint) object_cs ).data_obj ).xf_value;
		else
		    input = ( (WelvirioDDataValue) object_cs).value;
	    }
	    else
		input = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj6 ).data_obj ).xf_value;

	    double in_min = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj1 ).data_obj ).xf_value;
	    double in_max = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj ).xf_value;
	    double out_min = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj3 ).data_obj ).xf_value;
	    double out_max = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj4 ).data_obj ).xf_value;

	    // Example: input range 0–100 and output range 0–10 map 25 to 2.5. An empty input range
	    // maps every input to out_min.
	    double ratio = in_max - in_min != 0 ? ( input - in_min ) / ( in_max - in_min ) : 0;
	    dvalue = out_min + ( out_max - out_min ) * ratio;

	    // With the clamp flag set, the result is held inside the output range, whichever of
	    // out_min and out_max is larger; 120 then becomes 10.
	    if( ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj5 ).data_obj ).xf_value != 0 ) {
		if( out_max > out_min ) {
		    if( dvalue <= out_min )
			dvalue = out_min;
		    else if( dvalue > out_max )
			dvalue = out_max;
		}
		else {
		    if( dvalue <= out_max )
			dvalue = out_max;
		    else if( dvalue > out_min )
			dvalue = out_min;
		}
	    }
	    }
	    break;

	case RANGE_CHECK_XF:
	    {
	    double high_high = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj1 ).data_obj ).xf_value;
	    double high = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj ).xf_value;
	    double low = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj3 ).data_obj ).xf_value;
	    double low_low = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj4 ).data_obj ).xf_value;
	    input = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj5 ).data_obj ).xf_value;
	    bool inclusive = ( int ) ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj6 ).data_obj ).xf_value != 0;

	    // Gives 2 outside the outer band, 1 outside the inner band and 0 otherwise. The outer band
	    // is checked only when high-high or low-low is non-zero. Example with limits 90, 80, 20,
	    // 10: input 95 gives 2, 85 gives 1 and 50 gives 0.
	    int level = 0;
	    if( high_high != 0 || low_low != 0 ) {
		if( inclusive && ( input >= high_high || input <= low_low ) ||
		    !inclusive && ( input > high_high || input < low_low ) )
		    level = 2;
	    }

	    if( level == 0 ) {
		if( inclusive && ( input >= high || input <= low ) ||
		    !inclusive && ( input > high || input < low ) )
		    level = 1;
	    }

	    dvalue = level;
	    }
	    break;

	case DIVIDE_XF:
	    divisor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj1 ).data_obj).xf_value;

	    if( object_cs.object_type == OBJ_DATA_POINT)
		input = ( (WelvirioDDataValue) ( (WelvirioDataPoint) object_cs ).data_obj ).xf_value;
	    else
		input = ( (WelvirioDDataValue) object_cs).value;

	    // Division by zero is reported and gives 0.
	    if( divisor != 0 )
		dvalue = input / divisor;
	    else {
		WelvirioGlobal.ErrorHandler( "Can't divide by zero.", 3, null );
		dvalue = 0;
	    }
	    break;

	case TRANSFER_XF:
	    // Returns the transfer target's transformed value, set up by xfDISetup.
	    dvalue = ( (WelvirioDDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj).xf_value;
	    break;
	    
	case VALUE_XF:
	    dvalue = ( (WelvirioDDataPoint) this.obj1 ).xf_value;
	    break;

	case LIST_XF:
	case SLIST_XF:
	case THRESHOLD_XF:
	    // With no list element, the target's raw value passes through unchanged.
	    WelvirioObject val_cs = this.GetCurrListObject();

	    if( val_cs != null)
		dvalue = ( ( WelvirioDDataPoint) val_cs).xf_value;
	    else
		dvalue = object_cs.object_type == OBJ_DATA_VALUE ? 
		    ((WelvirioDDataValue)object_cs).value :
		    ( (WelvirioDDataValue) ( (WelvirioDataPoint) object_cs ).data_obj ).value;
	    break;

	case BOOLEAN_XF:
	    {
	    // obj1 picks one of 18 fixed formulas over the three operands after conversion. Any other
	    // operation code is reported and gives false. The result is 1 for true and 0 for false.
	    int operation = ( int ) ( ( WelvirioDDataValue ) ( (WelvirioDataPoint) this.obj1 ).data_obj ).xf_value;
	    int conversion_type = ( int ) ( ( WelvirioDDataValue ) ( (WelvirioDataPoint) this.obj5 ).data_obj ).xf_value;

	    bool bvalue1 = this.GetBoolean( ( ( WelvirioDDataValue ) ( (WelvirioDataPoint) this.obj2 ).data_obj).xf_value, conversion_type);
	    bool bvalue2 = this.GetBoolean( ( ( WelvirioDDataValue ) ( (WelvirioDataPoint) this.obj3 ).data_obj).xf_value, conversion_type);
	    bool bvalue3 = this.GetBoolean( ( ( WelvirioDDataValue ) ( (WelvirioDataPoint) this.obj4 ).data_obj).xf_value, conversion_type);
	    bool bvalue;

	    switch( operation ) {
		case 0:
		    bvalue = bvalue1 || bvalue2 || bvalue3;
		    break;

		case 1:
		    bvalue = bvalue1 || bvalue2 || !bvalue3;
		    break;

		case 2:
		    bvalue = bvalue1 || !bvalue2 || !bvalue3;
		    break;

		case 3:
		    bvalue = !bvalue1 || !bvalue2 || !bvalue3;
		    break;

		case 4:
		    bvalue = ( bvalue1 || bvalue2 ) && bvalue3;
		    break;

		case 5:
		    bvalue = ( bvalue1 || bvalue2 ) && !bvalue3;
		    break;

		case 6:
		    bvalue = ( bvalue1 || !bvalue2 ) && bvalue3;
		    break;

		case 7:
		    bvalue = ( bvalue1 || !bvalue2 ) && !bvalue3;
		    break;

		case 8:
		    bvalue = bvalue1 && bvalue2 && bvalue3;
		    break;
		     
		case 9:
		    bvalue = bvalue1 && bvalue2 && !bvalue3;
		    break;

		case 10:
		    bvalue = bvalue1 && !bvalue2 && !bvalue3;
		    break;
  
		case 11:
		    bvalue = !bvalue1 && !bvalue2 && !bvalue3;
		    break;

		// In cases 12 to 15, && binds tighter than ||, so case 12 is (b1 && b2) || b3.
		case 12:
		    bvalue = bvalue1 && bvalue2 || bvalue3;
		    break;
		    
		case 13:
		    bvalue = bvalue1 && !bvalue2 || bvalue3;
		    break;

		case 14:   
		    bvalue = bvalue1 && bvalue2 || !bvalue3;
		    break;

		case 15:   
		    bvalue = bvalue1 && !bvalue2 || !bvalue3;
		    break;

		case 16:
		    bvalue = !bvalue1;
		    break;

		case 17:
		    bvalue = bvalue1;
		    break;

		default:
		    WelvirioGlobal.ErrorHandler( "Invalid BOOL xform type.", 2, null);
		    bvalue = false;
		    break;
	    }

	    if( bvalue )
		dvalue = 1;
	    else
		dvalue = 0;
	    }
	    break;

	case TIMER_XF:
		{
		double middle;
		int mode = ( int ) ( (WelvirioDDataPoint) obj1).xf_value;
		int period = ( int ) ( (WelvirioDDataPoint) obj2).xf_value;
		double start_val = ( (WelvirioDDataPoint) obj4).xf_value;
		double end_val = ( (WelvirioDDataPoint) obj5).xf_value;
		int enabled = ( int ) ( (WelvirioDDataPoint) obj6).xf_value;
		// The tick count is the raw value kept in path_array, which xfHISetup creates, so the
		// timer must be set up before this runs.
		int count = ( int ) ( (WelvirioDDataValue) ( (WelvirioDataPoint) path_array ).data_obj).value;

		// A disabled timer with a non-negative period holds start_val. A negative period keeps it
		// running and is used as its absolute value.
		if( enabled == 0 && period >= 0)
		    middle = start_val;
		else {
		    period = ( period >= 0) ? period : -period;

		    switch( mode) {
				case TIMER_TRIANGLE:
				    {
					// Triangle rises over half the period and falls over the other half. Example:
					// start 0, end 10, period 4 give 5 at count 1, 10 at count 2 and 5 at count 3.
					double period2 = period / 2.0;

					if( period2 == 0 ) {
					    WelvirioGlobal.ErrorHandler( "Invalid timer period.", 2, null);
					    middle = start_val;
					}
					else if( count < period2) {
					    middle = start_val + (end_val - start_val ) * count / period2;
					}
					else
					    middle = 2 * end_val - ( start_val + ( end_val - start_val ) * count / period2 );
				    }
					break;

				// Cosine curve from start_val at count 0 to end_val at half the period. Example:
				// start 0, end 10, period 4 give 5 at count 1.
				case TIMER_SINE:
					if( period == 0 ) {
					    WelvirioGlobal.ErrorHandler( "Invalid timer period.", 2, null);
					    middle = start_val;
					}
					else
						middle = ( start_val + end_val)/ 2 - ( end_val - start_val)/ 2 * System.Math.Cos( 2 * System.Math.PI * count / period);
					break;

				// Linear ramp reaching end_val at count period - 1. Example: period 5 with count 2
				// gives start + (end − start) × 0.5.
				default:
					if( period - 1 == 0 ) {
					    WelvirioGlobal.ErrorHandler( "Invalid timer period.", 2, null);
					    middle = start_val;
					}
					else
					    middle = start_val + (end_val - start_val) * count / ( period - 1 );
					break;
		    }
		}

	    // The curve value multiplies the target's own value, so with a target of 1 the output is
	    // the curve itself.
	    if( object_cs.object_type == OBJ_DATA_POINT)
		dvalue = ( (WelvirioDDataValue) ( (WelvirioDataPoint) object_cs ).data_obj ).xf_value * middle;
	    else
		dvalue = ( (WelvirioDDataValue) object_cs ).value * middle;
	    }
	    break; 

	default:
	    WelvirioGlobal.ErrorHandler( "Incorrect xform type for a value xform.", 0, null );
	    return;
	}

	if( object_cs.object_type == OBJ_DATA_POINT)
	    ( (WelvirioDDataPoint) object_cs).xf_value = dvalue;
	else
	    ( (WelvirioDDataValue) object_cs).xf_value = dvalue;
    }

		/// <summary>
		/// Kind 1 tests greater than 0, kind 2 greater than 0.5, and kind 3 magnitude above 0.5.
		/// Any other kind, including 0, tests non-zero; for example, -1 is false for kinds 1 and 2
		/// but true for kind 3.
		/// </summary>
		private bool GetBoolean( double dvalue, int conversion_type ) {
	switch( conversion_type ) {
	    case 1: return dvalue > 0;
	    case 2: return dvalue > 0.5;
	    case 3: return dvalue < -0.5 || dvalue > 0.5;
	    default: return dvalue != 0;
	}
    }

		/// <summary>
		/// Checks the value against the limits and reports changes to the alarm handler. object_cs
		/// must be a double data value.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
    internal void xfProcessAlarm( WelvirioObject object_cs )
    {
	double val_cs;
	byte new_state = ALARM_OFF;

	switch( this.type ) {
	case ALARM_1_XF:
	case ALARM_2_XF:
	    // A zero enable flag turns the alarm off without sending anything.
	    if( ( (WelvirioDDataPoint)obj2).xf_value == 0.0)
	    {
		this.state = ALARM_OFF;
		return;
	    }

	    // obj3 = 0 compares the raw value, and anything else compares the transformed value.
	    if( ( (WelvirioDDataPoint)obj3).xf_value == 0.0)
		val_cs = ( (WelvirioDDataValue)object_cs).value;
	    else
		val_cs = ( (WelvirioDDataValue)object_cs).xf_value;

	    // High checks come before low checks, with both limits inclusive. Example for ALARM_1 with
	    // high 80 and low 20: 85 gives High, 80 gives High, and 50 gives off.
	    switch( this.type) {
		case ALARM_1_XF:
		    if( val_cs >=  ((WelvirioDDataPoint)obj4).xf_value)
			new_state = ALARM_HIGH;
		    else if( val_cs <= ( (WelvirioDDataPoint) this.obj5).xf_value)
			new_state = ALARM_LOW;
		    else
			new_state = ALARM_OFF;
		    break;

			case ALARM_2_XF:
		    if( val_cs >= ( (WelvirioDDataPoint) this.obj4).xf_value)
			new_state = ALARM_HIGH_HIGH;
		    else if( val_cs <= ((WelvirioDDataPoint)obj7).xf_value )
			new_state = ALARM_LOW_LOW;
		    else if( val_cs >= ( (WelvirioDDataPoint) this.obj5).xf_value)
			new_state = ALARM_HIGH;
		    else if( val_cs <= ( (WelvirioDDataPoint) this.obj6).xf_value)
			new_state = ALARM_LOW;
		    else
			new_state = ALARM_OFF;
		    break;

	   	 default:
		    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
		    break;
	    }

	    // Leaving an active level sends "Reset" with the old label. A new level then sends "Set";
	    // staying at the same level sends "On" again. Example: High, then High again, then off
	    // sends Set, On, Reset. Going from High to HighHigh sends Reset High, then Set HighHigh.
	    if( this.state != ALARM_OFF && new_state != state) {
		SendAlarmMessage( object_cs, this, ( (WelvirioSDataValue) ( (WelvirioDataPoint) obj1 ).data_obj).value,
			"Reset", xfGetAlarmLabel( this.state) );
		this.state = ALARM_OFF;
	    }

	    if( new_state != ALARM_OFF )
		SendAlarmMessage( object_cs, this, ( (WelvirioSDataValue) ( (WelvirioDataPoint) obj1 ).data_obj).value,
				  this.state != ALARM_OFF ? "On" : "Set", xfGetAlarmLabel(new_state) );

	    this.state = new_state;
	    break;

	case ALARM_3_XF:
	    if( ( (WelvirioDDataPoint) obj2).xf_value == 0.0 ) {
		this.state = ALARM_OFF;
		return;
	    }

	    // ALARM_3 sends "ValueChange" on every call while enabled and never changes state.
	    SendAlarmMessage( object_cs, this, ( (WelvirioSDataValue) ( (WelvirioDataPoint)this.obj1 ).data_obj).value,
			"ValueChange", null );
	    break;

	default:
	    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
	    break;
	}
    }

		/// <summary>
		/// Returns the handler label for an alarm level; ALARM_OFF and unknown values give null.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal static string xfGetAlarmLabel( byte state )
		{
			switch( state ) {
				case ALARM_HIGH_HIGH:
					return "HighHigh";
				case ALARM_HIGH:
					return "High";
				case ALARM_LOW:
					return "Low";
				case ALARM_LOW_LOW:
					return "LowLow";
				default:
					return null;
		    }
		}

		/// <summary>
		/// Copies the transfer target's or the value source's transformed point into dv's
		/// transformed value.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal void xfTransformGData( WelvirioObject dv )
    {
	switch( this.type ) {
	    case TRANSFER_XF:
		( (WelvirioGDataValue) dv ).xf_value.CopyFrom( ( (WelvirioGDataValue) ( (WelvirioDataPoint) this.obj2 ).data_obj ).xf_value );
		break;

	    case VALUE_XF:
		( (WelvirioGDataValue) dv ).xf_value.CopyFrom( ( (WelvirioGDataPoint) this.obj1 ).xf_value );
		break;

	    default:
		WelvirioGlobal.ErrorHandler( "Incorrect xform type for a G attribute xform.", 0, null ); break;
	}
    }

		/// <summary>
		/// GIS and link xforms convert through the GIS path. Every other type applies matrix, which
		/// xfDISetup builds and xfReset clears.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal void xfTransformGPoint( WelvirioPoint in_point, WelvirioPoint out_point )
    {
		switch( this.type ) {
	    	case GIS_XF:
	    	case LINK_XF:
				xfTransformGISPoint( in_point, out_point ); 
				break;
	    	default:
				((WelvirioMatrix)( matrix ) ).mtTransformGPoint( in_point, out_point );
				break;
		}
    }

		[System.Diagnostics.DebuggerHidden]
		internal void xfTransformGISPoint( WelvirioPoint in_point, WelvirioPoint out_point ) {
    	WelvirioObject gis_obj = null;
		WelvirioObject pre_xform = null;

	    // A GIS xform converts with its own obj1. A link first applies obj1's matrix, then
	    // converts with the GIS object of the xform in obj2.
	    switch( this.type ) {
	    case GIS_XF: //Perform conversion in this xform
				gis_obj = this.obj1; 
		pre_xform = null;
		break;
	    case LINK_XF: //The linked GIS xform does the conversion
				pre_xform = this.obj1;
				if( this.obj2 != null)
				gis_obj = ((WelvirioXform) this.obj2 ).obj1;
		else
				gis_obj = null;
		break;
	    default:
				WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
				break;
		}

		WelvirioPoint p1, p2;

		// The pre-xform result goes into a cached point, which is returned to the cache at the
		// end.
		if( pre_xform != null) {
		    p1 = (WelvirioPoint) WelvirioUtil.GetCacheObject( CACHE_POINT );
			((WelvirioMatrix)( ((WelvirioXform) pre_xform ).matrix ) ).mtTransformGPoint( in_point, p1);
		    p2 = p1;
		}
		else {
		    p2 = in_point;
		    p1 = null;
		}

		// Without a GIS object, the viewport from path_array is used to call XgiConvert with
		// origin (0, 0, 0) and scale (360, 180, 0). The extents are the screen size minus 1, less
		// the scrollbar width on each axis where pan shows a scrollbar. Example: width 800 with a
		// vertical scrollbar 16 wide gives 783.
		if( gis_obj == null) {
		    WelvirioObject pa = this.path_array;
		    WelvirioObject viewport=null;
		    if( pa != null) {
				if( pa.object_type == OBJ_SCREEN)
					viewport = pa;
				else if( pa.obj_flags >= KIND_DRAWABLE)
					viewport = ( ( WelvirioViewported )pa ).viewport;
	    }
		    if( viewport != null) {
				WelvirioPoint origin, scale;
				WelvirioScreen screen = (WelvirioScreen) ((WelvirioViewport)viewport).screen;
				
				origin = WelvirioUtil.NewPointValue( 0, 0, 0 );
				scale= WelvirioUtil.NewPointValue( 360, 180, 0 );

				WelvirioGIS.XgiConvert( XGI_PROJECTION, GIS_CONVERT_XY,
				      false, origin, scale, 0.0, 0.0, 
						   ( ( ( ( WelvirioViewport )viewport ).pan & SCROLL_VERTICAL ) != 0 ?
								screen.width - (int) ( (WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value :
								screen.width ) - 1.0,
						( ( ( ( WelvirioViewport )viewport ).pan & SCROLL_HORIZONTAL ) != 0 ?
								screen.height - (int) ( (WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value :
								screen.height ) - 1.0, 0.0,
						p2, out_point);

		if( origin != null)
			{
				WelvirioUtil.FreeCacheObject( origin, CACHE_POINT );
				origin=null;
			}

		if( scale != null)
			{
				WelvirioUtil.FreeCacheObject( scale, CACHE_POINT );
				scale=null;
			}
				}
		    else {
				// Without a viewport the point passes through unchanged after an error report.
				WelvirioGlobal.ErrorHandler( "No viewport for GIS coords!", 0, null);
				out_point.CopyFrom( p2);
		    }
				} 
		else
				((WelvirioGIS) gis_obj ).giConvert( GIS_CONVERT_XY, false, p2, out_point);

		if( p1 != null) {
			WelvirioUtil.FreeCacheObject( p1, CACHE_POINT );
			p1 = null;
		}
    }

		[System.Diagnostics.DebuggerHidden]
		internal void xfTransformGISPointDPInv( WelvirioObject dp )
    {
		// Converts dp's transformed point back through the GIS step into dv's transformed value.
		// Then it applies the inverse of the a030b xform's matrix to get the raw value; when there
		// is no such xform it copies the point unchanged.
		WelvirioObject dv = ((WelvirioDataPoint) dp).data_obj;

		xfTransformGISPointInv( ( (WelvirioGDataPoint) dp ).xf_value, ( (WelvirioGDataValue) dv ).xf_value );
	
		WelvirioObject xform = dv.a030b;
	
		if( xform != null) {
			// The inverse matrix is created for this call and returned to the matrix cache
			// afterwards.
			WelvirioObject inv_matrix = ((WelvirioMatrix)(( ( WelvirioXform ) xform ).matrix ) ).mtCreateInversed();
		
			( (WelvirioMatrix) inv_matrix ).mtTransformGPoint( ( (WelvirioGDataValue) dv ).xf_value, 
				( (WelvirioGDataValue) dv).value );

			if( inv_matrix != null) {
				WelvirioUtil.FreeCacheObject( inv_matrix, CACHE_MATRIX );
				inv_matrix = null;
			}
		}
		else
			( (WelvirioGDataValue) dv ).value.CopyFrom( ( (WelvirioGDataValue) dv ).xf_value);
    }

		/// <summary>
		/// Runs the forward steps in reverse order: the inverse GIS conversion first, then the
		/// inverse of the pre-xform's matrix.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal void xfTransformGISPointInv( WelvirioPoint in_point, WelvirioPoint out_point ) {
		WelvirioObject gis_obj = null;
		WelvirioObject pre_xform = null;

		switch( this.type ) {
	    	case GIS_XF: //Perform conversion in this xform
				gis_obj = this.obj1; 
				pre_xform = null;
				break;

	    	case LINK_XF: //The linked GIS xform does the conversion
				pre_xform = this.obj1;
				if( this.obj2 != null)
					gis_obj = ((WelvirioXform) this.obj2 ).obj1;
				else
					gis_obj = null;
				break;

	    	default:
				WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
				break;
		}

		WelvirioObject inv_matrix;
		WelvirioPoint p3;

		// p3 holds the intermediate point and is returned to the point cache at the end.
		p3 = (WelvirioPoint) WelvirioUtil.GetCacheObject( CACHE_POINT );

		if( gis_obj == null ) {

		    WelvirioObject pa = path_array;
		    WelvirioObject viewport = null;
		    if( pa != null) {
				if( pa.object_type == OBJ_SCREEN)
					viewport = pa;
				else if( pa.obj_flags >= KIND_DRAWABLE)
					viewport = ( ( WelvirioViewported )pa ).viewport;
	    }
		    if( viewport != null) {
				WelvirioPoint origin, scale;
				WelvirioScreen screen = (WelvirioScreen) ((WelvirioViewport)viewport).screen;

			origin = WelvirioUtil.NewPointValue( 0, 0, 0 );
			scale= WelvirioUtil.NewPointValue( 360, 180, 0 );

			// Same projection call as the forward direction, with the flag set to true.
			WelvirioGIS.XgiConvert( XGI_PROJECTION, GIS_CONVERT_XY, true, origin, scale, 0.0, 0.0, 
							   ( ( ( ( WelvirioViewport )viewport ).pan & SCROLL_VERTICAL ) != 0 ?
									screen.width - (int) ( (WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value :
									screen.width ) - 1.0,
							   ( ( ( ( WelvirioViewport )viewport ).pan & SCROLL_HORIZONTAL ) != 0 ?
									screen.height - (int) ( (WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value :
									screen.height ) - 1.0,
							   0.0, 
							   in_point, p3);

			if( origin != null )
				{
					WelvirioUtil.FreeCacheObject( origin, CACHE_POINT );
					origin=null;
				}
			
			if( scale != null)
				{
					WelvirioUtil.FreeCacheObject( scale, CACHE_POINT );
					scale=null;
				}
				}
		    else {
				WelvirioGlobal.ErrorHandler( "No viewport for GIS coords!", 0, null);
				p3.CopyFrom( in_point );
		    }
		} else
				( (WelvirioGIS) gis_obj ).giConvert( GIS_CONVERT_XY, true, in_point, p3);

		if( pre_xform != null ) {
				inv_matrix = ((WelvirioMatrix)(((WelvirioXform) pre_xform ).matrix ) ).mtCreateInversed();
		
				( (WelvirioMatrix) inv_matrix ).mtTransformGPoint( p3, out_point );

		if( inv_matrix != null) {
					WelvirioUtil.FreeCacheObject( inv_matrix, CACHE_MATRIX );
					inv_matrix=null;
			}
		}
		else
				out_point.CopyFrom( p3 );
		
		if( p3 != null) {
				WelvirioUtil.FreeCacheObject( p3, CACHE_POINT );
				p3 = null;
		}
    }

		/// <summary>
		/// Finds the raw value that makes dv's xform produce value, writes it and returns the
		/// object written. With no xform in a030b, the value is stored in dv directly.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal static WelvirioObject xfInverseDVValue( WelvirioObject dv, double value )
    {
		WelvirioObject xf = dv.a030b;

		if( xf == null ) {
		    ( (WelvirioDDataValue) dv).value = value;
		    return dv;
		}

		WelvirioXform xform = (WelvirioXform) xf;
		WelvirioObject leaf_cs;
		bool recurse = false;
		double scale, offset, factor, divisor;

		switch( xform.type ) {
	    case LINEAR_XF:
		scale = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj1 ).data_obj).xf_value;
		offset = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj2 ).data_obj).xf_value;

		leaf_cs = dv;
		recurse = false;

		// Example: scale 2, offset 1 and target 7 give (7 − 1) / 2 = 3. A zero scale gives 0.
		if( scale != 0)
		    value = (value - offset)/ scale;
		else
		    value = 0;
		break;

	    case MULTIPLY_XF:
		offset = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj1 ).data_obj).xf_value;
		scale = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj2 ).data_obj).xf_value;
		factor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj3 ).data_obj).xf_value;
		divisor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj4 ).data_obj).xf_value;

		leaf_cs = dv;
		recurse = false;

		// Example: offset 1, scale 2, factor 3, divisor 2 and target 14 give 14 / 7 × 2 = 4. A
		// zero multiplier gives 0.
		if( offset + scale * factor != 0 )
		    value = value / ( offset + scale * factor ) * divisor;
		else
		    value = 0;
		break;

	    case WEIGHTED_SUM_XF:
		{
		double scale1 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj1 ).data_obj).xf_value;
		double value1 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj2 ).data_obj).xf_value;
		double value2 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj4 ).data_obj).xf_value;
		double weight2 = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj5 ).data_obj).xf_value;
		divisor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj6 ).data_obj ).xf_value;
		
		// Solves for weight1 in obj3. Example: scale1 1, value1 2, value2 3, weight2 1, divisor 1
		// and target 11 give (11 − 3) / 2 = 4. The new value is written into obj3's value, or
		// passed on when obj3 has its own xform.
		leaf_cs = ( (WelvirioDataPoint) xform.obj3 ).data_obj;
		recurse = true;

		if( scale1 != 0 && value1 != 0 )
		    value = ( value * divisor / scale1 - value2 * weight2 ) / value1;
		else
		    value = 0;
		}
		break;

	    case RANGE_XF:
	    case RANGE_INPUT_XF:
		{
		if( xform.type == RANGE_XF ) {
		    leaf_cs = dv;
		    recurse = false;
		}
		else {
		    leaf_cs = ( (WelvirioDataPoint) xform.obj6 ).data_obj;
		    recurse = true;
		}

		double in_min = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj1 ).data_obj).xf_value;
		double in_max = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj2 ).data_obj).xf_value;
		double out_min = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj3 ).data_obj).xf_value;
		double out_max = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj4 ).data_obj).xf_value;

		// Maps back from the output range to the input range: with 0–100 mapped to 0–10, a target
		// of 2.5 gives 25. With the clamp flag set, the result stays within the input range.
		double ratio = out_max - out_min != 0 ? ( value - out_min ) / ( out_max - out_min ) : 0;
		value = in_min + ( in_max - in_min ) * ratio;

		if( ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj5 ).data_obj).xf_value != 0 ) {
		    if( in_max > in_min ) {
			if( value <= in_min )
			    value = in_min;
			else if( value > in_max )
			    value = in_max;
		    }
		    else {
			if( value <= in_max )
			    value = in_max;
			else if( value > in_min )
			    value = in_min;
		    }
		}
		}
		break;

	    // Multiplies by the divisor, so with divisor 4 a target of 2 gives 8.
	    case DIVIDE_XF:
		leaf_cs = dv;
		recurse = false;
		divisor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) xform.obj1 ).data_obj).xf_value;
		value *= divisor;
		break;

	    // Passes the target on, unchanged, to the value source in obj1.
	    case VALUE_XF:
		leaf_cs = ( (WelvirioDataPoint) xform.obj1 ).data_obj;
		recurse = true;
		break;

	    // Other types store the target in dv unchanged.
	    default:
		leaf_cs = dv;
		recurse = false;
		break;
		}
	
		// When the leaf chosen above has its own xform, inversion continues through it; otherwise
		// the raw value is written to the leaf.
		if( recurse && leaf_cs.a030b != null )
	    	return xfInverseDVValue( leaf_cs, value );

	    ( (WelvirioDDataValue) leaf_cs).value = value;

		return leaf_cs;
    }

		/// <summary>
		/// Returns the slot holding a type's main factor. A concatenation asks its second xform and
		/// a link its pre-xform, and unsupported types report an error and give null.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal WelvirioObject xfGetFactor() {
		switch( this.type ) {
		case TRANSLATE_XF:
	    case SCALE_X_XF:
	    case SCALE_Y_XF:
	    case SCALE_Z_XF:
	    case SCALE_XYZ_XF:
	    case ROTATE_X_XF:
	    case ROTATE_Y_XF:
	    case ROTATE_Z_XF:
	    case FOUR_POINT_XF:
				return this.obj3;
	    
	    case SHEAR_X_XF:
	    case SHEAR_Y_XF:
	    case SHEAR_Z_XF:
				return this.obj4;

	    case PATH_XF:
	    case MOVE_X_XF:
	    case MOVE_Y_XF:
	    case MOVE_Z_XF:
	    case SCREEN_SCALE_X_XF:
	    case SCREEN_SCALE_Y_XF:
	    case SCREEN_SCALE_Z_XF:
				return this.obj2;

		case MOVE_XYZ_XF:
				return this.obj4;

		case CONCATENATE_XF:
			if( this.obj2 == null)
			return null;
				return ( (WelvirioXform) this.obj2 ).xfGetFactor();

		case LINK_XF:
			if( this.obj1 == null)
			return null;
				return ( (WelvirioXform) this.obj1 ).xfGetFactor();

		default:
				WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null );
				return null;
	   }
    }

		/// <summary>
		/// Returns the slot holding a type's reference point: obj1 for most geometry types and the
		/// anchor obj4 for paths. Move, concatenate, GIS and link types have no such point and give
		/// null.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal WelvirioObject xfGetFirstPoint() {
		switch( this.type ) {
		case TRANSLATE_XF:
	    case SCALE_X_XF:
	    case SCALE_Y_XF:
	    case SCALE_Z_XF:
	    case SCALE_XYZ_XF:
	    case ROTATE_X_XF:
	    case ROTATE_Y_XF:
	    case ROTATE_Z_XF:
	    case SHEAR_X_XF:
	    case SHEAR_Y_XF:
	    case SHEAR_Z_XF:
	    case FOUR_POINT_XF:
	    case OFFSET_TRANSLATE_XF:
	    case OFFSET_TRANSLATE_XFPOS_XF:
	    case SCREEN_SCALE_X_XF:
	    case SCREEN_SCALE_Y_XF:
	    case SCREEN_SCALE_Z_XF:
		return this.obj1;
	    
	    case PATH_XF:
		return this.obj4;

	    case MOVE_X_XF:
	    case MOVE_Y_XF:
	    case MOVE_Z_XF:
	    case MOVE_XYZ_XF:
	    case CONCATENATE_XF:
	    case GIS_XF:
	    case LINK_XF:
		return null;

	    default:
		WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null );
		return null;
	    }
    }

    /// <summary>
    /// Tells for a given slot id whether it takes its palette type from the parent object. The
    /// answer depends on the type; for example, a transfer xform answers true for every slot except
    /// obj3.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    internal bool xfAttrInheritParentPaletteType( int attr_type ) {
		switch( this.type ) {
		case MATRIX_XF:
		case MOVE_X_XF:
		case MOVE_Y_XF:
		case MOVE_Z_XF:
		case MOVE_XYZ_XF:
		case LINEAR_XF:
		case FORMAT_XF:
		case STRING_FORMAT_XF:
		case DIVIDE_XF:
		case MULTIPLY_XF:
		case BOOLEAN_XF:
		case STRING_CONCAT_XF:
		case GIS_XF:
		case RANGE_CHECK_XF:
		case TIME_FORMAT_XF:
		case WEIGHTED_SUM_XF:
		return false;

	    case TIMER_XF:
		return attr_type == ATTR_OBJ4 || attr_type == ATTR_OBJ5;

	    case TRANSLATE_XF:
	    case ROTATE_XY_XF:
		return attr_type == ATTR_OBJ1 || attr_type == ATTR_OBJ2;

	    case FOUR_POINT_XF:
		return attr_type == ATTR_OBJ1 || attr_type == ATTR_OBJ2 ||
		    attr_type == ATTR_OBJ4 || attr_type == ATTR_OBJ5;

	    case SCALE_XF:
	    case SCALE_X_XF:
	    case SCALE_Y_XF:
	    case SCALE_Z_XF:
	    case SCALE_XYZ_XF:
	    case ROTATE_X_XF:
	    case ROTATE_Y_XF:
	    case ROTATE_Z_XF:
	    case LIST_XF:
	    case SIMPLE_SCALE_XF:
	    case SCALE_XY_XF:
	    case SHEAR_X_XF:
	    case SHEAR_Y_XF:
	    case SHEAR_Z_XF:
	    case OFFSET_TRANSLATE_XF:
	    case OFFSET_TRANSLATE_XFPOS_XF:
	    case SCREEN_SCALE_X_XF:
	    case SCREEN_SCALE_Y_XF:
	    case SCREEN_SCALE_Z_XF:
		return attr_type == ATTR_OBJ1;

	    case PATH_XF:
		return attr_type == ATTR_OBJ1 || attr_type == ATTR_OBJ4;

	    case TRANSFER_XF:
		return attr_type != ATTR_OBJ3;

	    case VALUE_XF:
		return true;

	    case CONCATENATE_XF:
	    case LINK_XF:
		return true;

	    case RANGE_XF:
		return attr_type == ATTR_OBJ3 || attr_type == ATTR_OBJ4;

	    case RANGE_INPUT_XF:
		return attr_type == ATTR_OBJ3 || attr_type == ATTR_OBJ4 || attr_type == ATTR_OBJ6;

	    case ALARM_1_XF:
		return attr_type == ATTR_OBJ4 || attr_type == ATTR_OBJ5;

	    case ALARM_2_XF:
		switch( attr_type ) {
		    case ATTR_OBJ4:
		    case ATTR_OBJ5:
		    case ATTR_OBJ6:
		    case ATTR_OBJ7:
			return true;
		    default:
			return false;
		}

	    case ALARM_3_XF:
		return false;

		default:
			WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null );
			return false;
    }
    }

		/// <summary>
		/// Tells whether a slot is edited with the value palette; the slot set depends on the type,
		/// and unlisted types answer false.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal bool xfUseValuePalette( int attr_type ) {
		switch( this.type ) {
	    case TRANSLATE_XF:
	    case FOUR_POINT_XF:
	    case SLIST_XF:
		return attr_type == ATTR_OBJ3;

	    case MOVE_X_XF:
	    case MOVE_Y_XF:
	    case MOVE_Z_XF:
	    case MOVE_XYZ_XF:
	    case LINEAR_XF:
	    case DIVIDE_XF:
	    case RANGE_XF:
	    case MULTIPLY_XF:
	    case RANGE_CHECK_XF:
	    case RANGE_INPUT_XF:
	    case WEIGHTED_SUM_XF:
		return true;

	    case SCALE_X_XF:
	    case SCALE_Y_XF:
	    case SCALE_Z_XF:
	    case SCALE_XYZ_XF:
	    case ROTATE_X_XF:
	    case ROTATE_Y_XF:
	    case ROTATE_Z_XF:
	    case SCALE_XY_XF:
	    case SHEAR_X_XF:
	    case SHEAR_Y_XF:
	    case SHEAR_Z_XF:
	    case OFFSET_TRANSLATE_XF:
	    case OFFSET_TRANSLATE_XFPOS_XF:
		return attr_type == ATTR_OBJ2 || attr_type == ATTR_OBJ3 || attr_type == ATTR_OBJ4;

	    case FORMAT_XF:
	    case LIST_XF:
	    case ALARM_1_XF:
	    case ALARM_2_XF:
	    case ALARM_3_XF:
	    case SCREEN_SCALE_X_XF:
	    case SCREEN_SCALE_Y_XF:
	    case SCREEN_SCALE_Z_XF:
		return attr_type == ATTR_OBJ2;

	    case PATH_XF:
		return attr_type == ATTR_OBJ2 || attr_type == ATTR_OBJ6;

	    default:
		return false;
		}
    }

		/// <summary>
		/// Borrows a cached reference whose lvalue acts as a stop flag for the walk and returns it
		/// to the cache afterwards. The result is the one from xfSetStateInternal.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
	internal static int xfSetState( WelvirioObject xform, bool enabled , bool just_check)
    {
	WelvirioObjectRef disable_only = ( WelvirioObjectRef ) WelvirioUtil.GetCacheObject( CACHE_OBJECT_REF );

	int ret = xfSetStateInternal( xform, enabled, just_check, disable_only );

	if( disable_only != null )
	    {
		WelvirioUtil.FreeCacheObject( disable_only, CACHE_OBJECT_REF );
		disable_only = null;
	    }

	return ret;
    }	

    [System.Diagnostics.DebuggerHidden]
    internal static int xfSetStateInternal( WelvirioObject xform, bool enabled,
						   bool just_check,
						   WelvirioObjectRef disable_only )
    {
	if( xform == null)
	    return 0;

	// Generic, matrix and GIS xforms cannot be switched and return 0.
	switch( ( (WelvirioXform) xform ).type ) {
	case GENERIC_XF:
	case MATRIX_XF:
	case GIS_XF:
		return 0;

	case OFFSET_TRANSLATE_XF:
	case OFFSET_TRANSLATE_XFPOS_XF:
	    // An offset xform sets disable_only so that no xform reached after it has its state changed.
	    disable_only.lvalue = 1;
	    return 0;
    
	// Visits obj2 first, then obj1, and each visit is skipped once an offset xform has set the
	// stop flag. The results are ORed; for example, 1 from one branch and 2 from the other give 3.
	case CONCATENATE_XF:
		int status;
	    
	    if( disable_only.lvalue == 0)
		status = xfSetStateInternal( ((WelvirioXform) xform).obj2, enabled, just_check, disable_only );
	    else
		status = 0;

	    if( disable_only.lvalue == 0)
		status |= xfSetStateInternal( ((WelvirioXform) xform).obj1, enabled, just_check, disable_only );

	    return status;

	// A link switches only its pre-xform, never the GIS xform.
	case LINK_XF:
	    return xfSetStateInternal( ((WelvirioXform) xform).obj1, enabled, just_check, disable_only );

	default:
	    break;
	}

	if( ((WelvirioXform) xform).role != ROLE_GEOMETRY)
	    return 0;

	// Returns 0 for non-geometry roles and 1 when only checking or when the state is already as
	// asked. Returns 2 after changing disabled and broadcasting the change.
	if( just_check || ( (WelvirioXform) xform ).disabled == !enabled) {
		return 1;
	}

	( (WelvirioXform) xform ).disabled = !enabled;

	WelvirioMessage.msChange( xform );

	return 2;
    }

    /// <summary>
    /// Finds the offset xform that drives a point: from its value object's a030b xform, searched by
    /// xfGetOffsetXform. Other object kinds give null.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    internal static WelvirioObject obGetOffsetXform( WelvirioObject point_obj ) {
		WelvirioObject obj;

	    switch( point_obj.object_type ) {
		case OBJ_DATA_VALUE:
			obj = point_obj;
		break;

	    case OBJ_DATA_POINT:
		obj = ( (WelvirioDataPoint) point_obj).data_obj;
		break;

	    default:
		return null;
	    }
	    
		WelvirioObject xform = obj.a030b;
	
		if( xform == null ) return null;

		return xfGetOffsetXform(xform);
    }

    [System.Diagnostics.DebuggerHidden]
    internal static WelvirioObject xfGetOffsetXform( WelvirioObject xform_obj )
    {
	if( xform_obj == null)
	    return null;

	switch( ( (WelvirioXform) xform_obj ).type ) {
	    case OFFSET_TRANSLATE_XF:
	    case OFFSET_TRANSLATE_XFPOS_XF:
			return xform_obj;
	    
	    // Searches obj1 before obj2, the reverse of the order used when switching state, and
	    // returns the first offset xform found.
	    case CONCATENATE_XF:
			WelvirioObject xform;

			xform = xfGetOffsetXform( ( (WelvirioXform) xform_obj ).obj1);

			if( xform != null)
				return xform;

			return xfGetOffsetXform( ( (WelvirioXform) xform_obj ).obj2);

	    case LINK_XF:
			return xfGetOffsetXform( ( (WelvirioXform) xform_obj ).obj1);

	    default:
			return null;
	}
    }

		/// <summary>
		/// Counts how many offset xforms are chained through obj1's value. Example: an offset whose
		/// obj1 is driven by another offset, whose obj1 has no offset, gives 2.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
    internal static int xfGetOffsetChainedCount( WelvirioObject offset_xform) {
    	WelvirioObject val_cs = ((WelvirioDataPoint) ( (WelvirioXform) offset_xform ).obj1 ).data_obj;
    	WelvirioObject xform = val_cs.a030b;

    	if( xform == null || ( ( WelvirioXform ) xform ).type != OFFSET_TRANSLATE_XF &&
    			( ( WelvirioXform ) xform ).type != OFFSET_TRANSLATE_XFPOS_XF)
    		return 1;

    	return 1 + xfGetOffsetChainedCount( xform );
    }

		[System.Diagnostics.DebuggerHidden]
    internal static bool xfOffsetAlreadyXformed( WelvirioObject offset_xform) {
    	WelvirioObject pos_xy_cs = ((WelvirioDataPoint) ( (WelvirioXform) offset_xform ).obj1 ).data_obj;
    	WelvirioObject pos_x_cs = ((WelvirioDataPoint) ( (WelvirioXform) offset_xform ).obj2 ).data_obj;
    	WelvirioObject pos_y_cs = ((WelvirioDataPoint) ( (WelvirioXform) offset_xform ).obj3 ).data_obj;
    	WelvirioObject pos_z_cs = ((WelvirioDataPoint) ( (WelvirioXform) offset_xform ).obj4 ).data_obj;

    	// Counts as done when all three axis offsets, or the position point itself, are marked.
    	// Otherwise the check continues down the chain through the position's own offset xform.
    	if( pos_x_cs.marked && pos_y_cs.marked && pos_z_cs.marked || pos_xy_cs.marked ) // Already xformed
    		return true;

    	WelvirioObject xform = pos_xy_cs.a030b;

    	if( xform == null || ( ( WelvirioXform ) xform ).type != OFFSET_TRANSLATE_XF &&
    			( ( WelvirioXform ) xform ).type != OFFSET_TRANSLATE_XFPOS_XF)
    		return false;

    	return xfOffsetAlreadyXformed( xform );
    }

		/// <summary>
		/// Returns a matrix built by xfGetPreMatrix, or null when dv has no xform or the offset
		/// xform is not in its chain. The caller must return a non-null result to the matrix cache.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
    internal static WelvirioObject dvGetOffsetPreMatrix( WelvirioObject dv, WelvirioObject offset_xform, bool include_offset) {
    	WelvirioObject xform = dv.a030b;

    	if( xform == null || offset_xform == null)
    		return null;

    	bool success;

    	WelvirioObjectRef pre_matrix_ref = ( WelvirioObjectRef) WelvirioUtil.GetCacheObject( CACHE_OBJECT_REF );

		success = xfGetPreMatrix( xform, offset_xform, pre_matrix_ref, include_offset );

    	// The matrix is taken from the borrowed reference before the reference goes back to the
    	// cache.
    	WelvirioObject ret_matrix = (WelvirioObject) pre_matrix_ref.ptr;

    	if( pre_matrix_ref != null)
		{
			WelvirioUtil.FreeCacheObject( pre_matrix_ref, CACHE_OBJECT_REF );
			pre_matrix_ref = null;
		}

		if( ! success) return null;

    	return ret_matrix;
    }
		
		/// <summary>
		/// Searches the chain for find_xform and collects into pre_matrix the matrices of the
		/// xforms that come before it. Returns true once found.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
    internal static bool xfGetPreMatrix( WelvirioObject xform_obj ,WelvirioObject find_xform, WelvirioObjectRef pre_matrix, 
    		bool include_offset) {
    	WelvirioObject xform;

    	// With include_offset set, the target's own matrix is put in first as a strong clone, or
    	// combined into the matrix already collected.
    	if( xform_obj == find_xform ) {
    		if( include_offset ) {
    			if( pre_matrix.ptr == null )
    				pre_matrix.ptr = ((WelvirioXform)find_xform).matrix == null ? null: 
						((WelvirioXform) find_xform).matrix.obCloneTop( STRONG_CLONE, null );
    			else
    				WelvirioUtil.FillFirstMatrixWithConcat( (WelvirioObject) pre_matrix.ptr, ( (WelvirioXform) find_xform).matrix);
    		}

    		return true;
    	}

		switch( ( (WelvirioXform) xform_obj ).type ) {
		case CONCATENATE_XF:
			WelvirioObject xform_1, xform_2;

			xform_1 = ( ( WelvirioXform ) xform_obj ).obj1;
			if( xform_1 != null && xfGetPreMatrix( xform_1, find_xform, pre_matrix, include_offset ) )
				return true;
	
			xform_2 = ( ( WelvirioXform ) xform_obj ).obj2;
			// When the target lies in obj2, the first xform's matrix is added on the way back, as
			// a strong clone or through FillSecondMatrixWithConcat.
			if( xform_2 != null && xfGetPreMatrix( xform_2, find_xform, pre_matrix, include_offset ) ) {
				if( xform_1 != null) {
					if( (WelvirioObject) pre_matrix.ptr == null )
						pre_matrix.ptr = 
							((WelvirioXform) xform_1).matrix == null ? null :
							( (WelvirioXform) xform_1 ).matrix.obCloneTop( STRONG_CLONE, null );
					else
						WelvirioUtil.FillSecondMatrixWithConcat( ( ( WelvirioXform) xform_1 ).matrix,
							(WelvirioObject) pre_matrix.ptr );
				}

				return true;
			}
		break;

	    case LINK_XF:
			xform = ( ( WelvirioXform ) xform_obj ).obj1;
			
			if( xform != null && xfGetPreMatrix( xform, find_xform, pre_matrix, include_offset )) 
				return true;
			break;
	}
	
	return false;
    }
   
		[System.Diagnostics.DebuggerHidden]
		internal static void xfGetOffsetXfPos( WelvirioObject dv, WelvirioObject offset_xform, WelvirioPoint position, bool include_offset ) {
		WelvirioObject pre_matrix = dvGetOffsetPreMatrix( dv, offset_xform, include_offset);

		// With a pre-matrix, dv's raw point is transformed into position and the matrix goes back
		// to the cache. Without one, the raw point is copied.
		if( pre_matrix != null) {
			( (WelvirioMatrix) pre_matrix ).mtTransformGPoint( ( (WelvirioGDataValue) dv ).value, position);

			if( pre_matrix != null) {
				WelvirioUtil.FreeCacheObject( pre_matrix, CACHE_MATRIX );
				pre_matrix = null;
			}
		}
		else
			position.CopyFrom( ( (WelvirioGDataValue) dv ).value);
}

		/// <summary>
		/// Moves a point to position by changing the x, y and z offsets of offset_xform. Example
		/// with no pre-matrix: raw point (1, 1, 0) and target (4, 3, 0) give a change of (3, 2, 0)
		/// added to the offsets.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal static void xfSetOffsetPointToPos( WelvirioObject dv,  WelvirioObject offset_xform,
		WelvirioPoint position, bool xfpos_mode, bool check_flags)
{
		WelvirioObject pre_matrix;
		WelvirioPoint attr1;
		WelvirioPoint new_position;

		WelvirioObject pos_x_cs = ( ( WelvirioDataPoint ) ( (WelvirioXform) offset_xform).obj2).data_obj;
		WelvirioObject pos_y_cs = ( ( WelvirioDataPoint ) ( (WelvirioXform) offset_xform).obj3).data_obj;
		WelvirioObject pos_z_cs = ( ( WelvirioDataPoint ) ( (WelvirioXform) offset_xform).obj4).data_obj;

		// With check_flags set, the call returns early when all three offsets are marked; below,
		// it skips each marked axis.
		if( check_flags && pos_x_cs.marked == true && pos_y_cs.marked == true && pos_z_cs.marked == true )
	    	return;

		new_position = (WelvirioPoint) WelvirioUtil.GetCacheObject( CACHE_POINT );

		// In xfpos mode, the change is the target minus the current position, with the offset's
		// own matrix included.
		if( xfpos_mode) {
		    xfGetOffsetXfPos( dv, offset_xform, new_position, true );

		    new_position.x = position.x - new_position.x;
		    new_position.y = position.y - new_position.y;
		    new_position.z = position.z - new_position.z;
		}
		else {
		    // Otherwise both the raw point and the target go through the matrices before the
		    // offset, and their difference is the change.
		    pre_matrix = dvGetOffsetPreMatrix( dv, offset_xform, false );

		    if( pre_matrix != null) {
				attr1 = (WelvirioPoint) WelvirioUtil.GetCacheObject( CACHE_POINT );

				( (WelvirioMatrix) pre_matrix ).mtTransformGPoint( ( (WelvirioGDataValue) dv ).value, attr1);
				( (WelvirioMatrix) pre_matrix ).mtTransformGPoint( position, new_position);

				new_position.x = new_position.x - attr1.x;
				new_position.y = new_position.y - attr1.y;
				new_position.z = new_position.z - attr1.z;
			
				if( attr1 != null) {
					WelvirioUtil.FreeCacheObject( attr1, CACHE_POINT );
					attr1 = null;
				}
		    }
		    else {
				new_position.x = position.x - ( (WelvirioGDataValue) dv ).value.x;
				new_position.y = position.y - ( (WelvirioGDataValue) dv ).value.y;
				new_position.z = position.z - ( (WelvirioGDataValue) dv ).value.z;
		    }
		}

		// Scaled for screen scale before being written. With factor 2 on x, a change of 3 becomes
		// 6.
		xfAdjustByScreenScale( new_position, offset_xform, false );

		if( check_flags == false || pos_x_cs.marked == false)
			WelvirioSetOffsetInversedValue( pos_x_cs, new_position.x );

		if( check_flags == false || pos_y_cs.marked == false)
		    	WelvirioSetOffsetInversedValue( pos_y_cs, new_position.y );

		if( check_flags == false || pos_z_cs.marked == false)
		    	WelvirioSetOffsetInversedValue( pos_z_cs, new_position.z );

		if( new_position != null ) {
			WelvirioUtil.FreeCacheObject( new_position, CACHE_POINT );
			new_position = null;
		}
}

		[System.Diagnostics.DebuggerHidden]
		internal static void WelvirioSetOffsetInversedValue(WelvirioObject offset_attr, double diff) {
		WelvirioObject xform_cs = offset_attr.a030b;

		// If the offset is computed by a multiply xform whose raw multiplier is not within 1e-6 of
		// zero, the change goes to that xform's obj1 term instead.
		if( xform_cs != null && ( ( WelvirioXform ) xform_cs ).type == MULTIPLY_XF) {
			double multiplier = ( ( WelvirioDDataValue ) offset_attr ).value;
		
		    if( !( System.Math.Abs( multiplier - 0.0 ) < 1e-06 ) )
		    	offset_attr = ( ( WelvirioDataPoint ) ( ( WelvirioXform ) xform_cs ).obj1 ).data_obj;
		}

		// The target is the current transformed value plus the change, handed to SetInversedValue.
		WelvirioUtil.SetInversedValue( offset_attr, ( ( WelvirioDDataValue ) offset_attr ).xf_value + diff, true );
    }

		/// <summary>
		/// Only OFFSET_TRANSLATE_XFPOS_XF applies screen factors, and only on the axes whose enable
		/// flag is non-zero. Without a screen xform in path_array all factors stay 1.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		internal static void xfAdjustByScreenScale( WelvirioPoint position, WelvirioObject offset_xform, bool direct )
    {
		if( ( (WelvirioXform) offset_xform ).type != OFFSET_TRANSLATE_XFPOS_XF)
				return;

		WelvirioObject screen_xform;
		double x_factor, y_factor, z_factor;

		x_factor = y_factor = z_factor = 1.0;

		int x_enable = ( int ) ( ( WelvirioDDataValue ) ( ( WelvirioDataPoint ) ( ( WelvirioXform ) offset_xform).obj5 ).data_obj ).xf_value;
		int y_enable = ( int ) ( ( WelvirioDDataValue ) ( ( WelvirioDataPoint ) ( ( WelvirioXform ) offset_xform).obj6 ).data_obj ).xf_value;
		int z_enable = ( int ) ( ( WelvirioDDataValue ) ( ( WelvirioDataPoint ) ( ( WelvirioXform ) offset_xform).obj7 ).data_obj ).xf_value;

		screen_xform = ((WelvirioXform) offset_xform).path_array;

		if( screen_xform != null) {
		    if( x_enable != 0) {
			x_factor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioXform) screen_xform).obj2 ).data_obj).xf_value;
			// A zero screen factor is treated as 1, so no axis is multiplied or divided by zero.
			if( x_factor == 0)
			    x_factor = 1;
		    }

		    if( y_enable != 0) {
			y_factor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioXform) screen_xform).obj3 ).data_obj).xf_value;
			if( y_factor == 0)
			    y_factor = 1;
		    }

		    if( z_enable != 0) {
			z_factor = ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioXform) screen_xform).obj4 ).data_obj).xf_value;
			if( z_factor == 0)
			    z_factor = 1;
		    }
		}

		// direct divides by the factors and the other mode multiplies, so the two undo each other:
		// 6 becomes 3 and 3 becomes 6 with factor 2.
		if( direct) {
		    position.x /= x_factor;
		    position.y /= y_factor;
		    position.z /= z_factor;
		}
		else {
		    position.x *= x_factor;
		    position.y *= y_factor;
		    position.z *= z_factor;
		}
    }

		[System.Diagnostics.DebuggerHidden]
		internal bool xfIsAlarm() {
		switch( this.type ) {
		case ALARM_1_XF:
		case ALARM_2_XF:
		case ALARM_3_XF:
			return true;
		default:
			return false;
		}
}

		[System.Diagnostics.DebuggerHidden]
		internal static void SendAlarmMessage( WelvirioObject object_cs, WelvirioObject xform,
		string alarm_label, string action, string subaction ) {

		// Nothing is sent when no alarm handler is installed.
		if( WelvirioGlobal.alarm_handler != null )
			WelvirioGlobal.alarm_handler.Alarm( object_cs, xform, alarm_label, action, subaction, null );
}

    /// <summary>
    /// Slots, matrix, path_array and the label are returned as they are held. Flags and codes come
    /// back as new double values, for example type 25 for a range xform. Unknown ids give null
    /// after an error report.
    /// </summary>
    public object GetSpecAttribute( int attr_id)
    {
		switch( attr_id ) {
	    case ATTR_OBJ1: return obj1;
	    case ATTR_OBJ2: return obj2;
	    case ATTR_OBJ3: return obj3;
	    case ATTR_OBJ4: return obj4;
	    case ATTR_OBJ5: return obj5;
	    case ATTR_OBJ6: return obj6;
	    case ATTR_OBJ7: return obj7;

	    case ATTR_MATRIX: return matrix;

	    case ATTR_PATH_ARRAY: return path_array;

	    case ATTR_CUSTOM_LABEL: return custom_label;

	    case ATTR_PROPERTIES: return WelvirioUtil.NewDoubleValue( has_properties ? 1 : 0 );

	    case ATTR_TYPE: return WelvirioUtil.NewDoubleValue( type );

		case ATTR_STATE: return WelvirioUtil.NewDoubleValue( state );

	    default:
		break;
	}

	WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );

	return null;
    }

    public bool SetSpecAttribute( int attr_id, object attr )
    {
		switch( attr_id ) {
			case ATTR_OBJ1:
		// If the slot already holds a data point, the new value is set into that point and the
		// slot is kept.
		if( obj1 != null && obj1.object_type == OBJ_DATA_POINT )
		    return WelvirioAttribute.SetAttr( obj1, attr );

		// Otherwise the slot is replaced; a null attr empties the slot and returns false.
		if( (obj1 = (WelvirioObject) attr) == null )
		    return false;

		return true;

	    case ATTR_OBJ2:
		if( obj2 != null && obj2.object_type == OBJ_DATA_POINT )
		    return WelvirioAttribute.SetAttr( obj2, attr );

		if( (obj2 = (WelvirioObject) attr) == null )
		    return false;

		return true;

	    case ATTR_OBJ3:
		if( obj3 != null && obj3.object_type == OBJ_DATA_POINT )
		    return WelvirioAttribute.SetAttr( obj3, attr );

		if( (obj3 = (WelvirioObject) attr) == null )
		    return false;

		return true;

	    case ATTR_OBJ4:
		if( obj4 != null && obj4.object_type == OBJ_DATA_POINT )
		    return WelvirioAttribute.SetAttr( obj4, attr );

		if( (obj4 = (WelvirioObject) attr) == null )
		    return false;

		return true;

	    case ATTR_OBJ5:
		if( obj5 != null && obj5.object_type == OBJ_DATA_POINT )
		    return WelvirioAttribute.SetAttr( obj5, attr );

		if( (obj5 = (WelvirioObject) attr) == null )
		    return false;

		return true;

	    case ATTR_OBJ6:
		if( obj6 != null && obj6.object_type == OBJ_DATA_POINT )
		    return WelvirioAttribute.SetAttr( obj6, attr );

		if( (obj6 = (WelvirioObject) attr) == null )
		    return false;

		return true;

			case ATTR_OBJ7:
				if( obj7 != null && obj7.object_type == OBJ_DATA_POINT )
					return WelvirioAttribute.SetAttr( obj7, attr );

				if( (obj7 = (WelvirioObject) attr) == null )
					return false;

				return true;

	    // The type cannot be changed through this call.
	    case ATTR_TYPE:
		return false;

	    case ATTR_MATRIX:
		matrix = (WelvirioObject) attr;
		return true;

	    case ATTR_PATH_ARRAY:
		path_array = (WelvirioObject) attr;
		return true;
	    
	    case ATTR_CUSTOM_LABEL:
		custom_label = (string) attr;
		return true;

	    // Property and state values arrive as WelvirioDouble objects and are truncated: 1.9 sets
	    // state 1.
	    case ATTR_PROPERTIES:
		has_properties = (int) ( ( WelvirioDouble ) attr).dvalue != 0;
		return true;

	    case ATTR_STATE:
		state = (byte) ( ( WelvirioDouble ) attr).dvalue;
		return true;

	    default:
		break;
	}

	WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );

	return false;
    }

    /// <summary>
    /// Dispatches by message type; unhandled types return 0.
    /// </summary>
    public int SendMessage( WelvirioMessage msg )
    {
		switch( msg.type ) {
	    case MSG_SAVE:
		return xfReadWrite( msg );

	    case MSG_DI_SETUP:
		return xfDISetup( msg );

	    case MSG_RESET:
		return xfReset( msg );

	    case MSG_HI_SETUP:
		return xfHISetup( msg );

	    case MSG_CHANGE:
		return xfChange( msg );

	    case MSG_FIND_TAG:
		return xfFindTag( msg );

	    // Drawing and input events only pass through to the slots.
	    case MSG_DRAW:
	    case MSG_UPDATE_BOUNDS:
	    case MSG_CLICK:
	    case MSG_BUTTON_PRESS:
	    case MSG_BUTTON_RELEASE:
	    case MSG_KEY_PRESS:
	    case MSG_PRESELECT:
		return xfTraverse( msg );

	    // Control-point messages go to xfTraverseCP, which filters by role and type.
	    case MSG_CREATE_CP:
	    case MSG_UPDATE_CP:
	    case MSG_MOVE_CP:
		return xfTraverseCP( msg );

	    default:
		return 0;
	}
    }
}
}
