using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Elnerex.Wildcat.RestClient.Properties
{
    /// <summary>
    /// The part's strings (Resources.resx) and its Box icon (BoxSmall.png, a blank placeholder).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Elnerex.Wildcat.RestClient.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap BoxSmall =>
            new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("Elnerex.Wildcat.RestClient.Properties.BoxSmall.png"));

        internal static string BoxServiceName => ResourceManager.GetString("BoxServiceName", Culture);
        internal static string BrowseError => ResourceManager.GetString("BrowseError", Culture);
        internal static string BrowseFailed => ResourceManager.GetString("BrowseFailed", Culture);
        internal static string BrowseSaveFailed => ResourceManager.GetString("BrowseSaveFailed", Culture);
        internal static string ChooseFilter => ResourceManager.GetString("ChooseFilter", Culture);
        internal static string ChooseIssueType => ResourceManager.GetString("ChooseIssueType", Culture);
        internal static string ChooseProject => ResourceManager.GetString("ChooseProject", Culture);
        internal static string ErrorAcessDenied => ResourceManager.GetString("ErrorAcessDenied", Culture);
        internal static string ErrorActivityLimitReached => ResourceManager.GetString("ErrorActivityLimitReached", Culture);
        internal static string ErrorAuthenticationCancelled => ResourceManager.GetString("ErrorAuthenticationCancelled", Culture);
        internal static string ErrorAuthenticationFailure => ResourceManager.GetString("ErrorAuthenticationFailure", Culture);
        internal static string ErrorConflict => ResourceManager.GetString("ErrorConflict", Culture);
        internal static string ErrorEmailUnverified => ResourceManager.GetString("ErrorEmailUnverified", Culture);
        internal static string ErrorFormat => ResourceManager.GetString("ErrorFormat", Culture);
        internal static string ErrorGeneralException => ResourceManager.GetString("ErrorGeneralException", Culture);
        internal static string ErrorInvalidPath => ResourceManager.GetString("ErrorInvalidPath", Culture);
        internal static string ErrorInvalidRequest => ResourceManager.GetString("ErrorInvalidRequest", Culture);
        internal static string ErrorItemNotFound => ResourceManager.GetString("ErrorItemNotFound", Culture);
        internal static string ErrorJiraConnectFormat => ResourceManager.GetString("ErrorJiraConnectFormat", Culture);
        internal static string ErrorMaxFileSizeExceeded => ResourceManager.GetString("ErrorMaxFileSizeExceeded", Culture);
        internal static string ErrorMaxItemCountExceeded => ResourceManager.GetString("ErrorMaxItemCountExceeded", Culture);
        internal static string ErrorNameAlreadyExists => ResourceManager.GetString("ErrorNameAlreadyExists", Culture);
        internal static string ErrorNotAllowed => ResourceManager.GetString("ErrorNotAllowed", Culture);
        internal static string ErrorNotSupported => ResourceManager.GetString("ErrorNotSupported", Culture);
        internal static string ErrorQuotaLimitReached => ResourceManager.GetString("ErrorQuotaLimitReached", Culture);
        internal static string ErrorServiceNotAvailable => ResourceManager.GetString("ErrorServiceNotAvailable", Culture);
        internal static string ErrorTimeout => ResourceManager.GetString("ErrorTimeout", Culture);
        internal static string ErrorUnauthenticated => ResourceManager.GetString("ErrorUnauthenticated", Culture);
        internal static string ErrorUploadSessionFailed => ResourceManager.GetString("ErrorUploadSessionFailed", Culture);
        internal static string LogInFailed => ResourceManager.GetString("LogInFailed", Culture);
        internal static string LogOutFailed => ResourceManager.GetString("LogOutFailed", Culture);
        internal static string MessageBoxTitle => ResourceManager.GetString("MessageBoxTitle", Culture);
    }
}
