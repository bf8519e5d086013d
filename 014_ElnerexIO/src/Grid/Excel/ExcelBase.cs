namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// Internal base class.
    /// </summary>
    internal class ExcelBase
    {
        /// <summary>
        /// The maximum length of sheet names. (Not sheet label)
        /// </summary>
        protected const int c_maxSheetNameLength = 31;   //A global sheet/Tab name limit.
    }
}
