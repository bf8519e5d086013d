using System;
using System.Globalization;
using System.Resources;
using Elnerex.MindManager.Interop;

namespace Elnerex.WebDAVFileExplorer
{
	/// <summary>
	/// Shared helpers of the File Explorer: resource strings, the fetch type and business type marks the add-in
	/// keeps on its topics, and the pieces of web addresses, dates and sizes its topics show.
	/// </summary>
	internal static class Commons
	{
		/// <summary>The namespace of the attributes the add-in writes on its topics.</summary>
		internal const string AttributesNamespace = "http://elnerex.com/2007/WebDAV/FileExplorer";
		private const string FetchTypeAttribute = "FetchType";
		private const string BusinessTypeUriPrefix = "http://elnerex.com/2007/WebDAV/FileExplorer/";
		internal const string FEBTFoldervariation_URI = "http://elnerex.com/2007/WebDAV/FileExplorer/Folder/Variation";
		internal const string FEBTFilervariation_URI = "http://elnerex.com/2007/WebDAV/FileExplorer/File/Variation";

		internal static ResourceManager ResourceObject { get; set; }

		internal static string GetResourceString(string name)
		{
			return ResourceObject.GetString(name, CultureInfo.CurrentUICulture);
		}

		internal static bool IsHTTPLink(string address)
		{
			return !string.IsNullOrEmpty(address) &&
				(address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Stores whether the branch lists files, folders or both ("File", "Folder", "FileFolder").</summary>
		internal static void SetFetchType(Topic topic, string fetchType)
		{
			CustomAttributes attributes = topic.get_Attributes(AttributesNamespace);
			attributes.SetAttributeValue(FetchTypeAttribute, fetchType);
			ComUtilities.Release(attributes);
		}

		internal static string GetFetchType(Topic topic)
		{
			if (!VerifyFileExplorerAttributes(topic))
				return string.Empty;
			CustomAttributes attributes = topic.get_Attributes(AttributesNamespace);
			string fetchType = attributes.GetAttributeValue(FetchTypeAttribute);
			ComUtilities.Release(attributes);
			return fetchType;
		}

		/// <summary>Whether the add-in wrote its attributes (the fetch type) on the topic.</summary>
		internal static bool VerifyFileExplorerAttributes(Topic topic)
		{
			if (!topic.get_HasAttributesNamespace(AttributesNamespace))
				return false;
			CustomAttributes attributes = topic.get_Attributes(AttributesNamespace);
			bool hasFetchType = attributes.HasAttribute(FetchTypeAttribute);
			ComUtilities.Release(attributes);
			return hasFetchType;
		}

		/// <summary>Whether the topic is one of the add-in's folder or file business topics.</summary>
		internal static bool IsFileExplorerBusinessTopic(Topic topic)
		{
			BusinessTopic businessTopic = topic.BusinessTopic;
			string uri = businessTopic.BusinessTypeUri;
			ComUtilities.Release(businessTopic);
			return uri != null && uri.StartsWith(BusinessTypeUriPrefix, StringComparison.Ordinal);
		}

		/// <summary>The address of the folder holding the item ("http://host/a/b.txt" gives "http://host/a").</summary>
		internal static string GetFolderlinkfromHyperlink(string hyperlink)
		{
			return hyperlink.Substring(0, hyperlink.LastIndexOf('/'));
		}

		/// <summary>The last segment of the address ("http://host/a/b.txt" gives "b.txt").</summary>
		internal static string GetFilenamefromHyperlink(string hyperlink)
		{
			return hyperlink.Substring(hyperlink.LastIndexOf('/') + 1);
		}

		/// <summary>A date as the server or file system gives it, shown in local time; empty stays empty.</summary>
		internal static string GetTimeString(string date)
		{
			DateTime time;
			if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
				return time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			return date;
		}

		/// <summary>A size in bytes shown in whole kilobytes, rounded up ("11" gives "1 KB"); empty stays empty.</summary>
		internal static string GetFileSizeinKB(string size)
		{
			long bytes;
			if (!long.TryParse(size, NumberStyles.Integer, CultureInfo.InvariantCulture, out bytes))
				return size;
			return ((bytes + 1023) / 1024).ToString(CultureInfo.InvariantCulture) + " KB";
		}
	}
}
