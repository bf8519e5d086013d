using System.IO;
using System.Text;

namespace Elnerex.IO.Utilities.Converters
{
    /// <summary>
    /// The conversions a format converter does.
    /// </summary>
    public enum ConversionFormat
    {
        HTMLToRTF = 0,
        RTFToRTF = 1
    }

    /// <summary>
    /// Options of one conversion.
    /// </summary>
    public interface IConversionOptions
    {
    }

    /// <summary>
    /// Converts the document in Input to Output.
    /// </summary>
    public interface IFormatConverter
    {
        ConversionFormat ConversionFormat { get; }
        Stream Input { get; set; }
        Stream Output { get; set; }
        IConversionOptions ConversionOptions { get; set; }
        Encoding InputEncoding { get; set; }
        void Convert();
    }

    /// <summary>
    /// Facts about a converter's input document.
    /// </summary>
    public interface IDocumentInfo
    {
        bool ContainsFields { get; }
    }
}
