using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Elnerex.MmBrainstormAddIn
{
    [DesignerGenerated()]
    public partial class MainForm : Form
    {
        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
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

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Designer.
        // It can be modified using the Windows Form Designer.
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnDefineChallenge = new Button();
            btnGenerateIdeas = new Button();
            btnCategorizeNRefine = new Button();
            pnlGenerateIdeas = new Panel();
            lblGenerateIdeas = new RichTextBox();
            btnEnterIdeas = new Button();
            btnFocusOnSelectedChallenge = new Button();
            btnPredefinedChallenges = new Button();
            btnCustomChallenges = new Button();
            pnlDefineChallenge = new Panel();
            lblDefineChallenge = new RichTextBox();
            pnlCategorizeNRefine = new Panel();
            cboAddRefinement = new ComboBox();
            lblAddRefinement = new Label();
            btnEditRefinement = new Button();
            btnAddRefinement = new Button();
            lstAddRefinement = new ListBox();
            lblAddRefinementHeader = new Label();
            btnEditCategorization = new Button();
            btnAddCategorization = new Button();
            lstAddCategorization = new ListBox();
            cboAddCategorization = new ComboBox();
            lblAddCategorizationHeader = new Label();
            lblAddCategorization = new Label();
            pnlCard = new Panel();
            lblInspirationSeparator = new Label();
            lblChallengeSeparator = new Label();
            btnInfo = new Button();
            btnFavorite = new Button();
            btnPreviousFavorite = new Button();
            btnPrevious = new Button();
            btnDetach = new Button();
            btnNext = new Button();
            lblInspirationCardHeader = new Label();
            cboCardType = new ComboBox();
            lblChallengeCardHeader = new Label();
            pnlCardVisual = new Panel();
            txtPromptBig = new TextBox();
            mnuCard = new ContextMenuStrip(components);
            EditCardToolStripMenuItem = new ToolStripMenuItem();
            DeleteCardToolStripMenuItem = new ToolStripMenuItem();
            ToolStripSeparator2 = new ToolStripSeparator();
            NewCardToolStripMenuItem = new ToolStripMenuItem();
            ToolStripSeparator1 = new ToolStripSeparator();
            SaveCardDeckToolStripMenuItem = new ToolStripMenuItem();
            LoadCardDeckToolStripMenuItem = new ToolStripMenuItem();
            txtWord = new TextBox();
            pbxImageSmall = new PictureBox();
            txtPromptSmall = new TextBox();
            pbxImageBig = new PictureBox();
            txtBacktext = new TextBox();
            btnNextFavorite = new Button();
            fdlgLoadCards = new OpenFileDialog();
            fdlgSaveCards = new SaveFileDialog();
            ttipMainForm = new ToolTip(components);
            pnlGenerateIdeas.SuspendLayout();
            pnlDefineChallenge.SuspendLayout();
            pnlCategorizeNRefine.SuspendLayout();
            pnlCard.SuspendLayout();
            pnlCardVisual.SuspendLayout();
            mnuCard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbxImageSmall).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbxImageBig).BeginInit();
            SuspendLayout();
            // 
            // btnDefineChallenge
            // 
            btnDefineChallenge.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            btnDefineChallenge.BackColor = Color.FromArgb(255, 217, 105);
            btnDefineChallenge.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 224, 192);
            btnDefineChallenge.FlatStyle = FlatStyle.Flat;
            btnDefineChallenge.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            btnDefineChallenge.Location = new Point(0, 0);
            btnDefineChallenge.Name = "btnDefineChallenge";
            btnDefineChallenge.Size = new Size(279, 24);
            btnDefineChallenge.TabIndex = 0;
            btnDefineChallenge.Text = "1. Define Challenge";
            btnDefineChallenge.TextAlign = ContentAlignment.MiddleLeft;
            btnDefineChallenge.UseVisualStyleBackColor = false;
            // 
            // btnGenerateIdeas
            // 
            btnGenerateIdeas.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            btnGenerateIdeas.BackColor = Color.FromArgb(217, 222, 228);
            btnGenerateIdeas.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 224, 192);
            btnGenerateIdeas.FlatStyle = FlatStyle.Flat;
            btnGenerateIdeas.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            btnGenerateIdeas.Location = new Point(0, 23);
            btnGenerateIdeas.Name = "btnGenerateIdeas";
            btnGenerateIdeas.Size = new Size(279, 27);
            btnGenerateIdeas.TabIndex = 1;
            btnGenerateIdeas.Text = "2. Generate Ideas";
            btnGenerateIdeas.TextAlign = ContentAlignment.MiddleLeft;
            btnGenerateIdeas.UseVisualStyleBackColor = false;
            // 
            // btnCategorizeNRefine
            // 
            btnCategorizeNRefine.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            btnCategorizeNRefine.BackColor = Color.FromArgb(217, 222, 228);
            btnCategorizeNRefine.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 224, 192);
            btnCategorizeNRefine.FlatStyle = FlatStyle.Flat;
            btnCategorizeNRefine.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            btnCategorizeNRefine.Location = new Point(0, 49);
            btnCategorizeNRefine.Name = "btnCategorizeNRefine";
            btnCategorizeNRefine.Size = new Size(279, 25);
            btnCategorizeNRefine.TabIndex = 2;
            btnCategorizeNRefine.Text = "3. Categorize && Refine";
            btnCategorizeNRefine.TextAlign = ContentAlignment.MiddleLeft;
            btnCategorizeNRefine.UseVisualStyleBackColor = false;
            // 
            // pnlGenerateIdeas
            // 
            pnlGenerateIdeas.Controls.Add(lblGenerateIdeas);
            pnlGenerateIdeas.Controls.Add(btnEnterIdeas);
            pnlGenerateIdeas.Location = new Point(0, 75);
            pnlGenerateIdeas.MinimumSize = new Size(242, 0);
            pnlGenerateIdeas.Name = "pnlGenerateIdeas";
            pnlGenerateIdeas.Size = new Size(276, 180);
            pnlGenerateIdeas.TabIndex = 4;
            // 
            // lblGenerateIdeas
            // 
            lblGenerateIdeas.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lblGenerateIdeas.BackColor = Color.FromArgb(249, 248, 247);
            lblGenerateIdeas.BorderStyle = BorderStyle.None;
            lblGenerateIdeas.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblGenerateIdeas.Location = new Point(3, 5);
            lblGenerateIdeas.Name = "lblGenerateIdeas";
            lblGenerateIdeas.ReadOnly = true;
            lblGenerateIdeas.ScrollBars = RichTextBoxScrollBars.None;
            lblGenerateIdeas.Size = new Size(269, 79);
            lblGenerateIdeas.TabIndex = 10;
            lblGenerateIdeas.TabStop = false;
            lblGenerateIdeas.Text = "\n";
            // 
            // btnEnterIdeas
            // 
            btnEnterIdeas.BackColor = SystemColors.ControlLight;
            btnEnterIdeas.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnEnterIdeas.Location = new Point(3, 92);
            btnEnterIdeas.Name = "btnEnterIdeas";
            btnEnterIdeas.Size = new Size(267, 25);
            btnEnterIdeas.TabIndex = 0;
            btnEnterIdeas.Text = "Enter ideas";
            btnEnterIdeas.UseVisualStyleBackColor = true;
            // 
            // btnFocusOnSelectedChallenge
            // 
            btnFocusOnSelectedChallenge.BackColor = SystemColors.ControlLight;
            btnFocusOnSelectedChallenge.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnFocusOnSelectedChallenge.Location = new Point(4, 152);
            btnFocusOnSelectedChallenge.Name = "btnFocusOnSelectedChallenge";
            btnFocusOnSelectedChallenge.Size = new Size(266, 25);
            btnFocusOnSelectedChallenge.TabIndex = 2;
            btnFocusOnSelectedChallenge.Text = "Focus on selected challenge";
            btnFocusOnSelectedChallenge.UseVisualStyleBackColor = true;
            // 
            // btnPredefinedChallenges
            // 
            btnPredefinedChallenges.BackColor = SystemColors.ControlLight;
            btnPredefinedChallenges.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnPredefinedChallenges.Location = new Point(4, 121);
            btnPredefinedChallenges.Name = "btnPredefinedChallenges";
            btnPredefinedChallenges.Size = new Size(266, 25);
            btnPredefinedChallenges.TabIndex = 1;
            btnPredefinedChallenges.Text = "Predefined challenges";
            btnPredefinedChallenges.UseVisualStyleBackColor = true;
            // 
            // btnCustomChallenges
            // 
            btnCustomChallenges.BackColor = SystemColors.Control;
            btnCustomChallenges.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnCustomChallenges.Location = new Point(4, 90);
            btnCustomChallenges.Name = "btnCustomChallenges";
            btnCustomChallenges.Size = new Size(266, 25);
            btnCustomChallenges.TabIndex = 0;
            btnCustomChallenges.Text = "Custom challenges";
            btnCustomChallenges.UseVisualStyleBackColor = true;
            // 
            // pnlDefineChallenge
            // 
            pnlDefineChallenge.Controls.Add(lblDefineChallenge);
            pnlDefineChallenge.Controls.Add(btnCustomChallenges);
            pnlDefineChallenge.Controls.Add(btnFocusOnSelectedChallenge);
            pnlDefineChallenge.Controls.Add(btnPredefinedChallenges);
            pnlDefineChallenge.Location = new Point(0, 75);
            pnlDefineChallenge.MinimumSize = new Size(258, 0);
            pnlDefineChallenge.Name = "pnlDefineChallenge";
            pnlDefineChallenge.Size = new Size(276, 180);
            pnlDefineChallenge.TabIndex = 9;
            // 
            // lblDefineChallenge
            // 
            lblDefineChallenge.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lblDefineChallenge.BackColor = Color.FromArgb(249, 248, 247);
            lblDefineChallenge.BorderStyle = BorderStyle.None;
            lblDefineChallenge.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblDefineChallenge.Location = new Point(8, 7);
            lblDefineChallenge.Name = "lblDefineChallenge";
            lblDefineChallenge.ReadOnly = true;
            lblDefineChallenge.ScrollBars = RichTextBoxScrollBars.None;
            lblDefineChallenge.Size = new Size(260, 77);
            lblDefineChallenge.TabIndex = 9;
            lblDefineChallenge.TabStop = false;
            lblDefineChallenge.Text = "\n";
            // 
            // pnlCategorizeNRefine
            // 
            pnlCategorizeNRefine.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            pnlCategorizeNRefine.Controls.Add(cboAddRefinement);
            pnlCategorizeNRefine.Controls.Add(lblAddRefinement);
            pnlCategorizeNRefine.Controls.Add(btnEditRefinement);
            pnlCategorizeNRefine.Controls.Add(btnAddRefinement);
            pnlCategorizeNRefine.Controls.Add(lstAddRefinement);
            pnlCategorizeNRefine.Controls.Add(lblAddRefinementHeader);
            pnlCategorizeNRefine.Controls.Add(btnEditCategorization);
            pnlCategorizeNRefine.Controls.Add(btnAddCategorization);
            pnlCategorizeNRefine.Controls.Add(lstAddCategorization);
            pnlCategorizeNRefine.Controls.Add(cboAddCategorization);
            pnlCategorizeNRefine.Controls.Add(lblAddCategorizationHeader);
            pnlCategorizeNRefine.Controls.Add(lblAddCategorization);
            pnlCategorizeNRefine.Location = new Point(1, 75);
            pnlCategorizeNRefine.MinimumSize = new Size(275, 353);
            pnlCategorizeNRefine.Name = "pnlCategorizeNRefine";
            pnlCategorizeNRefine.Size = new Size(275, 532);
            pnlCategorizeNRefine.TabIndex = 6;
            // 
            // cboAddRefinement
            // 
            cboAddRefinement.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            cboAddRefinement.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAddRefinement.FormattingEnabled = true;
            cboAddRefinement.Location = new Point(21, 248);
            cboAddRefinement.Name = "cboAddRefinement";
            cboAddRefinement.Size = new Size(238, 21);
            cboAddRefinement.TabIndex = 4;
            // 
            // lblAddRefinement
            // 
            lblAddRefinement.AutoSize = true;
            lblAddRefinement.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblAddRefinement.Location = new Point(9, 244);
            lblAddRefinement.MaximumSize = new Size(220, 0);
            lblAddRefinement.Name = "lblAddRefinement";
            lblAddRefinement.Size = new Size(148, 13);
            lblAddRefinement.TabIndex = 12;
            lblAddRefinement.Text = "Use to further refine an idea.";
            // 
            // btnEditRefinement
            // 
            btnEditRefinement.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            btnEditRefinement.BackColor = Color.FromArgb(249, 248, 247);
            btnEditRefinement.BackgroundImageLayout = ImageLayout.Center;
            btnEditRefinement.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnEditRefinement.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnEditRefinement.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnEditRefinement.FlatStyle = FlatStyle.Flat;
            btnEditRefinement.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnEditRefinement.Location = new Point(238, 496);
            btnEditRefinement.Name = "btnEditRefinement";
            btnEditRefinement.Size = new Size(18, 18);
            btnEditRefinement.TabIndex = 7;
            btnEditRefinement.UseVisualStyleBackColor = false;
            // 
            // btnAddRefinement
            // 
            btnAddRefinement.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            btnAddRefinement.BackColor = SystemColors.ControlLight;
            btnAddRefinement.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnAddRefinement.Location = new Point(20, 492);
            btnAddRefinement.Name = "btnAddRefinement";
            btnAddRefinement.Size = new Size(197, 25);
            btnAddRefinement.TabIndex = 6;
            btnAddRefinement.Text = "Add branches to topic";
            btnAddRefinement.UseVisualStyleBackColor = true;
            // 
            // lstAddRefinement
            // 
            lstAddRefinement.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            lstAddRefinement.FormattingEnabled = true;
            lstAddRefinement.Location = new Point(21, 276);
            lstAddRefinement.Name = "lstAddRefinement";
            lstAddRefinement.SelectionMode = SelectionMode.None;
            lstAddRefinement.Size = new Size(238, 212);
            lstAddRefinement.TabIndex = 5;
            // 
            // lblAddRefinementHeader
            // 
            lblAddRefinementHeader.AutoSize = true;
            lblAddRefinementHeader.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            lblAddRefinementHeader.Location = new Point(2, 228);
            lblAddRefinementHeader.Name = "lblAddRefinementHeader";
            lblAddRefinementHeader.Size = new Size(272, 13);
            lblAddRefinementHeader.TabIndex = 9;
            lblAddRefinementHeader.Text = "Zweige zur Verfeinerung von Ideen hinzufügen";
            // 
            // btnEditCategorization
            // 
            btnEditCategorization.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            btnEditCategorization.BackColor = Color.FromArgb(249, 248, 247);
            btnEditCategorization.BackgroundImageLayout = ImageLayout.Center;
            btnEditCategorization.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnEditCategorization.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnEditCategorization.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnEditCategorization.FlatStyle = FlatStyle.Flat;
            btnEditCategorization.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnEditCategorization.Location = new Point(238, 172);
            btnEditCategorization.Name = "btnEditCategorization";
            btnEditCategorization.Size = new Size(18, 18);
            btnEditCategorization.TabIndex = 3;
            btnEditCategorization.UseVisualStyleBackColor = false;
            // 
            // btnAddCategorization
            // 
            btnAddCategorization.BackColor = SystemColors.ControlLight;
            btnAddCategorization.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnAddCategorization.Location = new Point(20, 168);
            btnAddCategorization.Name = "btnAddCategorization";
            btnAddCategorization.Size = new Size(196, 25);
            btnAddCategorization.TabIndex = 2;
            btnAddCategorization.Text = "Add branches to map";
            btnAddCategorization.UseVisualStyleBackColor = true;
            // 
            // lstAddCategorization
            // 
            lstAddCategorization.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lstAddCategorization.FormattingEnabled = true;
            lstAddCategorization.Location = new Point(21, 55);
            lstAddCategorization.Name = "lstAddCategorization";
            lstAddCategorization.SelectionMode = SelectionMode.None;
            lstAddCategorization.Size = new Size(238, 108);
            lstAddCategorization.TabIndex = 1;
            // 
            // cboAddCategorization
            // 
            cboAddCategorization.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            cboAddCategorization.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAddCategorization.FormattingEnabled = true;
            cboAddCategorization.Location = new Point(21, 28);
            cboAddCategorization.Name = "cboAddCategorization";
            cboAddCategorization.Size = new Size(238, 21);
            cboAddCategorization.TabIndex = 0;
            // 
            // lblAddCategorizationHeader
            // 
            lblAddCategorizationHeader.AutoSize = true;
            lblAddCategorizationHeader.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            lblAddCategorizationHeader.Location = new Point(2, 7);
            lblAddCategorizationHeader.Name = "lblAddCategorizationHeader";
            lblAddCategorizationHeader.Size = new Size(272, 13);
            lblAddCategorizationHeader.TabIndex = 0;
            lblAddCategorizationHeader.Text = "Zweige zur Verfeinerung von Ideen hinzufügen";
            // 
            // lblAddCategorization
            // 
            lblAddCategorization.AutoSize = true;
            lblAddCategorization.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblAddCategorization.Location = new Point(9, 23);
            lblAddCategorization.MaximumSize = new Size(220, 0);
            lblAddCategorization.Name = "lblAddCategorization";
            lblAddCategorization.Size = new Size(139, 13);
            lblAddCategorization.TabIndex = 7;
            lblAddCategorization.Text = "Use to organize your ideas.";
            // 
            // pnlCard
            // 
            pnlCard.Controls.Add(lblInspirationSeparator);
            pnlCard.Controls.Add(lblChallengeSeparator);
            pnlCard.Controls.Add(btnInfo);
            pnlCard.Controls.Add(btnFavorite);
            pnlCard.Controls.Add(btnPreviousFavorite);
            pnlCard.Controls.Add(btnPrevious);
            pnlCard.Controls.Add(btnDetach);
            pnlCard.Controls.Add(btnNext);
            pnlCard.Controls.Add(lblInspirationCardHeader);
            pnlCard.Controls.Add(cboCardType);
            pnlCard.Controls.Add(lblChallengeCardHeader);
            pnlCard.Controls.Add(pnlCardVisual);
            pnlCard.Controls.Add(btnNextFavorite);
            pnlCard.Location = new Point(23, 261);
            pnlCard.MinimumSize = new Size(225, 315);
            pnlCard.Name = "pnlCard";
            pnlCard.Size = new Size(228, 346);
            pnlCard.TabIndex = 4;
            // 
            // lblInspirationSeparator
            // 
            lblInspirationSeparator.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lblInspirationSeparator.BorderStyle = BorderStyle.Fixed3D;
            lblInspirationSeparator.Location = new Point(8, 33);
            lblInspirationSeparator.Name = "lblInspirationSeparator";
            lblInspirationSeparator.Size = new Size(213, 2);
            lblInspirationSeparator.TabIndex = 21;
            lblInspirationSeparator.Text = "Label1";
            // 
            // lblChallengeSeparator
            // 
            lblChallengeSeparator.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lblChallengeSeparator.BorderStyle = BorderStyle.Fixed3D;
            lblChallengeSeparator.Location = new Point(8, 62);
            lblChallengeSeparator.Name = "lblChallengeSeparator";
            lblChallengeSeparator.Size = new Size(213, 2);
            lblChallengeSeparator.TabIndex = 20;
            lblChallengeSeparator.Text = "Label1";
            // 
            // btnInfo
            // 
            btnInfo.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            btnInfo.BackColor = Color.White;
            btnInfo.BackgroundImageLayout = ImageLayout.Center;
            btnInfo.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnInfo.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnInfo.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnInfo.FlatStyle = FlatStyle.Flat;
            btnInfo.Location = new Point(87, 304);
            btnInfo.Name = "btnInfo";
            btnInfo.Size = new Size(20, 20);
            btnInfo.TabIndex = 13;
            btnInfo.TabStop = false;
            btnInfo.UseVisualStyleBackColor = false;
            // 
            // btnFavorite
            // 
            btnFavorite.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            btnFavorite.BackColor = Color.White;
            btnFavorite.BackgroundImageLayout = ImageLayout.Center;
            btnFavorite.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnFavorite.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnFavorite.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnFavorite.FlatStyle = FlatStyle.Flat;
            btnFavorite.Location = new Point(122, 304);
            btnFavorite.Name = "btnFavorite";
            btnFavorite.Size = new Size(20, 20);
            btnFavorite.TabIndex = 12;
            btnFavorite.TabStop = false;
            btnFavorite.UseVisualStyleBackColor = false;
            // 
            // btnPreviousFavorite
            // 
            btnPreviousFavorite.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            btnPreviousFavorite.BackColor = Color.FromArgb(249, 248, 247);
            btnPreviousFavorite.BackgroundImageLayout = ImageLayout.Center;
            btnPreviousFavorite.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnPreviousFavorite.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnPreviousFavorite.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnPreviousFavorite.FlatStyle = FlatStyle.Flat;
            btnPreviousFavorite.Location = new Point(3, 268);
            btnPreviousFavorite.Name = "btnPreviousFavorite";
            btnPreviousFavorite.Size = new Size(18, 18);
            btnPreviousFavorite.TabIndex = 16;
            btnPreviousFavorite.TabStop = false;
            btnPreviousFavorite.UseVisualStyleBackColor = false;
            // 
            // btnPrevious
            // 
            btnPrevious.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            btnPrevious.BackColor = Color.FromArgb(249, 248, 247);
            btnPrevious.BackgroundImageLayout = ImageLayout.Center;
            btnPrevious.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnPrevious.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnPrevious.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnPrevious.FlatStyle = FlatStyle.Flat;
            btnPrevious.Location = new Point(4, 168);
            btnPrevious.Name = "btnPrevious";
            btnPrevious.Size = new Size(18, 18);
            btnPrevious.TabIndex = 4;
            btnPrevious.UseVisualStyleBackColor = false;
            // 
            // btnDetach
            // 
            btnDetach.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            btnDetach.BackColor = Color.FromArgb(249, 248, 247);
            btnDetach.BackgroundImageLayout = ImageLayout.Center;
            btnDetach.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnDetach.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnDetach.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnDetach.FlatStyle = FlatStyle.Flat;
            btnDetach.ForeColor = Color.Black;
            btnDetach.Location = new Point(199, 40);
            btnDetach.Name = "btnDetach";
            btnDetach.Size = new Size(18, 18);
            btnDetach.TabIndex = 5;
            btnDetach.TabStop = false;
            btnDetach.UseVisualStyleBackColor = false;
            // 
            // btnNext
            // 
            btnNext.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            btnNext.BackColor = Color.FromArgb(249, 248, 247);
            btnNext.BackgroundImageLayout = ImageLayout.Center;
            btnNext.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnNext.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnNext.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnNext.FlatStyle = FlatStyle.Flat;
            btnNext.Location = new Point(206, 168);
            btnNext.Name = "btnNext";
            btnNext.Size = new Size(18, 18);
            btnNext.TabIndex = 3;
            btnNext.UseVisualStyleBackColor = false;
            // 
            // lblInspirationCardHeader
            // 
            lblInspirationCardHeader.AutoSize = true;
            lblInspirationCardHeader.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            lblInspirationCardHeader.Location = new Point(10, 16);
            lblInspirationCardHeader.Name = "lblInspirationCardHeader";
            lblInspirationCardHeader.Size = new Size(102, 13);
            lblInspirationCardHeader.TabIndex = 4;
            lblInspirationCardHeader.Text = "Inspiration Cards";
            // 
            // cboCardType
            // 
            cboCardType.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCardType.FormattingEnabled = true;
            cboCardType.Location = new Point(23, 38);
            cboCardType.Name = "cboCardType";
            cboCardType.Size = new Size(177, 21);
            cboCardType.TabIndex = 3;
            cboCardType.TabStop = false;
            // 
            // lblChallengeCardHeader
            // 
            lblChallengeCardHeader.AutoSize = true;
            lblChallengeCardHeader.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            lblChallengeCardHeader.Location = new Point(12, 46);
            lblChallengeCardHeader.Name = "lblChallengeCardHeader";
            lblChallengeCardHeader.Size = new Size(162, 13);
            lblChallengeCardHeader.TabIndex = 0;
            lblChallengeCardHeader.Text = "Challenge Inspiration Cards";
            // 
            // pnlCardVisual
            // 
            pnlCardVisual.BackgroundImageLayout = ImageLayout.Stretch;
            pnlCardVisual.Controls.Add(txtPromptBig);
            pnlCardVisual.Controls.Add(txtWord);
            pnlCardVisual.Controls.Add(pbxImageSmall);
            pnlCardVisual.Controls.Add(txtPromptSmall);
            pnlCardVisual.Controls.Add(pbxImageBig);
            pnlCardVisual.Controls.Add(txtBacktext);
            pnlCardVisual.Location = new Point(23, 72);
            pnlCardVisual.Name = "pnlCardVisual";
            pnlCardVisual.Size = new Size(180, 220);
            pnlCardVisual.TabIndex = 19;
            // 
            // txtPromptBig
            // 
            txtPromptBig.BackColor = Color.White;
            txtPromptBig.BorderStyle = BorderStyle.None;
            txtPromptBig.ContextMenuStrip = mnuCard;
            txtPromptBig.Font = new Font("Calibri", 12f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            txtPromptBig.ForeColor = Color.FromArgb(0, 102, 153);
            txtPromptBig.Location = new Point(5, 5);
            txtPromptBig.MaxLength = 200;
            txtPromptBig.Multiline = true;
            txtPromptBig.Name = "txtPromptBig";
            txtPromptBig.ReadOnly = true;
            txtPromptBig.Size = new Size(170, 155);
            txtPromptBig.TabIndex = 17;
            txtPromptBig.TextAlign = HorizontalAlignment.Center;
            // 
            // mnuCard
            // 
            mnuCard.Items.AddRange(new ToolStripItem[] { EditCardToolStripMenuItem, DeleteCardToolStripMenuItem, ToolStripSeparator2, NewCardToolStripMenuItem, ToolStripSeparator1, SaveCardDeckToolStripMenuItem, LoadCardDeckToolStripMenuItem });
            mnuCard.Name = "mnuCard";
            mnuCard.Size = new Size(167, 126);
            // 
            // EditCardToolStripMenuItem
            // 
            EditCardToolStripMenuItem.Name = "EditCardToolStripMenuItem";
            EditCardToolStripMenuItem.Size = new Size(166, 22);
            EditCardToolStripMenuItem.Text = "Edit Card...";
            // 
            // DeleteCardToolStripMenuItem
            // 
            DeleteCardToolStripMenuItem.Name = "DeleteCardToolStripMenuItem";
            DeleteCardToolStripMenuItem.Size = new Size(166, 22);
            DeleteCardToolStripMenuItem.Text = "Delete Card";
            // 
            // ToolStripSeparator2
            // 
            ToolStripSeparator2.Name = "ToolStripSeparator2";
            ToolStripSeparator2.Size = new Size(163, 6);
            // 
            // NewCardToolStripMenuItem
            // 
            NewCardToolStripMenuItem.Name = "NewCardToolStripMenuItem";
            NewCardToolStripMenuItem.Size = new Size(166, 22);
            NewCardToolStripMenuItem.Text = "New Card...";
            // 
            // ToolStripSeparator1
            // 
            ToolStripSeparator1.Name = "ToolStripSeparator1";
            ToolStripSeparator1.Size = new Size(163, 6);
            // 
            // SaveCardDeckToolStripMenuItem
            // 
            SaveCardDeckToolStripMenuItem.Name = "SaveCardDeckToolStripMenuItem";
            SaveCardDeckToolStripMenuItem.Size = new Size(166, 22);
            SaveCardDeckToolStripMenuItem.Text = "Save Card Deck...";
            // 
            // LoadCardDeckToolStripMenuItem
            // 
            LoadCardDeckToolStripMenuItem.Name = "LoadCardDeckToolStripMenuItem";
            LoadCardDeckToolStripMenuItem.Size = new Size(166, 22);
            LoadCardDeckToolStripMenuItem.Text = "Load Card Deck...";
            // 
            // txtWord
            // 
            txtWord.BackColor = Color.White;
            txtWord.BorderStyle = BorderStyle.None;
            txtWord.ContextMenuStrip = mnuCard;
            txtWord.Font = new Font("Calibri", 15.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            txtWord.ForeColor = Color.FromArgb(0, 102, 153);
            txtWord.Location = new Point(5, 90);
            txtWord.MaxLength = 30;
            txtWord.Multiline = true;
            txtWord.Name = "txtWord";
            txtWord.ReadOnly = true;
            txtWord.Size = new Size(170, 80);
            txtWord.TabIndex = 18;
            txtWord.TabStop = false;
            txtWord.TextAlign = HorizontalAlignment.Center;
            // 
            // pbxImageSmall
            // 
            pbxImageSmall.BackColor = Color.White;
            pbxImageSmall.Enabled = false;
            pbxImageSmall.Location = new Point(65, 165);
            pbxImageSmall.Name = "pbxImageSmall";
            pbxImageSmall.Size = new Size(50, 50);
            pbxImageSmall.SizeMode = PictureBoxSizeMode.StretchImage;
            pbxImageSmall.TabIndex = 2;
            pbxImageSmall.TabStop = false;
            // 
            // txtPromptSmall
            // 
            txtPromptSmall.BackColor = Color.White;
            txtPromptSmall.BorderStyle = BorderStyle.None;
            txtPromptSmall.ContextMenuStrip = mnuCard;
            txtPromptSmall.Font = new Font("Calibri", 9f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            txtPromptSmall.ForeColor = Color.FromArgb(0, 102, 153);
            txtPromptSmall.Location = new Point(5, 5);
            txtPromptSmall.MaxLength = 125;
            txtPromptSmall.Multiline = true;
            txtPromptSmall.Name = "txtPromptSmall";
            txtPromptSmall.ReadOnly = true;
            txtPromptSmall.Size = new Size(170, 65);
            txtPromptSmall.TabIndex = 19;
            txtPromptSmall.TabStop = false;
            txtPromptSmall.TextAlign = HorizontalAlignment.Center;
            // 
            // pbxImageBig
            // 
            pbxImageBig.BackColor = Color.White;
            pbxImageBig.Enabled = false;
            pbxImageBig.Location = new Point(20, 75);
            pbxImageBig.Name = "pbxImageBig";
            pbxImageBig.Size = new Size(140, 140);
            pbxImageBig.SizeMode = PictureBoxSizeMode.StretchImage;
            pbxImageBig.TabIndex = 20;
            pbxImageBig.TabStop = false;
            // 
            // txtBacktext
            // 
            txtBacktext.BackColor = Color.White;
            txtBacktext.BorderStyle = BorderStyle.None;
            txtBacktext.ContextMenuStrip = mnuCard;
            txtBacktext.Font = new Font("Calibri", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            txtBacktext.ForeColor = Color.FromArgb(64, 64, 64);
            txtBacktext.Location = new Point(5, 5);
            txtBacktext.Multiline = true;
            txtBacktext.Name = "txtBacktext";
            txtBacktext.ReadOnly = true;
            txtBacktext.ScrollBars = ScrollBars.Horizontal;
            txtBacktext.Size = new Size(170, 210);
            txtBacktext.TabIndex = 18;
            txtBacktext.TextAlign = HorizontalAlignment.Center;
            // 
            // btnNextFavorite
            // 
            btnNextFavorite.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            btnNextFavorite.BackColor = Color.FromArgb(249, 248, 247);
            btnNextFavorite.BackgroundImageLayout = ImageLayout.Center;
            btnNextFavorite.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            btnNextFavorite.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            btnNextFavorite.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            btnNextFavorite.FlatStyle = FlatStyle.Flat;
            btnNextFavorite.Location = new Point(206, 268);
            btnNextFavorite.Name = "btnNextFavorite";
            btnNextFavorite.Size = new Size(18, 18);
            btnNextFavorite.TabIndex = 13;
            btnNextFavorite.TabStop = false;
            btnNextFavorite.UseVisualStyleBackColor = false;
            // 
            // fdlgLoadCards
            // 
            fdlgLoadCards.DefaultExt = "mmbd";
            fdlgLoadCards.FileName = "*.mmbd";
            fdlgLoadCards.Title = "Brainstorm - Open Deck of Cards";
            // 
            // fdlgSaveCards
            // 
            fdlgSaveCards.DefaultExt = "mmbd";
            fdlgSaveCards.Title = "Brainstorm - Save Deck of Cards";
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(249, 248, 247);
            ClientSize = new Size(280, 610);
            Controls.Add(btnCategorizeNRefine);
            Controls.Add(btnGenerateIdeas);
            Controls.Add(btnDefineChallenge);
            Controls.Add(pnlCard);
            Controls.Add(pnlDefineChallenge);
            Controls.Add(pnlGenerateIdeas);
            Controls.Add(pnlCategorizeNRefine);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            MinimumSize = new Size(280, 0);
            Name = "MainForm";
            Text = "nna";
            pnlGenerateIdeas.ResumeLayout(false);
            pnlDefineChallenge.ResumeLayout(false);
            pnlCategorizeNRefine.ResumeLayout(false);
            pnlCategorizeNRefine.PerformLayout();
            pnlCard.ResumeLayout(false);
            pnlCard.PerformLayout();
            pnlCardVisual.ResumeLayout(false);
            pnlCardVisual.PerformLayout();
            mnuCard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pbxImageSmall).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbxImageBig).EndInit();
            ResumeLayout(false);
        }

        private Button _btnDefineChallenge;

        internal virtual Button btnDefineChallenge
        {
            get
            {
                return _btnDefineChallenge;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnDefineChallenge_Click;
                Button tmp = _btnDefineChallenge;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnDefineChallenge = value;
                tmp = _btnDefineChallenge;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnGenerateIdeas;

        internal virtual Button btnGenerateIdeas
        {
            get
            {
                return _btnGenerateIdeas;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnGenerateIdeas_Click;
                Button tmp = _btnGenerateIdeas;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnGenerateIdeas = value;
                tmp = _btnGenerateIdeas;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnCategorizeNRefine;

        internal virtual Button btnCategorizeNRefine
        {
            get
            {
                return _btnCategorizeNRefine;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnCategorizeNRefine_Click;
                Button tmp = _btnCategorizeNRefine;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnCategorizeNRefine = value;
                tmp = _btnCategorizeNRefine;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Panel _pnlGenerateIdeas;

        internal virtual Panel pnlGenerateIdeas
        {
            get
            {
                return _pnlGenerateIdeas;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                PaintEventHandler handlerValue = pnlGenerateIdeas_Paint;
                Panel tmp = _pnlGenerateIdeas;
                if (tmp != null)
                {
                    tmp.Paint -= handlerValue;
                }

                _pnlGenerateIdeas = value;
                tmp = _pnlGenerateIdeas;
                if (tmp != null)
                {
                    tmp.Paint += handlerValue;
                }
            }
        }

        private Panel _pnlCard;

        internal virtual Panel pnlCard
        {
            get
            {
                return _pnlCard;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                PaintEventHandler handlerValue = pnlCard_Paint;
                Panel tmp = _pnlCard;
                if (tmp != null)
                {
                    tmp.Paint -= handlerValue;
                }

                _pnlCard = value;
                tmp = _pnlCard;
                if (tmp != null)
                {
                    tmp.Paint += handlerValue;
                }
            }
        }

        private Button _btnFocusOnSelectedChallenge;

        internal virtual Button btnFocusOnSelectedChallenge
        {
            get
            {
                return _btnFocusOnSelectedChallenge;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnFocusOnSelectedChallenge_Click;
                Button tmp = _btnFocusOnSelectedChallenge;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnFocusOnSelectedChallenge = value;
                tmp = _btnFocusOnSelectedChallenge;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnPredefinedChallenges;

        internal virtual Button btnPredefinedChallenges
        {
            get
            {
                return _btnPredefinedChallenges;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnPredefinedChallenges_Click;
                Button tmp = _btnPredefinedChallenges;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnPredefinedChallenges = value;
                tmp = _btnPredefinedChallenges;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnCustomChallenges;

        internal virtual Button btnCustomChallenges
        {
            get
            {
                return _btnCustomChallenges;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnCustomChallenges_Click;
                Button tmp = _btnCustomChallenges;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnCustomChallenges = value;
                tmp = _btnCustomChallenges;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Label _lblChallengeCardHeader;

        internal virtual Label lblChallengeCardHeader
        {
            get
            {
                return _lblChallengeCardHeader;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblChallengeCardHeader = value;
            }
        }

        private PictureBox _pbxImageSmall;

        internal virtual PictureBox pbxImageSmall
        {
            get
            {
                return _pbxImageSmall;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnInfo_Click;
                MouseEventHandler handlerValue1 = pbxImageSmall_MouseDown;
                PictureBox tmp = _pbxImageSmall;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                    tmp.MouseDown -= handlerValue1;
                }

                _pbxImageSmall = value;
                tmp = _pbxImageSmall;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                    tmp.MouseDown += handlerValue1;
                }
            }
        }

        private Panel _pnlDefineChallenge;

        internal virtual Panel pnlDefineChallenge
        {
            get
            {
                return _pnlDefineChallenge;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                PaintEventHandler handlerValue = pnlDefineChallenge_Paint;
                Panel tmp = _pnlDefineChallenge;
                if (tmp != null)
                {
                    tmp.Paint -= handlerValue;
                }

                _pnlDefineChallenge = value;
                tmp = _pnlDefineChallenge;
                if (tmp != null)
                {
                    tmp.Paint += handlerValue;
                }
            }
        }

        private Button _btnEnterIdeas;

        internal virtual Button btnEnterIdeas
        {
            get
            {
                return _btnEnterIdeas;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnEnterIdeas_Click;
                Button tmp = _btnEnterIdeas;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnEnterIdeas = value;
                tmp = _btnEnterIdeas;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Panel _pnlCategorizeNRefine;

        internal virtual Panel pnlCategorizeNRefine
        {
            get
            {
                return _pnlCategorizeNRefine;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                PaintEventHandler handlerValue = pnlCategorizeNRefine_Paint;
                Panel tmp = _pnlCategorizeNRefine;
                if (tmp != null)
                {
                    tmp.Paint -= handlerValue;
                }

                _pnlCategorizeNRefine = value;
                tmp = _pnlCategorizeNRefine;
                if (tmp != null)
                {
                    tmp.Paint += handlerValue;
                }
            }
        }

        private Button _btnAddCategorization;

        internal virtual Button btnAddCategorization
        {
            get
            {
                return _btnAddCategorization;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnAddCategorization_Click;
                Button tmp = _btnAddCategorization;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnAddCategorization = value;
                tmp = _btnAddCategorization;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private ListBox _lstAddCategorization;

        internal virtual ListBox lstAddCategorization
        {
            get
            {
                return _lstAddCategorization;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lstAddCategorization = value;
            }
        }

        private ComboBox _cboAddCategorization;

        internal virtual ComboBox cboAddCategorization
        {
            get
            {
                return _cboAddCategorization;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = cboAddCategorization_SelectedIndexChanged;
                ComboBox tmp = _cboAddCategorization;
                if (tmp != null)
                {
                    tmp.SelectedIndexChanged -= handlerValue;
                }

                _cboAddCategorization = value;
                tmp = _cboAddCategorization;
                if (tmp != null)
                {
                    tmp.SelectedIndexChanged += handlerValue;
                }
            }
        }

        private Label _lblAddCategorizationHeader;

        internal virtual Label lblAddCategorizationHeader
        {
            get
            {
                return _lblAddCategorizationHeader;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblAddCategorizationHeader = value;
            }
        }

        private ComboBox _cboCardType;

        internal virtual ComboBox cboCardType
        {
            get
            {
                return _cboCardType;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = cboCardType_SelectedIndexChanged;
                ComboBox tmp = _cboCardType;
                if (tmp != null)
                {
                    tmp.SelectedIndexChanged -= handlerValue;
                }

                _cboCardType = value;
                tmp = _cboCardType;
                if (tmp != null)
                {
                    tmp.SelectedIndexChanged += handlerValue;
                }
            }
        }

        private Label _lblAddRefinement;

        internal virtual Label lblAddRefinement
        {
            get
            {
                return _lblAddRefinement;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblAddRefinement = value;
            }
        }

        private Button _btnEditRefinement;

        internal virtual Button btnEditRefinement
        {
            get
            {
                return _btnEditRefinement;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnEditRefinement_Click;
                Button tmp = _btnEditRefinement;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnEditRefinement = value;
                tmp = _btnEditRefinement;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnAddRefinement;

        internal virtual Button btnAddRefinement
        {
            get
            {
                return _btnAddRefinement;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnAddRefinement_Click;
                Button tmp = _btnAddRefinement;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnAddRefinement = value;
                tmp = _btnAddRefinement;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private ListBox _lstAddRefinement;

        internal virtual ListBox lstAddRefinement
        {
            get
            {
                return _lstAddRefinement;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lstAddRefinement = value;
            }
        }

        private ComboBox _cboAddRefinement;

        internal virtual ComboBox cboAddRefinement
        {
            get
            {
                return _cboAddRefinement;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = cboAddRefinement_SelectedIndexChanged;
                ComboBox tmp = _cboAddRefinement;
                if (tmp != null)
                {
                    tmp.SelectedIndexChanged -= handlerValue;
                }

                _cboAddRefinement = value;
                tmp = _cboAddRefinement;
                if (tmp != null)
                {
                    tmp.SelectedIndexChanged += handlerValue;
                }
            }
        }

        private Label _lblAddRefinementHeader;

        internal virtual Label lblAddRefinementHeader
        {
            get
            {
                return _lblAddRefinementHeader;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblAddRefinementHeader = value;
            }
        }

        private Label _lblAddCategorization;

        internal virtual Label lblAddCategorization
        {
            get
            {
                return _lblAddCategorization;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblAddCategorization = value;
            }
        }

        private Button _btnEditCategorization;

        internal virtual Button btnEditCategorization
        {
            get
            {
                return _btnEditCategorization;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnEditCategorization_Click;
                Button tmp = _btnEditCategorization;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnEditCategorization = value;
                tmp = _btnEditCategorization;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Label _lblInspirationCardHeader;

        internal virtual Label lblInspirationCardHeader
        {
            get
            {
                return _lblInspirationCardHeader;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblInspirationCardHeader = value;
            }
        }

        private Button _btnDetach;

        internal virtual Button btnDetach
        {
            get
            {
                return _btnDetach;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnDetach_Click;
                Button tmp = _btnDetach;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnDetach = value;
                tmp = _btnDetach;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnNextFavorite;

        internal virtual Button btnNextFavorite
        {
            get
            {
                return _btnNextFavorite;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnNextFavorite_Click;
                Button tmp = _btnNextFavorite;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnNextFavorite = value;
                tmp = _btnNextFavorite;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnPrevious;

        internal virtual Button btnPrevious
        {
            get
            {
                return _btnPrevious;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnPrevious_Click;
                Button tmp = _btnPrevious;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnPrevious = value;
                tmp = _btnPrevious;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnNext;

        internal virtual Button btnNext
        {
            get
            {
                return _btnNext;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnNext_Click;
                Button tmp = _btnNext;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnNext = value;
                tmp = _btnNext;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnPreviousFavorite;

        internal virtual Button btnPreviousFavorite
        {
            get
            {
                return _btnPreviousFavorite;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnPreviousFavorite_Click;
                Button tmp = _btnPreviousFavorite;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnPreviousFavorite = value;
                tmp = _btnPreviousFavorite;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnFavorite;

        internal virtual Button btnFavorite
        {
            get
            {
                return _btnFavorite;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnFavorite_Click;
                Button tmp = _btnFavorite;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnFavorite = value;
                tmp = _btnFavorite;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private Button _btnInfo;

        internal virtual Button btnInfo
        {
            get
            {
                return _btnInfo;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnInfo_Click;
                Button tmp = _btnInfo;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _btnInfo = value;
                tmp = _btnInfo;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private ContextMenuStrip _mnuCard;

        internal virtual ContextMenuStrip mnuCard
        {
            get
            {
                return _mnuCard;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _mnuCard = value;
            }
        }

        private ToolStripMenuItem _NewCardToolStripMenuItem;

        internal virtual ToolStripMenuItem NewCardToolStripMenuItem
        {
            get
            {
                return _NewCardToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = NewCardToolStripMenuItem_Click;
                ToolStripMenuItem tmp = _NewCardToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _NewCardToolStripMenuItem = value;
                tmp = _NewCardToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private ToolStripMenuItem _SaveCardDeckToolStripMenuItem;

        internal virtual ToolStripMenuItem SaveCardDeckToolStripMenuItem
        {
            get
            {
                return _SaveCardDeckToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = SaveCardDeckToolStripMenuItem_Click;
                ToolStripMenuItem tmp = _SaveCardDeckToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _SaveCardDeckToolStripMenuItem = value;
                tmp = _SaveCardDeckToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private ToolStripMenuItem _LoadCardDeckToolStripMenuItem;

        internal virtual ToolStripMenuItem LoadCardDeckToolStripMenuItem
        {
            get
            {
                return _LoadCardDeckToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = LoadCardDeckToolStripMenuItem_Click;
                ToolStripMenuItem tmp = _LoadCardDeckToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _LoadCardDeckToolStripMenuItem = value;
                tmp = _LoadCardDeckToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private OpenFileDialog _fdlgLoadCards;

        internal virtual OpenFileDialog fdlgLoadCards
        {
            get
            {
                return _fdlgLoadCards;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _fdlgLoadCards = value;
            }
        }

        private SaveFileDialog _fdlgSaveCards;

        internal virtual SaveFileDialog fdlgSaveCards
        {
            get
            {
                return _fdlgSaveCards;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _fdlgSaveCards = value;
            }
        }

        private ToolStripSeparator _ToolStripSeparator1;

        internal virtual ToolStripSeparator ToolStripSeparator1
        {
            get
            {
                return _ToolStripSeparator1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator1 = value;
            }
        }

        private TextBox _txtPromptBig;

        internal virtual TextBox txtPromptBig
        {
            get
            {
                return _txtPromptBig;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnInfo_Click;
                MouseEventHandler handlerValue1 = pnlCardVisual_MouseDown;
                TextBox tmp = _txtPromptBig;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                    tmp.MouseDown -= handlerValue1;
                }

                _txtPromptBig = value;
                tmp = _txtPromptBig;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                    tmp.MouseDown += handlerValue1;
                }
            }
        }

        private TextBox _txtWord;

        internal virtual TextBox txtWord
        {
            get
            {
                return _txtWord;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnInfo_Click;
                MouseEventHandler handlerValue1 = pnlCardVisual_MouseDown;
                TextBox tmp = _txtWord;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                    tmp.MouseDown -= handlerValue1;
                }

                _txtWord = value;
                tmp = _txtWord;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                    tmp.MouseDown += handlerValue1;
                }
            }
        }

        private Panel _pnlCardVisual;

        internal virtual Panel pnlCardVisual
        {
            get
            {
                return _pnlCardVisual;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                MouseEventHandler handlerValue = pnlCardVisual_MouseDown;
                EventHandler handlerValue1 = pnlCardVisual_MouseHover;
                EventHandler handlerValue2 = pnlCardVisual_MouseLeave;
                Panel tmp = _pnlCardVisual;
                if (tmp != null)
                {
                    tmp.MouseDown -= handlerValue;
                    tmp.MouseHover -= handlerValue1;
                    tmp.MouseLeave -= handlerValue2;
                }

                _pnlCardVisual = value;
                tmp = _pnlCardVisual;
                if (tmp != null)
                {
                    tmp.MouseDown += handlerValue;
                    tmp.MouseHover += handlerValue1;
                    tmp.MouseLeave += handlerValue2;
                }
            }
        }

        private TextBox _txtBacktext;

        internal virtual TextBox txtBacktext
        {
            get
            {
                return _txtBacktext;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnInfo_Click;
                EventHandler handlerValue1 = txtBacktext_Click;
                MouseEventHandler handlerValue2 = pnlCardVisual_MouseDown;
                TextBox tmp = _txtBacktext;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                    tmp.Click -= handlerValue1;
                    tmp.MouseDown -= handlerValue2;
                }

                _txtBacktext = value;
                tmp = _txtBacktext;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                    tmp.Click += handlerValue1;
                    tmp.MouseDown += handlerValue2;
                }
            }
        }

        private PictureBox _pbxImageBig;

        internal virtual PictureBox pbxImageBig
        {
            get
            {
                return _pbxImageBig;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnInfo_Click;
                MouseEventHandler handlerValue1 = pbxImageBig_MouseDown;
                PictureBox tmp = _pbxImageBig;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                    tmp.MouseDown -= handlerValue1;
                }

                _pbxImageBig = value;
                tmp = _pbxImageBig;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                    tmp.MouseDown += handlerValue1;
                }
            }
        }

        private TextBox _txtPromptSmall;

        internal virtual TextBox txtPromptSmall
        {
            get
            {
                return _txtPromptSmall;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = btnInfo_Click;
                MouseEventHandler handlerValue1 = pnlCardVisual_MouseDown;
                TextBox tmp = _txtPromptSmall;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                    tmp.MouseDown -= handlerValue1;
                }

                _txtPromptSmall = value;
                tmp = _txtPromptSmall;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                    tmp.MouseDown += handlerValue1;
                }
            }
        }

        private ToolStripMenuItem _EditCardToolStripMenuItem;

        internal virtual ToolStripMenuItem EditCardToolStripMenuItem
        {
            get
            {
                return _EditCardToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = EditCardToolStripMenuItem_Click;
                ToolStripMenuItem tmp = _EditCardToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _EditCardToolStripMenuItem = value;
                tmp = _EditCardToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private ToolStripMenuItem _DeleteCardToolStripMenuItem;

        internal virtual ToolStripMenuItem DeleteCardToolStripMenuItem
        {
            get
            {
                return _DeleteCardToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handlerValue = DeleteCardToolStripMenuItem_Click;
                ToolStripMenuItem tmp = _DeleteCardToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click -= handlerValue;
                }

                _DeleteCardToolStripMenuItem = value;
                tmp = _DeleteCardToolStripMenuItem;
                if (tmp != null)
                {
                    tmp.Click += handlerValue;
                }
            }
        }

        private ToolStripSeparator _ToolStripSeparator2;

        internal virtual ToolStripSeparator ToolStripSeparator2
        {
            get
            {
                return _ToolStripSeparator2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator2 = value;
            }
        }

        private RichTextBox _lblDefineChallenge;

        internal virtual RichTextBox lblDefineChallenge
        {
            get
            {
                return _lblDefineChallenge;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblDefineChallenge = value;
            }
        }

        private RichTextBox _lblGenerateIdeas;

        internal virtual RichTextBox lblGenerateIdeas
        {
            get
            {
                return _lblGenerateIdeas;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblGenerateIdeas = value;
            }
        }

        private Label _lblInspirationSeparator;

        internal virtual Label lblInspirationSeparator
        {
            get
            {
                return _lblInspirationSeparator;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblInspirationSeparator = value;
            }
        }

        private Label _lblChallengeSeparator;

        internal virtual Label lblChallengeSeparator
        {
            get
            {
                return _lblChallengeSeparator;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblChallengeSeparator = value;
            }
        }

        private ToolTip _ttipMainForm;

        internal virtual ToolTip ttipMainForm
        {
            get
            {
                return _ttipMainForm;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ttipMainForm = value;
            }
        }
    }
}
