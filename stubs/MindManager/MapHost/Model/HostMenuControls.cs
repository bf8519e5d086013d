// Stands in for the host's Controls of a menu (a business type's or control strip's context menu, a popup
// menu): buttons and popup menus held in order, 1-based as the host's collections are.
using System.Collections;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostMenuControls : Controls
    {
        public List<HostMenuControl> Items { get; } = new List<HostMenuControl>();
        public Control this[int index] => Items[index - 1];
        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        /// <summary>Places the control at the 1-based index (appended when the index is 0 or past the end).</summary>
        private Control Insert(HostMenuControl control, int index)
        {
            control.Owner = this;
            if (index >= 1 && index <= Items.Count) Items.Insert(index - 1, control);
            else Items.Add(control);
            return control;
        }

        public Control AddButton(Command pCommand, int index = 0) => Insert(new HostMenuControl { Command = pCommand, Caption = pCommand?.Caption ?? "" }, index);
        public Control AddLabel(string Text, int index = 0) => Insert(new HostMenuControl { Caption = Text }, index);
        public Control AddPopupMenu(string pName, int index = 0) => Insert(new HostMenuControl { Caption = pName }, index);
        public Control AddSeparator(int index = 0) => Insert(new HostMenuControl(), index);
        public Control AddTwoPartButton(Command pCommand, int index = 0) => AddButton(pCommand, index);
        public int FindByName(string Name) => Items.FindIndex(c => c.Caption == Name) + 1;
    }

    public class HostMenuControl : Control
    {
        public HostMenuControls Owner { get; set; }
        public Command Command { get; set; }
        public string Caption { get; set; } = "";
        public HostMenuControls HostControls { get; } = new HostMenuControls();
        public Controls Controls => HostControls;
        public void RemoveAllItems() => HostControls.Items.Clear();
        public void Delete() => Owner?.Items.Remove(this);
    }
}
