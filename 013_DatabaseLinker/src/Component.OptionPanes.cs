using System;
using Interop = Elnerex.MindManager.Interop;
using Elnerex;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    // Second half of Component: the option pane and the disposal of what the constructor built.
    internal partial class Component
    {
        /// <summary>
        /// Method for creating the option pane and the OptionPane object
        /// </summary>
        private void AddOptionPanes()
        {
            optionPane = new OptionPane(application);
            _optionPane = application.OptionPanes.Add((int)optionPane.Handle, Resources.OptionPaneCaption, application.GetPath(Interop.MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathTaskPane);
            _optionPane.InitializeData += _optionPane_InitializeData;
            _optionPane.Submit += _optionPane_Submit;
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    foreach (ConfigurationMap configurationMap in configurationMaps.ToArray())
                        configurationMap.Dispose();
                    configurationMaps.Clear();
                    foreach (BusinessType businessType in businessTypes.ToArray())
                        businessType.Dispose();
                    businessTypes.Clear();

                    _events.Dispose();
                    _commands.Dispose();
                    ribbon.Dispose();
                    _controlStrips.Dispose();

                    if (_taskPane != null && _taskPane.IsValid)
                        _taskPane.Delete();
                    Utility.Release(_taskPane);
                    _taskPane = null;
                    taskPane.Dispose();

                    if (_optionPane != null && _optionPane.IsValid)
                        _optionPane.Delete();
                    Utility.Release(_optionPane);
                    _optionPane = null;
                    optionPane.Dispose();
                }
            }
            disposed = true;
        }
    }
}
