/*
 * Code-behind for the view settings control. The view model lives in DataContext, and when the
 * control loads it fixes the slider width and marks the model as loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Explorer.VewSettings
{
    /// <summary>
    /// Interaction logic for ViewSettingView.xaml
    /// </summary>
    public partial class ViewSettingView : UserControl
    {
        public ViewSettingView()
        {
            InitializeComponent();

            Loaded += ViewSettingsViewLoaded;

        }

        private void ViewSettingsViewLoaded(object sender, RoutedEventArgs e)
        {
            scaleSlider.Width = 500;
            // Model must be set before Loaded fires, because a missing DataContext here would
            // throw.
            Model.IsLoaded = true;
        }

        public ViewSettingViewModel Model
        {
            get { return DataContext as ViewSettingViewModel; }
            set { DataContext = value; }
        }
    }
}
