/*
 * Wraps one Aspose.Words list level. Number format, positions, number style and trailing character
 * are read from and written straight to the wrapped level, with the style and trailing character
 * translated between the add-in library's enums and the Aspose ones. The font is returned as a new
 * Data.Font wrapper built on each read, carrying this object's Logger.
 */
namespace Elnerex.MmWordAddIn.Data
{
    using Aspose.Words;
    using Aspose.Words.Lists;

    using Elnerex.AddInLibrary;

    internal class ListLevelSettings
    {
        private Aspose.Words.Lists.ListLevel m_listLevel;

        internal ListLevelSettings(Aspose.Words.Lists.ListLevel listLevel)
        {
            this.m_listLevel = listLevel;
        }

        internal ILogger Logger { get; set; }

        /// <summary>
        /// Each read wraps the level's font anew; if that construction throws, the exception is
        /// logged and null is returned, so callers must handle a null font.
        /// </summary>
        public Font Font => this.GetFont();

        /// <summary>
        /// Setting this translates the value and writes it into the wrapped level at once; there is
        /// no separate save step.
        /// </summary>
        public ListTrailingCharacter TrailingCharacter
        {
            get => ToListTrailingCharacter(this.m_listLevel.TrailingCharacter);
            set => this.m_listLevel.TrailingCharacter = ToAsposeListTrailingCharacter(value);
        }

        public string NumberFormat
        {
            get => this.m_listLevel.NumberFormat;
            set => this.m_listLevel.NumberFormat = value;
        }

        public double NumberPosition
        {
            get => this.m_listLevel.NumberPosition;
            set => this.m_listLevel.NumberPosition = value;
        }

        public ListNumberStyle NumberStyle
        {
            get => ToListNumberStyle(this.m_listLevel.NumberStyle);
            set => this.m_listLevel.NumberStyle = ToAsposeNumberStyle(value);
        }

        public double TabPosition
        {
            get => this.m_listLevel.TabPosition;
            set => this.m_listLevel.TabPosition = value;
        }

        public double TextPosition
        {
            get => this.m_listLevel.TextPosition;
            set => this.m_listLevel.TextPosition = value;
        }

        /// <summary>
        /// Only six styles are mapped; any other value keeps the Arabic start value, so an unmapped
        /// style is written as Arabic.
        /// </summary>
        private static Aspose.Words.NumberStyle ToAsposeNumberStyle(ListNumberStyle style)
        {
            var rawStyle = Aspose.Words.NumberStyle.Arabic;
            switch (style)
            {
            case ListNumberStyle.Arabic:
                rawStyle = Aspose.Words.NumberStyle.Arabic;
                break;
            case ListNumberStyle.Bullet:
                rawStyle = Aspose.Words.NumberStyle.Bullet;
                break;
            case ListNumberStyle.LowercaseLetter:
                rawStyle = Aspose.Words.NumberStyle.LowercaseLetter;
                break;
            case ListNumberStyle.LowercaseRoman:
                rawStyle = Aspose.Words.NumberStyle.LowercaseRoman;
                break;
            case ListNumberStyle.UppercaseLetter:
                rawStyle = Aspose.Words.NumberStyle.UppercaseLetter;
                break;
            case ListNumberStyle.UppercaseRoman:
                rawStyle = Aspose.Words.NumberStyle.UppercaseRoman;
                break;
            }

            return rawStyle;
        }

        /// <summary>
        /// The reverse of ToAsposeNumberStyle for the same six styles; any other Aspose style reads
        /// as Arabic, so reading a level's style and writing it back replaces that style with
        /// Arabic.
        /// </summary>
        private static ListNumberStyle ToListNumberStyle(Aspose.Words.NumberStyle style)
        {
            ListNumberStyle listSyle = ListNumberStyle.Arabic;
            switch (style)
            {
            case Aspose.Words.NumberStyle.Arabic:
                listSyle = ListNumberStyle.Arabic;
                break;
            case Aspose.Words.NumberStyle.Bullet:
                listSyle = ListNumberStyle.Bullet;
                break;
            case Aspose.Words.NumberStyle.LowercaseLetter:
                listSyle = ListNumberStyle.LowercaseLetter;
                break;
            case Aspose.Words.NumberStyle.LowercaseRoman:
                listSyle = ListNumberStyle.LowercaseRoman;
                break;
            case Aspose.Words.NumberStyle.UppercaseLetter:
                listSyle = ListNumberStyle.UppercaseLetter;
                break;
            case Aspose.Words.NumberStyle.UppercaseRoman:
                listSyle = ListNumberStyle.UppercaseRoman;
                break;
            }

            return listSyle;
        }

        /// <summary>
        /// Tab, Space and Nothing map one to one; any other value falls back to Tab.
        /// </summary>
        private static Aspose.Words.Lists.ListTrailingCharacter ToAsposeListTrailingCharacter(ListTrailingCharacter character)
        {
            var rawCharacter = Aspose.Words.Lists.ListTrailingCharacter.Tab;
            switch (character)
            {
            case ListTrailingCharacter.Tab:
                rawCharacter = Aspose.Words.Lists.ListTrailingCharacter.Tab;
                break;
            case ListTrailingCharacter.Space:
                rawCharacter = Aspose.Words.Lists.ListTrailingCharacter.Space;
                break;
            case ListTrailingCharacter.Nothing:
                rawCharacter = Aspose.Words.Lists.ListTrailingCharacter.Nothing;
                break;
            }

            return rawCharacter;
        }

        /// <summary>
        /// Mirrors ToAsposeListTrailingCharacter, with Tab as the fallback for values outside the
        /// three mapped ones.
        /// </summary>
        private static ListTrailingCharacter ToListTrailingCharacter(Aspose.Words.Lists.ListTrailingCharacter character)
        {
            ListTrailingCharacter listCharacter = ListTrailingCharacter.Tab;
            switch (character)
            {
            case Aspose.Words.Lists.ListTrailingCharacter.Tab:
                listCharacter = ListTrailingCharacter.Tab;
                break;
            case Aspose.Words.Lists.ListTrailingCharacter.Space:
                listCharacter = ListTrailingCharacter.Space;
                break;
            case Aspose.Words.Lists.ListTrailingCharacter.Nothing:
                listCharacter = ListTrailingCharacter.Nothing;
                break;
            }

            return listCharacter;
        }

        private Font GetFont()
        {
            // Starts as null so that a failure in the Data.Font constructor leaves null as the
            // result.
            Font info = null;
            try
            {
                info = new Data.Font(this.m_listLevel.Font)
                {
                    Logger = this.Logger
                };
            }
            catch (System.Exception e)
            {
                this.Logger?.LogException(e);
            }

            return info;
        }
    }
}
