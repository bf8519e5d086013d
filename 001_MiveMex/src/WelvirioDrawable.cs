namespace MiveMex {
   // WELVIRIO DRAWABLE   

   /// <summary>
   /// A WelvirioDrawable class is an abstraction for all drawable WELVIRIO objects.
   /// It's a common ancestor for all drawable WELVIRIO objects, and is not
   /// meant to be used directly.
   /// </summary>
   public abstract class WelvirioDrawable: WelvirioViewported
   {
internal WelvirioCube bounding_box { get => bounds; set => bounds = value; }
internal WelvirioCube bbox { get => bounds; set => bounds = value; }
internal WelvirioObject visibility;
internal WelvirioObject visibility_obj { get => visibility; set => visibility = value; }
internal WelvirioObject rendering_attr;
internal WelvirioObject history;
internal WelvirioObject aliases;
internal WelvirioObject custom_data;
internal bool no_custom_data_setup;
internal object data_slot;
internal WelvirioObject tag_array;
internal double visibility_factor;
internal WelvirioObject display_list;
// The dim factor a color is lit with, as the screen and background code read it.
internal double owner { get => visibility_factor; set => visibility_factor = value; }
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
