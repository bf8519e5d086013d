/*
 * Loads the Input stream with Aspose.Words and saves it to Output as RTF. The load format comes
 * from the conversion format (HTML or RTF), and the encoding is applied only if one is given. When
 * ConversionOptions is an RTFConversionOptions with RemoveFields set, fields are unlinked before
 * saving, and an RTF source is first sent through MHTML and reloaded. ContainsFields loads Input
 * separately to look for any field. Failures are logged under a title built from the class, the
 * conversion format and the method name. Convert then rethrows them, while the field check
 * swallows them and returns false.
 */
using Aspose.Words;
using System;
using Aspose.Words.Loading;
using System.IO;
using Elnerex.IO.Log;
using Aspose.Words.Saving;
using System.Linq;

namespace Elnerex.IO.Utilities.Converters
{
    internal class ToRTFFormatConverter : IFormatConverter, IDocumentInfo
    {
        public ConversionFormat ConversionFormat
        {
            get;
        }

        public Stream Input
        {
            get;
            set;
        }

        public Stream Output
        {
            get;
            set;
        }

        public IConversionOptions ConversionOptions
        {
            get;
            set;
        }

        public System.Text.Encoding InputEncoding
        {
            get;
            set;
        }

        /// <summary>
        /// Computed on every read by loading Input again through DoesSourceContainFields, so each
        /// read costs a full document load.
        /// </summary>
        public bool ContainsFields
        {
            get
            {
                return DoesSourceContainFields();
            }
        }

        internal ToRTFFormatConverter(ConversionFormat format)
        {
            this.ConversionFormat = format;
        }

        public void Convert()
        {
            if (Input == null)
            {
                throw new ArgumentNullException("Input");
            }

            if (Output == null)
            {
                throw new ArgumentNullException("Output");
            }

            try
            {
                // The same CreateLoadOptions is used here and in the field check, so both read
                // Input with the same format and encoding.
                Aspose.Words.Document doc = new Aspose.Words.Document(Input, CreateLoadOptions());

                RTFConversionOptions options = ConversionOptions as RTFConversionOptions;
                // Null options, options of another type, or RemoveFields false all skip field
                // removal, because the ?? false turns a null result into false.
                if (options?.RemoveFields ?? false)
                {
                    if (doc.OriginalLoadFormat == LoadFormat.Rtf)
                    {
                        //known Aspose issue. Workaround is to convert the doc to another format like mhtml and reload
                        using (var ms = new System.IO.MemoryStream())
                        {
                            doc.Save(ms, SaveFormat.Mhtml);
                            // Rewinds so the reload reads the MHTML from its start. The reloaded
                            // document, not the RTF one, is then unlinked and saved.
                            ms.Position = 0;
                            // No load options are passed here, so Aspose detects the MHTML format
                            // from the content.
                            doc = new Document(ms);
                        }
                    }
                    doc.UnlinkFields();
                }

                // ExportCompactSize asks for smaller RTF output, and ExportImagesForOldReaders
                // false leaves out the extra image copies kept for older RTF readers.
                var saveOptions = new RtfSaveOptions
                {
                    ExportCompactSize = true,
                    ExportImagesForOldReaders = false
                };

                doc.Save(Output, saveOptions);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is passed on without logging. Every other exception is logged once
                // and then rethrown unchanged.
                throw;
            }
            catch (Exception e)
            {
                LogException(e, "Convert");
                throw;
            }
        }

        /// <summary>
        /// Searches the whole node tree (deep search true) for FieldStart nodes, and a single one
        /// is enough for true. A null Input or any load failure gives false.
        /// </summary>
        private bool DoesSourceContainFields()
        {
            bool retual = false;
            if (Input == null)
            {
                return retual;
            }

            try
            {
                var doc = new Aspose.Words.Document(Input, CreateLoadOptions());
                retual = doc.GetChildNodes(NodeType.FieldStart, true).Any();
            }
            catch (Exception e)
            {
                LogException(e, "DoesSourceContainFields");
            }

            return retual;
        }

        /// <summary>
        /// Encoding is set only when InputEncoding is non-null, so otherwise the loader's own
        /// choice stands.
        /// </summary>
        private LoadOptions CreateLoadOptions()
        {
            LoadOptions options = new LoadOptions
            {
                LoadFormat = ToLoadFormat(this.ConversionFormat)
            };
            if (InputEncoding != null)
                options.Encoding = InputEncoding;

            return options;
        }

        private void LogException(Exception e, string errorInfo)
        {
            // Example: a failure in Convert with HTMLToRTF is logged under the title
            // ToRTFFormatConverter.HTMLToRTF.Convert.
            string logTitle = string.Format("{0}.{1}.{2}", "ToRTFFormatConverter", this.ConversionFormat, errorInfo);
            ClientLogManager.LogExceptionAsError(e, "Exception", logTitle);
        }

        /// <summary>
        /// Only HTMLToRTF and RTFToRTF are mapped. Any other format falls through to
        /// default(LoadFormat), the enum's zero value.
        /// </summary>
        private static LoadFormat ToLoadFormat(ConversionFormat format)
        {
            LoadFormat retual = default(LoadFormat);
            switch (format)
            {
                case ConversionFormat.HTMLToRTF:
                    retual = LoadFormat.Html;
                    break;
                case ConversionFormat.RTFToRTF:
                    retual = LoadFormat.Rtf;
                    break;
            }
            return retual;
        }
    }
}
