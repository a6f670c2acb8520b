/*
 * Code-behind for a view where the user picks a target driver group in a Telerik grid. Each new
 * FilterText value goes through OnFiltersTextChanged to ApplyFiltering, which replaces every
 * filter on the grid with a single Contains filter. Selection changes are vetoed for groups that
 * cannot take drivers. Model reads and writes the DataContext typed as DriverChangeGroupViewModel
 * and yields null if another object is set.
 */
using System.Windows;
using System.Windows.Controls;

using Scout.Plugins.Core.Client.Drivers;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
  /// <summary>
  /// Interaction logic for DriverChangeGroupView.xaml
  /// </summary>
  public partial class DriverChangeGroupView : UserControl
  {
    public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register(nameof(FilterText), typeof(string), typeof(DriverChangeGroupView), new PropertyMetadata(default(string), OnFiltersTextChanged));

    public DriverChangeGroupView()
    {
      InitializeComponent();
    }

    public DriverChangeGroupViewModel Model
    {
      get => DataContext as DriverChangeGroupViewModel;
      set => DataContext = value;
    }
    
    /// <summary>
    /// Vetoes selecting a group whose CanAddDriver is false, so the bound SelectedDriverGroup never
    /// receives it. A change that adds no group passes through unchanged.
    /// </summary>
    private void RadGridView_SelectionChanging(object sender, SelectionChangingEventArgs e)
    {
      // Only the first added item is checked, and an item that is not a DriversGroupViewModel
      // passes through.
      if (e.AddedItems.Count == 0 || !(e.AddedItems[0] is DriversGroupViewModel model))
      {
        return;
      }

      if (!model.CanAddDriver)
      {
        e.Cancel = true;
      }
    }

    public string? FilterText
    {
      get => (string?)GetValue(FilterTextProperty);
      set => SetValue(FilterTextProperty, value);
    }

    private static void OnFiltersTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      (obj as DriverChangeGroupView)?.ApplyFiltering(e.NewValue as string);
    }

    private void ApplyFiltering(string? filterText)
    {
      // If the named grid does not exist yet, the text is dropped, and only a later change adds a
      // filter.
      FilterDescriptorCollection? filters = GridView?.FilterDescriptors;
      if (filters == null)
      {
        return;
      }

      // Clearing first keeps at most one descriptor, so typing replaces the previous filter
      // instead of stacking them.
      filters.Clear();

      FilterDescriptor? newFilter = new FilterDescriptor("j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB",
    FilterOperator.Contains, filterText);
      filters.Add(newFilter);
    }
  }
}
