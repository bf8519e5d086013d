/*
 * Comparer contract returning an int that orders two objects.
 */
namespace MiveMex
{
    public interface WelvirioSortInterface
    {
        int compare(WelvirioObject obj1, WelvirioObject obj2);
    }
}
