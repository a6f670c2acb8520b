/*
 * Code-behind for the terminals tab: it connects a Telerik grid to a TerminalTabViewModel held in
 * DataContext and turns grid and model events into actions on each other. Grid selection is copied
 * into the model, row activation runs the model's edit command, and a right-click opens the
 * context menu over the clicked terminal. In the other direction, a FullTextSearch property change
 * rebuilds the grid's filter, and a SortNeeded event makes the grid sort again. Handlers move from
 * the old model to the new one whenever DataContext changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
	public partial class TerminalTabView : UserControl
	{
		/// <summary>
		/// Holds the per-column Contains filters for the current search text; it is cleared and
		/// refilled on each search, so it never keeps filters from an earlier search.
		/// </summary>
		private readonly List<IFilterDescriptor> searchFilters;

		/// <summary>
		/// Null whenever DataContext is missing or is another type, which is why each handler
		/// checks it before use.
		/// </summary>
		internal TerminalTabViewModel Model
		{
			get { return DataContext as TerminalTabViewModel; }
			set { DataContext = value; }
		}

		public TerminalTabView()
		{
			InitializeComponent();

			gridView.RowActivated += OnRowActivated;
			gridView.SelectionChanged += OnSelectionChanged;

			searchFilters = new List<IFilterDescriptor>();

			// Model event subscriptions are managed in OnDataContextChanged, so a view model set
			// after construction is still wired up.
			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var oldModel = e.OldValue as TerminalTabViewModel;

			if (oldModel != null)
			{
				oldModel.PropertyChanged -= OnModelPropertyChanged;
				oldModel.SortNeeded -= OnSortNeeded;
			}

			var newModel = e.NewValue as TerminalTabViewModel;

			if (newModel != null)
			{
				// Removing before adding means that setting the same model twice still leaves
				// exactly one subscription per event, so handlers never run twice.
				newModel.PropertyChanged -= OnModelPropertyChanged;
				newModel.PropertyChanged += OnModelPropertyChanged;
				newModel.SortNeeded -= OnSortNeeded;
				newModel.SortNeeded += OnSortNeeded;
			}
		}

		private void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
		{
			if (Model != null)
			{
				// Takes a snapshot array of the selected rows that are terminals; any selected
				// item of another type is dropped.
				Model.SelectedItems = gridView.SelectedItems.OfType<ScopeTerminalViewModel>().ToArray();
			}
		}

		private void OnRowActivated(object sender, RowEventArgs e)
		{
			// Double-click or Enter on a row runs the same edit command as the toolbar, and only
			// when the command allows it.
			if (Model != null && Model.EditCommand.CanExecute())
			{
				Model.EditCommand.Execute();
			}
		}

		private void OnSortNeeded(object sender, EventArgs e)
		{
			// Clearing and then re-adding the same descriptors in the same order makes the grid
			// apply its current sort again without changing which columns it sorts by.
			var sortDescriptors = gridView.SortDescriptors.ToArray();
			gridView.SortDescriptors.Clear();
			gridView.SortDescriptors.AddRange(sortDescriptors);
		}

		private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Compared as a literal property name, so renaming the model property without updating
			// this string silently stops the search.
			if (e.PropertyName == "FullTextSearch")
			{
				ApplyFullSearchFilter();
			}
		}

		private void OnGridPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Only right-clicks are handled; other buttons go on to the grid's normal handling.
			if (e.RightButton != MouseButtonState.Pressed)
			{
				return;
			}

			var element = e.OriginalSource as FrameworkElement;

			if (element == null)
			{
				return;
			}

			// The clicked element inherits its row's DataContext, so a click on any cell inside a
			// terminal row resolves to that terminal, while clicks on headers or empty space stop
			// here.
			var terminal = element.DataContext as ScopeTerminalViewModel;

			if (terminal == null)
			{
				return;
			}

			if (Model == null)
			{
				return;
			}

			// If the clicked row is already part of a multi-selection, that selection is kept, so
			// the menu acts on every selected terminal; otherwise the selection becomes just the
			// clicked terminal.
			if (!gridView.SelectedItems.Contains(terminal))
			{
				gridView.SelectedItems.Clear();
				gridView.SelectedItems.Add(terminal);
			}

			contextMenu.PlacementTarget = element;
			contextMenu.IsOpen = true;
		}

		public void ApplyFullSearchFilter()
		{
			var text = Model.FullTextSearch;

			// A null search text leaves the grid's current filters in place; an empty string
			// instead falls through and clears the search.
			if (gridView == null || text == null)
			{
				return;
			}

			searchFilters.Clear();

			if (!string.IsNullOrEmpty(text))
			{
				// Each descriptor names a member, taken from the string table by id, that must
				// contain the text; there are twenty, one for each searchable column.
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8902), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(16544), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9110), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9132), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9160), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(10156), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9210), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8938), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8964), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(8992), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6088), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9006), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9020), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(10036), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9042), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9054), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9068), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(9096), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(16564), FilterOperator.Contains, text));
				searchFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(16614), FilterOperator.Contains, text));
			}

			gridView.FilterDescriptors.Clear();
			// The Or group makes a row match when any one of the columns contains the text; for an
			// empty search the group has no children.
			var anyFilter = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
			anyFilter.FilterDescriptors.AddRange(searchFilters);
			// The Or group is wrapped in an And group before it is added to the grid, which has
			// been cleared first, so only this search filter remains.
			var allFilter = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.And };
			allFilter.FilterDescriptors.Add(anyFilter);
			gridView.FilterDescriptors.Add(allFilter);
		}
	}
}
