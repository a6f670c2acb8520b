using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FillingModuleOpening {
    /// <summary>
    /// Interaction logic for LeftFillingModuleOpeningSensorView.xaml
    /// </summary>
    public partial class LeftFillingModuleOpeningSensorView : UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="LeftFillingModuleOpeningSensorView"/> class.
        /// </summary>
        public LeftFillingModuleOpeningSensorView() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        public LeftFillingModuleOpeningSensorViewModel Model {
            // Returns null, not an exception, when the DataContext is unset or holds another type.
            get { return this.DataContext as LeftFillingModuleOpeningSensorViewModel; }
            // The model becomes the binding source that the XAML layout's bindings resolve
            // against.
            set { this.DataContext = value; }
        }
    }
}
