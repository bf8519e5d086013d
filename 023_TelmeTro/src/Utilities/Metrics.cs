// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro.Utilities
{
    public class Metrics
    {
    }
}
