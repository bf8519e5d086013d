/*
 * Applies one attribute operation to a graphics object, and for lists and dynamic arrays to their
 * elements, by recursing down the object tree. The object's setup state is read once on entry.
 * Whenever a change needs it, that state decides whether the object is partially reset before the
 * change and set up again after it. After container fan-out and an optional redirect to an
 * attribute of an attribute, control branches on `op`. SET_VALUE validates the value and writes
 * it, usually into the attribute's own data value, which is then announced through
 * `WelvirioMessage.msChange`. COPY_VALUE copies one data value into another, while the replace
 * operations swap the data object held inside an attribute data point. Errors go to
 * `WelvirioGlobal.ErrorHandler`, after which the code returns or breaks instead of applying the
 * change.
 */
using System;
using System.Diagnostics;


namespace MiveMex
{

    /// <summary>
    /// Holds only local integer codes and the single static `ExecuteAttrOp`. The codes are compared
    /// against `mode`, `op`, `object_type`, data value types and the kind argument of the attribute
    /// helpers.
    /// </summary>
    internal class WelvirioExecute
    {
        /// <summary>
        /// Values of `mode`. With OP_SET_ATTRIBUTE a list or dynamic array hands the operation to
        /// its elements. OP_SET_ATTRIBUTE_START fails that test, so the container itself takes the
        /// operation like any other object.
        /// </summary>
        const int OP_SET_ATTRIBUTE = 1;
        const int OP_SET_ATTRIBUTE_START = 2;

        /// <summary>
        /// Values of `op`, dispatched by the outer switch: SET_VALUE writes a given value,
        /// COPY_VALUE copies another data value, and the last three replace the data object inside
        /// an attribute.
        /// </summary>
        const int SET_VALUE = 1;
        const int COPY_VALUE = 2;
        const int REPLACE_OBJECT = 3;
        const int REPLACE_SPLIT = 4;
        const int SET_TO_ATTR = 5;

        /// <summary>
        /// Named `object_type` codes. Many other type codes in the method are compared as bare
        /// numbers and have no name here.
        /// </summary>
        const int DATA = 2;
        const int ATTRIBUTE = 3;
        const int XFORM = 6;
        const int DYNARRAY = 9;
        const int LIST = 10;
        const int TEXT = 15;
        const int TAG = 36;
        const int AXIS = 41;

        /// <summary>
        /// Data value kinds. S_DATA is cast to `WelvirioSDataValue` and assigned a string, D_DATA
        /// to `WelvirioDDataValue` and assigned a double, and G_DATA to `WelvirioGDataValue`, whose
        /// value is filled through `CopyFrom`.
        /// </summary>
        const int S_DATA = 1;
        const int D_DATA = 2;
        const int G_DATA = 3;

        /// <summary>
        /// Kind argument for the attribute helpers. RESOURCE is used when fetching attribute
        /// objects, NON_RESOURCE with string values and NON_RESOURCE_NUMBER with doubles. The
        /// literals 4 and 10 are also passed at two call sites.
        /// </summary>
        const int RESOURCE = 1;
        const int NON_RESOURCE = 2;
        const int NON_RESOURCE_NUMBER = 3;

        /// <summary>
        /// OTHER_ATTR skips the support check and goes to the generic typed-copy branch. Codes
        /// below NUM_SYSTEM_ATTR also skip the support check, and NUM_SYSTEM_ATTR bounds the codes
        /// allowed as an attribute of an attribute.
        /// </summary>
        const int OTHER_ATTR = 399;
        const int NUM_SYSTEM_ATTR = 22;

        /// <summary>
        /// Severity codes passed to `ErrorHandler`: INTERNAL_ERROR for states the caller should not
        /// produce, USER_ERROR for rejected input values.
        /// </summary>
        const int INTERNAL_ERROR = 0;
        const int USER_ERROR = 2;

/*  ExecuteAttrOp() is a recursive function performing the specified operation
    on the given object and, for lists and dynamic arrays, on their elements.
*/
[DebuggerHidden]
internal static void
ExecuteAttrOp( WelvirioObject object_cs, WelvirioObject parent_obj, object attr_value, int attr_type,
	       int op, int mode, int split_mode, int attr_attr_type, int depth,
	       bool suppress_skip)
{
  WelvirioObject	new_obj_cs, new_obj;
  WelvirioObject	obj_cs;
  WelvirioObject	a_obj_cs;
  WelvirioObject	attr_obj_cs;
  WelvirioObject	tag_cs, screen_cs, value_cs;
  WelvirioObject	saved_parent, parent_clone;
  int		i, index, low_bits, high_bits, bits;
  bool  	is_data_object, is_attr_setup, check_value, valid;
  bool		changed;
  double	double_val;
  string	s;
  object	set_elem;

  // Only branches that set this flag get the partial setup at the end of SET_VALUE. Branches that
  // do their own reset and setup leave it false.
  changed = false;

  // The setup state is captured before any change, because later reset/setup pairs must match the
  // state on entry. A parent is kept, or looked up, only for setup non-DATA objects. For DATA
  // objects and objects not set up, any caller-supplied parent is dropped to null.
  is_data_object = object_cs.is_setup;
  if ( is_data_object && object_cs.object_type != DATA )
    { if ( parent_obj == null )
	parent_obj = WelvirioHUtil.obGetParent( object_cs );
    }
  else
    parent_obj = null;

  // Container fan-out runs only in OP_SET_ATTRIBUTE mode. Attribute checks and `op` handling are
  // then never applied to the container in this call.
  if ( mode == OP_SET_ATTRIBUTE )
    {
      if ( object_cs.object_type == DYNARRAY || object_cs.object_type == LIST )
	{
	  // A nested container (depth above zero) first takes the operation itself through the START
	  // mode, which cannot fan out again, and then passes it to its elements. The top-level
	  // container passes it only to its elements.
	  if ( depth != 0 )
	    WelvirioExecute.ExecuteAttrOp(object_cs, parent_obj, attr_value,
		      attr_type, op, OP_SET_ATTRIBUTE_START,
		      split_mode, attr_attr_type, depth + 1, suppress_skip);

	  if ( object_cs.object_type == LIST )
	    ( (WelvirioList) object_cs ).current_index = ( (WelvirioList) object_cs ).start;
	  else
	    ( (WelvirioDynArray) object_cs ).current_index = -1;

	  // The element count is read once, before the loop, and bounds the number of elements
	  // visited.
	  index = object_cs.object_type == LIST ? ( (WelvirioList) object_cs ).size : ( (WelvirioDynArray) object_cs ).size;

	  for ( i = 0; i < index; i++ )
	    { 
              if ( object_cs.object_type != LIST ) {
		    WelvirioDynArray dynarray_obj = (WelvirioDynArray) object_cs;
		    set_elem = dynarray_obj.array[ ++  dynarray_obj.current_index ]; 
	      }
              else
                { set_elem = ( (WelvirioList) object_cs ).lsGetElemSetNext(); }

	      // Null elements are skipped. Each element recurses with the container as its parent and
	      // the same mode, so nested containers fan out in turn.
	      new_obj_cs = (WelvirioObject) set_elem;

	      if ( new_obj_cs != null )
		WelvirioExecute.ExecuteAttrOp(new_obj_cs, object_cs,
		    attr_value, attr_type, op,
		    mode, split_mode,
		    attr_attr_type, depth + 1,
		    suppress_skip );
	    }

	  return;
	}
    }

/* Check if attribute is valid (supported). */
  if ( attr_type != OTHER_ATTR &&
       attr_type >= NUM_SYSTEM_ATTR &&
       ! WelvirioAttribute.obHasSpecAttribute( object_cs, attr_type, 0 ) )
    return;

  // A nonzero `attr_attr_type` means the operation targets an attribute of the attribute named by
  // `attr_type`. Only codes below NUM_SYSTEM_ATTR or the six listed codes are allowed; any other
  // code returns without an error.
  if ( attr_attr_type != 0 )
    { /* Execute attribute of attribute first. */ 
      if ( attr_attr_type >= NUM_SYSTEM_ATTR &&
	   attr_attr_type != 222 && attr_attr_type != 249 &&
	   attr_attr_type != 250 && attr_attr_type != 251 &&
	   attr_attr_type != 256 && attr_attr_type != 267 )
	return;

      // If the object has no such attribute data point, there is nothing to redirect to and the
      // call ends quietly.
      attr_obj_cs = WelvirioAttribute.obGetAttributeDP( object_cs, attr_type, RESOURCE );
      if ( attr_obj_cs == null )
	return;

      // An ATTRIBUTE data point is unwrapped to its data object. DATA and type 4 are used as they
      // are.
      switch ( attr_obj_cs.object_type )
	{ case ATTRIBUTE:
	    obj_cs =((WelvirioDataPoint)attr_obj_cs).data_obj;
	    break;
	  case DATA:
	  case 4:
	    obj_cs = attr_obj_cs;
	    break;
	  default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
	    obj_cs = null;
	    break;
	}

      // Recurses with the inner code as `attr_type` and zero as `attr_attr_type`, so the redirect
      // happens once only. The data point is passed as the parent.
      WelvirioExecute.ExecuteAttrOp( obj_cs, attr_obj_cs,
	   attr_value, attr_attr_type, op,
	   mode, split_mode, 0, depth + 1, suppress_skip );
      return;
    }

  switch ( op )
    { case SET_VALUE:
        switch ( attr_type )
	  { case 1:
	      s = ( (WelvirioSDataValue) attr_value ).value;
	      // An empty string is treated as no value. The same normalisation appears in several
	      // string branches below.
	      if ( s != null && s.Length == 0 )
		s = null;

 	      // Resources are deleted before the assignment when the old name is null or the new one
 	      // is null. For example, "a" to "b" keeps resources, while "a" to "" deletes them. This
 	      // branch does not set `changed`.
 	      if ( object_cs.name == null || s == null )
		object_cs.obDeleteResources( false );

	      object_cs.name = s;

	      break;

	    case 255:
	      s = ( (WelvirioSDataValue) attr_value ).value;
	      if ( s != null && s.Length == 0 )
		s = null;

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, NON_RESOURCE,
				  s, false );

	      // After storing the value, a set-up object has its `hi_valid` cleared. For type 11 this
	      // is done on its viewport, for type 13 on the object itself, and any other type is
	      // reported.
	      if ( ! object_cs.is_setup )
		break;

	      switch (object_cs.object_type)
		{ case 11:
		    ((WelvirioViewported) object_cs).viewport.hi_valid = false;
		    break;
		  case 13:
		    object_cs.hi_valid = false;
		    break;
		  default:
                    WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
		    break;
		}

	      break;

	    case 222:
	    case 249:
	    case 250:
	    case 251:
	      s = ( (WelvirioSDataValue) attr_value ).value;
	      if ( s != null && s.Length == 0 )
		s = null;

	      // The tag lookup serves only as a guard. DATA objects use their `tag_obj` and TAG
	      // objects themselves, and without a tag the value is not stored.
	      switch ( object_cs.object_type )
	        { case DATA: 
                     tag_cs = ( (WelvirioDataValue) object_cs ).tag_obj;
                     break;
                  case TAG:
                     tag_cs = object_cs;
                     break;
                  default:
                     tag_cs = null;
                     break;
                }

              if ( tag_cs == null )
                { WelvirioGlobal.ErrorHandler( "Can't set tag, tag name or comment on non-tag object.", USER_ERROR, null );
                  break;
                }

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type,
					  NON_RESOURCE,
					  s, false );
	      break;

	    case 256:
	      double_val = ( (WelvirioDDataValue) attr_value ).value;

	      // Only the exact values 1, 2, 4 and 6 are accepted, so 3 is rejected before anything is
	      // stored.
	      if ( double_val != 1 && double_val != 2 &&
		   double_val != 4 && double_val != 6 )
		{
		  WelvirioGlobal.ErrorHandler( "Invalid value.", USER_ERROR, null );
		  return;
		}

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, NON_RESOURCE_NUMBER,
				  double_val, false );
	      break;

	    case 4:
	    case 5:
	      double_val = ( (WelvirioDDataValue) attr_value ).value;

	      if ( double_val != 1 && double_val != 0 )
		{
		  WelvirioGlobal.ErrorHandler( "Invalid value.", USER_ERROR, null );
		  return;
		}

	      // Resources are deleted with `true` only for code 4, and the new value is then stored.
	      // This is the only store in the method that forwards `suppress_skip`.
	      object_cs.obDeleteResources( attr_type == 4 );

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type,
					  NON_RESOURCE_NUMBER,
					  double_val, suppress_skip );
	      break;

	    case 19:
	    case 252:
	    case 273:
	      double_val = ( (WelvirioDDataValue) attr_value ).value;

	      // These three codes take only 0 or 1.
	      if ( double_val != 1 && double_val != 0 )
		{
		  WelvirioGlobal.ErrorHandler( "Invalid value.", USER_ERROR, null );
		  return;
		}

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type,
					  NON_RESOURCE_NUMBER,
					  double_val, false );
	      break;

	    case 166:
	    case 133:
	    case 165:
	      // Code 166 clears `hi_valid` before the store. Code 133 also passes the normalised
	      // string to `WelvirioXScreen.obSetTitle`.
	      if ( attr_type == 166 )
		object_cs.hi_valid = false;

	      s = ( (WelvirioSDataValue) attr_value ).value;
	      if ( s != null && s.Length == 0 )
		s = null;

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, NON_RESOURCE,
				  s, false );

	      if ( attr_type == 133 )
		WelvirioXScreen.obSetTitle( object_cs, s, false );
	      break;

	    case 104:
	    case 105:
	    case 153:
	    case 159:
	    case 188:
	    case 189:
	    case 190:
	    case 213:
	    case 214:
	    case 215:
	    case 230:
	    case 232:
	    case 338:
	    case 357:
	    case 358:
	    case 359:
	    case 361:
	    case 385:
	      // The string is written straight into the attribute's data value and announced. Unlike
	      // the branches above, an empty string is stored as it is.
	      attr_obj_cs = (WelvirioObject) WelvirioAttribute.obGetAttributeGen( object_cs, attr_type, RESOURCE, true, false );
	      attr_obj_cs = ((WelvirioDataPoint) attr_obj_cs).data_obj;
	      ((WelvirioSDataValue) attr_obj_cs).value = ((WelvirioSDataValue) attr_value).value;
	      WelvirioMessage.msChange( attr_obj_cs );
	      break;

	    case 23:
	      // The old handler is soft-reset while the object is still set up, before it is replaced.
	      // A null value or an empty string clears the handler. Otherwise a new `WelvirioFunction`
	      // is built from the string and set up only if the object is set up.
	      if ( ((WelvirioViewport) object_cs).handler != null && is_data_object )
		((WelvirioViewport) object_cs).handler.obSoftResetLong( false );

	      if ( attr_value == null )
		new_obj = null;
	      else
		{ s = ( (WelvirioSDataValue) attr_value ).value;
		  if ( s == null || s.Length == 0 )
		    new_obj = null;
		  else
		    new_obj = new WelvirioFunction( s, (WelvirioHandler) null, null );
		}

	      ((WelvirioViewport) object_cs).handler = new_obj;

	      if ( new_obj != null && is_data_object )
		WelvirioHUtil.obPartialSetup( ((WelvirioViewport) object_cs).handler, object_cs );
	      break;

	    case 69:
	    case 127:
	      s = ( (WelvirioSDataValue) attr_value ).value;

	      // The order matters: the object is reset before its string changes and set up again
	      // afterwards against `parent_obj`, so the setup sees the new value.
	      if ( is_data_object )
		WelvirioHUtil.obPartialResetLong( object_cs, false );

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, NON_RESOURCE,
				  s, false );

	      if ( is_data_object )
		WelvirioHUtil.obPartialSetup( object_cs, parent_obj );
	      break;

            case 99:
            case 100:
            case 184:
            case 185:
            case 198:
            case 223:
            case 262:
            case 293:
            case 294:
            case 295:
            case 296:
            case 297:
            case 298:
            case 299:
            case 300:
            case 301:
            case 302:
            case 327:
              // Each code requires a particular object type, and some also require a
              // `WelvirioLineAttr` line type. A null value passes every check and clears the
              // attribute. Every outer code has an inner case, so the default is not reached.
              switch ( attr_type )
                { case 99:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value ).object_type != 22 )
                      { WelvirioGlobal.ErrorHandler( "Invalid colortable object.", INTERNAL_ERROR, null );
		        return;
		      }
                    break;

                  case 100:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value ).object_type != 16 )
                      { WelvirioGlobal.ErrorHandler( "Invalid fonttable object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 184:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value ).object_type != 32 )
                      { WelvirioGlobal.ErrorHandler( "Invalid rendering object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 185:
	            if ( attr_value != null && 
                         ( (WelvirioObject) attr_value ).object_type != 33 )
                      { WelvirioGlobal.ErrorHandler( "Invalid box_attr object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 198:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value ).object_type != 34 )
                      { WelvirioGlobal.ErrorHandler( "Invalid light object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 223:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value ).object_type != 1 )
                      { WelvirioGlobal.ErrorHandler( "Invalid reference object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 262:
	            if ( attr_value != null &&
                         ! ( ( (WelvirioObject) attr_value).object_type == XFORM &&
                             ((WelvirioXform) attr_value).xfIsAlarm() ) )
	              { WelvirioGlobal.ErrorHandler( "Invalid alarm object.", USER_ERROR, null );
		        return;
		      }
                    break;

	          case 295:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value).object_type != 14 )
	              { WelvirioGlobal.ErrorHandler( "Invalid selection marker attr object.", USER_ERROR, null );
		        return;
		      }
                    break;

	          case 293:
	            if ( attr_value != null &&
                         ! ( ( (WelvirioObject) attr_value ).object_type == 40 &&
                             ( (WelvirioLineAttr) attr_value ).type == 1 ) )
		      { WelvirioGlobal.ErrorHandler( "Invalid background_attr object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 294:
                  case 296:
	            if ( attr_value != null &&
                         ! ( ( (WelvirioObject) attr_value ).object_type == 40 &&
                             ( (WelvirioLineAttr) attr_value ).type == 0 ) )
		      { WelvirioGlobal.ErrorHandler( "Invalid grid or cross-hair attr object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 297:
                  case 298:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value ).object_type != AXIS )
                      { WelvirioGlobal.ErrorHandler( "Invalid axis object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 299:
	            if ( attr_value != null &&
                         ! ( ( (WelvirioObject) attr_value ).object_type == 40 &&
                             ( (WelvirioLineAttr) attr_value ).type == 1 ) )
		      { WelvirioGlobal.ErrorHandler( "Invalid tick attr object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 327:
	            if ( attr_value != null &&
                         ! ( ( (WelvirioObject) attr_value ).object_type == 40 &&
                             ( (WelvirioLineAttr) attr_value ).type == 0 ) )
		      { WelvirioGlobal.ErrorHandler( "Invalid line_attr object.", USER_ERROR, null );
		        return;
		      }
                    break;

                  case 300:
                  case 301:
                  case 302:
	            if ( attr_value != null &&
                         ( (WelvirioObject) attr_value ).object_type != TEXT )
		      { WelvirioGlobal.ErrorHandler( "Invalid axis_label_attr object.", USER_ERROR, null );
		        return;
		      }
                    break;

		  default:
                    WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
		    break;
		}

              // The object is reset, a top-level clone of the value made with `split_mode` is
              // stored as a resource, and the object is set up again. The caller's object is never
              // stored itself.
              if ( is_data_object )
	        WelvirioHUtil.obPartialResetLong( object_cs, false );

	      new_obj = attr_value == null ? null :
	         ( (WelvirioObject) attr_value ).obCloneTop( split_mode, null );

	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, RESOURCE, new_obj, false );

	      if ( is_data_object )
	        WelvirioHUtil.obPartialSetup( object_cs, parent_obj );

	      break;

            case 248:
            case 259:
	      // Both codes accept only a TAG object or null. After validation a clone is stored, never
	      // the passed object.
	      switch (attr_type)
		{ 
                  case 248:
                    if ( attr_value != null && ( (WelvirioObject) attr_value ).object_type !=       
                                                         TAG )
		      { WelvirioGlobal.ErrorHandler(
				     "Invalid data tag object.", USER_ERROR, null );
			return;
		      }
		    break;

       		  case 259:
		    if ( attr_value != null && ( (WelvirioObject) attr_value ).object_type !=      
                                                       TAG )
		      { WelvirioGlobal.ErrorHandler( "Invalid export tag.", USER_ERROR, null );
			return;
		      }
		    break;

		  default:
		    WelvirioGlobal.ErrorHandler("Invalid default case.", INTERNAL_ERROR, null);
		    break;
		}

	      new_obj = attr_value == null ? null :
	         ( (WelvirioObject) attr_value ).obCloneTop( split_mode, null );

	      a_obj_cs = (WelvirioObject) WelvirioAttribute.obGetAttributeGen( object_cs, attr_type, RESOURCE, true, false );

              // For 248, parent tags are flushed with `true` when an existing tag is deleted and
              // `a022b` is set, and with `false` when a tag is set where none existed. Replacing
              // one tag with another flushes nothing.
              if ( attr_type == 248 )
                 { if ( new_obj == null ) /* Deleting */
                      { if ( a_obj_cs != null && object_cs.a022b )
		          { object_cs.obFlushParentTags(true); }
                      }
                    else /* Setting */
		      { if ( a_obj_cs == null )
                         object_cs.obFlushParentTags(false);
		      }
		 }

              // The old attribute object is reset before being replaced. The new one is set up
              // with `object_cs` as its parent, not `parent_obj`.
              if ( a_obj_cs != null )
                  WelvirioHUtil.obPartialResetLong( a_obj_cs, false );

              WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, RESOURCE, new_obj, false );

              if ( is_data_object && new_obj != null )
                WelvirioHUtil.obPartialSetup( new_obj, object_cs );

              break;

	    case 82:
            case 83:
	    case 84:
	      a_obj_cs = (WelvirioObject) WelvirioAttribute.obGetAttributeGen( object_cs, attr_type, RESOURCE, true, false );
	      attr_obj_cs = ((WelvirioDataPoint) a_obj_cs).data_obj;
              // Only double-valued attribute data is written. Any other kind is reported and left
              // unchanged.
              switch ( ((WelvirioDataValue) attr_obj_cs).type )
                { case D_DATA:
                    ( (WelvirioDDataValue) attr_obj_cs ).value =((WelvirioDDataValue) attr_value).value;
	            WelvirioMessage.msChange( attr_obj_cs );
	            break;
                  default:
                    WelvirioGlobal.ErrorHandler( "Invalid type of the attribute object.", USER_ERROR, null );
                    break;
                }

	      break;

	    case 68:
	      // Writes into the history's entry point data by its kind. An unlisted kind writes
	      // nothing, but the change is still announced.
	      a_obj_cs = ((WelvirioDataPoint) ((WelvirioHistory) object_cs).entry_point_obj).data_obj;

              switch ( ((WelvirioDataValue) a_obj_cs).type )
                { case D_DATA:
                    ( (WelvirioDDataValue) a_obj_cs ).value = ( (WelvirioDDataValue) attr_value).value;
                    break;
                  case G_DATA:
                    ( (WelvirioGDataValue) a_obj_cs ).value.CopyFrom( ((WelvirioGDataValue)attr_value).value );
                    break;
                  case S_DATA:
                    ( (WelvirioSDataValue) a_obj_cs ).value = ( (WelvirioSDataValue) attr_value).value;
		    break;
                }

              WelvirioMessage.msChange( a_obj_cs );
	      break;

	    case 258:
	      // Codes 258 and 260 apply only to XFORM objects; others ignore them silently.
	      if ( object_cs.object_type != XFORM )
		break;

	      ((WelvirioXform) object_cs).custom_label = ((WelvirioSDataValue) attr_value).value;

	      break;

	    case 260:
	      if ( object_cs.object_type != XFORM )
		break;

	      ((WelvirioXform) object_cs).has_properties =
		     (int) ((WelvirioDDataValue) attr_value).value != 0;

	      break;

	    case 40:
	      s = ( (WelvirioSDataValue) attr_value ).value;

	      // Only TEXT objects accept this code. The string goes into the text's data value, and
	      // `changed` triggers the partial setup at the end.
	      if ( object_cs.object_type != TEXT )
		return;

	      attr_obj_cs = ((WelvirioDataPoint) ((WelvirioText) object_cs).text_data_obj).data_obj;

	      ((WelvirioSDataValue) attr_obj_cs).value = s;
	      WelvirioMessage.msChange( attr_obj_cs );

	      changed = true;
	      break;

	    case 7:
	      double_val = ( (WelvirioDDataValue) attr_value ).value;

	      // The accepted values 0, 1 and 2 are stored as a byte.
	      if ( double_val != 0 &&
		   double_val != 1 &&
		   double_val != 2 )
		{
		  WelvirioGlobal.ErrorHandler( "Invalid value.", USER_ERROR, null );
		  return;
		}

	      object_cs.not_selectable = (byte) double_val;
	      break;

	    case 8:
	      double_val = ( (WelvirioDDataValue) attr_value ).value;

	      if ( double_val != 0 &&
		   double_val != 1 &&
		   double_val != 2 &&
		   double_val != 4 )
		{
		  WelvirioGlobal.ErrorHandler( "Invalid value.", USER_ERROR, null );
		  return;
		}

	      // Values 0, 1, 2 and 4 pass validation, but they are stored only on DATA objects; any
	      // other type is reported.
	      switch ( object_cs.object_type )
		{ case DATA:
		    object_cs.dynamic_flag = (byte) double_val;
		    break;
		  default:
                    WelvirioGlobal.ErrorHandler( "Can't set this attribute for non-data object.", INTERNAL_ERROR, null );
		    break;
		}

	      break;

	    case 330:
	      double_val = ( (WelvirioDDataValue) attr_value ).value;

	      // Stored with kind 4 and no range check.
	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, 4,
				  double_val, false );
	      break;

	    case 288:
	    case 290:

	      // Code 290 redoes the axis labels before the store. Both codes announce the object and
	      // store the raw `attr_value` with kind 10.
	      if ( attr_type == 290 )
		WelvirioAxis.axRedoLabels( object_cs );

	      WelvirioMessage.msChange( object_cs );
	      WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, 10, attr_value, false );
	      changed = true;
	      break;

	    case 10:
	    case 11:
	    case 21:
	    case 24:
	    case 66:
	    case 67:
	    case 72:
	    case 73:
	    case 74:
	    case 75:
	    case 76:
	    case 89:
	    case 90:
	    case 91:
	    case 102:
	    case 106:
	    case 107:
	    case 108:
	    case 109:
	    case 113:
	    case 114:
	    case 116:
	    case 117:
	    case 128:
	    case 130:
	    case 137:
	    case 140:
	    case 141:
	    case 149:
	    case 152:
	    case 164:
	    case 169:
	    case 191:
	    case 195:
	    case 196:
	    case 197:
	    case 199:
	    case 202:
	    case 203:
	    case 204:
	    case 205:
	    case 234:
	    case 238:
	    case 239:
	    case 242:
	    case 243:
	    case 247:
	    case 257:
	    case 267:
	    case 274:
	    case 277:
	    case 289:
	    case 311:
	    case 326:
	    case 395:
	      double_val = ((WelvirioDDataValue) attr_value).value;

	      // Validation depends on the code, and any code without its own case accepts only 0 or 1.
	      // Truncating cases accept fractions: for 130, 2.9 truncates to 2 and passes, and for
	      // 196, 0.9 truncates to 0 and fails. Code 137 accepts [0, 30), and 67 and 243 accept
	      // anything in [0, 3], such as 1.5.
	      switch ( attr_type )
		{ case 10:
		  case 11:
		  case 234:
		  case 277:
		    valid = double_val == 0 || double_val == 1 || double_val == 2;
		    break;

		  case 21:
		    valid = double_val == 0 || double_val == 1 ||
		            double_val == 2 || double_val == 7;
		    break;

		  case 24:
		    valid = double_val == 1 || double_val == 2 ||
		            double_val == 3 || double_val == 4;
		    break;

		  case 66:
		    valid = double_val == 0 || double_val == 1 || double_val == 2 ||
		            double_val == 3 || double_val == 4;
		    break;

		  case 67:
		  case 243:
		    valid = ! ( double_val < 0 ) && ! ( double_val > 3 );
		    break;

		  case 72:
		  case 108:
		  case 117:
		  case 239:
		  case 311:
		    valid = double_val == 0 || double_val == 1 ||
		            double_val == 2 || double_val == 3;
		    break;

		  case 90:
		  case 199:
		  case 202:
		  case 203:
		  case 238:
		  case 326:
		    valid = true;
		    break;

		  case 128:
		    valid = ! ( double_val < 0 );
		    break;

		  case 130:
		    valid = (int) double_val >= 0 && (int) double_val <= 2;
		    break;

		  case 137:
		    valid = ! ( double_val < 0 ) && ! ( double_val >= 30 );
		    break;

		  case 141:
		    valid = (int) double_val >= -2;
		    break;

		  case 152:
		    valid = double_val == 1 || double_val == 2;
		    break;

		  case 191:
		    valid = double_val == 0 || double_val == 1 || double_val == 2 ||
		            double_val == 3 || double_val == 4 || double_val == 6 ||
		            double_val == 8 || double_val == 9 || double_val == 12;
		    break;

		  case 196:
		  case 197:
		    valid = (int) double_val > 0;
		    break;

		  case 204:
		  case 205:
		    valid = ! ( double_val <= 0 );
		    break;

		  case 242:
		    // A value of 15 is accepted on any object type except 11. Otherwise only 0, 1 and 2
		    // are accepted.
		    if ( double_val == 15 )
		      valid = object_cs.object_type != 11;
		    else
		      valid = double_val == 0 || double_val == 1 || double_val == 2;
		    break;

		  default:
		    valid = double_val == 1 || double_val == 0;
		    break;
		}

	      if ( ! valid )
		{
		  WelvirioGlobal.ErrorHandler( "Invalid value.", USER_ERROR, null );
		  return;
		}

	      // These side effects run before the value is stored. Any reset done here is paired with
	      // the partial setup at the end, because this branch sets `changed`.
	      switch ( attr_type )
		{ case 128:
		  case 238:
		    WelvirioMessage.msChange( object_cs );
		    break;

		  case 191:
		    WelvirioMessage.msChange( object_cs );
		    ((WelvirioViewport) object_cs).pan_change = true;
		    break;

		  case 141:
                    WelvirioMessage.msChange( object_cs );
		    if ( ! object_cs.is_setup )
		      break;

		    // The whole viewport is marked only when set up. Type 11 goes through its viewport,
		    // and type 13 is marked directly.
		    if ( object_cs.object_type == 11 )
		      ((WelvirioViewport) ((WelvirioViewported) object_cs).viewport ).vpMarkWholeVP( false );
		    else if ( object_cs.object_type == 13 )
		      ((WelvirioViewport) object_cs ).vpMarkWholeVP( false );
		    break;

		  case 72:
		  case 73:
		  case 74:
		  case 75:
		  case 107:
		  case 109:
		  case 164:
		  case 277:
                    WelvirioMessage.msChange( object_cs );
		    // Geometry codes flag `geom_changed` and clear `a006` on the object itself.
		    object_cs.geom_changed = true;
		    object_cs.a006 = false;
		    break;

		  case 76:
		  case 106:
                    // Type 21 and type 20 objects are flagged to recreate, then reset if set up.
                    switch( object_cs.object_type )
                      { case 21:
                          ((WelvirioSeries)object_cs).recreate = true;
                          break;
                        case 20:
                          ((WelvirioSquareSeries)object_cs).recreate = true;
                          break;
                      }

	            if ( is_data_object )
		      WelvirioHUtil.obPartialResetLong( object_cs, false );
                    break;

		  case 21:
		  case 24:
		  case 66:
		  case 89:
		  case 90:
		  case 91:
		  case 102:
		  case 108:
		  case 113:
		  case 116:
		  case 117:
		  case 130:
		  case 137:
		  case 140:
		  case 152:
		  case 239:
		  case 247:
		  case 274:
	            if ( is_data_object )
		      WelvirioHUtil.obPartialResetLong( object_cs, false );
                    break;

		  case 289:
		  case 311:
		    // A type 38 object announces its `chart_area` instead of itself.
		    if ( object_cs.object_type == 38 )
		      WelvirioMessage.msChange( ((WelvirioChart) object_cs).chart_area );
		    else
		      WelvirioMessage.msChange( object_cs );
		    break;
		}

              WelvirioAttribute.obSetAttributeGen( object_cs, attr_type, NON_RESOURCE_NUMBER,
	                                      double_val, false );
	      changed = true;

	      // 196 and 197 take effect only after the screen reruns scXfSetup. A type 13 object
	      // reaches the screen through its field, and its screen_xform is then flagged.
	      if ( ( attr_type == 196 || attr_type == 197 ) && object_cs.is_setup )
		{
		  if ( object_cs.object_type == 11 )
		    screen_cs = object_cs;
		  else if ( object_cs.object_type == 13 )
		    screen_cs = ((WelvirioViewport) object_cs ).screen;
		  else
		    screen_cs = null;

		  if ( screen_cs != null )
		    {
                      ((WelvirioScreen) screen_cs ).scXfSetup();
                      WelvirioMessage.msChange( ((WelvirioScreen) screen_cs).screen_xform );
		    }
		}
	      break;

	    case 180:
	    case 186:
	    case 240:
	    case 33:
	    case 34:
	    case 35:
	    case 93:
	    case 111:
	    case 175:
	    case 176:
	    case 181:
	    case 187:
	    case 210:
	    case 211:
	    case 235:
	    case 236:
	    case 237:
	    case 266:
	    case 335:
	      // The fetched data point is unwrapped, and the G value is copied into its data object
	      // with `CopyFrom`. The passed value itself is not stored.
	      attr_obj_cs = (WelvirioObject) WelvirioAttribute.obGetAttributeGen( object_cs, attr_type, RESOURCE, true, false );
	      attr_obj_cs = ((WelvirioDataPoint) attr_obj_cs).data_obj;
	      ((WelvirioGDataValue) attr_obj_cs).value.CopyFrom( ((WelvirioGDataValue) attr_value).value );
	      WelvirioMessage.msChange( attr_obj_cs );
	      changed = true;
	      break;

	    case 6:
	    case 25:
	    case 26:
	    case 32:
	    case 36:
	    case 37:
	    case 38:
	    case 41:
	    case 42:
	    case 43:
	    case 44:
	    case 49:
	    case 50:
	    case 51:
	    case 53:
	    case 54:
	    case 55:
	    case 59:
	    case 61:
	    case 70:
	    case 71:
	    case 77:
	    case 79:
	    case 80:
	    case 81:
	    case 92:
	    case 94:
	    case 95:
	    case 96:
	    case 97:
	    case 98:
	    case 101:
	    case 103:
	    case 110:
	    case 112:
	    case 115:
	    case 120:
	    case 121:
	    case 123:
	    case 124:
	    case 125:
	    case 126:
	    case 129:
	    case 139:
	    case 158:
	    case 160:
	    case 170:
	    case 171:
	    case 173:
	    case 174:
	    case 177:
	    case 178:
	    case 179:
	    case 182:
	    case 183:
	    case 208:
	    case 209:
	    case 212:
	    case 216:
	    case 217:
	    case 220:
	    case 221:
	    case 226:
	    case 227:
	    case 245:
	    case 261:
	    case 269:
	    case 270:
	    case 271:
	    case 272:
	    case 275:
	    case 276:
	    case 278:
	    case 279:
	    case 305:
	    case 306:
	    case 307:
	    case 308:
	    case 309:
	    case 310:
	    case 312:
	    case 313:
	    case 316:
	    case 317:
	    case 318:
	    case 319:
	    case 320:
	    case 321:
	    case 328:
	    case 331:
	    case 332:
	    case 333:
	    case 334:
	    case 336:
	    case 337:
	    case 339:
	    case 340:
	    case 341:
	    case 342:
	    case 343:
	    case 344:
	    case 345:
	    case 346:
	    case 347:
	    case 348:
	    case 349:
	    case 352:
	    case 353:
	    case 354:
	    case 355:
	    case 360:
	    case 362:
	    case 363:
	    case 364:
	    case 365:
	    case 366:
	    case 367:
	    case 369:
	    case 371:
	    case 372:
	    case 373:
	    case 374:
	    case 375:
	    case 376:
	    case 377:
	    case 378:
	    case 379:
	    case 381:
	    case 382:
	    case 383:
	    case 384:
	    case 389:
	    case 390:
	    case 393:
	    case 394:
	    case 396:
	    case 397:
	    case 398:
	      a_obj_cs = (WelvirioObject) WelvirioAttribute.obGetAttributeGen( object_cs, attr_type, RESOURCE, true, false );
	      attr_obj_cs = ((WelvirioDataPoint) a_obj_cs).data_obj;

	      /* Values are checked only if the attribute has no parent. */
	      check_value = attr_obj_cs.a030b == null;

	      double_val = ((WelvirioDDataValue) attr_value).value;

              // Codes without their own case accept any value. Codes 344, 345, 346 and 372 are
              // checked even when `check_value` is false.
              switch ( attr_type )
		{ case 26:
		  case 42:
		  case 79:
		  case 80:
		  case 81:
		  case 94:
		  case 95:
		  case 97:
		  case 98:
		  case 110:
		  case 112:
		  case 126:
		  case 177:
		  case 245:
		  case 384:
		  case 275:
		  case 339:
		  case 340:
		  case 375:
		  case 378:
		  case 379:
		  case 381:
		  case 382:
		  case 397:
		  case 398:
		    valid = ! check_value || ! ( double_val < 0 );
		    break;

		  case 174:
		    if ( ! check_value )
		      { valid = true;
			break;
		      }

		    // Only the low byte is checked: it must be 0 or in 2..13. For example, 261 has low
		    // byte 5 and passes.
		    bits = (int) double_val & 255;
		    valid = bits == 0 || ( bits >= 2 && bits <= 13 );
		    bits &= -512;
		    valid = valid && bits == 0;
		    break;

		  case 183:
		    valid = ! check_value ||
		            ( ! ( double_val < 0 ) && ! ( double_val > 1 ) );
		    break;

		  case 77:
		  case 101:
		  case 103:
		  case 115:
		  case 124:
		  case 125:
		  case 129:
		  case 158:
		  case 261:
		  case 312:
		  case 313:
		  case 321:
		  case 331:
		  case 353:
		  case 354:
		  case 355:
		  case 383:
		  case 389:
		  case 393:
		  case 394:
		  case 396:
		    valid = ! check_value || double_val == 1 || double_val == 0;
		    break;

		  case 36:
		  case 59:
		  case 92:
		  case 160:
		    valid = ! check_value ||
		            double_val == 0 || double_val == 1 || double_val == 2;
		    break;

		  case 53:
		  case 54:
		  case 55:
		    valid = ! check_value || (int) double_val > 0;
		    break;

		  case 123:
		    valid = ! check_value || double_val != 0;
		    break;

		  case 32:
		    valid = ! check_value ||
		            double_val == 1 || double_val == 2 || double_val == 3 ||
		            double_val == 5 || double_val == 7;
		    break;

		  case 71:
		    valid = ! check_value ||
		            double_val == 1 || double_val == 2 || double_val == 3 ||
		            double_val == 4 || double_val == 5 || double_val == 6;
		    break;

		  case 25:
		    valid = ! check_value ||
		            ( ! ( double_val < 0 ) && ! ( double_val > 255 ) );
		    break;

		  case 44:
		  case 336:
		  case 337:
		    if ( ! check_value )
		      { valid = true;
			break;
		      }

		    // The low nibble and the next nibble must each be 0..2, and higher bits are not
		    // examined. For example, 33 (nibbles 1 and 2) passes, while 19 (low nibble 3) fails.
		    low_bits = (int) double_val & 15;
		    high_bits = ( (int) double_val & 240 ) >> 4;
		    valid = low_bits >= 0 && low_bits <= 2 &&
		            high_bits >= 0 && high_bits <= 2;
		    break;

		  case 179:
		    if ( ! check_value )
		      { valid = true;
			break;
		      }

		    // Low nibble 0..5, next nibble 0..3. For example, 53 (nibbles 5 and 3) passes.
		    low_bits = (int) double_val & 15;
		    high_bits = ( (int) double_val & 240 ) >> 4;
		    valid = low_bits >= 0 && low_bits <= 5 &&
		            high_bits >= 0 && high_bits <= 3;
		    break;

		  case 43:
		  case 70:
		    valid = ! check_value ||
		            double_val == 0 || double_val == 1 ||
		            double_val == 2 || double_val == 3;
		    break;

		  case 96:
		    valid = ! check_value || double_val == 3 || double_val == 2;
		    break;

		  case 61:
		  case 120:
		  case 121:
		  case 171:
		  case 173:
		  case 278:
		  case 279:
		    valid = ! check_value || ! ( double_val < 1 );
		    break;

		  case 209:
		  case 220:
		    valid = ! check_value || double_val == 1 || double_val == 2;
		    break;

		  case 344:
		    valid = double_val == 0 || double_val == 1 || double_val == 2 ||
		            double_val == 3 || double_val == 4 || double_val == 5 ||
		            double_val == 8 || double_val == 9 || double_val == 10 ||
		            double_val == 11 || double_val == 12 || double_val == 13;
		    break;

		  case 345:
		    valid = double_val == 0 || double_val == 1 || double_val == 2 ||
		            double_val == 3 || double_val == 4 || double_val == 5;
		    break;

		  case 346:
		    valid = double_val == 8 || double_val == 9 || double_val == 10 ||
		            double_val == 11 || double_val == 12 || double_val == 13;
		    break;

		  case 372:
		    valid = double_val == 0 || double_val == 1 ||
		            double_val == 2 || double_val == 3;
		    break;

		  case 347:
		  case 348:
		    valid = ! check_value ||
		            ( (int) double_val >= 0 && (int) double_val <= 13 );
		    break;

		  case 349:
		    valid = ! check_value || double_val == 0;
		    break;

		  case 352:
		    // Only the low four bits may be set: 15 passes and 16 fails.
		    valid = ! check_value || ( (int) double_val & -16 ) == 0;
		    break;

		  case 269:
		    valid = ! check_value ||
		            double_val == 0 || double_val == 1 || double_val == 2 ||
		            double_val == 3 || double_val == 7;
		    break;

                  default:
		    valid = true;
		    break;
		}

	      if ( ! valid )
		{
		  WelvirioGlobal.ErrorHandler( "Invalid value.", USER_ERROR, null );
		  return;
		}

	      ( (WelvirioDDataValue) attr_obj_cs ).value = double_val;
	      WelvirioMessage.msChange( attr_obj_cs );
	      changed = true;

	      // The axis defaults are recomputed after the value is stored, so they read the new
	      // value.
	      if ( ( attr_type == 347 || attr_type == 348 || attr_type == 349 ) &&
		   object_cs.object_type == AXIS )
		{
		  WelvirioAxis.axSetDefaultFormats( object_cs );
		  ((WelvirioAxis) object_cs).axInitStartTime( true, false );
		  WelvirioAxis.InitTickIntervals( object_cs );
		}
	      break;

	    case 62:
            case 63:
            case 64:
            case 65:
            case 118:
            case 119:
            case 145:
            case 161:
            case 162:
            case 233:
            case 264:
            case OTHER_ATTR:
	      // Generic path: the data point is unwrapped if it is an ATTRIBUTE, then written by its
	      // own kind. An unknown kind is reported, but the change is still announced.
	      attr_obj_cs = WelvirioAttribute.obGetAttributeDP( object_cs, attr_type, RESOURCE );

	      if ( attr_obj_cs.object_type == ATTRIBUTE )
		attr_obj_cs = ((WelvirioDataPoint) attr_obj_cs).data_obj;

	      switch ( ((WelvirioDataValue) attr_obj_cs).type )
		{ case D_DATA:
		    ( (WelvirioDDataValue) attr_obj_cs ).value = ((WelvirioDDataValue) attr_value).value;
		    break;
		  case G_DATA:
		    ( (WelvirioGDataValue) attr_obj_cs ).value.CopyFrom( ((WelvirioGDataValue) attr_value).value );
		    break;
		  case S_DATA:
		    ( (WelvirioSDataValue) attr_obj_cs ).value = ((WelvirioSDataValue) attr_value).value;
		    break;
		  default:
		    WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
		    break;
		}

	      WelvirioMessage.msChange( attr_obj_cs );

	      // Code 64 on an XFORM of type 20 also resets the default formats, passing the entry
	      // setup state.
	      if ( attr_type == 64 && object_cs.object_type == XFORM &&
		   ((WelvirioXform) object_cs).type == 20 )
		((WelvirioXform) object_cs).xfSetDefaultFormats( true, is_data_object );

	      changed = true;
	      break;

	    default:
	      WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
	      break;
	  }

	// DATA objects use `obPartialDISetup`, where `parent_obj` is null by the rule at the top.
	// Other set-up objects use `obPartialSetup` with their parent.
	if ( changed && is_data_object )
	  {
	    if ( object_cs.object_type == DATA )
	      WelvirioHUtil.obPartialDISetup( object_cs, parent_obj );
	    else
	      WelvirioHUtil.obPartialSetup( object_cs, parent_obj );
	  }
	break;

      case COPY_VALUE:
	// The source may be an ATTRIBUTE data point or a data value, and it is unwrapped for reading.
	// The destination is unwrapped the same way.
	new_obj_cs = (WelvirioObject) attr_value;

	if ( new_obj_cs.object_type == ATTRIBUTE )
	  value_cs = ((WelvirioDataPoint) attr_value).data_obj;
	else
	  value_cs = new_obj_cs;

	attr_obj_cs = WelvirioAttribute.obGetAttributeDP( object_cs, attr_type, RESOURCE );
	if ( attr_obj_cs.object_type == ATTRIBUTE )
	  attr_obj_cs = ((WelvirioDataPoint) attr_obj_cs).data_obj;

	// Kinds are compared before copying. A data point source is compared by its own `type` field,
	// and a mismatch stops without change.
	if ( ((WelvirioDataValue) attr_obj_cs).type != ( new_obj_cs is WelvirioDataPoint ?
			  ((WelvirioDataPoint) new_obj_cs).type :
			  ((WelvirioDataValue) new_obj_cs).type ) )
	  {
	    WelvirioGlobal.ErrorHandler( "Attribute type mismatch.", USER_ERROR, null );
	    return;
	  }

	switch ( ((WelvirioDataValue) attr_obj_cs).type )
	  {
	    case D_DATA:
	      // A set-up source with an `a030b` supplies its `xf_value`, and otherwise its raw
	      // `value`. The same rule applies to all three kinds.
	      if ( value_cs.a030b != null && value_cs.is_setup )
		( (WelvirioDDataValue) attr_obj_cs ).value = ((WelvirioDDataValue) value_cs).xf_value;
	      else 
		( (WelvirioDDataValue) attr_obj_cs ).value = ((WelvirioDDataValue) value_cs).value;
	      break;

	    case G_DATA:
	      if ( value_cs.a030b != null && value_cs.is_setup )
		( (WelvirioGDataValue) attr_obj_cs ).value.CopyFrom( ((WelvirioGDataValue) value_cs).xf_value );
	      else 
		( (WelvirioGDataValue) attr_obj_cs ).value.CopyFrom( ((WelvirioGDataValue) value_cs).value );
	      break;

	    case S_DATA:
	      if ( value_cs.a030b != null && value_cs.is_setup )
		( (WelvirioSDataValue) attr_obj_cs ).value = ((WelvirioSDataValue) value_cs).xf_value;
	      else 
		( (WelvirioSDataValue) attr_obj_cs ).value = ((WelvirioSDataValue) value_cs).value;
	      break;
	  }

	// Returns straight after announcing, so COPY_VALUE never reaches the partial setup used by
	// SET_VALUE.
	WelvirioMessage.msChange( attr_obj_cs ); 
	return;

      case REPLACE_OBJECT:
      case REPLACE_SPLIT:
      case SET_TO_ATTR:
	attr_obj_cs = WelvirioAttribute.obGetAttributeDP( object_cs, attr_type, RESOURCE );
	new_obj_cs = null;

	switch ( op )
	  { case REPLACE_OBJECT:
	    case REPLACE_SPLIT:
	      // REPLACE_OBJECT refuses DATA objects. Both replace ops need the data point to be DATA
	      // or ATTRIBUTE, and an ATTRIBUTE value is unwrapped to its data object.
	      if ( op == REPLACE_OBJECT && object_cs.object_type == DATA )
		{
		  WelvirioGlobal.ErrorHandler( "Can't constrain: need an attribute.", INTERNAL_ERROR, null );
		  return;
		}

	      attr_obj_cs = WelvirioAttribute.obGetAttributeDP( object_cs, attr_type, RESOURCE );

	      if ( attr_obj_cs == null || ( attr_obj_cs.object_type != DATA &&
			  attr_obj_cs.object_type != ATTRIBUTE ) )
		{
		  WelvirioGlobal.ErrorHandler( "Can't constrain: invalid attribute.", INTERNAL_ERROR, null );
		  return;
		}

	      new_obj_cs = (WelvirioObject) attr_value;

	      if ( new_obj_cs.object_type == ATTRIBUTE )
		new_obj_cs = ((WelvirioDataPoint) new_obj_cs).data_obj;

	      break;

	    case SET_TO_ATTR: 
	      attr_obj_cs = WelvirioAttribute.obGetAttributeDP( object_cs, attr_type, RESOURCE );

	      if ( attr_obj_cs == null || attr_obj_cs.object_type != ATTRIBUTE )
		{
		  WelvirioGlobal.ErrorHandler( "Can't unconstrain: invalid attribute.", INTERNAL_ERROR, null );
		  return;
		}

	      obj_cs = ((WelvirioDataPoint) attr_obj_cs).data_obj;

	      // The current value is cloned with its `a030b` detached, so the clone does not take the
	      // parent along. A parent that exists is cloned separately with `split_mode`, attached to
	      // the new copy, and restored on the original.
	      saved_parent = obj_cs.a030b;
	      obj_cs.a030b = null;

	      new_obj_cs = obj_cs.obCloneTop( 2, null );

	      if ( saved_parent != null )
		{
		  parent_clone = saved_parent.obCloneTop( split_mode, null );
		  new_obj_cs.a030b = parent_clone;
		  obj_cs.a030b = saved_parent;
		}

	      break;

	    default:
	      WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
	      break;
	  }

	// The setup state is captured before the swap, because it decides whether the old value must
	// be reset and the new one set up.
	is_attr_setup = attr_obj_cs.is_setup;

	if ( attr_obj_cs.object_type == DATA )
	  obj_cs = attr_obj_cs;
	else
	  obj_cs = ((WelvirioDataPoint) attr_obj_cs).data_obj;

	if ( ((WelvirioDataValue) obj_cs).type != ((WelvirioDataValue) new_obj_cs).type )
	  {
	    WelvirioGlobal.ErrorHandler( "Attribute type mismatch.", USER_ERROR, null );
	    return;
	  }

	// A value flagged 3 in dynamic_flag passes that flag on to its replacement, so the flag survives the
	// swap.
	if ( obj_cs.dynamic_flag == 3 )
	  new_obj_cs.dynamic_flag = 3;

	// A REPLACE_SPLIT on a value that is not set up stops for DATA objects. For other objects it
	// is reported and falls back to REPLACE_OBJECT, so only this attribute is replaced.
	if ( op == REPLACE_SPLIT && ! obj_cs.is_setup )
	  {
	    if ( object_cs.object_type == DATA )
	      {
		WelvirioGlobal.ErrorHandler( "Resource is not setup, can't constrain as a resource, try constraining as a property.", USER_ERROR, null );
		return;
	      }

	    WelvirioGlobal.ErrorHandler( "No info for this attribute, replacing one attribute only.", USER_ERROR, null );
	    op = REPLACE_OBJECT;
	  }

	if ( op == REPLACE_SPLIT )
	  WelvirioHUtil.ReplaceDV( obj_cs, new_obj_cs, false );

	/* Nothing more to do if the same object is already in place. */
	if ( op != REPLACE_SPLIT ||
	     ((WelvirioDataPoint) attr_obj_cs).data_obj != new_obj_cs )
	  {
	    // The order matters: the old value is reset from the data point before the pointer
	    // changes, and the new value is set up against the same data point afterwards.
	    if ( is_attr_setup )
	      { WelvirioHUtil.obResetFromParent( obj_cs, attr_obj_cs );
		((WelvirioDataPoint) attr_obj_cs).data_obj = new_obj_cs;
		WelvirioHUtil.obPartialSetup( new_obj_cs, attr_obj_cs );
	      }
	    else
	      ((WelvirioDataPoint) attr_obj_cs).data_obj = new_obj_cs;

	    // A data point flagged 5 becomes 6 after either replace op, but not after SET_TO_ATTR.
	    if ( attr_obj_cs.dynamic_flag == 5 && op != SET_TO_ATTR )
	      attr_obj_cs.dynamic_flag = 6;
	  }

	// A type 23 object changing code 68 is re-set up as a whole after the swap.
	if ( object_cs.object_type == 23 && attr_type == 68 )
	  WelvirioHUtil.obReSetup( object_cs, null, false );

	break;

      default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.", INTERNAL_ERROR, null );
	break;
    }
}

    }

}
