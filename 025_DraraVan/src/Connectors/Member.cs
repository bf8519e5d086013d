/*
 * Represents a site user built from an XML node. build reads the name, ID, email and login
 * attributes. It rejects system-like accounts by checking the lower-cased name against three
 * static filter lists that all instances share. It then strips a "DOMAIN\" prefix from the display
 * name, and DisplayUri joins the site address with the user-display page and the ID.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DraraVan.Utilities;


namespace DraraVan.Connectors
{
    public class Member : BaseConnector
    {
        /// <summary>
        /// Joined directly after mUri's text and followed by mID, with no separator added, so mUri
        /// must already end where this relative path can follow.
        /// </summary>
        const string cServerURLSegment = "_layouts/userdisp.aspx?ID=";

        /// <summary>
        /// These static lists are shared by every Member. The public getters hand out the live
        /// lists, so any filter a caller adds affects every later build.
        /// </summary>
        static List<string> sStartsWithFilters;
        static List<string> sEndsWithFilters;
        static List<string> sContainsFilters;

        public static List<string> StartsWithFilters
        {
            get { return sStartsWithFilters; }
        }

        public static List<string> EndsWithFilters
        {
            get { return sEndsWithFilters; }
        }

        public static List<string> ContainsFilters
        {
            get { return sContainsFilters; }
        }

        #region Public properties

        public string LoginName
        {
            get { return mLoginName; }
        }

        public string Email
        {
            get { return mEmail; }
        }

        /// <summary>
        /// Gives null when there is no site address. Otherwise it concatenates the address, the
        /// page segment and the ID into a new Uri.
        /// </summary>
        public override Uri DisplayUri
        {
            get
            {
                if (mUri != null)
                {
                    return new Uri(mUri + cServerURLSegment + mID);
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion //Public properties

        #region Private member variables

        string mLoginName = "";
        string mEmail = "";

        #endregion //Private member variables

        #region Constructor(s)

        public Member(IActivityReporter activityReporter, Uri uri)
            :
            base(activityReporter, uri)
        {
        }//end of constructor

        /// <summary>
        /// Built members can come out rejected: build sets mSuccess to false when the name matches
        /// a filter.
        /// </summary>
        public Member(IActivityReporter activityReporter, BaseConnector container, XmlNode n) :
            base(activityReporter, container)
        {
            build(n);
        }//end of constructor

        /// <summary>
        /// Builds a member from an ID alone: no attributes are read, so LoginName and Email stay
        /// "".
        /// </summary>
        public Member(IActivityReporter activityReporter, BaseConnector container, string id) :
            base(activityReporter, container, id)
        {
        }//end of constructor

        #endregion //Constructor(s)

        #region Private members

        protected virtual void build(XmlNode n)
        {
            try
            {
                // The Name attribute is required. If it is missing, the NullReferenceException is
                // caught below: Message is set, the error is logged and every field keeps its
                // default.
                string displayName = n.Attributes[cName].Value;

                if (filtered(displayName))
                {
                    // A filtered member gets no ID, name, email or login, only the failed status.
                    mSuccess = false;
                }
                else
                {
                    mDisplayName = displayName;
                    mID = n.Attributes[cID].Value;
                    // Email and LoginName are optional and become "" when absent.
                    mEmail = n.Attributes.GetNamedItem(cEmail) == null ? "" :
                        n.Attributes[cEmail].Value;
                    mLoginName = n.Attributes.GetNamedItem(cLoginName) == null ?
                        "" :
                        n.Attributes[cLoginName].Value;

                    //Removing domain name from login - if DOMAIN\LOGIN format
                    int index = mDisplayName.IndexOf("\\");

                    if (index != -1 && (index + 1) < mDisplayName.Length)
                    {
                        mDisplayName = mDisplayName.Substring(index + 1);
                    }
                }
            }
            catch (Exception e)
            {
                Message = e.Message;
                Logger.LogException(e);
            }
        }//end of build(n)

        #endregion //Private members

        #region Constants

        public const string cEmail = "Email";
        public const string cLoginName = "LoginName";

        public const string cNTAuthority = "nt_authority";
        public const string cSystemAccount = "system account";
        public const string cSystemAdministrator = "administrator";
        public const string cSrchCtrl = "srchcrl";
        #endregion //Constants

        /// <summary>
        /// Seeds the filters once per process: names ending in "$", or containing any of the four
        /// lower-case markers, are rejected. The starts-with list begins empty.
        /// </summary>
        static Member()
        {
            sStartsWithFilters = new List<string>();
            sEndsWithFilters = new List<string>();
            sContainsFilters = new List<string>();

            sEndsWithFilters.Add("$");
            sContainsFilters.Add(cNTAuthority);
            sContainsFilters.Add(cSystemAccount);
            sContainsFilters.Add(cSystemAdministrator);
            sContainsFilters.Add(cSrchCtrl);
        }//end of constructor
        /// <summary>
        /// Checks starts-with, then ends-with, then contains filters, and the first hit returns
        /// true. For example, "System Account" lower-cases to "system account" and matches a
        /// contains filter. An empty string added to any list would match every name.
        /// </summary>
        private bool filtered(string displayName)
        {
            // Only the name is lower-cased, so an added filter matches only if it is written in
            // lower case.
            displayName = displayName.ToLower();

            foreach (string s in sStartsWithFilters)
            {
                if (displayName.StartsWith(s))
                {
                    return true;
                }
            }

            foreach (string s in sEndsWithFilters)
            {
                if (displayName.EndsWith(s))
                {
                    return true;
                }
            }

            foreach (string s in sContainsFilters)
            {
                if (displayName.Contains(s))
                {
                    return true;
                }
            }

            return false;
        }//end of filtered(string)
    }//end of Member
}//end of namespace
