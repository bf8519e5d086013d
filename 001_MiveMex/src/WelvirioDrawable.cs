namespace MiveMex {
   // WELVIRIO DRAWABLE   

   /// <summary>
   /// A WelvirioDrawable class is an abstraction for all drawable WELVIRIO objects.
   /// It's a common ancestor for all drawable WELVIRIO objects, and is not
   /// meant to be used directly.
   /// </summary>
   public abstract class WelvirioDrawable: WelvirioViewported
   {
internal WelvirioCube a030e { get => bounds; set => bounds = value; }
internal WelvirioCube bounding_box { get => bounds; set => bounds = value; }
internal WelvirioCube bbox { get => bounds; set => bounds = value; }
internal WelvirioObject visibility;
internal WelvirioObject a030c { get => visibility; set => visibility = value; }
internal WelvirioObject visibility_obj { get => visibility; set => visibility = value; }
internal WelvirioObject rendering_attr;
internal WelvirioObject a030i { get => rendering_attr; set => rendering_attr = value; }
internal WelvirioObject history;
internal WelvirioObject a030d { get => history; set => history = value; }
internal WelvirioObject aliases;
internal WelvirioObject a030h { get => aliases; set => aliases = value; }
internal WelvirioObject custom_data;
internal WelvirioObject a030g { get => custom_data; set => custom_data = value; }
internal bool no_custom_data_setup;
internal bool a030l { get => no_custom_data_setup; set => no_custom_data_setup = value; }
internal object data_slot;
internal WelvirioObject tag_array;
internal WelvirioObject a030j { get => tag_array; set => tag_array = value; }
internal double visibility_factor;
internal double a030k { get => visibility_factor; set => visibility_factor = value; }
internal WelvirioObject display_list;
internal WelvirioObject a048 { get => display_list; set => display_list = value; }
// The dim factor a color is lit with, as the screen and background code read it.
internal double owner { get => a030k; set => a030k = value; }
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
