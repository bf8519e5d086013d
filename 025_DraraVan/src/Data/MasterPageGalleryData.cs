/*
 * Adds nothing to BaseData, and only the parameterless constructor exists. No server item is
 * attached by construction, so Create and Write return false.
 */
using System.Windows.Forms;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml.XPath;
using DraraVan.Connectors;
using DraraVan.Columns;
using DraraVan.Utilities;


namespace DraraVan.Data
{
    public class MasterPageGalleryData : BaseData
    {
        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
        public MasterPageGalleryData()
            : base()
        {
        }
        #endregion
    }
}
