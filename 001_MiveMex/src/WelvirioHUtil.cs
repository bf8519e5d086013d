/*
 * Internal static helpers that walk and rebuild an object hierarchy. They resolve a single parent
 * even for objects that keep several, find typed ancestors and the enclosing viewport, and run
 * hierarchy (HI) and display (DI) setup and reset by sending messages to objects. Group add and
 * delete and data-source replacement are built on these: an object is reset with
 * obPartialResetLong or obResetFromParent, relinked, and set up again through obPartialSetup, HI
 * before DI. Parent collections are walked by resetting the list's or dynamic array's shared
 * cursor (current_index) and advancing it per element, so every walk changes that cursor.
 * Selection helpers turn a pick box into hit objects and then into resource path names.
 */
using System;

namespace MiveMex
{
    /// <summary>
    /// The WelvirioHUtil module contains internal routines for HI and DI processing in .NET.
    /// </summary>
    internal class WelvirioHUtil
    {
        /// <summary>
        /// Full setup with no parent given: hierarchy setup through msHISetup, then display setup
        /// through msDISetup, in the same HI-then-DI order that obPartialSetup keeps.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obSetup(WelvirioObject object_cs) { WelvirioMessage.msHISetup(object_cs); WelvirioMessage.msDISetup(object_cs); }

        /// <summary>
        /// Returns the object's one parent, resolving a multi-parent XFORM where its parents make
        /// the choice clear. The ancestor walks below all step through this method, so any null it
        /// returns, whether for the root or for an ambiguous case, ends those walks.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject obGetParent(WelvirioObject object_cs)
        {
            // Parent links are read only after hierarchy setup; an object not yet set up is
            // reported through ErrorHandler and yields null.
            if(!object_cs.is_setup) { WelvirioGlobal.ErrorHandler("GOobGetParent: setup the object first.");  return null;}
            if(object_cs.a018) // HAS_MULTI_PARENT  
            {
                WelvirioObject point_list = object_cs.parent;
                // A multi-parent object keeps its parents in a list (object_type == 10) or a dynamic
                // array; every walk below branches on that same test. No parents gives null,
                // exactly one gives that parent directly.
                if((point_list.object_type == 10 ? ((WelvirioList)point_list).size : ((WelvirioDynArray)point_list).size) == 0) { return null; }
                else if((point_list.object_type == 10 ? ((WelvirioList)point_list).size : ((WelvirioDynArray)point_list).size) == 1) { return (WelvirioObject)(point_list.object_type == 10 ? ((WelvirioList)point_list).start.next.data : ((WelvirioDynArray)point_list).array[0]); }

                /* Check if this object is XFORM used for scroll origin */
                else if(object_cs.object_type == 6) // XFORM
                {
                    // The cursor must be reset before the first read. A list restarts at start, so
                    // lsGetElemSetNext yields the first element. A dynamic array restarts at -1,
                    // so the pre-increment reads index 0. With two parents in an array, the index
                    // goes -1→0 for parent and 0→1 for scroll_parent.
                    if(point_list.object_type == 10) ((WelvirioList)point_list).current_index = ((WelvirioList)point_list).start; else ((WelvirioDynArray)point_list).current_index = -1;
                    WelvirioObject parent = (WelvirioObject)(point_list.object_type == 10 ? ((WelvirioList)point_list).lsGetElemSetNext() : ((WelvirioDynArray)point_list).array[((WelvirioDynArray)point_list).current_index += 1]);
                    WelvirioObject scroll_parent;

                    int parent_type = parent.object_type;
                    // A first parent of type 7 is accepted at once, without looking at any other
                    // parent.
                    if(parent_type == 7) return parent;
                    else if((point_list.object_type == 10 ? ((WelvirioList)point_list).size : ((WelvirioDynArray)point_list).size) == 2) // Check scroll parent 
                    {
                        // Reads the second element through the same cursor, so no other walk of
                        // point_list may happen between this read and the one that produced
                        // parent.
                        scroll_parent = (WelvirioObject)(point_list.object_type == 10 ? ((WelvirioList)point_list).lsGetElemSetNext() : ((WelvirioDynArray)point_list).array[((WelvirioDynArray)point_list).current_index += 1]);
                        int sp_type = scroll_parent.object_type;

                        // An XFORM with two parents is resolved by which one owns it: a screen
                        // whose screen_xform is this object, or the non-XFORM parent whose xform vector
                        // holds the other parent at this XFORM's role slot.
                        if(parent_type == 11 && object_cs == ((WelvirioScreen)parent).screen_xform) return parent;
                        else if(parent_type != 6 && sp_type == 6 && scroll_parent == ((WelvirioVector)((WelvirioXformed)parent).xform).array[(int)((WelvirioXform)object_cs).role]) { return parent; }
                        else if(parent.object_type == 6 && sp_type != 6 && parent == ((WelvirioVector)((WelvirioXformed)scroll_parent).xform).array[(int)((WelvirioXform)object_cs).role]) { return scroll_parent; }
                        else if(parent_type == 6 && sp_type == 6) // Check scrollbar X_FORM: X_FORM 38 has internal X_FORM 39. 
                        {
                            // When both parents are XFORMs, the one of type 39 is passed over and
                            // the other is returned; if neither is type 39, control falls through
                            // to the error.
                            if(((WelvirioXform)parent).type == 39) { return scroll_parent; }
                            else if(((WelvirioXform)scroll_parent).type == 39) { return parent; }
                        }
                    }
                }
                // Reached for an XFORM with three or more parents, for two parents that no test
                // above resolves, and for any non-XFORM object with two or more parents. In each
                // case the caller gets null, just as for an object with no parent.
                WelvirioGlobal.ErrorHandler("GOobGetParent: has more than one parent.");
                return null;
            }
            else return object_cs.parent;
        }

        /// <summary>
        /// Walks up from object_cs itself through obGetParent and returns the first object of the
        /// given type. top_parent is tested for the type before the walk stops there, so a matching
        /// top_parent is returned, while a match above it is never reached. A null top_parent lets
        /// the walk run to the root. Example: object→A→top, where only top has the type, returns
        /// top; if the type occurs only above top, the result is null.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject obGetTypedParent(WelvirioObject object_cs, WelvirioObject top_parent, int type)
        {
            for(; object_cs != null; object_cs = obGetParent(object_cs))
            {
                if(object_cs.object_type == type) return object_cs;
                else
                    if(object_cs == top_parent) return null;
            }
            return null;
        }

        /// <summary>
        /// Finds the viewport that displays object_cs, starting with object_cs itself. child is the
        /// object the search climbed from. Objects with obj_flags of 2 or more answer with their
        /// stored viewport. Multi-parent objects try every parent in turn, so no single-parent
        /// resolution is needed here, unlike in obGetParent.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject obGetParentVP(WelvirioObject object_cs, WelvirioObject child, bool check_world)
        {
            if(object_cs == null) return null;

            if(object_cs.object_type == 13)
            {
                // A viewport counts as the answer only when reached from a child other than a030b
                // or its two boundary points. A direct call with a null child also fails this
                // test, so the search continues from the viewport's own parents below.
                if(child != null && child != object_cs.a030b && child != ((WelvirioViewport)object_cs).boundary_point1 && child != ((WelvirioViewport)object_cs).boundary_point2) return object_cs;
            }
            else if(object_cs.obj_flags >= 2 /* IS_VPORTED */)
            {
                // These checks only report through ErrorHandler at PV_INFO level; neither one
                // changes which viewport is returned.
                if(check_world)
                {
                    if(object_cs.a008a) WelvirioGlobal.ErrorHandler("Can't use Pixel Offset inside GIS object.", MiveMex.WelvirioExceptionType.PV_INFO);
                    else if(object_cs.coord_flag != 0) WelvirioGlobal.ErrorHandler("Can't use Pixel Offset: parent uses screen coordinates.", MiveMex.WelvirioExceptionType.PV_INFO);
                }
                return ((WelvirioViewported)object_cs).viewport;
            }
            if(object_cs.a018) // HAS_MULTI_PARENT: check all parents
            {
                WelvirioObject point_list = object_cs.parent;
                WelvirioObject parent, vp;
                int i, n;

                // n is taken once, so the loop reads exactly n elements from the freshly reset
                // cursor.
                n = (point_list.object_type == 10 ? ((WelvirioList)point_list).size : ((WelvirioDynArray)point_list).size);
                if(n == 0) return null;
                if(point_list.object_type == 10) ((WelvirioList)point_list).current_index = ((WelvirioList)point_list).start; else ((WelvirioDynArray)point_list).current_index = -1;
                for(i = 0; i < n; i++)
                {
                    parent = (WelvirioObject)(point_list.object_type == 10 ? ((WelvirioList)point_list).lsGetElemSetNext() : ((WelvirioDynArray)point_list).array[((WelvirioDynArray)point_list).current_index += 1]);
                    // Passing object_cs as the child lets a viewport parent apply its exclusion
                    // test to this object. The first parent that yields a viewport wins.
                    vp = obGetParentVP(parent, object_cs, check_world);
                    if(vp != null) return vp;
                }
                return null;
            }
            else
                return obGetParentVP(object_cs.parent, object_cs, check_world);
        }

        /// <summary>
        /// True when grand is object_cs or any ancestor reached through obGetParent. The method
        /// recurses once per level, so its depth equals the hierarchy depth. Null for either
        /// argument gives false.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static bool obIsChildOf(WelvirioObject object_cs, WelvirioObject grand, bool ignore_pan_sliders)
        {
            if(grand == null || object_cs == null) return false;
            if(object_cs == grand) return true;

            WelvirioObject parent = obGetParent(object_cs);
            if(parent == grand) return true;
            if(parent == null) return false;
            // With ignore_pan_sliders set, a viewport's pan_x_obj or pan_y_obj sitting directly
            // under its drawn_obj is treated as outside the viewport. Example:
            // slider→drawn_obj→viewport gives true without the flag and false with it. The check
            // is made only after parent == grand has failed.
            if(ignore_pan_sliders && grand.object_type == 13 /* Viewport*/ && parent == ((WelvirioViewport)grand).drawn_obj)
            {
                if(object_cs == ((WelvirioViewport)grand).pan_x_obj || object_cs == ((WelvirioViewport)grand).pan_y_obj) return false;
            }
            return obIsChildOf(parent, grand, ignore_pan_sliders);
        }

        /// <summary>
        /// Adds the object to the container, then brings it up to the group's own setup level. HI
        /// setup runs only if the group is hierarchy-set-up, and DI setup only if the group is also
        /// display-set-up. A member added to a group that is not yet set up therefore stays
        /// unset-up until the group is set up.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obAddToGroup(WelvirioObject object_cs, WelvirioObject group)
        {
            ((WelvirioContainer)group).Add(object_cs, 0, 0, null, null);
            if(group.is_setup) /* IS_HIERARCH_SETUP */
            {
                obPartialHISetup(object_cs, group);
                if(group.display_setup_done) /* IS_DISPLAY_SETUP  */
                    obPartialDISetup(object_cs, group);
            }
        }

        /// <summary>
        /// Membership is checked first; an object missing from the group is reported and the group
        /// is left untouched. The reset runs before Delete, while the object is still in the group.
        /// Unload is false here, so no unload list is produced.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obDeleteFromGroup(WelvirioObject object_cs, WelvirioObject group)
        {
            if(((WelvirioContainer)group).Find(object_cs, 0, 0, null, 0, 0) == null)
            {
                WelvirioGlobal.ErrorHandler("Object is not in the group, can't delete"); return;
            }

            if(group.is_setup) /* IS_HIERARCH_SETUP */
                obPartialResetLong(object_cs, false);

            ((WelvirioContainer)group).Delete(3, 0, null, false, null, null);
        }

        /// <summary>
        /// Rebuilds one object's setup. A null parent defaults to obGetParent, which is called
        /// before the reset, while the object is still set up, as obGetParent requires is_setup.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obReSetup(WelvirioObject object_cs, WelvirioObject parent, bool unload)
        {
            WelvirioObject unload_list;

            if(parent == null) parent = obGetParent(object_cs);
            unload_list = obPartialResetLong(object_cs, unload);
            obPartialSetup(object_cs, parent);
            // The unload list from the reset is released only after the new setup has run, and
            // only when unload was requested.
            if(unload && unload_list != null) WelvirioReference.rfUnloadList(unload_list);
        }

        /// <summary>
        /// HI setup under the given parent, then DI setup. With a null parent, each step falls back
        /// to its message-level setup.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obPartialSetup(WelvirioObject object_cs, WelvirioObject parent)
        {
            obPartialHISetup(object_cs, parent);
            obPartialDISetup(object_cs, parent);
        }

        /// <summary>
        /// Sends HI_SETUP carrying the parent and the visual context taken from the parent. For a
        /// dyn-arrayed parent and child, it then sends HI_DRAWLIST with the parent's display list.
        /// Finally it tells vpUpdateOrder about the new child. A null parent delegates wholly to
        /// msHISetup.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obPartialHISetup(WelvirioObject object_cs, WelvirioObject parent)
        {
            WelvirioObject display_list;
            WelvirioMessage setup_message;

            if(parent == null) { WelvirioMessage.msHISetup(object_cs); return; }

            // For an object already set up, every type but a pixmap returns here. A pixmap goes on
            // only when parent is not yet among its parents, so a pixmap added again to a parent
            // it already has is left as it is, while a new parent gets a further setup.
            if(object_cs.is_setup /* IS_HIERARCH_SETUP */)
            {
                byte type = object_cs.object_type;
                if(type != 2) return; // PIXMAP
                if(object_cs.a018) // HAS_MULTI_PARENT
                {
                    if(object_cs.parent != null && ((WelvirioContainer)object_cs.parent).Find(parent, 0, 0, null, 0, 0) != null) return;
                }
                else { if(object_cs.parent == parent) return; }
            }

            // Messages come from NewMessage and are handed back with FreeCacheObject right after
            // the send, with the reference nulled. The same pattern repeats for every message in
            // this class, so a message is not held past its send.
            setup_message = WelvirioUtil.NewMessage(5 /* HI_SETUP */);
            ((WelvirioSetupMessage)setup_message).parent = parent;
            // Read as levels of obj_flags: above 0 the parent carries xform, 2 or more means it has a
            // viewport, 3 or more means it is dyn-arrayed.
            if(parent.obj_flags > 0)  // IS_XFORMED
            {
                ((WelvirioHISetupMessage)setup_message).hi_visual = ((WelvirioXformed)parent).xform;
                // For a viewport parent, pi_visual is the parent itself; otherwise it is the
                // parent's stored viewport. force_setup is set only for a dyn-arrayed,
                // non-viewport parent whose coord_flag is 7.
                if(parent.obj_flags >= 2) // IS_VPORTED
                    ((WelvirioHISetupMessage)setup_message).pi_visual = parent.object_type == 13 ? parent : ((WelvirioViewported)parent).viewport; // 13 = viewport
                if(parent.obj_flags >= 3 /* IS_DYNARRAYED */ && parent.coord_flag == 7 /* VIRTUAL_WORLD */ && parent.object_type != 13)
                    ((WelvirioHISetupMessage)setup_message).force_setup = true;
            }
            object_cs.obSendMessage(setup_message);

            WelvirioUtil.FreeCacheObject(setup_message, 14);
            setup_message = null;

            // HI_DRAWLIST is sent only when both sides are dyn-arrayed and the parent actually has
            // a display list.
            if(parent.obj_flags >= 3 && object_cs.obj_flags >= 3) /* IS_DYNARRAYED */
            {
                if(parent.object_type == 9) display_list = parent == null ? (WelvirioObject)null : ((WelvirioDynArray)parent).daGetDrawList(); // DYNARRAY
                else display_list = ((WelvirioDrawable)parent).display_list;

                if(display_list != null)
                {
                    setup_message = WelvirioUtil.NewMessage(16 /* HI_DRAWLIST */);
                    ((WelvirioDrawListMessage)setup_message).viewport = display_list;
                    object_cs.obSendMessage(setup_message);
                    WelvirioUtil.FreeCacheObject(setup_message, 14);
                    setup_message = null;
                }
            }
            // The order update runs after both setup messages have been sent.
            if(parent != null)
                WelvirioViewport.vpUpdateOrder(parent, object_cs, true);
        }

        /// <summary>
        /// Display setup of one object under a parent. It does nothing when display setup is done
        /// and still valid. With a null parent it uses msDISetup and then msChange, skipping
        /// msChange for a pixmap. Otherwise it sends DI_SETUP, with display_update true only when
        /// the redraw optimization applies, and ends with msChange on the object.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obPartialDISetup(WelvirioObject object_cs, WelvirioObject parent)
        {
            WelvirioObject display_list;
            WelvirioMessage setup_message;
            bool redisplay = false;
            bool old_redisplay_flag = false;

            if(object_cs.display_setup_done && object_cs.setup_valid)
                return;

            if(parent == null) /* Not specified, use any */
            {
                WelvirioMessage.msDISetup(object_cs);
                if(object_cs.object_type != 2) WelvirioMessage.msChange(object_cs);
                return;
            }

            /* Check if can go with DYNARRAY_= redraw optimization.  For this:
             * it's parent must be DYNARRAY_= meaning that it has own display
             * list; object we are installing must have a display list;
             * object we are installing must have the same display list as it's
             * parent, otherwise it's a child of another object which is in our
             * display list, in which case observing this geometry will
             * redisplay it anyway. 
             */
            if(parent.obj_flags >= 3 /* IS_DYNARRAYED */)
            {
                if(object_cs.obj_flags >= 3)
                {
                    if(parent.object_type == 9) display_list = parent == null ? (WelvirioObject)null : ((WelvirioDynArray)parent).daGetDrawList(); // DYNARRAY
                    else display_list = ((WelvirioDrawable)parent).display_list;
                    /* Check if we have a display list */
                    if(display_list != null) redisplay = true;
                }
                // The parent's geom_changed is forced to true only while the DI_SETUP message is sent and
                // is restored afterwards, so the parent's own flag is left as it was.
                old_redisplay_flag = parent.geom_changed;
                parent.geom_changed = true;
            }

            setup_message = WelvirioUtil.NewMessage(6 /* DI_SETUP */);
            ((WelvirioSetupMessage)setup_message).parent = parent;
            ((WelvirioDISetupMessage)setup_message).display_update = redisplay;
            object_cs.obSendMessage(setup_message);

            WelvirioUtil.FreeCacheObject(setup_message, 14);
            setup_message = null;

            // Restored under the same condition as the save, so old_redisplay_flag is read only
            // when it was actually taken from the parent.
            if(parent.obj_flags >= 3 /* IS_DYNARRAYED */)
                parent.geom_changed = old_redisplay_flag;
            // The change notice follows the restore, so it sees the parent's original
            // geom_changed.
            WelvirioMessage.msChange(object_cs);
        }

        /// <summary>
        /// Announces a change, then soft-resets the object and returns whatever obSoftResetLong
        /// yields. obReSetup hands that result to rfUnloadList when unload is true, and
        /// obDeleteFromGroup ignores it.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject obPartialResetLong(WelvirioObject object_cs, bool unload)
        {
            // Dyn-arrayed objects set geom_changed before the change notice so the notice sees it set.
            if(object_cs.obj_flags >= 3 /* IS_DYNARRAYED */)
                object_cs.geom_changed = true;
            // The change notice is sent before the reset, while the object is still set up.
            WelvirioMessage.msChange(object_cs);
            return object_cs.obSoftResetLong(unload);
        }

        /// <summary>
        /// Sends HI_RESET with do_lazy_reset and the parent being detached from. ReplaceOneDV uses
        /// it to detach the old data object from one data point only.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void obResetFromParent(WelvirioObject object_cs, WelvirioObject parent)
        {
            WelvirioMessage reset_msg;

            // Once is_setup is clear, the reset has already been done and nothing more is needed.
            if(!object_cs.is_setup) return; /* Setup already cleared up */
            if(object_cs.obj_flags >= 3 /* IS_DYNARRAYED */)
                object_cs.geom_changed = true;
            WelvirioMessage.msChange(object_cs);
            reset_msg = WelvirioUtil.NewMessage(7 /* HI_RESET */);
            ((WelvirioResetMessage)reset_msg).do_lazy_reset = true;
            ((WelvirioSetupMessage)reset_msg).parent = parent;
            object_cs.obSendMessage(reset_msg);
            WelvirioUtil.FreeCacheObject(reset_msg, 14);
            reset_msg = null;
        }

        /// <summary>
        /// Points every data point that uses from_dv at to_dv instead; the data points are
        /// from_dv's parents. Passing the same object for both does nothing.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void ReplaceDV(WelvirioObject from_dv, WelvirioObject to_dv, bool disable_resource_path)
        {
            if(from_dv == to_dv) return;

            WelvirioObject attr_dp;
            WelvirioObject p_list, clone = null;
            int a_n, i;

            /* Functions called from ReplaceOneDV may reset and re-destroy old
               *_dv, the data source for the data point we are traversing,
               so we need to make a clone of all data links to traverse.
            */
            p_list = from_dv.parent;
            if(from_dv.a018) // HAS_MULTI_PARENT
            {
                // The clone is walked through its own cursor, and a_n is fixed from the clone.
                // Resets made inside ReplaceOneDV that change from_dv.parent therefore do not
                // disturb this loop.
                clone = p_list == null ? (WelvirioObject)null : p_list.obCloneTop(4, null);
                a_n = (clone.object_type == 10 ? ((WelvirioList)clone).size : ((WelvirioDynArray)clone).size);
                if(clone.object_type == 10) ((WelvirioList)clone).current_index = ((WelvirioList)clone).start; else ((WelvirioDynArray)clone).current_index = -1;
                for(i = 0; i < a_n; i++)
                {
                    attr_dp = (WelvirioObject)(clone.object_type == 10 ? ((WelvirioList)clone).lsGetElemSetNext() : ((WelvirioDynArray)clone).array[((WelvirioDynArray)clone).current_index += 1]);
                    // Each data point is handled independently. One already on to_dv is skipped
                    // inside ReplaceOneDV.
                    ReplaceOneDV(attr_dp, from_dv, to_dv, disable_resource_path);
                }
            }
            else ReplaceOneDV(p_list, from_dv, to_dv, disable_resource_path);
        }

        /// <summary>
        /// The reset comes before data_obj is swapped, so HI_RESET names attr_dp as the parent
        /// while from_dv is still attached to it. to_dv is then set up under the same data point,
        /// HI and DI. Setting has_resources marks the data point as hard-named, which
        /// cpCreateHIPathName then uses as a path segment.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static void ReplaceOneDV(WelvirioObject attr_dp, WelvirioObject from_dv, WelvirioObject to_dv, bool disable_resource_path)
        {
            if(((WelvirioDataPoint)attr_dp).data_obj != to_dv)
            {
                obResetFromParent(from_dv, attr_dp);
                ((WelvirioDataPoint)attr_dp).data_obj = to_dv;
                if(disable_resource_path)
                    attr_dp.has_resources = true;
                obPartialSetup(to_dv, attr_dp);
                if(attr_dp.dynamic_flag == 5) attr_dp.dynamic_flag = 6;
            }
        }

        /// <summary>
        /// Builds a slash-separated name from a parent chain. The first element must have a usable
        /// name, meaning non-null and not a string constant, and gives the starting name. Middle
        /// elements 1 to n-2 with has_resources contribute their names through
        /// ConcatSeparatedNames, with the element's name as the first argument and the path so far
        /// as the second. Elements that are not hard-named are skipped, and the last element is
        /// never read. Fewer than two elements gives null.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static string cpCreateHIPathName(WelvirioObject hi_array)
        {
            if(hi_array == null) return null;
            WelvirioObject object_cs;
            int i;
            int n;
            string class_name;

            n = hi_array.object_type == 10 ? ((WelvirioList)hi_array).size : ((WelvirioDynArray)hi_array).size;
            if(n < 2) return null;
            if(hi_array.object_type == 10) ((WelvirioList)hi_array).current_index = ((WelvirioList)hi_array).start; else ((WelvirioDynArray)hi_array).current_index = -1;
            object_cs = (WelvirioObject)(hi_array.object_type == 10 ? ((WelvirioList)hi_array).lsGetElemSetNext() : ((WelvirioDynArray)hi_array).array[((WelvirioDynArray)hi_array).current_index += 1]);
            if(object_cs.name == null || object_cs.not_resource) return null;
            class_name = object_cs.name;
            for(i = 1; i < n - 1; i++)
            {
                object_cs = (WelvirioObject)(hi_array.object_type == 10 ? ((WelvirioList)hi_array).lsGetElemSetNext() : ((WelvirioDynArray)hi_array).array[((WelvirioDynArray)hi_array).current_index += 1]);
                if(object_cs.has_resources) /* IS_HARD_NAMED */
                {
                    // A hard-named element without a usable name makes the whole path null rather
                    // than leaving a gap.
                    if(object_cs.name != null && !object_cs.not_resource/* IS_STRING_CONST */) class_name = WelvirioUtil.ConcatSeparatedNames(object_cs.name, class_name, "/");
                    else return null;
                }
            }
            return class_name;
        }

        /// <summary>
        /// Picks with a square box centered on (x, y), with sides of 2*delta and a 0.5 offset.
        /// Example: x=10, y=20, delta=3 gives p1 (7.5, 17.5) and p2 (13.5, 23.5). The cube is
        /// borrowed from the cache and handed back after the pick.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject XCreateSelection(int x, int y, int delta, WelvirioObject top_viewport, WelvirioObject viewport)
        {
            WelvirioObject pick;
            WelvirioCube c = (WelvirioCube)WelvirioUtil.GetCacheObject(2); // CUBE 
            c.p1.x = x - delta + 0.5; c.p1.y = y - delta + 0.5;
            c.p2.x = x + delta + 0.5; c.p2.y = y + delta + 0.5;

            pick = WelvirioUtil.obCreateSelection(top_viewport, c, viewport);
            if(c != null) { WelvirioUtil.FreeCacheObject(c, 2); c = null; }
            return pick;
        }

        /// <summary>
        /// Picks at the mouse position and returns the path names. When pick_ref is given, the raw
        /// pick array is stored in it, so the caller gets both the names and the hit objects.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject XCreateSelectionNames(System.Windows.Forms.MouseEventArgs event_cs, int delta, WelvirioObject top_viewport, WelvirioObject viewport, WelvirioObjectRef pick_ref)
        {
            WelvirioObject pick = XCreateSelection(event_cs.X, event_cs.Y, delta, top_viewport, viewport);
            WelvirioObject names = CreateSelectionNames(top_viewport, pick);
            if(pick_ref != null) pick_ref.ptr = pick;
            return names;
        }

        /// <summary>
        /// For each hit object, climbs to the nearest named ancestor, builds its parent chain up to
        /// top_obj, and adds the chain's path name. Chains of length 1 are dropped. Hits that share
        /// a named ancestor each add the same path, so duplicates can occur. A null obj_array gives
        /// null.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static WelvirioObject CreateSelectionNames(WelvirioObject top_obj, WelvirioObject obj_array)
        {
            WelvirioObject object_cs;
            WelvirioObject parent, pick_array;
            WelvirioObject selected = null;
            int i, n;
            string hi_name;

            if(obj_array == null) return null;

            /* - hi_name is string
               - selected is a string array */

            n = (obj_array.object_type == 10 ? ((WelvirioList)obj_array).size : ((WelvirioDynArray)obj_array).size);

            if(obj_array.object_type == 10) ((WelvirioList)obj_array).current_index = ((WelvirioList)obj_array).start; else ((WelvirioDynArray)obj_array).current_index = -1;
            for(i = 0; i < n; i++)
            {
                object_cs = (WelvirioObject)(obj_array.object_type == 10 ? ((WelvirioList)obj_array).lsGetElemSetNext() : ((WelvirioDynArray)obj_array).array[((WelvirioDynArray)obj_array).current_index += 1]);

                // The climb stops at a usable name, at a null parent, or when the next parent
                // would be top_obj. Example: an unnamed shape in an unnamed group directly under
                // top_obj stops at the group, fails the test below and adds nothing.
                for(; object_cs != null && (object_cs.name == null || object_cs.not_resource/* IS_STRING_CONST */)
                    && (parent = obGetParent(object_cs)) != top_obj; object_cs = parent) { }

                if(object_cs != null && object_cs.name != null && !object_cs.not_resource /* IS_STRING_CONST */)
                {
                    pick_array = object_cs.obCreateParentSelection(top_obj);
                    if(pick_array != null)
                        if((pick_array.object_type == 10 ? ((WelvirioList)pick_array).size : ((WelvirioDynArray)pick_array).size) == 1) { pick_array = null; }
                    if(pick_array != null)
                    {
                        hi_name = cpCreateHIPathName(pick_array);
                        if(hi_name != null)
                        {
                            // The array is created on the first name only, so a selection without
                            // any names returns null rather than an empty array.
                            if(selected == null) selected = new WelvirioDynArray(MiveMex.WelvirioContainerType.STRING, n, 0);
                            ((WelvirioContainer)selected).Add(hi_name, 0, 0, null, null);
                        }
                    }
                }
            }
            // A null entry is appended after the last name, marking the end of the array.
            if(selected != null) ((WelvirioContainer)selected).Add(null, 0, 0, null, null);
            return selected;
        }

        /// <summary>
        /// Single-object form of the same path logic: parent chain up to top_obj, a chain of length
        /// 1 dropped, then cpCreateHIPathName.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static string obCreateHIPathName(WelvirioObject object_cs, WelvirioObject top_obj)
        {
            WelvirioObject pick_array = object_cs.obCreateParentSelection(top_obj);
            if(pick_array != null)
                if((pick_array.object_type == 10 ? ((WelvirioList)pick_array).size : ((WelvirioDynArray)pick_array).size) == 1) { pick_array = null; }

            if(pick_array == null) return null;
            return cpCreateHIPathName(pick_array);
        }

        /// <summary>
        /// Returns the origin string when it names a known action, and null otherwise. Matching is
        /// ordinal and case-sensitive, so "down" gives null. The eight direction names are accepted
        /// only when slider is true, so "Down" with slider false gives null.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal static string GetOriginAction(string origin, bool slider)
        {
            if(origin == null) return null;

            string action = null;
            if(slider)
            {
                if(origin.Equals("Down", StringComparison.Ordinal)) action = "Down";
                else if(origin.Equals("Up", StringComparison.Ordinal)) action = "Up";
                else if(origin.Equals("Right", StringComparison.Ordinal)) action = "Right";
                else if(origin.Equals("Left", StringComparison.Ordinal)) action = "Left";
                else if(origin.Equals("UpLeft", StringComparison.Ordinal)) action = "UpLeft";
                else if(origin.Equals("UpRight", StringComparison.Ordinal)) action = "UpRight";
                else if(origin.Equals("DownLeft", StringComparison.Ordinal)) action = "DownLeft";
                else if(origin.Equals("DownRight", StringComparison.Ordinal)) action = "DownRight";

                // A matched direction returns at once; an unmatched origin falls through to the
                // increase and decrease names, which are accepted whether or not slider is set.
                if(action != null) return action;
            }
            if(origin.Equals("Increase", StringComparison.Ordinal)) action = "Increase";
            else if(origin.Equals("Decrease", StringComparison.Ordinal)) action = "Decrease";
            else if(origin.Equals("PageIncrease", StringComparison.Ordinal)) action = "PageIncrease";
            else if(origin.Equals("PageDecrease", StringComparison.Ordinal)) action = "PageDecrease";
            return action;
        }
    } /* End of WelvirioHUtil.cs */
} /* namespace MiveMex */
