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
        LOGGING = 5
    }
}
