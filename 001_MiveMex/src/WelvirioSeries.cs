/*
 * Builds a series of copies of a template object (mult_obj) laid out along a path transform.
 * Hierarchy setup clones the template into a dynamic array (drawn_obj) and gives each clone its
 * own matrix. Display setup then computes a fraction along the path for each index, evaluates the
 * composed transform at that fraction and copies the resulting matrix into the clone. Count,
 * spacing, offset, inversion, log scale and axis scaling come from parameter data points; changes
 * to them reach pmChange, which clears hi_valid or di_valid so the next setup rebuilds. A nonzero
 * persistent value keeps the generated array and transforms through reset, cloning and save/load;
 * otherwise they are dropped and rebuilt.
 */
using System;
using System.Diagnostics;

namespace MiveMex
{
  public class WelvirioSeries : WelvirioDrawable, WelvirioInterface
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject mult_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject path_factor_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject minor_factor_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject pos_type_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject scale_factor_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject log_type_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject origin_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject src_origin_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject path_xform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject shift_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject inversed_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject persistent_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject scale_xform_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject xform_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal WelvirioObject drawn_obj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int limit;        // Max # of elements
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte map_coord;   // 0- no mapping, 1=MAP_X, 2=MAP_Y,3=MAP_Z
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte clone_type;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool scale_x;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool scale_y;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool scale_z;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool dont_use_path;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool dont_use_origin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool integer_range;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool recreate;

    //==========================================================================
    // Object creation.
    //==========================================================================
    public WelvirioSeries( WelvirioObject mult_obj_p, WelvirioObject path_xform_p )
    {
      ob_type = (byte)WelvirioObjectType.WELVIRIO_SERIES;
      ob_class = 3;
      obCreate();

      // Default clone mode for new series. The load path in pmReadWrite bumps older stored values
      // up to this scale.
      clone_type = 1;
      mult_obj = mult_obj_p;
      path_xform = path_xform_p;

      // A missing template is reported at user level.
      if( mult_obj == null )
        WelvirioGlobal.ErrorHandler( "No MultObj specified creating GD_PMULT_OT.", WelvirioErrorLevel.WELVIRIO_USER, null );

      // The parameter data points start with their default values. Only path factor and pos type
      // are set to 1.0, so with limit 0 a new series yields path_size 1 in pmHICreate.
      log_type_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      path_factor_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      ( (WelvirioDDataValue) ( (WelvirioDataPoint) path_factor_obj ).data_obj ).value = 1.0;

      minor_factor_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      pos_type_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      ( (WelvirioDDataValue) ( (WelvirioDataPoint) pos_type_obj ).data_obj ).value = 1.0;

      shift_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      scale_factor_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      inversed_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      persistent_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

      // Normalizes path_xform. Null becomes an empty PATH_XF, an existing Xform is kept as is, and
      // a group or list becomes the point container of a new PATH_XF. Any other type is reported.
      if( path_xform == null )
      {
	path_xform = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.PATH_XF, null, null );
      }
      else if( path_xform.ob_type == (byte)WelvirioObjectType.WELVIRIO_XFORM )
      {
      }
      else if( path_xform.ob_type == (byte)WelvirioObjectType.WELVIRIO_GROUP || path_xform.ob_type == (byte)WelvirioObjectType.WELVIRIO_LIST )
      { // Wrap into an Xform.
	path_xform = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.PATH_XF, path_xform, null );
      }
      else
      { // Invalid type;
        WelvirioGlobal.ErrorHandler( "Invalid path xform.", WelvirioErrorLevel.WELVIRIO_USER, null );
      }

      // Casts path_xform to WelvirioXform, so it relies on the normalization above. The origin
      // starts at the path's first point.
      origin_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, ( (WelvirioXform) path_xform ).xfGetFirstPoint() );
      // The source origin starts without a point. Both points are geometry-role data points used
      // by the translate and scale xforms in pmHICreate.
      src_origin_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null );
    }
    /// <summary>
    /// Delegates to the private copy constructor below, which clones each owned sub-object with the
    /// same message.
    /// </summary>
    public WelvirioObject Clone( WelvirioMessage msg )
    {
      return new WelvirioSeries( this, msg );
    }
    /// <summary>
    /// Copy constructor. Scalar fields are copied by value, and every object field is cloned
    /// through obClone with the caller's message, null staying null. Generated objects are cloned
    /// only for persistent series; otherwise they stay null and pmHICreate rebuilds them.
    /// </summary>
    WelvirioSeries( WelvirioObject orig_obj, WelvirioMessage msg )
    {
      ob_type = (byte)WelvirioObjectType.WELVIRIO_SERIES;
      ob_class = 3;
      // limit is copied here, but recreate is not, so a clone starts with it false.
      limit = ((WelvirioSeries)orig_obj).limit;

      path_factor_obj = ((WelvirioSeries)orig_obj).path_factor_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).path_factor_obj.obClone( msg );
      minor_factor_obj = ((WelvirioSeries)orig_obj).minor_factor_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).minor_factor_obj.obClone( msg );
      pos_type_obj = ((WelvirioSeries)orig_obj).pos_type_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).pos_type_obj.obClone( msg );

      map_coord = ((WelvirioSeries)orig_obj).map_coord;
      clone_type = ((WelvirioSeries)orig_obj).clone_type;

      scale_x = ((WelvirioSeries)orig_obj).scale_x;
      scale_y = ((WelvirioSeries)orig_obj).scale_y;
      scale_z = ((WelvirioSeries)orig_obj).scale_z;
      dont_use_path = ((WelvirioSeries)orig_obj).dont_use_path;
      dont_use_origin = ((WelvirioSeries)orig_obj).dont_use_origin;
      integer_range = ((WelvirioSeries)orig_obj).integer_range;

      log_type_obj = ((WelvirioSeries)orig_obj).log_type_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).log_type_obj.obClone( msg );

      mult_obj = ((WelvirioSeries)orig_obj).mult_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).mult_obj.obClone( msg );
      path_xform = ((WelvirioSeries)orig_obj).path_xform == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).path_xform.obClone( msg );
      origin_obj = ((WelvirioSeries)orig_obj).origin_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).origin_obj.obClone( msg );
      src_origin_obj = ((WelvirioSeries)orig_obj).src_origin_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).src_origin_obj.obClone( msg );

      shift_obj = ((WelvirioSeries)orig_obj).shift_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).shift_obj.obClone( msg );
      scale_factor_obj = ((WelvirioSeries)orig_obj).scale_factor_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).scale_factor_obj.obClone( msg );
      inversed_obj = ((WelvirioSeries)orig_obj).inversed_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).inversed_obj.obClone( msg );
      persistent_obj = ((WelvirioSeries)orig_obj).persistent_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).persistent_obj.obClone( msg );

      // Assumes persistent_obj holds a WelvirioDDataValue. This is the same test pmReadWrite and
      // pmTraverseSaved use to decide whether the generated objects belong to the saved state.
      if( ( (WelvirioDDataValue) ( (WelvirioDataPoint) persistent_obj ).data_obj).value != 0.0 )
      {
	bool set_orig_limits = false;

	// While the generated objects are cloned, a CL_SAVED_STATE level is switched to
	// CL_INPORT_STATE. The original level is put back at the end so the caller's message is
	// unchanged.
	if( ( ( (WelvirioCloneMessage) msg ).clone_lv ) == WelvirioCloneLevel.CL_SAVED_STATE )
	{
  	  set_orig_limits = true;
	  ( (WelvirioCloneMessage) msg ).clone_lv = WelvirioCloneLevel.CL_INPORT_STATE;
	}

	// scale_xform_obj is cloned before xform_obj, because xform_obj is built from the scale xform
	// and path_xform.
	scale_xform_obj = ((WelvirioSeries)orig_obj).scale_xform_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).scale_xform_obj.obClone( msg );
	// The two global fields hold the original's path_xform and scale_xform_obj only while
	// xform_obj is cloned. They are reset to null before drawn_obj is cloned, so that call sees
	// them empty.
	WelvirioGlobal.EnableSharing = ((WelvirioSeries)orig_obj).path_xform;
	WelvirioGlobal.EnableSharing2 = ((WelvirioSeries)orig_obj).scale_xform_obj;
	xform_obj = ((WelvirioSeries)orig_obj).xform_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).xform_obj.obClone( msg );
	WelvirioGlobal.EnableSharing = null;
	WelvirioGlobal.EnableSharing2 = null;
	drawn_obj = ((WelvirioSeries)orig_obj).drawn_obj == null ? null : (WelvirioObject)((WelvirioSeries)orig_obj).drawn_obj.obClone( msg );

	// Restores the clone level changed at the start of this block.
	if( set_orig_limits )
	  ( (WelvirioCloneMessage) msg ).clone_lv = WelvirioCloneLevel.CL_SAVED_STATE;
      }
    }
    /// <summary>
    /// Load constructor. It sets the type codes, then lets pmReadWrite fill every field from the
    /// stream carried by the message.
    /// </summary>
    [DebuggerHidden]
    internal WelvirioSeries( WelvirioMessage msg )
    {
      ob_type = (byte)WelvirioObjectType.WELVIRIO_SERIES;
      ob_class = 3;
      pmReadWrite( msg );
    }
    /// <summary>
    /// One routine serves both directions. For each field, a stream of type 36 takes the write
    /// branch and any other type the read branch. The field order is therefore the stored format
    /// and must stay the same in both directions. It always returns 0.
    /// </summary>
    int pmReadWrite( WelvirioMessage msg )
    {
      WelvirioStream stream = ( ( (WelvirioSLMessage) msg ).stream );

      if( stream.type == 36 )
        stream.WriteByte( map_coord );
      else
        map_coord = stream.ReadByte();


      // Each boolean takes one byte, 1 for true and 0 for false. On read, any nonzero byte counts
      // as true.
      if( stream.type == 36 )
        stream.WriteByte( (byte) ( scale_x ? 1 : 0 ) );
      else
        scale_x = ( ( stream.ReadByte() == (byte) 0 ) ? false : true ); 



      if( stream.type == 36 )
        stream.WriteByte( (byte) ( scale_y ? 1 : 0 ) );
      else
        scale_y = ( ( stream.ReadByte() == (byte) 0 ) ? false : true ); 



      if( stream.type == 36 )
        stream.WriteByte( (byte) ( scale_z ? 1 : 0 ) );
      else
        scale_z = ( ( stream.ReadByte() == (byte) 0 ) ? false : true ); 



      if( stream.type == 36 )
        stream.WriteByte( (byte) ( dont_use_path ? 1 : 0 ) );
      else
        dont_use_path = ( ( stream.ReadByte() == (byte) 0 ) ? false : true ); 



      if( stream.type == 36 )
        stream.WriteByte( (byte) ( dont_use_origin ? 1 : 0 ) );
      else
        dont_use_origin = ( ( stream.ReadByte() == (byte) 0 ) ? false : true ); 



      if( stream.type == 36 )
        stream.WriteByte( (byte) ( integer_range ? 1 : 0 ) );
      else
        integer_range = ( ( stream.ReadByte() == (byte) 0 ) ? false : true ); 


      // Object-valued parameters go through WriteObject and ReadObject, so reading replaces the
      // constructor-built defaults.
      if( stream.type == 36 )
        stream.WriteObject( log_type_obj );
      else
        log_type_obj = stream.ReadObject();


      if( stream.type == 36 )
        stream.WriteByte( clone_type );
      else
        clone_type = stream.ReadByte();

      // Objects stored with version below 23 used clone modes one lower, so on read a stored 0
      // becomes 1 to match the current default. Writes are never adjusted.
      if( msg.type == WelvirioMessageType.WELVIRIO_READ_OBJ && ( ( (WelvirioSLMessage) msg ).obj_ver < 23 ) )
        clone_type++;


      if( stream.type == 36 )
        stream.WriteObject( pos_type_obj );
      else
        pos_type_obj = stream.ReadObject();


      if( stream.type == 36 )
        stream.WriteObject( path_factor_obj );
      else
        path_factor_obj = stream.ReadObject();

      if( stream.type == 36 )
        stream.WriteObject( minor_factor_obj );
      else
        minor_factor_obj = stream.ReadObject();

      // limit is stored as a full int; zero means uncapped.
      if( stream.type == 36 )
        stream.WriteInt( limit );
      else
        limit = stream.ReadInt();

      if( stream.type == 36 )
        stream.WriteObject( mult_obj );
      else
        mult_obj = stream.ReadObject();

      if( stream.type == 36 )
        stream.WriteObject( path_xform );
      else
        path_xform = stream.ReadObject();

      if( stream.type == 36 )
        stream.WriteObject( origin_obj );
      else
        origin_obj = stream.ReadObject();

      if( stream.type == 36 )
        stream.WriteObject( src_origin_obj );
      else
        src_origin_obj = stream.ReadObject();

      if( stream.type == 36 )
        stream.WriteObject( shift_obj );
      else
        shift_obj = stream.ReadObject();

      if( stream.type == 36 )
        stream.WriteObject( scale_factor_obj );
      else
        scale_factor_obj = stream.ReadObject();

      if( stream.type == 36 )
        stream.WriteObject( inversed_obj );
      else
        inversed_obj = stream.ReadObject();

      // Data older than version 79 has no persistent entry. On read, a fresh data point is made
      // and nothing is consumed from the stream for this field.
      if( msg.type == WelvirioMessageType.WELVIRIO_READ_OBJ && ( ( (WelvirioSLMessage) msg ).obj_ver < 79 ) )
      {
	persistent_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
      }
      else
      {
	if( stream.type == 36 )
          stream.WriteObject( persistent_obj );
	else
          persistent_obj = stream.ReadObject();
      }

      // The generated objects are in the stream only when persistent is nonzero. Reading checks
      // the value just read or created above, so both sides agree on whether these three entries
      // exist.
      if( ( (WelvirioDDataValue) ( (WelvirioDataPoint) persistent_obj ).data_obj).value != 0.0 )
      {
	if( stream.type == 36 )
          stream.WriteObject( scale_xform_obj );
	else
          scale_xform_obj = stream.ReadObject();

	if( stream.type == 36 )
          stream.WriteObject( xform_obj );
	else
          xform_obj = stream.ReadObject();

	if( stream.type == 36 )
          stream.WriteObject( drawn_obj );
	else
          drawn_obj = stream.ReadObject();
      }
      return 0;
    }
    //==========================================================================
    // Messages.
    //==========================================================================
    int pmHISetup( WelvirioMessage msg )
    {
      // Parameters receive the message first. Then pmHICreate builds or resizes the clones, and
      // the generated array and transform are set up before the template itself.
      pmTraversePart( msg );

      pmHICreate( msg );

      if( drawn_obj != null )
        drawn_obj.obSendMessage( msg );
      // When use_path is on, xform_obj already contains path_xform, so only one of the two is
      // sent. With dont_use_path, xform_obj is null and the bare path gets the message.
      if( xform_obj != null )
        xform_obj.obSendMessage( msg );
      else
        path_xform.obSendMessage( msg );
      // Assumes a template is present; mult_obj is not null-checked here.
      mult_obj.obSendMessage( msg );
      return 0;
    }
    int pmReset( WelvirioMessage msg )
    {
      // Forwards the reset to the same objects as hierarchy setup.
      pmTraversePart( msg );

      if( drawn_obj != null )
        drawn_obj.obSendMessage( msg );
      if( xform_obj != null )
        xform_obj.obSendMessage( msg );
      else
        path_xform.obSendMessage( msg );
      mult_obj.obSendMessage( msg );

      // Generated objects are dropped when recreate is set or the series is not persistent, and
      // the next hierarchy setup rebuilds them. A persistent series keeps them, and pmHICreate
      // then only grows or trims the existing array.
      if( recreate || ( (WelvirioDDataValue) ( (WelvirioDataPoint) persistent_obj ).data_obj).value == 0.0 )
      {
	recreate = false;
	scale_xform_obj = null;
	drawn_obj = null;
	xform_obj = null;
      }

      return 0;
    }
    int pmTraverseAll( WelvirioMessage msg )
    {
      // Covers the saved parameters, path and template, then the clones if any exist.
      pmTraverseSavedPart( msg );
      if( drawn_obj != null )
        drawn_obj.obSendMessage( msg );
      return 0;
    }
    int pmFindTag( WelvirioMessage msg )
    {
      pmTraverseSavedPart( msg );
      // Clones are searched only for the find-tag method equal to 1; other methods stop at the
      // saved parts.
      if( ( ( (WelvirioFindTagsMessage) msg ).method == 1 ) && drawn_obj != null )
        drawn_obj.obSendMessage( msg );
      return 0;
    }
    int pmDISetup( WelvirioMessage msg )
    {
      // Parameters are set up before pmDICreate reads their xf_value fields.
      pmTraversePart( msg );

      // pmDICreate runs once per validity period. pmChange clears di_valid for most changes, which
      // forces the next display setup to recompute positions.
      if( !di_valid )
      {
	pmDICreate( msg );
	di_valid = true;
      }

      if( drawn_obj != null )
        drawn_obj.obSendMessage( msg );

      // The path is set up here only if it is not already a display resource.
      if( !path_xform.is_di_resource )
        path_xform.obSendMessage( msg );

      return 0;
    }
    int pmTraverseCP( WelvirioMessage msg )
    {
      // Control points are only the origin and the path. Generated clones and parameters are not
      // included.
      origin_obj.obSendMessage( msg );
      path_xform.obSendMessage( msg );
      return 0;
    }
    int pmTraversePart( WelvirioMessage msg )
    {
      // The nine parameter objects, each assumed non-null. pmTraverseSavedPart adds the path,
      // template and scale factor on top of this set.
      path_factor_obj.obSendMessage( msg );
      minor_factor_obj.obSendMessage( msg );
      pos_type_obj.obSendMessage( msg );
      log_type_obj.obSendMessage( msg );
      shift_obj.obSendMessage( msg );
      origin_obj.obSendMessage( msg );
      inversed_obj.obSendMessage( msg );
      src_origin_obj.obSendMessage( msg );
      persistent_obj.obSendMessage( msg );
      return 0;
    }
    int pmTraverseDrawn( WelvirioMessage msg )
    {
      // Returns the clone array's result, or 0 when nothing has been built.
      if( drawn_obj != null )
        return drawn_obj.obSendMessage( msg );
      return 0;
    }
    int pmTraverseAllPoints( WelvirioMessage msg )
    {
      // Origin, path and, when present, clones, in that order.
      origin_obj.obSendMessage( msg );
      path_xform.obSendMessage( msg );
      if( drawn_obj != null )
        drawn_obj.obSendMessage( msg );
      return 0;
    }
    int pmTraverseSavedPart( WelvirioMessage msg )
    {
      // Together with pmTraversePart, this is the set of objects that is always part of saved
      // state.
      pmTraversePart( msg );

      path_xform.obSendMessage( msg );
      mult_obj.obSendMessage( msg );
      scale_factor_obj.obSendMessage( msg );
      return 0;
    }
    int pmTraverseSaved( WelvirioMessage msg )
    {
      pmTraverseSavedPart( msg );

      // Generated objects are part of saved state only for persistent series, matching what
      // pmReadWrite stores.
      if( ( (WelvirioDDataValue) ( (WelvirioDataPoint) persistent_obj ).data_obj).value == 0.0 )
        return 0;

      if( xform_obj != null )
        xform_obj.obSendMessage( msg );
      if( scale_xform_obj != null )
        scale_xform_obj.obSendMessage( msg );
      if( drawn_obj != null )
        drawn_obj.obSendMessage( msg );
      return 0;
    }
    int pmChange( WelvirioMessage msg )
    {
      // Identity comparison decides which field changed.
      WelvirioObject changed_obj = ( (WelvirioBaseChangeMessage) msg ).changed_obj;

      // A new path factor changes the element count, so only the hierarchy is invalidated.
      if( changed_obj == path_factor_obj )
        hi_valid = false;
      else if( changed_obj == pos_type_obj )
      {
        // pos_type also alters the count (value 2 adds one). The path factor's data is also
        // signalled as changed through the chain up to this object.
        hi_valid = false;
        ( (WelvirioDataPoint) path_factor_obj ).data_obj.obChangeUntilGen( null, this );
      }
      else if( changed_obj == persistent_obj )
	;
      else if( changed_obj == drawn_obj )
	;
      else
      {
	// Any other change, such as shift, origin or the log and inversed flags, marks the object for
	// recreation and forces pmDICreate to run again.
	needs_recreate = true;
	di_valid = false;
      }
      return 0;
    }
    /// <summary>
    /// Builds or resizes drawn_obj to the computed element count, creating the scale and origin
    /// chain and the composed transform on a fresh build. For a reused persistent array, it only
    /// appends missing clones or trims extra ones.
    /// </summary>
    [DebuggerHidden]
    internal void pmHICreate( WelvirioMessage msg )
    {
      // pmDICreate reads this flag to decide whether dynamic-load resources may still need values.
      is_hi_resource = true;

      // A temporary setup message refreshes the xf_value of the count parameters before they are
      // read. It is returned to the cache right after.
      WelvirioMessage emsg = WelvirioUtil.NewMessage( WelvirioMessageType.WELVIRIO_DI_SETUP );
      ( (WelvirioDataPoint) path_factor_obj ).data_obj.obSendMessage( emsg );
      ( (WelvirioDataPoint) pos_type_obj ).data_obj.obSendMessage( emsg );
      WelvirioUtil.FreeCacheObject( emsg, (int)WelvirioObjectType.WELVIRIO_TRAV_MESSAGE );
      emsg = null;

      // Example: path factor 5 with pos_type 2 gives path_size 6. A limit of 4 then caps it at 4,
      // and a negative count is clamped to 0.
      int path_factor = (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) path_factor_obj ).data_obj ).xf_value;
      int pos_type = (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) pos_type_obj ).data_obj ).xf_value;
      bool persistent = ( ( (WelvirioDDataValue) ( (WelvirioDataPoint) persistent_obj ).data_obj ).value == 0.0 ) ? false : true;

      int path_size = path_factor;

      if( pos_type == 2 && path_size != 0 )
	path_size++;

      int l = limit;
      if( l != 0 )
        path_size = path_size < l ? path_size : l;

      path_size = path_size > 0 ? path_size : 0;

      // With no elements, any generated objects are dropped and nothing is cloned.
      if( path_size == 0 )
      {
        if( drawn_obj != null )
        {
          drawn_obj = null;
          scale_xform_obj = null;
          xform_obj = null;
        }
        return;
      }

      bool use_path = !dont_use_path;

      WelvirioObject mult_copy, drawn_copy;
      int i;

      // A fresh array is built when the series is not persistent or nothing exists yet. Otherwise
      // the existing array is reused.
      if( !persistent || drawn_obj == null )
      {
	drawn_copy = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, path_size, 0 );

	WelvirioDynArray dyn_array = (WelvirioDynArray) drawn_copy;
        // The new array takes over this object's has_resources setting.
        dyn_array.has_resources = has_resources;

	drawn_obj = drawn_copy;

	bool use_origin = !dont_use_origin;
	WelvirioObject origin_xform, scale_origin_xform;

	// Optional translate from the source origin to the origin point.
	if( use_origin )
	  origin_xform = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.TRANSLATE_XF, src_origin_obj, origin_obj );
	else
	  origin_xform = null;

	// The scale xform is kept in scale_xform_obj because pmDICreate later writes the spacing into
	// it. It is concatenated with the translate when that exists.
	scale_origin_xform = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.SCALE_XF, src_origin_obj, null );
	scale_xform_obj = scale_origin_xform;

	if( origin_xform != null )
	  origin_xform = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF, scale_origin_xform, origin_xform );
	else
	  origin_xform = scale_origin_xform;

	// With a path, the origin chain is concatenated with path_xform into xform_obj, which
	// pmDICreate evaluates per element. Without a path, the chain is set as the array's own
	// transform instead.
	if( use_path )
	{
	  WelvirioObject path_xform_local = path_xform;

	  if( origin_xform != null )
	    xform_obj = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF, origin_xform, path_xform_local );
	  else
	    xform_obj = path_xform_local;
	}
	else
	{
	  xform_obj = null;
	  dyn_array.xform = origin_xform;
	}
	i = 0;
      }
      else
      {
	// Reuse case: appending starts at the current size. Example: size 3 with path_size 5 adds
	// clones 3 and 4, while size 7 is trimmed to 5 and nothing is cloned.
	drawn_copy = drawn_obj;
	i = ( (WelvirioDynArray) drawn_copy ).size;   

	if( i >= path_size )
	{
	  if( i > path_size )
	    ( (WelvirioBasicContainer) drawn_copy ).Flush( path_size );
	  return;
	}
      }

      WelvirioObject cp;
      WelvirioObject obj = mult_obj;

      // The template's name is taken off while cloning and restored at the end, so clones do not
      // inherit it. Each clone is named prefix plus index instead, such as item0 and item1.
      String index_suffix = obj.ob_name;
      obj.ob_name = null;

      mult_copy = null;

      for( ; i < path_size; i++ )
      {
        // Each element is a fresh top-level clone made with the current clone mode.
        mult_copy = obj == null ? null : obj.obCloneTop( clone_type, null );

        if( use_path )
        {
	  // Each clone gets its own empty matrix xform. If the clone already has an xform, the two are
	  // concatenated with the matrix as obj2, and pmDICreate relies on that layout to find the
	  // matrix.
	  cp = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, null, null );
	  if( mult_copy.xform != null )
	    cp = new WelvirioXform( WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF, mult_copy.xform, cp );
	  mult_copy.xform = cp;
        }

	if( index_suffix != null )
	  mult_copy.ob_name = index_suffix + i;

        ( (WelvirioContainer) drawn_copy ).Add( mult_copy, 0, 0, null, null );
      }

      // mult_copy is the last clone appended, so pos types 3 and 4 hide only the final element.
      switch( pos_type )
      {
          case 3:
          case 4:
              ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioDrawable) mult_copy ).visibility_obj ).data_obj ).value = 0.0;
              break;
      }

      obj.ob_name = index_suffix;
    }
    /// <summary>
    /// Computes each element's fraction along the path and writes dynamic-load values. It then sets
    /// the axis scale from the path span, evaluates the composed transform per element, and copies
    /// the result into that clone's matrix.
    /// </summary>
    [DebuggerHidden]
    internal void pmDICreate( WelvirioMessage msg )
    {
      WelvirioMessage emsg;
      WelvirioObject new_xform, positions, mult_xform;
      int i;
      int pos_type, path_factor, minor_factor, minor_path_span, path_size, l;
      bool log_type, inversed;
      double add_shift, factor, val;
      bool v;
      double path_span = 0.0;
      double delta = 0.0;


      new_xform = xform_obj;
      // Nothing to do without a composed transform, unless dynamic-load values may still need to
      // be written.
      if( new_xform == null && !is_hi_resource )
        return;

      WelvirioObject obj = mult_obj;
      WelvirioObject drawn_copy = drawn_obj;

      // No clones have been built yet.
      if( drawn_copy == null )
        return;

      // path_factor_value is the raw count used for spacing. path_factor is bumped for pos_type 2
      // exactly as in pmHICreate, so both build the same number of elements.
      int path_factor_value = (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) path_factor_obj ).data_obj ).xf_value;
      pos_type = (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) pos_type_obj ).data_obj ).xf_value;

      path_factor = path_factor_value;
      if( pos_type == 2 && path_factor != 0 )
        path_factor++;

      minor_factor = (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) minor_factor_obj ).data_obj ).xf_value;
      // A zero or negative minor factor is treated as 1. From here on minor_factor is at least 1.
      if( minor_factor <= 0 ) minor_factor = 1;

      minor_path_span = minor_factor * path_factor_value;


      path_size = path_factor;

      l = limit;
      if( l != 0 )
        path_size = path_size < l ? path_size : l;

      path_size = path_size > 0 ? path_size : 0;

      // The shift is expressed in steps. Example: shift 1 with path factor 4 adds 0.25.
      add_shift = (double) ( (WelvirioDDataPoint) shift_obj ).xf_value;
      add_shift /= path_factor_value;

      // Start offset within one step. 2, 4 and 6 start at 0; 3 and 5 start one step in; other
      // types start half a step in. With minor factor 2 and path factor 4, the span is 8 and the
      // offset is 0.5/8 + 1/8 = 0.1875.
      switch( pos_type )
      {
          case 2:
          case 4:
          case 6:
              break;
          case 3:
          case 5:
              add_shift += 1.0 / path_factor_value;
              break;
          default:
              if( minor_factor > 1 )
              {
                add_shift += 0.5 / minor_path_span +
                  1.0 / minor_path_span * ( minor_factor - 1 );
              }
              else
                add_shift += 0.5 / path_factor_value;
              break;
      }

      // Brings the offset back to at most one step, with a 1e-6 tolerance. Example: 0.25 + 0.125 =
      // 0.375 with step 0.25 becomes 0.125.
      while( add_shift > 1.0 / path_factor_value + 0.000001 )
        add_shift -= 1.0 / path_factor_value;

      /*
       * Do the multiplication.
       */
      if( obj.is_dynamic_load && is_hi_resource )
        is_hi_resource = SetMultipliedResource( this, drawn_copy, add_shift );
      else
        is_hi_resource = false;

      // Without a composed transform (dont_use_path), there are no per-element matrices to update.
      if( new_xform == null )
        return;

      log_type = ( (int) ( (WelvirioDDataPoint) log_type_obj ).xf_value ) == 0 ? false : true;
      inversed = ( (int) ( (WelvirioDDataPoint) inversed_obj ).xf_value ) == 0 ? false : true;

      WelvirioObject scale_factor, path_xform_local;

      scale_factor = scale_xform_obj;
      path_xform_local = path_xform;

      // With a mapped coordinate, the span is measured from the path. A PATH_XF uses its first and
      // last points, and a LINEAR_PATH_XF uses its two end points. A MAP_X, MAP_Y or MAP_Z xform
      // counts only if it matches map_coord; any other transform uses span 1.
      if( map_coord != 0 )
      {
        WelvirioObject point1 = null, point2 = null;
        bool use_points = false;
        bool map_span = true;

        switch( (WelvirioXformType) ( (WelvirioXform) path_xform_local ).type )
        {
            case WelvirioXformType.PATH_XF:
                WelvirioObject points = ( (WelvirioXform) path_xform_local ).obj1;
                point1 = (WelvirioObject) ( (WelvirioDynArray) points ).array[0];
                point2 = (WelvirioObject) ( (WelvirioDynArray) points ).array[( (WelvirioDynArray) points ).size - 1];
                use_points = true;
                break;
            case WelvirioXformType.LINEAR_PATH_XF:
                point1 = ( (WelvirioXform) path_xform_local ).obj1;
                point2 = ( (WelvirioXform) path_xform_local ).obj2;
                use_points = true;
                break;
            case WelvirioXformType.MAP_X_XF:
                map_span = map_coord == 1;
                break;
            case WelvirioXformType.MAP_Y_XF:
                map_span = map_coord == 2;
                break;
            case WelvirioXformType.MAP_Z_XF:
                map_span = map_coord == 3;
                break;
            default:
                map_span = false;
                break;
        }

        if( !map_span )
          path_span = 1.0;
        else
        {
          if( use_points )
          {
            WelvirioObject val1 = ( (WelvirioDataPoint) point1 ).data_obj;
            WelvirioObject val2 = ( (WelvirioDataPoint) point2 ).data_obj;

            // End points that are not yet display resources get a setup message so their xf_value
            // is current.
            if( !val1.is_di_resource || !val2.is_di_resource )
            {
              emsg = WelvirioUtil.NewMessage( WelvirioMessageType.WELVIRIO_DI_SETUP );
              val1.obSendMessage( emsg );
              val2.obSendMessage( emsg );
              WelvirioUtil.FreeCacheObject( emsg, (int)WelvirioObjectType.WELVIRIO_TRAV_MESSAGE );
              emsg = null;
            }

            switch( map_coord )
            {
              case 2:
                path_span = ( (WelvirioGDataValue) val2 ).xf_value.y - ( (WelvirioGDataValue) val1 ).xf_value.y;
                break;
              case 3:
                path_span = ( (WelvirioGDataValue) val2 ).xf_value.z - ( (WelvirioGDataValue) val1 ).xf_value.z;
                break;
              default:
                path_span = ( (WelvirioGDataValue) val2 ).xf_value.x - ( (WelvirioGDataValue) val1 ).xf_value.x;
                break;
            }

            // The span is kept non-negative, so reversed end points give the same scale.
            path_span = path_span >= 0.0 ? path_span : -path_span;
          }
          else
            path_span = ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioXform) path_xform_local ).obj1 ).data_obj ).xf_value;

          // The span is normalized by twice the screen's coordinate span: the y span for map_coord
          // 2, the x span otherwise, including 3. This assumes a bound viewport.
          switch( map_coord )
          {
              case 2:
                  path_span /= 2 * ( (WelvirioScreen) ( (WelvirioViewport) viewport ).screen ).coord_span_y;
                  break;
              default:
                  path_span /= 2 * ( (WelvirioScreen) ( (WelvirioViewport) viewport ).screen ).coord_span_x;
                  break;
          }
        }
      }
      else
        path_span = 1.0;

      // The span is divided into per-element spacing. Example: no mapping and path factor 4 gives
      // 0.25 on the chosen axes and 1.0 on the others.
      WelvirioObject scale_val = ( (WelvirioDataPoint) ( (WelvirioXform) scale_factor ).obj2 ).data_obj;
      path_span /= path_factor_value;

      if( scale_x )
        ( (WelvirioGDataValue) scale_val ).value.x = path_span;
      else
        ( (WelvirioGDataValue) scale_val ).value.x = 1.0;

      if( scale_y )
        ( (WelvirioGDataValue) scale_val ).value.y = path_span;
      else
        ( (WelvirioGDataValue) scale_val ).value.y = 1.0;

      if( scale_z )
        ( (WelvirioGDataValue) scale_val ).value.z = path_span;
      else
        ( (WelvirioGDataValue) scale_val ).value.z = 1.0;

      // Change notices are sent only for values already set up as display resources.
      if( scale_val.is_di_resource )
        scale_val.obChangeUntilGen( null, this );

      // scale_factor_obj gets the reciprocal of the spacing, for example 4.0 for a spacing of
      // 0.25.
      WelvirioObject factor_val = ( (WelvirioDataPoint) scale_factor_obj ).data_obj;
      ( (WelvirioDDataValue) factor_val ).value = 1.0 / path_span;

      if( factor_val.is_di_resource )
        factor_val.obChangeUntilGen( null, this );

      /*
       * Update the xforms.
       */
      WelvirioObject mult_copy = obj;
      WelvirioObject matrix;

      // positions is the data value behind the path's factor point. Setting it and then evaluating
      // the transform places one element at that fraction.
      mult_xform = mult_obj.xform;
      positions = ( (WelvirioXform) path_xform_local ).xfGetFactor();
      positions = ( (WelvirioDataPoint) positions ).data_obj;

      // One setup message, tagged with this object as parent, is reused for every element and
      // returned to the cache afterwards.
      WelvirioMessage auxmsg = WelvirioUtil.NewMessage( WelvirioMessageType.WELVIRIO_DI_SETUP );
      ( (WelvirioSetupMessage) auxmsg ).parent_cs = this;

      for( i = 0; i < path_size; i++ )
      {
        // The matrix xform pmHICreate gave each clone. When the template has an xform, the clone's
        // xform is a concatenation and the matrix is its obj2.
        mult_copy = (WelvirioObject) ( (WelvirioDynArray) drawn_copy ).array[i];
        matrix = mult_copy.xform;
        if( mult_xform != null )
          matrix = ( (WelvirioXform) matrix ).obj2;

        // Because minor_factor is at least 1, the first branch is taken, giving
        // i/path_factor_value + add_shift. Example: path factor 4 and shift 0.125 give 0.125,
        // 0.375, 0.625 and 0.875.
        if( minor_factor != 0 )
          delta = i / (double) minor_path_span * minor_factor + add_shift;
        else
          delta = i / (double) path_factor_value + add_shift;

        if( inversed )
          factor = 1.0 - delta;
        else
          factor = delta;

        ( (WelvirioDDataValue) positions ).value = factor;

        if( log_type )
        {
          // Log mapping: log10(1 + factor*n) / log10(n + 1), so factor 0 maps to 0 and 1 maps to
          // 1. A non-positive argument maps to 0. Example: n = 9 and factor 0.5 gives log10(5.5) ≈
          // 0.740.
          val = 1.0 + factor * path_factor_value;
          v = val > 0.0;
          val = ( v ) ? Math.Log( val ) / Math.Log( 10.0 ) / ( Math.Log( path_factor_value + 1.0 ) / Math.Log( 10.0 ) ) : 0.0;
          ( (WelvirioDDataValue) positions ).value = val;
        }

        if( positions.is_di_resource )
          positions.obChangeUntilGen( null, this );

        // Evaluates the composed transform at the current position, then copies its matrix into
        // this clone's own matrix.
        new_xform.obSendMessage( auxmsg );

        ( (WelvirioMatrix) ( (WelvirioXform) matrix ).obj1 ).CopyMatrix( ( (WelvirioXform) new_xform ).matrix );

        if( matrix.is_di_resource )
          matrix.obChangeUntilGen( null, this );
      }

      WelvirioUtil.FreeCacheObject( auxmsg, (int)WelvirioObjectType.WELVIRIO_TRAV_MESSAGE );
      auxmsg = null;

      // mult_copy and delta are left from the last element. When the template's visibility is a
      // plain, unreferenced value of 1, the last clone is hidden if its delta exceeds 1 by more
      // than 1e-6. Example: pos_type 2, path factor 4 and shift 0.1 give a last delta of 1.1,
      // which hides it.
      switch( pos_type )
      {
          case 3:
          case 4:
              break;
          default:
              WelvirioObject vis_obj = ( (WelvirioDrawable) mult_obj ).visibility_obj;
              WelvirioObject vis_value = (WelvirioObject) ( (WelvirioDataPoint) vis_obj ).data_obj;

              if( vis_value.xform == null && vis_value.ref_count == 0 && ( (WelvirioDDataValue) vis_value ).value == 1.0 )
              {
                if( delta - 0.000001 > 1.0 )
                  WelvirioUtil.obSetVisibility( mult_copy, 0, this );
                else
		  WelvirioUtil.obSetVisibility( mult_copy, 1, this );
              }
              break;
      }
    }
    /// <summary>
    /// Walks the elements of drawn_obj, a list or a dynamic array, and sets each element's
    /// "$MValue" resource to i / factor + add_shift. It stops at the first element that is not
    /// dynamic-load or lacks the resource. It returns true if any double value was set, and false
    /// on a wrongly typed resource.
    /// </summary>
    [DebuggerHidden]
    internal static bool SetMultipliedResource( WelvirioObject object_cs, WelvirioObject drawn_obj, double add_shift )
    {
      WelvirioObject shifted_value, mult_val;
      WelvirioObject polyline_val = null;
      int factor, i, j;
      bool integer;
      bool set_value = false;

      // Series and polyline objects supply their truncated path factor value and integer_range
      // flag. Any other type uses factor 1 in integer mode.
      switch( object_cs.ob_type )
      {
          case (byte)WelvirioObjectType.WELVIRIO_SERIES:
              factor = (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioSeries) object_cs ).path_factor_obj ).data_obj ).value;
              integer = ( (WelvirioSeries) object_cs ).integer_range;
              break;
          case (byte)WelvirioObjectType.WELVIRIO_POLYLINE:
              factor = (int) ( (WelvirioDDataValue) ( (WelvirioDataPoint) ( (WelvirioPolyline) object_cs ).path_factor_obj ).data_obj ).value;
              integer = ( (WelvirioPolyline) object_cs ).integer_range;
              break;
          default:
              factor = 1;
              integer = true;
              break;
      }
 
      // Integer mode writes the plain index: element 3 gets 3.0.
      if( integer )
      {
        add_shift = 0.0;
        factor = 1;
      }

      // Resets the iteration cursor. A list starts at its start element; an array starts at -1
      // because the read below pre-increments it to 0.
      if( drawn_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_LIST )
        ( (WelvirioList) drawn_obj ).current_index = ( (WelvirioList) drawn_obj ).start;
      else
        ( (WelvirioDynArray) drawn_obj ).current_index = -1;

      for( j = ( drawn_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_LIST ? ( (WelvirioList) drawn_obj ).size : ( (WelvirioDynArray) drawn_obj ).size ), i = 0;
           i < j; i++ )
      {
	// The array branch advances current_index before indexing, visiting elements 0 through j-1.
	shifted_value = drawn_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_LIST ? (WelvirioObject) ( (WelvirioList) drawn_obj ).lsGetElemSetNext() :
	  (WelvirioObject) ( (WelvirioDynArray) drawn_obj ).array[( (WelvirioDynArray) drawn_obj).current_index=( (WelvirioDynArray) drawn_obj).current_index+1];

        // Data points are unwrapped so the resource lookup runs on their value.
        if( shifted_value.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT )
          shifted_value = ( (WelvirioDataPoint) shifted_value ).data_obj;

        // Elements after the first non-dynamic one are left untouched.
        if( !shifted_value.is_dynamic_load )
          break;

        mult_val = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen( shifted_value, "$MValue",
	    (int)WelvirioObjectType.WELVIRIO_GDATA_POINT, false, false, false );

        if( mult_val == null )
          break;

        switch( mult_val.ob_type )
        {
          case (byte)WelvirioObjectType.WELVIRIO_DATA_VALUE:
            switch( ( (WelvirioDataValue) mult_val ).type )
            {
                case (byte)WelvirioValueType.WELVIRIO_D_DOUBLE:
                  // Example: factor 4 and shift 0.125 give element 2 the value 0.625.
                  set_value = true;
                  ( (WelvirioDDataValue) mult_val ).value = i / (double) factor + add_shift;
                  break;

                // A color value is reported but does not end the loop, and it sets no value.
                case (byte)WelvirioValueType.WELVIRIO_D_COLOR:
		  WelvirioGlobal.ErrorHandler( "Color Palettes with Series are not supported in Java - explode the Series.", WelvirioErrorLevel.WELVIRIO_PROGRAMMER, null );
                  if( polyline_val == null && ( (WelvirioViewported) drawn_obj ).viewport == null )
                    WelvirioGlobal.ErrorHandler( "Color object is required.", WelvirioErrorLevel.WELVIRIO_PROGRAMMER, null );
                  break;
                default:
                  WelvirioGlobal.ErrorHandler( "Incorrect type of the multiplyed resource.", WelvirioErrorLevel.WELVIRIO_PROGRAMMER, null );
                  return false;
            }
            break;

          default:
            WelvirioGlobal.ErrorHandler( "Incorrect type of the multiplyed resource.", WelvirioErrorLevel.WELVIRIO_PROGRAMMER, null );
            return false;
        }

        // Only display resources get a change notice, raised on behalf of object_cs.
        if( mult_val.is_di_resource )
          mult_val.obChangeUntilGen( null, object_cs );
      }
      return set_value;
    }

    /// <summary>
    /// Maps attribute codes to fields. Object attributes return the stored reference itself, while
    /// scalar fields and has_resources come back as new double values (booleans as 1.0 or 0.0).
    /// Unknown codes are reported and return null.
    /// </summary>
    public object GetSpecAttribute( int attr_type)
    {
      switch ( attr_type ) {
      case 53:
        return path_factor_obj;
      case 123:
        return scale_factor_obj;
      case 66:
        return  WelvirioUtil.NewDoubleValue( has_resources ? 1.0 : 0.0 );
      case 142:
        return drawn_obj;
      case 56:
        return mult_obj;
      case 161:
        return origin_obj;
      case 162:
        return src_origin_obj;
      case 103:
        return log_type_obj;
      case 81:
        return minor_factor_obj;
      case 150:
        return  WelvirioUtil.NewDoubleValue( (double) limit );
      case 71:
        return pos_type_obj;
      case 72:
        return  WelvirioUtil.NewDoubleValue( (double) map_coord );
      case 73:
        return  WelvirioUtil.NewDoubleValue( (double) ( scale_x ? 1 : 0 ) );
      case 74:
        return  WelvirioUtil.NewDoubleValue( (double) ( scale_y ? 1 : 0 ) );
      case 75:
        return  WelvirioUtil.NewDoubleValue( (double) ( scale_z ? 1 : 0 ) );
      case 76:
        return  WelvirioUtil.NewDoubleValue( (double) ( dont_use_path ? 1 : 0 ) );
      case 106:
        return  WelvirioUtil.NewDoubleValue( (double) ( dont_use_origin ? 1 : 0 ) );
      case 107:
        return  WelvirioUtil.NewDoubleValue( (double) ( integer_range ? 1 : 0 ) );
      case 108:
        return  WelvirioUtil.NewDoubleValue( (double) clone_type );
      case 52:
        return path_xform;
      case 82:
        return shift_obj;
      case 129:
        return inversed_obj;
      default:
        WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioErrorLevel.WELVIRIO_USER, null);
        return null;
      }
    }
    /// <summary>
    /// For object attributes whose current field is a data point, the value goes into that data
    /// point through SetAttr, so the field keeps its identity. Otherwise the field is replaced by
    /// attr, returning true only if attr is non-null. Scalars are taken from the dvalue of a
    /// WelvirioDouble.
    /// </summary>
    public bool SetSpecAttribute( int attr_type, object attr)
    {
      switch ( attr_type ) {
      case 71:
        if ( pos_type_obj != null &&  pos_type_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT ) return WelvirioAttribute.SetAttr(  pos_type_obj,  attr);
        return !(( pos_type_obj = ( WelvirioObject) attr) == null);
      case 72:
        // The double is cast straight to byte: 2.7 becomes 2.
        map_coord = (byte)((WelvirioDouble)attr).dvalue;
        return true;
      case 73:
        // Flags truncate to int before the test, so 0.5 gives false and 1.2 gives true.
        scale_x = ((int)((WelvirioDouble) attr).dvalue != 0);
        return true;
      case 74:
        scale_y = ((int)((WelvirioDouble) attr).dvalue != 0);
        return true;
      case 75:
        scale_z = ((int)((WelvirioDouble) attr).dvalue != 0);
        return true;
      case 123:
        if ( scale_factor_obj != null &&  scale_factor_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT ) return WelvirioAttribute.SetAttr(  scale_factor_obj,  attr);
        return !(( scale_factor_obj = ( WelvirioObject) attr) == null);
      case 76:
        dont_use_path = ((int)((WelvirioDouble) attr).dvalue != 0);
        return true;
      case 106:
        dont_use_origin = ((int)((WelvirioDouble) attr).dvalue != 0);
        return true;
      case 107:
        integer_range = ((int)((WelvirioDouble) attr).dvalue != 0);
        return true;
      case 108:
        clone_type = (byte)((WelvirioDouble)attr).dvalue;
        return true;
      case 103:
        if ( log_type_obj != null &&  log_type_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT ) return WelvirioAttribute.SetAttr(  log_type_obj,  attr);
        return !(( log_type_obj = ( WelvirioObject) attr) == null);
      // path_xform is replaced as given, without the group or list wrapping the constructor
      // applies, while pmDICreate casts it to WelvirioXform.
      case 52:
        path_xform = (WelvirioObject) attr;
        return true;
      case 53:
        if ( path_factor_obj != null &&  path_factor_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT ) return WelvirioAttribute.SetAttr(  path_factor_obj,  attr);
        return !(( path_factor_obj = ( WelvirioObject) attr) == null);
      case 81:
        if ( minor_factor_obj != null &&  minor_factor_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT ) return WelvirioAttribute.SetAttr(  minor_factor_obj,  attr);
        return !(( minor_factor_obj = ( WelvirioObject) attr) == null);
      case 56:
        mult_obj = (WelvirioObject) attr;
        return true;
      case 82:
        if ( shift_obj != null &&  shift_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT ) return WelvirioAttribute.SetAttr(  shift_obj,  attr);
        return !(( shift_obj = ( WelvirioObject) attr) == null);
      case 129:
        if ( inversed_obj != null &&  inversed_obj.ob_type == (byte)WelvirioObjectType.WELVIRIO_DATA_POINT ) return WelvirioAttribute.SetAttr(  inversed_obj,  attr);
        return !(( inversed_obj = ( WelvirioObject) attr) == null);
      case 66:
        has_resources = ((WelvirioDouble)attr).dvalue != 0.0;
        return true;
      case 142:
        drawn_obj = (WelvirioObject) attr;
        return true;
      case 150:
        // Truncated toward zero; 0 removes the cap.
        limit = (int)((WelvirioDouble)attr).dvalue;
        return true;
      default:
        WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioErrorLevel.WELVIRIO_USER, null);
        return false;
      }
    }
    /// <summary>
    /// Dispatches by message type. Only writing goes through pmReadWrite here; reading is done by
    /// the load constructor. Grouped types share one traversal, and any type not listed is ignored
    /// and returns 0.
    /// </summary>
    public int SendMessage( WelvirioMessage msg )
    {
      switch ( msg.type ) {
      case WelvirioMessageType.WELVIRIO_HI_SETUP:
        return pmHISetup( msg);
      case WelvirioMessageType.WELVIRIO_DI_SETUP:
        return pmDISetup( msg);
      case WelvirioMessageType.WELVIRIO_RESET:
        return pmReset( msg);
      case WelvirioMessageType.WELVIRIO_CHANGE:
        return pmChange( msg);
      case WelvirioMessageType.WELVIRIO_WRITE_OBJ:
        return pmReadWrite( msg);
      case WelvirioMessageType.WELVIRIO_TRAV_ALL_PTS:
        return pmTraverseAllPoints( msg);
      case WelvirioMessageType.WELVIRIO_FIND_TAG:
        return pmFindTag( msg);
      case WelvirioMessageType.WELVIRIO_CLIP_LIST:
      case WelvirioMessageType.WELVIRIO_CLCLIP_LIST:
      case WelvirioMessageType.WELVIRIO_BIND_TO_VIEWPORT:
        return pmTraverseAll( msg);
      case WelvirioMessageType.WELVIRIO_TRAV_PTS:
      case WelvirioMessageType.WELVIRIO_TRAV_CP:
        return pmTraverseCP( msg);
      case WelvirioMessageType.WELVIRIO_SAVE_REDO_DATA:
      case WelvirioMessageType.WELVIRIO_SAVE_ORIG:
      case WelvirioMessageType.WELVIRIO_DELETE_SAVED_DATA:
      case WelvirioMessageType.WELVIRIO_DELETE_SAVED_ORIG:
        return pmTraverseSaved( msg);
      case WelvirioMessageType.WELVIRIO_ADD_TO_DRAWLIST:
        return obAddToDrawList( msg);
      case WelvirioMessageType.WELVIRIO_DELETE_FROM_DRAW_LIST:
        return obDeleteFromDrawList( msg);
      case WelvirioMessageType.WELVIRIO_SADDSELECTED:
      case WelvirioMessageType.WELVIRIO_SXQUERY_CACHE:
      case WelvirioMessageType.WELVIRIO_SIGOUT:
      case WelvirioMessageType.WELVIRIO_SIGOUT_DEEP:
      case WelvirioMessageType.WELVIRIO_COMPLETE_SIGOUT:
        return pmTraverseDrawn( msg);
      default:
        break;
      }
      return 0;
    }
  }
}
