namespace MiveMex
{
    /// <summary>
    /// Why a hierarchy callback was called: before or after the referenced object's setup. The
    /// undefined reason, 0, is what data that was never set holds.
    /// </summary>
    public enum WelvirioHierarchyCallbackType
    {
        WELVIRIO_UNDEFINED_CALLBACK_REASON = 0,
        BEFORE_SETUP_CB = 1,
        AFTER_SETUP_CB = 2
    }
}
