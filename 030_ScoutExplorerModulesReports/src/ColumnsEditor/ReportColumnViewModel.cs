using System;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.ColumnsEditor
{
    /// <summary>
    /// Editor for one report column. The tick state is stored directly in Column.IsVisible, while
    /// IsVisible here only controls whether the row shows in the UI.
    /// </summary>
    public class ReportColumnViewModel : ViewModelBase, IReportColumnEditor 
    {
        /// <summary>
        /// When a report column's IsChecked property changes, this event is raised
        /// </summary>
        public event EventHandler IsCheckedChanged;


        private readonly SolidColorBrush _enabledFontBrush;
        private readonly SolidColorBrush _disabledFontBrush;

        private bool _isEnabled;
        private bool _isVisible;

        /// <summary>
        /// Gets the report column
        /// </summary>
        public ReportColumn Column { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="column">Report column</param>
        /// <param name="isEnabled">Is enabled in UI</param>
        /// <param name="isVisible">Is visible in UI</param>
        public ReportColumnViewModel(ReportColumn column, bool isEnabled = true, bool isVisible = true)
        {
            // Created once per column so that FontColor returns the same instances on every read.
            _enabledFontBrush = new SolidColorBrush(Colors.Black);
            _disabledFontBrush = new SolidColorBrush(Colors.DarkGray);
            
            Column = column;

            _isEnabled = isEnabled;
            _isVisible = isVisible;
        }


        /// <summary>
        /// Gets the column's title to be displayed to the user
        /// </summary>
        public string Title
        {
            get { return Column.Title; }
        }


        /// <summary>
        /// Gets the column's name
        /// </summary>
        public string Name
        {
            get { return Column.Name; }
        }


        /// <summary>
        /// Gets or sets if the column's UI controls are enabled (editable)
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
                // FontColor depends on IsEnabled, so the binding must be told to refresh it as
                // well.
                RaisePropertyChanged("FontColor");
            }
        }


        /// <summary>
        /// Gets the font color of the UI control bound to the Title of the column
        /// </summary>
        public Brush FontColor
        {
            get
            {
                if (!IsEnabled)
                {
                    return _disabledFontBrush;
                }

                return _enabledFontBrush;
            }
        }


        /// <summary>
        /// Gets or sets if the column should be visible in the UI
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }


        /// <summary>
        /// Gets/sets if the column should be marked as checked in the UI
        /// </summary>
        public bool IsChecked
        {
            get { return Column.IsVisible; }
            set
            {
                // Writes straight into the wrapped ReportColumn; there is no separate checked
                // field.
                Column.IsVisible = value;
                RaiseCheckedChanged();
            }
        }


        /// <summary>
        /// Raises the IsCheckedChanged event
        /// </summary>
        private void RaiseCheckedChanged()
        {
            if (IsCheckedChanged != null)
            {
                // The parent model handles this first, so IsValid is already recomputed before the
                // IsChecked change notification goes out.
                IsCheckedChanged(this, EventArgs.Empty);
            }

            RaisePropertyChanged("IsChecked");
        }
    }
}
