/*
 * Loads images and lets several image objects share one loaded bitmap. A reference image first
 * searches the global image_array for a real image with the same normalized file name and load
 * path, creates one if none is found, and attaches to it by raising its usage_count. Detaching
 * lowers the count, and at zero the real image is reset and dropped from the cache. A real image
 * gets its pixmap through imRealSet, and references then copy it (imSetPixmap) or scale it
 * (imScalePixmap) before imDraw applies anchoring, transparency and alpha. A reference's pixmap
 * may be the real image's own bitmap, so each disposal compares against real_image.pixmap first.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;

namespace MiveMex
{

/// <summary>
/// Manages image objects: reference images share one loaded "real" image through
/// WelvirioGlobal.image_array, counted by usage_count, and each reference may hold its own scaled
/// or transparent pixmap.
/// </summary>
internal class WelvirioXImage
{

/// <summary>
/// Color matrix used for setting the image alpha
/// </summary>
static ColorMatrix color_matrix;
///////////////////////////////////////////////////////////////////////
// WelvirioCS methods.
///////////////////////////////////////////////////////////////////////
[DebuggerHidden]
internal static bool imSetImage( WelvirioObject image )
{
 // References share a real image, while non-reference objects load and own their pixmap through
 // imRealSet.
 if( ((WelvirioImage)image).is_reference )
 {
  // With supplied data the reference already points at its real image, so no lookup happens and
  // usage_count is not changed; only that image's open state is reported.
  if( ((WelvirioImage)image).supplied_image_data )
//         * Only external pixmaps are supported in the viewer.
   return !((WelvirioImage)((WelvirioImage)image).real_image).open_failed;
  
  // imMatch returns null when caching is off, so every uncached reference gets its own real image.
  WelvirioObject real_image = imMatch( image );
  if( real_image == null )
   real_image = imAddRealImage( image );

  // The matching decrement of usage_count happens in imDetachFromRealImage, reached through
  // imUnsetImage.
  return imAttachToRealImage( image, real_image );
 }
 else
  return imRealSet( image );
}

[DebuggerHidden]
internal static void imUnsetImage( WelvirioObject image )
{
 if( ((WelvirioImage)image).is_reference )
 {
  // Supplied-data references were never attached in imSetImage, so detaching them here would push
  // usage_count below its true value.
  if( !((WelvirioImage)image).supplied_image_data )
  {
   imDetachFromRealImage( image );
  }
/*         * Can't reset external pixmaps, since we can't look up the index
           * in the master class screen used to reload the image.
 */
 }
 else
  imRealUnset( image );
}

/// <summary>
/// Called when a new content is being added to the image cache.
/// Param image is a WelvirioImage reference object. Creates a new WelvirioImage containing the
/// actual image data, initializes it, caches it in the WelvirioGlobal.image_array; returns the new object.
/// </summary>
/// <param name="image"></param>
/// <returns></returns>
[DebuggerHidden]
internal static WelvirioObject imAddRealImage( WelvirioObject image )
{
 // The real image starts as a copy of the reference and is then marked non-reference, taking over
 // the reference's load path and gis_use.
 WelvirioObject real_image = image != null ? image.obCloneTop( 2 , null ) : null;
 string tmp;

 ((WelvirioImage)real_image).is_reference = false; 
 ((WelvirioImage)real_image).load_path = ((WelvirioImage)image).load_path;
 ((WelvirioImage)real_image).gis_use = ((WelvirioImage)image).gis_use;

/*         * Fix the file name delimiters for different platforms.
*/
 tmp = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioImage)image).file_obj).data_obj).xf_value;
 // Backslashes become forward slashes, so "dir\a.png" is stored as "dir/a.png". imMatch normalizes
 // its key the same way, which lets the two names compare equal.
 if( tmp != null && tmp.Length != 0 )
  tmp = tmp.Replace( '\\' , '/' );
 ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioImage)real_image).file_obj).data_obj).value = tmp;

 WelvirioHUtil.obSetup( real_image );

 // Only cache-enabled images go into image_array, the list imMatch searches. used_cache tells
 // imDetachFromRealImage to remove the image again.
 if( ((WelvirioImage)image).enable_cache )
 {
/* Mark it as stored in the image cache.
  */
  ((WelvirioImage)real_image).used_cache = true;
  ((WelvirioContainer)WelvirioGlobal.image_array).Add( real_image, 0, 0, null, null );
 }

 // usage_count is not raised here; the caller attaches through imAttachToRealImage.
 return real_image;
}

[DebuggerHidden]
internal static bool imAttachToRealImage( WelvirioObject image, WelvirioObject real_image )
{
 ((WelvirioImage)image).real_image = real_image;
 ((WelvirioImage)real_image).usage_count++;
 // The reference stays attached even when the real image failed to open, so the later detach still
 // balances the count.
 return !((WelvirioImage)real_image).open_failed;
}

[DebuggerHidden]
internal static void imDetachFromRealImage( WelvirioObject image )
{
 // The reference must be attached; real_image is dereferenced below without a check.
 WelvirioObject real_image = ((WelvirioImage)image).real_image;
 ((WelvirioImage)image).real_image = null;

 ((WelvirioImage)real_image).usage_count--;
 // Only the last detach releases the real image. With three references attached the count is 3,
 // and only the third detach reaches zero.
 if( ((WelvirioImage)real_image).usage_count == 0 )
 {
 /* Image is not used in the viewer by anyone.
*/
  real_image.obSoftResetLong( false );

  // An uncached real image was never added to image_array, so it only needs the reset.
  if( ((WelvirioImage)real_image).used_cache )
  {
  /* remove it from the list.
    */
   ((WelvirioImage)real_image).used_cache = false;
   WelvirioUtil.cpDeleteObject( WelvirioGlobal.image_array, real_image );
  }
 }
}

[DebuggerHidden]
internal static WelvirioObject imMatch( WelvirioObject image )
{
 if( !((WelvirioImage)image).enable_cache )
  return null;
 
 WelvirioObject real_image;
 // The key is the reference's raw name, compared with each cached real image's stored, already
 // normalized value.
 String match_string = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioImage)image).file_obj).data_obj).xf_value;
 int size;

 if( match_string == null || match_string.Length == 0 )
  return null;

/*         * Fix the file name delimiters for different platforms.
 */
 match_string = match_string.Replace( '\\' , '/' );

 // image_array is either a WelvirioList (container_type 10) or a WelvirioDynArray, and its size
 // and iteration are read through whichever type it is.
 size = (int) WelvirioGlobal.image_array.container_type == 10 ? ((WelvirioList)WelvirioGlobal.image_array).size : ((WelvirioDynArray)WelvirioGlobal.image_array).size;

 // The list cursor starts at its head. The array cursor starts at -1 because the loop increments
 // it before each read.
 if( (int) WelvirioGlobal.image_array.container_type == 10 )
  ((WelvirioList)WelvirioGlobal.image_array).current_index = ((WelvirioList)WelvirioGlobal.image_array).start;
 else
  ((WelvirioDynArray)WelvirioGlobal.image_array).current_index = -1;

 // This is a linear scan, and the first entry matching both strings wins.
 for( int i = 0; i < size; i++ )
 {
  if( (int) WelvirioGlobal.image_array.container_type != 10 )
   real_image = (WelvirioObject) ((WelvirioDynArray)WelvirioGlobal.image_array).array[ ++((WelvirioDynArray)WelvirioGlobal.image_array).current_index ];
  else
   real_image = (WelvirioObject) ((WelvirioList)WelvirioGlobal.image_array).lsGetElemSetNext();
// Null-safe string comparison.
  if( match_string == null || ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioImage)real_image).file_obj).data_obj).value == null ? match_string == ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioImage)real_image).file_obj).data_obj).value : match_string.Equals( ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioImage)real_image).file_obj).data_obj).value, StringComparison.Ordinal ) )
  {
   // The same relative name under different load paths can mean different files, so both must
   // match. Two null load paths count as equal.
   if( ((WelvirioImage)image).load_path == null || ((WelvirioImage)real_image).load_path == null ? ((WelvirioImage)image).load_path == ((WelvirioImage)real_image).load_path : ((WelvirioImage)image).load_path.Equals( ((WelvirioImage)real_image).load_path, StringComparison.Ordinal ) )
    return real_image;
  }
 }
 
 return null;
}

/// <summary>
/// Loads image from disk, sets fields pixmap, width, height, open_failed
/// </summary>
/// <param name="image"></param>
/// <returns></returns>
[DebuggerHidden]
internal static bool imRealSet( WelvirioObject image )
{
 String load_path, actual_file_name;
 Uri load_uri;
 WelvirioPoint transparent_color = null;

 // load_path here is the image file name, while the image's load_path field serves as the base
 // location that relative names are resolved against.
 load_path = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioImage)image).file_obj).data_obj).value;

 // An empty name fails without any load attempt. The message is suppressed when gis_use is set.
 if( load_path == null || load_path.Length == 0 )
 {
  ((WelvirioImage)image).open_failed = true;
  ((WelvirioImage)image).pixmap = null;

  if( !((WelvirioImage)image).gis_use )
   WelvirioGlobal.ErrorHandler( "No image file.", 2, null );

  return false;
 }

 // The name is first tried as a URL of its own; if that yields null, it is treated as a path
 // below.
 load_uri = WelvirioUtil.CreateURL( load_path );
 bool enable_cache = ((WelvirioImage)image).enable_cache;

 if( load_uri != null )
 {
  ((WelvirioImage)image).error_path = load_uri.ToString();
  ((WelvirioImage)image).pixmap = WelvirioCS.LoadImageFromURL( load_uri , ((WelvirioImage)image).error_path , ref transparent_color, enable_cache );
 }
 else
 {
  // Absolute names skip resolution against the base: those starting with '/' or '\\', or with a
  // drive letter like "C:" when the separator is '\\'.
  if( load_path != null && load_path.Length != 0 && ( load_path[ 0 ] == '/' || load_path[ 0 ] == '\\' ) || WelvirioGlobal.file_separator == '\\' && load_path.Length > 1 && load_path[ 1 ] == ':' )
   load_uri = null;
  else
  {
   load_uri = WelvirioUtil.CreateURL( ((WelvirioImage)image).load_path );

   if( load_uri != null )
   {
    try
    {
     Uri file_uri;
     file_uri = new Uri( load_uri , load_path );

     if( file_uri.Scheme.Equals( "file" , StringComparison.Ordinal ) )
     {
      // A missing or non-absolute file path clears load_uri, so the plain file fallback below runs
      // instead.
      if( !file_uri.IsAbsoluteUri || !File.Exists( file_uri.LocalPath ) )
      {
       file_uri = null;
       load_uri = null;
      }
      else
      {
       actual_file_name = file_uri.LocalPath;
       ((WelvirioImage)image).error_path = actual_file_name;
      }
     }
     else
      ((WelvirioImage)image).error_path = file_uri.ToString();

     // file_uri is null only after the missing-file case, and that case is then handled by the
     // fallback.
     if( file_uri != null )
      ((WelvirioImage)image).pixmap = WelvirioCS.LoadImageFromURL( file_uri , ((WelvirioImage)image).error_path , ref transparent_color, enable_cache );
    }
    catch( UriFormatException )
    {
     // A base and name that cannot be combined into a URI also fall through to the file fallback.
     load_uri = null;
    }
   }
  }

  if( load_uri == null )
  {
   if( ((WelvirioImage)image).load_path != null )
   {
    // Repeats the absolute-name test, so only relative names are joined to the base directory with
    // "/".
    if( load_path == null || load_path.Length == 0 || load_path[ 0 ] != '/' && load_path[ 0 ] != '\\' )
    {
     if( WelvirioGlobal.file_separator != '\\' || load_path.Length <= 1 || load_path[ 1 ] != ':' )
     {
      actual_file_name = WelvirioUtil.ConcatSeparatedNames( ((WelvirioImage)image).load_path , load_path , "/" );

      if( File.Exists( actual_file_name ) )
      {
       ((WelvirioImage)image).error_path = actual_file_name;
       ((WelvirioImage)image).pixmap = WelvirioCS.LoadImageFromFile( actual_file_name , ref transparent_color );
      }
     }
    }
   }

   // As a last resort the name is loaded exactly as given when no earlier attempt produced a
   // pixmap.
   if( ((WelvirioImage)image).pixmap == null )
   {
    ((WelvirioImage)image).error_path = load_path;
    ((WelvirioImage)image).pixmap = WelvirioCS.LoadImageFromFile( load_path , ref transparent_color );
   }
  }
 }

 // This method only ever sets open_failed and never clears it, so success leaves the previous
 // value in place.
 if( ((WelvirioImage)image).pixmap == null )
  ((WelvirioImage)image).open_failed = true;
 else
 {
  ((WelvirioImage)image).width = ((WelvirioImage)image).pixmap.Width /* PixmapWidth() */;
  ((WelvirioImage)image).height = ((WelvirioImage)image).pixmap.Height /* PixmapHeight() */;
  ((WelvirioImage)image).transparent_color = transparent_color;
 }

 if( ((WelvirioImage)image).open_failed )
  WelvirioGlobal.ErrorHandler( "Can't load image file <" + load_path + "> from <" + ((WelvirioImage)image).load_path + ">." , 2 , null );

 return !((WelvirioImage)image).open_failed;
}

[DebuggerHidden]
internal static void imRealUnset( WelvirioObject image )
{
 // suppress_abort is raised only while Dispose runs.
 if( ((WelvirioImage)image).pixmap != null)
 {
  ((WelvirioImage)image).suppress_abort = true;
  ((WelvirioImage)image).pixmap.Dispose();
  ((WelvirioImage)image).suppress_abort = false;
  ((WelvirioImage)image).pixmap = null;
 }
}

/// <summary>
/// Set pixmap from image_real
/// </summary>
/// <param name="image"></param>
[DebuggerHidden]
internal static void imSetPixmap( WelvirioObject image )
{
 WelvirioObject image_real = ((WelvirioImage)image).real_image;
 // Type 2 images draw their own scaled pixmap (see imDraw), so only other types receive the shared
 // bitmap here.
 bool type_image = ((WelvirioImage)image).type == 2;

 if( ((WelvirioImage)image).open_failed || ((WelvirioImage)image_real).open_failed ||
    ((WelvirioImage)image_real).pixmap == null )
  return;
 
 if( !type_image )
 {
// Copy the pixmap reference, size, depth and mask from the real image.
  ((WelvirioImage)image).pixmap = ((WelvirioImage)image_real).pixmap;
  ((WelvirioImage)image).width = ((WelvirioImage)image_real).width;
  ((WelvirioImage)image).height = ((WelvirioImage)image_real).height;
  ((WelvirioImage)image).open_failed = ((WelvirioImage)image_real).open_failed;
 }
}

[DebuggerHidden]
internal static void imUnsetPixmap( WelvirioObject image )
{
 // Only a pixmap the reference owns is disposed. A pointer to the real image's bitmap is just
 // dropped, so other references can keep drawing with it. real_image must be set.
 if( ((WelvirioImage)image).pixmap != null && !((WelvirioImage)image).pixmap.Equals( ((WelvirioImage)((WelvirioImage)image).real_image).pixmap ) )
 {
  ((WelvirioImage)image).suppress_abort = true;
  ((WelvirioImage)image).pixmap.Dispose();
  ((WelvirioImage)image).suppress_abort = false;
 }
 ((WelvirioImage)image).pixmap = null;
}

[DebuggerHidden]
internal static void imScalePixmap( WelvirioObject image )
{
 WelvirioObject image_real;
 Bitmap scaled_pixmap;
 double clipped_x, clipped_y;
 int scaled_width, scaled_height;
 int precise_size;

/* Ignore aspect ratio. Use image_data.point1 and point2 for size.
*/

 clipped_x = ((WelvirioGDataPoint)((WelvirioImage)image).point1_obj).xf_value.x - ((WelvirioGDataPoint)((WelvirioImage)image).point2_obj).xf_value.x;
 // The absolute span plus 0.5, plus 1, truncated, rounds the span and counts both end pixels. For
 // example, corners at x 10.2 and 0 give 10.7 + 1 = 11.7, so the width is 11.
 clipped_x = ( ((clipped_x) >= 0)? (clipped_x): -(clipped_x) ) + 0.5;
 scaled_width = (int) ( clipped_x + 1.0 );
 
 clipped_y = ((WelvirioGDataPoint)((WelvirioImage)image).point1_obj).xf_value.y - ((WelvirioGDataPoint)((WelvirioImage)image).point2_obj).xf_value.y;
 clipped_y = ( ((clipped_y) >= 0)? (clipped_y): -(clipped_y) ) + 0.5;
 scaled_height = (int) ( clipped_y + 1.0 );
 
 // This is the tolerance of the reuse check below. An existing pixmap of known size within this
 // many pixels of the target in both directions is kept, unless it carries transparency that must
 // now be removed. For example, width 100 against target 101 is reused only when precise_size is
 // false.
 precise_size = ((WelvirioImage)image).precise_size? 0: 1;

/* Check if already have pixmap of the correct size in the desired mode. */
 if( ((WelvirioImage)image).pixmap != null && ( !((WelvirioImage)image).transparency_change || !((WelvirioImage)image).transp_pixmap_created || ((WelvirioImage)image).has_transparency ) && ((WelvirioImage)image).width != -1 && ((WelvirioImage)image).height != -1 && ( ( ( ((WelvirioImage)image).width - scaled_width ) >= 0? ( ((WelvirioImage)image).width - scaled_width ): -( ((WelvirioImage)image).width - scaled_width ) ) <= precise_size ) && ( ( ( ((WelvirioImage)image).height - scaled_height ) >= 0? ( ((WelvirioImage)image).height - scaled_height ): -( ((WelvirioImage)image).height - scaled_height ) ) <= precise_size ) )
  return;

 image_real = ((WelvirioImage)image).real_image;
 
 // Without a loaded real bitmap there is nothing to scale from, and the old pixmap is kept.
 if( ((WelvirioImage)image).open_failed || ((WelvirioImage)image_real).open_failed ||
    ((WelvirioImage)image_real).pixmap == null )
  return;
 
 if( ((WelvirioImage)image).pixmap != null )
 {
  ((WelvirioImage)image).suppress_abort = true;
  
  // The old pixmap is disposed only when it is not the shared real bitmap.
  if( !((WelvirioImage)image).pixmap.Equals( ((WelvirioImage)((WelvirioImage)image).real_image).pixmap ) )
   ((WelvirioImage)image).pixmap.Dispose();

  ((WelvirioImage)image).pixmap = null;
  ((WelvirioImage)image).suppress_abort = false;
 }

 // Scaling always starts from the real image's original bitmap, never from an earlier scaled copy.
 scaled_pixmap = WelvirioCS.ResizeImage( ((WelvirioImage)image_real).pixmap , scaled_width , scaled_height );
 
 // On success, the flags below force imDraw to redo transparency on the new bitmap.
 if( scaled_pixmap == null )
 {
  ((WelvirioImage)image).open_failed = true;
  return;
 }
 
 ((WelvirioImage)image).pixmap = scaled_pixmap;
 ((WelvirioImage)image).transp_pixmap_created = false;
 ((WelvirioImage)image).transparency_change = true;
 ((WelvirioImage)image).width = scaled_pixmap.Width;
 ((WelvirioImage)image).height = scaled_pixmap.Height;
}

[DebuggerHidden]
internal static int imDraw( WelvirioObject object_cs, WelvirioMessage msg )
{
 WelvirioScreen screen = (WelvirioScreen) ((WelvirioViewport)((WelvirioViewported)object_cs).viewport).screen;

 // A failed or unloaded image draws a box in its place unless disable_box is set, and the call
 // still returns 1.
 if( ((WelvirioImage)object_cs).open_failed || ((WelvirioImage)object_cs).pixmap == null )
 {
  if( !((WelvirioImage)object_cs).disable_box )
   WelvirioXDraw.obDrawBox( object_cs, true ); 
 }
 else
 {
  WelvirioObject image_obj;
  double x, y;
  int draw_x, draw_y;
  
  // Non-type-2 images check the shared real image for failure; type 2 images check themselves.
  if( ((WelvirioImage)object_cs).type != 2 )
   image_obj = ((WelvirioImage)object_cs).real_image;
  else
   image_obj = object_cs;
  
  if( ((WelvirioImage)image_obj).open_failed )
  {
   // The real image's failure is copied to the reference, so later draws go straight to the box
   // branch.
   if( image_obj == ((WelvirioImage)object_cs).real_image )
    ((WelvirioImage)object_cs).open_failed = true;
   // This is the only path that returns 0.
   return 0;
  }
  
  if( ((WelvirioImage)object_cs).supplied_offset )
  {
   // Adding 0.5 makes the truncation below round non-negative offsets to the nearest pixel.
   x = ((WelvirioImage)object_cs).supplied_offset_x + 0.5;
   y = ((WelvirioImage)object_cs).supplied_offset_y + 0.5;
  }
  else
  {
   x = ((WelvirioGDataPoint)((WelvirioImage)object_cs).point1_obj).xf_value.x;
   y = ((WelvirioGDataPoint)((WelvirioImage)object_cs).point1_obj).xf_value.y;
  }
  
  if( ((WelvirioImage)object_cs).type != 2 )
  {
   int anchoring , hanch, vanch;
   int width, height;
   
   anchoring = (int) ((WelvirioDDataPoint)((WelvirioImage)object_cs).anchoring_obj).xf_value;
   // The low nibble holds the horizontal anchor and the next nibble the vertical one. For example,
   // 0x21 gives hanch 1 and vanch 2.
   hanch = anchoring & 0xf;
   vanch = ( anchoring & 0xf0 ) >> 4;
   width = ((WelvirioImage)object_cs).width;
   height = ((WelvirioImage)object_cs).height;
   
   // Anchor 1 leaves x at the left edge, 2 puts x at the right edge, and any other value centers
   // the image. Width 41 shifts x by 20 because of integer division.
   switch( hanch )
   {
   case 1:
    break;
   case 2:
    x -= width;
    break;
   default:
    x -= (width / 2);
    break;
   }
   
   // The same scheme applies vertically: 1 leaves y at the top, 2 puts y at the bottom, and any
   // other value centers.
   switch( vanch )
   {
   case 1:
    break;
   case 2:
    y -= height;
    break;
   default:
    y -= (height / 2 );
    break;
   }
  }
  else
  {
   double clipped_x, clipped_y;
   clipped_x = ((WelvirioGDataPoint)((WelvirioImage)object_cs).point2_obj).xf_value.x;
   clipped_y = ((WelvirioGDataPoint)((WelvirioImage)object_cs).point2_obj).xf_value.y;

   // A scaled image's top-left corner is the smaller coordinate of its two points, so the corners
   // may be given in either order.
   x = x < clipped_x? x: clipped_x;
   y = y < clipped_y? y: clipped_y;
  }
  
  // Floor keeps negative positions correct: -2.3 becomes -3, where a plain cast would give -2.
  draw_x = (x >= 0)? (int)x: (int)Math.Floor( x );
  draw_y = (y >= 0)? (int)y: (int)Math.Floor( y );
  
  // The flag is cleared at the end of this block, so transparency is rebuilt once per change
  // rather than on every draw.
  if( ((WelvirioImage)object_cs).transparency_change )
  {
   if( ((WelvirioImage)object_cs).has_transparency )
   {
    int width, height;
    int rval_r, rval_g, rval_b; 
    double t;
    WelvirioPoint transp_color = ((WelvirioGDataPoint)((WelvirioImage)object_cs).transparent_color_obj).xf_value;

    width = ((WelvirioImage)object_cs).width;
    height = ((WelvirioImage)object_cs).height;

    t = transp_color.x * 255.0;
    // Components in 0..1 are scaled to 0..255, rounded half away from zero and clamped. For
    // example, 0.5 gives 127.5 and then 128, while 1.2 gives 306 and is clamped to 255.
    rval_r = t < 0 ? (int)(t - 0.5) : (int)(t + 0.5);
    if( rval_r < 0 )
     rval_r = 0 ;
    if( rval_r > 255 )
     rval_r = 255;
    
    t = transp_color.y * 255.0;
    rval_g = t < 0 ? (int)(t - 0.5) : (int)(t + 0.5);
    if( rval_g < 0 )
     rval_g = 0 ;
    if( rval_g > 255 )
     rval_g = 255;
    
    t = transp_color.z * 255.0;
    rval_b = t < 0 ? (int)(t - 0.5) : (int)(t + 0.5);
    
    if( rval_b < 0 )
     rval_b = 0 ;
    if( rval_b > 255 )
     rval_b = 255;

    // Transparency is applied to a fresh ARGB copy, so the shared real bitmap is never altered.
    Bitmap bitmap = new Bitmap( width, height, PixelFormat.Format32bppArgb );
    using( Graphics graph = Graphics.FromImage( bitmap ) )
    {
// Can't get different size image with the same graphics context.
     graph.DrawImage( ((WelvirioImage)object_cs).pixmap, 0, 0 );
    }
    ((WelvirioImage)object_cs).transp_pixmap_created = true;

    // Only pixels exactly matching this RGB value become transparent.
    bitmap.MakeTransparent( Color.FromArgb( rval_r, rval_g, rval_b ) );
// Dispose the previous pixmap, since we are about to replace it.
    if( !((WelvirioImage)object_cs).pixmap.Equals( ((WelvirioImage)((WelvirioImage)object_cs).real_image).pixmap ) )
    {
     ((WelvirioImage)object_cs).pixmap.Dispose();
    }
    ((WelvirioImage)object_cs).pixmap = bitmap;
   }
   else
    if( ((WelvirioImage)object_cs).transp_pixmap_created )
    {
     // When transparency is switched off, a type 1 image goes back to the shared real bitmap.
     if( ((WelvirioImage)object_cs).type == 1 )
      ((WelvirioImage)object_cs).pixmap = ((WelvirioImage)((WelvirioImage)object_cs).real_image).pixmap;
     else
      WelvirioGlobal.ErrorHandler( "Unexpected transparent scaled image.", 0 , null );
     ((WelvirioImage)object_cs).transp_pixmap_created = false;
    }
   ((WelvirioImage)object_cs).transparency_change = false;
  }
  
  // Stream types 0 and 1 draw to the screen's Graphics, and type 2 writes PostScript.
  switch( screen.stream_type )
  {
  case 0:
  case 1:
   // At full opacity the image is drawn unscaled with no attributes.
   if( screen.curr_alpha == 255 )
   {
    screen.drawable.DrawImageUnscaled( ((WelvirioImage)object_cs).pixmap, draw_x, draw_y );
   }
   else
   {
    // The attributes are rebuilt only when the alpha differs from this image's last draw.
    // color_matrix is a single static instance shared by all images, while each image keeps its
    // own ImageAttributes set from it.
    if( ((WelvirioImage)object_cs).last_alpha != screen.curr_alpha )
    {
     ((WelvirioImage)object_cs).last_alpha = screen.curr_alpha;
// ColorMatrix instructs DrawImage about pixel alpha
     if( color_matrix == null )
      color_matrix = new ColorMatrix();
     // Matrix33 scales pixel alpha, so curr_alpha 128 gives about 0.502.
     color_matrix.Matrix33 = screen.curr_alpha / 255.0f;;
     if( ((WelvirioImage)object_cs).image_attr == null )
      ((WelvirioImage)object_cs).image_attr = new ImageAttributes();
     ((WelvirioImage)object_cs).image_attr.SetColorMatrix( color_matrix );
    }
    // The source and destination rectangles are both the pixmap's own size, so only alpha is
    // changed.
    screen.drawable.DrawImage( ((WelvirioImage)object_cs).pixmap,
                  new System.Drawing.Rectangle( draw_x, draw_y, ((WelvirioImage)object_cs).width, ((WelvirioImage)object_cs).height ),
                  0, 0, ((WelvirioImage)object_cs).width, ((WelvirioImage)object_cs).height, GraphicsUnit.Pixel,
                  ((WelvirioImage)object_cs).image_attr );
   }
   break;
   
  case 2:
   // PostScript receives the unrounded position instead of draw_x and draw_y.
   WelvirioPostScript.PSDrawPixmap( ((WelvirioStaticDrawMessage)msg).psw, object_cs, null, 0, 0, x, y );
   break;

  default:
   WelvirioGlobal.ErrorHandler( "Invalid default case.", 0 , null );
   break;
  }
 }
 return 1;
}

/// <summary>
/// Converts the transparent color of the image to 0-255 components.
/// Returns false if no transparent color is set.
/// </summary>
/// <param name="image"></param>
/// <param name="rval_color"></param>
/// <returns></returns>
[DebuggerHidden]
internal static bool imGetTransparentColor( WelvirioObject image, WelvirioPoint rval_color )
{
 // The transparent color uses components in 0..1, and (-1, -1, -1) means none is set.
 WelvirioPoint transparent_color = ((WelvirioGDataPoint)((WelvirioImage)image).transparent_color_obj).xf_value;
 double t;

 // Any single component other than -1 counts as set. The results are rounded but not clamped, so
 // 0.25 gives 63.75 + 0.5 and then 64.
 if( transparent_color.x != -1 || transparent_color.y != -1 || transparent_color.z != -1 )
 {
  t = transparent_color.x * 255.0;
  rval_color.x = t < 0 ? (int)(t-0.5) : (int)(t+0.5);
  t = transparent_color.y * 255.0;
  rval_color.y = t < 0 ? (int)(t-0.5) : (int)(t+0.5);
  t = transparent_color.z * 255.0;
  rval_color.z = t < 0 ? (int)(t-0.5) : (int)(t+0.5);
 }
 else
  return false;
 // rval_color is filled in place, so the caller must pass an existing object.
 return true;
}

} // WelvirioXImage

} // MiveMex
