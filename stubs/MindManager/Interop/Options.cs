// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The host's application options.</summary>
    public interface Options
    {
        /// <summary>Whether the host shows task effort (work) beside duration.</summary>
        bool ShowEffort { get; }
        /// <summary>The address of the host's cloud services (ends with '/').</summary>
        string ElnerexCloudUrl { get; }
        /// <summary>Whether the user allows the host and its add-ins to use the internet.</summary>
        bool InternetConnectionEnabled { get; }
    }
}
