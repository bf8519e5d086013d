using System;
using Elnerex.MindManager.Interop;

namespace MindManagerViewer
{
    public partial class ApplicationHelper
    {
        /// <summary>
        /// Adds the viewer's settings page to the host's options; the host fills it (InitializeData) before it
        /// shows it and hands it back (Submit) when the user confirms.
        /// </summary>
        public void AddSettingsPane()
        {
            _settingsTab = new Settings();
            _settingsPane = _app.OptionPanes.Add(_settingsTab.Handle.ToInt32(), Utility.GetResourceString("ViewerBrowserSett"), AllForms.ICON_BROWSER_PATH);
            _settingsPane.InitializeData += settingsPane_InitializeData;
            _settingsPane.Submit += settingsPane_Submit;
        }

        private void RemoveSettingsPaneHandler()
        {
            if (_settingsPane != null)
            {
                _settingsPane.InitializeData -= settingsPane_InitializeData;
                _settingsPane.Submit -= settingsPane_Submit;
            }
        }
    }
}
