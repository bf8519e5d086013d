using System.Xml;

namespace DraraVan.Columns
{
    /// <summary>A number column shown as a currency of the add-in's own (SharePoint does not give the symbol):
    /// the schema's CustomCurrencySymbol, CustomCurrencySymbolOnRight and LCID attributes.</summary>
    public partial class Number
    {
        public const string cCustomCurrencySymbol = "CustomCurrencySymbol";
        public const string cCustomCurrencySymbolOnRight = "CustomCurrencySymbolOnRight";
        public const string cLCID = "LCID";

        public string CustomCurrencySymbol
        {
            get { return attribute(cCustomCurrencySymbol); }
        }

        public bool IsCustomCurrencySymbolOnRight
        {
            get { return attribute(cCustomCurrencySymbolOnRight).ToLowerInvariant() == "true"; }
        }

        public bool IsCustomCurrency
        {
            get { return CustomCurrencySymbol.Length > 0; }
        }

        /// <summary>The locale of the currency; -100 when the column names none.</summary>
        public int CustomLCID
        {
            get
            {
                int lcid;
                return int.TryParse(attribute(cLCID), out lcid) ? lcid : -100;
            }
        }
    }
}
