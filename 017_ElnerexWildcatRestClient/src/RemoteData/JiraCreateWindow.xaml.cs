/*
 * Code-behind for the issue-creation dialog. It makes a JiraCreateViewModel the DataContext and
 * runs its InitAsync on the first Loaded event. Project and issue type selections are forwarded to
 * the view model's loads, and edits in the field controls are copied into their JiraFieldMeta
 * objects unless IsLoading is set. OK checks the selections, then DoCreate passes the whole view
 * model to JiraClient.CreateItemsCallback and closes with DialogResult true when an array comes
 * back. ViewModel.JiraClient must be assigned by whoever creates the window before it loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    /// <summary>
    /// Interaction logic for JiraCreateWindow.xaml
    /// </summary>
    public partial class JiraCreateWindow
    {
        internal JiraCreateViewModel ViewModel { get; private set; }
        private WindowInteropHelper WindowInterop { get; set; }

        /// <summary>
        /// The default IntPtr is zero, which means no native owner; any other handle becomes the
        /// owner and the window centers on it.
        /// </summary>
        public JiraCreateWindow(IntPtr parentHwnd = new IntPtr())
        {
            InitializeComponent();

            ViewModel = new JiraCreateViewModel();
            DataContext = ViewModel;
            Loaded += OnLoadedOnce;

            if (parentHwnd != IntPtr.Zero)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                WindowInterop = new WindowInteropHelper(this) { Owner = parentHwnd };
            }
        }
        
        private async void ProjectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            await ViewModel.LoadIssueTypesAsync();
        }

        private void IssueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised before LoadIssueFields so bindings see the new type id first.
            ViewModel.NotifyPropertyChanged("SelectedIssueTypeId");
            ViewModel.NotifyPropertyChanged("SelectedIssueType");
            ViewModel.LoadIssueFields();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // The project is checked before the issue type, so only one error shows per click.
            if (string.IsNullOrEmpty(ViewModel.SelectedProjectId))
            {
                JiraUIUtilities.ShowErrorMessage(this, Properties.Resources.ChooseProject);
                e.Handled = true;
                return;
            }

            if (string.IsNullOrEmpty(ViewModel.SelectedIssueTypeId))
            {
                JiraUIUtilities.ShowErrorMessage(this, Properties.Resources.ChooseIssueType);
                e.Handled = true;
                return;
            }
            
            // ready to create
            ViewModel.IsCreating = true;
            ViewModel.NotifyPropertyChanged("IsCreating");
            e.Handled = true;
            
            // Not awaited, so the click returns while the create call runs.
            DoCreate();

        }

        private async void DoCreate()
        {
            var resultArray = await ViewModel.JiraClient.CreateItemsCallback(ViewModel);

            // IsCreating is cleared once the create call has ended, so the OK button stays
            // disabled while it runs.
            ViewModel.IsCreating = false;
            ViewModel.NotifyPropertyChanged("IsCreating");

            // A null result keeps the dialog open with OK enabled again, so the user can retry.
            if (resultArray != null)
            {
                ViewModel.ResultArray = resultArray;
                DialogResult = true;
                Close();
            }
        }

        private void FieldCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ViewModel.IsLoading)
            {
                ComboBox comboBox = sender as ComboBox;
                JiraFieldMeta fieldMeta = comboBox.DataContext as JiraFieldMeta;
                fieldMeta.SelectedValueId = comboBox.SelectedValue as string;
            }
        }

        private void FieldDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ViewModel.IsLoading &&
                sender != null &&
                sender is DatePicker)
            {
                DatePicker datePicker = sender as DatePicker;
                JiraFieldMeta fieldMeta = datePicker.DataContext as JiraFieldMeta;
                if (fieldMeta != null)
                {
                    // Clearing the picker stores the current time instead of no date.
                    fieldMeta.SelectedDate = datePicker?.SelectedDate ?? DateTime.Now;
                }
            }
        }

        private void FieldTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ViewModel.IsLoading)
            {
                TextBox textBox = sender as TextBox;
                JiraFieldMeta fieldMeta = textBox.DataContext as JiraFieldMeta;
                fieldMeta.SelectedValue = textBox.Text;
            }
        }

        private async void OnLoadedOnce(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means a later Loaded event does not reload projects.
            Loaded -= OnLoadedOnce;
            bool succeeded = false;

            try
            {
                await ViewModel.InitAsync();
                succeeded = true;
            }
            catch (OperationCanceledException)
            {
                // operation was canceled, treat this as a single failure
            }
            catch (Exception ex)
            {
                JiraUIUtilities.ShowErrorMessage(
                    this, 
                    string.Format(Properties.Resources.ErrorJiraConnectFormat, ViewModel.JiraClient.Name), 
                    ex);
            }
            
            // Setting DialogResult false closes a window shown with ShowDialog, so both a
            // cancelled and a failed init end the dialog.
            if (!succeeded)
            {
                DialogResult = false;
            }
        }
    }
}
