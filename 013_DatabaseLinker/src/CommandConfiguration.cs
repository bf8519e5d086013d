using System;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal partial class CommandConfiguration : IDisposable
    {
        /// <summary>
        /// This is the mindmanager application.
        /// </summary>
        private readonly Application _application;

        /// <summary>
        /// Created in Initialize; Dispose deletes it from the host and releases this COM object.
        /// </summary>
        private Command _command;

        private string _uri;

        private string _caption;

        public Command Command
        {
            get { return _command; }
        }

        /// <summary>
        /// Constructor for command all business type identifiers.
        /// </summary>
        /// <param name="uri">Describes the uri of the command.</param>
        /// <param name="caption">Describes the caption of the command.</param>
        public CommandConfiguration(string uri, string caption)
        {
            // The application comes from Component rather than a parameter, so
            // Component.application must be set before this constructor runs.
            _application = Component.application;

            _uri = uri;
            _caption = caption;

            Initialize();
        }

        /// <summary>
        /// Gets whether the command is currently enabled.
        /// </summary>
        /// <param name="pEnabled">Returns true/false to indicate whether the command is enabled.</param>
        /// <param name="pChecked">does noting.</param>
        private void _command_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            // Enabled only when the registry key allowing connection edits is set, not on the
            // product-expiry check the other commands use.
            pEnabled = Elnerex.Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
        }

        /// <summary>
        /// Executes the command when the command is clicked.
        /// </summary>
        private void _command_Click()
        {
            // The form is only constructed here, so any display must happen inside the
            // ConfigurationMap constructor.
            ConfigurationMap info = new ConfigurationMap(_uri);
        }

        /// <summary>
        /// Disposes of the class.
        /// </summary>
        public void Dispose()
        {
            // The ribbon menu is rebuilt with new commands of the same names, so the old ones leave the host.
            _command.Delete();
            Elnerex.Utility.Release(_command);
            GC.SuppressFinalize(this);
        }
    }
}
