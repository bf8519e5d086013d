/*
 * Streams a map document's XML from a reader to a writer and copies most nodes as they are. Base64
 * blob-reference elements become URI elements when the decoded blob id is a key in the shared
 * Binaries dictionary. When PNG conversion is on, image elements are buffered in memory and passed
 * to MapDocumentImageFilter, which writes to the same output writer. ConvertImagesToPng has to be
 * called before Filter for it to take effect.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

#endregion

namespace Elnerex.MmPlayerExport.Utilities
{
    internal class MapDocumentWriterFilter : DocumentFilter
    {
        /// <summary>
        /// The {0} placeholder receives the decoded blob id.
        /// </summary>
        private const string BinaryUriFormat = "mmarch://bin/{0}";

        /// <summary>
        /// Filter reads this once, at its start, to choose a loop; it is false until
        /// ConvertImagesToPng sets it.
        /// </summary>
        private bool _isConvertingImagesToPng;

        public MapDocumentWriterFilter(XmlReader reader, XmlWriter writer,
            Dictionary<string, byte[]> binaries)
            : base(reader, writer, binaries)
        {
        }

        private static string ImageDataLocalName = "ImageData";
        private static string AlternateImagesLocalName = "AlternateImages";
        private static string BackgroundImageDataLocalName = "BackgroundImageData";

        private static string MindManagerModelNamespaceUri =
            "http://schemas.elnerex.com/MindManager/Application/2003";

        public void ConvertImagesToPng(bool convertImagesToPng)
        {
            _isConvertingImagesToPng = convertImagesToPng;
        }

        /// <summary>
        /// Both loops are do/while, so the node the reader already sits on is handled before the
        /// first Read. They stop when Read returns false at the end of input.
        /// </summary>
        public override void Filter()
        {
            if (_isConvertingImagesToPng)
            {
                do
                {
                    // Image elements match by local name only inside the model namespace. The same
                    // names in another namespace fall through to the base64 check or a plain copy.
                    if (DocumentReader.NodeType == XmlNodeType.Element &&
                        DocumentReader.NamespaceURI == MindManagerModelNamespaceUri &&
                        IsImageContent(DocumentReader.LocalName))
                    {
                        ReadWriteImageContent();
                    }
                    else if (DocumentReader.NodeType == XmlNodeType.Element &&
                             DocumentReader.NamespaceURI == MindManagerCoreNamespaceUri &&
                             DocumentReader.LocalName == Base64LocalName)
                        ReadWriteBase64Element();
                    else
                        ReadWriteXmlNode(DocumentReader, DocumentWriter);
                } while (DocumentReader.Read());
            }
            else
            {
                do
                {
                    if (DocumentReader.NodeType == XmlNodeType.Element &&
                        DocumentReader.NamespaceURI == MindManagerCoreNamespaceUri &&
                        DocumentReader.LocalName == Base64LocalName)
                        ReadWriteBase64Element();
                    else
                        ReadWriteXmlNode(DocumentReader, DocumentWriter);
                } while (DocumentReader.Read());
            }
        }

        private void ReadWriteBase64Element()
        {
            var document = ReadElementIntoXmlDocument(DocumentReader);

            if (Binaries != null)
            {
                string base64String = null;

                if (document.DocumentElement != null)
                    base64String = document.DocumentElement.InnerText;

                string blobId = null;
                // The base64 text decodes to UTF-8 bytes that form the Binaries key. Malformed
                // base64 makes Convert throw FormatException out of this method.
                if (!string.IsNullOrEmpty(base64String))
                    blobId = Encoding.UTF8.GetString(
                        Convert.FromBase64String(base64String));

                // If Binaries is null, the text is empty or the id is not a key, the element is
                // written back unchanged.
                if ((blobId != null) &&
                    Binaries.ContainsKey(blobId))
                {
                    var element = document.CreateElement(
                        MindManagerCoreNamespacePrefix, UriLocalName,
                        MindManagerCoreNamespaceUri);

                    // The replacement root is a core-namespace Uri element with an explicit
                    // xsi:nil of false and text built from BinaryUriFormat.
                    var nilAttribute = document.CreateAttribute(
                        XsiNamespacePrefix, NilLocalName, XsiNamespaceUri);
                    nilAttribute.Value = "false";
                    element.SetAttributeNode(nilAttribute);

                    element.InnerText = string.Format(BinaryUriFormat, blobId);
                    document.ReplaceChild(element, document.DocumentElement);
                }
            }

            document.WriteTo(DocumentWriter);
        }

        private bool IsImageContent(string localName)
        {
            var isImage = false;
            isImage = localName == ImageDataLocalName ||
                      localName == AlternateImagesLocalName ||
                      localName == BackgroundImageDataLocalName;
            return isImage;
        }

        /// <summary>
        /// Copies the current image element into a UTF-8 fragment in memory. MapDocumentImageFilter
        /// then reads that buffer and writes its output to DocumentWriter.
        /// </summary>
        private void ReadWriteImageContent()
        {
            using (var stream = new MemoryStream())
            {
                var settings = new XmlWriterSettings();
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                settings.Encoding = Encoding.UTF8;

                // Disposing the temporary writer flushes it, so the buffer is complete before it
                // is rewound and read.
                using (var tempWriter = XmlWriter.Create(stream, settings))
                    ReadWriteElement(DocumentReader, tempWriter);

                stream.Seek(0, SeekOrigin.Begin);

                var filter = new MapDocumentImageFilter(stream, DocumentWriter, Binaries);
                filter.Filter();
            }
        }
    }
}
