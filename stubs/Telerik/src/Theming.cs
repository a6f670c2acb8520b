// Stands in for Telerik UI for WPF: themes, StyleManager, LocalizationManager, AnimationManager
// and the converters the code and XAML use. They keep what is set on them; nothing is restyled.
using System;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class Theme
    {
    }

    public class SummerTheme : Theme
    {
    }

    public class Windows7Theme : Theme
    {
    }

    public static class StyleManager
    {
        public static Theme ApplicationTheme { get; set; }
    }

    public class LocalizationManager
    {
        private static LocalizationManager _manager = new LocalizationManager();

        public static LocalizationManager Manager
        {
            get { return _manager; }
            set { _manager = value ?? new LocalizationManager(); }
        }

        public static ResourceManager DefaultResourceManager
        {
            get { return Manager.ResourceManager; }
            set { Manager.ResourceManager = value; }
        }

        public static CultureInfo DefaultCulture
        {
            get { return Manager.Culture; }
            set { Manager.Culture = value; }
        }

        public ResourceManager ResourceManager { get; set; }

        public CultureInfo Culture { get; set; }
    }

    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }

    public class InvertedBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}

namespace Telerik.Windows.Controls.Animation
{
    public class AnimationSelector
    {
    }

    public static class AnimationManager
    {
        public static readonly DependencyProperty AnimationSelectorProperty =
            DependencyProperty.RegisterAttached("AnimationSelector", typeof(AnimationSelector), typeof(AnimationManager));

        public static AnimationSelector GetAnimationSelector(DependencyObject element)
        {
            return (AnimationSelector)element.GetValue(AnimationSelectorProperty);
        }

        public static void SetAnimationSelector(DependencyObject element, AnimationSelector value)
        {
            element.SetValue(AnimationSelectorProperty, value);
        }
    }
}
