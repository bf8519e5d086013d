using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of CommandConfiguration: the per-connection "configure" command of the ribbon menu.
    internal partial class CommandConfiguration
    {
        private void Initialize()
        {
            // One command per connection: its name carries the connection uri, its caption the connection name.
            _command = _application.Commands.Add(DatabaseLinker.AddInName, DatabaseLinker.UriCommandConfiguration + "." + _uri);
            _command.Caption = _caption;
            _command.ToolTip = Properties.Resources.TaskPaneConfigureConnection;
            _command.ImagePath = _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathControlStripRelation;
            _command.UpdateState += _command_UpdateState;
            _command.Click += _command_Click;
        }
    }
}
