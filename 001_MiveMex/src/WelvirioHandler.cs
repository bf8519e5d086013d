/*
 * Handler contract: an entry point for call events, plus cloning.
 */
namespace MiveMex
{
    public interface WelvirioHandler
    {
        void EntryPoint(WelvirioCallEvent call_event);
        WelvirioHandler Clone();
    }
}
