/*
 * Code-behind for the unit group editor view, which holds its view model as the data context.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.Units;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    /// <summary>
    /// UI for editing UnitGroups.
    /// </summary>
    public partial class UnitGroupEditor
    {
        public UnitGroupEditor()
        {
            InitializeComponent();
        }
        public UnitGroupEditorViewModel Model
        {
            // Returns null when the data context is unset or of another type.
            get { return DataContext as UnitGroupEditorViewModel; }
            set { DataContext = value; }
        }
    }
}
