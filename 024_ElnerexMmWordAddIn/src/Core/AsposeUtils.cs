/*
 * Extension helpers that classify the content of Aspose.Words paragraphs and runs, plus a check of
 * a file on disk for macros. IsEmpty combines two HasText calls with HasNonTextObjects. HasText
 * picks which runs to examine through IsFieldData and IsFieldResult, which walk back over
 * neighbouring runs to the nearest field marker.
 */
using Aspose.Words;
using System;
using System.IO;
using System.Linq;

namespace Elnerex.MmWordAddIn.Core
{
    static class AsposeUtils
    {
        internal static bool HasTable(this Paragraph paragraph)
        {
            // The true argument makes the search deep, so a table nested anywhere under the
            // paragraph counts.
            return paragraph.GetChildNodes(NodeType.Table,true).Any();
        }
        internal static bool HasShape(this Paragraph paragraph)
        {
            return paragraph.GetChildNodes(NodeType.Shape, true).Any();
        }
        internal static bool HasNonTextObjects(this Paragraph paragraph)
        {
            return paragraph.HasShape() || paragraph.HasTable();
        }
        internal static bool HasText(this Paragraph paragraph, bool checkHiddenText, bool allowEmptyFieldResult = true)
        {
            // With checkHiddenText true only hidden or field-code runs are examined, otherwise
            // only visible runs outside field codes. A run counts if its text is non-empty or,
            // when allowEmptyFieldResult is set, if it is a field result even with no text.
            return paragraph.Runs.Cast<Run>().Where(run => checkHiddenText ? run.Font.Hidden || run.IsFieldData() : !run.Font.Hidden && !run.IsFieldData()).Any(
                run => !String.IsNullOrEmpty(run.GetText()) || allowEmptyFieldResult && run.IsFieldResult());
        }
        internal static bool IsEmpty(this Paragraph paragraph)
        {
            // A paragraph is empty only with no visible text, no hidden or field-code text (an
            // empty field result not counting here), and no shape or table.
            return !paragraph.HasText(false) && !paragraph.HasText(true, false) && !paragraph.HasNonTextObjects();
        }
        internal static bool HasMacros(string pathToDocument)
        {
            // A missing file, or any failure while opening or loading it, yields false.
            bool hasMacros = false;
            try
            {
                if (File.Exists(pathToDocument))
                {
                    // FileShare.ReadWrite lets the file be read while another process holds it
                    // open for writing.
                    using (var fileInfo = new FileStream(pathToDocument, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        Document doc = new Document(fileInfo);
                        hasMacros = doc.HasMacros;
                    }
                }
            }
            catch { }

            return hasMacros;
        }
        internal static bool IsFieldData(this Run run)
        {
            bool isFieldData = false;

            try
            {
                // The result is true only if the first non-run sibling before this run is a
                // FieldStart, which places the run in a field's code. Any other node, or reaching
                // the start of the parent, gives false.
                Node prevSibling = run.PreviousSibling;
                while (prevSibling != null && !isFieldData)
                {
                    NodeType type = prevSibling.NodeType;
                    if (type == NodeType.FieldStart)
                    {
                        isFieldData = true;
                    }
                    else if (type != NodeType.Run)
                    {
                        break;
                    }

                    prevSibling = prevSibling.PreviousSibling;
                }
            }
            catch (Exception) { }
            return isFieldData;
        }
        internal static bool IsFieldResult(this Run run)
        {
            bool isFieldResult = false;

            try
            {
                // Same backward walk as IsFieldData, but it looks for the FieldSeparator that
                // comes before a field's displayed result.
                Node prevSibling = run.PreviousSibling;
                while (prevSibling != null && !isFieldResult)
                {
                    NodeType type = prevSibling.NodeType;
                    if (type == NodeType.FieldSeparator)
                    {
                        isFieldResult = true;
                    }
                    else if (type != NodeType.Run)
                    {
                        break;
                    }

                    prevSibling = prevSibling.PreviousSibling;
                }
            }
            catch (Exception) { }
            return isFieldResult;
        }
    }
}
