using System;

namespace MiveMex
{
/// <summary>
/// Chart object (type 38): a viewport that holds a chart area with its plots, the X axis and an
/// array of Y axes, and an optional legend. Written from its callers: the pan, zoom, cross-hair,
/// selection and tooltip calls of the screen, tooltip and chart-area code.
/// </summary>
internal class WelvirioChart : WelvirioViewport
{
  internal const int DRAG_NONE = 0;

  internal WelvirioObject chart_area;
  internal WelvirioObject legend;
  internal WelvirioAxis x_axis;
  internal WelvirioObject y_axis_array;
  internal WelvirioObject chart_message;
  internal bool axes_change;
  internal bool redo_y_axis_layout;

  internal WelvirioChart( WelvirioMessage msg ) : base( msg )
  {
    object_type = 38;
  }

  /// <summary>The first Y axis, or null when the chart has none.</summary>
  WelvirioAxis GetYAxis()
  {
    if( y_axis_array == null )
      return null;
    object axis = ((WelvirioContainer)y_axis_array).FindBy( 0, 0, null );
    return axis as WelvirioAxis;
  }

  /// <summary>
  /// Fills pan_info with the visible range of the X (x_axis true) or Y axis and the range of the
  /// data samples of the chart's plots. Returns false when the axis is missing.
  /// </summary>
  internal bool chGetVisMinMax( WelvirioPanInfo pan_info, bool x_axis_flag )
  {
    WelvirioAxis axis = x_axis_flag ? x_axis : GetYAxis();
    if( axis == null )
      return false;

    pan_info.vis_min = Math.Min( axis.low_d, axis.high_d );
    pan_info.vis_max = Math.Max( axis.low_d, axis.high_d );
    pan_info.inversed = axis.low_d > axis.high_d;
    pan_info.samples_min = pan_info.vis_min;
    pan_info.samples_max = pan_info.vis_max;

    WelvirioChartArea area = chart_area as WelvirioChartArea;
    if( area == null || area.plot_array == null )
      return true;

    bool first = true;
    int n_plots = ((WelvirioContainer)area.plot_array).GetSizeI();
    for( int i = 0; i < n_plots; ++i )
    {
      WelvirioPlot plot = ((WelvirioContainer)area.plot_array).FindBy( i, 0, null ) as WelvirioPlot;
      if( plot == null || plot.sample_list == null )
        continue;
      int n_samples = ((WelvirioContainer)plot.sample_list).GetSizeI();
      for( int j = 0; j < n_samples; ++j )
      {
        WelvirioDataSample sample = ((WelvirioContainer)plot.sample_list).FindBy( j, 0, null ) as WelvirioDataSample;
        if( sample == null )
          continue;
        double v = x_axis_flag ? sample.time : sample.value;
        if( first || v < pan_info.samples_min ) pan_info.samples_min = v;
        if( first || v > pan_info.samples_max ) pan_info.samples_max = v;
        first = false;
      }
    }
    return true;
  }

  /// <summary>Pan limits for the scrollbars: the visible and data ranges with their steps.</summary>
  internal bool chGetPanInfo( WelvirioPanInfo pan_info, bool pan_x )
  {
    if( !chGetVisMinMax( pan_info, pan_x ) )
      return false;
    double span = pan_info.vis_max - pan_info.vis_min;
    pan_info.page_increment = span;
    pan_info.increment = span / 10.0;
    return true;
  }

  static void SetAxisRange( WelvirioAxis axis, double low, double high )
  {
    ((WelvirioDDataValue)((WelvirioDataPoint)axis.low).data_obj).value = low;
    ((WelvirioDDataValue)((WelvirioDataPoint)axis.high).data_obj).value = high;
    WelvirioMessage.msChange( axis.low );
    WelvirioMessage.msChange( axis.high );
  }

  /// <summary>Moves the visible range of the X (pan_x true) or Y axis by distance.</summary>
  internal void chSetPan( double distance, bool pan_x )
  {
    WelvirioAxis axis = pan_x ? x_axis : GetYAxis();
    if( axis == null )
      return;
    SetAxisRange( axis, axis.low_d + distance, axis.high_d + distance );
  }

  /// <summary>Zooms the X (zoom_x true) or Y axis about its center: scale 2 halves the range.</summary>
  internal void chSetZoom( double scale, bool zoom_x )
  {
    WelvirioAxis axis = zoom_x ? x_axis : GetYAxis();
    if( axis == null || scale == 0.0 )
      return;
    double center = ( axis.low_d + axis.high_d ) / 2.0;
    double half = ( axis.high_d - axis.low_d ) / 2.0 / scale;
    SetAxisRange( axis, center - half, center + half );
  }

  /// <summary>Shows the whole range of the data samples on the X (x_flag true) or Y axis.</summary>
  internal void chSetFullExtent( bool x_flag )
  {
    WelvirioAxis axis = x_flag ? x_axis : GetYAxis();
    WelvirioPanInfo pan_info = new WelvirioPanInfo();
    if( axis == null || !chGetVisMinMax( pan_info, x_flag ) || pan_info.samples_max <= pan_info.samples_min )
      return;
    if( pan_info.inversed )
      SetAxisRange( axis, pan_info.samples_max, pan_info.samples_min );
    else
      SetAxisRange( axis, pan_info.samples_min, pan_info.samples_max );
  }

  /// <summary>
  /// Which axes a pan or zoom drag started at x, y may move: both inside the chart area, none
  /// outside it.
  /// </summary>
  internal int chGetPanDragType( double x, double y )
  {
    WelvirioChartArea area = chart_area as WelvirioChartArea;
    if( area == null || x < area.scr_xd_low || x > area.scr_xd_high || y < area.scr_yd_low || y > area.scr_yd_high )
      return DRAG_NONE;
    return WelvirioViewport.ZOOM_X | WelvirioViewport.ZOOM_Y;
  }

  /// <summary>Moves the cross-hair to x, y (show true) or erases it (show false).</summary>
  internal void chUpdateCrossHair( double x, double y, bool show )
  {
    WelvirioChartArea area = chart_area as WelvirioChartArea;
    if( area == null )
      return;
    area.cross_hair_x = x;
    area.cross_hair_y = y;
    area.cross_hair_drawn = show;
    WelvirioMessage.msChange( chart_area );
  }

  /// <summary>
  /// The plot with a sample nearest to sel_x (within dx when dx is not negative), or null.
  /// </summary>
  internal WelvirioObject chCreateSelection( WelvirioObject plot, double sel_x, double sel_y, double dx, double dy,
                                             bool include_invalid, bool screen_mode, bool x_priority )
  {
    WelvirioChartArea area = chart_area as WelvirioChartArea;
    if( area == null || area.plot_array == null )
      return null;

    WelvirioObject selection = null;
    double best = double.MaxValue;
    int n_plots = ((WelvirioContainer)area.plot_array).GetSizeI();
    for( int i = 0; i < n_plots; ++i )
    {
      WelvirioPlot p = ((WelvirioContainer)area.plot_array).FindBy( i, 0, null ) as WelvirioPlot;
      if( p == null || p.sample_list == null || ( plot != null && p != plot ) )
        continue;
      int n_samples = ((WelvirioContainer)p.sample_list).GetSizeI();
      for( int j = 0; j < n_samples; ++j )
      {
        WelvirioDataSample sample = ((WelvirioContainer)p.sample_list).FindBy( j, 0, null ) as WelvirioDataSample;
        if( sample == null || ( !sample.valid && !include_invalid ) )
          continue;
        double dist = Math.Abs( sample.time - sel_x );
        if( dx >= 0.0 && dist > dx )
          continue;
        if( dist < best )
        {
          best = dist;
          selection = p;
        }
      }
    }
    return selection;
  }

  /// <summary>The tooltip text for the X value under x, y, formatted with format.</summary>
  internal string chGetTooltipString( double x, double y, double dx, double dy, string format, bool chart_tooltip )
  {
    if( x_axis == null )
      return null;
    return x_axis.axGetTooltipString( x, y, format );
  }

  /// <summary>Formats a tooltip value; without a format the plain number is shown.</summary>
  internal static string ProcessTooltipFormat( WelvirioObject axis, WelvirioObject plot, string format, double value )
  {
    if( format == null || format.Length == 0 )
      return value.ToString( System.Globalization.CultureInfo.InvariantCulture );
    return WelvirioUtil.printf_std( format, value );
  }

  /// <summary>
  /// Brings the plot array (type 112) or level array (type 108) of a chart area to the count its
  /// num_plots or num_levels resource holds, adding new plots or level lines at the end and
  /// dropping extra ones from the end.
  /// </summary>
  internal static void FillChartArray( WelvirioObject chart_area_obj, int array_type, bool init )
  {
    WelvirioChartArea area = (WelvirioChartArea)chart_area_obj;
    bool plots = array_type == 112;
    WelvirioObject count_obj = plots ? area.num_plots : area.num_levels;
    if( count_obj == null )
      return;
    int count = (int)((WelvirioDDataPoint)count_obj).xf_value;

    WelvirioObject array = plots ? area.plot_array : area.level_array;
    if( array == null )
    {
      array = new WelvirioDynArray( WelvirioContainerType.WELVIRIO_OBJECT, 0, 0 );
      if( plots ) area.plot_array = array; else area.level_array = array;
    }

    while( ((WelvirioContainer)array).GetSizeI() < count )
    {
      WelvirioObject item = plots ? (WelvirioObject)new WelvirioPlot() : new WelvirioLevelLine();
      if( plots )
        ((WelvirioPlot)item).chart_area = area;
      ((WelvirioContainer)array).Add( item, 0, 0, null, null );
    }
    while( count >= 0 && ((WelvirioContainer)array).GetSizeI() > count )
      ((WelvirioContainer)array).Delete( 1, 0, null, false, null, null );
  }
}
}
