using System;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    /// <summary>
    /// Objecty for holding Jira OAuth tokens
    /// </summary>
    internal class JiraTokens
    {
        /// <summary>
        /// Returns a new instance on every read, so callers may change the result without affecting
        /// other users of Empty.
        /// </summary>
        internal static JiraTokens Empty
        {
            get { return new JiraTokens(); }
        }

        /// <summary>
        /// Date/time when the access token will expire and need to be refreshed
        /// </summary>
        internal DateTime AccessTokenExpiration { get; set; }

        /// <summary>
        /// Date/time when the internal lib still allows requests prior to expiration
        /// </summary>
        internal DateTime AccessTokenValidTo { get; set; }

        /// <summary>
        /// The access token returned from Jira's Oauth service.
        /// </summary>
        internal string AccessToken { get; set; } = string.Empty;

        /// <summary>
        /// The refresh token returned from jira's Oauth service. Is the equivalent of a password.
        /// </summary>
        internal string RefreshToken { get; set; }  = string.Empty;

        /// <summary>
        /// Convenience method to determine if this object has a refresh token
        /// </summary>
        internal bool HasRefreshToken
        {
            get 
            { 
                return !string.IsNullOrEmpty(RefreshToken); 
            }
        }

        /// <summary>
        /// Convenience method to determine if this object has an access token
        /// </summary>
        internal bool HasAccessToken
        {
            get
            {
                return !string.IsNullOrEmpty(AccessToken); 
            }
        }

        /// <summary>
        /// Convenience method to determine if this object has an access token
        /// and that the internal lib thinks should still be valid
        /// </summary>
        internal bool IsAccessTokenValid
        {
            get
            {
                // An unset AccessTokenValidTo (default DateTime) counts as valid. Otherwise the
                // token stays usable until 5 seconds after AccessTokenValidTo.
                return HasAccessToken && 
                    (AccessTokenValidTo == default(DateTime) ||
                    AccessTokenValidTo > (DateTime.Now - TimeSpan.FromSeconds(5)));
            }
        }
    }
}
