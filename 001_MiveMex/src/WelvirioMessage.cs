using System.Diagnostics;

namespace MiveMex
{
    /** @cond INTERNAL */

    /// Message structure
    /** 
       WelvirioMessage is the base class for WELVIRIO messages.
    */
    public class WelvirioMessage
    {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int type;

        /// <summary>
        /// Resets the type to zero and returns this. Each subclass clears its own fields and then
        /// calls the base, so a reused message starts empty.
        /// </summary>
        [DebuggerHidden]
	internal virtual WelvirioMessage init()
        {
            type = 0;
            return this;
        }

        /// <summary>
        /// The type is set once by the factory; init clears it back to zero.
        /// </summary>
        [DebuggerHidden]
	internal WelvirioMessage(int type)
        {
            this.type = type;
        }

        /// <summary>
        /// Maps a message type code to its class; several codes share one class, which keeps the
        /// code in type. Unknown codes return null.
        /// </summary>
        [DebuggerHidden]
        internal static WelvirioMessage NewTypedMessage( int type )
        {
            switch(type)
            {
            case 2:
                return new WelvirioCloneMessage(type);
                
            case 5:
                return new WelvirioHISetupMessage(type);
                
            case 6:
                return new WelvirioDISetupMessage(type);
                
            case 7:
                return new WelvirioResetMessage(type);

	    case 16:
	    case 17:
		return new WelvirioDrawListMessage(type);
		
	    case 19:
		return new WelvirioChangeMessage(type);
		
	    case 20:
		return new WelvirioChildChangeMessage(type);
		
	    case 21:
		return new WelvirioTraverseMessage(type);
		
	    case 22:	
	    case 23:
		return new WelvirioIsSelectedMessage(type);
		
	    case 24:
	    case 25:
	    case 26:
		return new WelvirioCreateCPSelectionMessage(type);

	    case 27:
		return new WelvirioCreateParentHIMessage(type);
		
	    case 29:
	    case 41:
		return new WelvirioTraverseAllMessage(type);
		
	    case 30:
	    case 31:
		return new WelvirioCreateObjectArrayMessage(type);

	    case 32:
		return new WelvirioClearFlagMessage(type);

	    case 33:
		return new WelvirioFindResMessage(type);

	    case 34:
	    case 35:
		return new WelvirioFindTagsMessage(type);

	    case 36:
	    case 37:
		return new WelvirioSLMessage(type);

	    case 38:
		return new WelvirioDrawMessage(type);

	    case 39:
		return new WelvirioStaticDrawMessage(type);

	    case 40:
		return new WelvirioUpdateViewportsMessage(type);

	    case 43:
	    case 44:
	    case 45:
	    case 46:
	    case 47:
                return new WelvirioResOPMessage(type);
                
            default:
                return null;
            }        
        }
		
        /// <summary>
        /// Wraps the client message in a type 21 traverse message, sends it to the object and
        /// returns the send status. The wrapper goes back to cache slot 14 once the send returns.
        /// </summary>
        [DebuggerHidden]
        internal static int Traverse(WelvirioObject object_cs, WelvirioMessage message)
	{
            WelvirioMessage traverse_msg = WelvirioUtil.NewMessage(21);

            ((WelvirioTraverseMessage)traverse_msg).client_msg = message;

            int status = object_cs.obSendMessage(traverse_msg);

            WelvirioUtil.FreeCacheObject(traverse_msg, 14);
            traverse_msg = null;

	    return status;
        }

        [DebuggerHidden]
	internal static void msHISetup(WelvirioObject object_cs)
	{
            WelvirioMessage hi_setup = WelvirioUtil.NewMessage(5);
            object_cs.obSendMessage(hi_setup);
            WelvirioUtil.FreeCacheObject( hi_setup, 14 );
            hi_setup = null;
	}

        [DebuggerHidden]
	internal static void msDISetup(WelvirioObject object_cs)
	{
            WelvirioMessage di_setup = WelvirioUtil.NewMessage(6);

	    // Only a viewport (type 13) gets its parent set in the setup message; for other objects
	    // parent stays as the message was handed out.
	    if(object_cs.object_type == 13)
		((WelvirioSetupMessage)di_setup).parent = WelvirioHUtil.obGetParent(object_cs);
            
	    object_cs.obSendMessage(di_setup);
	    WelvirioUtil.FreeCacheObject(di_setup,14);
	    di_setup = null;
	}

        [DebuggerHidden]
        internal static void msDISetupFull(WelvirioObject object_cs)
        {
            // A partial setup runs over partial_list unless a full setup is forced or no partial
            // list exists.
            if(object_cs.partial_list != null && ! object_cs.force_full_setup)
                WelvirioHUtil.obPartialDISetup(object_cs, object_cs.partial_list);
            else
                msDISetup(object_cs);
        }
        
        [DebuggerHidden]
	internal static void msReset(WelvirioObject object_cs)
	{
            WelvirioMessage reset = WelvirioUtil.NewMessage(7);
            object_cs.obSendMessage(reset);
            WelvirioUtil.FreeCacheObject( reset, 14 );
            reset = null;
	}

        [DebuggerHidden]
	internal static void msChange(WelvirioObject object_cs)
        {
            WelvirioMessage change = WelvirioUtil.NewMessage(19);
            object_cs.obSendMessage(change);
            WelvirioUtil.FreeCacheObject(change, 14);
            change = null;
        }
    }
    /** @endcond */
} // namespace
