/*
 * Access positions numbered from one, so zero matches no named member.
 */
namespace MiveMex
{
    public enum WelvirioAccessType
    {
        BOTTOM = 1,
        TOP = 2,
        CURRENT = 3
    }
}
