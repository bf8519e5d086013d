using System;
using System.IO;
using Elnerex.MindManager.Interop;

namespace Elnerex.WebDAVFileExplorer
{
	/// <summary>
	/// The component's host registrations: the folder and file business types (refreshed by the host) and the
	/// ribbon button with its File, Folder and FileFolder commands; Dispose(bool) takes them down again.
	/// </summary>
	internal partial class FileExplorerComponent
	{
		private const string RibbonGroupUri = "http://elnerex.com/2007/WebDAV/FileExplorer/RibbonGroup";

		private void AddBusinessType()
		{
			BusinessTypeRegistry registry = m_app.BusinessTypeRegistry;
			try
			{
				m_WebDAVFolderBusinessType = RegisterBusinessType(registry, m_BTFolderUri, "folder.png");
				m_WebDAVFolderBusinessType.ToolTip = Commons.GetResourceString("folderBusinessTypeTooltip");
				m_WebDAVFolderBusinessType.Variations.AddVariation(Commons.FEBTFoldervariation_URI, ImagePath("folder.png"));
				m_WebDAVFolderBusinessType.Refresh += OnWebDAVFolderBusinessTypeRefresh;

				m_WebDAVFileBusinessType = RegisterBusinessType(registry, m_BTFileUri, "file.png");
				m_WebDAVFileBusinessType.ToolTip = Commons.GetResourceString("fileBusinessTypeTooltip");
				m_WebDAVFileBusinessType.Variations.AddVariation(Commons.FEBTFilervariation_URI, ImagePath("file.png"));
				m_WebDAVFileBusinessType.Refresh += OnWebDAVFileBusinessTypeRefresh;
			}
			finally
			{
				ComUtilities.Release(registry);
			}
		}

		private static BusinessType RegisterBusinessType(BusinessTypeRegistry registry, string uri, string image)
		{
			// A type left registered by an earlier load of the add-in is registered again.
			registry.UnRegisterBusinessType(uri);
			return registry.RegisterBusinessType(uri, ImagePath(image));
		}

		private void AddRibbonButton()
		{
			_ribbonButtonCommand = AddCommand("FileExplorer", "ribbonButtonCaption", "ribbonButtonTooltip", "fileexplorer.png");
			_fileCommand = AddCommand("File", "fileCommandCaption", "fileCommandTooltip", "file.png");
			_folderCommand = AddCommand("Folder", "folderCommandCaption", "folderCommandTooltip", "folder.png");
			_fileAndFolderCommand = AddCommand("FileFolder", "fileAndFolderCommandCaption", "fileAndFolderCommandTooltip", "fileexplorer.png");

			_fileCommand.Click += _fileCommand_Click;
			_folderCommand.Click += _folderCommand_Click;
			_fileAndFolderCommand.Click += _fileAndFolderCommand_Click;
			// The three commands insert below the selected topic of an editable map, as the button does.
			_ribbonButtonCommand.UpdateState += _ribbonButtonCommand_UpdateState;
			_fileCommand.UpdateState += _ribbonButtonCommand_UpdateState;
			_folderCommand.UpdateState += _ribbonButtonCommand_UpdateState;
			_fileAndFolderCommand.UpdateState += _ribbonButtonCommand_UpdateState;

			ribbonTab topicTab = m_app.Ribbon.Tabs.FindRibbonTab(MmRibbonTab.mmRibbonTabTopic);
			RibbonGroup group = topicTab.Groups.FindRibbonGroupByUri(RibbonGroupUri);
			if (group == null)
			{
				group = topicTab.Groups.Add(topicTab.Groups.Count, Commons.GetResourceString("fileExplorerCaption"), RibbonGroupUri, ImagePath("fileexplorer.png"));
			}
			_ribbonButton = group.GroupControls.AddTwoPartButton(_ribbonButtonCommand);
			_ribbonButton.Controls.AddButton(_fileCommand);
			_ribbonButton.Controls.AddButton(_folderCommand);
			_ribbonButton.Controls.AddButton(_fileAndFolderCommand);
		}

		private Command AddCommand(string name, string caption, string tooltip, string image)
		{
			Command command = m_app.Commands.Add(AddInName, name);
			command.Caption = Commons.GetResourceString(caption);
			command.ToolTip = Commons.GetResourceString(tooltip);
			command.ImagePath = ImagePath(image);
			command.LargeImagePath = ImagePath(image);
			return command;
		}

		/// <summary>Images sit in the sys folder beside the add-in.</summary>
		private static string ImagePath(string fileName)
		{
			return Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(FileExplorerComponent).Assembly.Location), "sys"), fileName);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeCustomNetworkCredentials();

				if (_ribbonButton != null)
				{
					_ribbonButton.Delete();
					ComUtilities.Release(_ribbonButton);
					_ribbonButton = null;
				}
				if (_fileCommand != null)
				{
					_fileCommand.Click -= _fileCommand_Click;
					_folderCommand.Click -= _folderCommand_Click;
					_fileAndFolderCommand.Click -= _fileAndFolderCommand_Click;
					_ribbonButtonCommand.UpdateState -= _ribbonButtonCommand_UpdateState;
					_fileCommand.UpdateState -= _ribbonButtonCommand_UpdateState;
					_folderCommand.UpdateState -= _ribbonButtonCommand_UpdateState;
					_fileAndFolderCommand.UpdateState -= _ribbonButtonCommand_UpdateState;
					foreach (Command command in new[] { _ribbonButtonCommand, _fileCommand, _folderCommand, _fileAndFolderCommand })
					{
						command.Delete();
						ComUtilities.Release(command);
					}
					_ribbonButtonCommand = _fileCommand = _folderCommand = _fileAndFolderCommand = null;
				}

				BusinessTypeRegistry registry = m_app.BusinessTypeRegistry;
				if (m_WebDAVFolderBusinessType != null)
				{
					m_WebDAVFolderBusinessType.Refresh -= OnWebDAVFolderBusinessTypeRefresh;
					ComUtilities.Release(m_WebDAVFolderBusinessType);
					m_WebDAVFolderBusinessType = null;
					registry.UnRegisterBusinessType(m_BTFolderUri);
				}
				if (m_WebDAVFileBusinessType != null)
				{
					m_WebDAVFileBusinessType.Refresh -= OnWebDAVFileBusinessTypeRefresh;
					ComUtilities.Release(m_WebDAVFileBusinessType);
					m_WebDAVFileBusinessType = null;
					registry.UnRegisterBusinessType(m_BTFileUri);
				}
				ComUtilities.Release(registry);

				ComUtilities.Release(m_app);
				m_app = null;
			}
		}
	}
}
