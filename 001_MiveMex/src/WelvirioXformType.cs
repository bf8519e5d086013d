namespace MiveMex
{
    /// <summary>
    /// The codes are stored, and gaps such as 19, 29, 34, 38, 39 and 50 are left unused, so
    /// existing values must never be renumbered. MAX_XFORM_TYPE sits one past the last code.
    /// </summary>
    public enum WelvirioXformType
    {
        TRANSLATE_XF = 2,
        MATRIX_XF = 5,
        PATH_XF = 6,
        TRANSLATE_X_XF = 7,
        TRANSLATE_Y_XF = 8,
        TRANSLATE_Z_XF = 9,
        TRANSLATE_XYZ_XF = 10,
        SCALE_X_XF = 11,
        SCALE_Y_XF = 12,
        SCALE_Z_XF = 13,
        SCALE_XYZ_XF = 14,
        ROTATE_X_XF = 15,
        ROTATE_Y_XF = 16,
        ROTATE_Z_XF = 17,
        CONCATENATE_XF = 18,
        D_FORMAT_XF = 20,
        S_FORMAT_XF = 21,
        LIST_XF = 22,
        DIVIDE_XF = 23,
        TRANSFER_XF = 24,
        RANGE_XF = 25,
        THRESHOLD_XF = 26,
        SCALE_TRANSLATE_XF = 27,
        SCALE_TRANSLATE_XYZ_XF = 28,
        SHEAR_X_XF = 30,
        SHEAR_Y_XF = 0x1f,
        SHEAR_Z_XF = 0x20,
        TIMER_XF = 0x21,
        BOOLEAN_XF = 0x23,
        SLIST_XF = 0x24,
        STRING_CONCAT_XF = 0x25,
        RANGE_CHECK_XF = 40,
        RANGE_ALARM_XF = 0x29,
        RANGE2_ALARM_XF = 0x2a,
        CHANGE_ALARM_XF = 0x2b,
        WORLD_OFFSET_XF = 0x2c,
        SCREEN_OFFSET_XF = 0x2d,
        SCALE_SX_XF = 0x2e,
        SCALE_SY_XF = 0x2f,
        SCALE_SZ_XF = 0x30,
        TIME_FORMAT_XF = 0x31,
        RANGE_CONVERSION_XF = 0x33,
        IDENTITY_XF = 0x34,
        LINEAR3_XF = 0x35,
        MAX_XFORM_TYPE = 0x36
    }
}
