// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface Calendar
    {
        bool IsValid { get; }
        /// <summary>Working hours of a day.</summary>
        int WorkHours { get; }
        string CurrencySymbol { get; }
        int DecimalPlaces { get; }
        MmPositiveCurrencyRepresentation PositiveCurrencyRepresentation { get; }
        MmNegativeCurrencyRepresentation NegativeCurrencyRepresentation { get; }
        /// <summary>The date moved to the start of the working time it falls in (or the next).</summary>
        DateTime ConvertToValidStartDate(DateTime date);
        /// <summary>The date moved to the end of the working time it falls in (or the one before).</summary>
        DateTime ConvertToValidDueDate(DateTime date);
    }
}
