/*
 * A data value holding a three-coordinate point together with its transformed counterpart, which
 * the XFORM handling in SendMessage fills in from value. Each constructor gives both fields new
 * points of their own. One copies the coordinates from another point value, and the other takes
 * three doubles.
 */
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
  [ DebuggerDisplay("Name={name} Value=({value.x}; {value.y}; {value.z}) XfValue=({xf_value.x}; {xf_value.y}; {xf_value.z})") ]
  public class WelvirioGDataValue : WelvirioDataValue
  {
    [DebuggerBrowsableAttribute( DebuggerBrowsableState.Never)]
    internal WelvirioPoint value;
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    internal WelvirioPoint xf_value;

    /// <summary>
    /// value and xf_value are always two separate WelvirioPoint objects. Copying takes coordinates, not
    /// references, so clones never share points. xf_value starts at 0, 0, 0.
    /// </summary>
    public WelvirioGDataValue( WelvirioObject obj )
    {
      object_type = WelvirioObject.DATA_VALUE;
      obj_flags = ( int ) WelvirioObjectType.OB_BASE;
      obCreate();

      type = DV_G_TYPE;
      value = new WelvirioPoint();
      xf_value = new WelvirioPoint();

      // obj must be a WelvirioGDataValue or null; null leaves value at 0, 0, 0.
      if( obj != null )
      {
	value.x = ( (WelvirioGDataValue)obj ).value.x;
	value.y = ( (WelvirioGDataValue)obj ).value.y;
	value.z = ( (WelvirioGDataValue)obj ).value.z;
      }
    }

    /// <summary>
    /// Used by dvLoad, which passes the three doubles in x, y, z order.
    /// </summary>
    public WelvirioGDataValue( double value1, double value2, double value3 )
    {
      object_type = WelvirioObject.DATA_VALUE;
      obj_flags = ( int ) WelvirioObjectType.OB_BASE;
      obCreate();

      type = DV_G_TYPE;
      value = new WelvirioPoint();
      xf_value = new WelvirioPoint();

      value.x = value1;
      value.y = value2;
      value.z = value3;
    }
  }
}
