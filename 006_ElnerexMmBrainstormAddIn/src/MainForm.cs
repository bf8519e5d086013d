/*
 * Drives the add-in's side panel. Three step buttons switch between the challenge, idea and
 * categorize/refine panels. An inspiration card can be paged, flipped, marked as favorite, edited
 * or detached into a separate card window, and branch sets are added to the current map. Most card
 * actions update both this form's controls and the matching controls on dlgCard, so the two views
 * stay in step. State shared across handlers lives in currentcardtype, currentcardmode,
 * backvisible and infovisible, while card and branch data stay in mdlCards and mdlBranches.
 * ResetForm has to run first: it loads the deck and branch sets, and SetMode then chooses which
 * cards are selected.
 */
using Elnerex.MindManager.Interop;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.MmBrainstormAddIn
{
    public partial class MainForm : Form
    {


        // Define Challenge
        private frmChallenges dlgChallenges;

        // Generate Ideas
        private frmEnterIdeas dlgEnterIdeas;

        // Card
        private frmCard dlgCard;

        private frmEditBranches dlgEditBranches;
        private mdlCards.Card currentcard;
        /// <summary>
        /// Card type restored by MFormInit and after a deck is loaded; the constructor sets it to
        /// "Image".
        /// </summary>
        private string defaultcardtype;
        /// <summary>
        /// currentcardtype and currentcardmode are always passed together to mdlCards.CardSelect,
        /// and the type also picks the face layout in DrawCard. In the code shown the type is
        /// "Regular", "Image" or "Word" and the mode is "Challenge" or "Ideas".
        /// </summary>
        public string currentcardtype;
        public string currentcardmode;
        /// <summary>
        /// True while the card back image is shown. While it is true, Edit and Delete are disabled
        /// in the context menu, left clicks do not flip the card, and HoverInformation changes
        /// nothing.
        /// </summary>
        public bool backvisible;
        public bool isnewcard;
        /// <summary>
        /// Set only by MFormInit; while it is false, every paint of the form runs ResetForm.
        /// </summary>
        public bool xmlread;
        /// <summary>
        /// True while the back text of the current card is shown; FlipCard uses it to decide
        /// between showing and removing that text.
        /// </summary>
        public bool infovisible;
        /// <summary>
        /// These two flags guard the one-time image loads in the card and categorize panel paint
        /// handlers.
        /// </summary>
        private bool cardimagesloaded;
        private bool categorizeimagesloaded;

        /// <summary>
        /// Hooks Load and Paint, creates the sub-dialogs and the default card state before
        /// InitializeComponent, and applies resources after it. dlgCard receives this form in its
        /// constructor so it can reach back into it.
        /// </summary>
        public MainForm()
        {
            Load += new EventHandler(MainForm_Load);
            base.Paint += new PaintEventHandler(MainForm_Paint);

            this.dlgChallenges = new frmChallenges();
            this.dlgEnterIdeas = new frmEnterIdeas();
            this.dlgCard = new frmCard(this);
            this.dlgEditBranches = new frmEditBranches();
            this.currentcard = default(mdlCards.Card);
            this.defaultcardtype = "Image";
            this.currentcardtype = defaultcardtype;
            this.currentcardmode = "Challenge";
            this.backvisible = true;
            this.xmlread = false;
            this.infovisible = false;
            // InitializeResources writes to controls created by InitializeComponent, so these two
            // calls must stay in this order or the first property access fails.
            InitializeComponent();
            InitializeResources();
        }

        /// <summary>
        /// Replaces the designer text with localized resource strings, disables the action buttons
        /// when mdlUtil.f_IsExpiredTrial returns true, loads the favorite and info icons from image
        /// files and sets every tooltip. The two explanation labels for adding branches are hidden
        /// straight after their text is set.
        /// </summary>
        private void InitializeResources()
        {
            this.btnDefineChallenge.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnDefineChallenge;
            this.btnGenerateIdeas.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnGenerateIdeas;
            this.btnCategorizeNRefine.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnCategorizeNRefine;
            this.btnEnterIdeas.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnEnterIdeas;
            // f_IsExpiredTrial is evaluated separately for each button here; SetDisable and
            // MMHandleSelectionEvent later combine the same check with the map state.
            this.btnEnterIdeas.Enabled = !mdlUtil.f_IsExpiredTrial();
            this.btnFocusOnSelectedChallenge.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnFocusOnSelectedChallenge;
            this.btnFocusOnSelectedChallenge.Enabled = !mdlUtil.f_IsExpiredTrial();
            this.btnPredefinedChallenges.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnPredefinedChallenges;
            this.btnPredefinedChallenges.Enabled = !mdlUtil.f_IsExpiredTrial();
            this.btnCustomChallenges.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnCustomChallenges;
            this.btnCustomChallenges.Enabled = !mdlUtil.f_IsExpiredTrial();
            this.lblAddRefinement.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblAddRefinement;
            // The explanation labels stay hidden; in the designer they sit over the same area as
            // the combos below their headers.
            this.lblAddRefinement.Hide();
            this.btnAddRefinement.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnAddRefinement;
            this.btnAddRefinement.Enabled = !mdlUtil.f_IsExpiredTrial();
            this.lblAddRefinementHeader.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblAddRefinementHeader;
            this.lblAddCategorization.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblAddCategorization;
            this.lblAddCategorization.Hide();
            this.btnAddCategorization.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnAddCategorization;
            this.btnAddCategorization.Enabled = !mdlUtil.f_IsExpiredTrial();
            this.lblAddCategorizationHeader.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblAddCategorizationHeader;
            this.lblInspirationCardHeader.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblInspirationCardHeader;
            this.lblChallengeCardHeader.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblChallengeCardHeader;
            this.EditCardToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.EditCardToolStripMenuItem;
            this.DeleteCardToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.DeleteCardToolStripMenuItem;
            this.NewCardToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.NewCardToolStripMenuItem;
            this.SaveCardDeckToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.SaveCardDeckToolStripMenuItem;
            this.LoadCardDeckToolStripMenuItem.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.LoadCardDeckToolStripMenuItem;
            this.fdlgLoadCards.Title = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fdlgLoadCards;
            this.fdlgSaveCards.Title = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fdlgSaveCards;
            // MAGetImagePath turns a resource image name into a file path; Image.FromFile throws
            // if that file is missing, and the exception would then escape the constructor.
            string text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageFavOff);
            this.btnFavorite.BackgroundImage = System.Drawing.Image.FromFile(text);
            text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageInfo);
            this.btnInfo.BackgroundImage = System.Drawing.Image.FromFile(text);
            this.ttipMainForm.SetToolTip(this.btnCustomChallenges, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnCustomChallenges);
            this.ttipMainForm.SetToolTip(this.btnPredefinedChallenges, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnPredefinedChallenges);
            this.ttipMainForm.SetToolTip(this.btnFocusOnSelectedChallenge, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnFocusOnSelectedChallenge);
            this.ttipMainForm.SetToolTip(this.btnDetach, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnDetach2);
            this.ttipMainForm.SetToolTip(this.cboCardType, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttcboCardType);
            this.ttipMainForm.SetToolTip(this.btnEnterIdeas, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnEnterIdeas);
            this.ttipMainForm.SetToolTip(this.cboAddCategorization, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttcboAddCategorization);
            this.ttipMainForm.SetToolTip(this.btnEditCategorization, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnEditCategorization);
            this.ttipMainForm.SetToolTip(this.btnAddCategorization, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnAddCategorization);
            this.ttipMainForm.SetToolTip(this.cboAddRefinement, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttcboAddRefinement);
            this.ttipMainForm.SetToolTip(this.btnEditRefinement, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnEditRefinement);
            this.ttipMainForm.SetToolTip(this.btnAddRefinement, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnAddRefinement);
            this.ttipMainForm.SetToolTip(this.btnPrevious, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnPrevious);
            this.ttipMainForm.SetToolTip(this.btnNext, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnNext);
            this.ttipMainForm.SetToolTip(this.btnFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnFavorite);
            this.ttipMainForm.SetToolTip(this.btnInfo, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnInfo);
            this.ttipMainForm.SetToolTip(this.btnNextFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnNextFavorite);
            this.ttipMainForm.SetToolTip(this.btnPreviousFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnPreviousFavorite);
        }

        /// <summary>
        /// ResetForm also runs from MainForm_Paint while xmlread is false, so whichever of the two
        /// events comes first performs the setup.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            ResetForm();
        }

        /// <summary>
        /// Loads the card deck and then the branch sets. Each is read first from the local data
        /// path and, if that file is absent, from the fileLocal folder under the application path;
        /// if neither exists, nothing is loaded for that part. It then resets to Image cards in
        /// Challenge mode and switches to step 1.
        /// </summary>
        public void MFormInit()
        {
            string path = mdlMapAPI.MAGetLocalDataPath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fileCards);
            bool flag = mdlMapAPI.MAFileExists(path);
            if (flag)
            {
                mdlCards.DeckLoad(path);
            }
            else
            {
                // Fallback location: fileLocal combined with the file name, resolved against the
                // application folder by MAGetAppPath.
                path = System.IO.Path.Combine(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fileLocal, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fileCards);
                path = mdlMapAPI.MAGetAppPath(path);
                bool flag2 = mdlMapAPI.MAFileExists(path);
                if (flag2)
                {
                    mdlCards.DeckLoad(path);
                }
            }

            this.currentcardtype = this.defaultcardtype;
            this.currentcardmode = "Challenge";
            // Runs after the deck load and before SetMode(1), which selects the same type and mode
            // a second time.
            mdlCards.CardSelect(this.currentcardtype, this.currentcardmode);
            path = mdlMapAPI.MAGetLocalDataPath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fileBranches);
            bool flag3 = mdlMapAPI.MAFileExists(path);
            if (flag3)
            {
                mdlBranches.BranchesLoad(path);
            }
            else
            {
                path = System.IO.Path.Combine(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fileLocal, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fileBranches);
                path = mdlMapAPI.MAGetAppPath(path);
                bool flag4 = mdlMapAPI.MAFileExists(path);
                if (flag4)
                {
                    mdlBranches.BranchesLoad(path);
                }
            }

            // Setting xmlread stops MainForm_Paint from calling ResetForm again.
            this.xmlread = true;
            this.SetMode(1);
            // Seeds the Visual Basic random number generator from the system timer.
            Microsoft.VisualBasic.VBMath.Randomize();
        }

        /// <summary>
        /// Performs a full re-initialisation. It reloads the data, rebuilds both branch combos with
        /// their first set selected and refills the card type combo. It then leaves the card face
        /// down, with the back image on both views.
        /// </summary>
        public void ResetForm()
        {
            this.MFormInit();
            // Index 0 selects the first branch set; SetBranchSets also fills that set's entry
            // list.
            this.SetBranchSets("categorization", 0);
            this.SetBranchSets("refinement", 0);
            this.cboCardType.Enabled = false;
            this.cboCardType.Items.Clear();
            this.cboCardType.Items.Add(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cboCardTypeItem0);
            this.cboCardType.Items.Add(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cboCardTypeItem1);
            this.cboCardType.Items.Add(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cboCardTypeItem2);
            // The combo is a DropDownList, so setting Text to the first item's text selects index
            // 0 and raises SelectedIndexChanged. That handler mirrors the text to dlgCard and runs
            // SetCardType.
            this.cboCardType.Text = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cboCardTypeItem0;
            this.cboCardType.Enabled = true;
            // Stays off until MMHandleSelectionEvent or SetDisable turns it on again.
            this.btnFocusOnSelectedChallenge.Enabled = false;
            // The favorite arrows appear on both card views only when mdlCards.HasFavorites
            // returns true.
            bool flag = mdlCards.HasFavorites();
            if (flag)
            {
                this.btnNextFavorite.Show();
                this.btnPreviousFavorite.Show();
                this.dlgCard.btnNextFavorite.Show();
                this.dlgCard.btnPreviousFavorite.Show();
            }
            else
            {
                this.btnNextFavorite.Hide();
                this.btnPreviousFavorite.Hide();
                this.dlgCard.btnNextFavorite.Hide();
                this.dlgCard.btnPreviousFavorite.Hide();
            }

            // The back image and backvisible are set together, so the HoverInformation(false) call
            // that follows changes nothing while the card is face down.
            this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardBackS));
            this.dlgCard.SetBackImage("cardback");
            this.HoverInformation(false);
            this.backvisible = true;
        }

        /// <summary>
        /// The step buttons map to SetMode: 1 defines the challenge, 2 generates ideas, and 3
        /// categorizes and refines.
        /// </summary>
        private void btnDefineChallenge_Click(object sender, EventArgs e)
        {
            this.SetMode(1);
        }

        private void btnGenerateIdeas_Click(object sender, EventArgs e)
        {
            this.SetMode(2);
        }

        private void btnCategorizeNRefine_Click(object sender, EventArgs e)
        {
            this.SetMode(3);
        }

        /// <summary>
        /// If the challenge dialog is hidden, opens it in custom mode, centred and owned by the
        /// application window, with its text selected and focused. If it is already open, the open
        /// dialog gets SwitchDialog(false), the counterpart of the true passed by the predefined
        /// button, instead of a second show.
        /// </summary>
        private void btnCustomChallenges_Click(object sender, EventArgs e)
        {
            bool flag = !this.dlgChallenges.Visible;
            if (flag)
            {
                this.dlgChallenges.SetMainForm(this, "custom");
                mdlUtil.p_CentreForm(this.dlgChallenges);
                this.dlgChallenges.Show(mdlUtil.m_ApplicationWindow);
                this.dlgChallenges.txtChallenge.SelectAll();
                this.dlgChallenges.txtChallenge.Focus();
            }
            else
            {
                this.dlgChallenges.SwitchDialog(false);
            }
        }

        /// <summary>
        /// Works like the custom button but passes "predefined" and SwitchDialog(true), and does
        /// not give the text box focus.
        /// </summary>
        private void btnPredefinedChallenges_Click(object sender, EventArgs e)
        {
            bool flag = !this.dlgChallenges.Visible;
            if (flag)
            {
                this.dlgChallenges.SetMainForm(this, "predefined");
                mdlUtil.p_CentreForm(this.dlgChallenges);
                this.dlgChallenges.Show(mdlUtil.m_ApplicationWindow);
                this.dlgChallenges.txtChallenge.SelectAll();
            }
            else
            {
                this.dlgChallenges.SwitchDialog(true);
            }
        }

        /// <summary>
        /// Acts only when the map has a selection and is editable. The marking runs through
        /// clsTransactionWrapper.Execute, with the handler below and the button's resource text as
        /// the last argument, and the wrapper is destroyed afterwards.
        /// </summary>
        private void btnFocusOnSelectedChallenge_Click(object sender, EventArgs e)
        {
            mdlMapAPI.MAGetCurrentMap();
            bool flag = mdlMapAPI.MAHasSelection() & mdlMapAPI.MAIsEditable();
            if (flag)
            {
                clsTransactionWrapper clsTransactionWrapper = new clsTransactionWrapper("btnFocusOnSelectedChallenge_Click");
                clsTransactionWrapper.Execute(null, new clsTransactionWrapper.TransactionHandler(this.p_btnFocusOnSelectedChallenge_Click_Handler), true, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnFocusOnSelectedChallenge);
                clsTransactionWrapper.Destroy();
            }
        }

        /// <summary>
        /// Called back by the transaction wrapper; it marks the currently selected topic through
        /// MAMarkTopic.
        /// </summary>
        private void p_btnFocusOnSelectedChallenge_Click_Handler(Document m_Document)
        {
            mdlMapAPI.MAMarkTopic(mdlMapAPI.MAGetSelectedTopic());
        }

        /// <summary>
        /// Opens the challenge dialog in custom mode without checking whether it is already visible
        /// and without focusing the text box.
        /// </summary>
        public void dlgChallengeShow()
        {
            Document document = mdlMapAPI.MAGetCurrentMap().map;
            this.dlgChallenges.SetMainForm(this, "custom");
            mdlUtil.p_CentreForm(this.dlgChallenges);
            this.dlgChallenges.Show(mdlUtil.m_ApplicationWindow);
            this.dlgChallenges.txtChallenge.SelectAll();
        }

        /// <summary>
        /// Opens the idea entry dialog only while it is hidden, so a second click while it is open
        /// does nothing.
        /// </summary>
        private void btnEnterIdeas_Click(object sender, EventArgs e)
        {
            bool flag = !this.dlgEnterIdeas.Visible;
            if (flag)
            {
                this.dlgEnterIdeas.SetMainForm(this);
                mdlUtil.p_CentreForm(this.dlgEnterIdeas);
                this.dlgEnterIdeas.Show(mdlUtil.m_ApplicationWindow);
                this.dlgEnterIdeas.txtIdea.SelectAll();
                this.dlgEnterIdeas.txtIdea.Focus();
            }
        }

        /// <summary>
        /// Moves the card into the separate dlgCard window and hides the docked panel.
        /// </summary>
        private void btnDetach_Click(object sender, EventArgs e)
        {
            this.dlgCard.Show(this);
            this.pnlCard.Hide();
            // A local copy is needed because this cannot be passed by ref in a class.
            MainForm mainForm = this;
            this.dlgCard.cardSetMainForm(ref mainForm);
        }

        /// <summary>
        /// Docks the card back. The panel is shown again unless step 3 is active, where SetMode
        /// keeps the card hidden, and the detached window is hidden in either case.
        /// </summary>
        public void attachCard()
        {
            bool flag = !this.pnlCategorizeNRefine.Visible;
            if (flag)
            {
                this.pnlCard.Show();
            }

            this.dlgCard.Hide();
        }

        /// <summary>
        /// Keeps dlgCard's combo text equal to this one before applying the new type.
        /// </summary>
        private void cboCardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            int cardtype = this.cboCardType.SelectedIndex;
            this.dlgCard.cboCardType.Text = this.cboCardType.Text;
            this.SetCardType(cardtype);
        }

        /// <summary>
        /// Maps the combo index to a card type, selects the matching cards, recolours the small
        /// prompt and leaves the card face down. Index 0 means Image in Challenge mode and Regular
        /// otherwise; 1 is Image and 2 is Word. Any other index, including -1 after the combo is
        /// cleared, shows errorCardType and keeps the previous type, but the selection and hiding
        /// below still run.
        /// </summary>
        public void SetCardType(int cardtype)
        {
            bool flag = cardtype == 0 & Operators.CompareString(this.currentcardmode, "Challenge", false) == 0;
            if (flag)
            {
                this.currentcardtype = "Image";
            }
            else
            {
                bool flag2 = cardtype == 0;
                if (flag2)
                {
                    this.currentcardtype = "Regular";
                }
                else
                {
                    bool flag3 = cardtype == 1;
                    if (flag3)
                    {
                        this.currentcardtype = "Image";
                    }
                    else
                    {
                        bool flag4 = cardtype == 2;
                        if (flag4)
                        {
                            this.currentcardtype = "Word";
                        }
                        else
                        {
                            Interaction.MsgBox(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.errorCardType, MsgBoxStyle.OkOnly, null);
                        }
                    }
                }
            }

            // The small prompt turns blue for Image cards and grey for Word cards; for Regular it
            // keeps whatever colour was set last.
            mdlCards.CardSelect(this.currentcardtype, this.currentcardmode);
            bool flag5 = Operators.CompareString(this.currentcardtype, "Image", false) == 0;
            if (flag5)
            {
                this.txtPromptSmall.ForeColor = System.Drawing.Color.FromArgb(0, 102, 153);
                this.dlgCard.txtPromptSmall.ForeColor = System.Drawing.Color.FromArgb(0, 102, 153);
            }
            else
            {
                bool flag6 = Operators.CompareString(this.currentcardtype, "Word", false) == 0;
                if (flag6)
                {
                    this.txtPromptSmall.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
                    this.dlgCard.txtPromptSmall.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
                }
            }

            // CardhideAll also hides the favorite arrows, so they are decided again just below.
            this.CardhideAll();
            bool flag7 = mdlCards.HasFavorites();
            if (flag7)
            {
                this.btnNextFavorite.Show();
                this.btnPreviousFavorite.Show();
                this.dlgCard.btnNextFavorite.Show();
                this.dlgCard.btnPreviousFavorite.Show();
            }
            else
            {
                this.btnNextFavorite.Hide();
                this.btnPreviousFavorite.Hide();
                this.dlgCard.btnNextFavorite.Hide();
                this.dlgCard.btnPreviousFavorite.Hide();
            }
        }

        /// <summary>
        /// Runs the command string returned by mdlUtil.UtilGetCommand, which is fetched again for
        /// each comparison. "empty" clears the deck, and "getcard" copies an image of the visible
        /// card to the clipboard. "addcard" adds that image as a topic under the central topic, and
        /// "loadexcel" loads a text deck. Any other value does nothing.
        /// </summary>
        public void docommand()
        {
            bool flag = Operators.CompareString(mdlUtil.UtilGetCommand(), "empty", false) == 0;
            if (flag)
            {
                mdlCards.DeckClear();
                Interaction.MsgBox(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.cardClear, MsgBoxStyle.OkOnly, null);
            }
            else
            {
                bool flag2 = Operators.CompareString(mdlUtil.UtilGetCommand(), "getcard", false) == 0;
                if (flag2)
                {
                    // The bitmap matches the panel size, for example 180 by 220 pixels at the
                    // designer size, and DrawToBitmap renders the panel together with its child
                    // controls into it.
                    Bitmap bitmap = new Bitmap(this.pnlCardVisual.Width, this.pnlCardVisual.Height);
                    bool visible = this.pnlCardVisual.Visible;
                    if (visible)
                    {
                        this.pnlCardVisual.DrawToBitmap(bitmap, new Rectangle(0, 0, this.pnlCardVisual.Width, this.pnlCardVisual.Height));
                        mdlUtil.bitmap2clipboard(bitmap);
                    }
                    else
                    {
                        Interaction.MsgBox("card not visible", MsgBoxStyle.OkOnly, null);
                    }
                }
                else
                {
                    bool flag3 = Operators.CompareString(mdlUtil.UtilGetCommand(), "addcard", false) == 0;
                    if (flag3)
                    {
                        Bitmap bitmap2 = new Bitmap(this.pnlCardVisual.Width, this.pnlCardVisual.Height);
                        bool visible2 = this.pnlCardVisual.Visible;
                        if (visible2)
                        {
                            // The card image always goes under the central topic, whatever is
                            // selected.
                            this.pnlCardVisual.DrawToBitmap(bitmap2, new Rectangle(0, 0, this.pnlCardVisual.Width, this.pnlCardVisual.Height));
                            mdlMapAPI.MAAddBitmapTopic(mdlMapAPI.MAGetCentralTopic(), bitmap2);
                        }
                        else
                        {
                            Interaction.MsgBox("card not visible", MsgBoxStyle.OkOnly, null);
                        }
                    }
                    else
                    {
                        bool flag4 = Operators.CompareString(mdlUtil.UtilGetCommand(), "loadexcel", false) == 0;
                        if (flag4)
                        {
                            // Follows the same flow as LoadCardDeck, except that DeckLoadTxt reads
                            // the file and deckchanged is left untouched.
                            System.IO.Stream stream = null;
                            // The save filter resource is used for opening as well; FilterIndex is
                            // one-based, so 1 picks its first entry.
                            this.fdlgLoadCards.Filter = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fdlgSaveCardsFilter;
                            this.fdlgLoadCards.FilterIndex = 1;
                            bool flag5 = this.fdlgLoadCards.ShowDialog() == DialogResult.OK;
                            if (flag5)
                            {
                                try
                                {
                                    // OpenFile only confirms that the file can be opened; the
                                    // stream is closed before the deck module reads the file by
                                    // name.
                                    stream = this.fdlgLoadCards.OpenFile();
                                    bool flag6 = stream != null;
                                    if (flag6)
                                    {
                                        stream.Close();
                                        // After a text deck replaces the cards, the selection is
                                        // reset to Image cards in Challenge mode, and step 1
                                        // redraws the panels face down.
                                        mdlCards.DeckLoadTxt(this.fdlgLoadCards.FileName);
                                        this.currentcardtype = this.defaultcardtype;
                                        this.currentcardmode = "Challenge";
                                        mdlCards.CardSelect(this.currentcardtype, this.currentcardmode);
                                        this.SetMode(1);
                                        Interaction.MsgBox(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.dlgConfirm6, MsgBoxStyle.Information, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.dlgConfirm6Title);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The ProjectData calls keep the Visual Basic Err object in
                                    // step with the caught exception; the message text is appended
                                    // to the ErrorFileRead resource.
                                    ProjectData.SetProjectError(ex);
                                    Exception ex2 = ex;
                                    MessageBox.Show(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ErrorFileRead + ex2.Message);
                                    ProjectData.ClearProjectError();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the idea dialog and selects its text, without a visibility check and without
        /// centring.
        /// </summary>
        public void dlgEnterIdeasShow()
        {
            Document document = mdlMapAPI.MAGetCurrentMap().map;
            this.dlgEnterIdeas.SetMainForm(this);
            this.dlgEnterIdeas.Show(mdlUtil.m_ApplicationWindow);
            this.dlgEnterIdeas.txtIdea.SelectAll();
        }

        /// <summary>
        /// Runs the handler below inside clsTransactionWrapper, with the button's resource text as
        /// the last argument.
        /// </summary>
        private void btnAddCategorization_Click(object sender, EventArgs e)
        {
            clsTransactionWrapper clsTransactionWrapper = new clsTransactionWrapper("p_AddTopicToMap");
            clsTransactionWrapper.Execute(null, new clsTransactionWrapper.TransactionHandler(this.btnAddCategorization_Handler), true, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnAddCategorization);
            clsTransactionWrapper.Destroy();
        }

        /// <summary>
        /// Adds a topic named after the selected branch set, under the selected topic or under the
        /// central topic when nothing is selected. Each list entry is then added as a child of that
        /// new topic through MAAddUniqueTopic. For a set "Costs" with entries "Time" and "Money",
        /// this gives Costs with two children.
        /// </summary>
        private void btnAddCategorization_Handler(Document m_Document)
        {
            Document document = mdlMapAPI.MAGetCurrentMap().map;
            mdlMapAPI.MATopic topic;
            mdlMapAPI.MATopic topic2;
            if (mdlMapAPI.MAHasSelection())
            {
                topic = mdlMapAPI.MAAddUniqueTopic(mdlMapAPI.MAGetSelectedTopic(), this.cboAddCategorization.Text, "");
                topic2 = topic;
            }
            else
            {
                topic = mdlMapAPI.MAAddUniqueTopic(mdlMapAPI.MAGetCentralTopic(), this.cboAddCategorization.Text, "");
                topic2 = topic;
            }

            // An empty list adds only the set topic; SetDisable keeps the button disabled while
            // the list has no entries.
            int count = this.lstAddCategorization.Items.Count;
            for (int i = 0; i <= count - 1; i++)
            {
                mdlMapAPI.MAAddUniqueTopic(topic2, this.lstAddCategorization.Items[i].ToString(), "");
            }

        }

        /// <summary>
        /// Same pattern as the categorization button, using the refinement handler.
        /// </summary>
        private void btnAddRefinement_Click(object sender, EventArgs e)
        {
            clsTransactionWrapper clsTransactionWrapper = new clsTransactionWrapper("p_AddTopicToMap");
            clsTransactionWrapper.Execute(null, new clsTransactionWrapper.TransactionHandler(this.btnAddRefinement_Handler), true, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.btnAddRefinement);
            clsTransactionWrapper.Destroy();
        }

        /// <summary>
        /// Adds every refinement entry as a subtopic of each selected topic; with no selection,
        /// nothing is added. Two selected topics and three entries give six new subtopics. The
        /// two-slot array is passed by ref, so MAGetSelectedTopics can replace it with an array
        /// holding the actual selection.
        /// </summary>
        private void btnAddRefinement_Handler(Document m_Document)
        {
            int num = 0;
            mdlMapAPI.MATopic[] array = new mdlMapAPI.MATopic[2];
            Document document = mdlMapAPI.MAGetCurrentMap().map;
            bool flag = mdlMapAPI.MAHasSelection();
            if (flag)
            {
                mdlMapAPI.MAGetSelectedTopics(ref array);
                mdlMapAPI.MATopic[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    mdlMapAPI.MATopic topic = array2[i];
                    int count = this.lstAddRefinement.Items.Count;
                    int num2 = count - 1;
                    num = 0;
                    while (num <= num2)
                    {
                        mdlMapAPI.MAAddSubTopic(topic, this.lstAddRefinement.Items[num].ToString(), "");
                        num++;
                    }
                }
            }
        }

        /// <summary>
        /// If the branch editor is hidden, opens it modally for categorization at the current set
        /// index; if it is already visible, it is switched to categorization instead. ShowDialog
        /// blocks until the editor closes, so the enable refresh below sees the state the editor
        /// left behind.
        /// </summary>
        private void btnEditCategorization_Click(object sender, EventArgs e)
        {
            bool flag = !this.dlgEditBranches.Visible;
            if (flag)
            {
                MainForm mainForm = this;
                this.dlgEditBranches.SetMainForm(ref mainForm, "categorization", this.cboAddCategorization.SelectedIndex);
                this.dlgEditBranches.ShowDialog();
            }
            else
            {
                this.dlgEditBranches.SetEditBranches("categorization");
            }

            Document document = mdlMapAPI.MAGetCurrentMap().map;
            this.SetDisable(!mdlMapAPI.MAIsEditable());
        }

        /// <summary>
        /// Works like the categorization editor but for refinement sets.
        /// </summary>
        private void btnEditRefinement_Click(object sender, EventArgs e)
        {
            bool flag = !this.dlgEditBranches.Visible;
            if (flag)
            {
                MainForm mainForm = this;
                this.dlgEditBranches.SetMainForm(ref mainForm, "refinement", this.cboAddRefinement.SelectedIndex);
                this.dlgEditBranches.ShowDialog();
            }
            else
            {
                this.dlgEditBranches.SetEditBranches("refinement");
            }

            Document document = mdlMapAPI.MAGetCurrentMap().map;
            this.SetDisable(!mdlMapAPI.MAIsEditable());
        }

        /// <summary>
        /// Choosing another set refills its entry list.
        /// </summary>
        private void cboAddCategorization_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetBranchList("categorization", this.cboAddCategorization.SelectedIndex);
        }

        private void cboAddRefinement_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetBranchList("refinement", this.cboAddRefinement.SelectedIndex);
        }

        /// <summary>
        /// Rebuilds the combo and list for one branch type from mdlBranches, adding every set name
        /// and selecting set idx. For three sets and idx 1, names 0 to 2 are added; when the loop
        /// reaches 1, the combo text is set and the list is filled from set 1. If idx is not below
        /// the count, no set is selected and the list stays empty. A type other than the two known
        /// strings changes no control.
        /// </summary>
        public void SetBranchSets(string branchtype, int idx = 0)
        {
            int num = 0;
            bool flag = Operators.CompareString(branchtype, "categorization", false) == 0;
            if (flag)
            {
                this.cboAddCategorization.Items.Clear();
                this.lstAddCategorization.Items.Clear();
            }
            else
            {
                bool flag2 = Operators.CompareString(branchtype, "refinement", false) == 0;
                if (flag2)
                {
                    this.cboAddRefinement.Items.Clear();
                    this.lstAddRefinement.Items.Clear();
                }
            }

            int num2 = mdlBranches.BranchSetCount(branchtype);
            int num3 = num2 - 1;
            num = 0;
            while (num <= num3)
            {
                bool flag3 = Operators.CompareString(branchtype, "categorization", false) == 0;
                if (flag3)
                {
                    this.cboAddCategorization.Items.Add(mdlBranches.BranchSetRead(branchtype, num));
                }
                else
                {
                    bool flag4 = Operators.CompareString(branchtype, "refinement", false) == 0;
                    if (flag4)
                    {
                        this.cboAddRefinement.Items.Add(mdlBranches.BranchSetRead(branchtype, num));
                    }
                }

                bool flag5 = num == idx;
                if (flag5)
                {
                    bool flag6 = Operators.CompareString(branchtype, "categorization", false) == 0;
                    if (flag6)
                    {
                        // Setting Text on the DropDownList can raise SelectedIndexChanged, which
                        // also calls SetBranchList. The explicit call below repeats that work, and
                        // because the list is cleared first the result is the same.
                        this.cboAddCategorization.Text = mdlBranches.BranchSetRead(branchtype, num);
                    }
                    else
                    {
                        bool flag7 = Operators.CompareString(branchtype, "refinement", false) == 0;
                        if (flag7)
                        {
                            this.cboAddRefinement.Text = mdlBranches.BranchSetRead(branchtype, num);
                        }
                    }

                    this.SetBranchList(branchtype, idx);
                }

                num++;
            }
        }

        /// <summary>
        /// Fills the entry list from the newline-separated text returned by BranchesRead: carriage
        /// returns and outer spaces are removed from each line, and blank lines are skipped. For
        /// "Cost\r\n Time \r\n\r\n" the split gives four pieces, and the list receives "Cost" and
        /// "Time".
        /// </summary>
        private void SetBranchList(string branchtype, int branchsetindex)
        {
            bool flag = Operators.CompareString(branchtype, "categorization", false) == 0;
            if (flag)
            {
                this.lstAddCategorization.Items.Clear();
            }
            else
            {
                bool flag2 = Operators.CompareString(branchtype, "refinement", false) == 0;
                if (flag2)
                {
                    this.lstAddRefinement.Items.Clear();
                }
            }

            string[] array = Strings.Split(mdlBranches.BranchesRead(branchtype, branchsetindex), "\n", -1, CompareMethod.Binary);
            // UBound returns the last index, so the inclusive loop covers every piece.
            int num = Information.UBound(array, 1);
            int num2 = num;
            for (int i = 0; i <= num2; i++)
            {
                array[i] = Strings.Replace(array[i], "\r", "", 1, -1, CompareMethod.Binary);
                bool flag3 = Operators.CompareString(Strings.Trim(array[i]), "", false) != 0;
                if (flag3)
                {
                    bool flag4 = Operators.CompareString(branchtype, "categorization", false) == 0;
                    if (flag4)
                    {
                        this.lstAddCategorization.Items.Add(Strings.Trim(array[i]));
                    }
                    else
                    {
                        bool flag5 = Operators.CompareString(branchtype, "refinement", false) == 0;
                        if (flag5)
                        {
                            this.lstAddRefinement.Items.Add(Strings.Trim(array[i]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The plain arrows page through all cards of the current selection; the favorite arrows
        /// pass true so only favorites are visited.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            this.CardNext(false);
        }

        /// <summary>
        /// Fetches the neighbouring card from mdlCards, plays the width flip on the panel, closes
        /// the back text on both views and draws the card. infovisible is reset so that the next
        /// info click shows the back again.
        /// </summary>
        public void CardNext(bool onlyfavorites)
        {
            object card = mdlCards.CardGetNext(onlyfavorites);
            this.doFlip(this.pnlCardVisual);
            this.txtBacktext.Hide();
            this.infovisible = false;
            this.dlgCard.txtBacktext.Hide();
            this.Card2Gui(card);
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            this.CardPrevious(false);
        }

        /// <summary>
        /// Mirror image of CardNext, using CardGetPrevious.
        /// </summary>
        public void CardPrevious(bool onlyfavorites)
        {
            object card = mdlCards.CardGetPrevious(onlyfavorites);
            this.doFlip(this.pnlCardVisual);
            this.txtBacktext.Hide();
            this.infovisible = false;
            this.dlgCard.txtBacktext.Hide();
            this.Card2Gui(card);
        }

        private void btnNextFavorite_Click(object sender, EventArgs e)
        {
            this.CardNext(true);
        }

        private void btnPreviousFavorite_Click(object sender, EventArgs e)
        {
            this.CardPrevious(true);
        }

        private void btnFavorite_Click(object sender, EventArgs e)
        {
            this.SetFavorite();
        }

        /// <summary>
        /// Toggles the favorite flag of the current card, marks the deck as changed, refreshes the
        /// star icon and tooltip, and shows or hides the favorite arrows on both views. The final
        /// HoverInformation(true) switches to the hover background when the card is face up.
        /// </summary>
        public void SetFavorite()
        {
            bool flag = mdlCards.IsFavorite();
            mdlCards.StoreFavorite(!flag);
            mdlMapAPI.deckchanged = true;
            this.ShowFavorite();
            bool flag2 = mdlCards.HasFavorites();
            if (flag2)
            {
                this.btnNextFavorite.Show();
                this.btnPreviousFavorite.Show();
                this.dlgCard.btnNextFavorite.Show();
                this.dlgCard.btnPreviousFavorite.Show();
            }
            else
            {
                this.btnNextFavorite.Hide();
                this.btnPreviousFavorite.Hide();
                this.dlgCard.btnNextFavorite.Hide();
                this.dlgCard.btnPreviousFavorite.Hide();
            }

            this.HoverInformation(true);
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            this.FlipCard();
        }

        /// <summary>
        /// Shows the back text when it is hidden and returns to the card face when it is shown;
        /// infovisible decides which.
        /// </summary>
        public void FlipCard()
        {
            bool flag = !this.infovisible;
            if (flag)
            {
                this.SetInfo();
            }
            else
            {
                this.RemoveBackText();
            }
        }

        /// <summary>
        /// Switches to the back-text view. Everything else on both views is hidden and only the
        /// info button returns. The card look background replaces the back image, and backvisible
        /// becomes false, so a right click enables Edit and Delete.
        /// </summary>
        public void SetInfo()
        {
            this.CardhideAll();
            this.btnInfo.Show();
            this.dlgCard.btnInfo.Show();
            this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardLookS));
            this.dlgCard.SetBackImage("cardlook");
            this.backvisible = false;
            this.txtBacktext.Show();
            this.dlgCard.txtBacktext.Show();
            // backvisible is already false here, so the hover background replaces the look image
            // set a few lines above.
            this.HoverInformation(true);
            this.infovisible = true;
        }

        private void txtBacktext_Click(object sender, EventArgs e)
        {
            this.RemoveBackText();
        }

        /// <summary>
        /// DrawCard restores the face for the current type and reads txtBacktext's text to decide
        /// whether the info button is enabled.
        /// </summary>
        public void RemoveBackText()
        {
            this.txtBacktext.Hide();
            this.dlgCard.txtBacktext.Hide();
            this.DrawCard();
            this.infovisible = false;
        }

        /// <summary>
        /// Shared by the panel and its text boxes. The right button opens the card menu at the
        /// cursor, with Edit and Delete enabled only while the face is shown. The left button flips
        /// only a face-up card, so a face-down card ignores left clicks.
        /// </summary>
        private void pnlCardVisual_MouseDown(object sender, MouseEventArgs e)
        {
            bool flag = e.Button == MouseButtons.Right;
            if (flag)
            {
                this.EditCardToolStripMenuItem.Enabled = !this.backvisible;
                this.DeleteCardToolStripMenuItem.Enabled = !this.backvisible;
                this.mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
            else
            {
                bool flag2 = e.Button == MouseButtons.Left && !this.backvisible;
                if (flag2)
                {
                    this.FlipCard();
                }
            }
        }

        /// <summary>
        /// Right-click handling is the same as in pnlCardVisual_MouseDown; left clicks are not
        /// handled here.
        /// </summary>
        private void pbxImageSmall_MouseDown(object sender, MouseEventArgs e)
        {
            bool flag = e.Button == MouseButtons.Right;
            if (flag)
            {
                this.EditCardToolStripMenuItem.Enabled = !this.backvisible;
                this.DeleteCardToolStripMenuItem.Enabled = !this.backvisible;
                this.mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        /// <summary>
        /// Same right-click menu as the small picture box.
        /// </summary>
        private void pbxImageBig_MouseDown(object sender, MouseEventArgs e)
        {
            bool flag = e.Button == MouseButtons.Right;
            if (flag)
            {
                this.EditCardToolStripMenuItem.Enabled = !this.backvisible;
                this.DeleteCardToolStripMenuItem.Enabled = !this.backvisible;
                this.mnuCard.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }

        /// <summary>
        /// Hover and leave swap the background between the hover and look images; HoverInformation
        /// ignores both while the card is face down.
        /// </summary>
        private void pnlCardVisual_MouseHover(object sender, EventArgs e)
        {
            this.HoverInformation(true);
        }

        private void pnlCardVisual_MouseLeave(object sender, EventArgs e)
        {
            this.HoverInformation(false);
        }

        /// <summary>
        /// Rebuilds the bulleted help text on every paint of the panel. The box is cleared, bullets
        /// are turned on at the insertion point, and each non-empty row resource is inserted
        /// through SelectedText ending with a carriage return, so each row becomes its own bullet.
        /// If Row2 is empty, three bullets appear. Bullets are switched off at the end so later
        /// text is plain.
        /// </summary>
        private void pnlDefineChallenge_Paint(object sender, PaintEventArgs e)
        {
            this.lblDefineChallenge.Clear();
            this.lblDefineChallenge.BulletIndent = 5;
            this.lblDefineChallenge.SelectionBullet = true;
            bool flag = Operators.CompareString(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow0, "", false) != 0;
            if (flag)
            {
                this.lblDefineChallenge.SelectedText = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow0 + "\r";
            }

            bool flag2 = Operators.CompareString(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow1, "", false) != 0;
            if (flag2)
            {
                this.lblDefineChallenge.SelectedText = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow1 + "\r";
            }

            bool flag3 = Operators.CompareString(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow2, "", false) != 0;
            if (flag3)
            {
                this.lblDefineChallenge.SelectedText = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow2 + "\r";
            }

            bool flag4 = Operators.CompareString(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow3, "", false) != 0;
            if (flag4)
            {
                this.lblDefineChallenge.SelectedText = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblDefineChallengeRow3 + "\r";
            }

            this.lblDefineChallenge.SelectionBullet = false;
        }

        /// <summary>
        /// Same pattern as the challenge panel, with the three idea rows.
        /// </summary>
        private void pnlGenerateIdeas_Paint(object sender, PaintEventArgs e)
        {
            this.lblGenerateIdeas.Clear();
            this.lblGenerateIdeas.BulletIndent = 5;
            this.lblGenerateIdeas.SelectionBullet = true;
            bool flag = Operators.CompareString(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblGenerateIdeasRow0, "", false) != 0;
            if (flag)
            {
                this.lblGenerateIdeas.SelectedText = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblGenerateIdeasRow0 + "\r";
            }

            bool flag2 = Operators.CompareString(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblGenerateIdeasRow1, "", false) != 0;
            if (flag2)
            {
                this.lblGenerateIdeas.SelectedText = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblGenerateIdeasRow1 + "\r";
            }

            bool flag3 = Operators.CompareString(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblGenerateIdeasRow2, "", false) != 0;
            if (flag3)
            {
                this.lblGenerateIdeas.SelectedText = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.lblGenerateIdeasRow2 + "\r";
            }

            this.lblGenerateIdeas.SelectionBullet = false;
        }

        /// <summary>
        /// Copies one card onto both views. It chooses fonts by text length, resolves the image
        /// path and fills the back text, then draws the face for the current type. A null card is
        /// replaced by default(mdlCards.Card).
        /// </summary>
        public void Card2Gui(object card)
        {
            mdlCards.Card card2 = card == null ? default(mdlCards.Card) : (mdlCards.Card)card;
            // Only the font names are reused; the sizes are chosen below.
            Font font = this.txtPromptBig.Font;
            Font font2 = this.dlgCard.txtPromptBig.Font;
            // Text longer than 100 characters uses smaller big-prompt fonts: 9 pt here, and 20 or
            // 14 pt in dlgCard depending on whether that window is wider than 400 pixels.
            // Otherwise the sizes are 12 pt here and 28 or 18 pt there. For a 90-character text,
            // the big prompt is 12 pt and, since 90 > 80, the small prompt is 8 pt.
            bool flag = Strings.Len(card2.Text) > 100;
            if (flag)
            {
                this.txtPromptBig.Font = new Font(font.Name, 9f, FontStyle.Bold, GraphicsUnit.Point);
                bool flag2 = this.dlgCard.Width > 400;
                if (flag2)
                {
                    this.dlgCard.txtPromptBig.Font = new Font(font2.Name, 20f, FontStyle.Bold, GraphicsUnit.Point);
                }
                else
                {
                    this.dlgCard.txtPromptBig.Font = new Font(font2.Name, 14f, FontStyle.Bold, GraphicsUnit.Point);
                }
            }
            else
            {
                this.txtPromptBig.Font = new Font(font.Name, 12f, FontStyle.Bold, GraphicsUnit.Point);
                bool flag3 = this.dlgCard.Width > 400;
                if (flag3)
                {
                    this.dlgCard.txtPromptBig.Font = new Font(font2.Name, 28f, FontStyle.Bold, GraphicsUnit.Point);
                }
                else
                {
                    this.dlgCard.txtPromptBig.Font = new Font(font2.Name, 18f, FontStyle.Bold, GraphicsUnit.Point);
                }
            }

            bool flag4 = Strings.Len(card2.Text) > 80;
            if (flag4)
            {
                this.txtPromptSmall.Font = new Font(font.Name, 8f, FontStyle.Bold, GraphicsUnit.Point);
            }
            else
            {
                this.txtPromptSmall.Font = new Font(font.Name, 9f, FontStyle.Bold, GraphicsUnit.Point);
            }

            this.txtPromptBig.Text = card2.Text;
            this.dlgCard.txtPromptBig.Text = card2.Text;
            this.txtPromptSmall.Text = card2.Text;
            this.dlgCard.txtPromptSmall.Text = card2.Text;
            this.txtWord.Text = card2.Word;
            this.dlgCard.txtWord.Text = card2.Word;
            // The image field is first tried as a path as given and then through
            // MAGetCardImagePath; if neither file exists, the picture boxes keep the image they
            // already had.
            bool flag5 = mdlMapAPI.MAFileExists(card2.Image);
            if (flag5)
            {
                this.pbxImageSmall.ImageLocation = card2.Image;
                this.dlgCard.pbxImageSmall.ImageLocation = card2.Image;
                this.pbxImageBig.ImageLocation = card2.Image;
                this.dlgCard.pbxImageBig.ImageLocation = card2.Image;
            }
            else
            {
                string cardImagePath = mdlMapAPI.MAGetCardImagePath(card2.Image);
                bool flag6 = mdlMapAPI.MAFileExists(cardImagePath);
                if (flag6)
                {
                    this.pbxImageSmall.ImageLocation = cardImagePath;
                    this.dlgCard.pbxImageSmall.ImageLocation = cardImagePath;
                    this.pbxImageBig.ImageLocation = cardImagePath;
                    this.dlgCard.pbxImageBig.ImageLocation = cardImagePath;
                }
            }

            // The back text must be set before DrawCard, which enables the info button only when
            // this text is non-blank.
            this.txtBacktext.Text = card2.BackText;
            this.dlgCard.txtBacktext.Text = card2.BackText;
            this.ShowFavorite();
            this.DrawCard();
        }

        /// <summary>
        /// Sets the star icon and its tooltip on both views from mdlCards.IsFavorite.
        /// </summary>
        private void ShowFavorite()
        {
            bool flag = mdlCards.IsFavorite();
            if (flag)
            {
                string text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageFavOn);
                this.btnFavorite.BackgroundImage = System.Drawing.Image.FromFile(text);
                this.dlgCard.btnFavorite.BackgroundImage = System.Drawing.Image.FromFile(text);
                this.ttipMainForm.SetToolTip(this.btnFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnFavoriteTrue);
                this.dlgCard.ttipCard.SetToolTip(this.dlgCard.btnFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnFavoriteTrue);
            }
            else
            {
                string text2 = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageFavOff);
                this.btnFavorite.BackgroundImage = System.Drawing.Image.FromFile(text2);
                this.dlgCard.btnFavorite.BackgroundImage = System.Drawing.Image.FromFile(text2);
                this.ttipMainForm.SetToolTip(this.btnFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnFavorite);
                this.dlgCard.ttipCard.SetToolTip(this.dlgCard.btnFavorite, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnFavorite);
            }
        }

        /// <summary>
        /// Puts both views into the face-down state. Every face element, the info and favorite
        /// buttons and the favorite arrows are hidden, the back image is shown, and backvisible
        /// becomes true. Callers that want the arrows visible must decide them again afterwards.
        /// </summary>
        public void CardhideAll()
        {
            this.txtPromptSmall.Hide();
            this.dlgCard.txtPromptSmall.Hide();
            this.txtPromptBig.Hide();
            this.dlgCard.txtPromptBig.Hide();
            this.txtWord.Hide();
            this.dlgCard.txtWord.Hide();
            this.pbxImageSmall.Hide();
            this.dlgCard.pbxImageSmall.Hide();
            this.pbxImageBig.Hide();
            this.dlgCard.pbxImageBig.Hide();
            this.txtBacktext.Hide();
            this.dlgCard.txtBacktext.Hide();
            this.btnFavorite.Hide();
            this.dlgCard.btnFavorite.Hide();
            this.btnInfo.Hide();
            this.dlgCard.btnInfo.Hide();
            // dlgCard is told "cardback" so its background matches this panel.
            this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardBackS));
            this.dlgCard.SetBackImage("cardback");
            this.backvisible = true;
            this.btnNextFavorite.Hide();
            this.btnPreviousFavorite.Hide();
            this.dlgCard.btnNextFavorite.Hide();
            this.dlgCard.btnPreviousFavorite.Hide();
        }

        /// <summary>
        /// Shows the face for currentcardtype on both views. Regular shows the big prompt and the
        /// small image, Image shows the small prompt and the big image, and Word shows the small
        /// prompt and the word. Each of these sets the look background and clears backvisible; an
        /// unknown type shows errorCardType and leaves the card as it was. This method only shows
        /// controls and hides none.
        /// </summary>
        private void DrawCard()
        {
            bool flag = Operators.CompareString(this.currentcardtype, "Regular", false) == 0;
            if (flag)
            {
                this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardLookS));
                this.dlgCard.SetBackImage("cardlook");
                this.backvisible = false;
                this.txtPromptBig.Show();
                this.dlgCard.txtPromptBig.Show();
                this.pbxImageSmall.Show();
                this.dlgCard.pbxImageSmall.Show();
                this.btnInfo.Show();
                this.dlgCard.btnInfo.Show();
                this.btnFavorite.Show();
                this.dlgCard.btnFavorite.Show();
            }
            else
            {
                bool flag2 = Operators.CompareString(this.currentcardtype, "Image", false) == 0;
                if (flag2)
                {
                    this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardLookS));
                    this.dlgCard.SetBackImage("cardlook");
                    this.backvisible = false;
                    this.txtPromptSmall.Show();
                    this.dlgCard.txtPromptSmall.Show();
                    this.pbxImageBig.Show();
                    this.dlgCard.pbxImageBig.Show();
                    this.btnInfo.Show();
                    this.dlgCard.btnInfo.Show();
                    this.btnFavorite.Show();
                    this.dlgCard.btnFavorite.Show();
                }
                else
                {
                    bool flag3 = Operators.CompareString(this.currentcardtype, "Word", false) == 0;
                    if (flag3)
                    {
                        this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardLookS));
                        this.dlgCard.SetBackImage("cardlook");
                        this.backvisible = false;
                        this.txtPromptSmall.Show();
                        this.dlgCard.txtPromptSmall.Show();
                        this.txtWord.Show();
                        this.dlgCard.txtWord.Show();
                        this.btnInfo.Show();
                        this.dlgCard.btnInfo.Show();
                        this.btnFavorite.Show();
                        this.dlgCard.btnFavorite.Show();
                    }
                    else
                    {
                        Interaction.MsgBox(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.errorCardType, MsgBoxStyle.OkOnly, null);
                    }
                }
            }

            // Info is enabled only for non-blank back text, and only on this view; dlgCard's info
            // button is not changed here.
            this.btnInfo.Enabled = this.txtBacktext.Text.Trim().Length > 0;
            bool flag4 = mdlCards.HasFavorites();
            if (flag4)
            {
                this.btnNextFavorite.Show();
                this.btnPreviousFavorite.Show();
                this.dlgCard.btnNextFavorite.Show();
                this.dlgCard.btnPreviousFavorite.Show();
            }
            else
            {
                this.btnNextFavorite.Hide();
                this.btnPreviousFavorite.Hide();
                this.dlgCard.btnNextFavorite.Hide();
                this.dlgCard.btnPreviousFavorite.Hide();
            }
        }

        /// <summary>
        /// Creates the card when isnew is true and updates the existing one otherwise; a null
        /// argument becomes default(mdlCards.Card).
        /// </summary>
        public void StoreCard(object c, bool isnew)
        {
            mdlCards.Card card = c == null ? default(mdlCards.Card) : (mdlCards.Card)c;
            bool flag = isnew;
            if (flag)
            {
                mdlCards.CardCreate(card);
            }
            else
            {
                mdlCards.CardUpdate(card);
            }
        }

        /// <summary>
        /// Works like the detach button, then calls SetStartCard on the card window.
        /// </summary>
        public void dlgCardShow()
        {
            this.dlgCard.Show(this);
            this.pnlCard.Hide();
            MainForm mainForm = this;
            this.dlgCard.cardSetMainForm(ref mainForm);
            this.dlgCard.SetStartCard();
        }

        private void EditCardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EditCard();
        }

        /// <summary>
        /// Reads the current card into a fresh record, hands it over through the shared
        /// mdlCards.gcard and opens the editor modally. On OK, whatever gcard then holds is written
        /// back with CardUpdate, redrawn, and the deck is marked as changed. On cancel nothing is
        /// stored.
        /// </summary>
        internal void EditCard()
        {
            frmEditCard frmEditCard = new frmEditCard(false);
            mdlCards.Card card;
            card = default(mdlCards.Card);
            mdlCards.CardInitNew(ref card);
            mdlCards.CardRead(ref card);
            mdlCards.gcard = card;
            DialogResult dialogResult = frmEditCard.ShowDialog();
            bool flag = dialogResult == DialogResult.OK;
            if (flag)
            {
                mdlCards.CardUpdate(mdlCards.gcard);
                // gcard is passed to Card2Gui as an object, and the edited values are drawn from
                // it.
                this.Card2Gui(mdlCards.gcard);
                mdlMapAPI.deckchanged = true;
            }
        }

        private void DeleteCardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DeleteCard();
        }

        /// <summary>
        /// Asks for confirmation with OK/Cancel. On OK, the current card is deleted, the previous
        /// card is fetched, flipped in and drawn, and the deck is marked as changed.
        /// </summary>
        internal void DeleteCard()
        {
            MsgBoxResult msgBoxResult = Interaction.MsgBox(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.dlgConfirm5, MsgBoxStyle.OkCancel, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.dlgConfirm5Title);
            bool flag = msgBoxResult == MsgBoxResult.Ok;
            if (flag)
            {
                mdlCards.CardDelete();
                object card = mdlCards.CardGetPrevious(false);
                this.doFlip(this.pnlCardVisual);
                this.txtBacktext.Hide();
                this.Card2Gui(card);
                mdlMapAPI.deckchanged = true;
            }
        }

        private void NewCardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.NewCard();
        }

        /// <summary>
        /// Starts a blank card tagged with the current mode and type and opens the editor in create
        /// mode. On OK, the card held in gcard is added and drawn, and the deck is marked as
        /// changed. The editor is disposed in either case.
        /// </summary>
        internal void NewCard()
        {
            frmEditCard frmEditCard = new frmEditCard(true);
            mdlCards.Card card;
            card = default(mdlCards.Card);
            mdlCards.CardInitNew(ref card);
            card.Mode = this.currentcardmode;
            card.Type = this.currentcardtype;
            mdlCards.gcard = card;
            DialogResult dialogResult = frmEditCard.ShowDialog();
            bool flag = dialogResult == DialogResult.OK;
            if (flag)
            {
                mdlCards.CardCreate(mdlCards.gcard);
                this.Card2Gui(mdlCards.gcard);
                mdlMapAPI.deckchanged = true;
            }

            bool flag2 = frmEditCard != null;
            if (flag2)
            {
                frmEditCard.Dispose();
                frmEditCard = null;
            }
        }

        private void SaveCardDeckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SaveCardDeck();
        }

        /// <summary>
        /// On OK, the chosen name goes to DeckSave by ref, and the possibly changed name is written
        /// back to the dialog so the next save starts from it; deckchanged is then cleared.
        /// </summary>
        internal void SaveCardDeck()
        {
            this.fdlgSaveCards.Filter = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fdlgSaveCardsFilter;
            this.fdlgSaveCards.FilterIndex = 1;
            bool flag = this.fdlgSaveCards.ShowDialog() == DialogResult.OK;
            if (flag)
            {
                SaveFileDialog saveFileDialog = this.fdlgSaveCards;
                string text = saveFileDialog.FileName;
                mdlCards.DeckSave(ref text);
                saveFileDialog.FileName = text;
                mdlMapAPI.deckchanged = false;
            }
        }

        private void LoadCardDeckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.LoadCardDeck();
        }

        /// <summary>
        /// Loads a deck file chosen in the open dialog, resets to Image cards in Challenge mode at
        /// step 1, confirms with a message and marks the deck as changed. Exceptions from opening
        /// or loading are shown as ErrorFileRead followed by the exception message.
        /// </summary>
        internal void LoadCardDeck()
        {
            System.IO.Stream stream = null;
            this.fdlgLoadCards.Filter = Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fdlgSaveCardsFilter;
            this.fdlgLoadCards.FilterIndex = 1;
            bool flag = this.fdlgLoadCards.ShowDialog() == DialogResult.OK;
            if (flag)
            {
                try
                {
                    stream = this.fdlgLoadCards.OpenFile();
                    bool flag2 = stream != null;
                    if (flag2)
                    {
                        stream.Close();
                        mdlCards.DeckLoad(this.fdlgLoadCards.FileName);
                        this.currentcardtype = this.defaultcardtype;
                        this.currentcardmode = "Challenge";
                        mdlCards.CardSelect(this.currentcardtype, this.currentcardmode);
                        this.SetMode(1);
                        Interaction.MsgBox(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.dlgConfirm6, MsgBoxStyle.Information, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.dlgConfirm6Title);
                        // A freshly loaded deck is flagged as changed, whereas a save clears the
                        // flag.
                        mdlMapAPI.deckchanged = true;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    MessageBox.Show(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ErrorFileRead + ex2.Message);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Receives a numeric event flag and refreshes button states. Flag 2048 sets the focus
        /// button from the selection, editability and the trial check, then runs SetDisable, which
        /// sets that button again from editability and the trial check alone. Flags 8, 256, 128 and
        /// 64 only run SetDisable, and any other value is ignored.
        /// </summary>
        public void MMHandleSelectionEvent(int flag)
        {
            bool flag2 = flag == 2048;
            if (flag2)
            {
                bool flag3 = mdlMapAPI.MAHasSelection() & mdlMapAPI.MAIsEditable();
                if (flag3)
                {
                    this.btnFocusOnSelectedChallenge.Enabled = !mdlUtil.f_IsExpiredTrial();
                }
                else
                {
                    this.btnFocusOnSelectedChallenge.Enabled = false;
                }

                this.SetDisable(!mdlMapAPI.MAIsEditable());
            }
            else
            {
                bool flag4 = flag == 8;
                if (flag4)
                {
                    Document document = mdlMapAPI.MAGetCurrentMap().map;
                    this.SetDisable(!mdlMapAPI.MAIsEditable());
                }
                else
                {
                    bool flag5 = flag == 256;
                    if (flag5)
                    {
                        Document document2 = mdlMapAPI.MAGetCurrentMap().map;
                        this.SetDisable(!mdlMapAPI.MAIsEditable());
                    }
                    else
                    {
                        bool flag6 = flag == 128;
                        if (flag6)
                        {
                            Document document3 = mdlMapAPI.MAGetCurrentMap().map;
                            this.SetDisable(!mdlMapAPI.MAIsEditable());
                        }
                        else
                        {
                            bool flag7 = flag == 64;
                            if (flag7)
                            {
                                Document document4 = mdlMapAPI.MAGetCurrentMap().map;
                                this.SetDisable(!mdlMapAPI.MAIsEditable());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes which map actions are enabled. When disabling is false and f_IsExpiredTrial
        /// is false, the focus button is on, and each add button is on only if its list has
        /// entries. Both add buttons are then turned off when the current map is a flowchart or,
        /// for a map that is not, when the selected topic is one. The OK buttons of the idea and
        /// challenge dialogs follow editability alone.
        /// </summary>
        private void SetDisable(bool disabling)
        {
            bool flag = !disabling;
            this.btnFocusOnSelectedChallenge.Enabled = !mdlUtil.f_IsExpiredTrial() & flag;
            this.btnAddCategorization.Enabled = !mdlUtil.f_IsExpiredTrial() & flag & this.lstAddCategorization.Items.Count > 0;
            this.btnAddRefinement.Enabled = !mdlUtil.f_IsExpiredTrial() & flag & this.lstAddRefinement.Items.Count > 0;
            bool flexchart = mdlMapAPI.MAGetCurrentMap().map.IsFlowchart;
            // The selected topic's own flowchart flag is read only when the map is not a flowchart
            // and a topic is selected.
            bool flag2 = !flexchart & mdlMapAPI.MAHasSelection() & mdlMapAPI.MAIsTopic(mdlMapAPI.MAGetSelectedTopic());
            if (flag2)
            {
                flexchart = mdlMapAPI.MAGetSelectedTopic().topic.IsFlowchart;
            }

            this.btnAddCategorization.Enabled = this.btnAddCategorization.Enabled & !flexchart;
            this.btnAddRefinement.Enabled = this.btnAddRefinement.Enabled & !flexchart;
            this.dlgEnterIdeas.OK_Button.Enabled = flag;
            this.dlgChallenges.OK_Button.Enabled = flag;
        }

        /// <summary>
        /// Switches between the three steps. Mode 1 forces Image cards in Challenge mode, shows the
        /// challenge headers on both views and puts the detach button at (196, 40). Mode 2 changes
        /// to Regular cards in Ideas mode only when coming from another mode, so a type picked
        /// within Ideas survives re-entry; it also shows the type combo and inspiration headers and
        /// moves the detach button to (196, 8). Mode 3 shows the categorize panel, hides the card
        /// and refreshes enabled states. Any other value shows ErrorMode.
        /// </summary>
        public void SetMode(int mode)
        {
            // The first colour marks inactive step buttons and the second the active one; inactive
            // buttons hover in the third colour, while the active one keeps its own colour on
            // hover.
            System.Drawing.Color backColor = System.Drawing.Color.FromArgb(217, 222, 228);
            System.Drawing.Color backColor2 = System.Drawing.Color.FromArgb(255, 217, 105);
            System.Drawing.Color backColor3 = System.Drawing.Color.FromArgb(253, 235, 180);
            System.Drawing.Color flatAppearance = backColor2;
            bool flag = mode == 1;
            if (flag)
            {
                this.currentcardtype = "Image";
                this.currentcardmode = "Challenge";
                this.ttipMainForm.SetToolTip(this.btnDetach, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnDetach2);
                mdlCards.CardSelect(this.currentcardtype, this.currentcardmode);
                this.pnlDefineChallenge.Show();
                this.pnlGenerateIdeas.Hide();
                this.pnlCategorizeNRefine.Hide();
                // The docked card is shown only while the separate card window is closed.
                bool flag2 = !this.dlgCard.Visible;
                if (flag2)
                {
                    this.pnlCard.Show();
                }

                this.btnDefineChallenge.BackColor = backColor2;
                this.btnGenerateIdeas.BackColor = backColor;
                this.btnCategorizeNRefine.BackColor = backColor;
                this.btnDefineChallenge.FlatAppearance.MouseOverBackColor = flatAppearance;
                this.btnGenerateIdeas.FlatAppearance.MouseOverBackColor = backColor3;
                this.btnCategorizeNRefine.FlatAppearance.MouseOverBackColor = backColor3;
                this.cboCardType.Hide();
                this.lblInspirationSeparator.Hide();
                this.lblChallengeSeparator.Show();
                this.lblInspirationCardHeader.Hide();
                this.lblChallengeCardHeader.Show();
                this.dlgCard.cboCardType.Hide();
                this.dlgCard.lblInspirationSeparator.Hide();
                this.dlgCard.lblChallengeSeparator.Show();
                this.dlgCard.lblInspirationCardHeader.Hide();
                this.dlgCard.lblChallengeCardHeader.Show();
                System.Drawing.Point point = new System.Drawing.Point(196, 40);
                this.btnDetach.Location = point;
                bool flag3 = mdlCards.HasFavorites();
                if (flag3)
                {
                    this.btnNextFavorite.Show();
                    this.btnPreviousFavorite.Show();
                    this.dlgCard.btnNextFavorite.Show();
                    this.dlgCard.btnPreviousFavorite.Show();
                }
                else
                {
                    this.btnNextFavorite.Hide();
                    this.btnPreviousFavorite.Hide();
                    this.dlgCard.btnNextFavorite.Hide();
                    this.dlgCard.btnPreviousFavorite.Hide();
                }
            }
            else
            {
                bool flag4 = mode == 2;
                if (flag4)
                {
                    bool flag5 = Operators.CompareString(this.currentcardmode, "Ideas", false) != 0;
                    if (flag5)
                    {
                        this.currentcardtype = "Regular";
                        this.currentcardmode = "Ideas";
                    }

                    this.ttipMainForm.SetToolTip(this.btnDetach, Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttbtnDetach);
                    mdlCards.CardSelect(this.currentcardtype, this.currentcardmode);
                    this.pnlDefineChallenge.Hide();
                    this.pnlGenerateIdeas.Show();
                    this.pnlCategorizeNRefine.Hide();
                    bool flag6 = !this.dlgCard.Visible;
                    if (flag6)
                    {
                        this.pnlCard.Show();
                    }

                    this.btnDefineChallenge.BackColor = backColor;
                    this.btnGenerateIdeas.BackColor = backColor2;
                    this.btnCategorizeNRefine.BackColor = backColor;
                    this.btnDefineChallenge.FlatAppearance.MouseOverBackColor = backColor3;
                    this.btnGenerateIdeas.FlatAppearance.MouseOverBackColor = flatAppearance;
                    this.btnCategorizeNRefine.FlatAppearance.MouseOverBackColor = backColor3;
                    this.lblInspirationCardHeader.Hide();
                    this.cboCardType.Show();
                    this.lblInspirationSeparator.Show();
                    this.lblChallengeSeparator.Hide();
                    this.lblInspirationCardHeader.Show();
                    this.lblChallengeCardHeader.Hide();
                    // Entering step 2 or 3 closes the challenge dialog.
                    this.dlgChallenges.Hide();
                    this.dlgCard.cboCardType.Show();
                    this.dlgCard.lblInspirationSeparator.Show();
                    this.dlgCard.lblChallengeSeparator.Hide();
                    this.dlgCard.lblInspirationCardHeader.Show();
                    this.dlgCard.lblChallengeCardHeader.Hide();
                    System.Drawing.Point point2 = new System.Drawing.Point(196, 8);
                    this.btnDetach.Location = point2;
                    bool flag7 = mdlCards.HasFavorites();
                    if (flag7)
                    {
                        this.btnNextFavorite.Show();
                        this.btnPreviousFavorite.Show();
                        this.dlgCard.btnNextFavorite.Show();
                        this.dlgCard.btnPreviousFavorite.Show();
                    }
                    else
                    {
                        this.btnNextFavorite.Hide();
                        this.btnPreviousFavorite.Hide();
                        this.dlgCard.btnNextFavorite.Hide();
                        this.dlgCard.btnPreviousFavorite.Hide();
                    }
                }
                else
                {
                    bool flag8 = mode == 3;
                    if (flag8)
                    {
                        this.pnlDefineChallenge.Hide();
                        this.pnlGenerateIdeas.Hide();
                        this.pnlCategorizeNRefine.Show();
                        this.pnlCard.Hide();
                        this.btnDefineChallenge.BackColor = backColor;
                        this.btnGenerateIdeas.BackColor = backColor;
                        this.btnCategorizeNRefine.BackColor = backColor2;
                        this.btnDefineChallenge.FlatAppearance.MouseOverBackColor = backColor3;
                        this.btnGenerateIdeas.FlatAppearance.MouseOverBackColor = backColor3;
                        this.btnCategorizeNRefine.FlatAppearance.MouseOverBackColor = flatAppearance;
                        this.dlgChallenges.Hide();
                        Document document = mdlMapAPI.MAGetCurrentMap().map;
                        this.SetDisable(!mdlMapAPI.MAIsEditable());
                    }
                    else
                    {
                        Interaction.MsgBox(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ErrorMode, MsgBoxStyle.OkOnly, null);
                    }
                }
            }

            // Every mode, including an invalid one, ends face down with the favorite arrows
            // hidden; the next drawn card shows them again when favorites exist.
            this.CardhideAll();
        }

        /// <summary>
        /// Imitates a flip by shrinking the panel width in two steps down to 1 pixel and growing it
        /// back. With a width of 180 the step is 90, so the widths go 180, 90, 1, then 1, 91 and
        /// finally 180 again. No delay or repaint call is placed between the steps.
        /// </summary>
        public void doFlip(Panel p)
        {
            int width = p.Width;
            int num = (int)Math.Round((double)width / 2.0);
            int int_Step = -1 * num;
            for (int num3 = width; num3 >= 1; num3 += int_Step)
            {
                p.Width = num3;
            }

            p.Width = 1;
            int num4 = width;
            int num5 = 1 * num;
            for (int j = 1; j <= num4; j += num5)
            {
                p.Width = j;
            }

            p.Width = width;
        }

        /// <summary>
        /// Changes only this view's panel background, and only while the face is shown: the hover
        /// image when show is true and the look image when it is false.
        /// </summary>
        private void HoverInformation(bool show)
        {
            bool flag = !this.backvisible;
            if (flag)
            {
                bool flag2 = show;
                if (flag2)
                {
                    this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardHoverS));
                }
                else
                {
                    this.pnlCardVisual.BackgroundImage = System.Drawing.Image.FromFile(mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageCardLookS));
                }
            }
        }

        /// <summary>
        /// Loads the navigation and detach images from files on the first paint of the card panel.
        /// </summary>
        private void pnlCard_Paint(object sender, PaintEventArgs e)
        {
            if (this.cardimagesloaded)
            {
                return;
            }

            // The flag is set before the loads, so an exception from Image.FromFile is not retried
            // on later paints.
            this.cardimagesloaded = true;
            string text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageRight);
            this.btnNext.BackgroundImage = System.Drawing.Image.FromFile(text);
            text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageRightFav);
            this.btnNextFavorite.BackgroundImage = System.Drawing.Image.FromFile(text);
            text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageLeft);
            this.btnPrevious.BackgroundImage = System.Drawing.Image.FromFile(text);
            text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageLeftFav);
            this.btnPreviousFavorite.BackgroundImage = System.Drawing.Image.FromFile(text);
            text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageDetach);
            this.btnDetach.BackgroundImage = System.Drawing.Image.FromFile(text);
        }

        /// <summary>
        /// Loads the edit icon once, on the first paint of the categorize panel, and uses the same
        /// file for both edit buttons.
        /// </summary>
        private void pnlCategorizeNRefine_Paint(object sender, PaintEventArgs e)
        {
            if (this.categorizeimagesloaded)
            {
                return;
            }

            this.categorizeimagesloaded = true;
            string text = mdlMapAPI.MAGetImagePath(Elnerex.MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.imageEdit);
            this.btnEditCategorization.BackgroundImage = System.Drawing.Image.FromFile(text);
            this.btnEditRefinement.BackgroundImage = System.Drawing.Image.FromFile(text);
        }

        /// <summary>
        /// Calls ResetForm while xmlread is false, which covers any paint arriving before MFormInit
        /// has completed; MFormInit sets xmlread, so later paints skip this.
        /// </summary>
        private void MainForm_Paint(object sender, PaintEventArgs e)
        {
            bool flag = !this.xmlread;
            if (flag)
            {
                this.ResetForm();
            }
        }
    }
}
