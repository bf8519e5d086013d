namespace MiveMex
{
/// <summary>
/// Codes that callers read as WelvirioGlobal members: error levels (as in WelvirioErrorType), the
/// viewport object type, screen shell and scrollbar codes (the bits of WelvirioPanType), message ids
/// (as the numeric dispatchers use them), viewport update codes, print targets and handler call types
/// (as in WelvirioCallEvent).
/// </summary>
internal partial class WelvirioGlobal
{
internal const int WELVIRIO_INTERNAL_ERROR = 0, WELVIRIO_ERROR = 2, ERROR = 2, WELVIRIO_WARNING = 4;
// PARENT: a screen that lives in its parent's window (WelvirioShellType.NO_TOP_SHELL, as XScreen's TOP_NO_SHELL).
internal const int c_viewport_type = 13, PARENT = 0, WELVIRIO_POINT = 3;
internal const int NEITHER_SCROLLBAR = 0, WELVIRIO_X_SCROLLBAR = 1, WELVIRIO_Y_SCROLLBAR = 2, WELVIRIO_BOTH_SCROLLBARS = 3,
  WELVIRIO_AUTO_X_SCROLLBAR = 4, WELVIRIO_AUTO_Y_SCROLLBAR = 8, WELVIRIO_AUTO_SCROLLBARS = 12;
internal const int WELVIRIO_H_SCROLLBAR = 14, WELVIRIO_V_SCROLLBAR = 15, WELVIRIO_PIXMAP = 0;
internal const int WELVIRIO_HI_SETUP_MSG = 5, WELVIRIO_DI_SETUP_MSG = 6, WELVIRIO_RESET_MSG = 7, WELVIRIO_ADD_TO_DRAW_LIST_MSG = 16,
  WELVIRIO_DELETE_FROM_DRAW_LIST_MSG = 17, WELVIRIO_CHANGE_MSG = 19, WELVIRIO_IS_SELECTED_MSG = 22, WELVIRIO_DRAWING_SELECTED_MSG = 23,
  WELVIRIO_GET_DUI_PATH_MSG = 24, WELVIRIO_PROCESS_PICK_MSG = 25, WELVIRIO_SET_SELECT_STATE_MSG = 26, WELVIRIO_GET_SPEC_ATTR_MSG = 29,
  WELVIRIO_READ_MSG = 30, WELVIRIO_WRITE_MSG = 31, WELVIRIO_INTEGRITY_CHECK_MSG = 32, WELVIRIO_CHANGE_CLONE_REFS_MSG = 33,
  WELVIRIO_GET_SPEC_MSG = 34, WELVIRIO_SET_SPEC_MSG = 35, WELVIRIO_REWRITE_OBJ_MSG = 36, WELVIRIO_DRAW_MSG = 38,
  WELVIRIO_STATIC_DRAW_MSG = 39, WELVIRIO_UPDATE_VPS_MSG = 40, WELVIRIO_RESET_ABS_MSG = 41;
internal const int WELVIRIO_UPDATE_VPS_ALL = 0, WELVIRIO_UPDATE_VPS_CHANGE = 1, WELVIRIO_UPDATE_VPS_IMMEDIATE_DRAW = 4,
  WELVIRIO_UPDATE_VPS_NESTED_INIT = 1, WELVIRIO_UPDATE_VPS_NESTED_DRAW = 5;
// Static-draw media (repeat_mask1): 1 into a Graphics (image, printer), 2 a PostScript file; 0 is the screen.
internal const int WINDOWS = 0, POSTSCRIPT = 2, WELVIRIO_PAPER = 1, WELVIRIO_EPS = 2;
internal const int RESET_HANDLER = 2, POST_DRAW = 3, RELEASE_HANDLER = 4, PRE_TRAVERSE = 5, RECEIVE_MESSAGE = 6, PROCESS_ACTION = 8,
  TRANSLATE_MESSAGE = 9;
}
}
