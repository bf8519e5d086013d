using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using global::Microsoft.VisualBasic.CompilerServices;
namespace Elnerex.MmBrainstormAddIn;

[DesignerGenerated]
public partial class frmEditCard : global::System.Windows.Forms.Form
{
	//Form overrides dispose to clean up the component list.
	[DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	//Required by the Windows Form Designer
	private IContainer components;

	[AccessedThroughProperty("TableLayoutPanel1")]
	private global::System.Windows.Forms.TableLayoutPanel _TableLayoutPanel1;
	[AccessedThroughProperty("OK_Button")]
	private global::System.Windows.Forms.Button _OK_Button;
	[AccessedThroughProperty("Cancel_Button")]
	private global::System.Windows.Forms.Button _Cancel_Button;
	[AccessedThroughProperty("btnDelete")]
	private global::System.Windows.Forms.Button _btnDelete;
	[AccessedThroughProperty("btnPreview")]
	private global::System.Windows.Forms.Button _btnPreview;
	[AccessedThroughProperty("lblFront")]
	private global::System.Windows.Forms.Label _lblFront;
	[AccessedThroughProperty("lblBack")]
	private global::System.Windows.Forms.Label _lblBack;
	[AccessedThroughProperty("cboCardType")]
	private global::System.Windows.Forms.ComboBox _cboCardType;
	[AccessedThroughProperty("pnlText")]
	private global::System.Windows.Forms.Panel _pnlText;
	[AccessedThroughProperty("lblPromptText")]
	private global::System.Windows.Forms.Label _lblPromptText;
	[AccessedThroughProperty("txtFocusWord")]
	private global::System.Windows.Forms.TextBox _txtFocusWord;
	[AccessedThroughProperty("lblFocusWord")]
	private global::System.Windows.Forms.Label _lblFocusWord;
	[AccessedThroughProperty("txtFocusWordPrompt")]
	private global::System.Windows.Forms.TextBox _txtFocusWordPrompt;
	[AccessedThroughProperty("pnlImage")]
	private global::System.Windows.Forms.Panel _pnlImage;
	[AccessedThroughProperty("btnSelectFile")]
	private global::System.Windows.Forms.Button _btnSelectFile;
	[AccessedThroughProperty("picImageBig")]
	private global::System.Windows.Forms.PictureBox _picImageBig;
	[AccessedThroughProperty("pnlTextAndImage")]
	private global::System.Windows.Forms.Panel _pnlTextAndImage;
	[AccessedThroughProperty("btnIconSelect")]
	private global::System.Windows.Forms.Button _btnIconSelect;
	[AccessedThroughProperty("picImageSmall")]
	private global::System.Windows.Forms.PictureBox _picImageSmall;
	[AccessedThroughProperty("txtPrompt")]
	private global::System.Windows.Forms.TextBox _txtPrompt;
	[AccessedThroughProperty("lblPromptTextAndImage")]
	private global::System.Windows.Forms.Label _lblPromptTextAndImage;
	[AccessedThroughProperty("pnlBack")]
	private global::System.Windows.Forms.Panel _pnlBack;
	[AccessedThroughProperty("txtDetails")]
	private global::System.Windows.Forms.TextBox _txtDetails;
	[AccessedThroughProperty("lblDetails")]
	private global::System.Windows.Forms.Label _lblDetails;
	[AccessedThroughProperty("Panel1")]
	private global::System.Windows.Forms.Panel _Panel1;
	[AccessedThroughProperty("lblType")]
	private global::System.Windows.Forms.Label _lblType;
	[AccessedThroughProperty("txtImagePrompt")]
	private global::System.Windows.Forms.TextBox _txtImagePrompt;
	[AccessedThroughProperty("Label1")]
	private global::System.Windows.Forms.Label _Label1;
	[AccessedThroughProperty("rdoChallenge")]
	private global::System.Windows.Forms.RadioButton _rdoChallenge;
	[AccessedThroughProperty("rdoImpulse")]
	private global::System.Windows.Forms.RadioButton _rdoImpulse;
	[AccessedThroughProperty("fdlgOpenImage")]
	private global::System.Windows.Forms.OpenFileDialog _fdlgOpenImage;
	[AccessedThroughProperty("ttipEditCard")]
	private global::System.Windows.Forms.ToolTip _ttipEditCard;

	//NOTE: The following procedure is required by the Windows Form Designer
	//It can be modified using the Windows Form Designer.  
	//Do not modify it using the code editor.
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
		this.components = new global::System.ComponentModel.Container();
		this.TableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
		this.OK_Button = new global::System.Windows.Forms.Button();
		this.Cancel_Button = new global::System.Windows.Forms.Button();
		this.btnDelete = new global::System.Windows.Forms.Button();
		this.btnPreview = new global::System.Windows.Forms.Button();
		this.lblFront = new global::System.Windows.Forms.Label();
		this.lblBack = new global::System.Windows.Forms.Label();
		this.rdoChallenge = new global::System.Windows.Forms.RadioButton();
		this.rdoImpulse = new global::System.Windows.Forms.RadioButton();
		this.Panel1 = new global::System.Windows.Forms.Panel();
		this.lblType = new global::System.Windows.Forms.Label();
		this.cboCardType = new global::System.Windows.Forms.ComboBox();
		this.pnlTextAndImage = new global::System.Windows.Forms.Panel();
		this.txtPrompt = new global::System.Windows.Forms.TextBox();
		this.btnIconSelect = new global::System.Windows.Forms.Button();
		this.picImageSmall = new global::System.Windows.Forms.PictureBox();
		this.lblPromptTextAndImage = new global::System.Windows.Forms.Label();
		this.pnlImage = new global::System.Windows.Forms.Panel();
		this.Label1 = new global::System.Windows.Forms.Label();
		this.txtImagePrompt = new global::System.Windows.Forms.TextBox();
		this.btnSelectFile = new global::System.Windows.Forms.Button();
		this.picImageBig = new global::System.Windows.Forms.PictureBox();
		this.pnlText = new global::System.Windows.Forms.Panel();
		this.txtFocusWord = new global::System.Windows.Forms.TextBox();
		this.lblFocusWord = new global::System.Windows.Forms.Label();
		this.txtFocusWordPrompt = new global::System.Windows.Forms.TextBox();
		this.lblPromptText = new global::System.Windows.Forms.Label();
		this.pnlBack = new global::System.Windows.Forms.Panel();
		this.txtDetails = new global::System.Windows.Forms.TextBox();
		this.lblDetails = new global::System.Windows.Forms.Label();
		this.fdlgOpenImage = new global::System.Windows.Forms.OpenFileDialog();
		this.ttipEditCard = new global::System.Windows.Forms.ToolTip(components);
		this.TableLayoutPanel1.SuspendLayout();
		this.Panel1.SuspendLayout();
		this.pnlTextAndImage.SuspendLayout();
		((ISupportInitialize)this.picImageSmall).BeginInit();
		this.pnlImage.SuspendLayout();
		((ISupportInitialize)this.picImageBig).BeginInit();
		this.pnlText.SuspendLayout();
		this.pnlBack.SuspendLayout();
		this.SuspendLayout();
		// 
		// TableLayoutPanel1
		// 
		this.TableLayoutPanel1.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Right | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.TableLayoutPanel1.ColumnCount = 2;
		this.TableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50.0f));
		this.TableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50.0f));
		this.TableLayoutPanel1.Controls.Add(this.OK_Button, 0, 0);
		this.TableLayoutPanel1.Controls.Add(this.Cancel_Button, 1, 0);
		this.TableLayoutPanel1.Location = new global::System.Drawing.Point(320, 332);
		this.TableLayoutPanel1.Name = "TableLayoutPanel1";
		this.TableLayoutPanel1.RowCount = 1;
		this.TableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 50.0f));
		this.TableLayoutPanel1.Size = new global::System.Drawing.Size(167, 29);
		this.TableLayoutPanel1.TabIndex = 0;
		// 
		// OK_Button
		// 
		this.OK_Button.Anchor = global::System.Windows.Forms.AnchorStyles.None;
		this.OK_Button.Location = new global::System.Drawing.Point(4, 3);
		this.OK_Button.Name = "OK_Button";
		this.OK_Button.Size = new global::System.Drawing.Size(74, 23);
		this.OK_Button.TabIndex = 3;
		this.OK_Button.Text = "Save";
		// 
		// Cancel_Button
		// 
		this.Cancel_Button.Anchor = global::System.Windows.Forms.AnchorStyles.None;
		this.Cancel_Button.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
		this.Cancel_Button.Location = new global::System.Drawing.Point(86, 3);
		this.Cancel_Button.Name = "Cancel_Button";
		this.Cancel_Button.Size = new global::System.Drawing.Size(77, 23);
		this.Cancel_Button.TabIndex = 4;
		this.Cancel_Button.Text = "Cancel";
		// 
		// btnDelete
		// 
		this.btnDelete.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.btnDelete.Location = new global::System.Drawing.Point(16, 335);
		this.btnDelete.Name = "btnDelete";
		this.btnDelete.Size = new global::System.Drawing.Size(53, 22);
		this.btnDelete.TabIndex = 0;
		this.btnDelete.TabStop = false;
		this.btnDelete.Text = "Delete";
		this.btnDelete.UseVisualStyleBackColor = true;
		this.btnDelete.Visible = false;
		// 
		// btnPreview
		// 
		this.btnPreview.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.btnPreview.Location = new global::System.Drawing.Point(75, 335);
		this.btnPreview.Name = "btnPreview";
		this.btnPreview.Size = new global::System.Drawing.Size(66, 22);
		this.btnPreview.TabIndex = 2;
		this.btnPreview.TabStop = false;
		this.btnPreview.Text = "Preview...";
		this.btnPreview.UseVisualStyleBackColor = true;
		this.btnPreview.Visible = false;
		// 
		// lblFront
		// 
		this.lblFront.AutoSize = true;
		this.lblFront.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
		this.lblFront.Location = new global::System.Drawing.Point(13, 8);
		this.lblFront.Name = "lblFront";
		this.lblFront.Size = new global::System.Drawing.Size(37, 13);
		this.lblFront.TabIndex = 5;
		this.lblFront.Text = "Front";
		// 
		// lblBack
		// 
		this.lblBack.AutoSize = true;
		this.lblBack.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
		this.lblBack.Location = new global::System.Drawing.Point(281, 8);
		this.lblBack.Name = "lblBack";
		this.lblBack.Size = new global::System.Drawing.Size(34, 13);
		this.lblBack.TabIndex = 6;
		this.lblBack.Text = "Back";
		// 
		// rdoChallenge
		// 
		this.rdoChallenge.AutoSize = true;
		this.rdoChallenge.Location = new global::System.Drawing.Point(16, 282);
		this.rdoChallenge.Name = "rdoChallenge";
		this.rdoChallenge.Size = new global::System.Drawing.Size(97, 17);
		this.rdoChallenge.TabIndex = 14;
		this.rdoChallenge.Text = "Challenge Card";
		this.rdoChallenge.UseVisualStyleBackColor = true;
		// 
		// rdoImpulse
		// 
		this.rdoImpulse.AutoSize = true;
		this.rdoImpulse.Location = new global::System.Drawing.Point(16, 305);
		this.rdoImpulse.Name = "rdoImpulse";
		this.rdoImpulse.Size = new global::System.Drawing.Size(86, 17);
		this.rdoImpulse.TabIndex = 15;
		this.rdoImpulse.Text = "Impulse Card";
		this.rdoImpulse.UseVisualStyleBackColor = true;
		// 
		// Panel1
		// 
		this.Panel1.BackColor = global::System.Drawing.Color.White;
		this.Panel1.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
		this.Panel1.Controls.Add(this.lblType);
		this.Panel1.Controls.Add(this.cboCardType);
		this.Panel1.Controls.Add(this.pnlTextAndImage);
		this.Panel1.Controls.Add(this.pnlImage);
		this.Panel1.Controls.Add(this.pnlText);
		this.Panel1.Location = new global::System.Drawing.Point(16, 32);
		this.Panel1.Name = "Panel1";
		this.Panel1.Size = new global::System.Drawing.Size(204, 244);
		this.Panel1.TabIndex = 13;
		// 
		// lblType
		// 
		this.lblType.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.lblType.AutoSize = true;
		this.lblType.BackColor = global::System.Drawing.Color.White;
		this.lblType.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
		this.lblType.Location = new global::System.Drawing.Point(11, 11);
		this.lblType.Name = "lblType";
		this.lblType.Size = new global::System.Drawing.Size(35, 13);
		this.lblType.TabIndex = 5;
		this.lblType.Text = "Type:";
		// 
		// cboCardType
		// 
		this.cboCardType.FormattingEnabled = true;
		this.cboCardType.Items.AddRange(new object[3] { "Text & Image", "Image", "Text" });
		this.cboCardType.Location = new global::System.Drawing.Point(52, 11);
		this.cboCardType.Name = "cboCardType";
		this.cboCardType.Size = new global::System.Drawing.Size(138, 21);
		this.cboCardType.TabIndex = 0;
		// 
		// pnlTextAndImage
		// 
		this.pnlTextAndImage.BackColor = global::System.Drawing.Color.White;
		this.pnlTextAndImage.Controls.Add(this.txtPrompt);
		this.pnlTextAndImage.Controls.Add(this.btnIconSelect);
		this.pnlTextAndImage.Controls.Add(this.picImageSmall);
		this.pnlTextAndImage.Controls.Add(this.lblPromptTextAndImage);
		this.pnlTextAndImage.Location = new global::System.Drawing.Point(6, 33);
		this.pnlTextAndImage.Name = "pnlTextAndImage";
		this.pnlTextAndImage.Size = new global::System.Drawing.Size(187, 192);
		this.pnlTextAndImage.TabIndex = 1;
		// 
		// txtPrompt
		// 
		this.txtPrompt.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right));
		this.txtPrompt.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtPrompt.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9.75f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
		this.txtPrompt.ForeColor = global::System.Drawing.Color.FromArgb(0, 102, 153);
		this.txtPrompt.Location = new global::System.Drawing.Point(8, 24);
		this.txtPrompt.MaxLength = 200;
		this.txtPrompt.Multiline = true;
		this.txtPrompt.Name = "txtPrompt";
		this.txtPrompt.Size = new global::System.Drawing.Size(168, 91);
		this.txtPrompt.TabIndex = 0;
		this.txtPrompt.TabStop = false;
		// 
		// btnIconSelect
		// 
		this.btnIconSelect.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Right | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.btnIconSelect.BackColor = global::System.Drawing.Color.White;
		this.btnIconSelect.FlatAppearance.BorderColor = global::System.Drawing.Color.FromArgb(249, 248, 247);
		this.btnIconSelect.FlatAppearance.MouseDownBackColor = global::System.Drawing.Color.FromArgb(249, 248, 247);
		this.btnIconSelect.FlatAppearance.MouseOverBackColor = global::System.Drawing.Color.FromArgb(249, 248, 247);
		this.btnIconSelect.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
		this.btnIconSelect.Location = new global::System.Drawing.Point(148, 160);
		this.btnIconSelect.Name = "btnIconSelect";
		this.btnIconSelect.Size = new global::System.Drawing.Size(18, 18);
		this.btnIconSelect.TabIndex = 1;
		this.btnIconSelect.TabStop = false;
		this.btnIconSelect.UseVisualStyleBackColor = false;
		// 
		// picImageSmall
		// 
		this.picImageSmall.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.picImageSmall.BackColor = global::System.Drawing.Color.White;
		this.picImageSmall.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.None;
		this.picImageSmall.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
		this.picImageSmall.ImageLocation = "";
		this.picImageSmall.Location = new global::System.Drawing.Point(68, 128);
		this.picImageSmall.Name = "picImageSmall";
		this.picImageSmall.Size = new global::System.Drawing.Size(50, 50);
		this.picImageSmall.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.picImageSmall.TabIndex = 7;
		this.picImageSmall.TabStop = false;
		// 
		// lblPromptTextAndImage
		// 
		this.lblPromptTextAndImage.AutoSize = true;
		this.lblPromptTextAndImage.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
		this.lblPromptTextAndImage.Location = new global::System.Drawing.Point(3, 4);
		this.lblPromptTextAndImage.Name = "lblPromptTextAndImage";
		this.lblPromptTextAndImage.Size = new global::System.Drawing.Size(41, 13);
		this.lblPromptTextAndImage.TabIndex = 5;
		this.lblPromptTextAndImage.Text = "Prompt";
		// 
		// pnlImage
		// 
		this.pnlImage.BackColor = global::System.Drawing.Color.White;
		this.pnlImage.Controls.Add(this.Label1);
		this.pnlImage.Controls.Add(this.txtImagePrompt);
		this.pnlImage.Controls.Add(this.btnSelectFile);
		this.pnlImage.Controls.Add(this.picImageBig);
		this.pnlImage.Location = new global::System.Drawing.Point(6, 33);
		this.pnlImage.Name = "pnlImage";
		this.pnlImage.Size = new global::System.Drawing.Size(187, 203);
		this.pnlImage.TabIndex = 10;
		// 
		// Label1
		// 
		this.Label1.AutoSize = true;
		this.Label1.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
		this.Label1.Location = new global::System.Drawing.Point(3, 1);
		this.Label1.Name = "Label1";
		this.Label1.Size = new global::System.Drawing.Size(41, 13);
		this.Label1.TabIndex = 9;
		this.Label1.Text = "Prompt";
		// 
		// txtImagePrompt
		// 
		this.txtImagePrompt.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right));
		this.txtImagePrompt.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtImagePrompt.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
		this.txtImagePrompt.ForeColor = global::System.Drawing.Color.FromArgb(0, 102, 153);
		this.txtImagePrompt.Location = new global::System.Drawing.Point(2, 17);
		this.txtImagePrompt.MaxLength = 125;
		this.txtImagePrompt.Multiline = true;
		this.txtImagePrompt.Name = "txtImagePrompt";
		this.txtImagePrompt.Size = new global::System.Drawing.Size(181, 55);
		this.txtImagePrompt.TabIndex = 7;
		this.txtImagePrompt.TabStop = false;
		// 
		// btnSelectFile
		// 
		this.btnSelectFile.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.btnSelectFile.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Center;
		this.btnSelectFile.FlatAppearance.BorderColor = global::System.Drawing.Color.FromArgb(249, 248, 247);
		this.btnSelectFile.FlatAppearance.MouseDownBackColor = global::System.Drawing.Color.FromArgb(249, 248, 247);
		this.btnSelectFile.FlatAppearance.MouseOverBackColor = global::System.Drawing.Color.FromArgb(249, 248, 247);
		this.btnSelectFile.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
		this.btnSelectFile.Location = new global::System.Drawing.Point(160, 172);
		this.btnSelectFile.Name = "btnSelectFile";
		this.btnSelectFile.Size = new global::System.Drawing.Size(18, 18);
		this.btnSelectFile.TabIndex = 1;
		this.btnSelectFile.TabStop = false;
		this.btnSelectFile.UseVisualStyleBackColor = true;
		// 
		// picImageBig
		// 
		this.picImageBig.Anchor = (global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right));
		this.picImageBig.BackColor = global::System.Drawing.Color.White;
		this.picImageBig.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.None;
		this.picImageBig.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
		this.picImageBig.Location = new global::System.Drawing.Point(32, 76);
		this.picImageBig.Name = "picImageBig";
		this.picImageBig.Size = new global::System.Drawing.Size(120, 120);
		this.picImageBig.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.picImageBig.TabIndex = 0;
		this.picImageBig.TabStop = false;
		// 
		// pnlText
		// 
		this.pnlText.BackColor = global::System.Drawing.Color.White;
		this.pnlText.Controls.Add(this.txtFocusWord);
		this.pnlText.Controls.Add(this.lblFocusWord);
		this.pnlText.Controls.Add(this.txtFocusWordPrompt);
		this.pnlText.Controls.Add(this.lblPromptText);
		this.pnlText.Location = new global::System.Drawing.Point(8, 33);
		this.pnlText.Name = "pnlText";
		this.pnlText.Size = new global::System.Drawing.Size(185, 203);
		this.pnlText.TabIndex = 9;
		// 
		// txtFocusWord
		// 
		this.txtFocusWord.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right));
		this.txtFocusWord.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtFocusWord.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 14.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
		this.txtFocusWord.ForeColor = global::System.Drawing.Color.FromArgb(0, 102, 153);
		this.txtFocusWord.Location = new global::System.Drawing.Point(1, 136);
		this.txtFocusWord.MaxLength = 30;
		this.txtFocusWord.Multiline = true;
		this.txtFocusWord.Name = "txtFocusWord";
		this.txtFocusWord.Size = new global::System.Drawing.Size(181, 47);
		this.txtFocusWord.TabIndex = 8;
		this.txtFocusWord.TabStop = false;
		// 
		// lblFocusWord
		// 
		this.lblFocusWord.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
		this.lblFocusWord.Location = new global::System.Drawing.Point(5, 104);
		this.lblFocusWord.Name = "lblFocusWord";
		this.lblFocusWord.Size = new global::System.Drawing.Size(174, 30);
		this.lblFocusWord.TabIndex = 7;
		this.lblFocusWord.Text = "Focus word (one or 2 words)";
		// 
		// txtFocusWordPrompt
		// 
		this.txtFocusWordPrompt.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right));
		this.txtFocusWordPrompt.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtFocusWordPrompt.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
		this.txtFocusWordPrompt.ForeColor = global::System.Drawing.Color.FromArgb(153, 153, 153);
		this.txtFocusWordPrompt.Location = new global::System.Drawing.Point(1, 17);
		this.txtFocusWordPrompt.MaxLength = 100;
		this.txtFocusWordPrompt.Multiline = true;
		this.txtFocusWordPrompt.Name = "txtFocusWordPrompt";
		this.txtFocusWordPrompt.Size = new global::System.Drawing.Size(181, 77);
		this.txtFocusWordPrompt.TabIndex = 6;
		this.txtFocusWordPrompt.TabStop = false;
		// 
		// lblPromptText
		// 
		this.lblPromptText.AutoSize = true;
		this.lblPromptText.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
		this.lblPromptText.Location = new global::System.Drawing.Point(3, 0);
		this.lblPromptText.Name = "lblPromptText";
		this.lblPromptText.Size = new global::System.Drawing.Size(41, 13);
		this.lblPromptText.TabIndex = 5;
		this.lblPromptText.Text = "Prompt";
		// 
		// pnlBack
		// 
		this.pnlBack.BackColor = global::System.Drawing.Color.White;
		this.pnlBack.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
		this.pnlBack.Controls.Add(this.txtDetails);
		this.pnlBack.Controls.Add(this.lblDetails);
		this.pnlBack.Location = new global::System.Drawing.Point(284, 32);
		this.pnlBack.Name = "pnlBack";
		this.pnlBack.Size = new global::System.Drawing.Size(200, 244);
		this.pnlBack.TabIndex = 12;
		// 
		// txtDetails
		// 
		this.txtDetails.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right) | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.txtDetails.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtDetails.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
		this.txtDetails.Location = new global::System.Drawing.Point(8, 36);
		this.txtDetails.Multiline = true;
		this.txtDetails.Name = "txtDetails";
		this.txtDetails.Size = new global::System.Drawing.Size(184, 195);
		this.txtDetails.TabIndex = 2;
		// 
		// lblDetails
		// 
		this.lblDetails.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Bottom);
		this.lblDetails.AutoSize = true;
		this.lblDetails.BackColor = global::System.Drawing.Color.White;
		this.lblDetails.Font = new global::System.Drawing.Font("Tahoma", 8.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
		this.lblDetails.Location = new global::System.Drawing.Point(12, 12);
		this.lblDetails.Name = "lblDetails";
		this.lblDetails.Size = new global::System.Drawing.Size(39, 13);
		this.lblDetails.TabIndex = 5;
		this.lblDetails.Text = "Details";
		// 
		// fdlgOpenImage
		// 
		this.fdlgOpenImage.DefaultExt = "jpg";
		this.fdlgOpenImage.Title = "Brainstorm Open Image";
		// 
		// frmEditCard
		// 
		this.AcceptButton = this.OK_Button;
		this.AutoScaleDimensions = new global::System.Drawing.SizeF(6.0f, 13.0f);
		this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.Cancel_Button;
		this.ClientSize = new global::System.Drawing.Size(499, 363);
		this.Controls.Add(this.rdoImpulse);
		this.Controls.Add(this.rdoChallenge);
		this.Controls.Add(this.pnlBack);
		this.Controls.Add(this.lblBack);
		this.Controls.Add(this.lblFront);
		this.Controls.Add(this.btnPreview);
		this.Controls.Add(this.btnDelete);
		this.Controls.Add(this.TableLayoutPanel1);
		this.Controls.Add(this.Panel1);
		this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.MinimumSize = new global::System.Drawing.Size(505, 370);
		this.Name = "frmEditCard";
		this.ShowInTaskbar = false;
		this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Edit Card";
		this.TableLayoutPanel1.ResumeLayout(false);
		this.Panel1.ResumeLayout(false);
		this.Panel1.PerformLayout();
		this.pnlTextAndImage.ResumeLayout(false);
		this.pnlTextAndImage.PerformLayout();
		((ISupportInitialize)this.picImageSmall).EndInit();
		this.pnlImage.ResumeLayout(false);
		this.pnlImage.PerformLayout();
		((ISupportInitialize)this.picImageBig).EndInit();
		this.pnlText.ResumeLayout(false);
		this.pnlText.PerformLayout();
		this.pnlBack.ResumeLayout(false);
		this.pnlBack.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	internal virtual global::System.Windows.Forms.TableLayoutPanel TableLayoutPanel1
	{
		get
		{
			return this._TableLayoutPanel1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._TableLayoutPanel1 = value;
		}
	}
	internal virtual global::System.Windows.Forms.Button OK_Button
	{
		get
		{
			return this._OK_Button;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.OK_Button_Click;
			global::System.Windows.Forms.Button oK_Button = this._OK_Button;
			if (oK_Button != null)
			{
				oK_Button.Click -= value2;
			}
			this._OK_Button = value;
			oK_Button = this._OK_Button;
			if (oK_Button != null)
			{
				oK_Button.Click += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Button Cancel_Button
	{
		get
		{
			return this._Cancel_Button;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.Cancel_Button_Click;
			global::System.Windows.Forms.Button cancel_Button = this._Cancel_Button;
			if (cancel_Button != null)
			{
				cancel_Button.Click -= value2;
			}
			this._Cancel_Button = value;
			cancel_Button = this._Cancel_Button;
			if (cancel_Button != null)
			{
				cancel_Button.Click += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Button btnDelete
	{
		get
		{
			return this._btnDelete;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.btnDelete_Click;
			global::System.Windows.Forms.Button btnDelete = this._btnDelete;
			if (btnDelete != null)
			{
				btnDelete.Click -= value2;
			}
			this._btnDelete = value;
			btnDelete = this._btnDelete;
			if (btnDelete != null)
			{
				btnDelete.Click += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Button btnPreview
	{
		get
		{
			return this._btnPreview;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.btnPreview_Click;
			global::System.Windows.Forms.Button btnPreview = this._btnPreview;
			if (btnPreview != null)
			{
				btnPreview.Click -= value2;
			}
			this._btnPreview = value;
			btnPreview = this._btnPreview;
			if (btnPreview != null)
			{
				btnPreview.Click += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Label lblFront
	{
		get
		{
			return this._lblFront;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._lblFront = value;
		}
	}
	internal virtual global::System.Windows.Forms.Label lblBack
	{
		get
		{
			return this._lblBack;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._lblBack = value;
		}
	}
	internal virtual global::System.Windows.Forms.ComboBox cboCardType
	{
		get
		{
			return this._cboCardType;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.cboCardType_SelectedIndexChanged_1;
			global::System.Windows.Forms.ComboBox cboCardType = this._cboCardType;
			if (cboCardType != null)
			{
				cboCardType.SelectedIndexChanged -= value2;
			}
			this._cboCardType = value;
			cboCardType = this._cboCardType;
			if (cboCardType != null)
			{
				cboCardType.SelectedIndexChanged += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Panel pnlText
	{
		get
		{
			return this._pnlText;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._pnlText = value;
		}
	}
	internal virtual global::System.Windows.Forms.Label lblPromptText
	{
		get
		{
			return this._lblPromptText;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._lblPromptText = value;
		}
	}
	internal virtual global::System.Windows.Forms.TextBox txtFocusWord
	{
		get
		{
			return this._txtFocusWord;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.txtFocusWord_TextChanged;
			global::System.Windows.Forms.TextBox txtFocusWord = this._txtFocusWord;
			if (txtFocusWord != null)
			{
				txtFocusWord.TextChanged -= value2;
			}
			this._txtFocusWord = value;
			txtFocusWord = this._txtFocusWord;
			if (txtFocusWord != null)
			{
				txtFocusWord.TextChanged += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Label lblFocusWord
	{
		get
		{
			return this._lblFocusWord;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._lblFocusWord = value;
		}
	}
	internal virtual global::System.Windows.Forms.TextBox txtFocusWordPrompt
	{
		get
		{
			return this._txtFocusWordPrompt;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.txtFocusWordPrompt_TextChanged;
			global::System.Windows.Forms.TextBox txtFocusWordPrompt = this._txtFocusWordPrompt;
			if (txtFocusWordPrompt != null)
			{
				txtFocusWordPrompt.TextChanged -= value2;
			}
			this._txtFocusWordPrompt = value;
			txtFocusWordPrompt = this._txtFocusWordPrompt;
			if (txtFocusWordPrompt != null)
			{
				txtFocusWordPrompt.TextChanged += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Panel pnlImage
	{
		get
		{
			return this._pnlImage;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._pnlImage = value;
		}
	}
	internal virtual global::System.Windows.Forms.Button btnSelectFile
	{
		get
		{
			return this._btnSelectFile;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.btnSelectFile_Click;
			global::System.Windows.Forms.Button btnSelectFile = this._btnSelectFile;
			if (btnSelectFile != null)
			{
				btnSelectFile.Click -= value2;
			}
			this._btnSelectFile = value;
			btnSelectFile = this._btnSelectFile;
			if (btnSelectFile != null)
			{
				btnSelectFile.Click += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.PictureBox picImageBig
	{
		get
		{
			return this._picImageBig;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._picImageBig = value;
		}
	}
	internal virtual global::System.Windows.Forms.Panel pnlTextAndImage
	{
		get
		{
			return this._pnlTextAndImage;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._pnlTextAndImage = value;
		}
	}
	internal virtual global::System.Windows.Forms.Button btnIconSelect
	{
		get
		{
			return this._btnIconSelect;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.btnIconSelect_Click;
			global::System.Windows.Forms.Button btnIconSelect = this._btnIconSelect;
			if (btnIconSelect != null)
			{
				btnIconSelect.Click -= value2;
			}
			this._btnIconSelect = value;
			btnIconSelect = this._btnIconSelect;
			if (btnIconSelect != null)
			{
				btnIconSelect.Click += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.PictureBox picImageSmall
	{
		get
		{
			return this._picImageSmall;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._picImageSmall = value;
		}
	}
	internal virtual global::System.Windows.Forms.TextBox txtPrompt
	{
		get
		{
			return this._txtPrompt;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.txtPrompt_TextChanged;
			global::System.Windows.Forms.TextBox txtPrompt = this._txtPrompt;
			if (txtPrompt != null)
			{
				txtPrompt.TextChanged -= value2;
			}
			this._txtPrompt = value;
			txtPrompt = this._txtPrompt;
			if (txtPrompt != null)
			{
				txtPrompt.TextChanged += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Label lblPromptTextAndImage
	{
		get
		{
			return this._lblPromptTextAndImage;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._lblPromptTextAndImage = value;
		}
	}
	internal virtual global::System.Windows.Forms.Panel pnlBack
	{
		get
		{
			return this._pnlBack;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._pnlBack = value;
		}
	}
	internal virtual global::System.Windows.Forms.TextBox txtDetails
	{
		get
		{
			return this._txtDetails;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.txtDetails_TextChanged;
			global::System.Windows.Forms.TextBox txtDetails = this._txtDetails;
			if (txtDetails != null)
			{
				txtDetails.TextChanged -= value2;
			}
			this._txtDetails = value;
			txtDetails = this._txtDetails;
			if (txtDetails != null)
			{
				txtDetails.TextChanged += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Label lblDetails
	{
		get
		{
			return this._lblDetails;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._lblDetails = value;
		}
	}
	internal virtual global::System.Windows.Forms.Panel Panel1
	{
		get
		{
			return this._Panel1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._Panel1 = value;
		}
	}
	internal virtual global::System.Windows.Forms.Label lblType
	{
		get
		{
			return this._lblType;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._lblType = value;
		}
	}
	internal virtual global::System.Windows.Forms.TextBox txtImagePrompt
	{
		get
		{
			return this._txtImagePrompt;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.txtImagePrompt_TextChanged;
			global::System.Windows.Forms.TextBox txtImagePrompt = this._txtImagePrompt;
			if (txtImagePrompt != null)
			{
				txtImagePrompt.TextChanged -= value2;
			}
			this._txtImagePrompt = value;
			txtImagePrompt = this._txtImagePrompt;
			if (txtImagePrompt != null)
			{
				txtImagePrompt.TextChanged += value2;
			}
		}
	}
	internal virtual global::System.Windows.Forms.Label Label1
	{
		get
		{
			return this._Label1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._Label1 = value;
		}
	}
	internal virtual global::System.Windows.Forms.RadioButton rdoChallenge
	{
		get
		{
			return this._rdoChallenge;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.rdoChallenge_Click;
			EventHandler value3 = this.rdoChallenge_CheckedChanged;
			global::System.Windows.Forms.RadioButton rdoChallenge = this._rdoChallenge;
			if (rdoChallenge != null)
			{
				rdoChallenge.Click -= value2;
				rdoChallenge.CheckedChanged -= value3;
			}
			this._rdoChallenge = value;
			rdoChallenge = this._rdoChallenge;
			if (rdoChallenge != null)
			{
				rdoChallenge.Click += value2;
				rdoChallenge.CheckedChanged += value3;
			}
		}
	}
	internal virtual global::System.Windows.Forms.RadioButton rdoImpulse
	{
		get
		{
			return this._rdoImpulse;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = this.rdoImpulse_Click;
			EventHandler value3 = this.rdoImpulse_CheckedChanged;
			global::System.Windows.Forms.RadioButton rdoImpulse = this._rdoImpulse;
			if (rdoImpulse != null)
			{
				rdoImpulse.Click -= value2;
				rdoImpulse.CheckedChanged -= value3;
			}
			this._rdoImpulse = value;
			rdoImpulse = this._rdoImpulse;
			if (rdoImpulse != null)
			{
				rdoImpulse.Click += value2;
				rdoImpulse.CheckedChanged += value3;
			}
		}
	}
	internal virtual global::System.Windows.Forms.OpenFileDialog fdlgOpenImage
	{
		get
		{
			return this._fdlgOpenImage;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._fdlgOpenImage = value;
		}
	}
	internal virtual global::System.Windows.Forms.ToolTip ttipEditCard
	{
		get
		{
			return this._ttipEditCard;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			this._ttipEditCard = value;
		}
	}
}
