// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The text labels (tags) of a topic; enumerating gives each label's text.</summary>
    public interface TextLabels : IEnumerable
    {
        bool ContainsTextLabel(string pLabel);
        /// <summary>Whether the topic has the label from the marker group with the id.</summary>
        bool ContainsTextLabelFromGroup(string pLabel, string pGroupId);
        void AddTextLabel(string pLabel, bool pToggle);
        void RemoveTextLabel(string pLabel);
    }
}
