using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FileDialog = Elnerex.AddInLibrary.Data.FileDialog;
using Elnerex.AddInLibrary.Data;
using Elnerex.AddInLibrary.UI;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    /// <summary>
    /// The host application wrapper that AddInLib.GetApplication hands out: commands, filters, file dialogs, the
    /// active map (as a reader / writer of the host's document), menus, ribbon, task panes and events.
    /// </summary>
    internal sealed partial class ApplicationWrapper : IApplication, IApplicationWindows, IDynamicMenu, IApplicationRibbon,
        IUiTaskPanes, IMapEventsFactory, IUIEventsFactory
    {
        private Mm.Application m_app;
        private readonly bool m_ownsApplication;
        private readonly List<LibraryEvent> m_events = new List<LibraryEvent>();
        private readonly List<IDisposable> m_filters = new List<IDisposable>();

        internal ApplicationWrapper(Mm.Application application, ILogger logger, ITempFileCollection tempFiles, bool ownsApplication)
        {
            m_app = application;
            Logger = logger;
            TempFiles = tempFiles;
            m_ownsApplication = ownsApplication;
            FeedbackManager = new FeedbackManager(application.FeedbackManager);
        }

        internal Mm.Application Raw => m_app;
        internal ILogger Logger { get; }
        internal ITempFileCollection TempFiles { get; }
        internal IEnumerable<IDisposable> Filters => m_filters;

        public IFeedbackManager FeedbackManager { get; }

        public IMapReader ActiveMap
        {
            get
            {
                Mm.Document document = m_app.ActiveDocument;
                return document != null ? new MapReader(this, document) : null;
            }
        }

        public IMapReader RawMapToMap(Mm.Document document) => document != null ? new MapReader(this, document) : null;

        public IMapObject RawObjectToMapObject(object mapObject)
        {
            var topic = mapObject as Mm.Topic;
            return topic != null ? new TopicReader(new MapReader(this, topic.Document), topic) : null;
        }

        public IApplicationOptions ApplicationOptions => new ApplicationOptions(m_app);

        public IWin32Window MainWindow => null;

        /// <summary>The add-in's ProgId (the last one it created a command under), for the file types it adds.</summary>
        internal string ProgId { get; private set; } = string.Empty;

        public T CreateCommand<T>(string progId, string internalName) where T : InteractiveCommand
        {
            ProgId = progId;
            Mm.Command command = m_app.Commands.Add(progId, internalName);
            if (command == null)
                return null;
            var context = new InteractiveCommand.Context(this, command);
            return (T)Activator.CreateInstance(typeof(T), new object[] { context });
        }

        public InteractiveImportFilter CreateImportFilter(string description, string[] extensions)
        {
            var filter = new InteractiveImportFilter(this, description, extensions);
            m_filters.Add(filter);
            return filter;
        }

        public InteractiveExportFilter CreateExportFilter(string description, string[] extensions)
        {
            var filter = new InteractiveExportFilter(this, description, extensions);
            m_filters.Add(filter);
            return filter;
        }

        internal void RemoveFilter(IDisposable filter) => m_filters.Remove(filter);

        public FileDialog GetFileDialog(FileDialogType type)
        {
            Mm.FileDialog dialog = m_app.GetFileDialog(type == FileDialogType.Open ? Mm.MmFileDialogType.mmFileDialogOpen : Mm.MmFileDialogType.mmFileDialogSaveAs);
            return dialog != null ? new FileDialog(dialog) : null;
        }

        public bool AddMenuItem(DynamicMenu menu, InteractiveCommand command)
        {
            Mm.Command hostCommand = command?.HostCommand;
            if (hostCommand == null)
                return false;
            hostCommand.SetDynamicMenu(ToMmDynamicMenu(menu));
            return true;
        }

        private static Mm.MmDynamicMenu ToMmDynamicMenu(DynamicMenu menu)
        {
            switch (menu)
            {
                case DynamicMenu.ImportFile:
                case DynamicMenu.TBDynamicImportType:
                    return Mm.MmDynamicMenu.mmDynamicMenuImport;
                case DynamicMenu.SendTo:
                case DynamicMenu.TBDynamicSendType:
                    return Mm.MmDynamicMenu.mmDynamicMenuSendTo;
                case DynamicMenu.ExportAndSend:
                    return Mm.MmDynamicMenu.mmDynamicMenuFileShare;
                default:
                    return Mm.MmDynamicMenu.mmDynamicMenuExport;
            }
        }

        /// <summary>The host's ribbon tab, or null when the host shows no ribbon.</summary>
        public IRibbonTab FindTab(string tabId)
        {
            return null;
        }

        public UiTaskPane CreateTaskPane(IntPtr controlHandle, string imagePath, string caption, string shortCaption)
        {
            return new UiTaskPane(Control.FromHandle(controlHandle), caption);
        }

        public IMapEvent BuildMapEvent(MapEvents events, bool isBefore, bool isIdle)
        {
            var mapEvent = new LibraryEvent(events, null, e => m_events.Remove(e));
            m_events.Add(mapEvent);
            return mapEvent;
        }

        public IUIEvent BuildUIEvent(UIEvents uiEvent)
        {
            EventHandler idle = null;
            var libraryEvent = new LibraryEvent(MapEvents.None, uiEvent, e => { m_events.Remove(e); System.Windows.Forms.Application.Idle -= idle; });
            m_events.Add(libraryEvent);
            // The host's idle time is its message loop's (the host runs a Windows Forms loop).
            if (uiEvent == UIEvents.ApplicationIdle)
            {
                idle = (s, a) => libraryEvent.RaiseUI(UIEvents.ApplicationIdle);
                System.Windows.Forms.Application.Idle += idle;
            }
            return libraryEvent;
        }

        /// <summary>Passes a host map event on to the add-in's registrations.</summary>
        internal void RaiseMapEvent(MapEvents mapEvent, bool isBefore, IDisposable source)
        {
            foreach (LibraryEvent registration in m_events.ToArray())
                registration.RaiseMap(mapEvent, isBefore, source);
        }

        /// <summary>Passes a host application event on to the add-in's registrations.</summary>
        internal void RaiseUIEvent(UIEvents uiEvent)
        {
            foreach (LibraryEvent registration in m_events.ToArray())
                registration.RaiseUI(uiEvent);
        }

        public void Dispose()
        {
            m_events.Clear();
            FeedbackManager.Dispose();
            if (m_ownsApplication)
                ComUtilities.Release(m_app);
            m_app = null;
        }
    }

    /// <summary>The host's application options (paper size and units for printing).</summary>
    internal sealed partial class ApplicationOptions : IApplicationOptions
    {
        private Mm.Application m_app;

        internal ApplicationOptions(Mm.Application app)
        {
            m_app = app;
        }

        public void Dispose()
        {
            m_app = null;
        }
    }
}
