using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of Ribbons: the Database Linker group (browse, manage, add connection, configure per connection).
    internal partial class Ribbons
    {
        private void Initialize()
        {
            string system = _application.GetPath(MmDirectory.mmDirectorySystem);

            _browseLarge = AddCommand(DatabaseLinker.UriCommandBrowseDatabasesLarge, Properties.Resources.CommandTaskPane, system + DatabaseLinker.ImagePathCommandBrowseDatabasesLarge);
            _browseLarge.UpdateState += _browse_UpdateState;
            _browseLarge.Click += _browse_Click;
            _browse = AddCommand(DatabaseLinker.UriCommandBrowseDatabases, Properties.Resources.CommandTaskPaneButton, system + DatabaseLinker.ImagePathCommandBrowseDatabases);
            _browse.UpdateState += _browse_UpdateState;
            _browse.Click += _browse_Click;
            _manage = AddCommand(DatabaseLinker.UriCommandManageConnections, Properties.Resources.CommandManageConnections, system + DatabaseLinker.ImagePathCommandBrowseDatabases);
            _manage.UpdateState += _manage_UpdateState;
            _manage.Click += _manage_Click;
            _add = AddCommand(DatabaseLinker.UriCommandAddConnection, Properties.Resources.CommandAddConnecton, system + DatabaseLinker.ImagePathCommandBrowseDatabases);
            _add.UpdateState += _add_UpdateState;
            _add.Click += _add_Click;
            _configure = AddCommand(DatabaseLinker.UriCommandConfigureConnection, Properties.Resources.CommandConfigureConnection, system + DatabaseLinker.ImagePathControlStripRelation);
            _configure.UpdateState += _configure_UpdateState;

            _ribbonInsert = _application.Ribbon.Tabs.FindRibbonTab(MmRibbonTab.mmRibbonTabTopic);
            _ribbonGroupMap = _ribbonInsert.Groups.Add(_ribbonInsert.Groups.Count, Properties.Resources.StringsRibbonGroupDatabaseLinker, __databaseGroupUri, system + DatabaseLinker.ImagePathCommandBrowseDatabases);
            // The drop-down of the browse button holds browse, manage, add and, in slot 4, the configure
            // entry that UpdateConnections replaces.
            _databases = _ribbonGroupMap.GroupControls.AddTwoPartButton(_browseLarge);
            ((IControls)_databases.Controls).AddButton(_browse, 1);
            ((IControls)_databases.Controls).AddButton(_manage, 2);
            ((IControls)_databases.Controls).AddButton(_add, 3);
            ((IControls)_databases.Controls).AddButton(_configure, 4);

            finishedLoading = true;
        }

        private Command AddCommand(string uri, string caption, string imagePath)
        {
            Command command = _application.Commands.Add(DatabaseLinker.AddInName, uri);
            command.Caption = caption;
            command.ToolTip = caption;
            command.ImagePath = imagePath;
            command.LargeImagePath = imagePath;
            return command;
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    foreach (CommandConfiguration command in _commands)
                        command.Dispose();
                    _commands.Clear();
                    if (_ribbonGroupMap != null)
                        _ribbonGroupMap.Delete();
                    foreach (Command command in new[] { _browseLarge, _browse, _manage, _add, _configure })
                    {
                        if (command != null)
                        {
                            command.Delete();
                            Utility.Release(command);
                        }
                    }
                    Utility.Release(_ribbonGroupMap);
                    Utility.Release(_ribbonInsert);
                }
            }
            disposed = true;
        }
    }
}
