using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Scout.Infrastructure.Client.Converters
{
    /// <summary>
    /// Binds a Color to a Brush property.
    /// </summary>
    public class ColorToSolidBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Color color))
            {
                return Binding.DoNothing;
            }

            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as SolidColorBrush)?.Color ?? Binding.DoNothing;
        }
    }
}
