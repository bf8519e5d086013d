using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace

namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Static helpers for image file paths, error display and this add-in's COM identity and
    /// registry key.
    /// </summary>
    internal static class ExceExportAddInUtilities
    {

        #region Methods
        /// <summary>
        /// Returns the full path to the specfied icon file.
        /// </summary>
        /// <param name="fileName">The name of the icon file to find.</param>
        /// <returns>The full path to the specified icon file</returns>
        internal static string ImagePath(string fileName)
        {
            // Images are looked up in a "sys" folder beside the add-in assembly, giving <assembly
            // folder>\sys\<fileName>.
            string assemblyPath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
            string imagesPath = Path.Combine( assemblyPath, "sys" );
            string imagePath = Path.Combine( imagesPath, fileName );
            return imagePath;
        }

        /// <summary>
        /// Reports the specified error to the user.
        /// </summary>
        /// <param name="se">The exception to report.</param>
        /// <param name="caption">The caption for the message box window.</param>
        internal static void HandleError(System.Exception se,string caption)
        {
            // Zero means no MessageBoxOptions flags are set. The null owner leaves the box without
            // a parent window.
            const MessageBoxOptions options = 0;
            MessageBox.Show(null, se.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, options);
        }

        /// <summary>
        /// Return this add-in's COM Prog ID.
        /// </summary>
        /// <param name="includeVersion">True to include the version,
        ///  false to strip off (minor) version.</param>
        /// <returns>This add-in's COM Prog ID.</returns>
        internal static string GetProgramId(bool includeVersion)
        {
            // Reads the ProgId attribute declared on ExcelExportAddIn. That attribute must stay on
            // the class, or the lookup returns null and the next access throws.
            var progIdAttribute = (ProgIdAttribute) TypeDescriptor.GetAttributes(typeof (ExcelExportAddIn))[typeof (ProgIdAttribute)];
            if (includeVersion)
            {
                return progIdAttribute.Value;
            }
            string progIdWithoutVersion = progIdAttribute.Value;
            // Example: "Elnerex.Mm10ExcelExportAddIn.18" becomes "Elnerex.Mm10ExcelExportAddIn".
            // Because of pos > 0, a ProgId with no dot, or with only a leading dot, is returned
            // unchanged.
            int pos = progIdAttribute.Value.LastIndexOf('.');
            if (pos > 0)
            {
                progIdWithoutVersion = progIdAttribute.Value.Substring(0, pos);
            }
            return progIdWithoutVersion;
        }

        /// <summary>
        /// Return This add-in's COM registration key under the MindManager registry branch.
        /// </summary>
        /// <returns>This add-in's COM registration key.</returns>
        internal static string GetAddInRegistryKey()
        {
            // Only the major assembly version is used, so all minor versions share one key. The
            // ProgId keeps its version suffix, giving ...\<major>\AddIns\<full ProgId>.
            var version = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            string progId = GetProgramId(true);

            return @"Software\Elnerex\MindManager\" + version + @"\AddIns\" + progId;
        }

        #endregion
    }
}
