namespace DraraVan.Connectors
{
	/// <summary>
	/// Contains information about specific options used when executing a query
	/// </summary>
	public class QueryOptions
	{
		/// <summary>
		/// Defaults to true and has no setter, so it cannot change after construction.
		/// </summary>
		private bool mDateInUtc = true;

		public bool DateInUtc
		{
			get { return mDateInUtc; }
		}

		public string ToCaml()
		{
			return "";
		}
	}
}
