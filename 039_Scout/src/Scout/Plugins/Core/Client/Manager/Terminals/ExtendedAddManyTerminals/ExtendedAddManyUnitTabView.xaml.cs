/*
 * Code-behind for the unit editing tab. It exposes its DataContext as an internal, typed
 * UnitEditorViewModel, which is null when the DataContext holds another type.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Licensing;
using UnitEditor;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
    public partial class ExtendedAddManyUnitTabView : UserControl
    {
        public ExtendedAddManyUnitTabView()
        {
            InitializeComponent();
        }

        internal UnitEditorViewModel Model
        {
            get { return DataContext as UnitEditorViewModel; }

            set { DataContext = value; }
        }
    }
}
