using System;

namespace MiveMex
{
  /// <summary>
  /// A widget event handed to the toolkit: the Windows Forms event arguments and the event code
  /// that WelvirioCSForms passes (0 paint, 2/3 visible, 4 move, 5 resize, 6-10 mouse, 11-13 keys,
  /// 14/15 focus).
  /// </summary>
  public class WelvirioEvent
  {
    public const int EXPOSE = 0;
    public const int FIRST_EXPOSE = 1;
    public const int MAP = 2;
    public const int UNMAP = 3;
    public const int MOVE = 4;
    public const int RESIZE = 5;
    public const int ENTER = 6;
    public const int LEAVE = 7;
    public const int MOTION = 8;
    public const int BUTTON_PRESS = 9;
    public const int BUTTON_RELEASE = 10;
    public const int KEY_TYPED = 11;
    public const int KEY_PRESS = 12;
    public const int KEY_RELEASE = 13;
    // The widgets send 14 when they lose the focus and 15 when they get it.
    public const int FOCUS_OUT = 14;
    public const int FOCUS_IN = 15;
    public const int DRAG = 16;
    public const int EXPOSE_ONLY = 17;
    public const int WELVIRIO_BINDING_EVENT = 18;
    // Mouse names of the same ids.
    public const int MOUSE_DOWN = BUTTON_PRESS, MOUSE_UP = BUTTON_RELEASE, MOUSE_EXIT = LEAVE, MOUSE_MOTION = MOTION, MOUSE_SHIFT = DRAG;

    internal int id;
    public EventArgs event_args;

    public int getID()
    {
      return id;
    }

    internal WelvirioEvent init()
    {
      id = 0;
      event_args = null;
      return this;
    }
  }

  /// Arguments of the Ready, H and V events of WelvirioControl.
  public class WelvirioEventArgs : EventArgs
  {
    public WelvirioObject viewport;

    internal virtual WelvirioEventArgs init()
    {
      viewport = null;
      return this;
    }
  }

  public class WelvirioInputEventArgs : WelvirioEventArgs
  {
    public WelvirioObject message_obj;

    internal override WelvirioEventArgs init()
    {
      message_obj = null;
      return base.init();
    }
  }

  public class WelvirioSelectEventArgs : WelvirioEventArgs
  {
    public object[] name_array;
    public int button;

    internal override WelvirioEventArgs init()
    {
      name_array = null;
      button = 0;
      return base.init();
    }
  }

  public class WelvirioTraceEventArgs : WelvirioEventArgs
  {
    public WelvirioTraceData trace_info;

    internal override WelvirioEventArgs init()
    {
      trace_info = null;
      return base.init();
    }
  }

  public class WelvirioHierarchyEventArgs : WelvirioEventArgs
  {
    public WelvirioHierarchyData hierarchy_info;

    internal override WelvirioEventArgs init()
    {
      hierarchy_info = null;
      return base.init();
    }
  }
}
