using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MiveMex
{
	internal class WelvirioXDraw
	{
		// Draw modes (0 edge, 1 fill, 2 clip path), and the PostScript line cap and join codes.
		internal const int DRAW = 0, FILL = 1, CLIP = 2, DRAW_LINE = 0, DRAW_FILL = 1;
		internal const int NOT_LAST = 0, BUTT_CAP = 1, PROJECTING_CAP = 2, MITER_JOIN = 0, ROUND_JOIN = 1, BEVEL_JOIN = 2;
		/// <summary>
		/// Capacity of x_points_buf and y_points_buf; AdjustPointArraySizeFunc sets it together
		/// with the arrays, so both buffers have this length.
		/// </summary>
		internal static int points_buf_size=0;
		internal static int points_buf_curr_size=0;
		internal static float[] x_points_buf=null;
		internal static float[] y_points_buf=null;
		/// <summary>
		/// Scratch PointF array for pyDraw's 2D path. It comes from WelvirioUtil.NewCSPointArray
		/// and may be swapped for a longer copy while an edge is drawn. It is returned with
		/// FreeCSPointArray and reset to null before pyDraw draws arrows or recurses.
		/// </summary>
		internal static PointF[] cs_ptf_array=null;
		/// <summary>
		/// Four-vertex scratch buffer that DrawDiamond overwrites on each call; GDI+ receives the
		/// whole array, so its length must stay 4.
		/// </summary>
		internal static PointF[] pt_array_x =new PointF[4];

		/// <summary>
		/// Reallocates the shared x/y float buffers to hold at least size entries. With keep_size
		/// zero the size is rounded up to a multiple of 256, otherwise to a multiple of 1024, and
		/// the first keep_size values of the old buffers are copied across.
		/// </summary>
		internal static void AdjustPointArraySizeFunc(int size, int keep_size)
		{
			int chunk_size=(keep_size==0) ? 256 : 1024;
			// Rounds up to the chunk: size 300 with chunk 256 gives ((299/256)+1)*256 = 512, and
			// size 256 gives exactly 256. If that is less than twice the current capacity the
			// capacity is doubled instead, so with a capacity of 400 the 512 becomes 800, because
			// 512/400 is 1 in integer division.
			int new_size=((size-1)/chunk_size+1)*chunk_size;

			//at least double the size to avoid frequent reallocation
			if( points_buf_size != 0 && new_size/points_buf_size < 2 )
				new_size=points_buf_size*2;

			points_buf_size=new_size;
  
			// The old arrays are held only when values must survive; with keep_size zero the
			// previous contents are dropped.
			float[] oldx=null, oldy=null;
			if (keep_size != 0) {
				oldx=x_points_buf;
				oldy=y_points_buf;
			}

			//create new arrays
			x_points_buf=new float[points_buf_size];
			y_points_buf=new float[points_buf_size];   

			//copy old arrays
			if (keep_size != 0) {
				Array.Copy(oldx, x_points_buf, keep_size);  
				Array.Copy(oldy, y_points_buf, keep_size);  
			}
		}
		
		/// <summary>
		/// Reports whether a bounding box cannot be expressed in int pixel coordinates. It is true
		/// when the origin lies outside the open int range, or when the inclusive width or height
		/// (p2 - p1 + 1) is not strictly between 0 and int.MaxValue. For example p1.x = 10 and p2.x
		/// = 9 give width 0, so the box counts as too big.
		/// </summary>
		internal static bool obBoxTooBig(WelvirioCube bounding_box)
		{
			double box_x=bounding_box.p1.x;
			double box_y=bounding_box.p1.y;
			double box_width=bounding_box.p2.x-bounding_box.p1.x+1.0;
			double box_height=bounding_box.p2.y-bounding_box.p1.y+1.0;

			return !(box_x > int.MinValue && box_x < int.MaxValue &&
				box_y > int.MinValue && box_y < int.MaxValue &&
				box_width > 0.0 && box_width < int.MaxValue &&
				box_height > 0.0 && box_height < int.MaxValue);
		}
		
		//This marker includes all line and fill marker types. Markers with only an edge
		//or a fill draw their corresponding part only.
		internal static int ptDraw(WelvirioObject object_cs, WelvirioMessage msg)
		{
			// Draws one point marker whose draw_type bits each add a shape: 4, 16 and 128 are
			// filled square, circle and diamond, 2, 8 and 64 their outlines, 1 a cross of two
			// lines and 32 a small central dot. Fill shapes are drawn first, then outline shapes
			// in solid 1-pixel lines over them. Sizes below 1 draw nothing, and the return value
			// is 1 on both exits.
			WelvirioObject scr=((WelvirioViewport)((WelvirioViewported)object_cs).viewport).screen;
			WelvirioObject color, fill_color;
			WelvirioPoint point;
			float half_size, diameter, x, y;
			// The size is truncated to int, so a size of 0.9 stops here.
			int size=(int)((WelvirioDDataPoint)((WelvirioMarker)object_cs).size_obj).xf_value;
			if(size<1) return 1;

			int xoffset, yoffset;

			// In a shadow pass the edge and the fill both use the shadow color, and every shape is
			// shifted by the shadow offset with its y component negated.
			bool is_shadow=((WelvirioBaseDrawMessage)msg).shadow;
			if(!is_shadow) 
			{
				color=((WelvirioMarker)object_cs).edge_color_obj;
				fill_color=((WelvirioMarker)object_cs).fill_color_obj;
				xoffset=0;
				yoffset=0;
			}
			else 
			{
				WelvirioObject attrs=((WelvirioDrawable)object_cs).rendering_attr;
				color=((WelvirioRenderingAttr)attrs).shadow_color_obj;
				fill_color=color;
				xoffset=(int)((WelvirioGDataPoint)((WelvirioRenderingAttr)attrs).shadow_offset_obj).xf_value.x;
				yoffset=-(int)((WelvirioGDataPoint)((WelvirioRenderingAttr)attrs).shadow_offset_obj).xf_value.y;
			}

			int draw_type=(int)((WelvirioDDataPoint)((WelvirioMarker)object_cs).draw_type_obj).xf_value;
			point=((WelvirioGDataPoint)((WelvirioMarker)object_cs).pdata_obj).xf_value;

			byte anti_aliasing=((WelvirioScreen)scr).anti_aliasing;
			// Screen anti-aliasing 0 turns smoothing off and any other value turns it on. The mode
			// already applied is cached on the screen, so SmoothingMode is only assigned when it
			// changes or has never been set.
			if(((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing!=0) ||
				!((WelvirioScreen)scr).curr_anti_aliasing_set) 
			{
				((WelvirioScreen)scr).curr_anti_aliasing_set=true;
				((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing!=0);
				((WelvirioScreen)scr).drawable.SmoothingMode=
					(anti_aliasing!=0) ? SmoothingMode.HighQuality : SmoothingMode.None;
			}

			// Only anti-aliasing mode 2 keeps the fractional half: size 5 gives 2.5 there and 2 in
			// the other modes, where integer division applies.
			if(anti_aliasing==2) half_size=size/2.0f;
			else half_size=size/2; 
          
			x=(float)point.x+xoffset;
			y=(float)point.y+yoffset;

			// With no gradient (low byte of grad_type 0) or in a shadow pass, and with a full fill
			// amount, the fill shapes are painted in the plain fill color. Otherwise a partial or
			// gradient fill goes through WelvirioXGradient, and shadow passes with a partial fill
			// draw no fill at all. A missing rendering_attr means fill amount 1 and no gradient.
			if((draw_type&(4|16|128))!=0) 
			{
				double fill_amount= (((WelvirioDrawable)object_cs).rendering_attr != null) ?
					((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).fill_amount_obj).xf_value : 1.0;

				int hints2=(((WelvirioDrawable)object_cs).rendering_attr != null) ?
					(int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).grad_type_obj).xf_value : 0;

				hints2&=0xff;

				if((hints2==0 || is_shadow) && fill_amount >= 1.0)
				{
					WelvirioXScreen.scChangeColor(scr, fill_color, 1.0, object_cs);

					if((draw_type&4)!=0)
						DrawRect(scr, x-half_size, y-half_size, size, size, 1, true);
				    
					if((draw_type&16)!=0)
						DrawCircle(scr, x-half_size, y-half_size, size, 1);
				    
					// When the diamond outline bit 64 is also set, the filled diamond is drawn
					// with smoothing suppressed; the outline drawn later uses the screen's mode.
					if((draw_type&128)!=0)   
						DrawDiamond(scr,  x,  y, half_size, half_size, 
									1, (draw_type&64)!=0);
				}
				else if(fill_amount > 0 && !is_shadow)
				{
					int background;
					// Picks a code for the gradient routines by shape, checking the circle bit
					// first, then the diamond, and otherwise using the square; the codes are
					// passed through unchanged.
					if((draw_type&16)!=0)  background=99;
					else if((draw_type&128)!=0) background=100;
					else background=98;

					//init_clip must be called before call to gradient_fill to set (possibly
					//offset) clip box for blended colors
					bool no_screen_set=msg.type==38 &&
						((WelvirioDrawMessage)msg).no_screen_set;
					// The single-pass GradientFill with a rectangle origin and size is used only
					// when all of these hold: a full fill amount, native gradients enabled,
					// gradient type 2 to 5, 8 or 9 (or 10 and 11 when is_mono_real is false), and
					// a stream type other than 2. Every other case builds a clip from the marker
					// shape with DrawClip and calls SetClipToObject before GradientFill. Both
					// paths are bracketed by InitClip and ResetClip.
					if(fill_amount>=1.0 && WelvirioGlobal.native_gradient && 
					   ((hints2>=2 && hints2<=5) || 
						hints2==8 || hints2==9 || 
						 (!WelvirioGlobal.is_mono_real && hints2>=10 && hints2<=11)) &&
					   ((WelvirioScreen)scr).stream_type!=2) 
					{ //can't set clip in PostScript
						WelvirioXGradient.InitClip(scr, object_cs, no_screen_set);
						WelvirioXGradient.GradientFill(scr, object_cs, 
													  null, false, x - half_size, 
													  y - half_size, size, background, 
													  anti_aliasing);
						WelvirioXGradient.ResetClip(scr,  no_screen_set, true);
					} 
					else
					{
						WelvirioXGradient.InitClip(scr, object_cs, no_screen_set);
						WelvirioXGradient.DrawClip(scr, object_cs, 
                            null, null, size, x, y, 
                            null, background, 0, anti_aliasing);
						WelvirioXGradient.SetClipToObject(scr, object_cs);
						WelvirioXGradient.GradientFill(scr, object_cs, 
                          null, true, 0, 0, 0, 0, anti_aliasing);
						WelvirioXGradient.ResetClip(scr, no_screen_set, true);    
					}
				}
			} 
	  
			// Any bit outside 4, 16 and 128 means an outline shape, so the edge color and a solid
			// 1-pixel pen are set once here for all of them. scChangeLineAttributes applies the
			// change only if the thickness or line type was altered.
			if((draw_type&~(4|16|128)) != 0) 
			{
				WelvirioXScreen.scChangeColor(scr, color, 1.0, object_cs);
		
				if(1 != ((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, 1);
				if(((WelvirioScreen)scr).curr_line_type!=0) scSetGCLineType(scr, 0);
				scChangeLineAttributes(scr);
			}
	  
			if((draw_type & 2) != 0)
				DrawRect(scr, x-half_size, y-half_size, size, size, 0, false);

			if((draw_type & 1) != 0) 
			{
				// The value is truncated before conversion, so the right and lower arms reach
				// (size-1)/2 while the left and upper arms reach half_size. Size 6 with
				// anti-aliasing off gives arms from x-3 to x+2, covering 6 pixels.
				float asize=(size-1)/2;
				DrawLine(scr, (float)(x-half_size), (float)(y), 
							(float)(x+asize), (float)y, anti_aliasing, false);
				DrawLine(scr, (float)x, (float)(y-half_size), 
							(float)x, (float)(y+asize), anti_aliasing, false);

			}

			if((draw_type & 8) != 0)
				DrawCircle(scr, x-half_size, y-half_size, size, 0);
      
			if((draw_type & 64) != 0)   
				DrawDiamond(scr, x, y, half_size, half_size, 0, false);

			// The dot is filled in the edge color set above. From size 21 it is a circle of
			// diameter size*2/4+1 that starts size/4 left of and above the point, so size 21 gives
			// an offset of 5 and diameter 11. Sizes 5 to 20 get an inset square, and sizes below 5
			// draw no dot.
			if((draw_type&32) != 0)
			{
				if(size >= 21)
					DrawCircle(scr, x-size/4, y-size/4, size*2/4+1, 1);
				else if(size >= 5)
				{
					//make sure that one pixel in the middle won't show through for mid-sized dots
					int border, square_offset;

					// Size 14 gives border (14-5)/3 = 3, offset 4 and a side of 14-2-6 = 6, so
					// with half_size 7 the square covers x-3 to x+2. Size 7 gives border 1 and a
					// side of 3.
					if(size < 10) border=1;
					else border=(size-5)/3;

					square_offset=border+1;
					diameter=size-2-2*border;
					DrawRect(scr, x-half_size+square_offset, y-half_size+square_offset, 
                                 diameter, diameter, 1, true);
				}
			} 
    
			return 1;
		}

		//Used for polyline markers drawing
		internal static int pyDraw(WelvirioObject object_cs, WelvirioMessage msg)
		{
			// Draws a polyline or polygon on screen output. Two points in 2D become a single line,
			// 3D outlines without fill are drawn segment by segment with culling, and everything
			// else is converted to a PointF array for a fill, an edge or both. Arrows follow. For
			// thick lines with an internal gradient, or with edge and fill bits both set, the
			// method calls itself with msg.gradient_iteration raised to paint narrower inner
			// strokes over the first one. It returns 0, also when fewer than two points make it
			// draw nothing.
			WelvirioObject scr;
			object border_color;
			WelvirioObject fill_color=null;
			WelvirioObject point, begin, end;
			WelvirioPoint pt;
			WelvirioObject pt_array;
			int xoffset, yoffset;
			float x1, y1, x2, y2;

			scr=((WelvirioViewport)((WelvirioViewported)object_cs).viewport).screen;

			pt_array=((WelvirioPolygon)object_cs).pt_array;
			int num_points=((WelvirioDynArray)pt_array).size;
			//don't draw lines with one point 
			if(num_points<2) return 0;

			// Thickness, line type and fill type are stored as doubles and truncated here;
			// fill_type bit 1 means edge and bit 2 means fill, as draw_edge and draw_fill below
			// show.
			int size=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).thickness).xf_value;
			int line_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).line_type).xf_value;
			int fill_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).fill_type).xf_value;
			int grad_type = (((WelvirioDrawable)object_cs).rendering_attr != null) ? (int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).grad_type_obj).xf_value : 0;
			// An internal gradient needs a line at least 3 pixels thick and bit 256 of grad_type;
			// the line is then drawn as nested strokes whose colors GXGetLineGetGradientColor
			// blends toward the gradient color.
			bool internalGradient=size>=3 && (grad_type & 256) != 0;
			bool is_shadow=((WelvirioBaseDrawMessage)msg).shadow;

			if(!is_shadow) 
			{
				// Iteration 0 is the outer pass. With an internal gradient the outline takes the
				// gradient color of iteration 0, unless edge and fill bits 1 and 4 are both set,
				// in which case the outer pass keeps the edge color.
				if((((WelvirioBaseDrawMessage)msg).gradient_iteration)==0) 
				{
					if(internalGradient && (fill_type & 5)!=5) 
					{
						border_color=GXGetLineGetGradientColor(scr, object_cs, grad_type, 0);
					}
					else 
					{
						border_color=((WelvirioPolygon)object_cs).edge_color;
					}
					if( (fill_type & 2) != 0)
					{
						fill_color=((WelvirioPolygon)object_cs).fill_color;
					}
				}
				else 
				{
					// Inner passes draw an edge only and shrink the width by two per iteration, so
					// a 7-pixel line gives widths 5, 3 and 1 for iterations 1 to 3. Without an
					// internal gradient the inner stroke uses the fill color.
					fill_type=1;  
					size-=2*((WelvirioBaseDrawMessage)msg).gradient_iteration;

					if(internalGradient) 
					{
						border_color=GXGetLineGetGradientColor(scr, object_cs, grad_type, ((WelvirioBaseDrawMessage)msg).gradient_iteration);
					}
					else 
					{
						border_color=((WelvirioPolygon)object_cs).fill_color;
					}
				}

				xoffset=0; yoffset=0;
			}
			else 
			{
				WelvirioObject attrs=((WelvirioDrawable)object_cs).rendering_attr;
				fill_color=((WelvirioRenderingAttr)attrs).shadow_color_obj;
				border_color=fill_color;
				xoffset=(int)((WelvirioGDataPoint)((WelvirioRenderingAttr)attrs).shadow_offset_obj).xf_value.x;
				yoffset=-(int)((WelvirioGDataPoint)((WelvirioRenderingAttr)attrs).shadow_offset_obj).xf_value.y;
			}

			bool has_three_d=object_cs.is_3d;
			// The object's own anti_aliasing is used only when the screen has smoothing enabled
			// and the object's value is not 15. A screen value of 0 therefore overrides any object
			// setting.
			byte anti_aliasing=(((WelvirioScreen)scr).anti_aliasing != 0 &&
				 ((WelvirioPolygon)object_cs).anti_aliasing!=15) ?
				 ((WelvirioPolygon)object_cs).anti_aliasing : ((WelvirioScreen)scr).anti_aliasing;

			// A fill needs at least three points, and an edge needs a positive thickness.
			bool draw_edge=((fill_type & 1) != 0 && size > 0);
			bool draw_fill=((fill_type & 2) != 0 && num_points > 2);
			int open_type, exclude_segment, tail_number;

			// Two-point 2D shapes are drawn as one line whenever the thickness is positive,
			// regardless of the fill bits.
			if(num_points == 2 && !has_three_d) 
			{
				if(size>0) 
				{
					//handle as a line
					WelvirioXScreen.scChangeColor(scr, border_color, 1.0, object_cs);
					if(size!=((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, size);
					if(line_type!=((WelvirioScreen)scr).curr_line_type) scSetGCLineType(scr, line_type);
					scChangeLineAttributes(scr);

					point=(WelvirioObject)((WelvirioDynArray)pt_array).array[0];
					WelvirioObject point2=(WelvirioObject)((WelvirioDynArray)pt_array).array[1];
					WelvirioPoint xpoint=((WelvirioGDataPoint)point).xf_value;
					WelvirioPoint xpoint2=((WelvirioGDataPoint)point2).xf_value;

					// Coordinate rule used throughout pyDraw: anti-aliasing mode 2 subtracts half
					// a pixel from the exact value, other modes floor it, and the shadow offset is
					// added afterwards. For example x = 10.7 gives 10.2 in mode 2 and 10
					// otherwise.
					x1=((anti_aliasing==2) ? (float)xpoint.x-0.5f : (float)Math.Floor(xpoint.x)) + xoffset;
					y1=((anti_aliasing==2) ? (float)xpoint.y-0.5f : (float)Math.Floor(xpoint.y)) + yoffset;
					x2=((anti_aliasing==2) ? (float)xpoint2.x-0.5f : (float)Math.Floor(xpoint2.x)) + xoffset;
					y2=((anti_aliasing==2) ? (float)xpoint2.y-0.5f : (float)Math.Floor(xpoint2.y)) + yoffset;

					if(((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing != 0) ||
						!((WelvirioScreen)scr).curr_anti_aliasing_set) 
					{
						((WelvirioScreen)scr).curr_anti_aliasing_set=true;
						((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing != 0);
						((WelvirioScreen)scr).drawable.SmoothingMode=
							(anti_aliasing!=0) ? SmoothingMode.HighQuality : SmoothingMode.None;
					}

					//offset coordinates by 0.5 to cover even number of pixels, added to default and none
					if(size%2==0 && size!=0) 
					{
						// Even widths get a further half-pixel shift only in modes 0 and 1, so x =
						// 10 with a 2-pixel pen is drawn at 10.5; mode 2 coordinates are left as
						// computed.
						if(anti_aliasing == 0 || anti_aliasing==1) 
						{
							x1+=0.5f;
							y1+=0.5f;
							x2+=0.5f;
							y2+=0.5f;
						}
					}

					//should match DrawLine (non array version) case
					switch(((WelvirioScreen)scr).stream_type) 
					{
						// Stream types 0 and 1 draw through the GDI+ Graphics; any other stream
						// type reports an error and draws nothing.
						case 0:
						case 1:
							((WelvirioScreen)scr).drawable.DrawLine(WelvirioXScreen.scCurrPenSet(scr), x1, y1, x2, y2);
						break;

						default:
						  WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
					}
				}
			}
			else if( draw_edge || draw_fill )
			{
				// The tail count is clamped to 0..num_points-2, so with 5 points a tail_number of
				// 9 becomes 3.
				open_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).open_type).xf_value;
				exclude_segment=((WelvirioPolygon)object_cs).exclude_segment;
				tail_number=((WelvirioPolygon)object_cs).tail_number;
				if(tail_number <= 0) tail_number=0;
				else if(tail_number > num_points-2) tail_number=num_points-2;

				// For a 3D outline without fill, segments are drawn one at a time so that each can
				// be culled. start and stop are indices into the point list, and index num_points
				// wraps to point 0, which closes the shape.
				if(has_three_d && !draw_fill) 
				{
					int start, stop;
					switch(open_type) 
					{
						// Closed shapes (open type 0) run to num_points+1 to draw the closing
						// segment. Open type 2 draws only the last tail_number+1 segments,
						// including the closing one: 5 points with tail 1 give start 3, stop 6,
						// and segments 3-4 and 4-0. Other types stop at num_points-tail_number, so
						// 5 points with tail 1 draw segments 0-1, 1-2 and 2-3.
						case 0: start=0; stop=num_points+1; break;
						case 2: start=num_points-tail_number-1; stop=num_points+1; break;
						case 1:
						default: start=0; stop=num_points-tail_number; break;
					}
		   
					// Bit 1 of shading scales the edge color by cos_a; bit 2 does the same for the
					// fill further down.
					WelvirioXScreen.scChangeColor(scr, border_color, 
							((((WelvirioPolygon)object_cs).shading & 1)!=0) ? 
							((WelvirioPolygon)object_cs).cos_a : 1.0, object_cs);
					if(size!=((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, size);
					if(line_type!=((WelvirioScreen)scr).curr_line_type) scSetGCLineType(scr, line_type);
					scChangeLineAttributes(scr);

					if(((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing != 0) ||
						!((WelvirioScreen)scr).curr_anti_aliasing_set) 
					{
						((WelvirioScreen)scr).curr_anti_aliasing_set=true;
						((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing != 0);
						((WelvirioScreen)scr).drawable.SmoothingMode=
							(anti_aliasing!=0) ? SmoothingMode.HighQuality : SmoothingMode.None;
					}

					//only check for 3D clip inside the loop
					bool checkZ, checkZoffscreen;
					if(has_three_d) 
					{
						WelvirioCube box=((WelvirioDrawable)object_cs).bounding_box;
						// Depth culling is enabled only when the box reaches below z = -1500 and
						// there are more than two points; a segment is then skipped when both of
						// its ends lie below that depth.
						checkZ=(num_points>2 && box.p1.z<-1500.0) ? true : false;
						// Off-screen culling is enabled when the box extends more than a pixel
						// beyond any screen edge; a segment is then skipped when both of its ends
						// lie past the same edge.
						checkZoffscreen=(box.p1.x<-1.0 || box.p2.x>((WelvirioScreen)scr).width+1 ||
								box.p1.y<-1.0 || box.p2.y>((WelvirioScreen)scr).height+1) ?
								true : false;
					}
					else 
					{
						checkZ=false;
						checkZoffscreen=false;
					}

					// end seeds the walk at start, and each iteration turns the previous end into
					// begin, so each point is fetched once.
					end=(WelvirioObject)((WelvirioDynArray)pt_array).array[start];
					int ii1=start+1;
					for(;ii1 < stop;ii1++) 
					{
						begin=end;
						if(ii1==num_points)
							end=(WelvirioObject)((WelvirioDynArray)pt_array).array[0];
						else
							end=(WelvirioObject)((WelvirioDynArray)pt_array).array[ii1];

						// Skips the segment that ends at index exclude_segment+1, which is the one
						// from point exclude_segment to the next; an exclude_segment of -1 matches
						// no iteration.
						if(ii1 != exclude_segment+1) 
						{
							WelvirioPoint beginPoint=((WelvirioGDataPoint)begin).xf_value;
							WelvirioPoint endPoint=((WelvirioGDataPoint)end).xf_value;

							//check if lines are behind camera
							if(!checkZ || ((beginPoint.z >= -1500.0 ||
								endPoint.z >= -1500.0)))
							{
								if( !checkZoffscreen ||
									((beginPoint.x > -1.0 || endPoint.x > -1.0)
								   && (beginPoint.x < ((WelvirioScreen)scr).width+1 || endPoint.x < ((WelvirioScreen)scr).width+1)
								   && (beginPoint.y > -1.0 || endPoint.y > -1.0)
								   && (beginPoint.y < ((WelvirioScreen)scr).height+1 || endPoint.y < ((WelvirioScreen)scr).height+1))) 
								{
									//should match DrawLine (non array version) case
									switch(((WelvirioScreen)scr).stream_type) 
									{
										case 0:
										case 1:
											x1=((anti_aliasing==2)
												? (float)beginPoint.x-0.5f : (float)Math.Floor(beginPoint.x)) + xoffset;
											y1=((anti_aliasing==2) 
												? (float)beginPoint.y-0.5f : (float)Math.Floor(beginPoint.y)) + yoffset;
											x2=((anti_aliasing==2) 
												? (float)endPoint.x-0.5f : (float)Math.Floor(endPoint.x)) + xoffset;
											y2=((anti_aliasing==2) 
												? (float)endPoint.y-0.5f : (float)Math.Floor(endPoint.y)) + yoffset;

											if(size%2==0 && size!=0) 
											{
												if(anti_aliasing == 0 || anti_aliasing==1) 
												{
													x1+=0.5f;
													y1+=0.5f;
													x2+=0.5f;
													y2+=0.5f;
												}
											}

											((WelvirioScreen)scr).drawable.DrawLine(WelvirioXScreen.scCurrPenSet(scr), x1, y1, x2, y2);
											break;

										default:
					 WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
									}
								}
							}
						}
					}
				}
				else 
				{
					// On the 2D path the whole point list becomes PointF values with the same
					// rounding as single lines, and both the fill and the edge draw from that
					// array.
					int num_cs_points=num_points;

					cs_ptf_array=WelvirioUtil.NewCSPointArray(num_cs_points);

					for(int ii1=0;ii1<num_points;ii1++) 
					{
						point=(WelvirioObject)((WelvirioDynArray)pt_array).array[ii1];
						pt=((WelvirioGDataPoint)point).xf_value;

						cs_ptf_array[ii1].X=((anti_aliasing==2) ? (float)pt.x-0.5f : (float)Math.Floor(pt.x)) + xoffset;
						cs_ptf_array[ii1].Y=((anti_aliasing==2) ? (float)pt.y-0.5f : (float)Math.Floor(pt.y)) + yoffset;
					}

					if(draw_fill) 
					{
						double fill_amount;
						if(((WelvirioDrawable)object_cs).rendering_attr != null)
							fill_amount=((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).fill_amount_obj).xf_value;
						else
							fill_amount=1.0;

						// Solid or shadow fills are painted with smoothing off. Afterwards a
						// 1-pixel solid outline is drawn in the fill color, except when an edge
						// follows that is closed, untrimmed (tail_number 0) and has a line type
						// that is a multiple of 32.
						if(((grad_type & 0xFF) == 0 || is_shadow) && fill_amount >= 1.0) 
						{ //polygon is solid color or shadow
							WelvirioXScreen.scChangeColor(scr, fill_color,
							(((WelvirioPolygon)object_cs).shading & 2) != 0 ?
							((WelvirioPolygon)object_cs).cos_a : 1.0, object_cs);

							switch(((WelvirioScreen)scr).stream_type) 
							{
								case 0:
								case 1:
									if(((WelvirioScreen)scr).curr_anti_aliasing ||
										!((WelvirioScreen)scr).curr_anti_aliasing_set) 
									{
										((WelvirioScreen)scr).curr_anti_aliasing_set=true;
										((WelvirioScreen)scr).curr_anti_aliasing=false;
										((WelvirioScreen)scr).drawable.SmoothingMode = SmoothingMode.None;
									}
									if(num_points != cs_ptf_array.Length)
										WelvirioGlobal.ErrorHandler("Invalid polygon size", 0, null);
									((WelvirioScreen)scr).drawable.FillPolygon(WelvirioXScreen.scCurrBrushSet(scr), cs_ptf_array);
									if(!draw_edge || !(line_type % 32 == 0 && open_type==0 &&
										 tail_number==0)) 
									{
										if(((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing!=0) ||
											!((WelvirioScreen)scr).curr_anti_aliasing_set) 
										{
											((WelvirioScreen)scr).curr_anti_aliasing_set=true;
											((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing!=0);
											((WelvirioScreen)scr).drawable.SmoothingMode=(anti_aliasing!=0) ? 
												SmoothingMode.HighQuality : SmoothingMode.None;
										}

										if(1 != ((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, 1);
										if(((WelvirioScreen)scr).curr_line_type != 0) scSetGCLineType(scr, 0);
										scChangeLineAttributes(scr);

										if(num_points != cs_ptf_array.Length)
											WelvirioGlobal.ErrorHandler("Invalid polygon size", 0, null);

										((WelvirioScreen)scr).drawable.DrawPolygon(WelvirioXScreen.scCurrPenSet(scr), 
														cs_ptf_array);
									}
									break;

								default:
				 WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
							}
						}
						else
						{
							// Gradient or partial fills turn smoothing on before WelvirioXGradient
							// runs; shadow passes, or a fill amount of 0 or less, draw no fill
							// here.
							if(!((WelvirioScreen)scr).curr_anti_aliasing || 
								!((WelvirioScreen)scr).curr_anti_aliasing_set) 
							{
								((WelvirioScreen)scr).curr_anti_aliasing_set=true;
								((WelvirioScreen)scr).curr_anti_aliasing=true;
								((WelvirioScreen)scr).drawable.SmoothingMode = SmoothingMode.HighQuality;
							}

							if(fill_amount > 0 && !is_shadow) 
							{
								//init_clip must be called before call to gradient_fill to set (possibly
								//offset) clip box for blended colors
								bool no_screen_set=msg.type==38 &&
									((WelvirioDrawMessage)msg).no_screen_set;

								int hints2=grad_type & 0x000000FF;
								// This is the same native-gradient test as in ptDraw. The native
								// path passes num_points as its count, and the clip path passes
								// the PointF array to DrawClip.
								if(fill_amount>=1.0 && WelvirioGlobal.native_gradient &&
								   ((hints2>=2 && hints2<=5) || 
								   hints2==8 || hints2==9 ||
								   (!WelvirioGlobal.is_mono_real && hints2>=10 && hints2<=11)) &&
								   ((WelvirioScreen)scr).stream_type!=2) 
								{ //can't set clip in PostScript
									WelvirioXGradient.InitClip(scr, object_cs, no_screen_set);
									WelvirioXGradient.GradientFill(scr, object_cs, 
																null, false, 0, 0,
																num_points, 0, 0);
									WelvirioXGradient.ResetClip(scr, no_screen_set, true);
								}
								else
								{
									WelvirioXGradient.InitClip(scr, object_cs, no_screen_set);
									WelvirioXGradient.DrawClip(scr, object_cs, 
														  cs_ptf_array, null, num_points, 0, 0, null, 
														  0, 0, anti_aliasing);
									WelvirioXGradient.SetClipToObject(scr, object_cs);
									WelvirioXGradient.GradientFill(scr, object_cs, 
																  null, true, 0, 0, 0, 0, 0);
									WelvirioXGradient.ResetClip(scr, no_screen_set, true);
								}
							}
						}
					}

					// The edge restores the smoothing mode chosen for this object, because a solid
					// fill above switches smoothing off.
					if(draw_edge) 
					{
						if(((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing != 0) ||
							!((WelvirioScreen)scr).curr_anti_aliasing_set) 
						{
							((WelvirioScreen)scr).curr_anti_aliasing_set=true;
							((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing != 0);
							((WelvirioScreen)scr).drawable.SmoothingMode=
								(anti_aliasing!=0) ? SmoothingMode.HighQuality : SmoothingMode.None;
						}

						int start;
						int stop;
						switch(open_type) 
						{
							// Here start is an index and stop is a count of points. Closed shapes
							// use all points and let DrawPolySized close the polygon. Open type 2
							// takes tail_number+2 points starting at num_points-tail_number-1 and
							// ending on a copy of point 0. Other types take the first
							// num_points-tail_number points.
							case 0: start=0; stop=num_points; break;
							case 2: start=num_points-tail_number-1; stop=tail_number+2; break;
							case 1:
							default: start=0; stop=num_points-tail_number; break;
						}
		   
						WelvirioXScreen.scChangeColor(scr, border_color,
							(((WelvirioPolygon)object_cs).shading & 1)!=0
							? ((WelvirioPolygon)object_cs).cos_a : 1.0, object_cs);
			
						if(size!=((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, size);
						if(line_type!=((WelvirioScreen)scr).curr_line_type) scSetGCLineType(scr, line_type);
						scChangeLineAttributes(scr);

						switch(((WelvirioScreen)scr).stream_type) 
						{
							case 0:
							case 1:
								// A nonzero start comes from open type 2, which needs point 0
								// after the last point. The array is regrown to num_points+1 with
								// that copy appended, and the wanted run is shifted to the front.
								// With 5 points and tail 2, start is 2 and stop is 4, so entries
								// 2, 3, 4 and the copy of point 0 move to indices 0 to 3.
								if(start!=0) 
								{ //copy points - will change them
									PointF[] cs_ptf_array2=WelvirioUtil.NewCSPointArray(num_points + 1);
									Array.Copy(cs_ptf_array, cs_ptf_array2, num_points);
									cs_ptf_array2[num_points].X=cs_ptf_array[0].X;
									cs_ptf_array2[num_points].Y=cs_ptf_array[0].Y;
									if(cs_ptf_array!=null) {
										WelvirioUtil.FreeCSPointArray(cs_ptf_array); cs_ptf_array=null;
									}
									cs_ptf_array=cs_ptf_array2;
									cs_ptf_array2=null;
				  
									Array.Copy(cs_ptf_array, start, cs_ptf_array, 0, stop);
								}

								//offset coordinates by 0.5 to cover even number of pixels
								if(size%2==0 && size!=0) 
								{
									if(anti_aliasing == 0 || anti_aliasing == 1) 
									{
										for(int ii1=0;ii1 < stop;ii1++) 
										{
											cs_ptf_array[ii1].X+=0.5f;
											cs_ptf_array[ii1].Y+=0.5f;
										}
									}
								}

								// When the excluded segment lies outside the drawn run, the run is
								// drawn in one call. It is drawn as a closed polygon for closed
								// shapes or when the first and last points coincide, and otherwise
								// as an open polyline.
								if( exclude_segment < 0 || exclude_segment < start || exclude_segment >= start + stop) 
								{
									if(open_type == 0 ||
									   (cs_ptf_array[0].X==cs_ptf_array[stop-1].X &&
									   cs_ptf_array[0].Y==cs_ptf_array[stop-1].Y)) 
									{
										DrawPolySized(scr, cs_ptf_array, stop, true, 0);
									} 
									else 
									{
										DrawPolySized(scr, cs_ptf_array, stop, false, 0);
									}
								} 
								else 
								{ //need to redraw a part
									// Splits the run around the excluded segment. With start 0,
									// stop 6 and exclude_segment 2, points 0 to 2 are drawn first,
									// then points 3 to 5 are moved to the front and drawn, leaving
									// out segment 2-3. A side with fewer than two points is
									// skipped.
									if(exclude_segment-start>0) 
									{
										DrawPolySized(scr, cs_ptf_array, 
													  exclude_segment + 1 - start, false, 0);
									}
	  
									int mv=stop-(exclude_segment+1-start);
									if(mv > 1) 
									{
										int mv_offset=exclude_segment+1-start;
										Array.Copy(cs_ptf_array, mv_offset, cs_ptf_array, 0, mv);
										DrawPolySized(scr, cs_ptf_array, mv, false, 0);
									}
								}
								break;

							default:
								WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
						}
					}
				}
			}

			// The scratch array is released here, before the arrows and before any recursive call
			// fills it again.
			if(cs_ptf_array!=null) {
				WelvirioUtil.FreeCSPointArray(cs_ptf_array); cs_ptf_array=null;
			}

			//draw arrows
			if(((WelvirioDrawable)object_cs).rendering_attr != null &&
				(int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).arrow_type_obj).xf_value != 0 &&
				object_cs.object_type != 15 && object_cs.object_type != 14 &&
				object_cs.object_type != 13) 
			{
				// Arrows are skipped for object types 13, 14 and 15 and when arrow_type is 0. They
				// use the border color with the current thickness and line type, and DrawArrows
				// receives the current gradient iteration.
				WelvirioXScreen.scChangeColor(scr, border_color, 1.0, object_cs);

				if(size != ((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, size);
				if(line_type != ((WelvirioScreen)scr).curr_line_type) scSetGCLineType(scr, line_type);
				scChangeLineAttributes(scr);

				DrawArrows(object_cs, xoffset, yoffset, anti_aliasing, ((WelvirioBaseDrawMessage)msg).gradient_iteration);
			}

			//internal gradient lines
			if(size >= 3 && !is_shadow && ((WelvirioBaseDrawMessage)msg).gradient_iteration == 0) 
			{
				if(internalGradient) 
				{
					// Each recursive call draws the same geometry with gradient_iteration set, so
					// the nonzero-iteration branch above narrows the width. The field is put back
					// to 0 afterwards because msg is shared with the caller. The loop ends once
					// the width would drop to 0 or below.
					for(int current_thickness=1;size-2*current_thickness>0;current_thickness++) 
					{
						((WelvirioBaseDrawMessage)msg).gradient_iteration=current_thickness;
						pyDraw(object_cs, msg);
					}
					((WelvirioBaseDrawMessage)msg).gradient_iteration=0; //restore
				}
				else if((fill_type & 5)==5) 
				{
					((WelvirioBaseDrawMessage)msg).gradient_iteration=1;
					pyDraw(object_cs, msg);
					((WelvirioBaseDrawMessage)msg).gradient_iteration=0; //restore
				}
			}

			return 0;
		}
		
		//Used for polyline markers and plot PS printing
		internal static int pyPSDraw(WelvirioObject object_cs, WelvirioMessage msg)
		{
			// PostScript counterpart of pyDraw; screens with a stream type other than 2 are handed
			// to pyDraw. For PostScript, solid fills go to WelvirioPostScript.PSpyDrawFill and 2D
			// or filled edges to PSpyDrawEdge. Gradient fills run the WelvirioXGradient clip
			// sequence, and unfilled 3D outlines are written segment by segment with pyDraw's
			// culling tests. Arrows and inner gradient passes follow the same rules, with the
			// recursion calling pyPSDraw.
			WelvirioObject scr, cur_begin, cur_end, begin;
			object border_color;
			WelvirioObject fill_color=null;
			WelvirioObject pt_array;
			int xoffset, yoffset;

			scr=((WelvirioViewport)((WelvirioViewported)object_cs).viewport).screen;

			pt_array=((WelvirioPolygon)object_cs).pt_array;
			int num_points=((WelvirioDynArray)pt_array).size;
			//don't draw lines with one point 
			if(num_points<2) return 0;

			//use regular drawing for non-PostScript output
			if(((WelvirioScreen)scr).stream_type!=2) 
			{
				// Non-PostScript output returns here after pyDraw, so the rest of this method
				// writes PostScript only.
				pyDraw(object_cs, msg);
				return 0;
			}

			int fill_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).fill_type).xf_value;
			int line_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).line_type).xf_value;
			int size=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).thickness).xf_value;
			int grad_type=(((WelvirioDrawable)object_cs).rendering_attr != null) ?
					(int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).grad_type_obj).xf_value : 0;

			bool internalGradient=size >= 3 && (grad_type & 256) != 0;
			bool draw_edge=((fill_type & 0x00000001) != 0 && size > 0);
			bool draw_fill=((fill_type & 0x00000002) != 0 && num_points > 2);
			bool is_shadow=((WelvirioBaseDrawMessage)msg).shadow;

			if(!is_shadow) 
			{
				if((((WelvirioBaseDrawMessage)msg).gradient_iteration)==0) 
				{
					if(internalGradient && (fill_type & 5)!=5) 
						border_color=GXGetLineGetGradientColor(scr, object_cs, grad_type, 0);
					else 
						border_color=((WelvirioPolygon)object_cs).edge_color;

					if( (fill_type & 2) != 0)
					{
						fill_color=((WelvirioPolygon)object_cs).fill_color;
					}
				}
				else 
				{
					fill_type=1;  
					size-=2*((WelvirioBaseDrawMessage)msg).gradient_iteration;
					if(internalGradient) 
					{
						border_color=GXGetLineGetGradientColor(scr, object_cs, grad_type, ((WelvirioBaseDrawMessage)msg).gradient_iteration);
					}
					else 
					{
						border_color=((WelvirioPolygon)object_cs).fill_color;
					}
				}

				xoffset=0; yoffset=0;
			} 
			else 
			{
				WelvirioObject attrs=((WelvirioDrawable)object_cs).rendering_attr;
				fill_color=((WelvirioRenderingAttr)attrs).shadow_color_obj;
				border_color=fill_color;
				xoffset=(int)((WelvirioGDataPoint)((WelvirioRenderingAttr)attrs).shadow_offset_obj).xf_value.x;
				yoffset=-(int)((WelvirioGDataPoint)((WelvirioRenderingAttr)attrs).shadow_offset_obj).xf_value.y;
			}

			if(draw_fill) 
			{
				double fill_amount=(((WelvirioDrawable)object_cs).rendering_attr != null) ? 
						((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).fill_amount_obj).xf_value : 1.0;

				if(((grad_type & 0xFF) == 0 || is_shadow) && fill_amount >= 1.0) 
				{ //polygon is solid color or shadow
					WelvirioXScreen.scChangeColor(scr, fill_color,
						((((WelvirioPolygon)object_cs).shading & 0x00000002) != 0) ?
						 ((WelvirioPolygon)object_cs).cos_a : 1.0, object_cs);

				   //PSpyDrawFill draws fill only, no edge
					WelvirioPostScript.PSpyDrawFill(((WelvirioStaticDrawMessage)msg).ps_stream, object_cs, xoffset, yoffset);
				}
				else if( fill_amount > 0 && !is_shadow ) 
				{
					// Gradient fills on PostScript always take the clip path without the
					// screen-set flag; pyDraw likewise excludes stream type 2 from the single-pass
					// native gradient.
					WelvirioXGradient.InitClip(scr, object_cs, false);
					WelvirioXGradient.DrawClip(scr, object_cs, 
											null, null, 0, 0f, 0f, null, 0, 0, 0);
					WelvirioXGradient.SetClipToObject(scr, object_cs);
					WelvirioXGradient.GradientFill(scr, object_cs, 
												  null, true, 0, 0, 0, 0, 0);
					WelvirioXGradient.ResetClip(scr, false, true);
				}
			}
		
			if( draw_edge ) 
			{
				WelvirioXScreen.scChangeColor(scr, border_color, 
					(((WelvirioPolygon)object_cs).shading & 1)!=0 ?
					 ((WelvirioPolygon)object_cs).cos_a : 1.0, object_cs);
		
				if(size!=((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, size);  
				if(line_type!=((WelvirioScreen)scr).curr_line_type) scSetGCLineType(scr, line_type);
				scChangeLineAttributes(scr);

				// Filled shapes and 2D shapes write their edge through PSpyDrawEdge; only unfilled
				// 3D shapes fall through to the per-segment loop.
				if(draw_fill||!object_cs.is_3d) {
					WelvirioPostScript.PSpyDrawEdge(((WelvirioStaticDrawMessage)msg).ps_stream,
						object_cs, xoffset, yoffset);
				} else {
					int open_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).open_type).xf_value;
					int exclude_segment=((WelvirioPolygon)object_cs).exclude_segment;
					int tail_number=((WelvirioPolygon)object_cs).tail_number;
					if(tail_number<=0) tail_number=0;
					else if(tail_number > num_points - 2) tail_number=num_points-2;

					int start, stop;
					switch(open_type) 
					{
						// These are the same segment ranges as pyDraw's 3D loop, with index
						// num_points wrapping to point 0.
						case 0: start=0; stop=num_points+1; break;
						case 2: start=num_points-tail_number-1; 
							stop=num_points+1; break;
						case 1:
						default: start=0; 
							stop=num_points-tail_number; break;
					}
		   
					//only check for 3D clip inside the loop
					bool checkZ, checkZoffscreen;
					if(object_cs.is_3d) 
					{
						WelvirioCube box=((WelvirioDrawable)object_cs).bounding_box;
						checkZ=(num_points>2 && box.p1.z<-1500.0) ? true : false;
						checkZoffscreen=(box.p1.x<-1.0 || box.p2.x>((WelvirioScreen)scr).width+1 ||
								box.p1.y<-1.0 || box.p2.y>((WelvirioScreen)scr).height+1) ?
								true : false;
					}
					else 
					{
						checkZ=false;
						checkZoffscreen=false;
					}

					cur_begin=pt_array;
					cur_end=(WelvirioObject)((WelvirioDynArray)cur_begin).array[start];
					int ii1=start+1;
					for(;ii1 < stop;ii1++)
					{
						begin=cur_end;
						if(ii1==num_points)
							cur_end=(WelvirioObject)((WelvirioDynArray)cur_begin).array[0];
						else
							cur_end=(WelvirioObject)((WelvirioDynArray)cur_begin).array[ii1];

						if(ii1 != exclude_segment+1) 
						{
							WelvirioPoint beginPoint=((WelvirioGDataPoint)begin).xf_value;
							WelvirioPoint endPoint=((WelvirioGDataPoint)cur_end).xf_value;

							if(!checkZ || ((beginPoint.z >= -1500.0 ||
								endPoint.z >= -1500.0))) 
							{
								if(!checkZoffscreen ||
									((beginPoint.x > -1.0 || endPoint.x > -1.0)
								   && (beginPoint.x < ((WelvirioScreen)scr).width+1 || endPoint.x < ((WelvirioScreen)scr).width+1)
								   && (beginPoint.y > -1.0 || endPoint.y > -1.0)
								   && (beginPoint.y < ((WelvirioScreen)scr).height+1 || endPoint.y < ((WelvirioScreen)scr).height+1))) 
								{
									// Segments are written with their unrounded transformed
									// coordinates.
									WelvirioPostScript.PSDrawLineD(((WelvirioScreen)scr).ps_output, beginPoint.x,
										beginPoint.y, endPoint.x, endPoint.y);
								}
							}
						}
					}
				}
			}

			//draw arrows
			if(((WelvirioDrawable)object_cs).rendering_attr != null &&
				(int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).arrow_type_obj).xf_value != 0 &&
				object_cs.object_type != 15 && object_cs.object_type != 14 &&
				object_cs.object_type != 13) 
			{
				WelvirioXScreen.scChangeColor(scr, border_color, 1.0, object_cs);

				if(size!=((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, size);
				if(line_type!=((WelvirioScreen)scr).curr_line_type) scSetGCLineType(scr, line_type);
				scChangeLineAttributes(scr);

				// Arrows on PostScript are drawn with anti-aliasing 0.
				DrawArrows(object_cs, xoffset, yoffset, 0, ((WelvirioBaseDrawMessage)msg).gradient_iteration);
			}

			//internal gradient lines
			if(size >= 3 && !is_shadow && ((WelvirioBaseDrawMessage)msg).gradient_iteration == 0) 
			{
				if(internalGradient) 
				{
					for(int current_thickness=1;size-2*current_thickness>0;current_thickness++) 
					{
						((WelvirioBaseDrawMessage)msg).gradient_iteration=current_thickness;
						pyPSDraw(object_cs, msg);
					}
					((WelvirioBaseDrawMessage)msg).gradient_iteration=0; //restore
				}
				else if((fill_type & 5)==5) 
				{
					((WelvirioBaseDrawMessage)msg).gradient_iteration=1;
					pyPSDraw(object_cs, msg);
					((WelvirioBaseDrawMessage)msg).gradient_iteration=0; //restore
				}
			}

			return 0;
		}

		/// <summary>
		/// Draws the arrows selected by arrow_type through DrawOneArrow. Positions are 1 start, 2
		/// end, 3 both ends, and 4 and 5 a single arrow at the middle of the path with opposite
		/// orientation; other values draw nothing. The fill-type value reaches DrawOneArrow, where
		/// bit 2 means fill and bit 1 means edge.
		/// </summary>
		internal static void DrawArrows(WelvirioObject object_cs,
							   int x_offset, int y_offset, int anti_aliasing, int gradient_iteration)
		{
			int arrow_type=(int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).arrow_type_obj).xf_value;

			//high nibble: arrow fill type, low nibble: arrow position
			int arrows=(arrow_type & 0xF0) >> 4;
			arrow_type&=0x0F;

			switch (arrow_type) {
			case 1:
				DrawOneArrow(object_cs, 0.0, 0.0, -1.0, 
						 arrows, x_offset, y_offset, anti_aliasing, gradient_iteration);
				break;

			case 2:
				DrawOneArrow(object_cs, 1.0, 0.0, 1.0, 
						 arrows, x_offset, y_offset, anti_aliasing, gradient_iteration);
				break;

			case 3:
				DrawOneArrow(object_cs, 0.0, 0.0, -1.0, 
						 arrows, x_offset, y_offset, anti_aliasing, gradient_iteration);
				DrawOneArrow(object_cs, 1.0, 0.0, 1.0, 
						 arrows, x_offset, y_offset, anti_aliasing, gradient_iteration);
				break;

			case 4:
				DrawOneArrow(object_cs, 0.5, 0.5, 1.0, 
						 arrows, x_offset, y_offset, anti_aliasing, gradient_iteration);
				break;

			case 5:
				DrawOneArrow(object_cs, 0.5, -0.5, -1.0, 
						 arrows, x_offset, y_offset, anti_aliasing, gradient_iteration);
				break;

			default:
				break;
			}
		}
		
		/// <summary>
		/// Scratch point reused on every DrawOneArrow call. After GetArrowDimensions adjusts it, x
		/// holds the arrow's length along the stem and y its spread to each side.
		/// </summary>
		private static WelvirioPoint arrow_size=null;

		/// <summary>
		/// Draws one arrow head. factor picks the place: 0 for the first point, 1 for the last, and
		/// other values for a fraction of the path. offset shifts the arrow along the stem by that
		/// many arrow lengths, and inversed sets on which side of pt the base lies, since head_x =
		/// pt.x - inversed * length. Geometry is built axis-aligned in WelvirioGlobal.FillPtArray.
		/// For a nonzero stem angle the shared grad_xform is set up with pt and the angle, and its
		/// matrix is handed to DrawXformedPolygon.
		/// </summary>
		internal static void DrawOneArrow(WelvirioObject object_cs, double factor,
			  double offset, double inversed, int fill_type, int x_offset, int y_offset,
			  int anti_aliasing, int gradient_iteration)
		{
			object color;
			WelvirioObject pt_array, head, tail;
			WelvirioPoint pt=null;
			WelvirioObjectRef end;
			double angle, thickness;

			// Without a fill or edge bit there is nothing to draw.
			bool has_fill=((fill_type & 2) != 0);
			bool has_edge=((fill_type & 1) != 0);
			if(!has_fill && !has_edge) return; //no arrows are shown

			pt_array=((WelvirioPolygon)object_cs).pt_array;
			int num_points=((WelvirioDynArray)pt_array).size;
			//don't draw lines with one point 
			if(num_points<2) return;

			thickness=((WelvirioDDataPoint)((WelvirioPolygon)object_cs).thickness).xf_value;

			// Starts from the configured arrow shape and lets GetArrowDimensions adjust it to the
			// line thickness; a non-positive length or spread cancels the arrow.
			if(arrow_size==null) arrow_size=new WelvirioPoint();
			arrow_size.CopyFrom(((WelvirioGDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).arrow_shape_obj).xf_value);
			WelvirioUtil.GetArrowDimensions(thickness, arrow_size);
			if(arrow_size.x<=0 || arrow_size.y<=0) return;

			//pt==arrow point, tail==point stem, head==head(arrow point)
			pt=(WelvirioPoint)WelvirioUtil.GetCacheObject(3);
			// For a start arrow, the stem runs from the first point to the first later point that
			// differs from it, as found by FindDiffPoint, so repeated leading points do not give a
			// zero-length direction.
			if(factor==0.0)   
			{ //begin point of a segment
				head=(WelvirioObject)((WelvirioDynArray)pt_array).array[0];
				end=FindDiffPoint(head, pt_array, 1, 1, num_points);
				head=(WelvirioObject)end.ptr;
				tail=(WelvirioObject)end.ptr2;
				if(end != null) { WelvirioUtil.FreeCacheObject(end, 7); end=null; }
				pt.CopyFrom(((WelvirioGDataPoint)head).xf_value);			 
			} 
			else if(factor==1.0) 
			{  //end point of a segment
				// For an end arrow on a closed shape (open type 0), the tip is point 0 and the
				// search walks backward from the last point, so the closing segment gives the
				// direction. Open shapes use the last point and walk backward from the one before
				// it.
				if((int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).open_type).xf_value==0) 
				{
					tail=(WelvirioObject)((WelvirioDynArray)pt_array).array[0];
					end=FindDiffPoint(tail, pt_array, num_points-1, -1, 0);
					tail=(WelvirioObject)end.ptr;
					head=(WelvirioObject)end.ptr2;
					if(end != null) { WelvirioUtil.FreeCacheObject(end, 7); end=null; }
				} 
				else 
				{
					tail=(WelvirioObject)((WelvirioDynArray)pt_array).array[num_points-1];
					end=FindDiffPoint(tail, pt_array, num_points-2, -1, -1);
					tail=(WelvirioObject)end.ptr;
					head=(WelvirioObject)end.ptr2;
					if(end != null) { WelvirioUtil.FreeCacheObject(end, 7); end=null; }
				}
				pt.CopyFrom(((WelvirioGDataPoint)tail).xf_value);
			} 
			else 
			{
				// For a middle arrow, GetPathVector puts the point at the given fraction of the
				// path into array_pt and the enclosing segment ends into end; begin_index is 1 for
				// closed shapes and 0 for open ones.
				WelvirioPoint array_pt=(WelvirioPoint)WelvirioUtil.GetCacheObject(3);
				end=(WelvirioObjectRef)WelvirioUtil.GetCacheObject(7);

				int begin_index;
				if((int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).open_type).xf_value!=0) 
				{
					begin_index=0;
				} 
				else 
				{
					begin_index=1;
				}

				WelvirioXform.GetPathVector(pt_array, 0, begin_index, factor, true, true, false, false,
					 array_pt, end);

				head=(WelvirioObject)end.ptr;
				tail=(WelvirioObject)end.ptr2;
				if(end != null) { WelvirioUtil.FreeCacheObject(end, 7); end=null; }

				//need 2D, so can't use screen points directly
				WelvirioXform.obScreenToWorld(object_cs, array_pt, pt);

				if(array_pt!=null) { WelvirioUtil.FreeCacheObject(array_pt, 3); array_pt=null; }
			}

            //adjust pt by x and y offsets for drop shadows
			pt.x=pt.x+x_offset;
			pt.y=pt.y+y_offset;

			//find overall angle of a stem
			angle=WelvirioUtil.GetFlatAngle(head, tail);

			// A nonzero stem angle, in degrees, rotates the shift: offset 0.5 with length 10 at 90
			// degrees moves pt by (0, 5). The point and the angle are then written into the two
			// data objects of the global grad_xform, and SetupObject is called on it before its
			// matrix is passed to DrawXformedPolygon.
			if(angle!= 0.0) 
			{
				WelvirioObject data_attr;
				double rad_angle;

				rad_angle=angle/180.0*Math.PI;

				//shift by back part of an arrow dimension after rotating to align with stem
				pt.x=pt.x+offset*arrow_size.x*Math.Cos(rad_angle);
				pt.y=pt.y+offset*arrow_size.x*Math.Sin(rad_angle);

				data_attr=((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj1).data_obj;
				((WelvirioGDataValue)data_attr).value=pt;
				WelvirioMessage.msChange(data_attr);

				data_attr=((WelvirioDataPoint)((WelvirioXform)WelvirioGlobal.grad_xform).obj2).data_obj;
				((WelvirioDDataValue)data_attr).value=angle;
				WelvirioMessage.msChange(data_attr);

				WelvirioUtil.SetupObject(WelvirioGlobal.grad_xform);
			} 
			else 
			{ //shift by arrow length
				// At angle 0 the shift is purely along x, so offset 0.5 with length 10 moves pt by
				// 5.
				pt.x=pt.x+offset*arrow_size.x;
			}

			WelvirioObject attrs_cs=((WelvirioViewport)((WelvirioViewported)object_cs).viewport).screen;
			// Example with pt.x 100 and length 12: inversed -1 puts the base at 112 and inversed 1
			// puts it at 88, while the pointed end stays at pt.x.
			double head_x=pt.x-inversed*arrow_size.x; //Don't overwrite normal point, need it to calculate head width

			// A fill-only arrow is a quadrilateral running from the base corners at head_x to a
			// flat end at pt.x that is as wide as the line. It becomes a triangle when half the
			// thickness truncates to 0, as with thickness 1.
			if(has_fill && !has_edge) 
			{ //filled arrow only
				int npts;
				int half_thick=(int)(thickness/2.0);

				WelvirioGlobal.FillPtArray[0].x=head_x;
				WelvirioGlobal.FillPtArray[0].y=pt.y+arrow_size.y;
				WelvirioGlobal.FillPtArray[1].x=head_x;
				WelvirioGlobal.FillPtArray[1].y=pt.y-arrow_size.y;
				WelvirioGlobal.FillPtArray[2].x=pt.x;
				WelvirioGlobal.FillPtArray[2].y=pt.y-half_thick;
				WelvirioGlobal.FillPtArray[3].x=pt.x;
				WelvirioGlobal.FillPtArray[3].y=pt.y+half_thick;

				int polygon_fill_type;
				// Below 3 pixels the polygon's fill type is ignored and treated as edge only, so
				// the edge-and-fill pair 5 is never seen for thin lines.
				if(thickness < 3)  polygon_fill_type=1; //arrows on thin polylines don't match line ends
				else polygon_fill_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).fill_type).xf_value;

				// For a line with edge and fill bits 1 and 4 both set, the outer pass fills the
				// arrow in the fill color, or in the gradient color of iteration 1 when there is
				// an internal gradient. The first inner pass then draws two 3-point edge-colored
				// polylines, one for each half of the arrow.
				if((polygon_fill_type & 0x00000005) == 0x00000005) 
				{
					if(gradient_iteration==0) 
					{
						object fill_color;
						if( ((WelvirioDrawable)object_cs).rendering_attr != null &&
							((int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).grad_type_obj).xf_value & 
								256) != 0)
						{
							fill_color=GXGetLineGetGradientColor(attrs_cs, object_cs, 
									((WelvirioDrawable)object_cs).rendering_attr != null ?
									(int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).grad_type_obj).xf_value : 0,
									1);
						}
						else
							fill_color=((WelvirioPolygon)object_cs).fill_color;

						WelvirioXScreen.scChangeColor(attrs_cs, fill_color, 1.0, object_cs);
						WelvirioXGradient.DrawXformedPolygon(attrs_cs,
											((angle != 0.0)
											 ? ((WelvirioXform)WelvirioGlobal.grad_xform).matrix : null),
											4, 1, anti_aliasing, false);
					} 
					else if(gradient_iteration==1) 
					{
						color=((WelvirioPolygon)object_cs).edge_color;

						WelvirioXScreen.scChangeColor(attrs_cs, color, 1.0, object_cs);

						if(1 != ((WelvirioScreen)attrs_cs).curr_thickness) scSetGCThickness(attrs_cs, 1);
						int line_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).line_type).xf_value;
						if(line_type !=  ((WelvirioScreen)attrs_cs).curr_line_type) scSetGCLineType(attrs_cs, line_type);
						scChangeLineAttributes(attrs_cs);
		    
						WelvirioGlobal.FillPtArray[0].y=pt.y-half_thick;
						WelvirioGlobal.FillPtArray[1].y=pt.y-arrow_size.y;
						WelvirioGlobal.FillPtArray[2].y=pt.y-half_thick;
		    
						WelvirioXGradient.DrawXformedPolygon(attrs_cs,
											angle != 0.0
											 ? ((WelvirioXform)WelvirioGlobal.grad_xform).matrix : null,
								 3, 0, anti_aliasing, false);

						WelvirioGlobal.FillPtArray[0].y=pt.y+half_thick;
						WelvirioGlobal.FillPtArray[1].y=pt.y+arrow_size.y;
						WelvirioGlobal.FillPtArray[2].y=pt.y+half_thick;
		  
						WelvirioXGradient.DrawXformedPolygon(attrs_cs,
											angle != 0.0
											 ? ((WelvirioXform)WelvirioGlobal.grad_xform).matrix : null,
								 3, 0, anti_aliasing, false);
					}
				} 
				else 
				{
					// During the inner passes of an internal gradient the fill-only arrow is
					// skipped. Otherwise it is filled and then outlined with a solid 1-pixel line,
					// closed by appending a copy of the first vertex.
					if(gradient_iteration!=0 &&
						((WelvirioDrawable)object_cs).rendering_attr != null &&
						((int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)object_cs).rendering_attr).grad_type_obj).xf_value & 
						 256) != 0)
					{
						return;
					}

					if(half_thick!=0) npts=4; else npts=3;

					WelvirioXGradient.DrawXformedPolygon(attrs_cs,
										 ((angle != 0.0)
										 ? ((WelvirioXform)WelvirioGlobal.grad_xform).matrix : null), 
										 npts, 1, anti_aliasing, false);

					if(1 != ((WelvirioScreen)attrs_cs).curr_thickness) scSetGCThickness(attrs_cs, 1);
					if(((WelvirioScreen)attrs_cs).curr_line_type!=0) scSetGCLineType(attrs_cs, 0);
					scChangeLineAttributes(attrs_cs);

					WelvirioGlobal.FillPtArray[npts].x=WelvirioGlobal.FillPtArray[0].x;
					WelvirioGlobal.FillPtArray[npts].y=WelvirioGlobal.FillPtArray[0].y;
					npts++;

				WelvirioXGradient.DrawXformedPolygon(attrs_cs,
								   angle != 0.0
									 ? ((WelvirioXform)WelvirioGlobal.grad_xform).matrix : null, 
								   npts, 0, anti_aliasing, false);
				}
	  
				if(pt != null) { WelvirioUtil.FreeCacheObject(pt, 3); pt=null; }

				return;
			}

			//draw border with fill
			WelvirioGlobal.FillPtArray[0].x=head_x;
			WelvirioGlobal.FillPtArray[0].y=pt.y-arrow_size.y;
			WelvirioGlobal.FillPtArray[1].x=pt.x;
			WelvirioGlobal.FillPtArray[1].y=pt.y; 
			WelvirioGlobal.FillPtArray[2].x=head_x;
			WelvirioGlobal.FillPtArray[2].y=pt.y+arrow_size.y;

			if(has_fill) 
			{ //both fill & edge; draw fill first
				WelvirioXGradient.DrawXformedPolygon(attrs_cs,
						 ((angle != 0.0)
						  ? ((WelvirioXform)WelvirioGlobal.grad_xform).matrix : null), 
						 3, 1, anti_aliasing, false);
			}

			if(has_edge) 
			{ //either both fill and edge (drawing edge after fill) or edge only
				int draw_type;
				// For lines thicker than 1, the two base corners are moved one pixel toward pt.y
				// before the outline is drawn.
				if(thickness>1) 
				{
					WelvirioGlobal.FillPtArray[0].y+=1;
					WelvirioGlobal.FillPtArray[2].y-=1;
				}

				// With fill, the outline is closed by repeating the first corner as a fourth
				// vertex; an edge-only arrow draws an open 3-point shape. Both calls pass
				// draw_edge true.
				if(has_fill) 
				{
					draw_type=4;
					WelvirioGlobal.FillPtArray[3].x=WelvirioGlobal.FillPtArray[0].x;
					WelvirioGlobal.FillPtArray[3].y=WelvirioGlobal.FillPtArray[0].y;
				} 
				else 
				{
					draw_type=3;
				}

				WelvirioXGradient.DrawXformedPolygon(attrs_cs,
						 (angle != 0.0)
						 ? ((WelvirioXform)WelvirioGlobal.grad_xform).matrix : null, 
						 draw_type, 0, anti_aliasing, true);
			}
	  
			if(pt != null) { WelvirioUtil.FreeCacheObject(pt, 3); pt=null; }
		}

		/// <summary>
		/// Color returned by GXGetLineGetGradientColor. The same instance is overwritten on each
		/// call, so a caller must use the result before asking for another.
		/// </summary>
		private static WelvirioPoint gradient_color=null;
		/// <summary>
		/// Blends a begin color with the rendering attribute's gradient color for one inner-stroke
		/// iteration. The begin color is the fill color when edge and fill bits 1 and 4 are both
		/// set, and the edge color otherwise; bit 512 of gradient_type swaps the two ends. The
		/// weight comes from the iteration's position among the strokes and from grad_length.
		/// </summary>
		internal static WelvirioPoint GXGetLineGetGradientColor(WelvirioObject scr,
							WelvirioObject object_cs,
							int gradient_type, int iteration)
		{
			//Use a separate color object so that fill_color and edge_color are not changed

			if(gradient_color==null) gradient_color=new WelvirioPoint();

			WelvirioObject attrs;
			WelvirioPoint begin_color, end_color, tmp_color;

			WelvirioPoint cur_color=gradient_color;
			attrs=((WelvirioDrawable)object_cs).rendering_attr;
			int fill_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).fill_type).xf_value;

			if((fill_type & 5)==5) 
			{ //both edge and fill
				begin_color=((WelvirioGDataPoint)((WelvirioPolygon)object_cs).fill_color).xf_value;
			}
			else 
			{ //line only, use edge
				begin_color=((WelvirioGDataPoint)((WelvirioPolygon)object_cs).edge_color).xf_value;
			}

			end_color=((WelvirioGDataPoint)((WelvirioRenderingAttr)attrs).grad_color_obj).xf_value;
			if((gradient_type & 512) != 0) 
			{
				tmp_color=begin_color;
				begin_color=end_color;
				end_color=tmp_color;
			}

			// With bits 1 and 4 both set the outer stroke belongs to the edge, so the blend runs
			// over the remaining width and iteration 1 counts as 0.
			int size=(int)((WelvirioDDataPoint)((WelvirioPolygon)object_cs).thickness).xf_value;
			if((fill_type & 5) == 5) 
			{ //both edge and fill
				size-=2;  //gradient should be calculated w/o boundaries
				iteration--;
			}

			// Example: size 7 gives 4 iterations, so iteration i maps to i/3. With size 1 or 2 the
			// divisor is 0, so the percentage is taken as 0.
			int num_iterations=(size+1)/2;

			double iter_percent = (num_iterations > 1) ? ((double)iteration)/((double)(num_iterations-1)) : 0.0;

			//calculate gradient percentage along the line
			//scale colors and add
			double matte=((WelvirioDDataPoint)((WelvirioRenderingAttr)attrs).grad_length_obj).xf_value;

			// A negative length acts as 0, the case that keeps the begin color.
			if(matte<0) matte=0;

			double A, B;

			//scale colors between macro and micro gradients, using the intersection
			//of three regions
			if(matte==1.0) 
			{ //fully localized
				// A length of exactly 1 blends linearly, so an iteration percent of 0.25 gives 75%
				// begin and 25% end color.
				B=1.0-iter_percent;
				A=iter_percent;
			}
			else
				if(matte>1.0) 
				{
					// Lengths above 1 start part of the way toward the end color, with diff =
					// matte - 1 and A = diff + p*(1 - diff). With matte 1.5 and p 0.5, A is 0.75
					// and B is 0.25.
					double diff=matte-1.0;
					double _1_B=1.0-diff-iter_percent+diff*iter_percent;
					double _1_A=diff+iter_percent-diff*iter_percent;
					A=_1_A; B=_1_B;
				}
				else
					if(matte==0.0) 
					{ //fully global
						B=1.0;
						A=0.0;
					}
					else
						if(iter_percent <= (1.0-matte)) 
						{
							// Lengths between 0 and 1 keep the begin color for the first 1 - matte
							// of the range and blend over the rest. With matte 0.5, p 0.75 gives A
							// = (0.75 - 0.5)/0.5 = 0.5.
							B=1.0;
							A=0.0;
						}
						else 
						{
							double _1_B=(iter_percent-(1.0-matte))/matte;
							double _1_A=1.0-_1_B;
							A=_1_B; B=_1_A;
						}
    
			// Each channel is mixed as begin*B + end*A, and A + B is 1 in every branch.
			cur_color.x=begin_color.x*B+end_color.x*A;
			cur_color.y=begin_color.y*B+end_color.y*A;
			cur_color.z=begin_color.z*B+end_color.z*A;
			return cur_color;
		}


		/// <summary>
		/// Starting at index start and stepping by direction, finds the first point whose x or y
		/// differs from pt1 by at least 0.001, stopping when the index reaches end; the first
		/// candidate is read unconditionally. If that point is still within arrow_precision of pt1
		/// in both axes, and the next point is farther than arrow_precision from it, the pair moves
		/// one step on. Returns a pooled WelvirioObjectRef with ptr = pt1 and ptr2 = the found
		/// point, which the caller frees with code 7.
		/// </summary>
		internal static WelvirioObjectRef FindDiffPoint(WelvirioObject pt1,
							WelvirioObject pt_array,
							int start, int direction, int end)
		{
			WelvirioObject pt2=null;
			int ii1=start;
			// Example with start 1 and points p0, p1 equal to p0, then p2: p1 is read and matches,
			// so the loop reads p2, which differs, and stops with ii1 at 3.
			while(pt2==null || (ii1!=end && Math.Abs(((WelvirioGDataPoint)pt1).xf_value.x-((WelvirioGDataPoint)pt2).xf_value.x)<0.001 &&
				Math.Abs(((WelvirioGDataPoint)pt1).xf_value.y-((WelvirioGDataPoint)pt2).xf_value.y)<0.001)) 
			{
				pt2=(WelvirioObject)((WelvirioDynArray)pt_array).array[ii1];
				ii1+=direction;
			} 

			double arrow_precision=((WelvirioDDataValue)WelvirioGlobal.arrow_precision).value;
			if(ii1!=end && pt2!=null && Math.Abs(((WelvirioGDataPoint)pt1).xf_value.x-((WelvirioGDataPoint)pt2).xf_value.x)<arrow_precision &&
				Math.Abs(((WelvirioGDataPoint)pt1).xf_value.y-((WelvirioGDataPoint)pt2).xf_value.y)<arrow_precision) 
			{
				WelvirioObject _pt2=(WelvirioObject)((WelvirioDynArray)pt_array).array[ii1];
				if(Math.Abs(((WelvirioGDataPoint)pt2).xf_value.x-((WelvirioGDataPoint)_pt2).xf_value.x)>=arrow_precision ||
					Math.Abs(((WelvirioGDataPoint)pt2).xf_value.y-((WelvirioGDataPoint)_pt2).xf_value.y)>=arrow_precision) 
				{
					pt1=pt2; pt2=_pt2;
				}
			}

			WelvirioObjectRef ret=(WelvirioObjectRef)WelvirioUtil.GetCacheObject(7);
			ret.ptr=pt1;
			ret.ptr2=pt2;
			return ret;
		}
		
		//Copies the off-screen pixmap to the screen.
		//Returns true if double buffering is used, so no need to redraw (in expose event).
		//Returns false otherwise, and thus need to call full ScreenExpose.
		internal static bool scExposeRedrawFromDoubleBuffer(WelvirioObject scr)
		{
            // This path returns true even when the expose area misses the screen and nothing is
            // copied. real_drawable is clipped to the expose rectangle before the unscaled copy,
            // and the drawable's clip is reset afterwards.
            if(((WelvirioScreen)scr).double_buffering && !((WelvirioScreen)scr).double_buffer_empty) 
			{
				Rectangle xrect=(Rectangle)WelvirioUtil.GetCacheObject(1);
				if(ScreenRegionIntersection(scr, xrect)) 
				{
					((WelvirioScreen)scr).real_drawable.SetClip(new System.Drawing.Rectangle(xrect.x, xrect.y,
						xrect.width, xrect.height),
						System.Drawing.Drawing2D.CombineMode.Replace);
					((WelvirioScreen)scr).real_drawable.DrawImageUnscaled(
						((WelvirioScreen)scr).double_buffer_pixmap, 0, 0);

					// A null drawable only triggers a console warning; the clip reset is skipped
					// because scResetClipping would use that drawable.
					if(((WelvirioScreen)scr).drawable==null) 
					{
						System.Console.WriteLine("Warning: received paint event for " +
							" destroyed widget.");
					} 
					else 
					{
						scResetClipping(scr);
					}
				}

				if(xrect!=null) { WelvirioUtil.FreeCacheObject(xrect, 1); xrect=null; }
				return true;
			} 
	      
			return false;
		}


		/// <summary>
		/// Computes the pixel rectangle to repaint and writes it into xrect_p. It is the whole
		/// screen when no expose region exists, and otherwise the expose box clipped to the screen
		/// and widened to whole pixels. Returns false for a zero-size screen (with a zeroed
		/// rectangle) or when nothing overlaps.
		/// </summary>
		internal static bool ScreenRegionIntersection(WelvirioObject scr, Rectangle xrect_p)
		{
			WelvirioCube expose_box;
			int x=0, y=0;
			int width=((WelvirioScreen)scr).width;
			int height=((WelvirioScreen)scr).height;

			//zero-size screen: nothing to redraw
			if(width==0 || height==0) 
			{
				xrect_p.x=0; xrect_p.y=0; xrect_p.width=0; xrect_p.height=0;
				return false;
			}

			if(!((WelvirioScreen)scr).region_created) 
			{
				xrect_p.x=x; xrect_p.y=y; xrect_p.width=width; xrect_p.height=height;
				return true;
			}
  
			expose_box=((WelvirioScreen)scr).expose_box;
			//if no intersection, then exit
			if(expose_box.p2.x < -1.0 || expose_box.p1.x > width ||
				expose_box.p2.y < -1.0 || expose_box.p1.y > height)
				return false;

			// Example on a 100x50 screen with expose box (-3.5, 2.2)-(10.4, 5.6): clamping gives
			// left 0 and top 2.2. Rounding outward gives top 2, right 11 and bottom 6, so the
			// rectangle is 12 by 5 at (0, 2).
			double dleft=(x > expose_box.p1.x) ? x : expose_box.p1.x;
			double dtop=(y > expose_box.p1.y) ? y : expose_box.p1.y;
			double dright=(width-1 < expose_box.p2.x) ? width-1 : expose_box.p2.x;
			double dbottom=(height-1 < expose_box.p2.y) ? height-1 : expose_box.p2.y; 
  
			//Covering more area than box
			int left=(dleft>=0) ? (int)dleft :
							(int)Math.Floor(dleft);
			int top=(dtop>=0) ? (int)dtop : 
							(int)Math.Floor(dtop);
			int right=(dright<=0) ? (int)dright : 
							(int)Math.Ceiling(dright);
			int bottom=(dbottom<=0) ? (int)dbottom : 
							(int)Math.Ceiling(dbottom);
			int iwidth=right-left+1;
			int iheight=bottom-top+1;

			//if no intersection, then exit
			if(iwidth<=0 || iheight<=0 || right<0 || bottom<0 ||
				left>=width || top>=height)
				return false;
  
			xrect_p.x=left; xrect_p.y=top; 
			xrect_p.width=iwidth; xrect_p.height=iheight;
			return true;
		}


		/// <summary>
		/// Marks a viewport (object type 13) or a screen (11) as having a region; callers write the
		/// box itself. Other types report an error.
		/// </summary>
		internal static void CreateRegion(WelvirioObject object_cs)
		{
			switch(object_cs.object_type) 
			{
				case 13: ((WelvirioViewport)object_cs).region_created=true; break; 
				case 11: ((WelvirioScreen)object_cs).region_created=true; break;
				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}

		/// <summary>
		/// Clears the same flag and leaves the stored box as it was.
		/// </summary>
		internal static void DestroyRegion(WelvirioObject object_cs)
		{
			switch(object_cs.object_type) 
			{
				case 13: ((WelvirioViewport)object_cs).region_created=false; break;
				case 11: ((WelvirioScreen)object_cs).region_created=false; break;
				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}

		}
		
		//Called in expose: substitute data to be updated from viewport's update box
		internal static void SubstUpdateRegionForExpose(WelvirioObject scr)
		{
			// Moves the viewport's accumulated update box into the screen's expose box together
			// with its region flag, then clears the viewport's flag.
			WelvirioObject viewport=((WelvirioViewported)scr).viewport;

			((WelvirioScreen)scr).expose_box.p1.x=((WelvirioViewport)viewport).update_box.p1.x;
			((WelvirioScreen)scr).expose_box.p1.y=((WelvirioViewport)viewport).update_box.p1.y;
			((WelvirioScreen)scr).expose_box.p2.x=((WelvirioViewport)viewport).update_box.p2.x;
			((WelvirioScreen)scr).expose_box.p2.y=((WelvirioViewport)viewport).update_box.p2.y;
			((WelvirioScreen)scr).region_created=((WelvirioViewport)viewport).region_created;

			((WelvirioViewport)viewport).region_created=false;
		}

		/// <summary>
		/// Unions an expose rectangle into the screen's expose box, converting width and height to
		/// inclusive corners, so X 10 and Width 5 give p1.x 10 and p2.x 14. The first rectangle
		/// after the region was cleared replaces the box instead of growing it.
		/// </summary>
		internal static void scAddExposeBoxToRegion(WelvirioObject scr, System.Drawing.Rectangle event_cs)
		{
			bool first;

			if(!((WelvirioScreen)scr).region_created) 
			{
				CreateRegion(scr);
				first=true;
			} else first=false;
  
			WelvirioCube box=(WelvirioCube)WelvirioUtil.GetCacheObject(2);
			box.p1.x=event_cs.X;
			box.p1.y=event_cs.Y;
			box.p2.x=event_cs.X+event_cs.Width-1;
			box.p2.y=event_cs.Y+event_cs.Height-1;

			if(first) 
			{
				((WelvirioScreen)scr).expose_box.p1.x=box.p1.x;
				((WelvirioScreen)scr).expose_box.p1.y=box.p1.y;
				((WelvirioScreen)scr).expose_box.p2.x=box.p2.x;
				((WelvirioScreen)scr).expose_box.p2.y=box.p2.y;
			} 
			else 
			{
				if(box.p1.x<((WelvirioScreen)scr).expose_box.p1.x)
					((WelvirioScreen)scr).expose_box.p1.x=box.p1.x;
				if(box.p1.y<((WelvirioScreen)scr).expose_box.p1.y) 
					((WelvirioScreen)scr).expose_box.p1.y=box.p1.y;
				if(box.p2.x>((WelvirioScreen)scr).expose_box.p2.x)
					((WelvirioScreen)scr).expose_box.p2.x=box.p2.x;
				if(box.p2.y>((WelvirioScreen)scr).expose_box.p2.y)
					((WelvirioScreen)scr).expose_box.p2.y=box.p2.y;
			}

			if(box!=null) { WelvirioUtil.FreeCacheObject(box, 2); box=null; }
		}

		/// <summary>
		/// Grows the viewport's update box by a bounding box padded with one pixel on each side in
		/// x and y, creates the region on first use, and sets something_to_update.
		/// </summary>
		internal static void vpAddBoxToRegion(WelvirioObject viewport, WelvirioCube bounding_box)
		{
			WelvirioCube tmp;
			bool first;

			if(!((WelvirioViewport)viewport).region_created) {
			 if(((WelvirioViewport)viewport).something_to_update) {
				//Have determined something to update in this viewport,
				//and cleared region, so can't add a new box
				return;
			 }
			 CreateRegion(viewport);
			 first=true;
			} else first=false;

			tmp=(WelvirioCube)WelvirioUtil.GetCacheObject(2);
			tmp.CopyFrom(bounding_box);
			// For example, a box from (10, 20) to (30, 40) is added as (9, 19) to (31, 41).
			tmp.p1.x--; tmp.p2.x++;
			tmp.p1.y--; tmp.p2.y++;

			if(first) 
			{
				((WelvirioViewport)viewport).update_box.p1.x=tmp.p1.x;
				((WelvirioViewport)viewport).update_box.p1.y=tmp.p1.y;
				((WelvirioViewport)viewport).update_box.p2.x=tmp.p2.x; 
				((WelvirioViewport)viewport).update_box.p2.y=tmp.p2.y;
			} 
			else 
			{
				if(tmp.p1.x<((WelvirioViewport)viewport).update_box.p1.x) 
					((WelvirioViewport)viewport).update_box.p1.x=tmp.p1.x;
				if(tmp.p1.y<((WelvirioViewport)viewport).update_box.p1.y)
					((WelvirioViewport)viewport).update_box.p1.y=tmp.p1.y;
				if(tmp.p2.x>((WelvirioViewport)viewport).update_box.p2.x)
					((WelvirioViewport)viewport).update_box.p2.x=tmp.p2.x;
				if(tmp.p2.y>((WelvirioViewport)viewport).update_box.p2.y)
					((WelvirioViewport)viewport).update_box.p2.y=tmp.p2.y;
			}

			((WelvirioViewport)viewport).something_to_update=true;

			if(tmp!=null) { WelvirioUtil.FreeCacheObject(tmp, 2); tmp=null; }
		}

		/// <summary>
		/// Adds the area touched by moving one polygon point, taken as the point together with its
		/// valid neighbours. It wraps around at the ends when the shape has more than two points
		/// and is filled, or has an edge with an open type other than 1.
		/// </summary>
		internal static void vpAddPyPointBoxToRegion(WelvirioObject viewport,
				 WelvirioObject polygon, WelvirioObject point)
		{
			WelvirioObject pt_array=((WelvirioPolygon)polygon).pt_array;
			int fill_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)polygon).fill_type).xf_value;
			int open_type=(int)((WelvirioDDataPoint)((WelvirioPolygon)polygon).open_type).xf_value;
			int num_points=((WelvirioDynArray)pt_array).size;
			bool connect_ends=(num_points>2 &&
					 ((fill_type & 0x00000002) != 0 ||
					  ((fill_type & 0x00000001) != 0 && open_type!=1)));
			double thick=((WelvirioDDataPoint)((WelvirioPolygon)polygon).thickness).xf_value;

			// Find moves the array's current_index onto the point, so the old index is saved and
			// restored at the end. A point that is not in the array reports an error and leaves
			// the region unchanged.
			int old_index=((WelvirioDynArray)pt_array).current_index;
			if(((WelvirioContainer)pt_array).Find(point, 0, 0, null, 0, 0)==null) 
			{
				WelvirioGlobal.ErrorHandler("Can't locate polygon's point.", 0, null);
				return;
			}

			int current_index=((WelvirioDynArray)pt_array).current_index;

			WelvirioObject begin, end;

			if(current_index!=0) 
			{
				begin=(WelvirioObject)((WelvirioDynArray)pt_array).array[current_index-1];
			}
			else if(connect_ends) 
			{
				begin=(WelvirioObject)((WelvirioDynArray)pt_array).array[((WelvirioDynArray)pt_array).size-1];
			} 
			else begin=null;

			if(current_index!=num_points-1) 
			{
				end=(WelvirioObject)((WelvirioDynArray)pt_array).array[current_index+1];
			} 
			else if(connect_ends) 
			{
				end=(WelvirioObject)((WelvirioDynArray)pt_array).array[0];
			} 
			else end=null;

			if(begin!=null && !begin.is_valid) begin=null;
			if(end!=null && !end.is_valid) end=null;

			// A point with no valid neighbour adds nothing.
			if( begin!=null || end!=null) 
			{
				vpAddLineBoxToRegion(viewport, begin, point, end, thick);
			}

			((WelvirioDynArray)pt_array).current_index=old_index;
		}
		
		/// <summary>
		/// Adds the union of boxes around point2 and the non-null point1 and point3, each padded by
		/// half the line width in x, y and z; vpAddBoxToRegion then adds its own one-pixel margin.
		/// </summary>
		internal static void vpAddLineBoxToRegion(WelvirioObject viewport,
				  WelvirioObject point1, WelvirioObject point2, WelvirioObject point3, double width)
		{
			// Assume that point2 is always included
			// point1 and point3 may be null. Called by vpAddPyPointBoxToRegion
			WelvirioCube tmp=(WelvirioCube)WelvirioUtil.GetCacheObject(2);
			WelvirioCube line=(WelvirioCube)WelvirioUtil.GetCacheObject(2);
			// The cast binds before the division, so width 5.7 gives 5 / 2 = 2.
			int half_width=(int)width/2;

			line.p1.x=((WelvirioGDataPoint)point2).xf_value.x-half_width;
			line.p1.y=((WelvirioGDataPoint)point2).xf_value.y-half_width;
			line.p1.z=((WelvirioGDataPoint)point2).xf_value.z-half_width;
			line.p2.x=((WelvirioGDataPoint)point2).xf_value.x+half_width;
			line.p2.y=((WelvirioGDataPoint)point2).xf_value.y+half_width;
			line.p2.z=((WelvirioGDataPoint)point2).xf_value.z+half_width;

			if(point1!=null) 
			{
				tmp.p1.x=((WelvirioGDataPoint)point1).xf_value.x-half_width;
				tmp.p1.y=((WelvirioGDataPoint)point1).xf_value.y-half_width;
				tmp.p1.z=((WelvirioGDataPoint)point1).xf_value.z-half_width;
				tmp.p2.x=((WelvirioGDataPoint)point1).xf_value.x+half_width;
				tmp.p2.y=((WelvirioGDataPoint)point1).xf_value.y+half_width;
				tmp.p2.z=((WelvirioGDataPoint)point1).xf_value.z+half_width;

				if(tmp.p1.x<line.p1.x) line.p1.x=tmp.p1.x;
				if(tmp.p1.y<line.p1.y) line.p1.y=tmp.p1.y;
				if(tmp.p1.z<line.p1.z) line.p1.z=tmp.p1.z;
				if(tmp.p2.x>line.p2.x) line.p2.x=tmp.p2.x;
				if(tmp.p2.y>line.p2.y) line.p2.y=tmp.p2.y;
				if(tmp.p2.z>line.p2.z) line.p2.z=tmp.p2.z;
			}
			if(point3!=null) 
			{
				tmp.p1.x=((WelvirioGDataPoint)point3).xf_value.x-half_width;
				tmp.p1.y=((WelvirioGDataPoint)point3).xf_value.y-half_width;
				tmp.p1.z=((WelvirioGDataPoint)point3).xf_value.z-half_width;
				tmp.p2.x=((WelvirioGDataPoint)point3).xf_value.x+half_width;
				tmp.p2.y=((WelvirioGDataPoint)point3).xf_value.y+half_width;
				tmp.p2.z=((WelvirioGDataPoint)point3).xf_value.z+half_width;

				if(tmp.p1.x<line.p1.x) line.p1.x=tmp.p1.x;
				if(tmp.p1.y<line.p1.y) line.p1.y=tmp.p1.y;
				if(tmp.p1.z<line.p1.z) line.p1.z=tmp.p1.z;
				if(tmp.p2.x>line.p2.x) line.p2.x=tmp.p2.x;
				if(tmp.p2.y>line.p2.y) line.p2.y=tmp.p2.y;
				if(tmp.p2.z>line.p2.z) line.p2.z=tmp.p2.z;
			}

			vpAddBoxToRegion(viewport, line);

			if(tmp!=null) { WelvirioUtil.FreeCacheObject(tmp, 2); tmp=null; }
			if(line!=null) { WelvirioUtil.FreeCacheObject(line, 2); line=null; }
		}

		/// <summary>
		/// Returns true when no update region exists; otherwise it returns true only if the update
		/// box overlaps the screen widened by one pixel on each side.
		/// </summary>
		internal static bool vpRegionIntersectsScreen(WelvirioObject viewport)
		{
			if(!((WelvirioViewport)viewport).region_created)
				return true;

			WelvirioCube region=((WelvirioViewport)viewport).update_box;
			WelvirioObject scr=((WelvirioViewport)viewport).screen;
			return !(region.p2.x < -1 || region.p1.x > ((WelvirioScreen)scr).width+1 ||
				region.p2.y < -1 || region.p1.y > ((WelvirioScreen)scr).height+1);
		}
		
		//Returns 0 if objects don't intersect, 1 if they partially do, and
		//2 if object is inside
		internal static int obIntersectWithRegion(WelvirioObject object_cs, WelvirioObject region_object)
		{
			WelvirioCube object_box;
			bool intersects_flag;

			// The object's box is padded by one pixel in x and y before the test. The region is
			// the viewport's update box for type 13 and the screen's expose box otherwise, and
			// touching edges count as overlap.
			object_box=(WelvirioCube)WelvirioUtil.GetCacheObject(2);
			object_box.CopyFrom(((WelvirioDrawable)object_cs).bounding_box);
			object_box.p1.x--; object_box.p2.x++;
			object_box.p1.y--; object_box.p2.y++;

			WelvirioCube region=((region_object.object_type == 13) ? ((WelvirioViewport)region_object).update_box : ((WelvirioScreen)region_object).expose_box);

			intersects_flag = region.p1.x <= object_box.p2.x &&region.p2.x >= object_box.p1.x &&
				region.p1.y <= object_box.p2.y && region.p2.y >= object_box.p1.y;

			if(!intersects_flag) 
			{
				if(object_box!=null) { WelvirioUtil.FreeCacheObject(object_box, 2); object_box=null; }
				return 0; 
			}

			//check if inside
			if(object_box.p1.x >= region.p1.x && object_box.p2.x <= region.p2.x &&
				object_box.p1.y >= region.p1.y && object_box.p2.y <= region.p2.y) 
			{
				if(object_box!=null) { WelvirioUtil.FreeCacheObject(object_box, 2); object_box=null; }
				return 2; 
			}

			if(object_box!=null) { WelvirioUtil.FreeCacheObject(object_box, 2); object_box=null; }
			return 1;
		}
		
		/// <summary>
		/// Clips the screen's Graphics to the region of region_object. It resets to the full screen
		/// instead when no region exists or the screen's own padded box lies entirely inside the
		/// region. The clip origin is floored and the size is floor(p2 - origin + 1), so p1.x 3.7
		/// and p2.x 10.2 give x 3 and width 8, covering pixels 3 to 10.
		/// </summary>
		internal static void scSetClipping(WelvirioObject scr, WelvirioObject region_object)
		{
			if(((region_object.object_type == 13) ? !((WelvirioViewport)region_object).region_created : !((WelvirioScreen)region_object).region_created) ||
				obIntersectWithRegion(scr, region_object)==2)
			{
				scResetClipping(scr);
				return;
			}
  
			WelvirioCube region=((region_object.object_type == 13) ? ((WelvirioViewport)region_object).update_box : ((WelvirioScreen)region_object).expose_box);
			double x=Math.Floor(region.p1.x);
			double y=Math.Floor(region.p1.y);
			float width=(float)Math.Floor(region.p2.x-x+1);
			float height=(float)Math.Floor(region.p2.y-y+1);

			RectangleF rect=new RectangleF((float)x, (float)y,
							width, height);
			((WelvirioScreen)scr).drawable.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Replace);
			((WelvirioScreen)scr).is_clipped=true;
		}

		/// <summary>
		/// Intersects rect in place with the rectangle (x, y, width, height), taking both as
		/// inclusive pixel ranges; an empty result zeroes rect and returns false. For example, rect
		/// (0, 0, 10, 10) with (5, 5, 10, 10) becomes (5, 5, 5, 5).
		/// </summary>
		internal static bool ClipXRectangle(Rectangle rect, int x, int y, int width, int height)
		{
			int right2=x+width-1;
			int bottom2=y+height-1;
			int right1=rect.x+rect.width-1;
			int bottom1=rect.y+rect.height-1;

			int left=x > rect.x ? x : rect.x;
			int top=y > rect.y ? y : rect.y;
			int right=right2 < right1 ? right2 : right1;
			int bottom=bottom2 < bottom1 ? bottom2 : bottom1;

			if(left > right || top > bottom) 
			{ //no intersection
				rect.x=0;  rect.y=0; rect.width=0; rect.height=0;
				return false;
			}

			rect.x=left; rect.y=top; rect.width=right-left+1; rect.height=bottom-top+1;
			return true;
		}

		/// <summary>
		/// Clips to the whole screen and clears is_clipped.
		/// </summary>
		internal static void scResetClipping(WelvirioObject scr)
		{
			((WelvirioScreen)scr).drawable.SetClip(new System.Drawing.Rectangle(0, 0, ((WelvirioScreen)scr).width,
				((WelvirioScreen)scr).height),
				System.Drawing.Drawing2D.CombineMode.Replace);
			((WelvirioScreen)scr).is_clipped=false;
		}
		
		/// <summary>
		/// Snapshots a region object's flag into a pooled WelvirioClipInfo, copying the box as well
		/// only when a region exists; RestoreClipInfo puts them back and frees the snapshot.
		/// </summary>
		internal static WelvirioClipInfo CreateClipInfo(WelvirioObject region_object)
		{
			WelvirioClipInfo clip_info=(WelvirioClipInfo)WelvirioUtil.GetCacheObject(13);
			if(region_object.object_type == 13)
			{
				clip_info.region_created=((WelvirioViewport)region_object).region_created;
				if(((WelvirioViewport)region_object).region_created)
					clip_info.bounding_box.CopyFrom(((WelvirioViewport)region_object).update_box);
			}
			else
			{
				clip_info.region_created=((WelvirioScreen)region_object).region_created;
				if(((WelvirioScreen)region_object).region_created)
					clip_info.bounding_box.CopyFrom(((WelvirioScreen)region_object).expose_box);
			}
			return clip_info;
		}

		internal static void RestoreClipInfo(WelvirioObject region_object, WelvirioClipInfo clip_info)
		{
			// The region is cleared first, so a snapshot without a region leaves the object with
			// none; the box is copied back only when the snapshot had one.
			DestroyRegion(region_object);
			if(region_object.object_type == 13)
			{
				((WelvirioViewport)region_object).region_created=clip_info.region_created;
				if(((WelvirioViewport)region_object).region_created)
					((WelvirioViewport)region_object).update_box.CopyFrom(clip_info.bounding_box);
			}
			else
			{
				((WelvirioScreen)region_object).region_created=clip_info.region_created;
				if(((WelvirioScreen)region_object).region_created)
					((WelvirioScreen)region_object).expose_box.CopyFrom(clip_info.bounding_box);
			}
			if(clip_info!=null) { WelvirioUtil.FreeCacheObject(clip_info, 13); clip_info=null; }
		}

		//Sets clip to the given rectangle intersected with the current region.
		//Returns null if the intersection is empty.
		internal static WelvirioClipInfo scSetDrawClipToRect(WelvirioObject scr, WelvirioMessage msg,
					int x, int y, int width, int height)
		{
			// Temporarily narrows drawing to a rectangle, working on the viewport's region when
			// no_screen_set is set and on the screen's otherwise. The current region is saved and
			// replaced by its intersection with the rectangle, or by the rectangle when there was
			// no region, and is then applied. The returned snapshot must be handed to
			// scResetDrawClipToRect.
			WelvirioObject region_object;
			if(((WelvirioDrawMessage)msg).no_screen_set) 
			{
				region_object=((WelvirioViewported)scr).viewport;
			}
			else region_object=scr;
 
			WelvirioCube member_box=(WelvirioCube)WelvirioUtil.GetCacheObject(2);
			member_box.p1.x=x; member_box.p1.y=y;
			member_box.p2.x=x+width-1; member_box.p2.y=y+height-1;

			WelvirioCube region=((region_object.object_type == 13) ? ((WelvirioViewport)region_object).update_box : ((WelvirioScreen)region_object).expose_box);
 
			// An existing region that misses the rectangle returns null before any region state is
			// changed.
			if((region_object.object_type == 13) ? ((WelvirioViewport)region_object).region_created : ((WelvirioScreen)region_object).region_created) 
			{
				if( !(region.p1.x <= member_box.p2.x && region.p2.x >= member_box.p1.x &&
					region.p1.y <= member_box.p2.y && region.p2.y >= member_box.p1.y)) 
				{
					//intersection is empty, don't draw
					if(member_box!=null) { WelvirioUtil.FreeCacheObject(member_box, 2); member_box=null; }
					return null;
				}
			}

			// The snapshot is taken before CreateRegion sets the flag, so it records whether a
			// region existed.
			WelvirioClipInfo stored_clip=CreateClipInfo(region_object);
			CreateRegion(region_object);

			//clip new bounding box to the system bounding box
			if(stored_clip.region_created) 
			{
				WelvirioCube tmp=(WelvirioCube)WelvirioUtil.GetCacheObject(2);

				// Example: region (0, 0)-(50, 50) and a rectangle at x 40, y 10 with width 20 and
				// height 5 give member box (40, 10)-(59, 14) and a new region (40, 10)-(50, 14).
				tmp.p1.x=(region.p1.x>member_box.p1.x) ? 
						region.p1.x : member_box.p1.x;
				tmp.p1.y=(region.p1.y>member_box.p1.y) ? 
						region.p1.y : member_box.p1.y;
				tmp.p2.x=(region.p2.x<member_box.p2.x) ? 
						region.p2.x : member_box.p2.x;
				tmp.p2.y=(region.p2.y<member_box.p2.y) ? 
						region.p2.y : member_box.p2.y;
				
				//assume region is always non-zero here
				region.CopyFrom(tmp);
				if(tmp!=null) { WelvirioUtil.FreeCacheObject(tmp, 2); tmp=null; }
			} 
			else 
			{
				region.CopyFrom(member_box);
			}

			scSetClipping(scr, region_object);

			if(member_box!=null) { WelvirioUtil.FreeCacheObject(member_box, 2); member_box=null; }
			return stored_clip;
		}

		/// <summary>
		/// Restores the snapshot from scSetDrawClipToRect, which frees it, and reapplies the
		/// restored region as the clip.
		/// </summary>
		internal static void scResetDrawClipToRect(WelvirioObject scr, WelvirioMessage msg,
				   WelvirioClipInfo clip_info)
		{
			WelvirioObject region_object;
			if(((WelvirioDrawMessage)msg).no_screen_set) 
			{
				region_object=((WelvirioViewported)scr).viewport;
			}
			else region_object=scr;

			RestoreClipInfo(region_object, clip_info);
			scSetClipping(scr, region_object);
		}

		internal static WelvirioClipInfo scSetPrintClipToRect(WelvirioObject scr, WelvirioMessage msg,
					  int x, int y, int width, int height)
		{
			// Print output clips with GDI+ regions. The current clip is saved in the snapshot and
			// intersected with the rectangle, unless the rectangle is not visible in it, in which
			// case null is returned.
			System.Drawing.Region saved_clip=((WelvirioScreen)scr).drawable.Clip;
			if(!saved_clip.IsVisible(x, y, width, height)) return null;

			WelvirioClipInfo clip_info=(WelvirioClipInfo)WelvirioUtil.GetCacheObject(13);
			clip_info.saved_clip=saved_clip;
			((WelvirioScreen)scr).drawable.IntersectClip(new System.Drawing.Rectangle(x, y, width, height));

			return clip_info;
		}

		/// <summary>
		/// Puts the saved GDI+ clip back and frees the snapshot.
		/// </summary>
		internal static void scResetPrintClipToRect(WelvirioObject scr, WelvirioMessage msg,
				   WelvirioClipInfo clip_info)
		{
			((WelvirioScreen)scr).drawable.SetClip(clip_info.saved_clip, System.Drawing.Drawing2D.CombineMode.Replace);

			if(clip_info!=null) { WelvirioUtil.FreeCacheObject(clip_info, 13); clip_info=null; }
		}

		/// <summary>
		/// Picks the clip pair for the message's draw_type: 0 for screen drawing, 1 for printing
		/// through GDI+, and 2 for PostScript. For PostScript the graphics state is pushed and
		/// clipped, and an empty snapshot is returned only as a token that scResetClipToRect pops
		/// and frees.
		/// </summary>
		internal static WelvirioClipInfo scSetClipToRect(WelvirioObject scr, WelvirioMessage msg,
					int x, int y, int width, int height)
		{
			switch(((WelvirioBaseDrawMessage)msg).draw_type) 
			{
				case 0: return scSetDrawClipToRect(scr, msg, x, y, width, height);

				case 1: return scSetPrintClipToRect(scr, msg, x, y, width, height);

				case 2:
				WelvirioPostScript.PSPush(((WelvirioStaticDrawMessage)msg).ps_stream, 0, 0);
				WelvirioPostScript.PSSetClipping(((WelvirioStaticDrawMessage)msg).ps_stream,
						x, y, x+width-1, y+height-1);
				return (WelvirioClipInfo)WelvirioUtil.GetCacheObject(13);

				default:
				WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
				return null;
			}
		}

		internal static void scResetClipToRect(WelvirioObject scr, WelvirioMessage msg,
				   WelvirioClipInfo stored_clip)
		{
			switch(((WelvirioBaseDrawMessage)msg).draw_type) 
			{
				case 0: scResetDrawClipToRect(scr, msg, stored_clip); return;

				case 1: scResetPrintClipToRect(scr, msg, stored_clip); return;

				case 2:
				WelvirioPostScript.PSPop(((WelvirioStaticDrawMessage)msg).ps_stream);
				if(stored_clip!=null) { WelvirioUtil.FreeCacheObject(stored_clip, 13); stored_clip=null; }
				break;

				default:
				WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null);
				break;
			}
		}
		
		/// <summary>
		/// Paints a viewport's background and 3D shadow border. Widget types 0, 2, 5, 6, 18 and 29
		/// get both, types 7, 23 and 24 get only the shadow, and other types get neither. The
		/// background is a solid rectangle in the fill color or a gradient. A pressed or inactive
		/// widget of type 2 on stream 0 is dimmed with factor 0.6 and, when pressed, drawn with its
		/// shadow inverted.
		/// </summary>
		internal static void vpDraw( WelvirioObject viewport,  WelvirioMessage msg)
		{
			WelvirioObject scr;
			bool is_active=true, fill_background, draw_shadow, widget_clip;
			bool button_down=false;

			scr=((WelvirioViewport)viewport).screen;

			// Widget clipping applies only to top-level print passes (draw_type 1 with print depth
			// 0) that request it. The background then covers the message's clip rectangle, and the
			// shadow border is not drawn.
			widget_clip=((WelvirioBaseDrawMessage)msg).draw_type == 1 &&
				((WelvirioStaticDrawMessage)msg).widget_clip &&
				((WelvirioBaseDrawMessage)msg).print_depth == 0;

			switch(((WelvirioScreen)scr).widget_type) 
			{
				case 0:
				case 2:
				case 5:
				case 6:
				case 18:
				case 29:
				draw_shadow=true;
				fill_background=true;
				break;

				case 7:
				case 23:
				case 24:
				draw_shadow=true;
				fill_background=false;
				break;

				default: draw_shadow=false; fill_background=false; break;
			}

			if(((WelvirioScreen)scr).widget_type == 2 && ((WelvirioScreen)scr).stream_type == 0)
			{
				// The ActiveState resource is read as a number: 0 marks the widget inactive, and a
				// missing resource keeps it active.
				WelvirioDouble resource_value=(WelvirioDouble)WelvirioResUtil.obGetTypedResourceGen(viewport,
							"ActiveState", 2, false, false, false);

				if(resource_value !=null) 
				{
					is_active=((int)resource_value.dvalue != 0);
					if(resource_value!=null) { WelvirioUtil.FreeCacheObject(resource_value, 4); resource_value=null; }
				}
				button_down=(WelvirioButtonHandler.PressedButton==viewport);
			}
 
			if(fill_background) 
			{
				int grad_type = (((WelvirioDrawable)viewport).rendering_attr != null) ? (int)((WelvirioDDataPoint)((WelvirioRenderingAttr)((WelvirioDrawable)viewport).rendering_attr).grad_type_obj).xf_value : 0;
				bool has_fill=((grad_type & 0x000000ff) != 0);
 
				int width=((WelvirioScreen)scr).width;
				int height=((WelvirioScreen)scr).height;
				int x_offset=0;
				int y_offset=0;
				bool draw_solid;
				// Stream types 0 and 1 paint a solid background; PostScript paints only gradients.
				switch(((WelvirioScreen)scr).stream_type) 
				{
					case 0: draw_solid=true; break;

					case 1:
					if(widget_clip) 
					{
						width=((WelvirioStaticDrawMessage)msg).clip_width;
						height=((WelvirioStaticDrawMessage)msg).clip_height;
						x_offset=((WelvirioStaticDrawMessage)msg).clip_x;
						y_offset=((WelvirioStaticDrawMessage)msg).clip_y;
					}
					draw_solid=true;
					break;

					default: draw_solid=false; break;
				}

				if(draw_solid && !has_fill) 
				{
					WelvirioXScreen.scChangeColor(scr, ((WelvirioViewport)viewport).fill_color_obj,
						(!is_active || button_down) ? 0.6 : 1.0, viewport);
					DrawRect(scr, x_offset, y_offset, width,
							height, 1, true);
				}

				//fill gradient styles
				if(has_fill) 
				{
					// p2 is set to offset + size, one beyond the last pixel at the right and
					// bottom edges.
					WelvirioCube region=(WelvirioCube)WelvirioUtil.GetCacheObject(2);
					region.p1.x=x_offset; region.p1.y=y_offset;
					region.p2.x=x_offset+width; region.p2.y=y_offset+height;
					region.p1.z=0.0; region.p2.z=0.0;

					bool no_screen_set=msg.type == 38 &&
						((WelvirioDrawMessage)msg).no_screen_set;

					WelvirioXGradient.InitClip(scr, viewport, no_screen_set);
					WelvirioXGradient.GradientFill(scr, viewport, 
								  region, true, 0, 0, 0, 0, 0);
					WelvirioXGradient.ResetClip(scr, no_screen_set, true);

					if(region!=null) { WelvirioUtil.FreeCacheObject(region, 2); region=null; }
				}
			}

			if(!widget_clip) 
			{
				//3D shadow border
				if(draw_shadow) 
				{
					// A zero thickness draws no shadow. When the button is down the value is
					// negated, which Draw3DRectangle takes as an inverted bevel.
					int shadow_offset=(int)((WelvirioDDataPoint)((WelvirioScreen)scr).shadow_thickness_obj).xf_value;
					if(shadow_offset != 0) 
					{
						if(button_down)   
							shadow_offset*=-1;

						int thickness_adjust=((WelvirioScreen)scr).thickness_hint;
						// Scrollbars are excluded: pan bit 2 removes ScrollbarWidth from the width
						// and bit 1 from the height, and thickness_hint insets both sides.
						// Negative sizes are clamped to 0, which Draw3DRectangle skips.
						int width=((((WelvirioViewport)viewport).pan & 2) != 0) ? 
							((WelvirioScreen)((WelvirioViewport)viewport).screen).width-(int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value : ((WelvirioScreen)((WelvirioViewport)viewport).screen).width;
						width-=2*thickness_adjust;
						int height=((((WelvirioViewport)viewport).pan & 1) != 0) ? 
							((WelvirioScreen)((WelvirioViewport)viewport).screen).height-(int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value : ((WelvirioScreen)((WelvirioViewport)viewport).screen).height;
						height-=2*thickness_adjust;
						Draw3DRectangle(((WelvirioViewport)viewport).screen, 
							 thickness_adjust,  thickness_adjust, 
							 (width  > 0) ? width : 0, 
							 (height > 0) ? height : 0,
							 ((WelvirioGDataPoint)((WelvirioViewport)viewport).fill_color_obj).xf_value, 
							 shadow_offset,  false, false, true);
					}
				}
			}
		}

		//Get viewport border width for both normal drawing and printing.
		internal static int vpGetBorderWidth(WelvirioObject viewport)
		{
			WelvirioObject scr=((WelvirioViewport)viewport).screen;
			if(((WelvirioScreen)scr).scNativeWidgetBG())
				return 0;

			//clip borders for top shells so they won't be visible inside viewport
			int width=(int)((WelvirioDDataPoint)((WelvirioViewport)viewport).thick_obj).xf_value;
			// Top-level screens, those with no parent widget and either no parent screen or a
			// nonzero top_shell_type, have their border capped at 1 pixel; a native widget
			// background gives no border at all.
			if( ((WelvirioScreen)scr).parent_widget == null && (((WelvirioScreen)scr).parent_screen == null ||
				 ((WelvirioScreen)scr).top_shell_type!=0) ) 
			{
				width=(width < 1) ? width : 1;
			}
			return width;
		}

		/// <summary>
		/// Draws the viewport border as size nested 1-pixel rectangles in the edge color, each one
		/// pixel further in, leaving room for scrollbars on the right and bottom. On-screen drawing
		/// of a top-level screen draws no border, while printing one starts the rectangles size
		/// pixels outside the screen.
		/// </summary>
		internal static void vpDrawBorder(WelvirioObject viewport, WelvirioMessage msg)
		{
			WelvirioObject scr;
			int ii1;
			int offset=0, bottom_insert=0, right_insert=0;

			scr=((WelvirioViewport)viewport).screen;
			if(((WelvirioScreen)scr).scNativeWidgetBG())
				return;

			int size=vpGetBorderWidth(viewport);

			//no border
			if(size <= 0) return;

			//adjust for scrollbars
			if((((WelvirioViewport)viewport).pan & 1) != 0) 
			{
				bottom_insert=(int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value; 
			}
			if((((WelvirioViewport)viewport).pan & 2) != 0) 
			{
				right_insert=(int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value; 
			}
    
			switch(((WelvirioBaseDrawMessage)msg).draw_type) 
			{
				case 0: //normal on-screen drawing
				if(((WelvirioScreen)scr).parent_widget == null && (((WelvirioScreen)scr).parent_screen == null ||
					((WelvirioScreen)scr).top_shell_type!=0) ) 
				
					return;
				break;

				case 1: //drawing with adjusted offset
				if(((WelvirioScreen)scr).parent_widget == null && (((WelvirioScreen)scr).parent_screen == null ||
					((WelvirioScreen)scr).top_shell_type!=0) ) 
					
					offset=size; 
				break;
			}

			WelvirioXScreen.scChangeColor(scr, ((WelvirioViewport)viewport).edge_color_obj, 1.0, viewport);
			if(1 != ((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, 1);
			if(((WelvirioScreen)scr).curr_line_type!=0) scSetGCLineType(scr, 0);
			scChangeLineAttributes(scr);

			for(ii1=0;ii1<size;ii1++)
			  if(offset==0)
				DrawRect(scr, ii1, ii1, ((WelvirioScreen)scr).width-2*ii1-right_insert,
						 ((WelvirioScreen)scr).height-2*ii1-bottom_insert,
						 0, false);
			  else
				DrawRect(scr, -offset+ii1, -offset+ii1,
						 ((WelvirioScreen)scr).width+1+offset+ii1, ((WelvirioScreen)scr).height+1+offset+ii1,
						 0, false);
		}

		/// <summary>
		/// Draws a bevelled frame: the bottom and right lines first, then the top and left, with
		/// thickness lines each, optionally over a background fill and inside a 1-pixel border. A
		/// negative thickness swaps the colors of the two groups. Zero or negative sizes draw
		/// nothing, and the bevel needs a width and height of at least twice the thickness.
		/// </summary>
		internal static void Draw3DRectangle(WelvirioObject scr,
							 int x, int y, int width, int height, WelvirioPoint color,
							 int thickness, bool draw_border, bool draw_background, bool draw_accent)
		{
			int ii1;
			bool special_case=false;
			bool inverted, accent;
			double direct_factor, inverted_factor, accent_factor;
			WelvirioPoint color1, color2;
			WelvirioPoint light_color=null;
			WelvirioPoint dark_color=null;
			WelvirioObject viewport;

			if(width<=0 || height <=0) return;

			if(thickness<0) 
			{
				inverted=true;
				thickness*=-1;
			} else inverted=false;

			if(1 != ((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, 1);
			if( ((WelvirioScreen)scr).curr_line_type!=0) scSetGCLineType(scr, 0);
			scChangeLineAttributes(scr);

			// Colors with any channel above 0.447 are drawn with factors passed to scChangeColor:
			// 0.25, 0.5, and a third of 0.75 above 0.9, 2 above 0.6 and 3 otherwise. Darker colors
			// instead get derived colors, the base plus 0.447 and plus 0.9 per channel, at factor
			// 1, and no accent line.
			if( color.x > 0.447 || 
				color.y > 0.447 || 
				color.z > 0.447) 
			{
				//special case for very bright colors
				if(color.x > 0.9 || color.y > 0.9 || color.z > 0.9) 
				{
					direct_factor=0.25; inverted_factor=0.50; accent_factor=0.75;
				}
				else 
				{
					direct_factor=0.25; inverted_factor=0.50;
					if(color.x > 0.6 || color.y > 0.6 || color.z > 0.6) accent_factor=2.0;
					else accent_factor=3.0;
				}
				color1=color;
				color2=color;
			} 
			else 
			{
				special_case=true;
				light_color=(WelvirioPoint)WelvirioUtil.GetCacheObject(3);
				dark_color=(WelvirioPoint)WelvirioUtil.GetCacheObject(3);
				light_color.x=color.x+0.447;
				light_color.y=color.y+0.447;
				light_color.z=color.z+0.447;
				dark_color.x=color.x+0.9;
				dark_color.y=color.y+0.9;
				dark_color.z=color.z+0.9;				
				color1=light_color;
				color2=dark_color;

				direct_factor=1.0; inverted_factor=1.0; accent_factor=1.0;
			}

			viewport=((WelvirioViewported)scr).viewport;
			if(draw_background) 
			{
				WelvirioXScreen.scChangeColor(scr, color1, inverted_factor, viewport);
				DrawRect(scr, x, y, (float)width+1, (float)height+1, 1, false);
			}

			if(draw_border) 
			{
				WelvirioXScreen.scChangeColor(scr, color, direct_factor, viewport);
				DrawRect(scr, x, y, (float)width+1, (float)height+1, 0, false);
			}
    
			if(draw_border) 
			{
				x+=1; y+=1; width-=2; height-=2;
			}
    
			// For example, thickness 3 needs at least 6 by 6 after the border inset. Lines move
			// one pixel inward per step, with ii1 counting from the outside.
			if(thickness > 0 && width >= 2*thickness && height >= 2*thickness)
			{
				for(ii1=0;ii1<thickness;ii1++) 
				{
					// The accent line is the outermost line of a raised bevel and the innermost of
					// an inverted one, and it is drawn only for bevels thicker than one line made
					// from a bright color.
					accent=draw_accent && !special_case && thickness>1 &&
						 ( (!inverted && ii1==0) || (inverted && ii1==thickness-1) );
					if(!inverted) 
					{
						if(!accent)
							WelvirioXScreen.scChangeColor(scr, color1, inverted_factor, viewport);
						else
							WelvirioXScreen.scChangeColor(scr, color, direct_factor, viewport);
					} 
					else if(!accent)
						WelvirioXScreen.scChangeColor(scr, color2, accent_factor, viewport);
					else
						WelvirioXScreen.scChangeColor(scr, color, 1.0, viewport);

					DrawLine(scr, x, y+height-ii1-1, x+width-ii1-1, y+height-ii1-1, 0, false);
					DrawLine(scr, x+width-ii1-1, y, x+width-ii1-1, y+height-ii1-1, 0, false);
				}

				for(ii1=0;ii1<thickness;ii1++) 
				{
					accent=draw_accent && !special_case && thickness > 1 &&
						 ((!inverted && ii1==0) || (inverted && ii1==thickness-1));
					if(!inverted) 
					{
						if(!accent)
							WelvirioXScreen.scChangeColor(scr, color2, accent_factor, viewport);
						else 
							WelvirioXScreen.scChangeColor(scr, color, 1.0, viewport);
					}
					else if(!accent)
						WelvirioXScreen.scChangeColor(scr, color1, inverted_factor, viewport);
					else
						WelvirioXScreen.scChangeColor(scr, color, direct_factor, viewport);

					DrawLine(scr, x+ii1, y+ii1, x+width-ii1-2, y+ii1, 0, false);
					DrawLine(scr, x+ii1, y+ii1, x+ii1, y+height-ii1-2, 0, false);
				}
			}

			if(light_color!=null) { WelvirioUtil.FreeCacheObject(light_color, 3); light_color=null; }
			if(dark_color!=null) { WelvirioUtil.FreeCacheObject(dark_color, 3); dark_color=null; }
		}

		/// <summary>
		/// Step sizes for automatic grid spacing; the trailing 0 ends the searches, so the largest
		/// usable step is 10000.
		/// </summary>
		internal static int[] round_array=new int[]{ 1, 2, 4, 10, 20, 50, 100,
								  200, 500, 1000, 2000, 5000, 10000, 0};  
		/// <summary>
		/// Draws the viewport's grid one line at a time by sending draw messages to the shared grid
		/// polygon. The plane is the one perpendicular to the world axis whose unit vector projects
		/// shortest on screen. The extent comes from the visible screen corners mapped back into
		/// world coordinates, and a negative grid value picks a rounded spacing automatically.
		/// Grids with more lines than half the larger screen dimension are not drawn.
		/// </summary>
		internal static void vpDrawGrid(WelvirioObject viewport, WelvirioMessage msg)
		{
			WelvirioObject scr, pt_array, drawn_obj;
			WelvirioObject[] new_pt=new WelvirioObject[5];
			double x_top=0, y_top=0, z_top=0, cur_x=0, cur_y=0, cur_z=0,
			 xb, yb, zb, xe, ye, ze, dx, dy, dz;
			double begin_x, begin_y, begin_z, end_x, end_y, end_z;
			double[] lengths;
			int x_axis, half_size, tmp_offset=0;
			int num_x, num_y, num_z;
			int x_width, y_height, ii1;
			bool round_grid, has_pan;
			WelvirioObject old_point, new_point, old_desc, new_desc;

			scr=((WelvirioViewport)viewport).screen;
			drawn_obj=((WelvirioViewport)viewport).drawn_obj;

			double grid_value=((WelvirioScreen)scr).grid_value;
			if(grid_value==0.0) return;

			// Printing a clipped widget uses the message's clip size and later translates the
			// Graphics by the clip offset; otherwise the screen minus any scrollbar is used.
			has_pan=((WelvirioBaseDrawMessage)msg).draw_type==1 &&
				((WelvirioStaticDrawMessage)msg).widget_clip &&
				((WelvirioBaseDrawMessage)msg).print_depth==0;

			if(has_pan) 
			{
				x_width=((WelvirioStaticDrawMessage)msg).clip_width;
				y_height=((WelvirioStaticDrawMessage)msg).clip_height;
			} 
			else 
			{
				x_width=(((WelvirioViewport)viewport).pan & 2)!=0 ?
						((WelvirioScreen)((WelvirioViewport)viewport).screen).width-(int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value
						: ((WelvirioScreen)((WelvirioViewport)viewport).screen).width;
 
				y_height=(((WelvirioViewport)viewport).pan & 1)!=0 ?
						((WelvirioScreen)((WelvirioViewport)viewport).screen).height-(int)((WelvirioDDataValue)WelvirioGlobal.ScrollbarWidth).value
						: ((WelvirioScreen)((WelvirioViewport)viewport).screen).height;
			}

			lengths=new double[3];

			//Can't just scale by grid to get numbers - doesn't account for 3D depth!
			pt_array=((WelvirioPolygon)WelvirioGlobal.grid_polygon).pt_array;
			((WelvirioDynArray)pt_array).current_index=-1;

			// The grid polygon's first two points are the ends of the line being drawn, and their
			// data objects receive the world coordinates of each line.
			old_point=(WelvirioObject)((WelvirioDynArray)pt_array).array[((WelvirioDynArray)pt_array).current_index=((WelvirioDynArray)pt_array).current_index+1];
			old_desc=((WelvirioDataPoint)old_point).data_obj;
			new_point=(WelvirioObject)((WelvirioDynArray)pt_array).array[((WelvirioDynArray)pt_array).current_index=((WelvirioDynArray)pt_array).current_index+1];
			new_desc=((WelvirioDataPoint)new_point).data_obj;

			for(ii1=0;ii1<5;ii1++) 
			{
				// Five temporary points: first the origin and three unit vectors, later four
				// screen corners plus a depth probe.
				new_pt[ii1]=new WelvirioGDataPoint(WelvirioRole.GEOM_XR, null);
			}

			//map the origin and the unit vectors to the screen
			for(ii1=0;ii1<4;ii1++) 
			{
				switch(ii1) 
				{
					case 0: x_top=0; y_top=0; z_top=0; break;

					case 1: x_top=1; y_top=0; z_top=0; break;

					case 2: x_top=0; y_top=1; z_top=0; break;

					case 3: x_top=0; y_top=0; z_top=1; break;

					default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
 
				}

				((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.x=x_top;
				((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.y=y_top;
				((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.z=z_top;

				WelvirioUtil.PointToScreenPoint(new_pt[ii1], (WelvirioObject)null, drawn_obj, viewport, 4);

				if(ii1==0) continue;

				//find distance squared between the origin and the cur_point
				((WelvirioGDataPoint)new_pt[ii1]).xf_value.x-=((WelvirioGDataPoint)new_pt[0]).xf_value.x;
				((WelvirioGDataPoint)new_pt[ii1]).xf_value.y-=((WelvirioGDataPoint)new_pt[0]).xf_value.y;
				((WelvirioGDataPoint)new_pt[ii1]).xf_value.z-=((WelvirioGDataPoint)new_pt[0]).xf_value.z;

				// Squared screen length of each projected unit vector, using x and y only.
				lengths[ii1-1]=(((WelvirioGDataPoint)new_pt[ii1]).xf_value.x*((WelvirioGDataPoint)new_pt[ii1]).xf_value.x + ((WelvirioGDataPoint)new_pt[ii1]).xf_value.y*((WelvirioGDataPoint)new_pt[ii1]).xf_value.y);
			}

			//the axis with the shortest screen projection is the one perpendicular to the grid
			x_axis=2;
			// The loop keeps the shortest length and prefers the higher axis on ties. The result 2
			// means the grid lies in the XY plane, 0 in YZ and 1 in XZ.
			for(ii1=1;ii1>=0;ii1--)
			if(lengths[ii1]<1.0e0*lengths[x_axis])
				x_axis=ii1;

			// The four screen corners at depth 0 and the screen origin at depth 1 are converted
			// back to world coordinates.
			for(ii1=0;ii1<5;ii1++) 
			{
				switch(ii1) 
				{
				  case 0: x_top=0; y_top=0; z_top=0; break;
				  case 1: x_top=x_width; y_top=0; z_top=0; break;
				  case 2: x_top=0; y_top=y_height; z_top=0; break;
				  case 3: x_top=x_width; y_top=y_height; z_top=0; break; 
				  case 4: x_top=0; y_top=0; z_top=1; break;
				  default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
				}

				((WelvirioGDataPoint)new_pt[ii1]).xf_value.x=x_top;
				((WelvirioGDataPoint)new_pt[ii1]).xf_value.y=y_top;
				((WelvirioGDataPoint)new_pt[ii1]).xf_value.z=z_top;

				WelvirioUtil.ScreenPointToPoint(new_pt[ii1], (WelvirioObject)null, drawn_obj, viewport, 4);
			}

			//get z vector first
			((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.x-=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.x;
			((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.y-=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.y;
			((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.z-=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.z;

			// When the depth probe moves along the world axis perpendicular to the plane, each
			// corner is slid along the probe direction by a truncated whole number of probe steps.
			// This brings its coordinate on that axis close to 0.
			if(( ((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.z >= 0.0?((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.z : -((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.z) >
				1.0e-06) 
			{
				//translate with respect to z vector depth
				for(ii1=0;ii1<4;ii1++) 
				{
					switch(x_axis) 
					{
						case 2: tmp_offset=(int)(-((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.z/((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.z); break;
						case 0: tmp_offset=(int)(-((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.x/((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.x); break;
						case 1: tmp_offset=(int)(-((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.y/((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.y); break;
						default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;

					}  
					((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.x+=tmp_offset*((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.x;
					((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.y+=tmp_offset*((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.y;
					((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.z+=tmp_offset*((WelvirioGDataValue)((WelvirioDataPoint)new_pt[4]).data_obj).value.z;
				}
			}

			// xb..xe, yb..ye and zb..ze form the world box of the four corners, which bounds the
			// grid lines.
			xb=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.x;
			yb=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.y;
			zb=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.z;

			xe=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.x;
			ye=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.y;
			ze=((WelvirioGDataValue)((WelvirioDataPoint)new_pt[0]).data_obj).value.z;

			for(ii1=1;ii1<4;ii1++) 
			{
				xb=xb<((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.x ? xb : ((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.x;
				yb=yb<((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.y ? yb : ((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.y;
				zb=zb<((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.z ? zb : ((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.z;
   
				xe=xe>((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.x ? xe : ((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.x;
				ye=ye>((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.y ? ye : ((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.y;
				ze=ze>((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.z ? ze : ((WelvirioGDataValue)((WelvirioDataPoint)new_pt[ii1]).data_obj).value.z;
			}

			dx=xe-xb>=0 ? xe-xb : -(xe-xb);
			dy=ye-yb>=0 ? ye-yb : -(ye-yb);
			dz=ze-zb>=0 ? ze-zb : -(ze-zb);

			// A positive grid value is the spacing itself, and a negative one requests automatic
			// spacing.
			round_grid=grid_value < 0;

			if(!round_grid) 
			{
				num_x=(int)(dx/grid_value);
				num_y=(int)(dy/grid_value);
				num_z=(int)(dz/grid_value);
			} 
			else 
			{
				// The value -1 takes one twentieth of the x extent; other negative values aim at
				// about one line per 30 pixels of screen.
				if(grid_value==-1) 
				{
					cur_x=dx/20.0;
					cur_y=dx/20.0;
					cur_z=dx/20.0;
				}
				else 
				{
					num_x=x_width/30;
					num_y=y_height/30;
					num_z=0;

					cur_x=num_x!=0 ? dx/num_x : 0;
					cur_y=num_y!=0 ? dy/num_y : 0;
					cur_z=0;
				}

				//determine the curr_x of the grid from heuristic table
				for(ii1=0; round_array[ii1+1]!=0 && cur_x/20.0 > round_array[ii1]; ii1++);
				// The table entry is the first one that cur/20 does not exceed, and at most 10000;
				// cur is then rounded to its nearest multiple. For example, cur_x 137 gives 6.85,
				// entry 10, and (137 + 5) / 10 * 10 = 140.
				cur_x=cur_x < 0 ? ((int)cur_x-round_array[ii1]/2) / round_array[ii1] * round_array[ii1] : ((int)cur_x+round_array[ii1]/2) / round_array[ii1] * round_array[ii1];

				//determine the curr_y of the grid from heuristic table
				for(ii1=0; round_array[ii1+1]!=0 && cur_y/20.0 > round_array[ii1]; ii1++);
				cur_y=cur_y < 0 ? ((int)cur_y-round_array[ii1]/2) / round_array[ii1] * round_array[ii1] : ((int)cur_y+round_array[ii1]/2) / round_array[ii1] * round_array[ii1];

				//determine the curr_z of the grid from heuristic table
				for(ii1=0; round_array[ii1+1]!=0 && cur_z/20.0 > round_array[ii1]; ii1++);
				cur_z=cur_z < 0 ? ((int)cur_z-round_array[ii1]/2) / round_array[ii1] * round_array[ii1] : ((int)cur_z+round_array[ii1]/2) / round_array[ii1] * round_array[ii1];

				switch(x_axis) 
				{
					// The spacing is the larger of the two in-plane values. A result of 0 or less
					// sets the counts to 100000, so the size check below refuses to draw.
					case 2: grid_value=cur_x > cur_y ? cur_x : cur_y; break;
					case 0: grid_value=cur_y > cur_z ? cur_y : cur_z; break;
					case 1: grid_value=cur_x > cur_z ? cur_x : cur_z; break;
					default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
				}

				if(grid_value<=0.0) 
				{
					num_x=100000;
					num_y=100000;
					num_z=100000;
				}
				else 
				{
					num_x=(int)(dx/grid_value);
					num_y=(int)(dy/grid_value);
					num_z=(int)(dz/grid_value);
				}
			}

			// For example, a 640x480 area allows up to 320 lines in each direction.
			half_size=((x_width/2)>(y_height/2)) ? (x_width/2) : (y_height/2);
			switch(x_axis) 
			{
				case 2: 
				if(num_x > half_size || num_y > half_size) 
					return; 
				break;

				case 0: if(num_y > half_size || num_z > half_size) 
					return; 
				break;

				case 1: 
				if(num_x > half_size || num_z > half_size) 
					return; 
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}

			//draw grid
			if(has_pan) 
			{
				((WelvirioScreen)scr).drawable.TranslateTransform(((WelvirioStaticDrawMessage)msg).clip_x,
						((WelvirioStaticDrawMessage)msg).clip_y); //pan offset
			}
  
			WelvirioCube old_page_box=(WelvirioCube)WelvirioUtil.GetCacheObject(2);

			// The drawing's bounding box is saved here and copied back at the end, after the grid
			// lines have been drawn through it.
			old_page_box.CopyFrom(((WelvirioDrawable)drawn_obj).bounding_box);				 

			// Snaps the start down to a multiple of the spacing: with spacing 10, xb 23 becomes 18
			// and then 20, and xb 28 becomes 23 and then 20. The arithmetic is done in int, so a
			// fractional spacing is truncated here.
			xb-=grid_value/2.0; 
			xb=xb<0 ? (((int)xb-(int)grid_value/2)/(int)grid_value) * (int)grid_value 
					: (((int)xb+(int)grid_value/2)/(int)grid_value) * (int)grid_value;
			yb-=grid_value/2.0; 
			yb=yb<0 ? (((int)yb-(int)grid_value/2)/(int)grid_value) * (int)grid_value 
					: (((int)yb+(int)grid_value/2)/(int)grid_value) * (int)grid_value;
			zb-=grid_value/2.0; 
			zb=zb<0 ? (((int)zb-(int)grid_value/2)/(int)grid_value) * (int)grid_value 
					: (((int)zb+(int)grid_value/2)/(int)grid_value) * (int)grid_value;

			//set up the grid polygon in the drawing's coordinate system
			WelvirioMessage setup_list=WelvirioUtil.NewMessage(5);
			((WelvirioSetupMessage)setup_list).container=drawn_obj;
			((WelvirioHISetupMessage)setup_list).header_instance=((WelvirioXformed)drawn_obj).header_instance;
			((WelvirioHISetupMessage)setup_list).graphics_instance=viewport;
			// The first setup message binds the grid polygon to the drawing's header instance and
			// to this viewport. The second, with container drawn_obj, is sent once to the polygon
			// and then reused for every point update, with the points' parent as container.
			WelvirioGlobal.grid_polygon.obSendMessage(setup_list);
			WelvirioUtil.FreeCacheObject(setup_list, 14);
			setup_list=null;

			setup_list=WelvirioUtil.NewMessage(6);
			((WelvirioSetupMessage)setup_list).container=drawn_obj;
			WelvirioGlobal.grid_polygon.obSendMessage(setup_list);

			((WelvirioSetupMessage)setup_list).container=WelvirioHUtil.obGetParent(old_point);
			// Line width for the point setup is thickness plus one when the edge bit is set and
			// the thickness is above 1, and 1 otherwise.
			if(((int)((WelvirioDDataPoint)((WelvirioPolygon)WelvirioGlobal.grid_polygon).fill_type).xf_value & 1) != 0)
			{
				((WelvirioDISetupMessage)setup_list).line_width=(int)((WelvirioDDataPoint)((WelvirioPolygon)WelvirioGlobal.grid_polygon).thickness).xf_value;
				if(((WelvirioDISetupMessage)setup_list).line_width > 1) 
				{
					((WelvirioDISetupMessage)setup_list).line_width++;
				} 
				else 
				{
					((WelvirioDISetupMessage)setup_list).line_width=1;
				}
			}
			else 
			{
				((WelvirioDISetupMessage)setup_list).line_width=1;
			}

			// A fresh draw message copies the caller's draw settings. Draw messages (type 38) have
			// their screen and clip flags cleared, and other types carry the print stream and
			// print settings.
			WelvirioMessage msg2=WelvirioUtil.NewMessage(msg.type);
			((WelvirioBaseDrawMessage)msg2).draw_type=((WelvirioBaseDrawMessage)msg).draw_type;
			((WelvirioBaseDrawMessage)msg2).draw_flags=((WelvirioBaseDrawMessage)msg).draw_flags;
			((WelvirioBaseDrawMessage)msg2).shadow=((WelvirioBaseDrawMessage)msg).shadow;
			((WelvirioBaseDrawMessage)msg2).print_depth=((WelvirioBaseDrawMessage)msg).print_depth;
			if(msg.type==38) 
			{
				((WelvirioDrawMessage)msg2).no_screen_set=false;
				((WelvirioDrawMessage)msg2).clip_set=false;
				((WelvirioDrawMessage)msg2).clip_mode=0;
				((WelvirioDrawMessage)msg2).draw_context=((WelvirioDrawMessage)msg).draw_context;
			} 
			else
			{
				((WelvirioStaticDrawMessage)msg2).ps_stream=((WelvirioStaticDrawMessage)msg).ps_stream;
				((WelvirioStaticDrawMessage)msg2).print_info=((WelvirioStaticDrawMessage)msg).print_info;
				((WelvirioStaticDrawMessage)msg2).print_flags=((WelvirioStaticDrawMessage)msg).print_flags;
				((WelvirioStaticDrawMessage)msg2).print_offset=((WelvirioStaticDrawMessage)msg).print_offset;
			}

			switch(x_axis) 
			{
				case 2: //grid in the XY plane
				begin_x=xb; begin_y=yb; begin_z=0;
				end_x=xb; end_y=ye; end_z=0;
				// For the XY grid, vertical lines are drawn at each x step from yb to ye, then
				// horizontal lines at each y step. For each line the two point data values are
				// rewritten, the change is propagated to the grid polygon, both points are set up,
				// and the draw message is sent.
				while(end_x <= xe) 
				{
					((WelvirioGDataValue)old_desc).value.x=begin_x;
					((WelvirioGDataValue)old_desc).value.y=begin_y;
					((WelvirioGDataValue)old_desc).value.z=begin_z;

					((WelvirioGDataValue)new_desc).value.x=end_x;
					((WelvirioGDataValue)new_desc).value.y=end_y;
					((WelvirioGDataValue)new_desc).value.z=end_z;

					//update the grid line's points
					old_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);
					new_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);

					old_point.obSendMessage(setup_list);
					new_point.obSendMessage(setup_list);

					WelvirioGlobal.grid_polygon.obSendMessage(msg2);

					begin_x+=grid_value;
					end_x+=grid_value;
				}

				begin_x=xb; begin_y=yb; begin_z=0;
				end_x=xe; end_y=yb; end_z=0;
				while(end_y <= ye) 
				{
					((WelvirioGDataValue)old_desc).value.x=begin_x;
					((WelvirioGDataValue)old_desc).value.y=begin_y;
					((WelvirioGDataValue)old_desc).value.z=begin_z;

					((WelvirioGDataValue)new_desc).value.x=end_x;
					((WelvirioGDataValue)new_desc).value.y=end_y;
					((WelvirioGDataValue)new_desc).value.z=end_z;

					//update the grid line's points
					old_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);
					new_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);

					old_point.obSendMessage(setup_list);
					new_point.obSendMessage(setup_list);

					WelvirioGlobal.grid_polygon.obSendMessage(msg2);

					begin_y+=grid_value;
					end_y+=grid_value;
				}
				break;

				case 0: //grid in the YZ plane
				begin_x=0; begin_y=yb; begin_z=zb;
				end_x=0; end_y=yb; end_z=ze;
				// For the YZ grid, lines of constant y are drawn first, then lines of constant z,
				// all at x = 0.
				while(end_y <= ye) 
				{
					((WelvirioGDataValue)old_desc).value.x=begin_x;
					((WelvirioGDataValue)old_desc).value.y=begin_y;
					((WelvirioGDataValue)old_desc).value.z=begin_z;

					((WelvirioGDataValue)new_desc).value.x=end_x;
					((WelvirioGDataValue)new_desc).value.y=end_y;
					((WelvirioGDataValue)new_desc).value.z=end_z;

					//update the grid line's points
					old_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);
					new_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);

					old_point.obSendMessage(setup_list);
					new_point.obSendMessage(setup_list);

					WelvirioGlobal.grid_polygon.obSendMessage(msg2);

					begin_y+=grid_value;
					end_y+=grid_value;
				}

				begin_x=0; begin_y=yb; begin_z=zb;
				end_x=0; end_y=ye; end_z=zb;
				while(end_z <= ze) 
				{
					((WelvirioGDataValue)old_desc).value.x=begin_x;
					((WelvirioGDataValue)old_desc).value.y=begin_y;
					((WelvirioGDataValue)old_desc).value.z=begin_z;

					((WelvirioGDataValue)new_desc).value.x=end_x;
					((WelvirioGDataValue)new_desc).value.y=end_y;
					((WelvirioGDataValue)new_desc).value.z=end_z;

					//update the grid line's points
					old_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);
					new_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);

					old_point.obSendMessage(setup_list);
					new_point.obSendMessage(setup_list);

					WelvirioGlobal.grid_polygon.obSendMessage(msg2);

					begin_z+=grid_value;
					end_z+=grid_value;
				}
				break;

				case 1: //grid in the XZ plane
				// For the XZ grid, lines of constant x are drawn first, then lines of constant z,
				// all at y = 0.
				begin_x=xb; begin_y=0; begin_z=zb;
				end_x=xb; end_y=0; end_z=ze;
				while(end_x <= xe) 
				{
					((WelvirioGDataValue)old_desc).value.x=begin_x;
					((WelvirioGDataValue)old_desc).value.y=begin_y;
					((WelvirioGDataValue)old_desc).value.z=begin_z;

					((WelvirioGDataValue)new_desc).value.x=end_x;
					((WelvirioGDataValue)new_desc).value.y=end_y;
					((WelvirioGDataValue)new_desc).value.z=end_z;

					//update the grid line's points
					old_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);
					new_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);

					old_point.obSendMessage(setup_list);
					new_point.obSendMessage(setup_list);

					WelvirioGlobal.grid_polygon.obSendMessage(msg2);

					begin_x+=grid_value;
					end_x+=grid_value;
				}

				begin_x=xb; begin_y=0; begin_z=zb;
				end_x=xe; end_y=0; end_z=zb;
				while(end_z <= ze) 
				{
					((WelvirioGDataValue)old_desc).value.x=begin_x;
					((WelvirioGDataValue)old_desc).value.y=begin_y;
					((WelvirioGDataValue)old_desc).value.z=begin_z;

					((WelvirioGDataValue)new_desc).value.x=end_x;
					((WelvirioGDataValue)new_desc).value.y=end_y;
					((WelvirioGDataValue)new_desc).value.z=end_z;

					//update the grid line's points
					old_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);
					new_desc.obChangeUntilGen(null, WelvirioGlobal.grid_polygon);

					old_point.obSendMessage(setup_list);
					new_point.obSendMessage(setup_list);

					WelvirioGlobal.grid_polygon.obSendMessage(msg2);

					begin_z+=grid_value;
					end_z+=grid_value;
				}
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}

			// Undoes the pan translation applied before drawing.
			if(has_pan) 
			{
				((WelvirioScreen)scr).drawable.TranslateTransform(-((WelvirioStaticDrawMessage)msg).clip_x,
						-((WelvirioStaticDrawMessage)msg).clip_y); //pan offset
			}

			//free messages
			WelvirioUtil.FreeCacheObject(msg2, 14);
			msg2=null;

			WelvirioUtil.FreeCacheObject(setup_list, 14);
			setup_list=null;

			// Resets the grid polygon, then restores the drawing's saved bounding box and frees
			// the saved copy.
			WelvirioGlobal.grid_polygon.obSoftResetLong(false);

			((WelvirioDrawable)drawn_obj).bounding_box.CopyFrom(old_page_box);
			if(old_page_box != null) { WelvirioUtil.FreeCacheObject(old_page_box, 2); old_page_box=null; }

		}

		//Changes the widget's background color to the viewport's fill color
		internal static void vpSetBG (WelvirioObject viewport)
		{
			// Runs only when bg_change is pending, and clears the flag; CreateColor returning
			// Color.Empty leaves the widget color untouched.
			if(!((WelvirioViewport)viewport).bg_change) 
				return;
			((WelvirioViewport)viewport).bg_change=false;

			WelvirioObject scr=((WelvirioViewport)viewport).screen;

			Color new_color=WelvirioXScreen.CreateColor(((WelvirioScreen)scr).widget.BackColor,
				((WelvirioViewport)viewport).fill_color_obj, 1, ((WelvirioDrawable)viewport).owner);

			if(new_color!=Color.Empty)
				((WelvirioScreen)scr).widget.BackColor=new_color;
		}

		/// <summary>
		/// Outlines an object's bounding box with a thickness-0 solid pen, in black or white as
		/// chosen by obSetDistinctColor against the viewport's fill color. Objects below level 3
		/// and viewports are skipped.
		/// </summary>
		internal static void obDrawBox(WelvirioObject object_cs, bool real_box)
		{
			if(object_cs.level<3 || object_cs.object_type == 13) return;

			WelvirioObject scr=((WelvirioViewport)((WelvirioViewported)object_cs).viewport).screen;
			double intensity=WelvirioUtil.obSetDistinctColor(((WelvirioViewport)((WelvirioViewported)scr).viewport).fill_color_obj, null, null, null, false);

			WelvirioXScreen.scChangeColor(scr,  (intensity==0.0) ? WelvirioGlobal.black_color : WelvirioGlobal.white_color,
				1, object_cs);

			//Draw a box around the object
			if(((WelvirioScreen)scr).curr_thickness!=0) scSetGCThickness(scr, 0);
			if(((WelvirioScreen)scr).curr_line_type!=0) scSetGCLineType(scr, 0);
			scChangeLineAttributes(scr);

			DrawRect(scr, (float)((WelvirioDrawable)object_cs).bounding_box.p1.x, 
					 (float)((WelvirioDrawable)object_cs).bounding_box.p1.y,
					 (float)(((WelvirioDrawable)object_cs).bounding_box.p2.x-((WelvirioDrawable)object_cs).bounding_box.p1.x+1),
					 (float)(((WelvirioDrawable)object_cs).bounding_box.p2.y-((WelvirioDrawable)object_cs).bounding_box.p1.y+1),
					 0, false);
		}

		//changes line width in a GC
		internal static void scSetGCThickness(WelvirioObject scr, int line_width)
		{
			// Negative widths become 0. The width is recorded on the screen and
			// line_attributes_change is set, so that scChangeLineAttributes rebuilds the pen
			// later. On stream type 0 a width of 1 is stored as 0, and PostScript output receives
			// the width immediately.
			if(line_width < 0) line_width=0;
			((WelvirioScreen)scr).curr_thickness=line_width;

			((WelvirioScreen)scr).line_attributes_change=true;

			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				if(line_width==1) ((WelvirioScreen)scr).curr_thickness=0;
				break;

				case 1:
				if(((WelvirioScreen)scr).stream_type!=1 &&
					line_width==1) ((WelvirioScreen)scr).curr_thickness=0;
				break;

				case 2:
				WelvirioPostScript.PSSetLineWidth(((WelvirioScreen)scr).ps_output, line_width);
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}

		internal static void scSetGCLineType(WelvirioObject scr, int line_type)
		{
			// Negative types become 0. The type is recorded, both change flags are set, and only
			// PostScript writes the type out at once.
			if(line_type < 0) line_type=0;

			((WelvirioScreen)scr).curr_line_type=line_type;
			((WelvirioScreen)scr).line_type_change=true;
			((WelvirioScreen)scr).line_attributes_change=true;

			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 2: WelvirioPostScript.PSSetLineType(((WelvirioScreen)scr).ps_output, line_type);
				break;

				case 0:
				case 1:
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}

		internal static void scChangeLineAttributes(WelvirioObject scr)
		{
			// Applies pending thickness and line type changes through
			// WelvirioJava2D.ChangeLineAttributes once per batch; callers set thickness and type
			// first, then call this before drawing.
			if(!((WelvirioScreen)scr).line_attributes_change)
				return;
			((WelvirioScreen)scr).line_attributes_change=false;

			WelvirioJava2D.ChangeLineAttributes(scr);
		}
		
		/// <summary>
		/// Draws the first num_points entries of pt_array as a fill (mode 1), a closed outline, or
		/// an open polyline. GDI+ draws every element of the array it receives, so a longer array
		/// is first copied into a temporary array of exactly num_points entries, which is freed
		/// afterwards.
		/// </summary>
		internal static void DrawPolySized (WelvirioObject scr, PointF[] pt_array,
				int num_points, bool is_polygon, int mode)
		{
			PointF[] tmp_array=null;

			//arrays' sizes must match num_points
			if(pt_array.Length!=num_points) 
			{
				int tmp_size=num_points;
				tmp_array=WelvirioUtil.NewCSPointArray(tmp_size);

				Array.Copy(pt_array, tmp_array, num_points);
				pt_array=tmp_array;
			}

			if(mode == 1) 
			{
				if(num_points!=pt_array.Length)
					WelvirioGlobal.ErrorHandler("Invalid polygon size", 0, null);
				((WelvirioScreen)scr).drawable.FillPolygon(WelvirioXScreen.scCurrBrushSet(scr), pt_array);
			} 
			else if(is_polygon) 
			{
				if(num_points!=pt_array.Length)
					WelvirioGlobal.ErrorHandler("Invalid polygon size", 0, null);
				((WelvirioScreen)scr).drawable.DrawPolygon(WelvirioXScreen.scCurrPenSet(scr), pt_array);
			} 
			else 
			{
				if(num_points!=pt_array.Length)
					WelvirioGlobal.ErrorHandler("Invalid polyline size", 0, null);
				((WelvirioScreen)scr).drawable.DrawLines(WelvirioXScreen.scCurrPenSet(scr), pt_array);
			}

			if(tmp_array!=null) { WelvirioUtil.FreeCSPointArray(tmp_array); tmp_array=null; }
		}
		
		//mode==1: draw fill, otherwise draw lines
		internal static void XDrawPolygon(WelvirioObject scr, PointF[] x_points,
						  int[] y_points, int size, int mode,
						  int anti_aliasing, bool draw_edge)
		{
			// On screen, a fill (mode 1) first draws a solid 1-pixel outline when draw_edge is
			// set, then fills. Line mode forces a round cap for even widths above 2 and afterwards
			// stores thickness -1, so the next thickness check differs and the pen is rebuilt.
			// PostScript gets the same cap handling and then PSDrawFillPolygon.
			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				case 1:
				if(mode == 1) 
				{
					if(draw_edge) 
					{
						if( ((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing!=0) ||
							!((WelvirioScreen)scr).curr_anti_aliasing_set) 
						{
							((WelvirioScreen)scr).curr_anti_aliasing_set=true;
							((WelvirioScreen)scr).curr_anti_aliasing=anti_aliasing!=0;
							((WelvirioScreen)scr).drawable.SmoothingMode=(anti_aliasing != 0) ? 
								SmoothingMode.HighQuality : SmoothingMode.None;
						}

						if(1 != ((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, 1);
						if(((WelvirioScreen)scr).curr_line_type!=0) scSetGCLineType(scr, 0);

						DrawPolySized(scr, x_points, size, true, 0);
					}
					DrawPolySized(scr, x_points, size, true, 1);
				} 
				else 
				{ //draw lines
					if(draw_edge && ((WelvirioScreen)scr).curr_thickness > 2 && ((WelvirioScreen)scr).curr_thickness%2 == 0) 
					{
						//force round cap for even line widths
						WelvirioGlobal.ForceRoundCap=true;
						((WelvirioScreen)scr).line_attributes_change=true;
						scChangeLineAttributes(scr);
						WelvirioGlobal.ForceRoundCap=false;
						((WelvirioScreen)scr).curr_thickness=-1;
					}
					DrawPolySized(scr, x_points, size, false, 0);
				}
				break;

				case 2:
				if(mode != 1) 
				{
					if(draw_edge && ((WelvirioScreen)scr).curr_thickness > 2 && ((WelvirioScreen)scr).curr_thickness%2 == 0) 
					{
						//force round cap for even line widths
						WelvirioPostScript.PSSetLineCap(((WelvirioScreen)scr).ps_output, 1);
						((WelvirioScreen)scr).curr_thickness=-1;
					}
				}
				WelvirioPostScript.PSDrawFillPolygon(((WelvirioScreen)scr).ps_output, x_points, y_points, size, mode);
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}
		
		internal static void DrawPolygon2(WelvirioObject scr, float[] x_points, float[] y_points,
							int size, int mode, int anti_aliasing, bool draw_edge)
		{
			int ii1;
			// Packs the parallel float arrays into a pooled PointF array and draws it through
			// XDrawPolygon with no int y array.
			PointF[] pt_array=WelvirioUtil.NewCSPointArray(size);

			for(ii1=0;ii1<size;ii1++) {
				pt_array[ii1].X=x_points[ii1];
				pt_array[ii1].Y=y_points[ii1];
			}

			XDrawPolygon(scr, pt_array, null, size, mode, anti_aliasing, draw_edge);
			
			if(pt_array != null) { WelvirioUtil.FreeCSPointArray(pt_array); pt_array=null; }
		}
		
		internal static void DrawPoint(WelvirioObject scr, float x, float y, int anti_aliasing)
		{
			// Widths below 3, including 0, draw a filled square of that width, and wider pens draw
			// a filled circle. For example, width 4 draws a circle of diameter 4 starting at x -
			// 2.
			int line_width=((WelvirioScreen)scr).curr_thickness;

			//line width 0 or 1: draw one pixel
			line_width = (1>line_width ? 1 : line_width);
			int half_width=line_width/2;

			if(line_width<3) 
			{
				if(anti_aliasing == 2) 
				{
					// Mode 2 goes through DrawRectWithAlias so that the square is drawn with the
					// screen's anti-aliasing set to 2.
					DrawRectWithAlias(scr, x-half_width, y-half_width, line_width, line_width, 1, anti_aliasing);
				}
				else 
				{
					DrawRect(scr, x-half_width, y-half_width, line_width, line_width, 1, true);
				}
			} 
			else 
			{
				DrawCircle(scr, x-half_width, y-half_width, line_width, 1);
			}
		}
		
		internal static void FillCircle(WelvirioObject scr, WelvirioPoint center, double radius)
		{
			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				case 1:
				{
					// The radius is truncated and the ellipse box is 2*rad - 1 wide, so radius 3.8
					// gives a 5-pixel box starting at floor(cx) - 3. PostScript uses the exact
					// radius.
					int rad=(int)radius;
					((WelvirioScreen)scr).drawable.FillEllipse(WelvirioXScreen.scCurrBrushSet(scr),
						(float)Math.Floor(center.x)-rad, (float)Math.Floor(center.y)-rad,
						2.0f * rad - 1.0f, 2.0f * rad - 1.0f);
				}
				break;

				case 2:
				WelvirioPostScript.PSDrawFillArcD(((WelvirioScreen)scr).ps_output, center.x-radius,
						center.y-radius, 2*radius, 2*radius, 0.0,
						360.0*64.0, 1);
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}

		internal static void FillEllipse(WelvirioObject scr, WelvirioPoint center, double x_radius, double y_radius)
		{
			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				case 1:
				{
					int x_rad=(int)x_radius;
					int y_rad=(int)y_radius;

					((WelvirioScreen)scr).drawable.FillEllipse(WelvirioXScreen.scCurrBrushSet(scr),
						(float)Math.Floor(center.x)-x_rad, (float)Math.Floor(center.y)-y_rad,
						2.0f * x_rad - 1.0f, 2.0f * y_rad - 1.0f);
				}
				return;

				case 2:
				WelvirioPostScript.PSDrawFillArcD(((WelvirioScreen)scr).ps_output, center.x-x_radius,
						 center.y-y_radius, 2*x_radius, 2*y_radius, 0.0,
						 360.0*64.0, 1);
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}

		internal static void FillBox(WelvirioObject scr, WelvirioObject object_cs, WelvirioCube bounding_box)
		{
			//add a 1-pixel wide border on each side
			float x=(float)bounding_box.p1.x-1;
			float y=(float)bounding_box.p1.y-1;
			// Width p2 - p1 + 3 covers the inclusive box plus one pixel on each side, so p1.x 10
			// and p2.x 20 fill pixels 9 to 21.
			float width=(float)(bounding_box.p2.x-bounding_box.p1.x)+3;
			float height=(float)(bounding_box.p2.y-bounding_box.p1.y)+3;

			DrawRect(scr, x, y, width, height, 1, true);
		}

		//This method does not translate coordinates, so it can be called with screen coordinates,
		//unlike other methods in this module.
		internal static void DrawLineWithAttrs(WelvirioObject scr,
						 WelvirioMessage msg,
						 float x1, float y1, float x2, float y2,
						 WelvirioObject line_attrs, int min_line_width,
						 int anti_aliasing)
		{
			// Draws a line with a line attribute object's color, width and type. An alpha of 0 or
			// below draws nothing; any other alpha than 1 is pushed before drawing and popped
			// afterwards, with the previous value kept in saved_alpha. A min_line_width above the
			// attribute's width raises the pen, and the line is drawn with the even-width
			// adjustment.
			object alpha=null;
			double saved_alpha=0;

			double line_alpha=((WelvirioDDataPoint)((WelvirioLineAttr)line_attrs).line_alpha_obj).xf_value;
			if(line_alpha <= 0) return;

			if(line_alpha!=1.0) 
			{ //set alpha if 0<line_alpha<1
				WelvirioDouble dvalue=(WelvirioDouble)WelvirioUtil.GetCacheObject(4);
				alpha=WelvirioObject.PushAlpha(scr, msg, line_alpha, dvalue);
				saved_alpha=dvalue.dvalue;
				if(dvalue!=null) { WelvirioUtil.FreeCacheObject(dvalue, 4); dvalue=null; }
			}

			SetLineAttrs(scr, line_attrs, 0);

			//Highlighting may require min_line_width
			if(min_line_width > ((WelvirioScreen)scr).curr_thickness) 
			{
				if(min_line_width!=((WelvirioScreen)scr).curr_thickness)
					scSetGCThickness(scr, min_line_width);
				scChangeLineAttributes(scr);
			}

			DrawLine(scr, x1, y1, x2, y2, anti_aliasing, true);

			if(line_alpha!=1.0) 
			{
				WelvirioObject.PopAlpha(scr, msg, saved_alpha, alpha);
			}
		}
		
		//This method does not translate specified coordinates, so it should be called with
		//screen coordinates, unlike other methods in this module.
		//mode==0: draw lines, mode==1: draw fill
		internal static void DrawRectWithAttrs(WelvirioObject scr,
				   WelvirioMessage msg,
				   int x, int y, int width, int height,
				   WelvirioObject line_attrs,
				   int mode) // fill/border 
  
		{
			int fill_type;
			double line_alpha;
			object alpha=null;
			double saved_alpha=0;
  
			line_alpha=((WelvirioDDataPoint)((WelvirioLineAttr)line_attrs).line_alpha_obj).xf_value;
			if(line_alpha <= 0) return;

			if(line_alpha!=1.0) 
			{ //set alpha if 0<line_alpha<1
				WelvirioDouble dvalue=(WelvirioDouble)WelvirioUtil.GetCacheObject(4);
				alpha=WelvirioObject.PushAlpha(scr, msg, line_alpha, dvalue);
				saved_alpha=dvalue.dvalue;
				if(dvalue!=null) { WelvirioUtil.FreeCacheObject(dvalue, 4); dvalue=null; }
			}
			// Attribute objects of type 0 count as edge only, and others supply their own fill
			// type. The rectangle is drawn only when the bit for the requested mode is set: 2 for
			// fill, 1 for edge.
			if(((WelvirioLineAttr)line_attrs).type != 0) 
			{
				fill_type=(int)((WelvirioDDataPoint)((WelvirioLineAttr)line_attrs).fill_type_obj).xf_value;
			} 
			else 
			{
				fill_type=1;
			}

			if( (mode == 1 && (fill_type & 2) != 0 ) ||
				(mode == 0 && (fill_type & 1) != 0) ) 
			{
				SetLineAttrs(scr, line_attrs, mode);
				DrawRect(scr, x, y, width, height, mode, true);
			}

			if(line_alpha!=1.0) 
			{
				WelvirioObject.PopAlpha(scr, msg, saved_alpha, alpha);
			}
		}

		internal static void DrawRectWithAlias(WelvirioObject scr, float x, float y, float width, float height,
									   int mode, int anti_aliasing)
		{
			// When mode 2 is requested and the screen uses another mode, the screen's
			// anti-aliasing is temporarily set to 2 around the DrawRect call and restored
			// afterwards.
			byte global_aliasing=((WelvirioScreen)scr).anti_aliasing;

			if(anti_aliasing == 2 && global_aliasing!=2) 
			{
				((WelvirioScreen)scr).anti_aliasing=2;
				DrawRect(scr, x, y, width, width, 1, true);
				((WelvirioScreen)scr).anti_aliasing=global_aliasing;
			} 
			else 
			{
				DrawRect(scr, x, y, width, width, 1, true);
			}
		}
		
		//adjust plain rects so they don't exceed the borders
		//adjust means: offset coordinates by 0.5 pixel and make sure
		//that line has the same width on each side in the anti-aliased mode.
		internal static void DrawRect(WelvirioObject scr, float x, float y, float width, float height,
						  int mode, bool adjust)
		{
			// Non-positive sizes draw nothing, and sizes are floored, so 4.9 becomes 4.
			if(width<=0 || height<=0) return;

			width=(float)Math.Floor(width);
			height=(float)Math.Floor(height);
     
			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				case 1:
				// Rectangles turn smoothing on only for screen mode 2, so in mode 1 they are drawn
				// with SmoothingMode.None.
				byte anti_aliasing=((WelvirioScreen)scr).anti_aliasing;

				if(((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing==2) ||
					!((WelvirioScreen)scr).curr_anti_aliasing_set) 
				{
					((WelvirioScreen)scr).curr_anti_aliasing_set=true;
					((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing==2);
					((WelvirioScreen)scr).drawable.SmoothingMode=(anti_aliasing == 2) ? 
						SmoothingMode.HighQuality : SmoothingMode.None;
				}

				if(mode == 1) 
				{
					x=(anti_aliasing==2) ? (float)x-0.5f : (float)Math.Floor(x);
					y=(anti_aliasing==2) ? (float)y-0.5f : (float)Math.Floor(y);
					((WelvirioScreen)scr).drawable.FillRectangle(WelvirioXScreen.scCurrBrushSet(scr), x, y, width, height);
				} 
				else 
				{
					//outline is drawn one pixel wider than the given size, so adjust here
					if(width!=0) width-=1;
					// For example, width 10 becomes 9, and DrawRectangle then covers pixels x to x
					// + 9.
					if(height!=0) height-=1;

					x=(anti_aliasing==2) 
						? (float)x-0.5f : (float)Math.Floor(x);
					y=(anti_aliasing==2) 
						? (float)y-0.5f : (float)Math.Floor(y);

					//offset coordinates by 0.5 to cover even number of pixels
					if(adjust && ((WelvirioScreen)scr).curr_thickness%2 == 0 && ((WelvirioScreen)scr).curr_thickness != 0) 
					{
						if(anti_aliasing == 0 || anti_aliasing==1) 
						{
							x+=0.5f;
							y+=0.5f;
						}
					}
					((WelvirioScreen)scr).drawable.DrawRectangle(WelvirioXScreen.scCurrPenSet(scr), x, y, width, height);
				}
				break;

				case 2:
				// PostScript receives the floored size and the unrounded position.
				WelvirioPostScript.PSDrawFillRectD(((WelvirioScreen)scr).ps_output, x, y, width, height, mode);
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}
		
		internal static void DrawDiamond( WelvirioObject scr, double x, double y, float half_width,
							 float half_height, int mode, bool supress_anti_aliasing)
		{
			PointF[] pt_array;
			float screen_x, screen_y;

			// PostScript uses the exact center. Screen output applies the usual half-pixel or
			// floor rule and enables smoothing unless supress_anti_aliasing is true.
			if(((WelvirioScreen)scr).stream_type==2) 
			{
				screen_x=(float)x;
				screen_y=(float)y;
			} 
			else 
			{
				byte anti_aliasing=((WelvirioScreen)scr).anti_aliasing;

				if(((WelvirioScreen)scr).curr_anti_aliasing != (anti_aliasing!=0 && !supress_anti_aliasing) ||
					!((WelvirioScreen)scr).curr_anti_aliasing_set) 
				{
					((WelvirioScreen)scr).curr_anti_aliasing_set=true;
					((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing!=0 && !supress_anti_aliasing);
					((WelvirioScreen)scr).drawable.SmoothingMode=((anti_aliasing != 0) && !supress_anti_aliasing) ? 
						SmoothingMode.HighQuality : SmoothingMode.None;
				}

				if(mode == 1) 
				{
					screen_x=(anti_aliasing==2) 
							? (float)x-0.5f : (float)Math.Floor(x);
					screen_y=(anti_aliasing==2) 
							? (float)y-0.5f : (float)Math.Floor(y);
				} 
				else 
				{
					screen_x=(anti_aliasing==2) 
							? (float)x-0.5f : (float)Math.Floor(x);
					screen_y=(anti_aliasing==2) 
							? (float)y-0.5f : (float)Math.Floor(y);
				}
			}

			// The vertices run left, below (y + half_height), right and above, around the center.
			pt_array_x[0].X=screen_x-half_width;
			pt_array_x[0].Y=screen_y;

			pt_array_x[1].X=screen_x;
			pt_array_x[1].Y=screen_y+half_height;

			pt_array_x[2].X=screen_x+half_width;
			pt_array_x[2].Y=screen_y;

			pt_array_x[3].X=screen_x;
			pt_array_x[3].Y=screen_y-half_height;

			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				case 1:
				if(mode == 1) 
				{
					if(4!=pt_array_x.Length)
						WelvirioGlobal.ErrorHandler("Invalid polygon size", 0, null);
					((WelvirioScreen)scr).drawable.FillPolygon(WelvirioXScreen.scCurrBrushSet(scr), pt_array_x);
				} 
				else 
				{
					if(4!=pt_array_x.Length)
						WelvirioGlobal.ErrorHandler("Invalid polygon size", 0, null);
					((WelvirioScreen)scr).drawable.DrawPolygon(WelvirioXScreen.scCurrPenSet(scr), pt_array_x);
				}
				break;

				case 2:
				switch(mode) 
				{
					// PostScript modes 1 and 3 pass the four vertices unchanged.
					case 1:
					case 3:
					WelvirioPostScript.PSDrawFillPolygon(((WelvirioScreen)scr).ps_output, pt_array_x, 
								 null, 4, mode);
					break;

					case 0:
					//close the outline
					pt_array=WelvirioUtil.NewCSPointArray(5);
					Array.Copy(pt_array_x, pt_array, 4);
					pt_array[4]=pt_array_x[0];
			 
					WelvirioPostScript.PSDrawFillPolygon(((WelvirioScreen)scr).ps_output, pt_array, 
							null, 5, mode);
					if(pt_array!=null) { WelvirioUtil.FreeCSPointArray(pt_array); pt_array=null; }
					break;

					default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
				}
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}

		internal static void DrawCircle(WelvirioObject scr, float x, float y, float diameter, int mode)
		{
			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				case 1:
				byte anti_aliasing=((WelvirioScreen)scr).anti_aliasing;
				
				if(((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing!=0) ||
					!((WelvirioScreen)scr).curr_anti_aliasing_set) 
				{
					((WelvirioScreen)scr).curr_anti_aliasing_set=true;
					((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing!=0);
					((WelvirioScreen)scr).drawable.SmoothingMode=(anti_aliasing != 0) ? 
						SmoothingMode.HighQuality : SmoothingMode.None;
				}

				// Fills are shifted further by the global fill_pixel_offset. Outlines are drawn
				// with diameter - 1, because the pen covers one pixel beyond the given size, so
				// the outline spans diameter pixels.
				if(mode == 1) 
				{
					x=(anti_aliasing==2) 
						  ? (float)x-0.5f-WelvirioGlobal.fill_pixel_offset
						  : (float)Math.Floor(x)-WelvirioGlobal.fill_pixel_offset;

					y=(anti_aliasing==2) 
						 ? (float)y-0.5f-WelvirioGlobal.fill_pixel_offset
						 : (float)Math.Floor(y)-WelvirioGlobal.fill_pixel_offset;
					((WelvirioScreen)scr).drawable.FillEllipse(WelvirioXScreen.scCurrBrushSet(scr), x, y, diameter, diameter);
				} 
				else 
				{
					x=(anti_aliasing==2) ? (float)x-0.5f : (float)Math.Floor(x);
					y=(anti_aliasing==2) ? (float)y-0.5f : (float)Math.Floor(y);
					((WelvirioScreen)scr).drawable.DrawEllipse(WelvirioXScreen.scCurrPenSet(scr), x, y, diameter-1.0f, diameter-1.0f);
				}
				break;

				case 2:
				WelvirioPostScript.PSDrawFillArcD(((WelvirioScreen)scr).ps_output, x, y,
							  diameter, diameter, 0.0,
							  360.0*64.0, mode);
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}

		/// <summary>
		/// Draws one line with the current pen. Screen output syncs smoothing with the given mode
		/// and snaps the endpoints: mode 2 subtracts half a pixel, and other modes floor them. With
		/// adjust set it also shifts even widths by half a pixel in modes 0 and 1. PostScript
		/// receives the raw endpoints.
		/// </summary>
		internal static void DrawLine(WelvirioObject scr, float x1, float y1, float x2, float y2,
						  int anti_aliasing, bool adjust)
		{
			switch(((WelvirioScreen)scr).stream_type) 
			{
				case 0:
				case 1:
				if( ((WelvirioScreen)scr).curr_anti_aliasing!=(anti_aliasing!=0) ||
					!((WelvirioScreen)scr).curr_anti_aliasing_set) 
				{
					((WelvirioScreen)scr).curr_anti_aliasing_set=true;
					((WelvirioScreen)scr).curr_anti_aliasing=(anti_aliasing!=0);
					((WelvirioScreen)scr).drawable.SmoothingMode=(anti_aliasing != 0) ? 
						SmoothingMode.HighQuality : SmoothingMode.None;
				}

				x1=anti_aliasing==2 ? (float)x1-0.5f : (float)Math.Floor(x1);
				y1=anti_aliasing==2 ? (float)y1-0.5f : (float)Math.Floor(y1);
				x2=anti_aliasing==2 ? (float)x2-0.5f : (float)Math.Floor(x2);
				y2=anti_aliasing==2 ? (float)y2-0.5f : (float)Math.Floor(y2);

				//offset coordinates by 0.5 to cover even number of pixels
				if( adjust && ((WelvirioScreen)scr).curr_thickness%2 == 0 && ((WelvirioScreen)scr).curr_thickness != 0) 
				{
					if(anti_aliasing == 0 || anti_aliasing==1) 
					{
						x1+=0.5f;
						y1+=0.5f;
						x2+=0.5f;
						y2+=0.5f;
					}
				}

				((WelvirioScreen)scr).drawable.DrawLine(WelvirioXScreen.scCurrPenSet(scr), x1, y1, x2, y2);
				break;

				case 2:
				WelvirioPostScript.PSDrawLineD(((WelvirioScreen)scr).ps_output, x1, y1, x2, y2);
				break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;
			}
		}
		
		/// <summary>
		/// Mode 0 loads the edge color, width and line type from the attribute object and applies
		/// them, while mode 1 sets only the fill color; other modes report an error.
		/// </summary>
		internal static void SetLineAttrs(WelvirioObject scr, WelvirioObject line_attrs, int mode)
		{
			int line_width, line_type;

			switch(mode) 
			{
				case 0:
				line_width=(int)((WelvirioDDataPoint)((WelvirioLineAttr)line_attrs).line_width_obj).xf_value;
				line_type=(int)((WelvirioDDataPoint)((WelvirioLineAttr)line_attrs).line_type_obj).xf_value;
				WelvirioXScreen.scChangeColor(scr, ((WelvirioLineAttr)line_attrs).edge_color_obj, 1.0, null);
				if(line_width!=((WelvirioScreen)scr).curr_thickness) scSetGCThickness(scr, line_width); 
				if(line_type!=((WelvirioScreen)scr).curr_line_type) scSetGCLineType(scr, line_type);
				scChangeLineAttributes(scr);
				break;

				//Don't change anti-aliasing here
				case 1: WelvirioXScreen.scChangeColor(scr, ((WelvirioLineAttr)line_attrs).fill_color_obj, 1.0, null); break;

				default: WelvirioGlobal.ErrorHandler("Invalid default case.", 0, null); break;

			}
		}

		/// <summary>
		/// Compares two points by their truncated x and y, so 10.2 and 10.9 coincide, and so do
		/// -0.5 and 0.5, which both truncate to 0.
		/// </summary>
		internal static bool PointsCoincide(WelvirioObject pt_array, int index1, int index2)
		{
			WelvirioObject big_point=(WelvirioObject)((WelvirioDynArray)pt_array).array[index1];
			WelvirioPoint point=((WelvirioGDataPoint)big_point).xf_value;
			big_point=(WelvirioObject)((WelvirioDynArray)pt_array).array[index2];
			WelvirioPoint pt_end=((WelvirioGDataPoint)big_point).xf_value;

			//for performance, just compare pixel values, since pixel offsets are calculated the same way
			//for both points
			return (int)point.x==(int)pt_end.x && (int)point.y==(int)pt_end.y;
		}
	}
}
