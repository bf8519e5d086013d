/*
 * Shows a modal dialog that creates a new database connection or edits a copy of an existing one.
 * The constructor fills the type combo from the shared schema list. Initialize then restores the
 * stored username and password and selects the saved type and database, and selecting the type
 * runs the type-change handler, which sets labels and visible fields from wildcards in the
 * schema's connection string. Picking a source, verifying credentials and testing the connection
 * each start a worker thread that marshals straight back to the UI thread through Invoke, while
 * DisableControls locks the form and raises _isRunning. On OK, FormClosing validates the fields
 * and warns about an untested new connection, then writes the credentials to the registry; for a
 * new connection it also adds, saves and broadcasts the connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.AccessControl;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    /// <summary>
    /// The form only works on its own copy of the connection. For an edit, nothing here writes that
    /// copy back to the shared list, so the caller reads the result from the Connection property.
    /// </summary>
    internal class DialogConnections : System.Windows.Forms.Form
    {
        // Help Id
        private const int __helpIdTestConnection = 151694;
        /// <summary>
        /// Passed to the host application's ShowHelp when the form raises HelpRequested. The id
        /// above is used instead when the help label is clicked.
        /// </summary>
        private const int __helpIdDialogConnection = 151690;

        /// <summary>
        /// Host application object, used for the file and folder pickers and for showing help
        /// topics.
        /// </summary>
        private readonly Elnerex.MindManager.Interop.Application _application;
        /// <summary>
        /// After Initialize this is either a new Connection or a clone of the one passed in. The
        /// handlers write server, database and type into it as the user picks them, and FormClosing
        /// stamps name, enabled state and uri onto it.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// The currently selected schema type. Its connectionString is searched for wildcards to
        /// decide which fields are shown and which validations apply, and its serverType chooses
        /// the source label and the picker.
        /// </summary>
        private SchemaType _schemaType;
        /// <summary>
        /// Holds the most recently started worker, so FormClosing can abort it if the user confirms
        /// closing while _isRunning is set.
        /// </summary>
        private System.Threading.Thread thread;
        /// <summary>
        /// _isValid is set when the database query returned a non-null list. _isRunning is true
        /// between DisableControls(true) and DisableControls(false). _isNew means the constructor
        /// got null. _isLoaded marks that a saved connection's settings were reloaded once.
        /// _ConnectionTested holds the last Verify result and is cleared whenever source, database
        /// or credentials change.
        /// </summary>
        private System.Boolean _isValid, _isRunning, _isNew, _isLoaded, _ConnectionTested;
        
        /// <summary>
        /// Returns the working copy, never the instance that was passed to the constructor.
        /// </summary>
        public Connection Connection
        {
            get { return _connection; }
        }

        /// <summary>
        /// Opens the dialog in add mode, because Initialize treats a null connection as new.
        /// </summary>
        public DialogConnections() : this(null) 
        { }

        /// <summary>
        /// Opens the dialog in edit mode. The given object is cloned in Initialize, so cancelling
        /// the dialog leaves it unchanged.
        /// </summary>
        public DialogConnections(Connection connection) 
        {
            // Controls must exist before InitializeRessources sets their texts and colors, and
            // Initialize runs last because it fills and selects those controls.
            InitializeComponent();
            InitializeRessources();
            // Taken from the shared component state rather than passed in, so the dialog can only
            // be built after that state is set.
            _application = Component.application;
            _connection = connection;
            Initialize();
        }

        /// <summary>
        /// Thread entry point for loading databases. The body it calls marshals itself onto the UI
        /// thread, so the query itself runs there while this worker waits inside Invoke.
        /// </summary>
        private void LoadDatabases()
        {
            ShowDatabases();
        }

        /// <summary>
        /// Thread entry point for the connection test. It uses the same Invoke marshalling as
        /// LoadDatabases.
        /// </summary>
        private void VerifyConnection()
        {
            Verify();
        }

        /// <summary>
        /// Builds the initial state. Selecting the saved type here triggers the type handler, so
        /// server, labels and the database list are filled before the saved database is looked up.
        /// </summary>
        private void Initialize()
        {
            // The items are SchemaType objects, and SetSelectedSchema and the type handler rely on
            // that when they cast SelectedItem.
            comboBox_Type.Items.AddRange(Component.schemaTypes.ToArray());
            // With no schema types the combo stays disabled, and ApplyUserRights can only keep it
            // that way.
            comboBox_Type.Enabled = comboBox_Type.Items.Count > 0;
            // Must be read before the next lines replace _connection, because a null argument is
            // what marks add mode.
            _isNew = _connection == null;
            // Title
            this.Text = _isNew ? global::DatabaseLinker.Properties.Resources.DialogConnectionTilteAdd : global::DatabaseLinker.Properties.Resources.DialogConnectionTitleEdit;
            // Type
            _schemaType = _isNew ? new SchemaType() : SchemaType.GetSchemaType(_connection.type);
            // The schema type on the previous line was looked up from the caller's type first.
            // Here the caller's object is swapped for a clone, so every later edit touches only
            // the copy.
            _connection = _isNew ? new Connection() : (Connection)_connection.Clone();
            // Hide Elements for an new generic connection
            HideUiElements();
            // Username & Password
            if (_connection.uri != string.Empty)
            {
                // Credentials are keyed by the connection uri with the UriConnection prefix and
                // its dot removed. A uri of the form prefix + "." + hash leaves just the hash. New
                // connections have an empty uri and skip this step.
                textBox_Username.Text = Elnerex.Utility.LoadFromReg(_connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty), DatabaseLinker.RegistryUsername);
                // Uses the same key as the username, with a different value name.
                textBox_Password.Text = Elnerex.Utility.LoadFromReg(_connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty), DatabaseLinker.RegistryPassword);
            }
            // Type
            SetSelectedSchema(_connection.type);
            // Databases
            if (_isValid)                
                SetSelectedDatabase(_connection.database);
            // Name
            textBox_ConnectionName.Text = _isNew ? global::DatabaseLinker.Connection.GetConnectionName(global::DatabaseLinker.Properties.Resources.StringsConnection) : _connection.name;
            // Server
            textBox_Server.Text = _connection.server;
            // Userrights
            ApplyUserRights();
        }

        /// <summary>
        /// Uses AND with each control's current state, so this can only disable controls and never
        /// enables one. The server text box, the credential fields and the OK and test buttons are
        /// not affected.
        /// </summary>
        private void ApplyUserRights()
        {
            // A false value locks name, type, source picker, verify and database selection, which
            // leaves the connection effectively read-only apart from credentials.
            System.Boolean allow = Elnerex.Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
            
            textBox_ConnectionName.Enabled = textBox_ConnectionName.Enabled && allow;
            comboBox_Type.Enabled = comboBox_Type.Enabled && allow;
            button_ServerOK.Enabled = button_ServerOK.Enabled && allow;
            button_Verify.Enabled = button_Verify.Enabled && allow;
            comboBox_Databases.Enabled = comboBox_Databases.Enabled && allow;
        }

        /// <summary>
        /// Chooses the fields from the placeholders present in the schema's connection string. For
        /// example, a string with only server and database wildcards hides both credential fields
        /// and the verify button but shows the database combo.
        /// </summary>
        private void HideUiElements()
        {
            System.Boolean hasUsername = _schemaType.connectionString.Contains(DatabaseLinker.WildcardUsername) == true;
            System.Boolean hasPassword = _schemaType.connectionString.Contains(DatabaseLinker.WildcardPassword) == true;
            System.Boolean hasDatabase = _schemaType.connectionString.Contains(DatabaseLinker.WildcardDatabase) == true;
            
            // Username
            textBox_Username.Visible = hasUsername;
            label_Username.Visible = hasUsername;
            // Enabled is kept equal to visibility because button_ServerOK_Click tests the Enabled
            // state of the credential fields to decide whether credentials are required.
            textBox_Username.Enabled = hasUsername;
            // Password
            textBox_Password.Visible = hasPassword;
            label_Password.Visible = hasPassword;
            textBox_Password.Enabled = hasPassword;            
            // Verify
            button_Verify.Visible = hasUsername || hasPassword;
            // Database
            comboBox_Databases.Visible = hasDatabase;
            label_Database.Visible = hasDatabase;
        }
        
        /// <summary>
        /// Exactly one label text applies per server type. A type that matches none of them keeps
        /// the previous text, which starts as the generic source text set in InitializeRessources.
        /// FormClosing and the test button reuse this label text in their empty-source warning.
        /// </summary>
        private void SetServerText()
        {
            if (_schemaType.serverType == ServerType.File)
            {
                label_Server.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionSourceFile;
            }

            if (_schemaType.serverType == ServerType.Folder)
            {
                label_Server.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionSourceFolder;
            }

            if (_schemaType.serverType == ServerType.Server)
            {
                label_Server.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionSourceServer;
            }

            if (_schemaType.serverType == ServerType.DataSource)
            {
                label_Server.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionSource;
            }
        }

        /// <summary>
        /// Finds the combo item whose uri equals the saved type. An empty uri or no match leaves
        /// the combo unselected, and then the type handler never runs.
        /// </summary>
        private void SetSelectedSchema(System.String uri)
        {
            if (uri != string.Empty)
            {
                foreach (SchemaType schema in comboBox_Type.Items)
                {
                    if (schema.uri == uri)
                    {
                        comboBox_Type.SelectedItem = schema;
                        // Setting SelectedItem from code does not raise SelectionChangeCommitted,
                        // the event this handler is wired to, so it is called directly.
                        comboBox_Type_SelectedIndexChanged(comboBox_Type, new System.EventArgs());
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Looks for an exact string match among the loaded database names. It only runs when a
        /// type is selected and a name was saved.
        /// </summary>
        private void SetSelectedDatabase(System.String name)
        {
            if (comboBox_Type.SelectedIndex != -1 && name != string.Empty)
            {
                foreach (System.String database in comboBox_Databases.Items)
                {
                    if (database == name)
                    {
                        comboBox_Databases.SelectedItem = database;
                        // Called directly for the same reason as in SetSelectedSchema. It copies
                        // the name into _connection and clears the tested flag.
                        comboBox_Databases_SelectedIndexChanged(comboBox_Databases, new System.EventArgs());
                        break;
                    }
                }

                // An empty list means the query found no databases. In that case nothing is
                // selected either, so both warnings appear one after the other.
                if (comboBox_Databases.Items.Count == 0)
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionNoDatabaseFound);

                if (comboBox_Databases.SelectedIndex == -1)
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionNoDefinedDatabase);
            }
        }

        /// <summary>
        /// Passing true locks the editable controls and shows the wait cursor. Passing false
        /// unlocks them, and then ApplyUserRights narrows them again to what the registry key
        /// allows. The server text box is not touched here.
        /// </summary>
        private void DisableControls(System.Boolean disable)
        {
            // FormClosing reads this flag to ask whether a worker should be aborted.
            _isRunning = disable;
            this.Cursor = disable ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
            comboBox_Databases.Enabled = !disable;
            comboBox_Type.Enabled = !disable;
            button_ServerOK.Enabled = !disable;
            button_OK.Enabled = !disable;
            button_Verify.Enabled = !disable;
            button_testConnection.Enabled = !disable;
            textBox_ConnectionName.Enabled = !disable;
            // The credential fields come back only when the schema's connection string uses them,
            // which matches what HideUiElements showed.
            textBox_Username.Enabled = !disable && _schemaType.connectionString.Contains(DatabaseLinker.WildcardUsername);
            textBox_Password.Enabled = !disable && _schemaType.connectionString.Contains(DatabaseLinker.WildcardPassword);
            // Without this call, unlocking would enable fields that the user rights are meant to
            // keep disabled.
            if (!disable)
                ApplyUserRights();
        }

        /// <summary>
        /// Fills the database combo by querying the schema for database names with the credentials
        /// currently typed in.
        /// </summary>
        private void ShowDatabases()
        {
            // From a worker thread the call is re-sent to the UI thread, and the worker blocks
            // until it returns. Called from the type handler, it is already on the UI thread and
            // runs directly.
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Windows.Forms.MethodInvoker(ShowDatabases));
            }
            else
            {
                DisableControls(true);

                // Without a source nothing is queried, and both the list and _isValid stay as they
                // were.
                if (_connection.server != string.Empty)
                {
                    comboBox_Databases.Items.Clear();
                    // The placeholder is a DefaultComboBoxItem, which the database selection
                    // handler ignores, so it is never taken as a database name.
                    comboBox_Databases.SelectedIndex = comboBox_Databases.Items.Add(new DefaultComboBoxItem(global::DatabaseLinker.Properties.Resources.StringsLoadingDatabases));

                    // The database is cleared on a clone, so the query is not limited to one
                    // database and _connection keeps its current choice.
                    Connection thisConnection = (Connection)_connection.Clone();
                    // Verify for all databases
                    thisConnection.database = "";

                    // Passes the typed username and password, not the values stored in the
                    // registry, so new credentials can be tried before saving.
                    object[] databases = DataLayer.GetSchemaWithRestrictions(new DataObject(thisConnection, _schemaType, DatabaseLinker.SchemaTypeDatabases)
                    {
                        username = textBox_Username.Text,
                        password = textBox_Password.Text
                    });
                    // Only null counts as failure. An empty array is valid but leaves the combo
                    // empty.
                    _isValid = databases != null;
                    
                    // Clearing again removes the loading placeholder before the results are added.
                    comboBox_Databases.Items.Clear();
                    if (_isValid)
                        comboBox_Databases.Items.AddRange(databases); 
                }

                DisableControls(false);
                // DisableControls(false) re-enables the controls the user rights allow, so the database
                // combo is then narrowed to enabled only when there is something to pick.
                comboBox_Databases.Enabled = comboBox_Databases.Enabled && comboBox_Databases.Items.Count > 0;
            }
        }

        /// <summary>
        /// Tests _connection as it stands, including its selected database, using the tables schema
        /// request and the typed credentials. The result goes into _ConnectionTested and the status
        /// label.
        /// </summary>
        private void Verify()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Windows.Forms.MethodInvoker(Verify));
            }
            else
            {
                DisableControls(true);

                label_ConnectionStatus.Text = global::DatabaseLinker.Properties.Resources.StringsVerifyConnection;            

                DataObject dataObject = new DataObject(_connection, _schemaType, DatabaseLinker.SchemaTypeTables);
                dataObject.username = textBox_Username.Text;
                dataObject.password = textBox_Password.Text;

                // FormClosing reads this to decide whether to ask about saving a new connection
                // that was never tested.
                _ConnectionTested = DataLayer.TestConnection(dataObject);

                // On failure the help label shows an info image, and clicking it opens the
                // test-connection help topic.
                if (!_ConnectionTested)
                    label_Help.Image = DatabaseLinker.InfoButton;

                label_ConnectionStatus.Text = _ConnectionTested ? global::DatabaseLinker.Properties.Resources.StringsConnectionValid : global::DatabaseLinker.Properties.Resources.StringsConnectionInvalid;

                DisableControls(false);
            }
        }

        /// <summary>
        /// Runs on every close. It first deals with a running worker, then validates if OK was
        /// pressed, then confirms an untested new connection, and finally commits.
        /// </summary>
        private void DialogConnections_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // If the user confirms, the worker is aborted. Otherwise the close is cancelled.
            if (_isRunning)
            {
                if (Elnerex.Utility.ShowQuestion(global::DatabaseLinker.Properties.Resources.ErrorConnectionServer) == System.Windows.Forms.DialogResult.OK)
                {
                    thread.Abort();
                }
                else
                {
                    e.Cancel = true;
                }
            }

            // The checks run in order and stop at the first failure, which shows one warning and
            // keeps the dialog open. The duplicate-name check only applies to new connections, so
            // an edit may keep its own name.
            if (DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                if (textBox_ConnectionName.Text == string.Empty)
                {
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionEmptyConnectionName);
                    e.Cancel = true;
                }
                else if (_isNew && global::DatabaseLinker.Connection.CheckConnectionName(textBox_ConnectionName.Text))
                {
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionExistConnectionName);
                    e.Cancel = true;
                }
                else if (comboBox_Type.SelectedIndex == -1)
                {
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionEmptyType);
                    e.Cancel = true;
                }
                else if (_schemaType.connectionString.Contains(DatabaseLinker.WildcardServer) && textBox_Server.Text == string.Empty)
                {
                    // Removes the mnemonic ampersands and drops the last character of the label,
                    // so "&Server:" becomes "Server" for the warning text.
                    System.String title = label_Server.Text.Replace("&", "");
                    title = title.Remove(title.Length - 1);

                    Elnerex.Utility.ShowWarning(System.String.Format(global::DatabaseLinker.Properties.Resources.CaptionEmptyServer, title));                    
                    e.Cancel = true;
                }
                else if (_schemaType.connectionString.Contains(DatabaseLinker.WildcardDatabase) && comboBox_Databases.SelectedIndex == -1)
                {
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionEmptyDatabase);
                    e.Cancel = true;
                }
            }

            // Only reached when every validation passed. For a new connection that was never
            // tested, choosing Cancel keeps the dialog open.
            if (DialogResult == System.Windows.Forms.DialogResult.OK && !e.Cancel)
            {
                if (_isNew && !_ConnectionTested)
                {
                    System.Windows.Forms.DialogResult answer = MessageBox.Show(global::DatabaseLinker.Properties.Resources.WarningConnectionNotTested, DatabaseLinker.DialogTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    e.Cancel = answer == System.Windows.Forms.DialogResult.Cancel;
                }
            }

            // Commits the dialog state into the working copy. Type, server and database are
            // already there from the handlers.
            if (DialogResult == System.Windows.Forms.DialogResult.OK && !e.Cancel)
            {                
                    _connection.name = textBox_ConnectionName.Text;
                    _connection.enabled = true;

                    if (_isNew)
                    {
                        // A new connection's uri is the prefix plus a hash of a fresh GUID. Its
                        // hash part is also the registry key and the file name.
                        System.Guid guid = System.Guid.NewGuid();
                        System.String hashGuid = Elnerex.Utility.CreateHash(guid.ToString());
                        _connection.uri = DatabaseLinker.UriConnection + "." + hashGuid;
                    }

                    // Only credentials the schema uses are stored, and both are stored under the
                    // uri-derived key that Initialize reads.
                    if (textBox_Username.Visible)
                        Elnerex.Utility.SaveInReg(_connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty), DatabaseLinker.RegistryUsername, textBox_Username.Text);

                    if (textBox_Password.Visible)
                        Elnerex.Utility.SaveInReg(_connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty), DatabaseLinker.RegistryPassword, textBox_Password.Text);
                                   
                    if (_isNew)
                    {
                        // Only new connections are added to the shared list, kept sorted and
                        // saved. The file path is UserDir + FolderConnection + "\" + hash +
                        // ExtensionConnection. The task pane, ribbon and option pane are then told
                        // to refresh.
                        Component.connections.Add(_connection);
                        Component.connections.Sort();
                        global::DatabaseLinker.Connection.SaveConnection(_connection, Elnerex.Utility.UserDir + DatabaseLinker.FolderConnection + @"\" + _connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConnection);                        
                        Component.taskPane.UpdateConnections();
                        Component.ribbon.UpdateConnections();
                        Component.optionPane.UpdateConnections();
                    }
            }
        }

        /// <summary>
        /// For a new connection, type, source and database are checked first and copied into
        /// _connection. For an edit, _connection already holds them. The test then runs on a
        /// worker.
        /// </summary>
        private void button_testConnection_Click(object sender, System.EventArgs e)
        {
            if (_isNew)
            {
                if (comboBox_Type.SelectedIndex == -1)
                {
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionEmptyType);
                    return;
                }

                if (textBox_Server.Text == string.Empty && _schemaType.connectionString.Contains(DatabaseLinker.WildcardServer))
                {
                    System.String title = label_Server.Text.Replace("&", "");
                    title = title.Remove(title.Length - 1);

                    Elnerex.Utility.ShowWarning(System.String.Format(global::DatabaseLinker.Properties.Resources.CaptionEmptyServer, title));                    
                    return;
                }

                if (comboBox_Databases.SelectedIndex == -1 && _schemaType.connectionString.Contains(DatabaseLinker.WildcardDatabase))
                {
                    Elnerex.Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.CaptionEmptyDatabase);
                    return;
                }

                // The server is taken from the text box only while it is enabled. Otherwise the
                // value already in _connection stays.
                _connection.server = textBox_Server.Enabled ? textBox_Server.Text : _connection.server;
                _connection.database = (comboBox_Databases.Visible && comboBox_Databases.Enabled) ? comboBox_Databases.SelectedItem.ToString() : _connection.database;
                // Copied again so the tested connection carries the currently selected schema uri.
                _connection.type = _schemaType.uri;
            }

            thread = new System.Threading.Thread(VerifyConnection);
            // Copies the dialog's UI culture to the new thread so any culture-dependent work
            // started there matches the dialog.
            thread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            thread.Start();
        }

        /// <summary>
        /// Wired to SelectionChangeCommitted, so it runs on user choices and when SetSelectedSchema
        /// calls it directly. It switches the schema type and refreshes labels, help text and
        /// visible fields.
        /// </summary>
        private void comboBox_Type_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Ignores calls with no selected item.
            if (sender is System.Windows.Forms.ComboBox && ((System.Windows.Forms.ComboBox)sender).SelectedItem != null)
            {
                _schemaType = (SchemaType)((System.Windows.Forms.ComboBox)sender).SelectedItem;
                _connection.type = _schemaType.uri;
                label_HelpText.Text = _schemaType.informationText;
                label_Help.Image = null;
                HideUiElements();
                SetServerText();

                // Reset Connection infos if combo is chnaged
                if (_isNew || _isLoaded)
                {
                    // For a new connection, or once a saved one has been loaded, a type change
                    // discards source, database and status, because they belong to the old schema.
                    _connection.server = string.Empty;
                    _connection.database = string.Empty;
                    textBox_Server.Text = string.Empty;
                    comboBox_Databases.Items.Clear();
                    comboBox_Databases.Enabled = false;
                    label_ConnectionStatus.Text = string.Empty;
                    // The source picker is only useful when the connection string has a server
                    // wildcard.
                    button_ServerOK.Enabled = _schemaType.connectionString.Contains(DatabaseLinker.WildcardServer);
                }
                // Reload all settings if is a saved connection and the schema is loaded for the first time
                else
                {
                    // The first call for a saved connection keeps its server and marks it loaded,
                    // so later type changes go through the reset branch.
                    _isLoaded = true;
                    textBox_Server.Text = _connection.server;
                    label_ConnectionStatus.Text = string.Empty;
                    label_Help.Image = null;
                    button_ServerOK.Enabled = _schemaType.connectionString.Contains(DatabaseLinker.WildcardServer);

                    // Runs on the UI thread, so the databases are loaded before Initialize goes on
                    // to SetSelectedDatabase.
                    if (_schemaType.connectionString.Contains(DatabaseLinker.WildcardServer))
                        ShowDatabases();
                }
            }
        }

        /// <summary>
        /// Opens the picker that fits the schema's server type. The conditions test different
        /// values, so only one dialog opens.
        /// </summary>
        private void button_ServerOK_Click(object sender, System.EventArgs e)
        {
            System.Boolean changed = false;
            // Cleared before any dialog opens, so even a cancelled pick requires a new test.
            _ConnectionTested =false;

            // File Dialog
            if (_schemaType.serverType == ServerType.File)
            {
                Elnerex.MindManager.Interop.FileDialog fileDialog = _application.GetFileDialog(Elnerex.MindManager.Interop.MmFileDialogType.mmFileDialogFilePicker);
                fileDialog.Reset();
                fileDialog.InitialFileName = string.Empty;
                fileDialog.AllowMultiSelect = false;
                fileDialog.PreviewPane = false;

                // A nonzero result means the user picked an item, and Item then holds its path.
                if (fileDialog.Show() != 0)
                {
                    textBox_Server.Text = fileDialog.Item;
                    _connection.server = fileDialog.Item;
                    changed = true;
                }
            }
            
            // Directory Dialog
            if (_schemaType.serverType == ServerType.Folder)
            {
                Elnerex.MindManager.Interop.FileDialog folderDialog = _application.GetFileDialog(Elnerex.MindManager.Interop.MmFileDialogType.mmFileDialogFolderPicker);
                folderDialog.Reset();

                if (folderDialog.Show() != 0)
                {
                    textBox_Server.Text = folderDialog.Item;
                    _connection.server = folderDialog.Item;
                    changed = true;
                }
            }
            
            // Server Dialog
            if (_schemaType.serverType == ServerType.Server || _schemaType.serverType == ServerType.DataSource)
            {
                // Prefilled with the current server so an edit starts from the existing address.
                DialogServerUrl serverDialog = new DialogServerUrl(_connection.server);
                if (serverDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    textBox_Server.Text = serverDialog.Url;
                    _connection.server = serverDialog.Url;
                    changed = true;
                }
            }
            
            // Verifying only makes sense when credentials are needed and a source is set.
            button_Verify.Enabled = (textBox_Username.Enabled || textBox_Password.Enabled) && _connection.server != string.Empty;

            // A new source invalidates the database choice and status, so both are reset before
            // the list is reloaded.
            if (changed)
            {
                label_ConnectionStatus.Text = string.Empty;
                label_Help.Image = null;
                _connection.database = string.Empty;
                comboBox_Databases.Items.Clear();
                comboBox_Databases.Enabled = false;
                
                if (_schemaType.connectionString.Contains(DatabaseLinker.WildcardDatabase))
                {
                    // Only if the user and password are inserted or not required
                    System.Boolean hasUse = textBox_Username.Enabled && textBox_Username.Text != string.Empty;
                    // A credential counts only if its field is enabled and not empty.
                    System.Boolean hasPass = textBox_Password.Enabled && textBox_Password.Text != string.Empty;

                    // This condition covers schemas where a credential field is not required. The
                    // next one covers credentials the user has already typed.
                    if (!textBox_Username.Enabled || !textBox_Password.Enabled)
                    {
                        thread = new System.Threading.Thread(LoadDatabases);
                        thread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
                        thread.Start();
                    }

                    if (hasUse || hasPass)
                    {
                        thread = new System.Threading.Thread(LoadDatabases);
                        thread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
                        thread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Placeholder items are skipped. A real database name is copied into _connection, and the
        /// tested status is cleared because the target changed.
        /// </summary>
        private void comboBox_Databases_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (sender != null && ((System.Windows.Forms.ComboBox)sender).SelectedItem != null && ((System.Windows.Forms.ComboBox)sender).SelectedItem.GetType() != typeof(DefaultComboBoxItem))
            {
                _connection.database = ((System.Windows.Forms.ComboBox)sender).SelectedItem.ToString();
                _ConnectionTested = false;
                label_ConnectionStatus.Text = string.Empty;
                label_Help.Image = null;
            }
        }

        /// <summary>
        /// Reloads the database list with the typed credentials, which shows whether they are
        /// accepted. _isValid records whether the list came back.
        /// </summary>
        private void button_Verify_Click(object sender, System.EventArgs e)
        {
            _ConnectionTested = false;
            label_ConnectionStatus.Text = string.Empty;
            label_Help.Image = null;

            thread = new System.Threading.Thread(LoadDatabases);
            thread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            thread.Start();
        }

        /// <summary>
        /// Attached to the help label's Click event, which shows the image after a failed test.
        /// </summary>
        private void button_Help_Click(System.Object sender, System.EventArgs e)
        {
            _application.ShowHelp(__helpIdTestConnection);
        }

        /// <summary>
        /// Handles F1 on the dialog with the general dialog help topic.
        /// </summary>
        private void DialogConnections_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            _application.ShowHelp(__helpIdDialogConnection);
        }

        #region Windows Form Designer generated code
        
        /// <summary>
        /// Owns components such as the tooltip, so Dispose releases them with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label_ConnectionName;
        private System.Windows.Forms.Label label_Type;
        private System.Windows.Forms.Label label_Password;
        private System.Windows.Forms.Label label_Username;
        private System.Windows.Forms.Label label_Database;
        private System.Windows.Forms.Label label_Server;
        private System.Windows.Forms.Label label_Dividor1;
        private System.Windows.Forms.Button button_ServerOK;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.TextBox textBox_ConnectionName;
        private System.Windows.Forms.TextBox textBox_Password;
        private System.Windows.Forms.TextBox textBox_Username;
        private System.Windows.Forms.TextBox textBox_Server;
        private System.Windows.Forms.ComboBox comboBox_Type;
        private System.Windows.Forms.ComboBox comboBox_Databases;
        private System.Windows.Forms.Button button_testConnection;
        private System.Windows.Forms.Label label_HelpText;
        private System.Windows.Forms.Label label_ConnectionStatus;
        private System.Windows.Forms.Button button_Verify;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label_Help;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
                
        /// <summary>
        /// The two combo handlers are attached to SelectionChangeCommitted, which fires only on
        /// user changes, and the server text box is read-only, so the source can only be set
        /// through the picker.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogConnections));
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBox_ConnectionName = new System.Windows.Forms.TextBox();
            this.label_ConnectionName = new System.Windows.Forms.Label();
            this.comboBox_Type = new System.Windows.Forms.ComboBox();
            this.label_Type = new System.Windows.Forms.Label();
            this.textBox_Server = new System.Windows.Forms.TextBox();
            this.label_Server = new System.Windows.Forms.Label();
            this.button_ServerOK = new System.Windows.Forms.Button();
            this.textBox_Username = new System.Windows.Forms.TextBox();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.label_Username = new System.Windows.Forms.Label();
            this.label_Password = new System.Windows.Forms.Label();
            this.button_Verify = new System.Windows.Forms.Button();
            this.comboBox_Databases = new System.Windows.Forms.ComboBox();
            this.label_Database = new System.Windows.Forms.Label();
            this.label_HelpText = new System.Windows.Forms.Label();            
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.button_testConnection = new System.Windows.Forms.Button();
            this.label_ConnectionStatus = new System.Windows.Forms.Label();
            this.label_Help = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textBox_ConnectionName);
            this.panel1.Controls.Add(this.label_ConnectionName);
            this.panel1.Controls.Add(this.comboBox_Type);
            this.panel1.Controls.Add(this.label_Type);
            this.panel1.Controls.Add(this.textBox_Server);
            this.panel1.Controls.Add(this.label_Server);
            this.panel1.Controls.Add(this.button_ServerOK);
            this.panel1.Controls.Add(this.textBox_Username);
            this.panel1.Controls.Add(this.textBox_Password);
            this.panel1.Controls.Add(this.label_Username);
            this.panel1.Controls.Add(this.label_Password);
            this.panel1.Controls.Add(this.button_Verify);
            this.panel1.Controls.Add(this.comboBox_Databases);
            this.panel1.Controls.Add(this.label_Database);
            this.panel1.Controls.Add(this.label_HelpText);           
            this.panel1.Controls.Add(this.label_Dividor1);
            this.panel1.Controls.Add(this.button_testConnection);
            this.panel1.Controls.Add(this.label_ConnectionStatus);
            this.panel1.Controls.Add(this.label_Help);
            this.panel1.Controls.Add(this.button_OK);
            this.panel1.Controls.Add(this.button_Cancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // textBox_ConnectionName
            // 
            resources.ApplyResources(this.textBox_ConnectionName, "textBox_ConnectionName");
            this.textBox_ConnectionName.Name = "textBox_ConnectionName";
            // 
            // label_ConnectionName
            // 
            resources.ApplyResources(this.label_ConnectionName, "label_ConnectionName");
            this.label_ConnectionName.Name = "label_ConnectionName";
            // 
            // comboBox_Type
            // 
            this.comboBox_Type.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.comboBox_Type.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox_Type.DropDownHeight = 159;
            this.comboBox_Type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_Type, "comboBox_Type");
            this.comboBox_Type.FormattingEnabled = true;
            this.comboBox_Type.Name = "comboBox_Type";
            this.comboBox_Type.SelectionChangeCommitted += new System.EventHandler(this.comboBox_Type_SelectedIndexChanged);
            // 
            // label_Type
            // 
            resources.ApplyResources(this.label_Type, "label_Type");
            this.label_Type.Name = "label_Type";
            // 
            // textBox_Server
            // 
            resources.ApplyResources(this.textBox_Server, "textBox_Server");
            this.textBox_Server.Name = "textBox_Server";
            this.textBox_Server.ReadOnly = true;
            // 
            // label_Server
            // 
            resources.ApplyResources(this.label_Server, "label_Server");
            this.label_Server.Name = "label_Server";
            // 
            // button_ServerOK
            // 
            resources.ApplyResources(this.button_ServerOK, "button_ServerOK");
            this.button_ServerOK.Name = "button_ServerOK";
            this.button_ServerOK.UseVisualStyleBackColor = true;
            this.button_ServerOK.Click += new System.EventHandler(this.button_ServerOK_Click);
            // 
            // textBox_Username
            // 
            resources.ApplyResources(this.textBox_Username, "textBox_Username");
            this.textBox_Username.Name = "textBox_Username";
            // 
            // textBox_Password
            // 
            resources.ApplyResources(this.textBox_Password, "textBox_Password");
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.UseSystemPasswordChar = true;
            // 
            // label_Username
            // 
            resources.ApplyResources(this.label_Username, "label_Username");
            this.label_Username.Name = "label_Username";
            // 
            // label_Password
            // 
            resources.ApplyResources(this.label_Password, "label_Password");
            this.label_Password.Name = "label_Password";
            // 
            // button_Verify
            // 
            resources.ApplyResources(this.button_Verify, "button_Verify");
            this.button_Verify.Image = DatabaseLinker.Verify;
            this.button_Verify.Name = "button_Verify";
            this.button_Verify.UseVisualStyleBackColor = true;
            this.button_Verify.Click += new System.EventHandler(this.button_Verify_Click);
            // 
            // comboBox_Databases
            // 
            this.comboBox_Databases.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.comboBox_Databases.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox_Databases.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_Databases, "comboBox_Databases");
            this.comboBox_Databases.FormattingEnabled = true;
            this.comboBox_Databases.Name = "comboBox_Databases";
            this.comboBox_Databases.SelectionChangeCommitted += new System.EventHandler(this.comboBox_Databases_SelectedIndexChanged);
            // 
            // label_Database
            // 
            resources.ApplyResources(this.label_Database, "label_Database");
            this.label_Database.Name = "label_Database";
            // 
            // label_HelpText
            // 
            resources.ApplyResources(this.label_HelpText, "label_HelpText");
            this.label_HelpText.Name = "label_HelpText";
            // 
            // label_Dividor1
            // 
            resources.ApplyResources(this.label_Dividor1, "label_Dividor1");
            this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor1.Name = "label_Dividor1";
            // 
            // button_testConnection
            // 
            resources.ApplyResources(this.button_testConnection, "button_testConnection");
            this.button_testConnection.Name = "button_testConnection";
            this.button_testConnection.UseVisualStyleBackColor = true;
            this.button_testConnection.Click += new System.EventHandler(this.button_testConnection_Click);
            // 
            // label_ConnectionStatus
            // 
            resources.ApplyResources(this.label_ConnectionStatus, "label_ConnectionStatus");
            this.label_ConnectionStatus.Name = "label_ConnectionStatus";
            // 
            // label_Help
            // 
            resources.ApplyResources(this.label_Help, "label_Help");
            this.label_Help.Name = "label_Help";
            this.label_Help.Click += new System.EventHandler(this.button_Help_Click);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // DialogConnections
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogConnections";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogConnections_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DialogConnections_HelpRequested);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Runs after InitializeComponent and overrides the texts and colors it applied.
        /// Backgrounds come from the host's system colors, and labels and buttons come from
        /// localized resources.
        /// </summary>
        private void InitializeRessources()
        {
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            // Color
            this.BackColor = System.Drawing.ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(Elnerex.MindManager.Interop.MmSystemColor.mmSystemColorDialogBackgroundBegin));
            // The divider label is drawn as a line in the host's group-box border color.
            this.label_Dividor1.BackColor = System.Drawing.ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(Elnerex.MindManager.Interop.MmSystemColor.mmSystemColorGroupBoxBorder));

            // Tooltip
            this.toolTip1.SetToolTip(this.button_Verify, global::DatabaseLinker.Properties.Resources.DialogConnectionVerify);

            // Buttons and others
            this.button_testConnection.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionTest;
            this.button_Cancel.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionCancel;
            this.button_OK.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionOk;
            this.button_ServerOK.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionSelect;            
            // This is only the starting source label. SetServerText replaces it once a schema type
            // is selected.
            this.label_Server.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionSource;
            this.label_Database.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionDatabase;
            this.label_Username.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionUsername;
            this.label_Password.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionPassword;
            this.label_Type.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionType;
            this.label_ConnectionName.Text = global::DatabaseLinker.Properties.Resources.DialogConnectionConnection;            
            // This generic help text stays until a type is chosen, and then the schema's
            // information text replaces it.
            this.label_HelpText.Text = global::DatabaseLinker.Properties.Resources.StringsConnectionHelpGeneric;            

            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
