namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : UserControl
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public FinishPageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// ViewModel для привязки данных
        /// </summary>
        public FinishPageViewModel ViewModel
        {
            // Returns null when the DataContext is not a FinishPageViewModel; the setter replaces
            // the DataContext for the whole control.
            get { return this.DataContext as FinishPageViewModel; }
            set { this.DataContext = value; }
        }
    }
}
