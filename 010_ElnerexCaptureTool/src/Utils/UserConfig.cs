/*
 * Holds one user's settings and saves or loads them as indented UTF-8 JSON through asynchronous
 * file streams. Failure comes back as false or a default value instead of an exception. The JSON
 * settings built once in the static constructor are shared by every save here and by the generic
 * user-list configuration. A derived type keeps the refresh token XOR-scrambled in memory and on
 * disk while exposing plain text through the same property.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.CaptureTool.Utils
{
   class UserConfig
   {
      #region Public Methods

      internal async Task<bool> SaveAsync(string filename, bool overwrite = true, CancellationToken cancelationToken = default)
      {
         // The static overload serializes by the runtime type, so properties of a derived type are
         // included.
         return await SaveAsync(this, filename, overwrite, cancelationToken);
      }

      internal static async Task<bool> SaveAsync(UserConfig conf, string filename, bool overwrite = true, CancellationToken cancelationToken = default)
      {
         bool res = true;
         try
         {
            // Create replaces an existing file, while CreateNew throws if the file exists, and the
            // catch turns that into false. The folder must already exist, since nothing here
            // creates it.
            var mode = overwrite ? FileMode.Create : FileMode.CreateNew;
            // Use useAsync = true to avoid the blocking behavior that results from the default useAsync = false.
            // In releases prior to .NET Framework 4.5, you can use the FileStream constructor that has a
            // isAsync parameter to specify asynchronous file access.
            using var filestream = new FileStream(filename, mode, FileAccess.Write, FileShare.None, bufferSize: cBufSize, useAsync: true);
            string js = JsonConvert.SerializeObject(conf, Formatting.Indented, settings: cJsonSettings);
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(js);
            await filestream.WriteAsync(buffer, 0, buffer.Length, cancelationToken);
         }
         catch
         {
            res = false;
         }
         return res;
      }

      internal static async Task<T> ReadAsync<T>(string filename, CancellationToken cancelationToken = default)
      {
         try
         {
            // Use useAsync = true to avoid the blocking behavior that results from the default useAsync = false.
            // In releases prior to .NET Framework 4.5, you can use the FileStream constructor that has a
            // isAsync parameter to specify asynchronous file access.
            using var filestream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: cBufSize, useAsync: true);
            var buf = new byte[filestream.Length];
            await filestream.ReadAsync(buf, 0, (int)filestream.Length, cancelationToken);
            string js = System.Text.Encoding.UTF8.GetString(buf);
            return JsonConvert.DeserializeObject<T>(js);
         }
         catch
         {
            // A missing file, a read error and malformed JSON all end here; for a class type T the
            // caller gets null.
            return default;
         }
      }

      internal static string GetDefaultConfigurationFile(ConfigLocation defaultLocation)
      {
         string res = string.Empty;
         try
         {
            switch( defaultLocation)
            {
               case ConfigLocation.ProgramFolder:
                  // For example, C:\Apps\Tool.exe becomes C:\Apps\Tool.conf.
                  res = Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, cExtension);
                  break;

               case ConfigLocation.UserFolder:
               {
                  string commonDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                  var currentAssembly = Assembly.GetExecutingAssembly();
                  string filename = Path.ChangeExtension(Path.GetFileName(currentAssembly.Location), cExtension);
                  // Only the major version is part of the folder, so builds with the same major
                  // version share one file. Example: major 5 gives
                  // LocalApplicationData\Elnerex\MindManager\5\Tool.conf.
                  var version = currentAssembly.GetName().Version.Major.ToString();
                  res = Path.Combine(commonDir, "Elnerex", "MindManager", version, filename);
                  break;
               }
            }
            
         }
         catch { }
         // An unknown location, or any exception while building the path, leaves the result empty.
         return res;
      }

      #endregion

      #region Constructor

      static UserConfig()
      {
         cJsonSettings = new JsonSerializerSettings();
         // Null-valued properties are left out of the JSON, so an unset Language or LastConnected
         // writes no key at all.
         cJsonSettings.NullValueHandling = NullValueHandling.Ignore;
      }

      #endregion

      #region Properties

      public string Name { get; set; } = null;
      public virtual string RefreshToken { get; set; } = null;

      [JsonProperty(Required = Required.Default)]
      public string Language { get; set; } = null;

      [JsonProperty(Required = Required.Default)]
      public DateTime? LastConnected { get; set; } = null;

      #endregion

      #region Fields

      public static JsonSerializerSettings cJsonSettings;
      public const int cBufSize = 1024;
      private const string cExtension = "conf";

      #endregion
   }

   class EncryptedUserConfig : UserConfig
   {
      #region RefreshToken property

      /// <summary>
      /// The private backing string is written under the JSON name RefreshToken, so the file keeps
      /// the base class's key while the overridden property is ignored.
      /// </summary>
      [JsonProperty(PropertyName ="RefreshToken")]
      private string EncryptedRefreshToken { get; set; } = null;

      // Do not serialize this property
      [JsonIgnore]
      public override string RefreshToken
      {
         get
         {
            return EncryptDecrypt(this.EncryptedRefreshToken, cKey);
         }
         set
         {
            // Setting null or empty stores an empty string, which, unlike null, is still written
            // to the file.
            this.EncryptedRefreshToken = EncryptDecrypt(value, cKey);
         }
      }

      #endregion

      #region EncryptDecrypt method

      /// <summary>
      /// Each ASCII byte is XORed with the key byte at the same position, with the key repeating.
      /// Applying it twice with the same key returns the input, so one method serves both
      /// directions. Null or empty input gives an empty string.
      /// </summary>
      private string EncryptDecrypt(string source, string key)
      {
         string result = string.Empty;
         if (!string.IsNullOrEmpty(source))
         {
            byte[] data = Encoding.ASCII.GetBytes(source);
            byte[] keys = Encoding.ASCII.GetBytes(key);
            byte[] output = new byte[source.Length];
            for (int loop = 0; loop < data.Length; loop++)
            {
               // This equals loop % keys.Length; with a 3-byte key, position 4 uses key byte 1.
               int j = loop < keys.Length ? loop : loop % keys.Length;
               output[loop] = Convert.ToByte(data[loop] ^ keys[j]);
            }

            result = Encoding.ASCII.GetString(output);
         }
         return result;
      }

      #endregion

      private const string cKey = "REPLACE_WITH_ENCRYPTION_KEY";
   }
}
