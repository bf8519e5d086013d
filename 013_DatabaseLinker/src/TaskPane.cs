using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Interop = Elnerex.MindManager.Interop;
using Elnerex;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    /// <summary>
    /// The browse pane: pick a connection and a table, search its records page by page, choose the columns that
    /// make the topic text and basic properties, and add the checked records as topics (under the current topic,
    /// the central topic, each selected topic, or in a new map).
    /// </summary>
    internal class TaskPane : UserControl
    {
        private readonly Interop.Application _application;
        private readonly ComboBox comboBox_Connections;
        private readonly ComboBox comboBox_Tables;
        private readonly CheckedListBox checkedListBox_Columns;
        private readonly TextBox textBox_Search;
        private readonly Button button_Search;
        private readonly Button button_Previous;
        private readonly Button button_Next;
        private readonly ListView listView_Results;
        private readonly Label label_Count;
        private readonly ComboBox comboBox_AddToMap;
        private readonly Button button_AddToMap;
        private readonly Button button_AddConnection;

        private Connection _connection;
        private SchemaType _schemaType;
        private DataTable _results;
        private int _page = 1;
        private int _limit = 10;
        private int _maxResults;

        public TaskPane(Interop.Application application)
        {
            _application = application;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            button_AddConnection = new Button { Name = "button_AddConnection", Text = Resources.TaskPaneAddConnection, Image = DatabaseLinker.AddConnection, AutoSize = true };
            comboBox_Connections = new ComboBox { Name = "comboBox_Connections", DropDownStyle = ComboBoxStyle.DropDownList, Width = 360 };
            comboBox_Tables = new ComboBox { Name = "comboBox_Tables", DropDownStyle = ComboBoxStyle.DropDownList, Width = 360 };
            checkedListBox_Columns = new CheckedListBox { Name = "checkedListBox_Columns", Width = 360, Height = 100, CheckOnClick = true };
            textBox_Search = new TextBox { Name = "textBox_Search", Width = 360 };
            button_Search = new Button { Name = "button_Search", Text = Resources.TaskPaneSearch, Image = DatabaseLinker.Search, AutoSize = true };
            button_Previous = new Button { Name = "button_Previous", Text = Resources.TaskPanePrevious, Image = DatabaseLinker.Previous, AutoSize = true };
            button_Next = new Button { Name = "button_Next", Text = Resources.TaskPaneNext, Image = DatabaseLinker.Next, AutoSize = true };
            label_Count = new Label { Name = "label_Count", AutoSize = true };
            listView_Results = new ListView { Name = "listView_Results", View = View.Details, CheckBoxes = true, FullRowSelect = true, Width = 360, Height = 220 };
            comboBox_AddToMap = new ComboBox { Name = "comboBox_AddToMap", DropDownStyle = ComboBoxStyle.DropDownList, Width = 360 };
            comboBox_AddToMap.Items.AddRange(new object[] { Resources.TaskPaneAddToMapCurrentTopic, Resources.TaskPaneAddToMapCentralTopic, Resources.TaskPaneAddToMapSelection, Resources.TaskPaneAddToMapNewMap });
            comboBox_AddToMap.SelectedIndex = 0;
            button_AddToMap = new Button { Name = "button_AddToMap", Text = Resources.TaskPaneAddToMap, Image = DatabaseLinker.AddToMap, AutoSize = true };

            panel.Controls.AddRange(new Control[] {
                button_AddConnection,
                new Label { Text = Resources.TaskPaneSelectConnection, AutoSize = true }, comboBox_Connections,
                new Label { Text = Resources.TaskPaneSelectTable, AutoSize = true }, comboBox_Tables,
                new Label { Text = Resources.TaskPaneColumns, AutoSize = true }, checkedListBox_Columns,
                new Label { Text = Resources.TaskPaneRunQuery, AutoSize = true, MaximumSize = new Size(360, 0) }, textBox_Search, button_Search,
                label_Count, listView_Results, button_Previous, button_Next,
                comboBox_AddToMap, button_AddToMap });
            Controls.Add(panel);

            button_AddConnection.Click += (s, e) => new DialogConnections().ShowDialog();
            comboBox_Connections.SelectedIndexChanged += comboBox_Connections_SelectedIndexChanged;
            comboBox_Tables.SelectedIndexChanged += comboBox_Tables_SelectedIndexChanged;
            button_Search.Click += (s, e) => { _page = 1; Search(); };
            button_Previous.Click += (s, e) => { if (_page > 1) { _page--; Search(); } };
            button_Next.Click += (s, e) => { if (_page * _limit < _maxResults) { _page++; Search(); } };
            button_AddToMap.Click += (s, e) => AddToMap();
        }

        /// <summary>
        /// Lists the loaded connections again, keeping the selected one where it still exists. Callable from any thread.
        /// </summary>
        public void UpdateConnections()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateConnections));
                return;
            }
            Connection selected = _connection;
            comboBox_Connections.Items.Clear();
            comboBox_Connections.Items.AddRange(Component.connections.ToArray());
            if (selected != null && comboBox_Connections.Items.Contains(selected))
                comboBox_Connections.SelectedItem = selected;
            else
            {
                _connection = null;
                comboBox_Tables.Items.Clear();
                checkedListBox_Columns.Items.Clear();
                listView_Results.Items.Clear();
            }
        }

        /// <summary>
        /// Takes the number of records a page shows from the settings.
        /// </summary>
        public void UpdateSettings()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateSettings));
                return;
            }
            _limit = Component.settings.CountShownRecords;
        }

        private void comboBox_Connections_SelectedIndexChanged(object sender, EventArgs e)
        {
            _connection = comboBox_Connections.SelectedItem as Connection;
            comboBox_Tables.Items.Clear();
            checkedListBox_Columns.Items.Clear();
            listView_Results.Items.Clear();
            _schemaType = _connection == null ? null : SchemaType.GetSchemaType(_connection.type);
            if (_schemaType == null)
                return;
            Cursor = Cursors.WaitCursor;
            object[] tables = DataLayer.GetSchemaWithRestrictions(new DataObject(_connection, _schemaType, DatabaseLinker.SchemaTypeTables));
            Cursor = Cursors.Default;
            if (tables == null)
                return;
            foreach (object table in tables)
            {
                // Tables hidden in the connection's configuration map are not offered.
                if (table != null && !_connection.ContainsTable(table.ToString()))
                    comboBox_Tables.Items.Add(table.ToString());
            }
        }

        private void comboBox_Tables_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkedListBox_Columns.Items.Clear();
            listView_Results.Items.Clear();
            if (comboBox_Tables.SelectedItem == null)
                return;
            string table = comboBox_Tables.SelectedItem.ToString();
            DataTable columns = DataLayer.GetColumns(new DataObject(_connection, _schemaType, new DataTable(table)));
            columns.TableName = table;
            Utility.SetPrimaryKeys(columns, _connection, _schemaType);
            int shown = 0;
            foreach (DataColumn column in columns.Columns)
            {
                if (column.DataType == typeof(sbyte) || column.DataType == typeof(byte[]) || column.DataType == typeof(byte))
                    continue;
                // The configuration's basic columns are checked; without any, the first two that are no key are
                // (as a relation's topics show them).
                bool check = _connection.ContainsBasicColumns(table) ? _connection.IsBasicColumn(table, column.ColumnName) : shown < 2 && !Utility.IsPrimaryKey(column.ColumnName, columns);
                checkedListBox_Columns.Items.Add(column.ColumnName, check);
                if (check) shown++;
            }
            _page = 1;
            Search();
        }

        /// <summary>
        /// Reads one page of the table's records whose text columns hold the search text.
        /// </summary>
        private void Search()
        {
            if (_connection == null || _schemaType == null || comboBox_Tables.SelectedItem == null)
                return;
            string table = comboBox_Tables.SelectedItem.ToString();
            DataObject data = new DataObject(_connection, _schemaType, new DataTable(table));
            data.SearchTerm = textBox_Search.Text;
            data.Limit = _limit;
            data.Start = _page;
            DataTable results = DataLayer.Search(data);
            if (results.Namespace == "uri:elnerex.dblinker.error")
                return;
            results.TableName = table;
            Utility.SetPrimaryKeys(results, _connection, _schemaType);
            _results = results;
            _maxResults = data.maxResults;

            listView_Results.Columns.Clear();
            listView_Results.Items.Clear();
            foreach (DataColumn column in _results.Columns)
                listView_Results.Columns.Add(column.ColumnName, 80);
            foreach (DataRow row in _results.Rows)
            {
                var item = new ListViewItem(Array.ConvertAll(row.ItemArray, value => Convert.ToString(value))) { Tag = row };
                listView_Results.Items.Add(item);
            }
            label_Count.Text = string.Format(Resources.StringsRecordCount, _maxResults, table);
            button_Previous.Enabled = _page > 1;
            button_Next.Enabled = _page * _limit < _maxResults;
        }

        /// <summary>
        /// Adds the checked records (all shown ones when none is checked) as topics of one business type.
        /// </summary>
        private void AddToMap()
        {
            if (_results == null || _results.Rows.Count == 0)
                return;
            var rows = new List<DataRow>();
            foreach (ListViewItem item in listView_Results.CheckedItems)
                rows.Add((DataRow)item.Tag);
            if (rows.Count == 0)
                foreach (DataRow row in _results.Rows)
                    rows.Add(row);

            var columns = new List<DataColumn>();
            foreach (object column in checkedListBox_Columns.CheckedItems)
                columns.Add(_results.Columns[column.ToString()]);

            Interop.Document document = _application.ActiveDocument;
            if (document == null || comboBox_AddToMap.SelectedIndex == 3)
            {
                document = _application.Documents.Add(true);
                document.Activate();
            }
            var parents = new List<Interop.Topic>();
            switch (comboBox_AddToMap.SelectedIndex)
            {
                case 0:
                    parents.Add(document.Selection.PrimaryTopic ?? document.CentralTopic);
                    break;
                case 2:
                    foreach (object selected in document.Selection)
                        if (selected is Interop.Topic)
                            parents.Add((Interop.Topic)selected);
                    if (parents.Count == 0)
                        parents.Add(document.CentralTopic);
                    break;
                default:
                    parents.Add(document.CentralTopic);
                    break;
            }

            Interop.Transaction transaction = document.NewTransaction(Resources.TransactionCreateTopic);
            transaction.Execute += pDocument =>
            {
                string uri = BusinessType.CreateBusinessTypeUri(_connection, _results, columns.ToArray(), false);
                BusinessType.AddBusinessType(uri, _results, _connection, columns.ToArray(), true);
                foreach (Interop.Topic parent in parents)
                    foreach (DataRow row in rows)
                        CreateTopic(parent, row, uri, columns);
            };
            transaction.Start();
        }

        private void CreateTopic(Interop.Topic parent, DataRow row, string uri, List<DataColumn> columns)
        {
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(_results.Clone());
            dataSet.Tables[0].Rows.Add(row.ItemArray);
            StringWriter writer = new StringWriter();
            dataSet.WriteXml(writer, XmlWriteMode.WriteSchema);

            string title = string.Empty;
            if (_connection.ContainsHeaderColumns(_results.TableName) && _connection.GetTopicTitle(_results.TableName) != string.Empty)
                title = _connection.GetTopicTitle(_results.TableName);
            else
            {
                foreach (DataColumn column in columns)
                    title += "[" + column.ColumnName + "] ";
                title = title.Trim();
            }
            if (title == string.Empty)
                title = _results.TableName;

            Interop.Topic topic = parent.AddSubTopic(_results.TableName);
            Interop.CustomAttributes attributes = topic.GetAttributes(DatabaseLinker.Uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeConnectionUri, _connection.uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeServer, _connection.server);
            attributes.SetAttributeValue(DatabaseLinker.AttributeDatabase, _connection.database);
            attributes.SetAttributeValue(DatabaseLinker.AttributeTable, _results.TableName);
            attributes.SetAttributeValue(DatabaseLinker.AttributeTitle, title);
            attributes.SetAttributeValue(DatabaseLinker.AttributeData, writer.ToString());
            topic.BusinessTopic.BusinessTypeUri = uri;
        }
    }
}
