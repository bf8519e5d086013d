namespace Elnerex.MmWordAddIn.Data
{
    using System.Drawing;

    using Aspose.Words;
    using Aspose.Words.Notes;

    using Elnerex.AddInLibrary.Data;

    /// <summary>
    /// Formatting snapshot that carries font settings both ways: taken from a document font on
    /// import, or built from the add-in's font model on export.
    /// </summary>
    internal class FontSettings
    {
        #region Internal constructors

        /// <summary>
        /// Import constructor
        /// </summary>
        internal FontSettings(Aspose.Words.Font rawFont)
        {
            // Copies every field, including the per-script names, capitals, double strike-through
            // and locale that the export path never sets.
            this.Init(rawFont);
        }

        #endregion

        #region Public constructors

        /// <summary>
        /// Export constructor
        /// </summary>
        public FontSettings(FontWithDefault fontWithDefault, bool useDefaultsOnly = false)
        {
            // On export only name, bold, color, strike-through, italic, size and underline are
            // filled; every other property keeps its initializer or type default.
            this.Init(fontWithDefault, useDefaultsOnly);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets value specifying font family to set for Latin Text.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets value specifying font family to set for Latin Text.
        /// </summary>
        public string NameAscii { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets value specifying font family to set for Complex Script Text.
        /// </summary>
        public string NameBi { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets value specifying font family to set for East Asian Text.
        /// </summary>
        public string NameFarEast { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets value specifying font family to set for all other text.
        /// </summary>
        public string NameOther { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether all the letters in a text interval have capital letter formatting.
        /// </summary>
        public bool? AllCaps { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted as bold.
        /// </summary>
        public bool Bold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted as strike-through.
        /// </summary>
        public bool StrikeThrough { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted as double strike-through.
        /// </summary>
        public bool DoubleStrikeThrough { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted as italic.
        /// </summary>
        public bool Italic { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted as italic for asian text.
        /// </summary>
        public bool ItalicBi { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text is hidden.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets the size of text in points.
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Gets or sets the type of the underline applied to the font.
        /// </summary>
        public Underline Underline { get; set; }

        /// <summary>
        /// Gets or sets a value specifying font color as an RGB value required.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets a value specifying highlighting color as an RGB value required.
        /// </summary>
        public Color HighlightColor { get; set; }

        /// <summary>
        /// Gets or sets a value specifying underline color as an RGB value required.
        /// </summary>
        public Color UnderlineColor { get; set; }

        /// <summary>
        /// Gets or sets a value specifying this text's locale ID required.
        /// </summary>
        public int LocaleId { get; set; }
        #endregion

        #region Private methods
        /// <summary>
        /// Reads each property from the document font once, so later changes to that font do not
        /// reach this snapshot.
        /// </summary>
        private void Init(Aspose.Words.Font rawFont)
        {
            this.Name = rawFont.Name;
            this.NameAscii = rawFont.NameAscii;
            this.NameBi = rawFont.NameBi;
            this.NameFarEast = rawFont.NameFarEast;
            this.NameOther = rawFont.NameOther;
            this.AllCaps = rawFont.AllCaps;
            this.Bold = rawFont.Bold;
            this.Color = rawFont.Color;
            this.StrikeThrough = rawFont.StrikeThrough;
            this.DoubleStrikeThrough = rawFont.DoubleStrikeThrough;
            this.HighlightColor = rawFont.HighlightColor;
            this.Italic = rawFont.Italic;
            this.ItalicBi = rawFont.ItalicBi;
            this.Hidden = rawFont.Hidden;
            this.Size = rawFont.Size;
            // The document's underline type is converted through the Font helper rather than
            // copied, because the two sides use different underline enums.
            this.Underline = Font.ToUnderline(rawFont.Underline);
            this.UnderlineColor = rawFont.UnderlineColor;
            this.LocaleId = rawFont.LocaleId;
        }

        /// <summary>
        /// Builds settings from the model font, choosing per property between the font's default
        /// and its resolved value.
        /// </summary>
        private void Init(FontWithDefault fontWithDefault, bool useDefaultOnly)
        {
            // Defaults are used only when the caller asks for them and the font allows defaults;
            // otherwise the request is ignored and the resolved values are used.
            bool useDefaults = useDefaultOnly && fontWithDefault.CanHaveDefaults;
            this.Name = useDefaults ? fontWithDefault.Name.Default : fontWithDefault.Name.ValueOrDefault;
            this.Bold = useDefaults ? fontWithDefault.Bold.Default : fontWithDefault.Bold.ValueOrDefault;
            this.Color = useDefaults ? fontWithDefault.TextColor.Default : fontWithDefault.TextColor.ValueOrDefault;
            this.StrikeThrough = useDefaults ? fontWithDefault.Strikethrough.Default : fontWithDefault.Strikethrough.ValueOrDefault;
            this.Italic = useDefaults ? fontWithDefault.Italic.Default : fontWithDefault.Italic.ValueOrDefault;
            this.Size = useDefaults ? fontWithDefault.Size.Default : fontWithDefault.Size.ValueOrDefault;
            // The model keeps underline as a flag, so true maps to a single underline and false to
            // none; other underline types cannot come from export.
            var underline = useDefaults ? fontWithDefault.Underline.Default : fontWithDefault.Underline.ValueOrDefault;
            this.Underline = underline ? Underline.Single : Underline.None;
        }
        #endregion
    }
}
