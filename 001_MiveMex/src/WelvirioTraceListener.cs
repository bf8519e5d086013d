/*
 * Listener receiving an object with its WelvirioTraceData.
 */
namespace MiveMex
{
    public interface WelvirioTraceListener
    {
        void TraceCallback(WelvirioObject welvirio_object, WelvirioTraceData trace_info);
    }
}
