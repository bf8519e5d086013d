/*
 * Accumulates plain text line by line, with each line prefixed by a count of spaces and followed
 * by a chosen number of newline strings; ToString returns everything appended so far.
 */
using System;
using System.Text;

namespace TelmeTro
{
    public class SimpleTextBuilder
    {
        private StringBuilder summaryBuilder = new StringBuilder();
        private string _newlineString = Environment.NewLine.ToString();

        public SimpleTextBuilder() { }

        public SimpleTextBuilder(string newlineString)
        {
            _newlineString = newlineString;
        }

        public override String ToString()
        {
            return summaryBuilder.ToString();
        }

        public void addTextLine(string text, int newLineCount)
        {
            addTextLine(text, newLineCount, 0);
        }

        public void addTextLine(string text, int newLineCount, int indentCount)
        {
            // Example: ("a", 2, 3) appends three spaces, then "a", then two newline strings; a
            // negative indentCount makes StringBuilder.Append throw.
            summaryBuilder.Append(" ".ToCharArray()[0], indentCount);
            summaryBuilder.Append(text);
            for (int i = 0; i < newLineCount; i++)
            {
                summaryBuilder.Append(_newlineString);
            }
        }
    }
}
