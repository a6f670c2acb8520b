/*
 * Maps any non-null bound object to Visibility.Visible and null to Collapsed, so an element shows
 * only while its source has a value; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Converters
{
    public class ObjectToVisibilityValueConverter : IValueConverter
    {
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null ? Visibility.Visible : Visibility.Collapsed;
        }

        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
