namespace Elnerex.MmWordAddIn.Data
{
    using System;

    /// <summary>
    /// Defines how icons are represented.
    /// </summary>
    [Flags]
    internal enum IconsRepresentation
    {
        /// <summary>
        /// A flags enum where TextAndImage is Text | Image (1 | 2 = 3). It has no zero member.
        /// </summary>
        Text = 1,
        Image = 2,
        TextAndImage = 3
    }
}
