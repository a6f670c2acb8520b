using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using ChartSettingViewModel = Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common.ChartSettingViewModel;
using FuelChartVisualSettings = Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common.FuelChartVisualSettings;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
    /// <summary>
    /// Окно настройки графиков
    /// </summary>
    internal class ChartSettingsViewModel : ViewModelBase, IDialog
    {
        #region Constructor

        /// <summary>
        /// Конструктор
        /// </summary>
        public ChartSettingsViewModel(FuelChartVisualSettings chartSettings)
        {
            // chartSettings and each of its five sub-settings must be non-null, or reading Name,
            // IsVisible or Opacity throws here.
            var rawPointVisualSetting = chartSettings.RawPointVisualSettings;
            var trackPeriodsVisualSettings = chartSettings.TrackPeriodsVisualSettings;
            var allowingSensorSetting = chartSettings.AllowingSensorVisualSettings;
            var motorPeriodsVisualSettings = chartSettings.MotorPeriodsVisualSettings;
            var ixvozoVisualSettings = chartSettings.IxvozoVisualSettings;

            // Each of the five settings is copied into a new ChartSettingViewModel, so edits in
            // the dialog never reach the caller's chartSettings. The caller reads VisualSettings
            // after a true result. The argument order must match the FuelChartVisualSettings
            // constructor: raw points, track periods, allowing sensor, motor periods, ixvozo.
            _visualSettings = new FuelChartVisualSettings(
                new ChartSettingViewModel(rawPointVisualSetting.Name, rawPointVisualSetting.IsVisible, rawPointVisualSetting.Opacity ),
                new ChartSettingViewModel(trackPeriodsVisualSettings.Name, trackPeriodsVisualSettings.IsVisible, trackPeriodsVisualSettings.Opacity),
                new ChartSettingViewModel(allowingSensorSetting.Name, allowingSensorSetting.IsVisible, allowingSensorSetting.Opacity),
                new ChartSettingViewModel(motorPeriodsVisualSettings.Name, motorPeriodsVisualSettings.IsVisible, motorPeriodsVisualSettings.Opacity),
                new ChartSettingViewModel(ixvozoVisualSettings.Name, ixvozoVisualSettings.IsVisible, ixvozoVisualSettings.Opacity));


            SubmitCommand = new DelegateCommand(Submit);
            CancelCommand = new DelegateCommand(Cancel);

            HeaderSettings = new DialogHeaderSettings("Графики");

            // The commands must exist before the footer is built, because the apply and cancel
            // buttons are given these command instances.
            FooterSettings = new DialogFooterSettings(DialogButton.CreateApplyButton(SubmitCommand, false),
                                                      DialogButton.CreateCancelButton(CancelCommand, false));
        }

        #endregion

        #region Fields

        private FuelChartVisualSettings _visualSettings;

        #endregion

        #region Events

        public event EventHandler<DialogResultEventArgs> Completed;

        #endregion

        #region Properties

        /// <summary>
        /// Настройка окна диалога
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get; private set; }

        /// <summary>
        /// Настройка группы кнопок в нижней части окна
        /// </summary>
        public DialogFooterSettings FooterSettings { get; private set; }

        /// <summary>
        /// Команда ОК
        /// </summary>
        private DelegateCommand SubmitCommand { get; set; }

        /// <summary>
        /// Команда отмены
        /// </summary>
        private DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Визуальные настройки графиков
        /// </summary>
        public FuelChartVisualSettings VisualSettings
        {
            get { return _visualSettings; }
            set
            {
                _visualSettings = value;
                // Replacing the whole settings object raises a notification so bound views switch
                // to the new instance.
                RaisePropertyChanged("VisualSettings");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Обрабатывает нажатие на кнопку применить
        /// </summary>
        private void Submit()
        {
            // The dialog closes only through a subscriber. With no handler attached, apply does
            // nothing, and true signals that the edited copy should be taken.
            if (Completed != null)
                Completed(this, new DialogResultEventArgs(true));
        }

        /// <summary>
        /// Обрабатывает нажатие на кнопку отмены
        /// </summary>
        private void Cancel()
        {
            // Cancel only reports false. The copy is left unapplied, and the caller's original
            // settings were never touched.
            if (Completed != null)
                Completed(this, new DialogResultEventArgs(false));
        }

        #endregion
    }
}
