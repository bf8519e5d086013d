using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Elnerex.IO;
using Elnerex.WebDAVFileExplorer.ShellLibrary;
using Elnerex.UI;
using Application = Elnerex.MindManager.Interop.Application;
using Control = Elnerex.MindManager.Interop.Control;

namespace Elnerex.WebDAVFileExplorer
{
	internal partial class FileExplorerComponent : IDisposable
	{
		private Application m_app;
		private BusinessType m_WebDAVFolderBusinessType;
		private BusinessType m_WebDAVFileBusinessType;
		/// <summary>
		/// These URIs are stored on topics through SetBusinessTypeUri. Changing them stops existing
		/// maps' branches from being recognised and refreshed.
		/// </summary>
		private const string m_BTFolderUri = "http://elnerex.com/2007/WebDAV/FileExplorer/Folder";
		private const string m_BTFileUri = "http://elnerex.com/2007/WebDAV/FileExplorer/File";
		const string AddInName = "Elnerex.WebDav.FileExplorer";
		private CredentialCache m_secondaryCache;
		private System.Collections.ArrayList m_CustomCredentialsCacheUriList;

		private Command _ribbonButtonCommand;
		private Command _fileCommand;
		private Command _folderCommand;
		private Command _fileAndFolderCommand;
		private Control _ribbonButton;

		public FileExplorerComponent(Application app)
		{
			m_app = app;
			// No resource DLLs, the AddIn is monolithic
			Commons.ResourceObject = new System.Resources.ResourceManager("Elnerex.WebDAVFileExplorer.FileExplorer", System.Reflection.Assembly.GetExecutingAssembly());

			AddBusinessType();
			AddRibbonButton();
			m_CustomCredentialsCacheUriList = new System.Collections.ArrayList();

		}

		private void _fileAndFolderCommand_Click()
		{
			insertFileExplorerTopic(_fileAndFolderCommand, "FileFolder");
		}
		private void _folderCommand_Click()
		{
			insertFileExplorerTopic(_folderCommand, "Folder");
		}
		private void _fileCommand_Click()
		{
			insertFileExplorerTopic(_fileCommand, "File");
		}


		private void insertFileExplorerTopic(Command ribbonCommand, string fileExplorerType)
		{
			using (ComObjectWrapper<Topic> selectedTopicWrapper = ComUtilities.CreateComObjectWrapper<Topic>(MmUtils.GetSelectedTopic(m_app)))
			{
				try
				{
					string path = selectFolder(selectedTopicWrapper.Item);

					//if the user presses the cancel button in the dialog,
					//or closes the dialog (so that the dialog result is 'cancel')
					//then don't do any processing...
					if (!string.IsNullOrEmpty(path))
					{
						Cursor curCursor = Cursor.Current;
						// The guard puts the previous cursor back even when the insert throws.
						using (var cursorGuard = new RAIIGuard(
							beforeAct: () => Cursor.Current = Cursors.WaitCursor,
							afterAct:() => Cursor.Current = curCursor))
						{
							string topicText = ribbonCommand.Caption;

							// remove the ampersand that can be part of the button caption...
							topicText = topicText.Replace("&", string.Empty);

							using (ComObjectWrapper<Topic> newTopicWrapper = ComUtilities.CreateComObjectWrapper<Elnerex.MindManager.Interop.Topic>(selectedTopicWrapper.Item.AddSubTopic(topicText)))
							{
								MmUtils.Select(newTopicWrapper.Item);
								// The new root always gets the Folder business type, whichever of
								// the three commands created it. The fetch type stored below is
								// what tells them apart on refresh.
								MmUtils.SetBusinessTypeUri(newTopicWrapper.Item, m_BTFolderUri);

								//The FetchType indicates if we show files, folders or both. 
								//This is useful to know when we get refreshed or deserialized...
								Commons.SetFetchType(newTopicWrapper.Item, fileExplorerType);
								InsertWebDAVTopics(newTopicWrapper.Item, path);
							}
						}
					}
				}
				catch (Exception ex)
				{
					Utility.HandleError(ex);
				}
			}
		}

		private string selectFolder(Topic selectedTopic)
		{
			string hyperlink = MmUtils.GetHyperlinkAddress(selectedTopic);

			if (Commons.IsHTTPLink(hyperlink))
			{
				//found a hyperlink associated in SP website.
				DialogResult answer = MessageBox.Show(Commons.GetResourceString("selectFolder"),
																Commons.GetResourceString("fileExplorerCaption"),
																MessageBoxButtons.YesNoCancel,
																MessageBoxIcon.Question);

				// "No" falls through to the folder dialog, "Cancel" aborts, and "Yes" uses the
				// selected topic's web link directly.
				if (answer == DialogResult.Yes)
				{
					return hyperlink;
				}
				else if (answer == DialogResult.Cancel)
				{
					// An empty string is the cancel signal that insertFileExplorerTopic checks
					// for.
					return string.Empty;
				}
			}
			return GetFolder((IntPtr)m_app.ActiveFrameHWnd, Commons.GetResourceString("fileDialogDescription"));
		}

		private void _ribbonButtonCommand_UpdateState(ref bool pEnabled, ref bool pChecked)
		{
			using (ComObjectWrapper<Document> document = ComUtilities.CreateComObjectWrapper<Document>(m_app.ActiveDocument))
			{
				// If the document is bad or read-only, disable the command
				pEnabled = document.IsValid && document.Item.IsEditable;
				if (pEnabled)
				{
					using (ComObjectWrapper<Topic> topic = ComUtilities.CreateComObjectWrapper<Topic>(MmUtils.GetSelectedTopic(document.Item)))
					{
						if (!topic.IsValid)
							pEnabled = false;
					}
				}
			}
		}

		private string GetFolder(IntPtr handle, string filedialogtitle)
		{
			ShellLibrary.ShellBrowseForFolderDialog FolderDialog = new Elnerex.WebDAVFileExplorer.ShellLibrary.ShellBrowseForFolderDialog();

			FolderDialog.hwndOwner = handle;
			FolderDialog.Title = filedialogtitle;

			FolderDialog.OnInitialized += InitializedEvent;
			FolderDialog.OnSelChanged += SelChangedEvent;
			FolderDialog.OnValidateFailed += ValidateFailedEvent;

			// Show the dialog...
			FolderDialog.RootType = ShellLibrary.ShellBrowseForFolderDialog.RootTypeOptions.BySpecialFolder;
			FolderDialog.ShowDialog();

			return FolderDialog.FullName;
		}

		private void InitializedEvent(ShellLibrary.ShellBrowseForFolderDialog sender, ShellLibrary.ShellBrowseForFolderDialog.InitializedEventArgs args)
		{
			sender.SetOkText(args.hwnd, "OK");
		}

		private void SelChangedEvent(ShellLibrary.ShellBrowseForFolderDialog sender, ShellLibrary.ShellBrowseForFolderDialog.SelChangedEventArgs args)
		{
			// This is how we form full paths from sent back ITEMIDLIST types
			String temp;
			ShellApi.STRRET strRet;
			ShellFunctions.GetDesktopFolder().GetDisplayNameOf(args.pidl,
																				 (uint)ShellApi.SHGNO.SHGDN_FORPARSING,
																				 out strRet);
			if (ShellApi.S_OK != ShellApi.StrRetToBSTR(ref strRet, IntPtr.Zero, out temp))
				Debug.WriteLine("Failed toString strRet");

			//If the selected folder does not exists or is not an http link then disable the 'OK' button
			if (!(Directory.Exists(temp) || Commons.IsHTTPLink(temp)))
				sender.EnableOk(args.hwnd, false);
		}

		private int ValidateFailedEvent(ShellLibrary.ShellBrowseForFolderDialog sender, ShellLibrary.ShellBrowseForFolderDialog.ValidateFailedEventArgs args)
		{
			MessageBox.Show("You have written: " + args.invalidSel + "\nThis is not valid, please try again.");
			// Returning 1 keeps the dialog open so the user can type another path.
			return 1; // tell dlg to reopen
		}

		private void OnWebDAVFileBusinessTypeRefresh(Document pDocument, Topic pTopic)
		{
			try
			{
				Cursor curCursor = Cursor.Current;
				using (var cursorGuard = new RAIIGuard(
					beforeAct: () => Cursor.Current = Cursors.WaitCursor,
					afterAct:() => Cursor.Current = curCursor))
				{
					// Both checks must pass, so topics whose attributes this add-in did not write
					// are left untouched.
					if (Commons.VerifyFileExplorerAttributes(pTopic) && Commons.IsFileExplorerBusinessTopic(pTopic))
					{
						RefreshFile(pTopic);
					}
				}
			}
			catch (Exception ex)
			{
				Utility.HandleError(ex);
			}
		}

		private void RefreshFile(Topic pTopic)
		{
			string hyperlinkAddress = MmUtils.GetHyperlinkAddress(pTopic);

			if (Utility.IsFileSystemPath(hyperlinkAddress))
			{
				//if the hyperlink file is a network drive path or UNC path...
				FileSystemFetch smartfetch = new FileSystemFetch(hyperlinkAddress, pTopic, m_BTFolderUri, m_BTFileUri);
				smartfetch.SmartRefresh(hyperlinkAddress, pTopic);
			}

			else if (Commons.IsHTTPLink(hyperlinkAddress))
			{
				//found a hyperlink associated in SP website.
				SharepointFetch smartfetch = new SharepointFetch(hyperlinkAddress, pTopic, m_BTFolderUri, m_BTFileUri);
				// The credential cache from the last web fetch is reused, which avoids prompting
				// again for a site already authenticated.
				smartfetch.FileSmartRefresh(pTopic, m_secondaryCache);
			}
			else
			{
				MessageBox.Show(String.Format(Commons.GetResourceString("errorInvalidfileHyperlink"), "\n\n"),
									Commons.GetResourceString("refreshCaption"),
									MessageBoxButtons.OK,
									MessageBoxIcon.Stop);
			}
			Focus(pTopic);
		}

		private void OnWebDAVFolderBusinessTypeRefresh(Document pDocument, Topic pTopic)
		{
			try
			{
				Cursor curCursor = Cursor.Current;
				using (var cursorGuard = new RAIIGuard(
					beforeAct: () => Cursor.Current = Cursors.WaitCursor,
					afterAct:() => Cursor.Current = curCursor))
				{
					// Check if the topic has business type of file explorer first
					if (Commons.VerifyFileExplorerAttributes(pTopic) && Commons.IsFileExplorerBusinessTopic(pTopic))
					{
						RefreshFolder(pTopic);
					}
				}
			}
			catch (WebException)
			{
				string hyperlink = MmUtils.GetHyperlinkAddress(pTopic);
				MessageBox.Show(String.Format(Commons.GetResourceString("error405Hyperlink"), hyperlink),
									Commons.GetResourceString("errorNoHyperlinkCaption"),
									MessageBoxButtons.OK,
									MessageBoxIcon.Stop);
			}
			catch (Exception ex)
			{
				Utility.HandleError(ex);
			}
		}

		private void RefreshFolder(Topic pTopic)
		{
			using (var hyperlinkWrapper = ComUtilities.CreateComObjectWrapper<Hyperlink>(pTopic.Hyperlink))
			{
				string hyperlinkAddress = hyperlinkWrapper.Item.Address;

				if (Utility.IsFileSystemPath(hyperlinkAddress))
				{
					//if the hyperlink file is a network drive path or UNC path...
					//For relative paths we have to fetch the Document 'absolute path'
					if (!hyperlinkWrapper.Item.Absolute)
					{
						// A relative address cannot be enumerated on disk, so it is made absolute
						// against the document first.
						hyperlinkAddress = Utility.GetAbsolutePath(m_app, hyperlinkAddress);
					}

					FileSystemFetch smartfetch = new FileSystemFetch(hyperlinkAddress, pTopic, m_BTFolderUri, m_BTFileUri);
					smartfetch.SmartRefresh(hyperlinkAddress, pTopic);
				}
				else if (Commons.IsHTTPLink(hyperlinkAddress))
				{
					//found a hyperlink associated in SP website.
					SharepointFetch smartfetch = new SharepointFetch(hyperlinkAddress, pTopic, m_BTFolderUri, m_BTFileUri);
					smartfetch.FolderSmartRefresh(hyperlinkAddress, pTopic, 1, m_secondaryCache);
				}
				else
				{
					MessageBox.Show(String.Format(Commons.GetResourceString("errorInvalidfolderHyperlink"), "\n\n"),
										Commons.GetResourceString("refreshCaption"),
										MessageBoxButtons.OK,
										MessageBoxIcon.Stop);
				}
			}
		}

		private void InsertWebDAVTopics(Topic selectedTopic, string path)
		{
			// Set the hyperlink first and make sure it is relative (not absolute) - 
			// this way if we move the document the new path will be updated automatically...
			bool pathIsFileSystemPath = Utility.IsFileSystemPath(path);
			// The hyperlink must be on the topic before fetching, because InsertFileSystemTopics
			// reads the address back from the topic rather than from the path argument.
			Utility.SetHyperlink(selectedTopic, path, pathIsFileSystemPath);

			if (pathIsFileSystemPath)
			{
				//if the hyperlink file is a network drive path or UNC path...
				InsertFileSystemTopics(selectedTopic);
				return;
			}
			else if (Commons.IsHTTPLink(path))
			{
				//found a hyperlink associated in the SP client website.
				InsertSharepointFileFolder(path, selectedTopic);
				return;
			}
			// default -- display error
			MessageBox.Show(String.Format(Commons.GetResourceString("error405Hyperlink"), path),
								Commons.GetResourceString("errorNoHyperlinkCaption"),
								MessageBoxButtons.OK,
								MessageBoxIcon.Stop);
		}

		private void InsertFileSystemTopics(Topic selectedTopic)
		{
			using (ComObjectWrapper<Hyperlink> hyperlink = ComUtilities.CreateComObjectWrapper<Hyperlink>(MmUtils.GetHyperlink(selectedTopic)))
			{
				string hyperlinkAddress;
				// Relative links are resolved against the active document's location. This lets a
				// branch survive the document and folder being moved together.
				if (hyperlink.Item.Absolute)
				{
					hyperlinkAddress = hyperlink.Item.Address;
				}
				else
				{
					//For relative paths, we have to fetch the Document 'absolute path'
					hyperlinkAddress = Utility.GetAbsolutePath(m_app, hyperlink.Item.Address);
				}
				InsertFileSystemFileFolder(hyperlinkAddress, selectedTopic);
			}
		}

		private void InsertSharepointFileFolder(string pHyperlinkAddress, Topic selectedTopic)
		{
			try
			{
				SharepointFetch sharepointFetch = new SharepointFetch(pHyperlinkAddress, selectedTopic, m_BTFolderUri, m_BTFileUri);
				sharepointFetch.Fetch();
				// The field is replaced by the cache of the latest web fetch, while the URI list
				// keeps growing. Cleanup therefore removes every recorded link from whichever
				// cache was stored last.
				m_secondaryCache = sharepointFetch.CustomCredentialCache;
				// The folder link is recorded only after Fetch succeeds, so
				// DisposeCustomNetworkCredentials can later remove its credentials from the cache.
				m_CustomCredentialsCacheUriList.Add(Commons.GetFolderlinkfromHyperlink(pHyperlinkAddress));

				// topic may have been deleted in the SharepointFetch.Fetch() process
				if (selectedTopic.IsValid)
				{
					Focus(selectedTopic);
					// This runs only when the topic survived Fetch; touching a deleted COM topic
					// would throw.
					selectedTopic.DataContainer.Visible = false;
				}
			}
			catch (WebException)
			{
				string hyperlink = MmUtils.GetHyperlinkAddress(selectedTopic);
				MessageBox.Show(String.Format(Commons.GetResourceString("error405Hyperlink"), hyperlink),
									Commons.GetResourceString("errorNoHyperlinkCaption"),
									MessageBoxButtons.OK,
									MessageBoxIcon.Stop);

				// topic may have been deleted in the SharepointFetch.Fetch() process
				if (selectedTopic.IsValid)
				{
					// A failed web fetch removes the new branch topic so no empty branch is left
					// in the map. Fetch may already have deleted it, which is why IsValid is
					// checked first.
					selectedTopic.Delete();
				}
			}
			catch (Exception ex)
			{
				Utility.HandleError(ex);
			}
		}

		private void InsertFileSystemFileFolder(string hyperlink, Topic selectedTopic)
		{
			try
			{
				FileSystemFetch fetch = new FileSystemFetch(hyperlink, selectedTopic, m_BTFolderUri, m_BTFileUri);
				fetch.Fetch();
				Focus(selectedTopic);
			}
			catch (Exception ex)
			{
				Utility.HandleError(ex);
			}
		}

		private void Focus(Topic topic)
		{
			// Topics deleted during a fetch are skipped, since setting detail on them would fail.
			if (topic.IsValid)
			{
				// Level 1 collapses the branch to its first level of children before the topic is
				// selected.
				topic.SetLevelOfDetail(1);
				topic.SelectOnly();
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);

			// Dispose(true) has already done the cleanup, so the finaliser is not needed.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Remove any previously added network credentials from cache..
		/// </summary>
		private void DisposeCustomNetworkCredentials()
		{
			// This is null until at least one web folder has been fetched, and then there is
			// nothing to clear.
			if (m_secondaryCache == null)
				return;
			foreach (string cachedUri in m_CustomCredentialsCacheUriList)
			{
				// Only the "Digest" entry for each recorded folder link is removed.
				// CredentialCache.Remove does nothing when no entry matches, so links recorded
				// twice, or cached under another scheme, do not throw here.
				m_secondaryCache.Remove(new Uri(cachedUri), "Digest");
			}
		}

		#endregion
	}
}
