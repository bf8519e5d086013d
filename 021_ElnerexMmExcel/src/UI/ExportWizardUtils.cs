/*
 * Works out control sizes for wizard check boxes and radio buttons that show an icon before their
 * text. It also answers whether an export format supports graphics, colors or fonts. For that, it
 * builds a writer for the format once, copies the writer's capability flags into a static cache,
 * and serves later queries for that format from the cache.
 */
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI
{
    internal static class ExportWizardUtils
    {
        private static readonly Dictionary<ExportFormat, FormatInfo> m_formatsInfo = new Dictionary<ExportFormat, FormatInfo>();

        /// <summary>
        /// Clearing the image and turning AutoSize on lets the measured Size cover the text alone.
        /// The padding then adds 10 to each axis: an 80x17 box with a 16x16 icon becomes max(17,
        /// 26) = 26 high and 80 + 16 + 10 = 106 wide. AutoSize is turned off last so the computed
        /// size is kept.
        /// </summary>
        internal static void SetupImage(CheckBox checkBox, Image image)
        {
            checkBox.Image = null;
            checkBox.AutoSize = true;
            var size = new Size(checkBox.Size.Width + image.Width + m_iconPadding.Size.Width, Math.Max(checkBox.Size.Height, image.Height + m_iconPadding.Size.Height));
            checkBox.Image = image;
            checkBox.ImageAlign = ContentAlignment.MiddleLeft;
            checkBox.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBox.AutoSize = false;
            checkBox.Size = size;
        }

        /// <summary>
        /// Uses the same measuring and sizing steps as the CheckBox overload, applied to a
        /// RadioButton.
        /// </summary>
        internal static void SetupImage(RadioButton radioButton, Image image)
        {
            radioButton.Image = null;
            radioButton.AutoSize = true;
            Size size = new Size(radioButton.Size.Width + image.Width + m_iconPadding.Size.Width, Math.Max(radioButton.Size.Height, image.Height + m_iconPadding.Size.Height));
            radioButton.Image = image;
            radioButton.ImageAlign = ContentAlignment.MiddleLeft;
            radioButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            radioButton.AutoSize = false;
            radioButton.Size = size;
        }

        /// <summary>
        /// Five pixels on every side, so Size.Width and Size.Height each add 10 to the icon's
        /// dimensions.
        /// </summary>
        private static readonly Padding m_iconPadding = new Padding(5, 5, 5, 5);

        /// <summary>
        /// Gets a value indicating whether the specified format supports graphics.
        /// </summary>
        /// <value><c>true</c> if supports graphics; otherwise, <c>false</c>.</value>
        internal static bool IsSupportGraphics(ExportFormat format)
        {
            return GetFormatInfo(format).SupportsImages;
        }

        /// <summary>
        /// Gets a value indicating whether the specified format supports colors.
        /// </summary>
        /// <value>
        ///   <c>true</c> if supports colors; otherwise, <c>false</c>.
        /// </value>
        internal static bool IsSupportColors(ExportFormat format)
        {
            return GetFormatInfo(format).SupportsColors;
        }

        /// <summary>
        /// Gets a value indicating whether the specified format supports fonts.
        /// </summary>
        /// <value>
        ///   <c>true</c> if supports fonts; otherwise, <c>false</c>.
        /// </value>
        internal static bool IsSupportsFonts(ExportFormat format)
        {
            return GetFormatInfo(format).SupportsFonts;
        }

        /// <summary>
        /// The first query for a format pays for building a writer. Later queries read the cached
        /// flags.
        /// </summary>
        private static FormatInfo GetFormatInfo(ExportFormat format)
        {
            if (!m_formatsInfo.ContainsKey(format))
            {
                // The writer is created with an empty target only to read its capability flags,
                // and the using block disposes of it right away.
                using (var writer = WriterFactory.BuildWriter(DataUtils.GetWriteFormat(format), string.Empty, null))
                {
                    FormatInfo info = new FormatInfo
                    {
                        SupportsImages = writer.SupportsImages,
                        SupportsColors = writer.SupportsColors,
                        SupportsFonts = writer.SupportsFonts,
						SupportsLinks = writer.SupportsLinks,
						SupportsSheets = writer.SupportsSheets
                    };
                    // Stored per format, so a second query for the same format skips writer
                    // creation.
                    m_formatsInfo[format] = info;            
                }
            }
            return m_formatsInfo.GetValueOrDefault(format, new FormatInfo());
        }

        #region Nested Types

        /// <summary>
        /// Holds the capability flags copied from a writer for one export format.
        /// </summary>
        private class FormatInfo
        {
            internal bool SupportsImages { get; set; }
            internal bool SupportsColors { get; set; }
            internal bool SupportsFonts { get; set; }
            internal bool SupportsLinks { get; set; }
            internal bool SupportsSheets { get; set; }
        }

        #endregion Nested Types
    }
}
