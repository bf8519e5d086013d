// Stands in for the host's Application: document events, business types, control strips, task panes and
// option pages (see HostBusinessTypes.cs, HostEvents.cs, HostPanes.cs).
using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostApplication
    {
        public HostEvents HostEvents { get; } = new HostEvents();
        public HostBusinessTypeRegistry HostBusinessTypes { get; } = new HostBusinessTypeRegistry();
        public HostControlStripTypeRegistry HostControlStrips { get; } = new HostControlStripTypeRegistry();
        public HostTaskPanes HostTaskPanes { get; } = new HostTaskPanes();
        public HostOptionPanes HostOptionPanes { get; } = new HostOptionPanes();

        public Events Events => HostEvents;
        public BusinessTypeRegistry BusinessTypeRegistry => HostBusinessTypes;
        public ControlStripTypeRegistry ControlStripTypeRegistry => HostControlStrips;
        public TaskPanes TaskPanes => HostTaskPanes;
        public OptionPanes OptionPanes => HostOptionPanes;

        /// <summary>The host keeps no undo history or modified flag: both settings are accepted as given.</summary>
        public void SetCustomAttributeIsModifyingDocument(string pNamespaceUri, bool isModifying) { }
        public void SetCustomAttributeEmitsUndoHistory(string pNamespaceUri, bool emitsUndo) { }

        public Utilities Utilities { get; } = new HostUtilities();
        public HostLinkManager HostLinkManager { get; } = new HostLinkManager();
        public LinkManager LinkManager => HostLinkManager;
        /// <summary>MapHost shows no link submenus: no item was chosen in one.</summary>
        public int LastSubMenu => 0;

        public void ShowHelp(int helpId)
        {
            Console.WriteLine("help {0}", helpId);
        }
    }

    /// <summary>The host's utilities: its dialog colours are the system's (as Win32 colour values).</summary>
    public class HostUtilities : Utilities
    {
        public int GetSystemColor(MmSystemColor color)
        {
            System.Drawing.Color value = color.ToString().Contains("Border") ? System.Drawing.SystemColors.ControlDark : System.Drawing.SystemColors.Control;
            return System.Drawing.ColorTranslator.ToWin32(value);
        }

        public string GetCustomIconSignature(string pFileName) { throw new NotSupportedException("Utilities.GetCustomIconSignature"); }

        /// <summary>The stand-in host has no cloud, so no URL is one of its share links.</summary>
        public bool IsCloudShareLink(string pUrl) => false;
    }
}
