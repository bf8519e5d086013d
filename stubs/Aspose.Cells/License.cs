// Stands in for Aspose.Cells (paid key, not used): the licence call, which is always refused.
using System;
using System.IO;

namespace Aspose.Cells
{
    /// <summary>
    /// The library licence. This replacement holds no licence and refuses every one it is given; the
    /// library's work goes on through ClosedXML without it.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException("Licence refused: the spreadsheet library is a replacement with no licence.");
        }

        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("Licence refused: the spreadsheet library is a replacement with no licence.");
        }
    }

    /// <summary>
    /// The error the library raises for a file it can't load.
    /// </summary>
    public class CellsException : Exception
    {
        public CellsException(string message) : base(message) { }
        public CellsException(string message, Exception inner) : base(message, inner) { }
    }
}
