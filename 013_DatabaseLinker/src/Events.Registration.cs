using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of Events: subscribing to the host's document events and letting them go again.
    internal partial class Events
    {
        private void Initialize()
        {
            _open = _events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentOpen, false, true, null);
            _open.Fire += _open_Fire;
            // Maps that reach the host other than through Open (new, cloud, brought to the front) are
            // tagged when they become active.
            _open_mjc = _events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentActivate, false, true, null);
            _open_mjc.Fire += _open_mjc_Fire;
            _close = _events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentClose, true, false, null);
            _close.Fire += _close_Fire;
            _save = _events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentSave, false, true, null);
            _save.Fire += _save_Fire;
            _objectAdded = _events.AddDocumentEvent((int)MmEventFlag.mmEventFlagObjectAdded, false, true, null);
            _objectAdded.Fire += _objectAdded_Fire;
            _objectModified = _events.AddDocumentEvent((int)MmEventFlag.mmEventFlagObjectModified, false, true, null);
            _objectModified.Fire += _objectModified_Fire;
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    foreach (Event item in new[] { _open, _open_mjc, _close, _save, _objectAdded, _objectModified })
                    {
                        if (item != null)
                        {
                            item.Delete();
                            Elnerex.Utility.Release(item);
                        }
                    }
                    Elnerex.Utility.Release(_events);
                    _events = null;
                }
            }
            disposed = true;
        }
    }
}
