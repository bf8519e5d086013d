/*
 * Tag flags; ATTR_TAG and LOGIC_TAG share their bits with the EXPORT tags.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioTagType
    {
        DATA_TAG = 1,
        EXPORT_TAG = 2,
        EXPORT_DYN_TAG = 4,
        ATTR_TAG = 2,
        LOGIC_TAG = 4
    }
}
