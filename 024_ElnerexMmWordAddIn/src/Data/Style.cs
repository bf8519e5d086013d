using System;
using Aspose.Words;
using Elnerex.AddInLibrary;

namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Represent the style
    /// </summary>
    internal class Style
    {
        #region Fields

        /// <summary>
        /// Set once by the constructor; the wrapper holds no copy, so every change is made directly
        /// on the document's style.
        /// </summary>
        Aspose.Words.Style m_rawStyle;

        #endregion // Fields

        #region Constructors

        internal Style(Aspose.Words.Style rawStyle)
        {
            this.m_rawStyle = rawStyle;
        }

        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Optional; when null, failures are silently swallowed because every call uses the
        /// null-conditional operator.
        /// </summary>
        internal ILogger Logger { get; set; }
        /// <summary>
        /// Exposes the wrapped style for code that needs Aspose members this wrapper does not
        /// cover.
        /// </summary>
        internal Aspose.Words.Style RawStyle
        {
            get { return this.m_rawStyle; }
        }

        /// <summary>
        /// Get or set the name of the style
        /// </summary>
        public string Name
        {
            get { return GetStyleName(); }
            set { SetStyleName(value); }
        }

        /// <summary>
        /// Gets the font of the style
        /// </summary>
        public Font Font
        {
            get { return GetFont(); }
        }

        /// <summary>
        /// Gets the left indent of paragraphs in the style
        /// </summary>
        public double LeftIndent
        {
            get { return GetIndent(Side.Left); }
        }

        /// <summary>
        /// Gets the right indent of paragraphs in the style
        /// </summary>
        public double RightIndent
        {
            get { return GetIndent(Side.Right); }
        }

        /// <summary>
        /// Gets the amount of spacing before paragraphs in the style
        /// </summary>
        public double SpaceBefore
        {
            // Spacing before is read through the Top side of the indent helper, so Top here means
            // SpaceBefore, not a position.
            get { return GetIndent(Side.Top); }
        }

        /// <summary>
        /// Gets the amount of spacing after paragraphs in the style
        /// </summary>
        public double SpaceAfter
        {
            // Bottom likewise maps to SpaceAfter in the indent helper.
            get { return GetIndent(Side.Bottom); }
        }
		#endregion //  Properties

        #region Implementation methods

        /// <summary>
        /// Get the name of the style
        /// </summary>
        /// <returns>the name of the style</returns>
        string GetStyleName()
        {
            // An empty string is returned after a failure, so callers cannot tell it from a style
            // that really has no name.
            string res = string.Empty;
            try
            {
                res = m_rawStyle.Name;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return res;
        }

        /// <summary>
        /// Set the name of the style
        /// </summary>
        /// <param name="styleName">the name of the style</param>
        void SetStyleName(string styleName)
        {
            try
            {
                // A name Aspose rejects is only logged, and the style keeps its old name.
                m_rawStyle.Name = styleName;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Get he font of the style
        /// </summary>
        /// <returns>he font of the style</returns>
        Font GetFont()
        {
            // Null is returned both when the style has no font and when reading it fails.
            Font font = null;
            try
            {
                var rawFont = m_rawStyle.Font;
                if (rawFont != null)
                    font = new Font(rawFont) { Logger = Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return font;
        }

        /// <summary>
        /// Get the indent of the paragraph in the style
        /// </summary>
        /// <param name="side">the indent</param>
        /// <returns>the indent in points</returns>
        double GetIndent(Side side)
        {
            // Any Side value without a case, and any failure, gives 0.0, which is also a valid
            // indent or spacing.
            double res = 0.0;
            try
            {
                switch (side)
                {
                    case Side.Left:
                        res = m_rawStyle.ParagraphFormat.LeftIndent;
                        break;
                    case Side.Right:
                        res = m_rawStyle.ParagraphFormat.RightIndent;
                        break;
                    case Side.Top:
                        res = m_rawStyle.ParagraphFormat.SpaceBefore;
                        break;
                    case Side.Bottom:
                        res = m_rawStyle.ParagraphFormat.SpaceAfter;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return res;
        }

        #endregion // Implementation methods
    }
}
