// Written for the build: the rest of MMUtils the part's files call (the first commit lacks the class), from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DraraVan.Columns;
using DraraVan.Connectors;
using Elnerex.MindManager.Interop;
using TelmeTro.Data;
using TelmeTro.MMHelpers;
using TelmeTro.Wizards;

namespace TelmeTro
{
    /// <summary>Which of the map's SharePoint topics are asked for: map parts, or topics synchronized on their own.</summary>
    public enum MapSpTopicType { MapPart, Standalone }

    public static partial class MMUtils
    {
        /// <summary>Reads the value a topic is matched by (its SharePoint ID, its URL).</summary>
        public delegate string GetTopicPropertyCallback(Topic aTopic);

        /// <summary>
        /// Runs the work on the map inside one host transaction (one undo step), on the host's thread
        /// (the add-in's SynchronizationContext) when called from a SharePoint callback.
        /// </summary>
        public static void ExecuteMMTransaction(IDocument map, string undoCaption, Action<IDocument> execute)
        {
            System.Threading.SendOrPostCallback run = state =>
            {
                Transaction transaction = map.NewTransaction(undoCaption);
                transaction.Execute += (Document doc) => execute(doc);
                transaction.Start();
            };
            var context = MMAppContext.Instance.SynchronizationContext;
            if (context != null && System.Threading.SynchronizationContext.Current != context)
                context.Post(run, null);
            else
                run(null);
        }

        /// <summary>The host's "no date" value.</summary>
        public static DateTime GetMMNullDate()
        {
            return DateTime.MinValue;
        }

        public static bool IsMMDateNull(DateTime dt)
        {
            return dt == GetMMNullDate();
        }

        public static string CreateCustomPropUri(string propertyName)
        {
            return BaseAddInUri + "CustomProperties/" + propertyName;
        }

        public static List.ListTypes StringToListType(string listType)
        {
            List.ListTypes result;
            return Enum.TryParse(listType, true, out result) ? result : List.ListTypes.Unknown;
        }

        /// <summary>Task resources are held as one text, separated by commas.</summary>
        public static string[] SplitResources(string resources)
        {
            if (string.IsNullOrEmpty(resources)) return new string[0];
            return resources.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).Where(r => r.Length > 0).ToArray();
        }

        public static string JoinResources(string[] resources)
        {
            return string.Join(", ", resources);
        }

        /// <summary>Different when one holds a resource the other lacks (order and spacing do not count).</summary>
        public static bool AreResourcesCollectionsDifferent(string resources1, string resources2)
        {
            var set1 = new HashSet<string>(SplitResources(resources1), StringComparer.OrdinalIgnoreCase);
            return !set1.SetEquals(SplitResources(resources2));
        }

        /// <summary>The host's priority list index (1 = priority 1) of a task priority; 0 for none.</summary>
        public static int GetPriorityIndex(MmTaskPriority priority)
        {
            return (int)priority;
        }

        /// <summary>The task priority of a 0-based position in a SharePoint priority choice list; none when not in it.</summary>
        public static MmTaskPriority GetPriorityByIndex(int index)
        {
            if (index < 0) return MmTaskPriority.mmTaskPriorityNone;
            return (MmTaskPriority)Math.Min(index + 1, (int)MmTaskPriority.mmTaskPriority9);
        }

        public static bool IsMapEditableFor(IDocument doc)
        {
            return IsMapEditableFor(doc, MmContributorPermissions.mmContributorPermissionsView);
        }

        public static bool IsMapEditableFor(IDocument doc, MmContributorPermissions permissions)
        {
            return doc != null && doc.IsEditableFor(permissions);
        }

        public static bool CanAddMapPart(Document doc)
        {
            return IsMapEditableFor(doc);
        }

        /// <summary>Every edition of the host offers the SharePoint commands.</summary>
        public static bool IsSPEnabledByEdition(Application app)
        {
            return app != null;
        }

        /// <summary>A call the host refused because one of its dialogs is open (RPC_E_CALL_REJECTED).</summary>
        public static bool IsDialogOpenException(Exception exp)
        {
            return exp is COMException && ((COMException)exp).ErrorCode == unchecked((int)0x80010001);
        }

        public static Topic FindTopicByGuid(Topic root, string topicGuid)
        {
            if (root == null) return null;
            if (root.Guid == topicGuid) return root;
            foreach (Topic t in root.AllSubTopics)
            {
                if (t.Guid == topicGuid) return t;
            }
            return null;
        }

        /// <summary>The topic below the root whose value (read by the callback) matches; only direct subtopics unless recursive.</summary>
        public static Topic FindTopicByValue(Topic root, string value, GetTopicPropertyCallback callback, bool recursive)
        {
            foreach (Topic t in recursive ? root.AllSubTopics : root.SubTopics)
            {
                if (callback(t) == value) return t;
            }
            return null;
        }

        /// <summary>The map part the topic belongs to (the nearest map-part parent); null when none.</summary>
        public static Topic GetParentSPAIMapPart(Topic aTopic)
        {
            Topic parent = aTopic.ParentTopic;
            while (parent != null && !parent.IsSPAIMapPart())
            {
                parent = parent.ParentTopic;
            }
            return parent;
        }

        public static SyncDefinition GetSyncDefinition(Topic mapPart)
        {
            string xml = MMTopic.GetTopicAttrVal(mapPart, MMTopic.TopicAttrs.SyncDefinition);
            return string.IsNullOrEmpty(xml) ? null : SyncDefinition.LoadXML(xml);
        }

        /// <summary>Records the site connections of the definition on the map part (their URLs).</summary>
        public static void SetSiteConnectionsProperty(SyncDefinition syncDef, Topic mapPart)
        {
            MMTopic.SetTopicAttrVal(mapPart, MMTopic.TopicAttrs.SiteConnectionID, string.Join(";", syncDef.SiteConnections.Items.Select(sc => sc.SiteUrl)));
        }

        /// <summary>The SharePoint list, site and item a synchronized topic stands for, from its attributes.</summary>
        public static SharePointContext GetSPContext(Topic aTopic)
        {
            var context = new SharePointContext();
            context.SiteURL = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.SiteURL);
            context.SiteID = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.SiteID);
            context.Server = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ServerURL);
            context.ListID = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ListID);
            context.ListURL = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ListURL);
            context.ListType = MMTopic.GetListType(aTopic);
            context.ItemID = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ServerID);
            context.ItemName = aTopic.Title.Text;
            context.FolderPath = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.FolderPath);
            return context;
        }

        /// <summary>The map's map parts, or its topics synchronized on their own.</summary>
        public static List<Topic> GetSPTopics(Document map, MapSpTopicType topicType)
        {
            var topics = new List<Topic>();
            foreach (Topic t in map.Range(MmRange.mmRangeAllTopics, true))
            {
                if (topicType == MapSpTopicType.MapPart ? t.IsSPAIMapPart() : MMTopic.IsStandaloneSynchronizedTopic(t))
                    topics.Add(t);
            }
            return topics;
        }

        public static bool HasSPTopics(Document map)
        {
            return GetSPTopics(map, MapSpTopicType.MapPart).Count > 0 || GetSPTopics(map, MapSpTopicType.Standalone).Count > 0;
        }

        /// <summary>Whether any topic below the map part stands for a SharePoint object.</summary>
        public static bool HasSPTopics(Topic mapPart)
        {
            foreach (Topic t in mapPart.AllSubTopics)
            {
                if (t.IsSynchronizedTopic() || MMTopic.IsSPContainerTopic(t)) return true;
            }
            return false;
        }

        /// <summary>The SharePoint topics below the map part, by Guid (the set a refresh starts from).</summary>
        public static Hashtable CreateSPTopicLists(Topic mapPart)
        {
            var set = new Hashtable();
            foreach (Topic t in mapPart.AllSubTopics)
            {
                if (t.IsSynchronizedTopic() || MMTopic.IsSPContainerTopic(t)) set[t.Guid] = t.Title.Text;
            }
            return set;
        }

        public static void AddNoMatchesTopic(Topic mapPart)
        {
            if (HasSPTopics(mapPart)) return;
            foreach (Topic t in mapPart.SubTopics)
            {
                if (t.Title.Text == TelmeTro.TopicTitle_NoMatches) return;
            }
            mapPart.AddSubTopic(TelmeTro.TopicTitle_NoMatches);
        }

        public static void RemoveNoMatchesTopic(Topic mapPart)
        {
            foreach (Topic t in mapPart.SubTopics.Cast<Topic>().ToList())
            {
                if (t.Title.Text == TelmeTro.TopicTitle_NoMatches && !t.IsSynchronizedTopic()) t.Delete();
            }
        }

        /// <summary>Adds a subtopic to the collection (the template is the host's topic style; the stand-in has none).</summary>
        public static Topic AddTopic(Topics subTopics, string topicTemplatePath)
        {
            return subTopics.Add(string.Empty);
        }

        public static void InsertTopicAsChild(Topic parent, Topic child)
        {
            parent.AllSubTopics.Insert(child);
        }

        public static void DeleteTopic(Topic aTopic)
        {
            aTopic.Delete();
        }

        /// <summary>A flowchart topic cannot take ordinary subtopics; map parts are never flowcharts.</summary>
        public static void EnsureNotFlowchart(Topic aTopic)
        {
            if (aTopic.IsFlowchart)
                throw new InvalidOperationException(TelmeTro.ErrMsg_AddingNewMapPart);
        }

        /// <summary>Folder topics open collapsed: their items come with the next refresh.</summary>
        public static void SetFolderTopicEnabledStates(Topic aTopic)
        {
            aTopic.Collapsed = true;
        }

        public static void SetItemTopicReadOnlyState(Topic aTopic, bool readOnly, List.ListTypes listType)
        {
            aTopic.Title.ReadOnly = readOnly && !List.IsCustomListType(listType);
        }

        public static void SetCustomPropertiesReadOnly(Topic aTopic, bool readOnly)
        {
            foreach (CustomProperty prop in aTopic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                prop.ReadOnly = readOnly;
            }
        }

        /// <summary>The lists of the topic (a map part's lists, or the topic's own) have their schema read again on the next refresh.</summary>
        public static void AddSpListsToRefreshSchemaList(Topic aTopic)
        {
            if (aTopic.IsSPAIMapPart())
            {
                SyncDefinition sd = GetSyncDefinition(aTopic);
                if (sd != null)
                    foreach (SPSiteListView slv in sd.SiteListViews)
                        Commands.SyncManager.Instance.SpListsToRefreshSchema.Add(slv.ListID);
            }
            else
            {
                string listID = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ListID);
                if (!string.IsNullOrEmpty(listID))
                    Commands.SyncManager.Instance.SpListsToRefreshSchema.Add(listID);
            }
        }

        /// <summary>Parents come before the topics below them, so a map part is refreshed before its own parts.</summary>
        public static IEnumerable<Topic> SortTopicsForRefreshing(IEnumerable<Topic> topics)
        {
            return topics.OrderBy(t => depth(t)).ToList();
        }

        private static int depth(Topic t)
        {
            int d = 0;
            for (Topic p = t.ParentTopic; p != null; p = p.ParentTopic) d++;
            return d;
        }

        /// <summary>Opens the map-part wizard on the definition; the import definitions run when it finishes.</summary>
        public static void EditSyncDefinition(SyncDefinition syncDef)
        {
            using (var wizard = new frmSyncDefinitionWizard())
            {
                if (wizard.Initialize(syncDef.SyncDefType, syncDef, 0) && wizard.ShowDialog() == System.Windows.Forms.DialogResult.OK && wizard.SyncDef != null)
                    runImport(wizard.SyncDef, MMAppContext.Instance.MMApp.ActiveDocument);
            }
        }

        /// <summary>Import resources: the members and groups of each chosen site fill the site's resource list (FillResources,
        /// after the sign-in when the connection has none yet). Import categories: the categories of each chosen list become
        /// text labels of the map's Categories group.</summary>
        private static void runImport(SyncDefinition syncDef, Document map)
        {
            foreach (IGrouping<string, SPSiteListView> siteViews in syncDef.SiteListViews.GroupBy(v => v.SiteUrl))
            {
                SiteConnections.SPSiteConnection connection = SiteConnections.AppSiteConnections.Connections.GetSiteConnectionByUrl(siteViews.Key) ?? siteViews.First().SiteConnection;
                if (syncDef.SyncDefType == SyncDefinitionType.ImportResources)
                {
                    if (connection.IsAuthenticated)
                        connection.FillResources();
                    else
                        connection.Authenticate(SiteConnections.AppSiteConnections.Connections, false);
                    continue;
                }
                if (syncDef.SyncDefType != SyncDefinitionType.ImportCategories || map == null)
                    continue;
                Site site = SPUtils.GetGALVOMEXSite(ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, connection);
                site.GetListsCompleted += sender =>
                {
                    foreach (SPSiteListView siteListView in siteViews)
                    {
                        List spList = SPUtils.GetListByID(site, siteListView.ListID);
                        if (spList == null)
                        {
                            UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_ReadingSPLists + "  " + siteListView.ListDisplayName);
                            continue;
                        }
                        spList.ReadCompleted += listSender =>
                        {
                            if (!spList.Success)
                                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_ReadingSPLists + "  " + spList.Message);
                            else
                                ExecuteMMTransaction(map, TelmeTro.Cmd_ImportCategories_Title, doc => BuildSPGeneralCategories(DataUtils.GetCategories(spList), (Document)doc));
                        };
                        spList.Read(false);
                    }
                };
                site.GetLists();
            }
        }

        public static MapMarkerGroup GetMapMarkerGroup(Document map, string groupName, bool create)
        {
            foreach (MapMarkerGroup group in map.MapMarkerGroups)
            {
                if (group.Name == groupName) return group;
            }
            return create ? map.MapMarkerGroups.AddIconMarkerGroup(groupName) : null;
        }

        public static MapMarkerGroup FindCategoriesMarkerGroup(Document map)
        {
            return GetMapMarkerGroup(map, TelmeTro.Tag_Categories, false);
        }

        public static bool IsDocumentHasCategoriesTag(Topic aTopic)
        {
            return FindCategoriesMarkerGroup(aTopic.Document) != null;
        }

        /// <summary>The map's Categories marker group holding a text label for each SharePoint category.</summary>
        public static MapMarkerGroup BuildSPGeneralCategories(HashSet<string> categories, Document map)
        {
            MapMarkerGroup group = GetMapMarkerGroup(map, TelmeTro.Tag_Categories, true);
            var existing = new HashSet<string>();
            foreach (IMapMarker marker in group) existing.Add(marker.Label);
            foreach (string category in categories)
            {
                if (!existing.Contains(category)) group.AddTextLabelMarker(category);
            }
            return group;
        }

        /// <summary>The item's categories become the task's categories and text labels of the Categories group.</summary>
        public static void EnsureCategoryTags(Item spItem, Topic aTopic, BaseColumn column)
        {
            string value = SPUtils.StripSPID(spItem.GetAttributeValue(column, false) ?? string.Empty, true);
            string[] categories = value.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
            BuildSPGeneralCategories(new HashSet<string>(categories), aTopic.Document);
            aTopic.Task.Categories = string.Join(", ", categories);
            foreach (string category in categories)
            {
                if (!aTopic.TextLabels.ContainsTextLabel(category)) aTopic.TextLabels.AddTextLabel(category, false);
            }
        }

        public static List<string> GetSupportedImageExtensions()
        {
            return new List<string> { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
        }

        /// <summary>The picture of a file type (images\FileTypes\ext.png); the general document picture when there is none.</summary>
        public static string GetFileTypeImagePath(string fileExtension, bool useDefault)
        {
            string dir = GetImagesDirectory() + "FileTypes" + Path.DirectorySeparatorChar;
            string path = dir + fileExtension.TrimStart('.').ToLowerInvariant() + ".png";
            return System.IO.File.Exists(path) || !useDefault ? path : dir + "document.png";
        }

        public static string GetFolderImagePath(string fileExtension, bool useDefault)
        {
            return GetImagesDirectory() + "folder.png";
        }

        public static string GetFormIconPath(bool isQuery)
        {
            return GetImagesDirectory() + (isQuery ? "SPSearch.ico" : "SPList.ico");
        }

        public static string GetSpaiControlStripIcon()
        {
            return GetImagesDirectory() + "SPControlStrip.png";
        }

        /// <summary>The grouping definitions shipped for a map-part type (Groupings\type.xml beside the add-in).</summary>
        public static string GetPreDefinedGroupingPath(SyncDefinitionType mapPartType)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(MMUtils).Assembly.Location), "Groupings", mapPartType + ".xml");
        }

        public static void DeleteGroupingFiles()
        {
            string dir = GetPath(SPAIDirectory.Groupings, false);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        public static void DeleteFileTypeImagesDir()
        {
            string dir = GetPath(SPAIDirectory.Images, false) + "FileTypes";
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        public static void SaveXMLLog()
        {
            MMAppContext.Instance.XmlReporter?.Save();
        }

        /// <summary>Keeps the activity log of a refresh that ended with errors beside the log (SharePointActivity.errors.xml).</summary>
        public static void SaveXMLErrorLog()
        {
            MMAppContext.Instance.XmlReporter?.Save(Path.ChangeExtension(GetXmlActivityFilePath(), ".errors.xml"));
        }
    }
}
