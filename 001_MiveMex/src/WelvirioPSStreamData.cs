/*
 * Bundles the settings for one output stream and records the geometry of a print area.
 * WelvirioPSStreamData is a mutable set of fields: the writer, line style, a five-entry dash
 * pattern, color, font and a translation. CopyFrom overwrites one instance with another's values.
 * WelvirioPSPageInfo stores eight numbers given to its constructor and has no behavior.
 */
using System;
using System.IO;

namespace MiveMex
{
internal class WelvirioPSStreamData
{
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioObject   viewport;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal StreamWriter file;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        line_width;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        line_cap;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        line_join;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal float []   dash_list;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        dash_length;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        dash_offset;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal WelvirioPoint   color;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string     font_name;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        font_size;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        translate_x;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int        translate_y;

    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal UnhandledExceptionEventHandler ps_exception_handler;
    
    [System.Diagnostics.DebuggerHidden]
    internal WelvirioPSStreamData()
    {
        color     = new WelvirioPoint();
        // CopyFrom writes into this array and reads five entries from the source, so both
        // instances need at least five slots. An instance built by this constructor meets that.
        dash_list = new float[5];
    }

    [System.Diagnostics.DebuggerHidden]
    internal void CopyFrom( WelvirioPSStreamData from )
    {
        // viewport and file are shared by reference, while the dash values and color below are
        // copied into this instance's own storage.
        viewport = from.viewport;
        file = from.file;
        line_width = from.line_width;
        line_cap = from.line_cap;
        line_join = from.line_join;

        // Copying element by element keeps the two arrays separate. If the source holds {3, 2, 0,
        // 0, 0}, the target gets the same five values, and a later change to one array leaves the
        // other unchanged.
        for ( int i=0; i<5; i++ )
            dash_list[i] = from.dash_list[i];

        dash_length = from.dash_length;
        dash_offset = from.dash_offset;
        // The color is copied into the existing WelvirioPoint instead of sharing the source's, so
        // later color changes on one state do not affect the other.
        color.CopyFrom( from.color );
        // font_name is a string, so sharing the reference acts as a copy.
        font_name = from.font_name;
        font_size = from.font_size;
        translate_x = from.translate_x;
        translate_y = from.translate_y;
    }
}

/// <summary>
/// Holds the position and size of a print area, per-axis scales and x/y deltas, all as doubles.
/// </summary>
internal class WelvirioPSPageInfo
{
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double print_x;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double print_y;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double print_width;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double print_height;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double x_scale;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double y_scale;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double delta_x;
    [System.Diagnostics.DebuggerBrowsable(
    System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double delta_y;
    
    [System.Diagnostics.DebuggerHidden]
    internal WelvirioPSPageInfo( double print_x_p, double print_y_p, 
 double print_width_p, double print_height_p, double x_scale_p, 
        double y_scale_p, double delta_x_p, double delta_y_p )
    {
        // Each parameter is stored unchanged in the field of the same name, with no checks on sign
        // or range.
        print_x      = print_x_p;
        print_y      = print_y_p;
        print_width  = print_width_p;
        print_height = print_height_p;
        x_scale      = x_scale_p;
        y_scale      = y_scale_p;
        delta_x      = delta_x_p;
        delta_y      = delta_y_p;
    }
}
} // MiveMex
