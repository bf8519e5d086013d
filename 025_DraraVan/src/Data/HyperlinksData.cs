using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
	/// <summary>
	/// Class for removing and exporting project hyperlinks
	/// </summary>
	public class HyperlinksData : BaseData
	{
        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
		public HyperlinksData() : base()
		{
		}
        #endregion Construction
	}
}
