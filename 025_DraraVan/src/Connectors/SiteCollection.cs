using System;
using DraraVan.Utilities;

namespace DraraVan.Connectors
{
    /// <summary>
    /// Connector for a site collection address that adds nothing to BaseConnector.
    /// </summary>
    class SiteCollection : BaseConnector
    {
        public SiteCollection(IActivityReporter activityReporter,Uri uri) : base(activityReporter,uri)
        {

        }//end of constructor
    }//end of SiteCollection
}//end of namespace
