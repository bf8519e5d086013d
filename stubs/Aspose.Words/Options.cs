// Stands in for Aspose.Words (paid key, not used): load and save formats and options.
using System.Text;

namespace Aspose.Words
{
    public enum LoadFormat
    {
        Auto = 0,
        Docx, Docm, Dotx, Dotm, Doc, Dot,
        Html,
        Mhtml,
        Rtf,
        Text,
        Unknown
    }

    public enum SaveFormat
    {
        Unknown = 0,
        Html,
        Mhtml,
        Rtf,
        Doc, Dot, Docx, Docm, Dotx, Dotm, FlatOpc, FlatOpcMacroEnabled, FlatOpcTemplate, FlatOpcTemplateMacroEnabled,
        WordML, Pdf, Xps, XamlFixed, Svg, HtmlFixed, OpenXps, Ps, Pcl, Epub, Odt, Ott, Text, XamlFlow, XamlFlowPack,
        Markdown, Tiff, Png, Bmp, Emf, Jpeg, Gif
    }
}

namespace Aspose.Words.Loading
{
    public class LoadOptions
    {
        public LoadFormat LoadFormat { get; set; } = LoadFormat.Auto;
        public Encoding Encoding { get; set; }
    }
}

namespace Aspose.Words.Saving
{
    public abstract partial class SaveOptions
    {
        public abstract SaveFormat SaveFormat { get; }
    }

    public class RtfSaveOptions : SaveOptions
    {
        public override SaveFormat SaveFormat => SaveFormat.Rtf;

        /// <summary>Leaves out what readers do not need, to keep the file small.</summary>
        public bool ExportCompactSize { get; set; }

        /// <summary>Writes a second copy of each image for old readers.</summary>
        public bool ExportImagesForOldReaders { get; set; } = true;
    }
}
