using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
#if !MM2007
[assembly: AssemblyTitle("Mm8")]
#else
[assembly: AssemblyTitle("Mm2007")]
#endif
[assembly: AssemblyVersion("23.0.154.0")]
[assembly: AssemblyFileVersion("23.0.154.0")]

[assembly: AssemblyDelaySign(false)]

[assembly: SecurityTransparent]
