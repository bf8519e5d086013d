using System;

namespace Elnerex.UI
{
    /// <summary>
    /// Runs an action on construction and its counterpart on Dispose, so a "using" block restores
    /// a state even when the block throws.
    /// </summary>
    public sealed class RAIIGuard : IDisposable
    {
        private Action m_afterAct;

        public RAIIGuard(Action beforeAct, Action afterAct)
        {
            m_afterAct = afterAct;
            beforeAct?.Invoke();
        }

        public void Dispose()
        {
            Action afterAct = m_afterAct;
            m_afterAct = null;
            afterAct?.Invoke();
        }
    }
}
