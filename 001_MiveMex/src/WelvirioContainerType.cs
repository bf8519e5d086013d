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
        // Non-drawable object containers (lists and arrays of objects that are traversed but not
        // drawn) and their drawable counterparts; a list object's own type code is 10.
        WELVIRIO_CONTAINER = 6,
        WELVIRIO_LIST = 10,
        WELVIRIO_CLONE_REF = 6,
        WELVIRIO_COPY_REF = 5,
        WELVIRIO_ANIMATOR = 5
    }
}
