// Stands in for the host's Topic: its formulas (a SUM roll-up's result the host computes into the result
// property), review comments, image and callout topics, in memory (outline lines "formula:", "comment:",
// "image:", "callout:").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostTopic
    {
        public List<HostFormula> FormulaItems { get; } = new List<HostFormula>();
        public Formulas Formulas => new HostFormulas(this);
        public List<HostReviewComment> CommentItems { get; } = new List<HostReviewComment>();
        public ReviewComments ReviewComments => new HostReviewComments(CommentItems);
        private HostImage _image;
        public Image Image => ImagePath.Length > 0 ? (_image ?? (_image = new HostImage(this))) : null;
        /// <summary>The callout topics attached to the topic (not among its subtopics).</summary>
        public List<HostTopic> CalloutItems { get; } = new List<HostTopic>();
        public Topics AllCalloutTopics => new HostTopics(CalloutItems);

        /// <summary>The texts of the topics an outline's "relationship:" lines connect the topic to.</summary>
        public List<string> RelationshipTargets { get; } = new List<string>();

        /// <summary>Adds the relationships the outline named, once all its topics are read.</summary>
        public static void ConnectRelationships(HostDocument document)
        {
            var topics = new[] { document.HostCentralTopic }.Concat(document.HostFloatingTopics)
                .SelectMany(t => new[] { t }.Concat(t.AllSubTopics.Cast<HostTopic>())).ToList();
            foreach (HostTopic topic in topics)
            {
                foreach (string target in topic.RelationshipTargets)
                    topic.AllRelationships.AddToTopic(topics.FirstOrDefault(t => t.Text == target)
                        ?? throw new System.IO.InvalidDataException("A relationship line names no topic of the map: " + target));
                topic.RelationshipTargets.Clear();
            }
        }

        private static readonly Regex s_sum = new Regex(@"^\[(.+)\]\s*=\s*SUM\(Descendants\[(.+)\]\)$", RegexOptions.IgnoreCase);

        /// <summary>Sets each SUM roll-up's result property to the sum of the descendants' values of its property.</summary>
        public void CalculateFormulas()
        {
            foreach (HostFormula formula in FormulaItems)
            {
                Match match = s_sum.Match(formula.Text.Trim());
                if (!match.Success) continue;
                double sum = AllSubTopics.Cast<HostTopic>()
                    .SelectMany(t => t.HostBusiness.Properties.Where(p => string.Equals(p.Name, match.Groups[2].Value, StringComparison.OrdinalIgnoreCase)))
                    .Sum(p => double.TryParse(Convert.ToString(p.Value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0);
                HostBusiness.SetCustomPropertyValue(match.Groups[1].Value, sum);
            }
        }
    }

    public class HostFormula : Formula
    {
        private readonly HostTopic _topic;
        public HostFormula(HostTopic topic, string text) { _topic = topic; Text = text; }
        public string Text { get; }
        public void Delete() => _topic.FormulaItems.Remove(this);
    }

    public class HostFormulas : Formulas
    {
        private readonly HostTopic _topic;
        public HostFormulas(HostTopic topic) { _topic = topic; }
        public IEnumerator GetEnumerator() => _topic.FormulaItems.ToList().GetEnumerator();

        public Formula Add(string pFormula)
        {
            var formula = new HostFormula(_topic, pFormula);
            _topic.FormulaItems.Add(formula);
            _topic.CalculateFormulas();
            return formula;
        }
    }

    public class HostReviewComment : ReviewComment
    {
        public HostReviewComment(string text, string author) { Text = text; AuthorName = author ?? ""; }
        public string Text { get; }
        public string AuthorName { get; }
    }

    public class HostReviewComments : ReviewComments
    {
        private readonly List<HostReviewComment> _items;
        public HostReviewComments(List<HostReviewComment> items) { _items = items; }
        public int Count => _items.Count;
        public bool IsValid => true;
        public IEnumerator GetEnumerator() => _items.ToList().GetEnumerator();

        public ReviewComment Add(string pText, string pAuthorName = "", DateTime Date = default(DateTime))
        {
            var comment = new HostReviewComment(pText, pAuthorName);
            _items.Add(comment);
            return comment;
        }

        public void RemoveAll() => _items.Clear();
    }

    /// <summary>A topic's image: the picture file it was made from (ImagePath); sizes in millimetres at 96 dpi.</summary>
    public class HostImage : Image
    {
        private readonly HostTopic _topic;
        public HostImage(HostTopic topic) { _topic = topic; }

        private System.Drawing.SizeF RealSize
        {
            get
            {
                using (var picture = System.Drawing.Image.FromFile(_topic.ImagePath))
                    return new System.Drawing.SizeF(picture.Width * 25.4f / 96, picture.Height * 25.4f / 96);
            }
        }

        private float? _width, _height;
        public float Width { get => _width ?? RealSize.Width; set => _width = value; }
        public float Height { get => _height ?? RealSize.Height; set => _height = value; }
        public float RealWidth => RealSize.Width;
        public float RealHeight => RealSize.Height;
        public bool IsThumbnail { get; set; }

        public void Save(string pPath, MmGraphicType graphicType) => SaveSourceImage(pPath, graphicType);

        /// <summary>Writes the picture in the graphic type (PNG unless JPEG or BMP is asked).</summary>
        public void SaveSourceImage(string pPath, MmGraphicType graphicType)
        {
            using (var picture = System.Drawing.Image.FromFile(_topic.ImagePath))
                picture.Save(pPath, graphicType == MmGraphicType.mmGraphicTypeJpeg ? System.Drawing.Imaging.ImageFormat.Jpeg
                    : graphicType == MmGraphicType.mmGraphicTypeBmp ? System.Drawing.Imaging.ImageFormat.Bmp : System.Drawing.Imaging.ImageFormat.Png);
        }

        public void Delete() => _topic.ImagePath = "";
    }
}
