/*
 * Lets the user choose whether imported data goes into the active map's selected topic or into a
 * new map, and stores that choice in Settings.Mode. UpdateData copies the choice between the radio
 * buttons and Settings in either direction, and ValidateData then opens or picks the data source
 * and asks the ImportWizard to create or select the target map. RegisterEvents subscribes to map
 * load, close and selection events and to UI enabled-state changes, and their handlers queue
 * UpdateControls on the UI thread. UpdateControls enables or forces the buttons depending on
 * whether the active map can take the import. UnregisterEvents detaches and disposes those
 * subscriptions and clears the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.UI.Wizard.ImportPages.Controls;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages
{
    public partial class ImportLocationPage : ImportBasePage
    {
        /// <summary>
        /// Subscription to map load, close and selection-change events; null before RegisterEvents
        /// and after UnregisterEvents.
        /// </summary>
        private IMapEvent m_mapStateTrakingEvent;
        /// <summary>
        /// Subscription to UI enabled-state changes, with the same lifetime as the map
        /// subscription.
        /// </summary>
        private IUIEvent m_uiApplicationStateEvent;

        public ImportLocationPage()
        {
            InitializeComponent();
            InitializeResources();
        }

        public override void Activate(bool activate)
        {
            base.Activate(activate);
        }

        /// <summary>
        /// When save is true, the checked button is written to Settings.Mode and the method returns
        /// without refreshing anything. Otherwise the buttons are set from Settings.Mode,
        /// UpdateControls may then override that choice when the active map cannot take the import,
        /// and the wizard buttons are reset. A mode other than NewMap or SelectedTopic leaves the
        /// buttons as they were.
        /// </summary>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            if (save)
            {
                var isSelect = m_selectedTopicButton.Checked;
                Settings.Mode = isSelect ? ImportWizardMode.SelectedTopic : ImportWizardMode.NewMap;
                return;
            }

            var mode = Settings.Mode;
            if (mode == ImportWizardMode.NewMap)
            {
                m_selectedTopicButton.Checked = false;
                m_newMapButton.Checked = true;
            }
            else if (mode == ImportWizardMode.SelectedTopic)
            {
                m_selectedTopicButton.Checked = true;
                m_newMapButton.Checked = false;
            }
            UpdateControls();
            UpdateWizardControls();
        }

        /// <summary>
        /// Returns true without doing anything when the parent form is not an ImportWizard. If the
        /// settings name an existing source, its reader is initialised; otherwise a file dialog
        /// opens in the initial folder. Only if that succeeds is a new map created or the current
        /// map selected, following the radio buttons. Any exception is logged and becomes false.
        /// </summary>
        public override bool ValidateData(Elnerex.UI.Controls.Wizard.Wizard.ValidationReason validationReason)
        {
            var res = true;
            try
            {
                var wizard = ParentForm as ImportWizard;
                if (wizard != null)
                {
                    res = Settings.ImportSettings.IsSourceExists ? 
                        wizard.InitializeSourceReader(Settings.ImportSettings.SourcePlaceId, Settings.ImportSettings.SourcePath, Settings.ImportSettings.SourceName, true) : 
                        wizard.ShowSelectFileDialog(Settings.ImportSettings.SourceInitialFolder);
                    if (res)
                        res = m_newMapButton.Checked ? wizard.CreateNewMap(false) : wizard.SelectCurrentMap(false);
                }
            }
            catch (Exception e)
            {
                Settings.Logger?.LogException(e);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// The event source is disposed at once, and BeginInvoke queues the refresh on the page's
        /// UI thread. Only a selection change asks UpdateControls to switch to the selected-topic
        /// option.
        /// </summary>
        private void OnMapTracking(MapEvents mapEvent, bool isBefore, IDisposable eventSource)
        {
            if (eventSource != null)
                eventSource.Dispose();

            const MapEvents selectMap = MapEvents.mmEventMapSelectionStateModifyAfter;
            BeginInvoke(new Action(() =>
            {
                UpdateControls(mapEvent == selectMap);
            }));
        }

        private void OnApplicationState(UIEvents uiEvent)
        {
            BeginInvoke(new Action(() =>
            {
                UpdateControls();
            }));
        }

        /// <summary>
        /// Each factory comes from casting Settings.Application. When the cast or the build returns
        /// null, that subscription is skipped without error.
        /// </summary>
        internal override void RegisterEvents()
        {
            {
                var mapEventFactory = Settings.Application as IMapEventsFactory;
                if (mapEventFactory != null)
                {
                    const MapEvents mapEvents =
                        MapEvents.mmEventMapLoadAfter |
                        MapEvents.mmEventMapCloseAfter |
                        MapEvents.mmEventMapSelectionStateModifyAfter;
                    m_mapStateTrakingEvent = mapEventFactory.BuildMapEvent(mapEvents, true, true);
                    if (m_mapStateTrakingEvent != null)
                    {
                        m_mapStateTrakingEvent.Event += OnMapTracking;
                    }
                }
            }
            {
                var uiEventFactory = Settings.Application as IUIEventsFactory;
                if (uiEventFactory != null)
                {
                    m_uiApplicationStateEvent = uiEventFactory.BuildUIEvent(UIEvents.mmEventUIEnabledStateChanged);
                    if (m_uiApplicationStateEvent != null)
                    {
                        m_uiApplicationStateEvent.Event += OnApplicationState;
                    }
                }
            }

            base.RegisterEvents();
        }

        /// <summary>
        /// Handlers are detached before each subscription is disposed, and the fields are cleared
        /// so a repeated call skips them.
        /// </summary>
        internal override void UnregisterEvents()
        {
            if (m_mapStateTrakingEvent != null)
            {
                m_mapStateTrakingEvent.Event -= OnMapTracking;
                m_mapStateTrakingEvent.Dispose();
                m_mapStateTrakingEvent = null;
            }
            if (m_uiApplicationStateEvent != null)
            {
                m_uiApplicationStateEvent.Event -= OnApplicationState;
                m_uiApplicationStateEvent.Dispose();
                m_uiApplicationStateEvent = null;
            }

            base.UnregisterEvents();
        }

        private void InitializeResources()
        {
        }

        /// <summary>
        /// The selected-topic option is usable only when the application has at least one map,
        /// there is an editable, non-flowchart active map that passes DataUtils.IsMapSupported, and
        /// the product is ready. If that option is checked but not supported, NewMap is forced. The
        /// flag lets a supported map pull the choice back from NewMap.
        /// </summary>
        private void UpdateControls(bool autoSwitchToSelectedTopic = false)
        {
            IEnumerable<IMapReader> maps = null;
            IMapReader map = null;
            try
            {
                maps = Settings.Application?.Maps;
                var hasMaps = maps != null && maps.Any();
                if (hasMaps)
                    map = Settings.Application.ActiveMap;
                var isMapSupported = hasMaps && map != null && map.Editable &&
                    !(map?.Flowchart ?? true) && DataUtils.IsMapSupported(map);
                m_selectedTopicButton.Enabled = isMapSupported && IsProductReady;
                m_newMapButton.Enabled = IsProductReady;
                if (m_selectedTopicButton.Checked && !isMapSupported)
                {
                    m_selectedTopicButton.Checked = false;
                    m_newMapButton.Checked = true;
                    return;
                }
                if (autoSwitchToSelectedTopic && m_newMapButton.Checked && isMapSupported)
                {
                    m_selectedTopicButton.Checked = true;
                    m_newMapButton.Checked = false;
                }
            }
            finally
            {
                // The map readers fetched from the application, including the active one, are
                // disposed here even when a check throws.
                maps?.ForEach(m => m.Dispose());
                map?.Dispose();
            }
        }

        /// <summary>
        /// On this page only Next is shown, and it is enabled only when the product is ready. The
        /// guard suspends layout on the wizard and its navigator before the button changes and
        /// resumes it when the block ends.
        /// </summary>
        private void UpdateWizardControls()
        {
            using (new Elnerex.UI.RAIIGuard(
                () =>
                {
                    ParentWizard.SuspendLayout();
                    ParentWizard.Navigator.SuspendLayout();
                },
                () =>
                {
                    ParentWizard.ResumeLayout();
                    ParentWizard.Navigator.ResumeLayout();
                }))
            {
                ParentWizard.BackButton.Visible = false;
                ParentWizard.CancelButton.Visible = false;
                ParentWizard.FinishButton.Visible = false;
                ParentWizard.NextButton.Visible = true;

                ParentWizard.BackButton.Enabled = false;
                ParentWizard.CancelButton.Enabled = false;
                ParentWizard.FinishButton.Enabled = false;
                ParentWizard.NextButton.Enabled = IsProductReady;
            }
        }
    }
}
