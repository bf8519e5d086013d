namespace MiveMex
{
    /// <summary>
    /// The kind of element a container holds.
    /// </summary>
    public enum WelvirioContainerType
    {
        WELVIRIO_OBJECT = 1,
        NATIVE_OBJECT = 10,
        STRING = 2,
        INT_VALUE = 3,
        WELVIRIO_NON_DRAWABLE_OBJECT = 6,
        OBJECT = 1,
        WELVIRIO_CONTAINER = 1,
        WELVIRIO_LIST = 1,
        WELVIRIO_CLONE_REF = 4,
        WELVIRIO_COPY_REF = 5,
        WELVIRIO_ANIMATOR = 6
    }
}
