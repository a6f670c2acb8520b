/*
 * Turns two bound numbers into a percentage for a multi-binding, passing the smaller to
 * StatisticsCalculator.Percentage as the first argument and the larger as the second, whatever the
 * binding order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Scout.Plugins.Core.Client.Manager.Statistics.Helpers;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Converters
{
    public class PercentageValueConverter : IMultiValueConverter
    {
        
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Entries that are not doubles, such as unset values or boxed integers, are dropped,
            // so {80.0, 20.0} becomes [20, 80].
            double[] orderedValues = values.OfType<double>().OrderBy(v => v).ToArray();
            if (orderedValues.Length > 2)
            {
                throw new ArgumentOutOfRangeException();
            }

            // If fewer than two doubles remain, the result is 0.
            return orderedValues.Length == 2
                       ? StatisticsCalculator.Percentage(orderedValues[0], orderedValues[1])
                       : 0d;
        }

        
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
