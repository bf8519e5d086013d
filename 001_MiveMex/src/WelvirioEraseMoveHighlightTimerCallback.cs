/*
 * Timer action for a pending erase of the move highlight: it erases the highlight and clears the
 * pending flag. If the viewport's zoom object is a chart with its crosshair drawn, it also calls
 * chUpdateCrossHair with (0, 0, false).
 */
using System.Diagnostics;

namespace MiveMex
{
	internal class WelvirioEraseMoveHighlightTimerCallback : ActionListener
	{
	  private WelvirioObject viewport;

	  [DebuggerHidden]
	  internal WelvirioEraseMoveHighlightTimerCallback(WelvirioObject viewport_p)
	  {
		viewport = viewport_p;
	  }

	  public void  actionPerformed(object e)
	  {
		do 
		{
		  if (WelvirioXScreen.EraseMoveHighlightTimerActive)
		  {
			WelvirioXTooltip.EraseMoveHighlight();
			WelvirioXScreen.EraseMoveHighlightTimerActive = false;
        
			WelvirioObject obj = ((WelvirioViewport) viewport).zoom_obj;
        
			if (obj != null && obj.object_type == (byte)WelvirioObjectType.WELVIRIO_CHART && ((WelvirioChartArea)((WelvirioChart) obj).chart_area).cross_hair_drawn)
			  ((WelvirioChart) obj).chUpdateCrossHair(0, 0, false);
		  }
		}
		while (false);
	  }
	}
}
