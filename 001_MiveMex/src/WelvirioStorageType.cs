/*
 * Storage sources: included, file or palette, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioStorageType
    {
        USE_INCLUDED = 0,
        USE_FILE = 1,
        USE_PALETTE = 2
    }
}
