/*
 * Builds a surface from a grid of generated points and quads spanning three corner points. It also
 * keeps the marker and polygon templates, the row and column factors and two on/off flags as
 * children, and every other object it holds is generated from these. SendMessage drives
 * everything. Type 5 builds the grid point array and a two-slot container of polygon and marker
 * clones (psHICreate). Type 6 then places the grid points between the corners and, in Z-sort mode,
 * reorders the drawn items (psDICreate, psZSort). Type 7 drops the generated objects. Type 19
 * records what changed. Type 5 must come before type 6, because psDICreate reads pt_array and
 * psZSort reads the sort array that psZSortSetup attaches during type 5.
 */
using System.Diagnostics;

namespace MiveMex
{

    public class WelvirioPolySurface : WelvirioDrawable, WelvirioInterface
    {
        // This file's names for the inherited object class and regeneration flag (a006), and its own layout flags.
        byte sub_type { get => obj_flags; set => obj_flags = value; }
        bool is_static { get => a006; set => a006 = value; }
        /// <summary>
        /// Both flags are only set, by psChange: prepared goes false when a factor or flag changes,
        /// and modified goes true for any other child.
        /// </summary>
        bool prepared, modified;
        /// <summary>
        /// Container type value that marks a WelvirioList; every traversal here treats any other
        /// container as a WelvirioDynArray.
        /// </summary>
        private const int LIST_TYPE = 10;
        /// <summary>
        /// A child of this type is updated in place through WelvirioAttribute.SetAttr instead of
        /// being replaced by SetSpecAttribute.
        /// </summary>
        private const int ATTR_OBJ_TYPE = 3;

        /// <summary>
        /// Data point whose truncated value, when nonzero, makes psHICreate build one marker clone
        /// per grid point.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject draw_markers_obj;
        /// <summary>
        /// Data point whose truncated value, when nonzero, makes psHICreate build rows * columns
        /// polygon clones; psZSort reads it too.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject draw_lines_obj;
        /// <summary>
        /// Marker template; its data object is cloned into the grid points, and the marker itself
        /// is cloned per grid point when markers are drawn.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject point_obj;
        /// <summary>
        /// Polygon template cloned once per grid cell; some attribute ids are forwarded to it, and
        /// its point array is marked not_saveable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject polygon_obj;
        /// <summary>
        /// Corner points, each a GEOM_XR data point: pt1 is the origin, pt2 spans the columns, pt3
        /// spans the rows (see psDICreate).
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject pt1_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject pt2_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject pt3_obj;
        /// <summary>
        /// Data points whose values, truncated to int and clamped at 0, give the number of rows and
        /// columns of cells; the defaults are 1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject row_factor_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject col_factor_obj;

        /// <summary>
        /// Generated array of (rows + 1) * (columns + 1) grid points in row-major order; not saved,
        /// and rebuilt by psHICreate.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject pt_array;

        /// <summary>
        /// Generated container of at most two arrays, polygons first and then markers; psZSort's
        /// array hangs off its first field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject drawn_obj;

        /// <summary>
        /// Passed to every obCloneTop in psHICreate; saved as one byte after the child objects.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte generate_all;


        // Constructor

        public WelvirioPolySurface( WelvirioObject point_obj_p, WelvirioObject polygon_obj_p, WelvirioObject pt_array_p )
        {
            // Each of the three constructors sets this same type and sub_type pair first; only
            // this one calls obCreate.
            type = 25;
            sub_type = 3;
            obCreate();

            // Default for new surfaces; files older than disk version 23 also fall back to 1 in
            // psReadWrite.
            generate_all = (byte)1;

            point_obj = point_obj_p;
            polygon_obj = polygon_obj_p;

            int size;

            // The input may be a list or a dynamic array. Its size is read and its cursor rewound,
            // so the next three reads start at the first element; the caller's cursor is left
            // moved.
            if( pt_array_p != null )
            {
                size = ( pt_array_p.type == LIST_TYPE ?
                         ( (WelvirioList)(object)pt_array_p ).size :
                         ( (WelvirioDynArray)(object)pt_array_p ).size );

                if( pt_array_p.type == LIST_TYPE )
                    ((WelvirioList)(object)pt_array_p).current_index = ((WelvirioList)(object)pt_array_p).start;
                else
                    ((WelvirioDynArray)(object)pt_array_p).current_index = -1;
            }
            else
                size = 0;

            // Up to three leading elements become the raw corners. For example, with two elements
            // pt3_obj stays null here.
            if( size > 0 )
                pt1_obj = (WelvirioObject)( pt_array_p.type != LIST_TYPE ?
                                       ((WelvirioDynArray)(object)pt_array_p).array[ ++((WelvirioDynArray)(object)pt_array_p).current_index ] :
                                       ((WelvirioList)(object)pt_array_p).lsGetElemSetNext() );
            else
                pt1_obj = null;
            if( size > 1 )
                pt2_obj = (WelvirioObject)( pt_array_p.type != LIST_TYPE ?
                                       ((WelvirioDynArray)(object)pt_array_p).array[ ++((WelvirioDynArray)(object)pt_array_p).current_index ] :
                                       ((WelvirioList)(object)pt_array_p).lsGetElemSetNext() );
            else
                pt2_obj = null;
            if( size > 2 )
                pt3_obj = (WelvirioObject)( pt_array_p.type != LIST_TYPE ?
                                       ((WelvirioDynArray)(object)pt_array_p).array[ ++((WelvirioDynArray)(object)pt_array_p).current_index ] :
                                       ((WelvirioList)(object)pt_array_p).lsGetElemSetNext() );
            else
                pt3_obj = null;

            // Each corner, even a null one, is wrapped in a GEOM_XR data point, so after this
            // constructor pt1..pt3 are never null and psTraversePart can message them directly.
            pt1_obj = new WelvirioGDataPoint
                            ( WelvirioRole.GEOM_XR, pt1_obj );

            // Set the point reference
            pt2_obj = new WelvirioGDataPoint
                            ( WelvirioRole.GEOM_XR, pt2_obj );

            // Set the point reference
            pt3_obj = new WelvirioGDataPoint
                            ( WelvirioRole.GEOM_XR, pt3_obj );

            // With rows = columns = 1, markers off and lines on, a new surface draws a single quad
            // and no markers.
            row_factor_obj = new WelvirioDDataPoint
                                 ( WelvirioRole.UNDEFINED_XR, null );

            ((WelvirioDDataValue)((WelvirioDataPoint)row_factor_obj).data_obj).value = 1;

            col_factor_obj = new WelvirioDDataPoint
                                 ( WelvirioRole.UNDEFINED_XR, null );

            ((WelvirioDDataValue)((WelvirioDataPoint)col_factor_obj).data_obj).value = 1;

            draw_markers_obj = new WelvirioDDataPoint
                                   ( WelvirioRole.UNDEFINED_XR, null );

            ((WelvirioDDataValue)((WelvirioDataPoint)draw_markers_obj).data_obj).value = 0;

            draw_lines_obj = new WelvirioDDataPoint
                                 ( WelvirioRole.UNDEFINED_XR, null );

            ((WelvirioDDataValue)((WelvirioDataPoint)draw_lines_obj).data_obj).value = 1;


            // Default marker template; its data object gets the name "Point", which psHICreate
            // turns into grid point names "Point0", "Point1" and so on.
            if( point_obj == null)
            {
                point_obj = new WelvirioMarker();

                WelvirioDataPoint dp = (WelvirioDataPoint) ((WelvirioMarker)point_obj).pdata_obj;
                WelvirioObject obj = dp.data_obj;
                obj.name = "Point";
            }

            // Without a template, a closed polygon named "Polygon" is built. A supplied template
            // has any points flushed, so it holds none before psHICreate adds four corner
            // references to each clone.
            if( polygon_obj == null )
            {
                polygon_obj = new WelvirioPolygon( -1, (WelvirioObject)null ); // Closed quad  

                ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioPolygon)polygon_obj).open_type).data_obj).value = 0;
                polygon_obj.name = "Polygon";
            }

            else if( ( (WelvirioDynArray) ( (WelvirioPolygon)polygon_obj).pt_array).size != 0 )
                ( (WelvirioBasicContainer) ( (WelvirioPolygon)polygon_obj).pt_array).Flush(0);

            ( (WelvirioDynArray) ( (WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
        }

        // Copy
        public WelvirioObject Clone( WelvirioMessage msg )
        {
            // Deep copy through the private copy constructor; the generated pt_array and drawn_obj
            // are not copied and stay null until the next setup.
            return new WelvirioPolySurface(this, msg);
        }

        // Copy from orig_obj, for copy
        private WelvirioPolySurface( WelvirioObject orig_obj, WelvirioMessage msg )
        {
            // Every non-null child of the original is cloned with the same message; a null child
            // stays null.
            type = 25;
            sub_type = 3;

            // The flag is copied as is, so the clone generates with the same obCloneTop setting.
            generate_all = ((WelvirioPolySurface)orig_obj).generate_all;

            // The factor and flag data points are cloned first, then the templates, then the three
            // corners.
            draw_markers_obj = ( ((WelvirioPolySurface)orig_obj).draw_markers_obj == null ) ? null :
                               ((WelvirioPolySurface)orig_obj).draw_markers_obj.obClone(msg);

            draw_lines_obj = ( ((WelvirioPolySurface)orig_obj).draw_lines_obj == null ) ? null :
                             ((WelvirioPolySurface)orig_obj).draw_lines_obj.obClone(msg);

            row_factor_obj = ( ((WelvirioPolySurface)orig_obj).row_factor_obj == null ) ? null :
                             ((WelvirioPolySurface)orig_obj).row_factor_obj.obClone(msg);

            col_factor_obj = ( ((WelvirioPolySurface)orig_obj).col_factor_obj == null ) ? null :
                             ((WelvirioPolySurface)orig_obj).col_factor_obj.obClone(msg);

            point_obj = ( ((WelvirioPolySurface)orig_obj).point_obj == null ) ? null :
                        ((WelvirioPolySurface)orig_obj).point_obj.obClone(msg);

            polygon_obj = ( ((WelvirioPolySurface)orig_obj).polygon_obj == null ) ? null :
                          ((WelvirioPolySurface)orig_obj).polygon_obj.obClone(msg);

            pt1_obj = ( ((WelvirioPolySurface)orig_obj).pt1_obj == null ) ? null :
                      ((WelvirioPolySurface)orig_obj).pt1_obj.obClone(msg);

            pt2_obj = ( ((WelvirioPolySurface)orig_obj).pt2_obj == null ) ? null :
                      ((WelvirioPolySurface)orig_obj).pt2_obj.obClone(msg);

            pt3_obj = ( ((WelvirioPolySurface)orig_obj).pt3_obj == null ) ? null :
                      ((WelvirioPolySurface)orig_obj).pt3_obj.obClone(msg);

            ( (WelvirioDynArray) ( (WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
        }

        // Create from the saved data
        [DebuggerHidden]
        internal WelvirioPolySurface( WelvirioMessage msg )
        {
            // All children and generate_all come from the stream. polygon_obj must be present in
            // the data, because the next statement casts it to reach its point array.
            type = 25;
            sub_type = 3;

            psReadWrite( msg );

            ( (WelvirioDynArray) ( (WelvirioPolygon)polygon_obj).pt_array).not_saveable = true;
        }

        // Used when this object is saved into or loaded from the binary file.
        private int psReadWrite( WelvirioMessage msg )
        {
            // Saving and loading share one routine. A stream message type of 36 writes each field,
            // any other type reads it, so both directions keep the same field order.
            WelvirioStream stream = ((WelvirioSLMessage)msg).stream;
            int save_req = stream.msg_type;

            // Field order on disk: markers flag, lines flag, row factor, column factor, marker
            // template, polygon template, pt1, pt2, pt3, then the generate_all byte.
            if( save_req == 36 )
                stream.WriteObject( draw_markers_obj );
            else
                draw_markers_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( draw_lines_obj );
            else
                draw_lines_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( row_factor_obj );
            else
                row_factor_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( col_factor_obj );
            else
                col_factor_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( point_obj );
            else
                point_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( polygon_obj );
            else
                polygon_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( pt1_obj );
            else
                pt1_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( pt2_obj );
            else
                pt2_obj = stream.ReadObject();

            if( save_req == 36 )
                stream.WriteObject( pt3_obj );
            else
                pt3_obj = stream.ReadObject();

            // For message type 37 with a disk version below 23, no byte is read and generate_all
            // takes its default of 1; every other case writes or reads the byte.
            if( msg.msg_type == 37 &&
                ( (WelvirioSLMessage)msg).disk_version < 23 )
            {
                generate_all = (byte)1; // Default value for old files
            }
            else
            {
                if( save_req == 36 )
                    stream.WriteByte( generate_all );
                else
                    generate_all = stream.ReadByte();
            }

            // Always returns 0; stream failures are not reported through this value.
            return 0; // OK
        }


        /// <summary>
        /// Handles message 5. It passes the message to the saved children, builds the generated
        /// grid, passes the message to the new objects, then prepares Z-sorting.
        /// </summary>
        private int psHISetup( WelvirioMessage msg )
        {
            // Traverse all the children
            psTraverseSaved( msg );

            // psHICreate may leave drawn_obj and pt_array null when there is nothing to draw,
            // hence the null checks that follow.
            psHICreate( msg );

            if( drawn_obj != null )
                drawn_obj.obSendMessage( msg );
            if( pt_array != null )
                pt_array.obSendMessage( msg );

            // Z-sort mode (4) needs the sort array attached to drawn_obj before psZSort runs on
            // message 6.
            if( sort_type == 4 )
            {
                // Z-sort, prep a temp point array first.
                psZSortSetup();
            }

            return 0; // OK
        }

        // Reset
        private int psReset( WelvirioMessage msg )
        {
            // Traverse all the children
            psTraverseSaved( msg );

            // The generated objects get the message before they are dropped, so they can act on it
            // while still reachable.
            if( drawn_obj != null )
                drawn_obj.obSendMessage( msg );
            if( pt_array != null )
                pt_array.obSendMessage( msg );

            // Flush the generated objects
            drawn_obj = null;
            // After this a message 6 finds no pt_array, and psDICreate returns without moving any
            // points.
            pt_array = null;

            return 0; // OK
        }


        // Traverse particular messages
        private int psTraverseAll( WelvirioMessage msg )
        {
            // Traverse all the children
            psTraverseSaved( msg );

            // Unlike psHISetup, the point array gets the message before the drawn container.
            if( pt_array != null )
                pt_array.obSendMessage( msg );
            if( drawn_obj != null )
                drawn_obj.obSendMessage( msg );

            return 0; // OK
        }


        /// <summary>
        /// Handles message 6. Grid point positions are computed only while is_static is false;
        /// psChange clears it when a corner or template changes, and setting it afterwards skips
        /// the recomputation on later setups.
        /// </summary>
        private int psDISetup( WelvirioMessage msg )
        {
            // Traverse all the children except point and polygon
            psTraversePart( msg );

            // The templates are left out, because only their generated clones take part in display
            // setup.
            if( !is_static )
            {
                psDICreate( msg );
                is_static = true;
            }

            if( drawn_obj != null )
                drawn_obj.obSendMessage( msg );

            // Reordering runs every time, not only when points moved, because it depends on the
            // current corner positions.
            if( sort_type == 4 )
                psZSort();

            return 0; // OK
        }

        // Traverse all children, but point and polygon
        private int psTraversePart( WelvirioMessage msg )
        {
            // Traverse points and factors ref-ed by this object
            row_factor_obj.obSendMessage( msg );
            // Each of these fields is dereferenced without a null check; the public constructor
            // always sets all seven.
            col_factor_obj.obSendMessage( msg );
            draw_markers_obj.obSendMessage( msg );
            draw_lines_obj.obSendMessage( msg );
            pt1_obj.obSendMessage( msg );
            pt2_obj.obSendMessage( msg );
            pt3_obj.obSendMessage( msg );

            return 0; // OK
        }


        /// <summary>
        /// Passes the message only to the three corner data points.
        /// </summary>
        private int psTraverseCP( WelvirioMessage msg )
        {
            // Traverse points ref-ed by this object
            pt1_obj.obSendMessage( msg );
            pt2_obj.obSendMessage( msg );
            pt3_obj.obSendMessage( msg );

            return 0; // OK
        }


        // Traverse drawn_obj
        private int psTraverseDrawnObj( WelvirioMessage msg )
        {
            // Returns the drawn container's own result, or 0 when nothing is generated.
            return drawn_obj != null ? drawn_obj.obSendMessage( msg ) : 0;
        }


        // Traverse all points
        private int psTraverseAllPoints( WelvirioMessage msg )
        {
            // Corners first, then the generated polygons and markers, which hold the grid point
            // references.
            psTraverseCP( msg );

            if( drawn_obj != null )
                drawn_obj.obSendMessage( msg ); // poly points

            return 0; // OK
        }


        // Traverse saved children only
        private int psTraverseSaved( WelvirioMessage msg )
        {
            // Saved children are the seven parts plus the two templates; generated objects are
            // excluded.
            psTraversePart( msg );

            point_obj.obSendMessage( msg );
            polygon_obj.obSendMessage( msg );

            return 0; // OK
        }


        /// <summary>
        /// Handles message 19 and sorts the changed child into one of three cases.
        /// </summary>
        private int psChange( WelvirioMessage msg )
        {
            WelvirioObject obj = ((WelvirioBaseChangeMessage)msg).changed_obj;

            // A change in the generated container is ignored.
            if( (object)obj == drawn_obj )
                return 0;

            // A factor or flag change clears prepared only; is_static stays set, so psDISetup will
            // not reposition points for it.
            if( (object)obj == row_factor_obj ||
                (object)obj == col_factor_obj ||
                (object)obj == draw_markers_obj ||
                (object)obj == draw_lines_obj )
                prepared = false;
            else
            {
                // Any other child, such as a corner or a template, forces psDICreate to run on the
                // next message 6.
                modified = true;
                is_static = false;
            }

            return 0; // OK
        }


        /// <summary>
        /// Builds the generated objects. It evaluates the factors and flags, creates (rows + 1) *
        /// (columns + 1) grid points cloned from the marker's data object, and then optionally one
        /// polygon per cell and one marker per grid point, each referencing grid points. The
        /// positions are left for psDICreate.
        /// </summary>
        [DebuggerHidden]
        internal void psHICreate( WelvirioMessage msg )
        {
            WelvirioObject parray, box, poly, marker_pt, polygon_array = null, marker_array = null;
            WelvirioObject pt = null, poly_pt, new_pt, point_ref, last_dup_pt;

            // A temporary message 6 is sent to the four data objects, so their xf_value fields are
            // evaluated before they are read below; it is released right after.
            WelvirioMessage hi_msg = WelvirioUtil.NewMessage( 6 );
            ((WelvirioDataPoint)row_factor_obj).data_obj.obSendMessage( hi_msg );
            ((WelvirioDataPoint)col_factor_obj).data_obj.obSendMessage( hi_msg );
            ((WelvirioDataPoint)draw_lines_obj).data_obj.obSendMessage( hi_msg ); // We need to know in advance if we draw polygons
            ((WelvirioDataPoint)draw_markers_obj).data_obj.obSendMessage( hi_msg );
            WelvirioUtil.FreeCacheObject( hi_msg, 14 );
            hi_msg = null;

            // The cast truncates toward zero, so a factor of 2.7 gives 2 rows.
            int rows = (int)( ( (WelvirioDDataValue) ( (WelvirioDataPoint)row_factor_obj).data_obj).xf_value ); // Make integer
            int columns = (int)( ( (WelvirioDDataValue) ( (WelvirioDataPoint)col_factor_obj).data_obj).xf_value ); // Make integer
            // The flags count as set when their truncated value is nonzero, so 0.5 counts as off.
            bool draw_lines = ( (int)( ( (WelvirioDDataValue) ( (WelvirioDataPoint)draw_lines_obj).data_obj).xf_value ) != 0 );
            bool draw_markers = ( (int)( ( (WelvirioDDataValue) ( (WelvirioDataPoint)draw_markers_obj).data_obj).xf_value ) != 0 );

            // A negative factor counts as zero and, through dup_factor, means nothing is drawn.
            if( rows < 0 )
                rows = 0;

            if( columns < 0 )
                columns = 0;

            // dup_factor is the cell count. With no cells, or with both lines and markers off,
            // both generated fields are cleared and no objects are built.
            int dup_factor = rows * columns;
            if( dup_factor == 0 || ( !draw_lines && !draw_markers ) )
            { // Nothing to draw
                drawn_obj = null;
                pt_array = null;
                return;
            }

            // A grid of cells needs one more point per row and per column; for example, rows = 2
            // and columns = 3 give 6 cells and 12 points.
            int all_pts = ( rows + 1 ) * ( columns + 1 );

            poly = polygon_obj;
            marker_pt = point_obj;

            // Original array - for traverse
            parray = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, all_pts, 0 );
            // pt_array owns the grid points; the polygons and markers only reference them.
            parray.name = "Points";
            parray.generated = true;
            pt_array = parray;

            // Drawn array, holds the polygons array and the markers array.
            box = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 2, 0 );
            // In Z-sort mode the container gets sort type 2, and psZSort supplies the order itself
            // through the array attached in psZSortSetup.
            if( sort_type != 4 )
                box.sort_type = sort_type;
            else
                box.sort_type = 2;
            drawn_obj = box;

            // Polygons are added before markers, so with both on, slot 0 holds the polygons and
            // slot 1 the markers; psZSortSetup and psZSort rely on this order.
            if( draw_lines )
            {
                // One polygon slot per cell.
                polygon_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, dup_factor, 0 );
                polygon_array.sort_type = 3;
                polygon_array.name = "Polygons";
                polygon_array.generated = true;

                ( (WelvirioContainer)box).Add( polygon_array, 0, 0, null, null );
            }
            // One marker slot per grid point, so this array has the same size as pt_array.
            if( draw_markers )
            {
                marker_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, all_pts, 0 );
                marker_array.name = "Markers";
                marker_array.generated = true;
                marker_array.sort_type = 3;

                ( (WelvirioContainer)box).Add( marker_array, 0, 0, null, null );
            }

            // Grid points, created from the marker's data object.
            WelvirioDataPoint pdata = (WelvirioDataPoint)( (WelvirioMarker)marker_pt ).pdata_obj;
            // The data object's name and ref_type are changed only while it is cloned below, and
            // restored afterwards.
            WelvirioObject marker_data = pdata.data_obj; // Store data obj
            string marker_name = marker_data.name;
            // With the name cleared, the clones do not inherit it; each gets an indexed name
            // instead.
            marker_data.name = null; // No name attr to duplicate pt names
            byte marker_data_ref_type = marker_data.ref_type;
            marker_data.ref_type = (byte)0;

            int i;
            // Grid points are created in row-major order: index = row * (columns + 1) + column.
            for( i = 0; i < all_pts; i++ )
            {
                // The template's data object is cloned, so each grid point has the same type as
                // the marker's data; psDICreate later treats it as a WelvirioGDataValue.
                new_pt = marker_data != null ? marker_data.obCloneTop( generate_all, null ) : null;
                // For example, a template named "Point" gives grid points "Point0" through
                // "Point11" for a 2 by 3 grid.
                if( marker_name != null )
                    new_pt.name = marker_name + i;

                ( (WelvirioContainer)parray).Add( new_pt, 0, 0, null, null );
            }

            // Restoring the name and ref_type leaves the template as it was before this method
            // ran.
            marker_data.name = marker_name; // Restore name
            marker_data.ref_type = marker_data_ref_type;

            // Poly points - dup_factor polygons, each with 4 points.
            if( draw_lines )
            {
                // The polygon template's name is saved, cleared for cloning, and restored after
                // the loop, just as the marker data's name is.
                string poly_name = poly.name;
                poly.name = null; // No name attr to duplicate pt names

                // dup_index is the cell row and poly_index the cell column; together they walk the
                // cells row by row.
                int dup_index = 0, poly_index = 0;
                for( i = 0; i < dup_factor; i++ )
                {
                    // Each cell gets its own polygon clone; the template itself has no points,
                    // because the constructor flushed them.
                    poly_pt = poly != null ? poly.obCloneTop( generate_all, null ) : null;

                    if( poly_name != null )
                        poly_pt.name = poly_name + i;

                    // The four corners of cell (r, c) are added in the order (r, c), (r, c+1),
                    // (r+1, c+1), (r+1, c), which goes around the quad. With columns = 3, cell 4
                    // is r = 1, c = 1 and uses points 5, 6, 10 and 9.
                    for( int index = 0; index < 4; index++ )
                    {
                        switch( index )
                        {
                        case 0:
                            pt = (WelvirioObject)((WelvirioDynArray)parray).array[ dup_index * ( columns + 1 ) + poly_index ];
                            break;
                        case 1:
                            pt = (WelvirioObject)((WelvirioDynArray)parray).array[ dup_index * ( columns + 1 ) + ( poly_index + 1 ) ];
                            break;
                        case 2:
                            pt = (WelvirioObject)((WelvirioDynArray)parray).array[ ( dup_index + 1 ) * ( columns + 1 ) + ( poly_index + 1 ) ];
                            break;
                        case 3:
                            pt = (WelvirioObject)((WelvirioDynArray)parray).array[ ( dup_index + 1 ) * ( columns + 1 ) + poly_index ];
                            break;
                        }
                        // The polygon holds a GEOM_XR reference to the shared grid point, not a
                        // copy, so moving a grid point moves every polygon that uses it.
                        point_ref = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, pt );
                        ( (WelvirioContainer)poly_pt).Add( point_ref, 0, 0, null, null );
                    }

                    ( (WelvirioContainer)polygon_array).Add( poly_pt, 0, 0, null, null );

                    // After the last column the walk moves to the next row, so polygon i sits at
                    // row i / columns and column i % columns; psZSort uses the same index.
                    ++poly_index;
                    if( poly_index == columns )
                    {
                        poly_index = 0;
                        ++dup_index;
                    }
                }
                poly.name = poly_name; // Restore name
            }
            // One marker clone per grid point. For each clone, the template's data reference is
            // pointed at that grid point, so the clone refers to it.
            if( draw_markers )
            {
                // The marker name is cleared for cloning and restored after the loop.
                string marker_pt_name = marker_pt.name; // Store name
                marker_pt.name = null; // No name attr

                pdata = (WelvirioDataPoint)( (WelvirioMarker)marker_pt ).pdata_obj;
                last_dup_pt = pdata.data_obj;

                // pt_array was built above as a dynamic array, so the list branch is not taken
                // here.
                if( parray.type == LIST_TYPE )
                    ((WelvirioList)parray).current_index = ((WelvirioList)parray).start;
                else
                    ((WelvirioDynArray)parray).current_index = -1;
                for( i = 0; i < all_pts; i++ )
                {
                    pt = (WelvirioObject)( parray.type != LIST_TYPE ?
                                      ((WelvirioDynArray)parray).array[ ++((WelvirioDynArray)parray).current_index ] :
                                      ((WelvirioList)parray).lsGetElemSetNext() );
                    // The grid point's ref_type is set to 2 only while the marker is cloned, then
                    // restored.
                    byte ref_type = pt.ref_type;
                    pt.ref_type = (byte)2;
                    // Swapping the template's data object is what makes clone i refer to grid
                    // point i.
                    pdata.data_obj = pt; // Substitute for the reference
                    new_pt = marker_pt != null ? marker_pt.obCloneTop( generate_all, null ) : null;
                    if( marker_pt_name != null )
                        new_pt.name = marker_pt_name + i;

                    pt.ref_type = ref_type;
                    ( (WelvirioContainer)marker_array).Add( new_pt, 0, 0, null, null );
                }

                marker_pt.name = marker_pt_name; // Restore name
                // Without this restore, the template would keep pointing at the last grid point.
                pdata.data_obj = last_dup_pt; // Restore the reference
            }
        }


        /// <summary>
        /// Moves the generated grid points onto the plane spanned by the corners. Point (row r,
        /// column c) goes to p1 + (c / columns) * (p2 - p1) + (r / rows) * (p3 - p1), so p2 sets
        /// the column direction and p3 the row direction.
        /// </summary>
        [DebuggerHidden]
        internal void psDICreate( WelvirioMessage msg )
        {
            // This depends on psHICreate having run; after a reset or an empty grid there is
            // nothing to place.
            WelvirioObject parray = pt_array;

            if( parray == null )
                return;

            WelvirioObject pt, pt1_data, pt2_data, pt3_data;

            // pnum equals (rows + 1) * (columns + 1) when this follows psHICreate with unchanged
            // factors.
            int pnum = parray.type == LIST_TYPE ? ((WelvirioList)parray).size : ((WelvirioDynArray)parray).size;
            if( pnum == 0 )
                return; // No array given

            // The factors are re-read from their evaluated values and truncated, just as
            // psHICreate reads them.
            int rows = (int)( ( (WelvirioDDataValue) ( (WelvirioDataPoint)row_factor_obj).data_obj).xf_value ); // Convert into integer
            int columns = (int)( ( (WelvirioDDataValue) ( (WelvirioDataPoint)col_factor_obj).data_obj).xf_value ); // Convert into integer

            // The corner data objects are cast to WelvirioGDataValue to read their evaluated
            // positions.
            pt1_data = ( (WelvirioDataPoint)pt1_obj).data_obj;
            pt2_data = ( (WelvirioDataPoint)pt2_obj).data_obj;
            pt3_data = ( (WelvirioDataPoint)pt3_obj).data_obj;

            WelvirioPoint p1 = ( (WelvirioGDataValue)pt1_data).xf_value;
            WelvirioPoint p2 = ( (WelvirioGDataValue)pt2_data).xf_value;
            WelvirioPoint p3 = ( (WelvirioGDataValue)pt3_data).xf_value;

            // The two edge vectors use borrowed cache points, which are returned at the end with
            // the same key.
            WelvirioPoint dp2 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
            dp2.x = p2.x - p1.x;
            dp2.y = p2.y - p1.y;
            dp2.z = p2.z - p1.z;

            WelvirioPoint dp3 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
            dp3.x = p3.x - p1.x;
            dp3.y = p3.y - p1.y;
            dp3.z = p3.z - p1.z;

            // column_i runs from 0 to columns before row_i advances, matching the row-major layout
            // of pt_array.
            int row_i = 0, column_i = 0;
            for( int i = 0; i < pnum; i++ )
            {
                // The array is indexed directly, so this assumes a dynamic array, which psHICreate
                // always builds.
                pt = (WelvirioObject)((WelvirioDynArray)parray).array[ i ];
                double row_frac_index, column_frac_index;

                // Despite the variable names, the column fraction scales the p2 edge and the row
                // fraction the p3 edge. For example, with rows = columns = 2, point 5 is row 1,
                // column 2 and lands at p1 + 1.0 * dp2 + 0.5 * dp3.
                row_frac_index = (double)column_i / (double)columns;
                column_frac_index = (double)row_i / (double)rows;

                ( (WelvirioGDataValue)pt).value.x = p1.x + row_frac_index * dp2.x + column_frac_index * dp3.x;
                ( (WelvirioGDataValue)pt).value.y = p1.y + row_frac_index * dp2.y + column_frac_index * dp3.y;
                ( (WelvirioGDataValue)pt).value.z = p1.z + row_frac_index * dp2.z + column_frac_index * dp3.z;

                // Each moved point reports its change, with this surface passed as the second
                // argument.
                pt.obChangeUntilGen( null, this );

                // Wrapping comes after column_i passes columns, because each row has columns + 1
                // points.
                ++column_i;
                if( column_i > columns )
                {
                    column_i = 0;
                    ++row_i;
                }
            }

            // Returns both borrowed edge vectors to the cache.
            if( dp2 != null )
            {
                WelvirioUtil.FreeCacheObject( dp2, 3 );
                dp2 = null;
            }
            if( dp3 != null )
            {
                WelvirioUtil.FreeCacheObject( dp3, 3 );
                dp3 = null;
            }
        }


        /// <summary>
        /// Attaches to drawn_obj's first field a dynamic array sized for every polygon and marker,
        /// with all slots null; psZSort fills it in on each display setup.
        /// </summary>
        [DebuggerHidden]
        internal void psZSortSetup()
        {
            // Z-sort, prep a temp point array first.
            WelvirioObject box = drawn_obj;
            // With nothing generated there is nothing to sort.
            if( box == null )
                return;

            // The cursor is rewound so that the reads below return slot 0 and then slot 1.
            if( box.type == LIST_TYPE )
                ((WelvirioList)box).current_index = ((WelvirioList)box).start;
            else
                ((WelvirioDynArray)box).current_index = -1;
            WelvirioObject poly = (WelvirioObject)( box.type != LIST_TYPE ?
                                          ((WelvirioDynArray)box).array[ ++((WelvirioDynArray)box).current_index ] :
                                          ((WelvirioList)box).lsGetElemSetNext() );

            // The first slot is the polygon array when lines are drawn, otherwise the marker
            // array.
            int num_pts = poly.type == LIST_TYPE ? ((WelvirioList)poly).size : ((WelvirioDynArray)poly).size;

            WelvirioObject points;
            // A second slot exists only when both polygons and markers were built; its size is
            // added. For example, 6 polygons and 12 markers give 18.
            if( ( box.type == LIST_TYPE ? ((WelvirioList)box).size : ((WelvirioDynArray)box).size ) > 1 )
            {
                poly = (WelvirioObject)( box.type != LIST_TYPE ?
                                    ((WelvirioDynArray)box).array[ ++((WelvirioDynArray)box).current_index ] :
                                    ((WelvirioList)box).lsGetElemSetNext() );
                // Total points in 2 polys
                num_pts += poly.type == LIST_TYPE ? ((WelvirioList)poly).size : ((WelvirioDynArray)poly).size;
            }

            // Make a copy of the point list that will be used for sorting
            points = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, num_pts, 0 );
            ((WelvirioDynArray)box).first = points;
            ((WelvirioDynArray)points).size = num_pts;

            // Every slot starts null and is filled by psZSort.
            for( int i = 0; i < num_pts; i++ )
                // Initially, NULL them all
                ((WelvirioDynArray)points).array[ i ] = null;
        }


        // This function sorts surface polygons by Z
        [DebuggerHidden]
        internal void psZSort()
        {
            // Copies the polygons into the sort array in an order chosen from the corner depths
            // and from which edge is closer to the view axis, then appends the markers unchanged
            // after them.
            WelvirioObject points;

            WelvirioObject box = drawn_obj;
            if( box == null )
                return;

            // Get Polygons array
            if( box.type == LIST_TYPE )
                ((WelvirioList)box).current_index = ((WelvirioList)box).start;
            else
                ((WelvirioDynArray)box).current_index = -1;
            // The first slot holds the polygons when lines are drawn, and the markers otherwise.
            WelvirioObject poly = (WelvirioObject)( box.type != LIST_TYPE ?
                                          ((WelvirioDynArray)box).array[ ++((WelvirioDynArray)box).current_index ] :
                                          ((WelvirioList)box).lsGetElemSetNext() );
            // The sort array was attached by psZSortSetup; the container's sort type 2 was set in
            // psHICreate for this mode.
            points = ((WelvirioDynArray)box).first;

            WelvirioPoint p2, p3;
            WelvirioPoint sp1, sp2, sp3;
            int dup_num, columns, rows;

            // Rows and columns are taken from the stored value of the factor data objects and
            // truncated.
            rows = (int)( (WelvirioDDataValue)((WelvirioDataPoint)row_factor_obj).data_obj).value;
            columns = (int)( (WelvirioDDataValue)((WelvirioDataPoint)col_factor_obj).data_obj).value;
            bool draw_lines = ( (int)( ( (WelvirioDDataValue) ( (WelvirioDataPoint)draw_lines_obj).data_obj).xf_value ) != 0 );
            // With lines off there are no polygons to order, so the loop is skipped and the
            // markers start at index 0.
            dup_num = draw_lines ? rows * columns : 0;

            // The corners' evaluated positions give the two edge vectors used for ordering.
            sp1 = ( (WelvirioGDataPoint)pt1_obj).xf_value;
            sp2 = ( (WelvirioGDataPoint)pt2_obj).xf_value;
            sp3 = ( (WelvirioGDataPoint)pt3_obj).xf_value;

            p2 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
            p2.x = sp2.x - sp1.x;
            p2.y = sp2.y - sp1.y;
            p2.z = sp2.z - sp1.z;

            p3 = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
            p3.x = sp3.x - sp1.x;
            p3.y = sp3.y - sp1.y;
            p3.z = sp3.z - sp1.z;
            int row_i, column_i;

            int dst_index, src_index;
            bool row_order, column_order;

            // A true flag walks that direction from index 0 upward; a false one walks from the far
            // end. row_order follows the pt2 edge and sets column_i; column_order follows the pt3
            // edge and sets row_i.
            row_order = ( sp2.z - sp1.z <= 0 );  // use for order: + or -
            column_order = ( sp3.z - sp1.z <= 0 );

            // A borrowed (0, 0, 1) vector serves as the view axis; it is returned to the cache
            // below.
            WelvirioPoint view_pt = WelvirioUtil.NewPointValue( 0, 0, 1 );

            // The absolute value of GetVectorsCos2 for each edge against the view axis decides
            // which index varies fastest in the walk.
            double cos2 = WelvirioUtil.GetVectorsCos2( p2, view_pt );
            cos2 = cos2 > 0 ? cos2 : -( cos2 ); // Get absolute value

            double cos3 = WelvirioUtil.GetVectorsCos2( p3, view_pt );
            cos3 = cos3 > 0 ? cos3 : -( cos3 );

            // dst_index counts along rows and src_index along columns, before any reversal by the
            // order flags.
            dst_index = 0; // row index
            src_index = 0; // column index
            for( int i = 0; i < dup_num; i++ )
            {
                // For example, with columns = 3 and row_order false, src_index 0 maps to column 2.
                if( row_order )
                    column_i = src_index;
                else
                    column_i = columns - src_index - 1;

                // The picked polygon sits at row_i * columns + column_i, the same index psHICreate
                // gave cell (row_i, column_i).
                if( column_order )
                    row_i = dst_index;
                else
                    row_i = rows - dst_index - 1;

                ((WelvirioDynArray)points).array[ i ] = ((WelvirioDynArray)poly).array[ row_i * columns + column_i ];

                // When the pt2 edge is closer to the view axis, rows vary fastest. For example,
                // with rows = 2, columns = 3 and both flags true, the order is polygons 0, 3, 1,
                // 4, 2, 5.
                if ( cos2 > cos3 )
                {
                    ++dst_index;
                    // Out of rows - start from 0
                    if( dst_index >= rows )
                    {
                        dst_index = 0;
                        ++src_index;
                    }
                }
                else
                {
                    ++src_index; // Increase index by X
                    // Out of columns - start each row from 0
                    if( src_index >= columns )
                    {
                        src_index = 0;
                        ++dst_index;
                    }
                }
            }

            // Returns all three borrowed points to the cache.
            if( p2 != null )
            {
                WelvirioUtil.FreeCacheObject( p2, 3 );
                p2 = null;
            }

            if( p3 != null )
            {
                WelvirioUtil.FreeCacheObject( p3, 3 );
                p3 = null;
            }

            if( view_pt != null )
            {
                WelvirioUtil.FreeCacheObject( view_pt, 3 );
                view_pt = null;
            }

            // Markers array
            if( !draw_lines || ( box.type == LIST_TYPE ? ((WelvirioList)box).size : ((WelvirioDynArray)box).size ) > 1 )
            {
                // Without lines the markers are already in poly; with lines they come from slot 1,
                // if it exists.
                poly = !draw_lines ? poly : (WelvirioObject)( box.type != LIST_TYPE ?
                                    ((WelvirioDynArray)box).array[ ++((WelvirioDynArray)box).current_index ] :
                                    ((WelvirioList)box).lsGetElemSetNext() );
                // Markers are copied in grid order into the slots after the dup_num polygons,
                // matching the size psZSortSetup allocated.
                int num_pts = poly.type == LIST_TYPE ? ((WelvirioList)poly).size : ((WelvirioDynArray)poly).size;
                for( int i = 0; i < num_pts; i++ )
                    ((WelvirioDynArray)points).array[ i + dup_num ] = ((WelvirioDynArray)poly).array[ i ];
            }
        }


        // Get attribute for a particular attribute ID
        public object GetSpecAttribute( int attr_id )
        {
            // Ids that name a child return the object itself, so the caller can change it in
            // place; id 66 and id 108 return new double values.
            switch( attr_id )
            {
            case 29: return pt1_obj;
            case 30: return pt2_obj;
            case 31: return pt3_obj;
            case 54: return row_factor_obj;
            case 55: return col_factor_obj;
            case 60: return polygon_obj;
            // sort_type is inherited; the value 4 selects the Z-sort handling in this class.
            case 66: // Z-sort mode
                return WelvirioUtil.NewDoubleValue( (double)sort_type );
            case 77: return draw_markers_obj;
            case 78: return point_obj;
            case 108:
                return WelvirioUtil.NewDoubleValue( (double)generate_all );
            case 124: return draw_lines_obj;
            case 142:
                return drawn_obj;

            // These ids go to the polygon template; a template that does not implement
            // WelvirioInterface makes the cast throw.
            case 32:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 67:
            case 236:
                // These ids are passed on to the polygon template, which must implement
                // WelvirioInterface.
                return ((WelvirioInterface)polygon_obj).GetSpecAttribute( attr_id );
            }
            // An unknown id is reported to the global error handler and returns null.
            WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
            return null;
        }

        /// <summary>
        /// Stores an attribute by id and returns whether it was taken.
        /// </summary>
        public bool SetSpecAttribute( int attr_id, object attr )
        {
            switch( attr_id )
            {
            // For the corners, factors and flags, a current child of type ATTR_OBJ_TYPE receives
            // the value through SetAttr. Otherwise the child is replaced by attr, and the result
            // is false only when attr is null.
            case 29:
                if( pt1_obj != null && pt1_obj.type == ATTR_OBJ_TYPE )
                    return WelvirioAttribute.SetAttr( pt1_obj, attr );
                else
                    return null != ( pt1_obj = (WelvirioObject)attr );
            case 30:
                if( pt2_obj != null && pt2_obj.type == ATTR_OBJ_TYPE )
                    return WelvirioAttribute.SetAttr( pt2_obj, attr );
                else
                    return null != ( pt2_obj = (WelvirioObject)attr );
            case 31:
                if( pt3_obj != null && pt3_obj.type == ATTR_OBJ_TYPE )
                    return WelvirioAttribute.SetAttr( pt3_obj, attr );
                else
                    return null != ( pt3_obj = (WelvirioObject)attr );
            case 54:
                if( row_factor_obj != null && row_factor_obj.type == ATTR_OBJ_TYPE )
                    return WelvirioAttribute.SetAttr( row_factor_obj, attr );
                else
                    return null != ( row_factor_obj = (WelvirioObject)attr );
            case 55:
                if( col_factor_obj != null && col_factor_obj.type == ATTR_OBJ_TYPE )
                    return WelvirioAttribute.SetAttr( col_factor_obj, attr );
                else
                    return null != ( col_factor_obj = (WelvirioObject)attr );
            // The templates and drawn_obj are replaced without checks and always return true; the
            // new objects are used at the next generation.
            case 60: polygon_obj = (WelvirioObject)attr; return true;

            // attr must be a WelvirioDouble; its value is truncated to a byte, so 4.9 gives 4.
            case 66: // Z-sort mode
                sort_type = (byte)( (WelvirioDouble)attr ).dvalue;
                return true;

            case 77:
                if( draw_markers_obj != null && draw_markers_obj.type == ATTR_OBJ_TYPE )
                    return WelvirioAttribute.SetAttr( draw_markers_obj, attr );
                else
                {
                    draw_markers_obj = (WelvirioObject)attr;
                    return null != draw_markers_obj;
                }
            case 78: point_obj = (WelvirioObject)attr; return true;
            // The same conversion as id 66; the new value affects clones made by the next
            // psHICreate.
            case 108:
                generate_all = (byte)((WelvirioDouble)attr).dvalue;
                return true;
            case 124:
                if( draw_lines_obj != null && draw_lines_obj.type == ATTR_OBJ_TYPE )
                    return WelvirioAttribute.SetAttr( draw_lines_obj, attr );
                else
                    return null != ( draw_lines_obj = (WelvirioObject)attr );
            case 142: drawn_obj = (WelvirioObject)attr; return true;

            // These ids are set on the polygon template, with the same ids that GetSpecAttribute
            // forwards.
            case 32:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 67:
            case 236:
                return ((WelvirioInterface)polygon_obj).SetSpecAttribute( attr_id, attr );
            }
            // An unknown id is reported to the global error handler and returns false.
            WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
            return false;
        }

        /// <summary>
        /// Routes each message type to its handler; a type not listed returns 0 without doing
        /// anything.
        /// </summary>
        public int SendMessage( WelvirioMessage msg )
        {
            switch( msg.msg_type )
            {
            // Message 5 builds the generated objects, message 6 places and sorts them, message 7
            // drops them, and message 19 records a change; 5 must come before 6.
            case 5: return psHISetup( msg );
            case 6: return psDISetup( msg );
            case 7: return psReset( msg );
            case 19: return psChange( msg );
            // The same routine handles type 36 here; it writes or reads depending on the stream's
            // own message type.
            case 36: return psReadWrite( msg );
            case 26: return psTraverseAllPoints( msg );

            // These types reach the saved children, the point array and the drawn container.
            case 33:
            case 34:
            case 35:
            case 41:
                return psTraverseAll( msg );

            // Draw-list add and delete use the inherited implementations.
            case 16: return obAddToDrawList( msg );
            case 17: return obDeleteFromDrawList( msg );
            // These types reach only the generated polygons and markers.
            case 22:
            case 23:
            case 38:
            case 39:
                return psTraverseDrawnObj( msg );

            // These types reach only the three corners.
            case 24:
            case 25:
                return psTraverseCP( msg );

            // These types reach only the saved children, not the generated objects.
            case 29:
            case 30:
            case 31:
            case 32:
                return psTraverseSaved( msg );
            }
            return 0; // OK
        }
    }
}
