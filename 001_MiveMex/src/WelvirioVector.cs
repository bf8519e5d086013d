/*
 * Holds a fixed number of element slots of one element kind in an object array, created empty,
 * cloned from another vector, or read from a stream. vcReadWrite moves the kind byte, the count
 * and the elements through a stream in that order. vcCreateConcat pairs the slots of two vectors
 * index by index into a new vector. FindBy and Delete share curr_index as a cursor, so a FindBy
 * can pick the slot a later Delete with position 3 replaces. SendMessage routes read/write
 * messages and a set of message types to forward, reverse, stop-early or OR-combining walks over
 * the non-null elements.
 */
using MiveMex;

namespace MiveMex
{
	public class WelvirioVector : WelvirioXformed, WelvirioInterface, WelvirioContainer
	{
		/// <summary>
		/// Element kind; 1 marks a vector of objects, and every traversal method returns 0 without
		/// visiting anything unless it is 1.
		/// </summary>
		internal byte type;
		internal int n_elem;
		/// <summary>
		/// Also set by Delete and read by Delete when position is 3.
		/// </summary>
		internal int curr_index; /* used by FindBy */
		internal object[] array; /* vector of elements */

		/*----------------------------------------------------------------------*/
		/*
		* Creates a new vector and allocates a vector of SIZE elements of
		* the specified TYPE. Pass 0 TYPE to create a vector of objects.
		* Pass 0 SIZE for a dynamic array (default initial size is 10).
		*/

		public WelvirioVector( WelvirioContainerType type_p, int size_p )
		{
			object_type = 7;
			obj_flags = 1;
			obCreate();

			// A type of 0 is stored as 1, so traversals treat it as an object vector.
			if ( (int) type_p == 0 )
			  type = 1;
            else
                type = (byte)type_p;
			if ( size_p == 0 ) n_elem = 10;
			else n_elem = size_p;
			
			// The array length equals n_elem, which every loop here uses as its bound.
			array = new object[ n_elem ];
		}
		
		/*----------------------------------------------------------------------*/

		public WelvirioObject Clone( WelvirioMessage msg )
		{
  			return new WelvirioVector( this, msg );
		}

		/*----------------------------------------------------------------------*/
		/* Clone method */

		private WelvirioVector( WelvirioVector object_cs, WelvirioMessage msg )
		{
			object_type = 7;
			obj_flags = object_cs.obj_flags;
			type = object_cs.type;
			n_elem = object_cs.n_elem;
			
			int i;
			int size = object_cs.n_elem;
			array = new object[ size ];

			object obj = null;

			for ( i = 0; i < size; i++ )
			{
	    		obj = object_cs.array[ i ];

				// msg must be a WelvirioCloneMessage; with clone_type 4 the elements are shared
				// with the source, otherwise each is passed with the source kind to
				// WelvirioDynArray.CloneGroupElement.
				if ( ( (WelvirioCloneMessage) msg ).clone_type != 4 )
					obj = WelvirioDynArray.CloneGroupElement( obj, object_cs.type,
			       				msg );

				array[ i ] = obj;
			}
		}

		/*----------------------------------------------------------------------*/
		/*
		* init from file
		*/
		internal WelvirioVector( WelvirioMessage msg )
		{
			object_type = 7;
			obj_flags = 1;
			// Reads kind, count and elements from the stream; array is still null when handed to
			// ReadArray.
			vcReadWrite( msg );	
		}
   
		/*----------------------------------------------------------------------*/

		private int vcReadWrite( WelvirioMessage msg )
		{
			// msg must be a WelvirioSLMessage; open mode 36 writes and any other mode reads, so
			// write and read must keep the same field order.
			WelvirioStream stream = ( (WelvirioSLMessage) msg ).stream;

			if ( stream.open_mode == 36 )
				stream.WriteByte( type );
			else type = stream.ReadByte();
	
			if ( stream.open_mode == 36 )
				stream.WriteInt( n_elem );
			else n_elem = stream.ReadInt();
	
			if ( stream.open_mode == 36 )
			  		stream.WriteArray( array, n_elem, type );
	        else array = stream.ReadArray( array, n_elem, type );

	        return 0;
		}

		/*----------------------------------------------------------------------*/

		internal static WelvirioObject vcCreateConcat( WelvirioObject vc1, WelvirioObject vc2,
			byte concat_type, WelvirioObject scrn )
		{
			WelvirioObject p;			/* new group */
			int i, size;

			// The result is always an object vector with 10 slots, and every loop below runs over
			// those 10 slots, not over the sizes of vc1 or vc2.
			p = new WelvirioVector( WelvirioContainerType.WELVIRIO_OBJECT, 0 );
			if ( vc1 == null && vc2 == null )
				return p;
				
			size = ((WelvirioVector)p).n_elem;
			
			/* One of the elements is NULL. */
			if ( vc1 == null )
			{
			    // Concat type 0 copies element references as they are; any other type builds each
			    // slot with CreateScreenConcat, passing null for the missing side and the slot
			    // index.
			    if ( concat_type == 0 )
					for ( i = 0; i < size; i++ )
				    	((WelvirioVector)p).array[ i ] =
							((WelvirioVector)vc2).array[ i ];		    			
				else
					for ( i = 0; i < size; i++ )
				    	((WelvirioVector)p).array[ i ] = WelvirioObject.CreateScreenConcat(
							null, (WelvirioObject) ((WelvirioVector)vc2).array[ i ],
							i, concat_type, scrn );		    			
				return p;
			}
			
			if ( vc2 == null )
			{
			    if ( concat_type == 0 )
					for ( i = 0; i < size; i++ )
				    	((WelvirioVector)p).array[ i ] =
							((WelvirioVector)vc1).array[ i ];
				else
					for ( i = 0; i < size; i++ )
				    	((WelvirioVector)p).array[ i ] = WelvirioObject.CreateScreenConcat(
							(WelvirioObject) ((WelvirioVector)vc1).array[ i ], null,
							i, concat_type, scrn );		    			
				return p;
			}

			if ( concat_type == 0 )
			{
				for ( i = 0; i < size; i++ )
				{
					WelvirioObject obj1 = (WelvirioObject) ((WelvirioVector)vc1).array[ i ];
					WelvirioObject obj2 = (WelvirioObject) ((WelvirioVector)vc2).array[ i ];
					
					// For slot i, a null on one side takes the other side's element, so both null
					// gives null; e.g. vc1[3]=A and vc2[3]=null gives A. Only when both are
					// present is a WelvirioXform built with role i.
					if ( obj1 == null )
				    	((WelvirioVector)p).array[ i ] = obj2;
					else if ( obj2 == null )
				    	((WelvirioVector)p).array[ i ] = obj1;
					else
				    	((WelvirioVector)p).array[ i ] =
							new WelvirioXform( (WelvirioRole) i,
							WelvirioXformType.CONCATENATE_XF, obj1, obj2 );
				} 
			}
			else
				for ( i = 0; i < size; i++ )
			    	((WelvirioVector)p).array[ i ] = 
						WelvirioObject.CreateScreenConcat(
						(WelvirioObject) ((WelvirioVector)vc1).array[ i ],
						(WelvirioObject) ((WelvirioVector)vc2).array[ i ],
						i, concat_type, scrn );		    			
			
			return p;
		}
		
		/*----------------------------------------------------------------------*/

		public bool Add( object new_object, int position, int modifier,
				object index/*?null*/, object dummy/*?null*/ )
		{
		    // Slots are fixed, so Add only reports an error and returns false.
		    WelvirioGlobal.ErrorHandler( "ADD is not valid for VECTOR.", 0, null );
			return false;
		}

		/*----------------------------------------------------------------------*/

		public object Find( object find_object, int start_pos, int direction,
          				object index/*?null*/, int search_type, int search_tag_type )
		{
		    WelvirioGlobal.ErrorHandler( "FIND is not valid for VECTOR.", 0, null );
			return null;
		}

		/*----------------------------------------------------------------------*/

		public bool Delete( int position, int modifier,
				object index/*?null*/, bool Replace, object replace_object,
				object dummy/*?null*/ )
		{
			// Delete never removes a slot; it stores replace_object in the chosen slot.
			int pos = 0;
			
			switch ( position )
			{
    	  		// Positions 0 and 1 pick the last slot, 2 the first, 3 the cursor, and 4 the
    	  		// WelvirioInteger passed as index.
    	  		case 0:  
    	  		case 1: 
					pos = n_elem - 1;
					break;
				
    	  		case 2:
    	  			pos = 0;
					break;
				
				case 3:
					pos = curr_index;
					break;

				case 4:
					pos = ((WelvirioInteger) index).ivalue;
					break;

				default:
				    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
					break;
			}

			array[ pos ] = replace_object;
			
			// Modifier 2 moves the cursor past the slot and 1 before it; e.g. pos 4 with modifier
			// 2 leaves curr_index 5.
			switch ( modifier )
			{
				case 2:
					curr_index = pos + 1;
					break;
				
				case 1:
					curr_index = pos - 1;
					break;

				case 0: 
					break;

				default:
				    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
					break;
			}

			return true;
		}
		
		/*----------------------------------------------------------------------*/
		/* Virtual container member functions */

		public object FindBy( int count, int start, object index )
		{
			int ind = 0;
			
			// An explicit index wins; otherwise start 0 or 2 counts from the front and 1 from the
			// back, e.g. n_elem 10 and count 2 give slot 7.
			if ( index != null )
				ind = ((WelvirioInteger)index).ivalue;
			else
			{
				switch ( start )
				{
    	  			case 0:
    		    	case 2:
						ind = count;
						break;
				
    	  			case 1:
						ind = n_elem - count -1;
						break;
						
					default:
					    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
					    break;
				}
			}
			
			// Kept so a following Delete with position 3 acts on this slot.
			curr_index = ind;
			return array[ ind ];
		}

		/*----------------------------------------------------------------------*/

		public int GetSizeI()
		{
			return n_elem;
		}

		/*----------------------------------------------------------------------*/
		/* Traverse the vector elements top-down using sendmessage. */

		private int vcTraverseElem( WelvirioMessage msg )
		{
			int i;
			WelvirioObject obj;

			if ( type != 1 )
				return 0;

			// Forward walk; null slots are skipped and results ignored, so 1 is returned whenever
			// the walk runs.
			for ( i = 0; i < n_elem; i++ )
			{
				obj = (WelvirioObject) array[ i ];
				if ( obj != null )
	    			obj.obSendMessage( msg );
			}

			return 1;
		}

		/*----------------------------------------------------------------------*/
		/* Traverse the vector elements until the first non-zero value is
		* returned.
		*/

		private int vcTraverseElemUntil( WelvirioMessage msg )
		{
			int i;
			WelvirioObject obj;
			int rval = 0;

			if ( type != 1 )
				return 0;

			for ( i = 0; i < n_elem; i++ )
			{
				obj = (WelvirioObject) array[ i ];
				if ( obj != null )
				{
	    			rval = obj.obSendMessage( msg );
	      			// Stops at the first non-zero result and returns it; 0 when no element answers
	      			// non-zero.
	      			if ( rval != 0 )
					break;
				}
			}

			return rval;
		}

		/*----------------------------------------------------------------------*/

		private int vcTraverseElemRev( WelvirioMessage msg )
		{
			int i;
			WelvirioObject obj;

			if ( type != 1 )
				return 0;

			// Same walk as vcTraverseElem but from the last slot to the first.
			for ( i = n_elem - 1; i >= 0; i-- )
			{
				obj = (WelvirioObject) array[ i ];
				if ( obj != null )
	    			obj.obSendMessage( msg );
			}

			return 1;
		}

		/*----------------------------------------------------------------------*/

		private int vcTraverseElemRevUntil( WelvirioMessage msg )
		{
			int i;
			WelvirioObject obj;
			int rval = 0;

			if ( type != 1 )
				return 0;

			for ( i = n_elem - 1; i >= 0; i-- )
			{
				obj = (WelvirioObject) array[ i ];
				if ( obj != null )
    			{
	    			rval = obj.obSendMessage( msg );
	      			// Reverse counterpart of vcTraverseElemUntil.
	      			if ( rval != 0 )
						break;
				}
			}

			return rval;
		}

		/*----------------------------------------------------------------------*/

		private int vcTraverseElemRevRval( WelvirioMessage msg )
		{
			int i;
			WelvirioObject obj;
			int rval = 0;

			if ( type != 1 )
				return 0;


			for ( i = n_elem - 1; i >= 0; i-- )
			{
				obj = (WelvirioObject) array[ i ];
				if ( obj != null )
    				rval |= obj.obSendMessage( msg );
			}

			return rval;
		}

		/*----------------------------------------------------------------------*/
		/* Traverse the non-NULL objects. */

		private int vcTraverse( WelvirioMessage msg )
		{
			// a099 selects stop-at-first-non-zero and a100 selects reverse order; the wrapped
			// client_msg, not msg itself, is what reaches the elements.
			if ( !( (WelvirioTraverseMessage) msg ).a099 )
			{
				if ( !( (WelvirioTraverseMessage) msg ).a100 )
					return vcTraverseElem(
						( (WelvirioTraverseMessage) msg ).client_msg );
				else
					return vcTraverseElemRev(
						( (WelvirioTraverseMessage) msg ).client_msg );
			}
			else
			{
		  		if ( !( (WelvirioTraverseMessage) msg ).a100 )
					return vcTraverseElemUntil(
						( (WelvirioTraverseMessage) msg ).client_msg );
				else
				   	return vcTraverseElemRevUntil(
						( (WelvirioTraverseMessage) msg ).client_msg );
			}
		}
		
		/*----------------------------------------------------------------------*/
		
		public object GetSpecAttribute( int attr )
		{
		    // No special attributes exist, so both accessors report an error.
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
		    return null;
		}

		public bool SetSpecAttribute( int attr, object attr_p )
		{
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
		    return false;
		}

		/*----------------------------------------------------------------------*/

		public int SendMessage( WelvirioMessage msg )
		{ 
			// Type 36 reads or writes, the listed types walk forward, 22 walks backward until
			// non-zero, 23 ORs reverse results, 21 unwraps a traverse message, and anything else
			// returns 0.
			switch ( msg.type )
			{
				case 36:
					return vcReadWrite( msg );
					
				case 5:
				case 6:
				case 7:
				case 24:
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
					return vcTraverseElem( msg );
					
				case 22:
					return vcTraverseElemRevUntil( msg );
					
				case 23: 
					return vcTraverseElemRevRval( msg );
				
				case 21: 
					return vcTraverse( msg );

				default:
					return 0;
			}
		}
	}
}
