using System;
using Elnerex.AddInLibrary.Data;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    /// <summary>The work behind a host command: enabled state and execution.</summary>
    public abstract class CommandBase
    {
        protected CommandBase()
        {
        }

        protected CommandBase(IApplication application)
        {
            Application = application;
        }

        public IApplication Application { get; protected set; }

        public ILogger Logger { get; set; }

        public virtual bool IsCommandEnabled()
        {
            return Application != null;
        }

        protected virtual void Update(ref bool isEnabled, ref bool isChecked)
        {
            isEnabled = IsCommandEnabled();
        }

        protected abstract void Execute();

        internal void DoUpdate(ref bool isEnabled, ref bool isChecked) => Update(ref isEnabled, ref isChecked);

        internal void DoExecute() => Execute();
    }

    public abstract class ExportCommandBase : CommandBase
    {
        protected ExportCommandBase(IApplication application) : base(application) { }

        protected abstract bool Export(IMapReader mapReader, string fileName);

        internal bool DoExport(IMapReader mapReader, string fileName) => Export(mapReader, fileName);
    }

    public abstract class ImportCommandBase : CommandBase
    {
        protected ImportCommandBase(IApplication application) : base(application) { }

        protected abstract bool Import(string fileName);

        protected abstract bool ImportToFile(string srcFilename, string dstFilename);

        internal bool DoImport(string fileName) => Import(fileName);

        internal bool DoImportToFile(string srcFilename, string dstFilename) => ImportToFile(srcFilename, dstFilename);
    }

    /// <summary>A host command (button, menu item) that runs a CommandBase.</summary>
    public class InteractiveCommand : IDisposable
    {
        /// <summary>What IApplication.CreateCommand hands the command: the application and the host's command.</summary>
        internal sealed class Context
        {
            internal Context(ApplicationWrapper application, Mm.Command command)
            {
                Application = application;
                Command = command;
            }

            internal ApplicationWrapper Application { get; }
            internal Mm.Command Command { get; }
        }

        private string m_feedbackName;

        public InteractiveCommand(object context)
        {
            var commandContext = context as Context;
            HostCommand = commandContext?.Command;
            Logger = commandContext?.Application.Logger;
            if (HostCommand != null)
            {
                HostCommand.Click += OnClick;
                HostCommand.UpdateState += OnUpdateState;
            }
        }

        internal Mm.Command HostCommand { get; private set; }

        public CommandBase Command { get; set; }

        public string Caption
        {
            get => HostCommand?.Caption;
            set { if (HostCommand != null) HostCommand.Caption = value; }
        }

        public string ToolTip
        {
            get => HostCommand?.ToolTip;
            set { if (HostCommand != null) HostCommand.ToolTip = value; }
        }

        public string ImagePath
        {
            get => HostCommand?.ImagePath;
            set { if (HostCommand != null) HostCommand.ImagePath = value; }
        }

        public string LargeImagePath
        {
            get => HostCommand?.LargeImagePath;
            set { if (HostCommand != null) HostCommand.LargeImagePath = value; }
        }

        public string FeedbackName
        {
            get => m_feedbackName;
            set
            {
                m_feedbackName = value;
                if (HostCommand != null) HostCommand.FeedbackName = value;
            }
        }

        public string FeedbackLabel { get; set; }

        public ILogger Logger { get; set; }

        protected virtual void Execute()
        {
            Command?.DoExecute();
        }

        protected virtual void Update(ref bool isEnabled, ref bool isChecked)
        {
            if (Command != null)
                Command.DoUpdate(ref isEnabled, ref isChecked);
            else
                isEnabled = false;
        }

        private void OnClick()
        {
            try
            {
                Execute();
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
            }
        }

        private void OnUpdateState(ref bool pEnabled, ref bool pChecked)
        {
            try
            {
                Update(ref pEnabled, ref pChecked);
            }
            catch (Exception ex)
            {
                pEnabled = false;
                Logger?.LogException(ex);
            }
        }

        public virtual void Dispose()
        {
            if (HostCommand != null)
            {
                HostCommand.Click -= OnClick;
                HostCommand.UpdateState -= OnUpdateState;
                HostCommand.Delete();
                ComUtilities.Release(HostCommand);
                HostCommand = null;
            }
        }
    }

    /// <summary>
    /// An export file type the add-in offers in the host's Save As: the host hands it the map and the file name.
    /// </summary>
    public class InteractiveExportFilter : IDisposable
    {
        private ApplicationWrapper m_application;

        private readonly System.Collections.Generic.List<Mm.ExportFilter> m_hostFilters = new System.Collections.Generic.List<Mm.ExportFilter>();

        internal InteractiveExportFilter(ApplicationWrapper application, string description, string[] extensions)
        {
            m_application = application;
            Description = description;
            Extensions = extensions;
            // Each extension becomes a file type of the host's Save As; saving the map in it runs Export.
            foreach (string extension in extensions ?? new string[0])
            {
                Mm.ExportFilter hostFilter = application.Raw.Commands.AddExportFilter(application.ProgId, description + " " + extension, description, extension);
                if (hostFilter == null)
                    continue;
                hostFilter.Export += OnHostExport;
                m_hostFilters.Add(hostFilter);
            }
        }

        private void OnHostExport(Mm.Document pDocument, string pFileName, out bool pSucceeded)
        {
            pSucceeded = Export(pDocument, pFileName);
        }

        public string Description { get; }
        public string[] Extensions { get; }
        public ExportCommandBase Command { get; set; }
        /// <summary>Whether the exported file can be opened afterwards (a file on this machine).</summary>
        public bool CanBeOpened { get; set; } = true;

        /// <summary>Exports the host's document to the file, as the host asks when the user saves in this format.</summary>
        internal bool Export(Mm.Document document, string fileName)
        {
            using (var map = new MapReader(m_application, document))
                return Command?.DoExport(map, fileName) ?? false;
        }

        public void Dispose()
        {
            foreach (Mm.ExportFilter hostFilter in m_hostFilters)
            {
                hostFilter.Export -= OnHostExport;
                hostFilter.Delete();
            }
            m_hostFilters.Clear();
            m_application?.RemoveFilter(this);
            m_application = null;
        }
    }

    /// <summary>An import file type the add-in offers in the host's Open.</summary>
    public class InteractiveImportFilter : IDisposable
    {
        private ApplicationWrapper m_application;

        private readonly System.Collections.Generic.List<Mm.ImportFilter> m_hostFilters = new System.Collections.Generic.List<Mm.ImportFilter>();

        internal InteractiveImportFilter(ApplicationWrapper application, string description, string[] extensions)
        {
            m_application = application;
            Description = description;
            Extensions = extensions;
            // Each extension becomes a file type of the host's Open; opening a file of it runs Import.
            foreach (string extension in extensions ?? new string[0])
            {
                Mm.ImportFilter hostFilter = application.Raw.Commands.AddImportFilter(application.ProgId, description + " " + extension, description, extension);
                if (hostFilter == null)
                    continue;
                hostFilter.Import += OnHostImport;
                m_hostFilters.Add(hostFilter);
            }
        }

        private void OnHostImport(string pFileName, out bool pSucceeded)
        {
            pSucceeded = Import(pFileName);
        }

        public string Description { get; }
        public string[] Extensions { get; }
        public ImportCommandBase Command { get; set; }

        internal bool Import(string fileName) => Command?.DoImport(fileName) ?? false;

        internal bool ImportToFile(string srcFilename, string dstFilename) => Command?.DoImportToFile(srcFilename, dstFilename) ?? false;

        public void Dispose()
        {
            foreach (Mm.ImportFilter hostFilter in m_hostFilters)
            {
                hostFilter.Import -= OnHostImport;
                hostFilter.Delete();
            }
            m_hostFilters.Clear();
            m_application?.RemoveFilter(this);
            m_application = null;
        }
    }
}
