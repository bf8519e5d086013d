/*
 * Event kinds numbered 0 to 15 for paint, component, mouse, key and focus events; MAX_EVENT_TYPE,
 * 0x3e8 or 1000, lies well above them.
 */
namespace MiveMex
{
    public enum WelvirioEventType
    {
        PAINT = 0,
        UPDATE = 1,
        COMPONENT_SHOWN = 2,
        COMPONENT_HIDDEN = 3,
        COMPONENT_MOVED = 4,
        COMPONENT_RESIZED = 5,
        MOUSE_ENTERED = 6,
        MOUSE_EXITED = 7,
        MOUSE_MOVED = 8,
        MOUSE_PRESSED = 9,
        MOUSE_RELEASED = 10,
        KEY_DOWN = 11,
        KEY_PRESSED = 12,
        KEY_UP = 13,
        FOCUS_LOST = 14,
        FOCUS_GAINED = 15,
        MAX_EVENT_TYPE = 0x3e8
    }
}
