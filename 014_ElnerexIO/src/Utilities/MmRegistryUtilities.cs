/*
 * Builds per-user registry paths from the running assembly's major version, and reads and writes
 * values under their Settings subkey. Secure values are encrypted with Windows DPAPI
 * (ProtectedData, current-user scope) using an ASCII entropy string, then stored as hex text;
 * reading reverses these steps. ReadCloudUrl reads a machine-wide value, trying the native
 * registry view first and the WOW6432Node view second. The read, write and decode methods swallow
 * every exception and fall back to the default, to an empty string, or to doing nothing.
 * EncodeSecureMmRegistryValue lets its exceptions through.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Elnerex.IO.Utilities
{
    public static class MmRegistryUtilities
    {
        public static string MmRegistryLocation
        {
            get
            {
                var mmMajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
                return $@"HKEY_CURRENT_USER\SOFTWARE\Elnerex\MindManager\{mmMajorVersion}";
            }
        }

        public static string MmRegistrySettingsLocation => MmRegistryLocation + @"\Settings";

        public static string EncodeSecureMmRegistryValue(string value, string entropy)
        {
            // Both value and entropy are taken as ASCII, so only ASCII text makes the round trip
            // unchanged.
            var toBeEncoded = Encoding.ASCII.GetBytes(value);
            var ent = Encoding.ASCII.GetBytes(entropy);
            // CurrentUser scope means only the same Windows user can decrypt, and decoding must be
            // given the same entropy string.
            var encrypted = ProtectedData.Protect(toBeEncoded, ent, DataProtectionScope.CurrentUser);
            // Writes the ciphertext as hex text, two characters per byte, so it can be stored as a
            // registry string.
            return new SoapHexBinary(encrypted).ToString();
        }

        public static string DecodeSecureMmRegistryValue(string encodedValue, string entropy)
        {
            var retual = string.Empty;
            try
            {
                // Null or empty input returns an empty string without calling DPAPI. Bad hex,
                // wrong entropy or another user make decoding throw, and the catch also leaves the
                // empty string.
                if (!string.IsNullOrEmpty(encodedValue))
                {
                    var encrypted = SoapHexBinary.Parse(encodedValue).Value;
                    var ent = Encoding.ASCII.GetBytes(entropy);
                    var decrypted = ProtectedData.Unprotect(encrypted, ent, DataProtectionScope.CurrentUser);
                    retual = Encoding.ASCII.GetString(decrypted);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            return retual;
        }

        public static T ReadMmRegistrySetting<T>(string keyName, T defaultValue)
        {
            var retual = defaultValue;
            try
            {
                // Registry.GetValue returns the given default when the value name is missing and
                // null when the key is missing, so both cases end in defaultValue.
                var value = Registry.GetValue(MmRegistrySettingsLocation, keyName, retual);
                if (value != null)
                {
                    // A stored type that doesn't match T makes the cast throw, and the catch keeps
                    // defaultValue; for example, a string value read as int returns the default.
                    retual = (T) value;
                }
            }
            catch (Exception)
            {
                // ignored
            }
            return retual;
        }

        public static string ReadSecureMmRegistrySetting(string keyName, string entropy)
        {
            var retual = string.Empty;
            try
            {
                // The as string cast turns a missing key (null) or a value that isn't a string
                // into null, which the decoder maps to an empty string.
                var encodedValue = Registry.GetValue(MmRegistrySettingsLocation, keyName, string.Empty) as string;
                retual = DecodeSecureMmRegistryValue(encodedValue, entropy);
            }
            catch (Exception)
            {
                // ignored
            }
            return retual;
        }

        public static void WriteSecureMmRegistrySetting(string keyName, string entropy, string value)
        {
            try
            {
                var encodedValue = EncodeSecureMmRegistryValue(value, entropy);
                // Registry.SetValue creates the Settings key if it doesn't exist and stores the
                // hex text as a string value.
                Registry.SetValue(MmRegistrySettingsLocation, keyName, encodedValue);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public static string ReadCloudUrl()
        {
            var retual = string.Empty;
            try
            {
                var keyName = "ElnerexCloudUrl";
                var mmMajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
                // A null default here means null stands for a missing key or a missing value, and
                // either one moves on to the 32-bit view.
                var url = Registry.GetValue($@"HKEY_LOCAL_MACHINE\SOFTWARE\Elnerex\MindManager\{mmMajorVersion}\Settings", keyName, null);
                if (url == null)
                {
                    // This fallback passes an empty default, so a missing value gives an empty
                    // string. A missing key still gives null, which leaves retual empty.
                    url = Registry.GetValue($@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Elnerex\MindManager\{mmMajorVersion}\Settings", keyName, string.Empty);
                }

                if (url != null)
                {
                    retual = url.ToString();
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return retual;
        }
    }
}
