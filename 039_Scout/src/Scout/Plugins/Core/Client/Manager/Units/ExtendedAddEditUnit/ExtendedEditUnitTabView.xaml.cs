/*
 * Code-behind for the unit edit tab: it loads the XAML-defined content and exposes DataContext as
 * a typed UnitEditViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using ExtendedEditUnitViewModels;

// ReSharper disable once CheckNamespace

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    /// <summary>
    ///     Interaction logic for ExtendedEditUnitTabView.xaml
    /// </summary>
    public partial class ExtendedEditUnitTabView
    {
        public ExtendedEditUnitTabView()
        {
            this.InitializeComponent();
        }
         /// <summary>
         /// Reading returns null when DataContext holds any other type, and setting it replaces the
         /// view's whole binding context.
         /// </summary>
         internal UnitEditViewModel Model { get => this.DataContext as UnitEditViewModel; set => this.DataContext = value; }
    }
}
