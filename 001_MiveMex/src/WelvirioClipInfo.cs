/*
 * Holds reusable clipping state: a flag, a rectangle also exposed as bounding_box, and a saved
 * Region that init disposes and clears before reuse.
 */
namespace MiveMex
{
using System.Drawing;

class WelvirioClipInfo
{
internal bool region_created;
internal WelvirioCube clip_rect;
internal WelvirioCube bounding_box { get => clip_rect; set => clip_rect = value; }
internal Region saved_clip;

internal WelvirioClipInfo ()
{
clip_rect = new WelvirioCube ();
}

internal WelvirioClipInfo init ()
{
region_created = false;
clip_rect.init ();
if ( saved_clip != null )
 saved_clip.Dispose ();
saved_clip = null;

return this;
}
}
}
