using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Temperature
{
    public class TemperatureSensorView : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;
        public TemperatureSensorView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        public TemperatureSensorViewModel Model
        {
            get { return DataContext as TemperatureSensorViewModel; }
            set { DataContext = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Scout.Explorer.Modules.Units;component/sensors/logical/temperature/temperaturesensorview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            Model.UpdateSensors();
        }
    }


}
