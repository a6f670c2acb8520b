/*
 * Code-behind for a Telerik grid of units that ties the grid to a UnitTabViewModel held in
 * DataContext. When the DataContext changes, the view moves its handlers for property changes,
 * sort requests and export clicks from the old model to the new one. Grid selection is pushed into
 * Model.SelectedItems, and a row activation or right click drives the edit command and the context
 * menu. Export writes the grid's current Items to an Excel file, and changes to FullTextSearch
 * rebuild the grid's filters from one search term across many columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Client.Units;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Units
{
	public partial class UnitTabView
	{
		/// <summary>
		/// Reused list of per-column search filters; DoFilter clears and refills it on each call
		/// rather than allocating a new list.
		/// </summary>
		private readonly List<IFilterDescriptor> _filters;

		public UnitTabView()
		{
			InitializeComponent();

			// Activating a row runs the model's edit command, the same path the context menu
			// handler uses.
			gridView.RowActivated += contextMenu_Click;
			gridView.SelectionChanged += gridView_SelectionChanged;
			_filters = new List<IFilterDescriptor>();

			// Model events are not wired here because the view model may be assigned after
			// construction; the DataContextChanged handler does the wiring whenever it arrives.
			DataContextChanged += UnitTabView_DataContextChanged;
		}

		private void UnitTabView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Unhooking the old model stops a replaced view model from still triggering filtering,
			// sorting or exports in this view.
			if (e.OldValue is UnitTabViewModel oldValue)
			{
				oldValue.PropertyChanged -= Model_PropertyChanged;
				oldValue.SortNeeded -= Model_SortNeeded;
				oldValue.ExportClick -= ExportButton_OnClick;
			}

			if (e.NewValue is UnitTabViewModel newValue)
			{
				// Removing before adding keeps exactly one subscription per event, even if the
				// same model instance is attached again.
				newValue.PropertyChanged -= Model_PropertyChanged;
				newValue.PropertyChanged += Model_PropertyChanged;

				newValue.SortNeeded -= Model_SortNeeded;
				newValue.SortNeeded += Model_SortNeeded;

				newValue.ExportClick -= ExportButton_OnClick;
				newValue.ExportClick += ExportButton_OnClick;
			}
		}

		private void contextMenu_Click(object sender, Telerik.Windows.Controls.GridView.RowEventArgs e)
		{
			// Does nothing if there is no model, no command, or the command refuses to execute.
			if(Model?.EditCommand != null && Model.EditCommand.CanExecute())
			{
				Model.EditCommand.Execute();
			}
		}

		private void gridView_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
		{
			if (Model == null || gridView.SelectedItems == null)
			{ return; }
			// Replaces the model's selection with a fresh array on every change; OfType drops any
			// selected item that is not a UnitViewModel.
			Model.SelectedItems = gridView.SelectedItems.OfType<UnitViewModel>().ToArray();
		}

		/// <summary>
		/// Setting Model assigns DataContext, which raises DataContextChanged and wires the model's
		/// events.
		/// </summary>
		internal UnitTabViewModel Model
		{
			get { return DataContext as UnitTabViewModel; }
			set { DataContext = value; }
		}

		/// <summary>
		/// Raised through the model's ExportClick event; cancelling the save dialog returns before
		/// any file is created.
		/// </summary>
		private void ExportButton_OnClick(object sender, EventArgs e)
		{
			var saveFileDialog = new SaveFileDialog
			  {
				  FileName = Properties.Resources.ExportFileName,
				  DefaultExt = ".xlsx",
				  Filter = Properties.Resources.ExcelFile_Filter
			  };
			if (saveFileDialog.ShowDialog() != true)
			{
				return;
			}

			// File.Create replaces an existing file of the same name; the stream is disposed after
			// EndWrite.
			using (var fileStream = File.Create(saveFileDialog.FileName))
			{
				var exportObject = new ExcelWriter(fileStream);
				exportObject.BeginWrite();
				// Column counter, reset per row, so each header and its cells land at the same
				// column index.
				var index = 0;

				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_NameColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_SerialColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_StateNumberColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_GarageNumberColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_ModelColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_DescriptionColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_BrandColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_VinNumberColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_RegistrationColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_YearColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_ColorColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_UnitTypeColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_OwnerColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_SimNumberColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_ProtocolNameColumnHeader);
				// The enable-log column exists only for admins, and the row loop uses the same
				// test so the columns stay aligned. A non-admin gets 17 columns with Firmware at
				// index 15; an admin gets 18 with Firmware at 16.
				if (Model.IsUserAdmin)
					    exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_EnableLogColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_FirmwareColumnHeader);
				exportObject.WriteCell(0, index++, Properties.Resources.ScopesModule_DeviceRevisionColumnHeader);

				// Sheet row 0 holds the headers, so item i-1 goes to row i; three items fill rows
				// 1 to 3.
				for (var i = 1; i <= gridView.Items.Count; i++)
				{
					var deviceViewModel = (UnitViewModel)gridView.Items[i - 1];
					index = 0;
					// Null values are written as empty strings so every cell in the row is filled.
					exportObject.WriteCell(i, index++, deviceViewModel.Name ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.TerminalSerialId ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.StateNumber ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.GarageNumber ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Model ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Description ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Brand ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.VinNumber ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Registration ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Year ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Color ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.UnitTypeName ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Owner ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.SimNumber ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.ProtocolType ?? "");
					if (Model.IsUserAdmin)
					    exportObject.WriteCell(i, index++, deviceViewModel.EnableLogText ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.Firmware ?? "");
					exportObject.WriteCell(i, index++, deviceViewModel.DeviceRevision ?? "");
				}

				exportObject.EndWrite();
			}
		}

		private void Model_SortNeeded(object sender, EventArgs e)
		{
			// The descriptors are copied first, because clearing the collection empties it;
			// re-adding the same ones makes the grid sort again with unchanged settings.
			var existingFilters = gridView.SortDescriptors.ToArray();
			gridView.SortDescriptors.Clear();
			gridView.SortDescriptors.AddRange(existingFilters);
		}

		private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only changes to the search term re-filter the grid; other model properties are
			// ignored here.
			if (e.PropertyName == "FullTextSearch")
			{
				DoFilter();
			}
		}

		private void grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Only right-button presses open the menu, and only when the click lands on an element
			// whose DataContext is a unit.
			if (e.RightButton != System.Windows.Input.MouseButtonState.Pressed)
			{
				return;
			}

			var originalSource = e.OriginalSource as FrameworkElement;
			if (originalSource == null)
			{
				return;
			}

			var unit = originalSource.DataContext as UnitViewModel;
			if (unit == null)
			{
				return;
			}

			if (Model == null)
			{
				return;
			}

			// A right click inside an existing multi-selection keeps it, so the menu acts on all
			// selected units. Clicking an unselected unit replaces the selection with just that
			// unit.
			if (!gridView.SelectedItems.Contains(unit))
			{
				gridView.SelectedItems.Clear();
				gridView.SelectedItems.Add(unit);
			}
			// Anchors the menu to the element under the pointer.
			contextMenu.PlacementTarget = originalSource;
			contextMenu.IsOpen = true;
		}

		private void DoFilter()
		{
			// A null model or null term leaves the grid's current filters untouched, while an
			// empty string continues and rebuilds them without column conditions.
			var searchTerm = Model?.FullTextSearch;

			// If grid not loaded yet, or searchTerm is null skip
			if (gridView == null || searchTerm == null || _filters == null)
			{
				return;
			}

			// Clear cached filters
			_filters.Clear();

			// An empty term adds no column filters, so the composite built below has no child
			// conditions.
			if (!String.IsNullOrEmpty(searchTerm))
			{
				// Create individual filters for every column with current term
				_filters.Add(new FilterDescriptor("Name", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("TerminalSerialId", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));

				_filters.Add(new FilterDescriptor("StateNumber", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));

				_filters.Add(new FilterDescriptor("GarageNumber", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("Model", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("Description", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));

				_filters.Add(new FilterDescriptor("Brand", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("VinNumber", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("Registration", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));

				_filters.Add(new FilterDescriptor("Year", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("Color", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("UnitTypeName", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));

				_filters.Add(new FilterDescriptor("Owner", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("SimNumber", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("ProtocolType", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));

				_filters.Add(new FilterDescriptor("Firmware", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
				_filters.Add(new FilterDescriptor("DeviceRevision", Telerik.Windows.Data.FilterOperator.Contains, searchTerm));
			}

			// Clear any existing filters
			gridView.FilterDescriptors.Clear();

			// As long as one of the column is qualified, the shape is qualified
			// We first of use a CompositeFilterDescriptor to cache column level filters
			// Then we embed the resulting composite filter into a new composite filter
			// This way the individual filters don't destory others because the AND nature of columns
			// But they do destroy eachother because of the neature of OR
			var searchFilters = new CompositeFilterDescriptor
			{
				LogicalOperator = FilterCompositionLogicalOperator.Or
			};
			// OR-ing the column filters keeps a row when any one column matches the term.
			searchFilters.FilterDescriptors.AddRange(_filters);

			// Composite our or'ed filters into the Grid's AND filters
			var andFilters = new CompositeFilterDescriptor
			{
				LogicalOperator = FilterCompositionLogicalOperator.And
			};
			// The OR group is wrapped in an AND composite, which becomes the grid's only top-level
			// filter.
			andFilters.FilterDescriptors.Add(searchFilters);

			// Because the grid's filter collection was cleared above, every earlier filter
			// descriptor is gone, not only the previous search filters.
			gridView.FilterDescriptors.Add(andFilters);
		}
	}
}
