/*
 * Declares one print operation; its settings argument defaults to null.
 */
namespace Elnerex.MmWordAddIn.Core
{
    using Elnerex.MmWordAddIn.Data;

    internal interface IDocPrinter
    {
        void Print(PrintSettings printSetting = null);
    }
}
