/*
 * Fulfils the handler contract with an entry point that ignores each call event and a clone that
 * returns itself.
 */
namespace MiveMex {
internal class WelvirioFontBrowserHandler : WelvirioHandler {
#region WelvirioHandler Abstract Functions

   public WelvirioHandler Clone() {
      // No copy is made, so every clone is this same instance and shares its state.
      return this;
   }

   public void EntryPoint( WelvirioCallEvent call_event ) {
   }

#endregion // WelvirioHandler Abstract Functions

} // class WelvirioFontBrowserHandler
}
