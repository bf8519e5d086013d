/*
 * A wizard page that lets the user choose which topic properties an export includes: all, none, or
 * a checked subset from a list, plus an optional graphic representation when the export format
 * supports colors. The wizard calls UpdateData(false) to fill the controls from
 * Settings.ExportSettings and UpdateData(true) to write them back, so Settings must be assigned
 * before either call. Loading builds the list once through PopulatePropertiesList, ordered by
 * PropertiesListSorter, and then restores the saved check marks. The m_updatingData flag, set
 * inside RAIIGuard scopes, keeps UpdateControls and the row-click toggle idle while values are set
 * in code. UpdateControls then runs once at the end to set the enabled and visible states.
 */
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Core;
using Elnerex.Shell;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    /// <summary>
    /// Page to set properties export type.
    /// </summary>
    public class PropertiesPage : Elnerex.UI.Controls.Wizard.Page
    {
        #region Private Types

        /// <summary>
        /// Orders list rows by the group id of the TopicData.Property held in each row's Tag. The
        /// comparison is logical, so digit runs compare as numbers: "P2" sorts before "P10". Rows
        /// whose Tag is not a property sort before rows that have one, and two such rows compare
        /// equal.
        /// </summary>
        private class PropertiesListSorter : System.Collections.IComparer, IComparer<ListViewItem>
        {
            //-----------------------------------------------------------------

            #region System.Collections.IComparer

            public int Compare(object o1, object o2)
            {
                // The non-generic overload forwards to the typed one and is the one ListView calls
                // through ListViewItemSorter.
                return Compare(o1 as ListViewItem, o2 as ListViewItem);
            }

            public int Compare(ListViewItem i1, ListViewItem i2)
            {
                int retVal = 0;

                var p1 = i1.Tag as TopicData.Property;
                var p2 = i2.Tag as TopicData.Property;
                if ((null != p1) && (null != p2)) { retVal = WinShellApi.StrCmpLogicalW(DataUtils.GetPropertyGroupId(p1), DataUtils.GetPropertyGroupId(p2)); }
                // Null-values to beginning
                else if ((null != p1) && (null == p2)) { retVal = 1; }
                else if ((null == p1) && (null != p2)) { retVal = -1; }

                return retVal;
            }
            #endregion

            //-----------------------------------------------------------------
        }
        #endregion

        //---------------------------------------------------------------------

        #region Private Data Members

        private bool m_updatingData = false;

        /// <summary>
        /// Guards OnPropertiesListResized against re-entry while the column widths are being
        /// recalculated.
        /// </summary>
        private bool m_propertiesListResizing = false;
        /// <summary>
        /// Set after the first build, so later loads keep the existing rows and their check marks
        /// unless saved selections override them.
        /// </summary>
        private bool m_propertiesListFilled = false;

        private System.ComponentModel.IContainer components = null;

        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;
        private RadioButton m_allPropertiesButton;
        private RadioButton m_nonePropertiesButton;
        private RadioButton m_selectedPropertiesButton;
        private Panel m_propertiesListPanel;
        private Elnerex.UI.Controls.ListView m_propertiesListView;
        private ColumnHeader m_propertyNameColumn;
        private ColumnHeader m_propertyFormatColumn;
        private CheckBox m_graphicalPropertiesExportBox;

        #endregion

        //---------------------------------------------------------------------

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesPage"/> class.
        /// </summary>
        public PropertiesPage()
        {
            // InitializeComponent must run first, because InitializeResources reads the font of
            // the label that it creates.
            InitializeComponent();

            InitializeResources();
        }
        #endregion

        //---------------------------------------------------------------------

        #region Page Members

        /// <summary>
        /// Gets the title of the page.
        /// </summary>
        /// <value>The title.</value>
        public override String Title
        {
            get { return Elnerex.MmExcel.Properties.Resources.PageProperties_Title; }
        }
        #endregion

        //---------------------------------------------------------------------

        #region Public Interface

        /// <summary>
        /// Wizard settings.
        /// </summary>
        internal ExportWizard.SettingsInfo Settings { get; set; }
        
        /// <summary>
        /// Gets current export format type.
        /// </summary>
        internal ExportFormat Format
        {
            get
            {
                // Falls back to Excel when Settings is not assigned or has no format.
                return Settings?.Format ?? ExportFormat.Excel;
            }
        }
        #endregion

        //---------------------------------------------------------------------

        #region Handlers

        /// <summary>
        /// Handles data changes.
        /// </summary>
        /// <param name="save">If <c>true</c> - data is read from controls.
        /// Otherwise - values are put back to controls.</param>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            // Settings is dereferenced without a null check, so the wizard must set it before
            // calling UpdateData.
            var mapSettings = Settings.ExportSettings;

            if (save)
            {
                // At least one change was done inside the page
                Settings.Mode = ExportWizardMode.Custom;

                // Properties export mode
                if (m_allPropertiesButton.Checked) { mapSettings.Properties.IncludedInfo = IncludeType.All; }
                else if (m_selectedPropertiesButton.Checked)
                {
                    mapSettings.Properties.IncludedInfo = IncludeType.SelectedOnly;
                    // Rebuilds the selection from the checked rows only, storing each property's
                    // name and format. The previous Selected list is replaced rather than merged.
                    // When All or None is chosen, Selected keeps its earlier value.
                    mapSettings.Properties.Selected = m_propertiesListView.Items.Cast<ListViewItem>()
                        .Where((ListViewItem i) => i.Checked)
                        .Select((ListViewItem i) => new ExportSettings.Propety() 
                        { Name = (i.Tag as TopicData.Property).Name, Format = (i.Tag as TopicData.Property).Format }).ToList();
                }
                else { mapSettings.Properties.IncludedInfo = IncludeType.None; }

                // If Graphic Representation chosen
                if (ExportWizardUtils.IsSupportColors(Format))
                {
                    // The representation type is stored only for formats that support colors; for
                    // any other format the earlier value is left as it was.
                    mapSettings.Properties.RepresentationType = m_graphicalPropertiesExportBox.Checked ? ExportType.Graphic : ExportType.Text;
                }
            }
            else
            {
                // Hooks the parent form's resize start and end so that the list stops scrolling
                // during a resize and scrolls again afterwards.
                if (null != ParentForm)
                {
                    ParentForm.ResizeBegin += OnResizeBegin;
                    ParentForm.ResizeEnd += OnResizeEnd;
                }

                // While the guard holds m_updatingData true, the CheckedChanged and
                // SelectedIndexChanged events raised by these assignments neither run
                // UpdateControls nor toggle rows. The guard resets the flag when the block is
                // left.
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);

                    // An IncludedInfo value outside these three cases leaves the radio buttons
                    // unchanged.
                    switch (mapSettings.Properties.IncludedInfo)
                    {
                        case IncludeType.All:
                            m_allPropertiesButton.Checked = true;
                            m_nonePropertiesButton.Checked = false;
                            m_selectedPropertiesButton.Checked = false;
                            break;

                        case IncludeType.None:
                            m_allPropertiesButton.Checked = false;
                            m_nonePropertiesButton.Checked = true;
                            m_selectedPropertiesButton.Checked = false;
                            break;

                        case IncludeType.SelectedOnly:
                            m_allPropertiesButton.Checked = false;
                            m_nonePropertiesButton.Checked = false;
                            m_selectedPropertiesButton.Checked = true;
                            break;
                    }

                    // Builds the list only on the first load. New rows start checked, so when
                    // there is no saved selection every property appears checked.
                    PopulatePropertiesList();

                    // Import selected properties
                    if (mapSettings.Properties.Selected?.Any() ?? false)
                    {
                        m_propertiesListView.Items.Cast<ListViewItem>().ForEach((ListViewItem i) => {
                            // A row is checked only if some saved entry's Id equals its property's
                            // group id. Rows with no matching entry are unchecked.
                            i.Checked = mapSettings.Properties.Selected?.Any((ExportSettings.Propety p) => p.Id == DataUtils.GetPropertyGroupId(i.Tag as TopicData.Property)) ?? false;
                        });
                    }

                    // The graphic box is checked only when the format supports colors and the
                    // saved type is Graphic.
                    m_graphicalPropertiesExportBox.Checked = ExportWizardUtils.IsSupportColors(Format) && (mapSettings.Properties.RepresentationType == ExportType.Graphic);
                }
            }

            // Runs after the guard has been released, so the enabled and visible states reflect
            // the values just loaded or saved.
            UpdateControls();
        }

        private void OnResizeBegin(object sender, EventArgs e)
        {
            m_propertiesListView.Scrollable = false;
        }

        private void OnResizeEnd(object sender, EventArgs e)
        {
            m_propertiesListView.Scrollable = true;
        }

        private void OnPropertiesIncludedTypeChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void OnPropertySelected(object sender, System.EventArgs e)
        {
            // Clicking a row works as a checkbox toggle: the selected row flips its check and is
            // then deselected. If clearing the selection raises SelectedIndexChanged again, the
            // guard makes that nested call return without toggling the row back.
            if (!m_updatingData)
            {
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    m_propertiesListView.SelectedItems.Cast<ListViewItem>().ForEach((ListViewItem i) => {
                        i.Checked = !i.Checked;
                        i.Selected = false;
                        i.Focused = false;
                    });
                }
            }
        }

        private void OnPropertiesListResized(object sender, System.EventArgs e)
        {
            // If recalculating the columns raises Resize again, the flag makes the nested call
            // return at once.
            if (!m_propertiesListResizing)
            {
                using (new Elnerex.UI.RAIIGuard(() => m_propertiesListResizing = true, () => m_propertiesListResizing = false))
                {
                    UpdatePropertiesListColumnsSize();
                }
            }
        }

        private void OnPropertiesListPanelMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Non-active state of properties while lmb pressed & cursor insides the list control client
                if (m_propertiesListView.Bounds.Contains(e.Location) && m_propertiesListView.Items.Cast<ListViewItem>().Any() && !m_propertiesListView.Enabled)
                {
                    // Acts only when the list is disabled and not empty and the click falls within
                    // the list's bounds, both measured in panel coordinates. It then switches to
                    // Selected mode, which makes the list usable.
                    m_selectedPropertiesButton.Checked = true;
                    UpdateControls();
                }
            }
        }
        #endregion

        //---------------------------------------------------------------------

        #region Implementation

        private void InitializeResources()
        {
            // Keeps the designer's point size but replaces the font family with the system caption
            // font.
            m_headerLabel.Font = new System.Drawing.Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
        }

        private void PopulatePropertiesList()
        {
            // The body runs once per page instance. m_propertiesListFilled is set even when there
            // is no reader or no properties, so an empty list stays empty on later loads.
            if (!m_propertiesListFilled)
            {
                // Both image lists use the same ribbon-scaled 16x16 size, so the row icons follow
                // display scaling.
                var size = AssetsManager.GetRibbonScaledSize(new Size(16, 16));

                m_propertiesListView.SmallImageList = new ImageList
                {
                    ColorDepth = ColorDepth.Depth32Bit,
                    ImageSize = size
                };
                m_propertiesListView.LargeImageList = new ImageList
                {
                    ColorDepth = ColorDepth.Depth32Bit,
                    ImageSize = size
                };

                // Properties are read from MapInfo only when a reader is present; otherwise the
                // list is left empty.
                if (Settings?.Reader != null)
                {
                    var properties = Settings.MapInfo.Properties;
                    if (properties.Any())
                    {
                        var propertiesImages = AssetsManager.GetPropertiesImages(size.Height, true);
                        // BeginUpdate and EndUpdate suppress redrawing while rows are added and
                        // sorted.
                        using (new Elnerex.UI.RAIIGuard(
                            () => m_propertiesListView.BeginUpdate(),
                            () => m_propertiesListView.EndUpdate()))
                        {
                            // Every row shares this one image at index 0.
                            using (Image albumPropertyImage = propertiesImages.Images[0])
                            {
                                // Each list gets its own copy: Mono's ImageList keeps and draws the image it is given.
                                m_propertiesListView.SmallImageList.Images.Add((Image)albumPropertyImage.Clone());
                                m_propertiesListView.LargeImageList.Images.Add((Image)albumPropertyImage.Clone());

                                properties.ForEach((TopicData.Property p) => 
                                {
                                    // Each row starts checked and keeps its property in Tag, which
                                    // both the sorter and the save path read. The second column
                                    // shows the property's format title.
                                    var i = new ListViewItem
                                    {
                                        Tag = p,
                                        Text = p.Name,
                                        Checked = true,
                                        Selected = false,
                                        ImageIndex = 0
                                    };
                                    i.SubItems.Add(Core.ExportViews.PropertyColumnView.GetPropertyFormatTitle(p.Format));
                                    m_propertiesListView.Items.Add(i);
                                });
                                SortPropertiesList();

                                // Passing true sizes the name column to its content before the
                                // format column takes the remaining width.
                                UpdatePropertiesListColumnsSize(true);
                            }
                        }
                    }
                }

                m_propertiesListFilled = true;
            }
        }

        private void SortPropertiesList()
        {
            // Assigning the sorter sorts the items immediately. Clearing it and then setting
            // Sorting to None keeps that order fixed, so later changes do not trigger another
            // sort.
            m_propertiesListView.ListViewItemSorter = new PropertiesListSorter();
            m_propertiesListView.ListViewItemSorter = null;
            m_propertiesListView.Sorting = SortOrder.None;
        }

        private void UpdatePropertiesListColumnsSize(bool resizeAllColumns = false)
        {
            if (resizeAllColumns)
            {
                m_propertiesListView.AutoResizeColumn(m_propertyNameColumn.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
            }

            if (m_propertiesListView.ClientRectangle.Width > m_propertyNameColumn.Width)
            {
                // The format column fills the width left after the name column and the list's
                // horizontal margins. For example, a client width of 400, a name column of 150 and
                // margins of 3 on each side give 400 - 150 - 6 = 244. When the name column is at
                // least as wide as the client area, the format column is sized to its content
                // instead.
                int w = m_propertiesListView.ClientRectangle.Width - m_propertyNameColumn.Width - m_propertiesListView.Margin.Size.Width;
                m_propertyFormatColumn.Width = w;
            }
            else
            {
                m_propertiesListView.AutoResizeColumn(m_propertyFormatColumn.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        private void UpdateControls()
        {
            // Does nothing while m_updatingData is set, so any caller inside a guard needs a final
            // call after the guard ends.
            if (!m_updatingData)
            {
                bool supportColors = ExportWizardUtils.IsSupportColors(Format);
                bool allPropertiesSelected = m_allPropertiesButton.Checked;
                bool selectedPropertiesSelected = m_selectedPropertiesButton.Checked;
                bool propertiesAvailable = m_propertiesListView.Items.Cast<ListViewItem>().Any();

                // The list is usable only in Selected mode with at least one property, and the
                // Selected option is disabled when the list is empty. The graphic box is shown
                // only for color-capable formats. It is enabled for All, or for Selected with
                // properties, so choosing None disables it.
                m_propertiesListView.Enabled = propertiesAvailable && selectedPropertiesSelected;
                m_selectedPropertiesButton.Enabled = propertiesAvailable;

                m_graphicalPropertiesExportBox.Visible = supportColors;
                m_graphicalPropertiesExportBox.Enabled = allPropertiesSelected || (propertiesAvailable && selectedPropertiesSelected);
            }
        }
        #endregion

        //---------------------------------------------------------------------

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, not when called with
            // disposing false.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesPage));
            this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_graphicalPropertiesExportBox = new System.Windows.Forms.CheckBox();
            this.m_allPropertiesButton = new System.Windows.Forms.RadioButton();
            this.m_nonePropertiesButton = new System.Windows.Forms.RadioButton();
            this.m_selectedPropertiesButton = new System.Windows.Forms.RadioButton();
            this.m_propertiesListPanel = new System.Windows.Forms.Panel();
            this.m_propertiesListView = new Elnerex.UI.Controls.ListView();
            this.m_propertyNameColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_propertyFormatColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_headerPanel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            this.m_propertiesListPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
            this.m_headerPanel.Controls.Add(this.m_headerLabel);
            this.m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
            this.m_headerLabel.Name = "m_headerLabel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            this.m_contentPanel.Controls.Add(this.m_graphicalPropertiesExportBox, 0, 4);
            this.m_contentPanel.Controls.Add(this.m_allPropertiesButton, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_nonePropertiesButton, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_selectedPropertiesButton, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_propertiesListPanel, 0, 3);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_graphicalPropertiesExportBox
            // 
            resources.ApplyResources(this.m_graphicalPropertiesExportBox, "m_graphicalPropertiesExportBox");
            this.m_graphicalPropertiesExportBox.Name = "m_graphicalPropertiesExportBox";
            this.m_graphicalPropertiesExportBox.UseVisualStyleBackColor = true;
            // 
            // m_allPropertiesButton
            // 
            resources.ApplyResources(this.m_allPropertiesButton, "m_allPropertiesButton");
            this.m_allPropertiesButton.Name = "m_allPropertiesButton";
            this.m_allPropertiesButton.TabStop = true;
            this.m_allPropertiesButton.UseVisualStyleBackColor = true;
            this.m_allPropertiesButton.CheckedChanged += new System.EventHandler(this.OnPropertiesIncludedTypeChanged);
            // 
            // m_nonePropertiesButton
            // 
            resources.ApplyResources(this.m_nonePropertiesButton, "m_nonePropertiesButton");
            this.m_nonePropertiesButton.Name = "m_nonePropertiesButton";
            this.m_nonePropertiesButton.TabStop = true;
            this.m_nonePropertiesButton.UseVisualStyleBackColor = true;
            this.m_nonePropertiesButton.CheckedChanged += new System.EventHandler(this.OnPropertiesIncludedTypeChanged);
            // 
            // m_selectedPropertiesButton
            // 
            resources.ApplyResources(this.m_selectedPropertiesButton, "m_selectedPropertiesButton");
            this.m_selectedPropertiesButton.Name = "m_selectedPropertiesButton";
            this.m_selectedPropertiesButton.TabStop = true;
            this.m_selectedPropertiesButton.UseVisualStyleBackColor = true;
            this.m_selectedPropertiesButton.CheckedChanged += new System.EventHandler(this.OnPropertiesIncludedTypeChanged);
            // 
            // m_propertiesListPanel
            // 
            this.m_propertiesListPanel.Controls.Add(this.m_propertiesListView);
            resources.ApplyResources(this.m_propertiesListPanel, "m_propertiesListPanel");
            this.m_propertiesListPanel.Name = "m_propertiesListPanel";
            this.m_propertiesListPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnPropertiesListPanelMouseClick);
            // 
            // m_propertiesListView
            // 
            this.m_propertiesListView.CheckBoxes = true;
            this.m_propertiesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_propertyNameColumn,
            this.m_propertyFormatColumn});
            resources.ApplyResources(this.m_propertiesListView, "m_propertiesListView");
            this.m_propertiesListView.FullRowSelect = true;
            this.m_propertiesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_propertiesListView.MultiSelect = false;
            this.m_propertiesListView.Name = "m_propertiesListView";
            this.m_propertiesListView.UseCompatibleStateImageBehavior = false;
            this.m_propertiesListView.View = System.Windows.Forms.View.Details;
            this.m_propertiesListView.SelectedIndexChanged += new System.EventHandler(this.OnPropertySelected);
            this.m_propertiesListView.Resize += new System.EventHandler(this.OnPropertiesListResized);
            // 
            // m_propertyNameColumn
            // 
            resources.ApplyResources(this.m_propertyNameColumn, "m_propertyNameColumn");
            // 
            // m_propertyFormatColumn
            // 
            resources.ApplyResources(this.m_propertyFormatColumn, "m_propertyFormatColumn");
            // 
            // PropertiesPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "PropertiesPage";
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.m_propertiesListPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
