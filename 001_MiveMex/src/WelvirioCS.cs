using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiveMex
{
  /// <summary>
  /// Platform layer that painting, input, images and time go through (written from its callers).
  /// </summary>
  internal static class WelvirioCS
  {
    internal static readonly DateTime epoch_time = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
    internal static readonly long epoch_offset = epoch_time.Ticks;

    /// Wraps a Windows Forms event of a screen's widget and hands it to the screen's event handler.
    internal static void scSendEvent( WelvirioObject scr, EventArgs args, int id )
    {
      if( scr == null )
        return;
      WelvirioEvent event_cs = (WelvirioEvent)WelvirioUtil.GetCacheObject( 19 );
      event_cs.id = id;
      event_cs.event_args = args;
      PaintEventArgs paint_args = args as PaintEventArgs;
      WelvirioXScreen.MainEH( ((WelvirioScreen)scr).widget, scr, event_cs, paint_args != null ? paint_args.Graphics : null );
      WelvirioUtil.FreeCacheObject( event_cs, 19 );
    }

    internal static void GetChars( string src, int src_begin, int src_end, char[] dst, int dst_begin )
    {
      src.CopyTo( src_begin, dst, dst_begin, src_end - src_begin );
    }

    internal static long CurrentTimeMillis()
    {
      return ( DateTime.UtcNow.Ticks - epoch_offset ) / 10000L;
    }

    /// Screen position of the (0, 0) point of the screen's widget, or of its parent window.
    internal static Point GetRootOrigin( WelvirioObject scr, bool widget_origin )
    {
      Control widget = ((WelvirioScreen)scr).widget;
      if( widget == null )
        return Point.Empty;
      if( !widget_origin && widget.Parent != null )
        widget = widget.Parent;
      return widget.PointToScreen( Point.Empty );
    }

    internal static Size getScreenSize()
    {
      return Screen.PrimaryScreen.Bounds.Size;
    }

    internal static Bitmap CreateBitmap( int width, int height )
    {
      if( width <= 0 || height <= 0 )
        return null;
      return new Bitmap( width, height );
    }

    internal static int GetIntegerValue( char ch, int radix )
    {
      int digit = Uri.IsHexDigit( ch ) ? Uri.FromHex( ch ) : -1;
      return digit < radix ? digit : -1;
    }

    internal static Color NewColor( float r, float g, float b )
    {
      return Color.FromArgb( (int)( r * 255f + 0.5f ), (int)( g * 255f + 0.5f ), (int)( b * 255f + 0.5f ) );
    }

    internal static Bitmap LoadImageFromFile( string path, ref WelvirioPoint transparent_color )
    {
      try
      {
        using( Image image = Image.FromFile( path ) )
          return new Bitmap( image );
      }
      catch( Exception )
      {
        return null;
      }
    }

    internal static Bitmap LoadImageFromURL( Uri uri, string error_path, ref WelvirioPoint transparent_color, bool enable_cache )
    {
      if( uri.IsFile )
        return LoadImageFromFile( uri.LocalPath, ref transparent_color );
      try
      {
        using( System.Net.WebClient client = new System.Net.WebClient() )
        using( System.IO.MemoryStream stream = new System.IO.MemoryStream( client.DownloadData( uri ) ) )
        using( Image image = Image.FromStream( stream ) )
          return new Bitmap( image );
      }
      catch( Exception )
      {
        return null;
      }
    }

    internal static Bitmap ResizeImage( Bitmap image, int width, int height )
    {
      Bitmap result = CreateBitmap( width, height );
      if( result == null || image == null )
        return result;
      using( Graphics graphics = Graphics.FromImage( result ) )
      {
        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        graphics.DrawImage( image, 0, 0, width, height );
      }
      return result;
    }
  }
}
