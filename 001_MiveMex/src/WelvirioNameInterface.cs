/*
 * Contract returning an object's search name string.
 */
namespace MiveMex
{
    public interface WelvirioNameInterface
    {
        string GetSearchName();
    }
}
