namespace Scout.Plugins.Core.Client.Manager.Terminals.ScopesWizards
{
    using System.Windows.Controls;
    using FinishPageViewModels;

    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : UserControl
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public FinishPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Current data context model
        /// </summary>
        internal FinishPageViewModel2 GetModel()
        {
            // Returns null when the DataContext is unset or is not a FinishPageViewModel2.
            return this.DataContext as FinishPageViewModel2;
        }

        /// <summary>
        /// Sets the current data context model
        /// </summary>
        internal void SetModel(FinishPageViewModel2 value)
        {
            // The model is passed through DataContext, so bindings in the XAML resolve against it.
            this.DataContext = value;
        }
    }
}
