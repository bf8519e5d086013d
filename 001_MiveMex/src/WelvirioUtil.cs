/*
 * Shared helpers for a drawing object model: pooled allocation of small value objects and point
 * arrays, plane geometry (angles, normals, circles), conversion of points and transforms between
 * screen, drawing and object coordinates, zoom installation, a C-style printf for one conversion,
 * and string or tag import and export over files and URLs. Pools live in WelvirioGlobal arrays:
 * GetCacheObject pops a reset object or makes a new one, and FreeCacheObject resets an object and
 * pushes it back, so a caller must not touch an object after freeing it. The transform code builds
 * temporary matrices through CreateObjectDrawingMatrix and CreateObjectInversedMatrix and returns
 * the ones it created to the matrix pool. Point moves mark each data object and record it in a
 * reset array, so a shared point moves once; ResetPointsFlagFromArray clears the marks afterward.
 * printf and CreateIndexedName share the static Buf.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace MiveMex {
 internal partial class WelvirioUtil {
  /// <summary>
  /// Integer true and false values, 1 and 0, for code that passes flags as ints.
  /// </summary>
  internal const int TRUE = 1, FALSE = 0;
  /// <summary>
  /// Built by the first printf call as a clone of the current culture's number format with the
  /// group separator emptied; cloning leaves the shared culture object untouched.
  /// </summary>
  private static NumberFormatInfo number_format = null;
  /// <summary>
  /// Reused by MakeSingleLine across calls; its capacity is raised to twice the input length when
  /// it is too small.
  /// </summary>
  private static StringBuilder string_builder = null;
  /// <summary>
  /// Both are created together on the first OpenURLStream call and reused for every later request;
  /// one uses the default HTTP cache level, the other disables caching and storing.
  /// </summary>
  internal static System.Net.Cache.HttpRequestCachePolicy no_cache_policy = null,
  def_cache_policy = null;
  /// <summary>
  /// Set only for the duration of printf_std, so the floating-point branch of printf formats with
  /// the invariant culture instead of the current one.
  /// </summary>
  private static bool c_locale = false;
  /// <summary>
  /// One reusable PointF array per length from 0 to 105, indexed by length; a slot is null when no
  /// array of that length is waiting.
  /// </summary>
  internal static PointF [] [] CSPointArrayCache = new PointF [106] [];
  /// <summary>
  /// Second-level slots for lengths 0 to 10, used when the first-level slot for that length is
  /// already taken on free or empty on allocation.
  /// </summary>
  internal static PointF [] [] CSPointArrayCache2 = new PointF [11] [];

  /// <summary>
  /// Scratch buffer shared by printf and CreateIndexedName; each grows it when needed and copies
  /// the finished text into a new string, so its contents never leave a call.
  /// </summary>
  private static char [] Buf;

  /* Cache types */
  private const int CACHE_J_POINT = 0;
  /// <summary>
  /// Each cache type selects one pool in GetCacheObject and FreeCacheObject; both switches map the
  /// same constant to the same WelvirioGlobal array.
  /// </summary>
  private const int CACHE_RECT = 1;
  private const int CACHE_CUBE = 2;
  private const int CACHE_POINT = 3;
  private const int CACHE_DOUBLE = 4;
  private const int CACHE_INTEGER = 5;
  private const int CACHE_SEGMENT = 6;
  private const int CACHE_OBJECT_REF = 7;
  private const int CACHE_TYPED_VALUE = 8;
  private const int CACHE_DDATA_VALUE = 9;
  private const int CACHE_SDATA_VALUE = 10;
  private const int CACHE_CALL_EVENT = 11;
  private const int CACHE_MATRIX = 12;
  private const int CACHE_CLIP_INFO = 13;
  /// <summary>
  /// Only FreeCacheObject accepts this type; GetCacheObject reports it as invalid, and messages are
  /// taken from their pools with NewMessage instead.
  /// </summary>
  private const int CACHE_MESSAGE = 14;
  private const int CACHE_LIST_NODE = 15;
  private const int CACHE_LABEL_DATA = 16;
  private const int CACHE_LEGEND_ITEM_DATA = 17;
  private const int CACHE_DATA_SAMPLE = 18;
  private const int CACHE_EVENT = 19;
  private const int CACHE_INPUT_EVENT = 20;
  private const int CACHE_SELECT_EVENT = 21;
  private const int CACHE_TRACE_EVENT = 22;
  private const int CACHE_HIERARCHY_EVENT = 23;
  private const int CACHE_EVENT_ARGS = 24;

  /* Object types */
  private const int TYPE_REFERENCE = 1;
  private const int TYPE_DATA = 2;
  private const int TYPE_POINT = 3;
  private const int TYPE_MATRIX = 4;
  private const int TYPE_XFORM = 6;
  private const int TYPE_POLYGON = 8;
  /// <summary>
  /// Compared against object_type throughout; TYPE_LIST and TYPE_DYN_ARRAY select between the two
  /// iteration styles the container helpers use.
  /// </summary>
  private const int TYPE_DYN_ARRAY = 9;
  private const int TYPE_LIST = 10;
  private const int TYPE_VIEWPORT = 13;
  private const int TYPE_ARC = 18;
  private const int TYPE_PARALLELOGRAM = 19;
  private const int TYPE_POLYLINE = 24;
  private const int TYPE_EDGE = 30;
  private const int TYPE_SPLINE = 31;
  private const int TYPE_ROUNDED = 37;
  private const int TYPE_PLOT = 39;
  private const int TYPE_AXIS = 41;
  private const int TYPE_LEVEL = 42;

  /* Xform types */
  private const int XF_MATRIX = 5;
  /// <summary>
  /// Compared with WelvirioXform.type: a single-matrix xform, and a two-part concatenation whose
  /// parts are obj1 and obj2.
  /// </summary>
  private const int XF_CONCATENATE = 18;

  /* Error levels */
  private const int INTERNAL_ERROR = 0;
  /// <summary>
  /// Severity levels passed to WelvirioGlobal.ErrorHandler; INTERNAL_ERROR marks states the code
  /// does not expect, USER_ERROR marks bad input or failed I/O.
  /// </summary>
  private const int USER_ERROR = 2;
  private const int WARNING = 3;

  /* Resource types */
  private const int STRING_RESOURCE = 1;
  /// <summary>
  /// Value kinds requested from WelvirioResUtil.obGetTypedResourceGen; the result is cast to
  /// String, WelvirioDouble, WelvirioPoint or WelvirioObject to match.
  /// </summary>
  private const int DOUBLE_RESOURCE = 2;
  private const int GEOM_RESOURCE = 3;
  private const int OBJECT_RESOURCE = 4;

  /* Media */
  private const int MEDIUM_FILE = 0;
  /// <summary>
  /// OpenInputStream accepts both media; OpenOutputStream accepts only MEDIUM_FILE.
  /// </summary>
  private const int MEDIUM_URL = 1;

  /* Save formats */
  private const int UNDEFINED_FORMAT = 0;
  /// <summary>
  /// Save format codes; StringToSaveFormat and SaveFormatToString map them to and from upper-case
  /// names, and CheckSavedVersion accepts only BINARY and ASCII.
  /// </summary>
  private const int BINARY_FORMAT = 1;
  private const int ASCII_FORMAT = 2;
  private const int EXTENDED_FORMAT = 5;

  /* Export types */
  private const int STRING_EXPORT = 0;
  /// <summary>
  /// Selects the record layout that obExportStrings writes and ReadImportedStrings expects: string
  /// values or tags.
  /// </summary>
  private const int TAG_EXPORT = 1;

  /// <summary>
  /// Hands out a pooled object of the given kind. The first switch picks the pool; when the pool
  /// holds objects the last one is popped, so pools are last in, first out, and the object arrives
  /// already reset by FreeCacheObject. Otherwise the second switch creates a fresh default
  /// instance. An unknown type, CACHE_MESSAGE included, reports an internal error and returns null.
  /// </summary>
  internal static object GetCacheObject (int type) {
   WelvirioObject array = null;
   object object_cs = null;
   switch (type) {
    case CACHE_J_POINT:
     array = WelvirioGlobal.j_point_array;
     break;
    case CACHE_RECT:
     array = WelvirioGlobal.rect_array;
     break;
    case CACHE_CUBE:
     array = WelvirioGlobal.cube_array;
     break;
    case CACHE_POINT:
     array = WelvirioGlobal.point_array;
     break;
    case CACHE_DOUBLE:
     array = WelvirioGlobal.double_array;
     break;
    case CACHE_INTEGER:
     array = WelvirioGlobal.integer_array;
     break;
    case CACHE_SEGMENT:
     array = WelvirioGlobal.segment_array;
     break;
    case CACHE_OBJECT_REF:
     array = WelvirioGlobal.object_ref_array;
     break;
    case CACHE_TYPED_VALUE:
     array = WelvirioGlobal.typed_value_array;
     break;
    case CACHE_DDATA_VALUE:
     array = WelvirioGlobal.ddata_value_array;
     break;
    case CACHE_SDATA_VALUE:
     array = WelvirioGlobal.sdata_value_array;
     break;
    case CACHE_CALL_EVENT:
     array = WelvirioGlobal.call_event_array;
     break;
    case CACHE_MATRIX:
     array = WelvirioGlobal.matrix_array;
     break;
    case CACHE_CLIP_INFO:
     array = WelvirioGlobal.clip_info_array;
     break;
    case CACHE_LIST_NODE:
     array = WelvirioGlobal.list_node_array;
     break;
    case CACHE_LABEL_DATA:
     array = WelvirioGlobal.label_data_array;
     break;
    case CACHE_LEGEND_ITEM_DATA:
     array = WelvirioGlobal.legend_item_data_array;
     break;
    case CACHE_DATA_SAMPLE:
     array = WelvirioGlobal.data_sample_array;
     break;
    case CACHE_EVENT:
     array = WelvirioGlobal.awt_event_array;
     break;
    case CACHE_INPUT_EVENT:
     array = WelvirioGlobal.input_event_args_array;
     break;
    case CACHE_SELECT_EVENT:
     array = WelvirioGlobal.select_event_args_array;
     break;
    case CACHE_TRACE_EVENT:
     array = WelvirioGlobal.trace_event_args_array;
     break;
    case CACHE_HIERARCHY_EVENT:
     array = WelvirioGlobal.hierarchy_event_args_array;
     break;
    case CACHE_EVENT_ARGS:
     array = WelvirioGlobal.event_args_array;
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid cache type.", INTERNAL_ERROR, null);
     return null;
   }
   // Pop: read the top slot, then shrink size; the reference stays in the array slot and is
   // overwritten by the next push.
   if (((WelvirioDynArray)array).size != 0) {
    object_cs = ((WelvirioDynArray)array).array [((WelvirioDynArray)array).size - 1];
    ((WelvirioDynArray)array).size--;
    return object_cs;
   }
   // Pool empty: allocate. This switch must list the same kinds as the one above, or a kind with a
   // pool but no case here would return null.
   switch (type) {
    case CACHE_J_POINT:
     return new WelvirioJPoint ();
    case CACHE_RECT:
     return new Rectangle ();
    case CACHE_CUBE:
     return new WelvirioCube ();
    case CACHE_POINT:
     return new WelvirioPoint ();
    case CACHE_DOUBLE:
     return new WelvirioDouble ();
    case CACHE_INTEGER:
     return new WelvirioInteger ();
    case CACHE_SEGMENT:
     return new WelvirioSegment ();
    case CACHE_OBJECT_REF:
     return new WelvirioObjectRef ();
    case CACHE_TYPED_VALUE:
     return new WelvirioTypedValue ();
    case CACHE_DDATA_VALUE:
     return new WelvirioDDataValue (0.0);
    case CACHE_SDATA_VALUE:
     return new WelvirioSDataValue ((String)null);
    case CACHE_CALL_EVENT:
     return new WelvirioCallEvent ();
    case CACHE_MATRIX:
     return new WelvirioMatrix ();
    case CACHE_CLIP_INFO:
     return new WelvirioClipInfo ();
    case CACHE_LIST_NODE:
     return new WelvirioListNode ();
    case CACHE_LABEL_DATA:
     return new WelvirioLabelData ();
    case CACHE_LEGEND_ITEM_DATA:
     return new WelvirioLegendItemData ();
    case CACHE_DATA_SAMPLE:
     return new WelvirioDataSample ();
    case CACHE_EVENT:
     return new WelvirioEvent ();
    case CACHE_INPUT_EVENT:
     return new WelvirioInputEventArgs ();
    case CACHE_SELECT_EVENT:
     return new WelvirioSelectEventArgs ();
    case CACHE_TRACE_EVENT:
     return new WelvirioTraceEventArgs ();
    case CACHE_HIERARCHY_EVENT:
     return new WelvirioHierarchyEventArgs ();
    case CACHE_EVENT_ARGS:
     return new WelvirioEventArgs ();
    default:
     return null;
   }
  }

  /* Only cached objects will be fully reset */
  internal static void FreeCacheObject (
   object object_cs,
   int type
  ) {
   // Returns an object to its pool. Each case resets the object before choosing the pool, so
   // whatever later pops it sees a clean instance. A null object is ignored; an unknown type or a
   // missing pool reports an internal error and the object is not kept. The caller must not use
   // the object afterwards, since the next GetCacheObject of the same kind may hand it out.
   WelvirioObject array = null;
   if (object_cs == null)
    return;
   switch (type) {
    case CACHE_J_POINT:
     InitJPoint ((WelvirioJPoint)object_cs);
     array = WelvirioGlobal.j_point_array;
     break;
    case CACHE_RECT:
     InitRect ((Rectangle)object_cs);
     array = WelvirioGlobal.rect_array;
     break;
    case CACHE_CUBE:
     ((WelvirioCube)object_cs).init ();
     array = WelvirioGlobal.cube_array;
     break;
    case CACHE_POINT:
     ((WelvirioPoint)object_cs).init ();
     array = WelvirioGlobal.point_array;
     break;
    case CACHE_DOUBLE:
     ((WelvirioDouble)object_cs).dvalue = 0.0;
     array = WelvirioGlobal.double_array;
     break;
    case CACHE_INTEGER:
     ((WelvirioInteger)object_cs).ivalue = 0;
     array = WelvirioGlobal.integer_array;
     break;
    case CACHE_SEGMENT:
     ((WelvirioSegment)object_cs).init ();
     array = WelvirioGlobal.segment_array;
     break;
    case CACHE_OBJECT_REF:
     ((WelvirioObjectRef)object_cs).init ();
     array = WelvirioGlobal.object_ref_array;
     break;
    case CACHE_TYPED_VALUE:
     ((WelvirioTypedValue)object_cs).init ();
     array = WelvirioGlobal.typed_value_array;
     break;
    case CACHE_DDATA_VALUE:
     ((WelvirioDDataValue)object_cs).init ();
     array = WelvirioGlobal.ddata_value_array;
     break;
    case CACHE_SDATA_VALUE:
     array = WelvirioGlobal.sdata_value_array;
     ((WelvirioSDataValue)object_cs).init ();
     break;
    case CACHE_CALL_EVENT:
     array = WelvirioGlobal.call_event_array;
     ((WelvirioCallEvent)object_cs).init ();
     break;
    case CACHE_MATRIX:
     ((WelvirioMatrix)object_cs).init ();
     array = WelvirioGlobal.matrix_array;
     break;
    case CACHE_CLIP_INFO:
     ((WelvirioClipInfo)object_cs).init ();
     array = WelvirioGlobal.clip_info_array;
     break;
    case CACHE_MESSAGE:
     // The message type is read before init() runs, so the pool index comes from the message as it
     // was handed in; each message id has its own pool.
     int message_id = ((WelvirioMessage)object_cs).type;
     ((WelvirioMessage)object_cs).init ();
     array = WelvirioGlobal.message_array [message_id];
     break;
    case CACHE_LIST_NODE:
     ((WelvirioListNode)object_cs).init ();
     array = WelvirioGlobal.list_node_array;
     break;
    case CACHE_LABEL_DATA:
     ((WelvirioLabelData)object_cs).init ();
     array = WelvirioGlobal.label_data_array;
     break;
    case CACHE_LEGEND_ITEM_DATA:
     ((WelvirioLegendItemData)object_cs).init ();
     array = WelvirioGlobal.legend_item_data_array;
     break;
    case CACHE_DATA_SAMPLE:
     ((WelvirioDataSample)object_cs).init ();
     array = WelvirioGlobal.data_sample_array;
     break;
    case CACHE_EVENT:
     ((WelvirioEvent)object_cs).init ();
     array = WelvirioGlobal.awt_event_array;
     break;
    case CACHE_INPUT_EVENT:
     ((WelvirioInputEventArgs)object_cs).init ();
     array = WelvirioGlobal.input_event_args_array;
     break;
    case CACHE_SELECT_EVENT:
     ((WelvirioSelectEventArgs)object_cs).init ();
     array = WelvirioGlobal.select_event_args_array;
     break;
    case CACHE_TRACE_EVENT:
     ((WelvirioTraceEventArgs)object_cs).init ();
     array = WelvirioGlobal.trace_event_args_array;
     break;
    case CACHE_HIERARCHY_EVENT:
     ((WelvirioHierarchyEventArgs)object_cs).init ();
     array = WelvirioGlobal.hierarchy_event_args_array;
     break;
    case CACHE_EVENT_ARGS:
     ((WelvirioEventArgs)object_cs).init ();
     array = WelvirioGlobal.event_args_array;
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid cache type.", INTERNAL_ERROR, null);
     return;
   }
   if (array == null) {
    WelvirioGlobal.ErrorHandler ("Null cache array.", INTERNAL_ERROR, null);
    return;
   }
   // Push while a free slot remains below n_slots: with size 4 of 8 slots the object lands at
   // index 4 and size becomes 5.
   if (((WelvirioDynArray)array).size < ((WelvirioDynArray)array).n_slots) {
    ((WelvirioDynArray)array).size++;
    ((WelvirioDynArray)array).array [((WelvirioDynArray)array).size - 1] = object_cs;
    return;
   }
   /* Cache array is full, add objects normally */
   ((WelvirioContainer)array).Add (object_cs, 0, 0, null, null);
  }

  /// <summary>
  /// Takes a point from the pool and overwrites all three coordinates, so its earlier state does
  /// not matter; the caller owns the result and may return it with FreeCacheObject and CACHE_POINT.
  /// </summary>
  internal static WelvirioPoint NewPointValue (double g1, double g2, double g3) {
   WelvirioPoint point = (WelvirioPoint)GetCacheObject (CACHE_POINT);
   if (point != null) {
    point.x = g1;
    point.y = g2;
    point.z = g3;
    return point;
   }
   return new WelvirioPoint (g1, g2, g3);
  }

  /// <summary>
  /// Same as NewPointValue but copies the coordinates of point_p into the pooled point, which is a
  /// separate object from point_p.
  /// </summary>
  internal static WelvirioPoint NewPointCopy (WelvirioPoint point_p) {
   WelvirioPoint point = (WelvirioPoint)GetCacheObject (CACHE_POINT);
   if (point != null) {
    point.CopyFrom (point_p);
    return point;
   }
   return new WelvirioPoint (point_p);
  }

  /// <summary>
  /// Pooled WelvirioDouble holding value; printf and AddCustomProperty use one as a temporary boxed
  /// argument and free it right after the call.
  /// </summary>
  internal static WelvirioDouble NewDoubleValue (double value) {
   WelvirioDouble dbl = (WelvirioDouble)GetCacheObject (CACHE_DOUBLE);
   if (dbl != null) {
    dbl.dvalue = value;
    return dbl;
   }
   return new WelvirioDouble (value);
  }

  /// <summary>
  /// Copies the numeric value, so the result is a separate object from value.
  /// </summary>
  internal static WelvirioDouble NewDoubleValue (WelvirioDouble value) {
   return NewDoubleValue (value.dvalue);
  }

  /// <summary>
  /// Pooled WelvirioInteger counterpart of NewDoubleValue.
  /// </summary>
  internal static WelvirioInteger NewIntegerValue (int value) {
   WelvirioInteger integer = (WelvirioInteger)GetCacheObject (CACHE_INTEGER);
   if (integer != null) {
    integer.ivalue = value;
    return integer;
   }
   return new WelvirioInteger (value);
  }

  internal static WelvirioInteger NewIntegerValue (WelvirioInteger value) {
   return NewIntegerValue (value.ivalue);
  }

  /// <summary>
  /// Returns a PointF array of exactly size elements, reusing one parked by FreeCSPointArray when a
  /// slot for that length holds one. Taking an array clears its slot, so two callers never receive
  /// the same array. A reused array keeps its old contents, so callers must fill every element.
  /// Lengths above 105 are allocated fresh every time.
  /// </summary>
  internal static PointF [] NewCSPointArray (int size) {
   PointF [] array;
   if (size <= 105) {
    array = CSPointArrayCache [size];
    if (array != null) {
     CSPointArrayCache [size] = null;
     return array;
    }
   }
   // Reached when the first-level slot is empty; a length of at most 10 may still have an array
   // parked in the second-level cache.
   if (size <= 10) {
    array = CSPointArrayCache2 [size];
    if (array != null) {
     CSPointArrayCache2 [size] = null;
     return array;
    }
   }
   return new PointF [size];
  }

  /// <summary>
  /// Parks array for reuse: in the first-level slot for its length, or, for lengths up to 10 when
  /// that slot is taken, in the second-level slot. When both are taken, or the length exceeds 105,
  /// the array is not kept. Example: freeing three distinct length-4 arrays fills
  /// CSPointArrayCache[4], then CSPointArrayCache2[4], and drops the third.
  /// </summary>
  internal static void FreeCSPointArray (PointF [] array) {
   int size = array.Length;
   if (size <= 105 && CSPointArrayCache [size] == null) {
    CSPointArrayCache [size] = array;
    return;
   }
   if (size <= 10 && CSPointArrayCache2 [size] == null) {
    CSPointArrayCache2 [size] = array;
   }
  }

  /// <summary>
  /// Takes a message of message_id from that id's pool, or builds a new typed message when the pool
  /// is empty. The type is written back on reuse so that FreeCacheObject with CACHE_MESSAGE finds
  /// the right pool again.
  /// </summary>
  internal static WelvirioMessage NewMessage (int message_id) {
   WelvirioMessage ret;
   WelvirioObject array = WelvirioGlobal.message_array [message_id];
   if (((WelvirioDynArray)array).size != 0) {
    ret = (WelvirioMessage)((WelvirioDynArray)array).array [((WelvirioDynArray)array).size - 1];
    ((WelvirioDynArray)array).size--;
    ret.type = message_id;
    return ret;
   }
   ret = WelvirioMessage.NewTypedMessage (message_id);
   return ret;
  }

  /* This function copies references of objs from array2
     and appends them to array1 */
  internal static WelvirioObject cpCreateConcat (WelvirioObject array1,
   WelvirioObject array2
  ) {
   // If either argument is null the other is returned unchanged, so the result may be array2
   // itself rather than a copy. Otherwise array1 is extended in place and returned; the elements
   // are shared, not cloned. Iterating moves array2's current_index cursor.
   WelvirioObject object_cs;
   int i, size;
   if (array1 == null)
    return array2;
   if (array2 == null)
    return array1;
   size = (array2.object_type == TYPE_LIST) ? ((WelvirioList)array2).size :
     ((WelvirioDynArray)array2).size;
   // Cursor setup shared by the container helpers here: a list starts at its start node and
   // advances with lsGetElemSetNext, while a dynamic array starts at -1 and pre-increments, so its
   // first read is index 0.
   if (array2.object_type == TYPE_LIST)
    ((WelvirioList)array2).current_index = ((WelvirioList)array2).start;
   else
    ((WelvirioDynArray)array2).current_index = -1;
   for (i = 0; i < size; i++) {
    if (array2.object_type != TYPE_LIST)
     object_cs = (WelvirioObject)((WelvirioDynArray)array2).array [++((WelvirioDynArray)array2).current_index];
    else
     object_cs = (WelvirioObject)((WelvirioList)array2).lsGetElemSetNext ();
    ((WelvirioContainer)array1).Add (object_cs, 0, 0, null, null);
   }
   return array1;
  }

  /* Reverses the order of the elements in place. */
  internal static void cpReverse (WelvirioObject object_cs) {
   // The elements are first copied in order into a temporary vector, then written back from the
   // last position to the first. Example: [a, b, c] fills the vector with a, b, c; the write pass
   // stores a at index 2, b at 1 and c at 0, giving [c, b, a]. Containers of zero or one element
   // are left as they are.
   WelvirioObject array;
   int i, size;
   size = (object_cs.object_type == TYPE_LIST) ? ((WelvirioList)object_cs).size :
     ((WelvirioDynArray)object_cs).size;
   if (size <= 1)
    return;
   array = new WelvirioVector (WelvirioContainerType.INT_VALUE, size);
   if (object_cs.object_type == TYPE_LIST)
    ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).start;
   else
    ((WelvirioDynArray)object_cs).current_index = -1;
   for (i = 0; i < size; i++) {
    ((WelvirioVector)array).array [i] = (object_cs.object_type != TYPE_LIST) ?
     ((WelvirioDynArray)object_cs).array [++((WelvirioDynArray)object_cs).current_index] :
     ((WelvirioList)object_cs).lsGetElemSetNext ();
   }
   // The cursor starts past the last element, at the list's end node or at index size, because
   // each write step first moves back one position.
   if (object_cs.object_type == TYPE_LIST)
    ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).end;
   else
    ((WelvirioDynArray)object_cs).current_index = ((WelvirioDynArray)object_cs).size; /* Past end */
   for (i = 0; i < size; i++) {
    if (object_cs.object_type == TYPE_LIST) {
     ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).current_index.prev;
     ((WelvirioList)object_cs).current_index.data = ((WelvirioVector)array).array [i];
    } else {
     ((WelvirioDynArray)object_cs).current_index--;
     ((WelvirioDynArray)object_cs).array [((WelvirioDynArray)object_cs).current_index] = ((WelvirioVector)array).array [i];
    }
   }
  }

  /*
   * Creates an array with data point objects in it.
   * Type is a dynamic array or a list.
   */
  internal static WelvirioObject CreateDefPtArray (int type, int data_type,
   int data_role, int size
  ) {
   // Fills a new container with size freshly created data points of data_type and data_role. For a
   // dynamic array size is also the initial capacity; a list grows as the points are added.
   WelvirioObject array = null, object_cs = null;
   int i;

   switch (type) {
    case TYPE_DYN_ARRAY:
     array = new WelvirioDynArray (WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, size, 0);
     break;
    case TYPE_LIST:
     array = new WelvirioList (WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT);
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
     break;
   }
   for (i = 0; i < size; i++) {
    //Point that will hold point data
    object_cs = WelvirioDataPoint.dpCreate (data_type, data_role, null);
    //Add point to collection
    ((WelvirioContainer)array).Add (object_cs, 0, 0, null, null);
   }
   return array;
  }

  /* Marks all points in the array with the share_type flag. */
  internal static void MarkArrayUnconstrained (
   WelvirioObject object_cs,
   int share_type
  ) {
   // A null container is ignored. For point elements the flag goes on the point's data object
   // rather than the point; any other element gets the flag itself. share_type is stored truncated
   // to a byte.
   if (object_cs == null)
    return;
   WelvirioObject node;
   int i, size;
   size = (object_cs.object_type == TYPE_LIST) ? ((WelvirioList)object_cs).size :
     ((WelvirioDynArray)object_cs).size;
   if (object_cs.object_type == TYPE_LIST)
    ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).start;
   else
    ((WelvirioDynArray)object_cs).current_index = -1;
   for (i = 0; i < size; i++) {
    if (object_cs.object_type != TYPE_LIST)
     node = (WelvirioObject)((WelvirioDynArray)object_cs).array [++((WelvirioDynArray)object_cs).current_index];
    else
     node = (WelvirioObject)((WelvirioList)object_cs).lsGetElemSetNext ();
    if (node.object_type == TYPE_POINT)
     node = ((WelvirioDataPoint)node).data_obj;
    node.dynamic_flag = (byte)share_type;
   }
  }

  // Gets 'value' object, which carries only value information
  internal static WelvirioObject dvGetValueObj (
   WelvirioObject data_obj
  ) {
   // A data object without an a030b xform is its own value object. Otherwise the xform type
   // decides which operand holds the value: type 51 gives obj6, 52 gives obj1 and 53 gives obj3.
   // Any other type reports an internal error and falls back to the data object itself.
   if (data_obj == null)
    return null;
   WelvirioObject xform = data_obj.a030b;
   if (xform == null)
    return data_obj;
   switch (((WelvirioXform)xform).type) {
    case 51:
     return ((WelvirioXform)xform).obj6;
    case 52:
     return ((WelvirioXform)xform).obj1;
    case 53:
     return ((WelvirioXform)xform).obj3;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid control parameter xform",
      INTERNAL_ERROR, null);
     return data_obj;
   }
  }

  internal static WelvirioObject SetInversedValue (
   WelvirioObject dv,
   double value,
   bool call_ob_change
  ) {
   // Before setup, xf_value is set to value directly; once set up it is left alone. The control
   // value computed by xfInverseDVValue is returned and, when call_ob_change is true, notified
   // with msChange.
   if (!dv.is_setup)
    ((WelvirioDDataValue)dv).xf_value = value;
   WelvirioObject control_value = WelvirioXform.xfInverseDVValue (dv, value);
   if (call_ob_change)
    WelvirioMessage.msChange (control_value);
   return control_value;
  }

  /* point1 = point on which the angle is centered */
  internal static double GetFlatAngle (WelvirioObject point1,
   WelvirioObject point2
  ) {
   // Angle in degrees of the direction from point1 to point2 in the XY plane, read from the
   // transformed xf_value of either a data value or a data point. Math.Acos of the normalized x
   // offset gives 0 to 180, and a negative y offset flips the sign, so the result lies in (-180,
   // 180]. Example: point1 (0, 0) and point2 (0, -1) give dx 0, 90 degrees, then -90. Coincident
   // points give 0.
   double a, b, c, d, dx, norm_dist, angle;
   a = (point1.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)point1).xf_value.x : ((WelvirioGDataPoint)point1).xf_value.x;
   b = (point1.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)point1).xf_value.y : ((WelvirioGDataPoint)point1).xf_value.y;
   c = (point2.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)point2).xf_value.x : ((WelvirioGDataPoint)point2).xf_value.x;
   d = (point2.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)point2).xf_value.y : ((WelvirioGDataPoint)point2).xf_value.y;
   norm_dist = (c - a) * (c - a) + (d - b) * (d - b);
   if (norm_dist == 0.0)
    angle = 0;
   else {
    dx = (c - a) / Math.Sqrt (norm_dist);
    // Clamps rounding error: dx can drift just outside [-1, 1], where Math.Acos would return NaN.
    if (dx <= -1.0) dx = -1.0; else if (dx > 1.0) dx = 1.0;
    angle = Math.Acos (dx);
    if (d - b < 0.0)
     angle = -angle;
   }
   angle = angle / Math.PI * 180.0;
   return angle;
  }

  /// <summary>
  /// Same computation as GetFlatAngle on plain WelvirioPoint coordinates; (1, 1) to (2, 2) gives dx
  /// 0.7071 and 45 degrees.
  /// </summary>
  internal static double GetFlatAngle1 (WelvirioPoint point1,
   WelvirioPoint point2
  ) {
   double a, b, c, d, dx, norm_dist, angle;
   a = point1.x;
   b = point1.y;
   c = point2.x;
   d = point2.y;
   norm_dist = (c - a) * (c - a) + (d - b) * (d - b);
   if (norm_dist == 0.0)
    angle = 0;
   else {
    dx = (c - a) / Math.Sqrt (norm_dist);
    if (dx <= -1.0) dx = -1.0; else if (dx > 1.0) dx = 1.0;
    angle = Math.Acos (dx);
    if (d - b < 0.0)
     angle = -angle;
   }
   angle = angle / Math.PI * 180.0;
   return angle;
  }

  /// <summary>
  /// Cosine of the angle between two 3D vectors: the dot product divided by the square root of the
  /// product of the squared lengths, which equals the product of the lengths. Example (1, 0, 0) and
  /// (1, 1, 0): dot 1, norm_sq 1 * 2 = 2, result 1 / 1.414 = 0.707. A zero vector gives 0. The
  /// result is not clamped to [-1, 1].
  /// </summary>
  internal static double GetVectorsCos2 (WelvirioPoint vector1,
   WelvirioPoint vector2
  ) {
   double dx, norm_sq;
   norm_sq = (vector1.x * vector1.x + vector1.y * vector1.y + vector1.z * vector1.z) *
     (vector2.x * vector2.x + vector2.y * vector2.y + vector2.z * vector2.z);
   if (norm_sq == 0.0)
    dx = 0;
   else
    dx = (vector1.x * vector2.x + vector1.y * vector2.y + vector1.z * vector2.z) /
      Math.Sqrt (norm_sq);
   return dx;
  }

  /// <summary>
  /// Angle in degrees, 0 to 180, between two 3D vectors read from the xf_value of data values or
  /// data points; the cosine is computed as in GetVectorsCos2 and then clamped before Math.Acos. A
  /// zero vector yields cosine 0 and therefore 90 degrees; (1, 0, 0) and (0, 0, 2) also give 90.
  /// </summary>
  internal static double GetVectorsAngle2 (WelvirioObject vector1,
   WelvirioObject vector2
  ) {
   double asx, asy, asz, adx, ady, adz;
   double dx, angle, norm_sq;
   asx = (vector1.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)vector1).xf_value.x : ((WelvirioGDataPoint)vector1).xf_value.x;
   asy = (vector1.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)vector1).xf_value.y : ((WelvirioGDataPoint)vector1).xf_value.y;
   asz = (vector1.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)vector1).xf_value.z : ((WelvirioGDataPoint)vector1).xf_value.z;
   adx = (vector2.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)vector2).xf_value.x : ((WelvirioGDataPoint)vector2).xf_value.x;
   ady = (vector2.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)vector2).xf_value.y : ((WelvirioGDataPoint)vector2).xf_value.y;
   adz = (vector2.object_type == TYPE_DATA) ?
     ((WelvirioGDataValue)vector2).xf_value.z : ((WelvirioGDataPoint)vector2).xf_value.z;
   norm_sq = (asx * asx + asy * asy + asz * asz) *
    (adx * adx + ady * ady + adz * adz);
   if (norm_sq == 0.0)
    dx = 0;
   else
    dx = (asx * adx + asy * ady + asz * adz) / Math.Sqrt (norm_sq);
   if (dx <= -1.0)
    dx = -1.0;
   else if (dx > 1.0)
    dx = 1.0;
   angle = Math.Acos (dx);
   angle = angle / Math.PI * 180.0;
   return angle;
  }

  /// <summary>
  /// Euclidean distance in 3D; GetFlatPointDistance below ignores z. Example: (0, 0, 0) to (1, 2,
  /// 2) is sqrt(9) = 3.
  /// </summary>
  internal static double GetPointDistance (WelvirioPoint point1,
   WelvirioPoint point2
  ) {
   double dx, dy, dz;
   dx = point2.x - point1.x;
   dy = point2.y - point1.y;
   dz = point2.z - point1.z;
   return Math.Sqrt (dx * dx + dy * dy + dz * dz);
  }

  internal static double GetFlatPointDistance (WelvirioPoint point1,
   WelvirioPoint point2
  ) {
   double dx, dy;
   dx = point2.x - point1.x;
   dy = point2.y - point1.y;
   return Math.Sqrt (dx * dx + dy * dy);
  }

  /// <summary>
  /// Reads the WelvirioPickResolution configuration value, truncates it toward zero (2.9 gives 2)
  /// and returns the pooled WelvirioDouble to its pool. Returns 0 when the resource is absent.
  /// </summary>
  internal static int GetPickDelta () {
   WelvirioDouble dbl_pick_delta = (WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen (
     WelvirioGlobal.config_array, "WelvirioPickResolution",
     DOUBLE_RESOURCE, true, false, false);
   if (dbl_pick_delta != null) {
    int pick_delta = (int)dbl_pick_delta.dvalue;
    if (dbl_pick_delta != null) {
     FreeCacheObject (dbl_pick_delta, CACHE_DOUBLE);
     dbl_pick_delta = null;
    }
    return pick_delta;
   }
   return 0;
  }

  /// <summary>
  /// A negative delta means the global pick_resolution value is used. The box is centered on the
  /// pick's transformed position, with 0.5 added to every corner: pick (10, 20) and delta 3 give p1
  /// (7.5, 17.5) and p2 (13.5, 23.5). Only x and y of the cube are written.
  /// </summary>
  internal static void GetPickRectangle (
   WelvirioObject pick,
   WelvirioCube cube,
   int delta
  ) {
   if (delta < 0)
    delta = (int)((WelvirioDDataValue)WelvirioGlobal.pick_resolution).value;
   cube.p1.x = ((WelvirioGDataValue)pick).xf_value.x - delta + 0.5;
   cube.p1.y = ((WelvirioGDataValue)pick).xf_value.y - delta + 0.5;
   cube.p2.x = ((WelvirioGDataValue)pick).xf_value.x + delta + 0.5;
   cube.p2.y = ((WelvirioGDataValue)pick).xf_value.y + delta + 0.5;
  }

  internal static WelvirioObject obCreateSelection (
   WelvirioObject object_cs,
   WelvirioCube select_box,
   WelvirioObject box_viewport /* Coordinate system in which select_box is defined */
  ) {
   // Only objects with obj_flags of at least 3 and not_selectable of 0 take part in selection; all others return
   // null at once.
   if (object_cs.obj_flags < 3 || object_cs.not_selectable != 0)
    return null;
   // The selection box must be expressed in the object's own screen. When the object's viewport
   // (or the object itself, if it is a viewport) differs from box_viewport, both corners are
   // copied into a pooled cube and translated between the two screens. Message 23 then carries the
   // box and the coordinate system to the object, and its result is the selected object or null.
   WelvirioCube cube;
   WelvirioObject coord_system = (object_cs.object_type == TYPE_VIEWPORT) ? object_cs :
     ((WelvirioViewported)object_cs).viewport;
   if (coord_system != box_viewport) {
    cube = (WelvirioCube)GetCacheObject (CACHE_CUBE);
    cube.p1.x = select_box.p1.x;
    cube.p1.y = select_box.p1.y;
    cube.p2.x = select_box.p2.x;
    cube.p2.y = select_box.p2.y;
    WelvirioXScreen.scTranslate (((WelvirioViewport)box_viewport).screen,
     ((WelvirioViewport)coord_system).screen, cube.p1);
    WelvirioXScreen.scTranslate (((WelvirioViewport)box_viewport).screen,
     ((WelvirioViewport)coord_system).screen, cube.p2);
    box_viewport = coord_system;
   } else
    cube = select_box;
   WelvirioMessage msg = NewMessage (23);
   ((WelvirioBaseSelectionMessage)msg).selection_rect = cube;
   ((WelvirioIsSelectedMessage)msg).selection_resources = box_viewport;
   object_cs.obSendMessage (msg);
   // Only the pooled copy is freed; select_box belongs to the caller.
   if (cube != select_box && cube != null) {
    FreeCacheObject (cube, CACHE_CUBE);
    cube = null;
   }
   // The result is read before the message goes back to its pool, because FreeCacheObject resets
   // it.
   WelvirioObject selected = ((WelvirioIsSelectedMessage)msg).result;
   FreeCacheObject (msg, CACHE_MESSAGE);
   msg = null;
   return selected;
  }

  /// <summary>
  /// Cross product of (point2 - point1) and (point3 - point1). Example: p1 (0, 0, 0), p2 (1, 0, 0),
  /// p3 (0, 1, 0) give (0, 0, 1). With normalize, the vector is scaled to unit length unless it is
  /// zero, and the result tells whether the length exceeded 0.001. Without it, the result is true
  /// only when some component is greater than 0.001.
  /// </summary>
  internal static bool GetPlaneNormalVector (
   WelvirioPoint point1,
   WelvirioPoint point2,
   WelvirioPoint point3,
   WelvirioPoint normal_vector,
   bool normalize
  ) {
   double offset_x_1, offset_x_2, offset_2_x, offset_y_3, offset_z_1, offset_z_3, dx;
   offset_x_1 = point2.x - point1.x;
   offset_x_2 = point3.x - point1.x;
   offset_2_x = point2.y - point1.y;
   offset_y_3 = point3.y - point1.y;
   offset_z_1 = point2.z - point1.z;
   offset_z_3 = point3.z - point1.z;

   normal_vector.x = offset_2_x * offset_z_3 - offset_y_3 * offset_z_1;
   normal_vector.y = offset_x_2 * offset_z_1 - offset_x_1 * offset_z_3;
   normal_vector.z = offset_x_1 * offset_y_3 - offset_x_2 * offset_2_x;
   if (normalize) {
    dx = Math.Sqrt (normal_vector.x * normal_vector.x +
     normal_vector.y * normal_vector.y + normal_vector.z * normal_vector.z);
    if (dx != 0.0) {
     normal_vector.x /= dx;
     normal_vector.y /= dx;
     normal_vector.z /= dx;
    }
    return dx > 0.001;
   }
   return normal_vector.x > 0.001 ||
    normal_vector.y > 0.001 ||
    normal_vector.z > 0.001;
  }

  /// <summary>
  /// Finds a normal from the polygon's first three points; a polygon is replaced by its point
  /// array, which needs at least three entries. While the three points give no normal that
  /// GetPlaneNormalVector accepts, the next array point replaces point1 if point1 coincides within
  /// 0.001 with point2 or point3, and replaces point2 otherwise. Points are the transformed
  /// xf_value of each data point.
  /// </summary>
  internal static void GetPolygonNormalVector (
   WelvirioObject array,
   WelvirioPoint normal_vector
  ) {
   WelvirioObject object_cs1, object_cs2, object_cs3;
   WelvirioPoint point1, point2, point3;
   int i;

   if (array.object_type == TYPE_POLYGON)
    array = ((WelvirioPolygon)array).pt_array;
   ((WelvirioDynArray)array).current_index = -1;
   object_cs1 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
   object_cs2 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
   object_cs3 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
   point1 = ((WelvirioGDataPoint)object_cs1).xf_value;
   point2 = ((WelvirioGDataPoint)object_cs2).xf_value;
   point3 = ((WelvirioGDataPoint)object_cs3).xf_value;

   // Each extra point consumed raises i by one, so with n points at most n - 3 replacements happen
   // before the size check ends the loop; with exactly 3 points none do.
   for (i = 3; ; i++) {
    if (GetPlaneNormalVector (point1, point2, point3,
     normal_vector, false) || i >= ((WelvirioDynArray)array).size)
     break;
    if (Math.Abs (point1.x - point2.x) < 0.001 &&
     Math.Abs (point1.y - point2.y) < 0.001 &&
     Math.Abs (point1.z - point2.z) < 0.001 ||
     Math.Abs (point1.x - point3.x) < 0.001 &&
     Math.Abs (point1.y - point3.y) < 0.001 &&
     Math.Abs (point1.z - point3.z) < 0.001) {
     object_cs1 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
     point1 = ((WelvirioGDataPoint)object_cs1).xf_value;
    } else {
     object_cs2 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
     point2 = ((WelvirioGDataPoint)object_cs2).xf_value;
    }
   }
   //Flip normal direction if the calculated z component is greater than 0
   if (normal_vector.z > 0.0) {
    normal_vector.x *= -1.0;
    normal_vector.y *= -1.0;
    normal_vector.z *= -1.0;
   }
  }

  /// <summary>
  /// Tries FindCircleGen with all six orderings of the three points, because the direct solve needs
  /// nonzero differences in a particular order, and returns the first nonzero mode: 1 for a circle,
  /// 2 for coincident or collinear points. Returns 0 if no ordering succeeds. On success point
  /// holds the center in x and y and the radius in z.
  /// </summary>
  internal static int FindCircle (
   WelvirioPoint point1,
   WelvirioPoint point2,
   WelvirioPoint point3,
   WelvirioPoint point
  ) {
   int mode;
   if ((mode = FindCircleGen (point1, point2, point3, point)) != 0 ||
    (mode = FindCircleGen (point1, point3, point2, point)) != 0 ||
    (mode = FindCircleGen (point2, point1, point3, point)) != 0 ||
    (mode = FindCircleGen (point2, point3, point1, point)) != 0 ||
    (mode = FindCircleGen (point3, point1, point2, point)) != 0 ||
    (mode = FindCircleGen (point3, point2, point1, point)) != 0)
    return mode;
   return 0;
  }

  /// <summary>
  /// Solves x^2 + y^2 + Dx + Ey + F = 0 through three points, with top playing E and c playing F.
  /// Example (1, 0), (0, 1), (-1, 0): h 1, j 1, i -1, k 1, l -2 and e = f = g = 1, so top 0, D 0, c
  /// -1, center (0, 0), m 4 and radius 1. The direct solve needs |h| and |l| of at least 0.001 and
  /// a non-negative m.
  /// </summary>
  internal static int FindCircleGen (
   WelvirioPoint point1,
   WelvirioPoint point2,
   WelvirioPoint point3,
   WelvirioPoint point
  ) {
   double e, f, g;
   double h, i, j, k;
   double l, m;

   //get the circle center and radius given three points on the circumference
   h = point1.x - point2.x;
   j = point2.x - point3.x;
   i = point1.y - point2.y;
   k = point2.y - point3.y;
   l = i * j - k * h;
   e = point1.x * point1.x + point1.y * point1.y;
   f = point2.x * point2.x + point2.y * point2.y;
   g = point3.x * point3.x + point3.y * point3.y;

   //Convert the three points to a circle x^2+y^2 + Dx + Ey + F = 0
   //with center at (-D/2,-E/2)
   if (Math.Abs (h) >= 0.001 &&
    Math.Abs (l) >= 0.001) {
    double top, c, D, cx, cy, R;

    top = ((f - g) * h + (f - e) * j) / l;
    D = (f - e - top * i) / h;
    c = -(e + D * point1.x + top * point1.y);
    cx = -D / 2.0;
    cy = -top / 2.0;

    m = D * D + top * top - 4.0 * c;
    if (!(m < 0.0)) {
     R = Math.Sqrt (m) / 2.0;
     point.x = cx;
     point.y = cy;
     point.z = R;
     return 1;
    }
   }

   // Collinear case, |l| below 0.001. If all points coincide within 1e-6, the result is point1
   // with radius 0. Otherwise the center is moved from the midpoint of point1 and point3 along the
   // perpendicular (fy, -fx) scaled by 1e6, with radius equal to the point1-point3 distance times
   // 1e6; for (0, 0) and (2, 0) that gives center (1, 2e6) and radius 2e6.
   if (Math.Abs (l) < 0.001) {
    if (Math.Abs (h) < 1e-06 &&
     Math.Abs (j) < 1e-06 &&
     Math.Abs (i) < 1e-06 &&
     Math.Abs (k) < 1e-06) {
     point.x = point1.x;
     point.y = point1.y;
     point.z = 0.0;
     return 2;
    } else {
     double fx, fy, dx, nx, ny;

     fx = point1.x - point3.x;
     fy = point1.y - point3.y;
     dx = Math.Sqrt (fx * fx + fy * fy);
     point.x = (point1.x + point3.x) / 2.0;
     point.y = (point1.y + point3.y) / 2.0;
     nx = fy;
     ny = -fx;
     point.x += nx / 1e-06;
     point.y += ny / 1e-06;
     point.z = dx / 1e-06;
     return 2;
    }
   }
   // Reached when the direct solve was skipped or gave a negative m while the points are not
   // collinear; FindCircle then tries another ordering.
   return 0;
  }

  /// <summary>
  /// Same search as GetPolygonNormalVector, but on world positions: each data value's xf_value is
  /// transformed by the matrix of the obj1 part of the first point's xform into pooled points,
  /// which are freed at the end. The final flip makes z non-negative, the opposite convention to
  /// GetPolygonNormalVector.
  /// </summary>
  internal static void GetPolygonWorldNormalVector (
   WelvirioObject array,
   WelvirioPoint normal_vector
  ) {
   WelvirioObject object_cs1, object_cs2, object_cs3, top_xform;
   WelvirioPoint point1 = (WelvirioPoint)GetCacheObject (CACHE_POINT);
   WelvirioPoint point2 = (WelvirioPoint)GetCacheObject (CACHE_POINT);
   WelvirioPoint point3 = (WelvirioPoint)GetCacheObject (CACHE_POINT);

   int i;
   if (array.object_type == TYPE_POLYGON)
    array = ((WelvirioPolygon)array).pt_array;
   ((WelvirioDynArray)array).current_index = -1;
   object_cs1 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
   object_cs2 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
   object_cs3 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
   top_xform = ((WelvirioXform) ((WelvirioXformed)object_cs1).xform).obj1;
   top_xform = ((WelvirioXform)top_xform).matrix;
   ((WelvirioMatrix)top_xform).mtTransformGPoint (((WelvirioGDataValue) ((WelvirioDataPoint)object_cs1).data_obj).xf_value, point1);
   ((WelvirioMatrix)top_xform).mtTransformGPoint (((WelvirioGDataValue) ((WelvirioDataPoint)object_cs2).data_obj).xf_value, point2);
   ((WelvirioMatrix)top_xform).mtTransformGPoint (((WelvirioGDataValue) ((WelvirioDataPoint)object_cs3).data_obj).xf_value, point3);

   for (i = 3; ; i++) {
    if (GetPlaneNormalVector (point1, point2, point3,
     normal_vector, false) || i >= ((WelvirioDynArray)array).size)
     break;
    if (Math.Abs (point1.x - point2.x) < 0.001 &&
     Math.Abs (point1.y - point2.y) < 0.001 &&
     Math.Abs (point1.z - point2.z) < 0.001 ||
     Math.Abs (point1.x - point3.x) < 0.001 &&
     Math.Abs (point1.y - point3.y) < 0.001 &&
     Math.Abs (point1.z - point3.z) < 0.001) {
     object_cs1 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
     ((WelvirioMatrix)top_xform).mtTransformGPoint (((WelvirioGDataValue) ((WelvirioDataPoint)object_cs1).data_obj).xf_value, point1);
    } else {
     object_cs2 = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
     ((WelvirioMatrix)top_xform).mtTransformGPoint (((WelvirioGDataValue) ((WelvirioDataPoint)object_cs2).data_obj).xf_value, point2);
    }
   }
   if (normal_vector.z < 0.0) {
    normal_vector.x *= -1.0;
    normal_vector.y *= -1.0;
    normal_vector.z *= -1.0;
   }
   if (point1 != null) {
    FreeCacheObject (point1, CACHE_POINT);
    point1 = null;
   }
   if (point2 != null) {
    FreeCacheObject (point2, CACHE_POINT);
    point2 = null;
   }
   if (point3 != null) {
    FreeCacheObject (point3, CACHE_POINT);
    point3 = null;
   }
  }

  /// <summary>
  /// Height of the polygon's plane at point's x and y. The plane passes through the first polygon
  /// point with the stored normal, so offset is -(n · p0) and z = -(nx x + ny y + offset) / nz.
  /// Example: normal (0, 0, 1) and first point at z 5 give offset -5 and result 5. Returns null
  /// when |nz| is below 1e-6, otherwise a pooled WelvirioDouble the caller may free with
  /// CACHE_DOUBLE.
  /// </summary>
  internal static WelvirioDouble ProjectPointZ (
   WelvirioObject polygon,
   WelvirioPoint point
  ) {
   WelvirioPoint normal_vector;
   double offset;
   WelvirioObject object_cs;
   normal_vector = ((WelvirioPolygon)polygon).normal_vector;
   if (Math.Abs (normal_vector.z) < 1e-06)
    return null;

   object_cs = (WelvirioObject)((WelvirioDynArray)((WelvirioPolygon)polygon).pt_array).array [0];
   offset = -normal_vector.x * ((WelvirioGDataPoint)object_cs).xf_value.x
     -normal_vector.y * ((WelvirioGDataPoint)object_cs).xf_value.y -normal_vector.z * ((WelvirioGDataPoint)object_cs).xf_value.z;
   return NewDoubleValue (-(normal_vector.x * point.x + normal_vector.y * point.y + offset) / normal_vector.z);
  }

  /// <summary>
  /// Only objects with obj_flags exactly 3 are changed: their visibility reference is dropped and
  /// the flags set to 0. Any other value leaves the object untouched.
  /// </summary>
  internal static void cpStripToSimple (WelvirioObject array) {
   if (array.obj_flags == 3) {
    ((WelvirioDrawable)array).visibility = null;
    array.obj_flags = 0;
   }
  }

  /* We need a max number of chars in a string in the array for things
     like tabular data with alignment */
  internal static int cpMaxStrLength (
   WelvirioObject object_cs
  ) {
   // Every element must be a data point whose data object is a string value; the length of its
   // transformed xf_value is compared. An empty container gives 0.
   WelvirioObject object_cs1;
   int i;
   int maxsize, size;
   if (object_cs.object_type == TYPE_LIST)
    ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).start;
   else
    ((WelvirioDynArray)object_cs).current_index = -1;
   maxsize = 0;
   for (i = 0; i < ((object_cs.object_type == TYPE_LIST) ?
       ((WelvirioList)object_cs).size : ((WelvirioDynArray)object_cs).size); i++) {
    object_cs1 = (object_cs.object_type != TYPE_LIST) ?
     (WelvirioObject)((WelvirioDynArray)object_cs).array [++((WelvirioDynArray)object_cs).current_index] :
     (WelvirioObject)((WelvirioList)object_cs).lsGetElemSetNext ();
    size = ((WelvirioSDataValue)((WelvirioDataPoint)object_cs1).data_obj).xf_value.Length;
    maxsize = (maxsize > size) ? maxsize : size;
   }
   return maxsize;
  }

  /* Finds the element in the array and deletes it */
  internal static bool cpDeleteObject (WelvirioObject array,
   Object object_cs
  ) {
   // Delete runs only after Find succeeds; when the object is not in the container, an error is
   // reported and false returned without deleting anything.
   if (((WelvirioContainer)array).Find (object_cs, 0, 0, null, 0, 0) == null) {
    WelvirioGlobal.ErrorHandler ("Can't delete from a group.", INTERNAL_ERROR, null);
    return false;
   }
   return ((WelvirioContainer)array).Delete (3, 0, null, false, null, null);
  }

  /* Get w->d transform of the drawing viewport*/
  internal static WelvirioObject GetDrawingMatrix (
   WelvirioObject drawing_vp
  ) {
   // Takes element 1 of the xform vector of the viewport's drawn object and returns its matrix,
   // which belongs to that xform; CreateDrawingInversedMatrix below returns a new inverse that the
   // caller owns.
   WelvirioObject xform;
   xform = ((WelvirioXformed)((WelvirioViewport)drawing_vp).drawn_obj).xform;
   xform = (WelvirioObject)((WelvirioVector)xform).array [1];
   xform = ((WelvirioXform)xform).matrix;
   return xform;
  }

  /* Get d->w transform of the drawing viewport */
  internal static WelvirioObject CreateDrawingInversedMatrix (
   WelvirioObject drawing_vp
  ) {
   return ((WelvirioMatrix)GetDrawingMatrix (drawing_vp)).mtCreateInversed ();
  }

  internal static WelvirioObject obPolygon (
   WelvirioObject object_cs
  ) {
   // Maps shape objects to the polygon that carries their points: a polygon is returned as is, an
   // edge is resolved recursively through its drawn object, and the other listed shapes return
   // their polygon_obj. Null input and any other type give null.
   if (object_cs != null)
    switch (object_cs.object_type) {
     case TYPE_POLYGON:
      return object_cs;
     case TYPE_PARALLELOGRAM:
      return ((WelvirioParallelogram)object_cs).polygon_obj;
     case TYPE_EDGE:
      return obPolygon (((WelvirioEdge)object_cs).drawn_obj);
     case TYPE_SPLINE:
      return ((WelvirioSpline)object_cs).polygon_obj;
     case TYPE_POLYLINE:
      return ((WelvirioPolyline)object_cs).polygon_obj;
     case TYPE_ARC:
      return ((WelvirioArc)object_cs).polygon_obj;
     case TYPE_ROUNDED:
      return ((WelvirioRounded)object_cs).polygon_obj;
     default:
      break;
    }
   return null;
  }

  internal static bool obSetVisibility (
   WelvirioObject object_cs,
   int visibility,
   WelvirioObject hierarchy_root
  ) {
   WelvirioObject point, value;
   int val;
   if (object_cs == null) {
    WelvirioGlobal.ErrorHandler ("Null object", INTERNAL_ERROR, null);
    return false;
   }

   // The requested and the stored visibility are both collapsed to 0 or 1, so 5 and 1 count as
   // equal. Returns false and sends no change when they match. Otherwise the value is written into
   // the data value behind the visibility point and the change is sent: with msChange when
   // hierarchy_root is null, or with obChangeUntilGen up to hierarchy_root.
   if (visibility != 0)
    visibility = 1;
   point = ((WelvirioDrawable)object_cs).visibility;
   value = ((WelvirioDataPoint)point).data_obj;
   val = (int)((WelvirioDDataValue)value).value;
   if (val != 0)
    val = 1;
   if (val == visibility)
    return false;
   ((WelvirioDDataValue)value).value = visibility;
   if (hierarchy_root == null)
    WelvirioMessage.msChange (value);
   else
    value.obChangeUntilGen (null, hierarchy_root);
   return true;
  }

  /// <summary>
  /// True only when the WelvirioCompressFormat setting equals compressed, ignoring case; a missing
  /// setting gives false.
  /// </summary>
  internal static bool GetCompressFormat () {
   String format = (String)WelvirioResUtil.obGetTypedResourceGen (WelvirioGlobal.config_array, "WelvirioCompressFormat",
    STRING_RESOURCE, true, false, false);
   return format != null &&
    format.Equals ("compressed", StringComparison.OrdinalIgnoreCase);
  }

  /// <summary>
  /// Binary only when WelvirioSaveFormat is binary in any letter case; any other value, a missing
  /// one included, gives ASCII.
  /// </summary>
  internal static int GetSaveFormat () {
   String format = (String)WelvirioResUtil.obGetTypedResourceGen (WelvirioGlobal.config_array, "WelvirioSaveFormat",
    STRING_RESOURCE, true, false, false);
   return (format != null && format.Equals ("binary", StringComparison.OrdinalIgnoreCase)) ?
    BINARY_FORMAT : ASCII_FORMAT; /* ASCII by default */
  }

  internal static int StringToSaveFormat (String string_cs,
   int save_format_version
  ) {
   // Case-sensitive: only the exact upper-case names match, so ascii gives UNDEFINED_FORMAT.
   if (string_cs.Equals ("ASCII", StringComparison.Ordinal))
    return ASCII_FORMAT;
   else if (string_cs.Equals ("BINARY", StringComparison.Ordinal))
    return BINARY_FORMAT;
   else if (string_cs.Equals ("EXTENDED", StringComparison.Ordinal))
    return EXTENDED_FORMAT;
   else
    return UNDEFINED_FORMAT;
  }

  /// <summary>
  /// Inverse of StringToSaveFormat for the three named formats; any other code, UNDEFINED_FORMAT
  /// included, reports an error and returns null.
  /// </summary>
  internal static String SaveFormatToString (int mode) {
   switch (mode) {
    case BINARY_FORMAT:
     return "BINARY";
    case ASCII_FORMAT:
     return "ASCII";
    case EXTENDED_FORMAT:
     return "EXTENDED";
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.",
      INTERNAL_ERROR, null);
     return null;
   }
  }

  internal static Encoding GetDefaultCharset () {
   String default_encoding = (String)WelvirioResUtil.obGetTypedResourceGen (
    WelvirioGlobal.config_array, "WelvirioDefaultEncodingName", /* Resource name */
    STRING_RESOURCE, true, false, false);
   // An empty WelvirioDefaultEncodingName counts as no encoding, like a missing one; both give
   // null, and the readers and writers in this class then use their own default.
   if (default_encoding != null && default_encoding.Length == 0)
    default_encoding = null; /* Specifies no encoding */

   if (default_encoding == null)
    return null;
   try {
    // Encoding.GetEncoding throws ArgumentException for an unknown name; that is reported as a
    // user error and null is returned.
    return Encoding.GetEncoding (default_encoding);
   } catch (ArgumentException e) {
    WelvirioGlobal.ErrorHandler ("Invalid encoding name: " + default_encoding +
     "\nException message: " + e.Message, USER_ERROR, null);
    return null;
   }
  }

  internal static bool CheckSavedVersion (int mode,
   int save_format_version
  ) {
   // Only BINARY and ASCII pass the first check. A version is accepted when it is at most 99,
   // except version 22 in ASCII. Examples: (ASCII, 21) and (BINARY, 22) pass, while (ASCII, 22)
   // and (ASCII, 100) report the mismatch and return false.
   bool ok = false;
   if (mode != BINARY_FORMAT && mode != ASCII_FORMAT) {
    WelvirioGlobal.ErrorHandler ("Only BINARY and ASCII save formats are supported " +
     "for Java.",
     USER_ERROR, null);
    return false;
   }
   if (save_format_version <= 99) {
    if (save_format_version != 22 || mode != ASCII_FORMAT)
     ok = true;
   }
   if (!ok)
    WelvirioGlobal.ErrorHandler (
     "Versions mismatch. Use EXTENDED format to import files into the older versions, " +
     "then save using the ASCII format.",
     USER_ERROR, null);
   return ok;
  }

  /* Sets up the object. Returns false if the object was not set up
     before the call. */
  internal static bool SetupObject (WelvirioObject object_cs) {
   // msHISetup runs only for an object not yet set up, and msDISetup runs in every case. Callers
   // that get false undo the temporary setup with obSoftResetLong(false) when done, as
   // CreateXformMatrix does.
   bool full_setup;
   if (!object_cs.is_setup) {
    full_setup = false;
    WelvirioMessage.msHISetup (object_cs);
   } else
    full_setup = true;
   WelvirioMessage.msDISetup (object_cs);
   return full_setup;
  }

  /// <summary>
  /// Sets up the xform so its matrix is computed and takes the matrix reference, then soft-resets
  /// the xform again if this call did the setup, leaving its setup state as it was.
  /// </summary>
  internal static WelvirioObject CreateXformMatrix (WelvirioObject xform) {
   WelvirioObject xf_matrix;
   bool full_setup;
   full_setup = SetupObject (xform);
   xf_matrix = ((WelvirioXform)xform).matrix;
   if (!full_setup)
    xform.obSoftResetLong (false);
   return xf_matrix;
  }

  /// <summary>
  /// Finds the matrix that maps coordinates of the chosen coordinate type to drawing output.
  /// coord_type 1 gives the viewport's screen matrix and 2 its drawing matrix; 3 and 4 resolve from
  /// the object or its parent. The result may be a matrix owned by an object, a new matrix, or,
  /// with use_gis_xform, an xform that is not a matrix, so callers test object_type against
  /// TYPE_MATRIX before treating it as one.
  /// </summary>
  internal static WelvirioObject
  CreateObjectDrawingMatrix (
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type,
   bool use_gis_xform
  ) {
   WelvirioObject xform, obj1, clip_parent;
   bool got_parent_drawn_obj_xform = false;

   // clip_parent is the object whose flag and xform can answer the request: a point's parent, a
   // data value's grandparent through parent, or the object itself.
   if (object_cs != null) {
    switch (object_cs.object_type) {
     case TYPE_POINT:
      clip_parent = object_cs.parent;
      break;
     case TYPE_DATA:
      clip_parent = parent;
      if (clip_parent != null)
       clip_parent = clip_parent.parent;
      break;
     default:
      clip_parent = object_cs;
      break;
    }
   } else
    clip_parent = object_cs;
   // got_parent_drawn_obj_xform decides whether the answer is read from clip_parent's own xform:
   // for type 4 when clip_parent has a008a set, for type 3 when parent has it, in which case
   // parent becomes clip_parent. Types 1 and 2 never take this route.
   switch (coord_type) {
    case 1:
     got_parent_drawn_obj_xform = false;
     break;
    case 2:
     got_parent_drawn_obj_xform = false;
     break;
    case 4:
     got_parent_drawn_obj_xform = (clip_parent != null && clip_parent.a008a);
     break;
    case 3:
     if (parent != null && parent.a008a) {
      clip_parent = parent;
      got_parent_drawn_obj_xform = true;
     } else
      got_parent_drawn_obj_xform = false;
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
     break;
   }

   // Element 1 of the xform vector is used; with use_gis_xform the xform itself is returned, so a
   // non-matrix xform is not reduced to a matrix.
   if (got_parent_drawn_obj_xform) {
    xform = ((WelvirioXformed)clip_parent).xform;
    xform = (WelvirioObject)((WelvirioVector)xform).array [1];
    if (!use_gis_xform)
     xform = ((WelvirioXform)xform).matrix;
    return xform;
   }
   switch (coord_type) {
    case 1:
     return GetScreenMatrix (viewport);
    case 2:
     return GetDrawingMatrix (viewport);
    case 4:
     // Under type 4, object type 11 takes the drawing matrix of the current drawing area viewport;
     // any other object continues below with object_cs itself.
     if (object_cs != null && object_cs.object_type == 11)
      return GetDrawingMatrix (WelvirioGlobal.drawing_area_vp);
     break;
    case 3:
     // coord_flag 1 or 2 yields a new matrix configured by mtSetScreenXform from that flag; 0
     // continues below with the parent object.
     if (object_cs != null)
      switch (object_cs.coord_flag) {
       case 0:
        break;
       case 1:
       case 2:
        WelvirioObject screen_matrix = WelvirioMatrix.CreateMatrix (1,
         null, null, null);
        ((WelvirioMatrix)screen_matrix).mtSetScreenXform (object_cs.coord_flag);
        return screen_matrix;
       default:
        WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
        break;
      }
     object_cs = parent;
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
     break;
   }
   /* If we are here, bounds in obj or parent coords were requested,
    but no bounds provided. */
   if (object_cs == null) {
    // Reaching here with no object reports an internal error and falls back to the drawing matrix
    // of viewport, or of the drawing area when viewport is null.
    WelvirioGlobal.ErrorHandler ("No object for obj/parent coord. system.",
     INTERNAL_ERROR, null);
    if (viewport == null)
     viewport = WelvirioGlobal.drawing_area_vp;
    return GetDrawingMatrix (viewport);
   }

   // A point uses its own xform's matrix and falls back to the drawing matrix. A data value uses
   // its parent's matrix, concatenated with the value's own a030b matrix into a new matrix when
   // present. Anything else uses element 1 of its xform vector, or a new unit matrix when that
   // element is null.
   switch (object_cs.object_type) {
    case TYPE_POINT:
     xform = ((WelvirioXformed)object_cs).xform;
     if (xform != null)
      return ((WelvirioXform)xform).matrix;

     if (viewport == null)
      viewport = WelvirioGlobal.drawing_area_vp;
     return CreateObjectDrawingMatrix (viewport, null, null,
      2, false);
    case TYPE_DATA:
     xform = ((WelvirioXformed)parent).xform;
     if (xform != null)
      xform = ((WelvirioXform)xform).matrix;
     else {
      if (viewport == null)
       viewport = WelvirioGlobal.drawing_area_vp;
      xform = CreateObjectDrawingMatrix (viewport, null, null,
       2, false);
     }
     if (object_cs.a030b != null)
      return WelvirioMatrix.CreateMatrix (XF_CONCATENATE,
       ((WelvirioXform)object_cs.a030b).matrix, xform, null);
     else
      return xform;
    default:
     obj1 = ((WelvirioXformed)object_cs).xform;
     obj1 = (WelvirioObject)((WelvirioVector)obj1).array [1];
     if (obj1 == null) {
      WelvirioGlobal.ErrorHandler ("Null concat, using UNIT_XF",
       INTERNAL_ERROR, null);
      return WelvirioMatrix.CreateMatrix (1, null, null, null);
     }
     return ((WelvirioXform)obj1).matrix;
   }
  }

  /// <summary>
  /// Inverse of CreateObjectDrawingMatrix's result, as a new matrix the caller frees with
  /// CACHE_MATRIX. When use_gis_xform yields a non-matrix xform, it is returned uninverted, and
  /// callers use that xform's inverse-transform methods instead.
  /// </summary>
  private static WelvirioObject
  CreateObjectInversedMatrix (
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type,
   bool use_gis_xform
  ) {
   WelvirioObject xform = CreateObjectDrawingMatrix (viewport, object_cs, parent,
    coord_type, use_gis_xform);
   if (use_gis_xform && xform.object_type != TYPE_MATRIX)
    return xform;
   return ((WelvirioMatrix)xform).mtCreateInversed ();
  }

  /// <summary>
  /// Converts dp's screen position, its xf_value, back into its data value. The screen position is
  /// saved in a pooled point first, because the matrix path leaves its result in dp.xf_value, and
  /// it is restored at the end, so only the data value changes.
  /// </summary>
  internal static void
  ScreenPointToPoint (
   WelvirioObject dp,
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type
  ) {
   WelvirioObject xform;
   WelvirioPoint point = (WelvirioPoint)GetCacheObject (CACHE_POINT);
   xform = CreateObjectInversedMatrix (viewport, object_cs, parent,
    coord_type, true);

   point.CopyFrom (((WelvirioGDataPoint)dp).xf_value);
   // Matrix path: the screen position is fed through the data value's xf_value, transformed, and
   // the result copied into value; the inverse matrix was created for this call, so it is freed.
   if (xform.object_type == TYPE_MATRIX) {
    ((WelvirioGDataValue)((WelvirioDataPoint)dp).data_obj).xf_value.CopyFrom (
     ((WelvirioGDataPoint)dp).xf_value);
    ((WelvirioMatrix)xform).mtTransformGData (dp);
    ((WelvirioGDataValue)((WelvirioDataPoint)dp).data_obj).value.CopyFrom (
     ((WelvirioGDataPoint)dp).xf_value);
    if (xform != null) {
     FreeCacheObject (xform, CACHE_MATRIX);
     xform = null;
    }
   } else
    ((WelvirioXform)xform).xfTransformGISPointDPInv (dp);

   ((WelvirioGDataPoint)dp).xf_value.CopyFrom (point);
   if (point != null) {
    FreeCacheObject (point, CACHE_POINT);
    point = null;
   }
  }

  internal static void
  PointToScreenPoint (
   WelvirioObject dp,
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type
  ) {
   // Forward counterpart: computes dp.xf_value from the data value. A value without an a030b xform
   // first copies value into xf_value; a shared one must already have its display setup done, or
   // an internal error is reported. The drawing matrix may belong to an object, so it is not
   // freed.
   WelvirioObject xform = CreateObjectDrawingMatrix (viewport, object_cs, parent,
    coord_type, true);
   WelvirioObject data_obj = ((WelvirioDataPoint)dp).data_obj;

   if (data_obj.a030b == null)
    ((WelvirioGDataValue)data_obj).xf_value.CopyFrom (((WelvirioGDataValue)data_obj).value);
   else if (!data_obj.display_setup_done)
    WelvirioGlobal.ErrorHandler ("Shared point is not set.", INTERNAL_ERROR, null);
   if (xform.object_type == TYPE_MATRIX)
    ((WelvirioMatrix)xform).mtTransformGData (dp);
   else
    ((WelvirioXform)xform).xfTransformGISPoint (
     ((WelvirioGDataValue)((WelvirioDataPoint)dp).data_obj).xf_value,
     ((WelvirioGDataPoint)dp).xf_value);
  }

  internal static void
  ScreenPointToPoint (
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type,
   WelvirioPoint in_point,
   WelvirioPoint out_point
  ) {
   if (coord_type == 0) {
    /* For this coord. space just copy the point, no xform needed */
    out_point.CopyFrom (in_point);
    return;
   }
   // coord_type 0 was handled above as already being in screen space. Otherwise in_point is mapped
   // through the inverse drawing matrix, which is freed when it is a matrix, or through the GIS
   // xform's inverse transform.
   WelvirioObject xform = CreateObjectInversedMatrix (viewport, object_cs,
    parent, coord_type, true);
   if (xform.object_type == TYPE_MATRIX) {
    ((WelvirioMatrix)xform).mtTransformGPoint (in_point, out_point);
    if (xform != null) {
     FreeCacheObject (xform, CACHE_MATRIX);
     xform = null;
    }
   } else
    ((WelvirioXform)xform).xfTransformGISPointInv (in_point, out_point);
  }

  internal static void
  PointToScreenPoint (
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type,
   WelvirioPoint in_point,
   WelvirioPoint out_point
  ) {
   if (coord_type == 0) {
    /* For this coord. space just copy the point, no xform needed */
    out_point.CopyFrom (in_point);
    return;
   }
   // Forward point variant: in_point goes to screen space through the drawing matrix or the GIS
   // xform; nothing is freed, because the result of CreateObjectDrawingMatrix may belong to an
   // object.
   WelvirioObject xform = CreateObjectDrawingMatrix (viewport, object_cs,
    parent, coord_type, true);
   if (xform.object_type == TYPE_MATRIX)
    ((WelvirioMatrix)xform).mtTransformGPoint (in_point, out_point);
   else
    ((WelvirioXform)xform).xfTransformGISPoint (in_point, out_point);
  }

  /// <summary>
  /// The matrix of the viewport screen's screen xform, owned by that xform;
  /// CreateScreenInversedMatrix returns a new inverse.
  /// </summary>
  internal static WelvirioObject GetScreenMatrix (WelvirioObject viewport) {
   WelvirioObject xform = ((WelvirioViewport)viewport).screen;
   xform = ((WelvirioScreen)xform).screen_xform;
   return ((WelvirioXform)xform).matrix;
  }

  internal static WelvirioObject CreateScreenInversedMatrix (WelvirioObject viewport) {
   return ((WelvirioMatrix)GetScreenMatrix (viewport)).mtCreateInversed ();
  }

  /* Normalizes the print layout to the 0->1 range and returns
     its origin and size. */
  internal static void GetPrintInfo (
   WelvirioCube rval_box
  ) {
   // The corners of WelvirioGlobal.ps_layout are first ordered so that p1 holds the minimum, and
   // written back to the global. Each coordinate is then mapped from -1000..1000 to 0..1, and the
   // result is origin x, origin y measured from the top (1 minus the upper y), width and height.
   // Example: layout (-500, -1000) to (500, 0) gives x 0.25..0.75 and y 0..0.5, so rval_box p1 is
   // (0.25, 0.5) and p2 is (0.5, 0.5).
   WelvirioCube box = (WelvirioCube)GetCacheObject (CACHE_CUBE);

   if (WelvirioGlobal.ps_layout.p1.x < WelvirioGlobal.ps_layout.p2.x) {
    box.p1.x = WelvirioGlobal.ps_layout.p1.x;
    box.p2.x = WelvirioGlobal.ps_layout.p2.x;
   } else {
    box.p1.x = WelvirioGlobal.ps_layout.p2.x;
    box.p2.x = WelvirioGlobal.ps_layout.p1.x;
   }

   if (WelvirioGlobal.ps_layout.p1.y < WelvirioGlobal.ps_layout.p2.y) {
    box.p1.y = WelvirioGlobal.ps_layout.p1.y;
    box.p2.y = WelvirioGlobal.ps_layout.p2.y;
   } else {
    box.p1.y = WelvirioGlobal.ps_layout.p2.y;
    box.p2.y = WelvirioGlobal.ps_layout.p1.y;
   }
   WelvirioGlobal.ps_layout.p1.CopyFrom (box.p1);
   WelvirioGlobal.ps_layout.p2.CopyFrom (box.p2);

   box.p1.x = (box.p1.x + 1000.0) / 2000.0;
   box.p2.x = (box.p2.x + 1000.0) / 2000.0;
   box.p1.y = (box.p1.y + 1000.0) / 2000.0;
   box.p2.y = (box.p2.y + 1000.0) / 2000.0;

   rval_box.p1.x = box.p1.x;
   rval_box.p1.y = 1.0 - box.p2.y;
   rval_box.p2.x = box.p2.x - box.p1.x;
   rval_box.p2.y = box.p2.y - box.p1.y;

   if (box != null) {
    FreeCacheObject (box, CACHE_CUBE);
    box = null;
   }
  }

  internal static void SetInitialSizePersistent (
   WelvirioObject viewport,
   String res_name,
   bool value
  ) {
   // With res_name, the viewport is first resolved as an object resource of viewport, and a
   // missing resource changes nothing. The flag is written to was_mapped_once of the viewport's
   // screen.
   if (res_name != null)
    viewport = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen (viewport, res_name,
     OBJECT_RESOURCE, true, false, false);
   if (viewport != null)
    ((WelvirioScreen)((WelvirioViewport)viewport).screen).was_mapped_once = value;
  }
  ////////////////////////////    XFORM FUNCTIONS    ////////////////////////////

  internal static void obAddXform (
   WelvirioObject object_cs,
   WelvirioObject new_xform,
   int where_to_add,
   bool merge
  ) {
   // Adds new_xform to the object's a030b xform. Without merge, both are wrapped in a new
   // concatenation: where_to_add 0 keeps the existing xform as obj1 and the new one as obj2, and 1
   // does the reverse. With merge, new_xform's matrix is folded in place into the existing matrix
   // at that end, so no node is added. An object without an xform simply takes new_xform.
   if (merge) {
    // merge is rechecked and stays true only when obAddXformMerging finds a compatible matrix at
    // the chosen end.
    merge = obAddXformMerging (object_cs, ((WelvirioXform)new_xform).type,
     ((WelvirioXform)new_xform).special, where_to_add);
   }
   WelvirioObject xform = object_cs.a030b;
   if (xform != null) {
    WelvirioObject concat;
    switch (where_to_add) {
     case 0:
      if (!merge) {
       concat = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF,
        xform, new_xform);
       object_cs.a030b = concat;
      } else
       if (((WelvirioXform)xform).type == XF_MATRIX) {
       FillFirstMatrixWithConcat (((WelvirioXform)xform).obj1,
        ((WelvirioXform)new_xform).obj1);
      } else {
       // The top of a concatenation chain is reached through obj2, the side that where_to_add 0
       // adds to.
       xform = FindTopXform (xform);
       FillFirstMatrixWithConcat (((WelvirioXform)xform).obj1,
        ((WelvirioXform)new_xform).obj1);
      }
      break;
     case 1:
      if (!merge) {
       concat = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF,
        new_xform, xform);
       object_cs.a030b = concat;
      } else
       if (((WelvirioXform)xform).type == XF_MATRIX) {
       FillSecondMatrixWithConcat (((WelvirioXform)new_xform).obj1,
        ((WelvirioXform)xform).obj1);
      } else {
       // The bottom is reached through obj1, the side that where_to_add 1 adds to.
       xform = FindBottomXform (xform);
       FillSecondMatrixWithConcat (((WelvirioXform)new_xform).obj1,
        ((WelvirioXform)xform).obj1);
      }
      break;
     default:
      WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
      break;
    }
   } else {
    object_cs.a030b = new_xform;
   }
  }

  /// <summary>
  /// True only when the new xform is a matrix and the end of the existing xform it would join is
  /// also a matrix with the same special flag: a lone matrix is compared directly, and a
  /// concatenation is walked to its top for 0 or its bottom for 1. An invalid where_to_add leaves
  /// next_xform on the concatenation itself, so the result is false.
  /// </summary>
  internal static bool obAddXformMerging (
   WelvirioObject object_cs,
   int type,
   bool special,
   int where_to_add
  ) {
   WelvirioObject next_xform, xform;

   if (type == XF_MATRIX) {
    next_xform = object_cs.a030b;
    xform = next_xform;
    if (next_xform == null ||
     ((WelvirioXform)xform).type != XF_MATRIX &&
     ((WelvirioXform)xform).type != XF_CONCATENATE)
     return false;
   } else
    return false;
   if (((WelvirioXform)xform).type == XF_MATRIX) {
    return ((WelvirioXform)xform).special == special;
   }
   switch (where_to_add) {
    case 0:
     next_xform = FindTopXform (xform);
     break;
    case 1:
     next_xform = FindBottomXform (xform);
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
     break;
   }
   return ((WelvirioXform)next_xform).type == XF_MATRIX &&
    ((WelvirioXform)next_xform).special == special;
  }

  /// <summary>
  /// Follows obj2 of each concatenation until a non-concatenation is reached; null stays null.
  /// FindBottomXform below does the same through obj1.
  /// </summary>
  internal static WelvirioObject FindTopXform (WelvirioObject xform) {
   while (xform != null && ((WelvirioXform)xform).type == XF_CONCATENATE)
    xform = ((WelvirioXform)xform).obj2;
   return xform;
  }

  internal static WelvirioObject FindBottomXform (WelvirioObject xform) {
   while (xform != null && ((WelvirioXform)xform).type == XF_CONCATENATE)
    xform = ((WelvirioXform)xform).obj1;
   return xform;
  }

  /// <summary>
  /// Overwrites matrix1 with the concatenation of matrix1 and matrix2, in that order, notifies the
  /// change, and returns the temporary product to the pool. FillSecondMatrixWithConcat computes the
  /// same product but stores it into matrix2.
  /// </summary>
  internal static void FillFirstMatrixWithConcat (
   WelvirioObject matrix1,
   WelvirioObject matrix2
  ) {
   WelvirioObject tmp_matrix;
   tmp_matrix = WelvirioMatrix.CreateMatrix (XF_CONCATENATE, matrix1,
    matrix2, null);
   ((WelvirioMatrix)matrix1).CopyMatrix (tmp_matrix);
   WelvirioMessage.msChange (matrix1);
   if (tmp_matrix != null) {
    FreeCacheObject (tmp_matrix, CACHE_MATRIX);
    tmp_matrix = null;
   }
  }

  internal static void FillSecondMatrixWithConcat (
   WelvirioObject matrix1,
   WelvirioObject matrix2
  ) {
   WelvirioObject tmp_matrix;
   tmp_matrix = WelvirioMatrix.CreateMatrix (XF_CONCATENATE, matrix1,
    matrix2, null);
   ((WelvirioMatrix)matrix2).CopyMatrix (tmp_matrix);
   WelvirioMessage.msChange (matrix2);
   if (tmp_matrix != null) {
    FreeCacheObject (tmp_matrix, CACHE_MATRIX);
    tmp_matrix = null;
   }
  }

  /// <summary>
  /// Types 3 and 4 are already relative to the object and pass through. Types 0 to 2 are converted
  /// to a screen xform, then back into type 3 coordinates of the object.
  /// </summary>
  private static
  WelvirioObject XformToObjectDrawingXform (
   WelvirioObject xform,
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type
  ) {
   WelvirioObject screen_xform;
   switch (coord_type) {
    case 3:
    case 4:
     return xform;
    case 0:
    case 1:
    case 2:
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
     break;
   }
   screen_xform = XformToScreenXform (xform, viewport, object_cs, parent,
    coord_type);
   return ScreenXformToXform (screen_xform, viewport, object_cs,
    parent, 3);
  }

  /* Creates a new xform with the matrix holding the same values as
     the one of the parameter. */
  internal static WelvirioObject CreateXformMatrixXform (
   WelvirioObject xform
  ) {
   // A matrix xform is returned as is, the same object rather than a copy. Any other xform is set
   // up so its matrix is evaluated, that matrix is cloned into a new MATRIX_XF, and the original's
   // setup state is restored.
   if (((WelvirioXform)xform).type == XF_MATRIX)
    return xform; /* No concat - no conversion */
   WelvirioObject matrix;
   WelvirioObject new_xform;
   bool full_setup;
   full_setup = SetupObject (xform);
   matrix = ((WelvirioXform)xform).matrix == null ? null :
     ((WelvirioXform)xform).matrix.obCloneTop (2, null);
   new_xform = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, matrix, (WelvirioObject)null);
   if (!full_setup)
    xform.obSoftResetLong (false);
   return new_xform;
  }

  internal static bool AddMatrixXform (WelvirioObject xform,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type,
   bool mark_special
  ) {
   // Flattens xform to a single matrix xform before adding it, so that AddXform can merge it into
   // an existing matrix.
   WelvirioObject matrix_xform;
   matrix_xform = CreateXformMatrixXform (xform);
   return AddXform (matrix_xform, object_cs, parent, coord_type, mark_special);
  }

  /// <summary>
  /// Applies new_xform to object_cs in the given coordinate type. Returns true when the object's
  /// xform structure was rebuilt (reset, extended and set up again), and false when the change was
  /// merged into an existing matrix or handled by the reference path.
  /// </summary>
  internal static bool
  AddXform (
   WelvirioObject new_xform,
   WelvirioObject object_cs,
   WelvirioObject parent /* Pass null if not needed */,
   int coord_type,
   bool mark_special
  ) {
   WelvirioObject xform, screen_xform, vp_parent;
   int where_to_add = 0;
   bool merge;

   // Only coordinate type 4 adds at the bottom end, the obj1 side; all other types add at the top.
   switch (coord_type) {
    case 0:
    case 1:
    case 2:
    case 3:
     where_to_add = 0;
     break;
    case 4:
     where_to_add = 1;
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR, null);
     break;
   }
   // A non-fixed-size reference of a type other than 3 receiving a matrix: its anchor point is
   // moved through the screen xform, and the coordinate origin is shifted back by the same amount,
   // so an anchor moving from x 10 to 15 lowers the origin x by 5. The xform is then rewritten in
   // the holder's type 4 coordinates and folded into the reference's a030b matrix.
   if (((WelvirioXform)new_xform).type == XF_MATRIX && object_cs.object_type == TYPE_REFERENCE &&
      !((WelvirioReference)object_cs).fixed_size && ((WelvirioReference)object_cs).type != 3) {
    screen_xform = XformToScreenXform (new_xform, WelvirioGlobal.drawing_area_vp,
     object_cs, parent, coord_type);
    WelvirioPoint origin;
    WelvirioObject oref;
    origin = (WelvirioPoint)GetCacheObject (CACHE_POINT);
    oref = ((WelvirioReference)object_cs).point_obj;
    origin.CopyFrom (((WelvirioGDataValue)((WelvirioDataPoint)oref).data_obj).xf_value);
    ScreenXformPoint (oref, screen_xform, null,
     oref, false, false, null);
    WelvirioHUtil.obPartialDISetup (oref,
     WelvirioHUtil.obGetParent (oref));
    ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioReference)object_cs).coord_origin_obj).data_obj).value.x +=
     origin.x - ((WelvirioGDataValue)((WelvirioDataPoint)oref).data_obj).xf_value.x;
    ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioReference)object_cs).coord_origin_obj).data_obj).value.y +=
     origin.y - ((WelvirioGDataValue)((WelvirioDataPoint)oref).data_obj).xf_value.y;
    ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioReference)object_cs).coord_origin_obj).data_obj).value.z +=
     origin.z - ((WelvirioGDataValue)((WelvirioDataPoint)oref).data_obj).xf_value.z;
    WelvirioMessage.msChange (((WelvirioDataPoint)((WelvirioReference)object_cs).coord_origin_obj).data_obj);
    if (origin != null) {
     FreeCacheObject (origin, CACHE_POINT);
     origin = null;
    }
    xform = ScreenXformToXform (screen_xform, WelvirioGlobal.drawing_area_vp,
      ((WelvirioReference)object_cs).holder_obj,
      object_cs, 4);
    FillSecondMatrixWithConcat (((WelvirioXform)xform).obj1,
      ((WelvirioXform)((WelvirioReference)object_cs).a030b).obj1);
    return false;
   }

   screen_xform = XformToObjectDrawingXform (new_xform, WelvirioGlobal.drawing_area_vp,
    object_cs, parent, coord_type);
   // mark_special is set on the converted xform, so obAddXformMerging merges it only with matrices
   // carrying the same flag.
   if (mark_special)
    ((WelvirioXform)screen_xform).special = true;
   merge = obAddXformMerging (object_cs, ((WelvirioXform)screen_xform).type,
    ((WelvirioXform)screen_xform).special, where_to_add);
   if (merge) {
    obAddXform (object_cs, screen_xform, where_to_add, merge);
    return false;
   }
   // From here the xform chain is rebuilt: the affected object is reset, the xform added, and the
   // object set up again. The drawn object of a viewport is handled by resetting and setting up
   // the viewport itself under its parent.
   WelvirioMessage.msChange (object_cs);
   switch (object_cs.object_type) {
    case TYPE_DATA:
     if (object_cs.a030b != null)
      WelvirioHUtil.obResetFromParent (object_cs.a030b, object_cs);
     obAddXform (object_cs, screen_xform, where_to_add, merge);
     WelvirioHUtil.obPartialSetup (object_cs.a030b, object_cs);
     break;
    default:
     if (parent != null && parent.object_type == TYPE_VIEWPORT &&
      object_cs == ((WelvirioViewport)parent).drawn_obj) {
      vp_parent = WelvirioHUtil.obGetParent (parent);
      parent.obSoftResetLong (false);
      obAddXform (object_cs, screen_xform, where_to_add, merge);
      WelvirioHUtil.obPartialSetup (parent, vp_parent);
     } else {
      object_cs.obSoftResetLong (false);
      obAddXform (object_cs, screen_xform, where_to_add, merge);
      WelvirioHUtil.obPartialSetup (object_cs, parent);
     }
     break;
   }
   return true;
  }

  /// <summary>
  /// Transforms the object's points with xform given in coord_type. Passes repeat while offset
  /// xforms still need processing, counting passes, and the marked flags of touched points are
  /// cleared at the end.
  /// </summary>
  internal static void ScreenXformObject (
   WelvirioObject xform,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type
  ) {
   WelvirioObject viewport, screen_xform, matrix_xform, matrix;

   bool full_setup;
   // The xform's matrix is copied into a fresh matrix xform, so the conversions below work on a
   // copy, and the original's setup state is then restored.
   full_setup = SetupObject (xform);

   matrix = ((WelvirioXform)xform).matrix == null ? null :
     ((WelvirioXform)xform).matrix.obCloneTop (2, null);
   matrix_xform = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF, matrix, (WelvirioObject)null);
   if (!full_setup)
    xform.obSoftResetLong (false);

   // A data value has no viewport of its own, so its parent's is used; likewise the traversal
   // below starts at the parent and that parent's parent.
   if (object_cs.object_type == TYPE_DATA)
    viewport = WelvirioViewport.obGetViewport (parent);
   else
    viewport = WelvirioViewport.obGetViewport (object_cs);

   screen_xform = XformToScreenXform (matrix_xform, viewport,
    object_cs, parent, coord_type);
   SetupObject (screen_xform);
   WelvirioObject tmp_obj, tmp_parent;
   if (object_cs.object_type != TYPE_DATA) {
    tmp_obj = object_cs;
    if (parent == null && object_cs.object_type == TYPE_POINT)
     parent = WelvirioHUtil.obGetParent (object_cs);
    tmp_parent = parent;
   } else {
    tmp_obj = parent;
    tmp_parent = WelvirioHUtil.obGetParent (parent);
   }

   /* Find and process the chains of OFFSET xforms */
   XformPointData data_struct = new XformPointData ();
   // One reset array collects every data object marked during all passes; the marks are cleared
   // only after the last pass, so a point reached from several owners moves once.
   data_struct.reset_array = new WelvirioDynArray (WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
   // Pass 0 transforms plain points and defers offset points; each later pass handles the offsets
   // whose chain count equals the pass number, and the loop stops once no point asks for another
   // pass.
   for (;;) {
    ScreenXformObjectRecursive (tmp_obj, tmp_parent, screen_xform, null,
     data_struct);
    if (!data_struct.got_offset_xform)
     break;
    data_struct.got_offset_xform = false;
    data_struct.pass_number++;
   }

   screen_xform.obSoftResetLong (false);
   ResetPointsFlagFromArray (data_struct.reset_array, object_cs);
  }

  /* Recursive function that transforms all points attached to object_cs
     and its children with the screen xform. */
  internal static void ScreenXformObjectRecursive (
   WelvirioObject object_cs,
   WelvirioObject parent,
   WelvirioObject xform,
   WelvirioObject applied_xform,
   XformPointData data_struct
  ) {
   WelvirioObject object_ref = null, child, xform_concat = null;
   int i, size;
   int initial_index = 0;
   int reset_parent_matrix = 0;
   WelvirioListNode initial_list_node = null;
   WelvirioObject tmp_xform;
   // move_mode of 1 means the xform is attached as a matrix instead of moving points.
   if (object_cs.move_mode == 1) {
    tmp_xform = (xform == null) ? null : xform.obCloneTop (1, null);
    AddMatrixXform (tmp_xform, object_cs, parent, 0, false);
    return;
   }
   int obj_type = object_cs.object_type;
   // For move_mode 2 on non-point objects, the object's own xform is switched off with xfSetState
   // while its points move; a result of 2 also requires a display setup now and a restore at the
   // end.
   if (obj_type != TYPE_POINT && object_cs.move_mode == 2) {
    if ((object_ref = object_cs.a030b) != null) {
     reset_parent_matrix = WelvirioXform.xfSetState (object_ref, false, false);
     if (reset_parent_matrix == 2) {
      if (parent == null)
       parent = WelvirioHUtil.obGetParent (object_cs);
      WelvirioHUtil.obPartialDISetup (object_cs, parent);
     }
    }
   }

   // Points, and objects without their own xform whose coord_flag is 0 or 7, reuse the applied
   // xform passed down from the parent; every other object gets its own from CreateAppliedXform.
   if (obj_type == TYPE_POINT ||
       applied_xform != null && object_cs.a030b == null &&
       (object_cs.coord_flag == 0 || object_cs.coord_flag == 7)) {
    xform_concat = applied_xform;
   } else {
    xform_concat = CreateAppliedXform (xform, object_cs, parent, null, false);
   }
   switch (obj_type) {
    case TYPE_POINT:
     ScreenXformPoint (object_cs, xform, applied_xform, object_cs,
      false, parent.move_mode == 2, data_struct);
     break;
    case TYPE_REFERENCE:
    case TYPE_ARC:
     // References with fixed size or type 3 move point by point. Otherwise a pure translation,
     // within 1e-6, moves the points, and any other matrix is attached to the object as a matrix
     // xform so the shape is transformed as a whole.
     if (obj_type == TYPE_REFERENCE &&
      (((WelvirioReference) object_cs).fixed_size ||
       ((WelvirioReference) object_cs).type == 3)) {
      /* Fixed size or locked bottom are handled as separate points */
      ScreenXformObjectPoints (object_cs, xform, applied_xform, object_cs,
       object_cs.move_mode == 2, false, data_struct);
     } else if (((WelvirioMatrix) ((WelvirioXform)xform).matrix).mtIsTranslate (1e-06)) {
      ScreenXformObjectPoints (object_cs, xform, xform_concat, object_cs,
       object_cs.move_mode == 2, false, data_struct);
     } else {
      tmp_xform = (xform == null) ? null : xform.obCloneTop (1, null);
      AddMatrixXform (tmp_xform, object_cs,
       WelvirioHUtil.obGetParent (object_cs),
       0, false);
     }
     break;
    case TYPE_DYN_ARRAY:
    case TYPE_LIST:
     if (object_cs.object_type == TYPE_LIST)
      ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).start;
     else
      ((WelvirioDynArray)object_cs).current_index = -1;
     if (obj_type == TYPE_DYN_ARRAY)
      initial_index = ((WelvirioDynArray)object_cs).current_index;
     else
      initial_list_node = ((WelvirioList)object_cs).current_index;
     for (size = (object_cs.object_type == TYPE_LIST) ?
        ((WelvirioList)object_cs).size : ((WelvirioDynArray)object_cs).size, i = 0;
      i < size; i++) {
      // The recursive call can move this container's cursor, so the cursor is restored before each
      // fetch and saved right after it.
      if (obj_type == TYPE_DYN_ARRAY)
       ((WelvirioDynArray)object_cs).current_index = initial_index;
      else
       ((WelvirioList)object_cs).current_index = initial_list_node;
      child = (object_cs.object_type != TYPE_LIST) ?
       (WelvirioObject)((WelvirioDynArray)object_cs).array [++((WelvirioDynArray)object_cs).current_index] :
       (WelvirioObject)((WelvirioList)object_cs).lsGetElemSetNext ();
      if (obj_type == TYPE_DYN_ARRAY)
       initial_index = ((WelvirioDynArray)object_cs).current_index;
      else
       initial_list_node = ((WelvirioList)object_cs).current_index;
      ScreenXformObjectRecursive (child, object_cs, xform, xform_concat,
       data_struct);
     }
     break;
    default:
     /* Pos. attached to single object - transform points only */
     ScreenXformObjectPoints (object_cs, xform, xform_concat, object_cs,
      object_cs.move_mode == 2, false,
      data_struct);
     break;
   }
   // xform_concat is freed only when this call created it as a matrix; a reused applied_xform
   // belongs to the caller.
   if (xform_concat != null && xform_concat != applied_xform &&
    xform_concat.object_type == TYPE_MATRIX) {
    FreeCacheObject (xform_concat, CACHE_MATRIX);
    xform_concat = null;
   }

   // The object's own xform was switched off above: its control points now move with a no-concat
   // applied xform, and a state of 2 is switched back on.
   if (reset_parent_matrix != 0) {
    WelvirioObject tmp_concat = CreateAppliedXform (xform, object_ref, object_cs,
     object_cs, true);
    ScreenXformObjectPoints (object_ref, xform, tmp_concat, object_cs,
     false, true, data_struct);
    if (tmp_concat != null && tmp_concat.object_type == TYPE_MATRIX) {
     FreeCacheObject (tmp_concat, CACHE_MATRIX);
     tmp_concat = null;
    }
    if (reset_parent_matrix == 2)
     WelvirioXform.xfSetState (object_ref, true, false);
   }
  }

  /// <summary>
  /// Builds the transform that applies the screen xform to positions stored in object_cs's
  /// coordinates. Normally that is xform's matrix concatenated with the inverse of the object's
  /// type 4 drawing matrix. With no_concat, for xform objects or points without their own xform,
  /// the result is the drawing matrix, then xform, then that inverse, taken relative to
  /// concat_parent. A non-matrix GIS xform is returned as is. Callers free a matrix result with
  /// CACHE_MATRIX.
  /// </summary>
  internal static WelvirioObject
  CreateAppliedXform (
   WelvirioObject xform,
   WelvirioObject object_cs,
   WelvirioObject parent,
   WelvirioObject concat_parent,
   bool no_concat
  ) {
   WelvirioObject drawing_matrix, inv_matrix;
   WelvirioObject parent_mat, inv_parent_mat, concat;
   bool drawing_matrix_allocated;
   if (no_concat) {
    if (object_cs.object_type == TYPE_XFORM ||
     (parent.object_type == TYPE_POINT &&
      ((WelvirioXformed)parent).xform == null)) {
     drawing_matrix_allocated = false;
     drawing_matrix = CreateObjectDrawingMatrix (null, concat_parent,
      null, 4, true);
     if (drawing_matrix.object_type != TYPE_MATRIX) {
      if (object_cs.object_type == TYPE_DATA &&
       object_cs.a030b != null) {
       concat = new WelvirioXform (WelvirioRole.GEOM_XR,
        WelvirioXformType.CONCATENATE_XF,
        object_cs.a030b, drawing_matrix);
       drawing_matrix = concat;
      }
      return drawing_matrix;
     }
     // A data value's own a030b matrix is folded in first, giving a new matrix that is freed after
     // use; a drawing matrix owned by an object is never freed, which drawing_matrix_allocated
     // tracks.
     if (object_cs.object_type == TYPE_DATA &&
      object_cs.a030b != null) {
      parent_mat = WelvirioMatrix.CreateMatrix (XF_CONCATENATE,
       ((WelvirioXform)object_cs.a030b).matrix, drawing_matrix,
       null);
      if (drawing_matrix_allocated && drawing_matrix != null) {
       FreeCacheObject (drawing_matrix, CACHE_MATRIX);
       drawing_matrix = null;
      }
      drawing_matrix = parent_mat;
      drawing_matrix_allocated = true;
     }

     inv_matrix = ((WelvirioMatrix)drawing_matrix).mtCreateInversed ();
     inv_parent_mat = WelvirioMatrix.CreateMatrix (XF_CONCATENATE,
      ((WelvirioXform)xform).matrix, inv_matrix, null);
     concat = WelvirioMatrix.CreateMatrix (XF_CONCATENATE, drawing_matrix,
      inv_parent_mat, null);
     if (drawing_matrix_allocated && drawing_matrix != null) {
      FreeCacheObject (drawing_matrix, CACHE_MATRIX);
      drawing_matrix = null;
     }
     if (inv_matrix != null) {
      FreeCacheObject (inv_matrix, CACHE_MATRIX);
      inv_matrix = null;
     }
     if (inv_parent_mat != null) {
      FreeCacheObject (inv_parent_mat, CACHE_MATRIX);
      inv_parent_mat = null;
     }
     return concat;
    }
   }
   inv_matrix = CreateObjectInversedMatrix (null, object_cs, parent,
    4, true);
   if (inv_matrix.object_type != TYPE_MATRIX)
    return inv_matrix;
   concat = WelvirioMatrix.CreateMatrix (XF_CONCATENATE,
    ((WelvirioXform)xform).matrix, inv_matrix, null);
   if (inv_matrix != null) {
    FreeCacheObject (inv_matrix, CACHE_MATRIX);
    inv_matrix = null;
   }
   return concat;
  }

  /// <summary>
  /// Moves each control point returned by obCPCreate(0, repeat_allowed) with ScreenXformPoint; an
  /// object without control points is left alone. is_xform_obj is true when the object is itself an
  /// xform.
  /// </summary>
  internal static void ScreenXformObjectPoints (
   WelvirioObject object_cs,
   WelvirioObject xform,
   WelvirioObject applied_xform,
   WelvirioObject concat_parent,
   bool sticky_mode,
   bool repeat_allowed,
   XformPointData data_struct
  ) {
   WelvirioObject array = object_cs.obCPCreate (0, repeat_allowed);
   if (array == null)
    return;
   WelvirioObject node;
   int i, size;
   bool is_xform_obj = (object_cs.object_type == TYPE_XFORM);

   size = ((WelvirioDynArray)array).size;
   for (i = 0; i < size; i++) {
    node = (WelvirioObject)((WelvirioDynArray)array).array [i];
    ScreenXformPoint (node, xform, applied_xform, concat_parent, is_xform_obj,
     sticky_mode, data_struct);
   }
  }

  /* Returns true if point was xformed */
  internal static bool ScreenXformPoint (
   WelvirioObject point_dp,
   WelvirioObject xform,
   WelvirioObject applied_xform,
   WelvirioObject concat_parent,
   bool is_xform_obj,
   bool sticky_mode,
   XformPointData data_struct
  ) {
   // The point is skipped, returning false, when it has no xform and is not part of an xform
   // object, when its data value is already marked in this operation, when its offset xform was
   // already applied, or when its offset chain belongs to a later pass.
   WelvirioObject data_xform, data_obj, xform_tmp;
   WelvirioObject offset_xform = null, n1_point = null, n2_point = null, n3_point = null;
   WelvirioPoint offset_dp_orig = null;
   if (((WelvirioXformed)point_dp).xform == null &&
     !is_xform_obj) {
    return false;
   }
   data_obj = ((WelvirioDataPoint)point_dp).data_obj;
   if (data_obj.marked)
    return false;
   data_xform = data_obj.a030b;
   int offset_xform_type;

   if (data_xform != null &&
     (offset_xform = WelvirioXform.xfGetOffsetXform (data_xform)) != null) {
    if (WelvirioXform.xfOffsetAlreadyXformed (offset_xform))
     return false;
    if (data_struct != null) {
     int offset_xform_chained_n;
     // Pass rules: in pass 0 every offset point is deferred, from pass 100 on each is processed,
     // and in between a point runs in the pass equal to its chain count. A count of 2 is deferred
     // in passes 0 and 1 and runs in pass 2. A count above the current pass sets got_offset_xform
     // to request another pass.
     if (data_struct.pass_number == 0)
      offset_xform_chained_n = 1;
     else if (data_struct.pass_number >= 100)
      offset_xform_chained_n = data_struct.pass_number;
     else
      offset_xform_chained_n = WelvirioXform.xfGetOffsetChainedCount (offset_xform);
     if (offset_xform_chained_n != data_struct.pass_number) {
      if (offset_xform_chained_n > data_struct.pass_number) /* Repeat pass */
       data_struct.got_offset_xform = true;
      return false;
     }
    }
    /* OFFSET XFORM */
    offset_dp_orig = NewPointCopy (((WelvirioGDataValue)data_obj).value);
    // offset_dp_orig keeps the untransformed value, so that after the transform the offset xform
    // can be solved again from the original value and the new position.
    offset_xform_type = ((WelvirioXform)offset_xform).type;
   } else {
    offset_xform_type = 0;
   }
   /*-------------------------------------------------------------------*/
   WelvirioObject reset_array;
   bool need_reset;
   // Without a shared reset array the marks last only for this call: a local array is made and
   // cleared at the end.
   if (data_struct != null) {
    reset_array = data_struct.reset_array;
    need_reset = false;
   } else {
    reset_array = new WelvirioDynArray (WelvirioContainerType.WELVIRIO_NON_DRAWABLE_OBJECT, 0, 0);
    need_reset = true;
   }
   // Marking before transforming keeps a data value shared by several points from moving twice.
   data_obj.marked = true;
   ((WelvirioContainer)reset_array).Add (data_obj, 0, 0, null, null);
   /*-------------------------------------------------------------------*/
   bool point_setup_ok = SetupObject (xform);
   int reset_parent_matrix = 0;
   if (data_xform != null && !is_xform_obj) {
    // In sticky mode the data's own xform is switched off while the point moves, as move_mode 2
    // does in ScreenXformObjectRecursive.
    if (sticky_mode) {
     reset_parent_matrix = WelvirioXform.xfSetState (data_xform, false, false);
     if (reset_parent_matrix == 2) {
      WelvirioHUtil.obPartialDISetup (point_dp,
       WelvirioHUtil.obGetParent (point_dp));
     }
    }
   }

   // The parent's applied xform fits only when neither the data nor the point has its own xform;
   // otherwise one is built for this point.
   if (applied_xform == null || data_xform != null || point_dp.a030b != null)
    xform_tmp = CreateAppliedXform (xform, data_obj, point_dp, concat_parent,
     is_xform_obj);
   else
    xform_tmp = applied_xform;

   bool concat_setup_ok = SetupObject (xform_tmp);
   switch (xform_tmp.object_type) {
    case TYPE_MATRIX:
     // A point with an xform has its transformed screen position written into the data value; a
     // point without one transforms the value through xf_value and copies the result back into
     // value.
     if (((WelvirioXformed)point_dp).xform != null)
      ((WelvirioMatrix)xform_tmp).mtTransformGPoint (
       ((WelvirioGDataPoint)point_dp).xf_value, ((WelvirioGDataValue)data_obj).value);
     else {
      ((WelvirioMatrix)xform_tmp).mtTransformGPoint (((WelvirioGDataValue)data_obj).value,
       ((WelvirioGDataValue)data_obj).xf_value);
      ((WelvirioGDataValue)data_obj).value.CopyFrom (((WelvirioGDataValue)data_obj).xf_value);
     }
     break;
    case TYPE_XFORM:
     switch (((WelvirioXform)xform_tmp).type) {
      // GIS xform types 38 and 39: the screen position is combined with xform's matrix and the GIS
      // mapping, and the data value is then recomputed with the inverse GIS transform.
      case 38:
      case 39:
      {
       WelvirioPoint point = (WelvirioPoint)GetCacheObject (CACHE_POINT);
       if (((WelvirioXformed)point_dp).xform != null) {
        ((WelvirioMatrix) ((WelvirioXform)xform).matrix).mtTransformGPoint (
         ((WelvirioGDataPoint)point_dp).xf_value, point);
        ((WelvirioGDataPoint)point_dp).xf_value.CopyFrom (point);
        ((WelvirioXform)xform_tmp).xfTransformGISPointDPInv (point_dp);
       } else {
        ((WelvirioXform)xform_tmp).xfTransformGISPoint (((WelvirioGDataPoint)point_dp).xf_value,
         point);
        ((WelvirioMatrix) ((WelvirioXform)xform).matrix).mtTransformGPoint (point,
         ((WelvirioGDataPoint)point_dp).xf_value);
        ((WelvirioXform)xform_tmp).xfTransformGISPointDPInv (point_dp);
       }
       if (point != null) {
        FreeCacheObject (point, CACHE_POINT);
        point = null;
       }
       break;
      }
      default:
       WelvirioGlobal.ErrorHandler ("Invalid xform type!", INTERNAL_ERROR, null);
       break;
     }
     break;
   }
   /*-----------------------FINAL OFFSET XForm CALCULATIONS-------------------*/
   if (offset_xform_type != 0) {
    // The transformed value is swapped out for the saved original and handed to
    // xfSetOffsetPointToPos, then returned to the pool. The offset xform's three reference points,
    // obj2 to obj4, are marked too, so later points do not move them again.
    WelvirioPoint point = ((WelvirioGDataValue)data_obj).value;
    ((WelvirioGDataValue)data_obj).value = offset_dp_orig;
    WelvirioXform.xfSetOffsetPointToPos (data_obj, offset_xform,
     point, false, true);
    if (point != null) {
     FreeCacheObject (point, CACHE_POINT);
     point = null;
    }
    n1_point = ((WelvirioDataPoint)((WelvirioXform)offset_xform).obj2).data_obj;
    n2_point = ((WelvirioDataPoint)((WelvirioXform)offset_xform).obj3).data_obj;
    n3_point = ((WelvirioDataPoint)((WelvirioXform)offset_xform).obj4).data_obj;
    if (!n1_point.marked) {
     n1_point.marked = true;
     ((WelvirioContainer)reset_array).Add (n1_point, 0, 0, null, null);
    }
    if (!n2_point.marked) {
     n2_point.marked = true;
     ((WelvirioContainer)reset_array).Add (n2_point, 0, 0, null, null);
    }
    if (!n3_point.marked) {
     n3_point.marked = true;
     ((WelvirioContainer)reset_array).Add (n3_point, 0, 0, null, null);
    }
   }
   if (reset_parent_matrix != 0) {
    WelvirioObject tmp_concat = null;
    tmp_concat = CreateAppliedXform (xform, data_xform, point_dp, concat_parent, true);
    ScreenXformObjectPoints (data_xform, xform, tmp_concat, concat_parent,
     false, true, data_struct);
    if (tmp_concat != null && tmp_concat.object_type == TYPE_MATRIX) {
     FreeCacheObject (tmp_concat, CACHE_MATRIX);
     tmp_concat = null;
    }
    if (reset_parent_matrix == 2)
     WelvirioXform.xfSetState (data_xform, true, false);
   }
   /*-----------------------END FINAL XForm Calculation-------------------*/
   WelvirioMessage.msChange (data_obj);
   // Setup done only for this call is undone, and an applied xform built here is freed.
   if (!point_setup_ok)
    xform.obSoftResetLong (false);
   if (!concat_setup_ok)
    xform_tmp.obSoftResetLong (false);
   if (xform_tmp != null && xform_tmp != applied_xform && xform_tmp.object_type == TYPE_MATRIX) {
    FreeCacheObject (xform_tmp, CACHE_MATRIX);
    xform_tmp = null;
   }
   if (need_reset) {
    ResetPointsFlagFromArray (reset_array, null);
   }
   return true;
  }

  /// <summary>
  /// Clears marked on every entry of a reset array; a null array is ignored, and the entries stay
  /// in the array.
  /// </summary>
  internal static void ResetPointsFlagFromArray (WelvirioObject array,
   WelvirioObject object_cs) {
   if (array == null)
    return;
   {
    int i, size;
    WelvirioObject node;
    size = ((WelvirioDynArray)array).size;

    for (i = 0; i < size; i++) {
     node = (WelvirioObject)((WelvirioDynArray)array).array [i];
     node.marked = false;
    }
   }
  }

  /// <summary>
  /// Adds (x, y, z) to the value of each control point's data value that is not yet marked,
  /// notifies the change, and marks and records it in reset_array. A data value shared by several
  /// control points moves once; the caller clears the marks later with ResetPointsFlagFromArray.
  /// </summary>
  internal void MoveObjectPoints (
   WelvirioObject object_cs,
   WelvirioObject reset_array,
   double x,
   double y,
   double z
  ) {
   WelvirioObject array = object_cs.obCPCreate (0, true);
   if (array == null)
    return;
   {
    int i, size;
    WelvirioObject object_cs1, object_cs2;
    size = ((WelvirioDynArray)array).size;
    for (i = 0; i < size; i++) {
     object_cs1 = (WelvirioObject)((WelvirioDynArray)array).array [i];
     object_cs2 = ((WelvirioDataPoint)object_cs1).data_obj;
     if (!object_cs2.marked) {
      ((WelvirioGDataValue)object_cs2).value.x += x;
      ((WelvirioGDataValue)object_cs2).value.y += y;
      ((WelvirioGDataValue)object_cs2).value.z += z;
      WelvirioMessage.msChange (object_cs2);
      object_cs2.marked = true;
      ((WelvirioContainer)reset_array).Add (object_cs2, 0, 0, null, null);
     }
    }
   }
  }

  /// <summary>
  /// Switches the object's own xform and, for containers, every element's xform recursively,
  /// combining the xfSetState results with bitwise OR, so elements returning 1 and 2 give 3. A null
  /// object gives 0.
  /// </summary>
  internal static int obSetXformState (
   WelvirioObject object_cs,
   bool state
  ) {
   WelvirioObject object_cs1;
   int i, size;
   int rc = 0;
   if (object_cs == null)
    return 0;
   if (object_cs.a030b != null) {
    rc = WelvirioXform.xfSetState (object_cs.a030b, state, false);
   }
   switch (object_cs.object_type) {
    case TYPE_DYN_ARRAY:
    case TYPE_LIST:
     size = (object_cs.object_type == TYPE_LIST) ?
       ((WelvirioList)object_cs).size : ((WelvirioDynArray)object_cs).size;
     if (object_cs.object_type == TYPE_LIST)
      ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).start;
     else
      ((WelvirioDynArray)object_cs).current_index = -1;
     for (i = 0; i < size; i++) {
      object_cs1 = (object_cs.object_type != TYPE_LIST) ?
       (WelvirioObject)((WelvirioDynArray)object_cs).array [++((WelvirioDynArray)object_cs).current_index] :
       (WelvirioObject)((WelvirioList)object_cs).lsGetElemSetNext ();
      rc |= obSetXformState (object_cs1, state);
     }
     break;
   }
   return rc;
  }

  /// <summary>
  /// Re-expresses xform relative to the other side of drawing_matrix D by folding D and its inverse
  /// around it. A single matrix M is rewritten in place as D, M, inverse, in concatenation order,
  /// and returned. For a concatenation, a matrix at the bottom takes D and a matrix at the top
  /// takes the inverse, in place; an end without a matrix gets a new node holding D or the inverse,
  /// and a new concatenation is returned. Other shapes report an error and are wrapped on both
  /// sides.
  /// </summary>
  internal static WelvirioObject LeftXformToRightXform (
   WelvirioObject xform,
   WelvirioObject drawing_matrix,
   WelvirioObject inv_drawing_matrix
  ) {
   WelvirioObject concat, inv_xform, top_xform, bottom_xform, gis_xform;
   switch (((WelvirioXform)xform).type) {
    case XF_MATRIX:
     /* This is a single matrix xform we are converting: draw_xf*obj_xf_l */
     FillSecondMatrixWithConcat (drawing_matrix,
      ((WelvirioXform)xform).obj1);
     FillFirstMatrixWithConcat (((WelvirioXform)xform).obj1,
      inv_drawing_matrix);
     return xform;
    case XF_CONCATENATE:
     top_xform = FindTopXform (xform);
     bottom_xform = FindBottomXform (xform);
     if (((WelvirioXform)top_xform).type == XF_MATRIX ||
      ((WelvirioXform)bottom_xform).type == XF_MATRIX) {
      if (((WelvirioXform)top_xform).type == XF_MATRIX &&
       ((WelvirioXform)bottom_xform).type == XF_MATRIX) {
       FillSecondMatrixWithConcat (drawing_matrix,
        ((WelvirioXform)bottom_xform).obj1);
       FillFirstMatrixWithConcat (((WelvirioXform)top_xform).obj1,
        inv_drawing_matrix);
       return xform;
      } else if (((WelvirioXform)top_xform).type == XF_MATRIX) {
       FillFirstMatrixWithConcat (((WelvirioXform)top_xform).obj1,
        inv_drawing_matrix);
       gis_xform = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF,
        drawing_matrix, (WelvirioObject)null);
       concat = new WelvirioXform (WelvirioRole.GEOM_XR,
        WelvirioXformType.CONCATENATE_XF,
        gis_xform, xform);
      } else {
       FillSecondMatrixWithConcat (drawing_matrix,
        ((WelvirioXform)bottom_xform).obj1);
       inv_xform = new WelvirioXform (WelvirioRole.GEOM_XR,
        WelvirioXformType.INVERSED_MATRIX_XF,
        inv_drawing_matrix, (WelvirioObject)null);
       concat = new WelvirioXform (WelvirioRole.GEOM_XR,
        WelvirioXformType.CONCATENATE_XF,
        xform, inv_xform);
      }
      return concat;
     }
     break;
   }
   /* If all got here, drawing matrix in the innermost position */
   WelvirioGlobal.ErrorHandler ("Making a pie of xforms!", INTERNAL_ERROR, null);
   gis_xform = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.MATRIX_XF,
    drawing_matrix, (WelvirioObject)null);
   concat = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF,
    gis_xform, xform);
   inv_xform = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.INVERSED_MATRIX_XF,
    inv_drawing_matrix, (WelvirioObject)null);
   top_xform = new WelvirioXform (WelvirioRole.GEOM_XR, WelvirioXformType.CONCATENATE_XF,
    concat, inv_xform);
   return top_xform;
  }

  /// <summary>
  /// Same conversion in the other direction: the drawing matrix and its inverse swap roles.
  /// </summary>
  internal static WelvirioObject RightXformToLeftXform (
   WelvirioObject xform,
   WelvirioObject drawing_matrix,
   WelvirioObject inv_drawing_matrix
  ) {
   return (LeftXformToRightXform (xform, inv_drawing_matrix, drawing_matrix));
  }

  internal static WelvirioObject
  XformToScreenXform (
   WelvirioObject xform,
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type
  ) {
   WelvirioObject drawing_matrix, inv_drawing_matrix, screen_xform;
   // Type 0 xforms are already screen xforms and pass through; other types are converted right to
   // left around the object's drawing matrix.
   if (coord_type == 0)
    return xform;
   drawing_matrix = CreateObjectDrawingMatrix (viewport, object_cs, parent,
    coord_type, false);
   inv_drawing_matrix = CreateObjectInversedMatrix (viewport, object_cs,
    parent, coord_type,
    false);

   screen_xform = RightXformToLeftXform (xform, drawing_matrix, inv_drawing_matrix);
   if (inv_drawing_matrix != null) {
    FreeCacheObject (inv_drawing_matrix, CACHE_MATRIX);
    inv_drawing_matrix = null;
   }
   return screen_xform;
  }

  internal static WelvirioObject
  ScreenXformToXform (
   WelvirioObject xform,
   WelvirioObject viewport,
   WelvirioObject object_cs,
   WelvirioObject parent,
   int coord_type
  ) {
   WelvirioObject drawing_matrix, inv_drawing_matrix, obj_xform;
   // Reverse of XformToScreenXform: a screen xform is re-expressed in the coordinates of
   // coord_type.
   if (coord_type == 0)
    return xform;   /* No conversion required */
   drawing_matrix = CreateObjectDrawingMatrix (viewport, object_cs, parent,
    coord_type,
    false);
   inv_drawing_matrix = CreateObjectInversedMatrix (viewport, object_cs,
    parent, coord_type, false);
   obj_xform = LeftXformToRightXform (xform, drawing_matrix,
    inv_drawing_matrix);
   if (inv_drawing_matrix != null) {
    FreeCacheObject (inv_drawing_matrix, CACHE_MATRIX);
    inv_drawing_matrix = null;
   }
   return obj_xform;
  }

  /// <summary>
  /// Flattens apply_xform to one matrix xform and converts it around object_xform's evaluated
  /// matrix: type 0 converts left to right, 1 right to left, and any other type reports an error
  /// and returns null.
  /// </summary>
  internal static WelvirioObject ConvertXform (WelvirioObject apply_xform,
   WelvirioObject object_xform, int type) {
   WelvirioObject ret = null, tmp, inverted;
   tmp = CreateXformMatrixXform (apply_xform);
   WelvirioObject obj = CreateXformMatrix (object_xform);
   inverted = ((WelvirioMatrix)obj).mtCreateInversed ();
   switch (type) {
    case 0:
     ret = LeftXformToRightXform (tmp, obj, inverted);
     break;
    case 1:
     ret = RightXformToLeftXform (tmp, obj, inverted);
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.",
      INTERNAL_ERROR, null);
     break;
   }
   if (inverted != null) {
    FreeCacheObject (inverted, CACHE_MATRIX);
    inverted = null;
   }
   return ret;
  }

  internal static int CoordToUseIfNoObject (
   int coord_type
  ) {
   return coord_type;
  }

  /// <summary>
  /// Mode 2 installs drawing_xform's matrix as the zoom directly. Mode 1 first expresses
  /// drawing_xform in drawing coordinates (type 1 through the drawn object's xform, type 2 as is,
  /// other types through screen space), then concatenates it with start_zoom_matrix or the
  /// viewport's current zoom matrix and installs the product, which is freed afterwards. Other
  /// modes report an error and return false.
  /// </summary>
  internal static bool InstallZoomXform (
   WelvirioObject viewport,
   WelvirioObject drawing_xform,
   int mode,
   int coord_type,
   int zoom_factor_op,
   double zoom_factor,
   WelvirioObject start_zoom_matrix
  ) {
   WelvirioObject xform, matrix, xform1, matrix1, screen_xform, orig_zoom_matrix;

   switch (mode) {
    //WC Zoom
    case 2:
     matrix = CreateXformMatrix (drawing_xform);
     return InstallZoomMatrix (viewport, matrix, zoom_factor_op, zoom_factor);
    //Obj Zoom
    case 1:
     coord_type = CoordToUseIfNoObject (coord_type);
     switch (coord_type) {
      case 1:
       screen_xform = ConvertXform (drawing_xform,
         ((WelvirioViewport)viewport).drawn_obj.a030b, 0);
       break;
      case 2:
       screen_xform = CreateXformMatrixXform (drawing_xform);
       break;
      default:
       xform = CreateXformMatrixXform (drawing_xform);
       if (coord_type != 0)
        xform1 = XformToScreenXform (xform, viewport, null,
         null, coord_type);
       else
        xform1 = xform;

       screen_xform = ScreenXformToXform (xform1, viewport,
        null, null, 2);
       break;
     }
     matrix = CreateXformMatrix (screen_xform);
     if (start_zoom_matrix != null)
      orig_zoom_matrix = start_zoom_matrix;
     else
      orig_zoom_matrix = GetZoomMatrix (viewport);
     matrix1 = WelvirioMatrix.CreateMatrix (XF_CONCATENATE,
      matrix, orig_zoom_matrix, null);
     bool ok = InstallZoomMatrix (viewport, matrix1, zoom_factor_op,
      zoom_factor);
     if (matrix1 != null) {
      FreeCacheObject (matrix1, CACHE_MATRIX);
      matrix1 = null;
     }
     return ok;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.",
      INTERNAL_ERROR, null);
     break;
   }
   return false;
  }

  /// <summary>
  /// The zoom matrix is obj1 of the viewport's zoom xform, and SetZoomMatrix changes it in place.
  /// </summary>
  internal static WelvirioObject GetZoomMatrix (WelvirioObject object_cs) {
   WelvirioObject xform;
   xform = ((WelvirioViewport)object_cs).vpGetZoomXform ();
   return ((WelvirioXform)xform).obj1;
  }

  /// <summary>
  /// Copies matrix into the viewport's zoom matrix in place, keeping a clone and the old zoom
  /// factor for rollback. zoom_factor_op 0 leaves the factor alone; otherwise the factor is set,
  /// with op 2 passing true to vpSetZoomFactor. When LimitZoom is nonzero and the viewport is set
  /// up, a display setup checks the drawn bounds; bounds that are too big restore the old matrix
  /// and factor with a warning and return false.
  /// </summary>
  internal static bool SetZoomMatrix (
   WelvirioObject object_cs,
   WelvirioObject matrix,
   int zoom_factor_op,
   double zoom_factor
  ) {
   WelvirioObject zoom_mat, save_zoom_mat;
   double existing_zoom_factor;

   zoom_mat = GetZoomMatrix (object_cs);
   save_zoom_mat = (zoom_mat == null) ? null :
     zoom_mat.obCloneTop (2, null);
   existing_zoom_factor = ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioViewport)object_cs).zoom_factor).data_obj).value;

   ((WelvirioMatrix)zoom_mat).CopyMatrix (matrix);
   WelvirioMessage.msChange (zoom_mat);

   if (zoom_factor_op != 0) {
    WelvirioViewport.vpSetZoomFactor (object_cs, zoom_factor, zoom_factor_op == 2);
   }

   if (((WelvirioDDataValue)WelvirioGlobal.LimitZoom).value != 0.0 &&
     object_cs.is_setup) {
    WelvirioMessage.msDISetup (object_cs);
    if (WelvirioXDraw.obBoxTooBig (((WelvirioDrawable)((WelvirioViewport)object_cs).drawn_obj).bounds)) {
     WelvirioGlobal.ErrorHandler ("Zoom is too big, cancelling to prevent overflow.",
      WARNING, null);
     ((WelvirioMatrix)zoom_mat).CopyMatrix (save_zoom_mat);
     WelvirioMessage.msChange (zoom_mat);
     if (zoom_factor_op != 0)	/* Restore zoom factor */
      WelvirioViewport.vpSetZoomFactor (object_cs,
       existing_zoom_factor, true);
     if (save_zoom_mat != null) {
      FreeCacheObject (save_zoom_mat, CACHE_MATRIX);
      save_zoom_mat = null;
     }
     return false;
    } else
     object_cs.setup_valid = false; /* Zoom is set OK - okay to reset flag */
   }
   if (save_zoom_mat != null) {
    FreeCacheObject (save_zoom_mat, CACHE_MATRIX);
    save_zoom_mat = null;
   }
   return true;
  }

  /// <summary>
  /// A null matrix changes nothing and counts as success. In run_mode 1, the current drawing area
  /// viewport is set up afterwards whether or not the zoom was accepted.
  /// </summary>
  internal static bool InstallZoomMatrix (
   WelvirioObject viewport,
   WelvirioObject matrix,
   int zoom_factor_op,
   double zoom_factor
  ) {
   bool ret;
   if (matrix != null)
    ret = SetZoomMatrix (viewport, matrix, zoom_factor_op, zoom_factor);
   else
    ret = true;
   if (WelvirioGlobal.run_mode == 1 &&
    viewport == WelvirioGlobal.drawing_area_vp) {
    SetupObject (viewport);
   }
   return ret;
  }

  /// <summary>
  /// A point is judged by its data value. A value counts as special when it has an a030b xform or a
  /// name; null gives false.
  /// </summary>
  internal static bool dtIsSpecial (
   WelvirioObject data_obj
  ) {
   if (data_obj == null)
    return false;
   if (data_obj.object_type == TYPE_POINT) /* Use the actual value point */
    data_obj = ((WelvirioDataPoint)data_obj).data_obj;
   return data_obj.a030b != null || data_obj.name != null;
  }

  internal static WelvirioObject AddCustomProperty (
   WelvirioObject object_cs,
   WelvirioObject data_obj,
   String data_name,
   int data_type,
   double value
  ) {
   // The double is boxed in a pooled WelvirioDouble only for the call; the callee copies dvalue
   // out, so the box can be freed right after.
   WelvirioDouble double_value = NewDoubleValue (value);
   WelvirioObject ret = AddCustomProperty (object_cs, data_obj, data_name, data_type,
    (Object)double_value);
   if (double_value != null) {
    FreeCacheObject (double_value, CACHE_DOUBLE);
    double_value = null;
   }
   return ret;
  }

  /* Creates a data point holding a custom property (data_type 2 for
   a double, 1 for a string) and adds it to the object's custom
   property array. */
  internal static WelvirioObject AddCustomProperty (
   WelvirioObject object_cs,
   WelvirioObject data_obj,
   String data_name,
   int data_type,
   Object value
  ) {
   // custom_data that is not a container is replaced by a new dynamic array holding the old
   // object, which is set up under object_cs when the object is set up and custom data setup is
   // allowed.
   WelvirioObject array = ((WelvirioDrawable)object_cs).custom_data;
   if (array == null || (array.object_type != TYPE_DYN_ARRAY &&
     array.object_type != TYPE_LIST)) {
    /* Create a new array and add the old one there if it exists */
    WelvirioObject vector = new WelvirioDynArray (WelvirioContainerType.WELVIRIO_OBJECT, 0, 0);
    ((WelvirioDrawable)object_cs).custom_data = vector;
    if (array != null) {
     ((WelvirioContainer)vector).Add (array, 0, 0, null, null);
     if (object_cs.is_setup && !((WelvirioDrawable)object_cs).no_custom_data_setup)
      WelvirioHUtil.obPartialSetup (array, object_cs);
    }
    array = vector;
   }
   // With no data_obj, a new point is made from data_type and value (value may be null) and named
   // data_name; a given data_obj is added unchanged, keeping its own name. The added point is set
   // up under the same conditions as above.
   if (data_obj == null) {
    switch (data_type) {
     case 2:
      data_obj = new WelvirioDDataPoint (WelvirioRole.UNDEFINED_XR, null);
      if (value != null)
       ((WelvirioDDataValue)((WelvirioDataPoint)data_obj).data_obj).value =
        ((WelvirioDouble)value).dvalue;
      break;
     case 1:
      data_obj = new WelvirioSDataPoint (WelvirioRole.UNDEFINED_XR, null);
      if (value != null)
       ((WelvirioSDataValue)((WelvirioDataPoint)data_obj).data_obj).value = (String)value;
      break;
     default:
      WelvirioGlobal.ErrorHandler ("Invalid default case.",
       INTERNAL_ERROR, null);
      break;
    }
    ((WelvirioDataPoint)data_obj).data_obj.name = data_name;
   }
   ((WelvirioContainer)array).Add (data_obj, 0, 0, null, null);
   if (object_cs.is_setup && !((WelvirioDrawable)object_cs).no_custom_data_setup)
    WelvirioHUtil.obPartialSetup (data_obj, object_cs);
   return data_obj;
  }

  /// <summary>
  /// Chooses black or white from the squared length of a color. The color is in_color_obj or its
  /// object resource in_res_name, read through XfValue once it is set up. sum is 1 when the squared
  /// length is below 1 and 0 otherwise, or 0 when nothing is found, and inversed swaps the two.
  /// out_color_obj gets black for 0 and white for 1. Example (0.2, 0.2, 0.2): 0.12 is below 1, so 1
  /// and white.
  /// </summary>
  internal static double obSetDistinctColor (WelvirioObject in_color_obj,
   String in_res_name, WelvirioObject out_color_obj,
   String out_res_name, bool inversed) {
   double sum;
   WelvirioObject color_obj;
   WelvirioPoint xf_value;
   String xf_res_name;
   if (in_res_name == null)
    color_obj = in_color_obj;
   else
    color_obj = (WelvirioObject)WelvirioResUtil.obGetTypedResourceGen (in_color_obj, in_res_name,
     OBJECT_RESOURCE, false, false, false);
   xf_res_name = (color_obj != null && color_obj.is_setup) ? "XfValue" : null;
   if (color_obj == null ||
    (xf_value = (WelvirioPoint)WelvirioResUtil.obGetTypedResourceGen (color_obj, xf_res_name,
     GEOM_RESOURCE, true, false, false)) == null)
    sum = 0.0;
   else
    sum = (xf_value.x * xf_value.x + xf_value.y * xf_value.y + xf_value.z * xf_value.z <
     1.0 ? 1.0 : 0.0);
   if (inversed)
    sum = (sum != 0.0) ? 0.0 : 1.0;
   if (out_color_obj != null) {
    WelvirioObject ref_color;
    ref_color = (sum == 0.0) ? WelvirioGlobal.black_color : WelvirioGlobal.white_color;
    WelvirioResUtil.obSetTypedResourceGen (out_color_obj, out_res_name,
     GEOM_RESOURCE, (Object)((WelvirioGDataValue)ref_color).value, false,
     false);
   }
   return sum;
  }

  /// <summary>
  /// Writes white when the drawing area's fill color has a squared length below 1 and black
  /// otherwise; SetWhiteColor below does the opposite.
  /// </summary>
  internal static void SetBlackColor (WelvirioObject color_obj, String res_name) {
   obSetDistinctColor (((WelvirioViewport)WelvirioGlobal.drawing_area_vp).fill_color_obj,
    (String)null, color_obj, res_name, false);
  }

  internal static void SetWhiteColor (WelvirioObject color_obj, String res_name) {
   obSetDistinctColor (((WelvirioViewport)WelvirioGlobal.drawing_area_vp).fill_color_obj,
    (String)null, color_obj, res_name, true);
  }

  /// <summary>
  /// Scales the arrow shape from rend_attrs to the polygon's thickness with GetArrowDimensions and
  /// returns the larger of the two sizes, truncated. A shape with no polygon gives 0.
  /// </summary>
  internal static int obGetArrowMaxDimension (WelvirioObject object_cs,
   WelvirioObject rend_attrs) {
   WelvirioPoint arrow_size = NewPointCopy (((WelvirioGDataPoint)
     ((WelvirioRenderingAttr)rend_attrs).arrow_shape_obj).xf_value);
   object_cs = obPolygon (object_cs);
   if (object_cs == null)
    return 0;
   GetArrowDimensions (((WelvirioDDataPoint)((WelvirioPolygon)object_cs).thickness).xf_value,
    arrow_size);
   int ret = (int) (arrow_size.x > arrow_size.y ? arrow_size.x : arrow_size.y);
   if (arrow_size != null) {
    FreeCacheObject (arrow_size, CACHE_POINT);
    arrow_size = null;
   }
   return ret;
  }

  /// <summary>
  /// Zero sizes take the global default arrow shape. When both sizes are negative, their absolute
  /// values are used without scaling. Otherwise y grows with thickness and x keeps the x:y ratio:
  /// thickness 3 and size (10, 6) give y 6 + 1 = 7 and x 11.67, while thickness 10 gives y 1.2 * 10
  /// = 12 and x 20.
  /// </summary>
  internal static void GetArrowDimensions (double thickness,
   WelvirioPoint arrow_size) {
   double ax_ratio;
   int i_thickness;

   /* If not specified use defaults. */
   if (arrow_size.y == 0)
    arrow_size.y = ((WelvirioGDataValue)WelvirioGlobal.arrow_shape).value.y;
   if (arrow_size.x == 0)
    arrow_size.x = ((WelvirioGDataValue)WelvirioGlobal.arrow_shape).value.x;

   if (arrow_size.x < 0 && arrow_size.y < 0) {
    arrow_size.x = (arrow_size.x >= 0) ? arrow_size.x : -arrow_size.x;
    arrow_size.y = (arrow_size.y >= 0) ? arrow_size.y : -arrow_size.y;
    return;
   }

   i_thickness = (int)thickness;
   ax_ratio = arrow_size.y;
   if (i_thickness - ((int)arrow_size.y) < 2)
    arrow_size.y += (i_thickness / 2);
   else
    arrow_size.y = 1.2 * ((int)thickness);
   arrow_size.x *= (arrow_size.y / ax_ratio);
  }

  /// <summary>
  /// Inserts name_index at the first '%' of name, or appends it when there is none. Examples:
  /// Item%x with 7 gives Item7x, Plot# with 3 gives Plot#3, and a null name gives just the number.
  /// Later '%' characters are copied unchanged.
  /// </summary>
  internal static String CreateIndexedName (String name,
   int name_index) {
   int str_len ;
   int val_index, add_len;
   if (name == null)
    return name_index.ToString (System.Globalization.CultureInfo.InvariantCulture);

   val_index = name.IndexOf ('%');
   if (val_index == -1)
    return name  + name_index;

   str_len = name.Length;
   // Twenty spare characters leave room for the digits of any non-negative int.
   if (Buf == null || Buf.Length < str_len + 20) {
    Buf = new char [str_len + 20];
   }
   WelvirioCS.GetChars (name, 0, val_index, Buf, 0);
   add_len = val_index;
   add_len += WriteIndex (Buf,add_len,name_index);
   WelvirioCS.GetChars (name, val_index + 1, str_len, Buf, add_len);
   return new String (Buf, 0, add_len +  (str_len - (val_index + 1)));
  }

  /// <summary>
  /// Writes the decimal digits of a non-negative name_index into buf at offset and returns how many
  /// were written. div first grows to the smallest power of ten above name_index, at least 10;
  /// digits are then taken from the highest, so 305 gives div 1000, then 3, 0 and 5. Zero writes a
  /// single 0.
  /// </summary>
  internal static int WriteIndex (char []buf, int offset, int name_index) {
   int i, div, counter;
   counter = 0;
   div = 1;
   do {
    div *= 10;
   } while (div <= name_index);
   for (div /=10; div != 0;) {
    i = name_index / div;
    name_index %= div;
    div /=10;
    buf [offset + counter] = (char)('0' + i);
    counter++;
   }
   return counter;
  }

  internal static String ConcatSeparatedNames (
   String name1,
   String name2,
   String separator_str
  ) {
   // A null part yields the other. The separator is added only when name1 does not already end
   // with it: dir/ and f give dir/f, and so do dir and f.
   if (name1 == null)
    return name2;
   else
    if (name2 == null)
    return name1;
   if (name1.EndsWith (separator_str, StringComparison.Ordinal))
    return (name1 + name2);
   return (name1 + separator_str + name2);
  }

  internal static String printf (String format, double value) {
   WelvirioDouble double_value = NewDoubleValue (value);
   String ret = printf (format, (Object)double_value);
   if (double_value != null) {
    FreeCacheObject (double_value, CACHE_DOUBLE);
    double_value = null;
   }
   return ret;
  }

  /// <summary>
  /// Formats with the invariant culture by setting c_locale around the call; only the
  /// floating-point conversions read it.
  /// </summary>
  internal static String printf_std (String format, double value) {
   WelvirioDouble double_value = NewDoubleValue (value);
   String ret;
   c_locale = true;
   ret = printf (format, (Object)double_value);
   c_locale = false;
   if (double_value != null) {
    FreeCacheObject (double_value, CACHE_DOUBLE);
    double_value = null;
   }
   return ret;
  }

  internal static String printf (String format, int value) {
   WelvirioInteger integer_value = NewIntegerValue (value);
   String ret = printf (format, (Object)integer_value);
   if (integer_value != null) {
    FreeCacheObject (integer_value, CACHE_INTEGER);
    integer_value = null;
   }
   return ret;
  }

  /// <summary>
  /// Formats value with the first conversion found in a C-style format, keeping the text before and
  /// after. Supported are the flags + and - before the width, a width, a .precision, an ignored l,
  /// e E f g G for WelvirioDouble, d x X o for WelvirioInteger and s for String. A value of the
  /// wrong kind gives &lt;error&gt;; an unsupported or unterminated spec reports an error and
  /// returns format unchanged.
  /// </summary>
  internal static String printf (String format, Object value) {
   int format_length = format.Length;
   int pointer = 0;
   int width = 0;
   int precision = 0;
   int plus_flag = 0;
   int i , j, k;
   bool format_left_justified = false;
   bool format_precision = false;
   bool format_plus_flag = false;
   bool format_zero = false;
   bool new_format = true;
   bool width_flag = false;
   bool precision_flag = false;
   bool got_format = false;
   bool got_double_percent = false;
   String str;
   char c = '\0';
   char sign = '\0';
   while (true) {
    // Escaped %% pairs are skipped while looking for the conversion; a format with no conversion
    // is returned as given, %% pairs included.
    pointer = format.IndexOf ('%', pointer);
    if (pointer == -1)
     return format;
    if (pointer < format_length - 1 &&
     format [pointer + 1] == '%') { /* Escaped % */
     //Remember whether we have two percent signs for the case that there is
     //nothing else to format in which case the output must be in plain format.
     got_double_percent = true;
     pointer = pointer + 2;
     continue;
    }
    break;
   }

   // k is the index of the '%', which is also the length of the literal prefix copied into Buf
   // later.
   k = pointer++;
   /* parse format up to the type, find the type */
   for (; got_format == false; pointer++) {
    /* get character and see what to do with it */
    if (pointer >= format_length) {
     WelvirioGlobal.ErrorHandler ("Invalid format <" + format + ">.",
      USER_ERROR, null);
     return format;
    }
    c = format [pointer];
    switch (c) {

     case '0':
     case '1':
     case '2':
     case '3':
     case '4':
     case '5':
     case '6':
     case '7':
     case '8':
     case '9':
      /* this could either be for the width or for the precision */
      /* depending on the precision flag */
      if (precision_flag) {
       format_precision = true;
       /* this is for the precision */
       precision = precision * 10 + (c - '0');
      } else {
       width_flag = true;
       /* this is for the width */
       width = width * 10 + (c - '0');
       // A 0 read while width is still 0 is a leading zero and asks for zero padding: in %08.2f
       // the 0 sets format_zero and the 8 sets the width.
       if (width == 0) { /* wants leading zeroes */
        format_zero = true;
       }
      }
      break;
     case '.':
      /* if we've already seen a decimal point, this is in error */
      /* otherwise, turn on the decimal point flag */
      if (precision_flag) {
       WelvirioGlobal.ErrorHandler ("Invalid format: <" + format + ">.",
        USER_ERROR, null);
       return format;
      }
      precision_flag = true;
      break;
     case 'E':
     case 'G':
     case 'X':
     case 'd':
     case 'e':
     case 'f':
     case 'g':
     case 'o':
     case 's':
     case 'x':
      /* type is found */
      got_format = true;
      break;
     case '+':
     case '-':
      /* optional flags are allowed only before width and precision */
      if (!new_format) {
       WelvirioGlobal.ErrorHandler ("Not supported format: <" + format + ">.",
        USER_ERROR, null);
       return format;
      }
      if (c == '-') {
       format_left_justified = true;
      } else {
       format_plus_flag = true;
      }
      break;
     case 'l':
      break;
     default:
      WelvirioGlobal.ErrorHandler ("Not supported format: <" + format + ">.",
       USER_ERROR, null);
      return format;
    }
    /* no more +/-checks */
    switch (c) {
     case '+':
     case '-':
      break;
     default:
      new_format = false;
      break;
    }
   }

   if (number_format == null) {
    number_format = NumberFormatInfo.CurrentInfo;
    number_format = (NumberFormatInfo)number_format.Clone ();
    number_format.NumberGroupSeparator = ""; /* Avoid commas in digits */
   }

   switch (c) {
    case 'E':
    case 'G':
    case 'e':
    case 'f':
    case 'g':
     double double_value;
     try {
      double_value = ((WelvirioDouble)value).dvalue;
     } catch (InvalidCastException e) {
      WelvirioGlobal.ErrorHandler (
       "Printf formatting failed for <" + format +
       "> format, possible mismatch of Format and FormatType in FormatD xform.",
       USER_ERROR, e);
      return "<error>";
     }
     //Handle sign

     if (format_plus_flag) {
      // With the + flag the sign is emitted separately and the magnitude formatted, so %+.1f with
      // 2.5 gives +2.5; plus_flag counts the sign in the width.
      plus_flag = 1;
      format_plus_flag = true;
      if (double_value < 0) {
       sign = '-';
       double_value = -double_value;
      } else {
       sign = '+';
      }
     } else {
      plus_flag = 0;
      format_plus_flag = false;
     }

     //Construct new format for C#
     str = c.ToString ();
     // A .NET standard format string is built from the conversion letter and precision, so %.2f
     // becomes f2. Example: %08.2f with 3.5 formats 3.50, four characters, then zero-pads to
     // 00003.50.
     if (format_precision)
      str += precision.ToString (System.Globalization.CultureInfo.InvariantCulture);

     //Format value
     if (c_locale)
      str = double_value.ToString (str, System.Globalization.CultureInfo.InvariantCulture);
     else
      str = double_value.ToString (str);

     i = str.Length;
     if (Buf == null || Buf.Length < format_length + ((i > width) ? i : width))
      Buf = new char [format_length + ((i > width) ? i : width)];
     WelvirioCS.GetChars (format, 0, k, Buf, 0);
     // Padding is needed only when a width was given and the text plus sign is narrower. Zero
     // padding goes after the sign and space padding before it; left justification turns off zero
     // padding and pads on the right.
     if ((width_flag == false || i + plus_flag >= width)) {
      /* easy case, only need to add sign */
      if (format_plus_flag) {
       Buf [k] = sign;
       k = k + 1;
      }
      WelvirioCS.GetChars (str, 0, i, Buf, k);
      k = k + i;
     } else { /* Hard case, need to pad */
      if (format_left_justified)
       format_zero = false;
      if (format_left_justified) {
       if (format_plus_flag) {
        Buf [k] = sign;
        k = k + 1;
       }
       WelvirioCS.GetChars (str, 0, i, Buf, k);
       k = k + i;
       for (j = 0; j < (width - (i + plus_flag)); j++)
        Buf [k + j] = (format_zero == true) ? '0' : ' ';
       k = k + j;
      } else {
       if (format_zero) {
        if (format_plus_flag) {
         Buf [k] = sign;
         k = k + 1;
        }
       }
       for (j = 0; j < (width - (i + plus_flag)); j++)
        Buf [k + j] = (format_zero == true) ? '0' : ' ';
       k = k + j;
       if (format_zero == false) {
        if (format_plus_flag) {
         Buf [k] = sign;
         k = k + 1;
        }
       }
       WelvirioCS.GetChars (str, 0, i, Buf, k);
       k = k + i;
      }
     }
     break;
    case 's':
     try {
      str = (String) value;
     } catch (InvalidCastException e) {
      WelvirioGlobal.ErrorHandler (
       "Printf formatting failed for <" + format +
       "> format, check format of " +
       "the FormatS xform.",
       USER_ERROR, e);
      return "<error>";
     }
     i = str.Length;
     // %.3s keeps only the first 3 characters, so abcdef gives abc; a width then pads with spaces
     // on the left, or on the right with the - flag.
     if (format_precision && precision < i) {
      str = str.Substring (0, precision);
      i = str.Length;
     }
     if (Buf == null || Buf.Length<format_length + ((i > width) ? i : width))
      Buf = new char [format_length + ((i > width) ? i : width)];
     WelvirioCS.GetChars (format, 0, k, Buf, 0);
     if (!width_flag || i >= width) {
      /* easy case, only need to add stripped string */
      WelvirioCS.GetChars (str, 0, i, Buf, k);
      k = k + i;
     } else { /* Hard case, need to pad */
      if (format_left_justified) {
       WelvirioCS.GetChars (str, 0, i, Buf, k);
       k = k + i;
       for (j = 0; j < (width - i); j++)
        Buf [k + j] = ' ';
       k = k + j;
      } else {
       for (j = 0; j < (width - i); j++)
        Buf [k + j] = ' ';
       k = k + j;
       WelvirioCS.GetChars (str, 0, i, Buf, k);
       k = k + i;
      }
     }
     break;
    case 'd':
    case 'X':
    case 'o':
    case 'x':
     int iv;
     try {
      iv = ((WelvirioInteger)value).ivalue;
     } catch (InvalidCastException e) {
      WelvirioGlobal.ErrorHandler (
       "Printf formatting failed for <" + format +
       "> format, possible mismatch of Format " +
       "and FormatType in FormatD xform.",
       USER_ERROR, e);
      return "<error>";
     }
     // Only d honors the + flag; for every integer conversion a negative value is written as '-'
     // followed by its magnitude.
     if (c != 'd')
      format_plus_flag = false;
     if (format_plus_flag || iv < 0) {
      plus_flag = 1;
      format_plus_flag = true;
      if (iv < 0) {
       sign = '-';
       iv = -iv;
      } else {
       sign = '+';
      }
     } else {
      plus_flag = 0;
      format_plus_flag = false;
     }
     switch (c) {
      case 'X' :
      case 'x' :
       str = iv.ToString ("x", System.Globalization.CultureInfo.InvariantCulture);
       if (c == 'X')
        str = str.ToUpper (System.Globalization.CultureInfo.InvariantCulture);
       break;
      case 'o' :
       str = Convert.ToString (iv, 8);
       break;
      default:
       str = iv.ToString (System.Globalization.CultureInfo.InvariantCulture);
       break;
     }

     i = str.Length;
     int str_len = i + plus_flag;
     // Example %5.3d with 7: precision 3 is below width 5 and above the digit count 1, so two
     // spaces, then 00, then 7 give "  007". A precision at least as large as the width drops the
     // width, and a precision not above the digit count is ignored.
     if (format_precision) {
      if (width_flag && precision >= width) {
       /* here, behave like %5.3d where precision is honored and  */
       /* width_flag and format_zero are forgotten       %05.3d  */
       width_flag = false;
       width = 0;
      }
     }
     if (format_precision && i >= precision) {
      /* here, don't do anything with precision */
      format_precision = false;
      precision = 0;
     }
     if (width_flag && str_len >= width) {
      width_flag = false;
      width = 0;
     }
     int w_width = (precision > width) ? precision : width;
     if (Buf == null || Buf.Length<format_length + ((str_len > w_width) ? str_len : w_width))
      Buf = new char [format_length + ((str_len > w_width) ? str_len : w_width)];
     WelvirioCS.GetChars (format, 0, k, Buf, 0);
     // Left justified: sign, precision zeros, digits, then spaces up to the width.
     if (format_left_justified) {
      int count = 0;
      if (format_plus_flag) { /* put the sign out left */
       Buf [k] = sign;
       k = k + 1;
       count += 1;
      }
      if (format_precision) { /* precision pad with '0' */
       for (j = 0; j < precision - i; j++) {
        Buf [k] = '0';
        k = k + 1;
        count += 1;
       }
      }
      WelvirioCS.GetChars (str, 0, i, Buf, k);
      k = k + i;
      count += i;
      if (width_flag) {
       int left_over = width - count;
       for (j = 0; j < left_over; j++) {
        Buf [k] = ' ';
        k = k + 1;
        count += 1;
       }
      }
     } else { /* right justified */
      if (width_flag) {
       int num_needed;
       if (format_precision == true) {
        num_needed = width - (precision + plus_flag);
       } else {
        num_needed = width - (str_len);
       }
       for (j = 0; j < num_needed; j++) {
        Buf [k] = ' ';
        k = k + 1;
       }
      }

      if (format_plus_flag) { /* put the sign out left */
       Buf [k] = sign;
       k = k + 1;
      }
      if (format_precision == true) /* precision pad with '0' */
       for (j = 0; j < precision - i; j++) {
        Buf [k] = '0';
        k = k + 1;
       }
      WelvirioCS.GetChars (str, 0, i, Buf, k);
      k = k + i;
     }
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.",
      INTERNAL_ERROR, null);
     return format;
   }

   // Text after the conversion is copied as is; if it or the prefix held a '%', the %% pairs in
   // Buf are collapsed to a single '%'.
   if (pointer < format_length) {
    //Check whether we have got "%%" anywhere in the format string
    //so that we know whether we need to de-double "%" later
    if (!got_double_percent)
     got_double_percent = format.IndexOf ('%', pointer) != -1;
    WelvirioCS.GetChars (format, pointer, format_length, Buf, k);
    k+= format_length - pointer;
   }
   if (got_double_percent) { //Process format to convert %% into %
    k -= filter_double_char (Buf, k, '%');
   }
   return new String (Buf, 0, k);
  }

  /* Filter any double instances of "character",
   i.e transform '%%' into '%'.
   Returns count of such instances found. Truncates array */
  internal static int filter_double_char (char [] buf, int length, int character) {
   // Collapses each doubled character in buf[0..length) to one by shifting the rest down, and
   // returns how many were removed; the caller subtracts that from its length. Example: 50%% off,
   // 8 characters, becomes 50% off and the result is 1. A single occurrence followed by another
   // character is stepped over.
   int index = 0;
   int counter = 0;
   int index1;
   for (;;) {
    index1 = array_index_of (buf, index, length - counter, character);
    if (index1 == -1 || index1 == length - counter - 1)
     return counter;
    index1++;
    if (buf [index1] == character) {
     array_delete_char (buf, length - counter, index1);
     counter++;
    } else
     index1++;
    if (index1 == length - counter - 1)
     return counter;
    index = index1;
   }
  }

  /* Array version */
  internal static int array_index_of (char [] string_cs, int start,
   int end, String chars) {
   // Index of the first character in [start, end) that equals any character of chars, or -1 when
   // none does.
   int i;
   int j;
   int numChars = chars.Length;
   for (i = start; i < end; i++) {
    char c = string_cs [i];
    for (j = 0; j < numChars; j++) {
     if (c == chars [j])
      return i;
    }
   }
   return -1;
  }

  /* String version */
  internal static int array_index_of (String string_cs,
   int start,
   int end,
   String chars) {
   // Same search over a String.
   int i;
   int j;
   int numChars = chars.Length;
   for (i = start; i < end; i++) {
    char c = string_cs [i];
    for (j = 0; j < numChars; j++) {
     if (c == chars [j])
      return i;
    }
   }
   return -1;
  }

  /* Single char version */
  internal static int array_index_of (char [] string_cs,
   int start,
   int end,
   int character) {
   // Same search for a single character code.
   int i;
   for (i = start; i < end; i++) {
    if (string_cs [i] == character)
     return i;
   }
   return -1;
  }

  /* Copies the rest of the buffer one character down starting
   at pointer. Length remains intact. */
  internal static void array_delete_char (char [] buf, int length,
   int pointer) {
   // Shifts buf[pointer + 1..length] down by one, overwriting buf[pointer]; buf needs at least
   // length + 1 elements, because the last step reads buf[length].
   if (pointer >= length)
    WelvirioGlobal.ErrorHandler ("Invalid array_delete index.",
     INTERNAL_ERROR, null);
   int i;
   for (i = pointer; i < length; i++) {
    buf [i] = buf [i + 1];
   }
  }

  internal static String RemoveTrailingSeparator (
   String string_cs,
   char separator
  ) {
   int length;
   // Drops one trailing separator; a one-character string is kept, so a lone / survives, while a/
   // becomes a.
   if (string_cs == null)
    return null;

   length = string_cs.Length;
   if (length > 1 && string_cs [length - 1] == separator)
    return (string_cs.Substring (0, length - 1));
   else
    return string_cs;
  }

  /// <summary>
  /// Parses an optional sign and the decimal digits that follow from offset, stopping at the first
  /// non-digit: +12ab gives 12 and -7 gives -7. An offset at or past the end gives 0.
  /// </summary>
  internal static int ScanInt (String string_cs,
   int offset
  ) {
   int i, length, start_index, total = 0;
   int sign;
   length = string_cs.Length;
   if (length - offset <= 0)
    return 0;
      char c = string_cs [offset];
      switch (c) {
       case '+' :
        start_index = offset + 1;
        sign = 1;
        break;
       case '-' :
        start_index = offset + 1;
        sign = -1;
        break;
       case ',':
       default :
        start_index = offset;
        sign = 1;
        break;
      }
      for (i = start_index; i < length; i++) {
        c = string_cs [i];
        int j1 = WelvirioCS.GetIntegerValue (c, 10);
      if (j1 != -1)
        total = total * 10 + j1;
      else
        break;
      }
      return total * sign;
  }

  //--------------------------------IO - RELATED FUNCTIONS
  internal static Uri CreateURL (String filename) {
   //If the 'filename' is already a full URL, return the URL object for it
   if (filename == null)
    return null;
   // Only absolute URIs become Uri objects. Null, paths starting with / or \, and drive-letter
   // paths when the file separator is \ give null, and so does any string the Uri constructor
   // rejects, such as a relative name.
   if (filename != null && filename.Length != 0 && (filename [0] == '/' ||
      filename [0] == '\\') || WelvirioGlobal.file_separator == '\\' && filename.Length > 1 && filename [1] == ':')
    return null;
   try {
    return new Uri (filename);
   } catch (System.UriFormatException ) {
    return null;
   }
  }

  /* Returns path with the last separator */
  internal static String GetPath (String filename) {
   // Directory part including the last separator: a/b/c.txt gives a/b/, /x gives /, and a name
   // without a separator gives null. The last / is preferred, and \ is searched only when the name
   // contains no /.
   if (filename == null)
    return null;
   int index = filename.LastIndexOf ('/');
   if (index == -1)
    index = filename.LastIndexOf ('\\');
   if (index == -1)
    return null;
   if (index == 0)
    return "/";
   if (index == filename.Length - 1)
    return (filename);
   else
    return filename.Substring (0, index + 1);
  }
  /// <summary>
  /// Zeroes all fields; FreeCacheObject calls this before pooling a rectangle.
  /// </summary>
  internal static Rectangle InitRect (Rectangle rect) {
   rect.Width = 0;
   rect.Height = 0;
   rect.X = 0;
   rect.Y = 0;
   return rect;
  }
  /// <summary>
  /// Zeroes both coordinates; FreeCacheObject calls this before pooling a point.
  /// </summary>
  internal static WelvirioJPoint InitJPoint (WelvirioJPoint point) {
   point.x = 0;
   point.y = 0;
   return (point);
  }

  internal static int obExportStrings (WelvirioObject object_cs,
   int type,
   Object medium, /* File name (String) */
   int medium_type,
   char separator1,
   char separator2,
   Encoding charset
  ) {
   // Collects strings or tags into exp_s.array with a traversal and writes them as
   // separator-delimited records. Returns the number of records, 0 when none were found (no file
   // is created), or -1 when the file cannot be opened or a write fails.
   int i, size = 0;
   bool error;
    WelvirioExportStruct exp_s = new WelvirioExportStruct ();
    exp_s.type = type;
    object_cs.obTraverseObjects (29,
     new WelvirioExportStringObject (),
     exp_s, false, false);
   if (exp_s.array == null)
    return 0; /* No objects with data found */
   {
    System.IO.Stream outstream = OpenOutputStream (medium, medium_type);
    if (outstream == null) {
     return (-1);
    }
    System.IO.StreamWriter output_stream;
    if (charset != null)
     output_stream = new System.IO.StreamWriter (outstream, charset);
    else
    output_stream = new System.IO.StreamWriter (outstream);
    error = false;
    try {
      // Header record: HEADER, then the converter name and format version 2, each closed by the
      // two separator characters; ReadImportedStrings takes the two characters after HEADER as the
      // separators.
      output_stream.WriteLine ("HEADER " + separator1 + separator2 +
        ((type == STRING_EXPORT) ? "WelvirioStringConverter" : "WelvirioTagConverter") +
        separator1 + separator2 + "2" + separator1 + separator2);
     output_stream.WriteLine ("");
     string nullstr;
     // The null-name marker is built from the other character pair, so it contains no @@ when both
     // separators are @.
     if (separator1 == '@' && separator2 == '@')
      nullstr = "$$null$$";
     else
      nullstr = "@@null@@";
     size = ((WelvirioDynArray)exp_s.array).size;
     for (i = 0; i < size; i++) {
      switch (type) {
       case STRING_EXPORT: {
         WelvirioObject pd = (WelvirioObject)((WelvirioDynArray)exp_s.array).array [i];
          // String record: name or the null marker, then the value twice; the second copy is the
          // replacement field that import reads back as sym_value.
          output_stream.WriteLine (separator1.ToString () + separator2 +
           ((pd.name != null) ? pd.name : nullstr) +
           separator1 + separator2 +
           ((WelvirioSDataValue)pd).value + separator1 + separator2 +
           ((WelvirioSDataValue)pd).value + separator1 + separator2);
         }
        break;
       case TAG_EXPORT: {
         WelvirioObject tagptr = (WelvirioObject)((WelvirioDynArray)exp_s.array).array [i];
         // Tag record: name and source, an empty field, then name and source again as the
         // replacement pair.
         output_stream.WriteLine (separator1.ToString () + separator2 +
           ((WelvirioTag)tagptr).tag_name + separator1 + separator2 +
           ((WelvirioTag)tagptr).tag_source + separator1 + separator2 +
           separator1 + separator2 +
           ((WelvirioTag)tagptr).tag_name + separator1 + separator2 +
           ((WelvirioTag)tagptr).tag_source + separator1 + separator2);
        break;
       }
       default:
        WelvirioGlobal.ErrorHandler ("Invalid default case.",
         INTERNAL_ERROR, null);
        break;
      }
     }
      output_stream.Close ();
     } catch (IOException ) {
         error = true;
       }
    if (error) {
     WelvirioGlobal.ErrorHandler ("Error writing export file",
      USER_ERROR, null);
     return (-1);
    }
   }
   return (size);
  }

  internal static int obImportStrings (WelvirioObject object_cs,
   int type,
   Object medium,
   int medium_type,
   bool verbose,
   Encoding charset) {

   // Reads the original and replacement items into export, then traverses object_cs with the
   // import handler and returns export.counter as left by the traversal; 0 when the file holds no
   // records, -1 when reading failed.
   WelvirioExportStruct export = new WelvirioExportStruct ();
   export.type = type;
   /* Fills export with the name-new attr pairs as WelvirioObject */
   if (!ImportStrings (medium, medium_type, type, export, charset))
    return (-1);

   if (export.array == null)
    return 0; /* Nothing to import */
   export.counter = 0;
   object_cs.obTraverseObjects (29,
    new WelvirioImportStringObject (), export,
    false, false);
   return export.counter;
  }

  internal static System.IO.Stream OpenURLStream (
   Uri url,
   string description,
   String path,
   bool enable_cache
  ) {
   System.IO.Stream url_stream;
   WebRequest connection;
   try {
    // Both cache policies are created once and shared by later calls; enable_cache picks the
    // default policy, otherwise the no-cache, no-store one. Each failure is reported with
    // description and path and gives null.
    if (def_cache_policy == null) {
     def_cache_policy = new System.Net.Cache.HttpRequestCachePolicy (System.Net.Cache.HttpRequestCacheLevel.Default);
     no_cache_policy = new System.Net.Cache.HttpRequestCachePolicy (
      System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
    }
    connection = WebRequest.Create (url);
    if (enable_cache)
     connection.CachePolicy = def_cache_policy;
    else
     connection.CachePolicy = no_cache_policy;
    url_stream= connection.GetResponse ().GetResponseStream ();
   } catch (IOException ) {
    WelvirioGlobal.ErrorHandler ("Can't open " + description + " <" +
     path + "> for reading.", USER_ERROR, null);
    return null;
   } catch (System.Security.SecurityException ) {
    WelvirioGlobal.ErrorHandler ("Security exception opening " + description + " <" +
     path + "> for reading.", USER_ERROR, null);
    return null;
   } catch (System.Net.WebException ) {
    WelvirioGlobal.ErrorHandler ("Web exception opening " + description + " <" +
     path + "> for reading.", USER_ERROR, null);
    return null;
   } catch (Exception ) {
    WelvirioGlobal.ErrorHandler ("Can't open " + description + " <" +
     path + "> for reading.", USER_ERROR, null);
    return null;
   }
   if (url_stream == null) {
    WelvirioGlobal.ErrorHandler ("Bad " + description + ": " + path, USER_ERROR, null);
    return null;
   }
    return url_stream;
  }

  internal static System.IO.Stream OpenInputStream (Object medium,
   int medium_type
  ) {
   Uri url;
   String path;
   System.IO.Stream instream = null;
   // MEDIUM_URL parses the path as an absolute URI and opens it with caching enabled; MEDIUM_FILE
   // opens an existing file. Reported failures give null; the caller closes the stream it gets.
   switch (medium_type) {
    case MEDIUM_URL:
     path = (String)medium;
     try {
      url = new Uri (path);
     } catch (UriFormatException ) {
      WelvirioGlobal.ErrorHandler ("Bad URL: " + path, USER_ERROR, null);
      return null;
     }
     instream = OpenURLStream (url, "URL", path, true);
     if (instream == null)
      return (null);
     break;
    case MEDIUM_FILE:
     path = (String)medium;
     try {
      instream = new System.IO.FileStream (path, FileMode.Open);
     } catch (FileNotFoundException ) {
      WelvirioGlobal.ErrorHandler ("Can't open <" + path +
       "> file for reading.", USER_ERROR, null);
      return null;
     } catch (System.Security.SecurityException )  {
      WelvirioGlobal.ErrorHandler ("Security Exception opening <" + path +
       "> file.", USER_ERROR, null);
      return null;
     }
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.",
      INTERNAL_ERROR, null);
     return (instream);
   }
   return instream;
  }

  internal static System.IO.Stream OpenOutputStream (Object medium,
   int medium_type
  ) {
   System.IO.Stream outstream=null;
   String path;
   // Only files are supported; FileMode.Create replaces any existing file of that name.
   switch (medium_type) {
    case MEDIUM_FILE:
     path = (String)medium;
     try {
      outstream = new System.IO.FileStream (path, FileMode.Create);
     } catch (IOException ) {
      WelvirioGlobal.ErrorHandler ("Can't open file <" + path + "> for writing.",
       USER_ERROR, null);
      return null;
     }
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.",
      INTERNAL_ERROR, null);
     return outstream;
   }
   return outstream;
  }

  internal static bool ImportStrings (
   Object medium,
   int medium_type,
   int type,
   WelvirioExportStruct export,
   Encoding charset
  ) {
   // header_error starts true and is cleared by ReadImportedStrings once the header checks pass,
   // so the error message tells a bad header from a bad body. The reader is closed on every path.
   bool header_error = true;
   String message, source;
   System.IO.Stream instream = OpenInputStream (medium, medium_type);
   if (instream == null)
    return (false);

   System.IO.StreamReader char_stream;
   if (charset != null)
    char_stream = new System.IO.StreamReader (instream, charset);
   else
    char_stream = new System.IO.StreamReader (instream);

   if (ReadImportedStrings (char_stream, type, export, ref header_error)) {
    try {
     char_stream.Close ();
     return true;
    } catch (IOException ) {
    }
   }

   try {
    char_stream.Close ();
   } catch (IOException) {
   }
   if (header_error)
    message = "Error reading import file header";
   else
    message = "Error reading strings stream";

   if (medium is string)
    source = "from File or URL: " + medium;
   else
    source = "";
   WelvirioGlobal.ErrorHandler (message + source, USER_ERROR, null);
   return (false);
  }

  /* Reads the header and the separated name/value tokens into export.
     Returns false on error; header_error is reset once the header has
     been read. */
  private static bool ReadImportedStrings (
   System.IO.StreamReader char_stream,
   int type,
   WelvirioExportStruct export,
   ref bool header_error
  ) {
   int b1 = -1, b2 = -1;
   int format_version;
   int container_type = 0;
   String token1, token2;
   String name, value, null_name = null;
   String sym_name = null, sym_value = null;

   //Look for 'HEADER ' and read 2 separators
   StringBuilder buffer = new StringBuilder ();
   // Skips to the first H, then requires EADER and a space; the two characters that follow are the
   // separators for the rest of the stream.
   try {
    do {
     b1 = char_stream.Read ();
    } while (b1 != 'H' && b1 != -1);

    if (b1 == -1 ||
     char_stream.Read () != 'E' ||
     char_stream.Read () != 'A' ||
     char_stream.Read () != 'D' ||
     char_stream.Read () != 'E' ||
     char_stream.Read () != 'R' ||
     char_stream.Read () != ' ')
     return false;
    b1 = char_stream.Read ();
    if (b1 != -1)
     b2 = char_stream.Read ();
   } catch (IOException ) {
    return false;
   }

   if (b1 == -1 || b2 == -1)
    return false;
   token1 = ReadSeparatedToken (char_stream, buffer, b1, b2);
   if (token1 == null)
    return false;
   token2 = ReadSeparatedToken (char_stream, buffer, b1, b2);
   if (token2 == null)
    return false;
   try {
    format_version = int.Parse (token2, System.Globalization.CultureInfo.InvariantCulture);
   } catch (Exception ) {
    WelvirioGlobal.ErrorHandler ("Error parsing format version number.",
     USER_ERROR, null);
    return false;
   }
   // The converter name must match type and the version must be 2. For string imports the
   // null-name marker depends on the separators, mirroring obExportStrings.
   switch (type) {
    case STRING_EXPORT:
     if (!token1.Equals ("WelvirioStringConverter", StringComparison.Ordinal)) {
      WelvirioGlobal.ErrorHandler ("Missing token: <WelvirioStringConverter>",
       USER_ERROR, null);
      return false;
     }
     if (format_version != 2) {
      WelvirioGlobal.ErrorHandler (
       "Invalid file format version for ImportStrings: expected 2",
       USER_ERROR, null);
      return false;
     }
     container_type = 2;
     if (b1 == '@' && b2 == '@')
      null_name = "$$null$$";
     else
      null_name = "@@null@@";
     break;
    case TAG_EXPORT:
     if (!token1.Equals ("WelvirioTagConverter", StringComparison.Ordinal)) {
      WelvirioGlobal.ErrorHandler ("Missing token: <WelvirioStringConverter>",
       USER_ERROR, null);
      return false;
     }
     if (format_version != 2) {
      WelvirioGlobal.ErrorHandler (
       "Invalid file format version for ImportStrings: expected 2",
       USER_ERROR, null);
      return false;
     }
     container_type = 1;
     break;
    default:
     WelvirioGlobal.ErrorHandler ("Invalid default case.",
      INTERNAL_ERROR, null);
     break;
   }
   header_error = false;
   // Each record starts with a token read without a buffer, which consumes the leading separator
   // pair and the line break before it. A stream that ends at a record boundary finishes
   // successfully; one that ends inside a record returns false.
   while (true) {
    token1 = ReadSeparatedToken (char_stream, null, b1, b2);
    if (token1 == null)
     break;
    name = ReadSeparatedToken (char_stream, buffer, b1, b2);
    if (name == null)
     return false;
    value = ReadSeparatedToken (char_stream, buffer, b1, b2);
    if (value == null)
     return false;
    switch (type) {
     case STRING_EXPORT:
      sym_value = ReadSeparatedToken (char_stream, buffer, b1, b2);
      if (sym_value == null)
       return false;
      break;
     case TAG_EXPORT:
      token1 = ReadSeparatedToken (char_stream, null, b1, b2);
      if (token1 == null)
       return false;
      sym_name = ReadSeparatedToken (char_stream, buffer, b1, b2);
      if (sym_name == null)
       return false;
      sym_value = ReadSeparatedToken (char_stream, buffer, b1, b2);
      if (sym_value == null)
       return false;
      break;
     default:
      WelvirioGlobal.ErrorHandler ("Invalid default case.",
       INTERNAL_ERROR, null);
      break;
    }
    // The arrays are made on the first record, so export.array stays null when the file holds only
    // a header. array gets the original items and new_array the replacements, in the same order.
    if (export.array == null) {
     export.array = new WelvirioDynArray (WelvirioContainerType.WELVIRIO_OBJECT, 0, 0);
     export.new_array = new WelvirioDynArray ((WelvirioContainerType)container_type, 0, 0);
    }
    switch (type) {
     case STRING_EXPORT: {
       WelvirioObject pd = new WelvirioSDataValue (value);
       if (!name.Equals (null_name, StringComparison.Ordinal))
        pd.name = name;
       ((WelvirioContainer)export.array).Add (pd, 0, 0, null, null);
       ((WelvirioContainer)export.new_array).Add (sym_value, 0, 0, null, null);
      }
      break;
     case TAG_EXPORT: {
       WelvirioObject tagptr = new WelvirioTag (name, value, (String)null);
       WelvirioObject new_tagptr = new WelvirioTag (sym_name,
        sym_value, (String)null);
       ((WelvirioContainer)export.array).Add (tagptr, 0, 0, null, null);
       ((WelvirioContainer)export.new_array).Add (new_tagptr, 0, 0, null, null);
       break;
      }
     default:
      WelvirioGlobal.ErrorHandler ("Invalid default case.", INTERNAL_ERROR,
       null);
      break;
    }
   }
   return true;
  }

  //Skips whitespaces starting at start_index until a
  //non-whitespace character or the length of string is reached
  internal static int SkipWhiteSpaces (String string_cs,
   int start_index, int length) {
   // Returns the first index at or after start_index holding a non-whitespace character, or length
   // when the rest is whitespace; start_index must be below length.
   for (;;) {
    char c = string_cs [start_index];
    if (!Char.IsWhiteSpace (c))
     break;
    start_index++;
    if (start_index == length)
     break;
   }
   return start_index;
  }

  /// <summary>
  /// Reads up to the next separator1 immediately followed by separator2 and returns the text before
  /// it; a lone separator1 stays in the text. Each character is appended before the pair is
  /// recognized, so separator1 is removed at the end and separator2 was never added. With @@, abc@@
  /// gives abc and a@b@@ gives a@b. Returns null at end of stream or on a read error; with a null
  /// buffer the text is discarded and an empty string returned.
  /// </summary>
  internal static String ReadSeparatedToken (System.IO.StreamReader char_stream,
   StringBuilder buffer,
   int separator1, int separator2
  ) {
   int b;
   int state;
   state = 1;
   try {
    if (buffer != null)
     buffer.Length = 0;
    while ((b = char_stream.Read ()) != -1) {
     switch (state) {
      case 1:
       if (b == separator1)
        state = 2;
       break;
      case 2:
       if (b == separator2) {
        if (buffer != null) {
         buffer.Remove (buffer.Length - 1, 1);
         return buffer.ToString ();
        } else
         return "";
       } else {
        state = 1;
       }
       break;
      default:
       WelvirioGlobal.ErrorHandler ("Invalid default case.",
        INTERNAL_ERROR, null);
       break;
     }
     if (buffer != null)
      buffer.Append ((char)b);
    }
   } catch (IOException ) {
     WelvirioGlobal.ErrorHandler ("Error reading stream", USER_ERROR, null);
    return null;
   }
   return null;
  }

  /// <summary>
  /// The prefix comes from the first element's type: Plot#, Level#, YAxis#, or Item for anything
  /// else. Each element whose name starts with that prefix is renamed to the prefix plus its
  /// position, counting every element, so a plot third in the container becomes Plot#2. Other names
  /// are kept.
  /// </summary>
  internal static void obRenameElements (
   WelvirioObject array
  ) {
   WelvirioObject object_cs;
   int i, size;
   String name = null;
   if (array == null)
    return;
   size = (array.object_type == TYPE_LIST) ?
     ((WelvirioList)array).size : ((WelvirioDynArray)array).size;
   if (array.object_type == TYPE_LIST)
    ((WelvirioList)array).current_index = ((WelvirioList)array).start;
   else
    ((WelvirioDynArray)array).current_index = -1;
   for (i = 0; i < size; i++) {
    if (array.object_type != TYPE_LIST)
     object_cs = (WelvirioObject)((WelvirioDynArray)array).array [++((WelvirioDynArray)array).current_index];
    else
     object_cs = (WelvirioObject)((WelvirioList)array).lsGetElemSetNext ();
    if (name == null) {
     switch (object_cs.object_type) {
      case TYPE_PLOT:
       name = "Plot#";
       break;
      case TYPE_LEVEL:
       name = "Level#";
       break;
      case TYPE_AXIS:
       name = "YAxis#";
       break;
      default:
       name = "Item";
       break;
     }
    }
    if (object_cs.name != null &&
     object_cs.name.StartsWith (name, StringComparison.Ordinal))
     object_cs.name = CreateIndexedName (name, i);
   }
  }


  /// <summary>
  /// Returns the first element whose tag_name and tag_source both equal those of tag, where two
  /// nulls count as equal and null never equals a string; null elements are skipped, and all others
  /// must be tags.
  /// </summary>
  internal static WelvirioObject cpFindMatchingTag (
   WelvirioObject object_cs,
   WelvirioObject tag
  ) {
   WelvirioObject object_cs1;
   int i, size;
   if (object_cs.object_type == TYPE_LIST)
    ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).start;
   else
    ((WelvirioDynArray)object_cs).current_index = -1;

   size = (object_cs.object_type == TYPE_LIST) ?
     ((WelvirioList)object_cs).size : ((WelvirioDynArray)object_cs).size;
   for (i = 0; i < size; i++) {
    object_cs1 = (object_cs.object_type != TYPE_LIST) ?
     (WelvirioObject)((WelvirioDynArray)object_cs).array [++((WelvirioDynArray)object_cs).current_index] :
     (WelvirioObject)((WelvirioList)object_cs).lsGetElemSetNext ();

    if (object_cs1 == null)
     continue;
    if (((WelvirioTag)tag).tag_name != null && ((WelvirioTag)object_cs1).tag_name != null ?
     !((WelvirioTag)tag).tag_name.Equals (((WelvirioTag)object_cs1).tag_name, StringComparison.Ordinal) :
     ((WelvirioTag)tag).tag_name != ((WelvirioTag)object_cs1).tag_name)
     continue;
    if (((WelvirioTag)tag).tag_source != null && ((WelvirioTag)object_cs1).tag_source != null ?
     !((WelvirioTag)tag).tag_source.Equals (((WelvirioTag)object_cs1).tag_source, StringComparison.Ordinal) :
     ((WelvirioTag)tag).tag_source != ((WelvirioTag)object_cs1).tag_source)
     continue;
    return object_cs1;
   }
   return null;
  }


  /// <summary>
  /// Same matching for string data values, comparing name and value.
  /// </summary>
  internal static WelvirioObject cpFindMatchingSDV (
   WelvirioObject object_cs,
   WelvirioObject dv
  ) {
   WelvirioObject object_cs1;
   int i, size;

   if (object_cs.object_type == TYPE_LIST)
    ((WelvirioList)object_cs).current_index = ((WelvirioList)object_cs).start;
   else
    ((WelvirioDynArray)object_cs).current_index = -1;

   size = (object_cs.object_type == TYPE_LIST) ?
     ((WelvirioList)object_cs).size : ((WelvirioDynArray)object_cs).size;
   for (i = 0; i < size; i++) {
    object_cs1 = (object_cs.object_type != TYPE_LIST) ?
     (WelvirioObject)((WelvirioDynArray)object_cs).array [++((WelvirioDynArray)object_cs).current_index] :
     (WelvirioObject)((WelvirioList)object_cs).lsGetElemSetNext ();
    if (object_cs1 == null)
     continue;
    if (dv.name != null && object_cs1.name != null ?
     !dv.name.Equals (object_cs1.name, StringComparison.Ordinal) :
     dv.name != object_cs1.name)
     continue;
    if (((WelvirioSDataValue)dv).value != null && ((WelvirioSDataValue)object_cs1).value != null ?
     !((WelvirioSDataValue)dv).value.Equals (((WelvirioSDataValue)object_cs1).value, StringComparison.Ordinal) :
     ((WelvirioSDataValue)dv).value != ((WelvirioSDataValue)object_cs1).value)
     continue;
    return object_cs1;
   }
   return null;
  }

  /* Search path may contain at most one directory;
     it is attempted to be concatenated with the specified file name. */
  internal static WelvirioObject LoadFromPath (
   String load_path,
   String filename,
   WelvirioObject rebind_ref,
   Encoding charset
  ) {
   // Load order: filename as an absolute URL; an absolute file path as is; filename resolved
   // against load_path when load_path is a URL, where a file URL must name an existing file;
   // load_path joined with filename by / when that file exists; and finally filename as given.
   // Returns the object obLoad produced.
   Uri url;
   String path_name;
   WelvirioObject err_obj = null;
   url = CreateURL (filename);
   if (url != null) {
    err_obj = WelvirioObject.obLoad ((Object)url.ToString (), MEDIUM_URL, rebind_ref, charset);
   } else {
    if (filename != null && filename.Length != 0 && (filename [0] == '/' ||
       filename [0] == '\\') || WelvirioGlobal.file_separator == '\\' && filename.Length > 1 && filename [1] == ':')
     url = null;
    else {
     url = CreateURL (load_path);
     if (url != null) {
      try {
       Uri new_url = new Uri (url, filename);
       if (new_url.Scheme.Equals ("file", StringComparison.Ordinal)) {
        // A resolved file URL is used only when it names an existing local file; otherwise the
        // plain path attempts below are tried.
        if (!new_url.IsAbsoluteUri || !System.IO.File.Exists (new_url.LocalPath)) {
          new_url = null;
          url = null;
        }
       }
       if (new_url != null)
        err_obj = WelvirioObject.obLoad ((Object)new_url.ToString (),
         MEDIUM_URL, rebind_ref, charset);
      } catch (UriFormatException ) {
       url = null;
      }
     }
    }
    if (url == null) {
     if (load_path != null) {
      if (filename == null || filename.Length == 0 || filename [0] != '/' &&
          filename [0] != '\\') {
       if (WelvirioGlobal.file_separator != '\\' || filename.Length <= 1 ||
           filename [1] != ':') {
        path_name = ConcatSeparatedNames (load_path, filename, "/");
        if (System.IO.File.Exists (path_name))
         err_obj = WelvirioObject.obLoad ((Object)path_name, MEDIUM_FILE,
          rebind_ref, charset);
       }
      }
     }
     if (err_obj == null)
      err_obj = WelvirioObject.obLoad ((Object)filename, MEDIUM_FILE,
       rebind_ref, charset);
    }
   }
   return err_obj;
  }

  internal static WelvirioObject GetNullEditObject (
   WelvirioObject object_cs,
   bool suppress_focus
  ) {
   // A given object is returned as is. Otherwise the main drawing area is used when it is current
   // or suppress_focus is set, and the current drawing area in all other cases.
   if (object_cs != null)
    return object_cs;
   if (WelvirioGlobal.drawing_area_vp == WelvirioGlobal.main_drawing_area_vp ||
    suppress_focus)
    object_cs = WelvirioGlobal.main_drawing_area_vp;
   else
    object_cs = WelvirioGlobal.drawing_area_vp;
   return object_cs;
  }

  /* Replaces each sequence of '\n' and '\r' characters with a single space. */
  internal static String MakeSingleLine (String buffer) {
   // A string without line breaks is returned as is, the same object. Example: a\r\nb gives a b,
   // and \nx gives a leading space. The shared string_builder is reused, so the result is copied
   // out with ToString.
   int len;
   if (buffer == null ||
    (len = buffer.Length) == 0 ||
    (buffer.IndexOf ('\n') == -1 && buffer.IndexOf ('\r') == -1))
    return buffer;
   if (string_builder == null) {
    string_builder = new System.Text.StringBuilder (len * 2);
   } else {
    if (string_builder.Capacity < len)
     string_builder.Capacity = len * 2;
   }
   string_builder.Length = 0;
   int i = 0;
   // space_added true means a space may be written for the next break; it is cleared once a space
   // is written and set again by the next ordinary character.
   bool space_added = true;

   while (i < len) {
    char c;
    switch (c = buffer [i]) {
     case '\n':
     case '\r':
      if (space_added) {
       string_builder.Append (' ');
       space_added = false;
      }
      i++;
      break;
     default:
      string_builder.Append (c);
      i++;
      space_added = true; /* Start adding spaces again */
      break;
    }
   }
   return string_builder.ToString ();
  }
 }
}
