#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

#endregion

namespace Elnerex.MmPlayerExport.Utilities
{
    /// <summary>
    /// Copies one buffered image element of the map (image data, alternate images, background image) to
    /// the writer with its inline pictures (core Base64 elements) turned into PNG; a Base64 element that
    /// holds no picture is copied as read.
    /// </summary>
    internal class MapDocumentImageFilter : DocumentFilter
    {
        public MapDocumentImageFilter(Stream stream, XmlWriter writer, Dictionary<string, byte[]> binaries)
            : base(stream, writer, binaries)
        {
        }

        public override void Filter()
        {
            while (DocumentReader.Read())
            {
                if (DocumentReader.NodeType == XmlNodeType.Element &&
                    DocumentReader.NamespaceURI == MindManagerCoreNamespaceUri &&
                    DocumentReader.LocalName == Base64LocalName)
                    ReadWritePngBase64Element();
                else
                    ReadWriteXmlNode(DocumentReader, DocumentWriter);
            }
        }

        private void ReadWritePngBase64Element()
        {
            var document = ReadElementIntoXmlDocument(DocumentReader);
            var element = document.DocumentElement;

            if (element != null && element.InnerText.Length > 0)
            {
                try
                {
                    using (var source = new MemoryStream(Convert.FromBase64String(element.InnerText)))
                    using (var image = Image.FromStream(source))
                    using (var png = new MemoryStream())
                    {
                        image.Save(png, ImageFormat.Png);
                        element.InnerText = Convert.ToBase64String(png.ToArray());
                    }
                }
                catch (ArgumentException)
                {
                    // not a picture: kept as read
                }
                catch (FormatException)
                {
                    // not Base64 text: kept as read
                }
            }

            document.WriteTo(DocumentWriter);
        }
    }
}
