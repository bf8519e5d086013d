using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace MiveMex
{
    class WelvirioJava2D
    {
        private const int LINE_TYPE_MODULUS = 768;

        #region Attributes

        /* Set graphics attributes specific to the Java2D API, not set by gldi.
        */
        [DebuggerHidden]
        internal static void SetRenderingHints( Graphics graphics, WelvirioObject screen )
        {
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            ((WelvirioScreen)screen).curr_anti_aliasing_set = false;
	    }

        /* Set Java2D-specific graphics context attributes for drawing with lines.
        */
        [DebuggerHidden]
        internal static void ChangeLineAttributes( WelvirioObject scr )
        {
            LineCap cap_attr;
            LineJoin join_attr;
            // Negative line types fall back to solid. Folding by 768 keeps the offset part
            // (line_type / 32) in the range 0..23.
            int line_type = ((WelvirioScreen)scr).curr_line_type < 0 ? 0 :
                (int) ( ((WelvirioScreen)scr).curr_line_type % LINE_TYPE_MODULUS );

            /* line_type % 32 retrieves 'dash on' length from the line type
            integer. The fractional part / (line_type / 32) is used as
            a dash_offset. It is an offset in the dash pattern at which it
            starts to apply, for a current line to be drawn. This lets using
            commensurable line types for different line decoration items
            to minimize the number of different line types that have to be
            defined or created.
            */
            int offset = line_type / 32;
            // Example: line type 100 gives offset 3 and dash index 4.
            line_type %= 32;
	
            int width = ((WelvirioScreen)scr).curr_thickness;
            // Widths 0 and 1 both draw with a one-pixel pen.
            float pen_width = width < 2 ? 1.0f : (float)width;

            if( line_type == 0 )
            {
                /* For solid lines, specify GL_CAP_ROUND end cap, unless the
                line width is 1 or 2 (otherwise there would be a difference in
                line extent.)
                It's possible to define line type with unity dash pattern
                (1,1) which will be rendered slightly differently than with solid
                caps, so forece round caps for solid lines.
                */
                cap_attr = ( width >= 3 && ( width % 2 != 0 || WelvirioGlobal.ForceRoundCap ) ) ?
                    LineCap.Round : LineCap.Flat;
                join_attr = width < 2 ? LineJoin.Bevel : LineJoin.Round;
            }
            else
            {
                /* Dashed lines have butt ends to be able to seam segments
                smoothly.
                */
                cap_attr = LineCap.Flat;
                join_attr = width < 2 ? LineJoin.Bevel : LineJoin.Round;
            }
            
            Pen pen = ((WelvirioScreen)scr).curr_pen;
            // Each pen property is assigned only when it differs, so an unchanged pen is not
            // touched.
            if( pen.Width != pen_width )
                pen.Width = pen_width;
            if( pen.StartCap != cap_attr )
            {
                pen.StartCap = cap_attr;
                pen.EndCap = cap_attr;
            }
            
            if( pen.LineJoin != join_attr )
                pen.LineJoin = join_attr;

            // The flag is cleared here, so the color is pushed to the pen only once per change.
            if( ((WelvirioScreen)scr).color_change_line )
            {
                ((WelvirioScreen)scr).color_change_line = false;
                if( pen.Color != ((WelvirioScreen)scr).curr_color )
                    pen.Color = ((WelvirioScreen)scr).curr_color;
            }

            // The dash state is rebuilt only on a line type change. Width changes alone do not
            // rescale an existing pattern.
            if( ((WelvirioScreen)scr).line_type_change )
            {
                /* Set a new dash pattern, only if the line type has changed.
                */
                ((WelvirioScreen)scr).line_type_change = false;
                
                // The index is 0..31 after the modulo above. A null entry means the type has no
                // dash pattern.
                float[] f_array = WelvirioGlobal.dash_array[line_type];
                if( f_array == null )
                {
                    // Solid lines return early, so the dash offset and dash cap keep whatever
                    // values they had.
                    pen.DashStyle = DashStyle.Solid;
                    return;
                }
                
                /* For wide lines, we must scale the dash pattern lengths so that
                it is similar to how it is rendered with the dash pattern of 1.
                The dash lengths are divided by the line width.
                */
                if( pen_width > 1.0 && f_array != null )
                {
                    // The scaled values go into a new array, so the shared pattern table is never
                    // modified. Example: width 4 turns {8,4} into {2,1}.
                    int count = f_array.Length;
                    float[] f_array_new = new float[ count ];
                    for( int i = 0; i < count; ++i )
                        f_array_new[i] = f_array[i] / pen_width;

                    f_array = f_array_new;
                }
                
                pen.DashPattern = f_array;
                // The offset and flat dash cap apply only to real dash types, never to type 0.
                if( line_type > 0 )
                {
                    if( pen.DashOffset != offset )
                        pen.DashOffset = (float)offset;

                    if( pen.DashCap != DashCap.Flat )
                        pen.DashCap = DashCap.Flat;
                }
            }
        }

        /* Set transparency.
        */
        [DebuggerHidden]
        internal static Object SetTransparency( WelvirioObject scr, double opacity,
            Object restore_alpha )
        {
            // Opacity in 0..1 becomes an alpha of 0..255, rounded half away from zero. Example:
            // 0.5 gives 127.5, which becomes 128.
            opacity *= 255.0;
            /* Round off to the nearest integer alpha value.
            */
            int alpha = opacity < 0.0 ? (int)(opacity - 0.5) : (int)(opacity + 0.5);
            // Out-of-range opacity is clamped, so the byte cast below cannot wrap.
            if( alpha <= 0 )
                alpha = 0;
            else
                if( alpha > 255 )
                    alpha = 255;
        
            ((WelvirioScreen)scr).curr_alpha = (byte)alpha;

            // A new color is built only when the alpha differs or no color is set. Both the line
            // and the fill flags are raised so that each path re-applies the color once.
            if( ((WelvirioScreen)scr).curr_color == Color.Empty ||
                ((WelvirioScreen)scr).curr_color.A != alpha )
            {
                ((WelvirioScreen)scr).curr_color = Color.FromArgb( alpha,
                    ((WelvirioScreen)scr).curr_color );
                ((WelvirioScreen)scr).color_change_line = true;
                ((WelvirioScreen)scr).color_change_fill = true;
            }
        
            return null;
        }
        #endregion Attributes

    }
}
