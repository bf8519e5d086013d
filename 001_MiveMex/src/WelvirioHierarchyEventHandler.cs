/*
 * Delegate for hierarchy events, taking a sender and WelvirioHierarchyEventArgs.
 */
namespace MiveMex
{
    public delegate void WelvirioHierarchyEventHandler(object sender, WelvirioHierarchyEventArgs e);
}
