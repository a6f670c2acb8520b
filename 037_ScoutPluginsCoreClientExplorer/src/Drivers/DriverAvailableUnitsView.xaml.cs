/*
 * Code-behind for the available-units view. It loads its markup and exposes the data context as a
 * typed DriverAvailableUnitsViewModel, so callers set and read the view model through a single
 * property.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    /// <summary>
    /// View for driver available units
    /// </summary>
    public partial class DriverAvailableUnitsView 
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriverAvailableUnitsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Data context property
        /// </summary>
        public DriverAvailableUnitsViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null when the data context is unset or holds another type, because the
                // as cast does not throw.
                return DataContext as DriverAvailableUnitsViewModel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                DataContext = value;
            }
        }
    }
}
