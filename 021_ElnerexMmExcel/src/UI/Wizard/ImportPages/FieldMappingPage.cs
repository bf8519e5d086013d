/*
 * Builds the import wizard page where the user maps worksheet columns to an ordered list of
 * levels, one LevelControl per level. When loading, InitializeReader reads the source sheet's
 * header and data cells into m_accessibleColumns and builds default levels if the layout is
 * invalid; PopulateControls then renders the levels, either all at once or in small batches on
 * application idle events through a state machine. LevelsFactory creates and wires the controls,
 * and LevelsLayoutManager adds, deletes, moves and renumbers them in the table. While batches
 * remain, IsDataReady is false, so saving does not overwrite the layout and the Apply, Options and
 * Preset Save buttons stay disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Elnerex.IO.Grid;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Core.Commands;
using static Elnerex.MmExcel.Core.ImportLayout;
using Elnerex.MmExcel.UI.Wizard.ImportPages.Controls;
using Elnerex.MmExcel.Properties;
using Elnerex.UI;
using Elnerex.UI.Controls.Wizard;
using Elnerex.AddInLibrary;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages
{
    public class FieldMappingPage : ImportBasePage
    {
        #region constants

        /// <summary>
        /// Largest allowed difference between the number of levels to show and the number of level
        /// controls already present before batched population is used; for example 7 levels over 3
        /// controls gives a difference of 4, which exceeds it.
        /// </summary>
        private const int c_dynamicDeltaLimit = 3;
        /// <summary>
        /// Work budget for one batch: each level costs 1 plus the number of items in its Data, and
        /// levels are taken while the running total stays at or below this value.
        /// </summary>
        private const int c_dynamicPopulationStep = 5;
        /// <summary>
        /// Level count at or above which batched population is always used, whatever the current
        /// control count.
        /// </summary>
        private const int c_dynamicLevelCountLimit = 10;

        #endregion

        #region types

        /// <summary>
        /// Creates, reuses and disposes LevelControl instances for the layout manager, giving each
        /// one its title, column list and settings, and connecting its up, down and remove requests
        /// to the page.
        /// </summary>
        private class LevelsFactory : DataControlFactory
        {
            #region constructors

            internal LevelsFactory(FieldMappingPage parent)
            {
                m_parent = parent;
            }

            #endregion

            #region methods

            /// <summary>
            /// A freshly built control is normally not yet in DataControls, so its index falls back
            /// to the current count; with 3 controls present the title is formatted with 4.
            /// UpdateData(false) loads the control from its column after the handlers are attached.
            /// </summary>
            public override DataControl Build(DataColumn column)
            {
                DataControl dataControl = base.Build(column);

                LevelControl levelControl = dataControl as LevelControl;
                if(null != levelControl)
                {
                    int levelControlIndex = m_parent.m_controlsManager.DataControls.FindIndex(c => c == levelControl);
                    if(0 > levelControlIndex)
                    {
                        levelControlIndex = m_parent.m_controlsManager.DataControls.Count();
                    }

                    levelControl.Text = string.Format(Properties.Resources.ColumnTitle_Level_Format, levelControlIndex + 1);
                    levelControl.AccessibleColumns = m_parent.m_accessibleColumns;
                    levelControl.Settings = m_parent.Settings.ImportSettings;

                    levelControl.CanUpEvent += new LevelControl.CanUpEventHandler(m_parent.OnAllowUpLevel);
                    levelControl.CanDownEvent += new LevelControl.CanDownEventHandler(m_parent.OnAllowDownLevel);
                    levelControl.CanRemoveEvent += new LevelControl.CanRemoveEventHandler(m_parent.OnAllowRemoveLevel);

                    levelControl.UpEvent += new LevelControl.UpEventHandler(m_parent.OnUpLevel);
                    levelControl.DownEvent += new LevelControl.DownEventHandler(m_parent.OnDownLevel);
                    levelControl.RemoveEvent += new LevelControl.RemoveEventHandler(m_parent.OnRemoveLevel);

                    levelControl.UpdateData(false);
                }

                return dataControl;
            }

            /// <summary>
            /// Reuses an existing control for a different column; its handlers stay attached from
            /// Build, so only the title, columns, settings and data are refreshed. The title
            /// follows the control's current position in DataControls.
            /// </summary>
            public override void Recycle(DataControl control, DataColumn column)
            {
                base.Recycle(control, column);

                LevelControl levelControl = control as LevelControl;
                int levelControlIndex = m_parent.m_controlsManager.DataControls.FindIndex(c => c == levelControl);
                if(0 > levelControlIndex)
                {
                    levelControlIndex = m_parent.m_controlsManager.DataControls.Count();
                }

                levelControl.Text = string.Format(Properties.Resources.ColumnTitle_Level_Format, levelControlIndex + 1);
                levelControl.AccessibleColumns = m_parent.m_accessibleColumns;
                levelControl.Settings = m_parent.Settings.ImportSettings;
                levelControl.UpdateData(false);
            }

            /// <summary>
            /// Removing a newly created delegate detaches the handler added in Build, because
            /// delegate removal matches by target object and method rather than by instance.
            /// </summary>
            public override void Dispose(DataControl control)
            {
                LevelControl levelControl = control as LevelControl;
                if(null != levelControl)
                {
                    levelControl.CanUpEvent -= new LevelControl.CanUpEventHandler(m_parent.OnAllowUpLevel);
                    levelControl.CanDownEvent -= new LevelControl.CanDownEventHandler(m_parent.OnAllowDownLevel);
                    levelControl.CanRemoveEvent -= new LevelControl.CanRemoveEventHandler(m_parent.OnAllowRemoveLevel);

                    levelControl.UpEvent -= new LevelControl.UpEventHandler(m_parent.OnUpLevel);
                    levelControl.DownEvent -= new LevelControl.DownEventHandler(m_parent.OnDownLevel);
                    levelControl.RemoveEvent -= new LevelControl.RemoveEventHandler(m_parent.OnRemoveLevel);
                }

                base.Dispose(control);
            }

            #endregion

            #region fields

            private FieldMappingPage m_parent;

            #endregion
        }

        /// <summary>
        /// Keeps the level controls in the levels table, suspending layout around each change and
        /// refreshing the neighbouring controls whose up, down or remove availability depends on
        /// position and count.
        /// </summary>
        private class LevelsLayoutManager : DataControlsTableLayoutManager<LevelControl>
        {
            #region constructors

            /// <summary>
            /// The base constructor reads m_levelsPanel and m_controlsFactory, so the page must
            /// create the panel and the factory before this manager.
            /// </summary>
            internal LevelsLayoutManager(FieldMappingPage parent) : base(null != parent ? parent.m_levelsPanel : null, null != parent ? parent.m_controlsFactory : null)
            {
                m_parent = parent;

                // The Add Level button is handed to the base manager as the footer control of the
                // levels table.
                FooterControl = parent.m_addLevelButton;
            }

            #endregion

            #region methods

            /// <summary>
            /// After the base adds or replaces controls, every control refreshes its buttons, since
            /// adding changes which control is last and how many exist.
            /// </summary>
            internal override void AddDataControls(IEnumerable<DataColumn> dataColumns, AddControlsMode mode)
            {
                using(new RAIIGuard(
                    delegate()
                    {
                        m_layoutPanel.SuspendLayout();
                    },
                    delegate()
                    {
                        m_layoutPanel.ResumeLayout();
                    }))
                {
                    base.AddDataControls(dataColumns, mode);

                    m_controls.ForEach(
                        delegate (LevelControl levelControl)
                        {
                            levelControl.UpdateControls();
                        });
                }
            }

            internal override void DeleteAllControls()
            {
                using(new RAIIGuard(
                    delegate()
                    {
                        m_layoutPanel.SuspendLayout();
                    },
                    delegate()
                    {
                        m_layoutPanel.ResumeLayout();
                    }))
                {
                    base.DeleteAllControls();
                }
            }

            /// <summary>
            /// An index outside the list makes ElementAtOrDefault return null, so nothing is
            /// deleted and null is returned.
            /// </summary>
            internal override LevelControl DeleteControl(int index)
            {
                LevelControl deletedLevelControl = null;

                LevelControl levelControl = m_controls.ElementAtOrDefault(index);
                if(null != levelControl)
                {
                    using(new RAIIGuard(
                        delegate ()
                        {
                            m_layoutPanel.SuspendLayout();
                        },
                        delegate ()
                        {
                            m_layoutPanel.ResumeLayout();
                        }))
                    {
                        deletedLevelControl = base.DeleteControl(index);

                        // The control before the deleted one may now be last, so its buttons are
                        // refreshed; at index 0 there is none and the null-conditional call does
                        // nothing.
                        LevelControl prevLevelControl = m_controls.ElementAtOrDefault(index - 1);
                        prevLevelControl?.UpdateControls();

                        // Controls that shifted up are renamed from the deleted position onward;
                        // deleting index 1 of 4 renames the two remaining followers, now at 1 and
                        // 2, with the numbers 2 and 3.
                        m_controls.Skip(index).ForEach(
                            delegate (LevelControl control, int i)
                            {
                                int controlIndex = index + i;
                                control.Text = string.Format(Properties.Resources.ColumnTitle_Level_Format, controlIndex + 1);
                                control.UpdateControls();
                            });
                    }
                }


                return deletedLevelControl;
            }

            /// <summary>
            /// Only when the base reports a successful move are the two affected positions
            /// refreshed: moving index 2 up refreshes the controls now at 2 and 1.
            /// </summary>
            internal override bool MoveControl(int index, bool moveUp)
            {
                bool result = false;

                using(new RAIIGuard(
                    delegate ()
                    {
                        m_layoutPanel.SuspendLayout();
                    },
                    delegate ()
                    {
                        m_layoutPanel.ResumeLayout();
                    }))
                {
                    result = base.MoveControl(index, moveUp);

                    if(result)
                    {
                        int prevIndex = index;
                        int nextIndex = moveUp ? index - 1 : index + 1;

                        LevelControl prevLevelControl = m_controls.ElementAtOrDefault(prevIndex);
                        LevelControl nextLevelControl = m_controls.ElementAtOrDefault(nextIndex);

                        prevLevelControl.UpdateControls();
                        nextLevelControl.UpdateControls();
                    }
                }

                return result;
            }

            #endregion

            #region fields

            private FieldMappingPage m_parent;

            #endregion
        }

        /// <summary>
        /// Batched population cycle driven by idle events: InitializationStepState renders the
        /// first batch and moves to NextStepState, which repeats until no columns remain, then
        /// LastStepState hides the progress bar and returns to NoneState.
        /// </summary>
        private enum DynamicPopulationState
        {
            NoneState = 0,
            InitializationStepState,
            NextStepState,
            LastStepState
        };

        #endregion

        #region constructors

        /// <summary>
        /// InitializeComponent must run first because the factory and the layout manager read the
        /// designer-created panel and button, and the factory must exist before the manager.
        /// </summary>
        public FieldMappingPage()
        {
            InitializeComponent();
            InitializeResources();

            m_controlsFactory = new LevelsFactory(this);
            m_controlsManager = new LevelsLayoutManager(this);
        }

        #endregion

        #region properties

        internal override bool IsDataReady
        {
            // Ready only once no unrendered columns remain, which keeps a partial level list from
            // being saved.
            get { return !HasDynamicPopulationData; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Layout of the levels panel is suspended for the whole activation change. Each activation
        /// subscribes to the wizard's Preset Save and Options buttons and each deactivation
        /// unsubscribes, so the calls must come in pairs to avoid duplicate handlers.
        /// </summary>
        public override void Activate(bool activate)
        {
            using (new RAIIGuard(()=> m_controlsManager.LayoutPanel.SuspendLayout(), ()=> m_controlsManager.LayoutPanel.ResumeLayout()))
            {
                base.Activate(activate);
                if(activate)
                {
                    //show workarea, dynamic population will fill the data when app is idle
                    m_controlsManager.LayoutPanel.Visible = false;

                    ImportWizard importWizard = ParentForm as ImportWizard;
                    if(null  != importWizard)
                    {
                        importWizard.PresetSaveButton.Click += new EventHandler(OnPresetSaveClick);
                        importWizard.OptionsButton.Click += new EventHandler(OnImportOptionsClick);
                    }
                }
                else
                {
                    ImportWizard importWizard = ParentForm as ImportWizard;
                    if(null != importWizard)
                    {
                        importWizard.PresetSaveButton.Click -= new EventHandler(OnPresetSaveClick);
                        importWizard.OptionsButton.Click -= new EventHandler(OnImportOptionsClick);
                    }

                    // Leaving the page ends any batched population and drops the idle
                    // subscription.
                    StopDynamicPopulation();
                }
            }
        }

        /// <summary>
        /// EnusureLayout runs before either direction so that Layout is available for saving or
        /// loading.
        /// </summary>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            Settings.ImportSettings.EnusureLayout();
            if(save)
            {
                // While batches remain the controls describe only part of the layout, so the
                // stored levels are left unchanged.
                if (!HasDynamicPopulationData)
                {
                    // Each control first writes its edits with UpdateData(save), then its Level is
                    // taken, so the new list follows display order.
                    List<Level> newLevels = new List<Level>(m_controlsManager.DataControls.ForEachIterable(levelControl => { 
                                                              levelControl.UpdateData(save); })
                                                             .Select(levelControl => levelControl.Level));
                    Settings.ImportSettings.Layout.Levels = newLevels;
                }
                
            }
            else
            {
                // Loading order matters: the reader and accessible columns must exist before
                // controls are populated, and buttons are refreshed after that.
                InitializeReader();
                PopulateControls();

                UpdateControls();
            }
        }

        public override bool ValidateData(global::Elnerex.UI.Controls.Wizard.Wizard.ValidationReason validationReason)
        {
            // Validation passes outright during batched population, or when the reason carries the
            // ValidateError flag.
            bool result = IsDynamicPopulation || ((validationReason & global::Elnerex.UI.Controls.Wizard.Wizard.ValidationReason.ValidateError) == global::Elnerex.UI.Controls.Wizard.Wizard.ValidationReason.ValidateError);

            if(!result)
            {
                // Otherwise at least one level must exist and the ForEach extension's result over
                // each control's ValidateData decides.
                result = m_controlsManager.DataControls.Any() && m_controlsManager.DataControls.ForEach(levelControl => levelControl.ValidateData());
            }

            return result;
        }

        /// <summary>
        /// Each idle event advances the population state machine by one step; once the state is
        /// NoneState the next idle event removes the subscription.
        /// </summary>
        private void OnAppIdle(UIEvents uiEvent)
        {
            if(IsDynamicPopulation)
            {
                ProcessDynamicPopulationEvent();
            }
            else
            {
                // Unregistration is posted with BeginInvoke, so it runs after this handler returns
                // rather than inside the idle event's own dispatch.
                BeginInvoke(
                    new Action(
                        delegate ()
                        {
                            UnregisterIdleEvent();
                        }));
            }
        }

        /// <summary>
        /// GetLevelIndex returns -1 for an unknown control, which also yields false here.
        /// </summary>
        private bool OnAllowUpLevel(LevelControl levelControl)
        {
            int levelIndex = GetLevelIndex(levelControl);

            return levelIndex > 0;
        }

        /// <summary>
        /// With 3 controls, index 2 gives 2 &lt; 2, so the last level cannot move down.
        /// </summary>
        private bool OnAllowDownLevel(LevelControl levelControl)
        {
            int levelIndex = GetLevelIndex(levelControl);

            return levelIndex < (m_controlsManager.DataControls.Count() - 1);
        }

        /// <summary>
        /// Removal is offered only while at least two levels exist, so the list never becomes empty
        /// through this button.
        /// </summary>
        private bool OnAllowRemoveLevel(LevelControl levelControl)
        {
            return 1 < m_controlsManager.DataControls.Count();
        }

        /// <summary>
        /// Drawing of the levels panel is suspended while the new control is added and the parent
        /// is invalidated afterwards; scrolling to the Add button runs after the guard so it uses
        /// the final layout.
        /// </summary>
        private void OnAddLevel(object sender, EventArgs e)
        {
            using(new RAIIGuard(
                delegate()
                {
                    m_controlsManager.LayoutPanel.SuspendDrawing();
                },
                delegate()
                {
                    m_controlsManager.LayoutPanel.ResumeDrawing(false);
                    m_controlsManager.LayoutPanel.Parent.Invalidate();
                }))
            {
                // A single default level is built and appended in Add mode after the existing
                // controls.
                List<Level> newLevels = new List<Level>() {
                    ImportWizard.BuildDefaultLevel(0, Settings.ImportSettings.Options)
                };

                m_controlsManager.AddDataControls(newLevels, AddControlsMode.Add);

                m_addLevelButton.Select();
            }

            m_scrollPanel.ScrollControlIntoView(m_addLevelButton);
        }

        /// <summary>
        /// Focus moves first to the following level, or to the Add button when the last level is
        /// removed, and only then is the control deleted, all with the parent's drawing suspended.
        /// </summary>
        private void OnRemoveLevel(LevelControl levelControl)
        {
            using(new RAIIGuard(
                delegate()
                {
                    m_controlsManager.LayoutPanel.Parent.SuspendDrawing();
                },
                delegate()
                {
                    m_controlsManager.LayoutPanel.Parent.ResumeDrawing(false);
                }))
            {
                LevelControl nextLevelControl = m_controlsManager.NextControl(levelControl);
                if(null != nextLevelControl)
                {
                    nextLevelControl.Select();
                }
                else
                {
                    m_addLevelButton.Select();
                }

                m_controlsManager.DeleteControl(levelControl);
            }
        }

        /// <summary>
        /// The previous neighbour is looked up before the move and receives focus; the move itself
        /// goes through the layout manager, which refreshes both affected positions.
        /// </summary>
        private void OnUpLevel(LevelControl levelControl)
        {
            LevelControl prevLevelControl = m_controlsManager.PrevControl(levelControl);

            using(new RAIIGuard(
                delegate()
                {
                    m_controlsManager.LayoutPanel.Parent.SuspendDrawing();
                },
                delegate()
                {
                    m_controlsManager.LayoutPanel.Parent.ResumeDrawing(false);
                }))
            {
                if(null != prevLevelControl)
                {
                    prevLevelControl.Select();
                }

                m_controlsManager.MoveControl(levelControl, true);
            }
        }

        /// <summary>
        /// Mirror of OnUpLevel: the next neighbour receives focus and the control moves one
        /// position down.
        /// </summary>
        private void OnDownLevel(LevelControl levelControl)
        {
            LevelControl nextLevelControl = m_controlsManager.NextControl(levelControl);

            using(new RAIIGuard(
                delegate()
                {
                    m_controlsManager.LayoutPanel.Parent.SuspendDrawing();
                },
                delegate()
                {
                    m_controlsManager.LayoutPanel.Parent.ResumeDrawing(false);
                }))
            {
                if(null != nextLevelControl)
                {
                    nextLevelControl.Select();
                }

                m_controlsManager.MoveControl(levelControl, false);
            }
        }

        /// <summary>
        /// Controls are refreshed only when the options dialog reports a change by returning true.
        /// </summary>
        private void OnImportOptionsClick(object sender, EventArgs e)
        {
            if(ParentForm is ImportWizard wizard && wizard.ShowOptionsDialog())
            {
                UpdateControls();
            }
        }

        /// <summary>
        /// The page's data is validated and saved through the wizard before the preset dialog
        /// opens, so the preset reflects the current levels.
        /// </summary>
        private void OnPresetSaveClick(object sender, EventArgs e)
        {
            if(ParentForm is ImportWizard wizard && wizard.ValidateAndUpdateData())
            {
                wizard.UpdateWizardControls();
                wizard.ShowSavePresetDialog();
            }
        }

        /// <summary>
        /// UpdateControls is posted with BeginInvoke, so it runs later on this control's UI thread
        /// instead of inside the event call.
        /// </summary>
        private void OnApplicationState(UIEvents uiEvent)
        {
            BeginInvoke(
                new Action(
                    delegate ()
                    {
                        UpdateControls();
                    }));
        }

        /// <summary>
        /// The application-state event exists only when the application implements IUIEventsFactory
        /// and BuildUIEvent returns an event; otherwise the page simply gets no state
        /// notifications.
        /// </summary>
        internal override void RegisterEvents()
        {
            IUIEventsFactory uiEventsFactory = Settings.Application as IUIEventsFactory;
            if(null != uiEventsFactory)
            {
                m_uiApplicationStateEvent = uiEventsFactory.BuildUIEvent(UIEvents.ApplicationState);
                if(null != m_uiApplicationStateEvent)
                {
                    m_uiApplicationStateEvent.Event += new UIEventHandler(OnApplicationState);
                }
            }
            
            base.RegisterEvents();
        }

        /// <summary>
        /// Clearing the field after disposal makes a repeated call a no-op.
        /// </summary>
        internal override void UnregisterEvents()
        {
            if(null != m_uiApplicationStateEvent)
            {
                m_uiApplicationStateEvent.Event -= new UIEventHandler(OnApplicationState);
                m_uiApplicationStateEvent.Dispose();
                m_uiApplicationStateEvent = null;
            }

            base.UnregisterEvents();
        }

        /// <summary>
        /// The horizontal scroll settings are applied while AutoScroll is off, then AutoScroll is
        /// turned back on, so the panel scrolls only vertically.
        /// </summary>
        private void InitializeResources()
        {
            m_populatingProgressBar.Value = 0;
            
            m_scrollPanel.AutoScroll = false;
            m_scrollPanel.HorizontalScroll.Enabled = false;
            m_scrollPanel.HorizontalScroll.Visible = false;
            m_scrollPanel.HorizontalScroll.Maximum = 0;
            m_scrollPanel.AutoScroll = true;
        }

        /// <summary>
        /// The null check keeps a second call from subscribing twice.
        /// </summary>
        private void RegisterIdleEvent()
        {
            if(null == m_uiIdleEvent)
            {

                IUIEventsFactory uiEventsFactory = Settings.Application as IUIEventsFactory;
                if(null != uiEventsFactory)
                {
                    m_uiIdleEvent = uiEventsFactory.BuildUIEvent(UIEvents.ApplicationIdle);
                    if(null != m_uiIdleEvent)
                    {
                        m_uiIdleEvent.Event += new UIEventHandler(OnAppIdle);
                    }
                }
            }
        }

        private void UnregisterIdleEvent()
        {
            if(null != m_uiIdleEvent)
            {
                m_uiIdleEvent.Event -= new UIEventHandler(OnAppIdle);
                m_uiIdleEvent.Dispose();
                m_uiIdleEvent = null;
            }
        }

        /// <summary>
        /// Picks the sheet at SourceSheetIndex, or null when that index is out of range, and builds
        /// a calculator that maps working-range cells to reader rows and columns for the layout's
        /// orientation and source range. For each column of the working range, such as Left 2 and
        /// Width 3 giving columns 2, 3 and 4, it produces one DataColumnInfo.
        /// </summary>
        private void InitializeReader()
        {
            Core.ImportSettings importSettings = Settings.ImportSettings;
            Core.GridOrientation orientation = importSettings.Layout.Orientation;

            m_reader = Settings.Reader.Sheets.ElementAtOrDefault(Settings.ImportSettings.SourceSheetIndex);

            m_calcualtor = new GridImportCommand.CellIndexCalcualtor(m_reader, orientation, Settings.ImportSettings.Source.Range);
            // The list is cleared and refilled in place, so each load starts from the current
            // sheet and range.
            m_accessibleColumns.Clear();
            m_accessibleColumns.AddRange(Enumerable.Range(m_calcualtor.WorkingRange.Left, m_calcualtor.WorkingRange.Width)
                .Select(columnIndex => {
                    GridCellIndex headerCellIndex = new GridCellIndex(columnIndex, importSettings.Layout.Header.GridIndex);
                    int headerRowIndex = 0, headerColumnAddress = 0;
                    m_calcualtor.CellToRowColumn(headerCellIndex, out headerRowIndex, out headerColumnAddress);
                    GridValueType valueType = m_reader.GetCellValueType(headerRowIndex, headerColumnAddress);
                    // Empty and error header cells give no text, and the empty-header title is
                    // used instead.
                    string text = (valueType == GridValueType.Empty || valueType == GridValueType.Error) ?
                            string.Empty : m_reader.GetCellTextValue(headerRowIndex, headerColumnAddress);
                    string headerTitle = !string.IsNullOrEmpty(text) ? text : Resources.HeaderEmptyTitle;
                    // The column label format depends on orientation, and the calculator supplies
                    // the name of the header cell's column.
                    string columnName = string.Format((Core.GridOrientation.Vertical == orientation) ?
                            Resources.Header_VerticalOrientation_ColumnFormat :
                            Resources.Header_HorizontalOrientation_ColumnFormat,
                        m_calcualtor.CellColumnName(headerCellIndex));
                    string description = string.Format(Resources.ColumnTitle_Format, headerTitle, columnName);
                    // Collects every working-range row except the header row, keeping only cells
                    // that are neither empty nor errors; Link is the cell's hyperlink or an empty
                    // string.
                    List<ImportWizard.DataCellInfo> cellsInfo = Enumerable.Range(m_calcualtor.WorkingRange.Top, m_calcualtor.WorkingRange.Height)
                        .Select(rowIndex => {
                            ImportWizard.DataCellInfo dataCellInfo = null;

                            if (rowIndex != importSettings.Layout.Header.GridIndex)
                            {
                                GridCellIndex dataCellIndex = new GridCellIndex(columnIndex, rowIndex);
                                int cellRowIndex = 0, cellColumnAddress = 0;
                                m_calcualtor.CellToRowColumn(dataCellIndex, out cellRowIndex, out cellColumnAddress);
                                GridValueType cellValueType = m_reader.GetCellValueType(cellRowIndex, cellColumnAddress);
                                if (cellValueType != GridValueType.Error &&
                                    cellValueType != GridValueType.Empty)
                                {
                                    dataCellInfo = new ImportWizard.DataCellInfo()
                                    {
                                        GridIndex = rowIndex,
                                        ValueType = cellValueType,
                                        Link = m_reader.HasCellHyperlinkValue(cellRowIndex, cellColumnAddress) ?
                                                m_reader.GetCellHyperlinkValue(cellRowIndex, cellColumnAddress) : string.Empty
                                    };
                                }
                            }

                            return dataCellInfo;
                        })
                        .Where(cellInfo => cellInfo != null)
                        .ToList();

                    // GridIndex is the header cell's X, which is the working-range column index.
                    return new ImportWizard.DataColumnInfo() {
                        GridIndex = headerCellIndex.X,
                        HeaderTitle = headerTitle,
                        Description = description,
                        CellsInfo = cellsInfo,
                    };
                }));

            
            //ensure default layout
            if(!importSettings.Layout.IsValid)
            {
                // When the stored layout is not valid, default levels are built from the working
                // range and the accessible columns just gathered, replacing the layout's levels.
                List<Level> levels = ImportWizard.BuildDefaultLevels(m_calcualtor.WorkingRange.Left,
                                                                     m_calcualtor.WorkingRange.Width,
                                                                     m_accessibleColumns,
                                                                     Settings.ImportSettings.Options);
                importSettings.Layout.Levels = levels;
            }
        }

        private int GetLevelIndex(LevelControl levelControl)
        {
            return m_controlsManager.DataControls.FindIndex(l => l == levelControl);
        }

        /// <summary>
        /// The wizard buttons are refreshed with the navigator's layout suspended: Next is hidden,
        /// Apply shown, and Apply, Options and Preset Save are enabled only when data and product
        /// are both ready.
        /// </summary>
        private void UpdateControls()
        {
            using(new RAIIGuard(delegate() {
                                    ParentWizard.Navigator.SuspendLayout();},
                                delegate() {
                                    ParentWizard.Navigator.ResumeLayout(); }))
            {
                ImportWizard importWizard = ParentForm as ImportWizard;
                if(null != importWizard)
                {
                    importWizard.UpdateWizardControls();
                    importWizard.BackButton.Visible = true;
                    importWizard.PresetSaveButton.Visible = true;
                    importWizard.PresetSaveButton.Enabled = IsDataReady && IsProductReady;
                    importWizard.OptionsButton.Visible = true;
                    importWizard.OptionsButton.Enabled = IsDataReady && IsProductReady;
                    importWizard.NextButton.Visible = false;
                    importWizard.ApplyButton.Visible = true;
                    importWizard.ApplyButton.Enabled = IsDataReady && IsProductReady;
                }
            }

            // Every level control then refreshes its own buttons with drawing and layout
            // suspended; the Add button depends only on product readiness, not on population
            // progress.
            using(new RAIIGuard(
                delegate()
                {
                    m_controlsManager.LayoutPanel.SuspendDrawing();
                    m_controlsManager.LayoutPanel.SuspendLayout();
                },
                delegate()
                {
                    m_controlsManager.LayoutPanel.ResumeLayout();
                    m_controlsManager.LayoutPanel.ResumeDrawing(false);
                    m_controlsManager.LayoutPanel.Parent.Invalidate();
                }))
            {
                m_controlsManager.DataControls.ForEach(levelControl => levelControl.UpdateControls());
                bool productIsReady = IsProductReady;
                m_addLevelButton.Enabled = productIsReady;
            }
        }

        /// <summary>
        /// Only on explicit disposal are events and idle subscription removed and all level
        /// controls deleted.
        /// </summary>
        private void DisposeControls(bool disposing)
        {
            if(disposing)
            {
                UnregisterEvents();
                UnregisterIdleEvent();

                m_controlsManager.DeleteAllControls();
            }
        }

        /// <summary>
        /// True from StartDynamicPopulation until LastDynamicPopulationStep or
        /// StopDynamicPopulation sets NoneState.
        /// </summary>
        private bool IsDynamicPopulation
        {
            get
            {
                return (m_dynamicPopulationState != DynamicPopulationState.NoneState);
            }
        }

        private bool HasDynamicPopulationData
        {
            get {
                // Null before the first population and empty once every column has been rendered;
                // both count as no pending data.
                return m_dynamicPopulationColumns?.Any() ?? false;
            }
        }

        /// <summary>
        /// Both paths copy the levels with ToList, so later changes to the layout's list do not
        /// affect the columns still waiting to be rendered.
        /// </summary>
        private void PopulateControls()
        {
            m_sourcePathLabel.Text = Settings.ImportSettings.SourceName;

            //check if best run a continuous dynamic population or extensive full-scale (slooow at the start)
            if (IsDynamicPopulationRequired(Settings.ImportSettings.Layout.Levels))
            {
                //continuous dynamic population
                StartDynamicPopulation(Settings.ImportSettings.Layout.Levels.ToList(), m_controlsManager.DataControls.Any());
            }
            else //just repopulate the settings
            {
                //render whole data at once
                m_dynamicPopulationColumns = Settings.ImportSettings.Layout.Levels.ToList();
                // In this path the state stays NoneState and the progress bar is not shown; one
                // step renders every level in Replace mode.
                DynamicPopulationStep(isFirstStep: true, wholeDataAtOnce: true);
            }
        }

        /// <summary>
        /// Examples: 12 levels over 0 controls gives true; 3 over 0 gives a difference of 3 and a
        /// count under 10, so false; 9 over 7 gives false.
        /// </summary>
        private bool IsDynamicPopulationRequired(IEnumerable<DataColumn> dataColumns)
        {
            int sourceItemsCount = dataColumns.Count();
            int destinationItemsCount = m_controlsManager.DataControls.Count();

            // we're safe if sourceItemsCount < 10 (magic number)
            bool result = (Math.Abs(sourceItemsCount - destinationItemsCount) > c_dynamicDeltaLimit) || (sourceItemsCount >= c_dynamicLevelCountLimit);
            
            return result;
        }

        /// <summary>
        /// The first batch is rendered at once only when the caller asks; PopulateControls asks
        /// only when controls already exist, otherwise the first idle event runs the initialization
        /// step.
        /// </summary>
        private void StartDynamicPopulation(IEnumerable<DataColumn> dataColumns, bool initializationStepNow = true)
        {
            m_dynamicPopulationColumns = dataColumns;
            m_dynamicPopulationState = DynamicPopulationState.InitializationStepState;
            if(initializationStepNow)
            {
                m_dynamicPopulationState = InitDynamicPopulationStep();
            }
            RegisterIdleEvent();
        }

        /// <summary>
        /// Setting NoneState before unregistering makes any idle event still delivered do nothing
        /// but unregister.
        /// </summary>
        private void StopDynamicPopulation()
        {
            m_dynamicPopulationState = DynamicPopulationState.NoneState;
            UnregisterIdleEvent();
        }

        /// <summary>
        /// Each call performs exactly one step and stores the next state; NoneState does nothing.
        /// </summary>
        private void ProcessDynamicPopulationEvent()
        {
            switch(m_dynamicPopulationState)
            {
                case DynamicPopulationState.InitializationStepState:
                    m_dynamicPopulationState = InitDynamicPopulationStep();
                    break;

                case DynamicPopulationState.NextStepState:
                    m_dynamicPopulationState = NextDynamicPopulationStep();
                    break;

                case DynamicPopulationState.LastStepState:
                    m_dynamicPopulationState = LastDynamicPopulationStep();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The progress bar maximum is the number of columns left at the start, and the buttons are
        /// refreshed so they show the not-ready state during population.
        /// </summary>
        private DynamicPopulationState InitDynamicPopulationStep()
        {
            m_populatingProgressBar.Visible = true;
            m_populatingProgressBar.Value = 0;
            m_populatingProgressBar.Maximum = m_dynamicPopulationColumns.Count();

            UpdateControls();

            //render initial data
            if(!DynamicPopulationStep(isFirstStep: true))
            {
                // A first batch that consumed every column goes straight to the final step.
                return DynamicPopulationState.LastStepState;
            }

            return DynamicPopulationState.NextStepState;
        }

        private DynamicPopulationState NextDynamicPopulationStep()
        {
            //render subsequent star item
            if (!DynamicPopulationStep(isFirstStep: false))
            {
                return DynamicPopulationState.LastStepState;
            }

            return DynamicPopulationState.NextStepState;
        }

        /// <summary>
        /// Runs one idle event after the last batch; UpdateControls now sees no pending data and
        /// enables the buttons.
        /// </summary>
        private DynamicPopulationState LastDynamicPopulationStep()
        {
            //hide progress bar
            m_populatingProgressBar.Visible = false;

            UpdateControls();

            return DynamicPopulationState.NoneState;
        }

        /// <summary>
        /// Renders one batch from the front of m_dynamicPopulationColumns and returns whether
        /// columns remain. The first batch uses Replace to discard existing controls; later batches
        /// append.
        /// </summary>
        private bool DynamicPopulationStep(bool isFirstStep, bool wholeDataAtOnce = false)
        {
            bool result = true;

            using(new RAIIGuard(
                delegate()
                {
                    m_controlsManager.LayoutPanel.SuspendDrawing();
                },
                delegate()
                {
                    m_controlsManager.LayoutPanel.ResumeDrawing(false); ;
                    m_controlsManager.LayoutPanel.Parent.Invalidate();
                }))
            {
                int nextControlsCount = 0;
                if(!wholeDataAtOnce)
                {
                    int dataCount = 0;
                    // Cast requires every pending column to be a Level. With data counts 2, 1 and
                    // 3 the running totals are 3, 5 and 9, so two levels are taken; dataCount is a
                    // local captured by the delegate and restarts at 0 on each call.
                    nextControlsCount = m_dynamicPopulationColumns.Cast<Level>()
                        .TakeWhile(
                            delegate (Level levelColumn)
                            {
                                dataCount += 1 + ((levelColumn.Data?.Count() ?? 0));
                                return dataCount <= c_dynamicPopulationStep;
                            })
                        .Count();
                    // A single level whose cost alone exceeds the budget, such as one with 6 data
                    // items costing 7, would give 0, so at least one level is always taken.
                    nextControlsCount = Math.Max(nextControlsCount, 1);
                }
                else
                {
                    nextControlsCount = m_dynamicPopulationColumns.Count();
                }

                if(isFirstStep)
                {
                    // The scroll position is reset both before and after adding the first batch,
                    // because Replace replaces the controls and the panel would otherwise keep
                    // an offset from the previous set.
                    m_scrollPanel.AutoScrollPosition = Point.Empty;
                }

                m_controlsManager.AddDataControls(m_dynamicPopulationColumns.Take(nextControlsCount), isFirstStep ? AddControlsMode.Replace : AddControlsMode.Add) ;

                if (isFirstStep)
                {
                    // The panel hidden in Activate becomes visible once the first batch is in
                    // place.
                    m_controlsManager.LayoutPanel.Visible = true;
                    m_scrollPanel.AutoScrollPosition = Point.Empty;
                }

                //update progress bar
                m_populatingProgressBar.Increment(nextControlsCount);

                //reduce data
                m_dynamicPopulationColumns = m_dynamicPopulationColumns.Skip(nextControlsCount);

                // The remaining sequence is a lazy Skip over the copied list, so each step
                // re-enumerates from the start of that copy.
                result = m_dynamicPopulationColumns.Any();
            }

            return result;
        }

        /// <summary> 
        /// Clean Up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only when disposing and when the container exists.
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            // Page-level cleanup runs before the base class disposes the child controls.
            DisposeControls(disposing);

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldMappingPage));
            m_populatingProgressBar = new ProgressBar();
            m_levelsPanel = new TableLayoutPanel();
            m_addLevelButton = new Button();
            m_scrollPanel = new Panel();
            m_contentPanel = new TableLayoutPanel();
            m_filePanel = new TableLayoutPanel();
            m_pathHeaderLabel = new HeaderLabel();
            m_sourcePathLabel = new Label();

            m_levelsPanel.SuspendLayout();
            m_scrollPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_filePanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_populatingProgressBar
            // 
            resources.ApplyResources(m_populatingProgressBar, "m_populatingProgressBar");
            m_populatingProgressBar.Name = "m_populatingProgressBar";
            m_populatingProgressBar.Value = 25;
            // 
            // m_levelsPanel
            // 
            resources.ApplyResources(m_levelsPanel, "m_levelsPanel");
            m_levelsPanel.Controls.Add(m_addLevelButton, 0, 0);
            m_levelsPanel.Name = "m_levelsPanel";
            // 
            // m_addLevelButton
            // 
            resources.ApplyResources(m_addLevelButton, "m_addLevelButton");
            m_addLevelButton.Name = "m_addLevelButton";
            m_addLevelButton.UseVisualStyleBackColor = true;
            m_addLevelButton.Click += new EventHandler(OnAddLevel);
            // 
            // m_scrollPanel
            // 
            resources.ApplyResources(m_scrollPanel, "m_scrollPanel");
            m_scrollPanel.Controls.Add(m_levelsPanel);
            m_scrollPanel.Name = "m_scrollPanel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(m_filePanel, 0, 0);
            m_contentPanel.Controls.Add(m_scrollPanel, 0, 1);
            m_contentPanel.Name = "m_contentPanel";
            // 
            // m_filePanel
            // 
            resources.ApplyResources(m_filePanel, "m_filePanel");
            m_filePanel.Controls.Add(m_pathHeaderLabel, 0, 0);
            m_filePanel.Controls.Add(m_sourcePathLabel, 0, 2);
            m_filePanel.Name = "m_filePanel";
            //
            // m_pathHeaderLabel
            //
            resources.ApplyResources(m_pathHeaderLabel, "m_pathHeaderLabel");
            m_pathHeaderLabel.Name = "m_pathHeaderLabel";
            // 
            // m_sourcePathLabel
            // 
            resources.ApplyResources(m_sourcePathLabel, "m_sourcePathLabel");
            m_sourcePathLabel.Name = "m_sourcePathLabel";
            // 
            // FieldMappingPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_contentPanel);
            Controls.Add(m_populatingProgressBar);
            Name = "FieldMappingPage";

            m_levelsPanel.ResumeLayout(false);
            m_levelsPanel.PerformLayout();
            m_scrollPanel.ResumeLayout(false);
            m_scrollPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            m_filePanel.ResumeLayout(false);
            m_filePanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        #region fields

        /// <summary>
        /// Created before m_controlsManager, which receives it through its base constructor.
        /// </summary>
        private LevelsFactory m_controlsFactory;
        /// <summary>
        /// Owns the ordered level controls; DataControls order is the order in which levels are
        /// saved.
        /// </summary>
        private LevelsLayoutManager m_controlsManager;

        private IContainer components;
        private ProgressBar m_populatingProgressBar;
        private TableLayoutPanel m_levelsPanel;
        private Button m_addLevelButton;
        private Panel m_scrollPanel;

        /// <summary>
        /// Filled by InitializeReader and assigned to each level control in Build and Recycle.
        /// </summary>
        private List<ImportWizard.DataColumnInfo> m_accessibleColumns = new List<ImportWizard.DataColumnInfo>();

        /// <summary>
        /// Non-null only while subscribed to idle events for batched population.
        /// </summary>
        private IUIEvent m_uiIdleEvent;
        /// <summary>
        /// Non-null between RegisterEvents and UnregisterEvents.
        /// </summary>
        private IUIEvent m_uiApplicationStateEvent;

        /// <summary>
        /// Sheet chosen by SourceSheetIndex in InitializeReader; it is null when the index is out
        /// of range.
        /// </summary>
        private IGridReader m_reader;
        private Core.Commands.GridImportCommand.CellIndexCalcualtor m_calcualtor;
        /// <summary>
        /// Columns not yet rendered; each batch shortens it with Skip until it is empty.
        /// </summary>
        private IEnumerable<DataColumn> m_dynamicPopulationColumns;
        /// <summary>
        /// Current step of the batched population cycle; NoneState when no population is running.
        /// </summary>
        private DynamicPopulationState m_dynamicPopulationState;
        private HeaderLabel m_pathHeaderLabel;
        private Label m_sourcePathLabel;
        private TableLayoutPanel m_contentPanel;
        private TableLayoutPanel m_filePanel;
        #endregion

        #endregion
    }
}
