// Stands in for the host's Command: what an add-in registers, with its Click / UpdateState events, which
// the host raises (MapHost --click).
using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostCommand : Command
    {
        private readonly HostCommands _owner;

        public HostCommand(HostCommands owner, string progId, string internalName)
        {
            _owner = owner;
            ProgId = progId;
            InternalName = internalName;
        }

        public string ProgId { get; }
        public string InternalName { get; }
        /// <summary>The host menu the command was placed in (SetDynamicMenu), mmDynamicMenuNone if none.</summary>
        public MmDynamicMenu DynamicMenu { get; private set; }

        public string Caption { get; set; } = "";
        public string ToolTip { get; set; } = "";
        public string ImagePath { get; set; } = "";
        public string LargeImagePath { get; set; } = "";
        public bool VisibleInDynamicMenu { get; set; } = true;
        public bool VisibleInRibbon { get; set; } = true;
        public string FeedbackName { get; set; } = "";
        public bool Mutable { get; set; }
        public string FeedbackLabel { get; set; } = "";
        public bool AutomaticCallbackContext { get; set; }
        public string RegisteredAddInName => ProgId;
        public string RegisteredName => InternalName;

        public event ICommandEvents_ClickEventHandler Click;
        public event ICommandEvents_UpdateStateEventHandler UpdateState;
        public event ICommandEvents_UpdateCommandEventHandler UpdateCommand;

        public void SetDynamicMenu(MmDynamicMenu newMenu, bool isMutable = false)
        {
            DynamicMenu = newMenu;
        }

        public void Delete()
        {
            _owner.Items.Remove(this);
        }

        /// <summary>Asks the add-in for the command's state, as the host does before showing it.</summary>
        public bool RaiseUpdateState(out bool isChecked)
        {
            bool enabled = true;
            isChecked = false;
            UpdateState?.Invoke(ref enabled, ref isChecked);
            return enabled;
        }

        /// <summary>Asks the add-in to refresh a mutable command (caption, menu visibility) before a menu shows it.</summary>
        public void RaiseUpdateCommand()
        {
            UpdateCommand?.Invoke();
        }

        public void RaiseClick()
        {
            Click?.Invoke();
        }
    }
}
