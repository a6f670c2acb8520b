/*
 * Supplies the group-editing dialog content with fixed layout settings: no scout line and 14-unit
 * padding on the content sides, the top and the buttons. It reaches its view model only through
 * DataContext.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Employees
{
    /// <summary>
    /// Представление редактирования водителей в группе водителей.
    /// </summary>
    public partial class EditEmployeeGroupView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings;

        public EditEmployeeGroupView()
        {
            InitializeComponent();
            _viewSettings = new DialogViewSetttings
                                {
                                    IsScoutLineVisible = false,
                                    ContentSidePadding = 14,
                                    ContentTopPadding = 14,
                                    ButtonsPadding = 14
                                };
        }

        internal EditEmployeeGroupViewModel Model
        {
            get { return DataContext as EditEmployeeGroupViewModel; }
            // Model is only a typed view of DataContext, so the getter returns null whenever
            // DataContext holds anything other than an EditEmployeeGroupViewModel.
            set { DataContext = value; }
        }

        /// <summary>
        /// Настройки представления диалога.
        /// </summary>
        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }
    }
}
