/*
 * Turns a slider's double position into a localized icon-size label for display. The value is
 * truncated to an int, and 1, 2 and 3 map to the 32, 64 and 128 size strings. Converting back is
 * not supported.
 */
using System;
using System.Windows.Data;
using Scout.Plugins.Core.Client.Explorer.Properties;

namespace Scout.Plugins.Core.Client.Explorer.VewSettings
{
    public class GlobalScaleSliderConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed as a double first, so a value of any other type throws; 2.9
            // truncates to 2 and gives the 64 label.
            var intValue = (int) ((double) value);
            var result = string.Empty;

            // Any other integer, such as 0 or 4, returns the empty string.
            switch (intValue)
            {
                case 1:
                    result = Resources.ViewSettings_IconSize32;
                    break;
                case 2:
                    result = Resources.ViewSettings_IconSize64;
                    break;
                case 3:
                    result = Resources.ViewSettings_IconSize128;
                    break;
            }

            return result;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
