/*
 * Keeps per-item layout state for a legend: a text-draw record, a line point and a label point,
 * label and row sizes, a row index and a visibility flag. The constructor creates the text record
 * and fetches both points from the cache. init then calls init on that text record.
 */
using System.Diagnostics;

namespace MiveMex
    {
    internal class WelvirioLegendItemData
        {

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioTextDrawData
            text_draw;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioPoint
            line_position;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal WelvirioPoint
            label_position;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal int
            label_width,
            label_height,
            row_width,
            col_height,
            row,
            row_height;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal bool
            visible;

        [DebuggerHidden]
        internal WelvirioLegendItemData init()
            {
            text_draw.init();
            // Returning this lets a caller create or reuse an item and initialize it in one
            // expression.
            return this;
            }

        [DebuggerHidden]
        internal WelvirioLegendItemData()
            {
            text_draw = new WelvirioTextDrawData();
            line_position = (WelvirioPoint) WelvirioUtil.GetCacheObject( 3 );
            label_position = (WelvirioPoint) WelvirioUtil.GetCacheObject( 3 );
            }
        }
    }
