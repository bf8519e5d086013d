/*
 * A modal dialog that lets the user choose which custom properties of the selected topic count as
 * basic columns, and edit the topic title template. On construction it builds the controls,
 * applies the host's colors and localized texts, then fills the checked list from the primary
 * topic's custom properties and the text box from its stored title attribute. On OK, the checked
 * items yield a business type URI, which is registered if it differs from the current one. Then
 * either the primary topic or every document topic sharing the old URI is updated and reselected.
 * Optionally the choice is also written back to the connection configuration file.
 */
using DatabaseLinker.Properties;
using Elnerex;
using Elnerex.MindManager.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DatabaseLinker
{
    /// <summary>
    /// Dialog to change the business type
    /// </summary>
    internal class DialogBusinessTypes : Form
    {
        /// <summary>
        /// Help id of this dialog
        /// </summary>
        private const int __helpIdDialogBusinessType = 151691;

        /// <summary>
        /// MindManager application object
        /// </summary>
        private readonly Elnerex.MindManager.Interop.Application _application;

        /// <summary>
        /// Container of all components
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Create the inner panel to change the backcolor
        /// </summary>
        private Panel panel1;

        /// <summary>
        /// Displays the text of the database
        /// </summary>
        private Label label_TopicText;

        /// <summary>
        /// Displays the properties
        /// </summary>
        private Label label_Properties;

        /// <summary>
        /// Colored dividor
        /// </summary>
        private Label label_Dividor1;

        /// <summary>
        /// OK button
        /// </summary>
        private Button button_OK;

        /// <summary>
        /// Cancel button
        /// </summary>
        private Button button_Cancel;

        /// <summary>
        /// Editbox to edit the topic text
        /// </summary>
        private TextBox textBox_TopicText;

        /// <summary>
        /// CheckedListBox to change the selected properties
        /// </summary>
        private CheckedListBox checkedListBox_Properties;

        /// <summary>
        /// CheckBox to edit all topics with the same database connection
        /// </summary>
        private CheckBox checkBox_ChangeForAll;

        /// <summary>
        /// Save the selected columns and the topic text in the database configuration file
        /// </summary>
        private CheckBox checkBox_Save;

        /// <summary>
        /// Picturebox for information icon
        /// </summary>
        private PictureBox pictureBox_Information;

        /// <summary>
        /// Tooltip to show information
        /// </summary>
        private ToolTip toolTip1;

        /// <summary>
        /// Constructor
        /// </summary>
        public DialogBusinessTypes()
        {
            // The designer setup must run first because InitializeRessources and Initialize write
            // into controls it creates; Initialize must come last so the list and text box are
            // filled after resources are applied.
            InitializeComponent();
            InitializeRessources();
            _application = Component.application;
            Initialize();
        }

        /// <summary>
        /// Disable the menu if the added database is not in the configuration file
        /// </summary>
        public bool IsEnabled
            => BusinessType.CheckConnection(Component.application.ActiveDocument.Selection.PrimaryTopic, false);

        /// <summary>
        /// Initilize the dialog
        /// </summary>
        private void Initialize()
        {
            var startTopic = Component.application.ActiveDocument.Selection.PrimaryTopic;

            // Saving to the configuration file is offered only when the registry setting that
            // allows editing connections is on; otherwise the box stays disabled and unchecked.
            checkBox_Save.Enabled = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);

            foreach (CustomProperty property in startTopic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                // Each property's current Basic flag becomes its initial checked state, so an
                // untouched list reproduces the existing selection.
                checkedListBox_Properties.Items.Add(property.CustomPropertyName, property.Basic);
            }
            textBox_TopicText.Text = startTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle);
        }

        /// <summary>
        /// Return the selected columns
        /// </summary>
        private DataColumn[] GetBasicColumns()
        {
            // One column per checked item, in list order; with nothing checked the result is an
            // empty array, not null.
            var columns = new DataColumn[checkedListBox_Properties.CheckedItems.Count];
            for (var i = 0; i < columns.Length; i++)
            {
                columns[i] = new DataColumn(checkedListBox_Properties.CheckedItems[i].ToString());
            }
            return columns;
        }

        /// <summary>
        /// Save the properties in the configuration file
        /// </summary>
        /// <param name="topic"></param>
        private void SaveTopicInConfiguration(Topic topic)
        {
            // Connection, table and title all come from the topic's attributes. The title is read
            // after ChangeBusinessType has run, so it already holds the text just entered.
            var requestedConnection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));

            var requestedTable = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
            var topicText = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle);

            // Drops every column entry of this table before re-adding. The i-- keeps the index on
            // the element that shifts into the removed slot; for [A(t), B(t), C(u)] and table t,
            // both A and B are removed and C is kept.
            for (var i = 0; i < requestedConnection.Columns.Count; i++)
            {
                if (requestedConnection.Columns[i].tableName == requestedTable)
                {
                    requestedConnection.Columns.Remove(requestedConnection.Columns[i--]);
                }
            }

            // Same removal pattern for titles, so the table ends up with exactly the one title
            // added below.
            for (var i = 0; i < requestedConnection.TopicTitles.Count; i++)
            {
                if (requestedConnection.TopicTitles[i].tableName == requestedTable)
                {
                    requestedConnection.TopicTitles.Remove(requestedConnection.TopicTitles[i--]);
                }
            }
            foreach (CustomProperty property in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                // A column is marked as header when its name appears as a bracketed placeholder in
                // the title, e.g. "[City]" in "[Name] - [City]".
                Column column = new Column
                {
                    basic = property.Basic,
                    header = topicText.Contains("[" + property.CustomPropertyName + "]"),
                    columnName = property.CustomPropertyName,
                    tableName = requestedTable
                };
                // Properties that are neither basic nor used in the title are not written, so the
                // file lists only columns that matter.
                if (column.basic || column.header)
                {
                    requestedConnection.Columns.Add(column);
                }
            }
            // Exactly one title per table after the removal loop above.
            requestedConnection.TopicTitles.Add(new TopicTitle(requestedTable, topicText));

            // The file name is the connection URI with the connection prefix and its following dot
            // removed, plus the connection extension, inside the user's connection folder.
            Connection.SaveConnection(
                requestedConnection,
                Utility.UserDir +
                DatabaseLinker.FolderConnection +
                "\\" +
                requestedConnection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) +
                DatabaseLinker.ExtensionConnection);
        }

        /// <summary>
        /// Change the business type for the whole document
        /// </summary>
        /// <param name="document"></param>
        /// <param name="oldUri"></param>
        /// <param name="newUri"></param>
        /// <param name="topicText"></param>
        private void ChangeBusinessType(Document document, string oldUri, string newUri, string topicText)
        {
            var topics = new List<Topic>();

            // Collects every topic of the document; filtering by business type happens in the list
            // overload.
            foreach (Topic topic in document.Range(MmRange.mmRangeAllTopics, true))
            {
                topics.Add(topic);
            }
            ChangeBusinessType(topics, oldUri, newUri, topicText);
        }

        /// <summary>
        /// Change the business type for a single topic
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="oldUri"></param>
        /// <param name="newUri"></param>
        /// <param name="topicText"></param>
        private void ChangeBusinessType(Topic topic, string oldUri, string newUri, string topicText)
        {
            // Wraps the single topic so both scopes share one implementation.
            var topics = new List<Topic>();
            topics.Add(topic);
            ChangeBusinessType(topics, oldUri, newUri, topicText);
        }

        /// <summary>
        /// Change the business type
        /// </summary>
        /// <param name="topics"></param>
        /// <param name="oldUri"></param>
        /// <param name="newUri"></param>
        /// <param name="topicText"></param>
        private void ChangeBusinessType(List<Topic> topics, string oldUri, string newUri, string topicText)
        {
            var selection = _application.ActiveDocument.Selection;
            // The selection is cleared first so that afterwards it holds exactly the topics this
            // call changed.
            selection.RemoveAll();

            foreach (var topic in topics)
            {
                // Topics of any other business type are left untouched.
                if (topic.BusinessTopic.BusinessTypeUri == oldUri)
                {
                    bool addToSelection = false;

                    // The title is rewritten only when it differs, which avoids recomputing
                    // unchanged topics.
                    if (topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle) != topicText)
                    {
                        topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTitle, topicText);

                        // The topic's stored data is parsed back into a table; placeholders are
                        // filled from its first row only.
                        var customTable = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                        // Without a count attribute the topic counts as one row and gets no
                        // suffix.
                        int row = 1;
                        if (topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeCount))
                        {
                            row = Convert.ToInt32(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeCount));
                        }

                        var displayText = topicText;
                        foreach (CustomProperty property in topic.DataContainer.CustomProperties.CustomPropertyCollection)
                        {
                            // Placeholders naming properties the topic lacks stay in the text
                            // literally.
                            if (displayText.Contains("[" + property.CustomPropertyName + "]"))
                            {
                                displayText = displayText.Replace("[" + property.CustomPropertyName + "]", customTable.Rows[0][property.CustomPropertyName].ToString());
                            }
                        }
                        // Template "[Name] - [City]" with first row Name=A1, City=B2 and count 3
                        // gives "A1 - B2 (3)"; with count 1 it gives "A1 - B2".
                        topic.Text = (row > 1) ? displayText + " (" + row.ToString() + ")" : displayText;
                        addToSelection = true;
                    }

                    // Business type data changes only when the checked columns produced a
                    // different URI.
                    if (oldUri != newUri)
                    {
                        // The control strip is removed under the old URI before the topic
                        // switches, since afterwards the old URI is no longer on the topic.
                        ControlStrips.RemoveControlStrip(topic, oldUri);

                        // Clearing this attribute resets the topic's stored existence flag once it
                        // moves to the new business type.
                        topic.GetAttributes(DatabaseLinker.Uri).DeleteAttribute(DatabaseLinker.AttributeExists);
                        // The new URI is kept both in the linker's own attribute and on the
                        // business topic so the two stay consistent.
                        topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, newUri);
                        topic.BusinessTopic.BusinessTypeUri = newUri;
                        addToSelection = true;
                    }

                    // Only topics where the title or the business type changed end up selected.
                    if (addToSelection)
                    {
                        selection.Add(topic);
                    }
                }
            }
        }

        /// <summary>
        /// OK button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_OK_Click(object sender, EventArgs e)
        {
            // The primary topic is read again at click time rather than reused from Initialize.
            var startTopic = Component.application.ActiveDocument.Selection.PrimaryTopic;
            var topicText = textBox_TopicText.Text;
            var oldUri = startTopic.BusinessTopic.BusinessTypeUri;
            // The new URI is derived from the checked columns; if the checks are unchanged it
            // equals oldUri.
            var newUri = BusinessType.CreateBusinessTypeUri(startTopic, GetBasicColumns(), true);

            // A business type is registered only for a new URI, so an unchanged selection
            // registers nothing.
            if (newUri != oldUri)
            {
                BusinessType.AddBusinessType(newUri, startTopic, GetBasicColumns(), false);
            }

            // The "change for all" box widens the update from the primary topic to every topic in
            // the document with the same old URI.
            if (checkBox_ChangeForAll.Checked)
            {
                ChangeBusinessType(_application.ActiveDocument, oldUri, newUri, topicText);
            }
            else
            {
                ChangeBusinessType(startTopic, oldUri, newUri, topicText);
            }

            // Saving runs after the change so the configuration receives the updated title and
            // URI.
            if (checkBox_Save.Checked)
            {
                SaveTopicInConfiguration(startTopic);
            }
        }
        /// <summary>
        /// Help was requested
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="hlpevent"></param>
        private void DialogBusinessTypes_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens the host application's help at this dialog's topic id.
            _application.ShowHelp(__helpIdDialogBusinessType);
        }

        /// <summary>
        /// Free used resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the tooltip, so disposing it releases that too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Do not modify this code!
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(DialogBusinessTypes));
            panel1 = new Panel();
            textBox_TopicText = new TextBox();
            label_TopicText = new Label();
            checkedListBox_Properties = new CheckedListBox();
            label_Properties = new Label();
            checkBox_Save = new CheckBox();
            checkBox_ChangeForAll = new CheckBox();
            pictureBox_Information = new PictureBox();
            label_Dividor1 = new Label();
            button_OK = new Button();
            button_Cancel = new Button();
            toolTip1 = new ToolTip(components);
            panel1.SuspendLayout();
            ((ISupportInitialize)pictureBox_Information).BeginInit();
            SuspendLayout();

            panel1.Controls.Add(textBox_TopicText);
            panel1.Controls.Add(label_TopicText);
            panel1.Controls.Add(checkedListBox_Properties);
            panel1.Controls.Add(label_Properties);
            panel1.Controls.Add(checkBox_Save);
            panel1.Controls.Add(checkBox_ChangeForAll);
            panel1.Controls.Add(pictureBox_Information);
            panel1.Controls.Add(label_Dividor1);
            panel1.Controls.Add(button_OK);
            panel1.Controls.Add(button_Cancel);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            resources.ApplyResources(textBox_TopicText, "textBox_TopicText");
            textBox_TopicText.Name = "textBox_TopicText";
            resources.ApplyResources(label_TopicText, "label_TopicText");
            label_TopicText.Name = "label_TopicText";
            resources.ApplyResources(checkedListBox_Properties, "checkedListBox_Properties");
            checkedListBox_Properties.CheckOnClick = true;
            checkedListBox_Properties.FormattingEnabled = true;
            checkedListBox_Properties.Name = "checkedListBox_Properties";
            resources.ApplyResources(label_Properties, "label_Properties");
            label_Properties.Name = "label_Properties";
            resources.ApplyResources(checkBox_Save, "checkBox_Save");
            checkBox_Save.Name = "checkBox_Save";
            checkBox_Save.UseVisualStyleBackColor = true;
            resources.ApplyResources(checkBox_ChangeForAll, "checkBox_ChangeForAll");
            checkBox_ChangeForAll.Name = "checkBox_ChangeForAll";
            checkBox_ChangeForAll.UseVisualStyleBackColor = true;
            pictureBox_Information.Image = DatabaseLinker.InfoButton;
            resources.ApplyResources(pictureBox_Information, "pictureBox_Information");
            pictureBox_Information.Name = "pictureBox_Information";
            pictureBox_Information.TabStop = false;
            resources.ApplyResources(label_Dividor1, "label_Dividor1");
            label_Dividor1.BackColor = SystemColors.ControlDark;
            label_Dividor1.Name = "label_Dividor1";
            resources.ApplyResources(button_OK, "button_OK");
            button_OK.DialogResult = DialogResult.OK;
            button_OK.Name = "button_OK";
            button_OK.UseVisualStyleBackColor = true;
            button_OK.Click += new EventHandler(button_OK_Click);
            resources.ApplyResources(button_Cancel, "button_Cancel");
            button_Cancel.DialogResult = DialogResult.Cancel;
            button_Cancel.Name = "button_Cancel";
            button_Cancel.UseVisualStyleBackColor = true;
            AcceptButton = button_OK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = button_Cancel;
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogBusinessTypes";
            ShowInTaskbar = false;
            HelpRequested += new HelpEventHandler(DialogBusinessTypes_HelpRequested);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)pictureBox_Information).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Initialize the dialog with the correct colors, texts and images
        /// </summary>
        private void InitializeRessources()
        {
            // Layout is suspended while colors and texts change, so the dialog is laid out once at
            // the end instead of after every assignment.
            panel1.SuspendLayout();
            SuspendLayout();

            // Colors come from the host application as Win32 color values and are converted, so
            // the dialog matches the host's theme rather than the designer's defaults.
            BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogBackgroundBegin));
            label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorGroupBoxBorder));

            // Localized texts overwrite whatever the designer resources assigned in
            // InitializeComponent.
            checkBox_ChangeForAll.Text = Resources.DialogBusinessTypeChangeForAll;
            checkBox_Save.Text = Resources.DialogBusinessTypeSave;
            button_OK.Text = Resources.DialogBusinessTypeOk;
            button_Cancel.Text = Resources.DialogBusinessTypeCancel;
            label_Properties.Text = Resources.DialogBusinessTypeProperties;
            label_TopicText.Text = Resources.DialogBusinessTypeTopicText;
            Text = Resources.DialogBusinessTypeTitle;

            // The tooltip on the information icon explains what the "change for all" option does.
            toolTip1.SetToolTip(pictureBox_Information, Resources.DialogBusinessTypeChangeForAllToolTip);

            // Layout resumes without an immediate relayout, and only the inner panel is laid out
            // explicitly.
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
