/*
 * A polygon object keeps its vertices in pt_array and its look in six attribute objects (edge and
 * fill color, thickness, line type, fill type, open type) plus byte settings. Container calls are
 * forwarded straight to pt_array. SendMessage routes each message id to a handler for streaming,
 * setup, reset, change tracking, drawing, selection or traversal. pyDISetup must run after
 * pyHISetup, because it writes into the normal_vector that pyHISetup creates, and it leaves cos_a
 * for later drawing. Selection tests edges against the selection rectangle, padded by half the
 * thickness, and then tests filled interiors with an even-odd crossing count.
 */
using System.Diagnostics;

namespace MiveMex
{
    public class WelvirioPolygon : WelvirioDrawable, WelvirioInterface, WelvirioContainer
    {
        // The path the path attributes go to, and this file's name for the inherited change flag.
        internal WelvirioObject path;
        /// <summary>
        /// Within this class only pyChange sets this property, and it writes through to the
        /// inherited geom_changed.
        /// </summary>
        bool geometry_changed { get => geom_changed; set => geom_changed = value; }

        /// <summary>
        /// Receives messages in pyTraverseNoCP, and in pyDISetup only when the edge branch runs.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject edge_color;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject fill_color;

        /// <summary>
        /// Its xf_value is read as integer bits. Bit 1 gates thickness, line type, open type and
        /// edge color setup, and the edge padding in selection. Bit 2 gates fill_color, the
        /// wrap-around edges and the interior test.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject fill_type;

        /// <summary>
        /// In pyIsSelected, value 2 keeps the first edge loop from running and from being padded
        /// unless the polygon is filled, and value 1 does the same for the closing loop.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject open_type;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject thickness;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject line_type;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject pt_array;

        /// <summary>
        /// Bits 1 and 2 pair with the fill_type bits of the same value when pyDISetup decides
        /// whether lighting applies. The constructor sets it to 2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte shading;

        /// <summary>
        /// Allocated in pyHISetup, filled in pyDISetup, and read by GOpyCalcLightCoeff when world
        /// shading is off.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioPoint normal_vector;

        /// <summary>
        /// Starts at -1 in the constructor and for streams older than revision 60.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int exclude_segment;

        /// <summary>
        /// Count of trailing points whose edges are tested by the wrap-around loop in pyIsSelected
        /// instead of the first loop.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte tail_number;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte convex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte anti_aliasing;

        /// <summary>
        /// Set by pyDISetup to 1.0 when there are fewer than three points or no lighting applies,
        /// otherwise to GOpyCalcLightCoeff's result, which is never negative.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double cos_a;
        /// <summary>
        /// When a point array is given it is used as is, apart from the strip step. Otherwise a new
        /// one is built from size_p. The defaults set afterwards are thickness 1, fill type 1, open
        /// type 1, no excluded segment, anti_aliasing 15 and shading 2.
        /// </summary>
        public WelvirioPolygon(int size_p, WelvirioObject pt_array_p = null)
        {
            obID = 8;
            obSubType = 3;

            obCreate();
            if (pt_array_p != null)
            {
                pt_array = pt_array_p;
                // A subtype-3 array goes through cpStripToSimple, and the reference held here
                // stays the same one.
                if (pt_array.obSubType == 3)
                    WelvirioUtil.cpStripToSimple(pt_array);
            }
            else
            {
                // Sizes 0 and 1 are raised to 2 and negative sizes become 0, while sizes of 2 or
                // more pass unchanged. For example, size_p -3 gives 0 and size_p 1 gives 2.
                if (size_p < 2)
                {
                    if (size_p == 0 || size_p == 1)
                        size_p = 2;
                    else
                        size_p = 0;
                }
                pt_array = WelvirioUtil.CreateDefPtArray(9, 3, 1, size_p);
            }

            // The colors, line type and thickness start with whatever value their data point
            // creates. Only thickness, fill type and open type are then set explicitly to 1.0.
            edge_color = new WelvirioGDataPoint(WelvirioRole.COLOR_XR, null);
            fill_color = new WelvirioGDataPoint(WelvirioRole.COLOR_XR, null);
            thickness = new WelvirioDDataPoint(WelvirioRole.THICKNESS_XR, null);
            ((WelvirioDDataValue)((WelvirioDataPoint)thickness).data_obj).value = 1.0;
            line_type = new WelvirioDDataPoint(WelvirioRole.LINE_TYPE_XR, null);
            fill_type = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
            ((WelvirioDDataValue)((WelvirioDataPoint)fill_type).data_obj).value = 1.0;  // XfillEdge

            open_type = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
            ((WelvirioDDataValue)((WelvirioDataPoint)open_type).data_obj).value = 1.0;

            exclude_segment = -1;
            anti_aliasing = 15;
            shading = 2;
        }
        /// <summary>
        /// Clones every attribute object and the point array with the same message, keeping nulls
        /// as null, and copies the byte and int settings. path, normal_vector and cos_a are not
        /// copied, so they start at their defaults.
        /// </summary>
        WelvirioPolygon(WelvirioObject orig_obj, WelvirioMessage msg)
        {
            obID = 8;
            obSubType = 3;
            fill_type = ((WelvirioPolygon)orig_obj).fill_type == null ? null : ((WelvirioPolygon)orig_obj).fill_type.obClone(msg);
            open_type = ((WelvirioPolygon)orig_obj).open_type == null ? null : ((WelvirioPolygon)orig_obj).open_type.obClone(msg);
            edge_color = ((WelvirioPolygon)orig_obj).edge_color == null ? null : ((WelvirioPolygon)orig_obj).edge_color.obClone(msg);
            fill_color = ((WelvirioPolygon)orig_obj).fill_color == null ? null : ((WelvirioPolygon)orig_obj).fill_color.obClone(msg);
            thickness = ((WelvirioPolygon)orig_obj).thickness == null ? null : ((WelvirioPolygon)orig_obj).thickness.obClone(msg);
            line_type = ((WelvirioPolygon)orig_obj).line_type == null ? null : ((WelvirioPolygon)orig_obj).line_type.obClone(msg);
            pt_array = ((WelvirioPolygon)orig_obj).pt_array == null ? null : ((WelvirioPolygon)orig_obj).pt_array.obClone(msg);
            shading = ((WelvirioPolygon)orig_obj).shading;
            tail_number = ((WelvirioPolygon)orig_obj).tail_number;
            exclude_segment = ((WelvirioPolygon)orig_obj).exclude_segment;
            convex = ((WelvirioPolygon)orig_obj).convex;
            anti_aliasing = ((WelvirioPolygon)orig_obj).anti_aliasing;
        }
        /// <summary>
        /// Deep copy built through the private copy constructor.
        /// </summary>
        public WelvirioObject Clone(WelvirioMessage msg)
        {
            return new WelvirioPolygon(this, msg);
        }

        /// <summary>
        /// This and the next four container methods cast pt_array to WelvirioContainer, so pt_array
        /// must implement it or the cast throws.
        /// </summary>
        public bool Add(object add_object, int position, int modifier, object index, object dummy)
        {
            return ((WelvirioContainer)pt_array).Add(add_object, position, modifier, index, dummy);
        }

        public bool Delete(int position, int modifier, object index, bool Replace, object replace_object, object dummy)
        {
            return ((WelvirioContainer)pt_array).Delete(position, modifier, index, Replace, replace_object, dummy);
        }

        public object Find(object find_object, int start_pos, int direction, object index, int search_type, int search_tag_type)
        {
            return ((WelvirioContainer)pt_array).Find(find_object, start_pos, direction, index, search_type, search_tag_type);
        }

        public object FindBy(int count, int start, object index)
        {
            return ((WelvirioContainer)pt_array).FindBy(count, start, index);
        }

        public int GetSizeI()
        {
            return ((WelvirioContainer)pt_array).GetSizeI();
        }

        /// <summary>
        /// Builds the object entirely from the stream carried by msg, using the same routine that
        /// writes it.
        /// </summary>
        [DebuggerHidden]
        internal WelvirioPolygon(WelvirioMessage msg)
        {
            obID = 8;
            obSubType = 3;
            pyReadWrite(msg);
        }

        /// <summary>
        /// One routine serves both directions: rw 36 writes each field, and any other rw reads it
        /// back in the same order. The order is open_type, fill_type, edge color, fill color,
        /// thickness, line type, points, shading, tail_number, exclude_segment, convex,
        /// anti_aliasing, so reordering breaks existing streams. For message id 37, the revision
        /// decides which fields exist and which get defaults.
        /// </summary>
        int pyReadWrite(WelvirioMessage msg)
        {
            WelvirioStream stream = ((WelvirioSLMessage)msg).stream;
            if (stream.rw == 36)
                stream.WriteObject(open_type);
            else
                open_type = stream.ReadObject();

            if (stream.rw == 36)
                stream.WriteObject(fill_type);
            else
                fill_type = stream.ReadObject();

            if (stream.rw == 36)
                stream.WriteObject(edge_color);
            else
                edge_color = stream.ReadObject();

            if (stream.rw == 36)
                stream.WriteObject(fill_color);
            else
                fill_color = stream.ReadObject();

            if (stream.rw == 36)
                stream.WriteObject(thickness);
            else
                thickness = stream.ReadObject();

            if (stream.rw == 36)
                stream.WriteObject(line_type);
            else
                line_type = stream.ReadObject();

            if (stream.rw == 36)
                stream.WriteObject(pt_array);
            else
                pt_array = stream.ReadObject();

            // Below revision 97 a single filled byte stands in place of shading. Nonzero maps to
            // shading 0 and zero to 2, and writing in this branch emits 0 because polygon_filled
            // starts false.
            if (msg.id == 37 &&
                ((WelvirioSLMessage)msg).revision < 97)
            {
                bool polygon_filled = false;

                if (stream.rw == 36)
                    stream.WriteByte(polygon_filled ? (byte)1 : (byte)0);
                else
                    polygon_filled = (stream.ReadByte() != 0);

                if (polygon_filled)
                    shading = 0;
                else
                    shading = 2;
            }
            else if (stream.rw == 36)
                stream.WriteByte(shading);
            else
                shading = stream.ReadByte();

            if (stream.rw == 36)
                stream.WriteByte(tail_number);
            else
                tail_number = stream.ReadByte();

            // Streams below revision 60 carry no exclude_segment, so nothing is read and it is set
            // to -1.
            if (msg.id == 37 &&
                ((WelvirioSLMessage)msg).revision < 60)
            {
                exclude_segment = -1;
            }
            else if (stream.rw == 36)
                stream.WriteInt(exclude_segment);
            else
                exclude_segment = stream.ReadInt();

            // Below revision 19 an open type of 2.0 is rewritten to 0. This runs after open_type
            // was streamed, so it needs a WelvirioDDataValue inside.
            if (msg.id == 37 &&
                ((WelvirioSLMessage)msg).revision < 19)
            {
                if (((WelvirioDDataValue)((WelvirioDataPoint)open_type).data_obj).value == 2.0)
                {
                    ((WelvirioDDataValue)((WelvirioDataPoint)open_type).data_obj).value = 0;
                }
            }

            // Below revision 26 the loaded point array goes through cpStripToSimple, as in the
            // public constructor.
            if (msg.id == 37 &&
                ((WelvirioSLMessage)msg).revision < 26)
                WelvirioUtil.cpStripToSimple(pt_array);

            // Below revision 63 neither byte is streamed, and they take the constructor's defaults
            // of 0 and 15.
            if (msg.id == 37 &&
                ((WelvirioSLMessage)msg).revision < 63)
            {
                convex = 0;
                anti_aliasing = 15;
            }
            else
            {
                if (stream.rw == 36)  // write
                    stream.WriteByte(convex);
                else
                    convex = stream.ReadByte();

                if (stream.rw == 36)  // write
                    stream.WriteByte(anti_aliasing);
                else
                    anti_aliasing = stream.ReadByte();
            }

            return 0;
        }

        /// <summary>
        /// Attributes are set up before points. The normal vector is created here only if missing,
        /// so pyDISetup and GOpyCalcLightCoeff can write and read it.
        /// </summary>
        int pyHISetup(WelvirioMessage msg)
        {
            pyTraverseNoCP(msg);
            pyTraverseCP(msg);
            if (normal_vector == null)
                normal_vector = new WelvirioPoint();
            return 0;
        }

        /// <summary>
        /// Same traversal as pyHISetup, without touching normal_vector.
        /// </summary>
        int pyReset(WelvirioMessage msg)
        {
            pyTraverseNoCP(msg);
            pyTraverseCP(msg);
            return 0;
        }

        /// <summary>
        /// Sets up only the attributes the current fill type uses. It widens the message's pickable
        /// value while the points are traversed and restores it afterwards. It then computes the
        /// normal and light coefficient for polygons of three or more points.
        /// </summary>
        int pyDISetup(WelvirioMessage msg)
        {
            WelvirioObject viewport;
            int save_pickable, pt_array_size, fill_type_value;

            save_pickable = ((WelvirioDISetupMessage)msg).pickable;

            viewport = this.viewport;
            pt_array_size = ((WelvirioDynArray)pt_array).size;

            // fill_type is set up first so that the xf_value read on the next line is current for
            // this pass.
            fill_type.obSendMessage(msg);
            fill_type_value = (int)((WelvirioDDataPoint)fill_type).xf_value;
            // A two-point polygon sets up its edge attributes even when fill bit 1 is clear.
            if (pt_array_size == 2 || (fill_type_value & 1) != 0)
            {
                thickness.obSendMessage(msg);
                line_type.obSendMessage(msg);
                open_type.obSendMessage(msg);
                edge_color.obSendMessage(msg);
                // With the edge bit set, pickable follows thickness and adds one above 1. For
                // example, thickness 4 gives 5, while thickness 1 or 0 gives 1.
                if (((int)((WelvirioDDataPoint)fill_type).xf_value & 1) != 0)
                {
                    ((WelvirioDISetupMessage)msg).pickable = (int)((WelvirioDDataPoint)thickness).xf_value;
                    if (((WelvirioDISetupMessage)msg).pickable > 1)
                        ((WelvirioDISetupMessage)msg).pickable++;
                    else
                        ((WelvirioDISetupMessage)msg).pickable = 1;
                }
                else
                    ((WelvirioDISetupMessage)msg).pickable = 1;
            }
            else
                ((WelvirioDISetupMessage)msg).pickable = 1;


            // fill_color is set up when bit 2 is set, or when bits 1 and 4 are both set. For
            // example, 5 qualifies and 4 does not.
            if ((fill_type_value & 2) != 0 ||
                (fill_type_value & 5) == 5)
                fill_color.obSendMessage(msg);

            // Points see the adjusted pickable, and the saved value is put back right after.
            pyTraverseCP(msg);
            ((WelvirioDISetupMessage)msg).pickable = save_pickable;

            // Fewer than three points define no plane, so lighting is skipped and cos_a is 1.0.
            if (pt_array_size < 3)
            {
                cos_a = 1.0;
                return 0;
            }

            // Lighting applies when the viewport has a light of nonzero type and a drawn part has
            // its shading bit set: fill bit 2 with shading bit 2, or fill bit 1 with shading bit
            // 1. For example, fill 2 with shading 2 and a type-1 light is true, and fill 1 with
            // shading 2 is false.
            bool need_light = (((WelvirioViewport)viewport).light_obj == null ? 0 : ((WelvirioLight)((WelvirioViewport)viewport).light_obj).light_type) != 0 &&
                ((fill_type_value & 2) != 0 &&
                    (shading & 2) != 0 ||
                    (fill_type_value & 1) != 0 &&
                    (shading & 1) != 0);
            // The stored normal is refreshed when iterate_all is set or lighting uses it. With
            // world shading, GOpyCalcLightCoeff computes its own vector instead.
            if (((WelvirioDISetupMessage)msg).iterate_all || (need_light && !(((WelvirioViewport)viewport).light_obj != null && ((WelvirioLight)((WelvirioViewport)viewport).light_obj).world_shading)))
                WelvirioUtil.GetPolygonNormalVector(this, normal_vector);

            if (need_light)
                cos_a = GOpyCalcLightCoeff();
            else
                cos_a = 1.0;

            return 0;
        }

        /// <summary>
        /// Sends msg to all six attribute objects in a fixed order, so all of them must be
        /// non-null.
        /// </summary>
        int pyTraverseNoCP(WelvirioMessage msg)
        {
            edge_color.obSendMessage(msg);
            fill_color.obSendMessage(msg);
            thickness.obSendMessage(msg);
            line_type.obSendMessage(msg);
            fill_type.obSendMessage(msg);
            open_type.obSendMessage(msg);
            return 0;
        }

        /// <summary>
        /// Point-level messages go through WelvirioMessage.Traverse rather than straight to the
        /// array object.
        /// </summary>
        int pyTraverseCP(WelvirioMessage msg)
        {
            WelvirioMessage.Traverse(pt_array, msg);
            return 0;
        }

        /// <summary>
        /// Unlike pyTraverseCP, the array object itself receives the message after the attributes.
        /// </summary>
        int pyTraverseSaved(WelvirioMessage msg)
        {
            pyTraverseNoCP(msg);
            pt_array.obSendMessage(msg);
            return 0;
        }

        /// <summary>
        /// Any change other than edge color, fill color or line type counts as geometric. That
        /// includes thickness, fill type, open type and the points.
        /// </summary>
        int pyChange(WelvirioMessage msg)
        {
            WelvirioObject changed_obj = ((WelvirioBaseChangeMessage)msg).changed_object;

            if (changed_obj != edge_color &&
                changed_obj != fill_color &&
                changed_obj != line_type)
                geometry_changed = true;
            return 0;
        }

        /// <summary>
        /// Returns 1 when the selection rectangle hits the polygon and 0 otherwise. Arrays with
        /// fewer than two points count as hit. Edges are padded by half the thickness only when the
        /// edge bit is set.
        /// </summary>
        int pyIsSelected(WelvirioMessage msg)
        {
            WelvirioCube sel_rect;
            object pt1 = null, pt2;
            int fill_type_value, open_type_value, i, size, half_width;
            int tail_number;

            sel_rect = ((WelvirioBaseSelectionMessage)msg).select_rect;

            WelvirioDynArray pt_array = (WelvirioDynArray)this.pt_array;
            size = pt_array.size;
            if (size < 2)
                return 1;

            fill_type_value = (int)((WelvirioDDataPoint)fill_type).xf_value;
            open_type_value = (int)((WelvirioDDataPoint)open_type).xf_value;
            // Integer division truncates, so thickness 5 gives a padding of 2.
            if ((fill_type_value & 1) != 0)
                half_width = (int)((WelvirioDDataPoint)thickness).xf_value / 2;
            else
                half_width = 0;

            // This local copy hides the field for the rest of the method.
            tail_number = this.tail_number;

            // Traverse over the edges. pt1 and pt2 are the endpoints of
            // the line under consideration
            if ((fill_type_value & 2) != 0 || 
               ((fill_type_value & 1) != 0 && open_type_value != 2))
            {
                // Open type 2 leaves these edges unpadded, which matters when the fill bit alone
                // lets the loop run.
                int adj = 0;
                if (open_type_value != 2)
                    adj = half_width;

                pt1 = pt_array.array[0];
                for (i = 0; i < size - 1 - tail_number; i++)
                {
                    pt2 = pt1;
                    pt1 = pt_array.array[i + 1];

                    if (WelvirioLineIntersectsRect(((WelvirioGDataPoint)pt2).xf_value,
                                               ((WelvirioGDataPoint)pt1).xf_value,
                                               adj, sel_rect))
                        return 1;
                }
            }

            // Wrap around if filled or edge and not open on last point
            if ((fill_type_value & 2) != 0 ||
                ((fill_type_value & 1) != 0 && open_type_value != 1))
            {
                int adj = 0;
                if (open_type_value != 1)
                    adj = half_width;

                if (pt1 == null)
                    pt1 = pt_array.array[size - 1 - tail_number];
                for (i = size - 1 - tail_number; i < size; i++)
                {
                    pt2 = pt1;
                    if (i + 1 == size)
                        pt1 = pt_array.array[0];
                    else
                        pt1 = pt_array.array[i + 1];

                    if (WelvirioLineIntersectsRect(((WelvirioGDataPoint)pt2).xf_value,
                                               ((WelvirioGDataPoint)pt1).xf_value,
                                               adj, sel_rect))
                        return 1;
                }
            }
            // No edge was hit, so a filled polygon is hit only if the rectangle's first corner
            // lies inside it.
            if ((fill_type_value & 2) != 0)
            {
                if (!PointInsidePolygonNoBorder(sel_rect.p1))
                    return 0;
                else
                    return 1;
            }

            return 0;
        }

        /// <summary>
        /// Even-odd test that counts how many edges pt_vert_crosses_line reports for the point. The
        /// closing edge from the last point to the first is skipped when those points coincide. For
        /// the square (0,0),(10,0),(10,10),(0,10) and point (5,5), only the top edge counts, giving
        /// 1 crossing, so the point is inside.
        /// </summary>
        [DebuggerHidden]
        internal bool PointInsidePolygonNoBorder(WelvirioPoint point)
        {
            object pt1, pt2;
            WelvirioDynArray pt_array = (WelvirioDynArray)this.pt_array;

            // The array's shared current_index cursor is reset and advanced here, so any cursor
            // position held before the call is lost.
            pt_array.current_index = -1;
            pt1 = pt_array.array[++pt_array.current_index];
            WelvirioPoint pt1_value = ((WelvirioGDataPoint)pt1).xf_value;

            int crossings = 0;
            int size = pt_array.size;
            for (int i = 0; i < size - 1; ++i)
            {
                WelvirioPoint pt_value = pt1_value;

                pt2 = pt_array.array[++pt_array.current_index];
                pt1_value = ((WelvirioGDataPoint)pt2).xf_value;
                if (pt_vert_crosses_line(point, pt_value, pt1_value))
                    crossings++;
            }

            // Close polygon
            WelvirioPoint pt_value2 = pt1_value;
            pt_array.current_index = -1;
            pt2 = pt_array.array[++pt_array.current_index];
            pt1_value = ((WelvirioGDataPoint)pt2).xf_value;
            if (pt_value2.x != pt1_value.x || pt_value2.y != pt1_value.y)
                if (pt_vert_crosses_line(point, pt_value2, pt1_value))
                    crossings++;

            // An odd count means inside.
            if (crossings % 2 != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reports whether the segment pt1-pt2 lies above pt along the vertical through it. The x
        /// range is half-open, excluding the left end and including the right, so a vertex shared
        /// by two edges is counted once. Vertical or near-vertical segments never count. Each exit
        /// returns the borrowed cache box first.
        /// </summary>
        bool pt_vert_crosses_line(WelvirioPoint pt, WelvirioPoint pt1, WelvirioPoint pt2)
        {
            WelvirioCube pt_line_r = (WelvirioCube)WelvirioUtil.GetCacheObject(2);

            if (pt1.x < pt2.x)
            {
                pt_line_r.p1.x = pt1.x;
                pt_line_r.p2.x = pt2.x;
            }
            else
            {
                pt_line_r.p1.x = pt2.x;
                pt_line_r.p2.x = pt1.x;
            }
            if (pt1.y < pt2.y)
            {
                pt_line_r.p1.y = pt1.y;
                pt_line_r.p2.y = pt2.y;
            }
            else
            {
                pt_line_r.p1.y = pt2.y;
                pt_line_r.p2.y = pt1.y;
            }

            // pt's x is outside the segment's x span, so there can be no crossing.
            if (!(pt.x >= pt_line_r.p1.x && pt.x <= pt_line_r.p2.x))
            {
                if (pt_line_r != null) { WelvirioUtil.FreeCacheObject(pt_line_r, 2); pt_line_r = null; }
                return false;
            }

            // The left end is excluded to keep the x range half-open.
            if (pt.x == pt_line_r.p1.x)
            {
                if (pt_line_r != null) { WelvirioUtil.FreeCacheObject(pt_line_r, 2); pt_line_r = null; }
                return false;
            }

            // If the y is higher than the line, no vertical crossing
            if (pt.y > pt_line_r.p2.y)
            {
                if (pt_line_r != null) { WelvirioUtil.FreeCacheObject(pt_line_r, 2); pt_line_r = null; }
                return false;
            }

            // Compute slope and offset of the border
            double slope, offset;
            bool finite;
            // A vertical segment, or one with |slope| of at least 1e6 below, is marked not finite
            // and reported as no crossing.
            if (pt1.x == pt2.x)
            {
                slope = 1e6;
                offset = pt1.x;
                finite = false;
            }
            else
            {
                slope = (pt2.y - pt1.y) / (pt2.x - pt1.x);
                if ((slope >= 0 ? slope : -slope) < 1e6)
                {
                    offset = pt1.y - slope * pt1.x;
                    finite = true;
                }
                else
                {
                    offset = pt1.x;
                    finite = false;
                }
            }
            if (!finite)
            {
                if (pt_line_r != null) { WelvirioUtil.FreeCacheObject(pt_line_r, 2); pt_line_r = null; }
                return false;
            }
            // If the y is lower than the line, there is an intersection
            if (pt.y < pt_line_r.p1.y)
            {
                if (pt_line_r != null) { WelvirioUtil.FreeCacheObject(pt_line_r, 2); pt_line_r = null; }
                return true;
            }

            if (pt_line_r != null) { WelvirioUtil.FreeCacheObject(pt_line_r, 2); pt_line_r = null; }

            // Height of the segment at pt.x. For example, a segment from (0,10) to (10,20) at x 5
            // gives 15, which is above a point at y 12, so this is a crossing.
            WelvirioPoint ver_pt_val = (WelvirioPoint)WelvirioUtil.GetCacheObject(3);
            ver_pt_val.x = pt.x;
            ver_pt_val.y = slope * ver_pt_val.x + offset;

            // If the verticall line is above the point, then there are crossings
            if (ver_pt_val.y <= pt.y)
            {
                if (ver_pt_val != null) { WelvirioUtil.FreeCacheObject(ver_pt_val, 3); ver_pt_val = null; }
                return false;
            }
            else
            {
                if (ver_pt_val != null) { WelvirioUtil.FreeCacheObject(ver_pt_val, 3); ver_pt_val = null; }
                return true;
            }
        }

        /// <summary>
        /// Staged test with the segment's bounding box padded by half_width on every side. A box
        /// that misses the rectangle returns false, and a box inside it returns true. A steep or
        /// vertical line returns true once the boxes overlap. Otherwise the line is cut at the
        /// rectangle's sides and the padded box of those two points must overlap it.
        /// </summary>
        bool WelvirioLineIntersectsRect(WelvirioPoint pt1, WelvirioPoint pt2, int half_width, WelvirioCube rect)
        {
            double slope = 0, offset;
            WelvirioCube line_r = (WelvirioCube)WelvirioUtil.GetCacheObject(2);

            if (pt1.x < pt2.x)
            {
                line_r.p1.x = pt1.x;
                line_r.p2.x = pt2.x;
            }
            else
            {
                line_r.p1.x = pt2.x;
                line_r.p2.x = pt1.x;
            }
            if (pt1.y < pt2.y)
            {
                line_r.p1.y = pt1.y;
                line_r.p2.y = pt2.y;
            }
            else
            {
                line_r.p1.y = pt2.y;
                line_r.p2.y = pt1.y;
            }

            line_r.p1.x -= half_width;
            line_r.p2.x += half_width;
            line_r.p1.y -= half_width;
            line_r.p2.y += half_width;

            if (!(line_r.p1.x <= rect.p2.x && line_r.p2.x >= rect.p1.x &&
                line_r.p1.y <= rect.p2.y && line_r.p2.y >= rect.p1.y))
            {
                if (line_r != null) { WelvirioUtil.FreeCacheObject(line_r, 2); line_r = null; }
                return false;
            }

            if (line_r.p1.x >= rect.p1.x && line_r.p2.x <= rect.p2.x &&
                line_r.p1.y >= rect.p1.y && line_r.p2.y <= rect.p2.y)
            {
                if (line_r != null) { WelvirioUtil.FreeCacheObject(line_r, 2); line_r = null; }
                return true;
            }
            // For example, segment (0,0)-(10,10) against rectangle (4,0)-(6,2): the boxes overlap,
            // but at x 4 and x 6 the line is at y 4 and y 6, outside y 0..2, so the result is
            // false.
            if (line_r != null) { WelvirioUtil.FreeCacheObject(line_r, 2); line_r = null; }

            // Compute slope and offset
            bool finite;
            if (pt1.x == pt2.x)
            {
                slope = 1e6;
                offset = pt1.x;
                finite = false;
            }
            else
            {
                slope = (pt2.y - pt1.y) / (pt2.x - pt1.x);
                if ((slope >= 0 ? slope : -slope) < 1e6)
                {
                    offset = pt1.y - slope * pt1.x;
                    finite = true;
                }
                else
                {
                    offset = pt1.x;
                    finite = false;
                }
            }
            // With |slope| at or above 1e6 the overlap of the boxes alone decides.
            if (!(finite))
                return true;

            WelvirioPoint left_pt = (WelvirioPoint)WelvirioUtil.GetCacheObject(3);
            WelvirioPoint right_pt = (WelvirioPoint)WelvirioUtil.GetCacheObject(3);

            // Shallow lines are sampled at the rectangle's left and right x, and steep ones at its
            // bottom and top y, which keeps the division by slope away from small values.
            if ((slope >= 0 ? slope : -slope) <= 1.0)
            {
                left_pt.x = rect.p1.x;
                left_pt.y = slope * left_pt.x + offset;
                right_pt.x = rect.p2.x;
                right_pt.y = slope * right_pt.x + offset;
            }
            else
            {
                left_pt.y = rect.p1.y;
                left_pt.x = (left_pt.y - offset) / slope;
                right_pt.y = rect.p2.y;
                right_pt.x = (right_pt.y - offset) / slope;
            }

            WelvirioCube line_r2 = (WelvirioCube)WelvirioUtil.GetCacheObject(2);

            if (left_pt.x < right_pt.x)
            {
                line_r2.p1.x = left_pt.x;
                line_r2.p2.x = right_pt.x;
            }
            else
            {
                line_r2.p1.x = right_pt.x;
                line_r2.p2.x = left_pt.x;
            }
            if (left_pt.y < right_pt.y)
            {
                line_r2.p1.y = left_pt.y;
                line_r2.p2.y = right_pt.y;
            }
            else
            {
                line_r2.p1.y = right_pt.y;
                line_r2.p2.y = left_pt.y;
            }

            line_r2.p1.x -= half_width;
            line_r2.p2.x += half_width;
            line_r2.p1.y -= half_width;
            line_r2.p2.y += half_width;

            if (left_pt != null) { WelvirioUtil.FreeCacheObject(left_pt, 3); left_pt = null; }
            if (right_pt != null) { WelvirioUtil.FreeCacheObject(right_pt, 3); right_pt = null; }

            if (!(line_r2.p1.x <= rect.p2.x && line_r2.p2.x >= rect.p1.x &&
                line_r2.p1.y <= rect.p2.y && line_r2.p2.y >= rect.p1.y))
            {
                if (line_r2 != null) { WelvirioUtil.FreeCacheObject(line_r2, 2); line_r2 = null; }
                return false;
            }
            if (line_r2 != null) { WelvirioUtil.FreeCacheObject(line_r2, 2); line_r2 = null; }
            return true;
        }

        /// <summary>
        /// Uses a world-space normal when the light asks for world shading, otherwise the stored
        /// normal_vector. Light types 1 and 2 compare it with the light vector, and every other
        /// type yields 1.0. Negative results are clamped to 0. It is called only when a light
        /// object exists.
        /// </summary>
        double GOpyCalcLightCoeff()
        {
            WelvirioObject viewport;
            WelvirioPoint normal_vector, world_normal_vector = null;

            viewport = this.viewport;

            if (((WelvirioViewport)viewport).light_obj != null && ((WelvirioLight)((WelvirioViewport)viewport).light_obj).world_shading)
            {
                // Temporary cache vector; both exit paths return it to the cache.
                world_normal_vector = (WelvirioPoint)WelvirioUtil.GetCacheObject(3);
                WelvirioUtil.GetPolygonWorldNormalVector(this, world_normal_vector);
                normal_vector = world_normal_vector;
            }
            else
                normal_vector = this.normal_vector;

            double cos_a;

            switch (((WelvirioViewport)viewport).light_obj == null ? 0 : ((WelvirioLight)((WelvirioViewport)viewport).light_obj).light_type)
            {
                case 1:
                case 2:
                    cos_a = WelvirioUtil.GetVectorsCos2(normal_vector, ((WelvirioLight)((WelvirioViewport)viewport).light_obj).light_vector);
                    if (world_normal_vector != null) { WelvirioUtil.FreeCacheObject(world_normal_vector, 3); world_normal_vector = null; }
                    break;
                default:
                    if (world_normal_vector != null) { WelvirioUtil.FreeCacheObject(world_normal_vector, 3); world_normal_vector = null; }
                    return 1.0;
            }

            if (cos_a < 0)
                cos_a = 0;
            return cos_a;
        }

        /// <summary>
        /// Returns 1 when pt is on the near side of the polygon plane (pt.z at most the projected
        /// z), -1 when behind, and 0 for fewer than three points, a failed projection, or a point
        /// too close to the plane.
        /// </summary>
        [DebuggerHidden]
        internal int PointInFrontOfPolygonPlaneSymm(WelvirioPoint pt)
        {
            if (((WelvirioDynArray)pt_array).size < 3)
                return 0;

            WelvirioDouble val = WelvirioUtil.ProjectPointZ(this, pt);
            if (val == null)
                return 0;

            double plane_z = val.dvalue;
            if (val != null) { WelvirioUtil.FreeCacheObject(val, 4); val = null; }

            // Ensure that projected point is not too close relative to pt. z.
            double den = plane_z + pt.z;
            if (den < 0) den = -den;
            if (den > 1e-6)
            {
                den = (plane_z - pt.z) / den * 2.0;
                if (den < 0) den = -den;
            }
            if (den <= 0.001)
                return 0;    // ignore this point

            if (pt.z <= plane_z)
                return 1;    // pt is in front of polygon plane

            return -1;   // pt is behind the plane
        }

        /// <summary>
        /// Reports an error and returns null below three points, otherwise returns ProjectPointZ's
        /// result.
        /// </summary>
        [DebuggerHidden]
        internal WelvirioDouble pyProjectPointZ(WelvirioPoint point)
        {
            if (((WelvirioDynArray)pt_array).size < 3)
            {
                WelvirioGlobal.ErrorHandler("Plane polygon should have three points.", 0, null);
                return null;
            }
            return WelvirioUtil.ProjectPointZ(this, point);
        }

        /// <summary>
        /// Object attributes come back as the live references held here, and byte or int settings
        /// as new double values. Codes 173 to 183 and 240 are passed on to path, with null when no
        /// path is set. Unknown codes go to the error handler.
        /// </summary>
        public object GetSpecAttribute(int attr_type)
        {
            switch (attr_type)
            {
                case 34:
                case 236:
                    return edge_color;
                case 27:
                    return pt_array;
                case 35:
                    return fill_color;
                case 37:
                    return thickness;
                case 38:
                    return line_type;
                case 32:
                    return fill_type;
                case 36:
                    return open_type;
                case 67:
                    return WelvirioUtil.NewDoubleValue(shading);
                case 128:
                    return WelvirioUtil.NewDoubleValue(tail_number);
                case 238:
                    return WelvirioUtil.NewDoubleValue(exclude_segment);
                case 234:
                    return WelvirioUtil.NewDoubleValue(convex);
                case 242:
                    return WelvirioUtil.NewDoubleValue(anti_aliasing);
                case 173:
                case 174:
                case 175:
                case 176:
                case 177:
                case 178:
                case 179:
                case 180:
                case 181:
                case 182:
                case 183:
                case 240:
                    if (path == null)
                        return null;
                    return ((WelvirioInterface)path).GetSpecAttribute(attr_type);
                case 184:   // Can't modify, but can get
                    return path;
            }
            WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
            return null;
        }

        /// <summary>
        /// An existing attribute whose obID is 3 is updated in place through SetAttr. Any other
        /// attribute is replaced by attr, and the result tells whether attr was non-null. Numeric
        /// settings pass through a byte cast, so 2.7 is stored as 2. Path codes return true without
        /// effect when no path is set.
        /// </summary>
        public bool SetSpecAttribute(int attr_type, object attr)
        {
            switch (attr_type)
            {
                case 34:
                case 236:
                    if (edge_color != null && edge_color.obID == 3)
                    {
                        return WelvirioAttribute.SetAttr(edge_color, attr);
                    }
                    else
                    {
                        return (edge_color = (WelvirioObject)attr) != null;
                    }
                case 27:
                    // The new array is stored as given; no strip step runs and no change flag is
                    // set here.
                    pt_array = (WelvirioObject)attr;
                    return true;
                case 35:
                    if (fill_color != null && fill_color.obID == 3)
                    {
                        return WelvirioAttribute.SetAttr(fill_color, attr);
                    }
                    else
                    {
                        return (fill_color = (WelvirioObject)attr) != null;
                    }
                case 37:
                    if (thickness != null && thickness.obID == 3)
                    {
                        return WelvirioAttribute.SetAttr(thickness, attr);
                    }
                    else
                    {
                        return (thickness = (WelvirioObject)attr) != null;
                    }
                case 38:
                    if (line_type != null && line_type.obID == 3)
                    {
                        return WelvirioAttribute.SetAttr(line_type, attr);
                    }
                    else
                    {
                        return (line_type = (WelvirioObject)attr) != null;
                    }
                case 32:
                    if (fill_type != null && fill_type.obID == 3)
                    {
                        return WelvirioAttribute.SetAttr(fill_type, attr);
                    }
                    else
                    {
                        return (fill_type = (WelvirioObject)attr) != null;
                    }
                case 36:
                    if (open_type != null && open_type.obID == 3)
                    {
                        return WelvirioAttribute.SetAttr(open_type, attr);
                    }
                    else
                    {
                        return (open_type = (WelvirioObject)attr) != null;
                    }
                case 67:
                    shading = (byte)((WelvirioDouble)attr).dvalue;
                    return true;
                case 128:
                    tail_number = (byte)((WelvirioDouble)attr).dvalue;
                    return true;
                case 238:
                    exclude_segment = (byte)((WelvirioDouble)attr).dvalue;
                    return true;
                case 234:
                    convex = (byte)((WelvirioDouble)attr).dvalue;
                    return true;
                case 242:
                    anti_aliasing = (byte)((WelvirioDouble)attr).dvalue;
                    return true;
                case 173:
                case 174:
                case 175:
                case 176:
                case 177:
                case 178:
                case 179:
                case 180:
                case 181:
                case 182:
                case 183:
                case 240:
                    if (path == null)
                        return true;
                    return ((WelvirioInterface)path).SetSpecAttribute(attr_type, attr);
                case 184:
                    path = (WelvirioObject)attr;
                    return true;
            }
            WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
            return false;
        }

        /// <summary>
        /// Dispatches on message id. Ids not listed return 0 without doing anything.
        /// </summary>
        public int SendMessage(WelvirioMessage msg)
        {
            switch (msg.id)
            {
                /* First for read/write */
                case 36:
                    return pyReadWrite(msg);

                case 5:
                    return pyHISetup(msg);

                case 7:
                    return pyReset(msg);

                case 6:
                    return pyDISetup(msg);

                case 19:
                    return pyChange(msg);

                case 38:
                    return WelvirioXDraw.pyDraw(this, msg);
                case 39:
                    return WelvirioXDraw.pyPSDraw(this, msg);
                case 16:
                    return obAddToDrawList(msg);
                case 17:
                    return obDeleteFromDrawList(msg);

                case 22:
                case 23:
                    return pyIsSelected(msg);

                // These ids reach only the points, through Traverse.
                case 24:
                case 25:
                case 26:
                    return pyTraverseCP(msg);

                // These ids reach the attributes and then the array object itself.
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 41:
                    return pyTraverseSaved(msg);
            }
            return 0;
        }
    }
}
