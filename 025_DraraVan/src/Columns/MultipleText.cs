using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    /// <summary>
    /// Multi-line text column; null reads as an empty string.
    /// </summary>
    public class MultipleText : BaseColumn
    {
        public enum TextTypes {Plain, Rich, EnhancedRich }//end of enum TextTypes
        public const string cDefaultType = "TEXTAREA";
        public int NumberOfLines { get; set; }
        public TextTypes TextType { get; set; }
        public bool AppendChanges { get; set; }

        public override bool IsText
        {
            get { return true; }
        }

        public MultipleText(string name) : base(name, cDefaultType) { }//end of constructor
        public MultipleText(XmlNode column) : base(column) { }//end of constructor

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
    }//end of MultipleText
}//end of namespace
