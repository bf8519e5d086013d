/*
 * User roles; Undefined is zero and so the default value.
 */
namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public enum UserRole
    {
        Undefined,
        Basic,
        Pro,
    }
}
