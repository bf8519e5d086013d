using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Elnerex.MindManager.Interop;

namespace Elnerex.WebDAVFileExplorer
{
	/// <summary>
	/// Lists a local, network drive or UNC folder below a topic (the file system counterpart of SharepointFetch):
	/// Fetch inserts the folder's files and subfolders, SmartRefresh brings an inserted branch or file topic up
	/// to date (new items added, changed ones updated, removed ones deleted).
	/// </summary>
	internal class FileSystemFetch
	{
		private String m_path;
		private String m_BTFolderUri;
		private String m_BTFileUri;
		private Topic m_selectedTopic;
		private String m_fetchType;

		internal FileSystemFetch(String path, Topic selectedTopic, String BTFolderUri, String BTFileUri)
		{
			this.m_path = path;
			this.m_selectedTopic = selectedTopic;
			this.m_BTFolderUri = BTFolderUri;
			this.m_BTFileUri = BTFileUri;
			this.m_fetchType = Commons.GetFetchType(selectedTopic);
		}

		internal void Fetch()
		{
			this.UpdateFolderProperties(m_path, m_selectedTopic);
			Fetch(m_path, m_selectedTopic, 1);
		}

		private void Fetch(String path, Topic topic, Int16 depth)
		{
			// Depth starts at 1 for the selected topic, as in SharepointFetch: the selected folder and one
			// level of subfolders are listed.
			if (depth > 2)
				return;
			foreach (FileSystemInfo item in GetItems(path))
			{
				this.CreateTopic(item, topic, depth);
			}
		}

		/// <summary>The folder's subfolders, then its files (each by name), as the fetch type asks for them.</summary>
		private IEnumerable<FileSystemInfo> GetItems(String path)
		{
			DirectoryInfo folder = new DirectoryInfo(path);
			var items = new List<FileSystemInfo>();
			if (m_fetchType == "Folder" || m_fetchType == "FileFolder")
				items.AddRange(folder.GetDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase));
			if (m_fetchType == "File" || m_fetchType == "FileFolder")
				items.AddRange(folder.GetFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase));
			return items;
		}

		private void CreateTopic(FileSystemInfo item, Topic parent, Int16 depth)
		{
			Topic topic = parent.AddSubTopic(item.Name);
			Commons.SetFetchType(topic, m_fetchType);
			if (item is DirectoryInfo)
			{
				this.UpdateFolderProperties(item.FullName, topic);
				this.Fetch(item.FullName, topic, (Int16)(depth + 1));
				topic.SetLevelOfDetail((short)MmLevelOfDetail.mmLevelOfDetailCondensed);
			}
			else
			{
				this.UpdateFileProperties((FileInfo)item, topic);
			}
			topic.DataContainer.Visible = false;
		}

		private void UpdateFolderProperties(String path, Topic topic)
		{
			DirectoryInfo folder = new DirectoryInfo(path);
			MmUtils.SetBusinessTypeUri(topic, m_BTFolderUri);
			CustomProperties customproperties = topic.DataContainer.CustomProperties;
			customproperties.SetCustomPropertyValue(@"foldername", folder.Name);
			customproperties.SetCustomPropertyValue(@"datemodified", GetTimeString(folder.LastWriteTimeUtc));
			customproperties.SetCustomPropertyValue(@"datecreated", GetTimeString(folder.CreationTimeUtc));
			customproperties.SetCustomPropertyValue(@"url", folder.FullName);
			ComUtilities.Release(customproperties);
			// The selected topic keeps the (relative) link the insert gave it.
			if (topic != m_selectedTopic)
				Utility.SetHyperlink(topic, folder.FullName, false);
			topic.BusinessTopic.BusinessTypeVariationUri = Commons.FEBTFoldervariation_URI;
			topic.Title.ReadOnly = true;
		}

		private void UpdateFileProperties(FileInfo file, Topic topic)
		{
			MmUtils.SetBusinessTypeUri(topic, m_BTFileUri);
			CustomProperties customproperties = topic.DataContainer.CustomProperties;
			customproperties.SetCustomPropertyValue(@"filename", file.Name);
			customproperties.SetCustomPropertyValue(@"datemodified", GetTimeString(file.LastWriteTimeUtc));
			customproperties.SetCustomPropertyValue(@"datecreated", GetTimeString(file.CreationTimeUtc));
			customproperties.SetCustomPropertyValue(@"size", Commons.GetFileSizeinKB(file.Length.ToString(CultureInfo.InvariantCulture)));
			customproperties.SetCustomPropertyValue(@"url", file.FullName);
			ComUtilities.Release(customproperties);
			Utility.SetHyperlink(topic, file.FullName, false);
			topic.BusinessTopic.BusinessTypeVariationUri = Commons.FEBTFilervariation_URI;
			topic.Title.ReadOnly = true;
		}

		private static String GetTimeString(DateTime utc)
		{
			return Commons.GetTimeString(utc.ToString("R", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Smart refresh of the topic at the path: a file topic gets the file's current properties; a folder
		/// topic's branch is matched with the folder by name.
		/// </summary>
		internal void SmartRefresh(String path, Topic topic)
		{
			if (!Commons.VerifyFileExplorerAttributes(topic))
				return;
			if (File.Exists(path))
			{
				this.UpdateFileProperties(new FileInfo(path), topic);
				return;
			}
			this.UpdateFolderProperties(path, topic);
			this.FolderSmartRefresh(path, topic, 1);
		}

		private void FolderSmartRefresh(String path, Topic topic, Int32 depth)
		{
			if (depth > 2)
				return;
			// Subtopics are read before any are added, so new topics are not checked again below.
			List<Topic> subtopics = topic.get_SubTopics(true).Cast<Topic>().ToList();
			List<FileSystemInfo> items = GetItems(path).ToList();
			foreach (FileSystemInfo item in items)
			{
				Topic existing = subtopics.FirstOrDefault(t => Commons.IsFileExplorerBusinessTopic(t) &&
					String.Equals(t.Text, item.Name, StringComparison.OrdinalIgnoreCase));
				if (existing == null)
				{
					// The item is new in the folder.
					this.CreateTopic(item, topic, (Int16)depth);
				}
				else if (item is DirectoryInfo)
				{
					this.UpdateFolderProperties(item.FullName, existing);
					this.FolderSmartRefresh(item.FullName, existing, depth + 1);
				}
				else
				{
					this.UpdateFileProperties((FileInfo)item, existing);
				}
			}
			// Items removed from the folder leave the branch; topics the user added (not the add-in's) stay.
			foreach (Topic subtopic in subtopics)
			{
				if (Commons.IsFileExplorerBusinessTopic(subtopic) &&
					!items.Any(i => String.Equals(i.Name, subtopic.Text, StringComparison.OrdinalIgnoreCase)))
				{
					subtopic.Delete();
				}
			}
		}
	}
}
