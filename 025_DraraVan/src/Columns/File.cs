using System;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    /// <summary>
    /// File column; GetValue yields null for every input.
    /// </summary>
    public class File : BaseColumn
    {
        #region Constants
        public const string cDefaultType = "File";
        #endregion //Constants

        public File(string name) : base(name, cDefaultType) { }//end of constructor
        public File(XmlNode column) : base(column) { }//end of constructor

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
    }//end of File
}//end of namespace
