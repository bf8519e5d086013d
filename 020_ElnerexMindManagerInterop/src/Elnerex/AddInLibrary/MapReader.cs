using System;
using System.Collections.Generic;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    /// <summary>Reads and writes a host map (document) through the interop.</summary>
    internal sealed partial class MapReader : IMapWriter
    {
        internal MapReader(ApplicationWrapper application, Mm.Document document)
        {
            Application = application;
            Document = document;
        }

        internal ApplicationWrapper Application { get; }
        internal Mm.Document Document { get; private set; }

        public MapType Type => MmUtils.ToMapType(Document.Type);

        public bool Browsable => Document != null && Document.IsValid;

        public ITopicReader CentralTopic => new TopicReader(this, Document.CentralTopic);

        public IEnumerable<ITopicReader> SelectedTopics =>
            Document.Selection.OfType<Mm.Topic>().Select(t => (ITopicReader)new TopicReader(this, t)).ToList();

        public bool HasSelectedTopics() => Document.Selection.OfType<Mm.Topic>().Any();

        public IMapObject FindMapObject(string id)
        {
            Mm.Topic topic = FindTopic(Document.CentralTopic, id);
            return topic != null ? new TopicReader(this, topic) : null;
        }

        private static Mm.Topic FindTopic(Mm.Topic root, string id)
        {
            if (root.Guid == id)
                return root;
            return root.AllSubTopics.OfType<Mm.Topic>().FirstOrDefault(t => t.Guid == id);
        }

        public IAttributes Attributes(string namespaceUri) => new Attributes(Document.GetAttributes(namespaceUri));

        public void Dispose()
        {
            Document = null;
        }
    }

    /// <summary>Reads and writes a host topic through the interop.</summary>
    internal sealed partial class TopicReader : ITopicWriter, INotes
    {
        internal TopicReader(MapReader map, Mm.Topic topic)
        {
            Map = map;
            Topic = topic;
        }

        internal MapReader Map { get; }
        internal Mm.Topic Topic { get; private set; }

        public string Id => Topic.Guid;
        public MapObjectType ObjectType => MapObjectType.Topic;

        public string Text
        {
            get => Topic.Text;
            set => Topic.Text = value;
        }

        public TopicType Type
        {
            get
            {
                if (Topic.IsCentralTopic)
                    return TopicType.CentralTopic;
                Mm.Topic parent = Topic.ParentTopic;
                return parent != null && parent.IsCentralTopic ? TopicType.MainTopic : TopicType.Subtopic;
            }
        }

        public IEnumerable<ITopicReader> SubTopics =>
            Topic.SubTopics.OfType<Mm.Topic>().Select(t => (ITopicReader)new TopicReader(Map, t)).ToList();

        public ITopicWriter CreateSubTopic(string text)
        {
            Mm.Topic topic = Topic.AddSubTopic(text);
            return topic != null ? new TopicReader(Map, topic) : null;
        }

        public IAttributes Attributes(string namespaceUri) => new Attributes(Topic.GetAttributes(namespaceUri));

        /// <summary>The topic's notes in the format asked for; empty text when the topic has none.</summary>
        public TopicData.NoteInfo GetNote(FormattedTextType type)
        {
            Mm.Notes notes = Topic.Notes;
            if (notes == null || notes.IsEmpty)
                return new TopicData.NoteInfo { Type = type, Text = string.Empty };
            string text;
            switch (type)
            {
                // The host's formatted notes are XHTML: rich text reads them too.
                case FormattedTextType.RichText:
                case FormattedTextType.Html:
                    text = notes.TextXHTML;
                    break;
                default:
                    text = notes.Text;
                    break;
            }
            return new TopicData.NoteInfo { Type = type, Text = text };
        }

        /// <summary>Writes the notes: each in its format, the first one replacing what the topic had.</summary>
        public void SetNotes(List<TopicData.NoteInfo> notes)
        {
            Mm.Notes hostNotes = Topic.Notes;
            bool first = true;
            foreach (TopicData.NoteInfo note in notes ?? new List<TopicData.NoteInfo>())
            {
                switch (note.Type)
                {
                    case FormattedTextType.RichText:
                        if (first) hostNotes.TextRTF = note.Text; else hostNotes.AppendRtf(note.Text);
                        break;
                    case FormattedTextType.Html:
                        hostNotes.TextXHTML = note.Text;
                        break;
                    default:
                        if (first) hostNotes.Text = note.Text; else hostNotes.Insert(note.Text);
                        break;
                }
                first = false;
            }
            hostNotes.Commit();
        }


        public void Dispose()
        {
            Topic = null;
        }
    }

    /// <summary>An attribute namespace of a host topic or map.</summary>
    internal sealed class Attributes : IAttributes
    {
        internal Attributes(Mm.CustomAttributes attributes)
        {
            Raw = attributes;
        }

        internal Mm.CustomAttributes Raw { get; private set; }

        public string GetValue(string name) => Raw.HasAttribute(name) ? Raw.GetAttributeValue(name) : null;

        public void SetValue(string name, string value) => Raw.SetAttributeValue(name, value);

        /// <summary>Deletes the attribute; true when it is gone.</summary>
        public bool Delete(string name)
        {
            if (Raw.HasAttribute(name))
                Raw.DeleteAttribute(name);
            return !Raw.HasAttribute(name);
        }

        public void Dispose()
        {
            Raw = null;
        }
    }
}
