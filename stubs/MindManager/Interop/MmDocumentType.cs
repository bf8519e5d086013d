// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public enum MmDocumentType
    {
        mmDocumentTypeMap = 1,
        mmDocumentTypeMapTemplate = 2,
        mmDocumentTypeMapPart = 3,
        mmDocumentTypeStyle = 4,
        mmDocumentTypeMarkersSet = 5,
        mmDocumentTypeMagicMarkupTemplate = 6,
        mmDocumentTypeSlideDeck = 7,
        mmDocumentTypeSlideDeckTemplate = 8,
        mmDocumentTypePresentationExchange = 9
    }
}
