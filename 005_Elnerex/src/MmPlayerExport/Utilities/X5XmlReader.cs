#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

#endregion

namespace Elnerex.MmPlayerExport.Utilities
{
    /// <summary>
    /// Provides an X5 specific XmlReader that can be transformed with an XSLT
    /// </summary>
    public class X5XmlReader : IDisposable
    {
        private readonly Stream _mapDocumentStream;
        private readonly Dictionary<string, byte[]> _binaries;
        private readonly bool _isConvertImageToPng;

        /// <summary>
        /// Overloads default to no binaries and no PNG conversion.
        /// </summary>
        public X5XmlReader(Stream mapDocumentStream)
            : this(mapDocumentStream, null, false)
        {
        }

        public X5XmlReader(Stream mapDocumentStream, bool isConvertImageToPng)
            : this(mapDocumentStream, null, isConvertImageToPng)
        {
        }

        public X5XmlReader(Stream mapDocumentStream, Dictionary<string, byte[]> binaries)
            : this(mapDocumentStream, binaries, false)
        {
        }

        public X5XmlReader(Stream mapDocumentStream, Dictionary<string, byte[]> binaries,
            bool isConvertImageToPng)
        {
            _mapDocumentStream = mapDocumentStream;
            _binaries = binaries;
            _isConvertImageToPng = isConvertImageToPng;
        }

        #region IDisposable Members

        /// <summary>
        /// Intentionally leaves the stream open, so a caller-owned memory stream can be reused
        /// after export.
        /// </summary>
        public void Dispose()
        {
            //NOTE: don't call Dispose method of _mapDocumentStream, we don't own
            //the stream and documenting our intent that we don't assume we own 
            //the stream and shouldn't close it here. Also supports saving off a
            //memory stream for later use.
        }

        #endregion

        /// <summary>
        /// Reads from the stream's current position; the stream is not rewound here, so callers
        /// must position it first.
        /// </summary>
        public void WriteToMindManagerXml(XmlWriter writer)
        {
            var settings = new XmlReaderSettings();
            // Fragment conformance allows input that is not a single rooted document; whitespace
            // is kept so output matches input.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = false;

            using (var reader = XmlReader.Create(_mapDocumentStream, settings))
            {
                var filter = new MapDocumentWriterFilter(reader, writer, _binaries);
                filter.ConvertImagesToPng(_isConvertImageToPng);
                filter.Filter();
            }
        }
    }
}
