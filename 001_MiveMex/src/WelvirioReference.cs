/*
 * Places another object inside a drawing and keeps it in step with the drawing's messages. The
 * referenced object can be a template found in ref_obj, a drawing loaded from a file, a container,
 * or a viewport for a subwindow. SendMessage dispatches each message type to one rf handler.
 * rfReadWrite streams the fields, and rfHISetup resolves the template into instance_obj and wraps
 * it in holder_obj with a placement xform. Display setup, drawing and the traversals mostly
 * forward to holder_obj, and rfReset tears it down again. When caching is on, file loads are
 * shared through the global ref_array, whose entries are references counting their users in
 * ref_count; rfLoad takes a count and rfUnload or rfUnloadList gives it back.
 */
using WelvirioUtil = MiveMex.WelvirioUtil;
using System;
using System.Text;
using System.Diagnostics;
namespace MiveMex
{
	public class WelvirioReference:WelvirioDrawable, WelvirioInterface
	{
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte type;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte clone_type;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool fixed_size;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool keep_edit_ratio;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject point_obj, point2_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject storage_type_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject file_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject name_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject src_origin_obj, coord_origin_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject ref_obj, matrix_xf_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject holder_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal WelvirioObject instance_obj, aux_obj;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string load_path;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Encoding charset;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int ref_count;
		// The rebind array a clone through this reference fills and the next clone reuses.
		internal WelvirioObject rebind_app;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool enable_cache = false, used_cache = false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool keep_template = false;

		/// <summary>
		/// Builds a new reference with empty parameter data points. The flags are set before
		/// obCreate runs.
		/// </summary>
		public WelvirioReference(WelvirioReferenceType type_p, WelvirioObject ref_obj_p, string load_path_p, Encoding encoding_p)
		{
			object_type = 1;
			obj_flags = 3;
			obCreate();
			if (type_p == 0)	type = 1;
			else				type = (byte) type_p;
			clone_type = 1;
			// Subwindows default to loading privately rather than through the cache.
			enable_cache = type != 3;
			keep_edit_ratio = true;
			
			ref_obj = ref_obj_p;
			point_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			// Only subwindows get a second point, and rfTraversePart checks point2_obj for null
			// because of this.
			if (type == 3)
				point2_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			
			storage_type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
			file_obj = new WelvirioSDataPoint(WelvirioRole.UNDEFINED_XR, null);
			name_obj = new WelvirioSDataPoint(WelvirioRole.UNDEFINED_XR, null);
			src_origin_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			coord_origin_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			
			load_path = load_path_p;
			charset = encoding_p;
		}
		
		/// <summary>
		/// Copies the flags and clones each parameter object with msg. ref_obj is shared between
		/// the copies except for type 2, where each copy gets its own container. holder_obj,
		/// instance_obj, ref_count and used_cache are not copied, so the copy needs its own
		/// rfHISetup before it can draw.
		/// </summary>
		WelvirioReference(WelvirioObject orig_obj, WelvirioMessage msg)
		{
			object_type = 1;
			obj_flags = 3;
			
			type = ((WelvirioReference)orig_obj).type;
			clone_type = ((WelvirioReference)orig_obj).clone_type;
			fixed_size = ((WelvirioReference)orig_obj).fixed_size;
			enable_cache = ((WelvirioReference)orig_obj).enable_cache;
			keep_edit_ratio = ((WelvirioReference)orig_obj).keep_edit_ratio;
			
			if (type != 2)
				ref_obj = ((WelvirioReference)orig_obj).ref_obj;
			else ref_obj = ((WelvirioReference)orig_obj).ref_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).ref_obj.obClone(msg);
			
			point_obj = ((WelvirioReference)orig_obj).point_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).point_obj.obClone(msg);
			point2_obj = ((WelvirioReference)orig_obj).point2_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).point2_obj.obClone(msg);
			storage_type_obj = ((WelvirioReference)orig_obj).storage_type_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).storage_type_obj.obClone(msg);
			file_obj = ((WelvirioReference)orig_obj).file_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).file_obj.obClone(msg);
			name_obj = ((WelvirioReference)orig_obj).name_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).name_obj.obClone(msg);
			// For type 3 the origins are left null, which the null checks in rfTraversePart and
			// SetSpecAttribute allow for.
			if (type != 3)
			{
				src_origin_obj = ((WelvirioReference)orig_obj).src_origin_obj == null ? null
					: (WelvirioObject)((WelvirioReference)orig_obj).src_origin_obj.obClone(msg);
				coord_origin_obj = ((WelvirioReference)orig_obj).coord_origin_obj == null ? null
					: (WelvirioObject)((WelvirioReference)orig_obj).coord_origin_obj.obClone(msg);
			}
			matrix_xf_obj = ((WelvirioReference)orig_obj).matrix_xf_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).matrix_xf_obj.obClone(msg);
			aux_obj = ((WelvirioReference)orig_obj).aux_obj == null ? null
				: (WelvirioObject)((WelvirioReference)orig_obj).aux_obj.obClone(msg);
			
			load_path = ((WelvirioReference)orig_obj).load_path;
			charset = ((WelvirioReference)orig_obj).charset;
		}

		/// <summary>
		/// Public copy entry point; all work happens in the private copying constructor.
		/// </summary>
		public WelvirioObject Clone(WelvirioMessage msg)
		{
			return new WelvirioReference(this, msg);
		}


		/// <summary>
		/// Sets the flags and then lets rfReadWrite fill every field from the message's stream.
		/// </summary>
		[DebuggerHidden()]
		internal WelvirioReference(WelvirioMessage msg)
		{
			object_type = 1;
			obj_flags = 3;
			
			rfReadWrite(msg);
		}
		
		/// <summary>
		/// One routine serves both directions. Each field is written when rw.open_mode is 36 and
		/// read otherwise, so the sequence of fields is the stream format and must stay identical
		/// for both. When msg.type is 37, data older than each field's version threshold lacks that
		/// field, so a default is assigned without touching the stream.
		/// </summary>
		int rfReadWrite(WelvirioMessage msg)
		{
			WelvirioStream rw = ((WelvirioSLMessage) msg).stream;
			
			// For old stored data (version below 24) no type byte exists and the reference is treated
			// as type 1.
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 24)
				type = 1;
			else if (rw.open_mode == 36)
				rw.WriteByte(type);
			else type = rw.ReadByte();
			
			// With a nonzero storage type the content does not belong inline, so a null is written
			// in the ref_obj slot. On reading, that slot is consumed into a throwaway local, which
			// keeps the later fields aligned.
			if (msg.type == 36 &&
				(int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value != 0)
			{
				WelvirioObject tmp_ref_obj = null;
				if (rw.open_mode == 36)
					rw.WriteObject(tmp_ref_obj);
				else tmp_ref_obj = rw.ReadObject();
			}
			else if (rw.open_mode == 36)
				rw.WriteObject(ref_obj);
			else ref_obj = rw.ReadObject();
			
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 24)
				point_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			else if (rw.open_mode == 36)
				rw.WriteObject(point_obj);
			else point_obj = rw.ReadObject();

			// Data older than version 90 has no second point and no cache flag; they get null and
			// true respectively.
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 90)
				point2_obj = null;
			else if (rw.open_mode == 36)
				rw.WriteObject(point2_obj);
			else point2_obj = rw.ReadObject();

			// Only versions 24 to 27 lack the matrix slot. For example, version 25 gets null,
			// while versions 20 and 30 both read the slot from the stream.
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version >= 24 &&
				((WelvirioSLMessage) msg).version < 28)
				matrix_xf_obj = null;
			else if (rw.open_mode == 36)
				rw.WriteObject(matrix_xf_obj);
			else matrix_xf_obj = rw.ReadObject();
			
			// clone_type, fixed_size and keep_edit_ratio follow the same pattern, with defaults 1,
			// false and true for data older than versions 23, 69 and 95.
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 23)
				clone_type = 1;
			else if (rw.open_mode == 36)
				rw.WriteByte(clone_type);
			else clone_type = rw.ReadByte();
			
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 69)
				fixed_size = false;
			else if (rw.open_mode == 36)
				rw.WriteByte(fixed_size ? (byte) 1 : (byte) 0);
			else fixed_size = rw.ReadByte() != 0;

			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 90)
				enable_cache = true;
			else if (rw.open_mode == 36)
				rw.WriteByte(enable_cache ? (byte) 1 : (byte) 0);
			else enable_cache = rw.ReadByte() != 0;

			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 95)
				keep_edit_ratio = true;
			else if (rw.open_mode == 36)
				rw.WriteByte(keep_edit_ratio ? (byte) 1 : (byte) 0);
			else keep_edit_ratio = rw.ReadByte() != 0;

			// Data older than version 27 lacks these three parameters, so fresh empty data points
			// replace them.
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 27)
			{
				storage_type_obj = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
				file_obj = new WelvirioSDataPoint(WelvirioRole.UNDEFINED_XR, null);
				src_origin_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			}
			else
			{
				if (rw.open_mode == 36)
					rw.WriteObject(storage_type_obj);
				else storage_type_obj = rw.ReadObject();
				if (rw.open_mode == 36)
					rw.WriteObject(file_obj);
				else file_obj = rw.ReadObject();
				if (rw.open_mode == 36)
					rw.WriteObject(src_origin_obj);
				else src_origin_obj = rw.ReadObject();
			}
			
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 59)
				coord_origin_obj = new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			else if (rw.open_mode == 36)
				rw.WriteObject(coord_origin_obj);
			else coord_origin_obj = rw.ReadObject();
			
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 58)
				name_obj = new WelvirioSDataPoint(WelvirioRole.UNDEFINED_XR, null);
			else if (rw.open_mode == 36)
				rw.WriteObject(name_obj);
			else name_obj = rw.ReadObject();
			
			if (msg.type == 37 && ((WelvirioSLMessage) msg).version < 53)
				aux_obj = null;
			else if (rw.open_mode == 36)
				rw.WriteObject(aux_obj);
			else aux_obj = rw.ReadObject();
			
			// Reads take the stream's own path and charset, so later file loads resolve relative
			// to the data just read.
			if (msg.type == 37)
			{
				// restore path
				load_path = rw.path;
				
				// restore charset
				charset = rw.charset;
			}
			
			// Storage type 2 references are collected in reference_list on the message so they can be
			// handled after the whole load; the list is created on first use.
			if ((int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value == 2)
			{
				if (((WelvirioSLMessage) msg).reference_list == null)
					((WelvirioSLMessage) msg).reference_list =
						new WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
				((WelvirioContainer) ((WelvirioSLMessage) msg).reference_list).Add(this, 0, 0, null, null);
			}
			
			return 0;
		}

		/// <summary>
		/// Resolves what the reference shows, stores it in instance_obj, wraps it in holder_obj
		/// with its placement, then forwards msg to the holder. a020 is cleared first and set again
		/// only if placeholder text becomes ref_obj.
		/// </summary>
		int rfHISetup(WelvirioMessage msg)
		{
			WelvirioObject child_obj = null;
			WelvirioObject template_origin_obj;
			WelvirioObject eff_point_xf_obj;
			WelvirioObject gxf;
			int old_type;
			
			template_origin_obj = null;

			// The type is captured once, and every branch below uses this copy.
			old_type = type;
			
			a020 = false;

			// Parameters get the message before their values are read below.
			rfTraversePart(msg);

			switch (old_type)
			{
				case 1:
				case 3:
					if ((int) ((WelvirioDDataValue)
						 ((WelvirioDataPoint) storage_type_obj).data_obj).value == 1)
					{
						// A file is reloaded unless it is loaded privately and keep_template is
						// set. In that case rfReset left ref_obj in place, so the previous load is
						// reused.
						if (enable_cache || !keep_template)
						{
							// The file data is set up first so its xf_value holds the path that
							// rfLoad reads.
							WelvirioMessage.msDISetup(((WelvirioDataPoint) file_obj).data_obj);
							ref_obj = rfLoad();
						}
					}

					// Without a name, the whole ref_obj serves as the template.
					WelvirioObject tmpl_obj = ref_obj;

					// Check if a template within the Drawing should be loaded
					if (ref_obj != null)
					{
						WelvirioMessage.msDISetup(((WelvirioDataPoint) name_obj).data_obj);
						string name = ((WelvirioSDataValue) ((WelvirioDataPoint) name_obj).data_obj).xf_value;
						
						if (name != null)
						{
							int full_length;
							string template_path, origin_path;
							int tpos;
								
							// An empty name behaves like no name, so ref_obj is used as the
							// template.
							if ((full_length = name.Length) > 0)
							{
								template_path = name;
								origin_path = null;
								
								// Extract the template object's path and the template origin path
								tpos = name.IndexOf(':');
								// The first colon splits the name. "a/b:org" gives template "a/b"
								// and origin "org"; "a/b:" gives origin null because nothing
								// follows the colon; "a/b" keeps the whole string as the template.
								if (tpos != -1)
								{
									template_path = name.Substring(0, tpos);
									if (tpos < full_length - 1)
										origin_path = name.Substring(tpos + 1, full_length - (tpos + 1));
								}
								
								// A failed lookup reports an error and leaves tmpl_obj null, which
								// the code below turns into placeholder text except for
								// subwindows.
								tmpl_obj = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(ref_obj,
										template_path, 4, false, false, false);
								
								if (tmpl_obj == null)
								{
									WelvirioGlobal.ErrorHandler("Can't find template object <" +
										template_path + ">.", 2, null);
								}
								
							    if (origin_path != null)
								{
									// The origin found is cloned with clone_type and later plugged
									// into the xform's obj4 as an offset.
									template_origin_obj = WelvirioResUtil.obGetTypedResource(ref_obj,
										origin_path, 2, 3, false, false);
									if (template_origin_obj == null)
									{
										WelvirioGlobal.ErrorHandler("Can't find template origin <" +
											origin_path + ">.", 2, null);
									}
									else template_origin_obj = template_origin_obj == null ? null
										: (WelvirioObject) template_origin_obj.obCloneTop(clone_type, null);
								}
							}
						}
					}
					else if ((int) ((WelvirioDDataValue)
						 ((WelvirioDataPoint) storage_type_obj).data_obj).value == 2)
					{
						// Attempted to load a palette which doesn't exist.
						string type_name = ((WelvirioSDataValue) ((WelvirioDataPoint) file_obj).data_obj).value;
						// The message names the file value, or "$Palette" when that value is null
						// or empty.
						if (type_name == null || type_name.Length == 0)
							type_name = "$Palette";
						WelvirioGlobal.ErrorHandler("Missing <" + type_name + "> palette object.",
							2, null);
					}
					
					// Validates the template. A subwindow needs a viewport, and any other
					// reference needs an object with positive obj_flags; an unsuitable template is
					// reported and dropped.
					if (tmpl_obj != null)
					{
						// A subwindow (type 3) needs a viewport object (object_type 13); any other
						// template is dropped and no placeholder text is used.
						if (old_type == 3)
						{
							if (tmpl_obj.object_type != 13)
							{
								if ((int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value == 1)
								{
									WelvirioGlobal.ErrorHandler("Invalid subwindow viewport. Missing $Widget" +
										" or invalid ObjectPath?", 2, null);
								}
								else
								{
									WelvirioGlobal.ErrorHandler("Invalid subwindow viewport - invalid ObjectPath?",
										2, null);
								}
								tmpl_obj = null;
							}
						}
						else if (tmpl_obj.obj_flags <= 0)
						{
							WelvirioGlobal.ErrorHandler("Undrawable template object!",
								2, null);
							tmpl_obj = null;
						}
					}
				
					// A subwindow without a viewport stays empty. Any other reference shows fixed
					// placeholder text instead. If ref_obj is also null, the text becomes ref_obj
					// and a020 is set, so rfReset drops it for storage type 2.
					if (tmpl_obj == null && old_type != 3)
					{
						tmpl_obj = new WelvirioText("Unresolved reference object.", WelvirioTextType.FIXED_TEXT);
						if (ref_obj == null)
						{
							ref_obj = tmpl_obj;
							a020 = true;
						}
					}
					
					// If can re-use the reference without copying -
					if ((int) ((WelvirioDDataValue) ((WelvirioDataPoint)
						 storage_type_obj).data_obj).value == 1 && !enable_cache)
						child_obj = tmpl_obj;
					else child_obj = tmpl_obj == null ? null :
							(WelvirioObject) tmpl_obj.obCloneTop(clone_type, this);
					// Above, child_obj is the template itself only for a file loaded privately
					// without the cache. Otherwise it is a clone, because cache entries in
					// ref_array and inline templates can be returned to other references.
					break;
					
				// Container references need storage type 0. The error is reported, but ref_obj is
				// used as the child anyway.
				case 2:
					if ((int) ((WelvirioDDataValue) ((WelvirioDataPoint)
						 storage_type_obj).data_obj).value != 0)
					{
						WelvirioGlobal.ErrorHandler("Invalid setting of Source for a CONTAINER.",
							2, null);
					}
					// For a container reference, the container is the
					// reference object itself.
					child_obj = ref_obj;
					break;
				default:
					WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
						break;
			}
			
			// keep_template lasts for exactly one setup.
			keep_template = false;
			instance_obj = child_obj;
			
			// The viewport's boundary points get the reference's point data objects themselves, so
			// the two objects share those data objects.
			if (old_type == 3)
			{
				if (child_obj != null)
				{
					((WelvirioDataPoint) ((WelvirioViewport) child_obj).boundary_point1).data_obj = ((WelvirioDataPoint) point_obj).data_obj;
					((WelvirioDataPoint) ((WelvirioViewport) child_obj).boundary_point2).data_obj = ((WelvirioDataPoint) point2_obj).data_obj;
				}
					
				holder_obj = child_obj;
			}
			else
			{
				WelvirioXform to_tmpl_xf_obj;
				
				// A matrix of any type other than 5 is reported and replaced by the default
				// identity-style setup below.
				if (!fixed_size)
				{
					// Use either matrix_xf_obj, or default
					if (matrix_xf_obj != null && ((WelvirioXform) matrix_xf_obj).type != 5)
					{
						WelvirioGlobal.ErrorHandler("Not a MD_MATRIX_XF xform type for a reference object.",
							0, null);
						matrix_xf_obj = null;
					}
					
					// If the matrix xform isn't set by the user, use default
					if (matrix_xf_obj == null)
					{
						// The default matrix goes with a coordinate origin reset to (0,0,0). If
						// that value was already set up, the change is propagated through
						// obChangeUntilGen.
						matrix_xf_obj = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, (WelvirioObject) null, (WelvirioObject) null);

						gxf = ((WelvirioDataPoint) coord_origin_obj).data_obj;
						((WelvirioGDataValue) gxf).value.x = 0;
						((WelvirioGDataValue) gxf).value.y = 0;
						((WelvirioGDataValue) gxf).value.z = 0;
						if (gxf.display_setup_done)
							gxf.obChangeUntilGen(null, this);
					}
				
					// The to-template xform of type 34 takes src_origin_obj and point_obj. An
					// optional template origin replaces obj4, and obj5 takes the coordinate
					// origin's data.
					to_tmpl_xf_obj = new WelvirioXform(WelvirioRole.GEOM_XR, (WelvirioXformType) 34, src_origin_obj,
						point_obj);
					// Check if an offset parameter has been supplied.
					if (template_origin_obj != null)
						((WelvirioDataPoint) ((WelvirioXform) to_tmpl_xf_obj).obj4).data_obj = template_origin_obj;
				
					((WelvirioDataPoint) ((WelvirioXform) to_tmpl_xf_obj).obj5).data_obj = ((WelvirioDataPoint) coord_origin_obj).data_obj;
				
					// The final placement applies matrix_xf_obj concatenated with the to-template
					// xform.
					eff_point_xf_obj = new WelvirioXform(WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF,
						matrix_xf_obj, to_tmpl_xf_obj);
				}
				else
				{
					// Fixed size drops the matrix and builds the xform without the point. The
					// holder's a030b is then the to-template xform itself, which rfDISetup relies
					// on when it fills in obj2.
					matrix_xf_obj = null;

					to_tmpl_xf_obj = new WelvirioXform(WelvirioRole.GEOM_XR, (WelvirioXformType) 34, src_origin_obj,
						(WelvirioObject) null);
					
					// Check if an offset parameter has been supplied.
					if (template_origin_obj != null)
						((WelvirioDataPoint) ((WelvirioXform) to_tmpl_xf_obj).obj4).data_obj = template_origin_obj;
					
					eff_point_xf_obj = to_tmpl_xf_obj;
				}
				
				// The holder is a one-element array that owns the placement, so the child is drawn
				// through eff_point_xf_obj.
				holder_obj = new WelvirioDynArray(WelvirioContainerType.WELVIRIO_OBJECT, 1, 0);
				// coord_flag 2 on the holder marks the fixed-size content for drawing at a constant
				// size.
				if (fixed_size)
					holder_obj.coord_flag = 2;
				((WelvirioContainer) holder_obj).Add(child_obj, 0, 0, null, null);
				// a030b is the only reference to the placement xform kept after setup.
				holder_obj.a030b = eff_point_xf_obj;
			}
			
			// Notify the hierarchy viewer.
			WelvirioObject hierarchy_viewer_vp;
			
			hierarchy_viewer_vp = null;
			if (WelvirioGlobal.hierarchy_cb != null)
			{
				if ((WelvirioViewport) viewport != null)
					hierarchy_viewer_vp = ((WelvirioViewport) viewport).h_callback_vp;
			}
			
			// When a hierarchy callback and the viewport's h_callback_vp exist, the holder's setup
			// is bracketed by calls with 1 before and 2 after. Container references are not
			// reported.
			if (hierarchy_viewer_vp != null && old_type != 2)
			{
				WelvirioGlobal.hierarchy_cb.Callback(hierarchy_viewer_vp, this, 1);

				if (holder_obj != null)
					holder_obj.obSendMessage(msg);
				
				WelvirioGlobal.hierarchy_cb.Callback(hierarchy_viewer_vp, this, 2);
			}
			else
			{
				if (holder_obj != null)
					holder_obj.obSendMessage(msg);
			}

			return 0;
		}
		
		/// <summary>
		/// Forwards msg to the parameter objects. point_obj, storage_type_obj, file_obj and
		/// name_obj are assumed non-null; point2_obj and the origins may be null depending on type.
		/// </summary>
		int rfTraversePart(WelvirioMessage msg)
		{
			point_obj.obSendMessage(msg);
			if (point2_obj != null)
				point2_obj.obSendMessage(msg);
			storage_type_obj.obSendMessage(msg);
			file_obj.obSendMessage(msg);
			name_obj.obSendMessage(msg);
			if (src_origin_obj != null)
				src_origin_obj.obSendMessage(msg);
			if (coord_origin_obj != null)
				coord_origin_obj.obSendMessage(msg);

			return 0;
		}
		
		/// <summary>
		/// Visits what is stored with the reference. ref_obj is included only for storage type 0,
		/// which matches the cases where rfReadWrite writes it inline.
		/// </summary>
		int rfTraverseSaved(WelvirioMessage msg)
		{
			rfTraversePart(msg);

			// Loaded or collected content is skipped because it is not part of the saved data.
			if ((int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value == 0
				&& ref_obj != null)
				ref_obj.obSendMessage(msg);
			
			if (matrix_xf_obj != null)
				matrix_xf_obj.obSendMessage(msg);
			
			if (aux_obj != null)
				aux_obj.obSendMessage(msg);

			return 0;
		}
		
		/// <summary>
		/// Searches the parameters, the matrix, aux_obj according to message type, and then the
		/// content, either raw before setup or through the holder afterwards.
		/// </summary>
		int rfTraverseRes(WelvirioMessage msg)
		{
			rfTraversePart(msg);
			
			if (matrix_xf_obj != null)
				matrix_xf_obj.obSendMessage(msg);
			
			if (aux_obj != null)
			{
				// Types 33 and 35 always reach aux_obj. Type 34 reaches it here only when
				// tag_level is not 1.
				switch (msg.type)
				{
					default:
						break;
				
					case 33:
					case 35:
						aux_obj.obSendMessage(msg);
						break;
				
					case 34:
						if (((WelvirioFindTagsMessage) msg).tag_level != 1)
							aux_obj.obSendMessage(msg);
						break;
				}
			}
			
			// Before setup there is no holder, so the reference content is searched directly; for
			// tag_level 1 the aux object is searched only in that case.
			if (holder_obj == null)
			{
				if (ref_obj != null)
					ref_obj.obSendMessage(msg);
				
				if (msg.type == 34
					&& ((WelvirioFindTagsMessage) msg).tag_level == 1
					&& aux_obj != null)
					aux_obj.obSendMessage(msg);
			}
			else if (holder_obj != null)
				holder_obj.obSendMessage(msg);

			return 0;
		}
		
		/// <summary>
		/// Display setup: the parameters first, then aux_obj if already set up, then the fixed-size
		/// offset, then the holder.
		/// </summary>
		int rfDISetup(WelvirioMessage msg)
		{
			// For a subwindow, current_state is forced to 1 only while the parameters are set up,
			// and the caller's value is restored afterwards.
			if (type == 3)
			{
				int orig_use_def_src;
				
				// Turn on LOAD_DEFAULT mode temporarily
				orig_use_def_src = ((WelvirioDISetupMessage) msg).current_state;
				((WelvirioDISetupMessage) msg).current_state = 1;
				rfTraversePart(msg);
				((WelvirioDISetupMessage) msg).current_state = orig_use_def_src;
			}
			else rfTraversePart(msg);
			
			// An aux object that has never been set up does not get display setup here.
			if (aux_obj != null && aux_obj.is_setup)
				aux_obj.obSendMessage(msg);
			
			// Needs holder_obj from rfHISetup. The point's transformed position is copied into the
			// xform's obj2 with y and z negated, so (10, 20, 5) becomes (10, -20, -5), and the
			// change is then propagated.
			if (type != 3 && fixed_size)
			{
				WelvirioObject to_tmpl_xf_obj = holder_obj.a030b;
				WelvirioObject wxf = ((WelvirioDataPoint) ((WelvirioXform) to_tmpl_xf_obj).obj2).data_obj;
				((WelvirioGDataValue) wxf).value.CopyFrom(((WelvirioGDataPoint) point_obj).xf_value);
				((WelvirioGDataValue) wxf).value.y *= -1;
				((WelvirioGDataValue) wxf).value.z *= -1;
				wxf.obChangeUntilGen(null, this);
			}
			
			if (holder_obj != null)
				holder_obj.obSendMessage(msg);

			return (0);
		}
		
		/// <summary>
		/// Visits every object the reference holds, including both the raw ref_obj and the holder.
		/// </summary>
		int rfTraverseAll(WelvirioMessage msg)
		{
			rfTraversePart(msg);
			
			// Traverse saved parameters
			if (matrix_xf_obj != null) matrix_xf_obj.obSendMessage(msg);
			if (aux_obj != null) aux_obj.obSendMessage(msg);
			
			if (ref_obj != null)
				ref_obj.obSendMessage(msg);
			
			// This skips the holder when it is ref_obj itself, as for a subwindow whose viewport
			// is used directly, so the object is not visited twice.
			if (holder_obj != ref_obj && holder_obj != null)
				holder_obj.obSendMessage(msg);

			return (0);
		}
		
		/// <summary>
		/// Undoes rfHISetup. The cache release must come first, because rfFindCacheObject locates
		/// the entry through ref_obj, which is cleared below.
		/// </summary>
		int rfReset(WelvirioMessage msg)
		{
			// On a copying reset this passes the cache hold on in msg.origin instead of releasing
			// it.
			rfUnload(msg);
			
			rfTraversePart(msg);
			if (holder_obj != null)
				holder_obj.obSendMessage(msg);
			holder_obj = null;
			instance_obj = null;
			
			// Don't update keep_template for a LOAD_COPY
			if (!((WelvirioResetMessage) msg).recreate_path_set)
				keep_template = false;

			// ref_obj is dropped when it came from a file that will be reloaded, or when it is
			// placeholder text for storage type 2 (a020). An inline ref_obj and a kept private
			// load survive.
			if ( ((int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value == 1
				  && (enable_cache || !keep_template)) ||
				 ((int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value == 2
				  && a020 ) )
				ref_obj = null;

			return (0);
		}
		
		/// <summary>
		/// Reacts to a change of one of this reference's parameter objects, found in
		/// selected_object. It returns 1 only for aux_obj and 0 otherwise, including for a null
		/// selection.
		/// </summary>
		int rfChange(WelvirioMessage msg)
		{
			WelvirioObject s = ((WelvirioBaseChangeMessage) msg).selected_object;
			
			if (s == null) return 0;
			
			// Moving a point, origin or matrix flags the object; a name change affects
			// keep_template only once, while hi_valid is set.
			if (s == point_obj || s == point2_obj || s == src_origin_obj || s == coord_origin_obj || s == matrix_xf_obj)
				geom_changed = true;
			else if (s == name_obj)
			{
				// For Drawing references, if the name changed, update the
				// keep_template flag, to keep the template object used until
				// the next DISetup.
				if (hi_valid)
				{
					hi_valid = false;
					if ((int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value == 1
						&& !enable_cache)
						keep_template = true;
				}
			}
			else if (s == storage_type_obj || s == file_obj)
			{
				// A new source or file invalidates the hierarchy and cancels any kept template, so
				// the next setup loads again.
				hi_valid = false;
				keep_template = false;
				
				// In run_mode 1, a new file for storage type 2 sets a020, so rfReset also drops
				// ref_obj.
				if (s == file_obj && WelvirioGlobal.run_mode == 1 &&
				    (int) ((WelvirioDDataValue) ((WelvirioDataPoint) storage_type_obj).data_obj).value == 2)
					a020 = true;
			}
			else if (aux_obj != null && s == aux_obj)
				return 1;
			
			return 0;
		}
		
		/// <summary>
		/// Only the anchor points are visited. Message type 26 also reaches the holder first, while
		/// 24 and 25 do not.
		/// </summary>
		int rfTraverseCP(WelvirioMessage msg)
		{
			int msg_type;
			
			msg_type = msg.type;
			
			if (msg_type == 26)
				if (holder_obj != null) holder_obj.obSendMessage(msg);
			
			point_obj.obSendMessage(msg);
			if (point2_obj != null)
				point2_obj.obSendMessage(msg);

			return 0;
		}
		
		/// <summary>
		/// Returns 1 when there is nothing to traverse: no holder yet, or a subwindow for any
		/// message type other than 40.
		/// </summary>
		int rfTraverseDrawn(WelvirioMessage msg)
		{
			if (type == 3 &&
				msg.type != 40 ||
			    holder_obj == null)
				return 1;

			return holder_obj.obSendMessage(msg);
		}
		
		/// <summary>
		/// Drawing goes through the holder. A fixed-size reference is skipped when a008a is set and
		/// its transformed z is at or below GIS_OUTSIDE_VALUE; subwindows never skip.
		/// </summary>
		int rfDraw(WelvirioMessage msg)
		{
			if (type != 3 &&
				a008a && fixed_size && ((WelvirioGDataPoint) point_obj).xf_value.z <= GIS_OUTSIDE_VALUE)
				return 0;	// clipped-out fixed-size reference
			
			if (holder_obj != null)
				holder_obj.obSendMessage(msg);

			return (0);
		}
		
		/// <summary>
		/// Maps attribute codes to fields, with several codes sharing one field (28/29, 56/57,
		/// 159/232). Flags and bytes come back as new double values such as 0 or 1. An unknown code
		/// reports an error and returns null.
		/// </summary>
		public object GetSpecAttribute(int attr_type)
		{
			switch(attr_type)
			{
				case 28 : case 29 :
				    return point_obj;
				
				case 30 :
				    return point2_obj;
				
				case 154 :
				    return WelvirioUtil.NewDoubleValue(type);

				case 108 :
				    return WelvirioUtil.NewDoubleValue(clone_type);

				case 56 : case 57:
				    return ref_obj;
				
				case 159 : case 232:
				    return file_obj;
				
				case 230:
				    return name_obj;
				
				case 160:
				    return storage_type_obj;
				
				case 162:
				    return src_origin_obj;
				
				case 233:
				    return coord_origin_obj;

				case 142:
				    return holder_obj;
				
				case 247:
				    return WelvirioUtil.NewDoubleValue(fixed_size ? 1 : 0);

				case 274:
				    return WelvirioUtil.NewDoubleValue(enable_cache ? 1 : 0);

				case 395:
				    return WelvirioUtil.NewDoubleValue(keep_edit_ratio ? 1 : 0);

				case 231:
				    return instance_obj;
				
				case 163:
				    return matrix_xf_obj;
				
				case 223:
				    return aux_obj;
				
			}
			
			WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);

			return null;
		}
		
		/// <summary>
		/// Sets a field by attribute code and returns whether the value was taken. The type (154)
		/// cannot be changed. Numeric attributes expect a WelvirioDouble truncated to int, with any
		/// nonzero value meaning true. An unknown code reports an error and returns false.
		/// </summary>
		public bool SetSpecAttribute(int attr_type, Object attr)
		{
			switch(attr_type)
			{
				case 28 : case 29 :
				    // A parameter of kind object_type 3 takes the new value in place so objects linked to
				    // it keep their link; otherwise the field is replaced and true is returned
				    // only for non-null.
				    return (point_obj != null && point_obj.object_type == 3) ?
					         WelvirioAttribute.SetAttr(point_obj, attr) : (point_obj = (WelvirioObject) attr) != null;
				    
				case 30 :
				    return (point2_obj != null && point2_obj.object_type == 3) ?
					    WelvirioAttribute.SetAttr(point2_obj, attr)
				        : (point2_obj = (WelvirioObject) attr) != null;
				    
				case 154 :
				    return false;

				// The double is cast straight to byte, so 2.7 becomes 2.
				case 108 :
				    clone_type = (byte) ((WelvirioDouble) attr).dvalue;
				    return true;

				case 56 : case 57:
				    ref_obj = (WelvirioObject) attr;
				    return true;
				
				case 159 : case 232:
				    return ((file_obj != null && file_obj.object_type == 3) ?
					    WelvirioAttribute.SetAttr(file_obj, attr)
				        : (file_obj = (WelvirioObject) attr) != null);
				    
				case 230:
				    return ((name_obj != null && name_obj.object_type == 3) ?
					    WelvirioAttribute.SetAttr(name_obj, attr)
				        : (name_obj = (WelvirioObject) attr) != null);
				    
				case 160:
				    return ((storage_type_obj != null && storage_type_obj.object_type == 3) ?
					    WelvirioAttribute.SetAttr(storage_type_obj, attr)
				        : (storage_type_obj = (WelvirioObject) attr) != null);
				    
				case 162:
				    return ((src_origin_obj != null && src_origin_obj.object_type == 3) ?
					    WelvirioAttribute.SetAttr(src_origin_obj, attr)
				        : (src_origin_obj = (WelvirioObject) attr) != null);
				    
				case 233:
				    return ((coord_origin_obj != null && coord_origin_obj.object_type == 3) ?
					    WelvirioAttribute.SetAttr(coord_origin_obj, attr)
				        : (coord_origin_obj = (WelvirioObject) attr) != null);

				case 142:
				    holder_obj = (WelvirioObject) attr;
					return true;
				
				case 247:
					// For example, 0.5 truncates to 0 and gives false, while 1.0 gives true.
					fixed_size = ((int) ((WelvirioDouble) attr).dvalue) != 0;
					return true;

				case 274:
					enable_cache = ((int) ((WelvirioDouble) attr).dvalue) != 0;
					return true;

				case 395:
					keep_edit_ratio = ((int) ((WelvirioDouble) attr).dvalue) != 0;
					return true;

				case 231:
					instance_obj = (WelvirioObject) attr;
					return true;
				
				case 163:
					matrix_xf_obj = (WelvirioObject) attr;
					return true;
				
				case 223:
					aux_obj = (WelvirioObject) attr;
					return true;
				
			}
			
			WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);

			return false;
		}
		
		/////////////////////////////////////////////////////////////////

		WelvirioObject rfLoad()
		{
			WelvirioObject cached_ref, file, drawing;
			WelvirioObject ref_reference;
			
			// Example: two references with the same file path and load_path; the first creates the
			// entry with count 1, and the second finds it in rfMatch and raises the count to 2.
			if (enable_cache)
			{
				cached_ref = rfMatch();
				ref_reference = null;
			}
			else
			{
				cached_ref = null;
				ref_reference = this;
			}

			if (cached_ref == null)
			{	// Load from disk, if caching is disabled or the object is not cached yet
				string path;
				
				path = ((WelvirioSDataValue) ((WelvirioDataPoint) file_obj).data_obj).xf_value;

				// This normalization must match the one in rfMatch and rfAddToCache, or cache
				// lookups would miss.
				path = path.Replace('\\', '/');
				
				file = WelvirioUtil.LoadFromPath(load_path, path, ref_reference, charset);
					
				if (file != null)
				{
					// The loaded object is used when it is itself named $Drawing or $Widget.
					// Otherwise a $Drawing resource is searched for, then a $Widget resource, and
					// the file itself is the last fallback.
					if (file.name == "$Drawing" || file.name == "$Widget")
						drawing = file;
					else
					{
						drawing = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(file, "$Drawing",
														4, false, false, false);
						if (drawing == null)
						{
							drawing = (WelvirioObject) WelvirioResUtil.obGetTypedResourceGen(file, "$Widget",
														4, false, false, false);
							if (drawing == null)
								drawing = file;
						}
					}
									
					if (enable_cache)
						// It gets put in the array by rfAddToCache
						cached_ref = rfAddToCache(drawing, this);
					else cached_ref = drawing;
				}
				else
				{
					WelvirioGlobal.ErrorHandler("Can't load subdrawing <" + path + "> from <" +
					    load_path + ">.", 2, null);
				}
			}
			
			// A private load returns here without touching used_cache, so rfUnload releases
			// nothing for it.
			if (cached_ref != null && enable_cache)
			{
				((WelvirioReference) cached_ref).ref_count++;
				used_cache = true;
				// return the drawing associated with the ref_object
				return ((WelvirioReference) cached_ref).ref_obj;
			}
			
			return cached_ref;
		}
		
		/// <summary>
		/// Gives back the cache count rfLoad took. It does nothing unless used_cache is set, and
		/// clearing used_cache afterwards stops a second reset from releasing twice.
		/// </summary>
		[DebuggerHidden()]
		internal void rfUnload(WelvirioMessage msg)
		{
			if (used_cache)
			{
				/* Leave the drawing in the ref_array if the caller told
					use to put it there. */
				WelvirioObject cached_ref = rfFindCacheObject(ref_obj);
				
				if (cached_ref != null)
				{
					// For a copying reset, the entry is passed on in origin without changing its
					// count, so the receiver owns that hold and must release it later, e.g. with
					// rfUnloadList.
					if (((WelvirioResetMessage) msg).recreate_path_set)
					{
						if (((WelvirioResetMessage) msg).origin == null)
							((WelvirioResetMessage) msg).origin = new
								WelvirioDynArray(WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
						((WelvirioContainer) ((WelvirioResetMessage) msg).origin).Add(cached_ref, 0, 0, null, null);
					}
					else
					{
						((WelvirioReference) cached_ref).ref_count--;
						// The last user removes the entry from ref_array, so the next rfLoad reads
						// the file again.
						if (((WelvirioReference) cached_ref).ref_count <= 0)
							WelvirioUtil.cpDeleteObject(WelvirioGlobal.ref_array, cached_ref);
					}
				}
				
				used_cache = false;
			}
		}

		/// <summary>
		/// Releases one count for each entry in array, such as the origin list filled by a copying
		/// rfUnload, and removes entries that reach 0. A null array does nothing.
		/// </summary>
		[DebuggerHidden()]
		internal static void rfUnloadList(WelvirioObject array)
		{
			WelvirioObject cached_ref;
			int i, size;

			if (array == null) return;
			
			// The cache may be a list (object_type 10) or a dynamic array; both are walked by setting the
			// current index and stepping one element at a time.
			size = array.object_type == 10 ? ((WelvirioList) array).size : ((WelvirioDynArray) array).size;
			if (array.object_type == 10)
				((WelvirioList) array).current_index = ((WelvirioList) array).start;
			else ((WelvirioDynArray) array).current_index = -1;
			
			for (i = 0; i < size; i++)
			{
				cached_ref = (WelvirioObject)
					(array.object_type != 10 ? ((WelvirioDynArray) array).array[++(((WelvirioDynArray) array).current_index)]
					                                          : ((WelvirioList) array).lsGetElemSetNext());

				((WelvirioReference) cached_ref).ref_count--;
				if (((WelvirioReference) cached_ref).ref_count <= 0)
					WelvirioUtil.cpDeleteObject(WelvirioGlobal.ref_array, cached_ref);
			}
		}
		
		/// <summary>
		/// Finds the first ref_array entry whose stored file value equals this reference's
		/// normalized path and whose load_path is equal, or returns null. The walk moves
		/// ref_array's shared current_index.
		/// </summary>
		WelvirioObject rfMatch()
		{
			WelvirioObject array, child;
			int i, size;
			
			string file_path;

			file_path = ((WelvirioSDataValue) ((WelvirioDataPoint) file_obj).data_obj).xf_value;

			file_path = file_path.Replace('\\', '/');
			
			array = WelvirioGlobal.ref_array;
			
			// The cursor is reset before each walk, because the list and the array keep their
			// position between calls.
			size = array.object_type == 10 ? ((WelvirioList) array).size : ((WelvirioDynArray) array).size;
			if (array.object_type == 10)
				((WelvirioList) array).current_index = ((WelvirioList) array).start;
			else ((WelvirioDynArray) array).current_index = -1;
			
			for (i = 0; i < size; i++)
			{
				child = (WelvirioObject)
					(array.object_type != 10 ? ((WelvirioDynArray) array).array[++(((WelvirioDynArray) array).current_index)]
					                                          : ((WelvirioList) array).lsGetElemSetNext());

				// The entry's raw value is compared; rfAddToCache stored it already normalized.
				if (file_path == ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioReference) child).file_obj).data_obj).value)
					if (load_path == ((WelvirioReference) child).load_path)
						return child;
			}
			
			return null;
		}
		
		/// <summary>
		/// Creates a cache entry as a new SUBDRAWING_REF reference holding the drawing in ref_obj,
		/// with the caller's load_path, charset and normalized file name, and appends it to
		/// ref_array. Its ref_count starts at 0; rfLoad raises it after this returns.
		/// </summary>
		[DebuggerHidden()]
		internal static WelvirioObject rfAddToCache(WelvirioObject object_to_cache, WelvirioObject reference)
		{
			WelvirioObject cached_obj;

			cached_obj = new WelvirioReference(WelvirioReferenceType.SUBDRAWING_REF, object_to_cache,
			    ((WelvirioReference) reference).load_path, ((WelvirioReference) reference).charset);

			// This uses the caller's xf_value, while rfMatch compares against the entry's value
			// field set just below.
			string fname = ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioReference) reference).file_obj).data_obj).xf_value;

			fname = fname.Replace('\\', '/');
			
			((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioReference) cached_obj).file_obj).data_obj).value = fname;
			
			((WelvirioContainer) WelvirioGlobal.ref_array).Add(cached_obj, 0, 0, null, null);

			return cached_obj;
		}

		/// <summary>
		/// Returns the ref_array entry whose ref_obj is the given object, compared by identity, or
		/// null.
		/// </summary>
		[DebuggerHidden()]
		internal static WelvirioObject rfFindCacheObject(WelvirioObject object_cs)
		{
			WelvirioObject array, child;
			int i, size;

			array = WelvirioGlobal.ref_array;
			
			size = array.object_type == 10 ? ((WelvirioList) array).size : ((WelvirioDynArray) array).size;

			if (array.object_type == 10)
				((WelvirioList) array).current_index = ((WelvirioList) array).start;
			else ((WelvirioDynArray) array).current_index = -1;
			
			for (i = 0; i < size; i++)
			{
				child = (WelvirioObject)
					(array.object_type != 10 ? ((WelvirioDynArray) array).array[++(((WelvirioDynArray) array).current_index)]
					                                          : ((WelvirioList) array).lsGetElemSetNext());

				// Identity matching means object_cs must be the exact drawing rfLoad returned, not
				// a clone of it.
				if (((WelvirioReference) child).ref_obj == object_cs)
					return child;
			}
			
			return null;
		}

		/// <summary>
		/// Empties ref_array through Flush(0) without consulting ref_count.
		/// </summary>
		[DebuggerHidden()]
		internal static void rfFlushCache()
		{
			((WelvirioBasicContainer) WelvirioGlobal.ref_array).Flush(0);
		}

		/// <summary>
		/// Routes each message type to its handler. Types 16 and 17 go to the draw-list methods,
		/// and any other type is ignored and returns 0.
		/// </summary>
		public int SendMessage(WelvirioMessage msg)
		{
			switch (msg.type)
			{
				case 5:
					return rfHISetup(msg);
				case 6:
					return rfDISetup(msg);
				case 7:
					return rfReset(msg);
				case 19:
					return rfChange(msg);
				case 36:
					return rfReadWrite(msg);
				case 16:
					return obAddToDrawList(msg);
				case 17:
					return obDeleteFromDrawList(msg);
				case 38:
				case 39:
					return rfDraw(msg);
				case 22:
				case 23:
				case 40:
					return rfTraverseDrawn(msg);
				case 24:
				case 25:
				case 26:
					return rfTraverseCP(msg);
				case 33:
				case 34:
				case 35:
					return rfTraverseRes(msg);
				case 29:
				case 30:
				case 31:
				case 32:
					return rfTraverseSaved(msg);
				case 41:
					return rfTraverseAll(msg);
			}
			
			return 0;
		}
	}
}
