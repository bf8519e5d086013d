namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Document object types. 
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmDocumentObjectType")]
    public enum MmDocumentObjectType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        mmDocumentObjectTypeUnknown = 0x0000,

        /// <summary>
        /// Topic.
        /// </summary>
        mmDocumentObjectTypeTopic = 0x0001,

        /// <summary>
        /// Boundary.
        /// </summary>
        mmDocumentObjectTypeBoundary = 0x0002,

        /// <summary>
        /// Relationship.
        /// </summary>
        mmDocumentObjectTypeRelationship = 0x0003,

        /// <summary>
        /// Background object.
        /// </summary>
        mmDocumentObjectTypeBackgroundObject = 0x0004,

        /// <summary>
        /// Data model object.
        /// </summary>
        mmDocumentObjectTypeDataModelObjectsSet = 0x0005,
    }
}
