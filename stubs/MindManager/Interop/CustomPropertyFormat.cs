// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface CustomPropertyFormat
    {
        MmCustomPropertyFormatType FormatType { get; }
        // Currency, number, text and list settings of the format (023).
        string CurrencySymbol { get; set; }
        MmPositiveCurrencyRepresentation PositiveCurrencyRepresentation { get; set; }
        MmNegativeCurrencyRepresentation NegativeCurrencyRepresentation { get; set; }
        int DecimalPlaces { get; set; }
        /// <summary>-1 for no limit.</summary>
        int MaximumTextLength { get; set; }
        /// <summary>Whether a list format also takes values typed in.</summary>
        bool EnableEdit { get; set; }
        void AddListOption(string pOption);
        /// <summary>The list option at the 1-based index.</summary>
        string GetListOption(int index);
        int GetListOptionCount();
    }
}
