/*
 * Abstract base for every object in the drawing tree, holding the state shared by all object kinds
 * and routing each message by its type through obSendMessage to one handler per job: hierarchy
 * setup, drawing setup, reset, change propagation, drawing, selection, resource, tag and alarm
 * search, traversal, cloning, and saving or loading. Most handlers do common work on the attached
 * a030b and the drawable sub-objects, then pass the message on through the class-specific
 * WelvirioInterface.SendMessage. A message may change flags on the way down, but handlers restore
 * them before returning. Calls must come in a set order: hierarchy setup (message 5) before
 * drawing setup (message 6), a clear pass (message 32) after cloning or marking passes, and count
 * (30), then number (31), then save (36). The public members below wrap these internal passes for
 * viewports, charts, GIS objects and typed resources.
 */
using WelvirioTextHandler = MiveMex.WelvirioNTextHandler;
using System;
using System.Drawing;
using System.Diagnostics;

using System.Threading;
using System.Runtime.CompilerServices;

namespace MiveMex 
{
[DebuggerDisplay("Name={name} WelvirioType={(WelvirioObjectType)object_type}")]
public abstract partial class WelvirioObject
{
/// <summary>
/// Each alias below is only a property over one backing field, so writing through any alias changes
/// every other alias of the same field. For example, obID = 9 also makes type, obj_type and
/// object_code read 9.
/// </summary>
internal byte obj_type { get => object_type; set => object_type = value; }
internal byte type { get => object_type; set => object_type = value; }
internal byte ob_type { get => object_type; set => object_type = value; }
internal byte obType { get => object_type; set => object_type = value; }
internal byte object_code { get => object_type; set => object_type = value; }
internal byte obID { get => object_type; set => object_type = value; }
/// <summary>
/// The four name aliases all read and write the single name field that resource search, binding and
/// saving use.
/// </summary>
internal string object_name { get => name; set => name = value; }
internal string obName { get => name; set => name = value; }
internal string ob_name { get => name; set => name = value; }
internal string obj_name { get => name; set => name = value; }
/// <summary>
/// These aliases all expose obj_flags, the class level that decides which casts this code makes:
/// above 0 for WelvirioXformed, 2 and up for WelvirioViewported, 3 and up for WelvirioDrawable.
/// </summary>
internal byte level { get => obj_flags; set => obj_flags = value; }
internal byte object_category { get => obj_flags; set => obj_flags = value; }
internal byte object_class { get => obj_flags; set => obj_flags = value; }
/// <summary>
/// This alias reads the attached a030b. The concatenation that setup builds is reached instead
/// through a cast to WelvirioXformed.
/// </summary>
internal WelvirioObject xform { get => a030b; set => a030b = value; }
internal bool obHasResources { get => has_resources; set => has_resources = value; }
internal byte global_flag { get => dynamic_flag; set => dynamic_flag = value; }
internal byte access_type { get => dynamic_flag; set => dynamic_flag = value; }
internal byte draw_type { get => dynamic_flag; set => dynamic_flag = value; }
internal bool hi_setup { get => is_setup; set => is_setup = value; }
internal bool setup_done { get => is_setup; set => is_setup = value; }
internal bool is_set_up { get => is_setup; set => is_setup = value; }
internal bool di_setup { get => display_setup_done; set => display_setup_done = value; }
/// <summary>
/// changed, obChanged and geom_change all share geom_changed, the flag that asks for the bounding
/// box to be rebuilt on the next drawing setup.
/// </summary>
internal bool changed { get => geom_changed; set => geom_changed = value; }
internal bool obChanged { get => geom_changed; set => geom_changed = value; }
internal byte obj_class { get => obj_flags; set => obj_flags = value; }
internal byte ob_class { get => obj_flags; set => obj_flags = value; }
internal byte ob_group { get => obj_flags; set => obj_flags = value; }
internal byte instance_type { get => obj_flags; set => obj_flags = value; }
internal bool displayed { get => is_visible; set => is_visible = value; }
internal bool geom_change { get => geom_changed; set => geom_changed = value; }
/// <summary>
/// The getter and setter cast this to WelvirioSDataValue, so on any other kind of object the cast
/// throws InvalidCastException.
/// </summary>
internal string StringValue { get => ((WelvirioSDataValue)this).value; set => ((WelvirioSDataValue)this).value = value; }
// State the subclasses and helpers read by these names only; each is its own flag or value.
internal bool di_created, bounds_change, needs_set, size_cached, xf_valid, setup_flag, reset_initialize, is_di_resource, change_notify;
internal bool up_to_date, is_3d, generated, is_valid, is_dynamic_load, is_constrained, hi_active, cn_initialized, recalc;
internal bool obUpToDate, obChangedOutside, no_draw, inside_mult, force_full_setup, bounds_dirty;
internal int rotatable, obj_attrs, obMaxLength, selector;
// The object class (3 for drawables), as the polygon sets and reads it.
internal int obSubType { get => obj_flags; set => obj_flags = (byte)value; }
// The save numbering (obCreateObjectArray) keeps each object's index in ref_count.
internal int save_index { get => ref_count; set => ref_count = value; }
internal byte ref_type, sort_type, smoothing;
internal WelvirioObject partial_list;
internal byte category { get => obj_flags; set => obj_flags = value; }
internal bool hsetup_done { get => is_setup; set => is_setup = value; }
internal bool reset_bounds, is_hi_resource, di_valid, new_data_point, needs_recreate, in_update, in_change, geometry_valid, force_change, extent_flag;
/// <summary>
/// object_type read back as the container enumeration. No new state is added.
/// </summary>
internal WelvirioContainerType container_type { get { return (WelvirioContainerType)object_type; } }
public const int MAJOR_VERSION = 3;
public const int MINOR_VERSION = 4;
public const double COORD_MAPPING_ADJ = 0.5;
/// <summary>
/// Earth ellipsoid radii in metres: equatorial, then polar.
/// </summary>
public const double EQUATOR_RADIUS = 6.378136e+06;
public const double POLAR_RADIUS = 6.356752e+06;
public const double GIS_OUTSIDE_VALUE = -2000d;

/// <summary>
/// The class code. obLoad maps it to a concrete type (for example 2 data value, 3 data point, 6
/// xform, 7 vector, 9 dynamic array, 10 list, 13 viewport, 15 text, 35 GIS, 38 chart), and obSave
/// writes it as each object's first byte.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte object_type;
   
/// <summary>
/// The resource name. Lookups compare it ordinally, rebinding keys bound objects by it, and it is
/// saved only together with a030b.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]   
internal string name;
  
/// <summary>
/// The object's own attached transformation or attribute object. Setup concatenates it into the
/// inherited transformation, clone passes copy it through the same message so sharing is kept, and
/// saving writes it next to the name.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]  
internal WelvirioObject a030b;

/// <summary>
/// The copy made from this object in the current clone pass. obCloneCheck returns it while marked
/// is set, and obClearFlag resets it to null.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject a027;

/// <summary>
/// Save bookkeeping. The counting pass stores the number of extra references here, and the
/// numbering pass counts it down and then stores the object's index.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal int ref_count;

/// <summary>
/// The single parent, or, while a018 is set, a WelvirioDynArray of every parent. Callers check a018
/// before they decide to treat this as one object or walk it as a container.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject parent;

/// <summary>
/// A list of named objects found under this holder. GOobAddResource fills it as a search cache, and
/// obDeleteResources or obFlushParentResources empty it.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal WelvirioObject a030;

/// <summary>
/// Marks a named holder. A resource search starts only at such an object, and a nested holder stops
/// the search from going into its subtree.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool has_resources;

/// <summary>
/// When set, obFindResource never matches or lists this object by name.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool not_resource;
 
/// <summary>
/// Set by hierarchy setup and cleared by reset. Many public calls refuse to work on an object that
/// is not set up.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool is_setup;

/// <summary>
/// Cleared by reset and by InvalidateViewport type 2. obDISetup redoes hierarchy setup first
/// whenever it is false.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool hi_valid;

/// <summary>
/// Set by the first drawing setup after hierarchy setup. Image creation, position conversion and
/// obChange's redraw logic require it.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool display_setup_done;

/// <summary>
/// True only while this object's first drawing setup is running. It is set on entry and cleared at
/// the end of that same pass.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a004a;

/// <summary>
/// True once drawing setup is current. obChange clears it, so the next drawing setup processes this
/// object again.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool setup_valid;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a006;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a007;

/// <summary>
/// A one-time mark on a text font-size data value. obDISetup sets it when the screen is resized,
/// and obDraw or obStaticDraw clears it when the text is drawn.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a008;

/// <summary>
/// Records whether the object was set up under grouping (force_setup). Such objects whose box lies
/// wholly below z = -1500 are skipped when drawn.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a008a;

/// <summary>
/// Set during hierarchy setup on container-like drawables when the message asks for dynamics. Only
/// these objects record visibility changes in a008c.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a008b;

/// <summary>
/// Records a visibility change on a container marked with a008b. A hidden object with this flag
/// still sends one viewport update when drawn, then clears it.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a008c;

/// <summary>
/// Asks for the bounding box to be rebuilt. While it is set, children merge their boxes into this
/// one during drawing setup.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool geom_changed;

/// <summary>
/// Latched when this object's own transformation changes. The next drawing setup then clears it and
/// forces a full setup of the subtree.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a010;

/// <summary>
/// Marks the bounding box as empty. The first child box merged copies into it instead of widening
/// it, and that clears this flag.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a012;

/// <summary>
/// Asks that the object's box be added to the viewport's redraw region. It is cleared once handled,
/// once drawn, or when the object is hidden.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a013;

/// <summary>
/// A full redraw is pending for this object. It is set by first setup and by changes, and cleared
/// after a successful draw.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a014;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a015;

/// <summary>
/// The per-pass mark shared by cloning, counting, numbering and traversal. Every pass that sets it
/// must be followed by a pass that clears it (message 32, obSave, or the traversal clear), or later
/// passes will skip objects.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool marked;

/// <summary>
/// Set when a second parent is recorded. From then on, parent is a container of parents and must be
/// walked, not messaged directly.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a018;

/// <summary>
/// Set when this object was cached in some holder's a030 list. obDeleteResources then also flushes
/// the parent holders' lists.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a019;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a020;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool is_visible;

/// <summary>
/// A drawable flag kept as one saved bit. When loaded set, it sets WelvirioGlobal.load_font.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a022;

/// <summary>
/// Tag-search visit mark, also meaning a tag_array is cached. obFindTag sets it on a marking pass,
/// and obFlushParentTags clears it and drops the cache.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a022a;

/// <summary>
/// Set when a marking tag search found tags at or below this set-up object. obDeleteTags and
/// obFlushParentTags use it to decide whether parents must be flushed.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool a022b;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool hmi_flag;

/// <summary>
/// Saved in 2 bits, or 1 bit in files older than version 75.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte move_mode;

/// <summary>
/// A 3-bit level that decides cloning. 4 marks an object bound by name, and 5 and 6 mark entries in
/// a rebind array, where 6 also blocks rebinding of attributes.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte dynamic_flag;

/// <summary>
/// A 3-bit drawable setting. 1 turns on display_update for the subtree during drawing setup, and 3
/// clears the redraw flags after each drawing setup.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte a024;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte obj_flags;

/// <summary>
/// 0 is selectable, 2 is never selectable, and any other value is selectable only while
/// WelvirioGlobal.run_mode is nonzero.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte not_selectable;

/// <summary>
/// A 3-bit coordinate-system choice used when building concatenations: 0 inherits, 1 and 2 add a
/// screen matrix, 7 uses GIS coordinates. Only role 1 honours it.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal byte coord_flag;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static WelvirioObject def_color = null;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static System.Drawing.Font def_font = null;

/// <summary>
/// Milliseconds recorded by StartTime and read back by PrintTime.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static long start_time = 0L;

/// <summary>
/// The one shared generator behind Rand.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal static System.Random global_random = new System.Random();

//------------------------------------------------
//  Container helpers
//------------------------------------------------

private static int GetContainerSize( WelvirioObject container )
{
    // A container is either a WelvirioList (object_type == 10) or, for any other object_type, a WelvirioDynArray; the cast
    // fails for anything else.
    return container.object_type == 10 ? ((WelvirioList)container).size : ((WelvirioDynArray)container).size;
}

/// <summary>
/// Resets iteration. A list cursor goes back to its start, and a dynamic array's index goes to -1
/// so that the pre-increment in GetContainerNext reads slot 0 first.
/// </summary>
private static void SetContainerStart( WelvirioObject container )
{
    if( container.object_type == 10 )
        ((WelvirioList)container).current_index = ((WelvirioList)container).start;
    else
        ((WelvirioDynArray)container).current_index = -1;
}

/// <summary>
/// Returns the next element after SetContainerStart. Callers loop exactly size times, which keeps
/// the array index inside the filled slots. List iteration moves the list's own cursor, so two
/// loops over one list cannot run interleaved.
/// </summary>
private static WelvirioObject GetContainerNext( WelvirioObject container )
{
    if( container.object_type == 10 )
        return (WelvirioObject)((WelvirioList)container).lsGetElemSetNext();

    WelvirioDynArray dyn_array = (WelvirioDynArray)container;
    return (WelvirioObject)dyn_array.array[ ++dyn_array.current_index ];
}

/// <summary>
/// Gives a new drawable its visibility data point with value 1.0. Later code reads visibility on
/// every drawable without a null check, so a drawable must go through this before setup or drawing.
/// </summary>
[System.Diagnostics.DebuggerHidden]
internal void obCreate()
{
    // Objects with obj_flags >= 3 are treated as WelvirioDrawable, and each gets its own visibility data point
    // starting at 1.0.
    if( obj_flags >= 3 )
	{
		((WelvirioDrawable)this).visibility = new WelvirioDDataPoint( WelvirioRole.DDATA_XR, null );
		((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioDrawable)this).visibility).data_obj ).value = 1.0;	
	}
}

/// <summary>
/// Decides whether cloning can be skipped. A non-null result is used in place of a new copy, and
/// null tells obClone to build one.
/// </summary>
[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obCloneCheck( WelvirioMessage msg ) //Returns the result of CloneCheck()
{
    switch ( dynamic_flag )
	{
	// dynamic_flag == 4 marks a bound object. When rebinding, it is shared by name through the rebind
	// array instead of being cloned.
	case 4 :
		// Only messages built for rebinding (obCloneTop with a reference, or loading with one)
		// have rebind_new_state set. Otherwise a bound object is cloned like any other.
		if( ((WelvirioRebindMessage)msg).rebind_new_state )
		{
		    if( name == null )
				WelvirioGlobal.ErrorHandler( "Unnamed bound object!", 2, null );
		    else
		    {
		        // The shared copy from the rebind array. A null here (type errors) falls through
		        // to the marked check below and then to a normal clone.
		        WelvirioObject ptr2 = obFindBindObj( msg );
		        if( ptr2 != null )
				    return ptr2; // skip this cloning, continue with next object!!!
		    }
		}
		break;

	// These dynamic_flag values never keep the original, whatever the clone type.
	case 3 :
	case 5 :
	case 6 :
		break;

	default :
	{
		// The clone type in clone_type together with this object's dynamic_flag level decides whether the
		// original is shared instead of copied. For example, with clone_type == 1 any dynamic_flag >= 1 is
		// shared.
		bool keep_original = false;

		switch ( ((WelvirioCloneMessage)msg).clone_type )
		{
			// Clone type 0 shares only levels 2 and up, so a dynamic_flag of 1 is still copied
			// while 2 is shared.
			case 0 : if( dynamic_flag >= 2 ) keep_original = true;
				break;
			case 1 : if( dynamic_flag >= 1 ) keep_original = true;
				break;
			// For clone type 3, only objects with object_type == 2 are shared.
			case 3 : if( object_type == 2 ) keep_original = true;
				break;
			// Types 2, 4 and 5 never share by level, so the object is copied unless it was already
			// copied in this pass.
			case 2 :
			case 4 :
			case 5 :
				break;
			// After reporting, an unknown clone type copies the object.
			default :
				WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
				break;
		}
		if( keep_original ) 
			return this;
		break;
	}
	}

	// marked/a027 form the per-pass "already cloned" mark. They let shared sub-objects be copied
	// once and reused, so the copy keeps the same sharing as the original. obCloneFinish sets them
	// and obClearFlag resets them.
	if( marked ) 
		return a027;
	else       
		return null;
}

/// <summary>
/// Finishes a copy after the class-specific Clone has filled the type's own fields. It copies the
/// common fields and clones the attached sub-objects through the same message, so shared
/// sub-objects map to a single copy.
/// </summary>
[System.Diagnostics.DebuggerHidden]
internal void obCloneFinish( WelvirioMessage msg, WelvirioObject orig_obj )
{
    name   = orig_obj.name;
    has_resources   = orig_obj.has_resources;
    not_resource    = orig_obj.not_resource;

    dynamic_flag    = orig_obj.dynamic_flag;
    coord_flag   = orig_obj.coord_flag;
	hmi_flag	= orig_obj.hmi_flag;

    // With clone type 4, a030b is not cloned here and stays as the class-specific Clone left it.
    if( ((WelvirioCloneMessage)msg).clone_type != 4 )
		a030b = orig_obj.a030b == null ? null : ((WelvirioObject)orig_obj.a030b).obClone( msg );

	// Drawable-only fields. Each sub-object goes through obClone, so a shared visibility or
	// attribute object is copied once and reused.
	if( obj_flags >= 3 )
	{
		a024  = orig_obj.a024;
        not_selectable  = orig_obj.not_selectable;
		a015  = orig_obj.a015;
		move_mode  = orig_obj.move_mode;
		a022  = orig_obj.a022;

		((WelvirioDrawable)this).visibility 	   = ((WelvirioDrawable)orig_obj).visibility	   == null ? null : ((WelvirioDrawable)orig_obj).visibility.obClone( msg );
		((WelvirioDrawable)this).history	   = ((WelvirioDrawable)orig_obj).history	   == null ? null : ((WelvirioDrawable)orig_obj).history.obClone( msg );
		((WelvirioDrawable)this).custom_data 	   = ((WelvirioDrawable)orig_obj).custom_data	   == null ? null : ((WelvirioDrawable)orig_obj).custom_data.obClone( msg );
		((WelvirioDrawable)this).no_custom_data_setup      = ((WelvirioDrawable)orig_obj).no_custom_data_setup;
		((WelvirioDrawable)this).aliases 	   = ((WelvirioDrawable)orig_obj).aliases  == null ? null : ((WelvirioDrawable)orig_obj).aliases.obClone( msg );
		((WelvirioDrawable)this).rendering_attr 	   = ((WelvirioDrawable)orig_obj).rendering_attr  == null ? null : ((WelvirioDrawable)orig_obj).rendering_attr.obClone( msg );
	}

	// This must come after the copy is built: obCloneCheck returns a027 for any later reference to
	// the original while marked is set.
	orig_obj.marked                = true;
	orig_obj.a027           = this;
}
 	
//================================================

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obCloneTop( int clone_type, WelvirioObject rebind_ref )
{
	// Top-level clone entry. It builds one clone message for the whole tree, clones, fixes complex
	// paths when any were found, and clears the pass marks. A nested call to obClone cannot
	// replace this, because only this method clears the marks.
	WelvirioObject new_obj;
 	WelvirioMessage cl_msg = WelvirioUtil.NewMessage( 2 );

	//reset the clone message
        ((WelvirioCloneMessage)cl_msg).clone_type = clone_type;

        //perform rebinding
        if( rebind_ref != null )
        {
            ((WelvirioRebindMessage)cl_msg).rebind_new_state = true;
            ((WelvirioRebindMessage)cl_msg).rebind_app = ((WelvirioReference)rebind_ref).rebind_app;

            // The reference's rebind array is lent to the message and read back after the clone,
            // so a newly created array is kept for the next rebind.
            new_obj = this.obClone( cl_msg );

            ((WelvirioReference)rebind_ref).rebind_app = ((WelvirioRebindMessage)cl_msg).rebind_app;
        }
        else
            new_obj = this.obClone( cl_msg );

        //fix the complex path references
        if( ((WelvirioCloneMessage)cl_msg).res_object != null )
            WelvirioXform.xfFixComplexPath( cl_msg );

        //clean-up
        WelvirioUtil.FreeCacheObject( cl_msg, 14 );
        // The message goes back to the cache pool and must not be used after FreeCacheObject.
        cl_msg = null;

        //send the message
        WelvirioMessage staticonly_msg = WelvirioUtil.NewMessage( 32 );

        // Message 32 walks the source tree and resets marked/a027. Without it, the next clone would
        // return stale copies from this pass.
        obSendMessage( staticonly_msg );

        WelvirioUtil.FreeCacheObject( staticonly_msg, 14 );
        staticonly_msg = null;

	// The clone of the root. Objects inside it may be shared with the original, depending on
	// clone_type and dynamic_flag.
	return new_obj;
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obClone( WelvirioMessage msg ) //Returns a pointer to the new object
{
    // A pass that has already copied this object, or a sharing rule, answers first. That keeps one
    // copy per original within a pass.
    WelvirioObject new_obj = obCloneCheck( msg );
    if( new_obj != null )
    	return new_obj;

    // The class builds its own copy of type-specific data. obCloneFinish then adds the common
    // fields and records the mapping.
    new_obj = ((WelvirioInterface)this).Clone( msg ); //Clone, specific for every object

    new_obj.obCloneFinish( msg, this );

    return new_obj;
}
//------------------------------------------------

private WelvirioObject obFindBindObj( WelvirioMessage msg ) //Returns the found object
{
    // Resolves a bound data value to a copy shared by name across the rebind array. A first
    // sighting clones it and stores the copy under the name, and later sightings reuse the stored
    // copy when its data type matches.
    WelvirioObject new_obj;

    // Only data values (object_type 2) can be bound. Any other type reports an error and returns
    // null, so the caller clones normally.
    if( this.object_type != 2 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid bind object type. ", 0, null );
        return null;
    }

    WelvirioObject rebind_array;
    WelvirioObject ptr2;

    //1. Find the object in the rebinding array (create if doesn't exist yet)

    if( ((WelvirioRebindMessage)msg).rebind_app == null )
    { // create the rebinding array
        // The first bound object met in a pass creates the array. Making it a holder lets resource
        // searches stop at it.
        rebind_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
        rebind_array.has_resources = true;

        ((WelvirioRebindMessage)msg).rebind_app = rebind_array;
        ptr2 = null;
    }
    else
    {
        rebind_array = ((WelvirioRebindMessage)msg).rebind_app;
	// Lookup by name: mode 2 matches on the name.
	ptr2 = (WelvirioObject)((WelvirioContainer)rebind_array).Find( this.name, 0, 0, null, 2, 0 );
    }

    //2. Rebind or clone the found object or clone the original object 

    WelvirioObject ob_clone = null;
    bool found = true;

    // This private message uses clone type 2, which never shares by level, so the stored copy is
    // fully separate from the original.
    WelvirioMessage cl_msg = WelvirioUtil.NewMessage( 2 );
    ((WelvirioCloneMessage)cl_msg).clone_type = 2;

    if( ptr2 == null )
    { // no object found - create a new one with this name
        ob_clone = this.obClone( cl_msg );
        // The copy is wrapped in a data point of the original's data type and named after it. The
        // later type check compares against this data type.
        ptr2 = WelvirioDataPoint.dpCreate( ((WelvirioDataValue)this).type, 0, ob_clone );
        ptr2.name = this.name;
        ptr2.has_resources = true;
        // Flag 5 lets later lookups accept this entry without a warning.
        ptr2.dynamic_flag = 5; // not attached object

        ((WelvirioContainer)rebind_array).Add( ptr2, 0, 0, null, null );

        // Callers receive the inner data object, not the wrapping data point.
        new_obj = ((WelvirioDataPoint)ptr2).data_obj;
        // The shared copy itself has dynamic_flag reset to 0, so cloning it later does not treat it as
        // bound again.
        new_obj.dynamic_flag = 0;
    }
    else if( ptr2.object_type != 3 )
    {
        // An entry found under the name that is not a data point cannot be rebound.
        WelvirioGlobal.ErrorHandler( "Invalid rebind object type.", 2, null );
        new_obj = null;
        found = false;
    }
    else
    { //found: rebind or clone
        // Entries should carry flag 5 or 6. Any other value only warns, and the entry is still
        // used.
        switch ( ptr2.dynamic_flag )
        {
            case 5 : break;
            case 6 : break;
            default : WelvirioGlobal.ErrorHandler( "Warning: Invalid rebind flag.", 2, null ); break;
        }

        // A stored entry of another data type is not reused. The caller gets null and falls back
        // to cloning.
        if( ((WelvirioDataPoint)ptr2).type != ((WelvirioDataValue)this).type )
        {
            WelvirioGlobal.ErrorHandler( "Rebind object data type mismatch, correct or reset rebind array.", 2, null );
            new_obj = null;
            found = false;
        }
        else
            new_obj = ((WelvirioDataPoint)ptr2).data_obj; // found in the hierarchy, rebind
    }

    //rebind the attr_obj only
    if( found && ( this.a030b != null || ((WelvirioDataValue)this).alarm_obj != null ) )
    {
        // Flag 6 entries keep their own attributes. Otherwise attributes are attached only to a
        // copy that is not yet set up.
        if( ptr2.dynamic_flag != 6 )
        {
            if( new_obj.is_setup )
            {
                WelvirioGlobal.ErrorHandler( "Unxepected rebind_dv state!", 0, null );
            }
            else
            {
                // Copies the caller's clone type when the incoming message is itself a clone
                // message (type == 2).
                if( msg.type == 2 ) ((WelvirioCloneMessage)cl_msg).clone_type = ((WelvirioCloneMessage)msg).clone_type;

                // Attributes already copied in this pass (marked) are skipped, so the shared copy
                // keeps whatever it got first.
                if( this.a030b != null && !this.a030b.marked )
                    new_obj.a030b = this.a030b.obClone( cl_msg );

                // new alarm_obj
                WelvirioObject alarm_obj = ((WelvirioDataValue)this).alarm_obj;
                if( alarm_obj != null && !alarm_obj.marked )
                    ((WelvirioDataValue)new_obj).alarm_obj = alarm_obj.obClone( cl_msg );
            }
        }
    }

    // clean up
    WelvirioUtil.FreeCacheObject( cl_msg, 14 );
    cl_msg = null;

    return new_obj;
}


//***********************************************************************
//*								Read object from the disk		        *
//***********************************************************************
[System.Diagnostics.DebuggerHidden]
internal static WelvirioObject obLoad( WelvirioMessage msg )
{
    // Reads one object from the stream: a class byte, then class data through the constructor or
    // loader, then the common fields. A bound object may be swapped for a shared copy at the end.
    int ob_id = 0;
    WelvirioObject new_obj = null;

    // The leading byte selects the class. It is the same object_type byte that obSave writes before each
    // object.
    ob_id = ((WelvirioSLMessage)msg).stream.ReadByte();

  // Codes 28 and anything above 44 have no case and go to the default.
  switch ( ob_id )
  {
        case 1 :
			new_obj = new WelvirioReference( msg );
            break;

		case 2 :
            new_obj = WelvirioDataValue.dvLoad( msg );
	    break;

		case 3 :
			new_obj = WelvirioDataPoint.dpLoad( msg );
			break;

		case 4 :
			new_obj = WelvirioMatrix.LoadMatrix( msg );
			break;

		case 5 :
			new_obj = new WelvirioFunction( msg );
			break;

		case 6 :
			new_obj = new WelvirioXform( msg );
			break;

		case 7 :
			new_obj = new WelvirioVector( msg );
			break;

		case 8 :
			new_obj = new WelvirioPolygon( msg );
			break;

		case 9 :
			new_obj = new WelvirioDynArray( msg );
			break;

		case 10 :
			new_obj = new WelvirioList( msg );
			break;

		case 11 :
	        new_obj = new WelvirioScreen( msg );
			break;

		case 12 :
			new_obj = new WelvirioConnection( msg );
			break;

		case 13 :
			new_obj = new WelvirioViewport( msg );
			break;

		case 14 :
			new_obj = new WelvirioMarker( msg );
			break;

		case 29 :
            new_obj = new WelvirioImage( msg );
			break;

		case 15 :
			new_obj = new WelvirioText( msg );
			break;

		case 16 :
			new_obj = new WelvirioFontTable( msg );
			break;

		case 17 :
			new_obj = new WelvirioResourceReference( msg );
			break;

		case 18 :
			new_obj = new WelvirioArc( msg );
			break;

		case 19 :
			new_obj = new WelvirioParallelogram( msg );
			break;

		case 20 :
			new_obj = new WelvirioSquareSeries( msg );
			break;

		case 21 :
			new_obj = new WelvirioSeries( msg );
			break;

		case 22 :
			new_obj = new WelvirioColorTable( msg );
			break;

		case 23 :
			new_obj = new WelvirioHistory( msg );
			break;

		case 24 :
			new_obj = new WelvirioPolyline( msg );
			break;

		case 25 :
			new_obj = new WelvirioPolySurface( msg );
			break;

		case 26 :
			new_obj = new WelvirioFrame( msg );
			break;

		case 27 :
			new_obj = new WelvirioFont( msg );
			break;

		case 30 :
			new_obj = new WelvirioEdge( msg );
			break;

		case 31 :
			new_obj = new WelvirioSpline( msg );
			break;

		case 32 :
			new_obj = new WelvirioRenderingAttr( msg );
			break;

		case 33 :
			new_obj = new WelvirioBoxAttr( msg );
			break;

		case 34 :
			new_obj = new WelvirioLight( msg );
			break;

		case 35 :
			new_obj = new WelvirioGIS( msg );
			break;

		case 36 :
			new_obj = new WelvirioTag( msg );
			break;

		case 37 :
			new_obj = new WelvirioRounded( msg );
			break;

		case 38 :
			new_obj = new WelvirioChart( msg );
			break;

		case 39 :
			new_obj = new WelvirioPlot( msg );
			break;

		case 40 :
			new_obj = new WelvirioLineAttr( msg );
			break;

		case 41 :
			new_obj = new WelvirioAxis( msg );
			break;

		case 42 :
			new_obj = new WelvirioLevelLine( msg );
			break;

		case 43 :
			new_obj = new WelvirioLegend( msg );
			break;

		case 44 :
			new_obj = new WelvirioChartArea( msg );
			break;

		// An unknown class byte stops this object without reading its common fields, so the stream
		// is left part way through it.
		default :		
			WelvirioGlobal.ErrorHandler( "Invalid object or corrupted drawing. Save as ASCII to use with Java.", 2, null );
                        return null;
  }

    // The common fields are read after the constructor, so dynamic_flag and the name are not yet known
    // inside the constructor.
    new_obj.obReadWrite( msg );

	//deal with bound objects
	WelvirioObject ptr2 = null;

	// Same binding rule as cloning. A loaded bound data value is replaced by the rebind array's
	// shared copy when one is found.
	if( new_obj.dynamic_flag == 4 && ((WelvirioRebindMessage)msg).rebind_new_state ) 
	{
	    if( new_obj.name == null )
	    	WelvirioGlobal.ErrorHandler( "Unnamed bound object!", 2, null );
	    else 
	    	if( (ptr2 = new_obj.obFindBindObj( msg )) != null )
		    return ptr2;
	}

    return new_obj;
}

//-----------------------------------------------------------------------
//						HIERARCHICAL INITIALIZATION
//-----------------------------------------------------------------------
private int obHISetup( WelvirioMessage msg )
{
        // Hierarchy setup. It records parents, resets the drawing state, builds this object's
        // concatenated transformation from the inherited one and its own a030b, and sets up
        // sub-objects. The message's parent, hi_visual and force_setup fields are changed for the
        // children and restored before return.
        WelvirioObject parent, xform, concat;
        WelvirioObject ptr2;
        bool group_attr = false;

        // The message's parent is whoever sent this message. It is recorded before the is_setup
        // check, so every path that reaches a shared object adds its parent.
        parent = ((WelvirioSetupMessage)msg).parent;
        if( parent != null && parent.a022a && this != WelvirioGlobal.grid_polygon )
            parent.obFlushParentTags( false );

	// With one parent, parent holds that parent. With a second parent it becomes a list of parents,
	// and a018 records that parent is now a list.
	if( this.parent == null )
		this.parent = parent;
	else
	{
	    if( !a018 )
	    {
		a018 = true;

		ptr2 = this.parent; // ptr2 = old list

		this.parent = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
		((WelvirioContainer)this.parent).Add( ptr2, 0, 0, null, null );
	    }

	    ((WelvirioContainer)this.parent).Add( parent, 0, 0, null, null );
	}

	// A shared object reached again keeps its first setup. Only the extra parent link above is
	// new.
	if( is_setup )  //Already been initialized
	{
		return 0;
	}

	// The concatenation handed down by the nearest ancestor that has one. It is restored into
	// hi_visual on exit.
	concat    = ((WelvirioHISetupMessage)msg).hi_visual;

	// Marks hierarchy setup done and drawing setup not yet done. obDISetup later sees
	// display_setup_done false and treats its next pass as the first.
	is_setup   = true;
	hi_valid   = true;
	display_setup_done   = false;
	a004a  = false;
	setup_valid   = false;
	a007   = false;
	a006   = false;

	((WelvirioSetupMessage)msg).parent = this;

	// Objects with obj_flags >= 2 take the current viewport from the message.
	if( obj_flags >= 2 ) ((WelvirioViewported)this).viewport = ((WelvirioHISetupMessage)msg).pi_visual;

	if( obj_flags >= 3 )
	{
		((WelvirioDrawable)this).display_list = null;

		// Saved so that the grouping state set for this subtree is undone before siblings are set
		// up.
		group_attr = ((WelvirioHISetupMessage)msg).force_setup;

		// coord_flag is a coordinate flag. A nonzero value starts or stops grouping: 7, or inherit
		// while already grouped, keeps it on, and other values turn it off below this object.
		if( coord_flag != 0 )
		{
			// For example, coord_flag 7 turns grouping on below this object, and coord_flag 1
			// turns it off.
			if( coord_flag == 7 || ( ((WelvirioHISetupMessage)msg).force_setup && coord_flag == 0 )  )
				((WelvirioHISetupMessage)msg).force_setup = true;
			else
				((WelvirioHISetupMessage)msg).force_setup = false; // own attribute
		}
		// mark whether a common or grouping attribute
		a008a = ((WelvirioHISetupMessage)msg).force_setup;

		// A viewport (object_type == 13) starts a new coordinate space, so grouping does not pass into
		// its children.
		if( object_type == 13 ) ((WelvirioHISetupMessage)msg).force_setup = false;
	}

   //------------------Start of Xform Propagation-------------------

	xform = this.a030b;

	// An attached transformation is combined with the inherited concatenation and becomes the
	// concatenation passed to children.
	if( xform != null )
	{
		// For objects with a transformation slot, the new concatenation is set up with hi_visual
		// cleared, so it does not pick up the inherited one twice, and then passed on to the
		// children.
		if( obj_flags > 0 )
		{
		    // The second test adds nothing, since obj_flags >= 3 implies obj_flags >= 2.
		    if( obj_flags >= 2 || obj_flags >= 3 )
		    {
			switch ( xform.object_type )
			{
			// A vector (object_type 7) carries one transformation per role, and vcCreateConcat
			// combines it with the inherited concatenation.
			case 7 :  ((WelvirioXformed)this).xform = WelvirioVector.vcCreateConcat( xform, concat, coord_flag, parent ); break;

			// A single Xform on a viewported object starts from a copy of the inherited per-role
			// vector and updates the entry for the Xform's role with a screen concatenation. The
			// role value is passed to Delete as an integer key.
			case 6 :  		
                                                {
                                                        WelvirioObject ptr6;
                                                        WelvirioInteger val_ob;

                                                        ((WelvirioXformed)this).xform = WelvirioVector.vcCreateConcat( null, concat, 0, null );

                                                        ptr6 = CreateScreenConcat( xform, concat, ((WelvirioXform)xform).role, coord_flag, parent );

                                                        val_ob = WelvirioUtil.NewIntegerValue( (int)((WelvirioXform)xform).role );
                                                        ((WelvirioContainer)((WelvirioXformed)this).xform).Delete( 4, 0, val_ob, true, ptr6, null );
                                                        if( val_ob != null )
                                                        {
                                                                WelvirioUtil.FreeCacheObject( val_ob, 5 );
                                                                val_ob = null;
                                                        }
                                                }
                                                break;

			// Only vectors and Xforms are accepted as attached transformations of such objects.
			default  : WelvirioGlobal.ErrorHandler( "Invalid object's xform", 0, null ); break;
			}
		    }
		    else 
		    	((WelvirioXformed)this).xform = CreateScreenConcat( xform, concat, ((WelvirioXform)xform).role, coord_flag, parent );

		    ((WelvirioHISetupMessage)msg).hi_visual = null;

	            ((WelvirioXformed)this).xform.obSendMessage( msg );

		    ((WelvirioHISetupMessage)msg).hi_visual = ((WelvirioXformed)this).xform; //next xform
		}
		else if( xform.object_type == 6 )
		{
			((WelvirioHISetupMessage)msg).hi_visual = null;

                    // For objects without a transformation slot, an attached Xform is set up
                    // alone, and children keep the inherited concatenation.
                    xform.obSendMessage( msg );

			((WelvirioHISetupMessage)msg).hi_visual = concat; //next xform
		}
		else
			WelvirioGlobal.ErrorHandler( "Can't accept vector as an xform for a dv.", 0, null );
	}
	else //no attr_obj
	{
		// Without its own transformation, the object reuses the inherited concatenation. It builds
		// a new one only when coord_flag asks for a different coordinate system.
		if( obj_flags > 0 )
		{
		    // Set only when a new concatenation was built here and so still needs its own setup.
		    bool  need_concat = false;

		    // Viewported objects take the inherited concatenation as a whole. Lower levels pick a
		    // single role.
		    if( obj_flags >= 2 )
		    {

				// coord_flag == 0 shares the parent's concatenation object instead of copying it.
				if( coord_flag == 0 )
					((WelvirioXformed)this).xform = concat;
				else
				{
					((WelvirioXformed)this).xform = WelvirioVector.vcCreateConcat( null, concat, coord_flag, parent );
					need_concat = true;
				}
		    }
		    else
		    {
			// With nothing inherited, a level-1 object has no transformation.
			if( concat != null )
			{
				switch ( object_type )
			        {
					// A data point takes the inherited vector entry for its role, or builds a
					// screen concatenation for a non-zero coord_flag.
					case 3 :
						if( coord_flag == 0 )
							((WelvirioXformed)this).xform = (WelvirioObject)((WelvirioVector)concat).array[(int)((WelvirioDataPoint)this).role];
						else        { ((WelvirioXformed)this).xform = CreateScreenConcat( null, concat, ((WelvirioDataPoint)this).role, coord_flag, parent ); need_concat = true; }
						break;

					case 6 :
						if( coord_flag == 0 )
							((WelvirioXformed)this).xform = concat;
						else        { ((WelvirioXformed)this).xform = CreateScreenConcat( null, concat, ((WelvirioXform)concat).role, coord_flag, parent ); need_concat = true; }
						break;

					default :
						WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
						break;
				}
			}
			else
				((WelvirioXformed)this).xform = null;
		    }

		    // A concatenation that is only borrowed was set up by its owner. Only a newly built
		    // one is set up here.
		    if( need_concat )
		    {
				((WelvirioHISetupMessage)msg).hi_visual = null;

				((WelvirioXformed)this).xform.obSendMessage( msg );
		    }

		    ((WelvirioHISetupMessage)msg).hi_visual = ((WelvirioXformed)this).xform; // next xform
		}
	}
//-------------------------End of Xform Propagation--------------------------
	if( obj_flags >= 3 )
	{
		((WelvirioDrawable)this).visibility.obSendMessage( msg );
		// The box is allocated once and then reused by every later drawing setup.
		if( ((WelvirioDrawable)this).bounds == null ) ((WelvirioDrawable)this).bounds = new WelvirioCube();
	}

	((WelvirioInterface)this).SendMessage(msg);

	// Sub-objects are set up after the class-specific pass, still with this object as parent, and
	// before grouping is restored.
	if( obj_flags >= 3 )
	{
		if( ((WelvirioDrawable)this).rendering_attr != null )
			obTraverseArray( msg, ((WelvirioDrawable)this).rendering_attr );

		if( object_type != 13 )
		{
			// When no_custom_data_setup is set, custom_data is skipped during setup.
			if( ((WelvirioDrawable)this).custom_data != null && !((WelvirioDrawable)this).no_custom_data_setup ) obTraverseArray( msg, ((WelvirioDrawable)this).custom_data );
			if( ((WelvirioDrawable)this).aliases != null ) obTraverseArray( msg, ((WelvirioDrawable)this).aliases );
		}
		if( ((WelvirioDrawable)this).history != null ) obTraverseArray( msg, ((WelvirioDrawable)this).history );	

		((WelvirioHISetupMessage)msg).force_setup = group_attr;

		// When the message requests it, these container-like types (1, 9, 10, 20, 21, 35) are
		// marked with a008b. obChange then sets a008c on a change to visibility.
		if( ((WelvirioHISetupMessage)msg).force_dynamics ) 
		{ 
		    switch ( object_type )
		    {
		    case 1  :
		    case 9  :
		    case 10 :
		    case 20 :
		    case 21 :
		    case 35 : a008b = true; break;
		    }
		}
	}

	((WelvirioSetupMessage)msg).parent = parent;

	((WelvirioHISetupMessage)msg).hi_visual = concat;

	// Always 0. Callers do not use the result to tell success from failure.
	return 0;
}

//---------------------------End of obHISetup()---------------------------
[System.Diagnostics.DebuggerHidden]
internal static WelvirioObject CreateScreenConcat( WelvirioObject xform, WelvirioObject orig_concat, int role, byte coord_flag, WelvirioObject parent )
{
    // Builds the transformation for one role and coord_flag. It either appends a screen or GIS
    // transform to xform, or picks the inherited entry for the role. The result may be a new Xform
    // or one of the inputs as they are.
    WelvirioObject ret_xform;
    WelvirioObject ptr1, ptr3;

    // Only role 1 honours a special coordinate system. Every other role is treated as coord_flag
    // 0.
    if( role != 1 ) coord_flag = 0;

    switch ( coord_flag )
    {
    // Flags 1 and 2 create a matrix Xform set to the matching screen transform and concatenate it
    // after xform when xform is given.
    case 1 :
    case 2 :
	ptr3 = new WelvirioXform( (WelvirioRole)role, WelvirioXformType.MATRIX_XF, (WelvirioObject)null, (WelvirioObject)null );
	((WelvirioMatrix)((WelvirioXform)ptr3).obj1).mtSetScreenXform( coord_flag );

	if( xform == null ) ret_xform = ptr3;
	else ret_xform = new WelvirioXform( (WelvirioRole)role, WelvirioXformType.CONCATENATE_XF, xform, ptr3 );

	break;

    case 7 :
	// GIS coordinates need a GIS parent (object_type == 35) to take the projection from.
	if( parent.object_type == 35 )
	    ptr1 = parent;
	else
	{
	    WelvirioGlobal.ErrorHandler( "Non-gis parent object for GIS coords.", 2, null );
	    ptr1 = null;
	}

	ptr3 = new WelvirioXform( (WelvirioRole)role, WelvirioXformType.UTM_INVERSED_XF, ptr1, (WelvirioObject)null );
	// Without a GIS parent, the inverse transform keeps the parent in path_array instead.
	if( ptr1 == null ) ((WelvirioXform)ptr3).path_array = parent;

	if( xform == null )
	    ret_xform = ptr3;
	else     ret_xform = new WelvirioXform( (WelvirioRole)role, WelvirioXformType.CONCATENATE_GIS_XF, xform, ptr3 );

	break;

    // Flag 0, or any invalid flag after reporting, reuses the inherited concatenation, taking the
    // role's entry when it is a per-role vector.
    default :
	if( coord_flag != 0 )
	    WelvirioGlobal.ErrorHandler( "Invalid CoordFlag value. ", 0, null );

	if( orig_concat != null && orig_concat.object_type == 7 )
	    ptr3 = (WelvirioObject)((WelvirioVector)orig_concat).array[role];
	else ptr3 = orig_concat;

	// For example, with both xform and the inherited part null the result is null, and with only
	// one of them present that one is returned unchanged.
	if( xform == null )  ret_xform = ptr3;
	else if( ptr3 == null ) ret_xform = xform;
	else ret_xform = new WelvirioXform( (WelvirioRole)role, WelvirioXformType.CONCATENATE_XF, xform, ptr3 );

	break;
    }

    return ret_xform;
}

//-----------------------------------------------------------------------
//						DRAWING INITIALIZATION
//-----------------------------------------------------------------------
private int obDISetup( WelvirioMessage msg )
{
    // Drawing setup. It makes sure the hierarchy is set up, handles a forced or first setup, sets
    // up transformations, works out visibility and its scaling factor, runs the class pass, grows
    // the box for shadows, arrows and text boxes, then merges the box into the parent's box and
    // queues redraw regions.
    WelvirioObject parent = ((WelvirioSetupMessage)msg).parent;

    // A missing hierarchy setup is done here first, so drawing setup can assume is_setup is set.
    if( !hi_valid )
        WelvirioHUtil.obReSetup( this, parent, true );

    int type = object_type;
    // force_setup is changed below for this subtree and restored from this copy before the method
    // returns.
    bool saved_full_setup = ((WelvirioDISetupMessage)msg).force_setup;
    bool saved_a045 = false;
    bool was_visible = false;
    bool first_setup;

    if( saved_full_setup )
    {
        switch( type )
        {
        // Data values ignore a forced full setup.
        case 2:
            break;

        // Text on a resized screen marks its font-size data value once, so the size is worked out
        // again, and it always repeats its drawing setup.
        case 15:
            if( ((WelvirioScreen)((WelvirioViewport)((WelvirioViewported)this).viewport).screen).was_resized )
            {
                WelvirioObject size_dv = ((WelvirioDataPoint)((WelvirioText)this).font_size_cn_obj).data_obj;
                if( !size_dv.a008 )
                {
                    size_dv.a007 = false;
                    size_dv.a008 = true;
                }
            }
            display_setup_done = false;
            setup_valid = false;
            break;

        // A viewport repeats setup on a forced pass only when it is embedded.
        case 13:
            if( ((WelvirioViewport)this).is_embedded )
            {
                display_setup_done = false;
                setup_valid = false;
                a006 = false;
            }
            break;

        default:
            display_setup_done = false;
            setup_valid = false;
            a006 = false;
            break;
        }
    }

    // Nothing is recomputed for a current object. Its box is still merged into the parent below.
    if( !setup_valid || !display_setup_done )
    {
        ((WelvirioSetupMessage)msg).parent = this;

        // display_setup_done false means this is the first drawing setup since hierarchy setup or reset.
        if( !display_setup_done )
        {
            display_setup_done = true;
            setup_valid = false;
            a008c = false;
            a004a = true;
            first_setup = true;
            a010 = true;
            a013 = false;

            if( obj_flags >= 3 )
            {
                // Each first setup marks the box for a rebuild (geom_changed) and a full redraw (a014). A
                // screen (type 11) does not rebuild its box.
                if( type != 11 )
                    geom_changed = true;
                a014 = true;

                if( type == 13 )
                {
                    ((WelvirioViewport)this).something_to_update = true;
                    WelvirioXDraw.DestroyRegion( this );
                    ((WelvirioScreen)((WelvirioViewport)this).screen).was_resized = true;
                }
            }
        }
        else
            first_setup = false;

        // A transformation change latched in a010 forces a full setup of the subtree, unless this
        // is already the first setup.
        if( a010 )
        {
            a010 = false;
            if( !first_setup )
                ((WelvirioDISetupMessage)msg).force_setup = true;
        }

        // Transformations are set up before the class pass, because the class pass and the box
        // depend on them.
        WelvirioObject xform = a030b;
        if( obj_flags > 0 )
        {
            if( ( xform != null || coord_flag != 0 ) && !((WelvirioXformed)this).xform.setup_valid )
                WelvirioMessage.msDISetup( ((WelvirioXformed)this).xform );
        }
        else if( xform != null && !xform.setup_valid )
            WelvirioMessage.msDISetup( xform );

        // True only for the first setup after something cleared setup_valid. Box growth for
        // shadows and arrows is applied only then.
        bool first_draw = !setup_valid;
        setup_valid = true;

        if( obj_flags >= 3 )
        {
            double old_factor;

            // A box marked for rebuild starts empty, so the first child's box replaces it.
            if( geom_changed )
                a012 = true;

            if( !first_setup )
            {
                was_visible = is_visible;
                old_factor = ((WelvirioDrawable)this).visibility_factor;
            }
            else
                old_factor = 0d;

            ((WelvirioDrawable)this).visibility.obSendMessage( msg );

            // The visibility value does two jobs: 0 hides, and a negative value also scales. For
            // example, -0.5 under a parent factor of 2 gives visibility_factor = 1.0.
            double visibility = ((WelvirioDDataPoint)((WelvirioDrawable)this).visibility).xf_value;
            bool visible = visibility != 0d;
            is_visible = visible;

            if( visibility < 0d )
            {
                if( parent != null )
                    ((WelvirioDrawable)this).visibility_factor = ((WelvirioDrawable)parent).visibility_factor * Math.Abs( visibility );
                else
                    ((WelvirioDrawable)this).visibility_factor = Math.Abs( visibility );
            }
            else if( parent != null )
                ((WelvirioDrawable)this).visibility_factor = ((WelvirioDrawable)parent).visibility_factor;
            else
                ((WelvirioDrawable)this).visibility_factor = 1d;

            // For example, going from factor 1.0 to 0.5 changes the scaled state and forces the
            // whole subtree to set up again, as does going from 0.5 to 0.25.
            if( !first_setup )
            {
                // An object that just became visible asks for its box to be added to the redraw
                // region. Viewports are excluded.
                if( !was_visible && visible && type != 13 )
                    a013 = true;

                bool old_scaled = old_factor != 1d;
                bool new_scaled = ((WelvirioDrawable)this).visibility_factor != 1d;
                if( old_scaled != new_scaled || ( new_scaled && old_factor != ((WelvirioDrawable)this).visibility_factor ) )
                {
                    ((WelvirioDISetupMessage)msg).force_setup = true;
                    if( type == 13 )
                        ((WelvirioViewport)this).vpMarkWholeVP( false );
                }
            }

            // When a024 == 1, display_update is set for this object's subtree and restored to its earlier
            // value afterwards.
            saved_a045 = ((WelvirioDISetupMessage)msg).display_update;
            if( !saved_a045 && a024 == 1 )
                ((WelvirioDISetupMessage)msg).display_update = true;
        }

        ((WelvirioInterface)this).SendMessage( msg );

        if( obj_flags >= 3 )
        {
            WelvirioDrawable drawable = (WelvirioDrawable)this;

            ((WelvirioDISetupMessage)msg).display_update = saved_a045;

            if( drawable.rendering_attr != null )
                obTraverseArray( msg, drawable.rendering_attr );
            if( drawable.custom_data != null && !drawable.no_custom_data_setup && object_type != 13 )
                obTraverseArray( msg, drawable.custom_data );
            if( drawable.aliases != null )
                obTraverseArray( msg, drawable.aliases );
            if( drawable.history != null )
                obTraverseArray( msg, drawable.history );

            // For example, a shadow offset of (3, -5) gives an extent of 5, and the box grows by 5
            // on each side in x and y.
            if( geom_changed && first_draw )
            {
                if( drawable.rendering_attr != null )
                {
                    WelvirioPoint shadow_offset = ((WelvirioGDataPoint)((WelvirioRenderingAttr)drawable.rendering_attr).shadow_offset_obj).xf_value;
                    int extent = (int)Math.Max( Math.Abs( shadow_offset.x ), Math.Abs( shadow_offset.y ) );
                    if( extent != 0 )
                    {
                        drawable.bounds.p1.x -= extent;
                        drawable.bounds.p2.x += extent;
                        drawable.bounds.p1.y -= extent;
                        drawable.bounds.p2.y += extent;
                    }

                    // Arrowheads also grow the box in z. Text, markers and viewports (object_type 15, 14,
                    // 13) never get arrow growth.
                    if( (int)((WelvirioDDataPoint)((WelvirioRenderingAttr)drawable.rendering_attr).arrow_type_obj).xf_value != 0 &&
                        object_type != 15 && object_type != 14 && object_type != 13 )
                    {
                        extent = WelvirioUtil.obGetArrowMaxDimension( this, drawable.rendering_attr );
                        drawable.bounds.p1.x -= extent;
                        drawable.bounds.p2.x += extent;
                        drawable.bounds.p1.y -= extent;
                        drawable.bounds.p2.y += extent;
                        drawable.bounds.p1.z -= extent;
                        drawable.bounds.p2.z += extent;
                    }
                }

                // Text with a box attribute grows by the box offset, which comes in a pooled point
                // that is returned afterwards.
                if( type == 15 && ((WelvirioText)this).box_attr != null )
                {
                    WelvirioJPoint box_offset = (WelvirioJPoint)WelvirioUtil.GetCacheObject( 0 );
                    ((WelvirioText)this).txGetBoxOffset( box_offset );
                    if( box_offset.x != 0 )
                    {
                        drawable.bounds.p1.x -= box_offset.x;
                        drawable.bounds.p2.x += box_offset.x;
                    }
                    if( box_offset.y != 0 )
                    {
                        drawable.bounds.p1.y -= box_offset.y;
                        drawable.bounds.p2.y += box_offset.y;
                    }
                    WelvirioUtil.FreeCacheObject( box_offset, 0 );
                }
            }
        }

        ((WelvirioSetupMessage)msg).parent = parent;
        ((WelvirioDISetupMessage)msg).force_setup = saved_full_setup;

        // Ends the first-setup window that began when display_setup_done was found false.
        if( first_setup )
            a004a = false;
    }

    // Add the bounding box to the parent's box
    if( parent != null && parent.obj_flags >= 3 && parent.geom_changed )
    {
        // Drawable children widen a parent box that is being rebuilt. A viewport whose screen has
        // no_geometry_hint is left out.
        if( obj_flags >= 3 && ( type != 13 || !((WelvirioScreen)((WelvirioViewport)this).screen).no_geometry_hint ) )
        {
            // When the message sets tree_stale, the box is not merged and any pending redraw is dropped.
            if( !((WelvirioDISetupMessage)msg).tree_stale )
            {
                if( parent.object_type != 13 )
                {
                    WelvirioCube parent_box = ((WelvirioDrawable)parent).bounds;
                    WelvirioCube box = ((WelvirioDrawable)this).bounds;

                    // The first contribution copies into the empty box. Later ones only push its
                    // edges outward.
                    if( parent.a012 )
                    {
                        parent_box.CopyFrom( box );
                        parent.a012 = false;
                    }
                    else
                    {
                        if( box.p1.x < parent_box.p1.x ) parent_box.p1.x = box.p1.x;
                        if( box.p1.y < parent_box.p1.y ) parent_box.p1.y = box.p1.y;
                        if( box.p1.z < parent_box.p1.z ) parent_box.p1.z = box.p1.z;
                        if( box.p2.x > parent_box.p2.x ) parent_box.p2.x = box.p2.x;
                        if( box.p2.y > parent_box.p2.y ) parent_box.p2.y = box.p2.y;
                        if( box.p2.z > parent_box.p2.z ) parent_box.p2.z = box.p2.z;
                    }
                }
            }
            else
                a013 = false;
        }
        else if( ((WelvirioDISetupMessage)msg).current_state != 0 && type == 3 &&
                 ((WelvirioDataPoint)this).type == 3 && ((WelvirioDataPoint)this).role == 1 )
        {
            // A geometry data point with role 1 adds a cube of side current_state around its
            // point. For example, current_state 6 adds the point's position plus or minus 3.
            WelvirioCube parent_box = ((WelvirioDrawable)parent).bounds;
            WelvirioPoint point = ((WelvirioGDataPoint)this).xf_value;

            if( ((WelvirioDISetupMessage)msg).current_state > 1 )
            {
                int half_size = ((WelvirioDISetupMessage)msg).current_state / 2;
                WelvirioCube point_box = (WelvirioCube)WelvirioUtil.GetCacheObject( 2 );
                point_box.p1.x = point.x - half_size;
                point_box.p1.y = point.y - half_size;
                point_box.p1.z = point.z - half_size;
                point_box.p2.x = point.x + half_size;
                point_box.p2.y = point.y + half_size;
                point_box.p2.z = point.z + half_size;

                if( parent.a012 )
                {
                    parent_box.CopyFrom( point_box );
                    parent.a012 = false;
                }
                else
                {
                    if( point_box.p1.x < parent_box.p1.x ) parent_box.p1.x = point_box.p1.x;
                    if( point_box.p1.y < parent_box.p1.y ) parent_box.p1.y = point_box.p1.y;
                    if( point_box.p1.z < parent_box.p1.z ) parent_box.p1.z = point_box.p1.z;
                    if( point_box.p2.x > parent_box.p2.x ) parent_box.p2.x = point_box.p2.x;
                    if( point_box.p2.y > parent_box.p2.y ) parent_box.p2.y = point_box.p2.y;
                    if( point_box.p2.z > parent_box.p2.z ) parent_box.p2.z = point_box.p2.z;
                }
                WelvirioUtil.FreeCacheObject( point_box, 2 );
            }
            else if( parent.a012 )
            {
                // With a size of 1 or less, only the bare point is added.
                parent_box.p1.x = point.x;
                parent_box.p1.y = point.y;
                parent_box.p1.z = point.z;
                parent_box.p2.x = point.x;
                parent_box.p2.y = point.y;
                parent_box.p2.z = point.z;
                parent.a012 = false;
            }
            else
            {
                if( point.x < parent_box.p1.x ) parent_box.p1.x = point.x;
                if( point.y < parent_box.p1.y ) parent_box.p1.y = point.y;
                if( point.z < parent_box.p1.z ) parent_box.p1.z = point.z;
                if( point.x > parent_box.p2.x ) parent_box.p2.x = point.x;
                if( point.y > parent_box.p2.y ) parent_box.p2.y = point.y;
                if( point.z > parent_box.p2.z ) parent_box.p2.z = point.z;
            }
        }
    }

    // A pending region request for a hidden drawable is dropped, not queued.
    if( a013 )
    {
        if( obj_flags >= 3 )
        {
            if( is_visible )
                WelvirioXDraw.vpAddBoxToRegion( ((WelvirioViewported)this).viewport, ((WelvirioDrawable)this).bounds );
            else
                a013 = false;
        }
        else
        {
            // A non-drawable vertex of a polygon (object_type 8) adds only the box around that
            // vertex, unless the polygon itself is already queued.
            a013 = false;
            if( parent != null && parent.object_type == 8 && !parent.a013 )
                WelvirioXDraw.vpAddPyPointBoxToRegion( ((WelvirioViewported)parent).viewport, parent, this );
        }
    }

    // When a024 == 3, a013, a014 and geom_changed are all cleared after the redraw region is handled. A
    // screen keeps geom_changed.
    if( obj_flags >= 3 && a024 == 3 )
    {
        a013 = false;
        a014 = false;
        if( type != 13 )
            geom_changed = false;
    }
    return 0;
}

//-----------------------------------------------------------------------
//						RESOURCES AND TAGS
//-----------------------------------------------------------------------
[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obCreateResourceList( bool list_named_res, bool list_def_attr, bool list_all, bool add_tail )
{
    // Builds a single container from the named resources under this object and, when asked, the
    // browse attribute list.
    WelvirioObject res_list, attr_list;

    if( list_named_res || list_all )
    {
        // A search with no name and update set lists every named object it meets and caches them
        // in their holders. exact_name is passed as list_all.
        WelvirioMessage find_msg = WelvirioUtil.NewMessage( 33 );
        ((WelvirioFindResMessage)find_msg).selected = true;
        ((WelvirioFindResMessage)find_msg).update = list_named_res;
        ((WelvirioFindResMessage)find_msg).exact_name = list_all;
        obSendMessage( find_msg );
        res_list = ((WelvirioFindResMessage)find_msg).unselectable_cp;
        WelvirioUtil.FreeCacheObject( find_msg, 14 );
    }
    else
        res_list = null;

    if( list_def_attr )
        attr_list = WelvirioAttribute.obGetBrowseAttrList( this, add_tail );
    else
        attr_list = null;

    // Whichever input is not returned is flushed with Flush(0). If both are null, the result is
    // whatever cpCreateConcat returns for two nulls.
    WelvirioObject result = WelvirioUtil.cpCreateConcat( res_list, attr_list );
    if( result == res_list )
    {
        if( attr_list != null )
            ((WelvirioBasicContainer)attr_list).Flush( 0 );
    }
    else if( result == attr_list && res_list != null )
        ((WelvirioBasicContainer)res_list).Flush( 0 );

    return result;
}

/// <summary>
/// Resource search step. Returns 1 to stop a container from going deeper and 0 to skip this object.
/// selected_obj holds the nearest named holder the search is inside.
/// </summary>
private int obFindResource( WelvirioMessage msg )
{
    // Each object visited runs this step: match or list itself, check a holder's cache, then walk
    // its sub-objects.
    WelvirioFindResMessage find_msg = (WelvirioFindResMessage)msg;

    // A match found anywhere stops every later branch.
    if( find_msg.result != null )
        return 1;

    // Restored before returning, so sibling branches see the holder of their own level and not one
    // set by a deeper holder.
    WelvirioObject saved_holder = find_msg.selected_obj;
    bool done = false;

    // The search starts at a named holder (has_resources). Searching from an object that is not a holder
    // returns 0 at once.
    if( find_msg.selected_obj == null )
    {
        if( !has_resources )
            return 0;
        find_msg.selected_obj = this;
    }
    else
    {
        if( find_msg.name != null )
        {
            // Names are compared ordinally (case-sensitive). Objects with not_resource set are never
            // matched or listed.
            if( name != null && !not_resource && string.Equals( name, find_msg.name, StringComparison.Ordinal ) )
            {
                // A match is cached in the holder's a030 list, so the next lookup of the name
                // under that holder finds it without a walk.
                if( find_msg.selected && find_msg.selected_obj != null )
                    GOobAddResource( find_msg.selected_obj, this );
                find_msg.result = this;
                done = true;
            }
        }
        else if( find_msg.update && name != null && !not_resource )
        {
            if( find_msg.selected && find_msg.selected_obj != null )
            {
                // When the holder's cache already has this object, it is not added a second time.
                if( find_msg.selected_obj.a030 == null || ((WelvirioContainer)find_msg.selected_obj.a030).Find( this, 0, 0, null, 0, 0 ) == null )
                    GOobAddResource( find_msg.selected_obj, this );
            }
            if( find_msg.unselectable_cp == null )
                find_msg.unselectable_cp = new WelvirioList( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT );
            ((WelvirioContainer)find_msg.unselectable_cp).Add( this, 0, 0, null, null );
        }

        // A nested holder owns its subtree's names, so the outer search does not go into it.
        if( !done && has_resources )
            done = true;
    }

    // A holder whose a030 cache already has the name ends the search there. lsMakeCurrFirst is
    // called on that list after the hit.
    if( !done && find_msg.name != null && a030 != null )
    {
        WelvirioObject found = (WelvirioObject)((WelvirioContainer)a030).Find( find_msg.name, 0, 0, null, 2, 0 );
        if( found != null )
        {
            ((WelvirioList)a030).lsMakeCurrFirst();
            find_msg.result = found;
            done = true;
        }
    }

    // Sub-objects are searched in this order: aliases, custom data, history, rendering attributes,
    // visibility, a030b, then the class's own children.
    if( !done )
    {
        if( obj_flags >= 3 )
        {
            WelvirioDrawable drawable = (WelvirioDrawable)this;

            if( drawable.aliases != null )
            {
                if( find_msg.name != null )
                {
                    // While searching aliases, a069 is set to this object and then restored
                    // afterwards.
                    WelvirioObject saved_a069 = find_msg.a069;
                    find_msg.a069 = this;
                    obTraverseArray( msg, drawable.aliases );
                    find_msg.a069 = saved_a069;
                }
                else
                    obTraverseArray( msg, drawable.aliases );
            }
            if( drawable.custom_data != null )
                drawable.custom_data.obSendMessage( msg );
            if( drawable.history != null )
                obTraverseArray( msg, drawable.history );
            if( drawable.rendering_attr != null )
                obTraverseArray( msg, drawable.rendering_attr );
            drawable.visibility.obSendMessage( msg );
        }
        if( a030b != null )
            a030b.obSendMessage( msg );
        ((WelvirioInterface)this).SendMessage( msg );
    }

    find_msg.selected_obj = saved_holder;
    // Always 1, so containers that check it do not go deeper by themselves after this object has
    // walked its own parts.
    return 1;
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obGetTagArray()
{
    // Only set-up drawables have a tag array. Anything else gets null.
    if( obj_flags < 3 || !is_setup )
        return null;

    // Built lazily by a marking search for data tags, then cached until obFlushParentTags clears
    // it.
    if( ((WelvirioDrawable)this).tag_array == null )
        ((WelvirioDrawable)this).tag_array = obCreateTagList( null, false, false, false, 1, true );
    // An empty list is cached when no tags exist, so the next call does not search again.
    if( ((WelvirioDrawable)this).tag_array == null )
        ((WelvirioDrawable)this).tag_array = new WelvirioList( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT );
    return ((WelvirioDrawable)this).tag_array;
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obCreateTagList( string search_string, bool by_source, bool unique_flag, bool single_tag, int tag_type_mask, bool mark_parents )
{
    WelvirioMessage find_msg;
    WelvirioObject tag_list;

    // Mask 1 means data tags, the only kind that can be searched by source. Masks 2 and 4 turn
    // by_source off with a warning, and other masks only report.
    switch( tag_type_mask )
    {
    case 2:
    case 4:
        if( by_source )
        {
            WelvirioGlobal.ErrorHandler( "Ignoring search by source for non-data tags.", 0, null );
            by_source = false;
        }
        break;
    case 1:
        break;
    default:
        WelvirioGlobal.ErrorHandler( "Invalid tag type search.", 0, null );
        break;
    }

    // A marking search first runs a clearing pass over the subtree (do_selected), so old a022a and
    // a022b marks do not hide parts of it.
    if( mark_parents )
    {
        find_msg = WelvirioUtil.NewMessage( 34 );
        ((WelvirioFindTagsMessage)find_msg).do_selected = true;
        obSendMessage( find_msg );
        WelvirioUtil.FreeCacheObject( find_msg, 14 );
    }

    // A fresh message holds the real search. Its result list is unselectable_cp.
    find_msg = WelvirioUtil.NewMessage( 34 );
    ((WelvirioFindResMessage)find_msg).name = search_string;
    ((WelvirioFindTagsMessage)find_msg).reset_first = by_source;
    ((WelvirioFindTagsMessage)find_msg).find_all = unique_flag;
    ((WelvirioFindTagsMessage)find_msg).first_only = single_tag;
    ((WelvirioFindTagsMessage)find_msg).tag_level = tag_type_mask;
    ((WelvirioFindTagsMessage)find_msg).set_tag = mark_parents;
    obSendMessage( find_msg );

    // In list mode an empty result list gives null. In single mode the found object itself is
    // returned.
    if( !single_tag && ((WelvirioFindResMessage)find_msg).unselectable_cp != null &&
        GetContainerSize( ((WelvirioFindResMessage)find_msg).unselectable_cp ) == 0 )
    {
        WelvirioUtil.FreeCacheObject( find_msg, 14 );
        return null;
    }

    tag_list = ((WelvirioFindResMessage)find_msg).unselectable_cp;
    WelvirioUtil.FreeCacheObject( find_msg, 14 );
    return tag_list;
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obCreateAlarmList( string search_string, bool single_mode )
{
    // The alarm search mirrors the tag search without marking: one pass, with the found objects in
    // unselectable_cp.
    WelvirioMessage find_msg = WelvirioUtil.NewMessage( 35 );
    ((WelvirioFindResMessage)find_msg).name = search_string;
    ((WelvirioFindTagsMessage)find_msg).first_only = single_mode;
    obSendMessage( find_msg );

    if( !single_mode && ((WelvirioFindResMessage)find_msg).unselectable_cp != null &&
        GetContainerSize( ((WelvirioFindResMessage)find_msg).unselectable_cp ) == 0 )
    {
        WelvirioUtil.FreeCacheObject( find_msg, 14 );
        return null;
    }

    WelvirioObject alarm_list = ((WelvirioFindResMessage)find_msg).unselectable_cp;
    WelvirioUtil.FreeCacheObject( find_msg, 14 );
    return alarm_list;
}

private int obFindTag( WelvirioMessage msg )
{
    // Tag search step. It either clears the marks, or records which subtrees hold tags while
    // gathering them.
    WelvirioFindTagsMessage tags_msg = (WelvirioFindTagsMessage)msg;
    bool has_tags = false;

    if( tags_msg.do_selected )
    {
        a022b = false;
        a022a = false;
    }
    else
    {
        // Single-result mode stops walking once something has been found.
        if( tags_msg.first_only && ((WelvirioFindResMessage)msg).unselectable_cp != null )
            return 1;

        // A subtree already visited in this marking pass is skipped. done is saved and cleared, so
        // after the walk it shows only what this subtree found.
        if( tags_msg.set_tag )
        {
            if( a022a )
                return 0;
            a022a = true;
            has_tags = tags_msg.done;
            tags_msg.done = false;
        }
    }

    if( obj_flags >= 3 )
    {
        WelvirioDrawable drawable = (WelvirioDrawable)this;
        if( drawable.custom_data != null )
            drawable.custom_data.obSendMessage( msg );
        if( drawable.history != null )
            obTraverseArray( msg, drawable.history );
        if( drawable.rendering_attr != null )
            obTraverseArray( msg, drawable.rendering_attr );
        drawable.visibility.obSendMessage( msg );
    }
    if( a030b != null )
        a030b.obSendMessage( msg );
    ((WelvirioInterface)this).SendMessage( msg );

    // For example, if the saved done was false and a child found a tag, done becomes true, this
    // object gets a022b when set up, and done stays true for the siblings that follow.
    if( tags_msg.set_tag )
    {
        if( tags_msg.done )
        {
            has_tags = true;
            if( is_setup )
                a022b = true;
        }
        tags_msg.done = has_tags;
    }
    return 0;
}

private int obFindAlarm( WelvirioMessage msg )
{
    // Single-result mode stops once an alarm has been found.
    if( ((WelvirioFindTagsMessage)msg).first_only && ((WelvirioFindResMessage)msg).unselectable_cp != null )
        return 1;

    if( obj_flags >= 3 )
    {
        WelvirioDrawable drawable = (WelvirioDrawable)this;
        if( drawable.custom_data != null )
            drawable.custom_data.obSendMessage( msg );
        if( drawable.history != null )
            obTraverseArray( msg, drawable.history );
        if( drawable.rendering_attr != null )
            obTraverseArray( msg, drawable.rendering_attr );
        drawable.visibility.obSendMessage( msg );
    }
    if( a030b != null )
        a030b.obSendMessage( msg );
    ((WelvirioInterface)this).SendMessage( msg );
    return 0;
}

[System.Diagnostics.DebuggerHidden]
internal static int obTraverseArray( WelvirioMessage msg, WelvirioObject array )
{
    // Dynamic arrays and lists are walked element by element. Any other object gets the message
    // directly.
    if( array.object_type == 9 || array.object_type == 10 )
        return WelvirioMessage.Traverse( array, msg );

    return array.obSendMessage( msg );
}

//-----------------------------------------------------------------------
//						RESET
//-----------------------------------------------------------------------
[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obSoftResetLong( bool keep_flag )
{
    // Starts a lazy reset from this object and returns whatever the reset passes store in origin.
    WelvirioMessage reset_msg = WelvirioUtil.NewMessage( 7 );
    ((WelvirioResetMessage)reset_msg).do_lazy_reset = true;
    ((WelvirioResetMessage)reset_msg).recreate_path_set = keep_flag;
    obSendMessage( reset_msg );
    WelvirioObject result = ((WelvirioResetMessage)reset_msg).origin;
    WelvirioUtil.FreeCacheObject( reset_msg, 14 );
    return result;
}

private int obReset( WelvirioMessage msg )
{
    // Undoes setup for this object and its sub-objects. Under a lazy reset, an object with several
    // parents only drops the parent being reset and stays set up while other parents remain.
    WelvirioObject parent = ((WelvirioSetupMessage)msg).parent;
    bool do_reset = true;

    // Cached resources are dropped first, whether or not the object is then reset.
    obDeleteResources( false );

    if( ((WelvirioResetMessage)msg).do_lazy_reset )
    {
        if( parent != null )
        {
            // Removes the resetting parent from the list of parents. When parents remain, only
            // tags are flushed and the object keeps its setup.
            if( a018 )
            {
                WelvirioObject parent_list = this.parent;
                if( ((WelvirioContainer)parent_list).Find( parent, 0, 0, null, 0, 0 ) != null )
                    ((WelvirioContainer)parent_list).Delete( 3, 0, null, false, null, parent_list );

                if( GetContainerSize( parent_list ) != 0 )
                {
                    do_reset = false;
                    obDeleteTags();
                }
            }
        }
        else if( !a018 )
            ((WelvirioSetupMessage)msg).parent = this.parent;
    }

    if( do_reset )
    {
        ((WelvirioSetupMessage)msg).parent = this;

        // Transformations are reset before the class pass, with this object as the message's
        // parent, the same order as setup.
        WelvirioObject xform = a030b;
        if( obj_flags > 0 )
        {
            if( xform != null || coord_flag != 0 )
                ((WelvirioXformed)this).xform.obSendMessage( msg );
        }
        else if( xform != null )
            xform.obSendMessage( msg );

        // The built concatenation is dropped, except a marker's abs_xform, which selection code
        // set for it.
        if( obj_flags > 0 )
        {
            // A marker with abs_xform keeps its xform, since that concatenation was not built by
            // hierarchy setup.
            if( object_type != 14 || ((WelvirioMarker)this).abs_xform == null )
                ((WelvirioXformed)this).xform = null;

            // An object still in a draw list removes itself through message 17 before the
            // reference is cleared.
            if( obj_flags >= 3 && ((WelvirioDrawable)this).display_list != null )
            {
                WelvirioMessage draw_list_msg = WelvirioUtil.NewMessage( 17 );
                obSendMessage( draw_list_msg );
                WelvirioUtil.FreeCacheObject( draw_list_msg, 14 );
                ((WelvirioDrawable)this).display_list = null;
            }
        }

        if( obj_flags >= 3 )
        {
            WelvirioDrawable drawable = (WelvirioDrawable)this;
            drawable.visibility.obSendMessage( msg );
            if( drawable.history != null )
                obTraverseArray( msg, drawable.history );
            if( drawable.aliases != null )
                obTraverseArray( msg, drawable.aliases );
            if( drawable.rendering_attr != null )
                obTraverseArray( msg, drawable.rendering_attr );
            if( drawable.custom_data != null && !drawable.no_custom_data_setup )
                obTraverseArray( msg, drawable.custom_data );
            drawable.tag_array = null;
            a008b = false;
        }

        ((WelvirioInterface)this).SendMessage( msg );

        ((WelvirioSetupMessage)msg).parent = parent;

        // Setup flags are cleared last, after all sub-objects are reset, so sub-objects still see
        // this object as set up while they reset.
        is_setup = false;
        hi_valid = false;
        display_setup_done = false;
        setup_valid = false;
        a006 = false;
        a007 = false;
        a022a = false;
        a022b = false;
        this.parent = null;
        a018 = false;
    }
    return 0;
}

[System.Diagnostics.DebuggerHidden]
internal static void GOobAddResource( WelvirioObject res_array_object, WelvirioObject object_cs )
{
    // Only set-up objects are cached, so the cache never holds an object that reset would leave
    // stale.
    if( !res_array_object.is_setup || !object_cs.is_setup )
        return;

    if( res_array_object.a030 == null )
        res_array_object.a030 = new WelvirioList( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT );
    ((WelvirioContainer)res_array_object.a030).Add( object_cs, 2, 0, null, null );
    // The flag makes obDeleteResources on this object also flush the holders' caches.
    object_cs.a019 = true;
}

[System.Diagnostics.DebuggerHidden]
internal int obDeleteResources( bool force )
{
    // Drops this object's own cache of found resources.
    if( a030 != null )
    {
        ((WelvirioBasicContainer)a030).Flush( 0 );
        a030 = null;
    }
    // Parent caches are flushed only on force or when this object was cached, so the work is
    // skipped when nothing above could refer to it.
    if( force || a019 )
    {
        obFlushParentResources();
        a019 = false;
    }
    return 0;
}

[System.Diagnostics.DebuggerHidden]
internal void obAddTag( WelvirioMessage msg )
{
    // Adds this tag-bearing object to the result. In single mode it becomes the result itself.
    WelvirioFindResMessage find_msg = (WelvirioFindResMessage)msg;
    WelvirioFindTagsMessage tags_msg = (WelvirioFindTagsMessage)msg;

    if( tags_msg.first_only )
    {
        // In single mode only the first object found is kept, and later calls leave it alone.
        if( find_msg.unselectable_cp == null )
        {
            find_msg.unselectable_cp = this;
            find_msg.result = find_msg.unselectable_cp;
        }
        return;
    }

    // The same object reached again through another path is not added twice.
    if( find_msg.unselectable_cp == null )
        find_msg.unselectable_cp = new WelvirioList( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT );
    else if( ((WelvirioContainer)find_msg.unselectable_cp).Find( this, 0, 0, null, 0, 0 ) != null )
        return;

    WelvirioObject tag_obj;
    // Data values and data points keep their tag object in different classes, so the cast follows
    // object_type.
    if( object_type == 2 )
        tag_obj = ((WelvirioDataValue)this).tag_obj;
    else
        tag_obj = ((WelvirioDataPoint)this).tag_obj;

    string tag_string;
    // reset_first chooses comparison by tag source instead of tag name.
    if( tags_msg.reset_first )
        tag_string = ((WelvirioTag)tag_obj).tag_source;
    else
        tag_string = ((WelvirioTag)tag_obj).tag_name;

    // An object whose tag string already appears in the list is added with other Add arguments, or
    // skipped when find_all is set. A new string is added with arguments 2 and 0.
    if( WelvirioDynArray.cpFindTag( find_msg.unselectable_cp, tag_string, tags_msg.reset_first, 0, tags_msg.tag_level ) != null )
    {
        if( !tags_msg.find_all )
            ((WelvirioContainer)find_msg.unselectable_cp).Add( this, 3, 1, null, null );
    }
    else
        ((WelvirioContainer)find_msg.unselectable_cp).Add( this, 2, 0, null, null );
}

[System.Diagnostics.DebuggerHidden]
internal void obAddAlarm( WelvirioMessage msg )
{
    // Mirrors obAddTag for alarms. The label is read from the alarm's obj1 string data value.
    WelvirioFindResMessage find_msg = (WelvirioFindResMessage)msg;

    if( ((WelvirioFindTagsMessage)msg).first_only )
    {
        if( find_msg.unselectable_cp == null )
        {
            find_msg.unselectable_cp = this;
            find_msg.result = find_msg.unselectable_cp;
        }
        return;
    }

    if( find_msg.unselectable_cp == null )
        find_msg.unselectable_cp = new WelvirioList( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT );
    else if( ((WelvirioContainer)find_msg.unselectable_cp).Find( this, 0, 0, null, 0, 0 ) != null )
        return;

    WelvirioObject alarm_obj = ((WelvirioDataValue)this).alarm_obj;
    string alarm_label = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioXform)alarm_obj).obj1).data_obj).value;

    // An alarm label already present is added with different Add arguments, so nothing is dropped.
    if( WelvirioDynArray.cpFindAlarm( find_msg.unselectable_cp, alarm_label, 0 ) != null )
        ((WelvirioContainer)find_msg.unselectable_cp).Add( this, 3, 1, null, null );
    else
        ((WelvirioContainer)find_msg.unselectable_cp).Add( this, 2, 0, null, null );
}

[System.Diagnostics.DebuggerHidden]
internal void obDeleteTags()
{
    // Only a data value with a tag that was found in a marking search needs its parents' tag
    // caches flushed.
    if( object_type == 2 && ((WelvirioDataValue)this).tag_obj != null && a022b )
        obFlushParentTags( true );
}

[System.Diagnostics.DebuggerHidden]
internal void obFlushParentResources()
{
    // Flushes the a030 cache of the nearest holder above this object, along every parent path.
    WelvirioObject parent_list = parent;
    if( parent_list == null )
        return;

    // With a single parent, the walk goes up until it meets a holder, flushes that holder's cache
    // and stops.
    if( !a018 )
    {
        if( parent_list.has_resources )
        {
            if( parent_list.a030 != null )
            {
                ((WelvirioBasicContainer)parent_list.a030).Flush( 0 );
                parent_list.a030 = null;
            }
        }
        else
            parent_list.obFlushParentResources();
    }
    else
    {
        // With several parents, each one is handled as in the single-parent case. Null entries are
        // skipped.
        int size = GetContainerSize( parent_list );
        SetContainerStart( parent_list );
        for( int i = 0; i < size; ++i )
        {
            WelvirioObject parent = GetContainerNext( parent_list );
            if( parent == null )
                continue;

            if( parent.has_resources )
            {
                if( parent.a030 != null )
                {
                    ((WelvirioBasicContainer)parent.a030).Flush( 0 );
                    parent.a030 = null;
                }
            }
            else
                parent.obFlushParentResources();
        }
    }
}

[System.Diagnostics.DebuggerHidden]
internal void obFlushParentTags( bool dv_mode )
{
    // Clears this object's tag marks and cached tag array. Then, if this object held tags, the
    // same is done for every parent.
    bool has_tags;

    // A data value propagates on a022b (it held found tags). Others propagate on a022a (visited in
    // a marking pass).
    if( dv_mode )
        has_tags = a022b;
    else
        has_tags = a022a;

    if( a022a )
    {
        if( obj_flags >= 3 )
            ((WelvirioDrawable)this).tag_array = null;
        a022a = false;
    }
    a022b = false;

    // Marks are cleared here even when the walk stops, so the parents of an object without tags
    // keep their caches.
    if( !has_tags )
        return;

    WelvirioObject parent_list = parent;
    if( parent_list == null )
        return;

    if( !a018 )
    {
        parent_list.obFlushParentTags( dv_mode );
        return;
    }

    int size = GetContainerSize( parent_list );
    SetContainerStart( parent_list );
    for( int i = 0; i < size; ++i )
    {
        WelvirioObject parent = GetContainerNext( parent_list );
        parent.obFlushParentTags( dv_mode );
    }
}

[System.Diagnostics.DebuggerHidden]
internal int obAddToDrawList( WelvirioMessage msg )
{
    ((WelvirioContainer)((WelvirioDrawListMessage)msg).viewport).Add( this, 0, 0, null, null );
    ((WelvirioDrawable)this).display_list = ((WelvirioDrawListMessage)msg).viewport;
    // Draw list membership is recorded both ways: in the viewport's list and in display_list.
    return 0;
}

internal int obDeleteFromDrawList( WelvirioMessage msg )
{
    WelvirioObject draw_list = ((WelvirioDrawable)this).display_list;
    // Removal failure only reports, and display_list is cleared anyway.
    if( !WelvirioUtil.cpDeleteObject( draw_list, this ) )
        WelvirioGlobal.ErrorHandler( "Can't delete from the draw_list", 0, null );
    ((WelvirioDrawable)this).display_list = null;
    return 0;
}

//-----------------------------------------------------------------------
//						DRAWING
//-----------------------------------------------------------------------
private int obDraw( WelvirioMessage msg )
{
    // Drawing step. It checks visibility, region and screen bounds, draws through GXobDraw, and
    // clears the redraw flags after a real draw. dc_mask and forced_lazy_fetch are changed only
    // for the subtree and restored before return.
    WelvirioDrawMessage draw_msg = (WelvirioDrawMessage)msg;
    byte saved_a054;
    bool saved_a054a;

    // Screens and viewports skip visibility and culling checks. They save the fields only so that
    // they can be restored.
    if( object_type == 11 || object_type == 13 )
    {
        saved_a054 = draw_msg.dc_mask;
        saved_a054a = draw_msg.forced_lazy_fetch;
    }
    else
    {
        // The text's font-size one-time mark is cleared before drawing, even if the text then
        // turns out hidden.
        if( object_type == 15 )
            ((WelvirioDataPoint)((WelvirioText)this).font_size_cn_obj).data_obj.a008 = false;

        // A hidden object draws nothing. If visibility changed (a008c), it still tells the viewports
        // below it to update once.
        if( !is_visible )
        {
            if( a008c )
            {
                WelvirioMessage update_msg = WelvirioUtil.NewMessage( 40 );
                ((WelvirioUpdateViewportsMessage)update_msg).call_code = 0;
                ((WelvirioUpdateViewportsMessage)update_msg).load_code = 4;
                obSendMessage( update_msg );
                WelvirioUtil.FreeCacheObject( update_msg, 14 );
                a008c = false;
            }
            return 0;
        }

        saved_a054 = draw_msg.dc_mask;
        WelvirioObject vp = ((WelvirioViewported)this).viewport;

        // Top-level region mode (dc_mask == 0): a012 objects that need a full redraw always draw,
        // objects outside the region are skipped, and objects fully inside it turn off region
        // checks (dc_mask = 2) for their children.
        if( draw_msg.post_internal && saved_a054 == 0 )
        {
            // A pending full redraw or region request always draws. Without a region, everything
            // draws with region checks off.
            if( a014 || a013 )
                draw_msg.dc_mask = 1;
            else if( !((WelvirioViewport)vp).region_created )
                draw_msg.dc_mask = 2;
            else
            {
                switch( WelvirioXDraw.obIntersectWithRegion( this, vp ) )
                {
                // 2 means wholly inside the region, so children skip their checks. 0 means
                // outside, so nothing is drawn. Any other result draws with checks left on.
                case 2:
                    draw_msg.dc_mask = 2;
                    break;
                case 0:
                    return 0;
                }
            }
        }

        // A grouped object whose box lies wholly below z = -1500 is not drawn.
        WelvirioCube box = ((WelvirioDrawable)this).bounds;
        if( a008a && box.p2.z < -1500d )
        {
            draw_msg.dc_mask = saved_a054;
            return 0;
        }

        // For example, on an 800 by 600 screen a box from (10,10) to (200,100) lies wholly inside,
        // within a 1-pixel margin, and sets forced_lazy_fetch for its children. A box from
        // (-50,-50) to (-10,-10) misses the screen and returns without drawing.
        saved_a054a = draw_msg.forced_lazy_fetch;
        if( !saved_a054a )
        {
            WelvirioScreen screen = (WelvirioScreen)((WelvirioViewport)vp).screen;
            if( box.p1.x >= -1d && box.p2.x <= screen.width + 1 && box.p1.y >= -1d && box.p2.y <= screen.height + 1 )
                draw_msg.forced_lazy_fetch = true;
            else if( !( box.p2.x >= -1d && box.p1.x <= screen.width + 1 && box.p2.y >= -1d && box.p1.y <= screen.height + 1 ) )
            {
                draw_msg.dc_mask = saved_a054;
                return 0;
            }
        }
    }

    // Restored before the flags are touched, so siblings see the caller's values.
    int drawn = GXobDraw( msg );
    draw_msg.dc_mask = saved_a054;
    draw_msg.forced_lazy_fetch = saved_a054a;

    // Flags are cleared only after a real draw. Viewports keep geom_changed.
    if( drawn == 0 )
        return 0;

    a014 = false;
    a013 = false;
    if( object_type != 13 )
        geom_changed = false;
    return 0;
}

private int GXobDraw( WelvirioMessage msg )
{
    // Draws through the class. Screens and viewports draw directly, and other objects are drawn
    // with their visibility used as opacity, plus a first shadow pass when a shadow offset is set.
    WelvirioBaseDrawMessage draw_msg = (WelvirioBaseDrawMessage)msg;

    switch( object_type )
    {
    case 11:
        ((WelvirioInterface)this).SendMessage( msg );
        return 1;

    case 13:
        // ref_line_width carries 1 - opacity (see PushAlpha). A viewport draws its content with it
        // set to 0, that is fully opaque, and then restores it.
        if( draw_msg.ref_line_width == 0d )
            ((WelvirioInterface)this).SendMessage( msg );
        else
        {
            double saved_transparency = draw_msg.ref_line_width;
            draw_msg.ref_line_width = 0d;
            ((WelvirioInterface)this).SendMessage( msg );
            draw_msg.ref_line_width = saved_transparency;
        }
        return 1;

    default:
        WelvirioObject screen = null;
        object alpha_obj = null;
        double old_alpha = 0d;
        WelvirioDouble old_alpha_return;

        // A visibility of 1 draws opaque. A negative value scales size rather than opacity, so it
        // is treated as 1.
        double alpha = ((WelvirioDDataPoint)((WelvirioDrawable)this).visibility).xf_value;
        if( alpha != 1d )
        {
            if( alpha < 0d )
                alpha = 1d;
            else
            {
                old_alpha_return = (WelvirioDouble)WelvirioUtil.GetCacheObject( 4 );
                screen = ((WelvirioViewport)((WelvirioViewported)this).viewport).screen;
                alpha_obj = PushAlpha( screen, msg, alpha, old_alpha_return );
                old_alpha = old_alpha_return.dvalue;
                WelvirioUtil.FreeCacheObject( old_alpha_return, 4 );
            }
        }

        // A shadow offset of at least one whole pixel in x or y draws once with elision_animation
        // set. shadow_offset.z, when between 0 and 1 exclusive, sets the shadow's opacity.
        if( ((WelvirioDrawable)this).rendering_attr != null )
        {
            WelvirioPoint shadow_offset = ((WelvirioGDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)this).rendering_attr).shadow_offset_obj).xf_value;
            if( (int)shadow_offset.x != 0 || (int)shadow_offset.y != 0 )
            {
                draw_msg.elision_animation = true;

                double shadow_alpha = shadow_offset.z;
                if( shadow_alpha > 0d && shadow_alpha != 1d )
                {
                    old_alpha_return = (WelvirioDouble)WelvirioUtil.GetCacheObject( 4 );
                    screen = ((WelvirioViewport)((WelvirioViewported)this).viewport).screen;
                    object shadow_alpha_obj = PushAlpha( screen, msg, shadow_alpha, old_alpha_return );
                    double old_shadow_alpha = old_alpha_return.dvalue;
                    WelvirioUtil.FreeCacheObject( old_alpha_return, 4 );

                    ((WelvirioInterface)this).SendMessage( msg );
                    PopAlpha( screen, msg, old_shadow_alpha, shadow_alpha_obj );
                }
                else
                    ((WelvirioInterface)this).SendMessage( msg );

                draw_msg.elision_animation = false;
            }
        }

        ((WelvirioInterface)this).SendMessage( msg );

        // The opacity pushed above is popped after the normal draw, with screen and alpha_obj
        // captured at push time.
        if( alpha != 1d )
            PopAlpha( screen, msg, old_alpha, alpha_obj );
        return 1;
    }
}

[System.Diagnostics.DebuggerHidden]
internal static object PushAlpha( WelvirioObject scr, WelvirioMessage msg, double alpha, WelvirioDouble old_alpha_return )
{
    // Multiplies the current opacity by alpha and clamps it to 0..1. For example, ref_line_width
    // 0.2 gives opacity 0.8, and alpha 0.5 makes it 0.4, stored as ref_line_width 0.6.
    double old_alpha = 1d - ((WelvirioBaseDrawMessage)msg).ref_line_width;
    old_alpha_return.dvalue = old_alpha;

    double new_alpha = old_alpha * alpha;
    if( new_alpha <= 0d )
        new_alpha = 0d;
    else if( new_alpha > 1d )
        new_alpha = 1d;

    // When the opacity would not change, nothing is set, and the null result tells the caller
    // that.
    if( new_alpha == old_alpha )
        return null;

    ((WelvirioBaseDrawMessage)msg).ref_line_width = 1d - new_alpha;
    return WelvirioJava2D.SetTransparency( scr, new_alpha, null );
}

[System.Diagnostics.DebuggerHidden]
internal static void PopAlpha( WelvirioObject scr, WelvirioMessage msg, double old_alpha, object old_alpha_obj )
{
    ((WelvirioBaseDrawMessage)msg).ref_line_width = 1d - old_alpha;
    WelvirioJava2D.SetTransparency( scr, old_alpha, null );
}

private int obStaticDraw( WelvirioMessage msg )
{
    // Static redraw. In normal mode it culls by rectangle or screen and draws. In device-handle
    // mode only containers pass the message on.
    WelvirioBaseDrawMessage draw_msg = (WelvirioBaseDrawMessage)msg;
    WelvirioStaticDrawMessage static_msg = (WelvirioStaticDrawMessage)msg;

    // Hidden objects and their subtrees are skipped entirely.
    if( !is_visible )
        return 0;

    if( !static_msg.use_device_handle )
    {
        if( object_type == 13 )
            return 0;

        if( object_type != 11 )
        {
            // For example, with repeat_mask1 1 and a rectangle at (100,100) of size 50 by 50, a
            // box from (160,100) to (170,120) lies past 151 in x and is skipped.
            WelvirioCube box = ((WelvirioDrawable)this).bounds;
            // When repeat_mask1 == 1, the culling uses the rectangle in x..height. Otherwise it uses the
            // screen, each with 1 pixel of slack.
            if( draw_msg.repeat_mask1 == 1 )
            {
                if( !( box.p2.x >= static_msg.x - 1 && box.p1.x <= static_msg.x + static_msg.width + 1 &&
                       box.p2.y >= static_msg.y - 1 && box.p1.y <= static_msg.y + static_msg.height + 1 ) )
                    return 0;
            }
            else
            {
                WelvirioScreen screen = (WelvirioScreen)((WelvirioViewport)((WelvirioViewported)this).viewport).screen;
                if( !( box.p2.x >= -1d && box.p1.x <= screen.width + 1 && box.p2.y >= -1d && box.p1.y <= screen.height + 1 ) )
                    return 0;
            }

            if( a008a && box.p2.z < -1500d )
                return 0;
        }

        // repeat_mask1 1 draws with opacity and shadow handling through GXobDraw. Otherwise the
        // class draws directly, with a shadow pass but without opacity.
        if( draw_msg.repeat_mask1 == 1 )
        {
            if( WelvirioGlobal.display_setup && object_type == 15 )
                ((WelvirioDataPoint)((WelvirioText)this).font_size_cn_obj).data_obj.a008 = false;
            GXobDraw( msg );
        }
        else
        {
            if( ((WelvirioDrawable)this).rendering_attr != null )
            {
                WelvirioPoint shadow_offset = ((WelvirioGDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)this).rendering_attr).shadow_offset_obj).xf_value;
                if( (int)shadow_offset.x != 0 || (int)shadow_offset.y != 0 )
                {
                    draw_msg.elision_animation = true;
                    ((WelvirioInterface)this).SendMessage( msg );
                    draw_msg.elision_animation = false;
                }
            }
            ((WelvirioInterface)this).SendMessage( msg );
        }
        return 0;
    }

    // Only containers, viewports and GIS objects pass on a device-handle draw. Leaves draw nothing
    // in this mode.
    switch( object_type )
    {
    case 1:
    case 9:
    case 10:
    case 13:
    case 20:
    case 21:
    case 35:
        ((WelvirioInterface)this).SendMessage( msg );
        break;
    }

    // A device-handle pass over a viewport during display setup clears its screen's resize mark.
    if( draw_msg.repeat_mask1 == 1 && WelvirioGlobal.display_setup && object_type == 13 )
        ((WelvirioScreen)((WelvirioViewport)this).screen).was_resized = false;
    return 0;
}

private int obExecute( WelvirioMessage msg )
{
    return ((WelvirioInterface)this).SendMessage( msg );
}

//-----------------------------------------------------------------------
//						CHANGE PROPAGATION
//-----------------------------------------------------------------------
[System.Diagnostics.DebuggerHidden]
internal void obChangeUntilGen( WelvirioObject stop_path_obj, WelvirioObject stop_at_obj )
{
    // Starts change propagation from this object, with the given stop object and the path object
    // used to reach it.
    WelvirioMessage change_msg = WelvirioUtil.NewMessage( 19 );
    ((WelvirioChangeMessage)change_msg).callers_object = stop_path_obj;
    ((WelvirioChangeMessage)change_msg).change_object = stop_at_obj;
    obSendMessage( change_msg );
    WelvirioUtil.FreeCacheObject( change_msg, 14 );
}

[System.Diagnostics.DebuggerHidden]
internal void obChangeLocalVP( WelvirioObject parent )
{
    // An object that is not set up has nothing to propagate.
    if( !is_setup )
        return;

    // Without a set-up parent the change runs unlimited. Otherwise it stops at the parent's
    // parent, reached through the parent.
    if( parent == null || !parent.is_setup )
    {
        WelvirioMessage.msChange( this );
        return;
    }
    obChangeUntilGen( parent, WelvirioHUtil.obGetParent( parent ) );
}

private int obChange( WelvirioMessage msg )
{
    // Change step. It records what changed, decides how much redraw this object needs, and passes
    // the change up to every parent, with viewports also reporting a child change. The message's
    // selected_object, origin and full_redraw are changed on the way up and restored before
    // return.
    WelvirioChangeMessage change_msg = (WelvirioChangeMessage)msg;
    WelvirioBaseChangeMessage base_msg = (WelvirioBaseChangeMessage)msg;
    WelvirioObject viewport = null;

    // The stop object ends propagation when there is no stop path, or when it is reached from that
    // path.
    if( this == change_msg.change_object )
    {
        if( change_msg.callers_object == null || base_msg.selected_object == change_msg.callers_object )
            return 0;
    }

    // Reaching the object that started the change again means constraints form a cycle, so
    // propagation stops with an error.
    if( this == base_msg.origin )
    {
        WelvirioGlobal.ErrorHandler( "Constraints loop is detected", 2, null );
        return 0;
    }

    if( !is_setup )
        return 0;

    int type = object_type;

    if( obj_flags >= 3 )
    {
        // Changes reaching a viewport that is being reset are ignored.
        viewport = object_type == 13 ? this : ((WelvirioViewported)this).viewport;
        if( viewport != null && ((WelvirioViewport)viewport).resetting )
            return 0;
    }

    bool saved_a009 = change_msg.full_redraw;
    WelvirioObject changed = base_msg.selected_object;
    int changed_type = changed != null ? changed.object_type : 0;

    if( obj_flags > 0 )
    {
        // a010 stays set until the next drawing setup once a change came from this object's own
        // concatenation.
        if( !a010 )
            a010 = changed != null && a030b != null && changed == ((WelvirioXformed)this).xform;

        // Changes from the object's own transformation or visibility, and from reference, history,
        // box or rendering attributes, are not passed to the class handler. Line attributes are
        // passed only to axes, legends and chart areas.
        bool pass_to_object = true;
        if( changed == null || changed == a030b )
            pass_to_object = false;
        else if( obj_flags >= 3 )
        {
            if( changed == ((WelvirioDrawable)this).visibility )
            {
                pass_to_object = false;
                if( a008b )
                    a008c = true;
            }
            else
            {
                switch( changed_type )
                {
                case 17:
                case 23:
                case 33:
                    pass_to_object = false;
                    break;
                case 32:
                    // A rendering-attribute change marks the whole viewport for redraw.
                    if( type == 13 )
                        ((WelvirioViewport)this).vpMarkWholeVP( false );
                    pass_to_object = false;
                    break;
                case 40:
                    if( type != 41 && type != 43 && type != 44 )
                        pass_to_object = false;
                    break;
                }
            }
        }

        // A nonzero result from the class handler means it dealt with the change, and propagation
        // stops.
        if( pass_to_object && ((WelvirioInterface)this).SendMessage( msg ) != 0 )
            return 0;

        // A drawable never drawn has no region to update and nothing to tell its parents.
        if( !display_setup_done && obj_flags >= 3 )
            return 0;

        if( obj_flags < 3 )
            change_msg.full_redraw = false;
        else
        {
            // geom_changed (rebuild the box) passes down through the message to everything above the
            // change, and is restored on exit.
            if( !change_msg.full_redraw && ( geom_changed || a010 ) )
                change_msg.full_redraw = true;
            geom_changed = change_msg.full_redraw;
        }

        // A chart area reacts to a change from a child only when drawing_change is set.
        if( obj_flags >= 3 && ( type != 44 || changed == null || ((WelvirioChartArea)this).drawing_change ) )
        {
            // With a full redraw already pending, only the box request is updated. Viewports never
            // request it.
            if( a014 )
                a013 = geom_changed && type != 13;
            else if( is_visible )
            {
                bool redraw;

                // Most objects redraw on any change. Containers redraw only for direct,
                // own-visibility or transformation changes, never for a child viewport's change,
                // because their children queue their own regions.
                switch( type )
                {
                case 13:
                    redraw = a010 || changed == ((WelvirioViewport)this).fill_color_obj;
                    break;

                case 1:
                case 9:
                case 10:
                case 20:
                case 21:
                case 24:
                case 25:
                case 38:
                    // A reference whose type is 3 always redraws.
                    if( type == 1 && ((WelvirioReference)this).type == 3 )
                        redraw = true;
                    else if( changed_type == 13 )
                        redraw = false;
                    else
                        redraw = changed == null || a010 || changed == ((WelvirioDrawable)this).visibility;
                    break;

                case 35:
                    if( this == WelvirioGlobal.selected_object )
                        redraw = true;
                    else
                        redraw = a010 || changed != ((WelvirioGIS)this).holder_obj;
                    break;

                default:
                    redraw = true;
                    break;
                }

                if( redraw )
                {
                    bool region_added = false;

                    // A viewport rebuilds its whole region and marks itself for update instead of
                    // queuing a box.
                    if( type == 13 )
                    {
                        WelvirioXDraw.DestroyRegion( this );
                        ((WelvirioViewport)viewport).something_to_update = true;
                        a013 = false;
                        a014 = true;
                        region_added = true;
                    }
                    else if( type == 8 )
                    {
                        // A polygon of 5 or more points that only moved one vertex, with no light,
                        // no pending region, no transformation change and not selected, queues
                        // just the area around that vertex.
                        if( setup_valid && ((WelvirioDynArray)((WelvirioPolygon)this).pt_array).size >= 5 &&
                            changed_type == 3 && ((WelvirioDataPoint)changed).role == 1 && !a013 && !a010 &&
                            ( ((WelvirioViewport)viewport).light_obj == null ? 0 : ((WelvirioLight)((WelvirioViewport)viewport).light_obj).light_type ) == 0 &&
                            this != WelvirioGlobal.selected_object )
                        {
                            changed.a013 = true;
                            WelvirioXDraw.vpAddPyPointBoxToRegion( viewport, this, changed );
                            region_added = true;
                        }
                    }

                    if( !region_added )
                    {
                        WelvirioXDraw.vpAddBoxToRegion( viewport, ((WelvirioDrawable)this).bounds );
                        a013 = geom_changed;
                        a014 = true;
                    }
                }
            }
        }
        // Any change leaves drawing setup stale, so the next drawing setup processes this object
        // again.
        setup_valid = false;
    }
    else
    {
        // Objects without a transformation slot pass the change to the class unless it came from
        // a030b.
        if( changed != null && changed != a030b && ((WelvirioInterface)this).SendMessage( msg ) != 0 )
            return 0;

        if( type == 2 )
        {
            setup_valid = false;
            // A data value whose attached a030b changed latches a010.
            a010 = changed != null && changed == a030b;
        }
        else
            setup_valid = false;
    }

    // A viewport with an input callback viewport adds it once to the list of changed children.
    if( change_msg.changed_children != null && object_type == 13 )
    {
        WelvirioObject callback_vp = ((WelvirioViewport)this).input_callback_vp;
        if( callback_vp != null && ((WelvirioContainer)change_msg.changed_children).Find( callback_vp, 0, 0, null, 0, 0 ) == null )
            ((WelvirioContainer)change_msg.changed_children).Add( callback_vp, 0, 0, null, null );
    }

    // The change goes up with this object as the changed one. A change that started here becomes
    // its own origin, so a cycle can be detected.
    if( parent != null )
    {
        base_msg.selected_object = this;
        WelvirioObject saved_origin = base_msg.origin;
        if( changed == null )
            base_msg.origin = this;

        // Several parents are all notified through a traversal of the parent list.
        if( a018 )
            WelvirioMessage.Traverse( parent, msg );
        else if( type != 13 )
            parent.obSendMessage( msg );
        else
        {
            // A viewport passes geometry changes up as a change. It always sends a child change
            // (message 20) so ancestor viewports learn which child viewport needs updating.
            if( geom_changed )
                parent.obSendMessage( msg );

            WelvirioMessage child_msg = WelvirioUtil.NewMessage( 20 );
            ((WelvirioBaseChangeMessage)child_msg).selected_object = this;
            ((WelvirioChildChangeMessage)child_msg).child = this;
            ((WelvirioBaseChangeMessage)child_msg).origin = base_msg.origin;
            parent.obSendMessage( child_msg );
            WelvirioUtil.FreeCacheObject( child_msg, 14 );
        }

        base_msg.selected_object = changed;
        base_msg.origin = saved_origin;
    }

    change_msg.full_redraw = saved_a009;
    return 0;
}

private int obChildChange( WelvirioMessage msg )
{
    // Child changes matter only to drawn objects.
    if( !is_setup || !display_setup_done )
        return 0;

    WelvirioObject child_vp = ((WelvirioChildChangeMessage)msg).child;

    if( object_type == 13 )
    {
        WelvirioViewport vp = (WelvirioViewport)this;

        if( ((WelvirioBaseChangeMessage)msg).origin != null && vp.handler != null )
            ((WelvirioFunction)vp.handler).fnChangeCall( msg );

        // Each child viewport is recorded once per viewport. A repeat stops the walk here.
        if( vp.child_update_array == null )
            vp.child_update_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
        else if( ((WelvirioContainer)vp.child_update_array).Find( child_vp, 0, 0, null, 0, 0 ) != null )
            return 0;

        vp.some_child_vp_update = true;
        ((WelvirioContainer)vp.child_update_array).Add( child_vp, 0, 0, null, null );
        ((WelvirioChildChangeMessage)msg).child = this;
    }

    if( parent != null )
    {
        WelvirioObject saved_changed = ((WelvirioBaseChangeMessage)msg).selected_object;
        ((WelvirioBaseChangeMessage)msg).selected_object = this;
        if( a018 )
            WelvirioMessage.Traverse( parent, msg );
        else
            parent.obSendMessage( msg );
        ((WelvirioBaseChangeMessage)msg).selected_object = saved_changed;
    }

    ((WelvirioChildChangeMessage)msg).child = child_vp;
    return 0;
}

//-----------------------------------------------------------------------
//						SELECTION
//-----------------------------------------------------------------------
[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obCPCreate( int attr_depth, bool flag )
{
    // Runs a control-point selection over this subtree and returns the list it builds, or null
    // when nothing was selected.
    WelvirioMessage cp_msg = WelvirioUtil.NewMessage( 24 );
    ((WelvirioCreateCPSelectionMessage)cp_msg).max_list_size = attr_depth;
    ((WelvirioCreateCPSelectionMessage)cp_msg).exact_2d_pick_mode = flag;
    obSendMessage( cp_msg );
    WelvirioObject selection = ((WelvirioCreateCPSelectionMessage)cp_msg).return_selection_list;
    WelvirioUtil.FreeCacheObject( cp_msg, 14 );
    return selection;
}

private int obCreateCPSelection( WelvirioMessage msg )
{
    // Control-point step. Geometry points inside the selection rectangle add themselves, or a
    // marker for them, and attribute objects are then searched at the requested depth with a mode
    // that says how they were reached.
    WelvirioCreateCPSelectionMessage cp_msg = (WelvirioCreateCPSelectionMessage)msg;
    WelvirioObject data_obj = null;
    WelvirioObject xf_parent, attr_obj;
    WelvirioPoint tmp_point = null;
    int saved_mode;
    int draw_type = 0;

    // A value of 2 blocks selection always. Other nonzero values block it only in edit mode
    // (run_mode 0).
    if( not_selectable != 0 )
    {
        if( WelvirioGlobal.run_mode == 0 || not_selectable == 2 )
            return 0;
    }

    switch( object_type )
    {
    case 3:
        data_obj = ((WelvirioDataPoint)this).data_obj;
        if( ((WelvirioDataValue)data_obj).type == 3 )
        {
            WelvirioCube rect = ((WelvirioBaseSelectionMessage)msg).selection_rect;
            WelvirioPoint point = ((WelvirioGDataPoint)this).xf_value;

            // A point without its own transformation is in its parent's coordinates, so it is
            // moved to screen space with the concatenation above it before the rectangle test.
            if( rect != null && ((WelvirioXformed)this).xform == null )
            {
                if( cp_msg.viewport != null )
                    xf_parent = cp_msg.viewport;
                else
                    xf_parent = obGetConcatXfParent();

                WelvirioObject xform = ((WelvirioXformed)xf_parent).xform;
                // A per-role vector concatenation uses its entry 1 for geometry.
                if( xform.object_type == 7 )
                    xform = (WelvirioObject)((WelvirioVector)xform).array[1];

                tmp_point = (WelvirioPoint)WelvirioUtil.GetCacheObject( 3 );
                ((WelvirioMatrix)((WelvirioXform)xform).matrix).mtTransformGPoint( point, tmp_point );
                point = tmp_point;
            }

            // With no rectangle, every geometry point is selected.
            if( rect == null || ( point.x >= rect.p1.x && point.x <= rect.p2.x && point.y >= rect.p1.y && point.y <= rect.p2.y ) )
            {
                if( cp_msg.return_selection_list == null )
                    cp_msg.return_selection_list = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );

                // Without all, the point itself is added. With all, a marker bound to the point's
                // data is built and added instead.
                if( !cp_msg.all )
                    ((WelvirioContainer)cp_msg.return_selection_list).Add( this, cp_msg.mode < 2 ? 1 : 2, 0, null, null );
                else
                {
                    WelvirioObject marker = new WelvirioMarker( ((WelvirioDataPoint)this).data_obj );

                    // A set-up point gives the marker an absolute transformation parent. Otherwise
                    // the marker copies a030b.
                    if( is_setup )
                    {
                        if( ((WelvirioXformed)this).xform == null )
                        {
                            if( cp_msg.viewport != null )
                                xf_parent = cp_msg.viewport;
                            else
                                xf_parent = obGetConcatXfParent();
                        }
                        else
                            xf_parent = this;

                        ((WelvirioMarker)marker).abs_xform = xf_parent;
                        ((WelvirioMarker)marker).cp = this;
                    }
                    else
                        marker.a030b = a030b;

                    WelvirioUtil.SetBlackColor( ((WelvirioMarker)marker).edge_color_obj, null );
                    WelvirioUtil.SetWhiteColor( ((WelvirioMarker)marker).fill_color_obj, null );

                    // Each mode has its own marker draw type. Mode 3 also uses a larger marker
                    // size of 11.
                    switch( cp_msg.mode )
                    {
                    case 0:
                        draw_type = 7;
                        break;
                    case 1:
                        draw_type = 2;
                        break;
                    case 2:
                        draw_type = 56;
                        break;
                    case 3:
                        draw_type = 224;
                        ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioMarker)marker).size_obj).data_obj).value = 11d;
                        break;
                    default:
                        WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
                        break;
                    }

                    WelvirioDDataValue draw_type_dv = (WelvirioDDataValue)((WelvirioDataPoint)((WelvirioMarker)marker).draw_type_obj).data_obj;
                    draw_type_dv.value = draw_type;

                    // The first marker in a mode 0 or 1 list gets bit 32, so mode 0 gives 7 | 32 =
                    // 39 for that first marker only.
                    if( cp_msg.mode < 2 && GetContainerSize( cp_msg.return_selection_list ) == 0 )
                        draw_type_dv.value = (int)draw_type_dv.value | 32;

                    ((WelvirioContainer)cp_msg.return_selection_list).Add( marker, cp_msg.mode < 2 ? 1 : 2, 0, null, null );
                }
            }

            if( tmp_point != null )
            {
                WelvirioUtil.FreeCacheObject( tmp_point, 3 );
                tmp_point = null;
            }
        }
        break;

    // Drawable containers collect their points in mode 1 and then restore the caller's mode.
    case 9:
    case 10:
        if( obj_flags >= 3 )
        {
            saved_mode = cp_msg.mode;
            cp_msg.mode = 1;
            ((WelvirioInterface)this).SendMessage( msg );
            cp_msg.mode = saved_mode;
        }
        else
            ((WelvirioInterface)this).SendMessage( msg );
        break;

    default:
        ((WelvirioInterface)this).SendMessage( msg );
        break;
    }

    // Depth 0 stops here. Otherwise attributes are searched as the following conditions allow.
    if( cp_msg.max_list_size > 0 )
    {
        if( object_type == 3 )
        {
            attr_obj = data_obj.a030b;
            // For data points, the data object's attribute is followed at depth 3 and up, or at
            // depth 2 when display_update is clear. Its points are collected in mode 3 under the point's
            // parent concatenation.
            if( attr_obj != null && ( cp_msg.max_list_size >= 3 || ( cp_msg.max_list_size == 2 && !cp_msg.display_update ) ) )
            {
                saved_mode = cp_msg.mode;
                WelvirioObject saved_parent = cp_msg.viewport;
                cp_msg.mode = 3;
                if( cp_msg.viewport == null )
                    cp_msg.viewport = obGetConcatXfParent();
                attr_obj.obSendMessage( msg );
                cp_msg.mode = saved_mode;
                cp_msg.viewport = saved_parent;
            }
        }
        else
        {
            attr_obj = a030b;
            if( attr_obj != null && cp_msg.max_list_size >= 1 )
            {
                saved_mode = cp_msg.mode;
                // Attribute points are reported in mode 2 at least, so they are told apart from
                // direct points.
                if( saved_mode < 2 )
                    cp_msg.mode = 2;
                attr_obj.obSendMessage( msg );
                cp_msg.mode = saved_mode;
            }
        }
    }
    return 0;
}

private WelvirioObject obGetConcatXfParent()
{
    // Walks up to the nearest object that has a built concatenation and returns that object's
    // parent. It returns null when no ancestor has one.
    WelvirioObject obj = this;
    while( obj != null && ( obj.obj_flags <= 0 || ((WelvirioXformed)obj).xform == null ) )
        obj = WelvirioHUtil.obGetParent( obj );

    if( obj != null )
        obj = WelvirioHUtil.obGetParent( obj );
    return obj;
}

private int obIsSelected( WelvirioMessage msg )
{
    // Non-drawables and unselectable objects never take part in selection.
    if( obj_flags < 3 || not_selectable != 0 )
        return 0;

    WelvirioCube rect = ((WelvirioBaseSelectionMessage)msg).selection_rect;
    WelvirioCube box = ((WelvirioDrawable)this).bounds;

    // Edges touching count as overlap. For example, a rectangle ending at x = 10 selects a box
    // that starts at x = 10. The target viewport itself always passes.
    if( ( object_type == 13 && this == ((WelvirioIsSelectedMessage)msg).selection_resources ) ||
        ( rect.p1.x <= box.p2.x && rect.p2.x >= box.p1.x && rect.p1.y <= box.p2.y && rect.p2.y >= box.p1.y ) )
        return ((WelvirioInterface)this).SendMessage( msg );

    return 0;
}

private int obCreateAllSelection( WelvirioMessage msg )
{
    // Collects the selectable objects that overlap the rectangle and whose class accepted the
    // message, then returns 1 for each of them.
    if( obj_flags < 3 || not_selectable != 0 )
        return 0;

    WelvirioCube rect = ((WelvirioBaseSelectionMessage)msg).selection_rect;
    WelvirioCube box = ((WelvirioDrawable)this).bounds;

    if( !( ( object_type == 13 && this == ((WelvirioIsSelectedMessage)msg).selection_resources ) ||
           ( rect.p1.x <= box.p2.x && rect.p2.x >= box.p1.x && rect.p1.y <= box.p2.y && rect.p2.y >= box.p1.y ) ) )
        return 0;

    // A zero result from the class means it was not hit, so nothing is added.
    if( ((WelvirioInterface)this).SendMessage( msg ) == 0 )
        return 0;

    bool add_to_list = false;

    switch( object_type )
    {
    case 8:
    case 18:
        // A polygon or arc that is part of an arc, parallelogram, edge, spline or rounded shape
        // reports a hit without adding itself, leaving the parent shape to represent it.
        WelvirioObject parent = WelvirioHUtil.obGetParent( this );
        if( parent != null )
        {
            switch( parent.object_type )
            {
            case 18:
            case 19:
            case 30:
            case 31:
            case 37:
                return 1;
            }
        }
        add_to_list = true;
        break;

    case 13:
    case 14:
    case 15:
    case 19:
    case 26:
    case 29:
    case 30:
    case 31:
    case 35:
    case 37:
    case 38:
    case 41:
    case 43:
    case 44:
        add_to_list = true;
        break;
    }

    if( add_to_list )
    {
        if( ((WelvirioIsSelectedMessage)msg).result == null )
            ((WelvirioIsSelectedMessage)msg).result = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
        ((WelvirioContainer)((WelvirioIsSelectedMessage)msg).result).Add( this, 0, 0, null, null );
    }
    return 1;
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject obCreateParentSelection( WelvirioObject top_parent )
{
    // Returns the chain of parents from this object upward, cut at top_parent when one is given,
    // or null if this object or top_parent is not set up or this object is not selectable.
    if( !is_setup || ( top_parent != null && !top_parent.is_setup ) || not_selectable != 0 )
        return null;

    WelvirioMessage parent_msg = WelvirioUtil.NewMessage( 27 );
    obSendMessage( parent_msg );
    WelvirioObject parent_array = ((WelvirioCreateParentHIMessage)parent_msg).local_stack;
    WelvirioUtil.FreeCacheObject( parent_msg, 14 );

    if( parent_array == null )
        return null;

    if( top_parent != null )
    {
        // When top_parent is not on the chain, the result is null.
        if( ((WelvirioContainer)parent_array).Find( top_parent, 0, 0, null, 0, 0 ) == null )
            return null;

        ((WelvirioDynArray)parent_array).current_index++;
        // Deletes entries from one past current_index until current_index equals size, keeping the
        // chain up to the position Find left in current_index.
        while( ((WelvirioDynArray)parent_array).current_index != ((WelvirioDynArray)parent_array).size )
            ((WelvirioContainer)parent_array).Delete( 3, 0, null, false, null, null );
    }
    return parent_array;
}

[System.Diagnostics.DebuggerHidden]
internal int obCreateParentHI( WelvirioMessage msg )
{
    // A chain cannot be built through an object with several parents.
    if( a018 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid object for creating ParentHI()", 0, null );
        return 0;
    }

    WelvirioCreateParentHIMessage parent_msg = (WelvirioCreateParentHIMessage)msg;
    WelvirioObject parent = this.parent;

    if( parent == null )
        return parent_msg.local_stack == null ? 0 : 1;

    // For example, A under B under C gives [A, B, C]. The first step adds the object itself and
    // its parent, and each parent then adds its own.
    if( parent_msg.local_stack == null )
    {
        parent_msg.local_stack = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );
        ((WelvirioContainer)parent_msg.local_stack).Add( this, 0, 0, null, null );
    }
    ((WelvirioContainer)parent_msg.local_stack).Add( parent, 0, 0, null, null );
    parent.obSendMessage( msg );

    return parent_msg.local_stack == null ? 0 : 1;
}

//-----------------------------------------------------------------------
//						SAVE AND LOAD
//-----------------------------------------------------------------------
[System.Diagnostics.DebuggerHidden]
internal bool obSave( object media, int media_type, System.Text.Encoding charset )
{
    // Saves this tree. It counts distinct objects, numbers them into object_array, writes the
    // header with the stream in write mode, then saves each numbered object.
    WelvirioMessage msg;
    WelvirioObject object_array;
    WelvirioStream stream;
    int save_format, count;
    int magic = 1691;
    int version = 99;

    stream = WelvirioStream.stOpenStream( null, 36, media, media_type, WelvirioUtil.GetCompressFormat() );
    if( stream == null )
        return false;

    // The header is written in UTF-8. The caller's charset applies only after the header.
    stream.charset = System.Text.Encoding.UTF8;

    // The counting pass sets marked on each object. The numbering pass does not clear them, and
    // each object's save clears its own mark.
    msg = WelvirioUtil.NewMessage( 30 );
    // The counting pass sets ref_count on each object to the number of extra references, which the
    // numbering pass counts down.
    obSendMessage( msg );
    count = ((WelvirioCreateObjectArrayMessage)msg).object_count;
    stream.save_count = count;
    WelvirioUtil.FreeCacheObject( msg, 14 );

    // Objects are numbered in the order they are met, but a shared object only when its last
    // reference reaches it, so its parents come earlier.
    object_array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, count, 0 );
    msg = WelvirioUtil.NewMessage( 31 );
    ((WelvirioCreateObjectArrayMessage)msg).object_array = object_array;
    obSendMessage( msg );
    WelvirioUtil.FreeCacheObject( msg, 14 );

    // The read branches are never taken here, because the stream was opened in write mode (36).
    // They keep the same layout as the reader.
    if( stream.open_mode == 36 ) stream.WriteInt( magic ); else magic = stream.ReadInt();
    if( stream.open_mode == 36 ) stream.WriteInt( version ); else version = stream.ReadInt();

    save_format = WelvirioUtil.GetSaveFormat();
    string format_string = WelvirioUtil.SaveFormatToString( save_format );
    if( stream.open_mode == 36 ) stream.WriteString( format_string, null ); else format_string = stream.ReadString( null );

    if( stream.open_mode == 36 ) stream.WriteInt( count ); else count = stream.ReadInt();

    // A reserved integer that is always 0 here. Readers skip it for files newer than version 85.
    int reserved = 0;
    if( stream.open_mode == 36 ) stream.WriteInt( reserved ); else reserved = stream.ReadInt();

    stream.save_format = save_format;
    // Format 1 opens the stream's data stream before any object is written.
    if( save_format == 1 )
        stream.stOpenDataStream();

    if( charset == null )
        charset = WelvirioUtil.GetDefaultCharset();
    stream.charset = charset;

    WelvirioMessage save_msg = WelvirioUtil.NewMessage( 36 );
    ((WelvirioSLMessage)save_msg).save_format = save_format;
    ((WelvirioSLMessage)save_msg).stream = stream;
    ((WelvirioSLMessage)save_msg).object_count = count;

    // Each numbered object gets the save message once, through a traversal of the array.
    WelvirioMessage traverse_msg = WelvirioUtil.NewMessage( 21 );
    ((WelvirioTraverseMessage)traverse_msg).client_msg = save_msg;
    ((WelvirioTraverseMessage)traverse_msg).a099 = true;
    ((WelvirioTraverseMessage)traverse_msg).a100 = true;
    object_array.obSendMessage( traverse_msg );

    WelvirioUtil.FreeCacheObject( save_msg, 14 );
    WelvirioUtil.FreeCacheObject( traverse_msg, 14 );

    // After a failed write some objects may still be marked, so a clear pass resets them before
    // reporting.
    bool result = !stream.error;
    if( !result )
    {
        WelvirioMessage clear_msg = WelvirioUtil.NewMessage( 32 );
        obSendMessage( clear_msg );
        WelvirioUtil.FreeCacheObject( clear_msg, 14 );
        WelvirioGlobal.ErrorHandler( "Error writing to file <" + media + ">, drawing is not saved.", 2, null );
    }

    // A close failure also fails the save, and the message names the file only for file media
    // (type 0).
    if( !stream.stCloseStream() )
    {
        if( media_type == 0 )
            WelvirioGlobal.ErrorHandler( "Error closing file <" + (string)media + ">, drawing is not saved.", 2, null );
        else
            WelvirioGlobal.ErrorHandler( "Error closing stream, drawing is not saved.", 2, null );
        result = false;
    }
    return result;
}

[System.Diagnostics.DebuggerHidden]
internal static WelvirioObject obLoad( object media, int media_type, WelvirioObject rebind_ref, System.Text.Encoding charset )
{
    // Loads a tree from a medium. It checks the header, reads count objects into a 1-based vector,
    // resolves references by path, and returns the last object read, or null on any error.
    WelvirioMessage load_msg = null;
    WelvirioObject new_obj = null;
    WelvirioObject object_vector;
    WelvirioStream stream;
    int count = 0;
    int save_format;
    int magic = 0;
    int version = 0;
    string format_string = null;

    // obReadWrite sets load_font when a loaded drawable has a022. It is tested at the end.
    WelvirioGlobal.load_font = false;

    stream = WelvirioStream.stOpenStream( null, 37, media, media_type, false );
    if( stream == null )
        return null;

    stream.charset = System.Text.Encoding.UTF8;

    // The stream is opened for reading (37), so only the read branches run.
    if( stream.open_mode == 36 ) stream.WriteInt( magic ); else magic = stream.ReadInt();

    // A wrong magic number leaves magic 0, so the error message says "not a WELVIRIO file" instead of
    // "read error".
    if( stream.error || magic != 1691 )
        magic = 0;
    else
    {
        if( stream.open_mode == 36 ) stream.WriteInt( version ); else version = stream.ReadInt();

        if( !stream.error )
        {
            if( stream.open_mode == 36 ) stream.WriteString( format_string, null ); else format_string = stream.ReadString( null );

            if( !stream.error )
            {
                // The format name is interpreted with the version. 0 means unknown.
                save_format = WelvirioUtil.StringToSaveFormat( format_string, version );
                if( save_format == 0 )
                    WelvirioGlobal.ErrorHandler( "Loaded medium is corrupted: invalid save format.", 2, null );
                else if( WelvirioUtil.CheckSavedVersion( save_format, version ) )
                {
                    if( stream.open_mode == 36 ) stream.WriteInt( count ); else count = stream.ReadInt();

                    if( !stream.error )
                    {
                        if( count <= 0 )
                            WelvirioGlobal.ErrorHandler( "Loaded medium is corrupted: invalid count.", 2, null );
                        else
                        {
                            int reserved = 0;
                            // The reserved integer exists only in files newer than version 85.
                            if( version > 85 )
                            {
                                if( stream.open_mode == 36 ) stream.WriteInt( reserved ); else reserved = stream.ReadInt();
                            }

                            if( charset == null )
                                charset = WelvirioUtil.GetDefaultCharset();
                            stream.charset = charset;

                            // count + 1 slots, so objects live at indices 1 to count. The stream
                            // keeps the vector, so ReadObject can look objects up.
                            object_vector = new WelvirioVector( WelvirioContainerType.WELVIRIO_OBJECT, count + 1 );
                            stream.object_list = object_vector;

                            load_msg = WelvirioUtil.NewMessage( 37 );
                            ((WelvirioSLMessage)load_msg).save_format = save_format;
                            ((WelvirioSLMessage)load_msg).stream = stream;
                            ((WelvirioSLMessage)load_msg).object_vector = object_vector;
                            ((WelvirioSLMessage)load_msg).version = version;

                            if( rebind_ref != null )
                            {
                                ((WelvirioRebindMessage)load_msg).rebind_new_state = true;
                                ((WelvirioRebindMessage)load_msg).rebind_app = ((WelvirioReference)rebind_ref).rebind_app;
                            }

                            stream.save_format = save_format;
                            if( save_format == 1 )
                                stream.stOpenDataStream();

                            switch( save_format )
                            {
                            case 1:
                            case 2:
                                // A read error stops the loop before a failed object is stored.
                                for( int i = 1; i <= count; ++i )
                                {
                                    new_obj = obLoad( load_msg );
                                    if( stream.error )
                                        break;
                                    ((WelvirioVector)object_vector).array[i] = new_obj;
                                }
                                break;
                            default:
                                WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    // A close failure also fails the load. Failure reports either a read error or, when the magic
    // check failed, an invalid file.
    bool result = !stream.error;
    if( !stream.stCloseStream() )
        result = false;

    if( !result )
    {
        if( magic != 0 )
            WelvirioGlobal.ErrorHandler( "Error reading medium, drawing is not loaded.", 2, null );
        else
            WelvirioGlobal.ErrorHandler( "Not a valid WELVIRIO file, drawing is not loaded.", 2, null );
        new_obj = null;
    }

    // Each reference loaded in this pass is pointed at its target found by path from the root. An
    // empty path means "$Palette".
    if( load_msg != null && ((WelvirioSLMessage)load_msg).reference_list != null && new_obj != null )
    {
        bool is_widget = new_obj.name != null && new_obj.name.Equals( "$Widget", StringComparison.Ordinal );
        WelvirioObject ref_list = ((WelvirioSLMessage)load_msg).reference_list;
        int size = GetContainerSize( ref_list );
        SetContainerStart( ref_list );
        for( int i = 0; i < size; ++i )
        {
            WelvirioObject reference = GetContainerNext( ref_list );
            string path = ((WelvirioSDataValue)((WelvirioDataPoint)((WelvirioReference)reference).file_obj).data_obj).value;

            if( path == null || path.Length == 0 )
                path = "$Palette";
            else if( is_widget && path.StartsWith( "$Widget/", StringComparison.Ordinal ) )
                path = path.Substring( 8 );

            WelvirioObject ref_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( new_obj, path, 4, true, false, false );
            if( ref_obj != null )
                ((WelvirioReference)reference).ref_obj = ref_obj;
        }
    }

    // The rebind array, which may have been created during loading, goes back to the reference for
    // later loads.
    if( rebind_ref != null && load_msg != null )
        ((WelvirioReference)rebind_ref).rebind_app = ((WelvirioRebindMessage)load_msg).rebind_app;

    WelvirioUtil.FreeCacheObject( load_msg, 14 );

    // When the loaded drawing set load_font and display setup, and load_colors are not active, a
    // dialog message is shown.
    if( new_obj != null && !WelvirioGlobal.display_setup && WelvirioGlobal.load_font && !WelvirioGlobal.load_colors )
        Display( "Efnp!wfstjpo!pg!b!HMH!esbxjoh!xbt!mpbefe/", null, true );

    return new_obj;
}

//-----------------------------------------------------------------------
//						TRAVERSAL
//-----------------------------------------------------------------------
[System.Diagnostics.DebuggerHidden]
internal void obTraverseObjects( int type, WelvirioTraverseFunction func, object data, bool create_hi_stack, bool no_mark )
{
    // Runs func on every object in the subtree, optionally tracking the current path in a stack.
    // Afterwards it clears the visit marks unless no_mark turned marking off.
    WelvirioMessage traverse_msg = WelvirioUtil.NewMessage( type );
    ((WelvirioTraverseAllMessage)traverse_msg).callback = func;
    ((WelvirioTraverseAllMessage)traverse_msg).client_data = data;
    ((WelvirioTraverseAllMessage)traverse_msg).all_contained_objects = no_mark;

    // The stack is pushed and popped by each object, so during func it holds the path from this
    // object down.
    if( create_hi_stack )
        ((WelvirioTraverseAllMessage)traverse_msg).top_viewport = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0 );

    obSendMessage( traverse_msg );

    if( create_hi_stack )
        ((WelvirioTraverseAllMessage)traverse_msg).top_viewport = null;

    if( !no_mark )
    {
        // Message 29 marks are cleared by message 32. Otherwise a second traversal with
        // WelvirioClearFunc over all objects does it.
        if( type == 29 )
        {
            WelvirioMessage clear_msg = WelvirioUtil.NewMessage( 32 );
            obSendMessage( clear_msg );
            WelvirioUtil.FreeCacheObject( clear_msg, 14 );
        }
        else
        {
            ((WelvirioTraverseAllMessage)traverse_msg).callback = new WelvirioClearFunc();
            ((WelvirioTraverseAllMessage)traverse_msg).client_data = null;
            ((WelvirioTraverseAllMessage)traverse_msg).all_contained_objects = true;
            obSendMessage( traverse_msg );
        }
    }

    WelvirioUtil.FreeCacheObject( traverse_msg, 14 );
}

private void SendToChildren( WelvirioMessage msg )
{
    // The order is a030b, then visibility, history, custom data, aliases and rendering attributes.
    // Traversal, counting and clearing all follow it.
    if( a030b != null )
        a030b.obSendMessage( msg );

    if( obj_flags >= 3 )
    {
        WelvirioDrawable drawable = (WelvirioDrawable)this;
        drawable.visibility.obSendMessage( msg );
        if( drawable.history != null )
            drawable.history.obSendMessage( msg );
        if( drawable.custom_data != null )
            drawable.custom_data.obSendMessage( msg );
        if( drawable.aliases != null )
            drawable.aliases.obSendMessage( msg );
        if( drawable.rendering_attr != null )
            drawable.rendering_attr.obSendMessage( msg );
    }
}

private int obTraverseObject( WelvirioMessage msg )
{
    WelvirioTraverseAllMessage traverse_msg = (WelvirioTraverseAllMessage)msg;

    // With marking on, a shared object is visited only through its first path.
    if( !traverse_msg.all_contained_objects )
    {
        if( marked )
            return 0;
        marked = true;
    }

    if( traverse_msg.top_viewport != null )
        ((WelvirioContainer)traverse_msg.top_viewport).Add( this, 0, 0, null, null );

    // A false result from the callback prunes this object's sub-objects and children.
    if( traverse_msg.callback.Action( this, traverse_msg.client_data, msg ) )
    {
        SendToChildren( msg );
        ((WelvirioInterface)this).SendMessage( msg );
    }

    if( traverse_msg.top_viewport != null )
        ((WelvirioContainer)traverse_msg.top_viewport).Delete( 0, 0, null, false, null, null );
    return 0;
}

private int obCreateCount( WelvirioMessage msg )
{
    // For example, an object reached three times is counted once and ends with ref_count 2.
    if( !marked )
    {
        marked = true;
        ref_count = 0;
        ((WelvirioCreateObjectArrayMessage)msg).object_count++;

        SendToChildren( msg );
        ((WelvirioInterface)this).SendMessage( msg );
    }
    else
        ref_count++;
    return 0;
}

private int obClearFlag( WelvirioMessage msg )
{
    // Clears the clone and traversal marks in this subtree, including the a027 clone mapping.
    marked = false;

    SendToChildren( msg );

    a027 = null;
    return ((WelvirioInterface)this).SendMessage( msg );
}

private int obCreateObjectArray( WelvirioMessage msg )
{
    // Continuing the example, ref_count 2 drops to 1 and then 0 on two visits, and the third visit
    // numbers the object. After that ref_count holds its index.
    if( ref_count == 0 )
    {
        ref_count = ((WelvirioCreateObjectArrayMessage)msg).object_count;
        ((WelvirioCreateObjectArrayMessage)msg).object_count++;
        ((WelvirioContainer)((WelvirioCreateObjectArrayMessage)msg).object_array).Add( this, 0, 0, null, null );

        SendToChildren( msg );
        ((WelvirioInterface)this).SendMessage( msg );
    }
    else
        ref_count--;
    return 0;
}

private int obSave( WelvirioMessage msg )
{
    // Saves one object: the class byte, then class data, then the common fields. obLoad reads it
    // back in the same order.
    WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

    // Clearing the mark here is what resets the counting pass for each saved object.
    marked = false;

    if( stream.open_mode == 36 ) stream.WriteByte( object_type ); else object_type = stream.ReadByte();

    ((WelvirioInterface)this).SendMessage( msg );
    obReadWrite( msg );

    // 1 signals a stream error to the traversal. 0 continues.
    return stream.error ? 1 : 0;
}

private int obReadWrite( WelvirioMessage msg )
{
    // Reads or writes the common fields. Saving always uses the bit-packed form, and loading picks
    // the bit form or the older byte form by file version.
    WelvirioStream stream = ((WelvirioSLMessage)msg).stream;
    int version = ((WelvirioSLMessage)msg).version;
    bool has_name;
    int shift = 0;
    int flags = 0;

    // With load_colors on, saved drawables are written with a022 set.
    if( WelvirioGlobal.load_colors && msg.type == 36 && obj_flags >= 3 )
        a022 = true;

    switch( msg.type )
    {
    case 36:
        // The name and a030b travel together. An object with either one saves both.
        has_name = name != null || a030b != null;

        // Bit layout: name, has_resources, not_resource (1 bit each), dynamic_flag (3), coord_flag (3), hmi_flag (1); for
        // drawables also a024 (3), not_selectable (2), a015 (1), move_mode (2), a022 (1). That is 20 bits in all.
        flags |= ( has_name ? 1 : 0 ) << shift;
        shift++;
        flags |= ( has_resources ? 1 : 0 ) << shift;
        shift++;
        flags |= ( not_resource ? 1 : 0 ) << shift;
        shift++;
        flags |= ( dynamic_flag & 7 ) << shift;
        shift += 3;
        flags |= ( coord_flag & 7 ) << shift;
        shift += 3;
        flags |= ( hmi_flag ? 1 : 0 ) << shift;
        shift++;

        if( obj_flags >= 3 )
        {
            flags |= ( a024 & 7 ) << shift;
            shift += 3;
            flags |= ( not_selectable & 3 ) << shift;
            shift += 2;
            flags |= ( a015 ? 1 : 0 ) << shift;
            shift++;
            flags |= ( move_mode & 3 ) << shift;
            shift += 2;
            flags |= ( a022 ? 1 : 0 ) << shift;
            shift++;
        }

        if( stream.open_mode == 36 ) stream.WriteInt( flags ); else flags = stream.ReadInt();

        if( has_name )
        {
            if( stream.open_mode == 36 ) stream.WriteString( name, null ); else name = stream.ReadString( null );
            if( stream.open_mode == 36 ) stream.WriteObject( a030b ); else a030b = stream.ReadObject();
        }
        break;

    // Loading unpacks the same bits, with field widths chosen by version.
    case 37:
        if( version >= 22 )
        {
            if( stream.open_mode == 36 ) stream.WriteInt( flags ); else flags = stream.ReadInt();

            shift = 0;
            has_name = ( flags >> shift & 1 ) == 1;
            shift++;
            has_resources = ( flags >> shift & 1 ) == 1;
            shift++;
            not_resource = ( flags >> shift & 1 ) == 1;
            shift++;

            // Before version 53, dynamic_flag was 2 bits.
            if( version < 53 )
            {
                dynamic_flag = (byte)( flags >> shift & 3 );
                shift += 2;
            }
            else
            {
                dynamic_flag = (byte)( flags >> shift & 7 );
                shift += 3;
            }

            // Files before version 66 have no coord_flag bits, so it loads as 0 and the later
            // fields move down.
            if( version < 66 )
                coord_flag = 0;
            else
            {
                coord_flag = (byte)( flags >> shift & 7 );
                shift += 3;
            }

            // hmi_flag bits exist only from version 76.
            if( version < 76 )
                hmi_flag = false;
            else
            {
                hmi_flag = ( flags >> shift & 1 ) == 1;
                shift++;
            }

            if( obj_flags >= 3 )
            {
                a024 = (byte)( flags >> shift & 7 );
                shift += 3;
                not_selectable = (byte)( flags >> shift & 3 );
                shift += 2;
                a015 = ( flags >> shift & 1 ) == 1;
                shift++;

                // Before version 75, move_mode was 1 bit.
                if( version < 75 )
                {
                    move_mode = (byte)( flags >> shift & 1 );
                    shift++;
                }
                else
                {
                    move_mode = (byte)( flags >> shift & 3 );
                    shift += 2;
                }

                a022 = ( flags >> shift & 1 ) == 1;
                shift++;

                // A drawable loaded with a022 set records that in load_font for the check after
                // loading.
                if( a022 )
                    WelvirioGlobal.load_font = true;
            }

            if( has_name )
            {
                if( stream.open_mode == 36 ) stream.WriteString( name, null ); else name = stream.ReadString( null );
                if( stream.open_mode == 36 ) stream.WriteObject( a030b ); else a030b = stream.ReadObject();
            }
            else
            {
                // An unnamed object has no a030b on disk either, so both are cleared.
                name = null;
                a030b = null;
            }
        }
        else
        {
            // Before version 22 the fields are stored as separate values, and the drawable fields
            // are skipped for non-drawables.
            if( stream.open_mode == 36 ) stream.WriteString( name, null ); else name = stream.ReadString( null );
            if( stream.open_mode == 36 ) stream.WriteObject( a030b ); else a030b = stream.ReadObject();
            if( stream.open_mode == 36 ) stream.WriteByte( has_resources ? (byte)1 : (byte)0 ); else has_resources = stream.ReadByte() != 0;
            if( stream.open_mode == 36 ) stream.WriteByte( not_resource ? (byte)1 : (byte)0 ); else not_resource = stream.ReadByte() != 0;
            if( stream.open_mode == 36 ) stream.WriteByte( dynamic_flag ); else dynamic_flag = stream.ReadByte();

            // Old files have only on and off, and on becomes level 2.
            if( dynamic_flag != 0 )
                dynamic_flag = 2;

            if( obj_flags >= 3 )
            {
                if( stream.open_mode == 36 ) stream.WriteByte( a024 ); else a024 = stream.ReadByte();
                if( stream.open_mode == 36 ) stream.WriteByte( not_selectable ); else not_selectable = stream.ReadByte();
                if( stream.open_mode == 36 ) stream.WriteByte( a015 ? (byte)1 : (byte)0 ); else a015 = stream.ReadByte() != 0;

                // This format has one boolean where move_mode now is. It becomes 0 or 1.
                bool old_flag = false;
                if( stream.open_mode == 36 ) stream.WriteByte( old_flag ? (byte)1 : (byte)0 ); else old_flag = stream.ReadByte() != 0;
                move_mode = (byte)( old_flag ? 1 : 0 );

                if( stream.open_mode == 36 ) stream.WriteByte( a022 ? (byte)1 : (byte)0 ); else a022 = stream.ReadByte() != 0;

                if( a022 )
                    WelvirioGlobal.load_font = true;
            }
        }
        break;

    default:
        WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
        break;
    }

    // Drawable sub-objects follow the flags. Each was added in some version, so older files leave
    // it null or false.
    if( obj_flags >= 3 )
    {
        WelvirioDrawable drawable = (WelvirioDrawable)this;

        if( stream.open_mode == 36 ) stream.WriteObject( drawable.visibility ); else drawable.visibility = stream.ReadObject();
        if( stream.open_mode == 36 ) stream.WriteObject( drawable.history ); else drawable.history = stream.ReadObject();

        if( msg.type == 37 && version < 25 )
            drawable.custom_data = null;
        else if( stream.open_mode == 36 )
            stream.WriteObject( drawable.custom_data );
        else
            drawable.custom_data = stream.ReadObject();

        if( msg.type == 37 && version < 32 )
            drawable.no_custom_data_setup = false;
        else if( stream.open_mode == 36 )
            stream.WriteByte( drawable.no_custom_data_setup ? (byte)1 : (byte)0 );
        else
            drawable.no_custom_data_setup = stream.ReadByte() != 0;

        // Before version 41, custom data held raw data values. Each is wrapped in a data point of
        // its data type, in place.
        if( drawable.custom_data != null && ( drawable.custom_data.object_type == 9 || drawable.custom_data.object_type == 10 ) &&
            msg.type == 37 && version < 41 )
        {
            WelvirioObject custom_array = drawable.custom_data;
            int size = GetContainerSize( custom_array );
            SetContainerStart( custom_array );
            for( int i = 0; i < size; ++i )
            {
                WelvirioObject element = GetContainerNext( custom_array );
                if( element != null && element.object_type == 2 )
                {
                    WelvirioObject point = WelvirioDataPoint.dpCreate( ((WelvirioDataValue)element).type, 0, element );
                    // A list's cursor is on the element just read.
                    if( custom_array.object_type == 10 )
                        ((WelvirioList)custom_array).current_index.data = point;
                    else
                        ((WelvirioDynArray)custom_array).array[i] = point;
                }
            }
        }

        // Aliases exist only from version 31, and rendering attributes only from version 37.
        if( msg.type == 37 && version < 31 )
            drawable.aliases = null;
        else if( stream.open_mode == 36 )
            stream.WriteObject( drawable.aliases );
        else
            drawable.aliases = stream.ReadObject();

        if( msg.type == 37 && version < 37 )
            drawable.rendering_attr = null;
        else if( stream.open_mode == 36 )
            stream.WriteObject( drawable.rendering_attr );
        else
            drawable.rendering_attr = stream.ReadObject();

        // A not_selectable of 2 on an unnamed object or one named "Points" becomes 1 when loaded. Viewports
        // are excluded.
        if( not_selectable == 2 && object_type != 13 )
        {
            if( name == null || name == "Points" )
            {
                if( msg.type == 37 )
                    not_selectable = 1;
            }
        }
    }
    return 0;
}

private int obGeneric( WelvirioMessage msg )
{
    return ((WelvirioInterface)this).SendMessage( msg );
}

private int obUpdateViewports( WelvirioMessage msg )
{
    // call_code 1 counts nested calls in a086. When the outermost call returns with more than one
    // viewport collected, the list is restacked.
    WelvirioUpdateViewportsMessage update_msg = (WelvirioUpdateViewportsMessage)msg;

    switch( update_msg.call_code )
    {
    case 0:
    case 3:
    case 4:
        return ((WelvirioInterface)this).SendMessage( msg );

    case 1:
        update_msg.a086++;
        ((WelvirioInterface)this).SendMessage( msg );
        update_msg.a086--;

        if( update_msg.a086 == 0 )
        {
            WelvirioObject vp_list = update_msg.vp_list;
            if( vp_list != null && GetContainerSize( vp_list ) > 1 )
                WelvirioXScreen.RestackVP( vp_list, false );
        }
        break;

    default:
        WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
        break;
    }
    return 0;
}

[System.Diagnostics.DebuggerHidden]
internal static string GetTableName( string string_cs )
{
    // Shifts each character code down by one and turns spaces into newlines. For example, "Bc"
    // becomes "Ab". A null string is returned as is.
    if( string_cs == null )
        return string_cs;

    char[] chars = string_cs.ToCharArray();
    for( int i = 0; i < string_cs.Length; ++i )
    {
        if( chars[i] == ' ' )
            chars[i] = '\n';
        else
            chars[i] = (char)( chars[i] - 1 );
    }
    return new string( chars );
}

[System.Diagnostics.DebuggerHidden]
internal static void Display( string string1, string string2, bool dialog )
{
    // Each string, the title and the button label pass through GetTableName before use. A null
    // second string stays null.
    string1 = GetTableName( string1 );
    string2 = GetTableName( string2 );
    string title = GetTableName( "HMH!Uppmlju" );
    string button_label = GetTableName( "PL" );

    // Without a dialog, the message is printed to the console after a beep.
    if( !dialog )
    {
        System.Media.SystemSounds.Beep.Play();
        Console.WriteLine( string1 + string2 );
        return;
    }

    // A top-most fixed dialog is sized to its labels. Width is the widest label plus 10, and each
    // row adds 5 pixels of spacing.
    System.Windows.Forms.Form form = new System.Windows.Forms.Form();
    form.TopMost = true;
    form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    form.Text = title;

    System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
    label1.Text = string1;
    label1.Size = label1.PreferredSize;
    label1.Top = 5;
    form.Controls.Add( label1 );

    Size client_size = new Size( label1.Width + 10, label1.Bottom + 5 );

    if( string2 != null )
    {
        System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
        label2.Text = string2;
        label2.Size = label2.PreferredSize;

        // A wider second label widens the dialog, and every row is then centred in the final
        // width.
        int extra_width = label2.Width - label1.Width;
        if( extra_width > 0 )
            client_size.Width += extra_width;

        label2.Top = client_size.Height;
        label2.Left = ( client_size.Width - label2.Width ) / 2;
        client_size.Height = label2.Bottom + 5;
        form.Controls.Add( label2 );
    }

    label1.Left = ( client_size.Width - label1.Width ) / 2;

    System.Windows.Forms.Button button = new System.Windows.Forms.Button();
    button.Size = button.PreferredSize;
    button.Text = button_label;
    button.Top = client_size.Height + 5;
    button.Left = ( client_size.Width - button.Width ) / 2;
    client_size.Height = button.Bottom + 5;
    form.Controls.Add( button );

    form.ClientSize = client_size;
    form.Show();
    form.Refresh();

    // A 10000 ms timer and the button click both go to the same callback, which holds the form and
    // the timer.
    WelvirioObjectCallback callback = new WelvirioObjectCallback();
    object timer = WelvirioUtilTimer.CreateTimer( 10000, false, callback );
    callback.frame = form;
    callback.timer = timer;
    WelvirioUtilTimer.StartTimer( timer, 0, false );

    button.Click += new EventHandler( callback.actionPerformedCS );
}

[System.Diagnostics.DebuggerHidden]
internal int obSendMessage( WelvirioMessage msg )
{
    // The one entry point for messages. Its type picks the handler, types 8 to 12 and 14 report an
    // error, and any other type is ignored with 0.
    switch( msg.type )
    {
    case 36: return obSave( msg );
    case 5:  return obHISetup( msg );
    case 6:  return obDISetup( msg );
    case 7:  return obReset( msg );
    case 16:
    case 17:
    case 21: return obGeneric( msg );
    case 18: return obExecute( msg );
    case 19: return obChange( msg );
    case 20: return obChildChange( msg );
    case 22: return obIsSelected( msg );
    case 23: return obCreateAllSelection( msg );
    case 24:
    case 25:
    case 26: return obCreateCPSelection( msg );
    case 27: return obCreateParentHI( msg );
    case 29:
    case 41: return obTraverseObject( msg );
    case 30: return obCreateCount( msg );
    case 31: return obCreateObjectArray( msg );
    case 32: return obClearFlag( msg );
    case 33: return obFindResource( msg );
    case 34: return obFindTag( msg );
    case 35: return obFindAlarm( msg );
    case 38: return obDraw( msg );
    case 39: return obStaticDraw( msg );
    case 40: return obUpdateViewports( msg );
    case 8:
    case 9:
    case 10:
    case 11:
    case 12:
    case 14:
        WelvirioGlobal.ErrorHandler( "Invalid message", 0, null );
        return 0;
    default:
        return 0;
    }
}

//-----------------------------------------------------------------------
//						PUBLIC API
//-----------------------------------------------------------------------
public static void StartTime()
{
    // Pairs with PrintTime, which prints seconds since this call. For example, 2500 ms later it
    // prints the message followed by 2.5.
    start_time = WelvirioCS.CurrentTimeMillis();
}

public static void PrintTime( string message )
{
    long curr_time = WelvirioCS.CurrentTimeMillis();
    Console.WriteLine( message + " " + ( ( curr_time - start_time ) / 1000d ) );
}

public static WelvirioErrorHandler SetErrorHandler( WelvirioErrorHandler new_handler )
{
    return WelvirioGlobal.SetErrorHandler( new_handler );
}

public static WelvirioAlarmHandler SetAlarmHandler( WelvirioAlarmHandler alarm_handler )
{
    return WelvirioGlobal.SetAlarmHandler( alarm_handler );
}

public static WelvirioCustomGISCallback SetCustomGISCallback( WelvirioCustomGISCallback callback )
{
    WelvirioCustomGISCallback old_callback = WelvirioGIS.GetMapCallback;
    WelvirioGIS.GetMapCallback = callback;
    return old_callback;
}

public void SetupHierarchy()
{
    // The first call does hierarchy setup and then drawing setup. Later calls do a full drawing
    // setup. Either way setup_valid is left false, so the next update processes this object again.
    if( !is_setup )
    {
        WelvirioMessage.msHISetup( this );
        WelvirioMessage.msDISetup( this );
    }
    else
        WelvirioMessage.msDISetupFull( this );
    setup_valid = false;
}

public void ResetHierarchy()
{
    // Only a set-up tree is reset, so calling this twice does nothing the second time.
    if( is_setup )
        obSoftResetLong( false );
}

public void InitialDraw()
{
    // UpdateWelvirio then draws, but only when this object is a viewport.
    SetupHierarchy();
    UpdateWelvirio();
}

/// <summary>
/// The overloads without an encoding pass null, and loading then uses the default charset.
/// </summary>
public static WelvirioObject LoadObject( string filename, WelvirioMediumType medium_type )
{
    return LoadObject( filename, medium_type, (System.Text.Encoding)null );
}

public static WelvirioObject LoadObject( string filename, WelvirioMediumType medium_type, System.Text.Encoding encoding )
{
    return obLoad( (object)filename, (int)medium_type, null, encoding );
}

public static WelvirioObject LoadObject( object medium, WelvirioMediumType medium_type )
{
    return LoadObject( medium, medium_type, (System.Text.Encoding)null );
}

public static WelvirioObject LoadObject( object medium, WelvirioMediumType medium_type, System.Text.Encoding encoding )
{
    return obLoad( medium, (int)medium_type, null, encoding );
}

/// <summary>
/// Loads a drawing and returns its "$Widget" viewport, or null with an error.
/// </summary>
public static WelvirioObject LoadWidget( string filename, WelvirioMediumType medium_type )
{
    return ExtractWidget( LoadObject( filename, medium_type ) );
}

public static WelvirioObject LoadWidget( string filename, WelvirioMediumType medium_type, System.Text.Encoding encoding )
{
    return ExtractWidget( LoadObject( filename, medium_type, encoding ) );
}

public static WelvirioObject LoadWidget( WelvirioObject welvirio_object )
{
    return ExtractWidget( welvirio_object );
}

[System.Diagnostics.DebuggerHidden]
internal static WelvirioObject ExtractWidget( WelvirioObject object_cs )
{
    // A null drawing, for example after a failed load, is reported here.
    if( object_cs == null )
    {
        WelvirioGlobal.ErrorHandler( "Null drawing.", 2, null );
        return null;
    }

    WelvirioObject widget;
    // A root that is already a viewport named "$Widget" is returned as it is. Otherwise the root
    // is made a holder so the search for "$Widget" can start from it.
    if( object_cs.object_type == 13 && object_cs.name != null && object_cs.name.Equals( "$Widget", StringComparison.Ordinal ) )
        widget = object_cs;
    else
    {
        object_cs.has_resources = true;
        widget = WelvirioResUtil.obGetTypedResource( object_cs, "$Widget", 13, 0, true, true );
    }

    // The widget becomes a holder, so its own resource names are searched from it.
    if( widget != null )
        widget.has_resources = true;
    else
        WelvirioGlobal.ErrorHandler( "Can't find <$Widget> viewport.", 2, null );
    return widget;
}

public bool UpdateWelvirio()
{
    // Only viewports can be updated, and only once set up.
    if( object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in Update.", 2, null );
        return false;
    }

    if( !is_setup )
        return false;

    ((WelvirioViewport)this).vpUpdateDraw();
    return true;
}

public bool UpdateImmediately()
{
    if( object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in UpdateImmediately.", 2, null );
        return false;
    }

    // force_redraw is on during the update and cleared after it.
    WelvirioObject screen = ((WelvirioViewport)this).screen;
    ((WelvirioScreen)screen).force_redraw = true;

    if( !is_setup )
        return false;

    ((WelvirioViewport)this).vpUpdateDraw();
    ((WelvirioScreen)screen).force_redraw = false;
    return true;
}

public bool Reset()
{
    if( object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in Reset.", 2, null );
        return false;
    }

    // The widget link survives the reset, which may clear it, and the viewport is drawn again
    // afterwards.
    object widget = ((WelvirioViewport)this).Welvirio_widget;
    obSoftResetLong( false );
    ((WelvirioViewport)this).Welvirio_widget = widget;
    ((WelvirioViewport)this).vpInitialDraw();
    return true;
}

public bool Print( string file, double x, double y, double width, double height, bool portrait, bool stretch )
{
    // Printing is for viewports only. The call passes 2 as the first argument to vpPrint.
    if( object_type == 13 )
        return ((WelvirioViewport)this).vpPrint( 2, file, x, y, width, height, portrait, stretch );

    WelvirioGlobal.ErrorHandler( "Invalid viewport object in Print.", 2, null );
    return false;
}

public bool NativePrint( Graphics graphics )
{
    if( object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in NativePrint.", 2, null );
        return false;
    }
    // Draws a viewport to the given Graphics through vpDrawToGraphics.
    return WelvirioXScreen.vpDrawToGraphics( this, graphics, true, null, false );
}

public bool DrawToGraphics( Graphics graphics )
{
    return DrawToGraphics( graphics, (Rectangle)null, false );
}

[System.Diagnostics.DebuggerHidden]
internal bool DrawToGraphics( Graphics graphics, System.Drawing.Rectangle image_size, bool custom_size )
{
    // The caller's rectangle is copied into a pooled one, used, and returned to the pool.
    Rectangle rect = (Rectangle)WelvirioUtil.GetCacheObject( 1 );
    rect.CopyFrom( image_size );
    bool result = DrawToGraphics( graphics, rect, custom_size );
    WelvirioUtil.FreeCacheObject( rect, 1 );
    return result;
}

[System.Diagnostics.DebuggerHidden]
internal bool DrawToGraphics( Graphics graphics, Rectangle image_size, bool custom_size )
{
    // Needs a viewported object, that is obj_flags 2 or more.
    if( obj_flags >= 2 )
    {
        WelvirioXScreen.vpDrawToGraphics( this, graphics, true, image_size, custom_size );
        return true;
    }

    WelvirioGlobal.ErrorHandler( "Non-drawable object in DrawToGraphics.", 2, null );
    return false;
}

public Bitmap CreateImage( string res_name )
{
    // Renders a viewport to a new bitmap. Without custom size the whole screen is used.
    return CreateImageInternal( res_name, false, null, 0 );
}

public Bitmap CreateImageCustom( string res_name, System.Drawing.Rectangle image_area, int gap )
{
    // The area is copied into a pooled rectangle for the call and returned to the pool afterwards.
    Rectangle rect = (Rectangle)WelvirioUtil.GetCacheObject( 1 );
    rect.CopyFrom( image_area );
    Bitmap image = CreateImageInternal( res_name, true, rect, gap );
    WelvirioUtil.FreeCacheObject( rect, 1 );
    return image;
}

private Bitmap CreateImageInternal( string res_name, bool custom_size, Rectangle image_size, int gap )
{
    WelvirioObject vp;
    // A null name renders this object itself. A name looks up a viewport below it.
    if( res_name != null )
        vp = WelvirioResUtil.obGetTypedResource( this, res_name, 13, 0, true, false );
    else
        vp = this;

    if( vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }
    if( vp.object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object.", 2, null );
        return null;
    }
    // The viewport must have been drawn once, and a stale setup is refreshed before rendering.
    if( !vp.display_setup_done )
    {
        WelvirioGlobal.ErrorHandler( "Unset object.", 2, null );
        return null;
    }
    if( !vp.setup_valid )
        WelvirioMessage.msDISetup( vp );

    int x, y, width, height, border_width;
    WelvirioScreen screen = (WelvirioScreen)((WelvirioViewport)vp).screen;

    if( custom_size )
    {
        border_width = 0;
        // Without an area, the image covers the drawn object's box plus gap. For example, a box
        // from (10,20) to (109,69) with gap 5 gives x 5, y 15, width 110, height 60.
        if( image_size == null )
        {
            WelvirioCube box = ((WelvirioDrawable)((WelvirioViewport)vp).drawn_obj).bounds;
            x = (int)box.p1.x;
            y = (int)box.p1.y;
            width = (int)box.p2.x - x + 1;
            height = (int)box.p2.y - y + 1;
            x -= gap;
            y -= gap;
            width += 2 * gap;
            height += 2 * gap;
        }
        else
        {
            x = image_size.x;
            y = image_size.y;
            width = image_size.width;
            height = image_size.height;
        }
    }
    else
    {
        // Top-level windows include their border, so the image grows by twice its width and starts
        // at minus that width.
        if( screen.parent_widget == null && ( screen.parent_screen == null || screen.top_shell_type != 0 ) )
            border_width = WelvirioXDraw.vpGetBorderWidth( vp );
        else
            border_width = 0;

        width = screen.width + 2 * border_width;
        height = screen.height + 2 * border_width;
        x = -border_width;
        y = -border_width;
    }

    Rectangle bounds = (Rectangle)WelvirioUtil.GetCacheObject( 1 );
    bounds.SetBounds( x, y, width, height );

    // A null bitmap is reported, and null is returned.
    Bitmap image = WelvirioCS.CreateBitmap( width, height );
    if( image == null )
        WelvirioGlobal.ErrorHandler( "Can't generate image.", 2, null );
    else
    {
        Graphics graphics = Graphics.FromImage( image );
        vp.DrawToGraphics( graphics, bounds, custom_size );
        graphics.Dispose();
    }

    // The pooled rectangle is returned unless it is the caller's own.
    if( bounds != null && bounds != image_size )
        WelvirioUtil.FreeCacheObject( bounds, 1 );
    return image;
}

public static string CreateIndexedName( string template_name, int resource_index )
{
    return WelvirioUtil.CreateIndexedName( template_name, resource_index );
}

public static string ConcatResNames( string resource_name1, string resource_name2 )
{
    return WelvirioUtil.ConcatSeparatedNames( resource_name1, resource_name2, "/" );
}

public bool SetDResource( string resource_name, double value )
{
    // The number is wrapped in a pooled WelvirioDouble for the setter and returned to the pool.
    // Resource type 2 is double, 3 point, 1 string and 4 object.
    WelvirioDouble d_value = WelvirioUtil.NewDoubleValue( value );
    bool result = WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 2, d_value, false, false );
    WelvirioUtil.FreeCacheObject( d_value, 4 );
    return result;
}

public bool SetDResource( string resource_name, double value, bool if_changed )
{
    WelvirioDouble d_value = WelvirioUtil.NewDoubleValue( value );
    bool result = WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 2, d_value, if_changed, false );
    WelvirioUtil.FreeCacheObject( d_value, 4 );
    return result;
}

public bool SetDResource( string resource_name, WelvirioDouble value )
{
    // The caller keeps ownership of value. No pooled object is used.
    return WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 2, value, false, false );
}

public bool SetDResource( string resource_name, WelvirioDouble value, bool if_changed )
{
    return WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 2, value, if_changed, false );
}

public WelvirioDouble GetDResource( string resource_name )
{
    return GetDResourceObj( resource_name );
}

public WelvirioDouble GetDResourceObj( string resource_name )
{
    // Reads through the typed getter with resource type 2.
    return (WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen( this, resource_name, 2, true, false, false );
}

public bool SetGResource( string resource_name, double g_value1, double g_value2, double g_value3 )
{
    // The point is pooled for the call, as with the double setter.
    WelvirioPoint point = WelvirioUtil.NewPointValue( g_value1, g_value2, g_value3 );
    bool result = WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 3, point, false, false );
    WelvirioUtil.FreeCacheObject( point, 3 );
    return result;
}

public bool SetGResource( string resource_name, double g_value1, double g_value2, double g_value3, bool if_changed )
{
    WelvirioPoint point = WelvirioUtil.NewPointValue( g_value1, g_value2, g_value3 );
    bool result = WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 3, point, if_changed, false );
    WelvirioUtil.FreeCacheObject( point, 3 );
    return result;
}

public bool SetGResource( string resource_name, WelvirioPoint g_value )
{
    return WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 3, g_value, false, false );
}

public bool SetGResource( string resource_name, WelvirioPoint g_value, bool if_changed )
{
    return WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 3, g_value, if_changed, false );
}

public WelvirioPoint GetGResource( string resource_name )
{
    return (WelvirioPoint)WelvirioResUtil.obGetTypedResourceGen( this, resource_name, 3, true, false, false );
}

public bool SetSResource( string resource_name, string s_value )
{
    return WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 1, s_value, false, false );
}

public bool SetSResource( string resource_name, string s_value, bool if_changed )
{
    return WelvirioResUtil.obSetTypedResourceGen( this, resource_name, 1, s_value, if_changed, false );
}

public string GetSResource( string resource_name )
{
    return (string)WelvirioResUtil.obGetTypedResourceGen( this, resource_name, 1, true, false, false );
}

public bool SetSResourceFromD( string resource_name, string format, double d_value )
{
    // The value is formatted with WelvirioUtil.printf and then set as a string resource.
    return SetSResource( resource_name, WelvirioUtil.printf( format, d_value ) );
}

public bool SetSResourceFromD( string resource_name, string format, double d_value, bool if_changed )
{
    return SetSResource( resource_name, WelvirioUtil.printf( format, d_value ), if_changed );
}

public bool SetSResourceFromD( string resource_name, string format, WelvirioDouble d_value )
{
    return SetSResourceFromD( resource_name, format, d_value.dvalue );
}

public bool SetSResourceFromD( string resource_name, string format, WelvirioDouble d_value, bool if_changed )
{
    return SetSResourceFromD( resource_name, format, d_value.dvalue, if_changed );
}

public bool SetResourceFromObject( string resource_name, WelvirioObject o_value )
{
    return WelvirioResUtil.obSetResourceFromObjectGen( this, resource_name, o_value, false, false );
}

public bool SetResourceFromObject( string resource_name, WelvirioObject o_value, bool if_changed )
{
    return WelvirioResUtil.obSetResourceFromObjectGen( this, resource_name, o_value, if_changed, false );
}

public bool HasResourceObject( string resource_name )
{
    // Looks the object up with the error flag off, so a missing name just gives false.
    WelvirioObject resource = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( this, resource_name, 4, false, false, false );
    return resource != null;
}

public bool SetDTag( string tag_name, double value, bool if_changed )
{
    // Tags are found through tag objects in the subtree rather than by resource path.
    return WelvirioResUtil.obSetDTag( this, tag_name, value, if_changed );
}

public bool SetDTag( string tag_name, WelvirioDouble d_value, bool if_changed )
{
    return SetDTag( tag_name, d_value.dvalue, if_changed );
}

public WelvirioDouble GetDTag( string tag_name )
{
    return GetDTagObj( tag_name );
}

public WelvirioDouble GetDTagObj( string tag_name )
{
    return WelvirioResUtil.obGetDTag( this, tag_name );
}

public bool SetGTag( string tag_name, double g_value1, double g_value2, double g_value3, bool if_changed )
{
    WelvirioPoint point = WelvirioUtil.NewPointValue( g_value1, g_value2, g_value3 );
    bool result = WelvirioResUtil.obSetGTag( this, tag_name, point, if_changed );
    WelvirioUtil.FreeCacheObject( point, 3 );
    return result;
}

public bool SetGTag( string tag_name, WelvirioPoint g_value, bool if_changed )
{
    return WelvirioResUtil.obSetGTag( this, tag_name, g_value, if_changed );
}

public WelvirioPoint GetGTag( string tag_name )
{
    return WelvirioResUtil.obGetGTag( this, tag_name );
}

public bool SetSTag( string tag_name, string s_value, bool if_changed )
{
    return WelvirioResUtil.obSetSTag( this, tag_name, s_value, if_changed );
}

public string GetSTag( string tag_name )
{
    return WelvirioResUtil.obGetSTag( this, tag_name );
}

public bool SetSTagFromD( string tag_name, string format, double d_value, bool if_changed )
{
    return SetSTag( tag_name, WelvirioUtil.printf( format, d_value ), if_changed );
}

public bool SetSTagFromD( string tag_name, string format, WelvirioDouble d_value, bool if_changed )
{
    return SetSTagFromD( tag_name, format, d_value.dvalue, if_changed );
}

public bool HasTagSource( string tag_source )
{
    // Matches by tag source. HasTagName below matches by tag name with the other arguments the
    // same.
    return WelvirioResUtil.obGetTagObject( this, tag_source, true, false, true, 1 ) != null;
}

[Obsolete]
public bool HasTagObject( string tag_name )
{
    return HasTagSource( tag_name );
}

public bool HasTagName( string tag_name )
{
    return WelvirioResUtil.obGetTagObject( this, tag_name, false, false, true, 1 ) != null;
}

public WelvirioObject CreateTagList( bool unique_tag_sources )
{
    // Lists data tags (mask 1), with duplicates of the same source dropped when unique_tag_sources
    // is set.
    return WelvirioResUtil.obQueryTags( this, true, unique_tag_sources, 1, false, true );
}

public WelvirioObject CreateAlarmList()
{
    return WelvirioResUtil.obGetAlarmObject( this, null, false );
}

private static void AppExitEH( object sender, EventArgs e )
{
    // Removes the thread-exception handler when the application exits.
    System.Windows.Forms.Application.ThreadException -= new ThreadExceptionEventHandler( ThreadExceptionEH );
}

private static void ThreadExceptionEH( object sender, ThreadExceptionEventArgs arg )
{
    // If the error handler itself throws, the original exception is rethrown instead.
    try
    {
        WelvirioGlobal.ErrorHandler( "Unhandled Forms exception", 2, arg.Exception );
    }
    catch
    {
        throw arg.Exception;
    }

    // Exits with code 1 only when CatchGlobalErrors asked for it.
    if( WelvirioGlobal.exit_on_error )
        Environment.Exit( 1 );
}

private static void UnhandledExceptionEH( object sender, UnhandledExceptionEventArgs arg )
{
    try
    {
        WelvirioGlobal.ErrorHandler( "Unhandled exception", 2, (Exception)arg.ExceptionObject );
    }
    catch
    {
        throw (Exception)arg.ExceptionObject;
    }
    // An unhandled domain exception always ends the process with code 1 after being reported.
    Environment.Exit( 1 );
}

public static void CatchGlobalErrors( bool catch_all, bool exit )
{
    // Windows Forms accepts this mode change only before the first window is created, so this must
    // be called early.
    System.Windows.Forms.Application.SetUnhandledExceptionMode( System.Windows.Forms.UnhandledExceptionMode.Automatic );
    Init();
    WelvirioGlobal.exit_on_error = exit;
    System.Windows.Forms.Application.ApplicationExit += new EventHandler( AppExitEH );
    System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler( ThreadExceptionEH );
    // Exceptions on other threads are caught only when catch_all is set.
    if( catch_all )
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( UnhandledExceptionEH );
}

public static void Error( WelvirioErrorType error_type, string message, Exception e )
{
    // Only the five known error types are passed on. Anything else is reported as invalid.
    switch( error_type )
    {
    case WelvirioErrorType.INTERNAL_ERROR:
    case WelvirioErrorType.USER_ERROR:
    case WelvirioErrorType.WARNING:
    case WelvirioErrorType.INFO:
    case WelvirioErrorType.MESSAGE:
        WelvirioGlobal.ErrorHandler( message, (int)error_type, e );
        return;
    default:
        WelvirioGlobal.ErrorHandler( "Invalid error type for WelvirioObject.Error().", 2, null );
        return;
    }
}

public static void Init()
{
    // Default callbacks are created only where none is set, so callbacks installed earlier are
    // kept.
    if( WelvirioGlobal.select_cb == null )
        WelvirioGlobal.select_cb = new WelvirioMainSelectCallback();
    if( WelvirioGlobal.input_cb == null )
        WelvirioGlobal.input_cb = new WelvirioMainInputCallback();
    if( WelvirioGlobal.trace_cb == null )
        WelvirioGlobal.trace_cb = new WelvirioMainTraceCallback();
    if( WelvirioGlobal.hierarchy_cb == null )
        WelvirioGlobal.hierarchy_cb = new WelvirioMainHierarchyCallback();
    if( WelvirioGlobal.custom_draw_cb == null )
        WelvirioGlobal.custom_draw_cb = new WelvirioMainCustomDrawCallback();
    WelvirioGlobal.Init();
}

public static void Terminate()
{
    WelvirioGlobal.Terminate();
}

/// <summary>
/// Always true. There is nothing to flush.
/// </summary>
public static bool Sync()
{
    return true;
}

public void AddListener( WelvirioCallbackType type, object callback )
{
    // Listeners are stored on a viewport, so calling this on anything else throws on the cast.
    // Each kind except custom draw also records this viewport as its owner.
    WelvirioViewport vp = (WelvirioViewport)this;

    switch( type )
    {
    case WelvirioCallbackType.SELECT_CB:
        vp.select_callback_vp = this;
        vp.select_callback = (WelvirioSelectListener)callback;
        return;
    case WelvirioCallbackType.INPUT_CB:
        vp.input_callback_vp = this;
        vp.input_callback = (WelvirioInputListener)callback;
        return;
    case WelvirioCallbackType.TRACE_CB:
        vp.trace_callback_vp = this;
        vp.trace_callback = (WelvirioTraceListener)callback;
        return;
    case WelvirioCallbackType.TRACE2_CB:
        vp.trace2_callback_vp = this;
        vp.trace2_callback = (WelvirioTraceListener)callback;
        return;
    case WelvirioCallbackType.HIERARCHY_CB:
        vp.h_callback_vp = this;
        vp.h_callback = (WelvirioHierarchyListener)callback;
        return;
    case WelvirioCallbackType.CUSTOM_DRAW_CB:
        vp.custom_draw_callback = (WelvirioCustomDrawListener)callback;
        return;
    default:
        WelvirioGlobal.ErrorHandler( "Invalid callback type.", 2, null );
        return;
    }
}

public static bool Sleep( long millisec )
{
    // Blocks the calling thread and always returns true.
    Thread.Sleep( (int)millisec );
    return true;
}

public static void Bell()
{
    System.Media.SystemSounds.Beep.Play();
}

public static double Rand( double low, double high )
{
    // NextDouble is in [0, 1), so the result is in [low, high). For example, low 2 and high 5 give
    // values from 2 up to but not including 5.
    return low + global_random.NextDouble() * ( high - low );
}

public static string Printf( string format, double value )
{
    return WelvirioUtil.printf( format, value );
}

public static string Printf( string format, int value )
{
    return WelvirioUtil.printf( format, value );
}

public static string Printf( string format, string value )
{
    return WelvirioUtil.printf( format, (object)value );
}

public static void SetBrowserObject( WelvirioObject browser, WelvirioObject welvirio_object )
{
    // The first drawing area given also becomes the main one. A set-up browser has its menu
    // updated.
    WelvirioGlobal.drawing_area_vp = welvirio_object;
    if( WelvirioGlobal.main_drawing_area_vp == null )
        WelvirioGlobal.main_drawing_area_vp = welvirio_object;

    if( browser != null && browser.is_setup )
        WelvirioBrowserHandler.UpdateBrowserMenu( browser, browser );
}

public static bool SetEditMode( WelvirioObject viewport, string res_name, bool edit_mode )
{
    // Turning edit mode on needs a viewport, given directly or by name, which becomes the main
    // drawing area. Turning it off clears that.
    if( edit_mode )
    {
        WelvirioObject vp;
        if( res_name != null )
            vp = WelvirioResUtil.obGetTypedResource( viewport, res_name, 13, 0, true, false );
        else
            vp = viewport;

        if( vp == null )
        {
            WelvirioGlobal.ErrorHandler( "null object", 2, null );
            return false;
        }
        if( vp.object_type != 13 )
        {
            WelvirioGlobal.ErrorHandler( "Invalid drawing area viewport in SetEditMode.", 2, null );
            return false;
        }
        WelvirioGlobal.main_drawing_area_vp = vp;
    }
    else
        WelvirioGlobal.main_drawing_area_vp = null;

    WelvirioGlobal.api_edit_mode = edit_mode;
    return true;
}

public bool ResetSizeConstraint()
{
    if( object_type != 15 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid text object in ResetSizeConstraint.", 2, null );
        return false;
    }

    // Clears the text's size constraint by resetting its font-size data value's flags and sending
    // a change.
    WelvirioObject size_dv = ((WelvirioDataPoint)((WelvirioText)this).font_size_cn_obj).data_obj;
    size_dv.a007 = false;
    size_dv.a008 = true;
    WelvirioMessage.msChange( size_dv );
    return true;
}

public void ChangeObject( string res_name )
{
    WelvirioObject obj;
    // Without a name, the change starts at this object.
    if( res_name != null )
        obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( this, res_name, 4, true, false, false );
    else
        obj = this;

    if( obj == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return;
    }
    WelvirioMessage.msChange( obj );
}

public void InvalidateViewport( string res_name, int type, bool pass )
{
    WelvirioObject vp;
    if( res_name != null )
        vp = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( this, res_name, 4, true, false, false );
    else
        vp = this;

    if( vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return;
    }
    // pass sends the invalidation down the subtree as an update message. Without pass the target
    // must be a viewport.
    if( !pass && vp.object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object.", 2, null );
        return;
    }

    if( pass )
    {
        WelvirioMessage update_msg = WelvirioUtil.NewMessage( 40 );
        ((WelvirioUpdateViewportsMessage)update_msg).call_code = 0;
        ((WelvirioUpdateViewportsMessage)update_msg).load_code = type;
        vp.obSendMessage( update_msg );
        WelvirioUtil.FreeCacheObject( update_msg, 14 );
        return;
    }

    switch( type )
    {
    // 0 marks the whole viewport, 1 also marks the screen as resized, 2 forces hierarchy setup
    // again, and 3 resizes the screen. 4 is valid only with pass.
    case 0:
        ((WelvirioViewport)vp).vpMarkWholeVP( false );
        break;
    case 1:
        ((WelvirioViewport)vp).vpMarkWholeVP( true );
        ((WelvirioScreen)((WelvirioViewport)vp).screen).was_resized = true;
        break;
    case 2:
        vp.hi_valid = false;
        break;
    case 3:
        WelvirioXScreen.scResizeScreen( ((WelvirioViewport)vp).screen, vp );
        break;
    case 4:
        WelvirioGlobal.ErrorHandler( "This option may be used only with pass=TRUE.", 2, null );
        break;
    }
    // Every direct invalidation ends with a change, so the viewport is updated.
    WelvirioMessage.msChange( vp );
}

public bool SetZoom( string res_name, char type, double value )
{
    WelvirioObject vp;
    if( res_name != null )
        vp = WelvirioResUtil.obGetTypedResource( this, res_name, 13, 0, true, false );
    else
        vp = this;

    if( vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return false;
    }
    if( vp.object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in SetZoom.", 2, null );
        return false;
    }
    return WelvirioXScreen.vpSetZoom( vp, type, value, null );
}

public bool SetGISZoom( string res_name, WelvirioObject gis_object, string gis_name )
{
    return SetZoomMode( res_name, gis_object, gis_name, WelvirioZoomMode.GIS_ZOOM_MODE );
}

public bool SetZoomMode( string res_name, WelvirioObject zoom_object, string zoom_object_name, WelvirioZoomMode zoom_mode )
{
    int zoom_type;
    WelvirioObject vp;

    // Each zoom mode needs a zoom object of a set type: none, GIS (35) or chart (38).
    switch( zoom_mode )
    {
    case WelvirioZoomMode.ORIGINAL_ZOOM_MODE:
        zoom_type = 0;
        break;
    case WelvirioZoomMode.GIS_ZOOM_MODE:
        zoom_type = 35;
        break;
    case WelvirioZoomMode.CHART_ZOOM_MODE:
        zoom_type = 38;
        break;
    default:
        WelvirioGlobal.ErrorHandler( "Invalid zoom mode.", 2, null );
        return false;
    }

    if( res_name != null )
        vp = WelvirioResUtil.obGetTypedResource( this, res_name, 13, 0, true, false );
    else
        vp = this;

    if( vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return false;
    }

    if( vp.object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in SetZoomMode.", 2, null );
        return false;
    }

    if( zoom_type == 0 )
        zoom_object = null;
    else
    {
        // A name looks up the zoom object below zoom_object, or below this object when none was
        // given.
        if( zoom_mode != WelvirioZoomMode.ORIGINAL_ZOOM_MODE && zoom_object_name != null )
        {
            if( zoom_object == null )
                zoom_object = this;
            zoom_object = WelvirioResUtil.obGetTypedResource( zoom_object, zoom_object_name, zoom_type, 0, true, false );
        }

        // A zoom object of the wrong type is refused and zoom_obj is left unchanged.
        if( zoom_object != null && zoom_object.object_type != zoom_type )
        {
            WelvirioGlobal.ErrorHandler( "Invalid zoom object in SetZoomMode.", 2, null );
            return false;
        }
    }

    ((WelvirioViewport)vp).zoom_obj = zoom_object;
    return true;
}

public WelvirioDouble GISGetElevation( string res_name, string layer_name, double lon, double lat )
{
    WelvirioObject gis;
    // A null name uses this object, which must then be a GIS object itself.
    if( res_name != null )
        gis = WelvirioResUtil.obGetTypedResource( this, res_name, 35, 0, true, false );
    else
        gis = this;

    if( gis == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }
    if( gis.object_type != 35 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid gis object in GISGetElevation.", 2, null );
        return null;
    }
    return ((WelvirioGIS)gis).giGetElevation( layer_name, lon, lat );
}

public WelvirioObject GISCreateSelection( string res_name, string layers, double x, double y, GlmLabelSelectionMode select_labels )
{
    WelvirioObject gis;
    if( res_name != null )
        gis = WelvirioResUtil.obGetTypedResource( this, res_name, 35, 0, true, false );
    else
        gis = this;

    if( gis == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }
    if( gis.object_type != 35 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid gis object in GISCreateSelection.", 2, null );
        return null;
    }
    return ((WelvirioGIS)gis).giCreateSelection( layers, x, y, (int)select_labels );
}

public bool GISConvert( string res_name, WelvirioCoordType coord_type, bool coord_to_lat_lon, WelvirioPoint in_point, WelvirioPoint out_point )
{
    WelvirioObject gis;
    if( res_name != null )
        gis = WelvirioResUtil.obGetTypedResource( this, res_name, 35, 0, true, false );
    else
        gis = this;

    if( gis == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return false;
    }
    if( gis.object_type != 35 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid GIS object.", 2, null );
        return false;
    }

    switch( coord_type )
    {
    case WelvirioCoordType.SCREEN_COORD:
    case WelvirioCoordType.OBJECT_COORD:
        // Only screen and object coordinates can be converted.
        return ((WelvirioGIS)gis).giConvert( (int)coord_type, coord_to_lat_lon, in_point, out_point );
    }

    WelvirioGlobal.ErrorHandler( "Invalid coord type: must be SCREEN_COORD or OBJECT_COORD.", 2, null );
    return false;
}

public static void GlmConvert( WelvirioProjectionType projection, bool stretch, WelvirioCoordType coord_type, bool coord_to_lat_lon, WelvirioPoint center, WelvirioPoint extent, double min_x, double max_x, double min_y, double max_y, WelvirioPoint in_point, WelvirioPoint out_point )
{
    // Without an angle the conversion uses 0.
    GlmConvert( projection, stretch, coord_type, coord_to_lat_lon, center, extent, 0d, min_x, max_x, min_y, max_y, in_point, out_point );
}

public static void GlmConvert( WelvirioProjectionType projection, bool stretch, WelvirioCoordType coord_type, bool coord_to_lat_lon, WelvirioPoint center, WelvirioPoint extent, double angle, double min_x, double max_x, double min_y, double max_y, WelvirioPoint in_point, WelvirioPoint out_point )
{
    WelvirioPoint extent_copy = null;

    // Without stretching, screen conversion adjusts a copy of the extent to the output's aspect.
    // For example, min_x 0 and max_x 799 give a width of 800. The caller's extent is not changed.
    if( coord_type == WelvirioCoordType.SCREEN_COORD && !stretch )
    {
        extent_copy = WelvirioUtil.NewPointCopy( extent );
        extent = extent_copy;

        double width = Math.Abs( max_x - min_x + 1d );
        double height = Math.Abs( max_y - min_y + 1d );
        WelvirioGIS.giAdjustMapExtent( width, height, extent );
    }

    WelvirioGIS.XgiConvert( (int)projection, (int)coord_type, coord_to_lat_lon, center, extent, angle, min_x, max_x, min_y, max_y, in_point, out_point );

    if( extent_copy != null )
        WelvirioUtil.FreeCacheObject( extent_copy, 3 );
}

public int ExportStrings( string filename, WelvirioMediumType medium_type, char separator1, char separator2, System.Text.Encoding encoding )
{
    // Mode 0 exports strings. ExportTags uses mode 1 with the same call.
    return WelvirioUtil.obExportStrings( this, 0, filename, (int)medium_type, separator1, separator2, encoding );
}

public int ImportStrings( string filename, WelvirioMediumType medium_type, bool verbose, System.Text.Encoding encoding )
{
    return WelvirioUtil.obImportStrings( this, 0, filename, (int)medium_type, verbose, encoding );
}

public int ExportTags( string filename, WelvirioMediumType medium_type, char separator1, char separator2, System.Text.Encoding encoding )
{
    return WelvirioUtil.obExportStrings( this, 1, filename, (int)medium_type, separator1, separator2, encoding );
}

public int ImportTags( string filename, WelvirioMediumType medium_type, bool verbose, System.Text.Encoding encoding )
{
    return WelvirioUtil.obImportStrings( this, 1, filename, (int)medium_type, verbose, encoding );
}

public object SendMessage( string res_name, string message, object param1, object param2, object param3, object param4 )
{
    return WelvirioIHUtil.SendActionMessage( this, res_name, message, param1, param2, param3, param4 );
}

public static WelvirioObject CreateSelectionNames( WelvirioObject top_vp, WelvirioCube rectangle, WelvirioObject selected_vp )
{
    if( top_vp == null || selected_vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }

    // Selects under the rectangle and turns the selection into resource names relative to top_vp.
    WelvirioObject selection = WelvirioUtil.obCreateSelection( top_vp, rectangle, selected_vp );
    return WelvirioHUtil.CreateSelectionNames( top_vp, selection );
}

public static WelvirioObject CreateSelectionNames( System.Windows.Forms.MouseEventArgs mouse_event, int delta, WelvirioObject top_vp, WelvirioObject selected_vp )
{
    if( top_vp == null || selected_vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }
    return WelvirioHUtil.XCreateSelectionNames( mouse_event, delta, top_vp, selected_vp, null );
}

public static WelvirioObject CreateSelectionMessage( WelvirioObject top_vp, WelvirioCube rectangle, WelvirioObject selected_vp, WelvirioSelectionEventType selection_type, int button )
{
    if( top_vp == null || selected_vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }

    WelvirioObject message_obj;
    WelvirioObject selection = WelvirioUtil.obCreateSelection( top_vp, rectangle, selected_vp );
    if( selection != null )
    {
        // A pooled reference receives the message object. When it has an "Object" resource, the
        // full origin path is set on it.
        WelvirioObjectRef message_ref = (WelvirioObjectRef)WelvirioUtil.GetCacheObject( 7 );
        WelvirioXTooltip.obProcessSelection( selection, (int)selection_type, top_vp, button, message_ref );
        message_obj = (WelvirioObject)message_ref.ptr;
        if( message_obj != null )
        {
            WelvirioObject selected_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( message_obj, "Object", 4, false, false, false );
            if( selected_obj != null )
                WelvirioIHUtil.SetFullOrigin( message_obj, selected_obj, top_vp );
        }
    }
    else
        message_obj = null;

    return message_obj;
}

public WelvirioObject GetNamedPlot( string res_name, string plot_name )
{
    WelvirioObject chart;
    if( res_name != null )
        chart = WelvirioResUtil.obGetTypedResource( this, res_name, 38, 0, true, false );
    else
        chart = this;

    if( chart == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }

    if( chart.object_type != 38 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid chart object.", 2, null );
        return null;
    }
    // Plots are looked up by name (Find mode 2) in the chart area's plot array, so a missing name
    // gives whatever Find returns.
    return (WelvirioObject)((WelvirioContainer)((WelvirioChartArea)((WelvirioChart)chart).chart_area).plot_array).Find( plot_name, 0, 0, null, 2, 0 );
}

public WelvirioObject WelvirioAddPlot( string res_name, WelvirioObject plot )
{
    WelvirioObject chart;
    if( res_name != null )
        chart = WelvirioResUtil.obGetTypedResource( this, res_name, 38, 0, true, false );
    else
        chart = this;

    if( chart == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }

    if( chart.object_type != 38 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid chart object.", 2, null );
        return plot;
    }

    WelvirioObject chart_area = ((WelvirioChart)chart).chart_area;
    WelvirioObject num_plots = ((WelvirioDataPoint)((WelvirioChartArea)chart_area).num_plots).data_obj;
    // NumPlots driven by a transformation cannot be changed here.
    if( num_plots.a030b != null )
    {
        WelvirioGlobal.ErrorHandler( "Can't add: NumPlots is controlled by an attached transformation.", 2, null );
        return plot;
    }

    WelvirioObject plot_array = ((WelvirioChartArea)chart_area).plot_array;
    if( plot == null )
    {
        // A null plot creates a new one named after the current count. For example, with 2 plots
        // the new one is "Plot#2".
        plot = new WelvirioPlot();
        plot.name = "Plot#" + (int)((WelvirioDDataValue)num_plots).value;
    }
    else
    {
        if( plot.object_type != 39 )
        {
            WelvirioGlobal.ErrorHandler( "Can't add: invalid plot object.", 2, null );
            return plot;
        }
        // A plot already set up or already in this chart cannot be added again.
        if( plot.is_setup || ((WelvirioContainer)plot_array).Find( plot, 0, 0, null, 0, 0 ) != null )
        {
            WelvirioGlobal.ErrorHandler( "Can't add: plot already used in a graph.", 2, null );
            return plot;
        }
    }

    ((WelvirioContainer)plot_array).Add( plot, 0, 0, null, null );

    // A live chart sets up only the new plot and rebuilds its legend.
    if( chart.is_setup )
    {
        WelvirioHUtil.obPartialHISetup( plot, chart_area );
        if( ((WelvirioChart)chart).legend != null )
            WelvirioLegend.lgRedoLegend( ((WelvirioChart)chart).legend );
    }

    ((WelvirioDDataValue)num_plots).value++;
    WelvirioMessage.msChange( num_plots );
    return plot;
}

public bool WelvirioDeletePlot( string res_name, WelvirioObject plot )
{
    WelvirioObject chart;
    if( res_name != null )
        chart = WelvirioResUtil.obGetTypedResource( this, res_name, 38, 0, true, false );
    else
        chart = this;

    if( chart == null || plot == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return false;
    }

    if( chart.object_type != 38 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid chart object.", 2, null );
        return false;
    }

    WelvirioObject chart_area = ((WelvirioChart)chart).chart_area;
    WelvirioObject num_plots = ((WelvirioDataPoint)((WelvirioChartArea)chart_area).num_plots).data_obj;

    if( num_plots.a030b != null )
    {
        WelvirioGlobal.ErrorHandler( "Can't delete: NumPlots is controlled by an attached transformation.", 2, null );
        return false;
    }
    // With no plots there is nothing to delete.
    if( ((WelvirioDDataValue)num_plots).value == 0d )
    {
        WelvirioGlobal.ErrorHandler( "Can't delete: no plots.", 2, null );
        return false;
    }

    WelvirioObject plot_array = ((WelvirioChartArea)chart_area).plot_array;
    if( ((WelvirioContainer)plot_array).Find( plot, 0, 0, null, 0, 0 ) == null )
    {
        WelvirioGlobal.ErrorHandler( "Can't delete: plot doesn't belong to the graph.", 2, null );
        return false;
    }

    // The plot is reset before removal, and the legend is rebuilt while the plot is still in the
    // array.
    if( plot.is_setup )
        WelvirioHUtil.obPartialResetLong( plot, false );
    if( chart.is_setup && ((WelvirioChart)chart).legend != null )
        WelvirioLegend.lgRedoLegend( ((WelvirioChart)chart).legend );

    WelvirioUtil.cpDeleteObject( plot_array, plot );
    ((WelvirioDDataValue)num_plots).value--;
    WelvirioMessage.msChange( num_plots );
    // Remaining plots are renamed after removal and the count drops.
    WelvirioUtil.obRenameElements( plot_array );
    return true;
}

public bool ClearDataBuffer( string res_name )
{
    WelvirioObject obj;
    if( res_name != null )
        obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( this, res_name, 4, true, false, false );
    else
        obj = this;

    if( obj == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return false;
    }
    if( !obj.is_setup )
    {
        WelvirioGlobal.ErrorHandler( "Unset chart or plot: can't clear buffer.", 2, null );
        return false;
    }

    WelvirioObject chart_area;
    bool cleared = false;

    // A plot clears its own samples. A chart or chart area clears every plot's samples.
    switch( obj.object_type )
    {
    case 39:
        cleared = ((WelvirioPlot)obj).dgFreeSampleList( false );
        chart_area = ((WelvirioPlot)obj).chart_area;
        break;

    case 38:
    case 44:
        if( obj.object_type == 38 )
            chart_area = ((WelvirioChart)obj).chart_area;
        else
            chart_area = obj;

        WelvirioObject plot_array = ((WelvirioChartArea)chart_area).plot_array;
        if( plot_array == null )
            return false;

        int size = GetContainerSize( plot_array );
        SetContainerStart( plot_array );
        for( int i = 0; i < size; ++i )
        {
            WelvirioObject plot = GetContainerNext( plot_array );
            // The non-short-circuit |= makes every plot clear its samples, even after one has
            // already reported a change.
            cleared |= ((WelvirioPlot)plot).dgFreeSampleList( false );
        }
        break;

    default:
        WelvirioGlobal.ErrorHandler( "Invalid chart or plot.", 2, null );
        return false;
    }

    // Only a real clear marks the chart area as changed and drops its selected sample.
    if( cleared )
    {
        ((WelvirioChartArea)chart_area).drawing_change = true;
        ((WelvirioChartArea)chart_area).selected_sample = null;
        ((WelvirioChartArea)chart_area).draw_selected = false;
        WelvirioMessage.msChange( chart_area );
    }
    return cleared;
}

public WelvirioMinMax GetDataExtent( string res_name, bool time )
{
    WelvirioObject obj;
    WelvirioMinMax min_max = null;
    double min = 0d;
    double max = 0d;

    if( res_name != null )
        obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( this, res_name, 4, true, false, false );
    else
        obj = this;

    if( obj == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }

    switch( obj.object_type )
    {
    case 38:
        WelvirioObject plot_array = ((WelvirioChartArea)((WelvirioChart)obj).chart_area).plot_array;
        if( plot_array != null )
        {
            int size = GetContainerSize( plot_array );
            if( size != 0 )
            {
                // For example, plot ranges [0, 10] and [-5, 3] give [-5, 10]. Plots with no data
                // are skipped, and no data at all gives null.
                bool first = true;
                SetContainerStart( plot_array );
                for( int i = 0; i < size; ++i )
                {
                    WelvirioObject plot = GetContainerNext( plot_array );
                    // Each plot writes its range into the shared pan_info, so the values are read
                    // right after each call.
                    if( ((WelvirioPlot)plot).dgGetMinMax( WelvirioGlobal.pan_info, time ) )
                    {
                        if( first )
                        {
                            min = WelvirioGlobal.pan_info.samples_min;
                            max = WelvirioGlobal.pan_info.samples_max;
                            first = false;
                        }
                        else
                        {
                            min = WelvirioGlobal.pan_info.samples_min < min ? WelvirioGlobal.pan_info.samples_min : min;
                            max = WelvirioGlobal.pan_info.samples_max > max ? WelvirioGlobal.pan_info.samples_max : max;
                        }
                    }
                }
                if( !first )
                    min_max = new WelvirioMinMax( min, max );
            }
        }
        break;

    case 39:
        if( ((WelvirioPlot)obj).dgGetMinMax( WelvirioGlobal.pan_info, time ) )
            min_max = new WelvirioMinMax( WelvirioGlobal.pan_info.samples_min, WelvirioGlobal.pan_info.samples_max );
        break;

    default:
        WelvirioGlobal.ErrorHandler( "Invalid object for data extent query.", 2, null );
        break;
    }
    return min_max;
}

public bool WelvirioSetLabelFormatter( string res_name, WelvirioLabelFormatter formatter )
{
    WelvirioObject axis;
    if( res_name != null )
        axis = WelvirioResUtil.obGetTypedResource( this, res_name, 41, 0, true, false );
    else
        axis = this;

    if( axis == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return false;
    }
    if( axis.object_type != 41 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid axis object.", 2, null );
        return false;
    }

    ((WelvirioAxis)axis).label_func = formatter;
    return true;
}

public void SetFocus( string res_name )
{
    WelvirioObject obj;
    if( res_name != null )
        obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( this, res_name, 4, true, false, false );
    else
        obj = this;

    if( obj == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return;
    }
    if( !obj.is_setup )
    {
        WelvirioGlobal.ErrorHandler( "Can't set focus: object has not been set up.", 2, null );
        return;
    }

    WelvirioObject vp = null;
    // Focus goes to the viewport itself or to the viewport holding this object. Objects below
    // level 2 have none.
    if( obj.obj_flags >= 2 )
        vp = obj.object_type == 13 ? obj : ((WelvirioViewported)obj).viewport;

    if( vp == null )
    {
        WelvirioGlobal.ErrorHandler( "Can't set focus: object does not have a viewport.", 2, null );
        return;
    }
    WelvirioTextHandler.XSetFocus( vp, true );
}

public static WelvirioTooltipFormatter WelvirioSetTooltipFormatter( WelvirioTooltipFormatter formatter )
{
    // Replaces the global tooltip formatter and returns the previous one.
    WelvirioTooltipFormatter old_formatter = WelvirioXTooltip.TooltipFunc;
    WelvirioXTooltip.TooltipFunc = formatter;
    return old_formatter;
}

public Bitmap GetDBPixmap( string res_name )
{
    WelvirioObject vp;
    if( res_name != null )
        vp = WelvirioResUtil.obGetTypedResource( this, res_name, 13, 0, true, false );
    else
        vp = this;

    if( vp == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }
    if( vp.object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in GetDBPixmap.", 2, null );
        return null;
    }
    // Reads the screen's "Screen/Drawable" resource as a bitmap.
    return (Bitmap)WelvirioResUtil.obGetTypedResourceGen( vp, "Screen/Drawable", 4, true, false, false );
}

public static bool IsDemo()
{
    return false;
}

public static bool IsDemoInt()
{
    return true;
}

public static bool IsDemoExt()
{
    return true;
}

public static void ThrowExceptionOnError( bool user_error, bool internal_error )
{
    // Each flag controls throwing for one kind of error: user errors, and internal errors.
    WelvirioGlobal.throw_exception_on_error = user_error;
    WelvirioGlobal.throw_exception_on_system_error = internal_error;
}

public static bool SynchronizeImageLoading( bool synchronize )
{
    // Returns the previous setting, so the caller can restore it.
    bool old_value = WelvirioGlobal.sync_image_loading;
    WelvirioGlobal.sync_image_loading = synchronize;
    return old_value;
}

public void SetImageSize( int width, int height )
{
    if( object_type != 13 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid viewport object in SetImageSize.", 2, null );
        return;
    }

    WelvirioObject vp = this;
    WelvirioObject screen = ((WelvirioViewport)vp).screen;
    WelvirioObject point1_dv = ((WelvirioDataPoint)((WelvirioViewport)vp).boundary_point1).data_obj;
    WelvirioObject point2_dv = ((WelvirioDataPoint)((WelvirioViewport)vp).boundary_point2).data_obj;

    // Viewport or point transformations only report. The size is still applied.
    if( vp.a030b != null )
        WelvirioGlobal.ErrorHandler( "Unexpected viewport xform in SetImageSize().", 2, null );
    if( point1_dv.a030b != null || point2_dv.a030b != null )
        WelvirioGlobal.ErrorHandler( "Unexpected viewport points' xform in SetImageSize().", 2, null );

    WelvirioPoint point1 = ((WelvirioGDataValue)point1_dv).value;
    WelvirioPoint point2 = ((WelvirioGDataValue)point2_dv).value;

    // Points and hints are set only when they differ, so repeating a call sends no change.
    if( point1.x != 0d || point1.y != 0d || point2.x != 0d || point2.y != 0d ||
        ((WelvirioScreen)screen).width_hint != width || ((WelvirioScreen)screen).height_hint != height )
    {
        vp.SetGResource( "Point1", 0d, 0d, 0d );
        vp.SetGResource( "Point2", 0d, 0d, 0d );
        screen.SetDResource( "WidthHint", (double)width );
        screen.SetDResource( "HeightHint", (double)height );
        WelvirioMessage.msChange( screen );
    }
}

public static bool SaveImage( Bitmap image, string image_file )
{
    System.IO.BufferedStream stream;

    try
    {
        // Only FileNotFoundException is handled while opening. Other exceptions from opening reach
        // the caller.
        stream = new System.IO.BufferedStream( new System.IO.FileStream( image_file, System.IO.FileMode.Create ) );
    }
    catch( System.IO.FileNotFoundException )
    {
        WelvirioGlobal.ErrorHandler( "Can't open image file <" + image_file + ">.", 0, null );
        return false;
    }

    try
    {
        // The image is always written as JPEG, whatever the file name.
        image.Save( stream, System.Drawing.Imaging.ImageFormat.Jpeg );
        stream.Close();
    }
    catch( System.IO.IOException )
    {
        WelvirioGlobal.ErrorHandler( "Error writing image file <" + image_file + ">.", 0, null );
        return false;
    }
    catch( Exception )
    {
        WelvirioGlobal.ErrorHandler( "Error writing image file <" + image_file + ">.", 0, null );
        return false;
    }
    return true;
}

public static string GetStackTraceAsString()
{
    return Environment.StackTrace;
}

public static string GetStackTraceAsString( Exception e )
{
    return e.StackTrace;
}

public bool GetModifierState( WelvirioModifierKey modifier )
{
    // Only Control and Shift are tracked.
    switch( modifier )
    {
    case WelvirioModifierKey.CONTROL_MOD:
        return WelvirioGlobal.ControlMod;
    case WelvirioModifierKey.SHIFT_MOD:
        return WelvirioGlobal.ShiftMod;
    default:
        WelvirioGlobal.ErrorHandler( "Invalid modifier type", 2, null );
        return false;
    }
}

public static void SetFillPixelOffset( float value )
{
    WelvirioGlobal.SetFillPixelOffset( value );
}

private WelvirioObject GetContainer()
{
    // Maps each container-like object to the container holding its elements: itself for arrays and
    // lists, the drawn object for viewports, the holder for GIS, the point array for shapes.
    switch( object_type )
    {
    case 9:
    case 10:
        return this;
    case 13:
        return ((WelvirioViewport)this).drawn_obj;
    case 35:
        return ((WelvirioGIS)this).holder_obj;
    case 8:
        return ((WelvirioPolygon)this).pt_array;
    case 30:
        return ((WelvirioEdge)this).pt_array;
    case 31:
        return ((WelvirioSpline)this).pt_array;
    default:
        WelvirioGlobal.ErrorHandler( "Invalid container.", 2, null );
        return null;
    }
}

public int GetSize()
{
    WelvirioObject container = GetContainer();
    // Objects that are not containers report an error and have size 0.
    if( container == null )
        return 0;
    return GetContainerSize( container );
}

public object GetElement( int index )
{
    object element = null;
    WelvirioObject container = GetContainer();

    if( container != null )
    {
        // Only arrays and lists support lookup by index. Other containers show a message and
        // return null.
        if( container.object_type == 9 || container.object_type == 10 )
            element = ((WelvirioContainer)container).FindBy( index, 0, null );
        else
            Display( "HfuFmfnfou)*;!Joufsnfejbuf!BQJ!gvodujpobmjuz!jt!opu!bwbjmbcmf!jo!uif!Tuboebse!BQJ/", null, true );
    }
    return element;
}

[System.Diagnostics.DebuggerHidden]
internal int GetIndexInternal( object obj )
{
    WelvirioObject container = GetContainer();
    if( container == null )
        return -1;

    // For arrays and vectors the index is read from the cursor after a successful Find.
    if( container.object_type != 10 )
    {
        if( !container.ContainsObjectInternal( obj ) )
            return -1;

        switch( container.object_type )
        {
        case 9:
            return ((WelvirioDynArray)container).current_index;
        case 7:
            return ((WelvirioVector)container).curr_index;
        default:
            return -1;
        }
    }

    // Lists are walked from their start, comparing by reference. The list's cursor is left where
    // the walk stopped.
    int size = ((WelvirioList)container).size;
    ((WelvirioList)container).current_index = ((WelvirioList)container).start;
    for( int i = 0; i < size; ++i )
    {
        object element = ((WelvirioList)container).lsGetElemSetNext();
        if( element == obj )
            return i;
    }
    return -1;
}

[System.Diagnostics.DebuggerHidden]
internal bool ContainsObjectInternal( object obj )
{
    WelvirioObject container = GetContainer();
    if( container == null )
        return false;
    // Searches the mapped container with Find mode 0.
    return ((WelvirioContainer)container).Find( obj, 0, 0, null, 0, 0 ) != null;
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioDouble PositionToValueInternal( string res_name, double x, double y, bool outside_x, bool outside_y )
{
    WelvirioObject obj;
    if( res_name != null )
        obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen( this, res_name, 4, true, false, false );
    else
        obj = this;

    if( obj == null )
    {
        WelvirioGlobal.ErrorHandler( "null object", 2, null );
        return null;
    }

    WelvirioDouble value = null;
    WelvirioObject chart_area;

    // Conversion needs values from a finished drawing setup, so the object must have been drawn.
    if( !obj.display_setup_done )
    {
        WelvirioGlobal.ErrorHandler( "Can't convert position: object have not been drawn yet.", 2, null );
        return null;
    }

    switch( obj.object_type )
    {
    case 38:
        chart_area = ((WelvirioChart)obj).chart_area;
        // A chart checks the point against its data area as asked, then converts x with its x
        // axis.
        if( ( outside_x && ( x < ((WelvirioChartArea)chart_area).scr_xd_low || x > ((WelvirioChartArea)chart_area).scr_xd_high ) ) ||
            ( outside_y && ( y < ((WelvirioChartArea)chart_area).scr_yd_low || y > ((WelvirioChartArea)chart_area).scr_yd_high ) ) )
            break;
        value = ((WelvirioChart)obj).x_axis.PositionToValueInternal( null, x, y, false, false );
        break;

    case 39:
        chart_area = ((WelvirioPlot)obj).chart_area;
        if( ( outside_x && ( x < ((WelvirioChartArea)chart_area).scr_xd_low || x > ((WelvirioChartArea)chart_area).scr_xd_high ) ) ||
            ( outside_y && ( y < ((WelvirioChartArea)chart_area).scr_yd_low || y > ((WelvirioChartArea)chart_area).scr_yd_high ) ) )
            break;
        // For a plot, for example, y 150 with scr_yd_low 100 and y_pix_per_unit 2 gives 25. A zero
        // scale is refused.
        if( ((WelvirioPlot)obj).y_pix_per_unit == 0d )
        {
            WelvirioGlobal.ErrorHandler( "Invalid plot range.", 2, null );
            break;
        }
        value = WelvirioUtil.NewDoubleValue( ( y - ((WelvirioChartArea)chart_area).scr_yd_low ) / ((WelvirioPlot)obj).y_pix_per_unit );
        break;

    case 41:
        // Axis direction bit 8 marks a vertical axis, which converts y. Otherwise the axis
        // converts x.
        int direction = (int)((WelvirioDDataPoint)((WelvirioAxis)obj).direction).xf_value;
        bool vertical = ( direction & 8 ) != 0;
        WelvirioCube box = ((WelvirioDrawable)obj).bounds;
        double position;

        if( vertical )
        {
            if( ( outside_x && ( x < box.p1.x || x > box.p2.x ) ) ||
                ( outside_y && ( y < ((WelvirioAxis)obj).scr_start_d || y > ((WelvirioAxis)obj).scr_end_d ) ) )
                break;
            position = y;
        }
        else
        {
            if( ( outside_x && ( x < ((WelvirioAxis)obj).scr_start_d || x > ((WelvirioAxis)obj).scr_end_d ) ) ||
                ( outside_y && ( y < box.p1.y || y > box.p2.y ) ) )
                break;
            position = x;
        }

        // A zero scale is reported and gives null.
        if( ((WelvirioAxis)obj).pix_per_unit == 0d )
            WelvirioGlobal.ErrorHandler( "Invalid axis range.", 2, null );
        else
            value = ((WelvirioAxis)obj).axPositionToValue( position );
        break;

    default:
        WelvirioGlobal.ErrorHandler( "Can't convert position: invalid object type.", 2, null );
        break;
    }
    return value;
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject CreateChartSelectionInternal( WelvirioObject plot, double x, double y, double dx, double dy, bool screen_coord, bool include_invalid, bool x_priority, bool external )
{
    WelvirioObject selection = null;

    if( object_type != 38 )
        WelvirioGlobal.ErrorHandler( "Invalid CHART object.", 2, null );
    else if( plot != null && plot.object_type != 39 )
        WelvirioGlobal.ErrorHandler( "Invalid PLOT object.", 2, null );
    else
    {
        double sel_x = x;
        double sel_y = y;
        bool screen_mode = false;
        bool converted = true;

        // Screen positions are converted to chart values. x goes through the x axis, and y becomes
        // the fraction of the data area measured from the top.
        if( screen_coord )
        {
            converted = false;

            WelvirioChartArea chart_area = (WelvirioChartArea)((WelvirioChart)this).chart_area;
            WelvirioAxis x_axis = (WelvirioAxis)((WelvirioChart)this).x_axis;

            bool outside = ( dx >= 0d && ( x + dx < chart_area.scr_xd_low || x - dx > chart_area.scr_xd_high ) ) ||
                           ( dy >= 0d && ( y + dy < chart_area.scr_yd_low || y - dy > chart_area.scr_yd_high ) ) ||
                           x_axis.pix_per_unit == 0d || chart_area.scr_height_d == 0d;

            if( !outside )
            {
                WelvirioDouble x_value = ((WelvirioChart)this).x_axis.PositionToValueInternal( null, x, y, false, false );
                if( x_value != null )
                {
                    sel_x = x_value.dvalue;
                    WelvirioUtil.FreeCacheObject( x_value, 4 );

                    double y_range = chart_area.scr_yd_high - chart_area.scr_yd_low;
                    // For example, with scr_yd_low 100 and scr_yd_high 300, y 150 gives 1 - 0.25 =
                    // 0.75.
                    sel_y = 1d - ( y_range != 0d ? ( y - chart_area.scr_yd_low ) / (double)( chart_area.scr_yd_high - chart_area.scr_yd_low ) : 0d );

                    // A non-negative tolerance is turned from pixels into units. A negative one
                    // means no limit and is kept.
                    if( dx >= 0d )
                        dx /= x_axis.pix_per_unit;
                    if( dy >= 0d )
                        dy /= chart_area.scr_height_d;

                    screen_mode = true;
                    converted = true;
                }
            }
        }

        if( converted )
            selection = ((WelvirioChart)this).chCreateSelection( plot, sel_x, sel_y, dx, dy, include_invalid, screen_mode, x_priority );
    }

    // An external call returns a clone (type 2) so the caller does not hold internal objects.
    if( external )
        selection = selection == null ? null : selection.obCloneTop( 2, null );
    return selection;
}

[System.Diagnostics.DebuggerHidden]
internal bool WorldToScreenInternal( bool inside_vp, WelvirioPoint in_point, WelvirioPoint out_point )
{
    WelvirioObject obj;
    // inside_vp uses the viewport's drawn object, so the conversion is inside the viewport's
    // coordinates.
    if( inside_vp && object_type == 13 )
        obj = ((WelvirioViewport)this).drawn_obj;
    else
        obj = this;

    if( obj_flags < 3 )
    {
        WelvirioGlobal.ErrorHandler( "Can't perform coordinate conversion for non-drawable objects.", 2, null );
        return false;
    }
    if( !display_setup_done )
    {
        WelvirioGlobal.ErrorHandler( "Can't perform coordinate conversion: object has not been drawn yet.", 2, null );
        return false;
    }

    // The matrix maps object coordinates to screen. A result that is not a plain matrix (type 4)
    // is a GIS transform with its own point methods.
    WelvirioObject matrix = WelvirioUtil.CreateObjectDrawingMatrix( null, obj, null, 4, true );
    if( matrix == null )
        return false;

    if( matrix.object_type == 4 )
        matrix.TransformPointInternal( in_point, out_point );
    else
        ((WelvirioXform)matrix).xfTransformGISPoint( in_point, out_point );
    return true;
}

[System.Diagnostics.DebuggerHidden]
internal bool ScreenToWorldInternal( bool inside_vp, WelvirioPoint in_point, WelvirioPoint out_point )
{
    WelvirioObject obj;
    if( inside_vp && object_type == 13 )
        obj = ((WelvirioViewport)this).drawn_obj;
    else
        obj = this;

    if( obj_flags < 3 )
    {
        WelvirioGlobal.ErrorHandler( "Can't perform coordinate conversion for non-drawable objects.", 2, null );
        return false;
    }
    if( !display_setup_done )
    {
        WelvirioGlobal.ErrorHandler( "Can't perform coordinate conversion: object has not been drawn yet.", 2, null );
        return false;
    }

    // The same matrix is used in reverse. A plain matrix is inverted, and a GIS transform uses its
    // inverse method.
    WelvirioObject matrix = WelvirioUtil.CreateObjectDrawingMatrix( null, obj, null, 4, true );
    if( matrix == null )
        return false;

    if( matrix.object_type == 4 )
    {
        WelvirioObject inversed = matrix.CreateInversedMatrixInternal();
        inversed.TransformPointInternal( in_point, out_point );
    }
    else
        ((WelvirioXform)matrix).xfTransformGISPointInv( in_point, out_point );
    return true;
}

[System.Diagnostics.DebuggerHidden]
internal void TransformPointInternal( WelvirioPoint in_point, WelvirioPoint out_point )
{
    // Only matrices (object_type 4) can transform points. Anything else reports and leaves
    // out_point unchanged.
    if( object_type != 4 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid matrix object", 2, null );
        return;
    }
    ((WelvirioMatrix)this).mtTransformGPoint( in_point, out_point );
}

[System.Diagnostics.DebuggerHidden]
internal WelvirioObject CreateInversedMatrixInternal()
{
    // Returns a new inverse from mtCreateInversed, or null for a non-matrix.
    if( object_type != 4 )
    {
        WelvirioGlobal.ErrorHandler( "Invalid matrix object", 2, null );
        return null;
    }
    return ((WelvirioMatrix)this).mtCreateInversed();
}

}
} //namespace
