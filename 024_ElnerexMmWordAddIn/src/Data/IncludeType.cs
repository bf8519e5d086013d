namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines which items are included.
    /// </summary>
    internal enum IncludeType
    {
        /// <summary>
        /// All is 0, so the default value includes everything.
        /// </summary>
        All = 0,
        AllMap = All,
        None = 1,
        SelectedOnly = 2,
        ConfirmInclude = All
    }
}
