// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
namespace Elnerex.MindManager.Interop
{
    /// <summary>Levels of Topic.SetLevelOfDetail: condensed shows the topic with its branch collapsed.</summary>
    public enum MmLevelOfDetail
    {
        mmLevelOfDetailCondensed = 0,
    }
}
