/*
 * Holds a topic title value together with the name of the table it belongs to. XML serialization
 * writes the table name as an attribute and the value as element text.
 */
using System;

namespace DatabaseLinker
{
    [Serializable]
    public class TopicTitle : ICloneable
    {
        [System.Xml.Serialization.XmlAttribute]
        public string tableName;
        [System.Xml.Serialization.XmlText]
        public string value;

        public TopicTitle(){ }

        public TopicTitle(string tableName, string value)
        {
            this.tableName = tableName;
            this.value = value;
        }

        /// <summary>
        /// Copies both string fields into a new instance. Because strings are immutable, the copy
        /// is independent of the original.
        /// </summary>
        public object Clone()
        {
            return new TopicTitle() 
            {
                tableName = tableName,
                value = value
            };
        }
    }
}
