/*
 * Keeps a chart plot's attribute objects and a list of data samples, builds samples from values
 * fed through three entry points (value, time and valid), and draws them as a straight or step
 * line inside the parent chart area. SendMessage routes the messages. Hierarchy setup (type 5)
 * finds the parent chart area and creates the sample list and a pending sample. Display setup
 * (type 6) syncs a shared Y range, rescales through dgDICreate and pushes any pending sample.
 * Change messages (type 19) fill the pending sample field by field, first pushing the previous
 * sample when that field was already supplied. Each pushed sample goes into the list, which
 * dgTrimSamples cuts by count and by age; dgDraw, dgGetMinMax and dgCreateSelection read that list
 * and the scales set during setup, so both setups must have run first.
 */
using System;

namespace MiveMex {

/**
 * An object that represents a data value at a particular independent (x) axis
 * position. A collection of Plot objects in a ChartArea specifies
 * a chart for data visualization.
 * @see ChartArea
 */
public class WelvirioPlot: WelvirioViewported, WelvirioInterface {
  /// <summary>
  /// Its transformed value equal to 1.0 selects step drawing in dgDraw; any other value draws
  /// straight segments between points.
  /// </summary>
  internal WelvirioObject plot_type;
  internal WelvirioObject label;
  /// <summary>
  /// Own Y range, with y_high. It is used when the chart area's shared_range_flag is off; when that
  /// flag is on, the values are copied to and from the area's range in dgDISetup and dgChange.
  /// </summary>
  internal WelvirioObject y_low;
  internal WelvirioObject y_high;
  /// <summary>
  /// A nonzero transformed value widens the value range from dgGetMinMax so that it includes 0. The
  /// public constructor sets it to 1.
  /// </summary>
  internal WelvirioObject include_zero;
  internal WelvirioObject range_lock;
  /// <summary>
  /// Line attributes used by dgDraw; its visibility_obj gives the drawing opacity, and it also
  /// answers the line attribute ids forwarded from GetSpecAttribute and SetSpecAttribute.
  /// </summary>
  internal WelvirioObject line_obj;
  /// <summary>
  /// The drawing and trimming code treats start.next as the newest sample and end.prev as the
  /// oldest: trimming removes from end.prev, and GOdgFindSample walks forward through decreasing
  /// times.
  /// </summary>
  internal WelvirioObject sample_list;   // List of data samples
  /// <summary>
  /// A change message whose selected object is one of these three entry points fills the matching
  /// field of new_sample in dgChange.
  /// </summary>
  internal WelvirioObject value_entry_point;
  internal WelvirioObject time_entry_point;
  internal WelvirioObject valid_entry_point;

  /// <summary>
  /// Parent chart area, set in dgHISetup and cleared in dgReset. Most methods cast it to
  /// WelvirioChartArea with no null check, so they depend on hierarchy setup having run.
  /// </summary>
  internal WelvirioObject chart_area;
  /// <summary>
  /// Sample being assembled from entry point changes; it is taken from object cache type 18 and
  /// replaced by a fresh one after each push.
  /// </summary>
  internal WelvirioDataSample new_sample;
  /// <summary>
  /// X position given to samples on index axes. It is incremented on each push, reset to 0 in
  /// dgHISetup, and exposed read-only as attribute 330.
  /// </summary>
  internal double counter   = 0;
  /// <summary>
  /// Set by dgDICreate: 0 for a degenerate range or a one-pixel height, -1 when invalid. dgDraw and
  /// dgCreateSelection skip their work when it is negative.
  /// </summary>
  internal double y_pix_per_unit = 0;
  /// <summary>
  /// List size after the last push, exposed read-only as attribute 329.
  /// </summary>
  internal int num_samples  = 0;
  internal bool inversed_y  = false;
  internal bool inversed_range_y = false;
  /// <summary>
  /// These three flags record which fields of new_sample have been set since the last push.
  /// dgPushSampleIfReady tests them and clears them.
  /// </summary>
  internal bool value_supplied = false;
  internal bool time_supplied = false;
  internal bool valid_supplied = false;
  /// <summary>
  /// When true, the next dgDISetup sends its message to the attribute objects as well as to the
  /// entry points.
  /// </summary>
  internal bool attr_change = false;
  /// <summary>
  /// True only while dgDISetup copies the shared range in. It stops the y_low/y_high branch of
  /// dgChange from sending msChange for the area's range during that copy.
  /// </summary>
  internal bool suppress_propagation = false;


  /// <summary>
  /// The default constructor creates each attribute object. y_high and include_zero get value 1;
  /// the other objects keep the values their own constructors give.
  /// </summary>
  public WelvirioPlot()
  {
    object_type = 39;
    obj_flags = 2;

    obCreate();

    plot_type = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    label     = new WelvirioSDataPoint( WelvirioRole.UNDEFINED_XR, null );
    y_low     = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    y_high    = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)y_high).data_obj).value = 1;
    include_zero = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)include_zero).data_obj).value = 1;
    range_lock = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    value_entry_point = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    time_entry_point  = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    valid_entry_point = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );

    line_obj = new WelvirioLineAttr( WelvirioLineAttrType.LINE_NO_FILL );
    ((WelvirioLineAttr)line_obj).use_type = 1;  // Disable line color inheritance
  }

  /// <summary>
  /// Cloning copies each attribute object with obClone and keeps null fields null. Samples,
  /// counter, chart_area and the flags are not copied, so a clone starts with no runtime state
  /// until it is set up.
  /// </summary>
  private WelvirioPlot( WelvirioObject orig_obj, WelvirioMessage msg )
  {
    object_type = 39;
    obj_flags = 2;

    plot_type = ((WelvirioPlot)orig_obj).plot_type == null ? null : ((WelvirioPlot)orig_obj).plot_type.obClone( msg );
    label     = ((WelvirioPlot)orig_obj).label == null ? null : ((WelvirioPlot)orig_obj).label.obClone( msg );
    y_low     = ((WelvirioPlot)orig_obj).y_low == null ? null : ((WelvirioPlot)orig_obj).y_low.obClone( msg );
    y_high    = ((WelvirioPlot)orig_obj).y_high == null ? null : ((WelvirioPlot)orig_obj).y_high.obClone( msg );
    include_zero = ((WelvirioPlot)orig_obj).include_zero == null ? null : ((WelvirioPlot)orig_obj).include_zero.obClone( msg );
    range_lock = ((WelvirioPlot)orig_obj).range_lock == null ? null : ((WelvirioPlot)orig_obj).range_lock.obClone( msg );
    line_obj = ((WelvirioPlot)orig_obj).line_obj == null ? null : ((WelvirioPlot)orig_obj).line_obj.obClone( msg );
    value_entry_point = ((WelvirioPlot)orig_obj).value_entry_point == null ? null : ((WelvirioPlot)orig_obj).value_entry_point.obClone( msg );
    time_entry_point = ((WelvirioPlot)orig_obj).time_entry_point == null ? null : ((WelvirioPlot)orig_obj).time_entry_point.obClone( msg );
    valid_entry_point = ((WelvirioPlot)orig_obj).valid_entry_point == null ? null : ((WelvirioPlot)orig_obj).valid_entry_point.obClone( msg );

    ((WelvirioLineAttr)line_obj).use_type = 1;  // Disable line color inheritance
  }

  public WelvirioObject Clone( WelvirioMessage msg )
  {
    // Delegates to the private copy constructor, passing msg through to each obClone call.
    return ( new WelvirioPlot( this, msg ) );
  }

  /// <summary>
  /// The message must carry a stream in read mode; otherwise dgReadWrite writes the still-null
  /// fields instead of filling them, and the line_obj cast afterwards needs line_obj to be
  /// non-null.
  /// </summary>
  internal WelvirioPlot( WelvirioMessage msg )
  {
    object_type = 39;
    obj_flags = 2;

    dgReadWrite( msg );

    ((WelvirioLineAttr)line_obj).use_type = 1;  // Disable line color inheritance
  }

  /// <summary>
  /// Serializes in place when open_mode is 36 and deserializes otherwise. The field order must stay the
  /// same in both directions.
  /// </summary>
  private int dgReadWrite( WelvirioMessage msg )
  {
    // The message must be a WelvirioSLMessage. The same open_mode test is repeated for each field,
    // so a read fills the fields in exactly the order a write produced them.
    WelvirioStream s = ((WelvirioSLMessage)msg).stream;
    if ( s.open_mode == 36 )
      s.WriteObject( plot_type );
    else
      plot_type = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( label );
    else
      label = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( y_low );
    else
      y_low = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( y_high );
    else
      y_high = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( include_zero );
    else
      include_zero = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( range_lock );
    else
      range_lock = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( line_obj );
    else
      line_obj = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( value_entry_point );
    else
      value_entry_point = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( time_entry_point );
    else
      time_entry_point = s.ReadObject();
    if ( s.open_mode == 36 )
      s.WriteObject( valid_entry_point );
    else
      valid_entry_point = s.ReadObject();

    return 0;
  }

  /// <summary>
  /// Sends the message to the attribute objects first and then to the entry points. dgReset,
  /// dgHISetup and the traverse-only message types all use it.
  /// </summary>
  private int dgTraverse( WelvirioMessage msg )
  {
    dgTraverseAttr( msg );
    dgTraverseEP( msg );
    return 0;
  }

  /// <summary>
  /// All seven attribute fields must be non-null here; a null field would throw on obSendMessage.
  /// </summary>
  private int dgTraverseAttr( WelvirioMessage msg )
  {
    plot_type.obSendMessage( msg );
    label.obSendMessage( msg );
    y_low.obSendMessage( msg );
    y_high.obSendMessage( msg );
    include_zero.obSendMessage( msg );
    range_lock.obSendMessage( msg );
    line_obj.obSendMessage( msg );
    return 0;
  }

  /// <summary>
  /// dgDISetup calls this on every display setup, while it sends to the attribute objects only when
  /// attr_change is set.
  /// </summary>
  private int dgTraverseEP( WelvirioMessage msg )
  {
    value_entry_point.obSendMessage( msg );
    time_entry_point.obSendMessage( msg );
    valid_entry_point.obSendMessage( msg );
    return 0;
  }

  /// <summary>
  /// Resets the child objects first and then drops the runtime state, so the next dgHISetup starts
  /// with a new list, a new pending sample, a counter of 0 and a freshly looked-up parent.
  /// </summary>
  private int dgReset( WelvirioMessage msg )
  {
    dgTraverse( msg );
    dgFreeSampleList( true );
    new_sample = null;
    num_samples = 0;
    chart_area = null;
    return 0;
  }

  /// <summary>
  /// Returns each sample to object cache type 18 and empties the list. It returns false when there
  /// is no list or the list was empty, and true otherwise; for example, a list of 3 samples returns
  /// true.
  /// </summary>
  internal bool dgFreeSampleList( bool delete_list )
  {
    WelvirioObject s_list = sample_list;
    if ( s_list == null )
      return false;

    // The count is read before the walk, and the walk starts from the list's start node, stepping
    // with lsGetElemSetNext once per element.
    int size = ((WelvirioList)s_list).size;
    ((WelvirioList)s_list).current_index = ((WelvirioList)s_list).start;
    for ( int i = 0; i < size; ++i )
    {
      WelvirioDataSample ds = (WelvirioDataSample)((WelvirioList)s_list).lsGetElemSetNext();
      if ( ds != null )
      {
	WelvirioUtil.FreeCacheObject( ds, 18 );
	ds = null;
      }
    }

    ((WelvirioBasicContainer)s_list).Flush( 0 );
    // With delete_list true, sample_list becomes null, so only a later dgHISetup creates a usable
    // list again.
    if ( delete_list )
      sample_list = null;
    else
      ((WelvirioBasicContainer)s_list).Flush( 0 );

    return( size != 0 );
  }

  /// <summary>
  /// Sets up runtime state for hierarchy setup. A missing chart area parent is reported through
  /// ErrorHandler, and the rest of the setup still runs.
  /// </summary>
  private int dgHISetup( WelvirioMessage msg )
  {
    dgTraverse( msg );
    chart_area = WelvirioHUtil.obGetParent( this );
    if ( chart_area == null )
      WelvirioGlobal.ErrorHandler( "Plot with no ChartArea parent.", 0, null );

    // Each hierarchy setup replaces the list with a new, empty one; any samples pushed before are
    // not carried over.
    sample_list = new WelvirioList( WelvirioContainerType.NATIVE_OBJECT );
    new_sample = (WelvirioDataSample)WelvirioUtil.GetCacheObject( 18 );
    value_supplied = false;
    time_supplied = false;
    valid_supplied = false;
    // Forces the first display setup to send its message to the attribute objects.
    attr_change = true;
    counter = 0.0;
    return 0;
  }


  /// <summary>
  /// Runs on display setup. When the area reports a range change and shares its range, the area's
  /// y_low/y_high values are copied into this plot's own range, and each value that differs marks
  /// attr_change.
  /// </summary>
  private int dgDISetup( WelvirioMessage msg )
  {
    WelvirioObject chart_area_obj = chart_area;
    if ( ((WelvirioChartArea)chart_area_obj).range_change &&
	 ((WelvirioChartArea)chart_area_obj).shared_range_flag )
    {
      // obChangeUntilGen can reach dgChange for y_low/y_high; this flag keeps that branch from
      // sending msChange back to the area.
      suppress_propagation = true;
      WelvirioObject res_obj = ((WelvirioDataPoint)y_low).data_obj;
      double val = ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).y_low).data_obj).value;
      if ( ((WelvirioDDataValue)res_obj).value != val )
      {
	((WelvirioDDataValue)res_obj).value = ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).y_low).data_obj).value;
	res_obj.obChangeUntilGen( null, this );
	attr_change = true;
      }

      res_obj = ((WelvirioDataPoint)y_high).data_obj;
      val = ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).y_high).data_obj).value;
      if ( ((WelvirioDDataValue)res_obj).value != val )
      {
	((WelvirioDDataValue)res_obj).value = ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).y_high).data_obj).value;
	res_obj.obChangeUntilGen( null, this );
	attr_change = true;
      }
      suppress_propagation = false;
    }

    // The attribute objects get the message only after something changed, and the flag is cleared
    // so repeated setups skip them.
    if ( attr_change )
    {
      dgTraverseAttr( msg );
      attr_change = false;
    }

    dgTraverseEP( msg );

    // The scale is recomputed when a006 is false on either this plot or the chart area; dgChange
    // clears this plot's a006 when its Y range changes.
    if ( ! a006 || ! chart_area_obj.a006 )
    {
      dgDICreate( msg );
      a006 = true;
    }

    // Type 117 pushes the pending sample if any of its three fields is set. It also tells
    // dgPushSample that the push happens during display setup.
    dgPushSampleIfReady( 117 );
    return 0;
  }

  /// <summary>
  /// Computes y_pix_per_unit as (height - 1) / |high - low|. For example, a range of 0 to 100 and
  /// scr_height_d 201 give 200 / 100 = 2 pixels per unit.
  /// </summary>
  private int dgDICreate( WelvirioMessage msg )
  {
    WelvirioObject chart_area_obj = chart_area;

    double low, high, size;
    // With a shared range, both the limits and the inversion flags come from the chart area.
    // Otherwise this plot's own limits are used, and the plot counts as inverted when high < low.
    if ( ((WelvirioChartArea)chart_area_obj).shared_range_flag )
    {
      low = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).y_low).xf_value;
      high = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).y_high).xf_value;
      inversed_y = ((WelvirioChartArea)chart_area_obj).inversed_y;
      inversed_range_y = ((WelvirioChartArea)chart_area_obj).inversed_range_y;
    }
    else
    {
      low = ((WelvirioDDataPoint)y_low).xf_value;
      high = ((WelvirioDDataPoint)y_high).xf_value;
      inversed_y = inversed_range_y = ( high < low ? true : false );
    }

    size = high - low;
    if ( size < 0 )
      size = -size;

    double yd_size = ((WelvirioChartArea)chart_area_obj).scr_height_d;
    // size is an absolute value, so size <= 0 only means size == 0. A height of exactly 1 or a
    // zero range gives 0 (everything drawn at one level); a height below 1 gives -1, which dgDraw
    // treats as invalid.
    if ( yd_size <= 1 || size <= 0 )
    {
      if ( yd_size == 1 || size == 0 )
	y_pix_per_unit = 0.0;
      else
        y_pix_per_unit = -1.0;  // Invalid
    }
    else
      y_pix_per_unit = ((double)(yd_size-1)) / size;

    return 0;
  }

  /// <summary>
  /// Handles a change message. Its selected object decides which part of the plot changed, and the
  /// return value tells the caller whether to go on with the change.
  /// </summary>
  private int dgChange( WelvirioMessage msg )
  {
    WelvirioObject obj = ((WelvirioBaseChangeMessage)msg).selected_object;
    WelvirioObject resource = ((WelvirioBaseChangeMessage)msg).origin;
    WelvirioObject chart_area_obj = chart_area;

    // Changes to internal resources are ignored.
    if ( resource == null || resource.object_type != 36 )
    {
      // A new value while a value is already pending pushes the old sample first (type 121), so
      // each value starts its own sample.
      if ( obj == value_entry_point )
      {
        dgPushSampleIfReady( 121 );
        WelvirioObject val_obj = ((WelvirioDataPoint)obj).data_obj;
        double dval;
        // When the data object has a non-null a030b, it is display-set-up first and its
        // transformed xf_value is used; otherwise the raw value is read.
        if ( val_obj.a030b != null )
        {
          WelvirioMessage.msDISetup( val_obj );
          dval = ((WelvirioDDataValue)val_obj).xf_value;
        }
        else
          dval = ((WelvirioDDataValue)val_obj).value;

        new_sample.value = dval;
        value_supplied = true;
      }
      else if ( obj == time_entry_point )
      {
        // A second time stamp pushes the pending sample first (type 116). On index axes that call
        // reports an error and returns, and the time is stored in the sample anyway.
        dgPushSampleIfReady( 116 );
        WelvirioObject val_obj = ((WelvirioDataPoint)obj).data_obj;
        double dval;
        if ( val_obj.a030b != null )
        {
          WelvirioMessage.msDISetup( val_obj );
          dval = ((WelvirioDDataValue)val_obj).xf_value;
        }
        else
          dval = ((WelvirioDDataValue)val_obj).value;

        new_sample.time = dval;
        time_supplied = true;
      }
      else if ( obj == valid_entry_point )
      {
        // A second valid flag pushes the pending sample first (type 118), but only when a value
        // has also been supplied.
        dgPushSampleIfReady( 118 );
        WelvirioObject val_obj = ((WelvirioDataPoint)obj).data_obj;
        double dval;
        if ( val_obj.a030b != null )
        {
          WelvirioMessage.msDISetup( val_obj );
          dval = ((WelvirioDDataValue)val_obj).xf_value;
        }
        else
          dval = ((WelvirioDDataValue)val_obj).value;

        // Rounds to the nearest integer, halves away from zero, and treats a nonzero result as
        // valid. For example, 0.4 and -0.4 round to 0 (invalid), while 0.6 rounds to 1 and -0.6 to
        // -1 (both valid).
        new_sample.valid = ( (int)( dval < 0 ? dval - .5 : dval + .5 ) == 0 ) ? false : true;
        valid_supplied = true;
      }
      else if ( obj == y_low || obj == y_high )
      {
        // With a shared range, the new limit is copied to the chart area and announced with
        // msChange unless suppressed. If the area already holds that value, nothing is marked,
        // because the plot would look the same.
        bool change = true;
        if ( ((WelvirioChartArea)chart_area_obj).shared_range_flag )
        {
          WelvirioObject res_obj;
          if ( obj == y_low )
            res_obj = ((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).y_low).data_obj;
          else
            res_obj = ((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).y_high).data_obj;

          if ( ((WelvirioDDataValue)res_obj).value != ((WelvirioDDataValue)((WelvirioDataPoint)obj).data_obj).value )
          {
            ((WelvirioDDataValue)res_obj).value =
              ((WelvirioDDataValue)((WelvirioDataPoint)obj).data_obj).value;

            if ( ! suppress_propagation )  // Send change msg to siblings & parents
              WelvirioMessage.msChange( res_obj );
          }
          else
            change = false;  // Don't update the plot, shared range is the same
        }

        if ( change )
        {
          // Marks the attributes for the next setup, requests a redraw of the area, and clears
          // a006 so dgDICreate recomputes the scale.
          attr_change = true;
          ((WelvirioChartArea)chart_area_obj).drawing_change = true;
          a006 = false;  // Force msDICreate
        }
      }
      else if ( obj == line_obj || obj == label )
      {
        // A change to the label or the line marks the attributes and rebuilds the chart's legend,
        // if one exists. Only a line change also requests a redraw.
        attr_change = true;

        if ( obj == line_obj )
          ((WelvirioChartArea)chart_area_obj).drawing_change = true;

        WelvirioObject legend = ((WelvirioChart)((WelvirioChartArea)chart_area_obj).chart).legend;
        if ( legend != null )
          WelvirioLegend.lgRedoLegend( legend );
      }
      else
        attr_change = true;
    }

    // A return of 1 is given when the object is not marked in setup_valid and the area either has no
    // pending drawing change or has a014 set.
    if ( ! setup_valid )
      if ( ! ((WelvirioChartArea)chart_area_obj).drawing_change || chart_area_obj.a014 )
	return 1;

    // Any other selected object falls through to the else branch above, which just sets
    // attr_change.
    return 0;
  }


  /// <summary>
  /// Pushes new_sample when the caller's type allows it, fills the time and valid fields that are
  /// still missing, and starts a fresh pending sample. Types 117, 121, 116 and 118 come from
  /// dgDISetup and from the value, time and valid branches of dgChange.
  /// </summary>
  internal void dgPushSampleIfReady( int type )
  {
    WelvirioObject chart_area_obj = chart_area;
    WelvirioDataSample ds;
    int x_axis_type = ((WelvirioChartArea)chart_area_obj).x_axis_type_flag;

    switch( type )
    {
    // 117 needs at least one field; 121 needs a pending value; 116 needs a pending time and is
    // refused on axis types 5, 6, 12 and 13; 118 needs both valid and value.
    case 117:
      if ( ! value_supplied && ! time_supplied && ! valid_supplied )
	return;
      break;
    case 121:
      if ( ! value_supplied )
	return;
      break;
    case 116:
      switch( x_axis_type )
      {
      case 5:
      case 6:
      case 12:
      case 13:
	WelvirioGlobal.ErrorHandler( "Time stamp is supplied for index (non-time) plot.", 2, null );
	time_supplied = false;
	return;
      default:
	if ( ! time_supplied )
	  return;
	break;
      }
      break;
    case 118:
      if ( ! valid_supplied )
	return;
      if ( ! value_supplied )
      {
	WelvirioGlobal.ErrorHandler( "Supplied Valid with no Value.", 2, null );
	return;
      }
      break;
    default:
      // An unknown type reports an error but does not return, so the sample is still pushed.
      WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
      break;
    }

    ds = new_sample;
    // Axis types 3, 4, 10 and 11 stamp an untimed sample with wall-clock seconds: for example,
    // 1500 ms becomes 1.5. Types 5, 6, 12 and 13 always use counter. Other types use counter only
    // when no time was supplied.
    switch( x_axis_type )
    {
    case 3:
    case 4:
    case 10:
    case 11:
      if ( ! time_supplied )
      {
	long time = WelvirioCS.CurrentTimeMillis();
	ds.time = (double)time/1000;
      }
      break;

    case 5:
    case 6:
    case 12:
    case 13:
      ds.time = counter;
      break;

    default:
      if ( ! time_supplied )
        ds.time = counter;
      break;
    }
    // Advances even when the sample got its time from elsewhere. For example, on an index axis
    // with counter 4, the sample gets time 4 and counter becomes 5.
    ++counter;

    // Without an explicit flag, a sample is valid exactly when it carries a value. A time-only
    // sample is stored as invalid, and dgDraw treats it as a gap.
    if ( ! valid_supplied )
      ds.valid = value_supplied;

    dgPushSample( ds, type == 117 ? true : false );

    value_supplied = false;
    time_supplied = false;
    valid_supplied = false;
    // The pushed sample now belongs to the list, so a new cached object is taken for the next
    // fields.
    new_sample = (WelvirioDataSample)WelvirioUtil.GetCacheObject( 18 );
  }

  /// <summary>
  /// Stores one sample. It first advances x_start on auto-scroll, then inserts into the list, then
  /// decides whether the new sample touches the visible range, then trims, and finally updates
  /// num_samples.
  /// </summary>
  internal void dgPushSample( WelvirioDataSample data_sample, bool on_di_setup )
  {
    double vis_min = 0, vis_max = 0;
    WelvirioObject chart_area_obj = chart_area;
    WelvirioObject ds_list = sample_list;
    bool initial_drawing_change = ((WelvirioChartArea)chart_area_obj).drawing_change;

    // On a scrolling axis with auto_scroll on, a sample newer than x_start moves x_start to its
    // time. During display setup the change goes up to the chart through obChangeUntilGen;
    // otherwise msChange is sent.
    if ( ((WelvirioChartArea)chart_area_obj).scroll_axis_flag &&
         ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).auto_scroll).xf_value != 0 )
    {
      WelvirioObject x_start_obj = ((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).x_start).data_obj;
      if ( data_sample.time > ((WelvirioDDataValue)x_start_obj).value )
      {
	((WelvirioChartArea)chart_area_obj).drawing_change = true;
	((WelvirioDDataValue)x_start_obj).value = data_sample.time;
	if ( on_di_setup )
          x_start_obj.obChangeUntilGen( null,
	   ((WelvirioChartArea)chart_area_obj).chart );
	else
          WelvirioMessage.msChange( x_start_obj );
      }
    }

    // Sort the samples if enabled
    if ( ((WelvirioChartArea)chart_area_obj).sort_input_flag )
    {
      // The scan stops at the first stored sample whose time is not later than the new one, and
      // the insert uses the position the scan leaves in current_index. An empty list takes the
      // same insert as the unsorted case.
      int size = ((WelvirioList)ds_list).size;
      if ( size != 0 )
      {
	((WelvirioList)ds_list).current_index = ((WelvirioList)ds_list).start;
	for ( int i = 0; i < size; i++ )
	{
          WelvirioDataSample old_data_sample = (WelvirioDataSample)((WelvirioList)ds_list).lsGetElemSetNext();

	  // Add after the current node
	  if ( data_sample.time >= old_data_sample.time )
	    break;
	}
	((WelvirioContainer)ds_list).Add( data_sample, 3, 1, null, null );
      }
      else
	((WelvirioContainer)ds_list).Add( data_sample, 2, 1, null, null );
    }
    else // Add to the end
      ((WelvirioContainer)ds_list).Add( data_sample, 2, 1, null, null );

    /* Check for a new data value outside of the visible range */
    if ( ! ((WelvirioChartArea)chart_area_obj).drawing_change )
    {
      // If the chart has no visible X range, vis_min > vis_max marks the range invalid, and
      // dgTrimSamples then skips its visibility tests.
      if ( ! ((WelvirioChart)((WelvirioChartArea)chart_area_obj).chart).chGetVisMinMax(
            WelvirioGlobal.pan_info, true ) )
      {
	vis_min = 1.0;  // Invalid
	vis_max = -1.0;
      }
      else
      {
	vis_min = WelvirioGlobal.pan_info.vis_min;
	vis_max = WelvirioGlobal.pan_info.vis_max;
	// A sample outside the visible range can still cause a redraw. If a neighbour at the insertion
	// point is visible, the segment to the new sample crosses the view: with a view of 10..20, a
	// new sample at 25 next to one at 18 causes a redraw.
	if ( data_sample.time >= vis_min && data_sample.time <= vis_max )
	  ((WelvirioChartArea)chart_area_obj).drawing_change = true;
	else
	{
	  if ( ((WelvirioList)ds_list).current_index.prev != ((WelvirioList)ds_list).start )
	  {
	    WelvirioListNode node = ((WelvirioList)ds_list).current_index.prev;
	    WelvirioDataSample s = (WelvirioDataSample)node.data;
	    if ( s.time >= vis_min && s.time <= vis_max )
	      ((WelvirioChartArea)chart_area_obj).drawing_change = true;
	  }
	  if ( ! ((WelvirioChartArea)chart_area_obj).drawing_change &&
	       ((WelvirioList)ds_list).current_index.next != ((WelvirioList)ds_list).end )
	  {
	    WelvirioListNode node = ((WelvirioList)ds_list).current_index.next;
	    WelvirioDataSample s = (WelvirioDataSample)node.data;
	    if ( s.time >= vis_min && s.time <= vis_max )
	      ((WelvirioChartArea)chart_area_obj).drawing_change = true;
	  }
	}
      }
    }
    // Once a redraw is pending anyway, the range is made invalid so that trimming does not test
    // visibility again.
    if ( ((WelvirioChartArea)chart_area_obj).drawing_change )
    {
      vis_min = 1.0;  // Invalid
      vis_max = -1.0;
    }

    dgTrimSamples( vis_min, vis_max, false );

    // a013 is set only when this push, made during display setup, is what turned on
    // drawing_change.
    if ( on_di_setup )
      if ( ! initial_drawing_change && ((WelvirioChartArea)chart_area_obj).drawing_change )
        ((WelvirioChartArea)chart_area_obj).a013 = true;

    num_samples = ((WelvirioList)ds_list).size;
  }

  /// <summary>
  /// Removes samples from the oldest end, first down to the keep_samples count and then older than
  /// the keep interval. It clears the area's selection if the selected sample is removed, and flags
  /// a redraw the first time a removed sample lies in [vis_min, vis_max].
  /// </summary>
  internal void dgTrimSamples( double vis_min, double vis_max, bool invalidate )
  {
    WelvirioObject chart_area_obj = chart_area;
    WelvirioObject ds_list = sample_list;
    WelvirioDataSample s;
    WelvirioDataSample of = ((WelvirioChartArea)chart_area_obj).selected_sample;
    double keep_interval;
    double x_start_time_limit;
    bool is_selected;

    int keep_samples = (int)((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).keep_samples).xf_value;
    // A range with vis_min > vis_max (the 1.0 / -1.0 pair from dgPushSample) turns off every
    // visibility test below.
    bool invalidate_visible = vis_min <= vis_max ? true : false;
    bool removed_samples = false;

    // keep_samples 0 means no count limit. A negative value is raised to 0, which empties the
    // list. For example, 3 with 5 stored samples removes the 2 oldest.
    if ( keep_samples != 0 )
    {
      if ( keep_samples < 0 )
	keep_samples = 0;

      // Remove all but the last keep_samples
      while ( ((WelvirioList)ds_list).size > keep_samples )
      {
        s = (WelvirioDataSample)((WelvirioList)ds_list).end.prev.data;
	if ( invalidate_visible && s.time >= vis_min && s.time <= vis_max )
	{
	  ((WelvirioChartArea)chart_area_obj).drawing_change = true;
	  invalidate_visible = false;
	}
	removed_samples = true;
	// The test is done before the sample goes back to the cache, so the area never keeps a pointer
	// to a recycled object.
	is_selected = ( s == of );

	// Free the sample object
	if ( s != null )
	{
	  WelvirioUtil.FreeCacheObject( s, 18 );
	  s = null;
	}

	((WelvirioContainer)ds_list).Delete( 1, 0, null, false, null, null );

	if ( is_selected )
	{
	  ((WelvirioChartArea)chart_area_obj).selected_sample = null;
	  ((WelvirioChartArea)chart_area_obj).draw_selected = false;
	  of = null;  // Prevent freed object caching
	}
      }
    }

    if ( ((WelvirioList)ds_list).size == 0 )
      return;

    // The age limit applies only on scrolling axes. An interval of 0 falls back to x_length. For
    // example, x_start 100 with x_length 30 removes samples older than 70.
    if ( ((WelvirioChartArea)chart_area_obj).scroll_axis_flag )
      keep_interval = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).keep_interval).xf_value;
    else
      keep_interval = -1.0;  // Ignore - invalid for non-scrolling axes
    if ( keep_interval >= 0.0 )
    {
      if ( keep_interval == 0.0 )
	keep_interval = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).x_length).xf_value;
      x_start_time_limit =
	((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).x_start).data_obj).value - keep_interval;

      // Remove all samples which are too old
      while ( ((WelvirioList)ds_list).size != 0 )
      {
        s = (WelvirioDataSample)((WelvirioList)ds_list).end.prev.data;
	if ( s.time >= x_start_time_limit )
	  break;

	if ( invalidate_visible && s.time >= vis_min && s.time <= vis_max )
	{
	  ((WelvirioChartArea)chart_area_obj).drawing_change = true;
	  invalidate_visible = false;
	}
	removed_samples = true;
	is_selected = ( s == of );

	// Free the sample object
	if ( s != null )
	{
	  WelvirioUtil.FreeCacheObject( s, 18 );
	  s = null;
	}

	((WelvirioContainer)ds_list).Delete( 1, 0, null, false, null, null );

	if ( is_selected )
	{
	  ((WelvirioChartArea)chart_area_obj).selected_sample = null;
	  ((WelvirioChartArea)chart_area_obj).draw_selected = false;
	  of = null;  // Prevent freed object caching
	}
      }
    }

    // It's a change, but there is nothing to redraw, don't need to
    // clear - trying to update the visible range.
    if ( removed_samples )
      if ( invalidate_visible && ((WelvirioList)ds_list).size != 0 )
      {
        // After removals, the oldest sample left may end a segment that ran into a removed one, so
        // its visibility also triggers a redraw.
        s = (WelvirioDataSample)((WelvirioList)ds_list).end.prev.data;
	if ( invalidate_visible && s.time >= vis_min && s.time <= vis_max )
	  ((WelvirioChartArea)chart_area_obj).drawing_change = true;
      }
  }

  /// <summary>
  /// Answers 1 for message types 22 and 23 without checking anything.
  /// </summary>
  private int dgIsSelected( WelvirioMessage msg )
  {
    return 1;
  }

  /// <summary>
  /// Draws the visible samples. It finds the window of nodes to draw, maps each sample to screen
  /// coordinates, and emits lines or polylines through the shared WelvirioXDraw point buffers. It
  /// also records the selected sample's screen position on the chart area.
  /// </summary>
  internal int dgDraw( WelvirioMessage msg )
  {
    WelvirioObject screen;
    WelvirioObject chart_area_obj, line_attr, ds_list;
    WelvirioDataSample sample, of;
    WelvirioListNode first, last;
    double t_low, t_high;
    double x_start, x_range, x_shift, x_offset;
    double x_origin, y_origin, ymin;
    double xps, yps;
    double cx = 0.0, cy = 0.0;
    double last_x = 0.0, last_y = 0.0;
    double saved_alpha = 0.0;
    object state = null;
    bool last_point;
    bool have_point;

    ds_list = sample_list;
    if ( ((WelvirioList)ds_list).size == 0 )
      return 0;

    chart_area_obj = chart_area;

    xps = ((WelvirioChartArea)chart_area_obj).x_pix_per_unit;
    yps = y_pix_per_unit;
    // A zero Y scale is allowed and draws every value at ymin. A negative scale comes from
    // dgDICreate's invalid case.
    if ( xps <= 0 || yps < 0 )
      return 0;

    line_attr = line_obj;
    // Opacity 0 or less draws nothing. Any value other than 1.0 is applied below through
    // PushAlpha, and PopAlpha undoes it after the loop.
    double opacity = ((WelvirioDDataPoint)((WelvirioLineAttr)line_attr).visibility_obj).xf_value;
    if ( opacity <= 0 )
      return 0;

    int type = ((WelvirioChartArea)chart_area_obj).x_axis_type_flag;
    bool scroll = ((WelvirioChartArea)chart_area_obj).scroll_axis_flag;

    // Visible range of the X axis
    switch( type )
    {
    // Axis types 1, 2 and 8 to 13 get their range from the pixel width: with scr_width_d 401 and 4
    // pixels per unit it is 100 units. Types 3 to 7 use x_length, and other types span x_low to
    // x_high.
    case 1:
    case 2:
    case 8:
    case 9:
    case 10:
    case 11:
    case 12:
    case 13:
      x_start = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).x_start).xf_value;
      x_range = ( ((WelvirioChartArea)chart_area_obj).scr_width_d - 1.0 ) / xps;
      break;
    case 3:
    case 4:
    case 5:
    case 6:
    case 7:
      x_start = ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioChartArea)chart_area_obj).x_start).data_obj).value;
      x_range = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).x_length).xf_value;
      break;
    default:
      t_low = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).x_low).xf_value;
      t_high = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).x_high).xf_value;
      x_start = t_low < t_high ? t_low : t_high;
      x_range = t_high - t_low;
      if ( x_range < 0 )
        x_range = -x_range;
      break;
    }

    // Type 2 moves samples half a unit left, and types 6, 9 and 13 half a unit right.
    switch( type )
    {
    case 2:
      x_shift = -0.5;
      break;
    case 6:
    case 9:
    case 13:
      x_shift = 0.5;
      break;
    default:
      x_shift = 0.0;
      break;
    }

    // On a scrolling axis the window runs back from x_start to x_start - x_range; otherwise it
    // runs from x_start to x_start + x_range. Unsorted input on a fixed axis uses the
    // trend-following search modes 115 and 101.
    if ( scroll )
    {
      first = GOdgFindSample( ds_list, x_start, x_start - x_range, 102, null );
      if ( first == null )
        return 0;
      last = GOdgFindSample( ds_list, x_start, x_start - x_range, 108, first );
    }
    else
    {
      bool sorted = ((WelvirioChartArea)chart_area_obj).sort_input_flag;
      first = GOdgFindSample( ds_list, x_start + x_range, x_start, sorted ? 102 : 115, null );
      if ( first == null )
        return 0;
      last = GOdgFindSample( ds_list, x_start + x_range, x_start, sorted ? 108 : 101, first );
    }

    bool inversed_x = ((WelvirioChartArea)chart_area_obj).inversed_x;
    bool inv_y = inversed_y;
    screen = ((WelvirioViewport)viewport).screen;

    if ( opacity != 1.0 )
    {
      WelvirioDouble alpha = (WelvirioDouble)WelvirioUtil.GetCacheObject( 4 );
      state = WelvirioObject.PushAlpha( screen, msg, opacity, alpha );
      saved_alpha = alpha.dvalue;
      if ( alpha != null )
      {
        WelvirioUtil.FreeCacheObject( alpha, 4 );
        alpha = null;
      }
    }

    WelvirioXDraw.SetLineAttrs( screen, line_attr, 0 );
    // Value 15 takes the screen's anti-aliasing setting.
    byte antialiasing = ((WelvirioLineAttr)line_attr).anti_aliasing;
    if ( antialiasing == 15 )
      antialiasing = ((WelvirioScreen)screen).anti_aliasing;

    // With 2 or fewer points allowed, each segment is drawn separately with DrawLine. Otherwise
    // points are collected and flushed as a polyline 5 points before the limit.
    int points_buf_size_max = (int)((WelvirioDDataValue)WelvirioGlobal.MaxNumPolyPoints).value;
    bool single_primitive = ( points_buf_size_max <= 2 ) ? true : false;
    points_buf_size_max -= 5;  // Some safety margin

    int point_buf_index = 0;
    WelvirioXDraw.points_buf_curr_size = 0;

    have_point = false;
    ((WelvirioList)ds_list).current_index = first;

    // Example: fixed axis, not inverted, x_start 10, 4 pixels per unit, scr_xd_low 50 give
    // x_origin 10, so time 12 maps to 10 + 48 = 58. On a scrolling axis the origin becomes 90 and
    // times are subtracted, so time 10 maps to 50 and time 8 maps to 58.
    x_offset = ( x_start + x_shift ) * xps;
    if ( scroll )
      x_offset = -x_offset;
    if ( inversed_x )
      x_origin = ((WelvirioChartArea)chart_area_obj).scr_xd_high + x_offset;
    else
      x_origin = ((WelvirioChartArea)chart_area_obj).scr_xd_low - x_offset;

    // Only the smaller limit, ymin, is used below. With a shared range the area's limits are read,
    // and their order depends on inversed_range_y.
    if ( ((WelvirioChartArea)chart_area_obj).shared_range_flag )
    {
      if ( ((WelvirioChartArea)chart_area_obj).inversed_range_y )
      {
	t_low = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).y_low).xf_value;
	t_high = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).y_high).xf_value;
      }
      else
      {
	t_high = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).y_low).xf_value;
	t_low = ((WelvirioDDataPoint)((WelvirioChartArea)chart_area_obj).y_high).xf_value;
      }
    }
    else
    {
      t_low = ((WelvirioDDataPoint)y_low).xf_value;
      t_high = ((WelvirioDDataPoint)y_high).xf_value;
    }
    ymin = t_low < t_high ? t_low : t_high;

    // Example: not inverted, scr_yd_high 300, ymin 0, 2 pixels per unit give y_origin 300, so
    // value 50 maps to cy 200.
    if ( inv_y )
      y_origin = ((WelvirioChartArea)chart_area_obj).scr_yd_low - ymin * yps;
    else
      y_origin = ((WelvirioChartArea)chart_area_obj).scr_yd_high + ymin * yps;

    of = ((WelvirioChartArea)chart_area_obj).selected_sample;
    bool step = ((WelvirioDDataPoint)plot_type).xf_value == 1.0;

    while ( true )
    {
      sample = (WelvirioDataSample)((WelvirioList)ds_list).current_index.data;
      last_point = ((WelvirioList)ds_list).current_index == last;

      // Coordinates are computed for valid samples, for invalid samples that end a step after a
      // drawn point, and for the selected sample even when it is invalid.
      if ( sample.valid || ( step && have_point ) || sample == of )
      {
        double dx = sample.time * xps;

	if ( inversed_x != scroll )
	  cx = x_origin - dx;
	else
	  cx = x_origin + dx;
	if ( inv_y )
	  cy = y_origin + sample.value * yps;
	else
	  cy = y_origin - sample.value * yps;
      }

      if ( sample.valid )
      {
	// In single-segment mode, point_buf_index only counts points: 1 after a lone first point, so
	// the flush below draws a dot, and 0 once a segment has been drawn.
	if ( single_primitive )
	{
	  /* Connect the line to the last point */
	  if ( have_point )
	  {
	    // If a step, draw horizontal and then vertical line
	    if ( step && cy != last_y )
	    {
	      WelvirioXDraw.DrawLine( screen, (float)last_x, (float)last_y, (float)cx, (float)last_y,
	       antialiasing, true );
	      WelvirioXDraw.DrawLine( screen, (float)cx, (float)last_y, (float)cx, (float)cy,
	       antialiasing, true );
	    }
	    else
	      WelvirioXDraw.DrawLine( screen, (float)last_x, (float)last_y, (float)cx, (float)cy,
	       antialiasing, true );

	    point_buf_index = 0;
	  }
	  else
	    point_buf_index = 1;

	  last_x = cx;
	  last_y = cy;
	  have_point = true;
	}
	else // Multiple segments
	{
	  int prev = 0;
	  float x, y;
	  // In step mode, a change of y adds a corner point at the new x with the previous y before
	  // the new point. With anti-aliasing mode 2, coordinates are moved half a pixel; otherwise
	  // they are floored.
	  if ( step )
	  {
	    if ( point_buf_index != 0 )
	      prev = point_buf_index - 1;
	    else
	      prev = -1;
	  }
	  x = ( antialiasing == 2 ) ? (float)cx - 0.5f : (float)Math.Floor( cx );
	  y = ( antialiasing == 2 ) ? (float)cy - 0.5f : (float)Math.Floor( cy );

	  if ( step && prev != -1 && y != WelvirioXDraw.y_points_buf[prev] )
	  {
	    if ( WelvirioXDraw.points_buf_size < point_buf_index + 2 )
	      WelvirioXDraw.AdjustPointArraySizeFunc( point_buf_index + 2,
	       WelvirioXDraw.points_buf_curr_size );
	    WelvirioXDraw.x_points_buf[point_buf_index] = x;
	    WelvirioXDraw.y_points_buf[point_buf_index] = WelvirioXDraw.y_points_buf[prev];
	    ++point_buf_index;
	    WelvirioXDraw.x_points_buf[point_buf_index] = x;
	    WelvirioXDraw.y_points_buf[point_buf_index] = y;
	    ++point_buf_index;
	  }
	  else // Normal
	  {
	    if ( WelvirioXDraw.points_buf_size < point_buf_index + 1 )
	      WelvirioXDraw.AdjustPointArraySizeFunc( point_buf_index + 1,
	       WelvirioXDraw.points_buf_curr_size );
	    WelvirioXDraw.x_points_buf[point_buf_index] = x;
	    WelvirioXDraw.y_points_buf[point_buf_index] = y;
	    ++point_buf_index;
	  }

	  WelvirioXDraw.points_buf_curr_size = point_buf_index;
	}
	have_point = true;
      }
      else // !sample.valid
      {
	// In step mode, an invalid sample ends the run with a horizontal segment to its x at the last
	// y. have_point is then cleared, so the next valid sample starts a new run.
	if ( step )
	{
	  if ( have_point )
	  {
	    if ( single_primitive )
	      WelvirioXDraw.DrawLine( screen, (float)last_x, (float)last_y, (float)cx, (float)last_y,
	       antialiasing, true );
	    else
	    {
	      if ( WelvirioXDraw.points_buf_size < point_buf_index + 1 )
		WelvirioXDraw.AdjustPointArraySizeFunc( point_buf_index + 1,
		 WelvirioXDraw.points_buf_curr_size );
	      WelvirioXDraw.x_points_buf[point_buf_index] = (int)cx;
	      WelvirioXDraw.y_points_buf[point_buf_index] =
		WelvirioXDraw.y_points_buf[point_buf_index-1];
	      ++point_buf_index;
	    }
	  }
	}
	have_point = false;
      }

      // The area gets the selected sample's position; an invalid selected sample is placed at
      // scr_yd_high.
      if ( sample == of )
      {
	((WelvirioChartArea)chart_area_obj).selected_visible = true;
	((WelvirioChartArea)chart_area_obj).selected_x = cx;
	if ( sample.valid )
	  ((WelvirioChartArea)chart_area_obj).selected_y = cy;
	else
	  ((WelvirioChartArea)chart_area_obj).selected_y =
	    ((WelvirioChartArea)chart_area_obj).scr_yd_high;
      }

      // Buffered points are flushed at an invalid sample, at the last node, or when the buffer
      // nears its limit. A single buffered point is drawn as a dot.
      if ( ! sample.valid || last_point || point_buf_index >= points_buf_size_max )
      {
	if ( point_buf_index != 0 )
	{
	  bool reset_points = false;
	  if ( point_buf_index == 1 )
	  {
	    if ( single_primitive )
	      WelvirioXDraw.DrawPoint( screen, antialiasing == 2 ? (float)last_x -
		0.5f : (float)Math.Floor( last_x ), antialiasing == 2 ?
		(float)last_y - 0.5f : (float)Math.Floor( last_y ),
		antialiasing );
	    else
	      WelvirioXDraw.DrawPoint( screen, WelvirioXDraw.x_points_buf[0],
		WelvirioXDraw.y_points_buf[0], antialiasing );
	  }
	  else if ( ! single_primitive ) // More than 1 point, has buffer
	  {
	    // After a flush forced while the line continues, the last point is kept as the first point
	    // of the next polyline so the pieces join. After an invalid sample the buffer restarts
	    // empty, which leaves a gap.
	    if ( sample.valid )
	      reset_points = true;

	    WelvirioXDraw.DrawPolygon2( screen, WelvirioXDraw.x_points_buf,
	     WelvirioXDraw.y_points_buf, point_buf_index, 0, antialiasing, true );
	  }
	  if ( reset_points )
	  {
	    /* Save the last point in the points buffer for the next segment */
	    WelvirioXDraw.x_points_buf[0] = WelvirioXDraw.x_points_buf[point_buf_index-1];
	    WelvirioXDraw.y_points_buf[0] = WelvirioXDraw.y_points_buf[point_buf_index-1];

	    point_buf_index = 1;
	    WelvirioXDraw.points_buf_curr_size = 1;
	  }
	  else
	  {
	    point_buf_index = 0;
	    WelvirioXDraw.points_buf_curr_size = 0;
	  }
	}
      }

      if ( last_point )
        break;

      ((WelvirioList)ds_list).current_index = ((WelvirioList)ds_list).current_index.next;
    }

    if ( opacity != 1.0 )
      WelvirioObject.PopAlpha( screen, msg, saved_alpha, state );

    return 0;
  }

  /// <summary>
  /// Searches a list ordered from newest to oldest for the window [end_time_MIN, start_time_MAX].
  /// Returns null for an empty list or when nothing qualifies. Nodes just outside the window are
  /// returned so that segments leading into and out of it are drawn.
  /// </summary>
  internal static WelvirioListNode GOdgFindSample( WelvirioObject sample_list,
   double start_time_MAX, double end_time_MIN, int type, WelvirioListNode start_node )
  {
    WelvirioDataSample sample;
    WelvirioListNode end, node, last;

    if ( ((WelvirioList)sample_list).size == 0 )
      return null;

    int state, candidate;
    switch( type )
    {
    // 102 finds the first node to draw. If the newest sample is at or below MAX, it is returned,
    // unless it is below MIN, which gives null. Otherwise it returns the last node above MAX: with
    // times 50, 40, 30, 20 and MAX 35, that is the node at 40.
    case 102:
      node = ((WelvirioList)sample_list).start.next;
      sample = (WelvirioDataSample)node.data;
      if ( sample.time <= start_time_MAX )
      {
	if ( sample.time < end_time_MIN )
          return null;
	else
	  return node;
      }
      end = ((WelvirioList)sample_list).end;
      do
      {
	last = node;
	node = node.next;
        if ( node == end )
	  return null;
	sample = (WelvirioDataSample)node.data;
      } while ( sample.time > start_time_MAX );
      return last;

    // 108 walks forward from start_node and returns the first node below MIN, or the oldest node
    // if none is. With the times above and MIN 15, starting from 40, it returns the node at 20.
    case 108:
      if ( start_node == null )
	return null;

      node = start_node;
      end = ((WelvirioList)sample_list).end;
      do
      {
	last = node;
	node = node.next;
        if ( node == end )
	  return last;
	sample = (WelvirioDataSample)node.data;
      } while ( sample.time >= end_time_MIN );
      return node;

    // 115 handles unsorted input. It returns the first node if it is in the window; otherwise it
    // follows the nodes while they stay on one side, above (98) or below (115). It returns the
    // node before the first one in the window, or before a jump to the other side, since that
    // segment may cross the window.
    case 115:
      node = ((WelvirioList)sample_list).start.next;
      sample = (WelvirioDataSample)node.data;
      if ( sample.time <= start_time_MAX && sample.time >= end_time_MIN )
	return node;

      end = ((WelvirioList)sample_list).end;
      state = 0;
      while ( true )
      {
	last = node;
	node = node.next;
        if ( node == end )
	  return null;

	sample = (WelvirioDataSample)node.data;

	// Follow the +/- trend to find the visible subset of the data series
	if ( sample.time > start_time_MAX )
	  candidate = 98;
	else if ( sample.time < end_time_MIN )
	  candidate = 115;
	else
	  return last;

	if ( state == 0 )
	  state = candidate;
	else if ( state != candidate )
	  return last;
      }

    // 101 searches back from the oldest node. It returns that node if it is in the window;
    // otherwise it returns the node just after the first in-window node met, or the node after
    // start_node.
    case 101:
      if ( start_node == null )
	return null;

      node = ((WelvirioList)sample_list).end.prev;
      sample = (WelvirioDataSample)node.data;
      if ( sample.time <= start_time_MAX && sample.time >= end_time_MIN )
	return node;

      do
      {
	last = node;
	node = node.prev;
        if ( node == start_node )
	  return last;
	sample = (WelvirioDataSample)node.data;
      } while ( sample.time > start_time_MAX || sample.time < end_time_MIN );
      return last; // It's one before those visible or start_node

    default:
      WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
      return null;
    }
  }

  /// <summary>
  /// Puts the sample range into pan_info: times when pan_x is set, values otherwise. Returns false
  /// with pan_info untouched when the list is empty.
  /// </summary>
  internal bool dgGetMinMax( WelvirioPanInfo pan_info, bool pan_x )
  {
    WelvirioObject ds_list = sample_list;
    double m, min, max;
    WelvirioListNode node, end;
    WelvirioObject chart_area_obj;
    WelvirioDataSample s;

    int ds_size = ((WelvirioList)ds_list).size;
    if ( ds_size == 0 )
      return false;

    // On a scrolling axis the list is time-ordered, so only the first and last samples are read
    // for the time range.
    if ( pan_x && ((WelvirioChartArea)(chart_area_obj = chart_area)).scroll_axis_flag )
    {
      node = ((WelvirioList)ds_list).start.next;
      s = (WelvirioDataSample)node.data;
      m = s.time;
      min = max = m;
      node = ((WelvirioList)ds_list).end.prev;
      s = (WelvirioDataSample)node.data;
      m = s.time;
      min = m < min ? m : min;
      max = m > max ? m : max;
    }
    else
    {
      node = ((WelvirioList)ds_list).start.next;
      s = (WelvirioDataSample)node.data;
      m = pan_x ? s.time : s.value;
      min = max = m;
      // include_zero widens the range to 0 at the first sample. For example, values 5, 8, 3 give
      // min 0 and max 8 instead of 3 and 8.
      if ( ! pan_x && ((WelvirioDDataPoint)include_zero).xf_value != 0 )
      {
	min = 0 < m ? 0 : m;
	max = 0 > m ? 0 : m;
      }
      end = ((WelvirioList)ds_list).end;
      while ( true )
      {
	node = node.next;
        if ( node == end )
	  break;
	s = (WelvirioDataSample)node.data;
	m = pan_x ? s.time : s.value;
	min = m < min ? m : min;
	max = m > max ? m : max;
      }
    }

    pan_info.samples_min = min;
    pan_info.samples_max = max;
    return true;
  }

  /// <summary>
  /// Finds the sample nearest to (x, y), measured in pixels, and writes it into the selection
  /// message unless the message already holds a closer sample from an earlier call. Returns the
  /// selection unchanged when the plot is not set up, has no samples, has an invalid scale, or no
  /// sample passes the filters.
  /// </summary>
  internal WelvirioObject dgCreateSelection( WelvirioObject selection, double x, double y,
   double dx, double dy, bool relative_x, double rel_start_x, bool relative_y,
   bool include_invalid, bool x_priority )
  {
    WelvirioObject chart_area_obj;
    double d2, d21;
    double x2 = 0.0, x21 = 0.0, xf = 0.0, xf1 = 0.0, x21_best = 0.0;
    double xps, yps, x_low = 0.0, x_high = 0.0;

    WelvirioObject ds_list = sample_list;

    chart_area_obj = chart_area;

    if ( ds_list == null || ! is_setup || ! display_setup_done )
      return selection;

    int size = ((WelvirioList)ds_list).size;
    if ( size == 0 )
      return selection;

    xps = ((WelvirioChartArea)chart_area_obj).x_pix_per_unit;
    yps = y_pix_per_unit;
    if ( xps <= 0 || yps < 0 )
      return selection;

    double y_low, y_high;
    y_high = ((WelvirioDDataPoint)this.y_high).xf_value;
    y_low = ((WelvirioDDataPoint)this.y_low).xf_value;
    double ylp = y_low < y_high ? y_low : y_high;
    double yhp = y_low > y_high ? y_low : y_high;
    // A relative y is a 0..1 fraction of this plot's own Y range, counted from the top limit when
    // inverted. For example, 0.25 in a range of 0..100 gives 25.
    if ( relative_y )
    {
      if ( inversed_y )
	y = yhp + ( ylp - yhp ) * ( (y - 0.0) / 1.0 );
      else
	y = ylp + ( yhp - ylp ) * ( ( y - 0.0 ) / 1.0 );
    }

    // dx >= 0 keeps only samples within x ± dx, shifted by rel_start_x for relative x; a negative
    // dx turns this filter off.
    if ( dx >= 0 )
    {
      x_low = x - dx;
      x_high = x + dx;
      if ( relative_x )
      {
	x_low += rel_start_x;
	x_high += rel_start_x;
      }
    }

    double dy2 = 0, ly2 = 0, hy2 = 0;
    // dy is a fraction of the Y range: dy 0.1 with range 0..100 and y 50 accepts values 40..60.
    // The filter is skipped for invalid samples and when x_priority is set.
    if ( dy >= 0 )
    {
      dy2 = yhp - ylp;
      dy = dy * dy2;
      ly2 = y - dy;
      hy2 = y + dy;
    }

    WelvirioDataSample candidate = null;
    bool first = true;
    ((WelvirioList)ds_list).current_index = ((WelvirioList)ds_list).start;
    for ( int i = 0; i < size; i++ )
    {
      WelvirioDataSample sample = (WelvirioDataSample)((WelvirioList)ds_list).lsGetElemSetNext();
      if ( ! include_invalid && ! sample.valid )
	continue;

      if ( dx >= 0 && ( sample.time < x_low || sample.time > x_high ) )
	continue;

      if ( ! x_priority && sample.valid && dy >= 0 &&
	   ( sample.value < ly2 || sample.value > hy2 ) )
	continue;

      // Squared pixel distances: with 2 pixels per unit on x and 1 on y, a sample at time 10 and
      // value 20 against x 12 and y 23 gives 16 + 9 = 25. An invalid sample counts its x distance
      // twice.
      d21 = ((relative_x ? x + rel_start_x : x) - sample.time)*xps;
      x21 = d21*d21;

      if ( sample.valid )
      {
	d2 = ( y - sample.value ) * yps;
	x2 = d2*d2;
      }
      else
      {
	d2 = d21;
	x2 = x21;
      }

      xf = x2 + x21;
      // With x_priority, the smallest x distance wins and total distance breaks ties. Otherwise
      // the total decides. Because ties use <=, the later sample in the list wins an exact tie.
      if ( first || ( x_priority && ( x21 < x21_best || ( x21 == x21_best && xf <= xf1 ) ) ) ||
	   ( ! x_priority && xf <= xf1 ) )
      {
	if ( x_priority )
	  x21_best = x21;
	xf1 = xf;
	candidate = sample;
	first = false;
      }
    }

    if ( candidate == null )
      return selection;

    xf = xf1;

    // A selection passed in from an earlier call keeps its sample when its SampleDeviation is
    // smaller than this plot's best.
    if ( selection == null )
    {
      first = true;
      selection = WelvirioIHUtil.CreateChartSelectionMessage( chart_area_obj );
    }
    else
    {
      first = false;
      xf1 = ((WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen( selection, "SampleDeviation", 2, true, false, false )).dvalue;
    }

    if ( ! first && xf > xf1 )
      return( selection );

    xf1 = xf;
    WelvirioResUtil.obSetTypedResourceGen( selection, "SampleX", 2,
     candidate.time, false, false );
    WelvirioResUtil.obSetTypedResourceGen( selection, "SampleY", 2,
     candidate.value, false, false );
    WelvirioResUtil.obSetTypedResourceGen( selection, "SampleValid",
     2, (double)( candidate.valid ? 1 : 0 ), false, false );
    WelvirioResUtil.obSetTypedResourceGen( selection, "InputY", 2,
     y, false, false );

    // ObjectRef points back to this plot. The area's selected_sample is what dgDraw compares
    // against to report the selection's screen position.
    WelvirioResourceReference ref_res = (WelvirioResourceReference)WelvirioResUtil.obGetTypedResourceGen(
      selection, "ObjectRef", 4, true, false, true );
    ref_res.object_cs = this;

    ((WelvirioChartArea)chart_area_obj).selected_sample = candidate;
    WelvirioResUtil.obSetTypedResourceGen( selection, "SampleDeviation", 2, xf1, false, false );
    return selection;
  }

  /// <summary>
  /// Maps attribute ids to the attribute objects. Ids 329 and 330 return new double objects built
  /// from num_samples and counter. The line attribute ids are forwarded to line_obj, and an unknown
  /// id reports an error and returns null.
  /// </summary>
  public object GetSpecAttribute( int attr_id )
  {
    switch( attr_id )
    {
    case 27:
      return sample_list;

    case 321:
      return range_lock;

    case 322:
      return value_entry_point;

    case 323:
      return time_entry_point;

    case 324:
      return valid_entry_point;

    case 327:
      return line_obj;

    case 329:
      return( WelvirioUtil.NewDoubleValue( (double)num_samples ) );

    case 330:
      return( WelvirioUtil.NewDoubleValue( counter ) );

    case 364:
      return y_low;

    case 365:
      return y_high;

    case 385:
      return label;

    case 388:
      return plot_type;

    case 389:
      return include_zero;

    case 34:
    case 37:
    case 38:
    case 242:
    case 371:
      return ((WelvirioInterface)line_obj).GetSpecAttribute( attr_id );
    default:WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
      return null;
    }
  }

  public bool SetSpecAttribute( int attr_id, object attr )
  {
    switch( attr_id )
    {
    // An attribute whose current object has object_type 3 is updated in place through SetAttr. Otherwise
    // the field is replaced, and the result is false when the new value is null.
    case 27:
      if ( sample_list != null && sample_list.object_type == 3 )
	return WelvirioAttribute.SetAttr( sample_list, attr );
      return !( ( sample_list = (WelvirioObject)attr ) == null );

    case 364:
      if ( y_low != null && y_low.object_type == 3 )
	return WelvirioAttribute.SetAttr( y_low, attr );
      return !( ( y_low = (WelvirioObject)attr ) == null );

    case 365:
      if ( y_high != null && y_high.object_type == 3 )
	return WelvirioAttribute.SetAttr( y_high, attr );
      return !( ( y_high = (WelvirioObject)attr ) == null );

    case 34:
    case 37:
    case 38:
    case 242:
    case 371:
      return ((WelvirioInterface)line_obj).SetSpecAttribute( attr_id, attr );

    case 327:
      if ( line_obj != null && line_obj.object_type == 3 )
	return WelvirioAttribute.SetAttr( line_obj, attr );
      return !( ( line_obj = (WelvirioObject)attr ) == null );

    case 385:
      if ( label != null && label.object_type == 3 )
	return WelvirioAttribute.SetAttr( label, attr );
      return !( ( label = (WelvirioObject)attr ) == null );

    case 388:
      if ( plot_type != null && plot_type.object_type == 3 )
	return WelvirioAttribute.SetAttr( plot_type, attr );
      return !( ( plot_type = (WelvirioObject)attr ) == null );

    case 389:
      if ( include_zero != null && include_zero.object_type == 3 )
	return WelvirioAttribute.SetAttr( include_zero, attr );
      return !( ( include_zero = (WelvirioObject)attr ) == null );

    case 321:
      if ( range_lock != null && range_lock.object_type == 3 )
	return WelvirioAttribute.SetAttr( range_lock, attr );
      return !( ( range_lock = (WelvirioObject)attr ) == null );

    case 322:
      if ( value_entry_point != null && value_entry_point.object_type == 3 )
	return WelvirioAttribute.SetAttr( value_entry_point, attr );
      return !( ( value_entry_point = (WelvirioObject)attr ) == null );

    case 323:
      if ( time_entry_point != null && time_entry_point.object_type == 3 )
	return WelvirioAttribute.SetAttr( time_entry_point, attr );
      return !( ( time_entry_point = (WelvirioObject)attr ) == null );

    case 324:
      if ( valid_entry_point != null && valid_entry_point.object_type == 3 )
	return WelvirioAttribute.SetAttr( valid_entry_point, attr );
      return !( ( valid_entry_point = (WelvirioObject)attr ) == null );

    // Sample count and counter are read-only.
    case 329:
    case 330:
      return false;

    default:
      WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
      return false;
    }
  }

  /// <summary>
  /// Dispatches by message type: 7 reset, 5 hierarchy setup, 6 display setup, 19 change, 36
  /// read/write. Unlisted types return 0 and do nothing.
  /// </summary>
  public int SendMessage( WelvirioMessage msg )
  {
    switch ( msg.type )
    {
    case 7:
      return dgReset( msg );
    case 5:
      return dgHISetup( msg );
    case 6:
      return dgDISetup( msg );
    case 19:
      return dgChange( msg );
    case 36:
      return dgReadWrite( msg );

      // These messages just need a traverse, no instances established in
      // this object type
    case 29:
    case 30:
    case 31:
    case 32:
    case 33:
    case 34:
    case 35:
    case 41:
      return dgTraverse( msg );

    // Both types report this plot as selected through dgIsSelected.
    case 22:
    case 23:
      return( dgIsSelected( msg ) );

    default:
      return 0;
    }
  }
}
}
