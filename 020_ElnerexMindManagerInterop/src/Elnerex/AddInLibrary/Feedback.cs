using System;
using Elnerex.AddInLibrary.Data;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    /// <summary>Categories of the host's usage feedback events (may be combined).</summary>
    [Flags]
    public enum FeedbackCategories
    {
        None = 0, MapExport = 1, DeckExport = 2, Import = 4, UIButton = 8, Button = 16, Ribbon = 32, Host = 64, Task = 128
    }

    /// <summary>Actions of the host's usage feedback events.</summary>
    public enum FeedbackActions
    {
        MapExportSelected, MapExportSucceeded, MapExportFailed, DeckExportSelected, DeckExportSucceeded, DeckExportFailed,
        ImportSelected, ImportSucceeded, ImportFailed, ExportWizard, ImportExcel,
        Start, Finish, Cancel, ImportStart, ImportCompleted, ImportAborted
    }

    /// <summary>Sends usage feedback events through the host's feedback manager.</summary>
    public interface IFeedbackManager : IDisposable
    {
        string ActionToString(FeedbackActions action);
        void SendEvent(IMapReader reader, FeedbackCategories category, FeedbackActions action, string label);
        void SendEvent(FeedbackCategories category, FeedbackActions action, string label, int value);
    }

    public static class IFeedbackManagerExtensions
    {
        public static void SendUICommandEvent(IFeedbackManager feedbackManager, IMapReader map, FeedbackCategories category, string action, string label, string screenView)
        {
            (feedbackManager as FeedbackManager)?.SendUICommandEvent(map, category, action, label, screenView);
        }
    }

    /// <summary>Picks the feedback category and actions of an export from what the map is (map or slide deck).</summary>
    public static class FeedbackUtils
    {
        private static bool IsDeck(IMapReader map) => map != null && (map.Type == MapType.SlideDeck || map.Type == MapType.SlideDeckTemplate);

        public static FeedbackCategories GetExportCategory(IMapReader map) => IsDeck(map) ? FeedbackCategories.DeckExport : FeedbackCategories.MapExport;
        public static FeedbackActions GetExportSelectedAction(IMapReader map) => IsDeck(map) ? FeedbackActions.DeckExportSelected : FeedbackActions.MapExportSelected;
        public static FeedbackActions GetExportSucceededAction(IMapReader map) => IsDeck(map) ? FeedbackActions.DeckExportSucceeded : FeedbackActions.MapExportSucceeded;
        public static FeedbackActions GetExportFailedAction(IMapReader map) => IsDeck(map) ? FeedbackActions.DeckExportFailed : FeedbackActions.MapExportFailed;
    }

    internal sealed class FeedbackManager : IFeedbackManager
    {
        private Mm.IFeedbackManager m_manager;

        internal FeedbackManager(Mm.IFeedbackManager manager)
        {
            m_manager = manager;
        }

        public string ActionToString(FeedbackActions action)
        {
            return m_manager?.get_Action(MmUtils.ToFeedbackAction(action)) ?? action.ToString();
        }

        public void SendEvent(IMapReader reader, FeedbackCategories category, FeedbackActions action, string label)
        {
            Mm.Document document = (reader as MapReader)?.Document;
            string actionName = ActionToString(action);
            if (document != null)
                m_manager?.GetDocumentManager(document)?.SendCustomEvent(MmUtils.ToFeedbackCategorie(category), actionName, label, 0);
            else
                m_manager?.SendCustomEvent(MmUtils.ToFeedbackCategorie(category), actionName, label, 0);
        }

        public void SendEvent(FeedbackCategories category, FeedbackActions action, string label, int value)
        {
            m_manager?.SendCustomEvent(MmUtils.ToFeedbackCategorie(category), ActionToString(action), label, value);
        }

        internal void SendUICommandEvent(IMapReader map, FeedbackCategories category, string action, string label, string screenView)
        {
            Mm.Document document = (map as MapReader)?.Document;
            if (document != null)
                m_manager?.GetDocumentManager(document)?.SendUICommandEvent(MmUtils.ToFeedbackCategorie(category), action, label, screenView);
            else
                m_manager?.SendUICommandEvent(MmUtils.ToFeedbackCategorie(category), action, label, screenView);
        }

        public void Dispose()
        {
            ComUtilities.Release(m_manager);
            m_manager = null;
        }
    }
}
