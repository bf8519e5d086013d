/*
 * Container contract exposing only Flush, which takes the new size.
 */
namespace MiveMex
{
    public interface WelvirioBasicContainer
    {
        void Flush(int new_size);
    }
}
