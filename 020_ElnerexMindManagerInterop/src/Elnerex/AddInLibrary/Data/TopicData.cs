using System;
using System.Collections.Generic;
using Elnerex.Data;

namespace Elnerex.AddInLibrary.Data
{
    /// <summary>
    /// A topic's data as a plain object: what ITopicReader reads from the host's topic and ITopicWriter writes to it.
    /// </summary>
    public partial class TopicData
    {
        public TopicData(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string Text { get; set; }
        public TopicType Type { get; set; }
        public int Level { get; set; }
        public TaskInfo Task { get; set; }
        public List<NoteInfo> Notes { get; set; } = new List<NoteInfo>();
        public List<Comment> Comments { get; set; } = new List<Comment>();
        public List<Property> Properties { get; set; } = new List<Property>();
        public List<Hyperlink> Hyperlinks { get; set; } = new List<Hyperlink>();
        public List<Icon> Icons { get; set; } = new List<Icon>();
        public List<Tag> Tags { get; set; } = new List<Tag>();
        public List<RelationshipInfo> Relationships { get; set; } = new List<RelationshipInfo>();
        /// <summary>The topic's numbering as the map shows it before the text ("1.2"); empty without numbering.</summary>
        public string NumberingPrefix { get; set; }
        public FormatSettings Format { get; set; }

        /// <summary>A formula (roll-up) of a topic and the property that shows its result.</summary>
        public class FormulaInfo
        {
            public string Formula { get; set; }
            public Property Property { get; set; }
        }

        /// <summary>A topic's formatting (colors, font, shape) as an export reads it.</summary>
        public class FormatSettings
        {
            public System.Drawing.Color? FillColor { get; set; }
            public System.Drawing.Color? LineColor { get; set; }
            public System.Drawing.Color? TextColor { get; set; }
            public FontSettings Font { get; set; }
            public bool NoBorderShape { get; set; }
        }

        public class FontSettings
        {
            public string Name { get; set; }
            public float? Size { get; set; }
            public bool? Bold { get; set; }
            public bool? Italic { get; set; }
            public bool? Underline { get; set; }
            public bool? Strikethrough { get; set; }
            public List<FontRange> Ranges { get; set; }
        }

        /// <summary>A custom property of a topic.</summary>
        public partial class Property
        {
            public string Name { get; set; }
            public object Value { get; set; }
            public PropertyFormat Format { get; set; } = PropertyFormat.Text;
            public bool ReadOnly { get; set; }
            public bool Hidden { get; set; }
            public FormattingOptions FormattingOptions { get; set; }


            public class CurrencyFormattingOptions : FormattingOptions
            {
                public string CurrencySymbol { get; set; } = CurrencyFormat.DefaultCurrencySymbol;
                public int DecimalPlaces { get; set; } = CurrencyFormat.DefaultDecimalPlaces;
                public PositiveCurrencyRepresentation PositiveRepresentation { get; set; } = CurrencyFormat.DefaultPositiveRepresentation;
                public NegativeCurrencyRepresentation NegativeRepresentation { get; set; } = CurrencyFormat.DefaultNegativeRepresentation;
            }

            public class PercentageFormattingOptions : FormattingOptions
            {
                public int DecimalPlaces { get; set; }
            }
        }

        /// <summary>A topic's task information.</summary>
        public class TaskInfo
        {
            public DateTime? StartDate { get; set; }
            public DateTime? DueDate { get; set; }
            public Priority? Priority { get; set; }
            public int? Progress { get; set; }
            public bool? Milestone { get; set; }
            public List<Resource> Resources { get; set; } = new List<Resource>();
            public Dictionary<TaskDurationUnit, double> Duration { get; set; }
            public List<Dependency> Dependencies { get; set; } = new List<Dependency>();
            public TaskDurationUnit? DurationUnit { get; set; }
            public Dictionary<TaskDurationUnit, double> Effort { get; set; }
            public TaskDurationUnit? EffortUnit { get; set; }
            public bool? EffortCalculated { get; set; }
            public double? GeneralCost { get; set; }
            public double? ResourcesCost { get; set; }
            public double? TotalCost { get; set; }
            public CurrencyFormat CostFormat { get; set; }

            /// <summary>A task dependency (a relationship between two topics with a dependency type).</summary>
            public class Dependency : RelationshipInfo
            {
                public Dependency(string id) : base(id) { }
                public TaskDependency Type { get; set; }
                public string Object1Text { get; set; }
                public string Object2Text { get; set; }
            }
        }

        public partial class Resource
        {
            public string Name { get; set; }
            public double Cost { get; set; }
            /// <summary>The resource's share of its time on the task (1 = 100 %).</summary>
            public double Load { get; set; } = 1;
        }

        public class Icon
        {
            public string Name { get; set; }
            public string GroupId { get; set; }
            public string Signature { get; set; }
        }

        public class Tag
        {
            public string Name { get; set; }
            public string GroupId { get; set; }
        }

        public partial class Hyperlink
        {
            public string Address { get; set; }
            public string Label { get; set; }
            public string Url { get => Address; set => Address = value; }
            public string Name { get => Label; set => Label = value; }
        }

        public partial class NoteInfo
        {
            public FormattedTextType Type { get; set; }
            public string Text { get; set; }

            private string m_plainText;
            /// <summary>The note as plain text (also when Text holds it in another format).</summary>
            public string PlainText
            {
                get => m_plainText ?? (Type == FormattedTextType.Plain ? Text : null);
                set
                {
                    m_plainText = value;
                    if (Text == null)
                    {
                        Type = FormattedTextType.Plain;
                        Text = value;
                    }
                }
            }

            public void SetText(FormattedTextType type, string text)
            {
                Type = type;
                Text = text;
            }
        }

        public class Comment
        {
            public string Author { get; set; }
            public string Email { get; set; }
            public string Text { get; set; }
            public DateTime? Date { get; set; }
        }
    }

    /// <summary>Formatting of a custom property value (currency, percentage, …).</summary>
    public abstract class FormattingOptions { }
}
