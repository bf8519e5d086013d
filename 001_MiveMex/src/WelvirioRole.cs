namespace MiveMex
{
    /// <summary>
    /// The property a transform drives; MAX_XR sits one past the last role.
    /// </summary>
    public enum WelvirioRole
    {
        UNDEFINED_XR = 0,
        GEOM_XR = 1,
        COLOR_XR = 2,
        THICKNESS_XR = 3,
        LINE_TYPE_XR = 4,
        FONT_TYPE_XR = 5,
        FONT_SIZE_XR = 6,
        GDATA_XR = 7,
        DDATA_XR = 8,
        SDATA_XR = 9,
        MAX_XR = 10,
        // Names the native slider handler uses. Its STRING_XR and XFORMED_DDATA_XR stand for resource
        // types (1 string, 4 object) and the double cache kind (4), not for roles.
        XFORMED_DDATA_XR = 4,
        STRING_XR = 1,
        INTEGER_XR = 8
    }
}
