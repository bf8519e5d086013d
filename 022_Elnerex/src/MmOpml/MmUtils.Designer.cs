using Microsoft.Win32;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmOpml
{
    internal static class MmUtils
    {
        internal static bool IsSlideDeckDocument(Document document)
        {
            bool value = false;
            MmDocumentType docType = document.Type;
            if ((docType == MmDocumentType.mmDocumentTypeSlideDeck) ||
                (docType == MmDocumentType.mmDocumentTypePresentationExchange))
            {
                value = true;
            }
            return value;
        }

        internal static MmFeedbackCategories GetDocumentExportCategory(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackCategories.MmFeedbackCategoryMapExports;
            else
                return MmFeedbackCategories.MmFeedbackCategoryDeckExports;
        }

        internal static MmFeedbackActions GetDocumentExportSelectedAction(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackActions.MmFeedbackActionMapExportSelected;
            else
                return MmFeedbackActions.MmFeedbackActionDeckExportSelected;
        }

        internal static MmFeedbackActions GetDocumentExportSucceededAction(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackActions.MmFeedbackActionMapExportSucceeded;
            else
                return MmFeedbackActions.MmFeedbackActionDeckExportSucceeded;
        }

        internal static MmFeedbackActions GetDocumentExportFailedAction(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackActions.MmFeedbackActionMapExportFailed;
            else
                return MmFeedbackActions.MmFeedbackActionDeckExportFailed;
        }
    }
}
