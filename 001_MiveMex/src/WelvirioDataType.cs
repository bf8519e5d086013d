/*
 * Data types; OBJECT and O share 4, and UNDEFINED is zero.
 */
namespace MiveMex
{
    public enum WelvirioDataType
    {
        S = 1,
        D = 2,
        G = 3,
        O = 4,
        UNDEFINED = 0,
        OBJECT = 4
    }
}
