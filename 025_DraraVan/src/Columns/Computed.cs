using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    /// <summary>
    /// Read-only computed column whose value passes through as text.
    /// </summary>
    public partial class Computed : BaseColumn
    {
        public const string cDefaultType = "Computed";

        public Computed(string name) : base(name, cDefaultType) { }//end of constructor
        public Computed(XmlNode column) : base(column) { }//end of constructor

        /// <summary>
        /// Null or empty both give an empty string.
        /// </summary>
        public string GetValue(string s)
        {
            if (s == null || s.Length == 0)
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
    }//end of Computed
}//end of namespace
