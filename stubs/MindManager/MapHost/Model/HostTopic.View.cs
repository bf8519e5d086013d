// Stands in for the host's Topic: how the map shows it (collapsed, bold title, text labels, selection) and
// its dependencies (the stand-in holds none).
using System.Collections.Generic;
using System.Linq;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostTopic
    {
        public bool Collapsed { get; set; }

        /// <summary>Shows the branch down to the level: 0 collapses the topic, 1 shows its subtopics collapsed, and so on.</summary>
        public void SetLevelOfDetail(int Level)
        {
            Collapsed = Level <= 0;
            foreach (HostTopic child in Children) child.SetLevelOfDetail(Level - 1);
        }
        public HostTextFont HostFont { get; } = new HostTextFont();
        public TextFont Font => HostFont;
        public HostTextLabels HostTextLabels { get; } = new HostTextLabels();
        public TextLabels TextLabels => HostTextLabels;
        public bool IsSelected => HostDocument.HostSelection.Items.Contains(this);
        public Topics OutgoingDependencies => new HostTopics(new List<HostTopic>());

        /// <summary>The title as rich text (bold when the font is).</summary>
        public string TextRTF => @"{\rtf1\ansi" + (HostFont.Bold ? @"\b\f0 " : @"\f0 ") + Text + "}";
    }

    public class HostTextFont : TextFont
    {
        public bool Bold { get; set; }
    }

    /// <summary>A topic's text labels, each with the marker group it came from (empty for none).</summary>
    public class HostTextLabels : TextLabels
    {
        public List<string> Labels { get; } = new List<string>();
        public System.Collections.IEnumerator GetEnumerator() => Labels.ToList().GetEnumerator();
        public bool ContainsTextLabel(string pLabel) => Labels.Contains(pLabel);
        public bool ContainsTextLabelFromGroup(string pLabel, string pGroupId) => Labels.Contains(pLabel);
        public void AddTextLabel(string pLabel, bool pToggle)
        {
            if (!Labels.Contains(pLabel)) Labels.Add(pLabel);
            else if (pToggle) Labels.Remove(pLabel);
        }
        public void RemoveTextLabel(string pLabel) => Labels.Remove(pLabel);
    }
}
