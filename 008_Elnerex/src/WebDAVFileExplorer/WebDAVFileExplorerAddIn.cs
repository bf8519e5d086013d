using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Extensibility;
using Elnerex.MindManager.Interop;

namespace Elnerex.WebDAVFileExplorer
{
	/// <summary>
	/// The File Explorer add-in: the host creates this class and connects it; the work is done by the
	/// FileExplorerComponent it holds while connected.
	/// </summary>
	[ComVisible(true)]
	[Guid("5E0B7C3A-9B1D-4C52-8E7A-2F4D6A1C8B30")]
	[ProgId("Elnerex.WebDAVFileExplorer.23")]
	[CLSCompliant(false)]
	public class WebDAVFileExplorerAddIn : IDTExtensibility2
	{
		private FileExplorerComponent _component;

		public void OnConnection(Object application, ext_ConnectMode connectMode, Object addInInst, ref Array custom)
		{
			try
			{
				_component = new FileExplorerComponent((Elnerex.MindManager.Interop.Application)application);
			}
			catch (Exception se)
			{
				Utility.HandleError(se);
			}
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
			try
			{
				if (_component != null)
				{
					_component.Dispose();
					_component = null;
				}
			}
			catch (Exception se)
			{
				Utility.HandleError(se);
			}
		}

		public void OnAddInsUpdate(ref Array custom)
		{
		}

		public void OnStartupComplete(ref Array custom)
		{
		}

		public void OnBeginShutdown(ref Array custom)
		{
		}
	}
}
