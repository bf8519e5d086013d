using System;
using System.Collections.Generic;
using DraraVan.Connectors;
using DraraVan.Connectors.UserStates;

namespace DraraVan.REST
{
    /// <summary>
    /// Keeps the credentials of each site ("host:port") for the connectors' calls; removing a
    /// site's authorization can also drop its sign-in cookies.
    /// </summary>
    public static class AuthorizationsManager
    {
        static readonly Dictionary<string, Authorization> sAuthorizations = new Dictionary<string, Authorization>();

        static string key(Uri uri)
        {
            return uri.Host + ":" + uri.Port.ToString();
        }

        public static Authorization GetAuthorization(Uri uri)
        {
            lock (sAuthorizations)
            {
                Authorization a;
                return sAuthorizations.TryGetValue(key(uri), out a) ? a : null;
            }
        }

        public static Authorization EnsureAuthorization(Uri uri)
        {
            lock (sAuthorizations)
            {
                Authorization a;
                if (!sAuthorizations.TryGetValue(key(uri), out a))
                    sAuthorizations[key(uri)] = a = new Authorization(key(uri));
                return a;
            }
        }

        public static void RemoveAuthorization(Uri uri, bool removeCookies)
        {
            lock (sAuthorizations)
                sAuthorizations.Remove(key(uri));
            if (removeCookies)
                BaseConnector.sAuthenticationCookieContainers.Remove(key(uri));
        }
    }
}
