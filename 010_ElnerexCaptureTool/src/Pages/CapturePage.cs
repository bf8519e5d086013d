/*
 * Builds a page where a user enters a topic's text and optional notes, adds either a link or a
 * file attachment, picks a recipient, and raises Send. The capture-type combo box decides which
 * table rows are shown. The visibility setters collapse those rows or restore them from copies of
 * the designer row styles taken in the constructor. Text edits, capture-type changes, attachment
 * changes and the capture manager's SessionChanged event all end in OnTextOrSessionChanged, which
 * recomputes whether Send is enabled. The recipient list is rebuilt by ReadRecipients when a
 * manager is assigned, after each send, on session changes, and on idle after five minutes, with
 * m_isUpdating blocking overlapping rebuilds.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.Cloud;
using Elnerex.CaptureTool.Properties;
using Elnerex.UI;
using Elnerex.UI.Controls;
using TextBox = Elnerex.UI.Controls.TextBox;
using ComboBox = System.Windows.Forms.ComboBox;

namespace Elnerex.CaptureTool.Pages
{
   public class CapturePage : Page
   {
      /// <summary>
      /// Pairs a CaptureType with its display text; the combo box shows ToString, and the
      /// CaptureType property reads ItemType back from the selected item.
      /// </summary>
      internal class CaptureTypeItem
      {
         internal CaptureType ItemType { get; private set; }
         internal string ItemName { get; private set; }

         internal CaptureTypeItem(CaptureType captureType, string typeName)
         {
            ItemType = captureType;
            ItemName = typeName;
         }

         public override string ToString()
         {
            return ItemName;
         }
      }

      /// <summary>
      /// Wraps a cloud team or user for the recipients combo box; its ToString text is also the key
      /// ReadRecipients uses to restore the selection after a rebuild.
      /// </summary>
      internal class CloudRecipient
      {
         internal CollaborateItem Item { get; }
         internal CloudRecipient(CollaborateItem item)
         {
            Item = item;
         }

         /// <summary>
         /// An accepted item shows its bare name, any other is run through
         /// RequestedRecipientFormat, and a null item shows as an empty string.
         /// </summary>
         public override string ToString()
         {
            string text = string.Empty;
            if (Item != null)
            {
               text = Item.Accepted ? Item.Name : string.Format(Resources.RequestedRecipientFormat, Item.Name);
            }

            return text;
         }
      }

      #region Private Data Members

      private bool m_autocompleteDone = false;
      private IContainer components;
      private TableLayoutPanel m_attachedFileTableLayoutPanel;
      private Label m_attachmentFileNameLabel;
      private Label m_attachmentPathLabel;
      private Button m_clearAttachmentButton;

      /// <summary>
      /// Untruncated file-name and directory texts; OnAttachmentTextOrTableLayoutChanged compares
      /// the labels against these to tell whether a label still needs to be shortened.
      /// </summary>
      private string m_fileName;
      private string m_path;
      private string m_attachmentPath;

      private readonly Regex m_regexUrl = new Regex("^(([^:/?#]+)://)?([^:/?#]+:)?((www\\.)?([^@/?#]+\\.[^@?#]+))(\\?([^#]*))?(#(.*))?$", RegexOptions.IgnoreCase);

      /// <summary>
      /// Copies of the designer row styles, indexed by row, so hidden rows can be restored to their
      /// original size type and height.
      /// </summary>
      private readonly List<RowStyle> m_originRowStyles = new List<RowStyle>();
      /// <summary>
      /// Rows 4 to 6 hold the link title, help text and link box.
      /// </summary>
      private static readonly int[] cLinkFields = new int[] {4, 5, 6};
      /// <summary>
      /// Rows 10 and 11 hold the attachment title and help text. Rows 12 and 13 are auto-sized, so
      /// they collapse when their controls are hidden instead.
      /// </summary>
      private static readonly int[] cAttacmentFields = new int[] {10, 11};
      private CaptureManager m_captureManager = null;
      private TableLayoutPanel m_tableLayoutPanel;
      private Label m_topicTextLabel;
      private Label m_topicHelpLabel;
      private TextBox m_topicTextBox;
      private Label m_topicLinkLabel;
      private Label m_topicLinkHelpLabel;
      private Label m_topicNotesHelpLabel;
      private TextBox m_topicNotesTextBox;
      private Label m_topicAttachmentLabel;
      private Label m_topicAttachmentHelpLabel;
      private Button m_attachmentButton;
      private Button m_sendButton;
      private TextBox m_topicLinkTextBox;
      private Panel m_notesPanel;
      private Label m_topicNotesOptionalLabel;
      private Label m_topicNotesLabel;
      private TableLayoutPanel m_sendToTableLayoutPanel;
      private Label m_captureTypeLabel;
      private Label m_sendToLabel;
      private ComboBox m_recipientsComboBox;
      private ComboBox m_captureTypeComboBox;

      private const int cBytesPerKilobyte = 1024;
      /// <summary>
      /// Marker inserted into the middle of a file name or path that is too wide for its label.
      /// </summary>
      private const string cPathEllipsisPattern = "(...)";
      /// <summary>
      /// Prepended by HttpLinkAutocomplete when a typed link has no scheme.
      /// </summary>
      private const string c_defaultUrlScheme = "http://";
      private const string c_urlPattern = "^(([^:/?#]+)://)?([^:/?#]+:)?((www\\.)?([^@/?#]+\\.[^@?#]+))(\\?([^#]*))?(#(.*))?$";
      /// <summary>
      /// 10 × 1024 × 1024 = 10,485,760 bytes; a file of exactly this size is still accepted.
      /// </summary>
      private const long c_fileSizeLimit = 10 * 1024 * 1024;
      /// <summary>
      /// Minutes between idle-triggered recipient refreshes.
      /// </summary>
      private const double m_updateInterval = 5;
      private bool m_isUpdating = false;
      /// <summary>
      /// Starting at MinValue makes the first idle event refresh at once. Only a completed or
      /// cancelled fetch moves this value forward.
      /// </summary>
      private DateTime m_lastUpdate = DateTime.MinValue;

      #endregion

      #region constructor
      /// <summary>
      /// Order matters here. The combo box items must exist before the row styles are copied and
      /// the handler runs, because the visibility setters index into m_originRowStyles.
      /// </summary>
      public CapturePage()
      {
         InitializeComponent();

         InitializeFromResources();

         // Each style is copied into a new RowStyle so that later edits to the live styles do not
         // change the saved ones.
         foreach(RowStyle rowStyle in m_tableLayoutPanel.RowStyles)
         {
            m_originRowStyles.Add(new RowStyle(rowStyle.SizeType, rowStyle.Height));
         }

         m_captureTypeComboBox.SelectedIndexChanged += new EventHandler(OnCaptureTypeChanged);
         // InitializeFromResources set SelectedIndex before this handler was attached, so the
         // handler is called once by hand to hide the rows of the initial type.
         OnCaptureTypeChanged(m_captureTypeComboBox, null);

         Application.Idle += OnApplicationIdle;
      }
      #endregion

      #region destructor
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Application.Idle is a static event and would keep this page referenced after
            // disposal if the handler stayed attached.
            Application.Idle -= OnApplicationIdle;
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }
      #endregion

      #region InitializeComponent
      /// <summary>
      /// Lays out a single-column table: row 0 holds the send-to and type selectors, rows 1 to 3
      /// the topic, rows 4 to 6 the link, rows 7 to 9 the notes, rows 10 to 13 the attachment, and
      /// row 14 the Send button. Most label texts set here are replaced by InitializeFromResources.
      /// </summary>
      private void InitializeComponent()
      {
         m_tableLayoutPanel = new TableLayoutPanel();
         m_sendToTableLayoutPanel = new TableLayoutPanel();
         m_captureTypeLabel = new Label();
         m_sendToLabel = new Label();
         m_recipientsComboBox = new ComboBox();
         m_captureTypeComboBox = new ComboBox();
         m_topicTextLabel = new Label();
         m_topicHelpLabel = new Label();
         m_topicTextBox = new TextBox();
         m_topicLinkLabel = new Label();
         m_topicLinkHelpLabel = new Label();
         m_topicLinkTextBox = new TextBox();
         m_topicNotesHelpLabel = new Label();
         m_topicNotesTextBox = new TextBox();
         m_topicAttachmentLabel = new Label();
         m_topicAttachmentHelpLabel = new Label();
         m_attachmentButton = new Button();
         m_attachedFileTableLayoutPanel = new TableLayoutPanel();
         m_attachmentFileNameLabel = new Label();
         m_attachmentPathLabel = new Label();
         m_clearAttachmentButton = new Button();
         m_notesPanel = new Panel();
         m_topicNotesOptionalLabel = new Label();
         m_topicNotesLabel = new Label();
         m_sendButton = new Button();
         m_tableLayoutPanel.SuspendLayout();
         m_sendToTableLayoutPanel.SuspendLayout();
         m_attachedFileTableLayoutPanel.SuspendLayout();
         m_notesPanel.SuspendLayout();
         SuspendLayout();
         // 
         // m_tableLayoutPanel
         // 
         m_tableLayoutPanel.AutoScroll = true;
         m_tableLayoutPanel.ColumnCount = 1;
         m_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
         m_tableLayoutPanel.Controls.Add(m_sendToTableLayoutPanel, 0, 0);
         m_tableLayoutPanel.Controls.Add(m_topicTextLabel, 0, 1);
         m_tableLayoutPanel.Controls.Add(m_topicHelpLabel, 0, 2);
         m_tableLayoutPanel.Controls.Add(m_topicTextBox, 0, 3);
         m_tableLayoutPanel.Controls.Add(m_topicLinkLabel, 0, 4);
         m_tableLayoutPanel.Controls.Add(m_topicLinkHelpLabel, 0, 5);
         m_tableLayoutPanel.Controls.Add(m_topicLinkTextBox, 0, 6);
         m_tableLayoutPanel.Controls.Add(m_topicNotesHelpLabel, 0, 8);
         m_tableLayoutPanel.Controls.Add(m_topicNotesTextBox, 0, 9);
         m_tableLayoutPanel.Controls.Add(m_topicAttachmentLabel, 0, 10);
         m_tableLayoutPanel.Controls.Add(m_topicAttachmentHelpLabel, 0, 11);
         m_tableLayoutPanel.Controls.Add(m_attachmentButton, 0, 12);
         m_tableLayoutPanel.Controls.Add(m_attachedFileTableLayoutPanel, 0, 13);
         m_tableLayoutPanel.Controls.Add(m_notesPanel, 0, 7);
         m_tableLayoutPanel.Controls.Add(m_sendButton, 0, 14);
         m_tableLayoutPanel.Dock = DockStyle.Fill;
         m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
         m_tableLayoutPanel.Margin = new Padding(3, 12, 10, 12);
         m_tableLayoutPanel.MinimumSize = new System.Drawing.Size(350, 282);
         m_tableLayoutPanel.Name = "m_tableLayoutPanel";
         m_tableLayoutPanel.Padding = new Padding(12, 13, 12, 13);
         m_tableLayoutPanel.RowCount = 15;
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
         m_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
         m_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 187F));
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.RowStyles.Add(new RowStyle());
         m_tableLayoutPanel.Size = new System.Drawing.Size(700, 750);
         m_tableLayoutPanel.TabIndex = 0;
         m_tableLayoutPanel.SizeChanged += new EventHandler(OnAttachmentTextOrTableLayoutChanged);
         // 
         // m_sendToTableLayoutPanel
         // 
         m_sendToTableLayoutPanel.ColumnCount = 2;
         m_sendToTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
         m_sendToTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
         m_sendToTableLayoutPanel.Controls.Add(m_captureTypeLabel, 0, 1);
         m_sendToTableLayoutPanel.Controls.Add(m_sendToLabel, 0, 0);
         m_sendToTableLayoutPanel.Controls.Add(m_recipientsComboBox, 1, 0);
         m_sendToTableLayoutPanel.Controls.Add(m_captureTypeComboBox, 1, 1);
         m_sendToTableLayoutPanel.Dock = DockStyle.Fill;
         m_sendToTableLayoutPanel.Location = new System.Drawing.Point(12, 13);
         m_sendToTableLayoutPanel.Margin = new Padding(0);
         m_sendToTableLayoutPanel.Name = "m_sendToTableLayoutPanel";
         m_sendToTableLayoutPanel.Padding = new Padding(0, 10, 0, 5);
         m_sendToTableLayoutPanel.RowCount = 2;
         m_sendToTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
         m_sendToTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
         m_sendToTableLayoutPanel.Size = new System.Drawing.Size(659, 94);
         m_sendToTableLayoutPanel.TabIndex = 17;
         // 
         // m_captureTypeLabel
         // 
         m_captureTypeLabel.Anchor = AnchorStyles.Left;
         m_captureTypeLabel.AutoSize = true;
         m_captureTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_captureTypeLabel.ForeColor = System.Drawing.Color.FromArgb(44, 44, 44);
         m_captureTypeLabel.Location = new System.Drawing.Point(3, 61);
         m_captureTypeLabel.Margin = new Padding(3);
         m_captureTypeLabel.Name = "m_captureTypeLabel";
         m_captureTypeLabel.Size = new System.Drawing.Size(140, 16);
         m_captureTypeLabel.TabIndex = 17;
         m_captureTypeLabel.Text = "Select type of capture:";
         m_captureTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_sendToLabel
         // 
         m_sendToLabel.Anchor = AnchorStyles.Left;
         m_sendToLabel.AutoSize = true;
         m_sendToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
         m_sendToLabel.ForeColor = System.Drawing.Color.FromArgb(44, 44, 44);
         m_sendToLabel.Location = new System.Drawing.Point(3, 21);
         m_sendToLabel.Margin = new Padding(3);
         m_sendToLabel.Name = "m_sendToLabel";
         m_sendToLabel.Padding = new Padding(0, 0, 10, 0);
         m_sendToLabel.Size = new System.Drawing.Size(73, 16);
         m_sendToLabel.TabIndex = 0;
         m_sendToLabel.Text = "Send To:";
         m_sendToLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_recipientsComboBox
         // 
         m_recipientsComboBox.Anchor = ((AnchorStyles)((AnchorStyles.Right)));
         m_recipientsComboBox.BackColor = System.Drawing.Color.FromArgb(247, 247, 251);
         m_recipientsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
         m_recipientsComboBox.DropDownWidth = 200;
         m_recipientsComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
         m_recipientsComboBox.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_recipientsComboBox.FormattingEnabled = true;
         m_recipientsComboBox.Location = new System.Drawing.Point(149, 17);
         m_recipientsComboBox.Margin = new Padding(0, 0, 3, 0);
         m_recipientsComboBox.Name = "m_recipientsComboBox";
         m_recipientsComboBox.Size = new System.Drawing.Size(507, 24);
         m_recipientsComboBox.TabIndex = 1;
         // 
         // m_captureTypeComboBox
         // 
         m_captureTypeComboBox.Anchor = AnchorStyles.Right;
         m_captureTypeComboBox.BackColor = System.Drawing.Color.FromArgb(247, 247, 251);
         m_captureTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
         m_captureTypeComboBox.DropDownWidth = 200;
         m_captureTypeComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
             System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_captureTypeComboBox.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_captureTypeComboBox.FormattingEnabled = true;
         m_captureTypeComboBox.Location = new System.Drawing.Point(149, 57);
         m_captureTypeComboBox.Margin = new Padding(0, 0, 3, 0);
         m_captureTypeComboBox.Name = "m_captureTypeComboBox";
         m_captureTypeComboBox.Size = new System.Drawing.Size(507, 24);
         m_captureTypeComboBox.TabIndex = 5;
         // 
         // m_topicTextLabel
         // 
         m_topicTextLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
         m_topicTextLabel.AutoSize = true;
         m_topicTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular,
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicTextLabel.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_topicTextLabel.Location = new System.Drawing.Point(15, 110);
         m_topicTextLabel.Margin = new Padding(3);
         m_topicTextLabel.Name = "m_topicTextLabel";
         m_topicTextLabel.Size = new System.Drawing.Size(113, 25);
         m_topicTextLabel.TabIndex = 1;
         m_topicTextLabel.Text = "Topic Text";
         m_topicTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_topicHelpLabel
         // 
         m_topicHelpLabel.Anchor = AnchorStyles.Left;
         m_topicHelpLabel.AutoSize = true;
         m_topicHelpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicHelpLabel.ForeColor = System.Drawing.Color.FromArgb(44, 44, 44);
         m_topicHelpLabel.Location = new System.Drawing.Point(15, 145);
         m_topicHelpLabel.Margin = new Padding(3);
         m_topicHelpLabel.Name = "m_topicHelpLabel";
         m_topicHelpLabel.Size = new System.Drawing.Size(407, 16);
         m_topicHelpLabel.TabIndex = 2;
         m_topicHelpLabel.Text = "This is the text that will appear in the topic you send to MindManager";
         m_topicHelpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_topicTextBox
         // 
         m_topicTextBox.AutoHideScrollBar = true;
         m_topicTextBox.CueBanner = "Enter Text";
         m_topicTextBox.Dock = DockStyle.Fill;
         m_topicTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
             System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicTextBox.Location = new System.Drawing.Point(19, 171);
         m_topicTextBox.Margin = new Padding(7, 3, 3, 10);
         m_topicTextBox.Multiline = true;
         m_topicTextBox.Name = "m_topicTextBox";
         m_topicTextBox.Size = new System.Drawing.Size(649, 57);
         m_topicTextBox.TabIndex = 10;
         m_topicTextBox.TextChanged += new EventHandler(OnTextOrSessionChanged);
         // 
         // m_topicLinkLabel
         // 
         m_topicLinkLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
         m_topicLinkLabel.AutoSize = true;
         m_topicLinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular,
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicLinkLabel.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_topicLinkLabel.Location = new System.Drawing.Point(15, 241);
         m_topicLinkLabel.Margin = new Padding(3);
         m_topicLinkLabel.Name = "m_topicLinkLabel";
         m_topicLinkLabel.Size = new System.Drawing.Size(111, 25);
         m_topicLinkLabel.TabIndex = 4;
         m_topicLinkLabel.Text = "Topic Link";
         m_topicLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_topicLinkHelpLabel
         // 
         m_topicLinkHelpLabel.Anchor = AnchorStyles.Left;
         m_topicLinkHelpLabel.AutoSize = true;
         m_topicLinkHelpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicLinkHelpLabel.ForeColor = System.Drawing.Color.FromArgb(44, 44, 44);
         m_topicLinkHelpLabel.Location = new System.Drawing.Point(15, 276);
         m_topicLinkHelpLabel.Margin = new Padding(3);
         m_topicLinkHelpLabel.Name = "m_topicLinkHelpLabel";
         m_topicLinkHelpLabel.Size = new System.Drawing.Size(253, 16);
         m_topicLinkHelpLabel.TabIndex = 5;
         m_topicLinkHelpLabel.Text = "This is the link will be attached to the topic";
         m_topicLinkHelpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_topicLinkTextBox
         // 
         m_topicLinkTextBox.CueBanner = "Enter Link";
         m_topicLinkTextBox.Dock = DockStyle.Fill;
         m_topicLinkTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicLinkTextBox.Location = new System.Drawing.Point(19, 302);
         m_topicLinkTextBox.Margin = new Padding(7, 3, 3, 3);
         m_topicLinkTextBox.Name = "m_topicLinkTextBox";
         m_topicLinkTextBox.Size = new System.Drawing.Size(649, 22);
         m_topicLinkTextBox.TabIndex = 15;
         m_topicLinkTextBox.TextChanged += new EventHandler(OnTextOrSessionChanged);
         m_topicLinkTextBox.BeforePasteText += OnTopicLinkBeforePasteText;
         // 
         // m_topicNotesHelpLabel
         // 
         m_topicNotesHelpLabel.Anchor = AnchorStyles.Left;
         m_topicNotesHelpLabel.AutoSize = true;
         m_topicNotesHelpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicNotesHelpLabel.ForeColor = System.Drawing.Color.FromArgb(44, 44, 44);
         m_topicNotesHelpLabel.Location = new System.Drawing.Point(15, 369);
         m_topicNotesHelpLabel.Margin = new Padding(3);
         m_topicNotesHelpLabel.Name = "m_topicNotesHelpLabel";
         m_topicNotesHelpLabel.Size = new System.Drawing.Size(313, 16);
         m_topicNotesHelpLabel.TabIndex = 8;
         m_topicNotesHelpLabel.Text = "There are the notes that will be included on the topic";
         m_topicNotesHelpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_topicNotesTextBox
         // 
         m_topicNotesTextBox.AutoHideScrollBar = true;
         m_topicNotesTextBox.CueBanner = "Enter Notes";
         m_topicNotesTextBox.Dock = DockStyle.Fill;
         m_topicNotesTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicNotesTextBox.Location = new System.Drawing.Point(19, 395);
         m_topicNotesTextBox.Margin = new Padding(7, 3, 3, 15);
         m_topicNotesTextBox.Multiline = true;
         m_topicNotesTextBox.Name = "m_topicNotesTextBox";
         m_topicNotesTextBox.Size = new System.Drawing.Size(649, 169);
         m_topicNotesTextBox.TabIndex = 20;
         // 
         // m_topicAttachmentLabel
         // 
         m_topicAttachmentLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
         m_topicAttachmentLabel.AutoSize = true;
         m_topicAttachmentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicAttachmentLabel.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_topicAttachmentLabel.Location = new System.Drawing.Point(15, 582);
         m_topicAttachmentLabel.Margin = new Padding(3);
         m_topicAttachmentLabel.Name = "m_topicAttachmentLabel";
         m_topicAttachmentLabel.Size = new System.Drawing.Size(209, 25);
         m_topicAttachmentLabel.TabIndex = 10;
         m_topicAttachmentLabel.Text = "Image or Attachment";
         m_topicAttachmentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_topicAttachmentHelpLabel
         // 
         m_topicAttachmentHelpLabel.Anchor = AnchorStyles.Left;
         m_topicAttachmentHelpLabel.AutoSize = true;
         m_topicAttachmentHelpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicAttachmentHelpLabel.ForeColor = System.Drawing.Color.FromArgb(44, 44, 44);
         m_topicAttachmentHelpLabel.Location = new System.Drawing.Point(15, 617);
         m_topicAttachmentHelpLabel.Margin = new Padding(3);
         m_topicAttachmentHelpLabel.Name = "m_topicAttachmentHelpLabel";
         m_topicAttachmentHelpLabel.Size = new System.Drawing.Size(332, 16);
         m_topicAttachmentHelpLabel.TabIndex = 11;
         m_topicAttachmentHelpLabel.Text = "This is the attachments that will be included on the topic";
         m_topicAttachmentHelpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_attachmentButton
         // 
         m_attachmentButton.Anchor = AnchorStyles.Left;
         m_attachmentButton.AutoSize = true;
         m_attachmentButton.BackColor = System.Drawing.SystemColors.HighlightText;
         m_attachmentButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(58, 82, 164);
         m_attachmentButton.FlatStyle = FlatStyle.Flat;
         m_attachmentButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_attachmentButton.ForeColor = System.Drawing.Color.FromArgb(58, 82, 164);
         m_attachmentButton.Location = new System.Drawing.Point(19, 643);
         m_attachmentButton.Margin = new Padding(7, 3, 3, 3);
         m_attachmentButton.Name = "m_attachmentButton";
         m_attachmentButton.Size = new System.Drawing.Size(135, 35);
         m_attachmentButton.TabIndex = 25;
         m_attachmentButton.Text = "Select File";
         m_attachmentButton.UseVisualStyleBackColor = false;
         m_attachmentButton.Click += new EventHandler(OnAttachmentButtonClick);
         // 
         // m_attachedFileTableLayoutPanel
         // 
         m_attachedFileTableLayoutPanel.Anchor = AnchorStyles.Left;
         m_attachedFileTableLayoutPanel.AutoSize = true;
         m_attachedFileTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         m_attachedFileTableLayoutPanel.ColumnCount = 2;
         m_attachedFileTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
         m_attachedFileTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
         m_attachedFileTableLayoutPanel.Controls.Add(m_attachmentFileNameLabel, 0, 0);
         m_attachedFileTableLayoutPanel.Controls.Add(m_attachmentPathLabel, 0, 1);
         m_attachedFileTableLayoutPanel.Controls.Add(m_clearAttachmentButton, 1, 0);
         m_attachedFileTableLayoutPanel.Location = new System.Drawing.Point(12, 681);
         m_attachedFileTableLayoutPanel.Margin = new Padding(0);
         m_attachedFileTableLayoutPanel.Name = "m_attachedFileTableLayoutPanel";
         m_attachedFileTableLayoutPanel.RowCount = 2;
         m_attachedFileTableLayoutPanel.RowStyles.Add(new RowStyle());
         m_attachedFileTableLayoutPanel.RowStyles.Add(new RowStyle());
         m_attachedFileTableLayoutPanel.Size = new System.Drawing.Size(29, 32);
         m_attachedFileTableLayoutPanel.TabIndex = 14;
         // 
         // m_attachmentFileNameLabel
         // 
         m_attachmentFileNameLabel.Anchor = AnchorStyles.Left;
         m_attachmentFileNameLabel.AutoSize = true;
         m_attachmentFileNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_attachmentFileNameLabel.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_attachmentFileNameLabel.Location = new System.Drawing.Point(3, 0);
         m_attachmentFileNameLabel.Name = "m_attachmentFileNameLabel";
         m_attachmentFileNameLabel.Size = new System.Drawing.Size(0, 16);
         m_attachmentFileNameLabel.TabIndex = 0;
         m_attachmentFileNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         m_attachmentFileNameLabel.Visible = false;
         m_attachmentFileNameLabel.SizeChanged += new EventHandler(OnAttachmentTextOrTableLayoutChanged);
         // 
         // m_attachmentPathLabel
         // 
         m_attachmentPathLabel.Anchor = AnchorStyles.Left;
         m_attachmentPathLabel.AutoSize = true;
         m_attachmentPathLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_attachmentPathLabel.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_attachmentPathLabel.Location = new System.Drawing.Point(3, 16);
         m_attachmentPathLabel.Name = "m_attachmentPathLabel";
         m_attachmentPathLabel.Size = new System.Drawing.Size(0, 16);
         m_attachmentPathLabel.TabIndex = 1;
         m_attachmentPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         m_attachmentPathLabel.Visible = false;
         m_attachmentPathLabel.SizeChanged += new EventHandler(OnAttachmentTextOrTableLayoutChanged);
         // 
         // m_clearAttachmentButton
         // 
         m_clearAttachmentButton.Anchor = AnchorStyles.Left;
         m_clearAttachmentButton.FlatAppearance.BorderSize = 0;
         m_clearAttachmentButton.FlatStyle = FlatStyle.Flat;
         m_clearAttachmentButton.Image = Resources.RedCross;
         m_clearAttachmentButton.Location = new System.Drawing.Point(6, 3);
         m_clearAttachmentButton.Margin = new Padding(0);
         m_clearAttachmentButton.Name = "m_clearAttachmentButton";
         m_attachedFileTableLayoutPanel.SetRowSpan(m_clearAttachmentButton, 2);
         m_clearAttachmentButton.Size = new System.Drawing.Size(23, 25);
         m_clearAttachmentButton.TabIndex = 30;
         m_clearAttachmentButton.UseVisualStyleBackColor = true;
         m_clearAttachmentButton.Visible = false;
         m_clearAttachmentButton.Click += new EventHandler(OnClearAttachmentButtonClick);
         // 
         // m_notesPanel
         // 
         m_notesPanel.Controls.Add(m_topicNotesOptionalLabel);
         m_notesPanel.Controls.Add(m_topicNotesLabel);
         m_notesPanel.Dock = DockStyle.Fill;
         m_notesPanel.Location = new System.Drawing.Point(12, 327);
         m_notesPanel.Margin = new Padding(0);
         m_notesPanel.Name = "m_notesPanel";
         m_notesPanel.Size = new System.Drawing.Size(659, 35);
         m_notesPanel.TabIndex = 16;
         // 
         // m_topicNotesOptionalLabel
         // 
         m_topicNotesOptionalLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
         m_topicNotesOptionalLabel.AutoSize = true;
         m_topicNotesOptionalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicNotesOptionalLabel.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
         m_topicNotesOptionalLabel.Location = new System.Drawing.Point(128, 7);
         m_topicNotesOptionalLabel.Margin = new Padding(0, 3, 0, 3);
         m_topicNotesOptionalLabel.Name = "m_topicNotesOptionalLabel";
         m_topicNotesOptionalLabel.Size = new System.Drawing.Size(105, 25);
         m_topicNotesOptionalLabel.TabIndex = 10;
         m_topicNotesOptionalLabel.Text = "- Optional";
         m_topicNotesOptionalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // m_topicNotesLabel
         // 
         m_topicNotesLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left))));
         m_topicNotesLabel.AutoSize = true;
         m_topicNotesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_topicNotesLabel.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
         m_topicNotesLabel.Location = new System.Drawing.Point(3, 7);
         m_topicNotesLabel.Margin = new Padding(3, 3, 0, 3);
         m_topicNotesLabel.Name = "m_topicNotesLabel";
         m_topicNotesLabel.Size = new System.Drawing.Size(127, 25);
         m_topicNotesLabel.TabIndex = 9;
         m_topicNotesLabel.Text = "Topic Notes";
         m_topicNotesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // m_sendButton
         // 
         m_sendButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
         m_sendButton.AutoSize = true;
         m_sendButton.BackColor = System.Drawing.Color.Silver;
         m_sendButton.Enabled = false;
         m_sendButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(58, 82, 164);
         m_sendButton.FlatAppearance.BorderSize = 0;
         m_sendButton.FlatStyle = FlatStyle.Flat;
         m_sendButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_sendButton.ForeColor = System.Drawing.Color.White;
         m_sendButton.Location = new System.Drawing.Point(533, 716);
         m_sendButton.Margin = new Padding(3, 3, 3, 13);
         m_sendButton.Name = "m_sendButton";
         m_sendButton.Size = new System.Drawing.Size(135, 35);
         m_sendButton.TabIndex = 35;
         m_sendButton.Text = "Send";
         m_sendButton.UseVisualStyleBackColor = false;
         m_sendButton.Click += new EventHandler(OnSendButtonClick);
         // 
         // CapturePage
         // 
         AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
         AutoScaleMode = AutoScaleMode.Font;
         Controls.Add(m_tableLayoutPanel);
         Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, 
                 System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         Margin = new Padding(5);
         Name = "CapturePage";
         Size = new System.Drawing.Size(700, 750);
         m_tableLayoutPanel.ResumeLayout(false);
         m_tableLayoutPanel.PerformLayout();
         m_sendToTableLayoutPanel.ResumeLayout(false);
         m_sendToTableLayoutPanel.PerformLayout();
         m_attachedFileTableLayoutPanel.ResumeLayout(false);
         m_attachedFileTableLayoutPanel.PerformLayout();
         m_notesPanel.ResumeLayout(false);
         m_notesPanel.PerformLayout();
         ResumeLayout(false);
      }
      #endregion

      #region event methods
      [Browsable(true)]
      public event EventHandler Send;

      #endregion

      #region properties

      /// <summary>
      /// Reads the selected CaptureTypeItem; the constructor selects index 0 before anything reads
      /// it.
      /// </summary>
      public CaptureType CaptureType
      {
         get
         {
            return (m_captureTypeComboBox.SelectedItem as CaptureTypeItem).ItemType;
         }
      }

      public string TopicText
      {
         get
         {
            return m_topicTextBox.Text;
         }
      }

      /// <summary>
      /// Returns an empty string unless the current type is Link, so text left in a hidden link box
      /// is never sent.
      /// </summary>
      public string TopicLink
      {
         get
         {
            if (CaptureType != CaptureType.Link)
            {
               return string.Empty;
            }

            return m_topicLinkTextBox.Text;
         }
      }

      public string TopicNotes
      {
         get
         {
            return m_topicNotesTextBox.Text;
         }
      }

      /// <summary>
      /// The getter hides the stored path unless the type is Attachment. The setter always stores
      /// the path but only refreshes the labels, buttons, Send state and focus in Attachment mode.
      /// </summary>
      public string TopicAttachmentPath
      {
         get
         {
            if (CaptureType != CaptureType.Attachment)
            {
               return string.Empty;
            }

            return m_attachmentPath;
         }
         private set
         {
            m_attachmentPath = value;

            if(CaptureType == CaptureType.Attachment)
            {
               if(string.IsNullOrEmpty(m_attachmentPath))
               {
                  m_path = m_fileName = string.Empty;
                  m_attachmentFileNameLabel.Text = string.Empty;
                  m_attachmentPathLabel.Text = string.Empty;

                  m_attachmentPathLabel.Visible = false;
                  m_attachmentFileNameLabel.Visible = false;
                  m_clearAttachmentButton.Visible = false;
                  m_attachmentButton.Visible = true;
               }
               else
               {
                  // The size label uses kB from 1024 bytes up. For example, 1536 bytes gives 1536
                  // / 1024.0 = 1.5, while 500 bytes stays "500" with the byte format.
                  var file = new FileInfo(m_attachmentPath);
                  if(file.Exists)
                  {
                     if(file.Length >= 1024)
                     {
                        m_fileName = String.Format( Properties.Resources.FileNameWithSize_kB, file.Name, Math.Round(file.Length / 1024.0, 2));
                     }
                     else
                     {
                        m_fileName = String.Format(Resources.FileNameWithSize_B, file.Name, file.Length);
                     }

                     m_attachmentFileNameLabel.Text = m_fileName;

                     m_path = file.DirectoryName;
                     m_attachmentPathLabel.Text = file.DirectoryName;
                  }
                  else
                  {
                     // A path to a missing file still shows the labels and the clear button, with
                     // a not-found message and an empty directory.
                     m_fileName = Resources.FileDoesNotExist;
                     m_attachmentFileNameLabel.Text = m_fileName;

                     m_path = string.Empty;
                     m_attachmentPathLabel.Text = m_path;
                  }

                  m_attachmentPathLabel.Visible = true;
                  m_attachmentFileNameLabel.Visible = true;
                  m_clearAttachmentButton.Visible = true;
                  m_attachmentButton.Visible = false;
               }

               // A null sender makes OnTextOrSessionChanged only recompute the Send button, and
               // the second call re-truncates both labels for the new texts.
               OnTextOrSessionChanged(null, null);
               OnAttachmentTextOrTableLayoutChanged(null, null);

               // After a file is attached, focus goes to Send if it is now enabled, otherwise to
               // the topic box that still needs text.
               if (m_clearAttachmentButton.Visible)
               {
                  if (m_sendButton.Enabled)
                  {
                     m_sendButton.Focus();
                  }
                  else
                  {
                     m_topicTextBox.Focus();
                  }
               }
            }
         }
      }

      /// <summary>
      /// Moves the SessionChanged subscription from the old manager to the new one and starts a
      /// recipient refresh without awaiting it. Assigning the same manager does nothing.
      /// </summary>
      public CaptureManager CaptureManager
      {
         get
         {
            return m_captureManager;
         }
         set
         {
            var prevCaptureManager = m_captureManager;
            if (prevCaptureManager != value)
            {
               try
               {
                  if (m_captureManager != null)
                  {
                     m_captureManager.SessionChanged -= OnTextOrSessionChanged;
                  }
               }
               catch
               {
               }

               m_captureManager = value;
               ReadRecipients();
               if (m_captureManager != null)
               {
                  m_captureManager.SessionChanged += OnTextOrSessionChanged;
               }
            }
         }
      }

      /// <summary>
      /// Hiding sets rows 4 to 6 to zero absolute height so the layout closes the gap; showing
      /// restores the saved designer styles.
      /// </summary>
      public bool IsLinkFieldVisible
      {
         get
         {
            return m_topicLinkTextBox.Visible;
         }
         private set
         {
            if (value)
            {
               m_topicLinkTextBox.Visible = true;
               foreach (int field in cLinkFields)
               {
                  m_tableLayoutPanel.RowStyles[field].SizeType = m_originRowStyles[field].SizeType;
                  m_tableLayoutPanel.RowStyles[field].Height = m_originRowStyles[field].Height;
               }
            }
            else
            {
               m_topicLinkTextBox.Visible = false;
               foreach (int field in cLinkFields)
               {
                  m_tableLayoutPanel.RowStyles[field].SizeType = SizeType.Absolute;
                  m_tableLayoutPanel.RowStyles[field].Height = 0;
               }
            }
         }
      }

      /// <summary>
      /// The getter reports the Select File button's visibility, so it reads false while a file is
      /// attached even though the section is shown. Showing the section picks either the button or
      /// the file labels, depending on whether a path is stored.
      /// </summary>
      public bool IsAttachmentFieldVisible
      {
         get
         {
            return m_attachmentButton.Visible;
         }
         private set
         {
            if (value)
            {
               foreach (int field in cAttacmentFields)
               {
                  m_tableLayoutPanel.RowStyles[field].SizeType = m_originRowStyles[field].SizeType;
                  m_tableLayoutPanel.RowStyles[field].Height = m_originRowStyles[field].Height;
               }

               if(string.IsNullOrEmpty(m_attachmentPath))
               {
                  m_attachmentPathLabel.Visible = false;
                  m_attachmentFileNameLabel.Visible = false;
                  m_clearAttachmentButton.Visible = false;
                  m_attachmentButton.Visible = true;
               }
               else
               {
                  m_attachmentPathLabel.Visible = true;
                  m_attachmentFileNameLabel.Visible = true;
                  m_clearAttachmentButton.Visible = true;
                  m_attachmentButton.Visible = false;
               }
            }
            else
            {
               m_attachmentPathLabel.Visible = false;
               m_attachmentFileNameLabel.Visible = false;
               m_clearAttachmentButton.Visible = false;
               m_attachmentButton.Visible = false;

               foreach (int field in cAttacmentFields)
               {
                  m_tableLayoutPanel.RowStyles[field].SizeType = SizeType.Absolute;
                  m_tableLayoutPanel.RowStyles[field].Height = 0;
               }
            }
         }
      }

      /// <summary>
      /// Null when the default queue entry, which is a plain string and not a CloudRecipient, is
      /// selected.
      /// </summary>
      public CollaborateItem SelectedRecipient
      {
         get
         {
            return (m_recipientsComboBox.SelectedItem as CloudRecipient)?.Item;
         }
      }

      internal CancellationToken CancelationToken { get; set; }
      #endregion

      #region internal methods
      /// <summary>
      /// Resetting TopicAttachmentPath also resets the attachment UI, but only in Attachment mode.
      /// </summary>
      internal void ClearContent()
      {
         m_topicTextBox.Text = string.Empty;
         m_topicNotesTextBox.Text = string.Empty;
         m_topicLinkTextBox.Text = string.Empty;
         TopicAttachmentPath = string.Empty;
      }
      #endregion

      #region events
      /// <summary>
      /// Only a link that matches and has a scheme passes silently. Otherwise the user is asked,
      /// and any answer other than Yes returns focus to the link box without sending. Recipients
      /// are refreshed after the Send handlers return.
      /// </summary>
      private async void OnSendButtonClick(object sender, EventArgs e)
      {
         if (IsLinkFieldVisible)
         {
            Match match = m_regexUrl.Match(m_topicLinkTextBox.Text);
            if (!match.Success || string.IsNullOrEmpty(match.Groups[1].Value))
            {
               DialogResult dialogResult = MessageBox.Show(this, Resources.LinkIsNotValid, Resources.WindowTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
               if (dialogResult != DialogResult.Yes)
               {
                  m_topicLinkTextBox.Focus();
                  return;
               }
            }
         }

         Send?.Invoke(this, e);
         await ReadRecipients();
      }

      /// <summary>
      /// Shared handler for text edits, type changes and session changes. Send is enabled only when
      /// connected with topic text present; Link also needs link text, and Attachment also needs a
      /// stored path.
      /// </summary>
      private async void OnTextOrSessionChanged(object sender, EventArgs e)
      {
         if (sender == m_topicLinkTextBox)
         {
            HttpLinkAutocomplete();
         }
         else if (sender is CaptureManager)
         {
            await ReadRecipients();
         }

         bool isEnabled = m_captureManager?.IsConnected == true && !string.IsNullOrEmpty(TopicText);
         if (isEnabled && CaptureType == CaptureType.Link)
         {
            isEnabled = !string.IsNullOrEmpty(m_topicLinkTextBox.Text);
         }
         else if (isEnabled && CaptureType == CaptureType.Attachment)
         {
            isEnabled = !string.IsNullOrEmpty(TopicAttachmentPath);
         }

         m_sendButton.BackColor = isEnabled ? System.Drawing.Color.FromArgb(58, 82, 164) : System.Drawing.Color.Silver;
         m_sendButton.ForeColor = isEnabled ? System.Drawing.Color.White : System.Drawing.SystemColors.InactiveCaptionText;
         m_sendButton.Enabled = isEnabled;
      }

      /// <summary>
      /// A cancelled dialog leaves FileName empty and changes nothing. An oversized file clears any
      /// existing attachment before warning the user.
      /// </summary>
      private void OnAttachmentButtonClick(object sender, EventArgs e)
      {
         using (var dlg = new OpenFileDialog())
         {
            dlg.ShowDialog(this);

            if (!string.IsNullOrEmpty(dlg.FileName))
            {
               var file = new FileInfo(dlg.FileName);
               if(file.Length <= c_fileSizeLimit)
               {
                  TopicAttachmentPath = dlg.FileName;
               }
               else
               {
                  TopicAttachmentPath = string.Empty;
                  MessageBox.Show(this, Resources.OverCaptureSizeLimit, Resources.WindowTitle,
                                      MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
            }
         }
      }

      /// <summary>
      /// Each type shows only its own section: Attachment shows the file rows, Link the link rows,
      /// and Text neither. The handler then rechecks Send for the new type's requirements.
      /// </summary>
      private void OnCaptureTypeChanged(object sender, EventArgs e)
      {
         switch(CaptureType)
         {
            case CaptureType.Attachment:
               IsLinkFieldVisible = false;
               IsAttachmentFieldVisible = true;
               break;
            case CaptureType.Link:
               IsLinkFieldVisible = true;
               IsAttachmentFieldVisible = false;
               break;
            case CaptureType.Text:
               IsLinkFieldVisible = false;
               IsAttachmentFieldVisible = false;
               break;
         }
         OnTextOrSessionChanged(sender, e);
      }

      private void OnClearAttachmentButtonClick(object sender, EventArgs e)
      {
         TopicAttachmentPath = string.Empty;
      }

      /// <summary>
      /// Runs only if the clear button extends past the topic box or a label no longer shows its
      /// full text. Example: a 700-wide table with left margin 3, label margins of 3+3, and a
      /// 23-wide button with no padding gives 700 − 3 − 6 − 23 = 668. A label that raised the event
      /// is re-cut alone; any other sender re-cuts both labels.
      /// </summary>
      private void OnAttachmentTextOrTableLayoutChanged(object sender, EventArgs e)
      {
         if (m_clearAttachmentButton.Right > m_topicTextBox.Right ||
             m_attachmentPathLabel.Text != m_path || m_attachmentFileNameLabel.Text != m_fileName)
         {
            var maxWidth = m_tableLayoutPanel.Width - m_tableLayoutPanel.Margin.Left - 
                           (m_attachmentPathLabel.Margin.Left + m_attachmentPathLabel.Margin.Right) -
                            (m_clearAttachmentButton.Width + m_clearAttachmentButton.Padding.Left + m_clearAttachmentButton.Padding.Right);

            if (sender == m_attachmentFileNameLabel)
            {
               CutLongControlText(m_attachmentFileNameLabel, m_fileName, maxWidth);
            }
            else if (sender == m_attachmentPathLabel)
            {
               CutLongControlText(m_attachmentPathLabel, m_path, maxWidth);
            }
            else
            {
               CutLongControlText(m_attachmentFileNameLabel, m_fileName, maxWidth);
               CutLongControlText(m_attachmentPathLabel, m_path, maxWidth);
            }
         }
      }

      /// <summary>
      /// Idle fires often, so the elapsed-minutes check keeps refreshes to at most one per
      /// interval; m_isUpdating also stops overlaps.
      /// </summary>
      private async void OnApplicationIdle(object sender, EventArgs e)
      {
         var totalMinutes = (DateTime.Now - m_lastUpdate).TotalMinutes;
         if (totalMinutes >= m_updateInterval)
         {
            await ReadRecipients();
         }
      }

      /// <summary>
      /// A paste may replace the whole link, so the next text change is allowed to add a scheme
      /// again.
      /// </summary>
      private void OnTopicLinkBeforePasteText(object sender, PasteTextEventArgs e)
      {
         m_autocompleteDone = false;
      }
      #endregion

      #region private methods

      private void InitializeFromResources()
      {
         m_captureTypeLabel.Text = Resources.CaptureTypeLabel;
         m_captureTypeComboBox.Items.Add(new CaptureTypeItem(CaptureType.Text, Resources.CaptureTypeText));
         m_captureTypeComboBox.Items.Add(new CaptureTypeItem(CaptureType.Link, Resources.CaptureTypeBookmark));
         m_captureTypeComboBox.Items.Add(new CaptureTypeItem(CaptureType.Attachment, Resources.CaptureTypeAttachment));
         m_captureTypeComboBox.SelectedIndex = 0;

         m_topicTextLabel.Text = Resources.TopicTextLabel;
         m_topicHelpLabel.Text = Resources.TopicTextHelpLabel;
         m_topicTextBox.CueBanner = Resources.CueBannerTopicText;

         m_topicLinkLabel.Text = Resources.TopicLinkLabel;
         m_topicLinkHelpLabel.Text = Resources.TopicLinkHelpLabel;
         m_topicLinkTextBox.CueBanner = Resources.CueBannerLink;

         m_topicNotesLabel.Text = Resources.TopicNotesLabel;
         m_topicNotesOptionalLabel.Text = Resources.TopicNotesOptional;
         m_topicNotesHelpLabel.Text = Resources.TopicNotesHelpLabel;
         m_topicNotesTextBox.CueBanner = Resources.CueBannerTopicNotes;

         m_topicAttachmentLabel.Text = Resources.TopicAttachmentLabel;
         m_topicAttachmentHelpLabel.Text = Resources.TopicAttachmentHelpLabel;
         m_attachmentButton.Text = Resources.SelectFile;

         m_sendToLabel.Text = Resources.SendToLabel;
         // The default queue entry is a plain string at index 0; ClearRecipients restores it on
         // every rebuild.
         m_recipientsComboBox.Items.Add(Resources.MyQueue);
         m_recipientsComboBox.SelectedIndex = 0;

         m_sendButton.Text = Resources.SendButton;

         // Places the Optional label directly after the localized notes title, overlapping it by 8
         // pixels, because the title width changes with the language.
         Point sendPoint = m_topicNotesLabel.Location;
         sendPoint.Offset(m_topicNotesLabel.Size.Width - 8, 0);
         m_topicNotesOptionalLabel.Location = sendPoint;
      }

      /// <summary>
      /// Measures the text with the control's font. If it is too wide, the ellipsis replaces 6
      /// characters at the centre: for 20 characters, start = 10 − 3 = 7. The loop then trims one
      /// character after the marker and one before it until the text fits or start reaches 2. It
      /// returns whether the text was cut, and leaves the label alone when the text already fits.
      /// </summary>
      private static bool CutLongControlText(Control control, string fullText, int maxWidth)
      {
         bool isCut = false;
         using (var graphics = control.CreateGraphics())
         {
            SizeF size = graphics.MeasureString(fullText, control.Font);

            if (size.Width > maxWidth)
            {
               isCut = true;

               var sb = new StringBuilder(fullText);
               int deleteLen = cPathEllipsisPattern.Length + 1;
               int start = fullText.Length / 2 - deleteLen / 2;

               sb.Remove(start, deleteLen);
               sb.Insert(start, cPathEllipsisPattern);

               while (start > 2 && graphics.MeasureString(sb.ToString(), control.Font).Width > maxWidth)
               {
                  sb.Remove(start + cPathEllipsisPattern.Length, 1);
                  sb.Remove(--start, 1);
               }

               control.Text = sb.ToString();
            }
         }

         return isCut;
      }

      private void HttpLinkAutocomplete()
      {
         string linkText = m_topicLinkTextBox.Text;
         if (string.IsNullOrEmpty(linkText))
         {
            m_autocompleteDone = false;
            return;
         }

         if (!m_autocompleteDone)
         {
            Match match = m_regexUrl.Match(linkText);
            if (match.Success && string.IsNullOrEmpty(match.Groups[1].Value))
            {
               int cursor = m_topicLinkTextBox.SelectionStart;
               m_topicLinkTextBox.Text = c_defaultUrlScheme + m_topicLinkTextBox.Text;
               m_topicLinkTextBox.SelectionStart = cursor + c_defaultUrlScheme.Length;
               m_autocompleteDone = true;
            }
         }
      }

      private async Task ReadRecipients()
      {
         // A refresh already in progress makes this call return at once instead of queuing.
         if (m_isUpdating)
         {
            return;
         }

         // The guard receives the actions that raise and lower m_isUpdating around the rebuild.
         using (RAIIGuard guard = new RAIIGuard(() => m_isUpdating = true, () => m_isUpdating = false))
         {
            List<CloudRecipient> recipients = new List<CloudRecipient>();

            // Health check: make sure capture manager is connected to cloud
            if (m_captureManager?.IsConnected == true && !CancelationToken.IsCancellationRequested)
            {
               try
               {
                  // An invalid license yields no cloud recipients but still counts as a completed
                  // refresh.
                  if (await m_captureManager.GetIsLicenseValidAsync(CancelationToken))
                  {
                     // User fetching starts on the thread pool so it runs while teams are awaited.
                     // Teams, sorted by name, come first in the list, followed by users sorted by
                     // status and then name.
                     Task<IEnumerable<CollaborateUser>> usersTask = Task.Run(() =>
                     {
                        return m_captureManager.GetRecipientsAsync(CancelationToken);
                     }, CancelationToken);

                     IEnumerable<CollaborateTeam> teams = await m_captureManager.GetTeamsAsync(true, CancelationToken);
                     if (teams != null && teams.Any())
                     {
                        recipients = teams.OrderBy(team => team.Name).Select(team => new CloudRecipient(team)).ToList();
                     }

                     IEnumerable<CollaborateUser> users = await usersTask;
                     if (users != null && users.Any())
                     {
                        var teamUsers = users.OrderBy(user => user.Status).ThenBy(user => user.Name)
                                             .Select(user => new CloudRecipient(user)).ToList();
                        recipients.AddRange(teamUsers);
                     }
                  }

                  // Cancellation also counts as a refresh, but other failures leave m_lastUpdate
                  // unchanged, so the next idle check past the interval retries.
                  m_lastUpdate = DateTime.Now;
               }
               catch (OperationCanceledException)
               {
                  m_lastUpdate = DateTime.Now;
               }
               catch (Exception) { }
            }

            // The selection is matched by display text, so a recipient whose accepted state
            // changed since the last rebuild is not reselected and the default queue stays
            // selected.
            var curSelectedRecipient = m_recipientsComboBox.SelectedItem?.ToString();
            ClearRecipients();

            if(recipients.Any())
            {
               Action action = () => m_recipientsComboBox.Items.AddRange(recipients.ToArray());
               // Combo box items are added through Invoke when this runs off the UI thread.
               if (InvokeRequired)
               {
                  Invoke(action);
               }
               else
               {
                  action();
               }
            }

            for (int i = 0; i < m_recipientsComboBox.Items.Count; i++)
            {
               if (curSelectedRecipient == m_recipientsComboBox.Items[i].ToString())
               {
                  m_recipientsComboBox.SelectedIndex = i;
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Always leaves exactly the default queue entry, selected at index 0, marshalling to the UI
      /// thread when needed.
      /// </summary>
      private void ClearRecipients()
      {
         Action action = () =>
                         {
                            m_recipientsComboBox.Items.Clear();
                            m_recipientsComboBox.Items.Add(Resources.MyQueue);
                            m_recipientsComboBox.SelectedIndex = 0;
                         };

         if (InvokeRequired)
         {
            Invoke(action);
         }
         else
         {
            action();
         }
      }
      #endregion
   }
}
