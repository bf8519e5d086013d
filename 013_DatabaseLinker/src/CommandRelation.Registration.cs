using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of CommandRelation: the command of one relation in a business type's relations menu.
    internal partial class CommandRelation
    {
        private void Initialize()
        {
            _command = _application.Commands.Add(DatabaseLinker.AddInName, _uri);
            _command.Caption = _caption;
            _command.ToolTip = _caption;
            _command.ImagePath = _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathCommandRelation;
            _command.UpdateState += _command_UpdateState;
            _command.Click += _command_Click;
        }

        /// <summary>
        /// Adds the relation topic under the selected topic in one undo step.
        /// </summary>
        private void _command_Click()
        {
            Transaction transaction = _application.ActiveDocument.NewTransaction(Properties.Resources.TransactionCreateRelation);
            transaction.Execute += transaction_Execute;
            transaction.Start();
        }
    }
}
