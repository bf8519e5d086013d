// Stands in for Aspose.Words (paid key, not used): Word files (docx, docm, dotx, dotm) read and written with
// DocumentFormat.OpenXml: paragraphs with their styles, outline levels, list numbering and indents, runs with
// their font, fields (hyperlinks, table of contents), bookmarks, tables (also in content controls), inline images,
// text boxes, headers and footers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Lists;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Aspose.Words
{
    internal static class Docx
    {
        private static string StyleId(string name) => new string((name ?? "Normal").Where(char.IsLetterOrDigit).ToArray());
        private static string Twips(double points) => ((int)Math.Round(points * 20)).ToString();
        private static string Hex(System.Drawing.Color c) => $"{c.R:X2}{c.G:X2}{c.B:X2}";

        internal static void Write(Document doc, Stream stream, SaveFormat format)
        {
            var type = format == SaveFormat.Docm ? WordprocessingDocumentType.MacroEnabledDocument
                : format == SaveFormat.Dotx ? WordprocessingDocumentType.Template
                : format == SaveFormat.Dotm ? WordprocessingDocumentType.MacroEnabledTemplate
                : WordprocessingDocumentType.Document;
            var buffer = new MemoryStream();
            using (var package = WordprocessingDocument.Create(buffer, type))
            {
                var main = package.AddMainDocumentPart();
                new Writer(doc, main).Run();
            }
            MoveMediaUnderWord(buffer);
            buffer.Position = 0;
            buffer.CopyTo(stream);
        }

        /// <summary>Word keeps a document's pictures in word/media; the OpenXml library adds them at /media: they are moved there.</summary>
        private static void MoveMediaUnderWord(Stream buffer)
        {
            using (var package = System.IO.Packaging.Package.Open(buffer, FileMode.Open, FileAccess.ReadWrite))
            {
                var parts = package.GetParts().Where(p => !System.IO.Packaging.PackUriHelper.IsRelationshipPartUri(p.Uri)).ToList();
                foreach (var media in parts.Where(p => p.Uri.OriginalString.StartsWith("/media/")))
                {
                    var moved = package.CreatePart(new Uri("/word" + media.Uri.OriginalString, UriKind.Relative), media.ContentType);
                    using (Stream from = media.GetStream(), to = moved.GetStream()) from.CopyTo(to);
                    foreach (var source in parts.Where(p => p.Uri.OriginalString.StartsWith("/word/")))
                    {
                        foreach (var link in source.GetRelationships().Where(r => r.TargetMode == System.IO.Packaging.TargetMode.Internal
                            && System.IO.Packaging.PackUriHelper.ResolvePartUri(source.Uri, r.TargetUri) == media.Uri).ToList())
                        {
                            source.DeleteRelationship(link.Id);
                            source.CreateRelationship(moved.Uri, System.IO.Packaging.TargetMode.Internal, link.RelationshipType, link.Id);
                        }
                    }
                    package.DeletePart(media.Uri);
                }
            }
        }

        private class Writer
        {
            private readonly Document m_doc;
            private readonly MainDocumentPart m_main;
            private OpenXmlPart m_part;
            private int m_bookmarkId;
            private uint m_drawingId;
            private readonly Dictionary<string, int> m_bookmarks = new Dictionary<string, int>();

            internal Writer(Document doc, MainDocumentPart main) { m_doc = doc; m_main = main; }

            internal void Run()
            {
                WriteStyles();
                WriteNumbering();
                var body = new W.Body();
                m_part = m_main;
                var sections = m_doc.Sections.OfType<Section>().ToList();
                for (int i = 0; i < sections.Count; i++)
                {
                    var section = sections[i];
                    foreach (var node in section.Body?.ChildNodes ?? Enumerable.Empty<Node>())
                        AppendBlock(body, node);
                    var sectPr = SectionProperties(section);
                    if (i < sections.Count - 1)
                        body.Append(new W.Paragraph(new W.ParagraphProperties(sectPr)));
                    else
                        body.Append(sectPr);
                }
                m_main.Document = new W.Document(body);
                m_main.Document.Save();
            }

            private W.SectionProperties SectionProperties(Section section)
            {
                var ps = section.PageSetup;
                var sectPr = new W.SectionProperties();
                foreach (var hf in section.HeadersFooters)
                {
                    var kind = hf.HeaderFooterType == HeaderFooterType.HeaderFirst || hf.HeaderFooterType == HeaderFooterType.FooterFirst ? W.HeaderFooterValues.First
                        : hf.HeaderFooterType == HeaderFooterType.HeaderEven || hf.HeaderFooterType == HeaderFooterType.FooterEven ? W.HeaderFooterValues.Even : W.HeaderFooterValues.Default;
                    var saved = m_part;
                    if (hf.IsHeader)
                    {
                        var part = m_main.AddNewPart<HeaderPart>();
                        m_part = part;
                        var header = new W.Header();
                        foreach (var n in hf.ChildNodes) AppendBlock(header, n);
                        part.Header = header;
                        sectPr.Append(new W.HeaderReference { Type = kind, Id = m_main.GetIdOfPart(part) });
                    }
                    else
                    {
                        var part = m_main.AddNewPart<FooterPart>();
                        m_part = part;
                        var footer = new W.Footer();
                        foreach (var n in hf.ChildNodes) AppendBlock(footer, n);
                        part.Footer = footer;
                        sectPr.Append(new W.FooterReference { Type = kind, Id = m_main.GetIdOfPart(part) });
                    }
                    m_part = saved;
                }
                sectPr.Append(new W.PageSize { Width = (UInt32Value)(uint)Math.Round(ps.PageWidth * 20), Height = (UInt32Value)(uint)Math.Round(ps.PageHeight * 20) });
                sectPr.Append(new W.PageMargin
                {
                    Top = (int)Math.Round(ps.TopMargin * 20), Bottom = (int)Math.Round(ps.BottomMargin * 20),
                    Left = (UInt32Value)(uint)Math.Round(ps.LeftMargin * 20), Right = (UInt32Value)(uint)Math.Round(ps.RightMargin * 20),
                    Header = (UInt32Value)(uint)Math.Round(ps.HeaderDistance * 20), Footer = (UInt32Value)(uint)Math.Round(ps.FooterDistance * 20)
                });
                return sectPr;
            }

            private void WriteStyles()
            {
                var part = m_main.AddNewPart<StyleDefinitionsPart>();
                var styles = new W.Styles();
                foreach (var style in m_doc.Styles)
                {
                    var ws = new W.Style
                    {
                        Type = style.Type == StyleType.Character ? W.StyleValues.Character : style.Type == StyleType.Table ? W.StyleValues.Table : W.StyleValues.Paragraph,
                        StyleId = StyleId(style.Name),
                        Default = style.Name == "Normal" ? OnOffValue.FromBoolean(true) : null
                    };
                    ws.Append(new W.StyleName { Val = style.Name });
                    if (!string.IsNullOrEmpty(style.BaseStyleName)) ws.Append(new W.BasedOn { Val = StyleId(style.BaseStyleName) });
                    else if (style.Name != "Normal" && style.Type == StyleType.Paragraph) ws.Append(new W.BasedOn { Val = "Normal" });
                    ws.Append(new W.PrimaryStyle());
                    if (style.Type == StyleType.Paragraph) ws.Append(ParagraphProperties(style.ParagraphFormat, null, false));
                    ws.Append(RunProperties(style.Font, null));
                    styles.Append(ws);
                }
                part.Styles = styles;
            }

            private void WriteNumbering()
            {
                if (m_doc.Lists.Count == 0) return;
                var part = m_main.AddNewPart<NumberingDefinitionsPart>();
                var numbering = new W.Numbering();
                foreach (var list in m_doc.Lists)
                {
                    var abs = new W.AbstractNum { AbstractNumberId = list.ListId };
                    abs.Append(new W.MultiLevelType { Val = W.MultiLevelValues.Multilevel });
                    for (int i = 0; i < list.ListLevels.Count; i++)
                    {
                        var level = list.ListLevels[i];
                        var fmt = level.NumberStyle == NumberStyle.Bullet ? W.NumberFormatValues.Bullet
                            : level.NumberStyle == NumberStyle.UppercaseRoman ? W.NumberFormatValues.UpperRoman
                            : level.NumberStyle == NumberStyle.LowercaseRoman ? W.NumberFormatValues.LowerRoman
                            : level.NumberStyle == NumberStyle.UppercaseLetter ? W.NumberFormatValues.UpperLetter
                            : level.NumberStyle == NumberStyle.LowercaseLetter ? W.NumberFormatValues.LowerLetter
                            : level.NumberStyle == NumberStyle.None ? W.NumberFormatValues.None : W.NumberFormatValues.Decimal;
                        var text = level.NumberStyle == NumberStyle.Bullet ? level.NumberFormat
                            : new string((level.NumberFormat ?? string.Empty).SelectMany(c => c < 9 ? ("%" + (c + 1)).ToCharArray() : new[] { c }).ToArray());
                        abs.Append(new W.Level(
                            new W.StartNumberingValue { Val = level.StartAt },
                            new W.NumberingFormat { Val = fmt },
                            new W.LevelText { Val = text },
                            new W.LevelSuffix { Val = level.TrailingCharacter == ListTrailingCharacter.Space ? W.LevelSuffixValues.Space : level.TrailingCharacter == ListTrailingCharacter.Nothing ? W.LevelSuffixValues.Nothing : W.LevelSuffixValues.Tab },
                            new W.PreviousParagraphProperties(new W.Indentation { Left = Twips(level.TextPosition), Hanging = Twips(level.TextPosition - level.NumberPosition) }))
                        { LevelIndex = i });
                    }
                    numbering.Append(abs);
                }
                foreach (var list in m_doc.Lists)
                    numbering.Append(new W.NumberingInstance(new W.AbstractNumId { Val = list.ListId }) { NumberID = list.ListId });
                part.Numbering = numbering;
            }

            private W.ParagraphProperties ParagraphProperties(ParagraphFormat format, Paragraph paragraph, bool withStyle)
            {
                var pPr = new W.ParagraphProperties();
                if (withStyle && format.OwnStyle != null) pPr.Append(new W.ParagraphStyleId { Val = StyleId(format.OwnStyle.Name) });
                if (paragraph?.ListRef != null)
                    pPr.Append(new W.NumberingProperties(new W.NumberingLevelReference { Val = paragraph.ListLevel }, new W.NumberingId { Val = paragraph.ListRef.ListId }));
                if (format.SpaceBefore != 0 || format.SpaceAfter != 0)
                    pPr.Append(new W.SpacingBetweenLines { Before = Twips(format.SpaceBefore), After = Twips(format.SpaceAfter) });
                if (format.LeftIndent != 0 || format.RightIndent != 0 || format.FirstLineIndent != 0)
                    pPr.Append(new W.Indentation { Left = Twips(format.LeftIndent), Right = Twips(format.RightIndent), FirstLine = format.FirstLineIndent > 0 ? Twips(format.FirstLineIndent) : null, Hanging = format.FirstLineIndent < 0 ? Twips(-format.FirstLineIndent) : null });
                if (format.Alignment != ParagraphAlignment.Left)
                    pPr.Append(new W.Justification { Val = format.Alignment == ParagraphAlignment.Center ? W.JustificationValues.Center : format.Alignment == ParagraphAlignment.Right ? W.JustificationValues.Right : W.JustificationValues.Both });
                var own = format.OwnStyle == null || format.OutlineLevel != format.OwnStyle.ParagraphFormat.OutlineLevel;
                if (format.OutlineLevel != OutlineLevel.BodyText && (own || !withStyle))
                    pPr.Append(new W.OutlineLevel { Val = (int)format.OutlineLevel });
                return pPr;
            }

            private W.RunProperties RunProperties(Font font, Style paragraphStyle)
            {
                var rPr = new W.RunProperties();
                var baseFont = paragraphStyle?.Font;
                if (baseFont == null || font.NameAscii != baseFont.NameAscii) rPr.Append(new W.RunFonts { Ascii = font.NameAscii, HighAnsi = font.NameAscii, EastAsia = font.NameFarEast, ComplexScript = font.NameBi });
                if (font.Bold) rPr.Append(new W.Bold());
                else if (baseFont != null && baseFont.Bold) rPr.Append(new W.Bold { Val = OnOffValue.FromBoolean(false) });
                if (font.Italic) rPr.Append(new W.Italic());
                if (font.AllCaps) rPr.Append(new W.Caps());
                if (font.StrikeThrough) rPr.Append(new W.Strike());
                if (font.DoubleStrikeThrough) rPr.Append(new W.DoubleStrike());
                if (font.Hidden) rPr.Append(new W.Vanish());
                if (!font.Color.IsEmpty) rPr.Append(new W.Color { Val = Hex(font.Color) });
                if (baseFont == null || Math.Abs(font.Size - baseFont.Size) > 0.01) rPr.Append(new W.FontSize { Val = ((int)Math.Round(font.Size * 2)).ToString() });
                if (!font.HighlightColor.IsEmpty) rPr.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(font.HighlightColor) });
                if (font.Underline != Underline.None) rPr.Append(new W.Underline { Val = font.Underline == Underline.Double ? W.UnderlineValues.Double : W.UnderlineValues.Single });
                return rPr;
            }

            private void AppendBlock(OpenXmlCompositeElement parent, Node node)
            {
                if (node is Paragraph p) parent.Append(WriteParagraph(p));
                else if (node is Table t) { parent.Append(WriteTable(t)); if (!(t.NextSibling is Paragraph) && parent is W.TableCell) parent.Append(new W.Paragraph()); }
            }

            private W.Paragraph WriteParagraph(Paragraph p)
            {
                var wp = new W.Paragraph();
                wp.Append(ParagraphProperties(p.ParagraphFormat, p, true));
                var style = p.ParagraphFormat.Style;
                foreach (var node in p.ChildNodes)
                {
                    switch (node)
                    {
                        case Run r:
                            foreach (var run in WriteRun(r, style)) wp.Append(run);
                            break;
                        case FieldStart fs:
                            wp.Append(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Begin }));
                            break;
                        case FieldSeparator _:
                            wp.Append(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate }));
                            break;
                        case FieldEnd _:
                            wp.Append(new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.End }));
                            break;
                        case BookmarkStart bs:
                            m_bookmarks[bs.Name] = ++m_bookmarkId;
                            wp.Append(new W.BookmarkStart { Name = bs.Name, Id = m_bookmarkId.ToString() });
                            break;
                        case BookmarkEnd be:
                            if (m_bookmarks.TryGetValue(be.Name, out var id)) wp.Append(new W.BookmarkEnd { Id = id.ToString() });
                            break;
                        case Shape shape when shape.HasImage:
                            wp.Append(WriteImage(shape));
                            break;
                        case Shape shape when shape.IsHorizontalRule:
                            wp.ParagraphProperties.Append(new W.ParagraphBorders(new W.BottomBorder { Val = W.BorderValues.Single, Size = 6 }));
                            break;
                    }
                }
                return wp;
            }

            private IEnumerable<W.Run> WriteRun(Run r, Style style)
            {
                bool code = IsFieldCode(r);
                var parts = r.Text.Split('\f', '\u000b');
                int pos = 0;
                for (int i = 0; i < parts.Length; i++)
                {
                    var run = new W.Run(RunProperties(r.Font, style));
                    if (parts[i].Length > 0)
                    {
                        if (code) run.Append(new W.FieldCode(parts[i]) { Space = SpaceProcessingModeValues.Preserve });
                        else AppendText(run, parts[i]);
                    }
                    pos += parts[i].Length;
                    if (i < parts.Length - 1)
                    {
                        run.Append(r.Text[pos] == '\f' ? new W.Break { Type = W.BreakValues.Page } : new W.Break());
                        pos++;
                    }
                    yield return run;
                }
            }

            private static void AppendText(W.Run run, string text)
            {
                var pieces = text.Split('\t');
                for (int i = 0; i < pieces.Length; i++)
                {
                    if (i > 0) run.Append(new W.TabChar());
                    if (pieces[i].Length > 0) run.Append(new W.Text(pieces[i]) { Space = SpaceProcessingModeValues.Preserve });
                }
            }

            private static bool IsFieldCode(Run r)
            {
                for (var n = r.PreviousSibling; n != null; n = n.PreviousSibling)
                {
                    if (n is FieldStart) return true;
                    if (n is FieldSeparator || n is FieldEnd) return false;
                }
                return false;
            }

            private W.Table WriteTable(Table t)
            {
                var wt = new W.Table();
                var tblPr = new W.TableProperties();
                var width = t.PreferredWidth;
                tblPr.Append(width.Type == PreferredWidthType.Percent ? new W.TableWidth { Type = W.TableWidthUnitValues.Pct, Width = ((int)(width.Value * 50)).ToString() }
                    : width.Type == PreferredWidthType.Points ? new W.TableWidth { Type = W.TableWidthUnitValues.Dxa, Width = Twips(width.Value) }
                    : new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" });
                if (t.Alignment != TableAlignment.Left) tblPr.Append(new W.TableJustification { Val = t.Alignment == TableAlignment.Center ? W.TableRowAlignmentValues.Center : W.TableRowAlignmentValues.Right });
                if (t.LeftIndent != 0) tblPr.Append(new W.TableIndentation { Width = (int)Math.Round(t.LeftIndent * 20), Type = W.TableWidthUnitValues.Dxa });
                var borders = new W.TableBorders();
                W.BorderValues Val(BorderType bt, out uint size, out string color)
                {
                    size = 4; color = "auto";
                    if (!t.Borders.TryGetValue(bt, out var b)) return W.BorderValues.Nil;
                    size = (uint)Math.Max(2, Math.Round(b.LineWidth * 8)); color = b.Color.IsEmpty ? "auto" : Hex(b.Color);
                    return b.LineStyle == LineStyle.None ? W.BorderValues.Nil : b.LineStyle == LineStyle.Double ? W.BorderValues.Double : b.LineStyle == LineStyle.Dot ? W.BorderValues.Dotted : W.BorderValues.Single;
                }
                uint sz; string col; W.BorderValues v;
                v = Val(BorderType.Top, out sz, out col); borders.Append(new W.TopBorder { Val = v, Size = sz, Color = col });
                v = Val(BorderType.Left, out sz, out col); borders.Append(new W.LeftBorder { Val = v, Size = sz, Color = col });
                v = Val(BorderType.Bottom, out sz, out col); borders.Append(new W.BottomBorder { Val = v, Size = sz, Color = col });
                v = Val(BorderType.Right, out sz, out col); borders.Append(new W.RightBorder { Val = v, Size = sz, Color = col });
                v = Val(BorderType.Horizontal, out sz, out col); borders.Append(new W.InsideHorizontalBorder { Val = v, Size = sz, Color = col });
                v = Val(BorderType.Vertical, out sz, out col); borders.Append(new W.InsideVerticalBorder { Val = v, Size = sz, Color = col });
                tblPr.Append(borders);
                if (t.ShadingColor.HasValue && !t.ShadingColor.Value.IsEmpty) tblPr.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(t.ShadingColor.Value) });
                tblPr.Append(new W.TableLayout { Type = t.AutoFitBehavior == AutoFitBehavior.FixedColumnWidths ? W.TableLayoutValues.Fixed : W.TableLayoutValues.Autofit });
                wt.Append(tblPr);
                foreach (var row in t.Rows.OfType<Row>())
                {
                    var tr = new W.TableRow();
                    if (row.RowFormat.HeadingFormat) tr.Append(new W.TableRowProperties(new W.TableHeader()));
                    foreach (var cell in row.Cells.OfType<Cell>())
                    {
                        var tc = new W.TableCell();
                        var tcPr = new W.TableCellProperties();
                        var cw = cell.CellFormat.PreferredWidth;
                        tcPr.Append(cw.Type == PreferredWidthType.Percent ? new W.TableCellWidth { Type = W.TableWidthUnitValues.Pct, Width = ((int)(cw.Value * 50)).ToString() }
                            : cw.Type == PreferredWidthType.Points ? new W.TableCellWidth { Type = W.TableWidthUnitValues.Dxa, Width = Twips(cw.Value) }
                            : new W.TableCellWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" });
                        if (cell.CellFormat.HorizontalMerge != CellMerge.None) tcPr.Append(new W.HorizontalMerge { Val = cell.CellFormat.HorizontalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue });
                        if (cell.CellFormat.VerticalMerge != CellMerge.None) tcPr.Append(new W.VerticalMerge { Val = cell.CellFormat.VerticalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue });
                        if (cell.CellFormat.Shading.HasValue) tcPr.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(cell.CellFormat.Shading.Value) });
                        if (cell.CellFormat.VerticalAlignment != CellVerticalAlignment.Top) tcPr.Append(new W.TableCellVerticalAlignment { Val = cell.CellFormat.VerticalAlignment == CellVerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center : W.TableVerticalAlignmentValues.Bottom });
                        tc.Append(tcPr);
                        foreach (var n in cell.ChildNodes) AppendBlock(tc, n);
                        if (!tc.Elements<W.Paragraph>().Any()) tc.Append(new W.Paragraph());
                        tr.Append(tc);
                    }
                    wt.Append(tr);
                }
                return wt;
            }

            private W.Run WriteImage(Shape shape)
            {
                ImagePart imagePart;
                string relId;
                switch (m_part)
                {
                    case HeaderPart h: imagePart = h.AddImagePart(ImagePartType.Png); relId = h.GetIdOfPart(imagePart); break;
                    case FooterPart f: imagePart = f.AddImagePart(ImagePartType.Png); relId = f.GetIdOfPart(imagePart); break;
                    default: imagePart = m_main.AddImagePart(ImagePartType.Png); relId = m_main.GetIdOfPart(imagePart); break;
                }
                using (var image = System.Drawing.Image.FromStream(shape.ImageData.ToStream()))
                using (var png = new MemoryStream())
                {
                    image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    png.Position = 0;
                    imagePart.FeedData(png);
                }
                long cx = (long)(shape.Width * 12700), cy = (long)(shape.Height * 12700);
                uint id = ++m_drawingId;
                var inline = new DW.Inline(
                    new DW.Extent { Cx = cx, Cy = cy },
                    new DW.DocProperties { Id = id, Name = "Picture " + id },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                    new A.Graphic(new A.GraphicData(
                        new PIC.Picture(
                            new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = "image" + id + ".png" }, new PIC.NonVisualPictureDrawingProperties()),
                            new PIC.BlipFill(new A.Blip { Embed = relId }, new A.Stretch(new A.FillRectangle())),
                            new PIC.ShapeProperties(new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }), new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                    { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
                { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U };
                return new W.Run(new W.Drawing(inline));
            }
        }

        internal static void Read(Document doc, byte[] bytes)
        {
            using (var package = WordprocessingDocument.Open(new MemoryStream(bytes), false))
            {
                var main = package.MainDocumentPart;
                doc.HasMacros = main.VbaProjectPart != null;
                var styleNames = new Dictionary<string, string>();
                foreach (var ws in main.StyleDefinitionsPart?.Styles?.Elements<W.Style>() ?? Enumerable.Empty<W.Style>())
                {
                    string name = ws.StyleName?.Val?.Value ?? ws.StyleId?.Value;
                    if (ws.StyleId?.Value == null) continue;
                    if (name != null && name.StartsWith("heading ", StringComparison.Ordinal)) name = "Heading " + name.Substring(8);
                    if (name == "title") name = "Title";
                    styleNames[ws.StyleId.Value] = name;
                    var style = doc.Styles[name];
                    if (style == null && ws.Type?.Value != W.StyleValues.Numbering)
                    {
                        style = doc.Styles.Add(ws.Type?.Value == W.StyleValues.Character ? StyleType.Character : ws.Type?.Value == W.StyleValues.Table ? StyleType.Table : StyleType.Paragraph, name);
                        var lvl = ws.StyleParagraphProperties?.OutlineLevel?.Val?.Value;
                        if (lvl.HasValue && lvl.Value < 9) style.ParagraphFormat.OutlineLevel = (OutlineLevel)lvl.Value;
                        if (ws.StyleRunProperties?.Bold != null) style.Font.Bold = true;
                    }
                }
                var lists = new Dictionary<int, List>();
                var reader = new Reader(doc, styleNames, lists, main);
                var body = doc.FirstSection.Body;
                foreach (var element in main.Document.Body.Elements())
                    reader.ReadBlock(body, element);
                var sectPr = main.Document.Body.Elements<W.SectionProperties>().LastOrDefault();
                var size = sectPr?.GetFirstChild<W.PageSize>();
                var margin = sectPr?.GetFirstChild<W.PageMargin>();
                var ps = doc.FirstSection.PageSetup;
                if (size?.Width != null) ps.PageWidth = size.Width.Value / 20.0;
                if (size?.Height != null) ps.PageHeight = size.Height.Value / 20.0;
                if (margin?.Left != null) ps.LeftMargin = margin.Left.Value / 20.0;
                if (margin?.Right != null) ps.RightMargin = margin.Right.Value / 20.0;
                if (margin?.Top != null) ps.TopMargin = margin.Top.Value / 20.0;
                if (margin?.Bottom != null) ps.BottomMargin = margin.Bottom.Value / 20.0;
            }
        }

        private class Reader
        {
            private readonly Document m_doc;
            private readonly Dictionary<string, string> m_styleNames;
            private readonly Dictionary<int, List> m_lists;
            private readonly MainDocumentPart m_main;
            private readonly Dictionary<string, string> m_bookmarkNames = new Dictionary<string, string>();
            internal Reader(Document doc, Dictionary<string, string> styleNames, Dictionary<int, List> lists, MainDocumentPart main)
            { m_doc = doc; m_styleNames = styleNames; m_lists = lists; m_main = main; }

            internal void ReadBlock(CompositeNode parent, OpenXmlElement element)
            {
                if (element is W.Paragraph wp) parent.AppendChild(ReadParagraph(wp));
                else if (element is W.Table wt) parent.AppendChild(ReadTable(wt));
                else if (element is W.SdtBlock sdt) foreach (var e in sdt.SdtContentBlock?.Elements() ?? Enumerable.Empty<OpenXmlElement>()) ReadBlock(parent, e);
                else if (element is W.CustomXmlBlock xml) foreach (var e in xml.Elements()) ReadBlock(parent, e);
            }

            private Paragraph ReadParagraph(W.Paragraph wp)
            {
                var p = new Paragraph(m_doc);
                p.ParagraphFormat.OwnerDocument = m_doc;
                var pPr = wp.ParagraphProperties;
                var styleId = pPr?.ParagraphStyleId?.Val?.Value;
                if (styleId != null && m_styleNames.TryGetValue(styleId, out var name)) p.ParagraphFormat.OwnStyle = m_doc.Styles[name];
                var lvl = pPr?.OutlineLevel?.Val?.Value;
                if (lvl.HasValue && lvl.Value < 9) p.ParagraphFormat.OutlineLevel = (OutlineLevel)lvl.Value;
                var ind = pPr?.Indentation;
                if (ind?.Left?.Value != null && double.TryParse(ind.Left.Value, out var left)) p.ParagraphFormat.LeftIndent = left / 20;
                var jc = pPr?.Justification?.Val?.Value;
                if (jc == W.JustificationValues.Center) p.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                else if (jc == W.JustificationValues.Right) p.ParagraphFormat.Alignment = ParagraphAlignment.Right;
                var num = pPr?.NumberingProperties;
                if (num?.NumberingId?.Val != null && num.NumberingId.Val.Value != 0)
                {
                    int id = num.NumberingId.Val.Value;
                    if (!m_lists.TryGetValue(id, out var list))
                    {
                        bool bullet = IsBullet(id);
                        m_lists[id] = list = m_doc.Lists.Add(bullet ? ListTemplate.BulletDefault : ListTemplate.NumberDefault);
                    }
                    p.ListRef = list;
                    p.ListLevel = num.NumberingLevelReference?.Val?.Value ?? 0;
                }
                ReadInline(p, wp.Elements());
                return p;
            }

            private bool IsBullet(int numId)
            {
                var numbering = m_main.NumberingDefinitionsPart?.Numbering;
                var inst = numbering?.Elements<W.NumberingInstance>().FirstOrDefault(n => n.NumberID?.Value == numId);
                var absId = inst?.AbstractNumId?.Val?.Value;
                var abs = numbering?.Elements<W.AbstractNum>().FirstOrDefault(a => a.AbstractNumberId?.Value == absId);
                return abs?.Elements<W.Level>().FirstOrDefault()?.NumberingFormat?.Val?.Value == W.NumberFormatValues.Bullet;
            }

            private void ReadInline(Paragraph p, IEnumerable<OpenXmlElement> elements)
            {
                foreach (var e in elements)
                {
                    switch (e)
                    {
                        case W.Run wr:
                            ReadRun(p, wr);
                            break;
                        case W.Hyperlink h:
                            var code = h.Anchor?.Value != null ? "HYPERLINK \\l \"" + h.Anchor.Value + "\"" : "HYPERLINK \"" + (h.Id?.Value != null ? m_main.HyperlinkRelationships.FirstOrDefault(r => r.Id == h.Id.Value)?.Uri?.ToString() : string.Empty) + "\"";
                            var fs = new FieldStart(Fields.FieldType.FieldHyperlink);
                            p.AppendChild(fs);
                            p.AppendChild(new Run(m_doc, " " + code + " "));
                            p.AppendChild(new FieldSeparator(Fields.FieldType.FieldHyperlink));
                            ReadInline(p, h.Elements());
                            p.AppendChild(new FieldEnd(Fields.FieldType.FieldHyperlink));
                            break;
                        case W.SimpleField sf:
                            var type = Fields.FieldCodes.TypeOf(sf.Instruction?.Value);
                            p.AppendChild(new FieldStart(type));
                            p.AppendChild(new Run(m_doc, sf.Instruction?.Value ?? string.Empty));
                            p.AppendChild(new FieldSeparator(type));
                            ReadInline(p, sf.Elements());
                            p.AppendChild(new FieldEnd(type));
                            break;
                        case W.BookmarkStart bs when bs.Name?.Value != null:
                            m_bookmarkNames[bs.Id?.Value ?? string.Empty] = bs.Name.Value;
                            p.AppendChild(new BookmarkStart(m_doc, bs.Name.Value));
                            break;
                        case W.BookmarkEnd be when be.Id?.Value != null && m_bookmarkNames.ContainsKey(be.Id.Value):
                            p.AppendChild(new BookmarkEnd(m_doc, m_bookmarkNames[be.Id.Value]));
                            break;
                        case W.SdtRun sdt:
                            ReadInline(p, sdt.SdtContentRun?.Elements() ?? Enumerable.Empty<OpenXmlElement>());
                            break;
                        // Runs inside tracked insertions, smart tags and custom XML are the paragraph's text too.
                        case W.InsertedRun _:
                        case W.MoveToRun _:
                        case W.CustomXmlRun _:
                            ReadInline(p, e.Elements());
                            break;
                        case OpenXmlUnknownElement tag when tag.LocalName == "smartTag":
                            // The SDK keeps smart tags (gone from its schema) unknown, their runs too: they are read as a paragraph's.
                            ReadInline(p, new W.Paragraph("<w:p xmlns:w=\"" + tag.NamespaceUri + "\">" + tag.InnerXml + "</w:p>").Elements());
                            break;
                    }
                }
            }

            private void ReadRun(Paragraph p, W.Run wr)
            {
                var font = new Font();
                var rPr = wr.RunProperties;
                var style = p.ParagraphFormat.Style;
                if (style != null) font.CopyFrom(style.Font);
                if (rPr?.Bold != null) font.Bold = rPr.Bold.Val == null || rPr.Bold.Val.Value;
                if (rPr?.Italic != null) font.Italic = rPr.Italic.Val == null || rPr.Italic.Val.Value;
                if (rPr?.Underline?.Val != null) font.Underline = rPr.Underline.Val.Value == W.UnderlineValues.None ? Underline.None : Underline.Single;
                if (rPr?.Vanish != null) font.Hidden = true;
                if (rPr?.FontSize?.Val?.Value != null && double.TryParse(rPr.FontSize.Val.Value, out var half)) font.Size = half / 2;
                if (rPr?.RunFonts?.Ascii?.Value != null) font.Name = rPr.RunFonts.Ascii.Value;
                var text = new System.Text.StringBuilder();
                void Flush() { if (text.Length > 0) { p.AppendChild(new Run(m_doc, text.ToString()) { Font = font.CloneFull() }); text.Clear(); } }
                foreach (var c in wr.Elements())
                {
                    switch (c)
                    {
                        case W.Text t: text.Append(t.Text); break;
                        case W.TabChar _: text.Append('\t'); break;
                        case W.Break br: text.Append(br.Type?.Value == W.BreakValues.Page ? '\f' : '\u000b'); break;
                        case W.FieldCode fc: text.Append(fc.Text); break;
                        case W.FieldChar ch:
                            Flush();
                            var kind = ch.FieldCharType?.Value;
                            if (kind == W.FieldCharValues.Begin) p.AppendChild(new FieldStart(Fields.FieldType.FieldNone));
                            else if (kind == W.FieldCharValues.Separate) p.AppendChild(new FieldSeparator(Fields.FieldType.FieldNone));
                            else if (kind == W.FieldCharValues.End)
                            {
                                p.AppendChild(new FieldEnd(Fields.FieldType.FieldNone));
                                FixFieldType(p);
                            }
                            break;
                        case W.Drawing d:
                            Flush();
                            var blip = d.Descendants<A.Blip>().FirstOrDefault();
                            var extent = d.Descendants<DW.Extent>().FirstOrDefault();
                            if (blip == null) ReadTextBox(p, d);
                            if (blip?.Embed?.Value != null && m_main.GetPartById(blip.Embed.Value) is ImagePart ip)
                            {
                                var shape = new Shape(m_doc, ShapeType.Image);
                                using (var s = ip.GetStream()) { var ms = new MemoryStream(); s.CopyTo(ms); shape.ImageData.ImageBytes = ms.ToArray(); }
                                shape.Width = (extent?.Cx?.Value ?? 0) / 12700.0;
                                shape.Height = (extent?.Cy?.Value ?? 0) / 12700.0;
                                p.AppendChild(shape);
                            }
                            break;
                        case W.Picture _:
                        case AlternateContent _:
                            Flush();
                            ReadTextBox(p, c);
                            break;
                    }
                }
                Flush();
            }

            /// <summary>A text box (its first content, as AlternateContent holds it twice) is a shape holding its paragraphs.</summary>
            private void ReadTextBox(Paragraph p, OpenXmlElement element)
            {
                var content = element.Descendants<W.TextBoxContent>().FirstOrDefault();
                if (content == null) return;
                var box = (Shape)p.AppendChild(new Shape(m_doc, ShapeType.TextBox));
                foreach (var e in content.Elements()) ReadBlock(box, e);
            }

            /// <summary>Gives the field marks of the field just closed the type its code names.</summary>
            private static void FixFieldType(Paragraph p)
            {
                var end = (FieldEnd)p.LastChild;
                int depth = 0;
                for (var n = end.PreviousSibling; n != null; n = n.PreviousSibling)
                {
                    if (n is FieldEnd) depth++;
                    if (n is FieldStart fs)
                    {
                        if (depth-- > 0) continue;
                        var field = new Fields.Field(fs);
                        var type = Fields.FieldCodes.TypeOf(field.GetFieldCode());
                        fs.FieldType = type; end.FieldType = type;
                        if (field.Separator != null) field.Separator.FieldType = type;
                        return;
                    }
                }
            }

            /// <summary>The rows (cells) of a table (row), also those inside content controls and custom XML.</summary>
            private static IEnumerable<T> Unwrap<T>(OpenXmlElement parent) where T : OpenXmlElement
            {
                foreach (var e in parent.Elements())
                {
                    if (e is T found) yield return found;
                    else if (e is W.SdtRow || e is W.SdtCell || e is W.SdtContentRow || e is W.SdtContentCell || e is W.CustomXmlRow || e is W.CustomXmlCell)
                        foreach (var inner in Unwrap<T>(e)) yield return inner;
                }
            }

            private Table ReadTable(W.Table wt)
            {
                var t = new Table(m_doc);
                foreach (var tr in Unwrap<W.TableRow>(wt))
                {
                    var row = (Row)t.AppendChild(new Row(m_doc));
                    foreach (var tc in Unwrap<W.TableCell>(tr))
                    {
                        var cell = (Cell)row.AppendChild(new Cell(m_doc));
                        foreach (var e in tc.Elements()) ReadBlock(cell, e);
                        cell.EnsureMinimum();
                    }
                }
                return t;
            }
        }
    }
}
