/*
 * Hosts the options pane for database connections. It lists the entries of Component.connections
 * and lets the user add, edit, duplicate, remove, import and export them. It also shows the
 * record, relation and task-pane-tab settings, which callers read back through ShownRecords,
 * ShownRelations and ShowTaskPaneTab. The constructor builds the controls, applies host colours
 * and localized texts, stores the application and then runs Initialize to load settings and button
 * states. Each handler that changes the list writes or deletes the connection's files under the
 * user directory, refills the list box through UpdateConnections and asks Component.ribbon and
 * Component.taskPane to rebuild their connection entries.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elnerex;
using Elnerex.MindManager.Interop;
using Application = Elnerex.MindManager.Interop.Application;
using FileDialog = Elnerex.MindManager.Interop.FileDialog;
using Color = System.Drawing.Color;

namespace DatabaseLinker
{
    internal class OptionPane : Form
    {
        #region Constant Fields

        /// <summary>
        /// Help topic id handed to the host's ShowHelp when the form raises HelpRequested.
        /// </summary>
        private const int __helpIdOptionPane = 151690;

        #endregion Constant Fields
        #region Fields

        private IContainer				components;

        #endregion
        #region Read/Write/Volatile Fields

        /// <summary>
        /// Host application, assigned in the constructor after the controls exist; Initialize and
        /// the handlers use it for expiry checks, open documents, help and the file picker.
        /// </summary>
        private Application				_application				= null;

        private Panel					panel1;
        private Label					label_Dividor1;
        private Label					label_Connections;
        private Button					button_Add;
        private Button					button_Update;
        private Button					button_Duplicate;
        private Button					button_Remove;
        private Label					label_Settings;
        private Label					label_Dividor2;
        private Button					button_Export;
        private Button					button_Import;
        private Label					label_ExportInformation;
        private Label					label_Records;
        private NumericUpDown			numericUpDown_Records;
        private CheckBox				checkBox_TaskPaneTab;
        private Label					label_Relations;
        private NumericUpDown			numericUpDown_Relations;
        private Panel					panel2;
        private ListBox					listBox_Connections;

        /// <summary>
        /// Set to true at the end of Initialize and not reset anywhere in this class.
        /// </summary>
        public bool						finishedLoading;

        #endregion

        #region Read-Only Fields

        /// <summary>
        /// Spinner values converted to int; the designer sets both spinners to start at 10 with a
        /// minimum of 10.
        /// </summary>
        public int ShownRecords => Convert.ToInt32(numericUpDown_Records.Value);
        public int ShownRelations => Convert.ToInt32(numericUpDown_Relations.Value);
        public bool ShowTaskPaneTab => checkBox_TaskPaneTab.Checked;

        #endregion

        #region Constructors and Finalizers

        /// <summary>
        /// Order matters: InitializeComponent creates the controls that InitializeRessources
        /// colours and labels, and _application must be set before Initialize calls
        /// GetProductExpired on it.
        /// </summary>
        public OptionPane(Application application)
        {
            InitializeComponent();
            InitializeRessources();
            _application = application;
            Initialize();
        }

        #endregion
        #region Methods

        public void Initialize()
        {
            // Clearing the selection first means connectionSelected below is always false here, so
            // Duplicate, Remove and Update start disabled until SelectedIndexChanged recomputes
            // them.
            listBox_Connections.SelectedIndex = -1;

            bool isProductExpired = _application.GetProductExpired();
            bool allowEdit = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
            bool connectionSelected = (this.listBox_Connections.SelectedIndex != -1);

            // Setting NumericUpDown.Value outside Minimum..Maximum throws
            // ArgumentOutOfRangeException, and any failure resets all three controls together.
            // Example: a stored CountShownRecords of 5 is below the minimum 10, so both spinners
            // fall back to 10 and the box is unchecked.
            try
            {
                this.numericUpDown_Records.Value = Convert.ToDecimal(Component.settings.CountShownRecords);
                this.numericUpDown_Relations.Value = Convert.ToDecimal(Component.settings.CountShownRelationObjects);
                this.checkBox_TaskPaneTab.Checked = Component.settings.ShowTaskPaneTab;
            }
            catch
            {
                this.numericUpDown_Records.Value = this.numericUpDown_Records.Minimum;
                this.numericUpDown_Relations.Value = this.numericUpDown_Relations.Minimum;
                this.checkBox_TaskPaneTab.Checked = false;
            }

            // The non-short-circuit & evaluates every operand; for bools the result equals &&.
            this.button_Add.Enabled = ((allowEdit) & (!isProductExpired));
            this.button_Duplicate.Enabled = ((allowEdit) & (connectionSelected) & (!isProductExpired));
            this.button_Remove.Enabled = ((allowEdit) & (connectionSelected) & (!isProductExpired));
            this.button_Update.Enabled = ((connectionSelected) & (!isProductExpired));

            // The items are the Connection objects themselves, so SelectedItem can be cast
            // straight back to Connection.
            this.listBox_Connections.Items.Clear();
            this.listBox_Connections.Items.AddRange(Component.connections.ToArray());

            // An empty list disables the list box and Export.
            this.listBox_Connections.Enabled = (this.listBox_Connections.Items.Count > 0);
            this.button_Export.Enabled = ((this.listBox_Connections.Items.Count > 0) & (!isProductExpired));
            this.button_Import.Enabled = ((allowEdit) & (!isProductExpired));

            this.finishedLoading = true;
        }

        public void UpdateConnections()
        {
            // Callers outside the UI thread are marshalled: Invoke reruns this same method
            // synchronously on the form's thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(UpdateConnections));
            }
            else
            {
                this.listBox_Connections.Items.Clear();
                this.listBox_Connections.Items.AddRange(Component.connections.ToArray());

                this.listBox_Connections.Enabled = (this.listBox_Connections.Items.Count > 0);
                // Here Export depends only on the item count; the expiry check made in Initialize
                // is not repeated.
                this.button_Export.Enabled = (this.listBox_Connections.Items.Count > 0);
            }
        }

        #region Events

        private void Event_Form_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _application.ShowHelp(__helpIdOptionPane );
        }

        private void Event_Button_Add_Click(object sender, EventArgs e)
        {
            DialogConnections dlg = new DialogConnections();

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.listBox_Connections.SelectedItem = dlg.Connection;
                this.Refresh();
            }            
        }
        
        /// <summary>
        /// Edits the selected connection in DialogConnections. Editing is refused with a warning as
        /// soon as any open document has the same Guid as the document of any configuration map.
        /// </summary>
        private void Event_Button_Update_Click(object sender, EventArgs e)
        {
            Connection selectedConnection = (Connection)this.listBox_Connections.SelectedItem;

            foreach (Document doc in this._application.AllDocuments)
            {
                foreach (ConfigurationMap configMap in Component.configurationMaps)
                {
                    if (doc.Guid == configMap.Document.Guid)
                    {
                        Utility.ShowWarning(Properties.Resources.ErrorCloseConfigMapEdit);
                        
                        return;
                    }
                }
            }

            // The wait cursor covers only building the dialog from the selected connection, not
            // the time it is shown.
            DialogConnections dlg = null;
            this.Cursor = Cursors.WaitCursor;

            dlg = new DialogConnections((Connection)this.listBox_Connections.SelectedItem);

            this.Cursor = Cursors.Default;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // When the dialog changed the uri, the connection file, the configuration map file
                // and the registry key named after the old uri are removed, because the save below
                // writes under the new name. A file name is the uri minus its "UriConnection."
                // prefix plus the extension, inside FolderConnection under UserDir.
                if (((Connection)this.listBox_Connections.SelectedItem).uri != dlg.Connection.uri)
                {
                    Utility.DeleteFile(Utility.UserDir + DatabaseLinker.FolderConnection + @"\" +
                        ((Connection)this.listBox_Connections.SelectedItem).uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConnection);
                    Utility.DeleteFile(Utility.UserDir + DatabaseLinker.FolderConnection + @"\" +
                        ((Connection)this.listBox_Connections.SelectedItem).uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConfigurationMap);
                    // The key is named by the uri without its prefix, as Remove and SaveInReg name it.
                    Utility.RemoveKey(((Connection)this.listBox_Connections.SelectedItem).uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty));
                }

                // SelectedItem still refers to the old object here, so it must be removed before
                // UpdateConnections refills the list; Sort then restores the list's order after
                // Add.
                Component.connections.Remove((Connection)this.listBox_Connections.SelectedItem);
                Component.connections.Add(dlg.Connection);
                Component.connections.Sort();

                Connection.SaveConnection(dlg.Connection, Utility.UserDir + DatabaseLinker.FolderConnection + @"\" +
                    dlg.Connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConnection);

                // Refilling clears the selection, so the new object is reselected afterwards.
                UpdateConnections();
                this.listBox_Connections.SelectedItem = dlg.Connection;

                // Create New DatabaseButtons
                Component.ribbon.UpdateConnections();
                Component.taskPane.UpdateConnections();

                this.Refresh();
            }
        }
        
        /// <summary>
        /// Clones the selected connection under a free name and a fresh uri, saves it and selects
        /// it.
        /// </summary>
        private void Event_Button_Duplicate_Click(object sender, EventArgs e)
        {
            Connection selectedConnection = (Connection)this.listBox_Connections.SelectedItem;
            Connection newConnection = (Connection)selectedConnection.Clone();

            // Tries "<name> - <CaptionCopy>" first, then appends 2, 3 and so on. Example: if the
            // plain copy name and "... 2" both exist, the third pass checks "... 3" and stops
            // there when CheckConnectionName returns false.
            int newNumber = 1;
            string newName = selectedConnection.name + " - " + Properties.Resources.CaptionCopy;
            bool exist = true;

            while (exist)
            {
                newName = (newNumber > 1) ? selectedConnection.name + " - " + Properties.Resources.CaptionCopy + " " + newNumber.ToString() : newName;
                newNumber += 1;

                exist = Connection.CheckConnectionName(newName);
            }

            newConnection.name = newName;

            // The new uri is the UriConnection prefix, a dot, and the hash of a new GUID, so the
            // clone never shares files or a registry key with its source.
            Guid guid = Guid.NewGuid();
            string uri = Utility.CreateHash(guid.ToString());

            newConnection.uri = DatabaseLinker.UriConnection + "." + uri;

            Component.connections.Add(newConnection);
            Component.connections.Sort();

            Connection.SaveConnection(newConnection, Utility.UserDir + DatabaseLinker.FolderConnection + @"\" +
                newConnection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConnection);

            UpdateConnections();
            this.listBox_Connections.SelectedItem = newConnection;

            // Create New DatabaseButtons
            Component.ribbon.UpdateConnections();
            Component.taskPane.UpdateConnections();
        }

        private void Event_Button_Remove_Click(object sender, EventArgs e)
        {
            Connection selectedConnection = (Connection)this.listBox_Connections.SelectedItem;

            // Removal is blocked under the same open-document check as Update.
            foreach (Document doc in this._application.AllDocuments)
            {
                foreach (ConfigurationMap configMap in Component.configurationMaps)
                {
                    if (doc.Guid == configMap.Document.Guid)
                    {
                        Utility.ShowWarning(Properties.Resources.ErrorCloseConfigMapDelete);

                        return;
                    }
                }
            }

            // The paths are built from the still-selected connection, so the files and the key go
            // before the object leaves the list.
            if (Utility.ShowQuestion(Properties.Resources.CaptionDeleteConnection) == DialogResult.OK)
            {
                Utility.DeleteFile(Utility.UserDir + DatabaseLinker.FolderConnection + @"\" + 
                    ((Connection)this.listBox_Connections.SelectedItem).uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConnection);

                Utility.DeleteFile(Utility.UserDir + DatabaseLinker.FolderConnection + @"\" +
                    ((Connection)this.listBox_Connections.SelectedItem).uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConfigurationMap);
                Utility.RemoveKey(((Connection)this.listBox_Connections.SelectedItem).uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty));

                Component.connections.Remove((Connection)this.listBox_Connections.SelectedItem);

                UpdateConnections();
                // The handler ignores its arguments; calling it recomputes the button states
                // against the selection left after the list was refilled.
                Event_ListBox_Connections_SelectedIndexChanged(null, null);

                // Removed DatabaseButtons
				Component.ribbon.UpdateConnections();
                Component.taskPane.UpdateConnections();
                
                this.Refresh();
            }
        }

        /// <summary>
        /// Imports schema types and connections from one or more configuration files chosen in the
        /// host's file picker.
        /// </summary>
        private void Event_Button_Import_Click(object sender, EventArgs e)
        {
            FileDialog dlg = _application.GetFileDialog(MmFileDialogType.mmFileDialogFilePicker);

            dlg.Reset();
            // Delete(i--) steps back after each removal so index 1 is deleted again until Count is
            // 0. Example with 2 filters: delete 1, i goes 0 then 1 with Count 1; delete 1 again;
            // Count 0 ends the loop.
            for (int i = 1; i <= dlg.Filters.Count; i++)
            {
                dlg.Filters.Delete(i--);
            }

            dlg.ButtonName = Properties.Resources.StringsImportButton;
            dlg.Filters.Add(Properties.Resources.StringsImportExportFilter,
                "*" + DatabaseLinker.ExtensionConfiguration);
            dlg.AllowMultiSelect = true;
            dlg.PreviewPane = false;
            dlg.Title = Properties.Resources.StringsImport;
            dlg.InitialFileName = String.Empty;

            // A non-zero result from Show is treated as confirmation.
            if (dlg.Show() != 0)
            {
                Configuration configuration = new Configuration();
                bool newConnection = false;
                bool newRelation = false;

                // Files whose LoadConfiguration returns null are skipped. |= keeps a flag true
                // once any AddConnection or AddSchemaType call returns true.
                foreach (object selected in dlg.SelectedItems)
                {
                    configuration = Configuration.LoadConfiguration((string)selected);

                    if (configuration != null)
                    {
                        foreach (SchemaType st in configuration.SchemaTypes)
                        {
                            newRelation |= SchemaType.AddSchemaType(st, true);
                        }
                        foreach (Connection con in configuration.Connections)
                        {
                            newConnection |= Connection.AddConnection(con, true);
                        }
                    }
                }

                // Both lists are sorted once after all files are merged.
                Component.connections.Sort();
                Component.schemaTypes.Sort();

                // The list box, ribbon and task pane are rebuilt only when at least one connection
                // was added.
                if (newConnection)
                {
                    this.UpdateConnections();
                    Component.ribbon.UpdateConnections();
                    Component.taskPane.UpdateConnections();
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// Saves the configuration assembled in DialogExport to the file name it returns, only
        /// after OK.
        /// </summary>
        private void Event_Button_Export_Click(object sender, EventArgs e)
        {
            DialogExport dlg = new DialogExport(_application);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Configuration.SaveConfiguration(dlg.Configuration, dlg.FileName);
                this.Refresh();
            }
        }

        /// <summary>
        /// IndexFromPoint returns -1 when the click hits no item. A hit selects that item and runs
        /// the Update handler, but only while the product is not expired.
        /// </summary>
        private void Event_ListBox_Connections_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int index = this.listBox_Connections.IndexFromPoint(e.Location);

            if ((index != -1) && (!this._application.GetProductExpired()))
            {
                this.listBox_Connections.SelectedIndex = index;
                Event_Button_Update_Click(null, null);
            }
        }

        /// <summary>
        /// Uses the same rules as Initialize; here the registry edit flag is held in a variable
        /// named connected.
        /// </summary>
        private void Event_ListBox_Connections_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool isProductExpired = this._application.GetProductExpired();
            bool connected = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
            bool selected = (this.listBox_Connections.SelectedIndex != -1);

            this.button_Add.Enabled = ((connected) & (!isProductExpired));
            this.button_Duplicate.Enabled = ((connected) & (selected) & (!isProductExpired));
            this.button_Remove.Enabled = ((connected) & (selected) & (!isProductExpired));
            this.button_Update.Enabled = ((selected) & (!isProductExpired));
        }

        #endregion
        #region System Methods
        
        /// <summary>
        /// Disposes the designer's component container, if any, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionPane));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_Connections = new System.Windows.Forms.Label();
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.button_Add = new System.Windows.Forms.Button();
            this.button_Update = new System.Windows.Forms.Button();
            this.button_Duplicate = new System.Windows.Forms.Button();
            this.button_Remove = new System.Windows.Forms.Button();
            this.button_Import = new System.Windows.Forms.Button();
            this.button_Export = new System.Windows.Forms.Button();
            this.label_ExportInformation = new System.Windows.Forms.Label();
            this.label_Settings = new System.Windows.Forms.Label();
            this.label_Dividor2 = new System.Windows.Forms.Label();
            this.label_Records = new System.Windows.Forms.Label();
            this.numericUpDown_Records = new System.Windows.Forms.NumericUpDown();
            this.label_Relations = new System.Windows.Forms.Label();
            this.numericUpDown_Relations = new System.Windows.Forms.NumericUpDown();
            this.checkBox_TaskPaneTab = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.listBox_Connections = new System.Windows.Forms.ListBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Records)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Relations)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.label_Connections);
            this.panel1.Controls.Add(this.label_Dividor1);
            this.panel1.Controls.Add(this.button_Add);
            this.panel1.Controls.Add(this.button_Update);
            this.panel1.Controls.Add(this.button_Duplicate);
            this.panel1.Controls.Add(this.button_Remove);
            this.panel1.Controls.Add(this.button_Import);
            this.panel1.Controls.Add(this.button_Export);
            this.panel1.Controls.Add(this.label_ExportInformation);
            this.panel1.Controls.Add(this.label_Settings);
            this.panel1.Controls.Add(this.label_Dividor2);
            this.panel1.Controls.Add(this.label_Records);
            this.panel1.Controls.Add(this.numericUpDown_Records);
            this.panel1.Controls.Add(this.label_Relations);
            this.panel1.Controls.Add(this.numericUpDown_Relations);
            this.panel1.Controls.Add(this.checkBox_TaskPaneTab);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label_Connections
            // 
            resources.ApplyResources(this.label_Connections, "label_Connections");
            this.label_Connections.Name = "label_Connections";
            // 
            // label_Dividor1
            // 
            resources.ApplyResources(this.label_Dividor1, "label_Dividor1");
            this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor1.Name = "label_Dividor1";
            // 
            // button_Add
            // 
            resources.ApplyResources(this.button_Add, "button_Add");
            this.button_Add.Name = "button_Add";
            this.button_Add.UseVisualStyleBackColor = true;
            this.button_Add.Click += new System.EventHandler(this.Event_Button_Add_Click);
            // 
            // button_Update
            // 
            resources.ApplyResources(this.button_Update, "button_Update");
            this.button_Update.Name = "button_Update";
            this.button_Update.UseVisualStyleBackColor = true;
            this.button_Update.Click += new System.EventHandler(this.Event_Button_Update_Click);
            // 
            // button_Duplicate
            // 
            resources.ApplyResources(this.button_Duplicate, "button_Duplicate");
            this.button_Duplicate.Name = "button_Duplicate";
            this.button_Duplicate.UseVisualStyleBackColor = true;
            this.button_Duplicate.Click += new System.EventHandler(this.Event_Button_Duplicate_Click);
            // 
            // button_Remove
            // 
            resources.ApplyResources(this.button_Remove, "button_Remove");
            this.button_Remove.Name = "button_Remove";
            this.button_Remove.UseVisualStyleBackColor = true;
            this.button_Remove.Click += new System.EventHandler(this.Event_Button_Remove_Click);
            // 
            // button_Import
            // 
            resources.ApplyResources(this.button_Import, "button_Import");
            this.button_Import.Name = "button_Import";
            this.button_Import.UseVisualStyleBackColor = true;
            this.button_Import.Click += new System.EventHandler(this.Event_Button_Import_Click);
            // 
            // button_Export
            // 
            resources.ApplyResources(this.button_Export, "button_Export");
            this.button_Export.Name = "button_Export";
            this.button_Export.UseVisualStyleBackColor = true;
            this.button_Export.Click += new System.EventHandler(this.Event_Button_Export_Click);
            // 
            // label_ExportInformation
            // 
            resources.ApplyResources(this.label_ExportInformation, "label_ExportInformation");
            this.label_ExportInformation.Name = "label_ExportInformation";
            // 
            // label_Settings
            // 
            resources.ApplyResources(this.label_Settings, "label_Settings");
            this.label_Settings.Name = "label_Settings";
            // 
            // label_Dividor2
            // 
            resources.ApplyResources(this.label_Dividor2, "label_Dividor2");
            this.label_Dividor2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor2.Name = "label_Dividor2";
            // 
            // label_Records
            // 
            resources.ApplyResources(this.label_Records, "label_Records");
            this.label_Records.Name = "label_Records";
            // 
            // numericUpDown_Records
            // 
            resources.ApplyResources(this.numericUpDown_Records, "numericUpDown_Records");
            this.numericUpDown_Records.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDown_Records.Name = "numericUpDown_Records";
            this.numericUpDown_Records.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label_Relations
            // 
            resources.ApplyResources(this.label_Relations, "label_Relations");
            this.label_Relations.Name = "label_Relations";
            // 
            // numericUpDown_Relations
            // 
            resources.ApplyResources(this.numericUpDown_Relations, "numericUpDown_Relations");
            this.numericUpDown_Relations.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDown_Relations.Name = "numericUpDown_Relations";
            this.numericUpDown_Relations.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // checkBox_TaskPaneTab
            // 
            resources.ApplyResources(this.checkBox_TaskPaneTab, "checkBox_TaskPaneTab");
            this.checkBox_TaskPaneTab.Name = "checkBox_TaskPaneTab";
            this.checkBox_TaskPaneTab.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.listBox_Connections);
            this.panel2.Name = "panel2";
            // 
            // listBox_Connections
            // 
            resources.ApplyResources(this.listBox_Connections, "listBox_Connections");
            this.listBox_Connections.FormattingEnabled = true;
            this.listBox_Connections.Name = "listBox_Connections";
            this.listBox_Connections.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Event_ListBox_Connections_MouseDoubleClick);
            this.listBox_Connections.SelectedIndexChanged += new System.EventHandler(this.Event_ListBox_Connections_SelectedIndexChanged);
            // 
            // OptionPane
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "OptionPane";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Event_Form_HelpRequested);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Records)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Relations)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces designer colours with the host's system colours and sets localized texts,
        /// inside a Suspend/ResumeLayout pair. It reads the static Component.application because
        /// _application is not assigned yet when the constructor calls this.
        /// </summary>
        private void InitializeRessources()
        {
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogBackgroundBegin));
            label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorGroupBoxBorder));
            label_Dividor2.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorGroupBoxBorder));

            // Windows versions with a major number below 6 get fixed-colour section headings;
            // later versions keep the default colour and get 3 pixels of right padding instead.
            if (Environment.OSVersion.Version.Major < 6)
            {
                label_Settings.ForeColor = Color.FromArgb(0x00, 0x46, 0xD5);
                label_Connections.ForeColor = Color.FromArgb(0x00, 0x46, 0xD5);
            }
            else
            {
                label_Connections.Padding = new Padding(0, 0, 3, 0);
                label_Settings.Padding = new Padding(0, 0, 3, 0);
            }

            // Resource strings overwrite the texts applied by the designer.
            label_Settings.Text = Properties.Resources.OptionPaneSettings;
            label_Connections.Text = Properties.Resources.OptionPaneConnections;
            button_Add.Text = Properties.Resources.OptionPaneAdd;
            button_Update.Text = Properties.Resources.OptionPaneUpdate;
            button_Duplicate.Text = Properties.Resources.OptionPaneDuplicate;
            button_Export.Text = Properties.Resources.OptionPaneExport;
            button_Import.Text = Properties.Resources.OptionPaneImport;
            button_Remove.Text = Properties.Resources.OptionPaneRemove;
            label_ExportInformation.Text = Properties.Resources.StringsImportExportInformation;
            label_Records.Text = Properties.Resources.OptionPaneRecords;
            label_Relations.Text = Properties.Resources.OptionPaneRelations;
            checkBox_TaskPaneTab.Text = Properties.Resources.OptionPaneTaskPane;
            
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
