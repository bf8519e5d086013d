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

namespace Elnerex.Tests.P013
{
    /// <summary>
    /// DatabaseLinker connected as MapHost connects it (stand-in Application, the add-in's folder beside the tests),
    /// against the MariaDB server on 127.0.0.1 (.ci/run starts it and creates the user dblinker). Each test makes
    /// its own database with two related tables. Where the expired-product answer disables a command, the test
    /// starts behind it with the command's own handler.
    /// </summary>
    public class DatabaseLinkerJobsTests : IDisposable
    {
        private const string AddInKey = @"Software\Elnerex\MindManager\23\AddIns\Elnerex.DatabaseLinker.AddIn.23";
        private const string Database = "dblinker_test";
        private readonly Form _window = new Form();
        private readonly Timer _answer = new Timer { Interval = 100 };
        private readonly HostApplication _app;
        private readonly IDTExtensibility2 _addIn;
        private readonly Assembly _dbl = Assembly.Load("DatabaseLinker");
        private string _serverUrl = "127.0.0.1";

        public DatabaseLinkerJobsTests()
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

            _answer.Tick += (s, e) => Answer();
            _answer.Start();
            _app = new HostApplication(_window, MapHostRunner.Dir);
            _addIn = (IDTExtensibility2)Activator.CreateInstance(_dbl.GetType("DatabaseLinker.Connect"));
            SetStatic("Component", "settings", null);
            Array custom = new object[0];
            _addIn.OnConnection(_app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            Pump(() => Static("Component", "settings") != null);
        }

        public void Dispose()
        {
            Array custom = new object[0];
            _addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            _answer.Dispose();
            _window.Dispose();
        }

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
                if (form.GetType().Name == "MessageBoxForm") { if (form.AcceptButton != null) form.AcceptButton.PerformClick(); else form.Close(); }
                if (form.GetType().Name == "DialogServerUrl")
                {
                    form.Controls.Find("textBox_Url", true)[0].Text = _serverUrl;
                    ((Button)form.AcceptButton).PerformClick();
                }
            }
        }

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
        private Form AddConnectionDialog(string name)
        {
            Form dialog = (Form)Activator.CreateInstance(_dbl.GetType("DatabaseLinker.DialogConnections"));
            dialog.Show();
            ComboBox type = Get<ComboBox>(dialog, "comboBox_Type");
            type.SelectedItem = type.Items.Cast<object>().First(t => t.ToString() == "MySQL");
            Call(dialog, "comboBox_Type_SelectedIndexChanged", type, EventArgs.Empty);
            Get<TextBox>(dialog, "textBox_ConnectionName").Text = name;
            Get<TextBox>(dialog, "textBox_Username").Text = "dblinker";
            Get<TextBox>(dialog, "textBox_Password").Text = "dblinker-pw";
            Call(dialog, "button_ServerOK_Click", null, EventArgs.Empty);
            ComboBox databases = Get<ComboBox>(dialog, "comboBox_Databases");
            Pump(() => !Get<bool>(dialog, "_isRunning") && databases.Items.Contains(Database));
            databases.SelectedItem = Database;
            Call(dialog, "comboBox_Databases_SelectedIndexChanged", databases, EventArgs.Empty);
            return dialog;
        }

        [Fact]
        public void AddConnection_TestsItOnceWithAWrongPassword_ThenSavesItWithItsCredentials()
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
            string file = (string)utility.GetProperty("UserDir").GetValue(null) + "Connections\\" + hash + "dxpq";
            Assert.Contains("<Database>dblinker_test</Database>", File.ReadAllText(file));
            Assert.Equal("dblinker-pw", utility.GetMethod("LoadFromReg").Invoke(null, new object[] { hash, "Password" }));
        }
    }
}
