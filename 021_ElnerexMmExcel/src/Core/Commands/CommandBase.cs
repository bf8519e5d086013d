using System.Threading;
using System.Threading.Tasks;
using Elnerex.AddInLibrary;

namespace Elnerex.MmExcel.Core.Commands
{
    /// <summary>
    /// The base class for all the commands executed from the UI
    /// </summary>
    internal abstract class CommandBase
    {
        /// <summary>
        /// Returns whether the command succeeded; implementations should honour the token to
        /// support cancellation.
        /// </summary>
        internal abstract Task<bool> ExecuteAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Settable so the logger can be assigned after construction.
        /// </summary>
        internal ILogger Logger { get; set; }
    }
}
