/*
 * Holds one column choice for XML serialization: table name, column name and header and basic
 * flags, all written as XML attributes. Clone copies all four fields into a new Column.
 */
using System;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    [Serializable()]
    public class Column : ICloneable
    {
        [XmlAttribute]
        public string tableName;

        [XmlAttribute]
        public string columnName;

        [XmlAttribute]
        public bool header;

        [XmlAttribute]
        public bool basic;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Column()
        {

        }
        /// <summary>
        /// Clones this column.
        /// </summary>
        /// <returns>Returns a clone of this column.</returns>
        public object Clone()
        {
            // The fields are strings and bools, so this member-wise copy gives the clone no shared
            // mutable state.
            Column column = new Column()
            {
                tableName = tableName,
                columnName = columnName,
                header = header,
                basic = basic
            };
            return column;
        }
    }
}
