/*
 * Code-behind for the scenario page that turns the view model's Tags collection into a two-level
 * tag menu and passes menu clicks and mode radio-button checks back to the view model. Assigning
 * ViewModel swaps the PropertyChanged subscription and rebuilds the menu. Each later Tags change
 * notification rebuilds the menu again.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
	public partial class NotificationEditorScenarioPageView
	{
		public NotificationEditorScenarioPageViewModel ViewModel
		{
			get { return DataContext as NotificationEditorScenarioPageViewModel; }
			set
			{
				// The handler is removed from the previous view model so that it stops rebuilding
				// this view's menu.
				NotificationEditorScenarioPageViewModel viewModel = ViewModel;
				if (viewModel != null)
				{
					viewModel.PropertyChanged -= OnViewModelPropertyChanged;
				}
				DataContext = value;
				if (value != null)
				{
					// Removing the handler before adding it keeps a single subscription when the
					// same view model is assigned again.
					value.PropertyChanged -= OnViewModelPropertyChanged;
					value.PropertyChanged += OnViewModelPropertyChanged;
				}
				UpdateTags();
			}
		}

		public NotificationEditorScenarioPageView()
		{
			InitializeComponent();
		}

		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Tags")
			{
				UpdateTags();
			}
		}

		private void UpdateTags()
		{
			// Click handlers are detached from the old top-level and nested items before Clear, so
			// the discarded items keep no delegates pointing at this view.
			foreach (object item in TagMenu.Items)
			{
				RadMenuItem menuItem = item as RadMenuItem;
				if (menuItem != null)
				{
					menuItem.Click -= OnTagPropertyClick;
					if (menuItem.Items != null)
					{
						foreach (object subItem in menuItem.Items)
						{
							RadMenuItem subMenuItem = subItem as RadMenuItem;
							if (subMenuItem != null)
							{
								subMenuItem.Click -= OnTagPropertyClick;
							}
						}
					}
				}
			}
			TagMenu.Items.Clear();

			NotificationEditorScenarioPageViewModel viewModel = ViewModel;
			if (viewModel == null)
			{
				return;
			}
			ObservableCollection<ViewModelBase> tags = viewModel.Tags;
			if (tags == null)
			{
				return;
			}
			foreach (ViewModelBase item in tags)
			{
				if (item == null)
				{
					continue;
				}

				NotificationEditorTagViewModel tag = item as NotificationEditorTagViewModel;
				if (tag != null)
				{
					string title = tag.Title;
					if (string.IsNullOrEmpty(title))
					{
						continue;
					}
					ObservableCollection<NotificationEditorTagPropertyViewModel> properties = tag.Properties;
					// A tag with no title or no properties gets no menu entry; a tag whose
					// properties are all null or untitled still adds an empty header.
					if (properties == null || properties.Count == 0)
					{
						continue;
					}

					// The tag header itself has no Click handler; only its property children
					// trigger a selection, and each carries its property in DataContext.
					RadMenuItem titleItem = new RadMenuItem { Header = title };
					foreach (NotificationEditorTagPropertyViewModel property in properties)
					{
						if (property == null)
						{
							continue;
						}
						string propertyTitle = property.Title;
						if (string.IsNullOrEmpty(propertyTitle))
						{
							continue;
						}
						RadMenuItem propertyItem = new RadMenuItem { Header = propertyTitle, DataContext = property };
						propertyItem.Click += OnTagPropertyClick;
						titleItem.Items.Add(propertyItem);
					}
					TagMenu.Items.Add(titleItem);
				}
				else
				{
					NotificationEditorTagPropertyViewModel property = item as NotificationEditorTagPropertyViewModel;
					if (property != null)
					{
						string title = property.Title;
						if (string.IsNullOrEmpty(title))
						{
							continue;
						}
						// A bare property in Tags becomes a clickable top-level item rather than a
						// submenu.
						RadMenuItem titleItem = new RadMenuItem { Header = title, DataContext = property };
						titleItem.Click += OnTagPropertyClick;
						TagMenu.Items.Add(titleItem);
					}
				}
			}
		}

		private void OnTagPropertyClick(object sender, RadRoutedEventArgs e)
		{
			RadMenuItem menu = sender as RadMenuItem;
			if (menu == null)
			{
				return;
			}
			// The property comes from the DataContext that was set when the item was built.
			NotificationEditorTagPropertyViewModel property = menu.DataContext as NotificationEditorTagPropertyViewModel;
			if (property == null)
			{
				return;
			}
			NotificationEditorScenarioPageViewModel viewModel = ViewModel;
			viewModel?.OnTagSelected(property);
		}

		private void OnChecked(object sender, RoutedEventArgs e)
		{
			// Checks that arrive while no page view model is attached are ignored.
			if (ViewModel == null)
			{
				return;
			}
			FrameworkElement element = sender as FrameworkElement;
			// Only the checked radio button carries the mode; its group clears the other modes'
			// selection through the binding, and the view model's selected mode is set here.
			if (element == null)
			{
				return;
			}
			NotificationEditorScenarioModeViewModel viewModel = element.DataContext as NotificationEditorScenarioModeViewModel;
			if (viewModel == null)
			{
				return;
			}
			viewModel.IsSelected = true;
			ViewModel.SelectedMode = viewModel;
		}
	}
}
