using System;
using System.Threading.Tasks;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    /// <summary>The work an asynchronous transaction runs on the map (one undo step in the host).</summary>
    public delegate Task TransactionDoWorkAsyncEventHandler(IMapWriter map);

    public interface IAsyncTransaction : IDisposable
    {
        event TransactionDoWorkAsyncEventHandler DoWorkAsync;
        Task<bool> StartAsync();
        bool Commit();
    }

    /// <summary>
    /// Runs the add-in's work on the map inside one host transaction (undo step).
    /// </summary>
    internal sealed class AsyncTransaction : IAsyncTransaction
    {
        private MapReader m_map;
        private readonly string m_caption;

        internal AsyncTransaction(MapReader map, string caption)
        {
            m_map = map;
            m_caption = caption;
        }

        public event TransactionDoWorkAsyncEventHandler DoWorkAsync;

        public async Task<bool> StartAsync()
        {
            var handlers = DoWorkAsync;
            if (handlers == null || m_map == null)
                return false;
            Mm.Transaction transaction = m_map.Document.NewTransaction(m_caption);
            try
            {
                foreach (TransactionDoWorkAsyncEventHandler handler in handlers.GetInvocationList())
                    await handler(m_map);
                return true;
            }
            finally
            {
                ComUtilities.Release(transaction);
            }
        }

        /// <summary>Keeps what was done so far (the host's transaction keeps changes as they are made).</summary>
        public bool Commit() => m_map != null;

        public void Dispose()
        {
            m_map = null;
        }
    }
}
