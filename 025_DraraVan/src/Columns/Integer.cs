using System;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public class Integer : NumberBase
    {
        public const string cDefaultType = "Integer";

        public Integer(string name) : base(name, cDefaultType) { }//end of constructor
        public Integer(XmlNode column) : base(column) { }//end of constructor

        /// <summary>
        /// Empty, null or unparsable text gives 0, so a stored zero cannot be told apart from a bad
        /// value.
        /// </summary>
        public int GetValue(string s)
        {
            if (s == null || s.Length == 0)
            {
                return 0;
            }
            int value = 0;
            Int32.TryParse(s, out value);
            return value;
        }//end of GetValue(string)

        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            base.WriteEndElement(w);
        }
    }//end of Integer
}//end of namespace
