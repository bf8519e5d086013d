using System;
using System.Diagnostics;

namespace MiveMex
{
/// <summary>
/// Font object (type 27): one entry of a font table. Its names (Windows, X, Java and PostScript)
/// are string data points; the text code loads it through WelvirioXText.foLoad. A reference font
/// (the table's entries) shares a real font kept in WelvirioGlobal.font_array and counted in
/// usage_count; a real font holds the loaded System.Drawing.Font and its metrics.
/// Written from its callers in WelvirioFontTable, WelvirioXText, WelvirioText and WelvirioXGradient.
/// </summary>
public class WelvirioFont : WelvirioObject, WelvirioInterface
{
  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  internal WelvirioObject win_name_obj, x_name_obj, java_name_obj, ps_name_obj;

  [DebuggerBrowsable (DebuggerBrowsableState.Never)]
  internal WelvirioObject real_font;
  internal bool is_reference = true;
  internal int usage_count;

  internal string full_name;
  internal string ps_name;
  internal System.Drawing.Font font_object;
  internal bool is_monospaced;
  internal int width, height, pixel_size;
  internal float ascent, descent;

  public WelvirioFont (string win_name, string ps_name_p) : base()
  {
    obj_type = (byte)WelvirioObjectType.FONT;
    obCreate ();
    win_name_obj = new WelvirioSDataPoint (WelvirioRole.UNDEFINED_XR, null);
    x_name_obj = new WelvirioSDataPoint (WelvirioRole.UNDEFINED_XR, null);
    java_name_obj = new WelvirioSDataPoint (WelvirioRole.UNDEFINED_XR, null);
    ps_name_obj = new WelvirioSDataPoint (WelvirioRole.UNDEFINED_XR, null);
    ((WelvirioSDataValue)((WelvirioDataPoint)win_name_obj).data_obj).value = win_name;
    ((WelvirioSDataValue)((WelvirioDataPoint)ps_name_obj).data_obj).value = ps_name_p;
  }

  WelvirioFont (WelvirioObject orig_obj, WelvirioMessage msg) : base()
  {
    WelvirioFont orig = (WelvirioFont)orig_obj;
    obj_type = (byte)WelvirioObjectType.FONT;
    win_name_obj = orig.win_name_obj == null ? null : orig.win_name_obj.obClone (msg);
    x_name_obj = orig.x_name_obj == null ? null : orig.x_name_obj.obClone (msg);
    java_name_obj = orig.java_name_obj == null ? null : orig.java_name_obj.obClone (msg);
    ps_name_obj = orig.ps_name_obj == null ? null : orig.ps_name_obj.obClone (msg);
    is_reference = orig.is_reference;
  }

  public WelvirioObject Clone (WelvirioMessage msg)
  {
    return new WelvirioFont (this, msg);
  }

  /// <summary>Builds the font straight from a stream.</summary>
  [DebuggerHidden]
  internal WelvirioFont (WelvirioMessage msg) : base()
  {
    obj_type = (byte)WelvirioObjectType.FONT;
    FO_read_write (msg);
  }

  int FO_read_write (WelvirioMessage msg)
  {
    WelvirioSLMessage sl_msg = (WelvirioSLMessage)msg;

    // Read and write take the names in one fixed order.
    if (sl_msg.data_stream.type == WelvirioMessage.WRITE)
    {
      sl_msg.data_stream.WriteObject (win_name_obj);
      sl_msg.data_stream.WriteObject (x_name_obj);
      sl_msg.data_stream.WriteObject (java_name_obj);
      sl_msg.data_stream.WriteObject (ps_name_obj);
    }
    else
    {
      win_name_obj = sl_msg.data_stream.ReadObject ();
      x_name_obj = sl_msg.data_stream.ReadObject ();
      java_name_obj = sl_msg.data_stream.ReadObject ();
      ps_name_obj = sl_msg.data_stream.ReadObject ();
    }
    return 0;
  }

  int FO_traverse (WelvirioMessage msg)
  {
    if (win_name_obj != null) win_name_obj.obSendMessage (msg);
    if (x_name_obj != null) x_name_obj.obSendMessage (msg);
    if (java_name_obj != null) java_name_obj.obSendMessage (msg);
    if (ps_name_obj != null) ps_name_obj.obSendMessage (msg);
    return 0;
  }

  public object GetSpecAttribute (int attr_type)
  {
    switch (attr_type)
    {
    case WelvirioAttribute.FONT_NAME:
    case WelvirioAttribute.WIN_FONT_NAME: return win_name_obj;
    case WelvirioAttribute.X_FONT_NAME: return x_name_obj;
    case WelvirioAttribute.JAVA_FONT_NAME: return java_name_obj;
    case WelvirioAttribute.FONT_PS_NAME: return ps_name_obj;
    }
    return null;
  }

  public bool SetSpecAttribute (int attr_type, object attr)
  {
    WelvirioObject name_obj = GetSpecAttribute (attr_type) as WelvirioObject;
    return name_obj != null && WelvirioAttribute.SetAttr (name_obj, attr);
  }

  public int SendMessage (WelvirioMessage msg)
  {
    switch (msg.type)
    {
    case WelvirioMessage.GET_GGO:
    case WelvirioMessage.PUT_GGO:
    case WelvirioMessage.POST_GGO:
    case WelvirioMessage.FIND_PROTO:
    case WelvirioMessage.GET_BOUNDARY_BOX:
    case WelvirioMessage.HIT_TEST:
    case WelvirioMessage.SET_FENCE:
    case WelvirioMessage.SET_COLORMAP:
    case WelvirioMessage.SET_PALETTE:
    case WelvirioMessage.CLEANUP:
    case WelvirioMessage.QUERY:
      return FO_traverse (msg);

    // A real font (not a reference) is loaded when it is set up, before its metrics are taken.
    case WelvirioMessage.HI_SETUP:
      if (!is_reference && font_object == null && full_name != null)
        WelvirioXText.foRealLoad (this);
      return 0;

    // A reset lets go of the loaded font: a reference detaches from its real font.
    case WelvirioMessage.WELVIRIO_RESET:
      if (is_reference || font_object != null)
        WelvirioXText.foUnload (this);
      return 0;

    case WelvirioMessage.WRITE:
      return FO_read_write (msg);
    }
    return 0;
  }
}
}
