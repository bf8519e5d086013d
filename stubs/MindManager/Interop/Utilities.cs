// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface Utilities
    {
        /// <summary>A theme colour as a Win32 colour value.</summary>
        int GetSystemColor(MmSystemColor color);
        /// <summary>The signature under which the host keeps a custom icon file.</summary>
        string GetCustomIconSignature(string pFileName);
        /// <summary>Whether the URL is a share link of the host's cloud (the host opens those itself).</summary>
        bool IsCloudShareLink(string pUrl);
    }
}
