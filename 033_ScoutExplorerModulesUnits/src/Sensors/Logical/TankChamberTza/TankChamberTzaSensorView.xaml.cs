using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.TankChamberTza
{
    public class TankChamberTzaSensorView : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        public TankChamberTzaSensorView()
        {
            InitializeComponent();
        }

        public TankChamberTzaSensorViewModel Model
        {
            get { return DataContext as TankChamberTzaSensorViewModel; }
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
            System.Uri resourceLocater = new System.Uri("/Scout.Explorer.Modules.Units;component/sensors/logical/tankchambertza/tankchambertzasensorview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
