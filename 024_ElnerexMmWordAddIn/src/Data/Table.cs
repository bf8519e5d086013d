/*
 * Wraps one Aspose.Words table and gives typed access to its rows, paragraphs, indent, padding,
 * distances, alignment, preferred width, borders, shading and auto-fit. Add-in enums are converted
 * to Aspose ones through private static mappers. Most members work inside a try block that logs
 * failures through Logger and then returns a default, null or false. Rows and Paragraphs rebuild
 * their wrapper lists on each read, handing every wrapper the same DocumentBuilder and Logger.
 * AddRow appends through the table node itself, while AddCell and EndRow act through the shared
 * DocumentBuilder at its current position.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Elnerex.MmWordAddIn.Core;

#endregion

namespace Elnerex.MmWordAddIn.Data
{
    internal class Table : BaseDocumentNode
    {
        /// <summary>
        /// The wrapped Aspose table; every getter and setter here reads or writes it directly.
        /// </summary>
        private readonly Aspose.Words.Tables.Table m_table;

        internal Table(Aspose.Words.Tables.Table table, Aspose.Words.DocumentBuilder docBuilder) : base(table, docBuilder)
        {
            m_table = table;
        }

        public override NodeType NodeType => NodeType.Table;

        public IEnumerable<Row> Rows => GetRows();

        /// <summary>
        /// Property setters discard the bool returned by the private setters, so a failed write
        /// through LeftIndent or a padding property shows up only in the log.
        /// </summary>
        public double LeftIndent { get => GetLeftIndent(); set => SetLeftIndent(value); }

        public double LeftPadding { get => GetPadding(Side.Left); set => SetPadding(Side.Left, value); }

        public double TopPadding { get => GetPadding(Side.Top); set => SetPadding(Side.Top, value); }

        public double RightPadding { get => GetPadding(Side.Right); set => SetPadding(Side.Right, value); }

        public double BottomPadding { get => GetPadding(Side.Bottom); set => SetPadding(Side.Bottom, value); }

        public int NestingLevel => GetNestingLevel();

        public IEnumerable<Paragraph> Paragraphs => GetParagraphs();

        public PreferredWidth PreferredWidth { get => GetPreferredWidth(); set => SetPreferredWidth(value); }

        /// <summary>
        /// These are read-only. GetDistance returns 0.0 for any side it cannot read.
        /// </summary>
        public double DistanseLeft => GetDistance(Side.Left);

        public double DistanseTop => GetDistance(Side.Top);

        public double DistanseRight => GetDistance(Side.Right);

        public double DistanseBottom => GetDistance(Side.Bottom);

        public TableAlignment Alignmnet { get => GetTableAlignment(); set => SetTableAlignment(value); }

        internal Row AddRow()
        {
            Row res = null;
            try
            {
                // The row is created in the table's own document, which Aspose requires for a node
                // appended to it, and it starts with no cells. AddRow does not move the
                // DocumentBuilder.
                var row = new Aspose.Words.Tables.Row(m_table.Document);
                m_table.AppendChild(row);
                res = new Row(row, m_documentBuilder) { Logger = Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        internal Row EndRow()
        {
            Row res = null;
            try
            {
                // The builder's EndRow closes the row the builder is currently filling and returns
                // it. That row is wrapped here whether or not it belongs to m_table.
                res = new Row(m_documentBuilder.EndRow(), m_documentBuilder) { Logger = Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        internal Cell AddCell()
        {
            Cell res = null;
            try
            {
                // InsertCell works at the builder's cursor, not on m_table. This cell lands in
                // m_table only if the builder is positioned inside it.
                var cell = m_documentBuilder.InsertCell();
                // The null check leaves res null rather than wrapping a missing cell.
                if (cell != null)
                {
                    res = new Cell(cell, m_documentBuilder) { Logger = Logger };
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        internal bool SetColor(Color foreground, Color background)
        {
            var res = true;
            try
            {
                // Applies solid shading to the table with both colours passed to Aspose unchanged.
                // The result is false only when Aspose throws.
                m_table.SetShading(Aspose.Words.TextureIndex.TextureSolid, foreground, background);
            }
            catch (Exception e)
            {
                res = false;
                Logger?.LogException(e);
            }

            return res;
        }

        internal bool ClearBorders()
        {
            var res = true;
            try
            {
                m_table.ClearBorders();
            }
            catch (Exception e)
            {
                res = false;
                Logger?.LogException(e);
            }

            return res;
        }

        /// <summary>
        /// By default this draws a 0.5 pt single line on the table's borders. The style is mapped
        /// first, so an unmapped LineStyle draws Single.
        /// </summary>
        internal bool SetBorders(Color color, double lineWidth = 0.5, LineStyle lineStyle = LineStyle.Single)
        {
            var res = true;
            try
            {
                var style = ToAsposeLineStyle(lineStyle);
                m_table.SetBorders(style, lineWidth, color);
            }
            catch (Exception e)
            {
                res = false;
                Logger?.LogException(e);
            }

            return res;
        }

        internal bool SetBorder(BorderType borderType, Color color, double lineWidth = 0.5,
            LineStyle lineStyle = LineStyle.Single)
        {
            var res = true;
            try
            {
                var type = ToAsposeBorderType(borderType);
                var style = ToAsposeLineStyle(lineStyle);
                // The last argument, true, lets this border replace any border already set on
                // individual cells.
                m_table.SetBorder(type, style, lineWidth, color, true);
            }
            catch (Exception e)
            {
                res = false;
                Logger?.LogException(e);
            }

            return res;
        }

        internal bool SetAutoFit(AutoFit autoFit)
        {
            var res = true;
            try
            {
                var fit = ToAsposeAutoFit(autoFit);
                // An AutoFit value outside the three mapped cases is applied as AutoFitToContents.
                m_table.AutoFit(fit);
            }
            catch (Exception e)
            {
                res = false;
                Logger?.LogException(e);
            }

            return res;
        }

        /// <summary>
        /// One-to-one mapping by name. Any value not listed falls back to Single, which is also the
        /// default style in SetBorders and SetBorder.
        /// </summary>
        private static Aspose.Words.LineStyle ToAsposeLineStyle(LineStyle style)
        {
            var res = Aspose.Words.LineStyle.Single;
            switch (style)
            {
                case LineStyle.None:
                    res = Aspose.Words.LineStyle.None;
                    break;
                case LineStyle.Single:
                    res = Aspose.Words.LineStyle.Single;
                    break;
                case LineStyle.Thick:
                    res = Aspose.Words.LineStyle.Thick;
                    break;
                case LineStyle.Double:
                    res = Aspose.Words.LineStyle.Double;
                    break;
                case LineStyle.Hairline:
                    res = res = Aspose.Words.LineStyle.Hairline;
                    break;
                case LineStyle.Dot:
                    res = Aspose.Words.LineStyle.Dot;
                    break;
                case LineStyle.DashLargeGap:
                    res = Aspose.Words.LineStyle.DashLargeGap;
                    break;
                case LineStyle.DotDash:
                    res = Aspose.Words.LineStyle.DotDash;
                    break;
                case LineStyle.DotDotDash:
                    res = Aspose.Words.LineStyle.DotDotDash;
                    break;
                case LineStyle.Triple:
                    res = Aspose.Words.LineStyle.Triple;
                    break;
                case LineStyle.ThinThickSmallGap:
                    res = Aspose.Words.LineStyle.ThinThickSmallGap;
                    break;
                case LineStyle.ThickThinSmallGap:
                    res = Aspose.Words.LineStyle.ThickThinSmallGap;
                    break;
                case LineStyle.ThinThickThinSmallGap:
                    res = Aspose.Words.LineStyle.ThinThickThinSmallGap;
                    break;
                case LineStyle.ThinThickMediumGap:
                    res = Aspose.Words.LineStyle.ThinThickMediumGap;
                    break;
                case LineStyle.ThickThinMediumGap:
                    res = Aspose.Words.LineStyle.ThickThinMediumGap;
                    break;
                case LineStyle.ThinThickThinMediumGap:
                    res = Aspose.Words.LineStyle.ThinThickThinMediumGap;
                    break;
                case LineStyle.ThinThickLargeGap:
                    res = Aspose.Words.LineStyle.ThinThickLargeGap;
                    break;
                case LineStyle.ThickThinLargeGap:
                    res = Aspose.Words.LineStyle.ThickThinLargeGap;
                    break;
                case LineStyle.ThinThickThinLargeGap:
                    res = Aspose.Words.LineStyle.ThinThickThinLargeGap;
                    break;
                case LineStyle.Wave:
                    res = Aspose.Words.LineStyle.Wave;
                    break;
                case LineStyle.DoubleWave:
                    res = Aspose.Words.LineStyle.DoubleWave;
                    break;
                case LineStyle.DashSmallGap:
                    res = Aspose.Words.LineStyle.DashSmallGap;
                    break;
                case LineStyle.DashDotStroker:
                    res = Aspose.Words.LineStyle.DashDotStroker;
                    break;
                case LineStyle.Emboss3D:
                    res = Aspose.Words.LineStyle.Emboss3D;
                    break;
                case LineStyle.Engrave3D:
                    res = Aspose.Words.LineStyle.Engrave3D;
                    break;
                case LineStyle.Outset:
                    res = Aspose.Words.LineStyle.Outset;
                    break;
                case LineStyle.Inset:
                    res = Aspose.Words.LineStyle.Inset;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Values not listed become None.
        /// </summary>
        private static Aspose.Words.BorderType ToAsposeBorderType(BorderType borderType)
        {
            var res = Aspose.Words.BorderType.None;
            switch (borderType)
            {
                case BorderType.None:
                    res = Aspose.Words.BorderType.None;
                    break;
                case BorderType.Bottom:
                    res = Aspose.Words.BorderType.Bottom;
                    break;
                case BorderType.Left:
                    res = Aspose.Words.BorderType.Left;
                    break;
                case BorderType.Right:
                    res = Aspose.Words.BorderType.Right;
                    break;
                case BorderType.Top:
                    res = res = Aspose.Words.BorderType.Top;
                    break;
                case BorderType.Horizontal:
                    res = Aspose.Words.BorderType.Horizontal;
                    break;
                case BorderType.Vertical:
                    res = Aspose.Words.BorderType.Vertical;
                    break;
                case BorderType.DiagonalDown:
                    res = Aspose.Words.BorderType.DiagonalDown;
                    break;
                case BorderType.DiagonalUp:
                    res = Aspose.Words.BorderType.DiagonalUp;
                    break;
            }

            return res;
        }

        private static Aspose.Words.Tables.AutoFitBehavior ToAsposeAutoFit(AutoFit autoFit)
        {
            var res = Aspose.Words.Tables.AutoFitBehavior.AutoFitToContents;
            switch (autoFit)
            {
                case AutoFit.ToContents:
                    res = Aspose.Words.Tables.AutoFitBehavior.AutoFitToContents;
                    break;
                case AutoFit.ToWindow:
                    res = Aspose.Words.Tables.AutoFitBehavior.AutoFitToWindow;
                    break;
                case AutoFit.FixedColumnWidths:
                    res = Aspose.Words.Tables.AutoFitBehavior.FixedColumnWidths;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Left is both the starting value and the fallback in each direction. GetTableAlignment
        /// therefore also reports Left after a logged failure.
        /// </summary>
        private static Aspose.Words.Tables.TableAlignment ToAsposeTableAlignment(TableAlignment alignment)
        {
            var res = Aspose.Words.Tables.TableAlignment.Left;
            switch (alignment)
            {
                case TableAlignment.Left:
                    res = Aspose.Words.Tables.TableAlignment.Left;
                    break;
                case TableAlignment.Center:
                    res = Aspose.Words.Tables.TableAlignment.Center;
                    break;
                case TableAlignment.Right:
                    res = Aspose.Words.Tables.TableAlignment.Right;
                    break;
            }

            return res;
        }

        private static TableAlignment ToTableAlignment(Aspose.Words.Tables.TableAlignment alignment)
        {
            var res = TableAlignment.Left;
            switch (alignment)
            {
                case Aspose.Words.Tables.TableAlignment.Left:
                    res = TableAlignment.Left;
                    break;
                case Aspose.Words.Tables.TableAlignment.Center:
                    res = TableAlignment.Center;
                    break;
                case Aspose.Words.Tables.TableAlignment.Right:
                    res = TableAlignment.Right;
                    break;
            }

            return res;
        }

        private List<Row> GetRows()
        {
            var res = new List<Row>();
            try
            {
                // If wrapping fails partway, the rows already added are still returned.
                m_table.Rows.Cast<Aspose.Words.Tables.Row>().ForEach(rawRow =>
                {
                    var row = new Row(rawRow, m_documentBuilder) { Logger = Logger };
                    res.Add(row);
                });
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        private double GetLeftIndent()
        {
            var indent = 0.0;
            try
            {
                indent = m_table.LeftIndent;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return indent;
        }

        private bool SetLeftIndent(double indent)
        {
            var res = true;
            try
            {
                m_table.LeftIndent = indent;
            }
            catch (Exception e)
            {
                res = false;
                Logger?.LogException(e);
            }

            return res;
        }

        private double GetPadding(Side side)
        {
            // A side not handled by the switch leaves 0.0.
            var padding = 0.0;
            try
            {
                switch (side)
                {
                    case Side.Left:
                        padding = m_table.LeftPadding;
                        break;
                    case Side.Top:
                        padding = m_table.TopPadding;
                        break;
                    case Side.Right:
                        padding = m_table.RightPadding;
                        break;
                    case Side.Bottom:
                        padding = m_table.BottomPadding;
                        break;
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return padding;
        }

        private bool SetPadding(Side side, double padding)
        {
            var res = true;
            try
            {
                // A side outside the four cases writes nothing, yet the method still returns true.
                switch (side)
                {
                    case Side.Left:
                        m_table.LeftPadding = padding;
                        break;
                    case Side.Top:
                        m_table.TopPadding = padding;
                        break;
                    case Side.Right:
                        m_table.RightPadding = padding;
                        break;
                    case Side.Bottom:
                        m_table.BottomPadding = padding;
                        break;
                }
            }
            catch (Exception e)
            {
                res = false;
                Logger?.LogException(e);
            }

            return res;
        }

        /// <summary>
        /// Counting starts at 1 for the table itself and adds one for each Table among its
        /// ancestors. For example, a table inside a cell of one top-level table has the ancestors
        /// Cell, Row, Table, Body, Section and Document, so it returns 2. A top-level table returns
        /// 1, and a failure returns 0.
        /// </summary>
        private int GetNestingLevel()
        {
            var nestingLevel = 1;
            try
            {
                for (var parent = m_table.ParentNode; parent != null; parent = parent.ParentNode)
                {
                    if (parent is Aspose.Words.Tables.Table)
                    {
                        nestingLevel++;
                    }
                }
            }
            catch (Exception e)
            {
                nestingLevel = 0;
                Logger?.LogException(e);
            }

            return nestingLevel;
        }

        private List<Paragraph> GetParagraphs()
        {
            // The search is deep, so paragraphs inside nested tables are included too. There is no
            // try block here, so exceptions reach the caller.
            return m_table.GetChildNodes(Aspose.Words.NodeType.Paragraph, true).Cast<Aspose.Words.Paragraph>()
                .Select(paragraph => new Paragraph(paragraph, m_documentBuilder) { Logger = Logger }).ToList();
        }

        private PreferredWidth GetPreferredWidth()
        {
            PreferredWidth res = null;
            try
            {
                res = new PreferredWidth(m_table.PreferredWidth);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        private void SetPreferredWidth(PreferredWidth prefWidth)
        {
            try
            {
                // A null argument throws here. The exception is caught and logged, and the table
                // keeps its previous width.
                m_table.PreferredWidth = prefWidth.ToAsposePreferredWidth();
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

        }

        private double GetDistance(Side side)
        {
            var res = 0.0;
            try
            {
                switch (side)
                {
                    case Side.Left:
                        res = m_table.DistanceLeft;
                        break;
                    case Side.Top:
                        res = m_table.DistanceTop;
                        break;
                    case Side.Right:
                        res = m_table.DistanceRight;
                        break;
                    case Side.Bottom:
                        res = m_table.DistanceBottom;
                        break;
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        private TableAlignment GetTableAlignment()
        {
            var res = TableAlignment.Left;
            try
            {
                // After mapping, an Aspose alignment outside Left, Center and Right reads as Left.
                res = ToTableAlignment(m_table.Alignment);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        private void SetTableAlignment(TableAlignment alignment)
        {
            try
            {
                var asposeAlignment = ToAsposeTableAlignment(alignment);
                m_table.Alignment = asposeAlignment;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

        }
    }
}
