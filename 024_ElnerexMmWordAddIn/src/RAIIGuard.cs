using System;

namespace Elnerex.MmWordAddIn
{
    /// <summary>
    /// The RAII guard that hands a value from its start action to its end action: the start runs on construction,
    /// the end with the start's result on Dispose (the plain guard is Elnerex.UI.RAIIGuard).
    /// </summary>
    internal sealed class RAIIGuard<T> : IDisposable
    {
        private readonly T m_value;
        private Action<T> m_afterAct;

        internal RAIIGuard(Func<T> beforeAct, Action<T> afterAct)
        {
            m_afterAct = afterAct;
            m_value = beforeAct != null ? beforeAct() : default(T);
        }

        public void Dispose()
        {
            Action<T> afterAct = m_afterAct;
            m_afterAct = null;
            afterAct?.Invoke(m_value);
        }
    }
}
