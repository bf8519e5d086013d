// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface Topics : IEnumerable
    {
        int Count { get; }
        bool IsValid { get; }
        Topic this[int index] { get; }
        /// <summary>Adds a topic with the text (a relationship's callout).</summary>
        Topic Add(string pText);
        /// <summary>Moves the topic (with its subtopics) under the topic whose subtopics these are.</summary>
        void Insert(Topic pTopic);
    }
}
