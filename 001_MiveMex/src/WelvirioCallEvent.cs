using System.Diagnostics;

namespace MiveMex
{
  public class WelvirioCallEvent
  {
    // Call types as WelvirioFunction sends them: 1 hierarchy setup, 2 draw setup (update), 3 change
    // (the handler marks itself for an update), 4 reset, 5 input event, 6 message, 8 action.
    public const int WELVIRIO_CALL_INITIALIZE = 1, WELVIRIO_CALL_UPDATE = 2, WELVIRIO_CALL_DESTROY = 3, WELVIRIO_CALL_RESET = 4,
      WELVIRIO_CALL_EVENT = 5, WELVIRIO_CALL_MESSAGE = 6, WELVIRIO_CALL_ACTION = 8;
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

    /// <summary>
    /// Clears only type and the object references; msg, message_name, data1 to data4, rval and used
    /// keep their earlier values. Returns this so the call can be chained.
    /// </summary>
    [DebuggerHidden]
    internal WelvirioCallEvent init()
    {
      // Zero matches none of the call type constants.
      this.type = 0;
      this.welvirio_object = null;
      this.event_viewport = null;
      this.event_cs = null;
      this.message = null;
      return this;
    }
  }
}
