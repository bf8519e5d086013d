// Stands in for the host's Application object: holds the open maps, the registered commands and the host's
// own services (file dialog, feedback), in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Application = Elnerex.MindManager.Interop.Application;
using FileDialog = Elnerex.MindManager.Interop.FileDialog;

namespace Elnerex.MindManager.Host
{
    public partial class HostApplication : Application
    {
        private readonly Form _window;

        /// <param name="window">The host's main window; its handle is the application's hWnd.</param>
        /// <param name="systemDirectory">The host's installation folder, answered for GetPath.</param>
        public HostApplication(Form window, string systemDirectory)
        {
            _window = window;
            SystemDirectory = systemDirectory;
            HostDocuments = new HostDocuments(this);
            HostCommands = new HostCommands(this);
            HostFeedback = new HostFeedbackManager();
        }

        public string SystemDirectory { get; }
        public HostDocuments HostDocuments { get; }
        public HostCommands HostCommands { get; }
        public HostFeedbackManager HostFeedback { get; }
        /// <summary>The path every host file dialog answers with (MapHost --answer-file); null cancels.</summary>
        public string AnswerFile { get; set; }
        public HostDocument HostActiveDocument { get; set; }

        public string Name => "MindManager";
        public string Version => "23.0";
        public string MindManagerLanguage => "en-US";
        public string MindManagerLanguageShort => "en";
        public int hWnd => _window.Handle.ToInt32();
        public int ActiveFrameHWnd => _window.Handle.ToInt32();
        public int Left => _window.Left;
        public int Top => _window.Top;
        public int Width => _window.Width;
        public int Height => _window.Height;

        /// <summary>How often the add-in read the active map (a command whose state follows the map is greyed by that state).</summary>
        public int ActiveDocumentReads { get; private set; }
        public Document ActiveDocument { get { ActiveDocumentReads++; return HostActiveDocument; } }
        public Documents Documents => HostDocuments;
        public Documents get_Documents(bool includeHidden = false) => HostDocuments;
        public Documents AllDocuments => HostDocuments;
        public Commands Commands => HostCommands;
        public IFeedbackManager FeedbackManager => HostFeedback;

        public string LocalDirectory { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MindManager", "23");

        public string GetPath(MmDirectory directory)
        {
            // The user's local application folder is per user (under HOME; a test may set its own), the others are the host's folder.
            if (directory == MmDirectory.mmDirectoryLocal)
                return Directory.CreateDirectory(LocalDirectory).FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return SystemDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        public FileDialog GetFileDialog(MmFileDialogType dialogType)
        {
            return new HostFileDialog(this, dialogType);
        }

        public Options Options { get; } = new HostOptions();

        public HostRibbon HostRibbon { get; } = new HostRibbon();
        public Ribbon Ribbon => HostRibbon;

        public bool GetTrialExpired()
        {
            HostLicence.Questions++;
            return HostLicence.TrialExpired;
        }

        public bool GetProductExpired()
        {
            HostLicence.Questions++;
            return HostLicence.ProductExpired;
        }
    }
}
