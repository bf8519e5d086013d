using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Elnerex.MmOpml
{
    /// <summary>
    /// Strongly typed access to the localized strings of the add-in.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class MmOpml
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal MmOpml()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Elnerex.MmOpml.MmOpml", typeof(MmOpml).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DisplayName
        {
            get { return ResourceManager.GetString("DisplayName", resourceCulture); }
        }

        internal static string ExportCaption
        {
            get { return ResourceManager.GetString("ExportCaption", resourceCulture); }
        }

        internal static string ExportDialogTitle
        {
            get { return ResourceManager.GetString("ExportDialogTitle", resourceCulture); }
        }

        internal static string ExportError
        {
            get { return ResourceManager.GetString("ExportError", resourceCulture); }
        }

        internal static string ExportProgressCaption
        {
            get { return ResourceManager.GetString("ExportProgressCaption", resourceCulture); }
        }

        internal static string ExportTooltip
        {
            get { return ResourceManager.GetString("ExportTooltip", resourceCulture); }
        }

        internal static string ImportCaption
        {
            get { return ResourceManager.GetString("ImportCaption", resourceCulture); }
        }

        internal static string ImportDialogTitle
        {
            get { return ResourceManager.GetString("ImportDialogTitle", resourceCulture); }
        }

        internal static string ImportError
        {
            get { return ResourceManager.GetString("ImportError", resourceCulture); }
        }

        internal static string ImportProgressCaption
        {
            get { return ResourceManager.GetString("ImportProgressCaption", resourceCulture); }
        }

        internal static string ImportTooltip
        {
            get { return ResourceManager.GetString("ImportTooltip", resourceCulture); }
        }

        internal static string SendCaption
        {
            get { return ResourceManager.GetString("SendCaption", resourceCulture); }
        }

        internal static string SendDialogTitle
        {
            get { return ResourceManager.GetString("SendDialogTitle", resourceCulture); }
        }

        internal static string SendToXslError
        {
            get { return ResourceManager.GetString("SendToXslError", resourceCulture); }
        }
    }
}
