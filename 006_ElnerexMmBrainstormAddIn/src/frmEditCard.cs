/*
 * Edits the single card held in mdlCards.gcard. On Load, Card2Gui copies the card into the
 * controls and shows one of three front panels through setMode. After that, almost every edit
 * handler writes all controls back into gcard through Gui2Card and enables the Save button, so
 * gcard changes while the user types, not when OK is pressed. The three prompt boxes mirror one
 * another, so whichever panel is visible, Gui2Card can read the prompt from txtPrompt alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using global::Microsoft.VisualBasic;
using global::Microsoft.VisualBasic.CompilerServices;
namespace Elnerex.MmBrainstormAddIn;

public partial class frmEditCard : global::System.Windows.Forms.Form
{
	/// <summary>
	/// Set from the constructor argument before InitializeResources reads it to choose the window
	/// title.
	/// </summary>
	private bool isnewcard;

	/// <summary>
	/// Holds an image path picked in this session, or the card's unresolved image name left by
	/// Card2Gui. When it is non-empty, Gui2Card prefers it over the picture box location.
	/// </summary>
	private string imagefile = "";

	public frmEditCard(bool isnew)
	{
		this.Load += frmEditCard_Load;
		// InitializeComponent assigns the control properties, and their setters attach the event
		// handlers, so handlers are live from here on.
		this.InitializeComponent();
		this.isnewcard = isnew;
		InitializeResources();
	}

	private void InitializeResources()
	{
		OK_Button.Text = My.Resources.MmBrainstormAddIn.ecOK_Button;
		Cancel_Button.Text = My.Resources.MmBrainstormAddIn.ecCancel_Button;
		btnDelete.Text = My.Resources.MmBrainstormAddIn.btnDelete;
		btnPreview.Text = My.Resources.MmBrainstormAddIn.btnPreview;
		lblFront.Text = My.Resources.MmBrainstormAddIn.lblFront;
		lblBack.Text = My.Resources.MmBrainstormAddIn.lblBack;
		rdoChallenge.Text = My.Resources.MmBrainstormAddIn.rdoChallenge;
		rdoImpulse.Text = My.Resources.MmBrainstormAddIn.rdoImpulse;
		lblType.Text = My.Resources.MmBrainstormAddIn.lblType;
		btnIconSelect.Text = My.Resources.MmBrainstormAddIn.btnDots;
		// Setting this text fires txtPrompt_TextChanged, which copies it into the other prompt
		// boxes and already writes gcard. Card2Gui on Load later overwrites these values with the
		// card's own.
		txtPrompt.Text = My.Resources.MmBrainstormAddIn.lblPrompt;
		lblPromptTextAndImage.Text = My.Resources.MmBrainstormAddIn.lblPrompt;
		Label1.Text = My.Resources.MmBrainstormAddIn.lblPrompt;
		txtImagePrompt.Text = My.Resources.MmBrainstormAddIn.lblPrompt;
		btnSelectFile.Text = My.Resources.MmBrainstormAddIn.btnDots;
		lblPromptText.Text = My.Resources.MmBrainstormAddIn.lblPrompt;
		lblDetails.Text = My.Resources.MmBrainstormAddIn.lblDetails;
		lblFocusWord.Text = My.Resources.MmBrainstormAddIn.lblFocusWord;
		fdlgOpenImage.Title = My.Resources.MmBrainstormAddIn.fdlgOpenImage;
		if (isnewcard)
		{
			Text = My.Resources.MmBrainstormAddIn.frmEditCardTitle;
		}
		else
		{
			Text = My.Resources.MmBrainstormAddIn.frmEditCardTitle;
		}
		Panel1.BackgroundImage = Image.FromFile(mdlMapAPI.MAGetImagePath(My.Resources.MmBrainstormAddIn.imageCardLookS));
		pnlBack.BackgroundImage = Image.FromFile(mdlMapAPI.MAGetImagePath(My.Resources.MmBrainstormAddIn.imageCardLookS));
		string fileName = mdlMapAPI.MAGetImagePath(My.Resources.MmBrainstormAddIn.imageFolder);
		btnIconSelect.BackgroundImage = Image.FromFile(fileName);
		fileName = mdlMapAPI.MAGetImagePath(My.Resources.MmBrainstormAddIn.imageFolder);
		btnSelectFile.BackgroundImage = Image.FromFile(fileName);
		cboCardType.Enabled = false;
		// The designer items are replaced with resource strings in the same order. Indexes 0, 1
		// and 2 mean Regular, Image and Word in Gui2Card and Card2Gui.
		cboCardType.Items.Clear();
		cboCardType.Items.Add(My.Resources.MmBrainstormAddIn.cboCardTypeItem0);
		cboCardType.Items.Add(My.Resources.MmBrainstormAddIn.cboCardTypeItem1);
		cboCardType.Items.Add(My.Resources.MmBrainstormAddIn.cboCardTypeItem2);
		cboCardType.Text = My.Resources.MmBrainstormAddIn.cboCardTypeItem0;
		cboCardType.Enabled = true;
		ttipEditCard.SetToolTip(Cancel_Button, My.Resources.MmBrainstormAddIn.ttecCancel_Button);
		ttipEditCard.SetToolTip(OK_Button, My.Resources.MmBrainstormAddIn.ttecOK_Button);
		ttipEditCard.SetToolTip(btnPreview, My.Resources.MmBrainstormAddIn.ttbtnPreview);
		ttipEditCard.SetToolTip(btnDelete, My.Resources.MmBrainstormAddIn.ttbtnDelete);
	}

	private void frmEditCard_Load(object sender, EventArgs e)
	{
		// Loading the controls fires their change handlers, which enable Save, but Card2Gui
		// disables Save as its last step. The dialog therefore opens with Save off until the user
		// edits something.
		Card2Gui(mdlCards.gcard);
	}

	private void OK_Button_Click(object sender, EventArgs e)
	{
		// Assigning DialogResult on a modal form closes it. The card has already been updated by
		// the edit handlers.
		base.DialogResult =global::System.Windows.Forms.DialogResult.OK;
		}

	private void Cancel_Button_Click(object sender, EventArgs e)
	{
		base.DialogResult =global::System.Windows.Forms.DialogResult.Cancel;
		}

	private void btnDelete_Click(object sender, EventArgs e)
	{
		Interaction.MsgBox("todo");
	}

	private void btnPreview_Click(object sender, EventArgs e)
	{
		Interaction.MsgBox("todo");
	}

	private void cboCardType_SelectedIndexChanged_1(object sender, EventArgs e)
	{
		setMode(cboCardType.SelectedIndex);
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void rdoChallenge_Click(object sender, EventArgs e)
	{
		// Challenge cards have no type choice, so the selector is hidden and the text-and-image
		// panel (mode 0) is shown.
		lblType.Hide();
		cboCardType.Hide();
		setMode(0);
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void rdoImpulse_Click(object sender, EventArgs e)
	{
		lblType.Show();
		cboCardType.Show();
		// Switching back to Impulse restores whatever type the combo box still has selected.
		setMode(cboCardType.SelectedIndex);
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void txtPrompt_TextChanged(object sender, EventArgs e)
	{
		// Each prompt box copies its text into the other two. Their handlers copy it back, and the
		// chain stops once the texts match, because assigning an equal text raises no TextChanged.
		txtFocusWordPrompt.Text = txtPrompt.Text;
		txtImagePrompt.Text = txtPrompt.Text;
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void txtImagePrompt_TextChanged(object sender, EventArgs e)
	{
		txtFocusWordPrompt.Text = txtImagePrompt.Text;
		txtPrompt.Text = txtImagePrompt.Text;
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void txtFocusWordPrompt_TextChanged(object sender, EventArgs e)
	{
		txtPrompt.Text = txtFocusWordPrompt.Text;
		txtImagePrompt.Text = txtFocusWordPrompt.Text;
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void btnSelectFile_Click(object sender, EventArgs e)
	{
		fdlgOpenImage.Filter = My.Resources.MmBrainstormAddIn.fdlgImageFilter;
		// FilterIndex is 1-based, so this selects the first filter from the resource string.
		fdlgOpenImage.FilterIndex = 1;
		if (fdlgOpenImage.ShowDialog() ==global::System.Windows.Forms.DialogResult.OK)
		{
			picImageBig.ImageLocation = fdlgOpenImage.FileName;
			picImageSmall.ImageLocation = fdlgOpenImage.FileName;
			imagefile = fdlgOpenImage.FileName;
			Gui2Card(ref mdlCards.gcard);
			OK_Button.Enabled = true;
		}
	}

	private void btnIconSelect_Click(object sender, EventArgs e)
	{
		fdlgOpenImage.Filter = My.Resources.MmBrainstormAddIn.fdlgImageFilter;
		fdlgOpenImage.FilterIndex = 1;
		if (fdlgOpenImage.ShowDialog() ==global::System.Windows.Forms.DialogResult.OK)
		{
			imagefile = fdlgOpenImage.FileName;
			picImageBig.ImageLocation = imagefile;
			picImageSmall.ImageLocation = imagefile;
			Gui2Card(ref mdlCards.gcard);
			OK_Button.Enabled = true;
		}
	}

	private void txtDetails_TextChanged(object sender, EventArgs e)
	{
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void rdoImpulse_CheckedChanged(object sender, EventArgs e)
	{
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void rdoChallenge_CheckedChanged(object sender, EventArgs e)
	{
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	private void txtFocusWord_TextChanged(object sender, EventArgs e)
	{
		Gui2Card(ref mdlCards.gcard);
		OK_Button.Enabled = true;
	}

	public void setMode(int mode)
	{
		HideAll();
		// All panels are hidden first, then at most one is shown. A Challenge card forces mode 0
		// and a 125-character prompt, otherwise the limit is 200. A mode outside 0 to 2, such as
		// SelectedIndex -1 when nothing is selected, leaves every panel hidden.
		if (rdoChallenge.Checked)
		{
			mode = 0;
			cboCardType.Hide();
			lblType.Hide();
			txtPrompt.MaxLength = 125;
		}
		else
		{
			cboCardType.Show();
			lblType.Show();
			txtPrompt.MaxLength = 200;
		}
		switch (mode)
		{
		case 0:
			pnlTextAndImage.Show();
			break;
		case 1:
			pnlImage.Show();
			break;
		case 2:
			pnlText.Show();
			break;
		}
	}

	private void HideAll()
	{
		pnlText.Hide();
		pnlImage.Hide();
		pnlTextAndImage.Hide();
	}

	private void Gui2Card(ref mdlCards.Card c)
	{
		c.Text = txtPrompt.Text;
		c.Word = txtFocusWord.Text;
		// A file picked in this session, or the card's image when its file was not found, takes
		// precedence over the image location that was loaded from the card.
		if (Operators.CompareString(imagefile, "", false) != 0)
		{
			c.Image = imagefile;
		}
		else
		{
			c.Image = picImageBig.ImageLocation;
		}
		c.BackText = txtDetails.Text;
		// The radio buttons map to the stored mode strings. Anything not Challenge is saved as
		// "Ideas".
		string text = (rdoChallenge.Checked ? "Challenge" : "Ideas");
		c.Mode = text;
		// With no selection (SelectedIndex -1) none of the branches runs, and c.Type keeps its
		// previous value.
		if (cboCardType.SelectedIndex == 0)
		{
			c.Type = "Regular";
		}
		else if (cboCardType.SelectedIndex == 1)
		{
			c.Type = "Image";
		}
		else if (cboCardType.SelectedIndex == 2)
		{
			c.Type = "Word";
		}
	}

	private void Card2Gui(mdlCards.Card c)
	{
		txtPrompt.Text = c.Text;
		txtFocusWordPrompt.Text = c.Text;
		txtImagePrompt.Text = c.Text;
		txtFocusWord.Text = c.Word;
		// The image is resolved in three steps: the stored path as given, then the path from
		// MAGetCardImagePath, and finally empty boxes. In the last case the original name is kept
		// in imagefile, so Gui2Card writes it back unchanged instead of an empty location.
		if (mdlMapAPI.MAFileExists(c.Image))
		{
			picImageSmall.ImageLocation = c.Image;
			picImageBig.ImageLocation = c.Image;
		}
		else
		{
			string text = mdlMapAPI.MAGetCardImagePath(c.Image);
			if (mdlMapAPI.MAFileExists(text))
			{
				picImageSmall.ImageLocation = text;
				picImageBig.ImageLocation = text;
			}
			else
			{
				picImageSmall.ImageLocation = "";
				picImageBig.ImageLocation = "";
				imagefile = c.Image;
			}
		}
		txtDetails.Text = c.BackText;
		rdoChallenge.Checked = Operators.CompareString(c.Mode, "Challenge", false) == 0;
		rdoImpulse.Checked = !rdoChallenge.Checked;
		if (rdoChallenge.Checked)
		{
			// For a Challenge card the type becomes Image, so the combo box shows index 1.
			// setMode(1) still shows the text-and-image panel, because a checked Challenge forces
			// mode 0.
			c.Type = "Image";
		}
		if (Operators.CompareString(c.Type, "Regular", false) == 0)
		{
			cboCardType.SelectedIndex = 0;
			setMode(0);
		}
		else if (Operators.CompareString(c.Type, "Image", false) == 0)
		{
			cboCardType.SelectedIndex = 1;
			setMode(1);
		}
		else if (Operators.CompareString(c.Type, "Word", false) == 0)
		{
			cboCardType.SelectedIndex = 2;
			setMode(2);
		}
		else
		{
			// An unrecognised type shows a message and falls back to mode 0, leaving the combo box
			// selection as it was.
			Interaction.MsgBox(My.Resources.MmBrainstormAddIn.errorCardType);
			setMode(0);
		}
		// Done last, because the control assignments above fired handlers that had enabled it.
		OK_Button.Enabled = false;
	}
}
