/*
 * Two history modes: wrapped is zero, scrolled is one.
 */
namespace MiveMex
{
    public enum WelvirioHistoryScrollType
    {
        WRAPPED = 0,
        SCROLLED = 1
    }
}
