/*
 * Traversal action that clears each visited object's marked flag and returns true on every call.
 */
namespace MiveMex
{
    internal class WelvirioClearFunc : WelvirioTraverseFunction
    {
        public bool Action(WelvirioObject object_cs, object data, WelvirioMessage msg)
        {
            object_cs.marked = false;
            return true;
        }
    }
}
