/*
 * Holds an image drawable whose source is a file name, a bitmap passed to SetImageData, or custom
 * data, and routes framework messages to handlers that set it up, lay it out, reset it and save or
 * load it. SendMessage dispatches by message type. Message 5 asks WelvirioXImage to open the image
 * and falls back to a 16x16 size on failure. Message 6 works out transparency and the bounds from
 * the anchor code. Message 7 releases the pixmap, image and attributes. The traverse helpers
 * forward messages to the child data objects and choose the children by image type.
 */
using System.Diagnostics;
using System.Drawing;

namespace MiveMex
{
    /// <summary>
    /// Serves WelvirioInterface through GetSpecAttribute, SetSpecAttribute and SendMessage, and
    /// Clone builds a copy with cloned child objects.
    /// </summary>
    public class WelvirioImage : WelvirioDrawable, WelvirioInterface
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject file_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject anchoring_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject point1_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject point2_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject transparent_color_obj;
        /// <summary>
        /// Set by SetImageData to a clone that holds the supplied bitmap. imReset clears it only
        /// for reference images without supplied data.
        /// </summary>
        public WelvirioObject real_image;
        /// <summary>
        /// Filled from a supplied bitmap or custom data, or set to 16 when opening fails and no
        /// size was supplied.
        /// </summary>
        public int width;
        public int height;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int usage_count;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string load_path;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string error_path;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Bitmap pixmap;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool is_reference;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool gis_use;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool open_failed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal System.Drawing.Imaging.ImageAttributes image_attr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte last_alpha;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioPoint transparent_color;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool suppress_abort;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool precise_size;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool disable_box;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool has_transparency;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool transparency_change;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool transp_pixmap_created;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool supplied_image_data;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool supplied_size;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool supplied_offset;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int supplied_offset_x;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int supplied_offset_y;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool enable_cache;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool used_cache;
        /// <summary>
        /// Supplies a bitmap directly instead of a file. It is refused once is_setup is set, because
        /// the image has already been set up.
        /// </summary>
        public bool SetImageData(Bitmap pixmap)
        {
            if(is_setup) {
                WelvirioGlobal.ErrorHandler("Image has been already setup.", 2, null);
                return false;
            }
            // The clone made by obCloneTop, not this object, becomes non-reference and receives
            // the bitmap; it is then stored as real_image.
            WelvirioObject image =
                this == null ? null : obCloneTop(2, null);
            ((WelvirioImage) image).is_reference = false;
            ((WelvirioImage) image).pixmap = pixmap;
            supplied_image_data = true;
            // A null bitmap disables the box and leaves width and height unchanged.
            disable_box = pixmap == null;
            real_image = image;
            // Caching is turned off whenever data is supplied this way.
            enable_cache = false;
            if(pixmap != null)
            {
                width = pixmap.Width;
                height = pixmap.Height;
            }

            return true;
        }
        public WelvirioImage(WelvirioImageType image_type_p, string filename_p, string load_path_p)
        {
            object_type = 29;
            obj_flags = 3;
            obCreate();
            // Unspecified maps to type 1; any other value is stored as its numeric enum value
            // narrowed to a byte.
            if (image_type_p == WelvirioImageType.Unspecified)
            {
                type = 1;
            }
            else
            {
                type = (byte) (int) image_type_p;
            }

            point1_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
            point2_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
            // The transparent color starts as (-1, -1, -1), which imDISetup treats as no
            // transparency.
            transparent_color_obj = new WelvirioGDataPoint(WelvirioRole.COLOR_XR, null);
            ((WelvirioGDataValue) ((WelvirioDataPoint) transparent_color_obj).data_obj).value.x = -1;
            ((WelvirioGDataValue) ((WelvirioDataPoint) transparent_color_obj).data_obj).value.y = -1;
            ((WelvirioGDataValue) ((WelvirioDataPoint) transparent_color_obj).data_obj).value.z = -1;
            precise_size = true;
            // The name is first wrapped in a string value, and that value then becomes the data of
            // a string data point, so file_obj ends up as the point.
            file_obj = new WelvirioSDataValue(filename_p);
            file_obj = new WelvirioSDataPoint(WelvirioRole.UNDEFINED_XR, file_obj);
            load_path = load_path_p;
            // The anchor starts at 0, so the image is centred horizontally and vertically.
            anchoring_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
            ((WelvirioDDataValue) ((WelvirioDataPoint) anchoring_obj).data_obj).value = 0;
            enable_cache = true;
            is_reference = true;
        }
        /// <summary>
        /// Copy constructor used by Clone. The child objects are cloned with the same message and
        /// the scalar settings are copied. The pixmap, size and supplied-data flags are left at
        /// their defaults, and is_reference is set to true.
        /// </summary>
        WelvirioImage(WelvirioObject orig_obj, WelvirioMessage msg)
        {
            object_type = 29;
            obj_flags = 3;
            file_obj =  ((WelvirioImage) orig_obj).file_obj == null ? null : ((WelvirioImage) orig_obj).file_obj.obClone(msg);
            anchoring_obj =  ((WelvirioImage) orig_obj).anchoring_obj == null ? null : ((WelvirioImage) orig_obj).anchoring_obj.obClone(msg);
            point1_obj =  ((WelvirioImage) orig_obj).point1_obj == null ? null : ((WelvirioImage) orig_obj).point1_obj.obClone(msg);
            point2_obj =  ((WelvirioImage) orig_obj).point2_obj == null ? null : ((WelvirioImage) orig_obj).point2_obj.obClone(msg);
            transparent_color_obj =  ((WelvirioImage) orig_obj).transparent_color_obj == null ? null : ((WelvirioImage) orig_obj).transparent_color_obj.obClone(msg);
            type = ((WelvirioImage) orig_obj).type;
            load_path = ((WelvirioImage) orig_obj).load_path;
            precise_size = ((WelvirioImage) orig_obj).precise_size;
            enable_cache = ((WelvirioImage) orig_obj).enable_cache;
            is_reference = true;
        }
        public WelvirioObject Clone(WelvirioMessage msg)
        {
            return new WelvirioImage(this, msg);
        }
        [DebuggerHidden]
        internal WelvirioImage(WelvirioMessage msg)
        {
            // Fills the fields from the message's stream through imReadWrite.
            object_type = 29;
            obj_flags = 3;
            imReadWrite(msg);
            is_reference = true;
        }
        /// <summary>
        /// Open mode 36 writes and any other mode reads, so one sequence fixes the stored layout.
        /// The order is the type byte, then the file, anchoring, point1, point2 and transparent
        /// color objects, then the precise_size byte and the enable_cache byte. Reordering these
        /// steps would misread existing data.
        /// </summary>
        int imReadWrite(WelvirioMessage msg)
        {
            WelvirioStream s = ((WelvirioSLMessage) msg).stream;
            if(s.open_mode == 36)
                s.WriteByte(type);
            else
                type = s.ReadByte();
            if (s.open_mode == 36)
                s.WriteObject(file_obj);
            else
                file_obj = s.ReadObject();
            if (s.open_mode == 36)
                s.WriteObject(anchoring_obj);
            else
                anchoring_obj = s.ReadObject();
            if (s.open_mode == 36)
                s.WriteObject(point1_obj);
            else
                point1_obj = s.ReadObject();
            if (s.open_mode == 36)
                s.WriteObject(point2_obj);
            else
                point2_obj = s.ReadObject();
            // Message 37 with version below 82 does not touch the stream for the transparent color,
            // and supplies the "none" default instead.
            if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 82)
            {
                transparent_color_obj = new WelvirioGDataPoint(WelvirioRole.COLOR_XR,null);
                ((WelvirioGDataValue)((WelvirioDataPoint) transparent_color_obj).data_obj).value.x = -1;
                ((WelvirioGDataValue)((WelvirioDataPoint) transparent_color_obj).data_obj).value.y = -1;
                ((WelvirioGDataValue)((WelvirioDataPoint) transparent_color_obj).data_obj).value.z = -1;
            }
            else if (s.open_mode == 36)
                s.WriteObject(transparent_color_obj);
            else
                transparent_color_obj = s.ReadObject();
            // In both directions, message 37 takes load_path from the stream's path.
            if (msg.type == 37)
                load_path=s.path;
            // With version below 34 precise_size defaults to true, and below 98 enable_cache defaults
            // to true; neither byte is read then.
            if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 34)
                precise_size = true;
            else if (s.open_mode == 36)
                s.WriteByte(precise_size ? (byte) 1 : (byte) 0);
            else
                precise_size =  s.ReadByte() != 0;
            if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 98)
                enable_cache = true;
            else if (s.open_mode == 36)
                s.WriteByte(enable_cache ? (byte) 1 : (byte) 0);
            else
                enable_cache = s.ReadByte() != 0;
            return 0;
        }
        /// <summary>
        /// Records whether the caller supplies the offset and size and turns off the box before
        /// custom data arrives.
        /// </summary>
        [DebuggerHidden]
        internal void imSetCustomImage(bool use_offset, bool use_size)
        {
            supplied_offset = use_offset;
            supplied_size = use_size;
            disable_box = true;
        }
        [DebuggerHidden]
        internal void imSetCustomImageData(object data, int format, int x, int y,
                                           int width, int height, WelvirioObject change_source, bool draw_box)
        {
            ((WelvirioSDataValue) ((WelvirioDataPoint) file_obj).data_obj).value = (string) data;
            // A true draw_box forces the box on; otherwise the box is off only when data is null.
            if(draw_box)
                disable_box = false;
            else
                disable_box = data == null;
            // Offset and size are stored for imDISetup, which uses the offset only when
            // supplied_offset is set.
            supplied_offset_x = x;
            supplied_offset_y = y;
            this.width = width;
            this.height = height;
            // hi_valid is cleared only when display_setup_done is not set.
            if(!display_setup_done)
                hi_valid = false;
            ((WelvirioDataPoint) file_obj).data_obj.obChangeUntilGen(null,change_source);
        }
        [DebuggerHidden]
        internal void imResetCustomImageData()
        {}
        /// <summary>
        /// All used children are traversed first. The file data is then set up for display so its
        /// value is current before WelvirioXImage.imSetImage tries to open it.
        /// </summary>
        int imHISetup(WelvirioMessage msg)
        {
            imTraverseUsedNoCP(msg);
            imTraverseUsedCP(msg);
            WelvirioMessage.msDISetup(((WelvirioDataPoint) file_obj).data_obj);
            open_failed = !WelvirioXImage.imSetImage(this);
            // On failure the image falls back to 16x16 unless the caller supplied a size.
            if (open_failed)
            {
                if (!supplied_size)
                {
                    width = 16;
                    height = 16;
                }
            }
            else if(is_reference)
            {
                if (type != 2)
                    WelvirioXImage.imSetPixmap(this);
                transp_pixmap_created = false;
                transparency_change = true;
            }

            last_alpha = 255;
            return 0;
        }
        /// <summary>
        /// Undoes the setup in reverse order: children first, then the pixmap (reference images
        /// only), then the image itself.
        /// </summary>
        int imReset(WelvirioMessage msg)
        {
            imTraverseUsedNoCP(msg);
            imTraverseUsedCP(msg);
            if (is_reference)
                WelvirioXImage.imUnsetPixmap(this);
            WelvirioXImage.imUnsetImage(this);
            if (is_reference && !supplied_image_data) real_image = null;
            if (transparent_color != null)
            {
                WelvirioUtil.FreeCacheObject(transparent_color, 3);
                transparent_color = null;
            }

            if (image_attr != null)
            {
                image_attr.Dispose();
                image_attr = null;
            }

            return 0;
        }
        int imDISetup(WelvirioMessage msg)
        {
            // Clears error_path at the start of each display setup.
            error_path = null;
            imTraverseUsedNoCP(msg);
            if (supplied_offset)
                imTraverseUsedCP(msg);
            else
            {
                // Without a supplied offset, point1 and point2 are set up with current_state = 1, and the
                // caller's hint is restored afterwards.
                int oldHint = ((WelvirioDISetupMessage) msg).current_state;
                ((WelvirioDISetupMessage) msg).current_state = 1;
                imTraverseUsedCP(msg);
                ((WelvirioDISetupMessage) msg).current_state = oldHint;
            }
            // Only reference images compute transparency and bounds; the clone made by
            // SetImageData skips this step.
            if (is_reference)
            {
                WelvirioPoint value =
                    ((WelvirioGDataPoint) transparent_color_obj).xf_value;
                has_transparency = !(value.x == -1 && value.y == -1 && value.z == -1);
                if (type == 2)
                    WelvirioXImage.imScalePixmap(this);
                else if (geom_changed)
                {
                    // The bounds cube is rebuilt only when geom_changed is set. A supplied offset moves
                    // both corners to the offset plus 0.5, the pixel centre.
                    WelvirioCube cube = bounds;
                    if (supplied_offset)
                    {
                        cube.p1.x = supplied_offset_x + 0.5;
                        cube.p1.y = supplied_offset_y + 0.5;
                        cube.p1.z = 0;
                        cube.p2.x = cube.p1.x;
                        cube.p2.y = cube.p1.y;
                        cube.p2.z = 0;
                    }

                    // Worked example: anchor 0x21 gives horizontal 1 and vertical 2. With a
                    // supplied offset (4, 7) and a 10x6 image, both corners start at (4.5, 7.5).
                    // Case 1 moves p2.x to 14.5 and case 2 moves p1.y to 1.5. In the centred case
                    // an 11-pixel width adds (11+1)/2 = 6 on each side through integer division.
                    int anchor = (int) ((WelvirioDDataPoint) anchoring_obj).xf_value;
                    int horizAnchor = anchor & 0xf;
                    int vertAnchor = (anchor & 0xf0) >> 4;
                    int lc_width = width;
                    int lc_height = height;
                    switch(horizAnchor)
                    {
                      case 1:
                          cube.p2.x += lc_width;
                          break;
                        case 2:
                        cube.p1.x -= lc_width;
                        break;
                        default:
                            cube.p1.x -= (lc_width + 1) / 2;
                            cube.p2.x += (lc_width + 1) / 2;
                            break;
                    }

                    switch(vertAnchor)
                    {
                        case 1:
                            cube.p2.y += lc_height;
                            break;
                        case 2:
                            cube.p1.y -= lc_height;
                            break;
                        default:
                            cube.p1.y -= (lc_height + 1) / 2;
                            cube.p2.y += (lc_height + 1) / 2;
                            break;
                    }
                }

                return 0;
            }

            return 0;
        }
        /// <summary>
        /// Sends the message to the children that are not control points: the file, the anchoring
        /// (skipped for type 2) and the transparent color.
        /// </summary>
        int imTraverseUsedNoCP(WelvirioMessage msg)
        {
            file_obj.obSendMessage(msg);
            if (type != 2)
                anchoring_obj.obSendMessage(msg);
            transparent_color_obj.obSendMessage(msg);
            return 0;
        }
        /// <summary>
        /// Sends the message to the control points. point1 always gets it; point2 gets it only for
        /// type 2, which uses two corners.
        /// </summary>
        int imTraverseUsedCP(WelvirioMessage msg)
        {
            point1_obj.obSendMessage(msg);
            if (type == 2)
                point2_obj.obSendMessage(msg);
            return 0;
        }
        /// <summary>
        /// Reaches all five children whatever the image type.
        /// </summary>
        int imTraverseSaved(WelvirioMessage msg)
        {
            file_obj.obSendMessage(msg);
            anchoring_obj.obSendMessage(msg);
            point1_obj.obSendMessage(msg);
            point2_obj.obSendMessage(msg);
            transparent_color_obj.obSendMessage(msg);
            return 0;
        }
        int imChange(WelvirioMessage msg)
        {
            // A new file clears hi_valid; a new transparent color marks the transparency for
            // rebuilding. Any change sets geom_changed so the bounds are recomputed.
            if (((WelvirioBaseChangeMessage) msg).selected_object == file_obj)
                hi_valid = false;
            else if (((WelvirioBaseChangeMessage) msg).selected_object == transparent_color_obj)
                transparency_change = true;
            geom_changed = true;
            return 0;
        }
        /// <summary>
        /// Reports selection for every message of type 22 or 23.
        /// </summary>
        int imIsSelected(WelvirioMessage msg)
        {
            return 1;
        }
        /// <summary>
        /// Maps attribute codes to children. Type and enable_cache are returned as new double
        /// values, with enable_cache as 1 or 0. An unknown code reports an error and returns null.
        /// </summary>
        public object GetSpecAttribute(int attr_type)
        {
            switch (attr_type)
            {
                case 152:
                    return WelvirioUtil.NewDoubleValue(type);
				case 29:
					return point1_obj;
				case 30:
					return point2_obj;
				case 44:
					return anchoring_obj;
                case 153:
                    return file_obj;
                case 266:
                    return transparent_color_obj;
                case 274:
                    return WelvirioUtil.NewDoubleValue(enable_cache ? 1 : 0);
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return null;
            }
        }
        public bool SetSpecAttribute(int attr_type, object attr)
        {
            switch (attr_type)
            {
                case 152:
                    // The double is narrowed to a byte, so 2.7 gives type 2.
                    type = (byte) ((WelvirioDouble) attr).dvalue;
                    return true;
              case 29:
                  // If the current child has object_type 3, the value is written into it through
                  // SetAttr. Otherwise the child is replaced, and the result says whether the new
                  // child is non-null.
                  if (point1_obj != null && point1_obj.object_type == 3) return WelvirioAttribute.SetAttr(point1_obj, attr);
                  return (point1_obj = (WelvirioObject) attr) != null;
              case 30:
                  if (point2_obj != null && point2_obj.object_type == 3) return WelvirioAttribute.SetAttr(point2_obj, attr);
                  return (point2_obj = (WelvirioObject) attr) != null;
              case 44:
                  if (anchoring_obj != null && anchoring_obj.object_type == 3) return WelvirioAttribute.SetAttr(anchoring_obj, attr);
                  return (anchoring_obj = (WelvirioObject) attr) != null;
                case 153:
                    if (file_obj != null && file_obj.object_type == 3) return WelvirioAttribute.SetAttr(file_obj, attr);
                    return (file_obj = (WelvirioObject) attr) != null;
                case 266:
                    if (transparent_color_obj != null && transparent_color_obj.object_type == 3) return WelvirioAttribute.SetAttr(transparent_color_obj, attr);
                    return (transparent_color_obj = (WelvirioObject) attr) != null;
                case 274:
                    // The double is truncated to an int first, so 0.5 gives false.
                    enable_cache = ((int)((WelvirioDouble)attr).dvalue) != 0;
                    return true;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return false;
            }
        }
        /// <summary>
        /// Types 38 and 39 draw through WelvirioXImage. Types 24 to 26 reach only the control
        /// points; 29 to 35 and 41 reach every child. Any other type returns 0.
        /// </summary>
        public int SendMessage(WelvirioMessage msg)
        {
            switch (msg.type)
            {
                case 39:
                case 38:
                    return WelvirioXImage.imDraw(this, msg);
                case 19:
                    return imChange(msg);
                case 22:
                case 23:
                    return imIsSelected(msg);
                case 16:
                    return obAddToDrawList(msg);
                case 17:
                    return obDeleteFromDrawList(msg);
                case 5:
                    return imHISetup(msg);
                case 6:
                    return imDISetup(msg);
                case 7:
                    return imReset(msg);
                case 36:
                    return imReadWrite(msg);
                case 24:
                case 25:
                case 26:
                    return imTraverseUsedCP(msg);
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 41:
                    return imTraverseSaved(msg);
                default:
                    return 0;
            }
        }
    }
}
