/*
 * Backs a dialog for editing a user. Setting Model replaces the data context, copies the model's
 * password values into the two password boxes and rebuilds the extra tabs from the model's custom
 * data titles. The password change handlers write each box back into the model. Each extra tab is
 * keyed to a custom data id, and selecting it asynchronously asks the model for that tab's
 * content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using UserEditing;

namespace Scout.Plugins.Core.Client.Manager.Users
{
	public partial class EditUserView : UserControl, IDialogView
	{
		/// <summary>
		/// Links each generated tab to its custom data id, so tabs can be removed on reload and the
		/// id found on selection.
		/// </summary>
		private readonly Dictionary<TabItem, Guid> _customDataTabs;

		private readonly DialogViewSetttings _viewSettings;

		public EditUserView()
		{
			InitializeComponent();

			_viewSettings = new DialogViewSetttings
			{
				IsScoutLineVisible = false,
				ButtonsPadding = 14,
				ContentSidePadding = 14,
				ContentTopPadding = 14
			};

			_customDataTabs = new Dictionary<TabItem, Guid>();
		}

		internal EditUserViewModel Model
		{ get => DataContext as EditUserViewModel; set
			{
				DataContext = value;

				// With a null model, the password boxes and custom tabs stay as they were.
				if (Model == null)
					return;

				pwdBox.Password = Model.Password;
				confirmPwdBox.Password = Model.ConfirmPassword;

				LoadCustomDataTabs();
			} }

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			if (Model != null)
				Model.Password = pwdBox.Password;
		}

		private void OnConfirmPasswordChanged(object sender, RoutedEventArgs e)
		{
			if (Model != null)
				Model.ConfirmPassword = confirmPwdBox.Password;
		}

		private void ExtendedFunctionalityHyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			if (e?.Uri == null)
				return;

			// Otevře v prohlížeči (desktop).
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));

			e.Handled = true;
		}

		public DialogViewSetttings ViewSettings => _viewSettings;

		private void LoadCustomDataTabs()
		{
			var titles = Model.GetCustomDataTitles();

			// Removes the previous model's tabs first, so setting Model again does not duplicate
			// them.
			foreach (var pair in _customDataTabs)
				_tabControl.Items.Remove(pair.Key);

			_customDataTabs.Clear();

			if (titles == null)
				return;

			foreach (var title in titles)
				try
				{
					// Item1 is the id and Item2 the header, so a title of (id, "Notes") gives a
					// tab headed "Notes".
					var tabItem = new TabItem { Header = title.Item2 };

					_tabControl.Items.Add(tabItem);
					_customDataTabs.Add(tabItem, title.Item1);
				}
				catch (Exception ex)
				{
					// A failing title is logged and skipped, and the remaining titles still get
					// tabs.
					LogManager.ExceptionLog.Error(ex);
				}
		}

		private async void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e?.AddedItems == null || e.AddedItems.Count == 0)
				return;

			if (!(e.AddedItems[0] is TabItem tabItem))
				return;

			if (!_customDataTabs.TryGetValue(tabItem, out var customDataId))
				return;

			// Content is fetched on every selection, and a null view keeps whatever the tab showed
			// before.
			var view = await Model.GetCustomDataView(customDataId);

			if (view != null)
				tabItem.Content = view;
		}
	}
}
