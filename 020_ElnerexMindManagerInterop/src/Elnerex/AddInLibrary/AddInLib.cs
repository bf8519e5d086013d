using Elnerex.AddInLibrary.Data;
using Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    /// <summary>The library's entry points: logger, temp files and the host application wrapper.</summary>
    public static class AddInLib
    {
        public static ILogger CreateLogger(LogCategory category, string name)
        {
            return new FileLogger(category, name);
        }

        public static ITempFileCollection CreateTempFileCollection(string name, ILogger logger)
        {
            return new TempFileCollection(name, logger);
        }

        public static IApplication GetApplication(Application application, ILogger logger, ITempFileCollection tempFiles, bool ownsApplication)
        {
            return new ApplicationWrapper(application, logger, tempFiles, ownsApplication);
        }
    }
}
