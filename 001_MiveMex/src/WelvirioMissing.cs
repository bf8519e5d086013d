namespace MiveMex
{
  public class WelvirioEvent { }
  public class WelvirioEventArgs : System.EventArgs { }
  public class WelvirioInputEventArgs : WelvirioEventArgs { }
  public class WelvirioSelectEventArgs : WelvirioEventArgs { }
  public class WelvirioTraceEventArgs : WelvirioEventArgs { }
  public class WelvirioHierarchyEventArgs : WelvirioEventArgs { }
  public class WelvirioJPoint { }
  public class WelvirioLatLonPoint { }
  public class Rectangle { }
}
