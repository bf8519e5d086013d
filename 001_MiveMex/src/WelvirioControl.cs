namespace MiveMex
{
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// <p>The WelvirioControl class is derived from the platform-specific Control
/// class. Inheriting from the specific non-abstract Control class has a number
/// of advantages for design time support. Inheriting from the Control class
/// instead of an interface such as IComponent enables the use of attributes to
/// identify the control to higher level tool vendors.</p>
/// <p>Because the WelvirioControl class is derived from the
/// platform-specific Control class, it can't be derived from the
/// platform-independent WelvirioGenericControl class as well, since C# doesn't
/// support multiple inheritance.</p>
/// <p>Please note that you do not need to initialize a WelvirioControl object in
/// order to get WELVIRIO functionality for that Control. WelvirioControl objects are
/// created and initialized by Visual Studio GUI designer, just like any other
/// Control or Widget.</p>
/// </summary>

[ToolboxBitmap(typeof(MiveMex.WelvirioControl), "WelvirioControl.ico")]
public class WelvirioControl: Control, WelvirioInputListener, WelvirioSelectListener,
  WelvirioTraceListener, WelvirioReadyListener, WelvirioHListener, WelvirioVListener,
  WelvirioHierarchyListener
{

private const long serialVersionUID = 0;

private WelvirioBeanComponent welvirio_comp;



                                 /** Construct a new WelvirioControl.
                                  * <p>Please note that you do not need to
                                  * initialize a WelvirioControl object in order to get
                                  * WELVIRIO functionality for that Control.
                                  */
public WelvirioControl() {
    // The component has to exist before BeanInit runs, because BeanInit writes into it. The 5 by 5
    // minimum size stops the control from being laid out at zero size.
    welvirio_comp = new WelvirioBeanComponent();
    BeanInit();
    MinimumSize = new Size(5,5);
}

[System.Diagnostics.DebuggerHidden]
internal void BeanInit() {
        // The back reference is set before InitListeners, in case listener setup needs the owning
        // control.
        welvirio_comp.bean = this;
        welvirio_comp.InitListeners();
	// SetEnabledDefaults is called from BeanInit, so calling BeanInit again also resets any event
	// switches the host has changed.
	SetEnabledDefaults();
}


protected override void OnClientSizeChanged( EventArgs event_cs ) {
  base.OnClientSizeChanged( event_cs );
  // Passing true makes the component apply the new bounds to the viewport on every client size
  // change.
  resize_viewport( true );
}

/** @WELVIRIOResource XmglDrawingFile
 * The Drawing property specifies the original name of the WELVIRIO object filename resource.
 */
[Category("WELVIRIO"),
 Description
(@"Filename of the WELVIRIO drawing to be displayed")]
public String DrawingFile {
  get { return GetDrawingFile();}
  set { SetDrawingFile( value );}
}

/** @WELVIRIOResource XmglDrawingURL
 * The DrawingURL property specifies the URL of the WELVIRIO drawing to be displayed.
 */
[Category("WELVIRIO"),
 Description
(@"URL of the WELVIRIO drawing to be displayed")]
public String DrawingURL {
  get { return GetDrawingURL();}
  set { SetDrawingURL( value );}
}

/** @WELVIRIOResource XmglDrawingObject
 * The DrawingObject property specifies the object ID of the WELVIRIO drawing to be displayed.
 */
[Category("WELVIRIO"),
 Description
(@"Object ID of a WELVIRIO drawing to be displayed")]
public WelvirioObject DrawingObject {
  get { return GetDrawingObject();}
  set { SetDrawingObject(value);}
}

protected override void Dispose ( bool disposing )
{
  if (disposing) {
    // The drawing is destroyed only on explicit disposal. When called from a finalizer, the
    // managed component is left alone.
    welvirio_comp.destroy_drawing();
  }
  base.Dispose(disposing);
}

[Category("WELVIRIO Events"),
 Description
(@"Occurs when input is received by a drawing displayed in the control")]
public    event WelvirioInputEventHandler WelvirioInput;
[Category("WELVIRIO Events"),
 Description
(@"Occurs when objects in the control's drawing are selected with the mouse click")]
public    event WelvirioSelectEventHandler WelvirioSelect;
[Category("WELVIRIO Events"),
 Description
(@"Is invoked for every event occurring in the WELVIRIO viewports displayed in the control.")]
public    event WelvirioTraceEventHandler WelvirioTrace;
[Category("WELVIRIO Events"),
 Description
(@"Is invoked for every event occurring in the WELVIRIO viewports displayed in the control; invoked after input processing.")]
public    event WelvirioTrace2EventHandler WelvirioTrace2;
[Category("WELVIRIO Events"),
 Description
(@"Is generated when subwindows and subdrawings displayed in the WelvirioControl load their templates")]
public    event WelvirioHierarchyEventHandler WelvirioHierarchy;
[Category("WELVIRIO Events"),
 Description
(@"Occurs after the control's drawing was loaded but before the hierarchy setup")]
public    event WelvirioHEventHandler WelvirioH;
[Category("WELVIRIO Events"),
 Description
(@"Occurs after after the control's drawing hierarchy has been setup, but before the drawing is painted for the first time")]
public    event WelvirioVEventHandler WelvirioV;
[Category("WELVIRIO Events"),
 Description
(@"Occurs when the control has finished loading and initializing the drawing")]
public    event WelvirioReadyEventHandler WelvirioReady;

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioInput(WelvirioInputEventArgs e) {
  // Each On method raises its event only when a handler is attached, so an event with no
  // subscribers is a no-op.
  if( WelvirioInput != null )
    WelvirioInput( this, e);
}

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioSelect(WelvirioSelectEventArgs e) {
  if( WelvirioSelect != null )
    WelvirioSelect( this, e);
}

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioTrace(WelvirioTraceEventArgs e) {
  if( WelvirioTrace != null )
    WelvirioTrace( this, e);
}

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioTrace2(WelvirioTraceEventArgs e) {
  if( WelvirioTrace2 != null )
    WelvirioTrace2( this, e);
}

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioHierarchy(WelvirioHierarchyEventArgs e) {
  if( WelvirioHierarchy != null )
    WelvirioHierarchy( this, e);
}

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioH(WelvirioEventArgs e) {
  if( WelvirioH != null )
    WelvirioH( this, e);
}

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioV(WelvirioEventArgs e) {
  if( WelvirioV != null )
    WelvirioV( this, e);
}

[System.Diagnostics.DebuggerHidden]
internal virtual void OnWelvirioReady(WelvirioEventArgs e) {
  if( WelvirioReady != null )
    WelvirioReady( this, e);
}


[Category("WELVIRIO"),
 Description
(@"Enables or disables WelvirioSelect events")]
public bool SelectEnabled { get;set;}

[Category("WELVIRIO"),
 Description
(@"Enables or disables WelvirioTrace events")]
public bool TraceEnabled { get;set;}

[Category("WELVIRIO"),
 Description
(@"Enables or disables WelvirioTrace2 events")]
public bool Trace2Enabled { get;set;}

[Category("WELVIRIO"),
 Description
(@"Enables or disables WelvirioHierarchy events")]
public bool HierarchyEnabled { get;set;}

/// <summary>
/// Select and hierarchy events start enabled. Trace and trace2 start disabled, because they would
/// fire on every viewport event.
/// </summary>
private void SetEnabledDefaults() {
    SelectEnabled = true;
    HierarchyEnabled = true;
    TraceEnabled = false;
    Trace2Enabled = false;
}

protected override void OnParentChanged( EventArgs e )  {
	base.OnParentChanged( e );
	// Attaching to a parent registers the component's notifications, and detaching removes them.
	// Re-parenting therefore runs RemoveNotify and AddNotify in turn.
	if ( Parent != null ) {
		welvirio_comp.AddNotify();
	} else {
		welvirio_comp.RemoveNotify();
	}
}

// The control's preferred size is its current size.
public override Size GetPreferredSize(Size proposedSize)
{
   // The proposed size is ignored, so auto-size layouts never grow or shrink the control.
   return Size;
}

/** Start the animation of the WELVIRIO displayed in the control.
  */
public virtual void Start() {
	welvirio_comp.Start();
}

/** Stop the animation of the WELVIRIO in the control.
  */
public virtual void Stop() {
	welvirio_comp.Stop();
}

/** Destroy the WELVIRIO drawing in the control, releasing all memory
  * occupied by the drawing.
 */
public virtual void Destroy() {
	welvirio_comp.Destroy();
}

/** Force the new control dimensions to be applied to the viewport.
  */
public virtual void resize_viewport( bool call_set_bounds) {
	welvirio_comp.resize_viewport( call_set_bounds);
}

/** Load the drawing from the specified URL.
 * @param drawing_url URL of the WELVIRIO drawing file to load.
 */
public virtual void SetDrawingURL( String drawing_url) {
	welvirio_comp.SetDrawingURL( drawing_url);
}

/** Load the WELVIRIO display and transformation files (*.g and *.glt).
 * @param drawing_file Drawing file name. *.glt extension is assumed if
 * it is not specified in the drawing_file name.
 */
public virtual void SetDrawingFile( String drawing_file) {
	welvirio_comp.SetDrawingFile(drawing_file);
}

/** Set the encoding of new WELVIRIO objects to be loaded.
  * @param encoding Character encoding. Defaults to ISO8859-1, the "standard"
  * encoding.
 */
public virtual void SetEncoding( System.Text.Encoding encoding) {
	welvirio_comp.SetEncoding( encoding);
}

/** Get the current encoding setting.
  */
public virtual System.Text.Encoding GetEncoding() {
	return welvirio_comp.GetEncoding();
}

/** Get the URL of the WELVIRIO drawing file being viewed, or null if the current
  * drawing was set via SetDrawingFile().
  */
public virtual String GetDrawingURL() {
	return welvirio_comp.GetDrawingURL();
}

/** Get the name of the WELVIRIO drawing file being viewed, or null if the current
  * drawing was set via SetDrawingURL().
  */
public virtual String GetDrawingFile() {
	return welvirio_comp.GetDrawingFile();
}

/** @WELVIRIOResource h_resource_0
 * The HResource0 property specifies the horizontal or general purpose resource for the object pointed to by hierarchy_pointer_0, which is copied to that object on start-up and whenever the object's geometry changes. The XmglHResource0 resource is provided for convenience, and can be modified at run-time (e.g. by calling welvirioSetSResource() on the widget_id viewport).
 */
public virtual String GetHResource0() {
	return welvirio_comp.HResource0;
}
public virtual void SetHResource0( String value) {
	welvirio_comp.HResource0 = value;
	// Every H and V setter both stores the value and passes it to SetResource with true. The
	// stored copy is what the getter returns, whatever the drawing holds.
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource h_resource_1
 * The HResource1 property is similar to the HResource0 resource.
 */
public virtual String GetHResource1() {
	return welvirio_comp.HResource1;
}
public virtual void SetHResource1( String value) {
	welvirio_comp.HResource1 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource h_resource_2
 * The HResource2 property is similar to the HResource0 resource.
 */
public virtual String GetHResource2() {
	return welvirio_comp.HResource2;
}
public virtual void SetHResource2( String value) {
	welvirio_comp.HResource2 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource h_resource_3
 * The HResource3 property is similar to the HResource0 resource.
 */
public virtual String GetHResource3() {
	return welvirio_comp.HResource3;
}
public virtual void SetHResource3( String value) {
	welvirio_comp.HResource3 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource h_resource_4
 * The HResource4 property is similar to the HResource0 resource.
 */
public virtual String GetHResource4() {
	return welvirio_comp.HResource4;
}
public virtual void SetHResource4( String value) {
	welvirio_comp.HResource4 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource v_resource_0
 * The VResource0 property specifies the vertical or general purpose resource for the object pointed to by hierarchy_pointer_0, which is copied to that object on start-up and whenever the object's geometry changes.
 */
public virtual String GetVResource0() {
	return welvirio_comp.VResource0;
}
public virtual void SetVResource0( String value) {
	welvirio_comp.VResource0 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource v_resource_1
 * The VResource1 property is similar to the VResource0 resource.
 */
public virtual String GetVResource1() {
	return welvirio_comp.VResource1;
}
public virtual void SetVResource1( String value) {
	welvirio_comp.VResource1 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource v_resource_2
 * The VResource2 property is similar to the VResource0 resource.
 */
public virtual String GetVResource2() {
	return welvirio_comp.VResource2;
}
public virtual void SetVResource2( String value) {
	welvirio_comp.VResource2 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource v_resource_3
 * The VResource3 property is similar to the VResource0 resource.
 */
public virtual String GetVResource3() {
	return welvirio_comp.VResource3;
}
public virtual void SetVResource3( String value) {
	welvirio_comp.VResource3 = value;
	welvirio_comp.SetResource( value, true);
}

/** @WELVIRIOResource v_resource_4
 * The VResource4 property is similar to the VResource0 resource.
 */
public virtual String GetVResource4() {
	return welvirio_comp.VResource4;
}
public virtual void SetVResource4( String value) {
	welvirio_comp.VResource4 = value;
	welvirio_comp.SetResource( value, true);
}

/** Returns true if the drawing has been drawn in the control.
  * WelvirioReady event is invoked after the drawing has been drawn in the control
  * and the IsReady() method starts returning true.
  */
public virtual bool IsReady() {
	return welvirio_comp.IsReady();
}

/** Return the paint integer resource of the viewport. The paint counter
  * is initially set to 0, and is incremented by 1 every time the viewport
  * is re-drawn completely. The paint counter does not get incremented
  * when objects are re-drawn individually in response to changes.
  *
  * @return (int) P_PAINT resource of the viewport.
  */
public virtual int GetPaintCount() {
	return welvirio_comp.GetPaintCount();
}

/** Returns the double value of the specified resource in the top object of
 * the viewport.
 * Equivalent to GetDResource(widget_id, widget_id, resource_name)
 * @param resource_name Name of the resource.
 * @return Double value if the resource is defined and has double
 * format; otherwise returns 0.
 */
public virtual double GetDResource( String resource_name) {
	return welvirio_comp.GetDResource( resource_name);
}

/** Returns the string value of the specified resource in the top object of
 * the viewport.
 * Equivalent to GetSResource(widget_id, widget_id, resource_name)
 * @param resource_name Name of the resource.
 * @return String value (object or null) if the resource is defined and has
 * string format; otherwise returns null.
 */
public virtual String GetSResource( String resource_name) {
	return welvirio_comp.GetSResource( resource_name);
}

/** Returns the point value of the specified resource in the top object of
 * the viewport.
 * Equivalent to GetGResource(widget_id, widget_id, resource_name)
 * @param resource_name Name of the resource.
 * @return a new WelvirioPoint object with x,y,z set to the point value if
 * the resource is defined and is a point; otherwise returns null.
 */
public virtual WelvirioPoint GetGResource( String resource_name) {
	return welvirio_comp.GetGResource( resource_name);
}

/** Returns the X value of the point resource in the top object of
 * the viewport.
 * Equivalent to GetXResource(widget_id, widget_id, resource_name)
 * @param resource_name Name of the resource.
 * @return X component of the radius vector if the resource value is defined
 * and is a point; otherwise returns 0.
 */
public virtual double GetXResource( String resource_name) {
	return welvirio_comp.GetXResource( resource_name);
}

/** Returns the Y value of the point resource in the top object of
 * the viewport.
 * Equivalent to GetYResource(widget_id, widget_id, resource_name)
 * @param resource_name Name of the resource.
 * @return Y component of the radius vector if the resource value is defined
 * and is a point; otherwise returns 0.
 */
public virtual double GetYResource( String resource_name) {
	return welvirio_comp.GetYResource( resource_name);
}

/** Returns the Z value of the point resource in the top object of
 * the viewport.
 * Equivalent to GetZResource(widget_id, widget_id, resource_name)
 * @param resource_name Name of the resource.
 * @return Z component of the radius vector if the resource value is defined
 * and is a point; otherwise returns 0.
 */
public virtual double GetZResource( String resource_name) {
	return welvirio_comp.GetZResource( resource_name);
}

/** Sets the double value of the named resource in the top object of the viewport.
 * Equivalent to SetDResource(widget_id, widget_id, resource_name, value)
 * @param resource_name Name of the resource to set.
 * @param value New double resource value.
 * @return true if successful, false on error.
 */
public virtual bool SetDResource( String resource_name, double value) {
	return welvirio_comp.SetDResource( resource_name, value);
}

/** Sets the double value of the named resource in the top object of the viewport.
 * Equivalent to SetDResource(widget_id, widget_id, resource_name, value)
 * @param resource_name Name of the resource to set.
 * @param value New double resource value.
 * @param if_changed If true, the resource is set only if the new value
 * is different from the old one, and the new value is passed in the
 * SetCallback callback; if false, the value is set unconditionally and
 * the new value is not passed in the callback.
 * @return true if successful, false on error.
 */
public virtual bool SetDResource( String resource_name, double value, bool if_changed) {
	return welvirio_comp.SetDResource( resource_name, value,if_changed);
}

/** Sets the string value of the named resource in the top object of the viewport.
 * Equivalent to SetSResource(widget_id, widget_id, resource_name, value)
 * @param resource_name Name of the resource to set.
 * @param value New string resource value.
 * @return true if successful, false on error.
 */
public virtual bool SetSResource( String resource_name, String value) {
	return welvirio_comp.SetSResource( resource_name, value);
}

/** Sets the string value of the named resource in the top object of the viewport.
 * Equivalent to SetSResource(widget_id, widget_id, resource_name, value)
 * @param resource_name Name of the resource to set.
 * @param value New string resource value.
 * @if_changed If true, the resource is set only if the new value
 * is different from the old one, and the new value is passed in the
 * SetCallback callback; if false, the value is set unconditionally and
 * the new value is not passed in the callback.
 * @return true if successful, false on error.
 */
public virtual bool SetSResource( String resource_name, String value, bool if_changed) {
	return welvirio_comp.SetSResource( resource_name, value,if_changed);
}

/** Sets the point value of the named resource in the top object of the viewport.
 * Equivalent to SetGResource(widget_id, widget_id, resource_name, value1, value2, value3). If any of the three point values are the same as the old value,
 * the SetCallback is not executed.
 * @param resource_name Name of the resource to set.
 * @param value1 X value of the new resource.
 * @param value2 Y value of the new resource.
 * @param value3 Z value of the new resource.
 * @return true if successful, false on error.
 */
public virtual bool SetGResource( String resource_name, double value1, double value2, double value3) {
	return welvirio_comp.SetGResource( resource_name, value1,value2,value3);
}

/** Sets the point value of the named resource in the top object of the viewport.
 * Equivalent to SetGResource(widget_id, widget_id, resource_name, value1, value2, value3)
 * @param resource_name Name of the resource to set.
 * @param value1 X value of the new resource.
 * @param value2 Y value of the new resource.
 * @param value3 Z value of the new resource.
 * @param if_changed If true, the resource is set only if any component of
 * the new value is different from the same component of the old one,
 * and the new value is passed in the
 * SetCallback; if false, the value is set unconditionally and
 * the new value is not passed in the callback.
 * @return true if successful, false on error.
 */
public virtual bool SetGResource( String resource_name, double value1, double value2, double value3, bool if_changed) {
	return welvirio_comp.SetGResource( resource_name, value1,value2,value3, if_changed);
}

/** Return true if specified resource has a CHAR_PTR, COLOR_PTR, PIXMAP_PTR,
 * IMAGE_PTR, NUMERIC_PTR, POINT_PTR, STRING_PTR or VALUE_PTR format.
  */
public virtual bool HasResourceObject( String resource_name) {
	return welvirio_comp.HasResourceObject( resource_name);
}

/** Gets a value assigned to a tag.
  * Return the double value of the tag if found,
  * return 0.      if the specified tag is not found or has 0 assigned.
  * @param tag_name Tag name. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  */
public virtual double GetDTag( String tag_name ) {
	return welvirio_comp.GetDTag( tag_name);
}

/** Gets a value assigned to a tag.
  * Return String value if the tag has a String value assigned;
  * return null if the tag has a double value assigned.
  * @param tag_name Tag name. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  */
public virtual String GetSTag( String tag_name ) {
	return welvirio_comp.GetSTag( tag_name);
}

/** Sets a double value of the tag.
  * @param tag_name Tag name. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  * @param value A new double value to set
  * @return true if SetDTag( tag, value, true) would set a new value for the tag
  * and currently assigned value of this viewport's tag is different from the
  * specified value, and false otherwise.
  */
public virtual bool SetDTag( String tag_name, double value, bool if_changed) {
	return welvirio_comp.SetDTag( tag_name, value, if_changed);
}

/** Sets a String value of the tag.
  * @param tag_name Tag name. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  * @param value A new String value to set
  * @return true if SetSTag( tag, value, true) would set a new value for the tag
  * and currently assigned value of this viewport's tag is different from the
  * specified value, and false otherwise.
  */
public virtual bool SetSTag( String tag_name, String value, bool if_changed ) {
	return welvirio_comp.SetSTag( tag_name, value, if_changed);
}

/** Sets a point (WelvirioPoint) value of the tag.
 * Equivalent to welvirioSetGResourceStruct().
  * @param tag_name Tag name. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  * @param value A new WelvirioPoint value to set
  * @return true if SetGTag( tag, value, true) would set a new value for the tag
  * and currently assigned value of this viewport's tag is different from the
  * specified value, and false otherwise.
  */
public virtual bool SetGTag( String tag_name, WelvirioPoint gvalue, bool if_changed ) {
	return welvirio_comp.SetGTag( tag_name, gvalue, if_changed);
}

/** Check if the tag source is specified.
  * @param tag_source Tag source. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  * @return True if the tag source specified in tag_source is defined.
  */
public virtual bool HasTagSource( String tag_source ) {
	return welvirio_comp.HasTagSource( tag_source);
}

/** Check if a tag with the given name is defined.
  * @param tag_name Tag name. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  * @return True if the tag with the specified name is defined.
  */
public virtual bool HasTagName( String tag_name ) {
	return welvirio_comp.HasTagName( tag_name);
}

/** Check if a tag source has a specified tag object.
  * @param tag_source Tag source. Top object value transformation tags must begin
  *    with '.'; caller may specify a leading '.' or omit it. Child object
  *    value transformation tags must specify the full pathname to the the String
  *    child object and must end with '.'; the caller may specify a trailing
  *    '.' or omit it.
  * @return True if the specified top object tag source has an 'index tag' object.
  * Same as HasTagSource.
  */
public virtual bool HasTagObject( String tag_source ) {
	return welvirio_comp.HasTagObject( tag_source);
}

/** Update the drawing after applying tag values.
*/
public virtual void UpdateWelvirio() {
	welvirio_comp.UpdateWelvirio();
}

/** Restore the viewport to the original start-up state.
*/
public virtual void Reset() {
	welvirio_comp.Reset();
}

/** Ring the bell.
*/
public virtual void Bell() {
	welvirio_comp.Bell();
}

/** Print the main viewport.
Please note that _Print() procedure is only available for Java, C#, and VB.Net.
* @param portrait If true, use portrait orientation; landscape otherwise.
* @param stretch If true, stretch to fill the page.
* @return true on successful completion.
*/
public bool Print( String filename, double x, double y, double width, double height, bool portrait, bool stretch ) {
	// This prints the main viewport. The overload that takes an object prints that object's top
	// viewport instead.
	return welvirio_comp.Print( filename, x, y, width, height,    portrait,    stretch );
}

/** Appends a "_\<index\>" suffix to the specified name, to create a unique
  * name with an index.
  */
public virtual String CreateIndexedName( String template_name, int res_index) {
 return welvirio_comp.CreateIndexedName( template_name, res_index);
}

/** Returns true if this copy of WELVIRIO is there to support a demo only, and
 * not for the general use.
 * @return true if at least one demo is not yet expired, false if
 * all demos have expired.
 */
public virtual bool IsDemo() {
	return welvirio_comp.IsDemo();
}

/** Get the object ID of the top object of the viewport.
 * @return Object reference, or null if the function fails.
 */
public virtual WelvirioObject GetDrawingObject() {
	return welvirio_comp.GetDrawingObject();
}

/** Get the object ID of the root viewport of a drawing or a window.
 * @return Object reference, or null if the function fails.
 */
public virtual WelvirioObject GetViewport() {
	return welvirio_comp.GetViewport();
}

/** Set the object ID of the top object of the viewport from the
 * specified object ID.
 * @param drawing_object Object ID of the top object of the viewport.
 * @return True on success, false on error.
 */
public virtual bool SetDrawingObject( WelvirioObject drawing_object ) {
	return welvirio_comp.SetDrawingObject( drawing_object);
}

/** Set the object ID of the root viewport from the
 * specified object ID.
 * @param viewport Object ID of the root viewport.
 * @return True on success, false on error.
 */
public virtual bool SetViewport( WelvirioObject viewport ) {
	return welvirio_comp.SetViewport( viewport);
}

/** Load a new subobject from the specified file.
* Similar to LoadObject, but does not wait for the geometry calculation
 * or runs the initial set up procedures for script, ESL, callbacks, etc.
 * As a result, LoadWidget() function is much faster, since it does not
 * perform a re-drawing of the loaded object and does not call the geometry
 * management and hierarchy procedures. Instead, they are deferred to the
 * first draw. LoadObject should be used if the newly loaded object has to be
 * modified immediately before it is displayed, such as resized by setting its
 * appropriate resources. Otherwise, if the newly loaded object will be modified
 * by an expression and then automatically redrawn, use LoadWidget.
 * @param filename Name of the object file to load.
 * @return Returns the object ID of the top object of the newly loaded object,
 * or 0 on error.
 */
public virtual WelvirioObject LoadWidget( String filename, WelvirioMediumType medium_type ) {
	return welvirio_comp.LoadWidget( filename, medium_type);
}
[Obsolete]
public WelvirioObject LoadWidgetExt( String filename, WelvirioMediumType medium_type ) {return welvirio_comp.LoadWidget( filename,medium_type);}

/** Load a new subobject from the specified file.
* Similar to LoadObject, but does not wait for the geometry calculation
 * or runs the initial set up procedures for script, ESL, callbacks, etc.
 * As a result, LoadWidget() function is much faster, since it does not
 * perform a re-drawing of the loaded object and does not call the geometry
 * management and hierarchy procedures. Instead, they are deferred to the
 * first draw. LoadObject should be used if the newly loaded object has to be
 * modified immediately before it is displayed, such as resized by setting its
 * appropriate resources. Otherwise, if the newly loaded object will be modified
 * by an expression and then automatically redrawn, use LoadWidget.
 * @param filename Name of the object file to load.
 * @return Returns the object ID of the top object of the newly loaded object,
 * or 0 on error.
 */
public virtual WelvirioObject LoadWidget( String filename, WelvirioMediumType medium_type, System.Text.Encoding encoding  ) {
	return welvirio_comp.LoadWidget( filename, medium_type, encoding);
}
[Obsolete]
public WelvirioObject LoadWidgetExt( String filename, WelvirioMediumType medium_type, System.Text.Encoding encoding ) {return welvirio_comp.LoadWidget( filename, medium_type,encoding);}

/** Load a new subobject from the specified object.
* Similar to LoadObject, but does not wait for the geometry calculation
 * or runs the initial set up procedures for script, ESL, callbacks, etc.
 * As a result, LoadWidget() function is much faster, since it does not
 * perform a re-drawing of the loaded object and does not call the geometry
 * management and hierarchy procedures. Instead, they are deferred to the
 * first draw. LoadObject should be used if the newly loaded object has to be
 * modified immediately before it is displayed, such as resized by setting its
 * appropriate resources. Otherwise, if the newly loaded object will be modified
 * by an expression and then automatically redrawn, use LoadWidget.
 * @param welvirio_object Object to load the widget from.
 * @return Returns the object ID of the top object of the newly loaded object,
 * or 0 on error.
 */
public virtual WelvirioObject LoadWidget( WelvirioObject welvirio_object) {
	return welvirio_comp.LoadWidget( welvirio_object);
}

/** Load a widget hierarchy completely. Must be called only once
  * for top-level widgets; LoadWidget() normally calls this function
  * to do the initialization. If LoadWidget() is not used, this function
  * should be called after each top level drawing is loaded, and if the
  * LoadWidget() function is used, it calls this function to do the initialization.
  */
public virtual void InitialDraw( WelvirioObject welvirio_object) {
	welvirio_comp.InitialDraw( welvirio_object);
}

/** Sets up the widget interconnections. Executes hierarchy callbacks; loads
  * subwindows and subdrawings if 'auto' or 'delayed' hierarchy is specified.
  */
public virtual void SetupHierarchy( WelvirioObject welvirio_object) {
	welvirio_comp.SetupHierarchy( welvirio_object);
}

/** Reset the specified widget tree to the post-loading state.
  */
public virtual void ResetHierarchy( WelvirioObject welvirio_object) {
	welvirio_comp.ResetHierarchy( welvirio_object);
}

/** Load a new subobject from the specified file.
 * @param filename Name of the object file to load.
 * @return Returns the object ID of the top object of the newly loaded object,
 * or 0 on error.
 */
public virtual WelvirioObject LoadObject( String filename, WelvirioMediumType medium_type ) {
	return welvirio_comp.LoadObject( filename, medium_type);
}
[Obsolete]
public WelvirioObject LoadObjectExt( String filename, WelvirioMediumType medium_type ) {return welvirio_comp.LoadObject( filename,medium_type);}

/** Load a new subobject from the specified file.
 * @param filename Name of the object file to load.
 * @return Returns the object ID of the top object of the newly loaded object,
 * or 0 on error.
 */
public virtual WelvirioObject LoadObject( String filename, WelvirioMediumType medium_type, System.Text.Encoding encoding  ) {
	return welvirio_comp.LoadObject( filename, medium_type, encoding);
}
[Obsolete]
public WelvirioObject LoadObjectExt( String filename, WelvirioMediumType medium_type, System.Text.Encoding encoding ) {return welvirio_comp.LoadObject( filename, medium_type,encoding);}

/** Get the Object ID of the element of the given container with the given index.
*
 * @param container Object ID of the Poly, GROUP and POLYPOINT
 * container objects. Please note that strings as encoded in WELVIRIO drawings as type GROUP.
 * @param index Index of the element, such as string, object or point index
 * in a container object.
 * @return An item object or 0 on error.
 */
public virtual Object GetElement( WelvirioObject container, int index) {
	return welvirio_comp.GetElement( container,index);
}
[Obsolete]
public Object GetElementExt( WelvirioObject container, int index) {return welvirio_comp.GetElement( container,index);}

/** Get the number of elements in the specified container.
*
 * @param container Object ID of the Poly, GROUP, POLYPOINT and STRING group
 * container objects.
 * @return Number of the elements in the container.
 */
public virtual int GetSize( WelvirioObject container) {
	return welvirio_comp.GetSize( container);
}

/** Get the double value of the specified resource.
 * @return Double resource value if the resource is defined and has double
 * format, or 0 otherwise.
 */
public virtual double GetDResource( WelvirioObject welvirio_object, String resource_name) {
	return welvirio_comp.GetDResource( welvirio_object,resource_name);
}
[Obsolete]
public double GetDResourceExt( WelvirioObject welvirio_object, String resource_name) {return welvirio_comp.GetDResource( welvirio_object,resource_name);}

/** Get the string value of the specified resource.
 * @return String resource value (object or null) if the resource is defined
 * and has string format; otherwise return null.
 */
public virtual String GetSResource( WelvirioObject welvirio_object, String resource_name) {
	return welvirio_comp.GetSResource( welvirio_object,resource_name);
}
[Obsolete]
public String GetSResourceExt( WelvirioObject welvirio_object, String resource_name) {return welvirio_comp.GetSResource( welvirio_object,resource_name);}

/** Get the point value of the specified resource.
 * @return A new WelvirioPoint object with x,y,z set to the points value of the resource
 * if the resource is defined and is a point, or null otherwise.
 */
public virtual WelvirioPoint GetGResource( WelvirioObject welvirio_object, String resource_name) {
	return welvirio_comp.GetGResource( welvirio_object,resource_name);
}
[Obsolete]
public WelvirioPoint GetGResourceExt( WelvirioObject welvirio_object, String resource_name) {return welvirio_comp.GetGResource( welvirio_object,resource_name);}

/** Get the X value of the point resource.
 * @return X component of the point value if the resource is
 * defined and is a point; otherwise return 0
 */
public virtual double GetXResource( WelvirioObject welvirio_object, String resource_name) {
	return welvirio_comp.GetXResource( welvirio_object,resource_name);
}
[Obsolete]
public double GetXResourceExt( WelvirioObject welvirio_object, String resource_name) {return welvirio_comp.GetXResource( welvirio_object,resource_name);}

/** Get the Y value of the point resource.
 * @return Y component of the point value if the resource is
 * defined and is a point; otherwise return 0
 */
public virtual double GetYResource( WelvirioObject welvirio_object, String resource_name) {
	return welvirio_comp.GetYResource( welvirio_object,resource_name);
}
[Obsolete]
public double GetYResourceExt( WelvirioObject welvirio_object, String resource_name) {return welvirio_comp.GetYResource( welvirio_object,resource_name);}

/** Get the Z value of the point resource.
 * @return Z component of the point value if the resource is
 * defined and is a point; otherwise return 0
 */
public virtual double GetZResource( WelvirioObject welvirio_object, String resource_name) {
	return welvirio_comp.GetZResource( welvirio_object,resource_name);
}
[Obsolete]
public double GetZResourceExt( WelvirioObject welvirio_object, String resource_name) {return welvirio_comp.GetZResource( welvirio_object,resource_name);}

/** Set the double value of the specified resource.
 * @return true if successful, false otherwise.
 */
public virtual bool SetDResource( WelvirioObject welvirio_object, String resource_name, double value) {
	return welvirio_comp.SetDResource( welvirio_object,resource_name,value);
}
[Obsolete]
public bool SetDResourceExt( WelvirioObject welvirio_object, String resource_name, double value) { return welvirio_comp.SetDResource( welvirio_object,resource_name,value);}

/** Set the string value of the specified resource.
 * @return true if successful, false otherwise.
 */
public virtual bool SetSResource( WelvirioObject welvirio_object, String resource_name, String value) {
	return welvirio_comp.SetSResource( welvirio_object,resource_name,value);
}
[Obsolete]
public bool SetSResourceExt( WelvirioObject welvirio_object, String resource_name, String value) { return welvirio_comp.SetSResource( welvirio_object,resource_name,value);}

/** Set the point value of the specified resource.
 * @return true if successful, false otherwise.
 */
public virtual bool SetGResource( WelvirioObject welvirio_object, String resource_name, double value1, double value2, double value3) {
	return welvirio_comp.SetGResource( welvirio_object,resource_name,value1,value2,value3);
}
[Obsolete]
public bool SetGResourceExt( WelvirioObject welvirio_object, String resource_name, double value1, double value2, double value3) { return welvirio_comp.SetGResource( welvirio_object,resource_name,value1,value2,value3);}

/** Update the specified object by re-evaluating all exp: and cust: expressions,
  * widgets, and configurations under it, as well as its ancestors. This call
  * may become useful when multiple changes are made to instance resources at
  * once, but viewports are not automatically redrawn, and the changes need to
  * be applied. In other words, use this call if APP_UPDATE_OPTION is
  * P_APP_UPDATE_MANUAL and expressions have to be applied without waiting until
  * the next event processing loop.
 */
public virtual void UpdateWelvirio(WelvirioObject welvirio_object ) {
	welvirio_comp.UpdateWelvirio(welvirio_object);
}

/** Print the top viewport of a widget tree.
** Please note that Print() procedure is only available for Java, C#, and VB.Net.
 * @return true on successful completion.
 */
public bool Print( WelvirioObject welvirio_object, String filename, double x, double y,
	double width, double height, bool portrait, bool stretch ) {
	return welvirio_comp.Print( welvirio_object,filename,  x,  y, width, height, portrait, stretch ); }
public bool PrintExt( WelvirioObject welvirio_object, String filename, double x, double y,
	double width, double height, bool portrait, bool stretch ) {return Print(welvirio_object,  filename,  x,  y, width, height, portrait, stretch );}

/** Set a generic object resource from the specified value object.
 * Returns true if a resource can be set, or false if the passed
 * in object does not contain a valid value or the resource cannot be set.
 */
public virtual bool SetResourceFromObject( WelvirioObject welvirio_object, String resource_name, WelvirioObject ovalue) {
	return welvirio_comp.SetResourceFromObject( welvirio_object,resource_name,ovalue);
}
[Obsolete]
public bool SetResourceFromObjectExt( WelvirioObject welvirio_object, String resource_name, WelvirioObject ovalue) {return welvirio_comp.SetResourceFromObject( welvirio_object,resource_name,ovalue);}

/** Format a double value into a String and set a string resource to the
new
 * value.
 * Equivalent to welvirioSetSResource( widget_id, widget_id, resource_name, format, value);
 */
public virtual bool SetSResourceFromD( WelvirioObject welvirio_object, String resource_name, String format, double value) {
	return welvirio_comp.SetSResourceFromD( welvirio_object,resource_name, format, value);
}
[Obsolete]
public bool SetSResourceFromDExt( WelvirioObject welvirio_object, String resource_name, String format, double value) {return welvirio_comp.SetSResourceFromD( welvirio_object,resource_name,format, value);}

/** Return true if specified resource has char_ptr, color_ptr, pixmap_ptr,
image_ptr, numeric_ptr, or point_ptr format.
 */
public virtual bool HasResourceObject( WelvirioObject welvirio_object, String resource_name) {
	return welvirio_comp.HasResourceObject( welvirio_object, resource_name);
}

/** Convenience function for setting absolute viewport zoom on a viewport that
  * has GL_PLANE_REGION and GL_WIDTH_HEIGHT_TO_FIT set to GL_FIT_BOTH (Stretch).
  * @param type WORLD_TO_VIEWPORT_RATIO or PIXELS_PER_UNIT_X
 */
public virtual bool SetZoom( String resource_name, char type, double value ) {
	return welvirio_comp.SetZoom( resource_name,type,value);
}

/** Get the Demo corporate flag.
 * @return True if the Corporate Demo flag is turned on.
 */
public virtual bool IsDemoExt() {
	 return welvirio_comp.IsDemoExt();
}

/** Get the Demo corporate flag.
 * @return True if the Corporate Demo flag is turned on.
 */
public virtual bool IsDemoInt() {
	return welvirio_comp.IsDemoInt();
}

/** Input update option, used after input is processed.
 * @return False if the function fails.
 */
public virtual bool SetAutoUpdateOnInput(bool update) {
	return welvirio_comp.SetAutoUpdateOnInput( update);
}

/** Input update option, used after input is processed.
 * @return False if the function fails.
 */
public virtual bool SetInputUpdate(bool update) {
	return welvirio_comp.SetInputUpdate( update);
}

/** Add a listener of the specified ListenerType to the specified
viewport.
 * @param listener_type WelvirioTcallbackType enumeration.
 * @return Listener removal object or null if the function fails.
 */
public virtual Object AddListener( WelvirioCallbackType listener_type, Object listener ) {
	return welvirio_comp.AddListener( listener_type, listener);
}

/** Input callback invoked by WELVIRIO for all input objects in the hierarchy
 * of the viewport on which the listener was added, except the ones skipped
 * because of the callback skip option. Only one input callback per input type
 * (such as mouse, keyboard, or command input) may exist at a time.
 * @param vp Viewport on which the callback is invoked.
 * @param message_obj Message object that contains the input data.
 */
public virtual void InputCallback( WelvirioObject vp, WelvirioObject message_obj) {}

/** Select callback invoked by the viewport when the selection was made.
 * Viewport must not be scaled or rotated; input point transformation
 * inside tagged objects with modifiers is not taken into account.
 * @param vp Viewport on which the callback is invoked.
 * @param name_array Array of tags corresponding to the selected objects.
 * @param button Selection mouse button ID.
 */
public virtual void SelectCallback( WelvirioObject vp, Object[] name_array, int button) {}

/** Trace callback invoked by Viewport in response to events.
 * This event is prior to any user input interpretation.
 * @param top_viewport Top viewport of the current viewport sub-tree.
 * @param trace_info Trace information including globally and locally
 * transformed event.
 */
public virtual void TraceCallback( WelvirioObject top_viewport, WelvirioTraceData trace_info) {}

/** Trace2 callback invoked by Viewport in response to events. Triggered
 * right after input is processed.
 * @param top_viewport Top viewport of the current viewport sub-tree.
 * @param trace_info Trace information including globally and locally
 * transformed event.
 */
public virtual void Trace2Callback( WelvirioObject top_viewport, WelvirioTraceData trace_info) {}

/** Hierarchy callback.
 * @param top_viewport Viewport during the execution of which the
 * callback condition is met.
 * @param hierarchy_info Hierarchy information including the object on
 * which the callback is specified.
 */
public virtual void HierarchyCallback( WelvirioObject top_viewport,
	WelvirioHierarchyData hierarchy_info) {}

/** Ready callback without parameters.
 */
public virtual void ReadyCallback() {}

/** Ready callback.
 * @param viewport Viewport that is ready.
 */
public virtual void ReadyCallback( WelvirioObject viewport) {}

/** H callback.
 * @param viewport Viewport where the callback originated.
 */
public virtual void HCallback( WelvirioObject viewport) {}

/** V callback.
 * @param viewport Viewport where the callback originated.
 */
public virtual void VCallback( WelvirioObject viewport) {}

/** Update callback.
 * @param viewport Viewport where the callback originated.
 */
public virtual void UpdateCallback( WelvirioObject viewport) {}

/** HRef callback.
 * @param href Resource name configured as href to respond to.
 * @param button Mouse button that triggered the callback action.
 */
public virtual void HRefCallback( String href, int button) {}
}

    /// <summary>
    /// The select callback delivers the tag array of the selection and the current selection button
    /// to the listener stored on the target viewport.
    /// </summary>
    internal class WelvirioMainSelectCallback: WelvirioCallback {
    public void Callback( WelvirioObject viewport, Object data, int id ) {
        WelvirioObject    vp;
        WelvirioObject    name;
        WelvirioSelectListener listener;

        vp = ((WelvirioViewport)viewport).select_callback_vp;
        // The select listener is looked up on the viewport stored in select_callback_vp, not on
        // the viewport that raised the event. If either is missing, an error is reported and
        // nothing is delivered.
        if( vp == null || (listener = ((WelvirioViewport)vp).select_callback) == null ) {
            WelvirioGlobal.ErrorHandler( "Invalid select callback.", 0, null );
            return;
        }
        name = (WelvirioObject)data;
        // When no name data is given, null is passed instead of an empty array. The button comes
        // from global state, so it reflects the most recent selection.
        listener.SelectCallback( vp,
                                    ( name != null ) ? ((WelvirioDynArray)name).array : null,
                                    WelvirioGlobal.SelectionButton );
    }
}

internal class WelvirioMainInputCallback: WelvirioCallback {
    public void Callback( WelvirioObject viewport, Object data, int id ) {
        WelvirioObject    vp;
        WelvirioObject    message_obj;
        WelvirioInputListener listener;

        vp = ((WelvirioViewport)viewport).input_callback_vp;
        // The input listener is found through input_callback_vp, which may differ from the
        // viewport that received the input.
        if( vp == null || (listener = ((WelvirioViewport)vp).input_callback) == null ) {
            WelvirioGlobal.ErrorHandler( "Invalid input callback.", 0, null );
            return;
        }
        message_obj = (WelvirioObject)data;

        /* Convert coordinates to origin_vp and origin_widget.
        */
        WelvirioIHUtil.SetFullOrigin( message_obj, viewport, vp );

        // The origin must be set on the message before the listener runs, so that the listener
        // sees coordinates for the listener's viewport.
        listener.InputCallback( vp, message_obj );
    }
}

internal class WelvirioMainTraceCallback: WelvirioCallback {
    private static WelvirioTraceData TraceData;

    public void Callback( WelvirioObject viewport, Object data, int id ) {
        WelvirioObject    vp;
        WelvirioTraceListener listener = null;
        WelvirioTraceData trace_data;

        // An id of 1 selects the first trace listener. Any other id, not only 2, selects the
        // trace2 fields, although the error text says "2" only when id is 2.
        if( id == 1 ) {
        vp = ((WelvirioViewport)viewport).trace_callback_vp;
        if( vp != null )
            listener = ((WelvirioViewport)vp).trace_callback;
        } else {
        vp = ((WelvirioViewport)viewport).trace2_callback_vp;
        if( vp != null )
            listener = ((WelvirioViewport)vp).trace2_callback;
        }

        // The listener is only assigned when vp is non-null, so one check covers both a missing
        // viewport and a missing listener. Either case reports an error and delivers nothing.
        if( vp == null || listener == null ) {
            WelvirioGlobal.ErrorHandler(
                    "Invalid trace" + ((id==2)?"2 ":" ") + "callback.", 0, null );
            return;
        }

        // Re-use the same object unless in re-entrant use.
        if( TraceData == null ) TraceData = new WelvirioTraceData();
        // A single shared WelvirioTraceData is reused across calls to avoid allocating one per event.
        // If a listener raises another trace event before returning, the shared object is still
        // marked busy, so a fresh one is made instead. Without this the nested call would
        // overwrite the data the outer listener is still reading.
        if( TraceData.busy ) trace_data = new WelvirioTraceData();
        else {
          trace_data = TraceData;
          trace_data.busy = true;
        }

        trace_data.viewport = viewport;
        // The screen of the viewport must be a WelvirioScreen, otherwise this cast throws.
        trace_data.widget = ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget;
        trace_data.welvirio_event = (WelvirioEvent)data;
        // The value is true only for id 2, so an id other than 1 or 2 reaches the trace2 listener
        // with trace2 set to false.
        trace_data.trace2 = ((id == 2) ? true : false);

        // Both trace kinds go through TraceCallback. The id picks which viewport and listener
        // fields are read above, and trace2 carries that choice to the listener.
        listener.TraceCallback( vp, trace_data );

        // Clearing busy is what lets the next call reuse the shared object. If the listener
        // throws, this line is skipped and busy stays set, so every later call allocates a new
        // object instead of sharing.
        trace_data.busy = false;
    }
}


/// <summary>
/// The condition is passed in the id argument and reaches the listener as a
/// WelvirioHierarchyCallbackType, together with the referenced object and its instance.
/// </summary>
internal class WelvirioMainHierarchyCallback: WelvirioCallback {

    private static WelvirioHierarchyData HierarchyData;

    public void Callback( WelvirioObject viewport, Object data, int condition ) {
        WelvirioHierarchyData     hierarchy_data;
        WelvirioObject            vp;
        WelvirioObject            welvirio_object, widget;
        WelvirioHierarchyListener listener = null;

        vp = ((WelvirioViewport)viewport).h_callback_vp;
        if( vp != null )
            listener = ((WelvirioViewport)vp).h_callback;
        if( vp == null || listener == null ) {
            WelvirioGlobal.ErrorHandler("Invalid hierarchy CB callback.", 0, null );
            return;
        }

        welvirio_object = (WelvirioObject)data;
        // The data must be a WelvirioReference, otherwise this cast throws. Its instance object is
        // passed as the subobject.
        widget = ((WelvirioReference)welvirio_object).instance_obj;

        // Re-use the same object unless in re-entrant use.
        if( HierarchyData == null ) HierarchyData = new WelvirioHierarchyData();
        // This uses the same reuse rule as the trace data. The shared object is handed out only
        // when no callback is still using it, and a nested call gets its own copy.
        if( HierarchyData.busy ) hierarchy_data = new WelvirioHierarchyData();
        else {
          hierarchy_data = HierarchyData;
          hierarchy_data.busy = true;
        }

        // The raw int condition is cast to the enum without any check. A value with no matching
        // member still passes through.
        hierarchy_data.condition = (WelvirioHierarchyCallbackType)condition;
        hierarchy_data.welvirio_object = welvirio_object;
        hierarchy_data.subobject = widget;
        listener.HierarchyCallback( vp, hierarchy_data );

        // Releasing the shared object after the listener returns is what allows reuse. An
        // exception from the listener leaves it marked busy, and later calls then allocate.
        hierarchy_data.busy = false;
    }
}
}
