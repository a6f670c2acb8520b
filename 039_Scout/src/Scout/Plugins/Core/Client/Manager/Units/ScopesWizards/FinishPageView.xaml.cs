using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : UserControl
    {
        public FinishPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is unset or holds another type.
        /// </summary>
        internal UnitScopes.ScopeAssignmentPageBase GetViewModel()
        {
            return DataContext as UnitScopes.ScopeAssignmentPageBase;
        }

        internal void SetViewModel(UnitScopes.ScopeAssignmentPageBase value)
        {
            DataContext = value;
        }
    }
}
