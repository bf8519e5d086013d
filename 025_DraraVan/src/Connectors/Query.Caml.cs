namespace DraraVan.Connectors
{
    public partial class Query
    {
        /// <summary>The OrderBy and Where nodes; with useUtcTime, date values are marked as UTC (StorageTZ).</summary>
        public string ToInnerCaml(bool useUtcTime)
        {
            string caml = ToInnerCaml();
            return useUtcTime ? caml.Replace("Type=\"DateTime\"", "Type=\"DateTime\" StorageTZ=\"TRUE\"") : caml;
        }
    }
}
