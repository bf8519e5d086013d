using System;
using System.Diagnostics;


namespace MiveMex
{
internal partial class WelvirioResUtil
{
	// cache object types
	private const int CACHE_DOUBLE = 4;
	private const int CACHE_OBJECT_REF = 7;
	private const int CACHE_TYPED_VALUE = 8;
	private const int CACHE_D_DATA_VALUE = 9;
	private const int CACHE_S_DATA_VALUE = 10;
	private const int CACHE_MESSAGE = 14;

	// message types
	private const int MSG_FIND_RESOURCE = 33;
	private const int MSG_GET_OBJECT = 43;
	private const int MSG_GET_RES = 44;
	private const int MSG_SET_RES = 45;
	private const int MSG_SET_RES_IF_CHANGED = 46;
	private const int MSG_GET_XF_VALUE = 47;

	// resource value types
	private const int RES_STRING = 1;
	private const int RES_DOUBLE = 2;
	private const int RES_POINT = 3;
	private const int RES_OBJECT = 4;
	private const int RES_JOBJECT = 10;

	// object types
	private const int OBJ_DATA_VALUE = 2;
	private const int OBJ_DATA_POINT = 3;
	private const int OBJ_MATRIX = 4;
	private const int OBJ_PROGRAM = 9;
	private const int OBJ_TAG_LIST = 10;
	private const int OBJ_TEXT = 15;
	private const int OBJ_OBJECT_LIST = 46;

	// attribute subtypes
	private const int ATTR_OBJECT = 1;
	private const int ATTR_STRING = 2;
	private const int ATTR_DOUBLE_REF = 3;
	private const int ATTR_DOUBLE = 4;
	private const int ATTR_POINT = 7;
	private const int ATTR_JOBJECT = 10;

	// attribute type of an object attribute
	private const int ATTR_TYPE_OBJECT = 400;

	// error types
	private const int ERR_INTERNAL = 0;
	private const int ERR_USER = 2;

	// tag search
	private const int DATA_TAGS = 1;
	private const int STEP_FORWARD = 3;
	private const int CLONE_CURR_INDEX = 4;
	private const int TAG_NAME = 6;
	private const int SOURCE_NAME = 7;
	private const int ALARM_NAME = 8;

	// attribute execution
	private const int EXECUTE_AND_CHANGE = 1;
	private const int NOT_CONSTANT = 2;
	private const int EXEC_DEFAULT = 0;



	// Gets the resource for the name matching the given index.
	// If mand is true, logs the resource not found error.
	// Returns the resource if found; null otherwise.

	[DebuggerHidden]
	internal static WelvirioObject obGetIndexedResourceGen(WelvirioObject object_cs, string base_name, int res_index, bool mand)
{
	  WelvirioObject ret;
	  string res_name;
	  res_name = WelvirioUtil.CreateIndexedName(base_name, res_index);
	  ret = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(object_cs, res_name, RES_OBJECT, mand, false, false);

	  return ret;
}





// Returns an object resource: input parameters are same as in
//   obGetTypedResource except type_mask, subtype_mask.
// Returns NULL if resource_name not set, resource not found, or type mismatch.

[DebuggerHidden]
internal static object GetResource(string resource_name, bool mand, bool suppress_add)
{
	  WelvirioObject object_cs;
	  object ret;
	  string attr_name;

	  // The cached object ref only carries the stripped tail out of GetResourceObject. It is read
	  // before being returned to the cache.
	  WelvirioObjectRef object_ref = (WelvirioObjectRef)WelvirioUtil.GetCacheObject(CACHE_OBJECT_REF);
	  object_cs = WelvirioResUtil.GetResourceObject(resource_name, object_ref);
	  attr_name = (string)object_ref.ptr;
	  if(object_ref != null)
	  {
	       WelvirioUtil.FreeCacheObject(object_ref, CACHE_OBJECT_REF);
	       object_ref = null;
	  }



	  if(object_cs == null)
		return null;

	  // The lookup is non-mandatory, so the only error logged is the message below, which uses the
	  // full original name.
	  ret = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(object_cs, attr_name, RES_OBJECT, false, false, suppress_add);
	  if(ret == null)
	  {
		if(mand)
		   WelvirioGlobal.ErrorHandler("Can't find named resource "+resource_name+".",
					ERR_USER, null);
		return null;
	  }

	  return ret;
}




// Gets an object that contains the resource indicated by resource_name.
// Handles special cases ~, ., /, and $config.
// If tail pointer is not NULL, sets it to point to the starting position of the resource's
// name (to strip the special characters).

[DebuggerHidden]
internal static WelvirioObject GetResourceObject(string resource_name, WelvirioObjectRef tail)
{
	  WelvirioObject object_cs = null;
	  int name_position = 0;

	  if(resource_name == null || resource_name.Length == 0)
	  {
		WelvirioGlobal.ErrorHandler("No resource name specified.",
					ERR_USER, null);
		return null;
	  }



	  bool select_current = false;
	  // The leading character picks the root. '/' means the null-edit object. '~' or '.' means the
	  // edit object or the selected object, but only when alone or followed by '/'. "$config"
	  // means the global config array. Anything else falls back to the selected object.
	  switch(resource_name[0])
	  {
		case '/':
		     object_cs = WelvirioUtil.GetNullEditObject(null, true);
		     name_position += 1;
		     break;



		case '~':
		case '.':
		     int len = resource_name.Length;
		     // Names like ".abc" or "~x" are not special. They are treated as ordinary names
		     // relative to the selected object.
		     if(len == 1 || resource_name[1] == '/')
		     {
			if(resource_name[0] == '.')
			   object_cs = WelvirioGlobal.selected_object;
			else
			   object_cs = WelvirioUtil.GetNullEditObject(null, false);
			if(object_cs == null)
			{
			    WelvirioGlobal.ErrorHandler("No object selected.",
					ERR_USER, null);
			    return null;
			}
			name_position += 1;
			if(name_position < len && resource_name[name_position] == '/')
			   name_position += 1;
		     }
		     else
			select_current = true;
		     break;



		case '$':
		     if(resource_name.StartsWith("$config", StringComparison.Ordinal))
		     {
           		 // 7 is the length of "$config". The tail starts right after it, so "$config/x"
           		 // gives a tail of "/x".
           		 name_position += 7;
			 object_cs = WelvirioGlobal.config_array;
		     }
		     else
			select_current = true;
		     break;

		default:
		     select_current = true;
		     break;
	  }	

	  if(select_current == true)
	  {
		object_cs = WelvirioGlobal.selected_object;
		if(object_cs == null)
		{
		    WelvirioGlobal.ErrorHandler("No object selected.",
					ERR_USER, null);
		    return null;
		}
	  }

	  // tail receives the resource name with the special prefix stripped. For example, "./a" gives
	  // "a" and "/a" gives "a".
	  if(tail != null)
		tail.ptr = resource_name.Substring(name_position);

	  return object_cs;
}





// Implements object.GetTypedResource() in WELVIRIOParser class
// gets a resource of a  given type if found. If the resource found is not of
// the correct type, returns NULL.

[DebuggerHidden]
internal static object obGetTypedResourceGen(WelvirioObject object_cs, string resource_name,
			int resource_type, bool mand, bool is_attr, bool suppress_add)
{
	  object ret;
	  ret = null;

	  WelvirioTypedValue typed_value = (WelvirioTypedValue)WelvirioUtil.GetCacheObject(CACHE_TYPED_VALUE);
	  typed_value.type = resource_type;

	  // Object requests use MSG_GET_OBJECT so that the found object itself is returned. All other
	  // types read the value of a data object.
	  WelvirioResOPMessage msg = (WelvirioResOPMessage)WelvirioUtil.NewMessage(resource_type ==
		RES_OBJECT  ?  MSG_GET_OBJECT : MSG_GET_RES);
   

	  // pass a type and a place to store the result.

	  msg.resource_name = resource_name;
	  msg.a104 = mand;

	  msg.typed_value = typed_value;
	  msg.a105 = !suppress_add;   
	  msg.is_attr = is_attr;




	  // start resource get operation

	  if(WelvirioResUtil.obStartResourceOP( object_cs, msg))
		ret = typed_value.value;




	  // cleanup

	  WelvirioUtil.FreeCacheObject(msg, CACHE_MESSAGE);
	  msg = null;


	  if(typed_value != null)
	  {
	     WelvirioUtil.FreeCacheObject(typed_value, CACHE_TYPED_VALUE);
	     typed_value = null;
	  }

 
	  return ret;
}





// Implements object.SetTypedResource() in WELVIRIOParser class.
// Sets a resource of a given type. Performs type checking.

[DebuggerHidden]
internal static bool obSetTypedResourceGen(WelvirioObject object_cs, string resource_name,
						int resource_type, double value_to_set, bool if_changed,
						bool is_attr)
{
	  WelvirioDouble value;
	  bool ret;

	  // The double is wrapped in a cached WelvirioDouble for the typed-value path. It is freed
	  // after the set, so the callee must not keep a reference to it.
	  value = WelvirioUtil.NewDoubleValue(value_to_set);
	  ret = obSetTypedResourceGen(object_cs, resource_name, resource_type,
				(object)value, if_changed, is_attr);

	  if(value != null)
	  {
	     WelvirioUtil.FreeCacheObject(value, CACHE_DOUBLE);
	     value = null;
	  }

	  return ret;
}






[DebuggerHidden]
internal static bool obSetTypedResourceGen(WelvirioObject object_cs, string resource_name,
				int resource_type, object value_to_set, bool if_changed, bool is_attr)
{
	  WelvirioTypedValue typed_value = (WelvirioTypedValue)WelvirioUtil.GetCacheObject(CACHE_TYPED_VALUE);
	  typed_value.type = resource_type;
	  typed_value.value = value_to_set;

	  WelvirioResOPMessage  msg = (WelvirioResOPMessage)WelvirioUtil.NewMessage(
				if_changed ? MSG_SET_RES_IF_CHANGED : MSG_SET_RES);

	  msg.resource_name = resource_name;
	  msg.a104 = true;
	  msg.typed_value = typed_value;   // set to a new value
	  msg.a105 = true;
	  msg.is_attr = is_attr;

	  // start resource set operation

	  bool ret = WelvirioResUtil.obStartResourceOP( object_cs, msg);


	  if(typed_value != null)
	  {
	    WelvirioUtil.FreeCacheObject(typed_value, CACHE_TYPED_VALUE);
	    typed_value = null;
	  }
	    
	  WelvirioUtil.FreeCacheObject(msg, CACHE_MESSAGE);
	  msg = null;

	  return ret;
}






// Implements object.SetOAttr() in WELVIRIOParser class.
// Like SetORes, but must be an attribute.

[DebuggerHidden]
internal static bool obSetOAttribute(WelvirioObject object_cs, string resource_name,
							  WelvirioObject new_object)
{
	  WelvirioTypedValue typed_value = (WelvirioTypedValue)WelvirioUtil.GetCacheObject(CACHE_TYPED_VALUE);
	  typed_value.type = RES_OBJECT;
	  typed_value.value = new_object;

	  WelvirioResOPMessage msg = (WelvirioResOPMessage)WelvirioUtil.NewMessage(MSG_SET_RES);

	  msg.resource_name = resource_name;
	  msg.a104 = true;
	  msg.typed_value = typed_value;   // set to a new value
	  msg.a105 = true;
	  msg.is_attr = true;

	  // start resource set operation

	  bool ret = WelvirioResUtil.obStartResourceOP( object_cs, msg);

	  if(typed_value != null)
	  {
	     WelvirioUtil.FreeCacheObject(typed_value, CACHE_TYPED_VALUE);
	     typed_value = null;
	  }
	    
	  WelvirioUtil.FreeCacheObject(msg, CACHE_MESSAGE);
	  msg = null;

	  return ret;
}





// Implements object.SetJAttr() in WELVIRIOParser class.
// Like SetORes, but must be an attribute, and can set any Javascript object.

[DebuggerHidden]
internal static bool obSetJOAttribute(WelvirioObject object_cs, string resource_name,
							  object new_object)
{
	  WelvirioTypedValue typed_value = (WelvirioTypedValue)WelvirioUtil.GetCacheObject(CACHE_TYPED_VALUE);
	  typed_value.type = RES_JOBJECT;
	  typed_value.value = new_object;

	  WelvirioResOPMessage msg = (WelvirioResOPMessage)WelvirioUtil.NewMessage(MSG_SET_RES);

	  msg.resource_name = resource_name;
	  msg.a104 = true;
	  msg.typed_value = typed_value;   // set to a new value
	  // a105 is passed to the find message as selected.
	  msg.a105 = false;  // do not reset to initial parent, because must indicate that the
		 // parent was not found (needed to set triggers, for example)
	  msg.is_attr = true;

	  // start resource set operation

	  bool ret = WelvirioResUtil.obStartResourceOP( object_cs, msg);

	  if(typed_value != null)
	  {
	     WelvirioUtil.FreeCacheObject(typed_value, CACHE_TYPED_VALUE);
	     typed_value = null;
	  }
	    
	  WelvirioUtil.FreeCacheObject(msg, CACHE_MESSAGE);
	  msg = null;

	  return ret;
}





// Implements object.SetCompResource() in WELVIRIOParser class.
// Copies the resource of arbitrary type from an object to the specified name

[DebuggerHidden]
internal static bool obSetResourceFromObjectGen(WelvirioObject object_cs, string resource_name,
				object value_to_set, bool if_changed, bool is_attr)
{
	  WelvirioObject object2;
	  WelvirioTypedValue typed_value;

	  if(value_to_set == null)
	  {
	    WelvirioGlobal.ErrorHandler("NULL object", ERR_USER, null);
	    return false;
	  }

	  // Only data points, data values and matrices can be copied. Data values are reduced to a
	  // typed value of their own type, and matrices are copied into the existing target matrix.
	  switch(((WelvirioObject)value_to_set).object_type)
	  {
	    // automatically handle a data point

	    case OBJ_DATA_POINT:
	    case OBJ_DATA_VALUE:

		  typed_value = (WelvirioTypedValue)WelvirioUtil.GetCacheObject(CACHE_TYPED_VALUE);

		  // set target (source's child) type
		  int type = (value_to_set is WelvirioDataPoint) ?
		  		((WelvirioDataPoint)value_to_set).type : ((WelvirioDataValue)value_to_set).type;
		  switch(type)
		  {
		    case RES_DOUBLE:
			typed_value.type = RES_DOUBLE;
			typed_value.value = WelvirioUtil.NewDoubleValue(((WelvirioObject)value_to_set).object_type == OBJ_DATA_VALUE ?
				((WelvirioDDataValue)value_to_set).value :
					((WelvirioDDataValue)(((WelvirioDataPoint)value_to_set).data_obj)).value);
			break;

		    case RES_POINT:
			typed_value.type = RES_POINT;
			typed_value.value = (((WelvirioObject)value_to_set).object_type == OBJ_DATA_VALUE) ?
				((WelvirioGDataValue)value_to_set).value :
					((WelvirioGDataValue)(((WelvirioDataPoint)value_to_set).data_obj)).value;
			break;

		    case RES_STRING:
			typed_value.type = RES_STRING;
			typed_value.value = (((WelvirioObject)value_to_set).object_type == OBJ_DATA_VALUE) ?
				((WelvirioSDataValue)value_to_set).value :
					((WelvirioSDataValue)(((WelvirioDataPoint)value_to_set).data_obj)).value;
			break;
		    default:
			WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
			break;
		  }


		  // perform a set op

		  WelvirioResOPMessage set_msg = (WelvirioResOPMessage)WelvirioUtil.NewMessage(if_changed ? 
				MSG_SET_RES_IF_CHANGED : MSG_SET_RES);
		  set_msg.resource_name = resource_name;
		  set_msg.a104 = true;
		  set_msg.typed_value = typed_value;
		  set_msg.a105 = true;
		  set_msg.is_attr = is_attr;

		  bool ret = obStartResourceOP(object_cs, set_msg);


		  // Only the double wrapper was allocated from the cache here. Point and string values
		  // belong to the source object and must not be freed.
		  if(type == RES_DOUBLE && typed_value.value != null)
		  {
		     WelvirioUtil.FreeCacheObject(typed_value.value, CACHE_DOUBLE);
		     typed_value.value = null;
		  }


		  if(typed_value != null)
		  {
		    WelvirioUtil.FreeCacheObject(typed_value, CACHE_TYPED_VALUE);
		    typed_value = null;
		  }
	    
		  WelvirioUtil.FreeCacheObject(set_msg, CACHE_MESSAGE);
		  set_msg = null;

		  return ret;

	    case OBJ_MATRIX:

	          object2 = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(object_cs, resource_name,
				RES_OBJECT, true, false, false);
	          if(object2 == null)
		    return false;

	          // In if-changed mode the copy and change notification are skipped when the matrices
	          // compare equal with 0.0 tolerance, which means an exact match.
	          if((!if_changed) || (!((WelvirioMatrix)object2).mtEqual((WelvirioObject)value_to_set, 0.0)))
	          {
	             ((WelvirioMatrix)object2).CopyMatrix((WelvirioMatrix)value_to_set);
	             WelvirioMessage.msChange(object2);
	          }

	          return true;


	    default:
	          WelvirioGlobal.ErrorHandler("Can't set "+resource_name+" attribute: invalid type.",
					ERR_USER, null);
	          return false;
	  }
}





// Starts a resource get/set operation by calling obResourceOP until
// a non-null result is returned. This function implements the default ResGet
// and ResSet messages.
// path format: [long path/][A/][sub-path]; where A is class name (might be empty),
// or resource name (most common case), or an attribute including %.

[DebuggerHidden]
internal static bool obStartResourceOP(WelvirioObject object_cs, WelvirioResOPMessage msg)
{
	string resource_name = msg.resource_name;

	if(resource_name == null || resource_name.Length == 0)
	{
	   // An empty name addresses object_cs itself. For value operations on a data point, the
	   // target is redirected to its data object, but MSG_GET_OBJECT returns the data point
	   // itself.
	   if(msg.type != MSG_GET_OBJECT && object_cs != null && object_cs.object_type == OBJ_DATA_POINT)
	      return obPerformResourceOP(((WelvirioDataPoint)object_cs).data_obj, msg);
	   else
	      return obPerformResourceOP(object_cs, msg);
	}

	// Remove leading / to simplify checking for special cases that can start 
	// with / 

	if(resource_name[0] == '/')
	   resource_name = resource_name.Substring(1);





	// capture getting and setting special cases for attributes that refer to
	// static global variables.


	if(resource_name[0] == '$')  // $config/blah
	{
	  if(resource_name.StartsWith("$config/", StringComparison.Ordinal))
	  {
	    object_cs = WelvirioGlobal.config_array;

	    // 8 is the length of "$config/". The remaining name selects one of the global settings
	    // below.
	    resource_name = resource_name.Substring(8);  // strip $config/

	    WelvirioTypedValue value = msg.typed_value;

	    if(resource_name.Equals("WelvirioSwingUsage", StringComparison.Ordinal))
	    {
		if(value.type != RES_DOUBLE)
		{
		    WelvirioGlobal.ErrorHandler("Invalid  <"+resource_name+"> resource type assumption. ",
				ERR_USER, null);
		    return false;
		}
		// WelvirioSwingUsage is read-only. Setting it reports success with no effect, and a get
		// always yields 1.
		if(msg.type == MSG_SET_RES)
		    return true;  // cannot set
		else if(msg.type == MSG_GET_RES)
		{
		  value.value = WelvirioUtil.NewDoubleValue(1);
		  return true;
		}

	    }


	    // Both tooltip names map to the same global, which is stored as a byte truncated from the
	    // double.
	    if(resource_name.Equals("WelvirioSwingTooltip", StringComparison.Ordinal) ||
	       resource_name.Equals("WelvirioNativeTooltip", StringComparison.Ordinal))
	    {
		if(value.type != RES_DOUBLE)
		{
		    WelvirioGlobal.ErrorHandler("Invalid  <"+resource_name+"> resource type assumption. ",
				ERR_USER, null);
		    return false;
		}
		if(msg.type == MSG_SET_RES)
		{
		  WelvirioGlobal.native_tooltip = (byte)((WelvirioDouble)value.value).dvalue;
		  return true;
		}
		else if(msg.type == MSG_GET_RES)
		{
		  value.value = WelvirioUtil.NewDoubleValue(WelvirioGlobal.native_tooltip);
		  return true;
		}
	    }


	    if(resource_name.Equals("WelvirioLockUsage", StringComparison.Ordinal))
	    {
		if(value.type != RES_DOUBLE)
		{
		    WelvirioGlobal.ErrorHandler("Invalid  <"+resource_name+"> resource type assumption. ",
				ERR_USER, null);
		    return false;
		}
		if(msg.type == MSG_SET_RES)
		{
		  // A value counts as true when its integer part is nonzero. For example, 0.7 truncates to
		  // 0, which is false.
		  WelvirioGlobal.use_lock = ((int)(((WelvirioDouble)value.value).dvalue) == 0) ? false : true;
		  return true;
		}
		else if(msg.type == MSG_GET_RES)
		{
		  value.value = WelvirioUtil.NewDoubleValue(WelvirioGlobal.use_lock ? 1 : 0);
		  return true;
		}
	    }


	    if(resource_name.Equals("WelvirioNativeGradient", StringComparison.Ordinal))
	    {
		if(value.type != RES_DOUBLE)
		{
		    WelvirioGlobal.ErrorHandler("Invalid  <"+resource_name+"> resource type assumption. ",
				ERR_USER, null);
		    return false;
		}
		if(msg.type == MSG_SET_RES)
		{
		  WelvirioGlobal.native_gradient = ((int)(((WelvirioDouble)value.value).dvalue) == 0) ? false : true;
		  return true;
		}
		else if(msg.type == MSG_GET_RES)
		{
		  value.value = WelvirioUtil.NewDoubleValue(WelvirioGlobal.native_gradient ? 1 : 0);
		  return true;
		}
	    }

	  }
	}



	// The name with '/' and "$config/" stripped is written back so that obResourceOP parses the
	// shortened path. Unmatched $config names continue on the config array.
	msg.resource_name = resource_name;

	// in case a misplaced object is passed to the 
	// following routine. This prevents crashing on
	// a call.
	if(object_cs == null)
	{
	  WelvirioGlobal.ErrorHandler("Null object.", ERR_USER, null);
	  return false;
	}

	return obResourceOP(object_cs, msg);
}




// msg contains the resource name, mand,  type,  subtype, and operation ID (res, attr get or set).

[DebuggerHidden]
internal static bool obResourceOP(WelvirioObject object_cs, WelvirioResOPMessage msg)
{
	  WelvirioObject object1;
	  object object_obj;

	  string first_name = null;
	  string index_name;

	  int first_slash;
  	  int res_index;
	  int iattr_type, iattr_subtype;
	  bool ret = false;

	  bool done = false;

	  string rname = msg.resource_name;
          bool mand = msg.a104;

	  first_slash = rname.IndexOf('/');
	  if(first_slash != -1)
	  {
            first_name = rname.Substring(0, first_slash);
	  }
	  else /* The last name in the path */
	  {
		if(msg.type == MSG_GET_RES &&
                    rname[0] == 'X' && rname.StartsWith("XfValue", StringComparison.Ordinal))
		{
		  msg.type = MSG_GET_XF_VALUE;
		  ret = obPerformResourceOP(object_cs, msg);
		  msg.type = MSG_GET_RES;
		  return ret;
		}
		
		first_name = rname;
	   }









	  /* First we want to find a named resource, if any, of the current object.
	     This is faster than searching for multiple resource paths. */
	   if(!msg.is_attr || first_slash != -1)
           {
		WelvirioMessage find_msg = WelvirioUtil.NewMessage(MSG_FIND_RESOURCE);

		((WelvirioFindResMessage)find_msg).name = first_name;
		((WelvirioFindResMessage)find_msg).selected = msg.a105;

		WelvirioObject object_obj2;
		// Non-short-circuit '|' is used, so all three operands are evaluated. The data point
		// itself is searched unless the flags say otherwise; in the default case its data object
		// is searched.
		if(object_cs.object_type != OBJ_DATA_POINT | msg.a130 | object_cs.has_resources)
		  object_obj2 = object_cs;
		else  /* Look up name in data object */
		  object_obj2 = ((WelvirioDataPoint)object_cs).data_obj;

		object_obj2.obSendMessage(find_msg);

		object_obj = ((WelvirioFindResMessage)find_msg).result;
		done = true;

		WelvirioUtil.FreeCacheObject(find_msg, CACHE_MESSAGE);
		find_msg = null;
           }
	   else
	   {
	     object_obj = null;
	     done = false;
	   }



	   if(object_obj != null)
	   {
		object1 = (WelvirioObject)object_obj;
		if(first_slash != -1) /* more than one name in the path */
		{
		  /* make into tail_name */
		  msg.resource_name = rname.Substring(first_slash + 1);
		  msg.a130 = false;

		  /* recursively search for the rest of the names */
		  ret = WelvirioResUtil.obResourceOP(object1, msg);
		  msg.resource_name = rname;
		}
		else /* last name in the path */
		  ret = obPerformResourceOP(object1, msg);

	   }
	   else
	   {

		WelvirioObjectRef att_obj = (WelvirioObjectRef)WelvirioUtil.GetCacheObject(CACHE_OBJECT_REF);
		iattr_type = WelvirioAttribute.obGetAttrTypeByName(object_cs, first_name, att_obj, msg.a130);
		iattr_subtype = att_obj.lvalue;
		if(att_obj != null)
		{
		  WelvirioUtil.FreeCacheObject(att_obj, CACHE_OBJECT_REF);
		  att_obj = null;
		}

	  	/* If we still haven't found a resource, downgrade it to an attribute that
	     	can handle % indexed attributes */

	  	if(iattr_type == 0)
	  	{
		    msg.a130 = false;

		    if(rname.IndexOf('%') != -1)   // Attribute supplied: try indexed
		    {
			res_index = 0;
			// Loops over name%0, name%1, ... until an index fails. If index 0 fails, the whole
			// operation fails. If a later index fails, it counts as success, because at least one
			// indexed attribute was handled.
			while(true)
			{
			    index_name = WelvirioUtil.CreateIndexedName(rname, res_index);
			    msg.resource_name = index_name;

			    // Only the first indexed name (index 0) is mandatory. A missing later index just
			    // ends the sequence, so no error is logged for it.
			    msg.a104 = (res_index == 0);

			    // Recursion with the indexed name. rname still holds the '%' pattern, so msg.resource_name
			    // is restored from it later.
			    if(WelvirioResUtil.obResourceOP(object_cs, msg))
			    {
				ret = true;
			    }
			    else
			    {
			      if(res_index == 0)
			      {
				ret = false;
				done = false;
				break;
			      }
			      else
			      {
				ret = true;
				done = true;
				break;
			      }
			    }
         		  
			    res_index += 1;
			}
		    }
		    else   // No % in name
		    {
			ret = false;
			done = false;
		    }

	  	}
          	else if(first_slash == -1)
          	{
	          /* last resource name */
		  if(iattr_type == ATTR_TYPE_OBJECT)
		  {
		     done = true;
		     ret = obPerformResourceOP(object_cs, msg);
		  }
		  else
		  {
		     done = true;
		     // The attribute type and subtype are saved and written back after
		     // obPerformAttributeOP, so the message fields look the same to the caller afterwards.
		     int msg_attr_type = iattr_type;
		     int msg_attr_subtype = iattr_subtype;
		     msg.attr_type = iattr_type;
		     msg.attr_subtype = iattr_subtype;
		     ret = obPerformAttributeOP(object_cs, msg);
		     msg.attr_type = msg_attr_type;
		     msg.attr_subtype = msg_attr_subtype;
		  }
		}
		else if(iattr_subtype != 1)
		{
		    ret = false;
		    done = false;
		}
		else /* strings other than resource names */
		{
                     object1 = (WelvirioObject)WelvirioAttribute.obGetAttributeGen(
                              object_cs, iattr_type, 1, msg.a104, msg.a130);

		    if(object1 != null)
		    {
                 	done = true;

		    	/* make into tail_name */
		    	msg.resource_name = rname.Substring(first_slash + 1);
		    	if(iattr_type == ATTR_TYPE_OBJECT)
		    	{
			   // msg.a130 is set only while descending through an object-type attribute, and it is
			   // cleared again after the call.
			   msg.a130 = true;
		    	   ret = obResourceOP(object1, msg);
		    	   msg.a130 = false;
		  	}
		    	else
		    	{
		       	   msg.a130 = false;
		           ret = WelvirioResUtil.obResourceOP(object1, msg);
		    	}

		    	msg.resource_name = rname;
		    }
		    else
		    {
		       ret = false;
		       done = false;
		    }
		}


		// An error is reported only when no branch claimed the name, and only for mandatory
		// requests. The wording depends on whether an attribute or a named resource was requested.
		if(!done)
		{
		    if(!ret)
		    {
		      if(mand) // Log default mandatory errors only
		      {
			if(msg.is_attr)
			   WelvirioGlobal.ErrorHandler("Can't find "+rname+" attribute.", 
				ERR_USER, null);
			else
			   WelvirioGlobal.ErrorHandler("Can't find named resource "+rname+".", 
				ERR_USER, null);
		      }

		    }
		}
	   }

	   if(first_slash != -1)
	   {
		    msg.resource_name = rname; /* restore */
	   }

	   // An unresolved lookup always returns false, even if ret was set along the way.
	   if(done)
	      return ret;
	   else
	      return false;
}





// msg contains the operation ID (get or set) and resource pointer. 

[DebuggerHidden]
internal static bool obPerformResourceOP(WelvirioObject resource, WelvirioResOPMessage msg)
{
	  string arg;
	  WelvirioTypedValue typed_value = msg.typed_value;
	  int type_field;

	  // The requested type comes from the caller's typed value. Every branch compares it against
	  // the data object's own type before any value is read or written.
	  int socket_resource_type = typed_value.type;
	  switch(msg.type)
	  {
	    case MSG_GET_OBJECT:
	      if(socket_resource_type != RES_OBJECT)
	      {
		  type_field = 0;
		  goto error;
	      }
	      typed_value.value = resource;
	      break;

	    case MSG_GET_RES:

	      if(resource == null)
	      {
		 type_field = 1;
		 goto error;
	      }

	      switch(resource.object_type)
	      {
		  // A data point is reduced to its data object, then handled like a data value.
		  case OBJ_DATA_POINT:
 	               resource = ((WelvirioDataPoint)resource).data_obj;
		       goto case OBJ_DATA_VALUE;

  	          case OBJ_DATA_VALUE: 
		     if(((WelvirioDataValue)resource).type != socket_resource_type)
		     {
		        type_field = 2;
		        goto error;
		     }

		     switch(socket_resource_type)
		     {
		        case RES_DOUBLE:
		           typed_value.value = WelvirioUtil.NewDoubleValue(((WelvirioDDataValue)resource).value);
		           break;

		        case RES_STRING:
		           typed_value.value = (string) ((WelvirioSDataValue)resource).value;
		           break;

		        case RES_POINT:
		           // Points are returned as copies, so callers can change the result without
		           // touching the stored value.
		           typed_value.value = WelvirioUtil.NewPointCopy(((WelvirioGDataValue)resource).value);
		           break;

			default:
		           WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
               		   break;
		     }
		     break;

		  default:
		     type_field = 1;
		     goto error;
	      }
	      break;

	    case MSG_GET_XF_VALUE:

	      if(resource == null)
	      {
		 type_field = 1;
		 goto error;
	      }

	      // display_setup_done marks that the transformed value exists. Reading it before setup is a user error.
	      if(!resource.display_setup_done)   // XfValue is not setup yet
	      {
		WelvirioGlobal.ErrorHandler("XfValue is not setup yet.", ERR_USER, null);
		return false;
	      }

	      switch(resource.object_type)
	      {
  	          case OBJ_DATA_VALUE: 
		     if(((WelvirioDataValue)resource).type != socket_resource_type)
		     {
		        type_field = 2;
		        goto error;
		     }

		     switch(socket_resource_type)
		     {
		       case RES_DOUBLE:
		           typed_value.value = WelvirioUtil.NewDoubleValue(((WelvirioDDataValue)resource).xf_value);
		           break;

		        case RES_STRING:
		           typed_value.value = (string) ((WelvirioSDataValue)resource).xf_value;
		           break;

		        case RES_POINT:
		           typed_value.value = WelvirioUtil.NewPointCopy(((WelvirioGDataValue)resource).xf_value);
		           break;

			default:
		           WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
               		   break;
		     }

		     break;


		case OBJ_DATA_POINT:

		     if(((WelvirioDataPoint)resource).type != socket_resource_type)
		     {
		        type_field = 2;
		        goto error;
		     }

		     switch(socket_resource_type)
		     {
		        case RES_DOUBLE:
		           typed_value.value = WelvirioUtil.NewDoubleValue(((WelvirioDDataPoint)resource).xf_value);
		           break;

		        case RES_STRING:
		           typed_value.value = ((WelvirioSDataPoint)resource).xf_value;
		           break;

		        case RES_POINT:
		           typed_value.value = WelvirioUtil.NewPointCopy(((WelvirioGDataPoint)resource).xf_value);
		           break;

			default:
		           WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
               		   break;
		     }

		     break;

		  default:
		     type_field = 1;
		     goto error;
	      }
	      break;



	    case MSG_SET_RES:

	      if(resource == null)
	      {
		 type_field = 1;
		 goto error;
	      }

	      switch(resource.object_type)
	      {
		 case OBJ_DATA_POINT:
 	             	resource = ((WelvirioDataPoint)resource).data_obj;
		        goto case OBJ_DATA_VALUE;

	         case OBJ_DATA_VALUE:
		     if(((WelvirioDataValue)resource).type != socket_resource_type)
		     {
		        type_field = 2;
		        goto error;
		     }

		     switch(socket_resource_type)
		     {
		        case RES_DOUBLE:
                           ((WelvirioDDataValue)resource).value = ((WelvirioDouble)typed_value.value).dvalue;
		           break;

		        case RES_STRING:
		           ((WelvirioSDataValue)resource).value = (string)typed_value.value;
		           break;

		        case RES_POINT:
		           ((WelvirioGDataValue)resource).value.CopyFrom((WelvirioPoint)typed_value.value);
		           break;

			default:
		           WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
               		   break;
		     }


		     WelvirioMessage.msChange(resource);

		     break;

		 default:
		     type_field = 1;
		     goto error;
	      }
	      break;


	  case MSG_SET_RES_IF_CHANGED:


	      // If-changed sets accept only a plain data value. A data point is not redirected here,
	      // unlike MSG_SET_RES.
	      if(resource == null || resource.object_type != OBJ_DATA_VALUE)
	      {
		 type_field = 1;
		 goto error;
	      }

	      if(((WelvirioDataValue)resource).type != socket_resource_type)
	      {
		 type_field = 2;
		 goto error;
	      }

	      switch(socket_resource_type)
	      {
		        case RES_DOUBLE:
		           if(((WelvirioDDataValue)resource).value != ((WelvirioDouble)typed_value.value).dvalue)
		           {
                              ((WelvirioDDataValue)resource).value = ((WelvirioDouble)typed_value.value).dvalue;
		              WelvirioMessage.msChange(resource);
		           }
		           break;

		        case RES_STRING:
		           // The ternary compares references when either string is null. Otherwise it uses
		           // ordinal equality. The resource is changed and notified only when the two
		           // differ.
		           if(((WelvirioSDataValue)resource).value == null ||
					typed_value.value == null ?
						((WelvirioSDataValue)resource).value != (string)typed_value.value :
						!((WelvirioSDataValue)resource).value.Equals((string)typed_value.value,
							StringComparison.Ordinal))
		           {
		              ((WelvirioSDataValue)resource).value = (string)typed_value.value;
		              WelvirioMessage.msChange(resource);
		           }
		           break;

		        case RES_POINT:
	                   if(((WelvirioGDataValue)resource).value.x != ((WelvirioPoint)typed_value.value).x ||
	                      ((WelvirioGDataValue)resource).value.y != ((WelvirioPoint)typed_value.value).y ||
	                      ((WelvirioGDataValue)resource).value.z != ((WelvirioPoint)typed_value.value).z)
	                   {
		              ((WelvirioGDataValue)resource).value.CopyFrom((WelvirioPoint)typed_value.value);
		              WelvirioMessage.msChange(resource);
	                   }
		           break;

			default:
		           WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
               		   break;
	      }

	      break;

	    default:
	      WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
              break;
	   }

	   return true;

error:
             arg = msg.resource_name;
             if(arg == null) arg = "null";
	     switch(type_field)
	     {
		 case 0:
		    // The "not an object" case is silent unless the request is mandatory. The other cases
		    // always log.
		    if(msg.a104)  // log error only in mandatory mode
		       WelvirioGlobal.ErrorHandler("Resource <"+arg+"> is not an object.",
					ERR_USER, null);
		    break;

		 case 1:
		    WelvirioGlobal.ErrorHandler("Can't get/set <"+arg+"> resource.",
					ERR_USER, null);
		    break;

		 case 2:
		    WelvirioGlobal.ErrorHandler("Invalid  <"+arg+"> resource type assumption. ",
					ERR_USER, null);
		    break;

		 default:
		    WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
		    break;
	     }

	     return false;
}





// msg contains the attribute ID and operation ID (get or set) and resource pointer,
// and socket type & subtype. For get, returns a typed value.

[DebuggerHidden]
internal static bool obPerformAttributeOP(WelvirioObject object_cs, WelvirioResOPMessage msg)
{
	  WelvirioObject object1;

	  WelvirioObject exec_data = null;
	  WelvirioTypedValue typed_value = msg.typed_value;
	  string val_s, arg;
	  WelvirioDouble double_refptr;
	  double val_d;

	  int type_field = 0;
 
	  int attr_type = msg.attr_type;
	  int attr_subtype = msg.attr_subtype;

	  // For a data point without a130, most attributes apply to its data object. Types 12, 145 and
	  // 259 stay on the point itself.
	  if(object_cs.object_type == OBJ_DATA_POINT && !msg.a130)
	  {
	    switch(attr_type)
	    {
		/* handle cases when attributes are local to a data point */
		case 12:
		case 145:
		case 259:
		     break; /* dont get data object */
		default:
		     object_cs = ((WelvirioDataPoint)object_cs).data_obj;
		     break;
	    }
	  }

	  // An object-valued attribute is followed to its object, and the operation is repeated on
	  // that object as a resource. The exception is setting the attribute to a new object.
	  if(attr_subtype == 1 && (msg.type != MSG_SET_RES ||
		typed_value.type != RES_OBJECT))
	  {
	    /* get or set an attribute */
	    object1 = (WelvirioObject)WelvirioAttribute.obGetAttributeGen(
	 			    object_cs, attr_type, 1, msg.a104, msg.a130);
	    if(object1 != null && object1.object_type == OBJ_DATA_POINT && msg.type != MSG_GET_OBJECT)
		object1 = ((WelvirioDataPoint)object1).data_obj;
	    
	    return obPerformResourceOP(object1, msg);
	  }

	  switch(msg.type)
	  {

	    case MSG_GET_OBJECT: // get the object that the attribute points to 
	      if(typed_value.type != RES_OBJECT || attr_subtype != ATTR_JOBJECT)
	      {
		 if(msg.a104)
		 {
	   	    type_field = 0;
	   	    goto error;
		 }
		 return false;
	      }

	      /* get an attribute */
	      typed_value.value = WelvirioAttribute.obGetAttributeGen(object_cs, attr_type, ATTR_JOBJECT,
				true, msg.a130);
	      break;


	    case MSG_GET_RES: /* get an attribute */

	    switch(typed_value.type)
	    {
		case RES_DOUBLE:
		    if(attr_subtype != ATTR_DOUBLE_REF && attr_subtype != ATTR_DOUBLE)
		    {
			type_field = 2;
			goto error;
		    }
		    typed_value.value = WelvirioAttribute.obGetAttributeGen(object_cs, attr_type,
					attr_subtype, true, msg.a130);
		    break;

		case RES_STRING:
		    if(attr_subtype != ATTR_STRING)
		    {
			type_field = 2;
			goto error;
		    }
		    typed_value.value = WelvirioAttribute.obGetAttributeGen(object_cs, attr_type,
					ATTR_STRING, true, msg.a130);
		    break;

		case RES_POINT:
		    if(attr_subtype != ATTR_POINT)
		    {
			type_field = 2;
			goto error;
		    }

		    typed_value.value = WelvirioAttribute.obGetAttributeGen(object_cs, attr_type,
					ATTR_POINT, true, msg.a130);
		    typed_value.value = WelvirioUtil.NewPointCopy((WelvirioPoint)typed_value.value);
		    break;

		default:
		    WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
		    break;
	    }
	    
	    break;


	    case MSG_SET_RES: /* set an attribute */


	    // When is_setup is clear, the attribute is written directly. Otherwise the set goes through
	    // ExecuteAttrOp with a temporary data value.
	    if(!object_cs.is_setup)
	    {
	      switch(typed_value.type)
	      {
		    case RES_DOUBLE:
		       if(attr_subtype != ATTR_DOUBLE_REF)
		       {
		          type_field = 2;
		          goto error;
		       }
		       WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
					ATTR_DOUBLE_REF, typed_value.value, msg.a130);
			break;

		    case RES_STRING:
		       if(attr_subtype != ATTR_STRING)
		       {
			  type_field = 2;
			  goto error;
		       }
		       WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
					ATTR_STRING, typed_value.value, msg.a130);
		       break;

		    case RES_OBJECT:
		       if(attr_subtype != ATTR_OBJECT)
		       {
			  type_field = 2;
			  goto error;
		       }
		       WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
					ATTR_OBJECT, typed_value.value, msg.a130);
		       break;

		    case RES_JOBJECT:
		       if(attr_subtype != ATTR_JOBJECT)
		       {
			  type_field = 2;
			  goto error;
		       }
		       WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
					ATTR_JOBJECT, typed_value.value, msg.a130);
		       break;

		    default:
			WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
			break;
	    }



	    }
	    else
	    {
	      switch(typed_value.type)
	      {
		case RES_DOUBLE:
		  // The temporary data value comes from the cache. It is freed after ExecuteAttrOp, using
		  // the cache slot that matches its type.
		  exec_data = (WelvirioDDataValue)WelvirioUtil.GetCacheObject(CACHE_D_DATA_VALUE);
		  ((WelvirioDDataValue)exec_data).value = ((WelvirioDouble)typed_value.value).dvalue;
		  break;

	        case RES_STRING:

		  exec_data = (WelvirioSDataValue)WelvirioUtil.GetCacheObject(CACHE_S_DATA_VALUE);
		  ((WelvirioSDataValue)exec_data).value = (string)typed_value.value;
		  break;

		case RES_OBJECT:
		  if(attr_subtype != ATTR_OBJECT)
		  {
		     type_field = 2;
		     goto error;
		  }
		  WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
					ATTR_OBJECT, typed_value.value, msg.a130);
		  return true;

	        case RES_JOBJECT:
		  if(attr_subtype != ATTR_JOBJECT)
		  {
		     type_field = 2;
		     goto error;
		  }
		  WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
					ATTR_JOBJECT, typed_value.value, msg.a130);
		  return true;


	        default:
	          WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
		  break;
	      }


	      WelvirioExecute.ExecuteAttrOp(object_cs, null, exec_data,
                                attr_type, EXECUTE_AND_CHANGE,
                                NOT_CONSTANT, EXEC_DEFAULT,
                                EXEC_DEFAULT,
				EXEC_DEFAULT,
                                msg.a130);


	      switch(typed_value.type)
	      {
		    case RES_DOUBLE:
		    	if(exec_data != null)
		    	{
		    	    WelvirioUtil.FreeCacheObject(exec_data, CACHE_D_DATA_VALUE);
		    	    exec_data = null;
		    	}
		    	break;

		    case RES_STRING:
		    	if(exec_data != null)
		    	{
		    	    WelvirioUtil.FreeCacheObject(exec_data, CACHE_S_DATA_VALUE);
		    	    exec_data = null;
		    	}
		        break;

		    default:
	      		WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
		  	break;
	      }
	    }
	    break;




	    case MSG_SET_RES_IF_CHANGED:

	    if(!object_cs.is_setup)
	    {
	      switch(typed_value.type)
	      {
		    case RES_DOUBLE:

			if(attr_subtype != ATTR_DOUBLE_REF)
			{
			   type_field = 2;
			   goto error;
			}

			double_refptr = (WelvirioDouble)WelvirioAttribute.obGetAttributeGen(
				object_cs, attr_type, ATTR_DOUBLE_REF, true, false);
			val_d = double_refptr.dvalue;
			if(double_refptr != null)
			{
		    	   WelvirioUtil.FreeCacheObject(double_refptr, CACHE_DOUBLE);
		    	   double_refptr = null;
			}


			// The change test compares the full double values, so any difference causes a set.
			if(val_d != ((WelvirioDouble)typed_value.value).dvalue)
			{
                  		WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
		     			ATTR_DOUBLE_REF, typed_value.value, msg.a130);
			}

			break;

		    case RES_STRING:
			if(attr_subtype != ATTR_STRING)
			{
				type_field = 2;
				goto error;
			}

			val_s = (string)WelvirioAttribute.obGetAttributeGen(
					object_cs, attr_type, ATTR_STRING, true, false);
		        if(val_s == null || typed_value.value == null ? 
					val_s != (string)typed_value.value :
					!val_s.Equals((string)typed_value.value, StringComparison.Ordinal))
			{
                		WelvirioAttribute.obSetAttributeGen(object_cs, attr_type,
		     			ATTR_STRING, typed_value.value, msg.a130);
		        }

			break;

		    default:
			WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
			break;
	      }

	    }
	    else
	    {
	      switch(typed_value.type)
	      {
		case RES_DOUBLE:

		    double_refptr = (WelvirioDouble)WelvirioAttribute.obGetAttributeGen(
				object_cs, attr_type, ATTR_DOUBLE_REF, true, msg.a130);
		    val_d = double_refptr.dvalue;
		    if(double_refptr != null)
		    {
	    	        WelvirioUtil.FreeCacheObject(double_refptr, CACHE_DOUBLE);
	    	        double_refptr = null;
		    }

		    // The full double values are compared, so only an equal value skips execution.
		    if(val_d == ((WelvirioDouble)typed_value.value).dvalue)
		    {
			return true;
		    }
		    else
		    {
			exec_data = new WelvirioDDataValue(((WelvirioDouble)typed_value.value).dvalue);
		    }
		    break;

	        case RES_STRING:

		    val_s = (string)WelvirioAttribute.obGetAttributeGen(
				object_cs, attr_type, ATTR_STRING, true, msg.a130);
		    if(val_s == null || typed_value.value == null ? 
				val_s == (string)typed_value.value :
				val_s.Equals((string)typed_value.value, StringComparison.Ordinal))
		    {
			return true;
		    }
		    else
		    {
			exec_data = new WelvirioSDataValue((string)typed_value.value);
		    }
		    break;

		default:
		  WelvirioGlobal.ErrorHandler("Invalid default case.", ERR_INTERNAL, null);
		  break;
	      }

	      WelvirioExecute.ExecuteAttrOp(object_cs, null, exec_data,
                                attr_type, EXECUTE_AND_CHANGE,
                                NOT_CONSTANT, EXEC_DEFAULT,
                                EXEC_DEFAULT,
				EXEC_DEFAULT,
				msg.a130);

	    }

	    break;
	  }

	  return true;




 error:

         arg = msg.resource_name;
         if(arg == null) arg = "null";


         switch(type_field)
	 {
	    case 0:
	       WelvirioGlobal.ErrorHandler("Attribute <"+arg+"> is not an object.",
						ERR_USER, null);
	       break;

	    default:
	       WelvirioGlobal.ErrorHandler("Invalid <"+arg+"> resource type assumption. ",
						ERR_USER, null);
	       break;
	   }

	   return false;
}




// Implements object.GetTypedResource() in WELVIRIOParser class
// Gets a resource of a  given type if found. If the resource found is not of
// the correct type, returns NULL.
// This is a version of the same function where resource is returned as an object.
// All returned resources must be one of the above types or objects.
// object_cs is just a hint for search.
// It could be an object, editor, program, or class object.
// The parameter res_type specifies the expected type of the resource.
// It could be 0 - in which case the type is not checked and whatever type is returned;

[DebuggerHidden]
internal static WelvirioObject obGetTypedResource(WelvirioObject object_cs, string resource_name,
			int res_type, int res_subtype, bool mand, bool suppress_add)
{
	  WelvirioObject ret;
	  ret = (WelvirioObject)obGetTypedResourceGen(object_cs, resource_name, 
				RES_OBJECT, mand, false, suppress_add);
	  if(ret == null)
	      return null;


	  // Kind mismatches are tolerated in two cases. A data point or text is unwrapped to its data
	  // object when a data value is expected, and a program or tag list is accepted when an object
	  // list is expected.
	  if(res_type != 0 &&
		(ret.object_type != res_type))
	  {

	     switch(res_type)
	     {
		// not an exact match necessarily: try match for WelvirioData

	         case OBJ_DATA_VALUE: 
	            if(ret.object_type == OBJ_DATA_POINT)
		    {
	  	       ret = ((WelvirioDataPoint)ret).data_obj;
		       break;
		    }
		    else if(ret.object_type == OBJ_TEXT)
		    {
	  	       ret = ((WelvirioDataPoint)((WelvirioText)ret).text_data_obj).data_obj;
		       break;
		    }

	 	    goto error;

 	         // allow get/set of WelvirioProgram as WelvirioList for convenience
		 case OBJ_OBJECT_LIST:
	            if(ret.object_type != OBJ_PROGRAM && ret.object_type != OBJ_TAG_LIST)
	 	       goto error;

		    break;

	         default:
	            goto error;
	     }

	  }


	  // The subtype check uses res_type, the kind the caller asked for, not ret.object_type.
	  if(res_subtype != 0)
	  {
             switch(res_type)
             {
                case OBJ_DATA_VALUE:

                     if(((WelvirioDataValue)ret).type != res_subtype)
			goto subtype_error;
		     break;

		case OBJ_DATA_POINT:

                     if(((WelvirioDataPoint)ret).type != res_subtype)
			goto subtype_error;
		     break;

		case OBJ_TEXT:

                     if(((WelvirioText)ret).type != res_subtype)
			goto subtype_error;
		     break;

		case OBJ_OBJECT_LIST:

		     if(((ret.object_type == OBJ_TAG_LIST) ? ((WelvirioList)ret).type : ((WelvirioDynArray)ret).type) != res_subtype)
		     	goto subtype_error;
		     break;
	      }
	  }

	  return ret;




 subtype_error:
	  WelvirioGlobal.ErrorHandler("Invalid resource subtype of the "+resource_name+" resource.",
						ERR_USER, null);
	  return null;



 error:
	  WelvirioGlobal.ErrorHandler("Invalid type of the "+resource_name+" resource.",
						ERR_USER, null);
	  return null;
}



// Gets value of the specified tag of a arbitrary object that has tags.
// Returns 0 if not found. Will search all object tags if there is more than
// one tag with the same name.
// Unsupported feature: search by source

[DebuggerHidden]
internal static WelvirioDouble obGetDTag(WelvirioObject object_cs, string tag_name)
{
	 WelvirioObject tag_array, tag_obj;

	 tag_array = object_cs.obGetTagArray();
	 if(tag_array != null)
	 {
	    // The first matching data tag is used. lsMakeCurrFirst resets the list cursor the search
	    // moved.
	    tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, 0, DATA_TAGS);
	    if(tag_obj != null)
	    {
		((WelvirioList)tag_array).lsMakeCurrFirst();
	    }
	 }
	 else
		tag_obj = object_cs.obCreateTagList(tag_name, true, false, true, DATA_TAGS, false);

	 if(tag_obj == null)
	 {
		WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.", ERR_USER, null);
		return null;
	 }

	 WelvirioDouble ret = (WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen(tag_obj, null,
			RES_DOUBLE, false, false, false);
	 if(ret == null)
	 {
		WelvirioGlobal.ErrorHandler("Error getting tag <"+tag_name+">.", ERR_USER, null);
		return null;
	 }

	 return ret;
}



// Sets value of the specified tag of a arbitrary object that has tags.
// If more than one tags exist with the same name, sets all of them.
// Returns 0 if not found.
// Unsupported feature: search by source

[DebuggerHidden]
internal static bool obSetDTag(WelvirioObject object_cs, string tag_name, double d_value, bool if_changed)
{
	 WelvirioObject tag_array;
	 WelvirioObject tag_obj;

	 bool old_tag_array = true;
         tag_array = object_cs.obGetTagArray();

	 if(tag_array == null)
	 {
		tag_array = object_cs.obCreateTagList(tag_name, true, false, false,
					DATA_TAGS, false);
		if(tag_array == null)
		{
		   WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.",
						ERR_USER, null);
		   return false;
		}

		old_tag_array = false;
	 }


	 tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, 0, DATA_TAGS);
	 if(tag_obj == null)
	 {
		WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.",
						ERR_USER, null);
		return false;
	 }

	 // set the first tag
	 if((((WelvirioDataValue)tag_obj).tag_obj == null || ((WelvirioTag)((WelvirioDataValue)tag_obj).tag_obj).enabled) && !
		obSetTypedResourceGen(tag_obj, null, RES_DOUBLE, d_value, if_changed, false))
	 {
		return false;
	 }
	 // A shared tag array's cursor is reset after each set. A freshly created list is instead
	 // stepped past the tag just handled, so that STEP_FORWARD continues from there.
	 if(old_tag_array)
	 {
		((WelvirioList)tag_array).lsMakeCurrFirst();
	 }
	 else
	 {
		((WelvirioList)tag_array).current_index = ((WelvirioList)tag_array).current_index.next; 
	 }

	 // now loop, in case more than one tag with such name
     	  while(((WelvirioList)tag_array).current_index != ((WelvirioList)tag_array).end)
     	  {
	     	if((tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, STEP_FORWARD,
				DATA_TAGS)) == null)
			goto done_ok;


		if((((WelvirioDataValue)tag_obj).tag_obj == null || ((WelvirioTag)((WelvirioDataValue)tag_obj).tag_obj).enabled) && !
		    obSetTypedResourceGen(tag_obj, null, RES_DOUBLE, d_value, if_changed, false))
		{
		      return false;
		}
		if(old_tag_array)
		{
		    ((WelvirioList)tag_array).lsMakeCurrFirst();
		}
		else
		{
		    ((WelvirioList)tag_array).current_index = ((WelvirioList)tag_array).current_index.next; 
		}
	  }


done_ok:
	  return true;
}



// Gets value of the specified tag of a arbitrary object that has tags.
// Returns 0 if not found. Will search all object tags if there is more than
// one tag with the same name.
// Unsupported feature: search by source

[DebuggerHidden]
internal static WelvirioPoint obGetGTag(WelvirioObject object_cs, string tag_name)
{
	 WelvirioObject tag_array, tag_obj;

	 tag_array = object_cs.obGetTagArray();
	 if(tag_array != null)
	 {
	    tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, 0, DATA_TAGS);
	    if(tag_obj != null)
	    {
		((WelvirioList)tag_array).lsMakeCurrFirst();
	    }
	 }
	 else
		tag_obj = object_cs.obCreateTagList(tag_name, true, false, true, DATA_TAGS,
								false);

	 if(tag_obj == null)
	 {
		WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.", ERR_USER, null);
		return null;
	 }

	 WelvirioPoint ret = (WelvirioPoint)WelvirioResUtil.obGetTypedResourceGen(tag_obj, null, RES_POINT, false,
			false, false);
	 if(ret == null)
	 {
		WelvirioGlobal.ErrorHandler("Error getting tag <"+tag_name+">.", ERR_USER, null);
		return null;
	 }

	 return ret;
}




// Sets value of the specified tag of a arbitrary object that has tags.
// If more than one tags exist with the same name, sets all of them.
// Returns 0 if not found.
// Unsupported feature: search by source

[DebuggerHidden]
internal static bool obSetGTag(WelvirioObject object_cs, string tag_name, WelvirioPoint gvalue, bool if_changed)
{
	 WelvirioObject tag_array;
	 WelvirioObject tag_obj;

	 bool old_tag_array = true;
         tag_array = object_cs.obGetTagArray();

	 if(tag_array == null)
	 {
		tag_array = object_cs.obCreateTagList(tag_name, true, false, false, DATA_TAGS, false);
		if(tag_array == null)
		{
		   WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.", ERR_USER, null);
		   return false;
		}
		old_tag_array = false;
	 }


	 tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, 0, DATA_TAGS);
	 if(tag_obj == null)
	 {
		WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.", ERR_USER, null);
		return false;
	 }

	 // set the first tag
	 if((((WelvirioDataValue)tag_obj).tag_obj == null || ((WelvirioTag)((WelvirioDataValue)tag_obj).tag_obj).enabled) &&
	    !obSetTypedResourceGen(tag_obj, null, RES_POINT, gvalue, if_changed, false))
	 {
		return false;
	 }
	 
	 if(old_tag_array)
	 {
		((WelvirioList)tag_array).lsMakeCurrFirst();
	 }
	 else
	 {
		((WelvirioList)tag_array).current_index = ((WelvirioList)tag_array).current_index.next; 
	 }


	  // now loop, in case more than one tag with such name
     	    while(((WelvirioList)tag_array).current_index != ((WelvirioList)tag_array).end)
     	    {

		if((tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, STEP_FORWARD,
				DATA_TAGS) ) == null)
			goto done_ok;


		if((((WelvirioDataValue)tag_obj).tag_obj == null || ((WelvirioTag)((WelvirioDataValue)tag_obj).tag_obj).enabled) &&
		     !obSetTypedResourceGen(tag_obj, null, RES_POINT, gvalue, if_changed, false))
		{
		      return false;
		}
		if(old_tag_array)
		{
		    ((WelvirioList)tag_array).lsMakeCurrFirst();
		}
		else
		{
		    ((WelvirioList)tag_array).current_index = ((WelvirioList)tag_array).current_index.next; 
		}
	  }


done_ok:
	  return true;
}






// Gets value of the specified tag of a arbitrary object that has tags.
// Returns NULL if not found. Will search all object tags if there is more than
// one tag with the same name.
// Unsupported feature: search by source

[DebuggerHidden]
internal static string obGetSTag(WelvirioObject object_cs, string tag_name)
{
	 WelvirioObject tag_array, tag_obj;

	 tag_array = object_cs.obGetTagArray();
	 if(tag_array != null)
	 {
	    tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, 0, DATA_TAGS);
	    if(tag_obj != null)
	    {
		((WelvirioList)tag_array).lsMakeCurrFirst();
	    }
	 }
	 else
		tag_obj = object_cs.obCreateTagList(tag_name, true, false, true, DATA_TAGS,
								false);

	 if(tag_obj == null)
	 {
		WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.", ERR_USER, null);
		return null;
	 }

	 string ret = (string)WelvirioResUtil.obGetTypedResourceGen(tag_obj, null, RES_STRING, false,
			false, false);
	 if(ret == null)
	 {
		WelvirioGlobal.ErrorHandler("Error getting tag <"+tag_name+">.", ERR_USER, null);
		return null;
	 }

	 return ret;
}




// Sets value of the specified tag of a arbitrary object that has tags.
// If more than one tags exist with the same name, sets all of them.
// Returns 0 if not found.
// Unsupported feature: search by source

[DebuggerHidden]
internal static bool obSetSTag(WelvirioObject object_cs, string tag_name, string s_value, bool if_changed)
{
	WelvirioObject tag_array;
	WelvirioObject tag_obj;

	bool old_tag_array = true;
        tag_array = object_cs.obGetTagArray();

	 if(tag_array == null)
	 {
		tag_array = object_cs.obCreateTagList(tag_name, true, false, false,
					DATA_TAGS, false);
		if(tag_array == null)
		{
		   WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.", ERR_USER, null);
	   	   return false;
		}
		old_tag_array = false;
	 }


	 tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, 0, DATA_TAGS);
	 if(tag_obj == null)
	 {
		WelvirioGlobal.ErrorHandler("Can't find tag <"+tag_name+">.", ERR_USER, null);
		return false;
	 }

	 // set the first tag
	 if((((WelvirioDataValue)tag_obj).tag_obj == null || ((WelvirioTag)((WelvirioDataValue)tag_obj).tag_obj).enabled) &&
	    !obSetTypedResourceGen(tag_obj, null, RES_STRING, s_value, if_changed, false))
	 {
		return false;
	 }
	 if(old_tag_array)
	 {
		((WelvirioList)tag_array).lsMakeCurrFirst();
	 }
	 else
	 {
		((WelvirioList)tag_array).current_index = ((WelvirioList)tag_array).current_index.next; 
	 }


	  // now loop, in case more than one tag with such name
     	  while(((WelvirioList)tag_array).current_index != ((WelvirioList)tag_array).end)
     	  {

		if((tag_obj = WelvirioDynArray.cpFindTag(tag_array, tag_name, true, STEP_FORWARD,
				DATA_TAGS) ) == null)
			goto done_ok;

		if((((WelvirioDataValue)tag_obj).tag_obj == null || ((WelvirioTag)((WelvirioDataValue)tag_obj).tag_obj).enabled) &&
		    !obSetTypedResourceGen(tag_obj, null, RES_STRING, s_value, if_changed, false))
		{
		     return false;
		}

		if(old_tag_array)
		{
		    ((WelvirioList)tag_array).lsMakeCurrFirst();
		}
		else
		{
		    ((WelvirioList)tag_array).current_index = ((WelvirioList)tag_array).current_index.next; 
		}
	  }

done_ok:

	  return true;
}








// Gets a tag object.
// If search_string is NULL, gets the list of all tags.
// by_source distinguishes between filtering tags by name or by source.
// unique_flag causes one tag with each name to be returned.
// If single flag is true, a single tag object is returned, else it's a tag list.
// tag_type_mask could be either one tag type (data tags) or a mask of several tag
// types. Search by source is not currently supported by button or timer tags.

[DebuggerHidden]
internal static WelvirioObject obGetTagObject(WelvirioObject object_cs, string search_string, bool by_source,
				bool unique_flag, bool single_tag, int tag_type_mask)
{
	  if(single_tag && search_string == null)
	  {
	    return null;
	  }


	  if(by_source && tag_type_mask != DATA_TAGS)
	  {
		WelvirioGlobal.ErrorHandler("Ignoring search by source for non-data tags.", ERR_INTERNAL, null);
		tag_type_mask = DATA_TAGS;
	  }



	  // A name with '*' or '?' is a wildcard and is filtered with lsFilter. A null name counts as
	  // simple.
	  bool simple_search = search_string != null && (search_string.IndexOf('*') != -1 ||
                                   search_string.IndexOf('?') != -1) ? false : true;


	  WelvirioObject tag_array = null;
	  WelvirioObject tag_obj;
	  bool array_to_convert = true;
	  int size;


	  // If the mask is not simple, clone the top array

	  if(tag_type_mask == DATA_TAGS)
          {
	     // The existing tag array is used only for a single lookup or a non-unique search. A
	     // unique or simple list search builds a new tag list.
	     if((single_tag || !unique_flag && (search_string == null || !simple_search)))
	     {
		tag_array = object_cs.obGetTagArray();
		if(tag_array != null)
		{
		    if((tag_array.object_type == OBJ_TAG_LIST ? ((WelvirioList)tag_array).size : 
			((WelvirioDynArray)tag_array).size ) == 0)
			return null;

		    if(single_tag)	// just do single search 
		    {
			// Wildcards can't go through cpFindTag, so they fall through to filtering. tag_array
			// is still the shared array at that point.
			if(!simple_search)	// string could contain useful search chars
			    goto skip;

		        tag_obj = WelvirioDynArray.cpFindTag(tag_array, search_string, by_source, 0,
								tag_type_mask);
		        if(tag_obj != null)
		        {
			  ((WelvirioList)tag_array).lsMakeCurrFirst();
		        }
		        return tag_obj;
		    }
		    else	// return the whole list
		    {
			if(search_string == null)
			{
		              return WelvirioDynArray.cpConvertToArray(tag_array, !array_to_convert);
			}
			else
			{
			      array_to_convert = false;
			      // The top level is cloned so that lsFilter does not remove entries from the
			      // object's own tag array.
			      tag_array = tag_array == null ? null :
				 tag_array.obCloneTop(CLONE_CURR_INDEX, null);
			      goto skip;
			}
		    }
		}

                skip: ;
	    }
	  }



	  if(tag_array == null)	// was not set
	  {

	    array_to_convert = false;
	    if(simple_search)
	    {
	      tag_array = object_cs.obCreateTagList(search_string, by_source, unique_flag,  
			  			       single_tag, tag_type_mask, false);

	      return WelvirioDynArray.cpConvertToArray(tag_array, !array_to_convert);
	    }
	    else
	    {
	      tag_array = object_cs.obCreateTagList(null, by_source, unique_flag, false, tag_type_mask, false);
	    }
	  }


	  if(tag_array == null)
		return null;


	  // lsFilter narrows tag_array. In single mode it returns one tag.
	  tag_obj = ((WelvirioList)tag_array).lsFilter(search_string,
               		(by_source ? SOURCE_NAME : TAG_NAME),
			false, null, single_tag);

	  if(single_tag)
	    return tag_obj;
	  else
	  {

           // An empty result is reported as null instead of an empty list.
           size = (tag_array.object_type == OBJ_TAG_LIST ? ((WelvirioList)tag_array).size : 
			((WelvirioDynArray)tag_array).size );
	   if(size == 0)
		return null;

	   return WelvirioDynArray.cpConvertToArray(tag_array, !array_to_convert);
	  }
}





// Gets an alarm tag object.
// single_flag means return a single tag object, or a list.
// If search_string is NULL, gets the list of all alarm tags.

[DebuggerHidden]
internal static WelvirioObject obGetAlarmObject(WelvirioObject object_cs, string search_string,
							bool single_mode)
{
	  if(single_mode && search_string == null)
	  {
	    return null;
	  }


	  bool simple_search = search_string != null && (search_string.IndexOf('*') != -1 ||
                                   search_string.IndexOf('?')!= -1) ? false : true;
	  WelvirioObject tag_array = null;
	  WelvirioObject tag_obj;
	  int size;


	  // Simple names are matched by obCreateAlarmList itself. Wildcards first fetch all alarms,
	  // then filter.
	  if(simple_search)
	  {
	      tag_array = object_cs.obCreateAlarmList(search_string, single_mode);

	      return WelvirioDynArray.cpConvertToArray(tag_array, true);
	  }
	  else
	  {
	      tag_array = object_cs.obCreateAlarmList(null, false);
	  }


	if(tag_array == null)
		return null;

	tag_obj = ((WelvirioList)tag_array).lsFilter(search_string, ALARM_NAME,
			false, null, single_mode);

	if(single_mode)
	   return tag_obj;
	else
	{
	   size = (tag_array.object_type == OBJ_TAG_LIST ? ((WelvirioList)tag_array).size : 
			((WelvirioDynArray)tag_array).size);
	   if(size == 0)
		return null;

	   return WelvirioDynArray.cpConvertToArray(tag_array, true);
	}

}




// Gets a list of tags, or a tag list, based on the arguments.
// Returns current query top-level list, if was not cloned or distroyed.
// else, creates a new one.

[DebuggerHidden]
internal static WelvirioObject obQueryTags(WelvirioObject object_cs, bool by_source, bool unique_flag, 
			int tag_type_mask, bool clone_list, bool convert_to_array)
{
	  if(object_cs == null)
	  {
	    return null;
	  }


	  WelvirioObject tag_obj;
	  // The object's own tag array is reused only for non-unique data tags. Without clone_list,
	  // the caller gets the live array.
	  if(tag_type_mask == DATA_TAGS && !unique_flag)
	  {
		 tag_obj = object_cs.obGetTagArray();
		 if(tag_obj != null)
		 {
		   if(convert_to_array)
		   {
		       return WelvirioDynArray.cpConvertToArray(tag_obj, false);
		   }
		   else if(clone_list)
		   {
		     return tag_obj != null ? tag_obj.obCloneTop(CLONE_CURR_INDEX, null) : null;
		   }
		   else
		   {
		     return tag_obj;
                   }
		 }
	  }


	  // Other masks, or unique results, build a new list. It is converted to an array when asked.
	  tag_obj= object_cs.obCreateTagList(null, by_source, unique_flag, false,
				tag_type_mask, false);
	  if(convert_to_array)
	  {
		tag_obj = WelvirioDynArray.cpConvertToArray(tag_obj, true);
	  }
	  return tag_obj;

}


}
}
