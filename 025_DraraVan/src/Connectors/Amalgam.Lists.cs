using System.Collections.Generic;

namespace DraraVan.Connectors
{
    public partial class Amalgam
    {
        /// <summary>The IDs of the lists wanted from the amalgam's sites.</summary>
        public List<string> ListIDs { get; set; } = new List<string>();

        /// <summary>Collects the lists of the sites; unless forced, sites that already hold their lists are not read again.</summary>
        public bool GetLists(bool force)
        {
            if (!force && _sites.Count > 0 && _sites.TrueForAll(s => s.Lists.Count > 0))
            {
                GetListsCompleted?.Invoke(this);
                return true;
            }
            return GetLists();
        }
    }
}
