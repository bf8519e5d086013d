/*
 * Declares plain enums for export formats and for mail body types.
 */
namespace Elnerex.MmPlayerExport.Utilities
{
    public enum Format
    {
        Mmap,
        Xmmap,
        CanonicalXml,
        Swf,
        Pdf
    }
}

namespace Elnerex.MmPlayerExport
{
    enum MailType
    {
        HTML,
        PlainText
    }
}
