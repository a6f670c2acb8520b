/*
 * Code-behind for a WPF user control showing an emergency lighting sensor: the constructor loads
 * the control's markup, and Model gives typed access to its data context.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EmergencyLighting
{
    public partial class EmergencyLightingSensorView : UserControl
    {
        #region .ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmergencyLightingSensorView()
        {
            InitializeComponent();
        }

        #endregion .ctor

        #region Properties

        /// <summary>
        /// Reads null when DataContext holds anything other than an
        /// EmergencyLightingSensorViewModel, because of the as cast.
        /// </summary>
        public EmergencyLightingSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as EmergencyLightingSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        #endregion Properties
    }
}
