namespace Elnerex.IO.Grid
{
    /// <summary>
    /// The file formats a grid can be written to.
    /// </summary>
    public enum WriteFormat
    {
        Excel = 0,
        Csv = 1
    }

    /// <summary>
    /// The file formats a grid can be read from.
    /// </summary>
    public enum ReadFormat
    {
        Excel = 0,
        Csv = 1
    }

    /// <summary>
    /// The kind of value a grid cell holds. Empty, Text and TimeOfDay are the names the Excel add-in
    /// also uses for Null, String and Time.
    /// </summary>
    public enum GridValueType
    {
        Error = 0,
        Null = 1,
        Boolean = 2,
        Integer = 3,
        Double = 4,
        String = 5,
        Date = 6,
        Time = 7,
        DateTime = 8,
        Currency = 9,
        Percentage = 10,
        Numeric = 11,
        Duration = 12,
        Object = 13,
        Empty = Null,
        Text = String,
        TimeOfDay = Time
    }

    /// <summary>
    /// How a date cell is shown.
    /// </summary>
    public enum GridDateTimeFormat
    {
        Date = 0,
        TimeOnly = 1,
        ShortDateTime24 = 2
    }

    public enum HorizontalTextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Justify = 3,
        Fill = 4
    }

    public enum VerticalTextAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3
    }
}
