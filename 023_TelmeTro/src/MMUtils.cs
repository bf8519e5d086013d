// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using Elnerex.MindManager.Interop;

namespace TelmeTro
{
    /// <summary>
    /// The add-in's helpers for the host: selection, maps by identifier, the add-in's attribute
    /// namespace and folders. (Members still missing: see the build errors naming MMUtils.)
    /// </summary>
    public static partial class MMUtils
    {
        /// <summary>The map-part topic variations (business-topic states) a map part shows.</summary>
        /// <summary>Matches a grouping topic by the definition string it stores (TopicAttrs.GroupingDefinition).</summary>
        public class GroupingDefinitionComparer
        {
            public bool Matches(Elnerex.MindManager.Interop.Topic topic, string definition)
            {
                return MMHelpers.MMTopic.GetTopicAttrVal(topic, MMHelpers.MMTopic.TopicAttrs.GroupingDefinition) == definition;
            }
        }

        public enum SPMapPartVariation { None, Normal, Busy, Waiting, Cancel, Error, Deleted }

        /// <summary>The add-in's folders under its data folder.</summary>
        public enum SPAIDirectory { Root, Logging, AppResources, Images, Groupings }

        /// <summary>The custom-attribute namespace that holds the add-in's topic data.</summary>
        public const string SpaiAttrNameSpace = "http://www.elnerex.com/MindManager/SharePoint/2007";
        /// <summary>The base of the add-in's business-topic and control-strip uris.</summary>
        public const string BaseAddInUri = "http://www.elnerex.com/MindManager/SharePoint/2007/";

        public static string GetInternalCommandName(string cmdName)
        {
            return "SPAI_" + cmdName.Replace(" ", "").Replace("&", "");
        }

        /// <summary>The add-in's data folder (AppData\TelmeTro\...), created when asked for.</summary>
        public static string GetPath(SPAIDirectory directory, bool create)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TelmeTro");
            if (directory != SPAIDirectory.Root)
            {
                path = Path.Combine(path, directory.ToString());
            }
            if (create && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path + Path.DirectorySeparatorChar;
        }

        /// <summary>The images shipped beside the add-in (images\ next to the dll).</summary>
        public static string GetImagesDirectory()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(MMUtils).Assembly.Location), "images") + Path.DirectorySeparatorChar;
        }

        public static string GetXmlActivityFilePath()
        {
            return GetPath(SPAIDirectory.Logging, true) + "SharePointActivity.xml";
        }

        public static string GetSiteConnectionsFilePath()
        {
            return GetPath(SPAIDirectory.Root, true) + "SiteConnections.xml";
        }

        /// <summary>A map is identified by its document Guid.</summary>
        public static string GetMapIdentifier(Document doc)
        {
            return doc == null ? string.Empty : doc.Guid;
        }

        /// <summary>The open map with the identifier, or null.</summary>
        public static Document GetMap(string mapIdentifier)
        {
            foreach (Document doc in MMAppContext.Instance.MMApp.Documents)
            {
                if (doc.Guid == mapIdentifier)
                {
                    return doc;
                }
                ComUtilities.Release(doc);
            }
            return null;
        }

        public static Topic FindTopicByGuid(string mapIdentifier, string topicGuid)
        {
            return FindTopicByGuid(GetMap(mapIdentifier), topicGuid);
        }

        public static Topic FindTopicByGuid(IDocument map, string topicGuid)
        {
            return map?.Range(MmRange.mmRangeAllTopics, true).FindByGuid(topicGuid) as Topic;
        }

        /// <summary>The child of the parent whose grouping definition matches.</summary>
        public static Topic FindTopic(Topic parent, string definition, GroupingDefinitionComparer comparer)
        {
            foreach (Topic child in parent.AllSubTopics)
            {
                if (comparer.Matches(child, definition))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>The topics selected in the active map (the caller releases them).</summary>
        public static List<Topic> GetSelectedTopics()
        {
            var topics = new List<Topic>();
            Document doc = MMAppContext.Instance.MMApp.ActiveDocument;
            if (doc != null)
            {
                foreach (DocumentObject docObject in doc.Selection)
                {
                    if (docObject is Topic topic)
                    {
                        topics.Add(topic);
                    }
                }
            }
            return topics;
        }

        public static Topic GetSelectedTopic()
        {
            List<Topic> topics = GetSelectedTopics();
            return topics.Count > 0 ? topics[0] : null;
        }

        public static string GetMMAttrVal(CustomAttributes attributes, string attrName)
        {
            return attributes.GetAttributeValue(attrName);
        }

        public static void SetMMAttrVal(CustomAttributes attributes, string attrName, string attrVal)
        {
            attributes.SetAttributeValue(attrName, attrVal);
        }

        public static bool HasMMAttrVal(CustomAttributes attributes, string attrName)
        {
            return attributes.HasAttribute(attrName);
        }
    }
}
