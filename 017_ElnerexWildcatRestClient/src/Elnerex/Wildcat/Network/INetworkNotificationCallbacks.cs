namespace Elnerex.Wildcat.Network
{
    /// <summary>
    /// What NetworkStateWatcher reports: a change of network availability, and while offline the
    /// seconds elapsed since the network was lost.
    /// </summary>
    public interface INetworkNotificationCallbacks
    {
        void OnNetworkAvailabilityChanged(bool isAvailable);
        void OnNoNetworkTimer(double elapsedSeconds);
    }
}
