/*
 * Holds one display name for a connection object and moves it through message streams and
 * attribute calls. SendMessage sends message type 36 to ConnReadWrite and type 19 to ConnChange.
 * ConnReadWrite writes the name when the stream mode is 36 and reads it otherwise. The
 * message-based constructor fills the name through ConnReadWrite instead of calling obCreate.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace MiveMex
{
public class WelvirioConnection: WelvirioObject, WelvirioInterface
{
     // This file's names for the inherited object type and object class.
     byte ObjectType { get => object_type; set => object_type = value; }
     byte IsLocal { get => obj_flags; set => obj_flags = value; }
     [DebuggerBrowsable (DebuggerBrowsableState.Never)]internal
                                                            string
     display_name;

     public WelvirioConnection( string display_name_p )
     {
            ObjectType = 12;
            IsLocal = 0;

            obCreate();

	    display_name = display_name_p;
     }

     public WelvirioObject Clone( WelvirioMessage msg )
     {
	 // Copies only the display name; msg is not used.
	 return new WelvirioConnection( display_name ); // Clone callback
     }


     ////////////////////////////////////////////////////////////////////////
     // Internal WelvirioObject methods.
     ////////////////////////////////////////////////////////////////////////

     [DebuggerHidden]
     internal WelvirioConnection( WelvirioMessage msg ) // Used by Clone
     {
            ObjectType = 12;
            IsLocal = 0;

        ConnReadWrite( msg );
     }

     ////////////////////////////////////////////////////////////////////////
     // MiveMex Message Processing Callbacks.
     ////////////////////////////////////////////////////////////////////////

     int ConnReadWrite( WelvirioMessage msg ) // Read/Write callback
     {
	// The cast throws InvalidCastException if msg is not a WelvirioSLMessage.
	WelvirioSLMessage sl_msg = (WelvirioSLMessage) msg;

	// Mode 36 writes the current name; any other mode reads a string and replaces display_name.
	if( sl_msg.stream.mode == 36 )
	    sl_msg.stream.WriteString( display_name, null );
	else
	    display_name = sl_msg.stream.ReadString( null );

	return 0;
     }

     /// @cond INTERNAL
     int ConnChange( WelvirioMessage msg )      // Change callback
     {
	// Returns 1 for every change message without looking at msg.
	return 1;
     }
     /// @endcond

     ////////////////////////////////////////////////////////////////////////
     // Public WelvirioObject methods.
     ////////////////////////////////////////////////////////////////////////

     public object GetSpecAttribute( int attr )
     {
	// Only attribute 147 is recognised; any other value goes to the global error handler and then
	// yields null.
	switch ( attr )
	{
		case 147:
                        return display_name;
		/// @cond DOCPRIVATE
		default:
			WelvirioGlobal.ErrorHandler(
			      "Invalid default case.", 0, null );
			break;
		/// @endcond
        }
	return null;
     }

     public bool SetSpecAttribute( int attr, object attr_val )
     {
	switch ( attr )
	{
		case 147:
		    // The cast throws if attr_val is not a string; a null value is stored as null.
		    display_name = (string) attr_val;
		    return true;
		/// @cond DOCPRIVATE
		default:
			WelvirioGlobal.ErrorHandler(
			      "Invalid default case.", 0, null );
			break;
		/// @endcond
        }
	return false;
    }

     public int SendMessage( WelvirioMessage msg ) // SendMessage callback
     {
	switch ( msg.message_type )
	{
		/// @cond INTERNAL
		case 19:
		    return ConnChange( msg );
		/// @endcond

		case 36:
		    return ConnReadWrite( msg );
	}
	// Message types other than 19 and 36 get 0.
	return 0;
    }
}
}
