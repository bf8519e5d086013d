using System.ComponentModel; // For EditorBrowsable

namespace MiveMex
{
/// <summary>
/// Holds a double as a mutable object so one instance can be reused and updated in place.
/// </summary>
public class WelvirioDouble
{
public double dvalue;

/**
 * Converts a double value to an object.
 */
public WelvirioDouble()
{
}

public WelvirioDouble( double dvalue_p )
{
    dvalue = dvalue_p;
}

/**
 * A copy constructor.
 */
public WelvirioDouble( WelvirioDouble double_obj )
{
    // A null argument leaves dvalue at its default of 0.0 rather than throwing.
    if( double_obj != null )
	dvalue = double_obj.dvalue;
}

public static WelvirioDouble GetFromCache( double value )
{
    return WelvirioUtil.NewDoubleValue( value );
}

public static void ReleaseToCache( WelvirioDouble double_value )
{
    if( double_value != null )
    {
	WelvirioUtil.FreeCacheObject( double_value, 4 );
	// This clears only the local parameter; the caller's reference still points at the cached
	// object and must not be used afterwards.
	double_value = null;
    }
}

/**
 * Copies the value from the argument.  Parameter block values are
 * pass by reference; CopyFrom allows to reuse the same object
 * by copying the value rather then regenerating the value object.
 */

public void CopyFrom( WelvirioDouble double_obj )
{
    // Unlike the copy constructor, a null argument throws NullReferenceException here.
    dvalue = double_obj.dvalue;
}

[EditorBrowsable(EditorBrowsableState.Never)]
public double doubleValue()
{
    return dvalue;
}

[EditorBrowsable(EditorBrowsableState.Never)]
public int intValue()
{
    // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2; values outside the int
    // range or NaN give an unspecified result in an unchecked context.
    return (int) dvalue;
}

public double DoubleValue()
{
    return dvalue;
}

public int IntValue()
{
    return (int) dvalue;
}
}
}
