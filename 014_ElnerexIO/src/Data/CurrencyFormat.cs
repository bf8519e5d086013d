namespace Elnerex.Data
{
    /// <summary>
    /// Where the currency symbol stands against a positive amount.
    /// </summary>
    public enum PositiveCurrencyRepresentation
    {
        SymbolNumber = 0,
        NumberSymbol = 1,
        SymbolSpaceNumber = 2,
        NumberSpaceSymbol = 3
    }

    /// <summary>
    /// Where the currency symbol and the minus sign (or parentheses) stand against a negative amount.
    /// </summary>
    public enum NegativeCurrencyRepresentation
    {
        ParenthesisSymbolNumber = 0,
        SignSymbolNumber = 1,
        SymbolSignNumber = 2,
        SymbolNumberSign = 3,
        ParenthesisNumberSymbol = 4,
        SignNumberSymbol = 5,
        NumberSignSymbol = 6,
        NumberSymbolSign = 7,
        SignNumberSpaceSymbol = 8,
        SignSymbolSpaceNumber = 9,
        NumberSpaceSymbolSign = 10,
        SymbolSpaceNumberSign = 11,
        SymbolSpaceSignNumber = 12,
        NumberSignSpaceSymbol = 13,
        ParenthesisSymbolSpaceNumber = 14,
        ParenthesisNumberSpaceSymbol = 15
    }

    /// <summary>
    /// How a currency amount is shown: symbol, decimal places and the layout of both signs.
    /// </summary>
    public class CurrencyFormat
    {
        public const string DefaultCurrencySymbol = "$";
        public const int DefaultDecimalPlaces = 2;
        public const PositiveCurrencyRepresentation DefaultPositiveRepresentation = PositiveCurrencyRepresentation.SymbolNumber;
        public const NegativeCurrencyRepresentation DefaultNegativeRepresentation = NegativeCurrencyRepresentation.SignSymbolNumber;

        public string Symbol { get; set; } = DefaultCurrencySymbol;

        public int DecimalPaces { get; set; } = DefaultDecimalPlaces;

        public PositiveCurrencyRepresentation PositiveRepresentation { get; set; } = DefaultPositiveRepresentation;

        public NegativeCurrencyRepresentation NegativeRepresentation { get; set; } = DefaultNegativeRepresentation;
    }
}
