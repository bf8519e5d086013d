using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Elnerex.AddInLibrary.Data;
using Mm = Elnerex.MindManager.Interop;
using MmDirectory = Elnerex.MindManager.Interop.MmDirectory;

namespace Elnerex.AddInLibrary
{
    // The members of the application, map and topic readers that the Word add-in (024) calls, written from its
    // callers over the host interop.

    public partial class FormatValue<T>
    {
        /// <summary>True when the topic sets its own value.</summary>
        public bool HasValue => IsCustom;

        /// <summary>The topic's own value when set, else the style's default.</summary>
        public T ValueOrDefault => IsCustom ? Value : Default;
    }

    public partial class DisposableCollection<T>
    {
        /// <summary>The items (setting replaces them).</summary>
        public IEnumerable<T> Items
        {
            get => this;
            protected set
            {
                List<T> items = value?.ToList() ?? new List<T>();
                Clear();
                AddRange(items);
            }
        }
    }

    /// <summary>Renders a picture of the map (or of the topics added) for an export.</summary>
    public interface IGraphicExport : IDisposable
    {
        bool RenderHiddenSubtopics { get; set; }
        void AddTopic(ITopicReader topic, int level);
        /// <summary>A PNG picture of the map of about that size in pixels.</summary>
        Stream GetZoomedImage(double zoom, bool transparent, int width, int height);
    }

    public interface IBoundary : IMapObject
    {
        ITopicReader ParentTopic { get; }
    }

    public interface IBackgroundObject : IMapObject
    {
        string Name { get; }
    }

    public partial interface IMapObject
    {
        MapObjectType MapObjectType { get; }
    }

    public partial interface IRelationship
    {
        bool IsValid { get; }
        IEnumerable<ITopicReader> CalloutTopics { get; }
        IEnumerable<ITopicReader> AllCalloutTopics { get; }
    }

    public partial interface ITopicImage
    {
        bool HasImage { get; }
        /// <summary>Whether the topic shows its picture as a thumbnail.</summary>
        bool Thumbnail { get; }
        /// <summary>Picture sizes in millimetres.</summary>
        SizeF SourceSize { get; }
        SizeF SizeInTopic { get; }
        Stream GetImage(bool original);
    }

    public partial interface INotes
    {
        bool IsEmpty { get; }
        FontWithDefault Font { get; }
    }

    public partial interface IApplicationOptions
    {
        MeasurementUnits MeasurementUnits { get; }
        /// <summary>The folder of the outline print templates (*.dot).</summary>
        string OutlinePrintTemplateDirectory { get; }
    }

    public partial interface IMapReader
    {
        string FullName { get; }
        IEnumerable<ITopicReader> AllFloatingTopics { get; }
        ITopicReader FindTopic(string id);
        Stream GetTopicIconImage(string topicId, string signature);
        Stream GetPriorityIconImage(Priority priority);
        Stream GetProgressIconImage(int progress);
        IGraphicExport GraphicExport { get; }
    }

    public partial interface ITopicReader
    {
        IMapReader Map { get; }
        /// <summary>Whether the map's filter hides the topic.</summary>
        bool Filtered { get; }
        /// <summary>The topic's text with its numbering prefix.</summary>
        string AllText { get; }
        /// <summary>The subtopics, those the filter hides too.</summary>
        IEnumerable<ITopicReader> AllSubTopics { get; }
        IEnumerable<ITopicReader> AllCalloutTopics { get; }
        IEnumerable<TopicData.TaskInfo.Dependency> AllDependencies { get; }
        IEnumerable<AttachmentInfo> Attachments { get; }
        Stream GetAttachment(string id);
        bool HasTaskInfo { get; }
        bool HasComments { get; }
        bool HasHyperlinks { get; }
        bool HasAttachments { get; }
    }

    internal sealed partial class ApplicationOptions
    {
        /// <summary>Inches where the region does not use the metric system.</summary>
        public MeasurementUnits MeasurementUnits => RegionInfo.CurrentRegion.IsMetric ? MeasurementUnits.Millimeters : MeasurementUnits.Inches;

        public string OutlinePrintTemplateDirectory => System.IO.Path.Combine(m_app.GetPath(MmDirectory.mmDirectoryLocal), "Templates", "Outline Print");
    }

    internal sealed partial class MapReader
    {
        public string FullName => Document.FullName;

        public IEnumerable<ITopicReader> AllFloatingTopics => FloatingTopics;

        public ITopicReader FindTopic(string id)
        {
            Mm.Topic topic = FindTopic(Document.CentralTopic, id)
                ?? Document.FloatingTopics.OfType<Mm.Topic>().SelectMany(t => new[] { t }.Concat(t.AllSubTopics.OfType<Mm.Topic>())).FirstOrDefault(t => t.Guid == id);
            return topic != null ? new TopicReader(this, topic) : null;
        }

        /// <summary>A topic's own icon has no picture of its own in the host: the group's picture stands for it.</summary>
        public Stream GetTopicIconImage(string topicId, string signature) => GetGroupIconImage(string.Empty, signature) ?? WordImages.Blank();

        public Stream GetPriorityIconImage(Priority priority) => WordImages.Blank();

        public Stream GetProgressIconImage(int progress) => WordImages.Blank();

        public IGraphicExport GraphicExport => new MapGraphicExport(this);
    }

    internal sealed partial class TopicReader : ITopicImage
    {
        IMapReader ITopicReader.Map => Map;

        public MapObjectType MapObjectType => ObjectType;

        public bool Filtered => false;

        public string AllText => string.IsNullOrEmpty(NumberingPrefix) || Topic.IsCentralTopic ? Text : NumberingPrefix + " " + Text;

        public IEnumerable<ITopicReader> AllSubTopics => SubTopics;

        public IEnumerable<ITopicReader> AllCalloutTopics => CalloutTopics;

        public IEnumerable<TopicData.TaskInfo.Dependency> AllDependencies => Task?.Dependencies ?? new List<TopicData.TaskInfo.Dependency>();

        public IEnumerable<AttachmentInfo> Attachments =>
            (Topic.Attachments?.Cast<Mm.Attachment>() ?? Enumerable.Empty<Mm.Attachment>())
                .Select(a => new AttachmentInfo { Id = a.Guid, FileName = a.FileName }).ToList();

        public Stream GetAttachment(string id)
        {
            Mm.Attachment attachment = Topic.Attachments?.Cast<Mm.Attachment>().FirstOrDefault(a => a.Guid == id);
            return attachment != null ? new MemoryStream(File.ReadAllBytes(attachment.Download())) : null;
        }

        public bool HasTaskInfo
        {
            get
            {
                TopicData.TaskInfo task = Task;
                return task.Priority != null || task.Progress != null || task.StartDate != null || task.DueDate != null
                    || task.Milestone == true || task.Resources.Any();
            }
        }

        public bool HasComments => Comments.Any();
        public bool HasHyperlinks => Hyperlinks.Any();
        public bool HasAttachments => Attachments.Any();

        public bool IsEmpty => Topic.Notes == null || Topic.Notes.IsEmpty;

        FontWithDefault INotes.Font => new FontWithDefault();

        public bool HasImage => Topic.Image != null;
        public bool Thumbnail => Topic.Image?.IsThumbnail ?? false;
        public SizeF SourceSize => Topic.Image is Mm.Image image ? new SizeF(image.RealWidth, image.RealHeight) : SizeF.Empty;
        public SizeF SizeInTopic => Topic.Image is Mm.Image image ? new SizeF(image.Width, image.Height) : SizeF.Empty;

        /// <summary>The topic's picture as PNG (the source picture when original), or null when it has none.</summary>
        public Stream GetImage(bool original)
        {
            Mm.Image image = Topic.Image;
            if (image == null)
                return null;
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            try
            {
                if (original)
                    image.SaveSourceImage(path, Mm.MmGraphicType.mmGraphicTypePng);
                else
                    image.Save(path, Mm.MmGraphicType.mmGraphicTypePng);
                return new MemoryStream(File.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    /// <summary>
    /// The map's picture. Drawing a map is the host's renderer's work: this plain stand-in draws the topics' text as
    /// an indented outline on a white picture.
    /// </summary>
    internal sealed class MapGraphicExport : IGraphicExport
    {
        private readonly MapReader m_map;
        private readonly List<ITopicReader> m_topics = new List<ITopicReader>();

        internal MapGraphicExport(MapReader map)
        {
            m_map = map;
        }

        public bool RenderHiddenSubtopics { get; set; }

        public void AddTopic(ITopicReader topic, int level) => m_topics.Add(topic);

        public Stream GetZoomedImage(double zoom, bool transparent, int width, int height)
        {
            var lines = new List<string>();
            void Walk(ITopicReader topic, int depth)
            {
                lines.Add(new string(' ', depth * 4) + topic.Text);
                foreach (ITopicReader sub in topic.SubTopics)
                    Walk(sub, depth + 1);
            }
            foreach (ITopicReader topic in m_topics.Any() ? m_topics : new List<ITopicReader> { m_map.CentralTopic })
                Walk(topic, 0);

            // A small picture of the same proportions: the outline needs no more pixels than that.
            double scale = Math.Min(1.0, 800.0 / Math.Max(1, width));
            int w = Math.Max(1, (int)(width * scale)), h = Math.Max(1, (int)(height * scale));
            using (var bitmap = new Bitmap(w, h))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font(FontFamily.GenericSansSerif, 12f, GraphicsUnit.Pixel))
            {
                graphics.Clear(Color.White);
                for (int i = 0; i < lines.Count; i++)
                    graphics.DrawString(lines[i], font, Brushes.Black, 10, 10 + i * 16);
                var stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return stream;
            }
        }

        public void Dispose()
        {
            m_topics.Clear();
        }
    }

    /// <summary>Pictures the host draws for markers (priority, progress): blank placeholders.</summary>
    internal static class WordImages
    {
        internal static Stream Blank()
        {
            using (var bitmap = new Bitmap(16, 16))
            {
                var stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return stream;
            }
        }
    }
}

namespace Elnerex.AddInLibrary.Data
{
    public enum MeasurementUnits { Inches, Millimeters, Centimeters, Points }

    public partial class FileDialog
    {
        /// <summary>Whether the dialog offers the host's remote places (the stand-in host has none to offer).</summary>
        public bool RemotePlacesEnabled { get; set; } = true;
    }

    public partial class FontRange
    {
        /// <summary>The first and the last character of the run (inclusive).</summary>
        public int From { get => Start; set => Start = value; }
        public int To { get => Start + Length - 1; set => Length = value - Start + 1; }
        public System.Drawing.Color? TextColor { get => Color; set => Color = value; }
    }

    public partial class TopicData
    {
        public partial class Hyperlink
        {
            /// <summary>The guid of the topic the link points at (in this map when Address is empty).</summary>
            public string TargetTopicId { get; set; }
        }

        public partial class Property
        {
            /// <summary>The value as the map shows it.</summary>
            public string DisplayValue => Value is DateTime date ? date.ToString("d", CultureInfo.CurrentCulture) : Convert.ToString(Value, CultureInfo.CurrentCulture);
        }

        public partial class Resource
        {
            public double? Rate { get; set; }
            public RateUnit RateUnit { get; set; }
        }

        public partial class NoteInfo
        {
            /// <summary>True when the note holds (X)HTML (an empty note holds none).</summary>
            public bool IsHTML => Type != FormattedTextType.Plain && !string.IsNullOrEmpty(Text);

            /// <summary>The note's formatted text (empty when it is kept in the file of FormattedTextPath).</summary>
            public string FormattedText => IsHTML ? Text : string.Empty;

            public string FormattedTextPath { get; set; }
        }
    }
}
