/*
 * Connects a screen object to its Windows Forms shell and widget and manages their lifetime,
 * drawing, events, pan/zoom and shared timers. scOpen builds the shell, then the widget, then the
 * effective hints, and scClose undoes those steps in reverse order. Each paint, mouse, key and
 * geometry event of the widget goes through MainEH. MainEH reaches drawing through scDrawGraphics,
 * which gets its target from scSetDrawable: the paint Graphics or a Graphics over the
 * double-buffer bitmap, with ownership tracked by the free flags. Pan and zoom commands go through
 * vpSetZoom, which passes some to GIS or chart variants. Mouse drags use vpHandleZoom and the
 * Start* fields in WelvirioGlobal, and scrollbar state comes from vpGetPanInfo.
 */
using WelvirioTextHandler = MiveMex.WelvirioNTextHandler;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace MiveMex
{
/// <summary>
/// Static helpers only. Screen and viewport state lives in the WelvirioScreen and WelvirioViewport
/// objects passed in and in WelvirioGlobal, apart from the three static fields declared below.
/// </summary>
internal class WelvirioXScreen
{
    /// <summary>
    /// Used by vpSetPan to decide where a scrollbar displacement is applied: a matrix translation,
    /// the GIS center or the chart's own pan.
    /// </summary>
    private const int TYPE_DEFAULT = 0;
    private const int TYPE_GIS = 1;
    private const int TYPE_CHART = 2;

    /// <summary>
    /// The &amp;&amp; short-circuits, so no widget is built when the shell step fails. A failure
    /// runs scClose, which tolerates a partly built screen because each unset step checks for null.
    /// Hints are parsed last, so scParseHints can read the widget type and the parent screen.
    /// </summary>
    internal static bool scOpen(WelvirioObject scr)
    {
	if (scSetShell(scr) && scSetWidget(scr))
	{
	    scParseHints(scr);
	    return true;
	}
	else
	{
	    scClose(scr);
	    return false;
	}
    }


    /// <summary>
    /// The double buffer is released and the region dropped before the widget goes. The widget is
    /// removed before the shell because for a top-level screen the widget is the shell form itself.
    /// In that case scUnsetWidget skips disposal and leaves it to scUnsetShell.
    /// </summary>
    internal static void scClose(WelvirioObject scr)
    {
	scUnsetDoubleBuffer(scr);
	WelvirioXDraw.DestroyRegion(scr);
	scUnsetWidget(scr);
	scUnsetShell(scr);
    }


    /// <summary>
    /// Walks up parent_screen while the current screen has top_shell_type zero and returns the last
    /// screen reached. Example chain: C (type 0) under B (type 0) under A (nonzero). Starting at C,
    /// the loop moves to B, then to A, then stops because A's type is nonzero, and returns A. If a
    /// type-zero screen has no parent, that screen itself is returned.
    /// </summary>
    internal static WelvirioObject GetTopScreen(WelvirioObject screen)
    {
	WelvirioScreen scr = (WelvirioScreen)screen;
	WelvirioObject last_screen;

	for (last_screen = scr; scr.top_shell_type == 0 &&
	     (scr = (WelvirioScreen)scr.parent_screen) != null; last_screen = scr);
	
	return last_screen;
    }

    /// <summary>
    /// Accepts a screen, or a viewport that is resolved to its screen; any other object type
    /// produces a warning and no change. With set_attr the title is also stored in screen_name,
    /// which scSetShell copies into a newly created form. A screen that shares a shell retitles the
    /// shared window.
    /// </summary>
    internal static void obSetTitle(WelvirioObject object_cs, string title,
				    bool set_attr)
    {
	WelvirioScreen scr;
	
	switch (object_cs.object_type)
	{
	case WelvirioObject.SCREEN:
	    scr = (WelvirioScreen)object_cs;
	    break;
	case WelvirioObject.VIEWPORT:
	    scr = (WelvirioScreen)((WelvirioViewport)object_cs).screen;
	    break;
	default:
	    WelvirioGlobal.ErrorHandler("Invalid object type in SetTitle.",
				   WelvirioObject.WARNING, null);
	    return;
	}

	if (set_attr)
	    scr.screen_name = title;

	// The shell is null before scSetShell runs, after scUnsetShell, or when display setup made
	// scSetShell return early, so only the stored name changes then.
	if (scr.shell == null)
	    return;
	scr.shell.Text = title;
    }

    /// <summary>
    /// While this is above zero, MainEH ignores expose events for every screen whose widget is not
    /// a text entry or text edit box.
    /// </summary>
    internal static int TextBoxLock = 0;
    /// <summary>
    /// Created on the first LEAVE that finds a move-highlighted object and reused afterwards. The
    /// Active flag tells ENTER and LEAVE whether the timer must be stopped.
    /// </summary>
    internal static object EraseMoveHighlightTimer = null;
    internal static bool EraseMoveHighlightTimerActive = false;

    /// <summary>
    /// Chooses the form that hosts the screen. With a parent widget it is that widget's top-level
    /// control, and a child screen with top_shell_type zero shares its parent's shell. Otherwise a
    /// new WelvirioCSShell form is created. The new form is hidden and positioned manually so the
    /// hint coordinates are used instead of Windows default placement. During display setup it
    /// returns true without touching anything.
    /// </summary>
    internal static bool scSetShell(WelvirioObject scr)
    {
	WelvirioScreen widget;

	if (WelvirioGlobal.display_setup)
	    return true;
	widget = (WelvirioScreen)scr;

	if (widget.parent_widget != null)
	    widget.shell = widget.parent_widget.TopLevelControl;
	else if (widget.parent_screen != null && widget.top_shell_type == 0)
	    widget.shell = ((WelvirioScreen)widget.parent_screen).shell;
        else
	{
	    Form sh;

	    sh = new WelvirioCSShell(scr);
	    sh.TopLevel = true;
	    sh.Text = widget.screen_name;
	    widget.shell = sh;
	    // Palette-like windows stay above other windows and have no maximize or minimize buttons.
	    if (widget.top_shell_type == WelvirioObject.TOP_PALETTE_LIKE)
	    {
		sh.TopMost = true;
		sh.MaximizeBox = false;
		sh.MinimizeBox = false;
	    }

	    sh.StartPosition = FormStartPosition.Manual;
	    widget.shell.Hide();

	    // Hints above 10 are used as given, and smaller ones go through scAdjustedHint, which
	    // gives a top-level window at least 50. Example: width_hint 8 gives 50 and width_hint 11
	    // gives 11. When ask_for_origin is set only the size is applied, because scSetBounds
	    // changes a top-level form's location only when Location is in the flags.
	    if (!widget.ask_for_origin)
		scSetBounds(widget.shell,
			    widget.x_orig_hint, widget.y_orig_hint,
			    widget.width_hint > 10 ? widget.width_hint :
			            scAdjustedHint(scr, widget.width_hint),
			    widget.height_hint > 10 ? widget.height_hint :
			            scAdjustedHint(scr, widget.height_hint),
			    BoundsSpecified.All);
	    else
	    {
		scSetBounds(widget.shell, 0, 0,
			    widget.width_hint > 10 ? widget.width_hint :
			            scAdjustedHint(scr, widget.width_hint),
			    widget.height_hint > 10 ? widget.height_hint :
			            scAdjustedHint(scr, widget.height_hint),
			    BoundsSpecified.Size);
	    }
	}
	return true;
    }

    /// <summary>
    /// Disposes the form only for a screen with no parent widget that is not a TOP_NO_SHELL child;
    /// a shell borrowed from a parent is just dropped by clearing the reference. Controls are
    /// cleared first because disposing a form disposes its child controls, and those children
    /// belong to other screens.
    /// </summary>
    internal static void scUnsetShell(WelvirioObject scr)
    {
	WelvirioScreen widget;

	if (WelvirioGlobal.display_setup)
	    return;
	widget = (WelvirioScreen)scr;

	if (widget.parent_widget == null &&
	    (widget.parent_screen == null ||
	     widget.top_shell_type != WelvirioObject.TOP_NO_SHELL) &&
	    widget.shell != null)
	{
	    widget.shell.Controls.Clear();
	    ((Form)widget.shell).Close();
	    widget.shell.Dispose();
	}
	widget.shell = null;
    }

    /// <summary>
    /// The parent control is the explicit parent_widget, or the parent screen's widget for a
    /// TOP_NO_SHELL child, or none. With no parent the screen draws straight onto its shell form,
    /// so the widget is the shell. That case accepts only SW_NONE and SW_USER quietly and warns for
    /// other widget types but still proceeds.
    /// </summary>
    internal static bool scSetWidget(WelvirioObject scr)
    {
	WelvirioScreen screen;
	WelvirioObject viewport;
	Control parent;
	bool top;

	top = false;
	screen = (WelvirioScreen)scr;
	viewport = screen.viewport;

	if (screen.parent_widget != null)
	    parent = screen.parent_widget;
	else if (screen.parent_screen != null &&
		 screen.top_shell_type == WelvirioObject.TOP_NO_SHELL)
	    parent = ((WelvirioScreen)screen.parent_screen).widget;
	else
	    parent = null;

	if (parent == null)
	{
	    top = true;
	    switch (screen.widget_type)
	    {
	    case WelvirioObject.SW_NONE:
	    case WelvirioObject.SW_USER:
		break;
	    default:
		WelvirioGlobal.ErrorHandler("Top level Form must use WidgetType=" +
				       "DrawingArea", WelvirioObject.WARNING, null);
		break;
	    }
	}

	// A non-top screen gets a native control chosen by widget_type. Most of them are Welvirio
	// subclasses built with the screen, so their events can be routed back to it.
	if (top)
	    screen.widget = screen.shell;
	else
	{
	    Control w_parent;
	    
	    if (parent != null)
		w_parent = parent;
	    else
		w_parent = screen.shell;

	    switch (screen.widget_type)
	    {
	    case WelvirioObject.SW_PUSHBUTTON:
	    {
		Button newButton;
		newButton = new WelvirioCSButton(scr);
		// The push button caption comes from the viewport's name.
		newButton.Text = viewport.name;
		screen.widget = newButton;
		break;
	    }
	    case WelvirioObject.SW_TOGGLE:
	    {
		CheckBox newCheckBox;
		newCheckBox = new WelvirioCSCheckBox(scr);
		newCheckBox.ThreeState = false;
		screen.widget = newCheckBox;
		break;
	    }
	    // The menu bar is a plain MenuStrip and is the only control here created without a
	    // reference to the screen.
	    case WelvirioObject.SW_MENU_BAR:
		screen.widget = new MenuStrip();
		break;
	    case WelvirioObject.SW_OPTION_MENU:
	    {
		ComboBox menu;
		menu = new WelvirioCSComboBox(scr);
		menu.DropDownStyle = ComboBoxStyle.DropDownList;
		screen.widget = menu;
		break;
	    }
	    // Scrollbars and sliders of one orientation use the same control class.
	    case WelvirioObject.SW_H_SCROLLBAR:
	    case WelvirioObject.SW_H_SLIDER:
		screen.widget = new WelvirioCSHScrollBar(scr);
		break;
	    case WelvirioObject.SW_V_SCROLLBAR:
	    case WelvirioObject.SW_V_SLIDER:
		screen.widget = new WelvirioCSVScrollBar(scr);
		break;
	    case WelvirioObject.SW_BUT_LEFT:
	    {
		Button newButton;
		newButton = new WelvirioCSButton(scr);
		newButton.Text = "Left";	// NON-NLS
		screen.widget = newButton;
		break;
	    }
	    case WelvirioObject.SW_BUT_RIGHT:
	    {
		Button newButton;
		newButton = new WelvirioCSButton(scr);
		newButton.Text = "Right";		// NON-NLS
		screen.widget = newButton;
		break;
	    }
	    case WelvirioObject.SW_BUT_UP:
	    {
		Button newButton;
		newButton = new WelvirioCSButton(scr);
		newButton.Text = "Up";		// NON-NLS
		screen.widget = newButton;
		break;
	    }
	    case WelvirioObject.SW_BUT_DOWN:
	    {
		Button newButton;
		newButton = new WelvirioCSButton(scr);
		newButton.Text = "Down";		// NON-NLS
		screen.widget = newButton;
		break;
	    }
	    case WelvirioObject.SW_TEXT_ENTRY:
		screen.widget = new WelvirioCSTextBox(scr);
		break;
	    case WelvirioObject.SW_TEXT_EDIT:
	    {
		TextBox newTextBox;
		newTextBox = new WelvirioCSTextBox(scr);
		newTextBox.Multiline = true;
		newTextBox.AcceptsReturn = true;
		screen.widget = newTextBox;
		break;
	    }
	    case WelvirioObject.SW_LABEL:
	    {
		int thickness;
		int sh_th;
		Label label;
		
		// Reads the border thickness from the viewport and the shadow thickness from the
		// viewport's screen. A thickness of zero or less gives no border; otherwise a zero shadow
		// gives a single line and any other shadow gives a 3D border. Example: thickness 2 and
		// shadow 0 give FixedSingle.
		thickness = (int)((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioViewport)viewport).thick_obj).data_obj).value;
		sh_th = (int)((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioScreen)((WelvirioViewport)viewport).screen).shadow_thickness_obj).data_obj).value;

		label = new WelvirioCSLabel(scr);
		label.TextAlign = ContentAlignment.MiddleCenter;
		label.Text = viewport.name;

		if (thickness <= 0)
		    label.BorderStyle = BorderStyle.None;
		else if (sh_th == 0)
		    label.BorderStyle = BorderStyle.FixedSingle;
		else
		    label.BorderStyle = BorderStyle.Fixed3D;
		screen.widget = label;
		break;
	    }
	    case WelvirioObject.SW_LIST_VSB:
	    case WelvirioObject.SW_LIST_MULTI:
	    case WelvirioObject.SW_LIST_EXTENDED:
	    {
		ListBox listBox;
		
		// One list class serves all three list types; only the selection mode differs.
		listBox = new WelvirioCSListBox(scr);
		switch (screen.widget_type)
		{
		case WelvirioObject.SW_LIST_MULTI:
		    listBox.SelectionMode = SelectionMode.MultiSimple;
		    break;
		case WelvirioObject.SW_LIST_EXTENDED:
		    listBox.SelectionMode = SelectionMode.MultiExtended;
		    break;
		default:
		    listBox.SelectionMode = SelectionMode.One;
		    break;
		}
		screen.widget = listBox;
		break;
	    }
	    case WelvirioObject.SW_GROUP_BOX:
	    {
		GroupBox box;
		// AutoSize is turned off so the group box keeps the hinted size instead of shrinking to
		// its content.
		box = new WelvirioCSGroupBox(scr);
		box.AutoSize = false;
		screen.widget = box;
		break;
	    }
	    // Every other widget type, including drawing areas, gets a generic user control to draw
	    // on.
	    default:
	    {
		UserControl widget;
		widget = new WelvirioCSUserControl(scr);
		screen.widget = widget;
		break;
	    }
	    }

	    // Size and location are set in two calls. The size uses the same rule of 10 and
	    // scAdjustedHint as the shell, but with per-widget-type minimums.
	    scSetBounds(screen.widget, 0, 0,
			screen.width_hint > 10 ? screen.width_hint :
			  scAdjustedHint(scr, screen.width_hint),
			screen.height_hint > 10 ? screen.height_hint :
			  scAdjustedHint(scr, screen.height_hint),
			BoundsSpecified.Size);

	    // Children of a parent widget or of a TOP_NO_SHELL parent screen are placed at their
	    // origin hints; any other case is placed at 0,0.
	    if (screen.parent_widget != null ||
		(screen.parent_screen != null &&
		 screen.top_shell_type == WelvirioObject.TOP_NO_SHELL))
		scSetBounds(screen.widget, screen.x_orig_hint,
			    screen.y_orig_hint, 0, 0,
			    BoundsSpecified.Location);
	    else
		scSetBounds(screen.widget, 0,
			    0, 0, 0, BoundsSpecified.Location);
	    
	    // The control is hidden before it is added to the parent, so nothing appears until scMap
	    // shows it.
	    if (w_parent != null)
	    {
		screen.widget.Visible = false;
		w_parent.Controls.Add(screen.widget);
	    }
	}

	return true;
    }

    /// <summary>
    /// The widget is disposed unless it is the shell, which scUnsetShell handles. Its children are
    /// cleared first for the same reason as in scUnsetShell, and it is detached from its parent
    /// before disposal. Both drawables are then set to null, which disposes any Graphics the screen
    /// created for itself.
    /// </summary>
    internal static void scUnsetWidget(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.widget != null && screen.widget != screen.shell)
	{
	    screen.widget.Controls.Clear();
	    Control parent;
	    parent = screen.widget.Parent;
	    if (parent != null)
		parent.Controls.Remove(screen.widget);
	    screen.widget.Dispose();
	}
	screen.widget = null;
	scDrawableSet(scr, (Graphics)null, false);
	scRealDrawableSet(scr, (Graphics)null, false);
    }

    /// <summary>
    /// Applies the geometry hints again. Nothing happens when no_geometry is set, or for a
    /// top-level window that has already been mapped once, so a window the user has moved or
    /// resized is not moved back. A top-level window gets position and size on the shell and size
    /// on its widget. Any other screen gets full bounds on its widget.
    /// </summary>
    internal static void scResize(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.no_geometry ||
	    (screen.parent_widget == null &&
	     (screen.parent_screen == null ||
	      screen.top_shell_type != WelvirioObject.TOP_NO_SHELL) &&
	     screen.was_mapped_once))
	    return;

	if (screen.parent_widget == null &&
	    (screen.parent_screen == null ||
	     screen.top_shell_type != WelvirioObject.TOP_NO_SHELL))
	{
	    scSetBounds(screen.shell,
			screen.x_orig_hint, screen.y_orig_hint,
			screen.width_hint > 10 ? screen.width_hint :
			       scAdjustedHint(scr, screen.width_hint),
			screen.height_hint > 10 ? screen.height_hint :
			       scAdjustedHint(scr, screen.height_hint),
			BoundsSpecified.All);

	    scSetBounds(screen.widget, 0, 0,
			screen.width_hint > 10 ? screen.width_hint :
	              scAdjustedHint(scr, screen.width_hint),
			screen.height_hint > 10 ? screen.height_hint :
			      scAdjustedHint(scr, screen.height_hint),
			BoundsSpecified.Size);
	}
	else
	{
	    switch (screen.widget_type)
	    {
	    default:
		scSetBounds(screen.widget,
			    screen.x_orig_hint, screen.y_orig_hint,
			    screen.width_hint > 10 ? screen.width_hint :
			       scAdjustedHint(scr, screen.width_hint),
			    screen.height_hint > 10 ? screen.height_hint :
			       scAdjustedHint(scr, screen.height_hint),
			    BoundsSpecified.All);
		break;
	    }
	}
    }


    /// <summary>
    /// Returns at once if the screen is already mapped. A top-level window only shows its shell,
    /// and for it the widget is that shell.
    /// </summary>
    internal static void scMap(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.was_mapped)
	    return;

	if (screen.parent_widget == null &&
	    (screen.parent_screen == null ||
	     screen.top_shell_type != WelvirioObject.TOP_NO_SHELL))
	{
	    // On the first map of a top-level window that has a parent screen, the origin hint is
	    // treated as relative to the parent and shifted by the parent's root origin. It is then
	    // clamped to between 0 and the screen size minus 100. Example: parent at (300,200) and
	    // hint (50,40) give (350,240), and on a 1920-wide display an x of 2200 becomes 1820. The
	    // shifted values are written back into the hints, which is why this happens only once.
	    if (screen.parent_screen != null &&
		!screen.was_mapped_once)
	    {
		Point pt;
		Size size;

		pt = WelvirioCS.GetRootOrigin(screen.parent_screen, false);
		screen.x_orig_hint += pt.X;
		screen.y_orig_hint += pt.Y;

		size = WelvirioCS.getScreenSize();

		if (screen.x_orig_hint < 0)
		    screen.x_orig_hint = 0;
		else if (screen.x_orig_hint > size.Width - 100)
		    screen.x_orig_hint = size.Width - 100;

		if (screen.y_orig_hint < 0)
		    screen.y_orig_hint = 0;
		else if (screen.y_orig_hint > size.Height - 100)
		    screen.y_orig_hint = size.Height - 100;

		scSetBounds(screen.shell, screen.x_orig_hint,
			    screen.y_orig_hint, 0, 0,
			    BoundsSpecified.Location);
	    }
	    screen.shell.Show();
	}
        screen.widget.Show();

	// was_mapped allows a later unmap and remap; was_mapped_once keeps the origin shift and
	// scResize's skip from being applied again.
	screen.was_mapped = true;
	screen.was_mapped_once = true;
    }

    /// <summary>
    /// Acts only while the widget is visible. A top-level window hides its whole shell and a child
    /// hides only its control. was_mapped is cleared so the next scMap shows it again, and
    /// was_mapped_once is kept.
    /// </summary>
    internal static void scUnmap(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.widget.Visible)
	{
	    if (screen.parent_widget == null &&
		(screen.parent_screen == null ||
		 screen.top_shell_type != WelvirioObject.TOP_NO_SHELL))
		screen.shell.Hide();
	    else
		screen.widget.Hide();

	    screen.was_mapped = false;
	}
    }

    /// <summary>
    /// Any tooltip is aborted before the viewport is sent the Window/DeleteWindow message.
    /// </summary>
    internal static void ProcessDeleteWindow(WelvirioObject viewport)
    {
	WelvirioXTooltip.AbortTooltip(null, true, true, false);
	WelvirioIHUtil.SendMessage(viewport, "Window", "DeleteWindow", null);
    }

    /// <summary>
    /// Called from MainEH after the first successful draw of a screen.
    /// </summary>
    internal static void ProcessFirstExposure(WelvirioObject viewport)
    {
	WelvirioIHUtil.SendMessage(viewport, "Window", "FirstExposure", null);
    }

    /// <summary>
    /// Turns hints into effective settings. Double buffering follows its hint unless
    /// scNativeWidgetBG reports true, which forces it off. Children of horizontal or vertical paned
    /// windows get no_geometry, so scResize leaves their layout alone and scGetWidgetGeometry
    /// copies their actual geometry back into the hints.
    /// </summary>
    internal static void scParseHints(WelvirioObject scr)
    {
	WelvirioScreen widget;

	widget = (WelvirioScreen)scr;

	if (widget.scNativeWidgetBG())
	    widget.double_buffering = false;
	else
	    widget.double_buffering = widget.double_buffering_hint;

	widget.no_geometry = widget.no_geometry_hint;

	if (widget.no_geometry == false && widget.parent_screen != null)
	{
	    switch (((WelvirioScreen)widget.parent_screen).widget_type)
	    {
	    case WelvirioObject.SW_H_PANED_WINDOW:
	    case WelvirioObject.SW_V_PANED_WINDOW:
	    	widget.no_geometry = true;
		break;
	    }
	}
    }


    internal static void scSendLastExpose(WelvirioObject scr)
    {
    }

    /// <summary>
    /// Central handler for every event of a screen's widget. It first drops the event unless the
    /// screen and viewport are set up, the event came from the screen's current widget and an
    /// expose box exists. Next it handles the event by type, then re-reads geometry for map, resize
    /// and move. After that it forwards the event to the viewport's message handling unless that
    /// was already done, and finally calls the second trace callback.
    /// </summary>
    internal static void MainEH(Control widget, WelvirioObject scr,
				WelvirioEvent event_cs, Graphics graphics)
    {
	WelvirioCube box;
	WelvirioObject viewport;
	bool redraw;
	int width, height;
	int event_id;
	// Window-level events are forwarded at the end even if the setup checks would fail by then.
	bool vp_event = false;
	bool msg_sent = false;
	bool check_geometry = false;
	int button;

	event_id = event_cs.getID();
	
	switch (event_id)
	{
	case WelvirioEvent.EXPOSE:
	case WelvirioEvent.FIRST_EXPOSE:
	case WelvirioEvent.MAP:
	case WelvirioEvent.UNMAP:
	case WelvirioEvent.RESIZE:
	case WelvirioEvent.MOVE:
	case WelvirioEvent.EXPOSE_ONLY:
	    vp_event = true;
	    break;
	}
	
	viewport = ((WelvirioViewported)scr).viewport;

	// The same checks are repeated after the trace callback, because the callback runs outside
	// this class and the screen may have changed.
	if (!scr.is_setup || !viewport.is_setup || !scr.display_setup_done || !viewport.display_setup_done ||
	    ((WelvirioScreen)scr).widget != widget ||
	    ((WelvirioScreen)scr).expose_box == null)
	    return;

	if (WelvirioGlobal.trace_cb != null && ((WelvirioViewport)viewport).trace_callback_vp != null)
	    WelvirioGlobal.trace_cb.Callback(viewport, event_cs, 1);

	if (!scr.is_setup || !viewport.is_setup || !scr.display_setup_done || !viewport.display_setup_done ||
	    ((WelvirioScreen)scr).widget != widget ||
	    ((WelvirioScreen)scr).expose_box == null)
	    return;

	switch (event_id)
	{
	case WelvirioEvent.EXPOSE:
	case WelvirioEvent.FIRST_EXPOSE:
	case WelvirioEvent.EXPOSE_ONLY:
	    // While TextBoxLock is held, only text entry and text edit screens repaint.
	    if (TextBoxLock > 0 &&
		((WelvirioScreen)scr).widget_type != WelvirioObject.SW_TEXT_ENTRY &&
		((WelvirioScreen)scr).widget_type != WelvirioObject.SW_TEXT_EDIT)
		return;

	    // On the first paint, if there is no double buffer yet, the bitmap is created. If no
	    // resize has happened, the screen transform is also built for the current size so the draw
	    // uses real dimensions.
	    if (!((WelvirioScreen)scr).got_first_exposure &&
		((WelvirioScreen)scr).double_buffer_pixmap == null)
	    {
		scSetDoubleBuffer(scr);

		if (!((WelvirioScreen)scr).got_first_resize)
		{
		    ((WelvirioScreen)scr).got_first_resize = true;
		    ((WelvirioScreen)scr).scXfSetup();
		    ((WelvirioScreen)scr).screen_xform.obChangeLocalVP(viewport);
		}
	    }
	    ((WelvirioScreen)scr).visible = true;
	    ((WelvirioScreen)scr).was_visible_once = true;

	    if (((WelvirioScreen)scr).wait_for_exposure)
	    {
		WelvirioObject scl;

		((WelvirioScreen)scr).wait_for_exposure = false;

		// This is to fix potential problems, in case the child window
		// is raised before the parent window:
		// propagate exposure (need both visible and !wait_for_exposure).
		
		for (scl = scr;
		     (scl = ((WelvirioScreen)scl).parent_screen) != null;)
		{
		    /* Stop if already exposed. */
		    if (((WelvirioScreen)scl).visible &&
			!((WelvirioScreen)scl).wait_for_exposure)
			break;
    
		    ((WelvirioScreen)scl).visible = true;
		    ((WelvirioScreen)scl).wait_for_exposure = false;

		    // An ancestor that was marked exposed here may never have had its own first paint, so
		    // it gets a double buffer now.
		    if (((WelvirioScreen)scl).double_buffer_pixmap == null)
			scSetDoubleBuffer(scl);
		}
	    }

	    redraw = true;
	    ((WelvirioScreen) scr).some_exposes_to_draw = true;

	    // After a resize, scResizeScreen has already dropped the regions and flagged a full
	    // viewport update, so the paint clip rectangle is not added to the expose region.
	    if (!((WelvirioScreen)scr).was_resized)
		WelvirioXDraw.scAddExposeBoxToRegion(scr,
			    ((PaintEventArgs)event_cs.event_args).ClipRectangle);
	    if (redraw)
	    {
		scDrawGraphics(scr, false, graphics);

		// FirstExposure is sent once, after the first draw, so handlers see a drawn screen.
		if (!((WelvirioScreen)scr).got_first_exposure)
		{
		    ((WelvirioScreen)scr).got_first_exposure = true;
		    ProcessFirstExposure(viewport);
		}
	    }
	    break;
	case WelvirioEvent.ENTER:
	    // While the first tooltip motion is pending and tooltips are on, enter and leave events
	    // are ignored, which keeps a tooltip from closing as soon as it opens.
	    if (WelvirioXTooltip.FirstTooltipMotion &&
		WelvirioXTooltip.TooltipType != WelvirioObject.TOOLTIP_NONE)
		break;
	    WelvirioXTooltip.AbortTooltip(null, false, true, false);
	    
	    ProcessModifiers(event_cs, false, false);

	    // Re-entering stops a pending highlight erase, so the highlight stays while the pointer is
	    // inside.
	    if (EraseMoveHighlightTimerActive)
	    {
		WelvirioUtilTimer.StopTimer(EraseMoveHighlightTimer);
		EraseMoveHighlightTimerActive = false;
	    }
	    break;
	case WelvirioEvent.LEAVE:
	{
	    WelvirioObject src;

	    if (WelvirioXTooltip.FirstTooltipMotion &&
		WelvirioXTooltip.TooltipType != WelvirioObject.TOOLTIP_NONE)
		break;
	    WelvirioXTooltip.AbortTooltip(null, false, true, false);
	    
	    ProcessModifiers(event_cs, false, false);

	    if (EraseMoveHighlightTimerActive)
	    {
		WelvirioUtilTimer.StopTimer(EraseMoveHighlightTimer);
		EraseMoveHighlightTimerActive = false;
	    }
	    // Leaving with a highlighted object starts the shared erase timer, which is created once
	    // with interval 10. An ENTER that arrives before it fires stops it.
	    if (WelvirioXTooltip.MoveHighlightObj != null)
	    {
		if (EraseMoveHighlightTimer == null)
		    EraseMoveHighlightTimer =
			      WelvirioUtilTimer.CreateTimer(10, false,
			          new WelvirioEraseMoveHighlightTimerCallback(viewport));
		WelvirioUtilTimer.StartTimer(EraseMoveHighlightTimer, 0, false);
		EraseMoveHighlightTimerActive = true;
	    }

	    /* Erase the chart's cross hair. */
	    src = ((WelvirioViewport)viewport).zoom_obj;
	    // The cross-hair is erased only if one is currently drawn.
	    if (src != null && src.object_type == WelvirioObject.CHART &&
		((WelvirioChartArea)((WelvirioChart)src).chart_area).cross_hair_drawn)
		((WelvirioChart)src).chUpdateCrossHair(0, 0, false);
	    break;
	}
	case WelvirioEvent.MOTION:
	case WelvirioEvent.DRAG:
	{
	    // The three pan scrollbar viewports are skipped, so moving over them drives neither
	    // tooltips nor zoom.
	    if (viewport.name != null &&
		(viewport.name.Equals("WelvirioPanX") ||	// NON-NLS
		 viewport.name.Equals("WelvirioPanY") ||	// NON-NLS
	         viewport.name.Equals("WelvirioPanSpacer")))	// NON-NLS
		break;
	    
	    if (WelvirioXTooltip.FirstTooltipMotion &&
		WelvirioXTooltip.TooltipType != WelvirioObject.TOOLTIP_NONE)
		break;
	    ProcessModifiers(event_cs, false, false);

	    // In IH_MODE a chart zoom object makes its cross-hair follow the pointer.
	    if(WelvirioGlobal.run_mode == WelvirioObject.IH_MODE)
	    {
		WelvirioObject src;
		src = ((WelvirioViewport)viewport).zoom_obj;
		if(src != null && src.object_type == WelvirioObject.CHART)
		    ((WelvirioChart)src).chUpdateCrossHair(
			                ((MouseEventArgs)event_cs.event_args).X,
			                ((MouseEventArgs)event_cs.event_args).Y,
			                true);
	    }
	    
	    /* See if in zoom mode. */
	    if (((WelvirioViewport)viewport).zoom_mode != WelvirioViewport.ZOOM_OFF)
	    {
		// While a zoom rectangle exists or a pan drag has its start point, the motion belongs to
		// the drag and tooltip processing is skipped.
		vpHandleZoom(viewport, event_cs);

		if (((WelvirioViewport)viewport).zoom_rect != null ||
		    WelvirioGlobal.StartPoint != null)
		    break;
	    }
	    
	    int status;

	    status = 0;

	    WelvirioObject tt_src;
	    tt_src = WelvirioXTooltip.GetTooltipViewport(viewport,
		              WelvirioXTooltip.TOOLTIP_MOUSE_OVER);
	    // With a mouse-over tooltip viewport, the status bits returned by ProcessMouseOver decide
	    // which parts AbortTooltip keeps. For example, a set TT_MOUSE_MOVED bit passes false as
	    // the second argument. Without such a viewport the status stays 0 and both flags are true.
	    if (tt_src != null)
	    {
		status = WelvirioXTooltip.ProcessMouseOver(tt_src, viewport,
		                   Interaction.MOTION, (MouseEventArgs)event_cs.event_args);
	    }
	    else
	    {
		event_cs = scCompressMotionEvents(event_cs);
	    }
	    
	    WelvirioXTooltip.AbortTooltip(null,
				     (status & WelvirioXTooltip.TT_MOUSE_MOVED) == 0,
				     (status & WelvirioXTooltip.TT_QUERY_CHANGED) == 0,
				     false);

	    // A hover tooltip timer is created once and restarted on every motion, so the tooltip
	    // waits for the pointer to stop.
	    if (WelvirioXTooltip.GetTooltipViewport(viewport,
				     WelvirioXTooltip.TOOLTIP_HOVER) != null)
	    {
		if (WelvirioXTooltip.TooltipTimer == null)
		    WelvirioXTooltip.CreateTooltipTimer();
		WelvirioXTooltip.RestartTooltipTimer(viewport,
				      WelvirioXTooltip.TOOLTIP_HOVER, event_cs);
	    }
	    break;
	}
	case WelvirioEvent.UNMAP:
	    // On unmap, tooltips are aborted, the screen is marked hidden, and the drawing below the
	    // viewport is told with a VP_UPDATE_UNMAP update message. The message comes from a cache
	    // and goes back to it under SH_UPDATE_VP_MSG.
	    WelvirioXTooltip.AbortTooltip(viewport, true, true, true);
	    ((WelvirioScreen)scr).is_mapped = false;
	    ((WelvirioScreen)scr).visible = false;

	    WelvirioMessage msg;
	    msg = WelvirioUtil.NewMessage(WelvirioObject.UPDATE_VIEWPORTS_MESSAGE);
	    ((WelvirioUpdateViewportsMessage)msg).call_code =
				      WelvirioObject.VP_UPDATE_UNMAP;
	    ((WelvirioViewport)viewport).drawn_obj.obSendMessage(msg);
	    WelvirioUtil.FreeCacheObject(msg, WelvirioObject.SH_UPDATE_VP_MSG);
	    msg = null;
	    break;
	case WelvirioEvent.MAP:
	    // On the first map, a screen with no parent screen is raised. A child screen instead flags
	    // its parent viewport with child_vp_vis_change.
	    if (!((WelvirioScreen)scr).was_visible_once)
	    {
		WelvirioObject parent;
		WelvirioObject mvp;
		
		parent = ((WelvirioScreen)scr).parent_screen;

		if (parent == null)
		    ((WelvirioScreen)scr).widget.BringToFront();
		else
		{
		    mvp = ((WelvirioViewported)parent).viewport;
		    ((WelvirioViewport)mvp).child_vp_vis_change = true;
		}
	    }

	    ((WelvirioScreen)scr).is_mapped = true;
	    ((WelvirioScreen)scr).visible = true;
	    ((WelvirioScreen)scr).was_visible_once = true;

	    // Map, resize and move all end in the geometry check after the switch.
	    check_geometry = true;
	    break;
	case WelvirioEvent.RESIZE:
	case WelvirioEvent.MOVE:
	    check_geometry = true;
	    break;
	case WelvirioEvent.BUTTON_PRESS:
	{
	    WelvirioObject curObj;
	    WelvirioObject lowObj;

	    // A press aborts tooltips before the pan scrollbar check, so it also closes a tooltip over
	    // those bars.
	    WelvirioXTooltip.AbortTooltip(null, false, false, false);

	    if (viewport.name != null &&
		(viewport.name.Equals("WelvirioPanX") ||	// NON-NLS
		 viewport.name.Equals("WelvirioPanY") ||	// NON-NLS
	         viewport.name.Equals("WelvirioPanSpacer")))	// NON-NLS
		break;
	    
	    ProcessModifiers(event_cs, false, false);
    
	    if(WelvirioGlobal.run_mode == WelvirioObject.IH_MODE)
	    {
		WelvirioObject src;
		src = ((WelvirioViewport)viewport).zoom_obj;
		if(src != null && src.object_type == WelvirioObject.CHART)
		    ((WelvirioChart)src).chUpdateCrossHair(
			              ((MouseEventArgs)event_cs.event_args).X,
			              ((MouseEventArgs)event_cs.event_args).Y,
			              true);
	    }
    
	    // Button value 1 gives keyboard focus to the viewport for text input.
	    button = GetButton(event_cs);
	    if (button == 1)
		WelvirioTextHandler.XSetFocus(viewport, true);
    
	    /* See if in zoom mode. */
	    if (((WelvirioViewport)viewport).zoom_mode != WelvirioViewport.ZOOM_OFF ||
		(((WelvirioViewport)viewport).zoom_enabled &&
	              (WelvirioGlobal.ControlMod || WelvirioGlobal.ShiftMod)))
		vpHandleZoom(viewport, event_cs);

	    // While a zoom mode is on, including one vpHandleZoom has just started, the press does not
	    // select objects.
	    if (((WelvirioViewport)viewport).zoom_mode != WelvirioViewport.ZOOM_OFF)
		break;

	    WelvirioObject tt_src;
	    tt_src = WelvirioXTooltip.GetTooltipViewport(viewport,
			      WelvirioXTooltip.TOOLTIP_QUERY_CALLBACK);
	    // Selection is computed only for a query-callback tooltip viewport, or in IH_MODE when the
	    // viewport has a select callback.
	    if (tt_src == null &&
		(WelvirioGlobal.run_mode != WelvirioObject.IH_MODE ||
		 ((WelvirioViewport)viewport).select_callback_vp == null))
		break;

	    // Button values 1, 2 and 3 become left, middle and right; other values become MB_USER. The
	    // global is reset to MB_NONE after selection so it does not carry into later events.
	    switch(button)
	    {
	    case 1:
		WelvirioGlobal.SelectionButton = WelvirioObject.MB_LEFT;
		break;
	    case 2:
		WelvirioGlobal.SelectionButton = WelvirioObject.MB_MIDDLE;
		break;
	    case 3:
		WelvirioGlobal.SelectionButton = WelvirioObject.MB_RIGHT;
		break;
	    default:
		WelvirioGlobal.SelectionButton = WelvirioObject.MB_USER;
		break;
	    }
    
	    // Builds the selection of objects under the press point, using pick_resolution as the hit
	    // tolerance.
	    curObj = WelvirioHUtil.XCreateSelection(
				      ((MouseEventArgs)event_cs.event_args).X, 
				      ((MouseEventArgs)event_cs.event_args).Y, 
				 (int)((WelvirioDDataValue)WelvirioGlobal.pick_resolution).value,
					   viewport, viewport);
    
	    if(((WelvirioViewport)viewport).select_callback_vp != null &&
	       WelvirioGlobal.select_cb != null)
	    {
		lowObj = WelvirioHUtil.CreateSelectionNames(((WelvirioViewport)viewport).select_callback_vp,
						       curObj);
		WelvirioGlobal.select_cb.Callback(viewport, lowObj, 0);
	    }

	    if (tt_src != null)
	    {
		// When ProcessInputLast is 0, the event goes to the handlers before tooltip selection
		// processing, and msg_sent stops the second send at the end. For any other value, it is
		// sent at the end, after selection.
		if(((WelvirioDDataValue)WelvirioGlobal.ProcessInputLast).value == 0.0)
		{
		    WelvirioIHUtil.SendObjXMessage(viewport, event_cs);
		    msg_sent = true;
		}
		
		WelvirioXTooltip.obProcessSelectionEvent(tt_src, curObj,
						    WelvirioGlobal.SelectionButton);
	    }
	    WelvirioGlobal.SelectionButton = WelvirioObject.MB_NONE;
	    break;
	}
	case WelvirioEvent.BUTTON_RELEASE:
	    button = GetButton(event_cs);
	    WelvirioXTooltip.AbortTooltip(null, false, false, true);
    
	    // A left-button release is passed to FixStuckButton.
	    if (GetButton(event_cs) == 1)
		WelvirioButtonHandler.FixStuckButton(viewport, true, false);

	    ProcessModifiers(event_cs, false, false);

	    /* See if in zoom mode. */
	    if (((WelvirioViewport)viewport).zoom_mode == WelvirioViewport.ZOOM_OFF)
		break;
	    
	    vpHandleZoom(viewport, event_cs);
	    break;
	case WelvirioEvent.KEY_PRESS:
	    WelvirioXTooltip.AbortTooltip(null, false, false, false);
	    ProcessModifiers(event_cs, false, false);

	    // With zoom enabled, any key press cancels an active zoom or pan and restores the view.
	    if (!((WelvirioViewport)viewport).zoom_enabled)
		break;
	    vpAbortZoomMode(viewport);
	    break;
	case WelvirioEvent.KEY_RELEASE:
	case WelvirioEvent.KEY_TYPED:
	    ProcessModifiers(event_cs, false, false);
	    break;
	}

	// Reads the real widget geometry and resets the screen bounds box to (0,0,0) to
	// (width,height,0). A changed size rebuilds the transform and buffer through scResizeScreen.
	// It also sets was_resized so the next draw repaints everything, and redraws right away if the
	// screen has been exposed.
	if (check_geometry)
	{
	    // During display setup the method returns here, so the event is not forwarded.
	    if (WelvirioGlobal.display_setup)
		return;

	    width = ((WelvirioScreen)scr).width;
	    height = ((WelvirioScreen)scr).height;

	    scGetWidgetGeometry(scr);
	    box = ((WelvirioDrawable)scr).bounds;
	    box.p1.x = 0;
	    box.p1.y = 0;
	    box.p1.z = 0;
	    box.p2.x = ((WelvirioScreen)scr).width;
	    box.p2.y = ((WelvirioScreen)scr).height;
	    box.p2.z = 0;

	    if (width != ((WelvirioScreen)scr).width ||
		height != ((WelvirioScreen)scr).height)
	    {
		((WelvirioScreen)scr).got_first_resize = true;
		scResizeScreen(scr, viewport);
		((WelvirioScreen)scr).was_resized = true;

		if (((WelvirioScreen)scr).visible)
		    scSendLastExpose(scr);
		
		if (((WelvirioScreen)scr).got_first_exposure)
		    ((WelvirioViewport)viewport).vpUpdateDraw();
	    }
	
	    // Covers a map that arrives before any paint, when the buffer does not exist yet.
	    if (((WelvirioScreen)scr).double_buffer_pixmap == null)
		scSetDoubleBuffer(scr);
	}

	// Events are forwarded once. A key press goes to the text focus object if it is set up and
	// visible; anything else goes to the viewport.
	if (!msg_sent &&
	    (vp_event ||
	     (scr.is_setup && viewport.is_setup && scr.display_setup_done && viewport.display_setup_done &&
	      ((WelvirioScreen)scr).widget == widget)))
	{
	    if (event_id == WelvirioEvent.KEY_PRESS &&
		WelvirioTextHandler.FocusObject != null &&
		WelvirioTextHandler.FocusObject.display_setup_done &&
		WelvirioTextHandler.FocusObject.is_visible)
		WelvirioIHUtil.SendObjXMessage(WelvirioTextHandler.FocusObject, event_cs);
	    else
		WelvirioIHUtil.SendObjXMessage(viewport, event_cs);
	}
 	
	if (WelvirioGlobal.trace_cb != null &&
            ((WelvirioViewport)viewport).trace2_callback_vp != null)
	    WelvirioGlobal.trace_cb.Callback(viewport, event_cs, 2);
    }

    /// <summary>
    /// Reads the live keyboard state from Control.ModifierKeys, not from the event. force replaces
    /// the Ctrl state with forced_state; every call in this class passes false. Only a change in
    /// Ctrl is reported to WelvirioButtonHandler.
    /// </summary>
    private static void ProcessModifiers(WelvirioEvent event_cs, bool force,
					 bool forced_state)
    {
	bool old_state = WelvirioGlobal.ControlMod;
	Keys modifiers = Control.ModifierKeys;

	WelvirioGlobal.ShiftMod = ((int)modifiers & (int)Keys.Shift) != 0;
	WelvirioGlobal.ControlMod = force ? forced_state :
	                    ((int)modifiers & (int)Keys.Control) != 0;

	if (WelvirioGlobal.ControlMod != old_state)
	    WelvirioButtonHandler.ProcessModifierEvent(WelvirioGlobal.ControlMod);
    }

    /// <summary>
    /// Runs in this order: the transform is rebuilt for the new size, the double buffer is
    /// reallocated at that size, and the screen and viewport regions are dropped. Finally the
    /// viewport is flagged as out of date, so the next scDrawGraphics repaints the whole screen.
    /// </summary>
    internal static void scResizeScreen(WelvirioObject scr, WelvirioObject viewport)
    {
	((WelvirioScreen)scr).scXfSetup();
	((WelvirioScreen)scr).screen_xform.obChangeLocalVP(viewport);
	scSetDoubleBuffer(scr);
	WelvirioXDraw.DestroyRegion(scr);
	WelvirioXDraw.DestroyRegion(viewport);
	((WelvirioViewport)viewport).something_to_update = true;
    }
    
    /// <summary>
    /// Makes sure the viewport setup is valid and binds a drawable. It then draws pending updates,
    /// resolves exposures from the buffer or by a full redraw, and updates child viewports.
    /// graphics is the paint Graphics when called from MainEH; with null, the screen creates its
    /// own.
    /// </summary>
    internal static void scDrawGraphics(WelvirioObject scr, bool update,
					   Graphics graphics)
    {
	WelvirioObject viewport;
	bool double_buffering;
	bool redraw_all = false;
	WelvirioMessage msg;

	viewport = ((WelvirioViewported)scr).viewport;

	if (!viewport.setup_valid)
	{
	    WelvirioMessage.msDISetup(viewport);
	    if (!viewport.setup_valid)
	    {
		/* Most constraints loops can be resolved by traversing the
		 * hierarchy twice. If still not set up, issue an error.
		 */
		WelvirioMessage.msDISetup(viewport);
	    }

	    // The loop error is reported only if setup is still invalid after two passes and
	    // DetectLoops is at least 2.
	    if (!viewport.setup_valid &&
		((WelvirioDDataValue)WelvirioGlobal.DetectLoops).value >= 2.0)
		WelvirioGlobal.ErrorHandler("Possible constraints loop is detected.",
				       WelvirioObject.ERROR, null);
	}

	scSetDrawable(scr, graphics);

	/* Don't redraw if waiting for the parent's expose event. */
	if (((WelvirioScreen)scr).wait_for_exposure)
	{
	    msg = WelvirioUtil.NewMessage(WelvirioObject.DRAW_MESSAGE);
	    ((WelvirioDrawMessage)msg).post_internal = true;
	    viewport.obSendMessage(msg);
	    WelvirioUtil.FreeCacheObject(msg, WelvirioObject.SH_DRAW_MSG);
	    msg = null;
	    return;
	}
    

    /* redraw_all is true when we need to redraw all.
     */

	if (((WelvirioViewport)viewport).something_to_update)
	{
	    if (((WelvirioScreen)scr).was_resized)
	        WelvirioXDraw.DestroyRegion(viewport);

	    // Updates are drawn only when the viewport's update region touches the screen, clipped to
	    // that region.
	    if (WelvirioXDraw.vpRegionIntersectsScreen(viewport))
	    {
		WelvirioXDraw.scSetClipping(scr, viewport);

		msg = WelvirioUtil.NewMessage(WelvirioObject.DRAW_MESSAGE);
		((WelvirioDrawMessage)msg).post_internal = true;
		((WelvirioDrawMessage)msg).final_draw = true;
		viewport.obSendMessage(msg);
		WelvirioUtil.FreeCacheObject(msg, WelvirioObject.SH_DRAW_MSG);
		msg = null;
	    }
	}
    
	// For double buffering, updates were drawn into the bitmap and only need copying: update-only
	// work makes the update region the expose region. Without buffering, updates were drawn
	// directly, and only an exposure without updates forces a full redraw.
	if (((WelvirioScreen)scr).some_exposes_to_draw ||
	    ((WelvirioViewport)viewport).something_to_update)
	{
	    ((WelvirioScreen)scr).double_buffer_empty = false;
	    double_buffering = ((WelvirioScreen)scr).double_buffering;

	    if (((WelvirioViewport)viewport).something_to_update &&
		!((WelvirioScreen)scr).some_exposes_to_draw)
	    {
		if (double_buffering)
		    WelvirioXDraw.SubstUpdateRegionForExpose(scr);
		else
		    redraw_all = false;
	    }
	    else if (!((WelvirioViewport)viewport).something_to_update &&
		     ((WelvirioScreen)scr).some_exposes_to_draw)
	    {
		if (!double_buffering)
		    redraw_all = true;
	    }
	    else if (!((WelvirioScreen)scr).region_created ||
		     !((WelvirioViewport)viewport).region_created)
	    {
		if (double_buffering)
		    WelvirioXDraw.DestroyRegion(scr);
		else if (!((WelvirioViewport)viewport).region_created)
		    redraw_all = false;
		else
		    redraw_all = true;
	    }
	    else
	    {
		// Grows the expose box to also cover the update box. Example: expose (10,10)-(50,50) and
		// update (40,5)-(80,30) give (10,5)-(80,50).
		if (double_buffering)
		{
		    /* Add box to the draw exposure box.
		     */
		    if (((WelvirioViewport)viewport).update_box.p1.x < ((WelvirioScreen)scr).expose_box.p1.x)
			((WelvirioScreen)scr).expose_box.p1.x = ((WelvirioViewport)viewport).update_box.p1.x;

		    if (((WelvirioViewport)viewport).update_box.p1.y < ((WelvirioScreen)scr).expose_box.p1.y)
			((WelvirioScreen)scr).expose_box.p1.y = ((WelvirioViewport)viewport).update_box.p1.y;

		    if (((WelvirioViewport)viewport).update_box.p2.x > ((WelvirioScreen)scr).expose_box.p2.x)
			((WelvirioScreen)scr).expose_box.p2.x = ((WelvirioViewport)viewport).update_box.p2.x;

		    if (((WelvirioViewport)viewport).update_box.p2.y > ((WelvirioScreen)scr).expose_box.p2.y)
			((WelvirioScreen)scr).expose_box.p2.y = ((WelvirioViewport)viewport).update_box.p2.y;
		}
		else
		    redraw_all = true;
	    }

	    // The viewport region and update flag are cleared before output, so drawing during output
	    // starts a fresh update.
	    WelvirioXDraw.DestroyRegion(viewport);
	    ((WelvirioViewport)viewport).something_to_update = false;

	    /* Output from above: expose_box or redraw_all is set.
	     */

	    if (double_buffering)
		WelvirioXDraw.scExposeRedrawFromDoubleBuffer(scr);
	    else if (!((WelvirioScreen)scr).was_resized)
	    {
		if (redraw_all)
		{
		    WelvirioXDraw.scSetClipping(scr, scr);

		    msg = WelvirioUtil.NewMessage(WelvirioObject.DRAW_MESSAGE);
		    ((WelvirioDrawMessage)msg).final_draw = true;
		    viewport.obSendMessage(msg);
		    WelvirioUtil.FreeCacheObject(msg, WelvirioObject.SH_DRAW_MSG);
		    msg = null;
		}
	    }

	    WelvirioXDraw.DestroyRegion(scr);
	    ((WelvirioScreen)scr).some_exposes_to_draw = false;
	    ((WelvirioScreen)scr).was_resized = false;
	}
	// Children are processed on every call, even when this screen had nothing to draw.
	vpUpdateChildren(viewport, null);
    }

    /// <summary>
    /// child_update_array may be a list or a dynamic array, so its size is read according to its
    /// type. The handler's setup is made valid first. With no message, children get a post_internal
    /// draw message, and the viewport setup is checked again afterwards. Otherwise the given
    /// message is sent. The array is then flushed and the flag cleared, so each queued child is
    /// handled once per batch.
    /// </summary>
    internal static void vpUpdateChildren(WelvirioObject viewport, WelvirioMessage msg)
    {
	WelvirioObject vp_array;
	int size;
	
	vp_array = ((WelvirioViewport)viewport).child_update_array;

	if (vp_array == null)
	    return;

	size = vp_array.object_type == WelvirioObject.LIST ?
		     ((WelvirioList)vp_array).size : ((WelvirioDynArray)vp_array).size;

	if (size != 0)
	{
	    WelvirioObject handler;
	    handler = ((WelvirioViewport)viewport).handler; 
	    if (handler != null && !handler.setup_valid)
		WelvirioMessage.msDISetup(handler);

	    if (msg == null)
	    {
		WelvirioMessage draw_msg;
		draw_msg = WelvirioUtil.NewMessage(WelvirioObject.DRAW_MESSAGE);
		((WelvirioDrawMessage)draw_msg).post_internal = true;
		WelvirioMessage.Traverse(vp_array, draw_msg);
		WelvirioUtil.FreeCacheObject(draw_msg, WelvirioObject.SH_DRAW_MSG);
		draw_msg = null;

		if (!viewport.setup_valid)
		    WelvirioMessage.msDISetup(viewport);
	    }
	    else
		WelvirioMessage.Traverse(vp_array, msg);

	    ((WelvirioBasicContainer)vp_array).Flush(0);
	    ((WelvirioViewport)viewport).some_child_vp_update = false;
	}
    }

    /// <summary>
    /// Draws a viewport, or an object within one, into a Graphics supplied by the caller. The
    /// object must be set up, and pending changes are applied through UpdateWelvirio first. The
    /// static path hands the job to vpWindowsPrint. Otherwise the caller's Graphics is bound as
    /// both the real and working drawable without ownership, a final draw is sent, and all three
    /// bindings are cleared. Any Graphics the screen owned before is disposed when the bindings
    /// change, and scSetDrawable creates a new one on the next draw.
    /// </summary>
    internal static bool vpDrawToGraphics(WelvirioObject object_cs,
					  Graphics graphics,
					  bool use_static_draw,
					  Rectangle pixmap_size,
					  bool use_drawing_origin)
    {
	WelvirioObject viewport, screen;
	WelvirioMessage msg;

	if (!object_cs.is_setup)
	{
	    WelvirioGlobal.ErrorHandler("Can't draw to graphics, " +
				   "object is not set up.",
				   WelvirioObject.INTERNAL, null);
	    return false;
	}
    
	if (object_cs.object_type == WelvirioObject.VIEWPORT)
	    viewport = object_cs;
	else
	    viewport = ((WelvirioViewported)object_cs).viewport;
    
	viewport.UpdateWelvirio();

	if (use_static_draw)
	    ((WelvirioViewport)viewport).vpWindowsPrint(graphics,
						    true, pixmap_size,
						    use_drawing_origin);
	else
	{
	    screen = ((WelvirioViewport)viewport).screen;
	
	    scRealDrawableSet(screen, graphics, false);
	    scDrawableSet(screen, graphics, false);
	    scInitDrawable(screen, graphics);

	    msg = WelvirioUtil.NewMessage(WelvirioObject.DRAW_MESSAGE);
	    // repeat_mask2 is set only when the target is an object inside the viewport rather than
	    // the viewport itself.
	    if (object_cs != viewport)
		((WelvirioBaseDrawMessage)msg).repeat_mask2 = 1;
	    ((WelvirioDrawMessage)msg).final_draw = true;
	    object_cs.obSendMessage(msg);
	    WelvirioUtil.FreeCacheObject(msg, WelvirioObject.SH_DRAW_MSG);
	    msg = null;
	    scRealDrawableSet(screen, null, false);
	    scDrawableSet(screen, null, false);
	    scInitDrawable(screen, null);
	}
	return true;
    }

    /// <summary>
    /// Position comes from the control's Left and Top, and size from its client rectangle, which
    /// excludes borders and title bar. With no_geometry the actual values are copied back into the
    /// hints, so the hints follow the layout made by the toolkit or a paned parent.
    /// </summary>
    internal static void scGetWidgetGeometry(WelvirioObject scr)
    {
	WelvirioScreen screen;
	Control widget;

	screen = (WelvirioScreen)scr;

	widget = screen.widget;
	screen.x_orig = widget.Left;
	screen.y_orig = widget.Top;
	screen.width = widget.ClientRectangle.Width;
	screen.height = widget.ClientRectangle.Height;

	if (screen.no_geometry)
	{
	    screen.x_orig_hint = screen.x_orig;
	    screen.y_orig_hint = screen.y_orig;
	    screen.width_hint = screen.width;
	    screen.height_hint = screen.height;
	}

	screen.thickness = screen.thickness_hint;
    }

    /// <summary>
    /// Converts a point from scr_from's coordinates to scr_to's by the difference of their root
    /// origins. Example: origins (100,50) and (130,80) shift (10,10) to (-20,-20).
    /// </summary>
    internal static void scTranslate(WelvirioObject scr_from, WelvirioObject scr_to,
				     WelvirioPoint point)
    {
	Point org_from, org_to;

	org_from = WelvirioCS.GetRootOrigin(scr_from, true);
	org_to = WelvirioCS.GetRootOrigin(scr_to, true);

	point.x -= org_to.X - org_from.X;
	point.y -= org_to.Y - org_from.Y;
    }

    internal static void scTranslate(WelvirioObject scr_from, WelvirioObject scr_to,
				     Rectangle rect)
    {
	Point org_from, org_to;

	// The same screen needs no shift, so no origin is queried.
	if (scr_from == scr_to)
	    return;
	org_from = WelvirioCS.GetRootOrigin(scr_from, true);
	org_to = WelvirioCS.GetRootOrigin(scr_to, true);

	// The toolkit Rectangle is a class, so the caller sees the shifted rectangle.
	rect.x -= org_to.X - org_from.X;
	rect.y -= org_to.Y - org_from.Y;
    }

    /* In the context of this library, the root window refers to the parent
     * window of the given screen. The origin refers to its (0, 0) location.
     */

    internal static void scRootToScreen(WelvirioObject scr_to, WelvirioPoint root_point)
    {
	Point org_to;

	/* Points are specified relative to (top level) root window, with
	 * (0,0) location at its top left corner.
	 * Translate them into a coordinate system of the given screen:
	 * i.e. into a window basis of the parent of the given window.
	 */

	org_to = WelvirioCS.GetRootOrigin(scr_to, true);
	// Subtracting the screen's root origin turns a root position into a position relative to that
	// screen.
	root_point.x -= org_to.X;
	root_point.y -= org_to.Y;
    }

    /// <summary>
    /// Reallocates the double buffer for the current size, releasing the old bitmap first. A
    /// TOP_NO_SHELL child larger than the display plus 50 pixels on each side gets double buffering
    /// turned off with a warning. Example: on a 1920x1080 display the limit is 1970*1130 =
    /// 2,226,100 pixels. The bitmap is at least 1x1, since the screen may still be zero-sized. The
    /// working drawable is cleared so the next scSetDrawable builds a Graphics on the new bitmap.
    /// </summary>
    internal static void scSetDoubleBuffer(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.double_buffering)
	{
	    scUnsetDoubleBuffer(scr);

	    int max_pixmap_sz;
	    Size display_size;

	    display_size = WelvirioCS.getScreenSize();
	    max_pixmap_sz = (display_size.Height + 50) *
		(display_size.Width + 50);

	    if (screen.width * screen.height > max_pixmap_sz &&
		screen.parent_screen != null &&
		screen.top_shell_type == WelvirioObject.TOP_NO_SHELL)
	    {
		WelvirioGlobal.ErrorHandler("Window is too big, "+
				       "turning double buffering off.",
				       WelvirioObject.WARNING, null);
		screen.double_buffering = false;
	    }
	}

	if (screen.double_buffering)
	    screen.double_buffer_pixmap =
		      WelvirioCS.CreateBitmap(screen.width > 1 ? screen.width : 1,
					 screen.height > 1 ? screen.height :
					 1);
    
	/* Invalidate current drawable. */
	scDrawableSet(scr, (Graphics)null, false);
	screen.double_buffer_empty = true;
    }

    /// <summary>
    /// Frees the bitmap only while double buffering is on. The working drawable drawing into the
    /// bitmap is released with it.
    /// </summary>
    internal static void scUnsetDoubleBuffer(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.double_buffering && screen.double_buffer_pixmap != null)
	{
	    screen.double_buffer_pixmap.Dispose();
	    
	    screen.double_buffer_pixmap = null;

	    /* Invalidate current drawable. */
	    scDrawableSet(scr, (Graphics)null, false);
	}
    }

    /* If graphics==null, a default drawable will be computed for the widget and
     * will be freed in scDrawableSet().
     * If graphics is specified, a drawable will be set to it. The caller then
     * needs to free the drawable when no longer needed. This function then
     * will not free the Drawable.
     */
   
    internal static void scSetDrawable(WelvirioObject scr, Graphics graphics)
    {
	bool need_setup_drawable = false;
	WelvirioScreen screen;
	
	screen = (WelvirioScreen)scr;

	// A supplied Graphics is never owned here. valid_drawable is cleared so a later call without a
	// Graphics builds the screen's own again.
	if (graphics != null)
	{
	    /* Just set the drawable. */
	    screen.valid_drawable = false;

	    if (!screen.double_buffering)
	    {
		scRealDrawableSet(scr, graphics, false);
		scDrawableSet(scr, (Graphics)null, false);
		need_setup_drawable = true;
	    }
	    else
		scRealDrawableSet(scr, graphics, false);
	}
	else if (screen.widget != null)
	{
	    // The screen's own Graphics is created from the widget and owned, and it is kept while
	    // valid_drawable holds.
	    if (screen.real_drawable == null || !screen.valid_drawable)
	    {
		scRealDrawableSet(scr, screen.widget.CreateGraphics(), true);

		screen.valid_drawable = true;
		if (!screen.double_buffering)
		{
		    scDrawableSet(scr, (Graphics)null, false);
		    need_setup_drawable = true;
		}
	    }
	}
	else
	    scRealDrawableSet(scr, (Graphics)null, false);
	
	// Without buffering the working drawable is the real one, unowned, so it is disposed only
	// through the real slot. With buffering, a Graphics on the bitmap is created once and kept
	// until something sets the working drawable to null.
	if (!screen.double_buffering)
	    scDrawableSet(scr, screen.real_drawable, false);
	else if (screen.drawable == null)
	{
	    /* Allocate a pix buffer, draw into a pixmap, then flush to window. */
	    scDrawableSet(scr, Graphics.FromImage(screen.double_buffer_pixmap),
			  true);
	    need_setup_drawable = true;
	}

	// Rendering hints and cached state are reset only when the target Graphics actually changed.
	if (need_setup_drawable)
	    scInitDrawable(scr, screen.drawable);
    }

    /// <summary>
    /// Disposes the previous Graphics only if this screen owned it, then stores the new one.
    /// Ownership is recorded only when needs_freeing is set and graphics is non-null, so passing
    /// null just releases.
    /// </summary>
    internal static void scDrawableSet(WelvirioObject scr, Graphics graphics,
				       bool needs_freeing)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	/* Dispose of the old drawable. */
	if (screen.drawable != null && screen.free_drawable)
	{
	    screen.drawable.Dispose();
	    screen.free_drawable = false;
	}

	screen.drawable = graphics;
	screen.free_drawable = (needs_freeing && graphics != null);
    }

    /// <summary>
    /// The same ownership rule as scDrawableSet, for the Graphics of the on-screen window.
    /// </summary>
    internal static void scRealDrawableSet(WelvirioObject scr, Graphics graphics,
				       bool needs_freeing)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	/* Dispose of the old drawable. */
	if (screen.real_drawable != null && screen.free_real_drawable)
	{
	    screen.real_drawable.Dispose();
	    screen.free_real_drawable = false;
	}

	screen.real_drawable = graphics;
	screen.free_real_drawable = (needs_freeing && graphics != null);
    }

    /// <summary>
    /// A new target gets the screen's rendering hints, and the cached drawing state is reset, since
    /// it described the previous Graphics.
    /// </summary>
    internal static void scInitDrawable(WelvirioObject scr, Graphics graphics)
    {
	if (graphics != null)
	    WelvirioJava2D.SetRenderingHints(graphics, scr);

	scInvalidateCurr(scr);
    }

    /// <summary>
    /// Resets the cached font, thickness, line type, color and anti-aliasing flag to null, -1,
    /// Color.Empty and false.
    /// </summary>
    internal static void scInvalidateCurr(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	screen.current_real_font = null;

	screen.curr_thickness = -1;
	screen.curr_line_type = -1;

	screen.curr_color = Color.Empty;
	screen.curr_anti_aliasing_set = false;
    }

    internal static void scSetWaitCursor(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;
	screen.widget.Cursor = Cursors.WaitCursor;
    }

    internal static void scUnsetWaitCursor(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;
	screen.widget.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Only switches the widget to a cross cursor; no mouse capture is set. A null widget is
    /// ignored.
    /// </summary>
    internal static void scGrabPointer(WelvirioObject scr)
    {
	Control widget = ((WelvirioScreen)scr).widget;
	if(widget != null)
	    ((WelvirioScreen)scr).widget.Cursor = Cursors.Cross;
    }

    internal static void scUngrabPointer(WelvirioObject scr)
    {
	Control widget = ((WelvirioScreen)scr).widget;
	if(widget != null)
	    ((WelvirioScreen)scr).widget.Cursor = Cursors.Default;
    }


    /// <summary>
    /// Returns the event it was given, and MainEH stores the result back into event_cs.
    /// </summary>
    internal static WelvirioEvent scCompressMotionEvents(WelvirioEvent mouse_event)
    {
	return mouse_event;
    }

    /// <summary>
    /// Returns whether the control's effective enabled state changed. A child of a disabled parent
    /// reports Enabled as false whatever its own setting, so the value is stored and false is
    /// returned without comparing.
    /// </summary>
    internal static bool SetSensitive(Control widget, bool state)
    {
	Control parent;
	parent = widget.Parent;
	if (parent != null && !parent.Enabled)
	{
	    widget.Enabled = state;
	    return false;
	}

	if (widget.Enabled != state)
	{
	    widget.Enabled = state;
	    return true;
	}
	return false;
    }

    /// <summary>
    /// The pen color is refreshed from curr_color only after scChangeColor has flagged a change, so
    /// repeated calls cost nothing.
    /// </summary>
    internal static Pen scCurrPenSet(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.color_change_line)
	{
	    screen.curr_pen.Color = screen.curr_color;
	    screen.color_change_line = false;
	}

	return screen.curr_pen;
    }


    /// <summary>
    /// While supress_brush_set is on, the flag stays set, so the color reaches the brush on the
    /// first call after suppression ends. The brush is assumed to be a SolidBrush.
    /// </summary>
    internal static Brush scCurrBrushSet(WelvirioObject scr)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.color_change_fill && !screen.supress_brush_set)
	{
	    ((SolidBrush)screen.curr_brush).Color = screen.curr_color;
	    screen.color_change_fill = false;
	}

	return screen.curr_brush;
    }


    internal static void scFillColorPoint(WelvirioObject scr, object color_obj,
					  double cos_a, WelvirioObject dim_obj,
					  WelvirioPoint color_out)
    {
	double light_coeff, dim;
	WelvirioObject light_obj, viewport;

	viewport = ((WelvirioViewported)scr).viewport;
	light_obj = ((WelvirioViewport)viewport).light_obj;
    
	// Without a light object the cosine is used directly; otherwise it is cos_a*light_coeff +
	// ambient_coeff. Example: cosine 0.5, light 0.8 and ambient 0.2 give 0.6.
	if (light_obj == null)
	    light_coeff = cos_a;
	else
	    light_coeff = cos_a * ((WelvirioLight)light_obj).light_coeff +
		((WelvirioLight)light_obj).ambient_coeff;

	// The dim factor is the dim object's visibility factor, or 1 for none.
	if (dim_obj != null)
	    dim = ((WelvirioDrawable)dim_obj).visibility_factor;
	else
	    dim = 1;

	FillColorPoint(color_obj, light_coeff, dim, color_out);
    }

    /// <summary>
    /// Returns Color.Empty when the computed color equals curr_color, including alpha. The pooled
    /// point is returned to the cache before returning.
    /// </summary>
    internal static Color scCreateColor(WelvirioObject scr, object color_obj,
	                               double cos_a, WelvirioObject dim_obj,
	                               Color curr_color)
    {
	WelvirioPoint color_point;
	Color color;

	color_point = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioObject.POINT);
	scFillColorPoint(scr, color_obj, cos_a, dim_obj, color_point);

	color = CreateColorFromPoint(curr_color, color_point,
	                               ((WelvirioScreen)scr).curr_alpha);
        if (color_point != null)
	{
	    WelvirioUtil.FreeCacheObject(color_point, WelvirioObject.POINT);
	    color_point = null;
	}
	return color;
    }

    /// <summary>
    /// Screen and thumbnail streams update curr_color and flag pen and brush only when the color
    /// really changed. The PostScript stream gets the normalized point directly. The pooled point
    /// is freed on every path.
    /// </summary>
    internal static void scChangeColor(WelvirioObject scr, object color_obj,
	                               double cos_a, WelvirioObject dim_obj)
    {
	WelvirioPoint color_point;
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	color_point = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioObject.POINT);
	scFillColorPoint(scr, color_obj, cos_a, dim_obj, color_point);

	switch(screen.stream_type)
	{
	case WelvirioObject.SCREEN_STREAM:
	case WelvirioObject.THUMBNAIL_STREAM:
	{
	    Color color;
	    color = CreateColorFromPoint(screen.curr_color, color_point,
	                                 screen.curr_alpha);

	    if (color != Color.Empty)
	    {
		screen.curr_color = color;
		screen.color_change_line = true;
		screen.color_change_fill = true;
	    }
	    break;
	}
	case WelvirioObject.PS_STREAM:
	    WelvirioPostScript.PSSetColor(screen.ps_draw, color_point);
		
	    break;
	default:
	    WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
	    break;
	}

        if (color_point != null)
	{
	    WelvirioUtil.FreeCacheObject(color_point, WelvirioObject.POINT);
	    color_point = null;
	}
    }

    internal static void FillColorPoint(object color_obj, double light_coeff,
	                                double dim, WelvirioPoint color_out)
    {
	/* point->x|y|z values go from 0. to 1.
	 * values are constrained to 0.
	 */

	if (light_coeff <= 0.000001)
	{
	    color_out.x = 0.0;
	    color_out.y = 0.0;
	    color_out.z = 0.0;
	}
	else
	{
	    // color_obj may be a bare WelvirioPoint, a DDATA_POINT object or a WelvirioGDataValue; only the
	    // transformed value (xf_value) of a data object is used.
	    if (color_obj is WelvirioPoint)
		color_out.CopyFrom((WelvirioPoint)color_obj);
	    else if (((WelvirioObject)color_obj).object_type == WelvirioObject.DATA_POINT)
		color_out.CopyFrom(((WelvirioGDataPoint)color_obj).xf_value);
	    else
		color_out.CopyFrom(((WelvirioGDataValue)color_obj).xf_value);

	    /* Change dim level.
	     */
	    if (dim != 1.0)
	    {
		// Dimming pulls each channel toward 0.5. Example: dim 0.5 turns 0.9 into 0.7 and 0.1 into
		// 0.3.
		color_out.x = 0.5 + (color_out.x - 0.5) * dim;
		color_out.y = 0.5 + (color_out.y - 0.5) * dim;
		color_out.z = 0.5 + (color_out.z - 0.5) * dim;
	    }

	    /* Multiply by the light coeff.
	     */
	    if (light_coeff != 1.0)
	    {
		color_out.x *= light_coeff;
		color_out.y *= light_coeff;
		color_out.z *= light_coeff;
	    }

	    /* If any of them exceeds 1., scale the entire vector back
	     * to 1. in accordance with the overflow, preserving the
	     * RGB ratio.
	     */
	    color_out.x = 0.0 > color_out.x ? 0.0 : color_out.x;
	    color_out.y = 0.0 > color_out.y ? 0.0 : color_out.y;
	    color_out.z = 0.0 > color_out.z ? 0.0 : color_out.z;

	    if (color_out.x > 1.0 || color_out.y > 1.0 || color_out.z > 1.0) 
	    {
		double max;

		// Example: (1.2, 0.6, 0.3) has maximum 1.2 and becomes (1.0, 0.5, 0.25).
		max = color_out.x > color_out.y ? color_out.x : color_out.y;
		max = max > color_out.z ? max : color_out.z;

		color_out.x /= max;
		color_out.x = 1.0 < color_out.x ? 1.0 : color_out.x;
		color_out.y /= max;
		color_out.y = 1.0 < color_out.y ? 1.0 : color_out.y;
		color_out.z /= max;
		color_out.z = 1.0 < color_out.z ? 1.0 : color_out.z;
	    }
	}
    }

    /// <summary>
    /// Like scCreateColor, but without a screen: the light coefficient and dim are given directly
    /// and alpha is always 255.
    /// </summary>
    internal static Color CreateColor(Color curr_color, object object_cs,
	                               double light_coeff, double dim)
    {
	WelvirioPoint color_point;
	Color color;

	color_point = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioObject.POINT);
	FillColorPoint(object_cs, light_coeff, dim, color_point);
	color = CreateColorFromPoint(curr_color, color_point, 255);
        if (color_point != null)
	{
	    WelvirioUtil.FreeCacheObject(color_point, WelvirioObject.POINT);
	    color_point = null;
	}
	return color;
    }

    /// <summary>
    /// Channels are scaled to 0..255, truncated and clamped; for example 0.5 becomes 127.
    /// Color.Empty means the color is unchanged, which scChangeColor uses to skip updates.
    /// </summary>
    internal static Color CreateColorFromPoint(Color color,
				WelvirioPoint color_point, byte alpha)
    {
	int r, g, b;

	r = (int)(color_point.x * 255.0);
	g = (int)(color_point.y * 255.0);
	b = (int)(color_point.z * 255.0);

	if (r <= 0)
	    r = 0;
	else if (r > 255)
	    r = 255;

	if (g <= 0)
	    g = 0;
	else if (g > 255)
	    g = 255;

	if (b <= 0)
	    b = 0;
	else if (b > 255)
	    b = 255;

	if (color != Color.Empty &&
	    color.R == r && color.G == g && color.B == b && color.A == alpha)
	    return Color.Empty;
	else
	    return Color.FromArgb((int)alpha, r, g, b);
    }

    /// <summary>
    /// Restacks the widgets of the child viewports in vp_array; fewer than two elements do nothing.
    /// Top-level windows are pushed back one by one to keep the first on top, or brought forward
    /// one by one to put the last on top. Embedded TOP_NO_SHELL children are moved within the
    /// parent widget taken from the first of them, where index 0 is the front. Each is moved to the
    /// last index, so the first ends in front, or to index 0, so the last does. Children with a
    /// parent widget are not touched.
    /// </summary>
    internal static void RestackVP(WelvirioObject vp_array, bool first_elem_on_top)
    {
	int i;
	int size;
	object elem;
	Control parent_widget = null;
	int first_ind = -1;

	size = vp_array.object_type == WelvirioObject.LIST ?
		((WelvirioList)vp_array).size : ((WelvirioDynArray)vp_array).size;

	if (size < 2)
	    return;

	// The iteration cursor is reset according to the container type before walking.
	if (vp_array.object_type == WelvirioObject.LIST)
	    ((WelvirioList)vp_array).current_index = ((WelvirioList)vp_array).start;
	else
	    ((WelvirioDynArray)vp_array).current_index = -1;
	
	for (i = 0; i < size; i++)
	{
	    if (vp_array.object_type != WelvirioObject.LIST)
		elem = ((WelvirioDynArray)vp_array).array[++((WelvirioDynArray)vp_array).current_index];
	    else
		elem = ((WelvirioList)vp_array).lsGetElemSetNext();

	    WelvirioObject scr = ((WelvirioViewport) elem).screen;
	    
	    if (((WelvirioScreen)scr).parent_widget == null &&
		(((WelvirioScreen)scr).parent_screen == null ||
		 ((WelvirioScreen)scr).top_shell_type != WelvirioObject.TOP_NO_SHELL))
	    {
		if (first_elem_on_top)
		    ((WelvirioScreen)scr).widget.SendToBack();
		else
		    ((WelvirioScreen)scr).widget.BringToFront();
		continue;
	    }
	    
	    if (((WelvirioScreen)scr).parent_widget == null)
	    {
		if (parent_widget == null)
		{
		    parent_widget =
			((WelvirioScreen) ((WelvirioScreen)scr).parent_screen).widget;
		    if (first_elem_on_top)
			first_ind = parent_widget.Controls.Count - 1;
		}
		parent_widget.Controls.SetChildIndex(((WelvirioScreen)scr).widget,
				    first_elem_on_top ? first_ind : 0);
	    }
	}
    }

    /// <summary>
    /// Used for hints of 10 or less. A top-level window gets at least 50. Any other screen gets at
    /// least the minimum of its widget type, and unlisted types get 1. Examples: an arrow button
    /// hint of 8 gives 20, and a SW_USER hint of 0 gives 1.
    /// </summary>
    internal static int scAdjustedHint(WelvirioObject scr, int size)
    {
	WelvirioScreen screen;

	screen = (WelvirioScreen)scr;

	if (screen.parent_widget == null &&
	    (screen.parent_screen == null ||
	     screen.top_shell_type != WelvirioObject.TOP_NO_SHELL))
	{
	    if (50 > size)
		return 50;
	    return size;
	}

	int min = 1;

	switch (screen.widget_type)
	{
	case WelvirioObject.SW_PUSHBUTTON:
	case WelvirioObject.SW_TOGGLE:
	case WelvirioObject.SW_SEPARATOR:
	    min = 10;
	    break;
	case WelvirioObject.SW_CHOICE_BOX:
	case WelvirioObject.SW_OPTION_MENU:
	case WelvirioObject.SW_RBUTTON_BOX:
	case WelvirioObject.SW_LIST_VSB:
	case WelvirioObject.SW_LIST_MULTI:
	case WelvirioObject.SW_LIST_EXTENDED:
	    min = 5;
	    break;
	case WelvirioObject.SW_H_SCROLLBAR:
	case WelvirioObject.SW_V_SCROLLBAR:
	case WelvirioObject.SW_H_SLIDER:
	case WelvirioObject.SW_V_SLIDER:
	    min = 3;
	    break;
	case WelvirioObject.SW_BUT_LEFT:
	case WelvirioObject.SW_BUT_RIGHT:
	case WelvirioObject.SW_BUT_UP:
	case WelvirioObject.SW_BUT_DOWN:
	    min = 20;
	    break;
	case WelvirioObject.SW_TEXT_ENTRY:
	case WelvirioObject.SW_TEXT_EDIT:
	case WelvirioObject.SW_LABEL:
	case WelvirioObject.SW_COMBO_BOX:
	    min = 5;
	    break;
	case WelvirioObject.SW_MENU_BAR:
	case WelvirioObject.SW_GROUP_BOX:
	case WelvirioObject.SW_RULER:
	case WelvirioObject.SW_H_PANED_WINDOW:
	case WelvirioObject.SW_V_PANED_WINDOW:
	    min = 5;
	    break;
	case WelvirioObject.SW_TABLE:
	case WelvirioObject.SW_COMBO_BOX_TEXT:
	    min = 2;
	    break;
	case WelvirioObject.SW_USER:
	    min = 1;
	    break;
	}

	if (size <= min)
	    return min;
	else
	    return size;
    }

    /// <summary>
    /// Computes pan state for one axis and writes it into that axis's scrollbar viewport as
    /// resources, then reapplies setup with msDISetup. The Y value is flipped in the global
    /// pan_info itself. Scrollbar and slider widgets get the slider size as page increment.
    /// </summary>
    internal static void vpUpdatePan(WelvirioObject object_cs, bool pan_x)
    {
	if (!vpGetPanInfo(object_cs, pan_x, WelvirioGlobal.pan_info))
	    return;

	WelvirioObject pan_obj;

	if (pan_x)
	    pan_obj = ((WelvirioViewport)object_cs).pan_x_obj;
	else
	{
	    pan_obj = ((WelvirioViewport)object_cs).pan_y_obj;
	    WelvirioGlobal.pan_info.value = 1 - WelvirioGlobal.pan_info.value;
	}

	WelvirioResUtil.obSetTypedResourceGen(pan_obj, "Value",
				WelvirioObject.DEFAULT, WelvirioGlobal.pan_info.value,
				true, false);
	WelvirioResUtil.obSetTypedResourceGen(pan_obj, "SliderSize",
				WelvirioObject.DEFAULT, WelvirioGlobal.pan_info.slider_size,
				true, false);

	bool is_slider;
	is_slider = false;
	switch (((WelvirioScreen)((WelvirioViewport)pan_obj).screen).widget_type)
	{
	case WelvirioObject.SW_H_SCROLLBAR:
	case WelvirioObject.SW_V_SCROLLBAR:
	case WelvirioObject.SW_H_SLIDER:
	case WelvirioObject.SW_V_SLIDER:
	    is_slider = true;
	    break;
	}

	WelvirioResUtil.obSetTypedResourceGen(pan_obj, "PageIncrement",
				WelvirioObject.DEFAULT,
				is_slider ? WelvirioGlobal.pan_info.slider_size :
				WelvirioGlobal.pan_info.page_increment,
				true, false);

	WelvirioResUtil.obSetTypedResourceGen(pan_obj, "Increment",
				WelvirioObject.DEFAULT, WelvirioGlobal.pan_info.increment,
				true, false);
	WelvirioMessage.msDISetup(pan_obj);
    }

    /* Makes an approximate calculation of pan percentages. The result values are
     * normalized to be from 0. to 1.
     */

    internal static bool vpGetPanInfo(WelvirioObject object_cs,
	                                 bool pan_x, WelvirioPanInfo pan_info)
    {
	WelvirioCube box;
	double min, max, dist, pan_distance, dim;
	double scr_dim, bottom, top;
	// Default GIS ranges in degrees, used when a GIS object is the zoom object.
	double def_extent_x = 360, def_extent_y = 180;
	double def_min_x = -180, def_max_x = 180;
	double def_min_y = -90, def_max_y = 90;
	double other_dim;

	WelvirioObject zoom_obj;

	zoom_obj = ((WelvirioViewport)object_cs).zoom_obj;

	if (zoom_obj != null)
	{
	    // A zoom object that has been deleted gives a warning and no pan information.
	    if (!zoom_obj.is_setup)
	    {
		WelvirioGlobal.ErrorHandler("Zoom object deleted - unset Zoom Mode.",
				       WelvirioObject.WARNING, null);
		return false;
	    }

	    switch (zoom_obj.object_type)
	    {
	    case WelvirioObject.GIS:
	    {
		int proj;
		WelvirioPoint center, extent;
		double center_coord, extent_coord;
		bool constrained;

		proj = (int)((WelvirioDDataPoint)((WelvirioGIS)zoom_obj).projection_obj).xf_value;
		center = ((WelvirioGDataPoint)((WelvirioGIS)zoom_obj).center_obj).xf_value;
		extent = ((WelvirioGDataPoint)((WelvirioGIS)zoom_obj).extent_obj).xf_value;

		if (pan_x)
		{
		    center_coord = center.x;
		    extent_coord = extent.x;
		    dim = def_extent_x;
		    min = def_min_x;
		    max = def_max_x;
		}
		else
		{
		    center_coord = center.y;
		    extent_coord = extent.y;
		    dim = def_extent_y;
		    min = def_min_y;
		    max = def_max_y;
		}

		switch (proj)
		{
		// Orthographic projections are never constrained; other projections are constrained on the
		// Y axis only.
		case WelvirioObject.ORTHOGRAPHIC_PROJECTION:
		    /* Values are meters, convert to degrees. */
		    if (pan_x)
			extent_coord = extent_coord / 12756272.0 * dim;
		    else
			extent_coord = extent_coord / 12713504.0 * dim;
		    constrained = false;
		    break;
		default:
		    constrained = !pan_x;
		    break;
		}

		double real_min;
		double real_max;

		// Visible range on the axis. Example for Y: center 0 and extent 90 give -45..45.
		real_min = center_coord - extent_coord / 2.0;
		real_max = center_coord + extent_coord / 2.0;

		/* Constrain to (-90., 90.) */
		if (constrained)
		{
		    // Overshoot past ±90 widens the range so the slider can still reach it; real_min -100
		    // adds 10 to dim. Example without overshoot: dim 180 and extent 90 give pan_distance
		    // 90 and slider 0.5.
		    if (real_min < -90.0)
			dim += (real_min >= 0 ? real_min : -real_min) - 90;
		    if (real_max > 90.0)
			dim += real_max - 90.0;

		    pan_distance = dim - extent_coord;
		    pan_info.slider_size = extent_coord / dim;
		}
		else
		{
		    // Unconstrained panning uses the whole range as distance, and the slider is half the
		    // shown fraction. Example X: extent 90 gives 0.5*90/360 = 0.125.
		    pan_distance = dim;
		    if (extent_coord <= dim)
			other_dim = extent_coord;
		    else
			other_dim = dim;
		    pan_info.slider_size = 0.5 * other_dim / dim;
		}

		if (pan_info.slider_size <= 0.0)
		    pan_info.slider_size = 0.0;
		else if (pan_info.slider_size > 1.0)
		    pan_info.slider_size = 1.0;

		if (pan_distance <= 0.0)
		    pan_info.value = 0.0;
		else
		{
		    // Example: constrained Y with real_max 45 gives (90-45)/90 = 0.5. Unconstrained X with
		    // center 30 gives (180-30)/360 ≈ 0.417, which the X flip below makes ≈ 0.583.
		    if (constrained)
			pan_info.value = (max - real_max) / pan_distance;
		    else
			pan_info.value = (max - center_coord) / pan_distance;

		    if (pan_info.value <= 0.0)
			pan_info.value = 0.0;
		    else if (pan_info.value > 1.0)
			pan_info.value = 1.0;
		}

		if (pan_x)
		    pan_info.value = 1.0 - pan_info.value;

		if (pan_distance != 0.0)
		{
		    pan_info.page_increment = extent_coord / pan_distance;
		    if (pan_info.page_increment <= 0.0)
			pan_info.page_increment = 0.0;
		    else if (pan_info.page_increment > 1.0)
			pan_info.page_increment = 1.0;
		}
		else
		    pan_info.page_increment = 0.0;

		// One step is a tenth of a page.
		pan_info.increment = 0.1 * pan_info.page_increment;
		pan_info.pan_distance = pan_distance;
		break;
	    }
	    case WelvirioObject.CHART:
	    {
		// The chart provides its visible range and sample range; panning covers the union of both.
		// Example: visible 20..40 and samples 0..100 give dim 100, dist 20, slider 0.2,
		// pan_distance 80, value 0.25, page 0.25 and increment 0.025.
		if (!((WelvirioChart)zoom_obj).chGetPanInfo(pan_info, pan_x))
		    return false;

		min = pan_info.vis_min < pan_info.samples_min ? pan_info.vis_min : pan_info.samples_min;
		max = pan_info.vis_max > pan_info.samples_max ? pan_info.vis_max : pan_info.samples_max;

		dim = max - min;
		
		dist = pan_info.vis_max - pan_info.vis_min;

		if (dim != 0.0)
		{
		    pan_info.slider_size = dist / dim;
		    if (pan_info.slider_size <= 0.0)
			pan_info.slider_size = 0.0;
		    else if (pan_info.slider_size > 1.0)
			pan_info.slider_size = 1.0;
		}
		else
		    pan_info.slider_size = 1.0;

		pan_distance = dim - dist;

		// Nothing to pan gives value 0. For X this is measured relative to the visible span, for Y
		// as an absolute distance.
		if ((pan_x && (dist == 0.0 || pan_distance / dist < 0.001)) ||
		    (!pan_x && pan_distance < 0.001))
		{
		    pan_info.value = 0.0;
		}
		else
		{
		    pan_info.value =
		     (pan_info.vis_min - min) / pan_distance;

		    if (pan_info.value <= 0.0)
			pan_info.value = 0.0;
		    else if (pan_info.value > 1.0)
			pan_info.value = 1.0;
		}

		if (pan_info.inversed)
		    pan_info.value = 1.0 - pan_info.value;

		if (pan_distance != 0.0)
		{
		    pan_info.page_increment = dist / pan_distance;
		    if (pan_info.page_increment <= 0.0)
			pan_info.page_increment = 0.0;
		    else if (pan_info.page_increment > 1.0)
			pan_info.page_increment = 1.0;
		}
		else
		    pan_info.page_increment = 0.0;

		pan_info.increment = 0.1 * pan_info.page_increment;
		pan_info.pan_distance = pan_distance;
		break;
	    }
	    default:
		WelvirioGlobal.ErrorHandler("Invalid zoom mode.", WelvirioObject.INTERNAL, null);
		return false;
	    }
	}
	else
	{
	    // With no zoom object, the drawing's screen bounds are rounded outward to whole pixels.
	    // The scrollbar width is subtracted from the screen size when that axis shows a pan bar.
	    box = ((WelvirioDrawable)((WelvirioViewport)object_cs).drawn_obj).bounds;
	    
	    if (pan_x)
	    {
		double min_x;
		double max_x;
		
		min_x = box.p1.x >= 0 ? (int)box.p1.x :
		    	       (int)Math.Floor(box.p1.x);
		max_x = box.p2.x <= 0 ? (int)box.p2.x :
		               (int)Math.Ceiling(box.p2.x);
		scr_dim = (((WelvirioViewport)object_cs).pan & WelvirioObject.PAN_X_FLAG) != 0 ?
		         ((WelvirioScreen)((WelvirioViewport)object_cs).screen).width -
		         (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
		         ((WelvirioScreen)((WelvirioViewport)object_cs).screen).width;

		min = min_x;
		max = max_x;
	    }
	    else
	    {
		double min_y;
		double max_y;
		
		min_y = box.p1.y >= 0 ? (int)box.p1.y :
		              (int)Math.Floor(box.p1.y);
		max_y = box.p2.y <= 0 ? (int)box.p2.y :
		              (int)Math.Ceiling(box.p2.y);

		scr_dim = (((WelvirioViewport)object_cs).pan & WelvirioObject.PAN_Y_FLAG) != 0 ?
		         ((WelvirioScreen)((WelvirioViewport)object_cs).screen).height -
		         (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
		         ((WelvirioScreen)((WelvirioViewport)object_cs).screen).height;

		min = min_y;
		max = max_y;
	    }
	    
	    // A drawing with no extent on the axis gets a full-size slider and no panning.
	    if (min == max)
	    {
		pan_info.value = 0;
		pan_info.slider_size = 1;
		pan_info.page_increment = 0;
		pan_info.increment = 0;
		pan_info.pan_distance = 0;
		return true;
	    }
	
	    // The range covers both the drawing and the visible screen. Example: drawing -50..750 on a
	    // 600-pixel screen gives dim 800, slider 0.75, pan_distance 200 and value 50/200 = 0.25.
	    // The page increment 600/200 = 3 is clamped to 1.
	    bottom = min < 0 ? min : 0;
	    top = max > scr_dim ? max : scr_dim;

	    dim = top - bottom;

	    if (dim != 0.0)
	    {
		pan_info.slider_size = scr_dim / dim;
		if (pan_info.slider_size <= 0.0)
		    pan_info.slider_size = 0.0;
		else if (pan_info.slider_size > 1.0)
		    pan_info.slider_size = 1.0;
	    }
	    else
		pan_info.slider_size = 1.0;

	    pan_distance = dim - scr_dim;

	    if (pan_distance < 1.0)
	    {
		pan_info.value = 0.0;
	    }
	    else
	    {
		pan_info.value = (0 - bottom) / pan_distance;
		if (pan_info.value <= 0.0)
		    pan_info.value = 0.0;
		else if (pan_info.value > 1.0)
		    pan_info.value = 1.0;
	    }

	    if (pan_distance != 0.0)
	    {
		pan_info.page_increment = scr_dim / pan_distance;
		if (pan_info.page_increment <= 0.0)
		    pan_info.page_increment = 0.0;
		else if (pan_info.page_increment > 1.0)
		    pan_info.page_increment = 1.0;
	    }
	    else
		pan_info.page_increment = 0.0;

	    pan_info.increment = 0.1 * pan_info.page_increment;
	    pan_info.pan_distance = pan_distance;
	}
	return true;
    }

    /// <summary>
    /// Converts a scrollbar value into a displacement and applies it. The current pan state is
    /// recomputed, and pan_distance is scaled by the difference between the current and requested
    /// values. Y compares against 1-value, matching the flip in vpUpdatePan. Example: pan_distance
    /// 200, current 0.25, requested 0.5 gives -50. A zero displacement returns without a message or
    /// redraw.
    /// </summary>
    internal static void vpSetPan(WelvirioObject object_cs, string name,
				  double value)
    {
	WelvirioObject zoom_obj;
	int type;
	bool pan_x;

	if (name.Equals("WelvirioPanX"))	// NON-NLS
	    pan_x = true;
	else if (name.Equals("WelvirioPanY"))	// NON-NLS
	    pan_x = false;
	else
	{
	    WelvirioGlobal.ErrorHandler("Unknown pan type.", WelvirioObject.WARNING, null);
	    return;
	}

	if (!vpGetPanInfo(object_cs, pan_x, WelvirioGlobal.pan_info))
	    return;

	zoom_obj = ((WelvirioViewport)object_cs).zoom_obj;

	if (zoom_obj != null)
	{
	    switch (zoom_obj.object_type)
	    {
	    case WelvirioObject.GIS:
		type = TYPE_GIS;
		break;
	    case WelvirioObject.CHART:
		type = TYPE_CHART;
		break;
	    default:
		WelvirioGlobal.ErrorHandler("Invalid zoom mode.", WelvirioObject.INTERNAL, null);
		return;
	    }
	}
	else
	    type = TYPE_DEFAULT;

	// pan_distance is overwritten in the global pan_info, so from here on it holds the
	// displacement rather than the range.
	if (pan_x)
	    WelvirioGlobal.pan_info.pan_distance *= WelvirioGlobal.pan_info.value - value;
	else
	    WelvirioGlobal.pan_info.pan_distance *= WelvirioGlobal.pan_info.value - (1.0 - value);

	if (WelvirioGlobal.pan_info.pan_distance == 0.0)
	    return;

	switch (type)
	{
	case TYPE_GIS:
	{
	    WelvirioObject center;

	    center = ((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj;
	    // The GIS center moves opposite to the displacement on X and with it on Y.
	    if (pan_x)
		((WelvirioGDataValue)center).value.x -= WelvirioGlobal.pan_info.pan_distance;
	    else
		((WelvirioGDataValue)center).value.y += WelvirioGlobal.pan_info.pan_distance;
	    WelvirioMessage.msChange(center);
	    break;
	}
	case TYPE_CHART:
	    ((WelvirioChart)zoom_obj).chSetPan(WelvirioGlobal.pan_info.pan_distance, pan_x);
	    break;
	case TYPE_DEFAULT:
	{
	    WelvirioObject xf;

	    // Without a zoom object the displacement becomes a single-axis translate xform, with obj1
	    // holding the distance and obj2 set to 1.0.
	    xf = new WelvirioXform(WelvirioRole.GEOM_XR,
			      pan_x ? WelvirioXformType.TRANSLATE_X_XF : WelvirioXformType.TRANSLATE_Y_XF,
			      null, null);
	    ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj1).data_obj).value =
	                                     WelvirioGlobal.pan_info.pan_distance;
	    ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj2).data_obj).value =
		1.0;
	    
	    WelvirioUtil.InstallZoomXform(object_cs, xf, 1, 0, 0, 0.0, null);
	    break;
	}
	default:
	    WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
	    break;
	}

	WelvirioIHUtil.SendZoomMessage(object_cs, "Pan", "ValueChanged", null);
	((WelvirioViewport)object_cs).vpUpdateDraw();
    }

    /// <summary>
    /// Runs a one-character zoom or pan command on a viewport. With a zoom object, the mode,
    /// selection and zoom-object commands listed first stay here, and every other command goes to
    /// the GIS or chart version. Any active interactive zoom is aborted before the command. Usable
    /// width and height leave out the scrollbar on axes that show a pan bar.
    /// </summary>
    internal static bool vpSetZoom(WelvirioObject object_cs, char type,
				   double value, WelvirioEvent event_cs)
    {
	WelvirioObject xf;
	WelvirioObject fit_area;
	WelvirioCube box;
	double x_factor;
	double y_factor;
	double xf_value;
	WelvirioXformType n_ops;
	double scale;
	int zoom_type;
	int scr_width, scr_height;
	string action;
	string xaction;

	if (((WelvirioViewport)object_cs).zoom_obj != null)
	{
	    switch (type)
	    {
	    case '&':
	    case '>':
	    case '^':
	    case 's':
	    case 't':
	    case '|':
	    case '@':
	    case 'T':
	    case '_':
	    case 'g':
	    case 'G':
		break;
	    default:
		switch (((WelvirioViewport)object_cs).zoom_obj.object_type)
		{
		case WelvirioObject.GIS:
		    return vpSetGISZoom(object_cs, type, value, event_cs);
		case WelvirioObject.CHART:
		    return vpSetChartZoom(object_cs, type, value, event_cs, false);
		default:
		    WelvirioGlobal.ErrorHandler("Invalid ZoomMode.",
					   WelvirioObject.INTERNAL, null);
		    return false;
		}
	    }
	}

	scr_width = (((WelvirioViewport)object_cs).pan & WelvirioObject.PAN_X_FLAG) != 0 ?
		   ((WelvirioScreen)((WelvirioViewport)object_cs).screen).width - (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value : ((WelvirioScreen)((WelvirioViewport)object_cs).screen).width;
	scr_height = (((WelvirioViewport)object_cs).pan & WelvirioObject.PAN_Y_FLAG) != 0 ?
		   ((WelvirioScreen)((WelvirioViewport)object_cs).screen).height - (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value : ((WelvirioScreen)((WelvirioViewport)object_cs).screen).height;

	scale = 0.0;
	xf_value = 0.0;
	zoom_type = 0;
	n_ops = WelvirioXformType.TRANSLATE_XF;
	xf = null;

	vpAbortZoomMode(object_cs);

	switch (type)
	{
	// Arrow pans default to half the screen. Example: value 0.5 and height 400 give a 200-pixel
	// translation, positive for up and left, negative for down and right.
	case 'u':
	    if (value == 0.0)
		value = 0.5;
	    n_ops = WelvirioXformType.TRANSLATE_Y_XF;
	    xf_value = value * scr_height;
	    action = "Pan";
	    xaction = "Up";
	    break;
	case 'd':
	    if (value == 0.0)
		value = 0.5;
	    n_ops = WelvirioXformType.TRANSLATE_Y_XF;
	    xf_value = - value * scr_height;
	    action = "Pan";
	    xaction = "Down";
	    break;
	case 'l':
	    if (value == 0.0)
		value = 0.5;
	    n_ops = WelvirioXformType.TRANSLATE_X_XF;
	    xf_value = value * scr_width;
	    action = "Pan";
	    xaction = "Left";
	    break;
	case 'r':
	    if (value == 0.0)
		value = 0.5;
	    n_ops = WelvirioXformType.TRANSLATE_X_XF;
	    xf_value = - value * scr_width;
	    action = "Pan";
	    xaction = "Right";
	    break;
	// Zoom in scales by value, default 2; zoom out scales by its reciprocal. Both pass the factor
	// and zoom type 1 to InstallZoomXform.
	case 'i':
	    if (value == 0.0)
		value = 2.0;
	    n_ops = WelvirioXformType.SCALE_XYZ_XF;
	    xf_value = value;
	    action = "Zoom";
	    xaction = "ZoomIn";
	    scale = xf_value;
	    zoom_type = 1;
	    break;
	case 'o':
	    if (value == 0.0)
		value = 2.0;
	    n_ops = WelvirioXformType.SCALE_XYZ_XF;
	    xf_value = 1.0 / value;
	    action = "Zoom";
	    xaction = "ZoomOut";
	    scale = xf_value;
	    zoom_type = 1;
	    break;
	case 'A':
	case 'B':
	case 'C':
	case 'a':
	case 'b':
	case 'c':
	    // Rotations default to 30 only when an event triggered them. The upper and lower case
	    // letters rotate in opposite directions about the Z, Y or X axis.
	    if (value == 0.0 && event_cs != null)
		value = 30.0;

	    switch (type)
	    {
	    case 'A':
	    case 'a':
		n_ops = WelvirioXformType.ROTATE_Z_XF;
		xf_value = type == 'a' ? -value : value ;
		break;
	    case 'B':
	    case 'b':
		n_ops = WelvirioXformType.ROTATE_Y_XF;
		xf_value = type == 'b' ? value : -value;
		break;
	    case 'C':
	    case 'c':
		n_ops = WelvirioXformType.ROTATE_X_XF;
		xf_value = type == 'c' ? value : -value;
		break;
	    default:
		WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
		break;
	    }

	    action = "Zoom";
	    xaction = "Rotate";
	    break;
	case 'n':
	case 'N':
	    // Both resets are folded into 'n', which passes 2 as InstallZoomXform's third argument,
	    // with scale 1 and zoom type 2.
	    type = 'n';
	    n_ops = WelvirioXformType.TRANSLATE_X_XF;
	    xf_value = 0.0;
	    action = "Zoom";
	    xaction = "Reset";
	    scale = 1.0;
	    zoom_type = 2;
	    break;
	case '@':
	case 'T':
	case '_':
	case 't':
	case '|':
	{
	    ((WelvirioViewport)object_cs).zoom_mode = WelvirioViewport.ZOOM_RECTANGLE;
	    switch (type)
	    {
	    case 'T':
		((WelvirioViewport)object_cs).custom_zoom = true;
		break;
	    case '_':
		((WelvirioViewport)object_cs).zoom_mode |= WelvirioViewport.ZOOM_X;
		break;
	    case '|':
		((WelvirioViewport)object_cs).zoom_mode |= WelvirioViewport.ZOOM_Y;
		break;
	    case '@':
		((WelvirioViewport)object_cs).zoom_mode |= WelvirioViewport.ZOOM_XY;
		break;
	    case 't':
		break;
	    default:
		WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
		break;
	    }
	    
	    WelvirioIHUtil.SendZoomMessage(object_cs, "Zoom", "Start", null);

	    return true;
	}
	case '&':
	case '>':
	case '^':
	case 's':
	{
	    ((WelvirioViewport)object_cs).zoom_mode = WelvirioViewport.PAN;
	    switch (type)
	    {
	    case '>':
		((WelvirioViewport)object_cs).zoom_mode |= WelvirioViewport.ZOOM_X;
		break;
	    case '^':
		((WelvirioViewport)object_cs).zoom_mode |= WelvirioViewport.ZOOM_Y;
		break;
	    case '&':
		((WelvirioViewport)object_cs).zoom_mode |= WelvirioViewport.ZOOM_XY;
		break;
	    case 's':
		break;
	    default:
		WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
		break;
	    }
	    
	    WelvirioIHUtil.SendZoomMessage(object_cs, "Pan", "Start", null);

	    return true;
	}
	case 'U':
	    // Scrolls to a drawing edge by translating that bounds edge onto the matching screen edge.
	    // Example: bottom at 900 on a 600-pixel screen gives -300 for 'D'.
	    box = ((WelvirioDrawable)((WelvirioViewport)object_cs).drawn_obj).bounds;
	    n_ops = WelvirioXformType.TRANSLATE_Y_XF;
	    xf_value = -(box.p1.y - 0);
	    action = "Pan";
	    xaction = "Up";
	    break;
	case 'D':
	    box = ((WelvirioDrawable)((WelvirioViewport)object_cs).drawn_obj).bounds;
	    n_ops = WelvirioXformType.TRANSLATE_Y_XF;
	    xf_value = -(box.p2.y - scr_height);
	    action = "Pan";
	    xaction = "Down";
	    break;
	case 'L':
	    box = ((WelvirioDrawable)((WelvirioViewport)object_cs).drawn_obj).bounds;
	    n_ops = WelvirioXformType.TRANSLATE_X_XF;
	    xf_value = -(box.p1.x - 0);
	    xaction = "Left";
	    action = "Pan";
	    break;
	case 'R':
	    box = ((WelvirioDrawable)((WelvirioViewport)object_cs).drawn_obj).bounds;
	    n_ops = WelvirioXformType.TRANSLATE_X_XF;
	    xf_value = -(box.p2.x - scr_width);
	    xaction = "Right";
	    action = "Pan";
	    break;
	case 'F':
	case 'f':
	{
	    WelvirioObject translate_xform;
	    WelvirioObject zoom_xform;
	    WelvirioObject data;
	    double x_offset, y_offset;

	    // 'F' fits the WelvirioFitArea resource object, and falls back to the whole drawing when
	    // none is set; 'f' always fits the whole drawing.
	    if (type == 'F')
		fit_area =
		    (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen(object_cs,
						"WelvirioFitArea",
						WelvirioObject.OBJECT, false,
						false, false);
	    else
		fit_area = null;

	    action = "Zoom";
	    xaction = "Set";
	    zoom_type = 1;

	    if (fit_area == null)
		fit_area = ((WelvirioViewport)object_cs).drawn_obj;

	    box = ((WelvirioDrawable)fit_area).bounds;
	    
	    // Centers the area and scales uniformly around the screen center. Example: area x
	    // 100..300, y 50..150 on 800x600 gives offset (200,200) and factors 4 and 6; the smaller,
	    // 4, is used so all of it fits.
	    x_offset = -((box.p2.x + box.p1.x) / 2.0 - scr_width / 2.0);
	    y_offset = -((box.p2.y + box.p1.y) / 2.0 - scr_height / 2.0);
	    x_factor = scr_width / (box.p2.x - box.p1.x);
	    y_factor = scr_height / (box.p2.y - box.p1.y);

	    scale = x_factor < y_factor ? x_factor : y_factor;

	    translate_xform =
		new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.TRANSLATE_XF,
			     null, null);
	    data = ((WelvirioDataPoint)((WelvirioXform)translate_xform).obj2).data_obj;
	    ((WelvirioGDataValue)data).value.x = x_offset;
	    ((WelvirioGDataValue)data).value.y = y_offset;
	    
	    zoom_xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.SCALE_XYZ_XF,
				      null, null);
	    
	    data = ((WelvirioDataPoint)((WelvirioXform)zoom_xform).obj1).data_obj;
	    ((WelvirioGDataValue)data).value.x = scr_width / 2.0;
	    ((WelvirioGDataValue)data).value.y = scr_height / 2.0;

	    data = ((WelvirioDataPoint)((WelvirioXform)zoom_xform).obj2).data_obj;
	    ((WelvirioDDataValue)data).value = scale;

	    xf = new WelvirioXform(WelvirioRole.GEOM_XR,
				     WelvirioXformType.CONCATENATE_XF,
				     translate_xform, zoom_xform);
	    break;
	}
	case 'X':
	case 'x':
	    // Pixel pans default to 100 only when an event triggered them. 'X' and 'Y' pass 2 as
	    // InstallZoomXform's fourth argument, and the case decides which direction the message
	    // names.
	    if (value == 0.0 && event_cs != null)
		value = 100.0;
	    
	    n_ops = WelvirioXformType.TRANSLATE_X_XF;
	    xf_value = -value;
	    action = "Pan";
	    xaction = value > 0 ? "Right" : "Left";
	    break;
	case 'y':
	    if (value == 0.0 && event_cs != null)
		value = 100.0;
	    n_ops = WelvirioXformType.TRANSLATE_Y_XF;
	    xf_value = -value;
	    action = "Pan";
	    xaction = value > 0 ? "Down" : "Up";
	    break;
	case 'Y':
	    if (value == 0.0 && event_cs != null)
		value = 100.0;
	    n_ops = WelvirioXformType.TRANSLATE_Y_XF;
	    xf_value = -value;
	    action = "Pan";
	    xaction = value > 0 ? "Up" : "Down";
	    break;
	case 'e':
	    vpAbortZoomMode(object_cs);
	    
	    return true;
	// Picks the GIS or chart object under the pointer that belongs to this viewport as the zoom
	// object. A selection that is not empty but has no such object rings the bell and returns
	// false; no selection returns true and changes nothing.
	case 'g':
	{
	    WelvirioObject curObj;

	    System.Drawing.Point rootXY;
	    rootXY = ((WelvirioScreen)((WelvirioViewport)object_cs).screen).widget.PointToClient(Cursor.Position);

	    curObj = WelvirioHUtil.XCreateSelection(rootXY.X, rootXY.Y, 
				 (int)((WelvirioDDataValue)WelvirioGlobal.pick_resolution).value,
				       object_cs, object_cs);
	    if(curObj != null)
	    {
		int size;
		size = ((WelvirioDynArray)curObj).size;
		if(size != 0)
		{
		    int i;

		    for(i = 0; i < size; i++)
		    {
			WelvirioObject obj;
			obj = (WelvirioObject)((WelvirioDynArray)curObj).array[i];
			if(obj.object_type == WelvirioObject.GIS || obj.object_type == WelvirioObject.CHART)
			    if(((WelvirioViewported)obj).viewport == object_cs)
			    {
				((WelvirioViewport)object_cs).zoom_obj = obj;
				break;
			    }
		    }
		    if(i == size)
		    {
			WelvirioObject.Bell();
			return false;
		    }
		}
	    }
	    
	    return true;
	}
	case 'G':
	    ((WelvirioViewport)object_cs).zoom_obj = null;

	    return true;
	default:
	    return false;
	}

	// Scale and rotate xforms use the screen center as pivot in obj1, the amount in obj2 and 1.0
	// in obj3. Translations put the amount in obj1 and 1.0 in obj2.
	if (xf == null)
	{
	    xf = new WelvirioXform(WelvirioRole.GEOM_XR, n_ops, null, null);
	    switch (n_ops)
	    {
	    case WelvirioXformType.SCALE_XYZ_XF:
	    case WelvirioXformType.ROTATE_X_XF:
	    case WelvirioXformType.ROTATE_Y_XF:
	    case WelvirioXformType.ROTATE_Z_XF:
		((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj1).data_obj).value.x = scr_width / 2.0;
		((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj1).data_obj).value.y = scr_height / 2.0;
		((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj2).data_obj).value = xf_value;
		((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj3).data_obj).value = 1.0;
		break;
	    default:
		((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj1).data_obj).value = xf_value;
		((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)xf).obj2).data_obj).value = 1.0;
		break;
	    }
	}
	bool success;
	success = WelvirioUtil.InstallZoomXform(
	    object_cs, xf,
	    type == 'n' ? 2 : 1,
	    (type == 'X' || type == 'Y') ? 2 : 0,
	    zoom_type, scale,
	    null);
	// The action message is sent only when the xform was installed.
	if (success)
	    WelvirioIHUtil.SendZoomMessage(object_cs, action, xaction, null);

	return success;
    }

    /// <summary>
    /// Checks that the zoom object exists, is a GIS, belongs to this viewport and is set up,
    /// warning or reporting otherwise. A clipped-out GIS returns false without a message.
    /// </summary>
    internal static bool vpSetGISZoom(WelvirioObject object_cs, int type,
				      double value, WelvirioEvent event_cs)
    {
	double xt, yt, scale;
	WelvirioObject zoom_obj;
	int proj;
	string action, xaction;
	int width;
	int height;
	WelvirioPoint extent;

	zoom_obj = ((WelvirioViewport)object_cs).zoom_obj;
	if (zoom_obj == null)
	{
	    WelvirioGlobal.ErrorHandler("GIS zoom mode is OFF.", WelvirioObject.INTERNAL, null);
	    return false;
	}

	if (zoom_obj.object_type != WelvirioObject.GIS)
	{
	    WelvirioGlobal.ErrorHandler("Invalid GIS object for GIS zoom mode.",
				   WelvirioObject.INTERNAL, null);
	    return false;
	}
	if (((WelvirioViewported)zoom_obj).viewport != object_cs)
	{
	    WelvirioGlobal.ErrorHandler("Viewport mismatch for GISObject.", WelvirioObject.WARNING, null);
	    return false;
	}
	if (!zoom_obj.is_setup)
	{
	    WelvirioGlobal.ErrorHandler("Viewport's GISObject was deleted from" +
				   " the drawing. Use \"GIS/Unset GISObject\" " +
				   "menu option to unset.",
				   WelvirioObject.WARNING, null);
	    return false;
	}
    
	if (((WelvirioGIS)zoom_obj).clipped_out)
	    return false;

	proj = (int)((WelvirioDDataPoint)((WelvirioGIS)zoom_obj).projection_obj).xf_value;
	width = ((WelvirioGIS)zoom_obj).width;
	height = ((WelvirioGIS)zoom_obj).height;
	extent = ((WelvirioGIS)zoom_obj).extent;

	scale = 1.0;
	xt = 0.0;
	yt = 0.0;
	vpAbortZoomMode(object_cs);
	
	switch (type)
	{
	case 'u':
	case 'd':
	    // Without a value, arrow pans use a fraction of 0.3 when the shown extent on that axis
	    // passes the projection's threshold, and 0.75 otherwise.
	    if (value == 0)
	    {
		if ((proj == WelvirioObject.ORTHOGRAPHIC_PROJECTION && extent.y > 6.356752e+06) ||
		    (proj == WelvirioObject.RECTANGULAR_PROJECTION && extent.y > 90))
		    value = 0.3;
		else
		    value = 0.75; 
	    }
	    break;
	case 'l':
	case 'r':
	    if (value == 0)
	    {
		if ((proj == WelvirioObject.ORTHOGRAPHIC_PROJECTION && extent.x > 6.356752e+06) ||
		    (proj == WelvirioObject.RECTANGULAR_PROJECTION && extent.x > 180))
		    value = 0.3;
		else
		    value = 0.75; 
	    }
	    break;
	case 'X':
	case 'Y':
	    if (value == 0.0 && event_cs != null)
		value = 30.0;
	    break;
	case 'x':
	case 'y':
	    if (value == 0.0 && event_cs != null)
		value = 100.0;
	    break;
	}

	switch (type)
	{
	// Zoom factors are the reverse of vpSetZoom's: zoom in by 2 passes 0.5 to giPanZoom and zoom
	// out passes 2.
	case 'i':
	    if (value == 0)
		value = 2;
	    scale = 1/value; 
	    action = "Zoom";
	    xaction = "ZoomIn";
	    break;
	case 'o':
	    if (value == 0)
		value = 2;
	    scale = value; 
	    action = "Zoom";
	    xaction = "ZoomOut";
	    break;
	case 'l':
	    // Arrow pans are fractions of the GIS widget size. Example: 0.75 of a width of 400 pans
	    // 300.
	    xt = -value * width;
	    action = "Pan";
	    xaction = "Left";
	    break;
	case 'r':
	    xt = value * width;
	    action = "Pan";
	    xaction = "Right";
	    break;
	case 'u':
	    yt = value * height;
	    action = "Pan";
	    xaction = "Up";
	    break;
	case 'd':
	    yt = -value * height;
	    action = "Pan";
	    xaction = "Down";
	    break;
	// 'X' and 'Y' values are added directly to the center below; 'x' and 'y' go through giPanZoom,
	// with 'y' reversed.
	case 'X':
	case 'x':
	    xt = value;
	    action = "Pan";
	    xaction = value > 0 ? "Right" : "Left";
	    break;
	case 'Y':
	    yt = value;
	    action = "Pan";
	    xaction = value > 0 ? "Up" : "Down";
	    break;
	case 'y':
	    yt = -value;
	    action = "Pan";
	    xaction = value > 0 ? "Down" : "Up";
	    break;
	case 'C':
	case 'c':
	    // Rotation adds to the GIS angle, defaulting to 30 or -30 only for event-triggered calls.
	    if (value == 0.0 && event_cs != null)
		if(type == 'c')
		    value = -30.0;
		else
		    value = 30.0;
	    
	    ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioGIS)zoom_obj).angle_obj).data_obj).value += value; 
	    WelvirioMessage.msChange(((WelvirioDataPoint)((WelvirioGIS)zoom_obj).angle_obj).data_obj);
	    
	    WelvirioIHUtil.SendZoomMessage(object_cs, "Zoom", "Rotate", null);

	    return true;
	case 'N':
	case 'n':
	    // Reset writes the full extent for the projection into the extent data. The center is
	    // reset for rectangular projections or 'N', and the angle only for 'N'.
	    extent = ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioGIS)zoom_obj).extent_obj).data_obj).value;
	    switch (proj)
	    {
	    case WelvirioObject.ORTHOGRAPHIC_PROJECTION:
		extent.x = 1.4e7;
		extent.y = 1.4e7;
		break;
	    default:
		extent.x = 360.0;
		extent.y = 180.0;
		break;
	    }
	    WelvirioMessage.msChange(((WelvirioDataPoint)((WelvirioGIS)zoom_obj).extent_obj).data_obj);

	    if (proj == WelvirioObject.RECTANGULAR_PROJECTION || type == 'N')
	    {
		((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj).value.x = 0.0;
		((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj).value.y = 0.0;
		WelvirioMessage.msChange(((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj);
	    }
	    
	    if (type == 'N')
	    {
		((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioGIS)zoom_obj).angle_obj).data_obj).value = 0.0;
		WelvirioMessage.msChange(((WelvirioDataPoint)((WelvirioGIS)zoom_obj).angle_obj).data_obj);
	    }
	    
	    WelvirioIHUtil.SendZoomMessage(object_cs, "Zoom", "Reset", null);
	    return true;
	default:
	    return false;
	}

	switch (type)
	{
	case 'X':
	case 'Y':
	    ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj).value.x += xt;
	    ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj).value.y += yt;
	    WelvirioMessage.msChange(((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj);
	    break;
	default:
	    ((WelvirioGIS)zoom_obj).giPanZoom(xt, yt, scale, scale);
	    break;
	}
	WelvirioIHUtil.SendZoomMessage(object_cs, action, xaction, null);

	return true;
    }

    /// <summary>
    /// Applies a zoom or pan command to a chart zoom object after checks like the GIS version.
    /// suppress_abort is true for internal calls made during drags and rectangle zooms. It keeps
    /// the active mode and stops the zoom message from being sent.
    /// </summary>
    internal static bool vpSetChartZoom(WelvirioObject object_cs, int type,
				   double value, WelvirioEvent event_cs,
				   bool suppress_abort)
    {
	double scale, dist;
	WelvirioObject zoom_obj;
	WelvirioObject chart_area;
	string action;
	string xaction;

	zoom_obj = ((WelvirioViewport)object_cs).zoom_obj;

	if (zoom_obj == null)
	{
	    WelvirioGlobal.ErrorHandler("Chart zoom mode is OFF.", WelvirioObject.INTERNAL, null);
	    return false;
	}

	if (zoom_obj.object_type != WelvirioObject.CHART)
	{
	    WelvirioGlobal.ErrorHandler("Invalid Chart object for Chart zoom mode.",
				   WelvirioObject.INTERNAL, null);
	    return false;
	}
	if (((WelvirioViewported)zoom_obj).viewport != object_cs)
	{
	    WelvirioGlobal.ErrorHandler("Viewport mismatch for Chart Object.", WelvirioObject.WARNING, null);
	    return false;
	}
	if (!zoom_obj.is_setup)
	{
	    WelvirioGlobal.ErrorHandler("Viewport's Chart Object was deleted from" +
		                   " the drawing. Use \"Arrange/Chart Zoom" +
	                           " Mode/Unset Chart Zoom Mode\" " +
				   "menu option to unset.",
				   WelvirioObject.WARNING, null);
	    return false;
	}
    
	chart_area = ((WelvirioChart)zoom_obj).chart_area;

	scale = 1.0;
	dist = 0.0;

	if (!suppress_abort)
	    vpAbortZoomMode(object_cs);

	switch (type)
	{
	// 'X' and 'Y' default to 10 and 'x' and 'y' to 100, both only when an event triggered them;
	// arrow pans default to half a view.
	case 'X':
	case 'Y':
	    if (value == 0 && event_cs != null)
		value = 10.0;
	    break;
	case 'l':
	case 'r':
	case 'u':
	case 'd':
	    if (value == 0)
		value = 0.5;
	    break;
	case 'x':
	case 'y':
	    if (value == 0.0 && event_cs != null)
		value = 100.0;
	    break;
	}

	switch (type)
	{
	case 'i':
	    if (value == 0)
		value = 2.0;
	    scale = value;
	    action = "Zoom";
	    xaction = "ZoomInX";
	    ((WelvirioChart)zoom_obj).chSetZoom(scale, true);
	    break;
	case 'I':
	    if (value == 0)
		value = 2.0;
	    scale = value;
	    action = "Zoom";
	    xaction = "ZoomInY";
	    ((WelvirioChart)zoom_obj).chSetZoom(scale, false);
	    break;
	case 'o':
	    if (value == 0)
		value = 2.0;
	    scale = 1 / value;
	    action = "Zoom";
	    xaction = "ZoomOutX";
	    ((WelvirioChart)zoom_obj).chSetZoom(scale, true);
	    break;
	case 'O':
	    if (value == 0)
		value = 2.0;
	    scale = 1 / value;
	    action = "Zoom";
	    xaction = "ZoomOutY";
	    ((WelvirioChart)zoom_obj).chSetZoom(scale, false);
	    break;
	// Both resets restore the full extent; 'n' passes true and 'N' false to chSetFullExtent.
	case 'n':
	    action = "Zoom";
	    xaction = "Reset";
	    ((WelvirioChart)zoom_obj).chSetFullExtent(true);
	    break;
	case 'N':
	    action = "Zoom";
	    xaction = "Reset";
	    ((WelvirioChart)zoom_obj).chSetFullExtent(false);
	    break;
	/* Pan into Positive X orientation - scroll the view left. */
	case 'l':
	{
	    if (!((WelvirioChart)zoom_obj).chGetVisMinMax(WelvirioGlobal.pan_info, true))
		return false;

	    // The pan is a fraction of the visible X span. Example: 0.5 of 20..40 gives 10, reversed
	    // for an inversed axis.
	    dist = value * (WelvirioGlobal.pan_info.vis_max - WelvirioGlobal.pan_info.vis_min);

	    if (WelvirioGlobal.pan_info.inversed)
		dist *= -1.0;

	    action = "Pan";
	    xaction = "Left";
	    
	    ((WelvirioChart)zoom_obj).chSetPan(dist, true);

	    break;
	}
	/* Pan into Negative X orientation - scroll the view right. */
	case 'r':
	{
	    if (!((WelvirioChart)zoom_obj).chGetVisMinMax(WelvirioGlobal.pan_info, true))
		return false;

	    dist = value * (WelvirioGlobal.pan_info.vis_max - WelvirioGlobal.pan_info.vis_min);

	    if (WelvirioGlobal.pan_info.inversed)
		dist *= -1.0;

	    action = "Pan";
	    xaction = "Right";
	    
	    ((WelvirioChart)zoom_obj).chSetPan(-dist, true);

	    break;
	}
	/* Pan up*/
	case 'u':
	{
	    action = "Pan";
	    xaction = "Up";
	    // Up and down pass the value straight to the Y pan, with down negated.
	    dist = value;
	    ((WelvirioChart)zoom_obj).chSetPan(dist, false);

	    break;
	}
	/* Pan down */
	case 'd':
	    action = "Pan";
	    xaction = "Down";
	    dist = -value;
	    ((WelvirioChart)zoom_obj).chSetPan(dist, false);

	    break;
	/* Horizontal pan. */
	case 'X':
	case 'x':
	{
	    if (!((WelvirioChart)zoom_obj).chGetVisMinMax(WelvirioGlobal.pan_info, true))
		return false;

	    action = "Pan";
	    xaction = value > 0 ? "Right" : "Left";

	    // 'x' converts pixels to data units. Example: a visible span of 20 over a 400-pixel plot
	    // turns 100 pixels into 5. 'X' is already in data units.
	    if (type == 'x')
		dist = (WelvirioGlobal.pan_info.vis_max - WelvirioGlobal.pan_info.vis_min)
			                         * value / ((WelvirioChartArea)chart_area).scr_width_d;
	    else
		dist = value;
	    
	    if (WelvirioGlobal.pan_info.inversed)
		dist *= -1.0;
	    
	    ((WelvirioChart)zoom_obj).chSetPan(dist, true);
	    break;
	}
	/* Vertical pan. */
	case 'Y':
	case 'y':
	{
	    if (!((WelvirioChart)zoom_obj).chGetVisMinMax(WelvirioGlobal.pan_info, false))
		return false;
	    
	    action = "Pan";
	    xaction = value > 0 ? "Up" : "Down";

	    // Both Y forms end up as a fraction of the view. Example: 'y' with 100 pixels on a
	    // 400-pixel plot gives 0.25, and 'Y' with 5 on a visible span of 20 also gives 0.25.
	    if (type == 'y')
		dist = value / ((WelvirioChartArea)chart_area).scr_height_d;
	    else
		dist = value / (WelvirioGlobal.pan_info.vis_max - WelvirioGlobal.pan_info.vis_min);
	    
	    ((WelvirioChart)zoom_obj).chSetPan(dist, false);

	    break;
	}
	default:
	    return false;
	}

	if (!suppress_abort)
	    WelvirioIHUtil.SendZoomMessage(object_cs, action, xaction, null);

	return true;
    }

    /// <summary>
    /// Mouse state machine for interactive zoom and pan, active only in IH_MODE. A press arms and
    /// starts the mode, motion updates the rectangle or pans incrementally, and a release ends it.
    /// Shared start state lives in WelvirioGlobal.
    /// </summary>
    internal static void vpHandleZoom(WelvirioObject viewport, WelvirioEvent event_cs)
    {
	if (WelvirioGlobal.run_mode != WelvirioObject.IH_MODE)
	    return;

	WelvirioObject zoom_obj;
	WelvirioObject rect;
	double xx, yy;

	switch (event_cs.getID())
	{
	case WelvirioEvent.BUTTON_PRESS:
	
	    // Any button other than left cancels an active zoom or pan.
	    if (GetButton(event_cs) != Interaction.MB_LEFT)
	    {
		vpAbortZoomMode(viewport);
		break;
	    }

	    zoom_obj = ((WelvirioViewport)viewport).zoom_obj;
	    
	    // With no mode armed, Shift starts a rectangle zoom and Ctrl starts a pan; otherwise the
	    // press rings the bell.
	    if (((WelvirioViewport)viewport).zoom_mode == WelvirioViewport.ZOOM_OFF)
	    {
		if (WelvirioGlobal.ShiftMod)
		    ((WelvirioViewport)viewport).zoom_mode = WelvirioViewport.ZOOM_RECTANGLE;
		else if (WelvirioGlobal.ControlMod)
		    ((WelvirioViewport)viewport).zoom_mode = WelvirioViewport.PAN;
		else
		{
		    WelvirioObject.Bell();
		    vpAbortZoomMode(viewport);
		    break;
		}
	    }

	    // Half a pixel is added so the point is the center of the clicked pixel.
	    xx = ((MouseEventArgs)event_cs.event_args).X + 0.5;
	    yy = ((MouseEventArgs)event_cs.event_args).Y + 0.5;

	    if (((WelvirioViewport)viewport).zoom_mode == WelvirioViewport.PAN ||
		((WelvirioViewport)viewport).zoom_mode == WelvirioViewport.ZOOM_RECTANGLE)
	    {
		// On a chart, the region under the press chooses which axes take part, and outside all
		// regions the mode is switched off. Every other case uses both axes.
		if (zoom_obj != null && zoom_obj.object_type == WelvirioObject.CHART)
		{
		    int drag_region;
		    drag_region = ((WelvirioChart)zoom_obj).chGetPanDragType(xx, yy);
		    if (drag_region != WelvirioChart.DRAG_NONE)
			((WelvirioViewport)viewport).zoom_mode |= (byte) drag_region;
		    else
		    {
			((WelvirioViewport)viewport).zoom_mode = WelvirioViewport.ZOOM_OFF;
			break;
		    }
		}
		else
		    ((WelvirioViewport)viewport).zoom_mode |= WelvirioViewport.ZOOM_XY;
	    }
	    
	    WelvirioIHUtil.SendZoomMessage(viewport,
			    (((WelvirioViewport)viewport).zoom_mode &
				      WelvirioViewport.ZOOM_RECTANGLE) != 0 ?
				"Zoom" : "Pan", "Start", null);
	    
	    // The ZOOM_PAN mask leaves only the mode family, so the axis bits do not affect this
	    // switch.
	    switch (((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_PAN)
	    {
	    case WelvirioViewport.PAN:
		WelvirioGlobal.StartZoom = null;
		WelvirioGlobal.StartCenter = null;
		WelvirioGlobal.StartPoint = null;
		WelvirioGlobal.StartLatLon = null;

		// The press point is stored as the drag start.
		WelvirioGlobal.StartPoint = new WelvirioGDataValue(null);
		((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.x = xx;
		((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.y = yy;
		((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.z = 0.0;
		
		if (zoom_obj != null)
		{
		    // For a GIS, the start is also converted to a map position. A negative z marks a point
		    // off the map and aborts. The center is cloned so an abort can restore it.
		    WelvirioGlobal.StartLatLon = new WelvirioGDataValue(null);

		    switch (zoom_obj.object_type)
		    {
		    case WelvirioObject.GIS:
		    {
			int gis_xy_flag;
			gis_xy_flag = 0;

			((WelvirioGIS)zoom_obj).giConvert(gis_xy_flag,
						     true,
						     ((WelvirioGDataValue)WelvirioGlobal.StartPoint).value,
						     ((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value);
			if (((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.z <
					 0.0)
			{
			    vpAbortZoomMode(viewport);
			    break;
			}
			
			WelvirioGlobal.StartCenter = ((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj ;
			WelvirioGlobal.StartCenter =
			    WelvirioGlobal.StartCenter == null ? null :
			    WelvirioGlobal.StartCenter.obCloneTop(
					      WelvirioObject.CLONE_GEOM_BRANCH,
					      null);

			break;
		    }
		    case WelvirioObject.CHART:
			((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value = ((WelvirioGDataValue)WelvirioGlobal.StartPoint).value;
			break;
		    default:
			WelvirioGlobal.ErrorHandler("Invalid ZoomMode.",
					       WelvirioObject.INTERNAL, null);
			break;
		    }
		}
		else
		{
		    // Without a zoom object, the current zoom matrix is cloned. Drags apply their offset
		    // to this copy, and an abort restores it.
		    WelvirioGlobal.StartZoom = WelvirioUtil.GetZoomMatrix(viewport);
		    WelvirioGlobal.StartZoom =
			WelvirioGlobal.StartZoom == null ? null :
			WelvirioGlobal.StartZoom.obCloneTop(
					    WelvirioObject.CLONE_GEOM_BRANCH, null);
		}
		break;
	    case WelvirioViewport.ZOOM_RECTANGLE:
	    {
		rect = ((WelvirioViewport)viewport).zoom_rect;

		// The rectangle polygon is created once per drag with open edges and an edge color
		// distinct from the viewport fill. It is added to the drawing and partly set up so it can
		// draw. The press then puts all four corners at the press point.
		if (rect == null)
		{
		    rect = new WelvirioPolygon(4, null);
		    ((WelvirioViewport)viewport).zoom_rect = rect;
		
		    ((WelvirioPolygon)rect).name = "WelvirioZoomRect";
		    WelvirioResUtil.obSetTypedResourceGen(rect, "OpenType",
					    WelvirioObject.DEFAULT,
					    WelvirioObject.OPEN_EDGES, false, true);
		    WelvirioUtil.obSetDistinctColor(((WelvirioViewport)viewport).fill_color_obj,
					       null, rect, "EdgeColor", false);
		    WelvirioResUtil.obSetTypedResourceGen(rect, "Visibility",
					    WelvirioObject.DEFAULT,
					    WelvirioObject.VISIBLE, false, true);
		    ((WelvirioContainer)((WelvirioViewport)viewport).drawn_obj).Add(rect, 0, 0, null, null);
		    
		    WelvirioHUtil.obPartialSetup(rect, ((WelvirioViewport)viewport).drawn_obj);
		}

		vpSetZoomRect(viewport, rect, event_cs, 1);
		WelvirioIHUtil.SendZoomMessage(viewport, "Zoom", "ZoomRectangle", null);

		break;
	    }
	    default:
		WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
		break;
	    }

	    break;
	case WelvirioEvent.BUTTON_RELEASE:
	    // Only a left release ends an active mode.
	    if (GetButton(event_cs) != Interaction.MB_LEFT ||
		((WelvirioViewport)viewport).zoom_mode == WelvirioViewport.ZOOM_OFF)
		break;

	    switch (((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_PAN)
	    {
	    // Pan ends by clearing the start state and the mode; the view keeps the last drag
	    // position.
	    case WelvirioViewport.PAN:
		WelvirioGlobal.StartZoom = null;
		WelvirioGlobal.StartCenter = null;
		WelvirioGlobal.StartLatLon = null;
		WelvirioGlobal.StartPoint = null;
		((WelvirioViewport)viewport).zoom_mode = WelvirioViewport.ZOOM_OFF;

		WelvirioIHUtil.SendZoomMessage(viewport, "Pan", "End", null);
		break;
	    case WelvirioViewport.ZOOM_RECTANGLE:
		rect = ((WelvirioViewport)viewport).zoom_rect;

		if (rect != null)
		{
		    // The release fixes the last corner and reports the rectangle. The zoom is applied
		    // unless custom_zoom is set, and the rectangle is then removed.
		    vpSetZoomRect(viewport, rect, event_cs, 2);
		    WelvirioIHUtil.SendZoomMessage(viewport, "Zoom", "ZoomRectangleEnd",
					      rect);

		    if (!((WelvirioViewport)viewport).custom_zoom)
			vpSetZoomFromRect(viewport, rect);
		}

		vpRemoveZoomRect(viewport);
		WelvirioIHUtil.SendZoomMessage(viewport, "Zoom", "End", rect);
		((WelvirioViewport)viewport).vpUpdateDraw();
		break;
	    default:
		WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
		break;
	    }
	    break;
	case WelvirioEvent.MOTION:
	case WelvirioEvent.DRAG:
	    switch (((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_PAN)
	    {
	    case WelvirioViewport.PAN:
	    {
		WelvirioObject pos;
		
		// Motion before a pan press has stored a start point is ignored.
		if (WelvirioGlobal.StartPoint == null)
		    break;
	    
		xx = ((MouseEventArgs)event_cs.event_args).X + 0.5;
		yy = ((MouseEventArgs)event_cs.event_args).Y + 0.5;
		
		zoom_obj = ((WelvirioViewport)viewport).zoom_obj;

		if (zoom_obj != null)
		{
		    switch (zoom_obj.object_type)
		    {
		    case WelvirioObject.GIS:
		    {
			WelvirioPoint point;
			WelvirioPoint lat_lon;
			double lat_d, lon_d;

			point = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioObject.POINT);
			lat_lon = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioObject.POINT);

			// Axes not in the mode keep the start coordinate.
			if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_X) ==0)
			    point.x = ((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.x;
			else
			    point.x = xx;

			if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_Y) ==0)
			    point.y = ((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.y;
			else
			    point.y = yy;

			point.z = 0.0;

			((WelvirioGIS)zoom_obj).giConvert(0, true,
						     point, lat_lon);
			// A pointer off the map skips this motion event; the pooled points are returned first.
			if (lat_lon.z < 0.0)
			{
			    if (point != null)
			    {
				WelvirioUtil.FreeCacheObject(point,WelvirioObject.POINT);
				point = null;
			    }
			    if (lat_lon != null)
			    {
				WelvirioUtil.FreeCacheObject(lat_lon,
							WelvirioObject.POINT);
				lat_lon = null;
			    }
			    break;
			}

			// The center moves by the change in map position since the last event. After setup,
			// the start position is recomputed by converting the same screen point again, so the
			// next delta is relative to the moved map.
			lat_d = lat_lon.x - ((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.x;
			lon_d = lat_lon.y - ((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.y;

			pos = ((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj;
			((WelvirioGDataValue)pos).value.x -= lat_d;

			lon_d = ((WelvirioGIS)zoom_obj).giAdjustDeltaY(yy,
								  lon_d);
			((WelvirioGDataValue)pos).value.y -= lon_d;

			WelvirioMessage.msChange(pos);

			WelvirioMessage.msDISetup(zoom_obj);

			((WelvirioGIS)zoom_obj).giConvert(0, true,
						     point, lat_lon);

			((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.CopyFrom(lat_lon);

			if (point != null)
			{
			    WelvirioUtil.FreeCacheObject(point, WelvirioObject.POINT);
			    point = null;
			}
			if (lat_lon != null)
			{
			    WelvirioUtil.FreeCacheObject(lat_lon, WelvirioObject.POINT);
			    lat_lon = null;
			}
			break;
		    }
		    case WelvirioObject.CHART:
		    {
			double x_d;
			double y_d;

			// Chart pans are incremental: the pixel delta since the last event goes through 'x'
			// and 'y' with suppress_abort, and the last position is then updated.
			x_d = xx - ((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.x;
			y_d = yy - ((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.y;

			if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_X) != 0)
			    vpSetChartZoom(viewport, 'x', x_d, null, true);
			if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_Y) != 0)
			    vpSetChartZoom(viewport, 'y', y_d, null, true);
			
			((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.x = xx;
			((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.y = yy;
			break;
		    }
		    default:
			WelvirioGlobal.ErrorHandler("Invalid ZoomMode.",
					       WelvirioObject.INTERNAL, null);
			return;
		    }
		}
		else
		{
		    double ddx, ddy;
		    WelvirioObject translate_xf;
		    WelvirioObject data;

		    // Without a zoom object, the offset is measured from the press point and installed
		    // over the saved StartZoom matrix, so offsets replace rather than add up.
		    if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_X) !=0)
			ddx = xx - ((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.x;
		    else
			ddx = 0;

		    if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_Y) !=0)
			ddy = yy - ((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.y;
		    else
			ddy = 0;
		    
		    translate_xf = new WelvirioXform(WelvirioRole.GEOM_XR,
						WelvirioXformType.TRANSLATE_XF,
						null, null);

		    data = ((WelvirioDataPoint)((WelvirioXform)translate_xf).obj2).data_obj;
		    ((WelvirioGDataValue)data).value.x = ddx;
		    ((WelvirioGDataValue)data).value.y = ddy;
		    ((WelvirioGDataValue)data).value.z = 0.0;
		    
		    WelvirioUtil.InstallZoomXform(viewport, translate_xf,
					    1, 0, 0, 0.0,
					    WelvirioGlobal.StartZoom);
		}

		WelvirioIHUtil.SendZoomMessage(viewport, "Pan", "Drag", null);
		((WelvirioViewport)viewport).vpUpdateDraw();
		break;
	    }
	    case WelvirioViewport.ZOOM_RECTANGLE:
	    {
		rect = ((WelvirioViewport)viewport).zoom_rect;
		
		if (rect == null)
		    break;

		// Motion moves the free corner and keeps the rectangle visible.
		vpSetZoomRect(viewport, rect, event_cs, 2);

		WelvirioResUtil.obSetTypedResourceGen(rect, "Visibility",
					    WelvirioObject.DEFAULT,
					    WelvirioObject.VISIBLE, false, true);
		WelvirioIHUtil.SendZoomMessage(viewport, "Zoom", "ZoomRectangleChange",
					  rect);
		((WelvirioViewport)viewport).vpUpdateDraw();
	 	break;
	    }
	    default:
		WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
		break;
	    }
	    break;
	}
    }

    /// <summary>
    /// Cancels an active mode and restores the view from before the drag. A GIS gets its saved
    /// center back. A chart is panned back by the total displacement: a drag from x 100 to x 160
    /// sends 'x' with -60. A plain view gets its saved matrix back. Rectangle zoom just removes the
    /// rectangle. Every path ends with the mode off.
    /// </summary>
    internal static void vpAbortZoomMode(WelvirioObject viewport)
    {
	int zoom_mode;

	zoom_mode = ((WelvirioViewport)viewport).zoom_mode;
	if (zoom_mode == WelvirioViewport.ZOOM_OFF)
	    return;

	WelvirioObject center, zoom_obj;
	double distance;

	switch (zoom_mode & WelvirioViewport.ZOOM_PAN)
	{
	case WelvirioViewport.PAN:
	    zoom_obj = ((WelvirioViewport)viewport).zoom_obj;

	    if (zoom_obj != null)
	    {
		switch (zoom_obj.object_type)
		{
		case WelvirioObject.GIS:
		    if (WelvirioGlobal.StartCenter != null)
		    {
			center = ((WelvirioDataPoint)((WelvirioGIS)zoom_obj).center_obj).data_obj;
			
			((WelvirioGDataValue)center).value.CopyFrom(((WelvirioGDataValue)WelvirioGlobal.StartCenter).value);
			WelvirioMessage.msChange(center);
		    }
		    break;
		case WelvirioObject.CHART:
		    if (WelvirioGlobal.StartPoint == null ||
			WelvirioGlobal.StartLatLon == null)
			break;

		    if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_X) != 0)
		    {
			distance = ((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.x -
			    ((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.x;
			vpSetChartZoom(viewport, 'x', -distance, null, true);
		    }
		    // The Y axis is restored only if it took part in the drag.
		    if ((((WelvirioViewport)viewport).zoom_mode & WelvirioViewport.ZOOM_Y) == 0)
			break;
		    distance = ((WelvirioGDataValue)WelvirioGlobal.StartLatLon).value.y -
			((WelvirioGDataValue)WelvirioGlobal.StartPoint).value.y;
		    vpSetChartZoom(viewport, 'y', -distance, null, true);

		    break;
		default:
		    WelvirioGlobal.ErrorHandler("Invalid ZoomMode.",
					   WelvirioObject.INTERNAL, null);
		    break;
		}
	    }
	    else
	    {
		if (WelvirioGlobal.StartZoom != null)
		    WelvirioUtil.InstallZoomMatrix(viewport,
					      WelvirioGlobal.StartZoom,
					      0, 0.0);
	    }

	    WelvirioGlobal.StartZoom = null;
	    WelvirioGlobal.StartCenter = null;
	    WelvirioGlobal.StartPoint = null;
	    WelvirioGlobal.StartLatLon = null;
	    ((WelvirioViewport)viewport).zoom_mode = WelvirioViewport.ZOOM_OFF;
	    
	    WelvirioIHUtil.SendZoomMessage(viewport, "Pan", "Abort", null);

	    ((WelvirioViewport)viewport).vpUpdateDraw();
	    break;
	case WelvirioViewport.ZOOM_RECTANGLE:
	    vpRemoveZoomRect(viewport);

	    WelvirioIHUtil.SendZoomMessage(viewport, "Zoom", "Abort", null);
	    ((WelvirioViewport)viewport).vpUpdateDraw();
	    break;
	case WelvirioViewport.ZOOM_OFF:
	    break;
	default:
	    WelvirioGlobal.ErrorHandler("Invalid default case.", WelvirioObject.INTERNAL, null);
	    break;
	}

	((WelvirioViewport)viewport).zoom_mode = WelvirioViewport.ZOOM_OFF;
    }

    /// <summary>
    /// Sets the mode to off, then resets the rectangle, deletes it from the drawing and clears the
    /// reference, so a later press builds a new one.
    /// </summary>
    internal static void vpRemoveZoomRect(WelvirioObject viewport)
    {
	((WelvirioViewport)viewport).zoom_mode = WelvirioViewport.ZOOM_OFF;
	if (((WelvirioViewport)viewport).zoom_rect != null)
	{
	    WelvirioHUtil.obPartialResetLong(((WelvirioViewport)viewport).zoom_rect, false);

	    WelvirioUtil.cpDeleteObject(((WelvirioViewport)viewport).drawn_obj,
				    ((WelvirioViewport)viewport).zoom_rect);
	    ((WelvirioViewport)viewport).zoom_rect = null;
	}
    }

    /// <summary>
    /// The mouse point is mapped into drawing coordinates through the inverse drawing matrix and
    /// becomes corner 3, the corner that follows the mouse. With point_num 1 all four corners are
    /// set to that point. Otherwise corners 2 and 4 are built in screen space from corner 1 and the
    /// mouse position, then mapped back, so the rectangle stays aligned with the screen even in a
    /// rotated drawing.
    /// </summary>
    internal static void vpSetZoomRect(WelvirioObject viewport, WelvirioObject rect,
				 WelvirioEvent event_cs, int point_num)
    {
	WelvirioObject array;
	WelvirioMatrix matrix;
	WelvirioObject data1, data2, data3, data4;
	WelvirioPoint point;
	WelvirioPoint point_out;

	point = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioObject.POINT);
	point_out = (WelvirioPoint)WelvirioUtil.GetCacheObject(WelvirioObject.POINT);

	matrix = (WelvirioMatrix)WelvirioUtil.CreateDrawingInversedMatrix(viewport);

	point.x = ((MouseEventArgs)event_cs.event_args).X + 0.5;
	point.y = ((MouseEventArgs)event_cs.event_args).Y + 0.5;
	point.z = 0.0;

	matrix.mtTransformGPoint(point, point_out);

	array = ((WelvirioPolygon)rect).pt_array;
	((WelvirioDynArray)array).current_index = -1;

	data1 = (WelvirioObject)((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];
	data2 = (WelvirioObject)((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];
	data3 = (WelvirioObject)((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];
	data4 = (WelvirioObject)((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];

	((WelvirioGDataValue)((WelvirioDataPoint)data3).data_obj).value.x = point_out.x;
	((WelvirioGDataValue)((WelvirioDataPoint)data3).data_obj).value.y = point_out.y;
	((WelvirioGDataValue)((WelvirioDataPoint)data3).data_obj).value.z = point_out.z;

	WelvirioMessage.msChange(((WelvirioDataPoint)data3).data_obj);

	if (point_num == 1)
	{
	    ((WelvirioGDataValue)((WelvirioDataPoint)data1).data_obj).value.x = point_out.x;
	    ((WelvirioGDataValue)((WelvirioDataPoint)data1).data_obj).value.y = point_out.y;
	    ((WelvirioGDataValue)((WelvirioDataPoint)data1).data_obj).value.z = point_out.z;
	    WelvirioMessage.msChange(((WelvirioDataPoint)data1).data_obj);

	    ((WelvirioGDataValue)((WelvirioDataPoint)data2).data_obj).value.x = point_out.x;
	    ((WelvirioGDataValue)((WelvirioDataPoint)data2).data_obj).value.y = point_out.y;
	    ((WelvirioGDataValue)((WelvirioDataPoint)data2).data_obj).value.z = point_out.z;
	    WelvirioMessage.msChange(((WelvirioDataPoint)data2).data_obj);

	    ((WelvirioGDataValue)((WelvirioDataPoint)data4).data_obj).value.x = point_out.x;
	    ((WelvirioGDataValue)((WelvirioDataPoint)data4).data_obj).value.y = point_out.y;
	    ((WelvirioGDataValue)((WelvirioDataPoint)data4).data_obj).value.z = point_out.z;
	    WelvirioMessage.msChange(((WelvirioDataPoint)data4).data_obj);

	    WelvirioHUtil.obPartialDISetup(rect, WelvirioHUtil.obGetParent(rect));

	    if (point != null)
	    {
		WelvirioUtil.FreeCacheObject(point, WelvirioObject.POINT);
		point = null;
	    }

	    if (point_out != null)
	    {
		WelvirioUtil.FreeCacheObject(point_out, WelvirioObject.POINT);
		point_out = null;
	    }

	    if (matrix != null)
	    {
		WelvirioUtil.FreeCacheObject(matrix, WelvirioObject.XFORM);
		matrix = null;
	    }
	    // The pooled points and matrix go back to the cache on both exit paths.
	    return;
	}
	
	((WelvirioGDataPoint)data2).xf_value.x = ((WelvirioGDataPoint)data1).xf_value.x;
	((WelvirioGDataPoint)data2).xf_value.y = point.y;
	((WelvirioGDataPoint)data2).xf_value.z = point.z;
	
	matrix.mtTransformGPoint(((WelvirioGDataPoint)data2).xf_value, ((WelvirioGDataValue)((WelvirioDataPoint)data2).data_obj).value);
	WelvirioMessage.msChange(((WelvirioDataPoint)data2).data_obj);

	((WelvirioGDataPoint)data4).xf_value.x = point.x;
	((WelvirioGDataPoint)data4).xf_value.y = ((WelvirioGDataPoint)data1).xf_value.y;
	((WelvirioGDataPoint)data4).xf_value.z = ((WelvirioGDataPoint)data1).xf_value.z;
	
	matrix.mtTransformGPoint(((WelvirioGDataPoint)data4).xf_value, ((WelvirioGDataValue)((WelvirioDataPoint)data4).data_obj).value);
	WelvirioMessage.msChange(((WelvirioDataPoint)data4).data_obj);

	if (point != null)
	{
	    WelvirioUtil.FreeCacheObject(point, WelvirioObject.POINT);
	    point = null;
	}

	if (point_out != null)
	{
	    WelvirioUtil.FreeCacheObject(point_out, WelvirioObject.POINT);
	    point_out = null;
	}
	if (matrix != null)
	{
	    WelvirioUtil.FreeCacheObject(matrix, WelvirioObject.XFORM);
	    matrix = null;
	}
    }

    /// <summary>
    /// Turns the finished rectangle into a zoom, using the screen positions of two opposite
    /// corners. A rectangle narrower or shorter than half a pixel rings the bell and does nothing.
    /// </summary>
    internal static void vpSetZoomFromRect(WelvirioObject viewport, WelvirioObject rect)
    {
	WelvirioObject array;
	WelvirioObject data1, data2, data3;
	WelvirioPoint pt1, pt2;
	WelvirioObject zoom_xform;
	WelvirioObject zoom_obj;
	WelvirioObject zoom_arg1, zoom_arg2;
	int scr_width, scr_height;
	double x_mid, y_mid;
	double x_mid_factor, y_mid_factor;
	double x_factor, y_factor;

	array = ((WelvirioPolygon)rect).pt_array;
	((WelvirioDynArray)array).current_index = -1;

	data1 = (WelvirioObject)((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];
	data2 = (WelvirioObject)((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];
	data3 = (WelvirioObject)((WelvirioDynArray)array).array[++((WelvirioDynArray)array).current_index];

	pt1 = ((WelvirioGDataPoint)data1).xf_value;
	pt2 = ((WelvirioGDataPoint)data3).xf_value;

	if ((pt2.x - pt1.x >= 0 ?
	     pt2.x - pt1.x : -(pt2.x - pt1.x)) < 0.5
	    || (pt2.y - pt1.y >= 0 ?
		pt2.y - pt1.y : -(pt2.y - pt1.y)) < 0.5)
	{
	    WelvirioObject.Bell();
	    return;
	}

	x_mid = pt1.x + (pt2.x - pt1.x) / 2.0;
	// The Y midpoint is pulled up by half a pixel.
	y_mid = pt1.y + (pt2.y - pt1.y - 1) / 2.0;

	zoom_obj = ((WelvirioViewport)viewport).zoom_obj;
	if (zoom_obj != null)
	{
	    switch (zoom_obj.object_type)
	    {
	    case WelvirioObject.GIS:
	    {
		int width;
		int height;
		double x_offset, y_offset;

		if (((WelvirioGIS)zoom_obj).clipped_out)
		{
		    WelvirioObject.Bell();
		    return;
		}

		width = ((WelvirioGIS)zoom_obj).width;
		height = ((WelvirioGIS)zoom_obj).height;
		x_offset = ((WelvirioGIS)zoom_obj).x_offset;
		y_offset = ((WelvirioGIS)zoom_obj).y_offset;

		// GIS offsets are measured from the GIS widget's center, and factors are rectangle size
		// over widget size. Example: a 100-pixel-wide rectangle on a 400-pixel GIS gives 0.25.
		// Without STRETCH_XY the larger factor is used on both axes so the whole rectangle stays
		// visible; the Y offset is negated.
		x_mid_factor = x_offset + (width - 1) / 2.0;
		y_mid_factor = y_offset + (height - 1) / 2.0;

		x_mid = x_mid - x_mid_factor;
		y_mid = y_mid - y_mid_factor;

		x_factor = (pt2.x - pt1.x) / width;

		x_factor = x_factor >= 0 ?
		    x_factor : -x_factor;

		y_factor = (pt2.y - pt1.y) / height;
		y_factor = y_factor >= 0 ?
		    y_factor : -y_factor;

		if ((((WelvirioScreen)((WelvirioViewport)viewport).screen).stretch &
		     WelvirioObject.STRETCH_XY) ==0)
		{
		    x_factor = (x_factor > y_factor) ?
			x_factor : y_factor;
		    y_factor = x_factor;
		}

		((WelvirioGIS)zoom_obj).giPanZoom(x_mid, -y_mid, x_factor, y_factor);
		break;
	    }
	    case WelvirioObject.CHART:
	    {
		double min_x, max_x, min_y, max_y;
		WelvirioObject chart_area;

		min_x = (pt1.x < pt2.x) ? pt1.x : pt2.x;
		max_x = (pt1.x > pt2.x) ? pt1.x : pt2.x;
		min_y = (pt1.y < pt2.y) ? pt1.y : pt2.y;
		max_y = (pt1.y > pt2.y) ? pt1.y : pt2.y;

		chart_area = ((WelvirioChart)zoom_obj).chart_area;

		// The bell rings only when the rectangle misses the plot area on both axes. It is then
		// clipped to the plot, and a result under 3 pixels on either axis rings the bell too.
		if (!(min_x <=
		      ((WelvirioChartArea)chart_area).scr_xd_high &&
		      max_x >=
		      ((WelvirioChartArea)chart_area).scr_xd_low) &&
		    !(min_y <=
		      ((WelvirioChartArea)chart_area).scr_yd_high &&
		      max_y >=
		      ((WelvirioChartArea)chart_area).scr_yd_low))
		{
		    WelvirioObject.Bell();
		    return;
		}

		min_x = (min_x > ((WelvirioChartArea)chart_area).scr_xd_low) ?
		    min_x : ((WelvirioChartArea)chart_area).scr_xd_low;
		max_x = (max_x < ((WelvirioChartArea)chart_area).scr_xd_high) ?
		    max_x : ((WelvirioChartArea)chart_area).scr_xd_high;
		min_y = (min_y > ((WelvirioChartArea)chart_area).scr_yd_low) ?
		    min_y : ((WelvirioChartArea)chart_area).scr_yd_low;
		max_y = (max_y < ((WelvirioChartArea)chart_area).scr_yd_high) ?
		    max_y : ((WelvirioChartArea)chart_area).scr_yd_high;

		/* Too small, maybe a mistake - do nothing. */
		if (max_x - min_x < 3 || max_y - min_y < 3)
		{
		    WelvirioObject.Bell();
		    return;
		}

		if ((((WelvirioViewport)viewport).zoom_mode &
		     WelvirioViewport.ZOOM_X) != 0)
		{
		    // The view pans so the rectangle's middle reaches the plot center, then zooms by plot
		    // size over rectangle size. Example: plot from 50, width 400, and a rectangle centered
		    // at 150 and 100 wide pan 100 pixels and zoom by 4.
		    x_mid = ((WelvirioChartArea)chart_area).scr_xd_low +
			((WelvirioChartArea)chart_area).scr_width_d / 2.0 - x_mid;

		    x_factor = ((WelvirioChartArea)chart_area).scr_width_d /
			(pt2.x - pt1.x >= 0 ?
			 pt2.x - pt1.x : -(pt2.x - pt1.x));

		    vpSetChartZoom(viewport, 'x', x_mid, null, true);
		    vpSetChartZoom(viewport, 'i', x_factor, null, true);
		}

		if ((((WelvirioViewport)viewport).zoom_mode &
		     WelvirioViewport.ZOOM_Y) == 0)
		    break;

		y_mid = ((WelvirioChartArea)chart_area).scr_yd_low +
		    ((WelvirioChartArea)chart_area).scr_height_d / 2.0 - y_mid;
		y_factor = ((WelvirioChartArea)chart_area).scr_height_d /
		    (pt2.y - pt1.y >= 0 ?
		     pt2.y - pt1.y : -(pt2.y - pt1.y));

		vpSetChartZoom(viewport, 'y', y_mid, null, true);
		vpSetChartZoom(viewport, 'I', y_factor, null, true);
		break;
	    }
	    default:
		WelvirioGlobal.ErrorHandler("Invalid ZoomMode.", WelvirioObject.INTERNAL, null);
		break;
	    }
	    return;
	}

	scr_width = (((WelvirioViewport)viewport).pan & WelvirioObject.PAN_X_FLAG) != 0 ?
		                    ((WelvirioScreen)((WelvirioViewport)viewport).screen).width -
		                              (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
		                    ((WelvirioScreen)((WelvirioViewport)viewport).screen).width;
	scr_height = (((WelvirioViewport)viewport).pan & WelvirioObject.PAN_Y_FLAG) != 0 ?
		                    ((WelvirioScreen)((WelvirioViewport)viewport).screen).height -
		                              (int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value :
		                    ((WelvirioScreen)((WelvirioViewport)viewport).screen).height;
    
	// Sizes of zero or less become 1.
	if (scr_width <= 0)
	    scr_width = 1;
	if (scr_height <= 0)
	    scr_height = 1;

	// Without a zoom object, the rectangle's middle is moved to the screen center and scaled
	// around it. Example: 800x600 and rectangle (100,100)-(300,250) give translate (200,125.5) and
	// factors 4 and 4. Without STRETCH_XY the smaller factor is used so the whole rectangle fits.
	x_mid = scr_width / 2.0 - x_mid;
	y_mid = scr_height / 2.0 - y_mid;

	x_factor = (scr_width / (pt2.x - pt1.x)) >= 0 ? scr_width / (pt2.x - pt1.x) : -(scr_width / (pt2.x - pt1.x));
	y_factor = (scr_height / (pt2.y - pt1.y)) >= 0 ? scr_height / (pt2.y - pt1.y) : -(scr_height / (pt2.y - pt1.y));

	if ((((WelvirioScreen)((WelvirioViewport)viewport).screen).stretch & WelvirioObject.STRETCH_XY) == 0)
	{
	    x_factor = (x_factor < y_factor) ? x_factor : y_factor;
	    y_factor = x_factor;
	}

	zoom_arg1 = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.TRANSLATE_XF, null, null);
	((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg1).obj2).data_obj).value.x = x_mid;
	((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg1).obj2).data_obj).value.y = y_mid;
	((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg1).obj3).data_obj).value = 1.0;
	
	zoom_arg2 = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.SCALE_XF, null, null);

	((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg2).obj1).data_obj).value.x = scr_width / 2.0;
	((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg2).obj1).data_obj).value.y = scr_height / 2.0;
	((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg2).obj2).data_obj).value.x = x_factor;
	((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg2).obj2).data_obj).value.y = y_factor;
	((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg2).obj2).data_obj).value.z = x_factor;
	((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioXform)zoom_arg2).obj3).data_obj).value = 1.0;
	
	zoom_xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF, zoom_arg1, zoom_arg2);

	WelvirioUtil.InstallZoomXform(viewport, zoom_xform,
				 1, 0, 1, x_factor, null);
    }

    /// <summary>
    /// Groups xforms by interval under one shared timer. The first call creates the global arrays
    /// and the shared "Timer" message, which has an "Interval" child. An existing timer with the
    /// same interval is reused; otherwise a negative interval is rejected, and a new entry is
    /// created, registered and started. The xform is then added to the entry's list.
    /// </summary>
    internal static WelvirioTimerData glAddTimer(WelvirioObject xform, int interval)
    {
	WelvirioTimerData timer_data;

	if (WelvirioGlobal.timer_array == null)
	{
	    WelvirioGlobal.timer_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
	    WelvirioGlobal.timer_vp_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
	    WelvirioGlobal.timer_message = WelvirioIHUtil.CreateMessage(null);

	    WelvirioResUtil.obSetTypedResourceGen(WelvirioGlobal.timer_message, "Format", WelvirioObject.STRING, (object)"Timer",	// NON-NLS
				    false, false);
	    WelvirioObject interval_obj = new WelvirioDDataPoint(WelvirioRole.DDATA_XR, null);

	    interval_obj.name = "Interval";	// NON-NLS
	    ((WelvirioContainer)WelvirioGlobal.timer_message).Add(interval_obj, 0, 0, null, null);
	    timer_data = null;
	}
	else
	    timer_data = glFindTimer(interval);

	if (timer_data == null)
	{
	    if (interval < 0)
	    {
		WelvirioGlobal.ErrorHandler("Invalid timer interval value.", WelvirioObject.WARNING, null);
		return null;
	    }

	    timer_data = new WelvirioTimerData();
	    timer_data.interval = interval;
	    timer_data.xform_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);

	    ((WelvirioContainer)WelvirioGlobal.timer_array).Add(timer_data, 0, 0, null, null);

	    timer_data.timer_id = WelvirioUtilTimer.CreateTimer(timer_data.interval, false, new WelvirioTimerCallback(timer_data));
	    glStartTimer(timer_data, false);
	}
	((WelvirioContainer)timer_data.xform_array).Add(xform, 0, 0, null, null);

	return timer_data;
    }

    /// <summary>
    /// Restarts a timer. With adjust, it is shortened by the time elapsed since timer_data.time,
    /// with a floor of 10 or the interval if that is smaller. Example with interval 100: 30 elapsed
    /// gives 70. 105 elapsed is late by 5, within one interval, so the restart uses 100/10 = 10.
    /// 250 elapsed is late by more than an interval, so it uses 100.
    /// </summary>
    internal static void glStartTimer(WelvirioTimerData timer_data, bool adjust)
    {
	int interval, effective_interval;
	long current = WelvirioCS.CurrentTimeMillis();

	if (adjust)
	{
	    int diff;
	    diff = (int)(current - timer_data.time);
	    if (diff < 0)
		diff = 0;

	    interval = timer_data.interval - diff;
	    
	    if (interval > 0)
	    {
		effective_interval = interval;
		if (effective_interval < 10)
		    effective_interval = 10 < timer_data.interval ?
			10 : timer_data.interval ;
	    }
	    else
	    {
		if ((interval >= 0 ? interval : -interval) >
		    timer_data.interval)
		    effective_interval = timer_data.interval;
		else 
		    effective_interval = timer_data.interval / 10;
		if (effective_interval < 10)
		    effective_interval = 10 < timer_data.interval ?
			10 : timer_data.interval ;
	    }
	}
	else
	    effective_interval = timer_data.interval;

	WelvirioUtilTimer.StartTimer(timer_data.timer_id, effective_interval, true);
    }

    /// <summary>
    /// Linear search by interval; the first entry with that interval is returned, or null.
    /// </summary>
    internal static WelvirioTimerData glFindTimer(int interval)
    {
	if (WelvirioGlobal.timer_array.object_type == WelvirioObject.LIST)
	    ((WelvirioList)WelvirioGlobal.timer_array).current_index = ((WelvirioList)WelvirioGlobal.timer_array).start;
	else
	    ((WelvirioDynArray)WelvirioGlobal.timer_array).current_index = - 1;

	for (int i = 0, bound = WelvirioGlobal.timer_array.object_type == WelvirioObject.LIST ? ((WelvirioList)WelvirioGlobal.timer_array).size : ((WelvirioDynArray)WelvirioGlobal.timer_array).size; i < bound; i++)
	{
	    object t;
	    
	    if (WelvirioGlobal.timer_array.object_type != WelvirioObject.LIST)
		t = ((WelvirioDynArray)WelvirioGlobal.timer_array).array[++((WelvirioDynArray)WelvirioGlobal.timer_array).current_index];
	    else
		t = ((WelvirioList)WelvirioGlobal.timer_array).lsGetElemSetNext();

	    WelvirioTimerData timer_data;
	    timer_data = (WelvirioTimerData) t;

	    if (timer_data.interval == interval)
		return timer_data;
	}
	return null;
    }

    internal static void glDeleteTimer(WelvirioTimerData timer_data, WelvirioObject xform)
    {
	// The xform is removed only if the timer holds it, and the timer is then offered for purging.
	if (((WelvirioContainer)timer_data.xform_array).Find(xform, 0, 0, null, 0, 0) != null)
	{
	    ((WelvirioContainer)timer_data.xform_array).Delete(WelvirioObject.CMP_REF, 0, null, false, null, null);
	    glPurgeTimer(timer_data);
	}
    }

    /// <summary>
    /// A timer is purged only when it is not locked and has no xforms left. It is then removed from
    /// the global array, stopped and disposed. The return value tells whether that happened.
    /// </summary>
    internal static bool glPurgeTimer(WelvirioTimerData timer_data)
    {
	if (timer_data.lock_cs)
	    return false;

	if ((timer_data.xform_array.object_type == WelvirioObject.LIST ?
	     ((WelvirioList)timer_data.xform_array).size : ((WelvirioDynArray)timer_data.xform_array).size) != 0)
	    return false;

	WelvirioUtil.cpDeleteObject(WelvirioGlobal.timer_array, timer_data);
	WelvirioUtilTimer.StopTimer(timer_data.timer_id);

	timer_data.timer_id.Dispose();
	timer_data.timer_id = null;
	return true;
    }
			
    /// <summary>
    /// Advances every xform on a timer by one tick and then sends an "Update" message to the
    /// viewports affected. The affected-viewport list is flushed first because the change messages
    /// fill it.
    /// </summary>
    internal static void glProcessTimer(WelvirioTimerData timer_data, bool reset)
    {
	((WelvirioBasicContainer)WelvirioGlobal.timer_vp_array).Flush(0);

	int num;
	int i;

	num = timer_data.xform_array.object_type == WelvirioObject.LIST ?
	    ((WelvirioList)timer_data.xform_array).size : ((WelvirioDynArray)timer_data.xform_array).size;

	if (timer_data.xform_array.object_type == WelvirioObject.LIST)
	    ((WelvirioList)timer_data.xform_array).current_index = ((WelvirioList)timer_data.xform_array).start;
	else
	    ((WelvirioDynArray)timer_data.xform_array).current_index = - 1;
	
	for (i = 0; i < num; i++)
	{
	    WelvirioObject xf;
	    object t;
	    
	    if (timer_data.xform_array.object_type != WelvirioObject.LIST)
		t = ((WelvirioDynArray)timer_data.xform_array).array[++((WelvirioDynArray)timer_data.xform_array).current_index];
	    else
		t = ((WelvirioList)timer_data.xform_array).lsGetElemSetNext();

	    xf = (WelvirioObject) t;
	    
	    int pos;
	    int value_type;
	    int n_repeats;
	    int output_on;
	    
	    // obj1 holds the value type, obj2 the repeat count and obj6 the output flag. An xform with
	    // output off and a negative repeat count is skipped.
	    value_type = (int)((WelvirioDDataPoint)((WelvirioXform)xf).obj1).xf_value;
	    n_repeats = (int)((WelvirioDDataPoint)((WelvirioXform)xf).obj2).xf_value;
	    output_on = (int)((WelvirioDDataPoint)((WelvirioXform)xf).obj6).xf_value;
    
	    if (output_on == 0 && n_repeats < 0)
		continue;

	    WelvirioObject time_data; 
	    time_data = ((WelvirioDataPoint) ((WelvirioXform)xf).path_array).data_obj ; 

	    if (reset)
		pos = 0;
	    else
	    {
		pos = (int)((WelvirioDDataValue)time_data).value;

		pos ++;
		
		// The position wraps at the repeat count, one step earlier for PERCENT values. Example
		// with 5 repeats: positions 0..4, or 0..3 for PERCENT. reset forces 0.
		if (n_repeats < 0)
		    n_repeats = - n_repeats;

		if (value_type == WelvirioObject.PERCENT)
		{
		    if (pos >= n_repeats - 1)
			pos = 0;
		}
		else if (pos >= n_repeats)
		    pos = 0;
	    }

	    ((WelvirioDDataValue)time_data).value = pos;


	    // With output on, a change message records the affected viewports in timer_vp_array.
	    if (output_on != 0)
	    {
		WelvirioMessage update_msg; 
		update_msg = WelvirioUtil.NewMessage(WelvirioObject.CHANGE_MESSAGE);
		((WelvirioChangeMessage)update_msg).changed_children = WelvirioGlobal.timer_vp_array;
		
		time_data.obSendMessage(update_msg);

		WelvirioUtil.FreeCacheObject(update_msg, WelvirioObject.SH_CHANGE_MSG);
		update_msg = null;
	    }
	}

	num = WelvirioGlobal.timer_vp_array.object_type == WelvirioObject.LIST ?
	    ((WelvirioList)WelvirioGlobal.timer_vp_array).size : ((WelvirioDynArray)WelvirioGlobal.timer_vp_array).size;

	if (num != 0)
	{
	    // The interval is reported in seconds; 250 ms gives 0.25.
	    WelvirioResUtil.obSetTypedResourceGen(WelvirioGlobal.timer_message, "Interval",
				    WelvirioObject.DEFAULT,
				    timer_data.interval / 1000.0, false,
				    false);
	    
	    if (WelvirioGlobal.timer_vp_array.object_type == WelvirioObject.LIST)
		((WelvirioList)WelvirioGlobal.timer_vp_array).current_index = ((WelvirioList)WelvirioGlobal.timer_vp_array).start;
	    else
		((WelvirioDynArray)WelvirioGlobal.timer_vp_array).current_index = - 1;
	    
	    for (i = 0; i < num; i++)
	    {
		WelvirioObject vp;
		object t;
		
		if (WelvirioGlobal.timer_vp_array.object_type != WelvirioObject.LIST)
		    t = ((WelvirioDynArray)WelvirioGlobal.timer_vp_array).array[++((WelvirioDynArray)WelvirioGlobal.timer_vp_array).current_index];
		else
		    t = ((WelvirioList)WelvirioGlobal.timer_vp_array).lsGetElemSetNext();

		vp = (WelvirioObject) t;
		
		WelvirioIHUtil.UpdateSendMessage(vp, WelvirioGlobal.timer_message, "Update", null, false);
	    }
	}
    }

    /// <summary>
    /// Maps the mouse button to an interaction code. Events without mouse data, and buttons not
    /// listed, count as left; the extra side buttons map to back and forward.
    /// </summary>
    internal static int GetButton(WelvirioEvent event_cs)
    {
	if (!(event_cs.event_args is MouseEventArgs))
	    return Interaction.MB_LEFT;

	MouseEventArgs args = (MouseEventArgs)event_cs.event_args;
	MouseButtons bt = args.Button;

	switch (bt)
	{
	case MouseButtons.Left:
	    return Interaction.MB_LEFT;
	case MouseButtons.Middle:
	    return Interaction.MB_MIDDLE;
	case MouseButtons.Right:
	    return Interaction.MB_RIGHT;
	case MouseButtons.XButton1:
	    return Interaction.MB_MOUSE_BACK;
	case MouseButtons.XButton2:
	    return Interaction.MB_MOUSE_FRWD;
	}
	return Interaction.MB_LEFT;
    }

    /// <summary>
    /// A top-level form given a size gets it as ClientSize, so the hint is the drawing area without
    /// borders or title bar, and it moves only when Location is also requested. Any other case,
    /// including a location-only call on a form, goes to SetBounds, which changes only the parts
    /// named in flags.
    /// </summary>
    internal static void scSetBounds(Control widget, int x, int y, int width,
				int height, BoundsSpecified flags)
    {
	if ((flags & BoundsSpecified.Size) != 0 &&
	     widget is Form && ((Form)widget).TopLevel)
	{
	    ((Form)widget).ClientSize = new Size(width, height);
	    if ((flags & BoundsSpecified.Location) != 0)
		widget.Location = new Point(x, y);
	}
	else
	    widget.SetBounds(x, y, width, height, flags);
    }
}
}
