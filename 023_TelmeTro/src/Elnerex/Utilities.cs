using System;
using System.Collections.Generic;
using System.Linq;
using DraraVan.Connectors;
using Elnerex.MindManager.Interop;
using TelmeTro.Data;
using O365COMM = DraraVan;
using MMSP = TelmeTro;
using System.Globalization;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Linq.Expressions;
using System.Reflection;

namespace Elnerex
{
    public class AddInConstants
    {
        public static readonly DateTime MinimumTime = new DateTime(1970, 1, 2);
    }
}

// ComUtilities and ComObjectWrapper are built once, from 022's copy (linked by TelmeTro.csproj).
#if DUPLICATE_COPY
namespace Elnerex
{
    internal static class ComUtilities
    {
        #region Internal methods

        // Decrements the reference count for an object that was returned by a Mm8 COM call.
        internal static int Release(object reference)
        {
            // Only runtime-callable wrappers are released; a null or managed object yields 0 so
            // callers need no type check first.
            return (reference != null && reference.GetType().IsCOMObject) ? Marshal.ReleaseComObject(reference) : 0;
        }

        // Returns list of only issue roots
        internal static List<Topic> GetTopicSelectionRoot(Document document)
        {
            // Returns only selected topics whose ancestors are not also selected, so a subtree is
            // handled once. Empty selection gives an empty list.
            var filteredTopics = new List<Topic>();

            //Build list of selected objects guids
            var objectsGuids = new List<string>();

            // First pass collects every selected guid, so the ancestor test below sees the whole
            // selection whatever its order.
            foreach (DocumentObject o in document.Selection)
            {
                objectsGuids.Add(o.Guid);
            }

            foreach (object o in document.Selection)
            {
                // Non-topic selections contribute their guid to the ancestor test but are never
                // returned themselves.
                if (o is Topic topic)  // Selected object type can be either 'DocumentObject' or 'Topic'
                {
                    // Process only topics
                    if (!IsTopicAncestorInList(topic, objectsGuids))
                    {
                        filteredTopics.Add(topic);
                    }
                }
            }

            return filteredTopics;
        }

        // Check if the ancestor topics of a topic are among the provided guids
        internal static bool IsTopicAncestorInList(Topic topic, List<string> guidList)
        {
            // Walks parents up to the root; returns true on the first ancestor whose guid is
            // listed. A topic with no parent returns false.
            bool isAncestorInList = false;

            Topic parentTopic = topic.ParentTopic;
            if (parentTopic != null)
            {
                if (guidList.Contains(parentTopic.Guid))
                {
                    isAncestorInList = true;
                }
                else
                {
                    // Recursion depth equals the topic's depth in the map.
                    isAncestorInList = IsTopicAncestorInList(parentTopic, guidList);
                }
            }

            return isAncestorInList;
        }

        /// <summary>
        /// The caller owns the wrapper and should dispose it to release the COM reference.
        /// </summary>
        internal static ComObjectWrapper<T> CreateComObjectWrapper<T>(T rawObject) where T: class
        {
            return new ComObjectWrapper<T>(rawObject);
        }

        internal static bool IsApplicatonValid(object app)
        {
            var appType = typeof(Application);
            // A null or non-Application object is invalid; the version checks below can only keep
            // a valid result or turn it invalid.
            var isValid = app != null && appType.IsInstanceOfType(app);
            if(isValid)
            {
                var mainVersion = (app as Application).Version.Split('.').FirstOrDefault();
                int appVer = 0;

                // If either version cannot be read the object is still treated as valid, so only a
                // readable, older type library rejects it.
                if(int.TryParse(mainVersion, out appVer) && TryFindTypeLibVersion(appType.GUID, out var reqVer))
                {
                    // Example: application version "21.1.123" gives 21; registry "15.0" is read as
                    // hex 0x15 = 21, so the check passes.
                    isValid = reqVer >= appVer;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Reads the major type library version registered for the interface guid; false when the
        /// key, value or number is missing.
        /// </summary>
        private static bool TryFindTypeLibVersion(Guid guid, out int ver)
        {
            bool found = false;
            ver = 0;

            RegistryKey key = null;
            try
            {
                // Path is Interface\{guid}\TypeLib; the doubled braces emit literal braces around
                // the guid.
                var guidPath = $"Interface\\{{{guid}}}\\TypeLib";
                key = Registry.ClassesRoot.OpenSubKey(guidPath);
                var verStr = key?.GetValue("Version")?.ToString();
                if (string.IsNullOrEmpty(verStr))
                {
                    // Falls back to the 32-bit registry view when the default view has no version.
                    guidPath = "WOW6432Node\\" + guidPath;
                    // The first key is overwritten here without disposal; only the last opened key
                    // reaches the finally block.
                    key = Registry.ClassesRoot.OpenSubKey(guidPath);
                    verStr = key?.GetValue("Version")?.ToString();
                }

                if (!string.IsNullOrEmpty(verStr))
                {
                    verStr = verStr.Split('.').FirstOrDefault();
                    // Registered type library versions are hexadecimal, so "1a.0" parses to 26.
                    found = int.TryParse(verStr, System.Globalization.NumberStyles.AllowHexSpecifier, null, out ver);
                }
            }
            catch(Exception) { }
            finally
            {
                key?.Dispose();
            }

            return found;
        }

        #endregion
    }

    /// <summary>
    /// Holds one COM reference and releases it on Dispose; Item is null afterwards, so IsValid
    /// turns false.
    /// </summary>
    internal class ComObjectWrapper<T>: IDisposable where T: class
    {
        private T m_object;
        internal ComObjectWrapper(T reference)
        {
            m_object = reference;
        }

        public T Item => m_object;

        public bool IsValid => m_object != null;

        /// <summary>
        /// Throws NullReferenceException for a null wrapper; returns null after disposal.
        /// </summary>
        public static explicit operator T(ComObjectWrapper<T> wrapper)
        {
            return wrapper.Item;
        }

        /// <summary>
        /// Releases only on explicit Dispose; there is no finalizer, so an undisposed wrapper keeps
        /// the reference until the runtime frees it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ComUtilities.Release(m_object);
                m_object = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
#endif
