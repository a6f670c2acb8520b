/*
 * Wraps a Telerik drop-down button that lets the user choose between showing all scopes or only
 * the selected ones. The click handlers wired from XAML first store the choice in DoShowAllScopes
 * and then raise the matching event, so subscribers read the updated flag. The choice starts as
 * all scopes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using Telerik.Windows.Controls;


namespace Scout.Plugins.Core.Client.Manager.Scopes.Rights {
    /// <summary>
    /// ShowAllScopesDropDown
    /// </summary>
    public partial class ShowAllScopesDropDown : System.Windows.Controls.UserControl {
        private bool _doShowAllScopes;
        
        /// <summary>
        /// ShowAllScopesDropDown
        /// </summary>
        public ShowAllScopesDropDown() {
            this.InitializeComponent();
            this.DoShowAllScopes = true;
        }
        
        private void ShowAllScopes(object sender, System.Windows.RoutedEventArgs e) {
            this.DoShowAllScopes = true;
            // Copying the delegate to a local before the null check means a subscriber detaching
            // between the check and the call can't cause a null invocation.
            System.EventHandler handler = this.ShowAllScopesSelected;
            if ((handler != null)) {
                handler(this, new System.EventArgs());
            }
        }
        
        private void ShowSelectedScopes(object sender, System.Windows.RoutedEventArgs e) {
            this.DoShowAllScopes = false;
            System.EventHandler handler = this.ShowSelecetedScopesSelected;
            if ((handler != null)) {
                handler(this, new System.EventArgs());
            }
        }
        
        public bool DoShowAllScopes {
            get {
                return this._doShowAllScopes;
            }
            // Private setter, so only the constructor and the two handlers change the choice.
            private set {
                this._doShowAllScopes = value;
            }
        }
        
        public event System.EventHandler ShowAllScopesSelected;
        
        public event System.EventHandler ShowSelecetedScopesSelected;
        
        /// <summary>
        /// Forwards to the DropDownButton from XAML, so it works only after InitializeComponent has
        /// run.
        /// </summary>
        public bool IsOpen {
            get {
                return this.DropDownButton.IsOpen;
            }
            set {
                this.DropDownButton.IsOpen = value;
            }
        }
    }
}
