/*
 * Code-behind for the geozone creation window. The constructor rejects a missing view model, loads
 * the XAML, then stores the view model as the DataContext. The ViewModel property reads and writes
 * that DataContext and expects to run on the application's UI thread.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Tracks.Controller.GeozonesFromTracks
{
    /// <summary>
    /// Interaction logic for GeozoneCreationView.xaml
    /// </summary>
    public partial class GeozoneCreationView
    {
        #region Constructors

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults",
                         MessageId = "System.Windows.Application.LoadComponent")]
        public GeozoneCreationView(GeozoneCreationViewModel viewModel)
        {
            // Rejecting null here means the getter's cast normally finds a real view model.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }
            this.InitializeComponent();
            this.ViewModel = viewModel;
        }

        #endregion

        #region Properties

        public GeozoneCreationViewModel ViewModel
        {
            get
            {
                // In debug builds this checks both the DataContext type and the calling thread;
                // release builds skip the check and return null if DataContext holds another type.
                Debug.Assert(this.DataContext is GeozoneCreationViewModel &&
                             Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread);

                return this.DataContext as GeozoneCreationViewModel;
            }
            set
            {
                Debug.Assert(Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread);

                this.DataContext = value;
            }
        }

        #endregion
    }
}
