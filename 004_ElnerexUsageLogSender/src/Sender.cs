using System;
using System.Xml;
using System.Net;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Elnerex.UsageLog.Common;
using System.Text.RegularExpressions;



namespace Elnerex.UsageLog.Sender
{
    /// <summary>
    /// One SendLog session makes two POSTs that share one cookie container. The first sends the
    /// client challenge and authenticates the server's XML reply. The second sends the 39-byte
    /// client response followed by the gzip-compressed log file.
    /// </summary>
    public class Sender
    {
        /// <summary>
        /// Both sizes must match the SizeConst values declared in LoggerSecurityWrapper.
        /// </summary>
        private const int MESSAGE_SIZE = 39;                    // Encrypted bytes or response bytes sent over the network.
        private const int ENCMESSAGE_SIZE = 88;                 // Bye padded, encrypted message

        private string _fileName;

        private CookieContainer _container;

        private StringBuilder _orignalMessage;

        private byte[] _clientChallenge;
        private byte[] _serverResponse;
        private byte[] _serverChallenge;
        private byte[] _clientResponse;

        private FileInfo _fileInfo;

        private HttpWebRequest _request;
        private HttpWebResponse _webResponse;

        private string _errorMessage;
        private bool _forcedFileName;

        private string _serverURL;

        /// <summary>
        /// Constructor
        /// </summary>
        public Sender()
        {
            _serverURL = string.Empty;
            _fileName = "";
            _forcedFileName = false;
        }

        /// <summary>
        /// File name for uploads
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }

            set
            {
                _fileName = value;
                // Setting a file name marks it as forced. That skips the AllowLogging check and
                // the folder search in GetFileName. The FileInfo is built here so the size check
                // can use it.
                _forcedFileName = true;

                _fileInfo = new FileInfo(_fileName);
            }
        }

        /// <summary>
        /// Server URL
        /// </summary>
        public string ServerURL
        {
            get
            {
                return _serverURL;
            }

            set
            {
                _serverURL = value;
            }
        }

        /// <summary>
        /// Web request object
        /// </summary>
        public HttpWebRequest Request
        {
            get
            {
                return _request;
            }

            set
            {
                _request = value;
            }
        }

        /// <summary>
        /// Web response object
        /// </summary>
        public HttpWebResponse WebResponse
        {
            get
            {
                return _webResponse;
            }

            set
            {
                _webResponse = value;
            }
        }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }

            set
            {
                _errorMessage = value;
            }
        }

        #region Send Usage

        public bool SendLog(ref bool uploadFailed)
        {
            try
            {
                // Start out by setting our indicators to a "success" state.
                uploadFailed = false;
                // Using a fresh container each call keeps cookies from an earlier session out.
                // Both requests in this call share it.
                _container = new CookieContainer();  // clear the container for each session.

                // No internet connection, go back try later
                if (!SystemStatus.IsConnected())
                {
                    _errorMessage = "The machine is not connected to the internet";
                    return false;
                }

                // Check for logging properties
                if (!_forcedFileName && !SettingsManager.GetSettings().GetAllowLogging())
                {
                    _errorMessage = "Logging is not enabled";
                    return false;
                }

                GetFileName();

                // No valid file
                if (_fileName == "" || _fileName == null)
                {
                    _errorMessage = "There are no log files ready to be sent";
                    return false;
                }

                // if the file size is bigger than the limited setting size, no upload and mark as failed
                if (LogFileExceedsSizeLimit())
                {
                    return false;
                }

                // Send the GET request and do 1st authentication.
                if (!SendGETRequest())
                {
                    return false;
                }

                // do 2nd authentication using a POST request.
                if (SendUploadRequest())
                {
                    DeleteUploadedFile();
                }
                else
                {
                    uploadFailed = true;
                    HandleUploadFailure();
                    return false;
                }

                // Success restores the base interval of 14400000 and clears the failure count.
                ResetFailedAttemps();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

                // Set our failed flag here
                uploadFailed = true;

                // We want to update the FailedAttempts
                HandleUploadFailure();
                return false;
            }
        }

        private bool LogFileExceedsSizeLimit()
        {
            if (_fileInfo.Length > SettingsManager.GetSettings().GetLogFileSizeLimit())
            {
                DeleteUploadedFile();

                return true;
            }

            return false;
        }


        private bool IsGUID(string expression)
        {
            if (expression != null)
            {
                // The pattern is 8-4-4-4-12 hex digits with optional braces. IsValidFile passes
                // exactly 36 characters, so only the unbraced form can match there.
                Regex guidRegEx = new Regex(@"^(\{{0,1}([0-9a-fA-F]){8}-([0-9a-fA-F]){4}-([0-9a-fA-F]){4}-([0-9a-fA-F]){4}-([0-9a-fA-F]){12}\}{0,1})$");
                return guidRegEx.IsMatch(expression);
            }
            return false;
        }
        /// <summary>
        /// Send an initial log request to the server. This is a handshake where both client and server challenge each other to confirm authenticity.
        /// </summary>
        /// <returns></returns>
        internal bool SendGETRequest()
        {
            // Setup client channel.
            GetHTTPWebRequest();     // retrieve and create the HttpWebRequest object.

            // Retrieve a client challenge (hello) message
            _orignalMessage  = new StringBuilder(MESSAGE_SIZE) ; 
            _clientChallenge = new byte[ENCMESSAGE_SIZE];

            LoggerSecurityWrapper.GetClientChallengeMessage(_orignalMessage,_clientChallenge); 

            // Send clientChallenge.
            Stream stream = _request.GetRequestStream();

            // All 88 bytes go out, whatever the native call filled in.
            stream.Write(_clientChallenge, 0, _clientChallenge.Length);
 
            stream.Close();

            // GetResponse throws WebException on an error status. SendLog catches it and counts it
            // as a failed attempt.
            _webResponse = (HttpWebResponse)_request.GetResponse();

            // process server response.
            return AuthenticateServerResponse();
        }

        /// <summary>
        /// Get request object with appropriate headers
        /// </summary>
        internal void GetHTTPWebRequest()
        {
            // For the http requests, a connection should be reused.
            // However, the HttpWebResponse class doesn't maintain a connection.
            // To store connections we need to establish a session using the 
            // CookieCollection class.

            if (_serverURL != string.Empty)
                _request = (HttpWebRequest)WebRequest.Create(_serverURL);
            else
                _request = (HttpWebRequest)WebRequest.Create(SettingsManager.GetSettings().GetServerUri());

            _request.CookieContainer = _container;


            _request.Method = "POST";
            _request.ContentType = "text/xml";
        }

        /// <summary>
        /// Parse a web server's response (to a client request)
        /// </summary>
        /// <returns></returns>
        private void ParseResponseStream()
        {
            // Read the response stream to get response and encrypted messages.
            Stream stream = _webResponse.GetResponseStream();

            XmlDocument entryXML = new XmlDocument();
            // With no resolver, the XML's DTDs and external entities are not fetched.
            entryXML.XmlResolver = null;

            entryXML.Load(stream);

            StringBuilder serverResponseNodeName = new StringBuilder(50);
            LoggerSecurityWrapper.GetServerResponseNodeName(serverResponseNodeName);
            // A missing node yields null. The byte conversion then throws, which SendLog counts as
            // a failure.
            XmlNode serverResponseNode = entryXML.DocumentElement.SelectSingleNode(serverResponseNodeName.ToString());

            // Map xml node text to byte array
            _serverResponse  = GetByteArrayFromXMLNode(serverResponseNode, MESSAGE_SIZE);

            StringBuilder serverMessageNodeName = new StringBuilder(50);
            LoggerSecurityWrapper.GetServerMessageNodeName(serverMessageNodeName);
            XmlNode serverMessageNode  = entryXML.DocumentElement.SelectSingleNode(serverMessageNodeName.ToString());

            _serverChallenge = GetByteArrayFromXMLNode(serverMessageNode,  ENCMESSAGE_SIZE);
        }
        /// <summary>
        /// Parses xml string representing a byte array (from client request) 
        /// and converts to byte array type.
        /// </summary>
        /// <param name="node"></param>
        private byte[] GetByteArrayFromXMLNode(XmlNode node, int MessageLength)
        {
            string msgValues; 
            string[] byteValues;

            byte[] message = new byte[MessageLength];

            // We need to be careful here with the values returned. If the C# byte value range is not the same
            // as the processing language then we might get some values that are out out of range and thus we
            // will have to do some work to get them into compliance with the byte range. To do this we first
            // convert into a long value and test if it's below zero then we add 256 to yield a value that 
            // should be within the required range. And we won't need to worry about saturating values since the
            // message test is comprised of SPACE and printable ASCII key values.

            msgValues   = node.InnerText;
            // The text is expected in the form "12|-3|7". Each position maps to the same index in
            // the result. Empty entries, such as the one after a trailing '|', leave a 0 byte.
            // More entries than MessageLength throw IndexOutOfRangeException.
            byteValues  = msgValues.Split('|');

            for (int i = 0; i < byteValues.Length; i++)
            {
                if (byteValues[i] != "")
                {
                    long tempLong; 
                    tempLong = long.Parse(byteValues[i]);

                    // Signed values map to unsigned ones: -3 becomes 253. Values outside -256..255
                    // make byte.Parse throw OverflowException.
                    if (tempLong < 0)
                        tempLong += 256 ;

                    message[i] = byte.Parse(tempLong.ToString());
                }
            }

            return message;
        }

        /// <summary>
        /// Use MSFT LoggerSecurity library to authenticate 
        /// server response to our client challenge.
        /// </summary>
        /// <returns></returns>
        private bool AuthenticateServerResponse()
        {
            // Process server's GET response.
            ParseResponseStream();

            // The native call fills this 39-byte buffer, and it becomes the first part of the
            // upload body.
            _clientResponse = new byte[MESSAGE_SIZE];

            // Confirm server is not spoofing us!
            bool retVal = LoggerSecurityWrapper.ClientProcessServerResponse(_orignalMessage, _serverResponse, _serverChallenge, _clientResponse);
            // Close the response to free resources.
            _webResponse.Close();

            return retVal;
        }

        #endregion       
       
        #region Send Files

        internal void GetFileName()
        {
            // Only get a file name if we don't already have one.
            if (_forcedFileName && _fileName != "")
                return;

            _fileInfo = null;
            _fileName = null;

            // Finding File According to Design 4.6.3.
            GetUploadFileInfo();


     
            if (_fileInfo != null)
            {
                if (!IsValidFile(_fileInfo))
                {
                    // An invalid file is deleted and _fileName stays null, so SendLog reports that
                    // no file is ready.
                    DeleteUploadedFile();
                    return;
                }

                // Attempt to open the most recent log file to ensure that it's available
                FileStream testStream = new FileStream(_fileInfo.FullName, FileMode.Open);

                _fileName = _fileInfo.FullName;

                testStream.Close();
            }
        }

        private bool IsValidFile(FileInfo fileInfo)
        {
            // The first 36 characters of the name must form an unbraced GUID.
            if (fileInfo.Name.Length < 36)
            {
                return false;
            }

            // Check if this is a GUID
            string guid = fileInfo.Name.Substring(0, 36);

            if (!IsGUID(guid))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 4.6.3
        /// Checks the UsageLog\ folder for the most recent non-Archive file and sets 
        /// that file to the _fileInfo value.
        /// </summary>
        /// <returns></returns>
        private void GetUploadFileInfo()
        {
            // List the files in the UsageLog folder so we can get the
            // most recent log (non-archive) as a file stream.

            DirectoryInfo directoryInfo = new DirectoryInfo(SettingsManager.GetSettings().GetLogFolderPath());

            if (directoryInfo == null)
                return;

            // Find our file (a .txt file) with the ClientID (guid) as first part of it's name.
            _fileInfo = null;

            // GetFiles throws DirectoryNotFoundException if the folder does not exist. That
            // exception surfaces in SendLog.
            foreach(FileInfo file in directoryInfo.GetFiles("*.txt", SearchOption.TopDirectoryOnly))
            {
                // To make sure we don't upload a log archive, skip any file whose name is exactly 40 characters long.
                if (file.Name.Length != 40)  
                {
                    if (_fileInfo == null)
                        _fileInfo = file;

                    else
                    {
                        if (file.CreationTime > _fileInfo.CreationTime)
                            _fileInfo = file;
                    }
                }
            }                 
      }

        private void DeleteUploadedFile()
        {
            // Delete the file we just successfully uploaded
            if (_fileName != null || _fileInfo != null)
            {
                // _fileName takes precedence over _fileInfo. Both are cleared afterwards, so a
                // second call does nothing.
                if (_fileName == null)
                {
                    _fileName = _fileInfo.FullName;
                }

                _fileInfo = new FileInfo(_fileName);

                if (_fileInfo != null)
                {
                    File.Delete(_fileName);

                    _fileName = null;
                    _fileInfo = null;
                }
            }
        }
        /// <summary>
        /// zip file and write it to server.
        /// </summary>
        /// <returns></returns>
        internal bool SetUploadContent()
        {
            // The body is the 39-byte client response followed by the gzip data written in
            // UploadFile.
            Stream stream = _request.GetRequestStream();
            // write message.
            stream.Write(_clientResponse, 0, _clientResponse.Length);

            // write file.
            return UploadFile();
        }
        /// <summary>
        /// Send log file
        /// </summary>
        internal bool SendUploadRequest()
        {
            GetHTTPWebRequest();     // retrieve and create the upload HttpWebRequest object.

            AddUploadHTTPheaders();  // add our custom headers here

            // If the file could not be read fully, no response is requested and SendLog counts the
            // failure.
            if (!SetUploadContent())
            {
                return false;
            }

            return GetServerResponseStatus();
        }
        /// <summary>
        /// Gets the result of server response to file upload.
        /// </summary>
        /// <returns></returns>
        internal bool GetServerResponseStatus()
        {
            bool retVal = false;

            _webResponse = (HttpWebResponse) _request.GetResponse();
   
            // Only 200 counts as success. Other 2xx codes return false, and error codes throw from
            // GetResponse.
            if (_webResponse.StatusCode == HttpStatusCode.OK)
                retVal = true;

            // close response.
            _webResponse.Close();

            return retVal;
        }

        /// <summary>
        /// Adds headers for uploading log files
        /// </summary>
        internal void AddUploadHTTPheaders()
        {
            // Transmit the file name
            StringBuilder fileNameHdr = new StringBuilder(50);
            string httpFileName;

            LoggerSecurityWrapper.GetFileNameHdr(fileNameHdr);

            // The header value keeps the base name and swaps the extension, so "abc.txt" is sent
            // as "abc.zip".
            httpFileName = Path.GetFileNameWithoutExtension(_fileName) + ".zip";

            _request.Headers.Add(fileNameHdr.ToString(), httpFileName);
        }
        #endregion

        private void ResetFailedAttemps()
        {
            int failedAttempts = 0;
            long uploadInterval = 14400000L;

            SettingsManager.GetSettings().SetUploadInterval(uploadInterval);

            SettingsManager.GetSettings().SetFailedAttempts(failedAttempts);
        }

        private void HandleUploadFailure()
        {
            // Get the number of failed attempts
            int failedAttempts = SettingsManager.GetSettings().GetFailedAttempts();

            failedAttempts++;

            // On every 10th consecutive failure the interval grows by 14400000, unless the result
            // would exceed 345600000 (24 × 14400000). The count then restarts at 1, so the next
            // growth comes after 9 more failures. For example, attempts 9 → 10 moves the interval
            // from 14400000 to 28800000 and stores 1.
            if (failedAttempts >= 10)
            {
                long uploadInterval = SettingsManager.GetSettings().GetUploadInterval();

                uploadInterval += 14400000L;

                if (uploadInterval <= 345600000L)
                {
                    SettingsManager.GetSettings().SetUploadInterval(uploadInterval);

                }

                failedAttempts = 1;
            }

            SettingsManager.GetSettings().SetFailedAttempts(failedAttempts);
        }
       
        internal bool UploadFile()
        {
            bool retVal = false;

            if (_fileName != "" && _fileInfo != null)
            {
                retVal = true;
                FileStream sourceFileStream = 
                    new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                MemoryStream memoryStream = 
                    new MemoryStream();

                try
                {
                    // The whole file is held in memory. A single Read returning fewer bytes is
                    // treated as a failed upload.
                    byte[] fileBytes = new byte[sourceFileStream.Length];

          
                    int bytesRead = sourceFileStream.Read(fileBytes, 0, fileBytes.Length);

                    if (bytesRead != fileBytes.Length)
                    {
                        sourceFileStream.Close();
                        retVal = false;
                    }
                    else
                    {
                        // leaveOpen is true so that closing the gzip stream writes its trailer
                        // without closing memoryStream, which is copied out afterwards.
                        GZipStream zipStream = 
                            new GZipStream(memoryStream, CompressionMode.Compress, true);
                   
                        zipStream.Write(fileBytes, 0, fileBytes.Length);
          
                        zipStream.Close();

                        // Disposing the request stream ends the request body before
                        // GetServerResponseStatus asks for the response.
                        using (var requestStream = _request.GetRequestStream())
                        {
                            memoryStream.WriteTo(requestStream);
                        }

                        memoryStream.Flush();
                        memoryStream.Close();
                    }
                }
                catch(Exception e)
                {
                    Console.WriteLine(e.Message);
                    sourceFileStream.Close();    // ensure that all sources are closed.
                    memoryStream.Close();
                }
                finally
                {
                    // Close streams
                    sourceFileStream.Close();
                    memoryStream.Close();
                }
            }

            return retVal;
        }
    }
}
