/*
 * Handles single-line text columns with a character limit, which defaults to 255. Pass rejects
 * longer values before the base checks run.
 */
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public class SingleText : BaseColumn
    {
        public const string cDefaultType = "Text";
        /// <summary>
        /// Neither constructor changes this limit, so columns built from XML also start at 255.
        /// </summary>
        public int MaxCharacters { get; set; } = 255;
        public string DefaultValue { get; set; }

        public override bool IsText
        {
            get { return true; }
        }

        /// <summary>
        /// The parameterless form uses "Text" as both the column name and its type.
        /// </summary>
        public SingleText()
            :
            base(cDefaultType, cDefaultType)
        {
        }

        public SingleText(string name) : base(name, cDefaultType) { }//end of constructor
        public SingleText(XmlNode column) : base(column) { }//end of constructor


        public override bool Pass(string theValue)
        {
            // Length counts UTF-16 code units, so 255 passes and 256 fails. theValue must not be
            // null, since its Length is read before any base check.
            if (theValue.Length > MaxCharacters)
            {
                return false;
            }
            return base.Pass(theValue);
        }//end of Pass(string)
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
    }//end of SingleText
}//end of namespace
