using System.ComponentModel;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    /// <summary>
    /// Base of the Jira dialog view models: change notices raised by hand, and a count of running
    /// asynchronous loads (IsBusy while any runs).
    /// </summary>
    public class JiraBaseViewModel : INotifyPropertyChanged
    {
        private int m_asyncTasks;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy => m_asyncTasks > 0;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void BeginAsyncTask()
        {
            m_asyncTasks++;
            NotifyPropertyChanged("IsBusy");
        }

        protected void EndAsyncTask()
        {
            m_asyncTasks--;
            NotifyPropertyChanged("IsBusy");
        }
    }
}
