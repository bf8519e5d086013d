namespace DraraVan.Utilities
{
    /// <summary>
    /// The working length of a task. TaskData only keeps one; nothing reads or sets it yet.
    /// </summary>
    public class Duration
    {
    }
}
