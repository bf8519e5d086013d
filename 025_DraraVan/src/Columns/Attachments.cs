using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    /// <summary>
    /// Attachments column that adds no behaviour to BaseColumn.
    /// </summary>
    public class Attachments : BaseColumn
    {
        public const string cDefaultType = "Attachments";

        public Attachments(string name) : base(name, cDefaultType) { }//end of constructor
        public Attachments(XmlNode column) : base(column) { }//end of constructor

        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            base.WriteEndElement(w);
        }
    }//end of Attachments
}//end of namespace
