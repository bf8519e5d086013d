using System.Data.Common;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Elnerex.Tests.Host
{
    /// <summary>
    /// Under Mono the first SOAP client in the process (System.Web.Services: 007's and 025's jobs) puts System.Web's
    /// configuration in place of the test program's, which then no longer shows the data providers App.config registers
    /// for 013; the provider table is read once, before any test.
    /// </summary>
    internal static class DataProviders
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ReadOnce() => DbProviderFactories.GetFactoryClasses();
    }
}
