using System;
using System.Globalization;
using Elnerex.Data;

namespace Elnerex.MmWordAddIn.Friend
{
    /// <summary>The host's topic ids: a Guid's 16 bytes in Base64.</summary>
    internal static class GuidUtilities
    {
        /// <summary>The Guid of a Base64 topic id (also accepts a Guid's text form); Guid.Empty when it is neither.</summary>
        internal static Guid GuidFromBase64(string id)
        {
            if (string.IsNullOrEmpty(id))
                return Guid.Empty;
            if (Guid.TryParse(id, out Guid guid))
                return guid;
            try
            {
                byte[] bytes = Convert.FromBase64String(id);
                return bytes.Length == 16 ? new Guid(bytes) : Guid.Empty;
            }
            catch (FormatException)
            {
                return Guid.Empty;
            }
        }

        internal static bool IsEmpty(Guid guid) => guid == Guid.Empty;
    }

    internal static class FormatUtils
    {
        /// <summary>The amount in the currency format (symbol, decimals, positive and negative patterns as .NET numbers them).</summary>
        internal static string FormatCurrencyValue(double value, CurrencyFormat format)
        {
            var numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            if (format != null)
            {
                numberFormat.CurrencySymbol = format.Symbol ?? string.Empty;
                numberFormat.CurrencyDecimalDigits = Math.Max(0, Math.Min(99, format.DecimalPaces));
                numberFormat.CurrencyPositivePattern = (int)format.PositiveRepresentation;
                numberFormat.CurrencyNegativePattern = (int)format.NegativeRepresentation;
            }
            return value.ToString("C", numberFormat);
        }
    }
}
