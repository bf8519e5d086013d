// Written for the lost resource file: the strings the add-in reads (MmAnalyticViewsAddIn.resx).
#pragma warning disable 1591

namespace Elnerex.MmAnalyticViewsAddIn.My.Resources {
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MmAnalyticViewsAddIn {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal MmAnalyticViewsAddIn() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Elnerex.MmAnalyticViewsAddIn.MmAnalyticViewsAddIn", typeof(MmAnalyticViewsAddIn).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string MAError {
            get {
                return ResourceManager.GetString("MAError", resourceCulture);
            }
        }

        internal static string errIndex {
            get {
                return ResourceManager.GetString("errIndex", resourceCulture);
            }
        }

        internal static string errTopicIndex {
            get {
                return ResourceManager.GetString("errTopicIndex", resourceCulture);
            }
        }

        internal static string errTopicView {
            get {
                return ResourceManager.GetString("errTopicView", resourceCulture);
            }
        }

        internal static string fileLocal {
            get {
                return ResourceManager.GetString("fileLocal", resourceCulture);
            }
        }

        internal static string fileViews {
            get {
                return ResourceManager.GetString("fileViews", resourceCulture);
            }
        }

        internal static string imgNoimage {
            get {
                return ResourceManager.GetString("imgNoimage", resourceCulture);
            }
        }

        internal static string mmCommand {
            get {
                return ResourceManager.GetString("mmCommand", resourceCulture);
            }
        }

        internal static string mmCommand11 {
            get {
                return ResourceManager.GetString("mmCommand11", resourceCulture);
            }
        }

        internal static string mmCommand1Image {
            get {
                return ResourceManager.GetString("mmCommand1Image", resourceCulture);
            }
        }

        internal static string mmCommand2 {
            get {
                return ResourceManager.GetString("mmCommand2", resourceCulture);
            }
        }

        internal static string mmCommand21 {
            get {
                return ResourceManager.GetString("mmCommand21", resourceCulture);
            }
        }

        internal static string mmCommand2Image {
            get {
                return ResourceManager.GetString("mmCommand2Image", resourceCulture);
            }
        }

        internal static string mmCommand3 {
            get {
                return ResourceManager.GetString("mmCommand3", resourceCulture);
            }
        }

        internal static string mmCommand3Image {
            get {
                return ResourceManager.GetString("mmCommand3Image", resourceCulture);
            }
        }

        internal static string mmCommandEmpty {
            get {
                return ResourceManager.GetString("mmCommandEmpty", resourceCulture);
            }
        }

        internal static string ribbonCommand {
            get {
                return ResourceManager.GetString("ribbonCommand", resourceCulture);
            }
        }

        internal static string ribbonCommandKeytip {
            get {
                return ResourceManager.GetString("ribbonCommandKeytip", resourceCulture);
            }
        }

        internal static string ribbonTooltip {
            get {
                return ResourceManager.GetString("ribbonTooltip", resourceCulture);
            }
        }

        internal static string ttconnect11 {
            get {
                return ResourceManager.GetString("ttconnect11", resourceCulture);
            }
        }

        internal static string ttconnect21 {
            get {
                return ResourceManager.GetString("ttconnect21", resourceCulture);
            }
        }

        internal static string xmlcomment {
            get {
                return ResourceManager.GetString("xmlcomment", resourceCulture);
            }
        }
    }
}
