namespace Elnerex.IO.Properties
{
    /// <summary>
    /// Strongly typed access to the strings of Resources.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager s_resourceManager;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new global::System.Resources.ResourceManager("Elnerex.IO.Properties.Resources", typeof(Resources).Assembly);
                return s_resourceManager;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>"{0} ({1})": a sheet name made unique.</summary>
        internal static string SheetName_Format => ResourceManager.GetString("SheetName_Format", Culture);
    }
}
