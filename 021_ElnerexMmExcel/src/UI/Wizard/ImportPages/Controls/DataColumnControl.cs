/*
 * Edits one import data column: a menu button picks the column type, a delete button removes the
 * column, and an AttributeControl matching the type is hosted below them. UpdateData(false) builds
 * or refreshes that editor from DataColumn, and UpdateData(true) saves through it. Picking a new
 * type from the menu saves the current editor, swaps in a new one with a default DataColumn, and
 * then refreshes this column and its sibling columns in the same level, so each task date type can
 * be used by only one column there. Removal goes through the CanRemoveEvent veto before
 * RemoveEvent is raised.
 */
using Elnerex.MmExcel.Core;
using Elnerex.UI;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class DataColumnControl : DataControl
    {
        /// <summary>
        /// Editor for the current type, placed in row 1 of m_layoutPanel; it stays null for Topic
        /// because BuildAttributeControl builds nothing for that type, so callers use
        /// null-conditional access.
        /// </summary>
        private AttributeControl m_attributeControl;

        /// <summary>
        /// Read by OnDataTypeChanged; while it is true, menu item clicks are ignored.
        /// </summary>
        private bool m_updatingData;

        public DataColumnControl()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because it styles m_deleteButton and fills
            // m_typeMenu, which are created there.
            InitResources();
        }

        #region Public Types

        /// <summary>
        /// A listener returns false to veto removal; with no listener attached, removal is allowed.
        /// </summary>
        internal delegate bool CanRemoveEventHandler(DataColumnControl levelControl);

        internal delegate void RemoveEventHandler(DataColumnControl levelControl);

        #endregion

        internal LevelControl ParentLevelControl { get; set; }

        internal Core.ImportLayout.DataColumn DataColumn { get; set; }

        /// <summary>
        /// Falls back to Topic when no DataColumn is set; Topic has no menu item, so then no item
        /// is checked.
        /// </summary>
        internal Core.ImportColumnType Type => DataColumn?.Type ?? Core.ImportColumnType.Topic;

        internal string CurrentLevelTitle => ParentLevelControl?.Text ?? string.Empty;

        /// <summary>
        /// Enabled state is passed down from the level control to this column and then to its
        /// editor; a column with no parent level counts as enabled.
        /// </summary>
        internal bool IsDataColumnControlEnabled => ParentLevelControl?.IsLevelControlEnabled ?? true;

        internal event CanRemoveEventHandler CanRemoveEvent;

        internal event RemoveEventHandler RemoveEvent;

        /// <summary>
        /// The load path reads DataColumn.Type, so DataColumn must be set before UpdateData(false)
        /// is called.
        /// </summary>
        internal override void UpdateData(bool save)
        {
            if (save)
            {
                m_attributeControl?.UpdateData(save);
            }
            else
            {
                PopulateDataColumnControl(DataColumn.Type);
            }
        }

        internal override bool ValidateData()
        {
            // A column with no editor (Topic, or not yet loaded) fails validation.
            return m_attributeControl?.ValidateData() ?? false;
        }

        internal override void UpdateControls()
        {
            bool isEnabled = IsDataColumnControlEnabled;

            // With several CanRemoveEvent subscribers, Invoke returns only the last handler's
            // result.
            m_deleteButton.Enabled = isEnabled && (CanRemoveEvent?.Invoke(this) ?? true);

            // Menu items are refreshed first, so their checked state, visibility and the button
            // text reflect the sibling columns before the menu is enabled.
            UpdateDataColumnTypesMenu();
            m_typeMenu.Enabled = isEnabled;
            m_typeButton.Enabled = isEnabled;

            m_attributeControl?.UpdateControls();
        }

        internal override void UpdateColors()
        {
            // Setting the flat border to the background color makes the buttons look borderless on
            // any background.
            m_deleteButton.FlatAppearance.BorderColor = BackColor;
            m_typeButton.FlatAppearance.BorderColor = BackColor;

            m_attributeControl?.UpdateColors();
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            // The veto is asked again at click time instead of relying on the button's enabled
            // state.
            if (CanRemoveEvent?.Invoke(this) ?? true)
            {
                RemoveEvent?.Invoke(this);
            }
        }

        private void OnDataTypeChanged(object sender, EventArgs e)
        {
            if (m_updatingData)
            {
                return;
            }

            if (!(sender is ToolStripMenuItem decorator))
            {
                return;
            }

            // Drawing is suspended for the whole swap through RAIIGuard, which is given both the
            // suspend and the resume actions, to avoid intermediate repaints.
            using (new RAIIGuard(() => this.SuspendDrawing(), () => this.ResumeDrawing(true)))
            {
                m_typeButton.Text = decorator.Text;

                // Tag holds the enum value assigned in PopulateDataColumnTypes.
                var newtype = (Core.ImportColumnType) decorator.Tag;
                // The current editor is saved only when the type really changes. When there is no
                // editor, the comparison with null is true, but UpdateData(true) then does
                // nothing.
                if (newtype != m_attributeControl?.Type)
                {
                    UpdateData(true);
                }

                // If the type is unchanged, this only refreshes the existing editor; otherwise it
                // builds a new editor for a default column.
                PopulateDataColumnControl(newtype);

                UpdateControls();
                // Siblings must be refreshed because their task date items depend on this column:
                // choosing TaskDueDate here hides that item in every other column's menu of the
                // level.
                UpdateParentLevelSiblingsControls();
            }
        }

        private void InitResources()
        {
            var smallImages = AssetsManager.GetLevelCommandsSmallImages();

            LevelControl.FlatButton(m_deleteButton, smallImages, 2);

            PopulateDataColumnTypes();
        }

        private void PopulateDataColumnTypes()
        {
            m_typeMenu.Items.Clear();

            // Topic is never offered. Each item carries its enum value in Tag and takes its
            // caption from ImportDataColumn.GetTypeTitle.
            m_typeMenu.Items.AddRange(Enum.GetValues(typeof(Core.ImportColumnType)).Cast<Core.ImportColumnType>()
                .Where(type => type != Core.ImportColumnType.Topic).Select(type =>
                    new ToolStripMenuItem
                    {
                        Text = ImportDataColumn.GetTypeTitle(type),
                        AutoSize = true,
                        Checked = false,
                        CheckState = CheckState.Unchecked,
                        Tag = type
                    }).ToArray());

            // Each new item gets exactly one click handler; the Clear above discards the earlier
            // items together with their handlers.
            m_typeMenu.Items.Cast<ToolStripMenuItem>().ForEach(item => item.Click += OnDataTypeChanged);
        }

        private void UpdateParentLevelSiblingsControls()
        {
            // Assumes ParentLevelControl is set.
            ParentLevelControl
                .CurrentDataColumnsControls.Where(control => control != this)
                .ForEach(control => control.UpdateControls());
        }

        private void UpdateDataColumnTypesMenu()
        {
            m_typeMenu.Items.Cast<ToolStripMenuItem>().ForEach(menuItem => UpdateDataColumnTypeMenuItem(menuItem));
        }

        private void UpdateDataColumnTypeMenuItem(ToolStripMenuItem menuItem)
        {
            var type = (Core.ImportColumnType) menuItem.Tag;

            bool isEnabled = true;
            bool isVisible = true;
            // The item that matches this column's own type is checked.
            bool isChecked = type == Type;

            switch (type)
            {
                // Start and due dates may each appear only once per level. For example, if column
                // A is TaskDueDate, then column B's TaskDueDate item is hidden and disabled, while
                // its TaskStartDate item still shows. Excluding this column keeps its own current
                // type visible.
                case Core.ImportColumnType.TaskStartDate:
                case Core.ImportColumnType.TaskDueDate:
                    var used = ParentLevelControl
                        .CurrentDataColumnsControls
                        .Where(control => control != this)
                        .Any(control => control.Type == type);
                    isEnabled = !used;
                    isVisible = !used;
                    break;
            }

            // Other types stay enabled unless the whole column is disabled.
            menuItem.Enabled = IsDataColumnControlEnabled && isEnabled;
            menuItem.Visible = isVisible;
            menuItem.Checked = isChecked;
            menuItem.CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked;

            // Keeps the button caption in step with the checked item; if no item matches, the
            // caption is left unchanged.
            if (isChecked)
            {
                m_typeButton.Text = menuItem.Text;
            }
        }

        /// <summary>
        /// The editor is rebuilt when none exists or the type differs; otherwise the existing
        /// editor is only refreshed.
        /// </summary>
        private void PopulateDataColumnControl(Core.ImportColumnType type)
        {
            // populating data - rebuild the whole column
            if (m_attributeControl == null || m_attributeControl.Type != type)
            {
                var dataColumn = DataColumn;
                var oldAttributeControl = m_attributeControl;

                // The current column is reused when it already has the requested type. Otherwise a
                // default column is built, bound to the accessible column with the old GridIndex
                // (0 if there was no column). For example, a Note at GridIndex 3 switched to Link
                // gets a default Link column bound to the accessible column at index 3, or to null
                // if none matches.
                var newDataColumn = (dataColumn == null || dataColumn.Type != type)
                                        ? ImportWizard.BuildDefaultDataColumn(type,
                                                                              AccessibleColumns.FirstOrDefault(c => c.GridIndex ==
                                                                                                                    (dataColumn
                                                                                                                         ?.GridIndex ??
                                                                                                                     0)),
                                                                              Settings.Options)
                                        : dataColumn;
                var newAttributeControl = BuildAttributeControl(newDataColumn);

                m_attributeControl = newAttributeControl;
                DataColumn = newDataColumn;

                // The old editor is taken out of the layout, unlinked from this column and
                // disposed.
                if (oldAttributeControl != null)
                {
                    m_layoutPanel.Controls.Remove(oldAttributeControl);
                    oldAttributeControl.ParentColumnControl = null;
                    oldAttributeControl.Dispose();
                    oldAttributeControl = null;
                }

                // For Topic this is null, so row 1 stays empty.
                if (newAttributeControl != null)
                {
                    // Cell (0, 1) lies below the type button and to the left of the delete button,
                    // which occupies (1, 1).
                    m_layoutPanel.Controls.Add(newAttributeControl, 0, 1);

                    newAttributeControl.Dock = DockStyle.Fill;
                    newAttributeControl.TabIndex = 1;
                    // The editor loads its data before UpdateControls computes its enabled states.
                    newAttributeControl.UpdateData(false);
                    newAttributeControl.UpdateControls();
                }
            }
            // no need to rebuild whole attribute control, just refresh it
            else
            {
                // Same type: the current DataColumn, AccessibleColumns and Settings are assigned
                // again so the existing editor works on the current values before it reloads.
                UpdateAttributeControl(m_attributeControl, DataColumn);
                m_attributeControl.UpdateData(false);
                m_attributeControl.UpdateControls();
            }
        }

        private AttributeControl BuildAttributeControl(Core.ImportLayout.DataColumn dataColumn)
        {
            AttributeControl newAttributeControl = null;
            // TaskStartDate and TaskDueDate share TaskDateControl, and SetDateType tells it which
            // date it edits; Topic and any unlisted type produce no editor.
            switch (dataColumn.Type)
            {
                case Core.ImportColumnType.Property:
                    newAttributeControl = new PropertyControl
                    {
                        ParentColumnControl = this
                    };
                    break;
                case Core.ImportColumnType.Note:
                    newAttributeControl = new NoteControl
                    {
                        ParentColumnControl = this
                    };
                    break;
                case Core.ImportColumnType.TaskStartDate:
                case Core.ImportColumnType.TaskDueDate:
                    TaskDateControl taskDateControl = new TaskDateControl
                    {
                        ParentColumnControl = this
                    };
                    taskDateControl.SetDateType(dataColumn.Type);
                    newAttributeControl = taskDateControl;
                    break;
                case Core.ImportColumnType.Link:
                    newAttributeControl = new HyperlinkControl
                    {
                        ParentColumnControl = this
                    };
                    break;
                case Core.ImportColumnType.Topic:
                default:
                    break;
            }
            if (newAttributeControl != null)
            {
                // The data is assigned before return, so the caller can call UpdateData(false) at
                // once.
                UpdateAttributeControl(newAttributeControl, dataColumn);
            }

            return newAttributeControl;
        }

        private void UpdateAttributeControl(AttributeControl attributeControl,
                                            Core.ImportLayout.DataColumn dataColumn)
        {
            {
                // Requires attributeControl to be the editor class that BuildAttributeControl
                // creates for dataColumn.Type, because each branch casts with as; every branch
                // sets the same three properties on that class.
                switch (dataColumn.Type)
                {
                    case Core.ImportColumnType.Property:
                        (attributeControl as PropertyControl).DataColumn = dataColumn as Core.ImportLayout.PropertyColumn;
                        (attributeControl as PropertyControl).AccessibleColumns = AccessibleColumns;
                        (attributeControl as PropertyControl).Settings = Settings;
                        break;

                    case Core.ImportColumnType.Note:
                        (attributeControl as NoteControl).DataColumn = dataColumn as Core.ImportLayout.NoteColumn;
                        (attributeControl as NoteControl).AccessibleColumns = AccessibleColumns;
                        (attributeControl as NoteControl).Settings = Settings;
                        break;
                    case Core.ImportColumnType.TaskStartDate:
                    case Core.ImportColumnType.TaskDueDate:
                        (attributeControl as TaskDateControl).DataColumn =
                            dataColumn as Core.ImportLayout.TaskDateColumn;
                        (attributeControl as TaskDateControl).AccessibleColumns = AccessibleColumns;
                        (attributeControl as TaskDateControl).Settings = Settings;
                        break;
                    case Core.ImportColumnType.Link:
                        (attributeControl as HyperlinkControl).DataColumn = dataColumn as Core.ImportLayout.HyperlinkColumn;
                        (attributeControl as HyperlinkControl).AccessibleColumns = AccessibleColumns;
                        (attributeControl as HyperlinkControl).Settings = Settings;
                        break;
                    case Core.ImportColumnType.Topic:
                    default:
                        break;
                }
            }
        }
    }
}
