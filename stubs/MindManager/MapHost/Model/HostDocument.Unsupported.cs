// Stands in for the host's Document: the members no part calls yet. A part that starts calling one moves it
// into HostDocument.cs and gives it the host's behaviour.
using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostDocument
    {
        public DocumentWindow Window { get { throw new NotSupportedException(); } }
        public GraphicExport GraphicExport { get { throw new NotSupportedException(); } }
        public BackgroundObjects UnfilteredBackgroundObjects { get { throw new NotSupportedException(); } }
        public bool IsCoEditing { get { throw new NotSupportedException(); } }
        public string InstanceId { get { throw new NotSupportedException(); } }
        public bool IsRecovering { get { throw new NotSupportedException(); } }
        public bool IsRemoteDocument { get { throw new NotSupportedException(); } }
        public void SavePriorityIcon(MmTaskPriority Priority, string pPath, MmGraphicType graphicType, bool ReadOnly) { throw new NotSupportedException(); }
        public void SavePercentageIcon(int Percentage, string pPath, MmGraphicType graphicType, bool ReadOnly) { throw new NotSupportedException(); }
        public Topics GetAllBusinessTopics(string pBusinessTypeUri) { throw new NotSupportedException(); }
    }
}
