/*
 * Carries the one option the RTF converter reads, telling it whether to unlink fields before
 * saving.
 */
using Aspose.Words;
using Aspose.Words.Saving;
using Aspose.Words.Loading;
using Elnerex.IO.Log;

namespace Elnerex.IO.Utilities.Converters
{
    public class RTFConversionOptions : IConversionOptions
    {
        public bool RemoveFields
        {
            get;
            set;
        }
    }

}
