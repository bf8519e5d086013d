using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnerex.MindManager.Host;
using Elnerex.MindManager.Interop;
using Elnerex.Tests.Host;
using Extensibility;
using Microsoft.Win32;
using MySqlConnector;
using Xunit;
using Control = System.Windows.Forms.Control;

namespace Elnerex.Tests.P013
{
    /// <summary>
    /// DatabaseLinker connected as MapHost connects it (stand-in Application, the add-in's folder beside the tests),
    /// against the MariaDB server on 127.0.0.1 (.ci/run starts it and creates the user dblinker; the PostgreSQL test
    /// needs the PostgreSQL server with the user pglinker and the database dblinker_test). Each test makes
    /// its own database with two related tables. Where the expired-product answer disables a command, the test
    /// starts behind it with the command's own handler.
    /// </summary>
    public class DatabaseLinkerJobsTests : IDisposable
    {
        private const string AddInKey = @"Software\Elnerex\MindManager\23\AddIns\Elnerex.DatabaseLinker.AddIn.23";
        private const string Database = "dblinker_test";
        private Form _window;
        private Timer _answer;
        private HostApplication _app;
        private IDTExtensibility2 _addIn;
        private readonly Assembly _dbl = Assembly.Load("DatabaseLinker");
        private string _serverUrl = "127.0.0.1";
        private string _caption;

        public DatabaseLinkerJobsTests() => UiThread.Run(() =>
        {
            Sql("CREATE DATABASE IF NOT EXISTS " + Database + "; USE " + Database + "; DROP TABLE IF EXISTS orders; DROP TABLE IF EXISTS customers;" +
                "CREATE TABLE customers (id INT PRIMARY KEY, name VARCHAR(50), city VARCHAR(50));" +
                "CREATE TABLE orders (id INT PRIMARY KEY, customer_id INT, item VARCHAR(50));" +
                "INSERT INTO customers VALUES (1, 'Ada', 'London'), (2, 'Bob', 'Paris');" +
                "INSERT INTO orders VALUES (10, 1, 'Lamp'), (11, 1, 'Desk'), (12, 2, 'Chair');");
            // A fresh install: the host's add-in key, no user folder yet.
            Registry.CurrentUser.DeleteSubKeyTree(AddInKey, false);
            Registry.CurrentUser.CreateSubKey(AddInKey).Close();
            string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MindManager", "23", "Database Linker");
            if (Directory.Exists(userDir)) Directory.Delete(userDir, true);

            _window = new Form();
            _answer = new Timer { Interval = 100 };
            _answer.Tick += (s, e) => Answer();
            _answer.Start();
            _app = new HostApplication(_window, MapHostRunner.Dir);
            _addIn = (IDTExtensibility2)Activator.CreateInstance(_dbl.GetType("DatabaseLinker.Connect"));
            SetStatic("Component", "settings", null);
            Array custom = new object[0];
            _addIn.OnConnection(_app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            Pump(() => Static("Component", "settings") != null);
        });

        public void Dispose() => UiThread.Run(() =>
        {
            Array custom = new object[0];
            _addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            _answer.Dispose();
            _window.Dispose();
        });

        private static void Sql(string sql)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;User ID=dblinker;Password=dblinker-pw"))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection)) command.ExecuteNonQuery();
            }
        }

        /// <summary>Answers the message boxes (OK) and the server address dialog, as a user would.</summary>
        private void Answer()
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!form.Visible) continue;
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Button ok = Buttons(form).FirstOrDefault(b => b.DialogResult == DialogResult.OK);
                    if (ok != null) ok.PerformClick(); else if (form.AcceptButton != null) form.AcceptButton.PerformClick(); else form.Close();
                }
                if (form.GetType().Name == "DialogExport")
                {
                    // The user picks the connection and the file (the host's dialog answers AnswerFile), then OK.
                    ListBox list = Get<ListBox>(form, "listBox_Connections");
                    list.SelectedItem = list.Items.Cast<object>().First(c => c.ToString() == "Shop");
                    Call(form, "button_Select_Click", null, EventArgs.Empty);
                    Get<Button>(form, "button_OK").PerformClick();
                }
                if (form.GetType().Name == "DialogBusinessTypes")
                {
                    Get<TextBox>(form, "textBox_TopicText").Text = _caption;
                    Get<Button>(form, "button_OK").PerformClick();
                }
                if (form.GetType().Name == "DialogServerUrl")
                {
                    form.Controls.Find("textBox_Url", true)[0].Text = _serverUrl;
                    ((Button)form.AcceptButton).PerformClick();
                }
            }
        }

        private static System.Collections.Generic.IEnumerable<Button> Buttons(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => (c is Button b ? new[] { b } : new Button[0]).Concat(Buttons(c)));

        private static void Pump(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 30)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done(), "timed out");
        }

        private object Static(string type, string name) =>
            _dbl.GetType("DatabaseLinker." + type).GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
        private void SetStatic(string type, string name, object value) =>
            _dbl.GetType("DatabaseLinker." + type).GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);

        private string Res(string name) =>
            (string)_dbl.GetType("DatabaseLinker.Properties.Resources").GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        private static T Get<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        private static void Call(object owner, string method, params object[] args) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);

        /// <summary>Tests the connection as the dialog holds it (with this password) and returns the status shown.</summary>
        private string Verify(Form dialog, string password)
        {
            Get<TextBox>(dialog, "textBox_Password").Text = password;
            Label status = Get<Label>(dialog, "label_ConnectionStatus");
            status.Text = string.Empty;
            Call(dialog, "button_testConnection_Click", null, EventArgs.Empty);
            Pump(() => !Get<bool>(dialog, "_isRunning") && status.Text.Length > 0 && status.Text != Res("StringsVerifyConnection"));
            return status.Text;
        }

        /// <summary>The add-connection dialog as the user fills it: type, name, credentials, server, database.</summary>
        private Form AddConnectionDialog(string name, string typeName = "MySQL", string user = "dblinker", string password = "dblinker-pw")
        {
            Form dialog = (Form)Activator.CreateInstance(_dbl.GetType("DatabaseLinker.DialogConnections"));
            dialog.Show();
            ComboBox type = Get<ComboBox>(dialog, "comboBox_Type");
            type.SelectedItem = type.Items.Cast<object>().First(t => t.ToString() == typeName);
            Call(dialog, "comboBox_Type_SelectedIndexChanged", type, EventArgs.Empty);
            Get<TextBox>(dialog, "textBox_ConnectionName").Text = name;
            Get<TextBox>(dialog, "textBox_Username").Text = user;
            Get<TextBox>(dialog, "textBox_Password").Text = password;
            Call(dialog, "button_ServerOK_Click", null, EventArgs.Empty);
            ComboBox databases = Get<ComboBox>(dialog, "comboBox_Databases");
            Pump(() => !Get<bool>(dialog, "_isRunning") && databases.Items.Contains(Database));
            databases.SelectedItem = Database;
            Call(dialog, "comboBox_Databases_SelectedIndexChanged", databases, EventArgs.Empty);
            return dialog;
        }

        [Fact]
        public void AddConnection_TestsItOnceWithAWrongPassword_ThenSavesItWithItsCredentials() => UiThread.Run(() =>
        {
            Form dialog = AddConnectionDialog("Shop");
            Assert.Equal(Res("StringsConnectionInvalid"), Verify(dialog, "not-the-password"));
            Assert.Equal(Res("StringsConnectionValid"), Verify(dialog, "dblinker-pw"));
            dialog.DialogResult = DialogResult.OK;
            dialog.Close();

            var connections = (IList)Static("Component", "connections");
            object shop = connections.Cast<object>().Single(c => c.ToString() == "Shop");
            string uri = (string)shop.GetType().GetField("uri").GetValue(shop);
            string hash = uri.Substring(uri.LastIndexOf('.') + 1);
            Type utility = _dbl.GetType("Elnerex.Utility");
            // The file name as the add-in builds it (backslash separators, which MONO_IOMAP maps where it is set).
            string file = (string)utility.GetProperty("UserDir").GetValue(null) + "Connections\\" + hash + ".dxpq";
            Assert.Contains("<Database>dblinker_test</Database>", File.ReadAllText(file));
            Assert.Equal("dblinker-pw", utility.GetMethod("LoadFromReg").Invoke(null, new object[] { hash, "Password" }));
        });

        [Fact]
        public void AddConnection_PostgreSql_ListsTheDatabasesThroughPostgres() => UiThread.Run(() =>
        {
            // PostgreSQL on 127.0.0.1 (the README's lines): the user pglinker has no database named after it.
            Form dialog = AddConnectionDialog("Pg", "PostgreSQL", "pglinker", "pglinker-pw");
            Assert.Equal(Res("StringsConnectionValid"), Verify(dialog, "pglinker-pw"));
            dialog.Close();
        });

        private static object Scalar(string sql)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Database=" + Database + ";User ID=dblinker;Password=dblinker-pw"))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection)) return command.ExecuteScalar();
            }
        }

        private object Shop()
        {
            Form dialog = AddConnectionDialog("Shop");
            dialog.DialogResult = DialogResult.OK;
            dialog.Close();
            return ((IList)Static("Component", "connections")).Cast<object>().Single(c => c.ToString() == "Shop");
        }

        /// <summary>In the task pane: the connection, the table, the columns that make the text, then Add to map.</summary>
        private HostDocument AddCustomers(params string[] columns)
        {
            var map = (HostDocument)_app.Documents.Add(true);
            object shop = Shop();
            var pane = (Control)Static("Component", "taskPane");
            Get<ComboBox>(pane, "comboBox_Connections").SelectedItem = shop;
            Get<ComboBox>(pane, "comboBox_Tables").SelectedItem = "customers";
            CheckedListBox shown = Get<CheckedListBox>(pane, "checkedListBox_Columns");
            for (int i = 0; i < shown.Items.Count; i++) shown.SetItemChecked(i, columns.Contains(shown.Items[i].ToString()));
            Call(pane, "AddToMap");
            return map;
        }

        private string Res2(string name) =>
            (string)_dbl.GetType("DatabaseLinker.DatabaseLinker").GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        private static void Select(HostDocument map, params HostTopic[] topics)
        {
            map.HostSelection.Items.Clear();
            map.HostSelection.Items.AddRange(topics);
        }

        private HostCommand Command(string caption) => _app.HostCommands.Items.Last(c => c.Caption == caption);

        /// <summary>Clicks a command on the selected topic; the expired product disables it, so the click goes behind the check.</summary>
        private void Click(HostDocument map, HostTopic topic, string caption)
        {
            Select(map, topic);
            Assert.False(Command(caption).RaiseUpdateState(out _));
            Command(caption).RaiseClick();
        }

        private static string Text(HostTopic topic) => string.Join(",", topic.Children.Select(c => c.Text + (c.Children.Count > 0 ? "(" + Text(c) + ")" : "")));

        [Fact]
        public void Browse_AddsTheRecordsAsTopicsWithTheirProperties() => UiThread.Run(() =>
        {
            HostDocument map = AddCustomers("name", "city");
            Assert.Equal("Ada London,Bob Paris", Text(map.HostCentralTopic));
            HostTopic ada = map.HostCentralTopic.Children[0];
            Assert.Equal("name=Ada;city=London", string.Join(";", ada.HostBusiness.Properties.Select(p => p.Name + "=" + p.Value)));
            // The primary key, found through the MySQL index schema (INDEX_NAME = 'PRIMARY'), makes it a record with identifier.
            Assert.StartsWith(Res2("UriBusinessTypeIdentifier"), ada.HostBusiness.BusinessTypeUri);
        });

        [Fact]
        public void FollowRelation_AddsTheRelatedRowsUnderTheRecord() => UiThread.Run(() =>
        {
            object shop = Shop();
            Type relationType = _dbl.GetType("DatabaseLinker.Relation");
            object relation = Activator.CreateInstance(relationType);
            foreach (var field in new[] { ("uri", "r1"), ("relationName", "Orders"), ("primaryTable", "customers"), ("foreignTable", "orders"), ("primaryKey", "id"), ("foreignKey", "customer_id") })
                relationType.GetField(field.Item1).SetValue(relation, field.Item2);
            ((IList)shop.GetType().GetField("Relations").GetValue(shop)).Add(relation);
            HostDocument map = AddCustomers("name", "city");

            Click(map, map.HostCentralTopic.Children[0], "Orders");
            Assert.Equal("Ada London(Orders(1 Lamp,1 Desk)),Bob Paris", Text(map.HostCentralTopic));
        });

        [Fact]
        public void EditRecord_WritesTheChangedPropertyToTheRow() => UiThread.Run(() =>
        {
            HostTopic ada = AddCustomers("name", "city").HostCentralTopic.Children[0];
            HostDataContainerDefinition editor = ada.HostBusiness.Type.HostDefinition;
            Assert.True(editor.RaiseStartEditor(ada));
            ada.HostBusiness.SetCustomPropertyValue("city", "Berlin");
            editor.RaiseSubmitEditor(ada);
            Assert.Equal("Berlin", Scalar("SELECT city FROM customers WHERE id = 1"));
        });

        [Fact]
        public void EditRecord_WritesAChangedTimeToItsTimeColumn() => UiThread.Run(() =>
        {
            Sql("USE " + Database + "; ALTER TABLE customers ADD opens TIME; UPDATE customers SET opens = '09:00:00';");
            HostTopic ada = AddCustomers("name", "city").HostCentralTopic.Children[0];
            HostDataContainerDefinition editor = ada.HostBusiness.Type.HostDefinition;
            Assert.True(editor.RaiseStartEditor(ada));
            ada.HostBusiness.SetCustomPropertyValue("opens", new DateTime(2000, 1, 1, 10, 30, 0));
            editor.RaiseSubmitEditor(ada);
            Assert.Equal("10:30:00", Scalar("SELECT opens FROM customers WHERE id = 1").ToString());
        });

        [Fact]
        public void Refresh_ReadsTheRowAgain_AndAGoneRowTakesTheTopicOffline() => UiThread.Run(() =>
        {
            HostDocument map = AddCustomers("name", "city");
            Sql("USE " + Database + "; UPDATE customers SET city = 'Rome' WHERE id = 1; DELETE FROM customers WHERE id = 2;");
            map.HostCentralTopic.Children[0].BusinessTopic.Refresh();
            map.HostCentralTopic.Children[1].BusinessTopic.Refresh();
            Assert.Equal("Ada Rome", map.HostCentralTopic.Children[0].Text);
            Assert.StartsWith(Res2("UriBusinessTypeOffline"), map.HostCentralTopic.Children[1].HostBusiness.BusinessTypeUri);
        });

        [Fact]
        public void Refresh_ThatFailsOutsideTheDatabase_LeavesTheTopicOnline() => UiThread.Run(() =>
        {
            HostDocument map = AddCustomers("name", "city");
            // A zero date is stored, but the provider can't read it as a date: the read fails in the provider, not the server.
            Sql("USE " + Database + "; SET SESSION sql_mode = ''; ALTER TABLE customers ADD since DATE; UPDATE customers SET since = '0000-00-00' WHERE id = 1;");
            map.HostCentralTopic.Children[0].BusinessTopic.Refresh();
            Assert.StartsWith(Res2("UriBusinessTypeIdentifier"), map.HostCentralTopic.Children[0].HostBusiness.BusinessTypeUri);
        });

        [Fact]
        public void EditCaption_AfterARefresh_TakesTheValuesReadAgain() => UiThread.Run(() =>
        {
            HostDocument map = AddCustomers("name", "city");
            HostTopic ada = map.HostCentralTopic.Children[0];
            Sql("USE " + Database + "; UPDATE customers SET city = 'Rome' WHERE id = 1;");
            ada.BusinessTopic.Refresh();
            _caption = "[city] - [name]";
            Click(map, ada, "Edit Caption");
            Assert.Equal("Rome - Ada", ada.Text);
        });

        [Fact]
        public void Disconnect_MakesTheTopicOffline() => UiThread.Run(() =>
        {
            HostDocument map = AddCustomers("name", "city");
            HostTopic ada = map.HostCentralTopic.Children[0];
            Click(map, ada, "Disconnect");
            Assert.StartsWith(Res2("UriBusinessTypeOffline"), ada.HostBusiness.BusinessTypeUri);
            Assert.Equal("Ada London", ada.Text);
        });

        [Fact]
        public void Convert_TurnsThePropertiesIntoSubtopics_AndDropsTheLink() => UiThread.Run(() =>
        {
            HostDocument map = AddCustomers("name", "city");
            HostTopic ada = map.HostCentralTopic.Children[0];
            Click(map, ada, "Convert");
            Assert.Equal("name(Ada),city(London)", Text(ada));
            Assert.Equal("", ada.HostBusiness.BusinessTypeUri);
            Assert.False(ada.ContainsAttributesNamespace(Res2("Uri")) && ada.GetAttributes(Res2("Uri")).HasAttribute(Res2("AttributeData")));
        });

        [Fact]
        public void ConfigurationMap_ShowsTablesAndColumns_AndSavingItStoresRelationAndTopicText() => UiThread.Run(() =>
        {
            object shop = Shop();
            string uri = (string)shop.GetType().GetField("uri").GetValue(shop);
            _app.HostCommands.Items.Last(c => c.InternalName.EndsWith(uri)).RaiseClick();
            HostDocument map = (HostDocument)_app.ActiveDocument;
            Assert.Equal("Shop(customers(id,name,city),orders(id,customer_id,item))", map.HostCentralTopic.Text + "(" + Text(map.HostCentralTopic) + ")");

            // The user selects columns and presses the document bar's buttons.
            HostTopic customers = map.HostCentralTopic.Children[0], orders = map.HostCentralTopic.Children[1];
            object bar = Get<object>(((IList)Static("Component", "configurationMaps")).Cast<object>().Last(), "documentBar");
            Select(map, customers.Children[1]);
            Call(bar, "Toggle", Res2("UriConfigurationColumn"), Res2("AttributeColumnText"), Res2("UriControlStripConfigurationTopic"));
            Select(map, customers.Children[0], orders.Children[1]);
            Call(bar, "SetRelation");
            map.Save();

            string saved = File.ReadAllText(map.FullName.Replace('\\', '/'));
            string file = File.ReadAllText(map.FullName.Replace('\\', '/').Replace(".mmap", ".dxpq"));
            Assert.Contains("primaryTable=\"customers\" foreignTable=\"orders\" primaryKey=\"id\" foreignKey=\"customer_id\"", file);
            Assert.Contains("<TopicTitle tableName=\"customers\">[name]</TopicTitle>", file);
            Assert.Contains("columnText=True", saved);
        });

        [Fact]
        public void ConfigurationMap_SavedWhileAnotherMapIsActive_StoresItsRelation() => UiThread.Run(() =>
        {
            object shop = Shop();
            string uri = (string)shop.GetType().GetField("uri").GetValue(shop);
            _app.HostCommands.Items.Last(c => c.InternalName.EndsWith(uri)).RaiseClick();
            HostDocument map = (HostDocument)_app.ActiveDocument;
            HostTopic customers = map.HostCentralTopic.Children[0], orders = map.HostCentralTopic.Children[1];
            object bar = Get<object>(((IList)Static("Component", "configurationMaps")).Cast<object>().Last(), "documentBar");
            Select(map, customers.Children[0], orders.Children[1]);
            Call(bar, "SetRelation");
            _app.Documents.Add(true);                                         // another map is active when this one is saved
            map.Save();

            string file = File.ReadAllText(map.FullName.Replace('\\', '/').Replace(".mmap", ".dxpq"));
            Assert.Contains("primaryTable=\"customers\" foreignTable=\"orders\" primaryKey=\"id\" foreignKey=\"customer_id\"", file);
        });

        [Fact]
        public void ExportThenImport_BringsTheConnectionBack() => UiThread.Run(() =>
        {
            Shop();
            string file = Path.Combine(Path.GetTempPath(), "p013-export.configuration");
            File.Delete(file);
            _app.AnswerFile = file;
            var options = (Control)Static("Component", "optionPane");
            Call(options, "Event_Button_Export_Click", null, EventArgs.Empty);
            Assert.Contains("<Database>dblinker_test</Database>", File.ReadAllText(file));

            ListBox listed = Get<ListBox>(options, "listBox_Connections");
            listed.SelectedItem = listed.Items.Cast<object>().First(c => c.ToString() == "Shop");
            Call(options, "Event_Button_Remove_Click", null, EventArgs.Empty);
            Assert.DoesNotContain("Shop", ((IList)Static("Component", "connections")).Cast<object>().Select(c => c.ToString()));
            Call(options, "Event_Button_Import_Click", null, EventArgs.Empty);
            Assert.Contains("Shop", ((IList)Static("Component", "connections")).Cast<object>().Select(c => c.ToString()));
            // The ribbon menu was rebuilt twice: one configure command per connection stays.
            Assert.Single(_app.HostCommands.Items, c => c.Caption == "Shop");
        });
    }
}
