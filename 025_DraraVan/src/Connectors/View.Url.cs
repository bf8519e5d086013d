namespace DraraVan.Connectors
{
    public partial class View
    {
        /// <summary>The view page's server-relative address.</summary>
        public string ServerRelativeUrl
        {
            get { return mDisplayUrl; }
        }
    }
}
