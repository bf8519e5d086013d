/*
 * Supplies the per-topic writer used when printing notes. The returned action writes one section
 * for each topic that has an HTML rich-text note: the topic path, the topic text, a rule and then
 * the note content. The first-page flag lives on the command, so every action from one instance
 * shares it, and only the first topic written skips the page break.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Core.Interfaces;
using Elnerex.MmWordAddIn.Data;
using System;
using System.IO;

namespace Elnerex.MmWordAddIn.Core.Commands
{
    internal class PrintNotesCommand : IInternalPrintCommand
    {
        private bool m_isFirstPage = true;

        public string Name => "PrintNotes";

        public Action<ITopicReader, string> PrintTopic(DocumentWriter writer)
        {
            return new Action<ITopicReader, string>(
                (topicReader, topicPath) =>
                {
                    // Topics without note support, without a rich-text note or with a note that is
                    // not HTML are skipped entirely.
                    var notes = topicReader as INotes;

                    TopicData.NoteInfo note = notes?.GetNote(FormattedTextType.RichText);

                    if (note?.IsHTML == true)
                    {
                        if (m_isFirstPage)
                        {
                            m_isFirstPage = false;
                        }
                        else
                        {
                            writer.AddBreak(BreakType.PageBreak);
                        }

                        writer.CurrentParagraph.StyleName = "Heading 9";

                        writer.AddText(topicPath);
                        writer.EndParagraph(false);

                        writer.CurrentParagraph.StyleName = "Heading 3";

                        writer.AddText(topicReader.Text);
                        writer.EndParagraph(false);

                        writer.AddLine(); // horizontal line
                        writer.EndParagraph(false);

                        writer.AddBreak(BreakType.LineBreak); // new line

                        // Adding note from template
                        writer.CurrentParagraph.StyleName = "Normal";

                        // Inline formatted text wins; when it is null or empty, the HTML is read
                        // from the note's file path instead.
                        string htmlContent = string.IsNullOrEmpty(note.FormattedText)
                                                ? File.ReadAllText(note.FormattedTextPath)
                                                : note.FormattedText;


                        writer.AddHtml(htmlContent, useParagraphStyle: true);
                    }
                });
        }
    }
}
