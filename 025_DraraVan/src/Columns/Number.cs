/*
 * Handles number columns with an optional Percentage flag. The flag is read from the attribute in
 * build and written back in WriteEndElement. In percentage mode, values are parsed with a
 * precision of 2, and formatting rounds to two places and clamps to the range 0 to 1. Otherwise,
 * parsing passes -1 to SPNumberToDouble and values are formatted unrounded in _sCultureInfo.
 */
using System;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public partial class Number : NumberBase
    {
        #region Constants
        public const string cPercentage = "Percentage";
        public const string cDefaultType = "Number";
        #endregion //Constants
        #region Public properties
        public bool Percentage { get; set; }
        #endregion //Public properties
        #region Constructor(s)

        public Number(string name) : base(name, cDefaultType) { }//end of constructor
        public Number(XmlNode column) : base(column) { }//end of constructor

        #endregion //Constructor(s)

        /// <summary>
        /// Adds the Percentage attribute to the base attribute parsing, and runs base.build first
        /// so the common column data is set.
        /// </summary>
        protected override void build(XmlAttributeCollection attributes)
        {
            base.build(attributes);

            XmlAttribute p = attributes[cPercentage];
            // The flag is true only for a "true" value in any case; a missing attribute or any
            // other text gives false.
            Percentage = p != null && p.Value.ToLower().Equals("true");
        }//end of build(XmlAttributeCollection)

        #region Public members
        /// <summary>
        /// The precision given to SPNumberToDouble depends on the flag: 2 for percentages, -1
        /// otherwise.
        /// </summary>
        public double GetValue(string s)
        {
            if (Percentage)
            {
                return SPNumberToDouble(s, 2);
            }
            return SPNumberToDouble(s, -1);
        }//end of GetValue(string)
        public override string GetFormattedValue(object theValue)
        {
            if (theValue is double)
            {
                return GetFormattedValue((double)theValue);
            }
            if (theValue is string)
            {
                return GetFormattedValue(theValue as string);
            }
            return "";
        }//end of GetFormattedValue(object)
        public override string GetFormattedValue(string theValue)
        {
            double value = 0;
            // Parsing is the same as in Currency: a float with group separators in _sCultureInfo,
            // and "" for text that does not parse.
            if (Double.TryParse(theValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, _sCultureInfo, out value))
            {
                return GetFormattedValue(value);
            }
            return "";
        }//end of GetFormattedValue(string)
        public string GetFormattedValue(double theValue)
        {
            // Percentages are clamped before rounding: 1.5 gives "1", -0.2 gives "0" and 0.456
            // gives "0.46". Plain numbers keep their full precision.
            if (Percentage)
            {
                if (theValue < 0)
                {
                    theValue = 0;
                }
                else if (theValue > 1)
                {
                    theValue = 1;
                }
                return Math.Round(theValue, 2).ToString(_sCultureInfo);
            }
            return theValue.ToString(_sCultureInfo);
        }//end of GetFormattedValue(object)

        /// <summary>
        /// Accepts only doubles. Percentages are rounded but not clamped here, so 1.5 is sent as
        /// "1.5", unlike the formatted "1".
        /// </summary>
        public override string GetServerValue(object theValue)
        {
            if (theValue is double)
            {
                double d = (double)theValue;
                if (Percentage)
                {
                    d = Math.Round(d, 2);
                }
                return (d.ToString(_sCultureInfo));
            }
            return "";
        }//end of GetServerValue(object)
        /// <summary>
        /// These static helpers always use a precision of 2, whatever an instance's Percentage flag
        /// is.
        /// </summary>
        public static string PercentCompleteToSPNumber(double percentComplete)
        {
            return DoubleToSPNumber(percentComplete, 2);
        }//end of PercentCompleteToSPNumber(double)

        public static double SPNumberToPercentComplete(string spPercentComplete)
        {
            return SPNumberToDouble(spPercentComplete, 2);
        }//end of SPNumberToPercentComplete(string)

        #endregion //Public members
        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            // The attribute must be written while the element start is still open, so before
            // base.WriteEndElement. bool.ToString writes "True" or "False", which build reads back
            // through ToLower.
            w.WriteAttributeString(cPercentage, Percentage.ToString());
            base.WriteEndElement(w);
        }
    }//end of Number
}//end of namespace
