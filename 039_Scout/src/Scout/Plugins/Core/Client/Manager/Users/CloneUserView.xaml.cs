/*
 * Code-behind for a clone-user dialog. Assigning Model sets the DataContext, copies the model's
 * two passwords into the PasswordBoxes, and rebuilds the extra tabs; later password edits are
 * pushed back into the model. Each extra tab is created empty from a (Guid, title) pair supplied
 * by the model and recorded in registeredElements. Its content is fetched asynchronously from the
 * model whenever that tab is selected. A hyperlink opens its target URI through the operating
 * system shell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using CloneUser;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;

namespace Scout.Plugins.Core.Client.Manager.Users
{
    /// <summary>
    /// Interaction logic for CloneUserView.xaml
    /// </summary>
    public partial class CloneUserView : IDialogView
    {
        #region Fields

        /// <summary>
        /// Maps each dynamically added tab to its data view id; only these tabs are removed on
        /// reload, so tabs declared in XAML stay.
        /// </summary>
        private readonly Dictionary<TabItem, Guid> registeredElements;
        private readonly DialogViewSetttings viewSettings;

        #endregion

        #region Constructor

        [SuppressMessage( "Microsoft.Reliability", "CA2000:Dispose objects before losing scope" )]
        public CloneUserView()
        {
            InitializeComponent();
            viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false,
                ButtonsPadding = 14,
                ContentSidePadding = 14,
                ContentTopPadding = 14
            };
            registeredElements = new Dictionary<TabItem, Guid>();
        }
        #endregion

        #region Properties

        internal CloneUserViewModel Model
        {
            get { return DataContext as CloneUserViewModel; }
            set
            {
                DataContext = value;
                // The getter casts DataContext back, so assigning null or another type skips the
                // password copy and the tab rebuild.
                if ( Model != null )
                {
                    // PasswordBox.Password cannot be data-bound, so the values are copied by hand
                    // here and synced back in the handlers below.
                    pwdBox.Password = Model.Password;
                    confirmPwdBox.Password = Model.ConfirmPassword;

                    ReloadTabs();
                }
            }
        }

        #endregion

        #region Events

        private void pwdBox_OnPasswordChanged( object sender, RoutedEventArgs e )
        {
            if ( Model != null )
            {
                Model.Password = pwdBox.Password;
            }
        }

        private void confirmPwdBox_OnPasswordChanged( object sender, RoutedEventArgs e )
        {
            if ( Model != null )
            {
                Model.ConfirmPassword = confirmPwdBox.Password;
            }
        }

        private void ExtendedFunctionalityHyperlink_OnRequestNavigate( object sender, RequestNavigateEventArgs e )
        {
            if ( e?.Uri == null )
            {
                return;
            }
            // Hands the absolute URI to the shell to open in its default handler; setting Handled
            // stops any further navigation handling.
            System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( e.Uri.AbsoluteUri ) );
            e.Handled = true;
        }

        #endregion

        #region IDialogView

        /// <inheritdoc />
        public DialogViewSetttings ViewSettings
        {
            get { return viewSettings; }
        }

        #endregion

        #region Helpers

        private void ReloadTabs()
        {
            var model = Model;
            if ( model == null )
            {
                return;
            }

            // Each item is a tuple: Item1 is the data view Guid and Item2 the tab header.
            var infos = model.GetCustomDataViewTitles();

            // Remove registered elements
            foreach ( var entry in registeredElements )
            {
                // Tabs from any previous model are removed before the map is cleared, so reloading
                // never duplicates them.
                _tabControl.Items.Remove( entry.Key );
            }
            registeredElements.Clear();

            // With no titles, only the XAML-declared tabs remain.
            if ( infos == null )
            {
                return;
            }

            foreach ( var info in infos )
            {
                // A failure on one entry is logged and the remaining tabs are still added.
                try
                {
                    TabItem tabItem = new TabItem { Header = info.Item2 };

                    _tabControl.Items.Add( tabItem );
                    registeredElements.Add( tabItem, info.Item1 );
                }
                catch ( Exception ex )
                {
                    LogManager.ExceptionLog.Error( ex );
                }
            }
        }

        /// <summary>
        /// Content is fetched on every selection, so returning to a tab loads it again; only the
        /// first added item is considered.
        /// </summary>
        private async void _tabControl_OnSelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if ( e?.AddedItems != null && e.AddedItems.Count != 0 )
            {
                TabItem tabItem = e.AddedItems[ 0 ] as TabItem;
                // SelectionChanged bubbles up from nested selectors such as list boxes inside tab
                // content, whose added items are not TabItems and are ignored here.
                if ( tabItem == null )
                {
                    return;
                }

                // Try to get data view id
                Guid functionId;
                // Tabs not created by ReloadTabs have no id and keep their own content.
                if ( !registeredElements.TryGetValue( tabItem, out functionId ) )
                {
                    return;
                }

                var control = await Model.GetCustomDataViewAsync( functionId );
                // A null result leaves whatever content the tab already showed.
                if ( control != null )
                {
                    tabItem.Content = control;
                }
            }
        }

        #endregion
    }
}
