using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Elnerex.MmBrainstormAddIn
{
    [DesignerGenerated()]
    public partial class frmCard : System.Windows.Forms.Form
    {

        // Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Wird vom Windows Form-Designer benötigt.
        private System.ComponentModel.IContainer components;

        // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich.
        // Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
        // Das Bearbeiten mit dem Code-Editor ist nicht möglich.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuCard = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.EditCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.NewCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.SaveCardDeckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LoadCardDeckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EditCardToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteCardToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.NewCardToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveCardDeckToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.LoadCardDeckToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlCard = new System.Windows.Forms.Panel();
            this.btnChangeSize = new System.Windows.Forms.Button();
            this.btnInfo = new System.Windows.Forms.Button();
            this.btnFavorite = new System.Windows.Forms.Button();
            this.lblChallengeSeparator = new System.Windows.Forms.Label();
            this.lblInspirationSeparator = new System.Windows.Forms.Label();
            this.btnPreviousFavorite = new System.Windows.Forms.Button();
            this.btnPrevious = new System.Windows.Forms.Button();
            this.btnNextFavorite = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.lblInspirationCardHeader = new System.Windows.Forms.Label();
            this.cboCardType = new System.Windows.Forms.ComboBox();
            this.lblChallengeCardHeader = new System.Windows.Forms.Label();
            this.pnlCardVisual = new System.Windows.Forms.Panel();
            this.txtPromptBig = new System.Windows.Forms.TextBox();
            this.pbxImageSmall = new System.Windows.Forms.PictureBox();
            this.pbxImageBig = new System.Windows.Forms.PictureBox();
            this.txtWord = new System.Windows.Forms.TextBox();
            this.txtPromptSmall = new System.Windows.Forms.TextBox();
            this.txtBacktext = new System.Windows.Forms.TextBox();
            this.pnlBack = new System.Windows.Forms.Panel();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ttipCard = new System.Windows.Forms.ToolTip(this.components);
            this.mnuCard.SuspendLayout();
            this.pnlCard.SuspendLayout();
            this.pnlCardVisual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxImageSmall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxImageBig)).BeginInit();
            this.SuspendLayout();
            // 
            // mnuCard
            // 
            this.mnuCard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.EditCardToolStripMenuItem, this.DeleteCardToolStripMenuItem, this.ToolStripSeparator3, this.NewCardToolStripMenuItem, this.ToolStripSeparator4, this.SaveCardDeckToolStripMenuItem, this.LoadCardDeckToolStripMenuItem });
            this.mnuCard.Name = "mnuCard";
            this.mnuCard.Size = new System.Drawing.Size(160, 126);
            // 
            // EditCardToolStripMenuItem
            // 
            this.EditCardToolStripMenuItem.Name = "EditCardToolStripMenuItem";
            this.EditCardToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.EditCardToolStripMenuItem.Text = "Edit Card";
            // 
            // DeleteCardToolStripMenuItem
            // 
            this.DeleteCardToolStripMenuItem.Name = "DeleteCardToolStripMenuItem";
            this.DeleteCardToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.DeleteCardToolStripMenuItem.Text = "Delete card";
            // 
            // ToolStripSeparator3
            // 
            this.ToolStripSeparator3.Name = "ToolStripSeparator3";
            this.ToolStripSeparator3.Size = new System.Drawing.Size(156, 6);
            // 
            // NewCardToolStripMenuItem
            // 
            this.NewCardToolStripMenuItem.Name = "NewCardToolStripMenuItem";
            this.NewCardToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.NewCardToolStripMenuItem.Text = "New card...";
            // 
            // ToolStripSeparator4
            // 
            this.ToolStripSeparator4.Name = "ToolStripSeparator4";
            this.ToolStripSeparator4.Size = new System.Drawing.Size(156, 6);
            // 
            // SaveCardDeckToolStripMenuItem
            // 
            this.SaveCardDeckToolStripMenuItem.Name = "SaveCardDeckToolStripMenuItem";
            this.SaveCardDeckToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.SaveCardDeckToolStripMenuItem.Text = "Save card deck...";
            // 
            // LoadCardDeckToolStripMenuItem
            // 
            this.LoadCardDeckToolStripMenuItem.Name = "LoadCardDeckToolStripMenuItem";
            this.LoadCardDeckToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.LoadCardDeckToolStripMenuItem.Text = "Load card deck...";
            // 
            // EditCardToolStripMenuItem2
            // 
            this.EditCardToolStripMenuItem2.Name = "EditCardToolStripMenuItem2";
            this.EditCardToolStripMenuItem2.Size = new System.Drawing.Size(166, 22);
            this.EditCardToolStripMenuItem2.Text = "Edit Card...";
            // 
            // DeleteCardToolStripMenuItem2
            // 
            this.DeleteCardToolStripMenuItem2.Name = "DeleteCardToolStripMenuItem2";
            this.DeleteCardToolStripMenuItem2.Size = new System.Drawing.Size(166, 22);
            this.DeleteCardToolStripMenuItem2.Text = "Delete Card";
            // 
            // NewCardToolStripMenuItem2
            // 
            this.NewCardToolStripMenuItem2.Name = "NewCardToolStripMenuItem2";
            this.NewCardToolStripMenuItem2.Size = new System.Drawing.Size(166, 22);
            this.NewCardToolStripMenuItem2.Text = "New Card...";
            // 
            // SaveCardDeckToolStripMenuItem2
            // 
            this.SaveCardDeckToolStripMenuItem2.Name = "SaveCardDeckToolStripMenuItem2";
            this.SaveCardDeckToolStripMenuItem2.Size = new System.Drawing.Size(166, 22);
            this.SaveCardDeckToolStripMenuItem2.Text = "Save Card Deck...";
            // 
            // LoadCardDeckToolStripMenuItem2
            // 
            this.LoadCardDeckToolStripMenuItem2.Name = "LoadCardDeckToolStripMenuItem2";
            this.LoadCardDeckToolStripMenuItem2.Size = new System.Drawing.Size(166, 22);
            this.LoadCardDeckToolStripMenuItem2.Text = "Load Card Deck...";
            // 
            // pnlCard
            // 
            this.pnlCard.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.pnlCard.BackColor = Color.FromArgb(249, 248, 247);
            this.pnlCard.Controls.Add(this.btnChangeSize);
            this.pnlCard.Controls.Add(this.btnInfo);
            this.pnlCard.Controls.Add(this.btnFavorite);
            this.pnlCard.Controls.Add(this.lblChallengeSeparator);
            this.pnlCard.Controls.Add(this.lblInspirationSeparator);
            this.pnlCard.Controls.Add(this.btnPreviousFavorite);
            this.pnlCard.Controls.Add(this.btnPrevious);
            this.pnlCard.Controls.Add(this.btnNextFavorite);
            this.pnlCard.Controls.Add(this.btnNext);
            this.pnlCard.Controls.Add(this.lblInspirationCardHeader);
            this.pnlCard.Controls.Add(this.cboCardType);
            this.pnlCard.Controls.Add(this.lblChallengeCardHeader);
            this.pnlCard.Controls.Add(this.pnlCardVisual);
            this.pnlCard.Location = new System.Drawing.Point(2, 3);
            this.pnlCard.Name = "pnlCard";
            this.pnlCard.Size = new System.Drawing.Size(351, 485);
            this.pnlCard.TabIndex = 6;
            // 
            // btnChangeSize
            // 
            this.btnChangeSize.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnChangeSize.BackColor = Color.FromArgb(249, 248, 247);
            this.btnChangeSize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnChangeSize.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            this.btnChangeSize.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            this.btnChangeSize.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            this.btnChangeSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            this.btnChangeSize.Location = new System.Drawing.Point(326, 9);
            this.btnChangeSize.Name = "btnChangeSize";
            this.btnChangeSize.Size = new System.Drawing.Size(18, 18);
            this.btnChangeSize.TabIndex = 20;
            this.btnChangeSize.TabStop = false;
            this.btnChangeSize.UseVisualStyleBackColor = false;
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnInfo.BackColor = System.Drawing.Color.White;
            this.btnInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnInfo.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnInfo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.btnInfo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.btnInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInfo.Location = new System.Drawing.Point(144, 449);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(18, 18);
            this.btnInfo.TabIndex = 13;
            this.btnInfo.TabStop = false;
            this.btnInfo.UseVisualStyleBackColor = false;
            // 
            // btnFavorite
            // 
            this.btnFavorite.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnFavorite.BackColor = System.Drawing.Color.White;
            this.btnFavorite.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnFavorite.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnFavorite.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.btnFavorite.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.btnFavorite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFavorite.Location = new System.Drawing.Point(184, 448);
            this.btnFavorite.Name = "btnFavorite";
            this.btnFavorite.Size = new System.Drawing.Size(18, 18);
            this.btnFavorite.TabIndex = 12;
            this.btnFavorite.TabStop = false;
            this.btnFavorite.UseVisualStyleBackColor = false;
            // 
            // lblChallengeSeparator
            // 
            this.lblChallengeSeparator.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lblChallengeSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblChallengeSeparator.Location = new System.Drawing.Point(16, 65);
            this.lblChallengeSeparator.Name = "lblChallengeSeparator";
            this.lblChallengeSeparator.Size = new System.Drawing.Size(320, 2);
            this.lblChallengeSeparator.TabIndex = 23;
            this.lblChallengeSeparator.Text = "Label1";
            // 
            // lblInspirationSeparator
            // 
            this.lblInspirationSeparator.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lblInspirationSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblInspirationSeparator.Location = new System.Drawing.Point(16, 32);
            this.lblInspirationSeparator.Name = "lblInspirationSeparator";
            this.lblInspirationSeparator.Size = new System.Drawing.Size(320, 2);
            this.lblInspirationSeparator.TabIndex = 22;
            this.lblInspirationSeparator.Text = "Label1";
            // 
            // btnPreviousFavorite
            // 
            this.btnPreviousFavorite.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.btnPreviousFavorite.BackColor = Color.FromArgb(249, 248, 247);
            this.btnPreviousFavorite.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnPreviousFavorite.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            this.btnPreviousFavorite.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            this.btnPreviousFavorite.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            this.btnPreviousFavorite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPreviousFavorite.Location = new System.Drawing.Point(2, 404);
            this.btnPreviousFavorite.Name = "btnPreviousFavorite";
            this.btnPreviousFavorite.Size = new System.Drawing.Size(18, 18);
            this.btnPreviousFavorite.TabIndex = 16;
            this.btnPreviousFavorite.TabStop = false;
            this.btnPreviousFavorite.UseVisualStyleBackColor = false;
            // 
            // btnPrevious
            // 
            this.btnPrevious.BackColor = Color.FromArgb(249, 248, 247);
            this.btnPrevious.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnPrevious.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            this.btnPrevious.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            this.btnPrevious.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            this.btnPrevious.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrevious.Location = new System.Drawing.Point(6, 236);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(18, 18);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.UseVisualStyleBackColor = false;
            // 
            // btnNextFavorite
            // 
            this.btnNextFavorite.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnNextFavorite.BackColor = Color.FromArgb(249, 248, 247);
            this.btnNextFavorite.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnNextFavorite.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            this.btnNextFavorite.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            this.btnNextFavorite.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            this.btnNextFavorite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNextFavorite.Location = new System.Drawing.Point(328, 404);
            this.btnNextFavorite.Name = "btnNextFavorite";
            this.btnNextFavorite.Size = new System.Drawing.Size(18, 18);
            this.btnNextFavorite.TabIndex = 13;
            this.btnNextFavorite.TabStop = false;
            this.btnNextFavorite.UseVisualStyleBackColor = false;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnNext.BackColor = Color.FromArgb(249, 248, 247);
            this.btnNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnNext.FlatAppearance.BorderColor = Color.FromArgb(249, 248, 247);
            this.btnNext.FlatAppearance.MouseDownBackColor = Color.FromArgb(249, 248, 247);
            this.btnNext.FlatAppearance.MouseOverBackColor = Color.FromArgb(249, 248, 247);
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNext.Location = new System.Drawing.Point(328, 236);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(18, 18);
            this.btnNext.TabIndex = 0;
            this.btnNext.UseVisualStyleBackColor = false;
            // 
            // lblInspirationCardHeader
            // 
            this.lblInspirationCardHeader.AutoSize = true;
            this.lblInspirationCardHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            this.lblInspirationCardHeader.Location = new System.Drawing.Point(13, 5);
            this.lblInspirationCardHeader.Name = "lblInspirationCardHeader";
            this.lblInspirationCardHeader.Size = new System.Drawing.Size(166, 24);
            this.lblInspirationCardHeader.TabIndex = 4;
            this.lblInspirationCardHeader.Text = "Inspiration Cards";
            // 
            // cboCardType
            // 
            this.cboCardType.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.cboCardType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCardType.FormattingEnabled = true;
            this.cboCardType.Items.AddRange(new object[] { "Idea Impulse Cards", "Random Image Cards", "Random Word Cards" });
            this.cboCardType.Location = new System.Drawing.Point(22, 37);
            this.cboCardType.Name = "cboCardType";
            this.cboCardType.Size = new System.Drawing.Size(305, 21);
            this.cboCardType.TabIndex = 3;
            this.cboCardType.TabStop = false;
            // 
            // lblChallengeCardHeader
            // 
            this.lblChallengeCardHeader.AutoSize = true;
            this.lblChallengeCardHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            this.lblChallengeCardHeader.Location = new System.Drawing.Point(13, 37);
            this.lblChallengeCardHeader.Name = "lblChallengeCardHeader";
            this.lblChallengeCardHeader.Size = new System.Drawing.Size(267, 24);
            this.lblChallengeCardHeader.TabIndex = 0;
            this.lblChallengeCardHeader.Text = "Challenge Inspiration Cards";
            // 
            // pnlCardVisual
            // 
            this.pnlCardVisual.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.pnlCardVisual.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlCardVisual.Controls.Add(this.txtPromptBig);
            this.pnlCardVisual.Controls.Add(this.pbxImageSmall);
            this.pnlCardVisual.Controls.Add(this.pbxImageBig);
            this.pnlCardVisual.Controls.Add(this.txtWord);
            this.pnlCardVisual.Controls.Add(this.txtPromptSmall);
            this.pnlCardVisual.Controls.Add(this.txtBacktext);
            this.pnlCardVisual.Location = new System.Drawing.Point(24, 77);
            this.pnlCardVisual.Name = "pnlCardVisual";
            this.pnlCardVisual.Size = new System.Drawing.Size(300, 360);
            this.pnlCardVisual.TabIndex = 19;
            // 
            // txtWord
            // 
            this.txtWord.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.txtWord.BackColor = Color.White;
            this.txtWord.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtWord.ContextMenuStrip = this.mnuCard;
            this.txtWord.Font = new System.Drawing.Font("Microsoft Sans Serif", 24f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            this.txtWord.ForeColor = Color.FromArgb(0, 102, 153);
            this.txtWord.Location = new System.Drawing.Point(10, 150);
            this.txtWord.Multiline = true;
            this.txtWord.Name = "txtWord";
            this.txtWord.ReadOnly = true;
            this.txtWord.Size = new System.Drawing.Size(280, 180);
            this.txtWord.TabIndex = 18;
            this.txtWord.TabStop = false;
            this.txtWord.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // pbxImageSmall
            // 
            this.pbxImageSmall.BackColor = System.Drawing.Color.White;
            this.pbxImageSmall.Enabled = false;
            this.pbxImageSmall.Location = new System.Drawing.Point(85, 225);
            this.pbxImageSmall.Name = "pbxImageSmall";
            this.pbxImageSmall.Size = new System.Drawing.Size(130, 130);
            this.pbxImageSmall.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbxImageSmall.TabIndex = 2;
            this.pbxImageSmall.TabStop = false;
            // 
            // pbxImageBig
            // 
            this.pbxImageBig.BackColor = System.Drawing.Color.White;
            this.pbxImageBig.Enabled = false;
            this.pbxImageBig.Location = new System.Drawing.Point(30, 115);
            this.pbxImageBig.Name = "pbxImageBig";
            this.pbxImageBig.Size = new System.Drawing.Size(240, 240);
            this.pbxImageBig.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbxImageBig.TabIndex = 20;
            this.pbxImageBig.TabStop = false;
            // 
            // txtPromptSmall
            // 
            this.txtPromptSmall.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.txtPromptSmall.BackColor = Color.White;
            this.txtPromptSmall.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPromptSmall.ContextMenuStrip = this.mnuCard;
            this.txtPromptSmall.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            this.txtPromptSmall.ForeColor = Color.FromArgb(0, 102, 153);
            this.txtPromptSmall.Location = new System.Drawing.Point(10, 5);
            this.txtPromptSmall.Multiline = true;
            this.txtPromptSmall.Name = "txtPromptSmall";
            this.txtPromptSmall.ReadOnly = true;
            this.txtPromptSmall.Size = new System.Drawing.Size(280, 105);
            this.txtPromptSmall.TabIndex = 19;
            this.txtPromptSmall.TabStop = false;
            this.txtPromptSmall.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtPromptBig
            // 
            this.txtPromptBig.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.txtPromptBig.BackColor = Color.White;
            this.txtPromptBig.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPromptBig.ContextMenuStrip = this.mnuCard;
            this.txtPromptBig.Font = new System.Drawing.Font("Microsoft Sans Serif", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            this.txtPromptBig.ForeColor = Color.FromArgb(0, 102, 153);
            this.txtPromptBig.Location = new System.Drawing.Point(10, 5);
            this.txtPromptBig.Multiline = true;
            this.txtPromptBig.Name = "txtPromptBig";
            this.txtPromptBig.ReadOnly = true;
            this.txtPromptBig.Size = new System.Drawing.Size(280, 210);
            this.txtPromptBig.TabIndex = 17;
            this.txtPromptBig.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtBacktext
            // 
            this.txtBacktext.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.txtBacktext.BackColor = Color.White;
            this.txtBacktext.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBacktext.ContextMenuStrip = this.mnuCard;
            this.txtBacktext.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            this.txtBacktext.ForeColor = Color.FromArgb(64, 64, 64);
            this.txtBacktext.Location = new System.Drawing.Point(10, 5);
            this.txtBacktext.Multiline = true;
            this.txtBacktext.Name = "txtBacktext";
            this.txtBacktext.ReadOnly = true;
            this.txtBacktext.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBacktext.Size = new System.Drawing.Size(280, 350);
            this.txtBacktext.TabIndex = 18;
            this.txtBacktext.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // pnlBack
            // 
            this.pnlBack.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.pnlBack.Location = new System.Drawing.Point(-5, 1);
            this.pnlBack.Name = "pnlBack";
            this.pnlBack.Size = new System.Drawing.Size(358, 490);
            this.pnlBack.TabIndex = 7;
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(163, 6);
            // 
            // ToolStripSeparator2
            // 
            this.ToolStripSeparator2.Name = "ToolStripSeparator2";
            this.ToolStripSeparator2.Size = new System.Drawing.Size(163, 6);
            // 
            // frmCard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(354, 491);
            this.Controls.Add(this.pnlCard);
            this.Controls.Add(this.pnlBack);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCard";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Brainstorm - Cards";
            this.mnuCard.ResumeLayout(false);
            this.pnlCard.ResumeLayout(false);
            this.pnlCard.PerformLayout();
            this.pnlCardVisual.ResumeLayout(false);
            this.pnlCardVisual.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxImageSmall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxImageBig)).EndInit();
            this.ResumeLayout(false);
        }

        [AccessedThroughProperty("mnuCard")]
        private System.Windows.Forms.ContextMenuStrip _mnuCard;

        internal virtual System.Windows.Forms.ContextMenuStrip mnuCard
        {
            get
            {
                return _mnuCard;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.ComponentModel.CancelEventHandler value_Opening = this.mnuCard_Opening;
                var withBlock = this._mnuCard;
                if (withBlock != null)
                {
                    withBlock.Opening -= value_Opening;
                }
                this._mnuCard = value;
                withBlock = this._mnuCard;
                if (withBlock != null)
                {
                    withBlock.Opening += value_Opening;
                }
            }
        }
        [AccessedThroughProperty("EditCardToolStripMenuItem2")]
        private System.Windows.Forms.ToolStripMenuItem _EditCardToolStripMenuItem2;

        internal virtual System.Windows.Forms.ToolStripMenuItem EditCardToolStripMenuItem2
        {
            get
            {
                return _EditCardToolStripMenuItem2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._EditCardToolStripMenuItem2 = value;
            }
        }

        [AccessedThroughProperty("DeleteCardToolStripMenuItem2")]
        private System.Windows.Forms.ToolStripMenuItem _DeleteCardToolStripMenuItem2;

        internal virtual System.Windows.Forms.ToolStripMenuItem DeleteCardToolStripMenuItem2
        {
            get
            {
                return _DeleteCardToolStripMenuItem2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DeleteCardToolStripMenuItem2 = value;
            }
        }

        [AccessedThroughProperty("NewCardToolStripMenuItem2")]
        private System.Windows.Forms.ToolStripMenuItem _NewCardToolStripMenuItem2;

        internal virtual System.Windows.Forms.ToolStripMenuItem NewCardToolStripMenuItem2
        {
            get
            {
                return _NewCardToolStripMenuItem2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._NewCardToolStripMenuItem2 = value;
            }
        }

        [AccessedThroughProperty("SaveCardDeckToolStripMenuItem2")]
        private System.Windows.Forms.ToolStripMenuItem _SaveCardDeckToolStripMenuItem2;

        internal virtual System.Windows.Forms.ToolStripMenuItem SaveCardDeckToolStripMenuItem2
        {
            get
            {
                return _SaveCardDeckToolStripMenuItem2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._SaveCardDeckToolStripMenuItem2 = value;
            }
        }

        [AccessedThroughProperty("LoadCardDeckToolStripMenuItem2")]
        private System.Windows.Forms.ToolStripMenuItem _LoadCardDeckToolStripMenuItem2;

        internal virtual System.Windows.Forms.ToolStripMenuItem LoadCardDeckToolStripMenuItem2
        {
            get
            {
                return _LoadCardDeckToolStripMenuItem2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._LoadCardDeckToolStripMenuItem2 = value;
            }
        }

        [AccessedThroughProperty("pnlCard")]
        private System.Windows.Forms.Panel _pnlCard;

        internal virtual System.Windows.Forms.Panel pnlCard
        {
            get
            {
                return _pnlCard;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pnlCard = value;
            }
        }

        [AccessedThroughProperty("btnPreviousFavorite")]
        private System.Windows.Forms.Button _btnPreviousFavorite;

        internal virtual System.Windows.Forms.Button btnPreviousFavorite
        {
            get
            {
                return _btnPreviousFavorite;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.btnPreviousFavorite_Click;
                var withBlock = this._btnPreviousFavorite;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._btnPreviousFavorite = value;
                withBlock = this._btnPreviousFavorite;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("btnPrevious")]
        private System.Windows.Forms.Button _btnPrevious;

        internal virtual System.Windows.Forms.Button btnPrevious
        {
            get
            {
                return _btnPrevious;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.btnPrevious_Click;
                var withBlock = this._btnPrevious;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._btnPrevious = value;
                withBlock = this._btnPrevious;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("btnNextFavorite")]
        private System.Windows.Forms.Button _btnNextFavorite;

        internal virtual System.Windows.Forms.Button btnNextFavorite
        {
            get
            {
                return _btnNextFavorite;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.btnNextFavorite_Click;
                var withBlock = this._btnNextFavorite;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._btnNextFavorite = value;
                withBlock = this._btnNextFavorite;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("btnNext")]
        private System.Windows.Forms.Button _btnNext;

        internal virtual System.Windows.Forms.Button btnNext
        {
            get
            {
                return _btnNext;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.btnNext_Click;
                var withBlock = this._btnNext;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._btnNext = value;
                withBlock = this._btnNext;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("lblInspirationCardHeader")]
        private System.Windows.Forms.Label _lblInspirationCardHeader;

        internal virtual System.Windows.Forms.Label lblInspirationCardHeader
        {
            get
            {
                return _lblInspirationCardHeader;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblInspirationCardHeader = value;
            }
        }

        [AccessedThroughProperty("cboCardType")]
        private System.Windows.Forms.ComboBox _cboCardType;

        internal virtual System.Windows.Forms.ComboBox cboCardType
        {
            get
            {
                return _cboCardType;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_SelectedIndexChanged = this.cboCardType_SelectedIndexChanged;
                var withBlock = this._cboCardType;
                if (withBlock != null)
                {
                    withBlock.SelectedIndexChanged -= value_SelectedIndexChanged;
                }
                this._cboCardType = value;
                withBlock = this._cboCardType;
                if (withBlock != null)
                {
                    withBlock.SelectedIndexChanged += value_SelectedIndexChanged;
                }
            }
        }

        [AccessedThroughProperty("lblChallengeCardHeader")]
        private System.Windows.Forms.Label _lblChallengeCardHeader;

        internal virtual System.Windows.Forms.Label lblChallengeCardHeader
        {
            get
            {
                return _lblChallengeCardHeader;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblChallengeCardHeader = value;
            }
        }

        [AccessedThroughProperty("pnlCardVisual")]
        private System.Windows.Forms.Panel _pnlCardVisual;

        internal virtual System.Windows.Forms.Panel pnlCardVisual
        {
            get
            {
                return _pnlCardVisual;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.MouseEventHandler value_MouseDown = this.pnlCardVisual_MouseDown;
                System.EventHandler value_MouseHover = this.pnlCardVisual_MouseHover;
                System.EventHandler value_MouseLeave = this.pnlCardVisual_MouseLeave;
                var withBlock = this._pnlCardVisual;
                if (withBlock != null)
                {
                    withBlock.MouseDown -= value_MouseDown;
                    withBlock.MouseHover -= value_MouseHover;
                    withBlock.MouseLeave -= value_MouseLeave;
                }
                this._pnlCardVisual = value;
                withBlock = this._pnlCardVisual;
                if (withBlock != null)
                {
                    withBlock.MouseDown += value_MouseDown;
                    withBlock.MouseHover += value_MouseHover;
                    withBlock.MouseLeave += value_MouseLeave;
                }
            }
        }

        [AccessedThroughProperty("txtWord")]
        private System.Windows.Forms.TextBox _txtWord;

        internal virtual System.Windows.Forms.TextBox txtWord
        {
            get
            {
                return _txtWord;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.MouseEventHandler value_MouseDown = this.txtWord_MouseDown;
                var withBlock = this._txtWord;
                if (withBlock != null)
                {
                    withBlock.MouseDown -= value_MouseDown;
                }
                this._txtWord = value;
                withBlock = this._txtWord;
                if (withBlock != null)
                {
                    withBlock.MouseDown += value_MouseDown;
                }
            }
        }

        [AccessedThroughProperty("pbxImageSmall")]
        private System.Windows.Forms.PictureBox _pbxImageSmall;

        internal virtual System.Windows.Forms.PictureBox pbxImageSmall
        {
            get
            {
                return _pbxImageSmall;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.MouseEventHandler value_MouseDown = this.pbxImageSmall_MouseDown;
                var withBlock = this._pbxImageSmall;
                if (withBlock != null)
                {
                    withBlock.MouseDown -= value_MouseDown;
                }
                this._pbxImageSmall = value;
                withBlock = this._pbxImageSmall;
                if (withBlock != null)
                {
                    withBlock.MouseDown += value_MouseDown;
                }
            }
        }

        [AccessedThroughProperty("btnFavorite")]
        private System.Windows.Forms.Button _btnFavorite;

        internal virtual System.Windows.Forms.Button btnFavorite
        {
            get
            {
                return _btnFavorite;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.btnFavorite_Click;
                var withBlock = this._btnFavorite;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._btnFavorite = value;
                withBlock = this._btnFavorite;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("btnInfo")]
        private System.Windows.Forms.Button _btnInfo;

        internal virtual System.Windows.Forms.Button btnInfo
        {
            get
            {
                return _btnInfo;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.btnInfo_Click;
                var withBlock = this._btnInfo;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._btnInfo = value;
                withBlock = this._btnInfo;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("txtPromptSmall")]
        private System.Windows.Forms.TextBox _txtPromptSmall;

        internal virtual System.Windows.Forms.TextBox txtPromptSmall
        {
            get
            {
                return _txtPromptSmall;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.MouseEventHandler value_MouseDown = this.txtPromptSmall_MouseDown;
                var withBlock = this._txtPromptSmall;
                if (withBlock != null)
                {
                    withBlock.MouseDown -= value_MouseDown;
                }
                this._txtPromptSmall = value;
                withBlock = this._txtPromptSmall;
                if (withBlock != null)
                {
                    withBlock.MouseDown += value_MouseDown;
                }
            }
        }

        [AccessedThroughProperty("txtPromptBig")]
        private System.Windows.Forms.TextBox _txtPromptBig;

        internal virtual System.Windows.Forms.TextBox txtPromptBig
        {
            get
            {
                return _txtPromptBig;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.MouseEventHandler value_MouseDown = this.txtPromptBig_MouseDown;
                var withBlock = this._txtPromptBig;
                if (withBlock != null)
                {
                    withBlock.MouseDown -= value_MouseDown;
                }
                this._txtPromptBig = value;
                withBlock = this._txtPromptBig;
                if (withBlock != null)
                {
                    withBlock.MouseDown += value_MouseDown;
                }
            }
        }

        [AccessedThroughProperty("pbxImageBig")]
        private System.Windows.Forms.PictureBox _pbxImageBig;

        internal virtual System.Windows.Forms.PictureBox pbxImageBig
        {
            get
            {
                return _pbxImageBig;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.Windows.Forms.MouseEventHandler value_MouseDown = this.pbxImageBig_MouseDown;
                var withBlock = this._pbxImageBig;
                if (withBlock != null)
                {
                    withBlock.MouseDown -= value_MouseDown;
                }
                this._pbxImageBig = value;
                withBlock = this._pbxImageBig;
                if (withBlock != null)
                {
                    withBlock.MouseDown += value_MouseDown;
                }
            }
        }

        [AccessedThroughProperty("txtBacktext")]
        private System.Windows.Forms.TextBox _txtBacktext;

        internal virtual System.Windows.Forms.TextBox txtBacktext
        {
            get
            {
                return _txtBacktext;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.txtBacktext_Click;
                System.Windows.Forms.MouseEventHandler value_MouseDown = this.txtBacktext_MouseDown;
                var withBlock = this._txtBacktext;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                    withBlock.MouseDown -= value_MouseDown;
                }
                this._txtBacktext = value;
                withBlock = this._txtBacktext;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                    withBlock.MouseDown += value_MouseDown;
                }
            }
        }

        [AccessedThroughProperty("pnlBack")]
        private System.Windows.Forms.Panel _pnlBack;

        internal virtual System.Windows.Forms.Panel pnlBack
        {
            get
            {
                return _pnlBack;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pnlBack = value;
            }
        }

        [AccessedThroughProperty("ToolStripSeparator1")]
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator1;

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator1
        {
            get
            {
                return _ToolStripSeparator1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripSeparator1 = value;
            }
        }

        [AccessedThroughProperty("ToolStripSeparator2")]
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator2;

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator2
        {
            get
            {
                return _ToolStripSeparator2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripSeparator2 = value;
            }
        }

        [AccessedThroughProperty("btnChangeSize")]
        private System.Windows.Forms.Button _btnChangeSize;

        internal virtual System.Windows.Forms.Button btnChangeSize
        {
            get
            {
                return _btnChangeSize;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.btnChangeSize_Click;
                var withBlock = this._btnChangeSize;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._btnChangeSize = value;
                withBlock = this._btnChangeSize;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("lblInspirationSeparator")]
        private System.Windows.Forms.Label _lblInspirationSeparator;

        internal virtual System.Windows.Forms.Label lblInspirationSeparator
        {
            get
            {
                return _lblInspirationSeparator;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblInspirationSeparator = value;
            }
        }

        [AccessedThroughProperty("lblChallengeSeparator")]
        private System.Windows.Forms.Label _lblChallengeSeparator;

        internal virtual System.Windows.Forms.Label lblChallengeSeparator
        {
            get
            {
                return _lblChallengeSeparator;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblChallengeSeparator = value;
            }
        }

        [AccessedThroughProperty("ttipCard")]
        private System.Windows.Forms.ToolTip _ttipCard;

        internal virtual System.Windows.Forms.ToolTip ttipCard
        {
            get
            {
                return _ttipCard;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ttipCard = value;
            }
        }

        [AccessedThroughProperty("EditCardToolStripMenuItem")]
        private System.Windows.Forms.ToolStripMenuItem _EditCardToolStripMenuItem;

        internal virtual System.Windows.Forms.ToolStripMenuItem EditCardToolStripMenuItem
        {
            get
            {
                return _EditCardToolStripMenuItem;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.EditCardToolStripMenuItem_Click;
                var withBlock = this._EditCardToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._EditCardToolStripMenuItem = value;
                withBlock = this._EditCardToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("DeleteCardToolStripMenuItem")]
        private System.Windows.Forms.ToolStripMenuItem _DeleteCardToolStripMenuItem;

        internal virtual System.Windows.Forms.ToolStripMenuItem DeleteCardToolStripMenuItem
        {
            get
            {
                return _DeleteCardToolStripMenuItem;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.DeleteCardToolStripMenuItem_Click;
                var withBlock = this._DeleteCardToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._DeleteCardToolStripMenuItem = value;
                withBlock = this._DeleteCardToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("ToolStripSeparator3")]
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator3;

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator3
        {
            get
            {
                return _ToolStripSeparator3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripSeparator3 = value;
            }
        }

        [AccessedThroughProperty("NewCardToolStripMenuItem")]
        private System.Windows.Forms.ToolStripMenuItem _NewCardToolStripMenuItem;

        internal virtual System.Windows.Forms.ToolStripMenuItem NewCardToolStripMenuItem
        {
            get
            {
                return _NewCardToolStripMenuItem;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.NewCardToolStripMenuItem_Click;
                var withBlock = this._NewCardToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._NewCardToolStripMenuItem = value;
                withBlock = this._NewCardToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("ToolStripSeparator4")]
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator4;

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator4
        {
            get
            {
                return _ToolStripSeparator4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripSeparator4 = value;
            }
        }

        [AccessedThroughProperty("SaveCardDeckToolStripMenuItem")]
        private System.Windows.Forms.ToolStripMenuItem _SaveCardDeckToolStripMenuItem;

        internal virtual System.Windows.Forms.ToolStripMenuItem SaveCardDeckToolStripMenuItem
        {
            get
            {
                return _SaveCardDeckToolStripMenuItem;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.SaveCardDeckToolStripMenuItem_Click;
                var withBlock = this._SaveCardDeckToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._SaveCardDeckToolStripMenuItem = value;
                withBlock = this._SaveCardDeckToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("LoadCardDeckToolStripMenuItem")]
        private System.Windows.Forms.ToolStripMenuItem _LoadCardDeckToolStripMenuItem;

        internal virtual System.Windows.Forms.ToolStripMenuItem LoadCardDeckToolStripMenuItem
        {
            get
            {
                return _LoadCardDeckToolStripMenuItem;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = this.LoadCardDeckToolStripMenuItem_Click;
                var withBlock = this._LoadCardDeckToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click -= value_Click;
                }
                this._LoadCardDeckToolStripMenuItem = value;
                withBlock = this._LoadCardDeckToolStripMenuItem;
                if (withBlock != null)
                {
                    withBlock.Click += value_Click;
                }
            }
        }
    }
}
