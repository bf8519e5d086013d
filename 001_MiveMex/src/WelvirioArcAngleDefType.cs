/*
 * Selects between two arc angle definitions, numbered zero and one.
 */
namespace MiveMex
{
    public enum WelvirioArcAngleDefType
    {
        START_AND_ANGLE = 0,
        START_AND_END = 1
    }
}
