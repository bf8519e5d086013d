using System;
using System.Xml;
using System.Globalization;

namespace DraraVan.Columns
{
    public class NumberBase : BaseColumn
    {
        public const string cDefaultType = @"Number";

        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public int NumberOfDecimalPlaces { get; set; }

        public bool MinValueActive { get { return MinValue != null && MinValue.Length > 0; } }
        public bool MaxValueActive { get { return MaxValue != null && MaxValue.Length > 0; } }

        public double ActualMinValue
        {
            // This reads 0 when no minimum is set, so check MinValueActive first.
            get { return MinValueActive ? SPNumberToDouble(MinValue, -1) : 0; }
            set { MinValue = value.ToString(_sCultureInfo); }
        }
        public double ActualMaxValue
        {
            get { return MaxValueActive ? SPNumberToDouble(MaxValue, -1) : 0; }
            set { MaxValue = value.ToString(_sCultureInfo); }
        }

        public string DefaultNumber { get; set; }
        public double ActualDefaultNumber
        {
            get { return SPNumberToDouble(DefaultNumber, -1); }
            set { DefaultNumber = value.ToString(_sCultureInfo); }
        }

        public NumberBase(string name) : base(name, cDefaultType) { }
        public NumberBase(string name, string type) : base(name, type) { }
        public NumberBase(XmlNode column) : base(column) { }

        /// <summary>
        /// Takes a double value and makes it into a string that is suitable as an input for SP
        /// </summary>
        public static string DoubleToSPNumber(double theValue, int digits)
        {
            // Any negative digits keeps full precision. For example, (1234.5678, 2) gives
            // "1234.57".
            return (digits >= 0 ? Math.Round(theValue, digits) : theValue).ToString(_sCultureInfo);
        }

        /// <summary>
        /// Takes a string value and makes it into a double that is suitable as an input for CSOM
        /// </summary>
        public static double SPNumberToDouble(string theValue, int digits)
        {
            // Null or empty text yields 0, so an unset default cannot be told apart from an
            // explicit 0.
            if (theValue == null || theValue.Length == 0)
                return 0;
	
            try
            {
                double d1 = Convert.ToDouble(theValue, _sCultureInfo);
                // Only -1 skips rounding. Other digit values go to Math.Round, which rounds half
                // to even.
                return digits == -1 ? d1 : Math.Round(d1, digits);
            }
            catch (Exception)
            {
                // no problem, just try another way
            }

            try
            {
                double d2 = double.Parse(theValue, _sCultureInfo);
                return digits == -1 ? d2 : Math.Round(d2, digits);
            }
            catch (Exception)
            {
                // no problem, just try another way
            }

            // Text that fails both parse attempts also yields 0, with no error raised.
            return 0;
        }

        /// <summary>
        /// LCID 1033 is en-US, so numbers always use '.' as the decimal separator whatever the
        /// machine's culture is. This keeps the text form the same on every install.
        /// </summary>
        static protected CultureInfo _sCultureInfo = new CultureInfo(1033);
    }
}
