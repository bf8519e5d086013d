namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Defines export wizard modes.
    /// </summary>
    internal enum ExportWizardMode
    {
        /// <summary>
        /// Exports without showing the wizard at all.
        /// </summary>
        Quick,

        /// <summary>
        /// Exports with choices configurable on the main wizard page.
        /// </summary>
        Custom
    }
}
