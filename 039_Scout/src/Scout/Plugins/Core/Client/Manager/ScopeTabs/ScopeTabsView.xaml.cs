/*
 * Builds the scope-tab toolbar in code and keeps it in step with the view model. On each
 * DataContext change it detaches from the old ScopeTabsViewModel, clears ButtonsToolbar and fills
 * it for the new SelectedTab, and later SelectedTab changes rebuild it the same way. A tab that
 * supports search also gets a separator and a search box. After a full-text search completes the
 * search box is focused again, and if it is still disabled the focus waits, through
 * _focusSearchBox, until it is enabled.
 */
#region using

using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Scout.Infrastructure.Client.Async;
using Telerik.Windows;
using Telerik.Windows.Controls;

#endregion

namespace Scout.Plugins.Core.Client.Manager.ScopeTabs
{
    public partial class ScopeTabsView
    {
        /// <summary>
        /// Set when a finished search could not focus the box, and cleared by
        /// SearchBoxOnIsEnabledChanged once the box is enabled again.
        /// </summary>
        private bool _focusSearchBox;
        /// <summary>
        /// The search box now in the toolbar, or null when no search box was built; handlers copy
        /// it to a local before use.
        /// </summary>
        private RadMaskedTextBox _searchBox;

        public ScopeTabsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The event may arrive off the UI thread, so the focus attempt is marshalled onto it.
        /// </summary>
        private void ViewModel_FullTextSearchCompleted(object sender, EventArgs e)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                // Focus fails while the box is disabled, because its IsEnabled follows the inverse
                // of IsBusy, so the request is remembered instead of lost.
                var focusResult = FocusSearchBox();
                if (!focusResult)
                    _focusSearchBox = true;
            });
        }

        private bool FocusSearchBox()
        {
            var searchBox = _searchBox;
            if (searchBox == null)
                return false;

            return searchBox.Focus();
        }

        private void SearchBoxOnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var searchBox = _searchBox;
            if (searchBox == null)
                return;

            // Only an enable that follows a pending request acts, and the flag is cleared first so
            // one search causes at most one deferred focus.
            if (searchBox.IsEnabled && _focusSearchBox)
            {
                _focusSearchBox = false;
                // Focus is attempted 200 ms later through ContinueWithUi rather than inside the
                // IsEnabled change notification.
                Task.Delay(200)
                    .ContinueWithUi(() => FocusSearchBox());
            }
        }

        /// <summary>
        /// Moves the FullTextSearchCompleted subscription from the old view model to the new one
        /// around the DataContext replacement.
        /// </summary>
        public ScopeTabsViewModel ViewModel
        {
            get { return this.DataContext as ScopeTabsViewModel; }
            set
            {
                if (ViewModel != null)
                    ViewModel.FullTextSearchCompleted -= ViewModel_FullTextSearchCompleted;

                this.DataContext = value;

                if (value != null) 
                    value.FullTextSearchCompleted += ViewModel_FullTextSearchCompleted;
            }
        }

        private void ScopeTabsView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old search box goes away with the toolbar contents, so its handler is detached
            // and any pending focus request is dropped.
            _focusSearchBox = false;
            var searchBox = _searchBox;
            if (searchBox != null)
            {
                searchBox.IsEnabledChanged -= SearchBoxOnIsEnabledChanged;
                _searchBox = null;
            }

            var oldScopeTabsViewModel = e.OldValue as ScopeTabsViewModel;
            if (oldScopeTabsViewModel != null)
            {
                oldScopeTabsViewModel.PropertyChanged -= ScopeTabsViewModel_OnPropertyChanged;
                oldScopeTabsViewModel.FullTextSearchCompleted -= ViewModel_FullTextSearchCompleted;
            }

            // Cleared even when the new DataContext is not a ScopeTabsViewModel, which leaves an
            // empty toolbar.
            ButtonsToolbar.Items.Clear();

            var newScopeTabsViewModel = e.NewValue as ScopeTabsViewModel;
            if (newScopeTabsViewModel != null)
            {
                newScopeTabsViewModel.PropertyChanged += ScopeTabsViewModel_OnPropertyChanged;
                newScopeTabsViewModel.FullTextSearchCompleted += ViewModel_FullTextSearchCompleted;
                SelectedScopedTabViewModelChanged(newScopeTabsViewModel.SelectedTab);
            }
        }

        /// <summary>
        /// Appends without clearing, so callers clear first. The order is the tab's Buttons, then
        /// the separator and search box last.
        /// </summary>
        private void SelectedScopedTabViewModelChanged(ScopeTabViewModel viewModel)
        {
            if (viewModel == null)
                return;

            foreach (var buttonViewModel in viewModel.Buttons)
            {
                var button = CreateButton(buttonViewModel);
                ButtonsToolbar.Items.Add(button);
            }

            if (viewModel.SupportsSearch)
            {
                var separator = new RadToolBarSeparator();
                ButtonsToolbar.Items.Add(separator);

                var searchBox = CreateSearchBox();
                _searchBox = searchBox;
                searchBox.IsEnabledChanged += SearchBoxOnIsEnabledChanged;
                ButtonsToolbar.Items.Add(searchBox);
            }
        }

        private void ScopeTabsViewModel_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = sender as ScopeTabsViewModel;
            // Only a SelectedTab change rebuilds the toolbar; other property changes are ignored.
            if (viewModel != null && e.PropertyName == nameof(ViewModel.SelectedTab))
            {
                ButtonsToolbar.Items.Clear();

                var tab = viewModel.SelectedTab;
                SelectedScopedTabViewModelChanged(tab);
            }
        }

        private static RadMaskedTextBox CreateSearchBox()
        {
            var searchBox = new RadMaskedTextBox
            {
                Width = 245,
                Height = 24,
                Margin = new Thickness(2),
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                MaskType = MaskType.None
            };

            // Delay 200 waits for a 200 ms pause in typing before writing FullTextSearch, instead of
            // writing on every keystroke.
            var valueBinding = new Binding("FullTextSearch")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Delay = 200
            };
            // Disables the box while the view model is busy, which is why a focus attempt can
            // fail.
            var enabledBinding = new Binding("IsBusy")
            {
                Mode = BindingMode.OneWay,
                Converter = new InvertedBooleanConverter()
            };
            var emptyContentBinding = new Binding("SearchPlaceholderText")
            {
                Mode = BindingMode.OneWay
            };
            // No binding names a Source, so each resolves against the DataContext the box inherits
            // once it is placed in ButtonsToolbar.
            searchBox.SetBinding(RadMaskedTextBox.ValueProperty, valueBinding);
            searchBox.SetBinding(IsEnabledProperty, enabledBinding);
            searchBox.SetBinding(RadMaskedTextBox.EmptyContentProperty, emptyContentBinding);
            return searchBox;
        }

        #region Methods

        #region Button

        /// <summary>
        /// Each button takes its own ScopeTabButtonViewModel as DataContext, so its Command, Icon
        /// and ToolTipText bindings read that model and not the tab view model.
        /// </summary>
        public RadButton CreateButton(ScopeTabButtonViewModel viewModel)
        {
            var button = new RadButton
            {
                DataContext = viewModel
            };
            var image = new Image
            {
                Width = 24,
                Height = 24,
            };
            button.Content = image;
            var commandBinding = new Binding("Command");
            button.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, commandBinding);
            var imageBinding = new Binding("Icon");
            image.SetBinding(Image.SourceProperty, imageBinding);
            var toolTipBinding = new Binding("ToolTipText");
            button.SetBinding(FrameworkElement.ToolTipProperty, toolTipBinding);
            return button;
        }
        #endregion

        #endregion
    }
}
