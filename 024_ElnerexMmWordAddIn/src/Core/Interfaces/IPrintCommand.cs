using System.Globalization;
using System.Threading;

namespace Elnerex.MmWordAddIn.Core.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using Elnerex.MmWordAddIn.Data;

    /// <summary>
    /// The interface that represents print command;
    /// </summary>
    internal interface IPrintCommand
    {
        /// <summary>
        /// Executes print operation asynchronously.
        /// </summary>
        /// <param name="printSettings">The print settings.</param>
        /// <returns>The result of the execution process.</returns>
        Task<bool> ExecuteAsync(PrintSettings printSettings, CultureInfo uiCulture, CancellationToken cancellationToken);

        /// <summary>
        /// Gets in the current print command name.
        /// </summary>
        string CommandName { get; }

        /// <summary>
        /// Occurs when progress start.
        /// </summary>
        event Action<int> ProgressStart;

        /// <summary>
        /// Occurs when progress.
        /// </summary>
        event Action<int, string> Progress;

        /// <summary>
        /// Occurs when the progress ends. 
        /// </summary>
        event Action<bool, string> ProgressEnd;
    }
}
