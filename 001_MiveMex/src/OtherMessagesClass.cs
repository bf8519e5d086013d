/*
 * Declares the message payload classes that objects pass to each other through obSendMessage, each
 * deriving from WelvirioMessage directly or through an intermediate base class. Many properties
 * are aliases that read and write one shared backing field, so a write through any of them changes
 * what the others return. Each init override clears fields of its own class, where it has any, and
 * ends with base.init(), so one call walks up the chain to WelvirioMessage.init, which sets type
 * to 0 and returns the same instance. WelvirioMessage.NewTypedMessage picks which concrete class
 * to construct for a given type number.
 */
using System;
using System.Diagnostics;
using System.Drawing;

namespace MiveMex
{
    /** @cond INTERNAL */
    /// Message that requires Target application resources to be re-bound
    /// for proper operation.
    internal class WelvirioRebindMessage: WelvirioMessage
    {
        /// <summary>
        /// Object the rebind applies to; WelvirioSLMessage and WelvirioCloneMessage both inherit
        /// it, and init clears it to null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject rebind_app;
        /// <summary>
        /// Flag carried with the rebind; init sets it back to false together with rebind_app, so a
        /// message that is initialized again does not keep an earlier value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool rebind_new_state;

        /// <summary>
        /// Passes the type number up to WelvirioMessage, which stores it in type; every constructor
        /// in this file chains the same way.
        /// </summary>
        [DebuggerHidden]
        internal WelvirioRebindMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the two rebind fields before base.init(). Because WelvirioMessage.init then sets
        /// type to 0, any caller that needs a type must set it again after init.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    rebind_app = null;
	    rebind_new_state = false;
	    return base.init();
	}
    }
    
    /// Print/Log message
    internal class WelvirioSLMessage: WelvirioRebindMessage
    {
/// <summary>
/// Six names for the one stream field: data_stream, fil, inout, io_stream, msg_stream and s_stream.
/// Assigning fil = s makes all six return s.
/// </summary>
internal WelvirioStream data_stream { get => stream; set => stream = value; }
internal WelvirioStream fil { get => stream; set => stream = value; }
internal WelvirioStream inout { get => stream; set => stream = value; }
internal WelvirioStream io_stream { get => stream; set => stream = value; }
internal WelvirioStream msg_stream { get => stream; set => stream = value; }
internal WelvirioStream s_stream { get => stream; set => stream = value; }
internal int save_format;
/// <summary>
/// One version number behind nine alias properties, disk_version through stream_version; setting
/// file_version = 3 makes revision, obj_ver and the other seven read 3 as well.
/// </summary>
internal int version;
internal int disk_version { get => version; set => version = value; }
internal int file_version { get => version; set => version = value; }
internal int format_version { get => version; set => version = value; }
internal int gv_version { get => version; set => version = value; }
internal int input_version { get => version; set => version = value; }
internal int msg_stream_ver { get => version; set => version = value; }
internal int obj_ver { get => version; set => version = value; }
internal int revision { get => version; set => version = value; }
internal int stream_version { get => version; set => version = value; }
internal WelvirioObject object_vector;
internal int object_count;
internal WelvirioObject reference_list;
        /// <summary>
        /// Backing field for the six stream aliases; init sets it to null, so every one of them
        /// reads null afterwards.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioStream stream;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject parent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject rebind_parent;
        /// <summary>
        /// lev, prefix_size, suffix_size and rebind_level are plain integers with no aliases; init
        /// sets all four to 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int lev;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int prefix_size;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int suffix_size;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int rebind_level;

        [DebuggerHidden]
        internal WelvirioSLMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the stream, both parent links and the four integers. WelvirioRebindMessage.init
        /// then clears rebind_app and rebind_new_state, and WelvirioMessage.init sets type to 0.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    stream = null;
	    parent = null;
	    rebind_parent = null;
	    lev = 0;
	    prefix_size = 0;
	    suffix_size = 0;
	    rebind_level = 0;
	    return base.init();
	}
    }
    
    /// Clone message
    internal class WelvirioCloneMessage: WelvirioRebindMessage
    {
/// <summary>
/// clone_type is the one slot behind clone_lv, copy_mode, level and visit_type. Setting copy_mode =
/// 2 makes level, visit_type and clone_lv read 2, so these names cannot hold different values at
/// once.
/// </summary>
internal int clone_type;
internal int clone_lv { get => clone_type; set => clone_type = value; }
internal int copy_mode { get => clone_type; set => clone_type = value; }
internal int level { get => clone_type; set => clone_type = value; }
internal int visit_type { get => clone_type; set => clone_type = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject res_object;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int copy_attrs;
        [DebuggerHidden]
        internal WelvirioCloneMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the clone result fields, then the rebind fields through
        /// WelvirioRebindMessage.init, and type last.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    res_object = null;
	    copy_attrs = 0;
	    return base.init();
	}
    }
    
    /// Setup messsage. Base class for HI/DI Setup messages.
    internal class WelvirioSetupMessage: WelvirioMessage
    {
/// <summary>
/// container, parent_cs and s_resource are three names for parent. msDISetup fills this slot
/// through the parent field for objects whose object_type is 13.
/// </summary>
internal WelvirioObject container { get => parent; set => parent = value; }
internal WelvirioObject parent_cs { get => parent; set => parent = value; }
internal WelvirioObject s_resource { get => parent; set => parent = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject parent;

        [DebuggerHidden]
        internal WelvirioSetupMessage(int type) : base(type) {}

        /// <summary>
        /// Clears parent. The HI setup, DI setup and reset init overrides clear their own fields
        /// first and reach this method through base.init().
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    parent = null;
	    return base.init();
	}
    }
    
    /// HISetup message
    internal class WelvirioHISetupMessage: WelvirioSetupMessage
    {
/// <summary>
/// header_instance reads and writes hi_visual, and graphics_instance reads and writes pi_visual, so
/// each pair is interchangeable.
/// </summary>
internal WelvirioObject header_instance { get => hi_visual; set => hi_visual = value; }
internal WelvirioObject graphics_instance { get => pi_visual; set => pi_visual = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject hi_visual;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject pi_visual;
        /// <summary>
        /// These force flags belong to HI setup only. WelvirioDISetupMessage declares its own
        /// fields with the same names, because it derives from WelvirioSetupMessage and not from
        /// this class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool force_setup;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool force_dynamics;

        [DebuggerHidden]
        internal WelvirioHISetupMessage(int type) : base(type) {}
        
        /// <summary>
        /// Resets both visuals and both force flags, then WelvirioSetupMessage.init clears parent.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    hi_visual = null;
	    pi_visual = null;
	    force_setup = false;
	    force_dynamics = false;
	    return base.init();
	}
    }
    
    /// DISetup message
    internal class WelvirioDISetupMessage: WelvirioSetupMessage
    {
/// <summary>
/// current_state backs six int aliases: di_setup_flag, border_width, last_dist_to_screen,
/// snap_to_pixel, line_width and pickable. They hold one value, so border_width = 2 also makes
/// line_width and pickable read 2.
/// </summary>
internal int di_setup_flag { get => current_state; set => current_state = value; }
internal int border_width { get => current_state; set => current_state = value; }
internal int last_dist_to_screen { get => current_state; set => current_state = value; }
internal int snap_to_pixel { get => current_state; set => current_state = value; }
internal int line_width { get => current_state; set => current_state = value; }
/// <summary>
/// traverse_all, iterate_all and redo_geom all map to force_setup; setting any one of them to true
/// makes the other two read true.
/// </summary>
internal bool traverse_all { get => force_setup; set => force_setup = value; }
internal bool iterate_all { get => force_setup; set => force_setup = value; }
internal bool redo_geom { get => force_setup; set => force_setup = value; }
/// <summary>
/// recompute_dynamics and adjust_labels both read and write force_dynamics.
/// </summary>
internal bool recompute_dynamics { get => force_dynamics; set => force_dynamics = value; }
internal bool adjust_labels { get => force_dynamics; set => force_dynamics = value; }
/// <summary>
/// local_only is the inactive_state flag under another name.
/// </summary>
internal bool local_only { get => inactive_state; set => inactive_state = value; }
// The pick size that geometry points add to their parent's box (current_state, as the other setups read it).
internal int pickable { get => current_state; set => current_state = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int current_state;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool inactive_state;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool display_update;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool tree_stale;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool force_setup;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool force_dynamics;

        [DebuggerHidden]
        internal WelvirioDISetupMessage(int type) : base(type) {}
        
        /// <summary>
        /// Sets every DI setup field to 0 or false, so each alias above reads 0 or false.
        /// WelvirioSetupMessage.init then clears parent.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    current_state = 0;
	    inactive_state = false;
	    display_update = false;
	    tree_stale = false;
	    force_setup = false;
	    force_dynamics = false;
	    return base.init();
	}
    }
    
    /// Reset message
    internal class WelvirioResetMessage: WelvirioSetupMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool recreate_path_set;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool do_lazy_reset;
        /// <summary>
        /// This origin field is separate from the origin in WelvirioBaseChangeMessage; the two
        /// classes share only WelvirioMessage as a common base.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject origin;

        [DebuggerHidden]
        internal WelvirioResetMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the reset flags and origin, then parent through WelvirioSetupMessage.init.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    recreate_path_set = false;
	    do_lazy_reset = false;
	    origin = null;
	    return base.init();
	}
    }

    /// Draw List message.
    internal class WelvirioDrawListMessage: WelvirioMessage
    {
        /// <summary>
        /// NewTypedMessage builds this class for both 16 and 17, so only the type field tells those
        /// two messages apart.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject viewport;
	
        [DebuggerHidden]
        internal WelvirioDrawListMessage(int type) : base(type) {}
        
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    viewport = null;
	    return base.init();
	}
    }
    
    /// This class is the base class for "Draw" and "StaticDraw" messages.
    internal class WelvirioBaseDrawMessage: WelvirioMessage
    {
// repeat_mask1 is the output medium (screen, image, paper/EPS); repeat_mask2 counts the nested viewports being
// drawn, 0 for the top (primary) window.
internal int stream_type { get => repeat_mask1; set => repeat_mask1 = value; }
/// <summary>
/// draw_type is a second name for repeat_mask1, and print_flag, print_depth and draw_flags all use
/// repeat_mask2. Writing draw_type = 1 therefore also changes stream_type.
/// </summary>
internal int draw_type { get => repeat_mask1; set => repeat_mask1 = value; }
internal int print_flag { get => repeat_mask2; set => repeat_mask2 = value; }
internal int print_depth { get => repeat_mask2; set => repeat_mask2 = value; }
internal int draw_flags { get => repeat_mask2; set => repeat_mask2 = value; }
/// <summary>
/// gradient_iteration aliases nsegments_2d, and shadow aliases elision_animation.
/// </summary>
internal int gradient_iteration { get => nsegments_2d; set => nsegments_2d = value; }
internal bool shadow { get => elision_animation; set => elision_animation = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double ref_line_width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int repeat_mask1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int repeat_mask2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int nsegments_2d;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool elision_animation;

        [DebuggerHidden]
        internal WelvirioBaseDrawMessage(int type) : base(type) {}
        
        /// <summary>
        /// Resets the reference line width, both masks, the segment count and the elision flag. The
        /// Draw and StaticDraw init overrides reach this method after clearing their own fields.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    ref_line_width = 0;
	    repeat_mask1 = 0;
	    repeat_mask2 = 0;
	    nsegments_2d = 0;
	    elision_animation = false;
	    return base.init();
	}
    }

    /// Draw message.
    internal class WelvirioDrawMessage: WelvirioBaseDrawMessage
    {
/// <summary>
/// clip_mode and parent_highlight share the byte dc_mask, and parent_select and clip_set share
/// forced_lazy_fetch; a value written under one name reads back under the other.
/// </summary>
internal byte clip_mode { get => dc_mask; set => dc_mask = value; }
internal bool parent_select { get => forced_lazy_fetch; set => forced_lazy_fetch = value; }
internal bool clip_set { get => forced_lazy_fetch; set => forced_lazy_fetch = value; }
/// <summary>
/// no_screen_set reads and writes final_draw.
/// </summary>
internal bool no_screen_set { get => final_draw; set => final_draw = value; }
internal byte parent_highlight { get => dc_mask; set => dc_mask = value; }
internal object draw_context;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool post_internal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal byte dc_mask;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool forced_lazy_fetch;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool final_draw;
	
        [DebuggerHidden]
        internal WelvirioDrawMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the Draw-only flags and dc_mask. WelvirioBaseDrawMessage.init then resets the
        /// shared draw fields, and WelvirioMessage.init sets type to 0.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    post_internal = false;
	    dc_mask = 0;
	    forced_lazy_fetch = false;
	    final_draw = false;
	    return base.init();
	}
    }


    /// Static Draw Message.
    internal class WelvirioStaticDrawMessage: WelvirioBaseDrawMessage
    {
/// <summary>
/// ps_stream, psw and ps_data are three names for this class's own viewport field.
/// </summary>
internal WelvirioObject ps_stream { get => viewport; set => viewport = value; }
internal WelvirioObject psw { get => viewport; set => viewport = value; }
internal WelvirioObject ps_data { get => viewport; set => viewport = value; }
/// <summary>
/// drawable aliases device_handle, a System.Drawing.Graphics; static_draw_start maps to update, and
/// widget_clip maps to use_cbs.
/// </summary>
internal System.Drawing.Graphics drawable { get => device_handle; set => device_handle = value; }
internal bool static_draw_start { get => update; set => update = value; }
internal bool widget_clip { get => use_cbs; set => use_cbs = value; }
/// <summary>
/// The clip and origin names share the rectangle fields: clip_x and x_orig both use x, clip_y and
/// y_orig both use y, clip_width uses width and clip_height uses height. Setting clip_x = 10 makes
/// x_orig read 10.
/// </summary>
internal int clip_x { get => x; set => x = value; }
internal int x_orig { get => x; set => x = value; }
internal int clip_y { get => y; set => y = value; }
internal int y_orig { get => y; set => y = value; }
internal int clip_width { get => width; set => width = value; }
internal int clip_height { get => height; set => height = value; }
internal object print_info;
internal int print_flags;
internal object print_offset;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject viewport;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	/// Device handle to draw into.
	internal System.Drawing.Graphics device_handle;
	
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool update;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool use_device_handle;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool use_cbs;
		
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int height;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int x;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int y;

        [DebuggerHidden]
        internal WelvirioStaticDrawMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the viewport, device handle, flags and the x, y, width and height rectangle, so
        /// every alias above reads null, false or 0. The base draw fields are reset after that.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    viewport = null;
	    device_handle = null;
	    update = false;
	    use_device_handle = false;
	    use_cbs = false;
	    width = 0;
	    height = 0;
	    x= 0;
	    y = 0;
	    return base.init();
	}
    }

    /// Base class for Change and Child Change Message.
    internal class WelvirioBaseChangeMessage: WelvirioMessage
    {
/// <summary>
/// Twelve names, from affected_object to sender, all read and write selected_object, while orig_obj
/// and orig_res both map to origin.
/// </summary>
internal WelvirioObject affected_object { get => selected_object; set => selected_object = value; }
internal WelvirioObject attr { get => selected_object; set => selected_object = value; }
internal WelvirioObject change_obj { get => selected_object; set => selected_object = value; }
internal WelvirioObject change_object { get => selected_object; set => selected_object = value; }
internal WelvirioObject changed_attr { get => selected_object; set => selected_object = value; }
internal WelvirioObject changed_obj { get => selected_object; set => selected_object = value; }
internal WelvirioObject changed_object { get => selected_object; set => selected_object = value; }
internal WelvirioObject changed_res { get => selected_object; set => selected_object = value; }
internal WelvirioObject obj { get => selected_object; set => selected_object = value; }
internal WelvirioObject p_resource { get => selected_object; set => selected_object = value; }
internal WelvirioObject p_resource3 { get => selected_object; set => selected_object = value; }
internal WelvirioObject sender { get => selected_object; set => selected_object = value; }
internal WelvirioObject orig_obj { get => origin; set => origin = value; }
internal WelvirioObject orig_res { get => origin; set => origin = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject selected_object;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject origin; // Origin of this message.
	
        [DebuggerHidden]
        internal WelvirioBaseChangeMessage(int type) : base(type) {}

        /// <summary>
        /// Clearing the two backing fields empties all fourteen alias properties as well.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    selected_object = null;
	    origin = null;
	    return base.init();
	}
    }

    // Change and Child Change messages
    internal class WelvirioChangeMessage: WelvirioBaseChangeMessage
    {
        /// <summary>
        /// This change_object field is separate from the inherited change_object property, which
        /// maps to selected_object. Code holding a WelvirioChangeMessage reference reaches this
        /// field, while code holding a WelvirioBaseChangeMessage reference reaches selected_object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject change_object;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject callers_object;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject changed_children;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool full_redraw;

        [DebuggerHidden]
        internal WelvirioChangeMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the change fields, including this class's own change_object, then base.init()
        /// clears selected_object and origin.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    change_object = null;
	    callers_object = null;
	    changed_children = null;
	    full_redraw = false;
	    return base.init();
	}
    }
    
    /// <summary>
    /// Adds a single child object to the base change fields; NewTypedMessage builds it for type 20.
    /// </summary>
    internal class WelvirioChildChangeMessage: WelvirioBaseChangeMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject child;

        [DebuggerHidden]
        internal WelvirioChildChangeMessage(int type) : base(type) {}
        
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    child = null;
	    return base.init();
	}
    }
    
    /// This message is used to search for the resources (matrix, color, point, etc.). 
    internal class WelvirioFindResMessage: WelvirioMessage
    {
// The name searched for.
internal string value { get => name; set => name = value; }
internal WelvirioObject a069;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal String name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject unselectable_cp;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal Object cb_data;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject result;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject selected_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool selected;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool update;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool exact_name;

        [DebuggerHidden]
        internal WelvirioFindResMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the search name, the callback data and the selection flags. result and
        /// selected_obj also read null after init.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    name = null;
	    unselectable_cp = null;
	    cb_data = null;
	    result = null;
	    selected_obj = null;
	    selected = false;
	    update = false;
	    exact_name = false;
	    return base.init();
	}
    }
    
    // This message is used to look for Tag resources.

    internal class WelvirioFindTagsMessage: WelvirioFindResMessage
    {
/// <summary>
/// found maps to done, single to first_only and match_source to reset_first; mask maps to
/// tag_level, and both method and search_containers map to xf_tag_level.
/// </summary>
internal bool found { get => done; set => done = value; }
internal bool single { get => first_only; set => first_only = value; }
internal bool match_source { get => reset_first; set => reset_first = value; }
internal int mask { get => tag_level; set => tag_level = value; }
internal int method { get => xf_tag_level; set => xf_tag_level = value; }
internal int search_containers { get => xf_tag_level; set => xf_tag_level = value; }
/// <summary>
/// WELVIRIO_ANY_TAG is 0, the same value init gives tag_level, so mask equals WELVIRIO_ANY_TAG
/// right after init.
/// </summary>
internal const int WELVIRIO_ANY_TAG =0;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool do_selected;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool set_tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool reset_first;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool find_all;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool first_only;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool done;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int tag_level;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int xf_tag_level;

        [DebuggerHidden]
        internal WelvirioFindTagsMessage(int type) : base(type) {}
        
        /// <summary>
        /// Tag search flags, tag_level and xf_tag_level are reset so nothing carries over from the
        /// previous use.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    do_selected = false;
	    set_tag = false;
	    reset_first = false;
	    find_all = false;
	    first_only = false;
	    done = false;
	    tag_level = 0;
	    xf_tag_level = 0;
	    // base.init() then clears the search fields inherited from WelvirioFindResMessage, and
	    // finally type.
	    return base.init();
	}
    }
        
    // Base class for IsSelected and CPSelection messages.
    internal class WelvirioBaseSelectionMessage: WelvirioMessage
    {
/// <summary>
/// select_rect is a second name for selection_rect; both selection subclasses inherit the pair.
/// </summary>
internal WelvirioCube select_rect { get => selection_rect; set => selection_rect = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioCube selection_rect;

        [DebuggerHidden]
        internal WelvirioBaseSelectionMessage(int type) : base(type) {}
        
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
		selection_rect = null;
		return base.init();
	}
    }
    
    /// This message is used to check control point's boundaries against
    /// the selection boundaries.
    internal class WelvirioCreateCPSelectionMessage: WelvirioBaseSelectionMessage
    {
        /// <summary>
        /// NewTypedMessage builds this class for types 24, 25 and 26.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject viewport;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject return_selection_list;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool all;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int mode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int max_list_size;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool display_update;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool exact_2d_pick_mode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool pick_contained_viewport;

        [DebuggerHidden]
        internal WelvirioCreateCPSelectionMessage(int type) : base(type) {}
        
        /// <summary>
        /// Clears the viewport, result list, mode, size limit and pick flags, then selection_rect
        /// through the base init.
        /// </summary>
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    viewport = null;
	    return_selection_list = null;
	    all = false;
	    mode = 0;
	    max_list_size = 0;
	    display_update = false;
	    exact_2d_pick_mode = false;
	    pick_contained_viewport = false;
	    return base.init();
	}
    }
    
    /// This message checks if selection resources are in the current selection.
    internal class WelvirioIsSelectedMessage: WelvirioBaseSelectionMessage
    {
        /// <summary>
        /// NewTypedMessage builds this class for types 22 and 23, the values of
        /// WELVIRIO_IS_SELECTED and WELVIRIO_SET_SELECTED.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject selection_resources;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject result;

        [DebuggerHidden]
        internal WelvirioIsSelectedMessage(int type) : base(type) {}
        
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    selection_resources = null;
	    result = null;
	    return base.init();
	}
    }
    
    /// Create Parent HI message.
    internal class WelvirioCreateParentHIMessage: WelvirioMessage
    {
        /// <summary>
        /// NewTypedMessage builds this class for type 27.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject local_stack;

        [DebuggerHidden]
        internal WelvirioCreateParentHIMessage(int type) : base(type) {}
        
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    local_stack = null;
	    return base.init();
	}
    }
    
    /// This message is used to traverse all containers in the parent/container
    /// tree and perform an action on each object.
    internal class WelvirioTraverseAllMessage: WelvirioMessage
    {
        /// <summary>
        /// NewTypedMessage builds this class for types 29 and 41. init clears the callback, its
        /// client_data, top_viewport and all_contained_objects together.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioTraverseFunction callback;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal Object client_data;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WelvirioObject top_viewport;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool all_contained_objects;

        [DebuggerHidden]
        internal WelvirioTraverseAllMessage(int type) : base(type) {}
        
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    callback = null;
	    client_data = null;
	    top_viewport = null;
	    all_contained_objects = false;
	    return base.init();
	}
    }
    
    // Global Clear Flag message.
    internal class WelvirioClearFlagMessage: WelvirioMessage
    {
        /// <summary>
        /// Has no fields of its own, so its init only delegates to WelvirioMessage.init;
        /// NewTypedMessage builds it for type 32.
        /// </summary>
        [DebuggerHidden]
        internal WelvirioClearFlagMessage(int type) : base(type) {}
        
        [DebuggerHidden]
	internal override WelvirioMessage init()
	{
	    return base.init();
	}
    }
    
    /** @endcond */
} // namespace
