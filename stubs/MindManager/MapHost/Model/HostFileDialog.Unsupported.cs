// Stands in for the host's FileDialog: the members no part calls yet. A part that starts calling one moves it
// into HostFileDialog.cs and gives it the host's behaviour.
using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostFileDialog
    {
        public string ItemUrl { get { throw new NotSupportedException(); } }
        public FileDialogSelectedItems SelectedItemUrls { get { throw new NotSupportedException(); } }
        public bool ItemExists { get { throw new NotSupportedException(); } }
        public void ClearFilters() { throw new NotSupportedException(); }
    }
}
