/*
 * Wraps a single docked TextBox that holds keywords as plain text and converts between that text
 * and a list of keyword strings according to the Delimiter mode. Reading KeywordValues parses the
 * current text each time, so the text box is the only stored state. Writing it clears the text and
 * then appends each keyword through the same routine AddKeyWord uses. Text changes in the inner
 * box are re-raised from this control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelmeTro.UI_Components
{
    public partial class KeywordText : UserControl
    {
        /// <summary>
        /// Raised from the inner text box's TextChanged handler with this control as the sender, so
        /// subscribers see every edit, whether typed or appended.
        /// </summary>
        public event EventHandler TextChanged;

        private Utils.KeyWordDelimiter _keywordDelim = Utils.KeyWordDelimiter.KeywordsInQuotes;

        public KeywordText()
        {
            InitializeComponent();
            // Caps typed input to the shared filter length limit.
            txtKeywords.MaxLength = Utils.MaxFilterKeywordFieldLength;
        }

        public List<string> KeywordValues
        {
            get
            {
                return getKeywordValues();
            }
            // Replaces the content rather than appending, because SetKeywordValues alone adds to
            // whatever text is already present.
            set
            {
                ClearValues();
                SetKeywordValues(value);
            }
        }

        public override string Text
        {
            get
            {
                return this.txtKeywords.Text;
            }
            set
            {
                this.txtKeywords.Text = value;
            }
        }

        public Utils.KeyWordDelimiter Delimiter
        {
            get
            {
                return _keywordDelim;
            }
            set
            {
                _keywordDelim = value;
            }
        }

        public void AddKeyWord(string keyword)
        {
            addKeywordToTextBox(keyword);
        }

        /// <summary>
        /// Appends non-blank entries in order and returns false if any append failed. A null entry
        /// or a null sequence throws inside the try, so it is logged and reported as false, and
        /// entries added before that point stay in the text.
        /// </summary>
        public bool SetKeywordValues(IEnumerable<string> keywordValues)
        {
            bool success = true;

            try {
                foreach (string keywordValue in keywordValues)
                {
                    if (!Utils.IsBlank(keywordValue.Trim()))
                    {
                        // A failed append does not stop the loop; later keywords are still added.
                        if (!addKeywordToTextBox(keywordValue))
                        {
                            success = false;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                success = false;
                Logging.LogException(ex, "Error setting keyword values to keyword text control.");
            }
            return success;
        }

        public void ClearValues()
        {
            txtKeywords.Text = "";
        }

        private List<string> getKeywordValues()
        {
            List<string> list = null;
            if (_keywordDelim == Utils.KeyWordDelimiter.KeywordsInQuotes)
            {
                list = Utils.ParseKeywordListInQuotes(txtKeywords.Text);
            }
            else
            {
                list = Utils.ParseKeywordList( txtKeywords.Text, Utils.GetDelimiterString(_keywordDelim));
            }
            return list;
        }

        /// <summary>
        /// In quotes mode, each keyword is added with a leading space, even into an empty box:
        /// adding "red" and then "blue sky" gives ` red "blue sky"`. In other modes the delimiter
        /// string plus a space goes between keywords, and none goes before the first: with
        /// delimiter D, adding "a" and then "b" gives "aD b".
        /// </summary>
        private bool addKeywordToTextBox(string keywordValue)
        {
            bool success = true;

            try {

                if (_keywordDelim == Utils.KeyWordDelimiter.KeywordsInQuotes)
                {
                    // The space test uses the trimmed value, but the untrimmed value is the one
                    // that gets wrapped in quotes.
                    if (keywordValue.Trim().Contains(" "))
                    {
                        keywordValue = '"' + keywordValue + '"';
                    }
                    txtKeywords.Text += (' ' + keywordValue);
                }
                else
                {
                    string delim = Utils.IsBlank(txtKeywords.Text) ? "" : Utils.GetDelimiterString(_keywordDelim) + ' ';
                    txtKeywords.Text += delim + keywordValue;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Unable to add keyword - " + keywordValue);
                success = false;
            }

            return success;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            this.TextChanged?.Invoke(this, e);
        }
    }
}
