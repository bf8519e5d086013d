// Stands in for the host's Topic: the lines MapHost prints for a topic's data. Add a line here when the
// stand-in starts holding more (attributes, properties, task fields, markers, links).
using System.Collections.Generic;

namespace Elnerex.MindManager.Host
{
    public partial class HostTopic
    {
        public IEnumerable<string> DataLines()
        {
            if (NotesText.Length > 0) yield return "notes: " + NotesText;
            foreach (string line in Attributes.Lines()) yield return "attribute: " + line;
        }
    }
}
