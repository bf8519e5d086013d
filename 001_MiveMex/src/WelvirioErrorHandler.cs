/*
 * Receiver for error messages with their error type and exception.
 */
namespace MiveMex
{
    using System;

    public interface WelvirioErrorHandler
    {
        void Error(string message, WelvirioErrorType type, Exception e);
    }
}
