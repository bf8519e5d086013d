namespace MiveMex
{
    /// <summary>
    /// Severity categories; value 1 is not used.
    /// </summary>
    public enum WelvirioErrorType
    {
        INTERNAL_ERROR = 0,
        USER_ERROR = 2,
        USER_ERROR_NO_STACK = 3,
        WARNING = 4,
        LOGGING = 5,
        // Names other files use for the same levels.
        INTERNAL = 0,
        ERROR_INTERNAL = 0,
        ERROR_USER = 2,
        ERROR_WARNING = 4,
        ERROR_DEBUG = 5,
        INFO = 5,
        MESSAGE = 6
    }
}
