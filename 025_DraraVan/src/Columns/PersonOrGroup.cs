/*
 * Handles person and group columns. Raw values alternate ID and "#"-prefixed name pieces separated
 * by ';', and GetFormattedValue keeps only the names, joined by "; ". SupportsMultipleAssignments
 * is derived from the column's Type, with no separate flag stored.
 */
using System;
using System.Text;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public partial class PersonOrGroup : BaseColumn
    {
        public const string cDefaultType = "User";
        public const string cMultiType = "UserMulti";
        public const string cCheckedOutTo = "CheckoutUser";
        public bool SupportsMultipleAssignments
        {
            // True only for the "UserMulti" type, which comes from XML. The name constructor sets
            // "User", so such columns report false.
            get { return Type == cMultiType; }
        }
        public PersonOrGroup(string name) : base(name, cDefaultType) { }//end of constructor
        public PersonOrGroup(XmlNode column) : base(column) { }//end of constructor
        /// <summary>
        /// Adds nothing to the base attribute parsing; it only passes the call on.
        /// </summary>
        protected override void build(XmlAttributeCollection attributes)
        {
            base.build(attributes);
        }//end of build(XmlAttributeCollection)
        public string GetValue(string s)
        {
            if (s == null)
            {
                return "";
            }
            return s;
        }//end of GetValue(string)
        /// <summary>
        /// Keeps every second piece as a name. For example, "7;#Ann;#9;#Bob" splits into "7",
        /// "#Ann", "#9" and "#Bob"; the first and third are skipped, and the result is "Ann; Bob".
        /// Null gives "".
        /// </summary>
        public override string GetFormattedValue(string theValue)
        {
            if (theValue == null)
            {
                return "";
            }
            StringBuilder result = new StringBuilder();
            {
                string[] items = theValue.Split(';');
                bool odd = true;
                foreach (string item in items)
                {
                    if (odd)
                    {
                        odd = false;
                        continue;
                    }
                    else
                    {
                        odd = true;
                    }
                    string value = item;
                    // A kept piece is used only if it starts with '#' and has text after it; a
                    // bare "#" or an unprefixed piece adds nothing.
                    if (value.StartsWith("#"))
                    {
                        if (value.Length != 1)
                        {
                            value = value.Substring(1);
                            // The "; " separator is added only between names, so there is no
                            // leading or trailing separator.
                            if (result.Length == 0)
                            {
                                result.Append(value);
                            }
                            else
                            {
                                result.AppendFormat("; {0}", value);
                            }
                        }
                    }
                }
            }
            return result.ToString();
        }


        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            base.WriteEndElement(w);
        }

    }//end of PersonOrGroup
}//end of namespace
