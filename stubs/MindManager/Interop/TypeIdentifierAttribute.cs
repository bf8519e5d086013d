// Stands in for the host's type library (Elnerex.MindManager.Interop): there is no host type library to
// be type-equivalent with, so the interop files' [TypeIdentifier] resolves to this plain marker inside the
// namespace. (With System.Runtime.InteropServices.TypeIdentifierAttribute the C# compiler hides every such
// type from the projects that reference this assembly, CS1748.)
namespace Elnerex.MindManager.Interop
{
    [System.AttributeUsage(System.AttributeTargets.Interface | System.AttributeTargets.Enum | System.AttributeTargets.Delegate | System.AttributeTargets.Struct)]
    internal sealed class TypeIdentifierAttribute : System.Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}
