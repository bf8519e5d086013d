/*
 * Lays out and draws a chart legend: one line sample and one text label for each visible plot in
 * the parent chart's plot array, placed inside the rectangle given by two corner points. Each
 * layout setting is a separate data-point object that is cloned by the copy constructor,
 * serialized in a fixed order by lgReadWrite and reached by code through GetSpecAttribute and
 * SetSpecAttribute. SendMessage routes messages by type: hierarchy setup creates item_array,
 * display setup calls GXlgSetupIcons (repeating it while the font shrinks) to fill item_array and
 * the legend bounds, and drawing reads item_array back. A legend draws no lines or labels while
 * parent_graph is null, and item_array must exist before display setup or drawing use it.
 */
using System;

namespace MiveMex {
/// <summary>
/// Legend widget that displays a line sample and a label for each visible plot
/// of the associated chart, arranged in rows or columns inside the legend
/// rectangle defined by its two points.
/// </summary>
public class WelvirioLegend : WelvirioDrawable, WelvirioInterface {

/// <summary>
/// Together with point2_obj this is a corner of the legend rectangle. GXlgSetupIcons takes the min
/// and max of both points, so the two corners may be given in either order.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject point1_obj;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject point2_obj;
/// <summary>
/// Read as an int by GXlgSetupIcons: 0 and 1 lay items out along rows, any other value along
/// columns; 1 and 3 are the only values that allow wrapping to a new row or column.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject layout_type;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject x_offset;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject y_offset;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject line_length;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject label_x_offset;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject label_y_offset;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject label_width;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject label_height;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject x_spacing;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject y_spacing;
/// <summary>
/// Packed value: the low 4 bits give the horizontal anchoring and the next 4 bits the vertical
/// anchoring. 0 centers, 2 aligns to the max side, and any other value aligns to the min side.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject anchoring_obj;
/// <summary>
/// Same packing as anchoring_obj. It places a shorter row or column within the block of the widest
/// row or tallest column.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject row_anchoring_obj;
/// <summary>
/// Used only with wrapping, and only while row_size_on holds: an overflowing row wraps only once it
/// holds at least this many items.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject min_row_size;
/// <summary>
/// A positive value caps the items per row (or per column) when wrapping is enabled. With wrapping
/// off it is never read.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject max_row_size;
/// <summary>
/// Read only when wrapping is on and max_row_size is positive. Zero then turns off min_row_size and
/// width-driven wrapping, so only the max_row_size cap starts new rows.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject auto_layout;
/// <summary>
/// Lower limit applied to each plot's line width when sizing line samples.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject min_line_width;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject label_obj;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject background_obj;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject parent_graph;
/// <summary>
/// Holds one WelvirioLegendItemData for each plot (hidden ones included), so an entry's index
/// equals its plot's index. It is created in lgHISetup, refilled by every GXlgSetupIcons pass and
/// read by GXlgDrawIcons.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal WelvirioObject item_array;
/// <summary>
/// Integer copy of the legend bounds taken in lgDISetup before the line-width padding; lgDraw draws
/// the background rectangle here.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int box_x;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int box_y;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int box_width;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int box_height;
/// <summary>
/// Legend rectangle in whole pixels, recomputed from the two corner points at the start of each
/// GXlgSetupIcons pass.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int scr_x_min;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int scr_x_max;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int scr_y_min;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int scr_y_max;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int scr_width;
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal int scr_height;
/// <summary>
/// Set to true by GXlgSetupIcons once any visible plot is laid out. lgDISetup and lgDraw branch on
/// it.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal bool has_items;
/// <summary>
/// Set in lgDISetup from the label's visibility. Both flags stay false while parent_graph is null.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal bool labels_drawn;
/// <summary>
/// Set in lgDISetup from the visibility of the background line attributes, not from any plot.
/// </summary>
[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never)]
internal bool lines_drawn;

/// <summary>
///   Creates a legend with the default attributes.
/// </summary>
public WelvirioLegend() {

obj_type = 43;
instance_type = 3;
obCreate();

// Both corners are created with no data; lgTraverseCP sends them messages and GXlgSetupIcons reads
// their xf_value.
point1_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null);
point2_obj = new WelvirioGDataPoint( WelvirioRole.GEOM_XR, null);

// Layout 0 means rows without wrapping.
layout_type = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)layout_type).data_obj).value = 0.0;

x_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)x_offset).data_obj).value = 5.0;

y_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)y_offset).data_obj).value = 5.0;

line_length = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)line_length).data_obj).value = 30.0;

label_x_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)label_x_offset).data_obj).value = 5.0;

label_y_offset = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)label_y_offset).data_obj).value = 5.0;

label_width = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)label_width).data_obj).value = 200.0;

label_height = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)label_height).data_obj).value = 50.0;

x_spacing = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)x_spacing).data_obj).value = 20.0;

y_spacing = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)y_spacing).data_obj).value = 5.0;

// Default 17 is 0x11: the low 4 bits give 1 and the next 4 bits give 1, so both axes take the
// default switch branch and the legend aligns to scr_x_min and scr_y_min.
anchoring_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)anchoring_obj).data_obj).value = 17.0;

row_anchoring_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)row_anchoring_obj).data_obj).value = 17.0;

// No value is set here for the row-size limits or for min_line_width (137).
min_row_size = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
max_row_size = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);

// auto_layout 1 keeps min_row_size and width-driven wrapping active when a max row size is set.
auto_layout = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);
((WelvirioDDataValue)((WelvirioDataPoint)auto_layout).data_obj).value = 1.0;

min_line_width = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null);

// The background line attribute is the legend box style. Its visibility also decides lines_drawn
// in lgDISetup.
WelvirioObject background_line_attr = new WelvirioLineAttr( WelvirioLineAttrType.LINE_AND_FILL);

((WelvirioLineAttr)background_line_attr).use_type = 2;
((WelvirioLineAttr)background_line_attr).anti_aliasing = 0;
background_obj = background_line_attr;

// The single label text object is reused for every entry: GXlgSetupIcons passes it to
// WelvirioAxis.DrawText with each entry's own string.
label_obj = new WelvirioText( (string)null, WelvirioTextType.FIXED_TEXT);
label_obj.obj_attrs = 1;

// Every constructor ends with lgFinal, so new, cloned and read legends all get the same label
// settings.
lgFinal();
}

[System.Diagnostics.DebuggerHidden]
internal void lgFinal() {

WelvirioObject p = label_obj;

((WelvirioDataPoint)((WelvirioText)p).text_data_obj).data_obj.access_type = 3;
((WelvirioDataPoint)((WelvirioText)p).anchoring_obj).data_obj.access_type = 3;
((WelvirioText)p).use_type = 2;
}

/// <summary>
/// Copies each attribute with obClone, and a null attribute stays null. parent_graph, item_array
/// and the box_ and scr_ fields are not copied: the clone starts detached and gets them in later
/// setup.
/// </summary>
private WelvirioLegend( WelvirioObject orig_obj, WelvirioMessage msg) {

obj_type = 43;
instance_type = 3;

point1_obj = ((WelvirioLegend)orig_obj).point1_obj == null ? null : ((WelvirioLegend)orig_obj).point1_obj.obClone( msg);
point2_obj = ((WelvirioLegend)orig_obj).point2_obj == null ? null : ((WelvirioLegend)orig_obj).point2_obj.obClone( msg);
layout_type = ((WelvirioLegend)orig_obj).layout_type == null ? null : ((WelvirioLegend)orig_obj).layout_type.obClone( msg);
x_offset = ((WelvirioLegend)orig_obj).x_offset == null ? null : ((WelvirioLegend)orig_obj).x_offset.obClone( msg);
y_offset = ((WelvirioLegend)orig_obj).y_offset == null ? null : ((WelvirioLegend)orig_obj).y_offset.obClone( msg);
line_length = ((WelvirioLegend)orig_obj).line_length == null ? null : ((WelvirioLegend)orig_obj).line_length.obClone( msg);
label_x_offset = ((WelvirioLegend)orig_obj).label_x_offset == null ? null : ((WelvirioLegend)orig_obj).label_x_offset.obClone( msg);
label_y_offset = ((WelvirioLegend)orig_obj).label_y_offset == null ? null : ((WelvirioLegend)orig_obj).label_y_offset.obClone( msg);
label_width = ((WelvirioLegend)orig_obj).label_width == null ? null : ((WelvirioLegend)orig_obj).label_width.obClone( msg);
label_height = ((WelvirioLegend)orig_obj).label_height == null ? null : ((WelvirioLegend)orig_obj).label_height.obClone( msg);
x_spacing = ((WelvirioLegend)orig_obj).x_spacing == null ? null : ((WelvirioLegend)orig_obj).x_spacing.obClone( msg);
y_spacing = ((WelvirioLegend)orig_obj).y_spacing == null ? null : ((WelvirioLegend)orig_obj).y_spacing.obClone( msg);
anchoring_obj = ((WelvirioLegend)orig_obj).anchoring_obj == null ? null : ((WelvirioLegend)orig_obj).anchoring_obj.obClone( msg);
row_anchoring_obj = ((WelvirioLegend)orig_obj).row_anchoring_obj == null ? null : ((WelvirioLegend)orig_obj).row_anchoring_obj.obClone( msg);
min_row_size = ((WelvirioLegend)orig_obj).min_row_size == null ? null : ((WelvirioLegend)orig_obj).min_row_size.obClone( msg);
max_row_size = ((WelvirioLegend)orig_obj).max_row_size == null ? null : ((WelvirioLegend)orig_obj).max_row_size.obClone( msg);
auto_layout = ((WelvirioLegend)orig_obj).auto_layout == null ? null : ((WelvirioLegend)orig_obj).auto_layout.obClone( msg);
min_line_width = ((WelvirioLegend)orig_obj).min_line_width == null ? null : ((WelvirioLegend)orig_obj).min_line_width.obClone( msg);
label_obj = ((WelvirioLegend)orig_obj).label_obj == null ? null : ((WelvirioLegend)orig_obj).label_obj.obClone( msg);
background_obj = ((WelvirioLegend)orig_obj).background_obj == null ? null : ((WelvirioLegend)orig_obj).background_obj.obClone( msg);

lgFinal();
}

/// <summary>
/// Public entry point for copying; it passes the message on to every attribute's obClone.
/// </summary>
public WelvirioObject Clone( WelvirioMessage msg) {
return new WelvirioLegend( (WelvirioObject)this, msg);
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioLegend( WelvirioMessage msg) {

obj_type = 43;
instance_type = 3;

lgReadWrite( msg);
lgFinal();
}

/// <summary>
/// One method does both directions: with stream op 36 each attribute is written, otherwise each is
/// read back into its field. Writing and reading share this order, so any new attribute must go in
/// at one place in the sequence, or older streams will be misread.
/// </summary>
private int lgReadWrite( WelvirioMessage msg) {

 WelvirioStream stream = ((WelvirioSLMessage)msg).msg_stream;

 if( stream.op == 36) {
stream.WriteObject( point1_obj);
 }
 else {
point1_obj = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( point2_obj);
 }
 else {
point2_obj = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( layout_type);
 }
 else {
layout_type = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( x_offset);
 }
 else {
x_offset = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( y_offset);
 }
 else {
y_offset = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( line_length);
 }
 else {
line_length = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( label_x_offset);
 }
 else {
label_x_offset = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( label_y_offset);
 }
 else {
label_y_offset = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( label_width);
 }
 else {
label_width = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( label_height);
 }
 else {
label_height = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( x_spacing);
 }
 else {
x_spacing = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( y_spacing);
 }
 else {
y_spacing = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( anchoring_obj);
 }
 else {
anchoring_obj = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( row_anchoring_obj);
 }
 else {
row_anchoring_obj = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( min_row_size);
 }
 else {
min_row_size = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( max_row_size);
 }
 else {
max_row_size = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( auto_layout);
 }
 else {
auto_layout = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( min_line_width);
 }
 else {
min_line_width = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( label_obj);
 }
 else {
label_obj = stream.ReadObject();
 }

 if( stream.op == 36) {
stream.WriteObject( background_obj);
 }
 else {
background_obj = stream.ReadObject();
 }

 return 0;
}

/// <summary>
/// Sends the message to the two corner points only. It returns 1, the value SendMessage passes back
/// for message types 24 to 26.
/// </summary>
private int lgTraverseCP( WelvirioMessage msg) {

 point1_obj.obSendMessage( msg);
 point2_obj.obSendMessage( msg);

 return 1;
}

/// <summary>
/// Sends the message to every other attribute. Each one is dereferenced, so all must be non-null.
/// The label is skipped when traverse_all is false, which lgDISetup uses because it handles the
/// label itself.
/// </summary>
private int lgTraverseNoCP( WelvirioMessage msg, bool traverse_all) {

 layout_type.obSendMessage( msg);
 x_offset.obSendMessage( msg);
 y_offset.obSendMessage( msg);
 line_length.obSendMessage( msg);
 label_x_offset.obSendMessage( msg);
 label_y_offset.obSendMessage( msg);
 label_width.obSendMessage( msg);
 label_height.obSendMessage( msg);
 x_spacing.obSendMessage( msg);
 y_spacing.obSendMessage( msg);
 anchoring_obj.obSendMessage( msg);
 row_anchoring_obj.obSendMessage( msg);
 min_row_size.obSendMessage( msg);
 max_row_size.obSendMessage( msg);
 auto_layout.obSendMessage( msg);
 min_line_width.obSendMessage( msg);

 if( traverse_all)
label_obj.obSendMessage( msg);

 background_obj.obSendMessage( msg);
 return 0;
}

/// <summary>
/// Corner points first, then the remaining attributes, label included.
/// </summary>
private int lgTraverse( WelvirioMessage msg) {

lgTraverseCP( msg);
lgTraverseNoCP( msg, true);
return 0;
}

/// <summary>
/// After the attributes are traversed, item_array is discarded and the legend is detached, so a
/// later display setup draws nothing until parent_graph is set again.
/// </summary>
private int lgReset( WelvirioMessage msg) {

 lgTraverseCP( msg);
 lgTraverseNoCP( msg, true);

 lgFreeItemArray( true);
 parent_graph = null;

 return 0;
}

/// <summary>
/// A new empty item_array is made here. Display setup and drawing index into it, so this message
/// must come before them.
/// </summary>
private int lgHISetup( WelvirioMessage msg) {

 label_obj.obj_attrs = 1;

 item_array = new WelvirioDynArray( WelvirioContainerType.NATIVE_OBJECT, 0, 0);

 lgTraverseCP( msg);
 lgTraverseNoCP( msg, true);
 return 0;
}

/// <summary>
/// The label is left out of the traversal: a legend with items measures and draws the label through
/// DrawText, and one without items sends it the message further down.
/// </summary>
private int lgDISetup( WelvirioMessage msg) {

 lgTraverseNoCP( msg, false);

 // Layout is recomputed only when the legend changed or the message asks for dynamics to be
 // recomputed. Otherwise the previous item_array and bounds stay in use.
 if( changed || ((WelvirioDISetupMessage)msg).recompute_dynamics) {

// GXlgSetupIcons sets has_items back to true once it lays out any visible plot.
has_items = false;

WelvirioMessage setup_msg;
WelvirioObject label = label_obj, bg = background_obj;
WelvirioObject anchoring;
WelvirioObject visibility = ((WelvirioDataPoint)((WelvirioDrawable)label).visibility_obj).data_obj;

// A fresh message of type 6, the type that SendMessage routes to display setup, brings the
// visibility value up to date before xf_value is read. The message then goes back to cache slot
// 14.
setup_msg = WelvirioUtil.NewMessage( 6);
visibility.obSendMessage( setup_msg);
WelvirioUtil.FreeCacheObject( setup_msg, 14);

if( parent_graph != null) {
    labels_drawn = ((WelvirioDDataValue)visibility).xf_value != 0.0;
    lines_drawn = ((WelvirioDDataPoint)((WelvirioLineAttr)bg).visibility_obj).xf_value != 0.0;
}
else {
    labels_drawn = false;
    lines_drawn = false;
}

if( labels_drawn || lines_drawn) {
    anchoring = ((WelvirioDataPoint)((WelvirioText)label).anchoring_obj).data_obj;
    // The label anchoring is forced to 1.0. The local change notice is sent only when the value
    // really differs, which avoids needless change propagation on each setup.
    if( ((WelvirioDDataValue)anchoring).value != 1.0) {
 ((WelvirioDDataValue)anchoring).value = 1.0;
 anchoring.obChangeLocalVP( label);
    }

    // Unless the label text type is 1, adjust_labels is forced on so GXlgSetupIcons may shrink the
    // font. The caller's value is restored after the layout loop.
    bool old_adjust_labels = ((WelvirioDISetupMessage)msg).adjust_labels;

    if( ((WelvirioText)label).type != 1)
 ((WelvirioDISetupMessage)msg).adjust_labels = true;

    // The corner points are updated before layout because GXlgSetupIcons reads their xf_value to
    // get the legend rectangle.
    lgTraverseCP( msg);

    /* Set up the icons, repeating while the layout asks to be readjusted. */
    {
 bool readjust;

 // Each true result means the font size was cut by one and the layout must be redone. After 100
 // more passes an error is reported and a last pass with last_time set runs; it never shrinks the
 // font and never returns true.
 readjust = GXlgSetupIcons( msg, false);
 if( readjust) {
    int iter;

    for( iter = 0; readjust && iter < 100; iter++)
 readjust = GXlgSetupIcons( msg, false);
    if( iter == 100) {
 WelvirioGlobal.ErrorHandler( "Legend constraints loop detected.", 4, null);
 readjust = GXlgSetupIcons( msg, true);
    }
 }
    }

    ((WelvirioDISetupMessage)msg).adjust_labels = old_adjust_labels;
}

// With no items, the label gets the message directly and reset_bounds is set so the bounds are
// rebuilt from scratch. last_dist_to_screen is held at 1 only while the corner points are
// traversed, then restored.
if( !has_items) {
    label.obSendMessage( msg);
    reset_bounds = true;

    int dist_to_screen = ((WelvirioDISetupMessage)msg).last_dist_to_screen;
    ((WelvirioDISetupMessage)msg).last_dist_to_screen = 1;

    lgTraverseCP( msg);

    ((WelvirioDISetupMessage)msg).last_dist_to_screen = dist_to_screen;
}

// this.bounds is a reference, so the padding below changes the legend bounds themselves.
WelvirioCube bounds = this.bounds;

box_x = (int)bounds.p1.x;
box_y = (int)bounds.p1.y;
// Bounds are inclusive pixels, hence the +1: p1.x 10 and p2.x 59 give a box width of 50.
box_width = (int)( bounds.p2.x - bounds.p1.x + 1.0);
box_height = (int)( bounds.p2.y - bounds.p1.y + 1.0);

/* Extend the bounding box by half the background line width on each side. */
int line_width;

// The low bit of the fill type decides whether the outline counts, and a background of type 0
// counts as if the bit were set. A width above 1 becomes width+1 and anything else becomes 1, then
// it is halved: width 3 pads 2 pixels per side, width 2 pads 1, width 1 pads 0.
if( ( (int)( ((WelvirioLineAttr)bg).type == 0 ? 1.0 : ((WelvirioDDataPoint)((WelvirioLineAttr)bg).fill_type_obj).xf_value ) & 1 ) != 0) {
    line_width = (int)((WelvirioDDataPoint)((WelvirioLineAttr)bg).line_width_obj).xf_value;
    if( line_width > 1)
 line_width = line_width + 1;
    else
 line_width = 1;
}
else line_width = 1;

// box_* was captured above, before this padding, so the drawn rectangle is not widened. Only the
// reported bounds grow.
line_width = line_width/2;

bounds.p1.x -= line_width;
bounds.p2.x += line_width;
bounds.p1.y -= line_width;
bounds.p2.y += line_width;

 }

 return 0;
}

/// <summary>
/// Marks the legend for relayout on the next display setup and resets the label size.
/// </summary>
private int lgChange( WelvirioMessage msg) {

changed = true;

WelvirioAxis.ResetLabelSize( this);
return 0;
}

/// <summary>
/// Causes a legend widget to recompute its size and layout. A null argument is ignored.
/// </summary>
/// <param name="object_cs">a legend widget to be redone</param>
[System.Diagnostics.DebuggerHidden]
internal static void lgRedoLegend( WelvirioObject object_cs) {
if( object_cs == null)
return;

object_cs.changed = true;

WelvirioAxis.ResetLabelSize( object_cs);
WelvirioMessage.msChange( object_cs);
}

/// <summary>
/// Reports a hit for both selection message types without testing any geometry.
/// </summary>
private int lgIsSelected( WelvirioMessage msg) {

return 1;
}

private int lgDraw( WelvirioMessage msg) {

// The background rectangle is drawn in two calls that differ only in their last flag, 1 first and
// then 0. Entries are drawn over it only when setup found visible plots.
WelvirioObject screen = ((WelvirioViewport)viewport).screen;

WelvirioXDraw.DrawRectWithAttrs( screen, msg, box_x, box_y, box_width, box_height, background_obj, 1);
WelvirioXDraw.DrawRectWithAttrs( screen, msg, box_x, box_y, box_width, box_height, background_obj, 0);
if( has_items)
    GXlgDrawIcons( msg);

return 0;
}

/* Recompute the positions of the legend items.
 * Returns true if the font size was reduced and the layout has to be redone.
 */
private bool GXlgSetupIcons( WelvirioMessage msg, bool last_time) {

WelvirioObject label;
WelvirioObject font_size = null;
WelvirioObject plot_array = null;
WelvirioObject data_group;
WelvirioLegendItemData item_struct, row_item;
WelvirioCube legend_bounds, box_cube;
WelvirioCube tmp_cube = null;
WelvirioPoint point1, point2;

int group, index, num_items, text_type, legend_layout;
int first_item = 0, last_item;
int line_length, label_x_offset, x_offset, y_offset,
    x_spacing, y_spacing, label_width, label_height,
    min_line_width, spacing;
int line_width = 0;
int min_items, max_items;
int anch, row_anch,
    x_anchoring, y_anchoring, row_x_anchoring, row_y_anchoring;
int row, col;
int start_x, start_y;
int cur_x = 0, cur_y = 0, item_x, item_y;
int row_width, max_row_width = 0, row_height = 0, new_row_height;
int col_width = 0, col_height, max_col_height = 0, new_col_width;
int total_width = 0, total_height = 0;
int x_extra, y_extra, begin_x, begin_y;
int max_label_width, max_label_height;
int text_width = 0, text_height = 0;
int start_font_size = 0;
bool wrap, saved_reset_bounds;

// Each pass starts from an empty item list. Old entries go back to the object cache, but the array
// itself is kept for reuse.
lgFreeItemArray( false);

// lgDISetup calls this only when labels or lines are drawn, which requires parent_graph to be set.
plot_array = ((WelvirioChartArea)((WelvirioChart)parent_graph).chart_area).plot_array;
if( plot_array == null)
    return false;

// With no plots the method returns false at once, and has_items stays false.
num_items = ((WelvirioDynArray)plot_array).size;
if( num_items == 0)
    return false;

// legend_bounds aliases this.bounds. Every update below, including the final padding, changes the
// legend's own bounds.
legend_bounds = bounds;

label = label_obj;
text_type = ((WelvirioText)label).type;

// Every numeric attribute is truncated to an int before use.
line_length = (int)((WelvirioDDataPoint)this.line_length).xf_value;
x_offset = (int)((WelvirioDDataPoint)this.x_offset).xf_value;
y_offset = (int)((WelvirioDDataPoint)this.y_offset).xf_value;
label_x_offset = (int)((WelvirioDDataPoint)this.label_x_offset).xf_value;
label_width = (int)((WelvirioDDataPoint)this.label_width).xf_value;
label_height = (int)((WelvirioDDataPoint)this.label_height).xf_value;
x_spacing = (int)((WelvirioDDataPoint)this.x_spacing).xf_value;
y_spacing = (int)((WelvirioDDataPoint)this.y_spacing).xf_value;
min_line_width = (int)((WelvirioDDataPoint)this.min_line_width).xf_value;

legend_layout = (int)((WelvirioDDataPoint)layout_type).xf_value;

// Mapping: 0 gives rows without wrap, 1 rows with wrap, 3 columns with wrap, and any other value
// columns without wrap.
bool horiz_layout = legend_layout == 0 || legend_layout == 1;
bool wrap_on = legend_layout == 1 || legend_layout == 3;

// Example: layout 1, max_row_size 4, auto_layout 0 gives row_size_on false and min_items 0. Rows
// then break only after 4 items, and a row too wide for the legend shrinks the font instead of
// wrapping.
bool row_size_on = true;
min_items = 0;
max_items = 0;
if( wrap_on) {
    max_items = (int)((WelvirioDDataPoint)max_row_size).xf_value;
    if( max_items > 0)
 row_size_on = (int)((WelvirioDDataPoint)auto_layout).xf_value != 0;
}
if( row_size_on)
    min_items = (int)((WelvirioDDataPoint)min_row_size).xf_value;

// Example: 0x21 gives x_anchoring 1 (min side) and y_anchoring 2 (max side).
anch = (int)((WelvirioDDataPoint)anchoring_obj).xf_value;
x_anchoring = anch & 0x0F;
y_anchoring = ( anch & 0xF0) >> 4;

row_anch = (int)((WelvirioDDataPoint)row_anchoring_obj).xf_value;
row_x_anchoring = row_anch & 0x0F;
row_y_anchoring = ( row_anch & 0xF0) >> 4;

point1 = ((WelvirioGDataPoint)point1_obj).xf_value;
point2 = ((WelvirioGDataPoint)point2_obj).xf_value;

// Corners are floored, and the rectangle is inclusive: points (10.6, 20) and (109.2, 70) give x 10
// to 109, so scr_width is 100.
scr_x_min = (int)Math.Floor( point1.x < point2.x ? point1.x : point2.x);
scr_y_min = (int)Math.Floor( point1.y < point2.y ? point1.y : point2.y);
scr_x_max = (int)Math.Floor( point1.x > point2.x ? point1.x : point2.x);
scr_y_max = (int)Math.Floor( point1.y > point2.y ? point1.y : point2.y);

scr_width = scr_x_max - scr_x_min + 1;
scr_height = scr_y_max - scr_y_min + 1;

// When resizing is allowed, font_size is the label's font-size data value. It is cut in place, one
// unit per restart.
bool resize_font = ((WelvirioDISetupMessage)msg).adjust_labels;
if( resize_font)
    font_size = ((WelvirioDataPoint)((WelvirioText)label).font_size_cn_obj).data_obj;

start_x = 0;
start_y = 0;
max_label_height = 0;
col = 0;
row = 0;

// tmp_cube is used only when labels are drawn. It saves legend_bounds around each DrawText call so
// that any change DrawText makes to the bounds or reset_bounds is undone, and it is released on
// every exit path below.
if( labels_drawn)
    tmp_cube = (WelvirioCube)WelvirioUtil.GetCacheObject( 2);

// last_visible is the index of the last visible plot, or -1 if none. Reaching it closes the final
// row or column.
int last_visible = num_items - 1;
while( last_visible >= 0 && ((WelvirioDDataPoint)((WelvirioLineAttr)((WelvirioPlot)((WelvirioDynArray)plot_array).array[last_visible]).line_obj).visibility_obj).xf_value == 0.0)
    last_visible--;

if( horiz_layout) {		/* items are placed along rows */
    cur_y = start_y;
    total_height = 0;
    max_row_width = 0;

    for( group = 0; group < num_items; group++) {
 // The entry is allocated before the visibility test, so every plot gets one and item_array
 // indexes line up with plot_array.
 item_struct = lgGetItemStruct( -1);

 data_group = (WelvirioObject)((WelvirioDynArray)plot_array).array[group];

 item_struct.visible = ((WelvirioDDataPoint)((WelvirioLineAttr)((WelvirioPlot)data_group).line_obj).visibility_obj).xf_value != 0.0;

 if( !item_struct.visible)
    continue;

 has_items = true;

 bool wrap_again;
 do {
    wrap_again = false;

    // Opening a row resets cur_x and adds vertical spacing: y_offset before plot index 0,
    // y_spacing before every other row. All positions here are relative and get the anchoring
    // offset later.
    if( col == 0) {
 /* First item of the row */
 first_item = group;
 row_height = 0;
 cur_x = start_x;
 item_x = cur_x + x_offset;
 spacing = group == 0 ? y_offset : y_spacing;
 total_height += spacing;
 cur_y += spacing;
    }
    else
 item_x = cur_x + x_spacing;

    new_row_height = row_height;

    // A line sample is line_length wide and at least min_line_width tall. With no lines,
    // line_width is -1 so later max() checks against it have no effect.
    if( lines_drawn) {
 line_width = (int)((WelvirioDDataPoint)((WelvirioLineAttr)((WelvirioPlot)data_group).line_obj).line_width_obj).xf_value;
 line_width = line_width > min_line_width ? line_width : min_line_width;

 item_struct.line_position.x = item_x;
 item_struct.line_position.y = cur_y;
 item_x += line_length;

 new_row_height = new_row_height > line_width ? new_row_height : line_width;
    }
    else
 line_width = -1;

    if( labels_drawn) {
 if( lines_drawn)
     item_x += label_x_offset;

 item_struct.label_position.x = item_x;
 item_struct.label_position.y = cur_y;

 // First-column labels are clipped to the width that is left: scr_width 200, x_offset 5 and item_x
 // 40 give 155, so a label_width of 200 becomes 155.
 if( col == 0 && resize_font) {
     /* Preclip labels of the first column against the legend width */
     max_label_width = scr_width - x_offset - item_x;
     max_label_width = max_label_width < 0 ? 0 : max_label_width;

     item_struct.label_width = label_width < max_label_width ? label_width : max_label_width;
 }
 else
     item_struct.label_width = label_width;

 // The label box is never shorter than the line sample beside it.
 item_struct.label_height = label_height > line_width ? label_height : line_width;

 item_struct.text_draw.Sval = GOGetLegendString( data_group);
 item_struct.text_draw.SXfval = null;

 saved_reset_bounds = reset_bounds;
 tmp_cube.CopyFrom( legend_bounds);

 /* Round label size to fit properly in the center */
 if( text_type != 1) {
     if( item_struct.label_width % 2 != 0)
 item_struct.label_width -= 1;
     if( item_struct.label_height % 2 != 0)
 item_struct.label_height -= 1;
 }

 // This call fills text_draw for the entry. Its bounds give the measured text size, which is used
 // for advancing and for the final legend bounds.
 WelvirioAxis.DrawText( msg, label, item_struct.text_draw, item_struct.label_width, item_struct.label_height, item_x, cur_y, true, true);

 legend_bounds.CopyFrom( tmp_cube);
 reset_bounds = saved_reset_bounds;

 box_cube = item_struct.text_draw.bounds;
 // Measured sizes are inclusive pixel spans, hence the +1.
 text_width = (int)( box_cube.p2.x - box_cube.p1.x + 1.0);
 text_height = (int)( box_cube.p2.y - box_cube.p1.y + 1.0);

 item_x += text_width;
 new_row_height = new_row_height > text_height ? new_row_height : text_height;
 max_label_height = text_height > max_label_height ? text_height : max_label_height;

 /* Reduce the font size if the first column does not fit vertically */
 if( !last_time && col == 0) {
     if( resize_font && max_label_height > line_width &&
  cur_y + new_row_height + y_offset > scr_height &&
  ((WelvirioDDataValue)font_size).value > ((WelvirioDDataPoint)((WelvirioText)label).min_font_size_obj).xf_value) {
  ((WelvirioDDataValue)font_size).value -= 1.0;
  font_size.obChangeLocalVP( label);
  if( tmp_cube != null)
      WelvirioUtil.FreeCacheObject( tmp_cube, 2);
  return true;
     }
 }
    }

    /* Check if there is room for one more item in this row */
    wrap = false;

    // A row breaks when the max_row_size cap is reached. It also breaks when a non-first item
    // makes it wider than the legend, but only if wrapping and row sizing are on and min_items is
    // met. Otherwise the font shrinks if it can, and if not the item stays and overflows.
    if( max_items > 0 && col >= max_items)
 wrap = true;
    else if( col != 0 && item_x + x_offset > scr_width) {
 if( wrap_on && row_size_on && col >= min_items)
     wrap = true;
 else if( !last_time) {
     if( resize_font && ((WelvirioDDataValue)font_size).value > ((WelvirioDDataPoint)((WelvirioText)label).min_font_size_obj).xf_value) {
  ((WelvirioDDataValue)font_size).value -= 1.0;
  font_size.obChangeLocalVP( label);
  if( tmp_cube != null)
      WelvirioUtil.FreeCacheObject( tmp_cube, 2);
  return true;
     }
 }
    }

    // On a wrap the current item is not part of the finished row: the row ends at the previous
    // item and cur_x, and this item is processed again as the first item of the next row.
    if( wrap || group == last_visible) {
 /* Finish the row */
 if( wrap) {
     last_item = group - 1;
     row_width = cur_x + x_offset;
 }
 else {
     last_item = group;
     row_height = new_row_height;
     row_width = item_x + x_offset;
 }

 total_height += row_height;
 max_row_width = max_row_width > row_width ? max_row_width : row_width;

 // Every entry of the row, hidden ones between included, gets the row's width and height for the
 // anchoring step.
 for( index = first_item; index <= last_item; index++) {
     row_item = lgGetItemStruct( index);
     row_item.row_width = row_width;
     row_item.row_height = row_height;
 }

 if( wrap) {
     /* Move the item to the next row */
     row++;
     col = 0;
     // The next row starts below the taller of the row and the line width. The spacing is added
     // when that row opens.
     if( line_width < row_height)
  cur_y += row_height;
     else
  cur_y += line_width;
     wrap_again = true;
 }
    }
    else {
 // The item is accepted: the next item starts after this one's label, or after its line sample
 // when no labels are drawn.
 cur_x = item_x;
 row_height = new_row_height;
 col++;
    }

    /* Redo the layout if the font size went down since the first item */
    if( !last_time && resize_font) {
 if( group == 0)
     start_font_size = (int)((WelvirioDDataValue)font_size).value;
 else if( (int)((WelvirioDDataValue)font_size).value < start_font_size) {
     if( tmp_cube != null)
  WelvirioUtil.FreeCacheObject( tmp_cube, 2);
     return true;
 }
    }
 } while( wrap_again);
    }

    // The bottom margin matches the top y_offset.
    total_height += y_offset;
}
else {		/* items are placed along columns */
    cur_x = start_x;
    total_width = 0;
    max_col_height = 0;

    // Labels in a column start after the line sample and its gap. When no lines are drawn they
    // start at the column's left edge.
    int label_indent = lines_drawn ? line_length + label_x_offset : 0;
    // Per-row maximum heights across all columns. There can be at most num_items rows, so the
    // array is sized to that.
    int[] row_heights = new int[ num_items];

    for( group = 0; group < num_items; group++) {
 item_struct = lgGetItemStruct( -1);

 data_group = (WelvirioObject)((WelvirioDynArray)plot_array).array[group];

 item_struct.visible = ((WelvirioDDataPoint)((WelvirioLineAttr)((WelvirioPlot)data_group).line_obj).visibility_obj).xf_value != 0.0;

 if( !item_struct.visible)
    continue;

 has_items = true;

 bool wrap_again;
 do {
    wrap_again = false;

    if( row == 0) {
 /* First item of the column */
 first_item = group;
 col_width = 0;
 cur_y = start_y;
 item_y = cur_y + y_offset;
 // Opening a column resets cur_y and adds horizontal spacing: x_offset before plot index 0,
 // x_spacing before every other column.
 spacing = group == 0 ? x_offset : x_spacing;
 total_width += spacing;
 cur_x += spacing;
    }
    else
 item_y = cur_y + y_spacing;

    // The row index is kept so the shared row height can be looked up after every column is laid
    // out.
    item_struct.row = row;
    new_col_width = col_width;

    if( lines_drawn) {
 line_width = (int)((WelvirioDDataPoint)((WelvirioLineAttr)((WelvirioPlot)data_group).line_obj).line_width_obj).xf_value;
 line_width = line_width > min_line_width ? line_width : min_line_width;

 item_struct.line_position.x = cur_x;
 item_struct.line_position.y = item_y;

 new_col_width = new_col_width > line_length ? new_col_width : line_length;
 // Row height covers the widest line in this row index across all columns.
 row_heights[ row] = row_heights[ row] > line_width ? row_heights[ row] : line_width;
    }
    else
 line_width = -1;

    if( labels_drawn) {
 int label_x = cur_x + label_indent;

 item_struct.label_position.x = label_x;
 item_struct.label_position.y = item_y;

 if( col == 0 && resize_font) {
     /* Preclip labels of the first column against the legend width */
     max_label_width = scr_width - x_offset - label_x;
     max_label_width = max_label_width < 0 ? 0 : max_label_width;

     item_struct.label_width = label_width < max_label_width ? label_width : max_label_width;
 }
 else
     item_struct.label_width = label_width;

 // The first row's label height is limited to the legend height minus both y offsets, but never
 // below the line width: scr_height 100 and y_offset 5 give 90, so a label_height of 50 stays 50.
 if( row == 0) {
     /* Limit the height of the first label by the legend height */
     int max_height = scr_height - 2 * y_offset;
     max_height = max_height < 0 ? 0 : max_height;
     max_height = max_height > line_width ? max_height : line_width;

     item_struct.label_height = label_height < max_height ? label_height : max_height;
 }
 else
     item_struct.label_height = label_height > line_width ? label_height : line_width;

 item_struct.text_draw.Sval = GOGetLegendString( data_group);
 item_struct.text_draw.SXfval = null;

 saved_reset_bounds = reset_bounds;
 tmp_cube.CopyFrom( legend_bounds);

 /* Round label size to fit properly in the center */
 if( text_type != 1) {
     if( item_struct.label_width % 2 != 0)
 item_struct.label_width -= 1;
     if( item_struct.label_height % 2 != 0)
 item_struct.label_height -= 1;
 }

 WelvirioAxis.DrawText( msg, label, item_struct.text_draw, item_struct.label_width, item_struct.label_height, label_x, item_y, true, true);

 legend_bounds.CopyFrom( tmp_cube);
 reset_bounds = saved_reset_bounds;

 box_cube = item_struct.text_draw.bounds;
 text_width = (int)( box_cube.p2.x - box_cube.p1.x + 1.0);
 text_height = (int)( box_cube.p2.y - box_cube.p1.y + 1.0);

 // The next entry in the column starts below the taller of the text and the line sample.
 if( text_height > line_width)
     item_y += text_height;
 else
     item_y += line_width;

 // The column width is the widest line sample or indented label seen so far in the column.
 new_col_width = new_col_width > label_indent + text_width ? new_col_width : label_indent + text_width;

 /* Reduce the font size if the first row does not fit horizontally */
 if( !last_time && row == 0) {
     // If the first row would pass the legend's right edge while the font is above its minimum,
     // the font drops by one and the pass restarts.
     if( resize_font && cur_x + new_col_width + x_offset > scr_width &&
  ((WelvirioDDataValue)font_size).value > ((WelvirioDDataPoint)((WelvirioText)label).min_font_size_obj).xf_value) {
  ((WelvirioDDataValue)font_size).value -= 1.0;
  font_size.obChangeLocalVP( label);
  if( tmp_cube != null)
      WelvirioUtil.FreeCacheObject( tmp_cube, 2);
  return true;
     }
 }
    }

    /* Check if there is room for one more item in this column */
    wrap = false;

    // Mirrors the row case with rows and heights: the cap on items per column, or a column taller
    // than the legend, starts a new column if the row-size rules allow it. Otherwise the font is
    // shrunk, which needs text taller than the line.
    if( max_items > 0 && row >= max_items)
 wrap = true;
    else if( row != 0 && item_y + y_offset > scr_height) {
 if( wrap_on && row_size_on && row >= min_items)
     wrap = true;
 else if( !last_time) {
     if( resize_font && text_height > line_width &&
  ((WelvirioDDataValue)font_size).value > ((WelvirioDDataPoint)((WelvirioText)label).min_font_size_obj).xf_value) {
  ((WelvirioDDataValue)font_size).value -= 1.0;
  font_size.obChangeLocalVP( label);
  if( tmp_cube != null)
      WelvirioUtil.FreeCacheObject( tmp_cube, 2);
  return true;
     }
 }
    }

    // On a wrap the column ends at the previous item's bottom, and this item is processed again at
    // the top of the next column.
    if( wrap || group == last_visible) {
 /* Finish the column */
 if( wrap) {
     last_item = group - 1;
     col_height = cur_y + y_offset;
 }
 else {
     last_item = group;
     col_width = new_col_width;
     col_height = item_y + y_offset;
 }

 total_width += col_width;
 max_col_height = max_col_height > col_height ? max_col_height : col_height;

 for( index = first_item; index <= last_item; index++) {
     row_item = lgGetItemStruct( index);
     row_item.col_height = col_height;
 }

 if( wrap) {
     /* Move the item to the next column */
     col++;
     row = 0;
     // The next column starts right of this one. Its x spacing is added when it opens.
     cur_x += col_width;
     wrap_again = true;
 }
 else
     row_heights[ row] = row_heights[ row] > text_height ? row_heights[ row] : text_height;
    }
    else {
 row_heights[ row] = row_heights[ row] > text_height ? row_heights[ row] : text_height;
 cur_y = item_y;
 col_width = new_col_width;
 row++;
    }

    /* Redo the layout if the font size went down since the first item */
    if( !last_time && resize_font) {
 if( group == 0)
     start_font_size = (int)((WelvirioDDataValue)font_size).value;
 else if( (int)((WelvirioDDataValue)font_size).value < start_font_size) {
     if( tmp_cube != null)
  WelvirioUtil.FreeCacheObject( tmp_cube, 2);
     return true;
 }
    }
 } while( wrap_again);
    }

    total_width += x_offset;

    // Each visible entry takes the tallest height found for its row index, so entries in the same
    // row line up across columns.
    for( group = 0; group < num_items; group++) {
 item_struct = lgGetItemStruct( group);
 if( item_struct.visible)
    item_struct.row_height = row_heights[ item_struct.row];
    }
}

// The cached cube goes back to slot 2 before the anchoring step, matching the early-return paths.
if( tmp_cube != null)
    WelvirioUtil.FreeCacheObject( tmp_cube, 2);

/* Apply anchoring and compute the legend bounds */
for( group = 0; group < num_items; group++) {
    item_struct = lgGetItemStruct( group);

    if( !item_struct.visible)
 continue;

    // In rows each row has its own width and x_extra is its gap to the widest row, while all rows
    // share one block height. Columns work the other way round.
    if( horiz_layout) {
 row_width = item_struct.row_width;
 x_extra = max_row_width - row_width;
 col_height = total_height;
 y_extra = 0;
    }
    else {
 col_height = item_struct.col_height;
 y_extra = max_col_height - col_height;
 row_width = total_width;
 x_extra = 0;
    }

    switch( x_anchoring) {
    case 0:
 // Example: scr_x_min 10, scr_width 100, row_width 60, widest row 80. Centering gives 30. Row
 // anchoring 1 subtracts 10 to give 20, the left edge of the centered 80-wide block. Row anchoring
 // 2 adds 10 to give 40, aligning the row's right edge with the block's.
 begin_x = scr_x_min + ( scr_width - row_width)/2;
 if( row_x_anchoring == 2)
     begin_x += x_extra/2;
 else if( row_x_anchoring != 0)
     begin_x -= x_extra/2;
 break;
    case 2:
 // Right alignment: the inclusive edge needs the +1, so width 60 with scr_x_max 109 starts at 50.
 begin_x = scr_x_max - row_width + 1;
 if( row_x_anchoring == 0)
     begin_x -= x_extra/2;
 else if( row_x_anchoring != 2)
     begin_x -= x_extra;
 break;
    default:
 begin_x = scr_x_min;
 if( row_x_anchoring == 2)
     begin_x += x_extra;
 else if( row_x_anchoring == 0)
     begin_x += x_extra/2;
 break;
    }

    switch( y_anchoring) {
    case 0:
 // Vertical anchoring follows the same rules as the horizontal case, using column heights and
 // y_extra.
 begin_y = scr_y_min + ( scr_height - col_height)/2;
 if( row_y_anchoring == 2)
     begin_y += y_extra/2;
 else if( row_y_anchoring != 0)
     begin_y -= y_extra/2;
 break;
    case 2:
 begin_y = scr_y_max - col_height + 1;
 if( row_y_anchoring == 0)
     begin_y -= y_extra/2;
 else if( row_y_anchoring != 2)
     begin_y -= y_extra;
 break;
    default:
 begin_y = scr_y_min;
 if( row_y_anchoring == 2)
     begin_y += y_extra;
 else if( row_y_anchoring == 0)
     begin_y += y_extra/2;
 break;
    }

    // Positions were made at the top of each row. Adding half the row height moves them to the
    // row's vertical middle.
    begin_y += item_struct.row_height / 2;

    if( lines_drawn) {
 item_struct.line_position.x += begin_x;
 item_struct.line_position.y += begin_y;
 // half_width comes from the line width of the last item laid out, and the division is integer: 3
 // gives 1.0.
 double half_width = line_width / 2;

 // The first shown element replaces the bounds rather than extending them. Its z comes from
 // point1.
 if( reset_bounds) {
     reset_bounds = false;
     item_struct.line_position.z = point1.z;
     legend_bounds.p1.x = item_struct.line_position.x - half_width;
     legend_bounds.p1.y = item_struct.line_position.y - half_width;
     legend_bounds.p1.z = item_struct.line_position.z - half_width;
     legend_bounds.p2.x = item_struct.line_position.x + half_width;
     legend_bounds.p2.y = item_struct.line_position.y + half_width;
     legend_bounds.p2.z = item_struct.line_position.z + half_width;
 }
 else {
     if( legend_bounds.p1.x > item_struct.line_position.x - half_width)
 legend_bounds.p1.x = item_struct.line_position.x - half_width;
     if( legend_bounds.p2.x < item_struct.line_position.x + half_width)
 legend_bounds.p2.x = item_struct.line_position.x + half_width;
     if( legend_bounds.p1.y > item_struct.line_position.y - half_width)
 legend_bounds.p1.y = item_struct.line_position.y - half_width;
     if( legend_bounds.p2.y < item_struct.line_position.y + half_width)
 legend_bounds.p2.y = item_struct.line_position.y + half_width;
 }
    }

    if( labels_drawn) {
 item_struct.label_position.x += begin_x;
 item_struct.label_position.y += begin_y;

 // The measured text box is moved to screen coordinates in place and merged into the legend
 // bounds.
 box_cube = item_struct.text_draw.bounds;
 box_cube.p1.x += begin_x;
 box_cube.p2.x += begin_x;
 box_cube.p1.y += begin_y;
 box_cube.p2.y += begin_y;

 if( reset_bounds) {
     reset_bounds = false;
     legend_bounds.CopyFrom( box_cube);
 }
 else {
     if( box_cube.p1.x < legend_bounds.p1.x)
 legend_bounds.p1.x = box_cube.p1.x;
     if( box_cube.p1.y < legend_bounds.p1.y)
 legend_bounds.p1.y = box_cube.p1.y;
     if( box_cube.p1.z < legend_bounds.p1.z)
 legend_bounds.p1.z = box_cube.p1.z;
     if( box_cube.p2.x > legend_bounds.p2.x)
 legend_bounds.p2.x = box_cube.p2.x;
     if( box_cube.p2.y > legend_bounds.p2.y)
 legend_bounds.p2.y = box_cube.p2.y;
     if( box_cube.p2.z > legend_bounds.p2.z)
 legend_bounds.p2.z = box_cube.p2.z;
 }
    }
}

/* Pad the bounding box by the legend offsets */
legend_bounds.p1.x -= x_offset;
legend_bounds.p2.x += x_offset;
legend_bounds.p1.y -= y_offset;
legend_bounds.p2.y += y_offset;

// False means the layout finished without a font change.
return false;
}

/* Return the plot's label, or its name if it has no label. */
private string GOGetLegendString( WelvirioObject data_group) {

// Prefers the plot's label value, then the plot's name, and falls back to the literal when both
// are null or empty.
string label = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioPlot)data_group).label).data_obj).xf_value;

if( label != null && label.Length != 0)
    return label;

label = data_group.name;

if( label != null && label.Length != 0)
    return label;

return "Unnamed";
}

[System.Diagnostics.DebuggerHidden]
internal void GXlgDrawIcons( WelvirioMessage msg) {

 // Draws from the positions stored by the last GXlgSetupIcons pass. Line samples use the plot at
 // the same index, which depends on item_array matching plot_array one to one.
 WelvirioObject screen = null, array = null;
 WelvirioObject data_group;
 WelvirioLegendItemData item_struct;
 int i, num_items;
 int line_length = 0, min_line_width = 0;
 bool check_array = false;

 num_items = ((WelvirioDynArray)item_array).size;
 if( num_items == 0)
return;

 if( lines_drawn) {
screen = ((WelvirioViewport)viewport).screen;
array = ((WelvirioChartArea)((WelvirioChart)parent_graph).chart_area).plot_array;
line_length = (int)((WelvirioDDataPoint)((WelvirioLegend)this).line_length).xf_value;
min_line_width = (int)((WelvirioDDataPoint)((WelvirioLegend)this).min_line_width).xf_value;

check_array = true;
 }

 for( i = 0; i < num_items; i++) {
item_struct = lgGetItemStruct( i);

if( item_struct.visible == false)
    continue;

if( lines_drawn) {
    // If the plot array shrank since setup, the mismatch is reported once per draw and line
    // samples without a plot are skipped. Labels are still drawn.
    if( i >= ((WelvirioDynArray)array).size) {
 if( check_array == true) {
     WelvirioGlobal.ErrorHandler( "Legend: Number of plots mismatch, reset the graph.", 2, null);
     check_array = false;
 }
    }
    else {
 data_group = (WelvirioObject)((WelvirioDynArray)array).array[i];

 // Each line sample is a horizontal segment line_length long that starts at its stored position
 // and uses the plot's own line attributes.
 WelvirioXDraw.DrawLineWithAttrs( screen,
 msg, (float)item_struct.line_position.x, (float)item_struct.line_position.y,
 (float)( item_struct.line_position.x + line_length), (float)item_struct.line_position.y,
 ((WelvirioPlot)data_group).line_obj, min_line_width, 0);
    }
}

// The same label object and text_draw used for measuring draw the text, with the last argument
// false where setup passed true.
if( labels_drawn)
    WelvirioAxis.DrawText( msg, label_obj, item_struct.text_draw, item_struct.label_width, item_struct.label_height,
        (double)item_struct.label_position.x, (double)item_struct.label_position.y, true, false);
 }
}

/// <summary>
/// -1 appends a fresh cache object (slot 17, the slot lgFreeItemArray releases to) and returns it.
/// Any other value returns the existing entry with no range check.
/// </summary>
private WelvirioLegendItemData lgGetItemStruct( int item_index) {

WelvirioObject array = item_array;

if( item_index != -1)
    return (WelvirioLegendItemData)((WelvirioDynArray)array).array[item_index];

/* Add a new entry */
WelvirioLegendItemData new_item = (WelvirioLegendItemData)WelvirioUtil.GetCacheObject( 17);
((WelvirioContainer)array).Add( new_item, 0, 0, null, null);

return new_item;
}

[System.Diagnostics.DebuggerHidden]
internal void lgFreeItemArray( bool destroy_array) {

WelvirioObject obj = item_array;
if( obj == null)
    return;

WelvirioLegendItemData value;
int i;
int size = ((WelvirioDynArray)obj).size;

for( i = 0; i < size; i++) {
    value = (WelvirioLegendItemData)((WelvirioDynArray)obj).array[i];
    if( value != null)
 WelvirioUtil.FreeCacheObject( value, 17);
}

if( destroy_array) {
    item_array = null;
}
else {
    ((WelvirioBasicContainer)obj).Flush( 0);
}
}

/// <summary>
/// Maps attribute codes to fields. An unknown code reports an error and returns null.
/// </summary>
public object GetSpecAttribute( int attr_type) {

switch( attr_type) {
case 29: return point1_obj;
case 30: return point2_obj;
case 44: return anchoring_obj;
case 372: return layout_type;
case 373: return x_offset;
case 374: return y_offset;
case 378: return x_spacing;
case 379: return y_spacing;
case 375: return line_length;
case 376: return label_x_offset;
case 377: return label_y_offset;
case 397: return label_width;
case 398: return label_height;
case 380: return row_anchoring_obj;
case 381: return min_row_size;
case 382: return max_row_size;
case 383: return auto_layout;
case 384: return min_line_width;
case 300: return label_obj;
case 293: return background_obj;
default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
    break;
}

return null;
}

/// <summary>
/// For each code: if the current value has obj_type 3, the new value is applied to it through
/// WelvirioAttribute.SetAttr. Otherwise the field is replaced by attr, and the result tells whether
/// the new field is non-null. An unknown code reports an error and returns false.
/// </summary>
public bool SetSpecAttribute( int attr_type, object attr) {

switch( attr_type) {
case 29:
    if( point1_obj != null && point1_obj.obj_type == 3)
	return WelvirioAttribute.SetAttr( point1_obj, attr);
    return ( point1_obj = (WelvirioObject)attr) != null;
case 30:
    if( point2_obj != null && point2_obj.obj_type == 3)
	return WelvirioAttribute.SetAttr( point2_obj, attr);
    return ( point2_obj = (WelvirioObject)attr) != null;
case 44:
    if( anchoring_obj != null && anchoring_obj.obj_type == 3)
	return WelvirioAttribute.SetAttr( anchoring_obj, attr);
    return ( anchoring_obj = (WelvirioObject)attr) != null;
case 372:
    if( layout_type != null && layout_type.obj_type == 3)
	return WelvirioAttribute.SetAttr( layout_type, attr);
    return ( layout_type = (WelvirioObject)attr) != null;
case 373:
    if( x_offset != null && x_offset.obj_type == 3)
	return WelvirioAttribute.SetAttr( x_offset, attr);
    return ( x_offset = (WelvirioObject)attr) != null;
case 374:
    if( y_offset != null && y_offset.obj_type == 3)
	return WelvirioAttribute.SetAttr( y_offset, attr);
    return ( y_offset = (WelvirioObject)attr) != null;
case 378:
    if( x_spacing != null && x_spacing.obj_type == 3)
	return WelvirioAttribute.SetAttr( x_spacing, attr);
    return ( x_spacing = (WelvirioObject)attr) != null;
case 379:
    if( y_spacing != null && y_spacing.obj_type == 3)
	return WelvirioAttribute.SetAttr( y_spacing, attr);
    return ( y_spacing = (WelvirioObject)attr) != null;
case 375:
    if( line_length != null && line_length.obj_type == 3)
	return WelvirioAttribute.SetAttr( line_length, attr);
    return ( line_length = (WelvirioObject)attr) != null;
case 376:
    if( label_x_offset != null && label_x_offset.obj_type == 3)
	return WelvirioAttribute.SetAttr( label_x_offset, attr);
    return ( label_x_offset = (WelvirioObject)attr) != null;
case 377:
    if( label_y_offset != null && label_y_offset.obj_type == 3)
	return WelvirioAttribute.SetAttr( label_y_offset, attr);
    return ( label_y_offset = (WelvirioObject)attr) != null;
case 397:
    if( label_width != null && label_width.obj_type == 3)
	return WelvirioAttribute.SetAttr( label_width, attr);
    return ( label_width = (WelvirioObject)attr) != null;
case 398:
    if( label_height != null && label_height.obj_type == 3)
	return WelvirioAttribute.SetAttr( label_height, attr);
    return ( label_height = (WelvirioObject)attr) != null;
case 380:
    if( row_anchoring_obj != null && row_anchoring_obj.obj_type == 3)
	return WelvirioAttribute.SetAttr( row_anchoring_obj, attr);
    return ( row_anchoring_obj = (WelvirioObject)attr) != null;
case 381:
    if( min_row_size != null && min_row_size.obj_type == 3)
	return WelvirioAttribute.SetAttr( min_row_size, attr);
    return ( min_row_size = (WelvirioObject)attr) != null;
case 382:
    if( max_row_size != null && max_row_size.obj_type == 3)
	return WelvirioAttribute.SetAttr( max_row_size, attr);
    return ( max_row_size = (WelvirioObject)attr) != null;
case 383:
    if( auto_layout != null && auto_layout.obj_type == 3)
	return WelvirioAttribute.SetAttr( auto_layout, attr);
    return ( auto_layout = (WelvirioObject)attr) != null;
case 384:
    if( min_line_width != null && min_line_width.obj_type == 3)
	return WelvirioAttribute.SetAttr( min_line_width, attr);
    return ( min_line_width = (WelvirioObject)attr) != null;
case 300:
    if( label_obj != null && label_obj.obj_type == 3)
	return WelvirioAttribute.SetAttr( label_obj, attr);
    return ( label_obj = (WelvirioObject)attr) != null;
case 293:
    if( background_obj != null && background_obj.obj_type == 3)
	return WelvirioAttribute.SetAttr( background_obj, attr);
    return ( background_obj = (WelvirioObject)attr) != null;
default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null);
    return false;
}
}

/// <summary>
/// Routes each message type to its handler. Types with no case return 0 and do nothing.
/// </summary>
public int SendMessage( WelvirioMessage msg) {

switch( msg.msg_type) {
case 5:
    return lgHISetup( msg);
case 6:
    return lgDISetup( msg);
case 19:
    return lgChange( msg);
case 36:
    return lgReadWrite( msg);
case 7:
    return lgReset( msg);
case 29:
case 30:
case 31:
case 32:
case 33:
case 34:
case 35:
case 41:
    return lgTraverse( msg);
case 22:
case 23:
    return lgIsSelected( msg);
case 24:
case 25:
case 26:
    return lgTraverseCP( msg);
case 16:
    return obAddToDrawList( msg);
case 17:
    return obDeleteFromDrawList( msg);
case 38:
case 39:
    return lgDraw( msg);
default:
    return 0;
}
}
}
}
