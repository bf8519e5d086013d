namespace MiveMex
{
// Constant sets the files name in their own ways. Each set is declared once; where several names
// stand for one set, the other names derive from the declaring class and add only their own members.
// Values follow the numeric codes the rest of the code uses (message ids as in the numeric
// dispatchers, cache slots as in WelvirioUtil, object types as in WelvirioObjectType).

/// <summary>Message ids.</summary>
internal class WelvirioMessageType
{
  internal const int HI_SETUP = 5, HI_SETUP_MSG = 5, WELVIRIO_HI_SETUP = 5;
  internal const int DI_SETUP_MSG = 6, WELVIRIO_DI_SETUP = 6;
  internal const int RESET = 7, RESET_SCREEN_MSG = 7, WELVIRIO_RESET = 7;
  internal const int WELVIRIO_ADD_TO_DRAWLIST = 16, WELVIRIO_DELETE_FROM_DRAW_LIST = 17;
  internal const int CHANGE = 19, CHANGE_MSG = 19, WELVIRIO_CHANGE = 19, WELVIRIO_COMPLETE_SIGOUT = 20;
  internal const int WELVIRIO_SADDSELECTED = 22, WELVIRIO_SXQUERY_CACHE = 23;
  internal const int WELVIRIO_TRAV_PTS = 24, WELVIRIO_TRAV_CP = 25, WELVIRIO_TRAV_ALL_PTS = 26;
  // Messages the containers pass on to their parts (29 to 35 and 41).
  internal const int SPEC_SETUP = 29, CONNECT = 30, ADD_ATTACH_POINT = 31, REMOVE_ATTACH_POINT = 32, FIND_RESOURCE = 33,
    SET_ATTACH_POINT = 34, SET_CONTAINER_ATTACH_POINT = 35, CONSTRUCT = 41, INIT_EVENTS = 42;
  internal const int TRAVERSE_SAVED_MSG = 29, SAVE_WIDGET_RESOURCES_MSG = 30, SET_W_PARENT_MSG = 31, CHANGE_SELF_MSG = 32,
    CHANGE_PARENT_MSG = 33, OBJ_UPDATE_MSG = 34, UPDATE_WIDGETS_MSG = 35, SET_SUBWINDOWS_MSG = 41;
  internal const int WELVIRIO_SAVE_REDO_DATA = 29, WELVIRIO_SAVE_ORIG = 30, WELVIRIO_DELETE_SAVED_DATA = 31,
    WELVIRIO_DELETE_SAVED_ORIG = 32, WELVIRIO_SIGOUT_DEEP = 33, WELVIRIO_FIND_TAG = 34, WELVIRIO_SIGOUT = 35,
    WELVIRIO_BIND_TO_VIEWPORT = 41;
  internal const int WRITE_MSG = 36, WRITE_OBJECT = 36, WELVIRIO_WRITE_OBJ = 36;
  internal const int READ_MSG = 37, READ_OBJECT = 37, WELVIRIO_READ_OBJ = 37;
  internal const int DRAW_MSG = 38, MSG_FF_RENDER = 38, WELVIRIO_CLIP_LIST = 38;
  internal const int STATIC_DRAW_MSG = 39, WELVIRIO_CLCLIP_LIST = 39, UPDATE_VIEWPORTS_MSG = 40;
}
internal class WelvirioConstants : WelvirioMessageType
{
  internal const int WELVIRIO_SETUP_CONTROL_POINTS = 6, WELVIRIO_DRAW_APPEND = 16, WELVIRIO_DRAW_REMOVE = 17,
    WELVIRIO_CHANGE_MESSAGE = 19, WELVIRIO_GEN_CONTROL_POINTS = 24, WELVIRIO_READ_WRITE = 36, WELVIRIO_WRITE = 36, WELVIRIO_READ = 37;
  internal const int WELVIRIO_GROUP_UPDATE = 3, WELVIRIO_RELATIVE_XF = 1;
}

/// <summary>Error levels, as in WelvirioErrorType.</summary>
internal class WelvirioErrorLevel
{
  internal const int WELVIRIO_PROGRAMMER = 0, LEV_SEVERE = 0, SEVERITY_FATAL = 0, FATAL = 0, Code_GS_SYSTEM_ERROR = 0;
  internal const int WELVIRIO_USER = 2, SEVERITY_ERROR = 2, NONFATAL = 2, INVALID_GL_SET = 2, INVALID_VALUE = 2;
  internal const int WARN = 4, DEVELOPER_WARNING = 4, LEV_WARNING = 4;
}
internal class ErrorLevels : WelvirioErrorLevel { }
internal class WelvirioErrorSeverityConstant : WelvirioErrorLevel { }
internal class WelvirioError : WelvirioErrorLevel { internal static class Code { internal const int GS_SYSTEM_ERROR = Code_GS_SYSTEM_ERROR; } }

/// <summary>Cache slots of WelvirioUtil.GetCacheObject / FreeCacheObject.</summary>
internal class WelvirioCacheObjectType
{
  internal const int POINT2I = 0, CUBE = 2, POINT = 3, POINT3D = 3, DOUBLE = 4, INTEGER = 5, MATRIX = 12, MESSAGE = 14,
    WELVIRIO_MSG_CACHE = 14;
}
internal class WelvirioCTypeE : WelvirioCacheObjectType { }
internal class WelvirioCachedType : WelvirioCacheObjectType { }

/// <summary>Object types (as WelvirioObjectType), object classes and resource kinds.</summary>
internal class WelvirioObj
{
  internal const int DATA_VALUE = 2, DATA_POINT = 3, INTEGER = WelvirioCacheObjectType.INTEGER, LIST = 10, VIEWPORT = 13,
    WELVIRIO_PARALLELOGRAM = 0x13, DYN_ARRAY_OBJECT = 46;
  internal const int STRING_VALUE = 1, DOUBLE_VALUE = 2, OBJECT_VALUE = 4, NO_SELECTION = -1;
  internal const int NONE = 0, DRAWABLE = 3;
}
internal class WelvirioSObj : WelvirioObj { }
internal class WelvirioLowObject : WelvirioObj { }
internal class WelvirioObjectFlag : WelvirioObj { }
internal class WelvirioG : WelvirioErrorLevel
{
  internal const int STRING_VALUE = WelvirioObj.STRING_VALUE, DOUBLE_VALUE = WelvirioObj.DOUBLE_VALUE,
    OBJECT_VALUE = WelvirioObj.OBJECT_VALUE, NO_SELECTION = WelvirioObj.NO_SELECTION;
}

/// <summary>Handler call types, as in WelvirioCallEvent: 1 init, 2 and 3 editor init and term, 4
/// destroy, 5 input event, 6 message, 8 named message.</summary>
internal class WelvirioEventsE
{
  internal const int CALLBACK_INIT = 1, CALLBACK_RESET = 2, CALLBACK_DESTROY = 4, CALLBACK_EVENT = 5, CALLBACK_ACTION = 6,
    CALLBACK_ACTIVATE = 8;
  internal const int ADD_HANDLER = 1, INITIALIZE = 2, RESET_ANIMATION = 3, RESET_HANDLER = 4, MESSAGE = 6, UPDATE_MESSAGE = 8;
  internal const int INIT = 1, GET_CHANGE = 2, DELETE = 4, USER_EVENT = 5, CHANGE = 6, SERVER_MESSAGE = 8;
}
internal class WelvirioCE : WelvirioEventsE { }
internal class WelvirioCB : WelvirioEventsE { }

/// <summary>Screen output streams: 0 the window, 1 a bitmap, 2 PostScript.</summary>
// The screen's stream while drawing: 0 its own window, 1 a Graphics given to a static draw, 2 PostScript.
internal enum WelvirioStreamType { NULL = 0, X_STREAM = 1, REGULAR_STREAM = 0, VECTOR_STREAM = 1, PS_STREAM = 2 }

/// <summary>Run modes of WelvirioGlobal.run_mode: 0 run time, 1 editing.</summary>
internal class WelvirioRunMode { internal const int WELVIRIO_RUNTIME = 0; }

/// <summary>Matrix kinds (the rows of WelvirioMatrix.mt_mult_array) and matrix operations.</summary>
internal class MatrixTypes { internal const int UNIT = 1, TRANSLATE = 2, SHEAR_SCA = 3, ROT_SCA = 4, NON_AFFINE = 5; }
internal class ObTypes
{
  // object_type of a matrix; the object_type of a data point (3) and of a data value (2); the axes.
  internal const int TMATRIX = 4, DDATA_POINT = 3, TGDATA_POINT = 2, GX_AXIS = 0, GY_AXIS = 1, GZ_AXIS = 2;
  // CreateMatrix subtypes share the code of the transformation type that asks for them (WelvirioXform passes
  // its xf_type: 1 identity, 2 translate, 18 concatenate, 38 GIS, ...); clone is internal to the matrix.
  internal const int TMATRIX_CLONE = 0, TMATRIX_INIT = 1, TMATRIX_TRANSLATE = 2, TMATRIX_SCALE = 3, TMATRIX_ROTATE = 4,
    TMATRIX_TRANSLATE_XF = 7, TMATRIX_SCALE_XF = 8, TMATRIX_SHEAR_XF = 9, TMATRIX_RESIZE_XF2 = 10,
    TMATRIX_WIDTH_AND_HEIGHT_RESIZE_XF = 11, TMATRIX_HEIGHT_DEPTH_RESIZE_XF = 12, TMATRIX_DEPTH_WIDTH_RESIZE_XF = 13,
    TMATRIX_RATIO_RESIZE_XF = 14, TMATRIX_X_AXIS_ROTATE = 15, TMATRIX_Y_AXIS_ROTATE = 16, TMATRIX_Z_AXIS_ROTATE = 17,
    TMATRIX_MULT = 18, TMATRIX_INITIAL_POINT_XF_PATH = 27, TMATRIX_SCALE_AROUND_POINT_PATH = 28,
    TMATRIX_X_AXIS_SHEAR_XF = 30, TMATRIX_Y_AXIS_SHEAR_XF = 31, TMATRIX_Z_AXIS_SHEAR_XF = 32,
    TMATRIX_RATIO_PRESERVING_XF_PATH = 34, TMATRIX_INIT_SCREEN = 38, TMATRIX_INITIAL_DOCK_XF_PATH = 44,
    TMATRIX_RESIZE_XF_PATH = 45, TMATRIX_WIDTH_RESIZE_XF = 46, TMATRIX_HEIGHT_RESIZE_XF = 47, TMATRIX_DEPTH_RESIZE_XF = 48;
}

/// <summary>Spec attribute ids of the box and marker attributes.</summary>
internal class WelvirioAttributeDefinitions
{
  internal const int FILL_COLOR_XP = 350, EDGE_COLOR_XP = 351, COLOR_XP = 352, LINE_WIDTH_XP = 353, BOX_WIDTH_XP = 354,
    LINE_TYPE_XP = 355, BOX_TYPE_XP = 356, FILL_TYPE_XP = 357, SHADOW_TYPE_XP = 358, BOX_OFFSET_XP = 359;
}
internal class WelvirioB
{
  internal const int GS_MARKER_DRAW_TYPE = 360, GS_MARKER_SIZE = 361, GS_MARKER_POINT = 362, GS_MARKER_EDGE_COLOR = 363,
    GS_MARKER_FILL_COLOR = 364, GS_SEL_OBJ = 365;
  // Marker draw type bits (WelvirioMarkerType): the filled shapes, and the arrow bits above them.
  internal const int Marker_Plus = (int)WelvirioMarkerType.CROSS,
    Marker_Flag_FILL = (int)(WelvirioMarkerType.FILLED_BOX | WelvirioMarkerType.FILLED_CIRCLE | WelvirioMarkerType.FILLED_DIAMOND),
    Marker_Flag_ARROW_SYMBOL = 0x100, Marker_Flag_ARROW_COLOR = 0x200;
}

/// <summary>Chart area draw order and grid bits.</summary>
internal class WelvirioDraw { internal const int XORDER_BKG_ON_TOP = 1, XORDER_GRID_ON_TOP = 2, XGRID_XAXIS = 1, XGRID_YAXIS = 2; }
/// <summary>History scroll types.</summary>
internal enum WelvirioScrollType { CONTINUOUS = 0, PLOT = 1, DISCRETE_DISTRIBUTION = 2, AVERAGED_DISTRIBUTION = 3 }
/// <summary>Mouse buttons as GetButton reports them, and the motion call.</summary>
internal class Interaction
{
  internal const int MB_LEFT = WelvirioObject.MB_LEFT, MB_MIDDLE = WelvirioObject.MB_MIDDLE, MB_RIGHT = WelvirioObject.MB_RIGHT,
    MB_MOUSE_BACK = 4, MB_MOUSE_FRWD = 5, MOTION = WelvirioEvent.MOTION;
}
/// <summary>Text anchoring and kinds.</summary>
internal class WelvirioHAnchor { internal const int LEFT = 0, CENTER = 1, RIGHT = 2; }
internal class WelvirioVAnchor { internal const int TOP = 0, MIDDLE = 1, BOTTOM = 2; }
internal class WelvirioTextSubType { internal const int SINGLE_LINE_TEXT = 1, B10_TEXT = 2, REPEAT_TEXT1 = 3, EDITABLE_TEXT = 4; }
internal class WelvirioLineType { internal const int SOLID = 0; }
internal class WelvirioLightTypeEnum { internal const int GL_NO_LIGHT = 0; }
internal class WelvirioFile { internal const int WELVIRIO_OBJ_VERSION_4 = 4; }
internal class WelvirioUpdateCode { internal const int DI_SETUP_SELF = 5; }
internal class WelvirioAngleType { internal const int ANGLES_2D = 0; }
/// <summary>Input formats of the text handler.</summary>
internal class WelvirioDefs
{
  internal const int IFMT_STRING = 0, IFMT_INTEGER = 1, IFMT_DOUBLE = 2;
  internal const string IFMT_STRING_STRING = "string", IFMT_INTEGER_STRING = "integer", IFMT_DOUBLE_STRING = "double";
}

// Sets the handler, matrix and series files name (values as worked out for those files).
internal class LoadSaveMsgTypes : WelvirioMessageType { internal const int LS_StreamEncodeObj = 36; }
/// <summary>How a matrix was made.</summary>
internal class ObFormats { internal const byte LOADED = 0, DERIVED = 1; }
/// <summary>Return codes of the objects' message functions.</summary>
internal class GlobalEnums { internal const int FAILURE = 0, SUCCESS = 1; }
internal class WelvirioRun : WelvirioRunMode { internal const int MODERUN = 0, MODESDK = 1; }
internal class WelvirioConst : WelvirioRunMode { internal const int ST_EDIT_MODE = WelvirioRun.MODESDK; }
/// <summary>Clone levels a series compares its clone message with; distinct from the clone types.</summary>
internal class WelvirioCloneLevel { internal const int CL_SAVED_STATE = 6, CL_INPORT_STATE = 7; }
/// <summary>Focus event ids of the text handler.</summary>
internal class WelvirioEventID { internal const int FocusEntered = WelvirioEvent.FOCUS_IN, FocusLost = WelvirioEvent.FOCUS_OUT; }
/// <summary>Event ids the spinner handler reacts to: a button press (abort) and a slider binding.</summary>
internal class WelvirioCallbackNames
{
  internal const int ABORT_ID = WelvirioEvent.BUTTON_PRESS, VALUE_CHANGED_ID = WelvirioEvent.WELVIRIO_BINDING_EVENT;
}
}

namespace MiveMex
{
/// <summary>Message levels of the coordinate checks (informational reports).</summary>
internal static class WelvirioExceptionType
{
  internal const int PV_INFO = (int)WelvirioErrorType.INFO;
}
}
