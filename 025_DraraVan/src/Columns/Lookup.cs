/*
 * Handles lookup columns whose values come as "id;#text". The static helpers split such a value on
 * ';' to get the ID from the first piece and the text from the last.
 */
using System;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public class Lookup : BaseColumn
    {
        public const string cDefaultType = "Lookup";
        /// <summary>
        /// Returns the text before the first ';'. For example, "12;#Sales" gives "12", and text
        /// with no ';' comes back whole. A null argument throws, because Split is called on it.
        /// </summary>
        public static string ParseID(string lookupField)
        {
            string[] split = lookupField.Split(';');
            return (split == null || split.Length == 0) ? "" : split[0];
        }//end of ParseID
        public static string ParseValue(string lookupField)
        {
            string[] split = lookupField.Split(';');

            if (split == null || split.Length == 0)
            {
                return "";
            }
            // Takes the last piece and strips one leading '#': "12;#Sales" gives "#Sales", then
            // "Sales". Only the text after the final ';' is kept.
            string val = split[split.Length - 1];
            if (val.StartsWith("#"))
            {
                val = val.Substring(1);
            }
            return val;
        }//end of ParseValue
        public Lookup(string name) : base(name, cDefaultType) { }//end of constructor
        public Lookup(XmlNode column) : base(column) { }//end of constructor
        /// <summary>
        /// Maps null to "" and returns every other string as received, without splitting it.
        /// </summary>
        public string GetValue(string s)
        {
            if (s == null)
            {
                return "";
            }
            return s;
        }//end of GetValue(string)

        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            base.WriteEndElement(w);
        }
    }//end of Lookup
}//end of namespace
