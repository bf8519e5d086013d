/*
 * Low-level object contract for cloning, message sending and integer-keyed attribute access; every
 * member is hidden from editor completion through EditorBrowsableState.Never.
 */
namespace MiveMex
{
    using System.ComponentModel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface WelvirioInterface
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        WelvirioObject Clone(WelvirioMessage msg);
        [EditorBrowsable(EditorBrowsableState.Never)]
        int SendMessage(WelvirioMessage msg);
        [EditorBrowsable(EditorBrowsableState.Never)]
        object GetSpecAttribute(int attr_type);
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool SetSpecAttribute(int attr_type, object attr);
    }
}
