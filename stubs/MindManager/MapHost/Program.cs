// Stands in for the mind-map host program. MapHost does the host's part and no more:
//   mono MapHost.exe --addin <add-in dll> [--open <outline>] [--select <topic text>]... [--click <command caption>]...
//                    [--answer-file <path>] [--save <outline>] [--wait <seconds>]
// It creates the stand-in Application, connects the add-in's IDTExtensibility2 class as the host does, prints
// the commands it registered, opens the outline as the active map (a file of a type an add-in added, through the
// add-in's import filter), selects topics, clicks commands
// (UpdateState, then Click, also behind a licence check that disables the command, asked then or kept from loading;
// a command the add-in disables by its own state, without asking the licence, is greyed and not run), answers the
// host's own file dialogs with --answer-file, prints the resulting map, then shuts the add-in down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Extensibility;

namespace Elnerex.MindManager.Host
{
    public static class MapHostProgram
    {
        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                return Run(args, Console.Out);
            }
            catch (Exception error)
            {
                Console.WriteLine("MapHost: " + error);
                return 2;
            }
        }

        public static int Run(string[] args, TextWriter output)
        {
            string addInPath = null, openPath = null, savePath = null, answerFile = null, cloudUrl = null;
            int waitSeconds = 0;
            double settleSeconds = 0, idleSeconds = 0;
            var selects = new List<string>();
            var clicks = new List<string>();
            var refreshes = new List<string>();
            var linkOpens = new List<KeyValuePair<string, string>>();
            var optionPages = new List<string>();
            string addInExportPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--addin": addInPath = value; i++; break;
                    case "--open": openPath = value; i++; break;
                    case "--select": selects.Add(value); i++; break;
                    case "--click": clicks.Add(value); i++; break;
                    case "--refresh": refreshes.Add(value); i++; break;
                    case "--addin-export": addInExportPath = value; i++; break;
                    case "--open-link": linkOpens.Add(new KeyValuePair<string, string>("hyperlink", value)); i++; break;
                    case "--open-attachment": linkOpens.Add(new KeyValuePair<string, string>("attachment", value)); i++; break;
                    case "--options": optionPages.Add(value); i++; break;
                    case "--answer-file": answerFile = value; i++; break;
                    case "--cloud-url": cloudUrl = value; i++; break;
                    case "--save": savePath = value; i++; break;
                    case "--wait": waitSeconds = int.Parse(value); i++; break;
                    case "--settle": settleSeconds = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); i++; break;
                    case "--idle": idleSeconds = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); i++; break;
                    default:
                        output.WriteLine("usage: MapHost --addin <dll> [--open <outline>] [--select <topic text>]... " +
                                         "[--click <command caption>]... [--answer-file <path>] [--save <outline>] [--wait <seconds>] [--settle <seconds>]");
                        return 1;
                }
            }
            if (addInPath == null)
            {
                output.WriteLine("MapHost: --addin <add-in dll> is required");
                return 1;
            }
            addInPath = Path.GetFullPath(addInPath);

            using (var window = new Form { Text = "MapHost", Width = 1280, Height = 900 })
            using (var dialogAnswerer = new Timer { Interval = 300 })
            {
                IntPtr handle = window.Handle; // the host window exists (not shown): its handle is Application.hWnd
                System.Windows.Forms.Application.AddMessageFilter(new DialogKeys());
                dialogAnswerer.Tick += (s, e) => AnswerMessageBoxes(output);
                dialogAnswerer.Start();

                // The host's installation folder is the add-in's folder: GetPath answers it.
                var application = new HostApplication(window, Path.GetDirectoryName(addInPath)) { AnswerFile = answerFile };
                // --cloud-url: the host's option for its cloud services' address.
                if (cloudUrl != null) ((HostOptions)application.Options).ElnerexCloudUrl = cloudUrl;
                IDTExtensibility2 addIn = CreateAddIn(addInPath, output);
                Array custom = new object[0];
                addIn.OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                addIn.OnStartupComplete(ref custom);
                // Licence questions the add-in asked while loading: a command it disables later may rest on the kept answer.
                bool askedWhileLoading = HostLicence.Questions > 0;
                foreach (HostCommand command in application.HostCommands.Items)
                {
                    output.WriteLine("command '{0}' ({1}.{2}, menu {3})", command.Caption, command.ProgId, command.InternalName, command.DynamicMenu);
                }
                application.HostRibbon.Print(output);
                // --settle: the host's message loop runs that long after startup (an add-in that loads its
                // settings in the background hands its results to its windows through it) before the user acts.
                var settling = System.Diagnostics.Stopwatch.StartNew();
                while (settling.Elapsed.TotalSeconds < settleSeconds)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }

                HostImportFilter importFilter = openPath == null ? null : application.HostCommands.ImportFilters.FirstOrDefault(
                    f => string.Equals(Path.GetExtension(openPath).TrimStart('.'), f.Extension, StringComparison.OrdinalIgnoreCase));
                if (importFilter != null)
                {
                    // Open of a file type an add-in added: the host hands the file to the add-in, which makes the map.
                    bool succeeded = importFilter.RaiseImport(Path.GetFullPath(openPath));
                    output.WriteLine("open '{0}' ({1}): {2}", importFilter.Description, importFilter.InternalName, succeeded ? "succeeded" : "failed");
                    if (application.HostActiveDocument != null)
                        application.HostEvents.Raise(Elnerex.MindManager.Interop.MmEventFlag.mmEventFlagDocumentActivate, application.HostActiveDocument);
                }
                else if (openPath != null)
                {
                    MapFormats.OpenOutline(application, openPath);
                    output.WriteLine("opened {0}", openPath);
                    application.HostEvents.Raise(Elnerex.MindManager.Interop.MmEventFlag.mmEventFlagDocumentActivate, application.HostActiveDocument);
                }
                foreach (string text in selects)
                {
                    HostTopic topic = application.HostActiveDocument == null ? null : Find(application.HostActiveDocument.HostCentralTopic, text)
                                      ?? application.HostActiveDocument.HostFloatingTopics.Select(f => Find(f, text)).FirstOrDefault(f => f != null);
                    if (topic == null)
                    {
                        output.WriteLine("select: no topic '{0}' in the active map", text);
                        continue;
                    }
                    application.HostActiveDocument.HostSelection.Items.Add(topic);
                    output.WriteLine("selected '{0}'", text);
                    application.HostEvents.Raise(Elnerex.MindManager.Interop.MmEventFlag.mmEventFlagSelectionChanged, application.HostActiveDocument);
                }
                // --open-link / --open-attachment: the user clicks the topic's (first) hyperlink or attachment in the map.
                foreach (KeyValuePair<string, string> open in linkOpens)
                {
                    HostTopic topic = application.HostActiveDocument == null ? null : Find(application.HostActiveDocument.HostCentralTopic, open.Value);
                    if (topic == null) output.WriteLine("open {0}: no topic '{1}' in the active map", open.Key, open.Value);
                    else if (open.Key == "hyperlink" && topic.HostHyperlinkItems.Count > 0) topic.HostHyperlinkItems[0].Open(true);
                    else if (open.Key == "attachment" && topic.HostAttachmentItems.Count > 0) topic.HostAttachmentItems[0].OpenAttachment(true);
                    else output.WriteLine("open {0}: topic '{1}' has none", open.Key, open.Value);
                }
                foreach (string caption in clicks)
                {
                    Click(application, caption, output, askedWhileLoading);
                }
                // --refresh: the user refreshes a business topic (the host raises its business type's Refresh).
                foreach (string text in refreshes)
                {
                    HostTopic topic = application.HostActiveDocument == null ? null : Find(application.HostActiveDocument.HostCentralTopic, text);
                    if (topic == null) output.WriteLine("refresh: no topic '{0}' in the active map", text);
                    else
                    {
                        output.WriteLine("refresh '{0}'", text);
                        topic.HostBusiness.Refresh();
                    }
                }
                if (addInExportPath != null) AddInExport(addIn, application, addInExportPath, output);
                // --options: the user opens the host's options on the add-in's page (its caption) and confirms with OK.
                foreach (string page in optionPages)
                {
                    HostOptionPane pane = application.HostOptionPanes.Items.FirstOrDefault(p => p.Window.Text == page);
                    if (pane == null) output.WriteLine("options: no page '{0}'", page);
                    else pane.Show();
                }
                // --wait: the user works in the add-in's windows (task panes, dialogs) until they are closed or
                // the seconds are up; then the host prints the map.
                // The host's message loop first handles what the add-in posted to it (BeginInvoke) after the clicks.
                if (waitSeconds > 0) System.Windows.Forms.Application.DoEvents();
                var waited = System.Diagnostics.Stopwatch.StartNew();
                while (waited.Elapsed.TotalSeconds < waitSeconds &&
                       System.Windows.Forms.Application.OpenForms.Cast<Form>().Any(f => f != window && f.Visible))
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                // --idle: the host stays open that long after the user's acts, running its message loop, while the
                // add-in's background work (a refresh, a send) hands its results to the host's thread.
                var idling = System.Diagnostics.Stopwatch.StartNew();
                while (idling.Elapsed.TotalSeconds < idleSeconds)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }

                if (application.HostActiveDocument != null)
                {
                    MapFormats.Print(application.HostActiveDocument, output);
                    // the resource lists add-ins registered (the people the map's tasks can be assigned to)
                    foreach (var list in application.HostResources.Lists)
                        output.WriteLine("resource list '{0}' ({1}, {2}): {3}", list.Key, list.Value.DisplayName, list.Value.LoadStatus,
                            string.Join("; ", list.Value.Items.Select(r => r.DisplayName + (string.IsNullOrEmpty(r.Email) ? "" : " <" + r.Email + ">"))));
                    if (savePath != null)
                    {
                        HostExportFilter filter = application.HostCommands.ExportFilters.FirstOrDefault(
                            f => string.Equals(Path.GetExtension(savePath).TrimStart('.'), f.Extension, StringComparison.OrdinalIgnoreCase));
                        if (filter != null)
                        {
                            // Save As in a file type an add-in added: the host hands the map to the add-in.
                            bool succeeded = filter.RaiseExport(application.HostActiveDocument, Path.GetFullPath(savePath));
                            output.WriteLine("save as '{0}' ({1}): {2}", filter.Description, filter.InternalName, succeeded ? "succeeded" : "failed");
                        }
                        else MapFormats.SaveOutline(application.HostActiveDocument, savePath);
                        output.WriteLine("saved {0}", savePath);
                    }
                }
                else
                {
                    output.WriteLine("no active map");
                }

                addIn.OnBeginShutdown(ref custom);
                addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                dialogAnswerer.Stop();
            }
            return 0;
        }

        /// <summary>Creates the add-in's public IDTExtensibility2 class (the one with a ProgId, as the host registers it).</summary>
        private static IDTExtensibility2 CreateAddIn(string addInPath, TextWriter output)
        {
            // The add-in's own libraries sit beside it; one asked for at another version (as the resource readers
            // of preserialized .resx resources are) is taken from there.
            string addInFolder = Path.GetDirectoryName(addInPath);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(addInFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            Assembly assembly = Assembly.LoadFrom(addInPath);
            Type[] candidates = assembly.GetExportedTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(IDTExtensibility2).IsAssignableFrom(t))
                .OrderByDescending(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Length)
                .ToArray();
            if (candidates.Length == 0)
            {
                throw new InvalidOperationException(addInPath + " holds no public IDTExtensibility2 class");
            }
            output.WriteLine("add-in {0}", candidates[0].FullName);
            // An installed add-in is registered with the host under its ProgId (the add-in keeps its settings there).
            var progId = (ProgIdAttribute)candidates[0].GetCustomAttributes(typeof(ProgIdAttribute), false).FirstOrDefault();
            if (progId != null)
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Elnerex\MindManager\23\AddIns\" + progId.Value))
                {
                    key.SetValue("LoadBehavior", 3);
                }
            }
            var addIn = (IDTExtensibility2)Activator.CreateInstance(candidates[0]);
            if (progId != null) HostApplication.LoadedAddIns[progId.Value] = addIn;
            return addIn;
        }

        private static void Click(HostApplication application, string caption, TextWriter output, bool askedWhileLoading)
        {
            // The host refreshes the mutable commands (captions of dynamic menus) before it shows them.
            foreach (HostCommand mutable in application.HostCommands.Items.Where(c => c.Mutable).ToArray()) mutable.RaiseUpdateCommand();
            HostCommand command = application.HostCommands.Items.FirstOrDefault(c => c.Caption == caption)
                                  ?? application.HostCommands.Items.FirstOrDefault(c => c.InternalName == caption);
            if (command == null)
            {
                output.WriteLine("click: no command '{0}'", caption);
                return;
            }
            int questions = HostLicence.Questions, mapReads = application.ActiveDocumentReads;
            bool enabled = command.RaiseUpdateState(out bool isChecked);
            // Behind the check: a licence question asked now, or the answer kept from loading where the state looked at no map.
            bool byCheck = HostLicence.Questions != questions || (askedWhileLoading && application.ActiveDocumentReads == mapReads);
            if (!enabled && !byCheck)
            {
                // Disabled by the add-in's own state (e.g. nothing selected): the greyed command does nothing.
                output.WriteLine("command '{0}' is disabled; the click does nothing", caption);
                return;
            }
            if (!enabled)
            {
                output.WriteLine("command '{0}' is disabled by the add-in's check; clicking behind it", caption);
            }
            output.WriteLine("click '{0}'", caption);
            try
            {
                command.RaiseClick();
            }
            catch (Exception error)
            {
                // An exception leaving an add-in's event handler ends at the host, which reports it and goes on.
                output.WriteLine("click '{0}' failed in the add-in: {1}", caption, error.GetType().Name + ": " + error.Message);
            }
        }

        /// <summary>
        /// --addin-export: the host calls the export the add-in offers it (its COM interface's
        /// bool Export(Document, string), e.g. the Player export's IPlayerExport) with the active map, without dialogs.
        /// </summary>
        private static void AddInExport(object addIn, HostApplication application, string path, TextWriter output)
        {
            MethodInfo export = addIn.GetType().GetMethod("Export", new[] { typeof(Elnerex.MindManager.Interop.Document), typeof(string) });
            if (export == null || export.ReturnType != typeof(bool))
            {
                output.WriteLine("addin-export: the add-in offers no Export(Document, string)");
                return;
            }
            try
            {
                bool succeeded = (bool)export.Invoke(addIn, new object[] { application.HostActiveDocument, Path.GetFullPath(path) });
                output.WriteLine("addin-export '{0}': {1}", path, succeeded ? "succeeded" : "failed");
            }
            catch (TargetInvocationException error)
            {
                output.WriteLine("addin-export '{0}' failed in the add-in: {1}", path, error.InnerException.GetType().Name + ": " + error.InnerException.Message);
            }
        }

        private static HostTopic Find(HostTopic topic, string text)
        {
            if (topic.Text == text) return topic;
            foreach (HostTopic child in topic.Children)
            {
                HostTopic found = Find(child, text);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// The host's message loop lets the control under a key-down pre-process it (Return to the form's AcceptButton,
        /// Tab to the next field); MapHost's loops run Application.DoEvents, which does not, so this filter does it there.
        /// Inside a running message loop (a modal dialog's) the loop does it itself.
        /// </summary>
        private sealed class DialogKeys : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                if ((m.Msg != 0x100 && m.Msg != 0x104) || System.Windows.Forms.Application.MessageLoop) return false; // WM_KEYDOWN, WM_SYSKEYDOWN
                Control control = Control.FromHandle(m.HWnd);
                return control != null && control.PreProcessControlMessage(ref m) == PreProcessControlState.MessageProcessed;
            }
        }

        /// <summary>
        /// Message boxes the add-in shows are answered with their default button after their text is
        /// printed, as a user reading them would; other add-in windows stay real forms.
        /// </summary>
        private static void AnswerMessageBoxes(TextWriter output)
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
            {
                if (form.GetType().Name != "MessageBoxForm" || !form.Visible) continue;
                FieldInfo textField = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                output.WriteLine("message box '{0}': {1}", form.Text, textField?.GetValue(form));
                if (form.AcceptButton != null) form.AcceptButton.PerformClick();
                else form.Close();
            }
        }
    }
}
