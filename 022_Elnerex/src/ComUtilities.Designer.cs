using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Microsoft.Win32;
using Elnerex.MindManager.Interop;
using System.Runtime.InteropServices;

namespace Elnerex
{
    /// <summary>
    /// Helpers for COM objects and MindManager documents.
    /// </summary>
    internal static class ComUtilities
    {
        internal static int Release(object reference)
        {
            int result = 0;
            if ((reference != null) && (reference.GetType().IsCOMObject))
            {
                result = Marshal.ReleaseComObject(reference);
            }
            return result;
        }
		
		#region MindManager Utility Methods
		
		/// <summary>
		/// Returns the list of topics in the selection of a document. Parent topics are first in the list
		/// when ancestors and their descendants are contained in the same selection.
		/// </summary>
		/// <param name="document">The document selection to filter.</param>
		/// <returns></returns>
		internal static List<Topic> GetTopicSelectionRoot(Document document)
		{
			List<Topic> topics = new List<Topic>();
			List<string> guidList = new List<string>();
			foreach (DocumentObject docObject in document.Selection)
			{
				guidList.Add(docObject.Guid);
			}
			foreach (DocumentObject docObject in document.Selection)
			{
				Topic topic = docObject as Topic;
				if (topic != null)
				{
					// add topic only when no ancestor in the list
					if (!IsTopicAncestorInList(topic, guidList))
					{
						topics.Add(topic);
					}
				}
			}
			return topics;
		}
		internal static bool IsTopicAncestorInList(Topic topic, List<string> guidList)
		{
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
					isAncestorInList = IsTopicAncestorInList(parentTopic, guidList);
				}
			}
			return isAncestorInList;
		}
		
		#endregion

        internal static ComObjectWrapper<T> CreateComObjectWrapper<T>(T rawObject) where T : class
        {
            return new ComObjectWrapper<T>(rawObject);
        }

        /// <summary>
        /// Tests validity of an application object.
        /// </summary>
        /// <param name="app">Object to test.</param>
        /// <returns>true if the object passes validation tests. false otherwise.</returns>
        internal static bool IsApplicatonValid(object app)
        {
            // check if the obj is an Application object from MindManager
            var validApplicationType = typeof(Application);
            bool isValid = (app != null) && validApplicationType.IsInstanceOfType(app);
            if (isValid)
            {
                // check the Version of the obj. (assuming the min version we support).
                string minMindManagerVersion = (app as Application).Version.Split('.').FirstOrDefault();
                int minVersion = 0;
                int outVersion = 0;
                if (int.TryParse(minMindManagerVersion, out minVersion))
                {
                    if (TryFindTypeLibVersion(validApplicationType.GUID, out outVersion))
                    {
                        isValid = outVersion >= minVersion;
                    }
                }
            }
            return isValid;
        }

        #region TypeLib Utils
        /// <summary>
        /// Tries to pull out the TypeLib verion for a given GUID.
        /// </summary>
        /// <param name="guid">The guid for the TypeLib to find the version of.</param>
        /// <param name="ver">OUT: The version found for the guid's typelib.</param>
        /// <returns></returns>
        private static bool TryFindTypeLibVersion(Guid guid, out int ver)
        {
            bool bRet = false;
            ver = 0;
            RegistryKey subKey = null;
            try
            {
                string key = $"Interface\\{{{guid}}}\\TypeLib";
                subKey = Registry.ClassesRoot.OpenSubKey(key);
                string res = subKey?.GetValue("Version")?.ToString();
                if (string.IsNullOrEmpty(res))
                {
                    key = "WOW6432Node\\" + key;
                    subKey = Registry.ClassesRoot.OpenSubKey(key);
                    res = subKey?.GetValue("Version")?.ToString();
                }
                if (!string.IsNullOrEmpty(res))
                {
                    res = res.Split('.').FirstOrDefault();
                    // Note: The TypeLib version is stored as a hex number.
                    bRet = int.TryParse(res, NumberStyles.AllowHexSpecifier, null, out ver);
                }
            }
            catch (Exception)
            {
                // Cannot open registry key
            }
            finally
            {
                subKey?.Dispose();
            }
            return bRet;
        }
        #endregion
    }

    /// <summary>
    /// Holds a COM object and releases it when disposed.
    /// </summary>
    internal class ComObjectWrapper<T> : IDisposable where T : class
    {
        internal ComObjectWrapper(T reference)
        {
            this.m_object = reference;
        }

        public T Item
        {
            get
            {
                return this.m_object;
            }
        }

        public bool IsValid
        {
            get
            {
                return this.m_object != null;
            }
        }

        public static explicit operator T(ComObjectWrapper<T> wrapper)
        {
            return wrapper.Item;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ComUtilities.Release(this.m_object);
                this.m_object = null;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion

        private T m_object;
    }
}
