// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A topic (coclass interface over ITopic).</summary>
    public interface Topic : ITopic
    {
        Relationships AllRelationships { get; }
        Notes Notes { get; }
        Relationships UnfilteredRelationships { get; }
        CustomAttributes this[string pNamespaceUri] { get; }
        bool ContainsAttributesNamespace(string pNamespaceUri);
        bool ContainsControlStripType(string pUri);
        void AddControlStripType(string pUri);
        void RemoveControlStripType(string pUri);
        void CenterInView();
        bool IsMainTopic { get; }
        bool IsSubTopic { get; }
        bool IsFloatingTopic { get; }
        bool IsCalloutTopic { get; }
        bool IsFlowchart { get; }
        /// <summary>Sets the topic's image from a picture file.</summary>
        Image CreateImage(string pPath);
        Color TextColor { get; }
        Color FillColor { get; }
        /// <summary>Every icon of the topic (markers and user icons).</summary>
        Icons AllIcons { get; }
        Icons UserIcons { get; }
        /// <summary>The files embedded in the topic.</summary>
        Attachments Attachments { get; }
        bool Collapsed { get; set; }
        TextFont Font { get; }
        TextLabels TextLabels { get; }
        Formulas Formulas { get; }
        ReviewComments ReviewComments { get; }
        /// <summary>The topic's image; null when it has none.</summary>
        Image Image { get; }
        /// <summary>The callout topics attached to the topic.</summary>
        Topics AllCalloutTopics { get; }
        bool IsSelected { get; }
        /// <summary>The topics this topic's dependencies point to.</summary>
        Topics OutgoingDependencies { get; }
    }
}
