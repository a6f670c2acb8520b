using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;
using EditUnitViewModel = Scout.Plugins.Core.Client.Manager.Units.AddEditUnitViewModel;

namespace Scout.Plugins.Core.Client.Manager.Units
{
    /// <summary>
    /// The add/edit unit dialog: the current form of its view model, simple or extended.
    /// </summary>
    public partial class EditUnitView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings;

        public EditUnitView()
        {
            InitializeComponent();
            _viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false,
                ButtonsPadding = 14,
                ContentSidePadding = 14,
                ContentTopPadding = 14,
            };
        }

        internal EditUnitViewModel Model
        {
            get { return DataContext as EditUnitViewModel; }
            set { DataContext = value; }
        }

        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }
    }
}
