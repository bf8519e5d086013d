/*
 * Copies the events of a NestedActivityReporter into the standard log. The constructor subscribes
 * to the added, updated and removed events. Each event becomes one XML-like element, where
 * attributes carry parent path, key, message type, start, end, duration and append, and the body
 * holds the message text. The handlers are not unsubscribed here, so the nested reporter keeps
 * this object reachable while it lives.
 */
using System.Text;
using System;

namespace TelmeTro
{
  public class NestedLogReporter
  {
    private NestedActivityReporter _nestedReporter;
    private int _maxLogFilesToCreate = 5;

    public static readonly string AddMessageTag = "AddMessage";
    public static readonly string UpdateMessageTag = "UpdateMessage";
    public static readonly string RemoveMessageTag = "RemoveMessage";

    public static readonly string ParentPathTag = "ParentPath";
    public static readonly string KeyTag        = "Key";
    public static readonly string StartTag      = "Start";
    public static readonly string MessageTypeTag= "MSGType";
    public static readonly string EndTag        = "End";
    public static readonly string DurationTag   = "Duration";
    public static readonly string AppendTag     = "Append";

    public NestedLogReporter(NestedActivityReporter nestedReporter)
    {
      _nestedReporter = nestedReporter;
      _nestedReporter.MessageAdded   += new NestedActivityReporter.MessageAddedHandler(nestedActivityReporter_MessageAdded);
      _nestedReporter.MessageRemoved += new NestedActivityReporter.MessageRemovedHandler(nestedActivityReporter_MessageRemoved);
      _nestedReporter.MessageUpdated += new NestedActivityReporter.MessageUpdatedHandler(nestedActivityReporter_MessageUpdated);
    }

    public void Reset()
    {

    }

    public int MaxLogFilesToCreate
    {
      get { return _maxLogFilesToCreate; }
      // Values above 100 are capped at 100; smaller values, zero and negatives included, are
      // stored as given.
      set
      {
        if (value > 100)
        {
          _maxLogFilesToCreate = 100;
        }
        else
        {
          _maxLogFilesToCreate = value;
        }
      }
    }

    /// <summary>
    /// The startTimed flag is dropped, and the timestamp is logged as Start.
    /// </summary>
    private void nestedActivityReporter_MessageAdded(string parentKey, string key, string message, ReporterMessageType messageType, DateTime timeStamp, bool startTimed)
    {
      addMessage(parentKey, key, message, messageType, timeStamp);
    }

    private void nestedActivityReporter_MessageUpdated(string parentKey, string key, string message, ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration, bool append)
    {
      updateMessage(parentKey, key, message, messageType, start, end, duration, append);
    }

    /// <summary>
    /// Removal events carry only a key, so the entry is logged with an empty parent path.
    /// </summary>
    private void nestedActivityReporter_MessageRemoved(string key)
    {
      removeMessage("", key);
    }

    /// <summary>
    /// Attributes are written in a fixed order with no space between them, for example
    /// &lt;AddMessage ParentPath="p"Key="k"Start="…"MSGType="…"End=""Duration=""Append="False"&gt;.
    /// </summary>
    private void appendEntryPrefix(StringBuilder sb, string elementName, string parentPath, string key, string messageType, string start, string end, string duration, string append)
    {
      sb.Append("<" + elementName + " ");

      addProperty(sb, ParentPathTag, parentPath);
      addProperty(sb, KeyTag, key);
      addProperty(sb, StartTag, start);
      addProperty(sb, MessageTypeTag, messageType);
      addProperty(sb, EndTag, end);
      addProperty(sb, DurationTag, duration);
      addProperty(sb, AppendTag, append);

      sb.Append(">");
    }

    private void addProperty(StringBuilder sb, string propName, string propValue)
    {
      sb.Append(propName + "=\"" + propValue + "\"");
    }

    /// <summary>
    /// DateTime.ToString without a format follows the current culture, and the message text comes
    /// directly after the opening tag.
    /// </summary>
    private void updateMessage(string parentPath, string key, string message, ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration, bool append)
    {
      var xmlBuilder = new StringBuilder();
      appendEntryPrefix(xmlBuilder, UpdateMessageTag, parentPath, key, messageType.ToString(), start.ToString(), end.ToString(), duration.ToString(), append.ToString());
      xmlBuilder.Append(message + "</" + UpdateMessageTag + ">");
      Logging.Log(xmlBuilder.ToString());
    }

    /// <summary>
    /// An added entry has an empty End and Duration, and Append is False.
    /// </summary>
    private void addMessage(string parentPath, string key, string message, ReporterMessageType messageType, DateTime start)
    {
      var xmlBuilder = new StringBuilder();
      appendEntryPrefix(xmlBuilder, AddMessageTag, parentPath, key, messageType.ToString(), start.ToString(), "", "", false.ToString());
      xmlBuilder.Append(message + "</" + AddMessageTag + ">");
      Logging.Log(xmlBuilder.ToString());
    }

    /// <summary>
    /// A removal entry fills only ParentPath and Key and has an empty body.
    /// </summary>
    private void removeMessage(string parentPath, string key)
    {
      var xmlBuilder = new StringBuilder();
      appendEntryPrefix(xmlBuilder, RemoveMessageTag, parentPath, key, "", "", "", "", "");
      xmlBuilder.Append("</" + RemoveMessageTag + ">");
      Logging.Log(xmlBuilder.ToString());
    }

  }
}
