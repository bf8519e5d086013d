/*
 * Holds the attributes of a box as separate sub-objects: an offset, a fill color, an edge color, a
 * line width, a line type and a fill type. Three constructors create them: one builds defaults,
 * one clones another instance's sub-objects, and one fills them from a stream through baReadWrite.
 * SendMessage routes change notices to baChange, writes to baReadWrite, and a set of numeric
 * message codes to baTraverse, which forwards them to every sub-object. GetSpecAttribute and
 * SetSpecAttribute map attribute ids, several of them aliases, onto the same fields.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
namespace MiveMex
{
public class WelvirioBoxAttr : WelvirioObject, WelvirioInterface
{
// Second attribute id that reads the fill color.
private const int FILL_COLOR_ALT_XP = 237;

/// <summary>
/// baTraverse calls each of these fields without a null check, so all six must be non-null before a
/// traversal message arrives.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject box_offset_obj = null; // WelvirioObject type WELVIRIO_DATA_POINT (Resource object role = WelvirioRole.UNDEFINED).

[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject fill_color_obj = null; // WelvirioObject type WELVIRIO_DATA_POINT (Resource object role = WelvirioRole.COLOR).

[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject edge_color_obj = null; // WelvirioObject type WELVIRIO_DATA_POINT (Resource object role = WelvirioRole.COLOR).

[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject line_width_obj = null; // WelvirioObject type WELVIRIO_DATA_POINT (Resource object role = WelvirioRole.UNDEFINED).

[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject line_type_obj = null; // WelvirioObject type WELVIRIO_DATA_POINT (Resource object role = WelvirioRole.UNDEFINED).

[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WelvirioObject fill_type_obj = null; // WelvirioObject type WELVIRIO_DATA_POINT (Resource object role = WelvirioRole.UNDEFINED).



// Constructor creating a new empty object.
public WelvirioBoxAttr() : base()
{
object_type = WelvirioObject.BOX_ATTR;
object_category = 0;
obCreate();
// The defaults are a white fill color (1,1,1), a line width of 1.0 and a fill type of 3.0. The
// offset, edge color and line type keep whatever value a new data point starts with.
box_offset_obj = new WelvirioGDataPoint(WelvirioRole.UNDEFINED_XR, null);
fill_color_obj = new WelvirioGDataPoint(WelvirioRole.COLOR_XR, null);
((WelvirioGDataValue)((WelvirioDataPoint)fill_color_obj).data_obj).value.x = 1.0;
((WelvirioGDataValue)((WelvirioDataPoint)fill_color_obj).data_obj).value.y = 1.0;
((WelvirioGDataValue)((WelvirioDataPoint)fill_color_obj).data_obj).value.z = 1.0;
edge_color_obj = new WelvirioGDataPoint(WelvirioRole.COLOR_XR, null);
line_width_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)line_width_obj).data_obj).value = 1.0;
line_type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
fill_type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)fill_type_obj).data_obj).value = 3.0;
}


// Copying constructor used by Clone().
private WelvirioBoxAttr( WelvirioObject orig_obj, WelvirioMessage msg) : base()
{
object_type = WelvirioObject.BOX_ATTR;
object_category = 0;
// The cast requires orig_obj to be a WelvirioBoxAttr. Each non-null sub-object is replaced by its
// own obClone result, made with the same msg, instead of sharing the reference; a null field stays
// null.
WelvirioBoxAttr obj = (WelvirioBoxAttr)orig_obj;
box_offset_obj = (obj.box_offset_obj == null) ? null : obj.box_offset_obj.obClone(msg);
fill_color_obj = (obj.fill_color_obj == null) ? null : obj.fill_color_obj.obClone(msg);
edge_color_obj = (obj.edge_color_obj == null) ? null : obj.edge_color_obj.obClone(msg);
line_width_obj = (obj.line_width_obj == null) ? null : obj.line_width_obj.obClone(msg);
line_type_obj = (obj.line_type_obj == null) ? null : obj.line_type_obj.obClone(msg);
fill_type_obj = (obj.fill_type_obj == null) ? null : obj.fill_type_obj.obClone(msg);
}


// Clone function.
public WelvirioObject Clone( WelvirioMessage msg )
{
return new WelvirioBoxAttr( this, msg );
}


// Constructor used by Read().
[DebuggerHidden]
internal WelvirioBoxAttr( WelvirioMessage msg ) : base()
{
object_type = WelvirioObject.BOX_ATTR;
object_category = 0;
// The fields start null here and are filled only by baReadWrite, so msg must be a
// WelvirioSLMessage whose stream is reading.
baReadWrite( msg );
}


/// <summary>
/// One method serves both directions, and io_stream.msg_type picks writing or reading. The fixed
/// order of the six fields is the stream layout, so both directions must keep it, and reordering
/// breaks data written earlier.
/// </summary>
int baReadWrite( WelvirioMessage msg )
{
WelvirioSLMessage sl_msg = (WelvirioSLMessage)msg;
if ( sl_msg.io_stream.msg_type == WelvirioMessage.WRITE_OBJECTS )
sl_msg.io_stream.WriteObject( box_offset_obj );
else 
box_offset_obj = sl_msg.io_stream.ReadObject();
if ( (msg.msg_type == WelvirioMessage.READ_OBJECTS) && (sl_msg.version < 60 
))
{
WelvirioObject tmp = new WelvirioGDataPoint(
WelvirioRole.UNDEFINED_XR, null );
int val = (int)( (WelvirioDDataValue)((WelvirioDataPoint)box_offset_obj).data_obj ).
value;
((WelvirioGDataValue)((WelvirioDataPoint)tmp).data_obj).value.x = val;
((WelvirioGDataValue)((WelvirioDataPoint)tmp).data_obj).value.y = val;
box_offset_obj = tmp;
}
if ( sl_msg.io_stream.msg_type == WelvirioMessage.WRITE_OBJECTS )
sl_msg.io_stream.WriteObject( fill_color_obj );
else fill_color_obj = sl_msg.io_stream.ReadObject();
if ( sl_msg.io_stream.msg_type == WelvirioMessage.WRITE_OBJECTS )
sl_msg.io_stream.WriteObject( edge_color_obj );
else edge_color_obj = sl_msg.io_stream.ReadObject();
if ( sl_msg.io_stream.msg_type == WelvirioMessage.WRITE_OBJECTS )
sl_msg.io_stream.WriteObject( line_width_obj );
else line_width_obj = sl_msg.io_stream.ReadObject();
if ( sl_msg.io_stream.msg_type == WelvirioMessage.WRITE_OBJECTS )
sl_msg.io_stream.WriteObject( line_type_obj );
else line_type_obj = sl_msg.io_stream.ReadObject();
if ( sl_msg.io_stream.msg_type == WelvirioMessage.WRITE_OBJECTS )
sl_msg.io_stream.WriteObject( fill_type_obj );
else fill_type_obj = sl_msg.io_stream.ReadObject();
return 0;
}


/// <summary>
/// Forwards the message to the sub-objects in the same order as the stream layout and always
/// returns 0.
/// </summary>
int baTraverse( WelvirioMessage msg )
{
box_offset_obj.obSendMessage( msg );
fill_color_obj.obSendMessage( msg );
edge_color_obj.obSendMessage( msg );
line_width_obj.obSendMessage( msg );
line_type_obj.obSendMessage( msg );
fill_type_obj.obSendMessage( msg );
return 0;
}


/// <summary>
/// Only a change to the offset, the line width or the fill type can alter the box's extent, so only
/// those three set a bounds flag. The loop climbs parents, skips any with object_category below 3,
/// flags the first ancestor at 3 or above, and stops without flagging if it reaches the root. For
/// example, with a parent of category 1 and a grandparent of category 4, only the grandparent is
/// marked.
/// </summary>
int baChange( WelvirioMessage msg )
{
Object obj = ((WelvirioBaseChangeMessage)msg).change_object;
if ( obj == box_offset_obj || obj == line_width_obj || obj == fill_type_obj 
)
{
WelvirioObject obj1 = this;
while ( true )
{
obj1 = WelvirioHUtil.obGetParent(obj1);
if ( obj1 == null )
break;
if ( obj1.object_category < 3 )
continue;
obj1.bounds_dirty = true;
break;
}
}

return 0;
}


// "interface" access to private fields.
public object GetSpecAttribute( int attr )
{
// Alias ids return the same object, such as COLOR_XP and EDGE_COLOR_XP. An unknown id is reported
// to the error handler and yields null.
switch ( attr )
{
case WelvirioAttributeDefinitions.BOX_OFFSET_XP:
return box_offset_obj;

case WelvirioAttributeDefinitions.FILL_COLOR_XP:
case FILL_COLOR_ALT_XP:
return fill_color_obj;

case WelvirioAttributeDefinitions.EDGE_COLOR_XP:
case WelvirioAttributeDefinitions.COLOR_XP:
return edge_color_obj;

case WelvirioAttributeDefinitions.LINE_WIDTH_XP:
case WelvirioAttributeDefinitions.BOX_WIDTH_XP:
return line_width_obj;

case WelvirioAttributeDefinitions.LINE_TYPE_XP:
case WelvirioAttributeDefinitions.BOX_TYPE_XP:
return line_type_obj;

case WelvirioAttributeDefinitions.FILL_TYPE_XP:
case WelvirioAttributeDefinitions.SHADOW_TYPE_XP:
return fill_type_obj;

default:
WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioObject.ERROR, null );
break;
}

return null;
}

/// <summary>
/// When the current field is a data point, the new value is written into it through SetAttr, which
/// keeps the existing object. Otherwise the field is replaced by attr_obj, and true means the new
/// field is non-null. The cast throws InvalidCastException if attr_obj is not a WelvirioObject.
/// </summary>
public bool SetSpecAttribute( int attr, Object attr_obj )
{
switch ( attr )
{
case WelvirioAttributeDefinitions.BOX_OFFSET_XP:
if ( box_offset_obj != null && box_offset_obj.object_type == WelvirioObject.
WELVIRIO_DATA_POINT )
return WelvirioAttribute.SetAttr( box_offset_obj, attr_obj );
return ( ( box_offset_obj = (WelvirioObject)attr_obj ) != null ) ? true : false;

case WelvirioAttributeDefinitions.FILL_COLOR_XP:
if ( fill_color_obj != null && fill_color_obj.object_type == WelvirioObject.
WELVIRIO_DATA_POINT )
return WelvirioAttribute.SetAttr( fill_color_obj, attr_obj );
return ( ( fill_color_obj = (WelvirioObject)attr_obj ) != null ) ? true : false;

case WelvirioAttributeDefinitions.EDGE_COLOR_XP:
case WelvirioAttributeDefinitions.COLOR_XP:
if ( edge_color_obj != null && edge_color_obj.object_type == WelvirioObject.
WELVIRIO_DATA_POINT )
return WelvirioAttribute.SetAttr( edge_color_obj, attr_obj );
return ( ( edge_color_obj = (WelvirioObject)attr_obj ) != null ) ? true : false;

case WelvirioAttributeDefinitions.LINE_WIDTH_XP:
case WelvirioAttributeDefinitions.BOX_WIDTH_XP:
if ( line_width_obj != null && line_width_obj.object_type == WelvirioObject.
WELVIRIO_DATA_POINT )
return WelvirioAttribute.SetAttr( line_width_obj, attr_obj );
return ( ( line_width_obj = (WelvirioObject)attr_obj ) != null ) ? true : false;

case WelvirioAttributeDefinitions.LINE_TYPE_XP:
case WelvirioAttributeDefinitions.BOX_TYPE_XP:
if ( line_type_obj != null && line_type_obj.object_type == WelvirioObject.
WELVIRIO_DATA_POINT )
return WelvirioAttribute.SetAttr( line_type_obj, attr_obj );
return ( ( line_type_obj = (WelvirioObject)attr_obj ) != null ) ? true : false;

case WelvirioAttributeDefinitions.FILL_TYPE_XP:
case WelvirioAttributeDefinitions.SHADOW_TYPE_XP:
if ( fill_type_obj != null && fill_type_obj.object_type == WelvirioObject.
WELVIRIO_DATA_POINT )
return WelvirioAttribute.SetAttr( fill_type_obj, attr_obj );
return ( ( fill_type_obj = (WelvirioObject)attr_obj ) != null ) ? true : false;

default:
WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioObject.ERROR, null );
break;
}

return false;
}

public int SendMessage( WelvirioMessage msg )
{
// Message types not listed here are ignored and return 0.
switch ( msg.msg_type )
{
case WelvirioMessage.CHANGE:
return baChange( msg );
case WelvirioMessage.WRITE_OBJECTS:
return baReadWrite( msg );
// Each of these numeric codes is handed unchanged to every sub-object through baTraverse.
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
return baTraverse( msg );
default:
return 0;
}
}
}
}
