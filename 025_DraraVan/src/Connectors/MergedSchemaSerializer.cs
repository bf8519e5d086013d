/*
 * Turns a map of column names to column definitions into XML and back. ToXml nests each column's
 * own output in a MergedSchema element under Fields, and FromXml rebuilds the map from the Field
 * elements of a document. The Xml property routes reads to ToXml and writes to FromXml.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DraraVan.Columns;

namespace DraraVan.Connectors {
    public class MergedSchemaSerializer {
        private Dictionary<string, BaseColumn> _mergedSchema = new Dictionary<string, BaseColumn>();
        public Dictionary<string, BaseColumn> MergedSchema {
            get
            {
                return _mergedSchema;
            }
        }

        public string Xml {
            get
            {
                return ToXml();
            }
            set
            {
                FromXml(value);
            }
        }

        public MergedSchemaSerializer(Dictionary<string, BaseColumn> mergedSchema) {
            _mergedSchema = mergedSchema;
        }

        public string ToXml() {
            StringWriter wr = new StringWriter();
            XmlTextWriter xmlout = new XmlTextWriter(wr);
            xmlout.WriteStartElement("MergedSchema");
            xmlout.WriteStartElement("Fields");
            foreach (var n in _mergedSchema)
            {
                n.Value.ToXml(xmlout);
            }
            xmlout.WriteEndElement();
            xmlout.WriteEndElement();
            xmlout.Flush();
            xmlout.Close();
            return wr.ToString();
        }

        public void FromXml(string xml) {
            _mergedSchema = new Dictionary<string, BaseColumn>();
            XmlDocument doc = new XmlDocument();
            // Clearing the resolver keeps LoadXml from fetching external DTDs or entities named in
            // the input.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // //Field matches Field elements at any depth, not only under Fields. Columns the
            // factory returns as null are skipped, and a later Field with the same name replaces
            // an earlier one.
            foreach (XmlNode xmlfield in doc.SelectNodes("//Field"))
            {
                BaseColumn c = DraraVan.Columns.Factory.CreateColumn(xmlfield);
                if (c != null)
                {
                    _mergedSchema[c.Name] = c;
                }
            }
        }
    }
}
