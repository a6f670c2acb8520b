/*
 * Binding converter that negates a boolean in both directions; a null or non-Boolean value makes
 * the cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Agriculture
{
	public class InvertedBoolenConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return !((Boolean) value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return !((Boolean) value);
		}
	}
}
