namespace MiveMex
{
    /// <summary>
    /// GROUP equals ARRAY 9 and PLOT equals CHART 0x26, so each pair is aliases for one type. Value
    /// 0x1c and value 39 are not used; MAX_OBJECT_TYPE is one past the last type.
    /// </summary>
    public enum WelvirioObjectType
    {
        REFERENCE = 1,
        DATA = 2,
        ATTRIBUTE = 3,
        MATRIX = 4,
        FUNCTION = 5,
        XFORM = 6,
        VECTOR = 7,
        POLYGON = 8,
        ARRAY = 9,
        GROUP = 9,
        LIST = 10,
        SCREEN = 11,
        DISPLAY = 12,
        VIEWPORT = 13,
        MARKER = 14,
        TEXT = 15,
        FONTTABLE = 0x10,
        ALIAS = 0x11,
        ARC = 0x12,
        PARALLELOGRAM = 0x13,
        SQUARE_SERIES = 20,
        SERIES = 0x15,
        COLORTABLE = 0x16,
        HISTORY = 0x17,
        POLYLINE = 0x18,
        POLYSURFACE = 0x19,
        FRAME = 0x1a,
        FONT = 0x1b,
        IMAGE = 0x1d,
        CONNECTOR = 30,
        SPLINE = 0x1f,
        RENDERING = 0x20,
        BOX_ATTR = 0x21,
        LIGHT = 0x22,
        GIS = 0x23,
        TAG = 0x24,
        ROUNDED = 0x25,
        CHART = 0x26,
        PLOT = 0x26,
        LINE_ATTR = 40,
        AXIS = 0x29,
        LEVEL_LINE = 0x2a,
        LEGEND = 0x2b,
        CHART_AREA = 0x2c,
        MAX_OBJECT_TYPE = 0x2d
    }
}
