using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Elnerex.CheckUpdate.Client
{
    /// <summary>
    /// Both interfaces are IUnknown-only, so member order sets the vtable layout and the GUID
    /// identifies it; keep both fixed for existing COM callers.
    /// </summary>
    [GuidAttribute("B6ED07C7-B42D-4737-9BF5-885F1C0B0402")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICheckUpdateClient
    {
        void CheckProductUpdateAvailable(string URL, string userGUID, string productID);
        void SetHost(ICheckUpdateClientHost host);
        void Uninitialize();
    }
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [GuidAttribute("324AB000-545A-4121-9677-DB3F089BEC85")]
    public interface ICheckUpdateClientHost
    {
        void OnUpdateCheckComplete(string productID, bool isUpdateAvailable);
    }
}
