/*
 * WPF converter that turns a SmartChart point into text with one decimal place. A point with a
 * minimum is shown as a Max/Min pair; anything that is not a point becomes an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Scout.Plugins.Core.Client.Charts
{
    public class DataToChartStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var point = value as SmartChart.SmartChartPoint;
            if (point == null)
            {
                return string.Empty;
            }

            if (point.MinValue.HasValue)
            {
                // A point with MinValue is a range and Value is printed as its maximum: Value
                // 12.34 and MinValue 5.6 give "Max = 12.3  Min = 5.6".
                return string.Format("Max = {0:n1}  Min = {1:n1}", point.Value, point.MinValue.Value);
            }

            return string.Format("{0:n1}", point.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
