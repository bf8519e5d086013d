/*
 * Turns document paragraphs back into topic data. It sorts paragraphs by custom or built-in style
 * into import kinds and outline levels, and parses typed values from their text runs: dates,
 * priority, progress, duration, cost, resources, dependencies, relationships and comment headers.
 * Most readers first call GetText with separator removal, which drops field data, hidden runs and
 * punctuation-only runs, and then scan for digits or localized labels. Localized label lists are
 * built once per locale id, with the UI culture switched to that locale, and kept in static
 * dictionaries. JSON in PRIVATE fields gives ids and endpoints when present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Data;

namespace Elnerex.MmWordAddIn.Core
{
  internal static class ImportUtils
  {
    /// <summary>
    /// Characters TryReadPositiveDouble allows inside a number after its first digit, so that group
    /// and decimal separators stay part of the number.
    /// </summary>
    private const string c_validNumberSymbols = ",. '";
    /// <summary>
    /// Separates author from date in a comment header. Spaces are needed on both sides, so a hyphen
    /// inside a name such as "A-B" does not split it.
    /// </summary>
    private const string c_commentPartsDelimeter = " - ";

    /// <summary>
    /// Caches keyed by locale id (LCID), each filled on first lookup for that locale and then
    /// reused by every later call. They hold localized duration unit strings, dependency
    /// description parts and relationship labels.
    /// </summary>
    private static Dictionary<int, List<KeyValuePair<string, TaskDurationUnit>>> m_localizedDurationUnits = new Dictionary<int, List<KeyValuePair<string, TaskDurationUnit>>>();
    private static Dictionary<int, List<ImportUtils.DependencyItem>> m_localizedDependency = new Dictionary<int, List<ImportUtils.DependencyItem>>();
    private static Dictionary<int, List<ImportUtils.RelationshipItem>> m_localizedRelationshipLabels = new Dictionary<int, List<ImportUtils.RelationshipItem>>();

    /// <summary>
    /// A paragraph with one of the custom styles is classified by that style alone. Any other
    /// paragraph falls back to its built-in style and outline level. Callers that already know the
    /// custom style can pass it to skip the style-name lookup.
    /// </summary>
    internal static ImportType GetImportType(
      Paragraph paragraph,
      CustomStyle? mmCustomStyle = null)
    {
      ImportType importType = ImportType.Unknown;
      CustomStyle mmCustomStyle1 = mmCustomStyle.HasValue ? mmCustomStyle.Value : ImportUtils.GetMmCustomStyle(paragraph);
      importType = mmCustomStyle1 != CustomStyle.None ? ImportUtils.GetMmParagraphImportType(mmCustomStyle1) : ImportUtils.GetStandardParagraphImportType(paragraph);
      return importType;
    }

    internal static bool IsCentralTopic(Paragraph paragraph, CustomStyle? mmCustomStyle = null)
    {
      CustomStyle customStyle = mmCustomStyle.HasValue ? mmCustomStyle.Value : ImportUtils.GetMmCustomStyle(paragraph);
      // Without a custom style, the built-in "Title" style also counts as the central topic,
      // matching GetStandardParagraphImportType.
      return customStyle == CustomStyle.CentralTopic || customStyle == CustomStyle.None && paragraph.StyleName == "Title";
    }

    internal static int GetScopeLevel(Paragraph paragraph)
    {
      // Nesting depth of the enclosing table, or 0 for a paragraph outside any table.
      return paragraph.ParentTable?.NestingLevel ?? 0;
    }

    internal static int GetLevel(Paragraph paragraph, CustomStyle? mmCustomStyle = null)
    {
      int level = 0;
      CustomStyle mmCustomStyleType = mmCustomStyle.HasValue ? mmCustomStyle.Value : ImportUtils.GetMmCustomStyle(paragraph);
      // Custom styles use the fixed table in GetMmParagraphLevel. Other paragraphs use their
      // outline level, where body text counts as level 1.
      level = mmCustomStyleType != CustomStyle.None ? ImportUtils.GetMmParagraphLevel(mmCustomStyleType) : ImportUtils.GetStandardParagraphLevel(paragraph);
      return level;
    }

    /// <summary>
    /// Collects the notes that follow a topic, starting at startParagraphIndex and going on while
    /// paragraphs classify as Notes or Misc. A table is taken whole as one node unless it holds a
    /// non-notes custom style or the parent topic paragraph. Such a table is walked paragraph by
    /// paragraph instead. Paragraphs holding only hidden text or fields are skipped. The loop stops
    /// at the first other import type, at the end of the sequence, or at a candidate table with no
    /// non-empty notes paragraph.
    /// </summary>
    internal static List<BaseDocumentNode> ReadNotes(
      IEnumerable<Paragraph> paragraphs,
      Paragraph parentTopicParagraph,
      int startParagraphIndex)
    {
      List<BaseDocumentNode> result = new List<BaseDocumentNode>();
      // Remembers the first index, so the table alignment below runs only on the first pass.
      int num1 = startParagraphIndex;
      int count = paragraphs.Count<Paragraph>();
      Paragraph paragraph = paragraphs.ElementAt<Paragraph>(startParagraphIndex);
      ImportType importType = ImportUtils.GetImportType(paragraph);
      // Tables found to hold a non-notes custom style. Their paragraphs are then read one at a
      // time, not as a block.
      List<Table> tableList = new List<Table>();
      while (importType.Equals((object) ImportType.Notes) || importType.Equals((object) ImportType.Misc))
      {
        BaseDocumentNode baseDocumentNode = (BaseDocumentNode) null;
        Table table = paragraph.IsInTable ? paragraph.ParentTable : (Table) null;
        if (table != (Table) null && !tableList.Contains(table))
        {
          Paragraph[] array = table.Paragraphs.ToArray<Paragraph>();
          if (((IEnumerable<Paragraph>) array).Any<Paragraph>((Func<Paragraph, bool>) (pr => ImportUtils.HasNonNotesMmCustomStyle(pr))))
            tableList.Add(table);
          if (!tableList.Contains(table) && !((IEnumerable<Paragraph>) array).Contains<Paragraph>(parentTopicParagraph))
          {
            // A candidate table with nothing to import ends the notes block entirely, not just
            // this table.
            if (!((IEnumerable<Paragraph>) array).Any<Paragraph>((Func<Paragraph, bool>) (pr => ImportUtils.IsNonEmptyNotesParagraph(pr))))
              break;
            baseDocumentNode = (BaseDocumentNode) table;
            int num2 = array.Count<Paragraph>();
            int num3 = 0;
            if (startParagraphIndex == num1)
            {
              // When reading starts inside a table, the index moves back to the table's first row
              // paragraph. For example, starting at 10 on the third paragraph (position 2) of a
              // 5-paragraph table gives 10 - 2 + 5 = 13, the first paragraph after the table.
              num3 = array.FindIndex((Predicate<Paragraph>) (pr => (BaseDocumentNode) pr == (BaseDocumentNode) paragraph));
              if (num3 > 0)
                startParagraphIndex -= num3;
            }
            startParagraphIndex += num2;
          }
        }
        // Reached for a paragraph outside a table, or in a table that is excluded or already
        // marked. The index always moves by one, even when the paragraph is not kept.
        if (baseDocumentNode == (BaseDocumentNode) null)
        {
          ++startParagraphIndex;
          if (ImportUtils.IsParagraphShouldBeImported(paragraph))
            baseDocumentNode = (BaseDocumentNode) paragraph;
        }
        if (baseDocumentNode != (BaseDocumentNode) null)
          result.Add(baseDocumentNode);
        if (startParagraphIndex < count)
        {
          paragraph = paragraphs.ElementAt<Paragraph>(startParagraphIndex);
          importType = ImportUtils.GetImportType(paragraph);
        }
        else
          importType = ImportType.Empty;
      }
      return result;
    }

    /// <summary>
    /// A Notes-styled paragraph counts even when blank. An unstyled one counts only with a shape or
    /// non-whitespace text. Any other custom style gives false.
    /// </summary>
    internal static bool IsNonEmptyNotesParagraph(Paragraph paragraph)
    {
      CustomStyle mmCustomStyle = ImportUtils.GetMmCustomStyle(paragraph);
      bool flag = mmCustomStyle == CustomStyle.Notes;
      if (!flag && mmCustomStyle == CustomStyle.None)
        flag = paragraph.HasShape || !string.IsNullOrWhiteSpace(paragraph.GetText());
      return flag;
    }

    internal static bool IsParagraphShouldBeImported(Paragraph paragraph, CustomStyle customStyle = CustomStyle.None)
    {
      // Any passed custom style forces import. Otherwise only paragraphs whose sole content is
      // hidden text or fields are dropped. A completely empty paragraph is still imported, since
      // HasOnlyServiceObjects needs hidden text or a field.
      return customStyle != CustomStyle.None || !ImportUtils.HasOnlyServiceObjects(paragraph);
    }

    internal static bool HasOnlyServiceObjects(Paragraph paragraph)
    {
      // True only when nothing is visible (no visible text and no non-text objects) yet the
      // paragraph holds hidden text or at least one field.
      return !paragraph.HasVisibleText && !paragraph.HasNonTextObjects && (paragraph.HasHiddenText || paragraph.Fields.Any<Field>());
    }

    internal static bool IsNotesSeparatorParagraph(Paragraph paragraph)
    {
      // A blank, object-free paragraph not styled as Notes.
      return ImportUtils.GetMmCustomStyle(paragraph) != CustomStyle.Notes && !paragraph.HasNonTextObjects && string.IsNullOrWhiteSpace(paragraph.GetText());
    }

    /// <summary>
    /// With removeSeparatorNodes, text is rebuilt only from runs that are not field data, not
    /// hidden and not exact separators. Without it, the paragraph's full text is used. In both
    /// cases control codes are removed first, and then ConvertVTtoCRLF is applied.
    /// </summary>
    internal static string GetText(Paragraph paragraph, bool removeSeparatorNodes = false)
    {
      string text = string.Empty;
      if (removeSeparatorNodes)
      {
        IEnumerable<string> values = ((IEnumerable<TextNode>) paragraph.TextNodes).Where<TextNode>((Func<TextNode, bool>) (node => !node.IsFieldData && !node.Font.Hidden && !ImportUtils.IsSeparatorNode(node))).Select<TextNode, string>((Func<TextNode, string>) (node => node.Text));
        text = string.Join(string.Empty, values);
      }
      else
        text = paragraph.GetText();
      text = GeneralUtils.ConvertVTtoCRLF(GeneralUtils.RemoveControlCodes(text));
      return text;
    }

    internal static bool IsSeparatorNode(TextNode node)
    {
      string text = node.Text;
      // Only whole-run matches count. A run ";" alone, or "; " followed by other text in the same
      // run, is kept.
      return text == ": " || text == "; " || text == " " || text == ", ";
    }

    internal static bool HasMmCustomStyle(Paragraph paragraph)
    {
      string styleName = paragraph.StyleName;
      // Compares the style name against every custom style name. Same test as GetMmCustomStyle
      // returning something other than None.
      return StyleUtils.cMmStyleNames.Any<KeyValuePair<CustomStyle, string>>((Func<KeyValuePair<CustomStyle, string>, bool>) (kvp => kvp.Value == styleName));
    }

    internal static CustomStyle GetMmCustomStyle(Paragraph paragraph)
    {
      CustomStyle mmCustomStyle = CustomStyle.None;
      string styleName = paragraph.StyleName;
      // The first entry whose name matches wins. None is returned when no name matches.
      foreach (KeyValuePair<CustomStyle, string> cMmStyleName in StyleUtils.cMmStyleNames)
      {
        if (cMmStyleName.Value == styleName)
        {
          mmCustomStyle = cMmStyleName.Key;
          break;
        }
      }
      return mmCustomStyle;
    }

    internal static DateTime? ReadDate(Paragraph paragraph)
    {
      DateTime? nullable1 = new DateTime?();
      DateTime result;
      string text = ImportUtils.GetText(paragraph, true);
      // Uses the language of the first run, or the current culture when the paragraph has no runs.
      // TryReadDateTime then retries in the current culture.
      int localeId = paragraph.TextNodes.FirstOrDefault<TextNode>()?.Font.LocaleId ?? CultureInfo.CurrentCulture.LCID;
      if (ImportUtils.TryReadDateTime(localeId, text, out result))
        nullable1 = new DateTime?(result);
      return nullable1;
    }

    internal static Priority? ReadPriority(Paragraph paragraph)
    {
      Priority? nullable1 = new Priority?();
      int result;
      // Only the first run of digits counts, and it must be 1 to 9. For example "Priority 3" gives
      // 3, and "12" gives null.
      if (ImportUtils.TryReadPositiveInt(paragraph, out result) && result <= 9 && result >= 1)
        nullable1 = new Priority?((Priority) result);
      return nullable1;
    }

    internal static int? ReadProgress(Paragraph paragraph)
    {
      int? nullable1 = new int?();
      int result;
      // Accepts 0 to 100 from the first run of digits. "75%" gives 75, and "150" gives null.
      if (ImportUtils.TryReadPositiveInt(paragraph, out result) && result <= 100 && result >= 0)
        nullable1 = new int?(result);
      return nullable1;
    }

    /// <summary>
    /// Returns an empty dictionary when no number is found, otherwise one entry. The unit is looked
    /// up in the first run's locale and then in the current UI culture. If neither matches, the
    /// value is stored under TaskDurationUnit.Unknown.
    /// </summary>
    internal static Dictionary<TaskDurationUnit, double> ReadDuration(Paragraph paragraph)
    {
      Dictionary<TaskDurationUnit, double> dictionary = new Dictionary<TaskDurationUnit, double>();
      double result;
      if (ImportUtils.TryReadPositiveDouble(paragraph, out result))
      {
        string text = ImportUtils.GetText(paragraph, true);
        int localeId1 = paragraph.TextNodes.First<TextNode>().Font.LocaleId;
        TaskDurationUnit key;
        if (!ImportUtils.TryFindDurationUnit(localeId1, text, out key))
        {
          int localeId2 = CultureInfo.CurrentUICulture.LCID;
          if (localeId1 != localeId2)
            ImportUtils.TryFindDurationUnit(localeId2, text, out key);
        }
        dictionary.Add(key, result);
      }
      return dictionary;
    }

    internal static double? ReadCost(Paragraph paragraph)
    {
      double? nullable1 = new double?();
      // The first hidden, non-field run is tried first as a number in the paragraph's locale.
      // Because && binds tighter than ||, a missing or unparsable hidden value falls back to the
      // first number in the visible text.
      string text = ((IEnumerable<TextNode>) paragraph.TextNodes).FirstOrDefault<TextNode>((Func<TextNode, bool>) (node => !node.IsFieldData && node.Font.Hidden))?.Text;
      NumberFormatInfo numberFormat = CultureInfo.GetCultureInfo(paragraph.TextNodes.FirstOrDefault<TextNode>()?.Font.LocaleId ?? CultureInfo.CurrentCulture.LCID).NumberFormat;
      double result;
      if (!string.IsNullOrEmpty(text) && double.TryParse(text, NumberStyles.Number, (IFormatProvider) numberFormat, out result) || ImportUtils.TryReadPositiveDouble(paragraph, out result))
        return new double?(result);
      return new double?();
    }

    /// <summary>
    /// Visible runs give resource names, split on ", " after trimming ';' and spaces from their
    /// ends. Each new name closes the current resource and opens another. Hidden runs prefixed
    /// "Rate:", "RateUnit:" or "Load:" set values on the resource named last. For example, visible
    /// "A, B" then hidden "Rate:50" gives A with no rate, and B with rate 50.
    /// </summary>
    internal static List<TopicData.Resource> ReadResources(Paragraph paragraph)
    {
      List<TopicData.Resource> res = new List<TopicData.Resource>();
      TopicData.Resource resource = new TopicData.Resource();
      ((IEnumerable<TextNode>) paragraph.TextNodes).Where<TextNode>((Func<TextNode, bool>) (node => !node.IsFieldData && !ImportUtils.IsSeparatorNode(node))).ForEach<TextNode>((Action<TextNode>) (node =>
      {
        if (!node.Font.Hidden)
        {
          ((IEnumerable<string>) node.Text.Trim("; ".ToCharArray()).Split(new string[1]
          {
            ", "
          }, StringSplitOptions.RemoveEmptyEntries)).ForEach<string>((Action<string>) (name =>
          {
            // The first name fills the initial resource, so hidden values read before any name end
            // up on that first resource.
            if (!string.IsNullOrEmpty(resource.Name))
            {
              res.Add(resource);
              resource = new TopicData.Resource();
            }
            resource.Name = name;
          }));
        }
        else
        {
          NumberFormatInfo numberFormat = CultureInfo.GetCultureInfo(node.Font.LocaleId).NumberFormat;
          string text = node.Text.Trim();
          if (text.StartsWith("Rate:"))
          {
            double result;
            // Returning from the lambda skips just this run. An unparsable value leaves the field
            // unchanged.
            if (!double.TryParse(text.Substring("Rate:".Length), NumberStyles.Number, (IFormatProvider) numberFormat, out result))
              return;
            resource.Rate = new double?(result);
          }
          else if (text.StartsWith("RateUnit:"))
          {
            RateUnit result;
            // Parsed with the default case-sensitive Enum.TryParse, so the text must match a
            // RateUnit member name exactly.
            if (!Enum.TryParse<RateUnit>(text.Substring("RateUnit:".Length), out result))
              return;
            resource.RateUnit = result;
          }
          else
          {
            if (!text.StartsWith("Load:"))
              return;
            double result;
            if (!double.TryParse(text.Substring("Load:".Length), NumberStyles.Number, (IFormatProvider) numberFormat, out result))
              return;
            resource.Load = result;
          }
        }
      }));
      // Adds the resource still open, unless it has no name or has the same name as the last one
      // already added.
      if (!string.IsNullOrEmpty(resource.Name) && (!res.Any<TopicData.Resource>() || res.Last<TopicData.Resource>().Name != resource.Name))
        res.Add(resource);
      return res;
    }

    internal static TopicData.TaskInfo.Dependency ReadDependency(Paragraph paragraph)
    {
      TopicData.TaskInfo.Dependency result = (TopicData.TaskInfo.Dependency) null;
      string text = ImportUtils.GetText(paragraph, true);
      // Falls back to the current UI culture when there are no runs, while ReadDate falls back to
      // the current culture.
      int localeId = paragraph.TextNodes.FirstOrDefault<TextNode>()?.Font.LocaleId ?? CultureInfo.CurrentUICulture.LCID;
      ImportUtils.DependencyItem result1;
      if (!ImportUtils.TryFindDependency(localeId, text, out result1) && localeId != CultureInfo.CurrentUICulture.LCID)
        ImportUtils.TryFindDependency(CultureInfo.CurrentUICulture.LCID, text, out result1);
      if (result1 != null)
      {
        // A dependency is returned only when the text matches a localized description and the
        // paragraph has a hyperlink field. Otherwise the result is null.
        FieldHyperlink fieldHyperlink = paragraph.GetFields(FieldType.Hyperlink).FirstOrDefault<Field>() as FieldHyperlink;
        if (fieldHyperlink != null)
        {
          // Export info of a Relationship with SubType "Dependency" takes priority. It supplies
          // the id and both endpoints. Otherwise the id is empty and only one endpoint comes from
          // the hyperlink target.
          ExportInfo exportInfo = ImportUtils.ReadExportInfo(paragraph).Where<ExportInfo>((Func<ExportInfo, bool>) (item => item.MapObjectType == MapObjectType.Relationship && item.SubType == "Dependency")).FirstOrDefault<ExportInfo>();
          result = new TopicData.TaskInfo.Dependency(exportInfo?.Id ?? string.Empty)
          {
            Type = result1.TaskDependency
          };
          if (exportInfo != null)
          {
            result.Object1Id = exportInfo.Parent;
            result.Object2Id = exportInfo.PointTo;
          }
          else if (result1.IsPredecessor)
            result.Object2Id = fieldHyperlink.SubAddress;
          else
            result.Object1Id = fieldHyperlink.SubAddress;
        }
      }
      return result;
    }

    internal static RelationshipInfo ReadRelationship(Paragraph paragraph)
    {
      RelationshipInfo result = (RelationshipInfo) null;
      string text = ImportUtils.GetText(paragraph, true);
      int localeId1 = paragraph.TextNodes.FirstOrDefault<TextNode>()?.Font.LocaleId ?? CultureInfo.CurrentUICulture.LCID;
      ImportUtils.RelationshipItem relationshipItem;
      int num;
      // The second lookup runs only when the text locale differs from the current UI culture. The
      // assignment to num inside the condition captures that culture's id for the call.
      if (ImportUtils.TryFindRelationship(localeId1, text, out relationshipItem) || localeId1 != (num = CultureInfo.CurrentUICulture.LCID) && ImportUtils.TryFindRelationship(num, text, out relationshipItem))
      {
        // Only hyperlinks with a non-empty SubAddress count, so a link to an outside address alone
        // yields null.
        FieldHyperlink fieldHyperlink = paragraph.GetFields(FieldType.Hyperlink).Cast<FieldHyperlink>().Where<FieldHyperlink>((Func<FieldHyperlink, bool>) (link => !string.IsNullOrEmpty(link.SubAddress))).FirstOrDefault<FieldHyperlink>();
        if (fieldHyperlink != null)
        {
          ExportInfo exportInfo = ImportUtils.ReadExportInfo(paragraph).Where<ExportInfo>((Func<ExportInfo, bool>) (item => item.MapObjectType == MapObjectType.Relationship)).FirstOrDefault<ExportInfo>();
          result = new RelationshipInfo(exportInfo?.Id ?? string.Empty);
          if (exportInfo != null)
          {
            result.Object1Id = exportInfo.Parent ?? string.Empty;
            result.Object2Id = exportInfo.PointTo ?? string.Empty;
          }
          else if (relationshipItem.IsPredecessor)
            result.Object2Id = fieldHyperlink.SubAddress;
          else
            result.Object1Id = fieldHyperlink.SubAddress;
          // Text before the label becomes the name, trimmed of spaces and hyphens. For "Review -
          // label..." the name is "Review". A label at position 0 or not found leaves the name
          // unset.
          int length = text.IndexOf(relationshipItem.Label);
          if (length > 0)
          {
            string str = text.Substring(0, length).Trim().Trim(' ', '-');
            result.Name = str;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Date defaults to now. Text is split at the first " - ": the left part is the author, and the
    /// right part is parsed as a date in the locale of the last run. Without the delimiter, the
    /// author stays unset and the date stays now.
    /// </summary>
    internal static TopicData.Comment ParseCommentHeader(Paragraph paragraph)
    {
      TopicData.Comment comment = new TopicData.Comment()
      {
        Date = new DateTime?(DateTime.Now)
      };
      string text1 = ImportUtils.GetText(paragraph, true);
      int length = text1.IndexOf(c_commentPartsDelimeter);
      if (length >= 0)
      {
        comment.Author = text1.Substring(0, length).Trim();
        string text2 = text1.Substring(length + c_commentPartsDelimeter.Length).Trim();
        DateTime result;
        if (ImportUtils.TryReadDateTime(paragraph.TextNodes.Last<TextNode>().Font.LocaleId, text2, out result))
          comment.Date = new DateTime?(result);
      }
      return comment;
    }

    internal static IEnumerable<ExportInfo> ReadExportInfo(Paragraph paragraph)
    {
      List<ExportInfo> res = new List<ExportInfo>();
      paragraph.GetFields(FieldType.Private).ForEach<Field>((Action<Field>) (field =>
      {
        try
        {
          StringBuilder textBuilder = new StringBuilder();
          field.DataTextNodes.ForEach<TextNode>((Action<TextNode>) (node => textBuilder.Append(node.Text)));
          // StringBuilder.Replace with a start and count removes "PRIVATE" only within the first
          // nine characters. Data such as " PRIVATE {...}" loses the keyword, and JSON text
          // elsewhere is not touched.
          string str = textBuilder.Replace("PRIVATE", string.Empty, 0, "PRIVATE".Length + 2).ToString().Trim();
          // Blank data or JSON that does not give an ExportInfo adds nothing. Any exception, such
          // as a parse error or data shorter than nine characters, is caught so that only this
          // field is skipped.
          if (string.IsNullOrEmpty(str) || !(Newtonsoft.Json.JsonConvert.DeserializeObject<ExportInfo>(str) is ExportInfo exportInfo))
            return;
          res.Add(exportInfo);
        }
        catch
        {
        }
      }));
      return (IEnumerable<ExportInfo>) res;
    }

    private static ImportType GetStandardParagraphImportType(Paragraph paragraph)
    {
      ImportType importType = ImportType.Unknown;
      string styleName = paragraph.StyleName;
      // Order matters. Title wins first. Then any outline level other than body text makes a
      // topic, unless the style is "Normal". Then table-of-contents paragraphs are ignored, and
      // only after that do table paragraphs count as notes.
      if (styleName == "Title")
        importType = ImportType.CentralTopic;
      else if (paragraph.OutlineLevel != OutlineLevel.BodyText && styleName != "Normal")
        importType = ImportType.Topic;
      else if (paragraph.IsTableOfContents)
        importType = ImportType.Empty;
      else if (paragraph.IsInTable)
        importType = ImportType.Notes;
      else
        importType = ImportType.Misc;
      return importType;
    }

    private static ImportType GetMmParagraphImportType(CustomStyle customStyle)
    {
      ImportType importType = ImportType.Unknown;
      switch (customStyle)
      {
        case CustomStyle.TopicInfo:
        case CustomStyle.MapGraphics:
        case CustomStyle.None:
          // Info and graphics paragraphs produce nothing to import. Any style not listed here
          // stays Unknown.
          importType = ImportType.Empty;
          break;
        case CustomStyle.CentralTopic:
          importType = ImportType.CentralTopic;
          break;
        case CustomStyle.TopicLevel1:
        case CustomStyle.TopicLevel2:
        case CustomStyle.TopicLevel3:
        case CustomStyle.TopicLevel4:
        case CustomStyle.TopicLevel5:
        case CustomStyle.TopicLevel6:
        case CustomStyle.TopicLevel7:
        case CustomStyle.TopicLevel8:
        case CustomStyle.TopicLevel9:
          importType = ImportType.Topic;
          break;
        case CustomStyle.FloatingTopic:
          importType = ImportType.Floating;
          break;
        case CustomStyle.Notes:
          importType = ImportType.Notes;
          break;
        case CustomStyle.Hyperlink:
          importType = ImportType.Hyperlink;
          break;
        case CustomStyle.Relationship:
          importType = ImportType.Relationship;
          break;
        case CustomStyle.Dependency:
          importType = ImportType.Dependency;
          break;
        case CustomStyle.StartDate:
          importType = ImportType.StartDate;
          break;
        case CustomStyle.EndDate:
          importType = ImportType.EndDate;
          break;
        case CustomStyle.Duration:
          importType = ImportType.Duration;
          break;
        case CustomStyle.Effort:
          importType = ImportType.Effort;
          break;
        case CustomStyle.Progress:
          importType = ImportType.Progress;
          break;
        case CustomStyle.Priority:
          importType = ImportType.Priority;
          break;
        case CustomStyle.Resource:
          importType = ImportType.Resource;
          break;
        case CustomStyle.Milestone:
          importType = ImportType.Milestone;
          break;
        case CustomStyle.CommentHeader:
          importType = ImportType.CommentHeader;
          break;
        case CustomStyle.CommentContent:
          importType = ImportType.CommentContent;
          break;
        case CustomStyle.Attachments:
          importType = ImportType.Attachments;
          break;
        case CustomStyle.Tag:
          importType = ImportType.Tag;
          break;
        case CustomStyle.TopicImage:
          importType = ImportType.TopicImage;
          break;
        case CustomStyle.GeneralCost:
          importType = ImportType.GeneralCost;
          break;
        case CustomStyle.ResourceCost:
          importType = ImportType.ResourceCost;
          break;
        case CustomStyle.TotalCost:
          importType = ImportType.TotalCost;
          break;
        case CustomStyle.Property:
          importType = ImportType.Property;
          break;
        case CustomStyle.Icon:
          importType = ImportType.Icon;
          break;
        case CustomStyle.Callout:
          importType = ImportType.Callout;
          break;
        case CustomStyle.CalloutLevel1:
        case CustomStyle.CalloutLevel2:
        case CustomStyle.CalloutLevel3:
        case CustomStyle.CalloutLevel4:
        case CustomStyle.CalloutLevel5:
        case CustomStyle.CalloutLevel6:
        case CustomStyle.CalloutLevel7:
        case CustomStyle.CalloutLevel8:
        case CustomStyle.CalloutLevel9:
          importType = ImportType.CalloutSubtopic;
          break;
      }
      return importType;
    }

    private static int GetStandardParagraphLevel(Paragraph paragraph)
    {
      // Body text and any unlisted outline level map to 1, the same as Level1.
      int num = 1;
      switch (paragraph.OutlineLevel)
      {
        case OutlineLevel.Level1:
        case OutlineLevel.BodyText:
          num = 1;
          break;
        case OutlineLevel.Level2:
          num = 2;
          break;
        case OutlineLevel.Level3:
          num = 3;
          break;
        case OutlineLevel.Level4:
          num = 4;
          break;
        case OutlineLevel.Level5:
          num = 5;
          break;
        case OutlineLevel.Level6:
          num = 6;
          break;
        case OutlineLevel.Level7:
          num = 7;
          break;
        case OutlineLevel.Level8:
          num = 8;
          break;
        case OutlineLevel.Level9:
          num = 9;
          break;
      }
      return num;
    }

    private static int GetMmParagraphLevel(CustomStyle customStyle)
    {
      // 20 is the result for styles without a place in the hierarchy, such as Notes or Tag. It is
      // deeper than any listed level.
      int num = 20;
      switch (customStyle)
      {
        case CustomStyle.CentralTopic:
        case CustomStyle.MapGraphics:
          num = 0;
          break;
        case CustomStyle.TopicLevel1:
        case CustomStyle.FloatingTopic:
          num = 1;
          break;
        case CustomStyle.TopicLevel2:
        // Callouts sit two levels below their number. Callout is 2, CalloutLevel1 is 3, and so on
        // up to CalloutLevel9 at 11.
        case CustomStyle.Callout:
          num = 2;
          break;
        case CustomStyle.TopicLevel3:
        case CustomStyle.CalloutLevel1:
          num = 3;
          break;
        case CustomStyle.TopicLevel4:
        case CustomStyle.CalloutLevel2:
          num = 4;
          break;
        case CustomStyle.TopicLevel5:
        case CustomStyle.CalloutLevel3:
          num = 5;
          break;
        case CustomStyle.TopicLevel6:
        case CustomStyle.CalloutLevel4:
          num = 6;
          break;
        case CustomStyle.TopicLevel7:
        case CustomStyle.CalloutLevel5:
          num = 7;
          break;
        case CustomStyle.TopicLevel8:
        case CustomStyle.CalloutLevel6:
          num = 8;
          break;
        case CustomStyle.TopicLevel9:
        case CustomStyle.CalloutLevel7:
          num = 9;
          break;
        case CustomStyle.CalloutLevel8:
          num = 10;
          break;
        case CustomStyle.CalloutLevel9:
          num = 11;
          break;
      }
      return num;
    }

    private static bool TryReadPositiveInt(Paragraph paragraph, out int value)
    {
      bool result = false;
      value = 0;
      string s = ImportUtils.GetText(paragraph, true);
      // Starts at the first digit, so a leading minus sign is dropped: "-5" reads as 5. When
      // digits run to the end of the text, FindIndex returns -1 and the whole rest is kept. Values
      // too large for int make TryParse fail.
      int index1 = s.FindIndex((Predicate<char>) (ch => char.IsDigit(ch)));
      if (index1 >= 0)
      {
        s = s.Substring(index1);
        int index2 = s.FindIndex((Predicate<char>) (ch => !char.IsDigit(ch)));
        if (index2 > 0)
          s = s.Substring(0, index2);
        result = int.TryParse(s, out value);
      }
      return result;
    }

    private static bool TryReadPositiveDouble(Paragraph paragraph, out double value)
    {
      bool flag = false;
      value = 0.0;
      string s = ImportUtils.GetText(paragraph, true);
      // As in TryReadPositiveInt, any sign before the first digit is ignored. Cut-off index 0
      // cannot occur, because the text now starts with a digit.
      int index1 = s.FindIndex((Predicate<char>) (ch => char.IsDigit(ch)));
      if (index1 >= 0)
      {
        s = s.Substring(index1);
        // Digits with ",", ".", space or "'" are kept, so "1 234,5 h" keeps "1 234,5 ". Parsing is
        // tried in the locale of the first run first, then in the current culture.
        int index2 = s.FindIndex((Predicate<char>) (ch => !char.IsDigit(ch) && !c_validNumberSymbols.Contains<char>(ch)));
        if (index2 > 0)
          s = s.Substring(0, index2);
        NumberFormatInfo numberFormat = CultureInfo.GetCultureInfo(paragraph.TextNodes.First<TextNode>().Font.LocaleId).NumberFormat;
        flag = double.TryParse(s, NumberStyles.Number, (IFormatProvider) numberFormat, out value);
        if (!flag)
          flag = double.TryParse(s, out value);
      }
      return flag;
    }

    /// <summary>
    /// The unit list for a locale is built once, using ExportUtils.GetFormattedDuration with an
    /// empty value for each unit except Unknown. The guard is given one action that switches
    /// CurrentUICulture to lcid and one that switches it back. Both do nothing when lcid is already
    /// current. Matching picks the first unit in enum order whose string occurs anywhere in the
    /// text.
    /// </summary>
    private static bool TryFindDurationUnit(int lcid, string text, out TaskDurationUnit durationUnit)
    {
      bool flag = false;
      durationUnit = TaskDurationUnit.Unknown;
      List<KeyValuePair<string, TaskDurationUnit>> keyValuePairList;
      if (!ImportUtils.m_localizedDurationUnits.TryGetValue(lcid, out keyValuePairList))
      {
        int currentUiculture = CultureInfo.CurrentUICulture.LCID;
        using (new RAIIGuard((Action) (() =>
        {
          if (currentUiculture == lcid)
            return;
          CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(lcid);
        }), (Action) (() =>
        {
          if (currentUiculture == lcid)
            return;
          CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(currentUiculture);
        })))
        {
          keyValuePairList = new List<KeyValuePair<string, TaskDurationUnit>>();
          foreach (TaskDurationUnit taskDurationUnit in Enum.GetValues(typeof (TaskDurationUnit)))
          {
            if (taskDurationUnit != TaskDurationUnit.Unknown)
            {
              string formattedDuration = ExportUtils.GetFormattedDuration(taskDurationUnit, string.Empty);
              keyValuePairList.Add(new KeyValuePair<string, TaskDurationUnit>(formattedDuration, taskDurationUnit));
            }
          }
          ImportUtils.m_localizedDurationUnits.Add(lcid, keyValuePairList);
        }
      }
      int index = keyValuePairList.FindIndex((Predicate<KeyValuePair<string, TaskDurationUnit>>) (kvp => text.Contains(kvp.Key)));
      if (index >= 0)
      {
        durationUnit = keyValuePairList[index].Value;
        flag = true;
      }
      return flag;
    }

    /// <summary>
    /// Each dependency type other than NoDependency gets two entries, the non-predecessor phrasing
    /// first and then the predecessor one. Each phrasing is split into parts by
    /// ExportUtils.GetResourceStringParts. An entry matches only when every part occurs in the
    /// text, and the first match in list order wins. An entry with no parts matches any text.
    /// </summary>
    private static bool TryFindDependency(int lcid, string paragraphText, out ImportUtils.DependencyItem dependency)
    {
      dependency = (ImportUtils.DependencyItem) null;
      List<ImportUtils.DependencyItem> dependencyItemList;
      if (!ImportUtils.m_localizedDependency.TryGetValue(lcid, out dependencyItemList))
      {
        int currentUiculture = CultureInfo.CurrentUICulture.LCID;
        using (new RAIIGuard((Action) (() =>
        {
          if (currentUiculture == lcid)
            return;
          CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(lcid);
        }), (Action) (() =>
        {
          if (currentUiculture == lcid)
            return;
          CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(currentUiculture);
        })))
        {
          dependencyItemList = new List<ImportUtils.DependencyItem>();
          foreach (TaskDependency taskDependency in Enum.GetValues(typeof (TaskDependency)))
          {
            if (taskDependency != TaskDependency.NoDependency)
            {
              IEnumerable<string> dependencyParts = ExportUtils.GetResourceStringParts(ExportUtils.GetDependencyDescription(taskDependency, false));
              dependencyItemList.Add(new ImportUtils.DependencyItem(dependencyParts, taskDependency, false));
              dependencyParts = ExportUtils.GetResourceStringParts(ExportUtils.GetDependencyDescription(taskDependency, true));
              dependencyItemList.Add(new ImportUtils.DependencyItem(dependencyParts, taskDependency, true));
            }
          }
        }
        // Stored after the guard block ends, so the cache entry is added once the culture handling
        // has finished.
        ImportUtils.m_localizedDependency.Add(lcid, dependencyItemList);
      }
      dependency = dependencyItemList.Find((Predicate<ImportUtils.DependencyItem>) (val =>
      {
        bool flag = true;
        foreach (string str in val.DescriptionParts)
        {
          if (!paragraphText.Contains(str))
          {
            flag = false;
            break;
          }
        }
        return flag;
      }));
      return dependency != null;
    }

    /// <summary>
    /// Builds two localized labels per locale, the predecessor one (true) first. The first label
    /// contained in the text wins, so when one label contains the other, the predecessor label is
    /// chosen.
    /// </summary>
    private static bool TryFindRelationship(
      int lcid,
      string paragraphText,
      out ImportUtils.RelationshipItem relationshipItem)
    {
      List<ImportUtils.RelationshipItem> relationshipItemList;
      if (!ImportUtils.m_localizedRelationshipLabels.TryGetValue(lcid, out relationshipItemList))
      {
        relationshipItemList = new List<ImportUtils.RelationshipItem>();
        int currentUiculture = CultureInfo.CurrentUICulture.LCID;
        using (new RAIIGuard((Action) (() =>
        {
          if (currentUiculture == lcid)
            return;
          CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(lcid);
        }), (Action) (() =>
        {
          if (currentUiculture == lcid)
            return;
          CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(currentUiculture);
        })))
        {
          string relationshipLabel = ExportUtils.GetRelationshipLabel(true);
          relationshipItemList.Add(new ImportUtils.RelationshipItem(relationshipLabel, true));
          relationshipLabel = ExportUtils.GetRelationshipLabel(false);
          relationshipItemList.Add(new ImportUtils.RelationshipItem(relationshipLabel, false));
        }
        ImportUtils.m_localizedRelationshipLabels.Add(lcid, relationshipItemList);
      }
      relationshipItem = relationshipItemList.Find((Predicate<ImportUtils.RelationshipItem>) (item => paragraphText.Contains(item.Label)));
      return relationshipItem != null;
    }

    private static bool TryReadDateTime(int lcid, string text, out DateTime date)
    {
      bool flag = false;
      date = DateTime.MinValue;
      // Tries the given locale's date format, then the current culture. On failure, date is left
      // as DateTime.MinValue by TryParse.
      DateTimeFormatInfo dateTimeFormat = CultureInfo.GetCultureInfo(lcid).DateTimeFormat;
      if (DateTime.TryParse(text, (IFormatProvider) dateTimeFormat, DateTimeStyles.None, out date))
        flag = true;
      else if (DateTime.TryParse(text, out date))
        flag = true;
      return flag;
    }

    internal static bool HasNonNotesMmCustomStyle(Paragraph paragraph)
    {
      CustomStyle mmCustomStyle = ImportUtils.GetMmCustomStyle(paragraph);
      // True for any custom style except Notes. ReadNotes uses it to keep such tables from being
      // read as one notes block.
      return mmCustomStyle != CustomStyle.None && mmCustomStyle != CustomStyle.Notes;
    }

    private class DependencyItem
    {
      internal DependencyItem(
        IEnumerable<string> desriptionParts,
        TaskDependency taskDependency,
        bool isPredecessor)
      {
        // A null parts list becomes empty, so matching never meets null.
        this.DescriptionParts = desriptionParts ?? (IEnumerable<string>) new List<string>();
        this.TaskDependency = taskDependency;
        this.IsPredecessor = isPredecessor;
      }

      internal IEnumerable<string> DescriptionParts { get; }

      internal TaskDependency TaskDependency { get; }

      internal bool IsPredecessor { get; }
    }

    private class RelationshipItem
    {
      internal RelationshipItem(string label, bool isPredecessor)
      {
        // A null label becomes an empty string. Contains then treats it as found in any text.
        this.Label = label ?? string.Empty;
        this.IsPredecessor = isPredecessor;
      }

      internal string Label { get; }

      internal bool IsPredecessor { get; }
    }
  }
}
