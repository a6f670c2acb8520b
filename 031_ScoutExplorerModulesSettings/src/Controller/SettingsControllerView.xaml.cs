/*
 * Code-behind for the settings dialog view. It keeps the busy indicator in step with the view
 * model's IsBusy flag, and it supplies the layout settings that a dialog host reads through
 * IDialogView.
 */
using System.ComponentModel;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Modules.Settings.Controller
{
    public partial class SettingsControllerView : IDialogView
    {
        #region ctor

        public SettingsControllerView()
        {
            InitializeComponent();
        }

        #endregion

        #region properties

        public SettingsControllerViewModel Model
        {
            get
            {
                return DataContext as SettingsControllerViewModel;
            }
            set
            {
                // Detaches the handler from the previous model before DataContext is replaced, so
                // an old model can no longer drive this view's busy indicator.
                var model = Model;
                if (model != null)
                {
                    model.PropertyChanged -= OnModelPropertyChanged;
                }

                DataContext = value;

                if (value != null)
                {
                    value.PropertyChanged += OnModelPropertyChanged;
                }
            }
        }

        #endregion

        #region methods

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsBusy changes matter here; every other property notification is ignored.
            if (e == null || e.PropertyName != "IsBusy")
                return;

            var model = Model;
            if (model == null)
                return;

            busyIndicator.IsBusy = model.IsBusy;
        }

        #endregion

        #region IDialogView

        public DialogViewSetttings ViewSettings
        {
            get
            {
                // A new settings object is built on each read, with zero side and top padding and
                // 12 below for the buttons.
                DialogViewSetttings res = new DialogViewSetttings
                {
                    ContentSidePadding = 0,//Left and right margin of the control
                    ContentTopPadding = 0,//Top margin of the control
                    ButtonsPadding = 12,//Bottom margin of the control
                    IsScoutLineVisible = true,
                };

                return res;
            }
        }
        #endregion
    }
}
