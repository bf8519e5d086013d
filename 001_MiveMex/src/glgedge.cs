/*
 * Defines an edge drawable built from three parts: control points, a direction value and a drawn
 * shape. The drawn shape is either a polygon of 2n−1 points for n control points or an arc fitted
 * through exactly three points. SendMessage routes each message type to the control points, the
 * direction point, the drawn shape, or several of these in a fixed order. During DI setup the edge
 * computes the shape's geometry from the control points once, then keeps it until edChange sees an
 * outside change and clears di_created. Container calls go straight to the control point array,
 * and a small label data holder is also declared here.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace MiveMex
{
  //############################### WelvirioLabelData ##################################
  public class WelvirioLabelData
  { 
    /// <summary>
    /// Created in the constructor; init resets it in place instead of replacing it.
    /// </summary>
    public WelvirioTextDrawData text_draw;
    public double time;
    public bool filled;

    [DebuggerHidden]
    internal WelvirioLabelData()
    {
      text_draw = new WelvirioTextDrawData(); 
    }

    /// <summary>
    /// Resets every field to its empty state and returns the same instance, so the call can be
    /// chained after construction.
    /// </summary>
    [DebuggerHidden]
    internal WelvirioLabelData init()
    {
      text_draw.init();
      time = 0;
      filled = false;

      return this;
    }
  }

  //################################## WelvirioEdge #####################################

public class WelvirioEdge: WelvirioDrawable, WelvirioInterface, WelvirioContainer
{
  /// <summary>
  /// Direction data point. Its value picks which axis a polygon edge follows first at each corner
  /// in edDICreate: 1 means y first, while 0 or any other value means x first.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject direction_obj;
  /// <summary>
  /// Control points. The constructor accepts a list (object type 10) or a dynamic array, while
  /// setup and DI code read it as a dynamic array.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject pt_array;
  /// <summary>
  /// The shape actually drawn: a polygon (object type 8) whose points are computed from the control
  /// points, or an arc (object type 18) fitted through them.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal WelvirioObject drawn_obj;
  // The change messages this edge starts carry the edge itself as their origin.
  WelvirioObject change_origin { get => this; }

  /// <summary>
  /// Builds an edge from optional parts. When drawn_obj_p is null, type_p picks an arc or a polygon
  /// sized for the control points. When pt_array_p is null, a default control array is sized from
  /// the drawn shape. Mismatched sizes are reported through the global error handler and
  /// construction carries on.
  /// </summary>
  public WelvirioEdge( WelvirioObjectType type_p, int size_p,
       WelvirioObject drawn_obj_p, WelvirioObject pt_array_p )
  { WelvirioObject o;
    int size = 0;

    obj_type = 30;
    obj_flags = 3;

    obCreate();

    drawn_obj = drawn_obj_p;
    pt_array = pt_array_p;

    if( drawn_obj == null )
    {  switch( type_p )
       {
        case WelvirioObjectType.ARC:

          drawn_obj = new WelvirioArc();
          break;

        case WelvirioObjectType.POLYGON:
        default:

          // Each of n control points becomes a polygon vertex and each of the n−1 segments gains
          // one corner point, giving 1 + (n−1)·2 points; 3 control points give 5. Without a
          // control array size_p is used the same way, and anything below 2 falls back to 3
          // points.
          if( pt_array != null )
            size = 1 + ((pt_array.obj_type == 10 ? ((WelvirioList)pt_array).size :
                                     ((WelvirioDynArray)pt_array).size) - 1) * 2;
          else
           { if( size_p < 2 )
                size = 3;
             else 
                size = 1 + (size_p - 1) * 2;
           }

          drawn_obj = new WelvirioPolygon( size, (WelvirioObject) null );
          break;
       }
     }
    
    if( pt_array == null )
    {  
      switch( (int)drawn_obj.obj_type )
      {
        case 8:

            // Reverses the same rule: a polygon of 2n−1 points implies n control points, so its
            // size must be odd and at least 3. For example, 5 points give (5−1)/2 + 1 = 3 control
            // points.
            size = ((WelvirioDynArray)((WelvirioPolygon)drawn_obj).pt_array).size;
            if( size < 3 || (size%2 == 0) )
              WelvirioGlobal.ErrorHandler( "Invalid number of points in the edge polygon.", 0, null );
            size = (size-1)/2 + 1;

            break;

        case 18:

             // An arc always takes exactly three control points.
             size = 3;
             break;

        default:

             WelvirioGlobal.ErrorHandler( "Invalid edge subtype.", 0, null );

             break;
      }

      pt_array = WelvirioUtil.CreateDefPtArray( 9, 3, 1, size );
    }
    else
    {
      // With both parts supplied, only checks that they agree: a polygon must hold exactly 2n−1
      // points for n control points, and an arc exactly three control points.
      switch( (int)drawn_obj.obj_type )
      {
        case 8:

            if( ((WelvirioDynArray)((WelvirioPolygon)drawn_obj).pt_array).size !=
                 ((pt_array.obj_type == 10 ? ((WelvirioList)pt_array).size :
                  ((WelvirioDynArray)pt_array).size ) - 1)*2 + 1 )
              WelvirioGlobal.ErrorHandler( "Invalid size of the edge polygon.", 0, null );
            break;
  
        case 18:

            if( (pt_array.obj_type == 10 ? ((WelvirioList)pt_array).size :
                 ((WelvirioDynArray)pt_array).size ) != 3 )
              WelvirioGlobal.ErrorHandler( "Invalid number of control points in the arc edge.", 0, null );
            break;

        default:

            WelvirioGlobal.ErrorHandler( "Invalid edge subtype.", 0, null );
            break;
      }
    }
     
    // The direction starts at 0, so a polygon edge routes x first at each corner until it is set
    // otherwise.
    direction_obj = new WelvirioDDataPoint( WelvirioRole.UNDEFINED_XR, null );
    ((WelvirioDDataValue)((WelvirioDataPoint)direction_obj).data_obj).value = 0.0;

    o = drawn_obj;

    switch( o.obj_type )
    {
      // Sets open_type and fill_type to 1 on the polygon and marks its point array unconstrained;
      // edDICreate later writes every point of it.
      case 8:

         ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioPolygon)o).open_type).data_obj).value = 1.0;
         ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioPolygon)o).fill_type).data_obj).value = 1.0;

         WelvirioUtil.MarkArrayUnconstrained( ((WelvirioPolygon)o).pt_array, 3 );
         break;

      case 18:

         // An arc gets the same settings on its inner polygon. It also gets dynamic_flag 3 on the
         // five parameters that edDICreate computes from the control points.
         o = drawn_obj;
         ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioPolygon)((WelvirioArc)o).polygon_obj).open_type).data_obj).value =
                  1.0;
         ((WelvirioDDataValue)((WelvirioDataPoint)((WelvirioPolygon)((WelvirioArc)o).polygon_obj).fill_type).data_obj).value =
                  1.0;

         ((WelvirioDataPoint)((WelvirioArc)o).center_obj).data_obj.dynamic_flag = 3;
         ((WelvirioDataPoint)((WelvirioArc)o).vector_obj).data_obj.dynamic_flag = 3;
         ((WelvirioDataPoint)((WelvirioArc)o).radius_obj).data_obj.dynamic_flag = 3;
         ((WelvirioDataPoint)((WelvirioArc)o).start_obj).data_obj.dynamic_flag = 3;
         ((WelvirioDataPoint)((WelvirioArc)o).end_obj).data_obj.dynamic_flag = 3;
         break;

      default:

         WelvirioGlobal.ErrorHandler( "Invalid edge subtype.", 0, null );
         break;
    }
  }

  /// <summary>
  /// Returns a deep copy made by the private copy constructor below.
  /// </summary>
  public WelvirioObject Clone( WelvirioMessage msg )
  {  return( new WelvirioEdge( this, msg ) );
  }

  private WelvirioEdge( WelvirioObject orig_obj, WelvirioMessage msg )
  {
    obj_type = 30;
    obj_flags = 3;

    // Each of the three parts is cloned with the same message, and a missing part stays null in
    // the copy.
    direction_obj = ( ((WelvirioEdge)orig_obj).direction_obj == null ) ? null :
                     ((WelvirioEdge)orig_obj).direction_obj.obClone( msg );

    pt_array = ( ((WelvirioEdge)orig_obj).pt_array == null ) ? null :
                 ((WelvirioEdge)orig_obj).pt_array.obClone( msg );

    drawn_obj = ( ((WelvirioEdge)orig_obj).drawn_obj == null ) ? null :
                 ((WelvirioEdge)orig_obj).drawn_obj.obClone( msg );
  }
  
  //############################### WelvirioContainer ###################################

public bool Add( object new_el, int position, int modifier, 
	object index, object dummy )
  {
    // This and the following container methods forward unchanged to the control point array.
    // Adding or removing points on the edge therefore edits its control points, not the drawn
    // polygon; edHISetup later resizes the polygon to match.
    return( ((WelvirioContainer)pt_array).Add( new_el, position, modifier, index, dummy ) );
  }

public bool Delete( int position, int modifier, object index, bool Replace, 
	object replace_object, object dummy )
  {
    return( ((WelvirioContainer)pt_array).Delete( position, modifier, index, Replace,
	replace_object, dummy ) );
  }

public object Find( object find_object, int start_pos, int direction, 
	object index, int relation, int search_tag_type )
  {
    return( ((WelvirioContainer)pt_array).Find( find_object, start_pos, direction, index, 
	relation, search_tag_type ) );
  }

public object FindBy( int count, int start, object index )
  {
    return( ((WelvirioContainer)pt_array).FindBy( count, start, index ) );
  }

public int GetSizeI()
  {
    return( ((WelvirioContainer)pt_array).GetSizeI() );
  }

  //############################### Ed input/output ################################

  [DebuggerHidden]
  internal WelvirioEdge( WelvirioMessage msg )
  {
    // Used when loading: edReadWrite fills the three parts from the stream instead of building
    // them.
    obj_type = 30;
    obj_flags = 3;

    edReadWrite( msg );
  }

  /// <summary>
  /// Writes in mode 36 and reads otherwise. Both ways handle direction, control points and drawn
  /// shape in that order, so a written stream reads back into the same fields. Changing the order
  /// on one side only would swap parts on load.
  /// </summary>
  private int edReadWrite( WelvirioMessage msg )

  {  WelvirioStream stream = ((WelvirioSLMessage)msg).stream;

     if( stream.rw_mode == 36 )
        stream.WriteObject( direction_obj );
     else
        direction_obj = stream.ReadObject();

     if( stream.rw_mode == 36 )
        stream.WriteObject( pt_array );
     else
        pt_array = stream.ReadObject();

     if( stream.rw_mode == 36 )
        stream.WriteObject( drawn_obj );
     else
        drawn_obj = stream.ReadObject();

     return( 0 );
  }

  //##############################################################################

  private int edTraverseDrawn( WelvirioMessage msg )
  {

    // Messages of types 22, 23, 38 and 39 reach only the drawn shape, skipping control points and
    // direction.
    return( drawn_obj.obSendMessage( msg ) );
  }

  /// <summary>
  /// Full traversal: each control point in turn, then the direction point, then the drawn shape.
  /// </summary>
  private int edTraverse( WelvirioMessage msg )
  {
    edTraverseCPPoints( msg );

    direction_obj.obSendMessage( msg );
    drawn_obj.obSendMessage( msg );

    return( 0 );
  }

  /// <summary>
  /// Unlike edTraverse, this passes the control array the message as one object instead of walking
  /// it point by point.
  /// </summary>
  private int edTraverseSaved( WelvirioMessage msg )
  {  
    pt_array.obSendMessage( msg );
    direction_obj.obSendMessage( msg );
    drawn_obj.obSendMessage( msg );

    return( 0 );
  }

  /// <summary>
  /// A polygon edge passes the message only to its control points. An arc edge also passes message
  /// type 26 on to the arc.
  /// </summary>
  private int edTraverseCP( WelvirioMessage msg )
  {
    switch( drawn_obj.obj_type )
    {
      case 8:

        edTraverseCPPoints( msg );
        break;

      case 18:
 
        edTraverseCPPoints( msg );
        if( msg.msg_type == 26 )
          drawn_obj.obSendMessage( msg );
        break;
  
     default:

        WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
        break;
    }

    return( 0 );
  }
  
  /// <summary>
  /// WelvirioMessage.Traverse hands the message to each control point.
  /// </summary>
  private int edTraverseCPPoints( WelvirioMessage msg )
  { WelvirioMessage.Traverse( pt_array, msg );

    return( 0 );
  }

  //####################################### Setup #########################################

  private int edHISetup( WelvirioMessage msg )
{ WelvirioObject pts, entry;
  // For a polygon, first resizes the drawn point array to 2n−1 points for n control points; arcs
  // are left alone. Extra points are flushed and missing ones are added at position 0 as copies of
  // the first point. This gives edDICreate the count it checks; for example, 4 control points need
  // 7 points, so a polygon with 5 gets two copies added.
  int size, cur_size, i;

  if( drawn_obj.obj_type != 18 )
  { pts = pt_array;

    size = ((WelvirioDynArray)pts).size;
    pts = ((WelvirioPolygon)drawn_obj).pt_array;

    cur_size = ((WelvirioDynArray)pts).size;

    if( size < 2 )
       WelvirioGlobal.ErrorHandler( "Invalid number of edge object control points.", 0, null );

    size = 1 + (size-1)*2;

    if( cur_size > size )
      ((WelvirioBasicContainer)pts).Flush( size );
    else
      if( cur_size < size )
       { entry = (WelvirioObject) ((WelvirioDynArray)pts).array[0];

         for( i = 0; i < size-cur_size; ++i )
	  {
            // A null first entry yields null entries; otherwise each added point is a top-level
            // clone of it.
            WelvirioObject p = entry == null ? null : entry.obCloneTop( 2, null );
            ((WelvirioContainer)pts).Add( p, 0, 0, null, null );
	  }
       }
   }
   // Traversal follows the resize, so children see the final point count.
   edTraverse( msg );

   return( 0 );
 }

  /// <summary>
  /// Control points and direction point receive the message before edDICreate reads their xf_value
  /// values. The drawn shape receives it after its parameters are written. Geometry is computed
  /// only while di_created is false, which edChange resets.
  /// </summary>
  private int edDISetup( WelvirioMessage msg )

  {
    edTraverseCPPoints( msg );

    direction_obj.obSendMessage( msg );

    if( !di_created )
     { edDICreate( msg );
       di_created = true;
     }

    drawn_obj.obSendMessage( msg );

    return( 0 );
  }

  /// <summary>
  /// Computes the drawn shape's parameters from the control points' transformed values. A size
  /// mismatch, or a circle that cannot be fitted, is reported and returns before any parameter is
  /// written.
  /// </summary>
  private int edDICreate( WelvirioMessage msg )
  {  WelvirioObject pts, pts2, vtx_obj, pos, p, pos1;
     WelvirioPoint p0, p1, p2;
     WelvirioPoint p_;
     double radius, center_x, center_y, st, angle, st1, st2;
     int size, cur_size, i;

     pts = pt_array;
     size = ((WelvirioDynArray)pts).size;

     switch( (int)drawn_obj.obj_type )
     {
       case 8:

         pts2 = ((WelvirioPolygon)drawn_obj).pt_array;
         cur_size = ((WelvirioDynArray)pts2).size;

         // A polygon must already hold 2n−1 points; edHISetup resizes it to that count.
         if( size<2 || cur_size != 1 + (size-1)*2 )
	  { WelvirioGlobal.ErrorHandler(
	       "Invalid number of control or edge polygon points.", 0, null ); return( 0 ); }

         ((WelvirioDynArray)pts).current_index = -1;
         ((WelvirioDynArray)pts2).current_index = -1;

	 // current_index on both arrays serves as a read cursor. pos1 holds the control point just
	 // read and vtx_obj the one before it.
	 pos1 = null;

         // i counts polygon points, and the even branch runs only at i = 0. Each odd step reads
         // one control point, writes a corner and the next vertex, then skips i ahead by two.
         // Trace with control points c0..c2 and 5 polygon points: 0←c0, 1 corner of c0/c1, 2←c1, 3
         // corner of c1/c2, 4←c2.
         for( i = 0; i < cur_size; ++i )
 	  { p = (WelvirioObject) ((WelvirioDynArray)pts).array[++((WelvirioDynArray)pts).current_index];
	    p = ((WelvirioDataPoint)p).data_obj;

            vtx_obj = pos1;
            pos1 = p; 
	   
            pos = (WelvirioObject) ((WelvirioDynArray)pts2).array[++((WelvirioDynArray)pts2).current_index];
	    pos = ((WelvirioDataPoint)pos).data_obj;

	    if( (i%2) == 0 )
             { ((WelvirioGDataValue)pos).value = ((WelvirioGDataValue)p).value;
	       if( pos.change_notify ) pos.obChangeUntilGen( null, this );
             }
	    else
  	     { p = (WelvirioObject) ((WelvirioDynArray)pts2).array[++((WelvirioDynArray)pts2).current_index];
	       p = ((WelvirioDataPoint)p).data_obj;

	       ((WelvirioGDataValue)p).value = ((WelvirioGDataValue)pos1).value;

  	       // The corner takes coordinates from both neighbours. With direction 1 it is (prev.x,
  	       // next.y, prev.z), so the path moves along y first. With 0 or any other value it is
  	       // (next.x, prev.y, prev.z), moving along x first.
  	       switch( (int)((WelvirioDDataPoint)direction_obj).xf_value )
	        { 
                  case 0:
                  default:

                    ((WelvirioGDataValue)pos).value.x = ((WelvirioGDataValue)pos1).xf_value.x;
                    ((WelvirioGDataValue)pos).value.y = ((WelvirioGDataValue)vtx_obj).xf_value.y;
                    ((WelvirioGDataValue)pos).value.z = ((WelvirioGDataValue)vtx_obj).xf_value.z;
                    break;

                  case 1:

                    ((WelvirioGDataValue)pos).value.x = ((WelvirioGDataValue)vtx_obj).xf_value.x;
                    ((WelvirioGDataValue)pos).value.y = ((WelvirioGDataValue)pos1).xf_value.y;
                    ((WelvirioGDataValue)pos).value.z = ((WelvirioGDataValue)vtx_obj).xf_value.z;
                    break;

	        } // switch

	       // Change notices carry this edge as origin, so edChange ignores them and the recomputed
	       // points do not clear di_created again.
	       if( pos.change_notify ) pos.obChangeUntilGen( null, this );
	       if( p.change_notify ) p.obChangeUntilGen( null, this );

	       pos = p;
	       ++i;
	     }
	  } // for

         break;

       case 18:

         // An arc needs exactly three control points: start, a point on the way, and end.
         if( size != 3 )
	  { WelvirioGlobal.ErrorHandler( "Invalid number of arc path points.", 0, null );
            return( 0 );
	  }

         p0 = ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioDynArray)pts).array[0]).data_obj).xf_value;
         p1 = ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioDynArray)pts).array[1]).data_obj).xf_value;
         p2 = ((WelvirioGDataValue)((WelvirioDataPoint)((WelvirioDynArray)pts).array[2]).data_obj).xf_value;

         // A cached point receives the fitted circle: center in x and y, radius in z. It is
         // returned to the cache on both the failure and the success path.
         p_ = (WelvirioPoint) WelvirioUtil.GetCacheObject( 3 );
         // size now holds FindCircle's result. A result of 0 is reported as an error, and 2
         // selects the simpler angle handling below.
         size = WelvirioUtil.FindCircle( p0, p1, p2, p_ );

         if( size == 0 )
         { 
            if( p_ != null )
              { WelvirioUtil.FreeCacheObject( p_, 3 );
                p_ = null;
	      }
            WelvirioGlobal.ErrorHandler( "Can't calculate arc parameters.", 0, null );
           return( 0 );
         } 

         center_x = p_.x;
         center_y = p_.y;
         radius = p_.z;
               
         if( p_ != null )
	  { WelvirioUtil.FreeCacheObject( p_, 3 );
	    p_ = null;
	  }

         p = ((WelvirioArc)drawn_obj).radius_obj;
         p = ((WelvirioDataPoint)p).data_obj;
         ((WelvirioDDataValue)p).value = radius;
         if( p.change_notify ) p.obChangeUntilGen( null, this );

         p = ((WelvirioArc)drawn_obj).center_obj;
         p = ((WelvirioDataPoint)p).data_obj;
         pos = p;

         ((WelvirioGDataValue)p).value.x = center_x;
         ((WelvirioGDataValue)p).value.y = center_y;
         if( p.change_notify ) p.obChangeUntilGen( null, this );

         // The vector parameter also gets the center's x and y.
         p = ((WelvirioArc)drawn_obj).vector_obj;
         p = ((WelvirioDataPoint)p).data_obj;
         ((WelvirioGDataValue)p).value.x = center_x;
         ((WelvirioGDataValue)p).value.y = center_y;          
         if( p.change_notify ) p.obChangeUntilGen( null, this );

         // Angles of the three points as seen from the center: st is the start, st2 the middle
         // point and st1 the end.
         st = WelvirioUtil.GetFlatAngle1( ((WelvirioGDataValue)pos).value, p0 );
         st2 = WelvirioUtil.GetFlatAngle1( ((WelvirioGDataValue)pos).value, p1 );
         st1 = WelvirioUtil.GetFlatAngle1( ((WelvirioGDataValue)pos).value, p2 );

         angle = st;

         // When FindCircle returned 2, only the start angle is shifted by 360 so it lies within
         // 180 degrees of the end. For example, start 350 and end 10 become start −10.
         if( size == 2 )
	  { if( angle-st1 > 180.0 )
              angle -= 360.0;
            else
            if( angle-st1 < -180.0 )
              angle += 360.0;
	  }
         else
          {
	    // Otherwise shifts the end, or the middle, by 360 until the middle angle lies between
	    // start and end, so the arc passes through the middle point. Example: start 0, middle 270,
	    // end 180 first moves the end to −180, then the middle to −90, giving an arc from 0 to
	    // −180. Two failed rounds are reported as a loop.
	    int count = 0;

            while( true )
            { if( count == 2 )
	       {
                  WelvirioGlobal.ErrorHandler( "Arc edge loop.", 0, null );
                  break;
		}

              if( st1 > angle )
               { if( (st2 >= angle) && (st2 <= st1) )
                    break;
                  if( (st2 < angle) && ((st2+360.0) < st1) )
                   { st2 += 360.0;
                     break;
                   }
                  if( (st2 > st1) && ((st2-360.0) > angle) )
                   { st2 -= 360.0;
                     break;
                   }
                  st1 -= 360.0;

               }
              else
               { if( (st2 >= st1) && (st2 <= angle) )
                    break;
                  if( (st2 < st1) && ((st2+360.0) < angle) )
                   { st2 += 360.0;
                     break;
                   }
                  if( (st2 > angle) && ((st2-360.0) > st1) )
                   { st2 -= 360.0;
                     break;
                   }
                  st1 += 360.0;

               } // if (st1 > angle)
	      ++count;
            } // while
	  } 
         p = ((WelvirioArc)drawn_obj).start_obj;
         p = ((WelvirioDataPoint)p).data_obj;
         ((WelvirioDDataValue)p).value = angle;
         if( p.change_notify ) p.obChangeUntilGen( null, this );

         // With the 2D angle type, the end is stored as the sweep from the start instead of as an
         // absolute angle.
         if( ((WelvirioArc)drawn_obj).angle_type == WelvirioAngleType.ANGLES_2D )
           st1 -= angle;

         p = ((WelvirioArc)drawn_obj).end_obj;
         p = ((WelvirioDataPoint)p).data_obj;
         ((WelvirioDDataValue)p).value = st1;
         if( p.change_notify ) p.obChangeUntilGen( null, this );
         break;

       default:

         WelvirioGlobal.ErrorHandler( "Invalid edge subtype.", 0, null );
         break;
     }

     return( 0 );
  }

  /// <summary>
  /// Marks the edge for recomputation by setting changed and clearing di_created, so the next DI
  /// setup reruns edDICreate. Changes the edge started itself, and changes without a changed
  /// object, are ignored.
  /// </summary>
  private int edChange( WelvirioMessage msg )
{ WelvirioObject orig_obj, changed_obj, obj;
  int i, count;

  obj = drawn_obj;

  orig_obj = ((WelvirioBaseChangeMessage)msg).orig_obj;
  if( orig_obj == change_origin ) return( 0 );

  changed_obj = ((WelvirioBaseChangeMessage)msg).changed_obj;
  if( changed_obj == null ) return( 0 );

  obj = drawn_obj;

  // When the change came from the drawn shape, only changes to its own polygon points or arc
  // parameters count. Other messages from it, and from shapes of other types, are ignored. A
  // change from any other origin always counts.
  if( orig_obj == obj )
  { switch( drawn_obj.obj_type )
    { case 8:

        obj = ((WelvirioPolygon)obj).pt_array;
        count = ((WelvirioDynArray)obj).size;
        ((WelvirioDynArray)obj).current_index = -1;
        for( i = 0; i < count; ++i )
         { WelvirioObject o1 = (WelvirioObject) ((WelvirioDynArray)obj).array[++((WelvirioDynArray)obj).current_index];
	    o1 = ((WelvirioDataPoint)o1).data_obj;
           if( changed_obj == o1 )
            {
              changed = true;
              di_created = false;
              break;
            }
	 }
	 break;

      case 18:

        if( (changed_obj == ((WelvirioDataPoint)((WelvirioArc)obj).start_obj).data_obj) ||
            (changed_obj == ((WelvirioDataPoint)((WelvirioArc)obj).end_obj).data_obj) ||
            (changed_obj == ((WelvirioDataPoint)((WelvirioArc)obj).center_obj).data_obj) ||
            (changed_obj == ((WelvirioDataPoint)((WelvirioArc)obj).vector_obj).data_obj) ||
            (changed_obj == ((WelvirioDataPoint)((WelvirioArc)obj).radius_obj).data_obj) )
         { changed = true;
           di_created = false;
         }

        break;
    } // switch
  } // if orig_obj is a path polygon
  else
  { changed = true;
    di_created = false;
  }

  return( 0 );
}

  //########################################## Attributes #######################################

  public object GetSpecAttribute( int attr )
  {
    // Codes 156, 158, 87 and 157 expose the edge's own parts; 156 returns the drawn shape's type
    // as a new double value. The listed codes are answered by the drawn shape, and any other code
    // is reported and gives null.
    switch( attr )
    {
      case 156:

        return( WelvirioUtil.NewDoubleValue( (double) drawn_obj.obj_type ) );

      case 158:

        return( direction_obj );

      case 87:

        return( pt_array );
         
      case 157:

        return( drawn_obj );

      case 34: case 37: case 38:
      case 173: case 174: case 175: case 176: case 177: case 178:
      case 179: case 180: case 181: case 182: case 183: case 184:
      case 219: case 236: case 240:

        return( ((WelvirioInterface)drawn_obj).GetSpecAttribute( attr ) );

      default:

        WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
        return( null );
    }
  }
 
  /// <summary>
  /// Mirrors GetSpecAttribute; the drawn shape's type (156) is read-only and returns false.
  /// </summary>
  public bool SetSpecAttribute( int attr_type, object attr )
  {
    switch( attr_type )
    { case 156: return( false );

      case 158:

        // A direction point of object type 3 is updated in place through SetAttr. Otherwise the
        // given object replaces it, and false is returned when that object is null.
        if( direction_obj != null && direction_obj.obj_type == 3 )
           return( WelvirioAttribute.SetAttr( direction_obj, attr ) );

        return( (direction_obj = (WelvirioObject) attr) != null );
        
      case 87:

        // Parts are replaced directly, without the size checks the constructor performs.
        pt_array = (WelvirioObject) attr;
        return( true );

      case 157:

        drawn_obj = (WelvirioObject) attr;
        return( true );

      case 34: case 37: case 38:
      case 173: case 174: case 175: case 176: case 177: case 178:
      case 179: case 180: case 181: case 182: case 183: case 184:
      case 219: case 236: case 240:

        return( ((WelvirioInterface)drawn_obj).SetSpecAttribute( attr_type, attr ) );

      default:

        WelvirioGlobal.ErrorHandler( "Invalid default case.", 0, null );
        return( false );
    }
  }

  public int SendMessage( WelvirioMessage msg )
{
  // Routes each message type to a traversal or setup step. Types not listed return 0 without
  // reaching any part.
  switch( msg.msg_type )
  { 
    case 7:

      return( edTraverse( msg ) );

    case 5:

      return( edHISetup( msg ) );

    case 29:
    case 30:
    case 31:
    case 32:
    case 33:
    case 34:
    case 35:
    case 41:

      return( edTraverseSaved( msg ) );

    case 22:
    case 23:
    case 38:
    case 39:

      return( edTraverseDrawn( msg ) );

    case 24:
    case 25:
    case 26:

      return( edTraverseCP( msg ) );

    // Types 16 and 17 add the edge to the draw list or remove it, through inherited methods.
    case 16:
       
      return( obAddToDrawList( msg ) );
      
    case 17:
       
      return( obDeleteFromDrawList( msg ) );

    case 6:

      return( edDISetup( msg ) );

    case 19:

      return( edChange( msg ) );

    case 36:

      return( edReadWrite( msg ) );

    default: return( 0 );
  }
}

}
}
