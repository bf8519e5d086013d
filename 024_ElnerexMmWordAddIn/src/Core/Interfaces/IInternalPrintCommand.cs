namespace Elnerex.MmWordAddIn.Core.Interfaces
{
    using System;
    using Elnerex.AddInLibrary;

    /// <summary>
    /// The interface that represents internal print command.
    /// </summary>
    internal interface IInternalPrintCommand
    {
        /// <summary>
        /// Gets print command name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Prints the MindManager topic.
        /// </summary>
        /// <returns>The action that prints a topic.</returns>
        Action<ITopicReader, string> PrintTopic(DocumentWriter writer);
    }
}
