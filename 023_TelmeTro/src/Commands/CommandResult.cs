/*
 * Outcome of a command run; Unknown is 0, the enum's default value.
 */
namespace TelmeTro.Commands
{
    public enum CommandResult
    {
        Unknown = 0,
        Successful = 1,
        Failed = 2,
        Cancelled = 3,
    }
}
