// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The resource lists (people a task can be assigned to) that add-ins register, by key.</summary>
    public interface CustomResourcesManager
    {
        bool IsResourceListRegistered(string pKey);
        CustomResources RegisterResourceList(string pKey, string pDisplayName);
        void UnregisterResourceList(string pKey);
        CustomResources GetResourceList(string pKey);
    }

    /// <summary>One registered resource list.</summary>
    public interface CustomResources : IEnumerable
    {
        string DisplayName { get; set; }
        /// <summary>Status text the host shows beside the list.</summary>
        string LoadStatus { get; set; }
        bool HasResource(string pResourceId);
        CustomResource GetResource(string pResourceId);
        CustomResource AddResource(string pResourceId, string pDisplayName);
        void RemoveResource(string pResourceId);
    }

    public interface CustomResource
    {
        string ResourceId { get; }
        string DisplayName { get; set; }
        string Email { get; set; }
    }
}
