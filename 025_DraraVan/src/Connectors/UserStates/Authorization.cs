/*
 * Holds the credential state for one login key: domain, user name and password; an attempt counter
 * with a cap of four by default; and flags for cached credentials, cancellation and pre-2013
 * servers. The key is fixed at construction and is also what ToString returns. Nothing in this
 * class changes the counters or enforces the cap; its users do that.
 */
using DraraVan.Utilities;

namespace DraraVan.Connectors.UserStates
{
    public class Authorization
    {

        #region Public properties

        public string Key
        {
            get { return mKey; }
        }

        public string Domain
        {
            get;
            set;
        }

        public string Username
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Set to cMaxAttempts by the constructor but freely changeable afterwards; Attempts starts
        /// at 0.
        /// </summary>
        public int MaxAttempts
        {
            get;
            set;
        }
        public int Attempts
        {
            get;
            set;
        }

        public bool UseCachedCredentials
        {
            get;
            set;
        }

        public bool Cancelled
        {
            get;
            set;
        }
        public bool BeforeSharePoint2013
        {
            get;
            set;
        }

        #endregion //Public properties

        #region Private member variables

        string mKey = "";

        #endregion //Private member variables

        #region Constructor(s)

        /// <summary>
        /// The key is stored as given, so a null key makes ToString return null.
        /// </summary>
        public Authorization(string key)
        {
            mKey = key;
            MaxAttempts = cMaxAttempts;
        }//end of constructor

        #endregion //Constructor(s)

        #region Public members

        public override string ToString()
        {
            return mKey;
        }//end of ToString()

        #endregion //Public members

        #region Constants

        public const int cMaxAttempts = 4;
        #endregion //Constants

    }//end of Authorization
}//end of namespace
