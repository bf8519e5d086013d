using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.CaptureTool.Utils
{
   /// <summary>
   /// Holds users kept unique by Name, plus the index of the connected one; the whole object is
   /// saved as one JSON file.
   /// </summary>
   class Configuration<T> where T : UserConfig
   {
      #region Methods

      /// <summary>
      /// The index is looked up after adding, so it points at the stored entry whether the user was
      /// new or replaced.
      /// </summary>
      internal void SetConnectedUser(T user)
      {
         this.AddUser(user);
         ConnectedUserIndex = this.GetUserIndex(user.Name);
      }

      internal T GetUser(string name)
      {
         return Users.FirstOrDefault(item => item.Name == name);
      }

      internal bool HasUser(string name)
      {
         return this.Users.FirstOrDefault(item => item.Name == name) != null;
      }

      /// <summary>
      /// A user with an existing Name replaces that entry in place and keeps its position;
      /// otherwise it is appended.
      /// </summary>
      internal void AddUser(T user)
      {
         var idx = GetUserIndex(user.Name);
         if (idx < 0)
            Users.Add(user);
         else
            Users[idx] = user;
      }

      /// <summary>
      /// Does nothing when no user has this name.
      /// </summary>
      internal void DeleteUser(string name)
      {
         var idx = GetUserIndex(name);
         if (idx >= 0)
         {
            Users.RemoveAt(idx);
            if (idx == ConnectedUserIndex)
               ConnectedUserIndex = -1;
            else if (idx < ConnectedUserIndex)
               ConnectedUserIndex--;
         }
      }

      internal void Clear()
      {
         Users.Clear();
      }

      /// <summary>
      /// Creates the target folder first. Returns false instead of throwing on any failure; with
      /// overwrite false, an existing file also returns false.
      /// </summary>
      internal async Task<bool> SaveAsync(string filename, bool overwrite = true, CancellationToken cancelationToken = default)
      {
         bool res = true;
         try
         {
            var dir = Path.GetDirectoryName(filename);
            var dirinfo = new System.IO.DirectoryInfo(dir);
            if (dirinfo.Exists == false)
            {
               Directory.CreateDirectory(dir);
            }
            var mode = overwrite ? FileMode.Create : FileMode.CreateNew;
            // Use useAsync = true to avoid the blocking behavior that results from the default useAsync = false.
            // In releases prior to .NET Framework 4.5, you can use the FileStream constructor that has a
            // isAsync parameter to specify asynchronous file access.
            using var filestream = new FileStream(filename, mode, FileAccess.Write, FileShare.None, bufferSize: 1024, useAsync: true);
            // The shared settings leave out null properties, so unset values are not written.
            string js = JsonConvert.SerializeObject(this, Formatting.Indented, settings: UserConfig.cJsonSettings);
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(js);
            await filestream.WriteAsync(buffer, 0, buffer.Length, cancelationToken);
         }
         catch
         {
            res = false;
         }
         return res;
      }

      /// <summary>
      /// Returns null on any failure, such as a missing file or malformed JSON.
      /// </summary>
      internal static async Task<Configuration<T>> ReadAsync(string filename, CancellationToken cancelationToken = default)
      {
         try
         {
            // Use useAsync = true to avoid the blocking behavior that results from the default useAsync = false.
            // In releases prior to .NET Framework 4.5, you can use the FileStream constructor that has a
            // isAsync parameter to specify asynchronous file access.
            using var filestream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 1024, useAsync: true);
            var buf = new byte[filestream.Length];
            await filestream.ReadAsync(buf, 0, (int)filestream.Length, cancelationToken);
            string js = System.Text.Encoding.UTF8.GetString(buf);
            return JsonConvert.DeserializeObject<Configuration<T>>(js);
         }
         catch
         {
            return null;
         }
      }

      private int GetUserIndex(string name)
      {
         return Users.FindIndex(item => item.Name == name);
      }

      #endregion

      #region Properties

      public string DefaultLanguage { get; set; } = null;

      // Connected user may be null
      [JsonIgnore]
      public T ConnectedUser => Users.ElementAtOrDefault(ConnectedUserIndex);

      /// <summary>
      /// Private, but still written and read because of JsonProperty; -1 means no user is
      /// connected.
      /// </summary>
      [JsonProperty(Required = Required.Default)]
      private int ConnectedUserIndex { get; set; } = -1;

      // Private settings

      [JsonProperty(Required = Required.Default)]
      private List<T> Users { get; set; } = new();

      #endregion
   }
}
