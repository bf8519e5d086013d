/*
 * Keeps a level line's low and high range values, range lock, level value and line attribute as
 * child objects. When its parent chart area shares its range, the line keeps that range in step
 * with the area. Message 5 stores the parent chart area and message 7 drops it; the setup handler
 * (message 6) and the change handler (message 19) read the stored parent. During setup the area's
 * range is copied down into y_low and y_high with suppress_propagation set. A change to either
 * value is copied back up to the area, but is not re-broadcast while that flag is set.
 */
using System.Diagnostics;

namespace MiveMex
{
    public class WelvirioLevelLine : WelvirioViewported, WelvirioInterface
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject y_low;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject y_high;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject range_lock;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject level;
        /// <summary>
        /// Another name for level that reads and writes the same field.
        /// </summary>
        internal WelvirioObject level_obj { get => level; set => level = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject line_obj;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WelvirioObject chart_area;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool suppress_propagation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool inversed_range;
        public WelvirioLevelLine()
        {
            // Both the public and the internal constructors set object_type = 42 and obj_flags = 2 before
            // anything else.
            object_type = 42;
            obj_flags = 2;
            obCreate();
            y_low = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
            y_high = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
            ((WelvirioDDataValue) ((WelvirioDataPoint) y_high).data_obj).value = 100;
            range_lock = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
            level = new WelvirioDDataPoint(WelvirioRole.UNDEFINED_XR, null);
            // The line attribute is always created here; later code casts line_obj to
            // WelvirioLineAttr without a null check.
            line_obj = new WelvirioLineAttr(WelvirioLineAttrType.LINE_NO_FILL);
            ((WelvirioLineAttr) line_obj).anti_aliasing = 15;
            ((WelvirioLineAttr) line_obj).use_type = 5;
        }
        /// <summary>
        /// Copy constructor used by Clone: it clones the five children with the same message.
        /// chart_area and the flags are not copied, so the parent is looked up again on message 5.
        /// </summary>
        WelvirioLevelLine(WelvirioObject orig_obj, WelvirioMessage msg)
        {
            object_type = 42;
            obj_flags = 2;
            y_low = ((WelvirioLevelLine) orig_obj).y_low == null ? null : ((WelvirioLevelLine) orig_obj).y_low.obClone(msg);
            y_high = ((WelvirioLevelLine) orig_obj).y_high == null ? null : ((WelvirioLevelLine) orig_obj).y_high.obClone(msg);
            range_lock = ((WelvirioLevelLine) orig_obj).range_lock == null ? null : ((WelvirioLevelLine) orig_obj).range_lock.obClone(msg);
            level = ((WelvirioLevelLine) orig_obj).level == null ? null : ((WelvirioLevelLine) orig_obj).level.obClone(msg);
            line_obj = ((WelvirioLevelLine) orig_obj).line_obj == null ? null : ((WelvirioLevelLine) orig_obj).line_obj.obClone(msg);
            ((WelvirioLineAttr) line_obj).use_type = 5;
        }
        public WelvirioObject Clone(WelvirioMessage msg)
        {
            return new WelvirioLevelLine(this, msg);
        }
        [DebuggerHidden]
        internal WelvirioLevelLine(WelvirioMessage msg)
        {
            // Loads the children from the stream, then forces use_type 5 on the loaded line
            // attribute.
            object_type = 42;
            obj_flags = 2;
            llReadWrite(msg);
            ((WelvirioLineAttr) line_obj).use_type = 5;
        }
        /// <summary>
        /// Open mode 36 writes and any other mode reads, in the fixed order y_low, y_high,
        /// range_lock, level, line_obj.
        /// </summary>
        int llReadWrite(WelvirioMessage msg)
        {
            WelvirioStream stream = ((WelvirioSLMessage) msg).stream;
            if (stream.open_mode == 36)
                stream.WriteObject(y_low);
            else
                y_low = stream.ReadObject();
            if (stream.open_mode == 36)
                stream.WriteObject(y_high);
            else
                y_high = stream.ReadObject();
            if (stream.open_mode == 36)
                stream.WriteObject(range_lock);
            else
                range_lock = stream.ReadObject();
            if (stream.open_mode == 36)
                stream.WriteObject(level);
            else
                level = stream.ReadObject();
            if (stream.open_mode == 36)
                stream.WriteObject(line_obj);
            else
                line_obj = stream.ReadObject();
            return 0;
        }
        /// <summary>
        /// Children are traversed before the parent link is set or cleared. Only messages 5 and 7
        /// are routed here; any other type reports an error.
        /// </summary>
        int llHITraverse(WelvirioMessage msg)
        {
            llTraverse(msg);
            switch (msg.type)
            {
                case 7:
                    chart_area = null;
                    break;
                case 5:
                    chart_area = WelvirioHUtil.obGetParent(this);
                    if (chart_area == null)
                        WelvirioGlobal.ErrorHandler("LevelLine with no ChartArea parent.", 0, null);
                    break;
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    break;
            }
            return 0;
        }
        int llDISetup(WelvirioMessage msg)
        {
            WelvirioObject tempChartArea = chart_area;
            // Copies down only when the area shares its range and has flagged a range change. For
            // example, an area y_low of 10 against a line y_low of 0 sets the line to 10 and sends
            // a change from the data object with this line as the source.
            if (((WelvirioChartArea) tempChartArea).shared_range_flag && ((WelvirioChartArea) tempChartArea).range_change)
            {
                suppress_propagation = true;
                WelvirioObject y_low_data_obj = ((WelvirioDataPoint) y_low).data_obj;
                double lc_y_low = ((WelvirioDDataValue) ((WelvirioDataPoint) ((WelvirioChartArea) tempChartArea).y_low).data_obj).value;
                if (((WelvirioDDataValue) y_low_data_obj).value != lc_y_low)
                {
                    ((WelvirioDDataValue) y_low_data_obj).value = lc_y_low;
                    y_low_data_obj.obChangeUntilGen(null, this);
                }

                WelvirioObject y_high_data_obj = ((WelvirioDataPoint) y_high).data_obj;
                double lc_y_high = ((WelvirioDDataValue) ((WelvirioDataPoint) ((WelvirioChartArea) tempChartArea).y_high).data_obj).value;
                if (((WelvirioDDataValue) y_high_data_obj).value != lc_y_high)
                {
                    ((WelvirioDDataValue) y_high_data_obj).value = lc_y_high;
                    y_high_data_obj.obChangeUntilGen(null, this);
                }

                suppress_propagation = false;
            }

            // Children are traversed after the copy, so they see the updated range.
            llTraverse(msg);
            // For example, y_low 50 and y_high 20 make inversed_range true.
            if (!((WelvirioChartArea) tempChartArea).shared_range_flag)
                inversed_range = ((WelvirioDDataPoint) y_high).xf_value < ((WelvirioDDataPoint) y_low).xf_value;
            return 0;
        }
        int llTraverse(WelvirioMessage msg)
        {
            y_low.obSendMessage(msg);
            y_high.obSendMessage(msg);
            range_lock.obSendMessage(msg);
            level.obSendMessage(msg);
            line_obj.obSendMessage(msg);
            return 0;
        }
        int llChange(WelvirioMessage msg)
        {
            WelvirioObject changed_obj = ((WelvirioBaseChangeMessage) msg).selected_object;
            WelvirioObject tempChartArea = chart_area;
            if (((WelvirioChartArea) tempChartArea).shared_range_flag)
            {
                // Only changes to y_low or y_high matter, and only when the area shares its range;
                // equal values cause no update.
                if (changed_obj == y_low || changed_obj == y_high)
                {
                    WelvirioObject tempChartData;
                    if (changed_obj == y_low)
                        tempChartData = ((WelvirioDataPoint) ((WelvirioChartArea) tempChartArea).y_low).data_obj;
                    else
                        tempChartData = ((WelvirioDataPoint) ((WelvirioChartArea) tempChartArea).y_high).data_obj;
                    double lc_y = ((WelvirioDDataValue) ((WelvirioDataPoint) changed_obj).data_obj).value;
                    if (((WelvirioDDataValue) tempChartData).value != lc_y)
                    {
                        ((WelvirioDDataValue) tempChartData).value = lc_y;
                        // msChange is skipped during the copy-down in llDISetup, but the area's
                        // drawing_change flag is set in either case.
                        if (!suppress_propagation)
                            WelvirioMessage.msChange(tempChartData);
                        ((WelvirioChartArea) tempChartArea).drawing_change = true;
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Reports selection for every message of type 22 or 23.
        /// </summary>
        int llIsSelected(WelvirioMessage msg)
        {
            return 1;
        }
        /// <summary>
        /// Codes 34, 37, 38, 242 and 371 are passed on to the line attribute; the other codes
        /// return the child objects.
        /// </summary>
        public object GetSpecAttribute(int attr_type)
        {
            switch (attr_type)
            {
              case 321:
                  return range_lock;
                case 364:
                return y_low;
                case 365:
                return y_high;
                case 366:
                return level;
                case 327:
                return line_obj;
                case 34:
                case 37:
                case 38:
                case 242:
                case 371:
                    return ((WelvirioInterface) line_obj).GetSpecAttribute(attr_type);
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return null;
            }
        }
        public bool SetSpecAttribute(int attr_type, object attr)
        {
            switch(attr_type)
            {
              case 321:
                  // A current child with object_type == 3 takes the new value in place. Otherwise the
                  // child is replaced, and the return value says whether the new child is
                  // non-null.
                  if(range_lock != null && range_lock.object_type == 3)
                      return WelvirioAttribute.SetAttr(range_lock, attr);
                  return (range_lock = (WelvirioObject) attr) != null;
                case 364:
                    if (y_low != null && y_low.object_type == 3) return WelvirioAttribute.SetAttr(y_low, attr);
                    return (y_low = (WelvirioObject)attr) != null;
                case 365:
                    if (y_high != null && y_high.object_type == 3) return WelvirioAttribute.SetAttr(y_high, attr);
                    return (y_high = (WelvirioObject)attr) != null;
                case 366:
                    if (level != null && level.object_type == 3) return WelvirioAttribute.SetAttr(level, attr);
                    return (level = (WelvirioObject)attr) != null;
                case 327:
                    if (line_obj != null && line_obj.object_type == 3) return WelvirioAttribute.SetAttr(line_obj, attr);
                    return (line_obj = (WelvirioObject)attr) != null;
                case 34:
                case 37:
                case 38:
                case 242:
                case 371:
                    // These codes are set on the line attribute itself.
                    return ((WelvirioInterface) line_obj).SetSpecAttribute(attr_type, attr);
                default:
                    WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
                    return false;
            }
        }
        /// <summary>
        /// Message 19 handles changes and 6 runs setup. Message 36 reads or writes, and 5 and 7
        /// manage the parent link. Types 29 to 35 and 41 go to all children. The listed types that
        /// return 0 are ignored, as is any unlisted type.
        /// </summary>
        public int SendMessage(WelvirioMessage msg)
        {
            switch (msg.type)
            {
              case 19:
                return llChange(msg);
              case 22:
              case 23:
                return llIsSelected(msg);
              case 15:
              case 16:
              case 17:
              case 18:
              case 20:
              case 21:
              case 24:
              case 26:
              case 27:
              case 28:
              case 37:
              case 39:
              case 40:
                return 0;
              case 6:
                return llDISetup(msg);
              case 36:
                return llReadWrite(msg);
              case 5:
              case 7:
                return llHITraverse(msg);
              case 29:
              case 30:
              case 31:
              case 32:
              case 33:
              case 34:
              case 35:
              case 41:
                  return llTraverse(msg);
              default:
                return 0;
            }
        }
    }
}
