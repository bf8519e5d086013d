/*
 * Reads an encrypted license resource from the add-in's own assembly, decrypts it with AES and
 * applies it to Aspose.Words. A single lazily created instance runs this once in its constructor
 * and keeps the outcome in Inited. Calling either GetManager or InitDataManager triggers it.
 */
using Aspose.Words;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// This class handles all Data Manager functionalities
    /// </summary>
    internal class DataManager
    {
        private static DataManager m_manager = null;
        private static readonly object m_managerLock = new object();
        private const string c_managerData = "WordManager.enc";
        private const string c_initData = "LICENSE_KEY_PLACEHOLDER_32_CHARS";
        private const string c_dataPair = "IV_PLACEHOLDER16";


        private DataManager()
        {
            this.Inited = Init();
        }

        internal bool Inited { get; private set; }

        internal static DataManager GetManager()
        {
            // The lock makes sure only one instance is created, even when several threads call
            // GetManager at the same time.
            lock (m_managerLock)
            {
                if (m_manager == null)
                    m_manager = new DataManager();

                return m_manager;
            }
        }

        internal static void InitDataManager()
        {
            GetManager();
        }

        /// <summary>
        /// Apply the embedded license to the document library
        /// </summary>
        private static bool Init()
        {
            bool inited = true;
            try
            {
                Assembly thisAssembly = Assembly.GetExecutingAssembly();
                // Single throws unless exactly one resource name ends with the file name. That
                // exception, like any decryption or license failure, is caught and makes Init
                // return false.
                string managerFilePath = thisAssembly.GetManifestResourceNames().Single(s => s.EndsWith(c_managerData));

                using (var aesProvider = new AesCryptoServiceProvider())
                {
                    // The key and IV are the ASCII bytes of the constants, cut to the provider's
                    // default sizes, which are 32 and 16 bytes for AES.
                    aesProvider.Key = ToByteArray(c_initData, aesProvider.Key.Length);
                    aesProvider.IV = ToByteArray(c_dataPair, aesProvider.IV.Length);

                    using (Stream resStream = thisAssembly.GetManifestResourceStream(managerFilePath))
                    {
                        using (ICryptoTransform decryptTransform = aesProvider.CreateDecryptor())
                        {
                            using (CryptoStream decryptedStream = new CryptoStream(resStream, decryptTransform, CryptoStreamMode.Read))
                            {
                                // SetLicense reads through the CryptoStream, so the resource is
                                // decrypted as it is consumed.
                                new License().SetLicense(decryptedStream);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                inited = false;
            }

            return inited;
        }

        private static byte[] ToByteArray(string dataString, int maxLength = 0)
        {
            // A maxLength of zero or less keeps the whole string. Otherwise a longer string is
            // cut, never padded: 20 characters with maxLength 16 give 16 bytes.
            maxLength = maxLength <= 0 ? dataString.Length : maxLength;
            dataString = dataString.Length <= maxLength ? dataString : dataString.Substring(0, maxLength);

            return Encoding.ASCII.GetBytes(dataString);
        }
    }
}
