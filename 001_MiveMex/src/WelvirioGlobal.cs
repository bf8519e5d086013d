/*
 * Holds the library's process-wide state as static fields, fills it once in Init and releases it
 * in Terminate. Init creates empty native-object arrays, a table of per-message-type arrays and a
 * link table that pairs widget names with handler objects. It also builds config_array, which
 * holds named default settings, and probes the graphics system for fill smoothing, screen DPI and
 * the Mono runtime. Terminate drops most of these references and reports an error if timers are
 * still registered. Errors go through ErrorHandler, which sends them to a replaceable handler
 * installed with SetErrorHandler.
 */
using WelvirioSliderHandler = MiveMex.WelvirioNSliderHandler;
using WelvirioTextHandler = MiveMex.WelvirioNTextHandler;
using WelvirioNButtonHandler = MiveMex.WelvirioButtonHandler;
using System;

/*
 * Helper class for WelviRio global variables used internally by C# implementation.
 */

namespace MiveMex
{

internal partial class WelvirioGlobal
{
	/// <summary>
	/// Guard for Init and Terminate. Init sets it before doing any work, so a second Init returns
	/// at once, and Terminate does nothing unless it is set.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool initialized = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject grid_polygon = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject arrow_shape = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject anti_aliasing = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject pick_resolution = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject gis_pick_resolution = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject arrow_precision = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject button_timeout = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject mouse_timeout = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject tooltip_alignment = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject tooltip_bg_color = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject tooltip_label_color = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject compatibility_mode;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject ps_level;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool ps_debug;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool ps_portrait;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool ps_stretch;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject config_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject font_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject image_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject ref_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject ft_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject timer_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject timer_vp_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject timer_message;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioCube ps_layout = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool load_font = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject LimitZoom;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject ScrollbarWidth;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject HScrollbarRef;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject VScrollbarRef;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DetectLoops;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultFontFile;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultFontURL;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultFontTableFile;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultFontTableRef;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultPSFontFile;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultPSFontURL;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultNumFontTypes; /* For backwards compatibility only for the C# binding */
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultNumFontSizes; /* For backwards compatibility only for the C# binding */
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject DefaultFillColor;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static double DimCoeff;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject StartZoom;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject StartCenter;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject StartPoint;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject StartLatLon;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject ProcessInputLast;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject MaxNumPolyPoints;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject ScrollbarGranularity;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject MaxNonGLZSortSize;
	internal static bool load_colors = false;
	internal static bool load_colors_ext = true, load_colors_int = true;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool load_tables = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool busy = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject link_table = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioCallback select_cb;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioCallback input_cb;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioCallback trace_cb;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioCallback hierarchy_cb;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioCallback custom_draw_cb;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static int run_mode = 0;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool api_edit_mode = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool input_activity = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioErrorHandler error_handler = new WelvirioDefaultErrorHandler();
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioAlarmHandler alarm_handler;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool throw_exception_on_error = true;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool exit_on_error = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool throw_exception_on_system_error = true;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject main_drawing_area_vp;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject drawing_area_vp;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject selected_object;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static string file_separator_str = "/";
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static char file_separator = '/';
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static char line_separator = '\n';
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject cube_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject rect_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject j_point_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject point_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject double_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject integer_array;
	    // Message-related variables
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject[] message_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject segment_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject object_ref_array;
    /// <summary>
    /// Each of these scratch arrays is created empty by Init. Terminate clears only some of them;
    /// the rest keep their references until the next Init replaces them.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject typed_value_array, ddata_value_array, sdata_value_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject call_event_array, matrix_array, clip_info_array, list_node_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject label_data_array, legend_item_data_array, data_sample_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject awt_event_array, input_event_args_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject select_event_args_array, trace_event_args_array;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static WelvirioObject hierarchy_event_args_array, event_args_array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool graphics_draw_string = true;
	/// <summary>
	/// Init sets this to 0.5 or 0 from a rendering probe. SetFillPixelOffset can change it later,
	/// and it keeps fill_pixel_offset_is_null in step.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static float fill_pixel_offset = 0.5f;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool fill_pixel_offset_is_null = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool is_mono_real = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool printing = false;
	/// <summary>
	/// Default screen DPI. Init overwrites it with the vertical DPI of the screen device context,
	/// and keeps 96 if that query throws.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static float display_dpy = 96.0f;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioPanInfo pan_info;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static byte native_tooltip = 0;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool display_setup = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool use_lock = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject black_color;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject white_color;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool is_true_color = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool us_locale = true;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject grad_xform;
	/// <summary>
	/// Init leaves this null. It gives FillPtArray and FillPtArray1 five preallocated points each.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static System.Drawing.PointF[] FillPtArrayX = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioPoint[] FillPtArray;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioPoint[] FillPtArray1;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool native_gradient = true;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool sync_image_loading = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool Rounding = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static int SelectionButton = 0;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject MessageObject = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject EnableSharing = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject EnableSharing2 = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static WelvirioObject EnableSharing3 = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool ForceRoundCap = false;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static object update_timer = null;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool ShiftMod;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static bool ControlMod;
    /// <summary>
    /// Lookup table indexed by a small integer. Index 0 is null, indices 1 to 26 hold two-value
    /// patterns and indices 27 to 31 hold four-value patterns, giving 32 entries in all. Changing
    /// the order changes what every stored index selects.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static float[][] dash_array = {
                null,
                new float[] {1f, 1f},
                new float[] {1f, 2f},
                new float[] {1f, 3f},
                new float[] {1f, 5f},
                new float[] {1f, 7f},
                new float[] {1f, 11f},
                new float[] {2f, 1f},
                new float[] {2f, 2f},
                new float[] {2f, 4f},
                new float[] {2f, 6f},
                new float[] {2f, 10f},
                new float[] {3f, 1f},
                new float[] {3f, 3f},
                new float[] {3f, 5f},
                new float[] {3f, 9f},
                new float[] {4f, 2f},
                new float[] {4f, 4f},
                new float[] {4f, 8f},
                new float[] {5f, 7f},
                new float[] {6f, 2f},
                new float[] {6f, 6f},
                new float[] {7f, 5f},
                new float[] {8f, 4f},
                new float[] {9f, 3f},
                new float[] {10f, 2f},
                new float[] {11f, 1f},
                new float[] {3f, 1f, 1f, 1f},
                new float[] {3f, 2f, 1f, 2f},
                new float[] {5f, 1f, 1f, 1f},
                new float[] {7f, 2f, 1f, 2f},
                new float[] {9f, 1f, 1f, 1f}
    };

	/// <summary>
	/// Each row is a name and a string value. Init copies each row into config_array as a string
	/// data value until it reaches a row whose name is null. The final null row is therefore
	/// required: without it the loop would index past the end of the table. A value may be null, as
	/// for the encoding name.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static string[][] WelvirioConfigTable =
	{
		new string[] {"WelvirioSaveFormat", "ascii"},
        new string[] {"WelvirioCompressFormat", "compressed"}, /* not documented; used for tests */
        new string[] {"WelvirioDefaultEncodingName", null},
		new string[] {null, null} // Terminate the list
	};

	/// <summary>
	/// Type.GetType returns null when the type cannot be found. So this is true only where the
	/// runtime provides Mono.Runtime, which Mono does and the Microsoft runtimes do not.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
        internal static bool IsMono()
	{
        return System.Type.GetType("Mono.Runtime") != null;
	}

	/// <summary>
	/// Stores the offset and records whether it is exactly zero, so drawing code can test a flag
	/// instead of comparing floats. For example, 0.5 leaves the flag false, and 0 sets it true.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
    internal static void SetFillPixelOffset(float value)
	{
		fill_pixel_offset = value;
		fill_pixel_offset_is_null = (value == 0.0d);
	}

	/// <summary>
	/// Must run before the other fields are used. It always returns true, including when it has
	/// already run.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal static bool Init()
	{
		if (initialized)
			return true;

		// Setting the flag before any allocation means a nested Init call made during this setup
		// returns at once, rather than starting over.
		initialized = true;

		// A set of variables to pass by reference in query methods in Draw.java
		j_point_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		rect_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		cube_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		point_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		double_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		integer_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		segment_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		object_ref_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		typed_value_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		ddata_value_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		sdata_value_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		call_event_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		matrix_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		clip_info_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		list_node_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		label_data_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		legend_item_data_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		data_sample_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);

		awt_event_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		input_event_args_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		select_event_args_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		trace_event_args_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		hierarchy_event_args_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		event_args_array = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);

		// Intialize message args
		int i;
		// The array type is WelvirioDynArray[], stored in a WelvirioObject[] field through array
		// covariance. Only WelvirioDynArray instances are placed into it.
		message_array = new WelvirioDynArray[48];
		for (i = 0; i < 48; i++)
		{
            WelvirioMessage msg;
            // The message itself is discarded. It is created only to find out whether type number
            // i exists: for example, if NewTypedMessage(7) returns null, message_array[7] stays
            // null.
            msg = WelvirioMessage.NewTypedMessage(i);

			if (msg != null)
                        message_array[i] = new WelvirioDynArray(WelvirioContainerType.NATIVE_OBJECT, 0, 0);
		}

		// Records whether the primary screen's color depth is above the threshold. Other code can
		// then choose color handling without querying the screen again.
		is_true_color = (System.Windows.Forms.Screen.PrimaryScreen.BitsPerPixel > 3);

		// Color updating runs only when load_colors was set before Init and the display has not
		// been set up yet.
		if (load_colors && !display_setup)
		{
			UpdateCB cb = new UpdateCB();

			// The callback runs once right away, so the first update does not have to wait for the
			// timer interval.
			cb.actionPerformed(null);
			// 30*60*1000 is 1,800,000, which is thirty minutes when counted in milliseconds. The
			// timer object is kept in update_timer.
			update_timer = WelvirioUtilTimer.CreateTimer(30*60*1000, true, cb);
			WelvirioUtilTimer.StartTimer(update_timer, 0, false);
		}

		// The link table maps the widget names added below to handler instances. Because of the
		// using aliases at the top, both "WelvirioSlider" and "WelvirioNSlider" get
		// WelvirioNSliderHandler, both button names get WelvirioButtonHandler, and both text names
		// get WelvirioNTextHandler. In total sixteen name and handler pairs are added.
		link_table = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT, 0, 0);

		// Gives the table its own name. It is added to config_array at the end of Init, where it
		// can be found like the other named entries.
		link_table.object_name = "WelvirioIHArray";

		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioSlider", new WelvirioSliderHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioNSlider", new WelvirioNSliderHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioButton", new WelvirioButtonHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioNButton", new WelvirioNButtonHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioKnob", new WelvirioKnobHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioClock", new WelvirioClockHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioTimer", new WelvirioTimerHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioPalette", new WelvirioPaletteHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioMenu", new WelvirioMenuHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioNText", new WelvirioNTextHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioText", new WelvirioTextHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioFontBrowser", new WelvirioFontBrowserHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioBrowser", new WelvirioBrowserHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioNList", new WelvirioNListHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioNOption", new WelvirioNOptionHandler(), null), 0, 0, null, null);
		((WelvirioContainer)link_table).Add(new WelvirioFunction("WelvirioSpinner", new WelvirioSpinnerHandler(), null), 0, 0, null, null);

		// These four arrays start empty and take the non-drawable object container type, like
		// config_array.
		font_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
		image_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
		ref_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
		ft_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);

		ps_debug = false;
		ps_portrait = true;
		// The default layout spans x from -900 to 900 and y from -800 to 800, which is 1800 by
		// 1600 units centred on the origin.
		ps_layout = new WelvirioCube();
		ps_layout.p1.x = -900.0;
		ps_layout.p1.y = -800.0;
		ps_layout.p2.x = 900.0;
		ps_layout.p2.y = 800.0;

		// Process config array for legal resources
		config_array = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
		config_array.no_draw = true; // Do not Draw config array
		// Its settings are looked up by name, so it holds named resources.
		config_array.has_resources = true;

		// Index into WelvirioConfigTable. With the current table it visits rows 0, 1 and 2, then
		// stops at row 3, the all-null terminator.
		int i10 = 0;

		while (WelvirioConfigTable[i10][0] != null)
		{
			WelvirioObject config_obj;
			// The value string may be null. WelvirioDefaultEncodingName is added this way with no
			// value.
			config_obj = new WelvirioSDataValue(WelvirioConfigTable[i10][1]);
			config_obj.object_name = WelvirioConfigTable[i10][0];
			((WelvirioContainer)config_array).Add(config_obj, 0, 0, null, null);
			i10++;
		}

		WelvirioObject obj;

		// Every named setting from here on follows the same three steps: create the value, give it
		// its lookup name, and add it to config_array. Code elsewhere can then read the field
		// directly or find the setting by name. Both paths reach the same object.
		compatibility_mode = new WelvirioDDataValue(int.MaxValue);
		compatibility_mode.object_name = "WelvirioCompatibilityMode";
		((WelvirioContainer)config_array).Add(compatibility_mode, 0, 0, null, null);

		ps_level = new WelvirioDDataValue(3.0);
		ps_level.object_name = "WelvirioPSLevel";
		((WelvirioContainer)config_array).Add(ps_level, 0, 0, null, null);

		// Each default is stored as a double, even where the setting looks like a switch or a
		// count.
		anti_aliasing = new WelvirioDDataValue(-1.0);
		anti_aliasing.object_name = "WelvirioAntiAliasing";
		((WelvirioContainer)config_array).Add(anti_aliasing, 0, 0, null, null);

		pick_resolution = new WelvirioDDataValue(5.0);
		pick_resolution.object_name = "WelvirioPickResolution";
		((WelvirioContainer)config_array).Add(pick_resolution, 0, 0, null, null);

		gis_pick_resolution = new WelvirioDDataValue(2.0);
		gis_pick_resolution.object_name = "WelvirioGISPickResolution";
		((WelvirioContainer)config_array).Add(gis_pick_resolution, 0, 0, null, null);

		arrow_precision = new WelvirioDDataValue(10.0);
		arrow_precision.object_name = "WelvirioArrowPrecision";
		((WelvirioContainer)config_array).Add(arrow_precision, 0, 0, null, null);

		// A three-component value. Here the components are 15, 5 and 0.
		arrow_shape = new WelvirioGDataValue(15.0, 5.0, 0.0);
		arrow_shape.object_name = "WelvirioArrowShape";
		((WelvirioContainer)config_array).Add(arrow_shape, 0, 0, null, null);

		// Registered under WelvirioGridPolygon. Its first constructor argument is 2 and it has no
		// parent object.
		grid_polygon = new WelvirioPolygon(2, (WelvirioObject)null);
		grid_polygon.object_name = "WelvirioGridPolygon";
		((WelvirioContainer)config_array).Add(grid_polygon, 0, 0, null, null);

		button_timeout = new WelvirioDDataValue(0.5);
		button_timeout.object_name = "WelvirioButtonTooltipTimeout";
		((WelvirioContainer)config_array).Add(button_timeout, 0, 0, null, null);

		mouse_timeout = new WelvirioDDataValue(0.5);
		mouse_timeout.object_name = "WelvirioMouseTooltipTimeout";
		((WelvirioContainer)config_array).Add(mouse_timeout, 0, 0, null, null);

		// us_locale is true only when the current culture compares equal to a newly created en-US
		// culture. Any other culture, including a neutral one, leaves it false.
		System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
		us_locale = ci.Equals(System.Globalization.CultureInfo.CurrentCulture);

		tooltip_alignment = new WelvirioDDataValue(1.0);
		tooltip_alignment.object_name = "WelvirioTooltipTextAlignment";
		((WelvirioContainer)config_array).Add(tooltip_alignment, 0, 0, null, null);

		// Both tooltip colors, and DefaultFillColor below, start with all three components at -1.
		tooltip_bg_color = new WelvirioGDataValue(-1.0, -1.0, -1.0);
		tooltip_bg_color.object_name = "WelvirioTooltipBGColor";
		((WelvirioContainer)config_array).Add(tooltip_bg_color, 0, 0, null, null);

		tooltip_label_color = new WelvirioGDataValue(-1.0, -1.0, -1.0);
		tooltip_label_color.object_name = "WelvirioTooltipLabelColor";
		((WelvirioContainer)config_array).Add(tooltip_label_color, 0, 0, null, null);

		/* Obsolete, for backwards compatibility only */
		DefaultNumFontTypes = new WelvirioDDataValue(12.0);
		DefaultNumFontTypes.object_name = "WelvirioDefaultNumFontTypes";
		((WelvirioContainer)config_array).Add(DefaultNumFontTypes, 0, 0, null, null);

		/* Obsolete, for backwards compatibility only */
		DefaultNumFontSizes = new WelvirioDDataValue(7.0);
		DefaultNumFontSizes.object_name = "WelvirioDefaultNumFontSizes";
		((WelvirioContainer)config_array).Add(DefaultNumFontSizes, 0, 0, null, null);

		// The font file, URL and table settings start with null strings.
		DefaultFontFile = new WelvirioSDataValue((string)null);
		DefaultFontFile.object_name = "WelvirioDefaultFontFile";
		((WelvirioContainer)config_array).Add(DefaultFontFile, 0, 0, null, null);

		DefaultFontURL = new WelvirioSDataValue((string)null);
		DefaultFontURL.object_name = "WelvirioDefaultFontURL";
		((WelvirioContainer)config_array).Add(DefaultFontURL, 0, 0, null, null);

		DefaultFontTableFile = new WelvirioSDataValue((string)null);
		DefaultFontTableFile.object_name = "WelvirioDefaultFontTableFile";
		((WelvirioContainer)config_array).Add(DefaultFontTableFile, 0, 0, null, null);

		// This is a hard link to the resource named WelvirioDefaultFontTable. It is kept both in
		// config_array and in DefaultFontTableRef.
		obj = WelvirioResourceReference.obCreateHardLink(null, "WelvirioDefaultFontTable", null);
		((WelvirioContainer)config_array).Add(obj, 0, 0, null, null);
		// Keeping the reference in a field lets code reach the link without searching config_array
		// by name.
		DefaultFontTableRef = obj;

		DefaultPSFontFile = new WelvirioSDataValue((string)null);
		DefaultPSFontFile.object_name = "WelvirioDefaultPSFontFile";
		((WelvirioContainer)config_array).Add(DefaultPSFontFile, 0, 0, null, null);

		DefaultPSFontURL = new WelvirioSDataValue((string)null);
		DefaultPSFontURL.object_name = "WelvirioDefaultPSFontURL";
		((WelvirioContainer)config_array).Add(DefaultPSFontURL, 0, 0, null, null);

		DefaultFillColor = new WelvirioGDataValue(-1.0, -1.0, -1.0);
		DefaultFillColor.object_name = "WelvirioDefaultDialogColor";
		((WelvirioContainer)config_array).Add(DefaultFillColor, 0, 0, null, null);

		// A zero default. DetectLoops and ProcessInputLast below also start at zero.
		LimitZoom = new WelvirioDDataValue(0.0);
		LimitZoom.object_name = "WelvirioLimitZoom";
		((WelvirioContainer)config_array).Add(LimitZoom, 0, 0, null, null);

		ScrollbarWidth = new WelvirioDDataValue(15.0);
		ScrollbarWidth.object_name = "WelvirioScrollbarWidth";
		((WelvirioContainer)config_array).Add(ScrollbarWidth, 0, 0, null, null);

		// Same pattern as the font table link: the hard link is stored in config_array and also
		// kept in a field. VScrollbarRef and HScrollbarRef point to the resources named
		// WelvirioVScrollbar and WelvirioHScrollbar.
		obj = WelvirioResourceReference.obCreateHardLink(null, "WelvirioVScrollbar", null);
		((WelvirioContainer)config_array).Add(obj, 0, 0, null, null);
		VScrollbarRef = obj;

		obj = WelvirioResourceReference.obCreateHardLink(null, "WelvirioHScrollbar", null);
		((WelvirioContainer)config_array).Add(obj, 0, 0, null, null);
		HScrollbarRef = obj;

		DetectLoops = new WelvirioDDataValue(0.0);
		DetectLoops.object_name = "WelvirioDetectConstraintLoop";
		((WelvirioContainer)config_array).Add(DetectLoops, 0, 0, null, null);

		ProcessInputLast = new WelvirioDDataValue(0.0);
		ProcessInputLast.object_name = "WelvirioProcessInputLast";
		((WelvirioContainer)config_array).Add(ProcessInputLast, 0, 0, null, null);

		// int.MaxValue - 8 is 2,147,483,639. It is converted to a double for storage.
		MaxNumPolyPoints = new WelvirioDDataValue(int.MaxValue - 8);
		MaxNumPolyPoints.object_name = "WelvirioMaxNumPolyPoints";
		((WelvirioContainer)config_array).Add(MaxNumPolyPoints, 0, 0, null, null);

		ScrollbarGranularity = new WelvirioDDataValue(1000.0);
		ScrollbarGranularity.object_name = "WelvirioScrollbarGranularity";
		((WelvirioContainer)config_array).Add(ScrollbarGranularity, 0, 0, null, null);

        // The last named setting. After it, the link table is appended, so it is the final entry
        // in config_array.
        MaxNonGLZSortSize = new WelvirioDDataValue(500.0);
        MaxNonGLZSortSize.object_name = "WelvirioMaxNonGLZSortSize";
        ((WelvirioContainer)config_array).Add(MaxNonGLZSortSize, 0, 0, null, null);

		((WelvirioContainer)config_array).Add(link_table, 0, 0, null, null);

		// Pan state and a Z-rotation transform, created once and shared by later drawing calls.
		pan_info = new WelvirioPanInfo();
		grad_xform = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.ROTATE_Z_XF, null, null);

        FillPtArrayX = null;
		// Two five-point arrays are filled with point objects, so users can write coordinates into
		// them without allocating.
		FillPtArray = new WelvirioPoint[5];
		FillPtArray1 = new WelvirioPoint[5];
		for (i = 0; i < 5; i++)
		{
			FillPtArray[i] = new WelvirioPoint();
			FillPtArray1[i] = new WelvirioPoint();
		}

		// xf_value is assigned value, so both fields start with the same color. Black uses 0 for
		// every component and white uses 1.
		black_color = new WelvirioGDataValue(0, 0, 0);
		((WelvirioGDataValue)black_color).xf_value = ((WelvirioGDataValue)black_color).value;
		white_color = new WelvirioGDataValue(1, 1, 1);
		((WelvirioGDataValue)white_color).xf_value = ((WelvirioGDataValue)white_color).value;

		MessageObject = null;

		DimCoeff = 1;

		// Probe for smoothing. The 5x5 bitmap is cleared to black and a 1x1 white square is filled
		// at (1,1) with high-quality smoothing on. If smoothing spreads the square onto nearby
		// pixels, fills need a half-pixel offset.
		System.Drawing.Bitmap bitmap = WelvirioCS.CreateBitmap(5, 5);
		System.Drawing.Graphics gc = System.Drawing.Graphics.FromImage(bitmap);
		gc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
		gc.Clear(System.Drawing.Color.Black);
		gc.FillRectangle(System.Drawing.Brushes.White, 1.0f, 1.0f, 1.0f, 1.0f);

		bool rgb_smoothing = false;

		// Only coordinates 0 and 2 are sampled, because any pair with a 1 is skipped. That leaves
		// the four diagonal neighbours (0,0), (0,2), (2,0) and (2,2), which lie outside the filled
		// square.
		for (int c2 = 0; c2 < 3; c2++)
			for (int c1 = 0; c1 < 3; c1++)
			{
				if (c2 == 1 || c1 == 1)
					continue;

				System.Drawing.Color c = bitmap.GetPixel(c2, c1);

				// A channel above 10 means white has spread into a pixel that should be black.
				// break leaves only the inner loop; the outer loop goes on but never clears the
				// flag.
				if (c.R > 10 || c.G > 10 || c.B > 10)
				{
					rgb_smoothing = true;
					break;
				}
			}

		// With spreading found, the offset is 0.5 and the zero flag is false. Otherwise the offset
		// is 0 and the flag is true.
		if (rgb_smoothing)
			fill_pixel_offset = 0.5f;
		else
			fill_pixel_offset = 0.0f;
		fill_pixel_offset_is_null = (fill_pixel_offset == 0.0d);
		// Checked once here and stored, so later code reads the field instead of repeating the
		// type lookup.
		is_mono_real = IsMono();

		// Both objects are disposed before gc is reused for the screen device context below.
		gc.Dispose();
		bitmap.Dispose();

		try {
			// A window handle of zero gives a Graphics for the whole screen, and the using block
			// disposes it. Any exception is swallowed, so display_dpy keeps its earlier value.
			using (gc = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero)) {
				display_dpy = gc.DpiY;
			}
		} catch (System.Exception)
		{
		}

		return true;
	}

	/// <summary>
	/// Does nothing if Init has not run, and clears the flag so that a later Init rebuilds
	/// everything. error_handler and alarm_handler are left in place.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal static void Terminate()
	{
		if (!initialized)
			return;

		initialized = false;

		link_table = null;

		// Resets the default font table before the config array that holds the link to it is
		// released.
		WelvirioFontTable.ftResetDefFontTable();

		link_table = null;
		config_array = null;

		font_array = null;
		image_array = null;
		ref_array = null;
		ft_array = null;
		ps_level = null;
		ps_layout = null;
		pick_resolution = null;
		gis_pick_resolution = null;
		arrow_shape = null;
		grid_polygon = null;
		button_timeout = null;
		mouse_timeout = null;
		mouse_timeout = null;
		tooltip_alignment = null;
		tooltip_bg_color = null;
		tooltip_label_color = null;
		cube_array = null;
		rect_array = null;
		j_point_array = null;
		point_array = null;
		double_array = null;
		message_array = null;
		segment_array = null;
		object_ref_array = null;
		typed_value_array = null;
		call_event_array = null;
		pan_info = null;
		grad_xform = null;
		FillPtArrayX = null;
		FillPtArray = null;
		FillPtArray1 = null;
		white_color = null;
		black_color = null;
		MessageObject = null;

		// The size is read through WelvirioList or WelvirioDynArray, depending on the container
		// type. Any remaining timer raises an error with type 0. The array is cleared either way,
		// after the error handler returns.
		if (timer_array != null)
		{
			if ((timer_array.container_type == WelvirioContainerType.WELVIRIO_LIST ?
			    ((WelvirioList)timer_array).size : ((WelvirioDynArray)timer_array).size) != 0)
			    ErrorHandler("Not empty timer array.", 0, null);
			timer_array = null;
		}
		timer_vp_array = null;
		timer_message = null;
	}


	/// <summary>
	/// Convenience overloads. They pass a null exception, and the second one also uses error type
	/// 0.
	/// </summary>
	internal static void ErrorHandler(string string_cs, int error_type) { ErrorHandler(string_cs, error_type, null); }
	internal static void ErrorHandler(string string_cs) { ErrorHandler(string_cs, 0, null); }

	/// <summary>
	/// With the default handler installed, the message is reported as given and nothing else runs.
	/// With a custom handler, an INTERNAL error raised before display_setup is also reported
	/// through the default reporter, without a prefix. The custom handler always gets the message,
	/// with "INTERNAL ERROR: " in front for INTERNAL errors. For example, message "Bad index" of
	/// type INTERNAL, a custom handler and display_setup false produce ReportError("Bad index") and
	/// then Error("INTERNAL ERROR: Bad index").
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
    internal static void ErrorHandler(string string_cs, int error_type, Exception e)
	{
		if (error_handler is WelvirioDefaultErrorHandler)
		{
			WelvirioDefaultErrorHandler.ReportError(string_cs, error_type, e);
			return;
		}

		// This extra report happens only before the display is set up. After that, only the custom
		// handler sees INTERNAL errors.
		if (error_type == (int)WelvirioErrorType.INTERNAL && !display_setup)
			WelvirioDefaultErrorHandler.ReportError(string_cs, error_type, e);

		if (error_type == (int)WelvirioErrorType.INTERNAL)
			string_cs = "INTERNAL ERROR: " + string_cs;

		error_handler.Error(string_cs, (WelvirioErrorType)error_type, e);
	}

	/// <summary>
	/// Returns the handler that was installed before, so callers can restore it later by passing it
	/// back. A null argument installs a new default handler.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal static WelvirioErrorHandler SetErrorHandler(WelvirioErrorHandler new_handler)
	{
		WelvirioErrorHandler saved = error_handler;

		error_handler = new_handler;
		if (error_handler == null)
			error_handler = new WelvirioDefaultErrorHandler();

		return saved;
	}

	/// <summary>
	/// Returns the previous alarm handler. Unlike SetErrorHandler, a null argument is stored as is,
	/// which leaves no alarm handler installed.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	internal static WelvirioAlarmHandler SetAlarmHandler(WelvirioAlarmHandler new_alarm_handler)
	{
		WelvirioAlarmHandler saved = alarm_handler;

		alarm_handler = new_alarm_handler;

		return saved;
	}
}

}
