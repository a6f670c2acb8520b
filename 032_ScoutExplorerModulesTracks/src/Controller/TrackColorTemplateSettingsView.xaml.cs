/*
 * Code-behind for a user control whose constructor only loads its markup-defined content through
 * InitializeComponent.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    /// <summary>
    /// Interaction logic for TrackColorTemplateSettingsView.xaml
    /// </summary>
    public partial class TrackColorTemplateSettingsView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackColorTemplateSettingsView()
        {
            // Must run before any named element from the markup is used.
            InitializeComponent();
        }
    }
}
