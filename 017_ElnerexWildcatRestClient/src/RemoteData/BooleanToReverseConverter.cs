/*
 * Inverts a boolean for WPF bindings in both directions; Convert casts its input and turns null
 * into true, while ConvertBack reads a non-bool as null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class BooleanToReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? val = (bool?)value;
            bool? newValue = (val == null) ? default(bool?) : !(bool)val;
            // A null source falls through to true, so null gives true, false gives true and true
            // gives false.
            return newValue ?? true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? val = value as bool?;
            bool? newValue = (val == null) ? default(bool?) : !(bool)val;
            // Unlike Convert, a null result is returned as null here.
            return newValue;
        }
    }
}
