/*
 * Formatter returning a label string for an axis value or time.
 */
namespace MiveMex
{
    public interface WelvirioLabelFormatter
    {
        string GetString(WelvirioObject axis, WelvirioLabelType label_type, WelvirioValueType value_type, double value, long sec, double fractional_sec, object reserved);
    }
}
