// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface CustomPropertiesDefinition
    {
        CustomPropertyDefinitionCollection CustomPropertyDefinitionCollection { get; }
        event ICustomPropertiesDefinitionEvents_CanDefinePropertiesEventHandler CanDefineProperties;
        event ICustomPropertiesDefinitionEvents_CanShowBasicOrAllPropertiesEventHandler CanShowBasicOrAllProperties;
    }

    public delegate void ICustomPropertiesDefinitionEvents_CanDefinePropertiesEventHandler(out bool pCanDefineProperties);
    public delegate void ICustomPropertiesDefinitionEvents_CanShowBasicOrAllPropertiesEventHandler(out bool pCanShowBasicOrAllProperties);
}
