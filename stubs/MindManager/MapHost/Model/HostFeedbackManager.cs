// Stands in for the host's feedback (usage event) manager: events are kept in memory, sent nowhere.
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostFeedbackManager : IFeedbackManager, IDocumentFeedbackManager
    {
        public List<string> Events { get; } = new List<string>();

        public string get_Action(MmFeedbackActions Action) => Action.ToString();

        public void SendCustomEvent(MmFeedbackCategories Category, string Action, string Label, int Value = 0)
        {
            Events.Add(Category + "/" + Action + "/" + Label);
        }

        public void SendUICommandEvent(MmFeedbackCategories Category, string Action, string Label, string screenView)
        {
            Events.Add(Category + "/" + Action + "/" + Label + "/" + screenView);
        }

        public IDocumentFeedbackManager GetDocumentManager(Document pDocument) => this;
    }
}
