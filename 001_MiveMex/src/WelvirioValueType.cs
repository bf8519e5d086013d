/*
 * Value kinds; NUMERIC_VALUE and WELVIRIO_D_DOUBLE alias NUMERICAL_VALUE's zero.
 */
namespace MiveMex
{
    public enum WelvirioValueType
    {
        NUMERICAL_VALUE = 0,
        TIME_VALUE = 1,
        NUMERIC_VALUE = 0,
        WELVIRIO_D_DOUBLE = 0,
        WELVIRIO_D_COLOR = 2
    }
}
