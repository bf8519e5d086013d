/*
 * Builds the right column object from a Field XML node by switching on its Type attribute. Several
 * type names share one class, and any unrecognised type still yields a plain BaseColumn. A wrong
 * element name or a missing Type attribute is logged and returns null, so callers must check for
 * null.
 */
using System;
using System.Xml;
using DraraVan.Utilities;


namespace DraraVan.Columns
{
    public class Factory
    {
        #region Constants
        protected const string cBaseColumnData = "BaseColumnData";
        public const string cField = "Field";
        public const string cType = "Type";
        //--Column Types:
        public const string cText = "Text";
        public const string cTextArea = "TEXTAREA";
        public const string cNote = "Note";
        public const string cCounter = "Counter";
        public const string cNumber = "Number";
        public const string cInteger = "Integer";
        public const string cCurrency = "Currency";
        public const string cChoice = "Choice";
        public const string cLookup = "Lookup";
        public const string cFlag = "Flag";
        public const string cBoolean = "Boolean";
        public const string cDateTime = "DateTime";
        public const string cHyperlink = "Hyperlink";
        public const string cURL = "URL";
        public const string cPerson = "Person";
        public const string cUser = "User";
        public const string cUserMulti = "UserMulti";
        public const string cComputed = "Computed";
        public const string cAttachments = "Attachments";
        public const string cFile = "File";

        #endregion //Constants

        public static BaseColumn CreateColumn(XmlNode column)
        {
            // Both "Field" and "BaseColumnData" elements are accepted, although the logged message
            // names only Field.
            if (column.Name != cField && column.Name != cBaseColumnData)
            {
                Logger.LogError("Expected xml node with name of: " + cField);
                return null;
            }
            // The attribute indexer returns null when Type is absent, which is handled below.
            XmlAttribute xmlType = column.Attributes[cType];
            if (xmlType == null)
            {
                Logger.LogError("Expected xml node to have attribute: " + cType);
                return null;
            }
            // The match is case-sensitive: "TEXTAREA" is matched, but "TextArea" falls through to
            // the default BaseColumn.
            switch (xmlType.Value)
            {
                case cText: return new SingleText(column);
                // The TEXTAREA and Note types both become MultipleText.
                case cTextArea: return new MultipleText(column);
                case cNote: return new MultipleText(column);
                case cInteger: return new Integer(column);
                // Counter is read as a Number column, not an Integer one.
                case cCounter: return new Number(column);
                case cNumber: return new Number(column);
                case cCurrency: return new Currency(column);
                case cChoice: return new Choice(column);
                case cLookup: return new Lookup(column);
                // Flag and Boolean both become YesNo.
                case cFlag: return new YesNo(column);
                case cBoolean: return new YesNo(column);
                case cDateTime: return new DateAndTime(column);
                // Hyperlink and URL share HyperlinkOrPicture.
                case cHyperlink: return new HyperlinkOrPicture(column);
                case cURL: return new HyperlinkOrPicture(column);
                // Person, User and UserMulti all become PersonOrGroup. That class tells the
                // multi-user case apart by comparing its Type with "UserMulti".
                case cPerson: return new PersonOrGroup(column);
                case cUser: return new PersonOrGroup(column);
                case cUserMulti: return new PersonOrGroup(column);
                case cAttachments: return new Attachments(column);
                case cFile: return new File(column);
                case cComputed: return new Computed(column);
                // Unknown types still produce a usable column, so null is returned only for the
                // two structural errors above.
                default: return new BaseColumn(column);
            }//end of switch(type)
        }//end of CreateColumn(XmlNode)
    }//end of Factory
}//end of namespace
