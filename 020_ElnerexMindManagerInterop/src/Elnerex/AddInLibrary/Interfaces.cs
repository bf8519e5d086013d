using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FileDialog = Elnerex.AddInLibrary.Data.FileDialog;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.AddInLibrary
{
    /// <summary>The host application as the add-ins see it.</summary>
    public partial interface IApplication : IDisposable
    {
        IMapReader ActiveMap { get; }
        IFeedbackManager FeedbackManager { get; }
        IApplicationOptions ApplicationOptions { get; }
        IMapReader RawMapToMap(Elnerex.MindManager.Interop.Document document);
        IMapObject RawObjectToMapObject(object mapObject);
        T CreateCommand<T>(string progId, string internalName) where T : InteractiveCommand;
        InteractiveImportFilter CreateImportFilter(string description, string[] extensions);
        InteractiveExportFilter CreateExportFilter(string description, string[] extensions);
        FileDialog GetFileDialog(FileDialogType type);
    }

    public interface IApplicationWindows
    {
        IWin32Window MainWindow { get; }
    }

    public partial interface IApplicationOptions : IDisposable
    {
    }

    public partial interface IMapObject : IDisposable
    {
        string Id { get; }
        MapObjectType ObjectType { get; }
    }

    public partial interface IMapReader : IDisposable
    {
        MapType Type { get; }
        bool Browsable { get; }
        ITopicReader CentralTopic { get; }
        IEnumerable<ITopicReader> SelectedTopics { get; }
        bool HasSelectedTopics();
        IMapObject FindMapObject(string id);
        IGroupReader GetIconsGroup(string groupId);
        IGroupReader GetTagsGroup(string groupId);
    }

    public partial interface IMapWriter : IMapReader
    {
        IAttributes Attributes(string namespaceUri);
    }

    public partial interface ITopicReader : IMapObject
    {
        string Text { get; }
        TopicType Type { get; }
        IEnumerable<ITopicReader> SubTopics { get; }
    }

    public partial interface ITopicWriter : ITopicReader
    {
        new string Text { get; set; }
        ITopicWriter CreateSubTopic(string text);
        IAttributes Attributes(string namespaceUri);
        new string BusinessTooltip { get; set; }
        new string BusinessTypeUri { get; set; }
        new string BusinessTypeVariationUri { get; set; }
    }

    public partial interface IGroupReader : IDisposable
    {
    }

    /// <summary>The attributes of one namespace of a topic or a map.</summary>
    public interface IAttributes : IDisposable
    {
        string GetValue(string name);
        void SetValue(string name, string value);
        bool Delete(string name);
    }

    /// <summary>A topic's notes (implemented by the topic readers and writers).</summary>
    public partial interface INotes
    {
        TopicData.NoteInfo GetNote(FormattedTextType type);
        void SetNotes(List<TopicData.NoteInfo> notes);
    }

    public partial interface ITopicImage : IDisposable
    {
    }

    public partial interface IRelationship : IMapObject
    {
    }
}
