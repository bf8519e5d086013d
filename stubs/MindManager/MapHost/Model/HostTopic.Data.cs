// Stands in for the host's Topic: the lines MapHost prints for a topic's data. Add a line here when the
// stand-in starts holding more (attributes, properties, task fields, markers, links).
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.MindManager.Host
{
    public partial class HostTopic
    {
        public IEnumerable<string> DataLines()
        {
            if (NotesText.Length > 0) yield return "notes: " + NotesText;
            foreach (string line in Attributes.Lines()) yield return "attribute: " + line;
            foreach (var icon in StockIcons) yield return "icon: " + icon;
            if (ImagePath.Length > 0) yield return "image: " + System.IO.Path.GetFileName(ImagePath);
            foreach (string line in HostTask.Lines()) yield return line;
            CalculateFormulas();
            foreach (HostProperty property in HostBusiness.Properties) yield return "property: " + property.Name + "=" + property.DisplayValue;
            foreach (HostFormula formula in FormulaItems) yield return "formula: " + formula.Text;
            foreach (string label in HostTextLabels.Labels) yield return "text label: " + label;
            foreach (HostReviewComment comment in CommentItems) yield return "comment: " + comment.AuthorName + ": " + comment.Text;
            foreach (HostRelationship relationship in HostDocument.HostRelationshipItems.Where(r => r.ConnectedObject1 == (object)this))
                yield return "relationship: " + ((HostTopic)relationship.ConnectedObject2).Text;
            foreach (HostTopic callout in CalloutItems) yield return "callout: " + callout.Text;
            foreach (HostHyperlink link in HostHyperlinkItems) yield return "hyperlink: " + link.Line;
            foreach (HostAttachment attachment in HostAttachmentItems) yield return "attachment: " + attachment.SourcePath;
            if (HostBusiness.BusinessTypeUri.Length > 0) yield return "business type: " + HostBusiness.BusinessTypeUri;
            if (IsFloating) yield return "floating topic";
        }
    }
}
