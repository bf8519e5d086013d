/*
 * Glue for tooltip handling plus a few small data holders. Three ActionListener classes turn
 * actionPerformed calls into calls on WelvirioXTooltip: one runs the tooltip callback, one runs
 * the button-repeat callback, and one clears FirstTooltipMotion. The label class is centered,
 * auto-sized and bordered, and calls AbortTooltip on any mouse move, mouse leave, mouse press or
 * key press. The other classes are plain records whose init methods reset fields and return the
 * same instance, so the call can be chained.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace MiveMex
{
  class WelvirioTooltipTimerClass : ActionListener
  {
    public void actionPerformed (Object e)
    {
      WelvirioXTooltip.TooltipCallback ();
    }
  }

  class WelvirioButtonRepeatThreadClass : ActionListener
  {
    public void  actionPerformed (Object e)
    {
      WelvirioXTooltip.ButtonRepeatCallback ();
    }
  }
				
  class WelvirioTooltipTimerDoneClass : ActionListener
  {
    public void actionPerformed (Object e)
    {
      WelvirioXTooltip.FirstTooltipMotion = false;
    }
  }
						
  class WelvirioCSTooltipLabel : Label
  {
    [DebuggerHidden]
    internal WelvirioCSTooltipLabel ()
    {
      TextAlign = ContentAlignment.MiddleCenter;
      AutoSize = true;
      BorderStyle = BorderStyle.FixedSingle;
    }

    override protected void OnMouseMove (MouseEventArgs event_cs)
    {
      // The base handler runs first, so normal Label event handling still happens before the
      // tooltip is aborted.
      base.OnMouseMove (event_cs);
      WelvirioXTooltip.AbortTooltip (null, true, true, false);
    }

    override protected void OnMouseLeave (EventArgs event_cs)
    {
      base.OnMouseLeave (event_cs);
      WelvirioXTooltip.AbortTooltip (null, true, true, false);
    }

    override protected void OnMouseDown (MouseEventArgs event_cs)
    {
      base.OnMouseDown (event_cs);
      WelvirioXTooltip.AbortTooltip (null, true, true, false);
    }

    override protected void OnKeyDown (KeyEventArgs event_cs)
    {
      base.OnKeyDown (event_cs);
      WelvirioXTooltip.AbortTooltip (null, true, true, false);
    }
  }

  class WelvirioXMLTag
  {
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal const int OPEN_TAG = 1, CLOSE_TAG = 2, DATA_TAG = 3;

    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal int type;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal String name;
    /// <summary>
    /// Alias of name: reading or writing it uses the same field.
    /// </summary>
    internal String tag_name { get => name; set => name = value; }
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal String value;
  }

  class WelvirioTypedValue
  {
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal int type;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal Object value;

    [DebuggerHidden]
    internal WelvirioTypedValue init () 
    {
      this.type = 0;
      this.value = null;

      return this;
    }
  }

  public class WelvirioTextDrawData
  {
    public WelvirioCube text_cube;
    /// <summary>
    /// bounds and bbox are aliases of text_cube, not separate cubes, so assigning either one
    /// replaces text_cube.
    /// </summary>
    internal WelvirioCube bounds { get => text_cube; set => text_cube = value; }
    internal WelvirioCube bbox { get => text_cube; set => text_cube = value; }
    public String Sval, SXfval;

    /// <summary>
    /// Clears only the two strings and keeps the cube that the constructor made.
    /// </summary>
    [DebuggerHidden]
    internal WelvirioTextDrawData init () 
    {
      Sval = null;
      SXfval = null;

      return this;
    }

    [DebuggerHidden]
    internal WelvirioTextDrawData () 
    {
      text_cube = new WelvirioCube ();
    }
  }
}
