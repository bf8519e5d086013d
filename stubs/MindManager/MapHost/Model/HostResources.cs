// Stands in for the host's custom resource lists (people add-ins register for task resources) and its
// loaded add-ins by ProgId, in memory.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostApplication
    {
        /// <summary>The add-ins MapHost loaded, by ProgId.</summary>
        public static Dictionary<string, object> LoadedAddIns { get; } = new Dictionary<string, object>();
        public HostResourcesManager HostResources { get; } = new HostResourcesManager();
        public CustomResourcesManager CustomResourcesManager => HostResources;
        public object GetAddInByProgramId(string pProgId) => LoadedAddIns.TryGetValue(pProgId, out object addIn) ? addIn : null;
    }

    public class HostResourcesManager : CustomResourcesManager
    {
        public Dictionary<string, HostResourceList> Lists { get; } = new Dictionary<string, HostResourceList>();
        public bool IsResourceListRegistered(string pKey) => Lists.ContainsKey(pKey);
        public CustomResources RegisterResourceList(string pKey, string pDisplayName) => Lists[pKey] = new HostResourceList { DisplayName = pDisplayName };
        public void UnregisterResourceList(string pKey) => Lists.Remove(pKey);
        public CustomResources GetResourceList(string pKey) => Lists[pKey];
    }

    public class HostResourceList : CustomResources
    {
        public List<HostResource> Items { get; } = new List<HostResource>();
        public string DisplayName { get; set; }
        public string LoadStatus { get; set; } = "";
        public IEnumerator GetEnumerator() => Items.ToArray().GetEnumerator();
        public bool HasResource(string pResourceId) => Items.Any(r => r.ResourceId == pResourceId);
        public CustomResource GetResource(string pResourceId) => Items.First(r => r.ResourceId == pResourceId);
        public CustomResource AddResource(string pResourceId, string pDisplayName)
        {
            var resource = new HostResource { ResourceId = pResourceId, DisplayName = pDisplayName };
            Items.Add(resource);
            return resource;
        }
        public void RemoveResource(string pResourceId) => Items.RemoveAll(r => r.ResourceId == pResourceId);
    }

    public class HostResource : CustomResource
    {
        public string ResourceId { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
    }
}
