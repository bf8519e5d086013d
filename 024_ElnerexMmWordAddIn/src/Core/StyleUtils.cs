/*
 * Maps mind-map topics and export data items to Word paragraph styles, fonts, list definitions and
 * a table-of-contents field. A topic paragraph goes through GetTopicStyle to pick a CustomStyle,
 * and then SetParagraphStyle resolves a style name. In map style mode that name is one of the
 * fixed "MM ..." names, and a missing style is created by CopyStyle from its template base style
 * in CreateCustomStyle. Otherwise the name comes from the template style list held on
 * ExportSettings. SetTopicTextFont then applies the topic's own font and per-range font as direct
 * formatting, and the list builders set list level positions computed from fixed point steps. The
 * bool-returning writer methods catch exceptions and report failure through their result, and
 * GetCurrentStyleList can write a default style list back into the settings it is given.
 */
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Font = Elnerex.MmWordAddIn.Data.Font;
using ListLevel = Elnerex.MmWordAddIn.Data.ListLevel;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// Static helpers with no state of their own; the only data they change is the IDocWriter they
    /// write to and, through GetCurrentStyleList, the TemplateStyle of the ExportSettings passed
    /// in.
    /// </summary>
    internal static class StyleUtils
    {
        private const int c_stylesCount = 15;

        private const int c_maxTopicStyleLevel = 9;

        private const int c_bulletIndent = 12;

        private const int c_numberIndent = 18;

        private const int c_tabIndent = 20;

        private const int c_defaultNumberedListLevels = 3;

        private const int c_defaultIndentedListLevels = 5;

        /// <summary>
        /// Each of these style names is repeated word for word as a value in cMmStyleNames, which
        /// is what GetMmStyleName reads, so the two must be kept equal when a name changes.
        /// </summary>
        private const string c_customStyleTopicInfo = "MM TopicInfo";

        private const string c_customStyleCallout = "MM Callout";

        private const string c_customStyleCalloutLevel1 = "MM Callout 1";

        private const string c_customStyleCalloutLevel2 = "MM Callout 2";

        private const string c_customStyleCalloutLevel3 = "MM Callout 3";

        private const string c_customStyleCalloutLevel4 = "MM Callout 4";

        private const string c_customStyleCalloutLevel5 = "MM Callout 5";

        private const string c_customStyleCalloutLevel6 = "MM Callout 6";

        private const string c_customStyleCalloutLevel7 = "MM Callout 7";

        private const string c_customStyleCalloutLevel8 = "MM Callout 8";

        private const string c_customStyleCalloutLevel9 = "MM Callout 9";

        private const string c_customStyleTitle = "MM Title";

        private const string c_customStyleFloating = "MM Floating";

        private const string c_customStyleTopicLevel1 = "MM Topic 1";

        private const string c_customStyleTopicLevel2 = "MM Topic 2";

        private const string c_customStyleTopicLevel3 = "MM Topic 3";

        private const string c_customStyleTopicLevel4 = "MM Topic 4";

        private const string c_customStyleTopicLevel5 = "MM Topic 5";

        private const string c_customStyleTopicLevel6 = "MM Topic 6";

        private const string c_customStyleTopicLevel7 = "MM Topic 7";

        private const string c_customStyleTopicLevel8 = "MM Topic 8";

        private const string c_customStyleTopicLevel9 = "MM Topic 9";

        private const string c_customStyleMapGraphic = "MM Map Graphic";

        private const string c_customStyleNotes = "MM Notes";

        private const string c_customStyleHyperlink = "MM Hyperlink";

        private const string c_customStyleRelationship = "MM Relationship";

        private const string c_customStyleDependency = "MM Dependency";

        private const string c_customStyleStartDate = "MM Start Date";

        private const string c_customStyleEndDate = "MM End Date";

        private const string c_customStyleDuration = "MM Duration";

        private const string c_customStyleEffort = "MM Effort";

        private const string c_customStyleProgress = "MM Percent Complete";

        private const string c_customStylePriority = "MM Priority";

        private const string c_customStyleResource = "MM Resource";

        private const string c_customStyleMilestone = "MM Milestone";

        private const string c_customStyleCategory = "MM Category";

        private const string c_customStyleCommentHeader = "MM Comment Header";

        private const string c_customStylCommentContent = "MM Comment Content";

        private const string c_customStyleAttachments = "MM Attachments";

        private const string c_customStyleTextMarker = "MM Text Marker";

        private const string c_customStyleImage = "MM Image";

        private const string c_customStyleGeneralCost = "MM General Cost";

        private const string c_customStyleResourceCost = "MM Resource Cost";

        private const string c_customStyleTotalCost = "MM Total Cost";

        private const string c_customStyleProperty = "MM Property";

        private const string c_customStyleIcon = "MM Icon";

        /// <summary>
        /// White text is treated as "no colour": SetTopicTextFont skips a white range or topic
        /// colour, and CreateCustomStyle puts back the base style's colour when a topic's default
        /// colour is white.
        /// </summary>
        private static readonly int c_colorToReplace = System.Drawing.Color.White.ToArgb();

        /// <summary>
        /// Lookup from CustomStyle to the document style name used in map style mode;
        /// GetMmStyleName returns an empty string for any style missing here, and
        /// CreateTableOfContents writes these names into the \t switch of the TOC field.
        /// </summary>
        internal static readonly Dictionary<CustomStyle, string> cMmStyleNames = new Dictionary<CustomStyle, string>
        {
            {
                CustomStyle.TopicInfo,
                "MM TopicInfo"
            },
            {
                CustomStyle.Callout,
                "MM Callout"
            },
            {
                CustomStyle.CalloutLevel1,
                "MM Callout 1"
            },
            {
                CustomStyle.CalloutLevel2,
                "MM Callout 2"
            },
            {
                CustomStyle.CalloutLevel3,
                "MM Callout 3"
            },
            {
                CustomStyle.CalloutLevel4,
                "MM Callout 4"
            },
            {
                CustomStyle.CalloutLevel5,
                "MM Callout 5"
            },
            {
                CustomStyle.CalloutLevel6,
                "MM Callout 6"
            },
            {
                CustomStyle.CalloutLevel7,
                "MM Callout 7"
            },
            {
                CustomStyle.CalloutLevel8,
                "MM Callout 8"
            },
            {
                CustomStyle.CalloutLevel9,
                "MM Callout 9"
            },
            {
                CustomStyle.CentralTopic,
                "MM Title"
            },
            {
                CustomStyle.FloatingTopic,
                "MM Floating"
            },
            {
                CustomStyle.TopicLevel1,
                "MM Topic 1"
            },
            {
                CustomStyle.TopicLevel2,
                "MM Topic 2"
            },
            {
                CustomStyle.TopicLevel3,
                "MM Topic 3"
            },
            {
                CustomStyle.TopicLevel4,
                "MM Topic 4"
            },
            {
                CustomStyle.TopicLevel5,
                "MM Topic 5"
            },
            {
                CustomStyle.TopicLevel6,
                "MM Topic 6"
            },
            {
                CustomStyle.TopicLevel7,
                "MM Topic 7"
            },
            {
                CustomStyle.TopicLevel8,
                "MM Topic 8"
            },
            {
                CustomStyle.TopicLevel9,
                "MM Topic 9"
            },
            {
                CustomStyle.MapGraphics,
                "MM Map Graphic"
            },
            {
                CustomStyle.Notes,
                "MM Notes"
            },
            {
                CustomStyle.Hyperlink,
                "MM Hyperlink"
            },
            {
                CustomStyle.Relationship,
                "MM Relationship"
            },
            {
                CustomStyle.Dependency,
                "MM Dependency"
            },
            {
                CustomStyle.StartDate,
                "MM Start Date"
            },
            {
                CustomStyle.EndDate,
                "MM End Date"
            },
            {
                CustomStyle.Duration,
                "MM Duration"
            },
            {
                CustomStyle.Effort,
                "MM Effort"
            },
            {
                CustomStyle.Progress,
                "MM Percent Complete"
            },
            {
                CustomStyle.Priority,
                "MM Priority"
            },
            {
                CustomStyle.Resource,
                "MM Resource"
            },
            {
                CustomStyle.Milestone,
                "MM Milestone"
            },
            {
                CustomStyle.Category,
                "MM Category"
            },
            {
                CustomStyle.CommentHeader,
                "MM Comment Header"
            },
            {
                CustomStyle.CommentContent,
                "MM Comment Content"
            },
            {
                CustomStyle.Attachments,
                "MM Attachments"
            },
            {
                CustomStyle.Tag,
                "MM Text Marker"
            },
            {
                CustomStyle.TopicImage,
                "MM Image"
            },
            {
                CustomStyle.GeneralCost,
                "MM General Cost"
            },
            {
                CustomStyle.ResourceCost,
                "MM Resource Cost"
            },
            {
                CustomStyle.TotalCost,
                "MM Total Cost"
            },
            {
                CustomStyle.Property,
                "MM Property"
            },
            {
                CustomStyle.Icon,
                "MM Icon"
            }
        };

        /// <summary>
        /// The same text as the "Normal" literals used in GetBaseStyleName, ChangeNormalStyleFont
        /// and CreateTableOfContents.
        /// </summary>
        internal const string c_StyleNameNormal = "Normal";

        internal const string c_StyleNameTitle = "Title";

        /// <summary>
        /// Separator text exposed for other export code; the trailing spaces are part of each
        /// value.
        /// </summary>
        internal const string cGroupNameAndGroupItemSeparator = ": ";

        internal const string cGroupsSeparator = "; ";

        internal const string cIconsSeparator = " ";

        internal const string cTextItemsSeparator = ", ";

        /// <summary>
        /// Applies the paragraph style for a topic and, in map style mode, the topic's font; the
        /// current left indent is read before the style change because SetParagraphStyle may insert
        /// a style separator and reset paragraph formatting, and the callout branch below needs the
        /// old value.
        /// </summary>
        internal static void SetTopicTextStyle(IDocWriter writer, Elnerex.AddInLibrary.ITopicReader topic, ExportSettings settings, bool calloutTopicOrDescendant, Elnerex.AddInLibrary.Data.FontWithDefault topicFont)
        {
            CustomStyle topicStyle = GetTopicStyle(topic, settings, calloutTopicOrDescendant);
            // The indent is kept only for List and Paragraph layouts; any other layout, or null
            // settings, gives 0.0.
            double leftIndent = (settings?.TopicLayout == TopicInfoLayout.List || settings?.TopicLayout == TopicInfoLayout.Paragraph) ? writer.CurrentParagraph.LeftIndent : 0.0;
            // Paragraph formatting is reset only for a plain paragraph that is neither a list item
            // nor part of a callout, so list numbering and callout bullets keep their list
            // formatting.
            bool flag = !writer.CurrentParagraph.IsListItem && !calloutTopicOrDescendant;
            SetParagraphStyle(writer, topicStyle, settings, keepFont: false, flag, topic);
            // A callout reached while still inside a list, with a layout other than List, closes
            // the list so the callout is not written as a list item, then re-applies the indent
            // captured before the style change.
            if (topicStyle == CustomStyle.Callout && settings.TopicLayout != TopicInfoLayout.List && writer.CurrentParagraph.IsListItem)
            {
                writer.EndList();
                writer.CurrentParagraph.LeftIndent = leftIndent;
            }

            // A null Ranges counts as no ranges; the whole-topic font is applied here only when
            // there are no ranges, and only in map style mode.
            if (settings.TemplateStyle.UseMapStyle && !(topicFont.Ranges?.Any() ?? false))
            {
                SetTopicTextFont(writer, topic, settings, topicFont);
            }
        }

        /// <summary>
        /// Chooses the CustomStyle for a topic from its map type; any type not listed below keeps
        /// the starting value, Callout when calloutTopic is set and TopicLevel9 otherwise.
        /// </summary>
        internal static CustomStyle GetTopicStyle(Elnerex.AddInLibrary.ITopicReader topic, ExportSettings settings, bool calloutTopic)
        {
            CustomStyle result = (calloutTopic ? CustomStyle.Callout : CustomStyle.TopicLevel9);
            switch (topic.Type)
            {
                case Elnerex.AddInLibrary.Data.TopicType.CentralTopic:
                    result = CustomStyle.CentralTopic;
                    break;
                case Elnerex.AddInLibrary.Data.TopicType.FloatingTopic:
                    result = CustomStyle.FloatingTopic;
                    break;
                case Elnerex.AddInLibrary.Data.TopicType.MainTopic:
                    result = CustomStyle.TopicLevel1;
                    break;
                case Elnerex.AddInLibrary.Data.TopicType.Subtopic:
                    // Subtopic depth counted by CalculateStyleLevel: a subtopic directly under a
                    // main topic gives 2 and its child 3; a result of 1 (no topic parent) and
                    // anything from 9 up both fall to the level 9 style, so CalloutLevel1 is never
                    // chosen here.
                    switch (CalculateStyleLevel(topic))
                    {
                        case 2:
                            result = (calloutTopic ? CustomStyle.CalloutLevel2 : CustomStyle.TopicLevel2);
                            break;
                        case 3:
                            result = (calloutTopic ? CustomStyle.CalloutLevel3 : CustomStyle.TopicLevel3);
                            break;
                        case 4:
                            result = (calloutTopic ? CustomStyle.CalloutLevel4 : CustomStyle.TopicLevel4);
                            break;
                        case 5:
                            result = (calloutTopic ? CustomStyle.CalloutLevel5 : CustomStyle.TopicLevel5);
                            break;
                        case 6:
                            result = (calloutTopic ? CustomStyle.CalloutLevel6 : CustomStyle.TopicLevel6);
                            break;
                        case 7:
                            result = (calloutTopic ? CustomStyle.CalloutLevel7 : CustomStyle.TopicLevel7);
                            break;
                        case 8:
                            result = (calloutTopic ? CustomStyle.CalloutLevel8 : CustomStyle.TopicLevel8);
                            break;
                        default:
                            result = (calloutTopic ? CustomStyle.CalloutLevel9 : CustomStyle.TopicLevel9);
                            break;
                    }

                    break;
                // A topic of type Callout always gets the plain Callout style, whatever
                // calloutTopic says.
                case Elnerex.AddInLibrary.Data.TopicType.Callout:
                    result = CustomStyle.Callout;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Resets the current font, then for each attribute takes the range value if the range has
        /// one, else the topic font value, else leaves the reset value from the paragraph style;
        /// returns false if any step throws, and attributes set before the exception stay applied.
        /// </summary>
        internal static bool SetTopicTextFont(IDocWriter writer, Elnerex.AddInLibrary.ITopicReader topic, ExportSettings settings, Elnerex.AddInLibrary.Data.FontWithDefault font, Elnerex.AddInLibrary.Data.FontRange fontRange = null)
        {
            bool result = true;
            try
            {
                // The reset clears direct formatting from earlier text, so attributes that neither
                // source sets fall back to the paragraph style rather than to the previous run.
                writer.CurrentFont.ResetFormatting();
                Font currentFont = writer.CurrentFont;
                // fontRange is optional; with a null range every null-conditional test below is
                // false and only the topic font is used.
                if (fontRange?.Size.HasValue ?? false)
                {
                    currentFont.Size = fontRange.Size.Value;
                }
                else if (font.Size.HasValue)
                {
                    currentFont.Size = font.Size.Value;
                }

                if (fontRange?.Bold.HasValue ?? false)
                {
                    currentFont.Bold = fontRange.Bold.Value;
                }
                else if (font.Bold.HasValue)
                {
                    currentFont.Bold = font.Bold.Value;
                }

                if (fontRange?.Italic.HasValue ?? false)
                {
                    currentFont.Italic = fontRange.Italic.Value;
                }
                else if (font.Italic.HasValue)
                {
                    currentFont.Italic = font.Italic.Value;
                }

                // A range font name counts only when it is non-empty, so an empty name falls back
                // to the topic's name.
                if (!string.IsNullOrEmpty(fontRange?.Name))
                {
                    currentFont.Name = fontRange.Name;
                }
                else if (font.Name.HasValue)
                {
                    currentFont.Name = font.Name.Value;
                }

                if (fontRange?.Strikethrough.HasValue ?? false)
                {
                    currentFont.StrikeThrough = fontRange.Strikethrough.Value;
                }
                else if (font.Strikethrough.HasValue)
                {
                    currentFont.StrikeThrough = font.Strikethrough.Value;
                }

                // White is skipped on each side separately: a white range with a red topic font
                // gives red, and white in both leaves the colour from the reset style.
                if ((fontRange?.TextColor.HasValue ?? false) && fontRange.TextColor.Value.ToArgb() != c_colorToReplace)
                {
                    currentFont.Color = fontRange.TextColor.Value;
                }
                else if (font.TextColor.HasValue && font.TextColor.Value.ToArgb() != c_colorToReplace)
                {
                    currentFont.Color = font.TextColor.Value;
                }

                // The map font has only an on/off underline, so true becomes a single underline
                // and false removes it.
                if (fontRange?.Underline.HasValue ?? false)
                {
                    bool value = fontRange.Underline.Value;
                    currentFont.Underline = (value ? Underline.Single : Underline.None);
                }
                else if (font.Underline.HasValue)
                {
                    bool value2 = font.Underline.Value;
                    currentFont.Underline = (value2 ? Underline.Single : Underline.None);
                }
            }
            catch (Exception)
            {
				result = false;
            }

            return result;
        }

        /// <summary>
        /// Called without keepFont, reset or topic, so an MM TopicInfo style created here copies
        /// its base style without taking any topic font.
        /// </summary>
        internal static bool SetTopicInfoStyle(IDocWriter writer, ExportSettings settings)
        {
            return SetParagraphStyle(writer, CustomStyle.TopicInfo, settings);
        }

        /// <summary>
        /// Formats a topic information table with fixed paddings of 1.0 and 1.5, 0.5 wide single
        /// borders in the topic's line colour and auto-fit to contents; returns false if any step
        /// throws, keeping whatever was set before it.
        /// </summary>
        internal static bool SetTopicInfoTableStyle(Elnerex.AddInLibrary.ITopicReader topic, Table table, double indent)
        {
            bool result = true;
            try
            {
                table.LeftIndent = indent;
                table.TopPadding = 1.0;
                table.BottomPadding = 1.5;
                // ValueOrDefault gives the topic's line colour, or its default when the topic has
                // no explicit one.
                table.SetBorders(topic.LineColor.ValueOrDefault, 0.5, LineStyle.Single);
                table.SetAutoFit(AutoFit.ToContents);
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Passes the topic so that, when the MM Notes style has to be created, CreateCustomStyle
        /// can take its default font from the topic if the reader also implements INotes.
        /// </summary>
        internal static bool SetNotesStyle(IDocWriter writer, Elnerex.AddInLibrary.ITopicReader topic, ExportSettings settings)
        {
            return SetParagraphStyle(writer, CustomStyle.Notes, settings, keepFont: false, resetParagraphFormatting: false, topic);
        }

        /// <summary>
        /// Starts the document's outline list: a custom numbered list when numbering is on with any
        /// scheme other than MapNumbering, an unnumbered indented list when numbering is off or
        /// MapNumbering is chosen, and no list at all when TemplateNumbering is chosen for a
        /// document built on a user template.
        /// </summary>
        internal static bool CreateDocumentList(IDocWriter writer, Elnerex.AddInLibrary.ITopicReader centralTopic, ExportSettings settings, bool documentBasedOnUserTemplate)
        {
            bool result = false;
            if (settings.UseNumbering && settings.DocumentFormatting.NumberingScheme != DocumentNumbering.MapNumbering)
            {
                // With TemplateNumbering on a user template, no list is started and the method
                // returns false.
                if (settings.DocumentFormatting.NumberingScheme != DocumentNumbering.TemplateNumbering || !documentBasedOnUserTemplate)
                {
                    result = CreateCustomDocumentList(writer, settings);
                }
            }
            else
            {
                result = CreateDocumentListWithoutNumbers(writer);
            }

            return result;
        }

        /// <summary>
        /// Starts an OutlineLegal list and sets up every level in order: indices below the numbered
        /// limit keep their numbering, those below the bulleted limit become Symbol bullets, and
        /// the rest lose their number text; each level is positioned from the level before it,
        /// stepping right only while its index is below the indent limit.
        /// </summary>
        private static bool CreateCustomDocumentList(IDocWriter writer, ExportSettings settings)
        {
            bool result = true;
            try
            {
                // Every level position below is written through the objects returned by
                // ListLevels, and prevLevel relies on the levels being visited in index order.
                IEnumerable<ListLevelSettings> listLevels = writer.StartList(ListType.OutlineLegal).ListLevels;
                ExportSettings.DocumentFormattingInfo documentFormatting = settings.DocumentFormatting;
                bool flag = documentFormatting.NumberingScheme == DocumentNumbering.CustomNumbering;
                // Without CustomNumbering the limits are 3 numbered levels, 9 bulleted and 5
                // indented; with CustomNumbering they are the integer values of the chosen
                // ListLevel settings.
                int maxNumberedLevel = (flag ? (int)documentFormatting.NumberingLevel : 3);
                int maxBulletedLevel = (flag ? (int)documentFormatting.BullettLevel : 9);
                int maxIndentedLevel = (flag ? (int)documentFormatting.IndentLevel : 5);
                // With no levels there is nothing to set up, and the list is left started with a
                // true result.
                ListLevelSettings prevLevel = listLevels.FirstOrDefault();
                if (prevLevel != null)
                {
                    // The first level gets 18 only if it has no position yet and indenting is
                    // allowed at all; with an indent limit of 0 every level keeps the first
                    // level's position.
                    if (maxIndentedLevel > 0 && prevLevel.NumberPosition == 0.0)
                    {
                        prevLevel.NumberPosition = 18.0;
                    }

                    // Worked example with the default limits: positions 18, 36 and 54 for the
                    // three numbered levels; index 3 becomes a bullet at 54 + 20 = 74 (assuming
                    // index 2 kept a non-bullet number style), index 4 at 74 + 12 = 86, and index
                    // 5 onward stays at 86.
                    listLevels.ForEach(delegate(ListLevelSettings level, int index)
                    {
                        if (index < maxNumberedLevel)
                        {
                            // Index 0 already has its position, so only later levels step from
                            // prevLevel, by 18 while the index is below the indent limit and by 0
                            // beyond it.
                            if (index != 0)
                            {
                                if (index < maxIndentedLevel)
                                {
                                    level.NumberPosition = prevLevel.NumberPosition + 18.0;
                                }
                                else
                                {
                                    level.NumberPosition = prevLevel.NumberPosition;
                                }
                            }

                            // The gap between number and text grows by 8 per level: 26 at index 0,
                            // 34 at index 1 and 42 at index 2, so the first three tab stops are
                            // 44, 70 and 96 with the default positions.
                            int num = 18 + 8 * (index + 1);
                            level.TabPosition = level.NumberPosition + (double)num;
                            level.TextPosition = level.TabPosition;
                        }
                        else if (index < maxBulletedLevel)
                        {
                            // Bullet levels use the Symbol font with that one-character number
                            // format, and the text starts 20 after the bullet.
                            level.Font.Name = "Symbol";
                            level.NumberFormat = "·";
                            level.NumberStyle = ListNumberStyle.Bullet;
                            if (index > 0)
                            {
                                if (index < maxIndentedLevel)
                                {
                                    // A bullet level that follows another bullet steps 12, while
                                    // the first bullet after a numbered level steps 20 to clear
                                    // the number.
                                    if (prevLevel.NumberStyle == ListNumberStyle.Bullet)
                                    {
                                        level.NumberPosition = prevLevel.NumberPosition + 12.0;
                                    }
                                    else
                                    {
                                        level.NumberPosition = prevLevel.NumberPosition + 20.0;
                                    }
                                }
                                else
                                {
                                    level.NumberPosition = prevLevel.NumberPosition;
                                }
                            }

                            level.TabPosition = level.NumberPosition + 20.0;
                            level.TextPosition = level.TabPosition;
                        }
                        else
                        {
                            // Levels past the bulleted limit have no number text, and number, tab
                            // and text share one position, stepped 18 only while the index is
                            // below the indent limit.
                            double num2 = ((index > 0 && index < maxIndentedLevel) ? (prevLevel.NumberPosition + 18.0) : prevLevel.NumberPosition);
                            level.NumberFormat = "";
                            level.NumberPosition = num2;
                            level.TabPosition = num2;
                            level.TextPosition = num2;
                        }

                        // prevLevel is the closure's shared state: each level becomes the base for
                        // the next, which is why the visit order matters.
                        prevLevel = level;
                    });
                }
            }
            catch (Exception)
            {
                result = false;
                // On any exception the list is ended so the writer is not left inside a partly
                // configured list, and false is returned.
                writer.EndList();
            }

            return result;
        }

        /// <summary>
        /// Starts an OutlineBullets list whose levels show no number text and differ only by
        /// indent, used when the document is not numbered.
        /// </summary>
        private static bool CreateDocumentListWithoutNumbers(IDocWriter writer)
        {
            bool result = true;
            try
            {
                IEnumerable<ListLevelSettings> enumerable = writer.StartList(ListType.OutlineBullets).ListLevels;
                // Indent values by index: 0, 18, 36, 54 and 72; from index 4 on the step stops, so
                // every deeper level stays at 72.
                int indent = 0;
                // A null ListLevels is skipped by the null-conditional call, and the method still
                // returns true.
                enumerable?.ForEach(delegate(ListLevelSettings level, int index)
                {
                    level.NumberFormat = "";
                    level.NumberPosition = indent;
                    level.TabPosition = indent;
                    level.TextPosition = indent;
                    if (index < 4)
                    {
                        indent += 18;
                    }
                });
            }
            catch (Exception)
            {
                result = false;
                writer.EndList();
            }

            return result;
        }

        /// <summary>
        /// Starts a bullet list for callouts, shifted right by the current paragraph indent under
        /// List or Paragraph layouts; returns true only after all levels are set, and on an
        /// exception ends the list and returns false.
        /// </summary>
        internal static bool CreateCalloutList(IDocWriter writer, ExportSettings settings)
        {
            bool result = false;
            try
            {
                // The indent is read before StartList, so the list lines up with the paragraph it
                // was started from.
                double leftIndent = (settings?.TopicLayout == TopicInfoLayout.List || settings?.TopicLayout == TopicInfoLayout.Paragraph) ? writer.CurrentParagraph.LeftIndent : 0.0;
                IEnumerable<ListLevelSettings> listLevels = writer.StartList(ListType.BulletDefault).ListLevels;
                ListLevelSettings prevLevel = listLevels.FirstOrDefault();
                if (prevLevel != null)
                {
                    // The first level keeps its own bullet and gains only the shift, with its text
                    // moved to its tab stop.
                    prevLevel.NumberPosition += leftIndent;
                    prevLevel.TabPosition += leftIndent;
                    prevLevel.TextPosition = prevLevel.TabPosition;
                    int num = 1;
                    // After skipping the first level, indices 0 and 1 (list levels 2 and 3) step
                    // right and later ones do not; example with a 36 indent: a first level at N
                    // and tab T moves to N+36 and T+36, level 2 to N+48 and T+56, level 3 to N+60
                    // and T+76, and level 4 onward stays there.
                    int maxListLevel = 3 - num;
                    listLevels.Skip(num).ForEach(delegate(ListLevelSettings level, int index)
                    {
                        level.Font.Name = "Symbol";
                        level.NumberFormat = "·";
                        level.NumberStyle = ListNumberStyle.Bullet;
                        if (index < maxListLevel)
                        {
                            level.NumberPosition = prevLevel.NumberPosition + 12.0;
                            level.TabPosition = prevLevel.TabPosition + 20.0;
                            level.TextPosition = level.TabPosition;
                        }
                        else
                        {
                            // Beyond the step limit each level copies all three positions from the
                            // level before it.
                            level.NumberPosition = prevLevel.NumberPosition;
                            level.TabPosition = prevLevel.TabPosition;
                            level.TextPosition = prevLevel.TextPosition;
                        }

                        prevLevel = level;
                    });
                }

                result = true;
            }
            catch (Exception)
            {
                writer.EndList();
            }

            return result;
        }

        /// <summary>
        /// Turns every level of a new bullet list into a Symbol bullet and shifts number, text and
        /// tab positions right by the same indent, keeping the list's own spacing between levels;
        /// returns false if any step throws.
        /// </summary>
        internal static bool CreateTopicInfoList(IDocWriter writer, double indent)
        {
            bool result = true;
            try
            {
                writer.StartList(ListType.BulletDefault).ListLevels.ForEach(delegate(ListLevelSettings level)
                {
                    level.Font.Name = "Symbol";
                    level.NumberFormat = "·";
                    level.NumberStyle = ListNumberStyle.Bullet;
                    level.NumberPosition += indent;
                    level.TextPosition += indent;
                    level.TabPosition += indent;
                });
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Tells whether an exported item is written with a prefix: never for topics and
        /// milestones, by a setting for the types listed, and always for every other type, such as
        /// dates, comments and attachments.
        /// </summary>
        internal static bool HasPrefix(ExportDataItemType itemType, ExportSettings settings)
        {
            bool result = true;
            switch (itemType)
            {
                case ExportDataItemType.Topic:
                case ExportDataItemType.TaskMilestone:
                    result = false;
                    break;
                case ExportDataItemType.TaskPriority:
                case ExportDataItemType.TaskProgress:
                case ExportDataItemType.Icon:
                    // Priority, progress and icons are grouped with the icons, so they share the
                    // icon groups' IncludeGroupName switch.
                    result = settings.IconsGroups.IncludeGroupName;
                    break;
                case ExportDataItemType.TaskDependency:
                    result = settings.DocumentFormatting.IncludeDependecyPrefix;
                    break;
                case ExportDataItemType.Tag:
                    result = settings.TagsGroups.IncludeGroupName;
                    break;
                case ExportDataItemType.Hyperlink:
                    result = settings.DocumentFormatting.IncludeLinkPrefix;
                    break;
                case ExportDataItemType.Relationship:
                    result = settings.DocumentFormatting.IncludeRelationshipPrefix;
                    break;
                case ExportDataItemType.Callout:
                    result = settings.DocumentFormatting.IncludeCalloutPrefix;
                    break;
            }

            return result;
        }

        internal static bool CreateTableOfContents(IDocWriter writer, ExportSettings settings)
        {
            bool result = false;
            string text = string.Empty;
            if (settings.TemplateStyle.UseMapStyle)
            {
                // Topic levels 1 to 9 plus floating topics are the only styles a map style TOC can
                // list; the central topic and callouts are left out.
                CustomStyle[] array = new CustomStyle[10]
                {
                    CustomStyle.TopicLevel1,
                    CustomStyle.TopicLevel2,
                    CustomStyle.TopicLevel3,
                    CustomStyle.TopicLevel4,
                    CustomStyle.TopicLevel5,
                    CustomStyle.TopicLevel6,
                    CustomStyle.TopicLevel7,
                    CustomStyle.TopicLevel8,
                    CustomStyle.TopicLevel9,
                    CustomStyle.FloatingTopic
                };
                List<KeyValuePair<ListLevel, string>> list = new List<KeyValuePair<ListLevel, string>>();
                CustomStyle[] array2 = array;
                foreach (CustomStyle customStyle in array2)
                {
                    // A style's TOC level is its outline level from GetOutlineLevel: outside
                    // CustomNumbering that is capped at Level5, so, assuming the levels compare in
                    // their natural order, TopicLevel6 to 9 all appear at level 5, and
                    // FloatingTopic counts as level 1.
                    ListLevel listLevel = OutlineLevelToListLevel(GetOutlineLevel(customStyle, settings));
                    if (listLevel <= settings.DocumentFormatting.TocLevel)
                    {
                        list.Add(new KeyValuePair<ListLevel, string>(listLevel, GetMmStyleName(customStyle)));
                    }
                }

                // The \t style list is separated with the culture's list separator, as Word
                // expects for this switch; with a comma the text for two styles reads "MM Topic 1,
                // 1, MM Topic 2, 2".
                string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                StringBuilder builder = new StringBuilder("\"");
                list.ForEach(delegate(KeyValuePair<ListLevel, string> kvp)
                {
                    // Each entry adds the style name, the separator, a space, the level number,
                    // the separator and a trailing space.
                    builder.Append($"{kvp.Value}{listSeparator} {(int)kvp.Key}{listSeparator} ");
                });
                // Trims the trailing separator and the space after the last level number, on the
                // assumption that the separator is one character; an empty list is left as is.
                if (list.Count > 0)
                {
                    builder.Remove(builder.Length - 2, 2);
                }
                builder.Append('"');
                // \z hides page numbers in Web layout view and \t builds entries from the named
                // styles and their levels.
                text = "\\z \\t " + builder.ToString();
            }
            else if (settings.AdditionalContent.TableOfContent && settings.DocumentFormatting.TocLevel != ListLevel.None)
            {
                text = $"\\z \\o \"1-{(int)settings.DocumentFormatting.TocLevel}\" \\u";
            }

            if (!string.IsNullOrEmpty(text))
            {
                // The field paragraph is set to Normal first so it does not keep whatever topic
                // style was current.
                writer.CurrentParagraph.StyleName = "Normal";
                result = writer.InsertTableOfContents(text) != null;
            }

            return result;
        }

        /// <summary>
        /// Decides how a topic information column is laid out: priority, progress and icons follow
        /// the icon position setting, with the three in-text positions all mapped to Paragraph,
        /// most other item types follow settings.TopicLayout, and any type not listed here gets
        /// Table.
        /// </summary>
        internal static TopicInfoLayout GetTopicInfoLayout(ExportDataItem dataColumn, ExportSettings settings)
        {
            TopicInfoLayout result = TopicInfoLayout.Table;
            switch (dataColumn.Type)
            {
                case ExportDataItemType.TaskPriority:
                case ExportDataItemType.TaskProgress:
                case ExportDataItemType.Icon:
                    // An icon position not matched by the arms below keeps Table.
                    result = settings.IconsStyleInfo.IconsPosition switch
                    {
                        IconsLayout.Table => TopicInfoLayout.Table,
                        IconsLayout.List => TopicInfoLayout.List,
                        IconsLayout.BeforeTopicText => TopicInfoLayout.Paragraph,
                        IconsLayout.AfterTopicText => TopicInfoLayout.Paragraph,
                        IconsLayout.UnderTopicText => TopicInfoLayout.Paragraph,
                        _ => result,
                    };
                    break;
                case ExportDataItemType.TaskStartDate:
                case ExportDataItemType.TaskDueDate:
                case ExportDataItemType.TaskDuration:
                case ExportDataItemType.TaskEffort:
                case ExportDataItemType.TaskMilestone:
                case ExportDataItemType.TaskResource:
                case ExportDataItemType.TaskDependency:
                case ExportDataItemType.TaskGeneralCost:
                case ExportDataItemType.TaskResourceCost:
                case ExportDataItemType.TaskTotalCost:
                case ExportDataItemType.Property:
                case ExportDataItemType.Tag:
                case ExportDataItemType.Hyperlink:
                case ExportDataItemType.Relationship:
                case ExportDataItemType.Comments:
                case ExportDataItemType.Attachment:
                case ExportDataItemType.Callout:
                    result = settings.TopicLayout;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gives the heading text for a list of topic information: task fields share the task
        /// title, properties, tags and icons each have their own resource title, links,
        /// relationships, attachments, callouts and comments use the item's own Title, and any
        /// other type gets an empty string.
        /// </summary>
        internal static string GetListTitle(ExportDataItem dataItem, ExportSettings settings)
        {
            string result = string.Empty;
            switch (dataItem.Type)
            {
                case ExportDataItemType.TaskPriority:
                case ExportDataItemType.TaskProgress:
                    result = Resources.TaskInfoGroupTitle;
                    break;
                case ExportDataItemType.TaskStartDate:
                case ExportDataItemType.TaskDueDate:
                case ExportDataItemType.TaskDuration:
                case ExportDataItemType.TaskEffort:
                case ExportDataItemType.TaskMilestone:
                case ExportDataItemType.TaskResource:
                case ExportDataItemType.TaskDependency:
                case ExportDataItemType.TaskGeneralCost:
                case ExportDataItemType.TaskResourceCost:
                case ExportDataItemType.TaskTotalCost:
                    result = Resources.TaskInfoGroupTitle;
                    break;
                case ExportDataItemType.Property:
                    result = Resources.PropertiesGroupTitle;
                    break;
                case ExportDataItemType.Tag:
                    result = Resources.TagsGroupTitle;
                    break;
                case ExportDataItemType.Icon:
                    result = Resources.IconsGroupTitle;
                    break;
                case ExportDataItemType.Hyperlink:
                case ExportDataItemType.Relationship:
                case ExportDataItemType.Attachment:
                case ExportDataItemType.Callout:
                    result = dataItem.Title;
                    break;
                case ExportDataItemType.Comments:
                    result = dataItem.Title;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Applies a paragraph style and returns false only when an exception is caught; if the
        /// style cannot be created, the paragraph keeps its old style and the result is still true.
        /// </summary>
        internal static bool SetParagraphStyle(IDocWriter writer, CustomStyle style, ExportSettings settings, bool keepFont = false, bool resetParagraphFormatting = false, Elnerex.AddInLibrary.ITopicReader topic = null)
        {
            bool result = true;
            try
            {
                // Picks the name source once: the MM name when map styles apply to this style,
                // else the template's base style for it.
                bool flag = IsMapStyleUsed(style, settings);
                string text = (flag ? GetMmStyleName(style) : GetBaseStyleName(style, settings));
                // The switch-over work runs only when the name changes or a reset is asked for;
                // with the same style and no reset, the only change is a font reset unless
                // keepFont is set.
                if (text != writer.CurrentParagraph.StyleName || resetParagraphFormatting)
                {
                    // The paragraph-break font is captured before the separator is inserted, so
                    // keepFont can put the previous text's font back on the new text.
                    Elnerex.MmWordAddIn.Data.FontSettings fontSettings = writer.CurrentParagraph.ParagraphBreakFont.FontSettings;
                    // A non-empty paragraph is split with a style separator so the new style
                    // applies only to the text that follows, and the left indent from before the
                    // split is set again on the new part.
                    if (!writer.CurrentParagraph.IsEmpty)
                    {
                        double leftIndent = writer.CurrentParagraph.LeftIndent;
                        writer.InsertStyleSeparator();
                        writer.CurrentParagraph.LeftIndent = leftIndent;
                    }

                    // A template style is applied without a check; an MM style is applied only if
                    // it already exists in the document or CreateCustomStyle copies it from its
                    // base style.
                    if (!flag || writer.HasStyle(text) || CreateCustomStyle(writer, style, text, settings, topic))
                    {
                        // The font reset always comes before the optional paragraph reset, and
                        // both happen before StyleName is set, so the new style's own formatting
                        // is what remains.
                        writer.CurrentFont.ResetFormatting();
                        if (resetParagraphFormatting)
                        {
                            writer.CurrentParagraph.ResetFormatting();
                        }

                        writer.CurrentParagraph.StyleName = text;
                    }

                    if (keepFont)
                    {
                        writer.CurrentFont.FontSettings = fontSettings;
                    }
                }
                else if (!keepFont)
                {
                    // Same style and no keepFont: direct font formatting is still cleared so
                    // earlier runs do not carry over.
                    writer.CurrentFont.ResetFormatting();
                }

                if (!settings.TemplateStyle.UseMapStyle && settings.AdditionalContent.TableOfContent)
                {
                    // After a reset the paragraph's own outline level, which comes from the style
                    // just applied, is passed on; GetOutlineLevel uses it only for topic levels
                    // and floating topics.
                    OutlineLevel? levelFromTemplate = (resetParagraphFormatting ? new OutlineLevel?(writer.CurrentParagraph.GetOutlineLevel()) : null);
                    OutlineLevel outlineLevel = GetOutlineLevel(style, settings, levelFromTemplate);
                    if (writer.CurrentParagraph.OutlineLevel != outlineLevel)
                    {
                        writer.CurrentParagraph.OutlineLevel = outlineLevel;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Maps a CustomStyle to the template style name chosen for it, with "Normal" for map
        /// graphics and any style not listed; a template list without the needed item makes the
        /// dictionary indexer throw KeyNotFoundException, which callers catch and turn into false.
        /// </summary>
        internal static string GetBaseStyleName(CustomStyle customStye, ExportSettings settings)
        {
            string result = "Normal";
            Dictionary<TemplateStyleItem, string> currentStyleList = GetCurrentStyleList(settings);
            switch (customStye)
            {
                case CustomStyle.TopicInfo:
                case CustomStyle.Hyperlink:
                case CustomStyle.Relationship:
                case CustomStyle.Dependency:
                case CustomStyle.StartDate:
                case CustomStyle.EndDate:
                case CustomStyle.Duration:
                case CustomStyle.Effort:
                case CustomStyle.Progress:
                case CustomStyle.Priority:
                case CustomStyle.Resource:
                case CustomStyle.Milestone:
                case CustomStyle.Category:
                case CustomStyle.Attachments:
                case CustomStyle.Tag:
                case CustomStyle.TopicImage:
                case CustomStyle.GeneralCost:
                case CustomStyle.ResourceCost:
                case CustomStyle.TotalCost:
                case CustomStyle.Property:
                case CustomStyle.Icon:
                    // All task, link, tag, property, icon and image items share the one TopicInfo
                    // template entry.
                    result = currentStyleList[TemplateStyleItem.TopicInfo];
                    break;
                case CustomStyle.CentralTopic:
                    result = currentStyleList[TemplateStyleItem.CentralTopic];
                    break;
                case CustomStyle.TopicLevel1:
                case CustomStyle.CalloutLevel1:
                    result = currentStyleList[TemplateStyleItem.TopicLevel1];
                    break;
                case CustomStyle.TopicLevel2:
                case CustomStyle.CalloutLevel2:
                    result = currentStyleList[TemplateStyleItem.TopicLevel2];
                    break;
                case CustomStyle.TopicLevel3:
                case CustomStyle.CalloutLevel3:
                    result = currentStyleList[TemplateStyleItem.TopicLevel3];
                    break;
                case CustomStyle.TopicLevel4:
                case CustomStyle.CalloutLevel4:
                    result = currentStyleList[TemplateStyleItem.TopicLevel4];
                    break;
                case CustomStyle.TopicLevel5:
                case CustomStyle.CalloutLevel5:
                    result = currentStyleList[TemplateStyleItem.TopicLevel5];
                    break;
                case CustomStyle.TopicLevel6:
                case CustomStyle.CalloutLevel6:
                    result = currentStyleList[TemplateStyleItem.TopicLevel6];
                    break;
                case CustomStyle.TopicLevel7:
                case CustomStyle.CalloutLevel7:
                    result = currentStyleList[TemplateStyleItem.TopicLevel7];
                    break;
                case CustomStyle.TopicLevel8:
                case CustomStyle.CalloutLevel8:
                    result = currentStyleList[TemplateStyleItem.TopicLevel8];
                    break;
                case CustomStyle.TopicLevel9:
                case CustomStyle.CalloutLevel9:
                    result = currentStyleList[TemplateStyleItem.TopicLevel9];
                    break;
                case CustomStyle.FloatingTopic:
                    result = currentStyleList[TemplateStyleItem.FloatingTopics];
                    break;
                case CustomStyle.MapGraphics:
                    result = "Normal";
                    break;
                case CustomStyle.Notes:
                {
                    // The notes entry equal to the first notes choice in the resources is the one
                    // that makes IsMapStyleUsed pick MM Notes; in that case the base stays
                    // "Normal", so the created MM Notes style is a copy of Normal.
                    string text = currentStyleList[TemplateStyleItem.Notes];
                    if (text != Resources.PageTemplateStyle_NotesFirstItem)
                    {
                        result = text;
                    }

                    break;
                }
                case CustomStyle.CommentHeader:
                case CustomStyle.CommentContent:
                    result = currentStyleList[TemplateStyleItem.Comments];
                    break;
                case CustomStyle.Callout:
                    result = currentStyleList[TemplateStyleItem.Callouts];
                    break;
            }

            return result;
        }

        /// <summary>
        /// Sets the Normal style font from the central topic: the default name of its font, a fixed
        /// size of 11 and the current UI culture's locale id; when there is no central topic
        /// nothing changes.
        /// </summary>
        internal static void ChangeNormalStyleFont(IDocWriter docWriter, Elnerex.AddInLibrary.IMapReader mapReader, ExportSettings settings)
        {
            using (Elnerex.AddInLibrary.ITopicReader centralTopic = DataUtils.GetCentralTopic(mapReader, settings))
            {
                if (centralTopic != null)
                {
                    Style style = docWriter.GetStyle("Normal");
                    Elnerex.AddInLibrary.Data.FontWithDefault font = centralTopic.Font;
                    style.Font.Name = font.Name.Default;
                    style.Font.Size = 11.0;
                    style.Font.LocaleId = CultureInfo.CurrentUICulture.LCID;
                }
            }
        }

        /// <summary>
        /// True for every style in map style mode; otherwise only for Notes, when the template's
        /// notes entry is the resource's first notes choice, which selects the MM Notes style
        /// instead of a template style.
        /// </summary>
        internal static bool IsMapStyleUsed(CustomStyle style, ExportSettings settings)
        {
            return settings.TemplateStyle.UseMapStyle || (style.Equals(CustomStyle.Notes) && GetCurrentStyleList(settings)[TemplateStyleItem.Notes] == Resources.PageTemplateStyle_NotesFirstItem);
        }

        /// <summary>
        /// Gives topic levels 1 to 9 and floating topics an outline level, the given template level
        /// if there is one, else their own level limited by a cap; every other style, including the
        /// central topic and all callouts, gets BodyText.
        /// </summary>
        private static OutlineLevel GetOutlineLevel(CustomStyle style, ExportSettings settings, OutlineLevel? levelFromTemplate = null)
        {
            OutlineLevel result = OutlineLevel.BodyText;
            // The cap is Level5 for any scheme other than CustomNumbering, Level1 when custom
            // numbering has no indent level, and otherwise the custom indent level; for example a
            // custom indent of Level3 turns TopicLevel5 into Level3, assuming the levels compare
            // in their natural order.
            OutlineLevel outlineLevel = ((settings.DocumentFormatting.NumberingScheme != DocumentNumbering.CustomNumbering) ? OutlineLevel.Level5 : ((settings.DocumentFormatting.IndentLevel == ListLevel.None) ? OutlineLevel.Level1 : ListLevelToOutlineLevel(settings.DocumentFormatting.IndentLevel)));
            switch (style)
            {
                case CustomStyle.FloatingTopic:
                case CustomStyle.TopicLevel1:
                    // A floating topic is treated as a first-level topic.
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level1, outlineLevel));
                    break;
                case CustomStyle.TopicLevel2:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level2, outlineLevel));
                    break;
                case CustomStyle.TopicLevel3:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level3, outlineLevel));
                    break;
                case CustomStyle.TopicLevel4:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level4, outlineLevel));
                    break;
                case CustomStyle.TopicLevel5:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level5, outlineLevel));
                    break;
                case CustomStyle.TopicLevel6:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level6, outlineLevel));
                    break;
                case CustomStyle.TopicLevel7:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level7, outlineLevel));
                    break;
                case CustomStyle.TopicLevel8:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level8, outlineLevel));
                    break;
                case CustomStyle.TopicLevel9:
                    result = (levelFromTemplate.HasValue ? levelFromTemplate.Value : MinOutlineLevel(OutlineLevel.Level9, outlineLevel));
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts outline Level1 to Level9 to the matching ListLevel; BodyText and any other
        /// value give ListLevel.None.
        /// </summary>
        private static ListLevel OutlineLevelToListLevel(OutlineLevel outlineLevel)
        {
            ListLevel result = ListLevel.None;
            switch (outlineLevel)
            {
                case OutlineLevel.Level1:
                    result = ListLevel.Level1;
                    break;
                case OutlineLevel.Level2:
                    result = ListLevel.Level2;
                    break;
                case OutlineLevel.Level3:
                    result = ListLevel.Level3;
                    break;
                case OutlineLevel.Level4:
                    result = ListLevel.Level4;
                    break;
                case OutlineLevel.Level5:
                    result = ListLevel.Level5;
                    break;
                case OutlineLevel.Level6:
                    result = ListLevel.Level6;
                    break;
                case OutlineLevel.Level7:
                    result = ListLevel.Level7;
                    break;
                case OutlineLevel.Level8:
                    result = ListLevel.Level8;
                    break;
                case OutlineLevel.Level9:
                    result = ListLevel.Level9;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts ListLevel Level1 to Level9 to the matching OutlineLevel; None and any other
        /// value give BodyText.
        /// </summary>
        private static OutlineLevel ListLevelToOutlineLevel(ListLevel level)
        {
            OutlineLevel result = OutlineLevel.BodyText;
            switch (level)
            {
                case ListLevel.Level1:
                    result = OutlineLevel.Level1;
                    break;
                case ListLevel.Level2:
                    result = OutlineLevel.Level2;
                    break;
                case ListLevel.Level3:
                    result = OutlineLevel.Level3;
                    break;
                case ListLevel.Level4:
                    result = OutlineLevel.Level4;
                    break;
                case ListLevel.Level5:
                    result = OutlineLevel.Level5;
                    break;
                case ListLevel.Level6:
                    result = OutlineLevel.Level6;
                    break;
                case ListLevel.Level7:
                    result = OutlineLevel.Level7;
                    break;
                case ListLevel.Level8:
                    result = OutlineLevel.Level8;
                    break;
                case ListLevel.Level9:
                    result = OutlineLevel.Level9;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns whichever argument has the smaller enum value, and level1 on a tie.
        /// </summary>
        private static OutlineLevel MinOutlineLevel(OutlineLevel level1, OutlineLevel level2)
        {
            if (level1 > level2)
            {
                return level2;
            }

            return level1;
        }

        /// <summary>
        /// Counts how many topic parents a topic has below the central topic, starting at 1 and
        /// capped at 9; example: a topic whose parent is a subtopic under a main topic under the
        /// central topic gives 1, then 2 for the subtopic, 3 for the main topic, and stops at the
        /// central topic with 3.
        /// </summary>
        private static int CalculateStyleLevel(Elnerex.AddInLibrary.ITopicReader topic)
        {
            int result = 1;
            List<Elnerex.AddInLibrary.IMapObject> list = new List<Elnerex.AddInLibrary.IMapObject>();
            // Each parent fetched during the walk goes into the list given to this
            // DisposableCollection, including the object that stops the walk; the starting topic
            // is never added to it.
            using (new Elnerex.AddInLibrary.DisposableCollection<Elnerex.AddInLibrary.IMapObject>(list))
            {
                Elnerex.AddInLibrary.ITopicReader topicReader = topic;
                Elnerex.AddInLibrary.IMapObject mapObject = topicReader.Parent;
                // The walk also stops once the count reaches 9, so a very deep topic never reads
                // more than 8 parents.
                while (mapObject != null && result < 9)
                {
                    list.Add(mapObject);
                    Elnerex.AddInLibrary.ITopicReader topicReader2 = mapObject as Elnerex.AddInLibrary.ITopicReader;
                    // A parent that is not a topic, such as a floating topic's container, or the
                    // central topic ends the count without adding to it.
                    if (topicReader2 == null || topicReader2.Type == Elnerex.AddInLibrary.Data.TopicType.CentralTopic)
                    {
                        break;
                    }

                    result++;
                    topicReader = topicReader2;
                    mapObject = topicReader.Parent;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the style list for the current mode: the default map list in map style mode, the
        /// template list otherwise.
        /// </summary>
        private static Dictionary<TemplateStyleItem, string> GetCurrentStyleList(ExportSettings settings)
        {
            Dictionary<TemplateStyleItem, string> dictionary = (settings.TemplateStyle.UseMapStyle ? settings.TemplateStyle.DefaultMapStyleList : settings.TemplateStyle.StyleList);
            // If the chosen list is null, a default map style list is built, stored in the
            // settings for later calls and returned, in template mode as well.
            if (dictionary == null)
            {
                settings.TemplateStyle.DefaultMapStyleList = DataUtils.GetDefaultTemplateStyleItems(useMapStyle: true);
                dictionary = settings.TemplateStyle.DefaultMapStyleList;
            }

            return dictionary;
        }

        /// <summary>
        /// Returns the MM style name from cMmStyleNames, or an empty string when the style has no
        /// entry.
        /// </summary>
        private static string GetMmStyleName(CustomStyle style)
        {
            string result = string.Empty;
            if (cMmStyleNames.TryGetValue(style, out var value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Creates an MM style by copying its template base style under the new name; the result is
        /// the CopyStyle result, and font changes are made only after a successful copy.
        /// </summary>
        private static bool CreateCustomStyle(IDocWriter writer, CustomStyle style, string newStyleName, ExportSettings settings, Elnerex.AddInLibrary.ITopicReader topic = null)
        {
            bool result = false;
            try
            {
                string baseStyleName = GetBaseStyleName(style, settings);
                result = writer.CopyStyle(baseStyleName, newStyleName);
                if (result)
                {
                    Font font = writer.GetStyle(newStyleName).Font;
                    // The new style's language is set to the current UI culture, written only when
                    // it differs.
                    int lCID = CultureInfo.CurrentUICulture.LCID;
                    if (font.LocaleId != lCID)
                    {
                        font.LocaleId = lCID;
                    }

                    switch (style)
                    {
                        case CustomStyle.CentralTopic:
                        case CustomStyle.TopicLevel1:
                        case CustomStyle.TopicLevel2:
                        case CustomStyle.TopicLevel3:
                        case CustomStyle.TopicLevel4:
                        case CustomStyle.TopicLevel5:
                        case CustomStyle.TopicLevel6:
                        case CustomStyle.TopicLevel7:
                        case CustomStyle.TopicLevel8:
                        case CustomStyle.TopicLevel9:
                        case CustomStyle.FloatingTopic:
                        case CustomStyle.Callout:
                        case CustomStyle.CalloutLevel1:
                        case CustomStyle.CalloutLevel2:
                        case CustomStyle.CalloutLevel3:
                        case CustomStyle.CalloutLevel4:
                        case CustomStyle.CalloutLevel5:
                        case CustomStyle.CalloutLevel6:
                        case CustomStyle.CalloutLevel7:
                        case CustomStyle.CalloutLevel8:
                        case CustomStyle.CalloutLevel9:
                            // Topic and callout styles take the topic's default font only when a
                            // topic is given; without one they stay exact copies of the base
                            // style.
                            if (topic != null)
                            {
                                // The base style's colour is kept first so that a white default
                                // colour from the topic can be undone, leaving the base colour
                                // instead of white text.
                                System.Drawing.Color color = font.Color;
                                SetDefaultFontSettings(font, topic.Font);
                                if (font.Color.ToArgb() == c_colorToReplace)
                                {
                                    font.Color = color;
                                }
                            }

                            break;
                        case CustomStyle.CommentHeader:
                            font.Bold = true;
                            break;
                        case CustomStyle.Notes:
                            // Notes styles take their font only when the given topic reader also
                            // implements INotes; otherwise they stay copies of the base style.
                            if (topic is Elnerex.AddInLibrary.INotes)
                            {
                                SetDefaultFontSettings(font, ((Elnerex.AddInLibrary.INotes)topic).Font);
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Writes to the style font the FontSettings built from the map font with useDefaultsOnly
        /// set, so the shared style gets the default font, and per-topic values are applied later
        /// as direct formatting by SetTopicTextFont.
        /// </summary>
        private static void SetDefaultFontSettings(Font font, Elnerex.AddInLibrary.Data.FontWithDefault fontWithDefault)
        {
            FontSettings fontSettings = new FontSettings(fontWithDefault, useDefaultsOnly: true);
            font.FontSettings = fontSettings;
        }
    }
}
