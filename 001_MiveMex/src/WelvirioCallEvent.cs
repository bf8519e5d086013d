using System.Diagnostics;

namespace MiveMex
{
  public class WelvirioCallEvent
  {
    public byte type;
    public WelvirioObject welvirio_object;
    public WelvirioObject event_viewport;
    public WelvirioEvent event_cs;
    public WelvirioObject message;

    public WelvirioMessage msg;
    public string message_name;

    public object data1, data2, data3, data4;
    public object rval;
    public bool used;

    [DebuggerHidden]
    internal WelvirioCallEvent init()
    {
      this.type = 0;
      this.welvirio_object = null;
      this.event_viewport = null;
      this.event_cs = null;
      this.message = null;
      return this;
    }
  }
}
