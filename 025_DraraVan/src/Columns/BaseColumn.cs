using System;
using System.IO;
using System.Xml;

namespace DraraVan.Columns
{
    /// <summary>
    /// One column of a list schema, built from the server's &lt;Field&gt; element. Columns sort
    /// and match by Name, so a column made from a name alone finds the schema's column.
    /// </summary>
    public class BaseColumn : IComparable<BaseColumn>, IComparable
    {
        public const string cName = "Name";
        public const string cDisplayName = "DisplayName";
        public const string cTypeAttribute = "Type";
        public const string cHidden = "Hidden";
        public const string cReadOnly = "ReadOnly";
        public const string cRequired = "Required";

        public string Name { get; set; }
        public string Type { get; set; }
        public string DisplayName { get; set; }
        public bool Hidden { get; set; }
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }

        public virtual bool IsText
        {
            get { return false; }
        }

        public BaseColumn(string name, string type)
        {
            Name = name;
            Type = type;
            DisplayName = name;
        }

        public BaseColumn(XmlNode column)
        {
            mAttributes = column.Attributes;
            build(column.Attributes);
        }

        private XmlAttributeCollection mAttributes;

        /// <summary>An attribute of the column's schema node; empty when absent or when built from a name.</summary>
        protected string attribute(string name)
        {
            return value(mAttributes, name);
        }

        protected virtual void build(XmlAttributeCollection attributes)
        {
            Name = value(attributes, cName);
            Type = value(attributes, cTypeAttribute);
            DisplayName = value(attributes, cDisplayName);
            if (DisplayName.Length == 0)
                DisplayName = Name;
            Hidden = value(attributes, cHidden).ToLowerInvariant() == "true";
            ReadOnly = value(attributes, cReadOnly).ToLowerInvariant() == "true";
            Required = value(attributes, cRequired).ToLowerInvariant() == "true";
        }

        static string value(XmlAttributeCollection attributes, string name)
        {
            XmlAttribute a = attributes == null ? null : attributes[name];
            return a == null ? "" : a.Value;
        }

        /// <summary>True when the text may be stored in this column.</summary>
        public virtual bool Pass(string theValue)
        {
            return true;
        }

        /// <summary>The value as the server takes it in an update batch.</summary>
        public virtual string GetServerValue(object theValue)
        {
            if (theValue == null)
                return "";
            if (theValue is double)
                return ((double)theValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return theValue.ToString();
        }

        public virtual string GetFormattedValue(object theValue)
        {
            return GetFormattedValue(theValue == null ? null : theValue.ToString());
        }

        public virtual string GetFormattedValue(string theValue)
        {
            return theValue ?? "";
        }

        /// <summary>
        /// Writes the column as a &lt;Field&gt; element that Factory.CreateColumn reads back.
        /// </summary>
        public virtual void ToXml(XmlWriter w)
        {
            w.WriteStartElement(Factory.cField);
            w.WriteAttributeString(cName, Name ?? "");
            w.WriteAttributeString(cTypeAttribute, Type ?? "");
            w.WriteAttributeString(cDisplayName, DisplayName ?? "");
            w.WriteAttributeString(cHidden, Hidden ? "TRUE" : "FALSE");
            w.WriteAttributeString(cReadOnly, ReadOnly ? "TRUE" : "FALSE");
            w.WriteAttributeString(cRequired, Required ? "TRUE" : "FALSE");
            WriteEndElement(w);
        }

        public string ToXml()
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(sw);
            ToXml(w);
            w.Flush();
            return sw.ToString();
        }

        /// <summary>Writes what a column type adds after the attributes, then closes the element.</summary>
        public virtual void WriteEndElement(XmlWriter w)
        {
            w.WriteEndElement();
        }

        public int CompareTo(BaseColumn other)
        {
            return other == null ? 1 : string.CompareOrdinal(Name, other.Name);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as BaseColumn);
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
