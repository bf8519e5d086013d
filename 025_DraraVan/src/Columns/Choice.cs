/*
 * Models a choice column whose allowed values live in the Choices list. The XML constructor fills
 * the list from the CHOICES child, and WriteEndElement writes it back the same way, so a written
 * column can be read again. Formatting returns the value unchanged, but any value outside Choices
 * switches AllowFillIn on as a side effect. Because of this, formatting can change the column's
 * state as well as produce text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public class Choice : BaseColumn
    {
        public enum DisplayOptions { DropDownMenu, RadioButtons, Checkboxes }//end of enum DisplayOptions
        #region Constants
        public const string cContainerType = "Choices";
        public const string cFillInChoice = "FillInChoice";
        public const string cFormat = "Format";
        public const string cFormatDropdown = "Dropdown";
        public const string cDefaultValue = "Default";
        public const string cChoices = "CHOICES";
        public const string cDefaultType = "Choice";
        #endregion //Constants
        #region Public properties

        public List<string> Choices
        {
            get;
            set;
        }

        public DisplayOptions DisplayOption
        {
            get;
            set;
        }

        public bool AllowFillIn
        {
            get;
            set;
        }

        public string DefaultValue
        {
            get;
            set;
        }

        public override bool IsText
        {
            get { return true; }
        }
        #endregion //Public properties
        #region Constructor(s)

        public Choice(string name) : base(name, cDefaultType) { Choices = new List<string>(); }//end of constructor
        /// <summary>
        /// Both constructors create Choices; this one fills it from the XML node.
        /// FillInChoice matches "true" in any case.
        /// </summary>
        public Choice(XmlNode column) : base(column)
        {
            Choices = new List<string>();
            // GetNamedItem gives null when the attribute is absent, so AllowFillIn then keeps its
            // default of false.
            XmlNode xmlFillIn = column.Attributes.GetNamedItem(cFillInChoice);
            if (xmlFillIn != null)
            {
                AllowFillIn = xmlFillIn.Value.ToLower().Equals("true");
            }
            // Child names are compared case-sensitively, so only elements named exactly "Default"
            // and "CHOICES" are read; any other child is ignored.
            foreach (XmlNode node in column)
            {
                if (node.Name.Equals(cDefaultValue))
                {
                    DefaultValue = node.InnerText;
                }
                if (node.Name.Equals(cChoices))
                {
                    // Every child of CHOICES adds its InnerText, whatever its element name, so the
                    // "Choice" elements written by WriteEndElement are read back in their original
                    // order.
                    foreach (XmlNode choiceNode in node)
                    {
                        Choices.Add(choiceNode.InnerText);
                    }
                }
            }
        }//end of constructor

        #endregion //Constructor(s)
        #region Public members
        /// <summary>
        /// Can only raise AllowFillIn, never lower it: with Choices {"A","B"}, the value "C" sets
        /// it true, while "A" leaves it as it was.
        /// </summary>
        public void OverrideAllowFillIn(string spValue)
        {
            if (!Choices.Contains(spValue))
            {
                AllowFillIn = true;
            }
        }//end of OverrideAllowFillIn(string)

        /// <summary>
        /// Maps null to "" and returns any other string, including an empty one, unchanged.
        /// </summary>
        public string GetValue(string s)
        {
            if (s == null)
            {
                return "";
            }
            return s;
        }//end of GetValue(string)

        /// <summary>
        /// Only strings are formatted; null and every other type give "".
        /// </summary>
        public override string GetFormattedValue(object theValue)
        {
            if (theValue is string)
            {
                return GetFormattedValue(theValue as string);
            }
            return "";
        }//end of GetFormattedValue(object)

        /// <summary>
        /// Both branches return the input unchanged; they differ only in that an unlisted value,
        /// null included when the list holds no null, forces AllowFillIn to true.
        /// </summary>
        public override string GetFormattedValue(string theValue)
        {
            if (Choices.Contains(theValue))
            {
                return theValue;
            }
            AllowFillIn = true;
            return theValue;
        }//end of GetFormattedValue(string)

        #endregion //Public members
        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            // The choices are written before the base call, so they land inside the element that
            // base.WriteEndElement finishes.
            w.WriteStartElement(cChoices);
            foreach (string choice in Choices)
            {
                // Each choice becomes its own element named after cDefaultType ("Choice"), holding
                // the choice as escaped text.
                w.WriteStartElement(cDefaultType);
                w.WriteValue(choice);
                w.WriteEndElement();
            }
            w.WriteEndElement();
            base.WriteEndElement(w);
        }//end of WriteEndElement()
    }//end of Choice
}//end of namespace
