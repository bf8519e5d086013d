/*
 * Widget kinds numbered 0 to 29 with one gap, since no member uses 0x11; TEXT_EDIT_WIDGET, 0x1a,
 * sits between the list kinds, and PASSWORD_WIDGET shares 0x13 with TEXT_WIDGET. MAX_WIDGET_TYPE,
 * 30, lies just past the largest, DIALOG_AREA_WIDGET at 0x1d.
 */
namespace MiveMex
{
    public enum WelvirioWidgetType
    {
        DRAWING_AREA_WIDGET = 0,
        PUSH_BUTTON_WIDGET = 1,
        DRAWN_BUTTON_WIDGET = 2,
        TOGGLE_BUTTON_WIDGET = 3,
        MAIN_WINDOW_WIDGET = 4,
        BULLETIN_WIDGET = 5,
        FORM_WIDGET = 6,
        ROW_COLUMN_WIDGET = 7,
        LEFT_ARROW_WIDGET = 8,
        RIGHT_ARROW_WIDGET = 9,
        UP_ARROW_WIDGET = 10,
        DOWN_ARROW_WIDGET = 11,
        HORIZONTAL_SCALE_WIDGET = 12,
        VERTICAL_SCALE_WIDGET = 13,
        HORIZONTAL_SCROLL_WIDGET = 14,
        VERTICAL_SCROLL_WIDGET = 15,
        MENU_BAR_WIDGET = 0x10,
        MS_FRAME_WIDGET = 0x12,
        TEXT_WIDGET = 0x13,
        TEXT_EDIT_WIDGET = 0x1a,
        LABEL_WIDGET = 20,
        OPTION_MENU_WIDGET = 0x15,
        PULL_DOWN_MENU_WIDGET = 0x16,
        VERTICAL_SEPARATOR_WIDGET = 0x17,
        HORIZONTAL_SEPARATOR_WIDGET = 0x18,
        LIST_WIDGET = 0x19,
        MULTI_LIST_WIDGET = 0x1b,
        EXT_LIST_WIDGET = 0x1c,
        DIALOG_AREA_WIDGET = 0x1d,
        MAX_WIDGET_TYPE = 30,
        PASSWORD_WIDGET = 0x13
    }
}
