/*
 * Defines the base message class, which holds one int type together with constant and alias names
 * for type numbers. It also has a factory that maps a type number to its payload subclass, and
 * static helpers that send a message to an object. The send helpers follow one order: get a
 * message from WelvirioUtil.NewMessage, fill any payload fields, call obSendMessage on the target,
 * then pass the message to WelvirioUtil.FreeCacheObject with 14 and drop the local reference. Only
 * Traverse returns the send status.
 */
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
/// <summary>
/// Several names share one number: WRITE, READ_WRITE, OB_WRITE, WRITE_OBJECTS and
/// SM_READ_WRITE_OBJECT are all 36, and the four READ names are 37. NewTypedMessage builds a
/// WelvirioSLMessage for both values.
/// </summary>
internal const int WRITE =36;
internal const int READ_WRITE =36;
internal const int OB_WRITE =36;
internal const int WRITE_OBJECTS =36;
internal const int SM_READ_WRITE_OBJECT =36;
internal const int OB_READ =37;
internal const int READ_OBJECTS =37;
internal const int READ_GGO =37;
internal const int READ_V3 =37;
internal const int CHANGE =19;
internal const int WELVIRIO_CHANGE =19;
internal const int DI_SETUP =6;
internal const int WELVIRIO_DI_SETUP =6;
internal const int HI_SETUP =5;
internal const int WELVIRIO_HI_SETUP =5;
internal const int SM_HIERARCHY_SETUP =5;
internal const int WELVIRIO_RESET =7;
internal const int SM_RESET =7;
internal const int OB_INIT =7;
internal const int WELVIRIO_ADD_TO_DRAW_LIST =16;
internal const int WELVIRIO_DELETE_FROM_DRAW_LIST =17;
internal const int WELVIRIO_IS_SELECTED =22;
internal const int WELVIRIO_SET_SELECTED =23;
internal const int SELECTION =24;
internal const int WELVIRIO_TRANSLATE =24;
internal const int WELVIRIO_GET_ABS_XFORM =25;
internal const int WELVIRIO_SET_ABS_XFORM =26;
internal const int SM_FIND_RESOURCE =33;
internal const int SM_FIND_TAGS =34;
internal const int FIND_TAG =34;
internal const int FIND_ALARM =35;
internal const int WELVIRIO_XFORM_BBOX =38;
internal const int WELVIRIO_DI_MASK =39;
internal const int SM_TRANSFORM =6;
internal const int XFORM =6; // the drawing setup, where a data value computes xf_value (as SM_TRANSFORM)
/// <summary>
/// Equal values build the same class in NewTypedMessage. CREATE and GET_GGO (16) give a
/// WelvirioDrawListMessage, and XFORM and SM_TRANSFORM (6) give a WelvirioDISetupMessage, just as
/// DI_SETUP does.
/// </summary>
internal const int CREATE =16;
internal const int CREATE_INSTANCE =17;
internal const int DESTROY =32;
internal const int FIND_UIHS =33;
internal const int OBJECT_LOADED =21;
internal const int ON_LIST =30;
internal const int XF_IS_USED =31;
internal const int GET_GGO =16;
internal const int PUT_GGO =17;
internal const int POST_GGO =21;
internal const int FIND_PROTO =33;
internal const int GET_BOUNDARY_BOX =34;
internal const int HIT_TEST =35;
internal const int SET_FENCE =29;
internal const int SET_COLORMAP =30;
internal const int SET_PALETTE =31;
internal const int CLEANUP =32;
internal const int QUERY =41;
/// <summary>
/// DEBUG (4) and ORIGIN_NORMAL (0) have no case in NewTypedMessage, so passing either to it yields
/// null.
/// </summary>
internal const int DEBUG =4;
internal const int ORIGIN_NORMAL =0;
/// <summary>
/// Five alias properties for type; writing msg_type = 19 or id = 19 is the same write.
/// </summary>
internal int id { get => type; set => type = value; }
internal int message_type { get => type; set => type = value; }
internal int msType { get => type; set => type = value; }
internal int msg_id { get => type; set => type = value; }
internal int msg_type { get => type; set => type = value; }
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int type;

        /// <summary>
        /// Sets type to 0 and returns this. Every subclass init ends here, so an initialized
        /// message has type 0 until it is set again.
        /// </summary>
        [DebuggerHidden]
	internal virtual WelvirioMessage init()
        {
            type = 0;
            return this;
        }

        [DebuggerHidden]
	internal WelvirioMessage(int type)
        {
            this.type = type;
        }

        /// <summary>
        /// Passes the number on to the constructor, so type records which member of a shared group,
        /// such as 16 or 17, was requested. A number with no case, such as 0, 1, 3, 4, 8 to 15, 18,
        /// 28, 42, 48 and above, or a negative value, returns null.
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
        /// Wraps message as client_msg inside a type 21 message and sends that wrapper, not message
        /// itself, to object_cs. The wrapper is freed before the status is returned.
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

	    // For object_type 13, the same value the palette handler requires of its viewport, the
	    // parent slot is filled from obGetParent before sending; other objects are sent the
	    // message without setting parent.
	    if(object_cs.object_type == 13)
		((WelvirioSetupMessage)di_setup).parent = WelvirioHUtil.obGetParent(object_cs);
            
	    object_cs.obSendMessage(di_setup);
	    WelvirioUtil.FreeCacheObject(di_setup,14);
	    di_setup = null;
	}

        /// <summary>
        /// Takes the partial path only when the object has a partial_list and force_full_setup is
        /// false. If force_full_setup is true, or partial_list is null, it runs a full setup
        /// through msDISetup.
        /// </summary>
        [DebuggerHidden]
        internal static void msDISetupFull(WelvirioObject object_cs)
        {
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

        /// <summary>
        /// Sends a type 19 message, which NewTypedMessage maps to WelvirioChangeMessage, with no
        /// payload fields set.
        /// </summary>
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
