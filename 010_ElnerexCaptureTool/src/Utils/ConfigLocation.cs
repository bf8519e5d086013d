/*
 * Selects whether configuration is kept in the program folder or user folder.
 */
namespace Elnerex.CaptureTool.Utils
{
    internal enum ConfigLocation { ProgramFolder, UserFolder }
}
