/*
 * Stores a color table (object_type 22) as seven attribute objects and routes messages to them.
 * SendMessage passes message type 36 to ctReadWrite, which writes or reads the fields in one fixed
 * order. It passes a set of other message types to ctTraverse, which forwards them to each field.
 * GetSpecAttribute and SetSpecAttribute map numeric codes onto six fields; pastel_level_obj has no
 * code and is reached only through construction, cloning, traversal and ctReadWrite.
 */
namespace MiveMex
{
public class WelvirioColorTable : WelvirioObject, WelvirioInterface
{
internal WelvirioObject type_obj;
internal WelvirioObject color_factor_obj;
internal WelvirioObject num_grades_obj;
internal WelvirioObject pattern_factor_obj;
internal WelvirioObject color_obj;
internal WelvirioObject color_correction_obj;
internal WelvirioObject pastel_level_obj;

/// <summary>
/// The defaults set here are type 2, pattern factor 1, color (1,1,1) and color correction 1;
/// color_factor_obj, num_grades_obj and pastel_level_obj keep whatever value a new data point has.
/// </summary>
public WelvirioColorTable()
{
object_type = 22;
obj_flags = 0;
obCreate();
type_obj = new WelvirioDDataPoint ( WelvirioRole.UNDEFINED_XR,null );
((WelvirioDDataValue)((WelvirioDataPoint)type_obj).data_obj).value = 2;
color_factor_obj = new WelvirioDDataPoint ( WelvirioRole.UNDEFINED_XR,null );
num_grades_obj = new WelvirioDDataPoint ( WelvirioRole.UNDEFINED_XR,null );
pattern_factor_obj = new WelvirioDDataPoint ( WelvirioRole.UNDEFINED_XR,null );
((WelvirioDDataValue)((WelvirioDataPoint)pattern_factor_obj).data_obj).value = 1;
color_obj = new WelvirioGDataPoint ( WelvirioRole.COLOR_XR,null );
((WelvirioGDataValue)((WelvirioDataPoint)color_obj).data_obj).value.x = 1;
((WelvirioGDataValue)((WelvirioDataPoint)color_obj).data_obj).value.y = 1;
((WelvirioGDataValue)((WelvirioDataPoint)color_obj).data_obj).value.z = 1;
color_correction_obj = new WelvirioDDataPoint ( WelvirioRole.UNDEFINED_XR,null );
((WelvirioDDataValue)((WelvirioDataPoint)color_correction_obj).data_obj).value = 1;
pastel_level_obj = new WelvirioDDataPoint ( WelvirioRole.UNDEFINED_XR,null );
}

/// <summary>
/// Builds the table entirely from the message stream, so every field comes from ctReadWrite.
/// </summary>
internal WelvirioColorTable ( WelvirioMessage msg )
{
object_type = 22;
obj_flags = 0;
ctReadWrite ( msg );
}

/// <summary>
/// Each field is cloned with the same message, and a null field in the source stays null in the
/// copy.
/// </summary>
private WelvirioColorTable ( WelvirioObject orig_obj, WelvirioMessage msg )
{
object_type = 22;
obj_flags = 0;
type_obj = ((WelvirioColorTable)orig_obj).type_obj == null ? null : ((WelvirioColorTable)orig_obj).type_obj.obClone ( msg );
color_factor_obj = ((WelvirioColorTable)orig_obj).color_factor_obj == null ? null : ((WelvirioColorTable)orig_obj).color_factor_obj.obClone ( msg );
num_grades_obj = ((WelvirioColorTable)orig_obj).num_grades_obj == null ? null : ((WelvirioColorTable)orig_obj).num_grades_obj.obClone ( msg );
pattern_factor_obj = ((WelvirioColorTable)orig_obj).pattern_factor_obj == null ? null : ((WelvirioColorTable)orig_obj).pattern_factor_obj.obClone ( msg );
color_obj = ((WelvirioColorTable)orig_obj).color_obj == null ? null : ((WelvirioColorTable)orig_obj).color_obj.obClone ( msg );
color_correction_obj = ((WelvirioColorTable)orig_obj).color_correction_obj == null ? null : ((WelvirioColorTable)orig_obj).color_correction_obj.obClone ( msg );
pastel_level_obj = ((WelvirioColorTable)orig_obj).pastel_level_obj == null ? null : ((WelvirioColorTable)orig_obj).pastel_level_obj.obClone ( msg );
}

public WelvirioObject Clone ( WelvirioMessage msg )
{
return new WelvirioColorTable ( this, msg );
}

/// <summary>
/// Sends the message to all seven fields in the same order that ctReadWrite uses.
/// </summary>
private int ctTraverse ( WelvirioMessage msg )
{
type_obj.obSendMessage ( msg );
color_factor_obj.obSendMessage ( msg );
num_grades_obj.obSendMessage ( msg );
pattern_factor_obj.obSendMessage ( msg );
color_obj.obSendMessage ( msg );
color_correction_obj.obSendMessage ( msg );
pastel_level_obj.obSendMessage ( msg );
return 0;
}

/// <summary>
/// Open mode 36 writes and any other mode reads. Writing and reading must go through the fields in
/// this same order, or data written earlier loads into the wrong fields.
/// </summary>
private int ctReadWrite ( WelvirioMessage msg )
{
WelvirioStream str = ((WelvirioSLMessage)msg).stream;
if ( str.open_mode == 36 )
 str.WriteObject ( type_obj );
else
 type_obj = str.ReadObject ();
if ( str.open_mode == 36 )
 str.WriteObject ( color_factor_obj );
else
 color_factor_obj = str.ReadObject ();
if ( str.open_mode == 36 )
 str.WriteObject ( num_grades_obj );
else
 num_grades_obj = str.ReadObject ();
if ( str.open_mode == 36 )
 str.WriteObject ( pattern_factor_obj );
else
 pattern_factor_obj = str.ReadObject ();
if ( str.open_mode == 36 )
 str.WriteObject ( color_obj );
else
 color_obj = str.ReadObject ();
if ( str.open_mode == 36 )
 str.WriteObject ( color_correction_obj );
else
 color_correction_obj = str.ReadObject ();
// When loading data whose version is below 91, no pastel level is read; a fresh default point is
// created so the field is never left null.
if ( msg.type == 37 && ((WelvirioSLMessage)msg).version < 91 )
 pastel_level_obj = new WelvirioDDataPoint ( WelvirioRole.UNDEFINED_XR,null );
else if ( str.open_mode == 36 )
 str.WriteObject ( pastel_level_obj );
else
 pastel_level_obj = str.ReadObject ();
return 0;
}

public object GetSpecAttribute ( int sa )
{
// Codes map to fields as follows: 96 type, 97 color factor, 98 num_grades, 95 pattern factor, 33
// color, 101 color correction.
switch ( sa )
{
case 96:
 return type_obj;
case 97:
 return color_factor_obj;
case 98:
 return num_grades_obj;
case 95:
 return pattern_factor_obj;
// These three codes are accepted without an error but have no value; unknown codes go to
// ErrorHandler and also return null.
case 134:
case 135:
case 136:
 return null;
case 33:
 return color_obj;
case 101:
 return color_correction_obj;
default:
 WelvirioGlobal.ErrorHandler ( "Invalid default case.",0,null );
 return null;
}

}

/// <summary>
/// An existing attribute with object_type of 3 receives the value in place; otherwise the passed object
/// replaces the field and the result reports whether it was non-null.
/// </summary>
public bool SetSpecAttribute ( int sa, object attr )
{
switch ( sa )
{
case 96:
 if ( type_obj != null && type_obj.object_type == 3 )
  return WelvirioAttribute.SetAttr ( type_obj, attr );
 return (type_obj = (WelvirioObject)attr) != null;
case 97:
 if ( color_factor_obj != null && color_factor_obj.object_type == 3 )
  return WelvirioAttribute.SetAttr ( color_factor_obj, attr );
 return (color_factor_obj = (WelvirioObject)attr) != null;
case 98:
 if ( num_grades_obj != null && num_grades_obj.object_type == 3 )
  return WelvirioAttribute.SetAttr ( num_grades_obj, attr );
 return (num_grades_obj = (WelvirioObject)attr) != null;
case 95:
 if ( pattern_factor_obj != null && pattern_factor_obj.object_type == 3 )
  return WelvirioAttribute.SetAttr ( pattern_factor_obj, attr );
 return (pattern_factor_obj = (WelvirioObject)attr) != null;
case 33:
 if ( color_obj != null && color_obj.object_type == 3 )
  return WelvirioAttribute.SetAttr ( color_obj, attr );
 return (color_obj = (WelvirioObject)attr) != null;
case 101:
 if ( color_correction_obj != null && color_correction_obj.object_type == 3 )
  return WelvirioAttribute.SetAttr ( color_correction_obj, attr );
 return (color_correction_obj = (WelvirioObject)attr) != null;
// Matching the getter, these codes are accepted and nothing is stored.
case 134:
case 135:
case 136:
 return false;
default:
 WelvirioGlobal.ErrorHandler ( "Invalid default case.",0,null );
 return false;
}
}

public int SendMessage ( WelvirioMessage msg )
{
// The return value is 0 for message types the table ignores and 1 for type 19.
switch ( msg.type )
{
case 36:
 return ctReadWrite ( msg );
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
 return ctTraverse ( msg );
case 19:
 return 1;
default:
 return 0;
}

}
}
}
