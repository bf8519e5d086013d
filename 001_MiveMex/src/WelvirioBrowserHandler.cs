/*
 * Drives a browser widget that lists the resources, tags or alarms of the selected drawing object
 * and lets the user navigate them through a Path text, a Filter text and a Menu list. EntryPoint
 * receives the framework calls. On TYPE_CALL it builds a message object, stores it as the
 * viewport's hdata and fills it with the browser's parts and bookkeeping values. Every static
 * helper reaches this shared state through that hdata. Child messages and list widget events both
 * end in SetBrowserPath, UpdateBrowserMenu and UpdateSendMessage, which rebuild the list and
 * notify the parent. TYPE_CALL must run first, because most other paths return early while hdata
 * is null.
 */
using WelvirioTextHandler = MiveMex.WelvirioNTextHandler;
using System;
using System.Windows.Forms;

namespace MiveMex
{
internal class WelvirioBrowserHandler : WelvirioHandler
{
/// <summary>
/// Browser viewport this instance serves. It is set on TYPE_CALL and cleared on HANDLER_REMOVE,
/// after which MESSAGE calls return at once. The instance methods, including the list callbacks,
/// read it instead of taking a parameter.
/// </summary>
private WelvirioObject viewport;
/// <summary>
/// ListBox behind the Menu object while the list callbacks are attached, otherwise null.
/// BrowserCallback reads the current string and index from it, and DetachListCallbacks uses it to
/// unsubscribe.
/// </summary>
private object list;

/* Handler call types */
private const int TYPE_CALL = 1;
private const int HANDLER_FINI = 2;
private const int HANDLER_INIT = 3;
private const int HANDLER_REMOVE = 4;
private const int MESSAGE = 5;
private const int MESSAGE_FROM_CHILD = 6;

/* Input event IDs */
private const int FOCUS_IN = 2;
private const int FOCUS_OUT = 3;

/* Browser types */
private const int TOGGLE_ED_TYPE = 1;
/// <summary>
/// GetBrowserType maps the TypeObject strings "Resource", "Tag" and "Alarm" to these values.
/// </summary>
private const int RESOURCE = 2;
private const int TAG = 4;
private const int ALARM = 5;

/* Object types */
private const int DATA_VALUE = 2;
private const int DATA_POINT = 3;
private const int LIST = 10;
private const int VIEWPORT = 13;
private const int LABEL = 15;
private const int S_DATA_VALUE = 1;

/* Resource data types */
private const int STRING_DATA = 1;
private const int WELVIRIO_OBJECT = 4;

/* Tag types */
private const int WELVIRIO_TAG_ANY = 0;
private const int WELVIRIO_TAG = 1;
private const int WELVIRIO_EXPORT_TAG = 2;
private const int WELVIRIO_EXPORT_DYN_TAG = 4;

/* List fields */
private const int LS_RESOURCE_NAME = 2;
/// <summary>
/// Tag name and tag source are alternative sort and filter fields. UpdateBrowserMenu picks between
/// them from the SortBySource and FilterBySource toggles.
/// </summary>
private const int LS_TAG_NAME = 6;
private const int LS_TAG_SOURCE = 7;
private const int LS_ALARM_NAME = 8;

/// <summary>
/// Widget type of a Menu screen that is shown as a list. The list callbacks, the highlight rules
/// and SetBrowserMenu all depend on this check.
/// </summary>
private const int MW_LIST = 25;
private const int SEVERE_ERROR = 2;
private const int WELVIRIO_RUN_VIEW = 1;
/// <summary>
/// Kind of cache object that UpdateBrowserMenu borrows to receive the path suffix from
/// GetResourceObject. It is handed back with FreeCacheObject under the same kind.
/// </summary>
private const int CACHE_OBJECT_REF = 7;
private const int TYPE_POINTER = 1;
private const int LIST_ITEM_SELECTED = 1;

/// <summary>
/// Returns a new handler with no viewport, list or hdata. The copy becomes usable only after its
/// own TYPE_CALL.
/// </summary>
public WelvirioHandler Clone()
{
 return new WelvirioBrowserHandler();
}

/// <summary>
/// Dispatches framework calls by call_event.type. TYPE_CALL sets the browser up, HANDLER_FINI
/// reapplies a changed tag type, HANDLER_REMOVE drops state, MESSAGE handles focus and input
/// events, and MESSAGE_FROM_CHILD reacts to actions of the Path, Filter, Menu and option widgets.
/// Call types not listed do nothing.
/// </summary>
public void EntryPoint( WelvirioCallEvent call_event )
{
  WelvirioObject message_obj, menu, path, hdata;
  WelvirioObject last_type, path_display, filter, tag, alarm;
  WelvirioObject last_path, last_filter;
  int type;
  string string_cs, text_string, origin_str, format_str, path_string;
  double dvalue;

  switch( call_event.type )
  {
  case TYPE_CALL :
    viewport = call_event.welvirio_object;

    // Every later step casts this object to WelvirioViewport and reads its hdata, so any other
    // object type is rejected here.
    if( viewport.object_type != VIEWPORT )
    {
	WelvirioGlobal.ErrorHandler( "Invalid viewport of the handler.", 0, null );
	return;
    }

    menu = WelvirioResUtil.obGetTypedResource( viewport, "Menu", VIEWPORT, 0, true, true );
    path = WelvirioResUtil.obGetTypedResource( viewport, "Path", VIEWPORT, 0, true, true );

    // Without a Menu nothing is built and hdata stays null, so the other call types return early
    // for this browser.
    if( menu != null )
    {
	if( path == null )
	    return;

	// Seeds LastPathValue with the current Path text so that a LosingFocus message carrying the
	// same text can be ignored.
	last_path = new WelvirioSDataValue( WelvirioTextHandler.GetTextString( path ) );
	last_path.name = "LastPathValue";

	filter = WelvirioResUtil.obGetTypedResource( viewport, "Filter", VIEWPORT, 0, false, true );
	if( filter != null )
	{
	    last_filter = new WelvirioSDataValue( WelvirioTextHandler.GetTextString( filter ) );
	    last_filter.name = "LastFilterValue";
	}
	else
	    last_filter = null;

	// PathDisplay holds the base directory for relative selections. When the viewport has none, an
	// empty one is created so SetBrowserPathDisplay and UpdateBrowserMenu can find it once it is
	// added to the message object.
	path_display = WelvirioResUtil.obGetTypedResource( viewport, "PathDisplay", DATA_VALUE, S_DATA_VALUE, false, true );
	if( path_display == null )
	{
	    path_display = new WelvirioSDataValue( (string)null );
	    path_display.name = "PathDisplay";
	}

	type = GetBrowserType( viewport );
	if( type == TAG )
	{
	    // The initial tag type is kept in LastTagType so HANDLER_FINI can detect a later change of
	    // TagTypeObject.
	    int tag_type = GetTagBrowserType( viewport );

	    last_type = new WelvirioDDataValue( (double)tag_type );
	    last_type.name = "LastTagType";

	    SetTagBrowserType( viewport, tag_type );
	}
	else
	    last_type = null;

	// The message object becomes hdata, the state shared by all helpers. It must be attached
	// before the SetBrowserPath, SetBrowserFilter and UpdateBrowserMenu calls below. Without it
	// they skip recording the Last values or return early.
	message_obj = WelvirioIHUtil.CreateMessage( viewport );
	((WelvirioViewport)viewport).hdata = message_obj;

	string format_val;
     switch( type )
     {
	default: format_val = "Browser"; break;
	case TAG: format_val = "TagBrowser"; break;
	case ALARM: format_val = "AlarmBrowser"; break;
     }

	// Format and Origin identify this browser in the messages it sends, and Format is chosen per
	// browser type.
	WelvirioResUtil.obSetTypedResourceGen( message_obj, "Format", STRING_DATA, format_val, false, false );
	WelvirioResUtil.obSetTypedResourceGen( message_obj, "Origin", STRING_DATA, viewport.name, false, false );

	// Adding the parts to the message object makes them reachable by name through hdata. That is
	// how the helpers later look up Menu, Path, Filter, LastPathValue, LastFilterValue,
	// PathDisplay and LastTagType.
	if( menu != null )
	    ((WelvirioContainer)message_obj).Add( menu, 0, 0, null, null );
	if( path != null )
	    ((WelvirioContainer)message_obj).Add( path, 0, 0, null, null );
	if( filter != null )
	    ((WelvirioContainer)message_obj).Add( filter, 0, 0, null, null );
	if( last_filter != null )
	    ((WelvirioContainer)message_obj).Add( last_filter, 0, 0, null, null );
	if( last_path != null )
	    ((WelvirioContainer)message_obj).Add( last_path, 0, 0, null, null );
	if( path_display != null )
	    ((WelvirioContainer)message_obj).Add( path_display, 0, 0, null, null );
	if( last_type != null )
	    ((WelvirioContainer)message_obj).Add( last_type, 0, 0, null, null );
	// TAG and ALARM browsers get a hard link whose reference BrowserCallback, SetBrowserTag and
	// SetBrowserAlarm point at the chosen object, so an application can read the selection
	// directly.
	switch( type )
	{
	  case TAG :
	    tag = WelvirioResourceReference.obCreateHardLink( null, "SelectedTagObject", "SelectedTagObjectRef" );
	    ((WelvirioContainer)message_obj).Add( tag, 0, 0, null, null );
	    break;
	case ALARM :
	    alarm = WelvirioResourceReference.obCreateHardLink( null, "SelectedAlarmObject", "SelectedAlarmObjectRef" );
	    ((WelvirioContainer)message_obj).Add( alarm, 0, 0, null, null );
	    break;
	}
	// The initial path is "/" for a resource browser and empty for tag and alarm browsers. It must
	// be set before UpdateBrowserMenu, which reads PathDisplay for resource browsers.
	switch( type )
	{
	case RESOURCE :
	    SetBrowserPath( viewport, "/", viewport, true );
	    break;
	case TAG :
	case ALARM :
	    SetBrowserPath( viewport, "", viewport, true );
	    break;
	}
	SetBrowserFilter( viewport, "*", viewport );
	UpdateBrowserMenu( viewport, viewport );

	// Clears any list selection and the selected-object reference; this acts only for TAG and
	// ALARM browsers.
	ResetBrowserSelection( viewport, message_obj );

	// Callbacks from an earlier TYPE_CALL are dropped first, so repeated setup never subscribes
	// the handlers twice. Only a list-type menu gets the selection and double-click callbacks, and
	// both feed BrowserCallback.
	DetachListCallbacks();
	if( ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type == MW_LIST )
	{
	    /* Set list callbacks */
	    list = WelvirioAWT.GetMotifListWidget( menu );

	    ((ListBox)list).SelectedIndexChanged += new EventHandler( SelectionChangedCS );
	    ((ListBox)list).MouseDoubleClick += new MouseEventHandler( MouseDoubleClickCS );
	}
    }
    break;

  // Compares the current TagTypeObject with LastTagType. If they differ, for example 1 stored and
  // "ExportTags" (2) now, the new type is stored and the toggles are reconfigured. Path, filter,
  // menu and selection are then reset so the list shows tags of the new type. Other browser types
  // do nothing here.
  case HANDLER_FINI :
    hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
    if( hdata == null )
	return;

    type = GetBrowserType( viewport );

    if( type == TAG )
    {
	int tag_type = GetTagBrowserType( viewport );

	last_type = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata,
		"LastTagType", WELVIRIO_OBJECT, false, false, false );

	if( last_type == null )
	    return;

	if( ((WelvirioDDataValue)last_type).value != tag_type )
	{
	    ((WelvirioDDataValue)last_type).value = tag_type;

	    SetTagBrowserType( viewport, tag_type );

	    SetBrowserPath( viewport, "", viewport, true );
	    SetBrowserFilter( viewport, "*", viewport );
	    UpdateBrowserMenu( viewport, viewport );

	    ResetBrowserSelection( viewport, hdata );
	}
    }
    break;

  // Only clears the handler's setup_flag.
  case HANDLER_INIT :
    ((WelvirioViewport)viewport).handler.setup_flag = false;
    break;

  case HANDLER_REMOVE :
    /* This handler is being removed. */
    DetachListCallbacks();
    ((WelvirioViewport)viewport).hdata = null;
    // With viewport null, MESSAGE calls return at once, and a new TYPE_CALL is needed to use this
    // instance again.
    viewport = null;
    break;

  case MESSAGE :
    if( viewport == null )
	return;

    hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
    if( hdata == null )
	return;

    // Focus events are matched by ID. Any other event goes to ProcessAbortButton with the shared
    // hdata.
    int event_type = call_event.event_cs.getID();

    switch( event_type )
    {
      case FOCUS_IN :
	/* Gained the keyboard focus. */
	if( call_event.welvirio_object != call_event.event_viewport )
	    return; /* focus passed through a parent non-leaf widgets */

	// Moves focus to the Path text when the browser viewport itself gains it; true lets an
	// invisible Path widget take the focus too.
	SetBrowserFocus( hdata, "Path", true );
	break;

      case FOCUS_OUT :
	/* Lost the keyboard focus. */
	if( call_event.welvirio_object != call_event.event_viewport )
	    return; /* focus passed through a parent non-leaf widgets */

	ResetBrowserFocus( hdata, "Path" );
	break;

     default:
	WelvirioIHUtil.ProcessAbortButton( call_event.event_cs, viewport, hdata );
	break;
    }
    break;

  // Standard actions are processed first. The remaining messages are sorted by their Origin
  // string.
  case MESSAGE_FROM_CHILD :
    hdata = (WelvirioObject)((WelvirioViewport)viewport).hdata;
    if( hdata == null )
	return;

    type = GetBrowserType( viewport );

    message_obj = call_event.message;

    string_cs = (string)WelvirioResUtil.obGetTypedResourceGen(
	message_obj, "Action", STRING_DATA, true, false, false );

    if( WelvirioIHUtil.ProcessStandardActions( string_cs, viewport, hdata ) )
	return;

    origin_str = (string)WelvirioResUtil.obGetTypedResourceGen(
	message_obj, "Origin", STRING_DATA, true, false, false );

    format_str = (string)WelvirioResUtil.obGetTypedResourceGen(
	message_obj, "Format", STRING_DATA, true, false, false );

    // Only three kinds of message go on below: any Activate, LosingFocus from a Text widget, and
    // ValueChanged from a Button. A missing Origin or anything else is forwarded to the parent.
    // For example, ValueChanged with Format "Text" matches the last clause and is forwarded.
    if( origin_str == null ||
	    (!"Activate".Equals( string_cs ) &&
	     (!"LosingFocus".Equals( string_cs ) || !"Text".Equals( format_str )) &&
	     !"ValueChanged".Equals( string_cs )) ||
	"ValueChanged".Equals( string_cs ) && !"Button".Equals( format_str ) )
    {
	WelvirioIHUtil.SendParentMessage( viewport, message_obj );
	return;
    }

    // For a text-type menu, SelectedString is taken as the new item. Tag and alarm browsers use it
    // as the whole path. Resource browsers combine it with the current Path text and rebuild the
    // menu.
    if( "Menu".Equals( origin_str ) )
    {
	/* The Menu WelvirioText widgets was activated by Return. */

	menu = WelvirioResUtil.obGetTypedResource( hdata, "Menu", VIEWPORT, 0, true, false );
	if( menu != null )
	{
	    if( ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type == MW_LIST )
		/* List menu callbacks are processed by the list callback set above. */
		return;

	    /* Non-list menu callback, for example, when the menu is displayed as a text widget */

	    string_cs = (string)WelvirioResUtil.obGetTypedResourceGen( message_obj,
		    "SelectedString", STRING_DATA, true, false, false );
	    if( string_cs == null || string_cs.Length == 0 )
		return;

	    path = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata, "Path", WELVIRIO_OBJECT, true, false, false );
	    // path_string is the current Path text, which serves as the base when combining the
	    // selected string for resource browsers.
	    path_string = WelvirioTextHandler.GetTextString( path );

	    if( type == TAG || type == ALARM )
	    {
		/* The selection was already done in the list callback */

		SetBrowserPath( viewport, string_cs, viewport, true );
	    }
	    else
	    {
		string new_path = BrowserCreateNewPath( type, path_string, string_cs );

		SetBrowserPath( viewport, new_path, viewport, true );
		UpdateBrowserMenu( viewport, viewport );
	    }

	    WelvirioIHUtil.UpdateSendMessage( viewport, hdata,
		type == RESOURCE || type == TAG || type == ALARM ? "Select" : "Update",
		null, true );

	    return;
	}
	return;
    }
    else if( "Path".Equals( origin_str ) )
    {
	// Text typed into the Path field becomes the new path display.
	text_string = (string)WelvirioResUtil.obGetTypedResourceGen( message_obj, "TextString", STRING_DATA, true, false, false );

	// A LosingFocus whose text equals LastPathValue is ignored, so leaving an unedited field
	// rebuilds nothing. A changed text is stored so the next comparison uses it.
	if( "LosingFocus".Equals( string_cs ) )
	{
	    last_path = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata,
		    "LastPathValue", WELVIRIO_OBJECT, false, false, false );

	    if( last_path == null )
		return;

	    string last_path_str = ((WelvirioSDataValue)last_path).value;
	    if( text_string == last_path_str )
		/* Path string has not changed, ignore focus event */
		return;

	    ((WelvirioSDataValue)last_path).value = text_string;
	}

	SetBrowserPathDisplay( viewport, text_string, viewport );

	// For TAG and ALARM the typed text is looked up in TagList or AlarmList, which selects the
	// matching row and updates the selected-object reference. Only Activate, sent by Return, moves
	// the focus back to Path.
	if( type == TAG )
	    SetBrowserTag( viewport, hdata, text_string );
	else if( type == ALARM )
	    SetBrowserAlarm( viewport, hdata, text_string );

	if( type == TAG || type == ALARM )
	{
	    if( "Activate".Equals( string_cs ) )
		SetBrowserFocus( hdata, "Path", false );
	
	    WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Select", null, false );
	    return;
	}
	else
	{
	    // Resource browsers reset the filter to "*" and rebuild the menu for the new path. They
	    // then send Select when the menu is a list and Update otherwise; origin_str is reused only
	    // to hold that action name.
	    SetBrowserFilter( viewport, "*", viewport );
	    UpdateBrowserMenu( viewport, viewport );

	    menu = WelvirioResUtil.obGetTypedResource( hdata, "Menu", VIEWPORT, 0, false, false );
	    if( menu != null && ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type == MW_LIST )
		origin_str = "Select";
	    else
		origin_str = "Update";

	    WelvirioIHUtil.UpdateSendMessage( viewport, hdata, origin_str, null, true );
	    return;
	}
    }
    else if( "Filter".Equals( origin_str ) )
    {
	text_string = (string)WelvirioResUtil.obGetTypedResourceGen( message_obj, "TextString", STRING_DATA, true, false, false );

	// Same unchanged-text check as for Path, made against LastFilterValue.
	if( "LosingFocus".Equals( string_cs ) )
	{
	    last_filter = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata,
		"LastFilterValue", WELVIRIO_OBJECT, false, false, false );

	    if( last_filter == null )
		return;

	    string last_filter_str = ((WelvirioSDataValue)last_filter).value;
	    if( text_string == last_filter_str )
		/* Filter string has not changed, ignore focus event */
		return;

	    ((WelvirioSDataValue)last_filter).value = text_string;
	}

	if( type == TAG || type == ALARM )
	    /* Reset path to reflect the new filter */
	    SetBrowserPath( viewport, "", viewport, true );

	// The filtered list changes, so any previous selection is dropped before the menu is rebuilt.
	ResetBrowserSelection( viewport, hdata );
	UpdateBrowserMenu( viewport, viewport );
	WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Update", null, true );
	return;
    }
    else if( "Reset".Equals( origin_str ) )
    {
	// Reset restores the state TYPE_CALL sets up: an empty or "/" path, the "*" filter and no
	// selection.
	if( type == TAG || type == ALARM )
	    SetBrowserPath( viewport, "", viewport, true );
	else
	    SetBrowserPath( viewport, "/", viewport, true );

	SetBrowserFilter( viewport, "*", viewport );

	ResetBrowserSelection( viewport, hdata );
	UpdateBrowserMenu( viewport, viewport );
	WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Update", null, true );
	return;
    }
    else if( ( type == TAG || type == ALARM ) && "Done".Equals( origin_str ) )
    {
	// For tag and alarm browsers the Done button reports the current selection as Activate.
	WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Activate", null, true );
	return;
    }
    else if( "ListNamed".Equals( origin_str ) ||
	"ListDefault".Equals( origin_str ) ||
	"ListAliases".Equals( origin_str ) )
    {
	// The ListNamed, ListDefault and ListAliases toggles change which resources
	// obCreateResourceList returns, so only the menu is rebuilt.
	UpdateBrowserMenu( viewport, viewport );
	WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Update", null, true );
	return;
    }
    else if( type == TAG &&
	    ( "FilterBySource".Equals( origin_str ) ||
	     "SortBySource".Equals( origin_str ) ||
	     "UniqueFlag".Equals( origin_str ) ||
	     "UniqueTagSources".Equals( origin_str ) ||
	     "DualDisplay".Equals( origin_str ) ) )
    {
	// SortBySource is copied into FilterBySource because the displayed path can use only one of
	// tag source and tag name. Turning sorting by source on therefore also switches the path text
	// and the filter field to the source.
	if( "SortBySource".Equals( origin_str ) )
	{
	    dvalue = WelvirioIHUtil.GetHandlerDValue( viewport, "SortBySource/OnState", 0 );
	    WelvirioIHUtil.SetHandlerDValue( viewport, "FilterBySource/OnState", dvalue, viewport, false );
	}

	// The path is rebuilt from the currently selected tag so it shows the field now chosen. No
	// selection or no tag gives an empty path. An empty source or name shows as "$unnamed", which
	// SetBrowserTag maps back to empty.
	WelvirioObject tag_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
	    hdata, "SelectedTagObjectRef", WELVIRIO_OBJECT, true, false, false );

	WelvirioObject obj_cs = ((WelvirioResourceReference)tag_ref).object_cs;
	if( obj_cs == null || ( tag = obGetTag( obj_cs, WELVIRIO_TAG_ANY, true ) ) == null )
	    path_string = "";
	else
	{
	    /* tag display string: only one of tag source or name can be used */
	    if( WelvirioIHUtil.GetHandlerDValue( viewport, "FilterBySource/OnState", 0 ) != 0.0 )
		path_string = ((WelvirioTag)tag).tag_source;
	    else
		path_string = ((WelvirioTag)tag).tag_name;

	    if( path_string == null || path_string.Length == 0 )
		path_string = "$unnamed";
	}

	SetBrowserPath( viewport, path_string, viewport, true );

	// The menu is rebuilt first, which replaces TagList; SetBrowserTag then looks the tag up in
	// the new list to reselect its row.
	UpdateBrowserMenu( viewport, viewport );
	SetBrowserTag( viewport, hdata, path_string );

	WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Update", null, true );
	return;
    }
    else if( type == RESOURCE && WelvirioGlobal.run_mode == WELVIRIO_RUN_VIEW && "Activate".Equals( string_cs ) )
    {
	/* In the View mode: check if this is doubleclick in the menu
	 * pointing on the current directory; if so, call this handler's own
	 * callback to act as if it was doubleclicked on "  >>"
	 */

	if( "Done".Equals( origin_str ) )
	{
	    // In View mode a double click in a resource list arrives as Activate from Done. An entry
	    // carrying the " >>" suffix that SetBrowserMenu passes to the list, or one of "..", "/",
	    // "." and "~", is treated as navigation. Other entries fall through to an Activate
	    // message.
	    bool doubleclick = false;

	    menu = WelvirioResUtil.obGetTypedResource( hdata, "Menu", VIEWPORT, 0, false, false );
	    if( menu != null && ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type == MW_LIST )
	    {
		string menu_string = WelvirioAWT.MotifGetListObjCurrString( menu );

		if( menu_string != null )
		{
		    if( menu_string.EndsWith( " >>", StringComparison.Ordinal ) )
		    {
			// Example: "abc >>" becomes "abc" before it is joined to PathDisplay.
			menu_string = menu_string.Substring( 0, menu_string.Length - " >>".Length );
			doubleclick = true;
		    }
		    else if( "..".Equals( menu_string ) || "/".Equals( menu_string ) ||
			".".Equals( menu_string ) || "~".Equals( menu_string ) )
		    {
			doubleclick = true;
		    }

		    if( doubleclick )
		    {
			// PathDisplay, not the Path text, is the base directory here; a null value is reported
			// as a severe error and nothing changes.
			path_string = (string)WelvirioResUtil.obGetTypedResourceGen(
			    hdata, "PathDisplay", STRING_DATA, true, false, false );

			if( path_string == null )
			{
			    WelvirioGlobal.ErrorHandler( "Reset the handler before running if resource names changed!",
				SEVERE_ERROR, null );
			    return;
			}

			string new_path = BrowserCreateNewPath( type, path_string, menu_string );

			SetBrowserPath( viewport, new_path, viewport, true );
			SetBrowserFilter( viewport, "*", viewport );
			UpdateBrowserMenu( viewport, viewport );

			// Update with "DoubleClick" matches what BrowserCallback sends for a double click, so
			// the parent sees the same message either way.
			WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Update", "DoubleClick", true );
		    }
		}
	    }

	    if( doubleclick )
		return;

	    WelvirioIHUtil.UpdateSendMessage( viewport, hdata, "Activate", origin_str, false );
	    return;
	}
    }

    // Messages not handled above may still be standard origin cases. Only when
    // ProcessStandardOrigins declines is the message forwarded to the parent.
    if( WelvirioIHUtil.ProcessStandardOrigins( string_cs, origin_str, viewport, hdata ) )
	return;

    WelvirioIHUtil.SendParentMessage( viewport, message_obj );
    break;
  }
}

/* This function builds a new path string that points to the path, correctly resolving
 * such selections as double-dots.
 * 'selected_item' is the current menu selection in the Menu List widgets (one of '/ .. .
 * or a sub-resource name.
 * 'path_string' is the current displayed path of a tag or resource.
 * The returned path is built by concatenating 'path_string' and 'selected_item'
 * in a way to produce a correct expression that points to 'selected_item' within the
 * 'path_string' path.
 */
internal static string BrowserCreateNewPath( int type, string path_string, string selected_item )
{
  string new_path;

  // Example with path "/a/b": ".." gives "/a" through CreateStepBackName, "." gives ".", and "c"
  // is joined to the path by ConcatSeparatedNames with a "/" separator.
  if( selected_item != null && "..".Equals( selected_item ) )
    new_path = CreateStepBackName( path_string, false );
  else if( selected_item != null && ( "/".Equals( selected_item ) || ".".Equals( selected_item ) ||
		"~".Equals( selected_item ) ) )
    new_path = selected_item;
  else
    new_path = WelvirioUtil.ConcatSeparatedNames( path_string, selected_item, "/" );

  return new_path;
}

/// <summary>
/// Handles a selection or double click in the list widget and derives the new path from the clicked
/// row. For tags and alarms it comes from the object at that row in TagList or AlarmList; for
/// resources it is the row text joined to PathDisplay. A double click sets path and display and
/// sends Update with DoubleClick. A single selection sends Select; in a resource browser
/// PathDisplay stays on the current directory, so further clicks remain relative to it.
/// </summary>
internal void BrowserCallback( bool selected, bool double_click )
{
  WelvirioObject message_obj, tag_obj, alarm_obj, tag_data_obj, alarm_data_obj;
  int type;
  string string_cs, path;
  int selected_index = 0;

  // In View or API edit mode the call is dropped when obIsChildOf reports the viewport as a child
  // of main_drawing_area_vp.
  if( WelvirioGlobal.run_mode == WELVIRIO_RUN_VIEW ||
	WelvirioGlobal.api_edit_mode )
  {
    /* If running in View or Edit mode, ignore browser
     * messages for browsers in the the toolbar.
     */
    if( WelvirioHUtil.obIsChildOf( viewport, WelvirioGlobal.main_drawing_area_vp, false ) )
	return;
  }

  message_obj = (WelvirioObject)((WelvirioViewport)viewport).hdata;
  if( message_obj == null )
    return;

  // A null or empty current string ends the call.
  string_cs = WelvirioAWT.MotifGetListCurrString( list );
  if( string_cs == null || string_cs.Length == 0 )
    return;

  type = GetBrowserType( viewport );

  switch( type )
  {
  case TAG :
  case ALARM :
    {
      // Tag and alarm rows are matched by index, which is later passed to FindBy on TagList or
      // AlarmList, so -1 (no row) ends the call.
      selected_index = WelvirioAWT.MotifGetListCurrIndex( list );
      if( selected_index == -1 )
	return;
    }
    break;
  }

  string new_path;

  switch( type )
  {
  case TAG :
    {
      WelvirioObject tag_list;

      WelvirioObject tag_obj_parent = null;

      tag_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( message_obj, "TagList", WELVIRIO_OBJECT, false, false, false );
      if( tag_list == null )
      {
	WelvirioGlobal.ErrorHandler( "No tag list", 0, null );
      }
      else
      {
	// The row's element must be a data value or data point. A failed check stores null in
	// SelectedTagObjectRef, which clears the old selection; with no TagList the reference is left
	// untouched.
	tag_obj_parent = (WelvirioObject)((WelvirioContainer)tag_list).FindBy( selected_index, 0, null );
	if( tag_obj_parent == null )
	{
	  WelvirioGlobal.ErrorHandler( "No tag found", 0, null );
	}
	else
	{
	  if( tag_obj_parent.object_type != DATA_VALUE &&
		tag_obj_parent.object_type != DATA_POINT )
	  {
	    WelvirioGlobal.ErrorHandler( "Invalid tag object type.", 0, null );
	    tag_obj_parent = null;
	  }

	}

	/* Update the hard resoucrce reference in the tag browser object. We could
	 * also access the selected tag by indexing the TagList resource, but we
	 * use the hard resource reference here in case an application wants to access the
	 * tag directly.
	 */
	tag_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
	    message_obj, "SelectedTagObjectRef", WELVIRIO_OBJECT, true, false, false );
	((WelvirioResourceReference)tag_obj).object_cs = tag_obj_parent;
      }

      // The display text is the tag source when FilterBySource is on, else the tag name. No tag
      // gives an empty path, and an empty name gives "$unnamed", so a real tag never shows a blank
      // path.
      if( tag_obj_parent == null || null == ( tag_data_obj = obGetTag( tag_obj_parent, WELVIRIO_TAG_ANY, true ) ) )
      {
	new_path = "";
      }
      else
      {
	/* tag display string */
	if( WelvirioIHUtil.GetHandlerDValue( viewport, "FilterBySource/OnState", 0 ) != 0.0 )
	  new_path = ((WelvirioTag)tag_data_obj).tag_source;
	else
	  new_path = ((WelvirioTag)tag_data_obj).tag_name;

	if( new_path == null || new_path.Length == 0 )
	  new_path = "$unnamed";
      }
    }
    break;

  case ALARM :
    {
      WelvirioObject alarm_list;
      WelvirioObject alarm_obj_parent;

      alarm_obj_parent = null;

      alarm_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( message_obj, "AlarmList", WELVIRIO_OBJECT, false, false, false );
      if( alarm_list == null )
      {
	WelvirioGlobal.ErrorHandler( "No alarm list", 0, null );
      }
      else
      {
	alarm_obj_parent = (WelvirioObject)((WelvirioContainer)alarm_list).FindBy( selected_index, 0, null );
	if( alarm_obj_parent == null )
	{
	  WelvirioGlobal.ErrorHandler( "No alarm found", 0, null );
	}
	else
	{
	  if( alarm_obj_parent.object_type != DATA_VALUE )
	  {
	    WelvirioGlobal.ErrorHandler( "Invalid alarm object type.", 0, null );
	    alarm_obj_parent = null;
	  }

	}

	/* Update the hard resoucrce reference in the alarm browser object. We could
	 * also access the selected alarm by indexing the AlarmList resource, but we
	 * use the hard resource reference here in case an application wants to access the
	 * alarm directly.
	 */
	alarm_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
	    message_obj, "SelectedAlarmObjectRef", WELVIRIO_OBJECT, true, false, false );
	((WelvirioResourceReference)alarm_obj).object_cs = alarm_obj_parent;
      }

      // The alarm text comes from the data value's alarm object: its obj1 is cast to a data point,
      // and the string value of that point's data object becomes the path, with "$unnamed"
      // replacing an empty one.
      if( alarm_obj_parent == null || null == ( alarm_data_obj = ((WelvirioDataValue)alarm_obj_parent).alarm_obj ) )
      {
	new_path = "";
      }
      else
      {
	new_path = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)alarm_data_obj).obj1).data_obj).value;
	if( new_path == null || new_path.Length == 0 )
	  new_path = "$unnamed";
      }
    }
    break;

  default :
    // Resource rows may carry the " >>" suffix; it is stripped so the plain name is joined to
    // PathDisplay.
    if( string_cs.EndsWith( " >>", StringComparison.Ordinal ) )
	string_cs = string_cs.Substring( 0, string_cs.Length - " >>".Length );

    path = (string)WelvirioResUtil.obGetTypedResourceGen( message_obj, "PathDisplay", STRING_DATA, true, false, false );
    if( path == null )
    {
	WelvirioGlobal.ErrorHandler( "Reset the handler before running if resource names changed!",
		SEVERE_ERROR, null );
	return;
    }

    new_path = BrowserCreateNewPath( type, path, string_cs );
    break;
  }

  // A double click commits the new path to Path and PathDisplay. Resource browsers then rebuild
  // the menu for the new directory, while tag and alarm lists stay as they are.
  if( double_click )
  {
    SetBrowserPath( viewport, new_path, viewport, true );
    if( type != TAG && type != ALARM )
	UpdateBrowserMenu( viewport, viewport );
    WelvirioIHUtil.UpdateSendMessage( viewport, message_obj,
		    "Update", "DoubleClick", true );
  }
  else if( selected )
  {
    // On a single selection only tag and alarm browsers update PathDisplay. A resource browser
    // shows the row in Path but keeps PathDisplay, so a later double click on another row is still
    // resolved against the same directory.
    if( type == TAG || type == ALARM )
      SetBrowserPath( viewport, new_path, viewport, true );
    else
      SetBrowserPath( viewport, new_path, viewport, false );
    WelvirioIHUtil.UpdateSendMessage( viewport, message_obj,
	"Select", null, true );
  }
}

/// <summary>
/// Rebuilds the list for the current browser type, path and filter, then passes it with an optional
/// highlight array to SetBrowserMenu. Tags and alarms are queried from the object GetNullEditObject
/// returns for the selected object; resources are listed under the object the path resolves to. It
/// returns without touching the menu when hdata is missing, PathDisplay cannot be read, or the tag
/// or alarm parent is null.
/// </summary>
internal static void UpdateBrowserMenu( WelvirioObject browser, WelvirioObject update_vp )
{
  WelvirioObject hdata;
  int type;
  string path, filter;
  WelvirioObject path_obj;
  WelvirioObject parent_obj;
  WelvirioObject list_obj = null;
  WelvirioObject array_obj = null;
  WelvirioObject filter_obj;
  bool list_named, list_default, list_aliases;
  int sort_type = 0;
  bool unique_tag_sources;
  int filter_field;
  double dvalue;

  hdata = (WelvirioObject)((WelvirioViewport)browser).hdata;
  if( hdata == null )
    return;

  type = GetBrowserType( browser );

  if( type != TAG && type != ALARM )
  {
    /* Remove the trailing '/' from the path, but only if it's not a top directory */
    path = (string)WelvirioResUtil.obGetTypedResourceGen( hdata, "PathDisplay", STRING_DATA, true, false, false );
    if( path == null )
    {
	WelvirioGlobal.ErrorHandler( "Reset the handler before running if resource names changed!",
		SEVERE_ERROR, null );
	return;
    }
    path = WelvirioUtil.RemoveTrailingSeparator( path, '/' );
  }
  else
    path = ".";

  filter = null;

  // Storing the current Filter and Path texts as LastFilterValue and LastPathValue makes the next
  // LosingFocus from either field compare equal and be ignored unless the user edits it.
  filter_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata, "Filter", WELVIRIO_OBJECT, false, false, false );
  if( filter_obj != null )
  {
    filter = WelvirioTextHandler.GetTextString( filter_obj );
    WelvirioResUtil.obSetTypedResourceGen( hdata, "LastFilterValue", STRING_DATA, filter, true, false );
  }

  path_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata, "Path", WELVIRIO_OBJECT, false, false, false );
  if( path_obj != null )
    WelvirioResUtil.obSetTypedResourceGen( hdata, "LastPathValue", STRING_DATA, WelvirioTextHandler.GetTextString( path_obj ), true, false );

  switch( type )
  {
  case TAG :
    parent_obj = WelvirioUtil.GetNullEditObject( WelvirioGlobal.selected_object, false );
    if( parent_obj == null )
	return;

    // UniqueFlag/OnState is read with -1 as the default. When that default comes back,
    // UniqueTagSources/OnState is used instead, with 0 as its default.
    dvalue = WelvirioIHUtil.GetHandlerDValue( browser, "UniqueFlag/OnState", -1 );
    if( dvalue == -1 )
	dvalue = WelvirioIHUtil.GetHandlerDValue( browser, "UniqueTagSources/OnState", 0 );

    unique_tag_sources = (int)dvalue != 0 ? true : false;

    if( (int)WelvirioIHUtil.GetHandlerDValue( browser, "FilterBySource/OnState", 0 ) != 0 )
      filter_field = LS_TAG_SOURCE;
    else
      filter_field = LS_TAG_NAME;

    if( (int)WelvirioIHUtil.GetHandlerDValue( browser, "SortBySource/OnState", 0 ) != 0 )
      sort_type = LS_TAG_SOURCE;
    else
      sort_type = LS_TAG_NAME;

    int tag_type = GetTagBrowserType( browser );

    // The query uses the current tag type. The result is filtered on filter_field and then sorted
    // by sort_type with unique_tag_sources.
    list_obj = WelvirioResUtil.obQueryTags( parent_obj, false, false, tag_type, true, false );

    if( list_obj != null )
	((WelvirioList)list_obj).lsFilter( filter, filter_field, false, null, false );

    // A result may be a WelvirioList or a WelvirioDynArray, so the size is read through the
    // matching type; an empty result becomes null.
    if( list_obj != null &&
	( list_obj.object_type == LIST ? ((WelvirioList)list_obj).size : ((WelvirioDynArray)list_obj).size ) == 0 )
	list_obj = null;

    if( list_obj != null )
	((WelvirioList)list_obj).lsSort( sort_type, unique_tag_sources, null );

    array_obj = null;
    break;

  case ALARM :
    parent_obj = WelvirioUtil.GetNullEditObject( WelvirioGlobal.selected_object, false );
    if( parent_obj == null )
	return;

    // Alarms are filtered and sorted by alarm name only.
    list_obj = parent_obj.obCreateAlarmList( null, false );
    if( list_obj != null )
	((WelvirioList)list_obj).lsFilter( filter, LS_ALARM_NAME, false, null, false );

    if( list_obj != null &&
	( list_obj.object_type == LIST ? ((WelvirioList)list_obj).size : ((WelvirioDynArray)list_obj).size ) == 0 )
	list_obj = null;

    if( list_obj != null )
      ((WelvirioList)list_obj).lsSort( LS_ALARM_NAME, false, null );

    array_obj = null;
    break;

  case RESOURCE :
    {
      /* This is a resource browser: query resources from top of the object and down */

      WelvirioObjectRef obj_parent_ref = (WelvirioObjectRef)WelvirioUtil.GetCacheObject( CACHE_OBJECT_REF );
      WelvirioObject parent = WelvirioResUtil.GetResourceObject( path, obj_parent_ref );

      string suffix = (string)obj_parent_ref.ptr;

      if( parent == null )
      {
	/* Reset to top */
	path = "/";
	SetBrowserPath( browser, path, browser, true );
	parent = WelvirioResUtil.GetResourceObject( path, obj_parent_ref );
	suffix = (string)obj_parent_ref.ptr;
      }

      // The ref is freed before the null check below, so the cache object is handed back on every
      // path past this point.
      if( obj_parent_ref != null )
      {
	WelvirioUtil.FreeCacheObject( obj_parent_ref, CACHE_OBJECT_REF );
	obj_parent_ref = null;
      }

      if( parent == null )
	return;

      // The three toggles are read with a default of 1, so all three kinds are listed unless a
      // toggle reads 0.
      list_named = (int)WelvirioIHUtil.GetHandlerDValue( browser, "ListNamed/OnState", 1 ) == 0 ? false : true;
      list_default = (int)WelvirioIHUtil.GetHandlerDValue( browser, "ListDefault/OnState", 1 ) == 0 ? false : true;
      list_aliases = (int)WelvirioIHUtil.GetHandlerDValue( browser, "ListAliases/OnState", 1 ) == 0 ? false : true;

      if( suffix == null || suffix.Length == 0 )
      {
	/* path resolved to the base object of the resource */

	list_obj = parent.obCreateResourceList( list_named, list_default, list_aliases, true );
      }
      else
      {
	/* path resolved, for example, to the data point of the resource */

	WelvirioObject data_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( parent, suffix, WELVIRIO_OBJECT, true, false, false );
	if( data_obj != null )
	{
	    WelvirioObject parent_obj_cs;

	    // A data point without its own resources is replaced by its data object, whose resources
	    // are listed instead.
	    if( data_obj.object_type == DATA_POINT && !data_obj.has_resources )
		parent_obj_cs = ((WelvirioDataPoint)data_obj).data_obj;
	    else
		parent_obj_cs = data_obj;

	    list_obj = parent_obj_cs.obCreateResourceList( list_named, list_default, list_aliases, true );
	}
	else
	    list_obj = null;
      }

      // The user filter and then four fixed name patterns are applied to the resource name field,
      // each call given the " >>" suffix.
      if( list_obj != null )
      {
	((WelvirioList)list_obj).lsFilter( filter, LS_RESOURCE_NAME, false, " >>", false );
	((WelvirioList)list_obj).lsFilter( "$MovePoint", LS_RESOURCE_NAME, true, " >>", false );
	((WelvirioList)list_obj).lsFilter( "$MValue", LS_RESOURCE_NAME, true, " >>", false );
	((WelvirioList)list_obj).lsFilter( "*&<", LS_RESOURCE_NAME, true, " >>", false );
	((WelvirioList)list_obj).lsFilter( "*&>", LS_RESOURCE_NAME, true, " >>", false );
      }

      // AddEntries adds the navigation entries before the emptiness check, so a directory with no
      // matching resources still shows them.
      list_obj = AddEntries( list_obj, path, type );
      if( list_obj != null &&
	  ( list_obj.object_type == LIST ? ((WelvirioList)list_obj).size : ((WelvirioDynArray)list_obj).size ) == 0 )
	list_obj = null;

      // Sorting comes first, and each lsMoveToTop puts its entry in front of the previous one. The
      // list therefore starts with whichever of "/", "~", "." and ".." are present, in that order,
      // followed by the sorted resources.
      if( list_obj != null )
      {
	((WelvirioList)list_obj).lsSort( LS_RESOURCE_NAME, true, null );
	((WelvirioList)list_obj).lsMoveToTop( "..", LS_RESOURCE_NAME );
	((WelvirioList)list_obj).lsMoveToTop( ".", LS_RESOURCE_NAME );
	((WelvirioList)list_obj).lsMoveToTop( "~", LS_RESOURCE_NAME );
	((WelvirioList)list_obj).lsMoveToTop( "/", LS_RESOURCE_NAME );
      }

      // Only resource browsers build a highlight array; tag and alarm browsers pass null.
      array_obj = CreateHighlightArray( browser, type, path, list_obj );
      break;
    }

  case TOGGLE_ED_TYPE :
    /* List never appears */
    list_obj = null;
    array_obj = null;
    break;

  default :
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
  }

  // sort_type stays 0 except for tag browsers. Focus then returns to Path unless the Path widget
  // is invisible.
  SetBrowserMenu( browser, type, list_obj, array_obj, update_vp, sort_type );

  SetBrowserFocus( hdata, "Path", false );
}

/// <summary>
/// Collects the list elements the menu should draw highlighted into a new INT_VALUE dynamic array
/// named HighlightList. It returns null when there is no list, no Menu, or a non-list menu lacking
/// HighlightLabel or RegularLabel. Only pointer-type elements are read. The special entries are
/// highlighted only on non-list menus; other resource elements only when they are not a data value
/// or they have resources.
/// </summary>
internal static WelvirioObject CreateHighlightArray( WelvirioObject browser, int type, string path, WelvirioObject array )
{
  WelvirioObject menu, highlight_array, highlight_label, label;
  WelvirioObject elem = null;
  int i, size;
  bool add_to_highlight = false;
  string current_name = null;

  if( array == null )
    return null;

  menu = WelvirioResUtil.obGetTypedResource( browser, "Menu", VIEWPORT, 0, true, false );
  highlight_label = WelvirioResUtil.obGetTypedResource( browser, "HighlightLabel", LABEL, 0, false, false );
  label = WelvirioResUtil.obGetTypedResource( browser, "RegularLabel", LABEL, 0, false, false );

  // By operator precedence this reads: no menu, or a non-list menu missing either label.
  if( menu == null || ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type != MW_LIST &&
	( highlight_label == null || label == null ) )
    return null;

  highlight_array = new WelvirioDynArray( WelvirioContainerType.INT_VALUE, 0, 0 );
  highlight_array.name = "HighlightList";

  // Rewinds the iteration. For a WelvirioList this is its start element. For a WelvirioDynArray it is -1,
  // because the pre-increment below makes the first read use index 0.
  if( array.object_type == LIST )
    ((WelvirioList)array).current_index = ((WelvirioList)array).start;
  else
    ((WelvirioDynArray)array).current_index = -1;

  // size is read once before the loop, and each pass advances the iterator by exactly one element.
  for( size = ( array.object_type == LIST ? ((WelvirioList)array).size : ((WelvirioDynArray)array).size ),
	i = 0; i < size; i++ )
  {
    byte elem_type = array.object_type == LIST ? ((WelvirioList)array).type : ((WelvirioDynArray)array).type;

    switch( elem_type )
    {
    case TYPE_POINTER :
	elem = (WelvirioObject)( array.object_type == LIST ?
	    ((WelvirioList)array).lsGetElemSetNext() :
	    ((WelvirioDynArray)array).array[ ++((WelvirioDynArray)array).current_index ] );
	current_name = elem.name;
	break;
    default :
	WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
	break;
    }


    if( "~".Equals( current_name ) || "." .Equals( current_name ) ||
	".." .Equals( current_name ) || "/" .Equals( current_name ) )
    {
      add_to_highlight = ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type == MW_LIST ? false : true;
    }
    else
    {
      switch( type )
      {
	case RESOURCE :
	// When a data point is unwrapped, its data object rather than the point is tested and added to
	// the highlight array.
	if( elem.object_type == DATA_POINT )
	    elem = ((WelvirioDataPoint)elem).data_obj;

	add_to_highlight = elem.object_type != DATA_VALUE || elem.has_resources ? true : false;
	break;

	default :
	WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
	break;
      }
    }

    if( add_to_highlight )
	((WelvirioContainer)highlight_array).Add( elem, 0, 0, null, null );
  }

  return highlight_array;
}

/// <summary>
/// Fills the list-type Menu widget with the given list, the highlight array, the " &gt;&gt;"
/// suffix, sort_type, the DualDisplay setting and the tag type; a menu of any other widget type is
/// a severe error. For tag and alarm browsers the shown list also replaces TagList or AlarmList in
/// hdata. BrowserCallback indexes that list, and SetBrowserTag and SetBrowserAlarm search it.
/// </summary>
internal static void SetBrowserMenu( WelvirioObject browser, int type, WelvirioObject array, WelvirioObject highlight_array, WelvirioObject update_vp, int sort_type )
{
    WelvirioObject menu, hdata;
    bool dual_display;
    int tag_type;

    menu = WelvirioResUtil.obGetTypedResource( browser, "Menu", VIEWPORT, 0, true, false );
    if( menu == null )
	return;

    if( ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type != MW_LIST )
    {
	WelvirioGlobal.ErrorHandler( "Invalid type of the browser menu: not a list", SEVERE_ERROR, null );
	return;
    }

    tag_type = GetTagBrowserType( browser );
    dual_display = (int)WelvirioIHUtil.GetHandlerDValue( browser, "DualDisplay/OnState", 1 ) == 0 ? false : true;

    WelvirioAWT.MotifListAddItems( menu, type, array, null, highlight_array, " >>",
	sort_type, dual_display, tag_type );

    if( type == TAG || type == ALARM )
    {
	/* Keep the "TagList" or "AlarmList" resource up to date */

	hdata = (WelvirioObject)((WelvirioViewport)browser).hdata;
	if( hdata != null )
	{
	    WelvirioObject old_list;
	    string list_name =  ( type == ALARM ? "AlarmList" : "TagList" );

	    // The old list is deleted from hdata before the new one is added under the same name, so
	    // lookups by name find only the new list. A null array leaves no list behind, and later
	    // lookups then report "No tag list" or find nothing.
	    old_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( hdata, list_name, WELVIRIO_OBJECT, false, false, false );
	    if( old_list != null )
		WelvirioUtil.cpDeleteObject( hdata, old_list );

	    if( array != null )
	    {
		array.name = list_name;
		((WelvirioContainer)hdata).Add( array, 0, 0, null, null );
	    }
	}
    }
}

/// <summary>
/// Writes string_cs into the Path text and records it as LastPathValue, so a later LosingFocus with
/// the same text is ignored. When set_path_display is true it also moves PathDisplay, the base
/// directory for relative selections.
/// </summary>
internal static void SetBrowserPath( WelvirioObject browser, string string_cs, WelvirioObject update_vp, bool set_path_display )
{
  WelvirioObject hdata;

  WelvirioIHUtil.SetSubTextString( browser, string_cs, "Path", update_vp, true );

  hdata = (WelvirioObject)((WelvirioViewport)browser).hdata;

  if( hdata != null )
    WelvirioResUtil.obSetTypedResourceGen( hdata, "LastPathValue", STRING_DATA, string_cs, false, false );

  if( set_path_display )
    SetBrowserPathDisplay( browser, string_cs, update_vp );
}

/// <summary>
/// Writes the Filter text and records it as LastFilterValue, like SetBrowserPath but with no
/// display value.
/// </summary>
internal static void SetBrowserFilter( WelvirioObject browser, string string_cs, WelvirioObject update_vp )
{
  WelvirioObject hdata;

  WelvirioIHUtil.SetSubTextString( browser, string_cs, "Filter", update_vp, false );
  hdata = (WelvirioObject)((WelvirioViewport)browser).hdata;
  if( hdata != null )
    WelvirioResUtil.obSetTypedResourceGen( hdata, "LastFilterValue", STRING_DATA, string_cs, false, false );
}

/// <summary>
/// Updates the PathDisplay string in hdata, or in the browser itself before hdata exists. It
/// redraws through obChangeLocalVP only when the contents change, since string != compares values.
/// </summary>
internal static void SetBrowserPathDisplay( WelvirioObject browser, string string_cs, WelvirioObject update_vp )
{
  WelvirioObject hdata, path_display;

  hdata = (WelvirioObject)((WelvirioViewport)browser).hdata;
  if( hdata == null )
    hdata = browser;

  path_display = (WelvirioObject)WelvirioResUtil.obGetTypedResource( hdata, "PathDisplay",
	    DATA_VALUE, S_DATA_VALUE, false, false );

  if( path_display != null )
  {
    string str = ((WelvirioSDataValue)path_display).value;

    if( str != string_cs )
    {
	((WelvirioSDataValue)path_display).value = string_cs;
	path_display.obChangeLocalVP( update_vp );
    }
  }
}

/// <summary>
/// Adds the navigation entries to a resource list. Example: at path "/" with a selected object,
/// ".." and "/" are left out because the path is top level and equals "/". "." and "~" are added,
/// so elem_count is 2. A null list is created only when some entry is needed; other types return
/// the list as given.
/// </summary>
internal static WelvirioObject AddEntries( WelvirioObject entries, string string_cs, int type )
{
  WelvirioObject elem_new;
  int i, elem_count;
  bool add_down, add_up, add_same, add_return;

  switch( type )
  {
  case RESOURCE :
    add_down = IsTopResource( string_cs ) ? false : true;

    add_up = WelvirioGlobal.selected_object == null || "." .Equals( string_cs ) ? false : true;
    add_same = "/" .Equals( string_cs ) ? false : true;

    add_return = "~" .Equals( string_cs ) ? false : true;

    // Exactly elem_count blank entries are added first. They are then named in order as the
    // iterator walks over them.
    elem_count = ( add_down ? 1 : 0 ) + ( add_same ? 1 : 0 ) + ( add_up ? 1 : 0 ) + ( add_return ? 1 : 0 );
    if( elem_count == 0 )
	return entries;

    if( entries == null )
	entries = new WelvirioList( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT );

    // The new elements are identical blanks, so their insertion order does not matter; names are
    // assigned only after the rewind below.
    for( i = 0; i < elem_count; i++ )
    {
	elem_new = new WelvirioSDataValue( (string)null );
	((WelvirioContainer)entries).Add( elem_new, LS_RESOURCE_NAME, 0, null, null );
    }

    // Add with position 2 (LS_RESOURCE_NAME) inserts at the start of a list or an array, so after
    // rewinding to the start the named elements are the blank entries just added.
    if( entries.object_type == LIST )
	((WelvirioList)entries).current_index = ((WelvirioList)entries).start;
    else
	((WelvirioDynArray)entries).current_index = -1;

    // Names are assigned in the fixed order "..", "/", ".", "~", each taking the next blank
    // element, so the count above must match the flags exactly.
    if( add_down )
    {
	/* ".." */
	elem_new = (WelvirioObject)( entries.object_type == LIST ?
	    ((WelvirioList)entries).lsGetElemSetNext() :
	    ((WelvirioDynArray)entries).array[ ++((WelvirioDynArray)entries).current_index ] );
	elem_new.name = "..";
    }

    if( add_same )
    {
	/* "/" */
	elem_new = (WelvirioObject)( entries.object_type == LIST ?
	    ((WelvirioList)entries).lsGetElemSetNext() :
	    ((WelvirioDynArray)entries).array[ ++((WelvirioDynArray)entries).current_index ] );
	elem_new.name = "/";
    }

    if( add_up )
    {
	/* "." */
	elem_new = (WelvirioObject)( entries.object_type == LIST ?
	    ((WelvirioList)entries).lsGetElemSetNext() :
	    ((WelvirioDynArray)entries).array[ ++((WelvirioDynArray)entries).current_index ] );
	elem_new.name = ".";
    }

    if( add_return )
    {
	/* "~" */
	elem_new = (WelvirioObject)( entries.object_type == LIST ?
	    ((WelvirioList)entries).lsGetElemSetNext() :
	    ((WelvirioDynArray)entries).array[ ++((WelvirioDynArray)entries).current_index ] );
	elem_new.name = "~";
    }
    break;

  case TOGGLE_ED_TYPE :
    /* Do nothing */
    break;

  default :
    WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
    break;
  }

  return entries;
}

/// <summary>
/// Treats the empty path, "/", "." and "~" as top level, where AddEntries offers no ".." entry.
/// string_cs must not be null, since its Length is read first.
/// </summary>
internal static bool IsTopResource( string string_cs )
{
  if( string_cs.Length == 0 || "/" .Equals( string_cs ) || "." .Equals( string_cs ) || "~" .Equals( string_cs ) )
    return true;

  return false;
}

/// <summary>
/// Steps one level back from path and, when trailing_slash is true, makes sure a non-empty result
/// ends in '/'. Example: "/a/b" gives "/a", or "/a/" with trailing_slash.
/// </summary>
internal static string CreateStepBackName( string path, bool trailing_slash )
{
    string new_name = CreateStepBackNameGen( path );

    if( trailing_slash && new_name != null && new_name.Length != 0 && new_name[ new_name.Length - 1 ] != '/' )
	return new_name + "/";
    else
	return new_name;
}

/// <summary>
/// Removes the last '/'-separated part of path; the loop stops at the last '/' or at index 0.
/// Examples: "" gives ".." and "a/.." gives "a/../..". "/" and "/a" both give "/", "~" gives
/// "~/..", "abc" gives the empty string, and "a/b/c" gives "a/b". A null path throws, since Length
/// is read first.
/// </summary>
internal static string CreateStepBackNameGen( string path )
{
  int len = path.Length;
  int i;

  if( len == 0 )
    return "..";

  if( len >= 2 && path[ len - 1 ] == '.' && path[ len - 2 ] == '.' )
    return path + "/..";

  for( i = len - 1; i >= 0 && i != 0 && path[ i ] != '/'; --i )
    ;

  if( i == 0 )
  {
    if( path[ i ] == '/' )
      return "/";
    
    if( path[ i ] == '~' )
      return path + "/..";

    if( len != 0 )
      return path.Substring( 0, i );
    else
      return "..";
  }
  else
    return path.Substring( 0, i );
}

/// <summary>
/// Maps the TypeObject string to RESOURCE, TAG or ALARM; any other value is reported as a severe
/// error and treated as RESOURCE. TypeObject is read on every call rather than cached.
/// </summary>
internal static int GetBrowserType( WelvirioObject viewport )
{
  WelvirioObject browser_type;

  browser_type = WelvirioResUtil.obGetTypedResource( viewport, "TypeObject",
	DATA_VALUE, S_DATA_VALUE, true, false );

  if( "Resource".Equals( ((WelvirioSDataValue)browser_type).value ) )
    return RESOURCE;
  else if( "Tag".Equals( ((WelvirioSDataValue)browser_type).value ) )
    return TAG;
  else if( "Alarm".Equals( ((WelvirioSDataValue)browser_type).value ) )
    return ALARM;
  else
  {
    WelvirioGlobal.ErrorHandler( "Unknown browser type.", SEVERE_ERROR, null );
    return RESOURCE;
  }
}

/// <summary>
/// Stores a new TypeObject string. When the viewport was already set up and has a handler, it
/// re-runs the handler setup through obReSetup. Returns false for a null string or a missing
/// TypeObject, and true otherwise, even when the value was already equal.
/// </summary>
internal static bool SetBrowserType( WelvirioObject viewport, string type_string )
{
  WelvirioObject browser_type;

  if( type_string == null )
    return false;

  browser_type = WelvirioResUtil.obGetTypedResource( viewport, "TypeObject", DATA_VALUE, S_DATA_VALUE, true, false );

  if( browser_type == null )
    return false;

  string str = ((WelvirioSDataValue)browser_type).value;

  if( str != type_string )
  {
    ((WelvirioSDataValue)browser_type).value = type_string;

    if( viewport.setup_done && ((WelvirioViewport)viewport).handler != null )
	WelvirioHUtil.obReSetup( ((WelvirioViewport)viewport).handler, null, false );
  }

  return true;
}

/// <summary>
/// A missing TagTypeObject or "DataTags" gives WELVIRIO_TAG. "ExportTags" and "ExportDynTags" give
/// the two export types. Anything else is a severe error and is treated as WELVIRIO_TAG.
/// </summary>
internal static int GetTagBrowserType( WelvirioObject viewport )
{
  WelvirioObject tag_type = WelvirioResUtil.obGetTypedResource( viewport, "TagTypeObject",
	DATA_VALUE, S_DATA_VALUE, false, false );

  if( tag_type == null || "DataTags".Equals( ((WelvirioSDataValue)tag_type).value ) )
    return WELVIRIO_TAG;
  else if( "ExportTags".Equals( ((WelvirioSDataValue)tag_type).value ) )
    return WELVIRIO_EXPORT_TAG;
  else if( "ExportDynTags".Equals( ((WelvirioSDataValue)tag_type).value ) )
    return WELVIRIO_EXPORT_DYN_TAG;
  else
  {
    WelvirioGlobal.ErrorHandler( "Unknown tag type of a tag browser.", SEVERE_ERROR, null );
    return WELVIRIO_TAG;
  }
}

/// <summary>
/// The FilterBySource, SortBySource and DualDisplay toggles are enabled only for data tags. Both
/// source toggles are turned off, and DualDisplay is set on for data tags and off otherwise, so a
/// change of tag type starts from known option values.
/// </summary>
internal static void SetTagBrowserType( WelvirioObject viewport, int tag_type )
{
  bool turn_on = tag_type == WELVIRIO_TAG ? true : false;

  WelvirioAWT.SetNamedObjectSensitivity( viewport, "FilterBySource", turn_on, false );
  WelvirioAWT.SetNamedObjectSensitivity( viewport, "SortBySource", turn_on, false );
  WelvirioAWT.SetNamedObjectSensitivity( viewport, "DualDisplay", turn_on, false );

  WelvirioIHUtil.SetHandlerDValue( viewport, "SortBySource/OnState", 0, null, false );
  WelvirioIHUtil.SetHandlerDValue( viewport, "FilterBySource/OnState", 0, null, false );
  WelvirioIHUtil.SetHandlerDValue( viewport, "DualDisplay/OnState", turn_on ? 1 : 0, null, false );
}

/// <summary>
/// Gives keyboard focus to the named object in object_cs only when scNativeWidgetBG reports false
/// for its screen. The screen must also be visible, unless even_invisible is true.
/// </summary>
internal static void SetBrowserFocus( WelvirioObject object_cs, string focus_obj_name, bool even_invisible )
{
  WelvirioObject path;

  path = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( object_cs, focus_obj_name, WELVIRIO_OBJECT, true, false, false );
  if( path != null && !((WelvirioScreen)((WelvirioViewport)path).screen).scNativeWidgetBG() )
  {
    if( even_invisible || ((WelvirioScreen)((WelvirioViewport)path).screen).visible )
	WelvirioTextHandler.SetFocus( path );
  }
}

/// <summary>
/// Clears the focus only when scNativeWidgetBG reports true for the named object's screen and that
/// object currently holds the focus; otherwise focus is left alone.
/// </summary>
internal static void ResetBrowserFocus( WelvirioObject object_cs, string focus_obj_name )
{
  WelvirioObject path;

  path = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( object_cs, focus_obj_name, WELVIRIO_OBJECT, true, false, false );
  if( path != null && ((WelvirioScreen)((WelvirioViewport)path).screen).scNativeWidgetBG() )
  {
    if( WelvirioTextHandler.GetFocus() == path )
	WelvirioTextHandler.SetFocus( null );
  }
}

/// <summary>
/// Returns the ListBox behind the Menu found through the given object, or null when there is no
/// menu or it is not a list. Callers pass the message object, to which TYPE_CALL added Menu.
/// </summary>
private object GetBrowserListWidget( WelvirioObject viewport )
{
  WelvirioObject menu;

  menu = WelvirioResUtil.obGetTypedResource( viewport, "Menu", VIEWPORT, 0, true, false );
  if( menu != null && ((WelvirioScreen)((WelvirioViewport)menu).screen).widget_type == MW_LIST )
    return WelvirioAWT.GetMotifListWidget( menu );
  else
    return null;
}

/// <summary>
/// For tag and alarm browsers, clears the list selection and empties the selected-object reference,
/// so no stale tag or alarm stays selected after the list or filter changes. Resource browsers are
/// left unchanged.
/// </summary>
internal void ResetBrowserSelection( WelvirioObject viewport, WelvirioObject message_obj )
{
  int type = GetBrowserType( viewport );
  object list_widget;
  WelvirioObject res_ref;

  if( type != TAG && type != ALARM )
    return;

  list_widget = GetBrowserListWidget( message_obj );
  if( list_widget != null )
    WelvirioAWT.ListClearSelection( list_widget, false );

  res_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
    message_obj,
    type == TAG ? "SelectedTagObjectRef" : "SelectedAlarmObjectRef",
    WELVIRIO_OBJECT, true, false, false );

  if( res_ref != null )
    ((WelvirioResourceReference)res_ref).object_cs = null;
}

/// <summary>
/// Resolves a path string to a tag in TagList, searching by source or by name according to
/// FilterBySource, then selects its row and stores it in SelectedTagObjectRef. "$unnamed" is
/// searched as the empty name, reversing the substitution in BrowserCallback. An empty string, a
/// missing list, no match or a wrong object type all leave the reference null; no match is a severe
/// error.
/// </summary>
internal void SetBrowserTag( WelvirioObject viewport, WelvirioObject message_obj, string string_cs )
{
  WelvirioObject tag_list;
  WelvirioObject tag_obj = null;
  WelvirioObject res_ref;

  if( string_cs == null || string_cs.Length == 0 )
  {
    tag_obj = null;
  }
  else
  {
    if( "$unnamed".Equals( string_cs ) )
	string_cs = "";

    tag_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( message_obj, "TagList", WELVIRIO_OBJECT, false, false, false );
    if( tag_list == null )
      tag_obj = null;
    else
    {
      bool search_by_source = (int)WelvirioIHUtil.GetHandlerDValue( viewport, "FilterBySource/OnState", 0 ) != 0 ? true : false;
      int tag_type = GetTagBrowserType( viewport );

      tag_obj = WelvirioDynArray.cpFindTag( tag_list, string_cs,
	  search_by_source, 0, tag_type );

      if( tag_obj == null )
      {
	WelvirioGlobal.ErrorHandler( "Tag not found", SEVERE_ERROR, null );
	tag_obj = null;
      }
      else if( tag_obj.object_type != DATA_VALUE && tag_obj.object_type != DATA_POINT )
      {
	WelvirioGlobal.ErrorHandler( "Invalid tag object type", 0, null );
	tag_obj = null;
      }

      // GetIndexInternal gives the element's position in TagList, and that position is used as the
      // row to select.
      if( tag_obj != null )
      {
	/* Update the list selection to the current tag */
	SelectListElem( message_obj, tag_list.GetIndexInternal( tag_obj ) );
      }
    }
  }

  res_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
	message_obj, "SelectedTagObjectRef", WELVIRIO_OBJECT, true, false, false );
  if( res_ref != null )
    ((WelvirioResourceReference)res_ref).object_cs = tag_obj;
}

/// <summary>
/// Works like SetBrowserTag for alarms: it searches AlarmList by name, accepts only data values and
/// stores the result in SelectedAlarmObjectRef.
/// </summary>
internal void SetBrowserAlarm( WelvirioObject viewport, WelvirioObject message_obj, string string_cs )
{
  WelvirioObject alarm_list;
  WelvirioObject alarm_obj = null;
  WelvirioObject res_ref;

  if( string_cs == null || string_cs.Length == 0 )
  {
    alarm_obj = null;
  }
  else
  {
    if( "$unnamed".Equals( string_cs ) )
	string_cs = "";

    alarm_list = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( message_obj, "AlarmList", WELVIRIO_OBJECT, false, false, false );
    if( alarm_list == null )
      alarm_obj = null;
    else
    {
      alarm_obj = WelvirioDynArray.cpFindAlarm( alarm_list, string_cs, 0 );

      if( alarm_obj == null )
      {
	WelvirioGlobal.ErrorHandler( "Alarm not found", SEVERE_ERROR, null );
	alarm_obj = null;
      }
      else if( alarm_obj.object_type != DATA_VALUE )
      {
	WelvirioGlobal.ErrorHandler( "Invalid alarm object type", 0, null );
	alarm_obj = null;
      }

      if( alarm_obj != null )
      {
	/* Update the list selection to the current alarm */
	SelectListElem( message_obj, alarm_list.GetIndexInternal( alarm_obj ) );
      }
    }
  }

  res_ref = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(
    message_obj, "SelectedAlarmObjectRef", WELVIRIO_OBJECT, true, false, false );
  if( res_ref != null )
    ((WelvirioResourceReference)res_ref).object_cs = alarm_obj;
}

/// <summary>
/// A non-negative index selects that row; a negative one, as when no element matched, clears the
/// list selection.
/// </summary>
internal void SelectListElem( WelvirioObject message_obj, int list_index )
{
  object list_widget;

  list_widget = GetBrowserListWidget( message_obj );
  if( list_widget == null )
    return;

  if( list_index >= 0 )
    WelvirioAWT.ListSetItemState( list_widget, false, list_index, LIST_ITEM_SELECTED );
  else
    WelvirioAWT.ListClearSelection( list_widget, false );
}

/// <summary>
/// Returns the tag attached to a data value or data point. For WELVIRIO_TAG_ANY either parent type is
/// accepted. A missing tag is reported only when allow_no_tag is false.
/// </summary>
internal static WelvirioObject obGetTag( WelvirioObject tag_parent, int tag_type, bool allow_no_tag )
{
  WelvirioObject tag;

  if( tag_parent == null )
    return null;

  // WELVIRIO_TAG accepts only a data value and the export types only a data point. Any other tag
  // type or parent is reported and gives null.
  switch( tag_type )
  {
    case WELVIRIO_TAG :
    if( tag_parent.object_type != DATA_VALUE )
    {
      WelvirioGlobal.ErrorHandler( "Invalid data tag parent.", 0, null );
      return null;
    }
    tag = ((WelvirioDataValue)tag_parent).tag_obj;
    break;

    case WELVIRIO_EXPORT_TAG :
    case WELVIRIO_EXPORT_DYN_TAG :
    if( tag_parent.object_type != DATA_POINT )
    {
      WelvirioGlobal.ErrorHandler( "Invalid export tag list parent.", 0, null );
      return null;
    }
    tag = ((WelvirioDataPoint)tag_parent).tag_obj;
    break;

    case WELVIRIO_TAG_ANY :
    if( tag_parent.object_type == DATA_POINT )
	tag = ((WelvirioDataPoint)tag_parent).tag_obj;
    else if( tag_parent.object_type == DATA_VALUE )
	tag = ((WelvirioDataValue)tag_parent).tag_obj;
    else
    {
      WelvirioGlobal.ErrorHandler( "Invalid tag parent type.", 0, null );
      return null;
    }

    break;

    default :
    WelvirioGlobal.ErrorHandler( "Invalid tag list type.", 0, null );
    return null;
  }

  if( tag == null )
  {
    if( !allow_no_tag )
      WelvirioGlobal.ErrorHandler( "Null tag object.", 0, null );
    return null;
  }

  return tag;
}

/// <summary>
/// Any change of the list's selected index is handled as a single selection.
/// </summary>
internal void SelectionChangedCS( object source, EventArgs e )
{
  BrowserCallback( true, false );
}

internal void MouseDoubleClickCS( object sender, MouseEventArgs e )
{
  // IndexFromPoint returns -1 (ListBox.NoMatches) when the click is not over an item, so double
  // clicks on empty space are ignored.
  int index = ((ListBox)list).IndexFromPoint( e.Location );
  if( index != -1 )
    BrowserCallback( true, true );
}

/// <summary>
/// Unsubscribing with new delegate instances works because delegates with the same target and
/// method compare equal. Clearing list makes a second call do nothing.
/// </summary>
private void DetachListCallbacks()
{
  if( list == null )
    return;

  ((ListBox)list).SelectedIndexChanged -= new EventHandler( SelectionChangedCS );
  ((ListBox)list).MouseDoubleClick -= new MouseEventHandler( MouseDoubleClickCS );
  list = null;
}

}
}
