/*
 * Implements a viewport: a drawable container that owns a child hierarchy (drawn_obj), a screen
 * object, attribute points and optional scrollbars, and reacts to framework messages routed
 * through SendMessage. An object is built by the public constructor, the clone constructor or the
 * stream constructor. It then goes through HI setup (vpHISetup links it to any enclosing viewport,
 * builds the concatenated transform, creates scrollbars and sets up children) and DI setup
 * (vpDISetup turns boundary points into screen geometry hints and applies attributes). Draw and
 * static draw messages render it, and vpReset undoes the setup. Shared dirty flags such as
 * attr_change, zoom_change, pan_change and disabled_change are raised by constructors, vpChange
 * and HI setup, and are consumed and cleared by vpDISetup. Container calls are forwarded unchanged
 * to drawn_obj.
 */
using System;
using System.Diagnostics;

namespace MiveMex;

//
//	Viewport ("vp") object.
//
public partial class WelvirioViewport : WelvirioDrawable, WelvirioInterface, WelvirioContainer
{

  /// <summary>
  /// First of two corner points. vpDISetup derives the screen origin and size hints from the pair,
  /// and vpChange marks geometry changed when either one changes.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject boundary_point1;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject boundary_point2;
  /// <summary>
  /// Screen object holding the widget, the parent links and the geometry hints. Every setup, draw
  /// and reset step forwards its message to it, and many attribute ids are delegated to it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject screen;

  /// <summary>
  /// A change to this point only sets something_to_update in vpChange, whereas a fill color change
  /// sets bg_change instead.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject edge_color_obj;
  /// <summary>
  /// For screens of widget type 29, vpHISetup overwrites this point's value. Built-in scrollbars
  /// reuse this point's data object for their own fill.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject fill_color_obj;
  /// <summary>
  /// Starts at 1.0. vpDISetup copies its transformed value into the screen's thickness hint, but
  /// only for screens that have a parent widget or a parent screen of PARENT shell type.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject thick_obj;
  /// <summary>
  /// Optional and may be null. vpReadWrite builds it from loose values or drops it when reading
  /// older streams.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject light_obj;

  /// <summary>
  /// Root of the child hierarchy. The container interface, the scrollbars and most messages are
  /// forwarded to it, and the traversals dereference it without a null check.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject drawn_obj;
  /// <summary>
  /// When this is present, vpDISetup recomputes pan info on zoom_change. When it is absent, pan
  /// info is recomputed when drawn_obj.geom_changed is set.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject zoom_obj;
  /// <summary>
  /// Point whose transformed value, truncated to int, counts as enabled when it is 0. vpDISetup
  /// passes that test to SetObjectSensitivity.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject handler_disabled;
  /// <summary>
  /// Built in vpHISetup from this viewport's xform, with one entry replaced by the screen's
  /// screen_xform. Children receive it as hi_visual. vpReset clears it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject concat_xf0;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject update_region;
  /// <summary>
  /// Allocated fresh by every vpHISetup and dropped by vpReset.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioCube   update_box;
  /// <summary>
  /// vpReset looks this array up on the enclosing viewport and deletes matches until this viewport
  /// is no longer found.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject child_update_array;
  /// <summary>
  /// Optional action object. It receives setup, reset and change messages, and it is the first
  /// entry vpReadWrite writes or reads.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject handler;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal object    hdata;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject adata;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal string    comm_name;

  // Panning scrollbars.
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject pan_x_obj;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject pan_y_obj;
  /// <summary>
  /// Filler object used when both scrollbars are present. vpCreateScrollbars keeps it wanted only
  /// while both the X and Y bits are set in pan.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject patch;

  /// <summary>
  /// Starts at 1.0. vpSetZoomFactor either replaces this value or multiplies it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject zoom_factor;
  /// <summary>
  /// Starts at 1.0. Streams of message type 37 with version below 62 do not store it, and
  /// vpReadWrite then recreates it at 1.0.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject xy_ratio;

  /// <summary>
  /// Copied from the enclosing viewport during vpHISetup when this viewport is embedded.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal object Welvirio_widget;

  // Callback lists.
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject select_callback_vp;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioSelectListener select_callback;
  /// <summary>
  /// Each *_callback_vp field either points at this viewport or is copied from the enclosing
  /// viewport in vpHISetup. Only the copied values are cleared again by vpReset.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject input_callback_vp;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioInputListener input_callback;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject trace_callback_vp;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject trace2_callback_vp;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioTraceListener trace_callback;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioTraceListener trace2_callback;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject h_callback_vp;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioHierarchyListener h_callback;

  // Atomic group recording.
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject record_array;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject active_record;

  // Zooming.
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject zoom_rect;

  // Enable/disable tooltip for the viewport and its children (0,1) and value of delay (>= 0, in ms).
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal int tooltip;

  /// <summary>
  /// Requested scrollbar bits, including the auto bits. The pan field below holds the bits actually
  /// in effect; vpCreateScrollbars and vpDISetup compute it, and vpReset clears it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal byte pan_hint;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal byte pan;
  /// <summary>
  /// Cleared to 0 by vpReset, together with custom_zoom.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal byte zoom_mode;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool comm_active;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool zoom_enabled;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool keep_edit_ratio;
  /// <summary>
  /// vpReset sets this to false, clears update_region and sets update_region_empty to true.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool region_created;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool update_region_empty;
  /// <summary>
  /// Set in vpHISetup when there is an enclosing viewport. It selects the embedded geometry branch
  /// in vpDISetup, and vpReset clears it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool is_embedded;

  // Drawing flags.
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool something_to_update;
  /// <summary>
  /// When set, vpUpdateDraw refreshes child viewports even if this viewport's setup is valid.
  /// vpReset reads this flag on the enclosing viewport before scanning its child_update_array.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool some_child_vp_update;
  /// <summary>
  /// vpDraw clears this at its start. If it is set again by the time drawing ends, an
  /// update-viewports change message is sent to drawn_obj.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool child_vp_vis_change;
  /// <summary>
  /// Raised by vpHISetup and by a fill color change in vpChange.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool bg_change;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool disabled_change;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool attr_change;
  /// <summary>
  /// When set, vpDISetup rebuilds the scrollbars, and it is cleared at the end of every vpDISetup.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool pan_change;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool zoom_change;
  /// <summary>
  /// vpReset sets this and vpHISetup clears it. While it is set, vpChange returns 1 at once and
  /// records nothing.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool resetting;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool custom_zoom;

  // Per-object callbacks
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioCustomDrawListener custom_draw_callback;

  // Allocates a new viewport and initializes the drawing area with the passed
  // in WelvirioObject.
  //
  public WelvirioViewport( WelvirioObject drawn_obj_p )
  {
    // The type tag and obj_flags = 3 must be set before obCreate and before any other member.
    object_type = WelvirioGlobal.c_viewport_type;
    obj_flags = 3;

    obCreate();

    // Initialize the drawn_obj.
    if( drawn_obj_p != null )
      drawn_obj = drawn_obj_p;
    else
      drawn_obj = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );
    // A drawn object without a transform is given a matrix transform, because vpChange reads that
    // transform's setup_valid and vpGetZoomXform starts its walk there.
    if( drawn_obj.a030b == null )
      drawn_obj.a030b = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, null, null );

    // Initialize the attributes
    screen = new WelvirioScreen( null, null, null, null );

    edge_color_obj = new WelvirioGDataPoint( WelvirioRole.COLOR_XR, null );
    fill_color_obj = new WelvirioGDataPoint( WelvirioRole.COLOR_XR, null );
    // Thickness starts at 1.0, while the two color points keep whatever value the data point
    // constructor gives them.
    thick_obj = new WelvirioDDataPoint( WelvirioRole.THICKNESS_XR, null );
    ( (WelvirioDDataValue) ( (WelvirioDataPoint) thick_obj ).data_obj ).value = 1.0;

    // Both boundary points start at the data point default. vpDISetup treats all-zero coordinates
    // as "no geometry requested" for windows not yet mapped.
    boundary_point1 = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
    boundary_point2 = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );

    // zoom_factor and xy_ratio start at 1.0, the same value vpReadWrite assigns when a stream does
    // not carry them.
    zoom_factor = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ( (WelvirioDDataValue) ( (WelvirioDataPoint) zoom_factor ).data_obj ).value = 1.0;
    xy_ratio = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ( (WelvirioDDataValue) ( (WelvirioDataPoint) xy_ratio ).data_obj ).value = 1.0;

    // Initialize handler flags.
    handler_disabled = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    // Initialze update flags.
    something_to_update = true;
    // All three flags are raised so that the first DI setup applies the attributes and
    // re-evaluates the zoom-dependent scrollbars.
    attr_change = true;
    zoom_change = true;
  }

  /// <summary>
  /// Copy constructor used by Clone. Owned sub-objects are copied through obClone with the same
  /// message, and plain flags and comm_name are copied directly. adata is copied with obCloneTop(1,
  /// null) instead. Callbacks, pan, zoom_mode, the record fields and setup-derived fields are not
  /// assigned here, so they stay at their defaults.
  /// </summary>
  private WelvirioViewport( WelvirioObject orig_obj, WelvirioMessage msg )
  {
    object_type = WelvirioGlobal.c_viewport_type;
    obj_flags = 3;

    drawn_obj = ( (WelvirioViewport) orig_obj ).drawn_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).drawn_obj.obClone( msg );
    screen = ( (WelvirioViewport) orig_obj ).screen == null ? null
    : ( (WelvirioViewport) orig_obj ).screen.obClone( msg );
    edge_color_obj = ( (WelvirioViewport) orig_obj ).edge_color_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).edge_color_obj.obClone( msg );
    fill_color_obj = ( (WelvirioViewport) orig_obj ).fill_color_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).fill_color_obj.obClone( msg );
    thick_obj = ( (WelvirioViewport) orig_obj ).thick_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).thick_obj.obClone( msg );
    light_obj = ( (WelvirioViewport) orig_obj ).light_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).light_obj.obClone( msg );
    boundary_point1 = ( (WelvirioViewport) orig_obj ).boundary_point1 == null ? null
    : ( (WelvirioViewport) orig_obj ).boundary_point1.obClone( msg );
    boundary_point2 = ( (WelvirioViewport) orig_obj ).boundary_point2 == null ? null
    : ( (WelvirioViewport) orig_obj ).boundary_point2.obClone( msg );
    handler = ( (WelvirioViewport) orig_obj ).handler == null ? null
    : ( (WelvirioViewport) orig_obj ).handler.obClone( msg );
    comm_active = ( (WelvirioViewport) orig_obj ).comm_active;
    comm_name = ( (WelvirioViewport) orig_obj ).comm_name;
    handler_disabled = ( (WelvirioViewport) orig_obj ).handler_disabled == null ? null
    : ( (WelvirioViewport) orig_obj ).handler_disabled.obClone( msg );
    keep_edit_ratio = ( (WelvirioViewport) orig_obj ).keep_edit_ratio;
    adata = ( (WelvirioViewport) orig_obj ).adata == null ? null
    : ( (WelvirioViewport) orig_obj ).adata.obCloneTop( 1, null );

    pan_hint = ( (WelvirioViewport) orig_obj ).pan_hint;
    zoom_enabled = ( (WelvirioViewport) orig_obj ).zoom_enabled;
    tooltip = ( (WelvirioViewport) orig_obj ).tooltip;

    // EnableSharing holds the source object during each of the four clones below and is set back
    // to null after the last one. The order of set, clone, then clear must stay as it is.
    WelvirioGlobal.EnableSharing = ( (WelvirioViewport) orig_obj ).pan_x_obj;
    pan_x_obj = ( (WelvirioViewport) orig_obj ).pan_x_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).pan_x_obj.obClone( msg );

    WelvirioGlobal.EnableSharing = ( (WelvirioViewport) orig_obj ).pan_y_obj;
    pan_y_obj = ( (WelvirioViewport) orig_obj ).pan_y_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).pan_y_obj.obClone( msg );

    WelvirioGlobal.EnableSharing = ( (WelvirioViewport) orig_obj ).patch;
    patch = ( (WelvirioViewport) orig_obj ).patch == null ? null
    : ( (WelvirioViewport) orig_obj ).patch.obClone( msg );

    WelvirioGlobal.EnableSharing = ( (WelvirioViewport) orig_obj ).zoom_obj;
    zoom_obj = ( (WelvirioViewport) orig_obj ).zoom_obj == null ? null
    : ( (WelvirioViewport) orig_obj ).zoom_obj.obClone( msg );
    WelvirioGlobal.EnableSharing = null;

    zoom_factor = ( (WelvirioViewport) orig_obj ).zoom_factor == null ? null
    : ( (WelvirioViewport) orig_obj ).zoom_factor.obClone( msg );
    xy_ratio = ( (WelvirioViewport) orig_obj ).xy_ratio == null ? null
    : ( (WelvirioViewport) orig_obj ).xy_ratio.obClone( msg );

    // Initialze update flags.
    something_to_update = true;
    attr_change = true;
    zoom_change = true;
  }

  /// <summary>
  /// Public entry point to the copy constructor. msg is passed through to every nested obClone.
  /// </summary>
  public WelvirioObject Clone( WelvirioMessage msg )
  {
    return new WelvirioViewport( this, msg );
  }

  //
  // WelvirioContainer interface.
  //
  public bool Add( object item, int position,
  int modifier, object index,
  object dummy )
  {
    // All five container operations forward to drawn_obj, which must implement WelvirioContainer;
    // otherwise the cast throws InvalidCastException.
    return ( (WelvirioContainer) drawn_obj ).Add( item, position, modifier, index, dummy );
  }

  public bool Delete( int position, int modifier, object index,
  bool Replace, object replace_object, object dummy)
  {
    return ( (WelvirioContainer) drawn_obj ).Delete( position, modifier, index, Replace, replace_object, dummy);
  }

  public object Find( object find_object, int start_pos,
  int direction, object index, int skip_no_lock, int search_tag_type )
  {
    return ( (WelvirioContainer) drawn_obj ).Find( find_object, start_pos,
    direction, index, skip_no_lock, search_tag_type );
  }

  public object FindBy( int count, int start, object index )
  {
    return ( (WelvirioContainer) drawn_obj ).FindBy( count, start, index );
  }

  public int GetSizeI()
  {
    return ( (WelvirioContainer) drawn_obj ).GetSizeI();
  }

  //
  //	Read/Write
  //
  [DebuggerHidden]
  internal WelvirioViewport( WelvirioMessage msg )
  {
    // Stream constructor: every field comes from vpReadWrite, and the update flags are then forced
    // on so the first DI setup applies everything that was read.
    object_type = WelvirioGlobal.c_viewport_type;
    obj_flags = 3;

    vpReadWrite( msg );

    // Initialze update flags.
    attr_change = true;
    zoom_change = true;
    something_to_update = true;
  }

  /// <summary>
  /// One routine serves both directions: each step writes the field when the stream's open_mode is 36
  /// and reads it otherwise. Writing and reading therefore share one field order, so a field added,
  /// removed or moved here changes both directions at once.
  /// </summary>
  private int vpReadWrite( WelvirioMessage msg )
  {
    // Scratch flag reused for two unrelated legacy bytes: the disabled byte of streams below
    // version 94 and the pan flag of streams below version 72.
    bool old_keep_handler_disabled = false;

    // The message must be a WelvirioSLMessage; the version tests below read its version field.
    WelvirioStream st = ( (WelvirioSLMessage) msg ).stream;

    // handler comes first, and the legacy disabled-byte branch below reads it to decide whether
    // that byte is kept.
    if( st.open_mode == 36 ) st.WriteObject( handler );
    else handler = st.ReadObject();

    // drawn_obj, screen, the two colors, the thickness and the two boundary points follow in fixed
    // positions for every version.
    if( st.open_mode == 36 ) st.WriteObject( drawn_obj );
    else drawn_obj = st.ReadObject();
    if( st.open_mode == 36 ) st.WriteObject( screen );
    else screen = st.ReadObject();
    if( st.open_mode == 36 ) st.WriteObject( edge_color_obj );
    else edge_color_obj = st.ReadObject();
    if( st.open_mode == 36 ) st.WriteObject( fill_color_obj );
    else fill_color_obj = st.ReadObject();
    if( st.open_mode == 36 ) st.WriteObject( thick_obj );
    else thick_obj = st.ReadObject();
    if( st.open_mode == 36 ) st.WriteObject( boundary_point1 );
    else boundary_point1 = st.ReadObject();
    if( st.open_mode == 36 ) st.WriteObject( boundary_point2 );
    else boundary_point2 = st.ReadObject();

    // Light model.
    if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 43 )
    {
      WelvirioObject v1 = null, v2 = null, v3 = null, v4 = null, ambient_v = null;
      if( st.open_mode == 36 ) st.WriteObject( v1 );
      else v1 = st.ReadObject();
      if( st.open_mode == 36 ) st.WriteObject( v2 );
      else v2 = st.ReadObject();
      if( st.open_mode == 36 ) st.WriteObject( v3 );
      else v3 = st.ReadObject();
      if( st.open_mode == 36 ) st.WriteObject( v4 );
      else v4 = st.ReadObject();
      if( st.open_mode == 36 ) st.WriteObject( ambient_v );
      else ambient_v = st.ReadObject();

      // The light object is dropped in two cases. The first is when the type value is 0 and the
      // light and ambient coefficients sum to exactly 1.0. The second, for version below 18 only, is
      // when they are exactly 1.0 and 0.6666666666666666. Both tests use exact floating-point
      // equality, so a stored 0.3 + 0.7 that does not add to exactly 1.0 keeps the light.
      if( WelvirioUtil.dtIsSpecial( v1 ) == false
      && WelvirioUtil.dtIsSpecial( v4 ) == false
      && WelvirioUtil.dtIsSpecial( ambient_v ) == false
      && (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) v1 ).data_obj ).value == 0
      && ( ( ( (WelvirioDDataValue) ( (WelvirioDataPoint) v4 ).data_obj ).value + ( (WelvirioDDataValue) ( (WelvirioDataPoint) ambient_v ).data_obj ).value == 1.0 )
      || ( ( (WelvirioSLMessage) msg ).version < 18
      && ( (WelvirioDDataValue) ( (WelvirioDataPoint) v4 ).data_obj ).value == 1.0
      && ( (WelvirioDDataValue) ( (WelvirioDataPoint) ambient_v ).data_obj ).value == 0.6666666666666666 ) ) )
      {
        light_obj = null;
      }
      else
      {
        // The new light object takes all five values exactly as read, including v2 and v3, which
        // the drop test above never looks at.
        WelvirioObject new_light_obj = new WelvirioLight();
        ( (WelvirioLight) new_light_obj ).light_type_obj = v1;
        ( (WelvirioLight) new_light_obj ).light_point_obj = v2;
        ( (WelvirioLight) new_light_obj ).light_direction_obj = v3;
        ( (WelvirioLight) new_light_obj ).light_coeff_obj = v4;
        ( (WelvirioLight) new_light_obj ).ambient_coeff_obj = ambient_v;
        light_obj = new_light_obj;
      }
    }
    else
    {
      // From version 43 on, or for any other message type, the light is a single stream entry that
      // may be null.
      if( st.open_mode == 36 ) st.WriteObject( light_obj );
      else light_obj = st.ReadObject();
    }

    // For version in the range 43 to 46, a light object that was read whole goes through the same
    // sum-equals-1.0 test as the loose values above. A matching light object is discarded.
    if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 47
    && ( (WelvirioSLMessage) msg ).version >= 43 )
    {
      WelvirioObject lo = light_obj;
      if( lo != null
      && !WelvirioUtil.dtIsSpecial( ( (WelvirioLight) lo ).light_type_obj )
      && !WelvirioUtil.dtIsSpecial( ( (WelvirioLight) lo ).light_coeff_obj )
      && !WelvirioUtil.dtIsSpecial( ( (WelvirioLight) lo ).ambient_coeff_obj )
      && (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioLight) lo ).light_type_obj ).data_obj ).value == 0
      && ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioLight) lo ).light_coeff_obj ).data_obj ).value
      +
      ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioLight) lo ).ambient_coeff_obj ).data_obj ).value == 1.0 )
      {
        light_obj = null;
      }
    }

    // comm_active is written as byte 1 or 0, and any nonzero byte reads back as true.
    if( st.open_mode == 36 ) st.WriteByte( (byte) ( comm_active == true ? 1 : 0 ) );
    else comm_active = st.ReadByte() == 0 ? false : true;
    if( st.open_mode == 36 ) st.WriteString( comm_name, null );
    else comm_name = st.ReadString( null );

    // Streams with version below 44 carry a world-shading byte here. It must always be consumed, but
    // it is applied only when a light object survived the tests above.
    if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 44 )
    {
      bool world_shading = false;
      if( st.open_mode == 36 ) st.WriteByte( (byte) ( world_shading == true ? 1 : 0 ) );
      else world_shading = st.ReadByte() == 0 ? false : true;

      if( light_obj != null )
        ( (WelvirioLight) light_obj ).world_shading = world_shading;
    }

    // Streams with version below 94 store the disabled state as one byte rather than an object. The
    // byte is ignored when there is no handler, and keep_edit_ratio is forced to false because
    // those streams have no byte for it.
    if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 94 )
    {
      if( st.open_mode == 36 ) st.WriteByte( (byte) ( old_keep_handler_disabled == true ? 1 : 0 ) );
      else old_keep_handler_disabled = st.ReadByte() == 0 ? false : true;
      if( handler == null )
      {
        old_keep_handler_disabled = false;
      }

      // A fresh point replaces any handler_disabled already present. Its value of 1.0 or 0.0
      // matches the truncate-to-int test vpDISetup uses for sensitivity.
      handler_disabled = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      ( (WelvirioDDataValue) ( (WelvirioDataPoint) handler_disabled ).data_obj ).value = old_keep_handler_disabled ? 1.0 : 0.0;

      keep_edit_ratio = false;
    }
    else
    {
      // Newer streams store the disabled point as an object, followed by the keep_edit_ratio byte,
      // in that order.
      if( st.open_mode == 36 ) st.WriteObject( handler_disabled );
      else handler_disabled = st.ReadObject();

      if( st.open_mode == 36 ) st.WriteByte( (byte) ( keep_edit_ratio == true ? 1 : 0 ) );
      else keep_edit_ratio = st.ReadByte() == 0 ? false : true;
    }

    // The scrollbar, zoom and tooltip block exists only when the message is not 37 or version is at
    // least 43. Older streams leave pan_hint, zoom_enabled, tooltip and the pan objects at their
    // defaults.
    if( msg.type != 37 || ( (WelvirioSLMessage) msg ).version >= 43 )
    {
      // Streams with version below 72 store a plain flag in place of pan_hint. A set flag maps to
      // both scrollbars and a clear flag leaves pan_hint unchanged.
      if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 72 )
      {
        if( st.open_mode == 36 ) st.WriteByte( (byte) ( old_keep_handler_disabled == true ? 1 : 0 ) );
        else old_keep_handler_disabled = st.ReadByte() == 0 ? false : true;

        if( old_keep_handler_disabled )
          pan_hint = WelvirioGlobal.WELVIRIO_BOTH_SCROLLBARS;
      }
      else if( st.open_mode == 36 ) st.WriteByte( pan_hint );
      else pan_hint = st.ReadByte();
      // zoom_enabled is stored as one byte and tooltip as a full int, both ahead of the three
      // scrollbar objects.
      if( st.open_mode == 36 ) st.WriteByte( (byte) ( zoom_enabled == true ? 1 : 0 ) );
      else zoom_enabled = st.ReadByte() == 0 ? false : true;
      if( st.open_mode == 36 ) st.WriteInt( tooltip );
      else tooltip = st.ReadInt();

      // The scrollbar objects may be null in the stream. vpCreateScrollbars later creates or
      // removes them according to pan.
      if( st.open_mode == 36 ) st.WriteObject( pan_x_obj );
      else pan_x_obj = st.ReadObject();
      if( st.open_mode == 36 ) st.WriteObject( pan_y_obj );
      else pan_y_obj = st.ReadObject();
      if( st.open_mode == 36 ) st.WriteObject( patch );
      else patch = st.ReadObject();
    }

    // Streams without a stored zoom_factor (version below 45) or xy_ratio (version below 62) get fresh
    // points set to 1.0, matching the public constructor, so later code can dereference them
    // without a null check.
    if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 45 )
    {
      zoom_factor = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      ( (WelvirioDDataValue) ( (WelvirioDataPoint) zoom_factor ).data_obj ).value = 1.0;
    }
    else
    {
      if( st.open_mode == 36 ) st.WriteObject( zoom_factor );
      else zoom_factor = st.ReadObject();
    }

    if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 62 )
    {
      xy_ratio = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      ( (WelvirioDDataValue) ( (WelvirioDataPoint) xy_ratio ).data_obj ).value = 1.0;
    }
    else
    {
      if( st.open_mode == 36 ) st.WriteObject( xy_ratio );
      else xy_ratio = st.ReadObject();
    }

    // Streams with version below 67 have no zoom object, so any previous one is cleared.
    if( msg.type == 37 && ( (WelvirioSLMessage) msg ).version < 67 )
    {
      zoom_obj = null;
    }
    else
    {
      if( st.open_mode == 36 ) st.WriteObject( zoom_obj );
      else zoom_obj = st.ReadObject();
    }

    // Always 0. This value is what SendMessage returns for rewrite messages.
    return 0;
  } // vpReadWrite

  // Traverses all objects traversable via SendMessage(),
  // including the saved set.
  //
  private int vpTraverseAll( WelvirioMessage msg )
  {
    // The saved set is traversed first, then adata. adata is not part of the saved set and is
    // reached only through this full traversal.
    vpTraverseSaved( msg );

    if( adata != null )
      adata.obSendMessage( msg );

    return 0;
  } // vpTraverseAll

  // Traverses objects managed by WelvirioUpperSet.
  //
  [DebuggerHidden]
  internal void vpTraverseUpperSet( WelvirioMessage msg )
  {
    // None of the six points is checked for null, so each must be set before any traversal that
    // reaches this method.
    boundary_point1.obSendMessage( msg );
    boundary_point2.obSendMessage( msg );
    thick_obj.obSendMessage( msg );
    edge_color_obj.obSendMessage( msg );
    fill_color_obj.obSendMessage( msg );
    handler_disabled.obSendMessage( msg );
  } // vpTraverseUpperSet

  // Traverses the saved set and the action.
  //
  private int vpTraverseSaved( WelvirioMessage msg )
  {
    // drawn_obj, screen, zoom_factor and xy_ratio are dereferenced directly, while the handler,
    // scrollbars, patch, light and zoom object are skipped when null. The upper-set points are
    // visited last.
    drawn_obj.obSendMessage( msg );
    if( handler != null )
      handler.obSendMessage( msg );
    screen.obSendMessage( msg );

    if( pan_x_obj != null ) pan_x_obj.obSendMessage( msg );
    if( pan_y_obj != null ) pan_y_obj.obSendMessage( msg );
    if( patch != null ) patch.obSendMessage( msg );

    if( light_obj != null )
      light_obj.obSendMessage( msg );

    zoom_factor.obSendMessage( msg );
    xy_ratio.obSendMessage( msg );

    if( zoom_obj != null )
      zoom_obj.obSendMessage( msg );

    vpTraverseUpperSet( msg );

    return 0;
  } // vpTraverseSaved

  //
  //	Hierarchy Initialization
  //
  private int vpHISetup( WelvirioMessage msg )
  {
    // The message's hi_visual and pi_visual are swapped to this viewport's concatenated transform and to
    // this viewport while its children are set up. They are restored at the end, so every early
    // return added here must restore them too.
    WelvirioObject screen = this.screen;

    // Each HI setup gets a new update box, which vpReset later drops.
    update_box = new WelvirioCube();

    ( (WelvirioHISetupMessage) msg ).force_dynamics = false;

    // All four change flags are raised so the next DI setup reapplies attributes, background,
    // zoom-dependent scrollbars and sensitivity. resetting is cleared here so vpChange takes
    // effect again.
    bg_change = attr_change = zoom_change = disabled_change = true;
    resetting = false;

    // For widget type 29, the fill comes from DefaultFillColor when none of its three components
    // is -1.0. Otherwise it comes from the system Control color scaled from 0..255 to 0..1, so a
    // component of 255 becomes 1.0. A change message is sent only when the data object is already
    // set up.
    if( ( (WelvirioScreen) screen ).widget_type == 29 )
    {
      if( ( (WelvirioGDataValue) WelvirioGlobal.DefaultFillColor ).value.x != -1.0 && ( (WelvirioGDataValue) WelvirioGlobal.DefaultFillColor ).value.y != -1.0
      && ( (WelvirioGDataValue) WelvirioGlobal.DefaultFillColor ).value.z != -1.0 )
      {
        WelvirioObject dp = ( (WelvirioDataPoint) fill_color_obj ).data_obj;
        ( (WelvirioGDataValue) dp ).value = ( (WelvirioGDataValue) WelvirioGlobal.DefaultFillColor ).value;
        if( dp.is_setup )
          WelvirioMessage.msChange( dp );
      }
      else
      {
        System.Drawing.Color def_color = System.Drawing.SystemColors.Control;

        WelvirioObject dp = ( (WelvirioDataPoint) fill_color_obj ).data_obj;

        ( (WelvirioGDataValue) dp ).value.x = def_color.R / 255.0;
        ( (WelvirioGDataValue) dp ).value.y = def_color.G / 255.0;
        ( (WelvirioGDataValue) dp ).value.z = def_color.B / 255.0;

        if( dp.is_setup )
          WelvirioMessage.msChange( dp );
      }
    }

    // set up attributes
    vpTraverseUpperSet( msg );

    WelvirioObject old_pxf = ( (WelvirioHISetupMessage) msg ).hi_visual;
    // A non-null pi_visual on entry means another viewport encloses this one. That selects the
    // embedded branch below, which links this screen to the enclosing screen and inherits the
    // widget and any callback viewport this object did not register itself.
    WelvirioObject old_viewport = ( (WelvirioHISetupMessage) msg ).pi_visual;

    ( (WelvirioHISetupMessage) msg ).hi_visual = null;
    ( (WelvirioHISetupMessage) msg ).pi_visual = this;

    if( old_viewport != null )
    {
      is_embedded = true;
      ( (WelvirioScreen) screen ).parent_screen = ( (WelvirioViewport) old_viewport ).screen;
      Welvirio_widget = ( (WelvirioViewport) old_viewport ).Welvirio_widget;

      if( input_callback_vp != this )
        input_callback_vp = ( (WelvirioViewport) old_viewport ).input_callback_vp;
      if( select_callback_vp != this )
        select_callback_vp = ( (WelvirioViewport) old_viewport ).select_callback_vp;
      if( trace_callback_vp != this )
        trace_callback_vp = ( (WelvirioViewport) old_viewport ).trace_callback_vp;
      if( trace2_callback_vp != this )
        trace2_callback_vp = ( (WelvirioViewport) old_viewport ).trace2_callback_vp;
      if( h_callback_vp != this )
        h_callback_vp = ( (WelvirioViewport) old_viewport ).h_callback_vp;
    }
    else
      ( (WelvirioScreen) screen ).parent_screen = null;

    // Init screen
    screen.obSendMessage( msg );

    // Concatenate xfs
    concat_xf0 = WelvirioVector.vcCreateConcat( null, xform, 0, null );

    // A cached integer 1 is passed as the index of a replacing Delete on concat_xf0, which puts
    // the screen's screen_xform in place of that entry. The cached integer is freed with tag 5
    // right after.
    WelvirioInteger xf_int = WelvirioUtil.NewIntegerValue( 1 );
    ( (WelvirioContainer) concat_xf0 ).Delete( 4, 0, xf_int, true, ( (WelvirioScreen) screen ).screen_xform, null );
    if( xf_int != null )
    {
      WelvirioUtil.FreeCacheObject( xf_int, 5 );
      xf_int = null;
    }

    // update info
    ( (WelvirioHISetupMessage) msg ).hi_visual = concat_xf0;

    // From here on, children see hi_visual set to concat_xf0, in this order: light, scrollbars,
    // drawn_obj, aliases, custom data, then handler.
    if( light_obj != null )
      light_obj.obSendMessage( msg );

    // The call uses hi_setup_call true, so new scrollbars are added to drawn_obj before drawn_obj
    // is traversed. They are then set up with the rest of the hierarchy instead of by a partial
    // setup.
    vpCreateScrollbars( true );

    drawn_obj.obSendMessage( msg );

    if( aliases != null ) WelvirioObject.obTraverseArray( msg, aliases );
    if( custom_data != null && ! no_custom_data_setup ) WelvirioObject.obTraverseArray( msg, custom_data );

    // viewport action
    if( handler != null )
      handler.obSendMessage( msg );

    // fix info
    ( (WelvirioHISetupMessage) msg ).hi_visual = old_pxf;
    ( (WelvirioHISetupMessage) msg ).pi_visual = old_viewport;
    ( (WelvirioHISetupMessage) msg ).force_dynamics = true;

    return 0;
  } // vpHISetup

  /// <summary>
  /// Derives pan from pan_hint and then makes each scrollbar and the patch match it. A wanted
  /// object that already exists is re-inserted at position 0 of drawn_obj and made visible. An
  /// unwanted one is deleted during HI setup but only hidden otherwise. Outside HI setup, any
  /// change leads to a screen resize at the end.
  /// </summary>
  [DebuggerHidden]
  internal void vpCreateScrollbars( bool hi_setup_call )
  {
    WelvirioObject root = this.drawn_obj;
    bool something_changed = false;

    if( ( pan_hint & WelvirioGlobal.WELVIRIO_AUTO_SCROLLBARS ) != 0 )
    {
      // During HI setup with an auto bit, pan is first seeded from the scrollbars that already
      // exist. Outside HI setup, pan keeps the bits vpDISetup may have computed from pan info.
      if( hi_setup_call )
      {
        pan = 0;
        if( pan_x_obj != null )
          pan |= WelvirioGlobal.WELVIRIO_X_SCROLLBAR;
        if( pan_y_obj != null )
          pan |= WelvirioGlobal.WELVIRIO_Y_SCROLLBAR;
      }
      
      // The fixed bits of pan_hint are always added on top. For example, with pan_hint holding the
      // auto bits plus the X bit, an HI setup where only pan_y_obj exists gives pan = X | Y.
      pan |= (byte) ( pan_hint & WelvirioGlobal.WELVIRIO_BOTH_SCROLLBARS );
    }
    else
    {
      pan = pan_hint;
    }

    if( ( pan & WelvirioGlobal.WELVIRIO_X_SCROLLBAR ) != 0 )
    {
      if( pan_x_obj == null )
      {
        pan_x_obj = vpCreateScrollbar( this, "WelvirioPanX", WelvirioGlobal.WELVIRIO_H_SCROLLBAR );
        
        ( (WelvirioContainer) root ).Add( pan_x_obj, 0, 0, null, null );
        
        // Outside HI setup, drawn_obj is already set up, so the new object is set up on its own
        // against root.
        if( ! hi_setup_call )
          WelvirioHUtil.obPartialSetup( pan_x_obj, root );

        something_changed = true;
      }
      else
      {
        // Removing and adding again moves an existing scrollbar back to position 0.
        // something_changed collects the dpSetValueIf result for its visibility.
        WelvirioUtil.cpDeleteObject( root, pan_x_obj );
        ( (WelvirioContainer) root ).Add( pan_x_obj, 0, 0, null, null );

        something_changed |= ( (WelvirioDataPoint) ( (WelvirioDrawable) pan_x_obj ).visibility ).dpSetValueIf( 1.0 );
      }
    }
    else if( pan_x_obj != null )
    {
      // During HI setup, an unwanted scrollbar is deleted and forgotten. Afterwards it is kept and
      // only its visibility is set to 0.0, so it can be shown again without being recreated.
      if( hi_setup_call )
      {
        WelvirioUtil.cpDeleteObject( root, pan_x_obj );
        pan_x_obj = null;

        something_changed = true;
      }
      else
      {
        something_changed |= ( (WelvirioDataPoint) ( (WelvirioDrawable) pan_x_obj ).visibility ).dpSetValueIf( 0.0 );
      }
    }

    // The Y scrollbar follows the same rules as the X scrollbar, using the vertical widget type.
    if( ( pan & WelvirioGlobal.WELVIRIO_Y_SCROLLBAR ) != 0 )
    {
      if( pan_y_obj == null )
      {
        pan_y_obj = vpCreateScrollbar( this, "WelvirioPanY", WelvirioGlobal.WELVIRIO_V_SCROLLBAR );
        
        ( (WelvirioContainer) root ).Add( pan_y_obj, 0, 0, null, null );
        
        if( ! hi_setup_call )
          WelvirioHUtil.obPartialSetup( pan_y_obj, root );
        
        something_changed = true;
      }
      else
      {
        WelvirioUtil.cpDeleteObject( root, pan_y_obj );
        ( (WelvirioContainer) root ).Add( pan_y_obj, 0, 0, null, null );

        something_changed |= ( (WelvirioDataPoint) ( (WelvirioDrawable) pan_y_obj ).visibility ).dpSetValueIf( 1.0 );
      }
    }
    else if( pan_y_obj != null )
    {
      if( hi_setup_call )
      {
        WelvirioUtil.cpDeleteObject( root, pan_y_obj );
        pan_y_obj = null;
        
        something_changed = true;
      }
      else
      {
        something_changed |= ( (WelvirioDataPoint) ( (WelvirioDrawable) pan_y_obj ).visibility ).dpSetValueIf( 0.0 );
      }
    }

    // The patch is wanted only when both bits are set. For example, pan = X alone hides the patch,
    // or deletes it during HI setup.
    if( ( pan & ( WelvirioGlobal.WELVIRIO_X_SCROLLBAR | WelvirioGlobal.WELVIRIO_Y_SCROLLBAR ) ) == ( WelvirioGlobal.WELVIRIO_X_SCROLLBAR | WelvirioGlobal.WELVIRIO_Y_SCROLLBAR ) )
    {
      if( patch == null )
      {
        patch = vpCreateScrollbar( this, "WelvirioPanSpacer", WelvirioGlobal.WELVIRIO_PIXMAP );
        ( (WelvirioContainer) root ).Add( patch, 0, 0, null, null );
        if( ! hi_setup_call )
          WelvirioHUtil.obPartialSetup( patch, root );
        something_changed = true;
      }
      else
      {
        WelvirioUtil.cpDeleteObject( root, patch );
        ( (WelvirioContainer) root ).Add( patch, 0, 0, null, null );

        something_changed |= ( (WelvirioDataPoint) ( (WelvirioDrawable) patch ).visibility ).dpSetValueIf( 1.0 );
      }
    }
    else if( patch != null )
    {
      if( hi_setup_call )
      {
        WelvirioUtil.cpDeleteObject( root, patch );
        patch = null;
        something_changed = true;
      }
      else
      {
        something_changed |= ( (WelvirioDataPoint) ( (WelvirioDrawable) patch ).visibility ).dpSetValueIf( 0.0 );
      }
    }

    if( something_changed && ! hi_setup_call )
      WelvirioXScreen.scResizeScreen( screen, this );

  } // vpCreateScrollbars

  //
  //	Update other viewports to make sure that overlapping viewports are
  //	drawn coherently.
  //
  //	search_top == false: start at the viewport given.
  //	search_top == true: start at the highest parent of the object given.
  //
  [DebuggerHidden]
  internal static void vpUpdateOrder( WelvirioObject vp, WelvirioObject object_cs, bool search_top )
  {
    WelvirioObject parent;

    // Nothing is done until the viewport is set up. Only a few object types trigger an update, and
    // types 9 and 10 trigger it only when obj_flags is 3.
    if( ! vp.is_setup )
      return;

    switch( object_cs.object_type )
    {
      case 1:
      case WelvirioGlobal.c_viewport_type:
      case 20:
      case 21:
        break;
      case 9:
      case 10:
        if( object_cs.obj_flags != 3 )
          return;
        break;
      default:
        return;
    }

    // previous_vp receives the update message. Without search_top it is vp itself.
    WelvirioObject previous_vp = vp, old_vp = vp;

    if( search_top )
    {
      // pct is true when the changed object is a viewport or already has a008b set. In that case
      // a008b is also set on vp, unless vp is a viewport, and on every non-viewport parent climbed
      // below.
      bool pct = object_cs.object_type == WelvirioGlobal.c_viewport_type || object_cs.a008b;

      if( pct && vp.object_type != WelvirioGlobal.c_viewport_type )
        vp.a008b = true;

      // The climb stops at the top or at the first parent that is a viewport, so previous_vp ends
      // at the highest non-viewport ancestor below that viewport.
      while( true )
      {
        parent = WelvirioHUtil.obGetParent( vp );
        if( parent == null || ( old_vp = parent ).object_type == WelvirioGlobal.c_viewport_type )
          break;

        previous_vp = old_vp;
        vp = old_vp;
        if( pct ) old_vp.a008b = true;
      }
    }

    // The message comes from the cache and is returned with tag 14 after a single send. Every
    // message built in this class follows the same pattern.
    WelvirioMessage msg = WelvirioUtil.NewMessage( WelvirioGlobal.WELVIRIO_UPDATE_VPS_MSG );
    ( (WelvirioUpdateViewportsMessage) msg ).call_code = WelvirioGlobal.WELVIRIO_UPDATE_VPS_CHANGE;
    previous_vp.obSendMessage( msg );
    WelvirioUtil.FreeCacheObject( msg, 14 );
    msg = null;
  } // vpUpdateOrder

  /// <summary>
  /// Builds one scrollbar or the patch. When a registered horizontal or vertical scrollbar resource
  /// exists, it is cloned. Otherwise a plain viewport is built whose screen has the given widget
  /// type and no double buffering. Either way the result is named, marked as having resources,
  /// given not_selectable 2 and no_geometry_hint.
  /// </summary>
  [DebuggerHidden]
  internal static WelvirioObject vpCreateScrollbar( WelvirioObject viewport, string name, int widget_type )
  {
    WelvirioObject scrollbar;

    double def_ratio = 0.5;

    WelvirioObject scrollbarRef;
    var st = widget_type;

    // Only the two bar types look up a resource, so the patch widget type always takes the
    // built-in path.
    if(st == WelvirioGlobal.WELVIRIO_H_SCROLLBAR)
      scrollbarRef = ( (WelvirioResourceReference) WelvirioGlobal.HScrollbarRef ).object_cs;
    else if(st == WelvirioGlobal.WELVIRIO_V_SCROLLBAR)
      scrollbarRef = ( (WelvirioResourceReference) WelvirioGlobal.VScrollbarRef ).object_cs;
    else
      scrollbarRef = null;

    if( scrollbarRef != null )
      scrollbar = scrollbarRef == null ? null : scrollbarRef.obCloneTop( 2, null );
    else
    {
      // Create default built-in scrollbars if the scrollbar resource files were not found.
      scrollbar = new WelvirioViewport( (WelvirioObject) null );
      ( (WelvirioScreen) ( (WelvirioViewport) scrollbar ).screen ).widget_type = (byte) widget_type;
      ( (WelvirioScreen) ( (WelvirioViewport) scrollbar ).screen ).double_buffering_hint = false;
    }

    scrollbar.name = name;
    scrollbar.has_resources = true;
    scrollbar.not_selectable = 2;

    ( (WelvirioScreen) ( (WelvirioViewport) scrollbar ).screen ).no_geometry_hint = true;

    // Only the built-in form gets thickness 0 and reuses the owning viewport's fill color data
    // object. A built-in bar also gets a slider handler with Value, SliderSize 0.5, PageIncrement
    // and Increment properties.
    if( scrollbarRef == null )
    {
      ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioViewport) scrollbar ).thick_obj ).data_obj ).value = 0;
      ( (WelvirioDataPoint) ( (WelvirioViewport) scrollbar ).fill_color_obj ).data_obj
      = ( (WelvirioDataPoint) ( (WelvirioViewport) viewport ).fill_color_obj ).data_obj;
      // The patch gets no shadow, while built-in bars get a shadow thickness of 2.
      if( widget_type == WelvirioGlobal.WELVIRIO_PIXMAP )
      {
        ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioScreen) ( (WelvirioViewport) scrollbar ).screen ).shadow_thickness_obj ).data_obj ).value = 0;
      }
      else
      {
        ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioScreen) ( (WelvirioViewport) scrollbar ).screen ).shadow_thickness_obj ).data_obj ).value = 2;
        ( (WelvirioViewport) scrollbar ).handler = new WelvirioFunction( "WelvirioNSlider", (WelvirioHandler) null, null );
        WelvirioUtil.AddCustomProperty( scrollbar, (WelvirioObject) null, "Value", 2, (object) null );
        WelvirioUtil.AddCustomProperty( scrollbar, (WelvirioObject) null, "SliderSize", 2, def_ratio );
        WelvirioUtil.AddCustomProperty( scrollbar, (WelvirioObject) null, "PageIncrement", 2, (object) null );
        WelvirioUtil.AddCustomProperty( scrollbar, (WelvirioObject) null, "Increment", 2, (object) null );
      }

    }

    return scrollbar;
  } // vpCreateScrollbar

  //
  //	Setup (or change).
  //
  private int vpDISetup( WelvirioMessage msg )
  {
    WelvirioObject screen = this.screen;

    // force_setup raises attr_change so the attribute block below runs even when no change was
    // recorded.
    if( ( (WelvirioDISetupMessage) msg ).force_setup )
      attr_change = true;

    if( attr_change )
    {
      // The upper set is always traversed with current_state = 1, and the caller's value is restored
      // afterwards.
      int where1_hint = ( (WelvirioDISetupMessage) msg ).current_state;
      ( (WelvirioDISetupMessage) msg ).current_state = 1;
      vpTraverseUpperSet( msg );
      ( (WelvirioDISetupMessage) msg ).current_state = where1_hint;

      // Border thickness applies only to screens with a parent widget, or with a parent screen and
      // PARENT shell type. All other screens get a thickness hint of 0.
      if( ( (WelvirioScreen) screen ).parent_widget == null
      && ( ( (WelvirioScreen) screen ).parent_screen == null || ( (WelvirioScreen) screen ).top_shell_type != WelvirioGlobal.PARENT )
      )
        ( (WelvirioScreen) screen ).thickness_hint = 0;
      else
        ( (WelvirioScreen) screen ).thickness_hint = (int) ( (WelvirioDDataPoint) this.thick_obj ).xf_value;
      // Width and height are inclusive spans of the truncated coordinates. For example, corners at
      // x 10 and x 109 give width |10 - 109| + 1 = 100.
      WelvirioObject bpv1 = boundary_point1, bpv2 = boundary_point2;
      int width = Math.Abs( (int) ( (WelvirioGDataPoint) bpv1 ).xf_value.x - (int) ( (WelvirioGDataPoint) bpv2 ).xf_value.x ) + 1;
      int height = Math.Abs( (int) ( (WelvirioGDataPoint) bpv1 ).xf_value.y - (int) ( (WelvirioGDataPoint) bpv2 ).xf_value.y ) + 1;
      // thickness2 is the border on both sides. It is used only to compare the requested size with
      // the current hint.
      int thickness2 = 2 * ( (WelvirioScreen) screen ).thickness_hint;

      // An embedded screen gets geometry when no_geometry is clear and either its shell type is
      // PARENT, or it has never been mapped and some boundary coordinate is non-zero.
      if( is_embedded )
      {
        if( ! ( (WelvirioScreen) screen ).no_geometry
        && ( ( (WelvirioScreen) screen ).top_shell_type == WelvirioGlobal.PARENT
        || ( ! ( (WelvirioScreen) screen ).was_mapped_once
        && ( ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv1 ).data_obj ).xf_value.x != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv1 ).data_obj ).xf_value.y != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv1 ).data_obj ).xf_value.z != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv2 ).data_obj ).xf_value.x != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv2 ).data_obj ).xf_value.y != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv2 ).data_obj ).xf_value.z != 0.0
        ) ) ) )
        {
          //
          //	set geometry (window is realized).
          //
          int xo = (int) ( ( (WelvirioGDataPoint) bpv1 ).xf_value.x < ( (WelvirioGDataPoint) bpv2 ).xf_value.x
          ? ( (WelvirioGDataPoint) bpv1 ).xf_value.x : ( (WelvirioGDataPoint) bpv2 ).xf_value.x );
          int yo = (int) ( ( (WelvirioGDataPoint) bpv1 ).xf_value.y < ( (WelvirioGDataPoint) bpv2 ).xf_value.y
          ? ( (WelvirioGDataPoint) bpv1 ).xf_value.y : ( (WelvirioGDataPoint) bpv2 ).xf_value.y );
          ( (WelvirioScreen) screen ).x_orig_hint = xo;
          ( (WelvirioScreen) screen ).y_orig_hint = yo;

          // The hints are rewritten only when precise_size is set, the shell is not PARENT, or a
          // size differs from the hint by more than one pixel after the borders are subtracted.
          // For example, hint 98 with width 100 and thickness 1 gives |98 - 98| = 0, so nothing
          // changes. The new hint is the full width, and negative values become 0.
          if( ( (WelvirioScreen) screen ).precise_size
          || ( (WelvirioScreen) screen ).top_shell_type != WelvirioGlobal.PARENT
          || Math.Abs( ( (WelvirioScreen) screen ).width_hint - ( width - thickness2 ) ) > 1
          || Math.Abs( ( (WelvirioScreen) screen ).height_hint - ( height - thickness2 ) ) > 1
          )
          {
            ( (WelvirioScreen) screen ).width_hint = width > 0 ? width : 0;
            ( (WelvirioScreen) screen ).height_hint = height > 0 ? height : 0;
          }
        }
      } // end is_embedded
      else if( ( (WelvirioScreen) screen ).parent_widget == null && ! ( (WelvirioScreen) screen ).was_mapped_once )
      {
        // For a top-level window without a parent widget that has never been mapped, any non-zero
        // boundary coordinate makes the boundary points the geometry source. All zeros leave the
        // hints untouched.
        if( ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv1 ).data_obj ).xf_value.x != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv1 ).data_obj ).xf_value.y != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv1 ).data_obj ).xf_value.z != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv2 ).data_obj ).xf_value.x != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv2 ).data_obj ).xf_value.y != 0.0
        || ( (WelvirioGDataValue) ( (WelvirioDataPoint) bpv2 ).data_obj ).xf_value.z != 0.0
        )
        {
          //
          //	create geometry (window is not realized).
          //
          if( WelvirioGlobal.display_setup )
            WelvirioGlobal.ErrorHandler( "For servlet usage, use SetImageSize() method to set image's width and height before invoking SetupHierarchy().", WelvirioGlobal.WELVIRIO_WARNING, null );

          // xo is the smaller x, and yo is the negated larger y, so the upper corner becomes the
          // top origin.
          var xo = (int) ( ( (WelvirioGDataPoint) bpv1 ).xf_value.x < ( (WelvirioGDataPoint) bpv2 ).xf_value.x
          ? ( (WelvirioGDataPoint) bpv1 ).xf_value.x : ( (WelvirioGDataPoint) bpv2 ).xf_value.x );
          var yo = (int) ( -( ( (WelvirioGDataPoint) bpv1 ).xf_value.y > ( (WelvirioGDataPoint) bpv2 ).xf_value.y
          ? ( (WelvirioGDataPoint) bpv1 ).xf_value.y : ( (WelvirioGDataPoint) bpv2 ).xf_value.y ) );

          // With screen_coord set, the numbers are used directly as pixels. Otherwise -1000..1000
          // is mapped onto the physical screen. For example, on a screen 1920 wide, xo = 0 gives
          // (0 + 1000) / 2000 * 1920 = 960, and width 1000 gives 960.
          if( ( (WelvirioScreen) screen ).screen_coord != 0 )
          {
            ( (WelvirioScreen) screen ).x_orig_hint = xo;
            ( (WelvirioScreen) screen ).y_orig_hint = yo;
            ( (WelvirioScreen) screen ).width_hint = width;
            ( (WelvirioScreen) screen ).height_hint = height;
          }
          else
          {
            System.Drawing.Size screenSize = WelvirioCS.getScreenSize();

            ( (WelvirioScreen) screen ).x_orig_hint = (int) ( ( xo + 1000 ) / 2000.0 * screenSize.Width );
            ( (WelvirioScreen) screen ).y_orig_hint = (int) ( ( yo + 1000 ) / 2000.0 * screenSize.Height );
            ( (WelvirioScreen) screen ).width_hint = (int) ( width / 2000.0 * screenSize.Width > 0 ? width / 2000.0 * screenSize.Width : 0 );
            ( (WelvirioScreen) screen ).height_hint = (int) ( height / 2000.0 * screenSize.Height > 0 ? height / 2000.0 * screenSize.Height : 0 );
          }
        }
      } // !is_embedded

      // The screen is set up after its hints are filled in, so it receives the values computed
      // above.
      screen.obSendMessage( msg );

      if( ( (WelvirioScreen) screen ).open_failed ) // widget closed itself
        return 0;

      if( light_obj != null )
        light_obj.obSendMessage( msg );

      // The background is reapplied after the screen set up, on every pass through this attribute
      // block.
      WelvirioXDraw.vpSetBG( this );

      // Sensitivity is recomputed only when handler_disabled has changed. A truncated value of 0
      // makes the object sensitive.
      if( disabled_change )
      {
        WelvirioAWT.SetObjectSensitivity( this, (int) ( (WelvirioDDataPoint) handler_disabled ).xf_value == 0 );
        disabled_change = false;
      }

      attr_change = false;
    }

    // The scrollbars are rebuilt before drawn_obj is set up, so any new ones are already in the
    // hierarchy that is traversed below.
    if( pan_change )
      vpCreateScrollbars( false );

    // display_update is switched off while the children are set up and restored afterwards.
    bool static_draw = ( (WelvirioDISetupMessage) msg ).display_update;
    ( (WelvirioDISetupMessage) msg ).display_update = false;
    drawn_obj.obSendMessage( msg );
    ( (WelvirioDISetupMessage) msg ).display_update = static_draw;

    if( custom_data != null && ! no_custom_data_setup ) WelvirioObject.obTraverseArray( msg, custom_data );

    if( handler != null )
      handler.obSendMessage( msg );

    WelvirioObject zoom_obj = this.zoom_obj;

    // Pan info is recomputed only when scrollbars are possible and something relevant moved: an
    // auto pan change, a geometry change without a zoom object, or a zoom change with one.
    if( ( ( pan_hint & WelvirioGlobal.WELVIRIO_AUTO_SCROLLBARS ) != 0 )
    || ( this.pan != WelvirioGlobal.NEITHER_SCROLLBAR ) )
    {
      if( ( ( pan_hint & WelvirioGlobal.WELVIRIO_AUTO_SCROLLBARS ) != 0 && pan_change )
      || ( zoom_obj == null && drawn_obj.geom_changed ) || ( zoom_obj != null && zoom_change ) )
      {
        if( ( pan_hint & WelvirioGlobal.WELVIRIO_AUTO_SCROLLBARS ) != 0 )
        {
          byte new_pan = WelvirioGlobal.NEITHER_SCROLLBAR;
          // An auto axis gets a scrollbar only when pan info is available and slider_size is below
          // 0.999. For example, a slider_size of 0.5 turns the bar on, and 1.0 leaves it off.
          if( ( pan_hint & WelvirioGlobal.WELVIRIO_AUTO_X_SCROLLBAR ) != 0
          && WelvirioXScreen.vpGetPanInfo( this, true, WelvirioGlobal.pan_info )
          && WelvirioGlobal.pan_info.slider_size < 0.999 )
            new_pan |= WelvirioGlobal.WELVIRIO_X_SCROLLBAR;
          if( ( pan_hint & WelvirioGlobal.WELVIRIO_AUTO_Y_SCROLLBAR ) != 0
          && WelvirioXScreen.vpGetPanInfo( this, false, WelvirioGlobal.pan_info )
          && WelvirioGlobal.pan_info.slider_size < 0.999 )
            new_pan |= WelvirioGlobal.WELVIRIO_Y_SCROLLBAR;

          // A changed pan rebuilds the scrollbars and then sends the Zoom / ScrollbarChange
          // message to this viewport.
          if( new_pan != this.pan )
          {
            this.pan = new_pan;
            vpCreateScrollbars( false );
            WelvirioIHUtil.SendMessage( this, "Zoom", "ScrollbarChange", null );
          }
        }
        // Each scrollbar in effect then has its position updated from the current pan state.
        if( ( pan & WelvirioGlobal.WELVIRIO_X_SCROLLBAR ) != 0 )
          WelvirioXScreen.vpUpdatePan( this, true );
        if( ( pan & WelvirioGlobal.WELVIRIO_Y_SCROLLBAR ) != 0 )
          WelvirioXScreen.vpUpdatePan( this, false );
      }
    }

    // Both flags are cleared even when the block above did not run.
    pan_change = false;
    zoom_change = false;

    return 0;
  } // vpDISetup

  /// <summary>
  /// Has two paths. A non-final draw, or a post-internal draw at non-zero depth, is a static pass:
  /// it refreshes is_visible and either draws the screen graphics or only catches up setup and
  /// children. A final draw paints background, grid and children, then runs custom draw and draws
  /// the border.
  /// </summary>
  private int vpDraw( WelvirioMessage msg )
  {
    WelvirioObject screen = this.screen;

    if( ( (WelvirioScreen) screen ).open_failed )
      return 0; // widget closed itself during HI/DI.

    child_vp_vis_change = false;

    if( ! ( (WelvirioDrawMessage) msg ).final_draw
    || ( ( (WelvirioDrawMessage) msg ).post_internal && ( (WelvirioBaseDrawMessage) msg ).repeat_mask2 != 0 ) )
    {
      // "static" draw
      bool was_visible;

      bool old_vis = is_visible;
      // was_visible needs both the previous is_visible and the screen's own visible flag.
      was_visible = old_vis && ( (WelvirioScreen) screen ).visible;

      if( ! visibility.setup_valid )
        WelvirioMessage.msDISetup( visibility );

      bool new_vis;

      double new_vis_attr = ( (WelvirioDDataPoint) ( visibility ) ).xf_value;

      // Visibility counts as on for negative values and for values above 0.499999, so 0.5 shows
      // the viewport and 0.3 hides it.
      new_vis = new_vis_attr < 0.0 || new_vis_attr > 0.499999;

      is_visible = new_vis;

      screen.obSendMessage( msg );

      // Nothing is painted when the viewport is hidden now, was hidden before, or the screen waits
      // for exposure. A viewport hidden now still has its child viewports updated.
      if( ( new_vis == false ) || ( was_visible == false ) || ( ( (WelvirioScreen) screen ).wait_for_exposure ) )
      {
        if( !( (WelvirioDrawMessage) msg ).final_draw && ! setup_valid )
          WelvirioMessage.msDISetup( this );

        if( ! new_vis )
          WelvirioXScreen.vpUpdateChildren( this, null );
      }
      else
      {
        // geom_changed is cleared only after an actual static draw of the graphics.
        WelvirioXScreen.scDrawGraphics( screen, true, null );
        geom_changed = false;
      }
    } // "static" draw
    else
    {
      // regular draw
      screen.obSendMessage( msg );

      // Painting happens for post-internal messages or at depth 0. repeat_mask2 is raised around
      // the children, so nested viewports see a non-zero depth.
      if( ( (WelvirioDrawMessage) msg ).post_internal || ( (WelvirioBaseDrawMessage) msg ).repeat_mask2 == 0 )
      {
        WelvirioXDraw.vpDraw( this, msg );

        WelvirioXDraw.vpDrawGrid( this, msg );

        WelvirioXScreen.scInitDrawable( this.screen, null );

        // Trace the hierarchy.
        ( (WelvirioBaseDrawMessage) msg ).repeat_mask2++;

        drawn_obj.obSendMessage( msg );

        ( (WelvirioBaseDrawMessage) msg ).repeat_mask2--;

        // Custom draw runs only when both the global callback and this viewport's listener are
        // set, and the call goes to the global callback.
        if( WelvirioGlobal.custom_draw_cb != null && custom_draw_callback != null )
          WelvirioGlobal.custom_draw_cb.Callback( this, msg, 0 );

        // draw border
        if( ( (WelvirioScreen) screen ).parent_widget != null
        || ( ( (WelvirioScreen) screen ).parent_screen != null && ( (WelvirioScreen) screen ).top_shell_type == WelvirioGlobal.PARENT ) )
          WelvirioXDraw.vpDrawBorder( this, msg );
      }
    }

    // If a child changed its visibility, send WELVIRIO_UPDATE_VPS_CHANGE.
    if( child_vp_vis_change )
    {
      child_vp_vis_change = false;
      // The notice goes down to drawn_obj, not back to this viewport.
      WelvirioMessage new_msg = WelvirioUtil.NewMessage( WelvirioGlobal.WELVIRIO_UPDATE_VPS_MSG );
      ( (WelvirioUpdateViewportsMessage) new_msg ).call_code = WelvirioGlobal.WELVIRIO_UPDATE_VPS_CHANGE;
      drawn_obj.obSendMessage( new_msg );
      WelvirioUtil.FreeCacheObject( new_msg, 14 );
      new_msg = null;
    }

    return 0;
  } // vpDraw

  //
  //	static draw the viewport to the WelvirioScreen of the viewport
  //	for printing, PS generation or bitmap image generation.
  //
  private int vpStaticDraw( WelvirioMessage msg )
  {
    // Renders the tree into the device held by the message. Order: screen, then background and
    // grid unless the native widget paints itself, then children at raised depth, then the native
    // widget bitmap if any. drawn_obj is then traversed a second time with use_device_handle on,
    // followed by an optional border and a final screen update pass.
    WelvirioObject screen = this.screen;

    if( ( (WelvirioScreen) screen ).open_failed )
      return 0; // widget closed itself during HI/DI.

    // A nested static draw (non-zero depth) is refused with 1 unless this screen has a parent
    // widget, or a parent screen with PARENT shell type.
    if( ( (WelvirioBaseDrawMessage) msg ).repeat_mask2 != 0
    && ( (WelvirioScreen) screen ).parent_widget == null
    && ( ( (WelvirioScreen) screen ).parent_screen == null ||
    ( (WelvirioScreen) screen ).top_shell_type != WelvirioGlobal.PARENT )
    )
      return 1; // multiple static draw not supported

    bool old_static_draw;

    // The caller's use_device_handle is saved, kept false for the first traversal, true for the
    // second, and restored before returning.
    old_static_draw = ( (WelvirioStaticDrawMessage) msg ).use_device_handle;
    ( (WelvirioStaticDrawMessage) msg ).use_device_handle = false;

    screen.obSendMessage( msg );

    // PS generation or Windows print.
    bool native_widget_bg = ( (WelvirioScreen) screen ).scNativeWidgetBG();

    if( ! native_widget_bg )
    {
      WelvirioXDraw.vpDraw( this, msg );

      WelvirioXDraw.vpDrawGrid( this, msg );
    }

    ( (WelvirioBaseDrawMessage) msg ).repeat_mask2++;

    drawn_obj.obSendMessage( msg );

    if( WelvirioGlobal.custom_draw_cb != null && custom_draw_callback != null )
      WelvirioGlobal.custom_draw_cb.Callback( this, msg, 0 );

    // Render the widget's Windows bg into the pixmap buffer.
    if( ( (WelvirioScreen) screen ).scNativeWidgetBG() )
    {
      System.Drawing.Bitmap widget_bitmap;
      System.Drawing.Graphics old_graphics;

      // The bitmap has the screen's size. free_drawable is turned off around DrawToBitmap, and the
      // saved drawable and flag are reinstated through scDrawableSet before the bitmap is used.
      widget_bitmap = WelvirioCS.CreateBitmap( ( (WelvirioScreen) screen ).width, ( (WelvirioScreen) screen ).height );

      if( widget_bitmap == null )
        WelvirioGlobal.ErrorHandler( "Can't generate image.", WelvirioGlobal.WELVIRIO_WARNING, null );
      else
      {
        old_graphics = ( (WelvirioScreen) screen ).drawable;
        bool old_free_graphics_obj = ( (WelvirioScreen) screen ).free_drawable;
        ( (WelvirioScreen) screen ).free_drawable = false;

        ( (WelvirioScreen) ( this.screen ) ).widget.DrawToBitmap( widget_bitmap, new System.Drawing.Rectangle( 0, 0, ( (WelvirioScreen) ( this.screen ) ).widget.Width, ( (WelvirioScreen) ( this.screen ) ).widget.Height ) );

        WelvirioXScreen.scDrawableSet( screen, old_graphics, old_free_graphics_obj );

        int sd_int = ( (WelvirioScreen) screen ).stream_type;
        // For non-PostScript output the bitmap is drawn unscaled at 0,0. PostScript output
        // receives it through PSDrawPixmap, using the message's viewport field, which holds the
        // PostScript object.
        if( sd_int != WelvirioGlobal.POSTSCRIPT )
        {
          ( (WelvirioScreen) screen ).drawable.DrawImageUnscaled( widget_bitmap, 0, 0 );
        }
        else
        {
          WelvirioPostScript.PSDrawPixmap( ( (WelvirioStaticDrawMessage) msg ).viewport, null, widget_bitmap,
          ( (WelvirioScreen) screen ).width, ( (WelvirioScreen) screen ).height, 0, 0 );
        }

        widget_bitmap.Dispose();
      }
    }

    ( (WelvirioStaticDrawMessage) msg ).use_device_handle = true;

    // When use_cbs is set, the scrollbars and patch are hidden for this pass and their visibility is
    // restored afterwards.
    if( ( (WelvirioStaticDrawMessage) msg ).use_cbs && pan != WelvirioGlobal.NEITHER_SCROLLBAR )
    {
      bool sdx, sdy, sdp;

      sdx = sdy = sdp = false;
      if( pan_x_obj != null ) { sdx = pan_x_obj.is_visible; pan_x_obj.is_visible = false; }
      if( pan_y_obj != null ) { sdy = pan_y_obj.is_visible; pan_y_obj.is_visible = false; }
      if( patch != null ) { sdp = patch.is_visible; patch.is_visible = false; }
      drawn_obj.obSendMessage( msg );
      if( pan_x_obj != null ) pan_x_obj.is_visible = sdx;
      if( pan_y_obj != null ) pan_y_obj.is_visible = sdy;
      if( patch != null ) patch.is_visible = sdp;
    }
    else
      drawn_obj.obSendMessage( msg );

    ( (WelvirioStaticDrawMessage) msg ).use_device_handle = false;

    ( (WelvirioBaseDrawMessage) msg ).repeat_mask2--;

    // draw border
    if( ( (WelvirioBaseDrawMessage) msg ).repeat_mask1 == WelvirioGlobal.WELVIRIO_PAPER
    && ( ! ( (WelvirioStaticDrawMessage) msg ).use_cbs || ( (WelvirioBaseDrawMessage) msg ).repeat_mask2 != 0 ) )
    {
      // draw border unless widget drew itself
      if( ! native_widget_bg )
        WelvirioXDraw.vpDrawBorder( this, msg );
    }

    ( (WelvirioStaticDrawMessage) msg ).update = true;
    // update = true marks one final screen pass after all drawing, and the flag is cleared again
    // right after.
    screen.obSendMessage( msg );
    ( (WelvirioStaticDrawMessage) msg ).update = false;

    ( (WelvirioStaticDrawMessage) msg ).use_device_handle = old_static_draw;

    // Returns 1 after a full pass, which vpWindowsPrint reports as success.
    return 1;
  }

  /// <summary>
  /// Undoes HI setup. It aborts tooltips, removes this viewport from the enclosing viewport's
  /// update list, resets handler, children, light, upper set and screen, and clears derived state.
  /// Self-registered callback viewports, zoom_factor and the scrollbar objects are kept, while pan
  /// is cleared so the next setup recomputes it.
  /// </summary>
  private int vpReset( WelvirioMessage msg )
  {
    WelvirioObject screen = this.screen;

    // resetting stays set until the next vpHISetup, so change messages arriving during or after
    // teardown are ignored.
    resetting = true;
    WelvirioXTooltip.AbortTooltip( this, true, true, true );

    update_box = null;

    //
    //	The viewport is being uninitialized.
    //	Remove all sub-viewports from the update list.
    //
    WelvirioObject first_vp = viewport;

    // viewport here is the inherited enclosing-viewport field. Find and Delete are repeated until
    // Find no longer returns a match for this object.
    if( first_vp != null && ( (WelvirioViewport) first_vp ).some_child_vp_update )
    {
      object vp;

      do
      {
        vp = ( (WelvirioContainer) ( (WelvirioViewport) first_vp ).child_update_array ).Find( this, 0, 0, null, 0, 0 );

        if( vp != null )
          ( (WelvirioContainer) ( (WelvirioViewport) first_vp ).child_update_array ).Delete( 3, 0, null, false, null, null );
      } while( vp != null );
    }

    // WELVIRIO_RESET at lower levels.
    if( handler != null )
      handler.obSendMessage( msg );

    drawn_obj.obSendMessage( msg );
    if( light_obj != null )
      light_obj.obSendMessage( msg );
    vpTraverseUpperSet( msg );

    screen.obSendMessage( msg );

    concat_xf0 = null;

    WelvirioXDraw.DestroyRegion( this );

    region_created = false;
    update_region = null;

    update_region_empty = true;
    something_to_update = true;

    is_embedded = false;
    some_child_vp_update = false;
    child_update_array = null;
    ( (WelvirioScreen) screen ).parent_screen = null;

    if( input_callback_vp != this )
      input_callback_vp = null;
    if( select_callback_vp != this )
      select_callback_vp = null;
    if( trace_callback_vp != this )
      trace_callback_vp = null;
    if( trace2_callback_vp != this )
      trace2_callback_vp = null;
    if( h_callback_vp != this )
      h_callback_vp = null;

    // Don't allow atomic groups to cross screens.
    record_array = null;
    active_record = null;

    zoom_mode = 0;
    custom_zoom = false;

    // A zoom rectangle still inside drawn_obj is deleted from it and the reference dropped.
    if( zoom_rect != null )
    {
      WelvirioUtil.cpDeleteObject( drawn_obj, zoom_rect );
      zoom_rect = null;
    }

    pan = WelvirioGlobal.NEITHER_SCROLLBAR;

    return 0;
  } // vpReset

  /// <summary>
  /// Turns a change of one attribute into flags that vpDISetup consumes later. A null
  /// selected_object only sets attr_change. A change of drawn_obj itself leaves attr_change alone
  /// and only marks the screen resized when its transform's setup is invalid.
  /// </summary>
  private int vpChange( WelvirioMessage msg )
  {
    WelvirioObject attr = ( (WelvirioBaseChangeMessage) msg ).selected_object;
    WelvirioObject screen = this.screen;

    if( resetting )
      return 1;

    // The handler sees every change that has a selected object, including drawn_obj changes,
    // before any flag is set.
    if( ( attr != null ) && ( handler != null ) )
      ( (WelvirioFunction) handler ).fnChangeCall( msg );

    if( attr == drawn_obj )
    {
      if( ! ( drawn_obj.a030b.setup_valid ) )
        ( (WelvirioScreen) screen ).was_resized = true;
      return 0;
    }

    attr_change = true;

    if( attr == null )
      return 0;

    // A boundary point change sets both geom_changed and a010, while a thickness change sets only
    // a010.
    if( attr == boundary_point1 || attr == boundary_point2 )
    {
      geom_changed = a010 = true;
    }
    else if( attr == thick_obj )
    {
      a010 = true;
    }
    else if( attr == edge_color_obj )
    {
      something_to_update = true;
    }
    else if( attr == fill_color_obj )
    {
      bg_change = true;
    }
    else if( attr == handler_disabled )
    {
      disabled_change = true;
    }

    return 0;
  } // vpChange

  /// <summary>
  /// Always returns 1, whatever the message holds.
  /// </summary>
  private int vpIsSelected( WelvirioMessage msg )
  {
    return 1;
  } // vpIsSelected

  //
  //	In	- Constraining area in Drawing coords
  //	Out	- Constraining area translated to the coords of this viewport
  //
  private int vpDrawingIsSelected( WelvirioMessage msg )
  {
    // Translates the selection rectangle from the sending viewport's screen into this screen and
    // sends it down with this viewport as the selection resource. It then restores both message
    // fields and frees the cached cube.
    WelvirioObject viewport;

    WelvirioCube p = ( (WelvirioBaseSelectionMessage) msg ).selection_rect;
    viewport = ( (WelvirioIsSelectedMessage) msg ).selection_resources;

    // A cached cube holds the translated corners, so the caller's rectangle is left untouched.
    // Only x and y of each corner are copied into it.
    WelvirioCube old_p = (WelvirioCube) WelvirioUtil.GetCacheObject( 2 );

    old_p.p1.x = p.p1.x;
    old_p.p1.y = p.p1.y;

    old_p.p2.x = p.p2.x;
    old_p.p2.y = p.p2.y;

    // Find the offset from the viewport.
    if( ( (WelvirioScreen) screen ).widget.Visible )
    {
      WelvirioXScreen.scTranslate( ( (WelvirioViewport) viewport ).screen, screen, old_p.p1 );
      WelvirioXScreen.scTranslate( ( (WelvirioViewport) viewport ).screen, screen, old_p.p2 );
    }
    else
    {
      // Without a visible widget, the offset is the difference of the two screen origins. For
      // example, an x_orig of 100 on the sender and 40 here moves x by 60.
      WelvirioObject this_scrn = this.screen;
      WelvirioObject scrn_scrn = ( (WelvirioViewport) viewport ).screen;
      old_p.p1.x += ( (WelvirioScreen) scrn_scrn ).x_orig - ( (WelvirioScreen) this_scrn ).x_orig;
      old_p.p1.y += ( (WelvirioScreen) scrn_scrn ).y_orig - ( (WelvirioScreen) this_scrn ).y_orig;
      old_p.p2.x += ( (WelvirioScreen) scrn_scrn ).x_orig - ( (WelvirioScreen) this_scrn ).x_orig;
      old_p.p2.y += ( (WelvirioScreen) scrn_scrn ).y_orig - ( (WelvirioScreen) this_scrn ).y_orig;
    }

    ( (WelvirioBaseSelectionMessage) msg ).selection_rect = old_p;
    ( (WelvirioIsSelectedMessage) msg ).selection_resources = this; // this viewport

    drawn_obj.obSendMessage( msg );

    ( (WelvirioBaseSelectionMessage) msg ).selection_rect = p;
    ( (WelvirioIsSelectedMessage) msg ).selection_resources = viewport;

    if( old_p != null )
    {
      WelvirioUtil.FreeCacheObject( old_p, 2 );
      old_p = null;
    }

    return 1;
  } // vpDrawingIsSelected

  /// <summary>
  /// Pick, select-state and path messages reach only the two boundary points.
  /// </summary>
  private int vpTraverseCP( WelvirioMessage msg )
  {
    boundary_point1.obSendMessage( msg );
    boundary_point2.obSendMessage( msg );
    return 0;
  } // vpTraverseCP

  //
  //	Operations on viewports and their children:
  //
  //	WELVIRIO_UPDATE_VPS_ALL marks, resizes or unmaps the viewports.
  //
  //	WELVIRIO_UPDATE_VPS_CHANGE collects the viewports to be updated.
  //
  //	WELVIRIO_UPDATE_VPS_IMMEDIATE_DRAW marks the viewports as not visible.
  //
  private int vpUpdateViewports( WelvirioMessage msg )
  {
    WelvirioUpdateViewportsMessage uvm = (WelvirioUpdateViewportsMessage) msg;
    int type = uvm.call_code;
    switch( type )
    {
      case WelvirioGlobal.WELVIRIO_UPDATE_VPS_ALL:
        switch( uvm.load_code )
        {
          // Nested init marks the viewport for DI recalculation, while nested draw only marks it
          // for redraw. Both pass the message on to the children.
          case WelvirioGlobal.WELVIRIO_UPDATE_VPS_NESTED_INIT:
            vpMarkWholeVP( true );
            WelvirioMessage.msChange( this );
            drawn_obj.obSendMessage( msg );
            break;
          // Code 2 invalidates the HI setup of this viewport only and does not pass the message
          // down.
          case 2:
            hi_valid = false;
            WelvirioMessage.msChange( this );
            break;
          case WelvirioGlobal.WELVIRIO_UPDATE_VPS_NESTED_DRAW:
            vpMarkWholeVP( false );
            WelvirioMessage.msChange( this );
            drawn_obj.obSendMessage( msg );
            break;
          case 3:
            WelvirioXScreen.scResizeScreen( screen, this );
            break;
          case 4:
            WelvirioXScreen.scUnmap( screen );
            break;
          default:
            WelvirioGlobal.ErrorHandler(
              "Invalid default case.",
              WelvirioGlobal.WELVIRIO_ERROR,
              null );
            break;
        } // switch( ((WelvirioUpdateViewportsMessage) msg).load_code )

        break;
      case WelvirioGlobal.WELVIRIO_UPDATE_VPS_CHANGE:
        // When a086 is 1 the message is passed down. Otherwise a parent-type screen adds itself to
        // the list in vp_list, which is created on first use.
        if( ( (WelvirioUpdateViewportsMessage) msg ).a086 == 1 )
          drawn_obj.obSendMessage( msg );
        else if( ( (WelvirioScreen) screen ).top_shell_type == WelvirioGlobal.PARENT )
        {
          // update this vp's screen.
          if( ( (WelvirioUpdateViewportsMessage) msg ).vp_list == null )
            ( (WelvirioUpdateViewportsMessage) msg ).vp_list = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );
          ( (WelvirioContainer) ( (WelvirioUpdateViewportsMessage) msg ).vp_list ).Add( this, 0, 0, null, null );
        }

        break;
      // Immediate draw hides this screen and, by passing the message down, every nested viewport's
      // screen.
      case WelvirioGlobal.WELVIRIO_UPDATE_VPS_IMMEDIATE_DRAW:
        ( (WelvirioScreen) screen ).visible = false;
        drawn_obj.obSendMessage( msg );
        break;
      default:
        WelvirioGlobal.ErrorHandler(
          "Invalid default case.",
          WelvirioGlobal.WELVIRIO_ERROR,
          null );
        break;
    }

    return 0;

  } // vpUpdateViewports

  //
  //	Marks the object for recomputation with optional hi_setup resetup.
  //
  [DebuggerHidden]
  internal void vpMarkWholeVP( bool di_recalc )
  {
    // With di_recalc, a010 and setup_valid are cleared so DI setup runs again. In both cases the
    // update region is destroyed and a full update requested.
    if( di_recalc )
    {
      a010 = true;
      setup_valid = false;
    }

    WelvirioXDraw.DestroyRegion( this );

    something_to_update = true;
  }

  //
  //	Redraws viewport.
  //	Must be Updated before.
  //
  [DebuggerHidden]
  internal void vpForceRedraw()
  {
    // Marks the viewport without DI recalculation and sends a change message so the redraw gets
    // scheduled.
    vpMarkWholeVP( false );
    WelvirioMessage.msChange( this );
  }

  //
  //	Viewport must be is_setup.
  //
  [DebuggerHidden]
  internal void vpUpdateDraw()
  {
    // Does nothing unless HI setup is done. With invalid setup, it first runs DI setup if display
    // setup never completed or the screen is stale, then sends a post-internal draw. A valid
    // viewport only refreshes pending child viewports.
    WelvirioMessage msg;

    if( ! is_setup )
      return;

    if( ! setup_valid )
    {
      if( ! display_setup_done || ! screen.setup_valid )
        WelvirioMessage.msDISetup( this );

      msg = WelvirioUtil.NewMessage( WelvirioGlobal.WELVIRIO_DRAW_MSG );
      ( (WelvirioDrawMessage) msg ).post_internal = true;
      obSendMessage( msg );
      WelvirioUtil.FreeCacheObject( msg, 14 );
      msg = null;
    }
    else
    {
      if( some_child_vp_update )
        WelvirioXScreen.vpUpdateChildren( this, null );
    }
  }

  // Set up the viewport and its children if needed and render it.
  //
  [DebuggerHidden]
  internal void vpInitialDraw()
  {
    // HI setup runs only the first time, then vpUpdateDraw decides whether anything needs drawing.
    if( ! is_setup )
      WelvirioMessage.msHISetup( this );

    vpUpdateDraw();
  }

  //
  //	Reset the viewport and its children if needed.
  //
  [DebuggerHidden]
  internal void vpReset()
  {
    if( is_setup )
      obSoftResetLong( false );
    else
      WelvirioGlobal.ErrorHandler( "Viewport was not setup.", WelvirioGlobal.WELVIRIO_WARNING, null );
  }

  //
  //	Print or generate postscript file.
  //
  [DebuggerHidden]
  internal bool vpPrint( int type, object data,
  double x, double y, double width, double height,
  bool portrait, bool stretch )
  {
    // Portrait and stretch are stored globally for both paths. For PostScript, data must be a file
    // name and the layout rectangle runs from x,y to x + width, y + height. Windows printing needs
    // a Graphics and goes through vpWindowsPrint.
    WelvirioGlobal.ps_portrait = portrait;
    WelvirioGlobal.ps_stretch = stretch;

    switch( type )
    {
      case WelvirioGlobal.POSTSCRIPT:
        WelvirioGlobal.ps_layout.p1.x = x;
        WelvirioGlobal.ps_layout.p1.y = y;
        WelvirioGlobal.ps_layout.p2.x = x + width;
        WelvirioGlobal.ps_layout.p2.y = y + height;
        return vpStaticDraw( (string) data ) != 0;
      case WelvirioGlobal.WINDOWS:
        return vpWindowsPrint( (System.Drawing.Graphics) data, false, null, false );
      default:
        WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_ERROR, null );
        return false;
    }
  } // vpPrint

  //
  //	Print.
  //
  [DebuggerHidden]
  internal bool vpWindowsPrint( System.Drawing.Graphics graphics, bool use_static_draw, Rectangle pixmap_size, bool pad_edges )
  {
    // Printing needs both HI setup and display setup to be done; otherwise it warns and returns
    // false.
    if( !is_setup || !display_setup_done )
    {
      WelvirioGlobal.ErrorHandler( "Viewport has to be realized before printing.", WelvirioGlobal.WELVIRIO_WARNING, null );
      return false;
    }

    if( graphics != null)
    {
      WelvirioJava2D.SetRenderingHints( graphics, screen );
    }

    if( ! use_static_draw )
    {
      WelvirioGlobal.ErrorHandler( "Not-supported printAll()", WelvirioGlobal.WELVIRIO_ERROR, null );
      return false;
    }

    WelvirioMessage msg;

    msg = WelvirioUtil.NewMessage( WelvirioGlobal.WELVIRIO_STATIC_DRAW_MSG );
    ( (WelvirioStaticDrawMessage) msg ).device_handle = graphics;
    ( (WelvirioStaticDrawMessage) msg ).use_device_handle = true;
    ( (WelvirioBaseDrawMessage) msg ).repeat_mask1 = WelvirioGlobal.WELVIRIO_PAPER;
    ( (WelvirioStaticDrawMessage) msg ).use_cbs = pad_edges;

    // Without pixmap_size, the whole screen is drawn starting at 0,0.
    if( pixmap_size != null )
    {
      ( (WelvirioStaticDrawMessage) msg ).x = pixmap_size.x;
      ( (WelvirioStaticDrawMessage) msg ).y = pixmap_size.y;
      ( (WelvirioStaticDrawMessage) msg ).width = pixmap_size.width;
      ( (WelvirioStaticDrawMessage) msg ).height = pixmap_size.height;
    }
    else
    {
      ( (WelvirioStaticDrawMessage) msg ).x = ( (WelvirioStaticDrawMessage) msg ).y = 0;
      ( (WelvirioStaticDrawMessage) msg ).width = ( (WelvirioScreen) screen ).width;
      ( (WelvirioStaticDrawMessage) msg ).height = ( (WelvirioScreen) screen ).height;
    }

    int retval = obSendMessage( msg );
    WelvirioUtil.FreeCacheObject( msg, 14 );
    msg = null;

    // Success follows the static draw result, which is 0 when the screen's open failed.
    return retval != 0;
  } // vpWindowsPrint

  //
  //	Generate postscript file.
  //
  [DebuggerHidden]
  internal int vpStaticDraw( string file_name )
  {
    if( !is_setup || !display_setup_done )
    {
      WelvirioGlobal.ErrorHandler( "Viewport has to be realized before printing.", WelvirioGlobal.WELVIRIO_WARNING, null );
      return 0;
    }

    // When PSCreate returns null, the result is 0 and nothing is drawn.
    WelvirioObject ps = WelvirioPostScript.PSCreate( file_name );

    if( ps == null )
      return 0;

    WelvirioMessage msg = WelvirioUtil.NewMessage( WelvirioGlobal.WELVIRIO_STATIC_DRAW_MSG );
    ( (WelvirioStaticDrawMessage) msg ).viewport = ps;
    ( (WelvirioStaticDrawMessage) msg ).use_device_handle = true;
    ( (WelvirioBaseDrawMessage) msg ).repeat_mask1 = WelvirioGlobal.WELVIRIO_EPS;
    // The draw's own return is not used; the result comes from PSDestroy alone.
    obSendMessage( msg );
    WelvirioUtil.FreeCacheObject( msg, 14 );
    msg = null;

    return WelvirioPostScript.PSDestroy( ps ) ? 1 : 0;
  } // vpStaticDraw

  //
  //	Find zoom xform.
  //
  [DebuggerHidden]
  internal WelvirioObject vpGetZoomXform()
  {
    // Walks from drawn_obj's transform through obj1 while the type is 18, and returns the first
    // transform of type 5. Any other type ends the walk with an error and null.
    WelvirioObject xf;

    xf = drawn_obj.a030b;

    while( true )
    {
      int xf_type = ( (WelvirioXform) xf ).type;
      if( xf_type == 5 )
        return xf;
      if( xf_type != 18 )
        break;

      xf = ( (WelvirioXform) xf ).obj1;
    }

    WelvirioGlobal.ErrorHandler( "Invalid zoom xform.", WelvirioGlobal.WELVIRIO_ERROR, null );
    return null;
  }

  [DebuggerHidden]
  internal static WelvirioObject obGetViewport( WelvirioObject object_cs )
  {
    // Non-point objects report their own viewport field, except type 2, which yields null.
    WelvirioObject viewport;

    if( object_cs.object_type == 3 )
    {
      // A point with no xform belongs to the drawing area viewport. Otherwise parents are searched
      // for the first object with obj_flags of 2 or more, and the search stops at type 2.
      if( ( (WelvirioXformed) object_cs ).xform == null )
        viewport = WelvirioGlobal.drawing_area_vp;
      else
      {
        viewport = null;

        while( object_cs != null )
        {
          // The point itself is never examined; the search starts with its parent. For example, a
          // point whose nearest ancestor with obj_flags of 2 or more is a viewport-bearing object
          // returns that object's viewport field.
          object_cs = WelvirioHUtil.obGetParent( object_cs );
          if( object_cs == null )
            break;

          if( object_cs.obj_flags >= 2 )
          {
            viewport = ( (WelvirioViewported) object_cs ).viewport;
            break;
          }

          if( object_cs.object_type == 2 )
            break;
        }
      }
    }
    else
    {
      if( object_cs.object_type == 2 )
        viewport = null;
      else
        viewport = ( (WelvirioViewported) object_cs ).viewport;
    }

    return viewport;
  }

  [DebuggerHidden]
  internal static void vpSetZoomFactor( WelvirioObject object_cs, double factor, bool reset )
  {
    // With reset, the factor replaces the value; otherwise it multiplies it. So 1.0 then factor
    // 2.0 then factor 0.5 gives back 1.0. A change message follows either way.
    WelvirioObject zoom_f = ( (WelvirioDataPoint) ( (WelvirioViewport) object_cs ).zoom_factor ).data_obj;

    if( reset )
      ( (WelvirioDDataValue) zoom_f ).value = factor;
    else
      ( (WelvirioDDataValue) zoom_f ).value *= factor;

    WelvirioMessage.msChange( zoom_f );
  }

  /// <summary>
  /// Ids up to 218 use the first switch and larger ones the second. Fields are returned as they
  /// are, while flags and bytes are returned as new double values. Several ids are delegated to the
  /// screen, drawn_obj, the light or the rendering attribute. Light and rendering ids give null
  /// when those objects are absent, and unknown ids report an error and return null.
  /// </summary>
  public object GetSpecAttribute( int attr_type )
  {
    if( attr_type <= 218 ) {
      switch( attr_type ) {
      case 3:
        return adata;
      case 23:
        return handler;
      case 27:
        return drawn_obj;
      case 29:
        return boundary_point1;
      case 30:
        return boundary_point2;
      case 34:
        return edge_color_obj;
      case 35:
        return fill_color_obj;
      case 37:
        return thick_obj;
      case 39:
        return screen;
      case 66:
        return ( (WelvirioInterface) drawn_obj ).GetSpecAttribute( attr_type );
      case 33:
      case 89:
      case 90:
      case 91:
      case 95:
      case 96:
      case 97:
      case 98:
      case 99:
      case 100:
      case 101:
      case 102:
        return ( (WelvirioInterface) screen ).GetSpecAttribute( attr_type );
      case 92:
      case 93:
      case 94:
      case 111:
      case 112:
      case 114:
        return light_obj == null ? null : ( (WelvirioInterface) light_obj ).GetSpecAttribute( attr_type );
      case 113:
        return WelvirioUtil.NewDoubleValue( comm_active == true ? 1 : 0 );
      case 115:
        return handler_disabled;
      case 116:
      case 117:
      case 130:
      case 133:
      case 134:
      case 135:
      case 136:
      case 137:
      case 139:
      case 140:
      case 141:
      case 143:
      case 144:
      case 147:
      case 149:
      case 169:
      case 196:
      case 197:
        return ( (WelvirioInterface) screen ).GetSpecAttribute( attr_type );
      case 127:
        return comm_name;
      case 191:
        return WelvirioUtil.NewDoubleValue( pan_hint );
      case 195:
        return WelvirioUtil.NewDoubleValue( zoom_enabled == true ? 1 : 0 );
      case 192:
        return pan_x_obj;
      case 193:
        return pan_y_obj;
      case 194:
        return patch;
      case 201:
        return zoom_factor;
      case 200:
        return WelvirioUtil.NewDoubleValue( zoom_mode );
      case 199:
        return WelvirioUtil.NewDoubleValue( tooltip );
      case 218:
        return zoom_obj;
      case 173:
      case 174:
      case 175:
      case 176:
      case 177:
      case 178:
        return rendering_attr == null ? null : ( (WelvirioInterface) rendering_attr ).GetSpecAttribute( attr_type );
      case 184:
        return rendering_attr;
      default:
        WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_ERROR, null );
        return null;
      }
    }

    switch( attr_type ) {
    case 225:
      return hdata;
    case 241:
      return xy_ratio;
    case 242:
    case 243:
    case 255:
    case 280:
      return ( (WelvirioInterface) screen ).GetSpecAttribute( attr_type );
    case 396:
      return handler_disabled;
    case 386:
      return WelvirioUtil.NewDoubleValue( pan );
    case 387:
      return zoom_obj;
    case 395:
      return WelvirioUtil.NewDoubleValue( keep_edit_ratio == true ? 1 : 0 );
    }
    WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_ERROR, null );
    return null;
  }

  /// <summary>
  /// For the five attribute points, an existing object of type 3 has its value set through SetAttr.
  /// Otherwise the field is replaced, and success means the new value is non-null. Numeric flags
  /// arrive as WelvirioDouble and are truncated, so 0.7 reads as false. Ids 225, 265 and 386 return
  /// false without effect. Light and rendering ids succeed without effect when those objects are
  /// absent.
  /// </summary>
  public bool SetSpecAttribute( int attr_type, object attr )
  {
    if( attr_type <= 218 )
      switch( attr_type )
      {
        case 3:
          adata = (WelvirioObject) attr;
          return true;
        case 23:
          handler = (WelvirioObject) attr;
          return true;
        case 27:
          drawn_obj = (WelvirioObject) attr;
          return true;
        case 29:
          if( boundary_point1 != null && boundary_point1.object_type == 3 )
            return WelvirioAttribute.SetAttr( boundary_point1, attr );
          boundary_point1 = (WelvirioObject) attr;
          return boundary_point1 != null;
        case 30:
          if( boundary_point2 != null && boundary_point2.object_type == 3 )
            return WelvirioAttribute.SetAttr( boundary_point2, attr );
          boundary_point2 = (WelvirioObject) attr;
          return boundary_point2 != null;
        case 34:
          if( edge_color_obj != null && edge_color_obj.object_type == 3 )
            return WelvirioAttribute.SetAttr( edge_color_obj, attr );
          edge_color_obj = (WelvirioObject) attr;
          return edge_color_obj != null;
        case 35:
          if( fill_color_obj != null && fill_color_obj.object_type == 3 )
            return WelvirioAttribute.SetAttr( fill_color_obj, attr );
          fill_color_obj = (WelvirioObject) attr;
          return fill_color_obj != null;
        case 37:
          if( thick_obj != null && thick_obj.object_type == 3 )
            return WelvirioAttribute.SetAttr( thick_obj, attr );
          thick_obj = (WelvirioObject) attr;
          return thick_obj != null;
        case 39:
          screen = (WelvirioObject) attr;
          return true;
        case 66:
          return ( (WelvirioInterface) drawn_obj ).SetSpecAttribute( attr_type, attr );
        case 33:
        case 89:
        case 90:
        case 91:
        case 95:
        case 96:
        case 97:
        case 98:
        case 99:
        case 100:
        case 101:
        case 102:
          return ( (WelvirioInterface) screen ).SetSpecAttribute( attr_type, attr );
        case 92:
        case 93:
        case 94:
        case 111:
        case 112:
        case 114:
          return light_obj == null ? true : ( (WelvirioInterface) light_obj ).SetSpecAttribute( attr_type, attr );
        case 113:
          comm_active = (int) ( (WelvirioDouble) attr ).dvalue == 0 ? false : true;
          return true;
        case 115:
          handler_disabled = (WelvirioObject) attr;
          return true;
        case 116:
        case 117:
        case 130:
        case 133:
        case 134:
        case 135:
        case 136:
        case 137:
        case 139:
        case 140:
        case 141:
        case 143:
        case 144:
        case 147:
        case 149:
        case 169:
        case 196:
        case 197:
          return ( (WelvirioInterface) screen ).SetSpecAttribute( attr_type, attr );
        case 127:
          comm_name = (string) attr;
          return true;
        case 191:
          pan_hint = (byte) ( (WelvirioDouble) attr ).dvalue;
          return true;
        case 195:
          zoom_enabled = (int) ( (WelvirioDouble) attr ).dvalue == 0 ? false : true;
          return true;
        case 192:
          pan_x_obj = (WelvirioObject) attr;
          return true;
        case 193:
          pan_y_obj = (WelvirioObject) attr;
          return true;
        case 194:
          patch = (WelvirioObject) attr;
          return true;
        case 201:
          zoom_factor = (WelvirioObject) attr;
          return true;
        case 200:
          zoom_mode = (byte) ( (WelvirioDouble) attr ).dvalue;
          return true;
        case 199:
          tooltip = (int) ( (WelvirioDouble) attr ).dvalue;
          return true;
        case 218:
          zoom_obj = (WelvirioObject) attr;
          return true;
        case 173:
        case 174:
        case 175:
        case 176:
        case 177:
        case 178:
          return rendering_attr == null ? true : ( (WelvirioInterface) rendering_attr ).SetSpecAttribute( attr_type, attr );
        case 184:
          rendering_attr = (WelvirioObject) attr;
          return true;
        default:
          WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_ERROR, null );
          return false;
      }

    switch( attr_type ) {
    case 225:
      return false;
    case 241:
      xy_ratio = (WelvirioObject) attr;
      return true;
    case 242:
    case 243:
    case 255:
    case 280:
      return ( (WelvirioInterface) screen ).SetSpecAttribute( attr_type, attr );
    case 265:
      return false; // GdContainer
    case 396:
      handler_disabled = (WelvirioObject) attr;
      return true;
    case 386:
      return false;
    case 387:
      zoom_obj = (WelvirioObject) attr;
      return true;
    case 395:
      keep_edit_ratio = (int) ( (WelvirioDouble) attr ).dvalue == 0 ? false : true;
      return true;
    }

    WelvirioGlobal.ErrorHandler( "Invalid default case.", WelvirioGlobal.WELVIRIO_ERROR, null );
    return false;
  }

  /// <summary>
  /// Dispatches by message type. Persistence and integrity messages go to the saved set, and
  /// attribute and absolute-reset messages to the full set including adata. Pick-related messages
  /// go only to the boundary points, and unknown types return 0 without doing anything.
  /// </summary>
  public int SendMessage( WelvirioMessage msg )
  {
    switch( msg.type )
    {
      case WelvirioGlobal.WELVIRIO_REWRITE_OBJ_MSG:
        return vpReadWrite( msg );
      case WelvirioGlobal.WELVIRIO_HI_SETUP_MSG:
        return vpHISetup( msg );
      case WelvirioGlobal.WELVIRIO_DI_SETUP_MSG:
        return vpDISetup( msg );
      case WelvirioGlobal.WELVIRIO_DRAW_MSG:
        return vpDraw( msg );
      case WelvirioGlobal.WELVIRIO_STATIC_DRAW_MSG:
        return vpStaticDraw( msg );
      case WelvirioGlobal.WELVIRIO_RESET_MSG:
        return vpReset( msg );
      case WelvirioGlobal.WELVIRIO_CHANGE_MSG:
        return vpChange( msg );
      case WelvirioGlobal.WELVIRIO_IS_SELECTED_MSG:
        return vpIsSelected( msg );
      case WelvirioGlobal.WELVIRIO_DRAWING_SELECTED_MSG:
        return vpDrawingIsSelected( msg );
      case WelvirioGlobal.WELVIRIO_UPDATE_VPS_MSG:
        return vpUpdateViewports( msg );
      case WelvirioGlobal.WELVIRIO_GET_DUI_PATH_MSG:
      case WelvirioGlobal.WELVIRIO_PROCESS_PICK_MSG:
      case WelvirioGlobal.WELVIRIO_SET_SELECT_STATE_MSG:
        return vpTraverseCP( msg );
      case WelvirioGlobal.WELVIRIO_ADD_TO_DRAW_LIST_MSG:
        return obAddToDrawList( msg );
      case WelvirioGlobal.WELVIRIO_DELETE_FROM_DRAW_LIST_MSG:
        return obDeleteFromDrawList( msg );
      case WelvirioGlobal.WELVIRIO_GET_SPEC_ATTR_MSG:
      case WelvirioGlobal.WELVIRIO_GET_SPEC_MSG:
      case WelvirioGlobal.WELVIRIO_SET_SPEC_MSG:
      case WelvirioGlobal.WELVIRIO_RESET_ABS_MSG:
        return vpTraverseAll( msg );
      case WelvirioGlobal.WELVIRIO_READ_MSG:
      case WelvirioGlobal.WELVIRIO_WRITE_MSG:
      case WelvirioGlobal.WELVIRIO_INTEGRITY_CHECK_MSG:
      case WelvirioGlobal.WELVIRIO_CHANGE_CLONE_REFS_MSG:
        return vpTraverseSaved( msg );
      default:
        return 0;
    } // switch( msg.type )
  } // SendMessage
} // WelvirioViewport
