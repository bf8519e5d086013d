/*
 * Translates a cell's merge state, preferred width and vertical alignment between the add-in's own
 * enums and types and those of Aspose.Words. It reads from and writes to a single Aspose
 * CellFormat held by reference. Each property routes through a private getter or setter that does
 * the conversion inside a try block and logs any exception through Logger. Logger is not taken by
 * the constructor, so it must be assigned afterwards. Getters fall back to CellMerge.None, null or
 * Top on failure. Setters leave the underlying format as it was if the conversion or the
 * assignment throws.
 */
#region

using System;

#endregion

namespace Elnerex.MmWordAddIn.Data
{
    internal class CellFormat
    {
        /// <summary>
        /// This is the live Aspose format object, not a copy, so every setter changes the cell in
        /// the document at once. If the constructor was given null, every access throws; the
        /// exception is caught and logged.
        /// </summary>
        private Aspose.Words.Tables.CellFormat m_rawCellFormat;

        internal CellFormat(Aspose.Words.Tables.CellFormat aCellFormat)
        {
            m_rawCellFormat = aCellFormat;
        }

        /// <summary>
        /// Optional: every catch uses the null-conditional call, so with no logger set, exceptions
        /// are swallowed without a trace.
        /// </summary>
        internal AddInLibrary.ILogger Logger { get; set; }
        public CellMerge VerticalMerge { get => GetCellMerge(false); set => SetCellMerge(value, false); }

        public CellMerge HorizontalMerge { get => GetCellMerge(true); set => SetCellMerge(value, true); }

        public PreferredWidth PreferredWidth { get => GetPreferredWidth(); set => SetPreferredWidth(value); }

        public CellVerticalAlignment VerticalAlignment { get => GetVerticalAlignment(); set => SetVerticalAlignment(value); }

        private CellMerge GetCellMerge(bool horizontal)
        {
            CellMerge res = CellMerge.None;
            try
            {
                // One method serves both properties. With horizontal set to true it reads
                // HorizontalMerge; with false it reads VerticalMerge.
                res = ToCellMerge(horizontal ? m_rawCellFormat.HorizontalMerge : m_rawCellFormat.VerticalMerge);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        private bool SetCellMerge(CellMerge cellMerge, bool horizontal)
        {
            // The property setters that call this discard the returned bool.
            var res = true;
            try
            {
                var cellMergeRes = ToAsposeCellMerge(cellMerge);
                if (horizontal)
                {
                    m_rawCellFormat.HorizontalMerge = cellMergeRes;
                }
                else
                {
                    m_rawCellFormat.VerticalMerge = cellMergeRes;
                }
            }
            catch (Exception e)
            {
               Logger?.LogException(e);
            }

            return res;
        }

        private PreferredWidth GetPreferredWidth()
        {
            PreferredWidth res = null;
            try
            {
                // Builds a value snapshot. PreferredWidth copies Type and Value at this moment and
                // has no setters, so later changes to the cell do not show in it. A change must be
                // written back by assigning a new PreferredWidth.
                res = new PreferredWidth(m_rawCellFormat.PreferredWidth);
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
                // A null prefWidth throws here. The exception is caught and logged, and the cell
                // keeps its previous width.
                m_rawCellFormat.PreferredWidth = prefWidth.ToAsposePreferredWidth();
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        private CellVerticalAlignment GetVerticalAlignment()
        {
            var res = CellVerticalAlignment.Top;
            try
            {
                res = ToCellVerticalAlignment(m_rawCellFormat.VerticalAlignment);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return res;
        }

        private void SetVerticalAlignment(CellVerticalAlignment alignment)
        {
            try
            {
                m_rawCellFormat.VerticalAlignment = ToAsposeCellVerticalAlignment(alignment);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Maps each of the three add-in merge values to the Aspose value of the same name. Any
        /// other value falls back to None, so the cell is written as not merged.
        /// </summary>
        private static Aspose.Words.Tables.CellMerge ToAsposeCellMerge(CellMerge cellMerge)
        {
            var res = Aspose.Words.Tables.CellMerge.None;
            switch (cellMerge)
            {
                case CellMerge.None:
                    res = Aspose.Words.Tables.CellMerge.None;
                    break;
                case CellMerge.First:
                    res = Aspose.Words.Tables.CellMerge.First;
                    break;
                case CellMerge.Previous:
                    res = Aspose.Words.Tables.CellMerge.Previous;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Reverse of ToAsposeCellMerge. An Aspose value outside the three cases also yields None,
        /// so None, First and Previous survive a round trip unchanged.
        /// </summary>
        private static CellMerge ToCellMerge(Aspose.Words.Tables.CellMerge cellMerge)
        {
            var res = CellMerge.None;
            switch (cellMerge)
            {
                case Aspose.Words.Tables.CellMerge.None:
                    res = CellMerge.None;
                    break;
                case Aspose.Words.Tables.CellMerge.First:
                    res = CellMerge.First;
                    break;
                case Aspose.Words.Tables.CellMerge.Previous:
                    res = CellMerge.Previous;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Name-for-name mapping for alignment. An unknown value becomes Top, the same default that
        /// GetVerticalAlignment returns after a logged failure.
        /// </summary>
        private static Aspose.Words.Tables.CellVerticalAlignment ToAsposeCellVerticalAlignment(CellVerticalAlignment alignment)
        {
            var res = Aspose.Words.Tables.CellVerticalAlignment.Top;
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    res = Aspose.Words.Tables.CellVerticalAlignment.Top;
                    break;
                case CellVerticalAlignment.Center:
                    res = Aspose.Words.Tables.CellVerticalAlignment.Center;
                    break;
                case CellVerticalAlignment.Bottom:
                    res = Aspose.Words.Tables.CellVerticalAlignment.Bottom;
                    break;
            }

            return res;
        }

        private static CellVerticalAlignment ToCellVerticalAlignment(Aspose.Words.Tables.CellVerticalAlignment alignment)
        {
            var res = CellVerticalAlignment.Top;
            switch (alignment)
            {
                case Aspose.Words.Tables.CellVerticalAlignment.Top:
                    res = CellVerticalAlignment.Top;
                    break;
                case Aspose.Words.Tables.CellVerticalAlignment.Center:
                    res = CellVerticalAlignment.Center;
                    break;
                case Aspose.Words.Tables.CellVerticalAlignment.Bottom:
                    res = CellVerticalAlignment.Bottom;
                    break;
            }

            return res;
        }
    }
}
