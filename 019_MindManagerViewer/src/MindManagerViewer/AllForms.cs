/*
 * Central store of embedded resource names, command names and registry paths, plus static helpers
 * that the viewer's forms share. The folder fields are static state that stays null until other
 * code assigns it. Any helper that builds a path from one of those folders needs that folder to be
 * set first. The helpers cover icon conversion, building a cookie pattern, confirmation prompts,
 * filling a color list, resolving "..\" links against a document folder, and choosing file names
 * for new saves and polling copies.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Runtime.InteropServices;
using Elnerex.MindManager.Interop;
using System.Drawing;
using System.Windows.Forms;
using Icon = System.Drawing.Icon;
using Image = System.Drawing.Image;
using Color = System.Drawing.Color;

namespace MindManagerViewer
{
    public sealed class AllForms
    {
        public const string BROWSER = @"Mm8Browser.Resources.bmp.Browser_IeToolbar.bmp";
        public const string STRINGS = @"Mm8Browser.StringResources.ResStr";
        
        
        public const string BROWSERNAME = "Browser";
        public const string ICON_BROWSER_NAME = @"TP_Browser.png";
        public const string ICON_BROWSER_NAME_32 = @"TP_Browser_32.png";
        public const string ICON_BROWSER_RES = @"Mm8Browser.Resources.png.TP_Browser.png";
        public const string ICON_BROWSER_RES_32 = @"Mm8Browser.Resources.png.TP_Browser_32.png";
        public const string ICON_BROWSER_WARNING_RES = @"Mm8Browser.Resources.ico.Browser_crystal_ball.ico";
        public const string VIEW_ATTACHMENT_RES = @"Mm8Browser.Resources.png.Browser_attach.png";
        public const string VIEW_HYPERLINKS_RES = @"Mm8Browser.Resources.jpg.Browser_viewHyperlinks.png";
        public const string VIEW_HOME_RES = @"Mm8Browser.Resources.png.Browser_house.png";
        public const string VIEW_GO_RES = @"Mm8Browser.Resources.png.Browser_go.png";
        public const string VIEW_NEXT_RES = @"Mm8Browser.Resources.png.Browser_view_next.png";
        public const string VIEW_PREVIOUS_RES = @"Mm8Browser.Resources.png.Browser_view_previous.png";
        public const string VIEW_STOP_RES = @"Mm8Browser.Resources.png.Browser_stop.png";
        public const string VIEW_REFRESH_RES = @"Mm8Browser.Resources.png.Browser_refresh.png";
        public const string VIEW_ADD_LINK_RES = @"Mm8Browser.Resources.png.Browser_addurl.png";
        public const string VIEW_INFORMATION_RES = @"Mm8Browser.Resources.png.Browser_information.png";
        
        public const string VIEW_OPEN_EXTERNAL_RES = @"Mm8Browser.Resources.png.Browser_open_external.png";



        public const string ADD_IN_NAME = "Elnerex.Mm8Browser.AddIn";

        public const string ENABLE_COMMAND_HYPERLINKS = "EnableHyperlinks";
        public const string ENABLE_COMMAND_ATTACHMENTS = "EnableAttachments";
        public const string COMMAND_OPEN_HYPERLINK_EXTERNALLY = "OpenHyperlinkOutsideMM";
        public const string COMMAND_OPEN_ATTACHMENT_EXTERNALLY = "OpenAttachmentOutsideMM";
        public const string COMMAND_OPEN_HYPERLINK_EXTERNALLY_MANAGE = "ManageOpenHyperlinkOutsideMM";
        public const string COMMAND_OPEN_HYPERLINK_IN_BROWSER_MANAGE = "ManageOpenHyperlinkInBrowser";

        /// <summary>
        /// RegistryOperations opens this recent-file path under the current user hive and reads a
        /// "Path" value from each subkey.
        /// </summary>
        public const string REG_OPTIONS_PATH = @"Software\Elnerex\MindManager\23\AddIns\Elnerex.Mm8Browser.AddIn.23\Options";
        public const string REG_RECENT_FILE_PATH = @"Software\Elnerex\MindManager\23\AddIns\Elnerex.Mm8Browser.AddIn.23\RecentFileList";
        public const string REG_HOME_PAGE_PATH = @"Software\Elnerex\MindManager\23\Settings";

        /// <summary>
        /// These stay null until assigned at runtime, and Path.Combine throws on a null folder.
        /// GetPathToSavePolling, GetNextPossibleName and CreateDocumentFolder therefore need the
        /// matching field set first.
        /// </summary>
        public static string IMAGESFOLDER = null;
        public static string TEMPFOLDER = null;
        public static string TEMPFOLDERNEWSAVES = null;
        public static string TEMPFOLDERPOLLING = null;
        public static string ICON_BROWSER_PATH = null;
        public static string ICON_BROWSER_PATH_32 = null;

        /// <summary>
        /// Shared image store that BitmapToIcon(int) reads from by index.
        /// </summary>
        public static ImageList ImagesListMain = new ImageList();
        

        /// <summary>
        /// Appends ".config" to the full path of the executing assembly, so "Viewer.dll" becomes
        /// "Viewer.dll.config" in the same folder. The file may not exist; callers should check
        /// FileInfo.Exists.
        /// </summary>
        public static FileInfo GetConfigurationFileInfo()
        {
            return new FileInfo(Assembly.GetExecutingAssembly().Location + ".config");
        }

        /// <summary>
        /// Copies the image into a new Bitmap and wraps that bitmap's HICON in an Icon. The
        /// temporary bitmap can be disposed once the handle exists. A null image gives null.
        /// </summary>
        public static Icon BitmapToIcon(Image orgImage)
        {
            Icon ico = null;

            if (orgImage == null)
            {
                return ico;             
            }
            Bitmap icoBitmap = new Bitmap(orgImage);
            ico = Icon.FromHandle(icoBitmap.GetHicon());

            icoBitmap.Dispose();

            return ico;
        }

        /// <summary>
        /// Converts the image at the given index of ImagesListMain. It returns null only when the
        /// list is empty; otherwise the index must be in range or the indexer throws.
        /// </summary>
        public static Icon BitmapToIcon(int orgImage)
        {
            Icon ico = null;

            if (ImagesListMain.Images.Count > 0)
            {
                Bitmap icoBitmap = new Bitmap(ImagesListMain.Images[orgImage]);
                ico = Icon.FromHandle(icoBitmap.GetHicon());
                icoBitmap.Dispose();
            }

            return ico;
        }

        /// <summary>
        /// Turns a URL into a regex-style pattern of the prefix followed by ".*" and the escaped
        /// host. For a host a.b.c it gives replace + ".*a\.b\.c". An empty pattern comes back
        /// unchanged, and a non-absolute URL makes the Uri constructor throw.
        /// </summary>
        public static string SetupCookieCachePattern(string pattern, string replace)
        {
            string cachePattern = pattern;

            if (cachePattern.Length > 0)
            {
                Uri newUri = new Uri(cachePattern);

                cachePattern = newUri.Host;
                // Escapes each dot so it matches a literal dot rather than any character.
                cachePattern = cachePattern.Replace(".", @"\.");
                cachePattern = replace + @".*" + cachePattern;
            }

            return cachePattern;
        }

        /// <summary>
        /// True only when the user presses Yes in the modal Yes/No box owned by Win.
        /// </summary>
        public static bool AskForConfirmation(string Msg, IWin32Window Win)
        {
            DialogResult Result = MessageBox.Show(Win, Msg, "Confirmation Requested", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return (Result == DialogResult.Yes);
        }

        /// <summary>
        /// Fills the combo with Color.Empty first, then every known color that is neither a system
        /// color nor fully transparent (alpha 0), in enum order. It then selects the Empty entry.
        /// </summary>
        public static void LoadWebColors(System.Windows.Forms.ComboBox combo)
        {
            System.Array arrKnownColors = Enum.GetValues(typeof(KnownColor));

            combo.Items.Add(Color.Empty);
            foreach (KnownColor iColor in arrKnownColors)
            {
                Color clrColor = Color.FromKnownColor(iColor);
                if (!clrColor.IsSystemColor && (clrColor.A > 0))
                {
                    combo.Items.Add(Color.FromKnownColor(iColor));
                }
            }

            combo.SelectedIndex = 0;
        }

        /// <summary>
        /// Text that does not start with "..\" and contains "://" is treated as a URL and returned
        /// as is. Otherwise activeDocPath is expected to end with a separator. Its last character
        /// is cut off, and each "..\" removed from the front of relpath moves one folder up.
        /// Example: "..\..\a.txt" with "C:\m\n\" goes to "C:\m", then to "C:\", and ends as
        /// "C:\a.txt".
        /// </summary>
        public static string GetPathWithoutRelation(string relpath, string activeDocPath)
        {
            if (relpath.StartsWith(@"..\") == false & relpath.Contains("://"))
            {
                return relpath;
            }
            else
            {
                activeDocPath = activeDocPath.Substring(0, activeDocPath.Length - 1);
                while (relpath.IndexOf(@"..\") != -1)
                {

                    relpath = relpath.Substring(@"..\".Length);

                    activeDocPath = System.IO.Directory.GetParent(activeDocPath).ToString();
                }

                return Path.Combine(activeDocPath, relpath);
            }
        }

        [CLSCompliant(false)]
        public static string GetNextPossibleName(Elnerex.MindManager.Interop.Document parentDoc, string topicLabel)
        {
            // Control characters plus the characters Windows forbids in file names.
            char[] invalidChar = new char[] { '\a', '\b', '\f', '\n', '\r', '\t', '\v', '\\', '/', ':', '*', '\x003F', '\"', '\x003E', '\x003C', '|' };

            // The parent document does not affect the folder; GetPathToSaveNewSaves always returns
            // TEMPFOLDERNEWSAVES.
            string docPath = GetPathToSaveNewSaves(parentDoc);
            int numIter = 2;
            string strTopicLabel = topicLabel;

            int idx;

            //Valid file name
            do
            {
                idx = strTopicLabel.IndexOfAny(invalidChar);

                if (idx != -1)
                {

                    // Replace swaps every occurrence of the found character, so each pass clears
                    // one distinct bad character. "a/b:c" becomes "a_b_c" after two passes.
                    strTopicLabel = strTopicLabel.Replace(
                            strTopicLabel[idx], '_');
                }
            }
            while (idx != -1);
            
            if (File.Exists(Path.Combine(docPath, strTopicLabel + ".mmap")) == false)
            {
                return strTopicLabel;
            }

            // Tries _2, _3 and so on until no .mmap file has that name. If "Plan.mmap" and
            // "Plan_2.mmap" both exist, the result is "Plan_3". The returned name has no
            // extension.
            while (File.Exists(Path.Combine(docPath, strTopicLabel + '_'.ToString() + numIter.ToString() + ".mmap")))
                numIter++;
            return strTopicLabel + '_'.ToString() + numIter.ToString();
        }

        public static string GetPathToSavePolling(string topicGuid)
        {
            return Path.Combine(TEMPFOLDERPOLLING, GetSafeFilenameFromGuid(topicGuid));
        }

        /// <summary>
        /// Lowercases the text, turns spaces into underscores, then keeps only a-z, 0-9 and '-'.
        /// Text longer than 50 characters is cut to 49, and '-' or '.' is trimmed from both ends. "
        /// {AB-12 CD} " becomes "ab-12cd".
        /// </summary>
        static string GetSafeFilenameFromGuid(string topicGuid)
        {
            String text = topicGuid.Trim();
            text = text.Replace(" ", "_").ToLower();

            if (text.IndexOf("__") > -1)
                while (text.IndexOf("__") > -1)
                    text = text.Replace("__", "_");

            text = System.Text.RegularExpressions.Regex.Replace(text, "[^a-z0-9\\-]", "");

            if (text.Length > 50)
                text = text.Substring(0, 49);
            char[] chars = new char[] { '-', '.' };
            text = text.TrimStart(chars);
            text = text.TrimEnd(chars);

            return text;
        }

        [CLSCompliant(false)]
        public static string GetPathToSaveNewSaves(Document doc)
        {
            return TEMPFOLDERNEWSAVES;
        }

        /// <summary>
        /// Makes a subfolder named by the document's Guid under TEMPFOLDER, and only creates it
        /// when it is not already there.
        /// </summary>
        [CLSCompliant(false)]
        public static void CreateDocumentFolder(Document doc)
        {
            if (Directory.Exists(Path.Combine(TEMPFOLDER, doc.Guid)) == false)
            {
                Directory.CreateDirectory(Path.Combine(TEMPFOLDER, doc.Guid));
            }
        }
    }
}
