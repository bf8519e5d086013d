/*
 * Cleans text for one-line display and finds Word template folders from the current user's Office
 * registry settings. The text helpers form a chain. Control characters other than line feed,
 * carriage return and vertical tab are stripped. Vertical tabs then become CRLF, and every line
 * break is replaced. Both path lookups parse the Office subkey names as version numbers, try them
 * newest first and return the first folder that exists. On failure they return an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Elnerex.MmWordAddIn.Core
{
    internal static class GeneralUtils
    {
        /// <summary>
        /// RemoveControlCodes keeps this character so that ConvertVTtoCRLF can later turn it into a
        /// line break instead of losing it.
        /// </summary>
        private const char c_VT = (char)11;

        internal static string RemoveControlCodes(string text)
        {
            string resultText = text;
            int index = 0;
            // The index only advances when a character is kept. After a Remove, the next character
            // moves into the same index. For "a\tb" the tab at index 1 is removed, and 'b' is then
            // checked at index 1.
            while (index < resultText.Length)
            {
                char character = resultText[index];
                if (Char.IsControl(character) && !character.Equals('\n') && !character.Equals('\r') && !character.Equals(c_VT))
                    resultText = resultText.Remove(index, 1);
                else
                    ++index;
            }
            return resultText;
        }

        internal static string ConvertVTtoCRLF(string text)
        {
            return text.Replace(String.Format("{0}", c_VT), "\r\n");
        }

        /// <summary>
        /// "\r\n" is replaced first so that a CRLF pair gives one replacement, not two. "a\r\nb"
        /// becomes "a b", not "a  b".
        /// </summary>
        internal static string RemoveNewLines(this string sourceText, string replaceText = " ")
        {
            return sourceText.Replace("\r\n", replaceText).Replace("\n", replaceText).Replace("\r", replaceText);
        }

        internal static string GetSingleLineText(string text)
        {
            // The order matters because vertical tab survives control-code removal and only then
            // becomes CRLF. For example, "x\vy\tz" loses the tab to give "x\vyz", then becomes
            // "x\r\nyz", and ends as "x yz".
            return RemoveNewLines(ConvertVTtoCRLF(RemoveControlCodes(text)));
        }

        internal static string GetWordCustomTemplatesPath()
        {
            string result = String.Empty;
            try
            {
                string officeRootKeyName = @"Software\Microsoft\Office";
                using (RegistryKey officeRootKey = Registry.CurrentUser.OpenSubKey(officeRootKeyName))
                {
                    // Only subkey names that parse as positive numbers are kept, sorted newest
                    // first. "16.0" and "15.0" become 16 and 15. A name such as "Common" fails
                    // TryParse, leaves 0 and is filtered out.
                    List<string> officeProductKeys = officeRootKey == null
                        ? null
                        : officeRootKey.GetSubKeyNames()
                            .Select(key =>
                            {
                                double versionNumber;
                                double.TryParse(key, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out versionNumber);
                                return new KeyValuePair<double, string>(versionNumber, key);
                            })
                            .Where(kvp => kvp.Key > 0.0)
                            .OrderByDescending(kvp => kvp.Key)
                            .Select(kvp => kvp.Value)
                            .ToList();
                    // The break leaves the foreach after the using has disposed the current key.
                    // Later versions are then not opened.
                    if (officeProductKeys != null && officeProductKeys.Any())
                        foreach (string officeProductKey in officeProductKeys)
                            using (RegistryKey templatesKey = officeRootKey.OpenSubKey(officeProductKey + @"\Word\Options"))
                            {
                                // The key may be missing, giving null. A value that is not a
                                // string also gives null. Either way, that version is skipped.
                                string templatesPath = templatesKey?.GetValue("PersonalTemplates") as string;
                                if (!String.IsNullOrEmpty(templatesPath) && Directory.Exists(templatesPath))
                                {
                                    result = templatesPath;
                                    break;
                                }
                            }
                }
            }
            catch (Exception)
            { }

            // The result is empty when the Office key is absent, no listed folder exists, or an
            // exception was caught.
            return result;
        }

        internal static string GetWordUserTemplatesPath()
        {
            string result = String.Empty;
            try
            {
                string officeRootKeyName = @"Software\Microsoft\Office";
                using (RegistryKey officeRootKey = Registry.CurrentUser.OpenSubKey(officeRootKeyName))
                {
                    List<string> officeProductKeys = officeRootKey == null
                        ? null
                        : officeRootKey.GetSubKeyNames()
                            .Select(key =>
                            {
                                double versionNumber;
                                double.TryParse(key, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out versionNumber);
                                return new KeyValuePair<double, string>(versionNumber, key);
                            })
                            .Where(kvp => kvp.Key > 0.0)
                            .OrderByDescending(kvp => kvp.Key)
                            .Select(kvp => kvp.Value)
                            .ToList();
                    if (officeProductKeys != null && officeProductKeys.Any())
                    {
                        // The first pass accepts only a UserTemplates path that exists on disk.
                        foreach (string officeProductKey in officeProductKeys)
                        using (RegistryKey pathKey = officeRootKey.OpenSubKey(officeProductKey + @"\Common\General"))
                        {
                            string templatesPath = pathKey?.GetValue("UserTemplates") as string;
                            if (!String.IsNullOrEmpty(templatesPath) && Directory.Exists(templatesPath))
                            {
                                result = templatesPath;
                                break;
                            }
                        }
                        // The fallback pass runs only if no UserTemplates folder was found. It
                        // reads Templates from the same keys and treats that value as a folder
                        // under the roaming application data "Microsoft" directory. A value of
                        // "Templates" gives ApplicationData\Microsoft\Templates.
                        if (String.IsNullOrEmpty(result))
                        {
                            foreach (string officeProductKey in officeProductKeys)
                            using (RegistryKey templatesKey = officeRootKey.OpenSubKey(officeProductKey + @"\Common\General"))
                            {
                                string templatesPath = templatesKey?.GetValue("Templates") as string;
                                if (!String.IsNullOrEmpty(templatesPath))
                                {
                                    templatesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\" + templatesPath);
                                    if (Directory.Exists(templatesPath))
                                    {
                                        result = templatesPath;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            // The result is empty when no candidate folder exists or an exception was caught.
            return result;
        }
    }
}
