/*
 * A borderless window that shows nested activity messages as a tree and can replay them from a
 * saved log file. Messages arrive either through the public add, update and remove methods, also
 * exposed as delegate fields, or through LoadMessage. LoadMessage parses one tag-style log line
 * and dispatches to those same methods. Each node's Name is a key path built from the parent path
 * and the message key, and nodes are found by searching the whole tree for that name. This lets a
 * child be placed under its parent and later updated or removed by key. LoadLogFile feeds a file
 * line by line into LoadMessage, and the Load button picks that file starting in the logging
 * directory.
 */
namespace TelmeTro.UI_Components
{
    using System.Windows.Forms;
    using System;
    using System.Drawing;
    public class frmAddInReporter : Form
    {
        #region Members
        
        /// <summary>
        /// Delegates bound to the three message methods in the constructor, for callers that need
        /// to pass those methods as callbacks.
        /// </summary>
        public AddMessageCallback AddMessage = null;
        public UpdateMessageCallback UpdateMessage = null;
        public RemoveMessageCallback RemoveMessage = null;

        private System.ComponentModel.IContainer components = null;
        private TreeView m_treeViewMain;
        private Button m_btnClear;
        private Button m_chkLoad;
        private OpenFileDialog m_loadFileDialog;

        /// <summary>
        /// When true, each add or update pumps the message queue so the tree repaints while work is
        /// still running; nothing in this class sets it to false.
        /// </summary>
        bool _doEvents = true;
        #endregion Members
        #region Constructor
        public frmAddInReporter()
        {
            InitializeComponent();
            this.AddMessage = new AddMessageCallback(AddMessageMethod);
            this.UpdateMessage = new UpdateMessageCallback(UpdateMessageMethod);
            this.RemoveMessage = new RemoveMessageCallback(this.RemoveMessageMethod);

        }

        #endregion Constructor

        #region protected methods
        /// <summary>
        /// Parses a line of the nested log and adds, updates or removes the matching message node.
        /// </summary>
        /// <param name="logLine">The log line to apply.</param>
        public void LoadMessage(string logLine)
        {
            string parentPath, key;
            ReporterMessageType msgtype = ReporterMessageType.Unknown;
            DateTime end, start;
            TimeSpan duration;
            bool append;
            // Every attribute is parsed up front whatever the line type; missing ones come back as
            // defaults (Unknown, MinValue, zero duration, false).
            parseLogLine(logLine, out parentPath, out key, out msgtype, out start, out end, out duration, out append); 

            // The element kind decides the action, and a line matching none of the three is
            // ignored. Add is checked first, so a line carrying both add and update tags is
            // treated as an add.
            if (isAddMessage(logLine))
            {
                // The message body is the text between the opening tag's '>' and the matching
                // closing tag.
                string msg = getLineMessage(logLine, "</" + NestedLogReporter.AddMessageTag + ">");
                AddMessageMethod(parentPath, key, msg, msgtype, start);
            }
            else if (isUpdateMessage(logLine))
            {
                string msg = getLineMessage(logLine, "</" + NestedLogReporter.UpdateMessageTag + ">");
                UpdateMessageMethod(parentPath, key, msg, msgtype, start, end, duration, append);
            }
            else if (isRemoveMessage(logLine))
            {
                string msg = getLineMessage(logLine, "</" + NestedLogReporter.RemoveMessageTag + ">");
                RemoveMessageMethod(key);
            }
        }
        
        /// <summary>
        /// Adds the node among its parent's children, or at the root when the parent path is blank
        /// or not found. The node's Name is the full key path, which findNode, update and remove
        /// later search for. The text gets an H:M:S prefix from timeStamp.
        /// </summary>
        public void AddMessageMethod(string parentKeyPath, string key, string message, ReporterMessageType messageType, DateTime timeStamp)
        {
            
            TreeNodeCollection parentNodes = getTreeNodeCollection(parentKeyPath);
            string ndKey = createNodeKey(parentKeyPath, key);
            message = prependDatetime(message, timeStamp);

            // TreeNodeCollection.Add(key, text) sets the node's Name to the key; duplicate names
            // are allowed, and findNode then returns the first one it finds.
            TreeNode newNode = parentNodes.Add(ndKey, message);
            formatNode(newNode, messageType);

            if (_doEvents)
            {
                Application.DoEvents();
            }
        }

        
        /// <summary>
        /// Each value comes from a name="value" attribute. An empty or missing attribute leaves the
        /// default, while a present but malformed value throws from its Parse call, which in
        /// LoadLogFile ends the rest of the load.
        /// </summary>
        private void parseLogLine(string logLine, out string parentPath, out string key, out ReporterMessageType msgType, out DateTime startTime, out DateTime endTime, out TimeSpan duration, out bool append)
        {
            parentPath = getLinePropertyVal(logLine, NestedLogReporter.ParentPathTag);
            key = getLinePropertyVal(logLine, NestedLogReporter.KeyTag); 
            string msgTypeStr = getLinePropertyVal(logLine, NestedLogReporter.MessageTypeTag);
            msgType = ReporterMessageType.Unknown;
            if (msgTypeStr.Trim() != "")
            {
                msgType = (ReporterMessageType)Enum.Parse(typeof(ReporterMessageType), msgTypeStr);
            }

            string startTimeStr = getLinePropertyVal(logLine, NestedLogReporter.StartTag);
            startTime = DateTime.MinValue;
            if (startTimeStr.Trim() != "")
            {
                startTime = DateTime.Parse(startTimeStr);
            }
            string endTimeStr = getLinePropertyVal(logLine, NestedLogReporter.EndTag);
            endTime = DateTime.MinValue;
            if (endTimeStr.Trim() != "")
            {
                endTime = DateTime.Parse(endTimeStr);
            }
            string durationStr = getLinePropertyVal(logLine, NestedLogReporter.DurationTag);            
            if (durationStr.Trim() != "")
            {
                duration = TimeSpan.Parse(durationStr);
            }
            else
            {
                duration = new TimeSpan();
            }

            append = false;
            string appendStr = getLinePropertyVal(logLine, NestedLogReporter.AppendTag);
            if (appendStr.Trim() != "")
            {
                append = bool.Parse(appendStr);
            }
        }

        /// <summary>
        /// Rewrites an existing node found by its full key path. The text is built in order: the
        /// duration is appended as a bracketed suffix when positive, then the start time is
        /// prepended when set. With append, the new text follows the old after a space; otherwise
        /// it replaces it.
        /// </summary>
        public void UpdateMessageMethod(string parentKeyPath, string subkey, string message, ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration, bool append)
        {
            string ndKey = createNodeKey(parentKeyPath, subkey);

            TreeNode node = findNode(ndKey);
            string newVal = "";
            if (duration.Ticks > 0)
            {
                message = appendDuration(message, duration);
            }
            if (!Utils.IsDateNull(start))
            {
                message = prependDatetime(message, start);
            }
            if (node != null)
            {
                if (append)
                {
                    newVal = node.Text + " " + message;
                }
                else
                {
                    newVal = message;
                }
                node.Text = newVal;
                // formatNode sets a colour only for Error and O365Commands, so a node already red
                // stays red when updated with another type.
                formatNode(node, messageType);
            }
            else
            {
                // If no node has the key, a new one is added under the parent with a warning
                // prefix and stamped with the end time.
                AddMessageMethod(parentKeyPath, subkey, "(Warning - No UpdateNode found) " + message, messageType, end);
            }

            if (_doEvents)
            {
                Application.DoEvents();
            }
        }


        /// <summary>
        /// The key here is the full node path, not a sub key. Nothing happens when no node matches,
        /// and removing a node also removes its children.
        /// </summary>
        public void RemoveMessageMethod(string key)
        {
            TreeNode node = findNode(key);
            if (node != null)
            {
                node.Remove();
            }
        }
        #endregion Protected methods
        #region private methods
        /// <summary>
        /// Reads the file one line at a time, decodes each line and feeds it to LoadMessage,
        /// stopping when the decoded line is null. Any exception, including a parse error in a
        /// single line, is logged and stops the load, and the reader is disposed in every case.
        /// </summary>
        public void LoadLogFile(string logFilePath)
        {
            System.IO.TextReader tr = null;
            try
            {
                tr = new System.IO.StreamReader(logFilePath);
                string ln = string.Empty;
                while (ln != null)
                {
                    ln = Logging.Decode(tr.ReadLine());
                    if (ln != null)
                    {
                        LoadMessage(ln);
                    }
                }                
            }
            catch (Exception ex)
            {
                Logging.LogException(ex);
            }
            finally
            {
                if (tr != null)
                {
                    tr.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the text between the first two double quotes after propName=, or an empty
        /// string. With propName key and a line holding key="job1", the result is job1; key=""
        /// gives an empty string because endIdx equals startIdx.
        /// </summary>
        private static string getLinePropertyVal(string logLine, string propName)
        {
            string value = "";
            if (logLine.Contains(propName))
            {
                int startIdx = logLine.IndexOf(propName + "=");
                if (startIdx > 0)
                {
                    startIdx = logLine.IndexOf("\"", startIdx) + 1;
                    int endIdx = logLine.IndexOf("\"", startIdx);
                    if (endIdx > startIdx)
                    {
                        value = logLine.Substring(startIdx, endIdx - startIdx);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Takes the text after the first '&gt;' up to the first elementTag after it, so &lt;Add
        /// key="k"&gt;Started&lt;/Add&gt; with elementTag &lt;/Add&gt; gives Started. Callers pass
        /// only lines already known to contain the end tag.
        /// </summary>
        private static string getLineMessage(string logLine, string elementTag)
        {
            int startIdx = logLine.IndexOf(">") + 1;
            int endIdx = logLine.IndexOf(elementTag, startIdx);
            return logLine.Substring(startIdx, endIdx - startIdx);
        }

        /// <summary>
        /// A line counts as an add when it holds both the opening-tag prefix and the closing tag.
        /// </summary>
        private static bool isAddMessage(string logLine)
        {
            string startTag = createStartTag(NestedLogReporter.AddMessageTag);
            string endTag = createEndTag(NestedLogReporter.AddMessageTag);
            return (logLine.Contains(startTag) && logLine.Contains(endTag));

        }

        private static bool isUpdateMessage(string logLine)
        {
            string startTag = createStartTag(NestedLogReporter.UpdateMessageTag);
            string endTag = createEndTag(NestedLogReporter.UpdateMessageTag);
            return (logLine.Contains(startTag) && logLine.Contains(endTag));

        }
        private static bool isRemoveMessage(string logLine)
        {
            string startTag = createStartTag(NestedLogReporter.RemoveMessageTag);
            string endTag = createEndTag(NestedLogReporter.RemoveMessageTag);
            return (logLine.Contains(startTag) && logLine.Contains(endTag));

        }
       
        private static string createEndTag(string tagContents)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("</");
            sb.Append(tagContents);
            sb.Append(">");
            return sb.ToString();
        }
        /// <summary>
        /// The start tag has no closing '&gt;', so it also matches an opening tag followed by
        /// attributes.
        /// </summary>
        private static string createStartTag(string tagContents)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<");
            sb.Append(tagContents);
            return sb.ToString();
        }
        /// <summary>
        /// Splits on each character of the key path delimiter.
        /// </summary>
        public static string[] SplitKeyPath(string keyPath)
        {
            return keyPath.Split(NestedActivityReporter.KeyPathDelimeter.ToCharArray());
        }

        /// <summary>
        /// Searches every level of the tree for nodes whose Name equals key and returns the first
        /// match, or null.
        /// </summary>
        private TreeNode findNode(string key)
        {
            TreeNode node = null;
            TreeNode[] arrayOfNodesFound = m_treeViewMain.Nodes.Find(key, true);
            if (arrayOfNodesFound != null && arrayOfNodesFound.Length > 0)
            {
                node = arrayOfNodesFound[0];
            }
            return node;
        }

        private TreeNodeCollection getTreeNodeCollection(string parentKey)
        {
            TreeNodeCollection nodes = m_treeViewMain.Nodes;
            if (!Utils.IsBlank(parentKey))
            {
                TreeNode parentNode = findNode(parentKey);
                if (parentNode != null)
                {
                    nodes = parentNode.Nodes;
                }
            }
            return nodes;
        }

        private void formatNode(TreeNode nd, ReporterMessageType messageType)
        {
            if (messageType == ReporterMessageType.Error)
            {
                nd.ForeColor = Color.Red;
            }
            else if (messageType == ReporterMessageType.O365Commands)
            {
                nd.ForeColor = Color.Blue;
            }
        }
        /// <summary>
        /// With a blank parent the child key is the whole key; otherwise AppendKey joins parent
        /// path and child key, so nested keys spell out their full path.
        /// </summary>
        private string createNodeKey(string parentKey, string childKey)
        {
            string ndKey = childKey;
            if (Utils.IsBlank(parentKey))
            {
                ndKey = childKey;
            }
            else
            {
                ndKey = NestedActivityReporter.AppendKey(parentKey, childKey);
            }
            return ndKey;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            m_treeViewMain.Nodes.Clear();
        }

        /// <summary>
        /// Prefixes H:M:S without zero padding, so 9:05:03 becomes "9:5:3 ". Any exception is
        /// logged and the message is returned unchanged.
        /// </summary>
        private string prependDatetime(string message, DateTime timeStamp)
        {
            try
            {
                string timeStr = timeStamp.Hour.ToString() + ":" + timeStamp.Minute.ToString() + ":" + timeStamp.Second.ToString() + " ";
                return timeStr + message;
            }
            catch (Exception ex) 
            {
                Logging.LogException(ex);
                return message;
            }
        }
        /// <summary>
        /// Shows only the leading units that are nonzero: 1 h 0 m 5 s 7 ms gives "(1:0:5:7)", 2 m 3
        /// s 40 ms gives "(2:3:40)", and 5 s 7 ms gives "(5:7)".
        /// </summary>
        private string appendDuration(string message, TimeSpan ts)
        {
            string durationStr = "";
            string delimStr = ":";
            string hours = ts.Hours.ToString();
            string minutes = ts.Minutes.ToString();
            string seconds = ts.Seconds.ToString();
            string milliSeconds = ts.Milliseconds.ToString();
            if (ts.Hours > 0)
            {
                durationStr = hours + delimStr + minutes + delimStr + seconds + delimStr + milliSeconds;
            }
            else if (ts.Minutes > 0)
            {
                durationStr = minutes + delimStr + seconds + delimStr + milliSeconds;
            }
            else
            {
                durationStr = seconds + delimStr + milliSeconds;
            }
            durationStr = "(" + durationStr + ")";
            message = message += durationStr;
            return message;


        }
 
        #endregion private methods
        #region delegates
        public delegate void AddMessageCallback(string parentKey, string key, string message, ReporterMessageType messageType, DateTime timeStamp);
        public delegate void RemoveMessageCallback(string key);
        
               public delegate void UpdateMessageCallback(string parentKey, string key, string message, ReporterMessageType messageType,
                                                   DateTime startTime, DateTime endtime, TimeSpan duration, bool append);
        #endregion delegates

        /// <summary>
        /// Opens the picker in the logging directory and loads the chosen file into the tree
        /// without clearing it, so nodes are added to those already shown.
        /// </summary>
        private void OnLoadButtonClick(object sender, EventArgs e)
        {
            m_loadFileDialog.InitialDirectory = MMUtils.GetPath(MMUtils.SPAIDirectory.Logging, false);
            DialogResult result = m_loadFileDialog.ShowDialog(Utils.ParentWindow);
            if (result == DialogResult.OK)
            {
                string fName = m_loadFileDialog.FileName;
                this.LoadLogFile(fName);
            }
        }

        #region designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_treeViewMain = new TreeView();
            this.m_btnClear = new Button();
            this.m_chkLoad = new Button();
            this.m_loadFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // m_treeViewMain
            // 
            this.m_treeViewMain.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.m_treeViewMain.Location = new Point(7, 36);
            this.m_treeViewMain.Name = "treeViewMain";
            this.m_treeViewMain.Size = new Size(269, 216);
            this.m_treeViewMain.TabIndex = 0;
            // 
            // m_btnClear
            // 
            this.m_btnClear.Location = new Point(7, 7);
            this.m_btnClear.Name = "btnClear";
            this.m_btnClear.Size = new Size(75, 23);
            this.m_btnClear.TabIndex = 1;
            this.m_btnClear.Text = "Clear";
            this.m_btnClear.UseVisualStyleBackColor = true;
            this.m_btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // m_chkLoad
            // 
            this.m_chkLoad.Location = new Point(100, 7);
            this.m_chkLoad.Name = "chkLoad";
            this.m_chkLoad.Size = new Size(75, 23);
            this.m_chkLoad.TabIndex = 2;
            this.m_chkLoad.Text = "Load";
            this.m_chkLoad.UseVisualStyleBackColor = true;
            this.m_chkLoad.Click += new EventHandler(this.OnLoadButtonClick);
            // 
            // frmAddInReporter
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 264);
            this.Controls.Add(this.m_chkLoad);
            this.Controls.Add(this.m_btnClear);
            this.Controls.Add(this.m_treeViewMain);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmAddInReporter";
            this.Text = "frmAddInReporter";
            this.ResumeLayout(false);
        }
        #endregion designer

    }
}
