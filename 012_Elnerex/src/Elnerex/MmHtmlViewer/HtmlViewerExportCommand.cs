/*
 * Exports the active map as a single self-contained HTML page and offers it through a save dialog
 * or as an email attachment. The export and share handlers open a save dialog filtered to the
 * export extension, and the send handler exports to a temporary file and attaches it to a new
 * mail. DoExport is the common path. It first calls GetTemplatePath, which may run a template
 * update with modal progress and failure dialogs. It then web-optimizes a temporary copy of the
 * map, base64-encodes it and substitutes it into the template's placeholders. The send and
 * filter-export paths report selected, succeeded or failed events to the host's feedback manager.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Elnerex.MmOpml;
using Application = Elnerex.MindManager.Interop.Application;

namespace Elnerex.MmHtmlViewer
{
    [CLSCompliant(false)]
    public partial class HtmlViewerExportCommand : IDisposable
    {
        /// <summary>
        /// Label sent with every export feedback event from both the send and filter-export paths.
        /// </summary>
        private const string feedBackLabelName = "HTML 5 map";

        /// <summary>
        /// Progress dialog shown while a template update runs; the posted completion callback in
        /// GetTemplatePath closes it with OK and resets this field to null.
        /// </summary>
        private UpdateStatusForm _updateStatusForm;

        private string _smallImageFilename;
        private string _largeImageFilename;
        private string _fileExtension;

        private string _internalNameExport;
        private string _internalNameExportShareMenu;
        private string _internalNameSend;

        /// <summary>
        /// Context installed on the calling thread in GetTemplatePath and used to post the update
        /// completion, so the status form is closed on the thread that showed it.
        /// </summary>
        private SynchronizationContext _context;

        private Application _application;
        private HtmlViewerAddIn _addIn;

        private Command _exportCommand;
        private Command _shareMenuCommand;
        private Command _sendCommand;

        /// <summary>
        /// Its IsOpenEnabledForCurrentExport flag is passed to the completion dialog after a
        /// successful filter export.
        /// </summary>
        private ExportFilter _exportFilter;

        /// <summary>
        /// Exports the active document to a temporary .html file and hands it to AttachEmail,
        /// naming the attachment after the document, e.g. "Plan.mmap" becomes "Plan.html".
        /// </summary>
        private void OnSendClick()
        {
            var documentToExport = _application.ActiveDocument;
            if (documentToExport == null)
                return;

            var feedBackManager = _application.FeedbackManager;

            try
            {
                var fileName = Path.ChangeExtension(documentToExport.Name, ".html");
                // AddExtension registers the file without the keep flag, so disposing the
                // collection deletes the temporary export when the send finishes.
                using (var tempFiles = new TempFileCollection(Path.GetTempPath()))
                {
                    var path = tempFiles.AddExtension("html");

                    // The selected event is sent before exporting; exactly one of the succeeded or
                    // failed events follows, depending on DoExport's result.
                    feedBackManager.SendCustomEvent(
                        MmUtils.GetDocumentExportCategory(documentToExport),
                        feedBackManager.get_Action(MmUtils.GetDocumentExportSelectedAction(documentToExport)),
                        feedBackLabelName, 0);

                    if (DoExport(documentToExport, path))
                    {
                        feedBackManager.SendCustomEvent(
                            MmUtils.GetDocumentExportCategory(documentToExport),
                            feedBackManager.get_Action(MmUtils.GetDocumentExportSucceededAction(documentToExport)),
                            feedBackLabelName, 0);

                        AttachEmail(fileName, path);
                    }
                    else
                    {
                        feedBackManager.SendCustomEvent(
                            MmUtils.GetDocumentExportCategory(documentToExport),
                            feedBackManager.get_Action(MmUtils.GetDocumentExportFailedAction(documentToExport)),
                            feedBackLabelName, 0);
                    }
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Released in finally so the COM reference is freed on success, failure or
                // exception.
                ComUtilities.Release(feedBackManager);
            }
        }

        /// <summary>
        /// Records the selected action as the command's feedback name before the save dialog,
        /// unlike the share handler, which opens the same dialog without it.
        /// </summary>
        private void OnExportClick()
        {
            var document = _application.ActiveDocument;
            if (document == null)
                return;

            _exportCommand.FeedbackName =
                _application.FeedbackManager.get_Action(MmUtils.GetDocumentExportSelectedAction(document));
            DoSaveDialog(MmHtmlViewer.ExportDialogTitle);
        }

        private void OnShareClick()
        {
            var document = _application.ActiveDocument;
            if (document == null)
                return;

            DoSaveDialog(MmHtmlViewer.ExportDialogTitle);
        }

        /// <summary>
        /// Enables the commands only for an unexpired product and an active, browsable document
        /// that has finished loading and is shown in the original map or presentation view; every
        /// other case leaves both flags false.
        /// </summary>
        private void OnUpdateState(ref bool isEnabled, ref bool isChecked)
        {
            isChecked = false;
            isEnabled = false;

            if (!_application.GetProductExpired())
            {
                var document = _application.ActiveDocument;
                if (document != null && document.IsBrowsable && !document.ExternalDocument.IsLoading)
                {
                    if (document.ActiveViewMode == MmViewMode.mmViewMode_OriginalMap ||
                        document.ActiveViewMode == MmViewMode.mmViewMode_Present)
                        isEnabled = true;
                }
            }
        }

        /// <summary>
        /// Guarantees an extension so the temporary copy in DoExport keeps the map format: "Plan"
        /// becomes "Plan.mmap", while "Plan.mmap" is returned unchanged.
        /// </summary>
        private string GetFilename(Document document)
        {
            var name = document.Name;
            if (Path.GetExtension(name).Length == 0)
                name = Path.ChangeExtension(name, ".mmap");

            return name;
        }

        /// <summary>
        /// Writes the export to the given file name, reports the outcome as feedback events, and on
        /// success shows a completion dialog owned by the host window; any exception sets
        /// isSucceeded to false.
        /// </summary>
        private void OnFilterExport(Document document, string fileName, out bool isSucceeded)
        {
            var feedBackManager = _application.FeedbackManager;

            try
            {
                feedBackManager.SendCustomEvent(
                    MmUtils.GetDocumentExportCategory(document),
                    feedBackManager.get_Action(MmUtils.GetDocumentExportSelectedAction(document)),
                    feedBackLabelName, 0);

                isSucceeded = DoExport(document, fileName);
                if (isSucceeded)
                {
                    feedBackManager.SendCustomEvent(
                        MmUtils.GetDocumentExportCategory(document),
                        feedBackManager.get_Action(MmUtils.GetDocumentExportSucceededAction(document)),
                        feedBackLabelName, 0);

                    var exportForm = new ExportCompleteForm(fileName, _exportFilter.IsOpenEnabledForCurrentExport);
                    exportForm.ShowDialog(new Win32Window(_application.hWnd));
                }
                else
                {
                    feedBackManager.SendCustomEvent(
                        MmUtils.GetDocumentExportCategory(document),
                        feedBackManager.get_Action(MmUtils.GetDocumentExportFailedAction(document)),
                        feedBackLabelName, 0);
                }
            }
            catch (Exception)
            {
                isSucceeded = false;
            }
            finally
            {
                ComUtilities.Release(feedBackManager);
            }
        }

        /// <summary>
        /// Returns false without writing anything when GetTemplatePath yields an empty string,
        /// which happens when the user cancels the update or failure dialog. Otherwise the map is
        /// embedded into the template and written to exportPath, and any error is shown in a
        /// message box and yields false.
        /// </summary>
        public bool DoExport(Document document, string exportPath)
        {
            var viewerTemplatePath = GetTemplatePath();
            if (viewerTemplatePath.Length == 0)
                return false;

            var isSucceeded = true;
            var originalFileName = GetFilename(document);
            var originalFileExtension = Path.GetExtension(originalFileName);
            // The copy goes to the temp folder under a new GUID name with the original extension,
            // so working on it never touches the document's own file.
            var fileName = System.IO.Path.GetTempPath() + Guid.NewGuid() + originalFileExtension;

            try
            {
                document.SaveAsWithVersionOption(true, fileName, true);
                try
                {
                    // Reopens the copy so it can be web-optimized and saved in place before being
                    // read; if this fails, the copy as first saved is embedded.
                    var newlySavedDocument = _application.get_Documents(false).Open(fileName);
                    if (newlySavedDocument != null)
                    {
                        newlySavedDocument.OptimizeForWeb(false);
                        newlySavedDocument.SaveWithVersionOption(true);
                        newlySavedDocument.Close();
                    }
                }
                catch (Exception)
                {
                    // ignore failure to optimize it, just open it using original image
                }

                // The whole map file becomes one base64 string placed at {{mmap}}, and the name
                // with its extension fills {{mmap-name}}.
                var mmapContent = Convert.ToBase64String(File.ReadAllBytes(fileName));
                var htmlContent = File.ReadAllText(viewerTemplatePath, Encoding.UTF8);
                htmlContent = htmlContent.Replace("{{mmap}}", mmapContent);
                htmlContent = htmlContent.Replace("{{mmap-name}}", originalFileName);

                // The config placeholder is filled only when custom options are set or feedback is
                // disabled; otherwise the template text is written with the placeholder unchanged.
                if (htmlContent.Contains("{{mmap-config}}"))
                {
                    var options = new HtmlViewerOptions();
                    options.ReadOptions(_application);

                    if (options.IsUsingCustomOptions || options.IsDisableFeedback)
                    {
                        var optionsJson = options.GetOptionsJson();
                        htmlContent = htmlContent.Replace("{{mmap-config}}", optionsJson);
                    }
                }

                // Overwrites any existing file at exportPath; StreamWriter's default encoding here
                // is UTF-8.
                using (var outFile = new StreamWriter(exportPath, false))
                {
                    outFile.Write(htmlContent);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format(MmHtmlViewer.ExportError, originalFileName) + exc.Message,
                    MmHtmlViewer.MessageBoxTitle);
                isSucceeded = false;
            }
            finally
            {
                // Deletes the temporary copy whether the export succeeded or failed; cleanup
                // errors never change the result.
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                    // ignore any clean up failures
                }
                catch (Exception)
                { }
            }
            return isSucceeded;
        }

        /// <summary>
        /// Shows the host's Save As dialog, keeping only filters that include the export extension
        /// and suggesting a file name; Execute runs only when the dialog was not cancelled.
        /// </summary>
        private void DoSaveDialog(string dialogCaption)
        {
            var saveDialog = _application.GetFileDialog(MmFileDialogType.mmFileDialogSaveAs);

            // Filters are indexed from 1, and after a delete the next filter shifts into slot i,
            // so i is decremented to check that slot again. With filters [html, mmap, html], i=2
            // deletes mmap and drops to 1, then becomes 2 and keeps the second html filter.
            for (var i = 1; i <= saveDialog.Filters.Count; i++)
            {
                if (!saveDialog.Filters[i].Extensions.Contains(_fileExtension))
                {
                    saveDialog.Filters.Delete(i);
                    i--;
                }
            }

            saveDialog.Title = dialogCaption;

            var path = _application.ActiveDocument.Path;
            // Unsaved documents, or ones with a service ID, have no usable folder, so the
            // hyperlink base is used as the starting directory instead.
            if (path.Length == 0 || _application.ActiveDocument.MjServiceID.Length != 0)
            {
                path = _application.ActiveDocument.Properties.CurrentHyperlinkBase;
            }

            // E.g. folder "C:\Maps" and name "Plan.mmap" give "C:\Maps\Plan.mmap", and the next
            // step swaps the extension for the export extension.
            path = Path.Combine(path, _application.ActiveDocument.Name);
            path = Path.ChangeExtension(path, _fileExtension);
            saveDialog.InitialFileName = path;
            if (saveDialog.Show() != (int)MmDialogResult.mmDialogResultCancel)
            {
                saveDialog.Execute();
            }
        }

        /// <summary>
        /// Uses the MailMessage dialog when no Outlook ProgID resolves, and otherwise drives
        /// Outlook directly; a failure in either path is shown in a message box rather than thrown.
        /// </summary>
        private void AttachEmail(string filename, string path)
        {
            try
            {
                if (GetTypeFromProgID("Outlook.Application") == null)
                {
                    var mailAttachment = new MailAttachment(filename, path);
                    var mailAttachmens = new[]
                    {
                        mailAttachment
                    };

                    var dialog = new MailMessage(filename, MmHtmlViewer.SendBody, mailAttachmens, null);
                    dialog.ShowDialog();
                }
                else
                {
                    AttachEmailOutlook(filename, path);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format(MmHtmlViewer.SendError, filename) + exc.Message,
                    MmHtmlViewer.MessageBoxTitle);
            }
        }

        /// <summary>
        /// Drives Outlook through late-bound reflection calls, so there is no compile-time
        /// dependency on its type library. The new item gets the file name as its subject, the send
        /// body text, and the exported file as an attachment shown under the file name, and is then
        /// displayed to the user.
        /// </summary>
        private void AttachEmailOutlook(string filename, string path)
        {
            var outlookType = Type.GetTypeFromProgID("Outlook.Application");
            var outlook = Activator.CreateInstance(outlookType);
            outlookType.InvokeMember("GetNamespace", BindingFlags.InvokeMethod, null, outlook, new object[] {"MAPI"});
            var mail = outlookType.InvokeMember("CreateItem", BindingFlags.InvokeMethod, null, outlook, new object[] {0});

            var mailType = mail.GetType();
            mailType.InvokeMember("Subject", BindingFlags.SetProperty, null, mail, new object[] {filename});
            mailType.InvokeMember("Body", BindingFlags.SetProperty, null, mail,
                new object[] {MmHtmlViewer.SendBody});

            var attachments = mailType.InvokeMember("Attachments", BindingFlags.GetProperty, null, mail, null);
            attachments.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, attachments,
                new object[] {path, 1, Missing.Value, filename});

            mailType.InvokeMember("Display", BindingFlags.InvokeMethod, null, mail, new object[] {false});
        }

        /// <summary>
        /// Returns the template path to use, or an empty string if the user cancelled. An update
        /// check runs only when the network reports internet access, the host allows internet
        /// connections and the admin setting permits updates; otherwise the current template path
        /// is returned directly.
        /// </summary>
        private string GetTemplatePath()
        {
            var templateManager = new ViewerTemplateManager(_application);
            var cancelHit = false;

            // Makes _context current, so the awaits inside CheckForUpdates capture it and resume
            // through it.
            SynchronizationContext.SetSynchronizationContext(_context);

            // If the network check throws, the machine is treated as online and the update is
            // attempted.
            var networkAvailable = true;
            try
            {
                var testNetworkManager =
                    (NETWORKLIST.NetworkListManager)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(
                            new Guid("DCB00C01-570F-4A9B-8D69-199FDBA5723B"))); //NetworkListManager Class
                networkAvailable = testNetworkManager.IsConnectedToInternet;
            }
            catch (Exception)
            { }

            var allowUpdate = AddInUtilities.GetAdminRegistrySetting("AllowHTML5TemplateUpdate", true);
            if (networkAvailable && _application.Options.InternetConnectionEnabled && allowUpdate)
            {
                var updateSucceeded = false;
                var updateComplete = false;

                // The continuation runs off the calling thread and posts its results back through
                // _context, where the flags are set and the status form is closed.
                templateManager.CheckForUpdates().ContinueWith(
                    updateTask =>
                    {
                        _context.Post(o =>
                        {
                            updateSucceeded = updateTask.Result;
                            updateComplete = true;

                            if (_updateStatusForm != null)
                            {
                                _updateStatusForm.DialogResult = DialogResult.OK;
                                _updateStatusForm.Close();
                                _updateStatusForm = null;
                            }
                        }, null);
                    });

                // ShowDialog pumps messages, which lets the posted callback run and close the form
                // with OK; a Cancel result means the user abandoned the wait.
                if (!updateComplete)
                {
                    _updateStatusForm = new UpdateStatusForm();
                    cancelHit = _updateStatusForm.ShowDialog() == DialogResult.Cancel;
                }

                // A failed update, whether the version fetch or the download failed, shows the
                // error. Retry restarts the whole check recursively, Cancel yields an empty path,
                // and any other result falls through to the template already on disk.
                if (!cancelHit && !updateSucceeded)
                {
                    var updateFailedForm = new UpdateFailedForm(templateManager.ErrorMessage);
                    var updateFailedFormResult = updateFailedForm.ShowDialog();
                    cancelHit = updateFailedFormResult == DialogResult.Cancel;
                    if (updateFailedFormResult == DialogResult.Retry)
                    {
                        return GetTemplatePath(); // try update / download again
                    }
                }
            }

            if (!cancelHit)
                return templateManager.TemplatePath;
            return string.Empty;
        }
    }
}
