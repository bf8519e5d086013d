/*
 * Content sources: file, URL or stream, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioMediumType
    {
        FILE = 0,
        URL = 1,
        STREAM = 2
    }
}
