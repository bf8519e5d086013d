using System;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    /// <summary>
    /// Hyperlink or picture column; GetValue yields null for every input.
    /// </summary>
    public class HyperlinkOrPicture : BaseColumn
    {
        public const string cDefaultType = "Hyperlink";
        public HyperlinkOrPicture(string name) : base(name, cDefaultType) { }//end of constructor
        public HyperlinkOrPicture(XmlNode column) : base(column) { }//end of constructor
        public Uri GetValue(string s)
        {
            if (s == null || s.Length == 0)
            {
                return null;
            }
            return null;
        }//end of GetValue(string)
        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            base.WriteEndElement(w);
        }
    }//end of HyperlinkOrPicture
}//end of namespace
