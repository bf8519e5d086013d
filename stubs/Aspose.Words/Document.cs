// Stands in for Aspose.Words (paid key, not used): a document loaded from HTML, MHTML, RTF or text,
// saved as RTF, HTML or MHTML by plain code (Formats.cs).
using System;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words.Loading;
using Aspose.Words.Saving;

namespace Aspose.Words
{
    public partial class Document : DocumentBase
    {
        public Document()
        {
            var section = (Section)AppendChild(new Section());
            section.AppendChild(new Body());
            // A new document holds one empty paragraph (a loaded one only what it reads).
            section.Body.AppendChild(new Paragraph());
            OriginalLoadFormat = LoadFormat.Unknown;
        }

        public Document(Stream stream) : this(stream, null) { }

        public Document(Stream stream, LoadOptions loadOptions) : this()
        {
            Load(stream, loadOptions);
        }

        private void Load(Stream stream, LoadOptions loadOptions)
        {
            FirstSection.Body.RemoveAllChildren();
            // The document must be stored at the beginning of the stream.
            if (stream.CanSeek)
                stream.Position = 0;
            var data = new MemoryStream();
            stream.CopyTo(data);
            var bytes = data.ToArray();
            var format = loadOptions?.LoadFormat ?? LoadFormat.Auto;
            if (format == LoadFormat.Auto)
                format = Formats.Detect(bytes);
            var encoding = loadOptions?.Encoding;
            switch (format)
            {
                case LoadFormat.Rtf:
                    Formats.ReadRtf(this, Encoding.ASCII.GetString(bytes));
                    break;
                case LoadFormat.Html:
                    Formats.ReadHtml(this, Formats.Decode(bytes, encoding ?? Encoding.UTF8));
                    break;
                case LoadFormat.Mhtml:
                    Formats.ReadHtml(this, Formats.HtmlOfMhtml(Formats.Decode(bytes, encoding ?? Encoding.UTF8)));
                    break;
                case LoadFormat.Docx:
                case LoadFormat.Docm:
                case LoadFormat.Dotx:
                case LoadFormat.Dotm:
                    Docx.Read(this, bytes);
                    break;
                case LoadFormat.Text:
                    Formats.ReadText(this, Formats.Decode(bytes, encoding ?? Encoding.UTF8));
                    break;
                default:
                    throw new InvalidOperationException("This document format is not supported.");
            }
            OriginalLoadFormat = format;
        }

        public override NodeType NodeType => NodeType.Document;

        public LoadFormat OriginalLoadFormat { get; private set; }

        public Section FirstSection => Children.OfType<Section>().First();

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            switch (saveFormat)
            {
                case SaveFormat.Rtf:
                    Save(stream, new RtfSaveOptions());
                    break;
                case SaveFormat.Html:
                    Write(stream, Formats.WriteHtml(this), Encoding.UTF8);
                    break;
                case SaveFormat.Mhtml:
                    Write(stream, Formats.WriteMhtml(this), Encoding.ASCII);
                    break;
                case SaveFormat.Docx:
                case SaveFormat.Docm:
                case SaveFormat.Dotx:
                case SaveFormat.Dotm:
                    Docx.Write(this, stream, saveFormat);
                    break;
                case SaveFormat.Text:
                    Write(stream, GetText().Replace("\r", "\r\n").Replace("\a", "\t"), Encoding.UTF8);
                    break;
                default:
                    throw new InvalidOperationException("This save format is not supported.");
            }
        }

        public void Save(Stream stream, SaveOptions saveOptions)
        {
            if (saveOptions.SaveFormat != SaveFormat.Rtf)
            {
                Save(stream, saveOptions.SaveFormat);
                return;
            }
            Write(stream, Formats.WriteRtf(this), Encoding.ASCII);
        }

        /// <summary>
        /// Replaces every field by its result: the field marks and code go, the result runs stay.
        /// </summary>
        public void UnlinkFields()
        {
            foreach (var paragraph in GetChildNodes(NodeType.Paragraph, true).Cast<Paragraph>())
            {
                int depth = 0;
                bool inCode = false;
                foreach (var node in paragraph.ChildNodes)
                {
                    switch (node.NodeType)
                    {
                        case NodeType.FieldStart:
                            depth++;
                            inCode = true;
                            node.Remove();
                            break;
                        case NodeType.FieldSeparator:
                            inCode = false;
                            node.Remove();
                            break;
                        case NodeType.FieldEnd:
                            depth = Math.Max(depth - 1, 0);
                            inCode = false;
                            node.Remove();
                            break;
                        default:
                            if (depth > 0 && inCode)
                                node.Remove();
                            break;
                    }
                }
            }
        }

        private static void Write(Stream stream, string text, Encoding encoding)
        {
            var bytes = encoding.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
