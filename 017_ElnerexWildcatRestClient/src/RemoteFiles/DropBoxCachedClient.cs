/*
 * Wraps one Dropbox client, optionally scoped to a namespace, and keeps an in-memory
 * path-to-metadata map so folder lookups call the service only on a miss; entries stay until
 * overwritten or ResetCache clears the map.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Dropbox.Api;
using Dropbox.Api.Common;
using Metadata = Dropbox.Api.Files.Metadata;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
	#region API Enhancement DropboxCachedClient

	internal class DropboxCachedClient : IDisposable
	{
		internal string NamespaceId { get; private set; } = string.Empty;
		/// <summary>
		/// Keys are exact path strings, so differently spelled paths are cached separately.
		/// </summary>
		Dictionary<string, Metadata> m_mapMetas = new Dictionary<string, Metadata>();

		internal DropboxCachedClient(string refreshToken, string appKey, string appSecret, string namespaceId)
		{
			Client = new DropboxClient(refreshToken, appKey, appSecret);
			if (!string.IsNullOrEmpty(namespaceId))
			{
				var old = Client;
				// The scoped client replaces the original, which is disposed so only one client
				// stays owned.
				Client = Client.WithPathRoot(new PathRoot.NamespaceId(namespaceId));
				old.Dispose();

				NamespaceId = namespaceId;
			}
		}

		internal DropboxClient Client { get; private set; }

		#region IDisposable Support

		public void Dispose()
		{
			Client.Dispose();
		}

		#endregion

		internal async Task<Dropbox.Api.Files.FolderMetadata> GetCachedFolderMetadataAsync(string path)
		{
			// A cached non-folder entry gives null here, so the path is fetched again.
			var res = TryGetCachedValue(path)?.AsFolder;
			if (res == null)
			{
				res = (await Client.Files.GetMetadataAsync(path)).AsFolder;
				// Non-folder results aren't cached, so each call refetches them.
				if (res != null)
				{
					SetCachedValue(path, res);
				}
			}

			return res;
		}

		internal Metadata TryGetCachedValue(string path)
		{
			Metadata res = null;
			m_mapMetas.TryGetValue(path, out res);
			return res;
		}

		internal void SetCachedValue(string key, Metadata info)
		{
			// Null or empty keys are silently skipped.
			if (!string.IsNullOrEmpty(key))
			{
				m_mapMetas[key] = info;
			}
		}

		internal void ResetCache()
		{
			m_mapMetas.Clear();
		}
	}

	#endregion
}
