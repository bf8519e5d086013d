/*
 * Holds the values passed between the steps of a sign-in exchange: the request and its bytes, the
 * raw reply of each step, and the values read out of them. The user-realm and authentication
 * endpoints on a given URI's host are filled when the object is built from a URI or when
 * SetSAMLEndpoint is called. ParseUserRealm must run after UserRealmResponse is set. It reads the
 * namespace type into ClaimType and, for a federated realm, also reads the STS address and the
 * certificate.
 */
using System;
using System.Net;

namespace DraraVan.Connectors
{
    public class AsyncRequestState
    {
        /// <summary>
        /// Each constant equals an XML tag name, and ParseUserRealm uses its length to step past
        /// the opening tag.
        /// </summary>
        public const string sNamespaceType = "NameSpaceType";
        public const string sSTSAuthUrl = "STSAuthURL";
        public const string sCertificate = "Certificate";

        private const int BufferSize = 1024;

        public HttpWebRequest Request;
        public HttpWebResponse Response;
        public Uri ResponseUri;
        public byte[] RequestBytes;

        public string InitialGetResponse;
        string _userRealmEndpoint;
        public string UserRealmResponse;
        string _authenticationEndpoint;
        public string UserRealmNameSpaceType;
        public string UserRealmSTSAuthUrl;
        public string UserRealmCertificate;

        public string FederatedMessageID;
        public string FederatedResponse;
        public string FederatedAssertionID;

        public string AssertionToken;
        public string AuthenticationResponse;
        public string AuthenticationToken;
        public string SecurityTokenResponse;

        public string RequestTargetRootResponse;

        BaseConnector.ClaimTypes mClaimType;

        public string UserRealmEndpoint
        {
            get
            {
                return _userRealmEndpoint;
            }
        }

        public string AuthenticationEndpoint
        {
            get
            {
                return _authenticationEndpoint;
            }
        }

        public BaseConnector.ClaimTypes ClaimType
        {
            get
            {
                return mClaimType;
            }
        }

        /// <summary>
        /// Only this constructor fills the two endpoint properties. After the other constructor
        /// they stay null until SetSAMLEndpoint is called.
        /// </summary>
        public AsyncRequestState(Uri responseUri)
        {
            SetSAMLEndpoint(responseUri);
        }

        public AsyncRequestState(HttpWebRequest request, byte[] requestBytes)
        {
            Request = request;
            RequestBytes = requestBytes;
        }

        public void SetSAMLEndpoint(Uri uri)
        {
            // https://login.microsoftonline.com/GetUserRealm.srf?login=username@example.com
            Uri userRealmEndpointUri = new Uri(uri, "/GetUserRealm.srf");

            // https://login.microsoftonline.com/rst2.srf
            Uri authenticationEndpointUri = new Uri(uri, "/rst2.srf");

            _userRealmEndpoint = userRealmEndpointUri.ToString();
            _authenticationEndpoint = authenticationEndpointUri.ToString();
        }

        public void ParseUserRealm()
        {
            // These are cleared first, so an empty or unmatched response leaves ClaimType Unknown
            // and both strings empty.
            mClaimType = BaseConnector.ClaimTypes.Unknown;
            UserRealmNameSpaceType = "";
            UserRealmSTSAuthUrl = "";

            if (String.IsNullOrEmpty(UserRealmResponse))
            {
                return;
            }

            #region Parse the GetUserRealm web response.
            // This is a plain text search, not an XML parse. Only the first opening tag and the
            // first closing tag count, and a value is taken only when the closing tag comes after
            // the opening one.
            int intNameSpaceTypeStartIndex = UserRealmResponse.IndexOf("<NameSpaceType>");
            int intNameSpaceTypeEndIndex = UserRealmResponse.IndexOf("</NameSpaceType>");
            if (intNameSpaceTypeStartIndex >= 0 && intNameSpaceTypeEndIndex > intNameSpaceTypeStartIndex)
            {
                // The start skips the tag name and its two angle brackets. An opening tag at index
                // 10 gives 10 + 13 + 2 = 25, the first character of the value.
                int Start = intNameSpaceTypeStartIndex + sNamespaceType.Length + 2;
                UserRealmNameSpaceType = UserRealmResponse.Substring(Start, intNameSpaceTypeEndIndex - Start);
            }

            // If Managed, stop. Otherwise, continue.
            if (String.IsNullOrEmpty(UserRealmNameSpaceType))
                return;

            // The comparison ignores case. Any value other than managed or federated leaves
            // ClaimType Unknown, and nothing more is read.
            if (UserRealmNameSpaceType.ToLowerInvariant() == "managed")
            {
                mClaimType = BaseConnector.ClaimTypes.Managed;
            }
            else if (UserRealmNameSpaceType.ToLowerInvariant() == "federated")
            {
                mClaimType = BaseConnector.ClaimTypes.Federated;
            }


            // Each of the STS address and the certificate is set only when its tag pair is found.
            // If its tags are not found, UserRealmCertificate keeps whatever it held before.
            if (mClaimType == BaseConnector.ClaimTypes.Federated)
            {
                int intSTSAuthUrlStartIndex = UserRealmResponse.IndexOf("<STSAuthURL>");
                int intSTSAuthUrlEndIndex = UserRealmResponse.IndexOf("</STSAuthURL>");
                if (intSTSAuthUrlStartIndex >= 0 && intSTSAuthUrlEndIndex > intSTSAuthUrlStartIndex)
                {
                    int iStart = intSTSAuthUrlStartIndex + sSTSAuthUrl.Length + 2;
                    UserRealmSTSAuthUrl = UserRealmResponse.Substring(iStart, intSTSAuthUrlEndIndex - iStart);
                }


                int intCertificateStartIndex = UserRealmResponse.IndexOf("<Certificate>");
                int intCertificateEndIndex = UserRealmResponse.IndexOf("</Certificate>");
                if (intCertificateStartIndex >= 0 && intCertificateEndIndex > intCertificateStartIndex)
                {
                    int iStart = intCertificateStartIndex + sCertificate.Length + 2;
                    UserRealmCertificate = UserRealmResponse.Substring(iStart, intCertificateEndIndex - iStart);
                }
            }
            #endregion
        }
    }
}
