/*
 * Adds a viewport object slot on top of WelvirioXformed for subclasses to inherit; the constructor
 * does nothing.
 */
namespace MiveMex {
   public abstract class WelvirioViewported : WelvirioXformed
   {
      /***********************************************************************/
	  /****
	   * Package Level Fields (variables) 
	   ****/
	  internal WelvirioObject viewport;

      /***********************************************************************/
      protected WelvirioViewported()
      {
      }
   }

} // MiveMex
