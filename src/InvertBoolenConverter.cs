using System;
using System.Globalization;
using Xamarin.Forms;

namespace Core
{
    /// <summary>
    /// This converter inverts a boolen value on the way in, and passes the value through unchanged on the way out
    /// </summary>
    public class InvertBoolenConverter : IValueConverter
    {
        /// <summary>
        /// Convert the specified value, targetType, parameter and culture.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not bool, including null, pass through unchanged.
            if (value is bool)
                return !((bool)value);

            return value;
        }

        /// <summary>
        /// Convert the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A two-way binding therefore writes the target's value to the source without
            // inverting it.
            return value;
        }
    }
}
