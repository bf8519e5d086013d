namespace Elnerex.MindManager.Data
{
    /// <summary>
    /// The format of a topic note written to its own sheet.
    /// </summary>
    public enum NoteContentFormat
    {
        PlainText = 0,
        HTML = 1
    }
}
