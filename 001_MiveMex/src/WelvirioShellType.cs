/*
 * Top shell kinds: none, dialog or application, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioShellType
    {
        NO_TOP_SHELL = 0,
        DIALOG_SHELL = 1,
        APPLICATION_SHELL = 2
    }
}
