using Microsoft.Win32;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;
using System;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    internal static class JiraSecurity
    {
        internal static JiraTokens ParseTokens(JObject responseObject)
        {
            var accessToken = responseObject["access_token"]?.ToString() ?? string.Empty;
            var refreshToken = responseObject["refresh_token"]?.ToString() ?? string.Empty;
            var expires = responseObject["expires_in"]?.ToString() ?? string.Empty;
            DateTime expirationDate = default(DateTime);
            DateTime validToDate = default(DateTime);

            if (!string.IsNullOrEmpty(expires))
            {
                double timespan = 0;
                // Both dates stay at default when expires_in is missing or not numeric, and
                // IsAccessTokenValid then relies on the token being present alone.
                if (double.TryParse(expires, out timespan))
                {
                    // expires_in is in seconds and is measured from the local clock when the
                    // response is parsed. For example, 3600 gives an expiry one hour from now.
                    expirationDate = DateTime.Now + TimeSpan.FromSeconds(timespan);

                    // Account for drift in the real vs internal clock between the client side and Jira 
                    validToDate = timespan < 20 * 60 ? // 20 minutes
                        expirationDate : // Short-lived tokens are honored as they are
                        expirationDate - TimeSpan.FromSeconds(10 * 60); // Else default to 10 minutes prior to account for drift
                }
            }
            return new JiraTokens()
            {
                AccessToken = accessToken,
                AccessTokenExpiration = expirationDate,
                AccessTokenValidTo = validToDate,
                RefreshToken = refreshToken
            };
        }

        /// <summary>
        /// Only the refresh token is restored from the registry. The access token and dates come
        /// back empty or default, so IsAccessTokenValid is false until a fresh token is parsed.
        /// </summary>
        internal static JiraTokens DeserializeTokens(string connectionName)
        {
            var retVal = new JiraTokens();

            try
            {
                retVal.RefreshToken = MmRegistryUtilities.ReadSecureMmRegistrySetting(
                    GetRegKeyName(connectionName),
                    "REGISTRY_ENCRYPTION_KEY_PLACEHOLDER");
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// Serializes the Tokens values back to the registry
        /// </summary>
        /// <param name="connectionName">the connection name</param>
        /// <param name="tokens">the tokens to store</param>
        /// <returns>true if sucessful</returns>
        internal static bool SerializeTokens(string connectionName, JiraTokens tokens)
        {
            var retVal = false;

            try
            {
                // Only the refresh token is persisted. The access token is never written to the
                // registry.
                if (tokens.HasRefreshToken)
                {
                    MmRegistryUtilities.WriteSecureMmRegistrySetting(
                        GetRegKeyName(connectionName),
                        "REGISTRY_ENCRYPTION_KEY_PLACEHOLDER",
                        tokens.RefreshToken);
                }
                else
                {
                    // if there is no refresh token then null the key, else the deserialize will get dangling data
                    Registry.SetValue(
                    MmRegistryUtilities.MmRegistrySettingsLocation,
                    GetRegKeyName(connectionName),
                    string.Empty);
                }
                retVal = true;
                return retVal;
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// Cleans out the existing tokens by setting them to string.Empty
        /// </summary>
        /// <param name="connectionName"></param>
        /// <returns></returns>
        internal static JiraTokens CleanConnection(string connectionName)
        {
            // Writing empty tokens takes the else branch and blanks the stored value. The result
            // of the write is ignored, so the caller gets empty tokens even if the registry write
            // fails.
            var newTokens = JiraTokens.Empty;
            SerializeTokens(connectionName, newTokens);
            return newTokens;
        }

        internal static string GetRegKeyName(string connectionName)
        {
            // The connection name is appended as is, so each connection name maps to its own
            // registry value.
            return "RemoteDataSource" + connectionName;
        }
    }
}
