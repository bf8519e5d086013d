/*
 * Per-object action for traversals; WelvirioClearFunc implements it.
 */
namespace MiveMex
{
    internal interface WelvirioTraverseFunction
    {
        bool Action(WelvirioObject object_cs, object data, WelvirioMessage msg);
    }
}
