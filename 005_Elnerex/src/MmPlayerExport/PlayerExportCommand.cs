using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Elnerex.MindManager.Interop;
using Elnerex.MmPlayerExport.Utilities;
using Elnerex.Services.Transformation;

namespace Elnerex.MmPlayerExport
{
    public partial class PlayerExportCommand : IDisposable
    {
        #region Private Constants

        private const string ExportGroupUri = "http://www.elnerex.com/MindManager/Ribbon/2007/GeneralExportGroup";
        private const string PlayerExportCommandName = "PlayerExportCommand";
        private const string PlayerPdfAppMenuCommandName = "PlayerExportAppMenu2Command";
        private const string PlayerRibbonCommandName = "PlayerExportRibbonCommand";
        private const string PlayerSwfAppMenuCommandName = "PlayerExportAppMenu3Command";
        private const string SendAppMenuCommandName = "PlayerExportAppMenuCommand";

        //images at send and export buttons
        private const string _playerExportSmallImageFilename = "PlayerExport.png";
        private const string _playerExportLargeImageFilename = "PlayerExportLarge.png";
        private const string _playerExportSwfSmallImageFilename = "PlayerExportSwf.png";
        private const string _playerExportSwfLargeImageFilename = "PlayerExportSwfLarge.png";
        private const string _sendSmallImageFileName = "PlayerSend.png";
        private const string _sendLargeImageFileName = "PlayerSendLarge.png";
        private const string _temporaryFileExtension = ".xml";
        private const int _portNumberDefault = 5000;

        #endregion Private Constants

        #region Private Fields

        private Document _document;
        private string _filename;      
        private bool _isSucceeded;
        private bool _openOnComplete;
        private string _fileName;
        private string _documentXml;
        private string _temporaryFileName;

        //Properties of this instances containing class
        private MindManager.Interop.Application _application;

        private PlayerExportAddIn _addIn;
         
        //external state flags - used to determine whether or not to display open file dialog
        private bool _doingExport;

        //Used to alter the path used when embedding the MMP
        private bool _isExportingPdf;

        //keep track of whether is a UI Package export
        private bool _showUi;

        //Declare Commands and filters created
        private Command _playerPdfAppMenuCommand;

        private Command _playerSendRibbonCommand;
        private Command _playerSwfAppMenuCommand;
        private Command _sendAppMenuCommand;

        private ExportFilter _exportFilterPdf;
        private ExportFilter _exportFilterSwf;

        private string[] _acceptedUri;

        //"wait, we're working on it" dialog
        private ShowProgressDialog _progressDialog;

        private Exception _exception;

        #endregion Private Fields



        private Command CreateCommand(string addinName, string commandName, string commandCaption)
        {
            Commands commands = _application.Commands;
            foreach (Command command in commands)
            {
                if (command.RegisteredAddInName.Equals(addinName) && command.RegisteredName.Equals(commandName))
                {
                    return command;
                }
                // Commands that don't match are released right away. The matching one is returned
                // unreleased because the caller takes ownership of it.
                ComUtilities.Release(command);
            }

            // Commands are reused when this add-in already registered one by that name, so
            // repeated loads do not create duplicate commands.
            Command mainCommand = commands.Add(addinName, commandName);
            mainCommand.Caption = commandCaption;

            return mainCommand;
        }
        /// <summary>
        /// This method takes care of calling the transformation and waiting
        /// so the UI does not appear to lock up.
        /// This is accomplished by invoking the ShowDialog method on the new 
        /// progress dialog box.  The running dialog allows the UI to run without issue.
        /// </summary>
        public void BackgroundExecute()
        {
            try
            {
                _documentXml = ResolveDocumentXmlforRelativeLinks(_document.Xml);

                Cursor.Current = Cursors.WaitCursor;

                //fresh start
                _isSucceeded = false;

                CallLocalPlayerExport(this._documentXml);

            }
            catch (Win32Exception fileNotFoundException)
            {
                _isSucceeded = false;
                _exception = fileNotFoundException;
                HandleError(new Exception(MmPlayerExport.WebServiceError));
            }
            catch (Exception exception)
            {
                _isSucceeded = false;
                _exception = exception;
                HandleError(new Exception(MmPlayerExport.WebServiceError));
            }
            finally
            {
                MethodInvoker invoke = new MethodInvoker(this.CloseProgressDialog);
                // The dialog is closed through BeginInvoke because this runs on the worker thread
                // and the form belongs to the UI thread. Running in finally means ShowDialog in
                // Execute always returns, even when the transformation throws.
                this._progressDialog.BeginInvoke(invoke);
            }
        }

        private void CallLocalPlayerExport(string documentXml)
        { 
            //Get the application folder
            string mMapPath = _application.GetPath(MmDirectory.mmDirectoryApplication);
            
            //Create a unique GUID as the name of the temporary xml file that is to be created from the string
            Guid myNewGuid = Guid.NewGuid();
            string temporaryFileName = myNewGuid.ToString();
            //Give the file a proper extension
            temporaryFileName += _temporaryFileExtension;
            // The GUID name keeps concurrent or leftover exports from sharing a temporary file.
            // Path.GetFileName takes the name part of the GUID string plus ".xml", and the file
            // lands directly in the local application data folder.
            this._temporaryFileName = GetTempFilePathfromFileName(Path.GetFileName(temporaryFileName));

            try
            {
                //1. Get the input information
                string javaPath = RegistryUtils.GetJavaExePath();

                //2. Represent the document as a temporary file to be parsed
                Byte[] encodedBytes;
                encodedBytes = Encoding.UTF8.GetBytes(documentXml);

                using (MemoryStream encodedBuffer = new MemoryStream(encodedBytes))
                {
                    using (MemoryStream resolvedBuffer = new MemoryStream())
                    {
                        //2.1 use the standard X5Source class to build the resolved Document
                        Encoding outputEncoding = new UTF8Encoding(false);
                        XmlWriterSettings outputSettings = new XmlWriterSettings();
                        outputSettings.NewLineHandling = NewLineHandling.None;
                        outputSettings.Encoding = outputEncoding;

                        using (XmlWriter resolvedDocWriter = XmlWriter.Create(resolvedBuffer, outputSettings))
                        {

                            XmlReaderSettings settings = new XmlReaderSettings();
                            settings.ConformanceLevel = ConformanceLevel.Fragment;
                            settings.IgnoreWhitespace = false;

                            using (X5XmlReader reader = new X5XmlReader(encodedBuffer, true))
                            {
                                reader.WriteToMindManagerXml(resolvedDocWriter);
                            }
                        }

                        //2.2 write out that string
                        FileStream fstream = File.OpenWrite(this._temporaryFileName);
                        // GetBuffer returns the whole backing array, which can be longer than the
                        // data written. Only the first Length bytes hold the document.
                        fstream.Write(resolvedBuffer.GetBuffer(), 0, (int)resolvedBuffer.Length);

                        //2.3 clean up file stream
                        fstream.Flush();
                        fstream.Close();
                    }
                }


                String inputFile = _temporaryFileName;
                String outputFile = this._filename;
                 
                //1. Get the local Culture
                String locale = CultureInfo.CurrentCulture.Parent.Name;

                //2. Get the folder Path for the RawPlayer.swf file and for the player's .jar file
                String swfPath = (String)RegistryUtils.ReadUserRegistryKey("RawPlayerFilePath");
                if (swfPath == null)
                {
                    // mMapPath is concatenated without a separator, so the application directory
                    // value must already end in a backslash for these default paths to resolve.
                    swfPath = mMapPath + "MindManagerPlayer.swf";
                }

                String transformationJarPath = (String)RegistryUtils.ReadUserRegistryKey("TransformationJarPath");
                if (transformationJarPath == null)
                {
                    transformationJarPath = mMapPath + "playerTransformation\\playerTransformation.jar";
                }

                //3. Call Player Transformation
                int socketBasedTransformation = 0;
                // A registry value of 1 selects the socket-based transformation. A missing value
                // or any other number uses the console transformation. The cast requires a DWORD
                // value; any other registry type throws and the export fails.
                object socketFromRegith = RegistryUtils.ReadUserRegistryKey("SocketBasedTransformation");
                if (socketFromRegith == null)
                {
                    socketBasedTransformation = 0;
                }
                else 
                {
                    socketBasedTransformation = (int)socketFromRegith;
                }


                if (socketBasedTransformation == 1)
                {
                    PlayerTransformation pT = new PlayerTransformation(new JavaExecutableFactoryConcrete());
                    
                    int portNumber = 0;
                    object portNumberFromRegistry = RegistryUtils.ReadUserRegistryKey("PortNumber");
                    if (portNumberFromRegistry == null)
                    {
                        // Without a PortNumber registry value the socket transformation uses port
                        // 5000.
                        portNumber = _portNumberDefault;
                    }
                    else
                    {
                        portNumber = (int)portNumberFromRegistry;
                    }

                    pT.PlayerTransformationSocket(swfPath, inputFile, outputFile, this._isExportingPdf, locale, portNumber, javaPath, transformationJarPath);
                }
                else 
                {
                    PlayerTransformation pT = new PlayerTransformation(new JavaExecutableFactoryConcrete());
                    pT.PlayerTransformationConsole(swfPath, inputFile, outputFile, this._isExportingPdf, locale, javaPath, transformationJarPath);
                }
                _isSucceeded = true;

                  
            }
            catch (System.Exception)
            {
                // BackgroundExecute reports the failure and keeps the exception for Execute.
                throw;
            }
            finally
            {
                // The temporary XML is removed whether or not the transformation succeeded. A
                // failed delete is swallowed so it cannot hide the export result.
                try
                {
                    //Make sure that the temporary file is delete.  If it cannot for any reason, ignore this failure
                    if (File.Exists(_temporaryFileName))
                    {
                        File.Delete(_temporaryFileName);
                    }
                }
                catch (System.Exception)
                {
                    //Trying to delete the file cam fail if we still do not have complete
                    //control over the file.  In this case, ignore the failure since the operating
                    //system will eventually clean up these temporary files.
                }
            }
        }

        private void CloseProgressDialog() 
        {
            this._progressDialog.Close();
        }

        /// <summary>
        /// This method has been made public to accommodate testing for the export functionality
        /// </summary>
        /// <param name="document"></param>
        /// <param name="filename"></param>
        /// <param name="showOpenUi"></param>
        /// <param name="isSucceeded"></param>
        public void Execute(MindManager.Interop.Document document, string filename, bool showOpenUi, out bool isSucceeded, bool openOnComplete)
        {
            _document            = document;
            _openOnComplete      = openOnComplete;
            this._filename          = @filename;

            _fileName = Path.GetFileName(@filename);
            _progressDialog = new ShowProgressDialog(this._fileName);

            // BackgroundExecute runs on this worker thread while ShowDialog below blocks the UI
            // thread with a modal loop, so the progress dialog keeps repainting during the
            // transformation.
            Thread backGroundThread = new Thread(new ThreadStart(BackgroundExecute));
            //Make sure that we have the intent that this thread will die when we are done with it.
            backGroundThread.IsBackground = true;

            //Set the thread to the right culture
            backGroundThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            backGroundThread.Start();
            // This returns only after the worker thread has asked the dialog to close, so
            // _isSucceeded and _exception are read below only once the worker has finished with
            // them.
            _progressDialog.ShowDialog();
            System.Windows.Forms.Application.DoEvents();
  
            // _isSucceeded is set only after the transformation call returns without throwing. Any
            // failure leaves it false, and its exception is rethrown below.
            isSucceeded = _isSucceeded;

            Cursor.Current = Cursors.Default;


            if (_isSucceeded && _doingExport && _showUi)
            {
                //Show the open dialog if appropriate
                ShowOpenFileDialog openFileUi = new ShowOpenFileDialog(this._fileName, filename, showOpenUi);
                openFileUi.ShowDialog();
                openFileUi.Dispose();
                               
            }
            //Should we throw exceptions back to the top of the call stack.
            if (_isSucceeded == false && _exception != null)
            {
                // For a Win32Exception with UI enabled, Explorer is opened on the target file name
                // before the exception is rethrown. Any other exception is just rethrown.
                if ( _exception.GetType() == typeof(Win32Exception))
                {
                    if (this._showUi == true)
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo(@"explorer.exe", _filename);
                        Process.Start(startInfo);
                    }
                    throw _exception;
                }
                else
                {
                    throw _exception;
                }
            }
        }

        private bool DoJavaCheck()
        {
           
            String javaExe = RegistryUtils.GetJavaExePath();
            double javaVersion = 0;

            // Short-circuiting skips the version lookup when no java.exe path is found, leaving
            // javaVersion at 0 and gotVersion false.
            bool gotVersion = javaExe.Length > 0 && RegistryUtils.GetJavaCurrentVersion(out javaVersion);

           
            bool javaOK = true;

            // Exports need Java 1.6 or later. When the UI is suppressed, the check fails silently
            // and the caller only sees false.
            if (gotVersion == false || javaVersion < 1.6)
            {
                javaOK = false;
                if (_showUi == true)
                {
                    string errorText = MmPlayerExport.ErrorTextNoJava;    // assume version null or empty; more likely Java is not installed
                    // The version-specific message is used only when a version was read but is too
                    // old. Otherwise the text assumes Java is missing. The en-US culture makes 1.6
                    // print with a dot separator.
                    if (gotVersion)
                    {
                        CultureInfo ci = CultureInfo.CreateSpecificCulture("en-US");
                        errorText = String.Format(ci, MmPlayerExport.ErrorTextJavaVersion, 1.6);                        
                    }

                    JreErrorDialog dlg = new JreErrorDialog(errorText);
                    dlg.ShowDialog();
                  
                }
            }

            return javaOK;
        }

        /// <summary>
        /// This method takes the document as an X5 file and parses this file
        /// to resolve any relativeurls that have URL path and absolute attributes
        /// that are set to false.  If the URL path information is not there then this method
        /// defaults to using the MMU path.
        /// </summary>
        /// <param name="pDocumentXml"></param>
        /// <returns></returns>
        private string ResolveDocumentXmlforRelativeLinks(string pDocumentXml)
        {
            XmlDocument xDoc = null;
            
            try
            {
                xDoc = new XmlDocument();
                xDoc.LoadXml(pDocumentXml);
                System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
                GetNamespaceManager(nsmgr);

                // Only hyperlinks explicitly marked Absolute='false' are rewritten. Links without
                // an Absolute attribute are left alone.
                XmlNodeList hyperlinkNodeList = xDoc.SelectNodes("//ap:Hyperlink[@Absolute ='false']", nsmgr);
                bool urlAccepted;
                String mmpPath;

                foreach (XmlNode hNode in hyperlinkNodeList)
                {
                    urlAccepted = false;
                    // A relative link whose Url contains any accepted URI is left relative. Every
                    // other one is made absolute by prefixing the My Maps folder directly, with no
                    // separator added. If _acceptedUri is null this loop throws.
                    foreach (string uri in _acceptedUri)
                    {
                        // This assumes every matched hyperlink has a Url attribute. A missing
                        // attribute gives a NullReferenceException, which aborts the export.
                        if (hNode.Attributes["Url"].Value.IndexOf(uri) >= 0)
                        {
                            urlAccepted = true;
                            break;
                        }
                    }

                    if (urlAccepted == false)
                    {
                        //use the default MMP path
                        mmpPath = _application.GetPath(MmDirectory.mmDirectoryMyMaps);
                        hNode.Attributes["Absolute"].Value = "true";
                        hNode.Attributes["Url"].Value = mmpPath + hNode.Attributes["Url"].Value;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return xDoc.OuterXml;
        }

        private static void GetNamespaceManager(XmlNamespaceManager nsmgr) 
        {
            //Mind Manager 7 namespace
            nsmgr.AddNamespace("ap", "http://schemas.elnerex.com/MindManager/Application/2003");
            nsmgr.AddNamespace("cor", "http://schemas.elnerex.com/MindManager/Core/2003");
            nsmgr.AddNamespace("pri", "http://schemas.elnerex.com/MindManager/Primitive/2003");
        }

        public void HandleError(Exception se)
        {
            if (_showUi == true)
            {
                MessageBoxOptions mOptions = 0;
                MessageBox.Show(null, se.Message, MmPlayerExport.ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, mOptions);
            }
        }

        #region Event handlers

        public bool AutomatedExport(Document document, string fileName) 
        {
            bool isSucceeded = false;
            // AutomatedExport suppresses every dialog and message box for this one export, then
            // restores UI mode. If OnExport throws, _showUi stays false, because there is no
            // finally.
            this._showUi = false;
            OnExport(document, fileName, false, out isSucceeded);
            this._showUi = true;
                     
            return isSucceeded;
        }

        private void OnUpdateState(ref bool isEnabled, ref bool isChecked)
        {
            isChecked = false;
            isEnabled = false;

            // The command is enabled only for an unexpired product and a browsable active document
            // that is not still loading. The COM references are released on every path.
            if (!_application.GetProductExpired())
            {
                Document document = _application.ActiveDocument;
                if (document != null)
                {
                    if (!_application.GetProductExpired())
                    {
                        ExternalDocument externalDocument = document.ExternalDocument;
                        if (document.IsBrowsable && !externalDocument.IsLoading)
                        {
                            isEnabled = true;
                        }
                        ComUtilities.Release(externalDocument);
                    }
                }
                ComUtilities.Release(document);
            }
        }

        private void OnExportPdf(Document document, string fileName, out bool isSucceeded)
        {
            bool showOpenUi = _exportFilterPdf.IsOpenEnabledForCurrentExport;
            OnExport(document, fileName, showOpenUi, out isSucceeded);
        }

        private void OnExportSwf(Document document, string fileName, out bool isSucceeded)
        {
            bool showOpenUi = _exportFilterSwf.IsOpenEnabledForCurrentExport;
            OnExport(document, fileName, showOpenUi, out isSucceeded);
        }

        /// <summary>
        /// This method serves as the over-all handler for doing an export action.  First 
        /// it determines whether Java is installed and of appropriate version.  If it is not, then
        /// the method does nothing and the export is silimarly unsuccessful. 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="fileName"></param>
        /// <param name="showOpenUi"></param>
        /// <param name="isSucceeded"></param>
        private void OnExport(Document document, string fileName, bool showOpenUi, out bool isSucceeded)
        {
            if (DoJavaCheck() == false)
            {
                isSucceeded = false;
                return;
            }
            _doingExport = true;
            // The comparison is case-sensitive and ordinal-by-culture, so "map.PDF" is exported in
            // the Flash mode.
            if (fileName.EndsWith(".pdf"))
            {
                _isExportingPdf = true;
            }
            else
            {
                _isExportingPdf = false;
            }
            
            // _doingExport stays true during Execute so the open-file prompt can be shown. It is
            // reset afterward, but not if Execute throws.
            Execute(document, fileName, showOpenUi, out isSucceeded, false);

            _doingExport = false;
        }

        private void OnSwfClick()
        {
            OnExportClick("swf");
        }

        private void OnClick()
        {
            OnExportClick("pdf");
        }

        private void OnExportClick(string fileExtension)
        {
            //Java Presence check 
            if (DoJavaCheck() == false)
            {
                return;
            }
            
            bool isSucceeded = false;
            _doingExport = true;
            MindManager.Interop.FileDialog saveDialog = _application.GetFileDialog(MmFileDialogType.mmFileDialogSaveAs);

            // Keep only the filter from the player's export filter
            for (int i = 1; i <= saveDialog.Filters.Count; i++)
            {
                string ext = saveDialog.Filters[i].Extensions;
                if (ext.IndexOf(";") == -1)
                {
                    if (saveDialog.Filters[i].Description.IndexOf(MmPlayerExport.ExportFilterName) < 0)
                    {
                        saveDialog.Filters.Delete(i);
                        // Have to move back since we are deleting the filters!
                        i--;
                    }
                }
                else
                {
                    saveDialog.Filters.Delete(i);
                    // Have to move back since we are deleting the filters!
                    i--;
                }
            }

            saveDialog.Title = MmPlayerExport.ExportDialogTitle;

            String defaultOutputName = _application.ActiveDocument.Path;

            // If the map has not previously been saved (so there is a file name), or 
            // this is xml mmga (any map opened from server) suggest to save in 
            // MindManager Maps folder
            if (defaultOutputName.Length == 0 || _application.ActiveDocument.MjServiceID.Length != 0)
            {
                defaultOutputName = _application.ActiveDocument.Properties.CurrentHyperlinkBase;
                defaultOutputName = defaultOutputName.TrimEnd('\\');
            }
            //Make sure that the SendTo is the default folder
            defaultOutputName += @"\";
            defaultOutputName += _application.ActiveDocument.Name;
            defaultOutputName = Path.ChangeExtension(defaultOutputName, fileExtension);
            saveDialog.InitialFileName = defaultOutputName;
            if (saveDialog.Show() != 0)
            {
                // PDF mode depends on the PDF filter being first among the remaining filters. Any
                // other index exports Flash, whatever the typed extension.
                if (saveDialog.FilterIndex == 1)
                {
                    _isExportingPdf = true;
                }
                else
                {
                    _isExportingPdf = false;
                }
                
                Execute(_application.ActiveDocument, saveDialog.Item, true, out isSucceeded, false);

            }
            ComUtilities.Release(saveDialog);
            saveDialog = null;
            _doingExport = false;
        }

        private void OnSendClick()
        {
            //Java Presence check 
            if (DoJavaCheck() == false)
            {
                return;
            }

            // _doingExport is cleared so Execute skips the open-file prompt when sending. The
            // exported file is attached to the e-mail instead.
            _doingExport = false;
            SendFormatSelectionDialog sfDlg = new SendFormatSelectionDialog(_application);
            if (sfDlg.ShowDialog() == DialogResult.OK)
            {
                String tmpOutputName = GetTempFilePathfromFileName( Path.GetFileName(_application.ActiveDocument.Name) );
                // The temporary output is named after the map with its extension swapped for the
                // chosen format, in the local application data folder. Sending the same map twice
                // reuses that path.
                tmpOutputName = Path.ChangeExtension(tmpOutputName, sfDlg.SelectedFormat);

                if (sfDlg.SelectedFormat.Equals("pdf"))
                {
                    _isExportingPdf = true;
                }
                else
                {
                    _isExportingPdf = false;
                }
                bool isSucceeded = false;

                Execute(_application.ActiveDocument, tmpOutputName, true, out isSucceeded, false);

                // and open the email client
                Mailer.CreateEmail(tmpOutputName);
            }
            ComUtilities.Release(sfDlg);
            sfDlg = null; 

        }

        private static string GetTempFilePathfromFileName(string fileName)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + fileName;
        }
        #endregion Event handlers
    }
}
