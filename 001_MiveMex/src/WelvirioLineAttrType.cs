/*
 * Line attribute setting: zero for no fill, one for line and fill.
 */
namespace MiveMex
{
    public enum WelvirioLineAttrType
    {
        LINE_NO_FILL = 0,
        LINE_AND_FILL = 1
    }
}
