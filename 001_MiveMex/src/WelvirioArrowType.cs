/*
 * Arrow codes combine a type nibble (0x10 line, 0x20 fill) with a position nibble; MIDDLE_ARROW's
 * 20 equals 0x14.
 */
namespace MiveMex
{
    public enum WelvirioArrowType
    {
        NO_ARROW = 0,
        START_ARROW = 0x11,
        END_ARROW = 0x12,
        START_END_ARROW = 0x13,
        MIDDLE_ARROW = 20,
        MIDDLE_INVERSED_ARROW = 0x15,
        START_FILL_ARROW = 0x21,
        END_FILL_ARROW = 0x22,
        START_END_FILL_ARROW = 0x23,
        MIDDLE_FILL_ARROW = 0x24,
        MIDDLE_INVERSED_FILL_ARROW = 0x25
    }
}
