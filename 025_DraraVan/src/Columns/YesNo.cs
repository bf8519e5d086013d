using System.Xml;

namespace DraraVan.Columns
{
    /// <summary>
    /// A yes/no column: the server sends and takes "1" and "0".
    /// </summary>
    public class YesNo : BaseColumn
    {
        public const string cDefaultType = "Boolean";

        public YesNo(string name) : base(name, cDefaultType) { }
        public YesNo(XmlNode column) : base(column) { }

        public bool GetValue(string s)
        {
            if (s == null)
                return false;
            s = s.Trim().ToLowerInvariant();
            return s == "1" || s == "true" || s == "yes";
        }

        public override string GetServerValue(object theValue)
        {
            if (theValue is bool)
                return (bool)theValue ? "1" : "0";
            if (theValue is string)
                return GetValue(theValue as string) ? "1" : "0";
            return base.GetServerValue(theValue);
        }
    }
}
