namespace DraraVan.Columns
{
    public partial class Computed
    {
        /// <summary>The type of the computed value (Boolean, DateTime, Number, Currency, Text), from the schema.</summary>
        public string ResultType
        {
            get { return attribute("ResultType"); }
        }

        /// <summary>DateOnly or DateTime for date results, from the schema.</summary>
        public string Format
        {
            get { return attribute("Format"); }
        }
    }
}
