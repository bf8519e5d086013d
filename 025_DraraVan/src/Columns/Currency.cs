/*
 * Handles currency columns as doubles with two decimal places. Strings are parsed with the
 * inherited _sCultureInfo and formatted back with the same culture, rounded to two places. The
 * static helpers convert to and from the server's number text through NumberBase, always passing a
 * precision of 2.
 */
using System;
using System.Xml;
using DraraVan.Utilities;

namespace DraraVan.Columns
{
    public class Currency : NumberBase
    {
        public const string cDefaultType = "Currency";
        public string Format { get; set; }

        public Currency(string name) : base(name, cDefaultType) { }//end of constructor
        public Currency(XmlNode column) : base(column) { }//end of constructor
        /// <summary>
        /// Uses the same conversion as SPNumberToCurrency, with a precision of 2.
        /// </summary>
        public double GetValue(string s)
        {
            return SPNumberToDouble(s, 2);
        }//end of GetValue(string)
        /// <summary>
        /// Doubles and strings are dispatched to their own overloads; null, boxed integers and any
        /// other type give "".
        /// </summary>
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
            // Float plus AllowThousands accepts group separators, so in a culture that uses a
            // comma for them, "1,234.567" parses to 1234.567 and formats as "1234.57". Text that
            // does not parse gives "" rather than "0".
            if (Double.TryParse(theValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, _sCultureInfo, out value))
            {
                return GetFormattedValue(value);
            }
            return "";
        }//end of GetFormattedValue(string)
        public string GetFormattedValue(double theValue)
        {
            // Math.Round uses its default to-even midpoint rule, and the result is written in
            // _sCultureInfo, for example 12.3456 becomes "12.35".
            return Math.Round(theValue, 2).ToString(_sCultureInfo);
        }//end of GetFormattedValue(object)
        /// <summary>
        /// Unlike GetFormattedValue, this accepts only doubles; a string value gives "" here.
        /// </summary>
        public override string GetServerValue(object theValue)
        {
            if (theValue is double)
            {
                double d = (double)theValue;
                d = Math.Round(d, 2);
                return (d.ToString(_sCultureInfo));
            }
            return "";
        }//end of GetServerValue(object)

        public static string CurrencyToSPNumber(double currency)
        {
            return DoubleToSPNumber(currency, 2);
        }//end of CurrencyToSPNumber(double)

        public static double SPNumberToCurrency(string spCurrency)
        {
            return SPNumberToDouble(spCurrency, 2);
        }//end of SPNumberToCurrency(string)

        public override void ToXml(XmlWriter w)
        {
            base.ToXml(w);
        }//end of ToXml()
        public override void WriteEndElement(XmlWriter w)
        {
            base.WriteEndElement(w);
        }
    }//end of Currency
}//end of namespace
