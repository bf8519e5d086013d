/*
 * Contract for containers with positional add and delete, searching and a size query; the
 * extension below lets callers add with one argument and defaults for the rest.
 */
namespace MiveMex
{
    public interface WelvirioContainer
    {
        bool Add(object element, int position, int modifier, object index, object dummy);
        bool Delete(int position, int modifier, object index, bool Replace, object replace_object, object dummy);
        object Find(object find_object, int start_pos, int direction, object index, int search_type, int searct_tag_type);
        object FindBy(int count, int start, object index);
        int GetSizeI();
    }

    /// <summary>Add with one argument appends the element at the end (position 0).</summary>
    internal static class WelvirioContainerAdd
    {
        internal static bool Add(this WelvirioContainer container, object element) { return container.Add(element, 0, 0, null, null); }
    }
}
