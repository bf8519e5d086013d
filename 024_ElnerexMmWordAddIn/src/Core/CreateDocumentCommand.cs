/*
 * Builds a Word document from a mind map's topics and saves it as docx or docm. ExecuteAsync first
 * creates the document writer from a user template, the standard Normal template or a blank
 * document (CreateDocument). It then collects the ids of topics worth exporting into
 * m_topicsToExport (InitDataAsync). Next it walks the topic tree recursively, writing each topic's
 * text, inline icons, image, info blocks, notes and callouts (ExportTopics and ExportTopic). Last
 * it fixes table spacing, page numbers and fields, then saves. The methods share the writer's
 * current paragraph and list position, the export id set, the inner indent and the progress
 * counters, so this order of calls must be kept.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Log;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using TopicType = Elnerex.AddInLibrary.Data.TopicType;
using InclusionType = Elnerex.MmWordAddIn.Data.IncludeType;

namespace Elnerex.MmWordAddIn.Core
{
   internal class CreateDocumentCommand
   {
      /// <summary>
      /// Progress comes in three parts: a start event with the total step count, step events whose
      /// position only rises toward that total, and an end event. The end event is raised only
      /// after a save has been attempted. Its message is empty on success and a formatted error on
      /// failure.
      /// </summary>
      internal delegate void ProgressStartHandler(int stepsCount);
      internal delegate void ProgressHandler(int step, string stepMessage);
      internal delegate void ProgressEndHandler(bool res, string message = null);

      internal event ProgressStartHandler ProgressStart;
      internal event ProgressHandler Progress;
      internal event ProgressEndHandler ProgressEnd;

      /// <summary>
      /// Extra left indent for info, notes and callout paragraphs beneath a topic. CreateDocument
      /// copies it into m_innerParagraphIndent or replaces it with 0.
      /// </summary>
      private const double c_baseInnerParagraphIndent = 5.4;
      /// <summary>
      /// Target combined gap between neighbouring nodes. AdjustVerticalSpace tops the gap up to
      /// this value, and the map preview image uses it as its Top offset after a table.
      /// </summary>
      private const double c_prefferedSpaceBetweenParagraphs = 12;
      /// <summary>
      /// Ceiling on width times height in pixels for the rendered map preview. GetZoomedImage is
      /// called only for sizes at or below it.
      /// </summary>
      private const int c_maxPixelsCount = 536870912;
      /// <summary>
      /// Share of the usable page height an image may take. For example, a usable height of 700
      /// points allows 525.
      /// </summary>
      private const double c_imageHeightScale = 0.75;

      /// <summary>
      /// Progress budget: initialization steps are clamped at 20000 and the whole run at 100000.
      /// c_minProgressDelta caps the first step size at 1000.
      /// </summary>
      private const int c_progressInitLimit = 20000;
      private const int c_progressLimit = 100000;
      private const int c_minProgressDelta = 1000;

      /// <summary>
      /// Ids of topics that pass the export filter. InitDataAsync fills it, and ExportTopics,
      /// ExportValue, ExportRelationshipCallouts and ExportUtils.ExportValue read it, so it must
      /// exist before any topic is written.
      /// </summary>
      private HashSet<string> m_topicsToExport;

      private readonly IMapReader m_mapReader;
      private readonly ExportSettings m_settings;
      private readonly string m_filePath;
      /// <summary>
      /// Kept in a field so that the recursive export and collection methods can check for
      /// cancellation without passing the token along.
      /// </summary>
      private CancellationToken m_cancellationToken;
      /// <summary>
      /// Topic info tables created while map styles are off. AdjustTablesDistance processes them
      /// once all content exists, because it changes the paragraphs on both sides of each table.
      /// </summary>
      private List<Table> m_tablesToAdjustSpace = new List<Table>();

      private List<string> m_selectedTopics;
      private bool m_selectedBranchesOnly;
      /// <summary>
      /// Set by CreateDocument when an existing user template file is opened. It suppresses
      /// AddPageNumbering and is passed to CreateDocumentList.
      /// </summary>
      private bool m_useUserTemplate;

      private int m_progressStepsCount = c_progressLimit;
      private int m_progressInitStepsCount = c_progressInitLimit;
      private int m_currentProgressStep;
      /// <summary>
      /// Amount added to m_currentProgressStep on each NextProgressStep call. InitDataAsync
      /// computes it twice: once for the collection phase and once for the topic export phase.
      /// </summary>
      private int m_progressDelta = 1;
      /// <summary>
      /// Extra indent used below topics. It starts at the base value, and CreateDocument sets it to
      /// 0 when map styles are off or when custom numbering is at level 1.
      /// </summary>
      private double m_innerParagraphIndent = c_baseInnerParagraphIndent;

      /// <summary>
      /// selectedBranches limits the export to the selected branches. It is passed to
      /// GetTopicsBranches and the group collectors, and it makes AddTopicToList stop at the top
      /// selected topic.
      /// </summary>
      internal CreateDocumentCommand(IMapReader mapReader, string filePath, ExportSettings settings, bool selectedBranches)
      {
         m_mapReader = mapReader;
         m_settings = settings;
         m_filePath = filePath;
         m_selectedBranchesOnly = selectedBranches;
      }

      internal Elnerex.AddInLibrary.ILogger Logger { get; set; }

      /// <summary>
      /// Returns true only when every phase succeeded and the file was saved. Cancellation is
      /// rethrown to the caller, while any other exception is logged and turns the result into
      /// false. The topic readers and the writer are disposed when the using blocks end, even on
      /// failure.
      /// </summary>
      internal async Task<bool> ExecuteAsync(System.Globalization.CultureInfo uiCulture, CancellationToken cancellationToken)
      {
         m_cancellationToken = cancellationToken;
         m_cancellationToken.ThrowIfCancellationRequested();

         bool res = false;

         try
         {
            // Wraps the top branch readers so that all of them are disposed after the export,
            // however it ends.
            using (var topics = new DisposableCollection<ITopicReader>(DataUtils.GetTopicsBranches(m_mapReader, m_settings, m_selectedBranchesOnly)))
            {
               // The document is created on a thread pool thread. CreateDocument also sets
               // m_useUserTemplate and m_innerParagraphIndent, which later steps read.
               using (var writer = await Task.Run(() => { return CreateDocument(uiCulture); }))
               {
                  // InitDataAsync must finish first because it builds m_topicsToExport and the
                  // progress step size that the export loop depends on.
                  res = await InitDataAsync(writer, uiCulture, topics);
                  if (res)
                  {
                     await Task.Run(() =>
                     {
                        // Sets the UI culture on the worker thread so that Resources strings used
                        // in progress messages and errors are localized as on the calling thread.
                        Thread.CurrentThread.CurrentUICulture = uiCulture;

                        var firstTopic = topics.FirstOrDefault();
                        // The map preview and table of contents go at the top unless the first
                        // topic is the central topic, in which case ExportTopic inserts them after
                        // its text. An empty branch list gives a null first topic, whose null Type
                        // also takes this branch.
                        if (firstTopic?.Type != TopicType.CentralTopic)
                        {
                              // in case of first topic central topic we add additional content after it to prevent empty first line
                              InsertAdditionalContent(writer, topics);
                        }

                        // Starts the numbered list that topic paragraphs join. It is built from
                        // the first topic, the settings and whether a user template is in use.
                        StyleUtils.CreateDocumentList(writer, firstTopic, m_settings, m_useUserTemplate);

                        // ExportTopics returns false only when its own loop throws. Failures
                        // inside single topics are logged by ExportTopic and do not change this
                        // result.
                        res = ExportTopics(writer, topics);

                        // Closes the last paragraph without keeping its indent or forcing Normal,
                        // then leaves the list so that the footer and later content are not
                        // numbered.
                        EndNonEmptyParagraph(writer, false, false);
                        writer.EndList();

                        // Must run after all topics are written, since it looks at the paragraph
                        // before and after every stored table.
                        AdjustTablesDistance(writer);
                        if (!m_useUserTemplate)
                        {
                           // A PAGE field is added to the primary footer only when no user
                           // template is used.
                           AddPageNumbering(writer);
                        }

                        // required to update cross references and page numbers in footers
                        writer.UpdateFields();

                        if (res)
                        {
                           // The final step is clamped to the full step count by NextProgressStep.
                           NextProgressStep(m_progressStepsCount, Resources.ExportStatus_InProgress_Finishing);

                           SaveFormat saveFormat = SaveFormat.Docx;
                           // The string comparison is case-sensitive, so only an extension ending
                           // in lowercase docm selects the macro-enabled format.
                           if (System.IO.Path.GetExtension(m_filePath).EndsWith("docm"))
                           {
                              saveFormat = SaveFormat.Docm;
                           }
                           else if (writer.GetDocumentReader().HasMacros)
                           {
                              writer.RemoveMacros();
                           }

                           res = writer.Save(m_filePath, saveFormat);
                           ProgressEnd?.Invoke(res, res ? string.Empty : string.Format(Resources.ExportErrorFormat, Resources.FileSaveError));
                        }
                     });
                  }
               }
            }
         }
         catch (OperationCanceledException)
         {
            // Cancellation is passed through rather than turned into a false result, so the caller
            // can tell a cancelled export from a failed one.
            throw;
         }
         catch (Exception ex)
         {
            res = false;
            var methodInfo = MethodBase.GetCurrentMethod();
            Logger?.LogException(ex, methodInfo.GetErrorString());
         }

         return res;
      }

      // returns true on successfull export
      private bool ExportTopic(IDocWriter writer, ITopicReader topic, bool calloutTopicOrDescendant = false)
      {
         m_cancellationToken.ThrowIfCancellationRequested();

         bool res = true;
         try
         {
            TopicType topicType = topic.Type;
            // The list and level in force before the topic are kept so that ContinueList can
            // rejoin them after the topic's non-list content.
            var savedList = writer.CurrentList;
            int savedLevel = writer.CurrentListLevelNumber;
            if (topicType == TopicType.CentralTopic)
            {
               // The central topic is written outside any list, so it gets no numbering or list
               // indent.
               writer.EndList();
               // out of list and no indent
            }

            try
            {
               // Newlines in the topic text are replaced with spaces so that the progress message
               // stays on one line.
               string currentProcessMessage = string.Format(Resources.ExportStatus_InProgress_Format, topic.Text.RemoveNewLines(" "));
               NextProgressStep(m_progressStepsCount, currentProcessMessage);

               // Callout topics keep writing into the current paragraph, for example right after
               // the callout title and ": " written by ExportRelationshipCallouts.
               if (topicType != TopicType.Callout)
               {
                           EndNonEmptyParagraph(writer, false, true);
               }

               ExportText(writer, topic, calloutTopicOrDescendant);

               // Leaves the list but keeps the indent, so the content under the text lines up with
               // the topic without being numbered.
               EndListAndKeepIndent(writer);

               ExportInlineInfo(writer, topic, IconsLayout.UnderTopicText);

               // The last non-empty node before the image and info is remembered, so that the gap
               // after the topic text can be widened once the following content exists.
               var nodeToAdjust = FindNodeToAdjust(writer);
               ExportTopicImage(writer, topic);

               bool hasInfo = ExportTopicInfo(writer, topic);
               hasInfo |= ExportNotes(writer, topic);

               // The first adjustment widens the gap after the topic text. When info or notes were
               // written, a second pass widens the gap after that block.
               AdjustVerticalSpace(nodeToAdjust);
               if (hasInfo)
               {
                  nodeToAdjust = FindNodeToAdjust(writer);
                  AdjustVerticalSpace(nodeToAdjust);
               }

               WriteTopicInfoEndLabel(writer, topic);

               // Counterpart of the check in ExecuteAsync: when the central topic is exported, the
               // map preview and table of contents follow its text.
               if (topicType == TopicType.CentralTopic)
               {
                  // central topic
                     InsertAdditionalContent(writer, new List<ITopicReader> { topic });
               }
            }
            finally
            {
               // Runs in finally so that the saved list position is restored even when writing
               // part of the topic throws.
               ContinueList(writer, savedList, savedLevel);
            }

            // Subtopic readers are disposed after the recursive export of the branch.
            using (var subTopics = new DisposableCollection<ITopicReader>(DataUtils.GetSubTopics(topic, m_settings)))
            {
               if (subTopics.Any())
               {
                  bool levelChanged = false;

                  // Sets the list context for the children. Callout children get their own callout
                  // list, and normal topics go one level deeper. The central topic's children stay
                  // at the current level, since the central topic itself was written outside the
                  // list. levelChanged records whether IncreaseListLevel really moved, so that x
                  // lowers the level only when it rose.
                  void ds()
                  {
                     if (topicType == TopicType.Callout)
                     {
                        // callout branch
                           StyleUtils.CreateCalloutList(writer, m_settings);
                     }
                     else if (topicType != TopicType.CentralTopic)
                     {
                        // not callout branch
                        int levelNumber = writer.CurrentListLevelNumber;
                        writer.IncreaseListLevel();
                        levelChanged = levelNumber != writer.CurrentListLevelNumber;
                     }
                  };

                  // Undoes what ds changed: it ends the callout list, or lowers the level only if
                  // ds raised it.
                  void x()
                  {
                     if (topicType == TopicType.Callout)
                     {
                        // callout branch
                           writer.EndList();
                     }
                     else if (levelChanged)
                     {
                        // not callout branch
                           writer.DecreaseListLevel();
                     }
                  };

                  // ds and x are handed to RAIIGuard around the recursive call, so the list
                  // context is undone after the children are written.
                  using (new RAIIGuard(ds, x))
                  {
                     // The callout flag is passed down, so descendants of a callout are also
                     // styled as callout content.
                     ExportTopics(writer, subTopics, calloutTopicOrDescendant);
                  }
               }
            }
         }
         catch (OperationCanceledException)
         {
            throw;
         }
         catch (Exception ex)
         {
            res = false;
            var methodInfo = MethodBase.GetCurrentMethod();
            Logger?.LogException(ex, methodInfo.GetErrorString());
         }

         return res;
      }

      /// <summary>
      /// Every branch is exported when ExportEmptyTopics is set. Otherwise only topics whose id is
      /// in m_topicsToExport are exported. Because ExportTopic catches its own errors, this method
      /// reports false only when enumeration or the filter check throws.
      /// </summary>
      private bool ExportTopics(IDocWriter writer, IEnumerable<ITopicReader> branches, bool calloutTopicsOrDescendants = false)
      {
         m_cancellationToken.ThrowIfCancellationRequested();

         bool res = true;
         try
         {
            foreach (var topic in branches)
            {
               if (m_settings.MapElements.ExportEmptyTopics || m_topicsToExport.Contains(topic.Id))
               {
                  ExportTopic(writer, topic, calloutTopicsOrDescendants);
               }
            }
         }
         catch (OperationCanceledException)
         {
            throw;
         }
         catch (Exception ex)
         {
            res = false;
            var methodInfo = MethodBase.GetCurrentMethod();
            Logger?.LogException(ex, methodInfo.GetErrorString());
         }

         return res;
      }

      /// <summary>
      /// Writes the topic's paragraph in this order: numbering or icons placed before the text, the
      /// text wrapped in a bookmark named by the topic id, a hidden TopicStart marker, icons placed
      /// after the text, and then the end of the paragraph. Any exception, cancellation included,
      /// is logged here and not passed on, so ExportTopic goes on with the rest of the topic.
      /// </summary>
      private void ExportText(IDocWriter writer, ITopicReader topic, bool calloutTopicOrDescendant)
      {
         try
         {
            var topicFont = topic.Font;
            StyleUtils.SetTopicTextStyle(writer, topic, m_settings, calloutTopicOrDescendant, topicFont);
            bool hasIconsBefore = ExportInlineInfo(writer, topic, IconsLayout.BeforeTopicText);
            // Writing the icons changes the current formatting, so the topic text style is applied
            // again before the text.
            if (hasIconsBefore)
            {
               StyleUtils.SetTopicTextStyle(writer, topic, m_settings, calloutTopicOrDescendant, topicFont);
            }

            // With map numbering and nothing written before the text, AllText is used. When icons
            // were written first, the before-text prefix in ExportInlineInfo has already written
            // NumberingPrefix, so only Text is used here.
            string topicText = ((m_settings.DocumentFormatting.NumberingScheme == DocumentNumbering.MapNumbering) && !hasIconsBefore) ? topic.AllText : topic.Text;
            // Trailing whitespace is trimmed and newlines are turned into spaces. The font range
            // offsets below index into this flattened string.
            topicText = topicText.TrimEnd().RemoveNewLines(" ");

            using (new RAIIGuard(() => { StartBookmark(writer, topic.Id); }, () => { EndBookmark(writer, topic.Id); }))
            {
               // Writes the text piece by piece, with the plain font between ranges and the range
               // font inside them. The ranges are read in list order and treated as sorted. For
               // example, "Hello world" with a range from 6 to 10 writes "Hello " plain, then
               // "world" with the range font, and nothing after, because rangeStart becomes 11,
               // which equals the length.
               if (m_settings.TemplateStyle.UseMapStyle && (topicFont.Ranges?.Any() == true))
               {
                  int rangeStart = 0;
                  foreach (var range in topicFont.Ranges)
                  {
                     int count = 0;

                     if (rangeStart < range.From)
                     {
                        StyleUtils.SetTopicTextFont(writer, topic, m_settings, topicFont, null);

                        count = range.From - rangeStart;
                        // Lengths are clamped to the text end. For example, with rangeStart 0, a
                        // range starting at 10 and text of length 8, count shrinks from 10 to 8.
                        count = (rangeStart + count <= topicText.Length) ? count : topicText.Length - rangeStart;
                        string textBefore = topicText.Substring(rangeStart, count);
                        writer.AddText(textBefore);
                     }

                     // The next plain run starts just after the range, because To is inclusive.
                     rangeStart = range.To + 1;
                     StyleUtils.SetTopicTextFont(writer, topic, m_settings, topicFont, range);

                     count = range.To - range.From + 1;
                     count = (range.From + count <= topicText.Length) ? count : topicText.Length - range.From;
                     string text = topicText.Substring(range.From, count);
                     writer.AddText(text);
                  }

                  StyleUtils.SetTopicTextFont(writer, topic, m_settings, topicFont, null);
                  if (rangeStart < topicText.Length)
                  {
                     string textAfter = topicText.Substring(rangeStart, topicText.Length - rangeStart);
                     writer.AddText(textAfter);
                  }
               }
               else
               {
                  writer.AddText(topicText);
               }
            }

            // after bookmarks and fields to apply TopicStart for new bookmark
            if (ExportUtils.CanUseHiddenInfo(m_settings))
            {
               // Saved as hidden information in the current paragraph, marking where this topic's
               // content starts.
               ExportUtils.SaveExportInfo(
                  new ExportInfo()
                  {
                     MapObjectType = MapObjectType.Topic,
                     SubType = topic.Type.ToString(),
                     Id = topic.Id,
                     Parent = topic.Parent?.Id,
                     Description = "TopicStart"
                  },
               writer);
            }

            // Icons set after the text go into the same paragraph. The formatting is then reset
            // and the paragraph ended, keeping the indent and applying Normal to the next
            // paragraph.
            ExportInlineInfo(writer, topic, IconsLayout.AfterTopicText);
            writer.CurrentFont.ResetFormatting();
            EndParagraph(writer, true, true);
         }
         catch (Exception ex)
         {
            Logger?.LogException(ex);
         }
      }

      /// <summary>
      /// Acts only when the configured icon position equals the requested layout, so each of the
      /// three calls per topic writes at most once. Icons and task info are merged, sorted and
      /// written with group names and separators. Returns true when at least one item was written.
      /// </summary>
      private bool ExportInlineInfo(IDocWriter writer, ITopicReader topic, IconsLayout layout)
      {
         bool res = false;
         if (m_settings.IconsStyleInfo.IconsPosition == layout)
         {
            using (var dataItems = DataUtils.GetTopicIconsInfo(m_mapReader, topic, m_settings, true))
            {
               dataItems.Merge(DataUtils.GetTaskInfo(m_mapReader, topic, m_settings, true));
               if (dataItems.Any())
               {
                  DataUtils.SortExportItems(dataItems, m_settings);

                  // Items are separated by "; " when text values or group names are shown, and by
                  // a single space when only icons appear.
                  bool hasValue = m_settings.IconsStyleInfo.RepresentationType.HasFlag(IconsRepresentation.Text);
                  bool hasGroupName = m_settings.IconsGroups.IncludeGroupName;
                  bool useTags = hasGroupName || hasValue;
                  string groupsSeparator = useTags ? "; " : " ";

                  IconsLayout iconsPosition = m_settings.IconsStyleInfo.IconsPosition;

                  // Custom styling of values is turned off only for icons before the text when a
                  // table of contents is requested.
                  bool useCustomStyle = !(layout.Equals(IconsLayout.BeforeTopicText) && m_settings.AdditionalContent.TableOfContent);
                  // The before and after positions share the topic paragraph, so those styles use
                  // the topic font.
                  bool useTopicFont = iconsPosition.Equals(IconsLayout.AfterTopicText) || iconsPosition.Equals(IconsLayout.BeforeTopicText);
                  bool useMapStyle = m_settings.TemplateStyle.UseMapStyle;

                  // Prepares each layout before its items. Before the text, the map numbering
                  // prefix and a space are written. After the text, the style switches to topic
                  // info, the list is ended with the indent kept, and a separator splits the text
                  // from the icons. Under the text, the icons get the topic info style.
                  void ft()
                  {
                     switch (layout)
                     {
                        case IconsLayout.BeforeTopicText:
                           if (m_settings.DocumentFormatting.NumberingScheme == DocumentNumbering.MapNumbering)
                           {
                              string numberingName = topic.NumberingPrefix.RemoveNewLines(" ");
                              writer.AddText(numberingName);
                              writer.AddText(" ");
                           }
                           break;
                        case IconsLayout.AfterTopicText:
                           if (useMapStyle)
                           {
                              writer.CurrentFont.ResetFormatting();
                           }
                           StyleUtils.SetParagraphStyle(writer, CustomStyle.TopicInfo, m_settings, useTopicFont && !useMapStyle, false);
                           EndListAndKeepIndent(writer);
                           if (useMapStyle)
                           {
                              StyleUtils.SetTopicTextFont(writer, topic, m_settings, topic.Font, null);
                           }
                           writer.AddText(groupsSeparator);
                           break;
                        case IconsLayout.UnderTopicText:
                           StyleUtils.SetTopicInfoStyle(writer, m_settings);
                           break;
                     }
                  };

                  // Only the under-text layout owns its paragraph, so only that layout closes it.
                  void t()
                  {
                     if (layout.Equals(IconsLayout.UnderTopicText))
                     {
                        EndNonEmptyParagraph(writer, true, true);
                     }
                  };

                  using (new RAIIGuard(ft, t))
                  {
                     string prevGroupName = string.Empty;
                     int lastIndex = dataItems.Count() - 1;
                     // A group name is written once per run of items from the same group. For
                     // example, items A and B in G1 and C in G2 give "G1: A; B; G2: C". A
                     // separator follows every item but the last, and also the last one before the
                     // text, so that the text stands apart.
                     dataItems.ForEach((item, index) =>
                     {
                        string groupName = hasGroupName ? item.DataItem.Title : string.Empty;
                        if (!string.IsNullOrEmpty(groupName) && (groupName != prevGroupName))
                        {
                           writer.AddText(groupName);
                           writer.AddText(": ");
                           prevGroupName = groupName;
                        }

                        ExportUtils.ExportValue(writer, item, m_mapReader, topic, m_settings, m_topicsToExport, useCustomStyle);
                        if ((index < lastIndex) || layout.Equals(IconsLayout.BeforeTopicText))
                        {
                           if (useCustomStyle)
                           {
                              // The topic info style is applied again before each separator, since
                              // ExportValue with custom styling may leave other formatting in
                              // force.
                              StyleUtils.SetParagraphStyle(writer, CustomStyle.TopicInfo, m_settings, useTopicFont, false);
                           }
                           writer.AddText(groupsSeparator);
                        }
                     });
                  }

                  res = true;
               }
            }
         }

         return res;
      }

      /// <summary>
      /// Writes an inline note only when notes are required and the note is HTML. The note goes in
      /// a paragraph indented one inner step deeper. Tables, shapes, alignment and hyperlinks from
      /// the imported HTML are then adjusted. The finally block restores the indent and the
      /// paragraph, font and table formatting, and widens the gap before the notes. Returns true
      /// only when the HTML was written without an exception.
      /// </summary>
      private bool ExportNotes(IDocWriter writer, ITopicReader topic)
      {
         bool isNotesExported = false;
         if (m_settings.IsNotesRequied)
         {
            var note = (topic as INotes)?.GetNote(FormattedTextType.InlineNote);
            if (note?.IsHTML == true)
            {
               var originalLeftIndent = writer.CurrentParagraph.LeftIndent;
               // Taken before the notes so that, in finally, the gap between the preceding content
               // and the notes can be adjusted.
               var prevNodeToAdjust = FindNodeToAdjust(writer);
               try
               {
                  EndNonEmptyParagraph(writer);
                  StyleUtils.SetNotesStyle(writer, topic, m_settings);
                  SetLeftIndent(writer.CurrentParagraph, originalLeftIndent + m_innerParagraphIndent);

                  // Notes export
                  // Writer will collect all nodes starting from CurrentParagraph to create document from HTML.
                  // But current paragraph does not contain full formatting info and we should apply images containment fix
                  // It is required to use paragraph placed ahead image
                  var prevParagraph = writer.CurrentParagraph;
                  // The sibling before the receiving paragraph, recorded before AddHtml. If it is
                  // still that paragraph's previous sibling afterwards, the fix-up starts at the
                  // paragraph itself. Otherwise it starts at the paragraph's new previous sibling.
                  var notesStarSibling = prevParagraph.PreviousSibling;
                  // useMapStyle is true when IsMapStyleUsed returns false for notes. Only then are
                  // imported tables and paragraphs forced to the notes paragraph's alignment.
                  bool useMapStyle = !StyleUtils.IsMapStyleUsed(CustomStyle.Notes, m_settings);
                  var paragraphAlignment = prevParagraph.Alignment;
                  // Alignments with no table equivalent give null, which leaves the tables'
                  // alignment unchanged.
                  var tableAlignment = ToTableAlignmnet(paragraphAlignment);

                  // The HTML comes from the note itself or, when that is empty, from the file at
                  // FormattedTextPath.
                  string data = string.IsNullOrEmpty(note.FormattedText) ? System.IO.File.ReadAllText(note.FormattedTextPath) : note.FormattedText;
                  writer.AddHtml(data, true);

                  var currentParagraph = writer.CurrentParagraph;
                  // The fix-up walk runs only when the HTML stayed in the same container. It
                  // visits siblings from the start node up to, but not including, the current
                  // paragraph, or stops at null.
                  if (prevParagraph.Parent == currentParagraph.Parent)
                  {
                     var pageSize = GetAvailablePageSize(writer.PageFormat);
                     double maxHeight = pageSize.Height * c_imageHeightScale;
                     var nodeToFix = ((notesStarSibling == prevParagraph.PreviousSibling) ? prevParagraph : prevParagraph.PreviousSibling);
                     while (nodeToFix != currentParagraph && nodeToFix != null)
                     {
                        if ((nodeToFix as Table) is Table table)
                        {
                           // A table with a fixed point width that is wider than the page is
                           // switched to auto width. For example, a left indent of 20, padding of
                           // 10 and a width of 430 give 460, which is more than a usable width of
                           // 450.
                           if (table.PreferredWidth.Type == PreferredWidthType.Points
                               && table.LeftIndent + table.LeftPadding + table.RightPadding + table.PreferredWidth.Value > pageSize.Width)
                           {
                              table.PreferredWidth = new PreferredWidth(PreferredWidthType.Auto, 0);
                           }

                           if (useMapStyle && tableAlignment.HasValue && (tableAlignment.Value != table.Alignmnet))
                           {
                              table.Alignmnet = tableAlignment.Value;
                           }
                        }
                        else if ((nodeToFix as Paragraph) is Paragraph paragraph)
                        {
                           if (useMapStyle && paragraph.Alignment != paragraphAlignment)
                           {
                              paragraph.Alignment = paragraphAlignment;
                           }

                           // Shapes are scaled in proportion, first to fit the width and then the
                           // height. For example, 600 by 300 with 400 available becomes 400 by
                           // 200, and with a maximum height of 150 it becomes 300 by 150.
                           paragraph.GetChildNodes(NodeType.Shape, false).Cast<Shape>().ForEach(shape =>
                           {
                              var widthToFit = pageSize.Width - shape.Left - paragraph.LeftIndent - paragraph.RightIndent;
                              if (shape.Width > widthToFit)
                              {
                                 shape.Height *= widthToFit / shape.Width;
                                 shape.Width = widthToFit;
                              }

                              if (shape.Height > maxHeight)
                              {
                                 shape.Width *= maxHeight / shape.Height;
                                 shape.Height = maxHeight;
                              }
                           });
                        }

                        // A paragraph is checked on its own, while a table or other container
                        // gives all its nested paragraphs, so links inside tables are handled too.
                        var currentParagraphs = (nodeToFix.NodeType == NodeType.Paragraph)
                           ? new List<Paragraph> { nodeToFix as Paragraph }
                           : nodeToFix.GetChildNodes(NodeType.Paragraph, true).Cast<Paragraph>().ToList();
                        using (var mapReader = topic.Map)
                        {
                           // Each hyperlink is passed to FixHyperlinkToTopic with the topic's map
                           // and then underlined. Its text turns blue only when its color equals
                           // the paragraph mark's color (black when that is missing), so links
                           // that already have a distinct color keep it.
                           currentParagraphs.SelectMany(paragraph => paragraph.Fields).Where(field => field.Type == FieldType.Hyperlink).Cast<FieldHyperlink>().ForEach(hyperlink =>
                           {
                              ExportUtils.FixHyperlinkToTopic(mapReader, hyperlink);
                              hyperlink.VisibleTextNodes.ForEach(textNode =>
                              {
                                 textNode.Font.Underline = Underline.Single;
                                 var originalColor = textNode.ParentParagraph?.ParagraphBreakFont?.Color ?? System.Drawing.Color.Black;
                                 if (textNode.Font.Color == originalColor)
                                 {
                                    textNode.Font.Color = System.Drawing.Color.Blue;
                                 }
                              });
                           });
                        }

                        // Moves to the next sibling. A null sibling ends the walk before the
                        // current paragraph is reached.
                        nodeToFix = nodeToFix.NextSibling;
                     }
                  }
               }
               finally
               {
                  // Runs even when the import fails, so the HTML's fonts, table settings and
                  // paragraph formatting do not leak into the next topic content. The indent goes
                  // back to its value before the notes.
                  EndNonEmptyParagraph(writer, false);
                  writer.CurrentFont.ResetFormatting();
                  RestoreTableDefaults(writer);
                  writer.CurrentParagraph.ResetFormatting();
                  SetLeftIndent(writer.CurrentParagraph, originalLeftIndent);
                  AdjustVerticalSpace(prevNodeToAdjust);
               }

               isNotesExported = true;
            }
         }
         return isNotesExported;
      }

      private bool ExportTopicImage(IDocWriter writer, ITopicReader topic)
      {
         bool isImageExported = false;
         // A null settings object counts as images being required.
         if (m_settings?.IsImagesRequired ?? true)
         {
            var topicWithImage = topic as ITopicImage;
            if ((topicWithImage != null) && topicWithImage.HasImage)
            {
               // Thumbnails are sized from the source size, while other images use their size in
               // the topic. InsertImage reads these values as millimetres.
               var approximateImageSize = topicWithImage.Thumbnail ? topicWithImage.SourceSize : topicWithImage.SizeInTopic;
               using (var imageStream = topicWithImage.GetImage(true))
               {
                  StyleUtils.SetParagraphStyle(writer, CustomStyle.TopicImage, m_settings, false, false);
                  isImageExported = InsertImage(writer, imageStream, approximateImageSize);
                  EndNonEmptyParagraph(writer);
               }
            }
         }

         return isImageExported;
      }

      /// <summary>
      /// Adds the image to the current paragraph, scaled into the usable width between the
      /// paragraph indents and into the image height share of the page, with the aspect ratio kept.
      /// It is anchored to the paragraph with top and bottom wrapping. Returns false and logs when
      /// anything throws.
      /// </summary>
      private bool InsertImage(IDocWriter writer, System.IO.Stream image, System.Drawing.SizeF realImageSize)
      {
         bool res = true;
         try
         {
            var maxSizeOnPage = GetAvailablePageSize(writer.PageFormat);

            var paragraph = writer.CurrentParagraph;
            double maxImageWidthPoints = maxSizeOnPage.Width - paragraph.LeftIndent - paragraph.RightIndent;
            double maxImageHeightPoints = maxSizeOnPage.Height * c_imageHeightScale;
            Shape image1 = null;
            if (realImageSize != System.Drawing.SizeF.Empty)
            {
               double widthPoints = ConversionUtils.MillimetrsToPoints(realImageSize.Width);
               double heightPoints = ConversionUtils.MillimetrsToPoints(realImageSize.Height);
               // Width is fitted first, then height. For example, 500 by 400 points with a maximum
               // width of 450 becomes 450 by 360, which is still below a maximum height of 525.
               if (maxImageWidthPoints < widthPoints)
               {
                  heightPoints *= (maxImageWidthPoints / widthPoints);
                  widthPoints = maxImageWidthPoints;
               }

               if (maxImageHeightPoints < heightPoints)
               {
                  widthPoints *= (maxImageHeightPoints / heightPoints);
                  heightPoints = maxImageHeightPoints;
               }

               image1 = writer.AddImage(image, widthPoints, heightPoints);
            }
            else
            {
               // With no known size, zero sizes are passed and the size is left to AddImage.
               image1 = writer.AddImage(image, 0, 0);
            }

            image1.WrapType = WrapType.TopBottom;
            image1.RelativeVerticalPosition = VerticalPosition.Paragraph;
            image1.Left = paragraph.LeftIndent;
            if (!m_settings.TemplateStyle.UseMapStyle)
            {
               // With template styles, the image is moved down by the paragraph's space before.
               // With map styles, AdjustVerticalSpace handles the spacing instead.
               image1.Top = paragraph.SpaceBefore;
            }
         }
         catch (Exception ex)
         {
            res = false;
            Logger?.LogException(ex);
         }

         return res;
      }

      /// <summary>
      /// Writes the topic's info items, grouping consecutive items that share a layout into one
      /// table, list or paragraph block. All blocks use the indent in force before the first one.
      /// Returns true when there were any items.
      /// </summary>
      private bool ExportTopicInfo(IDocWriter writer, ITopicReader topic)
      {
         bool res = false;
         using (var infoItems = DataUtils.GetTopicInfo(m_mapReader, topic, m_settings))
         {
            if (infoItems.Any())
            {
               double originalIndent = writer.CurrentParagraph.LeftIndent;

               StyleUtils.SetTopicInfoStyle(writer, m_settings);

               int i = 0;
               while (i < infoItems.Count())
               {
                  // layout creation block
                  TopicInfoLayout currentLayout = StyleUtils.GetTopicInfoLayout(infoItems.ElementAt(i).DataItem, m_settings);
                  // The first item always matches its own layout, so each pass takes at least one
                  // item and the loop ends. For example, layouts Table, Table, List, Table give
                  // three blocks of 2, 1 and 1 items.
                  var topicInfoItems = infoItems.Skip(i).TakeWhile((item) => StyleUtils.GetTopicInfoLayout(item.DataItem, m_settings) == currentLayout).ToList();
                  i += topicInfoItems.Count;

                  switch (currentLayout)
                  {
                     case TopicInfoLayout.Table:
                        TableLayoutExport(writer, topic, topicInfoItems, originalIndent);
                        break;
                     case TopicInfoLayout.List:
                        ListLayoutExport(writer, topic, topicInfoItems, originalIndent);
                        break;
                     default:
                        ParagraphLayoutExport(writer, topic, topicInfoItems, originalIndent);
                        break;
                  }
               }

               EndNonEmptyParagraph(writer);

               res = true;
            }
         }

         return res;
      }

      /// <summary>
      /// Each item gets one row. A prefixed item puts its title in the first cell and its value in
      /// the second. Other items put the value in the first cell and merge the second cell into it.
      /// The finally block ends the table, styles it at the given indent, registers it for spacing
      /// fixes and restores the indent and table defaults.
      /// </summary>
      private void TableLayoutExport(IDocWriter writer, ITopicReader topic, List<DataValueProperty> topicInfoItems, double indent)
      {
         var topicInfoTable = writer.StartTable();
         writer.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

         try
         {
            writer.CurrentParagraph.LeftIndent = 0;

            foreach (var item in topicInfoItems)
            {
               var cell1 = topicInfoTable.AddCell();
               // A cell paragraph must not stay a list item carried over from the topic list.
               if (writer.CurrentParagraph.IsListItem)
               {
                  writer.EndList();
               }
               SetLeftIndent(writer.CurrentParagraph, 0);
               StyleUtils.SetTopicInfoStyle(writer, m_settings);

               if (StyleUtils.HasPrefix(item.DataItem.Type, m_settings))
               {
                  // prefix
                  writer.AddText(item.DataItem.Title);
                  topicInfoTable.AddCell();

                  // value
                  ExportValue(writer, item, topic);
               }
               else
               {
                  // value
                  ExportValue(writer, item, topic);

                  // merge empty cell
                  var cell2 = topicInfoTable.AddCell();
                  cell1.CellFormat.HorizontalMerge = CellMerge.First;
                  cell2.CellFormat.HorizontalMerge = CellMerge.Previous;
               }

               // When a callout, relationship or dependency value leaves the cell's current
               // paragraph empty and outside a list, that paragraph is removed so the cell has no
               // blank line.
               if (((item.DataItem.Type == ExportDataItemType.Callout) ||
                  (item.DataItem.Type == ExportDataItemType.Relationship) ||
                  (item.DataItem.Type == ExportDataItemType.TaskDependency)) && writer.CurrentParagraph.IsEmpty && !writer.CurrentParagraph.IsListItem)
               {
                  RemoveCurrentParagraph(writer);
               }

               topicInfoTable.EndRow();
            }
         }
         finally
         {
            // The table is ended before it is styled and stored, and the writer continues in a new
            // paragraph at the original indent.
            writer.EndTable();

            StyleUtils.SetTopicInfoTableStyle(topic, topicInfoTable, indent);
            StoreTableToAdjustDistance(topicInfoTable);
            EndNonEmptyParagraph(writer, false);
            writer.CurrentParagraph.LeftIndent = indent;
            RestoreTableDefaults(writer);
         }
      }

      /// <summary>
      /// Groups items under list titles, which come only from the default order. When the title
      /// changes, the current paragraph and list end and a header paragraph is written one inner
      /// indent deeper. The list is created only when the first item needs it. For example, titles
      /// T1, T1, T2 give header T1 with two items, then header T2 with one.
      /// </summary>
      private void ListLayoutExport(IDocWriter writer, ITopicReader topic, List<DataValueProperty> topicInfoItems, double indent)
      {
         string currentTitle = string.Empty;

         try
         {
            foreach (var item in topicInfoItems)
            {
               StyleUtils.SetTopicInfoStyle(writer, m_settings);

               string title = m_settings.OrderInfo.IsDefaultOrder ? StyleUtils.GetListTitle(item.DataItem, m_settings) : string.Empty;
               if (currentTitle != title)
               {
                  EndNonEmptyParagraph(writer, false, false);
                  writer.EndList();
                  SetLeftIndent(writer.CurrentParagraph, indent + m_innerParagraphIndent);

                  if (!string.IsNullOrEmpty(title))
                  {
                     // new header and list begining
                     writer.AddText(title);
                     writer.EndParagraph(false);
                  }
                  else if (!string.IsNullOrEmpty(currentTitle))
                  {
                     writer.EndParagraph(false);
                  }

                  currentTitle = title;
               }

               if (writer.CurrentList == null)
               {
                  StyleUtils.CreateTopicInfoList(writer, indent);
               }

               string prefix = StyleUtils.HasPrefix(item.DataItem.Type, m_settings) ? item.DataItem.Title : string.Empty;
               // The prefix is skipped when it equals the group title, so the same label is not
               // repeated on each item.
               if (!string.IsNullOrEmpty(prefix) && (prefix != title))
               {
                  writer.AddText(prefix);
                  writer.AddText(": ");
               }

               ExportValue(writer, item, topic);
            }
         }
         finally
         {
            EndNonEmptyParagraph(writer, false);
            writer.EndList();
            writer.CurrentParagraph.LeftIndent = indent;
         }
      }

      /// <summary>
      /// Gives each item the topic info style and an indent one inner step deeper, with its title
      /// and ": " when the item type has a prefix.
      /// </summary>
      private void ParagraphLayoutExport(IDocWriter writer, ITopicReader topic, List<DataValueProperty> topicInfoItems, double indent)
      {
         double itemsIndent = indent + m_innerParagraphIndent;

         try
         {
            foreach (var item in topicInfoItems)
            {
               StyleUtils.SetTopicInfoStyle(writer, m_settings);
               SetLeftIndent(writer.CurrentParagraph, itemsIndent);

               // A callout is written as a whole topic, so the paragraph before it is closed
               // first, and only if it has content.
               if (item.DataItem.Type == ExportDataItemType.Callout)
               {
                  // new paragraph for branch callout
                  EndNonEmptyParagraph(writer, true, false);
               }

               if (StyleUtils.HasPrefix(item.DataItem.Type, m_settings))
               {
                  writer.AddText(item.DataItem.Title);
                  writer.AddText(": ");
               }

               ExportValue(writer, item, topic);
            }
         }
         finally
         {
            // if last coment is empty it will reset comment
            EndNonEmptyParagraph(writer, false);
            writer.CurrentParagraph.LeftIndent = indent;
         }
      }

      /// <summary>
      /// Ordinary values go through ExportUtils with custom styling. Relationships and dependencies
      /// then add their callouts. A callout value is exported as a full topic with the callout
      /// flag, under the same filter that ExportTopics uses.
      /// </summary>
      private void ExportValue(IDocWriter writer, DataValueProperty nameValue, ITopicReader topic)
      {
         if (nameValue.DataItem.Type != ExportDataItemType.Callout)
         {
            ExportUtils.ExportValue(writer, nameValue, m_mapReader, topic, m_settings, m_topicsToExport, true);
            if ((nameValue.DataItem.Type == ExportDataItemType.Relationship) || (nameValue.DataItem.Type == ExportDataItemType.TaskDependency))
            {
               ExportRelationshipCallouts(writer, topic, nameValue);
            }
         }
         else if (m_settings.MapElements.ExportEmptyTopics || m_topicsToExport.Contains((nameValue.Value as ITopicReader).Id))
         {
            ExportTopic(writer, nameValue.Value as ITopicReader, true);
         }
      }

      /// <summary>
      /// Writes a relationship's callout topics under the topic, but only when that topic is the
      /// relationship's first object and the relationship can be found and is valid. The callouts
      /// are also written only when more than one is exportable, or the single one has exportable
      /// info. In list layout the prefix becomes a header paragraph; otherwise it is written before
      /// each callout as "title: ".
      /// </summary>
      private void ExportRelationshipCallouts(IDocWriter writer, ITopicReader topic, DataValueProperty dataValue)
      {
         var relationshipInfo = dataValue.Value as RelationshipInfo;
         if (topic.Id == relationshipInfo.Object1Id)
         {
            using (var relationship = m_mapReader.FindMapObject(relationshipInfo.Id) as IRelationship)
            {
               if ((relationship != null) && relationship.IsValid)
               {
                  using (var calloutTopics = new DisposableCollection<ITopicReader>(DataUtils.GetCalloutTopics(relationship, m_settings)))
                  {
                     // Filters lazily against the export set, so each Count and First below
                     // enumerates the callouts again.
                     var exportableTopics = calloutTopics.Where((item) => m_topicsToExport.Contains(item.Id));
                     if ((exportableTopics.Count() > 1) || ((exportableTopics.Count() == 1) && DataUtils.HasExportInfo(exportableTopics.First(), m_settings, false)))
                     {
                        // we will export callouts only if we have selected more than one callout per relartionship
                        // or selected object has some exportableinfo
                        double indent = writer.CurrentParagraph.LeftIndent;
                        var adjustNode = FindNodeToAdjust(writer);

                        string title = string.Empty;
                        // Table layout shows no callout prefix.
                        if ((m_settings.TopicLayout != TopicInfoLayout.Table) && StyleUtils.HasPrefix(ExportDataItemType.Callout, m_settings))
                        {
                           var documentSettings = m_settings.DocumentFormatting;
                           title = DataUtils.GetPrefix(documentSettings.IncludeCalloutPrefix, documentSettings.CalloutPrefix, Resources.CalloutPrefix);
                        }

                        EndNonEmptyParagraph(writer);
                        if (m_settings.TopicLayout == TopicInfoLayout.List)
                        {
                           writer.EndList();
                           if (!string.IsNullOrEmpty(title))
                           {
                              StyleUtils.SetTopicInfoStyle(writer, m_settings);
                              SetLeftIndent(writer.CurrentParagraph, indent + m_innerParagraphIndent);
                              writer.AddText(title);
                              EndNonEmptyParagraph(writer);
                           }
                        }

                        try
                        {
                           exportableTopics.ForEach(callout =>
                           {
                              if (m_settings.TopicLayout != TopicInfoLayout.List)
                              {
                                 SetLeftIndent(writer.CurrentParagraph, indent + m_innerParagraphIndent);
                                 if (!string.IsNullOrEmpty(title))
                                 {
                                    StyleUtils.SetTopicInfoStyle(writer, m_settings);
                                    writer.AddText(title);
                                    writer.AddText(": ");
                                 }
                              }
                              else if (writer.CurrentList == null)
                              {
                                 StyleUtils.CreateTopicInfoList(writer, indent);
                              }

                              ExportTopic(writer, callout, true);
                              // The gap after the content before the callouts is adjusted again
                              // after each callout is written.
                              AdjustVerticalSpace(adjustNode);
                           });
                        }
                        finally
                        {
                           // reset formatting
                           EndNonEmptyParagraph(writer, false);
                           // Restores the indent that was in force before the callouts, even when
                           // writing one of them throws.
                           SetLeftIndent(writer.CurrentParagraph, indent);
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Chooses where the document comes from. With map styles off, an existing user template is
      /// used, or else the standard Normal template found in Word's folder, or a blank document
      /// when none is found. With map styles on, a blank document always gets the map's normal
      /// font. The start page setting then clears the template, trims it to its first pages or adds
      /// page breaks.
      /// </summary>
      private IDocWriter CreateDocument(System.Globalization.CultureInfo uiCulture)
      {
         // create word document
         IDocWriter res = null;

         m_useUserTemplate = false;
         string filePath = string.Empty;
         if (!m_settings.TemplateStyle.UseMapStyle)
         {
            // Template styles carry their own indents, so no extra inner indent is added.
            m_innerParagraphIndent = 0;
            if (!string.IsNullOrEmpty(m_settings.TemplateStyle.TemplateFilePath) && System.IO.File.Exists(m_settings.TemplateStyle.TemplateFilePath))
            {
               filePath = m_settings.TemplateStyle.TemplateFilePath;
               m_useUserTemplate = true;
            }
            else
            {
               filePath = FindStandardWordTemplate();
            }
         }
         else
         {
            var documentSettings = m_settings.DocumentFormatting;
            // Custom numbering at list level 1 uses no inner indent. Every other map style setup
            // uses the base indent.
            m_innerParagraphIndent = ((documentSettings.NumberingScheme == DocumentNumbering.CustomNumbering) && (documentSettings.IndentLevel == ListLevel.Level1)) ? 0 : c_baseInnerParagraphIndent;
         }

         var startPage = m_settings.DocumentFormatting.StartPage;
         bool useTemplate = !string.IsNullOrEmpty(filePath);
         // The start page value minus one, used as a zero-based page index. For example, a value
         // of 3 gives index 2.
         int startPageIndex = (int)startPage - 1;
         if (useTemplate)
         {
            res = new DocumentWriter(filePath) { Logger = Logger };
            switch (startPage)
            {
               // Topics start on a new page after everything in the template.
               case StartPage.AfterTemplateContent:
                  StartNewPage(res, useTemplate);
                  break;

               // The template body is cleared so that topics begin on the first page.
               case StartPage.Page1:
                  res.ClearDocumentBody();
                  break;

               case StartPage.Page2:
               case StartPage.Page3:
               case StartPage.Page4:
                  // At most startPageIndex template pages are kept, fewer if the template is
                  // shorter. For example, index 2 with a 5-page template keeps pages 0 and 1, then
                  // page breaks are added until the start page is reached.
                  int count = Math.Min(startPageIndex, res.GetDocumentReader().PageCount);
                  res = res.ExtractPages(0, count);
                  StartNewPage(res, useTemplate, startPageIndex);
                  break;
            }
         }
         else
         {
            res = new DocumentWriter() { Logger = Logger };
            if ((res != null) && m_settings.TemplateStyle.UseMapStyle)
            {
               // This runs on a thread pool thread, so the UI culture is set before the normal
               // style font is changed.
               Thread.CurrentThread.CurrentUICulture = uiCulture;
               StyleUtils.ChangeNormalStyleFont(res, m_mapReader, m_settings);
            }

            if ((startPage == StartPage.Page2) || (startPage == StartPage.Page3) || (startPage == StartPage.Page4))
            {
               // A blank document gets leading page breaks so that topics begin on the chosen
               // page.
               StartNewPage(res, useTemplate, startPageIndex);
            }
         }

         return res;
      }

      /// <summary>
      /// Resets the progress counters, raises ProgressStart, fills in settings defaults and
      /// collects the export id set. The step size is then recomputed so that the remaining budget
      /// is spread over the topics. Returns false and logs on any exception other than
      /// cancellation.
      /// </summary>
      private async Task<bool> InitDataAsync(IDocWriter writer, System.Globalization.CultureInfo uiCulture, IEnumerable<ITopicReader> topicsBranches)
      {
         bool res = true;
         try
         {
            // initialization
            // ensure that operating and documents thread uses same UI culture
            Thread.CurrentThread.CurrentUICulture = uiCulture;

            m_progressStepsCount = c_progressLimit;
            m_progressInitStepsCount = c_progressInitLimit;
            m_currentProgressStep = 0;

            ProgressStart?.Invoke(m_progressStepsCount);

            m_selectedTopics = m_selectedBranchesOnly ? topicsBranches.Select((t) => t.Id).ToList() : null;
            m_settings.ResultFile = m_filePath;

            // The collection phase step is the initialization budget divided by the branch count,
            // capped at 1000. For example, 40 branches give min(1000, 500), which is 500.
            m_progressDelta = Math.Min(c_minProgressDelta, m_progressInitStepsCount / topicsBranches.Count());

            // default values
            CreateSettingsDefaults();

            // toBeExported
            var topicIdsToBeExported = await InitSubTopicsInfoAsync(topicsBranches, topicsBranches);
            // Duplicates are dropped, because a topic can be reached as both a subtopic and a
            // callout, and a parent can be added for several children.
            var idsResult = topicIdsToBeExported?.Distinct() ?? new List<string>();

            m_topicsToExport = new HashSet<string>(idsResult);
            // The remaining budget is shared across the topics plus one step for finishing. For
            // example, with 3000 steps used and 499 topics, each step is 97000 / 500, which is
            // 194.
            m_progressDelta = (m_progressStepsCount - m_currentProgressStep) / (m_topicsToExport.Count + 1);
         }
         catch (OperationCanceledException)
         {
            throw;
         }
         catch (Exception ex)
         {
            res = false;
            var methodInfo = MethodBase.GetCurrentMethod();
            Logger?.LogException(ex, methodInfo.GetErrorString());
         }

         return res;
      }

      /// <summary>
      /// Collects export ids level by level. For each branch it gathers the subtopics, the callouts
      /// and the callouts of relationships and dependencies where the branch is the first object,
      /// and recurses into them. The Select is lazy, so the child tasks start only when
      /// Task.WhenAll enumerates them, after this level's ids are added. The child readers are
      /// disposed in finally, once all recursive calls have finished.
      /// </summary>
      private async Task<List<string>> InitSubTopicsInfoAsync(IEnumerable<ITopicReader> topicsBranches, IEnumerable<ITopicReader> topParents)
      {
         m_cancellationToken.ThrowIfCancellationRequested();

         // One progress step is taken per call, so each group of siblings counts once, clamped at
         // the initialization budget.
         NextProgressStep(m_progressInitStepsCount, Resources.ExportStatus_Collecting_TopicInfo);

         var topicsToExport = new List<string>();
         var tempTopics = new List<ITopicReader>();
         try
         {
            var topicsToExportTasks = topicsBranches.Select((topic) =>
            {
               var subTopics = DataUtils.GetSubTopics(topic, m_settings).ToList();
               subTopics.AddRange(DataUtils.GetCalloutTopics(topic, m_settings));
               var relationships = DataUtils.GetRelationships(topic, m_settings).ToList();
               relationships.AddRange(DataUtils.GetDependencies(topic, m_settings));
               relationships.Where((relInfo) => (relInfo.Object1Id == topic.Id)).ForEach((relInfo) =>
               {
                  using (var relationship = m_mapReader.FindMapObject(relInfo.Id) as IRelationship)
                  {
                     if ((relationship != null) && relationship.IsValid)
                     {
                        subTopics.AddRange(DataUtils.GetCalloutTopics(relationship, m_settings));
                     }
                  }
               });

               if (subTopics.Any())
               {
                  tempTopics.AddRange(subTopics);
                  return InitSubTopicsInfoAsync(subTopics, topParents);
               }

               return Task.FromResult<List<string>>(null);
            });

            topicsBranches.ForEach((topic) =>
            {
               // With ExportEmptyTopics every topic is added. Otherwise only topics passing
               // ShouldBeExported are added. Parents are added only for the first id in this
               // call's list, since siblings share the same ancestors.
               if ((topic.Type != TopicType.Callout) || DataUtils.HasExportInfo(topic, m_settings, true))
               {
                  // skip callouts without exportable info
                  if (m_settings.MapElements.ExportEmptyTopics)
                  {
                     topicsToExport.Add(topic.Id);
                  }
                  else if (ShouldBeExported(topic))
                  {
                     AddTopicToList(topicsToExport, topic, topParents, !topicsToExport.Any());
                  }
               }
            });

            // Awaiting here enumerates the lazy Select, which starts the recursion for every
            // branch. Null results come from branches without children.
            var results = await Task.WhenAll(topicsToExportTasks);
            results.ForEach((res) =>
            {
               if (res != null)
               {
                  topicsToExport.AddRange(res);
               }
            });
         }
         finally
         {
            tempTopics.ForEach((topic) => { topic.Dispose(); });
         }

         return topicsToExport;
      }

      /// <summary>
      /// A topic is exported when any of these holds: it is not the central topic (or AllTopics is
      /// off) and has confirmed task info, non-empty required notes or required comments; or it is
      /// the central topic and AllTopics is on. For example, a plain topic with only comments
      /// passes only when comments are required.
      /// </summary>
      private bool ShouldBeExported(ITopicReader topic)
      {
         if (!m_settings.AllTopics || (topic.Type != TopicType.CentralTopic))
         {
            if (m_settings.Task.IncludedInfo != InclusionType.ConfirmInclude || !topic.HasTaskInfo)
            {
               if (!m_settings.IsNotesRequied || ((topic as INotes)?.IsEmpty ?? true))
               {
                  return m_settings.IsCommentsRequired && topic.HasComments;
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Adds the topic id and, when requested, walks up its parents adding each topic parent's id.
      /// In selected-branches mode the walk stops at the first parent that is one of the top
      /// branches. A parent that is not a topic ends the walk, since its Parent cannot be read.
      /// Every parent reader fetched is disposed.
      /// </summary>
      private void AddTopicToList(List<string> ids, ITopicReader topic, IEnumerable<ITopicReader> topParents, bool addParents)
      {
         ids.Add(topic.Id);
         if (addParents)
         {
            var tempParents = new List<IMapObject>();
            try
            {
               // add all parents
               var nextParent = topic.Parent;
               while (nextParent != null)
               {
                  tempParents.Add(nextParent);
                  if (nextParent is ITopicReader)
                  {
                     string topicId = nextParent.Id;
                     ids.Add(topicId);
                     if (m_selectedBranchesOnly && topParents.Any((item) => item.Id == topicId))
                     {
                        break;
                     }
                  }

                  nextParent = (nextParent as ITopicReader)?.Parent;
               }
            }
            finally
            {
               // dispose
               tempParents.ForEach((temp) => { temp.Dispose(); });
            }
         }
      }

      /// <summary>
      /// Empty names are skipped, and errors are logged rather than thrown, so a failed bookmark
      /// does not stop the text from being written.
      /// </summary>
      private void StartBookmark(IDocWriter writer, string name)
      {
         try
         {
            if (!string.IsNullOrEmpty(name))
            {
               writer.StartBookmark(name);
            }
         }
         catch (Exception ex)
         {
            var methodInfo = MethodBase.GetCurrentMethod();
            Logger?.LogException(ex, methodInfo.GetErrorString());
         }
      }

      /// <summary>
      /// Counterpart of StartBookmark, with the same empty-name skip and the same logging of
      /// errors.
      /// </summary>
      private void EndBookmark(IDocWriter writer, string name)
      {
         try
         {
            if (!string.IsNullOrEmpty(name))
            {
               writer.EndBookmark(name);
            }
         }
         catch (Exception ex)
         {
            var methodInfo = MethodBase.GetCurrentMethod();
            Logger?.LogException(ex, methodInfo.GetErrorString());
         }
      }

      /// <summary>
      /// Inserts the optional map preview image and table of contents at the writer's current
      /// position.
      /// </summary>
      private void InsertAdditionalContent(IDocWriter writer, IEnumerable<ITopicReader> topics)
      {
         if (m_settings.AdditionalContent.MapPreviewImage)
         {
            using (var graphicExporter = m_mapReader.GraphicExport)
            {
               NextProgressStep(m_progressInitStepsCount, Resources.ExportStatus_Building_Preview);
               graphicExporter.RenderHiddenSubtopics = m_settings.AllTopics;
               // Parent topics are added to the render when exporting selected branches, or when
               // AllTopics is on and the visible central topic is not the real central topic.
               bool addParentToRender = m_selectedBranchesOnly;
               if (!addParentToRender && m_settings.AllTopics)
               {
                  using (var parent = m_mapReader.VisibleCentralTopic)
                  {
                     addParentToRender = parent.Type != TopicType.CentralTopic;
                  }
               }

               if (addParentToRender)
               {
                  foreach (var topic in topics)
                  {
                     graphicExporter.AddTopic(topic, -1);
                  }
               }

               m_cancellationToken.ThrowIfCancellationRequested();

               var paragraph = writer.CurrentParagraph;
               var sizeF = GetAvailablePageSize(writer.PageFormat);
               // The preview may use the page width between the current paragraph's indents.
               sizeF.Width -= (float)(paragraph.LeftIndent + paragraph.RightIndent);

               // check image export to dpi requirements and limitations
               System.IO.Stream imageStream = null;

               try
               {
                  System.Drawing.Size requiredSize = System.Drawing.Size.Empty;
                  // Resolutions are tried from highest to lowest. The first size within the pixel
                  // ceiling that yields a stream is used. When every attempt is over the ceiling
                  // or returns null, no image is inserted.
                  int[] requiredDPIs = { 600, 300, 200, 120, 96 };
                  foreach (int dpi in requiredDPIs)
                  {
                     requiredSize = GetMaxImageSizeInPixels(sizeF, dpi);
                     if (requiredSize.Width * requiredSize.Height <= c_maxPixelsCount)
                     {
                        imageStream = graphicExporter.GetZoomedImage(1, true, requiredSize.Width, requiredSize.Height);
                        if (imageStream != null)
                        {
                           break;
                        }
                     }
                  }

                  if (imageStream != null)
                  {
                     EndNonEmptyParagraph(writer, false);
                     StyleUtils.SetParagraphStyle(writer, CustomStyle.MapGraphics, m_settings, false, false);
                     if (InsertImage(writer, imageStream, System.Drawing.SizeF.Empty))
                     {
                        // fixing image position
                        var image = writer.CurrentParagraph.GetChildNodes(NodeType.Shape, false).FirstOrDefault() as Shape;
                        // Only an image sitting at Top 0 is moved; a missing image counts as 1 and
                        // is left alone. With map styles it moves down by the preferred spacing
                        // only after a table. Otherwise it takes the topic info base style's space
                        // before.
                        if ((image?.Top ?? 1) == 0)
                        {
                           if (m_settings.TemplateStyle.UseMapStyle)
                           {
                              if (writer.CurrentParagraph.PreviousSibling?.NodeType == NodeType.Table)
                              {
                                 image.Top = c_prefferedSpaceBetweenParagraphs;
                              }
                           }
                           else
                           {
                              string style = StyleUtils.GetBaseStyleName(CustomStyle.TopicInfo, m_settings);
                              var styleRef = writer.GetStyle(style);
                              image.Top = styleRef.SpaceBefore;
                           }
                        }

                        EndNonEmptyParagraph(writer, false);
                     }
                  }
               }
               finally
               {
                  // The rendered stream is disposed even when inserting the image fails.
                  imageStream?.Dispose();
               }
            }
         }

         // table of content
         if (m_settings.AdditionalContent.TableOfContent)
         {
            // A paragraph is closed only when the table of contents was created.
            if (StyleUtils.CreateTableOfContents(writer, m_settings))
            {
               EndNonEmptyParagraph(writer, false);
            }
         }
      }

      /// <summary>
      /// Order information is built before template styles. Both write their results back into
      /// m_settings.
      /// </summary>
      private void CreateSettingsDefaults()
      {
         CreateDefaultOrderInfo();
         CreateDefaultTemplateStyleInfo();
      }

      // create default order itemns, confirmation flag should be resetted if defaults are not applied
      private void CreateDefaultOrderInfo()
      {
         // Only groups whose inclusion is set to ConfirmInclude are collected, and each collection
         // counts as one progress step. The controller then rebuilds OrderedExportItems from the
         // collected map info.
         var mapInfo = new MapInfo();
         if (m_settings.IconsGroups.IncludedInfo == InclusionType.ConfirmInclude)
         {
            m_cancellationToken.ThrowIfCancellationRequested();
            NextProgressStep(m_progressInitStepsCount, Resources.ExportStatus_Collecting_Icons);
            mapInfo.IconsGroups = DataUtils.GetIconsGroups(m_mapReader, m_settings, m_selectedBranchesOnly);
         }

         if (m_settings.TagsGroups.IncludedInfo == InclusionType.ConfirmInclude)
         {
            m_cancellationToken.ThrowIfCancellationRequested();
            NextProgressStep(m_progressInitStepsCount, Resources.ExportStatus_Collecting_Tags);
            mapInfo.TagsGroups = DataUtils.GetTagsGroups(m_mapReader, m_settings, m_selectedBranchesOnly);
         }

         if (m_settings.Properties.IncludedInfo == InclusionType.ConfirmInclude)
         {
            m_cancellationToken.ThrowIfCancellationRequested();
            NextProgressStep(m_progressInitStepsCount, Resources.ExportStatus_Collecting_Properties);
            mapInfo.Properties = DataUtils.GetProperties(m_mapReader, m_settings, m_selectedBranchesOnly);
         }

         var controller = new ContentOrderController()
         {
            MapInfo = mapInfo,
            Settings = m_settings,
            IsDefaultOrder = m_settings.OrderInfo.IsDefaultOrder
         };
         m_cancellationToken.ThrowIfCancellationRequested();
         m_settings.OrderInfo.OrderedExportItems = controller.GetOrderedSelectedItems(m_settings.OrderInfo.OrderedExportItems);
      }

      // create default template style items, confirmation flag should be resetted if default are not applied
      private void CreateDefaultTemplateStyleInfo()
      {
         // Default styles are generated only when the list is empty, so a list that was already
         // set up is kept.
         if (m_settings.TemplateStyle.StyleList.Count == 0)
         {
            m_cancellationToken.ThrowIfCancellationRequested();
            NextProgressStep(m_progressInitStepsCount, Resources.ExportStatus_Collecting_TemplateStyles);
            m_settings.TemplateStyle.StyleList = DataUtils.GetDefaultTemplateStyleItems(m_settings.TemplateStyle.UseMapStyle);
         }
      }

      /// <summary>
      /// Adds the current step size and clamps the result at maxValue. For example, 19800 plus 500
      /// against the initialization budget of 20000 reports 20000.
      /// </summary>
      private void NextProgressStep(int maxValue, string message = null)
      {
         m_currentProgressStep += m_progressDelta;
         if (m_currentProgressStep > maxValue)
         {
            m_currentProgressStep = maxValue;
         }

         Progress?.Invoke(m_currentProgressStep, message ?? string.Empty);
      }

      private void AddPageNumbering(IDocWriter writer)
      {
         // The PAGE field is updated by the UpdateFields call in ExecuteAsync.
         writer.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
         writer.InsertField("PAGE", "");
         writer.CurrentParagraph.Alignment = ParagraphAlignment.Center;
      }

      /// <summary>
      /// With map styles, tops up the gap between a node and its next sibling to the preferred
      /// spacing. For example, space after 4 plus space before 2 gives 6, so the paragraph's space
      /// after grows by 6 to 10. After a table the extra space goes to the next paragraph's space
      /// before. A null node or unsupported sibling is left alone.
      /// </summary>
      private void AdjustVerticalSpace(BaseDocumentNode node)
      {
         if (m_settings.TemplateStyle.UseMapStyle)
         {
            var nextNode = node?.NextSibling;
            if (IsSupportedToAdjustNode(node) && IsSupportedToAdjustNode(nextNode))
            {
               double currentSpace = GetVerticalSpace(node, false) + GetVerticalSpace(nextNode, true);
               double changeSpaceDelta = c_prefferedSpaceBetweenParagraphs - currentSpace;

               if (changeSpaceDelta > 0)
               {
                  switch (node.NodeType)
                  {
                     case NodeType.Table:
                        if ((nextNode as Paragraph) is Paragraph paragraph)
                        {
                           paragraph.SpaceBefore += changeSpaceDelta;
                        }
                        break;
                     case NodeType.Paragraph:
                        (node as Paragraph).SpaceAfter += changeSpaceDelta;
                        break;
                  }
               }
            }
         }
      }

      private void StoreTableToAdjustDistance(Table table)
      {
         // Only template style tables are stored. With map styles, AdjustVerticalSpace handles the
         // gaps as the export goes.
         if (!m_settings.TemplateStyle.UseMapStyle)
         {
            m_tablesToAdjustSpace.Add(table);
         }
      }

      /// <summary>
      /// Adds the topic info style's space before and after to the paragraphs around each stored
      /// table, since those tables do not carry that spacing themselves. For example, a space
      /// before of 6 adds 6 to the previous paragraph's space after. A neighbour holding only
      /// shapes without visible text is skipped.
      /// </summary>
      private void AdjustTablesDistance(IDocWriter writer)
      {
         string styleName = StyleUtils.GetBaseStyleName(CustomStyle.TopicInfo, m_settings);
         var style = writer.GetStyle(styleName);
         if ((style.SpaceBefore > 0) || (style.SpaceAfter > 0))
         {
            foreach (Table table in m_tablesToAdjustSpace)
            {
               var prevSibling = table.PreviousSibling as Paragraph;
               if (prevSibling != null)
               {
                  // add space for table after previous paragraph is already there
                  if (style.SpaceBefore > 0 && (prevSibling.HasVisibleText || !prevSibling.GetChildNodes(NodeType.Shape, false).Any()))
                  {
                     prevSibling.SpaceAfter += style.SpaceBefore;
                  }
               }

               var nextSibling = table.NextSibling as Paragraph;
               if (nextSibling != null)
               {
                  if (style.SpaceAfter > 0 && (nextSibling.HasVisibleText || !nextSibling.GetChildNodes(NodeType.Shape, false).Any()))
                  {
                     nextSibling.SpaceBefore += style.SpaceAfter;
                  }
               }
            }
         }
      }

      /// <summary>
      /// With map styles the indent is absolute. Otherwise it is added to the paragraph style's own
      /// indent. For example, a style indent of 18 plus 5 gives 23.
      /// </summary>
      private void SetLeftIndent(Paragraph paragraph, double indent)
      {
         if (m_settings.TemplateStyle.UseMapStyle)
         {
            paragraph.LeftIndent = indent;
         }
         else
         {
            paragraph.LeftIndent = paragraph.Style.LeftIndent + indent;
         }
      }

      // use this method for correct indent values whhen EmptyParagraphsOption != UseStyle
      private void EndListAndKeepIndent(IDocWriter writer)
      {
         // EndList can change the indent, so the indent from before is applied again. The
         // exception is custom numbering at level 1, which uses 0.
         double originalLeftIndent = writer.CurrentParagraph.LeftIndent;
         writer.EndList();

         var documentSettings = m_settings.DocumentFormatting;
         writer.CurrentParagraph.LeftIndent = (documentSettings.NumberingScheme == DocumentNumbering.CustomNumbering) && (documentSettings.IndentLevel == ListLevel.Level1) ? 0 : originalLeftIndent;
      }

      /// <summary>
      /// Writes a hidden TopicInfoEnd marker into the last non-empty paragraph of the topic's
      /// content. The writer moves there briefly and then back to its original paragraph.
      /// </summary>
      private void WriteTopicInfoEndLabel(IDocWriter writer, ITopicReader topic)
      {
         if (ExportUtils.CanUseHiddenInfo(m_settings))
         {
            var topicInfoParaapgh = FindLastTopicInfoParagraph(writer);
            if (topicInfoParaapgh != null)
            {
               // Returns the original paragraph so that moveFormFunc can be given it to move back.
               Func<Paragraph> moveToFunc = () =>
               {
                  var originalParagraph = writer.CurrentParagraph;
                  if (originalParagraph != topicInfoParaapgh)
                  {
                     writer.MoveTo(topicInfoParaapgh);
                  }

                  return originalParagraph;
               };

               Action<Paragraph> moveFormFunc = (Paragraph toChange) =>
               {
                  if (writer.CurrentParagraph != toChange)
                  {
                     writer.MoveTo(toChange);
                  }
               };

               using (new RAIIGuard<Paragraph>(moveToFunc, moveFormFunc))
               {
                  ExportUtils.SaveExportInfo(
                     new ExportInfo()
                     {
                        MapObjectType = MapObjectType.Topic,
                        Id = topic.Id,
                        Description = "TopicInfoEnd"
                     },
                     writer);
               }
            }
         }
      }

      /// <summary>
      /// Starts a new paragraph only when the current one has content or starts with a style
      /// separator, which avoids blank paragraphs. An empty paragraph is reused instead: its style
      /// is set to Normal and its formatting reset when asked, and its indent is kept when
      /// keepIndent is true.
      /// </summary>
      private static void EndNonEmptyParagraph(IDocWriter writer, bool keepIndent = true, bool applyNormalStyle = true)
      {
         if (!writer.CurrentParagraph.IsEmpty || writer.CurrentParagraph.IsStartFromStyleSeparator)
         {
            EndParagraph(writer, keepIndent, applyNormalStyle);
         }
         else if (applyNormalStyle && (writer.CurrentParagraph.StyleName != "Normal"))
         {
            double currentIndent = writer.CurrentParagraph.LeftIndent;
            writer.CurrentParagraph.StyleName = "Normal";
            writer.CurrentParagraph.ResetFormatting();
            writer.CurrentFont.ResetFormatting();

            if (keepIndent)
            {
               writer.CurrentParagraph.LeftIndent = currentIndent;
            }
         }
      }

      /// <summary>
      /// The indent is read before the paragraph ends so that it can be carried over to the new
      /// one. Normal style is applied only when the writer reports that it started a new paragraph.
      /// </summary>
      private static void EndParagraph(IDocWriter writer, bool keepIndent = true, bool applyNormalStyle = true)
      {
         double currentIndent = writer.CurrentParagraph.LeftIndent;
         if (writer.EndParagraph(false) && applyNormalStyle)
         {
            writer.CurrentParagraph.StyleName = "Normal";
            writer.CurrentParagraph.ResetFormatting();
            writer.CurrentFont.ResetFormatting();
         }

         if (keepIndent)
         {
            writer.CurrentParagraph.LeftIndent = currentIndent;
         }
      }

      /// <summary>
      /// With a saved list, the next paragraph rejoins it at the saved level without keeping the
      /// indent, since the list sets the indent. Without a list, the indent is kept.
      /// </summary>
      private static void ContinueList(IDocWriter writer, List list, int listLevel)
      {
         if (list != null)
         {
            EndNonEmptyParagraph(writer, false, false);
            writer.SetList(list, listLevel);
         }
         else
         {
            EndNonEmptyParagraph(writer, true, false);
         }
      }

      /// <summary>
      /// The writer moves to the removed paragraph's previous sibling. When there is none, or the
      /// move throws, it moves to the document end.
      /// </summary>
      private static void RemoveCurrentParagraph(IDocWriter writer)
      {
         var previousSibling = writer.CurrentParagraph.PreviousSibling;
         writer.CurrentParagraph.Remove();
         try
         {
            if (previousSibling != null)
            {
               writer.MoveTo(previousSibling);
            }
            else
            {
               writer.MoveToDocumentEnd();
            }
         }
         catch
         {
            writer.MoveToDocumentEnd();
         }
      }

      /// <summary>
      /// Page size minus margins. For example, a width of 612 with margins of 72 on each side gives
      /// 468.
      /// </summary>
      private static System.Drawing.SizeF GetAvailablePageSize(PageFormat pageFormat)
      {
         System.Drawing.SizeF res = System.Drawing.SizeF.Empty;
         res.Width = (float)(pageFormat.Width - pageFormat.LeftMargin - pageFormat.RightMargin);
         res.Height = (float)(pageFormat.Height - pageFormat.TopMargin - pageFormat.BottomMargin);

         return res;
      }

      /// <summary>
      /// Converts the usable size in points to pixels at the given resolution. The result is
      /// compared against the pixel ceiling before rendering.
      /// </summary>
      private static System.Drawing.Size GetMaxImageSizeInPixels(System.Drawing.SizeF sizeInPoints, int dpi)
      {
         var res = new System.Drawing.Size(ConversionUtils.PointsToPixels(sizeInPoints.Width, dpi), ConversionUtils.PointsToPixels(sizeInPoints.Height, dpi));
         return res;
      }

      /// <summary>
      /// Returns the first file matching Normal.dot* in Word's user templates folder, or an empty
      /// string. An empty string makes CreateDocument fall back to a blank document.
      /// </summary>
      private static string FindStandardWordTemplate()
      {
         string res = string.Empty;
         try
         {
            string folder = GeneralUtils.GetWordUserTemplatesPath();
            if (!string.IsNullOrEmpty(folder))
            {
               var templates = System.IO.Directory.GetFiles(folder, "Normal.dot*");
               if (templates.Length > 0)
               {
                  res = templates[0];
               }
            }
         }
         catch (Exception)
         {
            // in case of non-standard OS. No log needed.
         }

         return res;
      }

      private static void RestoreTableDefaults(IDocWriter writer)
      {
         // The vertical alignment is set again after the reset, matching the setting
         // TableLayoutExport applies when it starts a table.
         writer.ResetTableFormatting();
         writer.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
      }

      // we need last not empty paragraph.
      // it may be for example PreviousSibling of current table
      private static Paragraph FindLastTopicInfoParagraph(IDocWriter writer)
      {
         // Walks back over empty paragraphs. A preceding table gives its last paragraph, and any
         // other node ends the walk at the current empty paragraph.
         var res = writer.CurrentParagraph;
         while (res?.IsEmpty == true)
         {
            var previousSibling = res.PreviousSibling;
            if (previousSibling is Paragraph)
            {
               res = previousSibling as Paragraph;
            }
            else if (previousSibling is Table)
            {
               var lastParagraph = (previousSibling as Table).Paragraphs.LastOrDefault();
               if (lastParagraph != null)
               {
                  res = lastParagraph;
                  break;
               }
            }
            else
            {
               break;
            }
         }

         return res;
      }

      /// <summary>
      /// Steps back over empty paragraphs to the last node with content. The result may be a table,
      /// another node type or null.
      /// </summary>
      private static BaseDocumentNode FindNodeToAdjust(IDocWriter writer)
      {
         BaseDocumentNode node = writer.CurrentParagraph;
         while ((node as Paragraph)?.IsEmpty == true)
         {
            node = (node as Paragraph).PreviousSibling;
         }

         return node;
      }

      private static bool IsSupportedToAdjustNode(BaseDocumentNode node)
      {
         return (node is Paragraph) || (node is Table);
      }

      /// <summary>
      /// Top gives space before or distance top; bottom gives space after or distance bottom. Other
      /// node types count as 0.
      /// </summary>
      private static double GetVerticalSpace(BaseDocumentNode node, bool top)
      {
         double res = 0;
         switch (node.NodeType)
         {
            case NodeType.Table:
               res = top ? (node as Table).DistanseTop : (node as Table).DistanseBottom;
               break;
            case NodeType.Paragraph:
               res = top ? (node as Paragraph).SpaceBefore : (node as Paragraph).SpaceAfter;
               break;
         }

         return res;
      }

      // expects at least one topic in document. (empty maap is not accepted)
      private static void StartNewPage(IDocWriter writer, bool useTemplate, int startPageIndex = 0)
      {
         // The do-while always adds at least one break. For example, 2 pages with index 2 adds one
         // break and stops at 3. A one-page blank document with index 3 adds three breaks.
         int pageCount = writer.GetDocumentReader().PageCount;
         if (useTemplate)
         {
            // With a template, the breaks go at the end of the body at top level, outside any
            // table or other container.
            writer.MoveToDocumentEnd();
            writer.MoveToTopLevelParent();
         }

         // uses at least one page for topics
         do
         {
            writer.AddBreak(BreakType.PageBreak);
            ++pageCount;
         }
         while (startPageIndex >= pageCount); // many pages
      }

      /// <summary>
      /// Left and justify map to left, and center and right map to themselves. Distributed and
      /// kashida variants give null, and so does any other value, which also fails a debug
      /// assertion.
      /// </summary>
      private static TableAlignment? ToTableAlignmnet(ParagraphAlignment alignment)
      {
         TableAlignment? res = null;
         switch (alignment)
         {
            case ParagraphAlignment.Left:
            case ParagraphAlignment.Justify:
               res = TableAlignment.Left;
               break;
            case ParagraphAlignment.Center:
               res = TableAlignment.Center;
               break;
            case ParagraphAlignment.Right:
               res = TableAlignment.Right;
               break;
            case ParagraphAlignment.Distributed:
            case ParagraphAlignment.ArabicMediumKashida:
            case ParagraphAlignment.ArabicHighKashida:
            case ParagraphAlignment.ArabicLowKashida:
            case ParagraphAlignment.ThaiDistributed:
               break;
            default:
               Debug.Assert(false);
               break;
         }

         return res;
      }
   }
}
