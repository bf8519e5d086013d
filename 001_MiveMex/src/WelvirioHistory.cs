/*
 * Records successive values of an entry point data object into a row of typed resources of the
 * parent, found by putting 0, 1, 2 and so on in place of the '%' in a history variable name. An
 * HI_SETUP message reaches hsHICreate, which scans those resources into elem_array with the entry
 * point itself at slot 0, binds optional '&<' and '&>' start and end resources, and looks up an
 * init value for roll back. Each CHANGE message reaches hsChange. An entry point change advances
 * the pack and minor counters and, when a scroll is due, writes, shifts, rolls back or accumulates
 * values according to the scroll type, then updates the relative index outputs and a line's
 * excluded polygon segment. Changes to the factors or the scroll type clear hsetup_done instead,
 * and hsChange works on the elem_array from the last setup. Serialized attributes are streamed in
 * one fixed order by hsReadWrite, while current_index, state, pack_state and the arrays are
 * rebuilt on setup and dropped on RESET.
 */
using System;
using System.Diagnostics;

namespace MiveMex
{
// WelvirioHistory keeps previous values of a variable ("Entry Point") in a set of
// history resources of its parent. The resources are named by the history
// variable name with the '%' replaced by the element index. On each Entry Point
// change the history is scrolled according to its scroll type and its major,
// minor and pack factors.

//-------------------------- WelvirioHistory -------------------------------


public class WelvirioHistory : WelvirioObject, WelvirioInterface
{
  //
  // Generic history variables -- read-write, serialized.
  //
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject scroll_type_obj;
	// Scroll type.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject pack_factor_obj;  // Additional set count before shift.

  /// <summary>
  /// Read as an int in hsHICreate and hsChange; in hsChange a value of 0 or less means the number
  /// of elements found at setup.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject major_factor_obj;
	// Major number of history items (x count).

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject minor_factor_obj;
	// Number of minor steps per history scroll.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal string var_name;  // History variable name


  //
  // Non-serialized scroll state variables.
  //

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal int current_index;
	// Current position - index of the next history element to be filled.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal int pack_state;  // Packing counter.

  /// <summary>
  /// Counts 0 to div_factor-1; a non-PLOT history scrolls on the change where it equals
  /// div_factor-1, a PLOT history where it equals 0.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal int state;
	// Minor step counter.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject elem_array;
	// Entry point followed by the history elements.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal double[] dist_array;  // Value array for distribution scrolls.

  /// <summary>
  /// Set in hsHICreate to the major factor plus 1, or to the elem_array size when there is no major
  /// factor; bounds every read and write of dist_array in hsChange.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal int dist_array_length;  // Length of the dist_array.


  //
  // Stuff serialized with the history container.
  //

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject major_rel_index_obj;
	// Object for accessing "RelativeMajorIndex" history.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject minor_rel_index_obj;
	// Object for accessing "RelativeMinorIndex" history.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject inversed_obj;
	// Binary flag - is the scroll inversed.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject entry_point_obj;
	// History entry point object. This is an object that is sampled by the
	// history on every change.


  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject polygon_obj;
	// For lines, the polygon whose segments past the current index are
	// excluded from display.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject init_value_obj;
	// Init value for the rolled back elements.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject roll_back_obj;  // Roll-back amount.

  /// <summary>
  /// Armed when a CONTINUOUS history wraps with a nonzero roll-back value; the next entry point
  /// change consumes it, and a one-minor-step roll back keeps it set.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool roll_back_state;
	// True if a roll back is in progress.

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal byte line_history;
	// Line history type: 0 - none, 2 and 3 - inversed, 3 - open polygon.


//----------------------------------------------------------------------
//
// WelvirioHistory constructor creates the attached object instance and initializes
// the attributes with defaults.
//

public WelvirioHistory( string var_name_p, WelvirioObject ep_obj_p, WelvirioDataType ep_type_p )
{
  obj_type = (byte)WelvirioObjectType.HISTORY;
  obj_flags = 0;
  obCreate();

  this.var_name = var_name_p;
  this.entry_point_obj = ep_obj_p;

  // Factor objects start with the UNDEFINED_XR role and the index, inversed and roll-back outputs
  // with DDATA_XR; setup and change handling later cast all of them to data points holding double
  // values.
  pack_factor_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR,null);
  major_factor_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
  minor_factor_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);

  major_rel_index_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
  minor_rel_index_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);

  inversed_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
  roll_back_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);

  // The entry type comes from the passed object when there is one, read as a data point or else as
  // a data value; ep_type_p is used only without an object, with UNDEFINED falling back to D.
  if( ep_obj_p != null ) {
    ep_type_p = (WelvirioDataType)(ep_obj_p is WelvirioDataPoint ?
		       ((WelvirioDataPoint)ep_obj_p).type : ((WelvirioDataValue)ep_obj_p).type);
  }
  else {
    if( ep_type_p == WelvirioDataType.UNDEFINED )
       ep_type_p = WelvirioDataType.D;
  }

  scroll_type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
  // The entry_point_obj stored above is replaced here by a new data point from dpCreate, built
  // with the resolved type and the passed object.
  entry_point_obj = WelvirioDataPoint.dpCreate( (int)ep_type_p, 0, ep_obj_p );
  // Without a passed object, the new data point's data object gets the string value "EntryPoint".
  if( ep_obj_p == null )
    ((WelvirioDataPoint)entry_point_obj).data_obj.StringValue = "EntryPoint";
} // Constructor.

//----------------------------------------------------------------------

public WelvirioObject Clone( WelvirioMessage msg )
{
  // Delegates to the clone constructor; the copy has no elem_array, zero counters and no polygon
  // or init value until its own setup runs.
  return new WelvirioHistory( this, msg );
}

// Clone constructor copies all serialized stuff verbatim, and initializes the
// rest with defaults.
//
WelvirioHistory( WelvirioObject orig_obj, WelvirioMessage msg ) // Clone constructor.
{
  obj_type = (byte)WelvirioObjectType.HISTORY;
  obj_flags = 0;

  // Each serialized object is copied through obClone with msg, and a null stays null; var_name and
  // line_history are copied as values.
  var_name = ((WelvirioHistory)orig_obj).var_name;

  scroll_type_obj = ((WelvirioHistory)orig_obj).scroll_type_obj != null ?
    ((WelvirioHistory)orig_obj).scroll_type_obj.obClone( msg ) : null;

  pack_factor_obj = ((WelvirioHistory)orig_obj).pack_factor_obj != null ?
    ((WelvirioHistory)orig_obj).pack_factor_obj.obClone( msg ) : null;
  major_factor_obj = ((WelvirioHistory)orig_obj).major_factor_obj != null ?
    ((WelvirioHistory)orig_obj).major_factor_obj.obClone( msg ) : null;
  minor_factor_obj = ((WelvirioHistory)orig_obj).minor_factor_obj != null ?
    ((WelvirioHistory)orig_obj).minor_factor_obj.obClone( msg ) : null;

  major_rel_index_obj = ((WelvirioHistory)orig_obj).major_rel_index_obj != null ?
    ((WelvirioHistory)orig_obj).major_rel_index_obj.obClone( msg ) : null;
  minor_rel_index_obj = ((WelvirioHistory)orig_obj).minor_rel_index_obj != null?
    ((WelvirioHistory)orig_obj).minor_rel_index_obj.obClone( msg ) : null;
  inversed_obj = ((WelvirioHistory)orig_obj).inversed_obj != null ?
    ((WelvirioHistory)orig_obj).inversed_obj.obClone( msg ) : null;
  roll_back_obj = ((WelvirioHistory)orig_obj).roll_back_obj != null ?
    ((WelvirioHistory)orig_obj).roll_back_obj.obClone( msg ) : null;

  entry_point_obj = ((WelvirioHistory)orig_obj).entry_point_obj != null ?
    ((WelvirioHistory)orig_obj).entry_point_obj.obClone( msg ) : null;

  line_history = ((WelvirioHistory)orig_obj).line_history;
}

//----------------------------------------------------------------------

[DebuggerHidden]
internal WelvirioHistory( WelvirioMessage msg ) // Object blank constructor.
{
  obj_type = (byte)WelvirioObjectType.HISTORY;
  obj_flags = 0;

  // Fills every serialized field from the message's stream; msg must be a WelvirioSLMessage
  // carrying a read stream.
  hsReadWrite( msg );
}

//----------------------------------------------------------------------
private int hsReset( WelvirioMessage msg )
{
  // Children get the RESET first, then the setup products are dropped; the polygon's exclusion is
  // set to -1 before it is released, so no segment stays excluded.
  hsTraverse( msg );

  elem_array = null;
  dist_array = null;
  init_value_obj = null;
  if( polygon_obj != null ) {
    ((WelvirioPolygon)polygon_obj).exclude_segment = -1;
    polygon_obj = null;
  }

  return 0;
} //hsReset

//----------------------------------------------------------------------
private int hsHISetup( WelvirioMessage msg )  // History incremental setup.
{
  // Children are set up first because hsHICreate reads the factor, scroll type and roll-back
  // values and needs them current.
  hsTraverse( msg );
  hsHICreate( msg );

  return 0;
} // hsHISetup

//----------------------------------------------------------------------
private int hsReadWrite( WelvirioMessage msg )
{
  // Reading and writing share this one sequence, so adding or moving a field here changes the
  // stream layout on both sides; each pair writes or reads one field depending on stream.type.
  WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( scroll_type_obj );
  else
    scroll_type_obj = stream.ReadObject();

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteString( var_name, null );
  else
    var_name = stream.ReadString( null );

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( major_rel_index_obj );
  else
    major_rel_index_obj = stream.ReadObject();

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( minor_rel_index_obj );
  else
    minor_rel_index_obj = stream.ReadObject();

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( entry_point_obj );
  else
    entry_point_obj = stream.ReadObject();

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( pack_factor_obj );
  else
    pack_factor_obj = stream.ReadObject();

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( major_factor_obj );
  else
    major_factor_obj = stream.ReadObject();

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( minor_factor_obj );
  else
    minor_factor_obj = stream.ReadObject();

  if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( inversed_obj );
  else
    inversed_obj = stream.ReadObject();

  // Streams with an input version below 60 carry no line_history byte, so it is set to 0 instead
  // of being read; writing always emits it.
  if( msg.type == WelvirioMessageType.READ_OBJECT &&
      ((WelvirioSLMessage)msg).input_version < 60 )
  {
    line_history = 0;
  }
  else if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteByte( line_history );
  else
    line_history = stream.ReadByte();

  // Streams with an input version below 65 carry no roll-back object, so a fresh DDATA_XR data
  // point takes its place.
  if( msg.type == WelvirioMessageType.READ_OBJECT &&
      ((WelvirioSLMessage)msg).input_version < 65 )
  {
    roll_back_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);
  }
  else if( stream.type == WelvirioMessageType.WRITE_OBJECT )
    stream.WriteObject( roll_back_obj );
  else
    roll_back_obj = stream.ReadObject();

  return 0;
} //hsReadWrite


//------------------------------------------------------------------
// History create - initialize the history variables for a new graph history.
//
private int hsHICreate( WelvirioMessage msg )
{
  WelvirioObject parent, euser_id, obj, obj2, this_point;
  WelvirioObject rend_array;
  WelvirioObject end_array = null;
  WelvirioObject start_array = null;
  string s = null;

  String var_name;
  string end_str1 = "&<";
  string end_str2 = "&>";
  char[] var_chars;

  int i, len;
  int size, num_elem;
  int ch_start;
  int div_factor;
  int scroll_type;
  int s_start_ind;
  int ch_ind;

  // Scroll counters and the roll-back flag restart with each setup, and both relative indices are
  // set to 0 and announced with msChange.
  pack_state = 0;
  state = 0;
  current_index = 0;
  roll_back_state = false;
  init_value_obj = null;

  ((WelvirioDDataValue)((WelvirioDataPoint)major_rel_index_obj).data_obj).value = 0;
  WelvirioMessage.msChange( ((WelvirioDataPoint)major_rel_index_obj).data_obj );
  ((WelvirioDDataValue)((WelvirioDataPoint)minor_rel_index_obj).data_obj).value = 0;
  WelvirioMessage.msChange( ((WelvirioDataPoint)minor_rel_index_obj).data_obj );

  // The parent holds the history resources and, for lines, the polygon that gets the excluded
  // segment.
  parent = WelvirioHUtil.obGetParent( this );

  // Only a LINE parent with a nonzero line_history and a segments value of 0 after setup hands
  // over its polygon; line_history 3 also sets the polygon's open_type to 1.
  if( line_history != 0  &&  parent != null  &&
      parent.obj_type == (byte)WelvirioObjectType.LINE )
  {
    WelvirioObject segs_obj =
      ((WelvirioPolyline)parent).segments_obj;
    WelvirioMessage.msDISetup( ((WelvirioDataPoint)segs_obj).data_obj );

    if( (int)(((WelvirioDDataValue)((WelvirioDataPoint)segs_obj).data_obj).xf_value) == 0 )
    {
      polygon_obj = ((WelvirioPolyline)parent).polygon_obj;
      ((WelvirioPolygon)polygon_obj).exclude_segment = -1;
      if( line_history == 3 ) // Open type.
        ((WelvirioDDataValue)((WelvirioDataPoint)(((WelvirioPolygon)polygon_obj).open_type)).data_obj).value = 1;
    }
  }

  //
  // Get the history factors.
  //
  size = (int)(((WelvirioDDataValue)((WelvirioDataPoint)major_factor_obj).data_obj).value);
  // size is the major factor and div_factor the minor factor; a minor factor without a major one
  // only warns, and setup goes on with size 0, meaning as many elements as are found.
  div_factor = (int)(((WelvirioDDataValue)((WelvirioDataPoint)minor_factor_obj).data_obj).value);

  if( div_factor != 0  &&  size == 0 )
    WelvirioGlobal.ErrorHandler( "No major factor specified.", WelvirioErrorLevel.WARN, null );

  var_name = this.var_name;
  len = var_name.Length;  // History variable name length.

  // euser_id is the entry point's data value; its type is the type each history resource must
  // match in the lookups below.
  euser_id = ((WelvirioDataPoint)entry_point_obj).data_obj;

  //
  // Allocate a dynamic array to hold the history elements.
  //
  rend_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT,
		(size != 0 ? size + 1 : 0),	// Initial capacity.
		0 );


  // elem_array holds the entry point at slot 0 and history element k-1 at slot k; its capacity is
  // size+1 when a major factor is given.
  elem_array = rend_array;

  // Parse "var_name" into characters.
  var_chars = new char[len + 10];
  // var_chars receives the name up to and including the '%', or the whole name when there is none;
  // the extra 10 chars leave room for index digits and the '&<' or '&>' suffix.
  ch_ind = var_name.IndexOf( '%' );  // Symbolic index.

  WelvirioCS.GetChars( var_name, 0, ch_ind == -1 ? len : ch_ind + 1, var_chars, 0 );
  // s_start_ind marks the part of the name after the '%', which is appended after each index; -1
  // means the index goes at the end of the name.
  if( ch_ind != -1 )
    s_start_ind = ch_ind + 1;
  else
    s_start_ind = -1;

  // Add the 0-th element, which is the regular EntryPoint object.
  ((WelvirioContainer)rend_array).Add( euser_id, 0, 0, null, null );

  // Overwrite the index's % with 0, and append the rest of the var name.
  //
  if( ch_ind != -1 )
    var_chars[ch_ind] = '0';
  else
    var_chars[len] = '0';

  // Builds the index 0 name, e.g. "Sample%/Value" becomes "Sample0/Value" and "Value" becomes
  // "Value0".
  if( s_start_ind != -1 )
    WelvirioCS.GetChars( var_name, s_start_ind, len, var_chars, s_start_ind );

  // Create the start/end arrays if the matching resources exist.
  //
  for( i=0; i < 2; i++ )  // First create the start array (if needed), then the end one.
  {
    // Each pass appends '&<' or '&>' to the index 0 name, e.g. "Sample0/Value&<", and probes the
    // parent; writing at len or len+1 depends on whether the '0' replaced the '%' or was added
    // after the name.
    s = i == 0 ? end_str1 : end_str2;

    WelvirioCS.GetChars( s, 0, 2, var_chars, ch_ind == -1 ? len + 1 : len );
    s = new String( var_chars, 0, ch_ind == -1 ? len + 3 : len + 2 );

    obj = WelvirioResUtil.obGetTypedResource( parent, s, (int)WelvirioDataType.D,
			  ((WelvirioDataValue)euser_id).type, false, true );

    // A found probe creates the start or end array with capacity size+2 and a leading null, so
    // slot j+1 later holds the suffixed resource of index j.
    if( obj != null )
    {
      obj2 = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT,
	      (size != 0 ? size + 2 : 0),
              0 );
      ((WelvirioContainer)obj2).Add( null, 0, 0, null, null );
    }
    else
      obj2 = null;

    if( i == 0 )
      start_array = obj2;
    else
      end_array = obj2;
  } //for

  // Clear the characters past the index position.
  for( i = ch_ind != -1 ? ch_ind : len; i < s.Length; i++ )
    var_chars[i] = '\0';

  // Create & add the remaining objects.
  for( i = 0; ; i++ )
  {
    // Each pass rebuilds the name for index i at the '%' position or the name end, e.g. i = 12
    // gives "Sample12/Value"; the return of WriteIndex moves ch_start past the written digits.
    if( ch_ind != -1 )
      ch_start = ch_ind;  // Symbolic number.
    else
      ch_start = len;

    // Write index value and reassemble the remaining var name.
    ch_start += WelvirioUtil.WriteIndex( var_chars, ch_start, i );

    if( s_start_ind != -1 )
    {
      WelvirioCS.GetChars( var_name, s_start_ind, len, var_chars, ch_start );
      ch_start += (len) - s_start_ind;
    }

    s = new String( var_chars, 0, ch_start );

    this_point = WelvirioResUtil.obGetTypedResource( parent, s, (int)WelvirioDataType.D,
			     ((WelvirioDataValue)euser_id).type, false, true );

    // If no history for this index, analyze what happened.
    if( this_point == null ) {
      // A missing resource ends the scan. At index 0, run_mode 0 stops silently and any other mode
      // warns of an empty history; stopping at size, or anywhere when there is no major factor, is
      // the expected end, while other counts warn.
      if( i == 0 )  // No entries.
      {
	if( WelvirioGlobal.run_mode == 0 )
	  break;
	else  // Most likely, this is an error.
	  WelvirioGlobal.ErrorHandler( "Empty history.", WelvirioErrorLevel.WARN, null );
      }
      else if( size == 0 || i == size ) // Match.
      {
	break; // Match - end of loop.
      }
      else if( i == size + 1 )
	WelvirioGlobal.ErrorHandler( "Bad match for graph's history settings.",
		      WelvirioErrorLevel.WARN, null );
      else // Number of variables does not match size.
	WelvirioGlobal.ErrorHandler( "Number of variables does not match major factor.",
		      WelvirioErrorLevel.WARN, null );
      break;
    }

    ((WelvirioContainer)rend_array).Add( this_point, 0, 0, null, null );

    // Repeat same for the start/end arrays.
    //
    if( start_array != null )
    {
      // The start resource is the element name plus '&<'. If index 1 has none, the whole start
      // array is dropped; a gap at any other index warns and stores null, which the pairing loop
      // skips.
      WelvirioCS.GetChars( end_str1, 0, 2, var_chars, ch_start );
      s = new String( var_chars, 0, ch_start+2 );

      obj = WelvirioResUtil.obGetTypedResource( parent, s, (int)WelvirioDataType.D,
			    ((WelvirioDataValue)euser_id).type, false, true );
      if( obj == null && i == 1 )  // Ended very soon.
	start_array = null;
      else
      {
	if( obj == null )
	  WelvirioGlobal.ErrorHandler( "End elem number does not match elem number.",
			WelvirioErrorLevel.WARN, null );
	((WelvirioContainer)start_array).Add( obj, 0, 0, null, null );
      }
    } //if( start_array != null


    // The same rule applies to '&>' resources, collected into end_array.
    if( end_array != null )
    {
      WelvirioCS.GetChars( end_str2, 0, 2, var_chars, ch_start );
      s = new String( var_chars, 0, ch_start+2 );

      obj2 = WelvirioResUtil.obGetTypedResource( parent, s, (int)WelvirioDataType.D,
			     ((WelvirioDataValue)euser_id).type, false, true );
      if( obj2 == null && i == 1 )  // Ended very soon.
	end_array = null;
      else
      {
	if( obj2 == null )
	  WelvirioGlobal.ErrorHandler( "End elem number does not match elem number.",
			WelvirioErrorLevel.WARN, null );
	((WelvirioContainer)end_array).Add( obj2, 0, 0, null, null );
      }
    } //if( end_array != null
  }


  // The trailing null keeps start_array[i+1] in range for the last i. Slot i+1 holds the start
  // resource of index i and is paired with elem_array[i], the value of index i-1, so each
  // element's start follows the previous element; the start of index 0 is left alone.
  if( start_array != null )
  {
    ((WelvirioContainer)start_array).Add( null, 0, 0, null, null ); // Add end NULL.
    num_elem = ((WelvirioDynArray)rend_array).size;

    for( i = 1; i < num_elem; i++ )
      // Match start and history points.
    {
      obj2 = (WelvirioObject)(((WelvirioDynArray)start_array).array[i+1]);

      if( obj2 != null )
      {
	obj = (WelvirioObject)(((WelvirioDynArray)rend_array).array[i]);

	// Only start resources that are already set up are passed to ReplaceDV together with the
	// history element.
	if( obj2.is_setup ) // Okay to replace.
	  WelvirioHUtil.ReplaceDV( obj2, obj, true );
      }
    } //for
    start_array = null;
  } //if( start_array != null

  // end_array[i-1] holds the end resource of index i-2 and is paired with elem_array[i], index
  // i-1, so each element's end follows the next element; for i = 1 the slot is the leading null,
  // and the end of the last index is not covered by this loop.
  if( end_array != null )
  {
    ((WelvirioContainer)end_array).Add( null, 0, 0, null, null ); // Add end NULL.
    num_elem = ((WelvirioDynArray)rend_array).size;

    for( i = 1; i < num_elem; i++ )
      // Match end and history points.
    {
      obj2 = (WelvirioObject)(((WelvirioDynArray)end_array).array[i-1]);

      if( obj2 != null )
      {
	obj = (WelvirioObject)(((WelvirioDynArray)rend_array).array[i]);

	if( obj2.is_setup ) // Okay to replace.
	  WelvirioHUtil.ReplaceDV( obj2, obj, true );
      }
    } //for

    // For a SERIES parent whose pos_type value is 1, the end resource of the last index is paired
    // with the last history element itself.
    if( parent.obj_type == (byte)WelvirioObjectType.SERIES  &&
        (int)(((WelvirioDDataValue)((WelvirioDataPoint)(
                (WelvirioSeries)parent).pos_type_obj).data_obj).xf_value) == 1 )
    {
      obj2 = (WelvirioObject)(((WelvirioDynArray)end_array).array[num_elem-1]);
      obj = (WelvirioObject)(((WelvirioDynArray)rend_array).array[num_elem-1]);

      if( obj2 != null && obj != null && obj2.is_setup )
        WelvirioHUtil.ReplaceDV( obj2, obj, true );
    }

    end_array = null;
  } //if( end_array


  // Initialize the entry point from the first history element.
  if( i != 0 )
  {
    // Copies the value of the index 0 element into the entry point by data type; G values go
    // through CopyFrom.
    obj = (WelvirioObject)((WelvirioDynArray)rend_array).array[1]; // Skip over the 0-th elem.

    switch( ((WelvirioDataValue)obj).type )
    {
      case (int)WelvirioDataType.S:
          ((WelvirioSDataValue)euser_id).value =
				((WelvirioSDataValue)obj).value;
	  break;
      case (int)WelvirioDataType.D:
          ((WelvirioDDataValue)euser_id).value =
				((WelvirioDDataValue)obj).value;
	  break;
      case (int)WelvirioDataType.G:
          ((WelvirioGDataValue)euser_id).value.CopyFrom(
				((WelvirioGDataValue)obj).value );
	  break;
      default:
	  WelvirioGlobal.ErrorHandler( "Invalid default case.",
		       WelvirioErrorLevel.DEVELOPER_WARNING, null );
	  break;
    }
  }

  // Check that distribution graphs have a valid data type.
  scroll_type = (int)((WelvirioDDataValue)((WelvirioDataPoint)scroll_type_obj).data_obj).value;
  // Distribution scrolls need a D entry point and a dist_array sized size+1, or the elem_array
  // size without a major factor; e.g. major factor 10 gives 11 slots, and slot 0 is never summed.
  if( scroll_type == (int)WelvirioScrollType.DISCRETE_DISTRIBUTION ||
      scroll_type == (int)WelvirioScrollType.AVERAGED_DISTRIBUTION )
  {
    if( ((WelvirioDataValue)euser_id).type != (int)WelvirioDataType.D )
      WelvirioGlobal.ErrorHandler(
		"Invalid data type for the distribution.",
		WelvirioErrorLevel.WARN, null );

    dist_array_length = (size != 0 ? (size + 1) : ((WelvirioDynArray)rend_array).size);
    dist_array = new double[dist_array_length];
  }

  // Check rollback stuff.
  WelvirioObject rollback_obj = ((WelvirioDataPoint)roll_back_obj).data_obj;
  // The roll-back value is set up before its transformed value is read; only a positive value
  // triggers the search for an init value resource.
  WelvirioMessage.msDISetup( rollback_obj );

  if( ((WelvirioDDataValue)rollback_obj).xf_value > 0 )
  {
    // Find matching init value resource to roll back the values.

    var_name = this.var_name;
    s = null;

    // For a LINE parent, names under "Points/DataSample%/" map to "Marker/DataSample/..." and
    // names under "Polygons/Polygon%/" map to "Polygon/..."; other names just drop the '%', e.g.
    // "Sample%/Value" becomes "Sample/Value".
    if( parent.obj_type == (byte)WelvirioObjectType.LINE ) {
      String reduced_name;
      if( var_name.StartsWith( "Points/DataSample%/", StringComparison.Ordinal ) )
      {
	reduced_name = var_name.Substring( "Points/DataSample%/".Length );
	s = "Marker/DataSample/" + reduced_name;
      }
      else if( var_name.StartsWith( "Polygons/Polygon%/", StringComparison.Ordinal ) )
      {
	reduced_name = var_name.Substring( "Polygons/Polygon%/".Length );
	s = "Polygon/" + reduced_name;
      }
    }

    if( s == null ) {
      ch_ind = var_name.IndexOf( '%' );
      if( ch_ind == -1 )
	s = var_name;
      else
      {
	s = var_name.Substring( 0, ch_ind );

	if( ch_ind + 1 < var_name.Length )
	  s += var_name.Substring( ch_ind + 1 );
      }
    }

    init_value_obj = WelvirioResUtil.obGetTypedResource( parent, s,
				(int)WelvirioDataType.D, ((WelvirioDataValue)euser_id).type,
				false, true );
    // A missing init value only warns; roll backs then still shift values but leave the freed end
    // slots unchanged.
    if( init_value_obj == null )
      WelvirioGlobal.ErrorHandler( "Can't find init value for rolling back!",
			     WelvirioErrorLevel.WARN, null );
  } //if( rollback_obj
  return 0;
} //hsHICreate


//----------------------------------------------------------------------
private int hsTraverse( WelvirioMessage msg )
{
  // Forwards msg to the nine serialized child objects in a fixed order; polygon_obj,
  // init_value_obj and the element arrays do not receive it.
  scroll_type_obj.obSendMessage( msg );

  pack_factor_obj.obSendMessage( msg );
  major_factor_obj.obSendMessage( msg );
  minor_factor_obj.obSendMessage( msg );

  major_rel_index_obj.obSendMessage( msg );
  minor_rel_index_obj.obSendMessage( msg );
  inversed_obj.obSendMessage( msg );
  roll_back_obj.obSendMessage( msg );

  entry_point_obj.obSendMessage( msg );

  return 0;
} //hsTraverse

//----------------------------------------------------------------------
private int hsChange( WelvirioMessage msg )
{
  // Any change other than one to the entry point only updates settings and returns without
  // recording.
  WelvirioObject p_resource = ((WelvirioBaseChangeMessage)msg).p_resource;

  // Scroll graph on Entry Point change only.

  if( p_resource != entry_point_obj ) {

    // A change to a factor or the scroll type clears hsetup_done, marking the current element
    // array as stale.
    if( p_resource == major_factor_obj  ||
        p_resource == minor_factor_obj  ||
	p_resource == scroll_type_obj ) {
      // Re-do entire history setup.
      hsetup_done = false;
    }

    else if( p_resource == roll_back_obj ) {
      // A roll-back change matters only for a CONTINUOUS history that found no init value at
      // setup; switching roll back on then clears hsetup_done, since setup only searches for the
      // init value when roll back is positive.
      if( init_value_obj == null  &&
	  (int)(((WelvirioDDataValue)((WelvirioDataPoint)scroll_type_obj).data_obj).value) ==
	    (int)WelvirioScrollType.CONTINUOUS )
      {
	// No init values for rollback: re-run the history setup if rollback
	// is being enabled.

	WelvirioMessage.msDISetup( p_resource );

	if( ((WelvirioDDataPoint)p_resource).xf_value != 0 ) {
	  hsetup_done = false; // Invalidate.
	}
      }
    }

    else if( p_resource == inversed_obj ) {
      // The old transformed value is read before msDISetup refreshes it, so a flip between zero
      // and nonzero can be detected; on a flip the major relative index becomes 1 minus itself,
      // e.g. 0.3 becomes 0.7, and is announced with obChangeUntilGen.
      WelvirioObject rel_index;

      rel_index = ((WelvirioDataPoint)major_rel_index_obj).data_obj;
      if( rel_index.needs_set ) {

	// Invert the relative index if the inversion state has changed.
	int old_value;
	old_value = (int)(((WelvirioDDataPoint)p_resource).xf_value);
	WelvirioMessage.msDISetup( p_resource );

	if( (old_value == 0) != (((WelvirioDDataPoint)p_resource).xf_value == 0) ) {
	  ((WelvirioDDataValue)rel_index).value =
					1 - ((WelvirioDDataValue)rel_index).value;
	  rel_index.obChangeUntilGen( null, this );
	}
      }

      // Update the excluded segment if the graph renders a polyline.
      //
      if( polygon_obj != null )
      {
	// At index 0, line types 2 and 3 exclude the last segment, elem_array size minus 2, which
	// equals the element count minus 1; otherwise the segment before current_index is excluded,
	// which is -1 at index 0.
	if( current_index == 0 )
	{
	  switch( line_history )
	  {
	    case 2:
	    case 3: // Synchronized with inversed history.
	        int array_size = ((WelvirioDynArray)elem_array).size; // Get array size.
		((WelvirioPolygon)polygon_obj).exclude_segment = array_size - 2;
		break;
	    default:
	        ((WelvirioPolygon)polygon_obj).exclude_segment = current_index - 1;
		break;
	  }
	} //if( current_index
	else
	  ((WelvirioPolygon)polygon_obj).exclude_segment = current_index - 1;
      }
    } //if( p_resource == inversed_obj

    return 0;
  }


  // Entry Point resource changed.

  WelvirioObject euser_id, p_obj, obj, obj2, array_ob;
  WelvirioMessage setup_msg;
  int i, ind, num_elem, num_eelem, dist_array_len, num_items;
  int pack_factor, size, div_factor, scroll_type, off, offd;
  double valued, sum, samples;
  bool offset_set;

  // A change whose third resource is a USER object is ignored entirely.
  p_obj = ((WelvirioBaseChangeMessage)msg).p_resource3;
  if( p_obj != null && p_obj.obj_type == (byte)WelvirioObjectType.USER )
    return 0;	// Don't want the loop.

  array_ob = elem_array;

  // Fewer than two slots means only the entry point is present, so nothing is recorded.
  num_elem = ((WelvirioDynArray)(array_ob)).size;

  if( num_elem < 2 ) // No history.
    return 0;

  pack_factor = (int)(((WelvirioDDataValue)((WelvirioDataPoint)pack_factor_obj).data_obj).value);
  size = (int)(((WelvirioDDataValue)((WelvirioDataPoint)major_factor_obj).data_obj).value);
  div_factor = (int)(((WelvirioDDataValue)((WelvirioDataPoint)minor_factor_obj).data_obj).value);

  scroll_type = (int)(((WelvirioDDataValue)((WelvirioDataPoint)scroll_type_obj).data_obj).value);
  euser_id = ((WelvirioDataPoint)entry_point_obj).data_obj;

  num_eelem = num_elem - 1;  // Number history elements, exclude the entry point.

  // A non-positive major factor becomes the element count and a non-positive minor factor becomes
  // 1, so the divisions by size and div_factor below never divide by zero.
  if( size <= 0 )
    size = num_eelem;
  if( div_factor <= 0 )
    div_factor = 1;

  // Determine whether a scroll should be performed.
  offset_set = false;

  // Both tests use state before it advances; e.g. without packing, a non-PLOT history with
  // div_factor 4 records on every fourth change.
  if( scroll_type == (int)WelvirioScrollType.PLOT )
    offset_set = (state == 0);
  else
    offset_set = (state == div_factor - 1);

  // See if packing should continue.
  //
  if( pack_factor != 0 )
  {
    // pack_state runs 1 to pack_factor-1 and then returns to 0, and state and current_index
    // advance only on the 0 step; e.g. with pack_factor 3 and div_factor 1, the first two changes
    // overwrite the same slot and the third writes it and moves on.
    pack_state++;
    if( pack_state == pack_factor )
      pack_state = 0;
  }


  // Packing has stopped, or not used.
  if( pack_state == 0 ) {
    // Without a pending roll back, state counts minor steps modulo div_factor.
    if( !roll_back_state ) {
      state++;
      if( state == div_factor )
	state = 0;
    }
    //
    // Roll back all previous values.
    //
    else {
      // A pending roll back is consumed here. Its value splits into whole steps off and rounded
      // minor steps offd; e.g. 2.0 gives off 2 and offd 0, while 0.25 with div_factor 4 gives off
      // 0 and offd 1. Only a whole value or exactly one minor step is accepted.
      roll_back_state = false;
      valued = ((WelvirioDDataPoint)roll_back_obj).xf_value;
      off = (int)valued;
      offd = (int)((valued - off) * div_factor + 0.5);

      if( off > num_eelem - 1 )
	WelvirioGlobal.ErrorHandler( "Rollback value is too big!",
				WelvirioErrorLevel.WARN, null );
      else if( offd != 0 ) {

	if( offd != 1 || off != 0 ) {
	  WelvirioGlobal.ErrorHandler(
		   "Invalid non-integer roll-back value!", WelvirioErrorLevel.WARN, null );
	}
	else {
	  // Roll back by one minor step.
	  roll_back_state = true;

	  // A one-minor-step roll back keeps roll_back_state set and steps state back; wrapping from 0
	  // to div_factor-1 suppresses the scroll, and landing on 0 forces one.
	  if( state == 0 ) {
	    state = div_factor - 1;
	    offset_set = false;
	  }
	  else {
	    state--;

	    if( state == 0 )
	      offset_set = true;
	  }
	}
      }
      else if( off != 0 ) {

	// A whole roll back moves current_index off slots back from the end and shifts each element
	// down by off; e.g. with 5 elements and off 2, slots 1 to 3 take slots 3 to 5 and
	// current_index becomes 3.
	current_index = num_eelem - off;

	for( i=1; (i + off) < num_elem; i++ )
	{
	  obj = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i]);
	  obj2 = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i+off]);

	  switch( ((WelvirioDataValue)(obj2)).type )
	  {
	  case (int)WelvirioDataType.S:
	      ((WelvirioSDataValue)(obj)).value = ((WelvirioSDataValue)(obj2)).value;
	      break;
	  case (int)WelvirioDataType.D:
	      ((WelvirioDDataValue)(obj)).value = ((WelvirioDDataValue)(obj2)).value;
	      break;
	  case (int)WelvirioDataType.G:
	      ((WelvirioGDataValue)(obj)).value.CopyFrom(
			((WelvirioGDataValue)(obj2)).value );
	      break;
	  default:
	      WelvirioGlobal.ErrorHandler( "Invalid default case.",
		   WelvirioErrorLevel.DEVELOPER_WARNING, null );
	      break;
	  }

	  WelvirioMessage.msChange( obj );
	} // for

	// Set the elements at the end to the init value.
	if( init_value_obj != null ) {
	  // The last off slots, slots 4 and 5 in that example, take the init value and are announced
	  // with msChange.
	  for( i = num_elem - off; i < num_elem; i++ )
	  {
	    obj = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i]);

	    switch( ((WelvirioDataValue)(init_value_obj)).type )
	    {
	    case (int)WelvirioDataType.S:
		((WelvirioSDataValue)(obj)).value =
			    ((WelvirioSDataValue)(init_value_obj)).value;
		break;
	    case (int)WelvirioDataType.D:
		((WelvirioDDataValue)(obj)).value =
			    ((WelvirioDDataValue)(init_value_obj)).value;
		break;
	    case (int)WelvirioDataType.G:
		((WelvirioGDataValue)(obj)).value.CopyFrom(
			    ((WelvirioGDataValue)(init_value_obj)).value );
		break;
	    default:
		WelvirioGlobal.ErrorHandler( "Invalid default case.",
		   WelvirioErrorLevel.DEVELOPER_WARNING, null );
		break;
	    }
	    WelvirioMessage.msChange( obj );
	  }
	} //if( init_value_obj

	// The completed roll back also counts as one minor step.
	state++;
	if( state == div_factor )
	  state = 0;

      } //if( off
    } //else


    // Update relative minor index.
    //
    if( scroll_type == (int)WelvirioScrollType.PLOT || roll_back_state )
    {
      // PLOT histories and roll backs publish state divided by div_factor as the minor relative
      // index, e.g. state 1 of 4 gives 0.25, but only when that output needs_set.
      obj = ((WelvirioDataPoint)minor_rel_index_obj).data_obj;

      if( obj.needs_set )
      {
	((WelvirioDDataValue)obj).value = (double)state/(double)div_factor;
	obj.obChangeUntilGen( null, this );
      }
    }
  } //if( pack_state == 0


  if( !offset_set ) // Not a scrolling value.
    return 0;


  // Update the entry point's value through its transformation.

  if( euser_id.xform != null ) {
    // When the entry data has a transformation, a SPEC_SETUP naming the entry point is sent to it
    // and the transformed value is copied into its plain value before recording; the message goes
    // back to the cache afterwards.
    setup_msg = WelvirioUtil.NewMessage( (int)WelvirioMessageType.SPEC_SETUP );

    ((WelvirioSetupMessage)setup_msg).s_resource = entry_point_obj;
    euser_id.obSendMessage( setup_msg );

    WelvirioUtil.FreeCacheObject( setup_msg, (int)WelvirioObjectType.UTIL_SETUP_MESSAGE );
    setup_msg = null;

    switch( ((WelvirioDataValue)euser_id).type )
    {
    case (int)WelvirioDataType.D:
	((WelvirioDDataValue)euser_id).value =
		      ((WelvirioDDataValue)(euser_id)).xf_value;
	break;
    case (int)WelvirioDataType.G:
	((WelvirioGDataValue)euser_id).value.CopyFrom(((WelvirioGDataValue)euser_id).xf_value);
	break;
    case (int)WelvirioDataType.S:
	((WelvirioSDataValue)euser_id).value =
		      ((WelvirioSDataValue)(euser_id)).xf_value;
	break;
    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.",
		     WelvirioErrorLevel.DEVELOPER_WARNING, null );
	break;
    }
  } //if( euser_id

  switch( scroll_type )
  {
    case (int)WelvirioScrollType.CONTINUOUS:
	// Without a roll back, CONTINUOUS falls through to the general write below. During a roll back
	// it writes only when state is 0, shifting elements down one slot and putting the entry value
	// in the last slot, and it returns without advancing current_index.
	if( !roll_back_state )
	    break;

	// If rolling back, shift the elements back, and replace the last
	// element with the EntryPoint value.
	//
	if( state == 0 ) {
	  for( i = 1; i < num_elem; i++ )
	  {
	    if( i + 1 == num_elem ) {
	      obj = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[num_elem-1]);
	      obj2 = euser_id;
	    }
	    else {
	      obj = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i]);
	      obj2 = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i+1]);
	    }

	    switch( ((WelvirioDataValue)(obj2)).type )
	    {
	    case (int)WelvirioDataType.S:
		((WelvirioSDataValue)(obj)).value = ((WelvirioSDataValue)(obj2)).value;
		break;
	    case (int)WelvirioDataType.D:
		((WelvirioDDataValue)(obj)).value = ((WelvirioDDataValue)(obj2)).value;
		break;
	    case (int)WelvirioDataType.G:
		((WelvirioGDataValue)(obj)).value.CopyFrom(((WelvirioGDataValue)(obj2)).value);
		break;
	    default:
		WelvirioGlobal.ErrorHandler( "Invalid default case.",
			     WelvirioErrorLevel.DEVELOPER_WARNING, null );
		break;
	    }
	    WelvirioMessage.msChange( obj );
	  }
	} //if( state == 0
	return 0;


    case (int)WelvirioScrollType.PLOT:  // Shifting plot.
	// For lines, PLOT counts scrolls in current_index to exclude segment current_index-1; after
	// num_eelem scrolls the exclusion is cleared and the polygon is released.
	if( polygon_obj != null )  // For lines only.
	{
	  current_index++;
	  if( current_index == num_eelem )  // Scroll is over the scale.
	  {
	    ((WelvirioPolygon)polygon_obj).exclude_segment = -1;
	    polygon_obj = null;
	    current_index = 0;
	  }
	  else
	    ((WelvirioPolygon)polygon_obj).exclude_segment = current_index - 1;
	}

	// Shift all values by one element.
	for( i = num_elem - 1; i > 0; i-- )
	{
	  // Copies run from the last slot down, so each value moves up one slot before it is
	  // overwritten; slot 1 takes the entry value from slot 0, and the oldest value drops off the
	  // end.
	  obj  = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i]);
	  obj2 = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i-1]);
	  switch( ((WelvirioDataValue)(obj2)).type )
	  {
	    case (int)WelvirioDataType.S:
		((WelvirioSDataValue)(obj)).value = ((WelvirioSDataValue)obj2).value;
		break;
	    case (int)WelvirioDataType.D:
		((WelvirioDDataValue)(obj)).value = ((WelvirioDDataValue)obj2).value;
		break;
	    case (int)WelvirioDataType.G:
		((WelvirioGDataValue)(obj)).value.CopyFrom(((WelvirioGDataValue)obj2).value);
		break;
	    default:
		WelvirioGlobal.ErrorHandler( "Invalid default case.",
		     WelvirioErrorLevel.DEVELOPER_WARNING, null );
		break;
	  }
	  WelvirioMessage.msChange( obj );
	}
	return 0;
  } // switch( scroll_type );


  // ind is the elem_array slot to fill, one past current_index because slot 0 is the entry point.
  ind = current_index + 1;

  switch( scroll_type )
  {
    case (int)WelvirioScrollType.DISCRETE_DISTRIBUTION:
    case (int)WelvirioScrollType.AVERAGED_DISTRIBUTION:

	if( ((WelvirioDataValue)euser_id).type != (int)WelvirioDataType.D )
	{
	  WelvirioGlobal.ErrorHandler( "Invalid data type for the distribution.",
			WelvirioErrorLevel.WARN, null );
	  break;
	}

	// When dist_array and elem_array differ in length, a warning is given and the shorter one
	// bounds the loops.
	dist_array_len = dist_array_length;

	if( dist_array_len != num_elem )
	{
	  WelvirioGlobal.ErrorHandler( "History does not match the number of variables.",
			WelvirioErrorLevel.WARN, null );
	  num_items = ( num_elem < dist_array_len ? num_elem : dist_array_len );
	}
	else
	  num_items = dist_array_len;

	// The entry value is stored at slot ind of dist_array, then every output is rebuilt from all
	// stored values.
	if( ind < dist_array_len )
	  dist_array[ind] = ((WelvirioDDataValue)(euser_id)).value;

	switch( scroll_type )
	{
	case (int)WelvirioScrollType.DISCRETE_DISTRIBUTION:
	    // A discrete distribution writes running sums, e.g. stored values 2, 3, 5 give 2, 5, 10.
	    sum = 0;
	    for( i = 1; i < num_items; i++ )
	    {
	      obj  = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i]);
	      sum += dist_array[i];

	      ((WelvirioDDataValue)(obj)).value = sum;
	      WelvirioMessage.msChange( obj );
	    }
	    break;

	case (int)WelvirioScrollType.AVERAGED_DISTRIBUTION:
	    // An averaged distribution writes running sums divided by the total, e.g. 2, 3, 5 give
	    // 0.2, 0.5, 1.0; a total of 0 writes 0 to every slot.
	    sum = 0;
	    num_items = (num_elem < dist_array_len ? num_elem : dist_array_len);

	    for( i = 1; i < num_items; i++ )
	      sum += dist_array[i];

	    samples = 0;
	    for( i = 1; i < num_items; i++ )
	    {
	      obj = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[i]);

	      if( sum == 0 )
		((WelvirioDDataValue)(obj)).value = 0;
	      else {
		samples += dist_array[i] / sum;
		((WelvirioDDataValue)(obj)).value = samples;
	      }

	      WelvirioMessage.msChange( obj );
	    }
	    break;
	} // switch( scroll_type );
	break;


    default:
	// Other scroll types, and CONTINUOUS without a roll back, copy the entry value into slot ind
	// by data type.
	obj = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[ind]);

	switch( ((WelvirioDataValue)(euser_id)).type )
	{
	case (int)WelvirioDataType.S:
	    ((WelvirioSDataValue)(obj)).value = ((WelvirioSDataValue)(euser_id)).value;
	    break;
	case (int)WelvirioDataType.D:
	    ((WelvirioDDataValue)(obj)).value = ((WelvirioDDataValue)(euser_id)).value;
	    break;
	case (int)WelvirioDataType.G:
	    ((WelvirioGDataValue)(obj)).value.CopyFrom(((WelvirioGDataValue)(euser_id)).value);
	    break;
	default:
	    WelvirioGlobal.ErrorHandler( "Invalid default case.",
		       WelvirioErrorLevel.DEVELOPER_WARNING, null );
	    break;
	}

	WelvirioMessage.msChange( obj );
	break;
  } // switch( scroll_type );


  // Advance to the next element.

  if( pack_state == 0 )
  {
    // Only completed packs advance current_index, which wraps to 0 after num_eelem elements.
    current_index++;
    if( current_index == num_eelem )  // Scroll is over the scale.
    {
      current_index = 0; // RESET.

      // A CONTINUOUS wrap arms a roll back for the next entry change when the roll-back value is
      // nonzero, the history is not packed, off is at most num_eelem-1 and any fraction is exactly
      // one minor step; invalid combinations warn and leave it unarmed.
      if( scroll_type == (int)WelvirioScrollType.CONTINUOUS ) {
	// For circular plots, initiate roll back.

	valued = ((WelvirioDDataPoint)roll_back_obj).xf_value;

	if( valued != 0 ) {
	  off = (int)valued;
	  offd = (int)((valued - off) * div_factor + 0.5);

	  // Roll back does not work for packed or stacked graphs.
	  if( pack_factor != 0 && valued != 0 ) {
	    WelvirioGlobal.ErrorHandler(
		    "RollBack is not supported for packed and stacked graphs.",
		     WelvirioErrorLevel.WARN, null );
	  }
	  else if( off > num_eelem - 1 )
	    WelvirioGlobal.ErrorHandler( "Rollback value is too big!", WelvirioErrorLevel.WARN, null );
	  else if( off != 0 || offd != 0 ) {
	    roll_back_state = true; // Initiate rollback.

	    if( offd != 0 && ( offd != 1 || off != 0 ) ) {
	      WelvirioGlobal.ErrorHandler(
		"Invalid non-integer roll-back value!", WelvirioErrorLevel.WARN, null );
	      roll_back_state = false;
	    }
	  }
	} //if( valued != 0
      } //if( scroll_type ==
    } //if( current_index == num_eelem


    if( polygon_obj != null )  // For lines only.
    {
      // At the wrap, line types 2 and 3 exclude the last segment, num_eelem-1, and type 3 first
      // resets a nonzero open_type to 0; otherwise the segment before current_index is excluded.
      if( current_index == 0 )
      {
	switch( line_history )
	{
	  case 2:
	      ((WelvirioPolygon)polygon_obj).exclude_segment = num_eelem - 1;
	      break;
	  case 3: // Open type: restore the open state.
	      obj = ((WelvirioDataPoint)((WelvirioPolygon)polygon_obj).open_type).data_obj;

	      if( ((WelvirioDDataValue)obj).value != 0 )
	      {
		((WelvirioDDataValue)obj).value = 0;
		WelvirioMessage.msChange( obj );
	      }
	      ((WelvirioPolygon)polygon_obj).exclude_segment = num_eelem - 1;
	      break;
	  default:
	      ((WelvirioPolygon)polygon_obj).exclude_segment = current_index - 1;
	      break;
	}
      } //if( current_index
      else
	((WelvirioPolygon)polygon_obj).exclude_segment = current_index - 1;
    } //if( polygon_obj


    // The major relative index is current_index divided by size, e.g. 3 of 10 gives 0.3, or
    // num_eelem divided by size while a roll back is armed; inversed histories publish 1 minus
    // that value.
    obj = ((WelvirioDataPoint)major_rel_index_obj).data_obj;
    if( obj.needs_set ) {
      if( roll_back_state )
	((WelvirioDDataValue)(obj)).value = (double)num_eelem/(double)size;
      else
	((WelvirioDDataValue)(obj)).value = (double)current_index/(double)size;

      // Invert if used in inversed mode.
      if( (int)((WelvirioDDataPoint)inversed_obj).xf_value != 0 )
	((WelvirioDDataValue)obj).value = 1 - ((WelvirioDDataValue)obj).value;

      obj.obChangeUntilGen( null, this );
    }
  } //if( pack_state == 0


  // Set the EntryPoint value from the next history element.

  switch( scroll_type )
  {
    // The entry point is preloaded with the value now held in the next slot to fill, taken from
    // dist_array for distributions and from elem_array otherwise.
    case (int)WelvirioScrollType.DISCRETE_DISTRIBUTION:
    case (int)WelvirioScrollType.AVERAGED_DISTRIBUTION:
	if( current_index+1 < dist_array_length )
	  ((WelvirioDDataValue)(euser_id)).value = dist_array[current_index+1];
	break;
    default:
	obj = (WelvirioObject)(((WelvirioDynArray)(array_ob)).array[current_index+1]);
	switch( ((WelvirioDataValue)(obj)).type )
	{
	  case (int)WelvirioDataType.S:
	      ((WelvirioSDataValue)(euser_id)).value =
		      ((WelvirioSDataValue)(obj)).value;
	      break;
	  case (int)WelvirioDataType.D:
	      ((WelvirioDDataValue)(euser_id)).value =
		      ((WelvirioDDataValue)(obj)).value;
	      break;
	  case (int)WelvirioDataType.G:
	      ((WelvirioGDataValue)(euser_id)).value.CopyFrom(
		      ((WelvirioGDataValue)(obj)).value );
	      break;
	  default:
	      WelvirioGlobal.ErrorHandler( "Invalid default case.",
		     WelvirioErrorLevel.DEVELOPER_WARNING, null );
	      break;
	}
	break;
  } //switch( scroll_type

  return 0;
} //hsChange

//----------------------------------------------------------------------
// Function returns the first data element of the history.

private WelvirioObject hsGetFirstElem()
{
  WelvirioObject rend_array;
  int size;

  // Returns the index 0 element, elem_array slot 1, or null before setup or when no element was
  // found.
  if( !is_setup )
    return null;

  rend_array = elem_array;
  size = ((WelvirioDynArray)rend_array).size;

  if( size < 2 ) // No history.
    return null;

  return (WelvirioObject)((WelvirioDynArray)rend_array).array[1];
} //hsGetFirstElem


//
// WelvirioHistory interface functions.
//

//----------------------------------------------------------------------
public object GetSpecAttribute( int attr_id )
{
  // Factor, index, inversed and roll-back attributes return the held objects; CURRENT_INDEX and
  // LINE_HISTORY return new double values, and unknown ids warn and return null.
  switch( attr_id )
  {
    case WelvirioAttribute.SCROLL_TYPE:
	return scroll_type_obj;
    case WelvirioAttribute.PACK_FACTOR:
	return pack_factor_obj;
    case WelvirioAttribute.MAJOR_FACTOR:
	return major_factor_obj;
    case WelvirioAttribute.MINOR_FACTOR:
	return minor_factor_obj;

    case WelvirioAttribute.VAR_NAME:
	return var_name;
    case WelvirioAttribute.ENTRY_POINT:
	return entry_point_obj;
    case WelvirioAttribute.MAJOR_REL_INDEX:
	return major_rel_index_obj;
    case WelvirioAttribute.MINOR_REL_INDEX:
	return minor_rel_index_obj;
    case WelvirioAttribute.INVERSED:
	return inversed_obj;
    case WelvirioAttribute.ROLL_BACK:
	return roll_back_obj;

    case WelvirioAttribute.CURRENT_INDEX:
	return WelvirioUtil.NewDoubleValue( current_index );

    case WelvirioAttribute.LINE_HISTORY:
	return WelvirioUtil.NewDoubleValue( line_history );

    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.",
		     WelvirioErrorLevel.DEVELOPER_WARNING, null );
	break;
  }
  return null;
}

//----------------------------------------------------------------------
public bool SetSpecAttribute( int attr_id, object attr )
{
  // When the held attribute is a DPOINT, the value is set into it through SetAttr; otherwise the
  // passed object replaces the field, and the result tells whether it is non-null. CURRENT_INDEX
  // cannot be set.
  switch( attr_id )
  {
    case WelvirioAttribute.SCROLL_TYPE:
	if( scroll_type_obj != null && scroll_type_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( scroll_type_obj, attr );
	else
	  return ((scroll_type_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.PACK_FACTOR:
	if( pack_factor_obj != null && pack_factor_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( pack_factor_obj, attr );
	else
	  return ((pack_factor_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.MAJOR_FACTOR:
	if( major_factor_obj != null && major_factor_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( major_factor_obj, attr );
	else
	  return ((major_factor_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.MINOR_FACTOR:
	if( minor_factor_obj != null && minor_factor_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( minor_factor_obj, attr );
	else
	  return ((minor_factor_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.VAR_NAME:
	var_name = (string)attr;
	return true;

    case WelvirioAttribute.ENTRY_POINT:
	if( entry_point_obj != null && entry_point_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( entry_point_obj, attr );
	else
	  return ((entry_point_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.MAJOR_REL_INDEX:
	if( major_rel_index_obj != null && major_rel_index_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( major_rel_index_obj, attr );
	else
	  return ((major_rel_index_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.MINOR_REL_INDEX:
	if( minor_rel_index_obj != null && minor_rel_index_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( minor_rel_index_obj, attr );
	else
	  return ((minor_rel_index_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.INVERSED:
	if( inversed_obj != null && inversed_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( inversed_obj, attr );
	else
	  return ((inversed_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.ROLL_BACK:
	if( roll_back_obj != null && roll_back_obj.obj_type == (byte)WelvirioObjectType.DPOINT )
	  return WelvirioAttribute.SetAttr( roll_back_obj, attr );
	else
	  return ((roll_back_obj = (WelvirioObject)attr) != null);

    case WelvirioAttribute.CURRENT_INDEX:
	return false;

    case WelvirioAttribute.LINE_HISTORY:
	// The byte cast truncates the WelvirioDouble's dvalue, e.g. 3.7 becomes 3.
	line_history = (byte)((WelvirioDouble)attr).dvalue;
	return true;


    default:
	WelvirioGlobal.ErrorHandler( "Invalid default case.",
		     WelvirioErrorLevel.DEVELOPER_WARNING, null );
	break;
  }
  return false;
}

//----------------------------------------------------------------------
public int SendMessage( WelvirioMessage msg )
{
  // HI_SETUP, RESET, WRITE_OBJECT and CHANGE have their own handlers, the listed structural
  // messages are only forwarded to children, and every other type is ignored and returns 0;
  // READ_OBJECT is not handled here, since the blank constructor does the reading.
  switch( msg.type ) {
    case WelvirioMessageType.HI_SETUP: return hsHISetup( msg );
    case WelvirioMessageType.RESET:  return hsReset( msg );
    case WelvirioMessageType.WRITE_OBJECT: return hsReadWrite( msg );
    case WelvirioMessageType.CHANGE: return hsChange( msg );

    default:
	switch( msg.type )
	{
	  case WelvirioMessageType.SPEC_SETUP:
	  case WelvirioMessageType.CONNECT:
	  case WelvirioMessageType.ADD_ATTACH_POINT:
	  case WelvirioMessageType.REMOVE_ATTACH_POINT:
	  case WelvirioMessageType.SET_ATTACH_POINT:
	  case WelvirioMessageType.SET_CONTAINER_ATTACH_POINT:
	  case WelvirioMessageType.CONSTRUCT:
	  case WelvirioMessageType.FIND_RESOURCE:
	  case WelvirioMessageType.INIT_EVENTS:
	    return hsTraverse( msg );
	}
	break;
  }
  return 0;
} // SendMessage()



}  // WelvirioHistory.

} // MiveMex
