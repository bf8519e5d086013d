// Stands in for the host's document events: the add-in registers a flag mask (Events.AddDocumentEvent) and
// the host raises Fire for a matching event (a map opened, saved or closed, a topic added or changed).
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostEvents : Events
    {
        public List<HostEvent> Items { get; } = new List<HostEvent>();

        public Event AddDocumentEvent(int eventFlags, bool notifyBefore, bool notifyAfter, object pFilter)
        {
            var item = new HostEvent(this, eventFlags);
            Items.Add(item);
            return item;
        }

        /// <summary>Raises Fire on every enabled event whose mask holds the flag (after the change).</summary>
        public void Raise(MmEventFlag flag, object source)
        {
            foreach (HostEvent item in Items.ToArray())
            {
                if (item.Enabled && (item.Flags & (int)flag) != 0) item.RaiseFire((int)flag, source);
            }
        }
    }

    public class HostEvent : Event
    {
        private readonly HostEvents _owner;
        public HostEvent(HostEvents owner, int flags) { _owner = owner; Flags = flags; }
        public int Flags { get; }
        public bool Enabled { get; set; } = true;
        public event IEventEvents_FireEventHandler Fire;
        public void Delete() => _owner.Items.Remove(this);

        public void RaiseFire(int flag, object source)
        {
            object extra = null;
            Fire?.Invoke(flag, MmEventTime.mmEventTimeAfter, source, ref extra);
        }
    }

    /// <summary>A transaction: Start raises Execute with the document (the host's undo step).</summary>
    public class HostTransaction : Transaction
    {
        private readonly HostDocument _document;
        public HostTransaction(HostDocument document) { _document = document; }
        public event ITransactionEvents_ExecuteEventHandler Execute;
        public bool IsUndoable { get; set; } = true;
        public bool IsExecuting { get; private set; }
        public void Start()
        {
            IsExecuting = true;
            try { Execute?.Invoke(_document); }
            finally { IsExecuting = false; }
        }
        public void Commit() { }
    }
}
