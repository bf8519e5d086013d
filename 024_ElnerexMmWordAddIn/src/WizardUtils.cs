using System.Text.RegularExpressions;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmWordAddIn
{
    /// <summary>
    /// Names the wizard shows for the map's custom properties.
    /// </summary>
    internal static class WizardUtils
    {
        /// <summary>The property's name as the wizard lists it.</summary>
        internal static string GetPropertyDisplayName(string name, PropertyFormat format)
        {
            return name;
        }

        /// <summary>The title of a property format ("Date and time" for DateAndTime).</summary>
        internal static string GetPropertyFormatTitle(PropertyFormat format)
        {
            var words = Regex.Replace(format.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
            return words.Substring(0, 1) + words.Substring(1).ToLowerInvariant();
        }
    }
}
