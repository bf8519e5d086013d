// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public enum MmCustomPropertyFormatType
    {
        mmCustomPropertyFormatTypeText = 1,
        mmCustomPropertyFormatTypeColor = 2,
        mmCustomPropertyFormatTypeDate = 3,
        mmCustomPropertyFormatTypeTime = 4,
        mmCustomPropertyFormatTypeDateAndTime = 5,
        mmCustomPropertyFormatTypeMaskedField = 6,
        mmCustomPropertyFormatTypeMultiLineText = 7,
        mmCustomPropertyFormatTypeBoolean = 8,
        mmCustomPropertyFormatTypeInteger = 9,
        mmCustomPropertyFormatTypeCurrency = 10,
        mmCustomPropertyFormatTypePercentage = 11,
        mmCustomPropertyFormatTypeFileOrFolderLink = 12,
        mmCustomPropertyFormatTypeList = 13,
        mmCustomPropertyFormatTypeReal = 14,
        mmCustomPropertyFormatTypeCustom = 15,
        mmCustomPropertyFormatTypeUserDefined1 = 16
    }
}
