/*
 * Code-behind for one row of the tracks controller list. It passes UI events on to commands of the
 * row's view model, which it reads from DataContext. Clicking an element whose DataContext is a
 * TracksReportTypeInfo runs BuildReportCommand with that entry. A change in the colored range
 * slider's selection runs ApplyColorationCommand with a null parameter. IsAlternated switches
 * mainBorder's background between two brushes from the view's resources. Each handler returns
 * quietly when the model is missing, the command is missing or CanExecute is false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Scout.Explorer.Modules.Tracks.Controller.ReportsFromTracks;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    /// <summary>
    /// Interaction logic for TracksControllerItemView.xaml
    /// </summary>
    public partial class TracksControllerItemView
    {
        private bool _isAlternated;

        public TracksControllerItemView()
        {
            InitializeComponent();
        }

        #region Handlers

        #region Построение отчета по выбранной скорости
        private void ReportSelectorMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any FrameworkElement can raise this, because only its DataContext, the report entry
            // under the cursor, is used.
            var sendTextBlock = sender as FrameworkElement;
            if (sendTextBlock == null) return;

            if (sendTextBlock.DataContext is TracksReportTypeInfo)
            {
                // Model reads DataContext on every access, so it is read once into a local before
                // it is null-checked and used.
                var model = Model;
                if (model == null) return;

                var buildReportCommand = model.BuildReportCommand;
                if (buildReportCommand == null) return;

                var report = (sendTextBlock.DataContext as TracksReportTypeInfo);
                // The same report object is given to CanExecute and Execute, so the command can
                // refuse individual report types.
                if (buildReportCommand.CanExecute(report))
                {
                    buildReportCommand.Execute(report);
                }
            }
        }
        #endregion

        #endregion

        public bool IsAlternated
        {
            get { return _isAlternated; }
            set
            {
                // Setting the current value again does nothing, so the resource lookup and
                // background change are skipped.
                if (_isAlternated == value) return;
                _isAlternated = value;
                mainBorder.Background = _isAlternated ? (Brush)Resources["EvenItemBackgroundBrush"] : (Brush)Resources["ItemBackgroundBrush"];
            }
        }

        public TracksControllerItemViewModel Model
        {
            // Yields null when DataContext is not a TracksControllerItemViewModel; both handlers
            // check for this.
            get { return DataContext as TracksControllerItemViewModel; }
            set { DataContext = value; }
        }

        private void ColoredRangeSliderSelectionChanged(object sender, System.EventArgs e)
        {
            if (Model == null) return;

            var applyColorationCommand = Model.ApplyColorationCommand;
            if (applyColorationCommand == null || !applyColorationCommand.CanExecute(null)) return;

            applyColorationCommand.Execute(null);
        }
    }
}
