/*
 * Label kinds: tick, selection and tooltip, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioLabelType
    {
        TICK_LABEL_TYPE = 0,
        SELECTION_LABEL_TYPE = 1,
        TOOLTIP_LABEL_TYPE = 2
    }
}
