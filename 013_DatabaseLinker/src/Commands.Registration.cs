using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of Commands: the business-topic context commands (edit, information, disconnect, convert).
    internal partial class Commands
    {
        private void Initialize()
        {
            string system = _application.GetPath(MmDirectory.mmDirectorySystem);
            _edit = Add(DatabaseLinker.UriCommandEdit, Properties.Resources.CommandEditCaption, string.Empty);
            _edit.UpdateState += _edit_UpdateState;
            _edit.Click += _edit_Click;
            _info = Add(DatabaseLinker.UriCommandInfo, Properties.Resources.CommandInfo, string.Empty);
            _info.UpdateState += _info_UpdateState;
            _info.Click += _info_Click;
            _disconnect = Add(DatabaseLinker.UriCommandDisconnect, Properties.Resources.CommandDisconnect, string.Empty);
            _disconnect.UpdateState += _disconnect_UpdateState;
            _disconnect.Click += _disconnect_Click;
            _convert = Add(DatabaseLinker.UriCommandConvert, Properties.Resources.CommandConvert, string.Empty);
            _convert.UpdateState += _convert_UpdateState;
            _convert.Click += _convert_Click;
        }

        private Command Add(string uri, string caption, string imagePath)
        {
            Command command = _commands.Add(DatabaseLinker.AddInName, uri);
            command.Caption = caption;
            command.ToolTip = caption;
            command.ImagePath = imagePath;
            return command;
        }

        /// <summary>
        /// Converts the selected topic in one undo step.
        /// </summary>
        private void _convert_Click()
        {
            Transaction transaction = _application.ActiveDocument.NewTransaction(Properties.Resources.TransactionConvertTopic);
            transaction.Execute += _transaction_Execute;
            transaction.Start();
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    foreach (Command command in new[] { _edit, _info, _disconnect, _convert })
                    {
                        if (command != null)
                        {
                            command.Delete();
                            Elnerex.Utility.Release(command);
                        }
                    }
                    Elnerex.Utility.Release(_commands);
                    _commands = null;
                }
            }
            disposed = true;
        }
    }
}
