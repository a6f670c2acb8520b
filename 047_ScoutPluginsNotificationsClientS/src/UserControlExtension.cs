using System;
using System.Windows;

namespace Scout.Plugins.Notifications.Client.Studio
{
    /// <summary>
    /// Loads a view's XAML by its pack URI, the way the generated InitializeComponent does, for
    /// views that name their XAML themselves.
    /// </summary>
    internal static class UserControlExtension
    {
        public static void LoadViewFromUri(FrameworkElement view, string uri)
        {
            Application.LoadComponent(view, new Uri(uri, UriKind.Relative));
        }
    }
}
