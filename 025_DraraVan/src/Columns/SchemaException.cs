using System;

namespace DraraVan.Columns
{
    /// <summary>
    /// Thrown when a value does not fit its column (too long, wrong kind).
    /// </summary>
    public class SchemaException : Exception
    {
        public BaseColumn Column { get; private set; }
        public string Value { get; private set; }

        public SchemaException(BaseColumn column, string value)
            : base("The value '" + value + "' does not fit the column " + (column == null ? "" : column.DisplayName) + ".")
        {
            Column = column;
            Value = value;
        }
    }
}
