namespace Scout.Explorer.Modules.Reports.Controller
{
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ReportControllerItemView.xaml
    /// </summary>
    public partial class ReportControllerItemView : UserControl
    {
        #region Fields

        private bool _isAlternated;

        #endregion

        #region Constructors and Destructors

        public ReportControllerItemView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Set by the controller view for every other row.
        /// </summary>
        public bool IsAlternated
        {
            get { return this._isAlternated; }
            set
            {
                if (this._isAlternated == value) return;
                this._isAlternated = value;
                this.mainBorder.Background = this._isAlternated ? (Brush)this.Resources["EvenItemBackgroundBrush"] : (Brush)this.Resources["ItemBackgroundBrush"];
            }
        }

        /// <summary>
        /// The view model is the DataContext itself; any other DataContext type gives null.
        /// </summary>
        public ReportControllerItemViewModel Model
        {
            get { return this.DataContext as ReportControllerItemViewModel; }
            set { this.DataContext = value; }
        }

        #endregion
    }
}
