/*
 * Listener receiving an object with its WelvirioHierarchyData.
 */
namespace MiveMex
{
    public interface WelvirioHierarchyListener
    {
        void HierarchyCallback(WelvirioObject welvirio_object, WelvirioHierarchyData hierarchy_info);
    }
}
