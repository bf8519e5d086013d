// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface BusinessTopic
    {
        string BusinessTypeUri { get; set; }
        string BusinessTypeVariationUri { get; set; }
        /// <summary>Raises the business type's Refresh for this topic.</summary>
        void Refresh();
        /// <summary>Makes the topic a plain topic again (drops the business type and its properties).</summary>
        void ConvertToRegular();
    }
}
