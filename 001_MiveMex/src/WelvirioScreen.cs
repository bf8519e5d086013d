/*
 * Keeps the hint values that are set, cloned and streamed for a drawing surface, and turns them
 * into live geometry, fonts and a screen transform as the messages arrive. SendMessage is the
 * entry point and routes each message to one routine: stream write, HI setup, DI setup, draw,
 * static draw, reset, change, or a plain walk of the saved parts. HI setup must come first. It
 * sets the effective anti-aliasing, opens the screen and picks a font table. DI setup then copies
 * the size and origin hints into width, height and origin, and scXfSetup rewrites the centre and
 * scales of screen_xform to match. Reset closes the screen and calls GOscReset, which returns the
 * live fields to their unset values while keeping the hints.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MiveMex
{
  /// <summary>
  /// Two groups of fields: the *_hint values and the other persisted attributes, which scReadWrite,
  /// the cloning constructor and SetSpecAttribute handle; and the live values, which the setup
  /// messages fill in and GOscReset clears.
  /// </summary>
  public class WelvirioScreen: WelvirioDrawable, WelvirioInterface
  {
    /// <summary>
    /// scXfSetup writes the centre into obj1 and the three scales into obj2 to obj4 of this
    /// transform, and scChange sets the viewport's attr_change flag whenever it changes.
    /// </summary>
    internal WelvirioObject screen_xform;    /* xform */
    /// <summary>
    /// When set, this screen is a subscreen: scHISetup falls back to the parent's font table,
    /// scTraverseTables skips a table shared with the parent, and scGetVisibility also checks the
    /// parent viewport's drawn object.
    /// </summary>
    internal WelvirioObject parent_screen;    /* parent screen object  */
    /// <summary>
    /// Never null after the public constructor, which makes a connection with a null name when none
    /// is passed; attribute ids 147 and 148 are forwarded to it in both directions.
    /// </summary>
    internal WelvirioObject connection;

    /**** Initialization-time attributes ****/
  internal WelvirioObject colortable_hint;
  /// <summary>
  /// The live table that scHISetup resolves, in order: the hint, the file, the parent's table, the
  /// default table, and finally an empty table for a top screen; scReset and GOscReset set it back
  /// to null.
  /// </summary>
  internal WelvirioObject fonttable;
  /// <summary>
  /// A user-set table, which is used before anything named by fonttable_file.
  /// </summary>
  internal WelvirioObject fonttable_hint;
  /// <summary>
  /// The name scFTLoad reads; together with load_path it is also the lookup key into the global
  /// ft_array cache.
  /// </summary>
  internal string fonttable_file;
  /// <summary>
  /// load_path and charset are copied from the input stream only when a fonttable_file was read, so
  /// that scFTLoadFile can open the file the same way the drawing was opened.
  /// </summary>
  internal string load_path;
  internal Encoding charset; 

  internal bool private_colormap_hint;
  internal bool double_buffering_hint;
  /// <summary>
  /// GOscReset sets this to true on every reset, whatever double_buffering_hint holds.
  /// </summary>
  internal bool double_buffering;
  internal bool no_geometry_hint;
  /// <summary>
  /// When set, scDISetup forces a geometry pass on the first DI setup only, and later passes do not
  /// copy the size and origin hints into the live fields.
  /// </summary>
  internal bool no_geometry;
  internal bool was_mapped;
  internal bool is_mapped;
  /// <summary>
  /// GOscReset sets this to false while WelvirioGlobal.display_setup is on, and to true otherwise.
  /// </summary>
  internal bool wait_for_exposure;

  internal bool push_in;
  internal bool ask_for_origin;

  internal bool was_resized;
  /// <summary>
  /// Used only when bit 0 of stretch is set: z then keeps scale 1 instead of the geometric mean of
  /// the x and y scales.
  /// </summary>
  internal bool no_scale_z;

  internal bool exact_color_hint;
  /// <summary>
  /// Defaults to true in GOscInit; streams older than format 33 have no byte for it and read it as
  /// true.
  /// </summary>
  internal bool precise_size;

  internal bool open_gl_hint;
  /// <summary>
  /// The effective value, fixed in scHISetup: the global anti_aliasing value when it is not -1,
  /// otherwise anti_aliasing_hint.
  /// </summary>
  internal byte anti_aliasing;
  internal byte anti_aliasing_hint;

  /// <summary>
  /// Chooses the branch in scXfSetup; 0 and any value not handled there take the span-based
  /// scaling. Streams older than format 70 turn any nonzero value into 2.
  /// </summary>
  internal byte screen_coord;
  /// <summary>
  /// scXfSetup tests only bit 0x01, which lets the x and y scales differ.
  /// </summary>
  internal byte stretch;
  /// <summary>
  /// World units that map to half of the inner pixel extent in the default scaling; both default to
  /// 1000, and streams older than format 46 force both to 1000.
  /// </summary>
  internal int coord_span_x;
  internal int coord_span_y;

  /// <summary>
  /// Live geometry, filled in by scDISetup from the hints or through SetSpecAttribute ids 206 and
  /// 207, and set to zero on a non-initial GOscReset.
  /// </summary>
  internal int width;
  internal int height;
  internal int x_orig;
  internal int y_orig;
  internal int thickness;

  /// <summary>
  /// Requested geometry, 100 by 100 at 0,0 by default; a size hint of 10 or less is passed through
  /// WelvirioXScreen.scAdjustedHint instead of being used as it stands.
  /// </summary>
  internal int width_hint;
  internal int height_hint;
  internal int x_orig_hint;
  internal int y_orig_hint;
  internal int thickness_hint;

  /// <summary>
  /// scNativeWidgetBG tests it; streams at format 18 or older do not store it, so it stays at its
  /// current value, which is 0 for a freshly built screen.
  /// </summary>
  internal byte widget_type;
  // This file's name for the inherited object class, and the screen's own first-DI-setup flag.
  byte obj_prec { get => obj_flags; set => obj_flags = value; }
  /// <summary>
  /// Set on the first scDISetup call and left set by GOscReset, so the first_time branch for
  /// no_geometry runs once for each object.
  /// </summary>
  internal bool was_DI_processed;
  // Widget types the native slider handler drives: the vertical ones (_R, _BR) count upwards, so their
  // position is flipped.
  internal const int WELVIRIO_SCROLLBAR = WelvirioObject.SW_H_SCROLLBAR, WELVIRIO_SCROLLBAR_R = WelvirioObject.SW_V_SCROLLBAR,
    WELVIRIO_SCROLLBAR_BR = WelvirioObject.SW_V_SLIDER, WELVIRIO_SCROLLBAR_BL = WelvirioObject.SW_H_SLIDER;
  /// <summary>
  /// Streams older than format 21 hold a boolean here, which is read as type 2 when true and type 0
  /// when false.
  /// </summary>
  internal byte top_shell_type;
  /// <summary>
  /// A data point whose data value holds the shadow thickness; the public constructor puts 2 in it,
  /// and scChange repaints the viewport when it changes.
  /// </summary>
  internal WelvirioObject shadow_thickness_obj;

  /// <summary>
  /// Persisted only for formats newer than 19.
  /// </summary>
  internal int grid_value;

  /***** Widget-specific attributes *****/
  internal Control shell;
  /// <summary>
  /// The native control. scXfSetup sizes the pan-bar screens through this field. parent_widget,
  /// when set, makes GOscReset keep the size and origin hints.
  /// </summary>
  internal Control widget;
  internal Control parent_widget;

  /// <summary>
  /// Set through WelvirioXScreen.scDrawableSet; during a static draw its transform and clip are
  /// changed and then put back.
  /// </summary>
  internal Graphics drawable; 
  internal Graphics real_drawable;
  internal Bitmap double_buffer_pixmap;
  /// <summary>
  /// Created in scHISetup and dropped in scReset.
  /// </summary>
  internal WelvirioCube expose_box;

  /***** Information used for correct traversal *****/
  internal int send_expose_count;

  /***** State *****/
  internal WelvirioObject ps_draw;   /* PS draw structure pointer */
  /// <summary>
  /// Another name for ps_draw, which holds the PostScript output only between the two phases of a
  /// static draw.
  /// </summary>
  internal WelvirioObject ps_output { get => ps_draw; set => ps_draw = value; }
  /// <summary>
  /// Holds the message's stream type while a static draw is in progress and is
  /// WelvirioStreamType.NULL otherwise.
  /// </summary>
  internal int stream_type;


  /***** Internal attributes *****/
  internal Pen curr_pen = new Pen(Color.Black, 1.0f);
  internal Brush curr_brush = new SolidBrush(Color.Black);

  /// <summary>
  /// GOscReset sets this to Color.Empty and raises both color_change flags, so the first color used
  /// after a reset is always applied.
  /// </summary>
  internal Color curr_color = Color.Black;
  internal byte curr_alpha = 255;
  internal WelvirioObject current_real_font;
  internal string screen_name;
  /// <summary>
  /// curr_thickness and curr_line_type are set to -1 on reset so that no real value can match the
  /// cache.
  /// </summary>
  internal int curr_thickness;
  internal int curr_line_type;
  /// <summary>
  /// The drawable's clip, saved when the static draw is set up and put back, then cleared, when it
  /// is torn down.
  /// </summary>
  internal Region saved_static_clip;
  /// <summary>
  /// path and saved_clip are disposed and set to null in scReset.
  /// </summary>
  internal GraphicsPath path;
  internal Region saved_clip; 

  /***** Control vars *****/
  internal bool region_created;
  internal bool some_exposes_to_draw;
  internal bool double_buffer_empty;
  /// <summary>
  /// Set in scHISetup when WelvirioXScreen.scOpen fails; scDISetup then does nothing, and scReset
  /// skips scClose.
  /// </summary>
  internal bool open_failed;
  internal bool was_mapped_once;
  internal bool visible;
  internal bool was_visible_once;
  internal bool got_first_exposure;
  internal bool got_first_resize;
  internal bool is_clipped;

  /* Flags used to cache GC settings  */
  internal bool line_attributes_change;
  internal bool valid_drawable;
  internal bool force_redraw;
  internal bool free_drawable;
  internal bool free_real_drawable;
  internal bool color_change_line;
  internal bool color_change_fill;
  internal bool line_type_change;
  internal bool supress_brush_set;

  /// <summary>
  /// curr_anti_aliasing_set is cleared on every reset, so the next draw sets anti-aliasing again.
  /// </summary>
  internal bool curr_anti_aliasing;
  internal bool curr_anti_aliasing_set;


   /************* Constructors *************/

 public WelvirioScreen(WelvirioObject colortable_p, WelvirioObject fonttable_p, WelvirioObject connection_p, WelvirioObject xform_p)
    {
      // object_code and obj_prec are set before obCreate and GOscInit run, and GOscInit fills the
      // hint defaults that the arguments below may then override.
      object_code = 11;
      obj_prec = 3;

     obCreate();
     GOscInit();

     colortable_hint = colortable_p;
     fonttable_hint = fonttable_p;

     // A null connection is replaced by a new one, so every later call through connection in this
     // class has an object to call.
     if(connection_p != null) 
            connection = connection_p;
     else connection = new WelvirioConnection((string)null);

     // The default transform is a scale-translate xform with null parts; scXfSetup fills its
     // centre and scales later.
     if(xform_p != null) 
            screen_xform = xform_p;
     else screen_xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.SCALE_TRANSLATE_XYZ_XF, null, null);

     // Default shadow thickness of 2, stored in the data value of a new data point.
     shadow_thickness_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
     ((WelvirioDDataValue)((WelvirioDataPoint)shadow_thickness_obj).data_obj).value = 2;
   }

 /// <summary>
 /// Cloning copies only the persisted hints and clones the parts they refer to through msg. The
 /// size and origin hints are not copied and so keep their GOscInit defaults, and no live state is
 /// taken over.
 /// </summary>
 WelvirioScreen(WelvirioObject orig_obj, WelvirioMessage msg)
   { 
     object_code = 11;
     obj_prec = 3; 
     GOscInit();

     WelvirioScreen screen_orig = (WelvirioScreen) orig_obj;

     private_colormap_hint  =  screen_orig.private_colormap_hint;
     double_buffering_hint  =  screen_orig.double_buffering_hint;
     no_geometry_hint       =  screen_orig.no_geometry_hint;
     no_scale_z             =  screen_orig.no_scale_z;
     screen_coord           =  screen_orig.screen_coord;
     stretch                =  screen_orig.stretch;
     push_in                =  screen_orig.push_in;
     precise_size           =  screen_orig.precise_size;
     top_shell_type         =  screen_orig.top_shell_type;
     ask_for_origin         =  screen_orig.ask_for_origin;
     coord_span_x           =  screen_orig.coord_span_x;
     coord_span_y           =  screen_orig.coord_span_y;

     connection =  screen_orig.connection == null ? null : screen_orig.connection.obClone(msg);

     widget_type            =  screen_orig.widget_type;
     exact_color_hint       =  screen_orig.exact_color_hint;
     grid_value             =  screen_orig.grid_value;
     open_gl_hint           =  screen_orig.open_gl_hint;
     anti_aliasing_hint     =  screen_orig.anti_aliasing_hint;

     shadow_thickness_obj = screen_orig.shadow_thickness_obj == null ? null : screen_orig.shadow_thickness_obj.obClone(msg);

     // The transform is cloned with visit_type set to 2, and the caller's value is put back
     // afterwards, so the other parts are cloned in the caller's mode.
     int old_visit_type = ((WelvirioCloneMessage)msg).visit_type;
     ((WelvirioCloneMessage)msg).visit_type = 2;
     screen_xform = screen_orig.screen_xform == null ? null : screen_orig.screen_xform.obClone(msg);
     ((WelvirioCloneMessage)msg).visit_type = old_visit_type;

     colortable_hint = screen_orig.colortable_hint == null ? null : screen_orig.colortable_hint.obClone(msg);
     fonttable_hint =  screen_orig.fonttable_hint == null ? null : screen_orig.fonttable_hint.obClone(msg);
     fonttable_file  =  screen_orig.fonttable_file;
     load_path       =  screen_orig.load_path;
     charset         =  screen_orig.charset;
  }

  /// <summary>
  /// Builds the copy through the cloning constructor above.
  /// </summary>
  public WelvirioObject Clone(WelvirioMessage msg)
  { 
    return new WelvirioScreen(this, msg);
  }

 /* Screen R/W */
 internal WelvirioScreen(WelvirioMessage msg)
   {     
     object_code = 11;
     obj_prec = 3; 
     GOscInit();

     // GOscInit runs first, so any field that an older stream format lacks keeps its default.
     scReadWrite(msg);
   }

    /// <summary>
    /// One routine serves both write and read. Each field is written or read according to
    /// stream.msg_type, so the order of fields must stay the same in both directions, and any new
    /// field must be added at the end under a version check. The format_version checks apply only
    /// to reads and supply defaults for fields that older formats do not have.
    /// </summary>
    int scReadWrite(WelvirioMessage msg)
    {
     WelvirioStream stream = ((WelvirioSLMessage)msg).s_stream;

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(private_colormap_hint ? (byte) 1 : (byte) 0);
     else   private_colormap_hint = stream.ReadByte() == 0 ? false : true;

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(double_buffering_hint ? (byte) 1 : (byte) 0);
     else   double_buffering_hint = stream.ReadByte() == 0 ? false : true;

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(no_scale_z ? (byte) 1 : (byte) 0);
     else   no_scale_z = stream.ReadByte() == 0 ? false : true;

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(screen_coord);
     else   screen_coord = stream.ReadByte();

     // For example, a format-60 stream that stores screen_coord 1 is read as 2, while a stored 0
     // stays 0.
     if(msg.msg_type == (int) WelvirioMessageType.READ_MSG &&
        ((WelvirioSLMessage)msg).format_version < 70 &&
        screen_coord != 0) 
            screen_coord = 2;


     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(stretch);
     else   stretch = stream.ReadByte();

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(push_in ? (byte) 1 : (byte) 0);
     else   push_in = stream.ReadByte() == 0 ? false : true;

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(ask_for_origin ? (byte) 1 : (byte) 0);
     else   ask_for_origin = stream.ReadByte() == 0 ? false : true;

     /* Read/write top_shell_type */ 

     if(msg.msg_type == (int) WelvirioMessageType.READ_MSG &&  
        ((WelvirioSLMessage)msg).format_version < 21)  
      {
       // In formats before 21 the top-shell flag is a boolean, which is mapped to type 2 or type 0
       // below.
       bool is_top_shell = false;

       if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
              stream.WriteByte(is_top_shell ? (byte) 1 : (byte) 0);
       else   is_top_shell = stream.ReadByte() == 0 ? false : true;

       if(is_top_shell)
              top_shell_type = 2;
       else  top_shell_type = 0;
      }  
     else if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(top_shell_type);
     else   top_shell_type = stream.ReadByte();

     /* Read/write coord span  */
     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteInt(coord_span_x);
     else   coord_span_x = stream.ReadInt();

     // Formats 43 to 45 do store span_y, so it is read to keep the stream aligned, but, as with
     // every format before 46, both spans are then forced to 1000.
     if(msg.msg_type == (int) WelvirioMessageType.READ_MSG &&
        ((WelvirioSLMessage)msg).format_version < 46) /* No "span_y" */
      {
       if(((WelvirioSLMessage)msg).format_version >= 43) 
         { /* Inserted in version 43 */ 
          if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
               stream.WriteInt(coord_span_y);
          else   coord_span_y = stream.ReadInt();
         }
       coord_span_x = 1000;
       coord_span_y = 1000;
      }
     else if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteInt(coord_span_y);
     else   coord_span_y = stream.ReadInt();

     /* r/w connection and xform */

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteObject(connection);
     else   connection = stream.ReadObject();

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteObject(screen_xform); 
     else   screen_xform = stream.ReadObject();

     /* r/w tables */

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteObject(colortable_hint);
     else   colortable_hint = stream.ReadObject();

     if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteObject(fonttable_hint);
     else   fonttable_hint = stream.ReadObject();

     // Formats before 73 have no file name, so fonttable_file is set to null and nothing is
     // consumed from the stream.
     if(msg.msg_type == (int) WelvirioMessageType.READ_MSG &&
        ((WelvirioSLMessage)msg).format_version < 73) /* No "fonttable_file"  */
       {
        fonttable_file = null;
       }
     else if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteString(fonttable_file, null); 
     else   fonttable_file = stream.ReadString(null); 

     // Records where this drawing came from, so that a relative fonttable_file can later be
     // resolved the same way.
     if(msg.msg_type == (int) WelvirioMessageType.READ_MSG &&
        fonttable_file != null) /* Cache load_path and charset of this stream */
       {
        load_path = stream.path;
        charset = stream.charset;
       }

     // Formats 18 and older have no bytes for no_geometry_hint and widget_type; writes always
     // include them.
     if(msg.msg_type != (int) WelvirioMessageType.READ_MSG ||
        ((WelvirioSLMessage)msg).format_version > 18) /* Not in pre-release 10 */
       { 
          if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(no_geometry_hint ? (byte) 1 : (byte) 0); 
          else no_geometry_hint = stream.ReadByte() == 0 ? false : true;

          if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(widget_type);
          else widget_type = stream.ReadByte();
       }        

      /* Rubber band stuff */
      if(msg.msg_type == (int) WelvirioMessageType.READ_MSG &&
        ((WelvirioSLMessage)msg).format_version < 42)  /* Inserted after 42 */
          {
           // Formats before 42 store the shadow as an int thickness and a byte type, which are
           // turned into a data point. Format 18 or older assumes thickness 2 and type 0. Before
           // format 40 a widget_type of 0 gives thickness 0. Otherwise type 1 negates the
           // thickness, so 3 with type 1 becomes -3.
           byte shadow_type = 0;
           int shadow_thickness = 0;

           if(((WelvirioSLMessage)msg).format_version <= 18)
              {
               shadow_thickness = 2;
               shadow_type = 0;
              }
           else
              {
               if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
                      stream.WriteInt(shadow_thickness);
               else   shadow_thickness = stream.ReadInt();

               if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
                      stream.WriteByte(shadow_type); 
               else   shadow_type = stream.ReadByte();
              }

           if(((WelvirioSLMessage)msg).format_version < 40 && 
              widget_type == 0) shadow_thickness = 0;
           else if(shadow_type == 1) shadow_thickness *= -1;

           shadow_thickness_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
           ((WelvirioDDataValue)((WelvirioDataPoint)shadow_thickness_obj).data_obj).value = shadow_thickness;
          }
        else 
          {
           if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
                  stream.WriteObject(shadow_thickness_obj);  
           else   shadow_thickness_obj = stream.ReadObject();
          }


      // Formats 19 and older lack exact_color_hint and grid_value, which keep their current
      // values.
      if(msg.msg_type != (int) WelvirioMessageType.READ_MSG ||
        ((WelvirioSLMessage)msg).format_version > 19)  // not in pre-Release 6
       {
        if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
               stream.WriteByte(exact_color_hint ? (byte) 1 : (byte) 0); 
        else   exact_color_hint = stream.ReadByte() == 0 ? false : true;

          if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteInt(grid_value);  
          else grid_value = stream.ReadInt();
       }

     // Formats before 33 have no precise_size byte and read it as true.
     if(msg.msg_type == (int) WelvirioMessageType.READ_MSG &&
        ((WelvirioSLMessage)msg).format_version < 33)  // Not In 3.28, 4.6 MS
        precise_size = true; 
     else if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
            stream.WriteByte(precise_size ? (byte) 1 : (byte) 0); 
     else   precise_size = stream.ReadByte() == 0 ? false : true;

     // Formats before 63 read open_gl_hint as false and anti_aliasing_hint as 1.
     if(msg.msg_type == (int) WelvirioMessageType.READ_MSG && 
        ((WelvirioSLMessage)msg).format_version < 63) /* no open_gl: pre-5.4.1 */
      {
       open_gl_hint = false;
       anti_aliasing_hint = 1;
      }
     else 
      {
       if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
              stream.WriteByte(open_gl_hint ? (byte) 1 : (byte) 0); 
       else   open_gl_hint = stream.ReadByte() == 0 ? false : true;

       if(stream.msg_type == (int) WelvirioMessageType.WRITE_MSG)
              stream.WriteByte(anti_aliasing_hint);
       else   anti_aliasing_hint = stream.ReadByte();
      }

     return 0;
   }

    /// <summary>
    /// Sends msg to the live font table, except when this is a subscreen with no table hint whose
    /// table is the parent's: a shared table is then reached only through the parent. Both
    /// scHISetup and scReset call it before fonttable is cleared.
    /// </summary>
    int scTraverseTables(WelvirioMessage msg)
   {
     WelvirioObject original = parent_screen;  
     
     if(fonttable_hint != null || original == null || 
        /* Subscreen: traverse table if it is not the same as the parent's */
        fonttable != ((WelvirioScreen)original).fonttable)
       fonttable.obSendMessage(msg);

     return 0;
   }

    /// <summary>
    /// Sends msg to each saved part in the same set that scReadWrite streams: connection, transform
    /// and shadow always, and the two table hints only when they are set.
    /// </summary>
    int scTraverseSaved(WelvirioMessage msg)
   {
     connection.obSendMessage(msg);
     screen_xform.obSendMessage(msg);
     shadow_thickness_obj.obSendMessage(msg);

     if(colortable_hint != null)
       colortable_hint.obSendMessage(msg);

     if(fonttable_hint != null)
       fonttable_hint.obSendMessage(msg);

     return 0;
   }

    /// <summary>
    /// Order matters here: anti-aliasing and the expose box come first, then the parts, then
    /// scOpen, and only then the font table choice, so that any fallback to the parent's table
    /// reads a parent that has already been set up.
    /// </summary>
    int scHISetup(WelvirioMessage msg)
   {
     WelvirioObject original = parent_screen;

     // -1 in the global value means there is no override, so the screen's own hint is used.
     if(((WelvirioDDataValue)WelvirioGlobal.anti_aliasing).value == -1)
              anti_aliasing = anti_aliasing_hint; 
     else anti_aliasing = (byte) ((WelvirioDDataValue)WelvirioGlobal.anti_aliasing).value;

     expose_box = new WelvirioCube();

     /* Traverse all screen's components from here on. */
     screen_xform.obSendMessage(msg);
     shadow_thickness_obj.obSendMessage(msg);
     connection.obSendMessage(msg);

     // The result is kept so that DI setup and reset can skip a screen that never opened.
     open_failed = ! WelvirioXScreen.scOpen(this);

     /* Load fonttable, if set by user, or load it from file.
      */
     if(fonttable_hint != null)
            fonttable = fonttable_hint;
     else   fonttable = scFTLoad();

     // With no table from the hint or the file, a subscreen shares its parent's table; a top
     // screen takes the default table, or a new empty one if there is no default.
     if(fonttable == null)
      {
       if(original == null)
        { /* No fonttable was loaded from file: use default font table, 
           * or create an empty one.
           */
         fonttable = WelvirioFontTable.ftGetDefaultFontTable();
         if(fonttable == null) fonttable = new WelvirioFontTable(0, 0, null);
        }
       else
            fonttable = ((WelvirioScreen)original).fonttable;
      }

     scTraverseTables(msg);
    
     return 0;
   }

    int scDISetup(WelvirioMessage msg)
   {
     // A screen whose open failed in HI setup gets no DI processing at all, not even of its parts.
     if(open_failed) return 0;

     connection.obSendMessage(msg);
     screen_xform.obSendMessage(msg);
     shadow_thickness_obj.obSendMessage(msg);
     scTraverseTables(msg);

     // Records whether this is the first DI pass for this object; was_DI_processed stays set for
     // good after that.
     bool first_time;
     if(!was_DI_processed)
       {
        first_time = true;
        was_DI_processed = true;
       }
     else first_time = false;
    
     // In display-setup mode the hints are applied at once, without a resize or a visibility
     // check. For example, width_hint 200 gives width 200, while width_hint 8 gives
     // scAdjustedHint(this, 8).
     if(WelvirioGlobal.display_setup)  
       { 
        /* Called when creating a widget inside of another widget, or when 
         * a subscreen is created as a sub-drawing.
         * Need to geometry manage this.
         */ 
        width = width_hint > 10 ? width_hint : 
                     WelvirioXScreen.scAdjustedHint(this, width_hint);
        height = height_hint > 10 ? height_hint : 
                     WelvirioXScreen.scAdjustedHint(this, height_hint);
        thickness = thickness_hint;
        was_resized = true;
        scXfSetup(); /* Set up center and scales to reflect new size */ 

        x_orig = x_orig_hint;
        y_orig = y_orig_hint; 
        return 0;
       } // display_setup

     // Geometry is redone on the first pass when no_geometry is set, or when any live value
     // differs from its effective hint; the size comparison uses the same rule of more than 10
     // pixels or an adjusted hint.
     bool do_geometry;
     if(no_geometry && first_time)
       {
        do_geometry = true; /* Only for the first time this is called */
       }
     else if(x_orig        != x_orig_hint  ||
             y_orig        != y_orig_hint  ||
             width         != (width_hint > 10 ? width_hint :
                          WelvirioXScreen.scAdjustedHint(this, width_hint)) ||
             height        != (height_hint > 10 ? height_hint : 
                       WelvirioXScreen.scAdjustedHint(this, height_hint)) ||
             thickness     != thickness_hint)
       {
        do_geometry = true;
       } // geometry values were changed 
    
     else do_geometry = false;
    
     // Nothing changed, so there is no resize and the transform is left as it is.
     if(!do_geometry) return 0;

     // The resize comes first; the live fields are updated only while the screen is not visible,
     // and then only when no_geometry is clear.
     WelvirioXScreen.scResize(this); 
    
     if(!visible)
      {
       thickness = thickness_hint;

       if(!no_geometry)
        {
         width = width_hint > 10 ? width_hint : 
                      WelvirioXScreen.scAdjustedHint(this, width_hint);
         height = height_hint > 10 ? height_hint : 
                     WelvirioXScreen.scAdjustedHint(this, height_hint);
         x_orig = x_orig_hint;
         y_orig = y_orig_hint;
         scXfSetup();
        }

       // An existing back buffer is set up again for the new size.
       if(double_buffer_pixmap != null)
            WelvirioXScreen.scSetDoubleBuffer(this);
      }
     return 0;
   }

    /// <summary>
    /// During display setup nothing is mapped; otherwise the result of scGetVisibility maps or
    /// unmaps the native window.
    /// </summary>
    int scDraw(WelvirioMessage msg)
   {  
     if(WelvirioGlobal.display_setup)
            return 0;

     if(scGetVisibility())
          WelvirioXScreen.scMap(this);
     else WelvirioXScreen.scUnmap(this);

     return 0;
   }

   /* Compute visibility: check the viewport, the parent screen's viewport
    * and all objects in between.
    */

    internal bool scGetVisibility()
   {WelvirioObject viewport, parent_vp, parent_vp_group;

     // The viewport's own flag is checked first, then the drawn object of the parent screen's
     // viewport, then every ancestor between the two.
     viewport = this.viewport;

     if(!viewport.is_visible) return false;

     if((parent_vp = parent_screen) != null)
      {parent_vp_group = ((WelvirioViewport)((WelvirioViewported)parent_vp).viewport).drawn_obj;
       if(!parent_vp_group.is_visible) return false;
      }
     else parent_vp_group = null;

     // A viewport that sits directly in the parent's drawn object, or at the top when there is no
     // parent, needs no further walk.
     if(viewport.parent == parent_vp_group) return true;

     return scGetParentVisibility(viewport, parent_vp_group);
  }

  /// <summary>
  /// Walks up from the viewport through WelvirioHUtil.obGetParent and returns false at the first
  /// invisible object it steps to. The walk stops after the step that reaches parent_vp_group, so
  /// that group is also checked.
  /// </summary>
  internal static bool scGetParentVisibility(WelvirioObject viewport, WelvirioObject parent_vp_group)
 { WelvirioObject step_obj = viewport;

   while(step_obj != null && step_obj != parent_vp_group)
    {step_obj = WelvirioHUtil.obGetParent(step_obj);
     if(!step_obj.is_visible) return false;
    }

   return true;
 }

 /// <summary>
 /// Two phases chosen by static_draw_start. When it is false, the setup branch runs: it draws the
 /// screen, records the stream type, and prepares PostScript page mapping or the Graphics transform
 /// and clip. When it is true, the teardown branch undoes exactly what the setup did. Both phases
 /// reset the cached drawing state.
 /// </summary>
 int scStaticDraw(WelvirioMessage msg)
 {WelvirioObject viewport;
  WelvirioMessage temp_obj;
  WelvirioPoint fill_color_c = null, edge_color_c = null;
  int   border_width;
  int   width, height;

  viewport = this.viewport; 

  border_width = WelvirioXDraw.vpGetBorderWidth(viewport);

  // The screen first draws itself through a DRAW_MSG, so it is mapped or unmapped before its area
  // is prepared.
  if(!((WelvirioStaticDrawMessage) msg).static_draw_start)
   {temp_obj = WelvirioUtil.NewMessage((int) WelvirioMessageType.DRAW_MSG);
    obSendMessage(temp_obj);
    WelvirioUtil.FreeCacheObject(temp_obj, (int) WelvirioObjectType.MESSAGE);

    
    stream_type = ((WelvirioBaseDrawMessage) msg).stream_type;

    /* Resetting the current state that cached GC settings are relative to. 
     */
    WelvirioXScreen.scInvalidateCurr(this);  

    width = this.width; 
    height = this.height;

    // stream_type has to be set before this point, because scInvalidateCurr and later draws rely
    // on it.
    switch(((WelvirioBaseDrawMessage)msg).stream_type)
      {
       case (int) WelvirioStreamType.PS_STREAM :
        ps_draw = ((WelvirioStaticDrawMessage) msg).ps_stream;

        // The fill and edge colours are written into cached point objects, which go back to the
        // cache once the page mapping is done.
        fill_color_c = (WelvirioPoint) WelvirioUtil.GetCacheObject((int) WelvirioObjectType.POINT);
        WelvirioXScreen.scFillColorPoint(this, ((WelvirioViewport)viewport).fill_color_obj, 1.0, viewport, fill_color_c);

        edge_color_c = (WelvirioPoint) WelvirioUtil.GetCacheObject((int) WelvirioObjectType.POINT);
        WelvirioXScreen.FillColorPoint(((WelvirioViewport)viewport).edge_color_obj, 1.0, ((WelvirioDrawable)viewport).owner, edge_color_c);

        // print_flag 0 maps this screen as the primary window onto a page of 612 by 792 points (US
        // letter), inside the box from GetPrintInfo; otherwise it is mapped as a secondary window
        // at x_orig and y_orig.
        if(((WelvirioBaseDrawMessage)msg).print_flag == 0)
         {
          WelvirioCube box = null;

          int x = 612, y = 792; /* US letter */

          box = (WelvirioCube) WelvirioUtil.GetCacheObject((int) WelvirioObjectType.CUBE);
          WelvirioUtil.GetPrintInfo(box);

          WelvirioPostScript.PSMapPrimaryWindowToPage(ps_draw, width, height, border_width, fill_color_c, edge_color_c, x, y, box.p1.x, box.p1.y, box.p2.x, box.p2.y);

          if(box != null)
           {
            WelvirioUtil.FreeCacheObject(box, (int) WelvirioObjectType.CUBE);
            box = null;
           }
         }
        else
            WelvirioPostScript.PSMapSecondaryWindow(ps_draw, x_orig, 
                 y_orig,
                 width, height, border_width,
                 fill_color_c, edge_color_c);

        if(fill_color_c != null)
         {
          WelvirioUtil.FreeCacheObject(fill_color_c, (int) WelvirioObjectType.POINT);
          fill_color_c = null;
         }

       if(edge_color_c != null)
         {
          WelvirioUtil.FreeCacheObject(edge_color_c, (int) WelvirioObjectType.POINT);
          edge_color_c = null;
         }

        break; /* PS_STREAM */

       case (int) WelvirioStreamType.X_STREAM :

        // The clip is saved before any translation or intersection, so that teardown can put it
        // back exactly.
        WelvirioXScreen.scDrawableSet(this, ((WelvirioStaticDrawMessage)msg).drawable, false);
        saved_static_clip = drawable.Clip;
       
  /* If mapping inside this viewport, a transformation was not saved but stack *
   * was not disturbed: temporarily translate: for mapping in the secondary *
   * window, a transformation was saved (translate, then zoom for current *
   * viewing area) and then re-created on the stack via scXfPush()    */

        if(((WelvirioBaseDrawMessage)msg).print_flag == 0)
          {
           // The teardown reverses this exactly: a start shift of (-x, -y) from the message is
           // undone by (+x, +y), and a start shift by the screen origin is undone by its negation.
           drawable.TranslateTransform((float) -((WelvirioStaticDrawMessage)msg).x_orig,
                    (float) -((WelvirioStaticDrawMessage)msg).y_orig);
          }
        else 
             drawable.TranslateTransform(x_orig, 
                  y_orig); 


  /* Draw viewport: needed to set clip */
        if(((WelvirioViewport)viewport).pan != 0)
              WelvirioXDraw.vpDraw(viewport, msg);

        /* expose to the whole drawing area */
        if(((WelvirioBaseDrawMessage)msg).print_flag == 0)
         {
          // For a primary window the clip is narrowed to the message's own rectangle; otherwise it
          // covers the whole screen, 0,0 by width and height.
          int x = ((WelvirioStaticDrawMessage)msg).x_orig;
          int y = ((WelvirioStaticDrawMessage)msg).y_orig;

          width = ((WelvirioStaticDrawMessage)msg).width;
          height = ((WelvirioStaticDrawMessage)msg).height;

          drawable.IntersectClip(new System.Drawing.Rectangle(x, y, width, height));
         }
        else 
         {
          drawable.IntersectClip(new System.Drawing.Rectangle(0, 0, width, height));
         }

        break; /* X_STREAM */


        default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
      }

    return 0;
   } /* End of static draw start */


  // Teardown branch. It assumes the setup branch ran earlier with the same stream type and
  // print_flag.
  switch(((WelvirioBaseDrawMessage)msg).stream_type)
   {
    case (int) WelvirioStreamType.PS_STREAM  : 
     if(((WelvirioBaseDrawMessage)msg).print_flag == 0)
          WelvirioPostScript.PSUnmapPrimaryWindow(ps_draw);
     else WelvirioPostScript.PSUnmapSecondaryWindow(ps_draw);

     ps_draw = null;
     break;

    case (int) WelvirioStreamType.X_STREAM :

     if(((WelvirioBaseDrawMessage)msg).print_flag == 0)
            drawable.TranslateTransform(((WelvirioStaticDrawMessage)msg).x_orig, 
                  ((WelvirioStaticDrawMessage)msg).y_orig); 
     else 
            drawable.TranslateTransform(-x_orig, -y_orig); 

     // The clip saved at setup replaces the current one, and the reference is then dropped.
     drawable.SetClip(saved_static_clip, CombineMode.Replace);
     saved_static_clip = null;

     WelvirioXScreen.scDrawableSet(this, null, false);
     break;

   default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
   }

  // Returning to NULL marks the end of the static draw for anything that reads stream_type.
  stream_type = (int) WelvirioStreamType.NULL;

  /* Resetting the current state that cached GC settings are relative to. */
  WelvirioXScreen.scInvalidateCurr(this);  

  return 0;
 }

    /// <summary>
    /// Tables are walked before fonttable is cleared, and the native screen is closed before its
    /// parts are reset; GOscReset(false) comes last and clears the live state, including widget,
    /// drawable and geometry.
    /// </summary>
    int scReset(WelvirioMessage msg)
   {
     expose_box = null;

     /* Close if this screen's top table,  whether loaded or not  */
     scTraverseTables(msg);

     if(!open_failed)
       WelvirioXScreen.scClose(this);

     connection.obSendMessage(msg);
     screen_xform.obSendMessage(msg);
     shadow_thickness_obj.obSendMessage(msg);

     fonttable = null;
     WelvirioXDraw.DestroyRegion(this);

     /* These are cached only on screens -- no other types of drawables 
      * have these in their traversal structure. 
      */ 

     if(path != null)
      {path.Reset();
       path.Dispose();
       path = null;
      }

     if(saved_clip != null)
      {saved_clip.Dispose(); saved_clip = null; }

     GOscReset(false);
	 
     return 0;
   } 

    /// <summary>
    /// Lays out the pan bars, then computes a centre and scales from screen_coord and writes them
    /// into screen_xform. It also updates the viewport's xy_ratio and runs DI setup on the
    /// transform. Note that it uses the width and height of viewport.screen, less a scrollbar where
    /// one is present.
    /// </summary>
    internal void scXfSetup()
   {
     WelvirioObject xform, shift;
     double center_x, center_y, center_z;
     double x_scale, y_scale, z_scale;
     Control w;
     int x, y, v_bar_width, h_bar_width;
     int patch_x, patch_y;

     WelvirioViewport viewport = (WelvirioViewport) this.viewport; 

     /* Set up pan widgets */
     if(viewport.pan != 0)
      {
       patch_x = 0;
       patch_y = 0;

       // Bit 0x1 puts a bar along the bottom, and bit 0x2 a bar down the right side; each is
       // shortened by the other's thickness and kept at least 3 pixels. For example, at 300 by 200
       // with a scrollbar of 16 and pan 3: the bottom bar is 284 by 16 at (0,184), the side bar is
       // 16 by 184 at (284,0), and the corner patch is 16 by 16 at (284,184).
       if((viewport.pan & 0x1) != 0)
        {
         w = ((WelvirioScreen)((WelvirioViewport)viewport.pan_x_obj).screen).widget;

         x = 0;
         y = height - (int) ((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value;

         v_bar_width = width;
         if((viewport.pan & 0x2) != 0)
                  v_bar_width -= (int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value;
         h_bar_width = (int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value;

         v_bar_width = v_bar_width > 3 ? v_bar_width : 3;    
         h_bar_width = h_bar_width > 3 ? h_bar_width : 3;

         w.SetBounds(x, y, v_bar_width, h_bar_width);
         patch_x = x + v_bar_width;
        }

       if((viewport.pan & 0x2) != 0)
        {
         w = ((WelvirioScreen)((WelvirioViewport)viewport.pan_y_obj).screen).widget;

         x = width - (int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value;
         y = 0;

         v_bar_width = (int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value;
         h_bar_width = height;
         if((viewport.pan & 0x1) != 0)
                 h_bar_width -= (int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value;
         v_bar_width = v_bar_width > 3 ? v_bar_width : 3;    
         h_bar_width = h_bar_width > 3 ? h_bar_width : 3;

         w.SetBounds(x, y, v_bar_width, h_bar_width);
         patch_y = y + h_bar_width;
        }

       if((viewport.pan & 0x3) == 0x3)
        {
         w = ((WelvirioScreen)((WelvirioViewport)viewport.patch).screen).widget;

         x = (int) ((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value;
         y = (int) ((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value;

         w.SetBounds(patch_x, patch_y, x, y);
        }
      }
    
     bool push_in_op;

     /* Compute scale */
     switch(screen_coord)
      {
       // Unit scale centred on 0.5 with no sign flip; case 2 is the same except that push_in_op
       // negates the y and z scales.
       case 1 :
        center_x = 0.5;
        center_y = 0.5;
        center_z = 0;
        x_scale = 1;
        y_scale = 1;
        z_scale = 1;

        push_in_op = false; 
        break; 

       case 2 :
         center_x = 0.5;
         center_y = 0.5;
         center_z = 0;
         x_scale = 1;
         y_scale = 1;
         z_scale = 1;

         push_in_op = true;
         break;

       case 3 :
        {
         int width0;
         int height0;
         int thickness;

         // Case 3 centres on the inner pixel area, inside the thickness, at scale 1, with the sign
         // flip.
         width0 = (viewport.pan & 0x2) != 0 ? 
                   ((WelvirioScreen)viewport.screen).width - (int) ((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
                   ((WelvirioScreen)viewport.screen).width;
         width0 = width0 > 2 ? width0 : 2;

         height0 = (viewport.pan & 0x1) != 0 ? 
                   ((WelvirioScreen)viewport.screen).height - (int) ((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
                   ((WelvirioScreen)viewport.screen).height;
         height0 = height0 > 2 ? height0 : 2;

         thickness = thickness_hint;

         /* If width/height of current widget is odd, the center of the inner area
          * will be 0.5 from the actual center, because the current widget shadow
          * will be wider on one side than on the other.
          * This effect is taken into account, and corrected here.
          */
         center_x = thickness + ((width0 - 2 * thickness - 1) / 2.0) + 0.5;
         // Worked case: width0 301 with thickness 0 gives center_x = 0 + 150 + 0.5 = 150.5, and
         // width0 300 gives 149.5 + 0.5 = 150.
         center_y = thickness + ((height0 - 2 * thickness - 1) / 2.0) + 0.5;
         center_z = 0;

         x_scale = 1;
         y_scale = 1;
         z_scale = 1;

         push_in_op = true; 
        }
         break; 

       case 0 : 
       default:
        {
         int width0;
         int height0;
         int thickness;

         width0 = (viewport.pan & 0x2) != 0 ?
                   ((WelvirioScreen)viewport.screen).width - (int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value :
                   ((WelvirioScreen)viewport.screen).width;
         width0 = width0 > 2 ? width0 : 2;

         height0 = (viewport.pan & 0x1) != 0 ?
                   ((WelvirioScreen)viewport.screen).height - (int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value :
                   ((WelvirioScreen)viewport.screen).height;
         height0 = height0 > 2 ? height0 : 2;

         thickness = thickness_hint;

         center_x = thickness + ((width0 - 2 * thickness - 1) / 2.0) + 0.5;
         center_y = thickness + ((height0 - 2 * thickness - 1) / 2.0) + 0.5;
         center_z = 0;

         // Half the inner extent divided by the span. For example, width0 301 and height0 201 with
         // thickness 0 and spans of 1000 give x_scale 0.15 and y_scale 0.1.
         x_scale = ((width0 - 2 * thickness - 1) / 2.0) / coord_span_x; 
         y_scale = ((height0 - 2 * thickness - 1) / 2.0) / coord_span_y; 

         // With stretch the scales stay 0.15 and 0.1, and z is sqrt(0.015), about 0.1225, or 1
         // when no_scale_z is set. With push_in all three become the smaller value, 0.1. Otherwise
         // all three become the geometric mean, about 0.1225.
         if((stretch & 0x01) != 0)
          {if(no_scale_z)
                   z_scale = 1;
           else z_scale = Math.Sqrt((x_scale * y_scale) < 0 ?
                                      -(x_scale * y_scale) :  x_scale * y_scale);
          }
         else if(push_in)
          {x_scale = x_scale < y_scale ? x_scale : y_scale;
           z_scale = y_scale = x_scale;
          }
         else 
          {x_scale = Math.Sqrt(x_scale * y_scale);
           z_scale = y_scale = x_scale;
          }

         push_in_op = true; 
        }
        break;
      }

     // The data objects behind obj1 to obj4 hold the centre and the x, y and z scales; each one is
     // notified through obChangeUntilGen after it is written.
     xform = screen_xform;

     ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj1).data_obj).value.x = center_x;
     ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj1).data_obj).value.y = center_y;
     ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj1).data_obj).value.z = center_z;
     ((WelvirioDataPoint)((WelvirioXform)xform).obj1).data_obj.obChangeUntilGen(null, this);

     ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj2).data_obj).value = x_scale;

     // push_in_op stores the y and z scales with their signs reversed; x is never negated.
     if(push_in_op)
      {
       ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj3).data_obj).value = -y_scale;
       ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj4).data_obj).value = -z_scale;
      }
     else
      {
       ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj3).data_obj).value = y_scale;
       ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xform).obj4).data_obj).value = z_scale;
      }

     ((WelvirioDataPoint)((WelvirioXform)xform).obj2).data_obj.obChangeUntilGen(null, this);
     ((WelvirioDataPoint)((WelvirioXform)xform).obj3).data_obj.obChangeUntilGen(null, this);
     ((WelvirioDataPoint)((WelvirioXform)xform).obj4).data_obj.obChangeUntilGen(null, this);

     // xy_ratio gets the absolute ratio of the scales: 1.5 in the stretch example above, and 1
     // whenever the scales were made equal.
     shift = ((WelvirioDataPoint)viewport.xy_ratio).data_obj;

     ((WelvirioDDataValue)shift).value = x_scale/ y_scale < 0 ?
                                ((-x_scale)/y_scale) : x_scale / y_scale;
     shift.obChangeLocalVP(viewport);

     /* Transform HI attributes to DI: radii, thickness, etc. */
     WelvirioMessage.msDISetup(xform);
   }


    /// <summary>
    /// Reacts to a change in one of this screen's own parts. Returns 1 only for the colour table
    /// hint, and 0 in every other case.
    /// </summary>
    int scChange(WelvirioMessage msg)
   {
     WelvirioObject changed_dc_obj, viewport;
     bool is_font_table = false; 
     bool is_dynamic_font_table = false; 

     changed_dc_obj = ((WelvirioBaseChangeMessage) msg).changed_obj;
     viewport = this.viewport;

     // A change message with no changed object is ignored.
     if(changed_dc_obj == null)
       return 0;

     /* If shadow_thickness changed, might need to repaint */
     if(changed_dc_obj == shadow_thickness_obj)
      {
       // A native widget background with a handler attached needs a full repaint, so the viewport
       // is marked out of date; otherwise only its whole area is marked for redraw.
       if(scNativeWidgetBG() && ((WelvirioViewport)viewport).handler != null)
            /* Need absolute repaint */
            viewport.up_to_date = false;
       else ((WelvirioViewport)viewport).vpMarkWholeVP(false);

       return 0;
      }

     if(changed_dc_obj == screen_xform)
      {
       /* Change in x_orig, y_orig, scalex, scaley, or scalez, or 
        * in the ORDER of xform matrix ops (therefore in the matrix itself).
        * Doing a complete re-draw on any xform change.
        */
         ((WelvirioViewport)viewport).attr_change = true;
       return 0;
      }

     // A connection change marks the viewport out of date and then falls through to mark its whole
     // area as well.
     if(changed_dc_obj == connection)
          viewport.up_to_date = false;
     else if(changed_dc_obj == fonttable)
      {
       is_font_table = true;
       // A table that is not up to date keeps its dynamically loaded fonts (load code 2);
       // otherwise every font is loaded again (load code 1).
       if(!fonttable.up_to_date)
              is_dynamic_font_table = true;
      }

     /* Handling the residual DS/DI case of colortable_hint: set flag
      * If the colortable has changed since the screen was last drawn, 
      * indicate the screen should be re-drawn 
      */
     else if(changed_dc_obj == colortable_hint)
      {
       return 1;
      }

     if(is_font_table)
      {
       /* Send message that causes fonttable re-instantiation */
       WelvirioMessage update_msg = WelvirioUtil.NewMessage((int) WelvirioMessageType.UPDATE_VIEWPORTS_MSG);

       ((WelvirioUpdateViewportsMessage)update_msg).call_code = (int) WelvirioUpdateCode.DI_SETUP_SELF;

       if(is_dynamic_font_table)
            /* Load static fonts, keep dynamic loaded fonts */
            ((WelvirioUpdateViewportsMessage)update_msg).load_code = 2;
       else
            /* Load all fonts next time */
            ((WelvirioUpdateViewportsMessage)update_msg).load_code = 1;

       // The update message goes to the viewport, which sets itself up again for DI, and the
       // message then goes back to the cache.
       viewport.obSendMessage(update_msg);
       WelvirioUtil.FreeCacheObject(update_msg, (int) WelvirioObjectType.MESSAGE);
      }

     ((WelvirioViewport)viewport).vpMarkWholeVP(true);

     return 0;
   }

    /// <summary>
    /// True for every widget_type except the nine values listed, including 0, the value a new
    /// screen starts with.
    /// </summary>
    internal bool scNativeWidgetBG()
   {byte widget_type;

     widget_type = this.widget_type;

     return !( widget_type == 0 ||
               widget_type == 2 ||
               widget_type == 5 ||
               widget_type == 6 ||
               widget_type == 7 ||
               widget_type == 18 ||
               widget_type == 23 ||
               widget_type == 24 ||
               widget_type == 29 ); 
   }

    /// <summary>
    /// Returns null when no file is named. Otherwise it takes the table from the ft_array cache, or
    /// loads it and adds it to the cache. The caller gets an obCloneTop copy rather than the cached
    /// object.
    /// </summary>
    WelvirioObject scFTLoad()
   {
     WelvirioObject ft = null;

     if(fonttable_file == null || fonttable_file.Length == 0) 
        return null;

     /* First check whether the object is cached in fonttables (extension
      * table).
      */
     ft = scFTMatch();

     if(ft == null) 
       {
        /* If not found, load from a file. */ 
        ft = scFTLoadFile(this, null);
        if(ft != null)
           scFTAddToCache(ft); // in the list with empty resource name  
       }

     /* Clone FT individually instead of a top object to support top only traversal.
      */
     if(ft != null)
          return ft.obCloneTop(1, null);
     return null;
   }

    /// <summary>
    /// With filename null, the screen's fonttable_file is loaded with its load_path and charset;
    /// otherwise the given name is loaded with no path and the default charset. A loaded font table
    /// is returned as it is. Otherwise the search goes through the "$Fonttable" resource, then a
    /// "$Widget" (the loaded object itself when it is named that), that widget's "$Fonttable", and
    /// finally a viewport's screen table hint.
    /// </summary>
    internal static WelvirioObject scFTLoadFile(WelvirioObject object_cs, string filename)
    {
     WelvirioObject ft = null;

     if(filename == null) 
       {
        filename = ((WelvirioScreen)object_cs).fonttable_file;
        ft = WelvirioUtil.LoadFromPath(((WelvirioScreen)object_cs).load_path, filename, null, 
                  ((WelvirioScreen)object_cs).charset);
       }
     else ft = WelvirioUtil.LoadFromPath(null, filename, null, 
                  WelvirioUtil.GetDefaultCharset());

     WelvirioObject temp_ft, widget;

     if(ft != null) 
      {
       if(ft.object_code == (int) WelvirioObjectType.FONTTABLE)
          return ft;

       temp_ft = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(ft, "$Fonttable", 
                               (int) WelvirioDataType.OBJECT, 
                               false, false, false);

       if(temp_ft == null)
        {
         if(ft.obj_name == "$Widget")
              widget = ft;
         else
              widget = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(ft, "$Widget", 
                               (int) WelvirioDataType.OBJECT, 
                               false, false, false);

         if(widget != null) /* The file defines a top-level drawing - check for 
                             * a subscreen with a fonttable 
                             */ 
          {
           if(widget != ft)
              temp_ft = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(widget, "$Fonttable", 
                                             (int) WelvirioDataType.OBJECT, 
                                             false, false, false);

           if(temp_ft == null && widget.object_code == (int) WelvirioObjectType.VIEWPORT)
              temp_ft = ((WelvirioScreen)((WelvirioViewport)widget).screen).fonttable_hint;
          }

        } /* than a fonttable was not loaded */

       // A resource that is found but is not a font table is reported and thrown away; the failure
       // message below is then reported as well.
       if(temp_ft != null && temp_ft.object_code != (int) WelvirioObjectType.FONTTABLE)
        {
         WelvirioGlobal.ErrorHandler("Invalid fonttable in FonttableFile <" + filename +">.", 
                                 2, null);
         temp_ft = null;
        }
      }
     else temp_ft = null;

     if(temp_ft == null)
       {
               WelvirioGlobal.ErrorHandler("Can't load fonttable from FonttableFile <" + filename + ">.", 2, null);
       }

     return temp_ft;
   }

    /// <summary>
    /// The cache entry is a reference that carries the load path and charset and is named after
    /// fonttable_file, which is the same key that scFTMatch compares.
    /// </summary>
    internal void scFTAddToCache(WelvirioObject object_to_cache)
   {
     WelvirioObject reference = new WelvirioReference(WelvirioReferenceType.SUBDRAWING_REF, object_to_cache, load_path, charset);
     reference.obj_name = fonttable_file;

     ((WelvirioContainer)WelvirioGlobal.ft_array).Add(reference, 0, 0, null, null);
   }

    /// <summary>
    /// Linear search of ft_array, which may be a list or a dynamic array. An entry matches when
    /// both its name and its load path equal this screen's, with null equal only to null, and the
    /// first match wins. The search moves the container's current_index.
    /// </summary>
    WelvirioObject scFTMatch()
   {
     WelvirioObject ft_array = WelvirioGlobal.ft_array;
     WelvirioObject elem;
     int i, size;

     size = ft_array.object_code == (int) WelvirioObjectType.LIST ? 
                     ((WelvirioList) ft_array).size : ((WelvirioDynArray) ft_array).size;

     if(ft_array.object_code == (int) WelvirioObjectType.LIST)
        ((WelvirioList) ft_array).current_index = ((WelvirioList)ft_array).start;
     else ((WelvirioDynArray) ft_array).current_index = -1;

     for(i = 0; i <  size; ++i)
      {
       elem = (WelvirioObject) (ft_array.object_code != (int) WelvirioObjectType.LIST ?
                                ((WelvirioDynArray) ft_array).array[++(((WelvirioDynArray) ft_array).current_index)] : 
                                ((WelvirioList) ft_array).lsGetElemSetNext());

       if(fonttable_file == elem.obj_name || (fonttable_file != null &&
          elem.obj_name != null && fonttable_file.Equals(elem.obj_name)))
        { 
         if(load_path == ((WelvirioReference)elem).load_path || (load_path != null &&
             ((WelvirioReference)elem).load_path != null && 
             load_path.Equals(((WelvirioReference)elem).load_path)))
           return ((WelvirioReference)elem).ref_obj;
        }

      }

     return null;
   }


    /// <summary>
    /// Empties the global cache; tables that screens already hold are not touched here.
    /// </summary>
    internal void scFTFlushCache()
   {
     ((WelvirioBasicContainer)WelvirioGlobal.ft_array).Flush(0);
   }

/***************** OS-independent part *******************/

    internal void GOscInit()
   {
     // Defaults for a new object: spans of 1000, double buffering and precise size on,
     // anti-aliasing hint 1, size hints 100 by 100 at 0,0. GOscReset(true) then only sets the
     // flags that come before its early return.
     coord_span_x = coord_span_y = 1000;
     double_buffering_hint = true;
     anti_aliasing_hint = 1;
     precise_size = true;

     width_hint = height_hint = 100;
     x_orig_hint = y_orig_hint = 0;
     thickness_hint = 0;

     GOscReset(true /* initial  */);
   }

    internal void GOscReset(bool initial)
   {
     // A screen placed inside a user-given parent widget keeps its size and origin hints across
     // resets; any other screen goes back to the defaults.
     if(parent_widget == null) /* Vs. child (parent is the widget set by user) */
       {
        width_hint = height_hint = 100;
        x_orig_hint = y_orig_hint = 0;
        thickness_hint = 0;
       }

  double_buffering = true;
  double_buffer_empty = true;

  wait_for_exposure = WelvirioGlobal.display_setup ? false : true;
  was_resized = true;

  // Initial setup stops here; the fields below already hold their default values on a new object.
  if(initial) return;


  widget = null;
  shell = null;
  WelvirioXScreen.scDrawableSet(this, null, false);
  WelvirioXScreen.scRealDrawableSet(this, null, false);
  valid_drawable = false;
  double_buffer_pixmap = null;

  width = height = 0;
  x_orig = y_orig = 0;
  thickness = 0;

  current_real_font = null;

  no_geometry = false;
  was_mapped = false;
  was_mapped_once = false;
  is_mapped = false;
  visible = false;
  was_visible_once = false;
  got_first_exposure = false;
  got_first_resize = false;
  open_failed = false;

  send_expose_count = 0;

  region_created = false;
  some_exposes_to_draw = false;

  fonttable = null;

  ps_draw = null;  
  stream_type = (int) WelvirioStreamType.NULL;

  /* Internal attributes not preserved along the different xxx_draws.
   * (Those are 'curr_...' attributes)  
   */

  curr_thickness = -1;
  // Every cached drawing attribute is made invalid, so the first draw after a reset sets pen,
  // colour and anti-aliasing again.
  curr_line_type = -1;

  line_type_change = true;
  curr_color = Color.Empty;
  curr_alpha = 255;
  color_change_line = true;
  color_change_fill = true;

  supress_brush_set = false;
  curr_anti_aliasing_set = false;

  line_attributes_change = true;
 }

   /***************** Screen OS-specific methods ******************/

 /* Screen specific attributes -- external interface 
  * (not cached anywhere)
  */
 public object GetSpecAttribute(int attr_id)
    {
     // Numeric and boolean attributes come back as new double values, with booleans as 1 or 0.
     // Table attributes go to colortable_hint, or give null when there is none; 147 and 148 go to
     // the connection. An unknown id is reported and gives null.
     switch(attr_id)
      {
       case 242 :  
            return WelvirioUtil.NewDoubleValue(anti_aliasing_hint);

       case 243 :      
           return WelvirioUtil.NewDoubleValue(open_gl_hint ? 1 : 0);

       case 255 :
           return fonttable_file;

       case 89 :    
           return WelvirioUtil.NewDoubleValue(double_buffering_hint ? 1 : 0);
       case 90 :
           return WelvirioUtil.NewDoubleValue(stretch);
       case 91 :
           return WelvirioUtil.NewDoubleValue(push_in ? 1 : 0);
       case 169 :
           return WelvirioUtil.NewDoubleValue(precise_size ? 1 : 0);
       case 116 :
           return WelvirioUtil.NewDoubleValue(no_scale_z ? 1 : 0);
       case 117 :
           return WelvirioUtil.NewDoubleValue(screen_coord);
       case 102 :
           return WelvirioUtil.NewDoubleValue(private_colormap_hint ? 1 : 0);
       case 149 :   
           return WelvirioUtil.NewDoubleValue(no_geometry_hint ? 1 : 0);
       case 130 :  
           return WelvirioUtil.NewDoubleValue(top_shell_type);
       case 137 :  
           return WelvirioUtil.NewDoubleValue(widget_type);
       case 196 :   
           return WelvirioUtil.NewDoubleValue(coord_span_x);
       case 197 :   
           return WelvirioUtil.NewDoubleValue(coord_span_y);
       case 202 :  
           return WelvirioUtil.NewDoubleValue(x_orig_hint);
       case 203 :  
           return WelvirioUtil.NewDoubleValue(y_orig_hint);
       case 204 :    
           return WelvirioUtil.NewDoubleValue(width_hint);
       case 205 :    
           return WelvirioUtil.NewDoubleValue(height_hint);
       case 206 :    
           return WelvirioUtil.NewDoubleValue(width);
       case 207 :    
           return WelvirioUtil.NewDoubleValue(height);

       // These ids are not stored on the screen; they are answered by the colour table hint.
       case 33  :
       case 95  :
       case 96  :
       case 97  :
       case 98  :
       case 101 :
       case 134 :
       case 135 :
       case 136 :
       case 280 :
    /* Pass on to tables */
    {
     if(colortable_hint == null) return null;
     else return ((WelvirioInterface)colortable_hint).GetSpecAttribute(attr_id);
    }

     case 99 :
          return colortable_hint;
     case 100 :
          return fonttable_hint;

     case 133 :
           return screen_name;
     case 139 :
           return shadow_thickness_obj;
     case 140 :  
           return WelvirioUtil.NewDoubleValue(exact_color_hint ? 1 : 0);

     case 141 :  
           return WelvirioUtil.NewDoubleValue(grid_value);

     case 143 :         
           return widget;
     case 144 :          
           return shell;
     case 151 : 
           return double_buffer_pixmap;

     case 147 :
     case 148 :  
             return ((WelvirioInterface)connection).GetSpecAttribute(attr_id);
      }

     WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
     return null;
    }

 /* Screen specific attributes -- internal interface 
  * Not cached anywhere -- external attributes are handled
  * elsewhere; this list contains only "internal" attributes.
  */
 public bool SetSpecAttribute(int attr_id, object attr)
    {
     // Values arrive as WelvirioDouble; booleans are tested after truncation to int, so 0.5 gives
     // false. Only the field is assigned here, and no setup or redraw runs from this method.
     switch(attr_id)
       {
        case 242 :  
           anti_aliasing_hint = (byte) ((WelvirioDouble) attr).dvalue;
           return true;

        case 243 :  
           open_gl_hint = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true;  
           return true;

        case 255 :
           fonttable_file = (string) attr; 
           return true;

        case 89 :    
           double_buffering_hint = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true; 
           return true;
        case 90 :
           stretch = (byte) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 91 :
           push_in = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true; 
           return true;
        case 169 :
           precise_size = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true; 
           return true;
        case 116 :
           no_scale_z = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true; 
           return true;
        case 117 :
           screen_coord = (byte) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 102 :
           private_colormap_hint = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true; 
           return true;
        case 149 :   
           no_geometry_hint = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true; 
           return true;
        case 130 :  
           top_shell_type = (byte) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 137 :  
           widget_type = (byte) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 196 :   
           coord_span_x = (int) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 197 :   
           coord_span_y = (int) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 202 :  
           x_orig_hint = (int) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 203 :  
           y_orig_hint = (int) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 204 :    
           width_hint = (int) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 205 :    
           height_hint =  (int) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 206 :    
           width = (int) ((WelvirioDouble) attr).dvalue; 
           return true;
        case 207 :    
           height = (int) ((WelvirioDouble) attr).dvalue; 
           return true;

        // Forwarded to the colour table hint; false when no hint is set.
        case 33  :
        case 95  :
        case 96  :
        case 97  :
        case 98  :
        case 101 :
        case 134 :
        case 135 :
        case 136 :
        case 280 :
         /* Pass on to tables */
         if(colortable_hint == null) return false;
         return ((WelvirioInterface)colortable_hint).SetSpecAttribute(attr_id, attr);
       
       case 99 :
             colortable_hint = (WelvirioObject) attr;
             return true;
       case 100 :
             fonttable_hint = (WelvirioObject) attr;
             return true;

       case 133 :
              screen_name = (string) attr;
              return true;
       case 139 :
                  shadow_thickness_obj = (WelvirioObject) attr;
                  return true;
       case 140 :  
              exact_color_hint = (int) ((WelvirioDouble) attr).dvalue == 0 ? false : true; 
              return true;

       case 141 :  
                 grid_value = (int) ((WelvirioDouble) attr).dvalue;
                 return true;

       // Native widget, shell and back buffer are read-only through this interface.
       case 143 :         
       case 144 :          
       case 151 : 
                 return false; /* not settable  */ 

       case 147 :
       case 148 :  
                return ((WelvirioInterface)connection).SetSpecAttribute(attr_id, attr);
     }
 
     WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
     return false;
   }


   /* Main screen dispatcher 
    */
 public int SendMessage(WelvirioMessage msg)
  {switch(msg.msg_type)
    {
     // Only the write direction is routed here; reading goes through the stream constructor, which
     // calls scReadWrite itself.
     case (int) WelvirioMessageType.WRITE_MSG : 
            return scReadWrite(msg);

     case (int) WelvirioMessageType.HI_SETUP_MSG : 
     return scHISetup(msg);

     case (int) WelvirioMessageType.DI_SETUP_MSG :
     return scDISetup(msg);

     case (int) WelvirioMessageType.DRAW_MSG    :     
     return scDraw(msg);

     case (int) WelvirioMessageType.STATIC_DRAW_MSG :
     return scStaticDraw(msg);

     case (int) WelvirioMessageType.RESET_SCREEN_MSG : 
     return scReset(msg);

     case (int) WelvirioMessageType.CHANGE_MSG :  
     return scChange(msg);

     // Every message in this group just walks the saved parts, through scTraverseSaved.
     case (int) WelvirioMessageType.TRAVERSE_SAVED_MSG :
     case (int) WelvirioMessageType.SAVE_WIDGET_RESOURCES_MSG  :
     case (int) WelvirioMessageType.SET_W_PARENT_MSG : 
     case (int) WelvirioMessageType.CHANGE_SELF_MSG  : 
     case (int) WelvirioMessageType.CHANGE_PARENT_MSG : 
     case (int) WelvirioMessageType.OBJ_UPDATE_MSG    : 
     case (int) WelvirioMessageType.UPDATE_WIDGETS_MSG  :
     case (int) WelvirioMessageType.SET_SUBWINDOWS_MSG  :
       return scTraverseSaved(msg); 

     default: return 0; /* All else do nothing */
    }
 }

}
}
