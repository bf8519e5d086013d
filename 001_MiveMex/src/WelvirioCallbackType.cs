/*
 * Callback kinds numbered 0 to 9, with zero reserved for an undefined callback type.
 */
namespace MiveMex
{
    public enum WelvirioCallbackType
    {
        UNDEFINED_CALLBACK_TYPE = 0,
        INPUT_CB = 1,
        SELECT_CB = 2,
        TRACE_CB = 3,
        READY_CB = 4,
        H_CB = 5,
        V_CB = 6,
        CUSTOM_DRAW_CB = 7,
        TRACE2_CB = 8,
        HIERARCHY_CB = 9
    }
}
