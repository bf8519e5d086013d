// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro
{
    internal class MMUICommand
    {
        /// <summary>Which selection enables the command.</summary>
        public enum CommandScope { None, Universal, AllSPCTopics, AllNonBusinessTopics }
        public delegate void commandCallback();
    }
}
