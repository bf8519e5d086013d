/*
 * Hosts a loaded drawing inside a bean control and routes its events and data access. A load picks
 * a source (a set DrawingObject, else the first non-empty of DrawingURL, DrawingFile, DrawingName,
 * DrawingResource) and turns it into the viewport. It then registers itself as the viewport's
 * listener, applies H resources, sets up the hierarchy and applies V resources. After the first
 * update, a timer polls until the drawing counts as ready or a wait limit passes. Each viewport
 * callback goes first to a user listener, then to the matching bean event. Loading happens only
 * after AddNotify; RemoveNotify, Stop and every new source tear the current drawing down first.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using MiveMex;
using System.Text;

namespace MiveMex
{
  /// <summary>
  /// Implements the input, select, trace and hierarchy listener interfaces so it can register
  /// itself with the viewport and fan each callback out. ActionListener lets the init timer call
  /// back into actionPerformed, and WelvirioErrorHandler lets SetIgnoreErrors install it.
  /// </summary>
  class WelvirioBeanComponent : ActionListener, WelvirioInputListener, WelvirioSelectListener, WelvirioTraceListener, WelvirioHierarchyListener,
                           WelvirioErrorHandler
  {
    /// <summary>
    /// Host control. Its size, enable flags and On* events are used by set_viewport, the callbacks
    /// and AddListener, so it must be set before a drawing loads or a listener is added.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal WelvirioControl bean = null;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool light_weight = false;
    /// <summary>
    /// load_viewport checks these four sources in this order, URL, File, Name, Resource, and only
    /// the first non-empty one is used.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String DrawingURL = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String DrawingFile = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String DrawingName = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String DrawingResource = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String DataURL = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String SetupDataURL = "";
    /// <summary>
    /// Each H string is the argument of a "set_value" script command. It is applied before
    /// SetupHierarchy, and a null or empty entry is skipped.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String HResource0 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String HResource1 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String HResource2 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String HResource3 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String HResource4 = "";
    /// <summary>
    /// V strings work like the H strings, but they are applied after SetupHierarchy.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String VResource0 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String VResource1 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String VResource2 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String VResource3 = "";
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal String VResource4 = "";
    /// <summary>
    /// The loaded drawing, or null when nothing is loaded. Most accessors below fall back to a
    /// default or to the "$config/" path when it is null.
    /// </summary>
    [System.NonSerialized]
    private WelvirioObject viewport = null;
    /// <summary>
    /// When non-null, this object becomes the viewport directly and every string source is ignored.
    /// </summary>
    [System.NonSerialized]
    private WelvirioObject DrawingObject = null;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool IgnoreErrors = false;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal double UpdatePeriod = 0.0;
    /// <summary>
    /// Set by CallReady and cleared by destroy_drawing. IsReady returns it.
    /// </summary>
    [System.NonSerialized]
    private bool IsReadyFlag = false;
    /// <summary>
    /// Counts "Window"/"FirstExposure" input messages for the current drawing. When ReadyName is
    /// empty, IsReadyInternal compares it against ReadyCount.
    /// </summary>
    [System.NonSerialized]
    private int NumPaintEvents = 0;
    /// <summary>
    /// Paint-count threshold for readiness. With the default of 1, the first FirstExposure message
    /// is enough.
    /// </summary>
    public int ReadyCount = 1;
    /// <summary>
    /// Maximum wait for readiness, in seconds. A value of zero or below means the timer keeps
    /// polling until the ready condition holds. For example, 2.5 gives a limit of 2500 ms.
    /// </summary>
    public double ReadyWaitTime = -1.0;
    /// <summary>
    /// When non-empty, readiness requires a FirstExposure message whose Origin equals this string,
    /// and the paint count is ignored.
    /// </summary>
    public String ReadyName = null;

    /// <summary>
    /// Reset to null by every drawing-source setter before the reload.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal ArrayList property_list = null;

    /// <summary>
    /// Set by InputCallback when the Origin of a FirstExposure message equals ReadyName.
    /// </summary>
    [System.NonSerialized]
    private bool GotReadyName = false;
    /// <summary>
    /// Typed as Object and cast to Timer when disposed. It is non-null only between
    /// start_init_timer and the finish or destroy step, and actionPerformed ignores ticks while it
    /// is null.
    /// </summary>
    [System.NonSerialized]
    private Object InitTimer = null;
    [System.NonSerialized]
    private int counter = 0;
    /// <summary>
    /// Millisecond reference taken when the init timer starts. init_callback measures ReadyWaitTime
    /// from it.
    /// </summary>
    [System.NonSerialized]
    private long start_time;
    /// <summary>
    /// One user listener per callback type, set through AddListener. Each is called before the
    /// bean's matching event.
    /// </summary>
    [System.NonSerialized]
    private WelvirioSelectListener SelectListener = null;
    [System.NonSerialized]
    private WelvirioInputListener InputListener = null;
    [System.NonSerialized]
    private WelvirioTraceListener TraceListener = null;
    [System.NonSerialized]
    private WelvirioTraceListener Trace2Listener = null;
    [System.NonSerialized]
    private WelvirioHierarchyListener HierarchyListener = null;
    [System.NonSerialized]
    private WelvirioReadyListener ReadyListener = null;
    [System.NonSerialized]
    private WelvirioHListener HListener = null;
    [System.NonSerialized]
    private WelvirioVListener VListener = null;
    /// <summary>
    /// load_drawing returns early unless this is true, which ties loading to AddNotify.
    /// </summary>
    [System.NonSerialized]
    private bool was_added = false;
    /// <summary>
    /// While set, CallReady records readiness but suppresses every ready callback.
    /// </summary>
    [System.NonSerialized]
    private bool stopped = false;
    /// <summary>
    /// When true, each input message whose Format is not "CustomEvent" triggers a viewport update.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool InputUpdates = true;
    /// <summary>
    /// Encoding passed to LoadWidget at the next load. Changing it does not reload the current
    /// drawing.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal Encoding CharsetName = null;

    /// <summary>
    /// WelvirioObject.Init runs before any drawing can be loaded through this instance.
    /// </summary>
    internal WelvirioBeanComponent()
    {
      WelvirioObject.Init();
    }

    /// <summary>
    /// load_drawing tears down and reloads only when was_added is set. stopped is still cleared
    /// even when nothing loads.
    /// </summary>
    internal void Start()
    {
      load_drawing();
      stopped = false;
    }

    /// <summary>
    /// The drawing is destroyed before stopped is set. destroy_drawing also disposes the init
    /// timer, so no ready callback can follow a stop.
    /// </summary>
    internal void Stop()
    {
      destroy_drawing();
      stopped = true;
    }

    /// <summary>
    /// The flag must be set before load_drawing, because load_drawing returns early while was_added
    /// is false.
    /// </summary>
    internal void AddNotify()
    {
      was_added = true;
      load_drawing();
    }

    /// <summary>
    /// After this call, Start does not reload until AddNotify sets was_added again.
    /// </summary>
    internal void RemoveNotify()
    {
      was_added = false;
      destroy_drawing();
    }

    // Cleanup
    internal void Destroy()
    {
      // Stop must run first. destroy_drawing needs the viewport's screen to reset the hierarchy
      // and detach the parent widget, and null_bean would clear viewport without doing either.
      Stop();
      null_bean();
    }

    /// <summary>
    /// Drops every reference, leaving the string sources null rather than empty. The setters and
    /// load_viewport both test for null before using them.
    /// </summary>
    internal void null_bean()
    {
      bean = null;
      DrawingURL = null;
      DrawingFile = null;
      DrawingName = null;
      DrawingResource = null;
      DataURL = null;
      SetupDataURL = null;
      HResource0 = null;
      HResource1 = null;
      HResource2 = null;
      HResource3 = null;
      HResource4 = null;
      VResource0 = null;
      VResource1 = null;
      VResource2 = null;
      VResource3 = null;
      VResource4 = null;
      viewport = null;
      ReadyName = null;
      InitTimer = null;
      SelectListener = null;
      InputListener = null;
      TraceListener = null;
      Trace2Listener = null;
      HierarchyListener = null;
      ReadyListener = null;
      HListener = null;
      VListener = null;
      CharsetName = null;
    }

    /// <summary>
    /// Builds the viewport from the chosen source. A DrawingObject short-circuits everything.
    /// Otherwise each string is tested in order for non-null and non-empty. For example, DrawingURL
    /// "" with DrawingFile "a" loads "a" as FILE. With no source at all, viewport ends up null.
    /// </summary>
    internal void load_viewport()
    {
      if (DrawingObject != null)
      {
        viewport = DrawingObject;
        return;
      }

      String cfgname;
      WelvirioMediumType medium = WelvirioMediumType.FILE;

      if (DrawingURL != null && DrawingURL.Length != 0)
      {
        // GetFullPath returns its argument unchanged, so the URL is loaded exactly as given.
        cfgname = GetFullPath(DrawingURL);
        medium = WelvirioMediumType.URL;
      }
      else if (DrawingFile != null && DrawingFile.Length != 0)
      {
        cfgname = DrawingFile;
        medium = WelvirioMediumType.FILE;
      }
      else if (DrawingName != null && DrawingName.Length != 0)
      {
        cfgname = DrawingName;
        medium = WelvirioMediumType.FILE;
      }
      else if (DrawingResource != null && DrawingResource.Length != 0)
      {
        medium = WelvirioMediumType.URL;
        // A resource is loaded as a URL medium with a leading slash. For example, DrawingResource
        // "x" loads "/x".
        cfgname = "/" + DrawingResource;
      }
      else
        cfgname = null;

      if (cfgname != null && cfgname.Length != 0)
        viewport = WelvirioObject.LoadWidget(cfgname, medium, CharsetName);
      else
        viewport = null;
    }

    /// <summary>
    /// Returns the name unchanged. load_viewport, LoadWidget and LoadObject all route their names
    /// through it.
    /// </summary>
    public String GetFullPath(String filename)
    {
      return filename;
    }

    /// <summary>
    /// Always destroys first, so the old hierarchy is reset and its timer disposed before a new
    /// drawing exists. When the component is not added, the call only tears down.
    /// </summary>
    internal void load_drawing()
    {
      destroy_drawing();
      if (!was_added) return;

      load_viewport();
      set_viewport();
      stopped = false;
    }

    /// <summary>
    /// Installs a freshly loaded viewport. It attaches the bean as parent widget, registers
    /// listeners, sizes the screen, applies the H resources, runs SetupHierarchy and applies the V
    /// resources. It then updates and starts the ready timer. Every step is skipped when nothing
    /// was loaded.
    /// </summary>
    internal void set_viewport()
    {
      if (viewport != null)
      {
        ((WelvirioScreen)((WelvirioViewport)viewport).screen).parent_widget = bean;
        // The input listener is always registered, because readiness counting depends on input
        // messages.
        viewport.AddListener(WelvirioCallbackType.INPUT_CB, this);

        // The other callbacks are registered only if the bean's flag is set. AddListener changes
        // those flags but never registers with an existing viewport, so a listener added after
        // loading takes effect at the next load.
        if (bean.SelectEnabled)
          viewport.AddListener(WelvirioCallbackType.SELECT_CB, this);

        if (bean.HierarchyEnabled)
          viewport.AddListener(WelvirioCallbackType.HIERARCHY_CB, this);

        if (bean.TraceEnabled)
          viewport.AddListener(WelvirioCallbackType.TRACE_CB, this);

        if (bean.Trace2Enabled)
          viewport.AddListener(WelvirioCallbackType.TRACE2_CB, this);

        // Passing false sets only the width and height hints. The widget bounds are not touched at
        // this stage.
        resize_viewport(false);

        // H resources go in before SetupHierarchy. Passing false defers the redraw to the single
        // UpdateWelvirio at the end.
        SetResource(HResource0, false);
        SetResource(HResource1, false);
        SetResource(HResource2, false);
        SetResource(HResource3, false);
        SetResource(HResource4, false);
        SetCustomProperties(false);

        // The user's HListener runs first, then the bean's OnWelvirioH event, both before the
        // hierarchy is set up.
        if (HListener != null) HListener.HCallback(viewport);
        // The event args come from WelvirioUtil's cache and are returned with the same number they
        // were taken with once the bean handler returns.
        WelvirioEventArgs e = (WelvirioEventArgs)WelvirioUtil.GetCacheObject(24);
        e.viewport = viewport;
        bean.OnWelvirioH(e);
        if (e != null)
        {
          WelvirioUtil.FreeCacheObject(e, 24);
          e = null;
        }
        // The hierarchy is set up between the two phases, so H resources apply before it and V
        // resources after.
        viewport.SetupHierarchy();

        SetResource(VResource0, false);
        SetResource(VResource1, false);
        SetResource(VResource2, false);
        SetResource(VResource3, false);
        SetResource(VResource4, false);
        SetCustomProperties(true);

        // The V phase mirrors the H phase: user VListener first, then OnWelvirioV.
        if (VListener != null) VListener.VCallback(viewport);
        e = (WelvirioEventArgs)WelvirioUtil.GetCacheObject(24);
        e.viewport = viewport;
        bean.OnWelvirioV(e);
        if (e != null)
        {
          WelvirioUtil.FreeCacheObject(e, 24);
          e = null;
        }
        viewport.UpdateWelvirio();
        // The ready timer starts only after the first UpdateWelvirio, so paint events produced by that
        // update can be counted.
        start_init_timer();
      }
    }

    /// <summary>
    /// Returns at once when neither a timer nor a viewport exists, so repeated calls are harmless.
    /// </summary>
    internal void destroy_drawing()
    {
      if (InitTimer == null && viewport == null) return;

      // The timer is stopped before it is disposed, and the field is cleared so later ticks are
      // ignored in actionPerformed.
      if (InitTimer != null)
      {
        WelvirioUtilTimer.StopTimer(InitTimer);
        ((Timer)InitTimer).Dispose();
        InitTimer = null;
      }

      if (viewport != null)
      {
        // The hierarchy is reset while the screen is still reachable, and then the parent widget
        // is detached. The paint count, name match and ready flag are reset so the next drawing's
        // readiness counts from zero.
        viewport.ResetHierarchy();
        ((WelvirioScreen)((WelvirioViewport)viewport).screen).parent_widget = null;
        viewport = null;
        NumPaintEvents = 0;
        GotReadyName = false;
        IsReadyFlag = false;
      }
    }

    /// <summary>
    /// Copies the bean size into the screen hints. With call_set_bounds true and an existing
    /// widget, it also places the widget at 0,0 with that size. For example, a 400x300 bean gives
    /// Left 0, Top 0, Width 400 and Height 300.
    /// </summary>
    internal void resize_viewport(bool call_set_bounds)
    {
      if (viewport == null) return;
      WelvirioObject screen = ((WelvirioViewport)viewport).screen;

      int width = this.bean.Width;
      int height = this.bean.Height;

      ((WelvirioScreen)screen).width_hint = width;
      ((WelvirioScreen)screen).height_hint = height;

      if (call_set_bounds && ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget != null)
      {
        ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget.Top = 0;
        ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget.Left = 0;
        ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget.Width = width;
        ((WelvirioScreen)((WelvirioViewport)viewport).screen).widget.Height = height;
      }
    }

    internal void CallReady()
    {
      // The flag is set before the stop check, so IsReady reports true even when the callbacks are
      // suppressed.
      IsReadyFlag = true;
      if (stopped || bean == null) return;
      // The bean's own callback runs first, then the user's ReadyListener, then the OnWelvirioReady
      // event.
      bean.ReadyCallback();
      if (ReadyListener != null) ReadyListener.ReadyCallback(viewport);
      WelvirioEventArgs e = (WelvirioEventArgs)WelvirioUtil.GetCacheObject(24);
      e.viewport = viewport;
      bean.OnWelvirioReady(e);
      if (e != null)
      {
        WelvirioUtil.FreeCacheObject(e, 24);
        e = null;
      }
    }

    // InitTimer management methods.

    internal void start_init_timer()
    {
      // Resets the tick counter and records the start time that init_callback measures
      // ReadyWaitTime from.
      counter = 0;
      start_time = WelvirioCS.CurrentTimeMillis();

      // This component is passed as the timer's listener, so each tick arrives in actionPerformed.
      InitTimer = WelvirioUtilTimer.CreateTimer(100, true, this);
      WelvirioUtilTimer.StartTimer(InitTimer, 0, false);
    }

    internal void stop_init_timer()
    {
      if (InitTimer != null)
      {
        WelvirioUtilTimer.StopTimer(InitTimer);
        ((Timer)InitTimer).Dispose();
        InitTimer = null;
      }
    }

    /// <summary>
    /// Returns false once the wait limit has passed. For example, ReadyWaitTime 1.5 gives a limit
    /// of 1500 ms, so an elapsed time of 1600 ms returns false. A limit of zero or below always
    /// returns true.
    /// </summary>
    bool init_callback()
    {
      if (ReadyWaitTime > 0.0)
      {
        long cur_time = WelvirioCS.CurrentTimeMillis();
        long elapsed_mili = cur_time - start_time;
        if (elapsed_mili > (int)(1000 * ReadyWaitTime))
          return false;
      }
      return true;
    }

    /// <summary>
    /// The timer is cleared before CallReady, so any tick delivered afterwards stops at the null
    /// check in actionPerformed.
    /// </summary>
    internal void init_finished_callback()
    {
      WelvirioUtilTimer.StopTimer(InitTimer);
      ((Timer)InitTimer).Dispose();
      InitTimer = null;
      CallReady();
    }

    // implements ActionListener
    public void actionPerformed(Object e)
    {
      // Ticks that arrive after the timer was finished or destroyed are ignored.
      if (InitTimer == null) return;

      // A ready drawing finishes at once. Otherwise the tick is counted and the timeout is
      // checked. A timeout also ends in CallReady, so the ready callbacks fire even if the ready
      // condition was never met.
      if (!IsReadyInternal())
      {
        counter++;
        if (!init_callback())
        {
          init_finished_callback();
          return;
        }
      }
      else
        init_finished_callback();
    }

    /// <summary>
    /// Sends "set_value " plus the string to the script interpreter for the viewport. It does
    /// nothing when there is no viewport or the string is null or empty. With update true, the
    /// viewport is redrawn right away.
    /// </summary>
    internal void SetResource(String string_cs, bool update)
    {
      if (viewport == null || string_cs == null || string_cs.Length == 0)
        return;

      WelvirioScript.obInterpretMessage(viewport, "set_value " + string_cs, null);

      if (update) viewport.UpdateWelvirio();
    }

    internal void SetCustomProperties(bool v_type) 
    {
    }

    internal Object GetDrawingResource()
    {
      return DrawingResource;
    }

    /// <summary>
    /// The argument is cast to String, so a non-string value throws InvalidCastException.
    /// </summary>
    internal void SetDrawingResource(Object drawing_resource)
    {
      String drawing_resource_cs = (String)drawing_resource;

      // An unchanged value returns early, so no reload happens. Setting "x" twice loads only once.
      if (DrawingResource == drawing_resource_cs || drawing_resource_cs != null && drawing_resource_cs == DrawingResource)
        return;

      DrawingResource = drawing_resource_cs;
      // A changed source clears property_list and fully reloads through load_drawing.
      property_list = null;
      load_drawing();
    }

    internal void SetDrawingURL(String drawing_url)
    {
      // A URL takes priority over the other string sources, so setting it while DrawingFile is
      // also set loads the URL.
      if (DrawingURL == drawing_url || drawing_url != null && drawing_url == DrawingURL)
        return;

      DrawingURL = drawing_url;
      property_list = null;
      load_drawing();
    }

    internal String GetDrawingURL()
    {
      return DrawingURL;
    }

    internal void SetDrawingFile(String drawing_file)
    {
      // The file takes effect only while DrawingURL is empty or null.
      if (DrawingFile == drawing_file || drawing_file != null && drawing_file == DrawingFile)
          return;

      DrawingFile = drawing_file;
      property_list = null;
      load_drawing();
    }

    internal String GetDrawingFile()
    {
      return DrawingFile;
    }

    internal void SetDrawingName(String drawing_name)
    {
      // The name is used only when URL and File are both empty or null.
      if (DrawingName == drawing_name || drawing_name != null && drawing_name == DrawingName)
        return;

      DrawingName = drawing_name;
      property_list = null;

      load_drawing();
    }

    internal String GetDrawingName()
    {
      return DrawingName;
    }

    internal Encoding GetEncoding()
    {
      return CharsetName;
    }

    internal void SetEncoding(Encoding encoding)
    {
      // The encoding is only stored. It is applied by the next load_viewport.
      CharsetName = encoding;
    }

    internal bool GetIgnoreErrors()
    {
      return IgnoreErrors;
    }

    /// <summary>
    /// The handler is installed through a static call on WelvirioObject, not on this viewport.
    /// Passing false installs null.
    /// </summary>
    internal void SetIgnoreErrors(bool value)
    {
      IgnoreErrors = value;

      if (IgnoreErrors)
        WelvirioObject.SetErrorHandler(this);
      else
        WelvirioObject.SetErrorHandler(null);
    }

  // Implements WelvirioErrorHandler::Error().

    public void Error(String message, WelvirioErrorType type, Exception e)
    {
    }

    /// <summary>
    /// Reports the flag set by CallReady. This differs from IsReadyInternal, which tests the live
    /// condition that the timer polls.
    /// </summary>
    internal bool IsReady()
    {
      return IsReadyFlag;
    }

    /// <summary>
    /// A ReadyName match wins over counting. For example, with ReadyName empty and ReadyCount 3,
    /// the drawing is ready on the third FirstExposure message.
    /// </summary>
    bool IsReadyInternal()
    {
      if (ReadyName != null && ReadyName.Length != 0)
        return GotReadyName;
      else 
        return NumPaintEvents >= ReadyCount;
    }

    internal int GetPaintCount()
    {
      return NumPaintEvents;
    }

    /// <summary>
    /// Registers the bean for every callback type. Each cast in AddListener requires the bean to
    /// implement that interface, and the select, trace, trace2 and hierarchy enable flags all
    /// become true.
    /// </summary>
    internal void InitListeners()
    {
      AddListener(WelvirioCallbackType.INPUT_CB, bean);
      AddListener(WelvirioCallbackType.SELECT_CB, bean);
      AddListener(WelvirioCallbackType.TRACE_CB, bean);
      AddListener(WelvirioCallbackType.TRACE2_CB, bean);
      AddListener(WelvirioCallbackType.HIERARCHY_CB, bean);
      AddListener(WelvirioCallbackType.READY_CB, bean);
      AddListener(WelvirioCallbackType.H_CB, bean);
      AddListener(WelvirioCallbackType.V_CB, bean);
    }

    /// <summary>
    /// Swaps in one listener and returns the previous one, or null. A null listener clears the slot
    /// and, for select, trace, trace2 and hierarchy, also clears the bean's enable flag. A listener
    /// of the wrong type throws InvalidCastException. An unknown type goes to
    /// WelvirioGlobal.ErrorHandler and returns null.
    /// </summary>
    internal Object AddListener(WelvirioCallbackType type, Object listener)
    {
      Object old_listener = null;

      switch (type)
      {
      case WelvirioCallbackType.SELECT_CB:
          old_listener = SelectListener;
          SelectListener = (WelvirioSelectListener)listener;
          bean.SelectEnabled = (listener != null);
          break;

      case WelvirioCallbackType.INPUT_CB:
          old_listener = InputListener;
          InputListener = (WelvirioInputListener)listener;
          break;

      case WelvirioCallbackType.TRACE_CB:
          old_listener = TraceListener;
          TraceListener = (WelvirioTraceListener)listener;
          bean.TraceEnabled = (listener != null);
          break;

      case WelvirioCallbackType.TRACE2_CB:
          old_listener = Trace2Listener;
          Trace2Listener = (WelvirioTraceListener)listener;
          bean.Trace2Enabled = (listener != null);
          break;

      case WelvirioCallbackType.HIERARCHY_CB:
          old_listener = HierarchyListener;
          HierarchyListener = (WelvirioHierarchyListener)listener;
          bean.HierarchyEnabled = (listener != null);
          break;

      case WelvirioCallbackType.READY_CB:
          old_listener = ReadyListener;
          ReadyListener = (WelvirioReadyListener)listener;
          break;

      case WelvirioCallbackType.H_CB:
          old_listener = HListener;
          HListener = (WelvirioHListener)listener;
          break; 

      case WelvirioCallbackType.V_CB:
          old_listener = VListener;
          VListener = (WelvirioVListener)listener;
          break; 

      default:
          WelvirioGlobal.ErrorHandler("Invalid WelvirioBean callback type.", 2, null);
          break;
      }

      return old_listener;
    }


    /// <summary>
    /// Counts first exposures for the readiness check, optionally redraws, and then notifies the
    /// user listener and the bean in that order.
    /// </summary>
    public void InputCallback(WelvirioObject vp, WelvirioObject message_obj)
    {
      if (viewport == null)
        return;

      String format = message_obj.GetSResource("Format");
      String action = message_obj.GetSResource("Action");

      // Only a "Window" message with action "FirstExposure" is counted. Its Origin is compared
      // only when ReadyName is non-null.
      if (format != null && format == "Window")
      {
        if (action != null && action == "FirstExposure")
        {
          NumPaintEvents++;
          if (ReadyName != null)
          {
            String origin = message_obj.GetSResource("Origin");
            if (origin != null && ReadyName != null && origin == ReadyName)
              GotReadyName = true;
          }
        }
      }
      
      if (viewport == null)
        return;

      // This automatic update follows every input message except those whose Format is
      // "CustomEvent", and SetAutoUpdateOnInput can turn it off.
      if (InputUpdates && !format.Equals("CustomEvent"))
        viewport.UpdateWelvirio();

      if (InputListener != null)
        InputListener.InputCallback(vp, message_obj);

      // The input event args are taken from the cache with a different number than the viewport
      // events, and the same number is used to return them.
      WelvirioInputEventArgs e = (WelvirioInputEventArgs)WelvirioUtil.GetCacheObject(20);
      e.viewport = vp;
      e.message_obj = message_obj;
      bean.OnWelvirioInput(e);
      if (e != null)
      {
        WelvirioUtil.FreeCacheObject(e, 20);
        e = null;
      }
    }


    /// <summary>
    /// Forwards a selection to the user listener first, then to OnWelvirioSelect, passing the name
    /// array and button unchanged.
    /// </summary>
    public void SelectCallback(WelvirioObject vp, Object[] name_array, int button)
    {
      if (SelectListener != null)
        SelectListener.SelectCallback(vp, name_array, button);

      WelvirioSelectEventArgs e = (WelvirioSelectEventArgs)WelvirioUtil.GetCacheObject(21);
      e.viewport = vp;
      e.name_array = name_array;
      e.button = button;
      bean.OnWelvirioSelect(e);
      if (e != null)
      {
        WelvirioUtil.FreeCacheObject(e, 21);
        e = null;
      }
    }

    /// <summary>
    /// Same order as the other callbacks: user TraceListener first, then OnWelvirioTrace.
    /// </summary>
    public void TraceCallback(WelvirioObject top_viewport, WelvirioTraceData trace_info)
    {
      if (TraceListener != null)
        TraceListener.TraceCallback(top_viewport, trace_info);

      WelvirioTraceEventArgs e = (WelvirioTraceEventArgs)WelvirioUtil.GetCacheObject(22);
      e.viewport = top_viewport;
      e.trace_info = trace_info;
      bean.OnWelvirioTrace(e);
      if (e != null)
      {
        WelvirioUtil.FreeCacheObject(e, 22);
        e = null;
      }
    }

    public void Trace2Callback(WelvirioObject top_viewport, WelvirioTraceData trace_info)
    {
      // The trace2 listener is called through its TraceCallback method. Only the bean event,
      // OnWelvirioTrace2, tells the two trace kinds apart.
      if (Trace2Listener != null)
        Trace2Listener.TraceCallback(top_viewport, trace_info);

      WelvirioTraceEventArgs e = (WelvirioTraceEventArgs)WelvirioUtil.GetCacheObject(22);
      e.viewport = top_viewport;
      e.trace_info = trace_info;
      bean.OnWelvirioTrace2(e);
      if (e != null)
      {
        WelvirioUtil.FreeCacheObject(e, 22);
        e = null;
      }
    }

    /// <summary>
    /// Same order: user HierarchyListener first, then OnWelvirioHierarchy.
    /// </summary>
    public void HierarchyCallback(WelvirioObject top_viewport, WelvirioHierarchyData hierarchy_info)
    {
      if (HierarchyListener != null)
        HierarchyListener.HierarchyCallback(top_viewport, hierarchy_info);

      WelvirioHierarchyEventArgs e = (WelvirioHierarchyEventArgs)WelvirioUtil.GetCacheObject(23);
      e.viewport = top_viewport;
      e.hierarchy_info = hierarchy_info;
      bean.OnWelvirioHierarchy(e);
      if (e != null)
      {
        WelvirioUtil.FreeCacheObject(e, 23);
        e = null;
      }
    }

    /// <summary>
    /// Reads from the viewport. Without one, only names starting with "$config/" are looked up
    /// through WelvirioResUtil. The boxed double is returned to the cache after its value is
    /// copied. A missing resource yields 0.0, the same as a stored zero.
    /// </summary>
    internal double GetDResource(String resource_name)
    {
      WelvirioDouble val;
      if (viewport != null)
        val = viewport.GetDResourceObj(resource_name);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        val = (WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen(null, resource_name, 2, true, false, false);
      else
        val = null;

      if (val != null)
      {
        double ret_val = val.dvalue;
        WelvirioUtil.FreeCacheObject(val, 4);
        val = null;
        return ret_val;
      }
      else
        return 0.0;
    }

    /// <summary>
    /// Returns null when there is no viewport and the name does not start with "$config/".
    /// </summary>
    internal String GetSResource(String resource_name)
    {
      if (viewport != null)
        return viewport.GetSResource(resource_name);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        return (String)WelvirioResUtil.obGetTypedResourceGen(null, resource_name, 1, true, false, false);
      else
        return null;
    }

    /// <summary>
    /// The point object goes to the caller as is and is not returned to the cache here.
    /// </summary>
    internal WelvirioPoint GetGResource(String resource_name)
    {
      if (viewport != null)
        return viewport.GetGResource(resource_name);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        return (WelvirioPoint)WelvirioResUtil.obGetTypedResourceGen(null, resource_name, 3, true, false, false);
      else
        return null;
    }

    /// <summary>
    /// Returns the X component of the same point lookup, or 0.0 when no point is found.
    /// </summary>
    internal double GetXResource(String resource_name)
    {
      WelvirioPoint point;
      if (viewport != null)
        point = viewport.GetGResource(resource_name);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        point = (WelvirioPoint)WelvirioResUtil.obGetTypedResourceGen(null, resource_name, 3, true, false, false);
      else
        point = null;

      if (point != null)
        return point.x;
      else
        return 0.0;
    }

    /// <summary>
    /// Returns the Y component, or 0.0 when no point is found.
    /// </summary>
    internal double GetYResource(String resource_name)
    {
      WelvirioPoint point;
      if (viewport != null)
        point = viewport.GetGResource(resource_name);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        point = (WelvirioPoint)WelvirioResUtil.obGetTypedResourceGen(null, resource_name, 3, true, false, false);
      else
        point = null;

      if (point != null)
        return point.y;
      else
        return 0.0;
    }

    /// <summary>
    /// Returns the Z component, or 0.0 when no point is found.
    /// </summary>
    internal double GetZResource(String resource_name)
    {
      WelvirioPoint point;
      if (viewport != null)
        point = viewport.GetGResource(resource_name);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        point = (WelvirioPoint)WelvirioResUtil.obGetTypedResourceGen(null, resource_name, 3, true, false, false);
      else
        point = null;

      if (point != null)
        return point.z;
      else
        return 0.0;
    }

    /// <summary>
    /// Returns false when there is no viewport and the name does not start with "$config/".
    /// </summary>
    internal bool SetDResource(String resource_name, double dvalue)
    {
      if (viewport != null)
        return viewport.SetDResource(resource_name, dvalue);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        return WelvirioResUtil.obSetTypedResourceGen((WelvirioObject)null, resource_name, 2, dvalue, false, false);
      else
        return false;
    }

    /// <summary>
    /// if_changed is passed through unchanged on both paths.
    /// </summary>
    internal bool SetDResource(String resource_name, double dvalue, bool if_changed)
    {
      if (viewport != null)
          return viewport.SetDResource(resource_name, dvalue, if_changed);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        return WelvirioResUtil.obSetTypedResourceGen((WelvirioObject)null, resource_name, 2, dvalue, if_changed, false);
      else
        return false;
    }

    /// <summary>
    /// Same routing as SetDResource, for a string value.
    /// </summary>
    internal bool SetSResource(String resource_name, String svalue)
    {
      if (viewport != null)
        return viewport.SetSResource(resource_name, svalue);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        return WelvirioResUtil.obSetTypedResourceGen((WelvirioObject)null, resource_name, 1, (Object)svalue, false, false);
      else
        return false;
    }

    /// <summary>
    /// String variant that passes if_changed through on both paths.
    /// </summary>
    internal bool SetSResource(String resource_name, String svalue, bool if_changed)
    {
      if (viewport != null)
        return viewport.SetSResource(resource_name, svalue, if_changed);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
        return WelvirioResUtil.obSetTypedResourceGen((WelvirioObject)null, resource_name, 1, (Object)svalue, if_changed, false);
      else
        return false;
    }

    /// <summary>
    /// On the "$config/" path, a temporary point is built from the three values and returned to the
    /// cache after the set.
    /// </summary>
    internal bool SetGResource(String resource_name, double dvalue1, double dvalue2, double dvalue3)
    {
      if (viewport != null)
          return viewport.SetGResource(resource_name, dvalue1, dvalue2, dvalue3);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
      {
        WelvirioPoint point = WelvirioUtil.NewPointValue(dvalue1, dvalue2, dvalue3);
        bool ret = WelvirioResUtil.obSetTypedResourceGen((WelvirioObject)null, resource_name, 3, (Object)point, false, false);
        WelvirioUtil.FreeCacheObject(point, 3);
        point = null;
        return ret;
      }
      else
        return false;
    }

    internal bool SetGResource(String resource_name, double dvalue1, double dvalue2, double dvalue3, bool if_changed)
    {
      if (viewport != null)
          return viewport.SetGResource(resource_name, dvalue1, dvalue2, dvalue3, if_changed);
      else if (resource_name != null && resource_name.StartsWith("$config/", StringComparison.Ordinal))
      {
        WelvirioPoint point = WelvirioUtil.NewPointValue(dvalue1, dvalue2, dvalue3);
        bool ret = WelvirioResUtil.obSetTypedResourceGen((WelvirioObject)null, resource_name, 3, (Object)point, if_changed, false);
        WelvirioUtil.FreeCacheObject(point, 3);
        point = null;
        return ret;
      }
      else
        return false;
    }

    /// <summary>
    /// There is no "$config/" fallback here; without a viewport the result is false.
    /// </summary>
    internal bool SetSResourceFromD(String resource_name, String format, double dvalue)
    {
      if (viewport != null)
        return viewport.SetSResourceFromD(resource_name, format, dvalue);
      else
        return false;
    }

    internal bool SetSResourceFromD(String resource_name, String format, double dvalue, bool if_changed)
    {
      if (viewport != null)
        return viewport.SetSResourceFromD(resource_name, format, dvalue, if_changed);
      else
        return false;
    }

    /// <summary>
    /// Returns false without a viewport, even for "$config/" names.
    /// </summary>
    internal bool HasResourceObject(String resource_name)
    {
      if (viewport != null)
        return viewport.HasResourceObject(resource_name);
      else
        return false;
    }

    /// <summary>
    /// Tags are read only from the viewport. A missing tag or viewport yields 0.0, and the boxed
    /// value is returned to the cache.
    /// </summary>
    internal double GetDTag(String tag_name)
    {
      WelvirioDouble val;

      if (viewport != null) 
          val = viewport.GetDTagObj(tag_name);
      else
          val = null;

      if (val != null)
      {
        double ret_val = val.dvalue;
        WelvirioUtil.FreeCacheObject(val, 4);
        val = null;
        return ret_val;
      }
      else
        return 0.0;
    }

    internal String GetSTag(String tag_name)
    {
      if (viewport != null)
        return viewport.GetSTag(tag_name);
      else
        return null;
    }

    internal WelvirioPoint GetGTag(String tag_name)
    {
      if (viewport != null)
        return viewport.GetGTag(tag_name);
      else
        return null;
    }

    /// <summary>
    /// Without a viewport, each tag setter returns false.
    /// </summary>
    internal bool SetDTag(String tag_name, double dvalue, bool if_changed)
    {
      if (viewport != null)
        return viewport.SetDTag(tag_name, dvalue, if_changed);
      else
        return false;
    }

    internal bool SetSTag(String tag_name, String svalue, bool if_changed)
    {
      if (viewport != null)
        return viewport.SetSTag(tag_name, svalue, if_changed);
      else
        return false;
    }

    internal bool SetGTag(String tag_name, WelvirioPoint gvalue, bool if_changed)
    {
      if (viewport != null)
        return viewport.SetGTag(tag_name, gvalue, if_changed);
      else
        return false;
    }      

    internal bool SetSTagFromD(String tag_name, String format, double dvalue, bool if_changed)
    {
      if (viewport != null)
        return viewport.SetSTagFromD(tag_name, format, dvalue, if_changed);
      else
        return false;
    }      

    internal bool HasTagSource(String tag_source)
    {
      if (viewport != null)
        return viewport.HasTagSource(tag_source);
      else
        return false;
    }       

    internal bool HasTagName(String tag_name)
    {
      if (viewport != null)
        return viewport.HasTagName(tag_name);
      else
        return false;
    }        

    /// <summary>
    /// Answers with the viewport's HasTagSource on the given string.
    /// </summary>
    internal bool HasTagObject(String tag_source)
    {
      if (viewport != null)
        return viewport.HasTagSource(tag_source);
      else
        return false;
    }              

    internal void UpdateWelvirio()
    {
      if (viewport != null) viewport.UpdateWelvirio();
    }
      
    internal void Reset()
    {
      if (viewport != null) viewport.Reset();
    }

    internal void Bell()
    {
      WelvirioObject.Bell();
    }

    internal bool Print(String filename, double x, double y, 
                        double width, double height,
                        bool portrait, bool stretch)
    {
      if (viewport != null)
        return viewport.Print(filename, x, y, width, height, portrait, stretch);
      else
        return false;
    }      

    /// <summary>
    /// Static helper; it works without a loaded drawing.
    /// </summary>
    internal String CreateIndexedName(String template_name, int res_index)
    {
      return WelvirioObject.CreateIndexedName(template_name, res_index);
    }      

    internal bool IsDemo()
    {
      return false;
    }

    internal WelvirioObject GetViewport()
    {
      return viewport;
    }    

    /// <summary>
    /// Same as SetDrawingObject, so any new object triggers a full reload.
    /// </summary>
    internal bool SetViewport(WelvirioObject viewport_p)
    {
      return SetDrawingObject(viewport_p);
    }       

    internal WelvirioObject GetDrawingObject()
    {
      return DrawingObject;
    }

    /// <summary>
    /// The Object casts force a reference comparison. Passing the current object again does
    /// nothing, and the method returns true in every case.
    /// </summary>
    internal bool SetDrawingObject(WelvirioObject drawing_object)
    {
      if ((Object)drawing_object != (Object)DrawingObject)
      {
        DrawingObject = drawing_object;
        property_list = null;
        load_drawing();
      }
      return true;
    }

    /// <summary>
    /// Loads and returns a widget without installing it as this component's viewport.
    /// </summary>
    internal WelvirioObject LoadWidget(String filename, WelvirioMediumType medium_type)
    {
      return WelvirioObject.LoadWidget(GetFullPath(filename), medium_type);
    }

    internal WelvirioObject LoadWidget(String filename, WelvirioMediumType medium_type, Encoding charset)
    {
      return WelvirioObject.LoadWidget(GetFullPath(filename), medium_type, charset);
    }

    internal WelvirioObject LoadWidget(WelvirioObject object_cs)
    {
      return WelvirioObject.LoadWidget(object_cs);
    }

    /// <summary>
    /// A null argument means the current viewport, and with neither the call does nothing. The same
    /// rule holds for every overload below that takes an object.
    /// </summary>
    internal void InitialDraw(WelvirioObject object_cs)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs != null) object_cs.InitialDraw();
    }

    internal void SetupHierarchy(WelvirioObject object_cs)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs != null) object_cs.SetupHierarchy();
    }

    internal void ResetHierarchy(WelvirioObject object_cs)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs != null) object_cs.ResetHierarchy();
    }

    internal WelvirioObject ReferenceObject(WelvirioObject object_cs)
    {
      return object_cs;
    }

    internal void DropObject(WelvirioObject object_cs)
    {
    }

    internal WelvirioObject LoadObject(String filename, WelvirioMediumType medium_type)
    {
      return WelvirioObject.LoadObject(GetFullPath(filename), medium_type);
    }

    internal WelvirioObject LoadObject(String filename, WelvirioMediumType medium_type, Encoding charset)
    {
      return WelvirioObject.LoadObject(GetFullPath(filename), medium_type, charset);
    }

    /// <summary>
    /// Returns null when no container is given and no drawing is loaded.
    /// </summary>
    internal Object GetElement(WelvirioObject container, int index)
    {
      if (container == null) container = viewport;

      if (container == null) return null;
      return container.GetElement(index);
    }
      
    /// <summary>
    /// Returns 0 when no container is given and no drawing is loaded.
    /// </summary>
    internal int GetSize(WelvirioObject container)
    {
      if (container == null) container = viewport;
      if (container == null) return 0;
      return container.GetSize();
    }

    /// <summary>
    /// Unlike the name-only overload, this one has no "$config/" fallback. A missing object or
    /// resource yields 0.0.
    /// </summary>
    internal double GetDResource(WelvirioObject object_cs, String resource_name)
    {
      if (object_cs == null) object_cs = viewport;
      WelvirioDouble val;
      if (object_cs == null || (val = object_cs.GetDResourceObj(resource_name)) == null)
        return 0.0;
      double ret_val = val.dvalue;
      WelvirioUtil.FreeCacheObject(val, 4);
      val = null;
      return ret_val;
    }

    internal String GetSResource(WelvirioObject object_cs, String resource_name)
    {
      if (object_cs == null) object_cs = viewport;

      if (object_cs == null) return null;
      return object_cs.GetSResource(resource_name);
    }

    internal WelvirioPoint GetGResource(WelvirioObject object_cs, String resource_name)
    {
      if (object_cs == null) object_cs = viewport;

      if (object_cs == null) return null;
      return object_cs.GetGResource(resource_name);
    }

    /// <summary>
    /// Returns 0.0 when neither the object nor the point exists.
    /// </summary>
    internal double GetXResource(WelvirioObject object_cs, String resource_name)
    {
      if (object_cs == null) object_cs = viewport;
      WelvirioPoint point;
      if (object_cs == null || (point = object_cs.GetGResource(resource_name)) == null)
        return 0.0;
      return point.x;
    }

    internal double GetYResource(WelvirioObject object_cs, String resource_name)
    {
      if (object_cs == null) object_cs = viewport;
      WelvirioPoint point;
      if (object_cs == null || (point = object_cs.GetGResource(resource_name)) == null)
        return 0.0;
      return point.y;
    }

    internal double GetZResource(WelvirioObject object_cs, String resource_name)
    {
      if (object_cs == null) object_cs = viewport;
      WelvirioPoint point;
      if (object_cs == null || (point = object_cs.GetGResource(resource_name)) == null)
        return 0.0;
      return point.z;
    }

    internal bool SetDResource(WelvirioObject object_cs, String resource_name, double dvalue)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.SetDResource(resource_name, dvalue);
    }

    internal bool SetSResource(WelvirioObject object_cs, String resource_name, String svalue)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.SetSResource(resource_name, svalue);
    }

    internal bool SetGResource(WelvirioObject object_cs, String resource_name, double dvalue1, 
                               double dvalue2, double dvalue3)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.SetGResource(resource_name, dvalue1, dvalue2, dvalue3);
    }

    internal void UpdateWelvirio(WelvirioObject object_cs)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs != null) object_cs.UpdateWelvirio();
    }

    internal bool Print(WelvirioObject object_cs, String filename, double x, double y, 
                        double width, double height, bool portrait, bool stretch)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.Print(filename, x, y, width, height, portrait, stretch);
    }

    internal bool SetResourceFromObject(WelvirioObject object_cs, String resource_name, WelvirioObject ovalue)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.SetResourceFromObject(resource_name, ovalue);
    }

    internal bool SetSResourceFromD(WelvirioObject object_cs, String resource_name, String format, double dvalue)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.SetSResourceFromD(resource_name, format, dvalue);
    }

    internal bool HasResourceObject(WelvirioObject object_cs, String resource_name)
    {
      if (object_cs == null) object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.HasResourceObject(resource_name);
    }

    /// <summary>
    /// Always acts on the current viewport and returns false when none is loaded.
    /// </summary>
    internal bool SetZoom(String resource_name, char type, double value)
    {
      WelvirioObject object_cs = viewport;
      if (object_cs == null) return false;
      return object_cs.SetZoom(resource_name, type, value);
    }

    internal bool IsDemoExt()
    {
      return true;
    } 

    internal bool IsDemoInt()
    {
      return true;
    } 

    /// <summary>
    /// Returns the previous setting. For example, calling with false while updates are on returns
    /// true and stops the automatic redraw in InputCallback.
    /// </summary>
    internal bool SetAutoUpdateOnInput(bool update)
    {
      bool ret_val = InputUpdates;
      InputUpdates = update;
      return ret_val;
    }

    /// <summary>
    /// Alias for SetAutoUpdateOnInput, with the same return value.
    /// </summary>
    internal bool SetInputUpdate(bool update)
    {
      return SetAutoUpdateOnInput(update);
    }

  }
}
