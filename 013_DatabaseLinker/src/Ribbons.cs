/*
 * Manages the host's ribbon entries for databases: commands to browse, manage, add and configure
 * connections. It holds one CommandConfiguration per connection. UpdateConnections rebuilds slot 4
 * of the databases control: a popup with one button per connection when connections exist and
 * editing is allowed, otherwise the single configure command. The UpdateState and Click handlers
 * read the product expiry state, the registry edit flag, and the task pane and option pane held by
 * the Component instance.
 */
using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal partial class Ribbons : IDisposable
    {
        #region Constant Fields

        private const string __databaseGroupUri = "http://www.elnerex.com/MindManager/Ribbon/2007/DatabasesGroup";

        #endregion
        #region Read/Write/Volatile Fields

        private Application                 _application					= null;
        private Component                   _component                      = null;

        private ribbonTab                   _ribbonInsert					= null;
        private RibbonGroup                 _ribbonGroupMap					= null;
        private Command                     _browseLarge					= null;
        private Command                     _browse					        = null;
        private Command						_manage					        = null;
        private Command                     _add                            = null;
        private Command                     _configure                      = null;
        private Control                     _connections                    = null;
        private Control                     _databases                      = null;

        /// <summary>
        /// One command per listed connection; disposed and cleared on every rebuild.
        /// </summary>
        private System.Collections.Generic.List<CommandConfiguration> _commands;

        public bool                         finishedLoading                 = false;

        private bool                        disposed;
        
        #endregion
        #region Constructors and Descructors

        /// <summary>
        /// The commands list is created before Initialize runs.
        /// </summary>
        public Ribbons(Application application, Component component)
        {
            this._application = application;
            this._component = component;
            this._commands = new System.Collections.Generic.List<CommandConfiguration>();

            Initialize();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Disposes all per-connection commands, then deletes whatever sits at index 4 of the
        /// databases control and releases the popup. It then inserts the replacement at the same
        /// index 4, so the control at that index must always be the connections entry.
        /// </summary>
        public void UpdateConnections()
        {
            foreach (CommandConfiguration command in this._commands)
            {
                command.Dispose();
            }
            if (this._commands != null)
            {
                this._commands.Clear();
            }

            this._databases.Controls[4].RemoveAllItems();
            this._databases.Controls[4].Delete();
            Utility.Release(this._connections);
            this._connections = null;

            if (Component.connections.Count > 0 && Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections))
            {
                // Each connection becomes a CommandConfiguration built from its uri and name,
                // added at position 0 of the popup and kept for later disposal.
                this._connections = ((IControls)this._databases.Controls).AddPopupMenu(Properties.Resources.CommandConfigureConnection, 4);

                foreach (Connection con in Component.connections)
                {
                    CommandConfiguration command = new CommandConfiguration(con.uri, con.name);
                    ((IControls)this._connections.Controls).AddButton(command.Command, 0);
                    this._commands.Add(command);
                }
            }
            else
            {
                ((IControls)this._databases.Controls).AddButton(this._configure, 4);
            }
        }

        #region Events

        /// <summary>
        /// Browsing is enabled unless the product is expired; the checked state follows the task
        /// pane's visibility only when the pane exists and is valid, otherwise pChecked is left
        /// unchanged.
        /// </summary>
        private void _browse_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = ! this._application.GetProductExpired();

            if (_component._taskPane?.IsValid ?? false)
            {
                pChecked = pEnabled && _component._taskPane.Visible;
            }
        }

        /// <summary>
        /// Toggles the task pane and reapplies the tab setting each time.
        /// </summary>
        private void _browse_Click()
        {
            if (_component._taskPane?.IsValid ?? false)
            {
                _component._taskPane.Visible = !_component._taskPane.Visible;
                _component._taskPane.TabVisible = Component.settings.ShowTaskPaneTab;
            }
        }

        private void _manage_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = true;
        }

        /// <summary>
        /// Shows the option pane only when it exists and is valid.
        /// </summary>
        private void _manage_Click()
        {
            if ((_component._optionPane?.IsValid ?? false))
            {
                _component._optionPane.Show();
            }
        }

        /// <summary>
        /// This command is always shown disabled.
        /// </summary>
        private void _configure_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = false;
        }

        /// <summary>
        /// Adding is allowed only while the registry edit flag is set.
        /// </summary>
        private void _add_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
        }

        private void _add_Click()
        {
            DialogConnections dlg = new DialogConnections();

            dlg.ShowDialog();
        }
        #endregion

        #region IDisposable-Pattern

        /// <summary>
        /// Calls Dispose(true) and suppresses finalization, so the cleanup runs only through this
        /// path.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
    }
}
