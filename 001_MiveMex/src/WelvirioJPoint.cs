namespace MiveMex
{
  /// Integer pixel point (cached by WelvirioUtil, cache type 0).
  public class WelvirioJPoint
  {
    public int x;
    public int y;
  }

  /// Latitude / longitude pair in degrees, filled by the UTM/MGRS conversions.
  public class WelvirioLatLonPoint
  {
    public double lat;
    public double lon;
  }

  /// <summary>
  /// The toolkit's own mutable pixel rectangle (cache type 1), passed by reference so that callees
  /// fill it in. X/Y/Width/Height are the same fields under their System.Drawing names.
  /// </summary>
  public class Rectangle
  {
    public int x;
    public int y;
    public int width;
    public int height;

    public int X { get => x; set => x = value; }
    public int Y { get => y; set => y = value; }
    public int Width { get => width; set => width = value; }
    public int Height { get => height; set => height = value; }

    public void SetBounds( int x, int y, int width, int height )
    {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }

    public void CopyFrom( System.Drawing.Rectangle rect )
    {
      SetBounds( rect.X, rect.Y, rect.Width, rect.Height );
    }
  }
}
