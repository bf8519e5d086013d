// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro.Filter_Components
{
    public class filterUIDate : filterUIBase
    {
    }
    public class filterUIUser : filterUIBase
    {
    }
    public class filterUIDateAndRange : filterUIBase
    {
    }
    public class filterUITextSelection : filterUIBase
    {
    }
    public class filterUIKeywordFreeForm : filterUIBase
    {
    }
    public class filterUIUserText : filterUIBase
    {
    }
    public class filterUIPercentComplete : filterUIBase
    {
    }
    public class filterUIDateRange : filterUIBase
    {
    }
}
