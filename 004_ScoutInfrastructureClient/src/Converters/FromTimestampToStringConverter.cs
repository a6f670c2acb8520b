using System;
using System.Globalization;
using System.Windows.Data;

namespace Scout.Infrastructure.Client.Converters
{
    /// <summary>
    /// Shows a timestamp as text in the binding's culture; anything that is not a timestamp shows
    /// as empty text.
    /// </summary>
    public class FromTimestampToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime timestamp ? timestamp.ToString(culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
