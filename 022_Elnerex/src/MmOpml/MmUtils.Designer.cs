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
            if ((docType == MmDocumentType.mmDocTypeSlides) ||
                (docType == MmDocumentType.mmDocTypePresentationExchange))
            {
                value = true;
            }
            return value;
        }

        internal static MmFeedbackCategories GetDocumentExportCategory(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackCategories.mmFeedbackCatExportTopicData;
            else
                return MmFeedbackCategories.mmCatExportSlideDeckData;
        }

        internal static MmFeedbackActions GetDocumentExportSelectedAction(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackActions.mmFeedbackActExportSelectedFormat;
            else
                return MmFeedbackActions.mmFeedbackActExportSelectedFormat_SlideDeckAriaIncluded;
        }

        internal static MmFeedbackActions GetDocumentExportSucceededAction(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackActions.mmFeedbackActExportSucceeded;
            else
                return MmFeedbackActions.mmFeedbackActExportSucceeded_SlideDeckAriaIncluded;
        }

        internal static MmFeedbackActions GetDocumentExportFailedAction(Document document)
        {
            if (!MmUtils.IsSlideDeckDocument(document))
                return MmFeedbackActions.mmFeedbackActExportFailed;
            else
                return MmFeedbackActions.mmFeedbackActExportFailed_SlideDeckAriaIncluded;
        }
    }
}
