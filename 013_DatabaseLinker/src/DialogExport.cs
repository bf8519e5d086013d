/*
 * Lets the user pick database connections and open maps to export, along with a target file chosen
 * through the host's save dialog. On construction, the connection list is filled from
 * Component.connections. The map list is filled from open documents that contain a topic referring
 * to a known connection. The OK button is enabled only when something is selected and a location
 * is set. When the form closes with OK, the selected connections and each connection referenced by
 * topics of the selected maps are added, with their schema types, to the Configuration that the
 * caller reads alongside FileName.
 */
using Elnerex.MindManager.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DatabaseLinker
{
	internal partial class DialogExport : Form
	{
		/// <summary>
		/// Help topic number passed to the host's ShowHelp when the user asks for help on this
		/// dialog.
		/// </summary>
		private const int __helpIdDialogExport = 151687;
		private readonly Elnerex.MindManager.Interop.Application _application;
		private Configuration _configuration;
		private IContainer components;
		private Panel panel1;
		private Label label_Connections;
		private Label label_Maps;
		private Label label_Location;
		private Label label_Dividor1;
		private Button button_OK;
		private Button button_Cancel;
		private Button button_Select;
		private TextBox textBox_Location;
		private ListBox listBox_Maps;
		private ListBox listBox_Connections;

		/// <summary>
		/// Gets filled only in DialogExport_FormClosing when the dialog result is OK; until then it
		/// is the instance created in the constructor.
		/// </summary>
		public Configuration Configuration
		{
			get { return _configuration; }
		}

		/// <summary>
		/// Text of the read-only location box, which only button_Select_Click changes.
		/// </summary>
		public string FileName
		{
			get { return textBox_Location.Text; }
		}

		public DialogExport(Elnerex.MindManager.Interop.Application application)
		{
			InitializeComponent();
			// Runs after InitializeComponent so the host colours and localized texts replace what
			// the designer resources applied.
			InitializeRessources();
			_application = application;
			_configuration = new Configuration();
			Initialize();
		}

		private void Initialize()
		{
			listBox_Connections.Items.AddRange(Component.connections.ToArray());
			listBox_Connections.Enabled = listBox_Connections.Items.Count > 0;
			foreach (Elnerex.MindManager.Interop.Document document in _application.AllDocuments)
			{
				// Documents whose attribute marks them as configuration documents are not offered
				// as maps.
				if (document.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) != DatabaseLinker.UriConfiguration)
				{
					foreach (Topic topic in document.Range(MmRange.mmRangeAllTopics, true))
					{
						if (topic.ContainsAttributesNamespace(DatabaseLinker.Uri))
						{
							if (Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri)
								.GetAttributeValue(DatabaseLinker.AttributeConnectionUri)) != null)
							{
								// The break stops at the first matching topic, so each map is
								// listed once; the entry keeps the document Guid for the lookup on
								// closing.
								Document doc = new Document(document.CentralTopic.Text, document.Guid);
								listBox_Maps.Items.Add(doc);
								break;
							}
						}
					}
				}
			}
			listBox_Maps.Enabled = listBox_Maps.Items.Count > 0;
		}

		private void button_Select_Click(object sender, EventArgs e)
		{
			Elnerex.MindManager.Interop.FileDialog dialog = _application.GetFileDialog(MmFileDialogType.mmFileDialogSaveAs);
			dialog.Reset();
			// Deleting at iFile and then decrementing keeps the index at 1, so all existing
			// filters go: with three filters, index 1 is deleted three times until Count is 0.
			for (int iFile = 1; iFile <= dialog.Filters.Count; iFile++)
			{
				dialog.Filters.Delete(iFile--);
			}
			dialog.ButtonName = Properties.Resources.StringsExportButton;
			dialog.Filters.Add(Properties.Resources.StringsImportExportFilter, "*" + DatabaseLinker.ExtensionConfiguration);
			dialog.AllowMultiSelect = false;
			dialog.PreviewPane = false;
			dialog.Title = Properties.Resources.StringsExport;
			dialog.InitialFileName = Properties.Resources.StringsExportFileName + DatabaseLinker.ExtensionConfiguration;
			// A nonzero result means the user confirmed a file name.
			if (dialog.Show() != 0)
			{
				textBox_Location.Text = dialog.Item;
				// The location is now set, so only the selections decide whether OK is enabled.
				button_OK.Enabled = listBox_Connections.SelectedItems.Count > 0 | listBox_Maps.SelectedItems.Count > 0;
			}
		}

		private void DialogExport_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				foreach (Connection connection in listBox_Connections.SelectedItems)
				{
					_configuration.AddConnection(connection);
					_configuration.AddSchemaType(SchemaType.GetSchemaType(connection.type));
				}
				foreach (Document document in listBox_Maps.SelectedItems)
				{
					Elnerex.MindManager.Interop.Document map = null;
					// The list holds only Document entries, so each one is matched back to its
					// open map by Guid.
					foreach (Elnerex.MindManager.Interop.Document doc in _application.AllDocuments)
					{
						if (doc.Guid == document.Guid)
						{
							map = doc;
							break;
						}
					}
					foreach (Topic topic in map.Range(MmRange.mmRangeAllTopics, true))
					{
						if (topic.ContainsAttributesNamespace(DatabaseLinker.Uri))
						{
							Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri)
								.GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
							// Topics whose connection URI does not resolve to a known connection
							// are skipped.
							if (connection == null)
							{
								continue;
							}
							_configuration.AddConnection(connection);
							_configuration.AddSchemaType(SchemaType.GetSchemaType(connection.type));
						}
					}
				}
			}
		}

		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Both list boxes share this handler; OK needs a selected item in either list and a
			// non-empty location.
			button_OK.Enabled = (listBox_Connections.SelectedItems.Count > 0 | listBox_Maps.SelectedItems.Count > 0) &
			                    (textBox_Location.Text != string.Empty);
		}

		private void DialogExport_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			_application.ShowHelp(__helpIdDialogExport);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof( DialogExport));
			this.panel1 = new System.Windows.Forms.Panel();
			this.listBox_Connections = new System.Windows.Forms.ListBox();
			this.label_Connections = new System.Windows.Forms.Label();
			this.listBox_Maps = new System.Windows.Forms.ListBox();
			this.label_Maps = new System.Windows.Forms.Label();
			this.textBox_Location = new System.Windows.Forms.TextBox();
			this.label_Location = new System.Windows.Forms.Label();
			this.button_Select = new System.Windows.Forms.Button();
			this.label_Dividor1 = new System.Windows.Forms.Label();
			this.button_OK = new System.Windows.Forms.Button();
			this.button_Cancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.listBox_Connections);
			this.panel1.Controls.Add(this.label_Connections);
			this.panel1.Controls.Add(this.listBox_Maps);
			this.panel1.Controls.Add(this.label_Maps);
			this.panel1.Controls.Add(this.textBox_Location);
			this.panel1.Controls.Add(this.label_Location);
			this.panel1.Controls.Add(this.button_Select);
			this.panel1.Controls.Add(this.label_Dividor1);
			this.panel1.Controls.Add(this.button_OK);
			this.panel1.Controls.Add(this.button_Cancel);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// listBox_Connections
			// 
			this.listBox_Connections.FormattingEnabled = true;
			resources.ApplyResources(this.listBox_Connections, "listBox_Connections");
			this.listBox_Connections.Name = "listBox_Connections";
			this.listBox_Connections.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBox_Connections.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// label_Connections
			// 
			resources.ApplyResources(this.label_Connections, "label_Connections");
			this.label_Connections.Name = "label_Connections";
			// 
			// listBox_Maps
			// 
			this.listBox_Maps.FormattingEnabled = true;
			resources.ApplyResources(this.listBox_Maps, "listBox_Maps");
			this.listBox_Maps.Name = "listBox_Maps";
			this.listBox_Maps.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBox_Maps.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// label_Maps
			// 
			resources.ApplyResources(this.label_Maps, "label_Maps");
			this.label_Maps.Name = "label_Maps";
			// 
			// textBox_Location
			// 
			resources.ApplyResources(this.textBox_Location, "textBox_Location");
			this.textBox_Location.Name = "textBox_Location";
			this.textBox_Location.ReadOnly = true;
			// 
			// label_Location
			// 
			resources.ApplyResources(this.label_Location, "label_Location");
			this.label_Location.Name = "label_Location";
			// 
			// button_Select
			// 
			resources.ApplyResources(this.button_Select, "button_Select");
			this.button_Select.Name = "button_Select";
			this.button_Select.UseVisualStyleBackColor = true;
			this.button_Select.Click += new System.EventHandler(this.button_Select_Click);
			// 
			// label_Dividor1
			// 
			resources.ApplyResources(this.label_Dividor1, "label_Dividor1");
			this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.label_Dividor1.Name = "label_Dividor1";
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
			// DialogExport
			// 
			this.AcceptButton = this.button_OK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_Cancel;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogExport";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogExport_FormClosing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DialogExport_HelpRequested);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}

		private void InitializeRessources()
		{
			panel1.SuspendLayout();
			SuspendLayout();
			// The dialog background and divider colours come from the host application's system
			// colours.
			BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogBackgroundBegin));
			label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorGroupBoxBorder));
			button_Select.Text = Properties.Resources.DialogExportSelect;
			button_Cancel.Text = Properties.Resources.DialogExportCancel;
			button_OK.Text = Properties.Resources.DialogExportOk;
			label_Maps.Text = Properties.Resources.DialogExportMap;
			label_Connections.Text = Properties.Resources.DialogExportConnection;
			label_Location.Text = Properties.Resources.DialogExportLocation;
			Text = Properties.Resources.DialogExportTitle;
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
