/*
 * Serializable holder for enclosing strings, a limit flag and a parameter, each written as an XML
 * attribute.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    [Serializable]
    public class Options
    {
        [XmlAttribute]
        public string encloseStart;
        [XmlAttribute]
        public string encloseEnd;
        /// <summary>
        /// Defaults to false when the attribute is absent.
        /// </summary>
        [XmlAttribute]
        public bool limit = false;
        [XmlAttribute]
        public string parameter;
    }
}
