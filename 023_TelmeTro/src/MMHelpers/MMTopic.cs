/*
 * Static helpers that read and write per-topic state for maps synchronized with SP lists. Most of
 * that state is kept as string attributes in the MMUtils.SpaiAttrNameSpace attribute set, keyed by
 * TopicAttrs member names, and the Get, Set and Has attribute methods open that set through a COM
 * object wrapper on each call. Higher-level checks (synchronized, standalone, map part, grouping,
 * folder, deleted) combine those attributes with the topic's business type URI. Other methods copy
 * SP item data onto topics (notes, hyperlinks, images, site/list labels) and gather topic values
 * back into a column-keyed list for writing to SP. Dates round-trip as current-culture text, and
 * composite keys join map, topic GUID and operation with a '?' delimiter.
 */
#region Using Directives

using Elnerex;
using DraraVan.Columns;
using DraraVan.Connectors;
using DraraVan.Utilities;
using TelmeTro.Data;
using TelmeTro.SiteConnections;
using Elnerex.MindManager.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion Using Directives

namespace TelmeTro.MMHelpers
{
    public static partial class MMTopic
    {
        #region Constants

        /// <summary>
        /// Separator that CreateQualifiedTopicKey places between the map identifier, topic GUID and
        /// operation name. ParseQualifiedTopicKey splits on every occurrence of it, so parsing
        /// assumes none of the three parts contains this character.
        /// </summary>
        public const string QualifiedKeyDelim = "?";

        #endregion

        #region Private Members

        /// <summary>
        /// Attribute namespace whose presence on a topic is the only test IsJCVTopic makes.
        /// </summary>
        private static string _jcvNameSpace = "http://schemas.iaresearch.com/JCVGantt";
        /// <summary>
        /// Attribute namespace whose presence on a topic is the only test IsPTMTopic makes.
        /// </summary>
        private static string _ptmAttrNameSpace = "http://schemas.iaresearch.com/PTMAddin";
        /// <summary>
        /// Placeholder names for the task fields. GetTaskColumns replaces "AssignedTo" and
        /// "Categories" with the list's actual column names, so those two entries are lookup keys
        /// rather than real column names.
        /// </summary>
        private static readonly string[] c_taskColumns = { "PercentComplete", "Priority", "StartDate", "DueDate", "AssignedTo", "Categories" };
        #endregion

        #region Public Members
        /// <summary>
        /// Shape of a per-topic operation with loosely typed arguments. SetTopicTitle and
        /// PadTopicTitle match it and read their single argument from parameters[0].
        /// </summary>
        public delegate void TopicCallback(Topic aTopic, object[] parameters);

        /// <summary>
        /// Unread is shown as bold title text. This removes the bold only when the trimmed title is
        /// non-empty and TitleIsMarkedUnread finds the RTF bold marker; otherwise the font is left
        /// untouched.
        /// </summary>
        public static void MarkRead(Topic aTopic)
        {
            if (aTopic.Title.Text.Trim().Length > 0)
            {
                if (TitleIsMarkedUnread(aTopic))
                {
                    aTopic.Font.Bold = false;
                }
            }
        }

        /// <summary>
        /// Mirror of MarkRead. It sets bold only for a non-blank title that does not already carry
        /// the RTF bold marker, so repeated calls do not rewrite the font.
        /// </summary>
        public static void MarkUnread(Topic aTopic)
        {
            if (aTopic.Title.Text.Trim().Length > 0)
            {
                if (!TitleIsMarkedUnread(aTopic))
                {
                    aTopic.Font.Bold = true;
                }
            }
        }

        /// <summary>
        /// Returns false for an empty title. The length check here is on the untrimmed text, so a
        /// whitespace-only title is still examined, whereas MarkRead and MarkUnread skip it.
        /// </summary>
        public static bool TitleIsMarkedUnread(Topic aTopic)
        {
            bool unread = false;

            // Removing the plain title text from the RTF leaves mostly control words, so a \b\
            // found in the remainder comes from formatting rather than from the title's own
            // characters. For example, a title whose literal text contains \b\ is not mistaken for
            // bold.
            if (aTopic.Title.Text.Length > 0)
            {
                // This is a bit of a hack - removing the Topic text to create our unread check string.  This
                // allows queries on unicode to work for the name.
                // Switching from the Bold check because MindManager has a nasty habit of flagging text with the
                // bold qualifier for unicode text.  For example:  \b\lang1033\f1\fs36{\rtlch\u1547\'81\'b9\lang1033\f1\fs36\'cf\rtlch propagates
                // to even just straight english text.  This breaks the bold logic.
                if (aTopic.Title.TextRTF.Replace(aTopic.Title.Text, string.Empty).Contains(@"\b\"))
                    unread = true;

            }

            return unread;
        }

        /// <summary>
        /// Copies one SP item column into the topic notes, writing only when the value differs from
        /// what the notes already hold. isNotesReadOnly reports the lock state found on entry, and
        /// the finally block restores that lock even if a write throws.
        /// </summary>
        public static void SetTopicNotes(Topic aTopic, Item spItem, string columnName, out bool isNotesReadOnly)
        {
            Notes notes = aTopic.Notes;
            isNotesReadOnly = notes.ReadOnly;

            // A null column value is treated as empty text, so an item without a value clears
            // non-empty plain-text notes.
            string textXHtml = spItem.GetAttributeValue(columnName, true) ?? string.Empty;

            // SPUtils.HasHtmlContent chooses the path: compare and write TextXHTML, or compare and
            // write plain Text.
            bool hasHTMLcontent = SPUtils.HasHtmlContent(spItem, columnName, textXHtml);

            try
            {
                // Need to handle locked notes
                if (isNotesReadOnly)
                    notes.ReadOnly = false;

                if (hasHTMLcontent)
                {
                    if (textXHtml != notes.TextXHTML)
                    {
                        // Relative links in the item HTML are rewritten before storing. If that
                        // leaves nothing, the notes are cleared through Text rather than by
                        // assigning empty XHTML.
                        textXHtml = SPUtils.ReplaceRelativeUrl(spItem, textXHtml);
                        if(!string.IsNullOrEmpty(textXHtml))
                        {
                            notes.TextXHTML = textXHtml;
                            // The XHTML is committed before ReplaceUnsupportedImgTags runs, so
                            // that helper works on notes that already hold the new content. The
                            // Commit after the if/else then saves whatever it changed.
                            notes.Commit();
                            SPUtils.ReplaceUnsupportedImgTags(spItem, notes);
                        }
                        else
                        {
                            notes.Text = string.Empty;
                        }
                        notes.Commit();
                    }
                    // HTML content never falls through to the plain-text branch, even when nothing
                    // needed updating.
                    return;
                }

                // Plain-text path. For example, the column value "Call client" against notes text
                // "Call client" writes nothing; any difference replaces the text and commits it.
                if (textXHtml != notes.Text)
                {
                    notes.Text = textXHtml;
                    notes.Commit();
                }
            }
            finally
            {
                if (isNotesReadOnly)
                    notes.ReadOnly = true;

                // The Notes object fetched at the top is released here; aTopic itself is not
                // released.
                ComUtilities.Release(notes);
            }
        }

        /// <summary>
        /// TopicCallback target. parms[0] is cast with as, so a non-string argument sets a null
        /// title. Any exception, including an empty parms array, is logged and swallowed.
        /// </summary>
        public static void SetTopicTitle(Topic aTopic, object[] parms)
        {
            try
            {
                string title = parms[0] as string;
                aTopic.Title.Text = title;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error setting topic title");
            }
        }

        /// <summary>
        /// TopicCallback target that cuts a multi-line title to its first line, trims trailing
        /// whitespace, then pads it with spaces to padLen characters. A title that starts with a
        /// newline (index 0) is not cut, and PadRight leaves titles of padLen or more unchanged.
        /// parms[0] must be a boxed int, or the cast throws and the exception is logged.
        /// </summary>
        public static void PadTopicTitle(Topic aTopic, object[] parms)
        {
            try
            {
                int padLen = (int)parms[0];

                int nLineIndex = aTopic.Title.Text.IndexOf("\n");

                if(nLineIndex > 0)
                    aTopic.Title.Text = aTopic.Title.Text.Substring(0, nLineIndex).TrimEnd(Array.Empty<char>());

                // Example: the title "Budget\nQ3" with padLen 10 is first cut to "Budget", then
                // padded to "Budget    " with four trailing spaces.
                aTopic.Title.Text = aTopic.Title.Text.PadRight(padLen);
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error padding topic title");
            }
        }

        /// <summary>
        /// Attribute value is specified using the enumeration.
        /// </summary>
        public static void SetTopicAttrVal(Topic aTopic, MMTopic.TopicAttrs tpcAttr, string AttrVal)
        {
            // The enum member's name is the stored attribute key. For example,
            // TopicAttrs.ErrorDetails writes the attribute named "ErrorDetails".
            SetTopicAttrVal(aTopic, tpcAttr.ToString(),AttrVal);
        }

        /// <summary>
        /// Sets the value of the of attribute off the SPAI attribute name space.
        /// </summary>
        public static void SetTopicAttrVal(Topic aTopic, string AttrName, string AttrVal)
        {
            // A null topic is silently ignored. Otherwise the topic's attribute set for
            // MMUtils.SpaiAttrNameSpace is wrapped, and the wrapper is disposed when the using
            // block ends.
            if (aTopic != null)
            {
                using (var wrappedCustomAttrs = ComUtilities.CreateComObjectWrapper(aTopic[MMUtils.SpaiAttrNameSpace]))
                {
                    MMUtils.SetMMAttrVal(wrappedCustomAttrs.Item, AttrName, AttrVal);
                }
            }
        }

        public static void SetModifiedDateTime(Topic aTopic, DateTime dt)
        {
            // Stored with DateTime.ToString in the current culture's format. GetModifiedDateTime
            // parses it back with Convert.ToDateTime, so writer and reader depend on the same
            // culture.
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.LastModified, dt.ToString());
        }

		/// <summary>
        /// Determines if the attribute has been set.
        /// </summary>
        public static bool HasTopicAttrVal(Topic aTopic, string AttrName)
        {
            bool hasValue = false;
            // A null topic reports false rather than reaching the attribute indexer.
            if (aTopic != null)
            {
                using (var wrappedCustomAttrs = ComUtilities.CreateComObjectWrapper(aTopic[MMUtils.SpaiAttrNameSpace]))
                {
                    hasValue = MMUtils.HasMMAttrVal(wrappedCustomAttrs.Item, AttrName);
                }
            }

            return hasValue;
        }

        /// <summary>
        /// Attribute name and value is specified using the enumeration.
        /// </summary>
        public static string GetTopicAttrVal(this Topic aTopic, MMTopic.TopicAttrs tpcAttr)
        {
            // Extension form; the enum member name is the attribute key, as in the setter.
            return GetTopicAttrVal(aTopic, tpcAttr.ToString());
        }

        /// <summary>
        /// Gets the value of the of attribute off the SPAI attribute name space.
        /// </summary>
        public static string GetTopicAttrVal(Topic aTopic, string AttrName)
        {
            // Callers must pass a non-null topic, because this overload has no null guard like the
            // setter and HasTopicAttrVal have.
            using (var wrappedCustomAttrs = ComUtilities.CreateComObjectWrapper(aTopic[MMUtils.SpaiAttrNameSpace]))
            {
                return MMUtils.GetMMAttrVal(wrappedCustomAttrs.Item, AttrName);
            }
        }

        public static Uri GetSPUri(Topic aTopic)
        {
            // Reads the attribute literally named "ServerUri", a string key rather than a
            // TopicAttrs member, and hands it to BuildContainerUri.
            return DraraVan.Utilities.General.BuildContainerUri(GetTopicAttrVal(aTopic, "ServerUri"));
        }

        public static DateTime GetModifiedDateTime(Topic aTopic)
        {
            try
            {
                string modifiedDT = GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.LastModified);
                // Blank and unparsable stored values both yield DateTime.MinValue, so callers can
                // compare against MinValue to detect a value that was never set.
                if (Utils.IsBlank(modifiedDT))
                    return DateTime.MinValue;

                DateTime dt = Convert.ToDateTime(modifiedDT);
                return dt;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Looks the topic up by GUID in the given map and returns its text, or an empty string
        /// when no topic is found. The found topic is released in the finally block, even if
        /// reading its text throws.
        /// </summary>
        public static string GetTopicTitle(string mapIdentifier, string topicGuid)
        {
            Topic topic = null;
            string title = string.Empty;
            try
            {
                topic = MMUtils.FindTopicByGuid(mapIdentifier, topicGuid);
                if (topic != null)
                {
                    title = GetTopicTitle(topic);
                }
            }
            finally
            {
                ComUtilities.Release(topic);
            }

            return title;
        }

        public static string GetTopicTitle(Topic aTopic)
        {
            // Returns Topic.Text, not the Title.Text that the title setters above write.
            return aTopic.Text;
        }

        public static string GetTopicGuid(Topic aTopic)
        {
            return aTopic.Guid;
        }

        public static string GetTopicQualifiedSPID(Topic aTopic)
        {
            return GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.QualifiedServerID);
        }

        public static string GetSPItemURL(Topic aTopic)
        {
            return GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemURL);
        }

        public static string GetErrorDetails(Topic aTopic)
        {
            return GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ErrorDetails);
        }

        public static bool IsNotFirstRefresh(Topic aTopic)
        {
            // True only when InFirstRefresh equals false.ToString() ("False"), compared
            // case-insensitively. A stored "True" gives false, and so does a null value, through
            // the ?? fallback.
            return (GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.InFirstRefresh)
                            ?.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase) ?? false);
        }

        /// <summary>
        /// Returns the topics that aTopic's outgoing dependencies point to, without duplicates by
        /// Guid. With recursive set, the worker descends only into newly added topics, which ends
        /// the walk on cycles. Example with A→B, B→C, C→A: the list grows to [B], then [B, C], then
        /// [B, C, A]; visiting A finds B already listed and stops. The start topic is not
        /// pre-seeded, so it appears in the result when a cycle leads back to it.
        /// </summary>
        public static List<Topic> GetOutgoingDependencies(Topic aTopic, bool recursive = false)
        {
            List<Topic> topicList = new List<Topic>();

            Action<List<Topic>, Topic> worker = null;
            // worker is declared as null first so the lambda assigned here can call itself.
            worker = (List<Topic> queue, Topic topic) =>
            {
                Elnerex.MindManager.Interop.Topics topics = topic.OutgoingDependencies;
                // Each candidate is checked against the whole accumulated list, not just the
                // current level, so a topic reached by two paths is added once.
                List<Topic> newTopics = topics.Cast<Topic>()
                               .Where(t => queue.FirstOrDefault(i => i.Guid == t.Guid) == null).ToList();

                queue.AddRange(newTopics);

                if (recursive)
                    newTopics.ForEach(t => { worker(queue, t); });

                // Only the Topics collection is released here. The Topic objects placed in the
                // list stay live for the caller.
                ComUtilities.Release(topics);
            };

            worker(topicList, aTopic);
            return topicList;
        }

        public static void ClearSPIdentifiers(Topic aTopic)
        {
            // Blanks QualifiedServerID, which both IsSynchronizedTopic and
            // IsStandaloneSynchronizedTopic require to be non-blank, so afterwards the topic no
            // longer counts as synchronized. The external SP control strip is also removed.
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.QualifiedServerID, string.Empty);
            aTopic.RemoveControlStripType(SPAIControlStrips.GetExternalSPControlStripUri());
        }

        public static void RemoveTopicSPHyperLink(Topic aTopic)
        {
            // Both the view and edit URLs recorded in the topic attributes are tried, so whichever
            // of them the topic carries as a hyperlink is removed. Only the ItemURL attribute is
            // cleared afterwards; the view and edit URL attributes keep their values.
            string currentHyperlink = GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemViewUrl);
            RemoveHyperLink(aTopic, currentHyperlink);

            currentHyperlink = GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemEditUrl);
            RemoveHyperLink(aTopic, currentHyperlink);

            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemURL, string.Empty);
        }

        /// <summary>
        /// Removes the first hyperlink whose address matches as an absolute URI, ignoring case. It
        /// does nothing when the topic has no links or hyperLink is blank.
        /// </summary>
        public static void RemoveHyperLink(Topic aTopic, string hyperLink)
        {
            if (aTopic.Hyperlinks.Count > 0 && !Utils.IsBlank(hyperLink))
            {
                // Both the target and each existing address go through the Uri constructor, which
                // throws for relative or malformed text; nothing in this method catches that.
                Uri linkUri = new Uri(hyperLink.Trim());
                var idx = aTopic.Hyperlinks.Cast<Hyperlink>().ToList().FindIndex(
                    hyperlink => { return Uri.Compare(new Uri(hyperlink.Address.Trim()),
                                                      linkUri,
                                                      UriComponents.AbsoluteUri,
                                                      UriFormat.SafeUnescaped,
                                                      StringComparison.OrdinalIgnoreCase) == 0; });

                // FindIndex on the copied list is zero-based, and Remove is passed idx + 1, so the
                // Hyperlinks collection is addressed from one.
                if (idx >= 0)
                    aTopic.Hyperlinks.Remove(idx + 1);
            }
        }

        /// <summary>
        /// Takes the map identifier from the topic's document; the overload below defines the key
        /// format.
        /// </summary>
        public static string CreateQualifiedTopicKey(Topic aTopic, CommandErrors.SPOperation operation)
        {
            return CreateQualifiedTopicKey(MMUtils.GetMapIdentifier(aTopic.Document), aTopic.Guid, operation);
        }

        public static string CreateQualifiedTopicKey(string mapIdentifier, string topicGuid, CommandErrors.SPOperation operation)
        {
            // Example: map "M1", GUID "G7" and the operation Unknown give "M1?G7?Unknown".
            return mapIdentifier + MMTopic.QualifiedKeyDelim + topicGuid + QualifiedKeyDelim + operation.ToString();
        }

        /// <summary>
        /// Inverse of CreateQualifiedTopicKey. Missing trailing parts keep their defaults: "M1?G7"
        /// yields operation Unknown, and a key with no '?' fills only mapIdentifier. Each part is
        /// trimmed, and parts after the third are ignored.
        /// </summary>
        public static void ParseQualifiedTopicKey(string qualifiedKey, out string mapIdentifier, out string topicGuid, out CommandErrors.SPOperation operation)
        {
            mapIdentifier = string.Empty;
            topicGuid = string.Empty;
            operation = CommandErrors.SPOperation.Unknown;
            string[] keyParts = qualifiedKey.Split(MMTopic.QualifiedKeyDelim.ToCharArray());
            if (keyParts.Length > 0)
            {
                mapIdentifier = keyParts[0].Trim();
            }

            if (keyParts.Length > 1)
            {
                topicGuid = keyParts[1].Trim();
            }

            if (keyParts.Length > 2)
            {
                string opString = keyParts[2].Trim();
                operation = CommandErrors.StringToOperation(opString);
            }
        }

        /// <summary>
        /// Collects each connection's SiteUrl and defers the matching to MapPartUsesSiteUrls.
        /// </summary>
        public static bool MapPartUsesSites(Topic mapPart, SPSiteConnections siteConnections)
        {
            List<string> urls = new List<string>();
            foreach (SPSiteConnection sc in siteConnections.Items)
            {
                urls.Add(sc.SiteUrl);
            }
            return MapPartUsesSiteUrls(mapPart, urls);
        }

        /// <summary>
        /// Map parts are matched through their sync definition, with !IncludeSubSites passed as the
        /// flag to ContainsMatchingSiteConnections. Standalone synchronized topics match only when
        /// their ServerURL attribute equals a list entry exactly, case-sensitively. Any other
        /// topic, a null topic, or an exception gives false.
        /// </summary>
        public static bool MapPartUsesSiteUrls(Topic mapPart, List<string> urls)
        {
            bool isFound = false;

            try
            {
                SyncDefinition sd = null;
                if (mapPart != null)
                {
                    if (MMTopic.IsSPAIMapPart(mapPart))
                    {
                        sd = MMUtils.GetSyncDefinition(mapPart);
                        if (sd != null)
                        {
                            isFound = sd.SiteConnections.ContainsMatchingSiteConnections(urls, !sd.IncludeSubSites);
                        }
                    }
                    else if (MMTopic.IsStandaloneSynchronizedTopic(mapPart))
                    {
                        string topicSiteUrl = MMTopic.GetTopicAttrVal(mapPart, MMTopic.TopicAttrs.ServerURL);
                        isFound = urls.Contains(topicSiteUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error checking to see if the Map Part uses one of the passed in SiteConnections");
            }
            return isFound;
        }

        public static void SetErrorDetails(Topic aTopic, string errorDetails)
        {
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ErrorDetails, errorDetails);
        }

        /// <summary>
        /// LastRefreshed, CurrentDateChange and LastReadDateChange are all stored as
        /// current-culture DateTime text, like SetModifiedDateTime.
        /// </summary>
        public static void SetLastRefreshed(Topic aTopic, DateTime dt)
        {
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.LastRefreshed, dt.ToString());
        }

        public static void SetCurrentDateChange(Topic aTopic, DateTime dt)
        {
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.CurrentDateChange, dt.ToString());
        }

        /// <summary>
        /// Convert.ToDateTime returns MinValue for a null string but throws on empty or malformed
        /// text. That exception is logged and MinValue is returned.
        /// </summary>
        public static DateTime GetCurrentDateChange(Topic aTopic)
        {
            DateTime dt = DateTime.MinValue;

            try
            { dt = Convert.ToDateTime(GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.CurrentDateChange)); }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error getting the marked unread date");
            }

            return dt;
        }

        public static void SetLastReadDateChange(Topic aTopic, DateTime dt)
        {
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.LastReadDateChange, dt.ToString());
        }

        /// <summary>
        /// Same parsing and fallback rules as GetCurrentDateChange.
        /// </summary>
        public static DateTime GetLastReadDateChange(Topic aTopic)
        {
            DateTime dt = DateTime.MinValue;

            try
            { dt = Convert.ToDateTime(GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.LastReadDateChange)); }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error getting the marked read date");
            }

            return dt;
        }

        public static void ClearErrorDetails(Topic aTopic)
        {
            SetErrorDetails(aTopic, string.Empty);
        }

        public static void SetInFirstRefresh(Topic aTopic, bool value)
        {
            // Stores "True" or "False" from bool.ToString, which is the text IsNotFirstRefresh
            // compares against.
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.InFirstRefresh, value.ToString());
        }

        public static bool IsBusinessTopic(Topic aTopic)
        {
            bool isBusiness = false;
            // Any non-blank business type URI counts, so SP map parts, dashboards and other
            // business topics all qualify.
            if (aTopic != null && !string.IsNullOrEmpty(MMTopic.GetBussinesTypeUri(aTopic).Trim()))
                isBusiness = true;
            return isBusiness;
        }

        /// <summary>
        /// Walks upward starting from the parent (aTopic itself is not tested) until it finds a
        /// topic whose business type URI equals the dashboard URI, or reaches the root. Each parent
        /// fetched is kept in topicParentList so the finally block releases every one, including
        /// the match. Errors are logged and give false.
        /// </summary>
        public static bool IsDashboardChild(Topic aTopic)
        {
            var childOfSiteDashboard = false;
            var topicParentList = new List<Topic>();

            try
            {
                var spaiDashboardTopicUri = SPDashboardBusinessTopic.GetSPAIDashBusinessTopicUri();
                var currentTopicParent = aTopic.ParentTopic;
                while (currentTopicParent != null)
                {
                    topicParentList.Add(currentTopicParent);
                    if(MMTopic.GetBussinesTypeUri(currentTopicParent) == spaiDashboardTopicUri)
                    {
                        childOfSiteDashboard = true;
                        break;
                    }
                    currentTopicParent = currentTopicParent.ParentTopic;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex);
            }
            finally
            {
                topicParentList.ForEach(topic => ComUtilities.Release(topic));
            }

            return childOfSiteDashboard;
        }

        /// <summary>
        /// Returns false only when the topic carries no SiteURL, and shows an error in that case
        /// unless silent is set. The URL is passed as both arguments to UIAddConnection. If that
        /// call throws, the error is shown regardless of silent and the method still returns true.
        /// </summary>
        public static bool AddToSiteConnections(Topic aTopic, bool silent)
        {
            bool isSuccessful = true;
            try
            {
                string url = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.SiteURL);
                if (Utils.IsBlank(url))
                {
                    isSuccessful = false;
                    if(!silent)
                        UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_NoValidSiteWithTopic);
                }
                else
                {
                    AppSiteConnections.UIAddConnection(url, url);
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_CreatingSC, ex.Message));
            }
            return isSuccessful;
        }

        /// <summary>
        /// On failure the out values are either both null with a message naming the map, or the
        /// found map with a null topic and a message naming the topic GUID. The map and topic that
        /// are found are handed to the caller unreleased.
        /// </summary>
        public static bool GetMapAndTopic(string mapID, string topicID, out IDocument matchingMap, out Topic matchingTopic, out string errMessage)
        {
            bool succeeded = true;
            matchingMap = null;
            matchingTopic = null;
            errMessage = string.Empty;

            Logging.Log("Getting Item Map");
            Logging.Log("Map Guid is " + mapID);
            matchingMap = MMUtils.GetMap(mapID);
            if (matchingMap == null)
            {
                errMessage = "Could not find the map '" + mapID + "'";
                succeeded = false;
            }
            else
            {
                Logging.Log("Getting Topic");
                Logging.Log("Topic Guid is " + topicID);
                matchingTopic = MMUtils.FindTopicByGuid(matchingMap, topicID);
                if (matchingTopic == null)
                {
                    errMessage = "Could not find the topic '" + topicID + "'";
                    succeeded = false;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Gets the property values from the incoming Topic for a given SPList type.
        /// </summary>
        public static SortedList<string, object> GetBidirectionalPropertyValues(Topic sourceTopic, List spList)
        {
            // Only columns present in the list schema are written, plus the description's
            // PlainText companion and the categories column. A null spList or schema returns an
            // empty list.
            SortedList<string, object> propertyValues = new SortedList<string, object>();
            SortedList<string, BaseColumn> listSchema = spList?.Schema;

            if (listSchema != null)
            {
                if (listSchema.ContainsKey("Title"))
                    propertyValues["Title"] = sourceTopic.Text;

                // Task type properties
                if (listSchema.Any(kvp => GetTaskColumns(spList).Any(name => name == kvp.Key)))
                {
                    // The task object is opened only when at least one schema key is among
                    // GetTaskColumns. For example, a list with just Title and a description column
                    // never touches it.
                    using (var wrappedTask = ComUtilities.CreateComObjectWrapper(sourceTopic.Task))
                    {
                        var task = wrappedTask.Item;

                        if (listSchema.ContainsKey("PercentComplete"))
                            propertyValues["PercentComplete"] = task.Complete;

                        if (listSchema.ContainsKey("Priority"))
                        {
                            // Priority is sent as the numeric value of the task's priority enum
                            // from GetSPPriorityIndex, not as the option text that
                            // GetSPPriorityFromCustomProperty produces.
                            var priority = GetSPPriorityIndex(sourceTopic);
                            propertyValues["Priority"] = priority;
                        }

                        // Missing start or due dates are sent as default(DateTime), that is
                        // DateTime.MinValue, rather than being left out.
                        if (listSchema.ContainsKey("StartDate"))
                            propertyValues["StartDate"] = task.HasStartDate ? task.StartDate : default(DateTime);

                        if (listSchema.ContainsKey("DueDate"))
                            propertyValues["DueDate"] = task.HasDueDate ? task.DueDate : default(DateTime);

                        // The assignee and categories keys use the list's own column names. The
                        // categories value is written whenever the list has a categories column,
                        // without a schema check, and joins the labels with ';', for example
                        // "Red;Urgent".
                        if (listSchema.ContainsKey(spList.AssignedToColumnName))
                            propertyValues[spList.AssignedToColumnName] = task.Resources;

                        if (spList.CategoriesColumn != null)
                            propertyValues[spList.CategoriesColumn.Name] = string.Join(";", GetSPCategoriesFromCustomProperty(sourceTopic));
                    }
                }

                // description column is updated in two different formats
                if (listSchema.ContainsKey(spList.DescriptionColumnName))
                {
                    // The plain-text key is built by suffix; for example, a description column
                    // "Body" gives "BodyPlainText".
                    string descriptionPlainTextName = spList.DescriptionColumnName + "PlainText";
                    try
                    {
                        using (var wrappedNotes = ComUtilities.CreateComObjectWrapper(sourceTopic.Notes))
                        {
                            // Empty notes add neither description key, so those columns are not
                            // sent at all.
                            if (!wrappedNotes.Item.IsEmpty)
                            {
                                // Get the plain text for 'DescriptionPlainText'
                                var plainText = wrappedNotes.Item.Text;

                                if (string.IsNullOrEmpty(plainText))
                                {
                                    propertyValues[spList.DescriptionColumnName] = string.Empty;
                                    propertyValues[descriptionPlainTextName] = string.Empty;
                                }
                                else
                                {
                                    // Get the Html for 'Description'
                                    // Need to escape the angle brackets to satisfy REST
                                    propertyValues[spList.DescriptionColumnName] = Utils.EscapeAngleBrackets(wrappedNotes.Item.TextXHTML);

                                    // Plain Text
                                    propertyValues[descriptionPlainTextName] = plainText;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If we fail to retrieve it, clear it. This might really be caused by an older version of the Mind Manager connector
                        // having left out the description field, which is optional, but it's not clear.
                        Logging.LogException(ex, "GetBidirectionalProperyValues sourceTopic.Notes.Text");
                        // On any failure both description keys are sent as empty strings.
                        propertyValues[spList.DescriptionColumnName] = string.Empty;
                        propertyValues[descriptionPlainTextName] = string.Empty;
                    }
                }
            }

            return propertyValues;
        }

        /// <summary>
        /// Maps the task priority to an option of the choice custom property named by the
        /// SPPriorityDisplayName attribute, writes that option back as the property value and
        /// returns it. The index from MMUtils.GetPriorityIndex is capped at the option count. An
        /// empty string is returned when the task has no priority, the property does not exist, or
        /// anything throws (which is logged).
        /// </summary>
        public static string GetSPPriorityFromCustomProperty(Topic aTopic)
        {
            var priority = string.Empty;
            try
            {
                string custPropName = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.SPPriorityDisplayName);

                using (var wrappedTask = ComUtilities.CreateComObjectWrapper(aTopic.Task))
                {
                    if (wrappedTask.Item.Priority != MmTaskPriority.mmTaskPriorityNone &&
                        MMCustomProperties.DoesTopicCustPropExist(aTopic, custPropName))
                    {
                        int selectIndex = MMUtils.GetPriorityIndex(wrappedTask.Item.Priority);
                        using (var custProp = ComUtilities.CreateComObjectWrapper(MMCustomProperties.GetCustProp(aTopic, custPropName)))
                        {
                            if (custProp.Item != null)
                            {
                                if (selectIndex > custProp.Item.CustomPropertyFormat.GetListOptionCount())
                                    selectIndex = custProp.Item.CustomPropertyFormat.GetListOptionCount();
                                priority =
                                    custProp.Item.CustomPropertyFormat.GetListOption(selectIndex);
                                custProp.Item.Value = priority;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error converting Topic priority to SP Priority");
            }
            return priority;
        }

        /// <summary>
        /// Returns the labels of the categories marker group's markers that the topic carries as
        /// text labels from that group, in group order. It is empty when the document or the group
        /// wrapper is invalid. Each marker is released after it is checked.
        /// </summary>
        public static IEnumerable<string> GetSPCategoriesFromCustomProperty(Topic aTopic)
        {
            List<string> categoriesList = new List<string>();
            using (var wrappedDoc = ComUtilities.CreateComObjectWrapper(aTopic.Document))
            {
                if (wrappedDoc.IsValid)
                {
                    using (var wrappedMarkerGroup = ComUtilities.CreateComObjectWrapper(MMUtils.FindCategoriesMarkerGroup(wrappedDoc.Item)))
                    {
                        if (wrappedMarkerGroup.IsValid)
                        {
                            foreach (IMapMarker categMarker in wrappedMarkerGroup.Item)
                            {
                                if (aTopic.TextLabels.ContainsTextLabelFromGroup(categMarker.Label, wrappedMarkerGroup.Item.GroupId))
                                    categoriesList.Add(categMarker.Label);

                                ComUtilities.Release(categMarker);
                            }
                            return categoriesList;  // There should only be one Categories group
                        }
                    }
                }
            }
            return categoriesList;
        }

        // Assumption is we are already within a transaction
        public static int GetSPPriorityIndex(Topic aTopic)
        {
            // Convert.ToInt16 on the priority enum yields its underlying numeric value. The result
            // stays 0 when reading the task throws.
            var priorityIndex = 0;
            try
            {
                using (var wrappedTask = ComUtilities.CreateComObjectWrapper(aTopic.Task))
                {
                    priorityIndex = Convert.ToInt16(wrappedTask.Item.Priority);
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error retrieving the topic priority index.");
            }
            return priorityIndex;
        }

        /// <summary>
        /// Based on the icon in the path to the file as a property, set the topic image if there is one.
        /// </summary>
        /// <param name="spList">Associated SPList object.</param>
        /// <param name="spItem">SPItem Object to use for detemining the image to assign</param>
        /// <param name="aTopic">Target topic to assign the image to</param>
        public static bool SetTopicImage(List spList, Item spItem, Topic aTopic)
        {
            // Only document-library items are handled; other list types return true with no
            // changes. Errors are logged with the item's name and extension and then rethrown.
            bool retVal = true;
            try
            {
                if (SPUtils.GetListType(spList) == List.ListTypes.Documents)
                {
                    // we want to always assign a topic image, even if it's the standard icon for the file type.
                    // For non documents, we will have to leave the SP provided image unless we can map it to a custom image.

                    // (1) First store the path to the document as a custom prop in MindManager
                    // This is specifically done to allow for custom map images
                    // We just want to track the path as it appears in SharePoint whatever that may
                    // be.  The value will always be present so we do not need to do any checks.  There are
                    // circumstances where this will be directory separated (non relative URL document libs) and
                    // others where it will be URL separated (relative URL document libs).
                    string spPathPropName = "SharePoint File Path";
                    MMCustomProperties.SetCustomPropStrVal(aTopic, spPathPropName, spPathPropName, spItem.FileReference, true, false, true);

                    //  (2) We always use the extension to map images because SharePoint is not giving us
                    // back images predictably for office documents.
                    // If we don't have a custom image for the file type, we don't assign anything.

                    // (Sanity) Don't try to get images for empty extensions because we could default to an
                    // "Other File Types" image which may be wrong.
                    string fileExt = spItem.FileExtension;
                    if (!Utils.IsBlank(fileExt))
                    {
                        // CreateImage is reached only when the extension is non-blank, the mapped
                        // image path is non-blank, and that file exists on disk.
                        string imagePath = MMUtils.GetFileTypeImagePath(fileExt, true);
                        if (!Utils.IsBlank(imagePath))
                        {
                            if (System.IO.File.Exists(imagePath))
                            {
                                aTopic.CreateImage(imagePath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logging.LogException(ex, "Error assigning topic image.  SPItem = " + spItem.DisplayName + ", Extension: " + spItem.FileExtension);
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// The ItemEditUrl attribute is always refreshed. The link placed on the topic is the URL
        /// GetItemURL returns for the DefaultItemURLIsEdit setting; if the topic already has it,
        /// nothing else changes. Otherwise the URL for the opposite setting is removed if present,
        /// ItemViewUrl is updated, and the preferred link is created when it is non-blank.
        /// </summary>
        public static void SetTopicHyperlink(Topic aTopic, Item spItem, List.ListTypes itemListType)
        {

            string hyperlink = SPUtils.GetItemURL(spItem, SPUtils.SPItemUriType.EditUri);
            SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemEditUrl, hyperlink);

            hyperlink = SPUtils.GetItemURL(itemListType, spItem, global::TelmeTro.Properties.Settings.Default.DefaultItemURLIsEdit);
            if (!MMTopic.DoesTopicHaveHyperlink(aTopic, hyperlink))
            {
                string currentHyperlink = SPUtils.GetItemURL(itemListType, spItem, !global::TelmeTro.Properties.Settings.Default.DefaultItemURLIsEdit);
                if (MMTopic.DoesTopicHaveHyperlink(aTopic, currentHyperlink))
                {
                    MMTopic.RemoveHyperLink(aTopic, currentHyperlink);
                }

                string viewHyperlink = SPUtils.GetItemURL(spItem, SPUtils.SPItemUriType.ViewUri);
                SetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemViewUrl, viewHyperlink);

                if (!Utils.IsBlank(hyperlink))
                {
                    Logging.LogVerbose("Creating topic hyperlink using URL '" + hyperlink + "'.");
                    aTopic.CreateHyperlink(hyperlink);
                }
            }
        }

        /// <summary>
        /// Compares links as absolute URIs, ignoring case. An existing link whose address cannot be
        /// parsed falls back to a case-insensitive string comparison for that link only.
        /// linkAddress itself must parse as an absolute URI, or the constructor throws before any
        /// comparison.
        /// </summary>
        public static bool DoesTopicHaveHyperlink(Topic aTopic, string linkAddress)
        {
            Uri linkUri = new Uri(linkAddress.Trim());

            return aTopic.Hyperlinks.Cast<Hyperlink>().FirstOrDefault(
                                      hyperlink => {
                                          var hasLink = false;
                                          try {
                                              hasLink  = Uri.Compare(new Uri(hyperlink.Address.Trim()),
                                                                linkUri,
                                                                UriComponents.AbsoluteUri,
                                                                UriFormat.SafeUnescaped,
                                                                StringComparison.OrdinalIgnoreCase) == 0;
                                          } catch {
                                              hasLink = linkAddress.Equals(hyperlink.Address, StringComparison.OrdinalIgnoreCase);
                                          }
                                          return hasLink; 
                                      }) != null;
        }

        /// <summary>
        /// Leaves siteListPath as the only label from the site/list marker group on the topic:
        /// every group label that differs from it and is present is removed, then siteListPath is
        /// added if absent. An empty or null path only removes the group's labels.
        /// </summary>
        public static void UpdateTopicSharePointLocation(Topic aTopic, string siteListPath, MapMarkerGroup siteListMarkerGroup)
        {
            // Can only have one text label representing a hierarchical path to the site list
            // Clear out existing values
            foreach (IMapMarker marker in siteListMarkerGroup)
            {
                // If the labels don't match and the topic has the Site/List path as a marker remove it
                // The current site list marker will be added below
                if (marker.Label != siteListPath && aTopic.TextLabels.ContainsTextLabel(marker.Label))
                {
                    aTopic.TextLabels.RemoveTextLabel(marker.Label);
                }
            }

            // Add new marker and/or set selected marker
            if (!String.IsNullOrEmpty(siteListPath))
            {
                if (!aTopic.TextLabels.ContainsTextLabel(siteListPath))
                {
                    aTopic.TextLabels.AddTextLabel(siteListPath, false);
                }
            }
        }

        public static void DisconnectFromSP(Topic aSPAITopic, bool wrapInTransaction)
        {
            // With wrapInTransaction set, the work runs through PerformTopicTransaction under the
            // disconnect undo caption; otherwise it runs directly on the topic.
            if (wrapInTransaction)
                PerformTopicTransaction(aSPAITopic, disconnectFromSP, null, TelmeTro.UndoCaption_DisconnectFromSP);
            else
                disconnectFromSP(aSPAITopic, null);
        }

        /// <summary>
        /// Returns the business type URI, or an empty string when the topic has no valid business
        /// topic. IsBusinessTopic, IsDashboardChild and IsSPAIMapPart all classify topics by this
        /// value.
        /// </summary>
        internal static string GetBussinesTypeUri(Topic topic)
        {
            var businessTypeUri = string.Empty;
            using (var wrappedBusinessTopic = ComUtilities.CreateComObjectWrapper(topic.BusinessTopic))
            {
                if (wrappedBusinessTopic.IsValid)
                    businessTypeUri = wrappedBusinessTopic.Item.BusinessTypeUri;
            }

            return businessTypeUri;
        }

        /// <summary>
        /// Expands c_taskColumns into real column names for spList: five names, or six when the
        /// list has a categories column.
        /// </summary>
        internal static List<string> GetTaskColumns(List spList)
        {
            List<string> taskColumns = new List<string>();
            foreach (string columnName in c_taskColumns)
            {
                switch (columnName)
                {
                    case "AssignedTo":
                        taskColumns.Add(spList.AssignedToColumnName);
                        break;
                    case "Categories":
                        if (spList.CategoriesColumn != null)
                            taskColumns.Add(spList.CategoriesColumn.Name);
                        break;
                    default:
                        taskColumns.Add(columnName);
                        break;
                }
            }
            return taskColumns;
        }

        /// <summary>
        /// Order matters: the business topic is converted to a regular topic first, ListType is
        /// read from the attributes, and only then are the identifiers and control strip cleared
        /// and the item and custom properties unlocked using that list type.
        /// </summary>
        private static void disconnectFromSP(Topic aSPAITopic, object parms)
        {
            //Perform the actual disconnect from SP
            aSPAITopic.BusinessTopic.ConvertToRegular();

            //We need to get the type of list this was
            List.ListTypes tplt = MMUtils.StringToListType(MMTopic.GetTopicAttrVal(aSPAITopic, TopicAttrs.ListType));

            //Clear SP attributes and controlstrip
            MMTopic.ClearSPIdentifiers(aSPAITopic);

            //Set the read only status of the properties
            MMUtils.SetItemTopicReadOnlyState(aSPAITopic, false, tplt);
            MMUtils.SetCustomPropertiesReadOnly(aSPAITopic, false);
        }

        /// <summary>
        /// Gets the site/list marker group through GetMapMarkerGroup, with true as its third
        /// argument. It adds a text-label marker for sharePointListPath only when no marker has
        /// exactly that label, so repeated calls add no duplicates.
        /// </summary>
        public static MapMarkerGroup CreateSiteListMarker(Document map, string sharePointListPath)
        {

            MapMarkerGroup ret = null;

            ret = MMUtils.GetMapMarkerGroup(map, TelmeTro.SiteListMarkerGroupName, true);

            bool markerFound = false;
            foreach (MapMarker marker in ret)
            {
                if (marker.Label == sharePointListPath)
                {
                    markerFound = true;
                    break;
                }
            }

            if (markerFound == false)
            {
                ret.AddTextLabelMarker(sharePointListPath);
            }

            return ret;
        }

        /// <summary>
        /// Gets the site url and list id
        /// </summary>
        public static bool GetTopicSPIDProperties(Topic spTopic, out string siteUrl, out string listID, out string qualifiedItemID, out string folderPath, out string errMessage)
        {
            siteUrl = string.Empty;
            listID = string.Empty;
            qualifiedItemID = string.Empty;
            folderPath = string.Empty;

            errMessage = string.Empty;
            bool succeeded = true;

            // All three checks run even after one fails, so errMessage holds the text of the last
            // failing check. For example, with both SiteURL and QualifiedServerID blank it reports
            // the missing item ID. folderPath is read but not checked.
            try
            {
                Logging.Log("Getting Stored SP Site URL");
                siteUrl = GetTopicAttrVal(spTopic, TopicAttrs.SiteURL);
                if (Utils.IsBlank(siteUrl))
                {
                    errMessage = "No valid SharePoint Site URL stored with the topic.";
                    succeeded = false;
                }

                Logging.Log("Getting Stored SP List ID");
                listID = GetTopicAttrVal(spTopic, TopicAttrs.ListID);
                if (Utils.IsBlank(listID))
                {
                    errMessage = "No valid SharePoint List ID stored with the topic.";
                    succeeded = false;
                }

                Logging.Log("Getting Stored SP Item ID");
                qualifiedItemID = GetTopicAttrVal(spTopic, TopicAttrs.QualifiedServerID);
                folderPath = GetTopicAttrVal(spTopic, TopicAttrs.FolderPath);
                if (Utils.IsBlank(qualifiedItemID))
                {
                    errMessage = "No valid SharePoint Item ID stored with the topic.";
                    succeeded = false;
                }
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// A topic counts as deleted when its business topic's variation URI equals the Deleted
        /// variation for its own business type URI. No valid business topic gives false.
        /// </summary>
        public static bool IsDeletedSPTopic(Topic aTopic)
        {
            bool isDeleted = false;

            using(var wrappedBusTopic = ComUtilities.CreateComObjectWrapper(aTopic.BusinessTopic))
            {
                if(wrappedBusTopic.IsValid)
                {
                    isDeleted = wrappedBusTopic.Item.BusinessTypeVariationUri == TopicVariation.GetVariationUri(wrappedBusTopic.Item.BusinessTypeUri, MMUtils.SPMapPartVariation.Deleted);
                }
            }
            return isDeleted;
        }

        public static List.ListTypes GetListType(Topic aTopic)
        {
            // Converts the stored ListType attribute text through MMUtils.StringToListType.
            return MMUtils.StringToListType(MMTopic.GetTopicAttrVal(aTopic, TopicAttrs.ListType));            
        }

        public static bool CanContainBidirectionalCustomProperties(Topic aTopic)
        {
            return List.IsCustomListType(MMTopic.GetListType(aTopic));
        }

        /// <summary>
        /// Only synchronized topics qualify. A topic with no ListType attribute counts as
        /// bidirectional; otherwise the stored type must be Tasks or a custom list type.
        /// </summary>
        public static bool IsBidirectionalTopicType(Topic aTopic)
        {
            bool isBidir = false;

            if (IsSynchronizedTopic(aTopic))
            {
                if(!MMTopic.HasTopicAttrVal(aTopic, TopicAttrs.ListType.ToString()))    // we don't know list type
                {
                    isBidir = true;
                }
                else    // check if it is a list type that supports bidirectional editing
                {
                    List.ListTypes listType = MMTopic.GetListType(aTopic);
                    if (listType == List.ListTypes.Tasks ||
                        listType == List.ListTypes.Tasks ||
                        List.IsCustomListType(listType))
                    {
                        isBidir = true;
                    }
                }

            }
            return isBidir;
        }

        /// <summary>
        /// Indicates if this topic is synchronized with SP.
        /// </summary>
        public static bool IsSynchronizedTopic(this Topic aTopic)
        {
            // Requires the SPAI attribute namespace, a topic that is not a map part, not a
            // grouping topic and not deleted, and a non-blank QualifiedServerID.
            // ClearSPIdentifiers makes the last condition fail.
            bool rc = false;

            if (aTopic != null)
            {
                //topic either uses AI's namespace, or no namespace.
                if (aTopic.get_HasAttributesNamespace(MMUtils.SpaiAttrNameSpace) &&
                   !MMTopic.IsSPAIMapPart(aTopic) && 
                   !MMTopic.IsGroupingTopic(aTopic) &&
                   !MMTopic.IsDeletedSPTopic(aTopic))
                {
                    rc = !Utils.IsBlank(GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.QualifiedServerID));
                }
            }

            return rc;
        }

        /// <summary>
        /// Applies the same tests as IsSynchronizedTopic except the deleted check. A topic with no
        /// SpaiMapPartGuid is standalone; one that has the GUID is standalone only when
        /// GetParentSPAIMapPart finds no map part. Any map part found is released right after the
        /// test.
        /// </summary>
        public static bool IsStandaloneSynchronizedTopic(Topic aTopic)
        {
            bool rc = false;

            if (aTopic != null)
            {
                //topic either uses AI's namespace, or no namespace.
                if (aTopic.get_HasAttributesNamespace(MMUtils.SpaiAttrNameSpace) && 
                    !MMTopic.IsSPAIMapPart(aTopic) &&
                    !MMTopic.IsGroupingTopic(aTopic))
                {
                    if (!Utils.IsBlank(GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.QualifiedServerID)))//if its connected to SP
                    {
                        //if the topic has a mapPart guid then it's assocaited with a Mappart
                        if (Utils.IsBlank(GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.SpaiMapPartGuid)))
                            rc = true;
                        else
                        {   //if it has a mappart guid, make sure the mappart exists...
                            Topic mapPart = MMUtils.GetParentSPAIMapPart(aTopic);
                            rc = (mapPart == null);//if it doesnt exists then it's a standalone topic
                            ComUtilities.Release(mapPart);

                        }
                    }
                }
            }
            return rc;
        }

        public static bool IsPTMTopic(Topic aTopic)
        {
            return aTopic.get_HasAttributesNamespace(_ptmAttrNameSpace);
        }

        public static bool IsJCVTopic(Topic aTopic)
        {
            return aTopic.get_HasAttributesNamespace(_jcvNameSpace);
        }

        /// <summary>
        /// Decided by whether the GroupingDefinition attribute is present, not by its value.
        /// </summary>
        public static bool IsGroupingTopic(Topic aTopic)
        {
            bool ret = HasTopicAttrVal(aTopic, MMTopic.TopicAttrs.GroupingDefinition.ToString());
            return ret;
        }

        /// <summary>
        /// True for site or site-tree, list, folder or server topics, tested in that order; the
        /// first match skips the remaining tests.
        /// </summary>
        public static bool IsSPContainerTopic(Topic aTopic)
        {
            bool isContainer = false;

            if (MMTopic.IsSiteTopic(aTopic))
                isContainer = true;
            else if (MMTopic.IsListTopic(aTopic))
                isContainer = true;
            else if (MMTopic.IsFolderTopic(aTopic))
                isContainer = true;
            else if (MMTopic.IsServerTopic(aTopic))
                isContainer = true;
            return isContainer;
        }

        public static bool IsSiteTopic(Topic aTopic)
        {
            return (((Grouping.GroupingType.Site == GroupingManager.GetGroupingType(aTopic)) ||
                     (Grouping.GroupingType.SiteTree == GroupingManager.GetGroupingType(aTopic))));
        }

        public static bool IsListTopic(Topic aTopic)
        {
            return (Grouping.GroupingType.List == GroupingManager.GetGroupingType(aTopic));
        }

        public static bool IsServerTopic(Topic aTopic)
        {
            return (Grouping.GroupingType.Server == GroupingManager.GetGroupingType(aTopic));
        }

        /// <summary>
        /// Folder status is the IsSPFolder attribute parsed with bool.Parse, which accepts "True"
        /// or "False" in any case. A blank value means false; any other text throws, is logged, and
        /// gives false.
        /// </summary>
        public static bool IsFolderTopic(Topic aTopic)
        {
            try
            {
                bool isFolder = false;
                string isFolderStr = GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.IsSPFolder);

                if (!Utils.IsBlank(isFolderStr))
                {
                    isFolder = bool.Parse(isFolderStr);
                }
                return isFolder;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error checking to see if the folder was a topic");
                return false;
            }
        }

        /// <summary>
        /// Extension method: a map part is recognized only by its business type URI matching
        /// SPConnectorBusinessTopic's URI.
        /// </summary>
        public static bool IsSPAIMapPart(this Topic aTopic)
        {
            return (GetBussinesTypeUri(aTopic) == SPConnectorBusinessTopic.GetSPAIBusinessTopicUri());
        }
        /// <summary>
        /// Members are stored by name, through ToString, as attribute keys. Renaming a member makes
        /// values already saved in maps unreachable, while adding or reordering members leaves
        /// stored data untouched.
        /// </summary>
        public enum TopicAttrs
        {
            InFirstRefresh,
            DeletedTopics,
            ErrorDetails,
            SiteConnectionID,
            ItemURL,
            SiteURL,
            QualifiedServerID,
            ServerID,
            SiteID,
            ListID,
            ListURL,
            ListType,
            ObjectType,
            ServerURL,
            LastModified,
            UnreadProps,
            SPViewID,
            FieldSwitches,
            FolderPath,
            MapPartPath,
            GroupingDefinition,
            SyncDefinition,
            LastRefreshed,
            GroupingType,
            SpaiMapPartGuid,
            IsSPFolder,
            CurrentDateChange,
            LastReadDateChange,
            ItemEditUrl,
            ItemViewUrl,
            SPPriorityDisplayName,
            SiteListPath
        };
        #endregion Public Members
    }
}
