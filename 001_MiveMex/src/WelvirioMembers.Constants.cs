namespace MiveMex
{
// Codes that callers read as members of these classes, with values from the code around their uses.

public partial class WelvirioViewport
{
  // Zoom modes: the low two bits pick rectangle zoom or pan (ZOOM_PAN masks them), the next two
  // restrict the axes. HSCROLL and VSCROLL are the pan bits (as WelvirioPanType).
  internal const int ZOOM_OFF = 0, ZOOM_RECTANGLE = 1, PAN = 2, ZOOM_PAN = 3, ZOOM_X = 4, ZOOM_Y = 8, ZOOM_XY = 12;
  internal const int HSCROLL = 1, VSCROLL = 2;
}

internal partial class WelvirioResUtil
{
  internal const int LOCAL = 0, WELVIRIO_STRING_VALUE_TYPE = RES_STRING, WELVIRIO_DOUBLE_VALUE_TYPE = RES_DOUBLE,
    WELVIRIO_POINT_VALUE_TYPE = RES_POINT;
}

internal partial class WelvirioUtil
{
  internal static class ObType { internal const int HANDLER = TYPE_FUNCTION, VIEWPORT = TYPE_VIEWPORT; }
  private const int TYPE_FUNCTION = 5;
}

partial class WelvirioXTooltip
{
  // Tooltip requests, and the status bits the query returns.
  internal const int TOOLTIP_MOUSE_OVER = 0, TOOLTIP_HOVER = 1, TOOLTIP_QUERY_CALLBACK = 2;
  internal const int TT_MOUSE_MOVED = 1, TT_QUERY_CHANGED = 2;
}

public abstract partial class WelvirioDataPoint
{
  internal const int WELVIRIO_SDATA = (int)WelvirioDataType.S, WELVIRIO_DDATA = (int)WelvirioDataType.D,
    WELVIRIO_GDATA = (int)WelvirioDataType.G;
}

internal partial class WelvirioAttribute
{
  // Light attribute ids.
  internal const int LIGHT_TYPE_REF = 330, LIGHT_POINT_REF = 331, LIGHT_DIRECTION_REF = 332, LIGHT_COEFF_REF = 333,
    AMBIENT_COEFF_REF = 334;
  // History attribute ids (as in HistoryAttrTable and obAttrNameTable).
  internal const int ENTRY_POINT = 68, VAR_NAME = 69, SCROLL_TYPE = 70, PACK_FACTOR = 79, MAJOR_FACTOR = 80,
    MINOR_FACTOR = 81, MAJOR_REL_INDEX = 83, MINOR_REL_INDEX = 84, INVERSED = 129, CURRENT_INDEX = 155,
    LINE_HISTORY = 239, ROLL_BACK = 245;
  // Font attribute ids (as in FontAttrTable).
  internal const int FONT_NAME = 104, FONT_PS_NAME = 105, X_FONT_NAME = 188, WIN_FONT_NAME = 189, JAVA_FONT_NAME = 190;

  /// <summary>
  /// Sets the value of an attribute held as a data point (object type 3): a data point passed in
  /// gives its data object, which then replaces the point's data object. Null is refused.
  /// </summary>
  internal static bool SetAttr(WelvirioObject attr_obj, object new_attr)
  {
    if (new_attr == null)
    {
      WelvirioGlobal.ErrorHandler("Can't use null as an attribute.", 0, null);
      return false;
    }
    if (new_attr is WelvirioObject && ((WelvirioObject)new_attr).object_type == 3)
      new_attr = ((WelvirioDataPoint)new_attr).data_obj;
    ((WelvirioDataPoint)attr_obj).data_obj = (WelvirioObject)new_attr;
    return true;
  }
}
}
