using System;
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
  /// <summary>
  /// Double data value. The val_src for a double attribute is a double data 
  /// value. Its value must be an double value.
  /// </summary> 
  [ DebuggerDisplay("Name={name} WelvirioType={(WelvirioObjectType)object_type} Value={value} XfValue={xf_value}") ]
  public class WelvirioDDataValue : WelvirioDataValue
  {
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal double value;
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never )]
    internal double xf_value;

    /// <summary>
    /// Only value is copied. xf_value stays 0.0 until the first XFORM, and a null source gives 0.0.
    /// </summary>
    public WelvirioDDataValue( WelvirioObject obj )
    {
      object_type = WelvirioObject.DATA_VALUE;
      obj_flags = ( int ) WelvirioObjectType.OB_BASE;
      obCreate();

      type = DV_D_TYPE;
      if( obj != null )
      {   value = ( (WelvirioDDataValue)obj ).value;  }
    }

    public WelvirioDDataValue( double value )
    {
      object_type = WelvirioObject.DATA_VALUE;
      obj_flags = ( int ) WelvirioObjectType.OB_BASE;
      obCreate();

      type = DV_D_TYPE;
      this.value = value;
    }

    /// <summary>
    /// Resets value only, leaving xf_value unchanged until the next XFORM.
    /// </summary>
    [DebuggerHidden]
    internal void init()
    {   value = 0.0;  }
  }
}
