/*
 * Holds a named tag with a data source, comment, type byte, flatten and enabled flags, and an
 * optional transform object. The public constructors set the object type, call obCreate, and fall
 * back to DATA_TAG for unknown types. Cloning copies the fields and clones the transform with the
 * same message. SendMessage routes pass messages to TgSetup, traversal messages to TgTraverse and
 * stream messages to TgReadWrite, which moves every field in one fixed order; attributes are read
 * and set by numeric id.
 */
using System;

namespace MiveMex {
public class WelvirioTag: WelvirioObject, WelvirioInterface
{
/****
* Package Level Fields (variables) 
****/

internal string tag_name;    /* name of the tag	*/
internal string tag_source;  /* data source of the tag	*/
internal byte   tag_type;    /* tag type	*/
internal string comment;     /* Comment.	*/

internal WelvirioObject  transform;	  /* optional transform	*/
internal bool		flatten = false;
internal bool		enabled;

/*----------------------------------------------------------------------
*  Create a WELVIRIO Tag Object.
*       tag_name_p	Tag name.
*       tag_source_p	Tag data source.
*       tag_comment_p	Tag comment.
*       tag_type_p	Tag type.
*/
 public WelvirioTag( string tag_name_p, string tag_source_p, 
               string tag_comment_p, WelvirioTagType tag_type_p ) 
{
	obj_type = 36;
	obj_flags = 0;
	obCreate();

	// Only the three listed tag types are kept; any other value becomes DATA_TAG.
	if(
	   tag_type_p != WelvirioTagType.DATA_TAG &&
	   tag_type_p != WelvirioTagType.ATTR_TAG &&
	   tag_type_p != WelvirioTagType.LOGIC_TAG )
	{
	   // A zero type is replaced silently, while any other unknown value is also reported before
	   // the fallback.
	   if( tag_type_p != 0 )
	      WelvirioGlobal.ErrorHandler( "Invalid tag type, using DATA_TAG type.",
		   2, null );
	   tag_type_p = WelvirioTagType.DATA_TAG;
	}

	tag_name = tag_name_p;
	tag_source = tag_source_p;
	// The enum is stored as one byte, the same byte TgReadWrite writes and reads.
	tag_type = (byte)tag_type_p;
	comment = tag_comment_p;
	enabled = true;
}

public WelvirioTag( string tag_name_p, string tag_source_p, string tag_comment_p ) 
{
	obj_type = 36;
	obj_flags = 0;
	obCreate();

	tag_name = tag_name_p;
	tag_source = tag_source_p;
	tag_type = (byte)WelvirioTagType.DATA_TAG;
	comment = tag_comment_p;
	enabled = true;
}

/*----------------------------------------------------------------------
* Clones this WelvirioTag with the subtree.
*/
private WelvirioTag( WelvirioObject orig_obj, WelvirioMessage msg )
{
	obj_type = 36;
	obj_flags = 0;

	tag_name = ((WelvirioTag)orig_obj).tag_name;
	tag_source = ((WelvirioTag)orig_obj).tag_source;
	tag_type = ((WelvirioTag)orig_obj).tag_type;
	comment = ((WelvirioTag)orig_obj).comment;

	// The transform is cloned rather than shared, so the copy gets its own subtree; a null
	// transform stays null.
	transform = ((WelvirioTag)orig_obj).transform == null ? 
	 null : ((WelvirioTag)orig_obj).transform.obClone( msg );
	flatten = ((WelvirioTag)orig_obj).flatten;
	enabled = ((WelvirioTag)orig_obj).enabled;
}

public WelvirioObject Clone( WelvirioMessage msg )
{
	return new WelvirioTag( (WelvirioObject)this, msg );
}

/*************************************************
* Messages
*/
internal WelvirioTag( WelvirioMessage msg )
{
	obj_type = 36;
	obj_flags = 0;
	TgReadWrite( msg );
}

/***********************************************************************/
/*
* Read/write the tag.
*/
int TgReadWrite( WelvirioMessage msg )
{
	WelvirioSLMessage sl_msg = (WelvirioSLMessage)msg;
	// One routine serves both directions: stream mode 36 means writing, any other mode means
	// reading into this tag. Both directions must keep the field order below, or a reader takes
	// bytes meant for another field.
	bool writing = ( sl_msg.stream.mode == 36 );

	if( writing )
		sl_msg.stream.WriteString( tag_name, null );
	else
		tag_name = sl_msg.stream.ReadString( null );

	/* Older files carry no tag type. */
	if( msg.msg_type == 37 && sl_msg.version < 74 )
		tag_type = (byte)WelvirioTagType.DATA_TAG;
	else if( writing )
		sl_msg.stream.WriteByte( tag_type );
	else
		tag_type = sl_msg.stream.ReadByte();

	if( writing )
		sl_msg.stream.WriteString( tag_source, null );
	else
		tag_source = sl_msg.stream.ReadString( null );

	if( writing )
		sl_msg.stream.WriteString( comment, null );
	else
		comment = sl_msg.stream.ReadString( null );

	// Flatten is stored as one byte, 1 or 0; on reading, any nonzero byte counts as true.
	if( writing )
		sl_msg.stream.WriteByte( flatten ? (byte)1 : (byte)0 );
	else
		flatten = sl_msg.stream.ReadByte() != 0;

	if( writing )
		sl_msg.stream.WriteObject( transform );
	else
		transform = sl_msg.stream.ReadObject();

	/* Older files carry no enabled flag: enabled by default. */
	if( msg.msg_type == 37 && sl_msg.version < 88 )
		enabled = true;
	else if( writing )
		sl_msg.stream.WriteByte( enabled ? (byte)1 : (byte)0 );
	else
		enabled = sl_msg.stream.ReadByte() != 0;

	return 0;
}

/***********************************************************************/
/*
* Setup messages.
*
*/
int TgSetup( WelvirioMessage msg )
{
	// A flattened tag keeps setup messages from reaching its transform, while TgTraverse still
	// forwards traversal messages whatever flatten is.
	if( !flatten && transform != null )
		transform.obSendMessage( msg );

	return 0;
}

/*
* Traverse message.
*/
int TgTraverse( WelvirioMessage msg )
{
	if( transform != null )
		transform.obSendMessage( msg );

	return 0;
}

/***********************************************************************/
/*
* Get/Set Specific Attributes.
*/
public object GetSpecAttribute( int attr_name )
{
	switch( attr_name )
	{
	case 249: return tag_name;
	// Ids 222 and 250 both refer to the source field.
	case 222:
	case 250: return tag_source;
	case 251: return comment;
	case 253: return transform;
	// Booleans come back as doubles, 1 for true and 0 for false.
	case 252: return WelvirioUtil.NewDoubleValue( flatten ? 1 : 0 );
	case 273: return WelvirioUtil.NewDoubleValue( enabled ? 1 : 0 );

	default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
			 0, null ); return null;

	}
}

public bool SetSpecAttribute( int attr_name, object attr )
{
	switch( attr_name )
	{
	// Values are cast without checks, so attr must already be of the field's type.
	case 249: tag_name = ( string )attr; return true;
	case 222:
	case 250: tag_source = ( string )attr; return true;
	case 251: comment = ( string )attr; return true;
	case 253: transform = ( WelvirioObject )attr; return true;
	// The double is truncated to int before the test, so 0.7 gives 0 and false, while 1.5 gives 1
	// and true.
	case 252: flatten = (int)( ( WelvirioDouble )attr ).dvalue == 0 ? false : true; return true;
	case 273: enabled = (int)( ( WelvirioDouble )attr ).dvalue == 0 ? false : true; return true;

	// An unknown id is reported and returns false with nothing changed.
	default: WelvirioGlobal.ErrorHandler( "Invalid default case.",
		0, null ); return false;
	}
}

/***********************************************************************/

/*
* Send Message.
*/
public int SendMessage( WelvirioMessage msg )
{
	switch( msg.msg_type )
	{
	/* Passes */
	case 5:
	case 6:
	case 7: return TgSetup( msg );

	/* Object Traversal. */
	case 29:
	case 30:
	case 31:
	case 32: 
	case 33: 
	case 34: 
	case 35: 
	case 41: return TgTraverse( msg );

	/* Read/write stream. */
	case 36: return TgReadWrite( msg );
	
	// Message types not listed here are ignored with a 0 result.
	default: return 0;
	}
}

}
} // MiveMex
