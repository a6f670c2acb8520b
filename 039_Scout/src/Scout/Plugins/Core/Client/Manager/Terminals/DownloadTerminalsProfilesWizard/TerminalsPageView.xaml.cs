/*
 * Code-behind for the terminal selection page; text typed into the search box filters the Telerik
 * grid by firmware version, terminal serial, terminal name or unit serial, matching any of the
 * four, and the view model is passed in through DataContext.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  public partial class TerminalsPageView : UserControl
  {
    /// <summary>
    /// Reused on every keystroke; it is cleared before the new descriptors are added.
    /// </summary>
    private readonly List<IFilterDescriptor> filters;
    public TerminalsPageView()
    {
      InitializeComponent();

      filters = new List<IFilterDescriptor>();
    }

    internal TerminalsPageViewModel GetViewModel()
    {
      return DataContext as TerminalsPageViewModel;
    }

    internal void SetViewModel(TerminalsPageViewModel value)
    {
      DataContext = value;
    }

    private void Filter(string value)
    {
      // A null value leaves the grid's filters as they are, while an empty string still rebuilds
      // them.
      if (GridView == null || value == null || filters == null)
        return;

      filters.Clear();

      // For input "12", a row is kept if any of the four fields contains "12"; an empty string
      // leaves the OR group with no descriptors.
      if (!string.IsNullOrEmpty(value))
      {
        filters.Add(new FilterDescriptor("S_Firmware_Version", FilterOperator.Contains, value));
        filters.Add(new FilterDescriptor("Terminal_Serial_Nr", FilterOperator.Contains, value));
        filters.Add(new FilterDescriptor("Terminal_Name", FilterOperator.Contains, value));
        filters.Add(new FilterDescriptor("Unit_Serial_Nr", FilterOperator.Contains, value));
      }

      GridView.FilterDescriptors.Clear();

      // The OR group sits inside an AND composite, which becomes the grid's single filter after
      // the old ones are cleared.
      var subFilter = new CompositeFilterDescriptor
      { LogicalOperator = FilterCompositionLogicalOperator.Or };
      subFilter.FilterDescriptors.AddRange(filters);

      var filter = new CompositeFilterDescriptor
      {
        LogicalOperator = FilterCompositionLogicalOperator.And,
      };
      filter.FilterDescriptors.Add(subFilter);

      GridView.FilterDescriptors.Add(filter);

    }

    private void filterTb_ValueChanged(object sender, RadRoutedEventArgs e)
    {
      // A null box value is treated as an empty search.
      object result = SearchTextBox.Value;
      Filter(result == null ? string.Empty : result.ToString());
    }
  }
}
