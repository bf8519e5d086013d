/*
 * Z-sort modes numbered from zero, inherit through special.
 */
namespace MiveMex
{
    public enum WelvirioZSortType
    {
        ZS_INHERIT = 0,
        ZS_YES = 1,
        ZS_NO = 2,
        ZS_BY_PARENT = 3,
        ZS_SPECIAL = 4
    }
}
