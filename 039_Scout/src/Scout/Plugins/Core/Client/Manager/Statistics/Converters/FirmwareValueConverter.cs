/*
 * Supplies the display text for a firmware binding, substituting the localized
 * StatisticViewModel_Unknown resource when the bound string is null or empty; conversion is
 * one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Converters
{
    public class FirmwareValueConverter : IValueConverter
    {
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast lets null through but throws for a non-string value.
            return !string.IsNullOrEmpty((string)value) ? value : Resources.StatisticViewModel_Unknown;
        }

        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
