/*
 * Builds a four-vertex polygon in which the last vertex, and for a rectangle also the second, is
 * computed from the others so the shape stays a parallelogram. The constructors create the polygon
 * and flag the computed vertices. SendMessage dispatches messages and forwards most of them to the
 * polygon. On a setup-control-points message, paDISetup runs paDICreate, which fills in the
 * computed vertices from the transformed values of the given ones; paDISetup then runs it again
 * only after paChange clears the a006 flag. paReadWrite streams the subtype byte and the polygon,
 * and adjusts for older stream versions.
 */
using System;

namespace MiveMex
{
    /// <summary>
    /// Parallelogram is a drawable that builds a polygon based on the three given points.
    /// </summary>
    public  class WelvirioParallelogram : WelvirioDrawable, WelvirioInterface
    {
    //
    // Declarations
    //
    // Internal class members
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]static internal WelvirioObject [] point_dv;

    // Data members
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]internal  WelvirioObject polygon_obj;
    /// <summary>
    /// Subtype, either normal parallelogram or rectangle, stored as one byte. It decides which
    /// vertices are computed: index 3 always, plus index 1 for a rectangle.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]internal  byte type;

    //
    // Methods
    //

    /// <summary>	
    /// Create a Parallelogram. Specify group update as the default.
    /// </summary>
    [Obsolete]
    public WelvirioParallelogram()
    {
	object_type = WelvirioLowObject.WELVIRIO_PARALLELOGRAM;
	obj_flags = (int)WelvirioConstants.WELVIRIO_GROUP_UPDATE;
	obCreate();

	type = (byte) WelvirioParallType.WELVIRIO_NORMAL_PARALLELOGRAM;
	polygon_obj = new WelvirioPolygon(4, null);
	((WelvirioDDataValue)(((WelvirioDataPoint)((WelvirioPolygon)(polygon_obj)).open_type).data_obj)).value = 0;
	{
		int index;
	    WelvirioObject pt_array = ((WelvirioPolygon)polygon_obj).pt_array;

	    WelvirioObject point_obj;

	    // This constructor always makes a normal parallelogram, so only vertex 3 gets the
	    // relative-transform flag; vertex 3 is the one paDICreate recomputes.
	    index = 3;
	    point_obj = (WelvirioObject)((WelvirioDynArray)(pt_array)).array[index];
	    ((WelvirioDataPoint)(point_obj)).data_obj.dynamic_flag = (int)WelvirioConstants.WELVIRIO_RELATIVE_XF;

	}
    }

    /// <summary>	
    /// Create a Parallelogram of the specified type.
    /// Parallelogram type can be WELVIRIO_NORMAL_PARALLELOGRAM or
    /// WELVIRIO_RECTANGLE. Non-rectangles must be specified in the counter-clockwise
    /// order.
    /// Specify group update as the default.  
    /// </summary>
    public WelvirioParallelogram( WelvirioParallType subtype_p)
    {
	object_type = WelvirioLowObject.WELVIRIO_PARALLELOGRAM;
	obj_flags = (int)WelvirioConstants.WELVIRIO_GROUP_UPDATE;
	obCreate();
	type = (byte)subtype_p;

	polygon_obj = new WelvirioPolygon(4, null);
	((WelvirioDDataValue)(((WelvirioDataPoint)((WelvirioPolygon)(polygon_obj)).open_type).data_obj)).value = 0;
	{
		int index;
	    WelvirioObject pt_array = ((WelvirioPolygon)polygon_obj).pt_array;

	    WelvirioObject point_obj;

	    // A rectangle also computes vertex 1, so vertex 1 gets the same flag; any other subtype
	    // value leaves vertex 1 as given.
	    if (type == (byte)WelvirioParallType.WELVIRIO_RECTANGLE) {
		index = 1;
		point_obj = (WelvirioObject)((WelvirioDynArray)(pt_array)).array[index];
		((WelvirioDataPoint)(point_obj)).data_obj.dynamic_flag = (int)WelvirioConstants.WELVIRIO_RELATIVE_XF;
	    }

	    index = 3;
	    point_obj = (WelvirioObject)((WelvirioDynArray)(pt_array)).array[index];
	    ((WelvirioDataPoint)(point_obj)).data_obj.dynamic_flag = (int)WelvirioConstants.WELVIRIO_RELATIVE_XF;

	}

    }

    // Clone, perform duplicate, deep copy of the object
    public WelvirioObject Clone( WelvirioMessage msg)
	{
	    return new WelvirioParallelogram( this, msg);
	}

    // Duplicates the original WelvirioParallelogram object
    private WelvirioParallelogram( WelvirioObject orig_obj, WelvirioMessage msg)
    {
	    object_type = WelvirioLowObject.WELVIRIO_PARALLELOGRAM; 
	    obj_flags = (int)WelvirioConstants.WELVIRIO_GROUP_UPDATE;
		type = ((WelvirioParallelogram)orig_obj).type;
	    // Unlike the public constructors, this one does not call obCreate or set vertex flags. The
	    // copy gets the original's subtype and its own clone of the polygon, and a null polygon
	    // stays null.
	    polygon_obj = ((WelvirioParallelogram)orig_obj).polygon_obj==null ? null : ((WelvirioParallelogram)orig_obj).polygon_obj.obClone( msg);
    }

    // Constructor. Parallelogram creates itself based on the message.
    	[System.Diagnostics.DebuggerHidden]
	internal WelvirioParallelogram( WelvirioMessage msg)
    {
	object_type = WelvirioLowObject.WELVIRIO_PARALLELOGRAM; 
	obj_flags = (int)WelvirioConstants.WELVIRIO_GROUP_UPDATE;
	// Every field beyond the object type and flags comes from the stream, so type and polygon_obj
	// are only set once paReadWrite has run.
	paReadWrite( msg);
    }

    // Write/read
    private int paReadWrite( WelvirioMessage msg)
    {
	WelvirioObject pt_array;


	// Streams older than version 92 hold no subtype byte, so reading them assumes a normal
	// parallelogram and consumes nothing. Otherwise the byte is written or read according to the
	// stream's open mode.
	if( msg.type == (int)WelvirioConstants.WELVIRIO_READ && ((WelvirioSLMessage)(msg)).version < 92 )
	    type = (byte)WelvirioParallType.WELVIRIO_NORMAL_PARALLELOGRAM;
	else
	if( ((WelvirioSLMessage)(msg)).stream.open_mode == (int)WelvirioConstants.WELVIRIO_WRITE ) 
	    ((WelvirioSLMessage)(msg)).stream.WriteByte( type );
	else
	    type = (byte)((WelvirioSLMessage)(msg)).stream.ReadByte();

	if( ((WelvirioSLMessage)(msg)).stream.open_mode == (int)WelvirioConstants.WELVIRIO_WRITE ) 
	    ((WelvirioSLMessage)(msg)).stream.WriteObject( polygon_obj ); 
	else 
	    polygon_obj = ((WelvirioSLMessage)(msg)).stream.ReadObject(); 


	// On reads of streams older than version 26, vertex 3 gets the relative-transform flag the
	// constructors would have set.
	if( msg.type == (int)WelvirioConstants.WELVIRIO_READ && ((WelvirioSLMessage)(msg)).version < 26  )
	{
		int index;
	    index = 3;
	    pt_array = ((WelvirioPolygon)polygon_obj).pt_array;
	    {
		WelvirioObject point_obj = (WelvirioObject)((WelvirioDynArray)(pt_array)).array[index];
		WelvirioObject data_obj = ((WelvirioDataPoint)(point_obj)).data_obj;

		data_obj.dynamic_flag = (int)WelvirioConstants.WELVIRIO_RELATIVE_XF;
	    }

	}

	return 0;
    }

    // Traverse the object hierarchy applying the given message
    // to all children. Used for messages of an "object" type.
	private int paTraverse( WelvirioMessage msg)
	{
	    return polygon_obj.obSendMessage( msg );
	}

    // Traverse the object hierarchy applying the given message
    // to all children. Call Clean Up callbacks.
	private int paTraverseCP( WelvirioMessage msg)
	{
	    WelvirioObject polygon_o = polygon_obj;
	    WelvirioObject pt_array = ((WelvirioPolygon)(polygon_o)).pt_array;
	    int status = 0;
	    WelvirioObject point_obj;

	    ((WelvirioDynArray)(pt_array)).current_index = -1;
	    // Starting the cursor at -1 and pre-incrementing visits indices 0 to 2 only, so vertex 3
	    // never gets this message. For a rectangle, vertex 1 is skipped as well. Statuses are
	    // OR-combined, so any nonzero child status makes the result nonzero.
	    for( int i = 0 ; i < 3 ; i++ ) 
	    {
                point_obj = (WelvirioObject)((WelvirioDynArray)(pt_array)).array[++((WelvirioDynArray)(pt_array)).current_index];
		if( i != 1 || type != (byte)WelvirioParallType.WELVIRIO_RECTANGLE )
		    status |= point_obj.obSendMessage( msg );
	    }

	    return status;
	}

    // Setup control points
    private int paDISetup( WelvirioMessage msg)
    {
	// a006 makes paDICreate run only on the first setup, or after paChange clears the flag; the
	// polygon receives the message every time.
	if( !a006 )
	{
	    paDICreate( msg);
	    a006 = true;
	}

	polygon_obj.obSendMessage( msg );
	return 0;
    }

    // Create control vertices
    private int paDICreate( WelvirioMessage msg)
    {
	const double epsilon = 1e-10;
	WelvirioObject pt_array, point_obj, data_obj;
	WelvirioGDataValue dv0, dv1, dv2, dv3;
	int ii;
	WelvirioMessage gen_msg;

	gen_msg = WelvirioUtil.NewMessage( (int)WelvirioConstants.WELVIRIO_SETUP_CONTROL_POINTS );

    // point_dv is static, so its four slots are shared by every parallelogram and refilled on each
    // call before being read below.
    if( point_dv == null )
    point_dv = new WelvirioObject[ 4 ];

	pt_array = ((WelvirioPolygon)(polygon_obj)).pt_array;
	((WelvirioDynArray)(pt_array)).current_index = -1;
	// Every vertex's data value is recorded, but only the given vertices get a setup message, and
	// only when their setup is not yet valid. The given vertices are all but 3, and also not 1 for
	// a rectangle; the switch's continue skips the rest.
	for( ii = 0 ; ii < 4 ; ii++ ) 
	{
            point_obj = (WelvirioObject)((WelvirioDynArray)(pt_array)).array[++((WelvirioDynArray)(pt_array)).current_index];
	    data_obj = ((WelvirioDataPoint)(point_obj)).data_obj;
	    point_dv[ ii ] = data_obj;

	    switch( type )
	    {
	    case (byte)WelvirioParallType.WELVIRIO_RECTANGLE: if( ii == 1 || ii == 3 )  continue; break;

	    case (byte)WelvirioParallType.WELVIRIO_NORMAL_PARALLELOGRAM:
	    default: if( ii == 3 ) continue; break;
	    }

	    if( data_obj.setup_valid == false )
		data_obj.obSendMessage( gen_msg );
	}

	dv0 = (WelvirioGDataValue)point_dv[ 0 ];
	dv1 = (WelvirioGDataValue)point_dv[ 1 ];
	dv2 = (WelvirioGDataValue)point_dv[ 2 ];
	dv3 = (WelvirioGDataValue)point_dv[ 3 ];

	// For a normal parallelogram the expression reduces to dv3 = dv0 + dv2 - dv1, the corner
	// opposite dv1. With dv0=(0,1,0), dv1=(0,0,0) and dv2=(2,0,0), it gives dv3=(2,1,0). The
	// inputs are transformed xf_value fields, and the result goes to the value field.
	if( type != (byte)WelvirioParallType.WELVIRIO_RECTANGLE )
	{
	    dv3.value.x = dv1.xf_value.x + dv0.xf_value.x - dv1.xf_value.x +
		dv2.xf_value.x - dv1.xf_value.x;
	    dv3.value.y = dv1.xf_value.y + dv0.xf_value.y - dv1.xf_value.y +
		dv2.xf_value.y - dv1.xf_value.y;
	    dv3.value.z = dv1.xf_value.z + dv0.xf_value.z - dv1.xf_value.z +
		dv2.xf_value.z - dv1.xf_value.z;
	    
	    // Components within 1e-10 of zero are snapped to exactly 0.0, which drops rounding residue
	    // left by the subtractions.
	    if( dv3.value.x < epsilon && dv3.value.x > -epsilon ) 
		dv3.value.x = 0.0;
	    if( dv3.value.y < epsilon && dv3.value.y > -epsilon ) 
		dv3.value.y = 0.0;
	    if( dv3.value.z < epsilon && dv3.value.z > -epsilon ) 
		dv3.value.z = 0.0;	    

	    // The computed vertex is propagated with obChangeUntilGen only if its own setup is already
	    // valid.
	    if( dv3.setup_valid ) {
        dv3.obChangeUntilGen(null, this);
	    }
	}	    
	else
	{
	    // A rectangle takes x from one given corner and y and z from the other. With dv0=(0,3,0)
	    // and dv2=(4,0,0), this gives dv1=(0,0,0) and dv3=(4,3,0), so the sides stay parallel to
	    // the x and y axes.
	    dv1.value.x = dv0.xf_value.x;
	    dv1.value.y = dv2.xf_value.y;
	    dv1.value.z = dv2.xf_value.z;

	    dv3.value.x = dv2.xf_value.x;
	    dv3.value.y = dv0.xf_value.y;
	    dv3.value.z = dv0.xf_value.z;

	    if( dv1.value.x < epsilon && dv1.value.x > -epsilon ) 
		dv1.value.x = 0.0;
	    if( dv1.value.y < epsilon && dv1.value.y > -epsilon ) 
		dv1.value.y = 0.0;
	    if( dv1.value.z < epsilon && dv1.value.z > -epsilon ) 
		dv1.value.z = 0.0;

	    if( dv3.value.x < epsilon && dv3.value.x > -epsilon ) 
		dv3.value.x = 0.0;
	    if( dv3.value.y < epsilon && dv3.value.y > -epsilon ) 
		dv3.value.y = 0.0;
	    if( dv3.value.z < epsilon && dv3.value.z > -epsilon ) 
		dv3.value.z = 0.0;


	    if( point_dv[1].setup_valid ) { 			
            point_dv[1].obChangeUntilGen(null, this);
        }

	    if( point_dv[3].setup_valid ) { 
            point_dv[3].obChangeUntilGen(null, this);
        }
	}

	// The setup message is returned to the message cache once every given vertex has been sent it.
	WelvirioUtil.FreeCacheObject( gen_msg, (int)WelvirioCachedType.WELVIRIO_MSG_CACHE );
	gen_msg = null;
	return 0;
    }

    // Point changed, regenerate
    private int paChange( WelvirioMessage msg)
    {
	WelvirioObject changed_obj, control_obj;
	WelvirioObject pt_array;


	// Only changes aimed at this object's polygon and with a known origin are considered; anything
	// else returns 0 with no effect.
	if( ((WelvirioBaseChangeMessage)msg).selected_object != polygon_obj )
	    return 0;

	if( (changed_obj = ((WelvirioBaseChangeMessage)(msg)).origin) == null )
	    return 0;

	pt_array = ((WelvirioPolygon)(polygon_obj)).pt_array;
	((WelvirioDynArray)(pt_array)).current_index = -1;
	for( int ii = 0 ; ii < 4 ; ii++ ) 
	{
        control_obj = (WelvirioObject)((WelvirioDynArray)(pt_array)).array[++((WelvirioDynArray)(pt_array)).current_index];
	    control_obj = ((WelvirioDataPoint)(control_obj)).data_obj;

	    // The first vertex whose data value has lost its setup marks the geometry as changed and
	    // clears a006, so the next setup message reruns paDICreate. Later vertices are not
	    // checked.
	    if( !control_obj.setup_valid )
	    {
		geom_changed = true;
		a006 = false;
		break;
	    }
	}

	return 0;
    }

    /// <summary>	
    /// Returns a specified attribute value associated with the object.
    /// </summary>
    public object GetSpecAttribute( int attr)
    {
	switch( attr )
	{
	// Attribute 60 returns the polygon itself. The listed IDs are answered by the polygon, and any
	// other ID reports a system error and returns null.
	case 60: return polygon_obj; 

	case 32:
	case 34:
	case 35:
	case 37:
	case 38:
	case 67:
	case 173:
	case 174:
	case 175:
	case 176:
	case 177:
	case 178:
	case 179:
	case 180:
	case 181:
	case 182:
	case 183:
	case 184:
	case 236:
	case 240:
	case 242:
	    return ((WelvirioInterface)(polygon_obj)).GetSpecAttribute( attr);
	
	default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioError.Code.GS_SYSTEM_ERROR, null );
	    return null;
	}
    }

    /// <summary>
    /// Sets the value of a specified attribute associated with the object.
    /// </summary>
    public bool SetSpecAttribute( int attr, object value)
    {
	switch( attr )
	{
	// Attribute 60 replaces polygon_obj with the given object. The listed IDs are forwarded to the
	// polygon, and any other ID reports a system error and returns false.
	case 60: polygon_obj = (WelvirioObject)value; return true;

	case 32:
	case 34:
	case 35:
	case 37:
	case 38:
	case 67:
	case 173:
	case 174:
	case 175:
	case 176:
	case 177:
	case 178:
	case 179:
	case 180:
	case 181:
	case 182:
	case 183:
	case 184:
	case 236:
	case 240:
	case 242:
	    return ((WelvirioInterface)(polygon_obj)).SetSpecAttribute( attr, value );

	default: WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioError.Code.GS_SYSTEM_ERROR, null );	return false;
	}
    }

    // Process a message.
    public int SendMessage( WelvirioMessage msg)
    {

	// The numbered message types go straight to the polygon. Control-point generation goes through
	// paTraverseCP so the computed vertices are skipped, and unrecognised types return 0.
	switch( msg.type )
	{
	case 5:
	case 7:
	case 22:
	case 23:
	case 25:
	case 26:
	case 29:
	case 30:
	case 31:
	case 32:
	case 33:
	case 34:
	case 35:
	case 38:
	case 39:
	case 41:
	    return paTraverse( msg );

	case (int)WelvirioConstants.WELVIRIO_GEN_CONTROL_POINTS: return paTraverseCP( msg );

	case (int)WelvirioConstants.WELVIRIO_DRAW_APPEND: return obAddToDrawList( msg );
	case (int)WelvirioConstants.WELVIRIO_DRAW_REMOVE: return obDeleteFromDrawList( msg );
	case (int)WelvirioConstants.WELVIRIO_SETUP_CONTROL_POINTS: return paDISetup( msg );
	case (int)WelvirioConstants.WELVIRIO_CHANGE_MESSAGE: return paChange( msg);
	case (int)WelvirioConstants.WELVIRIO_READ_WRITE: return paReadWrite( msg);
	default: return 0;
	}
    }

} // WelvirioParallelogram
}
