/*
 * Code-behind for a terminals grid with a free-text search box, whose DataContext is the
 * ScopesPageViewModel. Each change in the search box rebuilds the grid's filters. For non-empty
 * text it builds one Contains condition per grid field, taking each member name from the string
 * table by resource id. These conditions are ORed inside a single AND root, so a row stays visible
 * when any of those fields contains the text. For empty text the OR group is added with no
 * conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using ScopesWizardModels;
using StringTable;

#nullable enable
namespace Scout.Plugins.Core.Client.Manager.Terminals.ScopesWizards
{
	/// <summary>
	/// Interaction logic for TerminalsPageView.xaml
	/// </summary>
	public partial class TerminalsPageView : UserControl
	{
		/// <summary>
		/// Reused on every search and cleared first; it holds the field conditions for the current
		/// text only.
		/// </summary>
		private readonly List<IFilterDescriptor> _filterDescriptionCollection;

		public TerminalsPageView()
		{
			InitializeComponent();
			_filterDescriptionCollection = new List<IFilterDescriptor>();
		}

		internal ScopesPageViewModel? GetScopesViewModel()
		{
			// Gives null when the DataContext is not a ScopesPageViewModel.
			return DataContext as ScopesPageViewModel;
		}

		internal void SetScopesViewModel(ScopesPageViewModel value)
		{
			DataContext = value;
		}

		private void SearchTextBox_ValueChanged_1(object sender, RadRoutedEventArgs e)
		{
			object value = SearchTextBox.Value;
			// A null box value becomes an empty string, so Search rebuilds the filters with no
			// field conditions instead of returning early.
			string text = value != null ? value.ToString() : string.Empty;
			Search(text);
		}

		private void Search(string searchText)
		{
			// On an early return the grid keeps whatever filters it already had.
			if (GridView == null || searchText == null || _filterDescriptionCollection == null)
			{
				return;
			}

			// Clearing first keeps conditions from earlier search text from building up.
			_filterDescriptionCollection.Clear();
			if (!string.IsNullOrEmpty(searchText))
			{
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(8902), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(6114), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9110), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9132), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9190), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9210), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(8938), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(8964), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(8992), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(6088), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9006), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9020), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(10036), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9042), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9054), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9068), FilterOperator.Contains, searchText));
				_filterDescriptionCollection.Add(new FilterDescriptor(StringLookup.GetResourceString(9096), FilterOperator.Contains, searchText));
			}

			// Clearing the grid's descriptors before adding the new root leaves exactly one root
			// filter in place after each search.
			GridView.FilterDescriptors.Clear();
			// OR group: a match in any single field is enough.
			CompositeFilterDescriptor anyFieldFilter = new CompositeFilterDescriptor();
			anyFieldFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;
			anyFieldFilter.FilterDescriptors.AddRange(_filterDescriptionCollection);
			// The AND root wraps the OR group as its only child.
			CompositeFilterDescriptor rootFilter = new CompositeFilterDescriptor();
			rootFilter.LogicalOperator = FilterCompositionLogicalOperator.And;
			rootFilter.FilterDescriptors.Add(anyFieldFilter);
			GridView.FilterDescriptors.Add(rootFilter);
		}
	}
}
