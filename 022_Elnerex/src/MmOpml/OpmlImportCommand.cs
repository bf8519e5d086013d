/*
 * Enables the OPML import command while the host product has not expired, and runs the import when
 * it is clicked. On click it opens the host's insert-file dialog, keeping only filters whose
 * extensions include "opml". If the user confirms, it shows a progress window while the dialog
 * runs the import. It sends feedback events for import selected, succeeded or failed, and shows a
 * warning for any exception. The feedback manager is released in every case.
 */
using System;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Application = Elnerex.MindManager.Interop.Application;
using Command = Elnerex.MindManager.Interop.Command;
using FileDialog = Elnerex.MindManager.Interop.FileDialog;

namespace Elnerex.MmOpml
{
  public partial class OpmlImportCommand : IDisposable
  {

    string _smallImageFilename = "OPMLCommands.ImportOPMLSmall.bmp";
    string _largeImageFilename = "OPMLCommands.ImportOPMLLarge.bmp";
    private const string feedBackLabelName = "OPML (Outline Processor Markup language)";

    string _fileExtension = "opml";
    string _internalName = "ImportOPML";

    Application _application;
    OpmlAddIn _addIn;
    Command _command;

    /// <summary>
    /// Never shown as checked.
    /// </summary>
    private void OnUpdateState(ref bool isEnabled, ref bool isChecked)
    {
      isChecked = false;
      isEnabled = !_application.GetProductExpired();
    }

    private void OnClick()
    {
      FileDialog dialog = _application.GetFileDialog(MmFileDialogType.mmFileDialogInsertFile);

      // Keep any filters that include the supported OPML type.
      for (int filterIndex = 1; filterIndex <= dialog.Filters.Count; filterIndex++)
      {
        if (!dialog.Filters[filterIndex].Extensions.Contains(_fileExtension))
        {
          dialog.Filters.Delete(filterIndex);
          // Stepping back rechecks the slot that a later filter shifted into. For example,
          // deleting filter 2 moves filter 3 into slot 2, which the next pass then checks.
          filterIndex--;
        }
      }
      dialog.Title = MmOpml.ImportDialogTitle;
      // A zero result means the dialog was cancelled, so no import or feedback happens.
      if (dialog.Show() != 0)
      {
        IFeedbackManager feedbackManager = _application.FeedbackManager;
        // Set only once Execute returns, so the failure event is sent only if the import itself
        // did not complete.
        bool executed = false;
        try
        {
          feedbackManager.SendCustomEvent(MmFeedbackCategories.MmFeedbackCategoryMapImports,
              feedbackManager.get_Action(MmFeedbackActions.MmFeedbackActionMapImportSelected), feedBackLabelName, 0);

          using (ProgressIndicator progressIndicator = new ProgressIndicator(MmOpml.ImportProgressCaption))
          {
            progressIndicator.Text = _application.Name;
            progressIndicator.Show(new Win32Window(_application.hWnd));
            AddInUtilities.CenterForm(_application, progressIndicator);
            // Lets the progress window paint before the blocking Execute call.
            System.Windows.Forms.Application.DoEvents();
            dialog.Execute();
            executed = true;
            feedbackManager.SendCustomEvent(MmFeedbackCategories.MmFeedbackCategoryMapImports,
              feedbackManager.get_Action(MmFeedbackActions.MmFeedbackActionMapImportSucceeded), feedBackLabelName, 0);
            progressIndicator.Close();
          }
        }
        catch (Exception error)
        {
          if (!executed)
          {
            feedbackManager.SendCustomEvent(MmFeedbackCategories.MmFeedbackCategoryMapImports,
              feedbackManager.get_Action(MmFeedbackActions.MmFeedbackActionMapImportFailed), feedBackLabelName, 0);
          }
          // Also reached when an exception follows a completed import.
          MessageBox.Show(MmOpml.ImportError + error.Message, _application.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        finally
        {
          ComUtilities.Release(feedbackManager);
        }
      }
    }
  }
}
