namespace MiveMex {
   // WELVIRIO DRAWABLE   

   /// <summary>
   /// A WelvirioDrawable class is an abstraction for all drawable WELVIRIO objects.
   /// It's a common ancestor for all drawable WELVIRIO objects, and is not
   /// meant to be used directly.
   /// </summary>
   public abstract class WelvirioDrawable: WelvirioViewported
   {
      /***********************************************************************/
	  /****
	   * Package Level Fields (variables) 
	   ****/
	 internal WelvirioObject     primary_obj;
	 /// <summary>
	 /// Shared fields of drawable shapes; the subclasses decide how each is used.
	 /// </summary>
	 internal WelvirioObject     secondary_obj;
	 internal WelvirioObject     reserved;
	 internal WelvirioCube	    bounds;
	 internal object		geometry;
	 internal WelvirioObject		fill;
	 internal WelvirioObject		border;
	 internal WelvirioObject		center;
	 internal WelvirioObject     shadow;
	 internal double	    line_width;
	 /// <summary>
	 /// Whether the border is drawn outside the shape outline; the subclasses using it interpret
	 /// it.
	 /// </summary>
	 internal bool          border_outside;

      /***********************************************************************/
      protected WelvirioDrawable()
      {
      }
   }

} // MiveMex
