// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro.Properties
{
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());
    }
}
