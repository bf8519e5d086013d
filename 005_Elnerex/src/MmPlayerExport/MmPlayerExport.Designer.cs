using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// Strongly typed access to the localized strings of the add-in.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class MmPlayerExport
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal MmPlayerExport()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Elnerex.MmPlayerExport.MmPlayerExport", typeof(MmPlayerExport).Assembly);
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

        internal static string CancelButton
        {
            get { return ResourceManager.GetString("CancelButton", resourceCulture); }
        }

        internal static string CloseButton
        {
            get { return ResourceManager.GetString("CloseButton", resourceCulture); }
        }

        internal static string DisplayName
        {
            get { return ResourceManager.GetString("DisplayName", resourceCulture); }
        }

        internal static string ErrorMessageCaption
        {
            get { return ResourceManager.GetString("ErrorMessageCaption", resourceCulture); }
        }

        internal static string ErrorTextJavaVersion
        {
            get { return ResourceManager.GetString("ErrorTextJavaVersion", resourceCulture); }
        }

        internal static string ErrorTextNoJava
        {
            get { return ResourceManager.GetString("ErrorTextNoJava", resourceCulture); }
        }

        internal static string ExportCompleted
        {
            get { return ResourceManager.GetString("ExportCompleted", resourceCulture); }
        }

        internal static string ExportDialogTitle
        {
            get { return ResourceManager.GetString("ExportDialogTitle", resourceCulture); }
        }

        internal static string ExportFilterName
        {
            get { return ResourceManager.GetString("ExportFilterName", resourceCulture); }
        }

        internal static string ExportFilterPdfDescription
        {
            get { return ResourceManager.GetString("ExportFilterPdfDescription", resourceCulture); }
        }

        internal static string ExportFilterSwfDescription
        {
            get { return ResourceManager.GetString("ExportFilterSwfDescription", resourceCulture); }
        }

        internal static string ExportGroupCaption
        {
            get { return ResourceManager.GetString("ExportGroupCaption", resourceCulture); }
        }

        internal static string ExportPdfCaption
        {
            get { return ResourceManager.GetString("ExportPdfCaption", resourceCulture); }
        }

        internal static string ExportPdfTooltip
        {
            get { return ResourceManager.GetString("ExportPdfTooltip", resourceCulture); }
        }

        internal static string ExportSwfCaption
        {
            get { return ResourceManager.GetString("ExportSwfCaption", resourceCulture); }
        }

        internal static string ExportSwfTooltip
        {
            get { return ResourceManager.GetString("ExportSwfTooltip", resourceCulture); }
        }

        internal static string FormatPdf
        {
            get { return ResourceManager.GetString("FormatPdf", resourceCulture); }
        }

        internal static string FormatSwf
        {
            get { return ResourceManager.GetString("FormatSwf", resourceCulture); }
        }

        internal static string JreErrorDialogTitle
        {
            get { return ResourceManager.GetString("JreErrorDialogTitle", resourceCulture); }
        }

        internal static string MailBody
        {
            get { return ResourceManager.GetString("MailBody", resourceCulture); }
        }

        internal static string OkButton
        {
            get { return ResourceManager.GetString("OkButton", resourceCulture); }
        }

        internal static string OpenButton
        {
            get { return ResourceManager.GetString("OpenButton", resourceCulture); }
        }

        internal static string OpenFileDialogTitle
        {
            get { return ResourceManager.GetString("OpenFileDialogTitle", resourceCulture); }
        }

        internal static string ProgressDialogTitle
        {
            get { return ResourceManager.GetString("ProgressDialogTitle", resourceCulture); }
        }

        internal static string ProgressText
        {
            get { return ResourceManager.GetString("ProgressText", resourceCulture); }
        }

        internal static string SendCaption
        {
            get { return ResourceManager.GetString("SendCaption", resourceCulture); }
        }

        internal static string SendFormatDialogTitle
        {
            get { return ResourceManager.GetString("SendFormatDialogTitle", resourceCulture); }
        }

        internal static string SendFormatPrompt
        {
            get { return ResourceManager.GetString("SendFormatPrompt", resourceCulture); }
        }

        internal static string SendRibbonCaption
        {
            get { return ResourceManager.GetString("SendRibbonCaption", resourceCulture); }
        }

        internal static string SendTooltip
        {
            get { return ResourceManager.GetString("SendTooltip", resourceCulture); }
        }

        internal static string WebServiceError
        {
            get { return ResourceManager.GetString("WebServiceError", resourceCulture); }
        }
    }
}
