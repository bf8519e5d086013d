/*
 * Holds the data shared by double, string and three-coordinate point values (a type byte, a tag
 * object and an alarm object) and picks the matching subclass from that type byte for each
 * operation. Streams are handled two ways: the static dvLoad reads a stream and builds a new
 * subclass instance, while dvReadWrite fills in or writes out an existing one. Messages arriving
 * through SendMessage are handled here where they touch the value itself (stream I/O, tag and
 * alarm searches, init, transforms) and are then passed down to the tag and alarm objects. The
 * type byte must agree with the runtime subclass, because every branch casts this object according
 * to it.
 */
using System;
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
  /// WelvirioDataValue is a base class for WelvirioDDataValues, WelvirioGDataValues and 
  /// WelvirioSDataValues. These objects represent data for floating point, point 
  /// and string data objects.
  /// 
  public abstract class WelvirioDataValue : WelvirioObject, WelvirioInterface
  {
    /// <summary>
    /// Selects the subclass: DV_D_TYPE, DV_S_TYPE or DV_G_TYPE. Every switch in this class casts
    /// this object to the subclass this byte names, so a mismatch throws InvalidCastException.
    /// </summary>
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal byte type;
    /// <summary>
    /// Optional tag. When present, it answers the tag-backed attributes and receives forwarded
    /// messages. dvFindTag casts it to WelvirioTag, and attribute access casts it to
    /// WelvirioInterface.
    /// </summary>
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal WelvirioObject   tag_obj;
    /// <summary>
    /// Optional alarm. The XFORM path of SendMessage and dvFindAlarm cast it to WelvirioXform.
    /// </summary>
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal WelvirioObject   alarm_obj;
    // Set while the value was never given one, so a direct write still goes through change handling.
    internal bool not_defined;

    ///////////////////////////////////////////////////////////////////////
    //                     METHODS INHERITED FROM WelvirioObject              //
    ///////////////////////////////////////////////////////////////////////

    [DebuggerHidden]
    internal static WelvirioObject dvLoad( WelvirioMessage msg )
    {
      // Builds a new value from the stream instead of filling in this one. Fields come in a fixed
      // order: type byte, tag, alarm, then the payload for that type. Older stream versions leave
      // some of them out.
      WelvirioObject dv; /* Will be set below. */
      byte type = 0;
      // Both directions share one code path: each field is written when the stream type is
      // READ_WRITE and read otherwise.
      WelvirioStream s = ( ( WelvirioSLMessage ) msg ).inout;

      if( s.type == WelvirioMessage.READ_WRITE )
	s.WriteByte( type );
      else
	type = s.ReadByte();

      WelvirioObject tag_obj = null;
      // Before version 71 a tag was stored only as a name string, and only from version 50 on. The
      // name becomes both the name and the source of a new WelvirioTag. Streams older than 50 load with
      // no tag.
      if( ( ( WelvirioSLMessage ) msg ).version < 71 )
      {
	String tag_name;

	tag_name = null;
	if( ( ( WelvirioSLMessage ) msg ).version >= 50 )
	{
	  if( s.type == WelvirioMessage.READ_WRITE )
	    s.WriteString( tag_name, null );
	  else
	    tag_name = s.ReadString( null );
	}
	else
	  tag_name = null;
	
	// A null name leaves tag_obj null, so the value loads with no tag.
	if( tag_name != null )
	  tag_obj = new WelvirioTag( tag_name, tag_name, null );
      }
      else
      {
	// From version 71 on, the whole tag object is stored, and it may be null.
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteObject( tag_obj );
	else
	  tag_obj = s.ReadObject();
      }

      WelvirioObject alarm_obj = null;
      // Alarm objects are present only in streams of version 80 and later; earlier streams load
      // with no alarm.
      if( ( ( WelvirioSLMessage ) msg ).version >= 80 )
      {
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteObject( alarm_obj );
	else
	  alarm_obj = s.ReadObject();
      }
    
      switch( type )
      {
      case WelvirioObject.DV_D_TYPE:
	double dvalue = 0.0;
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( dvalue );
	else
	  dvalue = s.ReadDouble();
	dv = new WelvirioDDataValue( dvalue );
	break;
      case WelvirioObject.DV_S_TYPE:

        bool utf8 = false;
        // The encoding flag byte comes before the string only from version 84 on. Older strings
        // are read with a null encoding passed to ReadString, and utf8 stays false.
        if( ((WelvirioSLMessage)msg).version >= 84 )
        {
          if( s.type == WelvirioMessage.READ_WRITE )
            s.WriteByte( utf8 ? (byte)1 : (byte)0 );
          else
            utf8 = ( s.ReadByte() != 0 );
	}

        String svalue = null;
        if( s.type == WelvirioMessage.READ_WRITE )
          s.WriteString( svalue, utf8 ? System.Text.Encoding.UTF8 : null );
        else
          svalue = s.ReadString( utf8 ? System.Text.Encoding.UTF8 : null );
        // A null string read here becomes an empty string in the constructor.
        dv = new WelvirioSDataValue( svalue );
	( ( WelvirioSDataValue ) dv ).utf8 = utf8;
	break;
      case WelvirioObject.DV_G_TYPE:
        // The three doubles are x, y and z in that order, the same order dvReadWrite uses.
        double gv1 = 0.0, gv2 = 0.0, gv3 = 0.0;

	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( gv1 );
	else
	  gv1 = s.ReadDouble();
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( gv2 );
	else
	  gv2 = s.ReadDouble();
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( gv3 );
	else
	  gv3 = s.ReadDouble();
	dv = new WelvirioGDataValue( gv1, gv2, gv3 );
	break;
      default:
	// An unknown type byte reports an error and returns null, so the tag and alarm just read are
	// dropped with it.
	WelvirioGlobal.ErrorHandler( "Invalid default case." );
	return null;
      }

      ( (WelvirioDataValue)dv ).tag_obj   = tag_obj;
      ( (WelvirioDataValue)dv ).alarm_obj = alarm_obj;
      return dv;
    }

    /// <summary>
    /// Writes out or restores this instance in place. Unlike dvLoad, it makes no version checks:
    /// the tag object, the alarm object and, for strings, the encoding byte are always present. Its
    /// layout therefore matches dvLoad only for streams of version 80 and later, and for strings
    /// only from version 84 on.
    /// </summary>
    private int dvReadWrite( WelvirioMessage msg )
    {
      WelvirioStream s = ((WelvirioSLMessage)msg).inout;

      // Reading can change type, and the switch below casts this object by the new byte, so the
      // byte must still match the subclass of the instance.
      if( s.type == WelvirioMessage.READ_WRITE )
        s.WriteByte( type );
      else
        type = s.ReadByte();

      if( s.type == WelvirioMessage.READ_WRITE )
        s.WriteObject( tag_obj );
      else
	tag_obj = s.ReadObject();

      if( s.type == WelvirioMessage.READ_WRITE )
        s.WriteObject( alarm_obj );
      else
	alarm_obj = s.ReadObject();

      switch( type )
      {
      case WelvirioObject.DV_D_TYPE:
	WelvirioDDataValue dv = ( WelvirioDDataValue ) this;

	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( dv.value );
	else
	  dv.value = s.ReadDouble();
	
	break;
      case WelvirioObject.DV_S_TYPE:
	WelvirioSDataValue sv = ( WelvirioSDataValue ) this;

        // The flag is handled before the string because it selects the encoding used for that
        // string.
        if( s.type == WelvirioMessage.READ_WRITE )
          s.WriteByte( sv.utf8 ? (byte)1 : (byte)0 );
        else
          sv.utf8 = ( s.ReadByte() != 0 );

        if( s.type == WelvirioMessage.READ_WRITE )
          s.WriteString( sv.value, sv.utf8 ? System.Text.Encoding.UTF8 : null );
        else
          sv.value = s.ReadString( sv.utf8 ? System.Text.Encoding.UTF8 : null );
        break;
      case WelvirioObject.DV_G_TYPE:

	WelvirioGDataValue gv = ( WelvirioGDataValue ) this;
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( gv.value.x );
	else
	  gv.value.x = s.ReadDouble();
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( gv.value.y );
	else
	  gv.value.y = s.ReadDouble();
	if( s.type == WelvirioMessage.READ_WRITE )
	  s.WriteDouble( gv.value.z );
	else
	  gv.value.z = s.ReadDouble();
	break;
      default:
	// An unknown type reports an error, but the method still returns TCL_OK.
	WelvirioGlobal.ErrorHandler( "Invalid default case." );
	break;
      }

      return WelvirioObject.TCL_OK;
    }

    /// <summary>
    /// Copies through the copy constructor of the subclass for the current type. Only the primary
    /// value is carried over, so the transformed value of the copy starts fresh: zero, null, or 0,
    /// 0, 0. Tag and alarm are deep-cloned with the same message, and a null tag or alarm stays
    /// null.
    /// </summary>
    public new WelvirioObject Clone( WelvirioMessage msg )
    {
      WelvirioObject cl_object; /* Will be assigned below. */

      switch( type )
      {
      case WelvirioObject.DV_D_TYPE:
	cl_object = new WelvirioDDataValue( this );
	break;
      case WelvirioObject.DV_S_TYPE:
	// The WelvirioSDataValue copy constructor copies only the string, so the UTF-8 flag is carried over
	// here.
	cl_object = new WelvirioSDataValue( this );
	( ( WelvirioSDataValue ) cl_object ).utf8 = ( ( WelvirioSDataValue ) this ).utf8;
	break;
      case WelvirioObject.DV_G_TYPE:
	cl_object = new WelvirioGDataValue( this );
	break;
      default:
	WelvirioGlobal.ErrorHandler( "Invalid default case." );
	return null;
      }

      ( (WelvirioDataValue)cl_object ).tag_obj = 
	tag_obj == null ? null : tag_obj.obClone( msg );
      ( (WelvirioDataValue)cl_object ).alarm_obj = 
	alarm_obj == null ? null : alarm_obj.obClone( msg );
      return cl_object;
    }
  
    /// <summary>
    /// Adds this value to the result when the name of its tag, or the source if match_source is
    /// set, equals the searched value by ordinal comparison. A null search value matches every
    /// tagged value. Only TAG_NAME_MASK searches compare here. The message is forwarded to the tag
    /// and alarm whether or not a match occurred, and nothing happens once done is set.
    /// </summary>
    public int dvFindTag( WelvirioMessage msg )
    {
      WelvirioFindTagsMessage ft = ( WelvirioFindTagsMessage ) msg;

      if( ft.done )
	return WelvirioObject.TCL_OK;

      if( tag_obj != null )
      {  
	if( ft.mask == WelvirioObject.TAG_NAME_MASK )
	{ 
	  string tag;
	  if( ft.match_source )
	    tag = ( (WelvirioTag)tag_obj ).tag_source;
	  else
	    tag = ( (WelvirioTag)tag_obj ).tag_name;

	  if( ft.value == null || ft.value == tag || 
              ( ft.value.Equals( tag, StringComparison.Ordinal ) ) )
	  { 
	    obAddTag( msg );
	    if( ft.single == true )
	      { ft.found = true;  }
          }
	}
        tag_obj.obSendMessage( msg );
      }

      if( alarm_obj != null )
      {  alarm_obj.obSendMessage( msg );  }

      return WelvirioObject.TCL_OK;
    }

    /// <summary>
    /// Matches the searched value against the string held by the first data point of the alarm
    /// transform, using ordinal comparison; a null search value matches every alarm. The message
    /// then goes to the alarm and afterwards to the tag, the reverse of the order dvFindTag uses.
    /// </summary>
    public int dvFindAlarm( WelvirioMessage msg )
    {
      if( alarm_obj != null )
      {
        // The casts require the alarm to be a WelvirioXform whose obj1 is a data point holding a string
        // data value. Anything else throws InvalidCastException.
        WelvirioFindResMessage fr = ( WelvirioFindResMessage ) msg;
        WelvirioXform xf_obj = ( WelvirioXform ) alarm_obj;
        WelvirioDataPoint dp = (WelvirioDataPoint)xf_obj.obj1;
        WelvirioObject dp_obj = dp.data_obj;
        WelvirioSDataValue sp_obj = ( WelvirioSDataValue ) dp_obj;

        if( ( fr.value == null || 
	      ( fr.value.Equals( sp_obj.value, StringComparison.Ordinal ) ) ) )
	{ obAddAlarm( msg ); }
        alarm_obj.obSendMessage( msg );
      }

      if( tag_obj != null )
      {  tag_obj.obSendMessage( msg );  }
      return WelvirioObject.TCL_OK;
    }

    ///////////////////////////////////////////////////////////////////////
    //                     METHODS INHERITED FROM WelvirioInterface           //
    //                                                                   //
    //    Those methods give access to attributes unique for this class. //
    //        For example types of G, D and S data values might not      //
    // be compatible, such as when trying to assign an attribute from    //
    // one class to an attribute with the same name in another class.    //
    ///////////////////////////////////////////////////////////////////////

    public object GetSpecAttribute( int attr_mask )
    {
      // Numeric attributes come back wrapped by WelvirioUtil.NewDoubleValue. For example, TYPE
      // returns the type byte as a double wrapper.
      switch( attr_mask )
      {
      case WelvirioObject.TYPE:
	return WelvirioUtil.NewDoubleValue( type );
      case WelvirioObject.TAG_OBJ:
	return tag_obj;
      case WelvirioObject.ALARM_OBJ:
	return alarm_obj;
      case WelvirioObject.DV_VALUE:
      // These attributes belong to the tag, so a value without a tag returns null, and a tag that
      // is not a WelvirioInterface throws InvalidCastException.
      case WelvirioObject.TAG_SOURCE:
      case WelvirioObject.IO_INTERVAL:
      case WelvirioObject.TAG_TYPE:
      case WelvirioObject.SCAN_PERIOD:
      case WelvirioObject.SET_PERIOD:
      case WelvirioObject.CREATE_PROCESS:
        if( tag_obj == null )
          return null;
        return ( ( WelvirioInterface ) tag_obj ).GetSpecAttribute( attr_mask );
      // Only string values carry the flag: a UTF-8 string gives a wrapper holding 1, and other
      // types return null rather than 0.
      case WelvirioObject.DV_UTF8:
        if( type == WelvirioObject.DV_S_TYPE )
          return WelvirioUtil.NewDoubleValue( ((WelvirioSDataValue)this).utf8 ? 1 : 0  );
        else
          return null;
      }

      // Unknown masks report an error and return null.
      WelvirioGlobal.ErrorHandler( "Invalid default case." );
      return null;
    }

    public bool SetSpecAttribute( int attr_mask, object attr )
    {
      switch( attr_mask )
      {
      // The type is fixed at construction and cannot be changed through this call.
      case WelvirioObject.TYPE:
	return false;
      case WelvirioObject.TAG_OBJ:
	// The reference is stored as given, without cloning. An attr that is not a WelvirioObject
	// throws InvalidCastException.
	tag_obj = ( WelvirioObject ) attr;
	return true;
      case WelvirioObject.ALARM_OBJ:
	alarm_obj = ( WelvirioObject ) attr;
	return true;
      case WelvirioObject.DV_VALUE:
      case WelvirioObject.TAG_SOURCE:
      case WelvirioObject.IO_INTERVAL:
      case WelvirioObject.TAG_TYPE:
      case WelvirioObject.SCAN_PERIOD:
      case WelvirioObject.SET_PERIOD:
      case WelvirioObject.CREATE_PROCESS:
        // Without a tag there is nowhere to store these attributes, so the call reports failure
        // with false.
        if( tag_obj == null )
	  return false;
        return ( ( WelvirioInterface ) tag_obj ).SetSpecAttribute( attr_mask, attr );
      case WelvirioObject.DV_UTF8:
        // attr must be a WelvirioDouble, and its dvalue is truncated toward zero before the test.
        // So 0.7 becomes (int)0 and clears the flag, while 1.2 becomes 1 and sets it.
        if( type == WelvirioObject.DV_S_TYPE )
	{
          ((WelvirioSDataValue)this).utf8 = (int)( (WelvirioDouble)attr ).dvalue != 0;
          return true;
	}
        else
          return false;
      }

      WelvirioGlobal.ErrorHandler( "Invalid default case." );
      return false;
    }


    /// Sends a message of specified type (such as update, delete, XForm etc.).
    /// A data value is a leaf-level object in the Object structure: the
    /// message is passed on to its tag and alarm objects.

    public int SendMessage( WelvirioMessage msg )
    {
      // In the XFORM case obj2 holds the value of a030b; when that is null, no transform is
      // applied.
      WelvirioObject obj2;

      switch( msg.type )
      {
      // These messages need nothing from the value itself, so they go straight to the tag first
      // and then to the alarm.
      case WelvirioMessage.CREATE:
      case WelvirioMessage.CREATE_INSTANCE:
      case WelvirioMessage.DESTROY:
      case WelvirioMessage.FIND_UIHS:
      case WelvirioMessage.OBJECT_LOADED:
      case WelvirioMessage.ON_LIST:
      case WelvirioMessage.XF_IS_USED:
	if( tag_obj != null )
	{  tag_obj.obSendMessage( msg );  }
        if( alarm_obj != null )
	{  alarm_obj.obSendMessage( msg );  }
	return WelvirioObject.TCL_OK;
      case WelvirioMessage.READ_WRITE:
        dvReadWrite( msg );
	return WelvirioObject.TCL_OK;
      case WelvirioMessage.FIND_TAG:
        dvFindTag( msg );
        return WelvirioObject.TCL_OK;
      case WelvirioMessage.FIND_ALARM:
        dvFindAlarm( msg );
        return WelvirioObject.TCL_OK;
      // Clears the transformed value of a string; double and point values keep theirs.
      case WelvirioMessage.OB_INIT:

        switch( type )
        {
	case WelvirioObject.DV_S_TYPE:
          ((WelvirioSDataValue)this).xf_value = null;
	  break;
        }

        if( tag_obj != null )
        {
          if( a022b ) /* Parent tags should flushed. */
            obFlushParentTags( true );
	  tag_obj.obSendMessage( msg );
	}

        if( alarm_obj != null )
	{  alarm_obj.obSendMessage( msg );  }
	// OB_INIT and XFORM return TCL_ONE, while the other handled messages return TCL_OK.
	return WelvirioObject.TCL_ONE;
      case WelvirioMessage.XFORM:
	// With no transform, xf_value mirrors value. With one, the transform writes xf_value. For
	// points, the coordinates are copied into the existing xf_value object, so it never becomes
	// the same object as value.
	if( ( obj2 = a030b ) == null )
	{ /* Set xf_value to the latest resolved value.
	   */
	  switch( type )
	  {
	  case WelvirioObject.DV_D_TYPE:
	    ((WelvirioDDataValue)this).xf_value = ((WelvirioDDataValue)this).value;
	    break;
	  case WelvirioObject.DV_S_TYPE:
	    ((WelvirioSDataValue)this).xf_value = ((WelvirioSDataValue)this).value;
	    break;
	  case WelvirioObject.DV_G_TYPE:
	    ((WelvirioGDataValue)this).xf_value.x = ((WelvirioGDataValue)this).value.x;
	    ((WelvirioGDataValue)this).xf_value.y = ((WelvirioGDataValue)this).value.y;
	    ((WelvirioGDataValue)this).xf_value.z = ((WelvirioGDataValue)this).value.z;
	    break;
	  default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case." );
	    break;
	  }
	}
	else /* transform value */
	{
	  switch( type )
	  {
	  case WelvirioObject.DV_D_TYPE:
	    ((WelvirioXform)obj2).xfTransformDData( this );
	    break;
	  case WelvirioObject.DV_S_TYPE:
	    ((WelvirioXform)obj2).xfTransformSData( this );
	    break;
	  case WelvirioObject.DV_G_TYPE:
	    // Without a matrix, only 3D rotation and translation can transform a point. Any other
	    // transform type reports a constraints loop and leaves xf_value equal to the untransformed
	    // value.
	    if( ((WelvirioXform)obj2).matrix == null )
	    {
	      switch( ((WelvirioXform)obj2).type )
	      {
	      case WelvirioObject.XFORM_ROT_3D:
	      case WelvirioObject.XFORM_TRANSLATE:
		((WelvirioXform)obj2).xfTransformGData( this );
		break;
	      default:
		WelvirioGlobal.ErrorHandler( "Constraints loop is detected.", 2, null );
		((WelvirioGDataValue)this).xf_value.CopyFrom( ((WelvirioGDataValue)this).value );
		break;
	      }
	    }
	    else
	    {
	      ((WelvirioMatrix)((WelvirioXform)obj2).matrix).mtTransformGPoint( 
		((WelvirioGDataValue)this).value, ((WelvirioGDataValue)this).xf_value );
	    }
	    break;
	  default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case." );
	    break;
	  }
	}

        // Forwarding happens after xf_value is computed, so the tag and the alarm see the new
        // value. xfProcessAlarm runs last, after the alarm itself has received the XFORM.
        if( msg.type == WelvirioMessage.XFORM )
	{
	  if( tag_obj != null )   /* Appl. should abort if XFORM is denied. */
	  {  tag_obj.obSendMessage( msg );  }
	  if( alarm_obj != null )
	  {
	    alarm_obj.obSendMessage( msg );
	    ((WelvirioXform)alarm_obj).xfProcessAlarm( this );
	  }
	}
	return WelvirioObject.TCL_ONE;
      // Message types not listed here are ignored and not forwarded.
      default:
	break;
      }
      return WelvirioObject.TCL_OK;
    }
  }
}
