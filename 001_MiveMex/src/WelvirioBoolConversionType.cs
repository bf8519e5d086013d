/*
 * Four rules, numbered from zero, for turning a number into a boolean.
 */
namespace MiveMex
{
    public enum WelvirioBoolConversionType
    {
        EQUAL_ZERO_BOOL = 0,
        GREATER_THAN_ZERO_BOOL = 1,
        GREATER_THAN_HALF_BOOL = 2,
        ABS_GREATER_THAN_HALF_BOOL = 3
    }
}
