/*
 * Serializable description of a relation between a primary and a foreign table by their key
 * columns, with a copy method.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    [Serializable]
    public class Relation : ICloneable
    {
        [XmlAttribute]
        public string uri;
        [XmlAttribute]
        public string relationName;
        [XmlAttribute]
        public string primaryTable;
        [XmlAttribute]
        public string foreignTable;
        [XmlAttribute]
        public string primaryKey;
        [XmlAttribute]
        public string foreignKey;

        /// <summary>
        /// The relation name is what list controls show for this object.
        /// </summary>
        public override string ToString()
        {
            return relationName;
        }

        #region ICloneable Members

        /// <summary>
        /// Returns a new Relation with all six string fields copied; the strings are shared, and
        /// that is harmless because strings are immutable.
        /// </summary>
        public Object Clone()
        {
            Relation newRelation = new Relation();

            newRelation.uri = this.uri;
            newRelation.relationName = this.relationName;
            newRelation.primaryTable = this.primaryTable;
            newRelation.foreignTable = this.foreignTable;
            newRelation.primaryKey = this.primaryKey;
            newRelation.foreignKey = this.foreignKey;

            return newRelation;
        }

        #endregion
    }
}
