// Stands in for the host's ribbon: its tabs, the groups add-ins add to a tab (found again by their URI) and
// the controls of a group (buttons, two-part buttons with their drop-down); MapHost prints them.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostRibbon : Ribbon
    {
        public HostRibbonTabs HostTabs { get; } = new HostRibbonTabs();
        public RibbonTabs Tabs => HostTabs;
        public double ImageScaleFactor => 1.0;

        /// <summary>Prints each add-in group: its tab, name and controls, a drop-down's items in brackets.</summary>
        public void Print(TextWriter output)
        {
            foreach (HostRibbonTab tab in HostTabs.Items)
            {
                foreach (HostRibbonGroup group in tab.HostGroups.Items)
                {
                    output.WriteLine("ribbon group '{0}' on tab {1}: {2}", group.DisplayName, tab.Tab, Describe(group.HostControls));
                }
            }
        }

        private static string Describe(HostMenuControls controls)
        {
            var parts = new List<string>();
            foreach (HostMenuControl control in controls.Items)
            {
                string text = control.Command == null && control.Caption.Length == 0 ? "-" : "'" + control.Caption.Split('\n')[0] + "'";
                if (control.HostControls.Items.Count > 0) text += " [" + Describe(control.HostControls) + "]";
                parts.Add(text);
            }
            return string.Join(", ", parts);
        }
    }

    public class HostRibbonTabs : RibbonTabs
    {
        public List<HostRibbonTab> Items { get; } = new List<HostRibbonTab>();
        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        /// <summary>The host's built-in tabs always exist: the first request creates the tab.</summary>
        public ribbonTab FindRibbonTab(MmRibbonTab ribbonTab)
        {
            HostRibbonTab tab = Items.Find(t => t.Tab == ribbonTab);
            if (tab == null)
            {
                tab = new HostRibbonTab(ribbonTab);
                Items.Add(tab);
            }
            return tab;
        }

        public ribbonTab FindRibbonTabByUri(string Uri) => null;
    }

    public class HostRibbonTab : ribbonTab
    {
        public HostRibbonTab(MmRibbonTab tab) { Tab = tab; }
        public MmRibbonTab Tab { get; }
        public HostRibbonGroups HostGroups { get; } = new HostRibbonGroups();
        public RibbonGroups Groups => HostGroups;
    }

    public class HostRibbonGroups : RibbonGroups
    {
        public List<HostRibbonGroup> Items { get; } = new List<HostRibbonGroup>();
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public RibbonGroup FindRibbonGroupByUri(string Uri) => Items.Find(g => g.Uri == Uri);

        public RibbonGroup Add(int index, string pDisplayName, string pUri, string pImagePath)
        {
            var group = new HostRibbonGroup(this) { DisplayName = pDisplayName, Uri = pUri, ImagePath = pImagePath };
            if (index >= 0 && index < Items.Count) Items.Insert(index, group);
            else Items.Add(group);
            return group;
        }
    }

    public class HostRibbonGroup : RibbonGroup
    {
        private readonly HostRibbonGroups _owner;
        public HostRibbonGroup(HostRibbonGroups owner) { _owner = owner; }
        public string DisplayName { get; set; }
        public string Uri { get; set; }
        public string ImagePath { get; set; }
        public HostMenuControls HostControls { get; } = new HostMenuControls();
        public Controls GroupControls => HostControls;
        public int GroupIndex => _owner.Items.IndexOf(this);
        public void Delete() => _owner.Items.Remove(this);
    }
}
