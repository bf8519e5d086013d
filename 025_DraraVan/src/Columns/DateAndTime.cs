/*
 * Wraps date/time columns. GetValue turns server text into a DateTime and uses MinValue as the "no
 * value" marker. GetServerValue turns a DateTime back into server text through the SharePoint
 * helpers, choosing a full or a date-only format. Formatting is left entirely to the base class.
 */
using System;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public class DateAndTime : BaseColumn
    {
        public const string cDefaultType = "DateTime";
        public const string cCheckedOutOn = "CheckoutDate";
        public const string cToday = "TODAY";
        #region Public properties
        public bool DisplayDateAndTime
        {
            get;
            set;
        }
        public string DefaultValue
        {
            get;
            set;
        }

        #endregion //Public properties


        #region Constructor(s)

        public DateAndTime(string name) : base(name, cDefaultType) { }//end of constructor
        public DateAndTime(XmlNode column) : base(column) { }//end of constructor

        #endregion //Constructor(s)

        #region Public members

        /// <summary>
        /// Empty, null and unparseable text all give DateTime.MinValue. This is because TryParse
        /// sets its out value to MinValue on failure, and its bool result is ignored.
        /// </summary>
        public DateTime GetValue(string s)
        {
            if (s == null || s.Length == 0)
            {
                return DateTime.MinValue;
            }
            DateTime value = DateTime.MinValue;
            DateTime.TryParse(s, out value);
            return value;
        }//end of GetValue(string)

        public override string GetServerValue(object theValue)
        {
            if (theValue is DateTime)
            {
                DateTime dateTime = (DateTime)theValue;
                // MinValue and MaxValue are both treated as "no date" and sent as "", so an
                // unparsed GetValue result round-trips to empty.
                if (dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue)
                {
                    return "";
                }
                // DisplayDateAndTime is false unless set after construction; neither constructor
                // sets it, so by default only the date part is sent.
                if (DisplayDateAndTime)
                {
                    return SharePoint.ToDateFormat((DateTime)theValue);
                }
                return SharePoint.ToDateOnlyFormat((DateTime)theValue);
            }
            // Values that are not DateTime, such as strings, are left to the base conversion.
            return base.GetServerValue(theValue);
        }//end of GetServerValue(object)

        public override string GetFormattedValue(object theValue)
        {
            return base.GetFormattedValue(theValue);
        }//end of GetFormattedValue(object)
        public override string GetFormattedValue(string theValue)
        {
            return base.GetFormattedValue(theValue);
        }//end of GetFormattedValue(string)

        #endregion //Public members

        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            base.WriteEndElement(w);
        }
    }//end of DateAndTime
}//end of namespace
