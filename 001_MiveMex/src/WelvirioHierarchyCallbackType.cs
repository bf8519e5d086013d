namespace MiveMex
{
    /// <summary>
    /// AFTER_SETUP_CB has the same value, 0, as the undefined reason, so the two cannot be told
    /// apart.
    /// </summary>
    public enum WelvirioHierarchyCallbackType
    {
        WELVIRIO_UNDEFINED_CALLBACK_REASON = 0,
        BEFORE_SETUP_CB = 1,
        AFTER_SETUP_CB = 0
    }
}
