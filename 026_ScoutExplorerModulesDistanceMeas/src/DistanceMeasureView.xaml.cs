/*
 * Dialog content for the distance tool: the view model is held as the DataContext, and the dialog
 * settings turn IsScoutLineVisible off and set ButtonsPadding to 20.
 */
using Scout.Infrastructure.Client.Dialog;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.DistanceMeasure
{
    public partial class DistanceMeasureView : UserControl, IDialogView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DistanceMeasureView()
        {
            InitializeComponent();
        }

        public DistanceMeasureViewModel Model
        {
            // Returns null when the DataContext is anything other than this view model.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as DistanceMeasureViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        public DialogViewSetttings ViewSettings => new DialogViewSetttings
        {
            IsScoutLineVisible = false,
            ButtonsPadding = 20
        };
    }
}
