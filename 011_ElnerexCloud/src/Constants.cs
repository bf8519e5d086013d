/*
 * Holds the flag enum that chooses which collaborate users to fetch, plus the fixed strings the
 * client uses as REST endpoint names, JSON field names, header scheme and media types.
 */
namespace Elnerex.Cloud
{
    /// <summary>
    /// SendersAndRecipients is Senders | Recipients (0b01 | 0b10 = 0b11), so it passes HasFlag
    /// checks for both. A value of None carries neither flag, and GetCollaborateUsersAsync sends no
    /// request for it.
    /// </summary>
    [System.Flags]
    public enum CollaborateUserType { None = 0b00, Senders = 0b01, Recipients = 0b10, SendersAndRecipients = 0b11 }

    internal static class Constants
    {
        #region Constants --> End points

        internal const string EndpointApi = "api";
        /// <summary>
        /// Endpoint names are relative with no leading slash, so they resolve beneath
        /// CloudService.RestApiAddress.
        /// </summary>
        internal const string EndPointNewToken = "newtoken";
        internal const string EndPointMe = "me";
        internal const string EndPointStatus = "status";
        internal const string EndPointLogout = "logout";
        internal const string EndPointCapture = "capture";
        internal const string EndPointCollaborateUsers = "capture-share";
        internal const string EndPointCloudTeam = "capture-team";
        internal const string EndPointSubscriptionInfo = "subscription-verify";
        #endregion End points

        #region Constants --> JSON

        /// <summary>
        /// These JSON names are used in request bodies, as multipart part names and in the
        /// [JsonProperty] mappings in Entity.cs, so changing one changes the wire format in each of
        /// those places.
        /// </summary>
        internal const string FieldIdToken = "id_token";
        internal const string FieldRefreshToken = "refresh_token";
        internal const string FieldSenders = "senders";
        internal const string FieldRecipients = "recipients";
        internal const string FieldId = "id";
        internal const string FieldName = "name";
        internal const string FieldStatus = "status";
        internal const string FieldRequestKey = "request_key";
        internal const string FieldEmail = "email";
        internal const string FieldUsername = "username";
        internal const string FieldUserId = "user_id";
        internal const string FieldType = "type";
        internal const string FieldSource = "source";
        internal const string FieldText = "text";
        internal const string FieldNote = "note";
        internal const string FieldLink = "link";
        internal const string FieldAttachment = "attachment";
        internal const string FieldCreated = "created_at";
        internal const string FieldTeamId = "team_id";
        internal const string FieldOwnerUserId = "owner_user_id";
        internal const string FieldOwnerName = "owner_name";
        internal const string FieldOwnerEmail = "owner_email";
        internal const string FieldTeams = "teams";
        internal const string FieldEligible = "eligible";
        internal const string FieldProductVersion = "productVersion";
        internal const string FieldParentalControls = "parentalControls";
        internal const string FieldSnap = "snap";

        #endregion Constants

        #region Constants --> Values

        /// <summary>
        /// Same literal that CollaborateItem.Accepted compares Status against.
        /// </summary>
        internal const string ValueAccepted = "accepted";
        internal const string ProductVersionSnapCollaboration = "SNAPCOLLABORATION";

        #endregion Constants

        #region Constants --> Header

        /// <summary>
        /// Used as the Authorization scheme, so the header is sent as ID-Token followed by the
        /// token.
        /// </summary>
        internal const string HeaderIdToken = "ID-Token";
        #endregion Constants

        #region Constants --> Media types

        internal const string MediaTypeJson = "application/json";
        /// <summary>
        /// Media type given to every text part of a multipart capture upload.
        /// </summary>
        internal const string MediaTypeText = "text/html";
        #endregion Constants
    }
}
