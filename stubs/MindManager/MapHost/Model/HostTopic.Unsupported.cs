// Stands in for the host's Topic: the members no part calls yet. A part that starts calling one moves it
// into HostTopic.cs and gives it the host's behaviour.
using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostTopic
    {
    }
}
