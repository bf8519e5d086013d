/*
 * Wraps one int in a mutable object. NewObject gets instances through
 * WelvirioUtil.NewIntegerValue, and ReleaseObject hands them back to WelvirioUtil.FreeCacheObject
 * tagged as INTEGER, so instances are meant to be reused through that cache.
 */
namespace MiveMex
{
  /*****************************************************
  * WelvirioInteger Class 
  *****************************************************/

  public class WelvirioInteger
  {
    //Method Summary
    //
    //public int IntValue();

    public int ivalue;

    public WelvirioInteger()
    {
    }

    public WelvirioInteger( int value )
    {
      ivalue = value;
    }

    /// <summary>
    /// A null argument leaves ivalue at its default of 0.
    /// </summary>
    public WelvirioInteger( WelvirioInteger integer_obj )
    {
      if( integer_obj != null )
        ivalue = integer_obj.ivalue;
    }

    public static WelvirioInteger NewObject( int value )
    {
      return WelvirioUtil.NewIntegerValue( value );
    }

    // Release WelvirioInteger object, and return to the cache.
    public static void ReleaseObject( WelvirioInteger integer_obj )
    {
      if( integer_obj != null )
      {
        WelvirioUtil.FreeCacheObject( integer_obj, WelvirioObj.INTEGER );
        integer_obj = null;
      }
    }

    public void CopyFrom( WelvirioInteger integer_obj )
    {
      ivalue = integer_obj.ivalue;
    }

    /// <summary>
    /// Hidden from editor completion; it returns the same field as IntValue.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public int intValue()
    {
      return ivalue;
    }

    public int IntValue()
    {
      return ivalue;
    }
  }
}
