/*
 * Code-behind for a tab that shows geofence groups and their zones in a Telerik tree list view.
 * Activating a row runs the view model's edit command, and expanding a group row asks that group
 * to load. The view listens to whichever GeofenceTabViewModel is its DataContext. When that
 * model's SelectedItem changes, the view scrolls to the item and copies the grid's selection back
 * into the model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.GeoZones;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Core.Client.Manager.Geofences
{
	/// <summary>
	/// Interaction logic for GeofenceTabView.xaml
	/// </summary>
	public partial class GeofenceTabView : UserControl
	{
		#region Constructor methods

		public GeofenceTabView()
		{
			this.InitializeComponent();
			_treeListView.RowActivated += OnRowActivated;
			_treeListView.RowIsExpandedChanged += OnRowIsExpandedChanged;
			this.DataContextChanged += OnDataContextChanged;
		}

		#endregion

		#region Event handlers

		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Unhook the replaced model so it no longer drives this view.
			if (e.OldValue is GeofenceTabViewModel)
				(e.OldValue as GeofenceTabViewModel).PropertyChanged -= OnModelPropertyChanged;

			// Removing before adding means a model that is set again is never subscribed twice.
			if (e.NewValue is GeofenceTabViewModel)
			{
				(e.NewValue as GeofenceTabViewModel).PropertyChanged -= OnModelPropertyChanged;
				(e.NewValue as GeofenceTabViewModel).PropertyChanged += OnModelPropertyChanged;
			}
		}

		void OnRowActivated(object sender, RowEventArgs e)
		{
			// Editing happens only when the command allows it.
			if (this.Model != null && this.Model.EditCommand.CanExecute())
			{
				this.Model.EditCommand.Execute();
			}
		}

		void OnRowIsExpandedChanged(object sender, RowEventArgs e)
		{
			var row = e.Row as GridViewRow;

			if (row == null)
			{
				return;
			}

			var geoZoneGroup = row.Item as GeoZoneGroupViewModel;

			if (geoZoneGroup == null)
			{
				return;
			}

			// Only expanding triggers a load; collapsing leaves the group as it is.
			if (row.IsExpanded)
			{
				geoZoneGroup.Load(null);
			}
		}

		#endregion

		#region Data context properties

		internal GeofenceTabViewModel Model
		{
			get { return this.DataContext as GeofenceTabViewModel; }
			set { this.DataContext = value; }
		}

		#endregion

		#region Property change notification methods

		void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Changes to any property other than SelectedItem are ignored.
			if (e.PropertyName != NotifyTokens.ObjectModelPropertyName<GeofenceTabViewModel>(x => x.SelectedItem))
			{
				return;
			}

			if (Model.SelectedItem == null)
			{
				return;
			}

			if (Model.SelectedItem is GeoZoneGroupViewModel)
			{
				_treeListView.ScrollIntoView(Model.SelectedItem);
			}

			if (Model.SelectedItem is GeoZoneViewModel)
			{
				var group = (Model.SelectedItem as GeoZoneViewModel).GeoZoneGroup;

				// A zone with no group returns here, so SelectedItems is not synced either.
				if (group == null)
				{
					return;
				}

				// The zone sits under its group in the tree, so the group is expanded before
				// scrolling.
				_treeListView.ExpandHierarchyItem(group);
				_treeListView.ScrollIntoView(Model.SelectedItem);
			}

			// Reached for a group selection, and for a zone whose group is set.
			if (this.Model != null && _treeListView.SelectedItems != null)
			{
				this.Model.SelectedItems = _treeListView.SelectedItems;
			}
		}

		#endregion
	}
}
