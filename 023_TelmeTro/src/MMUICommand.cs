// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;
using TelmeTro.MMHelpers;

namespace TelmeTro
{
    /// <summary>
    /// One ribbon command of the add-in: the host command (caption, tooltip, dynamic menu), its button in
    /// a control collection, the click callback and the enabled state from the command's scope.
    /// </summary>
    internal class MMUICommand
    {
        /// <summary>Which selection enables the command.</summary>
        public enum CommandScope { None, Universal, AllSPCTopics, AllNonBusinessTopics }
        public delegate void commandCallback();

        private readonly commandCallback _commandMethod;
        private readonly CommandScope _scope;
        private Command _mmCommand;

        public MMUICommand(string internalName, string cmdName, string cmdToolTipShort, string cmdToolTipLong, string accelerator,
            CommandScope location, commandCallback commandMethod, Controls ctrlCollection, MmDynamicMenu dynamicMenu)
        {
            CommandName = cmdName;
            _scope = location;
            _commandMethod = commandMethod;
            _mmCommand = MMAppContext.Instance.MMApp.Commands.Add(TelmeTroAddIn.AddInProgId, internalName);
            _mmCommand.Caption = cmdName;
            _mmCommand.ToolTip = string.IsNullOrEmpty(cmdToolTipLong) ? cmdToolTipShort : cmdToolTipLong;
            if (dynamicMenu != MmDynamicMenu.mmDynamicMenuNone)
            {
                _mmCommand.SetDynamicMenu(dynamicMenu);
            }
            _mmCommand.Click += onClick;
            _mmCommand.UpdateState += onUpdateState;
            ctrlCollection.AddButton(_mmCommand);
        }

        public string CommandName { get; }
        public Command MmCommand { get { return _mmCommand; } }
        /// <summary>When set, every selected topic (not only the first) must fit the scope.</summary>
        public bool UseAllSelectedToDetermineState { get; set; }

        public void CleanUp()
        {
            if (_mmCommand != null)
            {
                _mmCommand.Click -= onClick;
                _mmCommand.UpdateState -= onUpdateState;
                _mmCommand.Delete();
                ComUtilities.Release(_mmCommand);
                _mmCommand = null;
            }
        }

        private void onClick()
        {
            try
            {
                _commandMethod();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, CommandName, true);
            }
        }

        private void onUpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = MMAppContext.Instance.AddInEnabled && MMAppContext.Instance.MMApp.ActiveDocument != null && scopeApplies();
        }

        private bool scopeApplies()
        {
            if (_scope == CommandScope.None || _scope == CommandScope.Universal)
            {
                return true;
            }
            List<Topic> selected = MMUtils.GetSelectedTopics();
            try
            {
                if (selected.Count == 0)
                {
                    return false;
                }
                foreach (Topic topic in UseAllSelectedToDetermineState ? selected : selected.GetRange(0, 1))
                {
                    bool isSP = topic.IsSPAIMapPart() || topic.IsSynchronizedTopic();
                    if (_scope == CommandScope.AllSPCTopics ? !isSP : isSP)
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                selected.ForEach(t => ComUtilities.Release(t));
            }
        }
    }
}
