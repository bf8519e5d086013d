/*
 * Provides the import wizard's per-column editors: a base control class, a factory that picks an
 * editor type for each import column type, and a manager that lays such editors out one per row in
 * a TableLayoutPanel. The manager asks the factory to build, reuse or dispose editors. It keeps
 * four things in step: its ordered control list, the panel's RowCount, its RowStyles, and an
 * optional footer control that always sits in the panel's last row. Every add, delete and move
 * updates list order, cell positions and tab order together, so the panel's rows from StartRow
 * down are owned by the manager.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Elnerex.MmExcel.Core;
using System.Windows.Forms;
using static Elnerex.MmExcel.Core.ImportLayout;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class DataControl:UserControl
    {
        #region Constructors
        public DataControl()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Columns that GetCurrentDataColumn searches when a combo box has no selected item; this
        /// must be set before that fallback runs.
        /// </summary>
        [DefaultValue(null)]
        internal List<ImportWizard.DataColumnInfo> AccessibleColumns { get; set; }

        [DefaultValue(null)]
        internal ImportSettings Settings { get; set; }
        
        
        /// <summary>
        /// Overridable hooks with empty defaults; the base ValidateData reports false, so a derived
        /// control must override it to pass validation.
        /// </summary>
        internal virtual void UpdateData(bool save) { }
        internal virtual bool ValidateData() { return false; }
        internal virtual void UpdateControls() { }
        internal virtual void UpdateColors() { }
        /// <summary>
        /// Resolves the column for a combo box: the selected item if it is a DataColumnInfo,
        /// otherwise the typed text matched ignoring case, first against Description and then
        /// against HeaderTitle. For example, typed text "amount" finds a column whose description
        /// is "Amount"; if neither field matches, the result is null.
        /// </summary>
        internal ImportWizard.DataColumnInfo GetCurrentDataColumn(ComboBox columnComboBox)
        {
            ImportWizard.DataColumnInfo dataColumn = columnComboBox.SelectedItem as ImportWizard.DataColumnInfo;
            if (dataColumn == null)
            {
                string textValue = columnComboBox.Text;
                dataColumn = AccessibleColumns.FirstOrDefault(columnInfo => string.Compare(columnInfo.Description, textValue, StringComparison.OrdinalIgnoreCase) == 0);
                if (dataColumn == null) { dataColumn = AccessibleColumns.FirstOrDefault(columnInfo => string.Compare(columnInfo.HeaderTitle, textValue, StringComparison.OrdinalIgnoreCase) == 0); }
            }

            return dataColumn;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Maps each import column type to the editor that handles it: Topic columns get a LevelControl
    /// holding the column as a Level, while Property, Note, Link, TaskStartDate and TaskDueDate
    /// columns get a DataColumnControl.
    /// </summary>
    class DataControlFactory : IDataControlFactory
    {
        #region IDataControlFactory implementation

        /// <summary>
        /// Returns null for any column type not listed in the switch.
        /// </summary>
        public virtual DataControl Build(DataColumn column)
        {
            DataControl ctrl = null;

            switch (column.Type)
            {
                case ImportColumnType.Topic:
                    ctrl = new LevelControl() { Level = column as Core.ImportLayout.Level };
                    break;
                case ImportColumnType.Property:
                case ImportColumnType.Note:
                case ImportColumnType.Link:
                case ImportColumnType.TaskStartDate:
                case ImportColumnType.TaskDueDate:
                    ctrl = new DataColumnControl() { DataColumn = column };
                    break;
            }

            return ctrl;
        }

        /// <summary>
        /// Rebinds an existing editor to a new column without rebuilding it; the cast assumes the
        /// editor type matches the column type, which IsRecyclingPossible checks, so callers test
        /// that first.
        /// </summary>
        public virtual void Recycle(DataControl control, DataColumn column)
        {
            switch (column.Type)
            {
                case ImportColumnType.Topic:
                    (control as LevelControl).Level = column as Core.ImportLayout.Level;
                    break;
                case ImportColumnType.Property:
                case ImportColumnType.Note:
                case ImportColumnType.Link:
                case ImportColumnType.TaskStartDate:
                case ImportColumnType.TaskDueDate:
                    (control as DataColumnControl).DataColumn = column;
                    break;
            }
        }

        /// <summary>
        /// Reuse is allowed only when the existing editor has the type Build would create for this
        /// column type; unlisted types give false.
        /// </summary>
        public virtual bool IsRecyclingPossible(DataControl control, DataColumn column)
        {
            bool possible = false;

            switch (column.Type)
            {
                case ImportColumnType.Topic:
                    possible = control is LevelControl;
                    break;
                case ImportColumnType.Property:
                case ImportColumnType.Note:
                case ImportColumnType.Link:
                case ImportColumnType.TaskStartDate:
                case ImportColumnType.TaskDueDate:
                    possible = control is DataColumnControl;
                    break;
            }

            return possible;
        }

        public virtual void Dispose(DataControl control)
        {
            control.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// Keeps an ordered list of editors of type T, one per panel row in StartColumn, with list
    /// index i at row StartRow + i, and the optional FooterControl below them in the panel's last
    /// row.
    /// </summary>
    class DataControlsTableLayoutManager<T> where T : DataControl
    {
        /// <summary>
        /// Number of panel columns each editor spans, applied to every editor on each add.
        /// </summary>
        internal int ColumnsSpan { get; set; } = 1;

        internal DataControlsTableLayoutManager(TableLayoutPanel layoutPanel, IDataControlFactory controlFactory)
        {
            m_layoutPanel = layoutPanel;
            m_factory = controlFactory;
        }

        internal IEnumerable<T> DataControls { get { return m_controls; } }
        internal TableLayoutPanel LayoutPanel { get { return m_layoutPanel; } }
        internal int StartColumn { get; set; }
        internal int StartRow { get; set; }
        internal Control FooterControl { get; set; }

        /// <summary>
        /// Replace removes all existing editors first; Recycling keeps existing editors and reuses
        /// those whose type fits the new column at the same index; any other mode appends the new
        /// editors after the existing ones.
        /// </summary>
        internal virtual void AddDataControls(IEnumerable<DataColumn> dataColumns, AddControlsMode mode = AddControlsMode.Replace)
        {
            if (mode == AddControlsMode.Replace)
            {
                if (m_controls.Any()) { DeleteAllControls(); }
            }
            else if (mode == AddControlsMode.Recycling)
            {
                // In Recycling mode editors beyond the new column count are removed, disposed and
                // their rows dropped; for example 5 editors and 3 columns removes the last 2 and
                // lowers RowCount by 2.
                int dataColumnsCount = dataColumns.Count();
                int surplusControls = m_controls.Count - dataColumnsCount;
                if (surplusControls > 0)
                {
                    m_controls.Skip(dataColumnsCount).ForEach(control => 
                    {
                        m_layoutPanel.Controls.Remove(control); m_factory.Dispose(control); 
                    });
                    m_controls.RemoveRange(dataColumnsCount, surplusControls);
                    m_layoutPanel.RowCount -= surplusControls;
                }
            }

            // Recycling adds rows only for editors still missing, which after trimming is never
            // negative; e.g. 2 editors and 4 columns adds 2 rows. Other modes add one row per
            // column.
            m_layoutPanel.RowCount += (mode == AddControlsMode.Recycling) ? dataColumns.Count() - m_controls.Count : dataColumns.Count();
            UpdateRowStyles();

            int columnIndex = StartColumn;
            // Recycling refills from StartRow; other modes start right after the existing editors,
            // which in Replace mode is also StartRow because the list was just emptied.
            int rowIndex = (mode == AddControlsMode.Recycling) ? StartRow : m_controls.Count + StartRow;

            // The footer is made the last child and placed in the new last row, below all editors.
            if (FooterControl != null)
            {
                int rowSpanIndex = m_layoutPanel.RowCount - 1;
                m_layoutPanel.Controls.SetChildIndex(FooterControl, m_layoutPanel.Controls.Count - 1);
                m_layoutPanel.SetCellPosition(FooterControl, new TableLayoutPanelCellPosition(columnIndex, rowSpanIndex));
            }

            int dataIndex = 0;
            foreach (DataColumn dataColumn in dataColumns)
            {
                int currentRowIndex = rowIndex + dataIndex;
                T control = m_controls.ElementAtOrDefault(dataIndex);
                // A new editor is built unless Recycling finds a reusable editor at this index; an
                // incompatible editor at that index is removed and disposed first.
                if (control == null || mode != AddControlsMode.Recycling || !m_factory.IsRecyclingPossible(control, dataColumn))
                {
                    if (mode == AddControlsMode.Recycling && control != null)
                    {
                        m_layoutPanel.Controls.Remove(control); m_factory.Dispose(control); 
                    }

                    // The factory must return a T for every column passed in, since the result is
                    // used without a null check. Tab order follows rows: row r gets TabIndex r +
                    // 1.
                    control = m_factory.Build(dataColumn) as T; 
                    control.Dock = DockStyle.Fill;
                    control.TabIndex = currentRowIndex + 1;
                    control.TabStop = true;

                    // In Recycling mode the new editor takes the old one's list slot so list index
                    // still matches row; past the end of the list it is appended.
                    if (mode == AddControlsMode.Recycling && dataIndex < m_controls.Count)
                        m_controls[dataIndex] = control;
                    else
                        m_controls.Add(control);

                    m_layoutPanel.Controls.Add(control, columnIndex, currentRowIndex);
                }
                else
                {
                    m_factory.Recycle(control, dataColumn);
                    // A reused editor is rebound to the new column and moved to this column's row.
                    m_layoutPanel.SetCellPosition(control, new TableLayoutPanelCellPosition(columnIndex, currentRowIndex));
                }

                m_layoutPanel.SetColumnSpan(control, ColumnsSpan);
                ++dataIndex;
            }
        }

        /// <summary>
        /// Removes and disposes every editor, then shrinks RowCount by their number. The footer row
        /// is computed before RowCount shrinks: with RowCount 6 and 4 editors it goes to row 1, the
        /// last row once RowCount becomes 2.
        /// </summary>
        internal virtual void DeleteAllControls()
        {
            int controlsCount = m_controls.Count;

            m_controls.ForEach(control => { m_layoutPanel.Controls.Remove(control); m_factory.Dispose(control); });
            m_controls.Clear();

            if (FooterControl != null)
            {
                int columnIndex = StartColumn;
                int rowSpanIndex = m_layoutPanel.RowCount - controlsCount - 1;
                m_layoutPanel.SetCellPosition(FooterControl, new TableLayoutPanelCellPosition(columnIndex, rowSpanIndex));
            }

            m_layoutPanel.RowCount -= controlsCount;
            UpdateRowStyles();
        }

        /// <summary>
        /// Returns the editor that now occupies the removed one's index, or null when the control
        /// is not in the list or was the last one.
        /// </summary>
        internal virtual T DeleteControl(T control)
        {
            T nextControl = null;

            int index = m_controls.FindIndex(l => l == control);
            if (index >= 0)
            {
                nextControl = DeleteControl(index);
            }

            return nextControl;
        }

        /// <summary>
        /// Removes and disposes the editor at index, drops one row and moves the following editors
        /// up so list index and row stay aligned; an index outside the list changes nothing and
        /// returns null.
        /// </summary>
        internal virtual T DeleteControl(int index)
        {
            T nextControl = null;

            T control = m_controls.ElementAtOrDefault(index);
            if (control != null)
            {
                m_layoutPanel.Controls.Remove(control);
                m_factory.Dispose(control);
                m_controls.RemoveAt(index);

                m_layoutPanel.RowCount -= 1;

                int rowIndex = StartRow;
                int columnIndex = StartColumn;
                m_controls.Skip(index).ForEach((nextControlToMove, i) =>
                {
                    m_layoutPanel.SetCellPosition(nextControlToMove, new TableLayoutPanelCellPosition(columnIndex, rowIndex + index + i));
                });

                if (FooterControl != null)
                {
                    int rowSpanIndex = m_layoutPanel.RowCount - 1;
                    m_layoutPanel.SetCellPosition(FooterControl, new TableLayoutPanelCellPosition(columnIndex, rowSpanIndex));
                }

                UpdateRowStyles();
                nextControl = m_controls.ElementAtOrDefault(index);
            }

            return nextControl;
        }

        internal virtual void MoveControl(T control, bool moveUp)
        {
            int index = m_controls.FindIndex(l => l == control);
            if (index >= 0)
            {
                MoveControl(index, moveUp);
            }
        }

        /// <summary>
        /// Swaps the editor with its neighbour above or below in both the list and the panel rows,
        /// and returns false without changes at the top when moving up or at the bottom when moving
        /// down. Text and TabIndex stay with the position: moving index 2 up puts the editor in row
        /// StartRow + 1 with TabIndex 2 and the Text that index 1 showed.
        /// </summary>
        internal virtual bool MoveControl(int index, bool moveUp)
        {
            bool moved = moveUp ? (index > 0) : (index < m_controls.Count - 1);

            if (moved)
            {
                int moveIndex = index;
                int withIndex = moveUp ? (index - 1) : (index + 1);

                T moveControl = m_controls.ElementAtOrDefault(moveIndex);
                T withControl = m_controls.ElementAtOrDefault(withIndex);

                m_layoutPanel.SetRow(moveControl, StartRow + withIndex);
                m_layoutPanel.SetRow(withControl, StartRow + moveIndex);

                string text = withControl.Text;
                withControl.Text = moveControl.Text;
                moveControl.Text = text;

                withControl.TabIndex = moveIndex + 1;
                moveControl.TabIndex = withIndex + 1;

                m_controls[moveIndex] = withControl;
                m_controls[withIndex] = moveControl;
            }

            return moved;
        }

        /// <summary>
        /// Neighbour lookups return null when the control is not in the list or has no neighbour in
        /// that direction.
        /// </summary>
        internal virtual T NextControl(T control)
        {
            int index = m_controls.FindIndex(l => l ==control);
           return  index < 0 ? null : m_controls.ElementAtOrDefault(index + 1);
        }

        internal virtual T PrevControl(T control)
        {
            int index = m_controls.FindIndex(l => l == control);
            return index <= 0 ? null : m_controls.ElementAtOrDefault(index - 1);
        }

        /// <summary>
        /// Makes RowStyles match RowCount: every row from StartRow on gets an AutoSize style, rows
        /// above StartRow keep any existing style, and styles beyond RowCount are dropped.
        /// </summary>
        private void UpdateRowStyles()
        {
            Enumerable.Range(0, m_layoutPanel.RowCount).ForEach(rowIndex => 
            {
                RowStyle rowStyle = m_layoutPanel.RowStyles.Cast<RowStyle>().ElementAtOrDefault(rowIndex);

                // Rows are visited in order, so an appended style always lands at index rowIndex
                // because every earlier index already has a style.
                if (rowStyle == null)
                    m_layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                else if (rowStyle.SizeType != SizeType.AutoSize && rowIndex >= StartRow)
                {
                    m_layoutPanel.RowStyles.RemoveAt(rowIndex);
                    m_layoutPanel.RowStyles.Insert(rowIndex, new RowStyle(SizeType.AutoSize));
                }
            });

            // Surplus styles are removed from the highest index down so each removal leaves the
            // indices still to remove unchanged; e.g. RowCount 3 with 5 styles removes index 4,
            // then 3.
            Enumerable.Range(m_layoutPanel.RowCount, Math.Max(m_layoutPanel.RowStyles.Count - m_layoutPanel.RowCount, 0)).Reverse().ForEach(styleIndex => 
            {
                m_layoutPanel.RowStyles.RemoveAt(styleIndex);
            });
        }

        /// <summary>
        /// Editors owned by the manager; each one leaving the list is removed from the panel and
        /// disposed through the factory.
        /// </summary>
        protected List<T> m_controls = new List<T>();
        protected TableLayoutPanel m_layoutPanel;
        protected IDataControlFactory m_factory;
    }
}
