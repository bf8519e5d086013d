using System;
using Elnerex.MindManager.Interop;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// The HTML5 viewer's export options (options pane), kept in the add-in's registry settings, and the
    /// viewer configuration they give the exported page.
    /// </summary>
    [CLSCompliant(false)]
    public class HtmlViewerOptions
    {
        private static readonly string OptionsKeyName = AddInUtilities.MmRegistryLocation + @"AddIns\Elnerex.MmHtmlViewer\Options";

        public bool IsUsingDefaultOptions { get; set; } = true;
        public bool IsUsingCustomOptions { get; set; }
        public bool IsShowingContentInspector { get; set; } = true;
        public bool IsFilterFade { get; set; } = true;
        public bool IsShowingSubtopicCount { get; set; } = true;
        public bool IsTopicLink { get; set; }
        public bool IsAutoFitContent { get; set; } = true;
        /// <summary>The viewer sends no usage feedback when the user has not allowed the host's (Settings\AllowLogging).</summary>
        public bool IsDisableFeedback { get; set; }

        public void ReadOptions(Application application)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(OptionsKeyName))
            {
                if (key != null)
                {
                    IsUsingDefaultOptions = AddInUtilities.GetRegistryBoolValue(key, "UseDefaultOptions", IsUsingDefaultOptions);
                    IsUsingCustomOptions = AddInUtilities.GetRegistryBoolValue(key, "UseCustomOptions", IsUsingCustomOptions);
                    IsShowingContentInspector = AddInUtilities.GetRegistryBoolValue(key, "ShowContentInspector", IsShowingContentInspector);
                    IsFilterFade = AddInUtilities.GetRegistryBoolValue(key, "FilterFade", IsFilterFade);
                    IsShowingSubtopicCount = AddInUtilities.GetRegistryBoolValue(key, "ShowSubtopicCount", IsShowingSubtopicCount);
                    IsTopicLink = AddInUtilities.GetRegistryBoolValue(key, "TopicLink", IsTopicLink);
                    IsAutoFitContent = AddInUtilities.GetRegistryBoolValue(key, "AutoFitContent", IsAutoFitContent);
                }
            }
            using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(AddInUtilities.SettingsKeyName))
            {
                IsDisableFeedback = settings == null || !AddInUtilities.GetRegistryBoolValue(settings, "AllowLogging", false);
            }
        }

        public void CommitOptions()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(OptionsKeyName))
            {
                key.SetValue("UseDefaultOptions", IsUsingDefaultOptions ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("UseCustomOptions", IsUsingCustomOptions ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("ShowContentInspector", IsShowingContentInspector ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("FilterFade", IsFilterFade ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("ShowSubtopicCount", IsShowingSubtopicCount ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("TopicLink", IsTopicLink ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("AutoFitContent", IsAutoFitContent ? 1 : 0, RegistryValueKind.DWord);
            }
        }

        /// <summary>The viewer configuration: the custom options when they are used, and the feedback switch.</summary>
        public string GetOptionsJson()
        {
            var json = new JObject();
            if (IsUsingCustomOptions)
            {
                json["contentInspector"] = IsShowingContentInspector;
                json["filterFade"] = IsFilterFade;
                json["subtopicCount"] = IsShowingSubtopicCount;
                json["topicLink"] = IsTopicLink;
                json["autoFitContent"] = IsAutoFitContent;
            }
            json["disableFeedback"] = IsDisableFeedback;
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
