using System;
using System.Linq;
using Microsoft.Win32;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Elnerex.MindManager.Interop;

namespace Elnerex
{
    internal static class ComUtilities
    {
        #region Internal Methods

        /// <summary>
        /// Returns the remaining reference count from ReleaseComObject, or 0 when nothing was
        /// released.
        /// </summary>
        internal static int Release(object reference)
        {
            // We might accidentally try to release a reference to .NET object, don't do anything in this case
            if (reference != null && reference.GetType().IsCOMObject == true)
            {
                return Marshal.ReleaseComObject(reference);
            }

            return 0;
        }

        //
        //  Helper function: THIS IS STRICTLY GENERIC yet it's currently the
        //                   only function to find topMostSelected topic
        //                   
        //  Given a selection in a document, find the topmost
        //   ancestor topics of the selected topics. 
        // 
        // Example: Consider a map with the structure
        //              Root1
        //                  Child1
        //                      Child1a
        //                  Child2
        //                      Child2a
        //              Root2
        //                  Child2a
        //
        //  If Child1a and Child2a are selected, we want results
        //  to include Child1a & Child2a, but not Child2,
        //  because Child2 would be a superset of the selection.
        //  While Child2a technically is the child of a child of Child2,
        //  it is also a child of Root2, which is not involved in the
        //  selection.
        //
        //  Why is this function defined here in ComUtilities Class...it's not
        //  a class specific function...
        //  Because we need a convenient way to make a call back into it...
        // 
        internal static List<Topic> GetTopicSelectionRoot(Document document)
        {
            List<Topic> selectionRoot = new List<Topic>();
            List<string> selectionGuid = new List<string>();

            // All selected GUIDs are gathered first so that each topic can be tested against the
            // whole selection, whatever the selection order.
            foreach (DocumentObject docObject in document.Selection)
            {
                selectionGuid.Add(docObject.Guid);
            }

            foreach (object docObject in document.Selection)
            {
                // Non-topic selections such as relationships are skipped, though their GUIDs stay
                // in the list.
                if (docObject is Topic selectedTopic && !IsTopicAncestorInList(selectedTopic, selectionGuid))
                {
                    selectionRoot.Add(selectedTopic);
                }
            }

            return selectionRoot;
        }

        // 
        //  Given a Guid list and a Topic, determines if one of the child
        //  topic ancestor (parent, grandparent, etc.) of the Topic is in
        //  the Guid list
        //        grandparent
        //             |
        //          parent
        //             |
        //           myTopic
        //     (check for grandparent in guidList...)
        //     (if grandparent not in list, check for parent in list...)
        //     (if parent not in list, return false...)
        //  Why is this function defined here in ComUtilities Class...it's not
        //  a class specific function...
        //  Because we need a convenient way to make a call back into it...
        // 
        internal static bool IsTopicAncestorInList(Topic topic, List<string> guidList)
        {
            // Walks the parent chain recursively up to the root; the recursion depth equals the
            // topic's depth in the map.
            bool returnVal = false;

            Topic topParentTopic = topic.ParentTopic;
            if (topParentTopic != null)
            {
                if (guidList.Contains(topParentTopic.Guid))
                {
                    returnVal = true;
                }
                else
                {
                    returnVal = IsTopicAncestorInList(topParentTopic, guidList);
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Creates a COM object wrapper for a reference. The object will automatically call Marshal.ReleaseComObject when
        /// the wrapper is disposed.
        /// </summary>
        internal static ComObjectWrapper<T> CreateComObjectWrapper<T>(T rawObject) where T : class
        {
            return new ComObjectWrapper<T>(rawObject);
        }
        #endregion


        #region Private Methods

        internal static bool IsApplicatonValid(object app)
        {
            var applicationType = typeof(MindManager.Interop.Application);
            // Null or a non-application object is invalid without any version check.
            bool valid = app != null && applicationType.IsInstanceOfType(app);
            if (valid)
            {
                string versionNo = (app as Application).Version.Split('.').First();
                int version = 0;
                int typeLibVersion = 0;

                // if for some reason the version is wrong make sure it doesn't crash
                // Also, don't allow opening if the typelibrary says the AddIn was built for a lower version
                if (int.TryParse(versionNo, out version) && TryFindTypeLibVersion(applicationType.GUID, out typeLibVersion))
                {
                    valid = (typeLibVersion >= version);
                }
            }

            return valid;
        }

        private static bool TryFindTypeLibVersion(Guid guid, out int ver)
        {
            bool valid = false;
            ver = 0;

            RegistryKey key = null;
            try
            {
                string typeLibPath = String.Format("Interface\\{{{0}}}\\TypeLib", guid);
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(typeLibPath);
                string versionString = key?.GetValue("Version")?.ToString();
                if (string.IsNullOrEmpty(versionString))
                {
                    // Falls back to the 32-bit registry view when the native view has no version,
                    // e.g. for a 32-bit registration on 64-bit Windows.
                    typeLibPath = "WOW6432Node\\" + typeLibPath;
                    // The first key is not disposed before being overwritten here; only the last
                    // opened key reaches the finally block.
                    key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(typeLibPath);
                    versionString = key?.GetValue("Version")?.ToString();
                }

                if (!string.IsNullOrEmpty(versionString))
                {
                    versionString = versionString.Split('.').FirstOrDefault();
                    // Type library versions are stored in hex, so "17.0" parses as 23 decimal.
                    valid = int.TryParse(versionString, NumberStyles.AllowHexSpecifier, (IFormatProvider)null, out ver);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                key?.Dispose();
            }

            return valid;
        }

        #endregion
    }

    /// <summary>
    /// Provides a COM object wrapper, which simplifies dealing with interfaces exposed by COM objects
    /// (it automatically performs necessary clean up when the wrapper is disposed)
    /// </summary>
    internal class ComObjectWrapper<T> : IDisposable where T : class
    {
        public T Item => m_object;

        public bool IsValid => m_object != null;

        internal ComObjectWrapper(T reference) { m_object = reference; }

        /// <summary>
        /// Returns the wrapped object without transferring ownership, so the wrapper still releases
        /// it on dispose.
        /// </summary>
        public static explicit operator T(ComObjectWrapper<T> wrapper)
        {
            return wrapper.Item;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ComUtilities.Release(m_object);
                // Clearing the field makes a second Dispose harmless and turns IsValid false.
                m_object = default(T);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #region Private Fields

        private T m_object = null;

        #endregion

    }
}
