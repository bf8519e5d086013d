/*
 * Code-behind for the Jira query dialog. It sets a new JiraQueryViewModel as the data context and
 * runs its InitAsync once when the window loads. It turns combo box and text box events into view
 * model reloads, raising the change notifications that the view model's plain properties do not
 * raise. OK is accepted only when the selections are complete, and a failed initialisation closes
 * the dialog with a false result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Elnerex.UIAutomation;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    /// <summary>
    /// Interaction logic for JiraQueryWindow.xaml
    /// </summary>
    public partial class JiraQueryWindow : Window
    {
        public JiraQueryViewModel ViewModel { get; private set; } = new JiraQueryViewModel();

        public JiraQueryWindow(IntPtr parentHwnd = default)
        {
            InitializeComponent();

            DataContext = ViewModel;

            Loaded += OnLoadedOnce;

            // A non-zero parentHwnd makes that native window the owner, so the dialog is centred
            // over it.
            if (parentHwnd != IntPtr.Zero)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                WindowInterop = new WindowInteropHelper(this);
                WindowInterop.Owner = parentHwnd;
            }
        }

        private WindowInteropHelper WindowInterop { get; set; }

        /// <summary>
        /// Set while a reload runs, so selection events raised during its awaits do not start an
        /// overlapping reload.
        /// </summary>
        private bool IsLoadingFilters { get; set; }

        private bool IsLoadingTopicMappings { get; set; }

        private async Task LoadFiltersAsync()
        {
            if (!ViewModel.IsLoading && !IsLoadingFilters)
            {
                using (new RAIIGuard(() => { IsLoadingFilters = true; }, () => { IsLoadingFilters = false; }))
                {
                    await ViewModel.InitFiltersAsync();
                }
            }
        }

        private async Task LoadTopicMappingsAsync()
        {
            if (!ViewModel.IsLoading && !IsLoadingTopicMappings)
            {
                using (new RAIIGuard(() => { IsLoadingTopicMappings = true; }, () => { IsLoadingTopicMappings = false; }))
                {
                    await ViewModel.InitTopicMappings();
                }
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // A saved filter is required for every search type except CustomSearch, which requires
            // a project instead.
            if (string.IsNullOrEmpty(ViewModel.SelectedFilterId) && ViewModel.SearchType != "CustomSearch")
            {
                JiraUIUtilities.ShowErrorMessage(this, Properties.Resources.ChooseFilter, null);
                e.Handled = true;
                return;
            }

            if (ViewModel.SearchType == "CustomSearch" && string.IsNullOrEmpty(ViewModel.SelectedProjectId))
            {
                JiraUIUtilities.ShowErrorMessage(this, Properties.Resources.ChooseProject, null);
                e.Handled = true;
                return;
            }

            // Setting DialogResult closes the dialog and reports acceptance.
            DialogResult = true;
        }

        private async void ProjectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ViewModel.IsLoading)
            {
                await LoadFiltersAsync();
            }
        }

        private async void SearchTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped before InitAsync gives SearchType its default, and when the event only
            // repeats the current value. A new type clears the selected filter, because the filter
            // list is about to be rebuilt.
            if (!string.IsNullOrEmpty(ViewModel.SearchType))
            {
                var newSearchType = (SearchTypeComboBox.SelectedItem as SearchType)?.id;
                if (ViewModel.SearchType != newSearchType && !ViewModel.IsLoading)
                {
                    ViewModel.SearchType = newSearchType;
                    ViewModel.SelectedFilterId = string.Empty;

                    ViewModel.NotifyPropertyChanged("SearchType");
                    ViewModel.NotifyPropertyChanged("HasCustomOption");
                    ViewModel.NotifyPropertyChanged("HasProjectOption");
                    ViewModel.NotifyPropertyChanged("HasFilterOption");
                    ViewModel.NotifyPropertyChanged("HasMappingsReady");
                    ViewModel.NotifyPropertyChanged("HasMappingsVisible");

                    await LoadFiltersAsync();
                }
            }
        }

        private async void FilterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ViewModel.SelectedFilterId))
            {
                var newFilterName = (FilterComboBox.SelectedItem as JiraItem)?.name;
                // Comparing with SelectedFilterName, which InitFiltersAsync sets for a restored
                // filter, skips events caused by refilling the list.
                if ((ViewModel.SelectedFilterName != newFilterName) && !ViewModel.IsLoading)
                {
                    ViewModel.NotifyPropertyChanged("HasMappingsReady");
                    ViewModel.NotifyPropertyChanged("HasMappingsVisible");

                    ViewModel.SelectedFilterName = newFilterName;

                    await LoadTopicMappingsAsync();
                }
            }
        }

        private void GroupByComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void FilterSearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change of the search text refilters the mapping rows at once.
            ViewModel.FilterSearch = (e.Source as TextBox).Text;
            ViewModel.UpdateFilterSearch();
        }

        private void ClearFilterSearchButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.FilterSearch = string.Empty;
            ViewModel.NotifyPropertyChanged("FilterSearch");
        }

        private void ResultStyleComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.NotifyPropertyChanged("HasMappingsVisible");
        }

        private async void OnLoadedOnce(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so a later Loaded event does not run InitAsync again. JiraClient
            // must be set before the window loads. Cancellation closes the dialog silently, other
            // errors are shown with the client's Name, and both cases set DialogResult to false,
            // which closes the dialog.
            Loaded -= OnLoadedOnce;

            bool bResult = false;
            try
            {
                await ViewModel.InitAsync();
                bResult = true;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                JiraUIUtilities.ShowErrorMessage(this, string.Format(Properties.Resources.ErrorJiraConnectFormat, ViewModel.JiraClient.Name), ex);
            }

            if (!bResult)
            {
                DialogResult = false;
            }
        }
    }
}
