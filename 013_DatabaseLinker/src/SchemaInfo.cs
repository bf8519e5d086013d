/*
 * Serializable schema query description: a name, a collection name, a column mapping and a list of
 * restrictions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    [Serializable]
    public class SchemaInfo
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string collectionName;
        [XmlAttribute]
        public string columnMapping;
        /// <summary>
        /// Serialized as child elements, not an attribute; the constructor makes it non-null.
        /// </summary>
        public List<Restriction> Restrictions;


        public SchemaInfo()
        {
            Restrictions = new List<Restriction>();
        }
    }
}
