/*
 * A string data value whose value is never null after construction, because both constructors turn
 * a missing string into an empty one. xf_value starts null and is filled in by transforms. The
 * utf8 flag selects UTF-8 when the value is written to or read from a stream.
 */
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
  /// <summary>
  /// Str data value. The val_src for a WelvirioObjStr attribute is a str data 
  /// value. Its value must be a string.
  /// </summary> 
  [ DebuggerDisplay("Name={name} Value={value} XfValue={xf_value}") ]
  public class WelvirioSDataValue : WelvirioDataValue
  {
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal string value;
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal string xf_value;
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    internal bool utf8;

    /// <summary>
    /// Copies only the string: utf8 stays false here and must be set by the caller.
    /// </summary>
    public WelvirioSDataValue( WelvirioObject obj )
    {
      object_type = WelvirioObject.DATA_VALUE;
      obj_flags = ( int ) WelvirioObjectType.OB_BASE;
      obCreate();
      type = DV_S_TYPE;

      if( obj != null )
      {   value = ( (WelvirioSDataValue)obj ).value;  }
      else
      {   value = "";  }
    }

    public WelvirioSDataValue( string value )
    {
      object_type = WelvirioObject.DATA_VALUE;
      obj_flags = ( int ) WelvirioObjectType.OB_BASE;
      obCreate();
      type = DV_S_TYPE;

      if( value == null )
	value = "";
      this.value = value;
    }

    /// <summary>
    /// Unlike the constructors, init leaves value null rather than empty.
    /// </summary>
    [DebuggerHidden]
    internal void init()
    {  value = null;  }
  }
}
