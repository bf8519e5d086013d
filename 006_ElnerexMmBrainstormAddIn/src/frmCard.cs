/*
 * A card window that shows the current brainstorm card and forwards every user action to the
 * MainForm passed to its constructor, which keeps all card state (current card, favorites, whether
 * the back or info text is shown). Buttons, arrow keys, the card-type list and the right-click
 * menu each call one MainForm method, and the form reads MainForm's backvisible and infovisible
 * flags to decide what a click or hover does. The window toggles between a medium and a large
 * layout, chosen by whether Width exceeds 400, and loads matching card images from files located
 * by mdlMapAPI.MAGetImagePath. Closing the window is cancelled and handed back to MainForm through
 * attachCard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Elnerex.MmBrainstormAddIn
{
    public partial class frmCard : System.Windows.Forms.Form
    {
        /// <summary>
        /// The MainForm that owns all card logic; every handler below dereferences it, so it must
        /// stay set until the form is disposed.
        /// </summary>
        private MainForm mform;

        /// <summary>
        /// Replaces the designer's fixed English texts and tooltips with localized resource
        /// strings; it needs the controls InitializeComponent created, so it must run after it.
        /// </summary>
        private void InitializeResources()
        {
            EditCardToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.EditCardToolStripMenuItem;
            DeleteCardToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.DeleteCardToolStripMenuItem;
            NewCardToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.NewCardToolStripMenuItem;
            SaveCardDeckToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.SaveCardDeckToolStripMenuItem;
            LoadCardDeckToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.LoadCardDeckToolStripMenuItem;
            lblInspirationCardHeader.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblInspirationCardHeader;
            lblChallengeCardHeader.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblChallengeCardHeader;
            Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.frmCardTitle;
            ttipCard.SetToolTip(btnPrevious, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnPrevious);
            ttipCard.SetToolTip(btnNext, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnNext);
            ttipCard.SetToolTip(btnFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnFavorite);
            ttipCard.SetToolTip(btnInfo, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnInfo);
            ttipCard.SetToolTip(btnNextFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnNextFavorite);
            ttipCard.SetToolTip(btnPreviousFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnPreviousFavorite);
        }

        /// <summary>
        /// Form-level events are subscribed before InitializeComponent, while control events are
        /// wired by the designer's property setters as each control is assigned there. mform is
        /// stored before InitializeResources, and InitializeResources runs last because it touches
        /// controls that only exist after InitializeComponent.
        /// </summary>
        public frmCard(MainForm mf)
        {
            this.Disposed += new System.EventHandler(this.frmCard_Disposed);
            this.Load += new System.EventHandler(this.frmCard_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCard_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCard_KeyDown);
            this.Resize += new System.EventHandler(this.frmCard_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmCard_Paint);

            InitializeComponent();

            mform = mf;

            InitializeResources();
        }

        private void frmCard_Disposed(object sender, System.EventArgs e)
        {
            // Drops the MainForm reference once the window is gone.
            mform = null;
        }

        private void frmCard_Load(object sender, System.EventArgs e)
        {
            cboCardType.Enabled = false;
            // The designer's three English items are replaced by three localized ones, so
            // SelectedIndex 0 to 2 keeps mapping to the same card types in any language.
            cboCardType.Items.Clear();
            cboCardType.Items.Add(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cboCardTypeItem0);
            cboCardType.Items.Add(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cboCardTypeItem1);
            cboCardType.Items.Add(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cboCardTypeItem2);
            cboCardType.Enabled = true;

            // The small layout is the starting state, so the resize button starts with the enlarge
            // image; Image.FromFile throws if the resolved file cannot be read.
            string imagePath = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageEnlarge);
            btnChangeSize.BackgroundImage = Image.FromFile(imagePath);
        }

        private void frmCard_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The close is always cancelled, so the window is never closed by the user;
            // MainForm.attachCard decides what happens instead. Escape reaches this same path
            // through Close.
            e.Cancel = true;
            mform.attachCard();
        }

        private void frmCard_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Arrow keys reuse the button handlers through PerformClick, so Right and Left behave
            // exactly like btnNext and btnPrevious (non-favorite navigation).
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Escape:
                    this.Close();
                    break;
                case System.Windows.Forms.Keys.Right:
                    btnNext.PerformClick();
                    break;
                case System.Windows.Forms.Keys.Left:
                    btnPrevious.PerformClick();
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }

        public void cardSetMainForm(ref MainForm mf)
        {
            // cboCardType is a DropDownList, so setting Text selects the matching item and raises
            // SelectedIndexChanged, which writes the text back to MainForm and calls SetCardType.
            cboCardType.Text = mform.cboCardType.Text;
        }

        public void SetStartCard()
        {
        }

        private void frmCard_Resize(object sender, System.EventArgs e)
        {
            // Any size change, including the one btnChangeSize makes, hides pnlBack for the rest
            // of the window's life.
            pnlBack.Hide();
        }

        private void btnNext_Click(object sender, System.EventArgs e)
        {
            // false selects plain navigation; the favorite buttons below pass true.
            mform.CardNext(false);
        }

        private void btnPrevious_Click(object sender, System.EventArgs e)
        {
            mform.CardPrevious(false);
        }

        private void btnNextFavorite_Click(object sender, System.EventArgs e)
        {
            mform.CardNext(true);
        }

        private void btnPreviousFavorite_Click(object sender, System.EventArgs e)
        {
            mform.CardPrevious(true);
        }

        private void cboCardType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Index 0 to 2 follows the three items loaded in frmCard_Load; it is -1 when nothing
            // is selected. MainForm's own combo gets the same text so both stay in step.
            int theCardType = cboCardType.SelectedIndex;
            mform.cboCardType.Text = cboCardType.Text;
            mform.SetCardType(theCardType);
        }

        private void btnFavorite_Click(object sender, System.EventArgs e)
        {
            mform.SetFavorite();
        }

        private void btnInfo_Click(object sender, System.EventArgs e)
        {
            // Toggles the info side: when MainForm reports it hidden, SetInfo shows it; otherwise
            // RemoveBackText removes it, as a click on the back text also does.
            if (!mform.infovisible)
            {
                mform.SetInfo();
            }
            else
            {
                mform.RemoveBackText();
            }
        }

        private void txtBacktext_Click(object sender, System.EventArgs e)
        {
            mform.RemoveBackText();
        }

        private void txtPromptSmall_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // Cursor.Position is in screen coordinates, which is what this Show overload
                // expects, so the menu opens under the pointer. The handlers below repeat this for
                // each control covering the card.
                mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        private void txtPromptBig_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        private void txtWord_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        private void txtBacktext_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        /// <summary>
        /// The panel is the only surface where a left click flips the card, and only while MainForm
        /// reports the back as hidden; a left click on the shown back does nothing here.
        /// </summary>
        private void pnlCardVisual_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Left && !mform.backvisible)
            {
                mform.FlipCard();
            }
        }

        private void pbxImageSmall_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        private void pbxImageBig_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        private void btnChangeSize_Click(object sender, System.EventArgs e)
        {
            var parfontBP = txtPromptBig.Font;
            string imagePath;
            Point newLocationS, newLocationB;

            // Width above 400 means the large layout (480 wide) is active, so this branch shrinks.
            // Example: at 360 wide the test fails and the else branch enlarges to 480; the next
            // click sees 480 > 400 and returns to 360.
            if (this.Width > 400)
            {
                this.Width = 360;
                this.Height = 515;

                // Fonts are rebuilt from the current family name with fixed point sizes, so any
                // size set elsewhere is overwritten on each toggle.
                parfontBP = txtPromptBig.Font;
                txtPromptBig.Font = new Font(parfontBP.Name, 18, FontStyle.Bold, GraphicsUnit.Point);
                parfontBP = txtPromptSmall.Font;
                txtPromptSmall.Font = new Font(parfontBP.Name, 14, FontStyle.Bold, GraphicsUnit.Point);

                parfontBP = txtWord.Font;
                txtWord.Font = new Font(parfontBP.Name, 24, FontStyle.Bold, GraphicsUnit.Point);

                parfontBP = txtBacktext.Font;
                txtBacktext.Font = new Font(parfontBP.Name, 14, FontStyle.Bold, GraphicsUnit.Point);

                // These positions and sizes match the designer's values for the small picture and
                // big picture boxes.
                newLocationS = new Point(85, 225);
                pbxImageSmall.Location = newLocationS;
                pbxImageSmall.Width = 130;
                pbxImageSmall.Height = 130;

                newLocationB = new Point(30, 115);
                pbxImageBig.Location = newLocationB;
                pbxImageBig.Width = 240;
                pbxImageBig.Height = 240;

                txtPromptSmall.Width = 280;
                txtPromptSmall.Height = 105;

                txtPromptBig.Width = 280;
                txtPromptBig.Height = 210;

                // Runs after Width has changed, because SetBackImage picks the medium or large
                // image from the current Width; it is skipped while the back side is shown.
                if (!mform.backvisible)
                {
                    SetBackImage("cardlook");
                }

                // The button now offers enlarging again, because the window is back in the small
                // layout.
                imagePath = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageEnlarge);
                btnChangeSize.BackgroundImage = Image.FromFile(imagePath);
            }
            else
            {
                // Large layout: about a third wider than the 360-pixel one, with bigger fonts,
                // picture boxes and prompt boxes.
                this.Width = 480;
                this.Height = 675;

                parfontBP = txtPromptBig.Font;
                txtPromptBig.Font = new Font(parfontBP.Name, 24, FontStyle.Bold, GraphicsUnit.Point);
                parfontBP = txtPromptSmall.Font;
                txtPromptSmall.Font = new Font(parfontBP.Name, 18, FontStyle.Bold, GraphicsUnit.Point);

                parfontBP = txtWord.Font;
                txtWord.Font = new Font(parfontBP.Name, 36, FontStyle.Bold, GraphicsUnit.Point);

                parfontBP = txtBacktext.Font;
                txtBacktext.Font = new Font(parfontBP.Name, 14, FontStyle.Bold, GraphicsUnit.Point);

                newLocationS = new Point(135, 340);
                pbxImageSmall.Location = newLocationS;
                pbxImageSmall.Width = 150;
                pbxImageSmall.Height = 150;

                newLocationB = new Point(20, 135);
                pbxImageBig.Location = newLocationB;
                pbxImageBig.Width = 380;
                pbxImageBig.Height = 380;

                txtPromptSmall.Width = 400;
                txtPromptSmall.Height = 125;

                txtPromptBig.Width = 400;
                txtPromptBig.Height = 330;

                // While large, the button shows the reduce image.
                imagePath = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageReduce);
                btnChangeSize.BackgroundImage = Image.FromFile(imagePath);

                if (!mform.backvisible)
                {
                    SetBackImage("cardlook");
                }
            }
        }

        private void pnlCardVisual_MouseHover(object sender, System.EventArgs e)
        {
            HoverInformation(true);
        }

        private void pnlCardVisual_MouseLeave(object sender, System.EventArgs e)
        {
            HoverInformation(false);
        }

        /// <summary>
        /// Swaps the card face image while the pointer is over the card: true on hover, false on
        /// leave. Nothing changes while MainForm reports the back as visible. The image left on the
        /// panel is the last one assigned, the L variant when Width exceeds 400 and the M variant
        /// otherwise.
        /// </summary>
        private void HoverInformation(bool showme)
        {
            if (!mform.backvisible)
            {
                string tmpFileName;
                if (showme)
                {
                    if (this.Width > 400)
                    {
                        tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardHover_L);
                    }
                    else
                    {
                        tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardHover_M);
                    }
                    string tmpFileNameS = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardHoverS);
                    pnlCardVisual.BackgroundImage = Image.FromFile(tmpFileNameS);
                }
                else
                {
                    if (this.Width > 400)
                    {
                        tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ImageCardLookL);
                    }
                    else
                    {
                        tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ImageCardLookM);
                    }
                    string tmpFileNameS = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardLookS);
                    pnlCardVisual.BackgroundImage = Image.FromFile(tmpFileNameS);
                }
                pnlCardVisual.BackgroundImage = Image.FromFile(tmpFileName);
            }
        }

        /// <summary>
        /// "cardlook" selects the card-face image; any other string selects the card-back image.
        /// Both come in an L variant for Width over 400 and an M variant otherwise.
        /// </summary>
        public void SetBackImage(string imagename)
        {
            string tmpFileName;
            if (imagename == "cardlook")
            {
                if (this.Width > 400)
                {
                    tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ImageCardLookL);
                }
                else
                {
                    tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ImageCardLookM);
                }
            }
            else
            {
                if (this.Width > 400)
                {
                    tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardBackL);
                }
                else
                {
                    tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardBackM);
                }
            }

            pnlCardVisual.BackgroundImage = Image.FromFile(tmpFileName);
        }

        /// <summary>
        /// Reloads all five navigation and info button images from their files on every Paint
        /// event.
        /// </summary>
        private void frmCard_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            string tmpFileName;

            tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageRight);
            btnNext.BackgroundImage = Image.FromFile(tmpFileName);

            tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageRightFav);
            btnNextFavorite.BackgroundImage = Image.FromFile(tmpFileName);

            tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageLeft);
            btnPrevious.BackgroundImage = Image.FromFile(tmpFileName);

            tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageLeftFav);
            btnPreviousFavorite.BackgroundImage = Image.FromFile(tmpFileName);

            tmpFileName = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageInfo);
            btnInfo.BackgroundImage = Image.FromFile(tmpFileName);
        }

        private void mnuCard_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Edit and Delete stay enabled only while a front prompt box is visible and the back
            // text is hidden. Example: with txtBacktext showing, both are disabled; New, Save and
            // Load are never changed here.
            bool isDisabled = (txtPromptBig.Visible || txtPromptSmall.Visible) && !txtBacktext.Visible;
            EditCardToolStripMenuItem.Enabled = isDisabled;
            DeleteCardToolStripMenuItem.Enabled = isDisabled;
        }

        /// <summary>
        /// The menu items below call MainForm directly and do nothing else.
        /// </summary>
        private void EditCardToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            mform.EditCard();
        }

        private void DeleteCardToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            mform.DeleteCard();
        }

        private void NewCardToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            mform.NewCard();
        }

        private void LoadCardDeckToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            mform.LoadCardDeck();
        }

        private void SaveCardDeckToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            mform.SaveCardDeck();
        }
    }
}
