/*
 * Shows a fueler section logical sensor: its editable name, plus the DUT and SOT fueler sensors in
 * the terminal profile that name it as their section. The view's DataContext is the view model. On
 * load the view refreshes those sensors, and on grid resize it gives the whole width to the first
 * column. The view model edits the wrapped section sensor in place and marks itself changed. A
 * separate SensorViewModel subclass wraps a section sensor and creates a default-named one when
 * given null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerDUT;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSOT;
using Telerik.Windows.Controls.GridView;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelerSect
{
    /// <summary>
    /// Interaction logic for FuelerSectSensorView.xaml
    /// </summary>
    public partial class FuelerSectSensorView : UserControl
    {
        public FuelerSectSensorViewModel Model
        {
            get { return DataContext as FuelerSectSensorViewModel; }
            set { DataContext = value; }
        }

        public FuelerSectSensorView()
        {
            InitializeComponent();

            Loaded += (sender, args) => Model.UpdateSensors();
        }

        /// <summary>
        /// Hides every column by zeroing its width, then stretches the first column to the grid's
        /// actual width minus two units. For example, a 300-wide grid gets a 298-wide first column
        /// and the other columns vanish.
        /// </summary>
        private void _unitGroupView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var gridView = sender as GridViewDataControl;
            if (gridView?.Columns == null || gridView.Columns.Count <= 0) return;

            foreach (var gridViewColumn in gridView.Columns)
            {
                if (gridViewColumn != null)
                    gridViewColumn.Width = 0d;
            }

            if (gridView.Columns[0] == null)
                return;

            gridView.Columns[0].Width = gridView.ActualWidth - 2d;
        }
    }

    public class FuelerSectSensorViewModel : LogicalSensorViewModel
    {
        #region Fields

        /// <summary>
        /// This is the section sensor being edited. SectionName reads and writes it directly.
        /// </summary>
        private readonly FuelerSectSensor _fuelSectSensor;

        #endregion Fields

        #region Properties

        public string SectionName
        {
            get { return _fuelSectSensor.SectionName; }
            set
            {
                // The value is written through to the sensor, and the model is marked changed on
                // every set, with no check for an equal value.
                _fuelSectSensor.SectionName = value;
                IsChanged = true;
                RaisePropertyChanged("SectionName");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SensorViewModel> Sensors { get; private set; }

        #endregion Properties

        #region C-tors

        public FuelerSectSensorViewModel(Plugins.Core.TerminalProfiles.TerminalProfileDto terminalProfile, FuelerSectSensor fuelSectSensor)
        {
            _fuelSectSensor = fuelSectSensor;

            // A profile sensor is kept only if its SensorType and runtime class agree (FuelerDut
            // with FuelerDutSensor, or FuelerSot with FuelerSotSensor) and its SectionSensor
            // equals this section. Null entries and a null SectionSensor are excluded.
            var sensors = terminalProfile.SensorsSettings.Sensors.Where(s =>
                                                                            s != null &&
                                                                            ((s.SensorType == Scout.Plugins.Core.Sensors.SensorType.FuelerDut &&
                                                                              s is FuelerDutSensor &&
                                                                              (s as FuelerDutSensor).SectionSensor != null && fuelSectSensor.Equals((s as FuelerDutSensor).SectionSensor))
                                                                              || (s.SensorType == Scout.Plugins.Core.Sensors.SensorType.FuelerSot &&
                                                                              s is FuelerSotSensor &&
                                                                              (s as FuelerSotSensor).SectionSensor != null && fuelSectSensor.Equals((s as FuelerSotSensor).SectionSensor))));

            // The list is copied once here, so it does not follow later changes to the profile's
            // sensor list.
            Sensors = new System.Collections.ObjectModel.ObservableCollection<SensorViewModel>(sensors.Select(s => new SensorViewModel(s)));
        }

        #endregion C-tors

        #region AbstractPublicMethods

        /// <summary>
        /// The view's Loaded handler calls this. It re-raises change notifications on each member
        /// sensor so the grid re-reads their values.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensor in Sensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }

        #endregion AbstractPublicMethods
    }

    /// <summary>
    /// A sensor view model for a section sensor. It exposes the section name with a placeholder
    /// when the name is empty.
    /// </summary>
    public class SensorSectViewModel : SensorViewModel
    {
        private readonly FuelerSectSensor _fuelerSectSensor;

        public SensorSectViewModel(Plugins.Core.Sensors.Base.Sensor sensor, bool canEdit = true)
            : base(sensor, canEdit)
        {
            // With no sensor, a new section sensor is created with the default section name from
            // resources. It is held only by this view model.
            if (sensor == null)
            {
                _fuelerSectSensor = new FuelerSectSensor
                {
                    SectionName =
                        Properties.Resources.
                        SensorFuelerSect_DefaultSectionName
                };
                return;
            }

            // Any non-null sensor of another class is rejected with an ArgumentException that
            // names the "sensor" parameter.
            if (!(sensor is FuelerSectSensor))
            {
                throw new ArgumentException(Properties.Resources.SensorSectViewModel_IncorrectSensor, "sensor");
            }

            _fuelerSectSensor = sensor as FuelerSectSensor;
        }

        public string SectionName
        {
            get
            {
                // A null or empty name displays the resource placeholder instead, and the stored
                // value is left as it is.
                if (!string.IsNullOrEmpty(_fuelerSectSensor.SectionName))
                    return _fuelerSectSensor.SectionName;

                return Properties.Resources.FuelerSectSensor_EmptyName;
            }
            set
            {
                // Unlike FuelerSectSensorViewModel.SectionName, this setter sets no changed flag.
                // It only writes the name and raises the notification.
                _fuelerSectSensor.SectionName = value;
                RaisePropertyChanged("SectionName");
            }
        }
    }
}
