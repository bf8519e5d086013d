/*
 * Receiver contract for alarms, given the data object, alarm object and labels.
 */
namespace MiveMex
{
    public interface WelvirioAlarmHandler
    {
        void Alarm(WelvirioObject data_obj, WelvirioObject alarm_obj, string alarm_label, string action, string subaction, object reserved);
    }
}
