/*
 * When the action fires outside a design-time host, joins three string literals and passes the
 * result, a second literal and true to WelvirioObject.Display.
 */
using System.ComponentModel;

namespace MiveMex {
//----------------------------------------------------------------------------
// Internal UpdateCB class
//----------------------------------------------------------------------------

class UpdateCB : ActionListener
{
  public void actionPerformed( object e )
  {
    // UsageMode is Designtime while a visual designer hosts the component, so nothing is displayed
    // there.
    if( LicenseManager.UsageMode != LicenseUsageMode.Designtime )
    {
      string prefix = "HMH!Uppmlju!w/!";
      string suffix = "!)xxx/hfomphjd/dpn*";
      string notice = "Gsff!Dpnnvojuz!Fejujpo!gps!Opo.Dpnnfsdjbm!Vtf/";

      WelvirioObject.Display( prefix + "4/5" + suffix, notice, true );
    }
  }
}

}
