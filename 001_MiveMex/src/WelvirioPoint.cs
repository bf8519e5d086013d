/*
 * A mutable three-coordinate holder used by point data values. Its constructors zero, set or copy
 * the coordinates, and its static helpers take instances from and return them to a shared object
 * cache under the WELVIRIO_POINT key.
 */
using System.Diagnostics;
using MiveMex;

namespace MiveMex
{
  /// <summary>
  /// Holds 3 floating point values x,y and z.
  /// </summary> 
  public class WelvirioPoint
  {
    public double x;
    public double y;
    public double z;

    [DebuggerHidden]
    internal WelvirioPoint init()
    {
      x = 0.0;
      y = 0.0;
      z = 0.0;
      return this; 
    }

    public WelvirioPoint()
    { }

    public WelvirioPoint( double x_p, double y_p, double z_p )
    {
      x = x_p;
      y = y_p;
      z = z_p;
    }

    /// <summary>
    /// A null point leaves all three coordinates at 0.
    /// </summary>
    public WelvirioPoint( WelvirioPoint point )
    {
      if( point != null )
      {
	x = point.x;
	y = point.y;
	z = point.z;
      }
    }

    /// <summary>
    /// Unlike the copy constructor, this throws NullReferenceException when point is null.
    /// </summary>
    public void CopyFrom( WelvirioPoint point )
    {
      x = point.x;
      y = point.y;
      z = point.z;
    }

    public static WelvirioPoint GetFromCache()
    {
      return ( WelvirioPoint ) WelvirioUtil.GetCacheObject( WelvirioGlobal.WELVIRIO_POINT );
    }

    public static void ReleaseToCache( WelvirioPoint obj )
    {
      if( obj != null )
      {
	WelvirioUtil.FreeCacheObject( obj, WelvirioGlobal.WELVIRIO_POINT );
	// This clears only the parameter; the reference held by the caller is unchanged.
	obj = null;
      }
    }
  }
}
