namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the border line styles of a table (Table.SetBorders / SetBorder).
    /// </summary>
    public enum LineStyle
    {
        None, Single, Thick, Double, Hairline, Dot, DashLargeGap, DotDash, DotDotDash, Triple, ThinThickSmallGap,
        ThickThinSmallGap, ThinThickThinSmallGap, ThinThickMediumGap, ThickThinMediumGap, ThinThickThinMediumGap,
        ThinThickLargeGap, ThickThinLargeGap, ThinThickThinLargeGap, Wave, DoubleWave, DashSmallGap, DashDotStroker,
        Emboss3D, Engrave3D, Outset, Inset
    }
}
