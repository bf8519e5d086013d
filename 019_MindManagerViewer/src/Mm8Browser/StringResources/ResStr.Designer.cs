namespace Mm8Browser.StringResources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResStr {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResStr() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mm8Browser.StringResources.ResStr", typeof(ResStr).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Заменяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на about:blank.
        /// </summary>
        internal static string AboutBlank {
            get {
                return ResourceManager.GetString("AboutBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на About.
        /// </summary>
        internal static string AboutButton {
            get {
                return ResourceManager.GetString("AboutButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add/Edit URL....
        /// </summary>
        internal static string AddEditUrlButton {
            get {
                return ResourceManager.GetString("AddEditUrlButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add link.
        /// </summary>
        internal static string AddLinkButton {
            get {
                return ResourceManager.GetString("AddLinkButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Browser for Attachments.
        /// </summary>
        internal static string attachmentsInViewer {
            get {
                return ResourceManager.GetString("attachmentsInViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;Cancel.
        /// </summary>
        internal static string AuthenticationCancel {
            get {
                return ResourceManager.GetString("AuthenticationCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Authentication required.
        /// </summary>
        internal static string AuthenticationDialogTitle {
            get {
                return ResourceManager.GetString("AuthenticationDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;Hide password.
        /// </summary>
        internal static string AuthenticationHidePassword {
            get {
                return ResourceManager.GetString("AuthenticationHidePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;OK.
        /// </summary>
        internal static string AuthenticationOk {
            get {
                return ResourceManager.GetString("AuthenticationOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;Password:.
        /// </summary>
        internal static string AuthenticationPassword {
            get {
                return ResourceManager.GetString("AuthenticationPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;Show password.
        /// </summary>
        internal static string AuthenticationShowPassword {
            get {
                return ResourceManager.GetString("AuthenticationShowPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;Username:.
        /// </summary>
        internal static string AuthenticationUsername {
            get {
                return ResourceManager.GetString("AuthenticationUsername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Auto Colors.
        /// </summary>
        internal static string AutoColorsButton {
            get {
                return ResourceManager.GetString("AutoColorsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Auto View.
        /// </summary>
        internal static string AutoViewButton {
            get {
                return ResourceManager.GetString("AutoViewButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Back.
        /// </summary>
        internal static string BrowserBackButton {
            get {
                return ResourceManager.GetString("BrowserBackButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Forward.
        /// </summary>
        internal static string BrowserForwardButton {
            get {
                return ResourceManager.GetString("BrowserForwardButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Go.
        /// </summary>
        internal static string BrowserGoButton {
            get {
                return ResourceManager.GetString("BrowserGoButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Grab URL.
        /// </summary>
        internal static string BrowserGrabURLButton {
            get {
                return ResourceManager.GetString("BrowserGrabURLButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Home.
        /// </summary>
        internal static string BrowserHomeButton {
            get {
                return ResourceManager.GetString("BrowserHomeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Embedded web browser.
        /// </summary>
        internal static string BrowserLongCaption {
            get {
                return ResourceManager.GetString("BrowserLongCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open URL in default browser.
        /// </summary>
        internal static string BrowserOpenExternallyButton {
            get {
                return ResourceManager.GetString("BrowserOpenExternallyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Back.
        /// </summary>
        internal static string BrowserPanelButtonBack {
            get {
                return ResourceManager.GetString("BrowserPanelButtonBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Forward.
        /// </summary>
        internal static string BrowserPanelButtonForward {
            get {
                return ResourceManager.GetString("BrowserPanelButtonForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;Go.
        /// </summary>
        internal static string BrowserPanelButtonGo {
            get {
                return ResourceManager.GetString("BrowserPanelButtonGo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Home.
        /// </summary>
        internal static string BrowserPanelButtonHome {
            get {
                return ResourceManager.GetString("BrowserPanelButtonHome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Refresh.
        /// </summary>
        internal static string BrowserPanelButtonRefresh {
            get {
                return ResourceManager.GetString("BrowserPanelButtonRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Stop.
        /// </summary>
        internal static string BrowserPanelButtonStop {
            get {
                return ResourceManager.GetString("BrowserPanelButtonStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Grab URL.
        /// </summary>
        internal static string BrowserPanelButtonUrlGrab {
            get {
                return ResourceManager.GetString("BrowserPanelButtonUrlGrab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;URL:.
        /// </summary>
        internal static string BrowserPanelCaption {
            get {
                return ResourceManager.GetString("BrowserPanelCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Refresh.
        /// </summary>
        internal static string BrowserRefreshButton {
            get {
                return ResourceManager.GetString("BrowserRefreshButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Embedded web browser....
        /// </summary>
        internal static string BrowserShortCaption {
            get {
                return ResourceManager.GetString("BrowserShortCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ready.
        /// </summary>
        internal static string BrowserStatusBarReady {
            get {
                return ResourceManager.GetString("BrowserStatusBarReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Stop.
        /// </summary>
        internal static string BrowserStopButton {
            get {
                return ResourceManager.GetString("BrowserStopButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Changes will not be saved.
        /// </summary>
        internal static string ChangesWontBeSaved {
            get {
                return ResourceManager.GetString("ChangesWontBeSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copy alt text.
        /// </summary>
        internal static string CopyImageAlt {
            get {
                return ResourceManager.GetString("CopyImageAlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copy image source.
        /// </summary>
        internal static string CopyImageSource {
            get {
                return ResourceManager.GetString("CopyImageSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copy URL.
        /// </summary>
        internal static string CopyURL {
            get {
                return ResourceManager.GetString("CopyURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copy URL.
        /// </summary>
        internal static string CopyUrlText {
            get {
                return ResourceManager.GetString("CopyUrlText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Embedded web browser.
        /// </summary>
        internal static string EnableText {
            get {
                return ResourceManager.GetString("EnableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File is not associated with an application..
        /// </summary>
        internal static string FileIsNotAssociatedWithAnApplication {
            get {
                return ResourceManager.GetString("FileIsNotAssociatedWithAnApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Grab URL.
        /// </summary>
        internal static string GrabButton {
            get {
                return ResourceManager.GetString("GrabButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Help.
        /// </summary>
        internal static string HelpButton {
            get {
                return ResourceManager.GetString("HelpButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Mm8Browser_Help_Eng.html.
        /// </summary>
        internal static string HelpFileName {
            get {
                return ResourceManager.GetString("HelpFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Home.
        /// </summary>
        internal static string HomeButton {
            get {
                return ResourceManager.GetString("HomeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Browser for Links.
        /// </summary>
        internal static string hyperLinksInViewer {
            get {
                return ResourceManager.GetString("hyperLinksInViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK.
        /// </summary>
        internal static string IEWarningFormButtonOKText {
            get {
                return ResourceManager.GetString("IEWarningFormButtonOKText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do not display this warning message again.
        /// </summary>
        internal static string IEWarningFormCheckboxCaption {
            get {
                return ResourceManager.GetString("IEWarningFormCheckboxCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Internet Explorer 9 or higher 32 bit is required with embedded web viewer.
        /// </summary>
        internal static string IEWarningFormMessage {
            get {
                return ResourceManager.GetString("IEWarningFormMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Internet Explorer is not 32-bit or higher 9.
        /// </summary>
        internal static string IEWarningFormName {
            get {
                return ResourceManager.GetString("IEWarningFormName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open in &amp;Browser....
        /// </summary>
        internal static string ManageOpenHyperlinkInBrowser {
            get {
                return ResourceManager.GetString("ManageOpenHyperlinkInBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open in &amp;Manage....
        /// </summary>
        internal static string ManageOpenHyperlinkOutsideMM {
            get {
                return ResourceManager.GetString("ManageOpenHyperlinkOutsideMM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Office Preview (experimental).
        /// </summary>
        internal static string OfficePreview {
            get {
                return ResourceManager.GetString("OfficePreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open in Ex&amp;ternal Application.
        /// </summary>
        internal static string OpenAttachmentOutsideMM {
            get {
                return ResourceManager.GetString("OpenAttachmentOutsideMM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open in &amp;External Application....
        /// </summary>
        internal static string OpenHyperlinkOutsideMM {
            get {
                return ResourceManager.GetString("OpenHyperlinkOutsideMM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open topic URL in new background tab.
        /// </summary>
        internal static string OpenInNewBackgroundTab {
            get {
                return ResourceManager.GetString("OpenInNewBackgroundTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open topic URL in new foreground tab.
        /// </summary>
        internal static string OpenInNewForegroundTab {
            get {
                return ResourceManager.GetString("OpenInNewForegroundTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Exception: {0}.
        /// </summary>
        internal static string PreviewHandlerErrorExceptionFormat {
            get {
                return ResourceManager.GetString("PreviewHandlerErrorExceptionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File not found.
        /// </summary>
        internal static string PreviewHandlerErrorFileNotFound {
            get {
                return ResourceManager.GetString("PreviewHandlerErrorFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No file to preview.
        /// </summary>
        internal static string PreviewHandlerErrorNoFile {
            get {
                return ResourceManager.GetString("PreviewHandlerErrorNoFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No office preview handler was found.
        /// </summary>
        internal static string PreviewHandlerErrorNoPreview {
            get {
                return ResourceManager.GetString("PreviewHandlerErrorNoPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RPC server unavailable.
        /// </summary>
        internal static string PreviewHandlerErrorRPCInvalid {
            get {
                return ResourceManager.GetString("PreviewHandlerErrorRPCInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Refresh.
        /// </summary>
        internal static string RefreshButton {
            get {
                return ResourceManager.GetString("RefreshButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save changes.
        /// </summary>
        internal static string SaveChanges {
            get {
                return ResourceManager.GetString("SaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Stop.
        /// </summary>
        internal static string StopButton {
            get {
                return ResourceManager.GetString("StopButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Viewer Settings.
        /// </summary>
        internal static string ViewerBrowserSett {
            get {
                return ResourceManager.GetString("ViewerBrowserSett", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Warning.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
