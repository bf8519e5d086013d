using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
    /// <summary>
    /// Class for removing and creating project members
    /// </summary>
    public class MemberData : BaseData
    {
        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
        public MemberData()
            : base()
        {
        }
        #endregion
    }
}
