/*
 * Loads and shares GDI+ fonts for font descriptors and uses them to lay out and draw text objects
 * on screen, vector or PostScript streams. Descriptors marked is_reference are matched by Windows
 * name against WelvirioGlobal.font_array; one real font is shared among them, with a usage count
 * that removes it when the last descriptor detaches. txDraw resolves the real font through foLoad,
 * selects it with scSetFont, splits the string into lines with GetNextLineStart and GetLineLength,
 * and hands glyph runs to DrawChars, the gradient clip builder or the PostScript writer. The
 * editable-text helpers map picks to cursor positions and scroll the visible start column. All
 * width measurements go through one static Graphics that is created lazily from the desktop
 * window.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiveMex
{
  class WelvirioXText
  {
    /// <summary>
    /// Shared measuring surface for WelvirioQueryStringExtent and GOfoQueryCharWidth. It is created
    /// on first use by SetTextGraphics and then kept for the life of the process.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Graphics txGraphics;

    /// <summary>
    /// For an is_reference descriptor, reuses a real font with the same Windows name from the
    /// global font array or builds one, attaches the descriptor to it and returns the real font.
    /// Any other descriptor is loaded in place by foRealLoad and returned itself. foUnload is the
    /// matching release.
    /// </summary>
    [DebuggerHidden]
    internal static WelvirioObject foLoad (WelvirioObject font, WelvirioObject scr)
    {
      if (((WelvirioFont) font).is_reference)
      {
        // On a miss foMatch has already copied the Windows name into the descriptor's full_name,
        // which foAddRealFont then moves onto the new clone.
        WelvirioObject real_font = foMatch (font);
        if (real_font == null)
          real_font = foAddRealFont (font, scr);

        // Attaching happens for both found and newly built fonts, so each loaded descriptor adds
        // exactly one to the real font's usage_count.
        foAttachToRealFont (font, real_font);
        return real_font;
      }

      return foRealLoad (font);
    }

    /// <summary>
    /// Mirrors foLoad: a reference descriptor only gives up its share of the real font, while a
    /// non-reference font drops its GDI+ font object.
    /// </summary>
    [DebuggerHidden]
    internal static void foUnload (WelvirioObject font)
    {
      if (((WelvirioFont) font).is_reference)
      {
        foDetachFromRealFont (font);
        return;
      }

      foRealUnload (font);
    }

    /// <summary>
    /// No check is made for an earlier attachment, so attaching the same descriptor twice counts it
    /// twice. foLoad and foUnload keep attach and detach in pairs.
    /// </summary>
    [DebuggerHidden]
    internal static void foAttachToRealFont (WelvirioObject font, WelvirioObject real_font)
    {
      ((WelvirioFont) font).real_font = real_font;
      ((WelvirioFont) real_font).usage_count ++;
    }

    [DebuggerHidden]
    internal static void foDetachFromRealFont (WelvirioObject font)
    {
      // A descriptor with no attached real font is left as is, so a second detach does nothing.
      WelvirioObject real_font = ((WelvirioFont) font).real_font;
      if (real_font == null)
	return;

      ((WelvirioFont) font).real_font = null;
      ((WelvirioFont) real_font).usage_count --;

      // When the last descriptor lets go, the real font is reset and deleted from the global
      // array. The next foLoad for that name builds a fresh one.
      if (((WelvirioFont) real_font).usage_count == 0)
      {
	real_font.obSoftResetLong (false);
	WelvirioObject font_array = WelvirioGlobal.font_array;
	WelvirioUtil.cpDeleteObject (font_array, real_font);
      }
    }

    /// <summary>
    /// Linear search of the global font array for a real font whose Windows name equals the
    /// descriptor's. The search works on both container kinds. On a miss it also stores that name
    /// in the descriptor's full_name before returning null.
    /// </summary>
    [DebuggerHidden]
    internal static WelvirioObject foMatch (WelvirioObject font)
    {
      WelvirioObject font_array = WelvirioGlobal.font_array;

      // The array may be a list or a dynamic array, and the two expose size and iteration
      // differently.
      int size = (font_array.object_type == WelvirioSObj.LIST)
	? ((WelvirioList) font_array).size : ((WelvirioDynArray) font_array).size;

      // The iteration cursor is reset first. A list restarts at its start node; the dynamic array
      // uses -1 because the loop pre-increments before indexing.
      if (font_array.object_type == WelvirioSObj.LIST)
	((WelvirioList)font_array).current_index = ((WelvirioList) font_array).start;
      else
	((WelvirioDynArray)font_array).current_index = -1;

      for (int i = 0; i < size; i ++)
      {
	WelvirioObject real_font = (WelvirioObject)
	  ((font_array.object_type != WelvirioSObj.LIST)
	   ? ((WelvirioDynArray)font_array).array[++ ((WelvirioDynArray)font_array).current_index]
	   : ((WelvirioList) font_array).lsGetElemSetNext ());

	// If either name is null, the fonts match only when both are null. Otherwise the names must be
	// equal by ordinal, case-sensitive comparison, so "Arial Bold 12" and "arial bold 12" are
	// different fonts here.
	if ((((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) real_font).win_name_obj).data_obj).value == null ||
	     ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) font).win_name_obj).data_obj).value == null)
	    ? ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont)real_font).win_name_obj).data_obj).value ==
	    ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) font).win_name_obj).data_obj).value
	    : ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont)real_font).win_name_obj).data_obj).value.Equals
	    (((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) font).win_name_obj).data_obj).value, StringComparison.Ordinal))

	  return real_font;
      }

      ((WelvirioFont) font).full_name = ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) font).win_name_obj).data_obj).value;

      return null;
    }

    /// <summary>
    /// Builds a new shared real font from a reference descriptor. It clones the descriptor as an
    /// independent group and marks the clone non-reference. The full name is moved from the
    /// descriptor to the clone, leaving the descriptor's full_name null. The clone is then set up,
    /// given metrics and added to the global array.
    /// </summary>
    [DebuggerHidden]
    internal static WelvirioObject foAddRealFont (WelvirioObject font, WelvirioObject scr)
    {
      WelvirioObject real_font;
      WelvirioObject font_array;

      real_font = (font == null) ? null : font.obCloneTop
	((int)WelvirioObjectType.INDEPENDENT_GROUP, null);

      ((WelvirioFont) real_font).is_reference = false;
      ((WelvirioFont) real_font).full_name = ((WelvirioFont) font).full_name;
      ((WelvirioFont) font).full_name = null;

      WelvirioHUtil.obSetup (real_font);

      // Metrics come from the clone's font_object. If setup left that null, foSetFontMetrics
      // returns without setting ascent, descent, height or width.
      foSetFontMetrics (real_font, scr);

      // Adding the clone to the global array lets later foMatch calls find it for other
      // descriptors with the same name.
      font_array = WelvirioGlobal.font_array;
      ((WelvirioContainer) font_array).Add (real_font, 0, 0, null, null);

      return real_font;
    }

    /// <summary>
    /// Parses full_name as "family [style] size" and creates the GDI+ font. It then derives
    /// is_monospaced, a PostScript name and the pixel size. Example "Arial Bold 12": size 12, style
    /// Bold, family "Arial". Example "Times New Roman 10": the token "Roman" is not a style, so the
    /// family stays "Times New Roman" in Regular style.
    /// </summary>
    [DebuggerHidden]
    internal static WelvirioObject foRealLoad (WelvirioObject font)
    {
      string fontname;
      string name;
      string ps_name;
      FontStyle pc_style = FontStyle.Regular;
      int point_size = 12;

      // A missing name is treated as fatal: it is reported and the process exits.
      if (((WelvirioFont) font).full_name == null)
      {
	WelvirioGlobal.ErrorHandler ("Null font name.", WelvirioErrorSeverityConstant.SEVERITY_ERROR, null);
	Environment.Exit (1);
      }

      name = ((WelvirioFont) font).full_name;
      // Passing null to TrimEnd and TrimStart strips whitespace from both ends, so trailing spaces
      // cannot make the size token empty.
      name = name.TrimEnd (null).TrimStart (null);

      int index = name.LastIndexOf (' ');

      // A single token is taken as the whole family at 12 points, Regular. An error is reported
      // but loading continues.
      if (index == -1)
      {
	WelvirioGlobal.ErrorHandler ("Can't parse font size and style for font: " + name,
				WelvirioErrorSeverityConstant.SEVERITY_ERROR, null);
	fontname = name;
	point_size = 12;
	pc_style = FontStyle.Regular;
      }
      else
      {
	string size_str = name.Substring (index + 1);
	// If the last token is not an integer, the size falls back to 12 and that token stays in the
	// name for style parsing. For "Arial Bold" this gives size 12, style Bold, family "Arial".
	try
        {
	  point_size = Int32.Parse (size_str, System.Globalization.CultureInfo.InvariantCulture);
	  name = name.Substring (0, index).TrimEnd (null);
	}
	catch (Exception)
        {
	  WelvirioGlobal.ErrorHandler ("Can't parse font size for font: " + name,
				  WelvirioErrorSeverityConstant.SEVERITY_ERROR, null);
	  point_size = 12;
	}

	// Only one style word is recognised. "Arial Bold Italic 12" yields Italic style with family
	// "Arial Bold".
	index = name.LastIndexOf (' ');
	if (index == -1)
        {
	  pc_style = FontStyle.Regular;
	  fontname = name;
	}
	else
        {
	  string style_str = name.Substring (index + 1);
	  fontname = name.Substring (0, index).TrimEnd (null);

	  // Style words are matched ignoring case. An unknown word falls to the last branch and is
	  // kept as part of the family name.
	  if (style_str.Equals ("Bold", StringComparison.OrdinalIgnoreCase))
	    pc_style = FontStyle.Bold;
	  else if (style_str.Equals ("Italic", StringComparison.OrdinalIgnoreCase))
	    pc_style = FontStyle.Italic;
	  else if (style_str.Equals ("Regular", StringComparison.OrdinalIgnoreCase))
	    pc_style = FontStyle.Regular;
	  else if (style_str.Equals ("Strikeout", StringComparison.OrdinalIgnoreCase))
	    pc_style = FontStyle.Strikeout;
	  else if (style_str.Equals ("Underline", StringComparison.OrdinalIgnoreCase))
	    pc_style = FontStyle.Underline;
	  else
          {
	    pc_style = FontStyle.Regular;
	    fontname = name;
	  }
	}
      }

      ((WelvirioFont) font).font_object = new System.Drawing.Font (fontname, (float) point_size * WelvirioGlobal.display_dpy / 72,
							      pc_style, GraphicsUnit.Pixel);

      // The font above is created in pixel units from points as size × display_dpy / 72, so 12 pt
      // at 96 gives 16 px.
      if (((WelvirioFont) font).font_object == null)
      {
	// Fallback is the generic monospace family at 12 px. full_name is rewritten to describe the
	// substituted font.
	WelvirioGlobal.ErrorHandler ("Can't load font <" + ((WelvirioFont) font).full_name + ">.",
				WelvirioErrorSeverityConstant.SEVERITY_ERROR, null);

	((WelvirioFont) font).font_object = new System.Drawing.Font (FontFamily.GenericMonospace.Name,
								12, FontStyle.Regular, GraphicsUnit.Pixel);

	((WelvirioFont) font).full_name = FontFamily.GenericMonospace.Name + " Regular 12";

	if (((WelvirioFont) font).font_object == null)
	{
	  WelvirioGlobal.ErrorHandler ("Can't load default font.",
				  WelvirioErrorSeverityConstant.SEVERITY_ERROR, null);
	  Environment.Exit (1);
	}
      }

      ((WelvirioFont) font).is_monospaced =
	fontname.StartsWith ("courier", StringComparison.Ordinal) ||
	fontname.StartsWith ("Courier", StringComparison.Ordinal) ||
	fontname.StartsWith ("COURIER", StringComparison.Ordinal);

      // The is_monospaced flag set above is true only for family names starting with "courier",
      // "Courier" or "COURIER". Layout code uses it to replace measurement with count × width when
      // anti-aliasing is off.
      System.Drawing.Font win_font = ((WelvirioFont) font).font_object;

      // The PostScript name is chosen from the family prefix and the created font's Bold and
      // Italic flags. "Serif" maps to Times, "SansSerif" to Helvetica and anything else to
      // Courier. Ordinal StartsWith keeps "SansSerif" out of the Serif branch.
      if (fontname.StartsWith ("Serif", StringComparison.Ordinal))
      {
	if (win_font.Bold)
        {
	  if (win_font.Italic)
	    ps_name = "Times-BoldItalic";
	  else
	    ps_name = "Times-Bold";
	}
	else if (win_font.Italic)
	  ps_name = "Times-Italic";
	else
	  ps_name = "Times-Roman";
      }
      else if (fontname.StartsWith ("SansSerif", StringComparison.Ordinal))
      {
	if (win_font.Bold)
        {
	  if (win_font.Italic)
	    ps_name = "Helvetica-BoldOblique";
	  else
	    ps_name = "Helvetica-Bold";
	}
	else if (win_font.Italic)
	  ps_name = "Helvetica-Oblique";
	else
	  ps_name = "Helvetica";
      }
      else /* fixed and monospaced fonts */
      {
	if (win_font.Bold)
        {
	  if (win_font.Italic)
	    ps_name = "Courier-BoldOblique";
	  else
	    ps_name = "Courier-Bold";
	}
	else if (win_font.Italic)
	  ps_name = "Courier-Oblique";
	else
	  ps_name = "Courier";
      }

      ((WelvirioFont) font).ps_name      = ps_name;
      ((WelvirioFont) font).pixel_size   = (int) win_font.Size;

      // pixel_size above is the em size in pixels truncated to an integer. scSetFont passes it to
      // PSSetFont.
      return (win_font == null) ? null : font;
    }

    /// <summary>
    /// Scales the family's design-unit metrics to pixels by Size / EmHeight. Example: em height
    /// 2048, cell ascent 1854, cell descent 434 at 16 px give ascent ≈14.48 and descent ≈3.39.
    /// Their sum 17.875 rounds to a height of 18. Width is the rounded measured width of "W".
    /// </summary>
    static void foSetFontMetrics (WelvirioObject font, WelvirioObject scr)
    {
      System.Drawing.Font win_font = ((WelvirioFont) font).font_object;
      if (win_font == null)
	return;

      FontFamily win_family = win_font.FontFamily;
      FontStyle win_style = win_font.Style;

      float scaleFactor = win_font.Size / win_family.GetEmHeight (win_style);

      ((WelvirioFont) font).ascent = win_family.GetCellAscent (win_style) * scaleFactor;
      ((WelvirioFont) font).descent = win_family.GetCellDescent (win_style) * scaleFactor;

      // Height is rounded half away from zero, so 17.5 becomes 18 and -17.5 becomes -18.
      double height_float = ((WelvirioFont) font).ascent + ((WelvirioFont) font).descent;
      ((WelvirioFont) font).height = (int) (height_float < 0 ? height_float - 0.5 : height_float + 0.5);
      ((WelvirioFont) font).width = GOfoQueryCharWidth (win_font, "W");
    }

    /// <summary>
    /// Only the GDI+ font reference is cleared. Metrics, names and the usage count are left on the
    /// object.
    /// </summary>
    [DebuggerHidden]
    internal static void foRealUnload (WelvirioObject font)
    {
      ((WelvirioFont) font).font_object = null;
    }

    /// <summary>
    /// Draws one text object and returns 0 on every path. In order, it picks the normal or shadow
    /// colour, draws the optional box and prepares gradient clipping or a gradient brush. It then
    /// resolves and selects the real font, counts lines and shrinks the bounds by box and shadow
    /// margins. Next it lays lines out by subtype and direction. Finally it releases cached objects
    /// and completes the gradient fill.
    /// </summary>
    [DebuggerHidden]
    internal static int txDraw (WelvirioObject object_cs, WelvirioMessage msg)
    {
      WelvirioObject scr;
      WelvirioObject real_font = null;
      Brush gradient_brush = null;
      int text_length = 0, line_count, ix, i, j;
      WelvirioCube extent_cube;
      int text_char_width = 0, text_char_height = 0, line_length, max_line_length = 0;
      double dnx, dny;
      double x = 0, y = 0, width;
      double x0 = 0, y0 = 0, x1 = 0, y1 = 0, x2 = 0, y2 = 0, x3 = 0, y3 = 0;
      char char_temp;
      WelvirioObject shadow = null;
      bool draw_shadow;
      WelvirioObject color_obj;
      bool is_ps = false;
      Matrix win_matrix = null;
      double win_angle = 0;
      bool draw_after = false, use_native_gradient = false, fill_gradient;
      WelvirioJPoint text_dimen;
      byte win_anti_aliasing = 0;
      int shadow_x_offset, shadow_y_offset;
      int shadow_offset;
      int box_x_offset, box_y_offset;

      // Text goes to the screen owned by the object's viewport. Its drawable Graphics is also the
      // one rotated for UP and DOWN text.
      scr = ((WelvirioViewport) ((WelvirioViewported) object_cs).viewport).screen;
      Graphics win_graphics = ((WelvirioScreen) scr).drawable;

      WelvirioObject text_obj = ((WelvirioText) object_cs).used_font;

      // Without a font descriptor nothing is drawn, not even the box.
      if (text_obj == null)
	return 0;

      // The elision_animation flag marks the shadow pass. That pass uses the shadow colour and
      // shadow offsets, with the y offset negated before use, while the normal pass uses zero
      // offsets.
      draw_shadow = ((WelvirioBaseDrawMessage) msg).elision_animation;
      if (!draw_shadow)
      {
	color_obj = ((WelvirioText) object_cs).color_obj;
	shadow_x_offset = 0;
	shadow_y_offset = 0;
      }
      else
      {
	shadow = ((WelvirioDrawable) object_cs).rendering_attr;
	color_obj = ((WelvirioRenderingAttr) shadow).shadow_color_obj;
	shadow_x_offset = (int) ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x;
	shadow_y_offset = -(int) ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y;
      }

      // fill control
      double fill_fc = (((WelvirioDrawable) object_cs).rendering_attr != null)
	? ((WelvirioDDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).fill_amount_obj).xf_value
	: 1;
      // Without rendering attributes the fill amount defaults to 1 and the gradient type to 0. The
      // gradient path is used when a gradient type is set outside the shadow pass, or when the
      // fill amount is below 1.
      int grad_type_value = (((WelvirioDrawable) object_cs).rendering_attr != null) ? (int) ((WelvirioDDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).grad_type_obj).xf_value : 0;

      fill_gradient = ((grad_type_value != 0 && !draw_shadow) || fill_fc < 1);

      // Check box
      if (((WelvirioText) object_cs).box_attr != null)
      {
	// The box is drawn before the text so the text lands on top. In the shadow pass a box with its
	// fill bit (bit 1) set ends the draw here, and only the box's shadow is drawn.
	txDrawBox (object_cs, ((WelvirioBaseDrawMessage) msg).elision_animation);

	if (draw_shadow)
	{
	  int fill_type = (int) ((WelvirioDDataPoint) ((WelvirioBoxAttr) ((WelvirioText) object_cs).box_attr).fill_type_obj).xf_value;
	  if ((fill_type & (1 << 1)) != 0)
	    return 0;
	}
      }

      String text_cs = ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioText) object_cs).text_data_obj).data_obj).xf_value;

      // Empty or null text leaves only the box, if any.
      if (text_cs == null || text_cs.Length == 0)
	return (0);

      if (fill_gradient)
      {
	// A fill amount of zero or less draws no text. Gradient-filled text also casts no text shadow
	// in the shadow pass.
	if (fill_fc <= 0 || draw_shadow)
	  return 0;

	win_anti_aliasing = ((WelvirioScreen) scr).anti_aliasing;

	// A native gradient brush is used only at full fill, when globally enabled, for gradient types
	// 2–5, 8 and 9, and for 10–11 when is_mono_real is false. It is never used on a PostScript
	// stream.
	use_native_gradient = (fill_fc >= 1 && WelvirioGlobal.native_gradient &&
			       (grad_type_value >= 2 && grad_type_value <= 5 ||
				grad_type_value == 8 || grad_type_value == 9 ||
				(!WelvirioGlobal.is_mono_real && grad_type_value >= 10 && grad_type_value <= 11))
			       && !(((WelvirioScreen) scr).stream_type == (int) WelvirioStreamType.PS_STREAM));

	if (use_native_gradient)
        {
	  // Check if gradient is fully filled in a bounding rect.
	  shadow = ((WelvirioDrawable) object_cs).rendering_attr;

	  // The native brush is kept only if the gradient circle covers the whole unit square. The
	  // circle is centred at grad_center with radius grad_length / 2. Centre (0.5, 0.5) with
	  // length 2 spans -0.5..1.5 and qualifies; length 0.8 spans 0.1..0.9 and falls back to the
	  // clip path.
	  WelvirioPoint gradient_center = ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).grad_center_obj).xf_value;
	  double grad_rad = ((WelvirioDDataPoint) ((WelvirioRenderingAttr) shadow).grad_length_obj).xf_value / 2;
	  if (gradient_center.x - grad_rad > 0 || gradient_center.y - grad_rad > 0 ||
	      gradient_center.x + grad_rad < 1.0 || gradient_center.y + grad_rad < 1.0)
	    use_native_gradient = false;
        }

	if (!use_native_gradient)
        {
	  // On the clip path, glyphs are gathered by DrawClip and filled after layout. draw_after is
	  // set only in the post-internal MSG_FF_RENDER pass and is passed on to both InitClip and
	  // ResetClip.
	  draw_after = (msg.type == WelvirioMessageType.MSG_FF_RENDER && ((WelvirioDrawMessage) msg).post_internal);
	  WelvirioXGradient.InitClip (scr, object_cs, draw_after);

	  if (((WelvirioScreen) scr).stream_type == (int) WelvirioStreamType.PS_STREAM)
	    WelvirioPostScript.PSNewClipPath (((WelvirioStaticDrawMessage) msg).viewport);
        }
	else
        {
	  // On the native path the gradient brush is built before any glyph is drawn. At the end it is
	  // installed as the screen's current brush.
	  WelvirioXGradient.InitClip (scr, object_cs, draw_after);
	  gradient_brush = WelvirioXGradient.GradientFill (scr, object_cs, null, false, 0, 0, -1, 0,
						      win_anti_aliasing);
        }
      }

      // Plain text sets the screen colour once, before any line is drawn.
      if (!fill_gradient)
	WelvirioXScreen.scChangeColor (scr, color_obj, 1, object_cs);

      // The real font is resolved lazily, so the first draw of a descriptor attaches it through
      // foLoad.
      real_font = (((WelvirioFont) text_obj).real_font != null) ?
	((WelvirioFont) text_obj).real_font : foLoad (text_obj, scr);

      text_char_width = ((WelvirioFont) real_font).width;
      text_char_height = ((WelvirioFont) real_font).height;

      WelvirioOrientation direction = (WelvirioOrientation) (int) ((WelvirioDDataPoint) ((WelvirioText) object_cs).direction_obj).xf_value;
      int anchoring = (int) ((WelvirioDDataPoint) ((WelvirioText) object_cs).anchoring_obj).xf_value;
      // Anchoring packs the horizontal anchor in the low nibble and the vertical anchor in the
      // next nibble. For example 0x21 gives ha 1 and va 2.
      int ha = anchoring & 0x0F;
      int va = (anchoring & 0xF0) >> 4;

      // Returns the longest line in characters and the number of lines. The cached point is handed
      // back straight after the two values are copied.
      text_dimen = GetTextDimension (text_cs);

      max_line_length = text_dimen.x;
      line_count      = text_dimen.y;

      if (text_dimen != null)
      {
	WelvirioUtil.FreeCacheObject (text_dimen, WelvirioCacheObjectType.POINT2I);
	text_dimen = null;
      }

      // Init line iteration
      if (line_count == 1)
      {
	// With one line the whole string is drawn from index 0. With several lines, ix -1 and length 0
	// make the first GetNextLineStart call return 0.
	ix = 0;
	line_length = max_line_length;
      }
      else
      {
	ix = -1;
	line_length = 0;
      }

      // On regular and vector streams the font is only reselected when it differs from the
      // screen's current real font. PostScript output always reselects it.
      switch (((WelvirioScreen) scr).stream_type)
      {
      default:
	WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
	break;

      case (int) WelvirioStreamType.REGULAR_STREAM:
      case (int) WelvirioStreamType.VECTOR_STREAM:
	if (real_font != ((WelvirioScreen) scr).current_real_font)
	  scSetFont (scr, text_obj);
	break;
      case (int) WelvirioStreamType.PS_STREAM:
	scSetFont (scr, text_obj);
	break;
      }

      // A cached cube copy of the bounds is used, so shrinking it below leaves the object's bounds
      // untouched. It is returned to the cache after layout.
      extent_cube = (WelvirioCube) WelvirioUtil.GetCacheObject (WelvirioCacheObjectType.CUBE);
      extent_cube.CopyFrom (((WelvirioDrawable) object_cs).bounds);

      // The shadow margin is the larger absolute shadow offset component, truncated. An offset of
      // (3, -5) gives 5; without rendering attributes it is 0.
      shadow_offset = (((WelvirioDrawable) object_cs).rendering_attr != null)
	? (int)
	(((((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.x
	   >= 0) ?
	  ((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.x
	  : - ((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.x)
	 >
	 (((((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.y
	    >= 0) ?
	   ((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.y
	   : -((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.y))
	  ?
	  (((((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.x
	     >= 0) ?
	    ((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.x
	    : -((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.x))
	   :
	   (((((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.y
	     >= 0) ?
	    ((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.y
	    : -((WelvirioGDataPoint) ((WelvirioRenderingAttr) ((WelvirioDrawable) object_cs).rendering_attr).shadow_offset_obj).xf_value.y)
	  )
	 ) : 0;

      if (((WelvirioText) object_cs).box_attr != null)
      {
	// The box offset is read into a cached point that is freed as soon as both components are
	// copied.
	WelvirioJPoint box_offset = (WelvirioJPoint) WelvirioUtil.GetCacheObject (WelvirioCacheObjectType.POINT2I);
	((WelvirioText) object_cs).txGetBoxOffset (box_offset);

	box_x_offset   = box_offset.x;
	box_y_offset   = box_offset.y;

	if (box_offset != null)
        {
	  WelvirioUtil.FreeCacheObject (box_offset, WelvirioCacheObjectType.POINT2I);
	  box_offset = null;
        }
      }
      else
        box_x_offset = box_y_offset = 0;

      // The same shadow margin is added on both axes, whichever axis it came from.
      box_x_offset += shadow_offset;
      box_y_offset += shadow_offset;

      if (box_x_offset != 0)
      {
	// Subtracting the negated offset moves the left edge right and the right edge left. Bounds
	// 10..110 with offset 4 become 14..106.
	extent_cube.p1.x -= - box_x_offset;
	extent_cube.p2.x += - box_x_offset;
      }

      if (box_y_offset != 0)
      {
	extent_cube.p1.y -= - box_y_offset;
	extent_cube.p2.y += - box_y_offset;
      }

      switch (((WelvirioText) object_cs).type)
      {
      // Both subtypes share line-by-line layout, chosen by text direction.
      case WelvirioTextSubType.B10_TEXT:
      case WelvirioTextSubType.SINGLE_LINE_TEXT:
	switch (direction)
	{
	case WelvirioOrientation.NORMAL: // 0 degrees
	  // y is the baseline of the first line: top edge plus ascent. Each further line is one font
	  // height lower.
	  y = (int) extent_cube.p1.y + ((WelvirioFont) real_font).ascent;

	  for (i = 0; i < line_count; y += text_char_height, i ++)
	  {
	    // A single line always starts at the left edge, because its width is never measured for
	    // anchoring.
	    if (line_count == 1)
	      x = extent_cube.p1.x;
	    else
	    {
	      ix = GetNextLineStart (text_cs, ix, line_length);
	      if (ix == -1)
		break;

	      line_length = GetLineLength (text_cs, ix);

	      // Width is measured only when it affects placement. Monospaced fonts without
	      // anti-aliasing use count × character width instead of a measurement.
	      if (ha != WelvirioHAnchor.LEFT)
	      {
		if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) scr).anti_aliasing == 0)
		  text_length = line_length * text_char_width;
		else
		  text_length = WelvirioQueryStringExtent (scr, real_font,
						      ((WelvirioText) object_cs).char_array,
						      ix, line_length);
	      }

	      switch (ha)
	      {
	      case WelvirioHAnchor.LEFT:
		x = extent_cube.p1.x;
		break;

	      case WelvirioHAnchor.RIGHT:
		// Right anchoring ends the line at the right edge.
		x = (int) extent_cube.p2.x - text_length;
		break;

	      case WelvirioHAnchor.CENTER:
		// Centring uses integer halving. A 100 px box with 40 px of text starts 30 px in.
		x = (int) extent_cube.p1.x +
		  ((int) (extent_cube.p2.x - extent_cube.p1.x) - text_length) / 2;
		break;

	      default:
		break;
	      }

	    }

	    if (line_length != 0)
	    {
	      int l_length = line_length;
	      // Line lengths from GetLineLength include the CR of a CR-LF pair, so a trailing CR is
	      // dropped before drawing.
	      if (((WelvirioText) object_cs).char_array [ix + l_length - 1] == '\r')
		-- l_length; //truncate at CR if line is not ended by LF


	      if (l_length > 0)
		switch (((WelvirioScreen) scr).stream_type)
		{
		default:
		  WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
		  break;

		case (int) WelvirioStreamType.REGULAR_STREAM:
		case (int) WelvirioStreamType.VECTOR_STREAM:
		  // Plain text and native-gradient text are drawn directly. Otherwise the glyphs are added
		  // to the gradient clip, without the shadow offset and with the untrimmed line length.
		  if (!fill_gradient || use_native_gradient)
		    DrawChars (scr, real_font, win_graphics, ((WelvirioText) object_cs).char_array,
			       ix, l_length, (float) x + shadow_x_offset, (float) y + shadow_y_offset);
		  else
		    WelvirioXGradient.DrawClip (scr, object_cs, null, null, 0, (float) x, (float) y,
					   ((WelvirioText) object_cs).char_array, ix, line_length, win_anti_aliasing);
		  break;

		case (int) WelvirioStreamType.PS_STREAM:
		  // The PostScript writer receives the direction code and the gradient flag along with the
		  // glyph run.
		  WelvirioPostScript.PSDrawString (((WelvirioStaticDrawMessage) msg).viewport, x + shadow_x_offset, y + shadow_y_offset,
					      ((WelvirioText) object_cs).char_array, ix,
					      l_length, (int) direction, fill_gradient);
		  break;
		}
	    }
	  }
	  break;

	case WelvirioOrientation.UP:
	case WelvirioOrientation.DOWN:
	case WelvirioOrientation.VERTICAL:
	  // UP and DOWN lines are drawn as whole rotated runs, at -90 and 90 degrees. The current
	  // world transform is saved so it can be restored after each line. VERTICAL stacks single
	  // upright characters.
	  is_ps = (direction != WelvirioOrientation.VERTICAL);
	  if (is_ps)
          {
	    switch (direction)
	    {
	    case WelvirioOrientation.UP:
	      win_angle = -90;
	      break;

	    case WelvirioOrientation.DOWN:
	      win_angle = 90;
	      break;
	    }

	    win_matrix = win_graphics.Transform;
          }

	  // DOWN columns start at the right edge and move left; UP and VERTICAL columns start at the
	  // left edge and move right.
	  if (direction != WelvirioOrientation.DOWN)
	    x = extent_cube.p1.x;
	  else
	    x = extent_cube.p2.x;

	  for (i = 0; i < line_count; i ++)
	  {
	    bool native_rotation = false;

	    if (line_count == 1)
	    {
	      // A single line starts at the top edge, except for UP, which reads bottom to top and so
	      // starts at the bottom edge.
	      if (direction != WelvirioOrientation.UP)
		y = (int) extent_cube.p1.y;
	      else
		y = (int) extent_cube.p2.y;
	    }
	    else
	    {
	      ix = GetNextLineStart (text_cs, ix, line_length);
	      if (ix == -1)
		break;

	      line_length = GetLineLength (text_cs, ix);

	      // The length along the column is count × height for stacked VERTICAL characters and the
	      // string width for rotated runs.
	      if (direction == WelvirioOrientation.VERTICAL)
		text_length = line_length * text_char_height;
	      else if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) scr).anti_aliasing == 0)
		text_length = line_length * text_char_width;
	      else
		text_length = WelvirioQueryStringExtent (scr, real_font, ((WelvirioText) object_cs).char_array, ix, line_length);

	      // For UP, y is the bottom end where the run begins. TOP anchoring therefore places it
	      // one text length below the top edge.
	      switch (va)
	      {
	      case WelvirioVAnchor.TOP:
		if (direction != WelvirioOrientation.UP)
		  y = (int) extent_cube.p1.y;
		else
		  y = (int) extent_cube.p1.y + text_length;
		break;

	      case WelvirioVAnchor.BOTTOM:
		if (direction != WelvirioOrientation.UP)
		  y = (int) extent_cube.p2.y - text_length;
		else
		  y = (int) extent_cube.p2.y;
		break;

	      case WelvirioVAnchor.MIDDLE:
	      default:
		// Any vertical anchor other than TOP or BOTTOM centres the line, with integer halving.
		if (direction != WelvirioOrientation.UP)
		  y = (int) extent_cube.p1.y + ((int) (extent_cube.p2.y - extent_cube.p1.y) - text_length) / 2;
		else
		  y = (int) extent_cube.p2.y - ((int) (extent_cube.p2.y - extent_cube.p1.y) - text_length) / 2;
		break;
	      }
	    }

	    // Stacked characters are placed by baseline, so the first one sits one ascent below the
	    // start.
	    if (direction == WelvirioOrientation.VERTICAL)
	      y += ((WelvirioFont) real_font).ascent;

	    if (direction != WelvirioOrientation.VERTICAL)
	    {
	      // Inside this case every non-vertical direction is UP or DOWN, which sets is_ps. Rotated
	      // lines therefore always take this branch.
	      if (((WelvirioScreen) scr).stream_type == (int) WelvirioStreamType.PS_STREAM || is_ps) // native rotation
	      {
		switch (direction)
		{
		default:
		  WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
		  break;

		case WelvirioOrientation.UP:
		  // Rotation turns around the baseline point, so it is shifted across the column. UP moves
		  // right by the ascent; DOWN moves by the descent minus the full height.
		  x0 = (int) x + ((WelvirioFont) real_font).ascent;
		  break;

		case WelvirioOrientation.DOWN:
		  x0 = (int) x + ((WelvirioFont) real_font).descent - text_char_height;
		  break;
		}

		if (((WelvirioScreen) scr).stream_type == (int) WelvirioStreamType.PS_STREAM)
		{
		  int l_length = line_length;
		  if (l_length > 0 && ((WelvirioText) object_cs).char_array [ix + l_length - 1] == '\r')
		    -- l_length;

		  if (l_length > 0)
		    WelvirioPostScript.PSDrawString (((WelvirioStaticDrawMessage) msg).viewport, x0 + shadow_x_offset,
						y + shadow_y_offset, ((WelvirioText) object_cs).char_array,
						ix, l_length, (int) direction, fill_gradient);
		}
		else
                {
		  // Rotating about (x0, y) is done by translating there, rotating, and translating back.
		  // The saved matrix is reassigned after the line so the next line starts unrotated.
		  win_graphics.TranslateTransform ((float) x0, (float) y);
		  win_graphics.RotateTransform ((float) win_angle);
		  win_graphics.TranslateTransform ((float) - x0, (float) - y);

		  int l_length = line_length;
		  if (l_length > 0 && ((WelvirioText) object_cs).char_array [ix + l_length - 1] == '\r')
		    -- l_length;

		  if (l_length > 0)
		  {
		    if (!fill_gradient || use_native_gradient)
		      DrawChars (scr, real_font, win_graphics, ((WelvirioText) object_cs).char_array,
				 ix, l_length, (float) x0 + shadow_x_offset, (float) y + shadow_y_offset);
		    else
		      WelvirioXGradient.DrawClip (scr, object_cs, null, null, 0, (float) x0, (float) y,
					     ((WelvirioText) object_cs).char_array, ix, line_length, win_anti_aliasing);
		  }

		  win_graphics.Transform = win_matrix;
                }

		native_rotation = true;
	      }
	    }

	    // Only stacked VERTICAL text reaches per-character drawing. y advances one font height per
	    // character.
	    if (!native_rotation)
	    for (j = 0; j < line_length; j ++)
	    {
	      if (direction == WelvirioOrientation.VERTICAL)
	      {
		x0 = x;

		int l_length = 1;
		if (((WelvirioText) object_cs).char_array [ix + j + l_length - 1] == '\r')
		  l_length --;

		if (l_length > 0)
		switch (((WelvirioScreen) scr).stream_type)
		{
		default:
		  WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
		  break;

		case (int) WelvirioStreamType.REGULAR_STREAM:
		case (int) WelvirioStreamType.VECTOR_STREAM:
		  if (!fill_gradient || use_native_gradient)
		    DrawChars (scr, real_font, win_graphics, ((WelvirioText) object_cs).char_array,
			       ix + j, l_length, (float) x0 + shadow_x_offset, (float) y + shadow_y_offset);
		  else
		    WelvirioXGradient.DrawClip (scr, object_cs, null, null, 0, (float) x0, (float) y,
					   ((WelvirioText) object_cs).char_array, ix + j, 1, win_anti_aliasing);
		  break;

		case (int) WelvirioStreamType.PS_STREAM:
		  WelvirioPostScript.PSDrawString (((WelvirioStaticDrawMessage) msg).viewport, x0 + shadow_x_offset,
					      y + shadow_y_offset,
					      ((WelvirioText) object_cs).char_array,
					      ix + j, l_length, (int) direction, fill_gradient);
		  break;
		}
	      }
	      else
		WelvirioGlobal.ErrorHandler ("Non-native text rotation!", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);

	      switch (direction)
	      {
	      case WelvirioOrientation.VERTICAL:
		y += text_char_height;
		break;
	      case WelvirioOrientation.DOWN:
		y += foGetCharWidth (scr, real_font, object_cs, ix + j);
		break;
	      case WelvirioOrientation.UP:
		y -= foGetCharWidth (scr, real_font, object_cs, ix + j);
		break;
	      default:
		WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
		break;
	      }
	    }

	    // Moves to the next column. VERTICAL uses twice the character width for monospaced fonts,
	    // else 1.5 × width truncated, so width 10 gives 15. Rotated text moves by one font height.
	    switch (direction)
	    {
	    case WelvirioOrientation.VERTICAL:
	      if (((WelvirioFont) real_font).is_monospaced)
		x += 2 * text_char_width;
	      else
		x += (int)(1.5 * text_char_width);
	      break;

	    case WelvirioOrientation.DOWN:
	      x -= text_char_height;
	      break;

	    case WelvirioOrientation.UP:
	      x += text_char_height;
	      break;

	    default:
	      WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
	      break;
	    }
	  }

	  // The matrix saved from Graphics.Transform is disposed once all lines are drawn.
	  if (win_matrix != null)
	    win_matrix.Dispose ();

	  break;

	default:
	  break;
	}
	break;

      // Places each character on a grid. point1 is the first character of the first line. point2
      // is where the last character of the longest line falls, and point3 is the first character
      // of the last line. Five characters from x 0 to x 100 give a step of 25.
      case WelvirioTextSubType.REPEAT_TEXT1:
	x0 = ((WelvirioGDataPoint) ((WelvirioText) object_cs).point1_obj).xf_value.x;
	y0 = ((WelvirioGDataPoint) ((WelvirioText) object_cs).point1_obj).xf_value.y;

	x1 = ((WelvirioGDataPoint) ((WelvirioText) object_cs).point2_obj).xf_value.x;
	y1 = ((WelvirioGDataPoint) ((WelvirioText) object_cs).point2_obj).xf_value.y;

	x2 = ((WelvirioGDataPoint) ((WelvirioText) object_cs).point3_obj).xf_value.x;
	y2 = ((WelvirioGDataPoint) ((WelvirioText) object_cs).point3_obj).xf_value.y;

	// With one character per line, or one line, the step on that axis is zero, which also avoids
	// dividing by zero.
	if (max_line_length > 1)
        {
	  dnx = (x1 - x0) / (max_line_length - 1);
	  dny = (y1 - y0) / (max_line_length - 1);
        }
	else
	  dnx = dny = 0;

	if (line_count > 1)
        {
	  x3 = (x2 - x0) / (line_count - 1);
	  y3 = (y2 - y0) / (line_count - 1);
        }
	else
	  x3 = y3 = 0;

	for (i = 0; i < line_count; i ++)
        {
	  // Each glyph is centred on its grid point: shifted left by half a character width, with the
	  // baseline set so the cell's vertical middle sits on the point.
	  x = (int) (x0 + i * x3) - (text_char_width / 2);
	  y = (int) (y0 + i * y3) - ((WelvirioFont) real_font).descent + (text_char_height / 2);

	  if (line_count != 1)
          {
	    ix = GetNextLineStart (text_cs, ix, line_length);
	    if (ix == -1)
	      break;

	    line_length = GetLineLength (text_cs, ix);
          }

	  // Shorter lines are shifted along the character step. A 3-character line right-anchored
	  // against a longest line of 5 starts two steps in; centred, it starts one step in.
	  switch (ha)
	  {
	  case WelvirioHAnchor.RIGHT:
	    x += (max_line_length-line_length) * dnx;
	    y += (max_line_length-line_length) * dny;
	    break;

	  case WelvirioHAnchor.CENTER:
	    x += (max_line_length-line_length) * dnx / 2;
	    y += (max_line_length-line_length) * dny / 2;
	    break;
	  }

	  for (j = 0; j < line_length; x += dnx, y += dny, j ++)
          {
	    int l_length = 1;
	    if (((WelvirioText) object_cs).char_array [ix + j + l_length - 1] == '\r')
	      l_length --;

	    if (l_length > 0)
	      switch (((WelvirioScreen) scr).stream_type)
	      {
	      default:
		WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
		break;

	      case (int) WelvirioStreamType.REGULAR_STREAM:
	      case (int) WelvirioStreamType.VECTOR_STREAM:
		if (!fill_gradient || use_native_gradient)
		  DrawChars (scr, real_font, win_graphics, ((WelvirioText) object_cs).char_array,
			     ix + j, l_length, (float) x + shadow_x_offset, (float) y + shadow_y_offset);
		else
		  WelvirioXGradient.DrawClip (scr, object_cs, null, null, 0, (float) x, (float) y,
					 ((WelvirioText) object_cs).char_array, ix + j, 1, win_anti_aliasing);
		break;

	      case (int) WelvirioStreamType.PS_STREAM:
		WelvirioPostScript.PSDrawString (((WelvirioStaticDrawMessage) msg).viewport, x + shadow_x_offset, y + shadow_y_offset,
					    ((WelvirioText) object_cs).char_array,
					    ix + j, l_length, (int) direction, fill_gradient);
		break;
	      }
          }
        }
	break;

      // For editable text, text_start holds the first visible column (x) and the first visible
      // line (y). cursor_pos holds the cursor's column and line.
      case WelvirioTextSubType.EDITABLE_TEXT:

	// Draw text from text_start
	int text_start_index = (int) ((WelvirioGDataPoint) ((WelvirioText) object_cs).text_start_obj).xf_value.x;
	int cursor_pos_index = (int) ((WelvirioGDataPoint) ((WelvirioText) object_cs).cursor_pos_obj).xf_value.x;
	int text_start_line_index = (int) ((WelvirioGDataPoint) ((WelvirioText) object_cs).text_start_obj).xf_value.y;
	int cursor_line_index = (int) ((WelvirioGDataPoint) ((WelvirioText) object_cs).cursor_pos_obj).xf_value.y;

	// Height/width are used for cursor display
	int draw_region_height = (int) (extent_cube.p2.y-extent_cube.p1.y) + 1;
	// Whole text rows that fit in the box, at least 1. A 50 px high box with 18 px rows gives 2.
	int max_lines_in_region = draw_region_height/text_char_height;
	max_lines_in_region = 1 > max_lines_in_region ? 1 : max_lines_in_region;

	int text_lines_in_region = line_count-text_start_line_index;
	int actual_lines_in_region = (max_lines_in_region < text_lines_in_region) ?
	  max_lines_in_region : text_lines_in_region;

	int draw_region_width  = (int) (extent_cube.p2.x-extent_cube.p1.x) + 1;
	int text_chars_in_region = draw_region_width/text_char_width;
	// Whole character cells across the box, at least 1. The cursor checks use it for monospaced
	// fonts.
	text_chars_in_region = 1 > text_chars_in_region ? 1 : text_chars_in_region;

	if (actual_lines_in_region > 0)
        {
	  x = extent_cube.p1.x;
	  y = (int) extent_cube.p1.y + ((WelvirioFont) real_font).ascent;

	  // Lines before the first visible line are still walked to find their start index, then
	  // skipped. Drawing stops after one box-full of lines.
	  for (i = 0; i < text_start_line_index + max_lines_in_region; y += text_char_height, i ++)
          {
	    if (line_count != 1)
            {
	      ix = GetNextLineStart (text_cs, ix, line_length);
	      if (ix == -1)
		break;

	      line_length = GetLineLength (text_cs, ix);
            }

	    if (i < text_start_line_index)
	      continue;

	    // Characters remaining after the horizontal scroll. This is zero or negative for a line
	    // shorter than the scroll column, and then nothing is drawn.
	    int region_length = line_length-text_start_index;

	    int chars_draw;

	    // Optimize for fixed-width font
	    if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) scr).anti_aliasing == 0)
	      chars_draw = region_length;
	    else
	    {
	      // Find how many characters will fit there
	      for (chars_draw = 1; chars_draw <= region_length; chars_draw ++)
              {
		text_length = WelvirioQueryStringExtent (scr, real_font, ((WelvirioText) object_cs).char_array,
						    ix + text_start_index, chars_draw);
		if (text_length > draw_region_width)
		  break;
              }
	      -- chars_draw; // back-up
            }

	    if (chars_draw > 0)
	    {
	      int l_length = chars_draw;
	      if (((WelvirioText) object_cs).char_array [ix + text_start_index + l_length - 1] == '\r')
		-- l_length;

	      if (l_length > 0)
		switch (((WelvirioScreen) scr).stream_type)
		{
		default:
		  WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
		  break;

		case (int) WelvirioStreamType.REGULAR_STREAM:
		case (int) WelvirioStreamType.VECTOR_STREAM:
		  if (!fill_gradient || use_native_gradient)
		    DrawChars (scr, real_font, win_graphics, ((WelvirioText) object_cs).char_array,
			       ix + text_start_index, l_length,
			       (float) x + shadow_x_offset, (float) y + shadow_y_offset);
		  else
		    WelvirioXGradient.DrawClip (scr, object_cs, null, null, 0, (float) x, (float) y,
					   ((WelvirioText) object_cs).char_array, ix + text_start_index, chars_draw,
					   win_anti_aliasing);
		  break;

		case (int) WelvirioStreamType.PS_STREAM:
		  WelvirioPostScript.PSDrawString (((WelvirioStaticDrawMessage) msg).viewport,
					      x + shadow_x_offset, y + shadow_y_offset,
					      ((WelvirioText) object_cs).char_array,
					      ix + text_start_index,
					      l_length, (int) direction, fill_gradient);
		  break;
		}
	    }
          }
        }

	// Draw cursor only if it in display region

	if (cursor_line_index < text_start_line_index ||
	    cursor_line_index > text_start_line_index + max_lines_in_region - 1 ||
	    cursor_pos_index < text_start_index)
	  break;

	// For monospaced text the cursor is also hidden when its column is past the last whole cell in
	// the box.
	if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) scr).anti_aliasing == 0 &&
	    cursor_pos_index > text_start_index + text_chars_in_region - 1)
	  break;

	int cursor_x_index = cursor_pos_index - text_start_index;
	int cursor_y_index = cursor_line_index - text_start_line_index;

	// The cursor is a horizontal bar 2 px below the baseline of its row.
	y = (int) extent_cube.p1.y + ((WelvirioFont) real_font).ascent + 2 + (text_char_height * cursor_y_index);

	// Monospaced text, and a last line of zero length, place the cursor by column × character
	// width. Its width is one cell when monospaced, otherwise two thirds of a cell and at least 2,
	// so width 9 gives 6.
	if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) scr).anti_aliasing == 0 || line_length == 0)
        {
	  x = extent_cube.p1.x + (text_char_width * cursor_x_index);
	  width = (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) scr).anti_aliasing == 0)
	    ? text_char_width : 2 > (((text_char_width*2)/3)) ? 2 : (text_char_width*2)/3;
        }
	else
        {
	  // Find line start
	  ix = GetLineStart (text_cs, cursor_line_index);
	  if (ix == -1)
	    break;

	  line_length = GetLineLength (text_cs, ix);

	  if (cursor_pos_index >= line_length)
	    char_temp = text_cs [line_length - 1];
	  else
	    char_temp = text_cs [ix + cursor_pos_index];

	  width = GOfoQueryCharWidth (((WelvirioFont) real_font).font_object, char_temp.ToString ());

          if (cursor_x_index > line_length-text_start_index)
          {
	    WelvirioCS.GetChars (text_cs, ix + text_start_index, line_length-text_start_index,
			    ((WelvirioText) object_cs).char_array, 0);
	    text_length = WelvirioQueryStringExtent (scr, real_font, ((WelvirioText) object_cs).char_array,
						0, line_length-text_start_index);
	    text_length += (cursor_x_index - (line_length-text_start_index)) * (int) width;
          }
          else
          {
	    WelvirioCS.GetChars (text_cs, ix + text_start_index, cursor_x_index, ((WelvirioText) object_cs).char_array, 0);
	    text_length = WelvirioQueryStringExtent (scr, real_font, ((WelvirioText) object_cs).char_array, 0, cursor_x_index);
          }

	  x = extent_cube.p1.x + text_length;
	  // A cursor starting beyond the right edge is not drawn.
	  if (x > extent_cube.p2.x)
	    break;
        }

	// The bar is drawn 2 px thick and solid, and clipped to the right edge of the box.
	if (2 != ((WelvirioScreen) scr).curr_thickness)
	  WelvirioXDraw.scSetGCThickness (scr, 2);

        if (((WelvirioScreen) scr).curr_line_type != WelvirioLineType.SOLID)
	    WelvirioXDraw.scSetGCLineType (scr, WelvirioLineType.SOLID);
        WelvirioXDraw.scChangeLineAttributes (scr);
	WelvirioXDraw.DrawLine (scr, (float) (x + shadow_x_offset), (float) (y + shadow_y_offset),
			   (float) (((x + width) < extent_cube.p2.x ? (x + width) : extent_cube.p2.x)
				    + shadow_x_offset),
			   (float) (y + shadow_y_offset),
			   0, true);

	break;

      default:
	WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
	break;
      }

      if (extent_cube != null)
      {
	WelvirioUtil.FreeCacheObject (extent_cube, WelvirioCacheObjectType.CUBE);
	extent_cube = null;
      }

      if (fill_gradient)
      {
	// On the native path the gradient brush becomes the screen's current brush and the brush it
	// replaces is disposed. On the clip path the gathered glyph clip is filled with the gradient,
	// and the clip is reset either way.
	if (use_native_gradient)
        {
	  if (gradient_brush != null)
          {
	    ((WelvirioScreen) scr).supress_brush_set = false;
	    Brush current_brush = ((WelvirioScreen) scr).curr_brush;
	    ((WelvirioScreen) scr).curr_brush = gradient_brush;
	    current_brush.Dispose ();
          }
	  WelvirioXGradient.ResetClip (scr, draw_after, true);
        }
	else
        {
	  WelvirioXGradient.SetClipToObject (scr, object_cs);
	  WelvirioXGradient.GradientFill (scr, object_cs, null, true, 0, 0, 0, 0, win_anti_aliasing);
	  WelvirioXGradient.ResetClip (scr, draw_after, true);
        }
      }

      return 0;
    }

    /// <summary>
    /// x and y give the baseline start of the run; subtracting the ascent turns y into the top
    /// edge. GDI+ DrawString is used with the screen's current brush when graphics_draw_string or
    /// printing is set. Otherwise GDI TextRenderer draws in curr_color at an integer point, with
    /// negatives floored so -0.5 becomes -1 rather than 0.
    /// </summary>
    [DebuggerHidden]
    internal static void DrawChars (WelvirioObject scr, WelvirioObject real_font, Graphics graphics,
				    char[] array, int offset, int length, float x, float y)
    {
      System.Drawing.Font win_font = ((WelvirioFont) real_font).font_object;

      String text_string = new String (array, offset, length);

      y -= ((WelvirioFont) real_font).ascent;

      if (WelvirioGlobal.graphics_draw_string || WelvirioGlobal.printing)
	graphics.DrawString (text_string, win_font, WelvirioXScreen.scCurrBrushSet (scr), x, y);
      else
	TextRenderer.DrawText (graphics, text_string, win_font,
			       new Point (x >= 0 ? (int) x : (int) Math.Floor (x),
					  y >= 0 ? (int) y : (int) Math.Floor (y)), ((WelvirioScreen) scr).curr_color);
    }

    /// <summary>
    /// Draws the text's box, filled and/or outlined by fill_type bits 1 and 0. The box is inset
    /// from the bounds by half the edge width and by the shadow margin. Bounds 0..100 with edge
    /// width 3 and shadow (3, -5) give an inset of 2 + 5 = 7, so the box starts at 7 and is 86
    /// wide.
    /// </summary>
    [DebuggerHidden]
    internal static void txDrawBox (WelvirioObject object_cs, bool draw_shadow)
    {
      WelvirioObject scr = ((WelvirioViewport) ((WelvirioViewported) object_cs).viewport).screen;
      WelvirioObject box_attr	= ((WelvirioText) object_cs).box_attr;
      WelvirioObject shadow;
      WelvirioObject full_color, edge_color;

      WelvirioCube extent_cube = ((WelvirioDrawable) object_cs).bounds;

      int line_width = 1;
      if (((int) ((WelvirioDDataPoint) ((WelvirioBoxAttr) box_attr).fill_type_obj).xf_value & (1 << 0)) != 0)
      {
	line_width = (int) ((WelvirioDDataPoint) ((WelvirioBoxAttr) box_attr).line_width_obj).xf_value;
	// Widths above 1 are raised by one before halving, so odd widths round up: 3 gives 2 and 2
	// gives 1. Width 1 or less halves to 0.
	if (line_width > 1)
	  line_width ++;
	else
	  line_width = 1;
      }
      else
	line_width = 1;

      line_width /= 2;

      // add is zero or negative, so adding 2 × add shrinks the size and subtracting it moves the
      // origin inward.
      int add = - line_width;

      if ((shadow = ((WelvirioDrawable) object_cs).rendering_attr) != null)
	add -= (int) (((((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x
		       >= 0) ?
		      ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x
		      : -((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x)
	    >
	    (((((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y
	       >= 0) ?
	      ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y
	      : -((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y))
	     ?
	     (((((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x
		>= 0) ?
	       ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x
	       : -((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x))
	      :
	      ((((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y
		>= 0) ?
	       ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y
	       : -((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y)
	     );

      float width  = (int) (extent_cube.p2.x - extent_cube.p1.x) + 2 * add;
      float height = (int) (extent_cube.p2.y - extent_cube.p1.y) + 2 * add;

      // A box fully consumed by the inset is not drawn.
      if (width <= 0 || height <= 0)
	return;

      int shadow_x_offset, shadow_y_offset;
      // In the shadow pass the fill and edge both use the shadow colour and are moved by the
      // shadow offset, with y negated as in txDraw.
      if (draw_shadow)
      {
	full_color = ((WelvirioRenderingAttr) shadow).shadow_color_obj;
	edge_color = full_color;
	shadow_x_offset = (int) ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.x;
	shadow_y_offset = -(int) ((WelvirioGDataPoint) ((WelvirioRenderingAttr) shadow).shadow_offset_obj).xf_value.y;
      }
      else
      {
	full_color = ((WelvirioBoxAttr) box_attr).fill_color_obj;
	edge_color = ((WelvirioBoxAttr) box_attr).edge_color_obj;
	shadow_x_offset = 0;
	shadow_y_offset = 0;
      }

      float x = (float)extent_cube.p1.x - add + shadow_x_offset;
      float y = (float)extent_cube.p1.y - add + shadow_y_offset;

      int fill_type = (int) ((WelvirioDDataPoint) ((WelvirioBoxAttr) box_attr).fill_type_obj).xf_value;
      if ((fill_type & (1 << 1)) != 0)
      {
	WelvirioXScreen.scChangeColor (scr, full_color, 1.0, object_cs);
	WelvirioXDraw.DrawRect (scr, x, y, width, height, 1, true);
      }

      if ((fill_type & (1 << 0)) != 0)
      {
	int line_width2 = (int) ((WelvirioDDataPoint) ((WelvirioBoxAttr) box_attr).line_width_obj).xf_value;
	if (line_width2 > 0)
        {
	  WelvirioXScreen.scChangeColor (scr, edge_color, 1.0, object_cs);

	  if (line_width2 != ((WelvirioScreen) scr).curr_thickness)
	    WelvirioXDraw.scSetGCThickness (scr, line_width2);

	  if ((int) ((WelvirioDDataPoint) ((WelvirioBoxAttr) box_attr).line_type_obj).xf_value != ((WelvirioScreen) scr).curr_line_type)
	    WelvirioXDraw.scSetGCLineType (scr, (int) ((WelvirioDDataPoint) ((WelvirioBoxAttr) box_attr).line_type_obj).xf_value);

	  WelvirioXDraw.scChangeLineAttributes (scr);

	  // The outline rectangle is one pixel larger on each dimension than the filled one.
	  WelvirioXDraw.DrawRect (scr, x, y, width + 1, height + 1, 0, true);
        }
      }
    }

    /// <summary>
    /// Returns the index where the line after the one at start (of the given length) begins, or -1
    /// when none is left. Start -1 with length 0 asks for the first line: 0, or -1 for an empty
    /// string. For "ab\ncd", a line at 0 of length 2 gives 3. A final terminator does not start an
    /// extra empty line, but "ab\n\ncd" has an empty line at 3.
    /// </summary>
    [DebuggerHidden]
    internal static int GetNextLineStart (string text_string, int start, int length)
    {
      int newstart;

      if (text_string == null)
	return (-1);

      if (start == -1 && length == 0)
      {
	if (text_string.Length != 0)
	  return (0);
	else
	  return (-1);
      }

      newstart = start + length + 1;	//skip over the line terminator.

      if (newstart >= text_string.Length)
	return (-1);

      char newline = text_string [newstart];

      // If the skip lands on the LF of a CR-LF pair, one more character is skipped. A string
      // ending right there has no further line.
      if (newline == '\n' && text_string [newstart - 1] == '\r')
      {
	newstart ++;
	if (newstart == text_string.Length)
	  return (-1);
      }

      return (newstart);
    }

    /// <summary>
    /// Counts characters from start up to the line terminator, or to the end of the string. A lone
    /// CR or LF is excluded, but for CR-LF the count includes the CR. So "ab\r\ncd" from 0 gives 3,
    /// which is why the drawing code trims a trailing CR.
    /// </summary>
    [DebuggerHidden]
    internal static int GetLineLength (string text_string, int start)
    {
      int i;

      for (i = start; i < text_string.Length; i ++)
      {
	char c = text_string [i];
	if (c == '\n' || c == '\r')        //line terminator
	{
	  if (c == '\r' && i + 1 < text_string.Length && text_string [i + 1] == '\n')
	    i ++;

	  return (i - start);
	}
      }

      return (text_string.Length - start);
    }

    /// <summary>
    /// Walks lines from the top and returns the start index of the line numbered line_index,
    /// counting from 0, or -1 past the last line. A negative index never matches, so the walk runs
    /// to the end and returns -1.
    /// </summary>
    [DebuggerHidden]
    internal static int GetLineStart (string text_string, int line_index)
    {
      int i, start = -1;
      int length = 0;

      for (i = 0; ; i ++)
      {
	start = GetNextLineStart (text_string, start, length);
	if (start == -1)
	  return (-1);

	if (i == line_index)
	  break;

	length = GetLineLength (text_string, start);
      }

      return (start);
    }

    /// <summary>
    /// Returns a cached point holding the longest line length in characters (x) and the line count
    /// (y). The caller must free it. Null or empty text gives (0, 0); "ab\ncde" gives (3, 2);
    /// "ab\r\ncd" gives x 3 because the CR is counted.
    /// </summary>
    [DebuggerHidden]
    internal static WelvirioJPoint GetTextDimension (string text_string)
    {
      int start = -1;
      int length = 0;
      int max_length = 0;
      int line_count;

      for (line_count = 0; ; line_count ++)
      {
	start = GetNextLineStart (text_string, start, length);
	if (start == -1)
        {
	  WelvirioJPoint dimen = (WelvirioJPoint) WelvirioUtil.GetCacheObject (WelvirioCacheObjectType.POINT2I);

	  dimen.x = max_length;
	  dimen.y = line_count;
	  return (dimen);
        }

	length = GetLineLength (text_string, start);
	if (length > max_length)
	  max_length = length;
      }
    }

    /// <summary>
    /// Converts a pick point into a (column, line) cursor for editable text and returns whether a
    /// position was computed. An object without display setup gets (0, 0) and false; empty text
    /// gets (0, 0) and true.
    /// </summary>
    [DebuggerHidden]
    internal static bool txXfPickToCursorPos (WelvirioObject object_cs, WelvirioPoint pick, WelvirioPoint cursor_index)
    {
      WelvirioObject scr;
      WelvirioObject real_font, font1_obj;
      WelvirioCube box;
      WelvirioPoint point1;
      int char_width, char_height, line_start, line_length;
      int text_start_x, text_start_y;

      String text_cs;

      if (!object_cs.display_setup_done)
      {
	cursor_index.x = 0;
	cursor_index.y = 0;

	return false;
      }

      text_cs = ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioText) object_cs).text_data_obj).data_obj).xf_value;

      if (text_cs == null || text_cs.Length == 0)
      {
	cursor_index.x = 0;
	cursor_index.y = 0;

	return true;
      }

      scr = ((WelvirioViewport) ((WelvirioViewported) object_cs).viewport).screen;

      box = ((WelvirioDrawable) object_cs).bounds;

      point1 = (WelvirioPoint) WelvirioUtil.GetCacheObject (WelvirioCacheObjectType.POINT3D);
      point1.z = 0;

      point1.x = pick.x;
      // The pick is clamped into the bounds and made relative to the top-left corner, so picks
      // outside the box land on the nearest edge.
      if (point1.x <= box.p1.x)
	point1.x = box.p1.x;
      else if (point1.x > box.p2.x)
	point1.x = box.p2.x;

      point1.x -= box.p1.x;

      point1.y = pick.y;
      if (point1.y <= box.p1.y)
	point1.y = box.p1.y;
      else if (point1.y > box.p2.y)
	point1.y = box.p2.y;

      point1.y -= box.p1.y;

      // Without a font no position can be computed. The cached point is released before returning
      // false.
      real_font = ((WelvirioText) object_cs).used_font;
      if (real_font == null)
      {
	if (point1 != null)
        {
	  WelvirioUtil.FreeCacheObject (point1, WelvirioCacheObjectType.POINT3D);
	  point1 = null;
        }

	return false;
      }

      real_font = (((WelvirioFont) real_font).real_font != null) ?
	((WelvirioFont) real_font).real_font : foLoad (real_font, scr);

      char_width = ((WelvirioFont) real_font).width;
      char_height = ((WelvirioFont) real_font).height;

      font1_obj    = ((WelvirioText) object_cs).text_start_obj;
      text_start_x = (int) ((WelvirioGDataPoint) font1_obj).xf_value.x;
      text_start_y = (int) ((WelvirioGDataPoint) font1_obj).xf_value.y;

      // The row comes from truncating y / row height and adding the first visible line. It is not
      // checked against the line count.
      cursor_index.y = text_start_y + (int) (point1.y / char_height);

      if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) scr).anti_aliasing == 0)
	cursor_index.x = text_start_x + (int) (point1.x / char_width);
      else
      {
	line_start = GetLineStart (text_cs, (int) cursor_index.y);
	// A row past the last line gives column 0.
	if (line_start == -1)
	  cursor_index.x = 0;
	else
        {
	  line_length = GetLineLength (text_cs, line_start);

	  int chars_draw_count;
	  int text_length_count;

	  // Measures growing prefixes from the scroll column until one is wider than the pick's x, so
	  // the cursor lands before that character. Widths 8, 16 and 24 with x 20 give scroll column +
	  // 2. A pick past the line end gives the line length.
	  for (chars_draw_count = 1; chars_draw_count <= line_length - text_start_x; chars_draw_count ++)
          {
	    WelvirioCS.GetChars (text_cs, line_start + text_start_x, chars_draw_count, ((WelvirioText) object_cs).char_array, 0);
	    text_length_count = WelvirioQueryStringExtent (scr, real_font, ((WelvirioText) object_cs).char_array, 0, chars_draw_count);
	    if (text_length_count > point1.x)
	      break;
          }

	  cursor_index.x = text_start_x + (chars_draw_count - 1);
        }
      }

      if (point1 != null)
      {
	WelvirioUtil.FreeCacheObject (point1, WelvirioCacheObjectType.POINT3D);
	point1 = null;
      }

      return (true);
    }

    /// <summary>
    /// Moves the horizontal scroll column of editable text so the cursor column is visible, in
    /// steps of half the visible cells clamped to 1..10. Thirty visible cells give a step of 10.
    /// The vertical start line is never changed, and the start point is only written back when the
    /// column moves.
    /// </summary>
    [DebuggerHidden]
    internal static void txMakeCursorVisible (WelvirioObject object_cs)
    {
      WelvirioCube box;
      WelvirioObject real_font, text_obj, text_start_obj, cursor_pos_obj;

      box = ((WelvirioDrawable) object_cs).bounds;
      real_font = ((WelvirioText) object_cs).used_font;

      if (real_font == null)
	return;

      real_font = ((WelvirioFont) real_font).real_font != null ? ((WelvirioFont) real_font).real_font
	: foLoad (real_font, ((WelvirioViewport) ((WelvirioViewported) object_cs).viewport).screen);

      int text_char_width = ((WelvirioFont) real_font).width;

      text_start_obj       = ((WelvirioDataPoint) ((WelvirioText) object_cs).text_start_obj).data_obj;
      int text_start_index = (int) ((WelvirioGDataValue) text_start_obj).value.x;
      int text_start_line  = (int) ((WelvirioGDataValue) text_start_obj).value.y;

      cursor_pos_obj         = ((WelvirioText) object_cs).cursor_pos_obj;
      int cursor_pos_index = (int) ((WelvirioGDataValue) ((WelvirioDataPoint) cursor_pos_obj).data_obj).value.x;

      text_obj = ((WelvirioDataPoint) ((WelvirioText) object_cs).text_data_obj).data_obj;

      int line_length;
      int draw_region_width;
      int text_chars_in_region;
      String text_string = ((WelvirioSDataValue) text_obj).value;

      line_length = text_string.Length;
      draw_region_width  = (int) (box.p2.x - box.p1.x) + 1;
      text_chars_in_region = draw_region_width/text_char_width;
      text_chars_in_region = 1 > text_chars_in_region ? 1 : text_chars_in_region;

      // The bounds check uses the whole string length, not the length of the cursor's line. A
      // cursor outside 0..length leaves the scroll unchanged.
      if (cursor_pos_index < 0 || cursor_pos_index > line_length)
	return;

      int page_size = text_chars_in_region/2;
      if (page_size < 1)
	page_size = 1;
      else if (page_size > 10)
	page_size = 10;

      // First scrolls left by whole steps until the start is at or before the cursor, then clamps
      // at 0.
      while (text_start_index > cursor_pos_index)
	text_start_index -= page_size;

      text_start_index = 0 > text_start_index ? 0 : text_start_index;

      WelvirioObject screen = ((WelvirioViewport) ((WelvirioViewported) object_cs).viewport).screen;
      if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) screen).anti_aliasing == 0)
      {
	// Monospaced: scrolls right until the cursor is within the last visible cell. Cursor 45 with
	// 30 cells and step 10 goes 0, 10, 20 and stops at 20.
	while (cursor_pos_index - text_start_index > text_chars_in_region - 1)
	  text_start_index += page_size;
      }
      else
      {
	while (true)
	{
	  // Proportional: scrolling stops once the start is within one step of the cursor, or when the
	  // text from start to cursor plus half a character fits the box width.
	  if (text_start_index + page_size > cursor_pos_index)
	    break;

	  WelvirioCS.GetChars (text_string, text_start_index, cursor_pos_index - text_start_index,
			  ((WelvirioText) object_cs).char_array, 0);

	  if (WelvirioQueryStringExtent (screen, real_font, ((WelvirioText) object_cs).char_array, 0,
				    cursor_pos_index - text_start_index) + (text_char_width/2)
	      <= draw_region_width)
	    break;

	  text_start_index += page_size;
        }
      }

      if (text_start_index != ((WelvirioGDataValue) text_start_obj).value.x ||
	  text_start_line != ((WelvirioGDataValue) text_start_obj).value.y)
      {
	((WelvirioGDataValue) text_start_obj).value.x = text_start_index;
	((WelvirioGDataValue) text_start_obj).value.y = text_start_line;	    //no vertical motion.
	text_start_obj.obChangeUntilGen (null, object_cs);
	WelvirioMessage.msDISetup (((WelvirioText) object_cs).text_start_obj);
      }
    }

    /// <summary>
    /// Makes a font current on the screen. Regular and vector streams resolve the real font,
    /// loading it if needed, and record it as current_real_font, which txDraw compares against.
    /// PostScript output uses the descriptor's own PostScript name if non-empty, else the real
    /// font's derived one, with full_name and pixel_size. The PostScript branch does not load the
    /// font, so it expects the descriptor to be attached already, as txDraw ensures.
    /// </summary>
    [DebuggerHidden]
    internal static void scSetFont (WelvirioObject scr, WelvirioObject font)
    {
      WelvirioObject real_font;

      switch (((WelvirioScreen) scr).stream_type)
      {
      case (int) WelvirioStreamType.REGULAR_STREAM:
      case (int) WelvirioStreamType.VECTOR_STREAM:
	real_font = ((WelvirioFont) font).real_font != null ? ((WelvirioFont) font).real_font : foLoad (font, scr);

	if (real_font != ((WelvirioScreen) scr).current_real_font)
	  ((WelvirioScreen) scr).current_real_font = real_font;
	break;

      case (int) WelvirioStreamType.PS_STREAM:
      {
	real_font = ((WelvirioFont) font).real_font;
	String ps_name = ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioFont) font).ps_name_obj).data_obj).xf_value;
	if (ps_name == null || ps_name.Length == 0)
	  ps_name = ((WelvirioFont) real_font).ps_name;

	WelvirioPostScript.PSSetFont (((WelvirioScreen) scr).ps_draw,
				 ((WelvirioFont) font).full_name,
				 ps_name,
				 ((WelvirioFont) real_font).pixel_size);
	break;
      }

      default:
	WelvirioGlobal.ErrorHandler ("Invalid default case.", WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
	break;
      }
    }

    /// <summary>
    /// Returns the pixel width of the widest line, measuring each line from char_array at the
    /// line's start index in the string. Empty or null text gives 0. The line counter is not
    /// returned.
    /// </summary>
    [DebuggerHidden]
    internal static int QueryTextExtent (WelvirioObject object_cs, WelvirioObject real_font)
    {
      int line_length = 0, new_line_length;
      int start, line;

      int max_line_length = 0;

      start = -1;
      line = 0;

      String text_string = ((WelvirioSDataValue) ((WelvirioDataPoint) ((WelvirioText) object_cs).text_data_obj).data_obj).xf_value;

      WelvirioObject screen = ((WelvirioViewport) ((WelvirioViewported) object_cs).viewport).screen;

      while (true)
      {
	start = GetNextLineStart (text_string, start, line_length);
	if (start == -1)
	  break;

	line_length = GetLineLength (text_string, start);
	new_line_length = WelvirioQueryStringExtent (screen, real_font, ((WelvirioText) object_cs).char_array, start, line_length);
	if (new_line_length > max_line_length)
	  max_line_length = new_line_length;
	++ line;
      }

      return (max_line_length);
    }

    /// <summary>
    /// Picks a font descriptor from the table's two-level array, indexed first by type and then by
    /// size. Set-up objects use the screen's fonttable, evaluated values and its declared counts.
    /// Others use fonttable_hint, raw values, and limits taken from the array sizes, with sizes
    /// from row 0. Both indices are clamped, so size 7 with 5 sizes becomes 4 and a negative value
    /// becomes 0.
    /// </summary>
    [DebuggerHidden]
    internal static WelvirioObject txGetFontObj (WelvirioObject viewport, WelvirioObject text_obj)
    {
      WelvirioObject fonttable;
      int size_index;
      int type_index;

      if (text_obj.is_setup && text_obj.display_setup_done)
      {
	fonttable = ((WelvirioScreen) ((WelvirioViewport) ((WelvirioViewported) text_obj).viewport).screen).fonttable;

	size_index  = (int) ((WelvirioDDataPoint) ((WelvirioText) text_obj).font_size_obj).xf_value;
	type_index  = (int) ((WelvirioDDataPoint) ((WelvirioText) text_obj).font_type_obj).xf_value;

	if (size_index <= 0)
	  size_index = 0;
	else if (size_index > ((WelvirioFontTable) fonttable).num_font_sizes - 1)
	  size_index = ((WelvirioFontTable) fonttable).num_font_sizes - 1;

	if (type_index <= 0)
	  type_index = 0;
	else if (type_index > ((WelvirioFontTable) fonttable).num_font_types - 1)
	  type_index = ((WelvirioFontTable) fonttable).num_font_types - 1;
      }
      else
      {
	fonttable = ((WelvirioScreen) ((WelvirioViewport) viewport).screen).fonttable_hint;
	if (fonttable == null)
        {
	  // A viewport without a hint table cannot resolve fonts before setup. The error is reported
	  // as fatal and null is returned.
	  WelvirioGlobal.ErrorHandler ("This viewport must have non-default font table.",
				  WelvirioErrorSeverityConstant.SEVERITY_FATAL, null);
	  return null;
        }

	size_index = (int) ((WelvirioDDataValue) ((WelvirioDataPoint) ((WelvirioText) text_obj).font_size_obj).data_obj).value;

	if (size_index <= 0)
	  size_index = 0;
	else if (size_index > ((WelvirioDynArray) ((WelvirioDynArray) ((WelvirioFontTable) fonttable).font_array).array[0]).size - 1)
	  size_index = ((WelvirioDynArray) ((WelvirioDynArray) ((WelvirioFontTable) fonttable).font_array).array[0]).size - 1;

	type_index = (int) ((WelvirioDDataValue) ((WelvirioDataPoint) ((WelvirioText) text_obj).font_type_obj).data_obj).value;

	if (type_index <= 0)
	  type_index = 0;
	else if (type_index > ((WelvirioDynArray) ((WelvirioFontTable) fonttable).font_array).size - 1)
	  type_index = ((WelvirioDynArray) ((WelvirioFontTable) fonttable).font_array).size - 1;
      }

      return (WelvirioObject) (((WelvirioDynArray) ((WelvirioDynArray) ((WelvirioFontTable) fonttable).font_array).array[type_index])).array[size_index];
    }

    /// <summary>
    /// Advance of one character: the fixed cell width for monospaced fonts without anti-aliasing,
    /// otherwise the measured width of that single character. txDraw uses it to step UP and DOWN
    /// text.
    /// </summary>
    [DebuggerHidden]
    internal static int foGetCharWidth (WelvirioObject screen, WelvirioObject real_font, WelvirioObject text_obj, int char_index)
    {
      if (((WelvirioFont) real_font).is_monospaced && ((WelvirioScreen) screen).anti_aliasing == 0)
	return (((WelvirioFont) real_font).width);
      else
	return (WelvirioQueryStringExtent (screen, real_font, ((WelvirioText) text_obj).char_array, char_index, 1));
    }

    /// <summary>
    /// Measures a run with the same renderer choice as DrawChars, so measured widths match what is
    /// drawn. GDI+ widths are truncated to int; TextRenderer already returns whole pixels.
    /// </summary>
    [DebuggerHidden]
    internal static int WelvirioQueryStringExtent (WelvirioObject screen, WelvirioObject real_font, char[] char_array, int offset, int length)
    {
      System.Drawing.Font win_font = ((WelvirioFont) real_font).font_object;
      if (txGraphics == null)
	SetTextGraphics ();

      string text_string = new String (char_array, offset, length);

      if (WelvirioGlobal.graphics_draw_string || WelvirioGlobal.printing)
	return (int) txGraphics.MeasureString (text_string, win_font).Width;
      else
	return TextRenderer.MeasureText (txGraphics, text_string, win_font).Width;
    }

    /// <summary>
    /// Like WelvirioQueryStringExtent but for a string and a raw GDI+ font. The GDI+ width is
    /// rounded half away from zero rather than truncated. It supplies the "W" cell width and the
    /// cursor width.
    /// </summary>
    [DebuggerHidden]
    internal static int GOfoQueryCharWidth (System.Drawing.Font font, string string_cs)
    {
      if (txGraphics == null)
	SetTextGraphics ();

      if (WelvirioGlobal.graphics_draw_string || WelvirioGlobal.printing)
      {
	float width_f = txGraphics.MeasureString (string_cs, font).Width;
	return (width_f >= 0) ? (int) (width_f + 0.5) : (int) (width_f - 0.5);
      }
      else
	return TextRenderer.MeasureText (txGraphics, string_cs, font).Width;
    }

    /// <summary>
    /// Creates the shared measuring surface once, from the desktop window (handle zero), with the
    /// system default text rendering hint. Later calls leave it unchanged.
    /// </summary>
    [DebuggerHidden]
    internal static void SetTextGraphics ()
    {
      if (txGraphics != null)
	return;

      txGraphics = Graphics.FromHwnd (IntPtr.Zero);
      txGraphics.TextRenderingHint = TextRenderingHint.SystemDefault;
    }

  } // End WelvirioXText
} // End namespace mivemex
