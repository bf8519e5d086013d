/*
 * Serializable column restriction that XML writes as attributes with the value as element text. It
 * also has a helper that finds where one restriction stands among others on the same column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    [Serializable]
    public class Restriction : IComparable
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public bool like;
        [XmlAttribute]
        public string columnName;
        /// <summary>
        /// XmlText makes the value the element's text content rather than an attribute.
        /// </summary>
        [XmlText]
        public string columnValue;

        /// <summary>
        /// Compares columnName of the entry at position with every other entry. Example: columns
        /// [A, B, A] and position 2 give isMultiple true, isFirst false and isLast true. An empty
        /// list returns the defaults false, true, true without indexing, and an out-of-range
        /// position on a non-empty list throws.
        /// </summary>
        public static void CheckRestriction(List<Restriction> restrictions, int position, out bool isMultiple, out bool isFirst, out bool isLast)
        {
            isMultiple = false;
            isFirst = true;
            isLast = true;

            for (int i = 0; i < restrictions.Count; i++)
            {
                if ((i != position) && (restrictions[i].columnName == restrictions[position].columnName))
                {
                    isMultiple = true;
                }

                if ((i < position) && (restrictions[i].columnName == restrictions[position].columnName))
                {
                    isFirst = false;
                }

                if ((i > position) && (restrictions[i].columnName == restrictions[position].columnName))
                {
                    isLast = false;
                }
            }
        }

        #region IComparable Members

        /// <summary>
        /// Orders by columnName with culture-aware string comparison. A null or non-Restriction
        /// argument throws ArgumentException, and a null columnName on this instance throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Restriction)
            {
                Restriction checkRestriction = (Restriction)obj;
                return this.columnName.CompareTo(checkRestriction.columnName);
            }
            throw new ArgumentException();
        }

        #endregion
    }
}
